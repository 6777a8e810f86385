/*
 * Holds one rendered cursor shared process-wide through a static field.
 */
using NORDENEX.Base;

namespace NORDENEX
{
    static class NORDENEXInternalApplication
    {
        public static RenderedCursor Cursor;
    }
}
