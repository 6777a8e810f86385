// Drawing tool effect ("ToolEffect"). %USERDECS% receives the tool's globals and %PLUGINCODE%
// its code, which reads tex (0..1 across the drawn shape) and changes clr (starts as the tool
// colour).

texture g_ImgTexture;
texture g_SelTexture;

sampler ImageTextureSampler = sampler_state
{
    Texture = <g_ImgTexture>;
    MinFilter = Point;
    MagFilter = Point;
    MipFilter = None;
};

sampler SelectionTextureSampler = sampler_state
{
    Texture = <g_SelTexture>;
    MinFilter = Point;
    MagFilter = Point;
    MipFilter = None;
};

%USERDECS%

float4 ToolColor(float2 tex, float4 clr)
{
%PLUGINCODE%
    return clr;
}

// Quad drawn with the tool colour; tex spans the quad.
float4 MainPS(float4 vclr : COLOR0, float2 tex : TEXCOORD0) : COLOR0
{
    return ToolColor(tex, vclr);
}

// Rectangle drawn on the image: TEXCOORD0 is the image position, TEXCOORD1 spans the rectangle.
float4 NoSelPS(float4 vclr : COLOR0, float2 tex : TEXCOORD1) : COLOR0
{
    return ToolColor(tex, vclr);
}

float4 SelPS(float4 vclr : COLOR0, float2 img : TEXCOORD0, float2 tex : TEXCOORD1) : COLOR0
{
    return lerp(tex2D(ImageTextureSampler, img), ToolColor(tex, vclr), tex2D(SelectionTextureSampler, img).a);
}

technique MainTechnique { pass P0 { PixelShader = compile ps_2_0 MainPS(); } }
technique TechniqueNoSel { pass P0 { PixelShader = compile ps_2_0 NoSelPS(); } }
technique TechniqueSel { pass P0 { PixelShader = compile ps_2_0 SelPS(); } }
