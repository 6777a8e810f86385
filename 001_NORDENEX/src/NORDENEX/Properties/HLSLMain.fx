// Main effect ("MainEffect"): draws images, solid colours and blends of the working textures.
// Vertices come through the fixed-function pipeline; g_mWorldViewProjection is kept up to date
// by the device.

float4x4 g_mWorldViewProjection;
texture g_ImgTexture;
texture g_Img2;
texture g_SelTexture;
float4 g_clr;
float g_Time;

sampler ImgSampler = sampler_state
{
    Texture = <g_ImgTexture>;
    MinFilter = Point;
    MagFilter = Point;
    MipFilter = None;
    AddressU = Wrap;
    AddressV = Wrap;
};

sampler ImgLinearSampler = sampler_state
{
    Texture = <g_ImgTexture>;
    MinFilter = Linear;
    MagFilter = Linear;
    MipFilter = None;
    AddressU = Wrap;
    AddressV = Wrap;
};

sampler Img2Sampler = sampler_state
{
    Texture = <g_Img2>;
    MinFilter = Point;
    MagFilter = Point;
    MipFilter = None;
};

sampler SelSampler = sampler_state
{
    Texture = <g_SelTexture>;
    MinFilter = Point;
    MagFilter = Point;
    MipFilter = None;
};

// "over" compositing of top onto bottom (non-premultiplied alpha)
float4 Over(float4 top, float4 bottom)
{
    float a = top.a + bottom.a * (1.0f - top.a);
    float3 rgb = (top.rgb * top.a + bottom.rgb * bottom.a * (1.0f - top.a)) / max(a, 0.0001f);
    return float4(rgb, a);
}

float4 DefaultPS(float2 tex : TEXCOORD0) : COLOR0
{
    return tex2D(ImgSampler, tex);
}

float4 DefaultLinearPS(float2 tex : TEXCOORD0) : COLOR0
{
    return tex2D(ImgLinearSampler, tex);
}

float4 SolidRGBAPS() : COLOR0
{
    return g_clr;
}

// g_clr's colour with its alpha scaled by the texture's alpha (selection overlay)
float4 SolidRGBModAPS(float2 tex : TEXCOORD0) : COLOR0
{
    return float4(g_clr.rgb, g_clr.a * tex2D(ImgSampler, tex).a);
}

// g_Img2 over g_ImgTexture
float4 AlphaCompositePS(float2 tex : TEXCOORD0) : COLOR0
{
    return Over(tex2D(Img2Sampler, tex), tex2D(ImgSampler, tex));
}

// g_Img2 over g_ImgTexture where selected, g_ImgTexture elsewhere
float4 ACaSWPS(float2 tex : TEXCOORD0) : COLOR0
{
    float4 bottom = tex2D(ImgSampler, tex);
    return lerp(bottom, Over(tex2D(Img2Sampler, tex), bottom), tex2D(SelSampler, tex).a);
}

// g_ImgTexture with the selected part cut out, then g_Img2 over it
float4 ISW1AC2PS(float2 tex : TEXCOORD0) : COLOR0
{
    float4 bottom = tex2D(ImgSampler, tex);
    bottom.a *= 1.0f - tex2D(SelSampler, tex).a;
    return Over(tex2D(Img2Sampler, tex), bottom);
}

// g_ImgTexture where selected, g_Img2 elsewhere
float4 SelectionWeighPS(float2 tex : TEXCOORD0) : COLOR0
{
    return lerp(tex2D(Img2Sampler, tex), tex2D(ImgSampler, tex), tex2D(SelSampler, tex).a);
}

// g_ImgTexture faded out where it is not selected
float4 SelectionWeighUnaryPS(float2 tex : TEXCOORD0) : COLOR0
{
    float4 clr = tex2D(ImgLinearSampler, tex);
    clr.a *= tex2D(SelSampler, tex).a;
    return clr;
}

float4 RedChannelGSPS(float2 tex : TEXCOORD0) : COLOR0
{
    float4 clr = tex2D(ImgSampler, tex);
    return float4(clr.rrr, clr.a);
}

float4 RedChannelOnlyPS(float2 tex : TEXCOORD0) : COLOR0
{
    float4 clr = tex2D(ImgSampler, tex);
    return float4(clr.r, 0.0f, 0.0f, clr.a);
}

float4 GreenChannelOnlyPS(float2 tex : TEXCOORD0) : COLOR0
{
    float4 clr = tex2D(ImgSampler, tex);
    return float4(0.0f, clr.g, 0.0f, clr.a);
}

float4 BlueChannelOnlyPS(float2 tex : TEXCOORD0) : COLOR0
{
    float4 clr = tex2D(ImgSampler, tex);
    return float4(0.0f, 0.0f, clr.b, clr.a);
}

float4 AlphaGrayscalePS(float2 tex : TEXCOORD0) : COLOR0
{
    return float4(tex2D(ImgSampler, tex).aaa, 1.0f);
}

technique Default { pass P0 { PixelShader = compile ps_2_0 DefaultPS(); } }
technique DefaultLinear { pass P0 { PixelShader = compile ps_2_0 DefaultLinearPS(); } }
technique SolidRGBA { pass P0 { PixelShader = compile ps_2_0 SolidRGBAPS(); } }
technique SolidRGBModA { pass P0 { PixelShader = compile ps_2_0 SolidRGBModAPS(); } }
technique AlphaComposite { pass P0 { PixelShader = compile ps_2_0 AlphaCompositePS(); } }
technique ACaSW { pass P0 { PixelShader = compile ps_2_0 ACaSWPS(); } }
technique ISW1AC2 { pass P0 { PixelShader = compile ps_2_0 ISW1AC2PS(); } }
technique SelectionWeigh { pass P0 { PixelShader = compile ps_2_0 SelectionWeighPS(); } }
technique SelectionWeighUnary { pass P0 { PixelShader = compile ps_2_0 SelectionWeighUnaryPS(); } }
technique RedChannelGS { pass P0 { PixelShader = compile ps_2_0 RedChannelGSPS(); } }
technique RedChannelOnly { pass P0 { PixelShader = compile ps_2_0 RedChannelOnlyPS(); } }
technique GreenChannelOnly { pass P0 { PixelShader = compile ps_2_0 GreenChannelOnlyPS(); } }
technique BlueChannelOnly { pass P0 { PixelShader = compile ps_2_0 BlueChannelOnlyPS(); } }
technique AlphaGrayscale { pass P0 { PixelShader = compile ps_2_0 AlphaGrayscalePS(); } }
