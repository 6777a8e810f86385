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
    internal partial class Graph3D : Form
    {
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
                Interpreter interpreter = new Interpreter()
                    .SetFunction("sin", (Func<double, double>)Math.Sin)
                    .SetFunction("cos", (Func<double, double>)Math.Cos)
                    .SetFunction("tan", (Func<double, double>)Math.Tan)
                    .SetFunction("sqrt", (Func<double, double>)Math.Sqrt)
                    .SetFunction("abs", (Func<double, double>)Math.Abs)
                    .SetFunction("exp", (Func<double, double>)Math.Exp)
                    .SetFunction("log", (Func<double, double>)Math.Log)
                    .SetFunction("pow", (Func<double, double, double>)Math.Pow);
                f = interpreter.ParseAsDelegate<Func<double, double, double>>(Equation, "x", "y");
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "The equation could not be read:\n" + ex.Message, NORDENEXApplication.Name, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                DialogResult = DialogResult.None;
                return;
            }

            // Grid point (i, j) sits at x = -Range + i*step, z = -Range + j*step with height
            // f(x, z); the image spans the whole grid.
            float step = 2.0f * Range / Cells;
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
            return new Vector2D((float)i / Cells, (float)j / Cells);
        }
    }
}
