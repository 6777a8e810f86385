// Modifier effect template ("ModHLSL" and the per-modifier effects). %USERDECS% receives the
// modifier's globals, %PLUGINCODE% its code, which reads tex and changes clr (starts as the
// image colour at tex). With a selection, %SELECTIONSAMPLE% and %SELECTIONWEIGH% blend the
// result with colorBackup by the selection's alpha.

float4x4 g_mWorldViewProjection;
texture g_ImgTexture;
texture g_SelTexture;
float g_ImgWidth;
float g_ImgHeight;

sampler ImageTextureSampler = sampler_state
{
    Texture = <g_ImgTexture>;
    MinFilter = Point;
    MagFilter = Point;
    MipFilter = None;
    AddressU = Wrap;
    AddressV = Wrap;
};

sampler SelectionTextureSampler = sampler_state
{
    Texture = <g_SelTexture>;
    MinFilter = Point;
    MagFilter = Point;
    MipFilter = None;
};

%USERDECS%

struct PS_INPUT
{
    float2 TextureUV : TEXCOORD0;
};

void ModVS(float4 pos : POSITION, float2 uv : TEXCOORD0, out float4 outPos : POSITION, out float2 outUV : TEXCOORD0)
{
    outPos = mul(pos, g_mWorldViewProjection);
    outUV = uv;
}

float4 ModPS(PS_INPUT In) : COLOR0
{
    float2 tex = In.TextureUV;
    float4 clr = tex2D(ImageTextureSampler, tex);
    float4 colorBackup = clr;
%SELECTIONSAMPLE%
%PLUGINCODE%
%SELECTIONWEIGH%
    return clr;
}

technique FinalTechnique
{
    pass P0
    {
        VertexShader = compile vs_3_0 ModVS();
        PixelShader = compile ps_3_0 ModPS();
    }
}
