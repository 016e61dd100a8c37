using System.Numerics;
using System.Runtime.Intrinsics;
using System.Runtime.CompilerServices;

namespace Melmeren;

//https://en.wikipedia.org/wiki/Atan2

public static partial class Winkel
{
	public const double HalbPI = Math.PI / 2;
	/// <summary>
	/// Three quarter turns, 3π/2; RadImQuadrantbereichI_IV uses it as the upper edge of the band of
	/// angles that get shifted by π.
	/// </summary>
	public const double AnderthalbPI = 3 * HalbPI;
	public const double ZweiPI = Math.PI * 2;
	internal const double NegativZweiPI = -ZweiPI;

	public const float ViertelPI_FLT = (float)(Math.PI / 4);
	public const float HalbPI_FLT = (float)HalbPI;
	public const float ZweiPI_FLT = (float)ZweiPI;

	/// <summary>
	/// (Math.PI/180)
	/// </summary>
	public const double FaktorGradZuRad = Math.PI / 180;

	/// <summary>
	/// (1 / FaktorGradZuRad)
	/// </summary>
	public const double FaktorRadZuGrad = 180 / Math.PI;

	public const float FaktorGradZuRadFLT = MathF.PI / 180;
	public const float FaktorRadZuGradFLT = 180 / MathF.PI;

	/// <summary>
	/// Minuten, weil z.B. 1°30' = 1,5°
	/// </summary>
	internal const byte EinheitenunterteilungsfaktorGMS = 60;// Minuten

	/// <summary>
	/// This is π/180 written out, so one degree expressed in radians.
	/// </summary>
	public const double DeutlicherToleranz = 0.017453292519943295;
	private const double VernuenftigeToleranzRadOrGrad = 0.06;
	public const byte VernuenftigeDezimalstellen = 3;
	public const double VernuenftigeToleranz = 0.001;
	private const double VernuenftigeToleranzGrad = 0.057;

	public static Nullbereichsobergrenze<Vorzeichensoffenintervallstelle<double>> VernuenftigeNullerweiterung => new(new(VernuenftigeToleranz));

	//Winkelkoordinatensystem
	public static double VernuenftigesHalbPI { get; }
	public static double VernuenftigesPI { get; }
	public static double Vernuenftiges2PI { get; }

	static Winkel()
	{
		// The rounded value 1.571 is what the Atan helpers compare against after rounding to
		// VernuenftigeDezimalstellen places.
		VernuenftigesHalbPI = Math.Round(HalbPI, VernuenftigeDezimalstellen);
		// Holds 3.142, so Runden(t, 3) == VernuenftigesPI catches angles like 3.1416 that sit
		// within rounding distance of π.
		VernuenftigesPI = Math.Round(Math.PI, VernuenftigeDezimalstellen);
		Vernuenftiges2PI = Math.Round(ZweiPI, VernuenftigeDezimalstellen);
	}

	#region Messen und deren Attribute

	/// <summary>
	/// Method for pseudo-angular comparison.
	/// </summary>
	/// <param name="rad"></param>
	/// <param name="rad_"></param>
	/// <returns></returns>
	[Obsolete("Ersatz: EqualsApprox", true)]
	public static bool Equals(object rad, object rad_)
	{
		return rad is double dbl && rad_ is double dbl_ ? Equals<double>(dbl, dbl_, 0) : false;
	}

	/// <summary>
	/// Method for angular comparison. Ignores orientation.
	/// Degree or radians. I.e. 90 ≡ HalbPI.
	/// </summary>
	/// <param name="rad1"></param>
	/// <param name="rad2"></param>
	/// <returns></returns>
	public static bool AreEquivalentRad(double rad1, double rad2)
	{
		return AreEquivalent(rad1, rad2, false);
	}

	/// <summary>
	/// Method for angular comparison. Ignores orientation.
	/// Degree or radians. I.e. 90 ≡ HalbPI. 359.96 ≡ 0
	/// </summary>
	/// <param name="winkel1"></param>
	/// <param name="winkel2"></param>
	/// <param name="inGrad"></param>
	/// <returns></returns>
	public static bool AreEquivalent<T>(T winkel1, T winkel2, bool inGrad) where T : IFloatingPointIeee754<T>
	{
		return
			AreEquivalent<T>(winkel1, winkel2, inGrad, Toleranz<T>(inGrad));
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static bool AreEquivalent<T>(T winkel1, T winkel2, bool inGrad, T toleranz) where T : IFloatingPointIeee754<T>
	{
		// The direct comparison runs first; the second comparison maps both angles through
		// PositiverGegenwert, so a negative and a positive form of the same direction can still
		// match.
		return
			Equals(winkel1, winkel2, toleranz) ||
			Equals(PositiverGegenwert<T>(winkel1, inGrad), PositiverGegenwert<T>(winkel2, inGrad), toleranz);
	}

	/// <summary>
	/// <see cref="AreParallelRadialPointers"/> very similar, ONLY less strict
	/// </summary>
	/// <remarks>vgl. <see cref="Verlaufsdelta(in Punkt, in Punkt, in Punkt)"/>
	/// <para>Die Suche nach Folgepunkten erfolgt nach <see cref="RadialzeigerichtungUmgekehrt"/>, aber der Richtungswinkel ergibt sich sehr real als derselbe.</para></remarks>
	public static bool AreParallelRadialPointers<T>(T winkel1, T winkel2, bool inGrad) where T : IFloatingPointIeee754<T>
	{
		// Reversing the second pointer lets a line drawn in either direction count as parallel, so
		// 0 and π match here although AreEquivalent alone would not.
		return
			AreEquivalent<T>(winkel1, winkel2, inGrad) || //such in Richtung vorhandenem Zeiger
			AreEquivalent<T>(winkel1, RadialzeigerichtungUmgekehrt(winkel2, inGrad), inGrad); // such in Gegenrichtung des vorhandenen Zeigers.
	}
	#endregion

	#region Orientierungen
	/// <summary>
	/// Atan2 Einheitsvektor. Beachte ebenso <see cref="Rad(double, double)"/>
	/// </summary>
	/// <param name="einheitsvektor"></param>
	/// <returns></returns>
	public static float Rad(Einheitsvektor einheitsvektor)
	{
		// MathF.Atan2 takes y before x, so the ratios are passed swapped against the usual x, y
		// order; the result lies in -π..π.
		return MathF.Atan2(einheitsvektor.Yratio, einheitsvektor.Xratio);
	}
	/// <summary>
	/// Atan2 ΔX, ΔY. Beachte ebenso <see cref="Rad(Einheitsvektor)"/>
	/// </summary>
	/// <param name="deltaX"></param>
	/// <param name="deltaY"></param>
	/// <returns></returns>
	public static double Rad(double deltaX, double deltaY)
	{
		// The parameters arrive as (deltaX, deltaY) but Atan2 needs (y, x); swapping them here
		// keeps callers in x, y order.
		return Math.Atan2(deltaY, deltaX);
	}

	/// <summary>
	/// Atan2 ΔX, ΔY
	/// </summary>
	/// <param name="deltaX"></param>
	/// <param name="deltaY"></param>
	/// <returns></returns>
	public static double Grad(double deltaX, double deltaY)
	{
		return RadInGrad(Math.Atan2(deltaY, deltaX));
	}

	/// <summary>
	/// Atan2 ΔX, ΔY
	/// </summary>
	/// <param name="deltaX"></param>
	/// <param name="deltaY"></param>
	/// <returns></returns>
	/// <param name="dezimal">vgl. Ermittlung zu <see cref="VernuenftigeDezimalstellen"/></param>
	public static double Grad(double deltaX, double deltaY, byte dezimal)
	{
		return Math.Round(RadInGrad(Math.Atan2(deltaY, deltaX)), dezimal);
	}
	#endregion

	#region allgemeine GeometrieMessen
	/// <inheritdoc cref="Messen(in Punkt, in Punkt, in Punkt)"/>
	/// <summary>
	/// DeCH: Verlaufsdelta
	/// <para>Richtungswinkeldifferenz, also relative Änderung des Richtungswinkel zwischen zwei Geraden, im direkten Polygonzugsbetracht</para>
	/// </summary>
	/// <param name="p0">Polygongerade vor dem Polygonknick</param>
	/// <param name="p1">Polygonknick</param>
	/// <param name="p2">Polygongerade nach dem Polygonknick</param>
	public static double Verlaufsdelta(in Punkt p0, in Punkt p1, in Punkt p2)
	{
		// This is the outgoing direction minus the incoming direction, without normalisation, so
		// the result can lie anywhere in -2π..2π. A straight continuation gives 0, and a left turn
		// of 90° gives π/2.
		return Math.Atan2(p2.Y - p1.Y, p2.X - p1.X) - Math.Atan2(p1.Y - p0.Y, p1.X - p0.X);
	}

	/// <param name="scheitel">Scheitelpunkt</param>
	/// <param name="schenkel1">"vordere" Gerade</param>
	/// <param name="schenkel2">"hintere Gerade</param>
	/// <returns>Winkel im Scheitelpunkt(grad, rad). Im direkten Polygon-Geraden-Vergleich Verlaufsdelta</returns>
	public static double Messen(in Punkt scheitel, in Punkt schenkel1, in Punkt schenkel2)
	{
		//Atan2 hatte konstruktionsbedingt darauf eine Absicht: Winkelveränderung < 0 und > 0 ergibt einen nutzbaren Winkel, der sich für linksdrehend und rechtsdrehend konstruktiv unterscheidet.
		return Math.Atan2(schenkel2.Y - scheitel.Y, schenkel2.X - scheitel.X) - Math.Atan2(schenkel1.Y - scheitel.Y, schenkel1.X - scheitel.X);
	}

	/// <param name="scheitel">Scheitelpunkt</param>
	/// <param name="schenkel1">"vordere" Gerade</param>
	/// <param name="schenkel2">"hintere Gerade</param>
	/// <param name="wuenschExplementaerkomponent">Soll der Winkel betragsmäßig <see cref="Extremum.Min"/> oder <see cref="Extremum.Max"/> sein</param>
	/// <returns>Winkel im Scheitelpunkt(grad, rad). Im direkten Polygon-Geraden-Vergleich Verlaufsdelta</returns>
	public static double Messen(in Punkt scheitel, in Punkt schenkel1, in Punkt schenkel2, Extremum wuenschExplementaerkomponent)
	{
		// The absolute value is taken first, so Max returns the explement 2π - betrag. For a
		// betrag of π/2, Min gives π/2 and Max gives 3π/2.
		double betrag = Zahlen_.Abs(Messen(in scheitel, in schenkel1, in schenkel2));
		if (betrag > Math.PI)
			betrag = ZweiPI - betrag;
		return
			wuenschExplementaerkomponent.Selekt(betrag /*Min*/, ZweiPI - betrag /*Max*/);
	}
	#endregion

	/// <summary>
	/// Möglich (Vergleiche nicht identisch): <see cref="QuadrantenwinkelGrad.W90"/>, <see cref="QuadrantenwinkelGrad.W270"/>
	/// </summary>
	internal static bool IsVertikalRadialzeiger(this QuadrantenwinkelGrad winkel)
	{
		return winkel is QuadrantenwinkelGrad.W90 or QuadrantenwinkelGrad.W270;
	}

	/// <summary>
	/// Möglicher Quadrantenwinkel von:
	/// <para>-360</para>
	/// <para>-270</para>
	/// <para>-180</para>
	/// <para>-90</para>
	/// <para>0</para>
	/// <para>90</para>
	/// <para>180</para>
	/// <para>270</para>
	/// <para>360</para>
	/// </summary>
	public static bool IsQuadrantenwinkel(this Winkel<double> w, TasksguenstigeToleranz<Nullbereichsobergrenze<Vorzeichensoffenintervallstelle<double>>> toleranz = default)
	{
		// The angle is made absolute and normalised first, so -90 and 270 reduce to the same
		// candidate set before the comparison.
		Winkel<double> agibtMirBinaerv = w.Abs().Normalisiert();

		double v = agibtMirBinaerv.Wert;

		double naeherungGenugToleranz = Genauigkeitssteuerung_.Kernwert<double>(toleranz);

		// A value within the tolerance of zero is accepted without running the vector comparison.
		if (v <= naeherungGenugToleranz)
			return true;

		// All quadrantal candidates are loaded into one Vector256, and v is broadcast, so a single
		// approximate compare tests every candidate at once.
		var v1 = Winkel.Quadrantenwinkel<double>(w.InGrad, out _).ToVector256();
		var v2 = Vector256.Create(v);
		return v1.AnyEqualsApprox(v2, naeherungGenugToleranz);
	}

	#region Intervalle?
	/// <param name="winkelGrad"></param>
	/// <returns>Von -1..1</returns>
	public static double SineGrad(double winkelGrad)
	{
		double betrag = Math.Abs(winkelGrad);
		return
			betrag switch
			{
				0 or 180 or 360 => 0,
				90 => Math.Sign(winkelGrad),
				270 => Math.Sign(winkelGrad) * -1,
				_ => Math.Sin(GradInRad(winkelGrad)),
			};
	}

	/// <param name="winkelGrad"></param>
	/// <returns>Von -1..1</returns>
	public static double CosineGrad(double winkelGrad)
	{
		double betrag = Math.Abs(winkelGrad);
		return
			betrag switch
			{
				0 => 1,
				90 or 270 => 0,
				180 => -1,
				360 => 1,
				_ => Math.Cos(GradInRad(winkelGrad)),
			};
	}

	/// <remarks>https://en.wikipedia.org/wiki/File:Tangent_rotation.svg</remarks>
	/// <param name="tangentensteigung"></param>
	internal static double Atan_QuadrantI_IIexklEnde(double tangentensteigung)
	{
		double atan = Math.Atan(tangentensteigung);
		// A negative atan is shifted by π, so slopes map into [0, π). A slope of -1 gives 3π/4.
		if (atan < 0)
			atan = Math.PI + atan;

		// Results that round to π are folded to 0, so a nearly horizontal negative slope is
		// reported as 0 rather than π.
		return Runden(atan, Winkel.VernuenftigeDezimalstellen) != Winkel.VernuenftigesPI ? atan : 0;
	}

	/// <remarks>Arkustangens-Funktions-Arbeitsbereich von 0&lt;X ≤ 180. 180° excluded.
	/// <para>https://en.wikipedia.org/wiki/File:Tangent_rotation.svg</para></remarks>
	/// <param name="y"></param>
	/// <param name="x"></param>
	/// <remarks><paramref name="x"/>-Achse 0 ≤ x ≤ 180°</remarks>
	public static double Atan2_QuadrantI_IIexklEnde(double y, double x)
	{
		double t = Atan2_QuadrantI_II(y, x);

		return
			Runden(t, Winkel.VernuenftigeDezimalstellen) != Winkel.VernuenftigesPI ?
			t : 0;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static double Atan2_QuadrantI_II(double y, double x)
	{
		// Atan2 returns values in -π..π; a negative result is shifted by π, so the direction is
		// reduced to a line angle in [0, π].
		double t = Math.Atan2(y, x);
		return
			/*Arkustangens-Funktions-"Selbst" "→allmähliche Annäherung" Arbeitsbereich von 0>X≥-180, wenn 180° dann manchmal -180°wie -180,0000000000000001234°*/
			t < 0 ? Math.PI + t : t;
	}
	#endregion

	#region Winkerprüfungen, anwenderorientiert/obsolet?

	/// <summary>
	/// Implementierung KollinearitaetBesteht ⇔ 0 Grad zwischen den drei Punkten.
	/// Falls Riegel auf der Hand liegt und Analyse mit <see cref="SIMD"/> möglich ist, dann auf <see cref="SIMD.MinWinkeldifferenz(in Vector128{double}, in Punkt)"/> zurückgreifen
	/// </summary>
	/// <param name="p0">Zu bestimmender Start</param>
	/// <param name="p1">Zu bestimmender Punkt</param>
	/// <param name="p2">Zu bestimmender Punkt</param>
	/// <param name="winkeltoleranz">Abweichung falls bei komplexen nicht-rechtwinkligen Konstruktionen von Hand betrachtet und nachgemessen</param>
	/// <returns>Kollinearität, weil Verlaufsdelta bei 0 Grad. Ist Ungenauigkeit in <paramref name="winkeltoleranz"/></returns>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static bool KollinearitaetBesteht(in Punkt p0, in Punkt p1, in Punkt p2, TasksguenstigeToleranz<Nullbereichsobergrenze<double>> winkeltoleranz = default)
	{
		// A direction change of zero means the three points lie on one line; the tolerance is
		// applied to that delta as a horizontal-pointer check.
		return new Winkel<double>(Verlaufsdelta(in p0, in p1, in p2), false).IsHorizontalRadialzeiger_(winkeltoleranz);
	}

	internal static AngabewertOrNaN<double> Tangentenneigung(in Punkt start, in Punkt ende)
	{
		// When ende.X equals start.X the division gives ±infinity, so Atan returns ±π/2; if both
		// deltas are 0, the result is NaN, which is carried in AngabewertOrNaN.
		return new(Math.Atan((ende.Y - start.Y) / (ende.X - start.X)));
	}
	#endregion

	#region Sonstige Winkel-Transformationen
	/// <summary>
	/// Orientierung angibt wie spitz die Gerade zwischen s und e im jeweiligen Quadranten liegt
	/// </summary>
	/// <param name="start">Invariant in Parallelprojektion</param>
	/// <param name="ende">Invariant in Parallelprojektion</param>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static double Orientierung(in Punkt start, in Punkt ende)
	{
		// Like the double overload: Atan2(ΔY, ΔX), so a vector (1, 0) gives 0.
		return Math.Atan2(ende.Y - start.Y, ende.X - start.X);
	}
	/// <summary>
	/// Orientierung angibt wie spitz die Gerade zwischen s und e im jeweiligen Quadranten liegt
	/// </summary>
	/// <param name="anKathete">Parallelprojektion</param>
	/// <param name="gegenKathete"></param>
	/// <returns></returns>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static double Orientierung(double anKathete, double gegenKathete)
	{
		return Math.Atan2(gegenKathete, anKathete);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static double Inklination(double anKathete, double gegenKathete, Nullbereichsobergrenze<Vorzeichensoffenintervallstelle<double>> nullerweiterung = default)
	{
		return OrientierungZuInklination(Orientierung(anKathete, gegenKathete), nullerweiterung);
	}

	/// <param name="orientierung">Typischerweise aus Atan2</param>
	/// <returns>Atan2 Quadrant I bis IV, –90°≤Rad≤90°</returns>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	[return: Absolutwert]
	public static double OrientierungZuInklination([Ermittlung("Typischerweise aus Atan2")] double orientierung, Nullbereichsobergrenze<Vorzeichensoffenintervallstelle<double>> nullerweiterung = default)
	{
		return Winkel<double>.RadOrientierungZuInklination(orientierung, nullerweiterung);
	}

	internal struct Atan2ParameterFuerErgebnis0
	{
		/// <summary>
		/// These are indices into a Vector128 laid out as (dx, dy), used by
		/// MinimaleWinkelabweichungen.
		/// </summary>
		public const byte y = 0,
			x = 1;

		[Ermittlung("Einheitsmatrix")]
		public static Matrix2x2 Identitaet { get { return new(1, 0, 0, 1); } }

		[Obsolete("Konstruktor von static struct ist ungültig", true)]
		public Atan2ParameterFuerErgebnis0() { }
	}

	internal static double Orientierung_QuadrantI_IV(in Punkt start, in Punkt ende)
	{
		return Orientierung_QuadrantI_IV(ende.X - start.X, ende.Y - start.Y);
	}

	internal static double Orientierung_QuadrantI_IV(double anKathete, double gegenKathete)
	{
		return Orientierung_QuadrantI_IV(Orientierung(anKathete, gegenKathete));
	}

	internal static double Orientierung_QuadrantI_IV(double orientierung)
	{
		// The angle is folded by ±π into -π/2..π/2, so a line and its reverse give the same value.
		// For example, 3π/4 becomes -π/4.
		return
			orientierung > HalbPI ?
				orientierung - Math.PI :
				(orientierung < -HalbPI ? orientierung + Math.PI : orientierung);
	}


	//Referenzrahmen/Ansichten

	/// <summary>
	/// Verschiebt den Winkel um ±π in den Quadrantbereich I und IV.
	/// </summary>
	/// <param name="rad"></param>
	/// <param name="I_IVuebergreifungInBenachbartenQuadranten"></param>
	/// <param name="imBereichI_IVnormalisieren"></param>
	/// <returns></returns>
	[NichtVoelligGetestet(null)]
	public static double RadImQuadrantbereichI_IV(double rad, VorzeichensintervallStelle<double> I_IVuebergreifungInBenachbartenQuadranten = default, bool imBereichI_IVnormalisieren = true)
	{
		// The angle is normalised first, so the band test below works on its absolute value.
		rad = Winkel.NormalisierterRad(rad);
		// vz has the opposite sign to rad, so adding vz·π moves the angle toward zero.
		int vz = (int)Enum_.Negiert(Zahlen_.Sign(rad, default(Vorzeichen)));
		double aRad = Math.Abs(rad); //-150 → 150
		if (new Grenzwerte<double>(HalbPI, AnderthalbPI, -I_IVuebergreifungInBenachbartenQuadranten.Wert).UmSchliesst(aRad))
			rad += vz * Math.PI;
		else if (imBereichI_IVnormalisieren && aRad > AnderthalbPI - I_IVuebergreifungInBenachbartenQuadranten.Wert)
			rad += vz * Winkel.ZweiPI;
		return rad;
	}

	/// <param name="start">Invariant in Parallelprojektion.</param>
	/// <param name="ende"></param>
	/// <returns>0 ≤ rad ≤ π/2</returns>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static double Inklination(in Punkt start, in Punkt ende)
	{
		return Inklination(ende.X - start.X, ende.Y - start.Y);
	}

	public static double Supplementwinkel(double rad)
	{
		return NormalisierterRad(Math.PI - rad);
	}
	#endregion

	#region Suchprozesse
	/// <summary>
	/// Spitzer Winkel (Minimum) zur nächsten Horizontalen.
	/// </summary>
	/// <param name="dx"></param>
	/// <param name="dy"></param>
	/// <param name="defaultreturn">Je nach Ortung des Algorithmus double.MaxValue oder double.MinValue fallback vorsehen.</param>
	public static WertvorzeichenAngabe<double> InklusivSpitzer(double dx, double dy, double defaultreturn = double.NaN)
	{
		return new
		(
			dx == 0 ? dy == 0 ? defaultreturn : Math.Sign(dy) * HalbPI : Math.Atan(dy / dx),
			Vorzeichen.Positiv
		);
	}
	/// <param name="dy">_y, Y-Koordinate</param>
	public static (WertvorzeichenAngabe<double> vsRichtung, WertvorzeichenAngabe<double> hsRichtung) MinimaleWinkelabweichungen(double dx, double dy, double defaultreturn = double.NaN)
	{
		var xy = System.Runtime.Intrinsics.Vector128.Create(dx, dy);
		// A zero vector has no direction, so both results fall back to defaultreturn.
		if (System.Runtime.Intrinsics.Vector128.EqualsAll(xy, System.Runtime.Intrinsics.Vector128<double>.Zero))
			return new(new(defaultreturn, Vorzeichen.Positiv), new(defaultreturn, Vorzeichen.Positiv));

		var _xy = System.Runtime.Intrinsics.Vector128.Abs(xy);
		// Using the absolute value as the second Atan2 argument keeps each result within
		// -π/2..π/2, so it measures the deviation from the nearest axis in either direction.
		double vsR = Math.Atan2(dy, _xy[(int)Winkel.Atan2ParameterFuerErgebnis0.y]);
		return new
		(
			new(Math.Atan2(dx, _xy[(int)Winkel.Atan2ParameterFuerErgebnis0.x]), Vorzeichen.Positiv),
			new(vsR, Vorzeichen.Positiv)
		);
	}
	#endregion
}
