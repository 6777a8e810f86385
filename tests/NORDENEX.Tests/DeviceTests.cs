/*
 * Tests SlimDXDevice against the SlimDX stub: textures and render targets round-trip their pixels,
 * rectangle updates are clipped, the render-target stack survives renames and frees, drawing sets
 * the world transform and clears stray shaders, and names and effects are tracked with the right
 * return codes. xUnit builds a fresh device on a new Panel for every test and disposes both
 * afterwards, so no state carries over between tests. Because the stub draws nothing, several
 * tests look at the stub device's stored state, reached by reflection, instead of at pixels.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DorvoTor;
using Xunit;

namespace NORDENEX.Tests
{
	public class DeviceTests : IDisposable
	{
		readonly Panel m_panel = new Panel();
		readonly SlimDXDevice m_dev;

		public DeviceTests()
		{
			// 16 is the back-buffer width that later asserts expect whenever no named render
			// target is active.
			m_dev = new SlimDXDevice(m_panel, 16, 8, true);
		}

		public void Dispose()
		{
			m_dev.Dispose();
			m_panel.Dispose();
		}

		/// <summary>
		/// Copies a texture's pixels into a new array and fails the test unless the device returns
		/// Success. GetTextureData gets no length, so count must be at least the texture's width
		/// times height.
		/// </summary>
		unsafe uint[] Read(string name, int count)
		{
			uint[] data = new uint[count];
			fixed (uint* p = data)
				Assert.Equal(ReturnCode.Success, m_dev.GetTextureData(name, p));
			return data;
		}

		SlimDX.Direct3D9.Device Direct3DDevice()
		{
			// The private field is looked up by its name, so renaming m_device in SlimDXDevice
			// makes GetField return null and every test using this helper fail.
			FieldInfo f = typeof(SlimDXDevice).GetField("m_device", BindingFlags.NonPublic | BindingFlags.Instance);
			return (SlimDX.Direct3D9.Device)f.GetValue(m_dev);
		}

		// Width of the surface the Direct3D device draws into now.
		int TargetWidth()
		{
			return Direct3DDevice().GetRenderTarget(0).Description.Width;
		}

		[Fact]
		public unsafe void CreatedTexturesGiveTheirPixelsBack()
		{
			// The colours include half and zero alpha, so a readback that dropped or forced alpha
			// would differ.
			uint[] colors = { 0xFF102030, 0x80405060, 0x00000001, 0xFFFFFFFF, 0x12345678, 0x9ABCDEF0 };
			byte[] alphas = { 1, 2, 3, 4, 250, 255 };
			fixed (uint* c = colors)
				m_dev.CreateTexture("color", 3, 2, TextureType.Color, c);
			fixed (byte* a = alphas)
				m_dev.CreateTexture("alpha", 3, 2, TextureType.Alpha, a);

			Assert.Equal(colors, Read("color", 6));
			// An alpha texture reads back with its value in the top byte and zero colour, e.g. 250
			// becomes 0xFA000000.
			Assert.Equal(alphas.Select(a => (uint)a << 24), Read("alpha", 6));
		}

		[Fact]
		public unsafe void UpdateTextureRectangleChangesOnlyItsClippedRectangle()
		{
			// image holds 1 to 12 row by row, so each value is its 4-wide index plus one, and
			// every pixel that changes can be matched to the source position it came from.
			uint[] image = Enumerable.Range(1, 12).Select(i => (uint)i).ToArray();
			uint[] back = Enumerable.Repeat(100u, 12).ToArray();
			fixed (uint* img = image, b = back)
			{
				m_dev.CreateTexture("tex", 4, 3, TextureType.Color, b);
				m_dev.CreateRenderTarget("rt", 4, 3, false);
				// The render target is filled to 100 everywhere, so both textures start from the
				// same background.
				m_dev.UpdateTextureData("rt", b);
				foreach (string name in new[] { "tex", "rt" })
				{
					// The rectangle at (1,0) of size 2x2 copies source pixels from the same
					// positions, indices 1, 2, 5 and 6, giving 2, 3, 6 and 7. The source is
					// therefore read with the texture's own row width, not packed to the
					// rectangle.
					m_dev.UpdateTextureRectangle(name, new Rectangle(1, 0, 2, 2), img);
					// This rectangle runs far past the 4x3 texture and is clipped to the single
					// pixel (3,2), index 11, which takes the value 12.
					m_dev.UpdateTextureRectangle(name, new Rectangle(3, 2, 5, 5), img);
					Assert.Equal(new uint[] { 100, 2, 3, 100, 100, 6, 7, 100, 100, 100, 100, 12 }, Read(name, 12));
				}
			}
		}

		[Fact]
		public unsafe void RenderTargetReadsBackWhatWasWritten()
		{
			uint[] pixels = { 0xFF0000FF, 0x8000FF00, 0x01FF0000, 0xFFFFFFFF };
			m_dev.CreateRenderTarget("rt", 2, 2, true);
			fixed (uint* p = pixels)
				Assert.Equal(ReturnCode.Success, m_dev.UpdateTextureData("rt", p));

			Assert.True(m_dev.IsRenderTarget("rt"));
			Assert.Equal(pixels, Read("rt", 4));
		}

		[Fact]
		public void PopRenderTargetRestoresThePushedTarget()
		{
			m_dev.CreateRenderTarget("wide", 8, 4, false);
			m_dev.CreateRenderTarget("small", 2, 2, false);
			m_dev.SetRenderTarget("wide");
			// The push saves "wide" as the current target; the first pop restores it, and the
			// second pop finds the stack empty and returns false.
			m_dev.PushRenderTarget();
			m_dev.SetRenderTarget("small");
			Assert.Equal(2, TargetWidth());
			Assert.True(m_dev.PopRenderTarget());
			Assert.Equal(8, TargetWidth());
			Assert.False(m_dev.PopRenderTarget());

			// The pushed name follows a rename of the current target.
			m_dev.RenameTexture("wide", "renamed");
			m_dev.PushRenderTarget();
			// An empty name selects the back buffer, whose width is 16.
			m_dev.SetRenderTarget(string.Empty);
			Assert.Equal(16, TargetWidth());
			Assert.True(m_dev.PopRenderTarget());
			Assert.Equal(8, TargetWidth());

			// Freeing the current target falls back to the back buffer.
			m_dev.FreeTexture("renamed");
			Assert.Equal(16, TargetWidth());
		}

		[Fact]
		public void DrawRectangleUsesTheCurrentWorldMatrix()
		{
			// M41 = 5 is a translation of 5 along x; with row vectors the translation sits in the
			// fourth row.
			m_dev.Device3D.SetWorldMatrix(new TELSABEX.Matrix4x4 { M11 = 1, M22 = 1, M33 = 1, M44 = 1, M41 = 5 });
			m_dev.Device3D.DrawRectangle(new TELSABEX.Rectangle3D(new TELSABEX.Vector3D(), new TELSABEX.Vector3D(1, 0, 0), new TELSABEX.Vector3D(0, 1, 0)), "none");
			// The stub draws nothing, so the stored World transform is the only place the matrix
			// can show up.
			Assert.Equal(5f, Direct3DDevice().GetTransform(SlimDX.Direct3D9.TransformState.World).M41);
		}

		[Fact]
		public void DrawPointWithoutEffectClearsShadersLeftByAnEffect()
		{
			SlimDX.Direct3D9.Device d3d = Direct3DDevice();
			// Shaders are set straight on the stub device to stand for those an effect leaves
			// behind.
			d3d.PixelShader = new SlimDX.Direct3D9.PixelShader();
			d3d.VertexShader = new SlimDX.Direct3D9.VertexShader();
			m_dev.Device3D.DrawPoint(new TELSABEX.Vector3D(), 0xFFFFFFFF);
			Assert.Null(d3d.PixelShader);
			Assert.Null(d3d.VertexShader);
		}

		[Fact]
		public unsafe void NamesFollowRenameAndFree()
		{
			m_dev.CreateRenderTarget("a", 1, 1, false);
			m_dev.CreateRenderTarget("b", 1, 1, false);
			Assert.Equal(ReturnCode.Success, m_dev.RenameTexture("a", "c"));
			// Renaming onto a taken name fails and leaves "b" untouched, as the name list below
			// shows.
			Assert.Equal(ReturnCode.NameConflict, m_dev.RenameTexture("b", "c"));
			Assert.False(m_dev.TextureExists("a"));
			Assert.True(m_dev.TextureExists("c"));
			// The order of GetTextureNames is not relied on, so it is sorted before comparing.
			Assert.Equal(new[] { "b", "c" }, m_dev.GetTextureNames().OrderBy(n => n));

			Assert.True(m_dev.FreeTexture("c"));
			// A second free of the same name returns false instead of failing silently with true.
			Assert.False(m_dev.FreeTexture("c"));
			Assert.False(m_dev.TextureExists("c"));
			Assert.Equal(new[] { "b" }, m_dev.GetTextureNames());
			m_dev.FreeAllTextures();
			Assert.Empty(m_dev.GetTextureNames());
		}

		[Fact]
		public void EffectControllerIsFoundByName()
		{
			string errors;
			// The stub accepts any effect source, so the tiny technique text is enough to register
			// both names.
			m_dev.CreateEffect("MainEffect", "technique t {}", out errors);
			m_dev.CreateEffect("ToolEffect", "technique t {}", out errors);
			Assert.Equal(ReturnCode.Success, m_dev.SetEffectWVPMatrixName("MainEffect", "wvp"));

			// The cast is needed because the WVP variable name lives on the SlimDX controller
			// type, not on the interface GetEffectController returns.
			SlimDXEffectController main = (SlimDXEffectController)m_dev.GetEffectController("MainEffect");
			Assert.Equal("wvp", main.WorldViewProjectionVarName);
			Assert.NotSame(main, m_dev.GetEffectController("ToolEffect"));

			Assert.Equal(ReturnCode.Success, m_dev.FreeEffect("MainEffect"));
			Assert.Null(m_dev.GetEffectController("MainEffect"));
			Assert.NotNull(m_dev.GetEffectController("ToolEffect"));
		}

		[Fact]
		public unsafe void UnknownNamesAreReported()
		{
			// Four uints cover the 2x2 texture, and the same buffer serves as source and
			// destination in the calls below.
			uint[] buf = new uint[4];
			fixed (uint* p = buf)
			{
				m_dev.CreateTexture("plain", 2, 2, TextureType.Color, p);
				Assert.Equal(ReturnCode.NameNotFound, m_dev.GetTextureData("none", p));
				Assert.Equal(ReturnCode.NameNotFound, m_dev.UpdateTextureData("none", p));
				Assert.Equal(ReturnCode.NameNotFound, m_dev.UpdateTextureRectangle("none", new Rectangle(0, 0, 1, 1), p));
			}
			Assert.Equal(ReturnCode.NameNotFound, m_dev.RenameTexture("none", "other"));
			Assert.Equal(ReturnCode.NameNotFound, m_dev.SetRenderTarget("none"));
			// A plain texture exists but cannot be drawn into, which is reported apart from a
			// missing name.
			Assert.Equal(ReturnCode.InvalidObjectType, m_dev.SetRenderTarget("plain"));
			Assert.False(m_dev.IsRenderTarget("plain"));
			// An unknown name gives Size.Empty, not an error code.
			Assert.Equal(Size.Empty, m_dev.GetTextureDimensions("none"));

			Assert.Equal(ReturnCode.NameNotFound, m_dev.FreeEffect("none"));
			Assert.Equal(ReturnCode.NameNotFound, m_dev.SetEffectWVPMatrixName("none", "wvp"));
			Assert.Null(m_dev.GetEffectController("none"));
		}
	}
}
