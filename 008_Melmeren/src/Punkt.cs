/*
 * Models an immutable two-dimensional point of doubles, where the struct's own documentation has Y
 * pointing downward. It gathers geometry that starts from one point: component arithmetic, exact
 * and tolerant equality, sort keys, distances and angles, projections and reflections, and tests
 * for lying inside or on rectangles, triangles, circles, trapezoids and polygons. Most containment
 * tests run cheap rejections before the costly step, for example a bounding-box check, then an
 * on-edge pass, then ray casting over the edges. On-line tests compare a segment's length with the
 * sum of the point's distances to its two endpoints. Formatting and parsing join or split the two
 * coordinates around a ", " separator.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Intrinsics;


namespace Melmeren
{
    /// <summary>
    /// Kompatibel zur XML DSV (American English) Notation: [Kommastelle] = '.'
    /// Koordinatensystem: Nicht-kartesisch, Y-Achse ist abwärts gerichtet.
    /// </summary>
    [DebuggerDisplay("{X}, {Y}")]
    public readonly partial struct Punkt : IPunkt, IKoord<Punkt>, IEquatable<Punkt>
    {
        #region 0. Felder und Konstante(n)

        /// <summary>
        /// The coordinates are readonly, so every operation below builds a new Punkt and never
        /// changes this one.
        /// </summary>
        public readonly double X;
        public readonly double Y;

        /// <summary>
        /// Default tolerance for the on-line and on-edge tests below (IsAn_, IstAn, IsAm,
        /// IsAnEinerVon, IsInEinemVonTrapeze). It is compared against length differences in
        /// coordinate units.
        /// </summary>
        [Ermittlung("Default Toleranz analog zu VernuenftigeToleranz")]
        public const double DefaultToleranzFuerPunktAnLinie = 1e-2;

        /// <summary>
        /// Static and not readonly, so an assignment anywhere is seen by every reader.
        /// </summary>
        internal static Intervall01stelle<double> Toleranz_AbstandZurLinie = new(1e-3);

        /// <summary>
        /// Separator that ToString puts between X and Y. ToSpanEN and TryParse default to the same
        /// text through their own parameters.
        /// </summary>
        internal const string KoordinatentrennerDSV = ", ";
        /// <summary>
        /// Suggested size of the char buffer handed to ToSpanEN, as that method's parameter docs
        /// state.
        /// </summary>
        internal const int VernuenftigeMaxZeichenlaengeDSV = 74;
        internal const byte Koordinatenanzahl = 2;
        #endregion



        #region I. (Default-Konstruktoren)

        /// <summary>
        /// Assigns both coordinates through tuple deconstruction with no validation, so NaN and
        /// infinities are stored as given.
        /// </summary>
        public Punkt(double x, double y) => (X, Y) = (x, y);

        #endregion



        #region II. Statische (Konstruktor-) Methoden
        /// <summary>
        /// Stellt ggf. einen Alias für new Punkt(...) in manchen Fällen zur Verfügung.
        /// </summary>
        /// <param name="a">Die erste Eingabe korrespondiert zu X.</param>
        /// <param name="_">Die zweite Eingabe korrespondiert zu Y.</param>
        internal static Punkt EingabeXY(double a, double _) => new(a, _);
        /// <summary>
        /// Stellt ggf. einen Alias für new Punkt(...) in manchen Fällen zur Verfügung.
        /// </summary>
        /// <param name="a">Die erste Eingabe korrespondiert zu Y.</param>
        /// <param name="_">Die zweite Eingabe korrespondiert zu X.</param>
        internal static Punkt EingabeYX(double a, double _) => new(_, a);
        /// <summary>
        /// Marker for a missing point, with both coordinates NaN. Test it with Ungueltig rather
        /// than ==, because NaN never compares equal: DefaultUngueltig == DefaultUngueltig is
        /// false.
        /// </summary>
        public static Punkt DefaultUngueltig => new(double.NaN, double.NaN);
        /// <summary>
        /// True when either coordinate is NaN, so a half-filled point also counts as invalid.
        /// </summary>
        public bool Ungueltig() => double.IsNaN(X) || double.IsNaN(Y);
        /// <summary>
        /// Exact comparison: -0.0 passes, while a tiny value such as 1e-300 does not.
        /// </summary>
        public bool AllesNull() => X == 0 && Y == 0;
        #endregion



        #region III. Instanz-Eigenschaften (Getter-Setter-Properties) & indexer

        public Punkt Point => this;

        public double XKoord() => X;
        public double YKoord() => Y;
        /// <summary>
        /// BinaryNumSys.Eins selects Y. Any other value, including an undefined enum value, falls
        /// through to X.
        /// </summary>
        public double this[BinaryNumSys index] => index switch { BinaryNumSys.Eins => Y, _ => X };
        /// <summary>
        /// Uses the indexer's selection rule: Eins replaces Y, every other value replaces X, and
        /// the remaining coordinate is copied unchanged.
        /// </summary>
        public Punkt MitNeueKoordinate(BinaryNumSys zielindex, double koord) => zielindex switch { BinaryNumSys.Eins => new Punkt(X, koord), _ => new Punkt(koord, Y) };
        #endregion



        #region IV. Methoden

        /// <summary>
        /// Lifts the point into a triple with the given z, which defaults to 0.
        /// </summary>
        internal (double, double, double) Tripel(double z = 0d) => (X, Y, z);

        #region Rechenoperatoren

        /// <summary>
        /// Adds component-wise. The Punkt3D and Vektor3D overloads drop the Z part, so the result
        /// stays two-dimensional.
        /// </summary>
        public static Punkt operator +(in Punkt p1, in Punkt p2) => new(p1.X + p2.X, p1.Y + p2.Y);
        public static Punkt operator +(in Punkt p1, in Punkt3D p2) => new(p1.X + p2.X, p1.Y + p2.Y);
        public static Punkt operator +(in Punkt p, in Vektor v) => new(p.X + v.X, p.Y + v.Y);
        public static Punkt operator +(in Punkt p, in Vektor3D v) => new(p.X + v.X, p.Y + v.Y);
        /// <summary>
        /// Breite is added to X and Laenge to Y, so a size acts as an offset from a corner.
        /// </summary>
        [Ermittlung("Add")]
        public static Punkt operator +(in Punkt p, in Abmessungen<double> abm) => new(p.X + abm.Breite, p.Y + abm.Laenge);

        /// <summary>
        /// Point minus point returns a Punkt here, not a Vektor. VektorZu gives the direction the
        /// other way round (target minus this).
        /// </summary>
        public static Punkt operator -(in Punkt p1, in Punkt p2) => new(p1.X - p2.X, p1.Y - p2.Y);
        /// <summary>
        /// Point minus vector returns a Vektor, unlike the matching sum operator, which returns a
        /// Punkt.
        /// </summary>
        public static Vektor operator -(in Punkt p, in Vektor v) => new(p.X - v.X, p.Y - v.Y);
        [Ermittlung("Subtract")]
        public static Punkt operator -(in Punkt p, in Abmessungen<double> abm) => new(p.X - abm.Breite, p.Y - abm.Laenge);

        /// <summary>
        /// Scales both coordinates about the origin: (2, -3) times 2 gives (4, -6).
        /// </summary>
        public static Punkt operator *(double faktor, in Punkt p) => new(p.X * faktor, p.Y * faktor);
        public static Punkt operator *(in Punkt p, double faktor) => new(p.X * faktor, p.Y * faktor);

        public static Punkt operator -(in Punkt p) => new(-p.X, -p.Y);
        #endregion



        #region Boolesche Operatoren, Equality-Methoden und Vergleichsmethoden

        /// <summary>
        /// Exact float comparison, so a point holding NaN is unequal to every point, itself
        /// included.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool operator ==(in Punkt p1, in Punkt p2) => p1.X == p2.X && p1.Y == p2.Y;
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool operator !=(in Punkt p1, in Punkt p2) => p1.X != p2.X || p1.Y != p2.Y;
        /// <summary>
        /// Goes through boxing. Any argument that is not a Punkt, null included, gives false.
        /// </summary>
        public override bool Equals(object obj) => obj is Punkt p && Equals(in p);

        /// <summary>
        /// Rounds each coordinate to the given number of decimals before comparing, so points close
        /// to a rounding boundary can fail. At one decimal, 0.14999 and 0.15001 round to 0.1 and
        /// 0.2 and are unequal. Math.Round throws for more than 15 digits.
        /// </summary>
        public bool Equals(in Punkt p, HexadezNumSys nachkommastellen)
        {
            int _nachkommastellen = (int)nachkommastellen;
            return Math.Round(X, _nachkommastellen) == Math.Round(p.X, _nachkommastellen) && Math.Round(Y, _nachkommastellen) == Math.Round(p.Y, _nachkommastellen);
        }
        /// <summary>
        /// Uses a separate inclusive tolerance per axis: X against absToleranz.X and Y against
        /// absToleranz.Y.
        /// </summary>
        public static bool Equals(Punkt p, Punkt p_, Punkt absToleranz)
        {
            return Math.Abs(p.X - p_.X) <= absToleranz.X && Math.Abs(p.Y - p_.Y) <= absToleranz.Y;
        }
        /// <summary>
        /// Tests a square window, not a circle. (0, 0) and (0.01, 0.01) match at tolerance 0.01,
        /// although their distance is about 0.0141.
        /// </summary>
        public bool Equals(in Punkt p, double absToleranz)
        {
            return Math.Abs(X - p.X) <= absToleranz && Math.Abs(Y - p.Y) <= absToleranz;
        }

        /// <summary>
        /// Performs the square-window test of Equals(in Punkt, double) in one 128-bit vector: both
        /// absolute differences must be at most the tolerance. A NaN in any lane makes the
        /// comparison fail.
        /// </summary>
        internal bool Equals_TrueExpected(in Punkt p2, double absToleranz)
        {
            return Vector128.LessThanOrEqualAll(
                   Vector128.Abs(Vector128.Create(p2.X, p2.Y) - Vector128.Create(X, Y)),/*Max Deviation*/Vector128.Create(absToleranz));
        }
        public static bool EqualsApprox(Punkt p, Punkt p_, double absToleranz)
        {
            return p.Equals(in p_, absToleranz);
        }
        /// <summary>
        /// True if this point matches either candidate within the tolerance. The second candidate
        /// is checked only when the first fails.
        /// </summary>
        internal bool EqualsAny(in Punkt p, in Punkt p_, double absToleranz) => this.Equals(in p, absToleranz) || this.Equals(in p_, absToleranz);

        /// <summary>
        /// Compares the point with the line's two endpoints only, not with the segment between
        /// them.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool EqualsAny(in Linie punkte, double absToleranz)
        {
            return EqualsAny(in punkte.P0, in punkte.P1, absToleranz);
        }

        /// <summary>
        /// Combines both coordinate hashes, keeping the hash consistent with field-wise equality.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(X, Y);
        #endregion

        /// <summary>
        /// Orders by a key the caller chooses, using double.CompareTo, which sorts NaN before every
        /// number.
        /// </summary>
        public int CompareBy(Func<Punkt, double> keySelector, in Punkt referenz)
        {
            return keySelector(this).CompareTo(keySelector(referenz));
        }
        /// <summary>
        /// Compares lexicographically: the second key decides only when the first keys compare
        /// equal.
        /// </summary>
        public int CompareBy(Func<Punkt, double> keySelector, Func<Punkt, double> thenBykeySelector, in Punkt referenz)
        {
            int cmp = keySelector(this).CompareTo(keySelector(referenz));
            if (cmp == 0) return thenBykeySelector(this).CompareTo(thenBykeySelector(referenz));
            return cmp;
        }

        public static double XKoordSelektor(Punkt instanz) => instanz.X;
        public static double YKoordSelektor(Punkt instanz) => instanz.Y;
        /// <summary>
        /// XSI yields (X, Y) as primary and secondary key, and any other axis value yields (Y, X).
        /// The pair is meant for the two-key CompareBy.
        /// </summary>
        public static (Func<Punkt, double>, Func<Punkt, double>) KoordSelektor(Ebenenachse koordLHS)
        {
            return koordLHS switch
            { Ebenenachse.XSI => (XKoordSelektor, YKoordSelektor), _ => (YKoordSelektor, XKoordSelektor) };
        }
        /// <summary>
        /// Returns the same pairs as KoordSelektor, chosen by a bool: false puts X first, true puts
        /// Y first.
        /// </summary>
        public static (Func<Punkt, double>, Func<Punkt, double>) KeySelectors(bool yVorX)
        {
            if (!yVorX) return (XKoordSelektor, YKoordSelektor);
            else return (YKoordSelektor, XKoordSelektor);
        }

        public static int XComparison(Punkt a, Punkt b)
        {
            return a.X.CompareTo(b.X);
        }
        /// <summary>
        /// The arguments are swapped inside CompareTo, so larger X sorts first.
        /// YComparisonAbsteigend does the same for Y.
        /// </summary>
        public static int XComparisonAbsteigend(Punkt a, Punkt b)
        {
            return b.X.CompareTo(a.X);
        }
        public static int YComparison(Punkt a, Punkt b)
        {
            return a.Y.CompareTo(b.Y);
        }
        public static int YComparisonAbsteigend(Punkt a, Punkt b)
        {
            return b.Y.CompareTo(a.Y);
        }



        #region Vektor-Berechnungen

        /// <summary>
        /// Math.Round uses its default midpoint rule (to even), so 2.5 at 0 decimals becomes 2.
        /// More than 15 decimals throws.
        /// </summary>
        public Punkt Gerundet(byte dezimal)
        {
            return new(Math.Round(X, dezimal), Math.Round(Y, dezimal));
        }
        /// <see cref="Gerundet(byte)"/>
        public Punkt Gerundet(byte dezimalX, byte dezimalY)
        {
            // Takes a separate decimal count per axis, with the same midpoint rule and 15-digit
            // limit.
            return new(Math.Round(X, dezimalX), Math.Round(Y, dezimalY));
        }
        /// <see cref="Gerundet(byte)"/>
        public static Punkt Gerundet(Punkt p, byte dezimal)
        {
            return new(Math.Round(p.X, dezimal), Math.Round(p.Y, dezimal));
        }
        /// <summary>
        /// Midpoint as half of each coordinate sum: (0, 0) and (4, 6) give (2, 3).
        /// </summary>
        public Punkt MitteZu(in Punkt p1) => new((X + p1.X) * .5, (Y + p1.Y) * .5);

        /// <summary>
        /// Linear interpolation: proportion 0 returns start and 1 returns end. For start (0, 0),
        /// end (10, 20) and 0.25 the result is (2.5, 5).
        /// </summary>
        internal static Punkt Lerp(in Punkt start, in Punkt end, Intervall01stelle<double> proportion)
        {
            var x = (1.0 - proportion) * start.X + proportion * end.X;
            var y = (1.0 - proportion) * start.Y + proportion * end.Y;
            return new(x, y);
        }


        /// <summary>
        /// Shifts by separate X and Y offsets.
        /// </summary>
        public Punkt VerschobenUm(double dx, double dy) => new(X + dx, Y + dy);
        public Punkt3D ToPunkt3D(double z = 0) => new(X, Y, z);
        /// <summary>
        /// Wraps the point with a flag, which is unmarked by default.
        /// </summary>
        internal Punkt_Bool ToPunkt_Bool(bool marked = false) => new(in this, marked);
        internal Punkt_Index ToPunkt_Index(int ind) => new(in this, ind);

        /// <summary>
        /// Reports how one coordinate changes from this point to end, X when inXSI and Y otherwise.
        /// Equal values give Unveraendert, a larger start gives Ab, a smaller start gives Auf.
        /// Going from X = 5 to X = 2 gives Ab.
        /// </summary>
        internal Koordinatenbewegung KoordbewegungZu(in Punkt end, bool inXSI)
        {
            return inXSI switch
            {
                true => X == end.X ? Koordinatenbewegung.Unveraendert : X > end.X ? Koordinatenbewegung.Ab : Koordinatenbewegung.Auf,
                false => Y == end.Y ? Koordinatenbewegung.Unveraendert : Y > end.Y ? Koordinatenbewegung.Ab : Koordinatenbewegung.Auf
            };
        }
        /// <summary>
        /// Tolerant version: coordinates within bewegungVerhinderer.Tolerance count as unchanged,
        /// otherwise the same Ab/Auf rule applies. Every axis value other than XSI selects Y.
        /// </summary>
        internal Koordinatenbewegung KoordbewegungZu(in Punkt end, Hauptrichtung koord, TasksunguenstigeToleranz<double> bewegungVerhinderer = default)
        {
            return koord switch
            {
                Hauptrichtung.XSI => Zahlen_.EqualsApprox<double>(X, end.X, bewegungVerhinderer.Tolerance) switch
                {
                    true => Koordinatenbewegung.Unveraendert,
                    _ => X > end.X ? Koordinatenbewegung.Ab : Koordinatenbewegung.Auf
                },
                _ => Zahlen_.EqualsApprox<double>(Y, end.Y, bewegungVerhinderer.Tolerance) switch
                {
                    true => Koordinatenbewegung.Unveraendert,
                    _ => Y > end.Y ? Koordinatenbewegung.Ab : Koordinatenbewegung.Auf
                }
            };
        }
        /// <summary>
        /// Builds a Linie from this point to p1. The id defaults to -1 when none is given.
        /// </summary>
        public Linie LinieZu(in Punkt p1, int id = -1) => new(in this, in p1, id);

        /// <summary>
        /// default(Punkt) is (0, 0).
        /// </summary>
        public static Punkt Ursprung() => default;

        internal Vektor Ortsvektor() => new(X, Y);
        /// <summary>
        /// Narrows each coordinate to float, so precision beyond about seven significant digits is
        /// lost.
        /// </summary>
        public Vector2 Ortsvector2() => new((float)X, (float)Y);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (double, double) Tuple() => (X, Y);
        /// <summary>
        /// Puts X in lane 0 and Y in lane 1, the layout the SIMD code in this struct uses.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public Vector128<double> AsVector128() => Vector128.Create(X, Y);
        /// <summary>
        /// Direction from this point to p1, computed as target minus this.
        /// </summary>
        public Vektor VektorZu(in Punkt p1) => new(p1.X - X, p1.Y - Y);
        public Vektor EinheitsvektorZu(in Punkt p1) => VektorZu(in p1).Normiert();


        /// <summary>
        /// The z argument becomes the third component before normalizing, so for z other than 0 the
        /// planar part of the unit vector shrinks.
        /// </summary>
        public Vektor3D EinheitsvektorZu(in Punkt p1, double z) => new Vektor3D(p1.X - X, p1.Y - Y, z).Normiert();
        public Vektor VektorZu(in Punkt3D p1) => new(p1.X - X, p1.Y - Y);
        internal Vektor3D Vector3D_Zu(in Punkt p1) => new(p1.X - X, p1.Y - Y, 0d);
        /// <summary>
        /// Both overloads accept a single p2. A call with only p2 binds to this one, because C#
        /// prefers the candidate that needs no default arguments.
        /// </summary>
        internal double VorzBehSpizterNeigungRadMit(in Punkt p2) => Winkel.InklusivSpitzer(p2.X - this.X, p2.Y - this.Y, double.NaN).Rohwert;
        /// <summary>
        /// Reached only when dezimal is passed explicitly, by the overload rule above.
        /// </summary>
        internal double VorzBehSpizterNeigungRadMit(in Punkt p2, byte dezimal = 15) => Linie.SignedAcuteInclinationRad(p2.X - X, p2.Y - Y, dezimal);
        public double InklinationRadMit(in Punkt p2) => Winkel.Inklination(p2.X - X, p2.Y - Y);
        /// <summary>
        /// Reached only when dezimal is passed explicitly. A one-argument call binds to the
        /// unrounded overload.
        /// </summary>
        public double InklinationRadMit(in Punkt p2, byte dezimal = 15) => Zahlen_.Gerundet<double>(Winkel.Inklination(p2.X - X, p2.Y - Y), dezimal);





        /// <see cref="Punkt.Vorzbehafteter_0bisPI_WinkelZu (Punkt, byte)"/>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public double Vorzbehafteter_0bisPI_WinkelZu(in Punkt p2) => Math.Atan2(p2.Y - Y, p2.X - X);

        /// <summary>
        /// Rounds the Math.Atan2(dy, dx) result, which lies between -π and π: from (0, 0) to (0, 1)
        /// it is π/2, and to (0, -1) it is -π/2.
        /// </summary>
        public double Vorzbehafteter_0bisPI_WinkelZu(in Punkt p2, byte dezimal) => Math.Round(Vorzbehafteter_0bisPI_WinkelZu(in p2), dezimal);


        public double KoordQuadratsumme() => Zahlen_.Quadrat(X) + Zahlen_.Quadrat(Y);
        /// <summary>
        /// Also returns the signed offsets dx = p1.X - X and dy = p1.Y - Y. From (0, 0) to (3, 4)
        /// it returns 5 with dx 3 and dy 4.
        /// </summary>
        public double AbstandZum(in Punkt p1, out double dx, out double dy) => Math.Sqrt(Math.Pow(dx = p1.X - X, 2) + Math.Pow(dy = p1.Y - Y, 2));
        [return: Absolutwert]
        public double AbstandZum(in Punkt p1) => Math.Sqrt(Math.Pow(X - p1.X, 2d) + Math.Pow(Y - p1.Y, 2d));
        /// <summary>
        /// Rounds the distance itself, unlike AbstandsquadratZum(in Punkt, byte), which rounds the
        /// square.
        /// </summary>
        public double AbstandZum(in Punkt p1, byte dezimal) => Math.Round(Math.Sqrt(Math.Pow(X - p1.X, 2d) + Math.Pow(Y - p1.Y, 2d)), dezimal);
        /// <summary>
        /// Static form for use as a delegate; it gives the same value as p0.AbstandsquadratZum(p1).
        /// </summary>
        public static double Abstandsquadrat(Punkt p0, Punkt p1) => p0.AbstandsquadratZum(in p1);
        /// <see cref="AbstandZum"/> 
        public double AbstandsquadratZum(in Punkt p1) => Math.Pow(X - p1.X, 2d) + Math.Pow(Y - p1.Y, 2d);
        /// <see cref="AbstandZum"/> 
        public double AbstandsquadratZum(in Punkt p1, out double dx, out double dy) => Math.Pow(dx = p1.X - X, 2d) + Math.Pow(dy = p1.Y - Y, 2d);
        /// <summary>
        /// Rounds the squared distance. Taking its square root afterwards does not give the
        /// distance rounded to the same decimals.
        /// </summary>
        internal double AbstandsquadratZum(in Punkt p1, byte dezimal) => Math.Round(this.AbstandsquadratZum(in p1), dezimal);
        /// <summary>
        /// Returns the distance to p in lane 0 and to p_ in lane 1, taking both square roots in one
        /// vector operation.
        /// </summary>
        internal Vector128<double> AbstaendeZu(in Punkt p, in Punkt p_)
        {
            Vector128<double> _ = Vector128.Create(this.AbstandsquadratZum(in p), this.AbstandsquadratZum(in p_));
            return Vector128.Sqrt(_);
        }

        /// <summary>
        /// Returns the shorter of the horizontal and vertical gaps to p, and kurzesterAbstIsVert
        /// reports which one it was. When the points share a Y or an X, the full distance rounded
        /// to dezimal places is returned instead. For this = (0, 0) and p = (3, 4) the squared gaps
        /// are 9 and 16, so the result is 3 and the flag is false.
        /// </summary>
        internal double KurzesteAngrenzendeStreckeZum(in Punkt p, out bool kurzesterAbstIsVert, byte dezimal = 3)
        {
            kurzesterAbstIsVert = false;
            // Because || short-circuits, a shared Y leaves the flag false without comparing X.
            // Only a shared X with a differing Y sets it to true.
            if (Y == p.Y || (kurzesterAbstIsVert = X == p.X)) return AbstandZum(in p, dezimal);
            // hier> das behebt Frage bzw. Problem, bei xy- sowie bei x-y-Bedingung, kurzesterAbst würde bisher als falsch angezeigt.
            // somit handelt es sich bei jedmöglicher Position um rechtwinkliges Dreieck umso besser.
            double d1 = this.AbstandsquadratZum(new(p.X, this.Y), dezimal),
                   d2 = this.AbstandsquadratZum(new(this.X, p.Y), dezimal);
            // ... und ab hier dann kann Dezimalstelle angegeben werden, die Wurzelbildung kostet bei einzelnen Instanzen nicht viel.
            return Math.Sqrt((kurzesterAbstIsVert = d2 < d1) ? d2 : d1);
        }

        /// <summary>
        /// Absolute perpendicular distance to the infinite line through linie's endpoints.
        /// </summary>
        public double AbsAbstandZurGleichungVon(in Linie linie) => Math.Abs(AbstandZurGleichungVon(in linie));
        /// <summary>
        /// Evaluates A·x + B·y + C without dividing by the normal's length, so the value scales
        /// with the coefficients. Its sign shows the point's side, and the value is wrapped with
        /// Vorzeichen.Plus.
        /// </summary>
        internal WertvorzeichenAngabe<double> UnnormierterAbstandZur(in Geradengleichung ggl)
        {
            // For A = 3, B = 4 and C = -10, the origin gives -10.
            return new(ggl.A * X + ggl.B * Y + ggl.C_RHSeiteIst0, Vorzeichen.Plus);
        }
        /// <summary> Fall <i>"Abstand ist 0"</i> wird in 
        /// <inheritdoc cref="SIMD.AbstaendeSindAlle0(in Punkt, in OrientRechteck, TasksunguenstigeToleranz{double}, IpRichtung)"/>
        /// behandelt. 
        /// </summary>
        public WertvorzeichenAngabe<double> AbstandZur(in Geradengleichung ggl) => UnnormierterAbstandZur(in ggl) / ggl.Vektorbetrag();

        /// <inheritdoc cref="Punkt.AbsAbstandZurGleichungVon(in Linie)"/>
        internal double AbstandZurGleichungVon(in Linie linie) => Math.Sqrt(AbstandsquadratZurGleichungVon(in linie));

        /// <inheritdoc cref="Punkt.AbsAbstandZurGleichungVon(in Linie)"/>
        internal double AbstandsquadratZurGleichungVon(in Linie linie)
        {
            // Only the line's direction enters, through DeltaX and DeltaY, with P0 as the anchor,
            // so P1 is not read here.
            double deltaX = linie.DeltaX(),
                   deltaY = linie.DeltaY();

            // Cross product of the line direction and the offset between this point and P0. Its
            // magnitude is the line length times the perpendicular distance.
            double v = (linie.P0.X - X) * deltaY - (linie.P0.Y - Y) * deltaX;
            // Squaring and dividing by the squared length leaves the squared distance. For a line
            // through (0, 0) and (4, 0) and the point (1, 3), v is ±12, and with a squared length
            // of 16 the result is 144 / 16 = 9.
            return Zahlen_.Quadrat(v) / Linie.Laengenquadrat(deltaX, deltaY);
        }
        /// <summary>
        /// Square root of AbstandsquadratZur(in Linie), the same measure that the IsIm overload
        /// with minAbstandZurKante minimizes over all edges.
        /// </summary>
        internal double AbstandZur(in Linie linie) => Math.Sqrt(AbstandsquadratZur(in linie));
        internal double AbsAbstandZuGleichungenVon(ReadOnlySpan<Linie> linien)
        {
            return AbsAbstandZuGleichungenVon(in linien, out _);
        }
        /// <summary>
        /// Z is taken as 0, so the C term drops out. The result is the absolute plane value divided
        /// by the plane normal's magnitude.
        /// </summary>
        public double AbstandZur(in Ebenengleichung ebene) => Math.Abs(ebene.A * X + ebene.B * Y + ebene.C * 0 + ebene.D_RHSeiteIst0) / ebene.Vektorbetrag();
        /// <summary>
        /// Projects the vector from this point to P0 onto the line's normal. The projected part is
        /// the shortest vector to the infinite line and is returned as the first tuple element.
        /// </summary>
        internal Vektor KurzesterVektorZurGleichungVon(in Linie linie)
        {
            Vektor lotStartklaxo = VektorZu(in linie.P0);
            Vektor lot = linie.ToVektor().Perpendikular();
            return lotStartklaxo.ProjektionAuf(in lot).Item1;
        }
        /// <summary>
        /// Squared distance to the centre minus the squared radius: negative inside, zero on the
        /// rim, positive outside. For centre (0, 0), radius 5 and point (3, 0) this is 9 - 25 =
        /// -16. The squared centre distance is also returned.
        /// </summary>
        internal double OffsetVomKreisrand(in Kreisbogen kreis, out double abstandsquadratZurMitte)
        {
            return kreis.Zentrum.AbstandsquadratZum(in this).Identity(out abstandsquadratZurMitte) - Zahlen_.Quadrat(kreis.Radius);
        }
        internal double OffsetVomKreisrand(in Kreisbogen kreis) => OffsetVomKreisrand(in kreis, out _);

        /// <summary>
        /// Passes the polygon's corners on with check4ClosePts fixed to false.
        /// </summary>
        public bool IsIm(Polygon poly, bool checkPtAmKanten = true, in Rechteck bBox = default) => IsIm(poly.Knoten, checkPtAmKanten, false, in bBox);
        internal bool IstIm(Punkt[] polygon, bool checkPointOnPoly, bool check4ClosePts, in Rechteck bBox) => IstIm(polygon.AsSpan(), in bBox, checkPointOnPoly, check4ClosePts);
        /// <summary>
        /// CollectionsMarshal.AsSpan exposes the list's own storage, so the list must not be
        /// resized while the test runs.
        /// </summary>
        internal bool IstIm(List<Punkt> polygon, bool checkPointOnPoly, bool check4ClosePts, in Rechteck bBox)
        {
            return IstIm(CollectionsMarshal.AsSpan(polygon), in bBox, checkPointOnPoly, check4ClosePts);
        }
        /// <summary>
        /// Builds the bounding box from the corners before testing.
        /// </summary>
        internal bool IstIm(Span<Punkt> polygon, bool checkPointOnPoly = true, bool check4ClosePts = false) => IstIm(polygon, new Rechteck(polygon), checkPointOnPoly, check4ClosePts);
        /// <summary> Prüft nach dem Strahlverfahren, ob der Punkt im Polygon liegt: eine ungerade Anzahl von Schnitten des Strahls mit den Kanten bedeutet innen.
        /// </summary>
        public bool IstIm(Span<Linie> polygon, in Rechteck bBox, bool ptImBboxBereitsGeprueft = false, bool checkPointOnPoly = true, RayCastingTools ray = null, bool check4ClosePts = false)
        {
            // Cheap rejection first: a point outside the bounding box cannot be inside. Callers
            // that have already checked this pass ptImBboxBereitsGeprueft to skip it.
            if (!ptImBboxBereitsGeprueft && !IsIm(in bBox, checkPointOnPoly)) return false;
            bool langesteKanteisPtAnCheck = false;
            // An edge touching the point ends the test with true before any ray casting, so with
            // checkPointOnPoly set a boundary point counts as inside.
            if (checkPointOnPoly)
            { for (int i = 0; i < polygon.Length; i++)
                { ref Linie polygonLinie = ref polygon[i];
                    if (IsAn_(in polygonLinie)) return true;
                }
            }
            // The ray setup can be shared across calls by passing it in. Otherwise it is built
            // from this point, the edges and the box.
            if (ray is null) ray = new(in this, polygon, in bBox);
            // Read only after a first counted crossing, because the flag that enables the distance
            // check is armed in that same branch.
            Punkt vorherigerPtAnKante = default;
            short strahlCutsAnz = 0;
            for (int indOfPolLin = 0; indOfPolLin < polygon.Length; indOfPolLin++)
            { ref Linie kante = ref polygon[indOfPolLin];
                // Once check4ClosePts has armed the flag, an edge is skipped when its start lies
                // within the squared-distance threshold of the previous crossing. This keeps a ray
                // through a shared corner from being counted on both adjacent edges. Before the
                // first crossing, every edge is tested.
                if (!langesteKanteisPtAnCheck || vorherigerPtAnKante.AbstandsquadratZum(in kante.P0) >= 24.990000999999996)
                    if (ray.OStrahl.Schneidet(in kante, out Punkt neuerPtAnKante))
                        if (!ray.StrahlhoehePruefen || !RayCastingTools.SchnitthoeheNichtOK(in neuerPtAnKante, in kante))
                        {
                            // Stores this crossing for the next edge's proximity check. The check
                            // is armed only when check4ClosePts is set, and once armed it stays
                            // armed for the rest of the loop.
                            vorherigerPtAnKante = neuerPtAnKante;
                            strahlCutsAnz++;
                            langesteKanteisPtAnCheck = check4ClosePts;
                        }
            }
            // An odd crossing count means inside and zero means outside: one or three crossings
            // give true, two give false.
            return strahlCutsAnz != 0 && strahlCutsAnz.IsUngerade();
        }
        /// <inheritdoc cref="IstIm(Span{Linie}, in Rechteck, bool, bool, RayCastingTools, bool)"/>
        public bool IsIm(Span<Linie> polygon, in Rechteck bBox, out double minAbstandZurKante, bool ptImBboxBereitsGeprueft = false, bool checkPointOnPoly = true, RayCastingTools ray = null, bool check4ClosePts = false)
        {
            // When the bounding box rejects the point, the Rechteck overload supplies the
            // distance, measured to the box rather than to the edges.
            if (!ptImBboxBereitsGeprueft && !IsIm(in bBox, out minAbstandZurKante, checkPointOnPoly))
            { return false; }
            // Set before the edge pass, so an early return on an edge leaves the distance at 0.
            minAbstandZurKante = 0;
            bool langesteKanteisPtAnCheck = false;
            // Starts at +∞. With no edges it stays infinite, and so does the reported distance.
            double minKantenhohabstQuadrat = double.PositiveInfinity;
            Punkt vorherigerPtAnKante = default;
            int strahlCutsAnz = 0;

            if (checkPointOnPoly)
            { for (int i = 0; i < polygon.Length; i++)
                { ref Linie polygonLinie = ref polygon[i];
                    if (IsAn_(in polygonLinie)) return true;
                }
            }
            if (ray is null) ray = new(in this, polygon, in bBox);
            for (int indOfPolLin = 0; indOfPolLin < polygon.Length; indOfPolLin++)
            { ref Linie kante = ref polygon[indOfPolLin];
                // Tracks the smallest squared edge distance in the same pass as the ray test,
                // taking a single square root at the end.
                double abstandsquadrat = AbstandsquadratZur(in kante);
                if (abstandsquadrat < minKantenhohabstQuadrat) minKantenhohabstQuadrat = abstandsquadrat;

                if (!langesteKanteisPtAnCheck || vorherigerPtAnKante.AbstandsquadratZum(in kante.P0) >= 24.990000999999996)
                    if (ray.OStrahl.Schneidet(in kante, out Punkt neuerPtAnKante))
                        if (!ray.StrahlhoehePruefen || !RayCastingTools.SchnitthoeheNichtOK(in neuerPtAnKante, in kante))
                        {
                            vorherigerPtAnKante = neuerPtAnKante;
                            strahlCutsAnz++;
                            langesteKanteisPtAnCheck = check4ClosePts;
                        }
            }
            minAbstandZurKante = Math.Sqrt(minKantenhohabstQuadrat);
            return strahlCutsAnz != 0 && strahlCutsAnz.IsUngerade();
        }
        internal Bool3states IstImVollkreis(in Kreisbogen kreis) => IstImVollkreis(in kreis, out _);
        /// <summary>
        /// Three-way answer: True inside the full circle, Contra outside, and Undef only when the
        /// offset is exactly 0.
        /// </summary>
        internal Bool3states IstImVollkreis(in Kreisbogen kreis, out double abstandsquadratZurMitte)
        {
            if (OffsetVomKreisrand(in kreis, out abstandsquadratZurMitte).Identity(out double offsetvomKreisrand) != 0)
                return offsetvomKreisrand < 0 ? Bool3states.True : Bool3states.Contra;
            return Bool3states.Undef;
        }
        /// <summary>
        /// Compares the centre distance with the radius using the given tolerance. The flag is
        /// turned into a number, reduced by 1 and cast to the Vorzeichen handed to ComparesTo.
        /// </summary>
        [NichtGetestet("")]
        internal bool IsImVollkreis(in Kreisbogen kreis, bool ptAnKanteGiltAlsDrinnen = true, TasksguenstigeToleranz<double> radiusgleichheitstoleranz = default) => kreis.Zentrum.AbstandZum(in this).ComparesTo(kreis.Radius, (Vorzeichen)(-1 + Logikstatus_.AsBinaryNum(ptAnKanteGiltAlsDrinnen)), radiusgleichheitstoleranz);
        /// <summary>
        /// Axis-aligned test with inclusive bounds when checkPointOnPoly is set and strict bounds
        /// otherwise, so a point on an edge flips between true and false.
        /// </summary>
        public bool IsIm(in Rechteck rect, bool checkPointOnPoly = true)
        {
            return checkPointOnPoly
                ? X >= rect.Xmin && X <= rect.Xmax && Y >= rect.Ymin && Y <= rect.Ymax
                : X > rect.Xmin && X < rect.Xmax && Y > rect.Ymin && Y < rect.Ymax;
        }
        /// <summary>
        /// Barycentric test. denom is twice the triangle's signed area, and alpha, beta and gamma
        /// are the weights of P0, P1 and P2, which sum to 1. The point is inside when no weight
        /// falls below the given bound, so a negative bound widens the triangle.
        /// </summary>
        internal bool IsIm(in Dreieck bereich, Vorzeichensoffenintervallstelle<double> nullerweiterung_negativAlsAufgabenguenstig = default)
        {
            // Check for degenerate triangle (all points are collinear)
            double nullagrenzeNegativ = nullerweiterung_negativAlsAufgabenguenstig.Wert;
            double denom = (bereich.P1.Y - bereich.P2.Y) * (bereich.P0.X - bereich.P2.X) +
	                   (bereich.P2.X - bereich.P1.X) * (bereich.P0.Y - bereich.P2.Y);
            // Collinear corners give denom 0 and no area, so no point can be inside.
            if (denom == 0) return false;
            // A denom below the bound is rejected, which makes vertex order matter: listing the
            // same triangle the other way round flips denom's sign.
            if (denom < nullagrenzeNegativ) return false;
            // Compute the barycentric coordinates (alpha, beta, gamma)
            double alpha = ((bereich.P1.Y - bereich.P2.Y) * (X - bereich.P2.X) +
	                (bereich.P2.X - bereich.P1.X) * (Y - bereich.P2.Y)) / denom;

            // For P0 (0, 0), P1 (4, 0), P2 (0, 4) and point (1, 1): denom = 16, alpha = 8/16 =
            // 0.5, beta = 4/16 = 0.25 and gamma = 0.25. All are non-negative, so the point is
            // inside.
            double beta = ((bereich.P2.Y - bereich.P0.Y) * (X - bereich.P2.X) +
	               (bereich.P0.X - bereich.P2.X) * (Y - bereich.P2.Y)) / denom;

            double gamma = 1.0 - alpha - beta;

            // Check if the point is inside the triangle (all barycentric coordinates must be non-negative)
            return alpha >= nullagrenzeNegativ && beta >= nullagrenzeNegativ && gamma >= nullagrenzeNegativ;
        }
		/// <summary>
		/// Reports containment in an axis-aligned rectangle together with the distance to the
		/// nearest side. Inside both ranges, that is the smaller inner gap. Inside one range only,
		/// it is the gap on the other axis. Otherwise it is the straight distance to the nearest
		/// corner.
		/// </summary>
		public bool IsIm(in Rechteck r, out double minAbstandZurKante, bool checkPointOnPoly = true)
		{
			Range rangeX_r = new Range(r.Xmin, r.Xmax), rangeY_r = new Range(r.Ymin, r.Ymax);

			bool xMitOderUmSchl = checkPointOnPoly ? rangeX_r.Miteinschliesst(this.X) : rangeX_r.UmSchliesst(this.X);
			bool yMitOderUmSchl = checkPointOnPoly ? rangeY_r.Miteinschliesst(this.Y) : rangeY_r.UmSchliesst(this.Y);
			// For a rectangle spanning 0 to 10 on both axes and the point (12, 13), the gaps are 2
			// and 3 and the distance is √13 ≈ 3.61. For (5, 13) only X is in range, giving 3.
			double absDxInnen = Math.Min(Math.Abs(this.X - r.Xmin), Math.Abs(this.X - r.Xmax)),
			       absDyInnen = Math.Min(Math.Abs(this.Y - r.Ymin), Math.Abs(this.Y - r.Ymax));

			if (xMitOderUmSchl && yMitOderUmSchl) minAbstandZurKante = Math.Min(absDxInnen, absDyInnen);
            else if (xMitOderUmSchl) minAbstandZurKante = absDyInnen;
            else if (yMitOderUmSchl) minAbstandZurKante = absDxInnen;
            else minAbstandZurKante = Math.Sqrt(Zahlen_.Quadrat(absDxInnen) + Zahlen_.Quadrat(absDyInnen));
            // Inside only when both ranges hold, but the distance is filled in either way.
            return xMitOderUmSchl && yMitOderUmSchl;
		}
		/// <summary> Prüft über die Dreiecksflächen zwischen dem Punkt und den Kanten des Rechtecks, ob der Punkt im orientierten Rechteck liegt.
        /// </summary>
        public bool IsIm(in OrientRechteck rect, bool ptAnKanteGiltAlsDrinnen = true, ReadOnlySpan<Punkt> rectNodes = default, short dezimal = 3)
        {
            InlineArray4<Punkt> nodes = default;
            // Uses the corners the caller supplies only when exactly four are given; otherwise it
            // asks the rectangle for them.
            if (rectNodes.Length != 4) nodes = rect.Knoten_();
            else rectNodes.CopyTo(nodes);
            // Passes the opposite sides from corner 0 to 3 and from corner 1 to 2 to the trapezoid
            // test.
            Linie rect_A_ = new(in nodes[0], in nodes[3]), rect_B_ = new(in nodes[1], in nodes[2]);

            // Passes tolerance 0 and the rectangle's absolute area, so after rounding to dezimal
            // places the area sums must match exactly.
            return IsImTrapez(in rect_A_, in rect_B_, ptAnKanteGiltAlsDrinnen, dezimal, 0, Math.Abs(rect.Flaeche()));
        }
        /// <summary>
        /// Builds the four corners in a stack buffer, relative to (0, 0) in global coordinates when
        /// imGKS is true and in local coordinates otherwise. It then runs the area-sum test against
        /// the trapezoid's area.
        /// </summary>
        public bool IsIm(Trapez trapez, Bool imGKS, bool ptAnKanteGiltAlsDrinnen = true, short dezimal = 3, double positiveToleranz = 1e-2)
        {
            Span<Punkt> tNodes = stackalloc Punkt[4];
            if (Logikstatus_.IsTrue(imGKS)) trapez.KnotenGKS(ref tNodes, new Punkt(0, 0));
            else trapez.Knoten(ref tNodes);
            return IsImTrapez(tNodes, trapez.Flaeche(), ptAnKanteGiltAlsDrinnen, dezimal, positiveToleranz);
        }

        /// <summary>
        /// Area-sum containment test for a quadrilateral given as two sides. The triangles spanned
        /// by the point and each of the four sides, taken in absolute value, add up to the
        /// quadrilateral's area when the point is inside, and to more when it is outside.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool IsImTrapez(in Linie gleichrichtParallele0, in Linie gleichrichtParallele1, bool ptAnKanteGiltAlsDrinnen = true, short dezimal = 3, double positiveToleranz = 1e-2f, double trapezFlaeche = double.NaN)
        {
            // The four triangles use side 0, the connector from side 0's P1 to side 1's P1, side
            // 1, and the connector from side 1's P0 back to side 0's P0.
            var ermittlung = Vector256.Abs(Vector256.Create(Dreieck.Flaeche(in gleichrichtParallele0, in this).Rohwert,
				                                            Dreieck.Flaeche(gleichrichtParallele0.P1, this, gleichrichtParallele1.P1).Rohwert,
				                                            Dreieck.Flaeche(in gleichrichtParallele1, in this).Rohwert,
				                                            Dreieck.Flaeche(gleichrichtParallele1.P0, this, gleichrichtParallele0.P0).Rohwert));
			// When no area is given, the quadrilateral is split along the diagonal from side 0's
			// P0 to side 1's P1, and the two triangles' absolute areas are summed.
			if (double.IsNaN(trapezFlaeche))
            {
				var trapezteile = Vector128.Abs(Vector128.Create(Dreieck.Flaeche(gleichrichtParallele0, gleichrichtParallele1.P1).Rohwert,
					              Dreieck.Flaeche(gleichrichtParallele1, gleichrichtParallele0.P0).Rohwert));
				trapezFlaeche = SIMD.Sum(in trapezteile);
			}
			double gecheckteFlaeche = SIMD.Sum(in ermittlung);
			// A negative dezimal skips rounding. Otherwise both totals and the four parts are
			// rounded before the comparisons below.
			if (dezimal > -1)
			{
				trapezFlaeche = Math.Round(trapezFlaeche, dezimal);
                gecheckteFlaeche = Math.Round(gecheckteFlaeche, dezimal);
                ermittlung = SIMD.Gerundet(in ermittlung, (byte)dezimal, false);
			}
			// When edges do not count as inside, any triangle with zero rounded area puts the
			// point on a side's line, and the test fails.
			if (!ptAnKanteGiltAlsDrinnen && Vector256.EqualsAny(ermittlung, Vector256.Create(0.0))) return false;
            // Inside when the two totals differ by at most positiveToleranz.
            return Math.Abs(gecheckteFlaeche - trapezFlaeche) <= positiveToleranz;
		}
		
		/// <summary>
		/// Each tuple holds the corners, the area and an owner id. With excludeParent set, entries
		/// whose id equals punktParentId are skipped. The test uses 3 decimals and the default
		/// on-line tolerance.
		/// </summary>
		internal bool IsInEinemVonTrapeze(List<(Punkt[], double, int)> trapeze, int punktParentId, bool excludeParent = true, bool checkPointOnPoly = true)
		{
			for (int i = 0; i < trapeze.Count; i++)
				if (!excludeParent || trapeze[i].Item3 != punktParentId)
					if (IsImTrapez(trapeze[i].Item1, trapeze[i].Item2, checkPointOnPoly, 3, DefaultToleranzFuerPunktAnLinie)) return true;
			return false;
		}
		public bool IsInEinemVon(Span<Polygon> polygone, Span<Rechteck> bBoxDerPolygone, int punktParentId, bool excludeParent = true, bool checkPointOnPoly = true, bool check4ClosePts = false)
		{
			// With fewer boxes than polygons, every box is recomputed and the span passed in is
			// replaced.
			if (bBoxDerPolygone.Length < polygone.Length) bBoxDerPolygone = polygone.EinzelneRahmen(default);
			for (int i = 0; i < polygone.Length; i++)
			{ Polygon item = polygone[i];
			  // Skips the polygon whose Id matches punktParentId only when excludeParent is true.
			  // The first hit ends the scan.
			  if (!excludeParent || item.Id != punktParentId)
				if (IstIm(item.Knoten, checkPointOnPoly, check4ClosePts, in bBoxDerPolygone[i])) return true;
			}
			return false;
		}
		/// <summary> Returnt true, falls der Punkt in irgendeinem der Polygone und dabei nicht im Parent ist. 
		/// </summary> <param name="bBoxDerPolygone"> Die Rahmen der Polygone. </param>
		/// <param name="punktParentId"> Id des Parent-Polygons. </param>
		/// <param name="excludeParent"> Ob das Parent-Polygon übergangen wird. </param>
		/// <param name="checkPointOnPoly"> Ob ein Punkt an den Kanten als drinnen gilt. </param>
		public bool IsInEinemVon(List<Polygon> polygone, Span<Rechteck> bBoxDerPolygone, int punktParentId, bool excludeParent = true, bool checkPointOnPoly = true, bool check4ClosePts = false)
		{
            // The list-span rule above applies: the list must stay unchanged during the call.
            return IsInEinemVon(CollectionsMarshal.AsSpan(polygone), bBoxDerPolygone, punktParentId, excludeParent, checkPointOnPoly, check4ClosePts);
        }
		/// <summary>
		/// Side test by comparing two determinant signs, the point's and that of a helper point
		/// offset by 5 from P0 (in +Y for a horizontal line, in -X otherwise). Differing signs give
		/// VonMinXNachMaxXDannUZS and matching signs give GUZS. A determinant within the tolerance
		/// of 0 gives Randgerade.
		/// </summary>
		[Deprecated_("04.08.2026, Ersatz: KanonischeStandortseiteVon")]
        internal Halbebenenorientierung StandortseiteVon(in Linie gleichung, out bool linieIsHoriz, RechtsoffenIntervall01stelle<double> geradheitbegünstigende_Toleranz = default)
        {
            Vektor dirOfGleichung = gleichung.ToVektor(),
                   dirOfPointQRelToLGLP0;
            {               
              double dirOfPointQRelToLGLP0_XVorzeichen;
              Punkt testQ;
              
                dirOfPointQRelToLGLP0 = gleichung.P0.VektorZu(this);
                // Determinant of the line direction and the vector from P0 to this point; its sign
                // shows the point's side.
                dirOfPointQRelToLGLP0_XVorzeichen = Vektor.Determinante(dirOfGleichung, dirOfPointQRelToLGLP0);

                linieIsHoriz = gleichung.IsHorizontal(geradheitbegünstigende_Toleranz.Wert);
                testQ = linieIsHoriz
                         ? new(gleichung.P0.X, gleichung.P0.Y + 5)
                         : new(gleichung.P0.X - 5, gleichung.P0.Y);

                var Trapezflaeche_DeltaX_LGLHelper_testQYachse = (gleichung.P1.X - gleichung.P0.X) * (testQ.Y - gleichung.P0.Y) - (gleichung.P1.Y - gleichung.P0.Y) * (testQ.X - gleichung.P0.X);
                // det<0 uz, det>0 guz.
                if (!Zahlen_.EqualsApprox<double>(dirOfPointQRelToLGLP0_XVorzeichen, 0, geradheitbegünstigende_Toleranz.Wert))
                {
                    return Math.Sign(dirOfPointQRelToLGLP0_XVorzeichen) != Math.Sign(Trapezflaeche_DeltaX_LGLHelper_testQYachse) || dirOfPointQRelToLGLP0_XVorzeichen == 0 ? Halbebenenorientierung.VonMinXNachMaxXDannUZS : Halbebenenorientierung.VonMinXNachMaxXDannGUZS;
                }
			}
            return Halbebenenorientierung.Randgerade;
        }
        /// <summary>
        /// Makes the side answer independent of the direction the line was given in. Horizontal
        /// lines are turned to run toward larger X and vertical lines toward larger Y. Other lines
        /// also run toward larger X, with equal X settled by Y. The determinant test then runs on
        /// the reordered line.
        /// </summary>
        [NichtVoelligGetestet(null)]
		public Halbebenenorientierung KanonischeStandortseiteVon(in Linie gleichung, out bool linieIsHorizontal, RechtsoffenIntervall01stelle<double> geradheitbegünstigende_Toleranz = default)
		{ linieIsHorizontal = gleichung.IsHorizontal(geradheitbegünstigende_Toleranz.Wert);
          bool p0IstXGr = gleichung.P0.X > gleichung.P1.X,
          
               IsFlipped = linieIsHorizontal
                         ? p0IstXGr
                         : gleichung.IsVertical(geradheitbegünstigende_Toleranz.Wert)
                         ? gleichung.P0.Y > gleichung.P1.Y
                         : p0IstXGr || gleichung.P0.X == gleichung.P1.X && gleichung.P0.Y > gleichung.P1.Y;
		   Linie kanonisch = IsFlipped ? gleichung.Umgekehrt() : gleichung;
		   // Binds to the tolerance-only overload, so the same tolerance also serves as its zero
		   // band.
		   return this.StandortseiteVon(in kanonisch, geradheitbegünstigende_Toleranz);
		}
        /// <summary>
        /// Determinant of the line direction and the vector from P0 to this point, with a dead
        /// band: below -Wert gives UZS, above +Wert gives GUZS, and anything between gives
        /// Randgerade. Swapping P0 and P1 flips the answer for points off the line.
        /// </summary>
        public Halbebenenorientierung StandortseiteVon(in Linie gleichung, RechtsoffenIntervall01stelle<double> positiveNullgrenze = default)
        {
            Vektor dirOfGleichung = gleichung.ToVektor(),
                   dirOfPointQRelToLGLP0 = gleichung.P0.VektorZu(this);
            double dirOfPointQRelToLGLP0_XVorzeichen = Vektor.Determinante(dirOfGleichung, dirOfPointQRelToLGLP0);
            return dirOfPointQRelToLGLP0_XVorzeichen < -positiveNullgrenze.Wert ? Halbebenenorientierung.VonMinXNachMaxXDannUZS
                 : dirOfPointQRelToLGLP0_XVorzeichen > positiveNullgrenze.Wert ? Halbebenenorientierung.VonMinXNachMaxXDannGUZS : Halbebenenorientierung.Randgerade;
        }
		/// <summary>
		/// Obsolete with error set, so any call fails to compile. With the flag false it delegates
		/// to the sign-comparison test; otherwise it computes the same as the overload above.
		/// </summary>
		[Obsolete("04.08.2026 ... Kein Problem gemerkt", true)]
        public Halbebenenorientierung StandortseiteVon(in Linie gleichung, bool seiteAbhaengigVonP0zuP1, RechtsoffenIntervall01stelle<double> positiveNullgrenze = default)
        { if (!seiteAbhaengigVonP0zuP1) return this.StandortseiteVon(in gleichung, out _);
        
            Vektor dirOfGleichung = gleichung.ToVektor(),
                   dirOfPointQRelToLGLP0 = gleichung.P0.VektorZu(this);
            double dirOfPointQRelToLGLP0_XVorzeichen = Vektor.Determinante(dirOfGleichung, dirOfPointQRelToLGLP0);
            return dirOfPointQRelToLGLP0_XVorzeichen < -positiveNullgrenze.Wert ? Halbebenenorientierung.VonMinXNachMaxXDannUZS
                 : dirOfPointQRelToLGLP0_XVorzeichen > positiveNullgrenze.Wert ? Halbebenenorientierung.VonMinXNachMaxXDannGUZS : Halbebenenorientierung.Randgerade;
        }
        /// <summary>
        /// Coarse X-range classification without geometry: at or left of the line's smaller X gives
        /// True, at or right of its larger X gives Contra, and between them Undef. For a vertical
        /// line both bounds coincide, and a point at that X gives True.
        /// </summary>
        internal Bool3states IsAufLinkerSeiteVon(in Linie line)
        {
            double minOfLineX, maxOfLineX;
            if (line.P0.X <= line.P1.X) { minOfLineX = line.P0.X; maxOfLineX = line.P1.X; }
            else { minOfLineX = line.P1.X; maxOfLineX = line.P0.X; }

            return X <= minOfLineX ? Bool3states.True : X >= maxOfLineX ? Bool3states.Contra : Bool3states.Undef;
        }
        /// <summary>
        /// The same classification along Y.
        /// </summary>
        internal Bool3states IsAufUnterSeiteVon(in Linie line)
        {
            double minOfLineY, maxOfLineY;
            if (line.P0.Y <= line.P1.Y) { minOfLineY = line.P0.Y; maxOfLineY = line.P1.Y; }
            else { minOfLineY = line.P1.Y; maxOfLineY = line.P0.Y; }

            return Y <= minOfLineY ? Bool3states.True : Y >= maxOfLineY ? Bool3states.Contra : Bool3states.Undef;
        }
        /// <summary>
        /// Box check with tolerance, then the triangle inequality: the distances to both ends add
        /// up to the length only on the segment. For (0, 0)-(4, 0), the point (1, 0) gives 4 - (1 +
        /// 3) = 0, while (2, 1) gives 2√5 ≈ 4.472, off by 0.472.
        /// </summary>
        [Deprecated_("")]
        internal bool IsAn(in Linie linie, byte dezimal = 1, double absToleranz = 0)
        {
            if (!Zahlen_.IsZwischenT<double>(X, linie.P0.X, linie.P1.X, absToleranz) ||
                !Zahlen_.IsZwischenT<double>(Y, linie.P0.Y, linie.P1.Y, absToleranz)) return false;
            else
            {
                // A zero tolerance falls back to 0.1, taken from a float literal, as the allowed
                // difference after rounding to dezimal places.
                double dist_Helper = absToleranz == 0 ? 0.1f : absToleranz;
                // Lane 1 is a zero placeholder, so the upper half holds exactly the two endpoint
                // distances to be summed.
                var _ = Vector256.Sqrt(Vector256.Create(linie.Laengenquadrat(), 0.0, this.AbstandsquadratZum(in linie.P0), linie.P1.AbstandsquadratZum(in this)));
                double linienlaenge = _.GetElement(0);
                Vector128<double> teilstrecken = Vector256.GetUpper(_);
                return Math.Abs(Math.Round(linienlaenge - SIMD.Sum(in teilstrecken), dezimal)) <= dist_Helper;
            }
        }
        /// <summary>
        /// Keeps only the on-segment answer from IstAn. The on-edge loops in this struct use it.
        /// </summary>
        internal bool IsAn_(in Linie linie, double absToleranz = DefaultToleranzFuerPunktAnLinie) => IstAn(in linie, (TasksguenstigeToleranz<double>)absToleranz).Item1;

        /// <summary>
        /// Rejects points outside the segment's box widened by the tolerance before any square
        /// root, then compares the length with the endpoint-distance sum. On early rejection, the
        /// second item is the default instance unless abstandVomP0_unbedingtBerechnen requests the
        /// distance from P0.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal (bool, AngabewertOrNaN<double>) IstAn(in Linie linie, [Optional, DefaultParameterValue(DefaultToleranzFuerPunktAnLinie)] TasksguenstigeToleranz<double> absToleranz, bool abstandVomP0_unbedingtBerechnen = false)
        {
            if (!Zahlen_.IsZwischenT<double>(X, linie.P0.X, linie.P1.X, absToleranz.Tolerance)
            || !Zahlen_.IsZwischenT<double>(Y, linie.P0.Y, linie.P1.Y, absToleranz.Tolerance))
				return (false, abstandVomP0_unbedingtBerechnen ? new(AbstandZum(in linie.P0)) : AngabewertOrNaN<double>.Defaultinstanz);
            
            // Lane 2 holds the distance from P0 to this point, which is returned as the second
            // item.
            var _ = Vector256.Sqrt(Vector256.Create(linie.Laengenquadrat(), 0d, linie.P0.AbstandsquadratZum(this), AbstandsquadratZum(linie.P1)));
            double linienlaenge = _.GetElement(0);
            Vector128<double> teilstrecken = Vector256.GetUpper(_);
			return (Math.Abs(linienlaenge - SIMD.Sum(in teilstrecken)) <= absToleranz.Tolerance, new(_[2]));
        }
		/// <summary>
		/// The same triangle-inequality test from two bare endpoints, without the box pre-check.
		/// </summary>
		internal bool IsAn(in Punkt linieP0, in Punkt linieP1, double absToleranz = DefaultToleranzFuerPunktAnLinie)
        {
            var _ = Vector256.Sqrt(Vector256.Create(linieP0.AbstandsquadratZum(in linieP1), 0d, AbstandsquadratZum(in linieP0), linieP1.AbstandsquadratZum(in this)));
            double linienlaenge = _.GetElement(0);
            Vector128<double> teilstrecken = Vector256.GetUpper(_);
			return Math.Abs(linienlaenge - SIMD.Sum(in teilstrecken)) <= absToleranz;
		}
		/// <summary>
		/// Uses the enum's integer value as the decimal count. The length difference must round to
		/// exactly 0, and there is no box pre-check.
		/// </summary>
		internal bool IsAn(in Linie linie, HexadezNumSys nachkommastellen)
        { byte dezimal = (byte)(int)nachkommastellen;
          var _ = Vector256.Sqrt(Vector256.Create(linie.Laengenquadrat(), 0d, AbstandsquadratZum(in linie.P0), linie.P1.AbstandsquadratZum(in this)));
            double linienlaenge = _.GetElement(0);
            Vector128<double> teilstrecken = Vector256.GetUpper(_);
            return Math.Round(linienlaenge - SIMD.Sum(in teilstrecken), dezimal) == 0;
        }
        /// <summary>
        /// Test for an axis-parallel line: the cross coordinate must match Quer, and the along
        /// coordinate must lie between Laengsmin and Laengsmax, each within the integer tolerance.
        /// </summary>
        internal bool IsAn(OrthoLinie linie, ushort toleranz = 0)
        {
            if (linie.IsVert) return Zahlen_.EqualsApprox<double>(X, linie.Quer, toleranz) && Zahlen_.IsZwischenT<double>(Y, linie.Laengsmax, linie.Laengsmin, toleranz);
            else return Zahlen_.EqualsApprox<double>(Y, linie.Quer, toleranz) && Zahlen_.IsZwischenT<double>(X, linie.Laengsmax, linie.Laengsmin, toleranz);
        }
        /// <summary>
        /// Exact version: the cross coordinate must equal Quer exactly.
        /// </summary>
        internal bool IsAn(OrthoLinie linie)
        {
            if (linie.IsVert) return X == linie.Quer && Zahlen_.IsZwischenT<double>(Y, linie.Laengsmax, linie.Laengsmin);
            else return Y == linie.Quer && Zahlen_.IsZwischenT<double>(X, linie.Laengsmax, linie.Laengsmin);
        }
        internal bool IstAn(OrthoLinie linie, double absToleranz)
        {
            // Chooses which coordinate runs across the line and which along it, so one code path
            // serves vertical and horizontal lines.
            var (quer, laengs) = linie.IsVert ? (X, Y) : (Y, X);
            // Quer must lie within ± tolerance of the point's cross coordinate.
            if (!Zahlen_.IsZwischenT<double>(linie.Quer, quer + absToleranz, quer - absToleranz)) return false;
            // The along coordinate is checked against the line's extent stretched by the
            // tolerance.
            var (qu, qo) = linie.GedehnteLaengs(new Linealsprung(absToleranz));
            return Zahlen_.IsZwischenT<double>(laengs, qo, qu);
        }
        internal bool IsAn(in Geradengleichung gl) => gl.GeloestDurch(this);
        /// <summary>
        /// Exact test: the squared centre distance must equal the squared radius to the last bit.
        /// </summary>
        internal bool IsAm(in Kreisbogen kreis) => OffsetVomKreisrand(in kreis) == 0;
		/// <param name="winkelbereichserweiterung"> Die Toleranz, die den Winkelbereich des Kreisbogens ausdehnt, sodass der Punkt eher am Kreis ist. Kann auch negativ übergeben werden.</param>
        [NichtGetestet("")]
        internal bool IsAm(in Kreisbogen kreis, TasksguenstigeToleranz<double> radiusgleichheitstoleranz, Vorzeichensoffenintervallstelle<double> winkelbereichserweiterung = default)
        {
            // The radius must match within tolerance first. Only then must the arc's angle range,
            // widened or narrowed by winkelbereichserweiterung, contain the inclination from the
            // centre to the point.
            if (Zahlen_.EqualsApprox<double>(kreis.Zentrum.AbstandZum(in this), kreis.Radius, radiusgleichheitstoleranz.Tolerance))
            {
                Grenzwerte<double> woOnKreisCheck = kreis.Grenzwinkel();
                   woOnKreisCheck = woOnKreisCheck.AusgedehntUm(winkelbereichserweiterung.Wert);
                return woOnKreisCheck.Miteinschliesst(Winkel.Inklination(kreis.Zentrum, this));
            }
                
            return false;
        }
        /// <summary>
        /// Exact border test. A point on a vertical side needs Y in the Y range; otherwise it must
        /// lie on a horizontal side within the X range. Corners pass through the first branch.
        /// </summary>
        public bool IsAm(in Rechteck rect)
        {
            if (X == rect.Xmin || X == rect.Xmax)
                return Y >= rect.Ymin && Y <= rect.Ymax;
            return (Y == rect.Ymin || Y == rect.Ymax) && X >= rect.Xmin && X <= rect.Xmax;
        }
        /// <summary>
        /// Tolerant border test: sides match within the tolerance, and the range along the side is
        /// widened by the same amount.
        /// </summary>
        public bool IsAm(in Rechteck r, double absToleranz)
        {
            if (Zahlen_.EqualsApprox<double>(X, r.Xmin, absToleranz) || Zahlen_.EqualsApprox<double>(X, r.Xmax, absToleranz))
            {
                return new Range(r.Ymin, r.Ymax, absToleranz).Miteinschliesst(this.Y);
            }
            else if (Zahlen_.EqualsApprox<double>(Y, r.Ymin, absToleranz) || Zahlen_.EqualsApprox<double>(Y, r.Ymax, absToleranz))
            {
                return new Range(r.Xmin, r.Xmax, absToleranz).Miteinschliesst(X);
            }
            return false;
        }
        /// <summary>
        /// Builds one edge per corner in a stack buffer sized to the corner count, then tests those
        /// edges.
        /// </summary>
        public bool IsAm<T>(Span<T> polygon, Bool3states polyIsRect = Bool3states.Undef, double toleranz = DefaultToleranzFuerPunktAnLinie) where T : IPunkt
        {
            Span<Linie> kanten = stackalloc Linie[polygon.Length];
            Polygon.Kanten<T>(polygon, ref kanten);
            return IsAm(kanten, polyIsRect, toleranz);
        }
        public bool IsAm(Span<Linie> polygon, Bool3states polyIsRect = Bool3states.Undef, double toleranz = DefaultToleranzFuerPunktAnLinie)
        {
            // Undef runs IsRechteck first, True skips it, and Contra forces the edge loop. A
            // rectangle is tested against its frame with the tolerance.
            if (polyIsRect != Bool3states.Contra && (polyIsRect == Bool3states.True || Rechteck.IsRechteck(polygon)))
                return this.IsAm(new Rechteck(polygon), toleranz);

            for (int i = 0; i < polygon.Length; i++)
                if (IsAn_(in polygon[i], toleranz)) return true;
            return false;
        }
        /// <summary>
        /// The caller states whether the polygon is a rectangle and supplies its frame, skipping
        /// both IsRechteck and building the frame.
        /// </summary>
        public bool IsAm(Span<Linie> polygon, bool polyIsRect, in Rechteck rahmen, double toleranz = DefaultToleranzFuerPunktAnLinie)
        {
            if (polyIsRect) return this.IsAm(in rahmen, toleranz);
            for (int i = 0; i < polygon.Length; i++)
                if (IsAn_(in polygon[i], toleranz)) return true;
            return false;
        }
        
        /// <summary>
        /// On success, polygonDabei holds the index of the first matching polygon; when none
        /// matches, it is set to -1. With excludeParent set, the parent is skipped by Id.
        /// </summary>
        public bool IsAnEinemVon(List<Polygon> polygone, out Index polygonDabei, int punktParentId = -123, bool excludeParent = true)
        {
            polygonDabei = 0;
            while (polygonDabei < polygone.Count)
            { var item = polygone[(int)polygonDabei];
                if (!excludeParent || item.Id != punktParentId)
                    if (IsAm<Punkt>(item.Knoten))
                        return true;
                polygonDabei = (int)polygonDabei + 1;
            }
            polygonDabei = -1;
            return false;
        }
        /// <summary>
        /// Skips lines whose Id equals ausnahmeId. The first on-line match ends the scan.
        /// </summary>
        public bool IsAnEinerVon(ReadOnlySpan<Linie> linien, int ausnahmeId = -1_234_567_890, double absToleranz = DefaultToleranzFuerPunktAnLinie)
        {
            for (int i = 0; i < linien.Length; i++)
            { Linie item = linien[i];
                if (item.Id == ausnahmeId) continue;
                if (IsAn_(in item, absToleranz)) return true;
            }
            return false;
        }
        #region Ortholinie
        /// <summary>
        /// Exact test for a shared X or Y, so that a line to p2 would be axis-parallel.
        /// </summary>
        internal bool BildetOrtholinieMit(in Punkt p2) => X == p2.X || Y == p2.Y;
        /// <summary> Gibt den Index des ersten der beiden Punkte zurück, der beim Verschieben um den Versuchswert im Polygon ankommt, sonst -1.
		/// </summary>
        internal static int IndOfPtCloserToCenterOf(Punkt[] poly, int iP1, int iP2, double versuchWert, bool versuchWertIsDx, out Koordinatenbewegung verschiebungsRicht, bool checkPointOnPoly = false)
		{
			// The frame is built once. iP1 is tried first and returned on success, and only then
			// iP2. The out direction comes from the last attempt.
			var rect = new Rechteck(poly);
			if (poly[iP1].KommtImPolyAnBeimVerschiebenUm(versuchWert, versuchWertIsDx, poly, out verschiebungsRicht, checkPointOnPoly, in rect)) return iP1;
			else if (poly[iP2].KommtImPolyAnBeimVerschiebenUm(versuchWert, versuchWertIsDx, poly, out verschiebungsRicht, checkPointOnPoly, in rect)) return iP2;
			else return -1;
		}

		/// <summary>
		/// Splits the polygon's range on one axis into an upper and a lower part and picks the
		/// index whose move heads toward the middle. If both points are in the upper part, the
		/// smaller coordinate is returned with Ab. If both are in the lower part, the larger one is
		/// returned with Auf.
		/// </summary>
		internal static int IndOfPtCloserToCenterOf(Punkt[] poly, int iP1, int iP2, bool inXSI, out Koordinatenbewegung richtZurMitte)
		{
			var wic = inXSI;
            Range gesamtRange = new Range(poly, wic);
            Range innereRange = gesamtRange.ObererBereich(), aussereRange = gesamtRange.UntererBereich();
			double iP1Cord, iP2Cord;
			if (wic == true) { iP1Cord = poly[iP1].X; iP2Cord = poly[iP2].X; }
			else { iP1Cord = poly[iP1].Y; iP2Cord = poly[iP2].Y; }

			// When the points straddle the split, their distances to the upper part's start Von
			// decide. If the higher point is nearer, it is returned with Ab; otherwise the lower
			// point is returned with Auf.
			if (innereRange.Miteinschliesst(iP1Cord) && innereRange.Miteinschliesst(iP2Cord))
			{
				richtZurMitte = Koordinatenbewegung.Ab;
                if (iP1Cord < iP2Cord) return iP1;
				else return iP2;
			}
			else if (aussereRange.Miteinschliesst(iP1Cord) && aussereRange.Miteinschliesst(iP2Cord))
			{
				richtZurMitte = Koordinatenbewegung.Auf;
                if (iP1Cord > iP2Cord) return iP1;
				else return iP2;
			}
            else if (iP1Cord > iP2Cord)
            { if (iP1Cord - innereRange.Von < innereRange.Von - iP2Cord) { richtZurMitte = Koordinatenbewegung.Ab; return iP1; }
				else { richtZurMitte = Koordinatenbewegung.Auf; return iP2; } }
			else
            { if (iP2Cord - innereRange.Von < innereRange.Von - iP1Cord) { richtZurMitte = Koordinatenbewegung.Ab; return iP2; }
				else { richtZurMitte = Koordinatenbewegung.Auf; return iP1; } }
		}
		#endregion
		/// <summary>
		/// Gibt den Punkt entlang einer Richtung mit besonderer Entfernung zurück, sog. Translation!
		/// </summary>
		public Punkt NaechsterInRichtung(Einheitsvektor richtung, double entfernung) => new(X + richtung.Xratio * entfernung, Y + richtung.Yratio * entfernung);
        /// <summary>
        /// Applies each (direction, distance) step in order, starting each from the previous
        /// result. An empty route returns this point.
        /// </summary>
        public Punkt NaechsterInEinheitsrichtung(params ReadOnlySpan<(Vektor Richtung, double Entfernung)> route)
        {
            Punkt result = this;
		    foreach (var (Richtung, Entfernung) in route) result = result.NaechsterInEinheitsrichtung(in Richtung, Entfernung);
            return result;
        }
        /// <summary>
        /// Gibt den Punkt entlang einer Richtung mit besonderer Entfernung zurück, sog. Translation!
        /// </summary>
        public Punkt3D NaechsterInEinheitsrichtung([Einheitslänge] in Vektor3D einheitsvektor, double entfernung)
        {
            // Lifts the point to 3D at z = 0 before moving, so a direction with a Z part yields a
            // nonzero Z.
            return ToPunkt3D(0).NaechsterInEinheitsrichtung(einheitsvektor, entfernung);
        }
		/// <summary>
		/// Moves the point parallel to an axis until it meets the infinite line. With
		/// vertikalProjektionRichtung, X is kept and Y is solved; otherwise Y is kept and X is
		/// solved. The endpoints are sorted first, so the triangle is built in a fixed order.
		/// </summary>
		public Punkt ProjektionAufGleichungVon(in Linie nichtKollinearGerade, bool vertikalProjektionRichtung)
		{ Punkt p0, p1;
			if (vertikalProjektionRichtung)
			{
                if (nichtKollinearGerade.P0.Y < nichtKollinearGerade.P1.Y) { p0 = nichtKollinearGerade.P0; p1 = nichtKollinearGerade.P1; }
				else { p0 = nichtKollinearGerade.P1; p1 = nichtKollinearGerade.P0; }
				// Scales the X offset from p0 through the similar right triangle built from the
				// line's Y and X spans, then adds the result to p0.Y.
				double resY = p0.Y + new Rechtdreieck(p1.Y - p0.Y, p1.X - p0.X).AenlichkeitGegenKathete(this.X - p0.X);
				return new(X, resY);
			}
			else
            { if (nichtKollinearGerade.P0.X < nichtKollinearGerade.P1.X) { p0 = nichtKollinearGerade.P0; p1 = nichtKollinearGerade.P1; }
				else { p0 = nichtKollinearGerade.P1; p1 = nichtKollinearGerade.P0; }
				double resX = p0.X + new Rechtdreieck(p1.X - p0.X, p1.Y - p0.Y).AenlichkeitGegenKathete(this.Y - p0.Y);
				return new(resX, Y);
			}
		}
		
        /// <summary>
        /// Drops the perpendicular onto an axis-parallel line by copying Quer into the cross
        /// coordinate. The flag tells whether the foot lies within the line's extent.
        /// </summary>
        internal Punkt ProjektionAuf(OrthoLinie linie, out bool projektierterPtIsAnLinie)
        { Punkt projizierterPt;
            if (linie.IsVert)
            {
                projizierterPt = new(linie.Quer, this.Y);
                projektierterPtIsAnLinie = Zahlen_.IsZwischenT<double>(projizierterPt.Y, linie.Laengsmax, linie.Laengsmin);
            }
            else
            {
                projizierterPt = new(this.X, linie.Quer);
                projektierterPtIsAnLinie = Zahlen_.IsZwischenT<double>(projizierterPt.X, linie.Laengsmax, linie.Laengsmin);
            }
            return projizierterPt;
        }
		/// <summary>
		/// Finds the perpendicular foot on the infinite line. The vector to P0 is projected onto
		/// the line's normal, and the point moves along that projected direction by the scalar's
		/// absolute value.
		/// </summary>
		public Punkt ProjektionAufGleichungVon(in Linie linie)
        {
			var lot = this.VektorZu(linie.P0);
			// A zero vector means this point is P0 and so already on the line.
			if (lot.Betrag() == 0) return this;
			Vektor senkrechte = linie.ToVektor();
			senkrechte = senkrechte.Perpendikular();
			var (projektion, skalar) = lot.ProjektionAuf(senkrechte);
			// A zero projection means the vector to P0 runs along the line, so the point is
			// already on it.
			if (projektion.Betrag() == 0) return this;

			lot = projektion.Normiert();
			var result = this.NaechsterInEinheitsrichtung(in lot, skalar.Abs());
			return result;
		}
        /// <summary>
        /// Parametric projection: the vector from the equation's point P to this point is projected
        /// onto the direction V, and the Wert of the third item is the parameter passed to
        /// NaechsterPunktMitSkalar.
        /// </summary>
        public Punkt ProjektionAuf(in Vektorgleichung ziel)
        {
            ref readonly Vektorgleichung zielLotgerade = ref ziel;
            Vektor sklaxo = ziel.P.VektorZu(in this);
            var (_, _, lotKeinNenner_WV) = sklaxo.ProjektionsdatenAuf(in ziel.V);

            return zielLotgerade.NaechsterPunktMitSkalar(lotKeinNenner_WV.Wert);
        }

        /// <summary>
        /// Returns the foot on the infinite line, plus an on-segment flag from IsAn with its
        /// default of one decimal.
        /// </summary>
        [Deprecated_("11.08.2026, Ersatz: unten")]
        public Punkt ProjektionAuf(in Linie linie, out bool projizierterPtIsDaran)
        {
            Punkt klaxoProjiziert = ProjektionAufGleichungVon(in linie);
            
            projizierterPtIsDaran = klaxoProjiziert.IsAn(linie);
            return klaxoProjiziert;
        }
        /// <param name="zulKnotenentfernungZumProjizierterPtAnLinie"> Toleranz zum _Rohwert<=abstandVomP0 (Abstand zum projizierten Punkt auf die Gleichung, gemessen vom ersten beim Aufruf angegebenen Punkt der Gleichung) zwischen 0 und Vektorlänge</param>
        public (Punkt, bool, AngabewertOrNaN<double>) ProjektionAuf(in Linie linie, [Optional, DefaultParameterValue(DefaultToleranzFuerPunktAnLinie)] TasksguenstigeToleranz<double> zulKnotenentfernungZumProjizierterPtAnLinie, bool abstandP0zumProjizierter_unbedingtBerechnen = false)
        { Punkt klaxoProjiziert = ProjektionAufGleichungVon(in linie);
            (bool projizierterPtIsDaran, AngabewertOrNaN<double>
		  abstandP0zumProjProjizSquare) = klaxoProjiziert.IstAn(in linie,
		  (TasksguenstigeToleranz<double>)zulKnotenentfernungZumProjizierterPtAnLinie.Tolerance, abstandP0zumProjizierter_unbedingtBerechnen);
            // Returns the foot, whether it lies on the segment within the tolerance, and the
            // second value of IstAn, which is the distance from P0 to the foot as IstAn computes
            // it.
            return (klaxoProjiziert, projizierterPtIsDaran, abstandP0zumProjProjizSquare);
        }
        
        /// <summary>
        /// Returns the shortest line from this point to the line.
        /// </summary>
        public Linie LotZur(in Linie ziel)
        {
            // Line from this point to its foot on the infinite line through ziel. For a point
            // already on that line, both ends coincide.
            var ziel_Lotgerade = ProjektionAufGleichungVon(in ziel);
            return new(this, ziel_Lotgerade);
        }
        /// <summary>
        /// Gibt alias für NaechsterPunktInRichtungUm zurück, was bedeutet entlangGedehnt = translatiert`+=ein Vielfaches der Entfernung in Richtungseinheitsvektor
        /// </summary>
        internal Punkt GedehntEntlang(in Vektor richtungEinheitsvektor, double entfernung) => NaechsterInEinheitsrichtung(richtungEinheitsvektor, entfernung);
        
        /// <summary>
        /// Swaps X and Y, turning (1, 2) into (2, 1), a reflection across the line X = Y.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public Punkt KoordGetauscht() => new(Y, X);
        /// <summary>
        /// Scales about the origin and rounds each result to nkommastellen decimals.
        /// </summary>
        public Punkt Skaliert(double faktor, byte nkommastellen) => new(Math.Round(X * faktor, nkommastellen), Math.Round(Y * faktor, nkommastellen));
        /// <summary>
        /// inGrad decides whether winkel is read as degrees or as radians.
        /// </summary>
        public Punkt Gedreht(double winkel, bool inGrad, in Punkt zentrum)
        {
            return Gedreht(new Winkel<double>(winkel, inGrad), in zentrum);
        }
        public Punkt Gedreht(Winkel<double> winkel, in Punkt zentrum)
        {
            // Rotates the offset from the centre and adds the centre back, so the centre stays
            // fixed.
            Vektor gedreht = new Vektor(this.X - zentrum.X, this.Y - zentrum.Y).GedrehtUm(winkel);
            return new Punkt(gedreht.X + zentrum.X, gedreht.Y + zentrum.Y);
        }
        /// <see cref="Punkt.Skaliert(double, byte)"/>
        internal Punkt GedrehtUmRad(double angleRad, in Punkt zentrum = default) => Gedreht(angleRad, false, in zentrum);
        /// <param name="ptAnSpiegelLinie"> Der <b>beliebige Punkt an</b> der <b>Spiegel</b><i> (Linie)</i>.</param>
        internal Punkt Gespiegelt(double winkel, in Punkt ptAnSpiegelLinie)
        {
            // Reflects the offset from the mirror point with twice the line angle, given in
            // degrees, then shifts it back.
            Vektor gespiegelt = new Vektor(this.X - ptAnSpiegelLinie.X, this.Y - ptAnSpiegelLinie.Y).GespiegeltGrad(2 * winkel);
            return new Punkt(gespiegelt.X + ptAnSpiegelLinie.X, gespiegelt.Y + ptAnSpiegelLinie.Y);
        }
        /// <summary>
        /// Reflects across the infinite line. PerpendikularGerade yields the perpendicular and a
        /// signed offset, and the point moves twice that offset's magnitude against the normalized
        /// perpendicular.
        /// </summary>
        public Punkt GespiegeltAn(in Linie spiegelLinie)
        { (Vektor Lotgerade, WertvorzeichenAngabe<double> Spiegelvektor_positiviertLotgerade)
            = spiegelLinie.PerpendikularGerade(in this);
          Vektor lotrichtung = Lotgerade.Normiert();
          var spiegelpkt = this.NaechsterInEinheitsrichtung(in lotrichtung, -2 * Spiegelvektor_positiviertLotgerade.Abs());
          return spiegelpkt;
        }
        /// <summary>
        /// Exact collinearity: the chain's signed doubled area must be exactly 0.
        /// </summary>
        internal static bool KollinearitaetBesteht_Hochgenauigkeit(params ReadOnlySpan<Punkt> streckenzug) => Polygon.Vorzeichenbehaftete2malFlaeche(streckenzug) == 0;
        /// <summary>
        /// Tolerant collinearity from the triangle's enclosed angles. Three collinear points give
        /// two angles near 0 and one near π, so exactly two angles within tolerance of 0 means
        /// collinear.
        /// </summary>
        internal static unsafe bool KollinearitaetBesteht(in Punkt p0, in Punkt p1, in Punkt p2, [Optional, DefaultParameterValue(0.05)] RechtsoffenIntervall01stelle<double> nullerweiterung)
        {
			// A stack array lets the three points be passed as a ReadOnlySpan without heap
			// allocation.
			Punkt* punkte = stackalloc Punkt[3] { p0, p1, p2 };
			Span<double> winkel = stackalloc double[3];
			Polygon.EingeschlosseneWinkelRad(new ReadOnlySpan<Punkt>(punkte, 3), ref winkel, Orientation(in p0, in p1, in p2));
            // Folds angles close to 2π to 0 so they count as zero angles.
            for (int i = 0; i < winkel.Length; i++) if (Winkel.EqualsApprox<double>(winkel[i], 2 * Math.PI)) winkel[i] = 0.0;
            // Counts the angles that equal 0 within nullerweiterung, which defaults to 0.05.
            return CollectionExts.Count(winkel, CircaGleichheit<double, double>.Zahlrechner<double>(nullerweiterung.Wert), 0d) == 2;
		}
		/// <summary>
		/// Exact check: a tiny offset in one coordinate breaks it, as it does for the horizontal
		/// version.
		/// </summary>
		public static bool KollinearitaetBestehtVertikal(in Punkt p0, in Punkt p1, in Punkt p2) => p0.X == p1.X && p1.X == p2.X;
        public static bool KollinearitaetBestehtHorizontal(in Punkt p0, in Punkt p1, in Punkt p2) => p0.Y == p1.Y && p1.Y == p2.Y;
		public static bool SindImUZS(in Punkt p0, in Punkt p1, in Punkt p2) => Orientation(in p0, in p1, in p2) == Orientierung.UZS;
		/// <summary>
		/// The sign of the GesamtAbfolge sum decides the turn: positive gives UZS, negative GUZS,
		/// and exactly 0 Kollinear.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static Orientierung Orientation(in Punkt p0, in Punkt p1, in Punkt p2) => Dreieck.GesamtAbfolge_DeltaXmalSummeY(in p0, in p1, in p2)
                .Identity(out double dreiDGesamtAbfSum) > 0 ? Orientierung.UZS  : dreiDGesamtAbfSum < 0 ? Orientierung.GUZS : Orientierung.Kollinear;

        #endregion

        #endregion



        #region V. Überschreibungsmethoden

        /// <summary>
        /// Formats X and Y with the current culture and joins them with ", ". Under the invariant
        /// number format, (1.5, 2) becomes "1.5, 2".
        /// </summary>
        public override string ToString() => $"{X}{KoordinatentrennerDSV}{Y}";

        #endregion



        #region VIII. Hilfsmethoden

        /// <param name="koordinatentrenner"> default bestehend aus <code>",<u>(Blank)</u>"</code></param>
        /// <param name="puffer"> Größe VernuenftigeMaxZeichenlaengeDSV = 74 </param>
        internal ReadOnlySpan<char> ToSpanEN([Ermittlung("VernuenftigeMaxZeichenlaengeDSV")] Span<char> puffer, ReadOnlySpan<char> zahlformat = "",
                                             ReadOnlySpan<char> koordinatentrenner = ", ")
        {
            // Writes X at the buffer start, then the separator, then Y into the remaining slice,
            // tracking the end in i. The buffer must be large enough for all three parts.
            Index i = (Index)Zahlen_.ToSpanEN<double>(X, puffer, zahlformat).Length;
            i += CollectionExts.CopyTo(koordinatentrenner, puffer, i).Count;
            i += Zahlen_.ToSpanEN<double>(Y, puffer.Slice(i.Wert), zahlformat).Length;
            // Returns just the written part. It lives in the caller's buffer and is valid only as
            // long as that buffer is.
            return puffer.Slice(0, i.Wert);
        }
        /// <summary>
        /// Requires at least two non-empty parts after splitting on koordinatentrenner. Only the
        /// first two are parsed. With a two-slot buffer the second range takes the whole remainder,
        /// so "1, 2, 3" hands "2, 3" to the Y parse.
        /// </summary>
        internal static bool TryParse(ReadOnlySpan<char> koordinatenDSV, Span<System.Range> puffer, out Punkt punkt, string koordinatentrenner = ", ")
        {
            if (koordinatenDSV.Split(puffer, koordinatentrenner.AsSpan(), StringSplitOptions.RemoveEmptyEntries) >= 2)
			{
				if (Zahlen_.TryParse(koordinatenDSV[puffer[0]], out double x))
                    if (Zahlen_.TryParse(koordinatenDSV[puffer[1]], out double y)) { punkt = new(x, y); return true; }
			}
			// On failure the out point is (0, 0), not DefaultUngueltig.
			punkt = default;
            return false;
		}
		#endregion
    }
}
