using System.Numerics;

namespace Melmeren {
    /// <summary>Construction, length, containment and set operations of <see cref="Grenzwerte{T}"/>.</summary>
    public readonly partial struct Grenzwerte<T> {
        /// <summary>The single value <paramref name="wert"/> as interval of length 0.</summary>
        public Grenzwerte(T wert) : this(wert, wert) { }

        /// <summary>The interval between the two values, in whatever order they come.</summary>
        public static Grenzwerte<T> New_Checked(T wert, T wert_) => wert <= wert_ ? new(wert, wert_) : new(wert_, wert);

        /// <summary><paramref name="mitgliederzahl"/> consecutive whole numbers from <paramref name="start"/> on, both ends included.</summary>
        public static Grenzwerte<T> NewByMitgliederzahl(T start, T mitgliederzahl) => new(start, start + mitgliederzahl - T.One);

        public T Laenge() => Max - Min;

        /// <summary>The smaller of both minima.</summary>
        public static T Minimum(in Grenzwerte<T> a, in Grenzwerte<T> b) => T.Min(a.Min, b.Min);
        /// <summary>The larger of both maxima.</summary>
        public static T Maximum(in Grenzwerte<T> a, in Grenzwerte<T> b) => T.Max(a.Max, b.Max);

        /// <summary>The interval covering both (gaps between them included).</summary>
        public static Grenzwerte<T> Vereinigungsmenge(in Grenzwerte<T> a, in Grenzwerte<T> b) => new(T.Min(a.Min, b.Min), T.Max(a.Max, b.Max));

        /// <summary>The common part; both ends are <paramref name="defaultwert"/> when the intervals don't meet.</summary>
        public static Grenzwerte<T> Schnittmenge(in Grenzwerte<T> a, in Grenzwerte<T> b, T defaultwert) {
            T min = T.Max(a.Min, b.Min), max = T.Min(a.Max, b.Max);
            return min <= max ? new(min, max) : new(defaultwert, defaultwert);
        }

        /// <summary>Touching ends are no overlap.</summary>
        internal static bool UeberlappungBestehtNicht(in Grenzwerte<T> A, in Grenzwerte<T> B) => A.Min >= B.Max || A.Max <= B.Min;

        /// <summary>Both ends moved outward by <paramref name="delta"/> (inward when negative).</summary>
        public Grenzwerte<T> AusgedehntUm(T delta) => new(Min - delta, Max + delta);
        public Grenzwerte<T> VerschobenUm(T delta) => new(Min + delta, Max + delta);

        /// <summary>The bounds as another number type.</summary>
        public Grenzwerte<TZiel> OfType<TZiel>() where TZiel : INumber<TZiel> => new(TZiel.CreateChecked(Min), TZiel.CreateChecked(Max));

        /// <summary>Inside, ends excluded.</summary>
        public bool UmSchliesst(T wert) => wert > Min && wert < Max;
        /// <summary>Inside by more than <paramref name="absToleranz"/> from either end.</summary>
        public bool UmSchliesst(T wert, T absToleranz) => wert - absToleranz > Min && wert + absToleranz < Max;

        /// <summary>Inside, ends included.</summary>
        public bool Miteinschliesst(T wert) => wert >= Min && wert <= Max;
        /// <summary>Inside, the ends widened by <paramref name="absToleranz"/>.</summary>
        public bool Miteinschliesst(T wert, T absToleranz) => wert + absToleranz >= Min && wert - absToleranz <= Max;
        public bool Miteinschliesst(in Grenzwerte<T> andere) => andere.Min >= Min && andere.Max <= Max;
        public bool Miteinschliesst(in Grenzwerte<T> andere, T absToleranz) => Miteinschliesst(andere.Min, absToleranz) && Miteinschliesst(andere.Max, absToleranz);
    }
}

namespace Melmeren {
    public readonly partial struct Grenzwerte<T> {
        /// <summary>From <paramref name="min"/> to <paramref name="max"/>, both ends moved outward by <paramref name="ausdehnung"/> (inward when negative).</summary>
        public Grenzwerte(T min, T max, T ausdehnung) : this(min - ausdehnung, max + ausdehnung) { }

        public void Deconstruct(out T min, out T max) { min = Min; max = Max; }
    }
}

namespace Melmeren {
    public readonly partial struct Grenzwerte<T> {
        /// <summary>True when an end is not a number.</summary>
        public bool HasNaN() => T.IsNaN(Min) || T.IsNaN(Max);
    }
}
