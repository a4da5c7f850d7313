// Stand-in for the XNA Framework 3.1: Color, packed as A8R8G8B8 in one uint like a surface pixel.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Unlike XNA's Color, this one has no constructors taking a Vector3 or a Vector4.
    /// </summary>
    public struct Color
    {
        uint packedValue;

        public Color(byte r, byte g, byte b) : this(r, g, b, (byte)255) { }

        public Color(byte r, byte g, byte b, byte a)
        {
            packedValue = ((uint)a << 24) | ((uint)r << 16) | ((uint)g << 8) | b;
        }

        /// <summary>
        /// Channels from 0 to 1; values outside are clamped.
        /// </summary>
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        public Color(float r, float g, float b, float a)
            : this(ToByte(r), ToByte(g), ToByte(b), ToByte(a)) { }

        static byte ToByte(float value)
        {
            return (byte)Math.Round(MathHelper.Clamp(value, 0, 1) * 255f);
        }

        public byte R { get { return (byte)(packedValue >> 16); } set { packedValue = (packedValue & 0xFF00FFFF) | ((uint)value << 16); } }
        public byte G { get { return (byte)(packedValue >> 8); } set { packedValue = (packedValue & 0xFFFF00FF) | ((uint)value << 8); } }
        public byte B { get { return (byte)packedValue; } set { packedValue = (packedValue & 0xFFFFFF00) | value; } }
        public byte A { get { return (byte)(packedValue >> 24); } set { packedValue = (packedValue & 0x00FFFFFF) | ((uint)value << 24); } }

        public uint PackedValue { get { return packedValue; } }

        public Vector3 ToVector3() { return new Vector3(R / 255f, G / 255f, B / 255f); }
        public Vector4 ToVector4() { return new Vector4(R / 255f, G / 255f, B / 255f, A / 255f); }

        public static Color Lerp(Color value1, Color value2, float amount)
        {
            return new Color(
                (byte)MathHelper.Lerp(value1.R, value2.R, amount),
                (byte)MathHelper.Lerp(value1.G, value2.G, amount),
                (byte)MathHelper.Lerp(value1.B, value2.B, amount),
                (byte)MathHelper.Lerp(value1.A, value2.A, amount));
        }

        public static bool operator ==(Color a, Color b) { return a.packedValue == b.packedValue; }
        public static bool operator !=(Color a, Color b) { return a.packedValue != b.packedValue; }
        public override bool Equals(object obj) { return obj is Color && this == (Color)obj; }
        public override int GetHashCode() { return (int)packedValue; }
        public override string ToString() { return "{R:" + R + " G:" + G + " B:" + B + " A:" + A + "}"; }

        /// <summary>
        /// Only these named colours are defined here, out of XNA's much longer list; their values
        /// match XNA's.
        /// </summary>
        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color Green { get { return new Color(0, 128, 0); } }
        public static Color Gold { get { return new Color(255, 215, 0); } }
        public static Color Orange { get { return new Color(255, 165, 0); } }
        public static Color LightGray { get { return new Color(211, 211, 211); } }
        public static Color LightBlue { get { return new Color(173, 216, 230); } }
        public static Color HotPink { get { return new Color(255, 105, 180); } }
        public static Color Turquoise { get { return new Color(64, 224, 208); } }
        public static Color YellowGreen { get { return new Color(154, 205, 50); } }
        public static Color LightYellow { get { return new Color(255, 255, 224); } }
        public static Color CornflowerBlue { get { return new Color(100, 149, 237); } }
    }
}
