// Stand-in for Managed DirectX 1.1 Direct3D (Microsoft.DirectX.Direct3D). Direct3D is a renderer
// and the card a device: nothing is shown. The device keeps the state it is given and counts what
// is drawn; buffers keep what is written into them; the viewport follows the back buffer size.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Microsoft.DirectX
{
    /// <summary>A stream over a locked buffer's bytes.</summary>
    public class GraphicsStream : MemoryStream
    {
        public GraphicsStream(byte[] data, int offset) : base(data, offset, data.Length - offset, true) { }

        /// <summary>Writes an array of value types (vertices, indices) as their raw bytes.</summary>
        public void Write(Array data)
        {
            int size = Marshal.SizeOf(data.GetType().GetElementType()) * data.Length;
            byte[] bytes = new byte[size];
            GCHandle h = GCHandle.Alloc(data, GCHandleType.Pinned);
            try { Marshal.Copy(h.AddrOfPinnedObject(), bytes, 0, size); }
            finally { h.Free(); }
            Write(bytes, 0, size);
        }
    }

    public class DirectXException : Exception
    {
        public string ErrorString => Message;
    }
}

namespace Microsoft.DirectX.Direct3D
{
    public enum DeviceType { Hardware = 1, Reference = 2, Software = 3 }
    [Flags] public enum CreateFlags { SoftwareVertexProcessing = 0x20, HardwareVertexProcessing = 0x40, MixedVertexProcessing = 0x80, MultiThreaded = 0x4 }
    [Flags] public enum ClearFlags { Target = 1, ZBuffer = 2, Stencil = 4 }
    public enum SwapEffect { Discard = 1, Flip = 2, Copy = 3 }
    public enum PresentInterval { Default = 0, One = 1, Immediate = unchecked((int)0x80000000) }
    public enum DepthFormat { Unknown = 0, D16 = 80, D24S8 = 75 }
    public enum Format { Unknown = 0, A8R8G8B8 = 21, X8R8G8B8 = 22 }
    [Flags] public enum Usage { None = 0, RenderTarget = 1, DepthStencil = 2, WriteOnly = 8, Dynamic = 0x200 }
    public enum Pool { Default = 0, Managed = 1, SystemMemory = 2 }
    [Flags] public enum LockFlags { None = 0, ReadOnly = 0x10, Discard = 0x2000, NoOverwrite = 0x1000 }
    [Flags] public enum VertexFormats { None = 0, Position = 2, Transformed = 4, Normal = 0x10, Diffuse = 0x40, Specular = 0x80, Texture1 = 0x100, Texture2 = 0x200 }
    public enum PrimitiveType { PointList = 1, LineList = 2, LineStrip = 3, TriangleList = 4, TriangleStrip = 5, TriangleFan = 6 }
    public enum Blend { Zero = 1, One = 2, SourceColor = 3, InvSourceColor = 4, SourceAlpha = 5, InvSourceAlpha = 6, DestinationAlpha = 7, InvDestinationAlpha = 8, DestinationColor = 9, InvDestinationColor = 10 }
    public enum Cull { None = 1, Clockwise = 2, CounterClockwise = 3 }
    public enum ColorSource { Material = 0, Color1 = 1, Color2 = 2 }
    public enum FogMode { None = 0, Exp = 1, Exp2 = 2, Linear = 3 }
    public enum TextureFilter { None = 0, Point = 1, Linear = 2 }
    public enum Filter { None = 1, Point = 2, Linear = 3 }
    public enum TextureOperation { Disable = 1, SelectArg1 = 2, SelectArg2 = 3, Modulate = 4, Modulate2X = 5, Modulate4X = 6, Add = 7, AddSigned = 8, AddSigned2X = 9, Subtract = 10, AddSmooth = 11, DotProduct3 = 24 }
    public enum TextureArgument { Diffuse = 0, Current = 1, TextureColor = 2 }
    public enum TextureCoordinateIndex { PassThru = 0, CameraSpaceNormal = 0x10000, CameraSpacePosition = 0x20000, CameraSpaceReflectionVector = 0x30000 }
    public enum TextureTransform { Disable = 0, Count1 = 1, Count2 = 2, Count3 = 3, Count4 = 4 }
    public enum TransformType { View = 2, Projection = 3, World = 256 }
    public enum MeshFlags { Managed = 0x220 }
    [Flags] public enum FX { None = 0, DoNotSaveState = 1 }

    public class PresentParameters
    {
        public bool Windowed;
        public int BackBufferCount, BackBufferWidth, BackBufferHeight, PresentFlag;
        public SwapEffect SwapEffect;
        public PresentInterval PresentationInterval;
        public bool EnableAutoDepthStencil;
        public DepthFormat AutoDepthStencilFormat;
        public Format BackBufferFormat;
    }

    public struct Viewport
    {
        public int X, Y, Width, Height;
        public float MinZ, MaxZ;
    }

    public struct ColorValue
    {
        public float Red, Green, Blue, Alpha;
    }

    public struct Material
    {
        public Color Ambient, Diffuse, Specular, Emissive;
        public float SpecularSharpness;
    }

    public class GammaRamp
    {
        public short[] Red = new short[256], Green = new short[256], Blue = new short[256];
        public void SetRed(short[] ramp) { Red = (short[])ramp.Clone(); }
        public void SetGreen(short[] ramp) { Green = (short[])ramp.Clone(); }
        public void SetBlue(short[] ramp) { Blue = (short[])ramp.Clone(); }
    }

    public class RenderStateManager
    {
        public bool AlphaBlendEnable, ZBufferEnable = true, ZBufferWriteEnable = true, Lighting = true,
            FogEnable, ColorVertex = true, SpecularEnable;
        public Blend SourceBlend = Blend.One, DestinationBlend = Blend.Zero;
        public Cull CullMode = Cull.CounterClockwise;
        public Color Ambient;
        public ColorSource AmbientMaterialSource, DiffuseMaterialSource = ColorSource.Color1, SpecularMaterialSource;
        public FogMode FogTableMode;
    }

    public class SamplerStateManager
    {
        public TextureFilter MagFilter = TextureFilter.Point, MinFilter = TextureFilter.Point, MipFilter;
    }

    public class TextureStateManager
    {
        public TextureOperation ColorOperation = TextureOperation.Disable;
        public TextureArgument ColorArgument0, ColorArgument1 = TextureArgument.TextureColor, ColorArgument2;
        public int TextureCoordinateIndex;
        public TextureTransform TextureTransform;
    }

    /// <summary>Indexed per stage, as device.SamplerState[i] and device.TextureState[i].</summary>
    public class StateList<T> where T : new()
    {
        readonly T[] states = new T[8];
        public StateList() { for (int i = 0; i < states.Length; i++) states[i] = new T(); }
        public T this[int stage] => states[stage];
    }

    public class Transforms
    {
        public Matrix World = Matrix.Identity, View = Matrix.Identity, Projection = Matrix.Identity, Texture0 = Matrix.Identity;
        public Matrix Texture { get => Texture0; set => Texture0 = value; }
    }

    /// <summary>One draw call as the device received it.</summary>
    public struct DrawCall
    {
        public PrimitiveType Type;
        public int Primitives;
        public BaseTexture Texture;
        public Blend SourceBlend, DestinationBlend;
        public bool AlphaBlendEnable;
        public Viewport Target;
    }

    public class Device : IDisposable
    {
        public readonly PresentParameters PresentationParameters;
        Viewport backBuffer;
        internal bool inScene;
        public Viewport Viewport;
        public RenderStateManager RenderState = new RenderStateManager();
        public StateList<SamplerStateManager> SamplerState = new StateList<SamplerStateManager>();
        public StateList<TextureStateManager> TextureState = new StateList<TextureStateManager>();
        public Transforms Transform = new Transforms();
        public Material Material;
        public VertexFormats VertexFormat;
        public IndexBuffer Indices;
        public VertexBuffer StreamSource;
        public GammaRamp Gamma;
        public readonly BaseTexture[] Textures = new BaseTexture[8];
        /// <summary>Every draw since the device was made.</summary>
        public readonly List<DrawCall> Draws = new List<DrawCall>();
        public int Presents, Clears;
        public event EventHandler DeviceReset;

        public Device(int adapter, DeviceType type, IntPtr window, CreateFlags flags, PresentParameters parameters)
        {
            PresentationParameters = parameters;
            int w = parameters.BackBufferWidth, h = parameters.BackBufferHeight;
            if (w == 0 || h == 0)
            {
                Control c = Control.FromHandle(window);
                Size s = c != null ? c.ClientSize : new Size(640, 480);
                w = s.Width; h = s.Height;
            }
            backBuffer = new Viewport { Width = w, Height = h, MaxZ = 1 };
            Viewport = backBuffer;
        }

        public void BeginScene() { inScene = true; }
        public void EndScene() { inScene = false; }
        /// <summary>
        /// Present only counts calls here; the real Device.Present shows the back buffer in the
        /// window.
        /// </summary>
        public void Present() { Presents++; }
        /// <summary>
        /// Both Clear overloads only count calls and ignore flags, color, z and stencil, where the
        /// real Clear fills the target and depth buffer.
        /// </summary>
        public void Clear(ClearFlags flags, Color color, float z, int stencil) { Clears++; }
        public void Clear(ClearFlags flags, int color, float z, int stencil) { Clears++; }
        /// <summary>
        /// The ramp object is only kept and nothing on screen changes, unlike the real call, which
        /// sets the display's gamma.
        /// </summary>
        public void SetGammaRamp(int swapChain, bool calibrate, GammaRamp ramp) { Gamma = ramp; }
        public void SetTexture(int stage, BaseTexture texture) { Textures[stage] = texture; }
        /// <summary>
        /// Only the buffer is kept; stream number, offset and stride are dropped, though the real
        /// device binds all of them.
        /// </summary>
        public void SetStreamSource(int stream, VertexBuffer buffer, int offset, int stride) { StreamSource = buffer; }
        public void SetTransform(TransformType type, Matrix m)
        {
            if (type == TransformType.View) Transform.View = m;
            else if (type == TransformType.Projection) Transform.Projection = m;
            else Transform.World = m;
        }
        public Matrix GetTransform(TransformType type) =>
            type == TransformType.View ? Transform.View : type == TransformType.Projection ? Transform.Projection : Transform.World;
        /// <summary>
        /// Both draw methods only record the call with the current state and ignore vertex and
        /// index ranges; nothing is rendered, as the real device would do.
        /// </summary>
        public void DrawPrimitives(PrimitiveType type, int startVertex, int count) { Record(type, count); }
        public void DrawIndexedPrimitives(PrimitiveType type, int baseVertex, int minIndex, int numVertices, int startIndex, int count) { Record(type, count); }
        internal void Record(PrimitiveType type, int count)
        {
            lock (Draws)
                Draws.Add(new DrawCall { Type = type, Primitives = count, Texture = Textures[0], SourceBlend = RenderState.SourceBlend,
                    DestinationBlend = RenderState.DestinationBlend, AlphaBlendEnable = RenderState.AlphaBlendEnable, Target = Viewport });
        }
        internal void SetTarget(Viewport? target) { Viewport = target ?? backBuffer; }
        public void EvictManagedResources() { }
        /// <summary>
        /// Dispose does nothing here; the real Device releases its Direct3D device.
        /// </summary>
        public void Dispose() { }
    }

    public abstract class Resource : IDisposable
    {
        public void Dispose() { }
    }

    public abstract class BaseTexture : Resource
    {
        public int Width, Height;
    }

    public class Texture : BaseTexture
    {
        /// <summary>
        /// Only the size is kept; levels, usage, format and pool are ignored and no memory is
        /// allocated, unlike the real texture.
        /// </summary>
        public Texture(Device device, int width, int height, int levels, Usage usage, Format format, Pool pool)
        {
            Width = width; Height = height;
        }
        public Surface GetSurfaceLevel(int level) => new Surface { Width = Width >> level, Height = Height >> level, Owner = this };
    }

    public class Surface : Resource
    {
        public int Width, Height;
        public Texture Owner;
    }

    /// <summary>Draws into a texture's surface between BeginScene and EndScene.</summary>
    public class RenderToSurface : IDisposable
    {
        readonly Device device;
        public RenderToSurface(Device device, int width, int height, Format format, bool depthStencil, DepthFormat depthFormat)
        {
            this.device = device;
        }
        /// <summary>
        /// The surface is ignored: only the viewport becomes the Target recorded with each draw
        /// until EndScene restores the back buffer, whereas the real class renders into the
        /// surface.
        /// </summary>
        public void BeginScene(Surface surface, Viewport viewport) { device.SetTarget(viewport); device.inScene = true; }
        public void EndScene(Filter mipFilter) { device.SetTarget(null); device.inScene = false; }
        public void Dispose() { }
    }

    /// <summary>Keeps the bytes written into it.</summary>
    public class VertexBuffer : Resource
    {
        public byte[] Data;
        public VertexBuffer(Device device, int sizeInBytes, Usage usage, VertexFormats format, Pool pool) { Data = new byte[sizeInBytes]; }
        /// <summary>
        /// Size and flags are ignored, so the stream runs from offset to the end of Data, while the
        /// real Lock gives a stream of the requested size.
        /// </summary>
        public GraphicsStream Lock(int offset, int size, LockFlags flags) => new GraphicsStream(Data, offset);
        public void Unlock() { }
    }

    public class IndexBuffer : Resource
    {
        public byte[] Data;
        public IndexBuffer(Device device, int sizeInBytes, Usage usage, Pool pool, bool sixteenBit) { Data = new byte[sizeInBytes]; }
        public GraphicsStream Lock(int offset, int size, LockFlags flags) => new GraphicsStream(Data, offset);
        public void Unlock() { }
    }

    public static class CustomVertex
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct TransformedColoredTextured
        {
            public float X, Y, Z, Rhw;
            public int Color;
            public float Tu, Tv;
            public const VertexFormats Format = VertexFormats.Transformed | VertexFormats.Diffuse | VertexFormats.Texture1;
            public static int StrideSize => 28;
        }
        [StructLayout(LayoutKind.Sequential)]
        public struct PositionColoredTextured
        {
            public float X, Y, Z;
            public int Color;
            public float Tu, Tv;
            public const VertexFormats Format = VertexFormats.Position | VertexFormats.Diffuse | VertexFormats.Texture1;
            public static int StrideSize => 24;
        }
        [StructLayout(LayoutKind.Sequential)]
        public struct PositionNormal
        {
            public float X, Y, Z, Nx, Ny, Nz;
            public const VertexFormats Format = VertexFormats.Position | VertexFormats.Normal;
            public static int StrideSize => 24;
        }
        [StructLayout(LayoutKind.Sequential)]
        public struct PositionNormalTextured
        {
            public float X, Y, Z, Nx, Ny, Nz, Tu, Tv;
            public const VertexFormats Format = VertexFormats.Position | VertexFormats.Normal | VertexFormats.Texture1;
            public static int StrideSize => 32;
        }
    }
}
