/*
 * A generic readonly interval over any numeric type, holding a lower bound Min and an upper bound
 * Max. It offers tolerance-based comparison, membership tests against either of two probe values,
 * transformation of both bounds by a function, and value equality. A params constructor merges
 * several intervals by choosing their outer bounds.
 */
using System.Text;

namespace Melmeren {
    /// <summary>
    /// Typ zur Angabe von Intervalldaten, bestimmt durch deren Grenzwerte.<br/>
    /// Invariante finiter Werte: <c>Min &lt;= Max</c>.
    /// </summary>
    public readonly partial struct Grenzwerte<T>(T min, T max) : IEquatable<Grenzwerte<T>> where T : System.Numerics.INumber<T> {
        public readonly T Min = min;
        public readonly T Max = max;

        /// <summary>
        /// Bestimmung minimaler unteren und maximalen obere Schranken aller Teile,
        /// angeliefert in einer Spanne von <see cref="Grenzwerte{T}"/>.
        /// </summary>
        public Grenzwerte(params Span<Grenzwerte<T>> grenzen) : this(default(T)!, default(T)!) {
            // A zero-length span leaves both bounds at default(T), which is zero for numeric
            // types.
            if (grenzen.Length == 0)
                return;
            // Min and Max are looked up independently, so they may come from different intervals:
            // for [1,3] and [2,5] the result is [1,5].
            Min = grenzen.ExtremumBy(g => g.Min, Extremum.Min, out _).Min;
            Max = grenzen.ExtremumBy(g => g.Max, Extremum.Max, out _).Max;
        }

        /// <summary>
        /// dez selects Min; every other BinaryNumSys value selects Max.
        /// </summary>
        internal T this[BinaryNumSys index] => index == BinaryNumSys.dez ? Min : Max;
        public (T min, T max) Tupel() => new(Min, Max);

        public bool EqualsApprox(in Grenzwerte<T> other, T absToleranz)
            => Zahlen_.EqualsApprox(Min, other.Min, absToleranz) && Zahlen_.EqualsApprox(Max, other.Max, absToleranz);
        public bool UmSchliesstIrgendeineVon(T probe, T probe_)
             => UmSchliesst(probe) || UmSchliesst(probe_);

        public bool MiteinschliesstIrgendeineVon(T probe, T probe_)
             => Miteinschliesst(probe) || Miteinschliesst(probe_);

        public Grenzwerte<T> ModifiziertDurch(Func<T, T> action)
             => new(action(Min), action(Max));

        public Grenzwerte<T> ModifiziertDurch<TParameter>(Func<T, TParameter, T> action, TParameter parameter)
             => new(action(Min, parameter), action(Max, parameter));

        /// <summary>
        /// Works only on Tnum and its own arguments, never on T or this interval's bounds.
        /// </summary>
        public static Tnum Mitgliederzahl<Tnum>(Tnum min, Tnum max)
            where Tnum : System.Numerics.IBinaryInteger<Tnum>, System.Numerics.ISignedNumber<Tnum>
             => CollectionExts.Count_Checked(min, max);

        internal static bool UeberlappungBesteht(in Grenzwerte<T> A, in Grenzwerte<T> B) => !UeberlappungBestehtNicht(in A, in B);

        public static T Minselektor(Grenzwerte<T> g) => g.Min;
        public static T Maxselektor(Grenzwerte<T> g) => g.Max;
        public static T Laengenselektor(Grenzwerte<T> g) => g.Laenge();

        #region Standardprotokolle
        public override string ToString() {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(nameof(Grenzwerte<T>));
            stringBuilder.Append(" { ");
            // PrintMembers always returns true, so output reads e.g. "Grenzwerte { Min = 1, Max =
            // 3 }".
            if (PrintMembers(stringBuilder))
                stringBuilder.Append(' ');
            stringBuilder.Append('}');
            return stringBuilder.ToString();
        }

        private bool PrintMembers(StringBuilder builder) {
            builder.Append("Min = ");
            // The cast to object selects the Append(object) overload, because there is none for a
            // generic T.
            builder.Append((object)Min);
            builder.Append(", Max = ");
            builder.Append((object)Max);
            return true;
        }

        public static bool operator !=(Grenzwerte<T> left, Grenzwerte<T> right) => !(left == right);
        public static bool operator ==(Grenzwerte<T> left, Grenzwerte<T> right) => left.Equals(right);

        /// <summary>
        /// Weighting Min differently from Max makes swapped bounds usually hash differently.
        /// </summary>
        public override int GetHashCode() => EqualityComparer<T>.Default.GetHashCode(Min) * -1521134295 + EqualityComparer<T>.Default.GetHashCode(Max);
        public override bool Equals(object? obj) => obj is Grenzwerte<T> && Equals((Grenzwerte<T>)obj);
        /// <summary>
        /// Exact equality through the default comparer, unlike the tolerance used by EqualsApprox.
        /// </summary>
        public bool Equals(Grenzwerte<T> other) => EqualityComparer<T>.Default.Equals(Min, other.Min) && EqualityComparer<T>.Default.Equals(Max, other.Max);
        #endregion
    }
}
