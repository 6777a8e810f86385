/*
 * Shades the main image as a normal map: the constructor compiles an HLSL effect whose pixel
 * shader turns each texel's RGB from 0..1 into a -1..1 normal and lights it by its dot product
 * with a light direction, and RenderDocument gives that effect a clock-derived light vector on
 * every draw, so successive frames show the light moving.
 */
using System;
using System.Drawing;

using NORDENEX.Base;
using DorvoTor;

namespace NORDENEX.RenderPanels
{
	/// <summary>
	/// Render panel that shows the main image as a normal map (RGB = XYZ) lit by a light that
	/// circles above it.
	/// </summary>
	class NormMap : RenderPanel
	{
		const string EffectName = "NormMapEffect";

		const string EffectCode = @"
float4x4 g_mWorldViewProjection;
float4 g_LightDir;
texture g_ImgTexture;
sampler ImgSampler = sampler_state { Texture = <g_ImgTexture>; MinFilter = Linear; MagFilter = Linear; };

struct VS_OUT { float4 Pos : POSITION; float2 UV : TEXCOORD0; };

VS_OUT VS(float4 pos : POSITION, float2 uv : TEXCOORD0)
{
	VS_OUT o;
	o.Pos = mul(pos, g_mWorldViewProjection);
	o.UV = uv;
	return o;
}

float4 PS(float2 uv : TEXCOORD0) : COLOR0
{
	float3 n = normalize(tex2D(ImgSampler, uv).rgb * 2 - 1);
	float l = saturate(dot(n, g_LightDir.xyz));
	return float4(l, l, l, 1);
}

technique Default { pass P0 { VertexShader = compile vs_2_0 VS(); PixelShader = compile ps_2_0 PS(); } }
";

		public NormMap(BaseDevice device)
		{
			string errors;
			if (device.CreateEffect(EffectName, EffectCode, out errors) != ReturnCode.Success)
			{
				throw new Exception("Could not create normal map effect: " + errors);
			}
			device.SetEffectWVPMatrixName(EffectName, "g_mWorldViewProjection");
		}

		public override void RenderDocument(BaseDevice device, Document doc, RectangleF workingArea)
		{
			// Nothing is drawn, not even the black clear, while FirstSelectedIndex is -1.
			if (-1 == doc.FirstSelectedIndex) return;

			string prevEffect = device.Device2D.ActiveEffectName;

			// The light goes round once every 4 seconds at 45 degrees above the image.
			double angle = (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond % 4000) / 4000.0 * Math.PI * 2.0;
			// Scaling the light components by this sqrt(0.5) keeps the vector at unit length:
			// cos²·0.5 + sin²·0.5 + 0.5 = 1; at 1000 ms the angle is π/2, giving (0, 0.707,
			// 0.707).
			float s = (float)Math.Sqrt(0.5);
			EffectController ec = device.GetEffectController(EffectName);
			ec.SetTechnique("Default");
			ec.SetTexture("g_ImgTexture", RenderingSystem.PrimaryTextureName);
			ec.SetFloat4("g_LightDir", new float4((float)Math.Cos(angle) * s, (float)Math.Sin(angle) * s, s, 0));

			device.Clear(false, true, false, Color.Black);
			device.Device2D.SetActiveEffect(EffectName);
			device.Device2D.DrawTexturePDPAR(RenderingSystem.PrimaryTextureName, workingArea.Location,
				Math.Min(workingArea.Width, workingArea.Height), uint.MaxValue);

			// The effect that was active before this call is restored, so later drawing does not
			// inherit the normal map shader.
			device.Device2D.SetActiveEffect(prevEffect);
		}
	}
}
