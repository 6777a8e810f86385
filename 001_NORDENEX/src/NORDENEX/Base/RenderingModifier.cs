using System.Windows.Forms;

namespace NORDENEX.Base
{
    /// <summary>
    /// A modifier whose result is rendered through the device (see
    /// RenderingSystem.RenderForRM): Execute prepares it, Render draws it.
    /// </summary>
    internal abstract class RenderingModifier : Modifier
    {
        public abstract NORDENEXReturnCode Execute(DorvoTor.BaseDevice device, Document doc, Form appForm, ExecuteFlags flags);

        /// <summary>
        /// Draws the modified image into the current render target.
        /// </summary>
        public abstract void Render(DorvoTor.BaseDevice device);
    }
}
