/*
 * Describes a machine of a given length and derives where its bands lie. The first band sits at
 * Bandlage0, and each further band lies BamTeppich.Bandabstand further on, so band positions and
 * counts all come from these two values and the machine length. Teppichproduktionslage turns a
 * Teppich's first band offset into its placement on the machine, NxtMaschinenbandlageAmOrNach
 * finds the next band at or after a position, and Bandanzahl counts the bands that fit up to the
 * machine length. ZulBandanzahl reads the global settings in BamGlo.Einstell, which must be set
 * before it is called.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using static System.Environment;

namespace Melmeren;

[StructLayout(LayoutKind.Auto)]
public readonly partial struct BamMaschinendaten
{
	/// <summary>in mm. Mit dieser Laenge sind die Stahllaengen begrenzt</summary>
	public readonly short Laenge;
	/// <summary>automatisch aus Laenge berechnet</summary>
	public readonly byte MaxBandanzahl;
	public const byte MinBandoffsetVomStabende = 30;
	/// <summary>Maximale vollstaendige Dateiendung: ".pxml".</summary>
	public const string Dateisuchmuster = "*.tec|*.pxml";
	public const string Dateiauswahlfilter = "TEC (*.tec)|*.tec|PXML (*.pxml)|*.pxml";
	public const byte MinStababstand = 50;
	public const short MaxStababstand = 750;
	/// <summary>mm. Aus Erfahrungswert entsprechend der ersten 2 Maschinenbänder bestimmt.</summary>
	public const short Bandlage0 = 525;
	public static IdealGrenzwerte<byte> BandoffsetVomStabende => new(MinBandoffsetVomStabende, 50, 80);
	/// <summary>Zulässiger Abstand eines Stabendes für Rechteckmaschinen. Übersteigt der Abstand diesen Wert, soll Fehlermeldung angezeigt werden. o.o.ä</summary>
	internal const double ZulStabHerausragen = 0.1;
	internal const short AllerMaxLaenge = 18300;

	public BamMaschinendaten() : this(Laengen[0].Laenge) { }

	public BamMaschinendaten(short laengeMM)
	{
		// Lengths below the shortest entry of Laengen are raised to it, e.g. 12000 becomes 15000;
		// longer lengths are kept as given.
		Laenge = laengeMM < Laengen[0].Laenge ? Laengen[0].Laenge : laengeMM;
		// The band count is computed once here, using Bandlage0 as the band offset, and never
		// changes afterwards because the struct is readonly.
		MaxBandanzahl = (byte)Bandanzahl(Bandlage0, Laenge);
	}

	public short MaxStablaenge => Laenge;

	public byte NennlaengeFt()
	{
		foreach ((byte ft, short mm) in Laengen)
		{
			// Only an exact match counts: 15000 gives 49, 18300 gives 60, and any other length
			// falls through to 0.
			if (mm == Laenge) return ft;
		}

		return 0;
	}

	/// <returns>wie zB 49, 60</returns>
	public short LaengeInZollUmgerechnet() => (short)(Laenge * Einheiten.FactorMmToIn);

	public static float DefaultBandoffsetVomStabende(bool imperial, byte dezimal = 2) =>
		imperial ? (BandoffsetVomStabende.Ideal * Einheiten.FLT_FactorMmToIn).Gerundet(dezimal) : BandoffsetVomStabende.Ideal;

	/// <summary>
	/// An offset entered in inches is converted to mm first, so the validation always works on mm.
	/// </summary>
	public static bool BandoffsetVomStabendeOK(float offset, bool asImperial)
		=> Validierung.BandoffsetVomStabendeOK(asImperial ? offset * Einheiten.FLT_FactorInToMm : offset);

	/// <param name="i">wie wenn i = 8, ist die Bandstelle die 9. Stelle von links</param>
	/// <returns>mm</returns>
	public int Bandstellenentfernung(ZahlensinnLinksNachRechts<Index> i, bool ursprungsptAmPxmlTepOrt)
		=> VonlinksgemesseneEntfernungNormalisiertFuer<int>(ursprungsptAmPxmlTepOrt, Bandlage0 + i.Zahl * BamTeppich.Bandabstand);

	/// <returns> desirable lage (mm)</returns>
	internal static float NxtMaschinenbandlageAmOrNach(float stabproduktionslage)
	{
		// Walks band by band from the first band, so any position at or below 525 returns 525, and
		// a larger one returns the first band position not less than it.
		short laenge = Bandlage0;
		while (stabproduktionslage > laenge)
			laenge += BamTeppich.Bandabstand;
		return laenge;
	}

	public static float Teppichproduktionslage(float bandoffset0)
	{
		float dist = BamTeppich.UeberstandAmBandoffset0<float>(bandoffset0);
		// An overhang up to Bandlage0 is taken off the first band position, e.g. 100 gives 525 -
		// 100 = 425; a larger overhang gives Bandabstand - dist + 525 instead.
		return dist <= Bandlage0 ? Bandlage0 - dist : BamTeppich.Bandabstand - dist + Bandlage0;
	}

	public static Grenzwerte<double> Stabproduktionslage(Grenzwerte<double> stab, float teppichsbandoffset0) => stab.VerschobenUm(Teppichproduktionslage(teppichsbandoffset0));

	/// <summary>
	/// Counts the first band plus the whole spacings that fit between it and the machine length;
	/// the int cast truncates, so a remainder smaller than one spacing adds no band.
	/// </summary>
	static int Bandanzahl(float bandoffset, short maschinenlaenge) => 1 + (int)((maschinenlaenge - NxtMaschinenbandlageAmOrNach(Teppichproduktionslage(bandoffset))) / BamTeppich.Bandabstand);

	/// <summary>
	/// Caps the count for the normalized offset at the MaxBandanzahl of the global machine.
	/// </summary>
	public static int ZulBandanzahl(float bandOffset) => Math.Min(Bandanzahl(BamTeppich.NormalisiertesErsteBandoffset(bandOffset), BamGlo.Einstell.BamMaschine.Laenge), BamGlo.Einstell.BamMaschine.MaxBandanzahl);

	/// <summary>
	/// Must stay before AllerMaxBandanzahl, because static initializers run in text order and that
	/// property reads this array.
	/// </summary>
	public static (byte Ft, short Laenge)[] Laengen { get; } = [(49, 15000), (60, AllerMaxLaenge)];

	/// <summary>
	/// The band count for the longest entry of Laengen, found by its mm value.
	/// </summary>
	public static byte AllerMaxBandanzahl { get; } = (byte)Bandanzahl(Bandlage0, Laengen.MaxValueBy(Delegaten.Item2Selektor, (short)0));
}
