// Stand-in for SlimDX / Direct3D 9 (enumerations; values as in Direct3D 9).
using System;

namespace SlimDX.Direct3D9
{
    public enum DeviceType { Hardware = 1 }

    [Flags]
    public enum CreateFlags { HardwareVertexProcessing = 0x40 }

    public enum SwapEffect { Discard = 1 }

    /// <summary>
    /// Only four Direct3D 9 formats are declared, so code naming any other SlimDX Format member
    /// does not build against this stub.
    /// </summary>
    public enum Format { A8R8G8B8 = 21, X8R8G8B8 = 22, A8 = 28, D24S8 = 75 }

    public enum ResourceType { Texture = 3 }

    [Flags]
    public enum Usage { None = 0, RenderTarget = 1, WriteOnly = 8 }

    public enum Pool { Default = 0, Managed = 1, SystemMemory = 2 }

    [Flags]
    public enum LockFlags { None = 0, ReadOnly = 0x10 }

    [Flags]
    public enum TextureCaps { Pow2 = 0x2, Alpha = 0x4, NonPow2Conditional = 0x100 }

    [Flags]
    public enum ClearFlags { None = 0, Target = 1, ZBuffer = 2, Stencil = 4 }

    [Flags]
    public enum VertexFormat { Position = 0x2, Normal = 0x10, Diffuse = 0x40, Texture1 = 0x100, Texture2 = 0x200, Texture4 = 0x400 }

    [Flags]
    public enum ShaderFlags { None = 0 }

    [Flags]
    public enum FX { DoNotSaveState = 1 }

    public enum PrimitiveType { PointList = 1, LineList = 2, TriangleList = 4, TriangleStrip = 5 }

    public enum TransformState { View = 2, Projection = 3, World = 256 }

    public enum RenderState
    {
        ZEnable = 7, FillMode = 8, ZWriteEnable = 14, SourceBlend = 19, DestinationBlend = 20, CullMode = 22,
        AlphaBlendEnable = 27, StencilEnable = 52, StencilPass = 55, StencilFunc = 56, StencilRef = 57
    }

    public enum Cull { None = 1, Clockwise = 2, Counterclockwise = 3 }

    public enum FillMode { Wireframe = 2, Solid = 3 }

    public enum Blend { Zero = 1, One = 2, SourceAlpha = 5, InverseSourceAlpha = 6 }

    public enum Compare { Never = 1, Less, Equal, LessEqual, Greater, NotEqual, GreaterEqual, Always }

    public enum StencilOperation { Keep = 1, Zero, Replace, IncrementSaturate, DecrementSaturate, Invert, Increment, Decrement }
}
