using System.Globalization;
using LinkDotNet.StringBuilder;

namespace Melmeren;

// Die Teppichdatei (Textdatei, ASCII), wie BamTeppich.Dateischreiben sie schreibt und Dateilesen sie liest:
//  1. Kopfdaten (KopfdatenSchreiben): je Zeile ein 3-Zeichen-Präfix und ein Wert, in fester Reihenfolge; Zeile 3 ist das erste Bandoffset.
//  2. Projektzeile ("P  ") und Bauteilzeile ("B  "): Bezeichnungen und Bandstatus der Maschine, Felder durch "`|" getrennt.
//  3. Zusatzbeschriftungen aller Stabgruppen in einer Zeile, durch "`|" getrennt (leer, wenn keine Gruppe eine hat).
//  4. Je Stabgruppe eine Zeile (BamStabgruppe.AppendLine), Felder durch Leerzeichen getrennt.
//  5. "FL " und die Dateilänge.

/// <summary>Schreibt die Projektzeile der Teppichdatei.</summary>
internal static class BamPrjDatDfo_
{
    internal const string Praefix = "P  ";
    internal const string Feldtrenner = "`|";

    internal static void WritePrjDaten(ref ValueStringBuilder sb, BamProjekt projekt, string aktivBandstatusMaschine)
    {
        sb.Append(Praefix);
        sb.Append(projekt?.Bez ?? "");
        sb.Append(Feldtrenner);
        sb.AppendLine(aktivBandstatusMaschine ?? "");
    }
}

/// <summary>Schreibt die Bauteilzeile der Teppichdatei.</summary>
internal static class BamBauTDatDfo_
{
    internal const string Praefix = "B  ";

    internal static void WritePrjDaten(ref ValueStringBuilder sb, BamProjekt projekt, BamBauteil bauteil, string aktivBandstatusMaschine)
    {
        sb.Append(Praefix);
        sb.Append(bauteil?.Bez ?? "");
        sb.Append(BamPrjDatDfo_.Feldtrenner);
        sb.Append(bauteil?.Stockwerk ?? "");
        sb.Append(BamPrjDatDfo_.Feldtrenner);
        sb.AppendLine(aktivBandstatusMaschine ?? "");
    }
}

/// <summary>Schreibt die Zeile der Zusatzbeschriftungen der Stabgruppen.</summary>
internal static class BamStabgrDfo_
{
    internal static void WriteFile(Span<BamStabgruppe> sgrpn, string praefix, ref ValueStringBuilder sb, string trennzeichen = BamPrjDatDfo_.Feldtrenner)
        => BamTeppich.ZusatzbeschriftungenSchreiben(sgrpn, praefix, ref sb, trennzeichen);
}

public partial class BamStabgruppe
{
    /// <summary>
    /// Eine Zeile der Teppichdatei: Stabanzahl, Durchmesser, Stababstand, die Quer- und Längsmaße, Id, manuelle Zufuhr, Schenkelformen,
    /// Inklination, Offset und Verlegungskategorie, durch Leerzeichen getrennt (so wie BamTeppich.StabgruppeAusZeile sie liest).
    /// </summary>
    public void AppendLine(ref ValueStringBuilder sb)
    {
        var inv = CultureInfo.InvariantCulture;
        sb.Append(BamTeppich.DateizeilenpraefixSPC);
        ReadOnlySpan<string> felder =
        [
            Stabanzahl.ToString(inv), Dmsr.ToString("R", inv), Stababstand.ToString("R", inv),
            Quermin.ToString("R", inv), Quermax.ToString("R", inv),
            LaengsmaxQmin.ToString("R", inv), LaengsminQmin.ToString("R", inv), LaengsminQmax.ToString("R", inv), LaengsmaxQmax.ToString("R", inv),
            Id.ToString(inv), ManZuf ? "1" : "0", ((byte)SchenkelformLmax).ToString(inv), ((byte)SchenkelformLmin).ToString(inv),
            QuerrichtungsInklination.ToString("R", inv), Offset.X.ToString("R", inv), Offset.Y.ToString("R", inv),
            ((byte)Verlegungskategorie).ToString(inv),
        ];
        for (int i = 0; i < felder.Length; i++)
        {
            if (i > 0) sb.Append(' ');
            sb.Append(felder[i]);
        }
        sb.AppendLine();
    }
}

public sealed partial class BamTeppich
{
    /// <summary>Liest die von <see cref="Dateischreiben"/> geschriebene Teppichdatei.</summary>
    private void Dateilesen(string dateipfad)
    {
        var inv = CultureInfo.InvariantCulture;
        var zeilen = File.ReadAllLines(dateipfad, System.Text.Encoding.ASCII);
        int z = 0;
        string Wert()
        {
            var zeile = zeilen[z++];
            return zeile.Length > DateizeilenpraefixC.Length ? zeile[DateizeilenpraefixC.Length..] : "";
        }
        double Zahl() => double.Parse(Wert().Trim(), NumberStyles.Float, inv);
        int Ganzzahl() => int.Parse(Wert().Trim(), NumberStyles.Integer, inv);

        ZuletztgeleseneDateiversion = (float)Zahl();
        Wert(); // Bandabstand
        td = new Bandoffset((float)Zahl(), false);
        Schreibdatum = Wert();
        var rollout = Wert().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        Rolloutrichtung = new(float.Parse(rollout[0], inv), float.Parse(rollout[1], inv), true);
        int anzahlStabgruppen = Ganzzahl();
        Revisionsindex = Wert();
        var seite = Wert();
        LageSeitenBezDE = seite.Length > 0 ? seite[0] : 'O';
        LfdNr = Ganzzahl();
        Bearbeiter = Wert();
        NennstabrichtungGR = BamLage.Richtung(Wert(), out _);
        Herstellbar = Logikstatus_.IsBinaryNum1(Wert().Trim());
        RollsymbolachsenMittenabweichungsanteil = new((float)Zahl());
        Wert(); // Lageeinbaurangstelle: folgt aus Lage und Bauteil
        Ort = new(Zahl(), Zahl());
        PlusRichtungSign = Logikstatus_.IsBinaryNum1(Wert().Trim()) ? '+' : '-';
        Mark = (byte)Ganzzahl();
        Bauteilbez = Wert();
        Projektbez = Wert();
        OffsetLageEinbaurangstelle = (byte)Ganzzahl();
        BandstatusChSV = Wert();
        MelmerenType = (MelmerenArten)Ganzzahl();

        // Projekt- und Bauteilzeile; ohne eigenen Bandstatus gilt der dort vermerkte der Maschine.
        string bandstatusMaschine = "";
        while (z < zeilen.Length && (zeilen[z].StartsWith(BamPrjDatDfo_.Praefix) || zeilen[z].StartsWith(BamBauTDatDfo_.Praefix)))
        {
            var felder = Wert().Split(BamPrjDatDfo_.Feldtrenner);
            bandstatusMaschine = felder[^1];
        }
        if (string.IsNullOrEmpty(BandstatusChSV)) BandstatusChSV = bandstatusMaschine;

        var beschriftungen = z < zeilen.Length ? Wert().Split(BamPrjDatDfo_.Feldtrenner) : [];
        Stabgruppen = new List<BamStabgruppe>(anzahlStabgruppen);
        Span<System.Range> puffer = stackalloc System.Range[0x12];
        for (int i = 0; i < anzahlStabgruppen && z < zeilen.Length; i++)
            Stabgruppen.Add(StabgruppeAusZeile(Wert(), puffer, i < beschriftungen.Length ? beschriftungen[i] : ""));
        Schreibdateipfad = dateipfad;
        // Die Datei hält keinen Namen: er folgt aus Nummer, Lage und Bauteil, wie beim Schreiben.
        Bezeichnung();
    }
}
