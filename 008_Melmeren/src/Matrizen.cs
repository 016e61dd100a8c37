using static System.Math;

namespace Melmeren;

/// <summary>
/// Affine 4x4-Transformationsmatrix, zeilenweise (Mzeile,spalte) und auf Spaltenvektoren angewandt: p' = M · (x, y, z, 1).
/// Die Spalten 0 bis 2 sind die Achsen des lokalen Systems, Spalte 3 dessen Ursprung (Verschiebung).
/// </summary>
public readonly struct Matrix4x4 : IEquatable<Matrix4x4>
{
    public readonly double M00, M01, M02, M03,
                           M10, M11, M12, M13,
                           M20, M21, M22, M23,
                           M30, M31, M32, M33;

    public Matrix4x4(double m00, double m01, double m02, double m03,
                     double m10, double m11, double m12, double m13,
                     double m20, double m21, double m22, double m23,
                     double m30, double m31, double m32, double m33)
    {
        (M00, M01, M02, M03) = (m00, m01, m02, m03);
        (M10, M11, M12, M13) = (m10, m11, m12, m13);
        (M20, M21, M22, M23) = (m20, m21, m22, m23);
        (M30, M31, M32, M33) = (m30, m31, m32, m33);
    }

    public static Matrix4x4 Einheitsmatrix => new(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1);

    /// <summary>Nicht der Standardwert (lauter Nullen), also tatsächlich belegt.</summary>
    public bool Instanziiert => !Equals(default);

    /// <summary>
    /// Drehung um die <paramref name="achse"/> (rechtsdrehend, positiv gegen den Uhrzeigersinn beim Blick gegen die Achse),
    /// deren Ergebnis um <paramref name="ursprung"/> verschoben wird: die Matrix bildet ein lokales System mit Ursprung
    /// <paramref name="ursprung"/> ins globale ab.
    /// </summary>
    public static Matrix4x4 DrehmatrixUm(Raumachse achse, double winkel, bool winkelInRad = false, in Punkt3D ursprung = default)
    {
        var (s, c) = SinCos(winkelInRad ? winkel : Winkel.GradInRad(winkel));
        // Vierteldrehungen exakt, damit eine Drehung und ihre Umkehrung die Koordinaten unverändert lassen.
        if (Abs(s) < 1e-15) s = 0; else if (Abs(c) < 1e-15) c = 0;
        var r = Matrix3x3.DrehmatrixUm(achse, s, c);
        return new(r.M00, r.M01, r.M02, ursprung.X,
                   r.M10, r.M11, r.M12, ursprung.Y,
                   r.M20, r.M21, r.M22, ursprung.Z,
                   0, 0, 0, 1);
    }

    /// <summary>Die Verschiebung (Spalte 3).</summary>
    public Punkt3D Offset() => new(M03, M13, M23);

    /// <summary>Spalte 0 bis 3 (ohne Zeile 3) als Punkt oder Vektor.</summary>
    public T Spalte<T>(int spalte) where T : IKoord3D<T> => spalte switch
    {
        0 => T.New(M00, M10, M20),
        1 => T.New(M01, M11, M21),
        2 => T.New(M02, M12, M22),
        3 => T.New(M03, M13, M23),
        _ => throw new ArgumentOutOfRangeException(nameof(spalte)),
    };

    /// <summary>Drehwinkel (rad) der X-Achse um Z, gemessen in der Ebene XY.</summary>
    public double DrehwinkelAufEbeneXY() => Atan2(M10, M00);
    public static double DrehwinkelAufEbeneXY(in Matrix4x4 m) => m.DrehwinkelAufEbeneXY();

    public Punkt3D Transformiere(in Punkt3D p)
    {
        double w = M30 * p.X + M31 * p.Y + M32 * p.Z + M33;
        double x = M00 * p.X + M01 * p.Y + M02 * p.Z + M03,
               y = M10 * p.X + M11 * p.Y + M12 * p.Z + M13,
               z = M20 * p.X + M21 * p.Y + M22 * p.Z + M23;
        return w == 1d || w == 0d ? new(x, y, z) : new(x / w, y / w, z / w);
    }

    /// <summary>Richtungen werden nur gedreht/skaliert, nicht verschoben.</summary>
    public Vektor3D Transformiere(in Vektor3D v)
        => new(M00 * v.X + M01 * v.Y + M02 * v.Z, M10 * v.X + M11 * v.Y + M12 * v.Z, M20 * v.X + M21 * v.Y + M22 * v.Z);

    /// <summary>Transformiert die Punkte an Ort und Stelle.</summary>
    public void Transformiere(Span<Punkt3D> punkte)
    {
        for (int i = 0; i < punkte.Length; i++) punkte[i] = Transformiere(in punkte[i]);
    }

    /// <summary>Transformiert die Punkte (z = 0) an Ort und Stelle; Z des Ergebnisses entfällt.</summary>
    public void Transformiere2D(Span<Punkt> punkte)
    {
        for (int i = 0; i < punkte.Length; i++)
        {
            Punkt p = punkte[i];
            punkte[i] = new(M00 * p.X + M01 * p.Y + M03, M10 * p.X + M11 * p.Y + M13);
        }
    }

    public static Matrix4x4 operator *(in Matrix4x4 a, in Matrix4x4 b) => new(
        a.M00 * b.M00 + a.M01 * b.M10 + a.M02 * b.M20 + a.M03 * b.M30, a.M00 * b.M01 + a.M01 * b.M11 + a.M02 * b.M21 + a.M03 * b.M31,
        a.M00 * b.M02 + a.M01 * b.M12 + a.M02 * b.M22 + a.M03 * b.M32, a.M00 * b.M03 + a.M01 * b.M13 + a.M02 * b.M23 + a.M03 * b.M33,
        a.M10 * b.M00 + a.M11 * b.M10 + a.M12 * b.M20 + a.M13 * b.M30, a.M10 * b.M01 + a.M11 * b.M11 + a.M12 * b.M21 + a.M13 * b.M31,
        a.M10 * b.M02 + a.M11 * b.M12 + a.M12 * b.M22 + a.M13 * b.M32, a.M10 * b.M03 + a.M11 * b.M13 + a.M12 * b.M23 + a.M13 * b.M33,
        a.M20 * b.M00 + a.M21 * b.M10 + a.M22 * b.M20 + a.M23 * b.M30, a.M20 * b.M01 + a.M21 * b.M11 + a.M22 * b.M21 + a.M23 * b.M31,
        a.M20 * b.M02 + a.M21 * b.M12 + a.M22 * b.M22 + a.M23 * b.M32, a.M20 * b.M03 + a.M21 * b.M13 + a.M22 * b.M23 + a.M23 * b.M33,
        a.M30 * b.M00 + a.M31 * b.M10 + a.M32 * b.M20 + a.M33 * b.M30, a.M30 * b.M01 + a.M31 * b.M11 + a.M32 * b.M21 + a.M33 * b.M31,
        a.M30 * b.M02 + a.M31 * b.M12 + a.M32 * b.M22 + a.M33 * b.M32, a.M30 * b.M03 + a.M31 * b.M13 + a.M32 * b.M23 + a.M33 * b.M33);

    public double Determinante()
    {
        // Laplace-Entwicklung über die 2x2-Unterdeterminanten der oberen und unteren beiden Zeilen.
        double s0 = M00 * M11 - M10 * M01, s1 = M00 * M12 - M10 * M02, s2 = M00 * M13 - M10 * M03,
               s3 = M01 * M12 - M11 * M02, s4 = M01 * M13 - M11 * M03, s5 = M02 * M13 - M12 * M03,
               c5 = M22 * M33 - M32 * M23, c4 = M21 * M33 - M31 * M23, c3 = M21 * M32 - M31 * M22,
               c2 = M20 * M33 - M30 * M23, c1 = M20 * M32 - M30 * M22, c0 = M20 * M31 - M30 * M21;
        return s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0;
    }

    /// <summary>Die inverse Matrix; eine singuläre Matrix ergibt NaN- bzw. unendliche Einträge.</summary>
    public Matrix4x4 Kehrmatrix()
    {
        double s0 = M00 * M11 - M10 * M01, s1 = M00 * M12 - M10 * M02, s2 = M00 * M13 - M10 * M03,
               s3 = M01 * M12 - M11 * M02, s4 = M01 * M13 - M11 * M03, s5 = M02 * M13 - M12 * M03,
               c5 = M22 * M33 - M32 * M23, c4 = M21 * M33 - M31 * M23, c3 = M21 * M32 - M31 * M22,
               c2 = M20 * M33 - M30 * M23, c1 = M20 * M32 - M30 * M22, c0 = M20 * M31 - M30 * M21;
        double k = 1d / (s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0);
        return new(
            (M11 * c5 - M12 * c4 + M13 * c3) * k, (-M01 * c5 + M02 * c4 - M03 * c3) * k,
            (M31 * s5 - M32 * s4 + M33 * s3) * k, (-M21 * s5 + M22 * s4 - M23 * s3) * k,
            (-M10 * c5 + M12 * c2 - M13 * c1) * k, (M00 * c5 - M02 * c2 + M03 * c1) * k,
            (-M30 * s5 + M32 * s2 - M33 * s1) * k, (M20 * s5 - M22 * s2 + M23 * s1) * k,
            (M10 * c4 - M11 * c2 + M13 * c0) * k, (-M00 * c4 + M01 * c2 - M03 * c0) * k,
            (M30 * s4 - M31 * s2 + M33 * s0) * k, (-M20 * s4 + M21 * s2 - M23 * s0) * k,
            (-M10 * c3 + M11 * c1 - M12 * c0) * k, (M00 * c3 - M01 * c1 + M02 * c0) * k,
            (-M30 * s3 + M31 * s1 - M32 * s0) * k, (M20 * s3 - M21 * s1 + M22 * s0) * k);
    }

    public bool Equals(Matrix4x4 m) =>
        M00 == m.M00 && M01 == m.M01 && M02 == m.M02 && M03 == m.M03 && M10 == m.M10 && M11 == m.M11 && M12 == m.M12 && M13 == m.M13 &&
        M20 == m.M20 && M21 == m.M21 && M22 == m.M22 && M23 == m.M23 && M30 == m.M30 && M31 == m.M31 && M32 == m.M32 && M33 == m.M33;
    public override bool Equals(object? obj) => obj is Matrix4x4 m && Equals(m);
    public override int GetHashCode() => HashCode.Combine(HashCode.Combine(M00, M01, M02, M03, M10, M11, M12, M13), HashCode.Combine(M20, M21, M22, M23, M30, M31, M32, M33));
    public static bool operator ==(in Matrix4x4 a, in Matrix4x4 b) => a.Equals(b);
    public static bool operator !=(in Matrix4x4 a, in Matrix4x4 b) => !a.Equals(b);
}

/// <summary>
/// 3x3-Matrix, zeilenweise: als lineare Abbildung im Raum oder als homogene 2D-Transformation
/// (Spalte 2 = Verschiebung, Zeile 2 = 0 0 1).
/// </summary>
public readonly struct Matrix3x3 : IEquatable<Matrix3x3>
{
    public readonly double M00, M01, M02,
                           M10, M11, M12,
                           M20, M21, M22;

    public Matrix3x3(double m00, double m01, double m02,
                     double m10, double m11, double m12,
                     double m20, double m21, double m22)
    {
        (M00, M01, M02) = (m00, m01, m02);
        (M10, M11, M12) = (m10, m11, m12);
        (M20, M21, M22) = (m20, m21, m22);
    }

    public static Matrix3x3 Einheitsmatrix => new(1, 0, 0, 0, 1, 0, 0, 0, 1);

    /// <summary>Räumliche Drehung um die <paramref name="achse"/> (rechtsdrehend).</summary>
    public static Matrix3x3 DrehmatrixUm(Raumachse achse, double winkel, bool winkelInRad)
    {
        var (s, c) = SinCos(winkelInRad ? winkel : Winkel.GradInRad(winkel));
        return DrehmatrixUm(achse, s, c);
    }

    internal static Matrix3x3 DrehmatrixUm(Raumachse achse, double sin, double cos) => achse switch
    {
        Raumachse.X => new(1, 0, 0, 0, cos, -sin, 0, sin, cos),
        Raumachse.Y => new(cos, 0, sin, 0, 1, 0, -sin, 0, cos),
        _ => new(cos, -sin, 0, sin, cos, 0, 0, 0, 1),
    };

    /// <summary>Homogene 2D-Drehung, deren Ergebnis um <paramref name="ursprung"/> verschoben wird (lokales System mit Ursprung dort).</summary>
    public static Matrix3x3 DrehmatrixUm(double winkel, bool winkelInRad, in Punkt ursprung)
    {
        var (s, c) = SinCos(winkelInRad ? winkel : Winkel.GradInRad(winkel));
        return DrehmatrixUmZ(s, c, in ursprung);
    }

    /// <summary>Wie <see cref="DrehmatrixUm(double, bool, in Punkt)"/>, aus Sinus und Kosinus des Winkels.</summary>
    public static Matrix3x3 DrehmatrixUmZ(double sin, double cos, in Punkt ursprung)
        => new(cos, -sin, ursprung.X, sin, cos, ursprung.Y, 0, 0, 1);

    /// <summary>Erst <paramref name="erste"/>, dann <paramref name="zweite"/> anwenden (= zweite · erste).</summary>
    public static Matrix3x3 KombiMatrix(in Matrix3x3 erste, in Matrix3x3 zweite) => zweite * erste;

    public static Matrix3x3 operator *(in Matrix3x3 a, in Matrix3x3 b) => new(
        a.M00 * b.M00 + a.M01 * b.M10 + a.M02 * b.M20, a.M00 * b.M01 + a.M01 * b.M11 + a.M02 * b.M21, a.M00 * b.M02 + a.M01 * b.M12 + a.M02 * b.M22,
        a.M10 * b.M00 + a.M11 * b.M10 + a.M12 * b.M20, a.M10 * b.M01 + a.M11 * b.M11 + a.M12 * b.M21, a.M10 * b.M02 + a.M11 * b.M12 + a.M12 * b.M22,
        a.M20 * b.M00 + a.M21 * b.M10 + a.M22 * b.M20, a.M20 * b.M01 + a.M21 * b.M11 + a.M22 * b.M21, a.M20 * b.M02 + a.M21 * b.M12 + a.M22 * b.M22);

    public Vektor3D Transformiere(in Vektor3D v)
        => new(M00 * v.X + M01 * v.Y + M02 * v.Z, M10 * v.X + M11 * v.Y + M12 * v.Z, M20 * v.X + M21 * v.Y + M22 * v.Z);

    /// <summary>Homogene 2D-Transformation der Punkte an Ort und Stelle.</summary>
    public void Transformiere2D(Span<Punkt> punkte)
    {
        for (int i = 0; i < punkte.Length; i++)
        {
            Punkt p = punkte[i];
            punkte[i] = new(M00 * p.X + M01 * p.Y + M02, M10 * p.X + M11 * p.Y + M12);
        }
    }

    /// <summary>Regel von Sarrus.</summary>
    public double Determinante()
        => M00 * (M11 * M22 - M12 * M21) - M01 * (M10 * M22 - M12 * M20) + M02 * (M10 * M21 - M11 * M20);

    /// <summary>Die inverse Matrix über die Adjunkte; eine singuläre Matrix ergibt NaN- bzw. unendliche Einträge.</summary>
    public Matrix3x3 Kehrmatrix()
    {
        double k = 1d / Determinante();
        return new(
            (M11 * M22 - M12 * M21) * k, (M02 * M21 - M01 * M22) * k, (M01 * M12 - M02 * M11) * k,
            (M12 * M20 - M10 * M22) * k, (M00 * M22 - M02 * M20) * k, (M02 * M10 - M00 * M12) * k,
            (M10 * M21 - M11 * M20) * k, (M01 * M20 - M00 * M21) * k, (M00 * M11 - M01 * M10) * k);
    }

    public bool Equals(Matrix3x3 m) =>
        M00 == m.M00 && M01 == m.M01 && M02 == m.M02 && M10 == m.M10 && M11 == m.M11 && M12 == m.M12 && M20 == m.M20 && M21 == m.M21 && M22 == m.M22;
    public override bool Equals(object? obj) => obj is Matrix3x3 m && Equals(m);
    public override int GetHashCode() => HashCode.Combine(HashCode.Combine(M00, M01, M02, M10, M11, M12), M20, M21, M22);
    public static bool operator ==(in Matrix3x3 a, in Matrix3x3 b) => a.Equals(b);
    public static bool operator !=(in Matrix3x3 a, in Matrix3x3 b) => !a.Equals(b);
}

/// <summary>
/// 2x3-Matrix aus zwei Zeilenvektoren; projiziert Raumpunkte auf die zwei Achsen (z.B. die einer Ebene).
/// </summary>
public readonly struct Matrix2x3
{
    public readonly Vektor3D Zeile0, Zeile1;

    public Matrix2x3(in Vektor3D zeile0, in Vektor3D zeile1) => (Zeile0, Zeile1) = (zeile0, zeile1);

    /// <summary>Je Punkt die Skalarprodukte mit beiden Zeilen als 2D-Punkt.</summary>
    public Punkt[] ZeilenweisesDotprodukte(ReadOnlySpan<Punkt3D> punkte)
    {
        var ergebnis = new Punkt[punkte.Length];
        for (int i = 0; i < punkte.Length; i++)
        {
            Punkt3D p = punkte[i];
            ergebnis[i] = new(Zeile0.X * p.X + Zeile0.Y * p.Y + Zeile0.Z * p.Z, Zeile1.X * p.X + Zeile1.Y * p.Y + Zeile1.Z * p.Z);
        }
        return ergebnis;
    }
}

/// <summary>2x2-Matrix, zeilenweise.</summary>
public readonly struct Matrix2x2(double m00, double m01, double m10, double m11)
{
    public readonly double M00 = m00, M01 = m01, M10 = m10, M11 = m11;

    public double Determinante() => M00 * M11 - M01 * M10;
}
