using System.Numerics;

namespace Melmeren;

partial class BamSprache
{
    private partial struct PlatzhalterMgr
    {
        /// <summary>
        /// Ersetzt die Platzhalter '#' des Satzes der Reihe nach durch die Ersatztexte; überzählige Platzhalter bleiben stehen,
        /// überzählige Ersatztexte entfallen. Ohne Ersetzung kommt der Satz selbst zurück.
        /// </summary>
        internal static string RauteErsetzen(string satz, ReadOnlySpan<Zeichenfolge> inPlatzhaltern)
        {
            var ersatz = new string[inPlatzhaltern.Length];
            for (int i = 0; i < ersatz.Length; i++) ersatz[i] = inPlatzhaltern[i].Zeichen ?? "";
            return RauteErsetzen(satz, ersatz);
        }
        /// <summary>Wie oben; die Zahlen werden mit Format und Provider der <paramref name="formatierdaten"/> geschrieben.</summary>
        internal static string RauteErsetzen<T>(string satz, ReadOnlySpan<T> inPlatzhaltern, in Zahlzeichenformatierdaten formatierdaten) where T : INumber<T>
        {
            var format = formatierdaten.Format.IsEmpty ? null : formatierdaten.Format.ToString();
            var provider = formatierdaten.Provider ?? System.Globalization.CultureInfo.InvariantCulture;
            var ersatz = new string[inPlatzhaltern.Length];
            for (int i = 0; i < ersatz.Length; i++) ersatz[i] = inPlatzhaltern[i].ToString(format, provider);
            return RauteErsetzen(satz, ersatz);
        }
        /// <summary>Wie oben; die Ersatztexte sind die Besitzerbereiche der <paramref name="inPlatzhaltern"/>.</summary>
        internal static string RauteErsetzen(string satz, SpanKombi<char> inPlatzhaltern)
        {
            var ersatz = new string[inPlatzhaltern.Besitzerpositionen.Length];
            for (int i = 0; i < ersatz.Length; i++) ersatz[i] = inPlatzhaltern[i].ToString();
            return RauteErsetzen(satz, ersatz);
        }

        private static string RauteErsetzen(string satz, string[] ersatz)
        {
            if (string.IsNullOrEmpty(satz) || ersatz.Length == 0 || satz.IndexOf(Platzhalter) < 0) return satz;
            var sb = new System.Text.StringBuilder(satz.Length + 16 * ersatz.Length);
            int von = 0;
            foreach (var e in ersatz)
            {
                int stelle = satz.IndexOf(Platzhalter, von);
                if (stelle < 0) break;
                sb.Append(satz, von, stelle - von).Append(e);
                von = stelle + 1;
            }
            return sb.Append(satz, von, satz.Length - von).ToString();
        }
    }
}
