// Stand-in for Xbim.Common.Geometry (Xbim.Essentials): points, vectors, the 4x4 matrix (row-vector
// convention: M11..M13 is the local X axis, OffsetX..Z the origin) and the solid/face/wire shapes the
// geometry engine stand-in builds.
namespace Xbim.Common.Geometry
{
    public readonly struct XbimPoint3D(double x, double y, double z)
    {
        public double X { get; } = x;
        public double Y { get; } = y;
        public double Z { get; } = z;
        public override string ToString() => $"{X},{Y},{Z}";
    }

    public readonly struct XbimVector3D(double x, double y, double z)
    {
        public double X { get; } = x;
        public double Y { get; } = y;
        public double Z { get; } = z;
        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

        /// <summary>The unit vector; a zero vector stays zero.</summary>
        public XbimVector3D Normalized()
        {
            double l = Length;
            return l == 0 ? this : new XbimVector3D(X / l, Y / l, Z / l);
        }

        public static XbimVector3D CrossProduct(XbimVector3D a, XbimVector3D b)
            => new(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

        public static double DotProduct(XbimVector3D a, XbimVector3D b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;
    }

    /// <summary>A point p transforms as p * M: x' = x*M11 + y*M21 + z*M31 + OffsetX.</summary>
    public struct XbimMatrix3D
    {
        public double M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, OffsetX, OffsetY, OffsetZ, M44;

        public static XbimMatrix3D Identity => new() { M11 = 1, M22 = 1, M33 = 1, M44 = 1 };

        /// <summary>The frame with the given axes and origin.</summary>
        public static XbimMatrix3D FromAxes(XbimVector3D x, XbimVector3D y, XbimVector3D z, XbimPoint3D origin) => new()
        {
            M11 = x.X, M12 = x.Y, M13 = x.Z,
            M21 = y.X, M22 = y.Y, M23 = y.Z,
            M31 = z.X, M32 = z.Y, M33 = z.Z,
            OffsetX = origin.X, OffsetY = origin.Y, OffsetZ = origin.Z, M44 = 1,
        };

        /// <summary>a then b: (p * a) * b.</summary>
        public static XbimMatrix3D Multiply(XbimMatrix3D a, XbimMatrix3D b) => new()
        {
            M11 = a.M11 * b.M11 + a.M12 * b.M21 + a.M13 * b.M31 + a.M14 * b.OffsetX,
            M12 = a.M11 * b.M12 + a.M12 * b.M22 + a.M13 * b.M32 + a.M14 * b.OffsetY,
            M13 = a.M11 * b.M13 + a.M12 * b.M23 + a.M13 * b.M33 + a.M14 * b.OffsetZ,
            M14 = a.M11 * b.M14 + a.M12 * b.M24 + a.M13 * b.M34 + a.M14 * b.M44,
            M21 = a.M21 * b.M11 + a.M22 * b.M21 + a.M23 * b.M31 + a.M24 * b.OffsetX,
            M22 = a.M21 * b.M12 + a.M22 * b.M22 + a.M23 * b.M32 + a.M24 * b.OffsetY,
            M23 = a.M21 * b.M13 + a.M22 * b.M23 + a.M23 * b.M33 + a.M24 * b.OffsetZ,
            M24 = a.M21 * b.M14 + a.M22 * b.M24 + a.M23 * b.M34 + a.M24 * b.M44,
            M31 = a.M31 * b.M11 + a.M32 * b.M21 + a.M33 * b.M31 + a.M34 * b.OffsetX,
            M32 = a.M31 * b.M12 + a.M32 * b.M22 + a.M33 * b.M32 + a.M34 * b.OffsetY,
            M33 = a.M31 * b.M13 + a.M32 * b.M23 + a.M33 * b.M33 + a.M34 * b.OffsetZ,
            M34 = a.M31 * b.M14 + a.M32 * b.M24 + a.M33 * b.M34 + a.M34 * b.M44,
            OffsetX = a.OffsetX * b.M11 + a.OffsetY * b.M21 + a.OffsetZ * b.M31 + a.M44 * b.OffsetX,
            OffsetY = a.OffsetX * b.M12 + a.OffsetY * b.M22 + a.OffsetZ * b.M32 + a.M44 * b.OffsetY,
            OffsetZ = a.OffsetX * b.M13 + a.OffsetY * b.M23 + a.OffsetZ * b.M33 + a.M44 * b.OffsetZ,
            M44 = a.OffsetX * b.M14 + a.OffsetY * b.M24 + a.OffsetZ * b.M34 + a.M44 * b.M44,
        };

        public readonly XbimPoint3D Transform(XbimPoint3D p) => new(
            p.X * M11 + p.Y * M21 + p.Z * M31 + OffsetX,
            p.X * M12 + p.Y * M22 + p.Z * M32 + OffsetY,
            p.X * M13 + p.Y * M23 + p.Z * M33 + OffsetZ);
    }

    public interface IXbimVertex
    {
        XbimPoint3D VertexGeometry { get; }
    }

    public interface IXbimVertexSet : IEnumerable<IXbimVertex>
    {
        int Count { get; }
    }

    /// <summary>Points of a closed wire end with the first point again.</summary>
    public interface IXbimWire
    {
        IEnumerable<XbimPoint3D> Points { get; }
        bool IsClosed { get; }
    }

    public interface IXbimWireSet : IEnumerable<IXbimWire>
    {
        int Count { get; }
    }

    public interface IXbimFace
    {
        IXbimWire OuterBound { get; }
        IXbimWireSet InnerBounds { get; }
    }

    public interface IXbimFaceSet : IEnumerable<IXbimFace>
    {
        int Count { get; }
    }

    public interface IXbimSolid
    {
        IXbimFaceSet Faces { get; }
        IXbimVertexSet Vertices { get; }
    }

    public interface IXbimSolidSet : IEnumerable<IXbimSolid>
    {
        int Count { get; }
    }

    internal sealed class ShapeSet<T>(List<T> items) : IXbimFaceSet, IXbimWireSet, IXbimVertexSet, IXbimSolidSet
    {
        public int Count => items.Count;
        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        IEnumerator<IXbimFace> IEnumerable<IXbimFace>.GetEnumerator() => items.Cast<IXbimFace>().GetEnumerator();
        IEnumerator<IXbimWire> IEnumerable<IXbimWire>.GetEnumerator() => items.Cast<IXbimWire>().GetEnumerator();
        IEnumerator<IXbimVertex> IEnumerable<IXbimVertex>.GetEnumerator() => items.Cast<IXbimVertex>().GetEnumerator();
        IEnumerator<IXbimSolid> IEnumerable<IXbimSolid>.GetEnumerator() => items.Cast<IXbimSolid>().GetEnumerator();
    }

    internal sealed class XbimVertex(XbimPoint3D p) : IXbimVertex
    {
        public XbimPoint3D VertexGeometry { get; } = p;
    }

    internal sealed class XbimWire(List<XbimPoint3D> loop) : IXbimWire
    {
        public IEnumerable<XbimPoint3D> Points { get; } = loop.Count > 0 ? [.. loop, loop[0]] : loop;
        /// <summary>
        /// IsClosed is fixed at true in this stub, whatever the points are, while a wire built by
        /// the Xbim geometry engine reports whether it actually closes.
        /// </summary>
        public bool IsClosed => true;
    }

    internal sealed class XbimFace(List<XbimPoint3D> outer, List<List<XbimPoint3D>> inner) : IXbimFace
    {
        public IXbimWire OuterBound { get; } = new XbimWire(outer);
        public IXbimWireSet InnerBounds { get; } = new ShapeSet<XbimWire>(inner.Select(l => new XbimWire(l)).ToList());
    }

    /// <summary>A solid given by its faces; the vertices are the distinct corner points.</summary>
    internal sealed class XbimSolid(List<XbimFace> faces, List<XbimPoint3D> vertices) : IXbimSolid
    {
        public IXbimFaceSet Faces { get; } = new ShapeSet<XbimFace>(faces);
        public IXbimVertexSet Vertices { get; } = new ShapeSet<XbimVertex>(vertices.Select(p => new XbimVertex(p)).ToList());
    }
}
