using Melmeren;
using RebarGroup;
using SharedVDraw;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdObjects;

namespace ZalbeVel
{
    partial class CmdFuncsMgr
    {
        /// <summary>
        /// Draws the elements as <see cref="RedrawOutputReinf(vdDocument, LageDE, Span{BamTeppich}, bool, bool)"/> does;
        /// <paramref name="fehlerhafteElemente"/> gets the designations of the elements whose check finds an error or that
        /// cannot be made (for the traverse marker of <see cref="PlanlayoutMgr.TraverseVerwalten"/>).
        /// </summary>
        static void RedrawOutputReinf(vdDocument doc, LageDE lage, Span<BamTeppich> teps, out string fehlerhafteElemente,
            bool machineDateiNeuSchreiben = false, bool bamBlockLoeschen = true)
        {
            RedrawOutputReinf(doc, lage, teps, machineDateiNeuSchreiben, bamBlockLoeschen);
            var bezeichnungen = new List<string>();
            foreach (var teppich in teps)
            {
                var berichte = teppich.Check(out _, out _, out _, false);
                if (!teppich.Herstellbar || berichte.Exists(b => b.IsFehler()))
                    bezeichnungen.Add(teppich.Bez);
            }
            fehlerhafteElemente = string.Join(TeppicheProbleme.BezeichnungskombiTrenner, bezeichnungen);
        }

        /// <summary>
        /// Nach dem Wechsel der Einbaureihenfolge bekommen auch die Elemente der Querlage <paramref name="quer"/> ihre neue
        /// Bezeichnung: ihre Dateien werden gelesen, gelöscht und unter der neuen Bezeichnung wieder geschrieben.
        /// </summary>
        internal static void QuerlageteppicheUmbenennen(LageDE quer)
        {
            var dateien = LagenordnerSicherstellen(quer).GetFiles(BamTeppich.DateiSuchmuster);
            if (dateien.Length == 0) return;
            var teppiche = new List<BamTeppich>(dateien.Length);
            foreach (var datei in dateien)
                teppiche.Add(new BamTeppich(datei.FullName));
            BamGlo.Bauteil.BamBewehrungbundelndateienInLagenordnerstrukturLoeschen((int)quer, true, false);
            foreach (var teppich in teppiche)
                teppich.SchreibeAlleDateien(null, true);
        }

        /// <summary>
        /// Legt die Stäbe der Nicht-Grundbewehrungen der Lage in die Stabfamilie des Bewehrungsfeldes, das sie enthält
        /// (<see cref="Stabfeldfamilien.AddNGB"/>, das in die Stabfelder der Lage legt: <paramref name="sff"/> wird sie).
        /// </summary>
        static void Punke(int iLage, Stabfeldfamilien sff)
        {
            var ngbs = BamGlo.Bauteil.NGB[iLage];
            if (ngbs is null || ngbs.Count == 0) return;
            BamGlo.Bauteil.Stabfelder[iLage] = sff;
            var stabrichtung = new Winkel<float>(BamLage.Hauptrichtungswinkel(iLage), true);
            foreach (var ngb in ngbs)
            {
                ngb.SelektStabfeld(iLage, out var feld, sff, default, default, default, double.NaN);
                if (feld.IsValid())
                    sff.AddNGB((short)iLage, feld, stabrichtung, [ngb], BamGlo.Bauteil.Grundbew[iLage]);
            }
        }

        /// <summary>Erneuert die Tooltips der Stabgruppen außerhalb der Elemente (NBB) der Lage.</summary>
        static void AktualisiereBeschriftungNBB(vdDocument doc, LageDE lage)
        {
            var layer = LayerMgr.Get(Bamlayerkenner.BarGroupsA, lage, doc);
            using vdSelection nbb = doc.GetObjects(layer.Name.ToZeichenfolge(), nameof(Stabgruppe));
            foreach (var figur in nbb)
            {
                if (figur is not Stabgruppe sg) continue;
                StabgruppeMgr.SetToolTip(sg);
                sg.Update();
            }
        }
    }
}
