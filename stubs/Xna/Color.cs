// Stand-in for the XNA Framework 3.1, not the library: a colour is four bytes, red, green, blue, alpha.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public struct Color
    {
        byte mR;
        byte mG;
        byte mB;
        byte mA;

        public Color(byte r, byte g, byte b, byte a)
        {
            mR = r;
            mG = g;
            mB = b;
            mA = a;
        }

        /// <summary>
        /// Each channel runs 0 to 1; values outside are clamped, so 2.5 gives 255 and -0.2 gives 0.
        /// </summary>
        public Color(float r, float g, float b, float a)
        {
            mR = ToByte(r);
            mG = ToByte(g);
            mB = ToByte(b);
            mA = ToByte(a);
        }

        static byte ToByte(float value)
        {
            return (byte)Math.Round(MathHelper.Clamp(value, 0f, 1f) * 255f);
        }

        public byte R
        {
            get { return mR; }
        }

        public byte G
        {
            get { return mG; }
        }

        public byte B
        {
            get { return mB; }
        }

        public byte A
        {
            get { return mA; }
        }

        /// <summary>
        /// Only these named colours exist in this stub. The XNA Color struct has many more, plus a
        /// PackedValue and equality operators, none of which are here.
        /// </summary>
        public static Color Black { get { return new Color(0, 0, 0, 255); } }
        public static Color BlueViolet { get { return new Color(138, 43, 226, 255); } }
        public static Color DarkGray { get { return new Color(169, 169, 169, 255); } }
        public static Color Gray { get { return new Color(128, 128, 128, 255); } }
        public static Color LightGoldenrodYellow { get { return new Color(250, 250, 210, 255); } }
        public static Color LightGray { get { return new Color(211, 211, 211, 255); } }
        public static Color LightPink { get { return new Color(255, 182, 193, 255); } }
        public static Color Orange { get { return new Color(255, 165, 0, 255); } }
        public static Color Red { get { return new Color(255, 0, 0, 255); } }
        public static Color White { get { return new Color(255, 255, 255, 255); } }
        public static Color TransparentBlack { get { return new Color(0, 0, 0, 0); } }
        public static Color TransparentWhite { get { return new Color(255, 255, 255, 0); } }
    }
}
