using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Melmeren;
using static Melmeren.BamSprache;

namespace ZalbeVel {
    public partial class MelmerenEinstellungEweitert {
        /// <summary>Thema der Meldungen zum Maschinendateienimport: die Überschrift seiner Gruppe.</summary>
        private string MaschinendateienImportthema() => gbTecImport.Text;

        /// <summary>Die Hinweistexte der IFC-Gruppierungsverfahren, wie sie die Auswahlliste anbietet.</summary>
        private string IfcGruppierungsverfahrenHinweistext() => string.Join(String_.NewLine_x2, comboIfcLagenGrpsverfahren.Items.Cast<object>());

        /// <summary>
        /// Liest die Maschinendateien (.pxml, .tec) der vier Lagenquellordner unter MachineFileImport ("{Lagennummer}-{Basisname}") als
        /// Teppiche der jeweiligen Lage ein. Ein Erfolg gilt nur, wenn Dateien gefunden und alle eingelesen wurden.
        /// </summary>
        private void btnMaschinendateienImportieren_Click(object sender, EventArgs e) {
            var thema = MaschinendateienImportthema();
            var importordnerpfad = Path.Combine(Gl.AktuellesBauteil.Ordnerpfad(), Import.MaschinendateiOrdnername);
            var ordnernamen = MaschinendateienimportQuellordnerbasisnamen(out _, out _);
            List<float> stabdmsrn = [];
            bool vorhanden = false, gefunden = false, erfolgreich = true;
            foreach (var ordnername in ordnernamen) {
                var ordnerpfad = Path.Combine(importordnerpfad, ordnername);
                if (!Directory.Exists(ordnerpfad)) continue;
                vorhanden = true;
                List<string> dateien = BamProduktion.Maschinendateien(ordnerpfad, null, true);
                if (dateien.Count == 0) continue;
                gefunden = true;
                // The folder number is the installation order ("3-OXSI"); the layer comes from the base name, in LageDE order.
                var lage = (LageDE)(1 + Array.IndexOf(new[] { "OXSI", "OETA", "UXSI", "UETA" }, ordnername[(ordnername.IndexOf('-') + 1)..]));
                erfolgreich &= Import.TeppichAusMaschinendateien(CollectionsMarshal.AsSpan(dateien), lage, 1, Gl.AktuellesBauteil.GetBearbeiterOrPCuser(), false, ref stabdmsrn);
            }
            TecImportErfolgreich = gefunden && erfolgreich;
            if (!vorhanden)
                MsgBox.Inform(Uebersetzung(1631, "Verzeichnis (" + importordnerpfad + ") nicht gefunden.", true, new Zeichenfolge(importordnerpfad)), thema);
            else if (TecImportErfolgreich)
                MsgBox.Inform(SprachenMgr.VorgangErfolgreichAbgeschlossen, thema);
        }
    }
}
