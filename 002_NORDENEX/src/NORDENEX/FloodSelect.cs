/*
 * Selects a connected region of pixels similar to a clicked pixel. PopulateToolStrip builds the
 * tolerance and comparison-mode drop-downs and wires both to ConfigChanged, which turns the chosen
 * percentage and mode into a raw maximum channel difference in m_tol and the mode in m_comp.
 * MouseUp reads those two fields, walks outward from the clicked pixel through the active image
 * with an explicit stack, and writes 255 into the document's selection bytes for each reached
 * pixel whose difference from the clicked pixel stays within m_tol. Until the drop-downs exist and
 * trigger ConfigChanged, the constructor's raw tolerance of 100 and RGB mode apply.
 */
using System;
using System.Collections.Generic;
using NORDENEX.Base;
using System.Drawing;
using System.Windows.Forms;


namespace NORDENEX
{
    class FloodSelect : NORDENEX.Base.SelectionTool
    {
        /// <summary>
        /// Chooses which channels MouseUp sums when comparing a pixel with the clicked one; the
        /// order matches the comparison drop-down items, whose index ConfigChanged maps back to
        /// these values.
        /// </summary>
        private enum Comparison{RGB,RGBA,AlphaOnly};
        
        /// <summary>
        /// Largest summed channel difference that still counts as similar, in raw 0 to 255 channel
        /// units rather than percent.
        /// </summary>
        private int m_tol;
        private Comparison m_comp;
        
        /// <summary>
        /// Both combos stay null until PopulateToolStrip runs, and ConfigChanged does nothing until
        /// both exist.
        /// </summary>
        private ToolStripComboBox m_toleranceCombo;
        private ToolStripComboBox m_comparisonCombo;
        
        public FloodSelect():base()
        {
            m_tol = 100;
            m_comp = Comparison.RGB;
            m_toleranceCombo = null;
            m_comparisonCombo = null;
        }
        
        private void ConfigChanged(object sender, EventArgs e)
        {
            if ((m_toleranceCombo == null)|| (m_comparisonCombo == null))
            {
                return;
            }
            // The tolerance items run from 0% to 100% in order, so the index equals the
            // percentage.
            int index = m_toleranceCombo.SelectedIndex;
            
            // Any index other than 1 or 2, including -1 for no selection, falls back to RGB.
            switch(m_comparisonCombo.SelectedIndex)
            {
                case 1:
                m_comp = Comparison.RGBA;
                break;
                case 2:
                m_comp = Comparison.AlphaOnly;
                break;
                default:
                m_comp = Comparison.RGB;
                break;
            }
            
            // Scales the percentage to the largest difference the mode can produce: three channels
            // give 765, four give 1020, alpha alone 255. With the default 20%, RGB gives
            // 765*20/100 = 153, RGBA 204 and alpha 51.
            if (m_comp == Comparison.RGB)
            {
                m_tol = (765 * index) / 100;
            }
            else if (m_comp == Comparison.RGBA)
            {
                m_tol = (1020 * index) / 100;
            }
            else
            {
                m_tol = (255 * index) / 100;
            }
        }
        
        public override CursorType CursorType
        {
            get
            {
                return CursorType.None;
            }
        }
        
        /// <summary>
        /// Returns two paragraphs of help text: what the tool does, and how tolerance and
        /// comparison mode act together.
        /// </summary>
        public override string[] GetUsageHintStrings()
        {
            string[] strings = new string[2];
            strings[0] = "The flood selection tool selects a continuous region of simlar pixels. " +
                "Click on a single pixel within the image and all similar pixels surrounding that pixel will be selected also.";
            
            strings[1] = "The \"Tolerance\" percentage option combined with the \"Comparison Mode\" option determine how " +
                "surrounding pixels get evaluated for selection. The selection starts at the pixel you click on and branches out, " +
                "selecting pixels that match the tolerance percentage based on the current comparison. For example, if the comparison mode is alpha, " +
                "and the tolerance is 50%, then the pixel you clicked will be selected, along with all surrounding pixels that have an " +
                "alpha value that has 50% or less difference when compared with the alpha value of the clicked pixel.";
            
            return strings;
        }
        
        public override Bitmap Icon
        {
            get
            {
                return MainPlugin.Properties.Resources.marker24;
            }
        }
        
        public override unsafe void MouseUp(MouseEventArgs e, float x, float y,
            int w, int h, out bool selectionUpdated)
        {
            // Truncates the image coordinates; a click outside the w by h image reports no change
            // and leaves the selection alone.
            int xt = (int)x;
            int yt = (int)y;
            if ((xt<0)||(yt<0)||(xt>=w)||(yt>=h))
            {
                selectionUpdated = false;
                return;
            }
            
            // Reads the first selected image as 32-bit pixels stored row by row, so pixel (x, y)
            // sits at y*w+x.
            uint* startData = this.ActiveDocument.Images.GetDataPointer(this.ActiveDocument.FirstSelectedIndex);
            
            uint startPixel = startData[yt*w+xt];
            
            
            // One flag per pixel marking it as tested, so each pixel is compared at most once even
            // when several neighbours push it.
            EOBooleanBitArray check = new EOBooleanBitArray(w*h);
            
            bool clearFirst = ActiveDocument.Selection.IsEmpty;
            
            byte *selBytes = ActiveDocument.Selection.Bytes;
            
            // An empty selection is zeroed before the fill.
            if (clearFirst)
            {
                NORDENEXMemory.Zero(selBytes, w*h);
            }
            
            bool shiftPressed = ((Control.ModifierKeys & Keys.Shift) == Keys.Shift);
            
            // Without Shift the existing selection is cleared and replaced by the new region; with
            // Shift the region is added to it.
            if (!shiftPressed)
            {
                NORDENEXMemory.Zero(selBytes, w * h);
            }
            
            // An explicit stack drives a four-connected fill, so region size adds no call-stack
            // depth.
            Stack<Point> pointStack = new Stack<Point>();
            
            pointStack.Push(new Point(xt, yt));
            
            while (pointStack.Count > 0)
            {
                Point p = pointStack.Pop();
                
                int index = (p.Y * w + p.X);
                
                if (check[index] == true)
                {
                  continue;
                }
                
                check[index] = true;
                
                uint pixelValue = startData[index];
                
                int difference;
                
                // Every pixel is compared with the clicked pixel, not with the neighbour it was
                // reached from. Dividing by 256, 65536 and 16777216 shifts down 8, 16 and 24 bits
                // to reach each byte. Example in RGB mode: start bytes 10, 20, 30 against 15, 20,
                // 25 give 5+0+5 = 10, within the default 153.
                if (m_comp == Comparison.RGB)
                {
                    difference = Math.Abs((int)(pixelValue & 255) - (int)(startPixel & 255)) +
                                    Math.Abs((int)((pixelValue / 256U) & 255U) - (int)((startPixel / 256U) & 255U)) +
                                    Math.Abs((int)((pixelValue / 65536U) & 255U) - (int)((startPixel / 65536U) & 255U));
                }
                else if (m_comp == Comparison.RGBA)
                {
                    difference = Math.Abs((int)(pixelValue & 255) - (int)(startPixel & 255)) +
                                    Math.Abs((int)((pixelValue / 256U) & 255U) - (int)((startPixel / 256U) & 255U)) +
                                    Math.Abs((int)((pixelValue / 65536U) & 255U) - (int)((startPixel / 65536U) & 255U)) +
                                    Math.Abs((int)((pixelValue / 16777216U) - (int)(startPixel / 16777216U)));
                }
                else
                {
                    // Alpha-only mode compares just the top byte, the fourth channel that RGBA
                    // mode adds.
                    difference = Math.Abs((int)((pixelValue / 16777216U)) - (int)((startPixel / 16777216U)));
                }
                
                // A pixel outside tolerance stays marked as tested but unselected and does not
                // spread the fill. The clicked pixel differs from itself by 0, so it is always
                // selected.
                if (difference <= m_tol)
                {
                    selBytes[index] = 255;
                  // Neighbours are pushed only inside the image bounds; ones already tested are
                  // skipped when popped.
                  if (p.X > 0) pointStack.Push(new Point(p.X - 1, p.Y));
                  if (p.X < (w - 1)) pointStack.Push(new Point(p.X + 1, p.Y));
                  if (p.Y > 0) pointStack.Push(new Point(p.X, p.Y - 1));
                  if (p.Y < (h - 1)) pointStack.Push(new Point(p.X, p.Y + 1));
                }
            }
            
            selectionUpdated = true;
        }
        
        public override string Name
        {
            get
            {
                return "Flood selection tool";
            }
        }
        
        public override void PopulateToolStrip(ToolStrip configToolStrip)
        {
            configToolStrip.Items.Add(new ToolStripLabel("Tolerance:"));
            m_toleranceCombo = new ToolStripComboBox();
            m_toleranceCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            for(int i=0; i <= 100; ++i)
            {
                m_toleranceCombo.Items.Add(Convert.ToString(i) + "%");
            }
            
            // The tolerance starts at 20% and is set before its handler is attached.
            m_toleranceCombo.SelectedIndex = 20;
            m_toleranceCombo.SelectedIndexChanged += new EventHandler(ConfigChanged);
            
            configToolStrip.Items.Add(m_toleranceCombo);
            configToolStrip.Items.Add(new ToolStripLabel("Comparison Mode:"));
            
            m_comparisonCombo = new ToolStripComboBox();
            
            m_comparisonCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            m_comparisonCombo.Items.Add("RGB");
            m_comparisonCombo.Items.Add("RGBA");
            m_comparisonCombo.Items.Add("Alpha only");
            // The comparison handler is attached before the initial selection below, so that
            // selection goes through ConfigChanged, which by then sees both combos and converts
            // the 20% tolerance for the current mode.
            m_comparisonCombo.SelectedIndexChanged += new EventHandler(ConfigChanged);
            
            // Picks the item matching m_comp, so the drop-down shows the mode the tool already
            // holds.
            switch(m_comp)
            {
                case Comparison.RGB:
                m_comparisonCombo.SelectedIndex = 0;
                break;
                case Comparison.RGBA:
                m_comparisonCombo.SelectedIndex = 1;
                break;
                case Comparison.AlphaOnly:
                m_comparisonCombo.SelectedIndex = 2;
                break;
                
            }
            
            configToolStrip.Items.Add(m_comparisonCombo);
        }
    }
}
