/*
 * Splits the render window into a left and a right half, each drawn and driven by its own
 * RenderPanel. Both panels get the same document, tool, cursor position and render options. Each
 * frame, the panels take turns drawing into one shared offscreen target, which is copied into
 * their half of the window, and a pulsing divider is drawn between the halves. A mouse press picks
 * a panel, and later moves and the release stay with that panel until the button goes up.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NORDENEX.Base;
using DorvoTor;

namespace NORDENEX
{
    class RPLSplitVerticle : RenderPanelLayout
    {
        /// <summary>
        /// Name of the single render target that both halves draw into in turn; being static, every
        /// instance uses the same name.
        /// </summary>
        static string m_rtName = "PanelRT";
        RenderPanel m_p1, m_p2;
        /// <summary>
        /// Panel that received the last MouseDown; while set, moves and the release go to it even
        /// after the cursor crosses the divider.
        /// </summary>
        RenderPanel m_mouseDownPanel = null;
        RenderingSystem m_rs;

        RenderOptions m_ro;



        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="panel1"></param>
        /// <param name="panel2"></param>
        public RPLSplitVerticle(RenderingSystem rs, RenderPanel panel1, RenderPanel panel2, SizeF renderSize) {
            m_p1 = panel1;
            m_p2 = panel2;
            m_rs = rs;
            // The target is half the render size wide because it holds one panel's half at a time;
            // WindowResized recreates it by the same rule.
            rs.Device.CreateRenderTarget(m_rtName, (int)(renderSize.Width / 2), (int)renderSize.Height, false);
        }


        /// <summary>
        /// Sets the active document
        /// </summary>
        public override Document ActiveDocument {
            set {
                m_p1.ActiveDocument = value;
                m_p2.ActiveDocument = value;
            }
        }


        public override Tool ActiveTool {
            set {
                m_p1.ActiveTool = value;
                m_p2.ActiveTool = value;
            }
        }


        PointF curPt;

        public override System.Drawing.Point CursorPosition {
            set {
                curPt = new PointF(value.X, value.Y);
                m_p2.CursorPosition = value;
                m_p1.CursorPosition = value;
            }
        }


        /// <summary>
        /// Keeps the area's origin and halves its width; e.g. (0,0,800,600) gives (0,0,400,600).
        /// </summary>
        public RectangleF GetLeftRect(RectangleF workingArea) {
            RectangleF r = workingArea;
            r.Width /= 2;
            return r;
        }


        /// <summary>
        /// Gets a RectangleF for the right portion of the window
        /// </summary>
        /// <param name="workingArea"></param>
        /// <returns></returns>
        public RectangleF GetRightRect(RectangleF workingArea) {
            RectangleF r = workingArea;
            r.Width /= 2;
            // X is set to the halved width, so (0,0,800,600) gives (400,0,400,600); the area's own
            // X is not added.
            r.X = r.Width;
            return r;
        }


        /// <summary>
        /// Called when the mouse is down over the render panel
        /// </summary>
        /// <param name="workingArea"></param>
        /// <param name="e"></param>
        public override void MouseDown(RectangleF workingArea, MouseEventArgs e) {
            RectangleF r;
            // With a width of 800, a press at X=400 goes to the left panel and one at X=401 goes
            // to the right; each panel receives only its own half as the working area.
            if (e.X > workingArea.Width / 2) {
                m_mouseDownPanel = m_p2;
                r = GetRightRect(workingArea);
                m_p2.MouseDown(r, e);
            }
            else {
                m_mouseDownPanel = m_p1;
                r = GetLeftRect(workingArea);
                m_p1.MouseDown(r, e);
            }
        }


        /// <summary>
        /// Called when the mouse moves
        /// </summary>
        /// <param name="workingArea"></param>
        /// <param name="e"></param>
        public override void MouseMove(RectangleF workingArea, MouseEventArgs e) {
            RectangleF r1 = GetLeftRect(workingArea);
            RectangleF r2 = GetRightRect(workingArea);
            // With no panel captured (no button held since the last MouseUp), the pointer position
            // decides the half; r2.Contains counts its left edge as inside.
            if (null == m_mouseDownPanel) {
                PointF pt = new PointF(e.X, e.Y);

                if (r2.Contains(pt)) {
                    m_p2.MouseMove(r2, e);
                }
                else {
                    m_p1.MouseMove(r1, e);
                }
            }
            else if (object.ReferenceEquals(m_mouseDownPanel, m_p2)) {
                m_p2.MouseMove(r2, e);
            }
            else {
                m_p1.MouseMove(r1, e);
            }
        }


        /// <summary>
        /// Called when the mouse button goes up over the render panel
        /// </summary>
        /// <param name="workingArea"></param>
        /// <param name="e"></param>
        public override void MouseUp(RectangleF workingArea, MouseEventArgs e) {
            RectangleF r1 = GetLeftRect(workingArea);
            RectangleF r2 = GetRightRect(workingArea);
            if (null == m_mouseDownPanel) {
                PointF pt = new PointF(e.X, e.Y);
                if (r2.Contains(pt)) {
                    m_p2.MouseUp(r2, e);
                }
                else {
                    m_p1.MouseUp(r1, e);
                }
            }
            else if (object.ReferenceEquals(m_mouseDownPanel, m_p2)) {
                m_p2.MouseUp(r2, e);
            }
            else {
                m_p1.MouseUp(r1, e);
            }
            // Cleared after every release so that later moves are routed by position again.
            m_mouseDownPanel = null;
        }


        /// <summary>
        /// Called when the device is rendering the scene
        /// </summary>
        /// <param name="device"></param>
        /// <param name="workingArea"></param>
        public override void RenderDocument(BaseDevice device, Document doc, RectangleF workingArea) {
            RectangleF rLeft = GetLeftRect(workingArea);
            RectangleF rRight = GetRightRect(workingArea);
            // Wall-clock milliseconds, used only to drive the divider's pulse below.
            uint elapsed = (uint)(DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond);

            //start by rendering the background
            device.SetRenderTarget(m_rtName);
            // Clears with the ClearColor from the options stored by SetRenderOptions.
            device.BeginScene(false, true, false, m_ro.ClearColor);
            // Panel 1 is drawn into the offscreen target and copied to the window at 0,0. This
            // must finish before the same target is cleared and reused for panel 2.
            m_p1.RenderDocument(device, doc, GetLeftRect(workingArea));
            device.EndScene(false);
            device.SetRenderTarget(String.Empty);
            EffectController ec = device.GetEffectController("MainEffect");
            ec.SetTexture("g_ImgTexture", m_rtName);
            device.BeginScene(false, false, false, Color.Black);
            ec.SetTechnique("Default");
            device.Device2D.SetActiveEffect("MainEffect");
            device.Device2D.DrawTexture(m_rtName, 0, 0, 1f);
            device.EndScene(false);

            device.SetRenderTarget(m_rtName);
            device.BeginScene(false, true, false, m_ro.ClearColor);
            m_p2.RenderDocument(device, doc, GetRightRect(workingArea));
            device.EndScene(false);
            device.SetRenderTarget(String.Empty);
            ec.SetTexture("g_ImgTexture", m_rtName);
            device.BeginScene(false, false, false, Color.Black);
            ec.SetTechnique("Default");
            device.Device2D.SetActiveEffect("MainEffect");
            device.Device2D.DrawTexture(m_rtName, rRight.X, 0, 1f);

            // A cosine with a 2000 ms period, mapped to 0..255: elapsed%2000 of 0 gives 255, 500
            // gives 127 and 1000 gives 0, so the divider fades from white to black and back every
            // two seconds.
            int gray = (int)(127.5 * Math.Cos((elapsed % 2000) / (2000.0f / (2 * Math.PI))) + 127.5);
            Color dividerClr = Color.FromArgb(255, gray, gray, gray);

            ec.SetTechnique("SolidRGBA");
            ec.SetFloat4("g_clr", float4.FromColor(dividerClr));
            // A quad 4 pixels wide, centred on rRight.X and reaching from the top to the bottom of
            // the right rect, filled with g_clr by the SolidRGBA technique.
            device.Device2D.DrawQuad(String.Empty, rRight.X - 2, 0, rRight.X + 2, 0, rRight.X + 2, rRight.Bottom, rRight.X - 2, rRight.Bottom, 0xFF000000, (float[])null);

            

            device.EndScene(true);       //don't wait for a pass.  Return instantly if this device is working

        }


        /// <summary>
        /// Keeps the options for the clear color used in RenderDocument and passes them to both
        /// panels.
        /// </summary>
        public override void SetRenderOptions(RenderOptions ro) {
            m_ro = ro;
            m_p1.SetRenderOptions(ro);
            m_p2.SetRenderOptions(ro);
        }


        /// <summary>
        /// Gets a title for this option
        /// </summary>
        /// <value></value>
        public override string Title {
            get { return "Panel - Channel thumnails"; }
        }


        /// <summary>
        /// Called when the DirectX window resizes
        /// </summary>
        /// <param name="newWorkingArea"></param>
        public override void WindowResized(RectangleF newWorkingArea) {
            // The old target is freed before a new one half the new width is created, so the
            // shared name always refers to a target that matches the window.
            m_rs.Device.FreeTexture(m_rtName);
            m_rs.Device.CreateRenderTarget(m_rtName, (int)(newWorkingArea.Width / 2), (int)(newWorkingArea.Height), false);
        }
    }
}
