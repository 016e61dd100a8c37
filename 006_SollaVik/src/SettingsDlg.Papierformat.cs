namespace SollaVik;

using Melmeren;

public partial class SettingsDlg
{
    /// <summary>
    /// The quarter-height label of the A4-equivalent sheet: full width, a quarter of the height.
    /// <paramref name="zweiteiligtext" /> describes it split across its width into the two parts
    /// of the separable layouts.
    /// </summary>
    internal static Papiergroesse ÜberlangeBreiteB(Papierformat a4equiv, out string zweiteiligtext)
    {
        var viertel = new Papiergroesse(a4equiv, (1f, LabelMaker.A4aequivHoehenviertelTrennformat.A4Hoehenfaktor));
        zweiteiligtext = viertel.MaszeFormat($"[{LabelMaker.A4aequivHoehenviertelTrennformat.TrennformatErstabschnittsproportion:P0} | {LabelMaker.A4aequivHoehenviertelTrennformat.TrennformatZweitabschnittsproportion:P0}]");
        return viertel;
    }
}
