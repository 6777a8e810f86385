using NORDENEX.Base;

namespace NORDENEX.Modifiers
{
	/// <summary>
	/// Moves the one selected image a place towards the end of the list.
	/// </summary>
	internal class MoveImageDown : DocumentModifier
	{
		public override NORDENEXReturnCode Execute(Document doc, ExecuteFlags Flags)
		{
			return MoveImageUp.Move(doc, 1);
		}

		public override string Title
		{
			get { return "Move selected image down"; }
		}
	}
}
