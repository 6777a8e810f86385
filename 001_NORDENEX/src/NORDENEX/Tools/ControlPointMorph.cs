/*
 * Interactive tool that warps the first selected image by dragging control points. BuildMesh and
 * FixTris triangulate the points over the image into a vertex mesh whose texture coordinates keep
 * the points' original positions. Dragging moves the matching vertices and re-renders into the
 * primary texture through DoRender. Releasing reads that texture back into the image and reloads
 * the tertiary texture as the new source. In one-point mode each click adds an undo item and
 * starts a fresh one-point mesh; otherwise clicks collect points while m_adding is set, and later
 * clicks grab a nearby point.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using DorvoTor;
using TELSABEX;
using NORDENEX.Base;
using NORDENEX.Undos;

namespace NORDENEX.Tools
{
	class ControlPointMorph : InteractiveRenderingTool
	{
		bool m_adding;
		/// <summary>
		/// x and y hold the current position, and z and w hold x/w and y/h from the click. E.g.
		/// (50, 25) on a 200×100 area gives (50, 25, 0.25, 0.25). Moves change only x and y.
		/// </summary>
		List<float4> m_pts;
		PT1Vertex[] m_verts;
		/// <summary>
		/// -1 means no point is grabbed, and MouseMove then does nothing.
		/// </summary>
		int m_grabIndex;
		/// <summary>
		/// Captured at Activate, this chooses DoRender's path: render straight into the primary
		/// texture, or render and then combine through SelectionWeigh.
		/// </summary>
		bool m_selEmptyOnActivate;
		readonly string m_meshName = "CPMMesh";
		bool m_onePtMode = true;	// if it's true, then it ignore m_adding's val

		public ControlPointMorph(RenderingSystem rs) : base(rs)
		{
			m_adding = true;
			m_verts = null;
			m_grabIndex = -1;
			m_pts = new List<float4>();
			m_selEmptyOnActivate = true;
		}

		public override void Activate(Form ParentForm)
		{
			// One-point mode never adds; otherwise each activation starts in adding mode.
			m_adding = !m_onePtMode;
			m_selEmptyOnActivate = ActiveDocument.Selection.IsEmpty;
		}

		public override bool AllowsMenus { get { return false; } }

		// retriangulates the image for rendering
		private void BuildMesh()
		{
			// build two base triangles to stretch the image across
			int x, y;
			int wImg = ActiveDocument.Images.GetWidth(ActiveDocument.FirstSelectedIndex);
			int hImg = ActiveDocument.Images.GetHeight(ActiveDocument.FirstSelectedIndex);
			List<Triangle2D> bt = new List<Triangle2D>();	// built triangles

			bt.Add(new Triangle2D(new Vector2D(0, 0), new Vector2D(wImg, 0),
				new Vector2D(0, hImg)));
			bt.Add(new Triangle2D(new Vector2D(wImg, 0), new Vector2D(wImg, hImg),
				new Vector2D(0, hImg)));

			for (x = 0; x < m_pts.Count; x++)
			{
				Vector2D pt = new Vector2D(m_pts[x].x, m_pts[x].y);

				// search for triangle pt lies in triangle, and subdivide
				for (y = 0; y < bt.Count; y++)
				{
					// Only the first triangle whose Contains accepts the point is split. Two
					// triangles are appended and the original becomes (Pt1, pt, Pt3), giving three
					// around the point before FixTris reworks the list.
					if (bt[y].Contains(pt))
					{
						Triangle2D t = bt[y];
						bt.Add(new Triangle2D(t.Pt1, t.Pt2, pt));
						bt.Add(new Triangle2D(t.Pt2, pt, t.Pt3));
						t.Pt2 = pt;
						bt[y] = t;
						FixTris(bt);

						break;
					}
				}
			}

			// now build the triangles and texture coord at the same time
			m_verts = new PT1Vertex[bt.Count * 3];
			int index = 0;
			foreach (Triangle2D t in bt)
			{
				// Texture coordinates are the vertex position divided by the image size, so a
				// fresh mesh draws the image undistorted. E.g. in a 200×100 image, a point at (50,
				// 50) maps to (0.25, 0.5).
				m_verts[index] = new PT1Vertex(t.Pt1.X, t.Pt1.Y, 1, t.Pt1.X / wImg,
					t.Pt1.Y / hImg);
				m_verts[index + 1] = new PT1Vertex(t.Pt2.X, t.Pt2.Y, 1, t.Pt2.X / wImg,
					t.Pt2.Y / hImg);
				m_verts[index + 2] = new PT1Vertex(t.Pt3.X, t.Pt3.Y, 1, t.Pt3.X / wImg,
					t.Pt3.Y / hImg);

				index += 3;
			}

			// build the mesh
			m_rs.Device.Device2D.CreateMesh(m_meshName, m_verts);
			// After a build, later clicks in multi-point mode grab points instead of adding them.
			m_adding = false;
			DoRender(m_rs.Device);
		}

		public override void Deactivate()
		{
			// Only the points are cleared; the mesh and m_verts stay until the next BuildMesh.
			m_pts.Clear();
		}

		public void DoRender(BaseDevice rd)
		{
			BaseDevice2D d2d = rd.Device2D;
			// Pushing first lets PopRenderTarget at the end restore the caller's target.
			rd.PushRenderTarget();
			rd.SetRenderTarget(RenderingSystem.PrimaryTextureName);
			EffectController ec = rd.GetEffectController("MainEffect");
			// The tertiary texture is the unwarped source, and the primary texture receives the
			// result.
			ec.SetTexture("g_ImgTexture", RenderingSystem.TertiaryTextureName);
			ec.SetTexture("g_SelTexture", RenderingSystem.SelectionTextureName);
			// One/Zero blending overwrites the target with the mesh output.
			rd.SetBlendFactor(BlendFactor.One, BlendFactor.Zero);
			ec.SetTechnique("DefaultLinear");

			if (m_selEmptyOnActivate)
			{
				rd.SetRenderTarget(RenderingSystem.PrimaryTextureName);
				rd.BeginScene(false, true, false, Color.FromArgb(0));
				d2d.RenderMesh(m_meshName);
			}
			else
			{
				// The warped image goes to the secondary texture first. SelectionWeigh then draws
				// it into the primary texture with the original (g_Img2) and selection textures
				// bound.
				rd.SetRenderTarget(RenderingSystem.SecondaryTextureName);
				rd.BeginScene(false, true, false, Color.FromArgb(0));
				d2d.RenderMesh(m_meshName);
				rd.EndScene(false);
				rd.SetRenderTarget(RenderingSystem.PrimaryTextureName);
				rd.BeginScene(false, true, false, Color.FromArgb(0));
				ec.SetTechnique("SelectionWeigh");
				ec.SetTexture("g_ImgTexture", RenderingSystem.SecondaryTextureName);
				ec.SetTexture("g_Img2", RenderingSystem.TertiaryTextureName);
				d2d.DrawTexture(RenderingSystem.SecondaryTextureName, 0, 0,
					1.0f);
			}

			rd.EnableAlphaBlending();
			rd.EndScene(false);
			rd.SetFillMode(FillMode.Solid);
			rd.PopRenderTarget();
		}

		public override void MouseDown(MouseEventArgs e, float x, float y, int w, int h,
			BaseDevice rd)
		{
			if (m_onePtMode)
			{
				// for 1 pt mode, only 1 pt allowed at a time
				ActiveDocument.BeginUndoAdd();
				// The undo item is added on every click, before the point list is reset and the
				// mesh rebuilt.
				ActiveDocument.Undos.Add(new ReplaceImage("Undo point morph",
					ActiveDocument, ActiveDocument.FirstSelectedIndex, false));
				ActiveDocument.EndUndoAdd();

				m_pts.Clear();
				// The new point sits at the click itself, so the rebuilt mesh stays undistorted
				// until the mouse moves.
				m_pts.Add(new float4(x, y, x / w, y / h));
				m_grabIndex = 0;
				BuildMesh();
			}
			else
			{
				if (m_adding)
				{
					m_pts.Add(new float4(x, y, x / w, y / h));
					return;
				}

				m_grabIndex = -1;

				Vector2D v0 = new Vector2D(x, y);
				for (int i = 0; i < m_pts.Count; i++)
				{
					Vector2D v1 = new Vector2D(m_pts[i].x, m_pts[i].y);
					// The first point within 5 units, in list order, is grabbed. A miss leaves
					// m_grabIndex at -1.
					if ((v0 - v1).Length < 5)
					{
						m_grabIndex = i;
						return;
					}
				}
			}
		}

		public override void MouseMove(MouseEventArgs e, float x, float y, int w, int h,
			BaseDevice rd)
		{
			// if we have grabbed a pt, morph the image
			if (-1 != m_grabIndex)
			{
				Vector2D v = new Vector2D(m_pts[m_grabIndex].x, m_pts[m_grabIndex].y);
				// Vertices are matched by exact equality with the point's stored position, so
				// every triangle corner at that point moves together. m_pts is updated only after
				// the loop, because the match needs the old coordinates.
				for (int i = 0; i < m_verts.Length; i++)
				{
					if (v.X == m_verts[i].X && v.Y == m_verts[i].Y)
					{
						m_verts[i].X = x;
						m_verts[i].Y = y;
					}
				}

				m_pts[m_grabIndex] = new float4(x, y, m_pts[m_grabIndex].z,
					m_pts[m_grabIndex].w);
				DoRender(m_rs.Device);
			}
		}

		unsafe public override void MouseUp(MouseEventArgs e, float x, float y, int w, int h,
			BaseDevice rd)
		{
			// While still collecting points in multi-point mode, releasing does nothing.
			if (!m_onePtMode)
			{
				if (m_adding)
					return;
			}
			
			Document doc = ActiveDocument;
			if (doc.FirstSelectedIndex < 0) return;

			// now render to the actual image
			DoRender(rd);
			uint* actual = doc.Images.GetDataPointer(doc.FirstSelectedIndex);
			// The primary texture is read straight into the image's pixel buffer.
			m_rs.Device.GetTextureData(RenderingSystem.PrimaryTextureName, actual);

			// reload so we can actually apply more effects later
			m_rs.MakeTexture(doc, doc.FirstSelectedIndex, RenderingSystem.TertiaryTextureName);

			m_grabIndex = -1;
		}

		public override void RenderOverlay(BaseDevice rd)
		{
			if (m_onePtMode) return;

			EffectController ec = rd.GetEffectController("MainEffect");

			// This is a 2000 ms cycle: pulse/318.309886 spans 0 to about 2π. light is 255 at pulse
			// 0, 0 at pulse 1000, and close to 255 again by 1999.
			uint pulse = (uint)(DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond) % 2000;
			int light = (int)((127.5) * Math.Cos(pulse / 318.309886) + 127.5);
			Color clr = Color.FromArgb(255, 0, light, light);
			float4 clrf4 = float4.FromColor(clr);
			ec.SetFloat4("g_clr", clrf4);	// light blue
			ec.SetTechnique("SolidRGBA");	// highlight color

			foreach (float4 f4 in m_pts)
			{
				rd.Device2D.FrameCircle(f4.x, f4.y, 2, clr);
			}
		}

		public override CursorType CursorType 
		{ 
			get { return CursorType.None; } 
		}

		private void FixTris(List<Triangle2D> tris)
		{
			int x, y;

			// search through all tris and make sure they are valid
			// non-obtuse delaunay
			for (x = 0; x < tris.Count; x++)
			{
				for (y = x + 1; y < tris.Count; y++)
				{
					double angle = 0;
					// When a pair shares an edge with an angle above π, that edge is flipped. Both
					// triangles are rebuilt across the non-shared points p0 and p1, each keeping
					// one shared endpoint.
					if (tris[x].SharesEdgeWith(tris[y], ref angle) && angle > System.Math.PI)
					{
						Vector2D e1 = new Vector2D(), e2 = new Vector2D();	// The points shared by tri x and y
						tris[x].SharesEdgeWith(tris[y], ref e1, ref e2);

						// also, we should pull out the points that are not shared
						Vector2D p0 = tris[x].GetOppositePoint(e1, e2);
						Vector2D p1 = tris[y].GetOppositePoint(e1, e2);
						tris[x] = new Triangle2D(p0, p1, e1);
						tris[y] = new Triangle2D(p0, p1, e2);

						// cascade the effect out
						x = -1;
						break;
					}
				}
			}
		}

		public override System.Drawing.Bitmap Icon
		{
			get { return Properties.Resources.star24_2; }
		}

		public override string Name
		{
			get { return "Point morph tool"; }
		}

		public override void PopulateToolStrip(ToolStrip configToolStrip)
		{
			ToolStripLabel tslbl = new ToolStripLabel("Quick Help: Click and drag to morph " +
				"the image");
			configToolStrip.Items.Add(tslbl);
		}

		private void tsbAnchor_Click(object sender, EventArgs e)
		{
			ToolStripButton tsb = (ToolStripButton)sender;
			tsb.Checked = true;
			tsb.Enabled = false;

			BuildMesh();
		}
	}
}
