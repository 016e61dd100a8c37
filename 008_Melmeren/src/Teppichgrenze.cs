using System;
using System.Collections.Generic;

namespace Melmeren {

	/// <summary>
	/// Stellt eine Teppichgrenze dar.
	/// </summary>
	public sealed partial class Teppichgrenze: ICloneable<Teppichgrenze> {
		/// <summary>
		/// Die Linie der Grenze.
		/// </summary>
		public Linie Grenze;

		/// <summary>
		/// Wurde die Grenze automatisch gesetzt?
		/// </summary>
		public bool AutoGesetzt;
		/// <summary>
		/// Wieviele Dezimalstellen sind für die Skalierung sinnvoll?
		/// </summary>
		public const byte VernuenftigeDezimalstellen = 3;

		/// <summary>
		/// Stellt eine Teppichgrenze dar.
		/// </summary>
		public Teppichgrenze() { }

		public Teppichgrenze(in Linie grenze, bool autoGesetzt = false) {
			Grenze = grenze;
			AutoGesetzt = autoGesetzt;
		}

		/// <summary>
		/// Erzeugt eine Kopie der Teppichgrenze.
		/// </summary>
		public Teppichgrenze Clone() {
			// Only the line and the flag are carried over; the copy gets a new instance holding
			// the same Grenze value, so replacing the copy's Grenze leaves this one unchanged.
			return new Teppichgrenze(in Grenze, AutoGesetzt);
		}

		/// <summary>
		/// Die Parallelität zu einer beliebigen Lage der Teppichgrenze wird geprüft.
		/// Die Teppichgrenze muss auch ein Bewehrungsfeld durchkreuzen.
		/// </summary>
		public Aufgabenbericht Validate(int iLage) {
			// The inclination of P0→P1 is compared with each field's bar direction; the Winkel
			// helper decides parallelism, so reversed direction is left to it.
			double wink = Winkel.Inklination(in Grenze.P0, in Grenze.P1);
			BamPolyfamilien<Bewehrungsfeld> feldfs = BamGlo.Bauteil.Bewehrungsumrisse[iLage];
			// With no fields drawn in this layer there is nothing to check against, so report code
			// 5 instead of the parallel error.
			if (feldfs.IsNullOrEmpty()) {
				return new Aufgabenbericht(5, Bewehrungsfeld.KeinObjektGezeichnet(), FehlerTitel());
			}
			// The first field whose bars are parallel and whose outline the boundary crosses is
			// enough; the fields after it are not examined.
			foreach (BamPolyfamilie<Bewehrungsfeld> feldf in feldfs) {
				if (
					Winkel.AreParallelRadialPointers(wink, Winkel.GradInRad(feldf.Aussenumriss.StabrichtungGrad(iLage)))
					&& Grenze.Durchkreuzt35(feldf.Aussenumriss)
				) {
					return Aufgabenbericht.Vollerfolgsbericht;
				}
			}
			// Code 6 covers both cases: no field has parallel bars, or no parallel field is
			// crossed.
			return new Aufgabenbericht(6, BamSprache.Uebersetzung(1412/*parallel*/), FehlerTitel());
		}

		private static string FehlerTitel(bool warnung = false) { return warnung ? BamSprache.Uebersetzung(285/*Warnung*/) + " " + BamSprache.Uebersetzung(338/*Teppichgrenze*/) : BamSprache.Uebersetzung(227/*Fehler*/) + " " + BamSprache.Uebersetzung(338/*Teppichgrenze*/); }

		/// <summary>
		/// Nicht mehr reversibel! 
		/// </summary>
		public void EinheitenUmrechnen(double faktor, byte dezimal = VernuenftigeDezimalstellen) {
			Teppichgrenze grenze = this;
			Punkt p0 = Grenze.P0.Skaliert(faktor, dezimal);
			Punkt p1 = Grenze.P1.Skaliert(faktor, dezimal);
			// The Id of the old line is passed to the new one so the boundary keeps its identity.
			grenze.Grenze = new Linie(in p0, in p1, Grenze.Id);
		}


		internal static void NormalloecherZuordnen(
			List<Polygon> bfuLSKSNormalloecher, List<int> iGeschnitteneLocher, BamBewehrungsfeldfamilie maxFamilie, bool maxFamilieIsRect, BamBewehrungsfeldfamilie minFamilie, in Rechteck maxFamilienrahmen
		) {
			Span<Linie> maxKanten = stackalloc Linie[maxFamilie.Umriss.Knoten.Length];
			maxFamilie.Umriss.Kanten(ref maxKanten);
			RayCastingTools maxFamilieRayCr = RayCastingTools.InitialisierenOhnePunkte(in maxFamilienrahmen);
			Bool3states maxFamilieIsRectS = Logikstatus_.ToBool3states(maxFamilieIsRect);
			for (int i = 0; i < bfuLSKSNormalloecher.Count; i++) {
				// Holes listed as cut are skipped and go to neither family.
				if (iGeschnitteneLocher.IndexOf(i) > -1) { continue; }
				Polygon loch = bfuLSKSNormalloecher[i];
				// Every other hole goes to exactly one family: maxFamilie if the simple check
				// finds it inside its outline, otherwise minFamilie.
				if (loch.IstLautEinfachemCheckIm(maxKanten, in maxFamilienrahmen, false, maxFamilieIsRectS, maxFamilieRayCr)){
					maxFamilie.Normalloecher.Add(loch);
				} else {
					minFamilie.Normalloecher.Add(loch);
				}
			}
		}
	}//cls
}//ns
