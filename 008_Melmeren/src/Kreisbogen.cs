/*
 * Models a circular arc as a center, a radius, and start and end angles in radians measured
 * counterclockwise from the X axis. Arcs are built from explicit values or from three points,
 * which give a circumcircle or, for full circles on request, an incircle; the point constructor
 * stores partial arcs with the end above the start. The other members derive lengths, chords,
 * areas and segment heights from these four fields. ZulAnzBamSegmente picks a vertex count from a
 * minimum edge length, and BamSegmentPts and the Segmente overloads turn a count into points in
 * the plane or in a 3D reference plane.
 */
using System.Runtime.InteropServices;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics;

namespace Melmeren
{
	public readonly partial struct Kreisbogen
	{
		public readonly Punkt Zentrum;
		public readonly double Radius, StartWinkel, EndWinkel;

		public const double PIdurch4 = Math.PI / 4;
		public const float PIdurch4_FLT = (float)PIdurch4;
		public const byte MaxBamSegmentanzahl = 100;
		/// <summary>
		/// Expression-bodied, so each access builds a new IdealGrenzwerte.
		/// </summary>
		public static IdealGrenzwerte<byte> BamSegmentenanzahl
			=> new IdealGrenzwerte<byte>(8, 15, MaxBamSegmentanzahl);

		/// <summary>
		/// Kreis imitated durch unten spezifiziertem Kreisbogen. Default parameters spezifizieren Vollkreis.
		/// </summary>
		/// <param name="startAngleRad">Von X-Achse aus gegen den Uhrzeigersinn (im Einheitskreis).</param>
		/// <param name="endAngleRad">Von X-Achse aus gegen den Uhrzeigersinn (im Einheitskreis).</param>
		public Kreisbogen(double radius, in Punkt zentrum, double startAngleRad = 0, double endAngleRad = 2 * Math.PI)
		{
			Zentrum = zentrum;
			Radius = radius;
			StartWinkel = startAngleRad;
			EndWinkel = endAngleRad;
		}

		/// <summary>
		/// Definiert einen Kreisbogen (größer als 0 Grad) durch Start-, Zwischenpunkt und Endpunkt (gegen den Uhrzeigersinn, im Einheitskreis).
		/// </summary>
		/// <param name="vollkreisAlsInkreis">
		/// <para><b>false</b>: Der Umkreis des Dreiecks bestimmt den Kreisbogen.</para>
		/// <para><b>true</b>: Bei <i>vollkreis</i> wird der Inkreis des Dreiecks bestimmt.</para>
		/// </param>
		public Kreisbogen(in Punkt start, in Punkt zwischenliegend, in Punkt ende, bool vollkreis,
			[Optional, DefaultParameterValue(1E-06)] RechtsoffenIntervall01stelle<Double> kollinearitaetsbegünstigende_Flaechentoleranz,
			Bool vollkreisAlsInkreis = Bool.No, bool ausnahmeAusloesenBeikollinearitaet = false)
		{
			// Every readonly field must be assigned before any return. The collinear early return
			// therefore leaves a zero-radius arc at the default center.
			Zentrum = default;
			Radius = default;
			StartWinkel = default;
			EndWinkel = default;

			var dreieck = new Dreieck(start, zwischenliegend, ende);
			var dreieckflaecheninhalt = dreieck.Flaeche();
			// An area below the tolerance is treated as collinear: the arc keeps Radius 0 unless
			// an exception is requested. KleinsterUmkreis relies on that zero radius.
			if (dreieckflaecheninhalt.Abs() < kollinearitaetsbegünstigende_Flaechentoleranz.Wert)
			{
				if (ausnahmeAusloesenBeikollinearitaet)
					throw new ArgumentException("Aus drei kollinearen Punkten kann kein eindeutiger Kreisbogen bestimmt werden.");
				else
					return;
			}

			if (vollkreis && vollkreisAlsInkreis == Bool.Yes)
			{
				var inkreis = Inkreis(start, zwischenliegend, ende, dreieckflaecheninhalt);
				Zentrum = inkreis.Item1;
				Radius = inkreis.Item2;
				StartWinkel = inkreis.Item3;
				EndWinkel = inkreis.Item4;
				return;
			}

			var x1 = start.X;
			var y1 = start.Y;
			var x2 = zwischenliegend.X;
			var y2 = zwischenliegend.Y;
			var x3 = ende.X;
			var y3 = ende.Y;
			// Finds the circumcenter with determinants that hold the squared norms x²+y² in one
			// column, each divided by 4 times the signed area. The signed Rohwert keeps the
			// orientation sign in the denominator.
			var x1_2 = x1 * x1 + y1 * y1;
			var x2_2 = x2 * x2 + y2 * y2;
			var x3_2 = x3 * x3 + y3 * y3;
			var xyBas_ = new Matrix3x3(
				x1_2, y1, 1,
				x2_2, y2, 1,
				x3_2, y3, 1);
			var x_Bas_ = new Matrix3x3(
				x1, x1_2, 1,
				x2, x2_2, 1,
				x3, x3_2, 1);
			var außennenner = 4 * dreieckflaecheninhalt.Rohwert;
			Zentrum = new Punkt(xyBas_.Determinante() / außennenner, x_Bas_.Determinante() / außennenner);
			Radius = Zentrum.AbstandZum(start);
			if (vollkreis)
			{
				StartWinkel = 0;
				EndWinkel = 2 * Math.PI;
				return;
			}

			// A clockwise triangle is read as an arc from ende to start, so the stored arc still
			// runs counterclockwise. Both branches add 2π when the end does not exceed the start:
			// angles 6.11 and 0.17 become 6.11 and about 6.46, a 0.35 rad arc.
			if (dreieck.IsImUZS())
			{
				StartWinkel = Zentrum.VektorZu(ende).InklinationRad();
				EndWinkel = Zentrum.VektorZu(start).InklinationRad();
				if (EndWinkel <= StartWinkel)
					EndWinkel += 2 * Math.PI;
			}
			else//sonst aber bewirkt die Winkelnormalisierung bei Acuteten Winkeln des Dreiecks, daß er usser Spec ist: EndWinkel < StartWinkel
			{
				StartWinkel = Zentrum.VektorZu(start).InklinationRad();
				var _EndWinkel_ = Zentrum.VektorZu(ende).InklinationRad();
				if (_EndWinkel_ <= StartWinkel)
					_EndWinkel_ += 2 * Math.PI;
				EndWinkel =_EndWinkel_;
			}
		}

		/// <summary>
		/// Gibt eine neue Instanz des aufrufenden Kreisbogens zurück, die denselben Zentrumspunkt und Winkelspezifikationen hat wie _this, aber beliebigem radius.
		/// </summary>
		public Kreisbogen MitNeuemRadius(double radius) => new Kreisbogen(radius, Zentrum, StartWinkel, EndWinkel);

		/// <summary>
		/// Gibt eine neue Instanz dieses Kreisbogens zurück, die denselben Zentrumspunkt und Winkelspezifikationen hat wie _this, aber einen neuen Radius gemäß ZusammerechnetenRadius=Radius+deltaRadius.
		/// </summary>
		public Kreisbogen RadialausgedehntUm(double deltaRadius) => new Kreisbogen(Radius + deltaRadius, Zentrum, StartWinkel, EndWinkel);

		/// <summary>
		/// Exact comparison, so only arcs holding exactly 0 and 2π count; IsApproxVollkreis allows
		/// 0.001 per angle.
		/// </summary>
		public bool IsVollkreis() => StartWinkel == 0 && EndWinkel == 2 * Math.PI;
		public bool IsApproxVollkreis() => Winkel.Equals(StartWinkel, 0, 0.001) && Winkel.Equals(EndWinkel, 2 * Math.PI, 0.001);
		public bool IsEinheitskreis([Optional, DefaultParameterValue(1E-06)] RechtsoffenIntervall01stelle<double> toleranz)
		{
			// Lanes |X|, |Y|, |Radius − 1| and a spare 0 must all be strictly below the tolerance.
			var alleAbweichungenvonParameterKonstantennullJeElement = SIMD.Abs(Vector256.Create(Zentrum.X, Zentrum.Y, Radius - 1, 0));
			return Vector256.LessThanAll(alleAbweichungenvonParameterKonstantennullJeElement, Vector256.Create(toleranz.Wert));
		}

		/// <summary>
		/// Negative when EndWinkel lies below StartWinkel.
		/// </summary>
		public double Zentriwinkel => EndWinkel - StartWinkel;
		/// <summary>
		/// Double division, so 0 segments gives infinity, or NaN for a zero span.
		/// </summary>
		public double ZentriWinkel(uint anzSegmente) => Zentriwinkel / anzSegmente;
		/// <summary>
		/// Computes 2·asin(s/2r), so r 1 and chord √2 give π/2. A chord longer than the diameter
		/// gives NaN.
		/// </summary>
		public static double ZentriWinkel(double radius, double sehnenlaenge) => 2 * Math.Asin(sehnenlaenge / 2 / radius);

		internal Grenzwerte<double> Grenzwinkel() => Winkel<double>.Grenzen(StartWinkel, EndWinkel);

		[NichtGetestet]
		internal static (double StartWinkel, double EndWinkel) NormalisiereWinkel(double startwinkelRad, double endwinkelRad
			, [Optional, DefaultParameterValue(0.001)] RechtsoffenIntervall01stelle<double> toleranzZurVollkreisEinstufung)
		{
			// A difference near 0 or near 2π counts as a full circle, so equal angles mean full.
			// Otherwise an end not above the start gains 2π: 5.0 and 1.0 become 5.0 and about
			// 7.28.
			var normaleStartwinkel = Winkel.NormalisierterWinkel(startwinkelRad);
			var normaleEndwinkel = Winkel.NormalisierterWinkel(endwinkelRad);

			var deltaWinkel = Math.Abs(normaleEndwinkel - normaleStartwinkel);
			if (deltaWinkel < toleranzZurVollkreisEinstufung.Wert || Math.Abs(deltaWinkel - 2 * Math.PI) < toleranzZurVollkreisEinstufung.Wert)
				return (0, 2 * Math.PI);
			else
				if (normaleEndwinkel <= normaleStartwinkel)
					normaleEndwinkel += 2 * Math.PI;
			return (normaleStartwinkel, normaleEndwinkel);
		}

		public double Bogenlaenge() => Zentriwinkel * Radius;

		public static double Bogenlaenge(double radius, double sehnenlaenge) => ZentriWinkel(radius, sehnenlaenge) * radius;

		public static double Kreisbogenlaenge(double kreisdurchmesser) => Math.PI * kreisdurchmesser;

		/// <summary>
		/// Querschnittsfläche (Kreisabschnitt) in Einheitsquadrat (Einheitslänge-Quadrat).
		/// </summary>
		public double Querschnitt() => IsVollkreis()
			? Math.Pow(Radius, 2) * Math.PI
			: Math.Pow(Radius, 2) * (Zentriwinkel-Math.Sin(Zentriwinkel))/2;

		/// <summary>
		/// Fläche (Flächeninhalt) in Einheitsquadrat (Einheitslänge-Quadrat).
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static double Kreisflaeche(double kreisdurchmesser) => kreisdurchmesser * kreisdurchmesser * PIdurch4;
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static float Kreisflaeche(float kreisdurchmesser) => kreisdurchmesser * kreisdurchmesser * PIdurch4_FLT;

		/// <summary>
		/// Fläche (Flächeninhalt) in Einheitsquadrat (Einheitslänge-Quadrat).
		/// </summary>
		public double FlaecheninhaltSektor() => Math.Pow(Radius, 2) * Zentriwinkel * 0.5;

		/// <summary>
		/// Fläche (Flächeninhalt) in Einheitsquadrat (Einheitslänge-Quadrat).
		/// </summary>
		public static double FlaecheninhaltSektor(double radius, double bogenlaenge) => radius * bogenlaenge * 0.5;

		public double SehnenLaenge() => 2 * Radius * Math.Sin(Zentriwinkel * 0.5);

		public static double Sehnenlaenge(double radius, double bogenlaenge) => 2 * radius * Math.Sin(bogenlaenge / radius / 2);

		/// <summary>
		/// Sagitta r(1 − cos(θ/2)); r 100 and θ π/6 give about 3.41.
		/// </summary>
		public static double Segmenthoehe(double radius, double zentriwinkelRad) => radius * (1 - Math.Cos(zentriwinkelRad * 0.5));

		public static double SegmentHoehe(double zentriwinkelRad, double sehnenlaenge) => sehnenlaenge * 0.5 * Math.Tan(zentriwinkelRad * .25);

		/// <summary>
		/// A chord beyond the diameter makes the root argument negative and the result NaN.
		/// </summary>
		public static double SegmentHeight(double radius, double sehnenlaenge) => radius - 0.5 * Math.Sqrt(4 * Zahlen_.Quadrat(radius) - Zahlen_.Quadrat(sehnenlaenge));

		public byte ZulAnzBamSegmente(int vorschlagAnzahl = 0, bool symmetrieErzwingen = true, double minKantenlaenge = 0)
		{
			// 0 means unset and is replaced by 50.
			if (minKantenlaenge == 0)
				minKantenlaenge = 50;

			byte anz;
			// Holds the arc length whose chord equals minKantenlaenge. NaN from an overlong chord
			// falls back to the half-circle arc of chord 2·Radius.
			double max_erlaubter_bogenwinkel = Bogenlaenge(Radius, minKantenlaenge);
			if (double.IsNaN(max_erlaubter_bogenwinkel))
				max_erlaubter_bogenwinkel = Bogenlaenge(Radius, 2 * Radius);

			// Without a suggestion, the count is the whole arc length over that segment arc,
			// floored and capped at 50. A suggestion up to 100 whose chords reach the minimum edge
			// is kept. Otherwise the floored count is capped at MaxBamSegmentanzahl. For a full
			// circle with r 100 and min 50, the segment arc is ≈ 50.5 and 628.3 / 50.5 floors to
			// 12.
			if (vorschlagAnzahl <= 0)
				anz = (byte)Math.Min(Math.Abs((int)Math.Floor(Bogenlaenge() / max_erlaubter_bogenwinkel)), 50);
			else if (vorschlagAnzahl <= MaxBamSegmentanzahl && (Math.Abs(Sehnenlaenge(Radius, Bogenlaenge() / vorschlagAnzahl)) >= minKantenlaenge))
				anz = (byte)vorschlagAnzahl;
			else
				anz = (byte)Math.Min(Math.Abs((int)Math.Floor(Bogenlaenge() / max_erlaubter_bogenwinkel)), MaxBamSegmentanzahl);

			// For 12 segments of that circle the sagitta is about 3.41, below the target of 100,
			// so the loop below is skipped.
			var segmenthoehe = Math.Abs(Segmenthoehe(Radius, ZentriWinkel(anz)));
			var segmenthoehenziel = 2 * minKantenlaenge;
			// Adds segments in steps of 10 until the sagitta is at most twice the minimum edge.
			// The check stops before the next step would wrap the byte past 255.
			while (segmenthoehe > segmenthoehenziel && anz <= byte.MaxValue - 10)
			{
				anz += 10;
				segmenthoehe = Math.Abs(Segmenthoehe(Radius, ZentriWinkel(anz)));
			}

			// Odd counts drop by one, e.g. 13 becomes 12.
			if (symmetrieErzwingen && anz.IsUngerade())
				return --anz;
			else
				return anz;
		}

		public Punkt[] BamSegmentPts(int vorschlagAnzahl = 0, bool symmetrieErzwingen = true, double minKantenlaenge = 0)
		{
			// Walks from StartWinkel in steps of ZentriWinkel(anz), with a sign set by whether
			// EndWinkel lies below StartWinkel. It keeps at most anz + 1 points so both ends fit.
			// The 0.001 widening lets the last point pass despite rounding in the summed angle. A
			// span of π/2 with anz 4 gives steps of π/8 and five points.
			var anz = ZulAnzBamSegmente(vorschlagAnzahl, symmetrieErzwingen, minKantenlaenge);

			var grenzwinkel = Grenzwerte<double>.New_Checked(StartWinkel, EndWinkel).AusgedehntUm(0.001);
			var winkel = StartWinkel;
			var normedEndWinkel = EndWinkel < StartWinkel;
			var winkelfortschritt = ZentriWinkel(anz) * (sbyte)normedEndWinkel.ToBinaryNum().Sign(Vorzeichen.Negativ).Negiert();

			var result = new Punkt[anz + 1];
			int index = 0;

			while (grenzwinkel.Miteinschliesst(winkel) && index < result.Length)
			{
				result[index++] = Kreisumfangspunkt(winkel);
				winkel += winkelfortschritt;
			}
			// Trims to the points actually produced.
			if (index < result.Length)
				result = result.AsSpan(0, index).ToArray();

			return result;
		}

		/// <summary>
		/// Berechnet die Eckpunkte des Vollkreises in Einheitslängen, ausgehend vom Winkel 0 zur X-Achse.
		/// </summary>
		public Punkt[] Segmente(bool doMelmerenChecks, int anzahlSegmente,
			bool symmetrieErzwingen = true, double minKantenlaenge = 0)
		{
			var anz = doMelmerenChecks
				? ZulAnzBamSegmente(anzahlSegmente, symmetrieErzwingen, minKantenlaenge)
				: anzahlSegmente;

			// Uses this arc's span over the count but places points from 0 without repeating the
			// first, so a full circle with 8 gives 0, π/4 … 7π/4. Entries stay default if the
			// angle passes 2π first.
			var zentriWinkel = ZentriWinkel((uint)anz);
			var winkel = 0.0;
			var endwinkel = 2 * Math.PI;

			var result = new Punkt[anz];
			int i = 0;
			while (winkel <= endwinkel && i < result.Length)
			{
				result[i++] = Kreisumfangspunkt(winkel);
				winkel += zentriWinkel;
			}
			return result;
		}

		/// <summary>
		/// Berechnet die Eckpunkte des Kreisbogens in der Ebene, ausgehend von deren Referenzachse.
		/// </summary>
		public Punkt3D[] Segmente(in EbeneRef ebene, int anzahlSegmente, bool reihenfolgeUmkehren = false)
		{
			// Point n lies Radius from the center along the reference axis rotated by the walked
			// arc length over Radius, which is n times the span over anzahlSegmente. Point 0 lies
			// on the axis itself, not at StartWinkel. Each direction is one rotation of the
			// reference axis by the total angle, not a chain of step rotations.
			var result = new Punkt3D[anzahlSegmente];

			var laengeProSegment = Bogenlaenge() / anzahlSegmente;
			double bogenlaengeGelaufen = 0;

			Vektor3D vektorderZeitNächstenWinkelAufVollkreis = ebene.RefEbenenachse;

			Punkt3D mitte3D = Zentrum.ToPunkt3D(ebene.Plane.Offset);

			for (int n = 0; n < anzahlSegmente; n++)
			{
				result[n] = mitte3D.NaechsterInEinheitsrichtung(in vektorderZeitNächstenWinkelAufVollkreis, Radius);
				bogenlaengeGelaufen += laengeProSegment;
				var currentWinkelAusVollkreisSicht =  bogenlaengeGelaufen / Radius;
				
				vektorderZeitNächstenWinkelAufVollkreis = ebene.RefEbenenachse.GedrehtAuf(in ebene.Plane, currentWinkelAusVollkreisSicht, true);
			}

			// Reverses the array in place.
			if (reihenfolgeUmkehren)
				CollectionExts.Reverse(result);

			return result;
		}

		/// <param name="angle">von der x-Achse aus uzs.</param>
		public Punkt3D PunktDaraufBeim(Winkel<double> angle, in EbeneRef plane)
		{
			Punkt3D mitte3D = Zentrum.ToPunkt3D(plane.Plane.Offset);
			// The last argument is true for angles not in degrees, matching the radian flag that
			// Segmente passes.
			var abw = plane.RefEbenenachse.GedrehtAuf(plane.Plane, angle.Wert, !angle.InGrad);
			return mitte3D.NaechsterInEinheitsrichtung(abw, Radius);
		}

		/// <summary>
		/// Gibt <b>true</b> zurück, wenn der von Start- bzw. Endwinkel bestimmte Kreisteil <i>inklinationRad</i> umfasst, 
		/// <br/>sonst <b>false</b> (inklusive aller winkelSpezifikationRad-Abschliessenden Grenzbefunde).
		/// </summary>
		internal bool MiteinschliesstInklinationzeiger(Double inklinationRad, bool grenzwinkelnBereitsNormalisiert = true)
		{
			Double start, ende;
			if (!grenzwinkelnBereitsNormalisiert)
				(start, ende) = NormalisiereWinkel(StartWinkel, EndWinkel);
			else
				(start, ende) = (StartWinkel, EndWinkel);

			// Bounds are inclusive. For start ≤ end the angle is also tried shifted by 2π, which
			// covers ends beyond 2π: start 5 and end 7.28 contain 0.5, since 0.5 + 2π ≈ 6.78. A
			// start above the end wraps through 0.
			if (start <= ende)
				return (inklinationRad >= start && inklinationRad <= ende)
					|| (inklinationRad + 2 * Math.PI >= start && inklinationRad + 2 * Math.PI <= ende);
			else
				return inklinationRad >= start || inklinationRad <= ende;
		}

		public static Kreisbogen Lerp(in Kreisbogen from, in Kreisbogen to, Intervall01stelle<Double> proportion)
		{
			var fromZentrum = from.Zentrum;
			var toZentrum = to.Zentrum;

			// Radius and center move linearly while angles take the shortest way round; radius 2 →
			// 6 at 0.25 gives 3.
			var lerpRadius = from.Radius + proportion * (to.Radius - from.Radius);
			var lerpZentrum = Punkt.Lerp(in fromZentrum, in toZentrum, proportion);
			var lerpStartWinkel = Winkel<double>.LerpUeberkuerzestenWeg(from.StartWinkel, to.StartWinkel, proportion);
			var lerpEndWinkel = Winkel<double>.LerpUeberkuerzestenWeg(from.EndWinkel, to.EndWinkel, proportion);

			return new Kreisbogen(lerpRadius, lerpZentrum, lerpStartWinkel, lerpEndWinkel);
		}

		internal (double Hi, double Lo) KreisumfangspunktY(double xKoord, double defaultreturn = double.NaN)
		{
			// Solves the circle equation for y and ignores the arc angles. With center at the
			// origin, r 5 and x 3, the root argument is 25 − 9 = 16, giving (4, −4). Outside the
			// circle both values are defaultreturn, and at x = cx ± r Hi equals Lo.
			var radiuschen_quadrat = Zahlen_.Quadrat(Radius);
			var xMinusBestimmung_quadrat = Math.Pow(xKoord - Zentrum.X, 2);
			var potentialdifferenz_wurzel = radiuschen_quadrat - xMinusBestimmung_quadrat;

			if (potentialdifferenz_wurzel < 0)
				return (defaultreturn, defaultreturn);

			var potential = Math.Sqrt(potentialdifferenz_wurzel);
			return (Zentrum.Y + potential, Zentrum.Y - potential);
		}
	}
}
