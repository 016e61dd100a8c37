namespace Melmeren;

// Aufschlitzen der Löcher in Stabrichtung: vom Umriss über einen Schlitz in jedes Loch hinein (Unikursalzug) und das Teilen des
// Umrisses an je zwei Schlitzen eines Lochs in lochfreie Ausschnitte.

public sealed partial class Unikursalstreckenzug
{
    /// <summary>
    /// Der Unikursalzug des Außenumrisses (ab dem in Stabrichtung kleinsten Knoten, <see cref="ManageAussenumriss"/>) mit jedem völlig
    /// innenliegenden Loch über einen Schlitz vom in Stabrichtung größten Lochknoten zum nächsten Randpunkt in Stabrichtung; die Schlitzpunkte
    /// sind markiert.
    /// </summary>
    internal static unsafe Unikursalstreckenzug NewBamUnicursal(bool stabrichtX, int iLage, Punkt[] aussenUmr, List<Polygon> loecher)
    {
        var zug = ManageAussenumriss(stabrichtX, (Punkt[])aussenUmr.Clone(), out _, out _, out _);
        var umriss = new Polygon(aussenUmr);
        foreach (var loch in loecher)
        {
            if (loch.Knoten.Length < Polygonzug.MinKnotenanzahl || !umriss.UmschliesstVoellig(loch)) continue;
            int iR = stabrichtX ? loch.IndexRechtersterPt() : loch.IndexObersterPt();
            Punkt r = loch.Knoten[iR];
            Punkt[] knoten = zug.ConvertAll(k => k.P).ToArray();
            var treffer = Polygon.Geradenschnitte(knoten, r, stabrichtX ? new Punkt(r.X + 1, r.Y) : new Punkt(r.X, r.Y + 1)).Find(s => s.T > 1e-9);
            if (treffer == default) continue;
            var schleife = new List<Punkt_Bool> { treffer.P.ToPunkt_Bool(true) };
            for (int k = 0; k <= loch.Knoten.Length; k++) schleife.Add(loch.Knoten[(iR + k) % loch.Knoten.Length].ToPunkt_Bool(k == 0 || k == loch.Knoten.Length));
            schleife.Add(treffer.P.ToPunkt_Bool(true));
            zug.InsertRange(treffer.Kante + 1, schleife);
        }
        return zug;
    }

    /// <summary>
    /// Schlitzt die Löcher, die völlig in einem Ausschnitt liegen, in Stabrichtung auf: vom in Stabrichtung größten Lochknoten vorwärts und
    /// vom kleinsten rückwärts bis zum Rand des Ausschnitts. So zerfällt der Ausschnitt in zwei lochfreie Teile. Löcher, deren Schlitz ein anderes
    /// Loch träfe, kommen nach diesem dran (dessen Rand ist dann Ausschnittrand). Verarbeitete Löcher kommen in <paramref name="loecherimmer"/>,
    /// die übrigen bleiben als Index in <paramref name="unbenutzteLochInd"/>.
    /// </summary>
    private List<Punkt[]> AnSchlitzeTeilen(Polygon aussenUmr, List<Polygon> loecher, bool stabrichtX, ref List<Polygon> loecherimmer, ref List<int> unbenutzteLochInd,
        double gleichheitstoleranz)
    {
        var ausschnitte = new List<Punkt[]> { (Punkt[])aussenUmr.Knoten.Clone() };
        var offen = new List<int>();
        for (int i = 0; i < loecher.Count; i++) if (loecher[i].Knoten.Length >= Polygonzug.MinKnotenanzahl) offen.Add(i);
        for (bool fortschritt = true; fortschritt && offen.Count > 0;)
        {
            fortschritt = false;
            foreach (int iLoch in offen.ToArray())
            {
                Polygon loch = loecher[iLoch];
                int iAus = ausschnitte.FindIndex(a => new Polygon(a).UmschliesstVoellig(loch));
                if (iAus < 0) continue;
                var andere = new List<Polygon>();
                foreach (int j in offen)
                    if (j != iLoch && new Polygon(ausschnitte[iAus]).UmschliesstVoellig(loecher[j])) andere.Add(loecher[j]);
                var teile = Aufschlitzen(ausschnitte[iAus], loch, andere, stabrichtX, gleichheitstoleranz);
                if (teile is null) continue;
                ausschnitte.RemoveAt(iAus);
                ausschnitte.InsertRange(iAus, teile);
                offen.Remove(iLoch);
                loecherimmer.Add(loch);
                fortschritt = true;
            }
        }
        unbenutzteLochInd.Clear();
        unbenutzteLochInd.AddRange(offen);
        return ausschnitte;
    }

    /// <summary>Die beiden Teile des Ausschnitts längs der Schlitze durch das Loch; null, wenn ein Schlitz den Rand nicht frei erreicht.</summary>
    private static Punkt[][]? Aufschlitzen(Punkt[] ausschnitt, Polygon loch, List<Polygon> andere, bool stabrichtX, double toleranz)
    {
        Punkt[] h = loch.Knoten;
        int iR = stabrichtX ? loch.IndexRechtersterPt() : loch.IndexObersterPt(), iL = stabrichtX ? loch.IndexLinkesterPt() : loch.IndexUntersterPt();
        Punkt r = h[iR], l = h[iL];
        Polygon.Randschnitt? Schlitz(in Punkt von, double richtung)
        {
            Punkt bis = stabrichtX ? new(von.X + richtung, von.Y) : new(von.X, von.Y + richtung);
            var rand = Polygon.Geradenschnitte(ausschnitt, von, bis).Find(s => s.T > toleranz * 1e-6);
            if (rand == default) return null;
            foreach (var anderes in andere)
                if (Polygon.Geradenschnitte(anderes.Knoten, von, bis).Exists(s => s.T > 0 && s.T < rand.T)) return null;
            return rand;
        }
        if (Schlitz(r, 1) is not { } a || Schlitz(l, -1) is not { } b) return null;
        // Der Weg um das Loch von L nach R: einmal im Knotenumlauf, einmal dagegen; der richtige lässt dem Lochinneren keine Fläche.
        List<Punkt> Lochweg(int von, int bis, int schritt)
        {
            var weg = new List<Punkt>();
            for (int i = von; ; i = (i + schritt + h.Length) % h.Length) { weg.Add(h[i]); if (i == bis) break; }
            return weg;
        }
        Punkt[][]? beste = null;
        double besteFlaeche = double.PositiveInfinity;
        foreach (int schritt in (ReadOnlySpan<int>)[1, -1])
        {
            var oben = Bogen(ausschnitt, a.Kante, a.P, b.Kante, b.P);
            oben.AddRange(Lochweg(iL, iR, schritt));
            var unten = Bogen(ausschnitt, b.Kante, b.P, a.Kante, a.P);
            unten.AddRange(Lochweg(iR, iL, schritt));
            double flaeche = Math.Abs(Polygon.Vorzeichenbehaftete2malFlaeche(oben.ToArray())) + Math.Abs(Polygon.Vorzeichenbehaftete2malFlaeche(unten.ToArray()));
            if (flaeche < besteFlaeche) (besteFlaeche, beste) = (flaeche, [Polygon.OhneFluchtendeKnoten(oben), Polygon.OhneFluchtendeKnoten(unten)]);
        }
        return beste;

        // Von p (auf Kante von) am Rand entlang bis q (auf Kante bis), beide eingeschlossen.
        static List<Punkt> Bogen(Punkt[] k, int von, in Punkt p, int bis, in Punkt q)
        {
            var weg = new List<Punkt> { p };
            if (von != bis || k[von].AbstandsquadratZum(p) > k[von].AbstandsquadratZum(q))
                for (int i = (von + 1) % k.Length; ; i = (i + 1) % k.Length) { weg.Add(k[i]); if (i == bis) break; }
            weg.Add(q);
            return weg;
        }
    }

    /// <summary>Die Löcher, zu denen einer der Knoten mit den Indizes <paramref name="knotenindexe"/> gehört.</summary>
    private List<Polygon> GetBetroffeneLoecher(List<Index> knotenindexe, List<Polygon> loecher)
    {
        var betroffen = new List<Polygon>();
        foreach (var loch in loecher)
            foreach (Index i in knotenindexe)
                if (Array.IndexOf(loch.Knoten, this[i.Wert].P) >= 0) { betroffen.Add(loch); break; }
        return betroffen;
    }
}
