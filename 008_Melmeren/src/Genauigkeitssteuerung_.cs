/*
 * Turns a count of decimal places, given as a HexadezNumSys value, into tolerances and maximal
 * rounding differences, including the combined deviation for an x,y pair. Tolerances arrive
 * wrapped in Nullbereichsobergrenze and Vorzeichensoffenintervallstelle, and extension methods
 * unwrap them to their core value of type T for direct use. A generic pair type is also declared
 * whose pairs can be produced implicitly from a plain first value.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Numerics;
using System.Linq;




namespace Melmeren{



    /// <summary>
    /// Eine sogenannte MehrpräzisionsZahl ist ein Paar aus zwei Zahlen: Angabe und Konversum.
    /// </summary>
    public readonly partial struct MehrpraezisionsZahl<TAngabe, TAusKonvertierung> where TAngabe : IFloatingPoint<TAngabe> where TAusKonvertierung : IFloatingPoint<TAusKonvertierung> {

        public readonly TAngabe Angabe;
        public readonly TAusKonvertierung Konversum;


        /// <summary>
        /// Lets a plain TAngabe stand where a pair is expected; it goes through the single-argument
        /// constructor, so what Konversum then holds is decided there.
        /// </summary>
        [SuppressMessage("Security", "CA2225:Operator overloads have named alternates", Justification = "<Ausstehend>")]
        public static implicit operator MehrpraezisionsZahl<TAngabe, TAusKonvertierung>(TAngabe wert) => new MehrpraezisionsZahl<TAngabe, TAusKonvertierung>(wert);
    }



    public static partial class Genauigkeitssteuerung_ {


        /// <summary>
        /// Drops the inner wrapper level: the value two Wert steps deep is rewrapped directly as
        /// Nullbereichsobergrenze&lt;T&gt;.
        /// </summary>
        internal static Nullbereichsobergrenze<T> OfTypeT<T>(this Nullbereichsobergrenze<Vorzeichensoffenintervallstelle<T>> nbo) where T : IFloatingPointIeee754<T> => new Nullbereichsobergrenze<T>(nbo.Wert.Wert);


        /// <summary>
        /// natürlich immer als Absolutbetrag
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static T Kernwert<T>(this TasksguenstigeToleranz<Nullbereichsobergrenze<Vorzeichensoffenintervallstelle<T>>> t) where T : IFloatingPointIeee754<T> => t.Tolerance.Wert.Wert;


        /// <summary>
        /// natürlich immer als Absolutbetrag
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static T Kernwert<T>(this TasksunguenstigeToleranz<Nullbereichsobergrenze<Vorzeichensoffenintervallstelle<T>>> t) where T : IFloatingPointIeee754<T> => t.Tolerance.Wert.Wert;

        /// <summary>
        /// natürlich immer als Absolutbetrag
        /// </summary>
        /// <returns>Absolutbetrag</returns>
        internal static T Kernwert<T>(this Nullbereichsobergrenze<Vorzeichensoffenintervallstelle<T>> nbo) where T : IFloatingPointIeee754<T> => nbo.Wert.Wert;


        [Obsolete("NichtGetestetAttribute")]
        public static bool LaengenquadrateEqualsApprox(double quadrat, double quadrat_, Nullbereichsobergrenze<Vorzeichensoffenintervallstelle<double>> relativeToleranz) {
            // Compares two squared lengths without square roots: with a = p² and b = q², and if
            // Zahlen_.Quadrat squares the tolerance t, the test 4ab > (a + b − t²·max(a,b))²
            // matches |p − q| < t·max(p,q) while the bracket is not negative. Example: a = 100, b
            // = 81, t = 0.2 gives 32400 > 177² = 31329, true, since 1 < 2; with t = 0.05 the
            // bracket is 180.75 and 32400 < 32670.56, false.
            return 4D * quadrat * quadrat_ > Math.Pow(quadrat + quadrat_ - Zahlen_.Quadrat<double>(relativeToleranz.Kernwert<double>()) * Math.Max(quadrat, quadrat_), 2D);
        }

        public static double StandardToleranz(this HexadezNumSys nachkommastellen) {
            // Zero decimal places gives a tolerance of exactly 0 without calling
            // DezimalstelleEinheit; every other value passes its numeric enum value as a byte.
            if (nachkommastellen == HexadezNumSys.NumSys_0) {
                return 0D;
            }
            return Zahlen_.DezimalstelleEinheit<double>((byte)nachkommastellen);
        }


        /// <summary>
        /// DAs sind die maximal einmalig verursachten Rundungsdifferenzen, wenn auf die vorgegebenen Nachkommastellen gerundet wird.
        /// </summary>
        /// <returns>Positive Differenz bei Rundung</returns>
        public static T MaxEinmaligeRundungsdifferenz<T>(this HexadezNumSys nachkommastellen) where T : IFloatingPointIeee754<T> => MaxEinmaligeRundungsdifferenz<T>(nachkommastellen, out _);


        /// <summary>
        /// Feeds the per-coordinate maximal rounding difference into the combined deviation of a
        /// point whose x and y are both rounded.
        /// </summary>
        public static T MaxRundungsdifferenzFuerKoordinatenpaar<T>(HexadezNumSys nachkommastellenanzahl) where T : IFloatingPointIeee754<T> => MaxGenauigkeitsabweichungFuerKoordinatenpaar(MaxEinmaligeRundungsdifferenz<T>(nachkommastellenanzahl));



        /// <summary>
        /// Breit angelegte MaxGenauigkeitsabweichung in x,y-Bereich
        /// </summary>
        internal static T MaxGenauigkeitsabweichungFuerKoordinatenpaar<T>(T differenzProKoordinate)  where T : IFloatingPointIeee754<T> {
            // Both legs are the same per-coordinate difference d, so for a Euclidean hypotenuse
            // the result is d·√2, e.g. d = 0.005 gives about 0.00707.
            return Zahlen_.Hypotenuse<T>(differenzProKoordinate, differenzProKoordinate);
        }




        /// <summary>
        /// Zero target places leaves no decimal to keep, so an invalid number is returned;
        /// otherwise the count minus one, e.g. three places give 2.
        /// </summary>
        internal static LaufendeNr<int> MoeglichstletztBehalteneNachkommastelle(this HexadezNumSys zielnachkommastellenanzahl) => zielnachkommastellenanzahl switch
                                                                  {
                                                                      HexadezNumSys.NumSys_0   => LaufendeNr<int>.DefaultUngueltig(),
                                                                      _                        => (LaufendeNr<int>)((int)zielnachkommastellenanzahl-1)
                                                                  };



    }//Klasse


}//ende Namensraum
