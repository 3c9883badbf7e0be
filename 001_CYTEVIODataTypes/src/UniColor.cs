/*
 * An RGBA color value type with byte channels and a set of named constants. Equality packs all
 * four channels into one int. The constructors set channels directly, and FromRgba accepts either
 * bytes or floats. PackedRgba drives both Equals and GetHashCode, so equal colors always share a
 * hash.
 */
using Newtonsoft.Json;
using System;

namespace CYTEVIO.DataTypes
{
    [Serializable]
    public struct UniColor : IEquatable<UniColor>
    {
        /// <summary>
        /// Alpha defaults to 0xff, so a three-argument call gives an opaque color. Calling this()
        /// zeroes the auto-property backing fields before they are assigned.
        /// </summary>
        public UniColor(byte r, byte g, byte b, byte a = 0xff)
            : this()
        {
            this.R = r;
            this.G = g;
            this.B = b;
            this.A = a;
        }

        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public byte A { get; set; }

        /// <summary>
        /// Copies R, G and B from color and replaces only alpha; for example, (Red, 128) gives 255,
        /// 0, 0, 128.
        /// </summary>
        public UniColor(UniColor color, byte a)
            : this(color.R, color.G, color.B, a)
        {
        }

        /// <summary>
        /// Every named color uses alpha 255 except Transparent, which has all four channels at
        /// zero.
        /// </summary>
        public static readonly UniColor Black = new UniColor(0, 0, 0);
        public static readonly UniColor White = new UniColor(255, 255, 255);
        public static readonly UniColor Blue = new UniColor(0, 0, 255);
        public static readonly UniColor Cyan = new UniColor(0, 255, 255);
        public static readonly UniColor Gray = new UniColor(128, 128, 128);
        public static readonly UniColor Green = new UniColor(0, 255, 0);
        public static readonly UniColor Orange = new UniColor(255, 165, 0);
        public static readonly UniColor Pink = new UniColor(255, 192, 203);
        public static readonly UniColor Purple = new UniColor(255, 0, 255);
        public static readonly UniColor Red = new UniColor(255, 0, 0);
        public static readonly UniColor Teal = new UniColor(0, 128, 128);
        public static readonly UniColor Yellow = new UniColor(255, 255, 0);
        public static readonly UniColor Brown = new UniColor(128, 64, 0);
        public static readonly UniColor CornflowerBlue = new UniColor(100, 149, 237);
        public static readonly UniColor LightBlue = new UniColor(174, 216, 230);
        public static readonly UniColor VeryLightGray = new UniColor(200, 200, 200);
        public static readonly UniColor LightGray = new UniColor(165, 165, 165);
        public static readonly UniColor DarkGray = new UniColor(89, 89, 89);
        public static readonly UniColor DarkGreen = new UniColor(0, 100, 0);
        public static readonly UniColor Gold = new UniColor(255, 215, 0);
        public static readonly UniColor PaleGreen = new UniColor(152, 251, 152);
        public static readonly UniColor Transparent = new UniColor(0, 0, 0, 0);

        /// <summary>
        /// Both operators defer to Equals(UniColor), so they compare packed values.
        /// </summary>
        public static bool operator !=(UniColor c1, UniColor c2)
        {
            return !c1.Equals(c2);
        }

        public static bool operator ==(UniColor c1, UniColor c2)
        {
            return c1.Equals(c2);
        }

        public bool Equals(UniColor other)
        {
            return this.PackedRgba == other.PackedRgba;
        }

        /// <summary>
        /// A non-UniColor argument, or null, goes to ValueType.Equals, which returns false for a
        /// different type.
        /// </summary>
        public override bool Equals(object other)
        {
            if (!(other is UniColor))
            {
                return base.Equals(other);
            }

            return this.Equals((UniColor)other);
        }

        /// <summary>
        /// Returns the packed value itself, so distinct colors get distinct hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return (this.PackedRgba);
        }

        /// <summary>
        /// Places R in the low byte and A in the high byte, with no overlapping bits. For example,
        /// R=1, G=2, B=3, A=255 gives 0xFF030201, which is the negative int -16580095.
        /// </summary>
        public int PackedRgba
        {
            get
            {
                return (this.R + (this.G << 8) + (this.B << 16) + (this.A << 24));
            }
        }

        public static UniColor FromRgba(byte r, byte g, byte b, byte a = 0xff)
        {
            return new UniColor(r, g, b, a);
        }

        /// <summary>
        /// Scales each float by 256, floors it and clamps it to 0–255. For example, 0.5 gives 128,
        /// 1.0 gives 256 clamped to 255, and -0.1 gives -26 clamped to 0.
        /// </summary>
        public static UniColor FromRgba(float r, float g, float b, float a = 1)
        {
            // The clamp runs before the byte cast, so out-of-range ints do not wrap around.
            var r1 = (byte)Math.Max(0, Math.Min(255, (int)Math.Floor(r * 256d)));
            var g1 = (byte)Math.Max(0, Math.Min(255, (int)Math.Floor(g * 256d)));
            var b1 = (byte)Math.Max(0, Math.Min(255, (int)Math.Floor(b * 256d)));
            var a1 = (byte)Math.Max(0, Math.Min(255, (int)Math.Floor(a * 256d)));
            return FromRgba(r1, g1, b1, a1);
        }
    }
}
