using Melmeren;

using MiviTro.Professional.vdPrimaries;

using SharedVDraw;

using Index = Melmeren.Index;

namespace ZalbeVel;

internal static partial class PlanlayoutMgr
{
    /// <summary>
    /// The model's text for a plan template text tagged with <paramref name="kenner"/> (a
    /// <see cref="XPropwerte"/> value) on the plans of <paramref name="lage"/>; a construction
    /// (overview) layout names both layers of the slab side. An unknown tag gives
    /// <paramref name="vorgabetext"/>, or <paramref name="ersatztext"/> when that is null.
    /// </summary>
    internal static string ModelltextFuerXPropertyinhaber(LageDE lage, bool isBauplanlayout, string kenner, string? vorgabetext, string ersatztext)
    {
        var bauteil = Gl.AktuellesBauteil;
        var projekt = Gl.AktuellesProjekt;
        int iLage = (int)lage;
        var firma = projekt.Addresses?.Produzent ?? new Kontaktdaten();
        return kenner switch
        {
            XPropwerte.Projektvollname => projekt.Vollname,
            XPropwerte.Projektbez => projekt.Bez,
            XPropwerte.Bauteilbez => bauteil.Bez,
            XPropwerte.Bauteilvollname => bauteil.Vollname,
            XPropwerte.Bearbeiter => bauteil.GetBearbeiterOrPCuser(),
            XPropwerte.Datum => DateTime.Today.ToShortDateString(),
            XPropwerte.Planstatusbeschreibung => bauteil.Revisionsstand[iLage].Beschreibung,
            XPropwerte.Planstatusindex => bauteil.GetRevisionsindex(iLage, IBauteildaten.DefaultPlanindex),
            XPropwerte.Einbaulage => bauteil.EinbaulageNotation(lage, true),
            XPropwerte.Einbauplattenseitebez => lage.Seite().ToStr(),
            XPropwerte.Nennstabrichtung => lage.IsETA() ? "Y" : "X",
            XPropwerte.Planart => isBauplanlayout ? Tx.T(451) : Tx.T(450),
            XPropwerte.Plannummer => Plannummern(lage, isBauplanlayout, isBauplanlayout ? BamBauplantyp.Overview : BamBauplantyp.Verlege),
            XPropwerte.Rolloutplannr => Plannummern(lage, false, BamBauplantyp.Verlege),
            XPropwerte.Maszstab => bauteil.GetMaszstabBezeichnung(false),
            XPropwerte.BasisMaszstabnenner => bauteil.GetMaszstabBezeichnung(true),
            XPropwerte.Bauteilscheibendicke => bauteil.Dicke.ToStringEN(1),
            XPropwerte.Betonbezeichnung => bauteil.BetonBezeichnung(),
            XPropwerte.Stahlbezeichnung => ProdPhaseAusgabeMgr.Stahlbezeichnung(),
            XPropwerte.BetondeckungOben => bauteil.Co.ToStringEN(1),
            XPropwerte.BetondeckungUnten => bauteil.Cu.ToStringEN(1),
            XPropwerte.Firmenanschrift.Zeile1 => firma.Vollnamen(" "),
            XPropwerte.Firmenanschrift.Zeile2 => $"{firma.Strasse}, {firma.PLZ} {firma.Ort}",
            XPropwerte.Firmenanschrift.Zeile3 => firma.Land,
            XPropwerte.Firmenanschrift.Strasse => firma.Strasse,
            XPropwerte.Firmenanschrift.Ort => $"{firma.PLZ} {firma.Ort}",
            XPropwerte.Firmenanschrift.Land => firma.Land,
            XPropwerte.Firmenanschrift.Telefon => firma.Telefon,
            XPropwerte.Firmenanschrift.Fax => firma.Fax,
            XPropwerte.Firmenanschrift.Email => firma.Email,
            _ => vorgabetext ?? ersatztext,
        };
    }

    /// <summary>
    /// The first figure of type <typeparamref name="TFig"/> whose XProperty <paramref name="key"/>
    /// holds <paramref name="wert"/>, with its position; null and an invalid index when none does.
    /// </summary>
    internal static TFig? FindFromXProperty<TColl, TFig, TWert>(this TColl sammlung, string key, TWert wert, out Index gefunden) where TColl : IEnumerable<vdFigure> where TFig : vdFigure
    {
        int i = 0;
        foreach (var fig in sammlung)
        {
            if (fig is TFig t && Equals(t.XProperties.FindName_(key)?.PropValue, wert))
            {
                gefunden = new(i);
                return t;
            }
            i++;
        }
        gefunden = Index.DefaultUngueltig();
        return null;
    }

    /// <summary>
    /// The object as <typeparamref name="TFig"/> when its XProperty <c>xprop.Key</c> holds
    /// <c>xprop.Value</c>; null otherwise.
    /// </summary>
    internal static TFig? Match<TFig, TWert>(this object objekt, KeyValuePair<string, TWert> xprop) where TFig : vdFigure
        => objekt is TFig fig && Equals(fig.XProperties.FindName_(xprop.Key)?.PropValue, xprop.Value) ? fig : null;
}
