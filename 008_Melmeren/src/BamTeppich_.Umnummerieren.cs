namespace Melmeren
{
    public static partial class BamTeppich_
    {
        /// <summary>
        /// Nummeriert die Teppiche in ihrer Lage quer zur Stabrichtung neu: die vorhandenen laufenden Nummern werden in aufsteigender
        /// Reihenfolge der Querlage vergeben. <paramref name="queruntergrenzen"/> erhält je Teppich (gleicher Index) seine kleinste Querkoordinate
        /// im Gesamtsystem, nach der das Abstandschaffen danach sortiert.
        /// </summary>
        internal static void Umnummerieren(ReadOnlySpan<BamTeppich> teppiche, bool stabrichtX, int iLage, Span<double> queruntergrenzen)
        {
            var nummern = new int[teppiche.Length];
            var reihenfolge = new int[teppiche.Length];
            for (int i = 0; i < teppiche.Length; i++)
            {
                double min = double.MaxValue;
                foreach (var linie in teppiche[i].RandlinienInGKS(3))
                    min = Math.Min(min, stabrichtX ? Math.Min(linie.P0.Y, linie.P1.Y) : Math.Min(linie.P0.X, linie.P1.X));
                queruntergrenzen[i] = min;
                nummern[i] = teppiche[i].LfdNr;
                reihenfolge[i] = i;
            }
            var alteNummern = (int[])nummern.Clone();
            Array.Sort(nummern);
            var grenzen = queruntergrenzen[..teppiche.Length].ToArray();
            Array.Sort(reihenfolge, (a, b) => grenzen[a] != grenzen[b] ? grenzen[a].CompareTo(grenzen[b]) : alteNummern[a].CompareTo(alteNummern[b]));
            for (int r = 0; r < reihenfolge.Length; r++)
            {
                var tep = teppiche[reihenfolge[r]];
                tep.LfdNr = nummern[r];
                tep.Bezeichnung(true);
            }
        }
    }
}
