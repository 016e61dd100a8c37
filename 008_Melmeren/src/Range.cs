/*
 * A closed numeric interval from Von to Bis, stored as two readonly doubles. Constructors build it
 * from bounds, rounding, padding, spans or point coordinates, and New_Checked swaps reversed
 * bounds. Equality is exact or within a tolerance, while ordering compares lengths. The remaining
 * members test containment and overlap, build intersections, unions and gaps, and derive widened,
 * shifted or halved intervals.
 */
using System;

namespace Melmeren
{
    public readonly struct Range : IEquatable<Range>, IComparable<Range>
    {
        public readonly double Von, Bis;

        public Range(double von, double bis)
        {
            Von = von;
            Bis = bis;
        }
        public Range(in Grenzwerte<double> gr)
        {
            Von = gr.Min;
            Bis = gr.Max;
        }
        public Range(double von, double bis, byte dezimal)
        {
            Von = Math.Round(von, dezimal);
            Bis = Math.Round(bis, dezimal);
        }
        /// <summary>
        /// Pads both ends by offsetProEnde: (2, 5) with 1 gives (1, 6).
        /// </summary>
        public Range(double von, double bis, double offsetProEnde)
        {
            Von = von - offsetProEnde;
            Bis = bis + offsetProEnde;
        }
        public Range(double von, double bis, byte dezimal, bool truncateVon)
        {
            Von = truncateVon ? Zahlen_.Truncate(von, dezimal) : Math.Round(von, dezimal);
            Bis = Math.Round(bis, dezimal);
            Bis = Math.Round(bis, dezimal);
        }
        public Range(Span<double> span)
        {
            (Von, Bis) = span.Extremums();
        }
        public static Range New_Checked(double von, double bis)
            => von > bis ? new (bis, von) : new (von, bis);
        public Range(ReadOnlySpan<Punkt> punkte, bool xVerwenden)
            => Initialize(punkte, xVerwenden, out Von, out Bis);
        public Range(ReadOnlySpan<Punkt> punkte, int iStart, int iEnd, bool xVerwenden)
            => Initialize(punkte.Slice(iStart, CollectionExts.Count_Fullpath(iStart, iEnd, punkte.Length - 1)), xVerwenden, out Von, out Bis);
        private static void Initialize(ReadOnlySpan<Punkt> punkte, bool xVerwenden, out double von, out double bis)
            => (von, bis) = Bereichsgrenzen_.Koordinatengrenze(punkte, xVerwenden);
        public (double von, double bis) Tupel() => (Von, Bis);
        public Grenzwerte<double> AlsGrenze() => new (Von, Bis);
        /// <summary>
        /// Comparison is exact, so a range holding NaN never equals anything, not even itself;
        /// Equals behaves the same way.
        /// </summary>
        public static bool operator ==(in Range r1, in Range r2)
            => r1.Von == r2.Von && r1.Bis == r2.Bis;
        public static bool operator !=(in Range r1, in Range r2)
            => r1.Von != r2.Von || r1.Bis != r2.Bis;
        public bool Equals(Range r2) => Von == r2.Von && Bis == r2.Bis;
        public bool Equals(in Range r2, double positiveToleranz)
            => Math.Abs(Von - r2.Von) <= positiveToleranz && Math.Abs(Bis - r2.Bis) <= positiveToleranz;
        public bool Equals((double von, double bis) r2, double positiveToleranz)
            => Math.Abs(Von - r2.von) <= positiveToleranz && Math.Abs(Bis - r2.bis) <= positiveToleranz;
        public override bool Equals(object? obj)
            => obj is Range r2 ? Equals(r2) : false;
        public override int GetHashCode() => HashCode.Combine(Von, Bis);
        /// <summary>
        /// Orders by length (Betrag), not position: (0, 2) and (5, 7) compare as equal even though
        /// Equals is false.
        /// </summary>
        public int CompareTo(Range r2) => Betrag().CompareTo(r2.Betrag());
        /// <summary>
        /// Also accepts r2 with its bounds swapped, within the tolerance.
        /// </summary>
        public bool EqualsAnyOrderOf(in Range r2, double positivToleranz)
            => Equals(r2, positivToleranz) || Equals((r2.Bis, r2.Von), positivToleranz);
        public bool EqualsAnyOrderOf(in Range r, Genauigkeitsdaten precision)
          => (Math.Abs(Von - r.Von) <= precision && Math.Abs(Bis - r.Bis) <= precision)
          || (Math.Abs(Von - r.Bis) <= precision && Math.Abs(Bis - r.Von) <= precision);
        public double Clamp(double probe)
            => probe < Von ? Von : probe > Bis ? Bis : probe;
        /// <summary>
        /// Returns the bound with the larger magnitude and keeps its sign; ties go to Von, so (-5,
        /// 3) gives -5 and (-3, 3) gives -3.
        /// </summary>
        [return: Vorzeichenbehaftet]
        public double AbsMaxGrenze()
            => Math.Abs(Bis) > Math.Abs(Von) ? Bis : Von;
        public Range ObererBereich() => new (Mitte(), Bis);
        public Range UntererBereich() => new (Von, Mitte());
        /// <summary>
        /// UmSchliesst excludes the bounds, while Miteinschliesst includes them.
        /// </summary>
        public bool UmSchliesst(double wert) => wert > Von && wert < Bis;
        public bool UmSchliesst(in Range r2) => r2.Von > Von && r2.Bis < Bis;
        public bool Miteinschliesst(double wert) => wert >= Von && wert <= Bis;
        /// <summary>
        /// The tolerance widens both ends: with (0, 1) and tolerance 0.1, the value 1.05 counts as
        /// included.
        /// </summary>
        public bool Miteinschliesst(double wert, [Absolutwert] double absToleranz)
            => wert + absToleranz >= Von && wert - absToleranz <= Bis;
        public bool Miteinschliesst(in Range r2) => r2.Von >= Von && r2.Bis <= Bis;
        public bool Miteinschliesst((double von, double bis) bereich2, double absToleranz)
            => Miteinschliesst(bereich2.von, absToleranz) && Miteinschliesst(bereich2.bis, absToleranz);
        internal bool Miteinschliesst(in Range bereich2, double absToleranz)
            => Miteinschliesst(bereich2.Von, absToleranz) && Miteinschliesst(bereich2.Bis, absToleranz);
        internal static bool EinerMiteinschliesstAnderen(in Range r, in Range r_, double absToleranz)
            => r.Miteinschliesst(in r_, absToleranz) || r_.Miteinschliesst(in r, absToleranz);
        public bool SchnittmengeBestehtMit(in Range r2) => !SchnittmengeBestehtNicht(in this, in r2);
        public bool UeberlappungBestehtMit(in Range bereich2) => !UeberlappungBestehtNicht(in this, in bereich2);
        public static bool UeberlappungBesteht(in Range A, in Range B) => !UeberlappungBestehtNicht(in A, in B);
        /// <summary>
        /// Overlap needs a shared interior. Ranges that only touch, such as (0, 1) and (1, 2), do
        /// not overlap, yet SchnittmengeBestehtNicht still treats them as intersecting.
        /// </summary>
        public static bool UeberlappungBestehtNicht(in Range A, in Range B)
            => A.Von >= B.Bis || A.Bis <= B.Von;
        public static bool SchnittmengeBestehtNicht(in Range A, in Range B)
            => A.Von > B.Bis || A.Bis < B.Von;
        /// <summary>
        /// Disjoint ranges give both bounds set to the default, which is NaN unless given. Touching
        /// ranges give a single point such as (1, 1).
        /// </summary>
        public static Range Schnittmenge(in Range A, in Range B, double defaultreturnBeiKeinemKontakt = double.NaN)
            => SchnittmengeBestehtNicht(in A, in B)
                ? new (defaultreturnBeiKeinemKontakt, defaultreturnBeiKeinemKontakt)
                : new (Math.Max(A.Von, B.Von), Math.Min(A.Bis, B.Bis));
        public static Range Vereinigungsmenge(in Range A, in Range B)
            => new (Math.Min(A.Von, B.Von), Math.Max(A.Bis, B.Bis));
        /// <summary>
        /// For overlapping ranges this is the intersection. For disjoint ones New_Checked swaps the
        /// bounds and yields the gap, so (0, 1) and (3, 4) give (1, 3).
        /// </summary>
        internal static Range Innenvereinigungsmenge(in Range A, in Range B)
            => New_Checked(Math.Max(A.Von, B.Von), Math.Min(A.Bis, B.Bis));
        /// <summary>
        /// Returns the gap when A lies wholly above or below B: A = (5, 6) and B = (1, 2) give (2,
        /// 5). Overlapping ranges give the default pair.
        /// </summary>
        internal static Range ZwischenraumVon(in Range A, in Range B, double defaultreturn = double.NaN)
        {
            if (A.Bis >= B.Bis && A.Von >= B.Bis)
                return new (B.Bis, A.Von);
            if (A.Bis <= B.Von && A.Von <= B.Von)
                return new (A.Bis, B.Von);
            return new (defaultreturn, defaultreturn);
        }
        public bool HasNaN() => double.IsNaN(Von) || double.IsNaN(Bis);
        /// <summary>
        /// True for empty and reversed ranges. IsValidAndNotEmpty is its opposite, except when a
        /// bound is NaN, where both are false.
        /// </summary>
        public bool IsUngueltig() => Von >= Bis;
        public bool IsValidAndNotEmpty() => Bis > Von;
        /// <summary>
        /// Uses the absolute length, so (0, 1) is invalid at tolerance 1, while a long reversed
        /// range such as (5, 0) is not.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public bool IsUngueltig(double positiveToleranz) => Math.Abs(Betrag()) <= positiveToleranz;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public double Betrag() => Bis - Von;
        public double Mitte() => (Von + Bis) * 0.5;
        /// <summary>
        /// Gives the integers inside the range: (1.2, 4.7) gives (2, 4). A range holding no
        /// integer, such as (1.2, 1.8), gives the reversed pair (2, 1).
        /// </summary>
        internal (int von, int bis) GanzzahligerBereich()
            => ((int)Math.Ceiling(Von), (int)Math.Floor(Bis));
        /// <summary>
        /// Widens each end by absDelta, 1e-06 by default, through Gedehnt.
        /// </summary>
        public Range Exklusivbereich(double absDelta = 1e-06) => Gedehnt(new Linealsprung(absDelta));
        public Range Gedehnt(Linealsprung uebergreifung)
            => new (Von - uebergreifung.Masz, Bis + uebergreifung.Masz);
        /// <summary>
        /// Grows only the side the value lies beyond: (0, 5) with 7 gives (0, 7), while 3 leaves it
        /// at (0, 5).
        /// </summary>
        internal Range Ausgedehnt_ggf(double prospektiveGrenze)
            => new (prospektiveGrenze < Von ? prospektiveGrenze : Von, prospektiveGrenze > Bis ? prospektiveGrenze : Bis);
        public Range VerschobenUm(double delta) => new (Von + delta, Bis + delta);
    }
}
