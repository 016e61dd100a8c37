using System;
using Melmeren;
using RebarGroup;
using SharedVDraw;
using MiviTro.Geometry;
using MiviTro.Professional.Constants;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;

namespace ZalbeVel
{
	// The parts of the element block: placement, bars, bands and the bar group labels.
	static partial class TeppichMgr
	{
		/// <summary>
		/// The element coordinate system (LTKS, scaled by <paramref name="faktor"/>) in the drawing: rotated by the
		/// inclination of the first bar group and moved to the element location, or unrotated at the origin for production
		/// plans. Returns the element location in mm, the block's insertion point.
		/// </summary>
		internal static gPoint Positionierungsdaten(BamTeppich t, bool prodplan, double faktor, out Matrix4x4 teppichKSys, out Matrix vdTeppichKSys)
		{
			if (prodplan)
			{
				teppichKSys = Matrix4x4.DrehmatrixUm(Raumachse.Z, 0, true);
				vdTeppichKSys = teppichKSys.ToMatrix();
				return new gPoint();
			}
			var inklination = t.Stabgruppen.Count > 0 ? t.Stabgruppen[0].QuerrichtungsInklination : 0d;
			var ursprung = LTKSUrsprung(t);
			teppichKSys = Matrix4x4.DrehmatrixUm(Raumachse.Z, inklination, true, new Punkt3D(ursprung.X * faktor, ursprung.Y * faktor, 0));
			vdTeppichKSys = teppichKSys.ToMatrix();
			return t.Ort.TOgPoint();
		}

		/// <summary>
		/// The drawing point (mm) of the element system's origin: <see cref="BamTeppich.Ort"/> is where the element's
		/// smallest cross and length values lie.
		/// </summary>
		internal static Punkt LTKSUrsprung(BamTeppich t)
		{
			if (t.Stabgruppen.Count == 0) return t.Ort;
			var ortImLTKS = t.OrtImLTKS();
			Span<Punkt> lokal = [new(-ortImLTKS.X, -ortImLTKS.Y)];
			t.Stabgruppen[0].Orientierungsmat3OhneOffset().Transformiere2D(lokal);
			return t.Ort + lokal[0];
		}

		/// <summary>
		/// Draws the bars in the colour of their diameter. Per bar group: bar size, spacing in cm (inch in inch drawings) and
		/// colour; diagonals are worth adding when a group has more than one bar.
		/// </summary>
		internal static void StaebeZeichnen_(BamTeppich t, Teppichgrafiklayer layers, bool prodplan, OrthoStab[] bars, Matrix transMat,
			in Grafikfaktor<double> faktor, Blockersteller bb,
			out (string stabedangabe, byte stababstandgerundetOhneEinheiten, vdColor farbe)[] stabgruppendaten, out bool diagonaleHinzufuegen)
		{
			var f = faktor.Produktwert;
			foreach (var stab in bars)
			{
				var linie = new vdLine(new gPoint(stab.Quer * f, stab.Laengsmin * f), new gPoint(stab.Quer * f, stab.Laengsmax * f));
				linie.Transformby(transMat);
				bb.AddLine(layers.MelmerenStab, linie);
				linie.PenColor = Stabgruppe.DmsrFarbe(stab.Dmsr);
			}

			var imperial = faktor.Einheiten != 1;
			stabgruppendaten = new (string, byte, vdColor)[t.AnzahlStabgruppen];
			diagonaleHinzufuegen = false;
			Span<char> puffer = stackalloc char[16];
			for (int i = 0; i < stabgruppendaten.Length; i++)
			{
				var sg = t.Stabgruppen[i];
				var abstand = imperial ? StababstandInZollRunden(sg.Stababstand) : sg.Stababstand / 10;
				stabgruppendaten[i] = (Rundstahlmasz.Bezeichnung(sg.Dmsr, puffer).ToString(), (byte)Math.Clamp(Math.Round(abstand), 0, byte.MaxValue), Stabgruppe.DmsrFarbe(sg.Dmsr));
				diagonaleHinzufuegen |= sg.Stabanzahl > 1;
			}
		}

		/// <summary>
		/// Draws the bands along their axes; stopped bands (status '0') get the stop line type. The returned status has one
		/// digit per band.
		/// </summary>
		internal static void BaenderZeichnen(BamTeppich t, Teppichgrafikkonturstile styles, Teppichgrafiklayer layers, bool prodplan, OrthoBand[] bands,
			in Grafikfaktor<double> faktor, Matrix transMat, Blockersteller bb, bool diagonaleHinzufuegen, double maszstabnenner, out string bandsStatus)
		{
			bandsStatus = Bandstelledaten.Schaltungszustand.ChSV_IsGueltig(t.BandstatusChSV, bands.Length)
				? t.BandstatusChSV
				: Bandstelledaten.Schaltungszustand.ChSV_AlleAktiv(bands.Length);
			var f = faktor.Produktwert;
			var texthoehe = Planlayout.LayoutmaszToModellmasz(2d * faktor.Einheiten, maszstabnenner);
			for (int i = 0; i < bands.Length; i++)
			{
				var achse = bands[i].Axis.ToLinie();
				var linie = new vdLine(new gPoint(achse.P0.X * f, achse.P0.Y * f), new gPoint(achse.P1.X * f, achse.P1.Y * f));
				linie.Transformby(transMat);
				bb.AddLine(layers.Band, linie, false);
				linie.LineWeight = Teppichgrafikkonturstile.Bandlinienstaerke;
				linie.PenColor = Bamlayerkenner.FarbeBand;
				if (Bandstelledaten.Schaltungszustand.IsStillgelegt((Melmeren.Index)i, bandsStatus) && styles.LinientypBandStillegung is not null)
					linie.LineType = styles.LinientypBandStillegung;
				if (!string.IsNullOrEmpty(bands[i].Name))
					bb.AddText(layers.Band, bands[i].Name, linie.StartPoint, texthoehe, linie.StartPoint.GetAngle(linie.EndPoint), styles.Textstil,
						VdConstHorJust.vdAlignRight, VdConstVerJust.vdAlignBaseLine, null, Bamlayerkenner.FarbeBand);
			}
		}

		/// <summary>
		/// Labels each bar group at the middle of its diagonal (of its bar for one bar) with bar size and spacing, readable from
		/// below, in the group's colour.
		/// </summary>
		internal static void StabgruppenBeschriften(BamTeppich t, Teppichgrafikkonturstile styles, bool prodplan, Teppichgrafiklayer layers, bool istImperial,
			in Grafikfaktor<double> faktor, vdLine[] diagonalen, Blockersteller bb,
			(string stabedangabe, byte stababstandgerundetOhneEinheiten, vdColor farbe)[] stabgruppendaten)
		{
			var maszstabnenner = Gl.AktuellesBauteil.Maszstabnenner(prodplan);
			for (int i = 0; i < diagonalen.Length; i++)
			{
				var d = diagonalen[i];
				var einStab = t.Stabgruppen[i].Stabanzahl == 1;
				var hoehe = Planlayout.LayoutmaszToModellmasz(
					(einStab ? StabgruppeMgr.EinstabBeschriftungsgroesse : StabgruppeMgr.DiagonalBeschriftungsgroesse) * faktor.Einheiten, (double)maszstabnenner);
				Punkt p0 = d.StartPoint.ToPunkt(), p1 = d.EndPoint.ToPunkt();
				var winkel = Textlayoutmgr.AnsatzQuadranteingangsvorschubInIInIV.LesbarerWinkel(in p0, in p1);
				var daten = stabgruppendaten[i];
				var text = einStab ? daten.stabedangabe : $"{daten.stabedangabe}/{daten.stababstandgerundetOhneEinheiten}";
				var mitte = d.StartPoint.MidPoint(d.EndPoint);
				// The text sits above the line with a gap of FreiraumDiagonale_Beschriftung text heights.
				var abstand = hoehe * StabgruppeMgr.FreiraumDiagonale_Beschriftung;
				var ort = new gPoint(mitte.x - Math.Sin(winkel) * abstand, mitte.y + Math.Cos(winkel) * abstand);
				bb.AddText(layers.Bewehrungsbeschriftung, text, ort, hoehe, winkel, styles.Textstil,
					VdConstHorJust.vdAlignCenter, VdConstVerJust.vdAlignBottom, null, daten.farbe);
			}
		}
	}
}
