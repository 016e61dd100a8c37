/*
 * Stores a drawing scale as a layout value and a real value, each a mixed number with a unit
 * character, plus a byte factor from real to layout units. Factories build metric scales of one to
 * n with default units, and imperial scales of an inch fraction to one foot with factor 12.
 * NormalisierterNenner reduces any scale back to one whole denominator.
 */
namespace Melmeren;
using static Melmeren.EinheitSymbols;
using static System.Math;

public readonly partial struct Maszstab
{
	public readonly (GemischteZahl zahlwert, char einheit) Layout;
	public readonly (GemischteZahl zahlwert, char einheit) Real;
	public readonly byte UmrechnfaktorRealZuLayout;

	public Maszstab((GemischteZahl zahlwert, char einheit) layout, (GemischteZahl zahlwert, char einheit) real, byte umrechnungsfaktorRealZuLayout = 1)
	{
		this.Layout = layout;
		this.Real = real;
		this.UmrechnfaktorRealZuLayout = umrechnungsfaktorRealZuLayout;
	}

	public const string ImperialNennerSuffix = "-0\"";

	/// <summary>
	/// Converts an inch-per-foot fraction into the matching metric denominator, truncated by the
	/// cast; 1/4 inch gives 4 * 12 / 1 = 48.
	/// </summary>
	public static ushort NormalisierterImperialnenner(Bruchzahl imperialMaszstab) => (ushort)(imperialMaszstab.Nenner * 12d / imperialMaszstab.Zaehler);
	public static Maszstab AusNormalisiertemMetrischNenner(int metrischemNenner) => new((new GemischteZahl(1), default), (new GemischteZahl(metrischemNenner), default));
	public static Maszstab AusNormalisiertemImperialNenner(int imperialichemNennerImZoll)
	{
		// Looks up the entry in Planlayout.MaszstabDaten whose normalised denominator is nearest
		// to the requested one; an empty or null table gives -1.
		int indexMaszsgrenze = Planlayout.MaszstabDaten.IsNullOrEmpty() ? -1 :
			Planlayout.MaszstabDaten.AsSpan().FindIndex((e) => e.Item1.Nenner * 12d / e.Item1.Zaehler, imperialichemNennerImZoll, FindMode.Nearest);
		// With no match, the fraction is derived from the number instead of taken from the table.
		if(indexMaszsgrenze <= -1)
			return ImperialAusMetrischemNenner(imperialichemNennerImZoll);


		return AusImperialMaszstabzaehler(Planlayout.MaszstabDaten[indexMaszsgrenze].Item1);
	}
	public static Maszstab AusImperialMaszstabzaehler(Bruchzahl layoutmasz) => new((new(layoutmasz), Zoll), (new GemischteZahl(new Bruchzahl(1)), Fuss), 12);
	public static Maszstab ImperialAusMetrischemNenner(int metrischemNenner)
	{
		// Starts from 1 over n / 12 with integer division; if that denominator is not a power of
		// two, 3 over a power of two may be chosen instead.
		byte zollProFuss = 12;
		(int zaehler, int nenner) bruch = (1, metrischemNenner / zollProFuss);

		if(!Zahlen_.IsZweierpotenz(bruch.nenner))
		{
			int z = (int)Zahlen_.ZweierpotenzAmOrNach(bruch.nenner);
			int exponent = (int)Zahlen_.ExponentImPotenzwert(2d, z);
			while(z / 3 < bruch.nenner)
			{
				z = (int)Pow(2, ++exponent);
			}
			// Keeps 3/z only when it lies closer to the metric denominator; for 250, 1/20 gives
			// 240, off by 10, while the loop ends at z = 64, giving 256, off by 6, so 3/64 wins.
			if(Abs(metrischemNenner - z * zollProFuss / 3) <
				Abs(metrischemNenner - bruch.nenner * zollProFuss / bruch.zaehler))
				bruch = (3, z);

		}
		return new((new GemischteZahl(new Bruchzahl(bruch)), Zoll), (new GemischteZahl(new Bruchzahl(1)), Fuss), zollProFuss);
	}


	public override string ToString() => this.ToString(string.Empty);
	/// <summary>
	/// Multiplies the factor by the real value, divides by the layout value and keeps the whole
	/// part; 12 * 1 / (1/4) gives 48.
	/// </summary>
	public int NormalisierterNenner() => (UmrechnfaktorRealZuLayout * Real.zahlwert / Layout.zahlwert.UmgewandeltImBruch()).BruchZuEchtemBruch().Ganzteil;

	public static Maszstab[] Maszstaebe(byte[] maszstabNenner)
	{
		var maszstaebe = new Maszstab[maszstabNenner.Length];
		for(int i = 0; i < maszstaebe.Length; i++)
		{
			maszstaebe[i] = new((new GemischteZahl(1), default), (new GemischteZahl(maszstabNenner[i]), default));
		}
		return maszstaebe;
	}
	public static Maszstab[] Maszstaebe((Bruchzahl[] achsialesMasz, char einheit) layoutmasze, (int zahlwert, char einheit, byte umrechnungsfaktorL2R) allgRealmasz)
	{
		(GemischteZahl zahlwert, char einheit) Real = (new GemischteZahl(allgRealmasz.zahlwert), allgRealmasz.einheit);
		var maszstaebe = new Maszstab[layoutmasze.achsialesMasz.Length];
		for(int i = 0; i < maszstaebe.Length; i++)
		{
			maszstaebe[i] = new((new(layoutmasze.achsialesMasz[i]), layoutmasze.einheit), Real, allgRealmasz.umrechnungsfaktorL2R);
		}
		return maszstaebe;
	}
}
