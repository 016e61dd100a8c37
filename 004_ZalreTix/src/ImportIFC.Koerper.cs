using Melmeren;
using Microsoft.CodeAnalysis;
using OneOf;
using Xbim.Ifc.Extensions;
using Xbim.Ifc4.Interfaces;

namespace ZalreTix;

/// <summary>
/// Bodies, openings and bar axes read from the shapes of IFC elements. Points come out in target units
/// and world coordinates (placement matrices carry an origin already scaled by the unit factor, see
/// <see cref="PlacementMgmt"/>).
/// </summary>
public static partial class ImportIFC
{
    /// <summary>
    /// A slab from an extruded profile: the outline is the profile at the foot of the extrusion, the
    /// thickness its vertical rise and the top level the higher of foot and head. Voids of the profile
    /// are added to <paramref name="durchbrueche"/>, which becomes the body's list of openings.
    /// </summary>
    internal static Bauteilkoerper? Extrusionskoerper(IIfcExtrudedAreaSolid extrusion, in Matrix4x4 transPlatelocalPlacement, in Geometrieverarbeitungsnuetzlichen verarbeitungsgrundlagen, out FehlercodeIfcImport fehler, ref List<Polygon> durchbrueche)
    {
        fehler = FehlercodeIfcImport.Keiner;
        double faktor = verarbeitungsgrundlagen.Einheitenfaktor;
        List<Punkt3D> profil = Profilumriss(extrusion.SweptArea, in verarbeitungsgrundlagen);
        if (profil.Count < 3)
        {
            fehler = FehlercodeIfcImport.Plattenform;
            return null;
        }
        Matrix4x4 lage = transPlatelocalPlacement * PlacementMgmt.Mat4x4(extrusion.Position, faktor);
        Vektor3D richtung = lage.Transformiere(extrusion.ExtrudedDirection is { } d ? d.ToVektor3D().Normiert() : new Vektor3D(0, 0, 1));
        double anstieg = richtung.Z * extrusion.Depth * faktor;

        Punkt3D[] fuss = [.. profil];
        TransformIfcCartesianPoints(fuss, faktor, in lage);
        double zFuss = fuss.Average(p => p.Z);
        double hkote = Math.Max(zFuss, zFuss + anstieg);

        if (extrusion.SweptArea is IIfcArbitraryProfileDefWithVoids mitLoechern)
        {
            foreach (var innen in mitLoechern.InnerCurves)
            {
                Punkt3D[] loch = [.. OhneSchlusspunkt(KurvenPunkte(innen, in verarbeitungsgrundlagen))];
                TransformIfcCartesianPoints(loch, faktor, in lage);
                durchbrueche.Add(new Polygon(loch.ToPunkt()));
            }
        }
        return new Bauteilkoerper(fuss.ToPunkt(), (float)Math.Abs(anstieg), hkote)
        {
            Durchbrueche = durchbrueche,
            Plane = Ebene.CartesianXY(hkote),
        };
    }

    /// <summary>The outline of a profile in its own coordinates (z = 0), without a repeated closing point.</summary>
    private static List<Punkt3D> Profilumriss(IIfcProfileDef profil, in Geometrieverarbeitungsnuetzlichen verarbeitungsgrundlagen)
    {
        switch (profil)
        {
            case IIfcRectangleProfileDef rechteck:
                {
                    double x = rechteck.XDim / 2d, y = rechteck.YDim / 2d;
                    Punkt3D[] ecken = [new(-x, -y, 0), new(x, -y, 0), new(x, y, 0), new(-x, y, 0)];
                    if (rechteck.Position is { } position)
                        TransformIfcCartesianPoints(ecken, 1d, position.ToMatrix4x4());
                    return [.. ecken];
                }
            case IIfcCircleProfileDef kreis:
                {
                    int n = Math.Max(verarbeitungsgrundlagen.BogensegmentanzahlVorschlag, 16);
                    Punkt3D[] rand = new Punkt3D[n];
                    for (int i = 0; i < n; i++)
                        rand[i] = new Punkt3D(kreis.Radius * Math.Cos(2 * Math.PI * i / n), kreis.Radius * Math.Sin(2 * Math.PI * i / n), 0);
                    if (kreis.Position is { } position)
                        TransformIfcCartesianPoints(rand, 1d, position.ToMatrix4x4());
                    return [.. rand];
                }
            case IIfcArbitraryClosedProfileDef beliebig:
                return [.. OhneSchlusspunkt(KurvenPunkte(beliebig.OuterCurve, in verarbeitungsgrundlagen))];
            default:
                return [];
        }
    }

    private static List<Punkt3D> KurvenPunkte(IIfcCurve kurve, in Geometrieverarbeitungsnuetzlichen verarbeitungsgrundlagen)
        => kurve is IIfcIndexedPolyCurve indiziert ? [.. indiziert.Punkte(in verarbeitungsgrundlagen, out _)] : [.. kurve.Punkte(out _).ToArray()];

    /// <summary>A closed point list without its last point when that repeats the first.</summary>
    private static Span<Punkt3D> OhneSchlusspunkt(List<Punkt3D> punkte)
    {
        Span<Punkt3D> alle = punkte.AsSpan();
        return alle.Length > 1 && alle[0].Equals(alle[^1]) ? alle[..^1] : alle;
    }

    private static void TransformIfcCartesianPoints(Punkt3D[] ifcCartesianPoints, double unitFaktor, in Matrix4x4 transExArSolid_WithOffsetAlreadyFactoredForUnit)
    {
        for (int i = 0; i < ifcCartesianPoints.Length; i++)
        {
            var p = ifcCartesianPoints[i];
            ifcCartesianPoints[i] = transExArSolid_WithOffsetAlreadyFactoredForUnit.Transformiere(new Punkt3D(p.X * unitFaktor, p.Y * unitFaktor, p.Z * unitFaktor));
        }
    }

    /// <summary>A body outlined by a polyline; it has no thickness of its own.</summary>
    private static Bauteilkoerper? GetPlattenkoerper(IIfcPolyline umriss, in Matrix4x4 transPlatelocalPlacement, double unitFaktor, out FehlercodeIfcImport fehler)
    {
        Punkt3D[] knoten = umriss.Points.ToPunkt3D();
        TransformIfcCartesianPoints(knoten, unitFaktor, in transPlatelocalPlacement);
        return GetPlattenkoerper(knoten, out fehler, false);
    }

    /// <summary>
    /// A body from points already in target units. As a rectangle it is the bounding box of the points
    /// (thickness from their height range); otherwise the points are its outline, in the plane of
    /// <paramref name="ebene"/>, with the given thickness. The top level is the highest point.
    /// </summary>
    private static Bauteilkoerper? GetPlattenkoerper(Span<Punkt3D> knoten, out FehlercodeIfcImport fehler, bool alsRechteck = true, in Melmeren.Ebene ebene = default, float alternativePlattendicke = float.NaN)
    {
        fehler = FehlercodeIfcImport.Keiner;
        if (knoten.Length > 1 && knoten[0].Equals(knoten[^1]))
            knoten = knoten[..^1];
        if (knoten.Length < 3)
        {
            fehler = FehlercodeIfcImport.Plattenform;
            return null;
        }
        double xmin = double.MaxValue, ymin = double.MaxValue, zmin = double.MaxValue, xmax = double.MinValue, ymax = double.MinValue, zmax = double.MinValue;
        foreach (var p in knoten)
        {
            (xmin, xmax) = (Math.Min(xmin, p.X), Math.Max(xmax, p.X));
            (ymin, ymax) = (Math.Min(ymin, p.Y), Math.Max(ymax, p.Y));
            (zmin, zmax) = (Math.Min(zmin, p.Z), Math.Max(zmax, p.Z));
        }
        Punkt[] umriss;
        float dicke = alternativePlattendicke;
        if (alsRechteck)
        {
            umriss = [new(xmin, ymin), new(xmax, ymin), new(xmax, ymax), new(xmin, ymax)];
            // A flat point set gives no thickness; then the given one stays.
            if (zmax > zmin)
                dicke = (float)(zmax - zmin);
        }
        else
        {
            umriss = knoten.ToArray().ToPunkt();
        }
        return new Bauteilkoerper(umriss, dicke, zmax) { Plane = ebene };
    }

    /// <summary>The bounding box of all corner points of a faceted brep.</summary>
    private static Bauteilkoerper? GetPlattenkoerperbox(IIfcFacetedBrep brep, in Matrix4x4 transPlatelocalPlacement, double unitFaktor, out FehlercodeIfcImport fehler, float alternativePlattendicke = float.NaN)
    {
        Punkt3D[] ecken = brep.Outer.CfsFaces.SelectMany(f => f.Bounds).Select(b => b.Bound).OfType<IIfcPolyLoop>().SelectMany(l => l.Polygon).Select(p => p.ToPunkt3D()).ToArray();
        TransformIfcCartesianPoints(ecken, unitFaktor, in transPlatelocalPlacement);
        return GetPlattenkoerper(ecken, out fehler, true, default, alternativePlattendicke);
    }

    /// <summary>
    /// Outline, depth and top level of an opening or recess, read from its shape like a slab body.
    /// A shape that gives no body yields no polygon and the warning FalschLochKontur.
    /// </summary>
    internal static (Polygon? loch, PlattenbezogenesMasz<float, double> lochOKbezug) Lochdaten(IIfcProduct loch, in Geometrieverarbeitungsnuetzlichen verarbeitungsgrundlagen, out WarnungscodeIfcImport warnung, out FehlercodeIfcImport fehler)
    {
        warnung = WarnungscodeIfcImport.Keiner;
        fehler = FehlercodeIfcImport.Keiner;
        var darstellung = loch.Representation?.Representations.FirstOrDefault();
        if (darstellung is null || darstellung.Items.Count == 0 || loch.ObjectPlacement is not IIfcLocalPlacement platzierung)
        {
            warnung = WarnungscodeIfcImport.FalschLochKontur;
            return default;
        }
        var koerper = GetBauteilkoerper(darstellung, PlacementMgmt.LocalTransformMat4x4(platzierung, verarbeitungsgrundlagen.Einheitenfaktor), in verarbeitungsgrundlagen, out fehler, out _);
        if (koerper is null)
        {
            warnung = WarnungscodeIfcImport.FalschLochKontur;
            return default;
        }
        return (koerper.Aussenumriss, new PlattenbezogenesMasz<float, double>(koerper.Dicke, koerper.HkoteOK));
    }

    /// <summary>
    /// Start and end of a straight bar: the directrix ends of a swept disk, or foot and head of an
    /// extruded circle. Any other body gives an empty result.
    /// </summary>
    internal static ListBis2<Punkt3D> GeraderStabKnoten(OneOf<IIfcSweptDiskSolid, IIfcExtrudedAreaSolid> koerper, in Geometrieverarbeitungsnuetzlichen bogensegmentierung, in Matrix4x4 transStabLocalPlacement, in Matrix4x4 transMappedItem)
    {
        if (koerper.Value is IIfcSweptDiskSolid scheibenkoerper)
        {
            return DirectrixEndpoints(in bogensegmentierung, in transStabLocalPlacement, in transMappedItem, scheibenkoerper);
        }
        if (koerper.Value is IIfcExtrudedAreaSolid extrusion && extrusion.HatKreisfoermigenQuerschnitt().HasValue)
        {
            Matrix4x4 lage = extrusion.Position is { } position ? position.ToMatrix4x4() : Matrix4x4.Einheitsmatrix;
            Vektor3D richtung = extrusion.ExtrudedDirection is { } d ? d.ToVektor3D().Normiert() : new Vektor3D(0, 0, 1);
            double tiefe = extrusion.Depth;
            var nachkommastellen = bogensegmentierung.LaengenmaszGenakt.AnzNkommast;
            Punkt3D p0 = lage.Transformiere(new Punkt3D(0, 0, 0)).Transform_InPunkt(bogensegmentierung.Einheitenfaktor, in transStabLocalPlacement, in transMappedItem).Gerundet(nachkommastellen);
            Punkt3D p1 = lage.Transformiere(new Punkt3D(richtung.X * tiefe, richtung.Y * tiefe, richtung.Z * tiefe)).Transform_InPunkt(bogensegmentierung.Einheitenfaktor, in transStabLocalPlacement, in transMappedItem).Gerundet(nachkommastellen);
            return new ListBis2<Punkt3D>(in p0, in p1);
        }
        return default;
    }

    /// <summary>
    /// The wall face of an extruded body: the bounding box of the profile, swept along the extrusion,
    /// has three extents; the two larger span the face and the smallest is the thickness. Returns the
    /// extents, the frame of the face (columns: both face directions and the thickness direction,
    /// origin at the face corner in the middle of the thickness) and the face as a rectangle in that
    /// frame. <paramref name="ebene"/> is the middle plane. All in file units.
    /// </summary>
    internal static Optional<(double[] ausdehnung, Matrix4x4 flaechenlage, Punkt[] grundflaeche)> ExtrusionsubkoerpergrundflaechenVerschiebung(IIfcExtrudedAreaSolid extrusion, IIfcObjectPlacement platzierung, out Melmeren.Ebene ebene)
    {
        ebene = default;
        List<Punkt3D> profil = Profilumriss(extrusion.SweptArea, default);
        if (profil.Count < 3)
        {
            return default;
        }
        double[] min = [profil.Min(p => p.X), profil.Min(p => p.Y), 0d];
        double[] ausdehnung = [profil.Max(p => p.X) - min[0], profil.Max(p => p.Y) - min[1], (double)extrusion.Depth];
        Matrix4x4 lage = platzierung.ToMatrix3D().ToMatrix4x4() * (extrusion.Position is { } position ? position.ToMatrix4x4() : Matrix4x4.Einheitsmatrix);

        int duenn = Array.IndexOf(ausdehnung, ausdehnung.Min());
        int u = duenn == 0 ? 1 : 0, v = duenn == 2 ? 1 : 2;
        Vektor3D achseU = lage.Spalte<Vektor3D>(u), achseV = lage.Spalte<Vektor3D>(v), achseW = lage.Spalte<Vektor3D>(duenn);
        double[] ursprungLokal = [min[0], min[1], min[2]];
        ursprungLokal[duenn] += ausdehnung[duenn] / 2d;
        Punkt3D ursprung = lage.Transformiere(new Punkt3D(ursprungLokal[0], ursprungLokal[1], ursprungLokal[2]));

        Matrix4x4 flaechenlage = new(achseU.X, achseV.X, achseW.X, ursprung.X,
                                     achseU.Y, achseV.Y, achseW.Y, ursprung.Y,
                                     achseU.Z, achseV.Z, achseW.Z, ursprung.Z,
                                     0, 0, 0, 1);
        ebene = new Melmeren.Ebene(in achseU, in achseV, in ursprung);
        Punkt[] grundflaeche = [new(0, 0), new(ausdehnung[u], 0), new(ausdehnung[u], ausdehnung[v]), new(0, ausdehnung[v])];
        return (ausdehnung, flaechenlage, grundflaeche);
    }

    /// <summary>
    /// The openings of a wall as rectangles in the frame of its face: the corners of each opening's
    /// extruded body are taken into that frame and bounded, then scaled to target units.
    /// </summary>
    internal static List<Polygon> Oeffnungspolygone(IEnumerable<IIfcRelVoidsElement> oeffnungen, double einheitenfaktor, in Matrix4x4 flaechenlage)
    {
        List<Polygon> polygone = [];
        Matrix4x4 inFlaeche = flaechenlage.Kehrmatrix();
        foreach (var rel in oeffnungen)
        {
            var loch = rel.RelatedOpeningElement;
            if (loch?.Representation?.Representations.FirstOrDefault()?.Items.FirstOrDefault() is not IIfcExtrudedAreaSolid extrusion)
                continue;
            List<Punkt3D> profil = Profilumriss(extrusion.SweptArea, default);
            if (profil.Count < 3)
                continue;
            Matrix4x4 lage = inFlaeche * loch.ObjectPlacement.ToMatrix3D().ToMatrix4x4() * (extrusion.Position is { } position ? position.ToMatrix4x4() : Matrix4x4.Einheitsmatrix);
            Vektor3D richtung = extrusion.ExtrudedDirection is { } d ? d.ToVektor3D().Normiert() : new Vektor3D(0, 0, 1);
            double tiefe = extrusion.Depth;
            double umin = double.MaxValue, vmin = double.MaxValue, umax = double.MinValue, vmax = double.MinValue;
            foreach (var p in profil)
            {
                foreach (var ecke in (ReadOnlySpan<Punkt3D>)[p, new(p.X + richtung.X * tiefe, p.Y + richtung.Y * tiefe, p.Z + richtung.Z * tiefe)])
                {
                    var q = lage.Transformiere(in ecke);
                    (umin, umax) = (Math.Min(umin, q.X), Math.Max(umax, q.X));
                    (vmin, vmax) = (Math.Min(vmin, q.Y), Math.Max(vmax, q.Y));
                }
            }
            double f = einheitenfaktor;
            polygone.Add(new Polygon(new Punkt[] { new(umin * f, vmin * f), new(umax * f, vmin * f), new(umax * f, vmax * f), new(umin * f, vmax * f) }));
        }
        return polygone;
    }
}
