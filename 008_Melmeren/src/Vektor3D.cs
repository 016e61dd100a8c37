/*
 * Immutable three-component double vector with construction from angles, arithmetic,
 * tolerance-based comparisons, angle and projection queries, products and rotations. Many
 * operations pack X, Y, Z into a Vector256 whose fourth lane defaults to 0, run SIMD helpers on
 * it, and convert the result back through SIMD.ToVektor. Rotations use either an explicit rotation
 * matrix about a coordinate axis or a Quaternion built from an axis vector and an angle.
 * Comparisons come in several forms: exact, rounded to a number of decimals, or within an absolute
 * tolerance. Every operation returns a new instance, because the fields are readonly.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Intrinsics;

namespace Melmeren;

public readonly partial struct Vektor3D : IKoord3D<Vektor3D>, IKoord<Vektor3D>, IEquatable<Vektor3D>
{
    public readonly double X, Y, Z;
    public Vektor3D(double x, double y, double z)
    {
        X = x;
        Y = y;
        Z = z;
    }
    [Einheitslänge]
    public Vektor3D((double, double) ebeneXYbezugsdrehungen, bool winkelInRad)
    {
        // Both angles are converted up front, so the calls below can always pass the radian flags.
        if (!winkelInRad) ebeneXYbezugsdrehungen = new(Winkel.GradInRad(ebeneXYbezugsdrehungen.Item1), Winkel.GradInRad(ebeneXYbezugsdrehungen.Item2));

        // The first angle builds a planar vector, and the second angle then turns that vector out
        // of the XY plane before it is unpacked into the three components.
        var (x, y, z) = new Vektor(ebeneXYbezugsdrehungen.Item1, winkelInRad: true).GedrehtHerausDerEbene(new(ebeneXYbezugsdrehungen.Item2, InGrad: false)).Tripel();
        (X, Y, Z) = (x, y, z);
    }
    /// <param name="winkelebene">wo der <paramref name="winkel"/> bemaßt wird</param>
    public Vektor3D(double winkel, bool winkelInRad, Raumaebene winkelebene, double absMagnitude = 1) : this()
    {
        (X, Y, Z) = Koord_Systeme.Verteile(winkelebene,
            Math.SinCos(winkelInRad ? winkel : Winkel.GradInRad(winkel)).Swapped().Faktorisiert(absMagnitude), 0);
    }
    public Vektor3D((double x, double y, double z) koord) : this(koord.x, koord.y, koord.z) { }

    /// <summary>
    /// Ist Ersatz für "new Vektor3D(x,y,z)".
    /// </summary>
    public static Vektor3D New(double x, double y, double z) => new Vektor3D(x, y, z);
    /// <summary>
    /// Any axis value other than X or Y falls through to Z.
    /// </summary>
    public double this[Raumachse koord] => koord switch
    {
        Raumachse.Y => Y,
        Raumachse.X => X,
        _ => Z,
    };
    /// <summary>
    /// <code>
    /// {X, Y, Z} -> X
    /// </code>
    /// </summary>
    public double XKoord() => X;
    /// <summary>
    /// <code>
    /// {X, Y, Z} -> Y
    /// </code>
    /// </summary>
    public double YKoord() => Y;
    /// <summary>
    /// <code>
    /// {X, Y, Z} -> Z
    /// </code>
    /// </summary>
    public double ZKoord() => Z;
    /// <summary>
    /// Gibt {Cos(Winkel), Sin(Winkel), 0}, bei <paramref name="dezimal"/> &gt;= 0 gerundet.<para/>
    /// </summary>
    internal static Vektor3D VektorInXYAusWinkel(double winkelInXY, bool winkelInRad, short dezimal = -1)
    {
        // Math.SinCos returns (sin, cos), so cos goes into X and sin into Y. For example, 90
        // degrees with dezimal 0 gives (0, 1, 0), because rounding removes the cos residue of
        // about 6e-17.
        winkelInXY = winkelInRad ? winkelInXY : Winkel.GradInRad(winkelInXY);
        var (sino, coso) = Math.SinCos(winkelInXY);
        // The default of -1 skips rounding, because Math.Round rejects a negative digit count.
        if (dezimal >= 0) return new(Math.Round(coso, dezimal), Math.Round(sino, dezimal), 0);
        return new(coso, sino, 0);
    }
    internal static Vektor3D VektorInXYAusWinkelAxisExchanged(double winkel, bool winkelInRad, byte dezimal = 15)
    {
        winkel = winkelInRad ? winkel : Winkel.GradInRad(winkel);
        var (sino, coso) = Math.SinCos(winkel);
        // Here the axes are exchanged: sin goes into X and cos into Y, so angle 0 gives (0, 1, 0).
        return new(sino.Gerundet(dezimal), coso.Gerundet(dezimal), 0);
    }
    public static Vektor3D CartesianX() => new(1, 0, 0);
    public static Vektor3D CartesianY() => new(0, 1, 0);
    public static Vektor3D CartesianZ() => new(0, 0, 1);
    /// <summary>
    /// As with the indexer, any value other than X or Y yields the Z unit vector.
    /// </summary>
    public static Vektor3D Cartesian(Raumachse richtung) => richtung switch
    {
        Raumachse.Y => CartesianY(),
        Raumachse.X => CartesianX(),
        _ => CartesianZ(),
    };
    /// <summary>
    /// <code>
    /// {1, 1, 1}
    /// </code>
    /// </summary>
    internal static Vektor3D EinheitskubusHauptdiagonale => new(1, 1, 1);

    public static Vektor3D operator +(in Vektor3D v1, in Vektor3D v2) => new(v1.X + v2.X, v1.Y + v2.Y, v1.Z + v2.Z);
    public static Vektor3D operator -(in Vektor3D v1, in Vektor3D v2) => new(v1.X - v2.X, v1.Y - v2.Y, v1.Z - v2.Z);
    /// <summary>
    /// <para>
    /// a⋅b = <see cref="Produkt.Skalarprodukt">Skalarprodukt</see> aus <paramref name="v1"/> und
    /// <paramref name="v2"/>
    /// </para>
    /// </summary>
    public static double operator *(in Vektor3D v1, in Vektor3D v2) => v1.X * v2.X + v1.Y * v2.Y + v1.Z * v2.Z;
    /// <inheritdoc cref="operator *(in Vektor3D, in Vektor3D)"/>
    public static double operator *(in Vektor v1, in Vektor3D v2) => v1.X * v2.X + v1.Y * v2.Y;
    public static Vektor3D operator *(in Vektor3D v, double faktor) => new(v.X * faktor, v.Y * faktor, v.Z * faktor);
    /// <summary>
    /// Scalar multiplication is written for both operand orders, so 2 * v and v * 2 give the same
    /// result.
    /// </summary>
    public static Vektor3D operator *(double faktor, in Vektor3D v) => new(v.X * faktor, v.Y * faktor, v.Z * faktor);
    public Vektor3D Skaliert(double faktorX, double faktorY, double faktorZ) => new(X * faktorX, Y * faktorY, Z * faktorZ);

    /// <summary>
    /// Exact component comparison: a NaN component makes == false even against itself, and -0
    /// equals 0.
    /// </summary>
    public static bool operator ==(in Vektor3D v1, in Vektor3D v2) => v1.X == v2.X && v1.Y == v2.Y && v1.Z == v2.Z;
    public static bool operator !=(in Vektor3D v1, in Vektor3D v2) => !(v1.X == v2.X && v1.Y == v2.Y && v1.Z == v2.Z);
    /// <summary>
    /// A difference exactly equal to the precision still counts as equal, because the test is
    /// &lt;=.
    /// </summary>
    public bool Equals(in Vektor3D v2, Genauigkeitsdaten precision) => Math.Abs(X - v2.X) <= precision && Math.Abs(Y - v2.Y) <= precision && Math.Abs(Z - v2.Z) <= precision;
    public bool Equals(in Vektor3D v2, double absToleranz) =>
        Zahlen_.EqualsApprox(X, v2.X, absToleranz) &&
        Zahlen_.EqualsApprox(Y, v2.Y, absToleranz) &&
        Zahlen_.EqualsApprox(Z, v2.Z, absToleranz);
    /// <summary>
    /// Both vectors are packed with a zero fourth lane, so the extra lane always compares equal and
    /// only X, Y and Z decide the result.
    /// </summary>
    public bool EqualsApprox(in Vektor3D v2, double absToleranz)
    {
        var v = this.ToVector256();
        var v_ = v2.ToVector256();
        return SIMD.EqualsApprox(v, v_, absToleranz);
    }
    public override bool Equals(object? obj) => obj is Vektor3D v && Equals(in v);
    public override int GetHashCode() => HashCode.Combine(X, Y, Z);
    public override string ToString() => $"({X}, {Y}, {Z})";
    /// <summary>
    /// A vector with NaN counts as invalid, and so does the zero vector (0, 0, 0).
    /// </summary>
    public bool IsUngueltig() => HasNaN() || X == 0d && Y == 0d && Z == 0d;

    public bool HasNaN() => double.IsNaN(X) || double.IsNaN(Y) || double.IsNaN(Z);

    /// <summary>
    /// True when X and Y are within the tolerance of zero and |Z| plus the tolerance reaches 1.
    /// Both (0, 0, -1) and (0, 0, 5) pass, while (0, 0, 0.5) fails for a small tolerance.
    /// </summary>
    public bool IsNurInKartesischeZ(TasksguenstigeToleranz<RechtsoffenIntervall01stelle<double>> absToleranz) => Vector128.Create(X, Y).EqualsApprox(absToleranz.Tolerance)
        && Math.Abs(Z) + absToleranz.Tolerance.Wert >= 1;
    /// <summary>
    /// Each component is summed separately over the span through the interface's coordinate
    /// selectors.
    /// </summary>
    public static Vektor3D ResultanteVon(params ReadOnlySpan<Vektor3D> vektoren) =>
        new(vektoren.SumBy(IKoord<Vektor3D>.XKoordSelektor<Vektor3D>), vektoren.SumBy(IKoord<Vektor3D>.YKoordSelektor<Vektor3D>), vektoren.SumBy(IKoord3D<Vektor3D>.ZKoordSelektor<Vektor3D>));
    public Vektor3D Normiert() => Normiert(out _);
    public static (Vektor3D, Vektor3D) Normieren(in Vektor3D v0, in Vektor3D v1)
    {
        // Both lengths are computed with a single two-lane square root. A zero-length input leads
        // to 0/0 lanes, which are NaN under IEEE division.
        var betraege = Vector128.Sqrt(Vector128.Create(v0.Betragsquadrat(), v1.Betragsquadrat()));

        return (
            SIMD.ToVektor(v0.ToVector256() / betraege[0], out _),
            SIMD.ToVektor(v1.ToVector256() / betraege[1], out _));
    }
    public static (Vektor3D, Vektor3D) Normieren((Vektor3D, Vektor3D) proben) => Normieren(proben.Item1, proben.Item2);
    /// <summary>
    /// Analoges SkalarProdukt.
    /// </summary>
    public double Betragsquadrat() => X * X + Y * Y + Z * Z;
    /// <summary>
    /// Euklidischer Abstand relativ zum Koordinatenursprung
    /// (geometrisch: Radiallänge eine Kugel)
    /// </summary>
    public double Betrag() => Math.Sqrt(Betragsquadrat());
    public double Komponentensumme() => X + Y + Z;
    /// <summary>
    /// Lane-wise absolute value. The zero fourth lane stays zero and is dropped on conversion back.
    /// </summary>
    public Vektor3D Abs() => SIMD.ToVektor(Vector256.Abs(this.ToVector256()), out _);
    /// <summary>
    /// Orientierung (rad) der Projektion auf die <paramref name="ebene">Bezugsebene</paramref>.
    /// </summary>
    [NichtVoelligGetestet(null)]
    public double OrientierungRadAuf(Raumaebene ebene)
    {
        // The plane is resolved to its horizontal and vertical axes, and the two matching
        // coordinates are passed on in that order.
        var (h, v) = Koord_Systeme.Achsenindexe(ebene);
        return Winkel.Orientierung(Koord_Systeme.Koord(this, h), Koord_Systeme.Koord(this, v));
    }
    /// <summary>
    /// Inklination (rad) der Projektion auf die <paramref name="ebene">Bezugsebene</paramref>.
    /// </summary>
    [NichtVoelligGetestet(null)]
    public double InklinationRadAuf(Raumaebene ebene)
    {
        var (h, v) = Koord_Systeme.Achsenindexe(ebene);
        return Winkel.Inklination(Koord_Systeme.Koord(this, h), Koord_Systeme.Koord(this, v));
    }
    /// <summary>
    /// Shortcut for the XY plane that passes X and Y directly, without the plane-to-axis lookup.
    /// </summary>
    public double OrientierungRadAufEbeneXY() => Winkel.Orientierung(X, Y);
    /// <inheritdoc cref="InklinationRadAuf(Raumaebene)"/>
    public double InklinationRadAufEbeneXY(Nullbereichsobergrenze<Vorzeichensoffenintervallstelle<double>> nullerweiterung = default) => Winkel.Inklination(X, Y, nullerweiterung);
    /// <summary>
    /// Kleinster Winkel (rad) zur <paramref name="achse"/>
    /// </summary>
    internal double KleinsterWinkelMit(Raumachse achse)
    {
        double i = achse switch
        {
            Raumachse.Y => Y,
            Raumachse.X => X,
            _ => Z,
        };
        // Direction cosine: the component divided by the length, passed to Acos, gives a result in
        // [0, π]. For (1, 1, 0) with axis X, this is acos(1/√2) = π/4. The zero vector yields NaN.
        return Math.Acos(i / Betrag());
    }
    /// <summary>
    /// Winkel gemeintin der Definiton zur gewählten bezugsebene.
    /// </summary>
    [Obsolete(nameof(NichtVoelligGetestetAttribute))]
    internal double WinkelMit(Raumachse achse)
    {
        return Math.Atan2(new Rechtdreieck(default(Nichts), this[achse].Identity(out double aG), Betrag()).GegenKathete, aG);
    }
    /// <summary>
    /// Rad ∈ [0, Pi]
    /// </summary>
    public (double, double, double) Winkeln()
    {
        var betrag = Betrag();
        // Dividing the packed vector by its length gives the three direction cosines, and lane 3
        // is ignored. For example, (0, 0, 2) gives (π/2, π/2, 0).
        var v = ToVector256() / betrag;
        return (Math.Acos(v[0]), Math.Acos(v[1]), Math.Acos(v[2]));
    }
    /// <summary>
    /// Rad ∈ [0, Pi]
    /// </summary>
    public double VorzBehWinkelMit(in Vektor3D v) => Math.Atan2(KreuzProdukt(this, v).Betrag(), DotProdukt(this, v));
    /// <summary>
    /// The angle to a plane is the complement of the angle to its normal, so a vector along the
    /// normal gives 0 and a vector lying in the plane gives π/2.
    /// </summary>
    internal double WinkelMit(in Ebene ebene2) => Math.PI / 2 - WinkelMit(ebene2.Normal);
    public double WinkelMit(in Vektor3D v)
    {
        var dotprodukt = DotProdukt(this, v);
        // Both lengths are taken in one two-lane square root. The dot product divided by their
        // product is the cosine of the enclosing angle.
        var betraege = Vector128.Sqrt(Vector128.Create(Betragsquadrat(), v.Betragsquadrat()));
        // Rounding can push the quotient slightly past ±1 for nearly parallel vectors; the clamp
        // keeps Acos from returning NaN there.
        return Math.Acos(Math.Clamp(dotprodukt / SIMD.Produkt(betraege), -1d, 1d));
    }
    /// <summary>
    /// (Sin, Cos) des Winkels zu <paramref name="v"/>
    /// </summary>
    public (double, double) SinCosMit(in Vektor3D v, out Vektor3D kreuzprodukt)
    {
        kreuzprodukt = KreuzProdukt(this, v);
        // The lanes hold |cross|, a zero placeholder, |this| and |v|. The upper half gives the
        // length product used as the divisor for both sine and cosine.
        var betraege = Vector256.Sqrt(Vector256.Create(kreuzprodukt.Betragsquadrat(), 0d, Betragsquadrat(), v.Betragsquadrat()));
        var betragsprodukt = SIMD.Produkt(betraege.GetUpper());
        // Dividing (|cross|, dot) by |this|·|v| gives (sin, cos). For example, (1, 0, 0) with (0,
        // 1, 0) has cross (0, 0, 1) and dot 0, which gives (1, 0).
        return SIMD.Tupel(Vector128.Create(betraege[0], DotProdukt(this, v)) / betragsprodukt);
    }
    /// <summary>
    /// Der Vektor liegt nur in einer Dimension eindeutig.
    /// </summary>
    internal bool IsEindimensional(RechtsoffenIntervall01stelle<double> nullerweiterung = default)
    {
        // Counts the components that lie within the tolerance of zero. Exactly two means the
        // vector lies along a single axis, while the zero vector counts three and is rejected.
        return Logikstatus_.AsBinaryNum(Zahlen_.EqualsApprox(X, nullerweiterung)) +
            Logikstatus_.AsBinaryNum(Zahlen_.EqualsApprox(Y, nullerweiterung)) +
            Logikstatus_.AsBinaryNum(Zahlen_.EqualsApprox(Z, nullerweiterung)) == 2;
    }
    public bool IsEinheitsVektor(Vorzeichensoffenintervallstelle<double> absToleranz = default) => Zahlen_.EqualsApprox(Betrag(), 1, absToleranz.Wert);
    /// <summary>
    /// Rounding decides the result, so a length of 0.9996 at 3 decimals counts as a unit vector.
    /// </summary>
    public bool IsEinheitsVektor(byte dezimal) => Betrag().Gerundet(dezimal) == 1;
    public Einheitsvektor3D ToEinheitsvektor()
    {
        var l = Betrag();
        // The components are divided by the length and narrowed to float. A zero vector gives NaN
        // components.
        return new((float)(X / l), (float)(Y / l), (float)(Z / l), true);
    }
    public Einheitsvektor ToEinheitsvektorXY()
    {
        var l = Betrag();
        return new((float)(X / l), (float)(Y / l), true);
    }
    /// <summary>
    /// w := 0 - für <b>nicht affine</b> Transformationen zu verwenden.
    /// </summary>
    public Koord4D HomogeneKoord() => new(X, Y, Z, 0);
    public (double x, double y, double z) Tripel() => (X, Y, Z);
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    /// <summary>
    /// neue Vektor(X, Y, Z, <paramref name="wert_Index3"/>)
    /// </summary>
    public System.Runtime.Intrinsics.Vector256<double> ToVector256(double wert_Index3 = default) => Vector256.Create(X, Y, Z, wert_Index3);
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    /// <summary>
    /// Return new Punkt3D(X, Y, Z)
    /// </summary>
    internal Punkt3D AlsOrt() => new(X, Y, Z);
    /// <summary>
    /// (X, Y, Z, 0) → (X, Y, Z)
    /// </summary>
    public Quaternion ToQuaternion() => new(this, 0);
    public Quaternion ToQuaternion(double drehWinkel, bool winkelInRad) => new(this, winkelInRad, drehWinkel);
    /// <summary>
    /// Die XY-Ebenen-Komponenten ohne das Z-Komponentenrelikt (z.B. =0).
    /// </summary>
    public Vektor VektorXY() => new(X, Y);
    /// <summary>
    /// Swaps Y and Z and keeps X, for example (1, 2, 3) becomes (1, 3, 2).
    /// </summary>
    internal Vektor3D YZ_Getauscht() => new(X, Z, Y);
    /// <summary>
    /// Same result as Umgekehrt: every component is negated.
    /// </summary>
    internal Vektor3D Negiert() => Umgekehrt();
    public Vektor3D Umgekehrt() => new(-X, -Y, -Z);
    /// <summary>
    /// Treats the vector as the displacement to a given end point. For vector (1, 2, 3) and end (1,
    /// 1, 1), the start is (0, -1, -2); Ende performs the inverse addition.
    /// </summary>
    public Punkt3D Anfang(in Punkt3D ende) => new(ende.X - X, ende.Y - Y, ende.Z - Z);
    public Punkt3D Ende(in Punkt3D anfang) => new(X + anfang.X, Y + anfang.Y, Z + anfang.Z);
    public Matrix3x3 Diagonalmatrix() => new(X, 0, 0, 0, Y, 0, 0, 0, Z);
    /// <summary>
    /// Skew-symmetric matrix: multiplying it by w gives this × w. For instance, the first row gives
    /// Y·w.Z − Z·w.Y, which is the X component of the cross product.
    /// </summary>
    public Matrix3x3 AlsKreuzproduktMultiplikator() => new(0, -Z, Y, Z, 0, -X, -Y, X, 0);
    /// <summary>
    /// Component-wise product, for example (1, 2, 3) and (4, 5, 6) give (4, 10, 18).
    /// </summary>
    public static Vektor3D Komponentenprodukt(in Vektor3D a, in Vektor3D b) => new(a.X * b.X, a.Y * b.Y, a.Z * b.Z);
    /// <summary>
    /// Der Vektor eines allgemeine Koordinatensystems ist der Spaltenvektor,
    /// im der Dimension des Raums (hier: 3),
    /// vor da das Ergebnis der Trasformationen an.
    /// </summary>
    /// <seealso cref="HomogeneTransformationsmatrix"/>
    internal static Matrix3x3 DyadischesProdukt(in Vektor3D spalte, in Vektor3D zeile) => new
        (
            spalte.X * zeile.X, spalte.X * zeile.Y, spalte.X * zeile.Z,
            spalte.Y * zeile.X, spalte.Y * zeile.Y, spalte.Y * zeile.Z,
            spalte.Z * zeile.X, spalte.Z * zeile.Y, spalte.Z * zeile.Z
        );
    /// <inheritdoc cref="DyadischesProdukt(in Vektor3D, in Vektor3D)"/>
    internal static Matrix4x4 DyadischesProdukt(in Vektor3D spalte, in Koord4D zeile) => new
        (
            spalte.X * zeile.X, spalte.X * zeile.Y, spalte.X * zeile.Z, spalte.X * zeile.W,
            spalte.Y * zeile.X, spalte.Y * zeile.Y, spalte.Y * zeile.Z, spalte.Y * zeile.W,
            spalte.Z * zeile.X, spalte.Z * zeile.Y, spalte.Z * zeile.Z, spalte.Z * zeile.W,
            0, 0, 0, 0
        );
    /// <summary>
    /// Right-handed cross product. The middle line equals v1.Z·v2.X − v1.X·v2.Z, and X × Y yields
    /// Z.
    /// </summary>
    public static Vektor3D KreuzProdukt(in Vektor3D v1, in Vektor3D v2) => new(
        v1.Y * v2.Z - v2.Y * v1.Z,
        -(v1.X * v2.Z - v2.X * v1.Z),
        v1.X * v2.Y - v2.X * v1.Y);
    public static Vektor3D KreuzProdukt(in Vektor3D v1, in Vektor3D v2, Handregel regel)
    {
        // Swapping the operands negates the cross product, which turns the right-hand result into
        // the left-hand one.
        return regel == Handregel.Linke ? KreuzProdukt(v2, v1) : KreuzProdukt(v1, v2);
    }
    /// <summary>
    /// Because the first row is (1, 1, 1), cofactor expansion makes this the sum of the components
    /// of zeile2 × zeile3.
    /// </summary>
    internal static double Determinante(in Vektor3D zeile2, in Vektor3D zeile3) =>
        new Matrix3x3(1, 1, 1, zeile2.X, zeile2.Y, zeile2.Z, zeile3.X, zeile3.Y, zeile3.Z)
        .Determinante();
    /// <summary>
    /// Quarter turn in the XY plane with Z kept. By default (1, 0, z) becomes (0, 1, z),
    /// counterclockwise, while the flag gives the clockwise (0, -1, z).
    /// </summary>
    public Vektor3D PerpendikularInPlaneXY(bool perpendikularImUZS = false) => perpendikularImUZS ? new(Y, -X, Z) : new(-Y, X, Z);
    /// <returns>&isin; [0, 1]</returns>
    public static Intervall01stelle<double> Parallelitaetsabweichungsgrad(in Vektor3D v, in Vektor3D v_, bool beideBereitsNormiert = false)
    {
        Vektor3D a = v;
        Vektor3D b = v_;

        if (!beideBereitsNormiert)
        {
            (a, b) = Normieren(v, v_);
        }
        // For unit vectors |a × b| is the sine of the enclosing angle. It is 0 for parallel or
        // opposite vectors and 1 for orthogonal ones. If the flag claims normalisation that is not
        // true, the value scales with both lengths.
        return new(KreuzProdukt(a, b).Betrag());
    }
    /// <summary>
    /// Nur Inklination bedankt, nicht - wie in der Definition der vorzeichenmheschieneten
    /// Winkel für Skalarprodukt - die Orientierung.
    /// </summary>
    [Deprecated_("Ersatz: IsInGleicherRichtungWie)")]
    public bool IsInGleicheRichtWie(in Vektor3D v2, byte dezimal = 3) => Math.Round(KreuzProdukt(this, v2).Betrag(), dezimal) == 0 && Math.Round(DotProdukt(this, v2), dezimal) > 0;
    /// <param name="betragsAbsToleranz">Absolute Abweichungstoleranz am Vektorbetrag.</param>
    public bool IsInGleicherRichtungWie(in Vektor3D v2, [Optional, DefaultParameterValue(0.001)] RechtsoffenIntervall01stelle<double> betragsAbsToleranz) => KreuzProdukt(this, v2).Betrag() <= betragsAbsToleranz.Wert
        && DotProdukt(this, v2) >= -betragsAbsToleranz.Wert;
    /// <summary>
    /// Nur Inklinationsebene bedankt, nicht - wie in der Definition der vorzeichenmheschieneten
    /// Winkel für Kreuzprodukt - die Orientierung.
    /// </summary>
    /// <seealso cref="IsOrthogonalZum(in Vektor3D, byte)"/>
    public Geradenreferenzbezug IsParallelTo(in Vektor3D v, byte dezimal = 15)
    {
        // First the cross product is tested, which rejects non-parallel vectors as Undef. Then the
        // sign of the dot product at the same precision separates the two directions. For example,
        // (1, 0, 0) against (-2, 0, 0) has cross 0 and dot -2, which gives
        // EntgegenGeradenrichtung.
        if (KreuzProdukt(this, v).Betrag().Gerundet(dezimal) != 0) return Geradenreferenzbezug.Undef;
        else if (!IsInGleicheRichtWie(v, dezimal)) return Geradenreferenzbezug.EntgegenGeradenrichtung;
        else return Geradenreferenzbezug.GleicheGeradenrichtung;
    }
    [Obsolete(nameof(NichtGetestetAttribute))]
    public Geradenreferenzbezug IsParallelTo(in Vektor3D v, RechtsoffenIntervall01stelle<double> nullerweiterung = default)
    {
        // The same tolerance serves for the cross-product test and, through
        // IsInGleicherRichtungWie, for the check that the dot product is at least −tolerance.
        if (!Zahlen_.EqualsApprox(KreuzProdukt(this, v).Betrag(), nullerweiterung)) return Geradenreferenzbezug.Undef;
        else if (!IsInGleicherRichtungWie(v, nullerweiterung)) return Geradenreferenzbezug.EntgegenGeradenrichtung;
        else return Geradenreferenzbezug.GleicheGeradenrichtung;
    }
    /// <summary>
    /// A vector is parallel to a plane exactly when it is orthogonal to the plane's normal, so the
    /// normal test is reused and its dot product is passed out.
    /// </summary>
    internal bool IsParallelTo(in Ebene v, RechtsoffenIntervall01stelle<double> nullerweiterung, out double dotprodukt) =>
        IsOrthogonalZum(v.Normal, nullerweiterung, out dotprodukt);
    /// <summary>
    /// Both the same and the opposite direction count as parallel; only Undef is rejected.
    /// </summary>
    public bool IsParallelZum(in Vektor3D v, byte dezimal = 15) => IsParallelTo(v, dezimal) != Geradenreferenzbezug.Undef;
    /// <summary>
    /// Orthogonality is decided by the dot product after rounding to dezimal places.
    /// </summary>
    public bool IsOrthogonalZum(in Vektor3D v, byte dezimal) => DotProdukt(this, v).Gerundet(dezimal) == 0;
    internal bool IsOrthogonalZum(in Vektor3D v, RechtsoffenIntervall01stelle<double> nullerweiterung, out double dotprodukt) => Zahlen_.EqualsApprox(DotProdukt(this, v).Identity(out dotprodukt), nullerweiterung);
    internal bool IsOrthogonalZum(in Vektor3D v, RechtsoffenIntervall01stelle<double> nullerweiterung = default) => IsOrthogonalZum(v, nullerweiterung, out _);
    /// <summary>
    /// Einheitsvektoren und Orthogonal-/Senkrechtprodukt-identität wegen
    /// </summary>
    public bool IsOrthonomalZum(in Vektor3D v, byte dezimal = 15) => this.IsEinheitsVektor() && v.IsEinheitsVektor() && DotProdukt(this, v).Gerundet(dezimal) == 0;
    /// <summary>
    /// <c>det(v,w,u) &gt; 0</c>, wobei v und w links neben dem Rechten stehen.
    /// </summary>
    public static bool AreRightHanded(in Vektor3D v1, in Vektor3D v2, in Vektor3D v3, TasksunguenstigeToleranz<Nullbereichsobergrenze<Vorzeichensoffenintervallstelle<double>>> nullerweiterung = default) => new Matrix3x3(v1.X, v1.Y, v1.Z, v2.X, v2.Y, v2.Z, v3.X, v3.Y, v3.Z).Determinante() > Genauigkeitssteuerung_.Kernwert(nullerweiterung);

    private (double dotprodukt, double betragsquadratZiel, AngabewertOrNaN<double> referenziertePrlelGleichungsparameter) ProjektionsdatenAuf(
        in Vektor3D ziel)
    {
        // Gives |ziel|², ziel·this and their ratio t, where t·ziel is the projection of this onto
        // ziel. For this (2, 3, 0) and ziel (2, 0, 0), these are 4, 4 and t = 1, so the projection
        // is (2, 0, 0). A zero ziel makes the ratio 0/0.
        var bs = ziel.Betragsquadrat();
        var ds = DotProdukt(ziel, this);
        return (ds, bs, new(ds / bs));
    }
    /// <summary>
    /// <paramref name="skalarparameterDerGleichung"/> = <paramref name="ziel"/> * this / |<paramref name="ziel"/>|²
    /// </summary>
    /// <returns>
    /// = <paramref name="ziel"/> * this / |<paramref name="ziel"/>|
    /// </returns>
    private AngabewertOrNaN<double> ProjektionslaengeAuf(in Vektor3D ziel, out double skalarparameterDerGleichung)
    {
        var (ds, bs, ersatz) = ProjektionsdatenAuf(ziel);

        skalarparameterDerGleichung = ersatz.Wert;
        // Scalar projection is the dot product divided by |ziel|, which gives 2 in the example
        // above. The out parameter carries the ratio t alongside it.
        return new(ds / Math.Sqrt(bs));
    }
    /// <summary>
    /// <para>
    /// Ist Bezugsebene-invariant (z.B. Radiallänge eines Kugel- und Zylinderkoordinatensystems).<br/>
    /// (<i>Ist achsenspezifisch, nicht Ebene - daher "GedrehtUm"</i>)
    /// </para>
    /// </summary>
    public Vektor3D GedrehtRad(double radians, Raumachse achse) => GedrehtUm(achse, radians, true);
    /// <inheritdoc cref="GedrehtRad(double, Raumachse)"/>
    public Vektor3D GedrehtUm(Raumachse achse, double winkel, bool winkelInRad)
    {
        if (!winkelInRad) winkel = Winkel.GradInRad(winkel);
        // Standard right-handed rotation matrices; a positive angle turns counterclockwise when
        // seen from the positive axis. About Z by π/2, (1, 0, 0) becomes roughly (0, 1, 0). Any
        // axis value other than Z or Y rotates about X.
        var (s, c) = Math.SinCos(winkel);
        // (Elemente der Identitätsmatrix mathematisch nachweislich egal)
        return achse switch
        {
            //Z
            Raumachse.Z => new(c * X - s * Y + 0 * Z, s * X + c * Y + 0 * Z, 0 * X + 0 * Y + 1 * Z),
            //Y
            Raumachse.Y => new(c * X + 0 * Y + s * Z, 0 * X + 1 * Y + 0 * Z, -s * X + 0 * Y + c * Z),
            //X
            _ => new(1 * X + 0 * Y + 0 * Z, 0 * X + c * Y - s * Z, 0 * X + s * Y + c * Z),
        };
    }

    public Vektor3D GedrehtUm(in Vektor3D achse, double winkel, bool winkelImBogenmasz)
    {
        var @this = this;
        // The quaternion is built from the axis vector as given, and the local copy is then
        // rotated by it.
        var q = achse.ToQuaternion(winkel, winkelImBogenmasz);
        return @this.GedrehtUm(q);
    }
    /// <seealso cref="Quaternion.Drehe(in Vektor3D)"/>
    public Vektor3D GedrehtUm(in Quaternion q) => q.Drehe(this);
    /// <summary>
    /// Rotates about the plane's normal, so the motion happens within planes parallel to it. The
    /// normal is normalised before the quaternion is built.
    /// </summary>
    public Vektor3D GedrehtAuf(in Ebene plane, double drehWinkel, bool winkelInRad) => plane.Normal.Normiert().ToQuaternion(drehWinkel, winkelInRad).Drehe(this);
}
