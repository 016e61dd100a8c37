namespace Melmeren;

public partial class BamStabgruppe
{
    /// <summary>Index der Bewehrungsfeldumrissfamilie, aus der die Gruppe beim Generieren stammt.</summary>
    internal Index BFUmrFamilie;

    /// <summary>Längsmaß des Stabes <paramref name="iStab"/> am Min- bzw. Max-Schenkel.</summary>
    public double Laengs(bool max, int iStab) => Laengs(Quer(iStab), max);

    /// <summary>Längsmaß am Max-Schenkel um <paramref name="deltaQuer"/> hinter Quermin; das Schenkeldreieck gibt <see cref="Trapez.Schenkeldreieck"/>.</summary>
    public double Laengsmax(in Rechtdreieck schenkeldreieck, double deltaQuer) => LaengsmaxQmin + Schenkelanstieg(schenkeldreieck, deltaQuer);
    /// <inheritdoc cref="Laengsmax(in Rechtdreieck, double)"/>
    public double Laengsmin(in Rechtdreieck schenkeldreieck, double deltaQuer) => LaengsminQmin + Schenkelanstieg(schenkeldreieck, deltaQuer);
    private static double Schenkelanstieg(in Rechtdreieck d, double deltaQuer) => d.AnKathete == 0 ? 0 : d.GegenKathete * deltaQuer / d.AnKathete;

    /// <summary>
    /// Beschriftung einer Stabgruppe: Positionsnummer, Stabanzahl, Stabgröße, Vorsilbe und Stababstand, Längenangabe und Zusatztext,
    /// durch Leerzeichen getrennt; Teile ohne Wert (Nummer &lt; 0, Anzahl bzw. Abstand ≤ 0, leere Texte) fallen weg.
    /// </summary>
    public static string Beschriftung(ReadOnlySpan<char> stabgroessebez, int stabpositionNr, int stabanzahl, char stababstandVorsilbe, double stababstand,
        ReadOnlySpan<char> laengenbezeichnung = default, ReadOnlySpan<char> zusatztext = default)
    {
        var sb = new System.Text.StringBuilder();
        void Teil(ReadOnlySpan<char> text)
        {
            if (text.IsEmpty) return;
            if (sb.Length > 0) sb.Append(' ');
            sb.Append(text);
        }
        if (stabpositionNr > -1) Teil(stabpositionNr.ToString(System.Globalization.CultureInfo.InvariantCulture));
        if (stabanzahl > 0) Teil(stabanzahl.ToString(System.Globalization.CultureInfo.InvariantCulture));
        Teil(stabgroessebez);
        if (stababstand > 0 && !double.IsNaN(stababstand)) sb.Append(stababstandVorsilbe).Append(stababstand.ToStringEN());
        Teil(laengenbezeichnung);
        Teil(zusatztext);
        return sb.ToString();
    }
}
