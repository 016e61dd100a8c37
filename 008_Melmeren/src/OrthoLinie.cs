/*
 * Represents an axis-parallel segment as one cross coordinate Quer and a longitudinal range
 * Laengsmin..Laengsmax, where IsVert decides the mapping: vertical means Quer is X and the range
 * runs along Y, horizontal means Quer is Y and the range runs along X. Constructors and the
 * NeuSetze overloads turn points into this form, while Pmin, Pmax, Mitte, Knoten and ToLinie turn
 * it back into X/Y points; the LSKS variants always return (Quer, Laengs) as if the line were
 * vertical. Mutators shift, scale, stretch, merge, rotate, round and mirror the coordinates in
 * place. The query methods test ordering against bars, groups and trapezoids, longitudinal
 * overlap, and crossings with other ortho lines, general lines, polygons, trapezoids and
 * rectangles, most of them with the absolute tolerance from AppGlobals.Einstell.LaengenmaszGenakt.
 * Equality and the hash use only Quer, Laengsmin and Laengsmax, and CompareTo orders by length.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics;
using static System.Math;
namespace Melmeren
{
    /// <summary>
    /// Bisher nur Nutzung für den Kollisionsknoten vom <see cref="AlgBinPackung_Winkel"/>-Algorithmus 
    /// und für den <see cref="Trapez"/> als Grundkante in disen und auch sonst.<br></br>
    /// DrehenUm ist in diesem Zusammenhang experimentell
    /// </summary>
    [DebuggerDisplay("{Quer}, {Laengsmin}, {Laengsmax}")]
    public partial class OrthoLinie : ICloneable<OrthoLinie>, IComparable<OrthoLinie>, IEquatable<OrthoLinie>
    {
        /// <summary>
        /// Quer is the coordinate across the line (X when IsVert, otherwise Y); Laengsmin and
        /// Laengsmax bound it along the other axis. Most methods expect Laengsmin &lt;= Laengsmax,
        /// but several constructors and TransformToGKSimBauteil store the ends as given;
        /// LaengsmaszKontrollieren restores the order.
        /// </summary>
        [Key] // mit ORM als Schlüssel deklarieren
        public double Quer, Laengsmin, Laengsmax;
        /// <summary>
        /// Set only by constructors; the parameterized ones default it to -1, and Clone, TeilenAm
        /// and SchneidenDurch pass it on to the new pieces.
        /// </summary>
        public readonly int Id;
        /// <summary>
        /// Chooses which point axis Quer maps to; Equals, GetHashCode and EqualsApprox ignore it.
        /// </summary>
        public bool IsVert;

        /// <summary>
        /// nicht besonders verwendet, so liegt ein Trapez in diesem falle "flach" auf seiner Laengsachse, nebeneinander mehrere Stäbe mit etwa Nennhöhen- Abstand. 
        /// Grund: für Visualisierung (TekstemdParts)</summary>
        [Ermittlung("Genau gleich wie QuerrichtungsInklination")]
        public double QuerrichtungsInklination;

        /// <summary>
        /// Leaves every coordinate at 0, IsVert false and Id at 0 rather than -1.
        /// </summary>
        public OrthoLinie()
        {

        }
        /// <summary>
        /// Hands the range on as Max then Min because the target constructor takes (quer,
        /// laengsMax, laengsMin).
        /// </summary>
        public OrthoLinie(double quer, Grenzwerte<double> laengs, bool isVert = false, int id = -1) : this(quer, laengs.Max, laengs.Min, isVert, id)
        {

        }
        /// <summary>
        /// Stores both ends as given without ordering them, so a swapped pair must be corrected
        /// with LaengsmaszKontrollieren.
        /// </summary>
        public OrthoLinie(double quer, double laengsMax, double laengsMin, bool isVert, int id = -1)
        {
            Quer = quer;
            Laengsmin = laengsMin;
            Laengsmax = laengsMax;
            Id = id;
            IsVert = isVert;
        }
        /// <summary>
        /// Anchors one end at laengs and derives the other from laenge; e.g. laengs 10, laengsIsMin
        /// false, laenge 4 gives the range 6..10.
        /// </summary>
        public OrthoLinie(double quer, double laengs, bool laengsIsMin, double laenge, bool isVert, int id = -1)
        {
            Quer = quer;
            Id = id;
            IsVert = isVert;
            if (laengsIsMin) { Laengsmin = laengs; Laengsmax = (laengs + laenge); }
            else { Laengsmax = laengs; Laengsmin = (Laengsmax - laenge); }
        }

        /// <summary>
        /// Takes Quer from the point's X for a vertical line and from Y otherwise, the point's
        /// other coordinate becoming the anchored end.
        /// </summary>
        internal OrthoLinie(in Punkt pt, bool ptIsMin, double laenge, bool isVert, int id = -1)
        {
            Id = id;
            IsVert = isVert;
            if (ptIsMin)
            {
                if (isVert)
                {
                    Quer = pt.X;
                    Laengsmin = pt.Y;
                }
                else
                {
                    Quer = pt.Y;
                    Laengsmin = pt.X;
                }
                Laengsmax = Laengsmin + laenge;
            }
            else
            {
                if (isVert)
                {
                    Quer = pt.X;
                    Laengsmax = pt.Y;
                }
                else
                {
                    Quer = pt.Y;
                    Laengsmax = pt.X;
                }
                Laengsmin = Laengsmax - laenge;
            }
        }

        /// <summary>
        /// Orientation is inferred from the two points by NeuSetze(p0, p1).
        /// </summary>
        internal OrthoLinie(in Punkt p0, in Punkt p1, int id = -1)
        {
            Id = id;
            NeuSetze(p0, p1);
        }

        internal OrthoLinie(in Punkt p0, in Punkt p1, bool isVert, int id = -1)
        {
            Id = id;
            IsVert = isVert;
            NeuSetze(p0, p1, isVert);
        }

        /// <summary>
        /// Quer is taken from p0 alone, so p1's cross coordinate is dropped; the two longitudinal
        /// values are turned into Min and Max through Grenzwerte.New_Checked, so the point order
        /// does not matter.
        /// </summary>
        public void NeuSetze(in Punkt p0, in Punkt p1, bool isVert)
        {
            IsVert = isVert;

            if (isVert)
            {
                Quer = p0.X;
                Grenzwerte<double> yGrenzen = Grenzwerte<double>.New_Checked(p0.Y, p1.Y);
                Laengsmin = yGrenzen.Min;
                Laengsmax = yGrenzen.Max;
            }
            else
            {
                Quer = p0.Y;
                Grenzwerte<double> xGrenzen = Grenzwerte<double>.New_Checked(p0.X, p1.X);
                Laengsmin = xGrenzen.Min;
                Laengsmax = xGrenzen.Max;
            }
        }

        /// <summary>
        /// verwendet AmNaechstenAchse()
        /// </summary>
        /// <param name="p0"></param>
        /// <param name="p1"></param>
        internal void NeuSetze(in Punkt p0, in Punkt p1)
        {
            // Exactly equal X gives vertical and exactly equal Y gives horizontal; two identical
            // points hit the first test and become vertical. Only for slanted input does
            // Linie.AmNaechstenAchse choose, with ETA meaning vertical.
            if (p0.X == p1.X)
            {
                IsVert = true;
                NeuSetze(p0, p1, IsVert);
                return;
            }
            else if (p0.Y == p1.Y)
            {
                IsVert = false;
                NeuSetze(p0, p1, IsVert);
                return;
            }
            IsVert = (Linie.AmNaechstenAchse(p0, p1) == Hauptrichtung.ETA);
            NeuSetze(p0, p1, IsVert);
        }

        /// <summary>
        /// Overwrites the coordinates only; IsVert and Id stay as they are, and the ends are stored
        /// in the order given.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void NeuSetze(double quer, double laengsMax, double laengsMin)
        {
            Quer = quer;
            Laengsmin = laengsMin;
            Laengsmax = laengsMax;
        }

        /// <summary>
        /// Only Quer and Laengsmax change, so Laengsmin stays put and the length follows. A
        /// vertical line takes Quer from masze.X and Laengsmax from masze.Y; a horizontal one takes
        /// Quer from masze.Y and Laengsmax from masze.X.
        /// </summary>
        internal void NeuSetzeQuerUndLaengsmax(in Punkt masze)
        {
            if (IsVert)
            {
                var lm = masze.X;
                var q = masze.Y;
                Quer = lm;
                Laengsmax = q;
            }
            else
            {
                var q = masze.Y;
                var lm = masze.X;
                Quer = q;
                Laengsmax = lm;
            }
        }

        /// <summary>
        /// setzt nur Laengs neu wenn Laengsmax kleiner als Laengsmin
        /// </summary>
        public void LaengsmaszeKontrollieren(out bool angepasst)
        {
            // Swaps reversed ends and reports it; e.g. Laengsmin 8 and Laengsmax 3 become 3 and 8
            // with angepasst true. Equal ends are left alone and report false.
            if (angepasst = (Laengsmin > Laengsmax))
                (Laengsmax, Laengsmin) = (Laengsmin, Laengsmax);
        }

        /// <summary>
        /// Copies every field except QuerrichtungsInklination, which starts at 0 in the copy.
        /// </summary>
        public virtual OrthoLinie Clone()
        {
            return new OrthoLinie(Quer, Laengsmax, Laengsmin, IsVert, Id);
        }

        /// <summary>
        /// Hashes the same three coordinates that Equals compares, so equal lines hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(Quer, Laengsmin, Laengsmax);
        }

        /// <summary>
        /// Exact comparison of the three coordinates; a vertical and a horizontal line with the
        /// same numbers count as equal.
        /// </summary>
        public virtual bool Equals(OrthoLinie? l2)
        {
            return Quer == l2.Quer && Laengsmin == l2.Laengsmin && (Laengsmax == l2.Laengsmax);
        }
        /// <summary>
        /// Each of the three coordinates may differ by at most absToleranz; orientation and Id are
        /// not compared.
        /// </summary>
        public static bool EqualsApprox(OrthoLinie l1, OrthoLinie l2, double absToleranz)
        {
            return l1.Quer.EqualsApprox(l2.Quer, absToleranz)
                && l1.Laengsmin.EqualsApprox(l2.Laengsmin, absToleranz) && l1.Laengsmax.EqualsApprox(l2.Laengsmax, absToleranz);
        }
        public override bool Equals(object? obj)
        {
            return (obj is OrthoLinie o) && Equals(o);
        }

        /// <summary>
        /// Builds a comparer on Laengsmin when min is true, otherwise on Laengsmax; the other
        /// coordinates play no part.
        /// </summary>
        internal static Comparer<OrthoLinie> GleichheitErmittlerFuerSortByLaengs(bool min)
        {
            return (min) ? Comparer<OrthoLinie>.Create((a, b) => a.Laengsmin.CompareTo(b.Laengsmin)) : Comparer<OrthoLinie>.Create((a, b) => a.Laengsmax.CompareTo(b.Laengsmax));
        }
        /// <summary>
        /// Orders by Laenge(), so lines of equal length compare as 0 whatever their position.
        /// </summary>
        public int CompareTo(OrthoLinie? l2)
        {
            return this.Laenge().CompareTo(l2.Laenge());
        }

        public static int QuerComparison<T>(T a, T b) where T : OrthoLinie
        {
            return a.Quer.CompareTo(b.Quer);
        }
        public static int IdComparison<T>(T a, T b) where T : OrthoLinie
        {
            return a.Id.CompareTo(b.Id);
        }
        public static double QuerSelektor<T>(T instanz) where T : OrthoLinie
        {
            return instanz.Quer;
        }
        public static double LaengsminSelektor<T>(T instanz) where T : OrthoLinie
        {
            return instanz.Laengsmin;
        }
        public static double LaengsmaxSelektor<T>(T instanz) where T : OrthoLinie
        {
            return instanz.Laengsmax;
        }
        /// <param name="laengsminLHS"><see langword="true"/>: (<see cref="LaengsminSelektor{T}"/>, <see cref="LaengsmaxSelektor{T}"/>), 
        /// <see langword="false"/>:(<see cref="LaengsmaxSelektor{T}"/>, <see cref="LaengsminSelektor{T}"/>)
        /// </param>
        public static (Func<OrthoLinie, double>, Func<OrthoLinie, double>) LaengsSelektor(bool laengsminLHS)
        {
            // The first selector of the pair is the left-hand side of the caller's comparison.
            if (laengsminLHS)
                return (LaengsminSelektor, LaengsmaxSelektor);
            else
                return (LaengsmaxSelektor, LaengsminSelektor);
        }
        public static int LaengsminComparison<T>(T a, T b) where T : OrthoLinie
        {
            return a.Laengsmin.CompareTo(b.Laengsmin);
        }
        /// <summary>
        /// Hands back the Quer selector and, through the out tuple, a primary comparison on Quer
        /// and a secondary one on Laengsmin for ties.
        /// </summary>
        public static Func<T, double> QuerZweustufigeSelektoren<T>(out (Comparison<T> querErstSekundaer, Comparison<T> laengsMinFallbackSekundaer) vergleicher) where T : OrthoLinie
        {
            vergleicher = (QuerComparison<T>, LaengsminComparison<T>);
            return QuerSelektor;
        }
        public static int IdSelektor<T>(T instanz) where T : OrthoLinie
        {
            return instanz.Id;
        }
        public static Punkt PminSelektor<T>(T instanz) where T : OrthoLinie
        {
            return instanz.Pmin();
        }
        public static Punkt PminLSKSSelektor<T>(T instanz) where T : OrthoLinie
        {
            return instanz.PminLSKS();
        }
        public static Punkt PmaxSelektor<T>(T instanz) where T : OrthoLinie
        {
            return instanz.Pmax();
        }
        public static Punkt PmaxLSKSSelektor<T>(T instanz) where T : OrthoLinie
        {
            return instanz.PmaxLSKS();
        }
        public static bool IsVertSelektor<T>(T instanz) where T : OrthoLinie
        {
            return instanz.IsVert;
        }

        internal static void SetzeIsVertFalse<T>(T instanz) where T : OrthoLinie
        {
            instanz.IsVert = false;
        }

        /// <summary>
        /// Math.Round without a mode rounds midpoints to even, e.g. 2.5 to 0 decimals gives 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void LaengsRunden(byte dezimal)
        {
            Laengsmax = Round(Laengsmax, dezimal);
            Laengsmin = Round(Laengsmin, dezimal);
        }
        /// <summary>
        /// Rounds the ends through LaengsRunden first and then Quer, all to the same number of
        /// decimals with midpoints to even.
        /// </summary>
        internal void Runden(byte dezimal)
        {
            LaengsRunden(dezimal);
            Quer = Round(Quer, dezimal);
        }
        /// <summary>
        /// Lets Quer and the longitudinal ends use different decimal counts and defaults to
        /// AwayFromZero, so 2.5 to 0 decimals gives 3 here and 2 in Runden(byte).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void Runden((byte anzQkommast, byte anzLAkommast) anzNkommast, MidpointRounding strategie = MidpointRounding.AwayFromZero)
        {
            this.Quer = Round(Quer, anzNkommast.anzQkommast, strategie);
            this.Laengsmin = Round(Laengsmin, anzNkommast.anzLAkommast, strategie);
            this.Laengsmax = Round(Laengsmax, anzNkommast.anzLAkommast, strategie);
        }
        /// <summary>
        /// Maps the lower end back to X/Y: (Quer, Laengsmin) when vertical, (Laengsmin, Quer) when
        /// horizontal.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public Punkt Pmin()
        {
            if (IsVert)
                return new (Quer, Laengsmin);
            return new(Laengsmin, Quer);
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public Punkt Pmax()
        {
            if (IsVert)
                return new (Quer, Laengsmax);
            return new (Laengsmax, Quer);
        }

        /// <summary>
        /// Ignores IsVert and always returns (Quer, Laengsmin), as if the line were vertical.
        /// </summary>
        internal Punkt PminLSKS()
        {
            return new(Quer, Laengsmin);
        }
        internal Punkt PmaxLSKS()
        {
            return new (Quer, Laengsmax);
        }

        /// <summary>
        /// Packs Pmin and Pmax, in that order, into an inline two-element array.
        /// </summary>
        public InlineArray2<Punkt> Knoten()
        {
            var (min, max) = (Pmin(), Pmax());
            return _Inlinesammlungsausdruecke.Create2<Punkt>(min, max);
        }

        /// <summary>
        /// Midpoint of the longitudinal range only, e.g. 2..8 gives 5.
        /// </summary>
        internal double MitteLaengs()
        {
            return (Laengsmax + Laengsmin) * 0.5;
        }
        /// <summary>
        /// Same midpoint as MitteLaengs, placed on the axis chosen by IsVert.
        /// </summary>
        public Punkt Mitte()
        {
            return IsVert
                ? new (Quer, (Laengsmax + Laengsmin) * 0.5)
                : new ((Laengsmax + Laengsmin) * 0.5, Quer);
            ;
        }
        public Punkt MitteLSKS()
        {
            return new(Quer, (Laengsmax + Laengsmin) * 0.5);
        }

        /// <summary>
        /// Negative when the ends are reversed; no absolute value is taken.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public double Laenge()
        {
            return Laengsmax - Laengsmin;
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public double Laenge(byte dezimal)
        {
            return Round(Laenge(), dezimal);
        }

        /// <summary>
        /// deltaQuer moves the line across, deltaLaengs moves both ends along it, so the length is
        /// kept.
        /// </summary>
        public void VerschiebenUm(double deltaQuer, double deltaLaengs)
        {
            Quer += deltaQuer;
            Laengsmax += deltaLaengs;
            Laengsmin += deltaLaengs;
        }

        /// <summary>
        /// Scales all three coordinates by the same factor; IsVert and the inclination are
        /// untouched.
        /// </summary>
        public virtual void EinheitenUmrechnen(MehrpraezisionsZahl<double, float> faktor)
        {
            Quer *= faktor;
            Laengsmax *= faktor;
            Laengsmin *= faktor;
        }

        /// <summary>
        /// Each end moves outward by its own amount, so the length grows by the sum; negative
        /// amounts shorten the line.
        /// </summary>
        public virtual void Dehnen(Linealsprung deltaLaengsmin, Linealsprung deltaLaengsmax)
        {
            Laengsmin -= deltaLaengsmin.Masz;
            Laengsmax += deltaLaengsmax.Masz;
        }
        public void Dehnen(double verlaengerungJedesEnde)
        {
            Laengsmin -= verlaengerungJedesEnde;
            Laengsmax += verlaengerungJedesEnde;
        }
        /// <summary>
        /// Returns the stretched range without changing this line; e.g. 2..8 with Masz 1 gives (1,
        /// 9).
        /// </summary>
        public (double min, double max) GedehnteLaengs(Linealsprung verlaengerungJedesEnde)
        {
            return (Laengsmin - verlaengerungJedesEnde.Masz, Laengsmax + verlaengerungJedesEnde.Masz);
        }
        /// <summary>
        /// Bestehende <see cref="IsVert"/> werden als fix angenommen.
        /// </summary>
        /// <param name="linie"></param>
        public void Verbinden(OrthoLinie linie)
        {

            // Lines of different orientation are ignored; otherwise the range becomes the union of
            // both ranges. Quer is neither compared nor changed, so parallel lines at different
            // Quer still merge.
            if (IsVert == linie.IsVert)
            {
                Laengsmin = Min(Laengsmin, linie.Laengsmin);
                Laengsmax = Max(Laengsmax, linie.Laengsmax);
            }
        }

        /// <summary>
        /// The angle is cast to whole degrees and both end points are rotated about zentrum. A
        /// multiple of 180 keeps the orientation and any other angle flips it, e.g. 90 and 270 flip
        /// and 180 keeps; NeuSetze then reorders the ends. The inclination, if wanted, is rotated
        /// as a direction vector and read back.
        /// </summary>
        public void DrehenUm(QuadrantenwinkelGrad winkel, in Punkt zentrum = default, bool auchInklinationDrehen=true)
        {
            var winkelfF64 = (int)winkel;
            var p0 = Pmin();
            p0 = p0.Gedreht(winkelfF64, true, zentrum);
            var p1 = Pmax();
            p1 = p1.Gedreht(winkelfF64, true, zentrum);

            NeuSetze(p0, p1, (winkelfF64 % 180 == 0) ? IsVert : !IsVert);
            if (auchInklinationDrehen)
                QuerrichtungsInklination = new Vektor(QuerrichtungsInklination, true).GedrehtUm(winkel).InklinationRad();
        }

        /// <summary>
        /// Only QuerrichtungsInklination changes, taken from the rotated end points; Quer, the
        /// range and IsVert stay as they were.
        /// </summary>
        [Obsolete(nameof(NichtGetestetAttribute))]
        public void DrehenUm(Winkel<double> winkel, in Punkt zentrum = default)
        {
            var p0 = Pmin();
            p0 = p0.Gedreht(winkel, zentrum);
            var p1 = Pmax();
            p1 = p1.Gedreht(winkel, zentrum);
            var diagonale = new Linie(p0, p1);
            QuerrichtungsInklination = diagonale.InklinationRad();
        }

        /// <summary>
        /// Splits at the given longitudinal value into min..value and value..max, both with the
        /// same Quer, IsVert and Id; the value is not checked against the range.
        /// </summary>
        internal (OrthoLinie erster, OrthoLinie zweiter) TeilenAm(double laengsZwMaxUndMin)
        {
            return (new OrthoLinie(Quer, laengsZwMaxUndMin, Laengsmin, IsVert, Id), new OrthoLinie(Quer, Laengsmax, laengsZwMaxUndMin, IsVert, Id));
        }

        /// <summary>
        /// Builds the segment from Pmin to Pmax in real X/Y, following IsVert.
        /// </summary>
        public Linie ToLinie()
        {
            if (!IsVert)
            { Punkt p0 = new (Laengsmin, Quer), p1 = new(Laengsmax, Quer); return new (p0, p1); }
            var (q0, q1) = (new Punkt(Quer, Laengsmin), new Punkt(Quer, Laengsmax));
            return new (q0, q1); 
        }
        /// <summary>
        /// Always treats Quer as X and the range as Y, whatever IsVert says.
        /// </summary>
        public Linie ToLinieLSKS()
        {
            var (q0, q1) = (new Punkt(Quer, Laengsmin), new Punkt(Quer, Laengsmax));
            return new (q0, q1);
        }

        /// <summary>
        /// Wraps this line together with dmsr in an OrthoStab.
        /// </summary>
        internal OrthoStab ToStab(float dmsr)
        {
            return new OrthoStab(dmsr, this);
        }

        /// <summary>
        /// Builds the rotation matrix from QuerrichtungsInklination alone; the line's position
        /// plays no part.
        /// </summary>
        public Matrix3x3 OrientierungsmatLKSzuGKS()
        {
            return Matrix3x3.DrehmatrixUm(QuerrichtungsInklination, true, default);
        }

        /// <summary>
        /// With tepPlusRicht each coordinate is mirrored about the origin's matching coordinate
        /// (value = origin - value), which reverses the ends: origin Y 10 and range 2..5 give
        /// Laengsmax 5 and Laengsmin 8. Otherwise the origin is added, X to Quer and Y along the
        /// range for a vertical line, swapped for a horizontal one.
        /// </summary>
        public void TransformToGKSimBauteil(Punkt tepOrt, bool tepPlusRicht)
        {
            if (IsVert)
            {
                if (tepPlusRicht) { Quer = tepOrt.X - Quer; Laengsmax = tepOrt.Y - Laengsmax; Laengsmin = tepOrt.Y - Laengsmin; }
                else VerschiebenUm(tepOrt.X, tepOrt.Y);
            }
            else
            {
                if (tepPlusRicht) { Quer = tepOrt.Y - Quer; Laengsmax = tepOrt.X - Laengsmax; Laengsmin = tepOrt.X - Laengsmin; }
                else VerschiebenUm(tepOrt.Y, tepOrt.X);
            }
        }

        /// <summary>
        ///  In difse Richtung versetzt und anstehend
        /// </summary>
        /// <param name="oLinien">prüfung auf übergreifung muss externe erfolgen</param>
        /// <param name="beimGleichenQuer">prüft anstehen in quer-koordinate ansonsten mit versatz</param>
        /// <param name="returnTrueIfEqual"></param>
        internal bool StehtVorEinemVon(IList<OrthoStab> oLinien, bool beimGleichenQuer = true, bool returnTrueIfEqual = true)
        {
            // The nested if/else pairs as indented. beimGleichenQuer demands an exactly equal
            // Quer, and returnTrueIfEqual lets touching ends count. Returns true for the first bar
            // starting at or after this line's Laengsmax; e.g. this 0..5 and a bar from 5 pass
            // only with returnTrueIfEqual. An empty list gives false.
            if (beimGleichenQuer)
                if (returnTrueIfEqual)
                    foreach (OrthoStab laenge in oLinien)
                        { if (Quer == laenge.Quer && Laengsmax <= laenge.Laengsmin) return true; }
                else
                    foreach (OrthoStab laenge in oLinien)
                        { if (Quer == laenge.Quer && Laengsmax < laenge.Laengsmin) return true; }
            else
                if (returnTrueIfEqual)
                    foreach (OrthoStab laenge in oLinien)
                        { if (Laengsmax <= laenge.Laengsmin) return true; }
            else
                foreach (OrthoStab laenge in oLinien)
                    { if (Laengsmax < laenge.Laengsmin) return true; }

            return false;
        }



        /// <inheritdoc cref="StehtVorEinemVon"/>
        internal bool StehtHinterEinemVon(IList<OrthoStab> oLinien, bool beimGleichenQuer = true, bool returnTrueIfEqual = true)
        {
            // Mirror of StehtVorEinemVon: a bar must end at or before this line's Laengsmin,
            // touching counting only with returnTrueIfEqual.
            if (beimGleichenQuer)
                if (returnTrueIfEqual)
                    foreach (OrthoStab laenge in oLinien)
                        { if (Quer == laenge.Quer && Laengsmin >= laenge.Laengsmax) return true; }
                else
                    foreach (OrthoStab laenge in oLinien)
                        { if (Quer == laenge.Quer && Laengsmin > laenge.Laengsmax) return true; }
            else
                if (returnTrueIfEqual)
                    foreach (OrthoStab laenge in oLinien)
                        { if (Laengsmin >= laenge.Laengsmax) return true; }
            else
                foreach (OrthoStab laenge in oLinien)
                    { if (Laengsmin > laenge.Laengsmax) return true; }

            return false;
        }

        internal static bool StehtVorEinemVon(OrthoLinie linie, BamStabgruppe[] sgrpn, bool ohneQuerLuecke)
        {
            return linie.StehtVorEinemVon(sgrpn, ohneQuerLuecke);
        }
        /// <summary>
        /// Tests each group with StehtVorne and stops at the first hit; an empty array gives false.
        /// </summary>
        internal bool StehtVorEinemVon(BamStabgruppe[] sgrpn, bool ohneQuerLuecke = true)
        {
            for (int i = 0; i < sgrpn.Length; i++)
            {
                if (StehtVorne(sgrpn[i], ohneQuerLuecke))
                    return true;
            }
            return false;
        }
        internal static bool StehtHinterEinemVon(OrthoLinie linie, BamStabgruppe[] sgrpn, bool ohneQuerLuecke)
        {
            return linie.StehtHinterEinemVon(sgrpn, ohneQuerLuecke);
        }
        /// <summary>
        /// Same loop as StehtVorEinemVon but with StehtHinter.
        /// </summary>
        internal bool StehtHinterEinemVon(BamStabgruppe[] sgrpn, bool ohneQuerLuecke = true)
        {
            for (int i = 0; i < sgrpn.Length; i++)
            {
                if (StehtHinter(sgrpn[i], ohneQuerLuecke))
                    return true;
            }
            return false;
        }
        #region Trapez-bezogen

        /// <summary>
        /// With ohneQuerLuecke, Quer must lie within the trapezoid's Quer range. Laengsmax is
        /// compared with the smaller of the two Laengsmin values at the Quer sides: with 10 and 14,
        /// Laengsmax must be at most 10.
        /// </summary>
        internal bool StehtVorne(Trapez t, bool ohneQuerLuecke = true)
        {
            return ((!ohneQuerLuecke || Quer.IsZwischenT(t.Quermin, t.Quermax)) &&
                Laengsmax <= (Math.Min(t.LaengsminQmin, t.LaengsminQmax)));
        }

        /// <summary>
        /// Mirror of StehtVorne: Laengsmin must be at least the larger of the two Laengsmax values,
        /// e.g. with 20 and 24 it must be 24 or more.
        /// </summary>
        internal bool StehtHinter(Trapez t, bool ohneQuerLuecke = true)
        {
            return ((!ohneQuerLuecke || Quer.IsZwischenT(t.Quermin, t.Quermax)) &&
                Laengsmin >= Math.Max(t.LaengsmaxQmin, t.LaengsmaxQmax));
        }
        #endregion

        #region Knotenschnittpunkte
        /// <summary>
        /// Needs exactly equal Quer, then defers to Uebergreift for the longitudinal test.
        /// </summary>
        internal bool KontaktLaps(OrthoLinie linie, bool returnTrueIf1LaengsEqual, bool returnTrueIfBothLaengsEqual = true)
        {
            return Quer == linie.Quer && Uebergreift(linie, returnTrueIf1LaengsEqual, returnTrueIfBothLaengsEqual);
        }
        public bool Uebergreift(OrthoLinie linie, bool returnTrueIf1LaengsEqual, bool returnTrueIfBothLaengsEqual=true)
        {
            // Identical ranges are accepted up front when returnTrueIfBothLaengsEqual is set,
            // before the endpoint tests, which might exclude equal ends.
            if (returnTrueIfBothLaengsEqual && Laengsmin == linie.Laengsmin && Laengsmax == linie.Laengsmax) return true;

            // Takes as reference the line reaching further (larger Laengsmax, ties to the smaller
            // Laengsmin) and checks whether either end of the other lies between the reference's
            // ends; returnTrueIf1LaengsEqual goes to IstZwischen for the ends. E.g. this 0..10 and
            // other 5..20: the other is the reference and 10 lies between 20 and 5. Quer is not
            // compared.
            return (linie.Laengsmax > Laengsmax || (linie.Laengsmax == Laengsmax && linie.Laengsmin < Laengsmin)) 
                ? (Laengsmax.IstZwischen(linie.Laengsmax, linie.Laengsmin, returnTrueIf1LaengsEqual) 
                    || Laengsmin.IstZwischen(linie.Laengsmax, linie.Laengsmin, returnTrueIf1LaengsEqual))
                : (linie.Laengsmax.IstZwischen(Laengsmax, Laengsmin, returnTrueIf1LaengsEqual)
                    || linie.Laengsmin.IstZwischen(Laengsmax, Laengsmin, returnTrueIf1LaengsEqual));
        }

        /// <summary>
        /// ohne Zulassen von Enden-an-Enden-Übergreifung
        /// </summary>
        /// <param name="linie"></param>
        public bool Uebergreift(OrthoLinie linie)
        {
            // Touching ends do count here: 0..5 and 5..9 are not NichtUebergreift, so this returns
            // true. Quer is not compared.
            return !NichtUebergreift(linie);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool NichtUebergreift(OrthoLinie linie) 
        {
            // The line reaching further is on the outside; with ordered ends the four conditions
            // reduce to its Laengsmin lying strictly beyond the other's Laengsmax, e.g. 6..9
            // against 0..5 gives true.
            if (linie.Laengsmax >= Laengsmax)
                return linie.Laengsmax > Laengsmax && linie.Laengsmax > Laengsmin && linie.Laengsmin > Laengsmax && linie.Laengsmin > Laengsmin;
            else
                return Laengsmax > linie.Laengsmax && Laengsmax > linie.Laengsmin && Laengsmin > linie.Laengsmax && Laengsmin > linie.Laengsmin;
        }
        /// <summary>
        /// Walks every polygon edge from the previous vertex j to vertex i, starting with the
        /// closing edge from the last vertex. True when an edge runs at this line's Quer along its
        /// direction and both its ends lie within this line's range; an empty polygon gives false.
        /// </summary>
        internal bool LiegtVolligUberParaKanteVom(Polygon poly)
        {
            if (IsVert)
            {
                for (int i = 0, j = poly.Knoten.Length - 1; i < poly.Knoten.Length; j = i++)
                {
                    if (poly.Knoten[j].X == poly.Knoten[i].X && poly.Knoten[j].X == Quer)
                        if (poly.Knoten[j].Y.IsZwischenT(Laengsmin, Laengsmax) && poly.Knoten[i].Y.IsZwischenT(Laengsmin, Laengsmax))
                            return true;
                }
            }
            else
            {
                for (int i = 0, j = poly.Knoten.Length - 1; i < poly.Knoten.Length; j = i++)
                {
                    if (poly.Knoten[j].Y == poly.Knoten[i].Y && poly.Knoten[j].Y == Quer)
                        if (poly.Knoten[j].X.IsZwischenT(Laengsmin, Laengsmax) && poly.Knoten[i].X.IsZwischenT(Laengsmin, Laengsmax))
                            return true;
                }
            }
            return false;
        }
        internal bool SchneidetNParaKanteVorKollinearKanteVom(Polygon poly, bool linieStartetVomLaengsmin)
        {
            // Must come before the ref to the last vertex, which would fail on an empty array.
            if (poly.Knoten.Length < 1)
                return false;
	
            List<OrthoLinie> kollLinienPoly = new();
            List<Punkt> intersParaPunkte = new();
            // Starting from Laengsmin excludes crossings at Pmax, otherwise crossings at Pmin are
            // excluded.
            var linieKooperOrdnung = linieStartetVomLaengsmin ? Bool3states.True: Bool3states.Contra;
            Func<Punkt, double> querCoord, laengsCoord;
            
            if (!IsVert)
            {
                    querCoord = Punkt.YKoordSelektor;
                laengsCoord = Punkt.XKoordSelektor;
            } 
            else
            {
                (querCoord, laengsCoord) = (Punkt.XKoordSelektor, Punkt.YKoordSelektor);
            }
        
            // a trails b by one vertex, so each step sees edge (previous, current), the first
            // being the closing edge.
            ref Punkt a = ref poly.Knoten[poly.Knoten.Length - 1];
            var ownLaengsbereich = Laengsbereich();
            for (int i = 0; i < poly.Knoten.Length; i++)
            {
                ref Punkt b = ref poly.Knoten[i];
                // An edge is collinear when both its ends sit at Quer and both longitudinal ends
                // lie within this line's range; it is stored as its own OrthoLinie with inferred
                // orientation.
                if (Zahlen_.Equal3(Quer, querCoord(a), querCoord(b)) && ownLaengsbereich.Miteinschliesst(laengsCoord(a)) && ownLaengsbereich.Miteinschliesst(laengsCoord(b)))
                    kollLinienPoly.Add(new OrthoLinie(a, b));
                // Every edge is also tested for a crossing, collinear or not, minus the excluded
                // end.
                if (Schneidet(new Linie(a, b), linieKooperOrdnung, out Punkt ptChi))
                    intersParaPunkte.Add(ptChi);
                a= ref b;
            }

            // Without collinear edges any crossing decides; with collinear edges but no crossing
            // the answer is false.
            if (kollLinienPoly.Count == 0)
                return intersParaPunkte.Count > 0;
            if (intersParaPunkte.Count == 0)
                return false;

            
            // Measured from Laengsmin: minOverlap is the nearest start of a collinear edge and
            // minPt the nearest crossing. The result is true when that crossing lies off Quer and
            // further out than that start; e.g. starts at 4 and 7 give minOverlap 4, and a nearest
            // crossing at 6 passes while one at 2 fails.
            if (linieStartetVomLaengsmin)
            {
                var minOverlap = kollLinienPoly.First().Laengsmin - Laengsmin;
                foreach (var l in kollLinienPoly)
                    if (l.Laengsmin - Laengsmin < minOverlap)
                        minOverlap = l.Laengsmin - Laengsmin;

                var minPt = intersParaPunkte.First();
                foreach (var p in intersParaPunkte)
                    if (laengsCoord(p) - Laengsmin < laengsCoord(minPt) - Laengsmin)
                        minPt = p;

                return (querCoord(minPt) != Quer && laengsCoord(minPt) - Laengsmin > minOverlap);
            }
            else
            {
                // Mirror of the branch above, measured backwards from Laengsmax with the collinear
                // edges' Laengsmax and the crossing nearest to Laengsmax.
                var minOverlap = Laengsmax - kollLinienPoly.First().Laengsmax;
                foreach (var l in kollLinienPoly)
                    if (Laengsmax - l.Laengsmax < minOverlap)
                        minOverlap = Laengsmax - l.Laengsmax;

                var minPt = intersParaPunkte.First();
                foreach (var p in intersParaPunkte)
                    if (Laengsmax - laengsCoord(p) < Laengsmax - laengsCoord(minPt))
                        minPt = p;

                return (querCoord(minPt) != Quer && Laengsmax - laengsCoord(minPt) > minOverlap);
            }
        }


        /// <summary>
        /// Parallel lines never cross here. The horizontal line's Quer is compared with the
        /// vertical line's two ends through SIMD.AnyEqualsApprox using
        /// lminlmaxZumKnotenschnittAusschluss; a match means the crossing falls on an end of the
        /// vertical line and is reported as none. Only the vertical line's ends are tested this
        /// way.
        /// </summary>
        internal bool Schneidet(OrthoLinie linie, in Vector128<double> lminlmaxZumKnotenschnittAusschluss, out Punkt intersPt)
        {
            intersPt = default;
            if (IsVert == linie.IsVert)
                return false;

            Vector128<double> querTarget, laengsSource;
            if (!IsVert)
            {
                querTarget = Vector128.Create(Quer);
                laengsSource = linie.Laengsgrenze128();
            }
            else
            {
                querTarget = Vector128.Create(linie.Quer);
                laengsSource = this.Laengsgrenze128();
            }
            if (SIMD.AnyEqualsApprox(querTarget, laengsSource, default, lminlmaxZumKnotenschnittAusschluss))
                return false;

            return Schneidet(linie, out intersPt);
        }

        /// <param name="linie"></param>
        /// <param name="schnittAnEndenAusschliessen"></param>
        /// <param name="intersPt"></param>
        internal bool Schneidet(OrthoLinie linie, bool schnittAnEndenAusschliessen, out Punkt intersPt)
        {
            // With the flag, the horizontal line's Quer must not equal either end of the vertical
            // line exactly; e.g. a vertical range 0..10 rejects a horizontal at Quer 10. Parallel
            // lines skip this and fall through to the plain test.
            if (schnittAnEndenAusschliessen)
            {
                intersPt = default;
                if (IsVert && (!linie.IsVert))
                {
                    if (Laengsmax == linie.Quer || Laengsmin == linie.Quer)
                        return false;
                }
                else if (IsVert == false && linie.IsVert)
                {
                    if (linie.Laengsmax == Quer || linie.Laengsmin == Quer)
                        return false;
                }
            }
            return Schneidet(linie, out intersPt);
        }

        internal bool Schneidet(in Linie linie, bool schnittAnEndenAusschliessen, out Punkt intersPt)
        {
            if (schnittAnEndenAusschliessen)
            {
                Vector128<double> linienQeq, linienLG;
                if (!IsVert) 
                { linienQeq = Vector128.Create(linie.P0.Y, linie.P1.Y); linienLG = Vector128.Create(linie.P0.X, linie.P1.X); }
                else
                { linienQeq = Vector128.Create(linie.P0.X, linie.P1.X); linienLG = Vector128.Create(linie.P0.Y, linie.P1.Y); }
                // The exclusion needs an end of the general line at Quer and one of its
                // longitudinal coordinates equal to Laengsmin or Laengsmax, by exact equality;
                // lane 0 of Laengsgrenze128 is Laengsmin and lane 1 Laengsmax.
                if (Vector128.EqualsAny(linienQeq, Vector128.Create(Quer)))
                {
                    var lGs = Laengsgrenze128();
                    if (Vector128.EqualsAny(linienLG, Vector128.Create(lGs[0])) || Vector128.EqualsAny(linienLG, Vector128.Create(lGs[1]))) { intersPt = default; return false; }
                }
            }
            return Schneidet(linie, out intersPt);
        }
        /// <summary>
        /// Spezifiziert, ob Linie (an den Enden oder am <paramref name="ausgeschlossenerSchnittstelle"/>) einen Schnitt hat.
        /// </summary>
        /// <param name="linie"></param>
        /// <param name="ausgeschlossenerSchnittstelle">Default <see cref="Punkt"/> ist auch ok</param>
        /// <param name="intersPt"></param>
        internal bool Schneidet(in Linie linie, in Punkt ausgeschlossenerSchnittstelle, out Punkt intersPt, double absToleranzBeimAusschluss=0.001)
        {
            // A crossing within absToleranzBeimAusschluss of the excluded point counts as none,
            // but intersPt still holds the computed point.
            return (Schneidet(linie, out intersPt) && !intersPt.Equals(ausgeschlossenerSchnittstelle, absToleranzBeimAusschluss));
        }
        /// <summary>
        /// True excludes a crossing at Pmax and Contra one at Pmin; any other state excludes
        /// nothing.
        /// </summary>
        internal bool Schneidet(in Linie linie, Bool3states schnittAmPmaxAusschliessen, out Punkt intersPt)
        { return schnittAmPmaxAusschliessen == Bool3states.True
                    ? Schneidet(linie, Pmax(), out intersPt) 
                    : schnittAmPmaxAusschliessen == Bool3states.Contra 
                    ? Schneidet(linie, Pmin(), out intersPt) : Schneidet(linie, out intersPt); }



        /// <summary>
        /// A general line parallel to this one never crosses. Its extent across this line's axis
        /// must include Quer, and the crossing, projected from Pmax onto the line's equation, must
        /// lie within the range, both with the global absolute tolerance.
        /// </summary>
        public bool Schneidet(in Linie linie, out Punkt intersPt)
        {
            intersPt = default;
            Grenzwerte<double> linieLaengsGrenzen;
            if (IsVert)
            { 
                if (linie.IsVertical())
                    return false;
                linieLaengsGrenzen = Grenzwerte<double>.New_Checked(linie.P0.X, linie.P1.X);                
            }
            else
            {
                if (linie.IsHorizontal())
                    return false;
                linieLaengsGrenzen = Grenzwerte<double>.New_Checked(linie.P0.Y, linie.P1.Y);                    
            }
            // Widens both range tests on each side; e.g. with 0.001 a range 0..10 accepts 10.0005.
            var toleranz = AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz;

            if (!linieLaengsGrenzen.Miteinschliesst(Quer, toleranz))
            {
                return false;
            }           
            intersPt = this.Pmax().ProjektionAufGleichungVon(linie, IsVert);
            return LaengsMiteinschliesst(IsVert ? intersPt.Y : intersPt.X, toleranz);
        }

        /// <summary>
        /// The crossing candidate is (vertical Quer, horizontal Quer). It counts when the
        /// horizontal range contains the vertical's X and the vertical range contains that Y; e.g.
        /// X=3 over Y 0..10 and Y=4 over X 0..5 cross at (3, 4).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool VertikalSchneidetHorizontal(in OrthoGeradenkoordinaten vertikal, in OrthoGeradenkoordinaten horizontal, out Punkt intersPt, Nullbereichsobergrenze<double> absToleranz=default)
        {
            if (!horizontal.Laengs.Miteinschliesst(vertikal.Quer, (double)absToleranz))
            {
                intersPt = default;
                return false;
            }
            intersPt = new Punkt(vertikal.Quer, horizontal.Quer);
            return vertikal.Laengs.Miteinschliesst(intersPt.Y, (double)absToleranz);
        }

        /// <summary>
        /// Reduces the other line to its coordinates and orientation and defers to the overload
        /// below.
        /// </summary>
        [Ermittlung("Für vertikale Linie vs horizontale Linie kann VertikalSchneidetHorizontal verwendet werden.")]
        public bool Schneidet(OrthoLinie linie, out Punkt intersPt)
        {
            var koords = linie.Koordinaten();
            return Schneidet(koords, linie.IsVert, out intersPt);
        }

        /// <summary>
        /// TryComputeCrossing sets the point even when it fails, so schnittstelle is not reset on a
        /// false result. Each line's range must contain the other's Quer within the global
        /// tolerance; e.g. horizontal Y=2 over X 0..8 and vertical X=5 over Y -1..3 cross at (5,
        /// 2).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool Schneidet(in OrthoGeradenkoordinaten linie, bool linieIsVert, out Punkt schnittstelle)
        {
            if (!TryComputeCrossing((Quer, IsVert), (linie.Quer, linieIsVert), out schnittstelle))
            {
                return false;
            }

            if (!linie.Laengs.Miteinschliesst(Quer, AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz))
            {
                return false;
            }
            return LaengsMiteinschliesst(linie.Quer, AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz);
        }



        /// <param name="nurGrundkantenPruefen"></param>    
        internal bool SchneidetDurch(Trapez sg, out ListBis2<Punkt> schnittstellen, bool nurGrundkantenPruefen=false)
        {
            // The early exit only applies when both lines are vertical.
            if (IsVert && sg.IsVert && nurGrundkantenPruefen)
            {
                schnittstellen = default;
                return false;
            }
            // Points found before a failed test stay in schnittstellen, so a false result can
            // still carry one point.
            schnittstellen = new();
            var laengsgrenze = Laengsgrenze();
            var quergrenze = sg.Quergrenzen();
            // This line's range must include the trapezoid's whole Quer range before any edge is
            // tested.
            if (!laengsgrenze.Miteinschliesst(quergrenze))
            {
                return false;
            }
            // The two base edges are tried first; nurGrundkantenPruefen or two points found
            // already end the search.
            var (grundkanteMin, grundkanteMax) = sg.GrundseitenKoordinaten();
            if (Schneidet(grundkanteMin, sg.IsVert, out Punkt iSpt))
                schnittstellen = new(iSpt);
            if (Schneidet(grundkanteMax, sg.IsVert, out iSpt))
                schnittstellen.TryAdd(iSpt, out schnittstellen);
            if (nurGrundkantenPruefen || schnittstellen.Length == 2)
                return schnittstellen.Length == 2;
            // The legs are tried one by one after the base edges, stopping as soon as two points
            // are collected.
            var schenkel = sg.Schenkel(false);
            if (Schneidet(schenkel, out iSpt)) schnittstellen.TryAdd(iSpt, out schnittstellen);
            if (schnittstellen.Length == 2)
                return true;
            schenkel = sg.Schenkel(true);
            if (Schneidet(schenkel, out iSpt)) schnittstellen.TryAdd(iSpt, out schnittstellen);
            return schnittstellen.Length == 2;
        }

        /// <summary>
        /// Splits this line at a rectangle into the part inside (ausgeschnitten) and up to two
        /// parts outside (ubrig). Returns false with both outputs empty when Quer lies outside the
        /// box across or the range misses the box; touching the box from outside only at its lower
        /// bound counts as a miss.
        /// </summary>
        internal bool SchneidenDurch(in Rechteck box, out OrthoLinie ausgeschnitten, out ListBis2<OrthoLinie> ubrig)
        {
            ausgeschnitten = null;
            ubrig = default;
            if (IsVert)
            {
                if (!Zahlen_.IsZwischenT(Quer, box.Xmin, box.Xmax))
                    return false;
                // The lower box bound belongs to the inside part, the upper one to neither miss
                // test.
                if (Laengsmin < box.Ymin && Laengsmax <= box.Ymin)
                    return false;
                if (Laengsmin >= box.Ymax && Laengsmax > box.Ymax)
                    return false;
                // Spanning the box cuts the line into three pieces, the middle one exactly the
                // box's Y range.
                if (Laengsmin < box.Ymin && Laengsmax > box.Ymax)
                {
                    OrthoLinie ubrigA= new OrthoLinie(Quer, box.Ymin, Laengsmin, true, Id);
                    OrthoLinie ubrigB = new OrthoLinie(Quer,  Laengsmax, box.Ymax, true, Id);
                    ubrig = new(ubrigA,ubrigB);
                    ausgeschnitten = new OrthoLinie(Quer, box.Ymax, box.Ymin, true, Id);
                    return true;
                }
                if (Laengsmin < box.Ymin)
                {
                    ubrig = new(new OrthoLinie(Quer, box.Ymin, Laengsmin, true, Id));
                    ausgeschnitten = new OrthoLinie(Quer, Laengsmax, box.Ymin, true, Id);
                    return true;
                }
                if (Laengsmax > box.Ymax)
                {
                    ubrig = new(new OrthoLinie(Quer, Laengsmax, box.Ymax, true, Id));
                    ausgeschnitten = new OrthoLinie(Quer, box.Ymax, Laengsmin, true, Id);
                    return true;
                }
                // Fully inside: ausgeschnitten is a copy and ubrig stays empty.
                ausgeschnitten = Clone();
                return true;

            }
            else
            {
                // Same logic as the vertical branch with the box's X bounds along the line and its
                // Y bounds across.
                if (!Zahlen_.IsZwischenT(Quer, box.Ymin, box.Ymax))
                    return false;
                if (Laengsmin < box.Xmin && Laengsmax <= box.Xmin)
                    return false;
                if (Laengsmin >= box.Xmax && Laengsmax > box.Xmax)
                    return false;
                if (Laengsmin < box.Xmin && Laengsmax > box.Xmax)
                {
                    OrthoLinie ubrigA = new OrthoLinie(Quer, box.Xmin, Laengsmin, false, Id);
                    OrthoLinie ubrigB = new OrthoLinie(Quer, Laengsmax, box.Xmax, false, Id);
                    ubrig = new(ubrigA, ubrigB);
                    ausgeschnitten = new OrthoLinie(Quer, box.Xmax, box.Xmin, false, Id);
                    return true;
                }
                if (Laengsmin < box.Xmin)
                {
                    ubrig = new(new OrthoLinie(Quer, box.Xmin, Laengsmin, false, Id));
                    ausgeschnitten = new OrthoLinie(Quer, Laengsmax, box.Xmin, false, Id);
                    return true;
                }
                if (Laengsmax > box.Xmax)
                {
                    ubrig = new(new OrthoLinie(Quer, Laengsmax, box.Xmax, false, Id));
                    ausgeschnitten = new OrthoLinie(Quer, box.Xmax, Laengsmin, false, Id);
                    return true;
                }
                ausgeschnitten = Clone();
                return true;
            }
        }

        /// <summary>
        /// Each crossing is stored with the index j of the vertex where its edge starts; edges
        /// carry the polygon's Id. The loop stops once maxSchnittstellenanzahl crossings are found.
        /// </summary>
        internal bool Schneidet(Polygon poly, out List<Punkt_Index> schnittstellen, Int32 maxSchnittstellenanzahl=int.MaxValue)
        {
            schnittstellen = new(2);
            if (poly.Knoten.Length == 0)
                return false;
            int j = poly.Knoten.Length - 1;
            ref Punkt b = ref poly.Knoten[j];
            for (int i = 0; i < poly.Knoten.Length && schnittstellen.Count!= maxSchnittstellenanzahl; i++)
            {
                ref Punkt polyB = ref poly.Knoten[i];
                if (Schneidet(new Linie(b, polyB, poly.Id), out Punkt intersPt))
                    schnittstellen.Add(intersPt.ToPunkt_Index(j));
                
                // Moves the trailing ref so that the next edge starts at the current vertex.
                b = ref polyB;
                j = i;
            }
            return schnittstellen.Count > 0;
        }

        /// <summary>
        /// Counts crossings only until the count exceeds the threshold; e.g. with 2 the walk stops
        /// at the third crossing and returns true.
        /// </summary>
        internal bool SchneidetPolyMehrAls(Int32 schnittstellenanzahl, Polygon poly)
        {
            if (poly.Knoten.Length == 0)
                return false;

            Int32 aktSchnittanzahl = 0;

            ref Punkt b = ref poly.Knoten[poly.Knoten.Length - 1];
            for (int i = 0; i < poly.Knoten.Length && aktSchnittanzahl <= schnittstellenanzahl; i++)
            {
                ref Punkt polyB = ref poly.Knoten[i];
                if (Schneidet(new Linie(b, polyB, poly.Id), out Punkt intersPt))
                    aktSchnittanzahl++;
                
                b = ref polyB;
            }
            return aktSchnittanzahl > schnittstellenanzahl;
        }
        /// <summary>
        /// Returns the first line that crosses outside the excluded end zone, with its point;
        /// otherwise false and a default point.
        /// </summary>
        internal bool SchneidetEineVon<T>(ReadOnlySpan<T> linien, in Vector128<double> lminlmaxZumKnotenschnittAusschluss,out Punkt intersPt) where T : OrthoLinie
        {
            foreach (var item in linien)
            {
                if (this.Schneidet(item, lminlmaxZumKnotenschnittAusschluss, out intersPt))
                    return true;
            }
            intersPt = default;
            return false;
        }

        /// <param name="linien">sich überschneidende Linien-Kollektion</param>
        /// <param name="intersPt"></param>
        /// <param name="schnittAnEndenAusschliessen"></param>
        internal bool SchneidetEineVon<T>(ReadOnlySpan<T> linien,out Punkt intersPt, bool schnittAnEndenAusschliessen=false) where T : OrthoLinie
        {
            // With the flag, crossings at the ends of the vertical line are rejected through
            // Schneidet(OrthoLinie, bool, out).
            if (schnittAnEndenAusschliessen)
            {
                for (int i = 0; i < linien.Length; i++)
                {
                    if (this.Schneidet(linien[i], true, out intersPt))
                        return true;
                }
            }
            else
            {
                for (int i = 0; i < linien.Length; i++)
                {
                    if (Schneidet(linien[i], out intersPt))
                        return true;
                }
            }
            intersPt = default;
            return false;
        }        
        /// <summary>
        /// Returns the crossing nearest to the chosen end and the index pair of its edge. An empty
        /// polygon gives a default point with both indices invalid.
        /// </summary>
        internal (Punkt, Indexfolge kantenknoten) NaehesterSchnittpunktAm<T>(ReadOnlySpan<T> polygon, Extremum schneiderReferenzknoten, 
            out int schnittstellenanzahl, 
            double mindestSchnittstellenentfernungZurReferenzPt, Span<Index> ausnahmekantenknoten=default) where T:IPunkt
        {
            schnittstellenanzahl = 0;
            Indexfolge kantenknot = new(Index.DefaultUngueltig(), Index.DefaultUngueltig());
            if (polygon.Length == 0)
                return (default, kantenknot);

            double mindestEntfernung = default;
            Punkt mindestentfernterPtSchnittstelle= default;
            // MINIMUM measures from Pmin, any other value from Pmax.
            Punkt referenzknoten = (schneiderReferenzknoten==Extremum.MINIMUM)  ? Pmin() : Pmax();
            Index b = (Index)(polygon.Length - 1);
            Punkt myBPt; myBPt=polygon[(int)b].Point;
            for (Index i = (Index)0; i < (Index)polygon.Length; b = i, i = (Index)((int)i + 1))
            {                
                Punkt polyPt;polyPt = polygon[(int)i].Point;
                // Crossings lying within mindestSchnittstellenentfernungZurReferenzPt of the
                // reference end are ignored.
                if (Schneidet(new Linie(myBPt, polyPt), out Punkt schnittpunkt)
                    && !schnittpunkt.Equals(referenzknoten, mindestSchnittstellenentfernungZurReferenzPt))                    
                {
                    double schnittEntfernung = referenzknoten.AbstandsquadratZum(schnittpunkt);
                    Indexfolge aktuellXYIdx = new(b, i);
                    // The first candidate is taken while no edge is held, so the initial distance
                    // of 0 is never used as a bound; squared distances suffice for the comparison.
                    if (kantenknot.Leiter.Ungueltig() || schnittEntfernung < mindestEntfernung)
                    {
                        // Edges whose index pair contains any index from ausnahmekantenknoten are
                        // skipped, and no edge is held yet if the first candidate is skipped.
                        if (!ausnahmekantenknoten.ContainsAny(aktuellXYIdx.AsReadOnlySpan()))
                        {
                            mindestEntfernung = schnittEntfernung;
                            mindestentfernterPtSchnittstelle = schnittpunkt;
                            kantenknot=aktuellXYIdx;
                            // Counts only accepted candidates, each nearer one replacing the last,
                            // not every crossing.
                            schnittstellenanzahl++;
                        }
                    }
                }
                myBPt = polyPt;
            }
            return (mindestentfernterPtSchnittstelle, kantenknot);
        }

        /// <summary>
        /// Distance from the value to the nearer end, e.g. range 0..10 and 3 give 3; a value
        /// outside the range gives a negative result.
        /// </summary>
        internal double MindestUeberstandVom(double laengsmaszDazwischen)
        {
            return Min(laengsmaszDazwischen - Laengsmin, Laengsmax - laengsmaszDazwischen);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool LaengsMiteinschliesst(double eingabe)
        {
            return ((eingabe <= Laengsmax) && (eingabe >= Laengsmin));
        }
        /// <summary>
        /// Widens the range by toleranz on both sides, e.g. 0..10 with 0.5 accepts -0.5 to 10.5.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool LaengsMiteinschliesst(double eingabe, double toleranz)
        {
            return ((eingabe - toleranz <= Laengsmax) && (eingabe + toleranz >= Laengsmin));
        }

        /// <summary>
        /// Both ends must lie in r; toleranz is passed on to Range.Miteinschliesst.
        /// </summary>
        internal bool LaengsSindZwischen(in Range r, double toleranz)
        {
            return r.Miteinschliesst(Laengsmin, toleranz) && r.Miteinschliesst(Laengsmax, toleranz);
        }
        internal bool LaengsSindZwischen(double wert1, double wer2, uint toleranz)
        {
            return Laengsmin.IsZwischenT(wert1, wer2, toleranz) && Laengsmax.IsZwischenT(wert1, wer2, toleranz);
        }

        /// <summary>
        /// Packs Quer and the range for the Schneidet(in OrthoGeradenkoordinaten, ...) overload,
        /// dropping IsVert and Id.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal OrthoGeradenkoordinaten Koordinaten()
        {
            return new (Quer, new Grenzwerte<double>(Laengsmin, Laengsmax));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public Grenzwerte<double> Laengsgrenze()
        {
            return new (Laengsmin, Laengsmax);
        }

        /// <summary>
        /// Lane 0 holds Laengsmin and lane 1 Laengsmax, the layout that the Vector128 overloads of
        /// Schneidet rely on.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal Vector128<double> Laengsgrenze128()
        {
            return Vector128.Create(Laengsmin, Laengsmax);
        }
        internal Range Laengsbereich()
        { return new (Laengsmin, Laengsmax); }
        /// <summary>
        /// Builds the range with the overlap amount as a third argument to Range.
        /// </summary>
        internal Range Laengsbereich(Linealsprung uebergreifung)
        { return new(Laengsmin, Laengsmax, uebergreifung.Masz); }

        /// <summary>
        /// Only the two end points are tested, besides the early exit, not the segment between
        /// them.
        /// </summary>
        public bool IsLautEinfachemCheckIm(Polygon polygon, bool poyIsRect,in Rechteck bBox, in Span<Linie> polygonKanten = default, RayCastingTools ray = null)
        {
            // Gets the box range along this line from bBox.Grenze(!IsVert); a line sticking out on
            // both sides is reported as outside at once.
            var grenzenA = bBox.Grenze(!IsVert);
            if ((Laengsmax > grenzenA.Max) && (Laengsmin < grenzenA.Min))
                return false;
            // Given edges and a ray, a rectangle needs only both ends inside bBox; other polygons
            // test Pmax and then Pmin against the box and then by ray casting over the edges,
            // updating the ray for each point.
            if (!polygonKanten.IsNullOrEmpty() && polygonKanten.Length > 0 && ray != null)
            {
                if (poyIsRect)
                {
                    var ref1 = Pmax().IsIm(bBox, true);
                    return (ref1 && Pmin().IsIm(bBox, true));
                }
                else
                {
                    var bruch = Pmax();
                    if (ray == null)
                        ray = new(bruch, polygon, bBox);
                    else
                        ray.StrahlUpdatenFuer(bruch, polygonKanten);
                    if (!bruch.IsIm(bBox, true))
                        return false;
                    if (!bruch.IstIm(polygonKanten, bBox, true, true, ray, false))
                        return false;

                    var b = Pmin();
                    ray.StrahlUpdatenFuer(b, polygonKanten);
                    if (!b.IsIm(bBox, true))
                        return false;
                    return b.IstIm(polygonKanten, bBox, true, true, ray, false);
                }
            }
            else
            {
                // Without edges or ray, both ends are tested against the polygon's vertices
                // directly, Pmax first.
                var p = Pmax();

                if (p.IstIm(polygon.Knoten, true, false, bBox))
                    return Pmin().IstIm(polygon.Knoten, true, false, bBox);
                return false;
            }
        }
        /// <summary>
        /// Same orientation and Quer within toleranz, e.g. toleranz 2 accepts Quer 10 and 12; the
        /// ranges may lie anywhere along the axis.
        /// </summary>
        public bool IsKollinearMit(OrthoLinie stab2, UInt16 toleranz = 0)
        {
            return (IsVert == stab2.IsVert && Abs(Quer - stab2.Quer) <= toleranz);
        }

        [Anwendungskontext("Ähnlichkeit: IsAusreichendUnterschritten")]
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool VersatzZumNachfolgerIsUnzureichend(OrthoStab nachfolgerInQuerkoord, in Toleranzschwelle<double> querabstandsreferenz)
        {
            return VersatzZumNachfolgerIsUnzureichend(nachfolgerInQuerkoord, querabstandsreferenz, out _);
        }
        [Anwendungskontext("Ähnlichkeit: IsAusreichendUnterschritten")]
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool VersatzZumNachfolgerIsUnzureichend(OrthoStab nachfolgerInQuerkoord, in Toleranzschwelle<double> querabstandsreferenz, out double abstand)
        {
            // abstand is the successor's Quer minus this Quer. The offset is too small when the
            // threshold reports it undershot and the lines either matched from the start or
            // overlap along their ranges, touching ends included.
            return querabstandsreferenz.IsUnterschritten(abstand= nachfolgerInQuerkoord.Quer - Quer, out var initiallyEqualed) && (initiallyEqualed || Uebergreift(nachfolgerInQuerkoord));
        }
        /// <summary>
        /// Each tuple is (Quer, IsVert): the vertical line's Quer becomes X and the other's becomes
        /// Y. The point is set even when both orientations match, and only then is false returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static bool TryComputeCrossing((double, bool) linie0, (double, bool) linie1, out Punkt schnittstelle)
        {
            if (linie0.Item2)
                schnittstelle = new Punkt(linie0.Item1, linie1.Item1);
            else
                schnittstelle = new Punkt(linie1.Item1, linie0.Item1);
            return linie1.Item2 != linie0.Item2;
        }
        #endregion
    }
}
