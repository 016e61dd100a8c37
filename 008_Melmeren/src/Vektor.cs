using System.Runtime.InteropServices;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics;

namespace Melmeren
{ 
    /// <summary>
    /// Zweidimensionaler mathematischer Vektor.
    /// </summary>
    public readonly partial struct Vektor : IKoord<Vektor>, IKoordNew<Vektor>, IGerade, IEquatable<Vektor>, IComparable<Vektor>, IFolgeUmgekehrt<Vektor>
    {
        #region Nicht extrahierbare Eigenschaften ggü. Vektor3D                
        /// <summary>
        /// X-Koordinate des Vektors.
        /// </summary>
        public readonly double X;

        /// <summary>
        /// Y-Koordinate des Vektors.
        /// </summary>
        public readonly double Y;
        #endregion

        /// <summary>
        /// Konstante für sinnvolle Gleichheitstoleranz bei Normvektoren, die Winkelgleichheit repräsentieren.
        /// </summary>
        public const double VernuenftigeGleichheitstoleranzEV = 0.001;

        #region Konstruktion

        /// <summary>
        /// Erstellt einen Vektor mit den Koordinaten X und Y.
        /// </summary>
        /// <param name="x">X-Koordinate des Vektors.</param>
        /// <param name="y">Y-Koordinate des Vektors.</param>
        public Vektor(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Erstellt einen Einheitsvektor im Winkel zur x-Koordinatenachse.
        /// </summary>
        /// <param name="winkel">Winkel, mit dem der Vektor zur x-Koordinatenachse gebildet werden soll.</param>
        /// <param name="winkelInRad">Winkelmaß für <paramref name="winkel"/> in [rad]; false -> Winkelmaß f. <paramref name="winkel"/> in [°].</param>
        [Einheitslänge]
        public Vektor(double winkel, bool winkelInRad)
        {
            (Y, X) = Math.SinCos(winkelInRad ? winkel : Winkel.GradInRad(winkel));
        }

        /// <summary>
        /// Für die interne Verwendung (häufig ganzzahlige Lösungen, deswegen wird vor Rückgabe Rundung vornehmen):<br/>
        /// Erstellt einen Einheitsvektor im Winkel zur x-Koordinatenachse. 
        /// </summary>
        /// <param name="winkel">Winkel, mit dem der Vektor zur x-Koordinatenachse gebildet werden soll.</param>
        /// <param name="winkelInRad">Winkelmaß für <paramref name="winkel"/> in [rad]; false -> Winkelmaß f. <paramref name="winkel"/> in [°].</param>
        /// <param name="dezimal">Rundungsstellen für X und Y, bevor der Konstruktor resultiert</param>
        internal Vektor(double winkel, bool winkelInRad, byte dezimal) : this(winkel, winkelInRad)
        {
            X = Math.Round(X, dezimal);
            Y = Math.Round(Y, dezimal);
        }

        /// <summary>
        /// Erstellt einen Vektor, der im Winkel zur x-Koordinatenachse gebildet wird, und dabei eine bestimmte Länge hat.
        /// </summary>
        /// <param name="winkel">Winkel, mit dem der Vektor zur x-Koordinatenachse gebildet werden soll.</param>
        /// <param name="winkelInRad">Winkelmaß für <paramref name="winkel"/> in [rad]; false -> Winkelmaß f. <paramref name="winkel"/> in [°].</param>
        /// <param name="laenge">Absoluter Wert der Vektorenlänge.</param>
        public Vektor(double winkel, bool winkelInRad, double laenge) : this(winkel, winkelInRad)
        {
            X *= laenge;
            Y *= laenge;
        }
        #endregion

        #region Syntaktischer Zucker
        /// <returns>Erstellte Instanz</returns>
        public static Vektor New(double x, double y) => new(x, y);

        /// <inheritdoc cref="IKoord.XKoord"/>
        public double XKoord() => X;

        /// <inheritdoc cref="IKoord.YKoord"/>
        public double YKoord() => Y;

        /// <returns>Vektor zum Skalieren mit gleichem Faktor in X und Y <seealso cref="Skaliert(double, double)"/></returns>
        public static Vektor Skaliervektor(double faktor) => new (faktor, faktor);

        /// <returns>Einheitsvektor in x-Richtung</returns>
        public static Vektor CartesianX() => new(1, 0);

        /// <returns>Einheitsvektor in y-Richtung</returns>
        public static Vektor CartesianY() => new(0, 1);

        /// <returns>Erstellt einen NaN-Vektor (X = Y = NaN).</returns>
        internal static Vektor NaN() => new(double.NaN, double.NaN);
        #endregion

        /// <returns>Resultante von <paramref name="v1"/> und <paramref name="v2"/>.</returns>
        public static Vektor operator +(in Vektor v1, in Vektor v2) => new(v1.X + v2.X, v1.Y + v2.Y);

        /// <summary>
        /// Zieht den Vektor <paramref name="v2"/> mit beiden Koordinaten von dem Vektor <paramref name="v1"/> ab.
        /// </summary>
        /// <param name="v1">Minuend</param>
        /// <param name="v2">Subtrahend</param>
        /// <returns>Korrespondierende Vektordifferenz.</returns>
        public static Vektor operator -(in Vektor v1, in Vektor v2) => new(v1.X - v2.X, v1.Y - v2.Y);

        /// <returns>Dot- bzw. Skalarprodukt von <paramref name="v1"/>, <paramref name="v2"/>, d.h.: Komponenten miteinander multiplizieren und die Produkte addieren</returns>
        public static double operator *(in Vektor v1, in Vektor v2) => (v1.X * v2.X) + (v1.Y * v2.Y);

        /// <summary>
        /// Multipliziert beide Komponenten des Vektors <paramref name="v"/> mit dem <paramref name="faktor"/>.
        /// </summary>
        /// <param name="v">Zu multiplizierender Vektor</param>
        /// <param name="faktor">Betrag des Skalars</param>
        /// <returns>Korrespondierendes Vektorprodukt</returns>
        public static Vektor operator *(in Vektor v, double faktor) => new(v.X * faktor, v.Y * faktor);

        /// <inheritdoc cref="operator *(in Vektor, double)"/>
        public static Vektor operator *(double faktor, in Vektor v) => new(v.X * faktor, v.Y * faktor);

        /// <param name="faktorX">Skalar für die X-Koordinate</param>
        /// <param name="faktorY">Skalar für die Y-Koordinate</param>
        /// <inheritdoc cref="operator *(in Vektor, double)"/>
        public Vektor Skaliert(double faktorX, double faktorY) => new (X * faktorX, Y * faktorY);

        /// <returns>true, wenn jede Komponente in einem <see cref="Vektor"/> dem einer anderen entspricht.</returns>
        public static bool operator ==(in Vektor v1, in Vektor v2) => (v1.X == v2.X) && (v1.Y == v2.Y);

        /// <returns>False, wenn jede Komponente in einem <see cref="Vektor"/> dem einer anderen entspricht.</returns>
        public static bool operator !=(in Vektor v1, in Vektor v2) => (v1.X != v2.X) || (v1.Y != v2.Y);
        
        /// <summary>
        /// Festlegung gerundeter Gleichheit.
        /// </summary>
        /// <param name="v2"/>
        /// <param name="nkommastellen">Kaufmännisch gerundet, bis zu wievielen Stellen nach dem Komma wird Gleichheit festgelegt</param>
        /// <returns>True, wenn jede Komponente in einem <see cref="Vektor"/> dem einer anderen entspricht. Anderenfalls false.</returns>
        public bool Equals_(in Vektor v2, HexadezNumSys nkommastellen)
        {
            // The four components are rounded together in one 256-bit vector, so the lower half
            // holds this vector and the upper half holds v2; equality is then a lane-wise
            // comparison of the two rounded pairs.
            Vector256<double> hiSetNY = SIMD.Gerundet(Vector256.Create(X, Y, v2.X, v2.Y), (byte)nkommastellen, true);
            // Both components must match after rounding; a NaN in either vector makes the
            // comparison false.
            return hiSetNY.GetLower() == hiSetNY.GetUpper();
        }

        /// <returns>
        /// True, wenn jeder Komponentenbetrag der Differenzvektoren kleiner oder gleich <paramref name="precision"/> ist.<br/>
        /// Anderenfalls false.
        /// </returns>
        public bool Equals(in Vektor v2, Genauigkeitsdaten precision) => 
            Math.Abs(X - v2.X) <= precision && Math.Abs(Y - v2.Y) <= precision;

        /// <param name="absToleranz"><inheritdoc cref="Equals(in Vektor, Genauigkeitsdaten)"/></param>
        /// <inheritdoc cref="Equals(in Vektor, Genauigkeitsdaten)"/>
        public bool Equals(in Vektor v2, double absToleranz) =>
            X.EqualsApprox(v2.X, absToleranz) && Y.EqualsApprox(v2.Y, absToleranz);


        /* Hashcodes gelten nur innerhalb eines AppDomain-(.NET Framework)/Prozesslaufzeit-(.NET)beanspruchungsumfangs. */
        /// <inheritdoc cref="object.Equals(object?)"/>
        public override bool Equals([NotNullWhen(true)] object? obj) => obj is Vektor vec && Equals(vec);
        
        /// <inheritdoc cref="object.GetHashCode"/>
        public override int GetHashCode() => HashCode.Combine(X, Y);

        /// <inheritdoc cref="IComparable{Vektor}.CompareTo(Vektor)"/>
        public int CompareTo(Vektor v) => Comparer<double>.Default.Compare(Betrag(), v.Betrag());

        /// <summary>
        /// Vergleich nicht auf spezifische Vektorrichtung; auch auf umgekehrte Richtung.
        /// </summary>
        /// <returns>True, wenn beide Vektoren entweder die selbe oder einander umgekehrte Richtung haben.</returns>
        public bool EqualsAnyRouteOf(in Vektor v, double absToleranz) => 
            Equals(in v, absToleranz) || Equals(v.Umgekehrt(), absToleranz);

        /// <summary>
        /// <i>Vektoraddition</i>
        /// </summary>
        /// <param name="vectors">Erforderlich: Wenigstens ein Element</param>
        /// <returns>Resultierender von <paramref name="vectors"/>, X und Y jeweils kumulativ</returns>
        public static Vektor ResultanteVon(params ReadOnlySpan<Vektor> vectors) => 
            new(vectors.SumBy(IKoord<Vektor>.XKoordSelektor),
                vectors.SumBy(IKoord<Vektor>.YKoordSelektor));

        /// <returns>Einheitsvektor mit gleicher Richtung wie dieser Vektor.</returns>
        public Vektor Normiert() => Normiert(out _);

        /// <summary>
        /// <inheritdoc cref="Normiert()"/>
        /// </summary>
        /// <param name="v0"/>
        /// <param name="v1"/>
        public static (Vektor Naechsten0Normiert, Vektor Naechsten1Normiert) Normieren(in Vektor v0, in Vektor v1)
        {
            // Both lengths are computed with a single 128-bit square root; lane 0 belongs to v0
            // and lane 1 to v1, so the order of the arguments must match the indices used below.
            var betraege = Betraege(v0, v1);
            // A zero-length input divides by zero here and yields NaN components (0/0), so callers
            // must not pass a zero vector.
            return (SIMD.ToVektor(v0.ToVector128() / betraege[0]),
                SIMD.ToVektor(v1.ToVector128() / betraege[1]));
        }

        /// <returns>Vektor mit den einzelnen Beträgen von je <paramref name="v0"/> und <paramref name="v1"/> als Elemente (i.d.R. insg. abs. tms. schneller)</returns>
        public static Vector128<double> Betraege(in Vektor v0, in Vektor v1) 
            => Vector128.Sqrt(Vector128.Create(v0.Betragsquadrat(), v1.Betragsquadrat()));
        /// <returns> X² + Y² </returns>
        public double Betragsquadrat() => (X * X) + (Y * Y);

        #region Beträge

        /// <returns>√(X²+Y²) </returns>
        public double Betrag() => Math.Sqrt((X * X) + (Y * Y));

        internal double Laenge() => Betrag();

        /// <returns>X²+Y²</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal double Laengenquadrat() => (X * X) + (Y * Y);

        /// <summary>
        /// Erhöht oder reduziert den Betrag des Vektors.
        /// </summary>
        /// <param name="deltaBetrag">Zu addierender oder subtrahierender Betrag</param>
        /// <param name="neuerBetrag">Betrag der resultierenden Instanz</param>
        /// <param name="defaultreturnBetragsbesitzer">Falls der Betrag nicht definiert werden kann, bestimmt, an welcher Koordinatenachse der gesamte <paramref name="neuerBetrag"/> zugewiesen wird (soll injiziert werden)</param>
        /// <returns>
        /// Vektor mit gleicher Richtung wie zum Startzeitpunkt,<br/>
        /// in dem jewelige Komponente mit deltaBetrag skaliert wurden,<br/>
        /// so dass der Vektor um deltaBetrag vergrößert bzw. verkleinert wurde.
        /// </returns>
        public Vektor BetragInkrementiert(double deltaBetrag, out double neuerBetrag, Ebenenachse defaultreturnBetragsbesitzer = Ebenenachse.X)
        {
            // The length is read once and reused both for the new length and as the divisor for
            // the scale factor.
            double betrag = Betrag();
            // A negative deltaBetrag larger than the current length makes neuerBetrag negative,
            // and the result then points the opposite way.
            neuerBetrag = betrag + deltaBetrag;
            // A zero vector has no direction to scale along, so the whole new length is placed on
            // the chosen axis; for example, with delta 3 the result is (3, 0), or (0, 3) for the Y
            // axis.
            if (betrag == 0)
                return (defaultreturnBetragsbesitzer == Ebenenachse.Y) ? 
                    new(0, neuerBetrag) : 
                    new(neuerBetrag, 0d);
            // Scaling both components by the same factor keeps the direction; for example, (3, 4)
            // with length 5 and delta 5 gives the factor 10/5 = 2, so the result is (6, 8).
            double faktorLoesung = neuerBetrag / betrag;
            return new(X * faktorLoesung, Y * faktorLoesung);
        }
        #endregion

        #region Winkeleigenschaften

        /// <summary>
        /// Richtungswinkel der Geraden dieses Vektors zur x-Koordinatenachse, unabhängig vom Richtungssinn.
        /// </summary>
        /// <returns>Winkel in [rad] im Bereich [0; Pi), gerundet auf <paramref name="dezimal"/> Nachkommastellen.</returns>
        public double ParallelitaetIndex(byte dezimal) => Math.Round(Winkel.Atan2_QuadrantI_IIexklEnde(Y, X), dezimal);

        /// <inheritdoc cref="OrientierungRad(byte)"/>
        internal double OrientierungRad() => Math.Atan2(Y, X);

        /// <summary>
        /// Orientierung des Vektors in Bezug auf die Einheitsgerade in x-Richtung, gegen den Uhrzeigersinn positiv.<br/>
        /// </summary>
        /// <param name="dezimal">4-6 sind hinreichend und wenn Resultate Vorausgesetztenlogik enthalten, sollte mindestens 7 sein.</param>
        /// <returns>
        /// -3.1415... | (-1.5707...) | (0) | +1.5707... bis +3.1415...
        /// </returns>
        internal double OrientierungRad(byte dezimal) => Math.Round(OrientierungRad(), dezimal);

        /// <returns>
        /// Inklination this-Vektors zur x-Bezugssystemachse.<br/>
        /// Gibt an, wie stark der this-Vektor von der Richtung der x-Koordinatenachse abweicht.
        /// </returns>
        public double InklinationRad() => Winkel<double>.RadOrientierungZuInklination(OrientierungRad());

        /// <returns>Vorzeichenbehafteter spitzer Winkel von this zur x-Achse, [-Pi/2, +Pi/2].</returns>
        internal double SignedAcuteInclinationRad() => 
            this.X != 0d ? 
            Math.Atan(Y / X) : 
            Math.Sign(Y) * (Math.PI / 2);

        /// <inheritdoc cref="SignedAcuteInclinationRad()"/>
        internal double SignedAcuteInclinationRad(byte dezimal) => Math.Round(SignedAcuteInclinationRad(), dezimal);

        /// <returns>
        /// Eingeschlossener ungerichteter Winkel in [rad].<br/>
        /// 0 bis Pi.
        /// </returns>
        internal double WinkelMit(in Vektor v2) => Math.Acos(Math.Clamp((this * v2) / Math.Sqrt(Betragsquadrat() * v2.Betragsquadrat()), -1d, 1d));
        #endregion

        #region Allgemeine Kommentare
        // #15

        /// <remarks>
        /// Die Richtung dieses Vektors wird als 0°-Richtung festgelegt.
        /// Der übergebene Vektor hat die Richtung als zu definierende Winkelrichtung.
        /// </remarks>
        /// <param name="end">Vektor, der die Richtung als zu definierenden Winkel bestimmt.</param>
        /// <returns>Vorzeichenbehafteter Winkel in [rad] im Bereich (-Pi; Pi] von dieser Richtung zum Vektor <paramref name="end"/>, gegen den Uhrzeigersinn positiv.</returns>
        [NichtGetestet("Siehe Allgemeine Kommentare #15")]
        internal double Vorzeichenbehafteter0BisPiWinkelZu(in Vektor end) => Math.Atan2(Determinante(this, end), this * end);

        /// <returns><paramref name="end"/>-Vektor im UZS-Winkel im Bezugskoordinatensystem dieses Vektors.</returns>
        internal double UZS_RadWinkelZu(in Vektor end) => 
            Vorzeichenbehafteter0BisPiWinkelZu(end).Identity(out double winkel) <= 0 ? 
                winkel : (winkel - 2 * Math.PI);
        #endregion

        /// <returns>True, wenn X oder Y NaN ist.</returns>
        public bool HasNaN() => double.IsNaN(X) || double.IsNaN(Y);

        /// <summary>
        /// <inheritdoc cref="Zahlen_.Gerundet(double, byte)"/>
        /// </summary>
        /// <returns>Ob <i>gekürzter</i> <inheritdoc cref="Betrag()"/> == 1</returns>
        public bool IsEinheitsVektor(byte dezimal = 15) => Zahlen_.Gerundet(Betrag(), dezimal) == 1d;

        /// <returns>Einheitsvektor mit <b><u>gleicher Orientierung</u>.</b></returns>
        public Einheitsvektor ToDirection() 
        {
            // A zero vector divides by zero here, so the components become NaN.
            double betrag = Betrag();
            // The components are narrowed to float, so precision is lost compared with the double
            // components.
            return new((float)(X / betrag), (float)(Y / betrag), true);
        }

        /// <summary>
        /// Erstellt eine Quaternion mit dem this-Vektor als Drehachse.
        /// </summary>
        /// <param name="drehWinkel">Winkel der Drehung um den this-Vektor als Achse</param>
        /// <param name="winkelInRad">false, wenn <paramref name="drehWinkel"/> mit Gradmaß bestimmt ist; true, wenn <paramref name="drehWinkel"/> mit Bogenmaß bestimmt ist.</param>
        /// <returns>Quaternion, die um den this-Vektor dreht</returns>
        public Quaternion ToQuaternion(double drehWinkel, bool winkelInRad)
        {
            Vektor3D vec = ToVektor3D();
            return new(vec, winkelInRad, drehWinkel);
        }

        #region Rotation und Spiegelung

        /// <summary>
        /// <inheritdoc cref="Umgekehrt()"/>
        /// </summary>
        internal Vektor Negiert() => Umgekehrt();
        /// <returns>X und Y <i>multipliziert</i> mit -1</returns>
        public Vektor Umgekehrt() => new(-X, -Y);

        /// <summary>
        /// Zur Vermeidung falscher Radiangradmaße bei Berechnungen:  <br/>
        /// Dreht einen <see cref="Vektor"/> um einen Winkel In Grad.
        /// </summary>
        public Vektor GedrehtUm(QuadrantenwinkelGrad winkel)
        {
            // The angle is cast to int before it reaches the degree-based cosine and sine, so only
            // whole quadrant angles are used.
            double rCos = Winkel.CosineGrad((int)winkel), rSin = Winkel.SineGrad((int)winkel);
            // Standard counter-clockwise rotation matrix: for example, (1, 0) rotated by 90° gives
            // (0, 1).
            return new(rCos * X - rSin * Y, rSin * X + rCos * Y);
        }

        /// <summary>
        /// Dreht einen Vektor <u>gegen den Uhrzeigersinn</u> um einen definierten Winkel
        /// </summary>
        /// <param name="winkel"/>
        /// <returns>this gedreht gegen den UZS um den injizierten <paramref name="winkel"/>.</returns>
        /// <remarks>Vermeidung falscher Rechnungsfehler.</remarks>
        public Vektor GedrehtUm(Winkel<double> winkel)
        {
            (double rSin, double rCos) = Math.SinCos(winkel.Rad());
            // The same rotation matrix with radian input; for example, (1, 0) rotated by π/2 gives
            // approximately (0, 1), with rounding error in the cosine term.
            return new(rCos * X - rSin * Y, rSin * X + rCos * Y);
        }

        /// <summary>
        /// Aus der zweidimensionalen Ausgangsebene.
        /// </summary>
        /// <param name="winkel">Winkel, um den der Vektor gedreht werden soll.</param>
        /// <param name="perpendikularDrehachseImUZS">Drehachse ist der im UZS (true) bzw. gegen den UZS (false) senkrecht zu this stehende Vektor.</param>
        public Vektor3D GedrehtHerausDerEbene(Winkel<double> winkel, bool perpendikularDrehachseImUZS = false)
        {
            Vektor3D vec = ToVektor3D();
            // The axis is the in-plane perpendicular, so the vector is tipped out of the XY plane.
            // The degree/radian flag is inverted because ToQuaternion expects true for radians.
            Quaternion quatForRotation = Perpendikular(perpendikularDrehachseImUZS).ToQuaternion(winkel.Wert, !winkel.InGrad);
            return vec.GedrehtUm(quatForRotation);
        }

        /// <summary>
        /// <inheritdoc cref="GespiegeltRad(double)"/>
        /// </summary>
        /// <param name="degrees">[°] Winkel der Spiegelung.</param>
        /// <returns><inheritdoc cref="GespiegeltRad(double)"/></returns>
        public Vektor GespiegeltGrad(double degrees) => 
            GespiegeltRad(Winkel.GradInRad(degrees));

        /// <returns>Spiegelt den Vektor an einem definierten Winkel in Rad.</returns>
        public Vektor GespiegeltRad(double radians)
        {
            (double rSin, double rCos) = Math.SinCos(radians);
            // Reflection matrix with cos and sin of the given angle; for example, at angle 0 (1,
            // 1) becomes (1, -1), a mirror across the x axis. Whether the argument is the doubled
            // line angle cannot be told from this code alone.
            return new(rCos * X + rSin * Y, rSin * X - rCos * Y);
        }

        /// <summary>
        /// Spiegelt den this-Vektor an der Ebene und übergibt als Ergebnis den resultierenden Vektor.
        /// </summary>
        /// <param name="ursprungsebene">Ebene, die als Spiegelachse fungieren soll.</param>
        public Vektor GespiegeltAn(in Ebene ursprungsebene) => ToVektor3D().GespiegeltAn(in ursprungsebene).VektorXY();
        #endregion

        #region Geometrie

        /// <returns>
        /// Anfangspunkt, wenn der Vektor in <paramref name="ende"/> endet.
        /// </returns>
        public Punkt Anfang(in Punkt ende) => new (ende.X - X, ende.Y - Y);

        /// <returns>Endpunkt, wenn der Vektor in <paramref name="anfang"/> angesetzt wird.</returns>
        public Punkt Ende(in Punkt anfang) => new (X + anfang.X, Y + anfang.Y);

        /// <summary>
        /// Zur internen Verwendung :<br/>
        /// Erstellt die Vektorgleichung durch <paramref name="ort"/> in Richtung dieses Vektors.
        /// </summary>
        /// <param name="ort">Position</param>
        internal Vektorgleichung Layout(in Punkt ort) => new (ort, in this);

        /// <summary>
        /// Stellt die Bewegungsrichtung des Vektors entlang einer Koordinatenachse dar.
        /// </summary>
        /// <param name="haupAchseHoriz">true: x-Koordinate; false: y-Koordinate</param>
        /// <returns>Auf | Ab | Konstante</returns>
        internal Koordinatenbewegung Richtung(bool haupAchseHoriz)
        {
            if (haupAchseHoriz)
            {
                // CompareTo treats NaN as unequal to 0, so a NaN X passes this test; because NaN >
                // 0 is false, it is then reported as Ab.
                if (!X.CompareTo(0d).Equals(0))
                    return X > 0 ? Koordinatenbewegung.Auf : Koordinatenbewegung.Ab;
                return Koordinatenbewegung.Konstante;
            }
            else
            {
                // The same rule as for X applies to Y, so a NaN Y is also reported as Ab.
                if (!Y.CompareTo(0d).Equals(0))
                    return Y > 0 ? Koordinatenbewegung.Auf : Koordinatenbewegung.Ab;
                return Koordinatenbewegung.Konstante;
            }
        }
        #endregion

        #region Vektorrechnungsabgewandte Geometrie
        /// <returns>
        /// Betrag von <see cref="Parallelitaetsabweichungsmasz"/>: 0 bei parallelen bzw. antiparallelen, 1 bei senkrechten Vektoren.
        /// </returns>
        public static Intervall01stelle<double> Parallelitaetsabweichungsgrad(in Vektor v, in Vektor v_, bool beideBereitsNormiert = false) => 
            new (Math.Abs(Parallelitaetsabweichungsmasz(v, v_, beideBereitsNormiert).Wert));

        /// <remarks>Kreuzprodukt der Einheitsvektoren von <paramref name="von"/> und <paramref name="zu"/>, d.h. vorzeichenbehafteter Sinus des eingeschlossenen Winkels.</remarks>
        internal static VorzeichensintervallStelle<double> Parallelitaetsabweichungsmasz(
            in Vektor von, in Vektor zu, bool beideBereitsNormiert = false)
        {
            // Without normalisation the cross product would scale with both lengths and could not
            // be read as the sine of the angle.
            Vektor u = von;
            Vektor v = zu;
            if (!beideBereitsNormiert)
                (u, v) = Normieren(von, zu);
            // For unit vectors the determinant equals the signed sine, so the value lies in [-1,
            // 1]: +1 when zu is 90° counter-clockwise from von.
            return new VorzeichensintervallStelle<double>(ProxyKreuzprodukt(u, v));
        }

        /// <returns>
        /// Normierter cos-Wert (Verhältnis zwischen zwei Einheitsvektoren (Seiten)).<br/>
        /// Eigenschaft: dot-Produkt von Start- und Zielvektor / Länge Startvektor * Länge Zielvektor -> Winkel zwischen den Vektoren.
        /// </returns>
        internal double CosinuswinkelMit(in Vektor v2) => (this * v2) / SIMD.Produkt(Betraege(this, v2));

        /// <summary>
        /// Taking the absolute value removes the difference between parallel and antiparallel, so 0
        /// means perpendicular and 1 means collinear either way.
        /// </summary>
        internal double AbsCosinuswinkelMit(in Vektor v2) => Math.Abs(CosinuswinkelMit(in v2));

        /// <summary>
        /// Prüft, ob zwei Vektoren dieselbe Richtung haben.
        /// </summary>
        /// <param name="v2">zu vergleichender Anderer</param>
        /// <param name="gleichheitstoleranz">Komponentenweise Gleichheitstoleranz der beiden Einheitsvektoren</param>
        /// <returns>True, wenn die Vektoren gleichgerichtet sind.<br/>
        /// Anderenfalls false.</returns>
        public bool IsInGleicherRichtungWie(in Vektor v2, double gleichheitstoleranz = VernuenftigeGleichheitstoleranzEV) =>
            Normieren(this, v2) is (Vektor selbstNormiert, Vektor parameterNormiert)
            && selbstNormiert.Equals(parameterNormiert, gleichheitstoleranz);

        /// <summary>
        /// Prüft, ob zwei Vektoren parallele Geraden (mögliche Gleichheit oder auf entgegengesetzten Richtungen liegend) repräsentieren.
        /// </summary>
        /// <param name="v2">zu vergleichender Anderer</param>
        /// <param name="gleichheitstoleranzEV"><inheritdoc cref="IsInGleicherRichtungWie(in Vektor, double)"/></param>
        /// <returns>
        /// (gleichgerichtet parallel, antiparallel); beide false, wenn nicht parallel.
        /// </returns>
        public (bool IsParallelEbeneArgument, bool IsParallelEbeneInvertiert) IsParallelTo_(in Vektor v2, [Optional, DefaultParameterValue(VernuenftigeGleichheitstoleranzEV)] RechtsoffenIntervall01stelle<double> gleichheitstoleranzEV)
        {
            (Vektor temp1, Vektor temp2) = Normieren(this, v2);
            // The vectors are first compared as unit vectors, so only direction matters and length
            // is ignored.
            bool equalsTo2 = temp1.Equals(temp2, gleichheitstoleranzEV.Wert);
            if (equalsTo2)
                return (equalsTo2, false);

            // Only when the same-direction test fails is the reversed direction tried, so a match
            // is never reported as both parallel and antiparallel.
            temp2 = temp2.Umgekehrt();
            equalsTo2 = temp1.Equals(temp2, gleichheitstoleranzEV.Wert);
            if (equalsTo2)
                return (equalsTo2, true);

            // default gives (false, false), meaning not parallel; a zero-length input normalises
            // to NaN and also ends up here.
            return default;
        }

        /// <summary>
        /// Prüft, ob das Skalarprodukt mit <paramref name="v"/> betragsmäßig innerhalb von <paramref name="nullerweiterung"/> bei 0 liegt.
        /// </summary>
        internal bool IsPerpendikularZum(in Vektor v, RechtsoffenIntervall01stelle<double> nullerweiterung, out double dotprodukt) => 
            Zahlen_.EqualsApprox((this * v).Identity(out dotprodukt).Abs(), nullerweiterung);

        /// <summary>
        /// Prüft, ob es sich bei this-Vektor um einen QuadrantenradialzeigerVektor handelt.
        /// </summary>
        /// <inheritdoc cref="AlsQuadrantenradialzeiger(TasksguenstigeToleranz{Nullbereichsobergrenze{Vorzeichensoffenintervallstelle{double}}}, bool)"/>
        /// <returns>True, wenn der this-Vektor als Radiusvektor in einem zweidimensionalen Kreis mit den Richtungswinkeln 0°, 90°, 180°, 270° auftreten kann.</returns>
        public bool IsQuadrantenradialzeiger(TasksguenstigeToleranz<Nullbereichsobergrenze<Vorzeichensoffenintervallstelle<double>>> toleranz = default, bool bereitsNormiert = false) => AlsQuadrantenradialzeiger(toleranz, bereitsNormiert).HasValue;
        /// <summary>
        /// Prüft, ob es sich bei this-Vektor um einen QuadrantenradialzeigerVektor handelt.
        /// </summary>
        /// <param name="toleranz">Gleichheitstoleranz Y-Wert zu 1 und (-1)</param>
        /// <param name="bereitsNormiert">weniger Tasks-Overhead, wenn auf solche direkt zugegriffen und auch als true deklariert wird</param>
        /// <returns>Wenn der this-Vektor als Radiusvektor in einem zweidimensionalen Kreis mit den Richtungswinkeln 0°, 90°, 180°, 270° (Kardinalrichtungen) auftreten
        ///  kann, deren Hauptrichtung, anderenfalls None.</returns>
        public Microsoft.CodeAnalysis.Optional<Hauptrichtung> AlsQuadrantenradialzeiger(
            TasksguenstigeToleranz<Nullbereichsobergrenze<Vorzeichensoffenintervallstelle<double>>> toleranz = default, bool bereitsNormiert = false)
        {

            // Normalising is skipped when the caller states the vector is already a unit vector; a
            // non-unit vector passed that way will not match the unit axes.
            Vektor normierterFall = bereitsNormiert ? this : Normiert();
            // The absolute values fold all four cardinal directions onto the positive axes, so (0,
            // -1) matches CartesianY and is reported as ETA.
            Vector128<double> c0 = SIMD.Abs(normierterFall.ToVector128()), c1X = Vektor.CartesianX().ToVector128(), c1Y = Vektor.CartesianY().ToVector128();
            double kernwert = Genauigkeitssteuerung_.Kernwert(toleranz);
            // The X axis is tested first, so if the tolerance is so wide that both axes match, XSI
            // wins.
            return SIMD.EqualsApprox(c0, c1X, kernwert) 
                ? Hauptrichtung.XSI 
                : SIMD.EqualsApprox(c0, c1Y, kernwert) ? Hauptrichtung.ETA : new Microsoft.CodeAnalysis.Optional<Hauptrichtung>();
        }
        #endregion

        #region Projektionen
        /// <summary>
        /// Projektion der Subjektvektorlänge auf die Zielrichtung.
        /// </summary>
        /// 
        /// <param name="subjektvektor">Zu projizierender Vektor</param>
        /// <param name="zielvektor">Richtungswinkel, auf den projiziert wird</param>
        [Obsolete(nameof(NichtGetestetAttribute))]
        internal static double Projektionslaenge((double x, double y) subjektvektor, Winkel<double> zielvektor)
        {
            (double rSin, double rCos) = Math.SinCos(zielvektor.Rad());
            // Dot product with the unit vector at the target angle, i.e. the signed length of the
            // projection; for example, (3, 4) projected at 0 rad gives 3.
            return (subjektvektor.x * rCos) + (subjektvektor.y * rSin);
        }

        /// <summary>
        /// Ermittelt die Projektionslänge des Vektors auf Vektor <paramref name="ziel"/>.
        /// </summary>
        /// <param name="ziel"/>
        /// <returns>Projektionslänge; NaN, wenn <paramref name="ziel"/> keinen Betrag hat.</returns>
        internal AngabewertOrNaN<double> ProjektionslaengeAuf(in Vektor ziel, out double skalarparameterDerGleichung)
        {
            (double zaehler, double nenner, AngabewertOrNaN<double> winkel) projektionsdata = ProjektionsdatenAuf(in ziel);
            // The out value is the parameter dot/|ziel|², not the length: for (3, 4) on (2, 0) the
            // parameter is 6/4 = 1.5 and the length is 3.
            skalarparameterDerGleichung = projektionsdata.winkel.Wert;
            // A zero-length target gives a zero denominator, which produces NaN (or an infinity
            // when the dot product is nonzero).
            return new AngabewertOrNaN<double>(projektionsdata.zaehler / Math.Sqrt(projektionsdata.nenner));
        }

        /// <returns>Zähler (Skalarprodukt), Basis (Längenquadrat von <paramref name="ziel"/>) und Skalarparameter Zähler/Basis der Projektion von this auf <paramref name="ziel"/>.</returns>
        internal (double, double, AngabewertOrNaN<double>) ProjektionsdatenAuf(in Vektor ziel)
        {
            // The squared length is used so that the parameter needs no square root; only the
            // projection length takes one.
            double basis = ziel.Laengenquadrat(),
                zaehler = DotProdukt(ziel, this);

            // The division is not guarded, so a zero target produces a NaN or infinite parameter.
            return (zaehler, basis, new(zaehler / basis));
        }

        internal (Vektor Projektion, WertvorzeichenAngabe<double> NurInZaehlerOrdina) ProjektionAuf(in Linie linie)
        {
            // The line is reduced to its direction vector, so the line's position does not affect
            // the projection.
            Vektor linienGleichung = linie.ToVektor();
            return ProjektionAuf(in linienGleichung);
        }
        #endregion
        /// <returns>Determinante der aus <paramref name="matrixZeile0"/> und <paramref name="matrixZeile1"/> gebildeten Matrix.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static double ProxyKreuzprodukt(in Vektor matrixZeile0, in Vektor matrixZeile1) => 
            Determinante(matrixZeile0, matrixZeile1);

        /// <returns>Determinante der aus <paramref name="matrixZeile0"/> und <paramref name="matrixZeile1"/> gebildeten Matrix.</returns>
        public static double Determinante(in Vektor matrixZeile0, in Vektor matrixZeile1) =>
            (matrixZeile0.X * matrixZeile1.Y) - (matrixZeile0.Y * matrixZeile1.X);

        /// <returns>Der jeweilige <inheritdoc cref="Perpendikular(Winkel{double}, bool)"/></returns>
        public Vektor Perpendikular(bool perpendikularImUZS = false)
        {
            // The default is the counter-clockwise perpendicular (-Y, X); for example, (1, 0)
            // becomes (0, 1), and with true it becomes (0, -1).
            if (!perpendikularImUZS)
                return new Vektor(-Y, X);
            return new Vektor(Y, -X);
        }
        /// <summary>
        /// Ermittelt den Einheitsvektor, der senkrecht zur Richtung <paramref name="vektor"/> steht.
        /// </summary>
        /// <param name="vektor">Richtungswinkel</param>
        /// <param name="perpendikularImUZS">Links (false) oder rechts (true) von dieser Zeigerrichtung zu erhaltendem Perpendikularvektor</param>
        /// <returns>Senkrechter Einheitsvektor</returns>
        [Obsolete(nameof(NichtGetestetAttribute))]
        internal static Vektor Perpendikular(Winkel<double> vektor, bool perpendikularImUZS = false) 
        {
            (double rSin, double rCos) = Math.SinCos(vektor.Rad());
            (double x, double y) vecResult;

            // This is the same left/right convention as the instance overload, but applied to the
            // unit vector at the given angle, so the result always has length 1.
            if (perpendikularImUZS)
                vecResult = (rSin, -rCos);
            else
                vecResult = (-rSin, rCos);

            return new Vektor(vecResult.x, vecResult.y);
        }

        /// <returns>X und Y als <see cref="Vector128{T}"/>.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public Vector128<double> ToVector128() => Vector128.Create(X, Y);

        #region SIMD

        /// <returns>Punkt mit den Koordinaten X und Y</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal Punkt AlsOrt() => new (X, Y);

        /// <summary>
        /// Converts the X and Y components of this <see cref="Vektor"/> into a representative <see cref="Vektor3D"/>.
        /// </summary>
        /// <param name="z"><see cref="double.NaN"/> permitted.</param>
        public Vektor3D ToVektor3D(double z = 0) => new(X, Y, z);

        /// <summary>
        /// Sucht den ersten Knoten des <paramref name="polygon"/>, in dem eine Gerade in Richtung dieses Vektors<br/>
        /// das Polygon nur berührt (Tangente).
        /// </summary>
        /// <returns>Index des Knotens und Tangente; ungültiger Index und default, wenn kein solcher Knoten existiert.</returns>
        public (Index polyMove_iStopKante, Linie tangent) TangentialknotenAm(Polygon polygon)
        {
            // The buffer is sized by the number of vertices because a closed polygon has as many
            // edges as vertices; it lies on the heap, so a large polygon cannot exhaust the stack.
            Span<Linie> sidelines = new Linie[polygon.Knoten.Length];
            polygon.Kanten(ref sidelines);
            Rechteck bbox = polygon.Rahmen();
            double toleranz = BamGlo.Einstell.LaengenmaszGenakt.AbsToleranz;
            // Intersection points within the length tolerance are treated as one point, so a
            // vertex shared by two edges is not counted twice.
            CircaGleichheit<Punkt_Index, double> pIndexIsAlsoCircaEqual = CircaGleichheit<Punkt, double>.Punktrechner_(toleranz);
            // The bounding-box diagonal is the longest distance inside the polygon's frame, so a
            // line reaching that far in both directions from a vertex crosses the whole polygon.
            double maxLin = polygon.Rahmen().Diagonallaenge();
            // The reversed vector lets the test line extend from the vertex in both directions.
            Vektor opposite = this.Umgekehrt();
            for (int i = 0; i < polygon.Knoten.Length; i++)
            {
                // The vertex is read by reference, so no copy is made and it is never written.
                ref Punkt rotatingAroundAnchor = ref polygon.Knoten[i];
                Linie tangentGraph = new
                    (
                        rotatingAroundAnchor.NaechsterInEinheitsrichtung(this, maxLin),
                        rotatingAroundAnchor.NaechsterInEinheitsrichtung(opposite, maxLin),
                        -1
                    );

                // The line is accepted only when it has no crossing at all, or when its single
                // crossing is the anchor vertex itself.
                bool gilt = false;
                // All points where the line meets the polygon edges are collected, each with the
                // index of its edge.
                List<Punkt_Index> schnittPt_iKantenDabei = tangentGraph.SchnittkantenAm(in sidelines);
                // Distinct's return value is discarded here, so the list keeps its duplicates and
                // the counts below include them.
                schnittPt_iKantenDabei.Distinct(pIndexIsAlsoCircaEqual);
                if ((schnittPt_iKantenDabei.Count == 0) ||
                    // Manchmal wird der Anker als Knotenpunkt bestimmt.
                    // Die vorhandene Routine bezieht sich auf Schnitt des Ortsvektors mit Dreieckskante.
                    // Zu ändern, würde Anpassungen von anderen überaus erfordern.
                    // Daher vorliegende Ausnahme.
                    (
                        (schnittPt_iKantenDabei.Count == 1) &&
                        schnittPt_iKantenDabei[0].P.Equals(rotatingAroundAnchor, toleranz)
                    )
                )
                    gilt = true;
                else if (schnittPt_iKantenDabei.Count > 1)
                    gilt = IstTangente(tangentGraph, polygon, in bbox, schnittPt_iKantenDabei);
                // The first vertex that qualifies is returned, so the vertex order decides which
                // of several tangent vertices is found.
                if (gilt)
                    return (new Index(i), tangentGraph);
            }
            // When no vertex qualifies, an invalid index and a default line are returned, and
            // callers must check the index.
            return (Index.DefaultUngueltig(), default);
        }
        internal static bool IstTangente(in Linie tangente, Polygon polygon, in Rechteck bBox, List<Punkt_Index> schnittPt_iKantenDabei)
        {
            bool auchKollinear = true;
            bool returned = false;
            // With two or fewer points the collinearity check is skipped, and the method goes
            // straight to the segment test.
            if (schnittPt_iKantenDabei.Count > 2)
            {
                // The first two points define the reference line that the remaining points are
                // tested against.
                Punkt atMaxESeg = schnittPt_iKantenDabei[0].P;
                Punkt atMinESeg = schnittPt_iKantenDabei[0 + 1].P;
                for (int i = 0 + 2; i < schnittPt_iKantenDabei.Count; i++)
                {
                    Punkt_Index ePolyIs3DCoded = schnittPt_iKantenDabei[i];
                    // The collinearity tolerance here is a fixed 0.05 and does not use the
                    // configured length tolerance.
                    if (Punkt.KollinearitaetBesteht(atMaxESeg, atMinESeg, ePolyIs3DCoded.P, 0.05))
                        continue;
                    else
                    {
                        // A single non-collinear point means the line cannot be a tangent, so the
                        // method returns false without the segment test.
                        auchKollinear = false;
                        break;
                    }
                }
            }
            if (auchKollinear)
            {
                // The points are copied onto the stack only when they are all collinear, and the
                // buffer size follows the number of points.
                Span<Punkt> span = stackalloc Punkt[schnittPt_iKantenDabei.Count];
                schnittPt_iKantenDabei.Select(Punkt_Index.PSelektor, ref span);
                // It is a tangent only if none of the line's pieces between the hit points lies
                // inside the polygon, so touching along an edge or at a vertex still counts.
                returned = !tangente.HatSegmentIm(polygon.Knoten, new SpanInstanz<Punkt>(span));
            }
            return returned;
        }
        #endregion
    }
}
