// Stand-in for the XNA Framework 3.1: the graphics device and its surfaces. No GPU and no window: the
// back buffer, render targets and textures are arrays of A8R8G8B8 pixels that keep their contents.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Every surface is a Texture2D whose pixels array holds one packed Color value per pixel. The
    /// device sends Clear and Viewport to Target, which is the set render target or else the back
    /// buffer. EndFrame prints the strings gathered in frameTexts. ResolveBackBuffer and GetTexture
    /// both go through CopyFrom, which copies only the overlapping top-left corner when sizes
    /// differ.
    /// </summary>
    public enum SurfaceFormat { Color }
    public enum DepthFormat { Depth24Stencil8 }
    public enum TextureUsage { None }
    public enum RenderTargetUsage { DiscardContents, PreserveContents }
    public enum TextureAddressMode { Wrap, Clamp }
    public enum Blend { SourceAlpha }

    public class DisplayMode
    {
        internal DisplayMode(int width, int height) { Width = width; Height = height; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public SurfaceFormat Format { get { return SurfaceFormat.Color; } }
    }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; internal set; }
        public int BackBufferHeight { get; internal set; }
        public SurfaceFormat BackBufferFormat { get { return SurfaceFormat.Color; } }
        public bool EnableAutoDepthStencil { get; set; }
        public int MultiSampleQuality { get; set; }
    }

    public class RenderState
    {
        public bool DepthBufferEnable { get; set; }
        public bool AlphaTestEnable { get; set; }
        public bool AlphaBlendEnable { get; set; }
        public Blend AlphaSourceBlend { get; set; }
    }

    public class SamplerState
    {
        public TextureAddressMode AddressU { get; set; }
        public TextureAddressMode AddressV { get; set; }
    }

    public class SamplerStateCollection
    {
        SamplerState[] states = { new SamplerState(), new SamplerState(), new SamplerState(), new SamplerState() };
        public SamplerState this[int index] { get { return states[index]; } }
    }

    /// <summary>
    /// Holds only a size, unlike XNA's Viewport, which also has X, Y, MinDepth and MaxDepth, so
    /// Project and Unproject here measure from the target's top-left corner.
    /// </summary>
    public struct Viewport
    {
        public int Width { get; set; }
        public int Height { get; set; }

        /// <summary>
        /// World position to screen pixels, with depth from 0 to 1.
        /// </summary>
        public Vector3 Project(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Vector4 clip = Vector4.Transform(new Vector4(source.X, source.Y, source.Z, 1), world * view * projection);
            float x = clip.X / clip.W, y = clip.Y / clip.W, z = clip.Z / clip.W;
            return new Vector3((x + 1) * 0.5f * Width, (1 - y) * 0.5f * Height, z);
        }

        /// <summary>
        /// The inverse of Project.
        /// </summary>
        public Vector3 Unproject(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Matrix inverse = Matrix.Invert(world * view * projection);
            float x = source.X / Width * 2 - 1;
            float y = 1 - source.Y / Height * 2;
            Vector4 world4 = Vector4.Transform(new Vector4(x, y, source.Z, 1), inverse);
            return new Vector3(world4.X / world4.W, world4.Y / world4.W, world4.Z / world4.W);
        }
    }

    public class DepthStencilBuffer
    {
        /// <summary>
        /// Allocates nothing and keeps none of its arguments, unlike XNA's buffer, which reports
        /// its Width, Height and Format.
        /// </summary>
        public DepthStencilBuffer(GraphicsDevice graphicsDevice, int width, int height, DepthFormat format) { }
    }

    public class GraphicsDevice
    {
        Texture2D backBuffer;
        RenderTarget2D renderTarget;

        internal GraphicsDevice(int width, int height)
        {
            // Fixed at 1280 by 720, unlike XNA, which reports the adapter's current display mode.
            DisplayMode = new DisplayMode(1280, 720);
            PresentationParameters = new PresentationParameters();
            RenderState = new RenderState();
            SamplerStates = new SamplerStateCollection();
            DepthStencilBuffer = new DepthStencilBuffer(this, width, height, DepthFormat.Depth24Stencil8);
            ResetBackBuffer(width, height);
        }

        internal void ResetBackBuffer(int width, int height)
        {
            backBuffer = new Texture2D(this, width, height);
            PresentationParameters.BackBufferWidth = width;
            PresentationParameters.BackBufferHeight = height;
        }

        public DisplayMode DisplayMode { get; private set; }
        public PresentationParameters PresentationParameters { get; private set; }
        public RenderState RenderState { get; private set; }
        public SamplerStateCollection SamplerStates { get; private set; }
        public DepthStencilBuffer DepthStencilBuffer { get; set; }

        /// <summary>
        /// The surface drawing goes to: the render target set on slot 0, else the back buffer.
        /// </summary>
        internal Texture2D Target { get { return renderTarget != null ? renderTarget.surface : backBuffer; } }

        /// <summary>
        /// Get only and rebuilt from Target's size on each read, whereas XNA's device also lets a
        /// viewport be set.
        /// </summary>
        public Viewport Viewport
        {
            get { return new Viewport { Width = Target.Width, Height = Target.Height }; }
        }

        public void Clear(Color color)
        {
            Array.Fill(Target.pixels, color.PackedValue);
        }

        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget)
        {
            // renderTargetIndex is ignored, so any slot replaces the single target, whereas XNA
            // keeps a target per slot.
            this.renderTarget = renderTarget;
        }

        /// <summary>
        /// Copies the back buffer into the texture.
        /// </summary>
        public void ResolveBackBuffer(ResolveTexture2D resolveTarget)
        {
            resolveTarget.CopyFrom(backBuffer);
        }

        internal readonly List<string> frameTexts = new List<string>();
        List<string> previousTexts = new List<string>();

        /// <summary>
        /// The screen as text: prints the frame's strings when they differ from the last frame's.
        /// </summary>
        internal void EndFrame()
        {
            List<string> texts;
            lock (frameTexts)
            {
                texts = new List<string>(frameTexts);
                frameTexts.Clear();
            }
            if (!texts.SequenceEqualTo(previousTexts))
            {
                StandIn.Print("screen", string.Join(" | ", texts));
            }
            previousTexts = texts;
        }
    }

    static class ListExtensions
    {
        public static bool SequenceEqualTo(this List<string> a, List<string> b)
        {
            if (a.Count != b.Count) return false;
            for (int i = 0; i < a.Count; i++)
            {
                if (a[i] != b[i]) return false;
            }
            return true;
        }
    }

    public class Texture2D
    {
        internal uint[] pixels;

        public Texture2D(GraphicsDevice graphicsDevice, int width, int height)
        {
            GraphicsDevice = graphicsDevice;
            Width = width;
            Height = height;
            pixels = new uint[width * height];
        }

        public Texture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, TextureUsage usage, SurfaceFormat format)
            : this(graphicsDevice, width, height) { }

        public GraphicsDevice GraphicsDevice { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }

        internal void CopyFrom(Texture2D source)
        {
            if (source.pixels.Length == pixels.Length)
            {
                Array.Copy(source.pixels, pixels, pixels.Length);
                return;
            }
            int w = Math.Min(Width, source.Width), h = Math.Min(Height, source.Height);
            for (int y = 0; y < h; y++)
            {
                Array.Copy(source.pixels, y * source.Width, pixels, y * Width, w);
            }
        }

        public void GetData<T>(T[] data) where T : struct
        {
            Span<uint> target = MemoryMarshal.Cast<T, uint>(data.AsSpan());
            pixels.AsSpan(0, Math.Min(pixels.Length, target.Length)).CopyTo(target);
        }

        /// <summary>
        /// Copies the pixels of rect, row by row, into data from startIndex.
        /// </summary>
        public void GetData<T>(int level, Rectangle? rect, T[] data, int startIndex, int elementCount) where T : struct
        {
            // level is ignored because a texture here has one level of pixels and the constructors
            // drop numberLevels, unlike XNA's mipmapped textures.
            Rectangle r = rect ?? new Rectangle(0, 0, Width, Height);
            if (r.X < 0 || r.Y < 0 || r.X + r.Width > Width || r.Y + r.Height > Height || elementCount != r.Width * r.Height)
            {
                throw new ArgumentException("The rectangle or element count does not fit the texture.");
            }
            Span<uint> target = MemoryMarshal.Cast<T, uint>(data.AsSpan(startIndex, elementCount));
            for (int y = 0; y < r.Height; y++)
            {
                pixels.AsSpan((r.Y + y) * Width + r.X, r.Width).CopyTo(target.Slice(y * r.Width, r.Width));
            }
        }

        /// <summary>
        /// data must hold exactly one element per pixel.
        /// </summary>
        public void SetData<T>(T[] data) where T : struct
        {
            ReadOnlySpan<uint> source = MemoryMarshal.Cast<T, uint>(data.AsSpan());
            if (source.Length != pixels.Length)
            {
                throw new ArgumentException("The data size does not match the texture size.");
            }
            source.CopyTo(pixels);
        }

        /// <summary>
        /// Lets go of the pixels; a disposed texture is not drawn or read again.
        /// </summary>
        public void Dispose()
        {
            pixels = null;
        }
    }

    public class ResolveTexture2D : Texture2D
    {
        public ResolveTexture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : base(graphicsDevice, width, height) { }
    }

    public class RenderTarget2D
    {
        internal Texture2D surface;

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
        {
            GraphicsDevice = graphicsDevice;
            surface = new Texture2D(graphicsDevice, width, height);
        }

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format, RenderTargetUsage usage)
            : this(graphicsDevice, width, height, numberLevels, format) { }

        public GraphicsDevice GraphicsDevice { get; private set; }
        public int Width { get { return surface.Width; } }
        public int Height { get { return surface.Height; } }

        Texture2D texture;

        /// <summary>
        /// The target's texture, holding a copy of the target's pixels as they are now; the same
        /// texture object is returned every time.
        /// </summary>
        public Texture2D GetTexture()
        {
            if (texture == null)
            {
                texture = new Texture2D(GraphicsDevice, surface.Width, surface.Height);
            }
            texture.CopyFrom(surface);
            return texture;
        }
    }
}
