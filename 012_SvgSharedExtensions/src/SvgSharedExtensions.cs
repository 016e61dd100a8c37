/*
 * Extension methods for the Svg library that copy document sizes, apply shared stroke and fill
 * settings, move elements, and build paths from Vector2 points. Applyprops reads the static RI, so
 * RI must be set before it is called. Move walks groups and documents recursively and shifts each
 * supported shape by rewriting its coordinates, not by adding a transform. Reset, AddVertex and
 * Close edit a path's segment list in order. Reset and AddVertex store the newest vertex in the
 * shared static BD_lastpt, so callers see the point last placed on any path.
 */
using System.Drawing;
using Melmeren;
using Svg;
using Svg.Transforms;
using static Melmeren.PointF_;
using static Melmeren.VektorenExts;
using static SvgSharedExtensions.SvgSharedExtensions;
using System.Numerics;
using Svg.Pathing;
using System.Windows.Forms;

namespace SvgSharedExtensions
{
    public static class SvgExtensions
    {
        /// <summary>
        /// Each unit goes through its float conversion first and is then widened to double, so the
        /// result has only float precision.
        /// </summary>
        public static (double, double) AsDouble(this (SvgUnit, SvgUnit) tup) => ((float)tup.Item1, (float)tup.Item2);

        /// <summary>
        /// Only width and height are copied, so the view box origin of to stays as it was. The view
        /// box is read into a local, changed, and assigned back at the end so that the change
        /// reaches the target document.
        /// </summary>
        public static void CopySizes(this SvgDocument to, SvgDocument from)
        {
            to.Width = from.Width;
            to.Height = from.Height;
            SvgViewBox to_vb = to.ViewBox;
            SvgViewBox from_vb = from.ViewBox;
            to_vb.Height = from_vb.Height;
            to_vb.Width = from_vb.Width;
            to.ViewBox = to_vb;
        }
    }

    public static class SvgSharedExtensions
    {
        /// <summary>
        /// Shared render settings read by Applyprops. The field starts null, so Applyprops throws
        /// until a caller assigns it.
        /// </summary>
        public static SvgRenderRect RI = null;
        public static SvgRenderRect nullRI = new SvgRenderRect(true);
        public static bool addele = false;

        public static void SetStroke(this SvgElement ele, Color clr) => ele.Stroke = new SvgColourServer(clr);
        public static void SetFill(this SvgElement ele, Color clr) => ele.Fill = new SvgColourServer(clr);

        public static SvgElement Applyprops(this SvgElement ele)
        {
            // Stroke, fill and stroke width all come from the one shared RI, so every element
            // styled under the same RI looks the same. The element is returned so that calls can
            // be chained.
            ele.Stroke = RI.strokeclr;
            ele.Fill = RI.fillclr;
            ele.StrokeWidth = RI.strokewidth;
            return ele;
        }
    }


    public static class PathBuilder
    {
        /// <summary>
        /// Last vertex placed by Reset or AddVertex. It is shared static state, not kept per path,
        /// so work on a second path overwrites it.
        /// </summary>
        public static Vector2 BD_lastpt;

        public static Vector2 GetTransformed(this Vector2 pt, SvgTransform xf)
        {
            // TransformPoints changes an array in place, so the point is wrapped in a one-element
            // array and read back from it.
            PointF[] ptfs = { pt.Koordinatenpunkt() };
            xf.Matrix.TransformPoints(ptfs);
            return ptfs[0].Ortsvektor();
        }

        public static float Rotation(this SvgElement ele) // rotation angle in degrees
        {
            // Only the first rotate in the transform list counts. A result of 0 means that no
            // rotate was found.
            foreach (var xf in ele.Transforms)
                if (xf is SvgRotate rot) return rot.Angle;
            return 0;
        }
        public static float ScaleFact(this SvgElement ele) // element scale factor
        {
            // Only the X factor of the first scale is returned, so a non-uniform scale reports its
            // X factor. A result of 1 means that no scale was found.
            foreach (var xf in ele.Transforms)
                if (xf is SvgScale scale) return scale.X;
            return 1;
        }

        /// <summary>
        /// Shifts an element by dx and dy by rewriting its coordinates. Groups and documents
        /// recurse into their children. Element types not matched below are left unchanged. The
        /// result is true in every branch.
        /// </summary>
        public static bool Move(this SvgElement ele, float dx, float dy)
        {
            var grp = ele as SvgGroup;
            if (grp != null) foreach (var ele1 in grp.Children) Move(ele1, dx, dy);
            else
            {
                var rect = ele as SvgDocument;
                if (rect != null) foreach (var ele1 in rect.Children) Move(ele1, dx, dy);
                else
                {
                    var txt = ele as SvgText;
                    if (txt != null)
                    {
                        // A rotation is rebuilt only when it comes first in the list. The new
                        // rotate keeps the angle of the first rotate and pivots on the moved text
                        // position, and Clear drops every other transform.
                        if (txt.Transforms.Count != 0 && txt.Transforms[0] is SvgRotate)
                        {
                            SvgTransform rot = new SvgRotate(txt.Rotation(), txt.X[0] + dx, txt.Y[0] + dy);
                            txt.Transforms.Clear();
                            txt.Transforms.Add(rot);
                        }
                        // Only the first X and Y are read, and each collection is replaced by a
                        // single value, so any further per-glyph positions are lost. An empty X or
                        // Y collection makes the indexing throw.
                        txt.X = new SvgUnitCollection { new SvgUnit(txt.X[0] + dx) };
                        txt.Y = new SvgUnitCollection { new SvgUnit(txt.Y[0] + dy) };
                    }

                    else
                    {
                        var polygon = ele as SvgPolygon;
                        if (polygon != null)
                        {
                            // The point collection holds coordinates flat as x, y, x, y, so the
                            // flag alternates to add dx to even entries and dy to odd ones. For
                            // example, points 0,0 10,5 with dx 2 and dy 3 become 2,3 12,8.
                            bool isX = true;
                            var ptC = new SvgPointCollection();

                            foreach (var ptsc in polygon.Points)
                            {
                                ptC.Add(ptsc + (isX ? dx : dy));
                                isX = !isX;
                            }
                            polygon.Points = ptC;
                        }
                        else
                        {
                            var polyline = ele as SvgPolyline;
                            if (polyline != null)
                            {
                                // Same alternating x, y shift as for polygons.
                                bool isX = true;
                                var ptC = new SvgPointCollection();

                                foreach (var ptsc in polyline.Points)
                                {
                                    ptC.Add(ptsc + (isX ? dx : dy));
                                    isX = !isX;
                                }
                                polyline.Points = ptC;
                            }
                            else
                            {
                                var path = ele as SvgPath;
                                if (path != null)
                                {
                                    // The end points of move, line, arc and curve segments and
                                    // the control points of curve segments are shifted.
                                    foreach (var genseg in path.PathData)
                                    {
                                        
                                        // Segments are changed in place inside the path's own
                                        // list, so no new list is assigned.
                                        var moveseg = genseg as SvgMoveToSegment;
                                        if (moveseg != null)  
                                        {
                                            moveseg. End = moveseg. End.Add(new PointF(dx, dy));
                                        }
                                        else
                                        {
                                            var lineseg = genseg as SvgLineSegment;
                                            if (lineseg != null)
                                            {
                                                lineseg.End = lineseg.End.Add(new PointF(dx, dy));
                                            }
                                            else if (genseg is SvgCubicCurveSegment cseg)
                                            {
                                                // A cubic segment moves both control points along
                                                // with its end, so its shape is kept.
                                                cseg.FirstControlPoint = cseg.FirstControlPoint.Add(dx, dy);
                                                cseg.SecondControlPoint = cseg.SecondControlPoint.Add(dx, dy);
                                                cseg.End = cseg.End.Add(dx, dy);
                                            }
                                            else
                                            {
                                                var arcseg = genseg as SvgArcSegment;
                                                if (arcseg != null)
                                                {
                                                    arcseg.End = arcseg.End.Add(new PointF(dx, dy));
                                                }
                                                else if (genseg is SvgQuadraticCurveSegment qseg)
                                                {
                                                    // A quadratic segment has one control point to shift
                                                    // besides its end.
                                                    qseg.ControlPoint = qseg.ControlPoint.Add(dx, dy);
                                                    qseg.End = qseg.End.Add(dx, dy);
                                                }
                                                else if (genseg is SvgClosePathSegment zseg)
                                                {
                                                    // A close segment has no point to shift.
                                                }
                                                else User32.MessageBox.Show("unknown segment type");


                                            }
                                        }
                                    }
                                    return true;
                                }
                                else
                                {
                                    var circle = ele as SvgCircle;
                                    if (circle != null)
                                    {
                                        // Only the centre moves, and the radius is left as it was.
                                        circle.CenterX = circle.CenterX + dx;
                                        circle.CenterY = circle.CenterY + dy;
                                    }
                                    else
                                    {
                                        var line = ele as SvgLine;
                                        if (line != null)
                                        {
                                            // Both ends move by the same offset, so the line keeps
                                            // its length and direction.
                                            line.StartX = line.StartX + dx;
                                            line.EndX = line.EndX + dx;
                                            line.StartY = line.StartY + dy;
                                            line.EndY = line.EndY + dy;
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// With keepsegs 0 the path is rebuilt from a move to sp, so sp must be given. A positive
        /// keepsegs trims the path to its first keepsegs segments and adds sp as a line vertex.
        /// After that, p2 to p6, when given, follow in order as line vertices. For example,
        /// Reset(0, a, b, c) yields M a, L b, L c and leaves BD_lastpt at c.
        /// </summary>
        public static void Reset(this SvgPath path, int keepsegs, Vector2? sp = null, Vector2? p2 = null,
            Vector2? p3 = null, Vector2? p4 = null, Vector2? p5 = null, Vector2? p6 = null)
        {
            if (keepsegs == 0)
            {
                path.PathData.Clear();
                SvgMoveToSegment segm = new SvgMoveToSegment(false, sp.Value.Koordinatenpunkt());
                path.PathData.Add(segm);

                // The move starts the chain, so the shared last point becomes sp.
                BD_lastpt = sp.Value;
            }
            else
            {
                while (path.PathData.Count > keepsegs) path.PathData.RemoveAt(path.PathData.Count - 1);

                SvgPathSegmentList dd = path.PathData;
                // The last kept segment must be a move, line or arc. Any other segment makes
                // LastPt return null and .Value throw. keepsegs must be at least 1 and the path
                // non-empty, or indexing fails. For example, keepsegs 2 on M,L,L,L keeps M,L, and
                // BD_lastpt becomes that L's end.
                BD_lastpt = dd[dd.Count - 1].LastPt().Value;

                // After trimming, sp is joined to the kept segments with a line rather than
                // starting a new subpath.
                if (sp.HasValue) path.AddVertex(sp.Value);
            }
            if (p2.HasValue) path.AddVertex(p2.Value);
            if (p3.HasValue) path.AddVertex(p3.Value);
            if (p4.HasValue) path.AddVertex(p4.Value);
            if (p5.HasValue) path.AddVertex(p5.Value);
            if (p6.HasValue) path.AddVertex(p6.Value);
        }

        /// <summary>
        /// Appends an absolute line segment to pt and records pt as the shared last point.
        /// </summary>
        public static void AddVertex(this SvgPath path, Vector2 pt)
        {
            SvgLineSegment segm = new SvgLineSegment(false, pt.Koordinatenpunkt());
            BD_lastpt = pt;
            path.PathData.Add(segm);
        }
        public static void Close(this SvgPath path)
        {
            // Close adds no vertex, so BD_lastpt keeps the last point that was placed.
            SvgClosePathSegment segm2 = new SvgClosePathSegment(true);
            path.PathData.Add(segm2);
        }

        /// <summary>
        /// Curve and close segments give null.
        /// </summary>
        public static Vector2? LastPt(this SvgPathSegment genseg)
        {
            // Quadratic curves, like cubic ones, fall through to null because only these three
            // segment types are matched.
            if (genseg is SvgMoveToSegment moved) return moved.End.Ortsvektor();
            if (genseg is SvgLineSegment lined) return lined.End.Ortsvektor();
            if (genseg is SvgArcSegment arcd) return arcd.End.Ortsvektor();
            return null;
        }
    }
}
