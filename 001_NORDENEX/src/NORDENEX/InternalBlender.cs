namespace NORDENEX
{
	/// <summary>
	/// The program's own compositor: the lookup-table blender as Blender builds it.
	/// </summary>
	internal class InternalBlender : Blender
	{
	}
}
