using System.Xml;

namespace Melmeren;

public static partial class BamPXML
{
    /// <summary>
    /// Erstellt den <c>Product</c>-Knoten eines Teppichs: laufende Nummer (<c>ElementNo</c>), Bauteildicke (<c>TotalThickness</c>),
    /// Platzierung (P1–P3) und <c>ElementInfo</c> mit Länge, Breite und den Massen (gesamt, Bänder, Rollenstützteile) sowie dem
    /// Rollenschwerpunkt. <paramref name="abmessungUndMassen"/> gibt, wenn vorhanden, diese Werte in der Reihenfolge von
    /// <see cref="ElementInfo"/> vor; sonst folgen die Massen aus <paramref name="bewehrungsmasse"/> und den Bändern.
    /// </summary>
    private static XmlElement CreateProductNode(XmlDocument doc, ATeppichdaten tep, IProjekt prj, BauteilDaten bt, in Bewehrungsplatzierung p123,
        double bewehrungsmasse, Span<BandPXML> bands, double breite, double laenge, out double gesamtmasse, Span<double> abmessungUndMassen = default,
        Stabmaszen[]? zusammenstellungNachDmsr = null, double xRollenschwerpunkt = 0, bool noAutoProd = false)
    {
        Span<double> werte = stackalloc double[ElementInfo.Count];
        if (abmessungUndMassen.Length >= werte.Length)
            abmessungUndMassen[..werte.Length].CopyTo(werte);
        else
        {
            double bandmasse = bands.MasseKg(out _, out _, 2);
            double spiralmasse = Math.Round(bands.RollenstuetzkorbMasseKg(prj.Rollenstuetzkorb.Stabdmsr.Dmsr, out _), 2);
            werte[0] = laenge;
            werte[1] = breite;
            werte[2] = Math.Round(Math.Max(bewehrungsmasse, 0) + bandmasse + spiralmasse, 2);
            werte[3] = bandmasse;
            werte[4] = spiralmasse;
            werte[5] = xRollenschwerpunkt;
        }
        gesamtmasse = werte[2];

        XmlElement product = doc.CreateElement(string.Empty, "Product", NamespaceURI);
        product.AppendChild(doc.CreateElement(string.Empty, "ElementNo", NamespaceURI, tep.LfdNr.ToString(System.Globalization.CultureInfo.InvariantCulture)));
        product.AppendChild(doc.CreateElement(string.Empty, "TotalThickness", NamespaceURI, bt.Dicke.ToStringEN()));
        FillPlacement(doc, ref product, NamespaceURI, in p123);
        XmlElement elementInfo = doc.CreateElement(string.Empty, "ElementInfo", NamespaceURI);
        doc.CreateAppendAttribute(elementInfo, "Type", "Info");
        for (int i = 0; i < ElementInfo.Count; i++)
        {
            XmlElement wert = doc.CreateElement(string.Empty, "ElemInfoVal", NamespaceURI);
            doc.CreateAppendAttribute(wert, "Type", ElementInfo[i].Name);
            doc.CreateAppendAttribute(wert, "V", werte[i].ToStringEN());
            doc.CreateAppendAttribute(wert, "Unit", ElementInfo[i].BTAttr);
            elementInfo.AppendChild(wert);
        }
        product.AppendChild(elementInfo);
        return product;
    }
}
