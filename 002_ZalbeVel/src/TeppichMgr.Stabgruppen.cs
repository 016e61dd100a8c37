using System;
using System.Collections.Generic;
using Melmeren;
using RebarGroup;
using SharedVDraw;
using MiviTro.Geometry;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;

namespace ZalbeVel
{
	// Between the element files (bar groups in the element system, mm) and the bar groups of the drawing.
	static partial class TeppichMgr
	{
		/// <summary>
		/// Draws the element's bar groups in the drawing (inch drawings: converted from mm) on <paramref name="layer"/>, by
		/// default the BarGroups layer of the element's layer, with its number, band offset and roll symbol eccentricity.
		/// </summary>
		internal static void StabgruppenErstellen(BamTeppich t, bool imperial, vdLayer layer = null)
		{
			var doc = Gl.Doc();
			layer ??= LayerMgr.Get(Bamlayerkenner.BarGroups, (LageDE)t.ILage, doc);
			var f = imperial ? Einheiten.FactorMmToIn : 1d;
			var stabstaerke = Gl.AktuellesBauteil.Stablinienstaerke();
			var bandoffset = Bandoffset.Runden((float)(t.Bandoffset0.Offset * f));
			var ursprung = LTKSUrsprung(t);
			foreach (var bsg in t.Stabgruppen)
			{
				var sg = bsg.Clone();
				if (imperial) sg.Skalieren(new MehrpraezisionsZahl<double, float>(f));
				var ecs = Matrix4x4.DrehmatrixUm(Raumachse.Z, sg.QuerrichtungsInklination, true,
					new Punkt3D(sg.Offset.X + ursprung.X * f, sg.Offset.Y + ursprung.Y * f, 0)).ToMatrix();
				var neu = Stabgruppe.Create(doc, sg, layer, stabstaerke, t.LfdNr, ecs, sg.Zusatzbeschriftung, sg.Verlegungskategorie);
				neu.SetXPropFLT("tOffs", bandoffset);
				neu.SetXPropZahl("rollsymEccentric", t.RollsymbolachsenMittenabweichungsanteil.Wert);
				StabgruppeMgr.SetToolTip(neu);
			}
		}

		/// <summary>
		/// Brings bar groups of the drawing (with their inclination and offset, in mm) into one element system: that of the
		/// first group, without offsets and without a gap to the origin. <paramref name="ort"/> is that origin in the drawing.
		/// </summary>
		internal static void ResetStabgruppenFuerTeppich(List<BamStabgruppe> sgrpn, out Punkt ort)
		{
			ort = default;
			if (sgrpn.Count == 0) return;
			var ziel = sgrpn[0].Clone();
			foreach (var sg in sgrpn)
			{
				sg.TransformImLKSysVom(ziel);
				sg.Offset = default;
			}
			sgrpn.LueckeInLTKoordEntf(out var delta);
			Span<Punkt3D> p = [new Punkt3D(delta.quer, delta.laengs, 0)];
			ziel.Orientierungsmatrix().Transformiere(p);
			ort = new Punkt(p[0].X, p[0].Y);
		}

		/// <summary>
		/// Takes the element's bar groups anew from the drawing's bar groups <paramref name="sgrpn"/> carrying its number, with
		/// the location at their lower left corner (inch drawings: times <paramref name="zollfaktor"/>), and writes its files.
		/// </summary>
		internal static void Redefine(BamTeppich t, vdSelection sgrpn, LageDE lage, double zollfaktor = Einheiten.FactorInToMm, bool dateischreiben = true)
		{
			var doc = Gl.Doc();
			using var eigene = new vdSelection();
			foreach (vdFigure f in sgrpn)
				if (f is Stabgruppe sg && sg.ElemLfdNr() == t.LfdNr) eigene.Add(sg);
			if (eigene.Count == 0) return;
			t.ResetStabgruppen(t.LfdNr, doc, lage, eigene);
			var ort = Teppichort(eigene).ToPunkt();
			t.Ort = doc.IsInImperialUnits() ? ort * zollfaktor : ort;
			var erste = (Stabgruppe)eigene[0];
			t.Bandoffset0 = t.Bandoffset0.NeuesMit(doc.IsInImperialUnits()
				? Bandoffset.Runden((float)(erste.Bandoffset0() * zollfaktor))
				: erste.Bandoffset0());
			t.RollsymbolachsenMittenabweichungsanteil = erste.RollsymbolachsenMittenabweichungsanteil();
			if (dateischreiben) t.SchreibeAlleDateien();
		}

		/// <summary>
		/// Centres the bands of a picked element: the first band offset becomes the mean of itself and the overhang at the
		/// other end, if the element stays producible with it; then the element is drawn anew.
		/// </summary>
		internal static bool BandlayoutZentrieren(vdDocument doc)
		{
			var thema = BamSprache.Uebersetzung(1872, "Bandlayout zentrieren");
			var ins = BenutzerTeppichblockauswahl(SprachenMgr.WaehlenSieDasElement_, true);
			if (ins is null) return true;
			var lage = LagenMgr.Lage(ins);
			var t = GetBamTeppich(ins, -1, lage);
			if (t is null) return true;
			var mitte = (float)((t.Bandoffset0 + t.UeberstandAmAnderenEnde(t.Breite())) * 0.5f).Gerundet();
			var imperial = doc.IsInImperialUnits();
			if (!BandoffsetVersuchen(t, lage, imperial, Gl.AktuellesBauteil.Lagenordnerpfad(lage), mitte))
			{
				MsgBox.Inform(TeppicheProbleme.ElementNixHerstellbarStr, thema);
				return true;
			}
			ModifyBand(ins, imperial ? Bandoffset.Runden((float)(mitte * Einheiten.FactorMmToIn)) : mitte, t);
			doc.Redraw(true);
			return true;
		}
	}
}
