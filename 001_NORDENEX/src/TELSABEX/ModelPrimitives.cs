/*
 * Builds triangle geometry for basic shapes (discs, cones, boxes, cylinders, flat rectangles,
 * spheres and tori) and hands it to a caller-supplied Model.Group. Each public method computes
 * positions, normals, texture coordinates and one color on the fly, then passes them to the group
 * through AddTriangle, AddVertices or AddQuad. The class has no fields, so nothing carries over
 * between calls. Round shapes step their angles down from 2π and pin the final step back to 2π so
 * that the seam closes on the starting angle. Cones and cylinders reuse CreateCircle for their
 * caps, cubes and double-sided rectangles reuse the private CreateRectangle, and Facing and
 * CullMode choose normal direction and winding.
 */
using System;

namespace TELSABEX
{
    /// <summary>
    /// Stateless: every method works only on its arguments and the destination group, so calls need
    /// no set-up and can come in any order.
    /// </summary>
    internal static class ModelPrimitives
    {
        /// <summary>
        /// Direction the normals point. Outward keeps the computed outward normals. Inward flips
        /// them for the cube and the torus, and for the torus it also reverses the corner order.
        /// </summary>
        public enum Facing
        {
            Inward,
            Outward
        }

        /// <summary>
        /// Chooses winding and normal side for discs and cylinder walls. CCW gives discs a +Y
        /// normal and walls outward radial normals. CW reverses the vertex order and points normals
        /// to -Y or toward the axis.
        /// </summary>
        public enum CullMode
        {
            CW,
            CCW
        }

        /// <summary>
        /// Names the plane a double-sided rectangle lies in; its two faces use the axis normals
        /// perpendicular to it, so XY uses +Z and -Z.
        /// </summary>
        public enum Plane
        {
            XY,
            XZ,
            YZ
        }

        /// <summary>
        /// In CreateSphere, Once stretches one texture over the whole surface using slice and stack
        /// fractions. Repeat gives every triangle the full 0..1 range.
        /// </summary>
        public enum TextureMode
        {
            Once,
            Repeat
        }

        /// <summary>
        /// Adds a flat disc in the XZ plane through center as a fan of Slices triangles, each
        /// joining two neighbouring rim points to the center. Texture coordinates map the unit
        /// circle into the 0..1 square, so the center samples (0.5, 0.5) and the rim point at angle
        /// 0 samples (1, 0.5). Cones and cylinders call it for their caps.
        /// </summary>
        public static void CreateCircle(Model.Group destGroup, float radius, int Slices, Vector3D center, uint color,
                                        CullMode cullmode)
        {
            // Fewer than three slices cannot enclose an area, so the call fails before anything is
            // added to destGroup.
            if (Slices < 3)
            {
                throw new ArgumentException("A circle must have at least 3 slices");
            }

            int i;
            float ax, ay, bx, by, p1x, p1y, p2x, p2y;
            // Angles run downward from 2π by one slice per step; with 4 slices delta_angle is π/2
            // and the rim goes 2π, 3π/2, π, π/2 and back.
            double delta_angle = (2.0 * Math.PI) / Slices;
            double theta1 = (2.0 * Math.PI);
            double theta2;
            for (i = 0; i < Slices; i++)
            {
                theta2 = theta1 - delta_angle;
                // On the last slice theta1 equals delta_angle and the next rim angle would be 0.
                // Using 2π instead lands on the same cos and sin as the first rim point, so the
                // fan closes on the exact starting angle rather than one reached after Slices
                // rounded subtractions.
                if (i == (Slices - 1))
                {
                    theta2 = 2.0 * Math.PI;
                }
                // The rim's unit-circle position is halved and shifted by 0.5 to become a texture
                // coordinate inside [0,1].
                ax = (float) Math.Cos(theta1)/2 + 0.5f;
                ay = (float) Math.Sin(theta1)/2 + 0.5f;
                bx = (float) Math.Cos(theta2)/2;
                by = (float) Math.Sin(theta2)/2;
                bx += 0.5f;
                by += 0.5f;
                // The same angles scaled by radius give rim positions; cos goes to X and sin to Z
                // when the vertices are built, so the disc is horizontal.
                p1x = radius * (float) Math.Cos(theta1);
                p1y = radius * (float) Math.Sin(theta1);
                p2x = radius * (float) Math.Cos(theta2);
                p2y = radius * (float) Math.Sin(theta2);
                // CCW emits rim1, rim2, center with a +Y normal. The CW branch swaps the two rim
                // points together with their texture coordinates and uses -Y, so the visible side
                // flips along with the normal.
                if (CullMode.CCW == cullmode)
                {
                    Vector3D up_cap = Vector3D.UnitPositiveY;
                    destGroup.AddTriangle(new Vector3D(p1x, 0.0f, p1y) + center, new Vector3D(p2x, 0.0f, p2y) + center,
                                          center,
                                          up_cap, up_cap, up_cap, new Vector2D(ax, ay), new Vector2D(bx, by),
                                          new Vector2D(0.5f, 0.5f), color, color, color);
                }
                else
                {
                    Vector3D down_cap = Vector3D.UnitNegativeY;
                    destGroup.AddTriangle(new Vector3D(p2x, 0.0f, p2y) + center, new Vector3D(p1x, 0.0f, p1y) + center,
                                          center,
                                          down_cap, down_cap, down_cap, new Vector2D(bx, by), new Vector2D(ax, ay),
                                          new Vector2D(0.5f, 0.5f), color, color, color);
                }
                // Carrying theta2 forward makes neighbouring triangles share their rim point
                // exactly.
                theta1 = theta2;
            }
        }

        /// <summary>
        /// Adds a cone whose base ring of the given radius lies in the XZ plane through center and
        /// whose tip sits height above it. It emits one side triangle per slice, plus an optional
        /// base disc from CreateCircle.
        /// </summary>
        public static void CreateCone(Model.Group destGroup, float radius, float height, int slices, Vector3D center,
                                      uint color,
                                      bool bottomCap)
        {
            // Fewer than three slices would give no enclosed base, so the call fails before adding
            // anything.
            if (slices < 3)
            {
                throw new ArgumentException("A cone must have at least 3 slices");
            }

            float tu1, tv1, tu2, tv2;
            Vector3D p1 = new Vector3D();
            Vector3D p2 = new Vector3D();
            // The tip is offset from center once, before the loop, and every side triangle shares
            // it.
            Vector3D peak = new Vector3D(0.0f, height, 0.0f);
            peak += center;

            double delta_angle = (2.0 * Math.PI) / slices;
            double theta1 = 2.0 * Math.PI;
            double theta2;
            for (int i = 0; i < slices; i++)
            {
                theta2 = theta1 - delta_angle;
                if (i == (slices - 1))
                {
                    theta2 = 2.0 * Math.PI;
                }

                // Side texture coordinates reuse the disc mapping: rim points fall on a circle in
                // the 0..1 square and the tip maps to its center (0.5, 0.5).
                tu1 = (float) Math.Cos(theta1)/2 + 0.5f;
                tv1 = (float) Math.Sin(theta1)/2 + 0.5f;
                tu2 = (float) Math.Cos(theta2)/2 + 0.5f;
                tv2 = (float) Math.Sin(theta2)/2 + 0.5f;
                // Base points are placed relative to the origin and then moved by center. n1 and
                // n2 subtract center again, so they are the horizontal radial directions of the
                // two rim points, normalized to length 1.
                p1.Set(radius * (float) Math.Cos(theta1), 0.0f, radius * (float) Math.Sin(theta1));
                p2.Set(radius * (float) Math.Cos(theta2), 0.0f, radius * (float) Math.Sin(theta2));
                p1 += center;
                p2 += center;
                Vector3D n1 = p1 - center;
                n1.Normalize();
                Vector3D n2 = p2 - center;
                n2.Normalize();
                // The tip normal blends the average radial direction with straight up. With many
                // slices (n1+n2)/2 is close to unit length, so the result leans roughly halfway
                // between horizontal and +Y. The division by 2 before Normalize only changes the
                // length.
                Vector3D spherical = (n1 + n2)/2 + Vector3D.UnitPositiveY;
                spherical/=2;
                spherical.Normalize();

                // Corners are ordered p1, p2, tip, with radial normals at the base and the blended
                // normal at the tip, giving smooth shading around the side.
                destGroup.AddTriangle(p1, p2, peak, n1, n2, spherical, new Vector2D(tu1, tv1), new Vector2D(tu2, tv2),
                                      new Vector2D(0.5f, 0.5f), color, color, color);
                theta1 = theta2;
            }

            // The cap uses CW so its normal is -Y. Because it gets the same radius, slice count
            // and center, its rim points coincide with the side triangles' base points.
            if (bottomCap)
            {
                CreateCircle(destGroup, radius, slices, center, color, CullMode.CW);
            }
        }

        /// <summary>
        /// Adds a box with width along X, height along Y and depth along Z around center. It is
        /// built as six separate faces of two triangles each, 36 vertices in all. Each face center
        /// is offset half a dimension along one axis, and CreateRectangle builds the face from that
        /// center and its axis normal.
        /// </summary>
        public static void CreateCube(Model.Group destGroup, float width, float height, float depth, Vector3D center,
                                      Facing facing, uint color)
        {
            // Face order is +Y, -Y, -X, +X, +Z, -Z, and normals follows the same order. The i/2
            // lookup into widths and heights relies on each opposite pair being adjacent.
            Vector3D[] offsets = new Vector3D[]
                                     {
                                         center + new Vector3D(0.0f, height/2.0f, 0.0f),
                                         center - new Vector3D(0.0f, height/2.0f, 0.0f),
                                         center - new Vector3D(width/2.0f, 0.0f, 0.0f),
                                         center + new Vector3D(width/2.0f, 0.0f, 0.0f),
                                         center + new Vector3D(0.0f, 0.0f, depth/2.0f),
                                         center - new Vector3D(0.0f, 0.0f, depth/2.0f)
                                     };
            Vector3D[] normals = new Vector3D[]
                                     {
                                         new Vector3D(0.0f, 1.0f, 0.0f),
                                         new Vector3D(0.0f, -1.0f, 0.0f),
                                         new Vector3D(-1.0f, 0.0f, 0.0f),
                                         new Vector3D(1.0f, 0.0f, 0.0f),
                                         new Vector3D(0.0f, 0.0f, 1.0f),
                                         new Vector3D(0.0f, 0.0f, -1.0f)
                                     };

            // Inward flips every normal, so CreateRectangle picks the opposite-facing layout at
            // the same face position and the faces are seen from inside the box. Flipped normals
            // stay axis-aligned, which CreateRectangle requires.
            if (Facing.Inward == facing)
            {
                for (int i = 0; i < normals.Length; i++)
                {
                    normals[i].FlipDirection();
                }
            }

            // Face sizes by pair: ±Y faces use width by depth, ±X faces use height by depth, ±Z
            // faces use width by height. This matches CreateRectangle, where ±X faces lay their
            // width along Y and their height along Z.
            float[] widths = new float[]
                                 {
                                     width,
                                     height,
                                     width
                                 };
            float[] heights = new float[]
                                  {
                                      depth,
                                      depth,
                                      height
                                  };

            for (int i = 0; i < offsets.Length; i++)
            {
                // i/2 maps faces 0..5 to size entries 0,0,1,1,2,2.
                Model.Vertex[] rect = CreateRectangle(widths[i/2], heights[i/2], offsets[i],
                                                normals[i], color);
                destGroup.AddVertices(rect, rect.Length);
            }
        }

        /// <summary>
        /// Convenience overload that builds a cylinder with outward-facing walls (CullMode.CCW).
        /// </summary>
        public static void CreateCylinder(Model.Group destGroup, float radius, float height, int slices, int stacks,
                                          Vector3D center,
                                          uint color)
        {
            CreateCylinder(destGroup, radius, height, slices, stacks, center, color, CullMode.CCW);
        }

        /// <summary>
        /// Adds a cylinder centered on center with its axis along Y. The wall is split into stacks
        /// bands and slices columns, each cell becoming two triangles, and CreateCircle adds a top
        /// and a bottom disc.
        /// </summary>
        public static void CreateCylinder(Model.Group destGroup, float radius, float height, int slices, int stacks,
                                          Vector3D center,
                                          uint color, CullMode cm)
        {
            // Fewer than 3 slices or 0 stacks cannot form a closed wall, so nothing is added and
            // ArgumentException is thrown.
            if (slices < 3 || stacks < 1)
            {
                throw new ArgumentException("Cylinders must have at least 3 slices and 1 stack");
            }

            TextureMode tm = TextureMode.Once;
            // The wall runs from -height/2 to +height/2 relative to center.
            float half_height = height/2;
            float bot_y = -half_height;
            float p1x, p1y, p1z, p2x, p2y, p2z;
            float tu1, tu2, tv1, tv2;
            double delta_angle = (2.0 * Math.PI)/slices;
            double theta1 = 2.0 * Math.PI;
            double theta2;
            for (int i = 0; i < stacks; i++)
            {
                // theta1 is reset to 2π for every stack, so each band's columns start at the same
                // angle and line up with the band below.
                theta1 = 2.0 * Math.PI;
                float dis = i;
                for (int j = 0; j < slices; j++)
                {
                    theta2 = theta1 - delta_angle;
                    // As in CreateCircle, the last column ends exactly on 2π so the wall closes
                    // without a gap.
                    if (j == (slices - 1))
                    {
                        theta2 = 2.0 * Math.PI;
                    }

                    if (TextureMode.Once == tm)
                    {
                        // Texture u follows the slice fraction and v the stack fraction. With 4
                        // slices and 2 stacks, the cell at j=1, i=0 gets u 0.25..0.5 and v 0..0.5.
                        tu1 = ((float) j/(float) slices);
                        tv1 = (dis/stacks);
                        tu2 = (j + 1)/(float) slices;
                        tv2 = (dis + 1)/stacks;
                    }
                    else
                    {
                        if (j%2 == 1)
                        {
                            tu1 = 1.0f;
                            tu2 = 0.0f;
                        }
                        else
                        {
                            tu1 = 0.0f;
                            tu2 = 1.0f;
                        }
                        tv1 = 0.0f;
                        tv2 = 1.0f;
                    }
                    p1x = radius * (float) Math.Cos(theta1);
                    // p1y is the band's bottom and p2y its top; with 2 stacks and height 4, band 0
                    // spans -2..0 and band 1 spans 0..2. The vertices mix the two, so (p1x, p2y,
                    // p1z) is the top corner at theta1.
                    p1y = bot_y + (dis/stacks) * height;
                    p1z = radius * (float) Math.Sin(theta1);
                    p2x = radius * (float)Math.Cos(theta2);
                    p2y = bot_y + ((dis+1) / stacks) * height;
                    p2z = radius * (float)Math.Sin(theta2);
                    // Normals are the unit radial directions at the two column edges, so shading
                    // is smooth around the wall.
                    Vector3D n1 = new Vector3D((float) Math.Cos(theta1), 0.0f, (float) Math.Sin(theta1));
                    Vector3D n2 = new Vector3D((float)Math.Cos(theta2), 0.0f, (float)Math.Sin(theta2));
                    // CCW splits the cell into (top θ1, bottom θ1, top θ2) and (bottom θ2, top θ2,
                    // bottom θ1) with outward normals.
                    if (CullMode.CCW == cm)
                    {
                        destGroup.AddTriangle(new Vector3D(p1x, p2y, p1z) + center, new Vector3D(p1x, p1y, p1z) + center, new Vector3D(p2x, p2y, p2z) + center,
                                              n1, n1, n2, new Vector2D(tu1, tv2), new Vector2D(tu1, tv1),
                                              new Vector2D(tu2, tv2), color, color, color);
                        destGroup.AddTriangle(new Vector3D(p2x, p1y, p2z) + center, new Vector3D(p2x, p2y, p2z) + center, new Vector3D(p1x, p1y, p1z) + center,
                                              n2, n2, n1, new Vector2D(tu2, tv1), new Vector2D(tu2, tv2),
                                              new Vector2D(tu1, tv1), color, color, color);
                    }
                    else
                    {
                        // CW negates the normals to point toward the axis. It also swaps the
                        // second and third corner of each triangle, reversing the winding, so the
                        // wall is seen from inside.
                        n1 *= -1;
                        n2 *= -1;
                        destGroup.AddTriangle(new Vector3D(p1x, p2y, p1z) + center, new Vector3D(p2x, p2y, p2z) + center,
                                              new Vector3D(p1x, p1y, p1z) + center,
                                              n1, n2, n1, new Vector2D(tu1, tv2), new Vector2D(tu2, tv2),
                                              new Vector2D(tu1, tv1), color, color, color);
                        destGroup.AddTriangle(new Vector3D(p2x, p1y, p2z) + center, new Vector3D(p1x, p1y, p1z) + center,
                                              new Vector3D(p2x, p2y, p2z) + center,
                                              n2, n1, n2, new Vector2D(tu2, tv1), new Vector2D(tu1, tv1),
                                              new Vector2D(tu2, tv2), color, color, color);
                    }
                    theta1 = theta2;
                }
            }

            // The caps keep fixed windings whatever cm is: +Y on top and -Y below. They use the
            // same slice count, so their rims coincide with the wall's end edges.
            CreateCircle(destGroup, radius, slices, center + new Vector3D(0.0f, height/2, 0.0f), color, CullMode.CCW);
            CreateCircle(destGroup, radius, slices, center + new Vector3D(0.0f, -height/2, 0.0f), color, CullMode.CW);
        }

        /// <summary>
        /// Returns six vertices forming two triangles, (0,1,2) and (3,4,5), for one axis-aligned
        /// face centered on center. The normal decides which axes the face spans: ±X lays width
        /// along Y and height along Z, ±Y lays width along X and height along Z, and ±Z lays width
        /// along X and height along Y. It also decides the slot order of the corners.
        /// </summary>
        private static Model.Vertex[] CreateRectangle(float width, float height, Vector3D center, Vector3D normal, uint color)
        {
            Model.Vertex[] verts = new Model.Vertex[6];

            // Each branch matches one of the six unit axis vectors; a normal matching none of them
            // reaches the throw below.
            if (normal.Equals(1.0f, 0.0f, 0.0f))
            {
                // +X face: corners at (Y±width/2, Z±height/2). Slots 0/4 share the (Y+, Z+) corner
                // and slots 2/5 the (Y-, Z-) corner, forming the diagonal both triangles share.
                // Texture u grows with Y, and v grows as Z decreases.
                verts[1].X = center.X;
                verts[1].Y = center.Y - width/2;
                verts[1].Z = center.Z + height/2;
                verts[1].Tu1 = verts[1].Tv1 = 0.0f;

                verts[0].X = verts[4].X = center.X;
                verts[0].Y = verts[4].Y = center.Y + width/2;
                verts[0].Z = verts[4].Z = center.Z + height/2;
                verts[0].Tu1 = verts[4].Tu1 = 1.0f;
                verts[0].Tv1 = verts[4].Tv1 = 0.0f;

                verts[2].Position = verts[5].Position = new Vector3D(center.X, center.Y - width/2, center.Z - height/2);
                verts[2].Tu1 = verts[5].Tu1 = 0.0f;
                verts[2].Tv1 = verts[5].Tv1 = 1.0f;

                verts[3].X = center.X;
                verts[3].Y = center.Y + width/2;
                verts[3].Z = center.Z - height/2;
                // The fourth corner gets its (1,1) coordinate through SetTexCoords rather than
                // Tu1/Tv1; every branch does the same for its unpaired corner.
                verts[3].SetTexCoords(new Vector2D(1.0f, 1.0f), 2);
            }
            else if (normal.Equals(-1.0f, 0.0f, 0.0f))
            {
                // -X face: same four corners as +X, but the corners in slots 0/1 and 3/4 trade
                // places. This reverses both triangles' winding to match the opposite normal.
                verts[0].Position = new Vector3D(center.X, center.Y - width/2, center.Z + height/2);
                verts[0].Tu1 = verts[0].Tv1 = 0.0f;

                verts[1].Position = verts[3].Position = new Vector3D(center.X, center.Y + width/2,
                                                                      center.Z + height/2);
                verts[1].Tu1 = verts[3].Tu1 = 1.0f;
                verts[1].Tv1 = verts[3].Tv1 = 0.0f;

                verts[2].Position = verts[5].Position = new Vector3D(center.X, center.Y - width/2, center.Z - height/2);
                verts[2].Tu1 = verts[5].Tu1 = 0.0f;
                verts[2].Tv1 = verts[5].Tv1 = 1.0f;

                verts[4].Position = new Vector3D(center.X, center.Y + width/2, center.Z - height/2);
                verts[4].SetTexCoords(new Vector2D(1.0f, 1.0f), 2);
            }
            else if (normal.Equals(0.0f, 1.0f, 0.0f))
            {
                // +Y face spans X with width and Z with height; u grows with X and v as Z
                // decreases. Its slot layout matches -X.
                verts[0].Position = new Vector3D(center.X - width/2, center.Y, center.Z + height/2);
                verts[0].Tu1 = verts[0].Tv1 = 0.0f;

                verts[1].Position = verts[3].Position = new Vector3D(center.X + width/2, center.Y, center.Z + height/2);
                verts[1].Tu1 = verts[3].Tu1 = 1.0f;
                verts[1].Tv1 = verts[3].Tv1 = 0.0f;

                verts[2].Position = verts[5].Position = new Vector3D(center.X - width/2, center.Y, center.Z - height/2);
                verts[2].Tu1 = verts[5].Tu1 = 0.0f;
                verts[2].Tv1 = verts[5].Tv1 = 1.0f;

                verts[4].Position = new Vector3D(center.X + width/2, center.Y, center.Z - height/2);
                verts[4].SetTexCoords(new Vector2D(1.0f, 1.0f), 2);
            }
            else if (normal.Equals(0.0f, -1.0f, 0.0f))
            {
                // -Y face trades slots 0/1 and 3/4 relative to +Y, giving the opposite winding.
                verts[1].Position = new Vector3D(center.X - width/2, center.Y, center.Z + height/2);
                verts[1].Tu1 = verts[1].Tv1 = 0.0f;

                verts[0].Position = verts[4].Position = new Vector3D(center.X + width/2, center.Y, center.Z + height/2);
                verts[0].Tu1 = verts[4].Tu1 = 1.0f;
                verts[0].Tv1 = verts[4].Tv1 = 0.0f;

                verts[2].Position = verts[5].Position = new Vector3D(center.X - width/2, center.Y, center.Z - height/2);
                verts[2].Tu1 = verts[5].Tu1 = 0.0f;
                verts[2].Tv1 = verts[5].Tv1 = 1.0f;

                verts[3].Position = new Vector3D(center.X + width/2, center.Y, center.Z - height/2);
                verts[3].SetTexCoords(new Vector2D(1.0f, 1.0f), 2);
            }
            else if (normal.Equals(0.0f, 0.0f, 1.0f))
            {
                // +Z face spans X with width and Y with height; u grows with X and v as Y
                // decreases. Its slot layout follows +X, and -Z below follows -X.
                verts[1].Position = new Vector3D(center.X - width/2, center.Y + height/2, center.Z);
                verts[1].Tu1 = verts[1].Tv1 = 0.0f;

                verts[0].Position = verts[4].Position = new Vector3D(center.X + width/2, center.Y + height/2,
                                                                      center.Z);
                verts[0].Tu1 = verts[4].Tu1 = 1.0f;
                verts[0].Tv1 = verts[4].Tv1 = 0.0f;

                verts[2].Position = verts[5].Position = new Vector3D(center.X - width/2, center.Y - height/2, center.Z);
                verts[2].Tu1 = verts[5].Tu1 = 0.0f;
                verts[2].Tv1 = verts[5].Tv1 = 1.0f;

                verts[3].Position = new Vector3D(center.X + width/2, center.Y - height/2, center.Z);
                verts[3].SetTexCoords(new Vector2D(1.0f, 1.0f), 2);
            }
            else if (normal.Equals(0.0f, 0.0f, -1.0f))
            {
                verts[0].Position = new Vector3D(center.X - width/2, center.Y + height/2, center.Z);
                verts[0].Tu1 = verts[0].Tv1 = 0.0f;

                verts[1].Position = verts[3].Position = new Vector3D(center.X + width/2, center.Y + height/2,
                                                                      center.Z);
                verts[1].Tu1 = verts[3].Tu1 = 1.0f;
                verts[1].Tv1 = verts[3].Tv1 = 0.0f;

                verts[2].Position = verts[5].Position = new Vector3D(center.X - width/2, center.Y - height/2, center.Z);
                verts[2].Tu1 = verts[5].Tu1 = 0.0f;
                verts[2].Tv1 = verts[5].Tv1 = 1.0f;

                verts[4].Position = new Vector3D(center.X + width/2, center.Y - height/2, center.Z);
                verts[4].SetTexCoords(new Vector2D(1.0f, 1.0f), 2);
            }
            else
            {
                throw new ArgumentException("Normal vector for rectangle creation was invalid.\n" +
                                            "It must be a unit vector along the positive or negative X, Y, or Z axis.");
            }

            // All six corners share the normal and the color, so the face is flat-shaded in one
            // color.
            for (int i = 0; i < verts.Length; i++)
            {
                verts[i].Normal = normal;
                verts[i].Color = color;
            }
            return verts;
        }

        /// <summary>
        /// Adds a double-sided rectangle: two coincident faces with opposite normals, 12 vertices
        /// in all, so it shows from both sides. For Plane.YZ, width runs along Y and height along
        /// Z, following CreateRectangle's axis rules.
        /// </summary>
        public static void CreateRectangle(Model.Group destGroup, float width, float height, Plane plane,
                                           Vector3D center,
                                           uint color)
        {
            Model.Vertex[] verts;
            switch (plane)
            {
                case Plane.XY:
                    {
                        verts = CreateRectangle(width, height, center, new Vector3D(0.0f, 0.0f, 1.0f), color);
                        destGroup.AddVertices(verts, verts.Length);
                        verts = CreateRectangle(width, height, center, new Vector3D(0.0f, 0.0f, -1.0f), color);
                        destGroup.AddVertices(verts, verts.Length);
                        break;
                    }
                case Plane.XZ:
                    {
                        verts = CreateRectangle(width, height, center, new Vector3D(0.0f, 1.0f, 0.0f), color);
                        destGroup.AddVertices(verts, verts.Length);
                        verts = CreateRectangle(width, height, center, new Vector3D(0.0f, -1.0f, 0.0f), color);
                        destGroup.AddVertices(verts, verts.Length);
                        break;
                    }
                case Plane.YZ:
                    {
                        verts = CreateRectangle(width, height, center, new Vector3D(1.0f, 0.0f, 0.0f), color);
                        destGroup.AddVertices(verts, verts.Length);
                        verts = CreateRectangle(width, height, center, new Vector3D(-1.0f, 0.0f, 0.0f), color);
                        destGroup.AddVertices(verts, verts.Length);
                        break;
                    }
                // Reached only by an enum value outside the three named planes, such as a cast
                // integer.
                default:
                    throw new ArgumentException("Invalid plane");
            }
        }

        /// <summary>
        /// Adds a UV sphere around center from three parts: a triangle fan at the north pole,
        /// stacks-2 bands of two triangles per slice, and a fan at the south pole. Latitude steps
        /// are π/stacks starting from +π/2. Every ring point sits at height radius·sin(latitude)
        /// with ring radius √(radius² − height²).
        /// </summary>
        public static void CreateSphere(Model.Group destGroup, float radius, int slices, int stacks,
                                        TextureMode texMode, Vector3D center, uint clr)
        {
            // Needs at least 2 stacks, which gives just the two pole fans meeting at the equator,
            // and 3 slices.
            if (stacks < 2 || slices < 3)
            {
                throw new ArgumentException("Stacks must be greater than 2 and slices greater than 3 to create a sphere");
            }

            float r = radius;
            int i = 0;
            int j = 0;
            float tu1, tu2, tv1, tv2;
            float p1x, p1y, p1z, p2x, p2y, p2z, p3x, p3y, p3z, p4x, p4y, p4z;
            float n1x, n1y, n1z, n2x, n2y, n2z, n3x, n3y, n3z, n4x, n4y, n4z;
            Vector3D p1 = new Vector3D();
            Vector3D p2 = new Vector3D();
            // p3 and n3 start as the north pole and its +Y normal; after the middle strips they
            // are reset to the south pole.
            Vector3D p3 = new Vector3D(0.0f, radius, 0.0f);
            Vector3D n1 = new Vector3D();
            Vector3D n2 = new Vector3D();
            Vector3D n3 = new Vector3D(0.0f, 1.0f, 0.0f);

            double delta_angle = (2.0 * Math.PI)/slices;
            double theta1 = 2.0 * Math.PI;
            double theta2;
            // With 4 stacks, delta_stacks is π/4 and the rings lie at latitudes π/4, 0 and -π/4
            // between the poles at ±π/2.
            double delta_stacks = Math.PI / (stacks);
            double interval = Math.PI/2.0;

            // First ring: latitude π/2 − delta_stacks, with its ring radius r found by Pythagoras.
            // For radius 2 and 4 stacks, the height is √2 and r is √2.
            p1.Y = radius * (float)Math.Sin(interval - delta_stacks);
            p2.Y = radius * (float)Math.Sin(interval - delta_stacks);
            r = (float)Math.Sqrt(radius * radius - p1.Y*p1.Y);
            
            //first strip
            for (j = 0; j < slices; j++)
            {
                theta2 = theta1 - delta_angle;
                if (j == (slices-1))
                {
                    theta2 = 2.0 * Math.PI;
                }
    
                p1.X = r * (float) Math.Cos(theta1);
                p1.Z = r * (float) Math.Sin(theta1);
                p2.X = r * (float) Math.Cos(theta2);
                p2.Z = r * (float) Math.Sin(theta2);

                // Ring points are built relative to the origin, so normalizing them gives the
                // exact outward normal before center is added.
                n1 = p1;
                n1.Normalize();
                n2 = p2;
                n2.Normalize();
                if (TextureMode.Once == texMode)
                {
                    tu1 = ((float)j / (float)slices);
                    // Here i is still 0, so this fan spans v from 0 to 1/stacks, and the pole
                    // vertex uses (tu1, 0).
                    tv1 = ((i) / (float)(stacks));
                    tu2 = ((float)(j + 1)) / slices;
                    tv2 = ((i + 1) / (float)(stacks));
                }
                else
                {
                    tu1 = 0.0f;
                    tu2 = 1.0f;
                    tv1 = 0.0f;
                    tv2 = 1.0f;
                }
                destGroup.AddTriangle(p3 + center, p1 + center, p2 + center, n3, n1, n2, new Vector2D(tu1, tv1), new Vector2D(tu1, tv2),
                                      new Vector2D(tu2, tv2), clr, clr, clr);
                theta1 = theta2;
            }
            // interval now holds the first ring's latitude, which is the top edge of the first
            // middle band.
            interval -= delta_stacks;

            //middle strips
            for (i = 1; i < stacks - 1; i++)
            {
                theta1 = 2.0*Math.PI;

                for (j = 0; j < slices; j++)
                {
                    theta2 = theta1 - delta_angle;
                    if (j == (slices-1))
                    {
                        theta2 = 2.0 * Math.PI;
                    }

                    p1y = radius * (float)Math.Sin(interval);
                    p2y = radius * (float)Math.Sin(interval);
                    p3y = radius * (float)Math.Sin(interval - delta_stacks);
                    p4y = radius * (float)Math.Sin(interval - delta_stacks);

                    // Each ring's radius is recomputed from its own height, so the upper and lower
                    // rings of a band differ.
                    r = (float) Math.Sqrt(radius * radius - p1y*p1y);
                    p1x = r * (float) Math.Cos(theta1);
                    p1z = r * (float) Math.Sin(theta1);
                    p2x = r * (float) Math.Cos(theta2);
                    p2z = r * (float) Math.Sin(theta2);

                    r = (float) Math.Sqrt(radius * radius - p3y*p3y);
                    p3x = r * (float) Math.Cos(theta1);
                    p3z = r * (float) Math.Sin(theta1);
                    p4x = r * (float) Math.Cos(theta2);
                    p4z = r * (float) Math.Sin(theta2);
                    
                    // Normals come from a sphere one unit larger: the point at the same latitude
                    // and longitude on radius+1, minus the surface point, is the unit outward
                    // direction. For radius 2 at latitude π/6, the surface point has height 1 and
                    // ring radius √3, and the larger sphere has 1.5 and 1.5√3. The difference is
                    // 0.5 up and √3/2 outward, length 1.
                    radius++;
                    n1y = radius * (float)Math.Sin(interval);
                    n2y = radius * (float)Math.Sin(interval);
                    n3y = radius * (float)Math.Sin(interval - delta_stacks);
                    n4y = radius * (float)Math.Sin(interval - delta_stacks);

                    r = (float) Math.Sqrt(radius * radius - n1y*n1y);
                    n1x = r * (float) Math.Cos(theta1);
                    n1z = r * (float) Math.Sin(theta1);
                    n2x = r * (float) Math.Cos(theta2);
                    n2z = r * (float) Math.Sin(theta2);

                    r = (float) Math.Sqrt(radius * radius - n3y*n3y);
                    n3x = r * (float) Math.Cos(theta1);
                    n3z = r * (float) Math.Sin(theta1);
                    n4x = r * (float) Math.Cos(theta2);
                    n4z = r * (float) Math.Sin(theta2);

                    n1x -= p1x;
                    n1y -= p1y;
                    n1z -= p1z;
                    n2x -= p2x;
                    n2y -= p2y;
                    n2z -= p2z;
                    n3x -= p3x;
                    n3y -= p3y;
                    n3z -= p3z;
                    n4x -= p4x;
                    n4y -= p4y;
                    n4z -= p4z;
                    
                    // Restores radius; without this, every later cell, the last ring and the south
                    // pole would use a radius that grows by one per cell.
                    radius--;

                    if (TextureMode.Once == texMode)
                    {
                        tu1 = ((float)j / (float)slices);
                        tu2 = ((float)(j + 1) / (float)(slices));
                        // v runs from i/stacks to (i+1)/stacks, continuing on from the north fan's
                        // 0..1/stacks.
                        tv1 = ((float)(i) / (float)(stacks));
                        tv2 = ((float)(i + 1) / (float)(stacks));
                    }
                    else
                    {
                        tu1 = 0.0f;
                        tu2 = 1.0f;
                        tv1 = 0.0f;
                        tv2 = 1.0f;
                    }

                    // Cell triangles are (upper θ1, lower θ1, upper θ2) and (upper θ2, lower θ1,
                    // lower θ2), sharing the diagonal from lower θ1 to upper θ2.
                    destGroup.AddTriangle(new Vector3D(p1x, p1y, p1z) + center, new Vector3D(p3x, p3y, p3z) + center, 
                        new Vector3D(p2x, p2y, p2z) + center,
                        new Vector3D(n1x, n1y, n1z), new Vector3D(n3x, n3y, n3z),
                        new Vector3D(n2x, n2y, n2z), new Vector2D(tu1, tv1), new Vector2D(tu1, tv2),
                        new Vector2D(tu2, tv1), clr, clr, clr);

                    destGroup.AddTriangle(new Vector3D(p2x, p2y, p2z) + center, new Vector3D(p3x, p3y, p3z) + center, 
                        new Vector3D(p4x, p4y, p4z) + center,
                        new Vector3D(n2x, n2y, n2z), new Vector3D(n3x, n3y, n3z),
                        new Vector3D(n4x, n4y, n4z), new Vector2D(tu2, tv1), new Vector2D(tu1, tv2),
                        new Vector2D(tu2, tv2), clr, clr, clr);

                    theta1 = theta2;
                }
                // Step down one band, so the next band's top edge is this band's bottom edge.
                interval -= delta_stacks;
            }

            theta1 = 2.0*Math.PI;
            // Moving up one step and then reading interval − delta_stacks lands on latitude π/2 −
            // (stacks−1)·delta_stacks, the last ring above the south pole. With 4 stacks that is
            // -π/4; with 2 stacks it is 0, the same equator ring the north fan used.
            interval += delta_stacks;
            // Switch the fan apex to the south pole with a -Y normal.
            p3.Set(0.0f, -radius, 0.0f);
            n3.Set(0.0f, -1.0f, 0.0f);

            p1.Y = p2.Y = radius*(float) Math.Sin(interval - delta_stacks);
            r = (float) Math.Sqrt(radius*radius - p1.Y*p1.Y);

            //last strip
            for (j = 0; j < slices; j++)
            {
                theta2 = theta1 - delta_angle;
                if (j == (slices-1))
                {
                    theta2 = 2.0*Math.PI;
                }

                // p1 and p2 trade angles relative to the north fan, so the same (pole, p1, p2)
                // order winds the other way round.
                p2.X = r*(float) Math.Cos(theta1);
                p2.Z = r*(float) Math.Sin(theta1);
                p1.X = r*(float) Math.Cos(theta2);
                p1.Z = r*(float) Math.Sin(theta2);

                n1 = p1;
                n1.Normalize();
                n2 = p2;
                n2.Normalize();
                if (TextureMode.Once == texMode)
                {
                    tu1 = ((float) j/(float) slices);
                    // i equals stacks − 1 here, so this fan spans v from (stacks−1)/stacks to 1.
                    tv1 = ((float) (i)/(float) (stacks));
                    tu2 = ((float) (j + 1))/slices;
                    tv2 = ((float) (i + 1)/(float) (stacks));
                }
                else
                {
                    tu1 = 0.0f;
                    tu2 = 1.0f;
                    tv1 = 0.0f;
                    tv2 = 1.0f;
                }
                destGroup.AddTriangle(p3 + center, p1 + center, p2 + center, n3, n1, n2, new Vector2D(tu1, tv1), new Vector2D(tu1, tv2),
                                      new Vector2D(tu2, tv2), clr, clr, clr);
                theta1 = theta2;
            }
        }

        /// <summary>
        /// Adds a torus around the Y axis through center, whose tube spans from innerRadius to
        /// outerRadius away from that axis. Slices steps of theta go around the axis and stacks
        /// steps of phi go around the tube. Each cell becomes one quad with per-corner normals and
        /// one color.
        /// </summary>
        public static void CreateTorus(Model.Group destGroup, float innerRadius, float outerRadius, int slices,
                                       int stacks, TextureMode texMode, Vector3D center, Facing facing, uint clr)
        {
            // innertorusradius is the tube radius, half the gap between the two radii.
            // outertorusradius is that plus 1 and feeds only the normal computation.
            float innertorusradius = (outerRadius - innerRadius)/2.0f;
            float outertorusradius = ((outerRadius + 1.0f) - (innerRadius - 1.0f))/2.0f;
            float p1x, p1y, p1z, p2x, p2y, p2z, p3x, p3y, p3z, p4x, p4y, p4z;
            float outerradius;
            float outerradius1;
            double theta = 2.0*Math.PI;
            double phi = 2.0*Math.PI;
            Vector3D v1 = new Vector3D();
            Vector3D v2 = new Vector3D();
            Vector3D v3 = new Vector3D();
            Vector3D v4 = new Vector3D();
            Vector3D n1 = new Vector3D();
            Vector3D n2 = new Vector3D();
            Vector3D n3 = new Vector3D();
            Vector3D n4 = new Vector3D();

            for (int i = 0; i < slices; i++)
            {
                // Angles run down from 2π, with the last step pinned to 2π so the seam closes. phi
                // restarts at 2π for every slice.
                double last_theta = theta - (2.0*Math.PI/slices);
                if (i == (slices-1))
                {
                    last_theta = 2.0*Math.PI;
                }
                phi = 2.0*Math.PI;
                for (int j = 0; j < stacks; j++)
                {
                    double last_phi = phi - (2.0*Math.PI/stacks);
                    if (j == (stacks-1))
                    {
                        last_phi = 2.0*Math.PI;
                    }

                    // Distance from the Y axis at tube angle phi: innerRadius at phi=0, where cos
                    // is 1, and outerRadius at phi=π. With innerRadius 1 and outerRadius 3 the
                    // tube radius is 1, and phi=π/2 gives distance 2 at height 1.
                    outerradius = innertorusradius*(float) Math.Cos(phi)*(-1.0f) + innertorusradius + innerRadius;
                    outerradius1 = innertorusradius*(float) Math.Cos(last_phi)*(-1.0f) + innertorusradius + innerRadius;
                    // Corners: v1 at (theta, phi), v2 at (theta, last_phi), v3 at (last_theta,
                    // phi), v4 at (last_theta, last_phi). All are relative to the origin for now.
                    p1x = outerradius*(float) Math.Cos(theta);
                    p1y = innertorusradius*(float) Math.Sin(phi);
                    p1z = outerradius*(float) Math.Sin(theta);
                    p2x = outerradius1*(float) Math.Cos(theta);
                    p2y = innertorusradius*(float) Math.Sin(last_phi);
                    p2z = outerradius1*(float) Math.Sin(theta);
                    p3x = outerradius*(float) Math.Cos(last_theta);
                    p3y = innertorusradius*(float) Math.Sin(phi);
                    p3z = outerradius*(float) Math.Sin(last_theta);
                    p4x = outerradius1*(float) Math.Cos(last_theta);
                    p4y = innertorusradius*(float) Math.Sin(last_phi);
                    p4z = outerradius1*(float) Math.Sin(last_theta);

                    v1.Set(p1x, p1y, p1z);
                    v2.Set(p2x, p2y, p2z);
                    v3.Set(p3x, p3y, p3z);
                    v4.Set(p4x, p4y, p4z);

                    // Normals reuse the p variables. The same angles on a tube one unit fatter,
                    // around the same center circle, minus the surface corner, leave a unit vector
                    // pointing away from the tube's core; at phi=0 it points toward the Y axis.
                    outerradius = outertorusradius*(float) Math.Cos(phi)*(-1.0f) + outertorusradius + (innerRadius - 1);
                    outerradius1 = outertorusradius*(float) Math.Cos(last_phi)*(-1.0f) + outertorusradius + (innerRadius - 1);
                    p4x = outerradius1*(float) Math.Cos(last_theta);
                    p4y = (innertorusradius + 1)*(float) Math.Sin(last_phi);
                    p4z = outerradius1*(float) Math.Sin(last_theta);
                    p4x -= v4.X;
                    p4y -= v4.Y;
                    p4z -= v4.Z;

                    p1x = outerradius*(float)Math.Cos(theta);
                    p1y = (innertorusradius + 1)*(float)Math.Sin(phi);
                    p1z = outerradius*(float)Math.Sin(theta);
                    p1x -= v1.X;
                    p1y -= v1.Y;
                    p1z -= v1.Z;

                    p2x = outerradius1*(float) Math.Cos(theta);
                    p2y = (innertorusradius + 1)*(float) Math.Sin(last_phi);
                    p2z = outerradius1*(float) Math.Sin(theta);
                    p2x -= v2.X;
                    p2y -= v2.Y;
                    p2z -= v2.Z;

                    p3x = outerradius*(float) Math.Cos(last_theta);
                    p3y = (innertorusradius + 1)*(float) Math.Sin(phi);
                    p3z = outerradius*(float) Math.Sin(last_theta);
                    p3x -= v3.X;
                    p3y -= v3.Y;
                    p3z -= v3.Z;

                    n1.Set(p1x, p1y, p1z);
                    n2.Set(p2x, p2y, p2z);
                    n3.Set(p3x, p3y, p3z);
                    n4.Set(p4x, p4y, p4z);

                    // center is added only after the normals have been taken from v1..v4; adding
                    // it earlier would shift every normal by center.
                    v1 += center;
                    v2 += center;
                    v3 += center;
                    v4 += center;

                    // Inward flips all four normals and passes the corners in the reverse order of
                    // the outward branch, so the facing changes together with the normals.
                    if (Facing.Inward == facing)
                    {
                        n1.FlipDirection();
                        n2.FlipDirection();
                        n3.FlipDirection();
                        n4.FlipDirection();
                        destGroup.AddQuad(v1, v2, v4, v3, n1, n2, n4, n3, clr);
                    }
                    else
                    {
                        destGroup.AddQuad(v3, v4, v2, v1, n3, n4, n2, n1, clr);
                    }
                    phi = last_phi;
                }
                theta = last_theta;
            }
        }


        /// <summary>
        /// Overload that builds an outward-facing torus.
        /// </summary>
        public static void CreateTorus(Model.Group destGroup, float innerRadius, float outerRadius, int slices,
                                       int stacks, TextureMode texMode, Vector3D center, uint clr)
        {
            CreateTorus(destGroup, innerRadius, outerRadius, slices, stacks, texMode, center, Facing.Outward, clr);
        }
    }
}
