namespace Melmeren;

public partial class BamPlattenzerlegung
{
    /// <summary>
    /// Löst Stabgruppen aus ihrem Teppich: im Teppich liegt der LTKS-Punkt <paramref name="ortImLTKS"/> im Gesamtsystem bei
    /// <paramref name="ortGKS"/>; der <see cref="Trapez.Offset"/> jeder Gruppe wird so gesetzt, dass sie ohne Teppich an derselben Stelle liegt.
    /// </summary>
    internal static void SgrpnUnabhaengigVomTeppichMachen(List<BamStabgruppe> sgrpn, Punkt ortImLTKS, Punkt ortGKS)
    {
        foreach (var sg in sgrpn)
        {
            Span<Punkt> lokal = [new(-ortImLTKS.X, -ortImLTKS.Y)];
            sg.Orientierungsmat3OhneOffset().Transformiere2D(lokal);
            sg.Offset = ortGKS + lokal[0];
        }
    }
}

public partial class BamPlattenzerlegung
{
    /// <summary>
    /// Teilt den Umriss an der ersten einspringenden Ecke, deren Schnittlinie (parallel zur Stabrichtung) durch eines der
    /// <paramref name="loecher"/> geht; ohne solche Ecke bleibt der Umriss ganz.
    /// </summary>
    public static Bewehrungsfeld[] UmrissTeilenIfLochUberKonkavKanteSteht(Bewehrungsfeld umriss, List<Polygon> loecher, bool StabrichtX)
    {
        var k = umriss.Knoten;
        if (loecher is null || loecher.Count == 0 || k.Length < 4) return [umriss];
        double umlauf = Math.Sign(Polygon.Vorzeichenbehaftete2malFlaeche(k));
        for (int i = 0; i < k.Length; i++)
        {
            Punkt vor = k[(i + k.Length - 1) % k.Length], p = k[i], nach = k[(i + 1) % k.Length];
            double kreuz = (p.X - vor.X) * (nach.Y - p.Y) - (p.Y - vor.Y) * (nach.X - p.X);
            if (kreuz * umlauf >= 0) continue;
            var teile = Polygon_.TeilenAm(umriss, i, StabrichtX, out var geschnitteneLoecher, loecher);
            if (teile.Length > 1 && geschnitteneLoecher.Count > 0) return teile;
        }
        return [umriss];
    }

    /// <summary>Je ausrollbarem Polygon die Überrolllöcher, deren Mitte darin liegt (in derselben Reihenfolge wie die Polygone).</summary>
    private static List<List<Polygon>> ZureinigeUeberrollLochListen(List<Polygon> ausrollbaren, List<Polygon>? uberrollLoecher)
    {
        var listen = new List<List<Polygon>>(ausrollbaren.Count);
        foreach (var poly in ausrollbaren)
        {
            var liste = new List<Polygon>();
            if (uberrollLoecher is not null)
            {
                var rahmen = poly.Rahmen();
                foreach (var loch in uberrollLoecher)
                    if (loch.Rahmen().Mitte().IsIm(poly, true, in rahmen)) liste.Add(loch);
            }
            listen.Add(liste);
        }
        return listen;
    }

    /// <summary>
    /// Markiert (<see cref="BamStabgruppe.Markiert0"/>) die Stabgruppen, durch die ein Sollstoß läuft: an ihnen nehmen beim Versetzen der
    /// Übergreifungsstöße die Nachbarn den Stoß auf, daher werden sie zuerst ohne diese Gruppen gestoßen.
    /// </summary>
    private static void AkzeptorenAmVersetzenStossMarkieren(Span<Sollstoss> stoesse, List<TeppichStossbildung> teppiche, bool stabrichtX)
    {
        foreach (var tep in teppiche)
            foreach (var sg in tep.Stabgruppen)
                foreach (var stoss in stoesse)
                    if (sg.IsVert != stabrichtX && stoss.SchneidetDurch(sg))
                    {
                        sg.Markiert0 = true;
                        break;
                    }
    }

    /// <summary>
    /// Zerteilt ein Bewehrungsfeldfragment in Teppiche: an den Sollstößen teilen, je Stoßbereich ausrollbare Stabgruppen bilden und
    /// stoßen (bei versetzten Stößen versetzen), kurze Stablängen abspalten und jede Gruppe zum Teppich fertigen; was keinen Teppich
    /// ergibt, kommt zur Nicht-BAM-Bewehrung der Lage.
    /// </summary>
    private void PlatteZerteilen(BamBewehrungsfeldfamilie fragment, ref List<BamTeppich> teppiche, ref int zuletztVergebeneLfdNr, int iLage, double querUntergrenze)
    {
        var lageNBB = BamGlo.Bauteil.NBB[iLage];
        float stosslaenge = BamGlo.Bauteil.Uebergreifungslaenge(iLage, fragment.Umriss.GetBewehrung(iLage), true, fragment.Umriss);
        bool versetzt = BamGlo.Bauteil.UebergreifungsstoesseVersetzen;
        foreach (var bereich in StossbereicheTeilen(fragment, BamGlo.Bauteil.Stoesse[iLage], StabrichtX, iLage))
        {
            var stossbildungen = PlatteZerteilen(iLage, bereich.Staebe, querUntergrenze, bereich.Umriss, bereich.Normalloecher, bereich.Uberrollloecher);
            if (versetzt) UebergreifungsstoesseVersetzen(stossbildungen);
            KurzeStablaengenAbspalten(stossbildungen, versetzt, stosslaenge);
            foreach (var stossbildung in stossbildungen)
            {
                KurzeStablaengenKontrollieren(stossbildung.Stabgruppen, lageNBB);
                if (QuerbelegungNichtgenugTeppichZuWerden(stossbildung.Stabgruppen))
                {
                    lageNBB.Stabgruppen.AddRange(stossbildung.Stabgruppen);
                    continue;
                }
                StabgruppenZumTeppichFertigen(stossbildung.Stabgruppen, ref zuletztVergebeneLfdNr, ref teppiche, StabrichtY, iLage, lageNBB, stosslaenge,
                    PufferZur2Baenderanforderung, Berichtpuffer, PufferZurBreitNachSchmalRegeln);
            }
        }
    }
}
