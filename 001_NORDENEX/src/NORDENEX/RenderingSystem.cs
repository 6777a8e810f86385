using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using NORDENEX.Base;
using DorvoTor;

namespace NORDENEX {
	/// <summary>
	/// class designed to provide the functionality for rendering
	/// it largely places it so data is only on the GPU once
	/// </summary>
	internal class RenderingSystem {
		public enum eState {
			Normal = 1,
			ModifierHLSL = 2,
			RenderingModifier = 3
		}

		// ========= PATH-DEPENDANT TEXTURES ======= //
		
		// The backbuffers that hlsl tools and rendermodifiers will use
		// Every function should return to primary after use
		private static readonly string m_primaryTexName = "MainImage";
		private static readonly string m_secondaryTexName = "MainImageBackup";
		private static readonly string m_tertiaryTexName = "MainImage3";
		public static readonly string SelectionTextureName = "Selection";

		// ========= END PATH-DEPENDANT TEXTURES ======= //

		private eState m_State = eState.Normal;
		private DorvoTor.BaseDevice m_device = null;
		private bool m_ShowSelection = true;
		private DateTime m_ShowSelectionChangeTime = DateTime.Now;

		public float CursorRad;
		public static Size MaxTextureSize = new Size( 4096, 4096 ); // default, will be updated

		public RenderingModifier ActiveRM = null;
		public static HLSLModifier ActiveModifier = null;

		// a List of Rectangel indicating the regions need updated from the Image
		// to the MainImageTexture in the graphics card
		private List<Rectangle> m_dirtyList = null;

		/// <summary>
		/// Overwrites the static MaxTextureSize with this device's limit, so the most recently
		/// constructed instance sets it for all callers.
		/// </summary>
		public RenderingSystem( Control renderControl, int w, int h ) {
			m_device = new SlimDXDevice( renderControl, w, h, true );
			m_ShowSelection = true;
			m_ShowSelectionChangeTime = DateTime.Now;
			m_State = eState.Normal;
			ActiveRM = null;
			MaxTextureSize = m_device.MaxTextureSize;
			m_dirtyList = new List<Rectangle>();
		}

		/// <summary>
		/// Drops zero-width or zero-height rectangles and exact duplicates only; overlapping
		/// rectangles are all kept, and their areas are later summed, overlap included.
		/// </summary>
		public void AddDirtyRegion( Rectangle rect ) {
			if( rect.Width != 0 && rect.Height != 0 
				&& false == m_dirtyList.Contains( rect )) 
			{
				m_dirtyList.Add( rect );
			}
		}

		public void AddDirtyRegions( List<Rectangle> rects ) {
			foreach( Rectangle rect in rects ) {
				AddDirtyRegion( rect );
			}
		}


		public BaseDevice Device {
			get {
				return m_device;
			}
		}

		/// <summary>
		/// Frees the three working textures only; the selection, foreground and background textures
		/// are left in place.
		/// </summary>
		public void FreeStateTextures() {
			m_device.FreeTexture( m_primaryTexName );
			m_device.FreeTexture( m_secondaryTexName );
			m_device.FreeTexture( m_tertiaryTexName );
		}

		// sets up the rendering system for a specific active tool
		//  - frees textures not needed
		//  - sets texture to lockable/unlockable
		//  - may make rendertargets
		public bool InitState( NORDENEX.Base.Tool activeTool, Document doc ) {
			// make the main image texture a render target (I don't think it has to be)
			if( activeTool is SelectionTool || activeTool == null )  {
				// Selection tools and no tool only need the selected layer as a plain texture; with
				// no selected layer it stays freed. True is returned whatever MakeTexture reports.
				if( doc.FirstSelectedIndex < 0 ) m_device.FreeTexture( m_primaryTexName );
				else MakeTexture( doc, doc.FirstSelectedIndex, m_primaryTexName );
				return true;
			}
			// if it's a drawing tool, then lock the image, and unlock the downsample
			else if( activeTool is DrawingTool ) {
				return InitTexturesState( TexturesState.PrimaryLockable, doc );
			} 
			// interactive rendering and hlsl tools get their own
			// and maybe all need a tertiary image (where the selection hasn't been baked)
			else if( activeTool is HLSLDrawingToolOld 
				  || activeTool is InteractiveRenderingTool 
				  || activeTool is HLSLDrawingTool
			) {
				// Working textures are built before the selection mask, and a failure here returns
				// before the mask is touched.
				if( !InitTexturesState( TexturesState.TwoRTTertiaryLockable, doc ) ) {
					return false;
				}
				// With no selection the mask texture is removed, so RenderForRM takes its
				// "Default" path instead of "SelectionWeigh".
				if( doc.Selection == null || doc.Selection.IsEmpty ) {
					m_device.FreeTexture( SelectionTextureName );
				} else {
					MakeSelectionImage( doc, doc.FirstSelectedIndex );
				}
				return true;
			} 
			else {
				// Any other tool type is rejected with an exception rather than a false return.
				throw new ArgumentException( "InitState was called with an invalid tool type" );
			}
		}

		// used privately by InitState
		internal enum TexturesState {
			PrimaryLockable = 0,
			TwoRTTertiaryLockable = 1
		}
		unsafe private bool InitTexturesState( TexturesState state, Document doc ) {
			// free textures
			m_device.FreeTexture( m_primaryTexName );
			m_device.FreeTexture( m_secondaryTexName );
			m_device.FreeTexture( m_tertiaryTexName );

			// With no selected layer all three working textures stay freed and the call still
			// counts as success.
			if( doc.FirstSelectedIndex < 0 /* no viewable layers */ ) {
				return true;
			}

			// create textures
			int texWidth = doc.Images.GetWidth( doc.FirstSelectedIndex );
			int texHeight = doc.Images.GetHeight( doc.FirstSelectedIndex );
			int ImgIndex = doc.FirstSelectedIndex;
			
			// create a lockable texture for the main image
			if( state == TexturesState.PrimaryLockable ) {
				return (MakeTexture( doc, ImgIndex, m_primaryTexName ) == NORDENEXReturnCode.Success);
			} else { // create RT's
				// Primary and secondary are render targets sized to the selected layer. Both start
				// as copies of the layer, and tertiary keeps a lockable copy that the shader
				// passes only read.
				if( ReturnCode.Success != m_device.CreateRenderTarget( m_primaryTexName, texWidth, texHeight, false )) {
					return false;
				}
				if( ReturnCode.Success != m_device.CreateRenderTarget( m_secondaryTexName, texWidth, texHeight, false )) {
					return false;
				}

				// copy contents to each texture
				m_device.UpdateTextureData( m_primaryTexName, doc.Images.GetDataPointer( ImgIndex ) );
				m_device.UpdateTextureData( m_secondaryTexName, doc.Images.GetDataPointer( ImgIndex ) );

				// create lockable copy of main image
				return (MakeTexture( doc, ImgIndex, m_tertiaryTexName ) == NORDENEXReturnCode.Success);
			}
		}

		// NOTE: this should updat the graphics card meaning it completely
		// replaces the content of "MainImage" with the given content
		// it's used for a useful (and slow) process but could be replaced
		// with much better alternatives, such as UpdateImgRect and reload
		// the new document.
		// texName - name of the texture to create in the GPU
		// bSel - the pointer to the raw data where each byte is the alpha value.
		// w, h - width and height of the texture
		public unsafe NORDENEXReturnCode MakeAlphaTexture( string texName, byte* bSel, int w, int h ) {
			// Any texture under this name is freed first, so on bad sizes or failure the old
			// texture is gone and nothing replaces it.
			m_device.FreeTexture( texName );

			// error check
			if( w <= 0 || h <= 0 ) {
				return NORDENEXReturnCode.BadParameter;
			}


			if( m_device.SupportsAlphaTextures ) {
				// If we support alpha textures, just throw it on over.
				// NOTE: this is the main benefit of alphaTextures: we only
				// need one byte for each pixel in the data. Yes it's reduntant
				// with the rest of our data structures, but will be faster and more efficient
				// in video memory

				if( ReturnCode.Success == m_device.CreateTexture( texName, w, h, TextureType.Alpha, bSel )) {
					return NORDENEXReturnCode.Success;
				} else {
					return NORDENEXReturnCode.GenericFailure;
				}
			} else {
				// temporarily create one that supports alpha until we move to something
				// later
				NORDENEXReturnCode retVal;
				// first copy bSel to bSell in 32 bit format, which is 
				// what we currently support
				uint* bSell = (uint*)NORDENEXMemory.Alloc( w*h*4 );
				uint* pTemp = bSell;
				// Without alpha-texture support each mask byte goes into the top byte of a 32-bit
				// colour with the other channels zero, for example 0x80 becomes 0x80000000. The
				// buffer holds w*h*4 bytes and is freed on both outcomes.
				for( int i = 0; i < w*h; i++, pTemp++ )
				{
					*pTemp = ((uint)bSel[i]) << 24;
				}

				if( ReturnCode.Success == m_device.CreateTexture( texName, w, h, TextureType.Color, bSell )) {
					retVal = NORDENEXReturnCode.Success;
				} else {
					retVal = NORDENEXReturnCode.GenericFailure;
				}

				NORDENEXMemory.Free( bSell );
				return retVal;
			}
		}

		// Create a texture of the merged 
		// layers that reside behind the selected layer
		public unsafe NORDENEXReturnCode MakeBGImage( Document doc ) {
			m_device.FreeTexture( "BGImage" );
			int ImgIndex = doc.FirstSelectedIndex;
			// Higher indices lie behind the selected layer. If it is the last layer nothing lies
			// behind, and -1 means no selection, so no "BGImage" is made.
			if( doc.Images.Count - 1 == ImgIndex || -1 == ImgIndex ) {
				return NORDENEXReturnCode.Success;
			}

			// create texture
			int texWidth = doc.Images.GetLargestWidth();
			int texHeight = doc.Images.GetLargestHeight();

			// allocate the buffer for the BG
			uint* pData = (uint*)NORDENEXMemory.Alloc( texWidth * texHeight * 4 );
			if( pData == null ) {
				throw new System.OutOfMemoryException( 
					"Could not allocate " + Convert.ToString( texWidth * texHeight * 4 )
					+ " bytes of memory" );
			}
			// Zeroed so pixels no layer covers stay fully transparent.
			NORDENEXMemory.Zero( (byte*)pData, texWidth*texHeight*4 );

			// merge the backgrounds image
			NORDENEXReturnCode retVal = doc.Images.MergeRangeToMemoryImage( 
				ImgIndex + 1, doc.Images.Count - 1, pData, texWidth, texHeight );
			if( retVal != NORDENEXReturnCode.Success ) {
				NORDENEXMemory.Free( pData );
				return retVal;
			}

			// create a texture out of it
			if( ReturnCode.Success != m_device.CreateTexture( 
				"BGImage", texWidth, texHeight, TextureType.Color, pData )) {
				NORDENEXMemory.Free( pData );
				return NORDENEXReturnCode.GenericFailure;
			}

			// cleanup
			NORDENEXMemory.Free( pData );

			return NORDENEXReturnCode.Success;
		}


		public unsafe NORDENEXReturnCode MakeFGImage( Document doc ) {
			m_device.FreeTexture( "FGImage" );
			int ImgIndex = doc.FirstSelectedIndex;
			// Index 0 has nothing in front of it, so no "FGImage" is made and layers 0 to
			// ImgIndex-1 are merged otherwise.
			if( -1 == ImgIndex || 0 == ImgIndex ) {
				return NORDENEXReturnCode.Success;
			}

			// create texture
			int texWidth = doc.Images.GetLargestWidth();
			int texHeight = doc.Images.GetLargestHeight();

			// allocate the buffer for the FG
			uint* pData = (uint*)NORDENEXMemory.Alloc( texWidth * texHeight * 4 );
			if( pData == null ) {
				throw new System.OutOfMemoryException( "Failed to allocate " + Convert.ToString( texWidth * texHeight * 4 ) + " bytes of memory" );
			}
			NORDENEXMemory.Zero( (byte*)pData, texWidth*texHeight*4 );

			// merge the foreground image
			NORDENEXReturnCode retVal = doc.Images.MergeRangeToMemoryImage( 
				0, ImgIndex - 1, pData, texWidth, texHeight );
			if( retVal != NORDENEXReturnCode.Success ) {
				NORDENEXMemory.Free( pData );
				return retVal;
			}

			// create a texture out of it
			if( ReturnCode.Success != m_device.CreateTexture( "FGImage", texWidth, texHeight, TextureType.Color, pData ))
			{
				NORDENEXMemory.Free( pData );
				return NORDENEXReturnCode.GenericFailure;;
			}

			// cleanup
			NORDENEXMemory.Free( pData );
			return NORDENEXReturnCode.Success;
		}

		/// <summary>
		/// The mask is sized to the selection canvas, not to the layer at imgIndex.
		/// </summary>
		public NORDENEXReturnCode MakeSelectionImage( Document doc, int imgIndex ) {
			return MakeSelectionImage( SelectionTextureName, doc, imgIndex );
		}

		// WARNING: this will create alphaTextures, which are only
		// supported on some cards!!!!!
		// does not lock/hlsl setup texture
		public unsafe NORDENEXReturnCode MakeSelectionImage( string texName, Document doc, int imgIndex ) {
			// Success is returned even when MakeAlphaTexture fails.
			// create the texture
			MakeAlphaTexture(
				texName, doc.Selection.Bytes, doc.Selection.CanvasWidth, doc.Selection.CanvasHeight );


			// shader stuff - hookup texture and stuff
			EffectController fx = m_device.GetEffectController( "MainEffect" );
			// Binding here means MainEffect samples the new mask without a later call.
			fx.SetTexture( "g_SelTexture", texName );

			return NORDENEXReturnCode.Success;
		}


		public unsafe NORDENEXReturnCode MakeTexture( Document doc, int index, string texName ) {

			// if we had it locked, free it to make a new one
			m_device.FreeTexture( texName );

			int w = 0, h = 0;
			uint* pImg = doc.Images.GetDataPointer( index, out w, out h );

			// everything is fine - create Texture
			ReturnCode retCode = m_device.CreateTexture( texName, w, h, TextureType.Color, pImg );
			if( retCode != ReturnCode.Success )	{
				return NORDENEXReturnCode.GenericFailure;
			}
			return NORDENEXReturnCode.Success;
		}

		public static string PrimaryTextureName {
			get {
				return m_primaryTexName;
			}
		}

		public void RenderForHLSLModCallback() {
			RenderForHLSLMod( ActiveModifier, false );
		}

		// used to render the primary texture rendered with an HLSL Mod
		// onto the primary texture (NORDENEX.RenderingSystemPrimaryTexName)
		// currentlyRendering determines wether to call endScene/begingScene calls
		// at the beginnin/ending
		public void RenderForHLSLMod( HLSLModifier mod, bool currentlyRendering ) {
			BaseDevice2D d2d = m_device.Device2D;

			// An outer scene is ended first so the passes can switch render targets, and it is
			// begun again at the end.
			if( currentlyRendering ) {
				m_device.EndScene( false );
			}

			m_device.PushRenderTarget();
			// Blending is off so each draw replaces the target pixels instead of mixing with them.
			m_device.DisableAlphaBlending();

			// make secondary a backup
			m_device.SetRenderTarget( m_secondaryTexName );
			m_device.BeginScene( false, true, false, Color.FromArgb( 0 ) );

			// set MainEffects properly
			EffectController fx = m_device.GetEffectController( "MainEffect" );
			fx.SetTechnique( "Default" );
			fx.SetTexture( "g_ImgTexture", m_tertiaryTexName );

			// load the backup and render
			d2d.SetActiveEffect( "MainEffect" );
			d2d.DrawTexture( m_tertiaryTexName, 0, 0, 1.0f );

			m_device.EndScene( false );

			// the current can only be accessed with "primary"
			fx.SetTexture( "g_ImgTexture", m_primaryTexName );

			EffectController modfx = m_device.GetEffectController( "ModHLSL" );
			modfx.SetTechnique( "FinalTechnique" );
			modfx.SetTexture( "g_ImgTexture", m_secondaryTexName );

			// Each pass reads secondary and writes primary. Primary is copied back to secondary
			// between passes only. With PassCount 3: pass, copy, pass, copy, pass. With PassCount
			// 0 primary is left unchanged.
			for( int i = 0; i < mod.PassCount; i++ ) {
				// first get the image unto the main RT
				m_device.SetRenderTarget( m_primaryTexName );
				d2d.SetActiveEffect( "ModHLSL" );
				
				modfx.SetTexture( "g_ImgTexture", m_secondaryTexName );

				m_device.BeginScene( false, true, false, Color.FromArgb( 0 ) );
				d2d.DrawTexture( m_secondaryTexName, 0, 0, 1.0f );
				m_device.EndScene( false );


				// now copy this over
				if( i < mod.PassCount-1 ) {
					m_device.SetRenderTarget( m_secondaryTexName );
					d2d.SetActiveEffect( "MainEffect" );
					m_device.BeginScene( false, true, false, Color.FromArgb( 0 ) );
					d2d.DrawTexture( m_primaryTexName, 0, 0, 1.0f );
					m_device.EndScene( false );
				}
			}

			// free the RenderTarget, reset Device states, restore currentlyRendering
			m_device.PopRenderTarget();
			m_device.EnableAlphaBlending();

			if( currentlyRendering ) {
				m_device.BeginScene( false, false, false, Color.Black );
			}
		}

		/// <summary>
		/// Draws the modifier into "MainImageRT", then composites it into primary. The render
		/// target stack is pushed and popped so the caller's target is restored.
		/// </summary>
		public void RenderForRM( BaseDevice device, RenderingModifier rm ) {
			device.PushRenderTarget();
			BaseDevice2D d2d = device.Device2D;
			EffectController fx = device.GetEffectController( "MainEffect" );

			// we're rendering the given tool to "MainImageRT"
			device.SetRenderTarget( "MainImageRT" );

			// init "MainImageRT" to "MainImage" - different ways based on if render tool
			device.EnableDepthStencil();
			fx.SetTechnique( "Default" );

			// - for main stuff, we memset 0 on the rendering modifier
			device.BeginScene( true, true, false, Color.FromArgb( 0 ) );
			rm.Render( device );
			device.EndScene( false );

			device.DisableDepthStencil();
			device.SetRenderTarget( m_primaryTexName );
			device.BeginScene( false, true, false, Color.Black );

			// shader setup
			d2d.SetActiveEffect( "MainEffect" );
			// With a selection mask, "SelectionWeigh" gets the modifier output, the secondary
			// backup and the mask. Without one the output replaces primary.
			if( device.TextureExists( SelectionTextureName ) ) {
				fx.SetTechnique( "SelectionWeigh" );
				fx.SetTexture( "g_Img2", m_secondaryTexName );
				fx.SetTexture( "g_SelTexture", SelectionTextureName );
			} else {
				fx.SetTechnique( "Default" );
			}
			fx.SetTexture( "g_ImgTexture", "MainImageRT" );

			// and render to our target!
			d2d.DrawTexture( "MainImageRT", 0, 0, 1.0f );
			device.EndScene( false );
			device.PopRenderTarget();
		}

		public static string SecondaryTextureName {
			get {
				return m_secondaryTexName;
			}
		}

		// PROPERTY: ShowSelection
		public bool ShowSelection {
			get { return m_ShowSelection; }
			// The change time moves only on a real change, so setting the same value keeps the old
			// timestamp.
			set {
				if( value != m_ShowSelection ) {
					m_ShowSelection = value;
					m_ShowSelectionChangeTime = DateTime.Now;
				}
			}
		}

		// PROPERTY: ShowSelectionChangeTime (read-only)
		public DateTime ShowSelectionChangeTime {
			get { return m_ShowSelectionChangeTime; }
		}

		// frees the rendering stuff
		public void ShutDown() {
			// m_device is null afterwards, so no other member may be called.
			m_device.Dispose();
			m_device = null;
		}

		// PROPERTY State
		public eState State {
			get {
				return m_State;
			}
			set {
				m_State = value;
			}
		}

		public static string TertiaryTextureName {
			get {
				return m_tertiaryTexName;
			}
		}

		// updates "MainImage" with only the bounding box of the dirty region
		// it does this by determining how much of the image is dirty in this way
		// and then figures out when to send the bounding box of the image or
		// each individual dirty region
		public void UpdateDirtyRegions( Document doc, int imgIndex ) {
			// Starts the bounding box inverted, left and top at the image size and right and
			// bottom at zero, so the first rectangle sets it.
			if( m_dirtyList.Count == 0 ) {
				return;
			}

			// calc the bounding box
			int imgWidth = doc.Images.GetWidth( imgIndex );
			int imgHeight = doc.Images.GetHeight( imgIndex );
			int left = imgWidth, top = imgHeight;
			int right = 0, bottom = 0;

			uint areaTotal = 0;
			foreach( Rectangle rect in m_dirtyList ) {
				areaTotal += (uint) (rect.Width * rect.Height);
				if( rect.Left < left ) {
					left = rect.Left;
				}
				if( rect.Top < top ) {
					top = rect.Top;
				}
				if( rect.Right > right ) {
					right = rect.Right;
				}
				if( rect.Bottom > bottom ) {
					bottom = rect.Bottom;
				}
			}

			// determine wether the dirty regions cover most of the 
			// bounding box - if they do, send the bounding box, otherwise
			// send all their individual regions.
			uint boundingArea = (uint) ((right - left) * (bottom - top));
			// One upload of the bounding box is used when the summed areas reach its area. For
			// example, 10x10 rects at (0,0) and (10,0) give sum 200 and box 200, so one upload. At
			// (0,0) and (90,90) the sum is 200 but the box is 10000, so two uploads.
			if( boundingArea <= areaTotal ) {
				// Only the merged box is clamped to the image bounds.
				if( left < 0 ) {
					left = 0;
				}
				if( top < 0 ) {
					top = 0;
				}
				if( right > imgWidth ) {
					right = imgWidth;
				}
				if( bottom > imgHeight ) {
					bottom = imgHeight;
				}

				UpdateImgRect( doc,
					new Rectangle( left, top, right - left, bottom - top ),
					imgIndex );
			} else {
				// just do each individual box
				foreach( Rectangle rect in m_dirtyList ) {
					UpdateImgRect( doc, rect, imgIndex );
				}
			}

			// The list is cleared only after a non-empty update, so pending regions survive an
			// early return.
			m_dirtyList.Clear();
		}

		// updates the texture of the given img index w.r.t. the current texture
		public unsafe void UpdateImgRect( Document doc, Rectangle uRect, int ImgIndex ) {
			if( uRect.Height == 0 || uRect.Width == 0 ) {
				return;
			}

			int texWidth = 0;
			int texHeight = 0;
			uint* pImg = doc.Images.GetDataPointer( ImgIndex, out texWidth, out texHeight );
			// Always writes into "MainImage", the primary texture, whatever ImgIndex is.
			m_device.UpdateTextureRectangle( m_primaryTexName, uRect, pImg );
		}

		// furthers a apperance update by updating the selection texture if necessary.
		public void UpdateSelection( Document doc ) {
			if( doc.Selection == null || doc.Selection.IsEmpty ) {
				m_device.FreeTexture( SelectionTextureName );
				return;
			}
			MakeSelectionImage( doc, doc.FirstSelectedIndex );
		}
	}
}
