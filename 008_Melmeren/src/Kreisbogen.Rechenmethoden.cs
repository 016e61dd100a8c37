/*
 * Static geometry helpers for Kreisbogen, covering how two circles relate, enclosing circles and
 * arcs, the incircle of a triangle and SIMD vertex generation. Vereinigung samples points from
 * several arcs and passes them to KleinsterUmkreis. KleinsterUmkreis builds candidate circles from
 * pairs and from triples (through the three-point Kreisbogen constructor) and tests each with
 * UmschliesstAlle. No state is shared, and each method works only on its arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Intrinsics;

namespace Melmeren
{
	readonly partial struct Kreisbogen
	{
		#region Statische Rechenmethoden

		/// <summary>
		/// Compares squared distances, working from outside inward, and fills the out tuple before
		/// any return. With radii 3 and 1 (sum² 16, difference² 4), distance² 25 gives Zwischenraum
		/// and 16 gives Beruehrung. Distance² 1 counts as containment and returns the caller's
		/// default, while 9 is an overlap. Two identical circles have distance² 0 and difference²
		/// 0, so 0 &lt; 0 fails and the last branch returns defaultreturnBeiGleichheit.
		/// </summary>
		internal static Grenzzusammenhang TopologischeRelation(in Kreisbogen kreis, in Kreisbogen kreis_
			, out (double minZustAbstandsZwischenMitten, double maxZustAbstandsZwischenMitten, double AbstandsquadratMittelMittelZwischenAllen) mitteZuMitte
			, Grenzzusammenhang defaultreturnBeiGleichheit = Grenzzusammenhang.Ueberlappung
			, Grenzzusammenhang defaultreturnBeimEnthaltenBzwBeinhaltet = Grenzzusammenhang.Ueberlappung)
		{
			var mitteabstandKwadrat = kreis.Zentrum.AbstandsquadratZum(kreis_.Zentrum, out var minZustAbstandsZwischenMitten, out var maxZustAbstandsZwischenMitten);
			mitteZuMitte = (minZustAbstandsZwischenMitten, maxZustAbstandsZwischenMitten, mitteabstandKwadrat);
			
			var radienkalibrierungparameter_kwadrat = Zahlen_.Quadrat(kreis.Radius + kreis_.Radius);
			if (mitteabstandKwadrat > radienkalibrierungparameter_kwadrat)
				return Grenzzusammenhang.Zwischenraum;

			// Exact floating-point equality, so a touch that only holds up to rounding lands in a
			// neighbouring case.
			if (mitteabstandKwadrat == radienkalibrierungparameter_kwadrat)
				return Grenzzusammenhang.Beruehrung;

			if (mitteabstandKwadrat < Math.Abs(Zahlen_.Quadrat(kreis.Radius - kreis_.Radius)))
				return defaultreturnBeimEnthaltenBzwBeinhaltet;

			if (!(mitteabstandKwadrat == 0 && kreis.Radius == kreis_.Radius))
				return Grenzzusammenhang.Ueberlappung;

			return defaultreturnBeiGleichheit;
		}

		#endregion
		#region Hilfsmethoden

		/// <summary>
		/// Axis-aligned box of the whole circle that ignores the start and end angles.
		/// </summary>
		internal Rechteck Vollkreisrahmen()
			=> new Rechteck(Zentrum.X - Radius, Zentrum.X + Radius, Zentrum.Y - Radius, Zentrum.Y + Radius, 0);

		/// <summary>
		/// Bestimmt den kleinsten Kreisbogen, der alle übergebenen Kreisbögen umschließt.
		/// </summary>
		[Obsolete("NichtGetestetAttribute", true)]
		internal static Kreisbogen Vereinigung(params Kreisbogen[] kreisboegen)
		{
			// Samples each arc at its two endpoints and at each axis angle it covers, where X or Y
			// reaches an extreme. An arc with equal start and end contributes all four axis
			// points.
			if (kreisboegen == null || kreisboegen.Length == 0)
				throw new ArgumentException("Es muss mindestens ein Kreisbogen übergeben werden.");
			if (kreisboegen.Length == 1)
				return kreisboegen[0];

			const double vollwinkel = 2 * Math.PI;
			var punkte = new List<Punkt>();
			foreach (var bogen in kreisboegen)
			{
				var start = bogen.StartWinkel;
				var ende = bogen.EndWinkel;
				punkte.Add(bogen.Kreisumfangspunkt(start));
				punkte.Add(bogen.Kreisumfangspunkt(ende));
				foreach (var achsenwinkel in new[] { 0.0, Math.PI / 2, Math.PI, 3 * Math.PI / 2 })
				{
					// A start above the end means the arc wraps through 0, so an axis angle counts
					// when it lies after the start or before the end.
					var enthalten = start <= ende
						? achsenwinkel >= start && achsenwinkel <= ende
						: achsenwinkel >= start || achsenwinkel <= ende;
					if (start == ende || enthalten)
						punkte.Add(bogen.Kreisumfangspunkt(achsenwinkel));
				}
			}

			punkte = punkte.Distinct().ToList();
			var (zentrum, radius) = KleinsterUmkreis(punkte);

			var winkel = new List<double>();
			foreach (var punkt in punkte)
				winkel.Add(Winkel.NormalisierterWinkel(Math.Atan2(punkt.Y - zentrum.Y, punkt.X - zentrum.X), vollwinkel, false));

			var sortierteWinkel = winkel.Distinct().OrderBy(w => w).ToList();
			if (sortierteWinkel.Count <= 1)
				return new Kreisbogen(radius, zentrum, 0, vollwinkel);

			// The result is the complement of the widest empty gap between neighbouring point
			// angles, running from the angle after the gap to the one before it. With angles 0.1,
			// 1.0 and 3.0 the gaps are 0.9, 2.0 and 0.1 + 2π − 3.0 ≈ 3.38, so the arc runs from
			// 0.1 to 3.0.
			var groessteLuecke = 0.0;
			var startWinkel = sortierteWinkel[0];
			var endWinkel = sortierteWinkel[sortierteWinkel.Count - 1];
			for (int i = 0; i < sortierteWinkel.Count; i++)
			{
				var aktuell = sortierteWinkel[i];
				var naechster = sortierteWinkel[(i + 1) % sortierteWinkel.Count];
				var luecke = naechster >= aktuell ? naechster - aktuell : naechster + vollwinkel - aktuell;
				if (luecke > groessteLuecke)
				{
					groessteLuecke = luecke;
					startWinkel = naechster;
					endWinkel = aktuell;
				}
			}

			// A negligible widest gap means the points surround the center, so a full circle is
			// returned.
			if (groessteLuecke < 1E-05)
				return new Kreisbogen(radius, zentrum, 0, vollwinkel);

			return new Kreisbogen(radius, zentrum, startWinkel, endWinkel);
		}

		/// <summary>
		/// Inkreis des von den drei Punkten gebildeten Dreiecks als Vollkreis (Zentrum, Radius, Start- und Endwinkel).
		/// </summary>
		internal static (Punkt, double, double, double) Inkreis(in Punkt start, in Punkt zwischenliegend, in Punkt ende, WertvorzeichenAngabe<double> dreieckflaeche)
		{
			// Weighting each vertex by the opposite side length gives the incenter, and the radius
			// is the area over half the perimeter. For a 3-4-5 triangle the area is 6 and the
			// perimeter 12, giving a radius of 1. The sign of the area is dropped.
			var (a, b, c) = Dreieck.LaengenGegenueberliegenderSeitenVon(start, zwischenliegend, ende);
			var umfang = a + b + c;
			var zentrum = new Punkt(
				(a * start.X + b * zwischenliegend.X + c * ende.X) / umfang,
				(a * start.Y + b * zwischenliegend.Y + c * ende.Y) / umfang);
			var radius = 2 * dreieckflaeche.Abs() / umfang;
			return (zentrum, radius, 0, 2 * Math.PI);
		}

		/// <summary>
		/// Berechnet die Eckpunkte des Vollkreises ab dem Winkel 0, je vier Punkte gleichzeitig.
		/// </summary>
		internal static Punkt[] SegmenteVektorisiert(Kreisbogen _this, bool doMelmerenChecks, int anzahlSegmente, bool symmetrieErzwingen = true, double minKantenlaenge = 0)
		{
			var anz = doMelmerenChecks
				? _this.ZulAnzBamSegmente(anzahlSegmente, symmetrieErzwingen, minKantenlaenge)
				: anzahlSegmente;
			// The step is this arc's span over the count, but points start at angle 0, not at
			// StartWinkel.
			var zentriWinkel = _this.ZentriWinkel((uint)anz);

			var result = new Punkt[anz];
			int i = 0;
			var radius = Vector256.Create(_this.Radius);
			var winkelschritt = Vector256.Create(zentriWinkel);
			var zentrumX = Vector256.Create(_this.Zentrum.X);
			var zentrumY = Vector256.Create(_this.Zentrum.Y);
			// Vector256<double> holds four doubles, which matches the four lanes copied below.
			// Each pass computes sine and cosine of four consecutive angles, then x = cos·r + cx
			// and y = sin·r + cy by fused multiply-add. With anz 10, the passes fill 0–3 and 4–7,
			// and the scalar loop fills 8 and 9.
			for (; i + Vector256<double>.Count <= anz; i += Vector256<double>.Count)
			{
				var (sinus, kosinus) = Vector256.SinCos(Vector256.CreateSequence((double)i, 1d) * winkelschritt);
				var x = Vector256.FusedMultiplyAdd(kosinus, radius, zentrumX);
				var y = Vector256.FusedMultiplyAdd(sinus, radius, zentrumY);
				result[i] = new Punkt(x[0], y[0]);
				result[i + 1] = new Punkt(x[1], y[1]);
				result[i + 2] = new Punkt(x[2], y[2]);
				result[i + 3] = new Punkt(x[3], y[3]);
			}
			for (; i < anz; i++)
				result[i] = _this.Kreisumfangspunkt(i * zentriWinkel);

			return result;
		}

		/// <summary>
		/// Kleinster Kreis (Zentrum, Radius), der alle Punkte umschließt.
		/// </summary>
		internal static (Punkt, double) KleinsterUmkreis(List<Punkt> punkte)
		{
			if (punkte.Count == 0)
				return (new Punkt(0, 0), 0);
			if (punkte.Count == 1)
				return (punkte[0], 0);

			// Starting from double.MaxValue lets the first enclosing candidate replace it.
			var zentrum = punkte[0];
			var radiusQuadrat = double.MaxValue;

			// Each pair is tried as a diameter, with squared radius a quarter of the squared
			// distance. The enclosure test runs only for a smaller candidate.
			for (int i = 0; i < punkte.Count; i++)
			{
				for (int j = i + 1; j < punkte.Count; j++)
				{
					var dx = punkte[i].X - punkte[j].X;
					var dy = punkte[i].Y - punkte[j].Y;
					var kandidatQuadrat = (dx * dx + dy * dy) / 4;
					if (kandidatQuadrat < radiusQuadrat)
					{
						var mitte = new Punkt((punkte[i].X + punkte[j].X) / 2, (punkte[i].Y + punkte[j].Y) / 2);
						if (UmschliesstAlle(mitte, kandidatQuadrat, punkte, 1E-07))
						{
							radiusQuadrat = kandidatQuadrat;
							zentrum = mitte;
						}
					}
				}
			}

			// Each triple is tried as a circumcircle. A triangle with area below 1E-06 leaves the
			// constructor's Radius at 0, so that triple is skipped. Every pair and triple is
			// checked against all points.
			for (int i = 0; i < punkte.Count; i++)
			{
				for (int j = i + 1; j < punkte.Count; j++)
				{
					for (int k = j + 1; k < punkte.Count; k++)
					{
						var kreis = new Kreisbogen(punkte[i], punkte[j], punkte[k], true, 1E-06, Bool.No, false);
						if (!(kreis.Radius <= 0))
						{
							var kandidatQuadrat = kreis.Radius * kreis.Radius;
							if (kandidatQuadrat < radiusQuadrat && UmschliesstAlle(kreis.Zentrum, kandidatQuadrat, punkte, 1E-07))
							{
								radiusQuadrat = kandidatQuadrat;
								zentrum = kreis.Zentrum;
							}
						}
					}
				}
			}

			return (zentrum, Math.Sqrt(radiusQuadrat));
		}

		/// <summary>
		/// Gibt <b>true</b> zurück, wenn alle Punkte (mit relativer Toleranz) im Kreis um <i>mitte</i> liegen.
		/// </summary>
		internal static bool UmschliesstAlle(Punkt mitte, double radiusQuadrat, List<Punkt> punkte, double eps = 1E-07)
		{
			// Doubling eps on the squared radius allows about eps relative growth of the radius.
			// With radiusQuadrat 100 and eps 1E-07, squared distances up to 100.00002 pass. An
			// empty list returns true.
			var toleranz = radiusQuadrat * eps * 2;
			foreach (var punkt in punkte)
			{
				var dx = mitte.X - punkt.X;
				var dy = mitte.Y - punkt.Y;
				if (dx * dx + dy * dy > radiusQuadrat + toleranz)
					return false;
			}
			return true;
		}

		#endregion
	}
}
