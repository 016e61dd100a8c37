using Melmeren;
using Xbim.Ifc.Extensions;
using Xbim.Ifc4.Interfaces;

namespace ZalreTix;

/// <summary>
/// Placements of IFC entities as 4x4 matrices (column vectors: the columns 0 to 2 are the local axes,
/// column 3 the origin). The origin is scaled by the unit factor, so a point p read in file units goes
/// to target units as M * (p * unitFaktor).
/// </summary>
internal static class PlacementMgmt
{
    /// <summary>The placement in world coordinates, through its chain of PlacementRelTo.</summary>
    internal static Matrix4x4 LocalTransformMat4x4(IIfcLocalPlacement placement, double unitFaktor)
        => UrsprungSkaliert(placement.ToMatrix3D().ToMatrix4x4(), unitFaktor);

    /// <summary>
    /// The transformation of a mapped item: Axis1 and Axis2 give the X and Y directions, Axis3 the Z
    /// direction (defaults are the global axes), each axis scaled by Scale (Scale2, Scale3 for a
    /// non-uniform operator).
    /// </summary>
    internal static Matrix4x4 GetTransformMat4x4(IIfcCartesianTransformationOperator op, double unitFaktor)
    {
        if (op is null)
        {
            return Matrix4x4.Einheitsmatrix;
        }
        Vektor3D z = op is IIfcCartesianTransformationOperator3D op3 && op3.Axis3 is { } a3 ? a3.ToVektor3D().Normiert() : new Vektor3D(0, 0, 1);
        Vektor3D xRoh = op.Axis1 is { } a1 ? a1.ToVektor3D() : new Vektor3D(1, 0, 0);
        // X is made normal to Z, and Y completes the right-handed frame.
        double xz = xRoh.X * z.X + xRoh.Y * z.Y + xRoh.Z * z.Z;
        Vektor3D x = new Vektor3D(xRoh.X - xz * z.X, xRoh.Y - xz * z.Y, xRoh.Z - xz * z.Z).Normiert();
        Vektor3D y = Vektor3D.KreuzProdukt(ref z, ref x).Normiert();
        double s = op.Scale ?? 1d;
        double s2 = op is IIfcCartesianTransformationOperator3DnonUniform nu ? nu.Scale2 ?? s : s;
        double s3 = op is IIfcCartesianTransformationOperator3DnonUniform nu3 ? nu3.Scale3 ?? s : s;
        Punkt3D o = op.LocalOrigin is { } lo ? lo.ToPunkt3D() : default;
        return new Matrix4x4(x.X * s, y.X * s2, z.X * s3, o.X * unitFaktor,
                             x.Y * s, y.Y * s2, z.Y * s3, o.Y * unitFaktor,
                             x.Z * s, y.Z * s2, z.Z * s3, o.Z * unitFaktor,
                             0, 0, 0, 1);
    }

    /// <summary>The same matrix with its origin multiplied by the unit factor.</summary>
    internal static Matrix4x4 UrsprungSkaliert(in Matrix4x4 m, double unitFaktor)
        => new(m.M00, m.M01, m.M02, m.M03 * unitFaktor,
               m.M10, m.M11, m.M12, m.M13 * unitFaktor,
               m.M20, m.M21, m.M22, m.M23 * unitFaktor,
               m.M30, m.M31, m.M32, m.M33);

    /// <summary>The matrix with its axes and origin multiplied by the factor (points in file units come out in target units).</summary>
    internal static Matrix4x4 Skaliert(in Matrix4x4 m, double faktor)
        => new(m.M00 * faktor, m.M01 * faktor, m.M02 * faktor, m.M03 * faktor,
               m.M10 * faktor, m.M11 * faktor, m.M12 * faktor, m.M13 * faktor,
               m.M20 * faktor, m.M21 * faktor, m.M22 * faktor, m.M23 * faktor,
               m.M30, m.M31, m.M32, m.M33);

    /// <summary>
    /// A point of a bar's shape in target units and world coordinates: scaled by the unit factor, then
    /// moved by the mapped item's transformation and by the bar's placement.
    /// </summary>
    internal static Punkt3D Transform_InPunkt(this Punkt3D p, double unitFaktor, in Matrix4x4 placement, in Matrix4x4 mappedItem)
    {
        var skaliert = new Punkt3D(p.X * unitFaktor, p.Y * unitFaktor, p.Z * unitFaktor);
        return placement.Transformiere(mappedItem.Transformiere(in skaliert));
    }

    /// <summary>The matrix of an axis placement (2D or 3D), its origin scaled by the unit factor.</summary>
    internal static Matrix4x4 Mat4x4(IIfcAxis2Placement placement, double unitFaktor)
        => placement is null ? Matrix4x4.Einheitsmatrix : UrsprungSkaliert(placement.ToMatrix4x4(), unitFaktor);
}
