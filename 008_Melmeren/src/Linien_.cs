using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics;
#pragma warning disable IDE0305 // Casts der Ergebnis-Collections entfernen

namespace Melmeren
{
    public static partial class Linien_
    {

        #region Karteifehler
        /// <summary>
        /// Wandelt die Linien in OrthoLinien um
        /// </summary>
        internal static OrthoLinie[] ToOrthoLinien(this List<Linie> linien)
        {
            OrthoLinie[] l = new OrthoLinie[linien.Count];
            for (int i = 0; i < linien.Count; i++)
            {
                l[i] = linien[i].ToOrthoLinie();
            }
            return l;
        }

        #endregion Karteifehler

        #region listeSortieren

        /// <summary>
        /// Prüft, ob ein Punkt auf einer Linie liegt
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        internal static bool Contains(this Span<Linie> linien, in Punkt pt, double toleranz)
        {
            foreach (Linie item in linien)
            {
                // Only P0 and P1 are compared, within toleranz. A point that lies inside a line
                // but not at either end returns false.
                if (item.P0.Equals(pt, toleranz) || item.P1.Equals(pt, toleranz)) return true;
            }
            return false;
        }
        #endregion

        #region Cache
        /// <summary>
        /// Gibt die Länge der Strecken im Quadrat hinterlegt im Cache bzw. in der gegebenen Speicherzuweisung zurück
        /// </summary>
        /// <param name="puffer"></param>
        /// <returns></returns>
        public static Span<double> Laengenquadrate(this Span<Linie> linien, Span<double> puffer = default) => Laengenquadrate((ReadOnlySpan<Linie>)linien, puffer);
        /// <summary>
        /// Gibt die Länge der Strecken im Quadrat hinterlegt im Cache bzw. in der gegebenen Speicherzuweisung zurück
        /// </summary>
        /// <param name="puffer"></param>
        /// <returns></returns>
        public static Span<double> Laengenquadrate(this ReadOnlySpan<Linie> linien, Span<double> puffer = default)
        {
            // A buffer that is too short is replaced by a new array. The caller must therefore use
            // the returned span, because the passed buffer may not hold the results.
            if (puffer.Length < linien.Length) puffer = new double[linien.Length];
            Index count = 0;
            foreach (Linie item in linien)
            {
                // Each squared length is written at the same position as its line, so puffer[k]
                // belongs to linien[k].
                puffer[(int)count++] = item.Laengenquadrat();
            }
            return puffer[..count.Wert];
        }
        #endregion Cache

        #region Geometrie

        #region Knoten
        /// <summary>
        /// Erzeugt aus allen Linien die maximal möglichen Knoten. Doppelungen werden dabei nicht bereinigt
        /// </summary>
        /// <param name="linien">Quelle</param>
        /// <param name="puffer">Arbeitsspeicher (Swap-Ok)</param>
        public static Span<Punkt> Linienknoten(this ReadOnlySpan<Linie> linien, [Ermittlung("Knotenanzahl*Length")] Span<Punkt> puffer = default)
        {
            int anzahlKnoten = 2 * linien.Length;//Jede Linie mit 2 Knoten
            // Every line contributes exactly two nodes, P0 then P1, and duplicates stay in. Three
            // lines give 6 nodes.
            if (puffer.Length < anzahlKnoten) puffer = new Punkt[anzahlKnoten];//Notfalls puffer mit der maximalen Gesamtsumme der Knotenzahlen vergrössern
            Index lauf = 0;
            foreach (Linie item in linien)
            {
                puffer[(int)lauf++] = item.P0;
                puffer[(int)lauf++] = item.P1;
            }
            return puffer[..lauf.Wert];//Report ignorieren - puffer-Referenz muss hier benötigt werden, da ihre Größe neu angepasst werden kann!
        }
        /// <summary>
        /// Gibt die Knoten nach Auswahl zurück
        /// </summary>
        public static InlineArray4<Punkt> Knoten(this in InlineArray4<Linie> linien, Ablaufgrenze knotenauswahl)
        {
            InlineArray4<Punkt> knoten = default;
            // Any value other than Anfang selects the end points P1.
            if (knotenauswahl is Ablaufgrenze.Anfang)
            {
                knoten[0] = linien[0].P0;
                knoten[1] = linien[1].P0;
                knoten[2] = linien[2].P0;
                knoten[3] = linien[3].P0;
            }
            else
            {
                knoten[0] = linien[0].P1;
                knoten[1] = linien[1].P1;
                knoten[2] = linien[2].P1;
                knoten[3] = linien[3].P1;
            }
            return knoten;
        }

        #endregion Knoten
        #endregion Geometrie

        #region Linien in Quer- und Längsrichtung
        #region aktuell verwendete

        /// <summary>
        /// Fasst die Linie am angegebenen Index mit allen auf derselben Querlage liegenden, sich in Längsrichtung fortlaufend übergreifenden Nachbarn (vorwärts und rückwärts) zu einer Linie vom geringsten Längs-Minimum bis zum höchsten Längs-Maximum zusammen.
        /// </summary>
        internal static OrthoLinie ZsfgVerbundeneLinien(this OrthoLinie[] linienSortiertInQuer, int umIndex)
        {
            // The input is expected to be sorted by Quer, so runs with the same Quer lie next to
            // each other. A single line has no neighbour and is returned unchanged.
            if (linienSortiertInQuer.Length == 1) return linienSortiertInQuer[umIndex];//alleiniger Erhalt der letzten Linie
            List<OrthoLinie> linien = [linienSortiertInQuer[umIndex]];
            OrthoLinie last = linienSortiertInQuer[umIndex];
            for (int len = umIndex + 1; len < linienSortiertInQuer.Length; len++)
            {
                // Because of the sort order, the first different Quer ends the run and the scan
                // can stop.
                if (linienSortiertInQuer[len].Quer != linienSortiertInQuer[umIndex].Quer) break;//Die Bereich ist über, es folgt im Anschluss der nächste Quer-Segment-Fehler.

                // Overlap is checked against the most recently accepted line, not the starting
                // one, so a chain of lines that each overlap the next is merged even when its ends
                // do not overlap the start. Lines that do not overlap are skipped, but the scan
                // continues.
                if (last.Uebergreift(linienSortiertInQuer[len]))
                {
                    linien.Add(linienSortiertInQuer[len]);
                    last = linienSortiertInQuer[len];
                }
            }
            // The backward scan restarts the chain from the starting line so that both directions
            // grow out of the same segment.
            last = linienSortiertInQuer[umIndex];
            for (int len = umIndex - 1; len >= 0; len--)
            {
                if (linienSortiertInQuer[len].Quer != linienSortiertInQuer[umIndex].Quer) break;//Die Bereich ist über, es folgt im Anschluss der nächste Quer-Segment-Fehler - rückwärts.

                if (last.Uebergreift(linienSortiertInQuer[len]))
                {
                    linien.Add(linienSortiertInQuer[len]);
                    last = linienSortiertInQuer[len];
                }
            }
            if (linien.Count < 2) return linienSortiertInQuer[umIndex];//Es wurde nichts berührt/gefunden
            double laengsMax = linien.OrderBy(OrthoLinie.LaengsmaxSelektor).Last().Laengsmax;
            // The merged line takes Quer from the starting line and spans the smallest Laengsmin
            // to the largest Laengsmax of the collected lines. IsVert is taken from element 0 of
            // the array, not from the starting line. The constructor receives the maximum before
            // the minimum.
            return new OrthoLinie(linienSortiertInQuer[umIndex].Quer, laengsMax, linien.OrderBy(OrthoLinie.LaengsminSelektor).First().Laengsmin, linienSortiertInQuer[0].IsVert);
        }
        /// <summary>
        /// Prüft, ob ein Punkt auf einer Linie liegt
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        internal static bool Contains(this List<OrthoLinie> linien, in Punkt pt)
        {
            foreach (OrthoLinie item in linien)
            {
                // Only the end points are compared, here with exact equality and no tolerance. A
                // point that lies inside a line but not at either end is not found.
                if (item.Pmin().Equals(pt) || item.Pmax().Equals(pt)) return true;
            }
            return false;
        }
        /// <summary>
        /// Prüft, ob ein Punkt auf einer Linie liegt
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        internal static bool Contains(this List<OrthoLinie> linien, in Punkt pt, double toleranz)
        {
            foreach (OrthoLinie item in linien)
            {
                if (item.Pmin().Equals(pt, toleranz) || item.Pmax().Equals(pt, toleranz)) return true;
            }
            return false;
        }
        #endregion aktuell verwendete

        #region ungenutzter/user generiert bzw. ExcelVarianten
        /// <summary>
        /// Each element is rounded through its own method. The list elements are changed, not
        /// copied.
        /// </summary>
        internal static void LaengsRunden<T>(this IList<T> linien, byte dezimal) where T : OrthoLinie
        {
            for (int i = 0; i < linien.Count; i++)
            {
                linien[i].LaengsRunden(dezimal);
            }
        }
        internal static void Runden<T>(this ReadOnlySpan<T> linien, (byte nachKomma, byte nachKomma_Linien) anzNkommast, MidpointRounding strategie = MidpointRounding.AwayFromZero) where T : OrthoLinie
        {
            foreach (OrthoLinie item in linien)
            {
                item.Runden(anzNkommast, strategie);
            }
        }
        #endregion ungenutzter/user generiert bzw. ExcelVarianten

        #region Teilen und Aussortieren
        #region auto-projeziert
        /// <summary>
        /// Teilt eine Linie an gegebenen Punkten - die Zuweisung zur entsprechenden Linie erfolgt anhand der Nähe zur Quermitte (Querintersect analog zur automatischen Konstruktion).
        /// Sofern bei supraquer oder subquer keine Segmente zurückgelassen werden, wird das/die Segment in unterquerer oder superquerer Richtung auf Höhe des/der nachfolgenden/vorherigen Segments verlängert.
        /// <br/><br/>Arbeitsablauf:<br/><br/>
        /// <list type="number">
        /// <item>Das in der Projektion nachfolgende Segment inkl. aller gleich-mittigen wird in der Sortierung der Quermaße landen.</item>
        /// <item>Die Linie wird zugewiesen und zugleich in ein Äquivalent getrennt (Longitudinalmaße und Punktlage sind mit Quermaß ortsgleich), es entstehen "neben".</item>
        /// <item>Das letzte in der Traverse der gleichmittigen Fragmente aktive Fragment wird das aktuelle, soll das aktuelle aufnehmen und bekommt eine neue Quer-Mitte zugewiesen</item></list></summary>
        /// <param name="instanz"></param>
        /// <param name="anPunkte"></param>
        /// <param name="fragmentenpuffer"></param>
        /// <param name="pufferLeeren"></param>
        /// <returns></returns>
        public static List<T> Teilen<T>(this T instanz, List<Punkt> anPunkte, List<T>? fragmentenpuffer = null, bool pufferLeeren = true) where T : OrthoLinie => Teilen(instanz, CollectionExts.AsSpan(anPunkte), fragmentenpuffer, pufferLeeren);
        #endregion auto-projeziert

        #endregion Teilen und Aussortieren
        #endregion Linien in Quer- und Längsrichtung

        #region abseits von in 2D überlappenden, rechtwinklig aufeinander zulaufenden Linien

        #region ungenutzter/user generiert bzw. ExcelVarianten

        /// <summary>
        /// Das höchste Läng-Maximum
        /// </summary>
        internal static double HoechstLaengsmax<T>(this List<T> oLinien) where T : OrthoLinie => CollectionExts.AsSpan(oLinien).Laengsmaszegrenze(Extremum.Max, 0d);
        /// <summary>
        /// Das Geringste Läng-Minimum
        /// </summary>
        internal static double MindestLaengsmin<T>(this List<T> oLinien) where T : OrthoLinie => CollectionExts.AsSpan(oLinien).Laengsmaszegrenze(Extremum.Min, 0d);

        /// <summary>
        /// Der Gesamtbereich in Längsrichtung vom geringsten Längs-Minimum bis zum höchsten Längs-Maximum.
        /// </summary>
        internal static Grenzwerte<double> Laengsgrenze<T>(this List<T> list, double defaultreturn = double.NaN) where T : OrthoLinie => Laengsgrenze((ReadOnlySpan<T>)CollectionExts.AsSpan(list), defaultreturn);
        internal static Grenzwerte<double> Laengsgrenze<T>(this T[] array, double defaultreturn = double.NaN) where T : OrthoLinie => Laengsgrenze((ReadOnlySpan<T>)array.AsSpan(), defaultreturn);
        internal static Grenzwerte<double> Laengsgrenze<T>(this ReadOnlySpan<T> span, double defaultreturn = double.NaN) where T : OrthoLinie
        {
            // An empty span has no bounds, so both limits are returned as defaultreturn, which is
            // NaN unless the caller passes another value.
            if (span.IsEmpty) return new Grenzwerte<double>(defaultreturn, defaultreturn);

            //               Erster Wert der Reihe (zugleich minimal & maximal)
            T erste = span[0];
            Index i = (Index)1;
            double min = erste.Laengsmin;
            double max = erste.Laengsmax;

            // The vector path is only taken above 15 elements, so shorter spans fall back to the
            // scalar loop starting at index 1. The first element has already seeded min and max
            // for that loop.
            if (Vector256.IsHardwareAccelerated && span.Length > 3 * 5)
            {
                SIMD.GesamtCountAnteil(span, 4, 0, out Indexoffset offset);
                // The scalar tail below starts at offset.Start. The vector block must therefore
                // have covered every element before that index, or those elements would be left
                // out of min and max.
                i = offset.Start;

                int simdIndex = 3;
                T o0 = span[simdIndex - 3];
                T o1 = span[simdIndex - 2];
                T o2 = span[simdIndex - 1];
                T o3 = span[simdIndex];

                Vector256<double> minVec = Vector256.Create(o0.Laengsmin, o1.Laengsmin, o2.Laengsmin, o3.Laengsmin);
                Vector256<double> maxVec = Vector256.Create(o0.Laengsmax, o1.Laengsmax, o2.Laengsmax, o3.Laengsmax);
                // The first quad, elements 0 to 3, already seeds minVec and maxVec. simdIndex
                // always points at the last element of the quad being loaded, so the loop reads
                // simdIndex-3 to simdIndex and stops before reading past the span.
                simdIndex += 4;//naechsterIndex an folgende Stelle - nicht auf bereits Sortierte
                while (simdIndex < span.Length)
                {
                    o0 = span[simdIndex - 3];
                    o1 = span[simdIndex - 2];
                    o2 = span[simdIndex - 1];
                    o3 = span[simdIndex];
                    minVec = Vector256.Min(minVec, Vector256.Create(o0.Laengsmin, o1.Laengsmin, o2.Laengsmin, o3.Laengsmin));
                    maxVec = Vector256.Max(maxVec, Vector256.Create(o0.Laengsmax, o1.Laengsmax, o2.Laengsmax, o3.Laengsmax));
                    simdIndex += 4;
                }

                //Reduktion SoA vs. AoS
                Vector128<double> arraymin = Vector128.Min(minVec.GetLower(), minVec.GetUpper());
                Vector128<double> arraymax = Vector128.Max(maxVec.GetLower(), maxVec.GetUpper());
                // min and max from the scalar start are overwritten here, not merged. This still
                // holds because element 0 is part of the first vector quad.
                min = Math.Min(arraymin[0], arraymin[1]);
                max = Math.Max(arraymax[0], arraymax[1]);
            }
            //  START des verbleibenden Span-Stückchens
            for (int lauf = (int)i; lauf < span.Length; lauf++)
            {
                T current = span[lauf];
                if (current.Laengsmin < min) min = current.Laengsmin;
                if (current.Laengsmax > max) max = current.Laengsmax;
            }
            return new Grenzwerte<double>(min, max);
        }

        #endregion ungenutzter/user generiert bzw. ExcelVarianten

        #region Spaltung
        #region aktuell verwendet
        /// <summary>
        /// Gibt die in Längsrichtung zugehörigsten naheliegenden Segmentindices in der quer sortierten Liste aller Linien zurück
        /// </summary>
        /// <param name="referenz"></param>
        /// <param name="maxSuchentfernung"></param>
        /// <param name="inQuerSortierteQuelle"></param>
        /// <returns></returns>
        internal static Span<Index> NaechsteNachbarnVon<T>(Index referenz, double maxSuchentfernung, Span<T> inQuerSortierteQuelle, Span<Index> puffer, int indexinkrement = 1) where T : OrthoLinie
        {
            // The scan runs from referenz in steps of indexinkrement. A negative step is meant to
            // search backwards.
            Schleifendaten schleife = new((new System.Index((int)referenz), CollectionExts.Count(inQuerSortierteQuelle, (int)referenz)), indexinkrement);
            Index i = 0;
            double maLinieQuer = inQuerSortierteQuelle[(int)referenz].Quer;
            for (int lauf = schleife.Start.Value + schleife.Inkrement; schleife.Fortfahren((Index)lauf); lauf += schleife.Inkrement)
            {
                // Because the source is sorted by Quer, the first neighbour beyond
                // maxSuchentfernung ends the search. The puffer must be large enough to hold every
                // index reached before that point.
                if (Math.Abs(inQuerSortierteQuelle[lauf].Quer - maLinieQuer) > maxSuchentfernung)
                {
                    break;
                }
                puffer[(int)i++] = (Index)lauf;
            }
            return puffer[..i.Wert];
        }

        internal static Index NaechsterLaengsumschliessendeNachbarnVon<T>(Index referenz, Span<T> inQuerSortierteQuelle, int indexinkrement = 1) where T : OrthoLinie
        {
            Schleifendaten schleife = new((new System.Index((int)referenz), CollectionExts.Count(inQuerSortierteQuelle, (int)referenz)), indexinkrement);
            Range maxLaengsBereich = inQuerSortierteQuelle[(int)referenz].Laengsbereich();
            for (int lauf = schleife.Start.Value + schleife.Inkrement; schleife.Fortfahren((Index)lauf); lauf += schleife.Inkrement)
            {
                // The first neighbour in scan order whose longitudinal range fully encloses that
                // of the reference is returned. If there is none, the invalid default index is
                // returned.
                if (inQuerSortierteQuelle[lauf].Laengsbereich().UmSchliesst(maxLaengsBereich)) return (Index)lauf;
            }
            return Index.DefaultUngueltig();
        }
        #endregion aktuell verwendet
        #endregion Spaltung
        #endregion abseits von in 2D überlappenden, rechtwinklig aufeinander zulaufenden Linien

        #region Analyse
        /// <summary>
        /// Summe der Längen aller Linien
        /// </summary>
        /// <returns>Gesamtlänge</returns>
        public static double Gesamtlaenge(this Span<Linie3D> linien)
        {

            double retun = 0;
            int index = 0;//Index inkrementieren entlang Rein- und Rausnahme-Expression
            if (Vector256.IsHardwareAccelerated && linien.Length > 3)
            {
                Vector256<double> verktorSumme = default;
                // The four index++ operands are evaluated left to right, so each pass consumes
                // lines index to index+3 and leaves index on the first unprocessed line. The
                // condition index + 3 < Length keeps all four reads in range. With 10 lines, two
                // passes cover 0 to 7 and the scalar loop below handles 8 and 9.
                for (index = 0; index + 3 < linien.Length; verktorSumme += Linie3D.Laengen(linien[index++], linien[index++], linien[index++], linien[index++])) ;

                //Horizontale Reduktion und reiner Längenanteil
                retun += SIMD.Sum(verktorSumme);
            }
            //Rest ohne Vektorisierung
            for (; index < linien.Length; index++) retun += linien[index].Laenge();
            // With 3 or fewer lines, or without 256-bit acceleration, index stays 0 and the scalar
            // loop sums every line. An empty span returns 0.
            return retun;
        }
        #endregion
    }
}
