namespace Melmeren;

public sealed partial class BamVoreinstellungen
{
    /// <summary>Bandstatus (ChSV) der eingestellten Maschine: alle ihre Bandstellen aktiv.</summary>
    public string AktivBandstMT => Bandstelledaten.Schaltungszustand.ChSV_AlleAktiv(BamMaschine.MaxBandanzahl);
}
