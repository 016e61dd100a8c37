using System.Numerics;
using System.Runtime.Intrinsics;

namespace Melmeren;

// Winkelhelfer, die Winkel.cs, Winkel.Generisch.cs und ihre Aufrufer voraussetzen.

public static partial class Winkel
{
    /// <summary>Wert eines Vollkreises: 360 in Grad, 2π in Radiant.</summary>
    public static T Vollquadrant<T>(bool inGrad) where T : IFloatingPointIeee754<T> => inGrad ? T.CreateChecked(360) : T.Tau;

    /// <summary>Vergleichstoleranz je Einheit (<see cref="VernuenftigeToleranzGrad"/> bzw. <see cref="VernuenftigeToleranz"/>).</summary>
    internal static T Toleranz<T>(bool inGrad) where T : IFloatingPointIeee754<T> => T.CreateChecked(inGrad ? VernuenftigeToleranzGrad : VernuenftigeToleranz);

    /// <summary>Gleichheit zweier Winkelwerte bis auf <paramref name="toleranz"/> (ohne Umlaufbetrachtung).</summary>
    public static bool Equals<T>(T winkel, T winkel_, T toleranz) where T : INumber<T> => T.Abs(winkel - winkel_) <= toleranz;

    /// <summary>Gleichheit zweier Winkelwerte bis auf <see cref="VernuenftigeToleranz"/>.</summary>
    public static bool EqualsApprox<T>(T winkel, T winkel_) where T : IFloatingPointIeee754<T> => Equals(winkel, winkel_, T.CreateChecked(VernuenftigeToleranz));

    /// <summary>Auf <paramref name="dezimal"/> Nachkommastellen gerundet.</summary>
    public static T Runden<T>(T winkel, int dezimal) where T : IFloatingPoint<T> => T.Round(winkel, dezimal);

    /// <summary>Ein negativer Winkel als sein positiver Gegenwert (um einen Vollkreis erhöht), z.B. −90° → 270°.</summary>
    internal static T PositiverGegenwert<T>(T winkel, bool inGrad) where T : IFloatingPointIeee754<T>
        => T.IsNegative(winkel) ? winkel + Vollquadrant<T>(inGrad) : winkel;

    /// <summary>
    /// Die Gegenrichtung des Radialzeigers (um einen Halbkreis gedreht): nichtnegative Winkel werden verkleinert, negative
    /// vergrößert, so bleibt ein Winkel in −π..π darin (150° → −30°, −150° → 30°).
    /// </summary>
    public static T RadialzeigerichtungUmgekehrt<T>(T winkel, bool inGrad = false) where T : IFloatingPointIeee754<T>
    {
        T halb = Vollquadrant<T>(inGrad) / T.CreateChecked(2);
        return T.IsNegative(winkel) ? winkel + halb : winkel - halb;
    }

    /// <summary>Ob die Radialzeiger (Radiant) genau gegeneinander zeigen, verglichen auf <paramref name="dezimal"/> Nachkommastellen.</summary>
    public static bool RadialzeigerichtungenEntgegengesetzt(double rad, double rad_, int dezimal)
    {
        double d = Math.Round(NormalisierterWinkel(rad - rad_ + Math.PI), dezimal);
        return d == 0 || d == Math.Round(ZweiPI, dezimal);
    }

    /// <summary>
    /// Der Winkel in [0, <paramref name="vollwinkel"/>); mit <paramref name="vorzeichenBehalten"/> nur um volle Umläufe
    /// gekürzt, so dass das Vorzeichen bleibt (−370° → −10°).
    /// </summary>
    public static double NormalisierterWinkel(double winkel, double vollwinkel = ZweiPI, bool vorzeichenBehalten = false)
    {
        double rest = winkel % vollwinkel;
        return vorzeichenBehalten || rest >= 0 ? rest : rest + vollwinkel;
    }

    /// <summary>Um volle Umläufe gekürzt, das Vorzeichen bleibt: Ergebnis in (−2π, 2π).</summary>
    public static T NormalisierterRad<T>(T rad) where T : IFloatingPointIeee754<T> => rad % T.Tau;

    /// <summary>Um volle Umläufe gekürzt, das Vorzeichen bleibt: Ergebnis in (−360°, 360°), z.B. −120° bleibt −120°.</summary>
    public static T NormalisierterGrad<T>(T grad) where T : IFloatingPointIeee754<T> => grad % T.CreateChecked(360);

    /// <summary>Ob der Radialzeiger waagerecht liegt (0° bzw. 180° bis auf die Toleranz der Einheit von <paramref name="vollquadrantenwert"/>).</summary>
    internal static bool IsHorizontalRadialzeiger<T>(T winkel, T vollquadrantenwert) where T : IFloatingPointIeee754<T>
    {
        T halb = vollquadrantenwert / T.CreateChecked(2), rest = T.Abs(winkel % halb), tol = Toleranz<T>(vollquadrantenwert != T.Tau);
        return rest <= tol || halb - rest <= tol;
    }

    /// <summary>Ob der Radialzeiger senkrecht steht (90° bzw. 270° bis auf die Toleranz der Einheit von <paramref name="vollquadrantenwert"/>).</summary>
    internal static bool IsVertikalRadialzeiger<T>(T winkel, T vollquadrantenwert) where T : IFloatingPointIeee754<T>
    {
        T halb = vollquadrantenwert / T.CreateChecked(2);
        return T.Abs(T.Abs(winkel % halb) - halb / T.CreateChecked(2)) <= Toleranz<T>(vollquadrantenwert != T.Tau);
    }

    /// <summary>Die Quadrantengrenzen 0, 90, 180, 270 in der Einheit; <paramref name="vollwinkel"/> ist der Vollkreis.</summary>
    internal static (T, T, T, T) Quadrantenwinkel<T>(bool inGrad, out T vollwinkel) where T : IFloatingPointIeee754<T>
    {
        vollwinkel = Vollquadrant<T>(inGrad);
        T viertel = vollwinkel / T.CreateChecked(4);
        return (T.Zero, viertel, viertel + viertel, viertel * T.CreateChecked(3));
    }

    /// <summary>Grad in ganze Grad, ganze Minuten und Sekunden (das Vorzeichen trägt der Gradwert).</summary>
    internal static (int g, int m, T s) GMS<T>(T grad) where T : IFloatingPointIeee754<T>
    {
        T sechzig = T.CreateChecked(EinheitenunterteilungsfaktorGMS), gT = T.Truncate(grad), minuten = T.Abs(grad - gT) * sechzig, mT = T.Truncate(minuten);
        return (int.CreateTruncating(gT), int.CreateTruncating(mT), (minuten - mT) * sechzig);
    }

    /// <summary>Die vier Werte als ein Vector256.</summary>
    internal static Vector256<double> ToVector256(this (double, double, double, double) werte) => Vector256.Create(werte.Item1, werte.Item2, werte.Item3, werte.Item4);

    /// <summary>Wie <see cref="AreParallelRadialPointers{T}(T, T, bool)"/> für Winkel in Radiant.</summary>
    public static bool AreParallelRadialPointers(double rad1, double rad2) => AreParallelRadialPointers(rad1, rad2, false);

    /// <summary>Wählt nach dem Extremum den Min- oder den Max-Wert.</summary>
    internal static T Selekt<T>(this Extremum extremum, T min, T max) => extremum == Extremum.Min ? min : max;
}

public readonly partial record struct Winkel<T>
{
    /// <summary>
    /// Eine Orientierung (Atan2, −π..π) als Inklination in [0, 2π): negative um 2π erhöht, so dass die Richtung (und eine
    /// Umkehrung um π) erhalten bleibt. Orientierungen bis <paramref name="nullerweiterung"/> unter 0 bleiben unverändert (nahe 0 statt nahe 2π).
    /// </summary>
    public static T RadOrientierungZuInklination(T orientierung, Nullbereichsobergrenze<Vorzeichensoffenintervallstelle<double>> nullerweiterung = default)
        => orientierung < -T.Abs(T.CreateChecked(nullerweiterung.Wert.Wert)) ? orientierung + T.Tau : orientierung;

    /// <summary>Die Inklination (Radiant) als Schlüssel paralleler Richtungen: in [0, π) gefaltet und auf <see cref="Winkel.VernuenftigeDezimalstellen"/> gerundet.</summary>
    public static double RadInklinationZuParallelitaetIndex(T inklinationRad)
    {
        var (sin, cos) = Math.SinCos(double.CreateTruncating(inklinationRad));
        return Math.Round(Winkel.Atan2_QuadrantI_IIexklEnde(sin, cos), Winkel.VernuenftigeDezimalstellen);
    }

    /// <summary>Der Drehwinkel (Radiant) von <paramref name="vonRad"/> nach <paramref name="zuRad"/>.</summary>
    public static Winkel<T> DrehwinkelRad(T vonRad, T zuRad) => new(zuRad - vonRad, false);

    /// <summary>Interpoliert zwischen zwei Winkeln (Radiant) über den kürzeren Weg um den Kreis.</summary>
    public static T LerpUeberkuerzestenWeg(T vonRad, T zuRad, Intervall01stelle<T> anteil)
    {
        T delta = ((zuRad - vonRad) % T.Tau + T.Tau + T.Pi) % T.Tau - T.Pi;
        return vonRad + delta * anteil.Wert;
    }

    /// <summary>Derselbe Winkel in der anderen Einheit (Grad statt Radiant bzw. umgekehrt).</summary>
    public Winkel<T> EinheitUmgekehrt() => new(InGrad ? Rad() : Grad(), !InGrad);

    /// <summary>Um volle Umläufe gekürzt (Vorzeichen bleibt).</summary>
    public Winkel<T> Normalisiert() => this with { Wert = Wert % Vollquadrantenwert };

    /// <summary>Ob der Radialzeiger waagerecht liegt, bis auf die <paramref name="toleranz"/> (Standard: die der Einheit).</summary>
    internal bool IsHorizontalRadialzeiger_(TasksguenstigeToleranz<Nullbereichsobergrenze<double>> toleranz)
    {
        T tol = toleranz.Tolerance.Wert == 0 ? Winkel.Toleranz<T>(InGrad) : T.CreateChecked(toleranz.Tolerance.Wert);
        T halb = Vollquadrantenwert / T.CreateChecked(2), rest = T.Abs(Wert % halb);
        return rest <= tol || halb - rest <= tol;
    }

    /// <summary>
    /// Der Quadrant des normalisierten Winkels (<paramref name="normalisiert"/> in [0, Vollkreis)). Die Grenzübergreifungen
    /// verschieben die Obergrenze von Quadrant I, II bzw. III (bei 90°, 180°, 270°) um den jeweiligen Wert in der Einheit des Winkels.
    /// </summary>
    public Quadrant Quadrant((T rechtsZu0, T hochZu0, T vollquadrantenwert) grenzuebergreifungen, out T normalisiert)
    {
        normalisiert = Wert % Vollquadrantenwert;
        if (T.IsNegative(normalisiert)) normalisiert += Vollquadrantenwert;
        T viertel = Vollquadrantenwert / T.CreateChecked(4);
        if (normalisiert < viertel + grenzuebergreifungen.rechtsZu0) return Melmeren.Quadrant.I;
        if (normalisiert < viertel * T.CreateChecked(2) + grenzuebergreifungen.hochZu0) return Melmeren.Quadrant.II;
        if (normalisiert < viertel * T.CreateChecked(3) + grenzuebergreifungen.vollquadrantenwert) return Melmeren.Quadrant.III;
        return Melmeren.Quadrant.IV;
    }
}
