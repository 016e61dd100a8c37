// Stands in for the outside CAD component MiviTro: members of the box, rectangle, polyline and print
// objects that the drawing commands of ZalbeVel call and the other stand-in files lack.
using MiviTro.Geometry;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;

namespace MiviTro.Geometry
{
    public static class BoxErgaenzungen
    {
        /// <summary>The four corners of the box in the XY plane, counter-clockwise from the lower left, at the lower z.</summary>
        public static gPoints TogPoints(this Box box) => new gPoints
        {
            new gPoint(box.Left, box.Bottom, box.Min.z), box.LowerRight,
            new gPoint(box.Right, box.Top, box.Min.z), box.UpperLeft,
        };
    }
}

namespace MiviTro.Professional.vdFigures
{
    public static class KurvenErgaenzungen
    {
        /// <summary>Area enclosed by the rectangle.</summary>
        public static double Area(this vdRect rechteck) => Math.Abs(rechteck.Width * rechteck.Height);

        /// <summary>The point of the polyline (lines and arcs) nearest to <paramref name="p"/>.</summary>
        public static gPoint getClosestPointTo(this vdPolyline polylinie, gPoint p)
        {
            var stuecke = polylinie.GetSegments();
            var (index, t, _) = CurveMath.Nearest(stuecke, p);
            return index < 0 ? null : stuecke[index].PointAt(t);
        }
    }
}

namespace MiviTro.Professional.vdObjects
{
    public static class DruckErgaenzungen
    {
        /// <summary>Releases the print setups; the stand-in's print objects hold nothing to release.</summary>
        public static void DisposeItems(this vdPrint[] drucke) { }
    }
}
