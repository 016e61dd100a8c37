// Stand-in for Xbim.Ifc.Extensions.PlacementExtensions (Xbim.Essentials) and for the geometry engine of
// Xbim.Geometry (Xbim.Geometry.Engine.Interop.XbimGeometryEngine). The engine is not rebuilt: a boolean
// result gives the solid of its first operand unclipped (an extrusion or a faceted brep as faces).
using Xbim.Common.Geometry;
using Xbim.Ifc4.Interfaces;

namespace Xbim.Ifc.Extensions
{
    public static class PlacementExtensions
    {
        /// <summary>The placement in world coordinates: its relative placement within PlacementRelTo's.</summary>
        public static XbimMatrix3D ToMatrix3D(this IIfcObjectPlacement placement)
        {
            if (placement is not IIfcLocalPlacement local) return XbimMatrix3D.Identity;
            var own = local.RelativePlacement.ToMatrix3D();
            return local.PlacementRelTo is null ? own : XbimMatrix3D.Multiply(own, local.PlacementRelTo.ToMatrix3D());
        }

        public static XbimMatrix3D ToMatrix3D(this IIfcAxis2Placement? placement)
        {
            List<IIfcDirection>? axes = placement switch
            {
                IIfcAxis2Placement3D p3 => p3.P,
                IIfcAxis2Placement2D p2 => p2.P,
                _ => null,
            };
            if (axes is null) return XbimMatrix3D.Identity;
            var location = ((IIfcPlacement)placement!).Location;
            static XbimVector3D V(IIfcDirection d) => new(d.X, d.Y, d.Dim > 2 ? d.Z : 0);
            return XbimMatrix3D.FromAxes(V(axes[0]), V(axes[1]), axes.Count > 2 ? V(axes[2]) : new XbimVector3D(0, 0, 1),
                location is null ? default : new XbimPoint3D(location.X, location.Y, location.Dim > 2 ? location.Z : 0));
        }
    }
}

namespace Xbim.Geometry.Engine.Interop
{
    using Xbim.Ifc.Extensions;

    public class XbimGeometryEngine : IXbimGeometryEngine
    {
        /// <summary>
        /// The logger is ignored in this stub, unlike the real engine, which reports geometry it
        /// cannot build through it.
        /// </summary>
        public IXbimSolidSet CreateSolidSet(IIfcBooleanResult boolOp, Microsoft.Extensions.Logging.ILogger? logger = null)
        {
            var solid = Solid(boolOp);
            return new ShapeSet<XbimSolid>(solid is null ? [] : [solid]);
        }

        private static XbimSolid? Solid(IIfcBooleanOperand? operand) => operand switch
        {
            IIfcBooleanResult b => Solid(b.FirstOperand),
            IIfcExtrudedAreaSolid e => Extrusion(e),
            IIfcFacetedBrep f => Brep(f),
            _ => null,
        };

        private static XbimSolid Brep(IIfcFacetedBrep brep)
        {
            var faces = new List<XbimFace>();
            foreach (var face in brep.Outer.CfsFaces)
            {
                var loops = face.Bounds.Select(b => (outer: b is IIfcFaceOuterBound, points: b.Bound is IIfcPolyLoop l ? l.Polygon.Select(P).ToList() : [])).ToList();
                var outer = loops.FirstOrDefault(l => l.outer).points ?? loops.FirstOrDefault().points ?? [];
                faces.Add(new XbimFace(outer, loops.Where(l => l.points != outer).Select(l => l.points).ToList()));
            }
            return new XbimSolid(faces, faces.SelectMany(f => f.OuterBound.Points).Distinct().ToList());
        }

        /// <summary>The profile swept along ExtrudedDirection by Depth, in the coordinates of the item's Position.</summary>
        private static XbimSolid Extrusion(IIfcExtrudedAreaSolid e)
        {
            var (outer, inner) = Profile(e.SweptArea);
            var position = e.Position.ToMatrix3D();
            var d = e.ExtrudedDirection;
            var dir = d is null ? new XbimVector3D(0, 0, 1) : new XbimVector3D(d.X, d.Y, d.Dim > 2 ? d.Z : 0).Normalized();
            double depth = e.Depth;
            List<XbimPoint3D> Bottom(List<XbimPoint3D> loop) => loop.Select(position.Transform).ToList();
            List<XbimPoint3D> Top(List<XbimPoint3D> loop)
                => loop.Select(p => position.Transform(new XbimPoint3D(p.X + dir.X * depth, p.Y + dir.Y * depth, p.Z + dir.Z * depth))).ToList();
            var faces = new List<XbimFace>
            {
                new(Enumerable.Reverse(Bottom(outer)).ToList(), inner.Select(l => Enumerable.Reverse(Bottom(l)).ToList()).ToList()),
                new(Top(outer), inner.Select(Top).ToList()),
            };
            foreach (var loop in inner.Prepend(outer))
            {
                var b = Bottom(loop);
                var t = Top(loop);
                for (int i = 0; i < loop.Count; i++)
                {
                    int j = (i + 1) % loop.Count;
                    faces.Add(new XbimFace([b[i], b[j], t[j], t[i]], []));
                }
            }
            return new XbimSolid(faces, Bottom(outer).Concat(Top(outer)).ToList());
        }

        private static (List<XbimPoint3D> outer, List<List<XbimPoint3D>> inner) Profile(IIfcProfileDef profile)
        {
            switch (profile)
            {
                case IIfcRectangleProfileDef r:
                    {
                        double x = r.XDim / 2, y = r.YDim / 2;
                        var m = r.Position.ToMatrix3D();
                        return ([m.Transform(new(-x, -y, 0)), m.Transform(new(x, -y, 0)), m.Transform(new(x, y, 0)), m.Transform(new(-x, y, 0))], []);
                    }
                case IIfcCircleProfileDef c:
                    {
                        var m = c.Position.ToMatrix3D();
                        // A circle becomes a 32-sided polygon here, while the real engine builds a
                        // true circular edge, so vertex counts and areas differ from it.
                        const int n = 32;
                        return (Enumerable.Range(0, n).Select(i => m.Transform(new(c.Radius * Math.Cos(2 * Math.PI * i / n), c.Radius * Math.Sin(2 * Math.PI * i / n), 0))).ToList(), []);
                    }
                case IIfcArbitraryClosedProfileDef a:
                    return (Curve(a.OuterCurve), a is IIfcArbitraryProfileDefWithVoids v ? v.InnerCurves.Select(Curve).ToList() : []);
                default:
                    // Profile types other than these three give an empty profile here, while the
                    // real engine also builds the parameterised profiles such as
                    // IfcIShapeProfileDef.
                    return ([], []);
            }
        }

        /// <summary>The corner points of a closed curve, without the repeated first point.</summary>
        private static List<XbimPoint3D> Curve(IIfcCurve curve)
        {
            var points = curve switch
            {
                IIfcPolyline p => p.Points.Select(P).ToList(),
                IIfcIndexedPolyCurve ip => IndexedPoints(ip),
                IIfcCompositeCurve cc => cc.Segments.SelectMany(s => Curve(s.ParentCurve)).ToList(),
                _ => [],
            };
            if (points.Count > 1 && points[0].Equals(points[^1])) points.RemoveAt(points.Count - 1);
            return points;
        }

        private static List<XbimPoint3D> IndexedPoints(IIfcIndexedPolyCurve curve)
        {
            var coordinates = curve.Points switch
            {
                IIfcCartesianPointList2D l2 => l2.CoordList.Select(c => new XbimPoint3D(c[0], c[1], 0)).ToList(),
                IIfcCartesianPointList3D l3 => l3.CoordList.Select(c => new XbimPoint3D(c[0], c[1], c[2])).ToList(),
                _ => [],
            };
            if (curve.Segments.Count == 0) return coordinates;
            var result = new List<XbimPoint3D>();
            // Every segment, an IfcArcIndex included, is read here as straight edges through its
            // indexed points, while the real engine makes a circular arc through the three points
            // of an IfcArcIndex.
            foreach (var segment in curve.Segments.OfType<Xbim.Common.IExpressValueType>())
                foreach (var index in (System.Collections.IEnumerable)segment.Value)
                {
                    var p = coordinates[(int)(long)((Xbim.Common.IExpressValueType)index).Value - 1];
                    if (result.Count == 0 || !result[^1].Equals(p)) result.Add(p);
                }
            return result;
        }

        private static XbimPoint3D P(IIfcCartesianPoint p) => new(p.X, p.Y, p.Dim > 2 ? p.Z : 0);
    }
}
