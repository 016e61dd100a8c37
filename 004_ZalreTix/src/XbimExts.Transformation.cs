using Melmeren;
using Xbim.Common.Geometry;

namespace ZalreTix;

internal static partial class XbimExts
{
    /// <summary>
    /// Points of a solid into target units and world coordinates (scaled by the unit factor, then
    /// placed), then turned so that <paramref name="ebene"/> becomes the x-y plane. A target shorter
    /// than the source is replaced by a new array.
    /// </summary>
    internal static void TransformierungAufDieEbene(in Span<XbimPoint3D> quelle, in Matrix4x4 transPlatelocalPlacement, double unitFaktor, in Ebene ebene, ref Span<Punkt3D> ziel)
    {
        if (ziel.Length < quelle.Length)
            ziel = new Punkt3D[quelle.Length];
        Matrix4x4 aufEbeneXY = ebene.TransformationsAufEbeneXY();
        for (int i = 0; i < quelle.Length; i++)
        {
            var p = new Punkt3D(quelle[i].X * unitFaktor, quelle[i].Y * unitFaktor, quelle[i].Z * unitFaktor);
            ziel[i] = aufEbeneXY.Transformiere(transPlatelocalPlacement.Transformiere(in p));
        }
    }

    /// <summary>The vertices of a solid in target units and world coordinates.</summary>
    internal static Punkt3D[] Transformierten(IEnumerable<IXbimVertex> knoten, in Matrix4x4 transPlatelocalPlacement, double unitFaktor)
    {
        var punkte = knoten.Select(k => new Punkt3D(k.VertexGeometry.X * unitFaktor, k.VertexGeometry.Y * unitFaktor, k.VertexGeometry.Z * unitFaktor)).ToArray();
        transPlatelocalPlacement.Transformiere(punkte);
        return punkte;
    }
}
