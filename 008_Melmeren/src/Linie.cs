/*
 * Models a 2D line segment as an immutable pair of points P0 and P1 plus an integer Id, and
 * gathers the geometry built on it. It covers construction, tolerant comparison, slope and angle
 * queries, lengths (partly vectorised with Vector128/Vector256), and moving, stretching, rotating,
 * mirroring and offsetting. It also answers intersection, overlap and containment questions
 * against other segments, axis-aligned OrthoLinie objects and polygons. Most queries start from
 * DeltaX/DeltaY (P1 minus P0), so the P0→P1 direction decides the signs of slopes, angles,
 * determinants and offset sides. Transforming methods return new segments; some keep Id and others
 * fall back to the constructor default -1. Intersection goes through the Intercepts overloads:
 * first a same-side rejection test of each segment's endpoints against the other's line, then a
 * determinant check that tells a crossing from a parallel or collinear pair.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Intrinsics;
using Microsoft.CodeAnalysis;
using static System.Math;
using static Melmeren.Zahlen_;

namespace Melmeren;
public readonly partial struct Linie : IGerade, ILinie<Linie>, IEquatable<Linie>, IComparable<Linie>, IFolgeUmgekehrt<Linie>
{
	/// <summary>
	/// Start node; DeltaX, DeltaY, ToVektor and every angle measure the direction from here towards
	/// P1.
	/// </summary>
	public readonly Punkt P0;
	/// <summary>
	/// End node of the segment.
	/// </summary>
	public readonly Punkt P1;
	/// <summary>
	/// Caller-defined tag. The constructors default it to -1, and Equals and GetHashCode ignore it.
	/// </summary>
	public readonly int Id;
	/// <summary>
	/// Node count of a segment; the shared-node checks compare the distinct point count against
	/// twice this value, i.e. 4.
	/// </summary>
	public const byte Knotenanzahl = 2;
	/// <summary>
	/// Stores both points as given; nothing is normalised or reordered, so P0→P1 keeps the caller's
	/// direction.
	/// </summary>
	public Linie(in Punkt p0, in Punkt p1, int id = -1)
	{
		P0 = p0;
		P1 = p1;
		Id = id;
	}
	/// <summary>
	/// Same as the point constructor, taking the two points from a tuple in (start, end) order.
	/// </summary>
	public Linie((Punkt, Punkt) pts, int id = -1)
	{
		P0 = pts.Item1;
		P1 = pts.Item2;
		Id = id;
	}
	/// <summary>
	/// Builds both nodes from raw coordinates, with (x0, y0) as P0.
	/// </summary>
	public Linie(double x0, double y0, double x1, double y1, int id = -1)
	{
		P0 = new Punkt(x0, y0);
		P1 = new Punkt(x1, y1);
		Id = id;
	}
	/// <summary>
	/// Evaluates y = steigung·x + yAchsenabschnitt at both abscissae with FusedMultiplyAdd (one
	/// rounding step). Example: slope 2, abscissae (0, 3), intercept 1 gives (0,1)→(3,7). The Id is
	/// left at -1.
	/// </summary>
	public static Linie AusSteigungsgleichung(double steigung, (double, double) abscissa, double yAchsenabschnitt)
	{
		Punkt p0 = new(abscissa.Item1, FusedMultiplyAdd(steigung, abscissa.Item1, yAchsenabschnitt));
		Punkt p1 = new(abscissa.Item2, FusedMultiplyAdd(steigung, abscissa.Item2, yAchsenabschnitt));
		return new(p0, p1);
	}
	#region CtorHelpers
	/// <summary>
	/// Segment from the origin to p1, so its direction vector equals p1's coordinates.
	/// </summary>
	public static Linie Ursprungsgerade(in Punkt p1) => new(Punkt.Ursprung(), p1);
	#endregion CtorHelpers
	#region Overrides
	/// <summary>
	/// Boxed comparison delegates to the typed IEquatable&lt;Linie&gt; equality.
	/// </summary>
	public override bool Equals(object obj) => obj is Linie l && Equals(l);
	/// <summary>
	/// The hash uses only the two points, so segments that differ only in Id hash alike.
	/// </summary>
	public override int GetHashCode() => HashCode.Combine(P0, P1);
	#endregion Overrides
	#region Equality
	/// <summary>
	/// Compares node by node in the same order; a reversed copy does not match here.
	/// </summary>
	public bool Equals(in Linie l, double absToleranz) => P0.Equals(l.P0, absToleranz) && P1.Equals(l.P1, absToleranz);
	/// <summary>
	/// Orders by squared length, which avoids a square root. Different segments of equal length
	/// compare as 0.
	/// </summary>
	public int CompareTo(Linie l) => Laengenquadrat().CompareTo(l.Laengenquadrat());
	/// <summary>
	/// Accepts either the same node order or the exact reversal, each within the absolute
	/// tolerance.
	/// </summary>
	public bool EqualsAnyOrderOf(in Linie l, double absToleranz) => P0.Equals(l.P0, absToleranz) && P1.Equals(l.P1, absToleranz) || Equals(l.Umgekehrt(), absToleranz);
	/// <summary>
	/// Exact head-to-tail match: this P0 must equal the other's P1 and vice versa, with no
	/// tolerance.
	/// </summary>
	public bool EqualsHeadToTail(in Linie l) => P0.X == l.P1.X && P0.Y == l.P1.Y && P1.X == l.P0.X && P1.Y == l.P0.Y;
	#endregion Equality
	#region Erweiterungsmethoden
	/// <summary>
	/// True if pt matches either node at the precision selected by dezimal (N3 by default).
	/// </summary>
	public bool P0orP2Equals(in Punkt pt, HexadezNumSys dezimal = HexadezNumSys.N3) => P0.Equals(pt, dezimal) || P1.Equals(pt, dezimal);
	/// <param name="absToleranz">Toleranz der Länge zweier Linien</param>
	[MethodImpl(MethodImplOptions.AggressiveInlining)] internal static bool LaengenGleich(in Linie l0, in Linie l1, double absToleranz)
	{
		// Both lengths are computed in one vector call; the comparison then uses an absolute
		// tolerance.
		Vector128<double> laengs = Laengen(l0, l1);
		return Zahlen_.EqualsApprox(laengs[0], laengs[1], absToleranz);
	}
	#region Indexzugriff
	/// <summary>
	/// Packs the nodes into a two-slot inline array, with P0 at index 0 and P1 at index 1.
	/// </summary>
	public InlineArray2<Punkt> Knoten() => _Inlinesammlungsausdruecke.Create2(P0, P1);
	#endregion Indexzugriff
	#endregion Erweiterungsmethoden
	#region Eigenschaften
	/// <summary>
	/// Turns the readonly receiver into a writable reference through Unsafe.AsRef, so writes
	/// through it change the caller's storage of this segment.
	/// </summary>
	public ref Linie Line() => ref Unsafe.AsRef(in this);
	#region Getter
	/// <summary>
	/// Static selectors for delegate use. P2Selektor returns P1, and PerpendikularMittigParalleler
	/// relies on this pair.
	/// </summary>
	public static Punkt P0Selektor(Linie instanz) => instanz.P0;
	public static Punkt P2Selektor(Linie instanz) => instanz.P1;
	[MethodImpl(MethodImplOptions.AggressiveInlining)] public static double SelektorP0X(Linie instanz) => instanz.P0.X;
	[MethodImpl(MethodImplOptions.AggressiveInlining)] public static double SelektorP0Y(Linie instanz) => instanz.P0.Y;
	/// <summary>
	/// Reads P0.Y through a reference to avoid copying the segment; the static P1YinDelegat field
	/// is bound to this method.
	/// </summary>
	public static double P0YSelektorIn(in Linie instanz) => Unsafe.AsRef(in instanz.P0).Y;
	#endregion Getter
	#region Setter
	/// <summary>
	/// Any index other than N0 selects P1. The returned reference is writable because of
	/// Unsafe.AsRef.
	/// </summary>
	public ref Punkt this[BinaryNumSys index] => ref (index != BinaryNumSys.N0 ? ref Unsafe.AsRef(in P1) : ref Unsafe.AsRef(in P0));
	#endregion Setter
	#endregion Eigenschaften
	#region Bool-Abfragen
	/// <summary>
	/// All four coordinates must be exactly 0; -0.0 also counts since it equals 0.
	/// </summary>
	public bool Alles0() => P0.X == 0 && P0.Y == 0 && P1.X == 0 && P1.Y == 0;
	public bool HasNaN() => double.IsNaN(P0.X) || double.IsNaN(P0.Y) || double.IsNaN(P1.X) || double.IsNaN(P1.Y);
	/// <summary>
	/// Both checks are exact and demand a non-zero length, so a point-like segment is neither
	/// vertical nor horizontal.
	/// </summary>
	public bool IsVertOrHoriz() => IsVertical() || IsHorizontal();
	/// <param name="xRicht">true: ist waagrechte Linie<para/>false: ist senkrechte Linie</param>
	internal bool IstOrthoLinieIn(bool xRicht) => xRicht ? IsHorizontal() : IsVertical();
	/// <summary>
	/// Equal X and distinct Y. Excluding equal Y keeps zero-length segments out.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)] public bool IsVertical() => P0.X == P1.X && P0.Y != P1.Y;
	/// <summary>
	/// X is compared within the given tolerance, but Y still has to differ exactly.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)] public bool IsVertical(double gleichheitstoleranzX) => P0.X.EqualsApprox(P1.X, gleichheitstoleranzX) && P0.Y != P1.Y;
	[MethodImpl(MethodImplOptions.AggressiveInlining)] public bool IsHorizontal() => P0.Y == P1.Y && P0.X != P1.X;
	/// <summary>
	/// Y difference within the tolerance; X must differ exactly.
	/// </summary>
	public bool IsHorizontal(double gleichheitstoleranzY) => Abs(DeltaY()) <= gleichheitstoleranzY && P0.X != P1.X;
	#region ÜberwiegendInYachse
	/// <summary>
	/// ETA when the Y extent strictly exceeds the X extent, otherwise XSI. An exact 45° segment
	/// falls to XSI.
	/// </summary>
	internal static Hauptrichtung AmNaechstenAchse(in Punkt p0, in Punkt p1) => UeberwiegendInYachse(p0, p1) ? Hauptrichtung.ETA : Hauptrichtung.XSI;
	/// <summary>
	/// Strict comparison of the absolute coordinate extents; equal extents give false.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)] internal static bool UeberwiegendInYachse(in Punkt p0, in Punkt p1) => Abs(p1.Y - p0.Y) > Abs(p1.X - p0.X);
	/// <summary>
	/// Same test on 3D points; Z is ignored.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)] internal static bool UeberwiegendInYachse2D(in Punkt3D p0, in Punkt3D p1) => Abs(p1.Y - p0.Y) > Abs(p1.X - p0.X);
	/// <summary>
	/// Chooses the Y pair only when the X coordinates are equal within the tolerance (a
	/// near-vertical segment); any other segment yields its X pair, however steep. Values keep node
	/// order and are not sorted.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)] internal static (double, double) UeberwiegenderAchsenbereich(in Punkt p0, in Punkt p1, TasksguenstigeToleranz<double> xDeltattoleranz = default)
	{
		bool yAchse = p0.X.EqualsApprox(p1.X, xDeltattoleranz.Tolerance);
		double anschlag0, anschlag1;
		(anschlag0, anschlag1) = yAchse ? (p0.Y, p1.Y) : (p0.X, p1.X);
		return (anschlag0, anschlag1);
	}
	[MethodImpl(MethodImplOptions.AggressiveInlining)] internal (double, double) UeberwiegenderAchsenbereich(TasksguenstigeToleranz<double> xDeltattoleranz = default) => UeberwiegenderAchsenbereich(P0, P1, xDeltattoleranz);
	#endregion ÜberwiegendInYachse
	#endregion Bool-Abfragen
	/// <summary>
	/// Signed; positive when P1 lies to the right of P0.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)] public double DeltaX() => P1.X - P0.X;
	[MethodImpl(MethodImplOptions.AggressiveInlining)] public double DeltaY() => P1.Y - P0.Y;
	/// <summary>
	/// A vertical or zero-length segment (DeltaX exactly 0) returns false with NaN instead of
	/// dividing by zero.
	/// </summary>
	public (bool, double) Steigung() => DeltaX() != 0d ? (true, DeltaY() / DeltaX()) : (false, double.NaN);
	/// <summary>
	/// Same as Steigung but rounds the quotient to dezimal places.
	/// </summary>
	public (bool, double) Steigung(byte dezimal) => DeltaX() != 0d ? (true, Round(DeltaY() / DeltaX(), dezimal)) : (false, double.NaN);
	/// <summary>
	/// Both branches pass inXSI through unchanged to P0.KoordbewegungZu(P1, …).
	/// </summary>
	internal Koordinatenbewegung Koordinatenverlauf(bool inXSI) => inXSI ? P0.KoordbewegungZu(P1, true) : P0.KoordbewegungZu(P1, false);
	#region Winkel
	#region SignedAcuteInclinationRad
	/// <summary>
	/// Compares P0 with P1 on the chosen axis: equal gives Konstante, P0 smaller gives Ab, P0
	/// larger gives Auf.
	/// </summary>
	[Obsolete("Ersatz: Koordinatenverlauf.Umgekehrt()")] internal Koordinatenbewegung SteigungP1zuP2(bool inXSI)
	{
		if(inXSI)
		{
			if(P0.X == P1.X)
				return Koordinatenbewegung.Konstante;
			else if(P0.X < P1.X)
				return Koordinatenbewegung.Ab;
			else
				return Koordinatenbewegung.Auf;
		}
		if(P0.Y == P1.Y)
			return Koordinatenbewegung.Konstante;
		else if(P0.Y < P1.Y)
			return Koordinatenbewegung.Ab;
		return Koordinatenbewegung.Auf;
	}
	/// <summary>
	/// Returns atan(dy/dx) in (−π/2, π/2), which ignores direction: dx = −1, dy = 1 gives −π/4. A
	/// vertical vector returns ±π/2 by the sign of dy, and the zero vector returns NaN.
	/// </summary>
	[Obsolete("Ersatz: InklusivSpitzer")]
	public static double SignedAcuteInclinationRad(double dx, double dy)
	{
		if(dx == 0)
		{
			if(dy != 0)
				return Math.Sign(dy) * Math.PI / 2d;
			else
				return double.NaN;
		}
		else
			return Atan(dy / dx);
	}
	/// <summary>
	/// The following overloads all read Rohwert from Winkel.InklusivSpitzer, optionally rounded to
	/// dezimal places.
	/// </summary>
	public static double SignedAcuteInclinationRad(double dx, double dy, byte dezimal) => Round(Winkel.InklusivSpitzer(dx, dy).Rohwert, dezimal);
	public double SignedAcuteInclinationRad() => Winkel.InklusivSpitzer(DeltaX(), DeltaY()).Rohwert;
	public double SignedAcuteInclinationRad(byte dezimal) => Round(Winkel.InklusivSpitzer(DeltaX(), DeltaY()).Rohwert, dezimal);
	public static double SignedAcuteInclinationRad(in Punkt p0, in Punkt p1, byte dezimal) => Round(Winkel.InklusivSpitzer(p1.X - p0.X, p1.Y - p0.Y).Rohwert, dezimal);
	#endregion SignedAcuteInclinationRad
	#region InklinationRad
	/// <summary>
	/// Lifts an acute signed angle to a full-circle value: for dx &lt; 0 it adds π, and for dx ≥ 0
	/// with dy &lt; 0 it adds 2π. Example: dx = −1, dy = −1 has acute π/4 and becomes 5π/4; dx = 1,
	/// dy = −1 has −π/4 and becomes 7π/4.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)] private static double SignedAcuteToInklinationRad(double signedAcuteRad, double dx, double dy)
	{
		if(dx < 0 && dy < 0)
			return Math.PI + signedAcuteRad;
		else if(dx < 0)
			return Math.PI + signedAcuteRad;
		else if(dy < 0)
			return 2d * Math.PI + signedAcuteRad;
		return signedAcuteRad;
	}
	/// <summary>
	/// Direction angle of P0→P1 computed by Winkel.Inklination from the deltas.
	/// </summary>
	public double InklinationRad() => Winkel.Inklination(DeltaX(), DeltaY());
	public double InklinationRad(byte dezimal) => Round(Winkel.Inklination(DeltaX(), DeltaY()), dezimal);
	/// <returns>
	/// Verlaufswinkel[rad]:: Im UZS bezüglich der +X-Achse.<para/>
	/// Der Verlaufswinkel gemäß der trigonometrischen Definition misst die Y-Orientation im Verh. zur X-Orientation.
	/// </returns>
	internal double OrientierungRad() => Winkel.Orientierung(DeltaX(), DeltaY());
	/// <summary>
	/// Der Verlaufswinkel gemäß der trigonometrischen Definition misst die Y-Orientation im Verh. zur X-Orientation.
	/// </summary>
	/// <returns>
	/// Verlaufswinkel[rad]: Im UZS bezüglich der +X-Achse
	/// </returns>
	internal double OrientierungRad(byte dezimal) => Round(Winkel.Orientierung(DeltaX(), DeltaY()), dezimal);
	/// <summary>
	/// Direction angle folded by Winkel.Orientierung_QuadrantI_IV.
	/// </summary>
	internal double OrientierungRad_QuadratI_IV() => Winkel.Orientierung_QuadrantI_IV(DeltaX(), DeltaY());
	/// <param name="mitPosition">Ist <see langword="false"/>: Die Liniensegmentkoordinaten werden in der Matrix intern auf X0 | Y0 verschoben.</param>
	internal Matrix3x3 Orientierungsmat(bool mitPosition = true)
	{
		// For a unit vector, Y and X are the sine and cosine of the direction angle. They go to
		// DrehmatrixUmZ in that order, with P0 as translation, or default when mitPosition is
		// false.
		Vektor EV = ToVektor().Normiert();
		double y1 = EV.Y;
		double x = EV.X;
		return Matrix3x3.DrehmatrixUmZ(y1, x, mitPosition ? P0 : default);
	}
	#endregion InklinationRad
	/// <summary>
	/// Pairs the segment with its rounded parallelism index.
	/// </summary>
	public LinienParallelitaet Parallelitaet(byte dezimal) => new(this, ParallelitaetIndex(dezimal));
	/// <summary>
	/// Atan2 of (dy, dx) as folded by Winkel.Atan2_QuadrantI_IIexklEnde, rounded so that segments
	/// can be grouped as parallel by comparing this number.
	/// </summary>
	public double ParallelitaetIndex(byte dezimal) => Round(Winkel.Atan2_QuadrantI_IIexklEnde(DeltaY(), DeltaX()), dezimal);
	public static double ParallelitaetIndex(in Punkt p0, in Punkt p1_, byte dezimal) => Round(Winkel.Atan2_QuadrantI_IIexklEnde(p1_.Y - p0.Y, p1_.X - p0.X), dezimal);
	#region WinkelZuAnderer
	#region 0Bis_PI_
	/// <summary>
	/// Directed angle from this segment to l, in (−π, π].
	/// </summary>
	internal double RadWinkelMit(in Linie l) => Vorzeichenbehafteter_0bisPI_WinkelZu(l);
	internal double RadWinkelMit(in Linie l, byte dezimal) => Round(Vorzeichenbehafteter_0bisPI_WinkelZu(l), dezimal);
	/// <param name="absMinEingeschlossenerWinkel">
	/// <list type="table">
	/// <item><see langword="null"/> ist Default: Gerichteter Winkel von der Linie 0 zur Linie 1</item>
	/// <item><see langword="true"/> Kleinster eingeschlossener Winkel (≤PI/2)</item>
	/// <item><see langword="false"/> Größter eingeschlossener Winkel (≥PI/2)</item>
	/// </list>
	/// </param>
	internal double RadWinkelMit(in Linie l, Bool3states absMinEingeschlossenerWinkel)
	{
		// Undef skips the min/max choice and returns the directed angle.
		if(absMinEingeschlossenerWinkel == Bool3states.Undef)
			return RadWinkelMit(l);
		// gegenwinkel is the supplementary angle with the opposite sign. Example: winkel π/3 gives
		// −2π/3; winkel 0 gives π.
		double winkel = Vorzeichenbehafteter_0bisPI_WinkelZu(l);
		double absWinkel = Abs(winkel);
		double gegenwinkel = winkel == 0d ? PI : -(Sign(winkel) * (PI - absWinkel));
		// True picks the smaller magnitude: for π/3 it returns π/3. At exactly π/2 both magnitudes
		// are equal and the supplement is returned.
		if(absMinEingeschlossenerWinkel == Bool3states.True)
			return absWinkel < Abs(gegenwinkel) ? winkel : gegenwinkel;
		// Any other value (False) picks the larger magnitude: for π/3 it returns −2π/3.
		return absWinkel > Abs(gegenwinkel) ? winkel : gegenwinkel;
	}
	internal double RadwinkelMit(in Linie l, Bool3states absMinEingeschlossenerWinkel, byte dezimal) => Round(RadWinkelMit(l, absMinEingeschlossenerWinkel), dezimal);
	internal double KleinsterRadwinkelMit(in Linie l) => RadWinkelMit(l, Bool3states.True);
	internal double AbsRadwinkelMit(in Linie l, Bool3states absMinEingeschlossenerWinkel = Bool3states.Undef) => Abs(RadWinkelMit(l, absMinEingeschlossenerWinkel));
	/// <summary>
	/// Atan2(cross product, dot product) of the two direction vectors, in (−π, π]; positive when
	/// ende is turned counter-clockwise from this in a y-up frame. Example: (1,0) to (0,1) gives
	/// det 1, dot 0, so π/2.
	/// </summary>
	public double Vorzeichenbehafteter_0bisPI_WinkelZu(in Linie ende) => Atan2(Determinante(this, ende), DotProdukt(this, ende));
	/// <returns>Winkel [rad] im Bereich -PI, 0.</returns>
	internal double UZS_RadwinkelZu(in Linie ende)
	{
		// Non-positive angles are kept; positive ones are shifted by −π, i.e. measured to the
		// reversed direction of ende. π/2 becomes −π/2, and π/3 becomes −2π/3.
		double etalon = Vorzeichenbehafteter_0bisPI_WinkelZu(ende);
		return etalon <= 0d ? etalon : etalon - PI;
	}
	#endregion 0Bis_PI_
	#region N_PI_P
	/// <summary>
	/// Converts the directed angle with Winkel.OrientierungZuInklination.
	/// </summary>
	internal double GUZS_RadWinkelZu(in Linie end) => Winkel.OrientierungZuInklination(Vorzeichenbehafteter_0bisPI_WinkelZu(end));
	#endregion N_PI_P
	#endregion WinkelZuAnderer
	#region KosinusWinkel
	internal double CosinuswinkelMit(in Linie l2)
	{
		// Dot product of the two direction vectors.
		double div = this.DeltaX() * l2.DeltaX() + this.DeltaY() * l2.DeltaY();
		// Both lengths come from one vector square root of the squared lengths.
		Vector128<double> ssZucker = Vector128.Sqrt(Vector128.Create(Laengenquadrat(), l2.Laengenquadrat()));
		// Dot product divided by the product of the lengths, giving the cosine in [−1, 1]. If
		// either segment has zero length, both dot product and divisor are 0 and the result is
		// NaN.
		return div / ssZucker.Produkt();
	}
	public double AbsCosinuswinkelMit(in Linie l2) => Abs(CosinuswinkelMit(l2));
	internal double AbsCosinuswinkelMit(in Linie l2, byte dezimal) => Round(Abs(CosinuswinkelMit(l2)), dezimal);
	/// <summary>
	/// Requires a cosine near +1, so opposite directions (cosine −1) do not count as similar.
	/// </summary>
	[NichtVoelligGetestet]
	internal bool RichtungAehnelt(in Linie l2, RechtsoffenIntervall01stelle<double> absToleranz = default)
		=> CosinuswinkelMit(l2).EqualsApprox(1d, absToleranz.Wert);
	#endregion KosinusWinkel
	#endregion Winkel
	#region Laenge
	/// <summary>
	/// Euclidean length, √(dx² + dy²).
	/// </summary>
	public double Laenge() => Sqrt(Zahlen_.Quadrat(this.DeltaX()) + Zahlen_.Quadrat(this.DeltaY()));
	/// <summary>
	/// The out values receive the squared deltas, not the raw deltas; their sum is the returned
	/// squared length.
	/// </summary>
	internal double Laengenquadrat(out double dx, out double dy) => (dx = Zahlen_.Quadrat(DeltaX())) + (dy = Zahlen_.Quadrat(DeltaY()));
	/// <returns>Summe aus: (XLinie0 - XLinie1)ˆ2 + (YLinie0 - YLinie1)ˆ2</returns>
	public double Laengenquadrat() => Zahlen_.Quadrat(DeltaX()) + Zahlen_.Quadrat(DeltaY());
	/// <summary>
	/// Static form for deltas that are already at hand.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)] internal static double Laengenquadrat(double deltaX, double deltaY) => Zahlen_.Quadrat(deltaX) + Zahlen_.Quadrat(deltaY);
	/// <summary>
	/// Lengths of the four consecutive legs of the path p0→p1→p2→p3→p4, computed in one 256-bit
	/// square root.
	/// </summary>
	internal static Vector256<double> Streckenlaengen(in Punkt p0, in Punkt p1, in Punkt p2, in Punkt p3, in Punkt p4)
		=> Vector256.Sqrt(Vector256.Create(p0.AbstandsquadratZum(p1), p1.AbstandsquadratZum(p2), p2.AbstandsquadratZum(p3), p3.AbstandsquadratZum(p4)));
	/// <param name="p0">Startkoordinaten Linie0</param>
	/// <param name="p1">Endkoordinaten Linie0 == Startkoordinaten Linie1</param>
	/// <param name="p2">Endkoordinaten Linie1</param>
	internal static Vector128<double> Streckenlaengen(in Punkt p0, in Punkt p1, in Punkt p2)
	{
		// Both lanes start where their leg starts, so the second leg runs from p1 to p2.
		Vector256<double> startLinie0_1 = Vector256.Create(p0.X, p0.Y, p1.X, p1.Y);
		Vector256<double> ende0_1 = Vector256.Create(p1.X, p1.Y, p2.X, p2.Y);
		return Laengen(startLinie0_1, ende0_1);
	}
	public static Vector128<double> Laengen(in Punkt startLinie0, in Punkt endeLinie0, in Punkt startLinie1, in Punkt endeLinie1)
	{
		Vector256<double> start0_1 = Vector256.Create(startLinie0.X, startLinie0.Y, startLinie1.X, startLinie1.Y);
		Vector256<double> ende0_1 = Vector256.Create(endeLinie0.X, endeLinie0.Y, endeLinie1.X, endeLinie1.Y);
		return Laengen(start0_1, ende0_1);
	}
	[MethodImpl(MethodImplOptions.AggressiveInlining)] public static Vector128<double> Laengen(in Linie l0, in Linie l1) => Laengen(l0.P0, l0.P1, l1.P0, l1.P1);
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static Vector128<double> Laengen(in Vector256<double> startkoordinatenLinie0_Linien1, in Vector256<double> endkoordinatenLinie0_Linien1)
	{
		// Lanes hold (dx0, dy0, dx1, dy1). After squaring, the lower half sums to segment 0's
		// squared length and the upper half to segment 1's. Example: starts (0,0,1,1) and ends
		// (3,4,1,2) give squares (9,16,0,1), so the lengths are (5,1).
		Vector256<double> d = endkoordinatenLinie0_Linien1 - startkoordinatenLinie0_Linien1;
		Vector256<double> quadrat = d * d;
		return Vector128.Sqrt(Vector128.Create(quadrat.GetLower().Sum(), quadrat.GetUpper().Sum()));
	}
	#endregion Laengenquadrat
	#region FlaecheDreieck2D
	/// <summary>
	/// Signed triangle area of P0, P1, p3; the sign tells which side of the segment p3 lies on.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)] internal WertvorzeichenAngabe<double> Flaeche(in Punkt p3) => Dreieck.Flaeche(P0, P1, p3);
	#endregion FlaecheDreieck2D
	#region Bool-Abfragen
	/// <summary>
	/// Stops at the first collinear entry; an empty span gives false.
	/// </summary>
	internal bool KollinearMitEinerVon(in Span<Linie> linien)
	{
		for(int i = 0; i < linien.Length; i++)
			if(KollinearMit(linien[i]))
				return true;
		return false;
	}
	/// <summary>
	/// Both endpoints of l must be collinear with this segment, so a merely parallel, offset line
	/// fails.
	/// </summary>
	public bool KollinearMit(in Linie l) => Punkt.KollinearitaetBesteht(P0, P1, l.P0) && Punkt.KollinearitaetBesteht(P0, P1, l.P1);
	public bool KollinearMit(in Punkt p2) => Punkt.KollinearitaetBesteht(this.P0, this.P1, p2);
	public bool KollinearMit(in Punkt p2, byte dezimal) => Punkt.KollinearitaetBesteht(this.P0, this.P1, p2, dezimal);
	/// <summary>
	/// Turn direction of P0→P1→p2 as reported by Punkt.Orientation.
	/// </summary>
	public Orientierung Orientation(in Punkt p2) => Punkt.Orientation(P0, P1, p2);
	#endregion  Bool-Abfragen
	#region Methoden zur Liniendurchführung
	#region TransformationenAllgemein
	/// <summary>
	/// The translated segment uses the constructor default, so its Id becomes -1.
	/// </summary>
	public Linie VerschobenUm(in Vektor weg)
	{
		Punkt neuP0 = P0.VerschobenUm(weg);
		Punkt neuP1 = P1.VerschobenUm(weg);
		return new Linie(neuP0, neuP1);
	}
	/// <summary>
	/// Same shift from raw deltas; the Id also becomes -1.
	/// </summary>
	public Linie VerschobenUm(double dx, double dy)
	{
		Punkt neuP0 = new(P0.X + dx, P0.Y + dy);
		Punkt neuP1 = new(P1.X + dx, P1.Y + dy);
		return new Linie(neuP0, neuP1);
	}
	/// <summary>
	/// Returns only the shifted Y values of P0 and P1; X is left to the caller.
	/// </summary>
	internal (double, double) VerschobenYUmDelta(double delta) => (P0.Y + delta, P1.Y + delta);
	internal Linie VerschobenUmDeltaY(double delta)
	{
		Punkt neuP0 = new(P0.X, P0.Y + delta);
		Punkt neuP1 = new(P1.X, P1.Y + delta);
		return new Linie(neuP0, neuP1);
	}
	/// <summary>
	/// grenzeErmittler combines each shifted Y with its bound from y. Passing Math.Min with y =
	/// (5,5) clamps: a P0.Y of 4 shifted by 3 gives min(7, 5) = 5.
	/// </summary>
	internal Linie VerschobenUmDeltaY(double delta, (double, double) y, Func<double, double, double> grenzeErmittler)
	{
		Punkt neuP0 = new(P0.X, grenzeErmittler(P0.Y + delta, y.Item1));
		Punkt neuP1 = new(P1.X, grenzeErmittler(P1.Y + delta, y.Item2));
		return new Linie(neuP0, neuP1);
	}

	#region Überlagerung
	public Linie VereinigungMitProjektionVon(in Linie linie)
	{
		// Puts the other segment's endpoints on this segment's infinite line so that only their
		// position along it matters.
		Linie linieAufBasis1Projektiert = linie.OrthoProjektiertAuf(this);
		// If the projection produced NaN, the unprojected segment supplies the candidates instead.
		if(linieAufBasis1Projektiert.HasNaN())
			linieAufBasis1Projektiert = linie;
		Span<Punkt> kandidaten = [linieAufBasis1Projektiert.P0, linieAufBasis1Projektiert.P1];
		// diagonale tracks the squared length of the span built so far, starting with this
		// segment.
		var diagonale = this.Laengenquadrat();
		Punkt anfang = P0, ende = P1;
		bool erweitert = false;
		// A candidate farther from anfang than the current span becomes the new ende; otherwise,
		// if it is farther from ende, it becomes the new anfang. Example: this (0,0)→(4,0) and
		// candidates (3,0) and (6,0). (3,0) is 9 from anfang and 1 from ende, both not above 16,
		// so it is skipped. (6,0) is 36 > 16 from anfang, so ende becomes (6,0).
		foreach(ref Punkt kandidat in kandidaten)
		{
			double abstandVomAnfang = anfang.AbstandsquadratZum(kandidat);
			if(abstandVomAnfang > diagonale)
			{
				ende = kandidat;
				diagonale = abstandVomAnfang;
				erweitert = true;
			}
			else
			{
				double abstandVomEnde = ende.AbstandsquadratZum(kandidat);
				if(abstandVomEnde > diagonale)
				{
					anfang = kandidat;
					diagonale = abstandVomEnde;
					erweitert = true;
				}
			}
		}
		// Nothing stuck out, so this segment is returned with its own Id.
		if(!erweitert)
			return this;
		Linie vereinigung = new(anfang, ende);
		// The union gets Id -1 and is flipped if it points against this segment, which keeps the
		// original direction.
		return vereinigung.CosinuswinkelMit(this) < 0d ? vereinigung.Umgekehrt() : vereinigung;
	}
	#endregion Überlagerung
	#endregion TransformationenAllgemein
	/// <summary>
	/// Splits the total extension evenly between the two ends, pushing P0 backwards and P1
	/// forwards. A length of 4 with verlaengerung 2 becomes 6, with each end moved by 1. Id is
	/// kept.
	/// </summary>
	public Linie GedehntAnEnden(double verlaengerung)
	{
		Vektor EV = P0.EinheitsvektorZu(P1);
		double anteil = verlaengerung * 0.5;
		Punkt p0Neu = P0.NaechsterInEinheitsrichtung(EV.Umgekehrt(), anteil);
		Punkt p1Neu = P1.NaechsterInEinheitsrichtung(EV, anteil);
		return new Linie(p0Neu, p1Neu, Id);
	}
	/// <summary>
	/// Distances are the absolute values of Masz; the signs choose the direction. A positive value
	/// lengthens that end and a negative value shortens it. Example: a segment of length 10 with
	/// (+2, −3) becomes length 9.
	/// </summary>
	public Linie Gedehnt(Linealsprung extensionP0, Linealsprung extensionP1)
	{
		var dehnung = Vector128.Abs(Vector128.Create(extensionP0.Masz, extensionP1.Masz));
		Vektor eV = P0.EinheitsvektorZu(P1);
		bool verkehrt = false;
		// A positive P0 extension points the unit vector backwards, away from P1. verkehrt records
		// that it is currently reversed.
		if(extensionP0.Masz > 0)
		{
			eV = eV.Umgekehrt();
			verkehrt = true;
		}
		Punkt neu0 = P0.NaechsterInEinheitsrichtung(eV, dehnung[0]);
		// Flips the vector when needed so that P1 moves away from P0 for a positive value and
		// towards P0 for a negative one, whatever direction P0 used.
		if((extensionP1.Masz > 0 && verkehrt) || (extensionP1.Masz < 0 && !verkehrt))
			eV = eV.Umgekehrt();
		Punkt neu1 = P1.NaechsterInEinheitsrichtung(eV, dehnung[1]);
		return new Linie(neu0, neu1, Id);
	}
	/// <summary>
	/// Moves the node picked by griffknoten along the segment by the absolute distance of that node
	/// to schnittkante's line: outward when the signed distance is positive, inward otherwise. The
	/// other node stays fixed, and node order and Id are kept.
	/// </summary>
	[Obsolete("NichtGetestetAttribute")]
	internal Linie Gedehnt(in Linie schnittkante, BinaryNumSys griffknoten)
	{
		ref Punkt neuP0IstDehnpunkt = ref this[griffknoten];
		ref Punkt vomAndernNachNeu0 = ref this[Enum_.Flipped(griffknoten)];
		Linealsprung dehnung = new(neuP0IstDehnpunkt.AbstandZurGleichungVon(schnittkante));
		Vektor eV = dehnung.Masz > 0 ? vomAndernNachNeu0.EinheitsvektorZu(neuP0IstDehnpunkt) : neuP0IstDehnpunkt.EinheitsvektorZu(vomAndernNachNeu0);
		Punkt neuP = neuP0IstDehnpunkt.NaechsterInEinheitsrichtung(eV, Abs(dehnung.Masz));
		return griffknoten != BinaryNumSys.N0 ? new Linie(vomAndernNachNeu0, neuP, Id) : new Linie(neuP, vomAndernNachNeu0, Id);
	}
	/// <summary>
	/// Lengthens one end by deltaLaenge along the segment's direction: P1 forward for any
	/// griffknoten other than N0, otherwise P0 backwards. Id is kept.
	/// </summary>
	public Linie Ausgedehnt(double deltaLaenge, BinaryNumSys griffknoten) => griffknoten != BinaryNumSys.N0
		? new Linie(P0, P1.NaechsterInEinheitsrichtung(ToVektor().Normiert(), deltaLaenge), Id)
		: new Linie(P0.NaechsterInEinheitsrichtung(ToVektor().Umgekehrt().Normiert(), deltaLaenge), P1, Id);
	/// <summary>
	/// Rotates both nodes about zentrum. The result gets Id -1, unlike GedrehtUm, which keeps the
	/// Id.
	/// </summary>
	public Linie Gedreht(double angleRad, in Punkt zentrum)
	{
		Punkt neuP0 = P0.Gedreht(angleRad, false, zentrum);
		Punkt neuP1 = P1.Gedreht(angleRad, false, zentrum);
		return new Linie(neuP0, neuP1);
	}
	/// <summary>
	/// Mirrors both nodes across spiegellinie and keeps the Id.
	/// </summary>
	public Linie Gespiegelt(in Linie spiegellinie)
	{
		Punkt neuP0 = P0.GespiegeltAn(spiegellinie);
		Punkt neuP1 = P1.GespiegeltAn(spiegellinie);
		return new Linie(neuP0, neuP1, Id);
	}
	/// <summary>
	/// Keeps P0 and moves P1 to the weighted point: a weight of 0.25 on (0,0)→(8,0) gives
	/// (0,0)→(2,0).
	/// </summary>
	internal Linie Lerp(Intervall01stelle<double> gewichtung) => new Linie(P0, Zwischenstelle(gewichtung), Id);
	/// <summary>
	/// Starts a new segment at the chosen end and runs it away from this one: from P0 backwards, or
	/// from P1 forwards, for linienzugslaenge.
	/// </summary>
	public Linie NxtLinienzug([Absolutwert] double linienzugslaenge, bool vomP0) => vomP0
		? new Linie(P0, P0.NaechsterInEinheitsrichtung(ToVektor().Umgekehrt().Normiert(), linienzugslaenge), Id)
		: new Linie(P1, P1.NaechsterInEinheitsrichtung(ToVektor().Normiert(), linienzugslaenge), Id);
	/// <summary>
	/// Zwischen P0 und P1 einen Punkt ermitteln, genau in der Mitte von beiden
	/// </summary>
	public Punkt Mitte() => new((P0.X + P1.X) * 0.5, (P0.Y + P1.Y) * 0.5);
	#endregion Methoden zur Liniendurchführung
	#region LiniengeometrischeEigenschaften
	internal Punkt Zwischenstelle(Intervall01stelle<double> entfernungsanteil)
	{
		// Interpolates each coordinate with double.Lerp; fraction 0 gives P0 and 1 gives P1.
		return new Punkt(double.Lerp(P0.X, P1.X, (double)entfernungsanteil), double.Lerp(P0.Y, P1.Y, (double)entfernungsanteil));
	}
	/// <summary>
	/// Der größte Koordinatenwert der beiden Knoten auf der Achse <paramref name="koord"/>
	/// </summary>
	public double MaxValueBy(Ebenenachse koord) => koord != Ebenenachse.X ? Max(P0.Y, P1.Y) : Max(P0.X, P1.X);
	/// <param name="inXSI">true: Bereich der X-Koordinaten<para/>false: Bereich der Y-Koordinaten</param>
	public Range Bereich(bool inXSI) => inXSI ? Range.New_Checked(P0.X, P1.X) : Range.New_Checked(P0.Y, P1.Y);
	/// <summary>
	/// Zu einer nichtdiagonalen Linie wird ein halbesorthogonaleOffset-dickes Rechteck errichtet
	/// </summary>
	/// <param name="halbesorthogonaleOffset">Zum Verständnis: Von der Mitte zur Kante</param>
	internal unsafe Rechteck Rahmen(int halbesorthogonaleOffset)
	{
		// Axis-aligned segments give a rectangle with sorted bounds, widened by the offset on both
		// sides. Example: (0,0)→(10,0) with offset 2 spans x 0..10 and y −2..2.
		if(IsVertical())
			return P0.Y <= P1.Y
				? new Rechteck(P0.X - halbesorthogonaleOffset, P0.X + halbesorthogonaleOffset, P0.Y, P1.Y)
				: new Rechteck(P0.X - halbesorthogonaleOffset, P0.X + halbesorthogonaleOffset, P1.Y, P0.Y);
		else if(IsHorizontal())
			return P0.X <= P1.X
				? new Rechteck(P0.X, P1.X, P0.Y - halbesorthogonaleOffset, P0.Y + halbesorthogonaleOffset)
				: new Rechteck(P1.X, P0.X, P0.Y - halbesorthogonaleOffset, P0.Y + halbesorthogonaleOffset);
		// Any other slope builds the rectangle from four corners, each node shifted both ways
		// along the unit normal. The corners live in a four-element stack buffer.
		Vektor EV = ToVektor().Perpendikular().Normiert();
		Vektor EVumgekehrt = EV.Umgekehrt();
		Punkt* r = stackalloc Punkt[4];
		r[0] = P0.NaechsterInEinheitsrichtung(EV, halbesorthogonaleOffset);
		r[1] = P0.NaechsterInEinheitsrichtung(EVumgekehrt, halbesorthogonaleOffset);
		r[2] = P1.NaechsterInEinheitsrichtung(EV, halbesorthogonaleOffset);
		r[3] = P1.NaechsterInEinheitsrichtung(EVumgekehrt, halbesorthogonaleOffset);
		return new Rechteck(new Span<Punkt>(r, 4));
	}
	/// <summary>
	/// Builds an oriented rectangle with this segment as its axis.
	/// </summary>
	public OrientRechteck AlsUmschlagsachse(double umschlagshoehe) => new(in this, umschlagshoehe);
	[NichtVoelligGetestet]
	internal OrientRechteck AlsUmschlagsachse(double umschlagshoehe, bool p0zuP1zuHoehenrichtungImUZS = false)
	{
		// Shifts the axis by half the height to the side the flag selects, then builds the
		// rectangle from the shifted line with the full height.
		var linie = Offset(umschlagshoehe * 0.5, p0zuP1zuHoehenrichtungImUZS);
		return new OrientRechteck(linie, umschlagshoehe);
	}
	#endregion LiniengeometrischeEigenschaften
	#region Vergleichen
	/// <summary>
	/// Collects all four endpoints and lets Distinct_ drop duplicates from the list. A count below
	/// 2·Knotenanzahl = 4 means at least two endpoints coincide, including when one segment has
	/// zero length.
	/// </summary>
	internal bool JeKante1LinieErzwingen(in Linie linie, out List<Punkt> distinctPts)
	{
		distinctPts = [P0, P1, linie.P0, linie.P1];
		distinctPts.Distinct_();
		return distinctPts.Count < Knotenanzahl * 2;
	}
	/// <param name="distinctPts">distinct Points</param>
	internal bool HatGemeinsamenKnotenMit(in Linie linie, out List<Punkt> distinctPts)
	{
		distinctPts = [P0, P1, linie.P0, linie.P1];
		distinctPts.Distinct_();
		return distinctPts.Count < Knotenanzahl * 2;
	}
	/// <summary>
	/// Exact equality of any node pair, with no list allocation.
	/// </summary>
	public bool HatGemeinsamenKnotenMit(in Linie linie2) => P0.Equals(linie2.P0) || P0.Equals(linie2.P1) || P1.Equals(linie2.P0) || P1.Equals(linie2.P1);
	#endregion

	#region Kopier- und Reihungsmethodik
	#region Umgekehrt
	/// <summary>
	/// Swaps the nodes; the reversed segment gets Id -1.
	/// </summary>
	public Linie Umgekehrt() => new(P1, P0);
	#endregion Umgekehrt
	#endregion Kopier- und Reihungsmethodik
	#region Perpendikularitaet
	public Linie GedrehtUm(double angleRad, in Punkt zentrum)
	{
		Punkt neuP0 = P0.Gedreht(angleRad, false, zentrum);
		Punkt neuP1 = P1.Gedreht(angleRad, false, zentrum);
		return new Linie(neuP0, neuP1, Id);
	}
	/// <summary>
	/// Uses the absolute distance from seite to this line, so the offset copy passes through
	/// seite's parallel. Example: (0,0)→(10,0) with seite (3,5) lands on y = 5.
	/// </summary>
	public Linie Offset(in Punkt seite) => Offset(Abs(seite.AbstandZurGleichungVon(this)), seite);
	public Linie Offset(double entfernung, in Punkt seite)
	{
		Vektor perpei;
		Vektor PVektorj;
		// Whether P0, P1 and seite run clockwise picks which perpendicular is used, so the shift
		// goes towards seite.
		perpei = ToVektor().Perpendikular(Punkt.SindImUZS(P0, P1, seite));
		PVektorj = perpei.Normiert();
		Punkt p0Offs = P0.NaechsterInEinheitsrichtung(PVektorj, entfernung);
		Punkt p1Offs = P1.NaechsterInEinheitsrichtung(PVektorj, entfernung);
		return new Linie(p0Offs, p1Offs, Id);
	}
	public Linie Offset(double entfernung, bool p0zuP1zuOffsetsp0ImUZS = false)
	{
		Vektor perpdk;
		Vektor PVektor;
		// The flag picks the perpendicular; the distance is applied as given, so a negative
		// entfernung shifts to the other side.
		perpdk = ToVektor().Perpendikular(p0zuP1zuOffsetsp0ImUZS);
		PVektor = perpdk.Normiert();
		var p0Offs = P0.NaechsterInEinheitsrichtung(PVektor, entfernung);
		var p1Offs = P1.NaechsterInEinheitsrichtung(PVektor, entfernung);
		return new Linie(p0Offs, p1Offs, Id);
	}
	#endregion PerpendikularitaetBerechnung
	#region Konvertierung in 3D
	/// <summary>
	/// Moves each node into 3D along richtungEV by tiefe; the 3D segment is built without passing
	/// this Id.
	/// </summary>
	public Linie3D ExtrudiertInEinheitsrichtung(in Vektor3D richtungEV, double tiefe)
	{
		Punkt3D Pt3DNeu0 = P0.NaechsterInEinheitsrichtung(richtungEV, tiefe);
		Punkt3D Pt3DNeu1 = P1.NaechsterInEinheitsrichtung(richtungEV, tiefe);
		return new Linie3D(Pt3DNeu0, Pt3DNeu1);
	}
	/// <summary>
	/// Both nodes get the same z. The Id defaults to 0 here, not the -1 used in 2D.
	/// </summary>
	public Linie3D To3D(double z = 0d, int id = 0) => new(P0.ToPunkt3D(z), P1.ToPunkt3D(z), id);
	#endregion Konvertierung in 3D
	#region Konvertierung in Vektor
	/// <summary>
	/// Direction vector P0→P1, not normalised.
	/// </summary>
	public Vektor ToVektor() => new(P1.X - P0.X, P1.Y - P0.Y);
	public Vektor3D ToVektor3D() => new(P1.X - P0.X, P1.Y - P0.Y, 0d);
	public Vektor3D Vektor3D_EV() => ToVektor3D().Normiert();
	/// <summary>
	/// Points away from node: forward from P0, backwards from P1, and forward for any other point.
	/// </summary>
	public Vektor3D ToVektor3DFromNode(in Punkt node) => node.Equals(P0) ? new Vektor3D(P1.X - P0.X, P1.Y - P0.Y, 0d)
		: node.Equals(P1) ? new Vektor3D(P0.X - P1.X, P0.Y - P1.Y, 0d) : ToVektor3D();
	#endregion Konvertierung in Vektor
	#region Konvertierung in OrthoLinie
	/// <summary>
	/// Any non-zero DeltaX makes a horizontal OrthoLinie at P0.Y, and P1.Y is not used. Only equal
	/// X gives a vertical one at P0.X. New_Checked receives the end values in either order.
	/// </summary>
	public OrthoLinie ToOrthoLinie()
		=> P0.X != P1.X
		? new OrthoLinie(P0.Y, Grenzwerte<double>.New_Checked(P1.X, P0.X))
		: new OrthoLinie(P0.X, Grenzwerte<double>.New_Checked(P1.Y, P0.Y), true);
	#endregion Konvertierung in OrthoLinie
	#region Konvertierung in Trapez
	/// <summary>
	/// NEUE FORM BILDEN!<para/>
	/// Wenn die Form nicht gebildet werden kann, null!
	/// </summary>
	/// <param name="projVonMax">false: Die Größen LaengsMin und LaengsMax des Trapezes werden anschließend überschrieben</param>
	internal unsafe Trapez FormDabei(bool vertikal, bool projVonMax)
	{
		// The selectors are fixed to the X axis: aAchse reads X and orthI reads the cross
		// coordinate. vertikal is only passed through to Trapez.
		var amin = Punkt.KoordSelektor(Ebenenachse.X);
		Func<Punkt, double> aAchse = amin.Item1, orthI = amin.Item2;

		double anschlagMin, anschlagDrauf;

		// Orders the nodes by X so that index 0 is the node with the smaller X.
		Span<Punkt> ptsAusXsiMinNach0 = aAchse(P0) <= aAchse(P1) ? stackalloc Punkt[] { P0, P1 } : stackalloc Punkt[] { P1, P0 };

		ref Punkt ausXsiMin = ref ptsAusXsiMinNach0[0];
		ref Punkt aufXsiMax = ref ptsAusXsiMinNach0[1];
		anschlagMin = orthI(ausXsiMin);
		anschlagDrauf = orthI(aufXsiMax);

		// A horizontal segment (equal cross values) cannot form the trapezoid and returns null.
		// Example: (0,5)→(4,2) yields Trapez(0, 4, 5, 3, 2, 2, vertikal), and (0,2)→(4,5) yields
		// Trapez(0, 4, 2, 2, 5, 3, vertikal).
		Trapez trapez;
		if(anschlagMin > anschlagDrauf)
			trapez = new Trapez(aAchse(ausXsiMin), aAchse(aufXsiMax), anschlagMin, anschlagMin - anschlagDrauf, anschlagDrauf, anschlagDrauf, vertikal);
		else if(anschlagMin < anschlagDrauf)
			trapez = new Trapez(aAchse(ausXsiMin), aAchse(aufXsiMax), anschlagMin, anschlagMin, anschlagDrauf, anschlagDrauf - anschlagMin, vertikal);
		else
			return null;
		// With projVonMax the trapezoid is returned as built. Otherwise the longitudinal limits on
		// both sides are reset from one side's values, with the side chosen by whether
		// LaengsminQmin equals LaengsmaxQmin.
		if(projVonMax)
			return trapez;
		if(trapez.LaengsminQmin == trapez.LaengsmaxQmin)
		{
			trapez.ResetLaengsMinAm(true, trapez.LaengsminQmax, false);
			trapez.ResetLaengsMaxAm(true, trapez.LaengsmaxQmax, false);
			trapez.ResetLaengsMinAm(false, trapez.LaengsmaxQmax, false);
			trapez.ResetLaengsMaxAm(false, trapez.LaengsmaxQmax, false);
		}
		else
		{
			trapez.ResetLaengsMinAm(false, trapez.LaengsminQmin, false);
			trapez.ResetLaengsMaxAm(false, trapez.LaengsmaxQmin, false);
			trapez.ResetLaengsMinAm(true, trapez.LaengsmaxQmin, false);
			trapez.ResetLaengsMaxAm(true, trapez.LaengsmaxQmin, false);
		}
		return trapez;
	}
	#endregion Konvertierung in Trapez
	#region VerhältnisseZweierLinien
	internal bool IsParallelTo(in Linie l, RechtsoffenIntervall01stelle<double> toleranz) => IsParallelTo(l, toleranz, out _);
	internal bool IsParallelTo(in Linie l, RechtsoffenIntervall01stelle<double> toleranz, out bool gleichlaeufig)
	{
		double kosWinkel = CosinuswinkelMit(l);
		// Parallel when |cos| lies within toleranz of 1, which covers both same and opposite
		// directions.
		bool res = Math.Abs(kosWinkel).EqualsApprox(1d, toleranz.Wert);
		// gleichlaeufig is set when the cosine is positive, that is for same directions.
		gleichlaeufig = res && Math.Sign(kosWinkel) == 1;
		return res;
	}
	/// <summary>
	/// Rounds |cos| to the given number of places and demands exactly 1. With 2 places, a cosine of
	/// 0.996 rounds to 1.00 and counts as parallel.
	/// </summary>
	public bool IsParallelTo(in Linie l, HexadezNumSys dezimal = HexadezNumSys.N2) => AbsCosinuswinkelMit(l, (byte)dezimal) == 1d;
	/// <summary>
	/// Only exact horizontal or vertical segments can match; sloped or zero-length ones give false.
	/// </summary>
	public bool IsParallelTo(OrthoLinie linie2)
	{
		if(IsHorizontal())
			return !linie2.IsVert;
		return IsVertical() && linie2.IsVert;
	}
	/// <summary>
	/// Axis cases are tested exactly first, so a horizontal this matches any linie2 with equal Y
	/// even at zero length. Everything else falls back to the rounded cosine test.
	/// </summary>
	internal bool IsParallelZu(in Linie linie2, HexadezNumSys dezimal = HexadezNumSys.N2)
	{
		if(IsHorizontal())
			return linie2.P0.Y == linie2.P1.Y;
		if(linie2.IsHorizontal())
			return P0.Y == P1.Y;
		if(IsVertical())
			return linie2.P0.X == linie2.P1.X;
		if(linie2.IsVertical())
			return P0.X == P1.X;
		return IsParallelTo(linie2, dezimal);
	}
	/// <summary>
	/// Same axis orientation and the same cross coordinate, i.e. lying on the same axis line.
	/// </summary>
	public bool IsAxialTo(OrthoLinie linie2)
	{
		if(IsHorizontal() && !linie2.IsVert)
			return P0.Y == linie2.Quer;
		return IsVertical() && linie2.IsVert && P0.X == linie2.Quer;
	}
	/// <summary>
	/// Exact zero area, so p has to lie on the infinite line with no tolerance.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)] public bool IsAxialTo(in Punkt p) => Dreieck.Flaeche(P0, P1, p).Rohwert == 0d;
	#endregion VerhältnisseZweierLinien
	#region weitereInstanzstandortEigenschaften
	/// <summary>
	/// Both nodes of this segment must lie within the other pair's Y range.
	/// </summary>
	internal bool ImYBereich(in Punkt p0, in Punkt p1) => P0.Y.IsZwischenT(p0.Y, p1.Y) && P1.Y.IsZwischenT(p0.Y, p1.Y);
	internal bool ImYBereich(in Linie l) => P0.Y.IsZwischenT(l.P0.Y, l.P1.Y) && P1.Y.IsZwischenT(l.P0.Y, l.P1.Y);
	internal bool ImXBereich(in Punkt p0, in Punkt p1) => P0.X.IsZwischenT(p0.X, p1.X) && P1.X.IsZwischenT(p0.X, p1.X);
	#endregion weitereInstanzstandortEigenschaften
	#region Orientation
	/// <returns>Alle irgendwo -X Lage</returns>
	internal bool IstLinksZu(in Punkt p0, in Punkt p1) => P0.X < p0.X && P0.X < p1.X && P1.X < p0.X && P1.X < p1.X;
	/// <returns>Alle irgendwo -X Lage</returns>
	internal bool IstLinksZu(in Linie l) => P0.X < l.P0.X && P0.X < l.P1.X && P1.X < l.P0.X && P1.X < l.P1.X;
	#endregion Orientation
	#region Beziehungsverhalten
	/// <summary>
	/// Needs parallel segments whose connectors P0→linie2.P0 and P1→linie2.P1 are
	/// near-perpendicular. Rounding |cos| to 0 places counts any value up to 0.5 as 0, i.e. angles
	/// of 60° or more. A zero-length connector gives NaN and is not counted.
	/// </summary>
	public bool IsOffsetTo(in Linie linie2, bool auchUmgekehrtChecken = false)
	{
		if(!IsParallelTo(linie2))
			return false;
		int ctr = 0;
		if(AbsCosinuswinkelMit(new Linie(P0, linie2.P0), 0) == 0d)
			ctr++;
		if(AbsCosinuswinkelMit(new Linie(P1, linie2.P1), 0) == 0d)
			ctr++;
		// With auchUmgekehrtChecken the crossed pairing P0→linie2.P1, P1→linie2.P0 is tried as
		// well, for an oppositely directed partner.
		if(!auchUmgekehrtChecken)
			return ctr == 2;
		if(ctr == 2)
			return true;
		if(AbsCosinuswinkelMit(new Linie(P0, linie2.P1), 0) == 0d && AbsCosinuswinkelMit(new Linie(P1, linie2.P0), 0) == 0d)
			return true;
		return false;
	}
	internal double AbstandsquadratZur(in Linie linie2)
	{
		// Minimum of the four endpoint-to-other-segment squared distances, reduced in pairs with
		// Vector128.Min and then with a scalar Min.
		var d = Vector128.Min(
			Vector128.Create(P0.AbstandsquadratZur(linie2), P1.AbstandsquadratZur(linie2)),
			Vector128.Create(linie2.P0.AbstandsquadratZur(this), linie2.P1.AbstandsquadratZur(this)));
		return Min(d[0], d[1]);
	}
	/// <summary>
	/// linien must not be empty, because entry 0 seeds the minimum. Ties keep the earlier entry;
	/// iLinieDabei reports the winner, and the return value is the square root of the best squared
	/// distance.
	/// </summary>
	internal double AbsAbstandZu(Span<Linie> linien, out Indexfolge iLinieDabei)
	{
		double quadrierterMin = AbstandsquadratZur(linien[0]);
		iLinieDabei = new Indexfolge(linien.Length, 0);
		for(Indexfolge i = iLinieDabei.SchleifenweiseInkrementiert(); i.Leiter < linien.Length; i = i.SchleifenweiseInkrementiert())
		{
			double test0 = AbstandsquadratZur(linien[(int)i.Leiter]);
			if(test0 < quadrierterMin)
			{
				quadrierterMin = test0;
				iLinieDabei = i;
			}
		}
		return Sqrt(quadrierterMin);
	}
	/// <summary>
	/// These three use P0 only, which gives the common distance only when the segments are truly
	/// parallel.
	/// </summary>
	public double AbstandsquadratZurParallele(in Linie parallele) => P0.AbstandsquadratZurGleichungVon(parallele);
	public double AbstandZurParallele(in Linie parallele) => P0.AbstandZurGleichungVon(parallele);
	public double AbsAbstandZurParallelLinie(in Linie paraLine2) => P0.AbsAbstandZurGleichungVon(paraLine2);

	/// <summary>
	/// Smaller of the two node distances to linie's infinite line.
	/// </summary>
	public double KurzesterAbsAbstandZur(in Linie linie) => Min(P0.AbsAbstandZurGleichungVon(linie), P1.AbsAbstandZurGleichungVon(linie));
	internal double KurzesterAbsAbstandsquadratZur(in Linie linie)
	{
		// Both node squared distances are reduced to their minimum in one vector step.
		var quadrat = Vector128.Abs(Vector128.Create(P0.AbstandsquadratZurGleichungVon(linie), P1.AbstandsquadratZurGleichungVon(linie)));
		return quadrat.Min();
	}
	/// <summary>
	/// Each lane holds, for one of l0..l3, the smaller of the P0 and P1 squared distances to that
	/// line.
	/// </summary>
	internal Vector256<double> KurzesteAbsAbstandsquadrateZur(in Linie l0, in Linie l1, in Linie l2, in Linie l3)
		=> Vector256.Min(
			Vector256.Abs(Vector256.Create(P0.AbstandsquadratZurGleichungVon(l0), P0.AbstandsquadratZurGleichungVon(l1), P0.AbstandsquadratZurGleichungVon(l2), P0.AbstandsquadratZurGleichungVon(l3))),
			Vector256.Abs(Vector256.Create(P1.AbstandsquadratZurGleichungVon(l0), P1.AbstandsquadratZurGleichungVon(l1), P1.AbstandsquadratZurGleichungVon(l2), P1.AbstandsquadratZurGleichungVon(l3))));
	/// <summary>
	/// Dot product of p's offset from the chosen node with the unnormalised direction, so the value
	/// scales with the segment length. Example: P0 (0,0), P1 (2,0), p (3,1) gives 6 from P0 and 2
	/// from P1. Positive means ahead along P0→P1.
	/// </summary>
	internal WertvorzeichenAngabe<double> AusgerichteterAbstandZum(in Punkt p, bool vomP0) => vomP0
			? new WertvorzeichenAngabe<double>((p.X - P0.X) * (P1.X - P0.X) + (p.Y - P0.Y) * (P1.Y - P0.Y), Vorzeichen.AUS) //Pt3 auf die Linie P0 --> P1 projezieren
			: new WertvorzeichenAngabe<double>((p.X - P1.X) * (P1.X - P0.X) + (p.Y - P1.Y) * (P1.Y - P0.Y), Vorzeichen.AUS);
	/// <summary>
	/// Ties go to P1.
	/// </summary>
	public Punkt NaehesterKnotenZum(in Punkt p) => P1.AbstandsquadratZum(p) > P0.AbstandsquadratZum(p) ? P0 : P1;
	/// <summary>
	/// Ties give N1.
	/// </summary>
	public BinaryNumSys NaehesterIKnotenZum(in Punkt p) => P1.AbstandsquadratZum(p) > P0.AbstandsquadratZum(p) ? BinaryNumSys.N0 : BinaryNumSys.N1;
	#region Parallele
	#region VerschiebungZurParallelitätMitDurchschnittswert
	/// <summary>
	/// Drops both nodes perpendicularly onto linie's infinite line; the Id of this segment is kept.
	/// </summary>
	internal Linie OrthoProjektiertAuf(in Linie linie)
	{
		Punkt neuP0 = P0.ProjektionAufGleichungVon(linie);
		Punkt neuP1 = P1.ProjektionAufGleichungVon(linie);
		return new Linie(neuP0, neuP1, Id);
	}
	#endregion VerschiebungZurParallelitätMitDurchschnittswert
	#endregion Parallele
	#region Path, Punktfolge
	/// <summary>
	/// Only checks that both nodes are inside, so a segment that leaves and re-enters a concave
	/// polygon still passes.
	/// </summary>
	public bool IsLautEinfachemCheckIm(Span<Punkt> polygon) => P0.IsInside(polygon, false) && P1.IsInside(polygon, false);
	public bool IsLautEinfachemCheckIm(Span<Linie> polygon, in Rechteck bBox, bool checkPointOnPoly = true) => P0.IstIm(polygon, bBox, checkPointOnPoly, true) && P1.IstIm(polygon, bBox, checkPointOnPoly, true);
	[NichtVoelligGetestet]
	internal bool IsVoelligIm(Span<Punkt> polygon, bool checkPointOnPoly = true)
		=> P0.IsInside(polygon, checkPointOnPoly) && P1.IsInside(polygon, checkPointOnPoly) && HatSegmentIm(polygon);
	/// <summary>
	/// True if either node lies in the band between the two parallels.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal bool HatKnotenImTrapez(in Linie gleichrichtParallele1, in Linie gleichrichtParallele2, bool ptAnKanteGiltAlsDrinnen = true, short dezimal = 3)
		=> P0.IsImTrapez(gleichrichtParallele1, gleichrichtParallele2, ptAnKanteGiltAlsDrinnen, dezimal)
		|| P1.IsImTrapez(gleichrichtParallele1, gleichrichtParallele2, ptAnKanteGiltAlsDrinnen, dezimal);
	/// <summary>
	/// Two horizontal or two vertical segments use the axis-aligned path (True for horizontal,
	/// Contra for vertical). Other segments project linie2 onto this one and test contact with a
	/// distance tolerance of 0.01.
	/// </summary>
	internal (bool, Linie) UebergreifenderTeilMit(in Linie linie2, bool getUeberlap = true)
	{
		if(IsHorizontal() && linie2.IsHorizontal())
			return Ortholinien_UebergreifenderTeilMit(linie2, Bool3states.True, getUeberlap);
		if(IsVertical() && linie2.IsVertical())
			return Ortholinien_UebergreifenderTeilMit(linie2, Bool3states.Contra, getUeberlap);
		return ParallelenBeruehrenSich(this, linie2.OrthoProjektiertAuf(this), getUeberlap, 0.01);
	}
	public bool Uebergreift(in Linie linie2) => UebergreifenderTeilMit(linie2, false).Item1;
	/// <summary>
	/// Non-parallel segments give false without any contact test.
	/// </summary>
	public bool ParallelZuUndUebergreift(in Linie linie2)
	{
		if(IsHorizontal())
			return linie2.IsHorizontal() && Ortholinien_UebergreifenderTeilMit(linie2, Bool3states.True, false).Item1;
		if(IsVertical())
			return linie2.IsVertical() && Ortholinien_UebergreifenderTeilMit(linie2, Bool3states.Contra, false).Item1;
		if(IsParallelTo(linie2))
			return ParallelenBeruehrenSich(this, linie2.OrthoProjektiertAuf(this)).Item1;
		return false;
	}
	/// <summary>
	/// Returns the contact flag with the length of the overlap segment.
	/// </summary>
	internal static (bool, double) ParallelenBeruehrenSich(in Linie linie1, in Linie linie2)
	{
		var (beruehren, ueberlap) = ParallelenBeruehrenSich(linie1, linie2, true, 0.01);
		return (beruehren, ueberlap.Laenge());
	}
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static (bool, Linie) ParallelenBeruehrenSich(in Linie linie1, in Linie linie2, bool getUeberlap = true, double abstandtoleranzZurLinie = 0.01)
	{
		// Three slots: linie2's endpoints on linie1 are tested first, then linie1's endpoints on
		// linie2. linie1.P1 is only tested while a slot is free.
		Span<Punkt> beruehrpunkte = stackalloc Punkt[3];
		int anzahl = 0;
		if(linie2.P0.IsAn_(linie1, abstandtoleranzZurLinie))
			beruehrpunkte[anzahl++] = linie2.P0;
		if(linie2.P1.IsAn_(linie1, abstandtoleranzZurLinie))
			beruehrpunkte[anzahl++] = linie2.P1;
		if(linie1.P0.IsAn_(linie2, abstandtoleranzZurLinie))
			beruehrpunkte[anzahl++] = linie1.P0;
		if(anzahl < beruehrpunkte.Length && linie1.P1.IsAn_(linie2, abstandtoleranzZurLinie))
			beruehrpunkte[anzahl++] = linie1.P1;
		// Fewer than two contact points means no shared stretch; the default tuple is (false,
		// default).
		if(anzahl < 2)
			return default;
		if(!getUeberlap)
			return (true, default);
		Linie ueberlap = new(beruehrpunkte[0], beruehrpunkte[1], linie1.Id);
		// With three points, the longest of the three pairs becomes the overlap. Example: linie1
		// (0,0)→(10,0) and linie2 (4,0)→(14,0) collect (4,0) and (10,0), so the overlap is
		// (4,0)→(10,0).
		if(anzahl > 2)
		{
			Linie kandidat = new(beruehrpunkte[1], beruehrpunkte[2], linie1.Id);
			if(kandidat.Laengenquadrat() > ueberlap.Laengenquadrat())
				ueberlap = kandidat;
			kandidat = new(beruehrpunkte[0], beruehrpunkte[2], linie1.Id);
			if(kandidat.Laengenquadrat() > ueberlap.Laengenquadrat())
				ueberlap = kandidat;
		}
		return (true, ueberlap);
	}
	/// <summary>
	/// Stops at the first parallel, overlapping entry; an empty array gives false.
	/// </summary>
	internal bool ParallelZuUndUebergreiftEinerVon(Linie[] linien)
	{
		for(int i = 0; i < linien.Length; i++)
			if(ParallelZuUndUebergreift(linien[i]))
				return true;
		return false;
	}
	internal static bool ParallelKontaktUeberlapBesteht(in LinienParallelitaet linie0, in LinienParallelitaet linie2, double minUeberlaplaenge)
	{
		// Requires equal rounded parallelism first, then contact with an overlap of at least
		// minUeberlaplaenge.
		if(linie0.Parallelitaet != linie2.Parallelitaet)
			return false;
		var (beruehren, ueberlaplaenge) = ParallelenBeruehrenSich(linie0.Linie, linie2.Linie);
		return beruehren && ueberlaplaenge >= minUeberlaplaenge;
	}
	public Geradengleichung Gleichung(Gleichungsform format = Gleichungsform.Inhomogen) => new(P0, P1, format);
	internal Rechtdreieck Streckengleichung() => new(P0, P1);
	#region Koordinatellineare Entlängung eines vorhandenen Liniensegments
	/// <summary>
	/// Divides the length into anzahlSegmente equal parts and places the points centred.
	/// </summary>
	public List<Punkt> SegmenteNachAnzahl(short anzahlSegmente) => Segmentierungspunkte(Laenge() / anzahlSegmente, 0d, true, default);
	public List<Punkt> Segmentierungspunkte(double einzelsegmentlaenge, double startoffsetdistanzAblinienanfang = 0d, bool zentrierenImPoly = true, RechtsoffenIntervall01stelle<double> absWegVonNullAusrichtungFuerFachanzahl = default)
	{
		// Unit direction together with the segment length from a single normalisation.
		Vektor EV = ToVektor().Normiert(out double laenge);
		int anzahl = Segmentierung<double>.Teilungsstellenanzahl(startoffsetdistanzAblinienanfang, einzelsegmentlaenge, laenge, absWegVonNullAusrichtungFuerFachanzahl);
		(byte nachkommastellenX, byte nachkommastellenY) = BamStabfelder.StabkoordsAnzNkommast;
		Punkt p;
		if(zentrierenImPoly)
		{
			// restdistanz is the length left after the point spacing. Example: length 10, spacing
			// 3 and a count of 4 leave 1, so with offset 0 the points sit at 0.5, 3.5, 6.5 and
			// 9.5.
			double restdistanz = laenge - (anzahl - 1) * einzelsegmentlaenge;
			p = restdistanz > 0d ? P0.NaechsterInEinheitsrichtung(EV, startoffsetdistanzAblinienanfang + restdistanz * 0.5) : P0;
			// The count is recomputed over the shortened length so that the centred points still
			// fit.
			anzahl = Segmentierung<double>.Teilungsstellenanzahl(startoffsetdistanzAblinienanfang, einzelsegmentlaenge, laenge - restdistanz, absWegVonNullAusrichtungFuerFachanzahl);
		}
		else
		{
			// Uncentred, the first point sits at the offset. An offset of exactly 0 is replaced by
			// a small step from AufrundungsMaxKomplementNachNachkommastelle at the X precision.
			p = P0.NaechsterInEinheitsrichtung(EV, startoffsetdistanzAblinienanfang == 0d ? Genauigkeitssteuerung_.AufrundungsMaxKomplementNachNachkommastelle<double>((HexadezNumSys)nachkommastellenX) : startoffsetdistanzAblinienanfang);
		}
		// Only the start point is rounded to the configured decimal places; later points step from
		// it.
		p = p.Gerundet(nachkommastellenX, nachkommastellenY);
		List<Punkt> punkte = new(anzahl);
		// SetCount sizes the list up front so that it can be filled through a span without Add
		// calls.
		CollectionsMarshal.SetCount(punkte, anzahl);
		Span<Punkt> punkteSpan = CollectionsMarshal.AsSpan(punkte);
		double weg = 0d;
		// Equally spaced points along the unit direction, starting at p with spacing
		// einzelsegmentlaenge.
		for(int i = 0; i < punkteSpan.Length; i++)
		{
			punkteSpan[i] = p.NaechsterInEinheitsrichtung(EV, weg);
			weg += einzelsegmentlaenge;
		}
		return punkte;
	}
	#endregion Koordinatellineare Entlängung eines vorhandenen Liniensegments
	internal bool HatEinSegmentIm(Polygon polygon) => HatSegmentIm(polygon.Knoten);
	public bool HatSegmentIm(Span<Punkt> polygon, [Zustandsänderung("")] SpanInstanz<Punkt> schnittstellenLinieAnKanten = default)
		=> HatEinSegmentIm(polygon, out _, schnittstellenLinieAnKanten);
	/// <summary>
	/// isVoelligDrinnen becomes true only when there are no crossings and both endpoints are
	/// inside.
	/// </summary>
	internal bool HatEinSegmentIm(Span<Punkt> polygon, out bool isVoelligDrinnen, [Zustandsänderung("")] SpanInstanz<Punkt> schnittstellenLinieAnKanten = default)
	{
		Span<Punkt> schnittsPts = schnittstellenLinieAnKanten.Span;
		isVoelligDrinnen = false;
		// Crossings are computed here only when the caller supplied none and did not mark the span
		// as instantiated.
		if(schnittsPts.Length == 0 && !schnittstellenLinieAnKanten.Instanziiert)
			schnittsPts = CollectionsMarshal.AsSpan(SchnittpunkteAm(polygon));
		if(schnittsPts.Length == 0)
			return isVoelligDrinnen = IsLautEinfachemCheckIm(polygon);
		else if(schnittsPts.Length == 1)
			return !P0orP2Equals(schnittsPts[0]);

		// Sorts by X, then Y, so neighbouring crossings are adjacent along the segment, including
		// for vertical segments.
		schnittsPts.SortBy(Punkt.XKoordSelektor, Punkt.XComparison, Punkt.YComparison);
		ref var tE = ref schnittsPts[0];
		// If the midpoint between any two consecutive crossings is inside the polygon, that piece
		// lies within it.
		for(var it = 1; it < schnittsPts.Length; it++)
		{
			ref var next = ref schnittsPts[it];
			if(tE.MitteZu(next).IsInside(polygon))
				return true;
			tE = ref next;
		}
		return false;
	}
	/// <summary>
	/// Scans in order and checks P0 before P1 on each line. It reports the first match as (node,
	/// index), or an empty Optional.
	/// </summary>
	public Optional<(BinaryNumSys, Index)> KnotenIsAnEinerVon(ReadOnlySpan<Linie> linien, TasksguenstigeToleranz<double> zulKnotenentfernung)
	{
		for(var i = 0; i < linien.Length; i++)
		{
			var li = linien[i];
			if(P0.IsAn_(li, zulKnotenentfernung.Tolerance))
				return new Optional<(BinaryNumSys, Index)>((BinaryNumSys.N0, i));
			if(P1.IsAn_(li, zulKnotenentfernung.Tolerance))
				return new Optional<(BinaryNumSys, Index)>((BinaryNumSys.N1, i));
		}
		return default;
	}
	/// <summary>
	/// Both nodes have to touch the same line; nodes on two different lines do not count.
	/// </summary>
	internal bool IsVoelligAnEinerVon(ReadOnlySpan<Linie> linien, TasksguenstigeToleranz<double> zulKnotenentfernung)
	{
		for(var i = 0; i < linien.Length; i++)
		{
			var li = linien[i];
			if(P0.IsAn_(li, zulKnotenentfernung.Tolerance) && P1.IsAn_(li, zulKnotenentfernung.Tolerance))
				return true;
		}
		return false;
	}
	/// <summary>
	/// Every line has to be crossed; an empty array gives true.
	/// </summary>
	internal bool SchneidetAlleVon(OrthoLinie[] linien, bool schnittAnEndenAusschliessen)
	{
		foreach(var m in linien)
		{
			if(!Schneidet(m, schnittAnEndenAusschliessen, out _))
				return false;
		}
		return true;
	}

	/// <param name="schnittAnEndenAusschliessen">Anfangslinien im Path schließen sich am Knoten aus, da sie sonst als schnitt interpretiert werden. deckt zunächst mit Offset des Ziellinienverlängerung ab</param>
	internal bool SchneidetEineVon<T>(Span<T> linien, out Punkt intersPt, (bool, ushort) schnittAnEndenAusschliessen = default) where T : OrthoLinie
	{
		// Item1 false accepts any crossing.
		if(!schnittAnEndenAusschliessen.Item1)
		{
			foreach(var m in linien)
				if(Schneidet(m, out intersPt))
					return true;
		}
		else
		{
			// Item1 true with Item2 0 only excludes crossings at the segment ends.
			if((schnittAnEndenAusschliessen.Item2) == 0)
			{
				foreach(var m in linien)
				{
					if(Schneidet(m, true, out intersPt))
						return true;
				}
			}
			else
				foreach(var m in linien)
				{
					if(Schneidet(m, true, out intersPt))
					{
						// With Item2 > 0, the crossing must also lie more than Item2 from both
						// ends of m along m's long axis. Example: m from 0 to 10 with Item2 2
						// rejects a crossing at 1 (margin 1) and accepts one at 5 (margin 5).
						var d = m.IsVert ? intersPt.Y : intersPt.X;
						var dreit = Min(m.Laengsmax - d, d - m.Laengsmin);
						if(dreit > schnittAnEndenAusschliessen.Item2)
							return true;
					}
				}
		}
		intersPt = default;
		return false;
	}
	/// <summary>
	/// Lines whose Id is in ausnahmenIds are skipped; the default empty span excludes none.
	/// </summary>
	internal bool SchneidetEineVon(OrthoLinie[] linien, out Punkt intersPt, ReadOnlySpan<int> ausnahmenIds = default)
	{
		foreach(var m in linien)
		{
			if(ausnahmenIds.IndexOf(m.Id) == -1 && Schneidet(m, out intersPt))
				return true;
		}
		intersPt = default;
		return false;
	}
	internal bool SchneidetEineVon(Span<Linie> linien, out Punkt intersPt, ReadOnlySpan<int> ausnahmenIds = default)
	{
		foreach(ref var li in linien)
		{
			if(ausnahmenIds.IndexOf(li.Id) == -1 && Schneidet(li, out intersPt))
				return true;
		}
		intersPt = default;
		return false;
	}
	/// <summary>
	/// Only a proper crossing counts; near-parallel or collinear pairs (Darauf) give false.
	/// </summary>
	public bool Schneidet(in Linie linie2) => Intercepts(linie2, out _, out _, out _) == Geradenreferenzbezug.Schnittstelle;
	/// <param name="SchnittPt">Der Schnittpunkt von this mit linie2</param>
	public bool Schneidet(in Linie linie2, out Punkt SchnittPt) => Intercepts(linie2, out SchnittPt) == Geradenreferenzbezug.Schnittstelle;
	public Geradenreferenzbezug Schneidet(in Linie l, Linealsprung toleranz, out Punkt SchnittPt)
	{
		// Lengthens (or, for negative Masz, shortens) both segments at both ends by toleranz, so
		// crossings just past an end are still found.
		var l_schnapp = Gedehnt(toleranz, toleranz);
		var l_caps = l.Gedehnt(toleranz, toleranz);
		return l_schnapp.Intercepts(l_caps, out SchnittPt);
	}
	public Geradenreferenzbezug Schneidet(in Linie l, Linealsprung toleranz)
	{
		var l_schnapp = Gedehnt(toleranz, toleranz);
		var l_caps = l.Gedehnt(toleranz, toleranz);
		return l_schnapp.Intercepts(l_caps, out _, out _, out _);
	}
	internal Geradenreferenzbezug Intercepts(in Linie l2)
		=> Intercepts(l2, out _, out _, out _);
	internal Geradenreferenzbezug Schneidet(in Linie l, Intervall01stelle<double> toleranzAbstandZurLinie, out Punkt schnittPt)
		=> Intercepts(l, out schnittPt, toleranzAbstandZurLinie);
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private Geradenreferenzbezug Intercepts(in Linie l2, out double determinant, out Geradengleichung IntersGl1, out Geradengleichung IntersGl2)
	{
		// The homogeneous equation is evaluated at l2's endpoints; the sign shows which side of
		// this line each lies on.
		IntersGl1 = Gleichung(Gleichungsform.Homogen);
		// The early returns leave IntersGl2 unset, and SkipInit satisfies the out assignment rule.
		Unsafe.SkipInit(out IntersGl2);
		double erg00 = IntersGl1.Ersatzergebnis_RHSeiteIst0(l2.P0);
		double erg01 = IntersGl1.Ersatzergebnis_RHSeiteIst0(l2.P1);
		// Both endpoints strictly on the same side means no crossing. A value of exactly 0
		// (endpoint on the line) lets the test continue.
		if((erg00 > 0d && erg01 > 0d) || (erg00 < 0d && erg01 < 0d))
		{
			determinant = 0d;
			return Geradenreferenzbezug.Undef;
		}
		IntersGl2 = l2.Gleichung(Gleichungsform.Homogen);
		double erg10 = IntersGl2.Ersatzergebnis_RHSeiteIst0(P0);
		double erg11 = IntersGl2.Ersatzergebnis_RHSeiteIst0(P1);
		// Same side test with the roles swapped: this segment's nodes against l2's line.
		if((erg10 > 0d && erg11 > 0d) || (erg10 < 0d && erg11 < 0d))
		{
			determinant = 0d;
			return Geradenreferenzbezug.Undef;
		}
		determinant = Geradengleichung.Determinante(IntersGl1, IntersGl2);
		// A determinant below 1e-6 means parallel or collinear lines (Darauf); the threshold is
		// absolute and does not scale with segment size.
		return Abs(determinant) < 1e-06 ? Geradenreferenzbezug.Darauf : Geradenreferenzbezug.Schnittstelle;
	}
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public Geradenreferenzbezug Intercepts(in Linie l2, out double determinant, Intervall01stelle<double> absToleranz_AbstandZurLinie)
	{
		// Converts the distance tolerance into an area tolerance per segment, so the same-side
		// test below works on triangle areas.
		Vector128<double> flaechentoleranzen_this_and_linie2 = Dreieck.Flaechentoleranzen(this, l2, absToleranz_AbstandZurLinie.Wert);

		double toler = flaechentoleranzen_this_and_linie2[0];
		double tolrig = -toler;
		double flaeche0 = Dreieck.Flaeche(this, l2.P0).Rohwert,
			flaeche1 = Dreieck.Flaeche(this, l2.P1).Rohwert;
		// Both areas beyond the same ±tolerance place l2 fully on one side; areas inside the band
		// count as touching.
		if((flaeche0 > toler && flaeche1 > toler) || (flaeche0 < tolrig && flaeche1 < tolrig))
		{
			determinant = 0d;
			return Geradenreferenzbezug.Undef;
		}

		toler = flaechentoleranzen_this_and_linie2[1];
		tolrig = -toler;
		flaeche0 = Dreieck.Flaeche(l2, P0).Rohwert;
		flaeche1 = Dreieck.Flaeche(l2, P1).Rohwert;
		if((flaeche0 > toler && flaeche1 > toler) || (flaeche0 < tolrig && flaeche1 < tolrig))
		{
			determinant = 0d;
			return Geradenreferenzbezug.Undef;
		}

		// The determinant of the two direction vectors separates crossing from parallel with the
		// same 1e-6 threshold.
		determinant = Determinante(this, l2);
		return Abs(determinant) < 1e-06 ? Geradenreferenzbezug.Darauf : Geradenreferenzbezug.Schnittstelle;
	}
	internal Geradenreferenzbezug Intercepts(in Linie l2, out Punkt schnittPt)
	{
		var b = Intercepts(l2, out var determinant, out var thisGl, out var l2Gl);
		// The point is computed only for a real crossing, from both equations and the determinant;
		// otherwise it is default.
		schnittPt = b != Geradenreferenzbezug.Schnittstelle ? default : thisGl.Schnittpunkt_AxPlusByPlusCGleicht0(l2Gl, determinant);
		return b;
	}
	public Geradenreferenzbezug Intercepts(in Linie l2, out Punkt schnittPt, Intervall01stelle<double> absToleranz_AbstandZurLinie)
	{
		Geradenreferenzbezug b = Intercepts(l2, out double deltaQDeterminante, absToleranz_AbstandZurLinie);
		// Reaching this call needs |determinant| ≥ 1e-6, and the value is passed on so it is not
		// recomputed.
		schnittPt = b != Geradenreferenzbezug.Schnittstelle ? default : GleichungsSchnittpunkt(this, l2, deltaQDeterminante).Value;
		return b;
	}
	/// <summary>
	/// Der Schnittpunkt der Gleichungen zweier Linien
	/// </summary>
	public static Optional<Punkt> GleichungsSchnittpunkt(in Linie l1, in Linie l2, double nichtnullDeterminante = 0d)
	{
		Geradengleichung l1Gl = l1.Gleichung(Gleichungsform.Inhomogen);
		Geradengleichung l2Gl = l2.Gleichung(Gleichungsform.Inhomogen);
		// A determinant of 0 from the caller means it is computed here; below 1e-6 the Optional
		// stays empty. A non-zero caller value is used as is.
		if(nichtnullDeterminante == 0d
			&& Abs(nichtnullDeterminante = Geradengleichung.Determinante(l1Gl, l2Gl)) < 1e-06)
			return default;
		return l1Gl.Schnittpunkt_AxPlusByGleichtC(l2Gl, nichtnullDeterminante);
	}
	/// <summary>
	/// Both forms delegate to OrthoLinie's own intersection test with this segment.
	/// </summary>
	public bool Schneidet(OrthoLinie linie, out Punkt inters) => linie.Schneidet(this, out inters);
	public bool Schneidet(OrthoLinie linie, bool schnittAnEndenAusschliessen, out Punkt inters) => linie.Schneidet(this, schnittAnEndenAusschliessen, out inters);
	internal Indexfolge SchnittkanteAm(Punkt[] polygon, out Punkt SchnittPt, Intervall01stelle<double> absToleranz_AbstandZurLinie = default)
	{
		// The orbiter walks the polygon's edges; vol false means the polygon cannot be walked,
		// which returns an invalid index pair.
		var orbiter = new PolygonkantenSchleifenorbiter(polygon, out var vol);
		if(!vol)
		{
			SchnittPt = default;
			return Indexfolge.DefaultUngueltig();
		}
		do
		{
			// Each edge runs from the Vorfolger node to the Leiter node, and the first proper
			// crossing returns that edge's indices.
			if(Intercepts(new Linie(polygon[(int)orbiter.AktuelleKante.Vorfolger], polygon[(int)orbiter.AktuelleKante.Leiter]), out SchnittPt, absToleranz_AbstandZurLinie) == Geradenreferenzbezug.Schnittstelle)
				return orbiter.AktuelleKante;
		}
		while(orbiter.Fortfahren());
		return Indexfolge.DefaultUngueltig();
	}
	internal Linie SchnittkanteAm(Punkt[] poly, out bool erfolg, Intervall01stelle<double> absToleranz_AbstandZurLinie = default)
	{
		Indexfolge unmittelbareKnoten = SchnittkanteAm(poly, out Punkt _, absToleranz_AbstandZurLinie);
		// erfolg tells whether an edge was found; the returned Linie is built from the reported
		// indices.
		erfolg = !unmittelbareKnoten.Ungueltig();
		return new Linie(poly[(int)unmittelbareKnoten.Vorfolger], poly[(int)unmittelbareKnoten.Leiter]);
	}
	internal (Linie, bool) SchnittkanteAm(Span<Punkt> polygon)
	{
		// Starts with the closing edge from the last node to the first, then the consecutive
		// edges. The first crossing edge is returned with true, otherwise (default, false).
		var l = polygon.Length - 1;
		for(int s = 0; s < polygon.Length; s++)
		{
			var candidat = new Linie(polygon[l], polygon[s]);
			if(Intercepts(candidat) == Geradenreferenzbezug.Schnittstelle)
				return (candidat, true);
			l = s;
		}
		return default;
	}
	/// <returns>Die props der geschnittenen Linie im polygon, die ersten, aber es können auch mehrere gleiche sein</returns>
	internal List<Punkt_Index> SchnittkantenAm(in Span<Linie> polygon)
	{
		// Unlike SchnittkanteAm, this collects every crossing together with its edge index.
		List<Punkt_Index> ints = new();
		for(var kanteI = 0; kanteI < polygon.Length; kanteI++)
			if(Intercepts(polygon[kanteI], out var pt) == Geradenreferenzbezug.Schnittstelle)
				ints.Add(new Punkt_Index(pt, kanteI));
		return ints;
	}
	internal List<Punkt> SchnittpunkteAm(Span<Punkt> polygon)
	{
		// Allocates one edge per node, and Polygon.Kanten fills them before they are tested.
		var l = new Span<Linie>(new Linie[polygon.Length]);
		Polygon.Kanten(polygon, ref l);
		return SchnittpunkteAm(l);
	}
	internal List<Punkt> SchnittpunkteAm(Span<Linie> polygon)
	{
		List<Punkt> ints = new();
		for(var it = 0; it < polygon.Length; it++)
		{
			if(Intercepts(polygon[it], out var ptegal) == Geradenreferenzbezug.Schnittstelle)
				ints.Add(ptegal);
		}
		return ints;
	}
	internal bool Durchkreuzt35(Polygon poly)
	{
		// A segment with an endpoint inside the polygon is not treated as crossing it.
		if(P0.IsInside(poly.Knoten) || P1.IsInside(poly.Knoten))
			return false;
		var schnittpts = CollectionsMarshal.AsSpan(SchnittpunkteAm(poly.Knoten));
		// Needs an even, non-zero number of crossings and a piece inside. The crossings are handed
		// over so HatSegmentIm does not recompute them.
		return schnittpts.Length != 0 && schnittpts.Length.IsGerade() && HatSegmentIm(poly.Knoten, new SpanInstanz<Punkt>(schnittpts));
	}
	#endregion Spurenelemente im/am Path
	#endregion Beziehungsverhalten
	#region Normalendarstellung Begradigungsstrahl und Linien gemäß Proj des Endes des einen Punktpotentials auf die andere Linie
	internal static Vektor3D NormalZur2Linien(in Linie l0, in Linie l2)
	{
		// Lifts both segments to z = 0 so that Linie3D.NormalZu can take their 3D normal.
		var linie0 = new Linie3D(l0.P0.X, l0.P0.Y, 0d, l0.P1.X, l0.P1.Y, 0d);
		var linie1 = new Linie3D(l2.P0.X, l2.P0.Y, 0d, l2.P1.X, l2.P1.Y, 0d);
		return Linie3D.NormalZu(linie0, linie1);
	}
	#region ProjizierteLinienUndPerpez
	#region Perpendenkel
	public Vektor PependikularVektorZu(in Linie l)
	{
		// The component of P0→l.P0 along this segment's normal, i.e. the perpendicular offset from
		// this line to l's start node.
		var v = P0.VektorZu(l.P0);
		var w = ToVektor();
		return v.ProjektionAuf(w.Perpendikular()).Item1;
	}
	public Vektor PerpendikularVektor(bool perpendikularImUZS = false)
	{
		var w = ToVektor();
		// Unnormalised normal; the flag picks the side.
		return w.Perpendikular(perpendikularImUZS);
	}
	public Vektor PerpendikularVektor(in Punkt seite)
	{
		var v = P0.VektorZu(seite);
		var w = ToVektor();
		// Same projection with seite as the target, giving the perpendicular vector from this line
		// towards seite.
		return v.ProjektionAuf(w.Perpendikular()).Item1;
	}
	public (Vektor, WertvorzeichenAngabe<double>) PerpendikularGerade(in Punkt seite)
	{
		var v = P0.VektorZu(seite);
		var w = ToVektor();
		// Also returns the signed value that ProjektionAuf yields alongside the vector.
		return v.ProjektionAuf(w.Perpendikular());
	}
	#endregion Perpendenkel
	#region MitteDerSammlung
	/// <param name="betragGemeinsamesLaengsbereichs">Abstand der Mitten der beiden projezierten Linien</param>
	public static Linie PerpendikularMittigParalleler(in Linie anfang, in Linie ziel, out double betragGemeinsamesLaengsbereichs)
	{
		// Builds one baseline from the P0 selector and one from the P1 selector. The out value is
		// the distance between their starts, and the result joins the midpoints of their matching
		// nodes.
		Linie lParall0 = BaselineParallelerLinien(anfang, ziel, P0Selektor);
		Linie lParall1 = BaselineParallelerLinien(anfang, ziel, P2Selektor);

		betragGemeinsamesLaengsbereichs = lParall0.P0.AbstandZum(lParall1.P0);
		Punkt p0 = lParall0.P0.MitteZu(lParall1.P0);
		Punkt p1 = lParall0.P1.MitteZu(lParall1.P1);
		return new Linie(p0, p1);
	}
	#endregion MitteDerSammlung
	#endregion ProjizierteLinienUndPerpez
	#endregion Normalendarstellung Begradigungsstrahl und Linien gemäß Proj des Endes des einen Punktpotentials auf die andere Linie
	#region SpeziellSachlich
	#region AufpasslLinienevent
	/// <summary>
	/// Dot product of the two direction vectors.
	/// </summary>
	public static double DotProdukt(in Linie l1, in Linie l2) => l1.DeltaX() * l2.DeltaX() + l1.DeltaY() * l2.DeltaY();
	/// <summary>
	/// Berechnet die |ABSIN|
	/// </summary>
	public static double Determinante(in Linie matrixZeile1, in Linie matrixZeile2) => matrixZeile1.DeltaX() * matrixZeile2.DeltaY() - matrixZeile1.DeltaY() * matrixZeile2.DeltaX();
	/// <summary>
	/// Cross product of p0→p1 and p1→p2; it is positive for a counter-clockwise turn. Example:
	/// (0,0), (1,0), (1,1) gives 1·1 − 0·0 = 1.
	/// </summary>
	public static double Determinante(in Punkt p0, in Punkt p1, in Punkt p2) => (p1.X - p0.X) * (p2.Y - p1.Y) - (p1.Y - p0.Y) * (p2.X - p1.X);
	/// <summary>
	/// Computes the cross and dot products of two direction vectors in one pass, sharing the four
	/// deltas.
	/// </summary>
	internal static (double, double) Determinate_DotProdukt(in Punkt matrixZeile1_LinieP1, in Punkt matrixZeile1_LinieP2, in Punkt matrixZeile2_LinieP1, in Punkt matrixZeile2_LinieP2)
	{
		double deltaMatrixZeile1X = matrixZeile1_LinieP2.X - matrixZeile1_LinieP1.X;
		double deltaMatrixZeile1Y = matrixZeile1_LinieP2.Y - matrixZeile1_LinieP1.Y;
		double deltaMatrixZeile2X = matrixZeile2_LinieP2.X - matrixZeile2_LinieP1.X;
		double deltaMatrixZeile2Y = matrixZeile2_LinieP2.Y - matrixZeile2_LinieP1.Y;
		double ergDeterminate = deltaMatrixZeile1X * deltaMatrixZeile2Y - deltaMatrixZeile1Y * deltaMatrixZeile2X; //Determinate
		double ergDotProdukt = deltaMatrixZeile1X * deltaMatrixZeile2X + deltaMatrixZeile1Y * deltaMatrixZeile2Y; //Dotprodukt
		return (ergDeterminate, ergDotProdukt);
	}
	#endregion AufpasslLinienevent
	#endregion SpeziellSachlich
	#region IntersectHelpers
	[Obsolete]
	internal static bool VertLineIntersectsHorizBarAt(double horizontalOffset, in Linie vertLine, Stab3D horizBar, in Vektor barDistDirUnitVector)
	{
		// Returns false early unless the vertical line's X lies within the bar's X range and the
		// bar's Y lies within the line's Y range.
		if(!vertLine.P0.X.IsZwischenT(horizBar.Axis.P0.X, horizBar.Axis.P1.X) || !horizBar.Axis.P0.Y.IsZwischenT(vertLine.P0.Y, vertLine.P1.Y))
			return false;
		Punkt versetzt = vertLine.P0.NaechsterInEinheitsrichtung(barDistDirUnitVector, horizontalOffset);
		Vektor zumAnfang = versetzt.VektorZu(horizBar.Axis.P0).Normiert();
		Vektor zumEnde = versetzt.VektorZu(horizBar.Axis.P1).Normiert();
		// After the offset, the bar's endpoints must point in different directions from the
		// shifted point (so the point lies between them), or the shifted point must lie on the
		// vertical line.
		return !zumAnfang.IsInGleicherRichtungWie(zumEnde, 0.001) || versetzt.IsAn(vertLine, 1, 0d);
	}

	/// <summary>
	/// Caches the delegate in a static field so callers do not create a new one on each use.
	/// </summary>
	internal static readonly InFunc<Linie, double> P1YinDelegat = P0YSelektorIn;
	/// <summary>
	/// Explicit interface member that forwards to the public rounding-based IsParallelTo.
	/// </summary>
	bool ILinie<Linie>.IsParallelTo(in Linie linie2, HexadezNumSys dezimal = HexadezNumSys.N2) => IsParallelTo(linie2, dezimal);
	#endregion IntersectHelpers
}
