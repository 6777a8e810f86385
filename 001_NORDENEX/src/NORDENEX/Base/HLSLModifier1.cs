namespace NORDENEX.Base
{
	/// <summary>
	/// Shader that applies an HLSL shader that feeds off a first layer.
	/// </summary>
	public abstract class HLSLModifier1 : HLSLModifier
	{
	}
}
