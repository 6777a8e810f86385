/*
 * Builds a textured height-field mesh from a typed formula and moves the camera. btnOK_Click
 * compiles the text into a delegate of x and y and samples it on a 41 by 41 grid. It joins
 * neighbouring points into quads, each with one normal, and only then clears m_model and adds the
 * new group. A formula that fails to parse therefore leaves the model and the eye untouched. m_eye
 * is set from the three spinners last.
 */
using System;
using System.Windows.Forms;
using DynamicExpresso;
using TELSABEX;

namespace NORDENEX.Forms
{
    /// <summary>
    /// Asks for an equation in x and y and the eye position. OK fills the model with the surface
    /// height = f(x, y) over -10..10 on both axes (the image stretched over it) and moves the eye.
    /// </summary>
    internal class Graph3D : Form
    {
        private System.Windows.Forms.Label lblEquation;
        private System.Windows.Forms.TextBox tbEquation;
        private System.Windows.Forms.Label lblEye;
        private System.Windows.Forms.NumericUpDown nudEyeX;
        private System.Windows.Forms.NumericUpDown nudEyeY;
        private System.Windows.Forms.NumericUpDown nudEyeZ;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        /// <summary>
        /// Half-width of the square sampled on the ground plane, and the number of cells along each
        /// side.
        /// </summary>
        const float Range = 10.0f;
        const int Cells = 40;

        Model m_model;
        Vector3DRef m_eye;

        public Graph3D(DorvoTor.BaseDevice device, Model model, Vector3DRef eye)
        {
            InitializeComponent();
            m_model = model;
            m_eye = eye;
            nudEyeX.Value = (decimal)eye.V.X;
            nudEyeY.Value = (decimal)eye.V.Y;
            nudEyeZ.Value = (decimal)eye.V.Z;
        }

        /// <summary>
        /// The equation, e.g. "cos(x)*sin(y)".
        /// </summary>
        public string Equation
        {
            get { return tbEquation.Text; }
            set { tbEquation.Text = value; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Func<double, double, double> f;
            try
            {
                // Registers these names so the formula can call them without a Math prefix.
                Interpreter interpreter = new Interpreter()
                    .SetFunction("sin", (Func<double, double>)Math.Sin)
                    .SetFunction("cos", (Func<double, double>)Math.Cos)
                    .SetFunction("tan", (Func<double, double>)Math.Tan)
                    .SetFunction("sqrt", (Func<double, double>)Math.Sqrt)
                    .SetFunction("abs", (Func<double, double>)Math.Abs)
                    .SetFunction("exp", (Func<double, double>)Math.Exp)
                    .SetFunction("log", (Func<double, double>)Math.Log)
                    .SetFunction("pow", (Func<double, double, double>)Math.Pow);
                // x and y name the delegate's two parameters, in that order.
                f = interpreter.ParseAsDelegate<Func<double, double, double>>(Equation, "x", "y");
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "The equation could not be read:\n" + ex.Message, NORDENEXApplication.Name, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                // btnOK's DialogResult is OK, so without this reset the dialog would close after
                // the error.
                DialogResult = DialogResult.None;
                return;
            }

            // Grid point (i, j) sits at x = -Range + i*step, z = -Range + j*step with height
            // f(x, z); the image spans the whole grid.
            float step = 2.0f * Range / Cells;
            // With Range 10 and 40 cells, step is 0.5, so i runs 0..40 and x goes from -10 to 10.
            // The formula's y becomes the model's z, and its result the height on the model's y
            // axis.
            Vector3D[,] p = new Vector3D[Cells + 1, Cells + 1];
            for (int i = 0; i <= Cells; i++)
            {
                for (int j = 0; j <= Cells; j++)
                {
                    float x = -Range + i * step;
                    float y = -Range + j * step;
                    p[i, j] = new Vector3D(x, (float)f(x, y), y);
                }
            }

            Model.Group group = new Model.Group("Graph3D");
            for (int i = 0; i < Cells; i++)
            {
                for (int j = 0; j < Cells; j++)
                {
                    // The cross product of the edge toward j+1 with the edge toward i+1 points up.
                    // On a flat surface the edges (0,0,0.5) and (0.5,0,0) give (0,0.25,0), which
                    // normalises to (0,1,0).
                    Vector3D n = Vector3D.CrossProduct(p[i, j + 1] - p[i, j], p[i + 1, j] - p[i, j]);
                    n.Normalize();
                    group.AddQuad(p[i, j], p[i, j + 1], p[i + 1, j + 1], p[i + 1, j], n, n, n, n,
                        TexCoord(i, j), TexCoord(i, j + 1), TexCoord(i + 1, j + 1), TexCoord(i + 1, j),
                        0xFFFFFFFF);
                }
            }

            m_model.Clear();
            m_model.AddGroup(group);
            m_eye.V = new Vector3D((float)nudEyeX.Value, (float)nudEyeY.Value, (float)nudEyeZ.Value);
        }

        static Vector2D TexCoord(int i, int j)
        {
            // Maps grid indices to 0..1, so point (20, 40) samples the image at (0.5, 1).
            return new Vector2D((float)i / Cells, (float)j / Cells);
        }

        private void InitializeComponent()
        {
            this.lblEquation = new System.Windows.Forms.Label();
            this.tbEquation = new System.Windows.Forms.TextBox();
            this.lblEye = new System.Windows.Forms.Label();
            this.nudEyeX = new System.Windows.Forms.NumericUpDown();
            this.nudEyeY = new System.Windows.Forms.NumericUpDown();
            this.nudEyeZ = new System.Windows.Forms.NumericUpDown();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudEyeX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudEyeY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudEyeZ)).BeginInit();
            this.SuspendLayout();
            // 
            // lblEquation
            // 
            this.lblEquation.AutoSize = true;
            this.lblEquation.Location = new System.Drawing.Point(12, 15);
            this.lblEquation.Name = "lblEquation";
            this.lblEquation.Size = new System.Drawing.Size(62, 13);
            this.lblEquation.TabIndex = 0;
            this.lblEquation.Text = "Height f(x, y) =";
            // 
            // tbEquation
            // 
            this.tbEquation.Location = new System.Drawing.Point(100, 12);
            this.tbEquation.Name = "tbEquation";
            this.tbEquation.Size = new System.Drawing.Size(200, 20);
            this.tbEquation.TabIndex = 1;
            // 
            // lblEye
            // 
            this.lblEye.AutoSize = true;
            this.lblEye.Location = new System.Drawing.Point(12, 43);
            this.lblEye.Name = "lblEye";
            this.lblEye.Size = new System.Drawing.Size(80, 13);
            this.lblEye.TabIndex = 2;
            this.lblEye.Text = "Eye (x, y, z):";
            // 
            // nudEyeX
            // 
            this.nudEyeX.DecimalPlaces = 1;
            this.nudEyeX.Location = new System.Drawing.Point(100, 41);
            this.nudEyeX.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.nudEyeX.Minimum = new decimal(new int[] { 1000, 0, 0, -2147483648 });
            this.nudEyeX.Name = "nudEyeX";
            this.nudEyeX.Size = new System.Drawing.Size(64, 20);
            this.nudEyeX.TabIndex = 3;
            // 
            // nudEyeY
            // 
            this.nudEyeY.DecimalPlaces = 1;
            this.nudEyeY.Location = new System.Drawing.Point(168, 41);
            this.nudEyeY.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.nudEyeY.Minimum = new decimal(new int[] { 1000, 0, 0, -2147483648 });
            this.nudEyeY.Name = "nudEyeY";
            this.nudEyeY.Size = new System.Drawing.Size(64, 20);
            this.nudEyeY.TabIndex = 4;
            // 
            // nudEyeZ
            // 
            this.nudEyeZ.DecimalPlaces = 1;
            this.nudEyeZ.Location = new System.Drawing.Point(236, 41);
            this.nudEyeZ.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.nudEyeZ.Minimum = new decimal(new int[] { 1000, 0, 0, -2147483648 });
            this.nudEyeZ.Name = "nudEyeZ";
            this.nudEyeZ.Size = new System.Drawing.Size(64, 20);
            this.nudEyeZ.TabIndex = 5;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(144, 76);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(225, 76);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            // 
            // Graph3D
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(312, 111);
            this.Controls.Add(this.lblEquation);
            this.Controls.Add(this.tbEquation);
            this.Controls.Add(this.lblEye);
            this.Controls.Add(this.nudEyeX);
            this.Controls.Add(this.nudEyeY);
            this.Controls.Add(this.nudEyeZ);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Graph3D";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "3D Graph";
            ((System.ComponentModel.ISupportInitialize)(this.nudEyeX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudEyeY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudEyeZ)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
