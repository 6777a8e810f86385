/*
 * Draws 2D primitives onto a Direct3D 9 device through SlimDX: lines, flat or gradient quads,
 * textured quads and rectangles, triangles and named vertex meshes. Coordinates come in
 * render-target pixels. Textures and effects are looked up by name in dictionaries handed in by
 * the caller, while meshes are kept in an internal dictionary. Each draw first loads identity,
 * centered orthographic or pixel orthographic transforms and copies the same matrix into the
 * active effect's world-view-projection variable, then runs pass 0 of that effect or clears both
 * shaders for fixed-function drawing. Every draw except DrawLine turns culling off and restores it
 * afterwards.
 */
namespace DorvoTor {
	using System;
	using System.Collections.Generic;
	using System.Drawing;

	using SlimDX;
	using SlimDX.Direct3D9;

	using TELSABEX;

	//==========================================================================
	internal class SlimDXDevice2D : BaseDevice2D, IDisposable {

		//----------------------------------------------------------------------
		private const float m_ConstDepth = 0f;

		//----------------------------------------------------------------------
		public SlimDXDevice2D(
			Device device, float width, float height,
			Dictionary<string, SlimDX.Direct3D9.Texture> texturesDictionary,
			Dictionary<string, SlimDXEffectController> effectsDictionary) {
			// Stores the caller's device and both dictionaries by reference, so textures or
			// effects added to them later become drawable by name here. The width and height are
			// the render-target size in pixels that every coordinate conversion and projection
			// matrix divides by.
			m_D3DDevice = device;
			m_Textures = texturesDictionary;
			m_Effects = effectsDictionary;
			m_BBWidth = width;
			m_BBHeight = height;
			m_meshes = new Dictionary<string, Array>();
			// No effect is active at first, so draws take the fixed-function path until
			// SetActiveEffect succeeds.
			m_ActiveEffect = null;
		}

		//-----------------------------------------------------------------------
		~SlimDXDevice2D() {
			// Finalization passes false, and Dispose(bool) then does nothing, since the fields
			// only hold references.
			Dispose(false);
		}

		/// <summary>
		/// Returns the SlimDX Effect of the active controller, or null when SetActiveEffect has not
		/// succeeded or was last called with an unknown name.
		/// </summary>
		public Effect ActiveEffect {
			get {
				if (m_ActiveEffect == null) {
					return null;				
				} else {
					return m_ActiveEffect.Effect;
				}				
			}
		}//ActiveEffect

		//-----------------------------------------------------------------------
		public override string ActiveEffectName {
			// Finds the name by scanning the effects dictionary for the entry whose value is the
			// very same controller instance. The scan is linear in the number of effects, and if
			// one controller sits under several keys the first in enumeration order wins. Returns
			// an empty string when no effect is active.
			get {
				foreach (KeyValuePair<string, SlimDXEffectController> kvp in
					m_Effects) {
					if (object.ReferenceEquals(kvp.Value, m_ActiveEffect)) {
						return kvp.Key;
					}
				}
				return string.Empty;
			}
		}//ActiveEffectName

		//-----------------------------------------------------------------------
		private void ConvertPoint(ref float x, ref float y) {
			// Maps pixel coordinates straight to clip space for use with the identity transforms
			// from SetupIMatrices, flipping Y to point up and shifting by half a pixel. With an
			// 800x600 target, (0,0) becomes (-1.00125, 1.00167) and (400,300) becomes (-0.00125,
			// 0.00167).
			x = (2 * x - m_BBWidth - 1) / m_BBWidth;
			y = (-2 * y + m_BBHeight + 1) / m_BBHeight;
		}//ConvertPoint

		//-----------------------------------------------------------------------
		public override ReturnCode CreateMesh(
			string meshName, PT1Vertex[] vertices) {
			// Stores the caller's array itself under the name, replacing any mesh already there.
			// Later edits to that array show up in RenderMesh, which reads it as a triangle list.
			m_meshes[meshName] = vertices;
			return ReturnCode.Success;
		}//CreateMesh

		//-----------------------------------------------------------------------
		// Reclaims resources. Implementation of IDisposable interface.
		// Releases object-owned resources, such as open files and streams.
		public void Dispose() {
			Dispose(true);
			// The finalizer is suppressed because Dispose(false) has nothing further to release.
			GC.SuppressFinalize(this);
		}

		//-----------------------------------------------------------------------
		// Reclaims resources. Set disposing equal to true to release
		// all resources. Set to false when called from Finalize.
		protected virtual void Dispose(bool disposing) {
			// Only references are cleared: the device, textures and effects are not disposed here,
			// so their creator keeps ownership. Draw methods read these fields, so the object must
			// not be drawn with afterwards.
			if (disposing) {
				// Dispose all managed objects.
				m_Textures = null;
				m_Effects = null;
				m_D3DDevice = null;
				m_ActiveEffect = null;
			}
		}//Dispose

		//-----------------------------------------------------------------------
		public override ReturnCode DrawLine(
			float X1, float Y1, float X2, float Y2, uint color) {
			// Moves the origin to the target's centre with Y pointing up, the space the OrthoLH
			// matrix from SetUpMatrices expects. For an 800x600 target, pixel (0,0) becomes (-400,
			// 300), which projects to the top-left corner (-1, 1). Unlike ConvertPoint, no
			// half-pixel shift is applied.
			X1 -= m_BBWidth / 2f;
			X2 -= m_BBWidth / 2f;
			Y1 =  -Y1 + m_BBHeight / 2f;
			Y2 =  -Y2 + m_BBHeight / 2f;

			// Must run before drawing so the device transforms and the effect's matrix variable
			// both hold the centered orthographic projection.
			SetUpMatrices();

			PCVertex[] vertices = new PCVertex[2];
			vertices[0].Color = color;
			vertices[0].Position = new Vector3D(X1, Y1, m_ConstDepth);
			vertices[1].Color = color;
			vertices[1].Position = new Vector3D(X2, Y2, m_ConstDepth);

			// Vertices carry only position and a diffuse color, and stage 0 is unbound so no
			// texture from an earlier draw stays set.
			m_D3DDevice.VertexFormat = VertexFormat.Position| VertexFormat.Diffuse;
			m_D3DDevice.SetTexture(0, null);

			// With an active effect only pass 0 runs, and Begin is told not to save device state.
			// Without one, both shaders are cleared so fixed-function processing with the
			// transforms above draws the line.
			if (m_ActiveEffect != null) {
				Effect activeEffect = m_ActiveEffect.Effect;
				activeEffect.Begin(FX.DoNotSaveState);
				activeEffect.BeginPass(0);			
			} else {
				m_D3DDevice.PixelShader = null;
				m_D3DDevice.VertexShader = null;
			}

			// One LineList primitive uses both vertices.
			m_D3DDevice.DrawUserPrimitives<PCVertex>(
						PrimitiveType.LineList, 1, vertices);

			// These calls close the Begin and BeginPass above and must stay paired with them.
			if (m_ActiveEffect != null) {
				Effect activeEffect = m_ActiveEffect.Effect;
				activeEffect.EndPass();
				activeEffect.End();
			}

			return ReturnCode.Success;
		}//DrawLine

		//-----------------------------------------------------------------------
		public override ReturnCode DrawQuad(string texName, PointF p1, PointF p2, PointF p3, PointF p4, uint clr) {
			// An empty or unknown texture name leaves tex null, so the quad is drawn untextured
			// instead of returning NameNotFound like the DrawTexture methods.
			SlimDX.Direct3D9.Texture tex = null;
			if (!string.IsNullOrEmpty(texName) && m_Textures.ContainsKey(texName)) {
				tex = m_Textures[texName];
			}

			// The uint color is cast to int for the shared private overload, which casts it back.
			// The bits are unchanged in the default unchecked context.
			return DrawQuad(
				tex, p1.X, p1.Y, p2.X, p2.Y, p3.X, p3.Y, p4.X, p4.Y, (int)clr, null);
		}//DrawQuad

		//-----------------------------------------------------------------------
		public override ReturnCode DrawQuad(
			float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4,
			uint clr1, uint clr2, uint clr3, uint clr4) {
        
			// Identity transforms are used because ConvertPoint below already yields clip-space
			// coordinates.
			SetupIMatrices();

			ConvertPoint(ref x1, ref y1);
			ConvertPoint(ref x2, ref y2);
			ConvertPoint(ref x3, ref y3);
			ConvertPoint(ref x4, ref y4);

			// Get the old culling mode and store it
			Cull oldCullMode = (Cull) m_D3DDevice.GetRenderState(RenderState.CullMode);

			// Turn off culling so we see the front and back of the mesh
			m_D3DDevice.SetRenderState<Cull>(RenderState.CullMode, Cull.None);
        
			// Callers pass corners in order around the edge, but a strip needs them zig-zagged, so
			// corner 4 is placed before corner 3. This gives triangles (p1,p2,p4) and (p2,p4,p3).
			// Each corner keeps its own color, so colors blend across the quad.
			PCVertex[] vertices = new PCVertex[4];
			// 0
			vertices[0].Position = new Vector3D(x1, y1, m_ConstDepth );
			vertices[0].Color = clr1;
			// 1
			vertices[1].Position = new Vector3D(x2, y2, m_ConstDepth);
			vertices[1].Color = clr2;
			// 2
			vertices[2].Position = new Vector3D(x4, y4, m_ConstDepth);
			vertices[2].Color = clr4;
			// 3
			vertices[3].Position = new Vector3D(x3, y3, m_ConstDepth);
			vertices[3].Color = clr3;
        
			// No texture coordinates are sent, so stage 0 is unbound.
			m_D3DDevice.VertexFormat = VertexFormat.Position| VertexFormat.Diffuse;
			m_D3DDevice.SetTexture(0, null);

			if (m_ActiveEffect != null) {
				Effect activeEffect = m_ActiveEffect.Effect;
				activeEffect.Begin(FX.DoNotSaveState);
				// The loop runs exactly once and draws pass 0 only, however many passes the effect
				// defines.
				for (int j = 0; j < 1; j++) {
					activeEffect.BeginPass(j);
					m_D3DDevice.DrawUserPrimitives<PCVertex>(PrimitiveType.TriangleStrip, 2, vertices);
					activeEffect.EndPass();
				}
				activeEffect.End();
			} else {
				m_D3DDevice.PixelShader = null;
				m_D3DDevice.VertexShader = null;
				m_D3DDevice.DrawUserPrimitives<PCVertex>( PrimitiveType.TriangleStrip, 2, vertices);
			}

			// Restore the modified render states
			m_D3DDevice.SetRenderState<Cull>(RenderState.CullMode, oldCullMode);
			return ReturnCode.Success;
		}//DrawQuad

		//-----------------------------------------------------------------------
		public override ReturnCode DrawQuad(
			string texName,
			float X1, float Y1, float X2, float Y2, float X3, float Y3, float X4, float Y4, uint clr,
			float[] TexCoords) {
			// As in the PointF overload, a missing texture name draws the quad untextured.
			Texture tex = null;
			if (!string.IsNullOrEmpty(texName) && m_Textures.ContainsKey(texName)) {
				tex = m_Textures[texName];
			}
			// TexCoords, when given, must hold at least eight floats: one (u, v) pair per corner
			// in the same order as the points.
			return DrawQuad(tex, X1, Y1, X2, Y2, X3, Y3, X4, Y4, (int)clr, TexCoords);
		}//DrawQuad

		//-----------------------------------------------------------------------
		private ReturnCode DrawQuad(
			SlimDX.Direct3D9.Texture tex,
			float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4,
			int clr, float[] texCoords) {

			// Follows the same steps as the colored overload, but with one texture coordinate set
			// and a single color shared by all four vertices.
			SetupIMatrices();

			ConvertPoint(ref x1, ref y1);
			ConvertPoint(ref x2, ref y2);
			ConvertPoint(ref x3, ref y3);
			ConvertPoint(ref x4, ref y4);

			// Get the old culling mode and store it
			Cull oldCullMode = (Cull)
				m_D3DDevice.GetRenderState(RenderState.CullMode);

			// Turn off culling so we see the front and back of the mesh
			m_D3DDevice.SetRenderState<Cull>(RenderState.CullMode, Cull.None);
        
			// Vertices use the same zig-zag order as the colored overload: p1, p2, p4, p3.
			PCT1Vertex[] vertices = new PCT1Vertex[4];
			// 0
			vertices[0].Position = new Vector3D(x1, y1, m_ConstDepth);
			vertices[0].Color = (uint)clr;
			// 1
			vertices[1].Position = new Vector3D(x2, y2, m_ConstDepth);
			vertices[1].Color = (uint)clr;
			// 2
			vertices[2].Position = new Vector3D(x4, y4, m_ConstDepth);
			vertices[2].Color = (uint)clr;
			// 3
			vertices[3].Position = new Vector3D(x3, y3, m_ConstDepth);
			vertices[3].Color = (uint)clr;
        
			// Pairs are read in corner order, so elements 6 and 7 (corner 4) go to vertex 2 and
			// elements 4 and 5 (corner 3) go to vertex 3, matching the swapped vertex order.
			if (texCoords != null) { // filling up texture coords
				// 0
				vertices[0].Tu = texCoords[0];
				vertices[0].Tv = texCoords[1];
				// 1
				vertices[1].Tu = texCoords[2];
				vertices[1].Tv = texCoords[3];
				// 2
				vertices[2].Tu = texCoords[6];
				vertices[2].Tv = texCoords[7];
				// 3
				vertices[3].Tu = texCoords[4];
				vertices[3].Tv = texCoords[5];
			} else { // filling up dummy texture coords
				// 0
				vertices[0].Tu = 0;
				// Without coordinates the whole texture is mapped with corner 1 at (0,0), corner 2
				// at (1,0), corner 3 at (1,1) and corner 4 at (0,1). An upright image therefore
				// expects the points as top-left, top-right, bottom-right, bottom-left.
				vertices[0].Tv = 0;
				// 1
				vertices[1].Tu = 1;
				vertices[1].Tv = 0;
				// 2
				vertices[2].Tu = 0;
				vertices[2].Tv = 1;
				// 3
				vertices[3].Tu = 1;
				vertices[3].Tv = 1;
			}
        
			// Texture1 declares one coordinate set to match PCT1Vertex. Tex may be null, as
			// FillRectangle passes.
			m_D3DDevice.VertexFormat = VertexFormat.Position | VertexFormat.Diffuse | VertexFormat.Texture1;
			m_D3DDevice.SetTexture(0, tex);

			if (m_ActiveEffect != null) {
				Effect activeEffect = m_ActiveEffect.Effect;
				activeEffect.Begin(FX.DoNotSaveState);				
				for (int j = 0; j < 1; j++) {				
					activeEffect.BeginPass(j);
					m_D3DDevice.DrawUserPrimitives<PCT1Vertex>(PrimitiveType.TriangleStrip, 2, vertices);
					activeEffect.EndPass();
				}
				activeEffect.End();
			} else {
				m_D3DDevice.PixelShader = null;
				m_D3DDevice.VertexShader = null;
				m_D3DDevice.DrawUserPrimitives<PCT1Vertex>(PrimitiveType.TriangleStrip, 2, vertices);
			}

			// Restore the modified render states
			m_D3DDevice.SetRenderState<Cull>(RenderState.CullMode, oldCullMode);

			return ReturnCode.Success;
		}//DrawQuad

		//-----------------------------------------------------------------------
		public override ReturnCode DrawTexture(string texName,
		                               float x, float y, float zoom) {
			// An unknown texture returns NameNotFound and draws nothing; a null name makes the
			// dictionary's ContainsKey throw.
			if (!m_Textures.ContainsKey(texName)) {
				return ReturnCode.NameNotFound;
			}
			// The top mip level's size, scaled by zoom, sets the drawn size in pixels. A 64x32
			// texture at (10, 20) with zoom 2 covers (10,20) to (138,84).
			SlimDX.Direct3D9.SurfaceDescription surfInfo =
				m_Textures[texName].GetLevelDescription(0);
			float width = surfInfo.Width;
			float height = surfInfo.Height;
			// Color -1 is 0xFFFFFFFF, opaque white, given to every vertex.
			DrawQuad(m_Textures[texName], x, y, x +
				zoom * width, y, x + zoom * width, y + zoom * height, x,
				y + zoom * height, -1, null);
			return ReturnCode.Success;
		}//DrawTexture

		//-----------------------------------------------------------------------
		public override ReturnCode DrawTexture(string texName, Rectangle2D rect) {
			// Null texture coordinates map the whole texture onto the rectangle.
			return DrawTexture(texName, rect, null);
		}//DrawTexture

		//-----------------------------------------------------------------------
		public override ReturnCode DrawTexture(
			string texName, Rectangle2D rect, float[] texCoords) {
			if (!m_Textures.ContainsKey(texName)) {
				return ReturnCode.NameNotFound;
			}

			// Corners are passed as p1 to p4 in the order GetCornerPoints fills them, so texCoords
			// pairs follow that same order.
			Vector2D[] points = new Vector2D[4];
			rect.GetCornerPoints(points);
			DrawQuad(
				m_Textures[texName], points[0].X, points[0].Y, points[1].X,
				points[1].Y, points[2].X, points[2].Y, points[3].X,
				points[3].Y, -1, texCoords);
			return ReturnCode.Success;
		}//DrawTexture

		//-----------------------------------------------------------------------
		public override ReturnCode DrawRectangle(
			string texName, System.Drawing.Rectangle rect, uint clr,
			float[] texCoords1, float[] texCoords2) {
			// Returns NameNotFound without drawing when the texture is unknown; a null name makes
			// ContainsKey throw.
			if (!m_Textures.ContainsKey(texName)) {
				return ReturnCode.NameNotFound;
			}
			return DrawRectangle(
				m_Textures[texName], rect, clr, texCoords1, texCoords2);
		}//DrawRectangle

		//-----------------------------------------------------------------------
		private ReturnCode DrawRectangle(
			SlimDX.Direct3D9.Texture tex, System.Drawing.Rectangle rect,
			uint clr, float[] texCoords1, float[] texCoords2) {

			// Only the top-left and bottom-right corners are converted, since the other two
			// corners of an axis-aligned rectangle reuse their coordinates.
			SetupIMatrices();
			float x1 = rect.Left, y1 = rect.Top, x2 = rect.Right, y2 = rect.Bottom;
			ConvertPoint(ref x1, ref y1);
			ConvertPoint(ref x2, ref y2);

			// Get the old culling mode and store it
			Cull oldCullMode = (Cull)
				m_D3DDevice.GetRenderState(RenderState.CullMode);

			// Turn off culling so we see the front and back of the mesh
			m_D3DDevice.SetRenderState<Cull>(RenderState.CullMode, Cull.None);
        
			// Here the vertices are built directly in strip order: top-left, top-right,
			// bottom-left, bottom-right.
			PCT2Vertex[] vertices = new PCT2Vertex[4];
			// 0
			vertices[0].Position = new Vector3D(x1, y1, m_ConstDepth);
			vertices[0].Color = clr;
			// 1
			vertices[1].Position = new Vector3D(x2, y1, m_ConstDepth);
			vertices[1].Color = clr;
			// 2
			vertices[2].Position = new Vector3D(x1, y2, m_ConstDepth);
			vertices[2].Color = clr;
			// 3
			vertices[3].Position = new Vector3D(x2, y2, m_ConstDepth);
			vertices[3].Color = clr;
        
			// Both coordinate arrays use DrawQuad's around-the-edge corner order, so elements 6
			// and 7 still belong to the bottom-left vertex at index 2.
			if (texCoords1 != null) { // filling up texture coords
				// 0
				vertices[0].Tu1 = texCoords1[0];
				vertices[0].Tv1 = texCoords1[1];
				// 1
				vertices[1].Tu1 = texCoords1[2];
				vertices[1].Tv1 = texCoords1[3];
				// 2
				vertices[2].Tu1 = texCoords1[6];
				vertices[2].Tv1 = texCoords1[7];
				// 3
				vertices[3].Tu1 = texCoords1[4];
				vertices[3].Tv1 = texCoords1[5];
			} else { // filling up dummy texture coords
				// 0
				vertices[0].Tu1 = 0;
				vertices[0].Tv1 = 0;
				// 1
				vertices[1].Tu1 = 1;
				vertices[1].Tv1 = 0;
				// 2
				vertices[2].Tu1 = 0;
				vertices[2].Tv1 = 1;
				// 3
				vertices[3].Tu1 = 1;
				vertices[3].Tv1 = 1;
			}

			// The second set is filled the same way and defaults to the full 0..1 range when null.
			if (texCoords2 != null) { // filling up texture coords
				// 0
				vertices[0].Tu2 = texCoords2[0];
				vertices[0].Tv2 = texCoords2[1];
				// 1
				vertices[1].Tu2 = texCoords2[2];
				vertices[1].Tv2 = texCoords2[3];
				// 2
				vertices[2].Tu2 = texCoords2[6];
				vertices[2].Tv2 = texCoords2[7];
				// 3
				vertices[3].Tu2 = texCoords2[4];
				vertices[3].Tv2 = texCoords2[5];
			} else { // filling up dummy texture coords
				// 0
				vertices[0].Tu2 = 0;
				vertices[0].Tv2 = 0;
				// 1
				vertices[1].Tu2 = 1;
				vertices[1].Tv2 = 0;
				// 2
				vertices[2].Tu2 = 0;
				vertices[2].Tv2 = 1;
				// 3
				vertices[3].Tu2 = 1;
				vertices[3].Tv2 = 1;
			}
        
			// Texture2 declares two coordinate sets to match PCT2Vertex, but this method binds a
			// texture to stage 0 only.
			m_D3DDevice.VertexFormat = VertexFormat.Position
				| VertexFormat.Diffuse
				| VertexFormat.Texture2
				;
			m_D3DDevice.SetTexture(0, tex);

			if (m_ActiveEffect != null) {
				Effect activeEffect = m_ActiveEffect.Effect;
				activeEffect.Begin(FX.DoNotSaveState);				
				for (int j = 0; j < 1; j++) {				
					activeEffect.BeginPass(j);
					m_D3DDevice.DrawUserPrimitives<PCT2Vertex>(
						PrimitiveType.TriangleStrip, 2, vertices);
					activeEffect.EndPass();
				}
				activeEffect.End();
			} else {
				m_D3DDevice.PixelShader = null;
				m_D3DDevice.VertexShader = null;
				m_D3DDevice.DrawUserPrimitives<PCT2Vertex>(
						PrimitiveType.TriangleStrip, 2, vertices);
			}

			// Restore the modified render states
			m_D3DDevice.SetRenderState<Cull>(RenderState.CullMode, oldCullMode);

			return ReturnCode.Success;
		}//DrawRectangle

		//-----------------------------------------------------------------------
		public ReturnCode DrawTexture(string texName, RectangleF rect) {
			// This overload is not an override and always maps the full texture, passing corners
			// top-left, top-right, bottom-right, bottom-left.
			if (!m_Textures.ContainsKey(texName)) {
				return ReturnCode.NameNotFound;
			}
			DrawQuad(m_Textures[texName], rect.X, rect.Y, rect.Right, rect.Top,
				rect.Right, rect.Bottom, rect.Left, rect.Bottom, -1, null);

			return ReturnCode.Success;
		}

		//-----------------------------------------------------------------------
		public override ReturnCode DrawTextureStretched(string texName, uint color) {
			if (!m_Textures.ContainsKey(texName)) {
				return ReturnCode.NameNotFound;
			}
			SurfaceDescription desc;
			// The surface from GetRenderTarget is disposed right after its description is read, so
			// only the size is kept.
			using (Surface target = m_D3DDevice.GetRenderTarget(0)) {
				desc = target.Description;
			}
			float width = desc.Width;
			float height = desc.Height;
			// The quad spans the current render target from (0,0) to its width and height.
			// DrawQuad still converts by m_BBWidth and m_BBHeight, so those must match the target
			// for the texture to fill it exactly.
			DrawQuad(m_Textures[texName], 0, 0, width, 0, width, height,
				0, height, (int)color, null);
			return ReturnCode.Success;
		}//DrawTextureStretched

		//-----------------------------------------------------------------------
		public override ReturnCode DrawTexturePDPAR(
			string texName, PointF pt, float dimension, uint color) {
			if (!m_Textures.ContainsKey(texName)) {
				return ReturnCode.NameNotFound;
			}
			SurfaceDescription surfInfo;
			surfInfo = m_Textures[texName].GetLevelDescription(0);
			float width = surfInfo.Width;
			float height = surfInfo.Height;
			// Fits the texture in a dimension-by-dimension square, keeping its aspect ratio and
			// centering it along the shorter side. A 200x100 texture with dimension 50 becomes
			// 50x25 and moves down by 12.5. A square texture takes the else branch and fills the
			// square with no offset.
			if (width > height) {
				height *= dimension / width;
				width = dimension;
				pt.Y += (dimension - height)/2;
			} else {
				width *= dimension / height;
				height = dimension;
				pt.X += (dimension - width) / 2;
			}
			// Pt is a struct parameter, so the offsets above change only the local copy.
			DrawQuad(m_Textures[texName], pt.X, pt.Y, pt.X + width,
				pt.Y, pt.X + width, pt.Y + height, pt.X, pt.Y + height,
				(int)color, null);
			return ReturnCode.Success;
		}//DrawTexturePDPAR

		//-----------------------------------------------------------------------
		public override ReturnCode DrawTransformedLine(Vector3D p1, Vector3D p2,
			float size, uint clr) {
			// A size of zero or less throws instead of drawing.
			if (size <= 0) {
				throw new ArgumentException("Line size value must be greater than 0");
			}

			// Identity transforms mean p1 and p2 are taken as clip-space points, not pixels; only
			// size is in pixels.
			SetupIMatrices();

			Vector2D v1 = new Vector2D(p1.X, p1.Y);
			Vector2D v2 = new Vector2D(p2.X, p2.Y);

			// The normal is the line direction rotated by 90 degrees, then made unit length.
			Vector2D normal = new Vector2D(p1.Y - p2.Y, p2.X - p1.X);
			normal.Normalize();
			// Each component is scaled by 2 over the target size, turning size pixels into clip
			// units. The band therefore extends size pixels on each side, so its full width is
			// twice size. For an 800x600 target, a horizontal line with size 2 gets an offset of
			// (0, 4/600).
			Vector2D dif = new Vector2D((normal*size).X*2/m_BBWidth,(normal*size).Y*2/m_BBHeight);

			Vector2D pt1 = v1+dif;
			Vector2D pt2 = v2+dif;
			Vector2D pt3 = v2-dif;
			Vector2D pt4 = v1-dif;

			// Get the old culling mode and store it
			Cull oldCullMode = (Cull)
				m_D3DDevice.GetRenderState(RenderState.CullMode);

			// Turn off culling so we see the front and back of the mesh
			m_D3DDevice.SetRenderState<Cull>(RenderState.CullMode, Cull.None);
        
			// Corners alternate sides so the strip forms the band, with pt1 and pt2 on one side
			// and pt4 and pt3 on the other. Z comes from each end point rather than m_ConstDepth.
			PCT1Vertex[] vertices = new PCT1Vertex[4];
			// 0
			vertices[0].Position = new Vector3D(pt1.X, pt1.Y, p1.Z);
			vertices[0].Color = clr;
			// 1
			vertices[1].Position = new Vector3D(pt2.X, pt2.Y, p2.Z);
			vertices[1].Color = clr;
			// 2
			vertices[2].Position = new Vector3D(pt4.X, pt4.Y, p1.Z);
			vertices[2].Color = clr;
			// 3
			vertices[3].Position = new Vector3D(pt3.X, pt3.Y, p2.Z);
			vertices[3].Color = clr;

			{ // filling up texture coords
				// 0
				vertices[0].Tu = 0;
				vertices[0].Tv = 0;
				// 1
				vertices[1].Tu = 1;
				vertices[1].Tv = 0;
				// 2
				vertices[2].Tu = 0;
				vertices[2].Tv = 1;
				// 3
				vertices[3].Tu = 1;
				vertices[3].Tv = 1;
			}
        
			m_D3DDevice.VertexFormat = VertexFormat.Position | VertexFormat.Diffuse | VertexFormat.Texture1;
			// No texture is bound here, even though full 0..1 coordinates are supplied.
			m_D3DDevice.SetTexture(0, null);

			if (m_ActiveEffect != null) {
				Effect activeEffect = m_ActiveEffect.Effect;
				activeEffect.Begin(FX.DoNotSaveState);
				for (int j = 0; j < 1; j++) {
					activeEffect.BeginPass(j);
					m_D3DDevice.DrawUserPrimitives<PCT1Vertex>(PrimitiveType.TriangleStrip, 2, vertices);
					activeEffect.EndPass();
				}
				activeEffect.End();
			} else {
				m_D3DDevice.PixelShader = null;
				m_D3DDevice.VertexShader = null;
				m_D3DDevice.DrawUserPrimitives<PCT1Vertex>( PrimitiveType.TriangleStrip, 2, vertices);
			}

			// Restore the modified render states
			m_D3DDevice.SetRenderState<Cull>(RenderState.CullMode, oldCullMode);
			return ReturnCode.Success;
		}//DrawTransformedLine

		//-----------------------------------------------------------------------
		public override void FillRectangle(Rectangle2D rect, Color color) {
			// Draws an untextured quad through DrawQuad with the color's ARGB value, with corners
			// in GetCornerPoints order.
			Vector2D[] points = new Vector2D[4];
			rect.GetCornerPoints(points);
			DrawQuad(null,
				points[0].X, points[0].Y,
				points[1].X, points[1].Y,
				points[2].X, points[2].Y,
				points[3].X, points[3].Y,
				color.ToArgb(), null);
		}//FillRectangle

		//-----------------------------------------------------------------------
		public override void FillRectangle(RectangleF rect, Color color) {
			// Corners go top-left, top-right, bottom-right, bottom-left, the order DrawQuad swaps
			// into strip order.
			DrawQuad(null,
				rect.Left, rect.Top,
				rect.Right, rect.Top,
				rect.Right, rect.Bottom,
				rect.Left, rect.Bottom,
				color.ToArgb(), null);
		}//FillRectangle

		//-----------------------------------------------------------------------
		public override ReturnCode FillTriangle(
			float X1, float Y1, float X2, float Y2,
			float X3, float Y3, uint clr) {
			// Uses the same conversion and culling handling as DrawQuad. One TriangleList
			// primitive takes all three vertices, so no reordering is needed.
			SetupIMatrices();

			ConvertPoint(ref X1, ref Y1);
			ConvertPoint(ref X2, ref Y2);
			ConvertPoint(ref X3, ref Y3);

			// Get the old culling mode and store it
			Cull oldCullMode = (Cull)
				m_D3DDevice.GetRenderState(RenderState.CullMode);

			// Turn off culling so we see the front and back of the mesh
			m_D3DDevice.SetRenderState<Cull>(RenderState.CullMode, Cull.None);
        
			PCVertex[] vertices = new PCVertex[3];
			// 0
			vertices[0].Position = new Vector3D(X1, Y1, m_ConstDepth);
			vertices[0].Color = clr;
			// 1
			vertices[1].Position = new Vector3D(X2, Y2, m_ConstDepth);
			vertices[1].Color = clr;
			// 2
			vertices[2].Position = new Vector3D(X3, Y3, m_ConstDepth);
			vertices[2].Color = clr;
        
			m_D3DDevice.VertexFormat = VertexFormat.Position | VertexFormat.Diffuse;
			m_D3DDevice.SetTexture(0, null);

			if (m_ActiveEffect != null) {
				Effect activeEffect = m_ActiveEffect.Effect;
				activeEffect.Begin(FX.DoNotSaveState);
				activeEffect.BeginPass(0);
				m_D3DDevice.DrawUserPrimitives<PCVertex>( PrimitiveType.TriangleList, 1, vertices);
				activeEffect.EndPass();
				activeEffect.End();
			} else {
				m_D3DDevice.PixelShader = null;
				m_D3DDevice.VertexShader = null;
				m_D3DDevice.DrawUserPrimitives<PCVertex>( PrimitiveType.TriangleList, 1, vertices);
			}
			
			// Restore the modified render states
			m_D3DDevice.SetRenderState<Cull>(RenderState.CullMode, oldCullMode);
			return ReturnCode.Success;
		}//FillTriangle

		//-----------------------------------------------------------------------
		public override ReturnCode RenderMesh(string meshName) {
			// Unknown names return NameNotFound. The stored Array is cast back to PT1Vertex[], the
			// only type CreateMesh stores.
			if (!m_meshes.ContainsKey(meshName)) {
				return ReturnCode.NameNotFound;
			}
			PT1Vertex[] vertices = (PT1Vertex[])m_meshes[meshName];

			// Mesh vertices stay in render-target pixels with Y growing down, placed by the
			// projection from SetupPCMatrices rather than by ConvertPoint.
			SetupPCMatrices();

			// Get the old culling mode and store it
			Cull oldCullMode = (Cull)
				m_D3DDevice.GetRenderState(RenderState.CullMode);

			// Turn off culling so we see the front and back of the mesh
			m_D3DDevice.SetRenderState<Cull>(RenderState.CullMode, Cull.None);

			// The format declares position and one texture coordinate set with no diffuse color,
			// and no texture is bound.
			m_D3DDevice.VertexFormat = VertexFormat.Position
									 | VertexFormat.Texture1;
			m_D3DDevice.SetTexture(0, null);

			if (m_ActiveEffect != null) {
				Effect activeEffect = m_ActiveEffect.Effect;
				activeEffect.Begin(FX.DoNotSaveState);				
				for (int j = 0; j < 1; j++) {
					activeEffect.BeginPass(j);
					// Integer division gives the triangle count, so a mesh of 10 vertices draws 3
					// triangles and the last vertex is ignored.
					m_D3DDevice.DrawUserPrimitives<PT1Vertex>(
						SlimDX.Direct3D9.PrimitiveType.TriangleList, vertices.Length/3, vertices);
					activeEffect.EndPass();
				}
				activeEffect.End();
			} else {
				m_D3DDevice.PixelShader = null;
				m_D3DDevice.VertexShader = null;
				m_D3DDevice.DrawUserPrimitives<PT1Vertex>(
					SlimDX.Direct3D9.PrimitiveType.TriangleList, vertices.Length/3, vertices);
			}

			// Restore the modified render states
			m_D3DDevice.SetRenderState<Cull>(RenderState.CullMode, oldCullMode);
			return ReturnCode.Success;
		}//RenderMesh

		//-----------------------------------------------------------------------
		public override ReturnCode SetActiveEffect(string effectName) {
			// A null or unknown name clears the active effect before returning NameNotFound, so
			// later draws fall back to fixed-function.
			if (effectName == null || !m_Effects.ContainsKey(effectName)) {
				m_ActiveEffect = null;
				return ReturnCode.NameNotFound;
			}

			m_ActiveEffect = m_Effects[effectName];

			// The centered orthographic matrix is written now, but every draw overwrites this
			// variable with its own matrix during its setup step.
			if (!string.IsNullOrEmpty(m_ActiveEffect.WorldViewProjectionVarName)) {
				Matrix m = Matrix.OrthoLH(m_BBWidth, m_BBHeight, 0.0f, 1.0f);
				m_ActiveEffect.Effect.SetValue<Matrix>(
					m_ActiveEffect.WorldViewProjectionVarName, m);
			}

			return ReturnCode.Success;
		}//SetActiveEffect

		/// <summary>
		/// Must be called when the target is resized, since ConvertPoint, the line offsets and all
		/// projection matrices divide by these values. The active effect's matrix is refreshed at
		/// the next draw.
		/// </summary>
		public void SetNewRenderTargetSize(float width, float height) {
			m_BBWidth = width;
			m_BBHeight = height;
		}

		//-----------------------------------------------------------------------
		private void SetupIMatrices() {
			// Identity for all three transforms passes positions through unchanged, so callers
			// must already have converted them to clip space.
			m_D3DDevice.SetTransform(TransformState.Projection, Matrix.Identity);
			m_D3DDevice.SetTransform(TransformState.View, Matrix.Identity);
			m_D3DDevice.SetTransform(TransformState.World, Matrix.Identity);
			// updating active effect
			if (m_ActiveEffect != null && !string.IsNullOrEmpty(m_ActiveEffect.WorldViewProjectionVarName)) {
				// The effect receives the same identity matrix, so shader and fixed-function paths
				// place vertices alike.
				m_ActiveEffect.Effect.SetValue(m_ActiveEffect.WorldViewProjectionVarName, Matrix.Identity);
			}
		}//SetupIMatrices

		//-----------------------------------------------------------------------
		public void SetupPCMatrices() {
			// Left 0.5, right width+0.5, bottom height+0.5 and top 0.5 map pixels with Y down. For
			// an 800x600 target, x 0.5 goes to -1 and 800.5 to 1, while y 0.5 goes to 1 and 600.5
			// to -1.
			Matrix wmp = Matrix.OrthoOffCenterLH(0.5f, m_BBWidth + 0.5f, m_BBHeight + 0.5f, 0.5f, 0, 1);
			m_D3DDevice.SetTransform(TransformState.Projection, wmp);
			m_D3DDevice.SetTransform(TransformState.View, Matrix.Identity);
			m_D3DDevice.SetTransform(TransformState.World, Matrix.Identity);
			// updating active effect
			if (m_ActiveEffect != null && !string.IsNullOrEmpty(m_ActiveEffect.WorldViewProjectionVarName)) {
				m_ActiveEffect.Effect.SetValue(m_ActiveEffect.WorldViewProjectionVarName, wmp);
			}
		}//SetupPCMatrices

		//-----------------------------------------------------------------------
		public void SetUpMatrices() {
			// Centered on the origin, this maps x in -width/2..width/2 and y in
			// -height/2..height/2 to -1..1, which is why DrawLine recentres its points first.
			Matrix wmp = Matrix.OrthoLH(m_BBWidth, m_BBHeight, 0, 1);
			m_D3DDevice.SetTransform(TransformState.Projection, wmp);
			m_D3DDevice.SetTransform(TransformState.View, Matrix.Identity);
			m_D3DDevice.SetTransform(TransformState.World, Matrix.Identity);
			// updating active effect
			if (m_ActiveEffect != null && !string.IsNullOrEmpty(m_ActiveEffect.WorldViewProjectionVarName)) {
				m_ActiveEffect.Effect.SetValue(m_ActiveEffect.WorldViewProjectionVarName, wmp);
			}
		}//SetUpMatrices

		//-----------------------------------------------------------------------
		private SlimDXEffectController m_ActiveEffect;
		/// <summary>
		/// Render-target size in pixels, set by the constructor and by SetNewRenderTargetSize.
		/// </summary>
		private float m_BBHeight;
		private float m_BBWidth;
		/// <summary>
		/// The device every draw uses; not owned here, and only cleared by Dispose.
		/// </summary>
		private Device m_D3DDevice;
		private Dictionary<string, SlimDXEffectController>
			m_Effects;
		/// <summary>
		/// Stored as Array but always holding the PT1Vertex[] given to CreateMesh.
		/// </summary>
		private Dictionary<string, Array> m_meshes;
		/// <summary>
		/// Shared with the caller and looked up by name on every textured draw.
		/// </summary>
		private Dictionary<string, SlimDX.Direct3D9.Texture>
			m_Textures;
		//-----------------------------------------------------------------------
	}//class SlimDXDevice2D
	//==========================================================================
}//namespace DorvoTor
//==============================================================================
