

namespace Melmeren
{
    /// <summary>
    /// Installation rank: ordered by Lage first, then by Teppich within the same Lage.
    /// </summary>
    public record struct Teppicheinbaurangkenner(LaufendeNr<byte> Lage, LaufendeNr<int> Teppich)
        : IComparable<Teppicheinbaurangkenner>,
          IComparer<Teppicheinbaurangkenner>
    {
        /// <summary>
        /// Trennzeichen zwischen Lage und Teppich in der Textdarstellung (Lage.Teppich).
        /// </summary>
        public const char Komponententrenner = '.';

        LaufendeNr<byte> lage = Lage;
        /// <summary>
        /// 1..255 hiermit sie als byte eindeutig zugeordnet werden können und hashable sind.
        /// </summary>
        public LaufendeNr<byte> Lage
        { readonly get => lage; set => lage = value; }

        LaufendeNr<int> teppich = Teppich;
        /// <summary>
        /// Hiermit wird eigentlich die Knotenposition nach dem Teppichauftrag anstatt der Knotenposition unter einem Teppich
        /// zugeordnet(daraus folgt die Sicht von oben in diesem Fall: Ordnung 3. Laufsicht - 2. Laufsicht - 1. Laufsicht)
        /// </summary>
        public LaufendeNr<int> Teppich
        { readonly get => teppich; set => teppich = value; }

        public readonly int CompareTo(Teppicheinbaurangkenner other)
            => Compare(this, other);

        /// <summary>
        /// Only x and y are used, so any instance can serve as the comparer.
        /// </summary>
        public readonly int Compare(Teppicheinbaurangkenner x, Teppicheinbaurangkenner y)
        {
            int ergebnis;
            return (ergebnis = x.Lage.CompareTo(y.Lage)) == 0
                 ? x.Teppich.CompareTo(y.Teppich)
                 : ergebnis;
        }

        /// <summary>
        /// The second clause can only hold when both Lage values are equal, because a differing
        /// Lage is decided by the first clause. So &gt; and &lt; agree with Compare.
        /// </summary>
        public static bool operator >(Teppicheinbaurangkenner a, Teppicheinbaurangkenner b)
            => (byte)a.Lage > (byte)b.Lage
                    || ((byte)b.Lage <= (byte)a.Lage && (int)a.Teppich > (int)b.Teppich);

        public static bool operator <(Teppicheinbaurangkenner a, Teppicheinbaurangkenner b)
            => (byte)a.Lage < (byte)b.Lage
                    || ((byte)b.Lage >= (byte)a.Lage && (int)a.Teppich < (int)b.Teppich);

        public static byte LageSelektor(Teppicheinbaurangkenner instanz) => (byte)instanz.Lage;
        public static int TeppichSelektor(Teppicheinbaurangkenner instanz) => (int)instanz.Teppich;




        /// <summary>
        /// The lower rank has precedence. The result is True when this sorts before anderem, Undef
        /// when they are equal, and Contra otherwise.
        /// </summary>
        public readonly Bool3states HatVorrangVor(Teppicheinbaurangkenner anderem)
        {
            return this < anderem ? Bool3states.True : this == anderem ? Bool3states.Undef : Bool3states.Contra;
        }


        /// <param name="pufferZweimalGanzzahlPlus1">eine <see cref="Span&lt;char&gt;"/>, die stackallocc'ed oder reused wurde, 
        /// und für den Fall von Änderungen zwischen den Aufrufen garantiert groß genug sein muß
        /// </param>
        public readonly Span<char> ToSpan(Span<char> pufferZweimalGanzzahlPlus1)
            => Zahlen_.New<double>((byte)Lage, (int)Teppich, pufferZweimalGanzzahlPlus1, Komponententrenner);

        public override readonly string ToString()
        {
            // 23 is two ints of up to 11 characters each ("-2147483648") plus the separator: 11 +
            // 11 + 1.
            Span<char> ergMitPltzmfspTrenner = stackalloc char[23];
            return ToSpan(ergMitPltzmfspTrenner).ToString()!;
        }
    }
}
