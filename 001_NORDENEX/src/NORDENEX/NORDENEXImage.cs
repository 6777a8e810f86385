using System;

namespace NORDENEX
{
    /// <summary>
    /// Owns a buffer of 32-bit pixels from NORDENEXMemory.Alloc, released by Free or the finalizer.
    /// </summary>
    public class NORDENEXImage
    {
        int _width, _height;
        /// <summary>
        /// the data for the image
        /// </summary>
        public unsafe UInt32* Data;
        /// <summary>
        /// A user specified comment
        /// </summary>
        public string Comment;
        /// <summary>
        /// A devloper comment
        /// </summary>
        public string DevComment;
        /// <summary>
        /// The file name this image was loaded from / will be saved to
        /// </summary>
        public string FileName;
        /// <summary>
        /// The frame delay for this image, in milliseconds
        /// </summary>
        public int FrameDelayMS;
        public Int64 FrameIndex;
        /// <summary>
        /// Gets the image's name
        /// </summary>
        public string ImageName;

        /// <summary>
        /// Gets the height of the image from the Data pointer
        /// </summary>
        public int Height {
            get { return this._height; }
        }
        /// <summary>
        /// Gets the width of the image from the Data pointer
        /// </summary>
        public int Width {
            get { return this._width; }
        }


        /// <summary>
        /// Initializes an empty image
        /// </summary>
        public unsafe NORDENEXImage() {
            _width = 0;
            _height = 0;
            Data = null;
            Comment = null;
            DevComment = null;
            FileName = null;
            // New images default to a 100 ms frame delay.
            FrameDelayMS = 100;
            FrameIndex = 0;
            ImageName = String.Empty;
        }


        /// <summary>
        /// Copies the first image into a new image
        /// </summary>
        /// <param name="img"></param>
        public unsafe NORDENEXImage(NORDENEXImage img) {
            int iTtl;
            int i;

            // Four bytes per pixel, e.g. 640x480 needs 1,228,800 bytes.
            iTtl = img.Width * img.Height;
            this.Data = (UInt32*)NORDENEXMemory.Alloc(iTtl * 4);
            // The constructors throw on allocation failure, while Init returns false instead.
            if (null == this.Data) {
                throw new OutOfMemoryException("Could not allocate " + Convert.ToString(iTtl * 4) + " bytes of memory for a " + Convert.ToString(img.Width) + "x" + Convert.ToString(img.Height) + " image.");
            }

            this._width = img.Width;
            this._height = img.Height;
            // Pixels are copied into the new buffer, so freeing either image leaves the other
            // intact.
            for (i = 0; i < iTtl; ++i) {
                this.Data[i] = img.Data[i];
            }

            this.Comment = img.Comment;
            this.DevComment = img.DevComment;
            this.FileName = img.FileName;
            this.FrameDelayMS = img.FrameDelayMS;
            this.FrameIndex = img.FrameIndex;
            this.ImageName = img.ImageName;
        }


        /// <summary>
        /// Initializes an image of with width and height
        /// </summary>
        /// <param name="width">Desired width</param>
        /// <param name="height">Desired height</param>
        public unsafe NORDENEXImage(int width, int height) {
            _width = 0;
            _height = 0;
            Data = null;
            Comment = null;
            DevComment = null;
            FileName = null;
            FrameDelayMS = 100;
            FrameIndex = 0;
            ImageName = String.Empty;
            int itmp;
            itmp = width * height;
            Data = (UInt32*)NORDENEXMemory.Alloc(itmp * 4);
            if (null == Data) {
                throw new OutOfMemoryException("Could not allocate " + Convert.ToString(itmp * 4) + " bytes of memory for a " + Convert.ToString(width) + "x" + Convert.ToString(height) + " image.");
            }
            _width = width;
            _height = height;
        }


        /// <summary>
        /// Destructor.  Frees memory from Data
        /// </summary>
        ~NORDENEXImage() {
            // Releases the buffer if Free was never called; Free nulls Data, so a second call does
            // nothing.
            this.Free();
        }


        /// <summary>
        /// Copies from img into this, erasing any other data in this one
        /// </summary>
        /// <param name="img">The image to copy from</param>
        /// <returns>True on success, false on failure</returns>
        public unsafe bool CopyFrom(NORDENEXImage img) {
            // Init frees the current buffer first; on failure this image is left 0x0 with no data,
            // and its old pixels are gone.
            if (!this.Init(img.Width, img.Height)) {
                return false;
            }

            int iTtl = this._width * this._height;
            for (int i = 0; i < iTtl; i++) {
                this.Data[i] = img.Data[i];
            }

            this.Comment = img.Comment;
            this.DevComment = img.DevComment;
            this.FileName = img.FileName;
            this.FrameDelayMS = img.FrameDelayMS;
            this.FrameIndex = img.FrameIndex;
            this.ImageName = img.ImageName;

            return true;
        }


        /// <summary>
        /// Used to free memory from the Data pointer.
        /// </summary>
        public unsafe void Free() {
            if (null != Data) {
                NORDENEXMemory.Free((void*)Data);
                // Nulling here makes repeated Free calls and the later finalizer harmless.
                Data = null;
            }
        }


        /// <summary>
        /// Gets the image's data size.
        /// </summary>
        /// <returns>The number of bytes conisisting of the image data</returns>
        public int GetImageDataSize() {
            // For example, 100x50 gives 20000 bytes.
            return _width * _height * 4;
        }


        /// <summary>
        /// Gets the number of pixels in the image.
        /// </summary>
        public int PixelCount {
            get { return this._width * this._height; }
        }


        /// <summary>
        /// Initializes the image with a height and width
        /// </summary>
        /// <param name="DesiredWidth">Desired width of the image</param>
        /// <param name="DesiredHeight">Desired height of the image</param>
        /// <returns>true on successfull allocation, false on unsucsessful</returns>
        public unsafe bool Init(int DesiredWidth, int DesiredHeight) {
            this.Free();
            int itmp;
            itmp = DesiredWidth * DesiredHeight;
            this.Data = (UInt32*)NORDENEXMemory.Alloc(itmp * 4);
            if (null == this.Data) {
                // Zeroed so Width and Height never describe a missing buffer.
                this._width = 0;
                this._height = 0;
                return false;
            }

            this._width = DesiredWidth;
            this._height = DesiredHeight;

            return true;
        }


        /// <summary>
        /// Sets the "Data" to a pointer, freeing first.
        /// </summary>
        /// <param name="newbits"></param>
        public unsafe void OwnPointer(UInt32* newbits, int NewWidth, int NewHeight) {
            // Takes ownership: newbits will later go to NORDENEXMemory.Free, so it must come from
            // NORDENEXMemory.Alloc and the caller must not free it. Passing the current Data frees it
            // first.
            this.Free();
            this.Data = newbits;
            this._width = NewWidth;
            this._height = NewHeight;
        }


        /// <summary>
        /// Simply switches the width and height variables.  Does not change data, or dimensions
        /// </summary>
        public void SwapWidthandHeight() {
            // The product w*h is unchanged, so the buffer size still matches; the caller must lay
            // out Data for the swapped dimensions.
            int tmp = _width;
            _width = _height;
            _height = tmp;
        }
    }
}
