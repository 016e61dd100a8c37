/*
 * Writes a carpet with its bars to a TEC text file. Dateischreiben sizes a ValueStringBuilder,
 * lets DateiSchreibeBisKopfzeile append the header sections, adds one fixed-width line per bar
 * through StaebeSchreibenIn, and then writes the whole text at once with the class's Encoding. Any
 * exception along the way is turned into an Aufgabenbericht instead of being thrown. Append is the
 * shared helper that pads or truncates a value into a fixed-width column.
 */
using System.Runtime.Intrinsics;
using static Melmeren.BamGlo;

namespace Melmeren;

using static String_;
using static Zahlen_;

using static Vektor3D;


using GridBandofsI32 = ReadOnlySpan<int>;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using LinkDotNet.StringBuilder;

public sealed partial class MelmeRen
{
	public const string Dateiendung = ".tec";
	public const string Dateisuchmuster = "*" + Dateiendung;
	public const string Dateiauswahlfilter = "TEC (*" + Dateiendung + ")|*" + Dateiendung;

	[Anwendungskontext("Siehe auch Round 0")]
	const byte Nkommastellen = 0;
	const double DefaultungueltigeMasse = -1;
	const byte DollarzeilenpraefixZeichenlaenge = 4;
	const byte Stabzeilekomponententrennerlaenge = 1;
	const byte MaxStabparameterBereichlaenge = 10;
	const byte Stabparameteranzahl = 5;
	const byte Stabzeilezeichenlaenge = Stabparameteranzahl * (Stabzeilekomponententrennerlaenge + MaxStabparameterBereichlaenge);




	/// <summary>
	/// Um festzustellen ob der Zeileninhalt eine Dollarzeile ist.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	static bool IsDollarzeile(ReadOnlySpan<char> zeileninhalt) => zeileninhalt[0] == '$';
	/// <summary>
	/// True for empty lines and for lines starting with ';'. Callers should check this before
	/// IsDollarzeile, which reads index 0 and would throw on an empty line.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool ZeileIsIgnorierbar(ReadOnlySpan<char> zeileninhalt) => zeileninhalt.Length is 0 || zeileninhalt[0] is ';';







	public static Aufgabenbericht Dateischreiben(Teppichdaten teppichdaten, Maschinendateiformat bandformatInTeppichdaten, BauteilDaten bt, List<Stab3D> staebe, string dateipfad, IProjekt? prj = default)
	{
		try
		{
			// The band wrapper is built over the carpet's band list, and the flag records whether
			// the bands are already stored in TEC format.
			BaenderwrapperTEC baender = new(CollectionExts.AsSpan(teppichdaten.Baender), bandformatInTeppichdaten == Maschinendateiformat.TEC);

			// Jetzt die TEC-Datei exportieren
			ValueStringBuilder sb = new(new char[CircaGesamtZeichenlaenge(staebe.Count)]);
			// Without an explicit project, one is derived from the component data for this carpet.
			prj ??= bt.ProjektDaten(teppichdaten);
			DateiSchreibeBisKopfzeile(ref sb, teppichdaten, prj, bt, teppichdaten.Placement, teppichdaten.HkoteGrundbew, teppichdaten.Gesamtmasse, baender, teppichdaten.Breite, teppichdaten.Laenge, teppichdaten.BamRedKomponente);

			StaebeSchreibenIn(ref sb, CollectionsMarshal.AsSpan(staebe));

			// The text reaches disk only after the header and all bar lines are in the builder, so
			// a failure while building leaves the file untouched.
			DateiSchreibeFertigen(ref sb, new(ErweiterungenBCL.ToZeichenfolge(dateipfad), false));
			sb.Dispose();

			if (bandformatInTeppichdaten is not Maschinendateiformat.TEC)
				new BaenderwrapperTEC(CollectionExts.AsSpan(teppichdaten.Baender), false);
			return Aufgabenbericht.Vollerfolgsbericht;
		}
		catch (Exception ag)
		{
			return Aufgabenbericht.Ausnahmebericht(ag, nameof(Dateischreiben), dateipfad);
		}
	}




	static ValueStringBuilder DateiSchreibeBisKopfzeile(ref ValueStringBuilder sb, ATeppichdaten tep, IProjekt prj, BauteilDaten bt, in Bewehrungsplatzierung placement, double koteGrundBewInMM, double gesMasse, in BaenderwrapperTEC bands, double tepBreite, double tepLaenge, List<REDkomponentteppichdaten>? redKomponente = default)
	{
		// 36 characters hold a GUID in its hyphenated form; the number buffer has the same size.
		Span<char> zahlpuffer = stackalloc char[36];
		Span<char> guidpuffer = stackalloc char[36];
		WriteFileHeader(ref sb, zahlpuffer, ErweiterungenBCL.ToSpan(Guid.NewGuid(), guidpuffer, ReadOnlySpan<char>.Empty, null));
		WriteAddressBlock(ref sb, prj);
		WriteTeppichDetails(ref sb, tep, prj, bt, placement, koteGrundBewInMM, bands, redKomponente, zahlpuffer);
		// The band count in the summary line is the wrapper's length.
		WriteBandSummary(ref sb, tep, gesMasse, prj, bands.Length, new(tepBreite, tepLaenge));
		return sb;
	}


	/// <summary>
	/// Always appends exactly zielspaltebereich.Length characters: the target is filled with
	/// spaces, content that is too long keeps only its first characters, and with leftPadding
	/// shorter content is right-aligned. Example: "123" into 10 characters gives seven spaces
	/// followed by "123".
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	static void Append(ref ValueStringBuilder sb, scoped ReadOnlySpan<char> inhalt, scoped Span<char> zielspaltebereich, bool leftPadding = default)
	{
		zielspaltebereich.Fill(' ');
		ReadOnlySpan<char> inhaltN = inhalt.Length > zielspaltebereich.Length ? inhalt[..zielspaltebereich.Length] : inhalt;
		Span<char> zielspaltebereichN = leftPadding && zielspaltebereich.Length > inhaltN.Length
			? zielspaltebereich[(zielspaltebereich.Length - inhaltN.Length)..]
			: zielspaltebereich;
		inhaltN.CopyTo(zielspaltebereichN);
		sb.Append(zielspaltebereich);
	}


	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	static void StaebeSchreibenIn<T>(ref ValueStringBuilder sb, Span<T> staebe) where T : IStab
	{
		Span<char> zahlpuffer = stackalloc char[2 * MaxStabparameterBereichlaenge]; // Wg. \textsc{SoA} extra Span.
		Span<char> zahlbereich = zahlpuffer[..MaxStabparameterBereichlaenge];
		Span<char> zielspaltebereich = zahlpuffer[MaxStabparameterBereichlaenge..];

		for (int i = 0; i < staebe.Length; i += 1)
		{
			T stab = staebe[i];
			// Each bar gives its TEC length and width, which are rounded to whole numbers together
			// with the length buffer and the diameter.
			var (l, b) = stab.TEC_Masze();

			var matrix = Vector256.Round(Vector256.Create(l, b, stab.Laengenpuffer, stab.Dmsr));
			var (lReal, bReal, alpha, d) = SIMD.Tuple(matrix);

			// Five columns, each a space followed by a right-aligned 10-character field, make each
			// line Stabzeilezeichenlaenge characters long before the line break.
			sb.Append(' ');
			Append(ref sb, Zahlen_.ToSpanEN(lReal, zahlbereich), zielspaltebereich, leftPadding: true);
			sb.Append(' ');
			Append(ref sb, Zahlen_.ToSpanEN(bReal, zahlbereich), zielspaltebereich, leftPadding: true);
			sb.Append(' ');
			Append(ref sb, Zahlen_.ToSpanEN(alpha, zahlbereich), zielspaltebereich, leftPadding: true);
			sb.Append(' ');
			Append(ref sb, Zahlen_.ToSpanEN(d, zahlbereich, 3), zielspaltebereich, leftPadding: true);
			sb.Append(' ');
			Append(ref sb, Zahlen_.ToSpan_Invariant(stab.PositionNr, zahlbereich), zielspaltebereich, leftPadding: true);
			sb.AppendLine();
		}
	}



	static void DateiSchreibeFertigen(ref ValueStringBuilder stringbuilder, Dateipfad datei)
	{
		// An existing file is deleted first unless the path was marked as prepared for new
		// writing, so AppendAllText starts an empty file instead of adding to old content.
		if (!datei.IsFuerNeuesSchreibenVorbereitet && File.Exists(datei.Pfad))
			File.Delete(datei.Pfad);
		File.AppendAllText(datei.Pfad, stringbuilder.AsSpan(), Encoding);
	}




	/// <summary>
	/// Sizes only the initial buffer: a constant plus one bar line and line break per bar.
	/// With 100 bars and a two-char break: 1726 + 100 × (55 + 2) = 7426 chars.
	/// </summary>
	static int CircaGesamtZeichenlaenge(int stabanzahl) =>
		1726
+
		 stabanzahl *
		(Stabzeilezeichenlaenge + Environment.NewLine.Length);








	/// <summary>
	/// Character-count estimates for the band lines: a "$NN " prefix plus a separated list with one
	/// entry per band, plus a line break when requested.
	/// </summary>
	static class Bandlagekomponentendaten
	{
		static internal int BandstatusChSVZeichenlaenge(int bandanzahl, bool zeilenumbruch = default) => DollarzeilenpraefixZeichenlaenge + String_.Laenge_ZeichengetrennteWerte(new Mengenkomponente<int, int>(1, new Anzahl<int>(bandanzahl)), 1) + Logikstatus_.ToBinaryNum(zeilenumbruch) * Environment.NewLine.Length;
		static internal int RollenstuetzkorbStablaengeChSVZeichenlaenge(int bandanzahl, bool zeilenumbruch = default) => DollarzeilenpraefixZeichenlaenge + String_.Laenge_ZeichengetrennteWerte(new Mengenkomponente<int, int>(Zahlen_.ZiffernanzahlIn<short>(BamRollenstuetzteil.Stablaengenbereich.Max), new Anzahl<int>(bandanzahl)), 1) + Logikstatus_.ToBinaryNum(zeilenumbruch) * Environment.NewLine.Length;
		/// <summary>
		/// Allows seven characters plus a line break for each band's diameter line.
		/// </summary>
		static internal int RollenstuetzkorbdmsrzeilenZeichenlaenge(int bandanzahl) => bandanzahl * (7 + Environment.NewLine.Length);
		static internal int MaxZeichenlaenge(int bandanzahl) => BandstatusChSVZeichenlaenge(bandanzahl, true) + RollenstuetzkorbStablaengeChSVZeichenlaenge(bandanzahl, true) + RollenstuetzkorbdmsrzeilenZeichenlaenge(bandanzahl);
	}
}
