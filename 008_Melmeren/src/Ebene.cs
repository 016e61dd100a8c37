using static System.Math;

namespace Melmeren;

/// <summary>
/// Ebene im Raum in Hessescher Normalform: alle Punkte p mit <see cref="Normal"/> · p = <see cref="Offset"/>.
/// Die Normale ist normiert, der Offset ist damit der vorzeichenbehaftete Abstand der Ebene vom Ursprung
/// (bei der Ebene XY die Höhe Z). Der Standardwert (Normale 0) ist ungültig.
/// </summary>
public readonly struct Ebene : IEquatable<Ebene>
{
    public readonly Vektor3D Normal;
    public readonly double Offset;

    public Ebene(in Vektor3D normal, double offset)
    {
        Normal = normal.Normiert();
        Offset = offset;
    }

    public Ebene(in Vektor3D normal, in Punkt3D aufpunkt)
    {
        Normal = normal.Normiert();
        Offset = Normal.X * aufpunkt.X + Normal.Y * aufpunkt.Y + Normal.Z * aufpunkt.Z;
    }

    /// <summary>Die von zwei Richtungen aufgespannte Ebene; die Normale ist <paramref name="richtung0"/> × <paramref name="richtung1"/>.</summary>
    public Ebene(in Vektor3D richtung0, in Vektor3D richtung1, double offset)
        : this(Vektor3D.KreuzProdukt(in richtung0, in richtung1), offset) { }

    /// <inheritdoc cref="Ebene(in Vektor3D, in Vektor3D, double)"/>
    public Ebene(in Vektor3D richtung0, in Vektor3D richtung1, in Punkt3D aufpunkt)
        : this(Vektor3D.KreuzProdukt(in richtung0, in richtung1), in aufpunkt) { }

    /// <summary>
    /// Wie <see cref="Ebene(in Vektor3D, in Vektor3D, in Punkt3D)"/>. Ob die Richtungen vom selben Punkt ausgehen oder
    /// aneinandergereiht sind (AB, BC eines Dreiecks), ändert das Kreuzprodukt nicht (AB × BC = AB × AC).
    /// </summary>
    public Ebene(in Vektor3D richtung0, in Vektor3D richtung1, in Punkt3D aufpunkt, Bool3states vektorenursprungspunkteEntgegengesetzt)
        : this(in richtung0, in richtung1, in aufpunkt) { }

    /// <summary>
    /// Die Ebene mit der Normalen durch den Punkt der Z-Achse auf der Höhe <paramref name="zAchsenabschnitt"/>; ein gegebener
    /// <paramref name="offset"/> (nicht NaN) gilt stattdessen.
    /// </summary>
    public Ebene(in Vektor3D normal, double zAchsenabschnitt, double offset)
        : this(in normal, double.IsNaN(offset) ? normal.Normiert().Z * zAchsenabschnitt : offset) { }

    /// <summary>
    /// Die Neigung (Radiant) wie <see cref="Ebenenneigung{T}.Ebene"/> sie versteht: X-Achse in Richtung X (Inklination 0), um die Y-Achse aus XY
    /// gekippt, die Y-Achse um die X-Achse. Bei senkrechter Ebene, wo beide Kippwinkel 90° würden, bleibt die X-Achse in XY.
    /// </summary>
    public Ebenenneigung<double> Neigung()
    {
        Vektor3D n = Normal.Z < 0 ? Normal * -1 : Normal;
        double x = Math.Atan2(n.X, n.Z), y = Math.Atan2(-n.Y, n.Z);
        if (Math.Abs(Math.Abs(x) - Winkel.HalbPI) < 1e-12 && Math.Abs(Math.Abs(y) - Winkel.HalbPI) < 1e-12) x = 0;
        return new(x, y, 0, false);
    }

    /// <summary>Die Ebene XY auf der Höhe <paramref name="offset"/>, Normale +Z.</summary>
    public static Ebene CartesianXY(double offset = 0) => new(Vektor3D.CartesianZ(), offset);

    public bool IsUngueltig() => Normal.HasNaN() || Normal.Betragsquadrat() == 0d || double.IsNaN(Offset);

    /// <summary>Der Fußpunkt des Lots vom Ursprung auf die Ebene.</summary>
    public Punkt3D PunktDarauf() => new(Normal.X * Offset, Normal.Y * Offset, Normal.Z * Offset);

    /// <summary>Die parallele Ebene durch <paramref name="aufpunkt"/>.</summary>
    public Ebene VerschobenAuf(in Punkt3D aufpunkt) => new(in Normal, in aufpunkt);

    public Ebenengleichung Gleichung(Gleichungsform form = Gleichungsform.Homogen) => new(this, PunktDarauf(), form);

    /// <summary>Die kartesische Ebene, deren Normale mit der dieser Ebene den kleinsten Winkel bildet.</summary>
    public Raumaebene AmWinkelnaechsteKartesischeEbene()
    {
        double x = Abs(Normal.X), y = Abs(Normal.Y), z = Abs(Normal.Z);
        return z >= x && z >= y ? Raumaebene.XY : x >= y ? Raumaebene.YZ : Raumaebene.XZ;
    }

    /// <summary>Die Drehung um die Normale dieser Ebene.</summary>
    public Quaternion DrehungDarauf(double winkel, bool winkelInRad) => Normal.ToQuaternion(winkel, winkelInRad);

    /// <summary>Die kürzeste Drehung, die die Normale dieser Ebene in die von <paramref name="ziel"/> überführt.</summary>
    public Quaternion RotationOnto(in Ebene ziel)
    {
        Vektor3D achse = Vektor3D.KreuzProdukt(in Normal, in ziel.Normal);
        double cos = Normal * ziel.Normal, sin = achse.Betrag();
        if (sin == 0d)
        {
            if (cos >= 0d) return Quaternion.Identitaet;
            // Entgegengesetzte Normalen: halbe Drehung um eine beliebige Senkrechte.
            achse = Vektor3D.KreuzProdukt(in Normal, Abs(Normal.X) < 0.9 ? Vektor3D.CartesianX() : Vektor3D.CartesianY());
        }
        return new Quaternion(achse.Normiert(), true, Atan2(sin, cos));
    }

    public bool Equals(Ebene e) => Normal == e.Normal && Offset == e.Offset;
    public override bool Equals(object? obj) => obj is Ebene e && Equals(e);
    public override int GetHashCode() => HashCode.Combine(Normal, Offset);
    public static bool operator ==(in Ebene a, in Ebene b) => a.Equals(b);
    public static bool operator !=(in Ebene a, in Ebene b) => !a.Equals(b);
}

/// <summary>Eine Ebene mit einer Bezugsrichtung darauf (Winkel 0 etwa eines Kreises in der Ebene).</summary>
public readonly struct EbeneRef
{
    public readonly Ebene Plane;
    public readonly Vektor3D RefEbenenachse;

    public EbeneRef(in Ebene plane, in Vektor3D refEbenenachse)
    {
        Plane = plane;
        RefEbenenachse = refEbenenachse;
    }

    /// <summary>
    /// Die von zwei Richtungen aufgespannte Ebene mit <paramref name="offset"/>; Bezugsachse ist
    /// <paramref name="richtung0"/>, sonst <paramref name="richtung1"/>.
    /// </summary>
    public EbeneRef(in Vektor3D richtung0, in Vektor3D richtung1, double offset, bool ersteRichtungIsBezugsachse)
        : this(new Ebene(in richtung0, in richtung1, offset), ersteRichtungIsBezugsachse ? richtung0 : richtung1) { }
}
