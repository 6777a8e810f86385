/*
 * Holds the read-only application name that message boxes show as caption.
 */
using NORDENEX;

namespace NORDENEX
{
	public static class NORDENEXApplication
	{
		public static readonly string Name = "Obnozo's Image Editor (BETA August 2009)";
	}
}
