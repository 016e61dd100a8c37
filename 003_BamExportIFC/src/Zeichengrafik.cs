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

        /// <summary>
        /// For each loop the indices of the other loops around it, tested at its first point by
        /// the even-odd rule. A loop inside an odd number of others is a hole of the innermost of
        /// them; every other loop, such as the dot of an i beside its stem, bounds a face of its own.
        /// </summary>
        private static List<int>[] UmgebendeSchleifen(List<List<(double X, double Y)>> loops)
        {
            var umgebende = new List<int>[loops.Count];
            for (int k = 0; k < loops.Count; k++)
            {
                umgebende[k] = new List<int>();
                var p = loops[k][0];
                for (int a = 0; a < loops.Count; a++)
                {
                    if (a == k)
                        continue;
                    var loop = loops[a];
                    bool innen = false;
                    for (int i = 0, j = loop.Count - 1; i < loop.Count; j = i++)
                        if ((loop[j].Y > p.Y) != (loop[i].Y > p.Y) && p.X < loop[j].X + (loop[i].X - loop[j].X) * (p.Y - loop[j].Y) / (loop[i].Y - loop[j].Y))
                            innen = !innen;
                    if (innen)
                        umgebende[k].Add(a);
                }
            }
            return umgebende;
        }

        // Wandelt IfcCartesianPoint-Schleifen in IfcFace (Außen- und Innenschleifen)
        public static List<IfcFace> CreateIfcFaceFromLoops(List<List<IfcCartesianPoint>> loops)
        {
            // This returns null for null or empty input, so callers must handle a missing face.
            if (loops == null || loops.Count == 0)
                return null;

            // The loops lie in one plane; they are compared as seen along the axis that its normal
            // (Newell's, of the first loop) leans to most.
            double nx = 0, ny = 0, nz = 0;
            var l0 = loops[0];
            for (int i = 0, j = l0.Count - 1; i < l0.Count; j = i++)
            {
                nx += (l0[j].Y - l0[i].Y) * (l0[j].Z + l0[i].Z);
                ny += (l0[j].Z - l0[i].Z) * (l0[j].X + l0[i].X);
                nz += (l0[j].X - l0[i].X) * (l0[j].Y + l0[i].Y);
            }
            var umgebende = UmgebendeSchleifen(loops.ConvertAll(l => l.ConvertAll(p => Math.Abs(nz) >= Math.Max(Math.Abs(nx), Math.Abs(ny)) ? (p.X, p.Y)
                : Math.Abs(ny) >= Math.Abs(nx) ? (p.X, p.Z) : (p.Y, p.Z))));
            var faces = new List<IfcFace>();
            for (int a = 0; a < loops.Count; a++)
            {
                if (umgebende[a].Count % 2 == 1)
                    continue;
                var outer = new IfcFaceOuterBound(new IfcPolyLoop(loops[a]), true);
                var faceBounds = new List<IfcFaceBound>{outer};

                // The loops right inside it as inner bounds
                for (int i = 0; i < loops.Count; i++)
                {
                    if (umgebende[i].Count != umgebende[a].Count + 1 || !umgebende[i].Contains(a))
                        continue;
                    var innerLoop = loops[i];
                    var innerBound = new IfcFaceBound(new IfcPolyLoop(innerLoop), false);
                    faceBounds.Add(innerBound);
                }

                // Create IfcFace
                faces.Add(new IfcFace(faceBounds));
            }
            return faces;
        }
        // Wandelt PointF (GDI+) in IfcFace (Außen- und Innenschleifen)
        public static List<IfcFace> CreateIfcFaceFromLoops(DatabaseIfc db, List<List<PointF>> loops)
        {
            if (loops == null || loops.Count == 0)
                return null;

            var umgebende = UmgebendeSchleifen(loops.ConvertAll(l => l.ConvertAll(p => ((double)p.X, (double)p.Y))));
            var faces = new List<IfcFace>();
            for (int a = 0; a < loops.Count; a++)
            {
                if (umgebende[a].Count % 2 == 1)
                    continue;
                // Outer loop
                var outerLoopPoints = loops[a];
                var outerPolyLoop = CreateIfcPolyLoop(db, outerLoopPoints);
                var outerBound = new IfcFaceOuterBound(outerPolyLoop, true);

                var faceBounds = new List<IfcFaceBound> { outerBound };

                // The loops right inside it as inner bounds
                for (int i = 0; i < loops.Count; i++)
                {
                    if (umgebende[i].Count != umgebende[a].Count + 1 || !umgebende[i].Contains(a))
                        continue;
                    var innerLoopPoints = loops[i];
                    var innerPolyLoop = CreateIfcPolyLoop(db, innerLoopPoints);
                    var innerBound = new IfcFaceBound(innerPolyLoop, false);
                    faceBounds.Add(innerBound);
                }

                // Create IfcFace
                faces.Add(new IfcFace(faceBounds));
            }

            return faces;
        }
    }
}
