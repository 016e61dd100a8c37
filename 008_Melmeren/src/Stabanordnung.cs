/*
 * Models reinforcing bars and their sizes, and turns a set of bars into numbered bar positions.
 * Generieren groups bars by diameter, then by length within a tolerance. It gives each length
 * group the next position number and fills one total of length and mass per diameter.
 * IStab.SetzePositionsnummer later finds a bar's number in that list again from its diameter and
 * cached length. OrthoStab holds axis-parallel bars whose cached length Laengenpuffer is
 * recomputed by ResetLaengs and Dehnen, while Stab wraps a free Linie.
 */
global using static Melmeren.IStab;
global using PositionsNrEinst = System.Func<System.Span<Melmeren.BamStabgruppe>, bool>;
global using static System.MemoryExtensions;

using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Melmeren;

/// <summary>
/// Implemented by bar arrangements that expose an inclination in radians, from which a parallelism
/// index is derived.
/// </summary>
public interface IBamStabbasierteAnordnung
{
	double StabInklination { get; }

	/// <summary>
	/// Default member: it is reachable only through the interface type, not through an implementing
	/// class or struct variable.
	/// </summary>
	double ParallelitaetIndex() => Winkel<double>.RadInklinationZuParallelitaetIndex(StabInklination);

	/// <summary>
	/// Generic static entry point, so any implementer can be passed here (for example as a method
	/// group) and still reach the default ParallelitaetIndex.
	/// </summary>
	internal static double ParallelitaetRechner<T>(T instanz) where T : IBamStabbasierteAnordnung => instanz.ParallelitaetIndex();
}

/// <summary>
/// Immutable pair of diameter and length, used as the lightweight input for position generation
/// when no full bar object is needed.
/// </summary>
[System.Diagnostics.DebuggerDisplay("{DebuggerDisplay,nq}")]
public readonly struct Stabausmasze(float dmsr, double laenge)
{
	public double Laenge { get; init; } = laenge;

	public float Dmsr { get; init; } = dmsr;

	public double Querschnittsflaeche() => IStabdurchmesser.Querschnittsflaeche(Dmsr);

	public double DmsrquadratMalLaenge() => Dmsr * Dmsr * Laenge;

	/// <summary>
	/// Multiplies both diameter and length by the factor and rounds the diameter through
	/// Rundstahlmasz.Runden, so converted diameters land on rounded values while the length is left
	/// unrounded.
	/// </summary>
	internal Stabausmasze EinheitenUmgerechnet(MehrpraezisionsZahl<double, float> faktor) => new(Rundstahlmasz.Runden<float>(Dmsr * faktor), Laenge * faktor);

	public static float DmsrSelektor(Stabausmasze instanz) => instanz.Dmsr;

	public static double LaengenSelektor(Stabausmasze instanz) => instanz.Laenge;

	internal static Selektor<Stabausmasze, double> LaengenSelektor_ => new(LaengenSelektor);

	/// <summary>
	/// Arguments are swapped to sort by descending length: for a=2 and b=3, 3.CompareTo(2) is 1, so
	/// a is placed after b.
	/// </summary>
	public static int LaengeAbsteingendeComparision(Stabausmasze a, Stabausmasze b) => b.Laenge.CompareTo(a.Laenge);

	private string DebuggerDisplay => $"{Zahlen_.ToStringEN(Dmsr)}, {Zahlen_.ToStringEN(Laenge)}";
}

/// <summary>
/// Size plus mass, used by Generieren as the per-diameter summary, where Laenge holds the summed
/// length of all bars of that diameter.
/// </summary>
[StructLayout(LayoutKind.Auto)]
[System.Diagnostics.DebuggerDisplay("{DebuggerDisplay,nq}")]
public readonly struct Stabmaszen
{
	public Stabmaszen(float dmsr, double laenge, double masse) : this() { Ausmasze = new Stabausmasze(dmsr, laenge); Masse = masse; }

	/// <summary>
	/// Mass is not passed in but computed from diameter and length by Rundstahlmasz.MasseKg, so
	/// both values must be in the units that method expects.
	/// </summary>
	public Stabmaszen(float dmsrMM, double laengeMM) : this() { Ausmasze = new Stabausmasze(dmsrMM, laengeMM); Masse = Rundstahlmasz.MasseKg(dmsrMM, laengeMM); }

	/// <summary>
	/// Diameter and length are both scaled by the length factor and the mass by the mass factor, so
	/// values in other units can be brought into one system in one step.
	/// </summary>
	public Stabmaszen(float dmsr, double laenge, double masse, float faktorLaengeneinheit, float faktorMasseneinheit) : this()
	{
		Ausmasze = new Stabausmasze(dmsr * faktorLaengeneinheit, laenge * faktorLaengeneinheit);
		Masse = masse * faktorMasseneinheit;
	}

	public Stabausmasze Ausmasze { get; init; }

	public double Masse { get; init; }

	public double Laenge => Ausmasze.Laenge;
	public float Dmsr => Ausmasze.Dmsr;

	public double Querschnittsflaeche() => Ausmasze.Querschnittsflaeche();

	public static double MasseSelektor(Stabmaszen instanz) => instanz.Masse;

	private string DebuggerDisplay => $"{Zahlen_.ToStringEN(Dmsr)}, {Zahlen_.ToStringEN(Laenge)}, {Zahlen_.ToStringEN(Masse)}";
}

/// <inheritdoc cref="INrStabanordnung"/>
/// <remarks>vom Schweizertyp im Vergleich zu OrthoStab</remarks>
[StructLayout(LayoutKind.Auto)]
public readonly struct Stabposition(float dmsr, double laenge, int posNr, int anzahl) : IComparable<Stabposition>
{
	public Stabausmasze Ausmasze { get; init; } = new(dmsr, laenge);

	public readonly int Anzahl = anzahl;
	public readonly int Nr = posNr;

	public double Laenge => Ausmasze.Laenge;
	public float Dmsr => Ausmasze.Dmsr;

	#region Konstanten
	/// <summary>
	/// Value of Nr for a position that has no valid number.
	/// </summary>
	public const short DefaultUngueltgeNr = -1;
	public const string Nummerkenner = "Nr";
	public const char CSVDateiWertentrennerMuster = '|';
	/// <summary>
	/// Header line for the pipe-separated position table, composed from the constants above as
	/// Nr|Ø|L.
	/// </summary>
	public static string CSVDateiKopfzeileMuster { get; } = $"{Nummerkenner}{CSVDateiWertentrennerMuster}{'Ø'}{CSVDateiWertentrennerMuster}L";
	#endregion

	/// <summary>
	/// Position holding only a number, with zero size and count; CompareTo looks at Nr alone, so
	/// this is enough to act as a key when searching by number.
	/// </summary>
	internal static Stabposition NrPuffer(int posNr) => new(0f, 0d, posNr, 0);

	/// <summary>
	/// Length of one bar times the number of bars: 2.5 with Anzahl 4 gives 10.
	/// </summary>
	public double Gesamtlaenge() => Laenge * Anzahl;

	public double Gesamtmasse() => Rundstahlmasz.MasseKg(Dmsr, Gesamtlaenge());

	/// <summary>
	/// The with-expression keeps Nr and Anzahl and replaces only the sizes.
	/// </summary>
	internal Stabposition EinheitenUmgerechnet(MehrpraezisionsZahl<double, float> faktor) => this with { Ausmasze = Ausmasze.EinheitenUmgerechnet(faktor) };

	/// <summary>
	/// CollectionsMarshal.AsSpan reads the list's backing array directly, so the list must not be
	/// added to or removed from while this runs; the length sorting option is not forwarded and
	/// stays false.
	/// </summary>
	public static List<Stabposition> Generieren<T>(List<T> staebe, in CircaGleichheit<double, double> laengenGR, out Stabmaszen[] zusammenstellungNachDmsr, int startposNr = 1) where T : IStab => Generieren(CollectionExts.AsReadOnly(CollectionsMarshal.AsSpan(staebe)), in laengenGR, out zusammenstellungNachDmsr, startposNr);

	/// <remarks>Die Reihenfolgen dieser Liste und des <paramref name="zusammenstellungNachDmsr"/> stimmen überein.</remarks>
	public static List<Stabposition> Generieren<T>(T[] staebe, in CircaGleichheit<double, double> laengenGR, out Stabmaszen[] zusammenstellungNachDmsr, int startposNr = 1, bool sortiereStablaengeZurPositionsnrvergabe = false) where T : IStab => Generieren(CollectionExts.AsReadOnlySpan(staebe), in laengenGR, out zusammenstellungNachDmsr, startposNr, sortiereStablaengeZurPositionsnrvergabe);

	/// <summary>
	/// Takes the length tolerance from the current project settings instead of from the caller.
	/// </summary>
	public static List<Stabposition> Generieren<T>(in Span<T> staebe, out Stabmaszen[] zusammenstellungNachDmsr, int startposNr = 1) where T : IStab => Generieren((ReadOnlySpan<T>)staebe, BamGlo.Projekt.StabpositionLaengentoleranzGR(), out zusammenstellungNachDmsr, startposNr);

	/// <remarks>Die Reihenfolgen dieser Liste und des <paramref name="zusammenstellungNachDmsr"/> stimmen überein.</remarks>
	public static unsafe List<Stabposition> Generieren<T>(ReadOnlySpan<T> staebe, in CircaGleichheit<double, double> laengenGR, out Stabmaszen[] zusammenstellungNachDmsr, int startposNr = 1, bool sortiereStablaengeZurPositionsnrvergabe = false)
		where T : IStab
	{
		// First stage: one group per distinct diameter.
		Span<Gruppierung<float, T>> length_dmsrGrouping = CollectionExts.GroupBy_<T, float>(staebe, IStabdurchmesser.DmsrSelektor<T>).AsSpan();
		// Diameter groups are ordered by key, so position numbers rise with diameter and the
		// summary array follows the same order.
		length_dmsrGrouping.Sort(Gruppierung<float, T>.KeyComparision);

		// One summary slot per diameter group, indexed like length_dmsrGrouping.
		zusammenstellungNachDmsr = new Stabmaszen[length_dmsrGrouping.Length];
		int posNr = startposNr;
		List<Stabposition> ergebnis = new(staebe.Length);
		// Length groups are keyed on the cached Laengenpuffer of each bar, not on a length
		// recomputed from geometry.
		Selektor<T, double> selektor = LaengenpufferSelektor_<T>();

		for (int grpIndex = 0; grpIndex < length_dmsrGrouping.Length; grpIndex++)
		{
			var g = length_dmsrGrouping[grpIndex];
			float dmsr = g.Key; // durch die Zerlegungsmethoden zwar eine mit gleichen Werten, aber technisch unterschiedliche Stäbe.
			// With a nonzero tolerance the approximate grouping sees the members from longest to
			// shortest; with zero tolerance only exact matches merge and the sort is skipped.
			if (laengenGR.Toleranz is not 0d)
				g.Mitglieder.Sort(LaengenpufferAbsteingendeComparision);

			var length_group = g.Mitglieder.AsReadOnlySpan().GroupBy<T, double, Selektor<T, double>, CircaGleichheit<double, double>>(selektor, in laengenGR);
			// durch die Hintendranstellung des Lx-Kriteriums sind die Stabpositionsnr. üblicherweise aufsteigend nach Länge angeordnet.
			if (sortiereStablaengeZurPositionsnrvergabe) length_group.Sort(Gruppierung<double, T>.KeyComparision);
			//Diese Sortierung nach Stablänge führt voraus, dass jedes Stabelement einen konstant gleichsamen Wert beherbergt. 
			//Ansonsten würden sie untereinander variieren. Sofern die Gruppierungsmethoden jedoch korrekt angewandt werden, 
			//ist dies niemals der Fall.
			double querschnittMalLaengssumme = 0d;
			foreach (var lg in length_group)
			{
				double stabLaenge = lg.Key;
				// Accumulates the total bar length of this diameter: lengths 3.0, 3.0 and 2.5 with
				// zero tolerance form two groups and give 3.0·2 + 2.5·1 = 8.5.
				querschnittMalLaengssumme += stabLaenge * lg.Count;
				// Every length group gets the next number, and numbering continues across
				// diameters rather than restarting.
				ergebnis.Add(new(dmsr, stabLaenge, posNr++, lg.Mitglieder.Count));
			}
			// The two-argument Stabmaszen constructor derives the mass of the summed length for
			// this diameter.
			zusammenstellungNachDmsr[grpIndex] = new(dmsr, querschnittMalLaengssumme);
		}
		return ergebnis;
	}

	/// <summary>
	/// Same algorithm as the generic overload, but groups plain Stabausmasze values by their Laenge
	/// property.
	/// </summary>
	public static unsafe List<Stabposition> Generieren(in Span<Stabausmasze> staebe, in CircaGleichheit<double, double> laengenGR, out Stabmaszen[] zusammenstellungNachDmsr, int startposNr = 1, bool sortiereStablaengeZurPositionsnrvergabe = false)
	{
		Span<Gruppierung<float, Stabausmasze>> length_dmsrGrouping = CollectionExts.GroupBy_<Stabausmasze, float>(staebe, Stabausmasze.DmsrSelektor).AsSpan();
		length_dmsrGrouping.Sort(Gruppierung<float, Stabausmasze>.KeyComparision);

		zusammenstellungNachDmsr = new Stabmaszen[length_dmsrGrouping.Length];
		int posNr = startposNr;
		List<Stabposition> ergebnis = new(staebe.Length);

		for (int grpIndex = 0; grpIndex < length_dmsrGrouping.Length; grpIndex++)
		{
			var g = length_dmsrGrouping[grpIndex];
			float dmsr = g.Key; // durch die Zerlegungsmethoden zwar eine mit gleichen Werten, aber technisch unterschiedliche Stäbe.
			// Descending order before approximate grouping, as in the generic overload.
			if (laengenGR.Toleranz is not 0d)
				g.Mitglieder.Sort(Stabausmasze.LaengeAbsteingendeComparision);

			var length_group = g.Mitglieder.AsReadOnlySpan().GroupBy<Stabausmasze, double, Selektor<Stabausmasze, double>, CircaGleichheit<double, double>>(Stabausmasze.LaengenSelektor_, in laengenGR);
			// durch die Hintendranstellung des Lx-Kriteriums sind die Stabpositionsnr. üblicherweise aufsteigend nach Länge angeordnet.
			if (sortiereStablaengeZurPositionsnrvergabe) length_group.Sort(Gruppierung<double, Stabausmasze>.KeyComparision);
			// Diese Sortierung nach Stablänge führt voraus, dass jedes Stabelement einen konstant gleichsamen Wert beherbergt. 
			// Ansonsten würden sie untereinander variieren. Sofern die Gruppierungsmethoden jedoch korrekt angewandt werden, 
			// ist dies niemals der Fall.
			double querschnittMalLaengssumme = 0d;
			foreach (var lg in length_group)
			{
				double stabLaenge = lg.Key;
				querschnittMalLaengssumme += stabLaenge * lg.Count;
				ergebnis.Add(new(dmsr, stabLaenge, posNr++, lg.Mitglieder.Count));
			}
			// Per-diameter total of length and derived mass, at the same index as the sorted
			// diameter group.
			zusammenstellungNachDmsr[grpIndex] = new(dmsr, querschnittMalLaengssumme);
		}
		return ergebnis;
	}

	/// <summary>
	/// True when the group's longitudinal maximum matches at both transverse ends and so does its
	/// minimum, each within the tolerance.
	/// </summary>
	public static bool IsRechteckig(BamStabgruppe sg, in CircaGleichheit<double, double> laengenGR) => laengenGR.Equals(sg.LaengsmaxQmin, sg.LaengsmaxQmax) && laengenGR.Equals(sg.LaengsminQmin, sg.LaengsminQmax);

	/// <remarks>Mit dem Sinn von <see cref="IsRechteckig"/></remarks>
	public static bool StaebeGleichlaengig(BamStabgruppe sg, in CircaGleichheit<double, double> laengenGR) => sg.StablaengenEqualApprox(laengenGR.Toleranz);

	/// <summary>
	/// Takes the position by in-reference to avoid copying the struct.
	/// </summary>
	public static float DmsrSelektor(in Stabposition instanz) => instanz.Dmsr;
	public static int NrSelektor(Stabposition instanz) => instanz.Nr;

	public int CompareTo(Stabposition other) => Nr.CompareTo(other.Nr);
}

public interface IStab : IStabdurchmesser
{
	#region Konstanten
	public const string Laengenbeschriftungspraefix = "L:";
	#endregion

	/// <summary>
	/// Range of lap lengths: the lower bound is 200, the upper comes from
	/// Eurocode2.CircaUebergreifungslaenge for the first concrete grade and is truncated to short.
	/// </summary>
	public static Grenzwerte<short> Uebergreifungslaenge { get; } = new((short)200, (short)Eurocode2.CircaUebergreifungslaenge(new(50f, 100d), Eurocode2.Betonguete[0], true));

	double Laenge();

	/// <summary>
	/// Cached bar length used by grouping, lookup and centre computations in place of a recomputed
	/// length.
	/// </summary>
	public double Laengenpuffer { get; set; }
	/// <summary>Aufstiegfolge beim Schweizer Lageplan</summary>
	public int PositionNr { get; set; }
	public bool Markiert { get; set; }

	double SchwerpunktKraftarm();

	Punkt OrthoSchwerpunkt();

	[MethodImpl(MethodImplOptions.AggressiveInlining)] (double stabLaengs, double stabQuer) TEC_Masze();

	[MethodImpl(MethodImplOptions.AggressiveInlining)] (double stabLaengs, double stabQuer, double biege, Ebenenneigung<float> verdreh) PXML_Masze();

	[MethodImpl(MethodImplOptions.AggressiveInlining)] OrthoGeradenkoordinaten Horizontallayout();

	/// <summary>
	/// Compares only diameter, cached length, position number and mark, not the bar's position in
	/// space; diameter and length are compared exactly, without tolerance.
	/// </summary>
	public bool EqualsValues<T>(T andere) where T : IStab => Dmsr == andere.Dmsr && Laengenpuffer == andere.Laengenpuffer && PositionNr == andere.PositionNr && Markiert == andere.Markiert;

	/// <summary>
	/// Looks the number up by diameter and cached length, so the tolerance should match the one
	/// used when the positions were generated or a bar may not find its group.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)] internal void SetzePositionsnummer(Span<Stabposition> barPos, in CircaGleichheit<double, double> laengenGR) => PositionNr = barPos.PositionNrVon(Dmsr, Laengenpuffer, in laengenGR);

	/// <summary>
	/// Builds a label such as Ø12 L:2.5, where the length is written into the caller's buffer in
	/// English number format.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)] public static string Beschriftung<TRebarsize>(char groessentyppraefix, TRebarsize groesse, double laenge, Span<char> laengenzahlpuffer, char groesse_laengeTrenner = ' ', ReadOnlySpan<char> laengenpraefix = Laengenbeschriftungspraefix) where TRebarsize : INumberBase<TRebarsize> => $"{groessentyppraefix}{groesse}{groesse_laengeTrenner}{laengenpraefix}{Zahlen_.ToSpanEN(laenge, laengenzahlpuffer)}";

	#region Sortierungsmethoden
	public static double LaengenpufferSelektor<T>(T instanz) where T : IStab => instanz.Laengenpuffer;

	internal static Selektor<T, double> LaengenpufferSelektor_<T>() where T : IStab => new(LaengenpufferSelektor);

	public static int LaengenpufferComparision<T>(T a, T b) where T : IStab => a.Laengenpuffer.CompareTo(b.Laengenpuffer);

	/// <summary>
	/// Descending counterpart of LaengenpufferComparision, used before approximate length grouping
	/// in Generieren.
	/// </summary>
	public static int LaengenpufferAbsteingendeComparision<T>(T a, T b) where T : IStab => b.Laengenpuffer.CompareTo(a.Laengenpuffer);
	#endregion
}

/// <summary>
/// <br><see cref="Uebergreift(OrthoStab)"/> </br>etwas anderes meint es die IEnumerable-Methode
/// </summary>
[Anwendungskontext("Id bedeutet hier GrpId. Also Index der Stabgruppe, der der OrthoStab gehört.")]
public sealed class OrthoStab : OrthoLinie, IStab, IBamStabbasierteAnordnung, ICloneable<OrthoStab>
{
	#region Konstanten
	internal const byte CircaRundNumericheTextformatZeichenlaenge = 82;
	#endregion

	public Index PlatzInGruppe;

	public float Dmsr { get; set; }

	public double Laengenpuffer { get; set; }

	public int PositionNr { get; set; }

	public bool Markiert { get; set; }

	[Ermittlung("Genau gleich wie StabInklination")]
	public double StabInklination => QuerrichtungsInklination + Math.PI / 2d;

	public OrthoStab() : base() { }
	/// <summary>
	/// Cached length is the absolute span between the longitudinal bounds, so swapped bounds still
	/// give a positive length.
	/// </summary>
	public OrthoStab(float dmsr, double quer, double laengsMax, double laengsMin, bool isVert, int gruppenId = -1, int position = -1, Index stabIndexInGrp = default, bool markiert = default) : base(quer, laengsMax, laengsMin, isVert, gruppenId)
	{
		this.Dmsr = dmsr;
		Laengenpuffer = Math.Abs(Laengsmax - Laengsmin);
		PositionNr = position;
		PlatzInGruppe = stabIndexInGrp;
		Markiert = markiert;
	}

	/// <summary>
	/// Builds the upper bound as laengsMin + laenge and caches laenge directly, without
	/// subtracting.
	/// </summary>
	public OrthoStab(float dmsr, double quer, double laengsMin, bool isVert, double laenge, int gruppenId = -1, int position = -1, Index stabIndexInGrp = default, bool markiert = default) : base(quer, laengsMin + laenge, laengsMin, isVert, gruppenId)
	{
		this.Dmsr = dmsr;
		Laengenpuffer = laenge;
		PositionNr = position;
		PlatzInGruppe = stabIndexInGrp;
		Markiert = markiert;
	}

	/// <summary>
	/// Copies the axis geometry field by field; the group id of the axis is not taken over.
	/// </summary>
	public OrthoStab(float dmsr, OrthoLinie achse, int position = -1, Index stabIndexInGrp = default, bool markiert = default) : base()
	{
		this.Dmsr = dmsr;
		Quer = achse.Quer;
		Laengsmin = achse.Laengsmin;
		Laengsmax = achse.Laengsmax;
		IsVert = achse.IsVert;
		PositionNr = position;
		PlatzInGruppe = stabIndexInGrp;
		Markiert = markiert;
		Laengenpuffer = Laengsmax - Laengsmin;
	}

	/// <summary>
	/// Passes Id as the group id, so the clone stays in the same bar group.
	/// </summary>
	public override OrthoStab Clone() => new(Dmsr, Quer, Laengsmax, Laengsmin, IsVert, Id, PositionNr, PlatzInGruppe, Markiert);

	public OrthoStab(in Linie stabachseGKS, float dmsr, out Punkt offsetGKS) : base(in stabachseGKS, out offsetGKS)
	{
		Dmsr = dmsr;
		Laengenpuffer = Laenge();
	}

	/// <summary>
	/// Der Offset übergreift bei der Verschiebung nicht die Länge.<br></br>
	/// Antonym: <see cref="OrthoLinie.Verschieben(Punkt)"/>
	/// </summary>
	public OrthoStab(in Linie stabachseGKS, float dmsr) : base(in stabachseGKS)
	{
		Dmsr = dmsr;
		Laengenpuffer = Laenge();
	}

	/// <summary>
	/// Pairs the place in the group with the group id, so a bar can be found across all groups.
	/// </summary>
	internal Index<int> Identifizierung => new((int)PlatzInGruppe, Id);

	public double Querschnittsflaeche() => Kreisbogen.Kreisflaeche(Dmsr);

	/// <summary>
	/// Longitudinal centre of the bar: Laengsmin 1 with cached length 4 gives 3.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public double SchwerpunktKraftarm() => double.FusedMultiplyAdd(Laengenpuffer, .5, Laengsmin);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	[Ermittlung("Mitte")]
	public Punkt OrthoSchwerpunkt()
	{
		// The centre is built from Laengsmin and half the cached length, then placed on x or y
		// depending on IsVert, with Quer on the other axis.
		double x = double.FusedMultiplyAdd(Laengenpuffer, .5, Laengsmin);
		return IsVert ? new Punkt(Quer, x) : new(x, Quer);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)] public (double stabLaengs, double stabQuer) TEC_Masze() => (Laengsmin, Quer);

	[MethodImpl(MethodImplOptions.AggressiveInlining)] public (double stabLaengs, double stabQuer, double biege, Ebenenneigung<float> verdreh) PXML_Masze() => (Laengsmin, Quer, 0d, default);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public OrthoGeradenkoordinaten Horizontallayout()
	{
		// Layout as a transverse position plus the longitudinal range of the bar.
		var f = Quer;
		var lg = Laengsgrenze();
		return new OrthoGeradenkoordinaten(f, lg);
	}

	public OrthoLinie Base() => new(Quer, Laengsmax, Laengsmin, IsVert, Id);

	public OrthoLinie Axis(bool stabIsVert) => new(Quer, Laengsmax, Laengsmin, stabIsVert, Id);

	public OrthoLinie Axis() => Base();

	/// <summary>
	/// Changes one longitudinal end and recomputes the cached length so that grouping and lookup
	/// see the new length.
	/// </summary>
	public void ResetLaengs(bool min, double neuWert)
	{
		if (min) Laengsmin = neuWert; else Laengsmax = neuWert;
		Laengenpuffer = Math.Abs(Laengsmax - Laengsmin);
	}

	/// <summary>
	/// Diameter is rounded after scaling, in the same way as Stabausmasze.EinheitenUmgerechnet.
	/// </summary>
	public override void EinheitenUmrechnen(MehrpraezisionsZahl<double, float> faktor)
	{
		base.EinheitenUmrechnen(faktor);
		Dmsr = Rundstahlmasz.Runden<float>(Dmsr * faktor);
	}

	public List<OrthoStab> AufTeilenAn(Span<Punkt> punkte, List<OrthoStab>? fragmentenpuffer = null, bool pufferLeeren = true) => Linien_.Teilen(this, punkte, fragmentenpuffer, pufferLeeren);

	public List<OrthoStab> AufTeilenAn(List<Punkt> punkte) => Linien_.Teilen(this, punkte, null, true);

	/// <summary>
	/// Fragments are rounded to the given decimals after splitting, so their ends may move
	/// slightly.
	/// </summary>
	public List<OrthoStab> AufTeilenAn(List<Punkt> anPunkte, byte dezimal)
	{
		List<OrthoStab> abschreitfolge = Linien_.Teilen(this, anPunkte, null, true);
		foreach (OrthoStab s in abschreitfolge) s.LaengsRunden(dezimal);
		return abschreitfolge;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool Uebergreift(OrthoStab stab) => NichtUebergreift(stab) is false;

	/// <summary>
	/// First part runs from Laengsmin to the cut, second from the cut to Laengsmax; both keep
	/// diameter, group, position number, place and mark.
	/// </summary>
	internal (OrthoStab stabA, OrthoStab stabB) TeilenAm(double laengsZwMaxUndMin)
	{
		return (new OrthoStab(Dmsr, Quer, laengsZwMaxUndMin, Laengsmin, IsVert, Id, PositionNr, PlatzInGruppe, Markiert),
			new OrthoStab(Dmsr, Quer, Laengsmax, laengsZwMaxUndMin, IsVert, Id, PositionNr, PlatzInGruppe, Markiert));
	}

	/// <summary>
	/// The base class moves the ends; the cached length then follows the new bounds.
	/// </summary>
	public override void Dehnen(Linealsprung deltaLaengsin, Linealsprung deltaLaengsmax)
	{
		base.Dehnen(deltaLaengsin, deltaLaengsmax);
		Laengenpuffer = Math.Abs(Laengsmax - Laengsmin);
	}

	/// <summary>
	/// On equal upper ends the first bar is returned.
	/// </summary>
	public static OrthoStab SelectGanzOben(OrthoStab stab1, OrthoStab stab2) => stab1.Laengsmax >= stab2.Laengsmax ? stab1 : stab2;

	public static OrthoStab SelectGanzUnten(OrthoStab stab1, OrthoStab stab2) => stab1.Laengsmin <= stab2.Laengsmin ? stab1 : stab2;

	#region Sortierungsmethoden
	public static Index IndexInSgrpSelektor(OrthoStab s) => s.PlatzInGruppe;

	public static int IndexInSgrpComparision(OrthoStab a, OrthoStab b) => a.PlatzInGruppe.CompareTo(b.PlatzInGruppe);
	#endregion
}

public class Stab : IStab
{
	/// <summary>
	/// Free axis in the plane; unlike OrthoStab it can lie at any angle.
	/// </summary>
	public Linie Axis;

	/// <summary>
	/// Cached length is measured from the axis built from the two points.
	/// </summary>
	public Stab(float dmsr, in Punkt p0, in Punkt p1, int id = -1) : base() { (Dmsr, Axis) = (dmsr, new Linie(in p0, in p1, id)); Laengenpuffer = Axis.Laenge(); }

	/// <summary>
	/// Cached length is taken as passed and stays 0 unless laenge_Buffer is given.
	/// </summary>
	public Stab(float dmsr, in Linie axis, int positionNr = -1, bool markiert = default, double laenge_Buffer = default) : base() => (Dmsr, Axis, PositionNr, Markiert, Laengenpuffer) = (dmsr, axis, positionNr, markiert, laenge_Buffer);

	public double Laengenpuffer { get; set; }
	public int PositionNr { get; set; }
	public bool Markiert { get; set; }
	public float Dmsr { get; set; }

	public Stab Clone() => new(Dmsr, Axis, PositionNr, Markiert, Laengenpuffer);

	public double Laenge() => Axis.Laenge();

	public double Querschnittsflaeche() => Kreisbogen.Kreisflaeche(Dmsr);

	/// <summary>
	/// Centre measured along x from P0, with half the cached length added.
	/// </summary>
	public double SchwerpunktKraftarm() => Laengenpuffer * .5d + Axis.P0.X;

	/// <summary>
	/// When the axis runs mainly along y, half the cached length is added to P0.Y; otherwise it is
	/// added to P0.X.
	/// </summary>
	public Punkt OrthoSchwerpunkt() =>
		Linie.UeberwiegendInYachse(in Axis.P0, in Axis.P1) ? new(Axis.P0.X, double.FusedMultiplyAdd(Laengenpuffer, .5, Axis.P0.Y)) : new Punkt(double.FusedMultiplyAdd(Laengenpuffer, .5, Axis.P0.X), Axis.P0.Y);

	[MethodImpl(MethodImplOptions.AggressiveInlining)] public (double stabLaengs, double stabQuer) TEC_Masze() => (Axis.P0.X, Axis.P0.Y);

	/// <summary>
	/// The axis orientation in degrees goes into the third angle of Ebenenneigung, the other two
	/// are zero.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)] public (double stabLaengs, double stabQuer, double biege, Ebenenneigung<float> verdreh) PXML_Masze() => (Axis.P0.X, Axis.P0.Y, 0d, new Ebenenneigung<float>(0f, 0f, (float)Axis.OrientierungRad().RadInGrad(), true));

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public OrthoGeradenkoordinaten Horizontallayout()
	{
		// Layout takes P0.Y as the transverse position and the x coordinates of both ends as the
		// longitudinal range.
		var f = Axis.P0.Y;
		Grenzwerte<double> lg = new(Axis.P0.X, Axis.P1.X);
		return new OrthoGeradenkoordinaten(f, lg);
	}

	public double InklinationRadXY(byte dezimal) => Axis.InklinationRad(dezimal);
}

[System.Diagnostics.DebuggerDisplay("{DebuggerDisplay,nq}")]
public class Bewehrungshoehe<T>(T bew, double hoehe) where T : IStabdurchmesser
{
	public T Bewehrung = bew;
	public double Hoehe = hoehe;

	#region Sortierungsmethoden
	public static double Hoehenselektor<Ty, TBew>(TBew instanz) where Ty : T where TBew : Bewehrungshoehe<Ty> => instanz.Hoehe;

	public static T Bewehrungsselektor<Ty, TBew>(TBew instanz) where Ty : T where TBew : Bewehrungshoehe<Ty> => instanz.Bewehrung;

	/// <summary>
	/// A bar group counts as its number of bars, any other reinforcement as one bar.
	/// </summary>
	public static int Stabanzahl<Ty, TBew>(TBew instanz) where Ty : T where TBew : Bewehrungshoehe<Ty> => instanz.Bewehrung is BamStabgruppe s ? s.Stabanzahl : 1;

	public static float DmsrSelektor<Ty, TBew>(TBew instanz) where Ty : T where TBew : Bewehrungshoehe<Ty> => instanz.Bewehrung.Dmsr;
	#endregion

	private string DebuggerDisplay => $"{Bewehrung}, {Hoehe}";
}
