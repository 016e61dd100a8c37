// Stands in for the outside CAD component MiviTro: colours (AutoCAD colour index, true colour, by layer / by block).
using System.Drawing;

namespace MiviTro.Professional.vdObjects
{
    /// <summary>
    /// A colour is kept as a mode flag, an index and an RGB value, and the flag decides which of
    /// the two is read. Setting index 256 or 0 switches to by-layer or by-block. Any other index
    /// takes its RGB from a palette built from hue steps, and a true colour reports the nearest
    /// palette index by squared RGB distance. Encode and Decode turn all three fields into a
    /// colon-separated string and back.
    /// </summary>
    public class vdColor : vdObject
    {
        public enum ColorType
        {
            ByLayer = 0,
            ByBlock = 1,
            ByACI = 2, ACI = 2,
            ByTrueColor = 3, TrueColor = 3,
            ByForeGround = 4,
            ByBackGround = 5,
        }

        ColorType mFlag = ColorType.ByLayer;
        short mIndex = 256;
        Color mColor = Color.White;

        public vdColor() { }
        public vdColor(Color c) { SystemColor = c; }
        public vdColor(ColorType t) { mFlag = t; }
        public vdColor(vdColor c) { if (c != null) { mFlag = c.mFlag; mIndex = c.mIndex; mColor = c.mColor; } }

        public ColorType ColorFlag { get => mFlag; set => mFlag = value; }

        /// <summary>AutoCAD colour index (1..255; 256 = by layer, 0 = by block).</summary>
        public short ColorIndex
        {
            get => mFlag switch { ColorType.ByLayer => 256, ColorType.ByBlock => 0, ColorType.ByACI => mIndex, _ => AciPalette.Nearest(mColor) };
            set
            {
                if (value == 256) { mFlag = ColorType.ByLayer; mIndex = 256; return; }
                if (value == 0) { mFlag = ColorType.ByBlock; mIndex = 0; return; }
                mFlag = ColorType.ByACI;
                mIndex = value;
                mColor = AciPalette.ToColor(value);
            }
        }

        public bool ByLayer
        {
            get => mFlag == ColorType.ByLayer;
            set { if (value) mFlag = ColorType.ByLayer; else if (mFlag == ColorType.ByLayer) mFlag = ColorType.ByTrueColor; }
        }
        public bool ByBlock
        {
            get => mFlag == ColorType.ByBlock;
            set { if (value) mFlag = ColorType.ByBlock; else if (mFlag == ColorType.ByBlock) mFlag = ColorType.ByTrueColor; }
        }
        public bool IsBackGround
        {
            get => mFlag == ColorType.ByBackGround;
            set { if (value) mFlag = ColorType.ByBackGround; else if (mFlag == ColorType.ByBackGround) mFlag = ColorType.ByTrueColor; }
        }

        public Color SystemColor
        {
            get => mFlag == ColorType.ByACI ? AciPalette.ToColor(mIndex) : mColor;
            set { mColor = Color.FromArgb(255, value.R, value.G, value.B); mFlag = ColorType.ByTrueColor; }
        }

        public byte Red => SystemColor.R;
        public byte Green => SystemColor.G;
        public byte Blue => SystemColor.B;

        /// <summary>RGB packed as 0x00RRGGBB.</summary>
        public uint TrueColor
        {
            get { Color c = SystemColor; return (uint)(c.R << 16 | c.G << 8 | c.B); }
            set => SystemColor = Color.FromArgb((int)(value >> 16 & 255), (int)(value >> 8 & 255), (int)(value & 255));
        }

        public void CopyFrom(vdColor c) { mFlag = c.mFlag; mIndex = c.mIndex; mColor = c.mColor; }

        internal string Encode() => $"{(int)mFlag}:{mIndex}:{mColor.R},{mColor.G},{mColor.B}";
        internal static vdColor Decode(string s)
        {
            var p = s.Split(':');
            var rgb = p[2].Split(',');
            return new vdColor
            {
                mFlag = (ColorType)int.Parse(p[0]),
                mIndex = short.Parse(p[1]),
                mColor = Color.FromArgb(byte.Parse(rgb[0]), byte.Parse(rgb[1]), byte.Parse(rgb[2])),
            };
        }

        public override string ToString() => mFlag switch
        {
            ColorType.ByLayer => "ByLayer",
            ColorType.ByBlock => "ByBlock",
            ColorType.ByACI => mIndex.ToString(),
            _ => $"{Red},{Green},{Blue}",
        };
    }

    /// <summary>The AutoCAD colour index table.</summary>
    internal static class AciPalette
    {
        static readonly Color[] Table = Build();

        static Color[] Build()
        {
            var t = new Color[256];
            t[0] = Color.Black;
            Color[] first = { Color.FromArgb(255, 0, 0), Color.FromArgb(255, 255, 0), Color.FromArgb(0, 255, 0), Color.FromArgb(0, 255, 255),
                              Color.FromArgb(0, 0, 255), Color.FromArgb(255, 0, 255), Color.FromArgb(255, 255, 255), Color.FromArgb(128, 128, 128), Color.FromArgb(192, 192, 192) };
            for (int i = 0; i < 9; i++) t[i + 1] = first[i];
            double[] val = { 1.0, 1.0, 0.8, 0.8, 0.6, 0.6, 0.5, 0.5, 0.3, 0.3 };
            double[] sat = { 1.0, 0.5, 1.0, 0.5, 1.0, 0.5, 1.0, 0.5, 1.0, 0.5 };
            for (int i = 10; i < 250; i++)
            {
                double h = (i - 10) / 10 * 15.0;
                int k = (i - 10) % 10;
                t[i] = Hsv(h, sat[k], val[k]);
            }
            int[] grays = { 51, 91, 132, 173, 214, 255 };
            for (int i = 0; i < 6; i++) t[250 + i] = Color.FromArgb(grays[i], grays[i], grays[i]);
            return t;
        }

        static Color Hsv(double h, double s, double v)
        {
            double c = v * s, x = c * (1 - Math.Abs(h / 60 % 2 - 1)), m = v - c;
            (double r, double g, double b) = h < 60 ? (c, x, 0.0) : h < 120 ? (x, c, 0.0) : h < 180 ? (0.0, c, x) : h < 240 ? (0.0, x, c) : h < 300 ? (x, 0.0, c) : (c, 0.0, x);
            return Color.FromArgb((int)Math.Round((r + m) * 255), (int)Math.Round((g + m) * 255), (int)Math.Round((b + m) * 255));
        }

        public static Color ToColor(int index) => index >= 0 && index < 256 ? Table[index] : Color.White;

        public static short Nearest(Color c)
        {
            int best = 7; long bd = long.MaxValue;
            for (int i = 1; i < 256; i++)
            {
                long dr = c.R - Table[i].R, dg = c.G - Table[i].G, db = c.B - Table[i].B;
                long d = dr * dr + dg * dg + db * db;
                if (d < bd) { bd = d; best = i; }
            }
            return (short)best;
        }
    }
}
