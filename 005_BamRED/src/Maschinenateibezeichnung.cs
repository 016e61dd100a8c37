using Melmeren;

namespace BamRED;

/// <summary>
/// One machine file of the opened folder: its source path, the RED file written for it
/// (<see cref="REDpfad"/>, shown in the combined view) and a status suffix shown after its name
/// in the list.
/// </summary>
public class Maschinenateibezeichnung : IOPfadortsnamenkennung
{
    /// <summary>The carpet last read from <see cref="IOPfadortsnamenkennung.Quellpfad"/>.</summary>
    public REDteppichenzug Teppich { get; set; }

    /// <summary>Path of the RED file written for this file; empty until the carpets are combined.</summary>
    public string REDpfad { get => Ausgabepfad; set => Ausgabepfad = value; }

    public void SetzeREDkomponentstatuskenner_Suffix(string kenner) => SetzeSuffix(kenner);

    /// <summary>Folder the RED files of this file's folder are written to (Red_PXML or Red_TEC).</summary>
    public string REDausgabeordnerpfad() => REDteppichenzug.REDausgabeordnerpfad(Quellpfad, BamProduktion.DateipfadIsTEC(Quellpfad));
}
