/*
 * Renders a 3D graph model as a rendering step. Execute can let the user edit the equation, model
 * and camera through a dialog, then registers the model under a fixed name. Render later draws
 * that object with the secondary texture from the stored eye position.
 */
using System.Windows.Forms;
using DorvoTor;
using TELSABEX;
using NORDENEX.Base;
using NORDENEX.Forms;

namespace NORDENEX.RenderingModifiers
{
    class Graph3D : NORDENEX.Base.RenderingModifier
    {
        /// <summary>
        /// Model, eye and equation persist across runs, so the dialog opens with the last values
        /// and a run with no prompt reuses them.
        /// </summary>
        Model m_mdl;
        Vector3DRef m_eye;
        string m_eq;

        public Graph3D()
        {
            m_mdl = new Model();
            m_eye = new Vector3DRef(new Vector3D(20, 20, 0));
            m_eq = "cos(x)*sin(y)";
        }

        public override NORDENEXReturnCode Execute(BaseDevice device, Document doc, Form appForm, ExecuteFlags flags)
        {
            if ((flags & ExecuteFlags.NoPrompt) == 0)
            {
                using (Forms.Graph3D g3D = new Forms.Graph3D(device, m_mdl, m_eye))
                {
                    g3D.Equation = m_eq;
                    // Cancelling returns before the model is registered, and the equation is
                    // copied back only after OK.
                    if (g3D.ShowDialog(appForm) != System.Windows.Forms.DialogResult.OK)
                    {
                        return NORDENEXReturnCode.ActionCanceled;
                    }
                    m_eq = g3D.Equation;
                }
            }

            device.Device3D.CreateReferenceObject("Graph3D", m_mdl);

            return NORDENEXReturnCode.Success;
        }

        public override string GroupTitle
        {
            get { return "Render"; }
        }

        public override void Render(BaseDevice device)
        {
            EffectController effCtrl = device.GetEffectController("MainEffect");
            effCtrl.SetTechnique("Default");
            effCtrl.SetTexture("g_ImgTexture", RenderingSystem.SecondaryTextureName);

            device.Device3D.SetView(m_eye.V, new Vector3D(), Vector3D.UnitPositiveY);
            device.Device3D.SetActiveEffect("MainEffect");
            device.Device3D.RenderObject("Graph3D");
        }

        public override string Title
        {
            get { return "3D Graph..."; }
        }
    }
}
