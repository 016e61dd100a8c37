/*
 * Models a right triangle by its opposite leg, adjacent leg and hypotenuse. Constructors take all
 * three sides as given or derive the missing one by Pythagoras, from two legs, from a leg and the
 * hypotenuse, or from two points via Punkt.AbstandZum. The similarity methods scale a leg of an
 * inner triangle by this triangle's leg ratio, and StreckengleichungY builds on that to evaluate a
 * line through the origin. A static helper finds a hypotenuse from one side and the hypotenuse's
 * inclination.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics;


namespace Melmeren {

    
    /// <summary>
    /// In Mathematik auch konstruierbares Rechtdreieck.
    /// </summary>
    public readonly struct Rechtdreieck {



        public readonly double  GegenKathete;        
        public readonly double  AnKathete;
        public readonly double  Hypothenuse;


        /// <summary>
        /// Sides are stored as given, without checking that they form a right triangle.
        /// </summary>
        public Rechtdreieck(double gegenKathete, double anKathete, double hypothenuse) {
            GegenKathete = gegenKathete;
            AnKathete    = anKathete;
            Hypothenuse  = hypothenuse;
        }


        /// <summary>
        /// Hypotenuse by Pythagoras, e.g. legs 3 and 4 give 5.
        /// </summary>
        public Rechtdreieck(double gegenKathete, double anKathete) {
            GegenKathete = gegenKathete;
            AnKathete    = anKathete;
            Hypothenuse  = Math.Sqrt(Math.Pow(GegenKathete, 2) + Math.Pow(AnKathete, 2));
        }


        /// <summary>
        /// Builds two triangles at once: both hypotenuses come from one Vector128.Hypot call, lane
        /// 0 for the first pair of legs and lane 1 for the second.
        /// </summary>
        [SuppressMessage("Maintainability", "CA1502:Avoid excessive complexity", Justification = "<Ausstehend>")]
        internal static (Rechtdreieck, Rechtdreieck) NeueZweier(double gegenKathete0, double anKathete0, double gegenKathete1, double anKathete1) {
            Vector128<double> hy = Vector128.Hypot(Vector128.Create(gegenKathete0, gegenKathete1), Vector128.Create(anKathete0, anKathete1));
            return (new Rechtdreieck(gegenKathete0, anKathete0, hy[0]), new Rechtdreieck(gegenKathete1, anKathete1, hy[1]));
        }

        

        internal Rechtdreieck((double anKathete, double hypothenuse) seiten)  {
            Hypothenuse = seiten.hypothenuse;
            AnKathete   = seiten.anKathete;
            // Opposite leg as √(h² − a²); an adjacent leg longer than the hypotenuse gives NaN.
            GegenKathete = Math.Sqrt(Math.Pow(Hypothenuse, 2) - Math.Pow(AnKathete, 2));
        }


        /// <summary>
        /// Nichtverwendung von param nichts
        /// </summary>
        /// <param name="nichts">Nichtverwendung</param>
        public Rechtdreieck(Nichts nichts, double anKathete, double hypothenuse) {
            // Same derivation as the tuple constructor; the Nichts argument only tells the
            // overloads apart and is not read.
            Hypothenuse  = hypothenuse;
            AnKathete    = anKathete;
            GegenKathete = Math.Sqrt(Math.Pow(Hypothenuse, 2) - Math.Pow(AnKathete, 2));
        }


        internal Rechtdreieck(in Punkt hypothenuseStart, in Punkt hypothenuseEnde) {
            // The distance between the points becomes the hypotenuse; the legs come from
            // AbstandZum's out values, anks as adjacent and gks as opposite leg.
            Hypothenuse = hypothenuseStart.AbstandZum(hypothenuseEnde, out double anks, out double gks);
            AnKathete = anks;
            GegenKathete = gks;
        }


        internal double AenlichkeitGegenKathete(double anKatheteDreieckInnen, byte dezimal) {
            // Math.Round throws ArgumentOutOfRangeException for more than 15 digits.
            return Math.Round(AenlichkeitGegenKathete(anKatheteDreieckInnen), dezimal);
        }


        /// <summary>
        /// Liefert die Translationsverschiebung für EIN Dreieck außen zu EINEM Dreieck innen.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public double AenlichkeitGegenKathete(double anKatheteDreieckInnen) {
            // Similar triangles share the leg ratio, so the inner opposite leg is the inner
            // adjacent leg times GegenKathete/AnKathete, e.g. opposite 3 and adjacent 4 with an
            // inner adjacent leg of 2 give 1.5. A zero adjacent leg yields 0 instead of dividing
            // by zero.
            return AnKathete != 0
                ? anKatheteDreieckInnen / AnKathete * GegenKathete
                : 0;
        }


        /// <summary>
        /// Inverse of the above: inner adjacent leg equals inner opposite leg times
        /// AnKathete/GegenKathete; a zero opposite leg yields 0.
        /// </summary>
        internal double AenlichkeitAnKath(double gegenkatheteDreieckInnen) 
            => GegenKathete != 0
                ? AnKathete / GegenKathete * gegenkatheteDreieckInnen
                : 0;


        internal double Flaeche() => Dreieck.Flaeche(GegenKathete, AnKathete, Hypothenuse);


        /// <summary>
        /// Finde Hypotenuse aus Seitenlänge und Hypotenusenneigung über Kosinus bzw. Sinus der Hypotenusenneigung.
        /// </summary>
        /// <param name="seitenrichtungIsXSI">True, wenn die seitenlaenge die x-Achsenkoordinate ist. Sonst ist sie die y-Achsenkoordinate.</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static double Hypotenuse(double seitenlaenge, bool seitenrichtungIsXSI, double hypotenuseInklination, bool vergleichswinkelnRunden = true) {
            double hypoWink, hypoWinkPI;
            // Without rounding the inclination is compared exactly with π/2 and 0; with rounding
            // it is first passed through Winkel.Runden and compared with
            // Winkel.VernuenftigesHalbPI, so angles that round onto the guard values also return
            // 0.
            if (vergleichswinkelnRunden == false) {
                hypoWinkPI = Math.PI / 2;
                hypoWink = hypotenuseInklination;
            } else {
                hypoWinkPI = Winkel.VernuenftigesHalbPI;
                hypoWink = Winkel.Runden<double>(hypotenuseInklination, 3); //3-stellig je Grad runden reicht bereits für die 6. Dezimalstelle (ist genug) bei Ordinatenlängen bis 1000 Meter
            }
            // For an x side the hypotenuse is side / cos, for a y side side / sin; where that
            // function vanishes (vertical for x, horizontal for y) 0 is returned. The division
            // uses the unrounded angle, e.g. side 3 on x at π/3 gives 6.
            if (seitenrichtungIsXSI) {
                return hypoWink == hypoWinkPI ? 0 : seitenlaenge / Math.Cos(hypotenuseInklination);
            } else {
                return hypoWink == 0.0 ? 0 : seitenlaenge / Math.Sin(hypotenuseInklination);
            }
        }


        /// <returns>tan of hypotenuseInclination</returns>
        internal double Steigung() => GegenKathete / AnKathete;


        /// <summary>
        /// In Mathematik b von y = a*x + b
        /// </summary>
        internal double StreckengleichungYAchsenabschnitt() => GegenKathete;


        /// <summary>
        /// Line through the origin: y = x·GegenKathete/AnKathete, and 0 for every x when AnKathete
        /// is 0.
        /// </summary>
        internal double StreckengleichungY(double x) => AenlichkeitGegenKathete(x);


    }//end class
}//end ns
