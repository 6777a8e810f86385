namespace NORDENEX.Modifiers
{
	/// <summary>
	/// Makes the selected pixels transparent, keeping their colour.
	/// </summary>
	class ClearAlpha : NORDENEX.Base.CPUModifier
	{
		public override unsafe NORDENEXReturnCode Execute(uint* imgData, int imgWidth, int imgHeight, byte* sel, Document doc, int imageIndex, NORDENEX.Base.Modifier.ExecuteFlags flags)
		{
			int totalPixels = imgWidth * imgHeight;

			for (int x = 0; x < totalPixels; x++)
			{
				// The alpha is lowered by the selection weight; unselected pixels stay as they are.
				if (sel[x] != 0)
					NORDENEX.ImageUtility.SelectionWeigh(imgData, (*imgData) & 0x00FFFFFF, sel[x]);

				imgData++;
			}

			return NORDENEXReturnCode.Success;
		}

		public override string Title
		{
			get { return "Clear (alpha only)"; }
		}
	}
}
