
/*
 * Reads and writes the fixed-format header and address parts of a TEC file. ParseAddressLine maps
 * "$NN" address lines onto a project's four contact records, ParseStabLine turns one bar line into
 * a Stab3D, and ParseHeaderLine reads a fixed-column header line. The writers run in order (file
 * header, address block, carpet details, then the one-line band summary) and all append to one
 * shared ValueStringBuilder. The address prefixes and the line-number ranges derived from them are
 * shared by the reader and the writer, so both sides agree on which "$NN" line holds which field.
 */
#pragma warning disable IDE0130 // Der Namespace entspricht nicht der Ordnerstruktur
namespace Melmeren;

using static Zahlen_;


using System.Collections.ObjectModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics;

using LinkDotNet.StringBuilder;

partial class MelmeRen
{
	/// <summary>
	/// Eight-digit integer built by formatting a fixed DateOnly as yyyyMMdd and parsing it back;
	/// WriteFileHeader writes it on the "$00" line.
	/// </summary>
	public static int Datenversion { get; } = int.Parse(new System.DateOnly(2024, 7, 15).ToString("yyyyMMdd", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
	/// <summary>
	/// Encoding that DateiSchreibeFertigen uses when writing the finished text to disk.
	/// </summary>
	public static System.Text.Encoding Encoding { get; } = String_._8BitCharacterSetsCompatibleWithASCII;

	internal static class Kopfzeile
	{
		internal const byte HKTL = 1;
		/// <summary>
		/// Width of the carpet name column: ParseHeaderLine reads 16 characters from column 33, and
		/// WriteBandSummary pads the name to this width.
		/// </summary>
		internal const byte Teppichbezeichnungslaenge = 16;
		internal const byte Zeichenlaenge = 126;
		/// <summary>
		/// One less than Zeichenlaenge.
		/// </summary>
		internal const byte Schreibzeichenlaenge = Zeichenlaenge - 1;
	}

	/// <summary>
	/// Anzahl pro Tupel = Komponentenanzahl - (wegen Änderung 03.04.2025 09:07, weil PLZ und Ort in TEC-Datei zusammengeschrieben werden) 1
	/// </summary>
	[Ermittlung("Anzahl pro Tupel = Komponentenanzahl - (wegen Änderung 03.04.2025 09:07, weil PLZ und Ort in TEC-Datei zusammengeschrieben werden) 1")]
	static readonly ReadOnlyCollection<(string Name1, string Name2, string Strasse, string Ort_Str, string Land, string Tel, string Fax, string Email)> Adressenpraefixe = CollectionExts.AsReadOnly<(string Name1, string Name2, string Strasse, string Ort_Str, string Land, string Tel, string Fax, string Email)>([
	  ("$10 ","$11 ","$12 ","$13 ","$14 ","$15 ","$16 ","$17 "),
	  ("$20 ","$21 ","$22 ","$23 ","$24 ","$25 ","$26 ","$27 "),
	  ("$30 ","$31 ","$32 ","$33 ","$34 ","$35 ","$36 ","$37 "),
	  ("$40 ","$41 ","$42 ","$43 ","$44 ","$45 ","$46 ","$47 ")
	]);

	/// <summary>
	/// One range per address block, built from the two digits after '$' in that block's Name1
	/// prefix (10, 20, 30, 40) and the tuple's member count of eight; ParseAddressLine uses these
	/// ranges to pick the contact record for a line number.
	/// </summary>
	static readonly ReadOnlyCollection<Grenzwerte<int>> Adressezeilennr = CollectionExts.AsReadOnly<Grenzwerte<int>>([ Grenzwerte<int>.NewByMitgliederzahl(Zahlen_.ParseGanzzahl<int>(Adressenpraefixe[0].Name1.AsSpan()[1..3], 10), ((ITuple)Adressenpraefixe[0]).Length),
		   Grenzwerte<int>.NewByMitgliederzahl(Zahlen_.ParseGanzzahl<int>(Adressenpraefixe[1].Name1.AsSpan()[1..3], 20), ((ITuple)Adressenpraefixe[1]).Length),
		   Grenzwerte<int>.NewByMitgliederzahl(Zahlen_.ParseGanzzahl<int>(Adressenpraefixe[2].Name1.AsSpan()[1..3], 30), ((ITuple)Adressenpraefixe[2]).Length),
		   Grenzwerte<int>.NewByMitgliederzahl(Zahlen_.ParseGanzzahl<int>(Adressenpraefixe[3].Name1.AsSpan()[1..3], 40), ((ITuple)Adressenpraefixe[3]).Length)
	]);

	/// <summary>
	/// Lines shorter than the four-character prefix carry no line number and are skipped without
	/// changing anything.
	/// </summary>
	internal static void ParseAddressLine(ReadOnlySpan<char> zeile, Baubeteiligtenkontaktinfo adresses)
	{
		if (zeile.Length < 4)
			return;

		 ReadOnlySpan<char> zahlenkolonnentrenner = zeile[..4];
		// Parses the number inside the "$NN " prefix; when nothing can be parsed, the line is
		// ignored.
		var s = Zahlen_.AnyParsedInZahlenChSV<int>(zahlenkolonnentrenner, 0, ' ');
		if (s.HasValue)
		{
			Kontaktdaten? kontaktdaten = default;
			int l = s.Value.Item1;
			int zeilennraktueller = -1;
			// The first range that contains the number decides both the contact record (same index
			// in adresses) and the base number that is subtracted later; when no range matches,
			// kontaktdaten stays null and nothing is written.
			for (int i = 0; i < Adressezeilennr.Count; ++i)
			{
				Grenzwerte<int> grenzwerte = Adressezeilennr[i];

				if (grenzwerte.Miteinschliesst(l))
				{
					kontaktdaten = adresses[i];
					zeilennraktueller = grenzwerte.Min;
					break;
				}
			}

			if (kontaktdaten is not null)
			{
				// Offset of the field within its block. Offsets above 3 move up by one, because
				// the block has one combined postal-code-and-place line while the contact record
				// indexes them separately. Example: "$15" gives 15 - 10 = 5, which becomes index
				// 6; "$13" stays at index 3.
				Index eigenschaft = l - zeilennraktueller;
				if (eigenschaft.Value > 3) eigenschaft = eigenschaft.Value + 1;

				string zeileninhalt;
				// Everything after the four-character prefix, trimmed, is stored under the
				// computed index and kept for the split below.
				kontaktdaten[eigenschaft] = zeileninhalt = zeile[zahlenkolonnentrenner.Length..].Trim().ToString();

				// Offset 3 is the combined line written from PLZ_Ort(' '); it is split back on the
				// first separator into PLZ and Ort so the two separate properties are filled as
				// well.
				if (eigenschaft.Value == 3)
				{
					(kontaktdaten.PLZ, kontaktdaten.Ort) = Kontaktdaten.SplitPlzOrt(zeileninhalt, ' ');
				}
			}
		}
	}


	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	static internal Stab3D ParseStabLine(ReadOnlySpan<char> stabzeile, Span<System.Range> stabzeilebereichepuffer)
	{
		// The line is split into column ranges with empty entries dropped, so runs of padding
		// spaces do not create columns. The buffer must hold at least four ranges, or the indexing
		// below throws.
		Span<System.Range> spaltenbereiche = stabzeilebereichepuffer[..stabzeile.Split(stabzeilebereichepuffer, (ReadOnlySpan<char>)BamGlo.EinLeerzeichenArr, StringSplitOptions.RemoveEmptyEntries)];
		Stab3D stab = new Stab3D
		{
			Laengenpuffer = double.Parse(stabzeile[spaltenbereiche[2]], CultureInfo.InvariantCulture),
			Dmsr = float.Parse(stabzeile[spaltenbereiche[3]], CultureInfo.InvariantCulture),
			PositionNr = spaltenbereiche.Length is Stabparameteranzahl && int.TryParse(stabzeile[spaltenbereiche[4]], out var m) ? m : -1
		};
		// Columns 0 and 1 give the start point in the XY plane. Z is always 0.
		Punkt3D anfang = new Punkt3D
		(
			double.Parse(stabzeile[spaltenbereiche[0]], CultureInfo.InvariantCulture),
			double.Parse(stabzeile[spaltenbereiche[1]], CultureInfo.InvariantCulture),
			0
		);
		// The axis is built along +X from the start point with the bar length, so every parsed bar
		// lies parallel to the X axis.
		Punkt3D ende = new Punkt3D(anfang.X + stab.Laengenpuffer, anfang.Y, anfang.Z);
		stab.Axis = new Linie3D(in anfang, in ende, -1);
		return stab;
	}


	/// <summary>
	/// Reads fixed character columns, so the line must be at least 116 characters long (the offset
	/// field ends there); a shorter line makes Substring or Slice throw. Text fields are trimmed,
	/// and number fields accept exponents and thousands separators in invariant culture.
	/// </summary>
	static internal void ParseHeaderLine(string headerzeile, Teppichdaten teppichdatenziel, BauteilDaten bauteildatenziel, bool bandoffset0Normalisieren = true)
	{
		ReadOnlySpan<char> headerzeileSpan = headerzeile; // Inneres Span ist kein Problem
		bauteildatenziel.Projektbez = headerzeile.Substring(1, 10).Trim();
		bauteildatenziel.Projektvollname = headerzeile.Substring(12, 20).Trim();
		teppichdatenziel.Bez = headerzeile.Substring(33, 16).Trim(); // 33 + 16
		teppichdatenziel.Stahlguetebez = headerzeile.Substring(83, 10).Trim(); // 83 + 10
		teppichdatenziel.Laenge = double.Parse(headerzeileSpan.Slice(51, 10).Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture); // 51 + 10
		teppichdatenziel.Breite = double.Parse(headerzeileSpan.Slice(62, 10).Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture); // 62 + 10
		teppichdatenziel.Gesamtmasse = double.Parse(headerzeileSpan.Slice(73, 10).Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture); // 73 + 10
		var offset0 = float.Parse(headerzeileSpan.Slice(106, 10).Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture); // 106 + 10
		// By default the first band offset is normalised through BamTeppich before it is stored;
		// pass false to keep the raw value.
		teppichdatenziel.Bandoffset0 = new(bandoffset0Normalisieren ? BamTeppich.NormalisiertesErsteBandoffset(offset0) : offset0, false);
		// The band count is the last space-separated token of the right-trimmed line, parsed and
		// narrowed to byte; it is set only when both index checks pass, and otherwise Bandanzahl
		// keeps its previous value.
		if (new Index(headerzeileSpan.TrimEnd().LastIndexOf(' ')).IsValid(headerzeileSpan.Length, out var diffnH, 1))
			if (diffnH.IsValid(headerzeileSpan.Length))
				teppichdatenziel.Bandanzahl = (byte)Zahlen_.AnyParsed(headerzeileSpan[diffnH.Wert..], 0).Value.Item1;
	}


	/// <summary>
	/// Writes the "$00" to "$05" lines: data version, the constant "2", program name and version,
	/// the software check value, then the file GUID. zahlpuffer is reused for each number, so each
	/// formatted number must be appended before the next one is formatted.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void WriteFileHeader(ref ValueStringBuilder sb, scoped Span<char> zahlpuffer, scoped ReadOnlySpan<char> dateiGUID)
	{
		sb.Append("$00 ".AsSpan());
		StringBuilderExts.AppendLine_(ref sb, Zahlen_.ToSpan_Invariant(Datenversion, zahlpuffer));
		sb.AppendLine("$01 2".AsSpan());
		sb.Append("$02 ".AsSpan());
		sb.Append(Enum_.ToStr(BamGlo.Einsatzmgr.Progdaten.Name).AsSpan());
		sb.Append(' ');
		StringBuilderExts.AppendLine_(ref sb, Zahlen_.ToSpanEN(BamGlo.Einsatzmgr.Progdaten.Version.Zahl, zahlpuffer));
		sb.Append("$03 ".AsSpan());
		StringBuilderExts.AppendLine_(ref sb, Zahlen_.ToSpan_Invariant(Authentifizierung.SoftwareAbgleichHIN, zahlpuffer));
		sb.Append("$05 ".AsSpan());
		StringBuilderExts.AppendLine_(ref sb, dateiGUID);
	}


	/// <summary>
	/// Writes eight lines for each of the four prefix tuples, so prj.Addresses must have at least
	/// four entries. Postal code and place go onto one line joined by a space, which
	/// ParseAddressLine splits again.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void WriteAddressBlock(ref ValueStringBuilder sb, IProjekt prj)
	{
		for (int i = 0; i < Adressenpraefixe.Count; i += 1)
		{
			var (Name1, Name2, Strasse, Ort_Str, Land, Tel, Fax, Email) = Adressenpraefixe[i];
			var adresse = prj.Addresses[i];
			sb.Append(Name1.AsSpan());
			sb.AppendLine(adresse.Name1.AsSpan());
			sb.Append(Name2.AsSpan());
			sb.AppendLine(adresse.Name2.AsSpan());
			sb.Append(Strasse.AsSpan());
			sb.AppendLine(adresse.Strasse.AsSpan());
			sb.Append(Ort_Str.AsSpan());
			sb.AppendLine(adresse.PLZ_Ort(' ').AsSpan());
			sb.Append(Land.AsSpan());
			sb.AppendLine(adresse.Land.AsSpan());
			sb.Append(Tel.AsSpan());
			sb.AppendLine(adresse.Telefon.AsSpan());
			sb.Append(Fax.AsSpan());
			sb.AppendLine(adresse.Fax.AsSpan());
			sb.Append(Email.AsSpan());
			sb.AppendLine(adresse.Email.AsSpan());
		}
	}


	/// <summary>
	/// Es folgen Teppichdatum mit ihrer fortlaufenden Nummer $nr $dim. Als option Freiwillig also nur semioptional.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	static internal void WriteTeppichDetails(ref ValueStringBuilder sb, ATeppichdaten tep, IProjekt prj, BauteilDaten bt, in Bewehrungsplatzierung placement, double koteGrundBewInMM, in BaenderwrapperTEC bands, List<REDkomponentteppichdaten>? redKomponente, scoped Span<char> zahlpuffer)
	{
		// Lines "$49" to "$62" follow in fixed order. Note that "$54" carries the placement's Y
		// and "$55" its X.
		sb.Append("$49 ".AsSpan());
		StringBuilderExts.AppendLine_(ref sb, Zahlen_.ToSpan_Invariant(tep.AbsLageEinbaurangstelle, zahlpuffer));
		sb.Append("$50 ".AsSpan());
		StringBuilderExts.AppendLine_(ref sb, Zahlen_.ToSpan_Invariant(tep.LfdNr, zahlpuffer));
		sb.Append("$51 ".AsSpan());
		sb.AppendLine(BamLage.ToStr(tep.NennstabrichtungGR).AsSpan());
		sb.Append("$52 ".AsSpan());
		StringBuilderExts.AppendLine(ref sb, tep.LageSeitenBezDE);
		sb.Append("$53 ".AsSpan());
		sb.AppendLine((tep.PlusRichtung ? "+" : "-").AsSpan());
		sb.Append("$54 ".AsSpan());
		StringBuilderExts.AppendLine_(ref sb, Zahlen_.ToSpanEN(placement.Ort.Y, zahlpuffer));
		sb.Append("$55 ".AsSpan());
		StringBuilderExts.AppendLine_(ref sb, Zahlen_.ToSpanEN(placement.Ort.X, zahlpuffer));
		sb.Append("$56 ".AsSpan());
		StringBuilderExts.AppendLine_(ref sb, Zahlen_.ToSpanEN(koteGrundBewInMM, zahlpuffer));
		sb.Append("$57 ".AsSpan());
		StringBuilderExts.AppendLine_(ref sb, Zahlen_.ToSpanEN(bt.Dicke, zahlpuffer));
		sb.Append("$58 ".AsSpan());
		StringBuilderExts.AppendLine_(ref sb, Zahlen_.ToSpanEN(bt.HkoteOK, zahlpuffer));
		sb.Append("$59 ".AsSpan());
		StringBuilderExts.AppendLine_(ref sb, Zahlen_.ToSpan_Invariant(Enum_.Integralwert(tep.MelmerenType), zahlpuffer));
		sb.Append("$60 ".AsSpan());
		// LfdNrsFormatBamRedKomp returns the "$60" text and also hands back the comma-separated
		// number and position lists that the "$61" and "$62" lines need, so this call must come
		// before those two lines.
		sb.AppendLine(Teppichdaten.LfdNrsFormatBamRedKomp(redKomponente, out var lfdNrsCSV, out var ortsxCSV).AsSpan());
		sb.Append("$61 ".AsSpan());
		sb.AppendLine(lfdNrsCSV.AsSpan());
		sb.Append("$62 ".AsSpan());
		sb.AppendLine(ortsxCSV.AsSpan());
		BandzeilenSchreiben(ref sb, tep, prj.Rollenstuetzkorb.Stabdmsr.Dmsr, bands, zahlpuffer);
		// One stack buffer is reused for the three coordinate lines "$81" to "$83" (origin,
		// distribution direction, bar direction); each line is appended before the buffer is
		// overwritten.
		Span<char> chstr = stackalloc char[115];
		StringBuilderExts.AppendLine_(ref sb, Koord_Systeme.KoordinatensatzEN(placement.Ort, chstr, ' ', "$81 "));
		StringBuilderExts.AppendLine_(ref sb, Koord_Systeme.KoordinatensatzEN(placement.StabverteilungsrichtungEV, chstr, ' ', "$82 "));
		StringBuilderExts.AppendLine_(ref sb, Koord_Systeme.KoordinatensatzEN(placement.StabrichtungEV, chstr, ' ', "$83 "));
	}


	/// <summary>
	/// GestellMasse und Gesamtabmessungsrahmen
	/// </summary>
	internal static void WriteBandSummary(ref ValueStringBuilder sb, ATeppichdaten tep, double gesMasse, IProjekt prj, int bandanzahl, in Abmessungen<double> tepAbm)
	{
		// The buffer is split into two non-overlapping halves: numbers are formatted into the
		// first half and padded into the second. If both used the same span, Append's Fill(' ')
		// would erase the digits before they were copied.
		Span<char> zahlpuffer = stackalloc char[2 * MaxStabparameterBereichlaenge];
		Span<char> zahlbereich = zahlpuffer[..MaxStabparameterBereichlaenge];
		Span<char> chsv_hindex = zahlpuffer[MaxStabparameterBereichlaenge..];

		// Length, width and mass are rounded to whole numbers together in one vector, so the
		// header carries no decimals for them.
		var matrix = Vector256.Round(Vector256.Create(tepAbm.Laenge, tepAbm.Breite, gesMasse, 0));

		// Builds the space-separated header line: project name (10 characters), full name (20),
		// carpet name (16), then length, width and mass, each right-aligned in 10 characters, then
		// steel grade, date, band offset and band count.
		sb.Append(' ');
		Append(ref sb, prj.Bez.AsSpan(), zahlbereich);
		sb.Append(' ');
		Append(ref sb, prj.Vollname.AsSpan(), zahlpuffer);
		sb.Append(' ');
		Append(ref sb, tep.Bez.AsSpan(), zahlpuffer[..Kopfzeile.Teppichbezeichnungslaenge]);
		sb.Append(' ');
		Append(ref sb, Zahlen_.ToSpanEN<double>(matrix[0], zahlbereich), chsv_hindex, true);
		sb.Append(' ');

		Append(ref sb, Zahlen_.ToSpanEN<double>(matrix[1], zahlbereich), chsv_hindex, true);
		sb.Append(' ');

		Append(ref sb, Zahlen_.ToSpanEN<double>(matrix[2], zahlbereich), chsv_hindex, true);
		sb.Append(' ');

		Append(ref sb, prj.Stahlbez.AsSpan(), zahlbereich);
		sb.Append(' ');

		// The date is appended at its own length, without padding.
		sb.Append(DatumZeit.HeuteTagDEspan(HexadezNumSys.N10, zahlpuffer));
		sb.Append(' ');

		Append(ref sb, Zahlen_.ToSpanEN<float>(tep.MaschinendateiBandoffset(false, tepAbm.Breite), zahlbereich, Nkommastellen), chsv_hindex, true);
		sb.Append(' ');

		Append(ref sb, Zahlen_.ToSpan_Invariant(bandanzahl, zahlbereich), chsv_hindex, true);

		sb.AppendLine();
	}

}
