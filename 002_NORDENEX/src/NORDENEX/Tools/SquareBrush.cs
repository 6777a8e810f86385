/*
 * Square brush that stamps a block of m_size pixels, centred on each mouse position, into the
 * 32-bit image while a button is held. The tool strip builds size, alpha and mode combos whose
 * handlers set m_size, AlphaOR and m_blend. MouseDown allocates a per-stroke map of
 * already-blended pixels and draws the first dab, and MouseMove adds more dabs. Each dab widens
 * MinX/MinY/MaxX/MaxY and appends its rectangle to urects. MouseUp reports the union of all dabs
 * as ModifiedRect and resets the extents for the next stroke.
 */
using System.Windows.Forms;
using NORDENEX;
using NORDENEX.Base;

using System;
using System.Collections.Generic;
using System.Drawing;

using MainPlugin.Properties;

namespace NORDENEX.Tools
{
    class SquareBrush : DrawingTool
    {
        int m_size;
        /// <summary>
        /// One flag per image pixel, indexed y*w+x, marking pixels already blended in the current
        /// stroke; null until the first MouseDown.
        /// </summary>
        bool[] m_bpxls = null;
        /// <summary>
        /// Alpha sits in the top byte and is ORed over the tool colour by Draw; it is 255 (opaque)
        /// by default.
        /// </summary>
        uint AlphaOR = 0xFF000000;
        /// <summary>
        /// The extents start inverted so the first dab sets all four; MinX &gt; MaxX means no dab
        /// has landed yet.
        /// </summary>
        float MinX = float.MaxValue;
        float MinY = float.MaxValue;
        float MaxX = float.MinValue;
        float MaxY = float.MinValue;
        bool m_blend;

        public SquareBrush()
        {
            m_size = 10;
            m_blend = true;
        }

        private void AlphaCombo_SelectedIndexChanged(Object sender, EventArgs e)
        {
            ToolStripComboBox cbAlpha = (ToolStripComboBox)sender;

            try
            {
                // The combo text is a value from 0 to 255; shifting it into bits 24-31 turns, for
                // example, 128 into 0x80000000.
                AlphaOR = System.Convert.ToUInt32(cbAlpha.Text);
                AlphaOR <<= 24;
            }
            catch (System.Exception)
            {
                AlphaOR = 0xFF000000;
            }
        }

        private void cbMode_SelectedIndexChanged(Object sender, EventArgs e)
        {
            ToolStripComboBox cbsender = (ToolStripComboBox)sender;
            // Index 0 is "Blend" and index 1 is "Set", matching the order PopulateToolStrip adds
            // them.
            m_blend = (cbsender.SelectedIndex == 0 ? true : false);
        }

        private void cbSize_SelectedIndexChanged(Object sender, EventArgs e)
        {
            ToolStripComboBox cbsender = (ToolStripComboBox)sender;

            try
            {
                m_size = System.Convert.ToInt32(cbsender.Text);

                // Lets the host redraw the square cursor at the new size, if a handler is
                // attached.
                if (SetRenderedCursor != null)
                    SetRenderedCursor(CursorType.Square, m_size);
            }
            // Handle cell text not being an integer
            catch (System.InvalidCastException exc)
            {
                m_size = 10;
            }
        }

        public override CursorType CursorType
        {
            get { return CursorType.Square; }
        }

        public override Tool.eMouseCoordsType DesiredCoordinateType
        {
            get { return Tool.eMouseCoordsType.RelativeToImage; }
        }

        private unsafe void Draw(System.Windows.Forms.MouseEventArgs e, uint clr, uint* bits,
                                 float x, float y, int w, int h, byte* selection, List<Rectangle> urects)
        {
            // The square starts half a size up and left of the point, floored to whole pixels, and
            // spans m_size pixels. Size 10 at x = 25.3 covers columns 20 to 29; size 5 at x = 10
            // gives floor(7.5) = 7 and covers 7 to 11.
            float xa = (float)Math.Floor(x - m_size / 2.0f);
            float ya = (float)Math.Floor(y - m_size / 2.0f);
            float xb = xa + m_size;
            float yb = ya + m_size;
            float ww = w;
            float hh = h;

            // The alpha from the combo replaces whatever alpha the tool colour carried.
            clr = (clr & 0x00FFFFFF) | AlphaOR;

            // Clip to the inside of the document
            if (xa < 0.0f) xa = 0.0f;
            if (ya < 0.0f) ya = 0.0f;
            if (xb > ww) xb = ww;
            if (yb > hh) yb = hh;

            // Returns when the clamped square's far edge is still negative or its near edge is at
            // or past the width or height, so no extents or rectangle are recorded.
            if ((xb < 0) || (yb < 0) || (xa >= ww) || (ya >= hh)) return;

            // Save the extents of the paint region
            if (xa < MinX) MinX = xa;
            if (ya < MinY) MinY = ya;
            if (xb > MaxX) MaxX = xb;
            if (yb > MaxY) MaxY = yb;

            uint* ptr;

            // There are three paths: blend with no selection, blend with each pixel's selection
            // byte passed to the blender, and set mode, which fills the rectangle through
            // FillRectangle.
            if (m_blend && selection == null)
            {
                // Proper method of drawing the bitmap
                for (float yy = ya; yy < yb; ++yy)
                {
                    // Every coordinate here is a whole number, either from Floor or clamped to 0,
                    // w or h. The index is taken in ints, as a float loses whole numbers past 2^24.
                    ptr = &bits[(int)yy * w + (int)xa];
                    for (float xx = xa; xx < xb; ++xx)
                    {
                        // Skipping marked pixels means each pixel is blended at most once per
                        // stroke, however many overlapping dabs cover it. This path needs
                        // MouseDown to have sized m_bpxls to w*h first.
                        if (!m_bpxls[(int)yy * w + (int)xx])
                        {
                            blender.Blend(clr, ptr);
                            m_bpxls[(int)yy * w + (int)xx] = true; // Remember the fact that we've blended this pixel
                        }
                        // Steps to the next pixel in the row, one 4-byte uint further on.
                        ptr = (uint*)((byte*)ptr + 4);
                    }
                }
            } else if (m_blend)
            {
                // Proper method of drawing the bitmap
                for (float yy = ya; yy < yb; ++yy)
                {
                    ptr = &bits[(int)yy * w + (int)xa];
                    for (float xx = xa; xx < xb; ++xx)
                    {
                        if (!m_bpxls[(int)yy * w + (int)xx])
                        {
                            blender.Blend(clr, ptr, selection[(int)yy * w + (int)xx]);
                            m_bpxls[(int)yy * w + (int)xx] = true; // Remember the fact that we've blended this pixel
                        }
                        ptr = (uint*)((byte*)ptr + 4);
                    }
                }
            }else
            {
                ImageUtility.FillRectangle(new Rectangle((int)xa, (int)ya, (int)xb - (int)xa, (int)yb - (int)ya), bits, clr, w, h, selection);
            }

            // Each dab's clipped rectangle goes to urects in every mode.
            urects.Add(new Rectangle((int)xa, (int)ya, (int)xb-(int)xa, (int)yb - (int)ya));
        }

        public override string[] GetUsageHintStrings()
        {
            String[] lines = new String[1];

            lines[0] = "The square brush draws a square block of solid " +
                       "color and constant alpha (transparency) value. " +
                       "In \"blend\" mode, the color will be blended with " +
                       "existing pixel content as you draw. In \"set\"" +
                       "mode, all pixels modified by the brush will be set " +
                       "to the current color and alpha value of the brush. " +
                       "This completely replaces the pixels that you draw over " +
                       "and does not blend with any existing pixel content.";
            
            return lines;
        }

        public override string HintString
        {
            get { return "Square brush tool with hard edges"; }
        }

        public override Bitmap Icon
        {
            get { return Resources.sqrbrush24; }
        }

        public override string Name
        {
            get { return "Square Brush"; }
        }

        public override unsafe void MouseDown(System.Windows.Forms.MouseEventArgs e, uint ToolClr, uint* bits, float x, float y, int w, int h,
                                    byte* selection, List<Rectangle> urects)
        {
            // Clear our alpha blending bitmap
            m_bpxls = new bool[w * h];
            for (int loop = 0; loop < (w * h); ++loop) m_bpxls[loop] = false;

            // Draw a single dot at the initial mouse position
            Draw(e, ToolClr, bits, x, y, w, h, selection, urects);
        }

        public override unsafe void MouseMove(System.Windows.Forms.MouseEventArgs e, uint ToolClr, uint* bits, float x, float y,
                                    int w, int h, byte* sel, List<Rectangle> urects)
        {
            // Moving the mouse without a button pressed draws nothing.
            if (e.Button != MouseButtons.None)
            {
                Draw(e, ToolClr, bits, x, y, w, h, sel, urects);
            }

        }

        public override unsafe void MouseUp(System.Windows.Forms.MouseEventArgs e, uint ToolClr, uint* bits, float x, float y, int w, int h,
                                     byte* sel, ref Rectangle Vur, ref Rectangle ModifiedRect)
        {
            // Calculate full bounding box within which to update the image; none if no dab landed
            ModifiedRect = MinX > MaxX ? Rectangle.Empty : new Rectangle((int)this.MinX, (int)this.MinY, (int)this.MaxX - (int)this.MinX, (int)this.MaxY - (int)this.MinY);

            // Be safe... reset our drawing extents
            MinX = float.MaxValue;
            MinY = float.MaxValue;
            MaxX = float.MinValue;
            MaxY = float.MinValue;
        }

        public override void PopulateToolStrip(ToolStrip ConfigToolStrip)
        {
            ToolStripLabel lblsize = new ToolStripLabel("Size: ");
            // BRUSH COMBO BOX 

            ToolStripComboBox cbsize = new ToolStripComboBox("SizeComboBox");
            cbsize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbsize.Text = "20";

            for (int i = 1; i <= 100; i++)
                cbsize.Items.Add(System.Convert.ToString(i));

            cbsize.SelectedIndexChanged += cbSize_SelectedIndexChanged;
            // This index is set after the handler is attached, so selecting item "20" fires
            // cbSize_SelectedIndexChanged, which replaces the constructor's size of 10 and updates
            // the cursor.
            cbsize.SelectedIndex = 19;
            ConfigToolStrip.Items.Add(lblsize);
            ConfigToolStrip.Items.Add(cbsize);

            // ALPHA VALUE

            ToolStripLabel lblalpha = new ToolStripLabel("Alpha: ");
            // The cbsize variable is reused for the alpha combo.
            cbsize = new ToolStripComboBox("AlphaComboBox");
            cbsize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbsize.Text = "255";

            for (int i = 0; i < 256; i++)
                cbsize.Items.Add(System.Convert.ToString(i));

            // This index is set before the handler is attached, so AlphaOR keeps its initial
            // opaque value, which matches item 255.
            cbsize.SelectedIndex = 255;

            cbsize.SelectedIndexChanged += AlphaCombo_SelectedIndexChanged;
            ConfigToolStrip.Items.Add(lblalpha);
            ConfigToolStrip.Items.Add(cbsize);

            ToolStripLabel lblmode = new ToolStripLabel("Mode: ");
            ToolStripComboBox cbmode = new ToolStripComboBox("ModeComboBox");
            cbmode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbmode.Items.Add("Blend");
            cbmode.Items.Add("Set");
            // The mode combo starts from the current m_blend, so it shows the mode already in use.
            cbmode.SelectedIndex = (m_blend ? 0 : 1);
            cbmode.SelectedIndexChanged += cbMode_SelectedIndexChanged;

            ConfigToolStrip.Items.Add(lblmode);
            ConfigToolStrip.Items.Add(cbmode);
        }
    }
}
