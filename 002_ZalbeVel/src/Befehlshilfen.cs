using Clipper2Lib;
using Melmeren;

namespace ZalbeVel;

/// <summary>Small number and point helpers the drawing commands of <see cref="CmdFuncsMgr"/> use.</summary>
internal static class Befehlshilfen
{
    /// <summary>'-' for a negative value, otherwise '+' (the sign as typed in front of an entered distance).</summary>
    internal static char SignSymbol(this double wert) => wert < 0 ? '-' : '+';

    /// <summary>The smallest whole number not below the value.</summary>
    internal static double Ceiling(this double wert) => Math.Ceiling(wert);

    /// <summary>-1 or 1 by the value's sign; <paramref name="nullersatz"/> for 0.</summary>
    internal static double Sign(this double wert, double nullersatz) => wert == 0 ? nullersatz : Math.Sign(wert);

    /// <summary>
    /// How far <paramref name="ziel"/> lies from the point along <paramref name="richtung"/> (the length of the move's
    /// component in that direction, negative against it).
    /// </summary>
    internal static WertvorzeichenAngabe<double> VerschiebungNach(this in Punkt p, ref Punkt ziel, ref Vektor richtung)
    {
        var weg = p.VektorZu(in ziel);
        return new((weg.X * richtung.X + weg.Y * richtung.Y) / richtung.Betrag(), Vorzeichen.Positiv);
    }

    /// <summary>
    /// The outline <paramref name="umriss"/> with the hole cut in from the edge: when the hole lies nearer to the outline's
    /// edge than <paramref name="randabstand"/>, the hole and the strip between it and the edge leave the outline (a notch of
    /// the hole's width); null when the hole lies farther inside or the result is not one polygon.
    /// </summary>
    internal static Polygon? IntegrationZu(this Polygon loch, Polygon umriss, double randabstand)
    {
        const int stellen = 6;
        var u = new PathsD { Pfad(umriss) };
        var l = new PathsD { Pfad(loch) };
        var lochMitRand = Clipper.InflatePaths(l, randabstand, JoinType.Miter, EndType.Polygon, 2, stellen);
        if (Clipper.Difference(lochMitRand, u, FillRule.NonZero, stellen).Count == 0) return null;
        // Opening the outline without the grown hole by the margin gives the notch back the hole's width.
        var ohne = Clipper.Difference(u, lochMitRand, FillRule.NonZero, stellen);
        var ergebnis = Clipper.Intersect(Clipper.InflatePaths(ohne, randabstand, JoinType.Miter, EndType.Polygon, 2, stellen), u, FillRule.NonZero, stellen);
        if (ergebnis.Count != 1) return null;
        return new Polygon(ergebnis[0].Select(p => new Punkt(p.x, p.y)).ToArray(), umriss.Id);

        static PathD Pfad(Polygon polygon) => new(polygon.Knoten.Select(k => new PointD(k.X, k.Y)));
    }
}
