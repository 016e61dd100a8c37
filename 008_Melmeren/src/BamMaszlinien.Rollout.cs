using System.Runtime.CompilerServices;

namespace Melmeren
{
    public sealed partial class BamMaszlinien
    {
        /// <summary>
        /// Masze der erstauszurollenden Teppichkanten zum Grundriss: nach dem Bereinigen der ersten Rolloutkanten
        /// (<see cref="ErsteRolloutkantenBereinigen"/>) je Kante eine Maszlinie von ihrer Stelle <paramref name="kantenentlangPlatzierung"/>
        /// (0 Anfang … 1 Ende) senkrecht zur parallel benachbarten Grundrisskante, auf <paramref name="nkommastellen"/> gerundet. Keine Linie, wenn die
        /// Kante keinen Nachbarn hat, das Masz unter <see cref="ToleranzN2"/> liegt oder ihre Mitte in einem Teppichrahmen liegt (dann liegt ein
        /// Teppich, auch der eigene, dazwischen).
        /// </summary>
        private static List<Linie> ErstauszurollendeTeppichkanteZuGrundriss(ReadOnlySpan<(OrientRechteck, InlineArray4<Punkt>)> teppicherahmen, in Rechteck umschlagAllerTeps,
            ref Span<LinienParallelitaet> ersteRolloutKanten, Span<LinienParallelitaet> grundrisskanten, byte nkommastellen, float gesamtUebergreifungszonenlaengenfaktor,
            Intervall01stelle<double> kantenentlangPlatzierung, List<Linie> puffer = null)
        {
            List<Linie> masze = puffer ?? new List<Linie>(ersteRolloutKanten.Length);
            masze.Clear();
            ErsteRolloutkantenBereinigen(ref ersteRolloutKanten, grundrisskanten, new int[1]);
            if (grundrisskanten.IsEmpty) return masze;
            int idGrundriss = grundrisskanten[0].Linie.Id;
            foreach (ref readonly LinienParallelitaet kante in ersteRolloutKanten)
            {
                ParallelerNachbarVon(in kante, in grundrisskanten, idGrundriss, out Index nachbar, out double abstand, out Vektor richtungEV);
                if (!nachbar.IsValid()) continue;
                abstand = Math.Round(abstand, nkommastellen);
                if (abstand < ToleranzN2) continue;
                double t = kantenentlangPlatzierung.Wert;
                Punkt anfang = new(kante.Linie.P0.X + t * (kante.Linie.P1.X - kante.Linie.P0.X), kante.Linie.P0.Y + t * (kante.Linie.P1.Y - kante.Linie.P0.Y));
                var masz = new Linie(in anfang, anfang.NaechsterInEinheitsrichtung(richtungEV.Normiert(), abstand));
                if (!MitteInEinemTeppichrahmen(in masz, teppicherahmen)) masze.Add(masz);
            }
            return masze;
        }

        /// <summary>
        /// Von den Maszen zwischen Teppichen im <paramref name="bereich"/> bleibt je Teppichpaar (Ids der Kanten in <paramref name="kanten"/>) und
        /// Richtung nur das kürzeste; z. B. misst die linke Kante von A über A hinweg zur linken Kante von B, wenn schon A rechts zu B links gemessen ist.
        /// </summary>
        private static void KuerzesteMaszeBehalten(List<Bemaszungsdaten> tep_tep, Indexoffset bereich, Span<LinienParallelitaet> kanten)
        {
            var entfernen = new bool[bereich.Count];
            for (int i = 0; i < bereich.Count; i++)
            {
                if (entfernen[i]) continue;
                var a = tep_tep[(int)bereich.Start + i];
                for (int j = i + 1; j < bereich.Count && !entfernen[i]; j++)
                {
                    if (entfernen[j]) continue;
                    var b = tep_tep[(int)bereich.Start + j];
                    if (!GleichesTeppichpaar(a, b, kanten) || Math.Abs(a.Richtung.X * b.Richtung.Y - a.Richtung.Y * b.Richtung.X) > ToleranzN2) continue;
                    if (b.Abstand < a.Abstand) entfernen[i] = true;
                    else entfernen[j] = true;
                }
            }
            for (int i = bereich.Count - 1; i >= 0; i--)
                if (entfernen[i]) tep_tep.RemoveAt((int)bereich.Start + i);

            static bool GleichesTeppichpaar(in Bemaszungsdaten a, in Bemaszungsdaten b, Span<LinienParallelitaet> kanten)
            {
                int a0 = kanten[(int)a.Grenzen.Start].Linie.Id, a1 = kanten[(int)a.Grenzen.End].Linie.Id;
                int b0 = kanten[(int)b.Grenzen.Start].Linie.Id, b1 = kanten[(int)b.Grenzen.End].Linie.Id;
                return (a0 == b0 && a1 == b1) || (a0 == b1 && a1 == b0);
            }
        }

        /// <summary>
        /// Knotenanzahl einer Überlappung aus den Schnittpunkten zweier Teppichrahmen: die verschiedenen Schnittpunkte, und einer mehr, wenn ein
        /// Rahmenknoten des Teppichs auf einem Schnittpunkt liegt. Zwei gleich breite, sich überlappende Teppiche schneiden sich in 4 Punkten, zwei
        /// davon Rahmenknoten: 5; zwei sich kreuzende Teppiche: 4.
        /// </summary>
        private static int Ueberlappungsknotenanzahl(ReadOnlySpan<Schnittstellenbericht> uberlappungPts, ReadOnlySpan<Punkt> tepRahmenKnoten)
        {
            int anzahl = 0;
            bool knotenGetroffen = false;
            for (int i = 0; i < uberlappungPts.Length; i++)
            {
                if (!uberlappungPts[i].Stelle.HasValue) continue;
                Punkt p = uberlappungPts[i].Stelle.Value;
                bool doppelt = false;
                for (int j = 0; j < i && !doppelt; j++)
                    doppelt = uberlappungPts[j].Stelle.HasValue && uberlappungPts[j].Stelle.Value.Equals(in p, ToleranzN2);
                if (doppelt) continue;
                anzahl++;
                foreach (var k in tepRahmenKnoten)
                    knotenGetroffen |= k.Equals(in p, ToleranzN2);
            }
            return knotenGetroffen ? anzahl + 1 : anzahl;
        }
    }
}
