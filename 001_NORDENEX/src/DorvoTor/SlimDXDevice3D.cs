using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using SlimDX;
using SlimDX.Direct3D9;

namespace DorvoTor
{
    /// <summary>
    /// This class represets a 3D device. It wraps our implementation.
    /// </summary>
    class SlimDXDevice3D : BaseDevice3D, IDisposable
    {
        /// <summary>
        /// Holds either an owned vertex buffer with its triangle count, or a reference to a model
        /// drawn from the model's own arrays. RenderObject picks the path by whether vb is null.
        /// Only the vertex buffer is disposed in FreeAllObjects.
        /// </summary>
        private struct Obj3D
        {
            public TELSABEX.Model mdl;
            public VertexBuffer vb;
            public int primCount;

            public Obj3D(VertexBuffer vertexBuffer, int primitiveCount)
            {
                mdl = null;
                vb = vertexBuffer;
                primCount = primitiveCount;
            }

            public Obj3D(TELSABEX.Model model)
            {
                mdl = model;
                vb = null;
                primCount = 0;
            }
        }


        /// <summary>
        /// Both vertex buffers and model groups are drawn with this format. The layout written by
        /// Vertex.Save and StructSize must agree with it.
        /// </summary>
        private static readonly VertexFormat m_vertexFormat = VertexFormat.Position | VertexFormat.Normal | VertexFormat.Diffuse | VertexFormat.Texture4;   // this is the vertex format we are using for our triangles
        
        private Vector3 m_eye;                          // the eye position.
        private Vector3 m_look;                         // the look position (i.e., position where the camera looks).
        private Vector3 m_up;                           // the up vector of the camera.
        private Matrix m_matWorld;                      // the world matrix for our scene.
        private Dictionary<string, Texture> m_texs;     // the textures dictionary.
        private Dictionary<string, Obj3D> m_objs;       // this is our map of 3D objects.
        private Dictionary<string, SlimDXEffectController> m_efcts; // this is our map of registered effects.

        
        private Device m_dev;                           // the device handle of Direct3D.
        private float m_aspect;                         // the aspect ratio of the device.
        private float m_fovy;                           // the field of view of the device.
        private float m_frontClip;                      // the front clipping plane of the device.
        private float m_backClip;                       // the back clipping plane of the device.
        private SlimDXEffectController m_efct;      // the current effect controller that we are using.  Maybe null if we are not using any.




        /// <summary>
        /// Sets the aspect ratio of this device 3D
        /// </summary>
        public float AspectRatio
        {
            set
            {
                // Used by the next SetupMatrices call and by pick rays, frusta and transformed
                // points.
                m_aspect = value;
            }
            get
            {
                return m_aspect;
            }
        }

        

        

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="device">the device to be wrapped.</param>
        /// <param name="texturesDictionary">the texture dictionary.</param>
        /// <param name="effectsDictionary">the effect dictionary</param>
        public SlimDXDevice3D(Device device, Dictionary<string, Texture> texturesDictionary,
            Dictionary<string, SlimDXEffectController> effectsDictionary)
            : base()
        {
            // The default camera sits at (0, 50, 50) looking at the origin with +y up.
            m_eye = new Vector3(0, 50, 50);
            m_look = new Vector3(0, 0, 0);
            m_up = new Vector3(0, 1, 0);
            m_matWorld = Matrix.Identity;

            m_aspect = 1.0f;
            m_fovy = (float)(Math.PI / 4);
            m_frontClip = 1.0f;
            m_backClip = 5000.0f;

            // The aspect ratio comes from the back buffer and replaces the 1.0 default, for
            // example 800x600 gives about 1.333.
            Surface bkBuff = device.GetBackBuffer(0, 0);
            m_aspect = (float)bkBuff.Description.Width / (float)bkBuff.Description.Height;
            bkBuff.Dispose();

            m_dev = device;
            // The caller's dictionaries are stored by reference, so textures and effects added to
            // them later are visible here.
            m_texs = texturesDictionary;
            m_efcts = effectsDictionary;
            m_efct = null;

            m_objs = new Dictionary<string, Obj3D>();
        }


        ~SlimDXDevice3D()
        {
            Dispose(false);
        }


        /// <summary>
        /// Creates an object from a polygon mesh.
        /// </summary>
        /// <param name="objName">the name we are to give the object we create.</param>
        /// <param name="group">the group we are to use as source to create the 3D object.</param>
        /// <returns>Success if an object is successfully created or a failure code if there
        /// was an error.</returns>
        public ReturnCode CreateObject(string objName, TELSABEX.Model.Group group)
        {
            return ObjectFromVertices(objName, group.Vertices, group.VertexCount);
        }

        /// <summary>
        /// Creates a reference object, i.e., one that references an existing model (not a copy of it).
        /// </summary>
        public void CreateReferenceObject(string objName, TELSABEX.Model mdl)
        {
            // Replaces any object of the same name. The model is referenced, not copied, so later
            // changes to it show up when it is drawn.
            m_objs[objName] = new Obj3D(mdl);
        }


        

        /// <summary>
        /// Disposes all unmanaged memory.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        
        /// <summary>
        ///  Overloaded Dispose. Protected, So that it is called only by inherited classes.
        /// </summary>
        /// <param name="disposing">Determines when to dispose the managed resources</param>
        protected virtual void Dispose(bool disposing)
        {
            // During finalization the vertex buffers may already have been finalized, so managed
            // resources are only released on the disposing path, and only once.
            if (disposing && m_objs != null)
            {
                FreeAllObjects();
                m_efct = null;
            }
        }


        /// <summary>
        /// Draws a line from point pt1 to point pt2 using the specified color.
        /// </summary>
        /// <param name="pt1">the first point.</param>
        /// <param name="pt2">the second point.</param>
        /// <param name="color">the color for both points.</param>
        public void DrawLine(TELSABEX.Vector3D pt1, TELSABEX.Vector3D pt2, uint color)
        {
            PCVertex[] verts = new PCVertex[2];
            verts[0].X = pt1.X;
            verts[0].Y = pt1.Y;
            verts[0].Z = pt1.Z;
            verts[0].Color = color;

            verts[1].X = pt2.X;
            verts[1].Y = pt2.Y;
            verts[1].Z = pt2.Z;
            verts[1].Color = color;

            SetupMatrices();
            // Clears any texture left bound so the line shows only its vertex color.
            m_dev.SetTexture(0, null);
            m_dev.VertexFormat = VertexFormat.Position | VertexFormat.Diffuse;

            if (m_efct == null)
            {
                // With no effect, shaders are cleared so the fixed-function pipeline draws. A
                // previous effect pass may have left its shaders bound.
                m_dev.PixelShader = null;
                m_dev.VertexShader = null;
            }
            else
            {
                // DoNotSaveState means the effect does not save or restore device state. Render
                // states set by the pass stay on the device after End.
                m_efct.Effect.Begin(FX.DoNotSaveState);
                m_efct.Effect.BeginPass(0);
            }

            m_dev.DrawUserPrimitives(PrimitiveType.LineList, 1, verts);

            if (m_efct != null)
            {
                m_efct.Effect.EndPass();
                m_efct.Effect.End();
            }
        }

        /// <summary>
        /// Draws a point at the specified point and color.
        /// </summary>
        /// <param name="point">the point to draw.</param>
        /// <param name="color">the color of the point.</param>
        public void DrawPoint(TELSABEX.Vector3D point, uint color)
        {
            PCVertex[] verts = new PCVertex[1];
            verts[0].Position = point;
            verts[0].Color = color;

            SetupMatrices();
            m_dev.VertexFormat = VertexFormat.Position | VertexFormat.Diffuse;

            if (m_efct == null)
            {
                m_dev.PixelShader = null;
                m_dev.VertexShader = null;
            }
            else
            {
                m_efct.Effect.Begin(FX.DoNotSaveState);
                m_efct.Effect.BeginPass(0);
            }

            m_dev.DrawUserPrimitives(PrimitiveType.PointList, 1, verts);

            if (m_efct != null)
            {
                m_efct.Effect.EndPass();
                m_efct.Effect.End();
            }
        }

        /// <summary>
        /// Draws a parallelogram as a textured quad using the specified rectangle as source 
        /// coordinates.
        /// </summary>
        /// <param name="rectangle">the rectangle holding the quad coordinates.
        /// The rectangle is taken in ‘local space’, so the origin corresponds to
        /// where the quad will be rendered. The rectangle is automatically transformed
        /// by the world transformation matrix set on this device.</param>
        /// <param name="texName">the name of the texture we are to use.  The texture must have been 
        /// previously loaded with the correct call.</param>
        public void DrawRectangle(TELSABEX.Rectangle3D rectangle, string texName)
        {
            Texture tex = null;
            if (m_texs.ContainsKey(texName))
            {
                tex = m_texs[texName];
            }
            m_dev.SetTexture(0, tex);

            TELSABEX.Vector3D[] pts = new TELSABEX.Vector3D[4];
            rectangle.GetCornerPoints(pts, 0);
            
            PT1Vertex[] verts = new PT1Vertex[4];
            // The corners go round the rectangle, so the last two swap places in the strip: its
            // triangles are corners (0,1,3) and (1,3,2). Texture coordinates follow the corners.
            verts[0].Position = pts[0];
            verts[0].Tu = 0; verts[0].Tv = 0; 

            verts[1].Position = pts[1];
            verts[1].Tu = 1; verts[1].Tv = 0; 

            verts[2].Position = pts[3];
            verts[2].Tu = 0; verts[2].Tv = 1;

            verts[3].Position = pts[2];
            verts[3].Tu = 1; verts[3].Tv = 1;

            
            SetupMatrices();
            m_dev.VertexFormat = VertexFormat.Position | VertexFormat.Texture1;

            if (m_efct == null)
            {
                m_dev.PixelShader = null;
                m_dev.VertexShader = null;
            }
            else
            {
                m_efct.Effect.Begin(FX.DoNotSaveState);
                m_efct.Effect.BeginPass(0);
            }

            m_dev.DrawUserPrimitives(PrimitiveType.TriangleStrip, 2, verts);

            if (m_efct != null)
            {
                m_efct.Effect.EndPass();
                m_efct.Effect.End();
            }
        }

        /// <summary>
        /// Draws a textured sprite that is always normal to the camera and centered at the specified point.
        /// </summary>
        /// <param name="center">this is the center from where the sprite will be drawn.</param>
        /// <param name="width">the width of the sprite.</param>
        /// <param name="height">the height of the sprite.</param>
        /// <param name="texName">the name of the texture to use.  The texture must have been 
        /// previously created with the correct call.</param>
        public void DrawSprite(TELSABEX.Vector3D center, float width, float height, string texName)
        {
            DrawSprite(center, width, height, texName, 0xffffffff);
        }

        /// <summary>
        /// Draws a textured or non-textured sprite that is always normal to the camera and 
        /// centered at the specified point.
        /// </summary>
        /// <param name="center">this is the center from where the sprite will be drawn.</param>
        /// <param name="width">the width of the sprite.</param>
        /// <param name="height">the height of the sprite.</param>
        /// <param name="texName">the name of the texture to use.  The texture must have been  
        /// previously created with the correct call.</param>
        /// <param name="color">this is the color that will be used if there is no texture. If there is.
        /// a texture this value will be ignored.</param>
        public void DrawSprite(TELSABEX.Vector3D center, float width, float height, string texName, uint color)
        {
            if (m_efct == null)
            {
                m_dev.VertexShader = null;
                m_dev.PixelShader = null;
            }
            
            SetupMatrices();
            int i;
            

            TELSABEX.Vector3D eye = new TELSABEX.Vector3D(m_eye.X, m_eye.Y, m_eye.Z);
            TELSABEX.Vector3D lookAt = new TELSABEX.Vector3D(m_look.X, m_look.Y, m_look.Z);


            // w points from the sprite to the eye. h is perpendicular to both w and the view
            // direction, so it lies in the sprite plane. If center lies on the line through eye
            // and look, the two vectors are parallel and h has zero length.
            TELSABEX.Vector3D w = eye - center;
            TELSABEX.Vector3D h = TELSABEX.Vector3D.CrossProduct((eye - lookAt), w);
            h.Normalize();
            h *= width / 2.0f;

            TELSABEX.Vector3D v = TELSABEX.Vector3D.CrossProduct(w, h);
            v.Normalize();
            v *= height / 2.0f;

            TELSABEX.Rectangle3D rectangle = new TELSABEX.Rectangle3D(center, h, v);

            TELSABEX.Vector3D[] pts = new TELSABEX.Vector3D[4];
            rectangle.GetCornerPoints(pts, 0);
            // Puts the first three corners in the order (1, 2, 0, 3) so the strip forms two
            // triangles covering the quad. The texture coordinates below are assigned to this
            // order, so changing one means changing the other.
            TELSABEX.Vector3D tmp = pts[0];
            pts[0] = pts[1];
            pts[1] = pts[2];
            pts[2] = tmp;

            
            PCT1Vertex[] verts = new PCT1Vertex[4];
            for (i = 0; i < 4; i++)
            {
                verts[i].X = pts[i].X;
                verts[i].Y = pts[i].Y;
                verts[i].Z = pts[i].Z;
                verts[i].Color = color;
            }

            verts[0].Tu = 1; verts[0].Tv = 0;
            verts[1].Tu = 1; verts[1].Tv = 1; 
            verts[2].Tu = 0; verts[2].Tv = 0; 
            verts[3].Tu = 0; verts[3].Tv = 1;

            if (m_texs.ContainsKey(texName))
            {
                m_dev.SetTexture(0, m_texs[texName]);
            }
            else
            {
                m_dev.SetTexture(0, null);
            }

            // determine the cull state.  We are to turn off culling.
            Cull cull = (Cull)m_dev.GetRenderState(RenderState.CullMode);
            m_dev.SetRenderState(RenderState.CullMode, Cull.None);
            m_dev.VertexFormat = VertexFormat.Position | VertexFormat.Texture1 | VertexFormat.Diffuse;

            if (m_efct != null)
            {
                m_efct.Effect.Begin(FX.DoNotSaveState);
                m_efct.Effect.BeginPass(0);
            }

            m_dev.DrawUserPrimitives(PrimitiveType.TriangleStrip, 2, verts);

            if (m_efct != null)
            {
                m_efct.Effect.EndPass();
                m_efct.Effect.End();
            }

            // restore the cull state.
            m_dev.SetRenderState(RenderState.CullMode, cull);
        }

        /// <summary>
        /// Frees all unmanaged code.
        /// </summary>
        public void FreeAllObjects()
        {
            // Only owned vertex buffers are disposed. Referenced models belong to the caller.
            foreach (KeyValuePair<string, Obj3D> o in m_objs)
            {
                if (o.Value.vb != null)
                {
                    o.Value.vb.Dispose();
                }
            }
            
            m_objs.Clear();
            // Leaves the object, effect and texture maps null, so this is meant as the end of the
            // device's life.
            m_objs = null;

            m_efct = null;
            m_efcts = null;
            m_texs = null;
        }

        
        /// <summary>
        /// Creates a ray from the eye through the specified screen coordinates.
        /// </summary>
        /// <param name="fx">This is a value that ranges from 0 to 1.  Zero represents 
        /// the left-most part of the screen, one represents the right-most part of the 
        /// screen.</param>
        /// <param name="fy">This is a value that ranges from 0 to 1.  Zero represents the 
        /// top-most part of the screen, one represents the bottom-most part of the screen.</param>
        /// <returns>a 3D ray.</returns>
        public TELSABEX.Ray3D GetMouseRay(float fx, float fy)
        {
            TELSABEX.Vector3D rayOrigin, rayDir;

            Matrix projection = Matrix.PerspectiveFovLH(m_fovy, m_aspect, m_frontClip, m_backClip);

            // Compute the vector of the pick ray in screen space
            Vector3 v;
            // Maps fx from 0..1 to -1..1 and divides by the x scale of the projection, giving the
            // view-space direction at depth 1. With fovy = PI/4 and aspect 1, M11 = cot(PI/8),
            // about 2.414, so fx = 1 gives v.X of about 0.414, which is tan(PI/8).
            v.X = (((2.0f * fx) - 1) / projection.M11);
            // Negated because screen y grows downward while view-space y grows upward.
            v.Y = -(((2.0f * fy) - 1) / projection.M22);
            v.Z = 1.0f;

            Matrix view = Matrix.LookAtLH(m_eye, m_look, m_up);
            // The inverted view matrix maps view space back to world space. Its upper 3x3 rotates
            // the direction (row-vector convention), and its fourth row is the eye position. The
            // resulting direction is not normalized.
            view.Invert();
            rayDir.X = v.X*view.M11 + v.Y*view.M21 + v.Z*view.M31;
            rayDir.Y = v.X*view.M12 + v.Y*view.M22 + v.Z*view.M32;
            rayDir.Z = v.X*view.M13 + v.Y*view.M23 + v.Z*view.M33;
            
            rayOrigin.X = view.M41;
            rayOrigin.Y = view.M42;
            rayOrigin.Z = view.M43;

            return new TELSABEX.Ray3D(rayOrigin, rayDir);
        }

        /// <summary>
        /// Returns a partial frustum based on the specified percentage.
        /// </summary>
        /// <param name="PercentRect">this is a rectangle holding percentages from 0 to 1 and not
        /// actual width-height coordinates.</param>
        public TELSABEX.Frustum GetPartialFrustum(RectangleF PercentRect)
        {
            SetupMatrices();
            Matrix proj = m_dev.GetTransform(TransformState.Projection);
            Matrix view = m_dev.GetTransform(TransformState.View);

            // The device view and projection just written by SetupMatrices. The world matrix is
            // left out, so the frustum is in world space, not object space.
            Matrix invVPM = view * proj;
            invVPM.Invert();

            // Percentages become normalized device coordinates, for example a Left of 0.25 becomes
            // -0.5. Top and Bottom are flipped because screen y grows downward.
            float left = PercentRect.Left * 2.0f - 1.0f;
            float right = PercentRect.Right * 2.0f - 1.0f;
            float top = PercentRect.Top * -2.0f + 1.0f;
            float bottom = PercentRect.Bottom * -2.0f + 1.0f;


            SlimDX.Vector3[] pts = new SlimDX.Vector3[8];
            // Points 0-3 lie on the near plane (z = 0) and points 4-7 on the far plane (z = 1),
            // matching the Direct3D depth range. TELSABEX.Frustum receives them in this order.
            pts[0] = new SlimDX.Vector3(left, bottom, 0);
            pts[1] = new SlimDX.Vector3(right, bottom, 0);
            pts[2] = new SlimDX.Vector3(left, top, 0);
            pts[3] = new SlimDX.Vector3(right, top, 0);

            pts[4] = new SlimDX.Vector3(left, bottom, 1);
            pts[5] = new SlimDX.Vector3(right, bottom, 1);
            pts[6] = new SlimDX.Vector3(left, top, 1);
            pts[7] = new SlimDX.Vector3(right, top, 1);

            TELSABEX.Vector3D[] pts2 = new TELSABEX.Vector3D[8];
            for (int i = 0; i < 8; i++)
            {
                // TransformCoordinate divides by w, so these are real world positions on the near
                // and far planes.
                pts[i] = SlimDX.Vector3.TransformCoordinate(pts[i], invVPM);
                pts2[i] = new TELSABEX.Vector3D(pts[i].X, pts[i].Y, pts[i].Z);
            }
            return new TELSABEX.Frustum(pts2);
        }

        /// <summary>
        /// Gets the view-projection matrix of this device.
        /// </summary>
        /// <param name="outMatrix">the outputted matrix.</param>
        public void GetVPMatrix(float[] outMatrix)
        {
            // Computed from the camera fields, not read from the device, so it is valid before any
            // draw. The world matrix is not included.
            Matrix m = Matrix.LookAtLH(m_eye, m_look, m_up) *
             Matrix.PerspectiveFovLH(m_fovy, m_aspect, m_frontClip, m_backClip);

            MatrixToFloats(m, outMatrix);
        }

        /// <summary>
        /// Gets the world matrix for this device
        /// </summary>
        /// <param name="outMatrix">the outputted matrix.</param>
        public void GetWorldMatrix(float[] outMatrix)
        {
            MatrixToFloats(m_matWorld, outMatrix);
        }
        
        /// <summary>
        /// Writes row-major: f[4*(r-1)+(c-1)] = Mrc, so the translation lands in f[12..14]. f must
        /// hold at least 16 elements.
        /// </summary>
        private void MatrixToFloats(Matrix m, float[] f)
        {
            f[0] = m.M11;
            f[1] = m.M12;
            f[2] = m.M13;
            f[3] = m.M14;
            f[4] = m.M21;
            f[5] = m.M22;
            f[6] = m.M23;
            f[7] = m.M24;
            f[8] = m.M31;
            f[9] = m.M32;
            f[10] = m.M33;
            f[11] = m.M34;
            f[12] = m.M41;
            f[13] = m.M42;
            f[14] = m.M43;
            f[15] = m.M44;
        }

        /// <summary>
        /// Returns true if the specified object exists in the device and false 
        /// if it does not.
        /// </summary>
        /// <param name="objName">The name of the object we are to check against.</param>
        /// <returns>true if the object exists, false if it does not.</returns>
        public bool ObjectExists(string objName)
        {
            return m_objs.ContainsKey(objName);
        }
        

        /// <summary>
        /// Helper function. Creates a vertex buffer from a set of vertices.
        /// </summary>
        /// <param name="objName">the name of the object to create.</param>
        /// <param name="verts">the vertices to use.</param>
        /// <param name="count">the number of vertices in verts.</param>
        private ReturnCode ObjectFromVertices(string objName, TELSABEX.Model.Vertex[] verts, int count)
        {
            // Pool.Managed keeps a system-memory copy, so the buffer survives a device reset. The
            // size is count * StructSize bytes.
            VertexBuffer vb = new VertexBuffer(m_dev, count * TELSABEX.Model.Vertex.StructSize,
                Usage.WriteOnly, m_vertexFormat, Pool.Managed);
            
            // Offset and size of 0 lock the whole buffer.
            DataStream ds = vb.Lock(0, 0, LockFlags.None);
            BinaryWriter bw = new BinaryWriter(ds);
            for (int i = 0; i < count; i++)
            {
                verts[i].Save(bw);
            }
            vb.Unlock();
            // Three vertices per triangle in a triangle list. Any remainder vertices are not
            // counted.
            Obj3D obj = new Obj3D(vb, count / 3);
            // An existing entry with the same name is replaced, and its vertex buffer released.
            Obj3D old;
            if (m_objs.TryGetValue(objName, out old) && old.vb != null)
            {
                old.vb.Dispose();
            }
            m_objs[objName] = obj;
            

            return ReturnCode.Success;
        }


        /// <summary>
        /// Renders the edges of the box.
        /// </summary>
        /// <param name="box">the box whose edges we are to render.</param>
        /// <param name="lineColor">the colors we are to use for the edges.</param>
        public void RenderBoxFrame(TELSABEX.Box3D box, uint lineColor)
        {
            // Corners 0-3 and 4-7 are treated as opposite faces joined by edges i to i+4. This
            // relies on the corner order of Box3D.GetCornerPoints. Each edge is a separate draw
            // with its own effect pass.
            TELSABEX.Vector3D[] pts = new TELSABEX.Vector3D[8];
            box.GetCornerPoints(pts);
            DrawLine(pts[0], pts[1], lineColor);
            DrawLine(pts[1], pts[2], lineColor);
            DrawLine(pts[2], pts[3], lineColor);
            DrawLine(pts[3], pts[0], lineColor);

            DrawLine(pts[4], pts[5], lineColor);
            DrawLine(pts[5], pts[6], lineColor);
            DrawLine(pts[6], pts[7], lineColor);
            DrawLine(pts[7], pts[4], lineColor);

            DrawLine(pts[0], pts[4], lineColor);
            DrawLine(pts[1], pts[5], lineColor);
            DrawLine(pts[2], pts[6], lineColor);
            DrawLine(pts[3], pts[7], lineColor);            
        }

        /// <summary>
        /// Renders an object with the specified name.
        /// </summary>
        /// <param name="objName">the name of the object we are to render. This object
        /// must already exists the device.</param>
        /// <returns>Success if the object is rendered or a failure code if there was
        /// an error.</returns>
        public ReturnCode RenderObject(string objName)
        {
            if (!m_objs.ContainsKey(objName))
            {
                return ReturnCode.NameNotFound;
            }

            SetupMatrices();
            if (m_efct == null)
            {                
                m_dev.VertexShader = null;
                m_dev.PixelShader = null;
            }

            Obj3D obj = m_objs[objName];            
            if (obj.vb != null)
            {
                VertexBuffer vb = obj.vb;
                m_dev.VertexFormat = vb.Description.FVF;
                // The stride is the buffer size divided by the vertex count the object was built
                // from. For 36 vertices of StructSize S, the buffer is 36*S, primCount is 12 and
                // the stride is 36*S/36 = S. It equals the vertex size only when that count was a
                // multiple of three and at least three.
                m_dev.SetStreamSource(0, obj.vb, 0, vb.Description.SizeInBytes / (obj.primCount * 3));

                if (m_efct != null)
                {
                    m_efct.Effect.Begin(FX.DoNotSaveState);
                    m_efct.Effect.BeginPass(0);
                }

                m_dev.DrawPrimitives(PrimitiveType.TriangleList, 0, obj.primCount);

                if (m_efct != null)
                {
                    m_efct.Effect.EndPass();
                    m_efct.Effect.End();
                }
            }
            else
            {
                m_dev.VertexFormat = m_vertexFormat;

                if (m_efct != null)
                {
                    m_efct.Effect.Begin(FX.DoNotSaveState);
                    m_efct.Effect.BeginPass(0);
                }

                foreach (TELSABEX.Model.Group grp in obj.mdl.Groups)
                {
                    // A group with no texture name keeps whatever texture is currently bound. A
                    // named texture must already be in the texture dictionary, or the indexer
                    // throws KeyNotFoundException.
                    if (!String.IsNullOrEmpty(grp.TexName[0]))
                    {
                        m_dev.SetTexture(0, m_texs[grp.TexName[0]]);
                    }
                    m_dev.DrawUserPrimitives(PrimitiveType.TriangleList, grp.VertexCount / 3, grp.Vertices);
                }

                if (m_efct != null)
                {
                    m_efct.Effect.EndPass();
                    m_efct.Effect.End();
                }
            }

            return ReturnCode.Success;
        }

        /// <summary>
        /// Renders a subset of the specified object.
        /// </summary>
        /// <param name="objName">the name of the object under consideration.</param>
        /// <param name="groupName">the group name in the object to render.</param>
        /// <returns>Success if the object was rendered or a failure code if there was an error.</returns>
        public ReturnCode RenderSubset(string objName, string groupName)
        {
            if (!m_objs.ContainsKey(objName))
            {
                return ReturnCode.NameNotFound;
            }
            Obj3D obj = m_objs[objName];
            if (m_efct == null)
            {
                m_dev.VertexShader = null;
                m_dev.PixelShader = null;
            }

            // Only reference objects have named groups. Vertex-buffer objects return
            // InvalidObjectType here.
            if (obj.mdl == null)
            {
                return ReturnCode.InvalidObjectType;
            }

            SetupMatrices();
            m_dev.VertexFormat = m_vertexFormat;

            if (m_efct != null)
            {
                m_efct.Effect.Begin(FX.DoNotSaveState);
                m_efct.Effect.BeginPass(0);
            }

            foreach (TELSABEX.Model.Group grp in obj.mdl.Groups)
            {
                // Every group with a matching name is drawn. If no group matches, nothing is drawn
                // and Success is still returned.
                if (grp.Name.Equals(groupName))
                {
                    m_dev.DrawUserPrimitives(PrimitiveType.TriangleList, grp.VertexCount / 3, grp.Vertices);
                }
            }
            
            if (m_efct != null)
            {
                m_efct.Effect.EndPass();
                m_efct.Effect.End();
            }

            return ReturnCode.Success;
        }
        
        /// <summary>
        /// Sets the device to use a specific effect.
        /// </summary>
        /// <param name="efctName">the name of the effect to use. Effect must have been
        /// previously registered.  If the name of the effect is null or 0 the current
        /// rendering system will cease to use any effect.</param>
        /// <returns>Success, if the device uses the current configured effect or a failure
        /// code if there's an error.</returns>
        public ReturnCode SetActiveEffect(string efctName)
        {
            // A null or empty name clears the effect, and later draws use the fixed-function
            // pipeline.
            if (String.IsNullOrEmpty(efctName))
            {
                m_efct = null;
                return ReturnCode.Success;
            }

            // An unknown name returns NameNotFound and leaves the current effect unchanged.
            if (!m_efcts.ContainsKey(efctName))
            {
                return ReturnCode.NameNotFound;
            }

            m_efct = m_efcts[efctName];           

            return ReturnCode.Success;
        }

        /// <summary>
        /// Rebuilds all three transforms from the camera fields on every call, so changes to the
        /// view, world matrix or aspect take effect at the next draw.
        /// </summary>
        private void SetupMatrices()
        {
            Matrix view = Matrix.LookAtLH(m_eye, m_look, m_up);
            m_dev.SetTransform(TransformState.View, view);

            Matrix world = m_matWorld;
            m_dev.SetTransform(TransformState.World, world);

            Matrix proj = Matrix.PerspectiveFovLH(m_fovy, m_aspect, m_frontClip, m_backClip);
            m_dev.SetTransform(TransformState.Projection, proj);

            // World * view * proj uses the row-vector convention. Each draw calls this before
            // BeginPass, so the value set here is applied when the pass starts. An empty variable
            // name skips the upload.
            if (m_efct != null && !String.IsNullOrEmpty(m_efct.WorldViewProjectionVarName))
            {
                Matrix wvp = world * view * proj;
                m_efct.Effect.SetValue(m_efct.WorldViewProjectionVarName, wvp);
            }
        }

        /// <summary>
        /// Sets the view of this device.  This sets the view transform all at 
        /// once.
        /// </summary>
        /// <param name="eye">the eye position.</param>
        /// <param name="lookAt">the look at position, i.e., where the camera is supposed
        /// to point.</param>
        /// <param name="up">the up vector.</param>
        public void SetView(TELSABEX.Vector3D eye, TELSABEX.Vector3D lookAt, TELSABEX.Vector3D up)
        {
            m_eye = new Vector3(eye.X, eye.Y, eye.Z);
            m_look = new Vector3(lookAt.X, lookAt.Y, lookAt.Z);
            m_up = new Vector3(up.X, up.Y, up.Z);
        }

        /// <summary>
        /// Sets the world matrix of this device.
        /// </summary>
        /// <param name="matrix">the matrix representing the 
        /// world matrix.</param>
        public void SetWorldMatrix(TELSABEX.Matrix4x4 matrix)
        {
            m_matWorld.M11 = matrix.M11;
            m_matWorld.M12 = matrix.M12;
            m_matWorld.M13 = matrix.M13;
            m_matWorld.M14 = matrix.M14;
            m_matWorld.M21 = matrix.M21;
            m_matWorld.M22 = matrix.M22;
            m_matWorld.M23 = matrix.M23;
            m_matWorld.M24 = matrix.M24;
            m_matWorld.M31 = matrix.M31;
            m_matWorld.M32 = matrix.M32;
            m_matWorld.M33 = matrix.M33;
            m_matWorld.M34 = matrix.M34;
            m_matWorld.M41 = matrix.M41;
            m_matWorld.M42 = matrix.M42;
            m_matWorld.M43 = matrix.M43;
            m_matWorld.M44 = matrix.M44;
        }

        /// <summary>
        /// Sets the world matrix of this device.
        /// </summary>
        /// <param name="matrix">an array of 16 real numbers. These numbers must be place
        /// in column major order.</param>
        public void SetWorldMatrix(float[] matrix)
        {
            // Copies in the same element order that MatrixToFloats writes, so the output of
            // GetWorldMatrix can be passed back here unchanged.
            m_matWorld.M11 = matrix[0];
            m_matWorld.M12 = matrix[1];
            m_matWorld.M13 = matrix[2];
            m_matWorld.M14 = matrix[3];
            m_matWorld.M21 = matrix[4];
            m_matWorld.M22 = matrix[5];
            m_matWorld.M23 = matrix[6];
            m_matWorld.M24 = matrix[7];
            m_matWorld.M31 = matrix[8];
            m_matWorld.M32 = matrix[9];
            m_matWorld.M33 = matrix[10];
            m_matWorld.M34 = matrix[11];
            m_matWorld.M41 = matrix[12];
            m_matWorld.M42 = matrix[13];
            m_matWorld.M43 = matrix[14];
            m_matWorld.M44 = matrix[15];
        }


        /// <summary>
        /// Sets the world matrix to identity.
        /// </summary>
        public void SetWorldMatrixToIdentity()
        {
            m_matWorld = Matrix.Identity;
        }
        
        /// <summary>
        /// Transforms a point using the current world*view*projection matrix.  The point returned
        /// is always normalized i.e., divided by w-homogeneous coordinate.
        /// </summary>
        /// <param name="point">the point to transform.</param>
        /// <returns>the transformed point.</returns>
        public TELSABEX.Vector3D TransformPoint(TELSABEX.Vector3D point)
        {
            // For the default camera and an identity world, the look point maps to x = y = 0. Its
            // z is about 5000/4999 * (1 - 1/70.71), roughly 0.986, because depth is hyperbolic
            // between the clip planes.
            Matrix wvp = m_matWorld * Matrix.LookAtLH(m_eye, m_look, m_up) *
             Matrix.PerspectiveFovLH(m_fovy, m_aspect, m_frontClip, m_backClip);
            
            Vector3 retPt = Vector3.TransformCoordinate(new Vector3(point.X, point.Y, point.Z), wvp);

            return new TELSABEX.Vector3D(retPt.X, retPt.Y, retPt.Z);
        }

        /// <summary>
        /// Returns the world-view-projection matrix.
        /// </summary>
        public TELSABEX.Matrix4x4 WVPMatrix
        {
            get
            {
                Matrix wvp = m_matWorld * Matrix.LookAtLH(m_eye, m_look, m_up) *
                 Matrix.PerspectiveFovLH(m_fovy, m_aspect, m_frontClip, m_backClip);

                TELSABEX.Matrix4x4 mtrx = new TELSABEX.Matrix4x4();
                mtrx.M11 = wvp.M11;
                mtrx.M12 = wvp.M12;
                mtrx.M13 = wvp.M13;
                mtrx.M14 = wvp.M14;
                mtrx.M21 = wvp.M21;
                mtrx.M22 = wvp.M22;
                mtrx.M23 = wvp.M23;
                mtrx.M24 = wvp.M24;
                mtrx.M31 = wvp.M31;
                mtrx.M32 = wvp.M32;
                mtrx.M33 = wvp.M33;
                mtrx.M34 = wvp.M34;
                mtrx.M41 = wvp.M41;
                mtrx.M42 = wvp.M42;
                mtrx.M43 = wvp.M43;
                mtrx.M44 = wvp.M44;

                return mtrx;
            }
        }
    }
}
