// Stand-in for the XNA Framework 3.1: SpriteBatch fills the current target on the CPU. Each sprite
// samples its source rectangle (nearest texel, wrapping) over its destination, with origin, scale and
// flips honoured and rotation and depth ignored, then is tinted and blended. DrawString draws no
// glyphs: it records the text for the screen-as-text line.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// SpriteBatch queues sprites between Begin and End. End orders them by depth for BackToFront
    /// or FrontToBack, with ties keeping call order, then paints each onto the device's current
    /// target. Fill takes a fast path for a one-colour source, and another for rows whose columns
    /// run straight at white tint. Otherwise it maps each target pixel to a source texel, tints it
    /// with Modulate and mixes it with Blend. Large areas are split across threads by rows.
    /// </summary>
    public enum SpriteBlendMode { None, AlphaBlend, Additive }
    public enum SpriteSortMode { Deferred, Immediate, Texture, BackToFront, FrontToBack }
    public enum SaveStateMode { None, SaveState }

    [Flags]
    public enum SpriteEffects
    {
        None = 0,
        FlipHorizontally = 1,
        FlipVertically = 2
    }

    public class SpriteFont
    {
        const int CharacterWidth = 12;

        internal SpriteFont() { }

        public int LineSpacing { get { return 24; } }

        /// <summary>
        /// Fixed metrics: each character is 12 pixels wide and each line 24 high.
        /// </summary>
        public Vector2 MeasureString(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            string[] lines = text.Split('\n');
            int longest = 0;
            foreach (string line in lines)
            {
                longest = Math.Max(longest, line.Length);
            }
            return new Vector2(longest * CharacterWidth, lines.Length * LineSpacing);
        }
    }

    public class SpriteBatch
    {
        struct Sprite
        {
            public Texture2D Texture;
            public float Left, Top, Width, Height;
            public Rectangle Source;
            public uint Tint;
            public SpriteEffects Effects;
            public float Depth;
        }

        GraphicsDevice device;
        List<Sprite> sprites = new List<Sprite>();
        SpriteBlendMode blendMode;
        SpriteSortMode sortMode;

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            device = graphicsDevice;
        }

        public void Begin()
        {
            Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
        }

        public void Begin(SpriteBlendMode blendMode)
        {
            Begin(blendMode, SpriteSortMode.Deferred, SaveStateMode.None);
        }

        /// <summary>
        /// XNA throws if Begin is called again before End; here a second Begin discards the queued
        /// sprites, and the state mode is ignored.
        /// </summary>
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
            this.blendMode = blendMode;
            this.sortMode = sortMode;
            sprites.Clear();
        }

        /// <summary>
        /// The transform matrix is ignored; XNA applies it to every sprite in the batch.
        /// </summary>
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode, Matrix transformMatrix)
        {
            Begin(blendMode, sortMode, stateMode);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            Draw(texture, destinationRectangle, null, color, 0, Vector2.Zero, SpriteEffects.None, 0);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color)
        {
            Draw(texture, destinationRectangle, sourceRectangle, color, 0, Vector2.Zero, SpriteEffects.None, 0);
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            Draw(texture, position, null, color, 0, Vector2.Zero, new Vector2(1), SpriteEffects.None, 0);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            Draw(texture, position, sourceRectangle, color, rotation, origin, new Vector2(scale), effects, layerDepth);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            Rectangle source = sourceRectangle ?? new Rectangle(0, 0, texture.Width, texture.Height);
            Add(texture, position.X - origin.X * scale.X, position.Y - origin.Y * scale.Y, source.Width * scale.X, source.Height * scale.Y, source, color, effects, layerDepth);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, SpriteEffects effects, float layerDepth)
        {
            Rectangle source = sourceRectangle ?? new Rectangle(0, 0, texture.Width, texture.Height);
            float scaleX = source.Width == 0 ? 0 : destinationRectangle.Width / (float)source.Width;
            float scaleY = source.Height == 0 ? 0 : destinationRectangle.Height / (float)source.Height;
            Add(texture, destinationRectangle.X - origin.X * scaleX, destinationRectangle.Y - origin.Y * scaleY, destinationRectangle.Width, destinationRectangle.Height, source, color, effects, layerDepth);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            DrawString(spriteFont, text, position, color, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Any character is recorded, while XNA throws for a character the font lacks unless
        /// DefaultCharacter is set; position, colour and scale have no effect.
        /// </summary>
        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            lock (device.frameTexts)
            {
                device.frameTexts.Add(text);
            }
        }

        void Add(Texture2D texture, float left, float top, float width, float height, Rectangle source, Color color, SpriteEffects effects, float depth)
        {
            if (texture == null)
            {
                throw new ArgumentNullException("texture");
            }
            sprites.Add(new Sprite { Texture = texture, Left = left, Top = top, Width = width, Height = height, Source = source, Tint = color.PackedValue, Effects = effects, Depth = depth });
        }

        /// <summary>
        /// XNA throws if End comes without a matching Begin; here End just draws what is queued,
        /// which may be nothing.
        /// </summary>
        public void End()
        {
            List<Sprite> ordered = new List<Sprite>(sprites);
            // Texture and Immediate modes keep call order and draw here at End, whereas XNA sorts
            // by texture or draws each sprite as it is submitted.
            if (sortMode == SpriteSortMode.BackToFront)
            {
                ordered = StableSort(ordered, (a, b) => b.Depth.CompareTo(a.Depth));
            }
            if (sortMode == SpriteSortMode.FrontToBack)
            {
                ordered = StableSort(ordered, (a, b) => a.Depth.CompareTo(b.Depth));
            }
            Texture2D target = device.Target;
            foreach (Sprite sprite in ordered)
            {
                Fill(target, sprite);
            }
            sprites.Clear();
        }

        static List<Sprite> StableSort(List<Sprite> list, Comparison<Sprite> comparison)
        {
            List<KeyValuePair<int, Sprite>> indexed = new List<KeyValuePair<int, Sprite>>();
            for (int i = 0; i < list.Count; i++)
            {
                indexed.Add(new KeyValuePair<int, Sprite>(i, list[i]));
            }
            indexed.Sort((a, b) =>
            {
                int c = comparison(a.Value, b.Value);
                return c != 0 ? c : a.Key.CompareTo(b.Key);
            });
            return indexed.ConvertAll(pair => pair.Value);
        }

        void Fill(Texture2D target, Sprite sprite)
        {
            if (sprite.Width <= 0 || sprite.Height <= 0 || sprite.Source.Width <= 0 || sprite.Source.Height <= 0)
            {
                return;
            }
            int x0 = (int)Math.Floor(sprite.Left + 0.5f), x1 = (int)Math.Floor(sprite.Left + sprite.Width + 0.5f);
            int y0 = (int)Math.Floor(sprite.Top + 0.5f), y1 = (int)Math.Floor(sprite.Top + sprite.Height + 0.5f);
            int cx0 = Math.Max(x0, 0), cx1 = Math.Min(x1, target.Width);
            int cy0 = Math.Max(y0, 0), cy1 = Math.Min(y1, target.Height);
            if (cx0 >= cx1 || cy0 >= cy1)
            {
                return;
            }
            Texture2D texture = sprite.Texture;
            uint[] to = target.pixels;
            uint tint = sprite.Tint;
            bool white = tint == 0xFFFFFFFF;
            int count = cx1 - cx0;
            uint only;
            if (OneColour(texture, sprite.Source, out only))
            {
                uint color = white ? only : Modulate(only, tint);
                for (int y = cy0; y < cy1; y++)
                {
                    FillRow(to, y * target.Width + cx0, count, color);
                }
                return;
            }
            Rectangle source = sprite.Source;
            bool flipX = (sprite.Effects & SpriteEffects.FlipHorizontally) != 0;
            bool flipY = (sprite.Effects & SpriteEffects.FlipVertically) != 0;
            int[] columns = new int[count];
            bool straight = true;
            for (int x = cx0; x < cx1; x++)
            {
                int u = (int)((x + 0.5f - sprite.Left) / sprite.Width * source.Width);
                u = Math.Min(Math.Max(u, 0), source.Width - 1);
                if (flipX) u = source.Width - 1 - u;
                columns[x - cx0] = Wrap(source.X + u, texture.Width);
                straight &= columns[x - cx0] == columns[0] + x - cx0;
            }
            uint[] from = texture.pixels;
            SpriteBlendMode mode = blendMode;
            ForRows(cy0, cy1, count, y =>
            {
                int v = (int)((y + 0.5f - sprite.Top) / sprite.Height * source.Height);
                v = Math.Min(Math.Max(v, 0), source.Height - 1);
                if (flipY) v = source.Height - 1 - v;
                int sourceRow = Wrap(source.Y + v, texture.Height) * texture.Width;
                int targetRow = y * target.Width + cx0;
                if (straight && white && mode == SpriteBlendMode.None)
                {
                    Array.Copy(from, sourceRow + columns[0], to, targetRow, count);
                }
                else if (straight && white && mode == SpriteBlendMode.AlphaBlend)
                {
                    int first = sourceRow + columns[0];
                    if (AllOpaque(from, first, count))
                    {
                        Array.Copy(from, first, to, targetRow, count);
                        return;
                    }
                    for (int i = 0; i < count; i++)
                    {
                        uint c = from[first + i];
                        uint alpha = c >> 24;
                        if (alpha == 255)
                        {
                            to[targetRow + i] = c;
                        }
                        else if (alpha != 0)
                        {
                            to[targetRow + i] = AlphaBlend(c, to[targetRow + i]);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < count; i++)
                    {
                        uint c = from[sourceRow + columns[i]];
                        if (!white)
                        {
                            c = Modulate(c, tint);
                        }
                        to[targetRow + i] = Blend(mode, c, to[targetRow + i]);
                    }
                }
            });
        }

        /// <summary>
        /// Runs row for every row from y0 to y1, in parallel when the area is large.
        /// </summary>
        static void ForRows(int y0, int y1, int width, Action<int> row)
        {
            if ((y1 - y0) * width < 65536)
            {
                for (int y = y0; y < y1; y++)
                {
                    row(y);
                }
                return;
            }
            System.Threading.Tasks.Parallel.For(y0, y1, row);
        }

        void FillRow(uint[] to, int start, int count, uint color)
        {
            uint alpha = color >> 24;
            if (blendMode == SpriteBlendMode.None || (blendMode == SpriteBlendMode.AlphaBlend && alpha == 255))
            {
                to.AsSpan(start, count).Fill(color);
                return;
            }
            if (alpha == 0)
            {
                return;
            }
            if (blendMode == SpriteBlendMode.AlphaBlend)
            {
                uint inverse = 255 - alpha;
                uint sourceRB = (color & 0xFF00FF) * alpha + 0x800080;
                uint sourceG = ((color >> 8) & 0xFF) * alpha + 128;
                for (int i = start; i < start + count; i++)
                {
                    uint d = to[i];
                    uint rb = sourceRB + (d & 0xFF00FF) * inverse;
                    rb = ((rb + ((rb >> 8) & 0xFF00FF)) >> 8) & 0xFF00FF;
                    uint g = sourceG + ((d >> 8) & 0xFF) * inverse;
                    g = ((g + (g >> 8)) >> 8) & 0xFF;
                    to[i] = ((alpha + Scale(d >> 24, inverse)) << 24) | rb | (g << 8);
                }
                return;
            }
            for (int i = start; i < start + count; i++)
            {
                to[i] = Blend(blendMode, color, to[i]);
            }
        }

        /// <summary>
        /// Whether every pixel of the run has alpha 255.
        /// </summary>
        static bool AllOpaque(uint[] pixels, int start, int count)
        {
            ReadOnlySpan<uint> run = pixels.AsSpan(start, count);
            System.Numerics.Vector<uint> all = new System.Numerics.Vector<uint>(0xFFFFFFFF);
            int i = 0;
            for (; i + System.Numerics.Vector<uint>.Count <= run.Length; i += System.Numerics.Vector<uint>.Count)
            {
                all &= new System.Numerics.Vector<uint>(run.Slice(i));
            }
            uint rest = 0xFFFFFFFF;
            for (; i < run.Length; i++)
            {
                rest &= run[i];
            }
            for (int lane = 0; lane < System.Numerics.Vector<uint>.Count; lane++)
            {
                rest &= all[lane];
            }
            return rest >> 24 == 255;
        }

        /// <summary>
        /// Whether the source rectangle lies inside the texture and holds one colour, as a blank
        /// placeholder does.
        /// </summary>
        static bool OneColour(Texture2D texture, Rectangle source, out uint color)
        {
            color = 0;
            if (source.X < 0 || source.Y < 0 || source.X + source.Width > texture.Width || source.Y + source.Height > texture.Height)
            {
                return false;
            }
            color = texture.pixels[source.Y * texture.Width + source.X];
            for (int y = source.Y; y < source.Y + source.Height; y++)
            {
                if (texture.pixels.AsSpan(y * texture.Width + source.X, source.Width).IndexOfAnyExcept(color) >= 0)
                {
                    return false;
                }
            }
            return true;
        }

        static int Wrap(int value, int size)
        {
            value %= size;
            return value < 0 ? value + size : value;
        }

        /// <summary>
        /// x * y / 255, rounded.
        /// </summary>
        static uint Scale(uint x, uint y)
        {
            uint t = x * y + 128;
            return (t + (t >> 8)) >> 8;
        }

        static uint Modulate(uint a, uint b)
        {
            return (Scale(a >> 24, b >> 24) << 24) | (Scale((a >> 16) & 0xFF, (b >> 16) & 0xFF) << 16)
                | (Scale((a >> 8) & 0xFF, (b >> 8) & 0xFF) << 8) | Scale(a & 0xFF, b & 0xFF);
        }

        static uint Blend(SpriteBlendMode mode, uint source, uint destination)
        {
            uint alpha = source >> 24;
            if (mode == SpriteBlendMode.None)
            {
                return source;
            }
            if (mode == SpriteBlendMode.Additive)
            {
                return (Math.Min(255, (destination >> 24) + alpha) << 24)
                    | (Math.Min(255, ((destination >> 16) & 0xFF) + Scale((source >> 16) & 0xFF, alpha)) << 16)
                    | (Math.Min(255, ((destination >> 8) & 0xFF) + Scale((source >> 8) & 0xFF, alpha)) << 8)
                    | Math.Min(255, (destination & 0xFF) + Scale(source & 0xFF, alpha));
            }
            if (alpha == 255) return source;
            if (alpha == 0) return destination;
            return AlphaBlend(source, destination);
        }

        /// <summary>
        /// Source over destination by the source's alpha, which is neither 0 nor 255.
        /// </summary>
        static uint AlphaBlend(uint source, uint destination)
        {
            uint alpha = source >> 24;
            uint inverse = 255 - alpha;
            uint rb = (source & 0xFF00FF) * alpha + (destination & 0xFF00FF) * inverse + 0x800080;
            rb = ((rb + ((rb >> 8) & 0xFF00FF)) >> 8) & 0xFF00FF;
            uint g = ((source >> 8) & 0xFF) * alpha + ((destination >> 8) & 0xFF) * inverse + 128;
            g = ((g + (g >> 8)) >> 8) & 0xFF;
            return ((alpha + Scale(destination >> 24, inverse)) << 24) | rb | (g << 8);
        }
    }
}
