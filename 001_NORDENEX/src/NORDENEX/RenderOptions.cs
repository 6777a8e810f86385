using System.Drawing;

namespace NORDENEX
{
    /// <summary>
    /// View settings shared by the main form and every render panel. Scroll values are in image
    /// pixels; setting one raises the scroll event so the form can move its scroll bars.
    /// </summary>
    class RenderOptions
    {
        public RenderOptions(NORDENEXNotifyEvent scrollChanged)
        {
            m_scrollChanged = scrollChanged;
        }

        public Color ClearColor;
        public bool ShiftBackground;
        public bool ShowBorder;
        public float Zoom;

        public int HScroll
        {
            get { return m_hScroll; }
            set
            {
                m_hScroll = value;
                m_scrollChanged(this);
            }
        }

        public int VScroll
        {
            get { return m_vScroll; }
            set
            {
                m_vScroll = value;
                m_scrollChanged(this);
            }
        }

        NORDENEXNotifyEvent m_scrollChanged;
        int m_hScroll, m_vScroll;
    }
}
