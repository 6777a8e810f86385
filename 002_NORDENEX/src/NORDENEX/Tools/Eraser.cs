/*
 * Erases a disc of radius m_radius around the pointer while a mouse button is held. Pixels deeper
 * than SRadius inside the edge become 0. In the outer band, alpha fades from unchanged at the rim
 * to zero further in. MouseDown and MouseMove call Erase, which dispatches on whether a selection
 * mask exists. Each stamp adds its clipped square to the update list and widens a bounding box
 * kept in MinX..MaxY. MouseUp reports that box as the modified area and resets it. The toolbar
 * combo box sets the radius and the cursor size.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

namespace NORDENEX.Tools
{
    class Eraser : NORDENEX.Base.DrawingTool
    {
        /// <summary>
        /// The brush radius in pixels, and the width of the soft edge band inside it.
        /// </summary>
        float m_radius;
        float SRadius;

        /// <summary>
        /// The bounding box of everything erased since the last MouseUp. It starts at the float
        /// extremes so that the first stamp replaces it.
        /// </summary>
        float MinX;
        float MinY;
        float MaxX;
        float MaxY;

        public Eraser()
        {
            m_radius = 10.0f;
            SRadius = 2.0f;

            MinX = float.MaxValue;
            MinY = float.MaxValue;
            MaxX = float.MinValue;
            MaxY = float.MinValue;
        }

        public override void Activate(Form ParentForm)
        {
            SetRenderedCursor(CursorType.Circular, m_radius);
        }

        public override CursorType CursorType
        {
            get { return CursorType.Circular; }
        }

        /// <summary>
        /// With a mask, every write goes through ImageUtility.SelectionWeigh together with that
        /// pixel's selection byte. Without one, EraseNoSelection writes the pixels directly.
        /// </summary>
        unsafe void Erase(UInt32 *bits, float x, float y, int w, int h,
            byte *sel, List<Rectangle> vURs)
        {
            if (sel == null)
            {
                EraseNoSelection(bits, x, y, w, h, vURs);
                return;
            }

            // The stamp's square is clamped to the image. For example, x 3.5 with radius 10 gives
            // x1 = floor(-6.5) = -7, clamped to 0, and x2 = ceil(13.5) = 14.
            float x1 = (float)Math.Floor(x - m_radius);
            float y1 = (float)Math.Floor(y - m_radius);

            float x2 = (float)Math.Ceiling(x + m_radius);
            float y2 = (float)Math.Ceiling(y + m_radius);

            float R2 = m_radius * m_radius;

            float w2 = w;
            float h2 = h;

            if (x1 < 0)
                x1 = 0;

            if (y1 < 0)
                y1 = 0;

            if (x2 > w2)
                x2 = w2;

            if (y2 > h2)
                y2 = h2;

            // A square wholly outside the image changes nothing and records nothing.
            if ((x2 < 0) || (y2 < 0) || (x1 >= w2) || (y1 >= h2))
                return;
            
            if (x1 < MinX)
                MinX = x1;

            if (y1 < MinY)
                MinY = y1;

            if (x2 > MaxX)
                MaxX = x2;

            if (y2 > MaxY)
                MaxY = y2;

            for (float py = y1; py < y2; ++py)
            {
                // A row-major index to the first pixel of this row; the pointer then advances one
                // pixel per column.
                UInt32* pixel = (bits + ((int)(py * w2 + x1)));

                for (float px = x1; px < x2; ++px)
                {
                    float px_Cx = (px - x) * (px - x);
                    float py_Cy = (py - y) * (py - y);

                    // rad is how far the pixel lies inside the circle's edge; it is negative
                    // outside the circle.
                    float rad = m_radius - (float)Math.Sqrt(px_Cx + py_Cy);

                    // Band example: radius 10, SRadius 2, a pixel at distance 9 gives rad 1, so
                    // aliasA = (2-1)*currA/2. Alpha 200 becomes 100 while RGB is kept.
                    if (rad < SRadius && rad >= 0)
                    {
                        // anti-alias current pixel
                        UInt32 currA = ((*pixel) >> 24);
                        UInt32 aliasA = (UInt32)(((SRadius - rad) * currA) / SRadius);   // alpha ranges from 0 to 1 by rad
                        ImageUtility.SelectionWeigh(pixel, ((*pixel) & 0x00ffffff) | (aliasA << 24), sel[((int)py * w + (int)px)]); // alpha = aliasA
                    }
                    else if ((px_Cx + py_Cy) < R2)
                    {
                        // completely remove pixel (black)
                        ImageUtility.SelectionWeigh(pixel, 0, sel[((int)py * w + (int)px)]);
                    }

                    ++pixel;
                }
            }

            // The whole clipped square is reported for redraw, not only the disc.
            vURs.Add(new Rectangle((int)x1, (int)y1, (int)(x2 - x1), (int)(y2 - y1)));
        }

        /// <summary>
        /// The same stamp without a mask: the band pixels get the scaled alpha and the inner pixels
        /// get 0, both written straight into the buffer.
        /// </summary>
        unsafe void EraseNoSelection(UInt32* bits, float x, float y, int w, int h, List<Rectangle> vURs)
        {
            float x1 = (float)Math.Floor(x - m_radius);
            float y1 = (float)Math.Floor(y - m_radius);

            float x2 = (float)Math.Ceiling(x + m_radius);
            float y2 = (float)Math.Ceiling(y + m_radius);

            float R2 = m_radius * m_radius;

            float w2 = w;
            float h2 = h;

            if (x1 < 0)
                x1 = 0;

            if (y1 < 0)
                y1 = 0;

            if (x2 > w2)
                x2 = w2;

            if (y2 > h2)
                y2 = h2;

            if ((x2 < 0) || (y2 < 0) || (x1 >= w2) || (y1 >= h2))
                return;

            if (x1 < MinX)
                MinX = x1;

            if (y1 < MinY)
                MinY = y1;

            if (x2 > MaxX)
                MaxX = x2;

            if (y2 > MaxY)
                MaxY = y2;

            for (float py = y1; py < y2; ++py)
            {
                UInt32* pixel = (bits + ((int)(py * w2 + x1)));

                for (float px = x1; px < x2; ++px)
                {
                    float px_Cx = (px - x) * (px - x);
                    float py_Cy = (py - y) * (py - y);

                    float rad = m_radius - (float)Math.Sqrt(px_Cx + py_Cy);

                    if (rad < SRadius && rad >= 0)
                    {
                        // anti-alias current pixel
                        UInt32 currA = ((*pixel) >> 24);
                        UInt32 aliasA = (UInt32)(((SRadius - rad) * currA) / SRadius);   // alpha ranges from 0 to 1 by rad
                        
                        *pixel = ((*pixel) & 0x00ffffff) | (aliasA << 24);
                    }
                    else if ((px_Cx + py_Cy) < R2)
                    {
                        // completely remove pixel (black)
                        *pixel = 0;
                    }

                    ++pixel;
                }
            }

            vURs.Add(new Rectangle((int)x1, (int)y1, (int)(x2 - x1), (int)(y2 - y1)));
        }

        public override string[] GetUsageHintStrings()
        {
            string[] arr = new string[1];
            arr[0] = "The eraser tool erases pixels by setting their color to black and their alpha values to zero."
            + " Remember that you will see through transparent pixels to what is beneath, which is a checkerboard pattern"
            + " in frames mode and is the lower layer in frames mode.";

            return arr;
        }

        public override Bitmap Icon
        {
            get { return MainPlugin.Properties.Resources.eraser24; }
        }

        public override string Name
        {
            get { return "Eraser tool"; }
        }

        public override unsafe void MouseDown(MouseEventArgs e, uint toolClr, uint *bits, float x, float y, int w, int h, byte* sel,
            List<Rectangle> urects)
        {
            // Erasing happens only while a button is pressed; a hover with no button changes
            // nothing.
            if (e.Button != MouseButtons.None)
                Erase(bits, x, y, w, h, sel, urects);
        }

        public override unsafe void MouseMove(MouseEventArgs e, uint toolClr, uint *bits, float x, float y, int w, int h, byte* sel,
            List<Rectangle> urects)
        {
            if (e.Button != MouseButtons.None)
                Erase(bits, x, y, w, h, sel, urects);
        }

        public override unsafe void MouseUp(MouseEventArgs e, uint toolClr, uint *bits, float x, float y, int w, int h, byte* sel,
            ref Rectangle visualUpdateRect, ref Rectangle modifiedRect)
        {
            // The area touched by all stamps of this drag becomes the modified region.
            modifiedRect = new Rectangle((int)MinX, (int)MinY, (int)(MaxX - MinX), (int)(MaxY - MinY));

            // Reset so that the next drag starts a fresh box.
            MinX = float.MaxValue;
            MinY = float.MaxValue;
            MaxX = float.MinValue;
            MaxY = float.MinValue;
        }

        public override void PopulateToolStrip(ToolStrip configToolStrip)
        {
            ToolStripLabel radLabel = new ToolStripLabel("Radius: ");
            ToolStripComboBox radiusBox = new ToolStripComboBox("RadiusComboBox");
            radiusBox.DropDownStyle = ComboBoxStyle.DropDown;
            radiusBox.Text = Convert.ToString(m_radius);
            radiusBox.Width = 64;
            // The list offers 1 to 200, but the DropDown style also allows typed values.
            for (int z = 1; z <= 200; ++z)
                radiusBox.Items.Add(Convert.ToString(z));
            radiusBox.SelectedIndexChanged += new EventHandler(RadiusComboChange);
            // TextChanged fires on each keystroke, so a partly typed number takes effect at once.
            radiusBox.TextChanged += new EventHandler(RadiusComboChange);
            configToolStrip.Items.Add(radLabel);
            configToolStrip.Items.Add(radiusBox);
        }

        void RadiusComboChange(object sender, EventArgs e)
        {
            try
            {
                // Abs turns "-5" into 5. Text that does not parse resets the radius to 10, and 0
                // becomes 1. The cursor is then redrawn at the new size.
                m_radius = Math.Abs(Convert.ToSingle(((ToolStripComboBox)sender).Text));
            }
            catch (Exception)
            {
                m_radius = 10.0f;
            }

            if (m_radius <= 0.0f)
                m_radius = 1.0f;

            SetRenderedCursor(CursorType.Circular, m_radius);
        }
    }
}
