/*
 * Combines a primary render panel with a second panel drawn as a square inset at (5,5),
 * panelDimension on each side. Mouse presses go to whichever panel lies under the pointer. That
 * panel keeps receiving moves and the release until the button comes up, so a drag stays with the
 * panel where it began. Rendering draws the primary into the backbuffer and the other panel into
 * an off-screen target of the panel's size. It then composites a shadow, that texture and a white
 * frame on top. Document, tool, options and cursor setters forward to both panels. RenderDocument
 * reads m_ro, which only SetRenderOptions assigns.
 */
namespace NORDENEX
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using DorvoTor;

    using NORDENEX.Base;

    /// <summary>
    /// Default render panel mananger consisting of 
    /// the primary render panel and another secondary
    /// render panel which is floating above the
    /// primary at (5,5) and renders only
    /// channel thumbnails.
    /// </summary>
    internal class RPLDefaultFloating : RenderPanelLayout
    {
        PrimaryRP m_rp;
        RenderPanel m_otherPanel;
        /// <summary>
        /// Inset area in window coordinates; used both for hit testing and as the working area
        /// handed to the other panel.
        /// </summary>
        RectangleF m_panelRect;
        RenderingSystem m_rs;
        RenderOptions m_ro;
        PointF curPt;
        int m_panelDim;
        /// <summary>
        /// Panel that took the last MouseDown; null when no press is active, and then moves are
        /// routed by pointer position.
        /// </summary>
        RenderPanel m_mouseDownPanel;
        /// <summary>
        /// Static, so every instance creates and draws into a render target under the same name.
        /// </summary>
        static private string m_rtName = "PanelRT";

        public RPLDefaultFloating(RenderingSystem rs,
                                  PrimaryRP rp,
                                  RenderPanel otherPanel,
                                  int panelDimension)
        {
            m_mouseDownPanel = null;
            m_rp = rp;
            m_rs = rs;
            m_panelDim = panelDimension;
            m_otherPanel = otherPanel;

            m_panelRect = new RectangleF(5, 5,
                                    panelDimension, panelDimension);

            // The target matches the panel size, so drawing it at scale 1.0 fills exactly
            // m_panelRect.
            rs.Device.CreateRenderTarget(m_rtName,
                                         panelDimension, panelDimension, false);
        }

        public override Document ActiveDocument
        {
            set
            {
                m_rp.ActiveDocument = value;
                m_otherPanel.ActiveDocument = value;
            }
        }

        public override Tool ActiveTool
        {
            set
            {
                m_rp.ActiveTool = value;
                m_otherPanel.ActiveTool = value;
            }
        }

        public override void MouseDown(RectangleF workingArea, MouseEventArgs e)
        {
            PointF p = new PointF(e.X, e.Y);

            // With panelDimension 100 the rectangle spans 5 to 105 on both axes: a press at (50,
            // 50) goes to the other panel, one at (200, 50) to the primary.
            if (m_panelRect.Contains(p) == true)
            {
                // Send the mouseDown message.
                m_mouseDownPanel = m_otherPanel;
                // The other panel gets m_panelRect as its working area, while e still holds window
                // coordinates.
                m_otherPanel.MouseDown(m_panelRect, e);
                return;
            }

            m_mouseDownPanel = m_rp;
            m_rp.MouseDown(workingArea, e);
        }

        public override void MouseMove(RectangleF workingArea, MouseEventArgs e)
        {      
            if (m_mouseDownPanel == null)
            {
                PointF p = new PointF(e.X, e.Y);

                if (m_panelRect.Contains(p))
                    m_otherPanel.MouseMove(m_panelRect, e);
                else
                    m_rp.MouseMove(workingArea, e);
            }
            else
            {
                // Reference equality tells which panel took the press; a drag begun in the inset
                // stays there even after the pointer leaves it.
                if (Object.ReferenceEquals(m_mouseDownPanel, m_otherPanel))
                    m_otherPanel.MouseMove(m_panelRect, e);
                else
                    m_rp.MouseMove(workingArea, e);
            }
        }

        public override void MouseUp(RectangleF workingArea, MouseEventArgs e)
        {
            if (m_mouseDownPanel == null)
            {
                PointF p = new PointF(e.X, e.Y);

                if (m_panelRect.Contains(p))
                    m_otherPanel.MouseUp(m_panelRect, e);
                else
                    m_rp.MouseUp(workingArea, e);
            }
            else
            {
                if (Object.ReferenceEquals(m_mouseDownPanel, m_otherPanel))
                    m_otherPanel.MouseUp(m_panelRect, e);
                else
                    m_rp.MouseUp(workingArea, e);
            }

            // Cleared after dispatch so later moves are routed by position again.
            m_mouseDownPanel = null;
        }

        public override void RenderDocument(BaseDevice device, Document doc, RectangleF workingArea)
        {
            device.BeginScene(false, true, false, m_ro.ClearColor);
             m_rp.RenderDocument(device, doc, workingArea);
            device.EndScene(false);

            // Render the second panel into a rendertarget
            device.SetRenderTarget(m_rtName);
            // The target is cleared to black before each draw, so nothing from the last frame
            // shows through.
            device.BeginScene(false, true, false, Color.Black);
            m_otherPanel.RenderDocument(device, doc, m_panelRect);
            device.EndScene(false);

            // Go back to the backbuffer.
            device.SetRenderTarget(string.Empty);

            EffectController ctrl = device.GetEffectController("MainEffect");

            device.Device2D.SetActiveEffect("MainEffect");
            device.EnableAlphaBlending();

            // The back buffer is not cleared here, so the primary view stays under the shadow and
            // the panel.
            device.BeginScene(false, false, false, Color.Black);

            // Render the shadow for the panel
            RectangleF shadowRect = this.m_panelRect;
            // Offset 5 pixels right and down: for a 100 panel the shadow spans 10 to 110, leaving
            // a strip visible past the right and bottom edges.
            shadowRect.X += 5; shadowRect.Y += 5;
            ctrl.SetTechnique("SolidRGBA");
            // Alpha 0.4 with the alpha blending enabled above gives a translucent black shadow.
            ctrl.SetFloat4("g_clr", new float4(0.0f, 0.0f, 0.0f, 0.4f));
            device.Device2D.FillRectangle(shadowRect, Color.Black);
          
            // Display the panel
            ctrl.SetTexture("g_ImgTexture", m_rtName);
                ctrl.SetTechnique("Default");
                // The panel texture is drawn after the shadow, so it covers the shadow except for
                // the offset strip.
                device.Device2D.DrawTexture(m_rtName, m_panelRect.X, m_panelRect.Y, 1.0f);
                ctrl.SetTechnique("SolidRGBA");
                ctrl.SetFloat4("g_clr", new float4(1, 1, 1, 1));
                // The opaque white frame comes last so it sits over the texture's edge.
                device.Device2D.FrameRectangle(m_panelRect, Color.FromArgb(255, Color.White));
            device.EndScene(true);
        }

        public override void SetRenderOptions(RenderOptions ro)
        {
            m_ro = ro;
            m_rp.SetRenderOptions(ro);
            m_otherPanel.SetRenderOptions(ro);
        }

        public override Point CursorPosition 
        { 
            set
            {
                this.curPt.X = value.X; this.curPt.Y = value.Y;
               
                // Forwarded unchanged to both panels, in window coordinates.
                m_otherPanel.CursorPosition = value;
                m_rp.CursorPosition = value;
            }
        }

        public override string Title 
        { 
            get 
            { 
                return "Panel - Channel thumnails"; 
            } 
        }
    }
}
