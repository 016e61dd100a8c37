using System.Runtime.InteropServices;
using Melmeren;
using Xbim.Common.Geometry;

namespace ZalreTix;

internal static partial class XbimExts
{
    internal static Punkt3D ToPunkt3D(this XbimPoint3D pt) => new(pt.X, pt.Y, pt.Z);
    internal static Punkt3D ToPunkt3D(this IXbimVertex pt) => pt.VertexGeometry.ToPunkt3D();

    /// <summary>
    /// Replaces container with a new array when it is shorter than knoten. A longer container keeps
    /// its extra entries unchanged, so callers should read only the first knoten.Length points.
    /// </summary>
    internal static void ToPunkt3D(this Span<XbimPoint3D> knoten, ref Span<Punkt3D> container)
    {
        if (container.Length < knoten.Length)//Immer größer knoten als Container
            container = new Punkt3D[knoten.Length];

        for (int i = 0; i < knoten.Length; i++)
        {
            container[i] = knoten[i].ToPunkt3D();
        }
    }

    /// <summary>
    /// Bestimmt in einem IfcSolid-Objekt anhand der Platzierung von IfcElement
    /// </summary>
    /// <param name="transPlatelocalPlacement">IfcElement::ObjectPlacement</param>
    internal static (IXbimFace? flaeche, XbimPoint3D[]? outerBoundaryPoints) Plattenoberflaechenauswahl(
        this IXbimSolid? solid,
        in Matrix4x4 transPlatelocalPlacement,
        double unitFaktor,
        Ebene ebene = default)
    {
        if (solid == null)
            return default;

        List<Punkt3D> knotenBereich = [];

        // A default or invalid plane falls back to the x-y plane at height zero.
        if (ebene.IsUngueltig())
            ebene = Ebene.CartesianXY(0);
        IXbimFace? currentFlaeche = null;
        double flaecheMax = 0;
        XbimPoint3D[]? knotenflaecheMax = null;

        foreach (IXbimFace? flaecheCoord in solid.Faces)
        {
            XbimPoint3D[] knoten = [.. flaecheCoord.OuterBound.Points];//Kopie

            //Nach Transformation -> einfachere Flächenmetrik
            CollectionsMarshal.SetCount(knotenBereich, knoten.Length);
            // SetCount sizes the list to the face's point count without reallocating, so the span
            // covers exactly the slots the transformation fills.
            Span<Punkt3D> knotenBereichSpan = knotenBereich.AsSpan();
            Span<XbimPoint3D> knotenNochNichtGedreht = knoten.AsSpan();

            TransformierungAufDieEbene(knotenNochNichtGedreht, transPlatelocalPlacement, unitFaktor, ebene, ref knotenBereichSpan);

            //Wenn bestehende Platten in der x-y-Ebene eingefügt werden, entsteht eine große waagrechte Fläche obendrauf.
            //Mit Bocad findet man die Unterseite. Fake-Dachfläche soll hier nicht analysiert werden.
            double flaecheRohwert = knotenBereich.AsSpan().Flaeche().Rohwert;
            // Faces below a raw area of 5700 are never chosen, and among equal areas the first
            // face wins. If no face qualifies, both results are null.
            if (flaecheRohwert >= 5700 && flaecheRohwert > flaecheMax)
            {
                currentFlaeche = flaecheCoord;
                flaecheMax = flaecheRohwert;
                knotenflaecheMax = knoten;
            }

            knotenBereich.Clear();//Muss nicht freigegeben werden, um die Kapazität zu behalten
        }

        // The returned points are the untransformed copy, not the transformed points used to
        // measure the area.
        return (currentFlaeche, knotenflaecheMax);
    }

    /// <summary>
    /// Gibt eine Liste aller Außenober ... -umrisse zurück, die nach transformer transformiert wurden.
    /// </summary>
    internal static (IXbimFace flaeche, Punkt3D[] outerBoundaryPoints)[] Aussenumrisse(
        this IXbimSolid solid,
        in Matrix4x4 transformer,
        bool doppelterSchlusspunktWeglassen)
    {
        var knoten = solid.Aussenumrisse(doppelterSchlusspunktWeglassen);
        foreach (var (_, outerBoundaryPoints) in knoten)
            transformer.Transformiere(outerBoundaryPoints);

        return knoten;
    }

    /// <summary>
    /// Gibt eine Liste aller Außenober ... -umrisse zurück, die als Punkte ohne weitere Nachbearbeitung durch transformation gegeben sind.
    /// </summary>
    internal static (IXbimFace flaeche, Punkt3D[] outerBoundaryPoints)[] Aussenumrisse(
        this IXbimSolid? solid,
        bool doppelterSchlusspunktWeglassen)
    {
        if (solid == null)
            return [];

        // One entry per face, in face order. A solid without faces gives an empty array.
        var ergebnis = new (IXbimFace flaeche, Punkt3D[] outerBoundaryPoints)[solid.Faces.Count];

        for (int i = 0; i < solid.Faces.Count; i++)
        {
            var flaecheKoord = solid.Faces.ElementAt(i);
            ergebnis[i] = (flaecheKoord, flaecheKoord.OuterBound.ToPunkt(doppelterSchlusspunktWeglassen));
        }

        return ergebnis;
    }
}
