/*
 * Builds and checks the non-base reinforcement (NGB) of one layer. The list's entries link to each
 * other by index through IndexNgbDrunter and DirekteinhuellendeNGB. Vorschlaege lists candidate
 * layouts for one entry over the stock diameters, the bar counts per base-bar bay and the
 * Rüttelgasse spacings, and returns each set sorted by reinforcement amount.
 * QuerschnittNGBplusParents adds up the base reinforcement and the chain of entries below a given
 * entry. NGBextrahieren and QuerstellenNGB pull off-grid bars out of a bar list and read their
 * cross positions. VorschlagNGB holds one candidate with its rounded amount and unit flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using static Melmeren.BamSprache;
using static Melmeren.Rundstahlmasz;

namespace Melmeren;

public sealed partial class NichtGrundBewehrungEinerLage : List<NichtGrundBewehrung>
{
    public NichtGrundBewehrungEinerLage() { }
    public NichtGrundBewehrungEinerLage(int anzahl) : base(anzahl) { }

    #region InBearbeitung
    /// <summary>
    /// Overwrites an existing slot, otherwise appends at the end whatever the index is: with Count
    /// 3, index 5 lands at position 3.
    /// </summary>
    public void SetAt(int index, NichtGrundBewehrung ngb)
    {
        if (index < Count)
            this[index] = ngb;
        else Add(ngb);

    }

    /// <summary>
    /// The main proposals go into the returned list. Proposals that only fit without lap-splice
    /// spacing go into extraVorschlaegeBeiKeinemStoss.
    /// </summary>
    public List<VorschlagNGB> Vorschlaege(Index iNGB, Hauptrichtung plattenzerlegungsstabricht, FlaechenbewDaten grundBew, out List<VorschlagNGB> extraVorschlaegeBeiKeinemStoss, ReadOnlyArray<float> durchmesser = default)
    {
        // Takes the bay count of the directly enclosing entry if there is one, otherwise that of
        // the first entry whose IndexNgbDrunter points here. If neither exists, it returns
        // kennerTypDarfBeliebigSein, which means any bay count is allowed.
        short SollGrundbewFaecheranzahlVorRgasse(int indexNGB, short kennerTypDarfBeliebigSein, NichtGrundBewehrung ngb)
        {
            short ret = 0;

            if (ngb.DirekteinhuellendeNGB.IsValid())
                ret = this[(int)ngb.DirekteinhuellendeNGB].AnzGBFaecherVorRgasse;
            else
            {
                ret = kennerTypDarfBeliebigSein;
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].IndexNgbDrunter == indexNGB)
                    {
                        ret = this[i].AnzGBFaecherVorRgasse;
                        break;
                    }
                }
            }
            return ret;
        }

        var vorschlaege = new List<VorschlagNGB>();
        extraVorschlaegeBeiKeinemStoss = new();
        // An empty diameter list falls back to the project's stock diameters.
        if (durchmesser.IsNullOrEmpty())
            durchmesser = BamGlo.Projekt.Stabdmsrn;

        var ngb = this[(int)iNGB]; var gebtSollRttlgsnNGB = SollGrundbewFaecheranzahlVorRgasse((int)iNGB, 999, ngb);

        // If a lap splice is not unlikely, bar counts are first checked with splice spacing.
        bool kannUebrgfsmuffel = !ngb.UebergreifungstossWahrscheinlichkeitIsGering(plattenzerlegungsstabricht, false);

        var stellenzahlRttlgsstz = VorschlagNGB.RuettelgasseStellensatz(3).Length;

        Grenzwerte<float> defBereich = default(Grenzwerte<float>);


        // The first diameter alone decides between the ASTM range and the ISO range. Diameters
        // outside the chosen range are skipped below.
        var dmsr0 = durchmesser[0]; defBereich = RebarIsASTM_Inch(dmsr0) ? BamTeppich.Dmsrbereich.ASTM : BamTeppich.Dmsrbereich.ISO.OfType<float>();

        // Erstelltdie Liste der Vorschläge für alle Stabdurchmesser
        foreach (var dmsr in durchmesser)
        {
            if (defBereich.Miteinschliesst((float)dmsr))
            {
                var anzZwVrlgStb = (short)ZulAnzahlNGBstaebeImFachGBstaebe((float)dmsr, grundBew.Abstand, ngb, kannUebrgfsmuffel);
                var ziel = vorschlaege;
                // If no bar fits with splice spacing, the count is redone without it. The
                // proposals for that diameter then go to the extra list and not to the main list.
                if (anzZwVrlgStb == 0 && kannUebrgfsmuffel)
                {
                    anzZwVrlgStb = (short)ZulAnzahlNGBstaebeImFachGBstaebe((float)dmsr, grundBew.Abstand, ngb, false);
                    ziel = extraVorschlaegeBeiKeinemStoss;
                }
                for (short nVorlstb = 1; nVorlstb <= anzZwVrlgStb; nVorlstb++)
                {
                    // Spacings 0 to 8 are tried. With a fixed bay count only that value passes,
                    // and with 999 all nine pass.
                    for (byte faecherlufter = 0; faecherlufter <= 8; faecherlufter++)
                    {
                        if (faecherlufter == gebtSollRttlgsnNGB || gebtSollRttlgsnNGB == 999)
                        {
                            VorschlagNGB mglcher; var bkndt = new NGBewBasisdaten((float)dmsr, nVorlstb, faecherlufter, ngb.AbstandZumGrundbewstab);
                            mglcher = new VorschlagNGB(bkndt, grundBew);
                            // Candidates whose amount rounds to zero are dropped.
                            if (mglcher.Bewehrungsmenge != 0d) ziel.Add(mglcher);
                        }
                    }
                }
            }
        }
        // Both lists are sorted ascending by amount, so the lightest proposal comes first.
        vorschlaege.Sort(VorschlagNGB.BewehrungsmengeComparison);
        extraVorschlaegeBeiKeinemStoss.Sort(VorschlagNGB.BewehrungsmengeComparison);
        return vorschlaege;
    }
    /// <summary>
    /// Starts from the base reinforcement amount and walks IndexNgbDrunter until -1, so the chain
    /// must end with -1. Each entry adds its amount at base spacing times its bar count. When every
    /// (n+1)th bay is left empty this is scaled by n/(n+1): with n = 2 only 2/3 counts. The unit
    /// comes from the base calculation alone.
    /// </summary>
    internal double QuerschnittNGBplusParents(int aktuellerNGBindex, Flaechenbew grundBew, out string einheit)
    {
        double ret;
        var iktl = aktuellerNGBindex; double gsetchInQrttmtr;
        ret = Flaechenbew.Bewehrungsmenge(grundBew.Dmsr, (double)grundBew.Stababstand, out einheit);
        while (iktl != -1)
        {
            var ngb = this[iktl];
            gsetchInQrttmtr = Flaechenbew.Bewehrungsmenge(ngb.Dmsr, (double)grundBew.Stababstand, out _) * ngb.AnzahlNGBstaebeInGB
                * (ngb.AnzGBFaecherVorRgasse == 0 ? 1d : (double)ngb.AnzGBFaecherVorRgasse / (ngb.AnzGBFaecherVorRgasse + 1));
            ret += gsetchInQrttmtr;
            iktl = ngb.IndexNgbDrunter;
        }
        return ret;
    }

    /// <summary>
    /// The usable width is the base spacing less the edge distance on both sides. The minimum
    /// spacing stands in for the edge distance when that distance is invalid for this base spacing.
    /// The count of division points across that width is capped at 8. An entry inside another entry
    /// gets exactly 2 as soon as at least one point fits.
    /// </summary>
    internal static int ZulAnzahlNGBstaebeImFachGBstaebe(float stabdmsrZwecksNGB, Verlegeabstand stababstandGrundbew, NichtGrundBewehrung ngb, bool beiStoesse = true)
    {
        var minmalstababstand = NGBewBase.MinStababstand(stabdmsrZwecksNGB, beiStoesse);
        var abstandZurKnicklausfkt = ngb.RandabstandZumGrundbewstabIsUngueltig(stababstandGrundbew) ? minmalstababstand
            : ngb.AbstandZumGrundbewstab;
        var verwertbrerStababstand = (double)stababstandGrundbew - 2d * abstandZurKnicklausfkt;
        var liegtMinmalstababstndHmtl = new Segmentierung<double>(0, minmalstababstand, verwertbrerStababstand);
        if (ngb.DirekteinhuellendeNGB.IsValid() && liegtMinmalstababstndHmtl.AnzahlTeilungsstellen > 0) return 2;

        return Math.Min(liegtMinmalstababstndHmtl.AnzahlTeilungsstellen, 8);
    }

    /// <summary>
    /// Moves bars out of staebe and into the result, so the input list changes. A bar moves when it
    /// lies in querBereich and either has another diameter than the base bars or is more than 5
    /// away from both neighbouring base positions. With neighbours at 150 and 300, a same-diameter
    /// bar at 152 stays.
    /// </summary>
    internal static List<OrthoStab> NGBextrahieren(List<OrthoStab> staebe, in Range querBereich, double querMinGrundbew, Flaechenbew grundBew)
    {
        var ret = new List<OrthoStab>();
        double delt = 5d;
        // The index advances only when nothing was removed, because RemoveAt shifts the next bar
        // into slot i.
        for (var i = 0; i < staebe.Count;)
        {
            var stb = staebe[i];
            if (querBereich.Miteinschliesst(stb.Quer) && (stb.Dmsr != grundBew.Dmsr
                || Math.Abs(stb.Quer - grundBew.VerlegeortAmOrVor(stb.Quer, querMinGrundbew)) > delt
                && Math.Abs(grundBew.VerlegeortAmOrNach(stb.Quer, querMinGrundbew) - stb.Quer) > delt))
            {
                ret.Add(stb); staebe.RemoveAt(i);
                continue;
            }
            i++;
        }
        return ret;
    }

    /// <summary>
    /// Berechnet die originalen Positionen für die Monostäb
    /// </summary>
    /// <returns>Slice des angeforderten bereichs</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static Span<double> QuerstellenNGB(List<double> pufferQuerstellenNGB, Span<OrthoStab> monoStaebe, Span<Index> ngbPositionen)
    {
        // The buffer is grown to at least the number of positions. Each result entry is the Quer
        // of the mono bar at the matching index.
        pufferQuerstellenNGB.EnsureMinCount(ngbPositionen.Length);
        var ret = pufferQuerstellenNGB.AsSpan().Slice(0, ngbPositionen.Length);
        for (int igrund = 0; igrund < ret.Length; igrund++)
            ret[igrund] = monoStaebe[(int)ngbPositionen[igrund]].Quer;
        return ret;
    }
    #endregion
}




/// <summary>
/// Amount is rounded to two decimals. The imperial flag is set when the unit comes back as
/// "in²/ft".
/// </summary>
public sealed class VorschlagNGB : NGBewBase
{
    public readonly double Bewehrungsmenge;
    public readonly bool BewehrungsmengeInImperialeinheit;

    public VorschlagNGB() { }
    public VorschlagNGB(in NGBewBasisdaten daten, FlaechenbewDaten grundBew)
    {
        Daten = daten;
        Bewehrungsmenge = this.BewehrungsmengeNGB(grundBew, out var einheit).Gerundet(2);
        BewehrungsmengeInImperialeinheit = einheit == "in²/ft";
    }

    #region In bearbeitung
    /// <summary>
    /// Texts for the three most common spacings are built once, and other counts are built on each
    /// call.
    /// </summary>
    static string Ruttelgassensatz_Jedes2GrundbewehrungsfeldLeer { get; } = Uebersetzung(871, new Zeichenfolge("2"));
    static string Ruttelgassensatz_Jedes3GrundbewehrungsfeldLeer { get; } = Uebersetzung(871, new Zeichenfolge("3"));
    static string Ruttelgassensatz_Jedes4GrundbewehrungsfeldLeer { get; } = Uebersetzung(871, new Zeichenfolge("4"));
    public string RuettelgasseOrtsbeschreibung => RuettelgasseStellensatz(AnzGBFaecherVorRgasse);
    /// <summary>
    /// 0 gives no text. 1 to 3 give the cached text with the next higher number, so 2 yields the
    /// text carrying "3".
    /// </summary>
    public static string RuettelgasseStellensatz(byte AnzGBFaecherVorRgasse) => AnzGBFaecherVorRgasse == 0 ? string.Empty
        : AnzGBFaecherVorRgasse == 1 ? Ruttelgassensatz_Jedes2GrundbewehrungsfeldLeer
        : AnzGBFaecherVorRgasse == 2 ? Ruttelgassensatz_Jedes3GrundbewehrungsfeldLeer : AnzGBFaecherVorRgasse == 3 ? Ruttelgassensatz_Jedes4GrundbewehrungsfeldLeer
        : Uebersetzung(871, new Zeichenfolge(AnzGBFaecherVorRgasse.ToString()));

    /// <summary>
    /// Matches on equal base data and an approximately equal amount. Amounts above the threshold
    /// get the metric tolerance, and all others the imperial one.
    /// </summary>
    public bool Equals(in NGBewBasisdaten bd, double bewehrungsmenge)
        => Daten == bd && Bewehrungsmenge.EqualsApprox(bewehrungsmenge, bewehrungsmenge > 9.276357650756836 ? Flaechenbew.Bewehrungsmengentoleranz.Metrisch : Flaechenbew.Bewehrungsmengentoleranz.Imperial);

    public static double BewehrungsmengeSelektor(VorschlagNGB instanz) => instanz.Bewehrungsmenge;
    public static int BewehrungsmengeComparison(VorschlagNGB a, VorschlagNGB b) => a.Bewehrungsmenge.CompareTo(b.Bewehrungsmenge);
    /// <summary>
    /// Linear search returning the first match, or an invalid index when none matches.
    /// </summary>
    public static Index FindIndex(ReadOnlySpan<VorschlagNGB> vorschlaege, in NGBewBasisdaten bd, double bewehrungsmenge)
    {
        for (int i = 0; i < vorschlaege.Length; i++)
            if (vorschlaege[i].Equals(bd, bewehrungsmenge))
                return (Index)i; return Index.DefaultUngueltig();
    }
    #endregion
}
