using static System.Runtime.CompilerServices.MethodImplOptions;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics;
using Microsoft.CodeAnalysis;
using static System.Math;
using System.Runtime.InteropServices;
namespace Melmeren;

public sealed partial class Baubeteiligtenkontaktinfo : ICloneable<Baubeteiligtenkontaktinfo>, IEnumerable<Kontaktdaten>
{
    public const int Count = 4;
    public readonly int Length = 4;
    public Kontaktdaten Produzent, Besteller, Baustelle, Planner;

    public Baubeteiligtenkontaktinfo(string allgemeinInitStr = "")
    {
        Produzent = new(allgemeinInitStr);
        Besteller = new(allgemeinInitStr);
        Baustelle = new(allgemeinInitStr);
        Planner = new(allgemeinInitStr);
    }

    public Baubeteiligtenkontaktinfo(Kontaktdaten produzent, Kontaktdaten besteller, Kontaktdaten baustelle,
        Kontaktdaten planner)
    {
        Produzent = produzent;
        Besteller = besteller;
        Baustelle = baustelle;
        Planner = planner;
    }

    /// <summary>
    /// Each party is copied through its own Clone, so the copy does not share Kontaktdaten
    /// instances with the original.
    /// </summary>
    public Baubeteiligtenkontaktinfo Clone() => new(Produzent.Clone(), Besteller.Clone(), Baustelle.Clone(), Planner.Clone());

    public Kontaktdaten this[int index]
    {
        get => index switch
        {
            0 => Produzent,
            1 => Besteller,
            2 => Baustelle,
            3 => Planner,
            _ => throw new ArgumentException("Index is out of range in Baubeteiligtenkontaktinfo", nameof(index))
        };
        set
        {
            // An index outside 0..3 is ignored silently by the setter, while the getter throws.
            switch (index)
            {
                case 0:
                    Produzent = value;
                    return;
                case 1:
                    Besteller = value;
                    return;
                case 2:
                    Baustelle = value;
                    return;
                case 3:
                    Planner = value;
                    return;
            }
        }
    }
    public Kontaktdaten[] Array() => [Produzent, Besteller, Baustelle, Planner];
    /// <summary>
    /// The order here is Baustelle, Besteller, Produzent, Planner, which differs from the indexer
    /// order. The result always has 16 entries, four per party.
    /// </summary>
    public string[] DatenPXML() =>
        [Baustelle.Name1, Baustelle.Strasse, Baustelle.PLZ, Baustelle.Ort,
        Besteller.Name1, Besteller.Strasse, Besteller.PLZ, Besteller.Ort,
        Produzent.Name1, Produzent.Strasse, Produzent.PLZ, Produzent.Ort,
        Planner.Name1, Planner.Strasse, Planner.PLZ, Planner.Ort];


    public static Baubeteiligtenkontaktinfo Muster()
    {
        // One Zeichenfolge instance is shared by all four sample parties.
        var plz = new Zeichenfolge("Muster-area-code-1"); string ort = "Muster-town";
        Kontaktdaten produzent = new("Muster fabricator", string.Empty, "Muster street", plz, ort, "Muster country",
            "+00 123 456 7890", "+00 123 456 7890", "info@muster-fabricator.com");

        Kontaktdaten besteller = new("Muster client", string.Empty, "Muster street", plz, ort, "Muster country",
            "+00 123 456 7890", "+00 123 456 7890", "info@muster-client.com");

        Kontaktdaten baustelle = new("Muster site", string.Empty, "Muster street", plz, ort, "Muster country",
            "+00 123 456 7890", "+00 123 456 7890", "info@muster-contractor.com");

        Kontaktdaten planner = new("Muster planner", string.Empty, "Muster street", plz, ort, "Muster country",
            "+00 123 456 7890", "+00 123 456 7890", "info@muster-planner.com");

        return new(produzent, besteller, baustelle, planner);
    }


    public IEnumerator<Kontaktdaten> GetEnumerator()
    {
        for (int i = 0; i < 4; i++) yield return this[i];
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public bool EqualsByValue(Baubeteiligtenkontaktinfo andere)
    {
        // Compares parties in indexer order and stops at the first mismatch.
        for (int i = 0; i < 4; i++) if (!this[i].EqualsByValue(andere[i])) return false;
        return true;
    }
}

public readonly partial struct Koord4D(double x, double y, double z, double w) : IEquatable<Koord4D>
{
    public readonly Vector256<double> Koordinaten = Vector256.Create(x, y, z, w);
    public double X => Koordinaten[0];
    public double Y => Koordinaten[1];
    public double Z => Koordinaten[2];
    public double W => Koordinaten[3];

    /// <summary>
    /// Exact comparison, so any NaN component makes == false and != true.
    /// </summary>
    public static bool operator ==(in Koord4D v1, in Koord4D v2) =>
        v1.X == v2.X && v1.Y == v2.Y && v1.Z == v2.Z && v1.W == v2.W;
    public static bool operator !=(in Koord4D v1, in Koord4D v2) =>
        v1.X != v2.X || v1.Y != v2.Y || v1.Z != v2.Z || v1.W != v2.W;

    public bool Equals(in Koord4D v2, Genauigkeitsdaten precision) =>
        Abs(X - v2.X) <= precision && Abs(Y - v2.Y) <= precision
        && Abs(Z - v2.Z) <= precision && Abs(W - v2.W) <= precision;
    public override bool Equals([NotNullWhen(true)] object? obj) =>
        obj is Koord4D k4 && Equals(in k4);
    /// <summary>
    /// Hashes the exact components, consistent with == but not with the tolerance overload of
    /// Equals.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(X, Y, Z, W);

    internal object Normiert(out bool isPunkt)
    {
        // The assignment inside the condition sets isPunkt. A nonzero W gives a point divided by
        // W; W = 0 gives a direction taken unchanged.
        if (isPunkt = W != 0d) return new Punkt3D(X / W, Y / W, Z / W);
        else return new Vektor3D(X, Y, Z);
    }

    [MethodImpl(AggressiveInlining)]
    public static Koord4D Min(in Koord4D k1, in Koord4D k2) =>
        new(k1.X < k2.X ? k1.X : k2.X, k1.Y < k2.Y ? k1.Y : k2.Y, k1.Z < k2.Z ? k1.Z : k2.Z, k1.W < k2.W ? k1.W : k2.W);
}

/// <summary>Die X- und die Y-Koordinate eines Koordinatensystemelementes (Punkt) oder Richtungswegs (Vektor).</summary>
[NoFieldOrProperty]
public interface IKoord<T>
{
    double XKoord();
    double YKoord();

    public static double XKoordSelektor<Ty>(Ty instanz) where Ty : IKoord<Ty> => instanz.XKoord();
    public static double YKoordSelektor<Ty>(Ty instanz) where Ty : IKoord<Ty> => instanz.YKoord();
}
/// <summary>Die X-, Y- und die Z-Koordinate eines Koordinatensystemelementes (Punkt) oder Richtungswegs (Vektor).</summary>
[NoFieldOrProperty]
public interface IKoord3D<T>
    : IKoord<T>
{
    double ZKoord();
    static abstract T New(double koordX, double koordY, double koordZ);

    public static double ZKoordSelektor<Ty>(Ty instanz) where Ty : IKoord3D<Ty> => instanz.ZKoord();
}

public static class Koord_Systeme
{
    /// <returns>Entweder die X- oder die Y-Koordinate ist <see cref="Double.NaN"/>.</returns>
    public static bool HasNaN<T>(this T instanz) where T : IKoord<T> => double.IsNaN(instanz.XKoord()) || double.IsNaN(instanz.YKoord());

    public static double Koord<T>(this T instanz, TernaryNumSys index) where T : IKoord3D<T> =>
        index == TernaryNumSys.N0 ? instanz.XKoord()
        : index == TernaryNumSys.N1 ? instanz.YKoord()
        : instanz.ZKoord();

    /// <summary>Der Index (der Dimension), auf welcher der angegebene Wert sich befindet beim Werteübereinkommen der Ternärziffern 0 bis 2.</summary>
    /// <returns>Der ausgeglichene Index. Ist der angegebene Wert bei keiner Koordinate dieses Koordinatentripels vorhanden, ist das Ergebnis -1.</returns>
    internal static int IndexOf<T>(this T instanz, double koord, HexadezNumSys dezimalst = HexadezNumSys.N3) where T : IKoord3D<T>
    {
        // The coordinates are rounded to the given number of decimal places. When several
        // coordinates match, X wins over Y, and Y over Z.
        byte exp = (byte)dezimalst;
        if (koord.Gerundet(exp) == instanz.XKoord().Gerundet(exp)) return 0;
        if (koord.Gerundet(exp) == instanz.YKoord().Gerundet(exp)) return 1;
        if (koord.Gerundet(exp) == instanz.ZKoord().Gerundet(exp)) return 2;
        return -1;
    }

    public static (double, double, double) KoordinatenpaarProdukte<T>(this T instanz) where T : IKoord3D<T> =>
        (instanz.XKoord() * instanz.YKoord(), instanz.YKoord() * instanz.ZKoord(), instanz.XKoord() * instanz.ZKoord());

    /// <summary>Die Koordinaten in einen mehr als genug Puffer schreiben.</summary>
    /// <param name="koordinatentrenner">Das Zeichen, durch welches die Koordinaten jeweils voneinander getrennt werden.</param>
    /// <param name="praefix">Schreibt das gegebene Schlüsselwort, gefolgt von einem Doppelpunkt ( : ) am Anfang der Ausgabe.</param>
    /// <returns>Der wirklich benötigte Teil des gegebenen Puffers als <see cref="Span{char}"/>.</returns>
    internal static Span<char> KoordinatensatzEN<T>(this T instanz, Span<char> mehrAlsGenugPuffer,
        char koordinatentrenner = ' ', string praefix = "")
        where T : IKoord3D<T>
    {
        praefix.CopyTo(mehrAlsGenugPuffer);
        var restpuffer = mehrAlsGenugPuffer[praefix.Length..];
        KoordinateSchreiben(instanz.XKoord(), ref restpuffer);
        KoordinateSchreiben(instanz.YKoord(), ref restpuffer);
        KoordinateSchreiben(instanz.ZKoord(), ref restpuffer);

        // Each coordinate is followed by a separator, so the slice drops the unused rest and the
        // separator written after Z. The prefix is copied as given; no colon is added here.
        return mehrAlsGenugPuffer[..^(restpuffer.Length + 1)];

        [MethodImpl(AggressiveInlining)]
        void KoordinateSchreiben(double koord, ref Span<char> restpuffer)
        {
            var denRestInhaltNimmt = Zahlen_.ToSpanEN(koord, restpuffer);
            // The buffer must hold the number plus one separator, or the index throws.
            restpuffer[denRestInhaltNimmt.Length] = koordinatentrenner;
            restpuffer = restpuffer[(denRestInhaltNimmt.Length + 1)..];
        }
    }

    /// <summary>Die Dimension bzw. Achse, auf der ein Punkt oder Vektor nicht von einer Spiegelung an der gegebenen Ebene beobroffen ist.</summary>
    [NichtGetestet("")]
    internal static Raumachse Reflexionshauptrichtung(this Raumaebene spiegelebene)
    {
        // The fallback branch covers every plane other than YZ and XY.
        return spiegelebene == Raumaebene.YZ ? Raumachse.X
        : spiegelebene == Raumaebene.XY ? Raumachse.Z : Raumachse.Y;
    }

    /// <summary>Die Indexe der Achsen, auf welchen die gegebene Ebene liegt.
    /// In einem mathematischen Tripel als Folgeelementring wird das höhere Element zuerst genannt.</summary>
    /// <example>Zum Beispiel hat die Ebene YZ die Indexe 1 und 2.</example>
    public static (TernaryNumSys, TernaryNumSys) Achsenindexe(this Raumaebene ebene)
    {
        // XY gives (0,1) and XZ gives (0,2), with the remaining plane as the fallback.
        return ebene == Raumaebene.YZ ? (TernaryNumSys.N1, TernaryNumSys.N2) :
            ebene == Raumaebene.XY ? (TernaryNumSys.N0, TernaryNumSys.N1) : (TernaryNumSys.N0, TernaryNumSys.N2);
    }

    /// <summary>Tripel bilden, indem sie einem Paar Werte ihr Indexierungsschlüssel verliehen wird.</summary>
    /// <param name="achsenfolge">Die Indexfolge der zwei Dimensionen, bei welchen die Wertenfolge beginnt mit den ersten Achsenwerten. Der weitere Achsenindex ist die dritte Dimension <paramref name="wertFuerRestachse"/>.</param>
    /// <returns>Der Tripel des bei ausgeglichener Indexfolge (0,1,2) eingehaltenem Sinns der Vektorkoordinaten.</returns>
    public static (double, double, double) Verteile
        (this Raumaebene achsenfolge, (double, double) achsenwertenfolge, double wertFuerRestachse = 0d)
    {
        // The two values go to the plane's axes in ascending axis order; the remaining axis gets
        // wertFuerRestachse. For XZ with (a, b) and r the result is (a, r, b).
        return achsenfolge switch
        {
            Raumaebene.YZ => (wertFuerRestachse, achsenwertenfolge.Item1, achsenwertenfolge.Item2),
            Raumaebene.XY => (achsenwertenfolge.Item1, achsenwertenfolge.Item2, wertFuerRestachse),
            _ => (achsenwertenfolge.Item1, wertFuerRestachse, achsenwertenfolge.Item2),
        };
    }

    /// <summary>
    /// Every rule other than Linke gives the cycle 0,1,2; Linke swaps the last two axes.
    /// </summary>
    public static Indexfolge3 Achsenfolgezyklus(this Handregel r) =>
        r != Handregel.Linke ? new(0, 1, 2) : new(0, 2, 1);
}

public readonly struct Geradengleichung : IGerade
{
    public readonly double A, B, C;
    public readonly Gleichungsform Form;

    public Geradengleichung(double a, double b, double c, Gleichungsform form)
    {
        A = a; B = b; C = c;
        Form = form;
    }

    public Geradengleichung(in Punkt p0, in Punkt p1, Gleichungsform form) : this(p0.X, p0.Y, p1.X, p1.Y, form) { }

    /// <summary>
    /// A = ord2 - ord1 and B = absz1 - absz2 make (A, B) a normal of the segment. For (1,0) and
    /// (2,2): A = 2, B = -1, absz1*A + ord1*B = 2. Inhomogen stores C = 2 (2x - y = 2); GleichtNull
    /// stores C = -2 (2x - y - 2 = 0). Both are satisfied by (2,2).
    /// </summary>
    public Geradengleichung(double absz1, double ord1, double absz2, double ord2, Gleichungsform form)
    {
        A = ord2 - ord1; B = absz1 - absz2;
        Form = form; var sign = form == Gleichungsform.GleichtNull ? -1d : 1d;
        C = sign * (absz1 * A + ord1 * B);
    }

    /// <summary>
    /// With A = B = 0 the equation describes no line, and the slope and distance have nothing to
    /// divide by.
    /// </summary>
    internal bool IsUngueltig() => A == 0d && B == 0d;

    /// <returns>True bei einer orthogonalen Richtungsvektor dieser Gerade mit dem Betrag 1.</returns>
    [MethodImpl(AggressiveInlining)]
    public bool IsHessescheNormalform([Optional, DefaultParameterValue(1E-6)] RechtsoffenIntervall01stelle<double> nulltoleranz)
        => Abs(Vektorlaengenquadrat() - 1d) <= nulltoleranz.Wert;

    /// <summary>
    /// Equal slopes round to the same value, so lines can be grouped as parallel by this key.
    /// </summary>
    public double ParallelitaetIndex(byte dezimal) => Round(Winkel.Atan_QuadrantI_IIexklEnde(Neigung()), dezimal);

    /// <summary>Die Steigung dieser Gerade, falls sie nicht vertikal ist.</summary>
    public double Neigung() => -A / B;

    internal bool IsVertikal() => B == 0d;

    /// <returns>Kann als Seitenlänge bestimmt werden. Keinesfalls äquivalent der euklidischen 2D-Distanz, noch weniger zur euklid. 3D-Distanz.</returns>
    internal double Vektorlaengenquadrat() => A * A + B * B;
    internal double Vektorbetrag() => Sqrt(Vektorlaengenquadrat());
    /// <returns>Gibt null zurück, falls die Geraden aufeinander senkrecht stehen.</returns>
    internal double SkalarproduktAB(Geradengleichung andere) => A * andere.A + B * andere.B;

    [MethodImpl(AggressiveInlining)]
    internal bool IsParallelZu(in Geradengleichung andere, [Optional, DefaultParameterValue(1e-6)] TasksguenstigeToleranz<double> toleranz)
        => Abs(Determinante(this, andere)) <= toleranz.Tolerance;

    public static double Determinante(in Geradengleichung matrixZeile1, in Geradengleichung matrixZeile2) =>
        matrixZeile1.A * matrixZeile2.B - matrixZeile2.A * matrixZeile1.B;

    [MethodImpl(AggressiveInlining)]
    internal bool IsOrthogonalZu(in Geradengleichung andere, [Optional, DefaultParameterValue(1e-6)] TasksguenstigeToleranz<double> toleranz)
        => Abs(SkalarproduktAB(andere)) <= toleranz.Tolerance;

    /// <summary>
    /// The y-intercept, -c/B. A vertical line has none, so the given default is returned.
    /// </summary>
    public double Achsenabschnitt(double defaultreturnFallsUndefiniert = Double.NaN) =>
        B != 0d ? -C_RHSeiteIst0 / B : defaultreturnFallsUndefiniert;
    public double Ordinate(double abszisse, double defaultreturnFallsUndefiniert = Double.NaN) =>
        B != 0d ? -(A * abszisse + C_RHSeiteIst0) / B : defaultreturnFallsUndefiniert;
    /// <summary>
    /// The x-intercept form. A horizontal line (A = 0) returns the default.
    /// </summary>
    public double Abszisse(double ordinate, double defaultreturnFallsUndefiniert = Double.NaN) =>
        A != 0d ? -(B * ordinate + C_RHSeiteIst0) / A : defaultreturnFallsUndefiniert;

    /// <summary>
    /// Converts C to the form A*x + B*y + c = 0 whatever Form holds, so the intercept, ordinate,
    /// abscissa and substitution formulas need only one version.
    /// </summary>
    internal double C_RHSeiteIst0 => Form == Gleichungsform.GleichtNull ? C : -C;

    /// <summary>Der wirkliche Schnittpunkt dieser Gerade mit einer anderen Gerade.</summary>
    /// <param name="determinant_geprueft">Parallelität ist zu prüfen vor dem Aufruf dieser Funktion, damit der Aufruf hier von Division durch Null verschont.</param>
    [MethodImpl(AggressiveInlining)]
    internal Punkt Schnittpunkt_AxPlusByGleichtC(in Geradengleichung line2, double determinant_geprueft)
        => SIMD.AsPunkt(Vector128.Create(line2.B * C - B * line2.C, A * line2.C - line2.A * C) / determinant_geprueft);

    [MethodImpl(AggressiveInlining)]
    internal Punkt Schnittpunkt_AxPlusByPlusCGleicht0(in Geradengleichung andere, double determinant_geprueft) =>
        new(-(andere.B * C - B * andere.C) / determinant_geprueft, -(A * andere.C - andere.A * C) / determinant_geprueft);

    /// <returns>Ein Optional ohne Wert, falls diese Geraden parallel oder identisch zueinander sind. Oder ein Optional mit Schnittpunkt.</returns>
    public Optional<Punkt> SchnittpunktMit(in Geradengleichung andere) =>
        SchnittpunktMit(andere, Determinante(this, andere));
    /// <returns>Ein Optional ohne Wert, falls diese Geraden parallel oder identisch zueinander sind. Oder ein Optional mit Schnittpunkt.</returns>
    /// <param name="determinant">Genau der Überhang von <paramref name="andere"/> über <c>this</c> der nachfolgenden Formel:
    /// <code><see langword="this"/>.A * <paramref name="andere"/>.B - <paramref name="andere"/>.A * <see langword="this"/>.B</code></param>
    internal Optional<Punkt> SchnittpunktMit(in Geradengleichung andere, double determinant)
    {
        // An exact zero determinant means parallel or identical lines; there is no single point,
        // so the Optional stays empty.
        if (determinant == 0d) return default;
        // Lines of the same Form use their own formula; a pair of mixed forms is first brought to
        // the inhomogeneous form.
        var guenstigsterRechenweg = Form == Gleichungsform.Inhomogen && andere.Form == Gleichungsform.Inhomogen
                    ? new Optional<Punkt>(Schnittpunkt_AxPlusByGleichtC(andere, determinant))
            : Form == Gleichungsform.GleichtNull && andere.Form == Gleichungsform.GleichtNull
                    ? new Optional<Punkt>(Schnittpunkt_AxPlusByPlusCGleicht0(andere, determinant))
            : new Optional<Punkt>(new Geradengleichung(A, B, -C_RHSeiteIst0, Gleichungsform.Inhomogen)
                .Schnittpunkt_AxPlusByGleichtC(new Geradengleichung(andere.A, andere.B, -andere.C_RHSeiteIst0, Gleichungsform.Inhomogen), determinant));
        return guenstigsterRechenweg;
    }

    /// <returns>Richtungsvektor orthogonal zu dieser Gerade und mit Länge √(A² + B²).</returns>
    [MethodImpl(AggressiveInlining)]
    public Vektor Normalenvektor() => new(A, B);

    /// <returns>Zeigt von der Ordinate zur Abszisse?</returns>
    [MethodImpl(AggressiveInlining)]
    [Ermittlung("Perpendikular")]
    public Vektor Richtungsweg() => new(-B, A);

    internal bool IsPunktDarauf(in Punkt p, [Optional, DefaultParameterValue(1e-6)] TasksguenstigeToleranz<double> nullerweiterung)
        => Abs(Ersatzergebnis(in p)) <= nullerweiterung.Tolerance;

    /// <returns>Das nötige Vorzeichen am Radikanden √(A² + B²) zu beachten.</returns>
    [MethodImpl(AggressiveInlining)]
    internal WertvorzeichenAngabe<double> AbstandZum(in Punkt p) => new(Ersatzergebnis(in p) / Vektorbetrag(), Vorzeichen.Positiv);

    [MethodImpl(AggressiveInlining)]
    internal double Ersatzergebnis_RHSeiteIst0(in Punkt p) => A * p.X + B * p.Y + C;
    [MethodImpl(AggressiveInlining)]
    internal double Ersatzergebnis(in Punkt p) => A * p.X + B * p.Y + C_RHSeiteIst0;

    /// <summary>
    /// Exact test with no tolerance; IsPunktDarauf is the tolerant form.
    /// </summary>
    internal bool GeloestDurch(in Punkt p) => Ersatzergebnis(p) == 0d;
}
