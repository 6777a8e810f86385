/*
 * Declares callbacks for unlocking with an update flag, choosing a drawn cursor, and reporting
 * progress.
 */
using NORDENEX.Base;
using NORDENEX.Modifiers;
using DorvoTor;

namespace NORDENEX
{
	public delegate void NORDENEXUnlockDelegate(bool Update);
	public delegate void NORDENEXSetRenderedCursor(CursorType cursorType, float radius);
	public delegate void NORDENEXProgressUpdate(float percentProgress);
}
