namespace NORDENEX.Modifiers
{
	/// <summary>
	/// Makes every pixel opaque.
	/// </summary>
	class OpaqueAlpha : NORDENEX.Base.CPUModifier
	{
        public override unsafe NORDENEXReturnCode Execute(uint* imgData, int imgWidth, int imgHeight, byte* sel, Document doc, int imageIndex, NORDENEX.Base.Modifier.ExecuteFlags flags)
        {
			// Pixels are handled as one flat run of width*height, so rows must lie back to back
			// with no padding.
			int totalPixels = imgHeight*imgWidth;

			for(int x=0; x<totalPixels; x++) {
				// Pixels with zero selection weight are left as they are; SelectionWeigh blends
				// the opaque value in by the weight.
				if(sel[x] != 0) {
					//Saves only altering what absoutely has to be changed - the alpha
					uint data = (*imgData) | 0xFF000000;
					NORDENEX.ImageUtility.SelectionWeigh(imgData, data, sel[x]);
				}

				imgData++;
			}

			return NORDENEXReturnCode.Success;
        }

        public override string GroupTitle
		{
			get { return "Alpha"; }
		}

		public override string Title
		{
			get { return "Make opaque"; }
		}
	}
}
