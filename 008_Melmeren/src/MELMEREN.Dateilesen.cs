/*
 * Writes the band lines of a TEC file and reads a whole TEC file back. Dateilesen walks the lines
 * once. Dollar lines are routed by their two-digit number; the first other line is the header and
 * each later one is a bar. Values that depend on each other ($60–$62, $63–$66, $81–$83) are only
 * gathered during the loop and combined after it. The $63–$66 lines that BandzeilenSchreiben
 * writes are the ones Dateilesen turns back into bands.
 */
using System.Globalization;
using LinkDotNet.StringBuilder;

namespace Melmeren;

partial class MelmeRen
{
	/// <summary>Präfixe der Bandzeilen: Spiralstabdurchmesser, Bandstatus-ChSV, Stablängen-ChSV, je Band ein Korbdurchmesser.</summary>
	const string RollenstuetzteilStabdmsrPraefix = "$63 ", BandstatusPraefix = "$64 ", StablaengenPraefix = "$65 ", KorbdmsrPraefix = "$66 ";

	/// <summary>
	/// Schreibt die Bandzeilen in TEC-Reihenfolge: Stabdurchmesser der Rollenstützteile, den Schaltzustand und die Stablängen
	/// aller Bänder (ChSV) und je Band eine Zeile mit dem Korbdurchmesser. Ohne Bänder gilt der Bandstatus des Teppichs.
	/// </summary>
	static void BandzeilenSchreiben(ref ValueStringBuilder sb, ATeppichdaten tep, float rollenstuetzteilStabdmsr, in BaenderwrapperTEC bands, scoped Span<char> zahlpuffer)
	{
		var inv = CultureInfo.InvariantCulture;
		sb.Append(RollenstuetzteilStabdmsrPraefix.AsSpan());
		sb.AppendLine(rollenstuetzteilStabdmsr.ToString(inv).AsSpan());
		// With no bands, the carpet's stored status string is written and the $65 line stays
		// empty.
		string status = tep.BandstatusChSV ?? "", stablaengen = "";
		if (bands.Length > 0)
		{
			var st = new string[bands.Length];
			var sl = new string[bands.Length];
			for (int i = 0; i < bands.Length; i++)
			{
				// Status and lengths are joined by position, so the n-th entry of the $64 and $65
				// lines belongs to the n-th band.
				st[i] = bands[i].Schaltstatus.Indexzeichen().ToString();
				sl[i] = bands[i].RollenstuetzkorbStablaenge.ToString(inv);
			}
			status = string.Join(Bandstelledaten.Schaltungszustand.Trenner, st);
			stablaengen = string.Join(Bandstelledaten.Schaltungszustand.Trenner, sl);
		}
		sb.Append(BandstatusPraefix.AsSpan());
		sb.AppendLine(status.AsSpan());
		sb.Append(StablaengenPraefix.AsSpan());
		sb.AppendLine(stablaengen.AsSpan());
		// One $66 line per band: on reading, the count of $66 lines fixes the count of bands.
		for (int i = 0; i < bands.Length; i++)
		{
			sb.Append(KorbdmsrPraefix.AsSpan());
			sb.AppendLine(bands[i].RollenstuetzkorbDmsr.ToString(inv).AsSpan());
		}
	}

	/// <summary>
	/// Liest eine TEC-Datei: Dollarzeilen (Kopf, Adressen, Teppichangaben, Bänder, Platzierung), dann die Kopfzeile und je Stab eine Zeile.
	/// Die Bänder kommen in der Reihenfolge der Datei (TEC-Reihenfolge). Gibt bei einer Ausnahme einen Fehlerbericht zurück.
	/// </summary>
	public static Aufgabenbericht Dateilesen(string dateipfad, out List<Stab3D> staebe, out Teppichdaten teppich, out List<Bandstelledaten> baender, out BauteilDaten bauteil)
	{
		staebe = [];
		teppich = new Teppichdaten();
		baender = [];
		bauteil = new BauteilDaten();
		try
		{
			var inv = CultureInfo.InvariantCulture;
			bool kopfzeileGelesen = false;
			// One stack buffer of column ranges is reused for every bar line.
			Span<System.Range> spaltenpuffer = stackalloc System.Range[Stabparameteranzahl];
			float rollenstuetzteilStabdmsr = 0;
			string[] stablaengen = [];
			List<short> korbdmsrn = [];
			// Rows for $81, $82 and $83 (index nr - 81).
			double[][] platzierung = new double[3][];
			// The three $60–$62 strings are applied together after the loop, not as each line
			// arrives.
			string redNrn = null, redStarts = null, redNamen = null;
			foreach (var zeile in File.ReadAllLines(dateipfad, Encoding))
			{
				if (ZeileIsIgnorierbar(zeile)) continue;
				if (IsDollarzeile(zeile))
				{
					// Lines too short or without an integer in characters 1–2 are skipped. A line
					// starting "$63 " gives nr 63, and the trimmed rest is the content. Numbers
					// without a case below are ignored.
					if (zeile.Length < DollarzeilenpraefixZeichenlaenge - 1 || !int.TryParse(zeile.AsSpan(1, 2), NumberStyles.Integer, inv, out int nr)) continue;
					string inhalt = zeile.Length > DollarzeilenpraefixZeichenlaenge ? zeile[DollarzeilenpraefixZeichenlaenge..].Trim() : "";
					switch (nr)
					{
						case >= 10 and <= 47: ParseAddressLine(zeile, bauteil.Addr); break;
						case 49:
							teppich.LageEinbaurangstelle = (LaufendeNr<byte>)BamLage.Einbau.NormalisierterIndex(int.Parse(inhalt, inv), out teppich.OffsetLageEinbaurangstelle);
							break;
						case 50: teppich.LfdNr = int.Parse(inhalt, inv); break;
						case 51: teppich.NennstabrichtungGR = BamLage.Richtung(inhalt, out _); break;
						case 52: teppich.LageSeitenBezDE = inhalt.Length > 0 ? inhalt[0] : ' '; break;
						case 53: teppich.PlusRichtungSign = inhalt.Length > 0 ? inhalt[0] : '+'; break;
						case 56: teppich.HkoteGrundbew = double.Parse(inhalt, inv); break;
						case 57: bauteil.Dicke = float.Parse(inhalt, inv); break;
						case 58: bauteil.HkoteOK = double.Parse(inhalt, inv); break;
						case 59: teppich.MelmerenType = (MelmerenArten)short.Parse(inhalt, inv); break;
						case 60: redNrn = inhalt; break;
						case 61: redStarts = inhalt; break;
						case 62: redNamen = inhalt; break;
						case 63: rollenstuetzteilStabdmsr = float.Parse(inhalt, inv); break;
						case 64: teppich.BandstatusChSV = inhalt; break;
						case 65: stablaengen = inhalt.Split(Bandstelledaten.Schaltungszustand.Trenner, StringSplitOptions.RemoveEmptyEntries); break;
						case 66: korbdmsrn.Add(short.Parse(inhalt, inv)); break;
						case >= 81 and <= 83:
							platzierung[nr - 81] = Array.ConvertAll(inhalt.Split(' ', StringSplitOptions.RemoveEmptyEntries), s => double.Parse(s, inv));
							break;
					}
					continue;
				}
				// Only the first line that is neither ignorable nor a dollar line is the header;
				// every later one becomes a bar.
				if (!kopfzeileGelesen)
				{
					ParseHeaderLine(zeile, teppich, bauteil);
					kopfzeileGelesen = true;
				}
				else
					staebe.Add(ParseStabLine(zeile, spaltenpuffer));
			}
			teppich.BamRedKomponenteNeusetzen(redNrn, redStarts, redNamen);
			// Placement is set only when all three rows hold exactly three numbers; otherwise the
			// carpet keeps its default.
			if (platzierung[0] is { Length: 3 } o && platzierung[1] is { Length: 3 } v && platzierung[2] is { Length: 3 } r)
				teppich.Placement = new Bewehrungsplatzierung(new Punkt3D(o[0], o[1], o[2]), v[0], v[1], v[2], r[0], r[1], r[2]);
			// Bands come from the $66 lines. The length is taken by position from $65, else 0: two
			// $66 lines with "$65 300" give lengths 300 and 0. The on/off state for each index
			// comes from the $64 string.
			for (int i = 0; i < korbdmsrn.Count; i++)
			{
				baender.Add(new Bandstelledaten
				{
					RollenstuetzkorbDmsr = korbdmsrn[i],
					RollenstuetzkorbStablaenge = i < stablaengen.Length && int.TryParse(stablaengen[i], NumberStyles.Integer, inv, out var l) ? l : 0,
					Schaltstatus = Bandstelledaten.Schaltungszustand.IsStillgelegt(i, teppich.BandstatusChSV) ? Schaltzustand.Aus : Schaltzustand.Ein,
				});
			}
			teppich.Rollenstuetzkorb = ((ReadOnlySpan<Bandstelledaten>)System.Runtime.InteropServices.CollectionsMarshal.AsSpan(baender)).RollenstuetzteilErmitteln(rollenstuetzteilStabdmsr);
			return Aufgabenbericht.Vollerfolgsbericht;
		}
		catch (Exception ag)
		{
			// Any exception, from I/O or a parse, becomes a failure report. The out lists and
			// objects keep whatever was filled before it.
			return Aufgabenbericht.Ausnahmebericht(ag, nameof(Dateilesen), dateipfad);
		}
	}
}
