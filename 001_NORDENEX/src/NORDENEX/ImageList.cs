/*
 * Keeps an ordered list of 32-bit pixel images held in native buffers and lets callers add,
 * insert, edit, reorder, merge and save them. Images enter through the Add methods (raw 8-bit
 * indices with a palette, or a GDI+ Bitmap) and through the file loaders; the container, GIF and
 * generic loaders all go through AddBitmap, which raises OnBeforeAdd and scales any image over the
 * list's maximum size down. A shared compositor, created on first need, blends layers from the
 * highest index to the lowest into a canvas as wide and tall as the largest image. Savers write
 * the container (a name chunk then a PNG chunk per image), an animated GIF through palette
 * quantization, or one image or the merged layers through GDI+.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace NORDENEX
{
    /// <summary>
    /// Most methods that take an index return InvalidIndex, 0, null, -1 or an empty string for an
    /// out-of-range index instead of throwing; GetNORDENEXImage and GetSize index the list directly
    /// and so throw ArgumentOutOfRangeException, and GetChannelBytes throws ArgumentException.
    /// </summary>
    public class ImageList
    {
        /// <summary>
        /// Owns the images: Delete, Clear and the downsizing paths call Free on an image as they
        /// drop it. List order is layer order, and when merging, index 0 is drawn on top.
        /// </summary>
        List<NORDENEXImage> m_images;
        /// <summary>
        /// Created lazily by GetCompositor and the merge methods, then reused for every later
        /// blend.
        /// </summary>
        Blender compositor;
        /// <summary>
        /// A Size of 0x0 (Size.IsEmpty) means no limit; otherwise added or replaced images wider or
        /// taller than it are scaled down, and new, inserted or resized images over it are refused
        /// with ImageTooLarge.
        /// </summary>
        Size m_maxSize;

        public ImageList(Size maxImageSize)
        {
            // Only negative sides are refused; 0x0 is accepted and turns the size limit off.
            if (maxImageSize.Width < 0 || maxImageSize.Height < 0)
            {
                throw new ArgumentException("Image list cannot be constructed with a negative value for a maximum image width or height." + "\nArgument: Size(" + Convert.ToString(maxImageSize.Width) + ", " + Convert.ToString(maxImageSize.Height) + ")");
            }

            m_maxSize = maxImageSize;
            m_images = new List<NORDENEXImage>();
            compositor = null;

            // The add hook and both public callbacks start unset, and every place that raises them
            // checks for null first.
            beforeAdding = null;
            CB_OnBeforeDelete = null;
            CB_OnProgress = null;
        }

        /// <summary>
        /// Expands width*height palette indices, one byte per pixel with no row padding, into a new
        /// 32-bit image by looking each byte up in Palette. Palette must hold 256 entries because
        /// any byte value can occur; for example bits8[i] = 7 puts Palette[7] at pixel i.
        /// </summary>
        public unsafe NORDENEXReturnCode Add8bit(int width, int height, byte* bits8, uint* Palette, bool PalIsRGB)
        {
            NORDENEXImage img;

            try
            {
                img = new NORDENEXImage(width, height);
            }
            catch (OutOfMemoryException)
            {
                // A failed allocation is reported as CantAlloc rather than thrown, and nothing is
                // added.
                return NORDENEXReturnCode.CantAlloc;
            }

            // When PalIsRGB is set, the palette goes through ImageUtility.RGBAtoBGRA before the
            // lookup, so the stored pixels get the list's channel order.
            if (PalIsRGB)
                ImageUtility.RGBAtoBGRA(Palette, 256);

            for (int i = 0; i < width * height; i++)
            {
                img.Data[i] = Palette[bits8[i]];
            }

            // Scaling happens after the full-size image is built; the full-size image is freed
            // once the smaller one exists, so only the downsized image reaches the list.
            if (!m_maxSize.IsEmpty)
            {
                if (width > m_maxSize.Width || height > m_maxSize.Height)
                {
                    NORDENEXImage smallerImg = Downsize(img);
                    img.Free();
                    img = smallerImg;
                }
            }

            // The hook receives the index the image is about to take, which is the current count
            // because Add appends.
            if (beforeAdding != null)
                beforeAdding(m_images.Count);
            m_images.Add(img);

            return NORDENEXReturnCode.Success;
        }

        /// <summary>
        /// Same steps as the pointer overload, taking managed arrays for the indices and the
        /// palette.
        /// </summary>
        public unsafe NORDENEXReturnCode Add8bit(int width, int height, byte[] bits8, uint[] Palette, bool PalIsRGB)
        {
            NORDENEXImage img;

            try
            {
                img = new NORDENEXImage(width, height);
            }
            catch (OutOfMemoryException)
            {
                return NORDENEXReturnCode.CantAlloc;
            }

            if (PalIsRGB)
                ImageUtility.RGBAtoBGRA(Palette, 256);

            for (int i = 0; i < width * height; i++)
            {
                img.Data[i] = Palette[bits8[i]];
            }

            if (!m_maxSize.IsEmpty)
            {
                if (width > m_maxSize.Width || height > m_maxSize.Height)
                {
                    NORDENEXImage smallerImg = Downsize(img);
                    img.Free();
                    img = smallerImg;
                }
            }

            if (beforeAdding != null)
                beforeAdding(m_images.Count);
            m_images.Add(img);

            return NORDENEXReturnCode.Success;
        }

        /// <summary>
        /// Copies a GDI+ bitmap into a new 32-bit image, sets its file name, scales it down if it
        /// is over the maximum size and appends it. Indexed 8-bit bitmaps are expanded through
        /// their palette; every other format is read through LockBits asking for 32bpp ARGB, so
        /// GDI+ converts it.
        /// </summary>
        public unsafe NORDENEXReturnCode AddBitmap(Bitmap bmp, string ImgFileName)
        {
            uint* src;
            BitmapData data;

            NORDENEXImage newimg = new NORDENEXImage(bmp.Width, bmp.Height);
            Rectangle rect = new Rectangle(0, 0, bmp.Width, bmp.Height);

            if (bmp.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                // The table always has 256 slots, so any index byte is in range; entries past the
                // bitmap's own palette stay 0.
                uint[] palette = new uint[256];
                Color[] clrs = bmp.Palette.Entries;
                int imax = clrs.Length;

                for (int i = 0; i < imax; i++)
                {
                    // Color.ToArgb gives 0xAARRGGBB, the order of the stored pixels.
                    palette[i] = (uint)clrs[i].ToArgb();
                }

                data = bmp.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format8bppIndexed);

                byte* lptr;
                lptr = (byte*)data.Scan0.ToPointer();

                uint* dest = newimg.Data;
                // Rows are walked with data.Stride rather than the width because GDI+ pads each
                // row to a multiple of 4 bytes; a 5-pixel-wide 8-bit bitmap has a stride of 8.
                for (int j = 0; j < newimg.Height; j++)
                {
                    for (int i = 0; i < newimg.Width; i++)
                    {
                        *dest = palette[lptr[i]];
                        dest++;
                    }

                    lptr += data.Stride;
                }

                bmp.UnlockBits(data);
            }
            else
            {
                // At 32 bits per pixel every row is already a multiple of 4 bytes, so the locked
                // data is one contiguous block, and a single copy of the image's data size fills
                // the new image.
                data = bmp.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

                src = (uint*)data.Scan0.ToPointer();
                int imgSize = newimg.GetImageDataSize();
                NORDENEXMemory.Copy(src, newimg.Data, imgSize);

                bmp.UnlockBits(data);
            }

            newimg.FileName = ImgFileName;

            if (!m_maxSize.IsEmpty)
            {
                if (newimg.Width > m_maxSize.Width || newimg.Height > m_maxSize.Height)
                {
                    NORDENEXImage smallerImg = Downsize(newimg);
                    newimg.Free();
                    newimg = smallerImg;
                }
            }

            if (beforeAdding != null)
                beforeAdding(m_images.Count);
            m_images.Add(newimg);

            return NORDENEXReturnCode.Success;
        }

        /// <summary>
        /// Appends a blank image filled with opaque white. Unlike the Add methods, it refuses an
        /// over-limit size with ImageTooLarge instead of scaling.
        /// </summary>
        public unsafe NORDENEXReturnCode AddNewImage(int width, int height, string imageName, string fileName)
        {
            // As in the Add methods, an empty maximum size means no limit.
            if (!m_maxSize.IsEmpty && (width > m_maxSize.Width || height > m_maxSize.Height))
                return NORDENEXReturnCode.ImageTooLarge;

            NORDENEXImage newimg = null;
            try
            {
                newimg = new NORDENEXImage(width, height);
            }
            catch (OutOfMemoryException)
            {
                return NORDENEXReturnCode.CantAlloc;
            }

            uint* pd = newimg.Data;

            // 0xFFFFFFFF sets every channel, alpha included, to 255 in the 0xAARRGGBB layout.
            for (int i = 0; i < width * height; i++)
            {
                pd[i] = 0xFFFFFFFF;
            }

            newimg.ImageName = imageName;
            newimg.FileName = fileName;

            if (beforeAdding != null)
                beforeAdding(m_images.Count);
            m_images.Add(newimg);

            return NORDENEXReturnCode.Success;
        }

        /// <summary>
        /// Compares every image against the first; an empty list counts as all the same size.
        /// </summary>
        public bool AllSameSize
        {
            get
            {
                if (m_images.Count == 0)
                {
                    return true;
                }

                int w = m_images[0].Width;
                int h = m_images[0].Height;

                for (int i = 1; i < m_images.Count; i++)
                {
                    if (m_images[i].Width != w || m_images[i].Height != h)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Pads or crops every image to the largest width and the largest height in the list,
        /// anchored at the top-left; for example, images of 100x20 and 30x50 both become 100x50.
        /// ResizeCropPad zero-fills the new areas and returns early for images already at that
        /// size.
        /// </summary>
        public void AutoResizePadAll()
        {
            Size largestSize = this.LargestImageDimensions;
            for (int i = 0; i < this.m_images.Count; i++)
            {
                this.ResizeCropPad(i, largestSize.Width, largestSize.Height);
            }
        }

        /// <summary>
        /// Frees each image's buffer before emptying the list, because the list itself only drops
        /// references.
        /// </summary>
        void Clear()
        {
            for (int i = 0; i < m_images.Count; i++)
            {
                m_images[i].Free();
            }

            m_images.Clear();
        }

        public int Count
        {
            get { return m_images.Count; }
        }

        /// <summary>
        /// Counts distinct RGB values in one image and ignores alpha, because the mask keeps only
        /// the low 24 bits; 0xFF102030 and 0x00102030 count once. The bit array has 2^24 = 16777216
        /// slots, one per possible RGB value, and the result comes from GetTrueCount. Returns 0 for
        /// a bad index.
        /// </summary>
        public unsafe uint CountColorsUsed(int ImageIndex)
        {
            if (ImageIndex < 0 || ImageIndex >= m_images.Count)
            {
                return 0;
            }

            int pixCount = m_images[ImageIndex].Width * m_images[ImageIndex].Height;
            uint* pSrc = m_images[ImageIndex].Data;
            EOBooleanBitArray colorsUsed = new EOBooleanBitArray(16777216);

            for (int i = 0; i < pixCount; i++)
            {
                colorsUsed.SetWithCount((int)pSrc[i] & 0x00FFFFFF, true);
            }

            return (uint)colorsUsed.GetTrueCount();
        }

        /// <summary>
        /// Raised by Delete with the index being removed before the image is freed, so the handler
        /// can still read it.
        /// </summary>
        public delegate void OnBeforeDeleteCallback(int ImageIndex);
        public OnBeforeDeleteCallback CB_OnBeforeDelete;

        /// <summary>
        /// Runs the callback, frees the image's pixels and then removes the entry, so every later
        /// image shifts down by one index.
        /// </summary>
        public NORDENEXReturnCode Delete(int imageIndex)
        {
            if (imageIndex < 0 || imageIndex >= m_images.Count)
            {
                return NORDENEXReturnCode.InvalidIndex;
            }

            if (CB_OnBeforeDelete != null)
                CB_OnBeforeDelete(imageIndex);

            m_images[imageIndex].Free();
            m_images.RemoveAt(imageIndex);

            return NORDENEXReturnCode.Success;
        }

        /// <summary>
        /// Builds a scaled copy that fits m_maxSize while keeping the aspect ratio. The caller
        /// keeps the source and must free it, and the method throws if the image already fits.
        /// </summary>
        private unsafe NORDENEXImage Downsize(NORDENEXImage img)
        {
            if (img.Width <= m_maxSize.Width && img.Height <= m_maxSize.Height)
                throw new ArgumentException("Downsize called on an image that was already of appropriate size");

            int targetWidth = img.Width;
            int targetHeight = img.Height;

            // Comparing width*maxHeight with height*maxWidth shows which side overshoots by more
            // without any division; the long casts keep the products from overflowing int.
            long WidthGoal = (long)img.Width * m_maxSize.Height;
            long HeightGoal = (long)img.Height * m_maxSize.Width;

            // The side that exceeds the limit by the larger ratio is fixed to the limit. For
            // example 1500x200 with a 1000x100 limit gives 750x100.
            if (WidthGoal > HeightGoal)
            {
                targetWidth = m_maxSize.Width;
                // Integer division truncates: a 1001x10 image under a 1000x100 limit gives 1000x9,
                // since 1000*10/1001 is 9.99.
                targetHeight = targetWidth * img.Height / img.Width;
            }
            else
            {
                targetHeight = m_maxSize.Height;
                targetWidth = targetHeight * img.Width / img.Height;
            }

            NORDENEXImage newimg = new NORDENEXImage(targetWidth, targetHeight);
            // Pixels are resampled with ImageUtility.ResizeQuick, the same call Resize uses in
            // nearest-neighbour mode.
            ImageUtility.ResizeQuick(img.Data, img.Width, img.Height, newimg.Data, targetWidth, targetHeight);

            return newimg;
        }

        /// <summary>
        /// Appends a copy made by the NORDENEXImage copy constructor to the end of the list, not
        /// next to its source, and does so without raising OnBeforeAdd.
        /// </summary>
        public NORDENEXReturnCode Duplicate(int imageIndex)
        {
            if (imageIndex < 0 || imageIndex >= m_images.Count)
            {
                return NORDENEXReturnCode.InvalidIndex;
            }

            NORDENEXImage copyImg = new NORDENEXImage(m_images[imageIndex]);
            m_images.Add(copyImg);

            return NORDENEXReturnCode.Success;
        }

        /// <summary>
        /// Mirrors the image vertically in place and passes on the result code of
        /// ImageUtility.FlipY.
        /// </summary>
        public unsafe NORDENEXReturnCode FlipUpsideDown(int ImageIndex)
        {
            if (ImageIndex < 0 || ImageIndex >= m_images.Count)
            {
                return NORDENEXReturnCode.InvalidIndex;
            }

            return ImageUtility.FlipY(m_images[ImageIndex].Data, m_images[ImageIndex].Width, m_images[ImageIndex].Height);
        }

        /// <summary>
        /// Turns one image into GIF-ready data: one palette index per pixel plus a 256-entry
        /// palette whose last slot is kept for transparency. The quantizer builds up to 255 colors,
        /// the ditherer maps pixels to them, and then pixels with alpha below 128 are overwritten
        /// with index 255. There is no index check; SaveAniGIF passes only indices below Count.
        /// </summary>
        private unsafe byte[] Get8BitImage(int imageIndex, out uint[] out_Palette, out int transparentIndex)
        {
            int i;
            int width;
            int height;
            int numColors;
            uint* pixPtr; // pointer to pixel data

            width = m_images[imageIndex].Width;
            height = m_images[imageIndex].Height;
            numColors = 255;
            transparentIndex = 255;

            pixPtr = m_images[imageIndex].Data;

            // The quantizer and the ditherer work on a scratch copy of the pixels, which is freed
            // right after dithering.
            uint* pImgdat = (uint*)NORDENEXMemory.Alloc(width * height * 4);
            NORDENEXMemory.Copy(pixPtr, pImgdat, (width * height) * 4);

            OctreeQuantizer quanter = new OctreeQuantizer((uint)numColors);
            out_Palette = quanter.GeneratePalette(pImgdat, width * height);
            byte[] ditheredBytes = new byte[width * height];
            EOImgDither.DoDither32(pImgdat, width, height, out_Palette, ditheredBytes, quanter);
            NORDENEXMemory.Free(pImgdat);

            // The generated palette may have fewer than 256 entries; copying it into a 256-slot
            // array gives a full table and puts the reserved color at index 255.
            uint[] pal256 = new uint[256];
            Array.Copy(out_Palette, pal256, out_Palette.Length);
            pal256[transparentIndex] = 0xFF00FF00;
            out_Palette = pal256;

            //transparency
            for (i = 0; i < (width * height); i++)
            {
                // Reads the fourth byte of each pixel in memory, which holds the alpha of a
                // 0xAARRGGBB value on little-endian hardware; pixPtr walks the stored image, not
                // the freed copy.
                if (*((byte*)pixPtr + 3) < 128)
                {
                    ditheredBytes[i] = (byte)transparentIndex;
                }
                pixPtr++;
            }

            return ditheredBytes;
        }


        /// <summary>
        /// Integer mean of all frame delays, truncated: delays of 100, 100 and 150 give 350 / 3 =
        /// 116. An empty list gives 0.
        /// </summary>
        public uint GetAverageFrameDelay()
        {
            uint avgDelay = 0;
            int count = m_images.Count;

            if (count == 0)
                return 0;

            for (int i = 0; i < count; i++)
            {
                avgDelay += (uint)m_images[i].FrameDelayMS;
            }

            avgDelay /= (uint)count;
            return avgDelay;
        }

        /// <summary>
        /// Returns the stored value at row-major offset Width*Y + X; for example X=3, Y=2 in a
        /// 10-wide image reads element 23. X and Y must lie inside the image, and a bad image index
        /// gives 0.
        /// </summary>
        public unsafe uint GetBGRAPixel(int ImageIndex, int X, int Y)
        {
            if (ImageIndex < 0 || ImageIndex >= m_images.Count)
            {
                return 0;
            }

            int imgMemIndex = m_images[ImageIndex].Width * Y + X;
            return m_images[ImageIndex].Data[imgMemIndex];
        }

        /// <summary>
        /// Returns a new Bitmap holding a copy of the pixels, and the caller must dispose it. With
        /// AlphaFormat false the bitmap is 32bppRgb, but it is locked as 32bppArgb either way, so
        /// the copy writes the stored 0xAARRGGBB values. Rows of 32-bit pixels need no padding, so
        /// one block copy of the data size fills it.
        /// </summary>
        public unsafe Bitmap GetBitmapCopy(int ImageIndex, bool AlphaFormat)
        {
            if (ImageIndex < 0 || ImageIndex >= m_images.Count)
            {
                return null;
            }

            int width = m_images[ImageIndex].Width;
            int height = m_images[ImageIndex].Height;
            int imgSize = m_images[ImageIndex].GetImageDataSize();

            Rectangle bitmapRect = new Rectangle(0, 0, width, height);
            Bitmap newbmp = new Bitmap(width, height, (AlphaFormat ? PixelFormat.Format32bppArgb : PixelFormat.Format32bppRgb));
            BitmapData data = newbmp.LockBits(bitmapRect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

            uint* pDest = (uint*)data.Scan0.ToPointer();
            NORDENEXMemory.Copy(m_images[ImageIndex].Data, pDest, imgSize);

            newbmp.UnlockBits(data);

            return newbmp;
        }

        /// <summary>
        /// Scales one image straight into a new bitmap's locked memory with ResizeQuick, so no
        /// intermediate buffer is made; the stored image is unchanged, and the caller disposes the
        /// result.
        /// </summary>
        public unsafe Bitmap GetBitmapResized(int ImageIndex, int DesiredWidth, int DesiredHeight, bool AlphaFormat)
        {
            if (ImageIndex < 0 || ImageIndex >= m_images.Count)
            {
                return null;
            }

            int width = m_images[ImageIndex].Width;
            int height = m_images[ImageIndex].Height;
            PixelFormat imgPxFormat = (AlphaFormat ? PixelFormat.Format32bppArgb : PixelFormat.Format32bppRgb);

            Rectangle bitmapRect = new Rectangle(0, 0, DesiredWidth, DesiredHeight);
            Bitmap bmp = new Bitmap(DesiredWidth, DesiredHeight, imgPxFormat);
            BitmapData data = bmp.LockBits(bitmapRect, ImageLockMode.ReadWrite, imgPxFormat);
            uint* pDest = (uint*)data.Scan0.ToPointer();

            ImageUtility.ResizeQuick(m_images[ImageIndex].Data, width, height, pDest, DesiredWidth, DesiredHeight);
            bmp.UnlockBits(data);

            return bmp;
        }

        /// <summary>
        /// Extracts one 8-bit channel per pixel into outChannel, which must hold PixelCount bytes.
        /// The shifts follow the 0xAARRGGBB layout: for 0x80FF4020, Alpha gives 0x80, Red 0xFF,
        /// Green 0x40 and Blue 0x20. A channel value that matches none of the four branches leaves
        /// the output byte untouched.
        /// </summary>
        public unsafe void GetChannelBytes(int imageIndex, Channel channel, byte* outChannel)
        {
            if (imageIndex < 0 || imageIndex >= m_images.Count)
            {
                throw new ArgumentException(
                    string.Format("Image index ({0}) is out of range\r\n Image list size: {1}",
                                  imageIndex, m_images.Count));
            }

            int imgSize = m_images[imageIndex].PixelCount;
            uint* img = m_images[imageIndex].Data;

            for (int i = 0; i < imgSize; i++)
            {

                if (channel == Channel.Alpha)
                {
                    outChannel[i] = (byte)(*img >> 24);
                }
                else
                {
                    if (channel == Channel.Blue)
                    {
                        outChannel[i] = (byte)(*img & 0x000000FF);
                    }
                    else if (channel == Channel.Green)
                    {
                        outChannel[i] = (byte)((*img & 0x0000FF00) >> 8);
                    }
                    else if (channel == Channel.Red)
                    {
                        outChannel[i] = (byte)((*img & 0x00FF0000) >> 16);
                    }
                }

                img++;
            }
        }

        /// <summary>
        /// Creates the InternalBlender on the first call and returns the same instance after that;
        /// the merge methods use and create this same field, so the object handed out here is the
        /// one they blend with.
        /// </summary>
        public Blender GetCompositor()
        {
            if (compositor == null)
            {
                compositor = new InternalBlender();
            }

            return compositor;
        }

        /// <summary>
        /// Returns the image's own pixel buffer, not a copy, so writes through it change the stored
        /// image; a bad index gives null.
        /// </summary>
        public unsafe uint* GetDataPointer(int ImageIndex)
        {
            if (ImageIndex < 0 || ImageIndex >= m_images.Count)
            {
                return null;
            }

            return m_images[ImageIndex].Data;
        }

        /// <summary>
        /// Same pointer plus the image's width and height, as MergeRangeToMemoryImage uses it; a
        /// bad index gives null and -1 for both sizes.
        /// </summary>
        public unsafe uint* GetDataPointer(int imageIndex, out int out_Width, out int out_Height)
        {
            if (imageIndex < 0 || imageIndex >= m_images.Count)
            {
                out_Width = -1;
                out_Height = -1;
                return null;
            }

            out_Width = m_images[imageIndex].Width;
            out_Height = m_images[imageIndex].Height;
            return m_images[imageIndex].Data;
        }

        /// <summary>
        /// Returns the stored object itself with no range check, so a bad index throws
        /// ArgumentOutOfRangeException from the list.
        /// </summary>
        public NORDENEXImage GetNORDENEXImage(int ImageIndex)
        {
            return m_images[ImageIndex];
        }

        public string GetFileName(int ImageIndex)
        {
            if (ImageIndex < 0 || ImageIndex >= m_images.Count)
            {
                return null;
            }

            return m_images[ImageIndex].FileName;
        }

        public int GetFrameDelayMS(int ImageIndex)
        {
            if (ImageIndex < 0 || ImageIndex >= m_images.Count)
            {
                return -1;
            }

            return m_images[ImageIndex].FrameDelayMS;
        }

        public int GetHeight(int ImageIndex)
        {
            if (ImageIndex < 0 || ImageIndex >= m_images.Count)
            {
                return 0;
            }

            return m_images[ImageIndex].Height;
        }

        /// <summary>
        /// Largest height over all images, independent of which image is widest; 0 for an empty
        /// list. MergeDownStandard, SaveAniGIF and SaveMergedImage pair it with GetLargestWidth to
        /// size their canvas.
        /// </summary>
        public int GetLargestHeight()
        {
            int largestHeight = 0;

            for (int i = 0; i < m_images.Count; i++)
            {
                if (m_images[i].Height > largestHeight)
                {
                    largestHeight = m_images[i].Height;
                }
            }

            return largestHeight;
        }

        public int GetLargestWidth()
        {
            int largestWidth = 0;

            for (int i = 0; i < m_images.Count; i++)
            {
                if (m_images[i].Width > largestWidth)
                {
                    largestWidth = m_images[i].Width;
                }
            }

            return largestWidth;
        }

        /// <summary>
        /// Sums GetImageDataSize over all images into a long, so a large list cannot overflow an
        /// int total.
        /// </summary>
        public long GetMemoryUsage()
        {
            long mem = 0;

            for (int i = 0; i < m_images.Count; i++)
            {
                mem += m_images[i].GetImageDataSize();
            }

            return mem;
        }

        /// <summary>
        /// Unlike GetFileName, a bad index gives an empty string rather than null.
        /// </summary>
        public string GetName(int imageIndex)
        {
            if (imageIndex < 0 || imageIndex >= m_images.Count)
            {
                return string.Empty;
            }

            return m_images[imageIndex].ImageName;
        }

        /// <summary>
        /// No range check: a bad index throws ArgumentOutOfRangeException from the list.
        /// </summary>
        public Size GetSize(int imageIndex)
        {
            return new Size(m_images[imageIndex].Width, m_images[imageIndex].Height);
        }

        public int GetWidth(int imageIndex)
        {
            if (imageIndex < 0 || imageIndex >= m_images.Count)
            {
                return 0;
            }

            return m_images[imageIndex].Width;
        }

        /// <summary>
        /// Inserts a new image of the given size filled with one color at index, where an index
        /// equal to Count appends. The size limit is checked before the index, so an over-limit
        /// size reports ImageTooLarge even when the index is also bad; OnBeforeAdd is not raised.
        /// </summary>
        public unsafe NORDENEXReturnCode Insert(int index, Size size, uint color, string name)
        {
            if (!m_maxSize.IsEmpty && (size.Width > m_maxSize.Width || size.Height > m_maxSize.Height))
                return NORDENEXReturnCode.ImageTooLarge;

            if (index < 0 || index > m_images.Count)
            {
                return NORDENEXReturnCode.InvalidIndex;
            }

            NORDENEXImage newimg = new NORDENEXImage(size.Width, size.Height);
            newimg.ImageName = name;

            int pxSize = newimg.PixelCount;
            uint* pd = newimg.Data;

            for (int i = 0; i < pxSize; i++)
            {
                *pd = color;
                pd++;
            }

            m_images.Insert(index, newimg);

            return NORDENEXReturnCode.Success;
        }

        /// <summary>
        /// Inserts a copy of the given image, so the caller keeps its own object; List.Insert
        /// throws for an index past Count, and that exception is reported as InvalidIndex. The size
        /// limit is not applied here.
        /// </summary>
        public NORDENEXReturnCode InsertImage(int desiredIndex, NORDENEXImage imageToCopyAndInsert)
        {
            if (desiredIndex < 0) return NORDENEXReturnCode.InvalidIndex;
            NORDENEXImage copyImg = new NORDENEXImage(imageToCopyAndInsert);

            try
            {
                m_images.Insert(desiredIndex, copyImg);
            }
            catch (ArgumentOutOfRangeException)
            {
                return NORDENEXReturnCode.InvalidIndex;
            }

            return NORDENEXReturnCode.Success;
        }

        /// <summary>
        /// Inserts a new image of the given size; both a negative index and one past Count make
        /// List.Insert throw ArgumentOutOfRangeException, which becomes InvalidIndex. The pixels
        /// are left as the NORDENEXImage constructor sets them.
        /// </summary>
        public NORDENEXReturnCode InsertNewImage(int index, int width, int height, string imageName)
        {
            if (!m_maxSize.IsEmpty && (width > m_maxSize.Width || height > m_maxSize.Height))
                return NORDENEXReturnCode.ImageTooLarge;

            NORDENEXImage newimg = new NORDENEXImage(width, height);

            newimg.ImageName = imageName;

            try
            {
                m_images.Insert(index, newimg);
            }
            catch (ArgumentOutOfRangeException)
            {
                return NORDENEXReturnCode.InvalidIndex;
            }

            return NORDENEXReturnCode.Success;
        }

        /// <summary>
        /// Takes the widest width and the tallest height separately, so the result may match no
        /// single image: 100x10 and 10x100 give 100x100. An empty list gives 0x0.
        /// </summary>
        public Size LargestImageDimensions
        {
            get
            {
                int w, h;
                w = h = 0;

                for (int i = 0; i < m_images.Count; i++)
                {
                    if (m_images[i].Width > w)
                        w = m_images[i].Width;

                    if (m_images[i].Height > h)
                        h = m_images[i].Height;
                }

                return new Size(w, h);
            }
        }

        /// <summary>
        /// Reads an NORDENEX container: the "EDAT" tag, then chunks made of a 4-byte size, an 8-byte
        /// type and a payload. The size covers the whole chunk, including its 12-byte header.
        /// </summary>
        private NORDENEXReturnCode LoadNORDENEX(Stream stream, string imgFileName)
        {
            // Holds the name read from the latest _IMGINFO chunk until the next image chunk uses
            // it; SaveNORDENEX writes each image's info chunk just before its image chunk, so the
            // pairing matches.
            string curImageName = string.Empty;

            byte[] fileTypeStr = new byte[4];
            // Any four bytes other than ASCII "EDAT" reject the stream before any chunk is read.
            stream.Read(fileTypeStr, 0, 4);
            string fileTypeString = Encoding.ASCII.GetString(fileTypeStr, 0, 4);

            if (fileTypeString != "EDAT") return NORDENEXReturnCode.InvalidType;

            int partHdrSize;
            long partHdrPos;
            byte[] szChunkType = new byte[8];

            // Each pass reads one chunk that starts at partHdrPos, and the seek at the end of the
            // loop moves to partHdrPos + partHdrSize whatever the payload reader consumed. A chunk
            // at position 4 with size 32 has 20 payload bytes, and the next chunk starts at 36.
            while (stream.Position < stream.Length)
            {
                partHdrPos = stream.Position;
                partHdrSize = EOStreamUtility.ReadInt(stream);

                // A size smaller than the 12-byte header would seek back into the same chunk.
                if (partHdrSize < 12 || partHdrSize > stream.Length)
                    return NORDENEXReturnCode.BadFile;

                stream.Read(szChunkType, 0, 8);

                // Both image types are decoded by GDI+, which detects the encoding from the data
                // itself, so the type name only selects this branch.
                if (Encoding.ASCII.GetString(szChunkType) == "PNGIMAGE" ||
                    Encoding.ASCII.GetString(szChunkType) == "JPGIMAGE")
                {
                    try
                    {
                        EOOffsetStream oStream = new EOOffsetStream(stream);
                        Bitmap bmp = new Bitmap(oStream);
                        // AddBitmap appends the image, scaling it if it is over the limit, so
                        // Count - 1 is its index when the pending name is applied; the name is
                        // then cleared so a later image cannot reuse it.
                        this.AddBitmap(bmp, imgFileName);
                        bmp.Dispose();

                        if (!string.IsNullOrEmpty(curImageName))
                        {
                            this.SetName(this.Count - 1, curImageName);
                        }

                        curImageName = string.Empty;
                    }
                    catch (IOException)
                    {
                        return NORDENEXReturnCode.GenericFailure;
                    }
                    catch (ArgumentException)
                    {
                        return NORDENEXReturnCode.BadFile; // not an image GDI+ can read
                    }
                }
                else if (Encoding.ASCII.GetString(szChunkType) == "_IMGINFO")
                {
                    // Each pair is a 4-byte key length, the key, a 4-byte value length and the
                    // value. curImgInfoPos is the offset of the next pair from the payload start
                    // and grows by 8 + key length + value length; a "Name" pair with a 4-byte key
                    // and a 3-byte value moves it by 15.
                    int curImgInfoPos = 0;
                    long pos = stream.Position;
                    while (curImgInfoPos < partHdrSize - 12)
                    {
                        // Seeking to each pair's computed offset means the branches below need not
                        // read the whole value, and pairs with unknown keys are skipped this way.
                        stream.Position = pos + curImgInfoPos;
                        int keyLength = EOStreamUtility.ReadInt(stream);
                        if (keyLength < 0 || keyLength > stream.Length - stream.Position)
                            return NORDENEXReturnCode.BadFile;

                        byte[] key = new byte[keyLength];
                        stream.Read(key, 0, keyLength);

                        int valLength = EOStreamUtility.ReadInt(stream);
                        // A zero or negative value length is rejected, which also keeps the loop
                        // moving by at least 9 bytes per pair.
                        if (valLength <= 0)
                        {
                            return NORDENEXReturnCode.BadFile;
                        }

                        if (valLength > stream.Length - stream.Position)
                            return NORDENEXReturnCode.BadFile;

                        if (Encoding.ASCII.GetString(key) == "XOffset")
                        {
                            // The offsets are read only to consume them; their values are not
                            // used.
                            if (valLength == 4)
                            {
                                EOStreamUtility.ReadInt(stream);
                            }
                        }
                        else if (Encoding.ASCII.GetString(key) == "YOffset")
                        {
                            if (valLength == 4)
                            {
                                EOStreamUtility.ReadInt(stream);
                            }
                        }
                        else if (Encoding.ASCII.GetString(key) == "Name")
                        {
                            byte[] imgName = new byte[valLength];
                            stream.Read(imgName, 0, valLength);
                            curImageName = Encoding.ASCII.GetString(imgName);
                        }

                        curImgInfoPos += 8 + keyLength + valLength;
                    }
                }

                // Chunks of unknown type fall through to this seek and are skipped whole.
                stream.Position = partHdrPos + partHdrSize;
            }

            return NORDENEXReturnCode.Success;
        }

        /// <summary>
        /// Opens the file for shared reading and closes it once the container has been read; the
        /// path is passed on as each image's file name.
        /// </summary>
        private NORDENEXReturnCode LoadNORDENEX(string FileName)
        {
            using (FileStream fs = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return LoadNORDENEX(fs, FileName);
            }
        }

        /// <summary>
        /// Picks a loader from the text after the last dot, upper-cased, so "a.Gif" goes to LoadGIF
        /// and a name with no dot uses the whole name as its extension. EDAT and NORDENEX go to the
        /// container reader and ICO, CUR and ANI are refused. Every other name is tried as a GDI+
        /// bitmap, and any exception becomes UnknownType.
        /// </summary>
        public NORDENEXReturnCode LoadFromFile(string FileName)
        {
            string ext = FileName.Substring(FileName.LastIndexOf('.') + 1).ToUpper();

            if (ext.Equals("EDAT") || ext.Equals("NORDENEX"))
            {
                return LoadNORDENEX(FileName);
            }
            else if (ext.Equals("GIF"))
            {
                return LoadGIF(FileName);
            }
            else if (ext == "ICO" || ext == "CUR" || ext == "ANI")
            {
                return NORDENEXReturnCode.UnknownType;
            }

            try
            {
                Bitmap bitMap = new Bitmap(FileName);
                NORDENEXReturnCode addCode = AddBitmap(bitMap, FileName);
                bitMap.Dispose();

                if (addCode != NORDENEXReturnCode.Success)
                    return addCode;

                int index = m_images.Count - 1;
                m_images[index].FileName = FileName;
            }
            catch (Exception)
            {
                return NORDENEXReturnCode.UnknownType;
            }

            return NORDENEXReturnCode.Success;
        }

        /// <summary>
        /// Takes frames from index 0 and removes each one after use, so the loop ends when the
        /// loader's count reaches 0. GIF delays are stored in hundredths of a second, hence the
        /// factor of 10: a delay of 12 becomes 120 ms. An ArgumentException from the loader's
        /// constructor becomes GenericFailure.
        /// </summary>
        private NORDENEXReturnCode LoadGIF(string fileName)
        {
            EOGIFLoader gifLoader;
            try
            {
                gifLoader = new EOGIFLoader(fileName);
            }
            catch (ArgumentException)
            {
                return NORDENEXReturnCode.GenericFailure;
            }

            while (gifLoader.ImageCount > 0)
            {
                Bitmap bm = gifLoader.GetBM32(0);

                try
                {
                    // The bitmap is disposed even if AddBitmap throws, and GIF frames get a null
                    // file name.
                    this.AddBitmap(bm, null);
                }
                finally
                {
                    if (bm != null)
                        bm.Dispose();
                }

                EOGIFFile.GraphicControlExtension gce = gifLoader.GetGCE(0);
                if (gce != null)
                {
                    this.SetFrameDelayMS(this.m_images.Count - 1, (int)gce.Delay * 10);
                }
                gifLoader.RemoveImageAt(0);
            }

            return NORDENEXReturnCode.Success;
        }

        public Size MaxImageSize
        {
            get { return m_maxSize; }
        }

        /// <summary>
        /// Blends image topImageIndex over the one below it into a zeroed canvas sized to the
        /// largest width and height in the list. The result is stored in the lower image and then
        /// the upper one is deleted, so the merged image ends up at topImageIndex. The last index
        /// has nothing below it and is refused; merging index 2 of 5 writes into index 3, deletes
        /// index 2, and leaves four images with the result at index 2.
        /// </summary>
        public unsafe NORDENEXReturnCode MergeDownStandard(int topImageIndex)
        {
            if (topImageIndex < 0 || topImageIndex >= m_images.Count - 1)
            {
                return NORDENEXReturnCode.InvalidIndex;
            }

            if (this.compositor == null)
            {
                compositor = new InternalBlender();
            }

            int CanvasWidth = GetLargestWidth();
            int CanvasHeight = GetLargestHeight();
            uint* pMergedImageBits;

            pMergedImageBits = (uint*)NORDENEXMemory.Alloc(CanvasWidth * CanvasHeight * 4);
            // Zeroing makes every canvas area that no layer covers fully transparent black before
            // any layer is blended in.
            NORDENEXMemory.Zero((byte*)pMergedImageBits, CanvasWidth * CanvasHeight * 4);
            MergeRangeToMemoryImage(topImageIndex, topImageIndex + 1, pMergedImageBits, CanvasWidth, CanvasHeight);

            // ReplaceBits gives the lower image the canvas size if its own size differs.
            ReplaceBits(topImageIndex + 1, pMergedImageBits, CanvasWidth, CanvasHeight);
            NORDENEXMemory.Free(pMergedImageBits);
            // Delete runs CB_OnBeforeDelete for the upper image and frees it only after its pixels
            // have been blended into the lower one.
            Delete(topImageIndex);
            return NORDENEXReturnCode.Success;
        }

        /// <summary>
        /// Blends images from BottomImageIndex up to TopImageIndex into a canvas the caller owns,
        /// so lower indexes are drawn last and sit on top. Every layer starts at the canvas's
        /// top-left corner because both offsets are zero here. Rows are cut to the canvas width,
        /// rows below the canvas height are skipped, and the canvas must hold
        /// CanvasWidth*CanvasHeight pixels.
        /// </summary>
        public unsafe NORDENEXReturnCode MergeRangeToMemoryImage(int TopImageIndex, int BottomImageIndex, uint* Canvas, int CanvasWidth, int CanvasHeight)
        {
            if (TopImageIndex < 0 || TopImageIndex >= m_images.Count || BottomImageIndex < 0)
            {
                return NORDENEXReturnCode.InvalidIndex;
            }

            if (TopImageIndex > BottomImageIndex)
            {
                return NORDENEXReturnCode.BadParameter;
            }

            if (Canvas == null)
            {
                return NORDENEXReturnCode.BadPointer;
            }

            if (compositor == null)
            {
                compositor = new InternalBlender();
            }

            uint* src = null;
            uint* dest = null;

            for (int whichLayer = BottomImageIndex; whichLayer >= TopImageIndex; whichLayer--)
            {
                //blit from our image sources to the Canvas
                int i;

                //width and height of this image
                int ActualWidth = 0;
                int ActualHeight = 0;

                // src starts at the layer's first pixel and moves by the layer width per row,
                // while dest moves by the canvas width, so a layer narrower than the canvas stays
                // aligned by column.
                src = this.GetDataPointer(whichLayer, out ActualWidth, out ActualHeight); //Start of data of this bitmap

                //width we'll pass to the blender
                int BlitWidth = ActualWidth;

                //x and y offset in the canvas
                int BlitX = 0;
                int BlitY = 0;

                //y start point
                int yIterBegin = 0;

                //yIterEnd point
                int yIterEnd = ActualHeight;

                if (BlitX < 0)
                {
                    dest = Canvas;
                    src = src - BlitX;
                    BlitWidth = BlitWidth + BlitX;
                }
                else
                {
                    dest = Canvas + BlitX;
                }

                // Clips the row length to the canvas: a 120-pixel-wide layer on a 100-pixel canvas
                // blends 100 pixels per row, while the source still steps 120 pixels per row.
                if (((ActualWidth + BlitX)) > CanvasWidth)
                {
                    BlitWidth -= (((ActualWidth + BlitX)) - CanvasWidth);
                }

                if (BlitY < 0)
                {
                    yIterBegin = -BlitY;
                    src = src - (BlitY * ActualWidth);
                }
                else
                {
                    dest = dest + (BlitY * CanvasWidth);

                    // Clips rows the same way: a layer 80 rows tall on a canvas 50 tall stops
                    // after 50 rows.
                    if (BlitY + ActualHeight > CanvasHeight)
                    {
                        yIterEnd -= (BlitY + ActualHeight) - CanvasHeight;
                    }
                }

                if (BlitWidth > 0)
                {
                    for (i = yIterBegin; i < yIterEnd; i++)
                    {
                        // Each call blends one row of BlitWidth pixels from the layer onto the
                        // canvas in place through the shared compositor.
                        compositor.Blend(src, dest, BlitWidth);
                        src += ActualWidth;
                        dest += CanvasWidth;

                    }
                }
            }

            return NORDENEXReturnCode.Success;
        }

        /// <summary>
        /// Copies a bitmap's pixels into an existing image through ReplaceBits, which gives the
        /// image the bitmap's size. The bitmap is locked as 32bppArgb, so GDI+ supplies 0xAARRGGBB
        /// pixels whatever its stored format, and a LockBits failure gives GenericFailure.
        /// </summary>
        public unsafe NORDENEXReturnCode Replace(int ImageIndex, Bitmap bmp)
        {
            if (ImageIndex < 0 || ImageIndex >= m_images.Count)
            {
                return NORDENEXReturnCode.InvalidIndex;
            }

            NORDENEXReturnCode retval = NORDENEXReturnCode.Success;

            Rectangle bitmapRect = new Rectangle(0, 0, bmp.Width, bmp.Height);
            BitmapData data;
            try
            {
                data = bmp.LockBits(bitmapRect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            }
            catch (Exception)
            {
                return NORDENEXReturnCode.GenericFailure;
            }

            uint* bits = (uint*)data.Scan0.ToPointer();
            retval = ReplaceBits(ImageIndex, bits, bmp.Width, bmp.Height);
            bmp.UnlockBits(data);

            return retval;
        }

        /// <summary>
        /// Overwrites an image's pixels with newWidth*newHeight tightly packed pixels, reallocating
        /// through Init when the size changes, then scales the image down if it exceeds the limit.
        /// </summary>
        public unsafe NORDENEXReturnCode ReplaceBits(int imageIndex, uint* newbits, int newWidth, int newHeight)
        {
            if (imageIndex < 0 || imageIndex >= m_images.Count)
            {
                return NORDENEXReturnCode.InvalidIndex;
            }

            NORDENEXImage img = null;
            // Reads and writes of the list slot are done under a lock on m_images; the pixel copy
            // itself happens outside the lock.
            lock (m_images)
            {
                img = m_images[imageIndex];
            }

            int oldWidth = img.Width;
            int oldHeight = img.Height;

            if (oldWidth != newWidth || oldHeight != newHeight)
            {
                img.Init(newWidth, newHeight);
                oldWidth = newWidth;
                oldHeight = newHeight;
            }

            // After the size update, oldWidth and oldHeight equal the new size, so this copies
            // newWidth*newHeight*4 bytes.
            NORDENEXMemory.Copy(newbits, img.Data, oldWidth * oldHeight * 4);

            if (!m_maxSize.IsEmpty)
            {
                if (newWidth > m_maxSize.Width || newHeight > m_maxSize.Height)
                {
                    NORDENEXImage smallerImg = Downsize(img);
                    img.Free();
                    lock (m_images)
                    {
                        m_images[imageIndex] = smallerImg;
                    }
                }
            }

            return NORDENEXReturnCode.Success;
        }

        /// <summary>
        /// Resamples an image to a new size, nearest-neighbour or bilinear according to mode, into
        /// a fresh buffer that OwnPointer hands to the image together with the new size. Both sizes
        /// must be positive and within the limit; an over-limit size is refused, not scaled.
        /// </summary>
        public unsafe NORDENEXReturnCode Resize(int ImageIndex, int NewWidth, int NewHeight, ResizeMode mode)
        {
            if (ImageIndex < 0 || ImageIndex >= m_images.Count)
            {
                return NORDENEXReturnCode.InvalidIndex;
            }

            if (NewWidth <= 0 || NewHeight <= 0)
            {
                return NORDENEXReturnCode.BadParameter;
            }

            if (!m_maxSize.IsEmpty)
            {
                if (NewWidth > m_maxSize.Width || NewHeight > m_maxSize.Height)
                {
                    return NORDENEXReturnCode.ImageTooLarge;
                }
            }

            int oldWidth = m_images[ImageIndex].Width;
            int oldHeight = m_images[ImageIndex].Height;
            uint* oldData = m_images[ImageIndex].Data;

            uint* newData = (uint*)NORDENEXMemory.Alloc(NewWidth * NewHeight * 4);

            if (mode == ResizeMode.NearestNeighbor)
            {
                ImageUtility.ResizeQuick(oldData, oldWidth, oldHeight, newData, NewWidth, NewHeight);
            }
            else
            {
                ImageUtility.ResizeBilinear(oldData, oldWidth, oldHeight, newData, NewWidth, NewHeight);
            }

            m_images[ImageIndex].OwnPointer(newData, NewWidth, NewHeight);

            return NORDENEXReturnCode.Success;
        }

        /// <summary>
        /// Changes an image's size without scaling: the top-left overlap of the old and new sizes
        /// is copied and the rest of the new buffer stays zero. Going from 4x3 to 2x5 copies a 2x3
        /// block, so rows 3 and 4 are all zero. An unchanged size returns at once without
        /// allocating.
        /// </summary>
        public unsafe NORDENEXReturnCode ResizeCropPad(int imageIndex, int NewWidth, int NewHeight)
        {
            if (imageIndex < 0 || imageIndex >= m_images.Count)
            {
                return NORDENEXReturnCode.InvalidIndex;
            }

            if (NewWidth <= 0 || NewHeight <= 0)
            {
                return NORDENEXReturnCode.BadParameter;
            }

            if (!m_maxSize.IsEmpty)
            {
                if (NewWidth > m_maxSize.Width || NewHeight > m_maxSize.Height)
                {
                    return NORDENEXReturnCode.ImageTooLarge;
                }
            }

            int oldWidth = m_images[imageIndex].Width;
            int oldHeight = m_images[imageIndex].Height;

            if (oldWidth == NewWidth && oldHeight == NewHeight)
                return NORDENEXReturnCode.Success;

            uint* newData = (uint*)NORDENEXMemory.Alloc(NewWidth * NewHeight * 4);

            if (newData == null)
            {
                return NORDENEXReturnCode.CantAlloc;
            }

            NORDENEXMemory.Zero((byte*)newData, NewWidth * NewHeight * 4);

            int copyW = oldWidth > NewWidth ? NewWidth : oldWidth;
            int copyH = oldHeight > NewHeight ? NewHeight : oldHeight;

            uint* srcOldBuf = m_images[imageIndex].Data;
            uint* dstNewBuf = newData;
            int smallRowSize = copyW * 4;

            // Each row copies only copyW pixels, but the source pointer steps by the old width and
            // the destination by the new width, so columns stay aligned.
            for (int y = 0; y < copyH; y++)
            {
                NORDENEXMemory.Copy(srcOldBuf, dstNewBuf, smallRowSize);
                srcOldBuf += oldWidth;
                dstNewBuf += NewWidth;
            }

            m_images[imageIndex].OwnPointer(newData, NewWidth, NewHeight);

            return NORDENEXReturnCode.Success;
        }

        /// <summary>
        /// Reverses the order in place; the image objects are kept, so no pixel data moves.
        /// </summary>
        public NORDENEXReturnCode ReverseList()
        {
            m_images.Reverse();
            return NORDENEXReturnCode.Success;
        }

        /// <summary>
        /// Rotates a quarter turn anticlockwise: source column width-1-i becomes row i of the
        /// result, so the rightmost column ends up as the top row. Result rows are height pixels
        /// long, which is why the target index is i*height + j.
        /// </summary>
        public unsafe NORDENEXReturnCode Rotate90CCW(int ImageIndex)
        {
            if (ImageIndex < 0 || ImageIndex >= m_images.Count)
            {
                return NORDENEXReturnCode.InvalidIndex;
            }

            int width = m_images[ImageIndex].Width;
            int height = m_images[ImageIndex].Height;
            // A managed scratch array is needed because writing rotated pixels straight back would
            // overwrite pixels not yet read. The pixel count does not change, so the result is
            // copied back over the same memory and only the width and height are swapped.
            int[] temp = new int[width * height];

            uint* pData = m_images[ImageIndex].Data;
            for (int j = 0; j < height; j++)
            {
                for (int i = 0; i < width; i++)
                {
                    uint pixel = pData[(j * width) + ((width - 1) - i)];
                    temp[(i * height) + j] = (int)pixel;
                }
            }

            Marshal.Copy(temp, 0, new IntPtr(pData), (width * height));
            m_images[ImageIndex].SwapWidthandHeight();

            return NORDENEXReturnCode.Success;
        }

        /// <summary>
        /// Rotates a quarter turn clockwise: source pixel (i, j) goes to row i, column height-1-j,
        /// so the top row becomes the rightmost column. In a 3x2 image the top-left pixel lands at
        /// index 0*2 + 1 = 1, the top-right of the 2x3 result.
        /// </summary>
        public unsafe NORDENEXReturnCode Rotate90CW(int ImageIndex)
        {
            if (ImageIndex < 0 || ImageIndex >= m_images.Count)
            {
                return NORDENEXReturnCode.InvalidIndex;
            }

            int width = m_images[ImageIndex].Width;
            int height = m_images[ImageIndex].Height;
            int[] temp = new int[width * height];
            uint* pData = m_images[ImageIndex].Data;

            for (int j = 0; j < height; j++)
            {
                for (int i = 0; i < width; i++)
                {
                    uint pixel = pData[(j * width) + i];
                    temp[(i * height) + ((height - 1) - j)] = (int)pixel;
                }
            }

            Marshal.Copy(temp, 0, new IntPtr(pData), (width * height));

            m_images[ImageIndex].SwapWidthandHeight();

            return NORDENEXReturnCode.Success;
        }

        /// <summary>
        /// Writes every image as one GIF frame on a canvas sized to the largest width and height,
        /// with looping only when there is more than one frame. Get8BitImage quantizes each frame
        /// with palette index 255 as its transparent color. The delay is stored in hundredths of a
        /// second and truncated, so 125 ms is written as 12.
        /// </summary>
        public NORDENEXReturnCode SaveAniGIF(string fileName)
        {
            if (m_images.Count == 0)
                return NORDENEXReturnCode.NoImages;

            int i, width, height;
            uint[] palette = null;

            int largestWidth = GetLargestWidth();
            int largestHeight = GetLargestHeight();

            bool looping = m_images.Count != 1;
            EOGIFFile gifFile = new EOGIFFile();
            gifFile.OpenForWriting(fileName, largestWidth, largestHeight, null, false, looping, looping);

            // Progress starts at 0, and after frame i it reports i/Count, so with four frames the
            // reports are 0, 0, 0.25, 0.5 and 0.75.
            if (this.CB_OnProgress != null)
                this.CB_OnProgress(0, this);

            for (i = 0; i < m_images.Count; i++)
            {
                width = m_images[i].Width;
                height = m_images[i].Height;

                int transparentIndex;
                byte[] indexed = this.Get8BitImage(i, out palette, out transparentIndex);

                if (indexed == null)
                {
                    gifFile.CloseFile();
                    return NORDENEXReturnCode.CantAlloc;
                }

                // The palette's channel order is converted by ImageUtility.RGBAtoBGRA before
                // writing, the same call Add8bit uses for RGB palettes on the way in.
                ImageUtility.RGBAtoBGRA(palette, (uint)palette.Length);

                EOGIFFile.GraphicControlExtension gce = new EOGIFFile.GraphicControlExtension();
                gce.Delay = (ushort)(m_images[i].FrameDelayMS / 10);
                gce.Transparent = (byte)transparentIndex;
                gce.HasTransparency = true;

                // Every frame is placed at 0, 0 on the canvas.
                gifFile.WriteImage(indexed, width, height, palette,
                                   0, 0, false, gce);

                indexed = null;

                float progress = (float)i / (float)m_images.Count;

                if (this.CB_OnProgress != null)
                    this.CB_OnProgress(progress, this);
            }

            gifFile.CloseFile();

            return NORDENEXReturnCode.Success;
        }

        /// <summary>
        /// Writes the container that LoadNORDENEX reads: for each image, an _IMGINFO chunk with its
        /// name, if it has one, followed by a PNGIMAGE chunk with the PNG-encoded pixels. An image
        /// named "cat" gets an info chunk of 12 + 4 + 4 + 4 + 3 = 27 bytes, and an unnamed one gets
        /// a bare 12-byte header.
        /// </summary>
        public NORDENEXReturnCode SaveNORDENEX(string fileName)
        {
            // +---------------------+---------------------------------------------------------------------------------+
            // |   DATA TYPE(SIZE)   |                                  DESCRIPTION                                    |
            // +---------------------+---------------------------------------------------------------------------------+
            // |4 BYTES              | "EDAT"                                                                          |
            // +---------------------+---------------------------------------------------------------------------------+
            // +---------------------+---------------------------------------------------------------------------------+
            // |4 BYTES              | UINT ENTIRE CHUNK SIZE                                                          |
            // +---------------------+---------------------------------------------------------------------------------+
            // |8 BYTES              | "PNGIMAGE" or "JPGIMAGE" or "_IMGINFO"                                          |
            // +---------------------+---------------------------------------------------------------------------------+
            // |#DATA BYTES          | ==IF "PNGIMAGE" OR "JPGIMAGE"== BYTE DATA OF THE IMAGE                          |
            // |                     | ==IF "_IMGINFO"== KEY-VALUE PAIRS OF IMAGE INFORMATION                          |
            // |                     |                  (XOffset, YOffset, Name)                                       |
            // +---------------------+---------------------------------------------------------------------------------+
            int datasize;

            FileStream fs;
            try
            {
                // FileMode.Create overwrites an existing file, and only an IOException here is
                // turned into CantOpenFile.
                fs = new FileStream(fileName, FileMode.Create);

            }
            catch (IOException)
            {
                return NORDENEXReturnCode.CantOpenFile;
            }

            //File Identifier - 4 bytes
            EOStreamUtility.WriteString(fs, "EDAT", false);

            for (int i = 0; i < m_images.Count; i++)
            {
                //Part header should be written first.
                MemoryStream nameSizeStream = new MemoryStream();

                // The name pair is built in memory first because the chunk size, written before
                // it, must include the pair's length.
                if (!string.IsNullOrEmpty(m_images[i].ImageName))
                {
                    EOStreamUtility.Write_uint(nameSizeStream, 4); //length of ASCII string "Name"
                    EOStreamUtility.WriteString(nameSizeStream, "Name", false); //ASCII "Name" (no terminator)
                    EOStreamUtility.Write_uint(nameSizeStream, (uint)m_images[i].ImageName.Length);
                    EOStreamUtility.WriteString(nameSizeStream, m_images[i].ImageName, false);
                }

                EOStreamUtility.Write_uint(fs, 12 + (uint)nameSizeStream.Length);
                EOStreamUtility.WriteString(fs, "_IMGINFO", false);

                fs.Write(nameSizeStream.GetBuffer(), 0, (int)nameSizeStream.Length);
                nameSizeStream.Close();




                MemoryStream ms = new MemoryStream();
                // GetBitmapCopy with AlphaFormat true gives a 32bppArgb bitmap, so the saved PNG
                // keeps the alpha channel.
                Bitmap bmp = this.GetBitmapCopy(i, true);

                try
                {
                    bmp.Save(ms, ImageFormat.Png);
                }
                finally
                {
                    if (bmp != null)
                        bmp.Dispose();
                }

                datasize = (int)ms.Length;
                byte[] imageData = new byte[datasize];
                if (imageData == null)
                {
                    //didn't have enough memory..
                    fs.Close();
                    return NORDENEXReturnCode.CantAlloc;
                }
                ms.Seek(0, SeekOrigin.Begin);
                ms.Read(imageData, 0, datasize);
                ms.Close();

                // The chunk size counts the 4-byte size, the 8-byte type and the PNG bytes, which
                // is the span the loader skips over.
                int chunkSize = 12 + datasize;

                EOStreamUtility.Write_uint(fs, (uint)chunkSize);

                EOStreamUtility.WriteString(fs, "PNGIMAGE", false);

                fs.Write(imageData, 0, datasize);
            }

            fs.Close();

            return NORDENEXReturnCode.Success;
        }

        /// <summary>
        /// Saves one image through GDI+ in a format picked from the lower-cased extension. Only the
        /// listed spellings are matched, so ".png", ".tif" or anything else is saved as PNG. Save
        /// failures become GenericFailure, and the finally block disposes the temporary bitmap.
        /// </summary>
        public NORDENEXReturnCode SaveImageDefault(int ImageIndex, string FileName)
        {
            if (ImageIndex < 0 || ImageIndex >= m_images.Count)
            {
                return NORDENEXReturnCode.InvalidIndex;
            }

            string extension = FileName.Substring(FileName.LastIndexOf('.')).ToLower();
            ImageFormat format = ImageFormat.Png;

            if (extension == ".jpeg" || extension == ".jpg" || extension == ".jfif")
            {
                format = ImageFormat.Jpeg;
            }
            else if (extension == ".gif")
            {
                format = ImageFormat.Gif;
            }
            else if (extension == ".bmp")
            {
                format = ImageFormat.Bmp;
            }
            else if (extension == ".tiff")
            {
                format = ImageFormat.Tiff;
            }

            Bitmap bmp = this.GetBitmapCopy(ImageIndex, true);

            try
            {
                bmp.Save(FileName, format);
            }
            catch (Exception)
            {
                return NORDENEXReturnCode.GenericFailure;
            }
            finally
            {
                bmp.Dispose();
            }

            return NORDENEXReturnCode.Success;
        }

        /// <summary>
        /// Merges all layers, with index 0 on top, straight into a new bitmap's locked memory sized
        /// to the largest width and height. It then saves the bitmap in a format picked from the
        /// extension the same way SaveImageDefault does.
        /// </summary>
        public unsafe NORDENEXReturnCode SaveMergedImage(string FileName)
        {
            if (m_images.Count == 0)
            {
                return NORDENEXReturnCode.NoImages;
            }

            int CanvasWidth = GetLargestWidth();
            int CanvasHeight = GetLargestHeight();

            Bitmap bmp;
            BitmapData data;

            bmp = new Bitmap(CanvasWidth, CanvasHeight, PixelFormat.Format32bppArgb);
            data = bmp.LockBits(new Rectangle(0, 0, CanvasWidth, CanvasHeight), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            uint* pDest;
            pDest = (uint*)data.Scan0.ToPointer();

            MergeRangeToMemoryImage(0, m_images.Count - 1, pDest, CanvasWidth, CanvasHeight);
            bmp.UnlockBits(data);

            string extension = FileName.Substring(FileName.LastIndexOf('.')).ToLower();
            ImageFormat format = ImageFormat.Png;
            if (extension == ".jpeg" || extension == ".jpg" || extension == ".jfif")
            {
                format = ImageFormat.Jpeg;
            }
            else if (extension == ".bmp")
            {
                format = ImageFormat.Bmp;
            }
            else if (extension == ".tiff")
            {
                format = ImageFormat.Tiff;
            }
            else if (extension == ".gif")
            {
                format = ImageFormat.Gif;
            }

            try
            {
                bmp.Save(FileName, format);
            }
            catch (Exception)
            {
                return NORDENEXReturnCode.GenericFailure;
            }

            return NORDENEXReturnCode.Success;
        }

        public NORDENEXReturnCode SetFileName(int imageIndex, string newFileName)
        {
            if (imageIndex < 0 || imageIndex >= m_images.Count)
            {
                return NORDENEXReturnCode.InvalidIndex;
            }

            m_images[imageIndex].FileName = newFileName;
            return NORDENEXReturnCode.Success;
        }

        /// <summary>
        /// The value is stored as given; SaveAniGIF later divides it by 10 to get the GIF delay.
        /// </summary>
        public NORDENEXReturnCode SetFrameDelayMS(int ImageIndex, int NewDelay)
        {
            if (ImageIndex < 0 || ImageIndex >= m_images.Count)
            {
                return NORDENEXReturnCode.InvalidIndex;
            }

            m_images[ImageIndex].FrameDelayMS = NewDelay;
            return NORDENEXReturnCode.Success;
        }

        /// <summary>
        /// SaveNORDENEX writes this name into the image's _IMGINFO chunk; a null or empty name
        /// writes no pair.
        /// </summary>
        public NORDENEXReturnCode SetName(int imageIndex, string newName)
        {
            if (imageIndex < 0 || imageIndex >= m_images.Count)
            {
                return NORDENEXReturnCode.InvalidIndex;
            }

            m_images[imageIndex].ImageName = newName;
            return NORDENEXReturnCode.Success;
        }

        /// <summary>
        /// Case-insensitive match on an extension that includes the leading dot, so "PNG" without
        /// the dot returns false.
        /// </summary>
        public bool SupportsSaveExtension(string extension)
        {
            string lowerCase = extension.ToLower();
            if (lowerCase == ".gif" ||
                lowerCase == ".png" ||
                lowerCase == ".jpg" ||
                lowerCase == ".jpeg" ||
                lowerCase == ".bmp" ||
                lowerCase == ".tiff")
                return true;

            return false;
        }

        /// <summary>
        /// Swaps the two entries' references, so images move with their names, file names and
        /// delays and no pixel data is copied.
        /// </summary>
        public NORDENEXReturnCode Swap(int index1, int index2)
        {
            if (index1 < 0 || index1 >= m_images.Count || index2 < 0 || index2 >= m_images.Count)
                return NORDENEXReturnCode.InvalidIndex;

            if (index1 == index2)
                return NORDENEXReturnCode.Success;

            NORDENEXImage tempImg = m_images[index1];
            m_images[index1] = m_images[index2];
            m_images[index2] = tempImg;

            return NORDENEXReturnCode.Success;
        }

        /// <summary>
        /// Copies a tightly packed block of (x2-x1) by (y2-y1) pixels into the image with its
        /// top-left corner at (x1, y1); x2 and y2 are exclusive. With x1=2 and x2=5, each row
        /// copies 3 pixels (12 bytes), then the source moves 3 pixels and the destination the full
        /// image width. The rectangle must lie inside the image.
        /// </summary>
        public unsafe NORDENEXReturnCode UpdateRectangle(int imageIndex, uint* rectImgData, int x1, int y1, int x2, int y2)
        {
            if (imageIndex < 0 || imageIndex >= m_images.Count)
            {
                return NORDENEXReturnCode.InvalidIndex;
            }

            int cpWidth = x2 - x1;
            int cpHeight = y2 - y1;

            int imgWidth = m_images[imageIndex].Width;
            int rowSize = cpWidth * 4;

            uint* pDestRow = &m_images[imageIndex].Data[(y1 * imgWidth) + x1];

            for (int i = 0; i < cpHeight; i++)
            {
                NORDENEXMemory.Copy(rectImgData, pDestRow, rowSize);
                rectImgData += cpWidth;
                pDestRow += imgWidth;
            }

            return NORDENEXReturnCode.Success;
        }

        /// <summary>
        /// The callback runs just before each add.
        /// </summary>
        public delegate void OnBeforeAddCallback(int ImageIndex);
        /// <summary>
        /// Raised by Add8bit, AddBitmap and AddNewImage, and so by the loaders, with the index the
        /// new image will take; Duplicate and the insert methods do not raise it.
        /// </summary>
        private OnBeforeAddCallback beforeAdding = null;
        public event OnBeforeAddCallback OnBeforeAdd
        {
            add { beforeAdding += value; }
            remove { beforeAdding -= value; }
        }

        /// <summary>
        /// SaveAniGIF calls this with a fraction from 0 up to, but not reaching, 1, along with the
        /// list itself.
        /// </summary>
        public delegate void OnProgressCallback(float Percent, ImageList ListPtr);
        public OnProgressCallback CB_OnProgress;
    }
}
