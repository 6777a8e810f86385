/*
 * Defines the 2D drawing contract over the current render target. Subclasses implement the
 * primitives: lines, triangles, quads, textured rectangles, meshes and the active effect. The
 * concrete helpers here are built only from those primitives. FrameCircle, FrameQuad and
 * FrameRectangle reduce every shape to DrawLine calls, and the Quad overload of DrawQuad unpacks
 * its corners into the float overload. System.Drawing colours are turned into the packed uint form
 * with ToArgb, and no state is kept beyond the segment count constant.
 */
using System;
using System.Drawing;
using TELSABEX;

namespace DorvoTor
{
    /// <summary>
    /// Abstract 2D drawing on the current render target, in its pixel coordinates. Outlines are
    /// drawn here with the lines and quads of the implementation.
    /// </summary>
    abstract class BaseDevice2D
    {
        /// <summary>
        /// Line segments used for FrameCircle.
        /// </summary>
        private const int m_circleSegments = 32;

        public abstract string ActiveEffectName { get; }
        public abstract ReturnCode CreateMesh(string meshName, PT1Vertex[] vertices);
        public abstract ReturnCode DrawLine(float X1, float Y1, float X2, float Y2, uint color);
        public abstract ReturnCode DrawQuad(string texName, PointF p1, PointF p2, PointF p3, PointF p4, uint clr);
        public abstract ReturnCode DrawQuad(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4, uint clr1, uint clr2, uint clr3, uint clr4);
        public abstract ReturnCode DrawQuad(string texName, float X1, float Y1, float X2, float Y2, float X3, float Y3, float X4, float Y4, uint clr, float[] TexCoords);
        public abstract ReturnCode DrawRectangle(string texName, Rectangle rect, uint clr, float[] texCoords1, float[] texCoords2);
        public abstract ReturnCode DrawTexture(string texName, float x, float y, float zoom);
        public abstract ReturnCode DrawTexture(string texName, Rectangle2D rect);
        public abstract ReturnCode DrawTexture(string texName, Rectangle2D rect, float[] texCoords);
        public abstract ReturnCode DrawTextureStretched(string texName, uint color);
        public abstract ReturnCode DrawTexturePDPAR(string texName, PointF pt, float dimension, uint color);
        public abstract ReturnCode DrawTransformedLine(Vector3D p1, Vector3D p2, float size, uint clr);
        public abstract void FillRectangle(Rectangle2D rect, Color color);
        public abstract void FillRectangle(RectangleF rect, Color color);
        public abstract ReturnCode FillTriangle(float X1, float Y1, float X2, float Y2, float X3, float Y3, uint clr);
        public abstract ReturnCode RenderMesh(string meshName);
        /// <summary>
        /// A null or unknown name clears the active effect.
        /// </summary>
        public abstract ReturnCode SetActiveEffect(string effectName);

        /// <summary>
        /// Draws the quad P1..P4; texCoords holds u, v for each corner in the same order.
        /// </summary>
        public ReturnCode DrawQuad(string texName, Quad quad, uint clr, float[] texCoords)
        {
            // Corners are passed in P1..P4 order and texCoords is forwarded unchanged, so its u, v
            // pairs must follow that same corner order.
            return DrawQuad(texName, quad.P1.X, quad.P1.Y, quad.P2.X, quad.P2.Y,
                quad.P3.X, quad.P3.Y, quad.P4.X, quad.P4.Y, clr, texCoords);
        }

        public void DrawLine(Vector2D p1, Vector2D p2, Color color)
        {
            // ToArgb packs the colour as 0xAARRGGBB, and the unchecked uint cast keeps the bit
            // pattern of the signed value, so a colour with alpha above 127 is not altered.
            DrawLine(p1.X, p1.Y, p2.X, p2.Y, (uint)color.ToArgb());
        }

        public void FrameCircle(float x, float y, float radius, Color color)
        {
            uint clr = (uint)color.ToArgb();
            // The outline starts at angle 0, the point one radius to the right of the centre, and
            // each step draws a chord from the previous point to the next.
            float px = x + radius, py = y;
            for (int i = 1; i <= m_circleSegments; i++)
            {
                // Step i lies at 2πi/32, so points are 11.25 degrees apart. Because i runs up to
                // 32, the last angle is 2π, which lands back on the start point and closes the
                // outline. With radius 10 at (0, 0), the first chord runs from (10, 0) to about
                // (9.81, 1.95).
                double angle = 2 * Math.PI * i / m_circleSegments;
                float nx = x + radius * (float)Math.Cos(angle);
                float ny = y + radius * (float)Math.Sin(angle);
                DrawLine(px, py, nx, ny, clr);
                px = nx;
                py = ny;
            }
        }

        public void FrameQuad(Quad quad, Color color)
        {
            // Edges run P1-P2-P3-P4 and back to P1, so the corners must be given in order around
            // the shape; a crossed order draws a bow-tie.
            DrawLine(quad.P1, quad.P2, color);
            DrawLine(quad.P2, quad.P3, color);
            DrawLine(quad.P3, quad.P4, color);
            DrawLine(quad.P4, quad.P1, color);
        }

        public void FrameRectangle(RectangleF rect, Color color)
        {
            uint clr = (uint)color.ToArgb();
            // Right and Bottom are X + Width and Y + Height, so a rectangle at (0, 0) with width
            // 10 draws its right edge at x = 10.
            DrawLine(rect.Left, rect.Top, rect.Right, rect.Top, clr);
            DrawLine(rect.Right, rect.Top, rect.Right, rect.Bottom, clr);
            DrawLine(rect.Right, rect.Bottom, rect.Left, rect.Bottom, clr);
            DrawLine(rect.Left, rect.Bottom, rect.Left, rect.Top, clr);
        }
    }
}
