using NORDENEX.Delegates;
using TELSABEX;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace NORDENEX.Controls
{
    /// <summary>User interface control for selecting a range from a HUE color wheel.</summary>
    public class NORDENEXHueWheelControl : UserControl
    {
        private IContainer components;
        private float m_lower;
        private float m_upper;
        private PictureBox pbWheel;

        /// <summary>Basic constructor.</summary>
        public NORDENEXHueWheelControl()
        {
            InitializeComponent();

            // The default range wraps through 0, running from 330 round to 30 degrees.
            m_lower = 330f;
            m_upper = 30f;

            LowerAngleChanged = null;
            UpperAngleChanged = null;
        }

        /// <summary>Event is fired when the lower angle has been changed.</summary>
        public event ParameterAdjustment LowerAngleChanged;

        /// <summary>Event is fired when the upper angle has been changed.</summary>
        public event ParameterAdjustment UpperAngleChanged;

        /// <summary>Gets or sets the lower angle of the hue filter.</summary>
        public float LowerAngle
        {
            get { return m_lower; }

            set
            {
                // Store angle and repaint control
                m_lower = value;
                // Refresh repaints at once, so the wheel already shows the new angle when
                // listeners run.
                this.Refresh();

                // Fire event that the parameter has changed
                if (LowerAngleChanged != null)
                {
                    LowerAngleChanged(m_lower);
                }
            }
        }

        /// <summary>Gets or sets the upper angle of the hue filter.</summary>
        public float UpperAngle
        {
            get { return m_upper; }

            set
            {
                // Store angle and repaint control
                m_upper = value;
                this.Refresh();

                // Fire event that the parameter has changed
                if (UpperAngleChanged != null)
                {
                    UpperAngleChanged(m_upper);
                }
            }
        }

        /// <summary>Method acceps the mouse when it moves over the control.</summary>
        private void pbWheel_MouseMove(object sender, MouseEventArgs e)
        {
            float w = this.Width;
            float h = this.Height;

            // Calculate the position of the mouse on the coordinate system of control
            Vector2D vec = new Vector2D(e.X - w / 2, h / 2 - e.Y);

            // If mouse is pressed with left button, adjust lower value
            if (e.Button == MouseButtons.Left)
            {
                // Converts the radian result to degrees. This writes the field directly instead of
                // using LowerAngle, so any change to the setter must be repeated here.
                m_lower = (float)(180.0 * vec.GetCCWAngle() / Math.PI);
                this.Refresh();
                if (LowerAngleChanged != null)
                {
                    LowerAngleChanged(m_lower);
                }
            }
            // If mouse is pressed with right button, adjust upper value
            else if (e.Button == MouseButtons.Right)
            {
                // Same as the lower angle, but for the right button and UpperAngle.
                m_upper = (float)(180.0 * vec.GetCCWAngle() / Math.PI);
                this.Refresh();
                if (UpperAngleChanged != null)
                {
                    UpperAngleChanged(m_upper);
                }
            }
        }

        /// <summary>Method paints the additional data to the control.</summary>
        private void pbWheel_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            float w = this.Width;
            float h = this.Height;

            // Calculate radian values for points
            double lo = m_lower * Math.PI / 180;
            double hi = m_upper * Math.PI / 180;

            // Draw lines showing the directions
            Pen p = new Pen(Color.Black, 2f);
            // The ray ends on the ellipse inscribed in the control, and y is subtracted below
            // because screen Y points down.
            float x = w / 2 * (float)Math.Cos(lo);
            float y = h / 2 * (float)Math.Sin(lo);
            e.Graphics.DrawLine(p, new PointF(w / 2, h / 2),
                                        new PointF(x + w / 2, h / 2 - y));
            x = w / 2 * (float)Math.Cos(hi);
            y = h / 2 * (float)Math.Sin(hi);
            e.Graphics.DrawLine(p, new PointF(w / 2, h / 2),
                                        new PointF(x + w / 2, h / 2 - y));

            // Draw the arc representing the rotation
            if (m_lower < m_upper)
            {
                e.Graphics.DrawArc(p, this.ClientRectangle,
                                        -m_lower, -(m_upper - m_lower));
            }
            else
            {
                // DrawArc counts degrees clockwise, so the start and sweep are negated to sweep
                // counter-clockwise from lower to upper. When the range wraps through 0, the sweep
                // is 360 minus the gap: lower 330 and upper 30 give -360 + 300 = -60, a 60 degree
                // arc through 0. Equal angles also land here and draw a full circle.
                e.Graphics.DrawArc(p, this.ClientRectangle,
                                       -m_lower, -360f + (m_lower - m_upper));
            }

            // A new pen is made on every paint, so it is released here.
            p.Dispose();
        }

        /// <summary>Method forwards a mouse press to the move handler so the angle is set at once.</summary>
        private void pbWheel_MouseDown(object sender, MouseEventArgs e)
        {
            // Forward the event
            pbWheel_MouseMove(sender, e);
        }

        /// <summary>Dispose method, dispose all components under this control and the control
        /// itself.</summary>
        /// <param name="disposing">Dispose or not</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>Initialize the components and position them to the right place.</summary>
        private void InitializeComponent()
        {
            this.pbWheel = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbWheel)).BeginInit();
            this.SuspendLayout();
            //
            // pbWheel
            //
            this.pbWheel.Image = global::NORDENEX.Properties.Resources.wheel;
            this.pbWheel.Location = new System.Drawing.Point(0, 0);
            this.pbWheel.Name = "pbWheel";
            this.pbWheel.Size = new System.Drawing.Size(200, 200);
            this.pbWheel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pbWheel.TabIndex = 0;
            this.pbWheel.TabStop = false;
            this.pbWheel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbWheel_MouseDown);
            this.pbWheel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pbWheel_MouseMove);
            this.pbWheel.Paint += new System.Windows.Forms.PaintEventHandler(this.pbWheel_Paint);
            //
            // NORDENEXHueWheelControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pbWheel);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "NORDENEXHueWheelControl";
            this.Size = new System.Drawing.Size(200, 200);
            ((System.ComponentModel.ISupportInitialize)(this.pbWheel)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
