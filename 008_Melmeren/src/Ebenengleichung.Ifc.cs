namespace Melmeren;

public readonly partial struct Ebenengleichung
{
    /// <summary>
    /// Drehmatrix (ohne Verschiebung), die die Normale (A, B, C) dieser Ebene auf die Normale von <paramref name="ziel"/> dreht
    /// (Drehung um das Kreuzprodukt beider Normalen, Rodrigues). Gleichgerichtete Normalen geben die Einheitsmatrix,
    /// entgegengesetzte eine halbe Drehung um eine zur Normale senkrechte Achse.
    /// </summary>
    public Matrix4x4 RotatioOnto(ref Ebenengleichung ziel)
    {
        var a = new Vektor3D(A, B, C).Normiert();
        var b = new Vektor3D(ziel.A, ziel.B, ziel.C).Normiert();
        var achse = new Vektor3D(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        double cos = a * b, sin = achse.Betrag();
        if (sin < 1e-12)
        {
            if (cos > 0) return Matrix4x4.Einheitsmatrix;
            // Halbe Drehung: um eine beliebige zur Normale senkrechte Achse.
            achse = Math.Abs(a.X) < 0.9 ? new Vektor3D(0, a.Z, -a.Y) : new Vektor3D(-a.Z, 0, a.X);
            sin = 0; cos = -1;
        }
        var k = achse.Normiert();
        double t = 1 - cos;
        return new(t * k.X * k.X + cos, t * k.X * k.Y - sin * k.Z, t * k.X * k.Z + sin * k.Y, 0,
                   t * k.X * k.Y + sin * k.Z, t * k.Y * k.Y + cos, t * k.Y * k.Z - sin * k.X, 0,
                   t * k.X * k.Z - sin * k.Y, t * k.Y * k.Z + sin * k.X, t * k.Z * k.Z + cos, 0,
                   0, 0, 0, 1);
    }
}
