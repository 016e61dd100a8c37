/*
 * Models a surface reinforcement layer as a bar diameter plus a bar spacing, and derives from
 * these the steel area per width, the bar count, text forms and validation reports. Validation
 * reads global project state through BamGlo (design standard, component thickness, permitted
 * diameters), logs the first failing check and returns it. BamLageGrundbewParams adds a layer
 * position, a height and a lap length. Its setters keep a layer's outermost flag opposite to that
 * of its cross-direction layer. Unit conversion scales every length by one factor and rounds each
 * to its configured precision, and the extension class adds null-aware checks and element-wise
 * array cloning.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using static Melmeren.LageDE;

namespace Melmeren;

/// <summary>
/// Für eine Fläche geplante unzerteilte Bewehrung.
/// </summary>
public partial class Flaechenbew : IStabdurchmesser
{
	/// <summary>
	/// Soll laut Benutzer die Bewehrung mit diesem Durchmesser ausgeführt werden?
	/// </summary>
	public Rundstahlmasz Stabgroesse;
	/// <summary>
	/// Zu welchem Abstand verlegt das Programm laut Benutzervorgabe die Stäbe?
	/// </summary>
	public Verlegeabstand Stababstand;

	/// <summary>
	/// Muster der bedienerfreundlichen Untereinanderschreibweise von aufeinanderfolgenden Durchmesser/Abständen.
	/// </summary>
	public const char VernuenftigesDmsr_AbstandTrennzeichen = '/';
	/// <summary>
	/// Separator characters that may appear between diameter and spacing in text. ToString(string,
	/// TernaryNumSys) picks one of the three by casting its enum argument to an index.
	/// </summary>
	public readonly static ReadOnlyArray<char> StababstandVorzeichen = new[] { '-', '/', '@' }.AsReadOnlyArray();

	public const int MindestPlattenflaeche = 5700;
	[Ermittlung("Bewehrungsmenge")]
	public const float MinBewehrungsmengeMm2PerM = 37.699112f;
	public const float MinBewehrungsmengeIn2PerFt = 0.017810605f;
	public const float MaxBewehrungsmengeMm2PerM = 19634.955f;
	public const float MaxBewehrungsmengeIn2PerFt = 9.276358f;

	public const byte VernuenftigeNkommastAnzFuerBewehrungsmenge = 2;
	/// <summary>
	/// Built once when the type is initialised, by passing the two Rundstahlmasz.Grenzabmasz items
	/// through Bewehrungsmenge, each with its own reference width. It therefore depends on
	/// Grenzabmasz being initialised first.
	/// </summary>
	public static WertInEinheitenpaar<float> Bewehrungsmengentoleranz { get; } = new((float)Bewehrungsmenge(Rundstahlmasz.Grenzabmasz.Item1, 29.52755905511811, LaengeneinheitStufe.mm), (float)Bewehrungsmenge(Rundstahlmasz.Grenzabmasz.Item2, 750d, LaengeneinheitStufe.km));

	internal Flaechenbew() { }
	public Flaechenbew(float dmsr, double achsabstand)
	{
		Stabgroesse = new(dmsr);
		Stababstand = achsabstand;
	}
	/// <param name="bew"></param>
	public Flaechenbew(Flaechenbew bew)
	{
		// Rebuilds the size from both diameter and Nennsymbol, so the copy keeps the nominal
		// symbol and does not share the source's Stabgroesse object.
		Stabgroesse = new(bew.Stabgroesse.Dmsr, bew.Stabgroesse.Nennsymbol);
		Stababstand = bew.Stababstand;
	}

	public float Dmsr
	{
		get => Stabgroesse.Dmsr;
		// Assigning a diameter replaces the whole Stabgroesse with one built from the number
		// alone, so any nominal symbol held before is not carried over.
		set => Stabgroesse = new Rundstahlmasz(value);
	}

	/// <summary>
	/// Ist für die bedienerfreundliche Darstellung der berechneten <see cref="Stababstand"/> als numerischer Wert im Text.
	/// </summary>
	public static byte StababstDezimalstellen => BamGlo.Einstell.StababstandGenakt.AnzNkommast;
	/// <summary>
	/// Read from the global settings on every access, so a settings change takes effect without
	/// rebuilding any layer.
	/// </summary>
	public static double StababstToleranz => BamGlo.Einstell.StababstandGenakt.AbsToleranz;

	/// <param name="stababstand">[mm] falls Imperial then [in]</param>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static T AbstandRunden<T>(T stababstand) where T : IFloatingPoint<T>
		=> Zahlen_.Gerundet(stababstand, StababstDezimalstellen);

	/// <summary>
	/// A layer counts as imperial only when both the diameter is an inch size and the spacing
	/// passes the inch test below.
	/// </summary>
	public bool IsImperial_Inch() => Rundstahlmasz.BarDiameterIsInInch(Stabgroesse.Dmsr) && StabAbstandIsImperial_Inch();
	public double Querschnittsflaeche() => Kreisbogen.Kreisflaeche(Dmsr);
	/// <summary>
	/// The spacing unit is inferred from its magnitude. A spacing of 12 is taken as inches and one
	/// of 150 is not, because anything above 18 is assumed to be millimetres.
	/// </summary>
	public bool StabAbstandIsImperial_Inch() => Stababstand <= 18d;

	public virtual void EinheitenUmrechnen(MehrpraezisionsZahl<double, float> faktor)
	{
		// The diameter is snapped to a valid bar size after scaling, while the spacing is only
		// rounded to the configured decimal places.
		Stabgroesse = new(Rundstahlmasz.Runden<float>(Dmsr * faktor));
		Stababstand = Zahlen_.Gerundet(Stababstand * faktor, StababstDezimalstellen);
	}

	internal FlaechenbewDaten Daten() => new(Dmsr, Stababstand);
	internal double LichterStababstand() => Daten().LichterStababstand(false);

	/// <summary>
	/// Bars per reference width: one foot for inch diameters, otherwise one metre, each divided by
	/// the spacing. If the metre factor is 1000 and the spacing 200, the result is 5.
	/// </summary>
	public double Stabanzahl() => StabanzahlPro(Rundstahlmasz.BarDiameterIsInInch(Dmsr) ? LaengeneinheitStufe.ft.FaktorToBasis() : LaengeneinheitStufe.m.FaktorToBasis(), Stababstand);
	public static double StabanzahlPro(double verteilungsbreite, double stababstand) => verteilungsbreite / stababstand;
	public static double StabanzahlPro(LaengeneinheitStufe verteilungsbreite, double stababstand) => StabanzahlPro(verteilungsbreite.FaktorToBasis(), stababstand);

	public double Bewehrungsmenge(out string einheit) => Bewehrungsmenge(Dmsr, Stababstand, out einheit);

	/// <summary>
	/// Picks the reference width and unit label from the diameter alone: inch sizes give in²/ft and
	/// all others give mm²/m.
	/// </summary>
	public static double Bewehrungsmenge(float dmsr, double stababstand, out string einheit)
	{
		LaengeneinheitStufe bezugslaufendePlattenbreite;
		if (Rundstahlmasz.BarDiameterIsInInch(dmsr))
		{
			einheit = "in²/ft";
			bezugslaufendePlattenbreite = LaengeneinheitStufe.ft;
		}
		else
		{
			einheit = "mm²/m";
			bezugslaufendePlattenbreite = LaengeneinheitStufe.m;
		}
		return Bewehrungsmenge(dmsr, stababstand, bezugslaufendePlattenbreite);
	}
	public static double Bewehrungsmenge(float dmsr, double stababstand, LaengeneinheitStufe bezugslaufendePlattenbreite)
		=> Bewehrungsmenge(dmsr, stababstand) * bezugslaufendePlattenbreite.FaktorToBasis();
	/// <summary>
	/// Bar cross-section divided by spacing gives area per unit width, which the caller scales to
	/// the reference width. If Kreisflaeche returns π·d²/4, then d = 10 and spacing 200 give
	/// 0.3927, and times a metre factor of 1000 this is about 392.7 mm²/m. A zero spacing returns 0
	/// instead of dividing by zero.
	/// </summary>
	private static double Bewehrungsmenge(float dmsr, double stababstand)
		=> (stababstand == 0d) ? 0d : Kreisbogen.Kreisflaeche(dmsr) / stababstand;
	/// <summary>
	/// Finds in a sorted list of cross-bar positions the last position at or before the outline's
	/// lower bound. The bound is the bounding box's Ymin when the bar direction is 0, otherwise
	/// Xmin. erfolg reports whether such a position was found; the return value is 0 otherwise.
	/// </summary>
	internal static int QuerGrundbewVorUmriss(double stabrichtung, int[] quersGrundBewSortiert, scoped in Rechteck bBoxdesUmriss, out bool erfolg)
	{
		// Skips leading equal entries so the sort direction can be read from the first pair that
		// differs. The array must hold at least two distinct values, or this scan runs past its
		// end.
		int i = 1;
		erfolg = false;
		while (quersGrundBewSortiert[i - 1] == quersGrundBewSortiert[i]) i++;
		var aufIst = quersGrundBewSortiert[i - 1] < quersGrundBewSortiert[i];
		double minGrenze = stabrichtung == 0d ? bBoxdesUmriss.Ymin : bBoxdesUmriss.Xmin;
		if (aufIst)
		{
			// Ascending case: for [10,20,30] and a bound of 25, the loop stops at 30 and returns
			// 20. A bound of 20 returns 20 through the equality check, and a bound above 30 ends
			// the loop without success.
			for (i = 0; i < quersGrundBewSortiert.Length; i++)
			{
				var maszQ = quersGrundBewSortiert[i];
				// If the very first entry already exceeds the lower bound, no entry lies before
				// the outline.
				if (maszQ > minGrenze)
				{
					if (i == 0) break;
					erfolg = true;
					return quersGrundBewSortiert[i - 1];
				}
				if (maszQ == minGrenze)
				{
					erfolg = true;
					return maszQ;
				}
			}
		}
		else
		{
			// Descending case: only the first entry after the equal run is tested. For
			// [30,30,20,10] that is 20, which is returned if it does not exceed the bound.
			var maszQ = quersGrundBewSortiert[i];
			if (maszQ <= minGrenze)
			{
				erfolg = true;
				return maszQ;
			}
		}
		return 0;
	}

	/// <summary>
	/// One bar per cross position. All bars share this layer's diameter, longitudinal start, length
	/// and orientation, and the output order follows querMasse.
	/// </summary>
	internal OrthoStab[] Staebe(List<double> querMasse, double laengsMin, double laenge, bool isVert)
	{
		var stabzahl = querMasse.Count;
		OrthoStab[] staebe = new OrthoStab[stabzahl];

		for (int i2 = 0; i2 < stabzahl; i2++) staebe[i2] = new(Dmsr, querMasse[i2], laengsMin, isVert, laenge);
		return staebe;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal double VerlegeortAmOrVor(double masz, double ursprungsort) => Stababstand.VerlegeortAmOrVor(masz, ursprungsort);
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal double VerlegeortAmOrNach(double masz, double ursprungsort) => Stababstand.VerlegeortAmOrNach(masz, ursprungsort);

	/// <returns>[mm]</returns>
	public static double MaxStababstand()
		=> BamGlo.Projekt.Baunorm.MaxLichterStababstand(BamGlo.Bauteil.Bauteildicke);

	/// <summary>
	/// For a specific side, the title is the side text followed by the layer text with a translated
	/// prefix. For Keine or Alle it is just the plain layer text.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private string FehlerTitel(LageDE lage = Keine)
		=> !BamLage.IsKeineOrAlle(lage) ? BamLage.Seite_klammerRichtungENklammerTxt((int)lage, false) + ToStringEN(", " + BamSprache.Uebersetzung(849) + ": ", VernuenftigesDmsr_AbstandTrennzeichen) : ToString();

	/// <summary>
	/// IsUngueltig delegates the spacing check to Verlegeabstand, whereas UngueltigOrNaN treats a
	/// zero spacing explicitly as invalid alongside NaN.
	/// </summary>
	public virtual bool IsUngueltig() => IStabdurchmesser.IsUngueltigOrNaN(Dmsr) || Stababstand.IsUngueltigOrNaN();
	public bool UngueltigOrNaN() => IStabdurchmesser.IsUngueltigOrNaN(Dmsr) || Stababstand == 0f || double.IsNaN(Stababstand);

	/// <param name="lage">Informationen zu Probleminformation im Fenstertext</param>
	public Aufgabenbericht ValidateAbstand(LageDE lage = Keine)
	{
		// A null or all-default layer yields an empty report, which is a different object from the
		// success report returned at the end.
		if (this.IsNullOrDefault()) return new();
		var bewDaten = Bewehrungsdaten();
		// Checks run in a fixed order and only the first failure is reported: maximum spacing
		// against thickness, then minimum clear spacing, then the metric 50 floor, then the
		// vibration gap. Each failure is logged before it is returned.
		if (!BamGlo.Projekt.Baunorm.MaxStababstandOk(BamGlo.Bauteil.Bauteildicke, bewDaten))
		{
			var aersterBericht = new Aufgabenbericht(1, Aufgabenbericht.ErrorInfo(229, MaxStababstand(), Einheiten.LaengeneinheitStufePaar(1)), FehlerTitel(lage));
			BamGlo.Einsatzmgr.SchreibeLog("D", nameof (BamGrundbewehrungen), nameof (ValidateAbstand), aersterBericht.Text);
			return aersterBericht;
		}
		// The minimum clear spacing that is required comes back through lichterStababMin and is
		// appended on a new line. In imperial projects it is shown with both units of the pair,
		// and otherwise with the first unit twice.
		if (!BamGlo.Projekt.Baunorm.MinLichterStababstandOk(bewDaten, true, BamGlo.Bauteil.UebergreifungsstoesseVersetzen.ToBool(), out var lichterStababMin))
		{
			var einheiten = Einheiten.LaengeneinheitStufePaar(1);
			var drumrumEinheiten = $"{Environment.NewLine}{Aufgabenbericht.ErrorInfo(585, (lichterStababMin, new Laengeneinheitenpaar(einheiten.Item1, BamGlo.Imperialeinheiten ? einheiten.Item2 : einheiten.Item1)))}";
			var aersterBericht = new Aufgabenbericht(1, Aufgabenbericht.ErrorInfo(1736, BamGlo.Projekt.Baunorm.MinLichterStababstand(Dmsr, true), einheiten) + drumrumEinheiten, FehlerTitel(lage));
			BamGlo.Einsatzmgr.SchreibeLog("D", nameof (BamGrundbewehrungen), nameof (ValidateAbstand), aersterBericht.Text);
			return aersterBericht;
		}
		// The fixed 50 lower bound applies to metric layers and is compared directly with
		// Stababstand.
		if (!IsImperial_Inch() && Stababstand < 50d)
		{
			var aersterBericht = new Aufgabenbericht(1, Aufgabenbericht.ErrorInfo(245, 50d, Einheiten.LaengeneinheitStufePaar(1)), FehlerTitel(lage));
			BamGlo.Einsatzmgr.SchreibeLog("D", nameof (BamGrundbewehrungen), nameof (ValidateAbstand), aersterBericht.Text);
			return aersterBericht;
		}
		else if (BamGlo.Bauteil.Typ != MelmerenArten.Wall && BamLage.IsOben(lage) && (BamGlo.Bauteil.Grundbew.RuettelgasseOben > Stababstand - Dmsr && Dmsr > 0f))
		{
			// Applies only to top layers of non-wall components: a warning (severity 3) when the
			// top vibration gap exceeds the clear opening, spacing minus diameter. Spacing 150 and
			// diameter 12 leave 138, so a gap of 140 warns. The gap is stored in millimetres and
			// is converted only for imperial display.
			var aersterBericht = new Aufgabenbericht(3, $"{BamSprache.Uebersetzung(659)} = {(BamGlo.Imperialeinheiten ? $"{BamGlo.Bauteil.Grundbew.RuettelgasseOben * Einheiten.FactorMmToIn} in. " : $"{BamGlo.Bauteil.Grundbew.RuettelgasseOben} mm. ")}{BamSprache.Uebersetzung(889)}", FehlerTitel(lage), true);
			BamGlo.Einsatzmgr.SchreibeLog("D", nameof (BamGrundbewehrungen), nameof (ValidateAbstand), aersterBericht.Text);
			return aersterBericht;
		}
		return Aufgabenbericht.Vollerfolgsbericht;
	}

	public Aufgabenbericht ValidateStabdmsr(LageDE lage = Keine, bool bzglMelmerenDmsrgrenze = true)
	{
		if (this.IsNullOrDefault()) return new();
		// Chooses the allowed diameter range: the tolerant ISO range when bzglMelmerenDmsrgrenze
		// is set, otherwise Rundstahlmasz.DmsrGrenze.
		var dmsr_ValidGemSpez = bzglMelmerenDmsrgrenze ? BamTeppich.Dmsrbereich.ISO_Tolerant : Rundstahlmasz.DmsrGrenze.OfType<float>();
		if (!dmsr_ValidGemSpez.Miteinschliesst(Dmsr))
		{
			var aersterBericht = new Aufgabenbericht(1, Aufgabenbericht.ErrorInfo(437, dmsr_ValidGemSpez.Min, dmsr_ValidGemSpez.Max, Einheiten.LaengeneinheitStufePaar(1)), FehlerTitel(lage));
			BamGlo.Einsatzmgr.SchreibeLog("D", nameof (BamGrundbewehrungen), nameof (ValidateStabdmsr), aersterBericht.Text);
			return aersterBericht;
		}
		// A diameter inside the range must also be one of the project's listed diameters. A
		// diameter missing from that list is reported with severity 2 rather than 1.
		if (!BamGlo.Projekt.Stabdmsrn.Contains(Dmsr))
		{
			var aersterBericht = new Aufgabenbericht(2, BamSprache.Uebersetzung(230), FehlerTitel(lage));
			BamGlo.Einsatzmgr.SchreibeLog("D", nameof (BamGrundbewehrungen), nameof (ValidateStabdmsr), aersterBericht.Text);
			return aersterBericht;
		}
		return new();
	}

	public string ToString(string praefix, TernaryNumSys iDmsr_abstandTrennzeichen = TernaryNumSys.N1)
		=> $"{praefix}{Dmsr}{StababstandVorzeichen[(int)iDmsr_abstandTrennzeichen]}{Stababstand}";
	public override string ToString() => ToStringEN("", VernuenftigesDmsr_AbstandTrennzeichen);

	public Span<char> ToSpanEN(scoped ReadOnlySpan<char> stabgroesse, [Optional, DefaultParameterValue(VernuenftigesDmsr_AbstandTrennzeichen)] char stababstandsvorsilbe, Span<char> _55puffer)
	{
		// The caller's buffer must hold the diameter text, one separator and the formatted
		// spacing. The spacing is first formatted into a 36-character stack buffer at the
		// configured number of decimal places.
		var allIndex = stabgroesse.CopyTo(_55puffer, 0).Danach;
		_55puffer[allIndex++] = stababstandsvorsilbe;
		Span<char> puffer = stackalloc char[36];
		allIndex += Stababstand.Wert.ToSpanEN(puffer, StababstDezimalstellen).CopyTo(_55puffer, allIndex).Count;
		// Returns only the written prefix of the caller's buffer, so the result is valid only as
		// long as that buffer is.
		return _55puffer[..allIndex.Wert];
	}

	/// <returns>Daten des Bewehrungsfeldes</returns>
	public FlaechenbewDaten Bewehrungsdaten() => new(Dmsr, Stababstand);
}

public sealed class BamLageGrundbewParams : Flaechenbew
{
	/// <summary>
	/// Versatz des Bewehrungsfeldes im BauteilSchnitt
	/// </summary>
	public double Hoehe;
	/// <summary>
	/// Nenngröße der Überdeckungslänge (sodann <see langword="false"/>) bzw. <see cref="Bewehrungsfeld.BerechneteStosslaenge"/> (somit <see langword="true"/>).
	/// </summary>
	public Zahlwertangabe<float> Stosslaenge;
	/// <summary>
	/// Innerhalb der einzelnen Bewehrung
	/// </summary>
	public Lage2CharsEN Lage;

	public BamLageGrundbewParams() { }
	/// <param name="iLage"><see cref="Lage"/></param>
	public BamLageGrundbewParams(int iLage, double bewhoehe = double.NaN)
	{
		Lage = (Lage2CharsEN)iLage;
		// The outermost flag starts at the layer's default, and the lap length starts as to be
		// computed.
		Ganzaussen = BamLage.DefaultGanzaussen(iLage);
		SetStoss(default);
		Hoehe = bewhoehe;
	}
	public BamLageGrundbewParams(int iLage, Flaechenbew bew, double bewhoehe = double.NaN) : base(bew.Dmsr, bew.Stababstand)
	{
		Lage = (Lage2CharsEN)iLage;
		Ganzaussen = BamLage.DefaultGanzaussen(iLage);
		SetStoss(default);
		Hoehe = bewhoehe;
	}
	/// <param name="dmsr"><see cref="Flaechenbew.Dmsr"/></param>
	/// <param name="achsabstand"><see cref="Flaechenbew.Stababstand"/></param>
	/// <param name="ganzaussen"><see cref="Ganzaussen"/></param>
	/// <param name="bewhoehe"><see cref="Hoehe"/></param>
	public BamLageGrundbewParams(float dmsr, Lage2CharsEN lage, double achsabstand, Bool3states ganzaussen = Bool3states.Undef, (bool, int) stoss = default, double bewhoehe = double.NaN) : base(dmsr, achsabstand)
	{
		Lage = lage;
		// The enum's default value falls back to the layer's default flag; any other value is
		// converted with IsTrue.
		Ganzaussen = ganzaussen == default ? BamLage.DefaultGanzaussen((int)lage) : ganzaussen.IsTrue();
		SetStoss(stoss);
		Hoehe = bewhoehe;
	}
	/// <summary>
	/// A default tuple (false, 0) means the lap length is to be computed and has no value. Any
	/// other tuple passes its value and flag on as given.
	/// </summary>
	void SetStoss((bool, int) stoss) => Stosslaenge = stoss is { Item1: false, Item2: 0 } ? new(true, default) : new(stoss.Item2, stoss.Item1);

	/// <summary>
	/// Copies the size through its own Clone; the other fields are assigned directly.
	/// </summary>
	public BamLageGrundbewParams Clone() => new()
	{
		Stabgroesse = Stabgroesse.Clone(),
		Stababstand = Stababstand,
		Hoehe = Hoehe,
		Stosslaenge = Stosslaenge,
		Lage = Lage,
		Ganzaussen = Ganzaussen,
	};

	public bool Ganzaussen { get; private set; }

	public override bool IsUngueltig() => base.IsUngueltig() || this.StosslaengenangabeIsUngueltig();
	/// <summary>
	/// A lap length is invalid only when it is entered manually and its value is zero; a computed
	/// one is never flagged here.
	/// </summary>
	public bool StosslaengenangabeIsUngueltig() => !Stosslaenge.NachBerechnung && Stosslaenge.Wert == default;
	public static bool StosslaengenangabeIsUngueltig(float stosslaenge) => stosslaenge == default;
	/// <summary>
	/// Prefers the field's manual lap length when a field is given and its value is nonzero,
	/// otherwise falls back to this layer's own value.
	/// </summary>
	public float ManuelleStosslaengenauswahl(Bewehrungsfeld bfu) => bfu == null || StosslaengenangabeIsUngueltig(bfu.ManuelleStosslaenge) ? Stosslaenge.Wert : bfu.ManuelleStosslaenge;

	/// <param name="alle">optionaler Standort querender Bewehrung</param>
	public void SetGanzaussen(bool ganzaussen, [AllowNull] ref BamGrundbewehrungen alle)
	{
		// Only the first layer found in the cross direction is flipped to the opposite flag, so a
		// layer and its cross layer are not both outermost. The ref argument itself is never
		// reassigned.
		Ganzaussen = ganzaussen;
		if (alle != null)
		{
			var lageQ = BamLage.QuerRichtung(Lage);
			foreach (var querlageGbp in alle.EnumeratFrom0())
			{
				if (querlageGbp != null && querlageGbp.Lage == lageQ)
				{
					querlageGbp.Ganzaussen = !Ganzaussen;
					break;
				}
			}
		}
	}

	/// <inheritdoc cref="SetGanzaussen"/>
	public void GanzaussenUmkehren(ref BamGrundbewehrungen alle) => SetGanzaussen(!Ganzaussen, ref alle);
	/// <inheritdoc cref="SetGanzaussen"/>
	public void GanzaussenUmkehren(ref BamLageGrundbewParams querlage) => SetGanzaussen(!Ganzaussen, ref querlage);
	public void SetGanzaussen(bool ganzaussen, [AllowNull] ref BamLageGrundbewParams querlage)
	{
		Ganzaussen = ganzaussen;
		if (querlage != null)
		{
			querlage.Ganzaussen = !Ganzaussen;
		}
	}

	public override void EinheitenUmrechnen(MehrpraezisionsZahl<double, float> faktor)
	{
		base.EinheitenUmrechnen(faktor);
		// The lap length keeps its computed flag and is rounded to the length-dimension precision
		// rather than the spacing precision.
		Stosslaenge = new(Stosslaenge.NachBerechnung, Zahlen_.Gerundet(Stosslaenge.Wert * faktor, BamGlo.Einstell.LaengenmaszGenakt.AnzNkommast));
		// The height is scaled without rounding, and a NaN height stays NaN.
		Hoehe *= faktor;
	}
}

public static class BamGrundbewExts
{
	[Ermittlung("Nach IsDefault")]
	public static bool IsNullOrDefault(this Flaechenbew bew) => bew == null || (bew.Stabgroesse.IsDefault() && bew.Stababstand == 0f);
	public static bool IsNullOrUngueltig(this Flaechenbew bew) => bew == null || bew.IsUngueltig();

	/// <summary>
	/// Erzeugt eine Kopie der übergebenen <see cref="BamLageGrundbewParams"/>-Liste
	/// </summary>
	public static BamLageGrundbewParams[] Cloned(this BamLageGrundbewParams[] bewehrungen)
	{
		// Null entries stay null, and every other element is cloned on its own, so the new array
		// shares no layer objects with the source.
		var cloned = new BamLageGrundbewParams[bewehrungen.Length];
		for (int i = 0; i < bewehrungen.Length; i++)
			cloned[i] = bewehrungen[i]?.Clone();
		return cloned;
	}
}
