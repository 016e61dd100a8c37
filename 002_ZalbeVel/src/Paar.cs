namespace ZalbeVel
{
    /// <summary>Ein veränderbares Wertepaar (z. B. Steuerelement und Kennzahl), dessen Werte nach dem Einfügen in eine Liste gesetzt werden können.</summary>
    public sealed class Paar<T1, T2>
    {
        public T1 Item1;
        public T2 Item2;

        public Paar(T1 item1, T2 item2)
        {
            Item1 = item1;
            Item2 = item2;
        }

        /// <summary>Vergleich nach <see cref="Item2"/> (dessen Typ <typeparamref name="TKey"/>), zum Sortieren.</summary>
        public static int Item2Comparison<TKey>(Paar<T1, T2> a, Paar<T1, T2> b) where TKey : T2
            => System.Collections.Generic.Comparer<T2>.Default.Compare(a.Item2, b.Item2);
    }
}
