// Stands in for the outside CAD component MiviTro: global geometry helpers, constants and unit formatting.
using System.Globalization;

namespace MiviTro.Geometry
{
    public static class Constants
    {
        public const double PI = Math.PI;
        public const double PiOver2 = Math.PI / 2;
        public const double TwoPI = 2 * Math.PI;
    }

    public static class Globals
    {
        public static double DefaultLinearEquality { get; set; } = 1e-10;
        public static double DefaultAngularEquality { get; set; } = 1e-10;
        public static double DefaultVectorEquality { get; set; } = 1e-10;
        public static double Default3DMatrixEquality { get; set; } = 1e-10;

        public static bool AreEqual(double a, double b, double equality) => Math.Abs(a - b) <= equality;
        public static bool AreEqualLength(double a, double b) => AreEqual(a, b, DefaultLinearEquality);

        /// <summary>The angle brought into [0, 2π).</summary>
        public static double FixAngle(double a)
        {
            if (double.IsNaN(a) || double.IsInfinity(a)) return a;
            a %= 2 * Math.PI;
            if (a < 0) a += 2 * Math.PI;
            if (a >= 2 * Math.PI) a -= 2 * Math.PI;
            return a;
        }

        /// <summary>The angle in [0, 2π); a value within <paramref name="equality"/> of 2π becomes 0 when <paramref name="zeroNear2PI"/>.</summary>
        public static double FixAngle(double a, double equality, bool zeroNear2PI)
        {
            a = FixAngle(a);
            if (zeroNear2PI && AreEqual(a, 2 * Math.PI, equality)) a = 0;
            if (AreEqual(a, 0, equality)) a = 0;
            return a;
        }

        /// <summary>Angle in the XY plane of the direction p1 → p2, 0 to 2π.</summary>
        public static double GetAngle(gPoint p1, gPoint p2) => FixAngle(Math.Atan2(p2.y - p1.y, p2.x - p1.x));

        /// <summary>Distance of <paramref name="p"/> from the infinite line through a and b (3D when <paramref name="in3D"/>).</summary>
        public static double distPointFromLine(gPoint p, gPoint a, gPoint b, bool in3D)
        {
            double dx = b.x - a.x, dy = b.y - a.y, dz = in3D ? b.z - a.z : 0;
            double px = p.x - a.x, py = p.y - a.y, pz = in3D ? p.z - a.z : 0;
            double l2 = dx * dx + dy * dy + dz * dz;
            if (l2 == 0) return Math.Sqrt(px * px + py * py + pz * pz);
            double cx = py * dz - pz * dy, cy = pz * dx - px * dz, cz = px * dy - py * dx;
            return Math.Sqrt(cx * cx + cy * cy + cz * cz) / Math.Sqrt(l2);
        }

        /// <summary>The point of the line a–b nearest to p; optionally kept on the segment at the start and/or end side.</summary>
        public static gPoint LineNearestTo(gPoint a, gPoint b, gPoint p, bool clampStart, bool clampEnd, bool in2D)
        {
            double dx = b.x - a.x, dy = b.y - a.y, dz = in2D ? 0 : b.z - a.z;
            double l2 = dx * dx + dy * dy + dz * dz;
            if (l2 == 0) return new gPoint(a);
            double t = ((p.x - a.x) * dx + (p.y - a.y) * dy + (in2D ? 0 : (p.z - a.z) * dz)) / l2;
            if (clampStart && t < 0) t = 0;
            if (clampEnd && t > 1) t = 1;
            return new gPoint(a.x + dx * t, a.y + dy * t, a.z + (b.z - a.z) * t);
        }

        /// <summary>Sets result.z to the height of the line p1–p2 above the XY position of result.</summary>
        public static void getLineZatXY(gPoint p1, gPoint p2, gPoint result)
        {
            double dx = p2.x - p1.x, dy = p2.y - p1.y;
            double l2 = dx * dx + dy * dy;
            if (l2 == 0) { result.z = p1.z; return; }
            double t = ((result.x - p1.x) * dx + (result.y - p1.y) * dy) / l2;
            result.z = p1.z + (p2.z - p1.z) * t;
        }

        /// <summary>Intersection of the infinite lines p1–p2 and p3–p4 in XY; 1 and <paramref name="result"/> set, or 0 when parallel.</summary>
        public static int IntersectionLL2D(gPoint p1, gPoint p2, gPoint p3, gPoint p4, gPoint result)
        {
            double d1x = p2.x - p1.x, d1y = p2.y - p1.y, d2x = p4.x - p3.x, d2y = p4.y - p3.y;
            double den = d1x * d2y - d1y * d2x;
            if (Math.Abs(den) <= 1e-14 * Math.Max(1, Math.Abs(d1x * d2x + d1y * d2y))) return 0;
            double t = ((p3.x - p1.x) * d2y - (p3.y - p1.y) * d2x) / den;
            result.x = p1.x + d1x * t;
            result.y = p1.y + d1y * t;
            result.z = p1.z + (p2.z - p1.z) * t;
            return 1;
        }

        /// <summary>Intersections of the infinite line p1–p2 with a circle; returns their count (0..2).</summary>
        public static int IntersectionLC2D(gPoint p1, gPoint p2, gPoint center, double radius, gPoint i1, gPoint i2)
        {
            var r = CurveMath.LineCircle(p1, p2, center, radius);
            if (r.Count > 0) i1.CopyFrom(r[0]);
            if (r.Count > 1) i2.CopyFrom(r[1]);
            return r.Count;
        }

        /// <summary>Intersections of two circles; returns their count (0..2).</summary>
        public static int IntersectionCC2D(gPoint c1, double r1, gPoint c2, double r2, gPoint i1, gPoint i2)
        {
            var r = CurveMath.CircleCircle(c1, r1, c2, r2);
            if (r.Count > 0) i1.CopyFrom(r[0]);
            if (r.Count > 1) i2.CopyFrom(r[1]);
            return r.Count;
        }
    }

    /// <summary>Linear units: how lengths are written.</summary>
    public class LUnits
    {
        public enum LUnitType
        {
            lutScientific = 1, SCIENTIFIC = 1,
            lutDecimal = 2, DECIMAL = 2,
            lutEngineering = 3, ENGINEERING = 3,
            lutArchitectural = 4, ARCHITECTURAL = 4,
            eFractional = 5, lutFractional = 5,
        }

        [Flags]
        public enum LZeroSuppression
        {
            None = 0,
            DecimalLeading = 1,
            DecimalTrailing = 2,
        }

        public LUnitType UType { get; set; } = LUnitType.lutDecimal;
        public int Precision { get; set; } = 4;
        public LZeroSuppression ZeroSuppression { get; set; }

        public string FormatLength(double v) => Format(v, (short)Precision, ZeroSuppression);

        public string FormatDecimalPrecision(double v, short precision, LZeroSuppression zs)
            => FormatDecimal(v, precision, zs);

        static string FormatDecimal(double v, int precision, LZeroSuppression zs)
        {
            string s = v.ToString("F" + Math.Clamp(precision, 0, 15), CultureInfo.InvariantCulture);
            if ((zs & LZeroSuppression.DecimalTrailing) != 0 && s.Contains('.')) s = s.TrimEnd('0').TrimEnd('.');
            if ((zs & LZeroSuppression.DecimalLeading) != 0)
            {
                if (s.StartsWith("0.")) s = s.Substring(1);
                else if (s.StartsWith("-0.")) s = "-" + s.Substring(2);
            }
            if (s == "-0") s = "0";
            return s;
        }

        string Format(double v, short precision, LZeroSuppression zs)
        {
            switch (UType)
            {
                case LUnitType.lutScientific:
                    return v.ToString("E" + Math.Clamp((int)precision, 0, 15), CultureInfo.InvariantCulture);
                case LUnitType.lutArchitectural:
                case LUnitType.lutEngineering:
                    {
                        string sign = v < 0 ? "-" : "";
                        double a = Math.Abs(v);
                        int ft = (int)Math.Floor(a / 12 + 1e-12);
                        double inch = a - ft * 12;
                        string ins = UType == LUnitType.lutEngineering ? FormatDecimal(inch, precision, zs) : Fraction(inch, precision);
                        return sign + ft + "'-" + ins + "\"";
                    }
                case LUnitType.eFractional:
                    return (v < 0 ? "-" : "") + Fraction(Math.Abs(v), precision);
                default:
                    return FormatDecimal(v, precision, zs);
            }
        }

        static string Fraction(double a, int precision)
        {
            int den = 1 << Math.Clamp(precision, 0, 8);
            long whole = (long)Math.Floor(a);
            int num = (int)Math.Round((a - whole) * den);
            if (num == den) { whole++; num = 0; }
            if (num == 0) return whole.ToString(CultureInfo.InvariantCulture);
            while (num % 2 == 0) { num /= 2; den /= 2; }
            return (whole != 0 ? whole + " " : "") + num + "/" + den;
        }
    }

    /// <summary>Angular units: how angles (radians inside) are written.</summary>
    public class AUnits
    {
        [Flags]
        public enum AZeroSuppression
        {
            None = 0,
            Leading = 1,
            Trailing = 2,
        }

        public int Precision { get; set; } = 2;

        /// <summary>The angle in degrees.</summary>
        public string FormatAngle(double radians) => FormatAngle(radians, Precision, AZeroSuppression.None);

        public string FormatAngle(double radians, int precision, AZeroSuppression zs)
        {
            double deg = radians * 180 / Math.PI;
            string s = deg.ToString("F" + Math.Clamp(precision, 0, 15), CultureInfo.InvariantCulture);
            if ((zs & AZeroSuppression.Trailing) != 0 && s.Contains('.')) s = s.TrimEnd('0').TrimEnd('.');
            if ((zs & AZeroSuppression.Leading) != 0 && s.StartsWith("0.")) s = s.Substring(1);
            return s + "°";
        }
    }
}
