/*
 * Draws the active document on the main render panel and feeds mouse input to the current tool.
 * Mouse down, move and up turn control coordinates into image coordinates through the same canvas
 * rectangle that rendering uses, pick a tool color from the button, and then branch on the tool
 * kind. CPU drawing tools write straight into the frame's pixel buffer and report dirty regions,
 * selection tools edit the selection, and the HLSL tools draw through the secondary and tertiary
 * textures into the primary texture. Holding the middle button pans the view instead. The three
 * mouse calls share _mouseDown, _downPt, _selEmptyOnMDown and _backupImg, a copy of the frame
 * taken on mouse down that feeds undo and RestoreRectangle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using NORDENEX.Base;
using TELSABEX;

namespace NORDENEX
{
    class PrimaryRP : NORDENEX.Base.RenderPanel
    {
        /// <summary>
        /// The document, tool and render options start unset. ActiveDocument and SetRenderOptions
        /// must be called before any mouse or render call, because doc and _ro are used without
        /// null checks; a null tool is tolerated.
        /// </summary>
        public PrimaryRP(RenderingSystem rs, MainForm mf)
        {
            doc = null;
            _rs = rs;
            _mf = mf;

            _mouseDown = false;
            _selEmptyOnMDown = false;

            _backupImg = null;
        }

        #region Overrides

        #region Properties

        /// <summary>
        /// Setter only; the stored document is the one every later mouse and render call works on.
        /// </summary>
        public override Document ActiveDocument
        {
            set
            {
                doc = value;
            }
        }

        public override NORDENEX.Base.Tool ActiveTool
        {
            set
            {
                _tool = value;
            }
        }

        /// <summary>
        /// Stored for RenderCursor, which draws the application cursor at this point.
        /// </summary>
        public override Point CursorPosition
        {
            set
            {
                _curPt = value;
            }
        }

        #endregion

        /// <summary>
        /// Finds the image's on-screen rectangle. The size is the first selected frame's size, or
        /// the largest frame in Layers mode, times zoom. The center is the viewport center shifted
        /// by scroll times zoom. Example: a 100x50 frame at zoom 2 gives 200x100, and HScroll 10
        /// moves the center 20 pixels left.
        /// </summary>
        private RectangleF GetCanvasRectangle(RectangleF viewport)
        {
            PointF ptCenter = viewport.GetCenterPoint();
            float w = doc.Images.GetWidth(doc.FirstSelectedIndex);
            float h = doc.Images.GetHeight(doc.FirstSelectedIndex);

            if (doc.WorkingMode == Document.eWorkingMode.Layers)
            {
                w = doc.Images.GetLargestWidth();
                h = doc.Images.GetLargestHeight();
            }

            w *= _ro.Zoom;
            h *= _ro.Zoom;

            ptCenter.X -= _ro.HScroll * _ro.Zoom;
            ptCenter.Y -= _ro.VScroll * _ro.Zoom;

            RectangleF rect = EORectangleOps.FromCenterPoint(ptCenter, w, h);

            // Only the origin is rounded, so the image and all hit-testing start on whole screen
            // pixels; width and height stay fractional.
            rect.X = (float)Math.Round(rect.X);
            rect.Y = (float)Math.Round(rect.Y);

            return rect;
        }

        /// <summary>
        /// Every type except ControlUnadjusted returns image-space coordinates, computed as (mouse
        /// minus canvas origin) / zoom. Example: canvas left 300, zoom 2, mouse x 311 gives 5.5.
        /// The results are fractional and can be negative or past the image size when the pointer
        /// is outside the canvas.
        /// </summary>
        private void GetImageCoordinates(int MouseX, int MouseY, out float out_x, out float out_y, RectangleF workingArea, Tool.eMouseCoordsType coordsType)
        {
            RectangleF canvasRect = GetCanvasRectangle(workingArea);

            if (Tool.eMouseCoordsType.RelativeToImage == coordsType && Document.eWorkingMode.Layers == doc.WorkingMode)
            {
                out_x = (MouseX - canvasRect.Left) / _ro.Zoom;
                out_y = (MouseY - canvasRect.Top) / _ro.Zoom;
            }
            else if (Tool.eMouseCoordsType.ControlUnadjusted == coordsType)
            {
                out_x = MouseX;
                out_y = MouseY;
            }
            else
            {
                out_x = (MouseX - canvasRect.Left) / _ro.Zoom;
                out_y = (MouseY - canvasRect.Top) / _ro.Zoom;
            }
        }

        public override unsafe void MouseDown(RectangleF workingArea, MouseEventArgs e)
        {
            int imgIndex = doc.FirstSelectedIndex;

            // With no selected frame nothing is recorded, so _mouseDown stays false and the
            // matching MouseUp also returns early.
            if (-1 == imgIndex)
                return;

            _downPt = e.Location;
            _mouseDown = true;

            // A middle press only sets the pan anchor in _downPt, which MouseMove measures from;
            // the tool is never told.
            if (MouseButtons.Middle == e.Button)
            {
                _mf.SetRenderPanelCursor(Cursors.NoMove2D);
                _mf.SetStatusText("Panning view (no image data is modified in this process)");
                return;
            }

            if (null == _tool)
                return;

            //	Convert the mouse coordinates to image coordinates

            float imgx, imgy;
            GetImageCoordinates(e.X, e.Y, out imgx, out imgy, workingArea, _tool.DesiredCoordinateType);

            //	Give the tool the active document
            _tool.ActiveDocument = doc;

            int w, h;
            // pData points at the frame's own pixels, so drawing tools below change the image
            // directly.
            uint* pData = doc.Images.GetDataPointer(imgIndex, out w, out h);
            uint clr = 0;

            // Button-to-color mapping, repeated in MouseMove and MouseUp: right uses
            // ToolColors[1], XButton1 uses [2], XButton2 uses [3], and left or any other button
            // uses [0].
            switch (e.Button)
            {
                case MouseButtons.Right:
                    clr = doc.ToolColors[1];
                    break;

                case MouseButtons.XButton1:
                    clr = doc.ToolColors[2];
                    break;

                case MouseButtons.XButton2:
                    clr = doc.ToolColors[3];
                    break;

                case MouseButtons.None:
                case MouseButtons.Left:
                default:
                    clr = doc.ToolColors[0];
                    break;
            }

            if (_tool is DrawingTool)
            {
                DrawingTool dt = (DrawingTool)_tool;
                // Lets the drawing tool copy regions of the pre-stroke backup back into the frame
                // during the stroke.
                dt.RestoreRectangle = this.RestoreRectangle;

                // Whether the selection is empty is latched here, so the whole stroke passes a
                // null mask (or the selection bytes) consistently, and MouseUp clears the
                // selection afterwards when it was empty.
                _selEmptyOnMDown = doc.Selection.IsEmpty;

                if (_backupImg != null)
                    _backupImg.Free();

                // Any previous backup is freed first, and a fresh copy of the frame taken before
                // the tool touches it becomes the source for the undo in MouseUp.
                _backupImg = new NORDENEXImage(doc.Images.GetNORDENEXImage(imgIndex));

                List<Rectangle> dirtyRegions = new List<Rectangle>();
                dt.MouseDown(e, clr, pData, imgx, imgy, w, h, _selEmptyOnMDown ? (byte*)null : doc.Selection.Bytes, dirtyRegions);
                _rs.AddDirtyRegions(dirtyRegions);
            }

            else if (_tool is SelectionTool)
            {
                SelectionTool st = (SelectionTool)_tool;
                // The selection undo is recorded before the selection tool changes anything.
                st.CreateUndo();
                st.MouseDown(e, imgx, imgy, w, h);
            }
            else if (_tool is HLSLDrawingToolOld)
            {
                HLSLDrawingToolOld t = (HLSLDrawingToolOld)_tool;
                NORDENEXQuad q = t.MouseDown(e, clr, imgx, imgy, w, h);

                // The first quad of a stroke always clears the targets; later quads follow the
                // tool's ClearOnMouseMove.
                RenderDTQuad(q, true, clr);
            }
            else if (_tool is HLSLDrawingTool)
            {
                HLSLDrawingTool t = (HLSLDrawingTool)_tool;
                Rectangle dirty = t.MouseDown(e, clr, imgx, imgy, w, h);

                RenderDTRect(dirty, t.ClearOnMouseMove, clr);
            }
            else if (_tool is InteractiveRenderingTool)
            {
                InteractiveRenderingTool t = (InteractiveRenderingTool)_tool;
                // Interactive tools get the rendering device and draw on their own.
                t.MouseDown(e, imgx, imgy, w, h, _rs.Device);
            }
        }

        public override unsafe void MouseMove(RectangleF workingArea, MouseEventArgs e)
        {
            int imgIndex = doc.FirstSelectedIndex;

            if (-1 == imgIndex)
                return;

            #region Panning code
            // Panning converts the drag distance into image pixels and applies only whole steps.
            // Example: zoom 4 and a 10-pixel drag left gives deltaX 10, so HScroll rises by 2 and
            // the anchor moves to the pointer, dropping the 2-pixel remainder. When zoom is below
            // 1, (int)Zoom is 0, so any movement pans.
            if (_mouseDown && MouseButtons.Middle == e.Button)
            {
                int deltaX = _downPt.X - e.Location.X;
                int deltaY = _downPt.Y - e.Location.Y;

                if (Math.Abs(deltaX) >= (int)_ro.Zoom)
                {
                    int stepX = (int)(deltaX / _ro.Zoom);
                    //	Only pan if the horizontal scroll bar is capable of it
                    if (_ro.HScroll + stepX <= _mf.HorizontalScrollBar.Maximum && _ro.HScroll + stepX >= _mf.HorizontalScrollBar.Minimum)
                    {
                        _ro.HScroll += stepX;
                        _downPt.X = e.Location.X;
                    }
                }

                if (Math.Abs(deltaY) >= (int)_ro.Zoom)
                {
                    int stepY = (int)(deltaY / _ro.Zoom);
                    //	Only pan if the vertical scroll bar is capable of it
                    if (_ro.VScroll + stepY <= _mf.VerticalScrollBar.Maximum && _ro.VScroll + stepY >= _mf.VerticalScrollBar.Minimum)
                    {
                        _ro.VScroll += stepY;
                        _downPt.Y = e.Location.Y;
                    }
                }


                // A middle-button drag never reaches the tool.
                return;
            }
            #endregion

            int w, h;
            uint* pData = doc.Images.GetDataPointer(imgIndex, out w, out h);

            #region Color exraction code
            float x, y;
            // The readout always uses image-relative coordinates, whatever the tool wants.
            GetImageCoordinates(e.X, e.Y, out x, out y, workingArea, Tool.eMouseCoordsType.RelativeToImage);
            ToolStripStatusLabel lbl = _mf.GetClrStatusLabel();

            //	Check the image boundaries.
            if (e.Button == MouseButtons.None && (int)x >= 0 && (int)y >= 0 && (int)x < w && (int)y < h)
            {
                //	Get ARBG value of pixel.
                uint c = doc.Images.GetBGRAPixel(imgIndex, (int)x, (int)y);
                // Forcing the top byte to 0xFF makes the swatch opaque whatever the pixel's alpha.
                lbl.BackColor = Color.FromArgb((int)c | (0xFF << 24));

                // The pixel packs blue in the low byte, then green and red, with alpha in the high
                // byte.
                uint B = (c & 0x000000FF); uint G = (c & 0x0000FF00) >> 8; uint R = (c & 0x00FF0000) >> 16; uint A = (c >> 24);
                uint brightness = R + G + B;
                // The sum of the three channels is compared with 382.5, half of 765. Example:
                // R=G=B=128 sums to 384, so the text is black.
                if (brightness > 0xFF * 1.5)
                    lbl.ForeColor = Color.Black;
                else
                    lbl.ForeColor = Color.White;

                // The hex tail gives RGB in uppercase and alpha in lowercase; for example R255
                // G128 B0 A255 prints FF8000ff.
                lbl.Text = "(" + Convert.ToString((int)x) + "," + Convert.ToString((int)y)
                                + "):RGBA(" + Convert.ToString(R) + "," + Convert.ToString(G) + "," + Convert.ToString(B) + "," + Convert.ToString(A) + ") #"
                                    + string.Format("{0:X2}{1:X2}{2:X2}{3:x2}", R, G, B, A);

            }
            else
            {
                lbl.ForeColor = SystemColors.ControlText;
                lbl.BackColor = SystemColors.Control;
                lbl.Text = "(no pixel)";
            }
            #endregion

            // With no button down, only interactive tools see the move, and they get the
            // image-relative x and y rather than the tool's preferred coordinate type.
            if (!_mouseDown)
            {
                if (_tool is InteractiveRenderingTool)
                {
                    InteractiveRenderingTool t = (InteractiveRenderingTool)_tool;
                    t.MouseMove(e, x, y, w, h, _rs.Device);
                }

                return;
            }

            if (null == _tool)
                return;

            float imgx, imgy;
            GetImageCoordinates(e.X, e.Y, out imgx, out imgy, workingArea, _tool.DesiredCoordinateType);

            //	Give the tool the active document
            _tool.ActiveDocument = doc;

            uint clr = 0;
            switch (e.Button)
            {
                case MouseButtons.Right:
                    clr = doc.ToolColors[1];
                    break;

                case MouseButtons.XButton1:
                    clr = doc.ToolColors[2];
                    break;

                case MouseButtons.XButton2:
                    clr = doc.ToolColors[3];
                    break;

                default:
                    clr = doc.ToolColors[0];
                    break;
            }

            if (_tool is DrawingTool)
            {
                DrawingTool t = (DrawingTool)_tool;
                List<Rectangle> dirtyRegions = new List<Rectangle>();
                // Uses the mask choice latched on mouse down, not the current selection state.
                t.MouseMove(e, clr, pData, imgx, imgy, w, h, _selEmptyOnMDown ? (byte*)null : doc.Selection.Bytes, dirtyRegions);
                _rs.AddDirtyRegions(dirtyRegions);
            }
            else if (_tool is SelectionTool)
            {
                SelectionTool t = (SelectionTool)_tool;
                t.MouseMove(e, imgx, imgy, w, h);
            }
            else if (_tool is HLSLDrawingToolOld)
            {
                HLSLDrawingToolOld t = (HLSLDrawingToolOld)_tool;
                NORDENEXQuad q = t.MouseMove(e, clr, imgx, imgy, w, h);

                // Unlike mouse down, clearing here follows ClearOnMouseMove; when it is false,
                // successive quads pile up in the targets.
                RenderDTQuad(q, t.ClearOnMouseMove,clr);
            }
            else if (_tool is HLSLDrawingTool)
            {
                HLSLDrawingTool t = (HLSLDrawingTool)_tool;
                Rectangle dirty = t.MouseMove(e, clr, imgx, imgy, w, h);

                RenderDTRect(dirty, t.ClearOnMouseMove, clr);
            }
            else if (_tool is InteractiveRenderingTool)
            {
                InteractiveRenderingTool t = (InteractiveRenderingTool)_tool;
                t.MouseMove(e, imgx, imgy, w, h, _rs.Device);
            }

        }

        public override unsafe void MouseUp(RectangleF workingArea, MouseEventArgs e)
        {
            int imgIndex = doc.FirstSelectedIndex;

            // A release without an accepted MouseDown is ignored.
            if (-1 == imgIndex || false == _mouseDown)
                return;

            // Ends panning and restores the cursor and status text.
            if (MouseButtons.Middle == e.Button)
            {
                _mf.SetRenderPanelCursor(Cursors.Arrow);
                _mf.SetStatusText("Ready...");

                _mouseDown = false;
                return;
            }

            if (null == _tool)
            {
                _mouseDown = false;
                return;
            }

            float imgx = 0, imgy = 0;
            GetImageCoordinates(e.X, e.Y, out imgx, out imgy, workingArea, _tool.DesiredCoordinateType);

            //	Give the tool the active document
            _tool.ActiveDocument = doc;

            int w, h;
            uint* pData = doc.Images.GetDataPointer(imgIndex, out w, out h);
            uint clr = 0;

            switch (e.Button)
            {
                case MouseButtons.Right:
                    clr = doc.ToolColors[1];
                    break;

                case MouseButtons.XButton1:
                    clr = doc.ToolColors[2];
                    break;

                case MouseButtons.XButton2:
                    clr = doc.ToolColors[3];
                    break;

                default:
                    clr = doc.ToolColors[0];
                    break;

            }

            if (_tool is DrawingTool)
            {
                #region Drawing tool code
                DrawingTool dt = (DrawingTool)_tool;

                Rectangle undoableRect = new Rectangle();
                Rectangle dirtyRect = new Rectangle();
                // The tool reports two rectangles: dirtyRect is what needs redrawing, and
                // undoableRect is what it changed.
                dt.MouseUp(e, clr, pData, imgx, imgy, w, h, _selEmptyOnMDown ? (byte*)null : doc.Selection.Bytes, ref dirtyRect, ref undoableRect);

                // A stroke that began with an empty selection leaves the selection cleared.
                if (_selEmptyOnMDown)
                    doc.Selection.Clear();

                //	Shorten the dirty rect, if needed
                Rectangle inter = new Rectangle(0, 0, w, h);
                // The dirty region is added only when it overlaps the image; the rectangle added
                // is dirtyRect itself, not the overlap.
                inter.Intersect(dirtyRect);
                if (!inter.IsEmpty)
                    _rs.AddDirtyRegion(dirtyRect);

                //	Shorten the undoable rect, if needed
                inter = new Rectangle(0, 0, w, h);
                inter.Intersect(undoableRect);

                // Undo is recorded only for a non-empty region that touches the image. It is built
                // from the pre-stroke backup, and the backup is then freed. Without an undo, the
                // backup lives on until the next MouseDown frees it.
                if (false == undoableRect.IsEmpty && false == inter.IsEmpty)
                {
                    doc.BeginUndoAdd();
                    doc.Undos.Add(new Undos.ReplaceRectangle("Undo " + dt.Name, imgIndex, _backupImg.Data, _backupImg.Width, _backupImg.Height, undoableRect));
                    doc.EndUndoAdd();

                    _backupImg.Free();
                    _backupImg = null;
                }
                #endregion
            }
            else if (_tool is SelectionTool)
            {
                SelectionTool st = (SelectionTool)_tool;

                bool changed;
                st.MouseUp(e, imgx, imgy, w, h, out changed);
                // The selection texture is rebuilt only when the tool reports a change.
                if (changed)
                    _rs.UpdateSelection(doc);
            }
            else if (_tool is HLSLDrawingToolOld)
            {
                HLSLDrawingToolOld t = (HLSLDrawingToolOld)_tool;
                NORDENEXQuad q = t.MouseUp(e, clr, imgx, imgy, w, h);
				// An empty quad ends the drag at once, skipping the undo and doc.Modified.
				if (q.IsEmpty)
				{
					_mouseDown = false;
				    return;
				}
				
                RenderDTQuad(q, t.ClearOnMouseMove, clr);

                Rectangle rect = new Rectangle(0, 0, w, h);
				if (rect.IntersectsWith(q.BoundingRectangle))
				{
	                doc.BeginUndoAdd();
	                // The undo reads the frame buffer before GetTextureData overwrites it, so it
	                // captures the pixels from before this stroke.
	                doc.Undos.Add(new Undos.ReplaceRectangle("Undo " + t.Name, doc.FirstSelectedIndex, doc.Images.GetDataPointer(doc.FirstSelectedIndex), doc.Images.GetWidth(doc.FirstSelectedIndex), doc.Images.GetHeight(doc.FirstSelectedIndex), q.BoundingRectangle));
	                doc.EndUndoAdd();

	                // Copies the GPU result back into the frame, then rebuilds the tertiary
	                // texture from it so the next stroke starts from the new image.
	                _rs.Device.GetTextureData(RenderingSystem.PrimaryTextureName, pData);
	                _rs.Device.CreateTexture(RenderingSystem.TertiaryTextureName, w, h, DorvoTor.TextureType.Color, pData);
				}
            }
            else if (_tool is HLSLDrawingTool)
            {
                HLSLDrawingTool t = (HLSLDrawingTool)_tool;
                Rectangle q = t.MouseUp(e, clr, imgx, imgy, w, h);
                RenderDTRect(q, t.ClearOnMouseMove, clr);

                Rectangle rect = new Rectangle(0, 0, w, h);

                //	Only add the undo if any data was really modified
				if (rect.IntersectsWith(q))
				{
	                doc.BeginUndoAdd();
	                doc.Undos.Add(new Undos.ReplaceRectangle("Undo " + t.Name, doc.FirstSelectedIndex, doc.Images.GetDataPointer(doc.FirstSelectedIndex), doc.Images.GetWidth(doc.FirstSelectedIndex), doc.Images.GetHeight(doc.FirstSelectedIndex), q));
	                doc.EndUndoAdd();

	                _rs.Device.GetTextureData(RenderingSystem.PrimaryTextureName, pData);
	                _rs.Device.CreateTexture(RenderingSystem.TertiaryTextureName, w, h, DorvoTor.TextureType.Color, pData);
				}
            }
            else if (_tool is InteractiveRenderingTool)
            {
                InteractiveRenderingTool t = (InteractiveRenderingTool)_tool;
                t.MouseUp(e, imgx, imgy, w, h, _rs.Device);
            }

            // Set after every completed tool release that gets this far, even when nothing was
            // drawn.
            doc.Modified = true;
            _mouseDown = false;
        }

        public override void RenderDocument(DorvoTor.BaseDevice device, Document doc, RectangleF workingArea)
        {
            RectangleF canvasRect = GetCanvasRectangle(workingArea);

            // One millisecond clock drives three animations: the background scroll on a 1 s cycle,
            // the border pulse on 2 s and the selection pulse on 3 s.
            uint elapsed = (uint)(DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond);

            DorvoTor.BaseDevice2D dev2d = device.Device2D;
            int selectedIndex = doc.FirstSelectedIndex;
            DorvoTor.EffectController ecMain = device.GetEffectController("MainEffect");
            ecMain.SetTexture("g_ImgTexture", RenderingSystem.PrimaryTextureName);

            // With no selected frame the method returns after binding the primary texture, and
            // nothing is drawn.
            if (-1 == selectedIndex)
                return;

            if (NORDENEX.RenderingSystem.eState.RenderingModifier == _rs.State)
            {
                //	IMPORTANT: Make sure that the secondary texture has already been rendered
                device.EndScene(false);
                // The modifier preview is rendered with the scene closed, and the scene is
                // reopened with the clear color afterwards.
                _rs.RenderForRM(device, _rs.ActiveRM);
                device.BeginScene(false, true, false, _ro.ClearColor);
            }

            int width = 0, height = 0;
            width = doc.Images.GetWidth(selectedIndex);
            height = doc.Images.GetHeight(selectedIndex);

            int backgroundWidth = width, backgroundHeight = height;
            if (Document.eWorkingMode.Layers == doc.WorkingMode)
            {
                backgroundWidth = doc.Images.GetLargestWidth();
                backgroundHeight = doc.Images.GetLargestHeight();
            }

            dev2d.SetActiveEffect(null);
            // Texture coordinates of size/32 tile the "BG" texture once every 32 image pixels; a
            // 96x64 image shows 3x2 tiles. ShiftBackground adds the fraction of the current second
            // to every coordinate.
            float scroll = _ro.ShiftBackground ? ((elapsed % 1000) / 1000.0f) : 0;
            float[] bgTexCoords = new float[]
                                {
                                    0 + scroll, 0 + scroll,
                                    backgroundWidth / 32.0f + scroll, 0 + scroll,
                                    backgroundWidth / 32.0f + scroll, backgroundHeight / 32.0f + scroll,
                                    0 + scroll, backgroundHeight / 32.0f + scroll
                                };

            // The scene is closed and reopened so the following draws use MainEffect's Default
            // technique with depth-stencil off.
            device.EndScene(false);
            dev2d.SetActiveEffect("MainEffect");
            ecMain.SetTechnique("Default");
            device.DisableDepthStencil();

            // render the background behind the canvas
            device.BeginScene(false, true, false, _ro.ClearColor);

            // Draw order from here decides what sits on top: background, BGImage in Layers mode,
            // the frame, FGImage, any interactive overlay, the selection, the border and finally
            // the cursor.
            ecMain.SetTexture("g_ImgTexture", "BG");
            dev2d.DrawQuad("BG", canvasRect.X, canvasRect.Y, canvasRect.Right, canvasRect.Y, canvasRect.Right, canvasRect.Bottom, canvasRect.X, canvasRect.Bottom, uint.MaxValue, bgTexCoords);
            // render the canvas

            dev2d.SetActiveEffect("MainEffect");
            ecMain.SetTechnique("Default");
            ecMain.SetFloat("g_Time", elapsed % 1000);
            //	Render Background layer
            if (doc.WorkingMode == Document.eWorkingMode.Layers)
            {
                ecMain.SetTexture("g_ImgTexture", "BGImage");
                dev2d.DrawTexture("BGImage", canvasRect.Left, canvasRect.Top, _ro.Zoom);
            }

            ecMain.SetTexture("g_ImgTexture", RenderingSystem.PrimaryTextureName);
            dev2d.DrawTexture(RenderingSystem.PrimaryTextureName, canvasRect.Left, canvasRect.Top, _ro.Zoom);
			
			//	Render Foreground layer
			if (doc.WorkingMode == Document.eWorkingMode.Layers)
			{
				ecMain.SetTechnique("Default");
				ecMain.SetTexture("g_ImgTexture", "FGImage");
				dev2d.DrawTexture("FGImage", canvasRect.Left, canvasRect.Top, _ro.Zoom);
			}

            if (_tool is InteractiveRenderingTool)
            {
                // The overlay is rendered into the secondary texture, cleared to transparent, with
                // the render target pushed and popped. The scene then reopens without clearing so
                // the canvas survives, and the overlay is drawn over it at the same zoom.
                device.EndScene(false);
                device.PushRenderTarget();
                device.SetRenderTarget(RenderingSystem.SecondaryTextureName);
                device.BeginScene(false, true, false, Color.FromArgb(0));
                InteractiveRenderingTool t = (InteractiveRenderingTool)_tool;
                t.RenderOverlay(device);
                device.EndScene(false);

                device.PopRenderTarget();

                device.BeginScene(false, false, false, Color.Black);
                ecMain.SetTechnique("Default");
                ecMain.SetTexture("g_ImgTexture", RenderingSystem.SecondaryTextureName);
                dev2d.DrawTexture(RenderingSystem.SecondaryTextureName, canvasRect.X, canvasRect.Y, _ro.Zoom);
            }

            //	Render selection mask
            ecMain.SetTechnique("SolidRGBA");
            dev2d.SetActiveEffect("MainEffect");
            RenderSelectionOverlay(doc, canvasRect);

            //	Should we show an outline around the image?
            if (_ro.ShowBorder)
            {
                // 318.309886 is 1000/π, so the cosine makes one full turn every 2000 ms and rgb
                // swings from 255 at 0 ms down to 0 at 1000 ms.
                int rgb = (int)((Math.Cos((elapsed % 2000) / 318.309886) * 127.5) + 127.5);
                Color clr = Color.FromArgb(255, rgb, rgb, rgb);
                DorvoTor.float4 clrv = DorvoTor.float4.FromColor(clr);
                ecMain.SetFloat4("g_clr", clrv);

                // Moves the frame one pixel up and left and grows it by one pixel, so it sits just
                // outside the image's top and left edges.
                RectangleF rect = canvasRect;
                rect.X -= 1;
                rect.Y -= 1;
                rect.Width += 1;
                rect.Height += 1;

                dev2d.FrameRectangle(rect, clr);
            }

            RenderCursor(dev2d, ecMain);
        }

        private void RenderCursor(DorvoTor.BaseDevice2D dev2d, DorvoTor.EffectController ecMain)
        {
            // Nothing is drawn unless the application has a cursor set.
            if (NORDENEXInternalApplication.Cursor == null)
                return;

            DorvoTor.float4 clr = DorvoTor.float4.FromColor(Color.Blue);
            clr.a = 1.0f;

            ecMain.SetFloat4("g_clr", clr);
            NORDENEXInternalApplication.Cursor.RenderAt(_curPt, _ro.Zoom, dev2d);
        }

        /// <summary>
        /// Works in two passes. First the quad is drawn with ToolEffect into the secondary texture.
        /// Then, with the primary texture as the target, the tertiary base image is drawn with the
        /// secondary texture composited over it: ACaSW when a selection texture exists, which also
        /// samples it, and AlphaComposite otherwise.
        /// </summary>
        private void RenderDTQuad(NORDENEXQuad quad, bool clear, uint color)
        {
            if (quad.IsEmpty)
                return;

            DorvoTor.BaseDevice2D dev2d = _rs.Device.Device2D;

            DorvoTor.EffectController ecTool = _rs.Device.GetEffectController("ToolEffect");

            //	Save the current
            _rs.Device.PushRenderTarget();
            // Alpha blending is off so shader output replaces target pixels instead of blending
            // with them, and it is turned back on at the end.
            _rs.Device.DisableAlphaBlending();

            //	Render the tool data
            //	Set render target
            _rs.Device.SetRenderTarget(RenderingSystem.SecondaryTextureName);
            _rs.Device.BeginScene(false, clear, false, Color.FromArgb(0));

            //	Select tool drawing effect
            dev2d.SetActiveEffect("ToolEffect");
            ecTool.SetTechnique("MainTechnique");

            dev2d.DrawQuad(string.Empty, quad.v1.pt, quad.v2.pt, quad.v3.pt, quad.v4.pt, color);

            //	Render back to primary texture
            _rs.Device.EndScene(false);
            // The same variable now holds the MainEffect controller for the compositing pass.
            ecTool = _rs.Device.GetEffectController("MainEffect");

            _rs.Device.SetRenderTarget(RenderingSystem.PrimaryTextureName);
            _rs.Device.BeginScene(false, clear, false, Color.FromArgb(0));

            dev2d.SetActiveEffect("MainEffect");
            ecTool.SetTexture("g_ImgTexture", RenderingSystem.TertiaryTextureName);
            ecTool.SetTexture("g_Img2", RenderingSystem.SecondaryTextureName);
            ecTool.SetTechnique("Default");
            if (_rs.Device.TextureExists(RenderingSystem.SelectionTextureName))
            {
                ecTool.SetTechnique("ACaSW");
                ecTool.SetTexture("g_SelTexture", RenderingSystem.SelectionTextureName);
            }
            else
            {
                ecTool.SetTechnique("AlphaComposite");
            }

            dev2d.DrawTexture(RenderingSystem.TertiaryTextureName, 0, 0, 1.0f);

            //	Undo changes
            _rs.Device.EndScene(false);
            dev2d.SetActiveEffect(string.Empty);

            //	Reset render target
            _rs.Device.EnableAlphaBlending();
            _rs.Device.PopRenderTarget();
        }

        /// <summary>
        /// Draws the tool rectangle straight into the primary texture. texPos holds normalized
        /// coordinates for the rectangle's corner pixels in the order top-left, top-right,
        /// bottom-right, bottom-left. Dividing by size-1 maps the first and last pixel to 0 and 1;
        /// for example w=101, Left 10 and Right 21 give u from 0.1 to 0.2. A dimension of 1 leaves
        /// its coordinates at 0 and avoids dividing by zero.
        /// </summary>
        private void RenderDTRect(Rectangle rect, bool clear, uint color)
        {
            //	Leave if needed
            if (rect.IsEmpty)
                return;

            //	Prepare for rendering
            DorvoTor.BaseDevice2D dev2d = _rs.Device.Device2D;
            DorvoTor.EffectController ecTool = _rs.Device.GetEffectController("ToolEffect");

            int w = doc.Images.GetWidth(doc.FirstSelectedIndex);
            int h = doc.Images.GetHeight(doc.FirstSelectedIndex);

            //	Save the render context...
            _rs.Device.PushRenderTarget();
            _rs.Device.DisableAlphaBlending();

            float[] texPos = new float[8];
            Array.Clear(texPos, 0, texPos.Length);

            if (w > 1)
            {
                texPos[0] = (float)rect.Left / (float)(w - 1);
                texPos[2] = (float)(rect.Right - 1) / (float)(w - 1);

                texPos[4] = texPos[2];
                texPos[6] = texPos[0];
            }

            if (h > 1)
            {
                texPos[1] = (float)rect.Top / (float)(h - 1);
                texPos[3] = texPos[1];

                texPos[5] = (float)(rect.Bottom - 1) / (float)(h - 1);
                texPos[7] = texPos[5];
            }

            bool selEmpty = doc.Selection.IsEmpty;

            //	First, set the render target for rendering...
            _rs.Device.SetRenderTarget(RenderingSystem.PrimaryTextureName);
            _rs.Device.BeginScene(false, clear, false, Color.FromArgb(0));

            // When clearing, the primary texture is first repainted from the tertiary base, which
            // wipes the previous preview; otherwise the rectangle is drawn over what is already
            // there.
            if (clear)
            {
                dev2d.SetActiveEffect("MainEffect");
                DorvoTor.EffectController ecMain = _rs.Device.GetEffectController("MainEffect");
                ecMain.SetTechnique("Default");
                ecMain.SetTexture("g_ImgTexture", RenderingSystem.TertiaryTextureName);
                dev2d.DrawTexture(RenderingSystem.TertiaryTextureName, 0, 0, 1.0f);
            }

            //	Next, draw the rectangle...
            dev2d.SetActiveEffect("ToolEffect");
            // The technique follows whether a selection exists, and the selection texture is bound
            // only in that case.
            ecTool.SetTechnique(selEmpty ? "TechniqueNoSel" : "TechniqueSel");
            ecTool.SetTexture("g_ImgTexture", RenderingSystem.PrimaryTextureName);
            if (!selEmpty)
                ecTool.SetTexture("g_SelTexture", RenderingSystem.SelectionTextureName);
            dev2d.DrawRectangle(RenderingSystem.TertiaryTextureName, rect, color, texPos, null);

            //	Finally, undo the changes...
            _rs.Device.EndScene(false);
            dev2d.SetActiveEffect(string.Empty);

            _rs.Device.EnableAlphaBlending();
            _rs.Device.PopRenderTarget();
        }

        private void RenderSelectionOverlay(Document doc, RectangleF canvasRect)
        {
            uint elapsed = (uint)(DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond);

            DateTime selChange = _rs.ShowSelectionChangeTime;
            double elapsedSchange = (DateTime.Now - selChange).TotalMilliseconds;

            NORDENEXSelection sel = doc.Selection;
            DorvoTor.BaseDevice dev = _rs.Device;
            DorvoTor.BaseDevice2D dev2d = dev.Device2D;
            DorvoTor.EffectController ecMain = dev.GetEffectController("MainEffect");
            // Alpha blending is enabled before the early returns, so it is on whether or not
            // anything is drawn.
            dev.EnableAlphaBlending();

            // While the selection is hidden, the overlay is still drawn for 1000 ms after the last
            // show or hide change, which makes room for the fade-out.
            if (!_rs.ShowSelection && elapsedSchange >= 1000)
                return;

            if (null == sel)
                return;

            // The pulse runs from 32 to 160 with a 3000 ms period, because 477.46 is 3000/(2π).
            float alpha = (float)(Math.Cos(elapsed % 3000 / 477.46d) * (64) + (96));

            if (!_rs.ShowSelection && elapsedSchange < 1000)
            {
                // Fade-out drops alpha linearly from 255 to 0 over one second; 250 ms after the
                // change it is 191.25.
                alpha = (float)((1000 - elapsedSchange) / (1000.0d / 255.0d));
            }
            else if (elapsedSchange < 1000)
            {
                //	Cancel the alpha level if we need to fade in
                double alevel = ((DateTime.Now - selChange).TotalMilliseconds / (1000.0d / 255.0d));
                // Fade-in caps the pulse with a ramp from 0 to 255 over the first second; at 200
                // ms the cap is 51.
                if (alevel < alpha)
                    alpha = (float)alevel;
            }

            //	If the mouse is down, make the region semi-occluded
            if (_mouseDown)
            {
                // The overlay is drawn at half strength while a mouse button is held.
                alpha *= 0.5f;
            }

            Vector2D off = new Vector2D(canvasRect.Left, canvasRect.Top);

            dev2d.SetActiveEffect("MainEffect");

            if (dev.TextureExists(RenderingSystem.SelectionTextureName))
            {
                ecMain.SetTexture("g_ImgTexture", RenderingSystem.SelectionTextureName);
                ecMain.SetTechnique("SolidRGBModA");
                // Tints the selection mask blue, with alpha scaled from 0–255 down to 0–1.
                ecMain.SetFloat4("g_clr", new DorvoTor.float4(0, 0, 1, (float)(alpha / 255.0d)));
                dev2d.DrawTexture(RenderingSystem.SelectionTextureName, off.X, off.Y, _ro.Zoom);
            }

            if (sel.PendingRegion != null)
            {
                ecMain.SetTechnique("SolidRGBA");
                ecMain.SetFloat4("g_clr", new DorvoTor.float4(alpha, alpha, alpha, 1.0f));
                // Pending edges are scaled by zoom and shifted to the canvas origin before
                // drawing.
                List<LineSegment2D> segments = sel.PendingRegion.GetSegmentsCopy();
                for (int i = 0; i < segments.Count; i++)
                {
                    LineSegment2D seg = segments[i];
                    Vector2D pt1 = seg.Point1 * _ro.Zoom;
                    Vector2D pt2 = segments[i].Point2 * _ro.Zoom;

                    pt1 += off;
                    pt2 += off;

                    dev2d.DrawLine(pt1, pt2, Color.White);
                }
            }
        }

        public override void SetRenderOptions(RenderOptions ro)
        {
            _ro = ro;
        }

        #endregion

        /// <summary>
        /// Copies a region of the pre-stroke backup into the current frame, using the current
        /// frame's width and height for both. It does nothing when there is no backup, for example
        /// after MouseUp has recorded an undo and freed it.
        /// </summary>
        internal unsafe void RestoreRectangle(Rectangle rect)
        {
            if (_backupImg == null)
                return;

            int w, h;
            uint* pData = doc.Images.GetDataPointer(doc.FirstSelectedIndex, out w, out h);

            ImageUtility.CopyRectangle(_backupImg.Data, pData, w, h, rect);
        }

        #region Fields

        /// <summary>
        /// Supplies the device, the named textures and the dirty-region and selection updates.
        /// </summary>
        RenderingSystem _rs;
        Document doc;
        RenderOptions _ro;
        NORDENEX.Base.Tool _tool;
        MainForm _mf;

        /// <summary>
        /// Drag state set in MouseDown and read or reset in MouseMove and MouseUp.
        /// </summary>
        bool _mouseDown;
        bool _selEmptyOnMDown;
        Point _downPt;

        /// <summary>
        /// Frame copy from MouseDown; it is freed when a drawing undo is recorded or when the next
        /// MouseDown replaces it.
        /// </summary>
        NORDENEXImage _backupImg;

        Point _curPt;

        #endregion
    }

}
