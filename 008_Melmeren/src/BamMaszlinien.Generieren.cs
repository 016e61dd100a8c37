using System.Runtime.CompilerServices;

namespace Melmeren;

public sealed partial class BamMaszlinien
{
    /// <summary>
    /// Fuellt alle Maszlisten einer Lage aus ihren Teppichen: <see cref="Ueberlappungen"/> (<see cref="GenerierenUeberlappungen"/>),
    /// <see cref="ErsteRolloutkanteZuGrundriss"/>, <see cref="Grundrissentfernungen"/> und <see cref="Zwischenraeume"/> (parallel benachbarte
    /// Teppich- bzw. Umrisskanten) sowie <see cref="TeppicheZuQuerrichtungsteppiche"/> (erste Rolloutkanten zu denen der <paramref name="querteppiche"/>).
    /// Der Betonumriss ist der der Lage <paramref name="iLage"/>, beim <see cref="Beschaffungsoption.Kopieren"/> ohne eigenen der des Richtungszwillings.
    /// </summary>
    public void Generieren(ReadOnlySpan<BamTeppich> teppiche, int iLage, Beschaffungsoption beschaffungsoption, ReadOnlySpan<BamTeppich> querteppiche)
    {
        Ueberlappungen.Clear(); Grundrissentfernungen.Clear(); Zwischenraeume.Clear(); ErsteRolloutkanteZuGrundriss.Clear(); TeppicheZuQuerrichtungsteppiche.Clear();
        if (teppiche.IsEmpty) return;

        GenerierenUeberlappungen(teppiche, out Span<OrientRechteck> tepsRahmen, out InlineArray4<Punkt>[] tepsRahmenknoten);
        var teppicherahmen = new (OrientRechteck, InlineArray4<Punkt>)[teppiche.Length];
        for (int i = 0; i < teppiche.Length; i++) teppicherahmen[i] = (tepsRahmen[i], tepsRahmenknoten[i]);

        Span<Vektor> rollrichtungen = new Vektor[teppiche.Length];
        AusnahmenUndRollrichtungenInitialisieren(teppiche, out var bemassteTeppichkanten, ref rollrichtungen);
        Span<LinienParallelitaet> ersteRolloutKanten = new LinienParallelitaet[teppiche.Length];
        ReadOnlySpan<LinienParallelitaet> teppichkanten = Teppichkantendaten(teppiche, default, teppicherahmen, bemassteTeppichkanten, ref ersteRolloutKanten);
        // Die Umrisskanten tragen eine Id hinter denen der Teppiche (0 .. Anzahl - 1).
        int idAussenUmr = teppiche.Length + 1;

        Polygon betonumriss = new Polygon();
        BamPolyfamilien<Polygon> lageBetonumriss = BamGlo.Bauteil?.Betonumrisse[iLage];
        if (lageBetonumriss != null)
        {
            using (Betonumrisse(iLage, ref lageBetonumriss, beschaffungsoption))
            {
                if (!lageBetonumriss.IsNullOrEmpty() && lageBetonumriss[0].Aussenumriss != null) betonumriss = lageBetonumriss[0].Aussenumriss;
            }
        }

        ErsteRolloutmaszeZumGrundriss(iLage, teppicherahmen, betonumriss, out _, ref ersteRolloutKanten, teppichkanten, idAussenUmr,
            out Span<LinienParallelitaet> kanten, puffer: ErsteRolloutkanteZuGrundriss);

        List<Bemaszungsdaten> tep_grundriss = Parallelnachbarnmaszlinien_TepZuGrundriss(in kanten, idAussenUmr, out List<Bemaszungsdaten> tep_tep);
        Maszlinien(tep_grundriss, kanten, teppicherahmen, Grundrissentfernungen);
        Maszlinien(tep_tep, kanten, teppicherahmen, Zwischenraeume);

        if (querteppiche.IsEmpty) return;
        // Die Querteppiche zaehlen hinter den Teppichen und der Umriss-Id, damit keine Kante die Id einer anderen traegt.
        var querrahmen = TeppicheRahmendaten(querteppiche, default);
        Span<Vektor> querRollrichtungen = new Vektor[querteppiche.Length];
        AusnahmenUndRollrichtungenInitialisieren(querteppiche, out var querAusnahmen, ref querRollrichtungen);
        Span<LinienParallelitaet> querRolloutKanten = new LinienParallelitaet[querteppiche.Length];
        Teppichkantendaten(querteppiche, idAussenUmr + 1, querrahmen, querAusnahmen, ref querRolloutKanten);
        foreach (ref readonly LinienParallelitaet kante in ersteRolloutKanten)
        {
            ParallelerNachbarVon(in kante, in querRolloutKanten, idAussenUmr, out Index nachbar, out double abstand, out Vektor richtung);
            if (!nachbar.IsValid()) continue;
            abstand = Math.Round(abstand, Nkommastellenanzahl);
            if (abstand < ToleranzN2) continue;
            Punkt anfang = kante.Linie.Mitte();
            TeppicheZuQuerrichtungsteppiche.Add(new Linie(in anfang, anfang.NaechsterInEinheitsrichtung(richtung.Normiert(), abstand)));
        }
    }

    /// <summary>
    /// Die Ueberlappungsmasze je Teppichpaar, deren Rahmen sich zu einem Ueberlappungsrechteck schneiden (<see cref="UeberlappungsrechteckErmitteln"/>),
    /// in <see cref="Ueberlappungen"/>; dazu die Rahmen und Rahmenknoten der Teppiche.
    /// </summary>
    public List<Linie> GenerierenUeberlappungen(ReadOnlySpan<BamTeppich> teppiche, out Span<OrientRechteck> tepsRahmen, out InlineArray4<Punkt>[] tepsRahmenknoten)
    {
        tepsRahmen = default;
        tepsRahmenknoten = null;
        RahmenUndKnotenErgaenzen(teppiche, ref tepsRahmen, ref tepsRahmenknoten);
        Ueberlappungen.Clear();
        // Die Knoten auf 3 Nachkommastellen gerundet, damit Rahmenkanten, die genau an einer anderen enden, sie trotz der
        // Rundungsreste der Drehung schneiden.
        var kanten = new Linie[tepsRahmenknoten.Length][];
        for (int i = 0; i < tepsRahmenknoten.Length; i++)
        {
            for (int k = 0; k < 4; k++) tepsRahmenknoten[i][k] = tepsRahmenknoten[i][k].Gerundet(3);
            Span<Linie> kantenpuffer = kanten[i] = new Linie[4];
            OrientRechteck.Kanten(tepsRahmenknoten[i], ref kantenpuffer);
        }
        Span<Punkt> _4Knoten = new Punkt[4];
        for (int i = 0; i < tepsRahmen.Length; i++)
        {
            for (int j = i + 1; j < tepsRahmen.Length; j++)
            {
                Span<Schnittstellenbericht> schnittpunkte = OrientRechteck.SchnittpunkteVon(kanten[i], kanten[j], 0, null, true);
                if (!UeberlappungsrechteckErmitteln(schnittpunkte, out Parallelogramm rechteck, tepsRahmenknoten[i].InlineArrayAsReadOnlySpan(4), _4Knoten)) continue;
                // Gemessen wird die Breite des Ueberlappungsstreifens: quer zu seiner laengeren Seite.
                if (rechteck.Anfangskante.Laengenquadrat() < rechteck.AngrenzendeKante().Laengenquadrat())
                    rechteck = new Parallelogramm(rechteck.AngrenzendeKante(), rechteck.Knoten()[3]);
                var masz = Maszlinie(in rechteck, Nkommastellenanzahl);
                if (masz.HasValue) Ueberlappungen.Add(masz.Value);
            }
        }
        return Ueberlappungen;
    }

    /// <summary>
    /// Je Bemaszungsdatum die Maszlinie von der Mitte der ersten (kuerzeren) Kante senkrecht zur zweiten, ohne die, deren Mitte in einem
    /// Teppichrahmen liegt (ein Teppich liegt dazwischen).
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void Maszlinien(List<Bemaszungsdaten> daten, Span<LinienParallelitaet> kanten, ReadOnlySpan<(OrientRechteck, InlineArray4<Punkt>)> teppicherahmen, List<Linie> ziel)
    {
        foreach (var d in daten)
        {
            if (d.Abstand < ToleranzN2) continue;
            Punkt anfang = kanten[(int)d.Grenzen.Start].Linie.Mitte();
            var masz = new Linie(in anfang, anfang.NaechsterInEinheitsrichtung(d.Richtung.Normiert(), d.Abstand));
            if (!MitteInEinemTeppichrahmen(in masz, teppicherahmen)) ziel.Add(masz);
        }
    }
}
