using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Melmeren;
using GeometryGym.Ifc;

namespace BamExportIFC
{
    internal static class Zeichengrafik
    {
        public static List<List<PointF>> GetCharacterContours(
            char c,
            FontFamily family,
            int style,
            float emSize,
            PointF origin,
            StringFormat format)
        {
            using var path = new GraphicsPath();
            path.AddString(c.ToString(), family, style, emSize, origin, format);

            // The raw path points are used, so each contour keeps its Bézier control points as
            // vertices.
            var points = path.PathPoints;
            var types = path.PathTypes;
            var contours = new List<List<PointF>>(2); // bei C#: 1 Außen + 1 Loch

            List<PointF> current = null;

            for (int i = 0; i < points.Length; i++)
            {
                var pt = points[i];
                // Masking with 0xF8 drops the low three point-type bits and keeps only the marker
                // flags, such as CloseSubpath, for the checks below.
                byte flags = (byte)(types[i] & 0xF8);

                // Since current is reset to null after each CloseSubpath, the next point always
                // opens a new contour.
                if ((flags & (int)PathPointType.Start) != 0 || current == null)
                {
                    // neuen Contour starten
                    if (current != null && current.Count > 1)
                    {
                        // A loop that was cut off by a new start is closed by repeating its first
                        // point. Loops with fewer than two points are dropped.
                        if (current[0] != current[current.Count - 1])
                            current.Add(current[0]); // ggf. schließen
                        contours.Add(current);
                    }
                    current = new List<PointF>();
                }

                current.Add(pt);

                // On CloseSubpath the contour is stored whatever its length. The first point is
                // appended only when the loop does not already end on it, so no duplicate closing
                // point arises.
                if ((flags & (int)PathPointType.CloseSubpath) != 0)
                {
                    if (current[0] != current[current.Count - 1])
                        current.Add(current[0]);
                    contours.Add(current);
                    current = null;
                }
            }

            // This handles a last subpath that never carried a CloseSubpath flag.
            if (current != null && current.Count > 1)
            {
                if (current[0] != current[current.Count - 1])
                    current.Add(current[0]);
                contours.Add(current);
            }

            return contours;
        }

        // Wandelt PointF (GDI+) in IfcPolyLoop um
        private static IfcPolyLoop CreateIfcPolyLoop(DatabaseIfc db, List<PointF> loop)
        {
            var ifcPoints = new List<IfcCartesianPoint>(loop.Count);
            foreach (var p in loop)
            {
                // GDI+ coordinates are copied unchanged, and z is 0, so the loop lies flat in the
                // XY plane.
                double x = (double)p.X;
                double y = (double)p.Y;
                double z = 0.0;
                ifcPoints.Add(new IfcCartesianPoint(db, x, y, z));
            }
            return new IfcPolyLoop(ifcPoints);
        }

        // Wandelt IfcCartesianPoint-Schleifen in IfcFace (Außen- und Innenschleifen)
        public static IfcFace CreateIfcFaceFromLoops(List<List<IfcCartesianPoint>> loops)
        {
            // This returns null for null or empty input, so callers must handle a missing face.
            if (loops == null || loops.Count == 0)
                return null;
            
            // Only loops[0] becomes the outer bound, and every later loop is treated as a hole.
            var outer = new IfcFaceOuterBound(new IfcPolyLoop(loops[0]), true);
            var faceBounds = new List<IfcFaceBound>{outer};
            
            // Remaining loops as inner bounds
            for (int i = 1; i < loops.Count; i++)
            {
                var innerLoop = loops[i];
                var innerBound = new IfcFaceBound(new IfcPolyLoop(innerLoop), false);
                faceBounds.Add(innerBound);
            }

            // Create IfcFace
            return new IfcFace(faceBounds);
        }
        // Wandelt PointF (GDI+) in IfcFace (Außen- und Innenschleifen)
        public static IfcFace CreateIfcFaceFromLoops(DatabaseIfc db, List<List<PointF>> loops)
        {
            if (loops == null || loops.Count == 0)
                return null;

            // Outer loop
            var outerLoopPoints = loops[0];
            var outerPolyLoop = CreateIfcPolyLoop(db, outerLoopPoints);
            var outerBound = new IfcFaceOuterBound(outerPolyLoop, true);

            var faceBounds = new List<IfcFaceBound> { outerBound };

            // Remaining loops as inner bounds
            for (int i = 1; i < loops.Count; i++)
            {
                var innerLoopPoints = loops[i];
                var innerPolyLoop = CreateIfcPolyLoop(db, innerLoopPoints);
                var innerBound = new IfcFaceBound(innerPolyLoop, false);
                faceBounds.Add(innerBound);
            }

            // Create IfcFace
            var face = new IfcFace(faceBounds);

            return face;
        }
    }
}
