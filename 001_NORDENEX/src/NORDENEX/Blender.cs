using System;

namespace NORDENEX
{
	/// <summary>
	/// Class used to create a lookup table to use when alpha blending.
	/// </summary>
	unsafe public abstract class Blender
	{
		private byte[] Premuls;
		private byte[] Predivs;
		private byte[] AlphaLookup;

		/// <summary>
		/// Create the lookup table
		/// </summary>
		public Blender()
		{
			AlphaLookup = new byte[256*256];
			Premuls = new byte[256*256];
			Predivs = new byte[256*256];
			
			if(AlphaLookup == null || Premuls == null || Predivs == null)
			{
				throw new OutOfMemoryException("Compositor lookup tables could not be allocated. An out of memory exception occured when trying to allocate 192 kB of memory.");
			}

			// Tables are indexed by i | (j << 8), with i in the low byte and j in the high byte,
			// so every (i, j) pair has its own slot in 65536.
			for(uint i = 0; i < 256; i++)
			{
				for(uint j = 0; j < 256; j++)
				{
					uint k = i | (j << 8);

					// Scales i by j/255. For example, i = 200 and j = 128 give 100.
					uint pre = i * j / 255;
					Premuls[k] = (byte)pre;

					float srcA = (float)j/255.0f;
					float destA = (float)i/255.0f;
					
					// This is "over" alpha: j plus i times (1 - j). For example, i = j = 128 gives
					// 191.
					float f = srcA + destA * (1.0f - srcA);

					AlphaLookup[k] = (byte)(f * 255);

					// j = 0 avoids dividing by zero. Fully transparent results map to 0.
					if(j == 0)
					{
						Predivs[k] = 0;
					}
					else
					{
						Predivs[k] = (byte)(i * 255 / j);
					}
				}
			}
		}

        /// <summary>
        /// Blends fully, then ImageUtility.SelectionWeigh mixes the original pixel back in,
        /// weighted by 255 - selection.
        /// </summary>
        public void Blend(uint src, uint* dest, byte selection)
        {
            uint oldData = *dest;
            Blend(src, dest);
            ImageUtility.SelectionWeigh(dest, oldData, (byte)(255 - selection));
        }

		/// <summary>
		/// Blends one pixel.
		/// </summary>
		/// <param name="src">Pixel to compose, in original compositor format (ABGR).</param>
		/// <param name="dest">Destination color, blended in place.</param>
		public void Blend(uint src, uint* dest)
		{
			uint l_src_r = (src & 0xFF);
			uint l_src_g = (src & 0xFF00) >> 8;
			uint l_src_b = (src & 0xFF0000) >> 16;
			uint l_src_a = (src & 0xFF000000) >> 24;
			uint l_1_a = (0xFF - l_src_a) << 8;

			uint l_dest_r = (*dest & 0xFF);
			uint l_dest_g = (*dest & 0xFF00) >> 8;
			uint l_dest_b = (*dest & 0xFF0000) >> 16;
			uint l_dest_a = *dest >> 24;

			uint dest_a_shifted = l_dest_a << 8;
			uint src_a_shifted = l_src_a << 8;
			
			// Source alpha is the high byte and destination alpha the low byte, so this is src_a +
			// dest_a * (1 - src_a).
			uint final_a = AlphaLookup[src_a_shifted | l_dest_a];

			// Each channel is the premultiplied source plus the premultiplied destination scaled
			// by (1 - src_a).
			uint final_r = ((uint)(Premuls[src_a_shifted | l_src_r] + 
							(uint)Premuls[(uint)Premuls[dest_a_shifted | l_dest_r] | l_1_a]));
			uint final_g = ((uint)(Premuls[src_a_shifted | l_src_g] + 
							(uint)Premuls[(uint)Premuls[dest_a_shifted | l_dest_g] | l_1_a]));
			uint final_b = ((uint)(Premuls[src_a_shifted | l_src_b] + 
							(uint)Premuls[(uint)Premuls[dest_a_shifted | l_dest_b] | l_1_a]));
			
			uint final_a_shifted = final_a << 8;

			// Divides by the combined alpha to return from premultiplied form to straight colour.
			final_r = Predivs[final_r | final_a_shifted];
			final_g = Predivs[final_g | final_a_shifted];
			final_b = Predivs[final_b | final_a_shifted];
			
			//resulting pixel
			uint result = final_r | (final_g << 8) | (final_b << 16) | (final_a << 24);

			//store it!
			*dest = result;
		}

		/// <summary>
		/// Blends a pixel array onto another, pixel by pixel.
		/// </summary>
		/// <param name="src">Pixel array to compose</param>
		/// <param name="dest">Destination array, blended in place</param>
		/// <param name="count">Number of pixels to blend</param>
		public void Blend(uint* src, uint* dest, int count)
		{
			// Both pointers must each cover count pixels. A count of zero or less does nothing.
			for(int i = 0; i < count; i++)
			{
				this.Blend(*src, dest);
				src++;
				dest++;
			}
		}
	}
}
