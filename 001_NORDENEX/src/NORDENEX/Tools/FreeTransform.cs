/*
 * Lets the user move, rotate and reshape the selected region, or the whole first selected image,
 * by dragging a four-corner quad over the canvas. Activate sets the starting quad and the texture
 * coordinates it samples. The mouse handlers hit-test corners and edges, change m_rect, and call
 * DoRender, which draws the region into the secondary texture and composites it into the primary
 * one. MouseUp and the behaviour combo copy the primary texture back into the image's pixels. The
 * first MouseDown after activation or undo records one undo group, whose callback resets the quad.
 */
using System;

using System.Drawing;
using System.Windows.Forms;

using TELSABEX;

using DorvoTor;

using NORDENEX.Base;

using NORDENEX.Undos;

using NORDENEX.NORDENEXCursors;


namespace NORDENEX.Tools
{
    internal class FreeTransform : InteractiveRenderingTool
    {
        /// <summary>
        /// True when there was no selection at activation; DoRender then uses the DefaultLinear
        /// technique.
        /// </summary>
        bool m_emptySelOnActivate;

        /// <summary>
        /// Set once the undo group is recorded, so later drags share it; UndoCallback clears it.
        /// </summary>
        bool m_haveAddedUndo;

        /// <summary>
        /// True for "Copy Selection" (combo index 1), false for "Move Selection"; picks the
        /// compositing technique in DoRender.
        /// </summary>
        bool m_copy;

        /// <summary>
        /// Pointer position from the previous mouse event; moves and rotations use the change since
        /// then.
        /// </summary>
        PointF m_pt;

        /// <summary>
        /// Current quad on the canvas, with corners P1..P4 set by Activate as top-left, top-right,
        /// bottom-right, bottom-left.
        /// </summary>
        Quad m_rect;

        /// <summary>
        /// Four (u, v) pairs, one per corner of m_rect in the same order, giving the part of the
        /// source texture drawn into the quad.
        /// </summary>
        float[] m_tex;

        /// <summary>
        /// Quad as placed by Activate; UndoCallback copies it back into m_rect.
        /// </summary>
        Quad m_orig;

        /// <summary>
        /// Whether RenderOverlay draws the frame; toggled by the "Show frame" button.
        /// </summary>
        bool m_brdr;

        /// <summary>
        /// Handle grabbed at MouseDown; a MoveIndex of -1 means neither a corner nor an edge, so
        /// the drag moves or rotates the whole quad.
        /// </summary>
        MoveInfo m_moveInfo;

        /// <summary>
        /// True between MouseDown and MouseUp; drag events without it are ignored.
        /// </summary>
        bool m_mouseDown = false;

        public FreeTransform(RenderingSystem rs)
            : base(rs)
        {
            m_emptySelOnActivate = true;

            m_haveAddedUndo = false;

            m_moveInfo = new MoveInfo(true, -1);

            m_copy = false;

            m_mouseDown = false;

            m_brdr = true;

            m_tex = new float[8];
        }

        public override void Activate(Form ParentForm)
        {
            Document doc = ActiveDocument;

            int firstSelIndex = doc.FirstSelectedIndex;

            int width = doc.Images.GetWidth(firstSelIndex);

            int height = doc.Images.GetHeight(firstSelIndex);

            // With no selection, the quad covers the whole first selected image and samples the
            // full texture.
            if (doc.Selection == null || doc.Selection.IsEmpty)
            {
                m_emptySelOnActivate = true;

                m_tex = new float[] {
                    0.0f, 0.0f,
                    1.0f, 0.0f,
                    1.0f, 1.0f,
                    0.0f, 1.0f
                };

                m_orig = new Quad(new Vector2D(0, 0), new Vector2D(width, 0), new Vector2D(width, height), new Vector2D(0, height));
                m_rect = m_orig;
            }
            else
            {
                m_emptySelOnActivate = false;

                Rectangle bounding = doc.Selection.ComputeBoundingRectangle();

                // Pixel positions map to 0..1 by dividing by size - 1, using the last pixel inside
                // the box (Right - 1, Bottom - 1). For a 101-pixel-wide image and a box from Left
                // 10 to Right 61, u runs from 10/100 = 0.1 to 60/100 = 0.6. A size of 1 gives 0
                // instead of dividing by zero.
                m_tex[0] = 1 == width ? 0.0f : ((float)bounding.Left / (float)(width - 1));
                m_tex[1] = 1 == height ? 0.0f : ((float)bounding.Top / (float)(height - 1));

                m_tex[2] = 1 == width ? 0.0f : ((float)(bounding.Right - 1) / (float)(width - 1));
                m_tex[3] = 1 == height ? 0.0f : ((float)bounding.Top / (float)(height - 1));

                m_tex[4] = 1 == width ? 0.0f : ((float)(bounding.Right - 1) / (float)(width - 1));
                m_tex[5] = 1 == height ? 0.0f : ((float)(bounding.Bottom - 1) / (float)(height - 1));

                m_tex[6] = 1 == width ? 0.0f : ((float)bounding.Left / (float)(width - 1));
                m_tex[7] = 1 == height ? 0.0f : ((float)(bounding.Bottom - 1) / (float)(height - 1));

                // The quad itself uses Right and Bottom unchanged, so on the canvas it spans the
                // whole pixel box.
                m_orig = new Quad(new Vector2D(bounding.Left, bounding.Top),
                    new Vector2D(bounding.Right, bounding.Top),
                    new Vector2D(bounding.Right, bounding.Bottom),
                    new Vector2D(bounding.Left, bounding.Bottom));

                m_rect = m_orig;
            }

            // The usual selection display is hidden while the tool is active; Deactivate turns it
            // back on.
            m_rs.ShowSelection = false;

            // Each activation needs its own undo group on its first MouseDown.
            m_haveAddedUndo = false;
        }

        /// <summary>
        /// Gets whether the tool allows menu commands while it is
        /// active.
        /// </summary>
        public override bool AllowsMenus
        {
            get { return true; }
        }

        private void BehaviorCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 1 is "Copy Selection", following the item order in PopulateToolStrip.
            m_copy = (((ToolStripComboBox)sender).SelectedIndex == 1);

            // We need to re-render and update the texture so that the
            // change is kept for when we undo

            this.DoRender(m_rs.Device);

            Document doc = ActiveDocument;

            unsafe
            {
                // Reads the rendered primary texture back into the first selected image's pixels,
                // as MouseUp does.
                uint* targetimg = doc.Images.GetDataPointer(doc.FirstSelectedIndex);

                m_rs.Device.GetTextureData(RenderingSystem.PrimaryTextureName, targetimg);
            }
        }

        /// <summary>
        /// Gets the desired software rendered cursor.
        /// </summary>
        public override CursorType CursorType
        {
            get { return NORDENEX.CursorType.None; }
        }

        public override void Deactivate()
        {
            m_rs.ShowSelection = true;
        }

        /// <summary>
        /// Rerenders the current document with the pasted image in
        /// the marquee.
        /// </summary>
        public void DoRender(DorvoTor.BaseDevice rd)
        {
            // Works in two passes. First the quad is drawn into the secondary texture; then the
            // primary texture is drawn from the tertiary texture combined with the secondary one.
            // The target is pushed first and popped at the end so the caller's render target is
            // left as it was.
            DorvoTor.BaseDevice2D rd2d = rd.Device2D;

            rd.PushRenderTarget();

            rd.SetRenderTarget(RenderingSystem.PrimaryTextureName);

            EffectController ec = rd.GetEffectController("MainEffect");

            ec.SetTexture("g_ImgTexture", RenderingSystem.TertiaryTextureName);

            ec.SetTexture("g_SelTexture", RenderingSystem.SelectionTextureName);

            rd.SetBlendFactor(BlendFactor.One, BlendFactor.Zero);

            // First pass: the tertiary texture is drawn into m_rect, sampling the region given by
            // m_tex.
            rd.SetRenderTarget(RenderingSystem.SecondaryTextureName);

            rd.BeginScene(false, true, false, Color.FromArgb(0));

            // The SelectionWeighUnary technique, used when there was a selection at activation,
            // has g_SelTexture bound above.
            if (m_emptySelOnActivate)
                ec.SetTechnique("DefaultLinear");
            else
                ec.SetTechnique("SelectionWeighUnary");

            rd2d.DrawQuad(RenderingSystem.TertiaryTextureName, m_rect, 0xFFFFFFFF, m_tex);

            rd.EndScene(false);

            // Second pass: the full tertiary texture is drawn with the secondary texture bound as
            // g_Img2, under a technique chosen by m_copy.
            rd.SetRenderTarget(RenderingSystem.PrimaryTextureName);

            rd.BeginScene(false, false, false, Color.FromArgb(0));

            if (m_copy)
            {
                ec.SetTechnique("AlphaComposite");

                ec.SetTexture("g_ImgTexture", RenderingSystem.TertiaryTextureName);

                ec.SetTexture("g_Img2", RenderingSystem.SecondaryTextureName);

                rd2d.DrawTexture(RenderingSystem.TertiaryTextureName, 0.0f, 0.0f, 1.0f);
            }
            else
            {
                ec.SetTechnique("ISW1AC2");

                ec.SetTexture("g_ImgTexture", RenderingSystem.TertiaryTextureName);

                ec.SetTexture("g_Img2", RenderingSystem.SecondaryTextureName);

                rd2d.DrawTexture(RenderingSystem.TertiaryTextureName, 0.0f, 0.0f, 1.0f);
            }

            rd.EnableAlphaBlending();

            rd.EndScene(false);

            rd.PopRenderTarget();
        }

        private Vector2D GetQuadPt(int index)
        {
            // Maps corner index 0..3 to P1..P4; SetQuadPt is its counterpart, and both throw for
            // any other index.
            switch (index)
            {
                case 0:
                    return m_rect.P1;

                case 1:
                    return m_rect.P2;

                case 2:
                    return m_rect.P3;

                case 3:
                    return m_rect.P4;

                default:
                    throw new IndexOutOfRangeException();
            }
        }

        /// <summary>
        /// Gets the icon that's part of the tool.
        /// </summary>
        public override Bitmap Icon
        {
            get { return Properties.Resources.cursor24; }
        }

        private float MinCornerDistance(Vector2D pt, out int index)
        {
            // Returns the distance from pt to the nearest corner of m_rect, and that corner's
            // index through the out parameter.
            float[] dist = new float[4];

            dist[0] = (m_rect.P1 - pt).Length;
            dist[1] = (m_rect.P2 - pt).Length;
            dist[2] = (m_rect.P3 - pt).Length;
            dist[3] = (m_rect.P4 - pt).Length;

            index = NumArrayOps.MinIndex(dist);

            return dist[index];
        }

        public override void MouseDown(MouseEventArgs e, float x, float y, int w, int h, DorvoTor.BaseDevice rd)
        {
            Document doc = ActiveDocument;

            // Nothing happens when no image is selected.
            if (doc.FirstSelectedIndex < 0)
                return;

            // One undo group per session restores the image and the selection, then calls
            // UndoCallback to reset the quad and this flag, so all drags since activation undo
            // together.
            if (!m_haveAddedUndo)
            {
                doc.BeginUndoAdd();
                doc.Undos.Add(new ReplaceImage("Undo free transform", doc, doc.FirstSelectedIndex, false));
                doc.Undos.Add(new RestoreSelection("Undo free transform", doc));
                doc.Undos.Add(new CustomCallback("Undo free transform", new NORDENEXNotifyEvent(UndoCallback), null));
                doc.EndUndoAdd();

                m_haveAddedUndo = true;
            }

            m_pt = new PointF(x, y);
            // The handle is chosen once here and kept for the whole drag, even if the pointer
            // leaves it.
            m_moveInfo = this.MoveInfoFromPt(x, y);

            m_mouseDown = true;

            this.DoRender(rd);
        }

        public override void MouseMove(MouseEventArgs e, float x, float y, int w, int h, DorvoTor.BaseDevice rd)
        {
            // With no button held, only the cursor changes: a two-way arrow across the hovered
            // edge, along the diagonal for a hovered corner, or no cursor elsewhere.
            if (MouseButtons.None == e.Button)
            {
                MoveInfo mi = this.MoveInfoFromPt(x, y);

                int index = mi.MoveIndex;

                if (-1 != index && mi.AnchorEdge)
                {
                    LineSegment2D[] edges = new LineSegment2D[4];
                    m_rect.GetEdges(edges);

                    // An existing Size2Way cursor is re-aimed instead of being replaced.
                    if (!(NORDENEXInternalApplication.Cursor == null) && NORDENEXInternalApplication.Cursor is Size2Way)
                        (NORDENEXInternalApplication.Cursor as Size2Way).Direction = edges[index].GetUnitNormal();
                    else
                        NORDENEXInternalApplication.Cursor =
                            new Size2Way(edges[index].GetUnitNormal());
                }
                else if (-1 != index && !mi.AnchorEdge)
                {
                    // Diagonal from the opposite corner, index + 2 modulo 4, to the hovered
                    // corner.
                    Vector2D dir = this.GetQuadPt(index) - this.GetQuadPt((index + 2) % 4);

                    if (!(NORDENEXInternalApplication.Cursor == null) && NORDENEXInternalApplication.Cursor is Size2Way)
                        (NORDENEXInternalApplication.Cursor as Size2Way).Direction = dir;
                    else
                        NORDENEXInternalApplication.Cursor = new Size2Way(dir);
                }
                else
                {
                    NORDENEXInternalApplication.Cursor = null;
                }

                return;
            }

            if (!m_mouseDown)
                return;

            // Edge drag: the opposite edge stays put, and the dragged edge is rebuilt parallel to
            // it by adding normal * dist to the opposite edge's two corners.
            if (-1 != m_moveInfo.MoveIndex && m_moveInfo.AnchorEdge)
            {
                LineSegment2D[] edges = new LineSegment2D[4];
                m_rect.GetEdges(edges);

                LineSegment2D edge = edges[(m_moveInfo.MoveIndex + 2) % 4];

                float dist = edge.Distance(new Vector2D(x, y));

                Vector2D normal = edge.GetUnitNormal();

                normal = normal * dist;

                // Distances under one unit are ignored, so the quad cannot collapse onto the
                // opposite edge.
                if (Math.Abs(dist) >= 1.0f)
                {
                    // Edge 0 is rebuilt from P4 and P3, edge 1 from P1 and P4, edge 2 from P2 and
                    // P1, and edge 3 from P2 and P3.
                    if (0 == m_moveInfo.MoveIndex)
                    {
                        m_rect.P1 = m_rect.P4 + normal;
                        m_rect.P2 = m_rect.P3 + normal;
                    }
                    else if (1 == m_moveInfo.MoveIndex)
                    {
                        m_rect.P2 = m_rect.P1 + normal;
                        m_rect.P3 = m_rect.P4 + normal;
                    }
                    else if (2 == m_moveInfo.MoveIndex)
                    {
                        m_rect.P3 = m_rect.P2 + normal;
                        m_rect.P4 = m_rect.P1 + normal;
                    }
                    else if (3 == m_moveInfo.MoveIndex)
                    {
                        m_rect.P1 = m_rect.P2 + normal;
                        m_rect.P4 = m_rect.P3 + normal;
                    }
                }
            }
            else if (-1 != m_moveInfo.MoveIndex && !m_moveInfo.AnchorEdge)
            {
                // Corner drag: the dragged corner follows the pointer while the opposite corner
                // stays fixed.
                Vector2D drag = new Vector2D(x, y);

                bool canMove = true;

                // The move is refused when the pointer comes within one unit of any of the other
                // three corners.
                for (int i = 1; i < 4; i++)
                {
                    Vector2D test = this.GetQuadPt((m_moveInfo.MoveIndex + i) % 4) - drag;

                    if (test.Length <= 1.0f)
                    {
                        canMove = false;
                        break;
                    }
                }

                if (canMove)
                {
                    this.SetQuadPt(m_moveInfo.MoveIndex, drag);

                    // Each neighbouring corner is recomputed as the fixed opposite corner plus
                    // Vector2D.Project of the new diagonal and that neighbour's current edge from
                    // the opposite corner.
                    if (0 == m_moveInfo.MoveIndex)
                    {
                        m_rect.P2 = m_rect.P3 + Vector2D.Project(m_rect.P1 - m_rect.P3, m_rect.P2 - m_rect.P3);
                        m_rect.P4 = m_rect.P3 + Vector2D.Project(m_rect.P1 - m_rect.P3, m_rect.P4 - m_rect.P3);
                    }
                    else if (1 == m_moveInfo.MoveIndex)
                    {
                        m_rect.P1 = m_rect.P4 + Vector2D.Project(m_rect.P2 - m_rect.P4, m_rect.P1 - m_rect.P4);
                        m_rect.P3 = m_rect.P4 + Vector2D.Project(m_rect.P2 - m_rect.P4, m_rect.P3 - m_rect.P4);
                    }
                    else if (2 == m_moveInfo.MoveIndex)
                    {
                        m_rect.P2 = m_rect.P1 + Vector2D.Project(m_rect.P3 - m_rect.P1, m_rect.P2 - m_rect.P1);
                        m_rect.P4 = m_rect.P1 + Vector2D.Project(m_rect.P3 - m_rect.P1, m_rect.P4 - m_rect.P1);
                    }
                    else
                    {
                        m_rect.P1 = m_rect.P2 + Vector2D.Project(m_rect.P4 - m_rect.P2, m_rect.P1 - m_rect.P2);
                        m_rect.P3 = m_rect.P2 + Vector2D.Project(m_rect.P4 - m_rect.P2, m_rect.P3 - m_rect.P2);
                    }
                }
            }
            else
            {
                // With no handle, the quad moves or rotates by the step since the last event, so a
                // step from (100, 50) to (103, 48) shifts it by (3, -2).
                float dx = x - m_pt.X;
                float dy = y - m_pt.Y;

                if (System.Windows.Forms.MouseButtons.Left == e.Button)
                {
                    m_rect.Shift(dx, dy);
                }
                else
                {
                    // Any other button rotates the quad about its centre by the difference between
                    // the angles of the previous and current pointer positions, both measured from
                    // that centre.
                    Vector2D p1 = new Vector2D(x, y) - m_rect.Center;

                    Vector2D p2 = new Vector2D(m_pt.X, m_pt.Y) - m_rect.Center;

                    m_rect.Rotate(m_rect.Center, (p2.GetCCWAngle() - p1.GetCCWAngle()));
                }
            }

            // Stored so the next event measures only its own step.
            m_pt = new PointF(x, y);

            this.DoRender(rd);
        }

        public override void MouseUp(MouseEventArgs e, float x, float y, int w, int h, DorvoTor.BaseDevice rd)
        {
            Document doc = ActiveDocument;

            if (doc.FirstSelectedIndex < 0)
                return;

            // Rendering again before the read-back gives the image the final quad position.
            this.DoRender(rd);

            // Keep the changes to the base image only

            unsafe
            {
                uint* targetimg = doc.Images.GetDataPointer(doc.FirstSelectedIndex);

                m_rs.Device.GetTextureData(RenderingSystem.PrimaryTextureName, targetimg);
            }

            m_mouseDown = false;
        }

        private MoveInfo MoveInfoFromPt(float x, float y)
        {
            LineSegment2D[] edges = new LineSegment2D[4];
            m_rect.GetEdges(edges);

            int index = -1;

            Vector2D pt = new Vector2D(x, y);

            // Hit test with a 5-unit tolerance, where a corner in range takes priority and gives
            // AnchorEdge false.
            if (this.MinCornerDistance(pt, out index) <= 5.0f)
                return new MoveInfo(false, index);

            index = -1;

            float mindist = float.MaxValue;

            for (int i = 0; i < 4; i++)
            {
                float dist = edges[i].DistanceU(pt);

                if (dist <= 5.0f && dist < mindist)
                {
                    index = i;

                    mindist = dist;
                }
            }

            // Otherwise the result is the nearest edge within range, measured by DistanceU; with
            // none in range it is AnchorEdge true with index -1, which callers treat as no handle.
            return new MoveInfo(true, index);
        }

        /// <summary>
        /// Gets the tool name that will be displayed in the group header.
        /// </summary>
        public override string Name
        {
            get { return "Free transform tool"; }
        }

        /// <summary>
        /// Fills the configuration tool strip
        /// </summary>
        /// <param name="configToolStrip"></param>
        public override void PopulateToolStrip(ToolStrip configToolStrip)
        {
            ToolStripLabel behaviorLabel = new ToolStripLabel("Behavior:");

            configToolStrip.Items.Add(behaviorLabel);

            ToolStripComboBox combo = new ToolStripComboBox();

            combo.Items.Add("Move Selection");
            combo.Items.Add("Copy Selection");

            combo.DropDownStyle = ComboBoxStyle.DropDownList;

            // The combo starts from m_copy; its item order must match the index test in
            // BehaviorCombo_SelectedIndexChanged.
            combo.SelectedIndex = m_copy ? 1 : 0;

            combo.SelectedIndexChanged += new EventHandler(this.BehaviorCombo_SelectedIndexChanged);

            configToolStrip.Items.Add(combo);

            // The frame button starts from m_brdr, and tsb_Click writes its checked state back.
            ToolStripButton border = new ToolStripButton("Show frame");
            border.CheckOnClick = true;
            border.Checked = m_brdr;
            border.Click += new EventHandler(tsb_Click);
            configToolStrip.Items.Add(border);

            configToolStrip.Items.Add(new ToolStripSeparator());

            configToolStrip.Items.Add(new ToolStripLabel("Quick Help: Left click to move, right click to rotate"));
        }

        /// <summary>
        /// Renders a user defined overlay over final combined image in the
        /// provided device and render-target.  The render-target will contain
        /// the rendered image.
        /// </summary>
        /// <param name="rd"></param>
        public override void RenderOverlay(DorvoTor.BaseDevice rd)
        {
            if (!m_brdr)
                return;

            DorvoTor.EffectController ec = rd.GetEffectController("MainEffect");

            // The frame colour pulses on a 2-second cycle. With t as the current millisecond count
            // modulo 2000, g = 127.5 * cos(2πt / 2000) + 127.5 gives 255 at t = 0, 127 at t = 500
            // and 0 at t = 1000, so the colour moves between (0, 255, 255) and black.
            uint time = (uint)(System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond) % 2000;

            int g = (int)(127.5 * Math.Cos((time / 2000.0) * (2.0 * Math.PI)) + 127.5);

            Color color = Color.FromArgb(255, 0, g, g);

            float4 shade = float4.FromColor(color);

            // The colour goes to the shader as g_clr for SolidRGBA as well as to FrameQuad.
            ec.SetFloat4("g_clr", shade);

            ec.SetTechnique("SolidRGBA");

            rd.Device2D.FrameQuad(m_rect, color);
        }

        private void SetQuadPt(int index, Vector2D pt)
        {
            switch (index)
            {
                case 0:
                    m_rect.P1 = pt;
                    break;

                case 1:
                    m_rect.P2 = pt;
                    break;

                case 2:
                    m_rect.P3 = pt;
                    break;

                case 3:
                    m_rect.P4 = pt;
                    break;

                default:
                    throw new IndexOutOfRangeException();
            }
        }

        void tsb_Click(object sender, EventArgs e)
        {
            m_brdr = (sender as ToolStripButton).Checked;
        }

        /// <summary>
        /// Called when the free transform is undone.  Resets the undo state and
        /// restores the original quad.
        /// </summary>
        /// <param name="undoItem"></param>
        private void UndoCallback(object undoItem)
        {
            // Lets the next MouseDown record a new undo group and puts the quad back where
            // Activate placed it, to match the restored image.
            m_haveAddedUndo = false;

            m_rect = m_orig;
        }

        /// <summary>
        /// Simple struct used to store the type of move when a Move can be in
        /// two distinct modes.
        /// </summary>
        struct MoveInfo
        {
            /// <summary>
            /// True when MoveIndex names an edge, false when it names a corner.
            /// </summary>
            public bool AnchorEdge;

            /// <summary>
            /// Edge or corner index 0..3, or -1 for none.
            /// </summary>
            public int MoveIndex;

            public MoveInfo(bool anchorEdge, int moveIndex)
            {
                AnchorEdge = anchorEdge;
                MoveIndex = moveIndex;
            }
        }
    }
}
