using System.Runtime.InteropServices;

namespace Melmeren;

public static partial class BamStabgruppe_
{
    /// <summary>Querbereich aller Stabgruppen (kleinstes Quermin bis größtes Quermax).</summary>
    internal static Range Bereich(List<BamStabgruppe> sgrpn) => new(sgrpn.Quermaszegrenzen());

    /// <summary>
    /// Bildet aus jeder Inklinationsgruppe Teppiche: an eine Stabgruppe werden quer folgende Gruppen mit ausreichender Längsüberschneidung
    /// (<see cref="PassendeStabgruppeSuchen"/>) angehängt, solange sie neben die bisherigen passen (<see cref="PasstNebenTeppiche"/>).
    /// Zugeordnete Gruppen verlassen ihre Inklinationsgruppe; was allein bleibt, bleibt dort für die spätere Einzelzuordnung.
    /// </summary>
    internal static void TeppicheAusInklinationsgruppenBilden(Span<List<BamStabgruppe>> gruppenNachInklination, List<List<BamStabgruppe>> stabTeppiche)
    {
        var zulAbstand = BamTeppich.Stababstandpruefungsdaten();
        foreach (var liste in gruppenNachInklination)
        {
            liste.Sort(Trapez.QuerminComparison);
            var gruppierung = new Gruppierung<double, BamStabgruppe>(liste.Count > 0 ? liste[0].QuerrichtungsInklination : 0, liste);
            int k = 0;
            while (k < liste.Count)
            {
                var teppich = new List<BamStabgruppe> { liste[k] };
                liste.RemoveAt(k);
                while (liste.Count > k)
                {
                    var referenz = teppich[^1].GrundseitenKoordinaten(true);
                    int i = (int)PassendeStabgruppeSuchen(gruppierung, (Index)k, in referenz, out var zulMinLaengsSchnittmenge);
                    var kandidat = liste[i];
                    var kandidatKoord = kandidat.GrundseitenKoordinaten(false);
                    bool passt = kandidatKoord.Quer - referenz.Quer >= 25
                              && Grenzwerte<double>.Schnittmenge(in kandidatKoord.Laengs, in referenz.Laengs, 0d).Laenge() >= zulMinLaengsSchnittmenge
                              && PasstNebenTeppiche(kandidat, CollectionsMarshal.AsSpan(teppich), in zulAbstand);
                    if (!passt) break;
                    teppich.Add(kandidat);
                    liste.RemoveAt(i);
                }
                if (teppich.Count > 1) stabTeppiche.Add(teppich);
                else liste.Insert(k++, teppich[0]);
            }
        }
    }
}
