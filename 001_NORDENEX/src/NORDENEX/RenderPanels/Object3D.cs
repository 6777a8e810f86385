/*
 * Shows a preview scene with a textured sphere or box above a flat plane, seen by a camera that
 * circles the origin. The constructor registers all three geometries with the render engine by
 * name. A mouse press switches which solid is drawn. Each render call clears colour and depth,
 * then draws the plane and the chosen solid.
 */
using System;
using TELSABEX;
using NORDENEX;
using NORDENEX.Base;

namespace NORDENEX.RenderPanels
{
    class Object3D : NORDENEX.Base.RenderPanel
    {
        string m_objName;

        public Object3D(DorvoTor.BaseDevice device)
        {

            Model.Group sphere = new Model.Group("RPSphere");
            ModelPrimitives.CreateSphere(sphere, 15.0f, 20, 20, ModelPrimitives.TextureMode.Once, new Vector3D(), 0xFFFFFFFF);

            // A geometry that fails to register aborts construction, because rendering later
            // refers to these objects only by name.
            if (device.Device3D.CreateObject("RPSphere", sphere) != DorvoTor.ReturnCode.Success)
            {
                throw new Exception("Could not create sphere geometry in render engine");
            }

            Model.Group box = new Model.Group("RPBox");
            ModelPrimitives.CreateCube(box, 20, 20, 20, new Vector3D(), ModelPrimitives.Facing.Outward, 0xFFFFFFFF);

            if (device.Device3D.CreateObject("RPBox", box) != DorvoTor.ReturnCode.Success)
            {
                throw new Exception("Could not create box geometry in render engine");
            }

            Model.Group plane = new Model.Group("Plane");
            ModelPrimitives.CreateRectangle(plane, 50, 50, ModelPrimitives.Plane.XZ, new Vector3D(0, -20, 0), 0xFFFFFFFF);

            if (device.Device3D.CreateObject("Plane", plane) != DorvoTor.ReturnCode.Success)
            {
                throw new Exception("Could not create plane geometry in render engine");
            }

            m_objName = "RPSphere";
        }

        public override void MouseDown(System.Drawing.RectangleF workingArea, System.Windows.Forms.MouseEventArgs e)
        {
            if (m_objName.Equals("RPSphere"))
            {
                m_objName = "RPBox";
            }
            else
            {
                m_objName = "RPSphere";
            }
        }

        public override void RenderDocument(DorvoTor.BaseDevice device, Document doc, System.Drawing.RectangleF workingArea)
        {
            // Wall-clock milliseconds modulo 7000 give a 0..1 fraction of a seven-second orbit. At
            // 1750 ms into a cycle the fraction is 0.25 and the angle is π/2, so the eye sits at
            // (0, 20, 50), 50 units out from the vertical axis and looking at the origin.
            long curTicks = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
            double curDbl = (curTicks % 7000) / 7000.0;
            // Depth testing is enabled for this scene only and disabled again at the end, so
            // drawing that follows runs without it.
            device.EnableDepthStencil();
            DorvoTor.EffectController eff = device.GetEffectController("MainEffect");
            device.Clear(true, true, false, System.Drawing.Color.Black);
            eff.SetTechnique("Default");
            eff.SetTexture("g_ImgTexture", RenderingSystem.PrimaryTextureName);
            device.Device3D.SetActiveEffect("MainEffect");
            device.Device3D.SetView(new Vector3D((float)(Math.Cos(curDbl * Math.PI * 2.0) * 50.0), 20.0f, (float)(Math.Sin(curDbl * Math.PI * 2.0) * 50.0)), new Vector3D(), Vector3D.UnitPositiveY);

            device.Device3D.RenderObject("Plane");
            device.Device3D.RenderObject(m_objName);

            device.Device3D.SetActiveEffect(null);
            device.DisableDepthStencil();
        }
    }
}
