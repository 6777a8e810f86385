namespace NORDENEX.Base
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A list which contains render panels. The list is manipulated by
    /// a concrete class. An example of such a manipulation is to have
    /// two RenderPanels occupying the working area. This could be one
    /// for navigating and another showing the channel information
    /// </summary>
    internal abstract class RenderPanelLayout : RenderPanel
    {
        /// <summary>
        /// Render Panel layout name
        /// </summary>
        public abstract string Title { get; }

        /// <summary>
        /// Window has been resized hence working area has changed in size
        /// </summary>
        /// <param name="newWorkingArea">New working area</param>
        public virtual void WindowResized(RectangleF newWorkingArea)
        {
        }
    }
}
