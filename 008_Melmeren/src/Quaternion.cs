using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;


namespace Melmeren;

/// <summary>
/// Quaternion für 3D-Drehungen.
/// https://de.wikipedia.org/wiki/Quaternion
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
public readonly partial struct Quaternion
{
    /// <summary>
    /// With sequential layout and Pack = 1, Koord comes first and W follows directly.
    /// </summary>
    public readonly Vektor3D Koord;
    public readonly double W;

    #region EIGENSCHAFTEN
    public double X => Koord.X;
    public double Y => Koord.Y;
    public double Z => Koord.Z;
    #endregion EIGENSCHAFTEN

    #region KONSTRUKTOREN

    /// <summary>
    /// Komponentenweise Quaternions
    /// </summary>
    public Quaternion(double x, double y, double z, double w)
    {
        Koord = new(x, y, z);
        W = w;
    }

    /// <summary>
    /// Koordinatenweiser Quaternions
    /// </summary>
    public Quaternion(in Vektor3D xyz, double w)
    {
        Koord = xyz;
        W = w;
    }

    /// <summary>
    /// Quaternion aus Drehachse und Drehwinkel.
    /// </summary>    
    /// <param name="umDrehAchse">Die Drehachse.</param>
    /// <param name="drehWinkelInRad"><i>true</i>: Winkel im Bogenmaß, sonst in Grad.</param>
    /// <param name="umDrehWinkel">der DrehungsWinkel.</param>
    public Quaternion(in Vektor3D umDrehAchse, bool drehWinkelInRad,
                      double umDrehWinkel)
    {
        if (!drehWinkelInRad)
        {
            umDrehWinkel = Winkel.GradInRad(umDrehWinkel);
        }
        
        (double sinusA, W) = Math.SinCos(umDrehWinkel * 0.5);
        // The half angle is used. Example: 90° about Z gives W = cos 45° ≈ 0.7071 and XYZ = (0, 0,
        // 0.7071). The axis is not normalized here, so only a unit axis yields a unit quaternion.
        Koord = new Vektor3D(
            umDrehAchse.X * sinusA,
            umDrehAchse.Y * sinusA,
            umDrehAchse.Z * sinusA);
    }

    public static Quaternion CreateFromAxisAngle(Raumachse achse, bool drehwinkelInRad, double drehwinkel)
    {
        // Only X, Y and Z map to a unit axis. Any other enum value throws.
        Vektor3D umDrehAchse = achse switch
        {
            Raumachse.X => Vektor3D.CartesianX(),
            Raumachse.Y => Vektor3D.CartesianY(),
            Raumachse.Z => Vektor3D.CartesianZ(),
            _ => throw new ArgumentOutOfRangeException(nameof(achse), @"Ungültige Raumachse."),
        };

        return new Quaternion(umDrehAchse, drehwinkelInRad, drehwinkel);
    }

    #endregion KONSTRUKTOREN

    #region OPERATOR-ÜBERLADUNGEN
    public static Quaternion operator *(in Quaternion q, double faktor)
        => new(q.X * faktor, q.Y * faktor, q.Z * faktor, q.W * faktor);

    /// <summary>
    /// Hamilton-Produkt zweier Quaternionen.
    /// </summary>
    public static Quaternion operator *(in Quaternion q1, Quaternion q2)
        => new(q1.W * q2.X + q1.X * q2.W + q1.Y * q2.Z - q1.Z * q2.Y,
           q1.W * q2.Y - q1.X * q2.Z + q1.Y * q2.W + q1.Z * q2.X,
           q1.W * q2.Z + q1.X * q2.Y - q1.Y * q2.X + q1.Z * q2.W,
           q1.W * q2.W - q1.X * q2.X - q1.Y * q2.Y - q1.Z * q2.Z);

    /// <summary>
    /// Result component i is row i of m dotted with (X, Y, Z, W).
    /// </summary>
    public static Quaternion operator *(in Quaternion q, in Matrix4x4 m) => new(
        q.X * m.M00 + q.Y * m.M01 + q.Z * m.M02 + q.W * m.M03,
        q.X * m.M10 + q.Y * m.M11 + q.Z * m.M12 + q.W * m.M13,
        q.X * m.M20 + q.Y * m.M21 + q.Z * m.M22 + q.W * m.M23,
        q.X * m.M30 + q.Y * m.M31 + q.Z * m.M32 + q.W * m.M33);

    public static Matrix4x4 operator *(in Matrix4x4 m, in Quaternion q) => new(
        m.M00 * q.X, m.M00 * q.Y, m.M00 * q.Z, m.M00 * q.W,
        m.M10 * q.X, m.M10 * q.Y, m.M10 * q.Z, m.M10 * q.W,
        m.M20 * q.X, m.M20 * q.Y, m.M20 * q.Z, m.M20 * q.W,
        m.M30 * q.X, m.M30 * q.Y, m.M30 * q.Z, m.M30 * q.W);

    public Matrix3x3 Drehmatrix()
    {
        // Dividing by |q|² lets a non-unit quaternion still produce a pure rotation. Example: (0,
        // 0, 0, 2) gives s = 0.5 and the identity matrix. The zero quaternion makes s infinite.
        double WW = Math.Pow(Betrag(), -2);
        double s = 2.0 * WW;

        double xx = X * X;
        double yy = Y * Y;
        double zz = Z * Z;

        double xy = X * Y;
        double xz = X * Z;
        double xw = X * W;

        double yz = Y * Z;
        double yw = Y * W;
        double zw = Z * W;

        return new(
             1.0 - s * (yy + zz), s * (xy - zw), s * (xz + yw),
             s * (xy + zw), 1.0 - s * (xx + zz), s * (yz - xw),
             s * (xz - yw), s * (yz + xw), 1.0 - s * (xx + yy));
    }

    /// <summary>
    /// Drehwinkel im Bogenmaß.
    /// </summary>
    public double Drehwinkel()
        => 2.0 * Math.Atan2(Koord.Betrag(), W);                // 2 ⋅ ArcTan2(|XYZ|, W)

    public Vektor3D Drehachse()
        => Koord.Normiert();

    /// <summary>
    /// Erzeugt ein gespiegeltes Quaternion, welches denselben Drehwinkel, jedoch eine umgekehrte Drehrichtung auf den Vektor ausübt.
    /// Invertiert/Umkehrt also die Rotationsrichtung.
    /// </summary>
    public Quaternion DrehrichtungUmgekehrt()
        => new(X, Y, Z, -W);

    /// <summary>
    /// Inverses durch Umkehrung der Drehachse bei unverändertem <see cref="W"/> (für Einheitsquaternionen exakt).
    /// </summary>
    public Quaternion Inverse()
    {
        // This is the same as Konjugat. For a non-unit quaternion it is off by the factor |q|².
        // Example: (0, 0, 0, 2) returns itself, while its inverse is (0, 0, 0, 0.5).
        Vektor3D umgekehrteDrehachse = this.Koord.Umgekehrt();

        return new Quaternion(umgekehrteDrehachse, this.W);
    }

    /// <summary>
    /// Konjugat eines Quaternions.
    /// </summary>
    public Quaternion Konjugat()
    {
        Vektor3D abgekrischundeteDrehachse = this.Koord.Umgekehrt();

        return new Quaternion(abgekrischundeteDrehachse, this.W);     // unverändertes W
    }

    /// <summary>
    /// Identitätsquaternion.
    /// </summary>
    public static Quaternion Identitaet => new(0.0f, 0.0f, 0.0f, 1.0f);   // https://de.wikipedia.org/wiki/Identität_(Mathematik)

    /// <summary>
    /// Länge des Quaternions
    /// </summary>
    public double Betrag()
        => Math.Sqrt(Math.Pow(X, 2) + Math.Pow(Y, 2) + Math.Pow(Z, 2) + Math.Pow(W, 2));

    /// <summary>
    /// Prüft, ob ein <i>Einheitsquaternion</i> vorliegt.
    /// </summary>
    public bool IsEinheitsquaternion() => Math.Abs(this.Betrag() - 1.0) < 1e-9;

    #endregion OPERATOR-ÜBERLADUNGEN
}
