/*
 * Declares TELSABEX.PCXLoader, an internal static class with no members.
 */
using System.Drawing.Imaging;

namespace TELSABEX
{
    internal static class PCXLoader
    {
    }
}
