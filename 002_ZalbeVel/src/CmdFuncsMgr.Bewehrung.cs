using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
    // Synchronising the elements with the drawing's bar groups, and drawing the bar fields.
    partial class CmdFuncsMgr
    {
        /// <summary>
        /// The elements the drawing's bar groups make up: per valid element number its file from <paramref name="lagenordner"/>
        /// (a new element when there is none) with its groups. Groups without a valid number come back in
        /// <paramref name="nichtZugeordnete"/>. New elements start with the ideal first band offset in mm, the unit of the
        /// element files in inch drawings too (<paramref name="imperial"/>).
        /// </summary>
        static List<(BamTeppich, vdSelection)> IdentifizierteBewehrungsteppiche(LageDE lage, DirectoryInfo lagenordner, vdSelection alleSgrpn,
            out vdSelection nichtZugeordnete, bool imperial)
        {
            nichtZugeordnete = new vdSelection();
            var nachLfdNr = new SortedDictionary<int, vdSelection>();
            foreach (vdFigure fig in alleSgrpn)
            {
                if (fig is not Stabgruppe sg) continue;
                var lfdNr = sg.ElemLfdNr();
                if (!LaufendeNr<int>.IsValid(lfdNr))
                {
                    nichtZugeordnete.Add(sg);
                    continue;
                }
                if (!nachLfdNr.TryGetValue(lfdNr, out var gruppen)) nachLfdNr[lfdNr] = gruppen = new vdSelection();
                gruppen.Add(sg);
            }

            var dateien = lagenordner.Exists ? lagenordner.GetFiles(BamTeppich.DateiSuchmuster) : [];
            var teppiche = new List<(BamTeppich, vdSelection)>(nachLfdNr.Count);
            foreach (var (lfdNr, gruppen) in nachLfdNr)
            {
                var teppich = TeppichMgr.GetBamTeppich(lfdNr, lage, dateien, false)
                    ?? TeppichMgr.NeuerTeppich(lage, lfdNr, Bandoffset.Erstes.Ideal, default, null, lagenordner.FullName, false);
                teppiche.Add((teppich, gruppen));
            }
            return teppiche;
        }

        /// <summary>
        /// Reads the elements from <paramref name="teppichdateien"/>, checks each, draws its block anew and enters the problems
        /// found in the error layer; the collected problems are returned.
        /// </summary>
        static TeppicheProbleme Check_RedrawOutputReinf(vdDocument doc, LageDE lage, FileInfo[] teppichdateien)
        {
            var probleme = new TeppicheProbleme(doc.IsInImperialUnits());
            LayerMgr.LoescheObjekte(Bamlayerkenner.BAMBlock, lage, "vdInsert", doc);
            var fehlerlayer = LayerMgr.Get(Bamlayerkenner.Error, lage, doc);
            var konturstile = new Teppichgrafikkonturstile(doc);
            using var layers = new Teppichgrafiklayer(doc, lage);
            foreach (var datei in teppichdateien)
            {
                var teppich = new BamTeppich(datei.FullName);
                var berichte = teppich.Check(out var staebe, out var baender, out var masse, true);
                TeppichMgr.Teppichbewehrungsblock(doc, teppich, konturstile, layers, 1, false, staebe, baender, masse);
                if (berichte.Count > 0)
                    probleme.TeppichVerwalten(teppich, CollectionExts.AsSpan(berichte), doc, fehlerlayer);
            }
            doc.Redraw(true);
            return probleme;
        }

        /// <summary>
        /// Draws the bars of the bar fields as lines in the colour of their diameter on <paramref name="layer"/>, each family
        /// turned from its field's axes into the drawing's (<see cref="Stabfeldfamilien.Drehmatrizen"/>); inch drawings get
        /// the mm values converted.
        /// </summary>
        static void StabfelderZeichnen_Einzelncore(vdDocument doc, int iLage, Stabfeldfamilien sff, vdLayer layer, bool imperial, bool ifcUrsprung)
        {
            if (sff.Stabfamilien is null) return;
            var f = imperial ? Einheiten.FactorMmToIn : 1d;
            layer.Lock = false;
            for (int k = 0; k < sff.Stabfamilien.Count; k++)
                foreach (var stab in sff.Stabfamilien[k])
                {
                    var stabachse = stab.ToLinie();
                    Span<Punkt> achse = [stabachse.P0, stabachse.P1];
                    if (k < sff.Drehmatrizen.Length) sff.Drehmatrizen[k].Transformiere2D(achse);
                    var linie = new vdLine(doc, new gPoint(achse[0].X * f, achse[0].Y * f), new gPoint(achse[1].X * f, achse[1].Y * f))
                    {
                        Layer = layer,
                        PenColor = Stabgruppe.DmsrFarbe(stab.Dmsr),
                    };
                    doc.Model.Entities.AddItem(linie);
                }
        }
    }

    internal static class TeppicheProblemeExts
    {
        /// <summary>
        /// Takes the element's problem reports into <paramref name="probleme"/> (stage, message, element number) and marks
        /// the element in <paramref name="fehlerlayer"/>: a circle around the middle of each bar group a report names, or
        /// around the element's middle.
        /// </summary>
        internal static void TeppichVerwalten(this TeppicheProbleme probleme, BamTeppich teppich, ReadOnlySpan<BamTepPruefungsbericht> berichte,
            vdDocument doc, vdLayer fehlerlayer)
        {
            var f = doc.IsInImperialUnits() ? Einheiten.FactorMmToIn : 1d;
            TeppichMgr.Positionierungsdaten(teppich, false, f, out _, out var transMat);
            var radius = Planlayout.LayoutmaszToModellmasz(5d) * f;
            bool betroffen = false;
            foreach (var bericht in berichte)
            {
                if (Aufgabenbericht.IsNullOrProblemlos(bericht)) continue;
                betroffen = true;
                probleme.Stufen.Add(bericht.Fall.Item1);
                probleme.Fallmeldungen.Add((bericht.Fall.Item2, false, $"{teppich.Bez}: {bericht.Text}"));
                var rahmenmitte = teppich.Rahmen().Mitte();
                var orte = bericht.Stabgruppen.Count > 0
                    ? bericht.Stabgruppen.Select(s => (int)s.Stabgruppe).Where(i => i >= 0 && i < teppich.AnzahlStabgruppen)
                        .Select(i => teppich.Stabgruppen[i].MitteLSKS()).Select(m => transMat.Transform(new gPoint(m.X * f, m.Y * f))).ToList()
                    : [new gPoint(rahmenmitte.X * f, rahmenmitte.Y * f)];
                foreach (var mitte in orte)
                {
                    var kreis = new vdCircle(doc) { Center = mitte, Radius = radius, Layer = fehlerlayer, PenColor = new vdColor(System.Drawing.Color.Red) };
                    kreis.ToolTip = bericht.Text;
                    doc.Model.Entities.AddItem(kreis);
                }
            }
            if (betroffen)
                probleme.LfdNrnBettrofenerTeps = string.IsNullOrEmpty(probleme.LfdNrnBettrofenerTeps)
                    ? teppich.Bez
                    : probleme.LfdNrnBettrofenerTeps + TeppicheProbleme.BezeichnungskombiTrenner + teppich.Bez;
        }
    }
}
