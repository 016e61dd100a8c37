namespace Melmeren;

// Exakte Gleichheit (wie ==) der Geometriewerte: die Implementierungen von IEquatable<T> und die
// `in`-Überladungen, die Equals(object) aufruft.

readonly partial struct Punkt
{
    public bool Equals(Punkt p) => X == p.X && Y == p.Y;
    public bool Equals(in Punkt p) => X == p.X && Y == p.Y;
}

readonly partial struct Punkt3D
{
    public bool Equals(Punkt3D p) => this == p;
}

readonly partial struct Vektor
{
    public bool Equals(Vektor v) => X == v.X && Y == v.Y;
}

readonly partial struct Vektor3D
{
    public bool Equals(Vektor3D v) => X == v.X && Y == v.Y && Z == v.Z;
    public bool Equals(in Vektor3D v) => X == v.X && Y == v.Y && Z == v.Z;
}

readonly partial struct Linie
{
    /// <summary>Gleiche Endpunkte in gleicher Richtung; die Id zählt nicht (wie GetHashCode).</summary>
    public bool Equals(Linie l) => P0 == l.P0 && P1 == l.P1;
}

readonly partial struct Linie3D
{
    /// <summary>Gleiche Endpunkte in gleicher Richtung; die Id zählt nicht (wie GetHashCode).</summary>
    public bool Equals(in Linie3D l) => P0 == l.P0 && P1 == l.P1;
}

readonly partial struct Rechteck
{
    public bool Equals(Rechteck r) => this == r;
    public bool Equals(in Rechteck r) => this == r;
}

readonly partial struct Koord4D
{
    public bool Equals(Koord4D k) => this == k;
    public bool Equals(in Koord4D k) => this == k;
}

internal partial class PunktEqualityComparer
{
    /// <summary>Exakte Gleichheit, passend zu <see cref="Punkt.GetHashCode"/>.</summary>
    public bool Equals(Punkt a, Punkt b) => a == b;
}
