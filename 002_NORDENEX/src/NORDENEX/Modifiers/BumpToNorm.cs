/*
 * Turns a grayscale height map into a packed normal map, in place on the image buffer. For each
 * selected pixel it runs two 3x3 Sobel-style kernels over the low byte of the eight neighbours,
 * wrapping at the image edges so the result tiles. It then builds a vector from the two gradients
 * with a z of 1, normalizes it and packs it through PackColor. Results go to a scratch buffer that
 * is copied back over imgData only after every pixel is done, and unselected pixels carry over
 * unchanged.
 */
using System;
using NORDENEX.Base;

namespace NORDENEX.Modifiers
{
    class BumpToNorm : CPUModifier
    {
        /// <summary>
        /// Returns CantAlloc without touching the image if the scratch buffer cannot be allocated,
        /// otherwise Success. sel must hold one byte per pixel, imgWidth*imgHeight in all.
        /// </summary>
        public override unsafe NORDENEXReturnCode Execute(uint* imgData,
                                                     int imgWidth,
                                                     int imgHeight,
                                                     byte* sel,
                                                     Document doc,
                                                     int imageIndex, Modifier.ExecuteFlags flags)
        {
            uint pt;
            float nX;
            float nY;
            float nZ;

            float h_0 = 0.0f;
            float h_1 = 0.0f;

            // Four bytes per pixel. A separate buffer keeps the neighbours read by later pixels at
            // their original heights; writing straight into imgData would feed already-packed
            // normals into the kernels.
            uint* tempBuffer = (uint*)NORDENEXMemory.Alloc(imgWidth * imgHeight * 4);

            if (tempBuffer == null)
                return NORDENEXReturnCode.CantAlloc;

            uint* temp = tempBuffer;

            // The height map is intended for game engines which consume a signed vector.
            // We can generate a left or right handed vector depending on the sign of our
            // z-component
            for (int y = 0; y < imgHeight; ++y)
            {
                for (int x = 0; x < imgWidth; ++x)
                {
                    // Check to see if this pixel is in the mask
                    if (sel[y * imgWidth + x] != 0)
                    {
                        // h_0 is the vertical gradient: the row above (y-1) weighted 1,2,1 minus
                        // the row below (y+1) weighted 1,2,1. The modulo terms wrap x-1 and y-1 at
                        // zero, and x+1 and y+1 at the far edge.
                        pt = ImageUtility.GetPixel(imgData, (x - 1 + imgWidth) % imgWidth, (y + 1) % imgHeight, imgWidth, imgHeight);
                        h_0 = ((pt & 0xFF) / 255.0f) * -1;

                        pt = ImageUtility.GetPixel(imgData, x % imgWidth, (y + 1) % imgHeight, imgWidth, imgHeight);
                        h_0 += ((pt & 0xFF) / 255.0f) * -2;

                        pt = ImageUtility.GetPixel(imgData, (x + 1) % imgWidth, (y + 1) % imgHeight, imgWidth, imgHeight);
                        h_0 += ((pt & 0xFF) / 255.0f) * -1;

                        pt = ImageUtility.GetPixel(imgData, (x - 1 + imgWidth) % imgWidth, (y - 1 + imgHeight) % imgHeight, imgWidth, imgHeight);
                        h_0 += ((pt & 0xFF) / 255.0f) * 1;

                        pt = ImageUtility.GetPixel(imgData, x % imgWidth, (y - 1 + imgHeight) % imgHeight, imgWidth, imgHeight);
                        h_0 += ((pt & 0xFF) / 255.0f) * 2;

                        pt = ImageUtility.GetPixel(imgData, (x + 1) % imgWidth, (y - 1 + imgHeight) % imgHeight, imgWidth, imgHeight);
                        h_0 += ((pt & 0xFF) / 255.0f) * 1;

                        // h_1 is the horizontal gradient: the right column (x+1) weighted 1,2,1
                        // minus the left column (x-1).
                        pt = ImageUtility.GetPixel(imgData, (x - 1 + imgWidth) % imgWidth, (y - 1 + imgHeight) % imgHeight, imgWidth, imgHeight);
                        h_1 = ((pt & 0xFF) / 255.0f) * -1;

                        pt = ImageUtility.GetPixel(imgData, (x - 1 + imgWidth) % imgWidth, y % imgHeight, imgWidth, imgHeight);
                        h_1 += ((pt & 0xFF) / 255.0f) * -2;

                        pt = ImageUtility.GetPixel(imgData, (x - 1 + imgWidth) % imgWidth, (y + 1) % imgHeight, imgWidth, imgHeight);
                        h_1 += ((pt & 0xFF) / 255.0f) * -1;

                        pt = ImageUtility.GetPixel(imgData, (x + 1) % imgWidth, (y - 1 + imgHeight) % imgHeight, imgWidth, imgHeight);
                        h_1 += ((pt & 0xFF) / 255.0f) * 1;

                        pt = ImageUtility.GetPixel(imgData, (x + 1) % imgWidth, y % imgHeight, imgWidth, imgHeight);
                        h_1 += ((pt & 0xFF) / 255.0f) * 2;

                        pt = ImageUtility.GetPixel(imgData, (x + 1) % imgWidth, (y + 1) % imgHeight, imgWidth, imgHeight);
                        h_1 += ((pt & 0xFF) / 255.0f) * 1;

                        // Example: a left column of all 0 and a right column of all 255 give h_1 =
                        // 4 and h_0 = 0, so the vector is (-4, 0, 1); its length is about 4.123,
                        // which normalizes to roughly (-0.970, 0, 0.243).
                        nX = -h_1;
                        nY = -h_0;
                        nZ = 1.0f;

                        // Compute the reciprocal of the vector's length
                        float vLen = 1.0f / (float)Math.Sqrt((nX * nX) + (nY * nY) + (nZ * nZ));

                        nX *= vLen;
                        nY *= vLen;
                        nZ *= vLen;

                        // Pack the vector as RGB and Store it
                        *(temp) = PackColor(nX, nY, nZ);
                    }
                    else
                    {
                        // Keep pixels outside the mask unchanged
                        *(temp) = imgData[y * imgWidth + x];
                    }
                    temp++;
                }
            }

            NORDENEXMemory.Copy(tempBuffer, imgData, imgWidth * imgHeight * 4);
            NORDENEXMemory.Free(tempBuffer);

            return NORDENEXReturnCode.Success;
        }

        /// <summary>
        /// Maps each component from [-1, 1] to [0, 255] by (n+1)/2*255, truncated, and packs x, y,
        /// z into bits 16, 8 and 0 with alpha forced to 0xFF. A flat area with normal (0, 0, 1)
        /// packs to 0xFF7F7FFF; the example above packs to x 3, y 127, z 158.
        /// </summary>
        private uint PackColor(float nX, float nY, float nZ)
        {
            uint x = (uint)(((nX + 1.0f) / 2.0f) * 255.0f);
            uint y = (uint)(((nY + 1.0f) / 2.0f) * 255.0f);
            uint z = (uint)(((nZ + 1.0f) / 2.0f) * 255.0f);

            return 0xFF000000 | (x << 16) | (y << 8) | z;
        }

        public override string Title
        {
            get
            {
                return "Convert bump map to normal map";
            }
        }
    }
}
