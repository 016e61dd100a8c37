namespace Melmeren;

public partial class Trapez
{
    /// <summary>Punkt im LSKS (quer, längs) ins Gesamtkoordinatensystem: um <see cref="QuerrichtungsInklination"/> gedreht, dann um <see cref="Offset"/> und <paramref name="zusatzOffset"/> verschoben.</summary>
    internal Punkt InGKS(double quer, double laengs, in Punkt zusatzOffset = default)
    {
        double c = Math.Cos(QuerrichtungsInklination), s = Math.Sin(QuerrichtungsInklination);
        return new(Offset.X + zusatzOffset.X + quer * c - laengs * s, Offset.Y + zusatzOffset.Y + quer * s + laengs * c);
    }
    /// <summary>Umkehrung von <see cref="InGKS"/>: (quer, längs) eines Gesamtpunktes im System mit <paramref name="inklination"/> und <paramref name="ursprung"/>.</summary>
    internal static Punkt InLSKS(in Punkt gks, double inklination, in Punkt ursprung)
    {
        double c = Math.Cos(inklination), s = Math.Sin(inklination), dx = gks.X - ursprung.X, dy = gks.Y - ursprung.Y;
        return new(dx * c + dy * s, -dx * s + dy * c);
    }

    /// <summary>
    /// Setzt das Trapez aus dem ersten und dem letzten Randstab (Gesamtkoordinaten): der Anfang des ersten Stabes wird der
    /// <see cref="Offset"/>, die Querrichtung steht senkrecht auf den Stäben.
    /// </summary>
    private void Setze(in Linie ersterStabGKS, in Linie letzterStabGKS, int id)
    {
        Id = id;
        Kenner0 = -1;
        IsVert = true;
        QuerrichtungsInklination = InklinationRefBaselinieGKS(in ersterStabGKS, in letzterStabGKS);
        Offset = ersterStabGKS.P0;
        Punkt a0 = InLSKS(ersterStabGKS.P0, QuerrichtungsInklination, Offset), a1 = InLSKS(ersterStabGKS.P1, QuerrichtungsInklination, Offset);
        Punkt b0 = InLSKS(letzterStabGKS.P0, QuerrichtungsInklination, Offset), b1 = InLSKS(letzterStabGKS.P1, QuerrichtungsInklination, Offset);
        Quermin = (a0.X + a1.X) / 2;
        Quermax = (b0.X + b1.X) / 2;
        LaengsminQmin = Math.Min(a0.Y, a1.Y); LaengsmaxQmin = Math.Max(a0.Y, a1.Y);
        LaengsminQmax = Math.Min(b0.Y, b1.Y); LaengsmaxQmax = Math.Max(b0.Y, b1.Y);
        Reset(true);
    }

    /// <summary>
    /// Knoten in der Reihenfolge max bei Qmin, min bei Qmin, min bei Qmax, max bei Qmax (quer auf X bei <see cref="IsVert"/>).
    /// Ein zu kurzer Speicher wird durch ein neues Array ersetzt.
    /// </summary>
    public void Knoten(ref Span<Punkt> _min4Speicherpool)
    {
        if (_min4Speicherpool.Length < Knotenanzahl)
            _min4Speicherpool = new Punkt[Knotenanzahl];
        _min4Speicherpool[0] = LaengsMaxQmin();
        _min4Speicherpool[1] = LaengsMinQmin();
        _min4Speicherpool[2] = LaengsMinQmax();
        _min4Speicherpool[3] = LaengsMaxQmax();
    }
    /// <summary>Die Knoten wie <see cref="KnotenLSKS(ref Span{Punkt})"/>, ins Gesamtkoordinatensystem gebracht.</summary>
    public void KnotenGKS(ref Span<Punkt> _min4Speicherpool, in Punkt zusatzOffset = default)
    {
        if (_min4Speicherpool.Length < Knotenanzahl)
            _min4Speicherpool = new Punkt[Knotenanzahl];
        _min4Speicherpool[0] = InGKS(Quermin, LaengsmaxQmin, zusatzOffset);
        _min4Speicherpool[1] = InGKS(Quermin, LaengsminQmin, zusatzOffset);
        _min4Speicherpool[2] = InGKS(Quermax, LaengsminQmax, zusatzOffset);
        _min4Speicherpool[3] = InGKS(Quermax, LaengsmaxQmax, zusatzOffset);
    }
    /// <summary>Die Grundseite bei Quermin bzw. Quermax vom Längsmin zum Längsmax; <paramref name="eingabe"/> bildet (quer, längs) auf den Punkt ab.</summary>
    internal unsafe Linie Grundseite(bool quermax, delegate*<double, double, Punkt> eingabe)
        => quermax ? new Linie(eingabe(Quermax, LaengsminQmax), eingabe(Quermax, LaengsmaxQmax), Id)
                   : new Linie(eingabe(Quermin, LaengsminQmin), eingabe(Quermin, LaengsmaxQmin), Id);
    /// <summary>Ein Punkt im Innern (die Mitte der Quermitte) im Gesamtkoordinatensystem.</summary>
    internal Punkt PunktDrinnenGKS()
    {
        double q = Quermitte();
        return InGKS(q, (Laengs(q, false) + Laengs(q, true)) / 2);
    }
    /// <summary>
    /// Vereinigt zwei Trapeze gleichen Querbereichs, die aneinanderliegen, zu einem: je Grundseite das kleinste Längsmin und das größte Längsmax.
    /// </summary>
    internal Trapez VereinigenMit(Trapez zweites)
    {
        var v = Clone();
        v.LaengsminQmin = Math.Min(LaengsminQmin, zweites.LaengsminQmin);
        v.LaengsmaxQmin = Math.Max(LaengsmaxQmin, zweites.LaengsmaxQmin);
        v.LaengsminQmax = Math.Min(LaengsminQmax, zweites.LaengsminQmax);
        v.LaengsmaxQmax = Math.Max(LaengsmaxQmax, zweites.LaengsmaxQmax);
        return v;
    }
    /// <summary>
    /// Bringt das Trapez in das lokale System von <paramref name="zielLKSys"/> (dessen Inklination und Offset); <paramref name="kehrmatrixZiel"/>
    /// ist die Umkehrung der <see cref="Orientierungsmatrix()"/> des Ziels.
    /// </summary>
    internal void TransformImLKSysVom(Trapez zielLKSys, in Matrix4x4 kehrmatrixZiel)
    {
        Span<Punkt> k = stackalloc Punkt[Knotenanzahl];
        KnotenGKS(ref k);
        Span<Punkt3D> p = [k[0].ToPunkt3D(), k[1].ToPunkt3D(), k[2].ToPunkt3D(), k[3].ToPunkt3D()];
        kehrmatrixZiel.Transformiere(p);
        Quermin = (p[0].X + p[1].X) / 2; Quermax = (p[2].X + p[3].X) / 2;
        LaengsmaxQmin = p[0].Y; LaengsminQmin = p[1].Y; LaengsminQmax = p[2].Y; LaengsmaxQmax = p[3].Y;
        QuerrichtungsInklination = zielLKSys.QuerrichtungsInklination;
        Offset = zielLKSys.Offset;
        IsVert = true;
        Reset(true);
    }
    /// <summary>
    /// Ob das Viereck (Reihenfolge wie <see cref="Knoten(ref Span{Punkt})"/>) ein Trapez ist: die Grundseiten 0–1 und 3–2 sind parallel
    /// (Sinus des Zwischenwinkels höchstens <paramref name="abstoleranz"/>). <paramref name="knotenMussTausch"/> meldet, dass die zweite Grundseite
    /// gegenläufig liegt; <paramref name="grundseitenrichtung"/> ist die Richtung der ersten Grundseite.
    /// </summary>
    private static bool TryPolygonImGKS(Span<Punkt> polygon, out Vektor grundseitenrichtung, out bool knotenMussTausch, RechtsoffenIntervall01stelle<double> abstoleranz)
    {
        grundseitenrichtung = default;
        knotenMussTausch = false;
        if (polygon.Length != Knotenanzahl) return false;
        double ax = polygon[1].X - polygon[0].X, ay = polygon[1].Y - polygon[0].Y;
        double bx = polygon[2].X - polygon[3].X, by = polygon[2].Y - polygon[3].Y;
        double la = Math.Sqrt(ax * ax + ay * ay), lb = Math.Sqrt(bx * bx + by * by);
        if (la == 0 || lb == 0) return false;
        if (Math.Abs(ax * by - ay * bx) / (la * lb) > abstoleranz.Wert) return false;
        grundseitenrichtung = new(ax / la, ay / la);
        knotenMussTausch = ax * bx + ay * by < 0;
        return true;
    }
}
