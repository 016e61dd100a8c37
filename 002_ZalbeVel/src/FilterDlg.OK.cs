using System;
using System.Windows.Forms;
using Melmeren;
using MiviTro.Professional.vdCollections;
using RebarGroup;

namespace ZalbeVel {
    public partial class FilterDlg {
        /// <summary>
        /// Wählt im Benutzerfenster die Stabgruppen mit der Teppich-LfdNr aus <c>tbLfdNr</c> (leer oder 0: jede) und der gewählten
        /// Verlegungskategorie (keine Auswahl: jede) und beginnt mit ihnen ein Verschieben. Jeder Weg schließt den Dialog.
        /// </summary>
        private void btOK_Click(object sender, EventArgs e) {
            var doc = Gl.Doc();
            _ = int.TryParse(tbLfdNr.Text, out var lfdNr);
            var kategorie = comboVerlegungskat.SelectedIndex;
            var sel = doc.CommandAction.CmdSelect("USER")
                ? doc.Selections.FindName("VDRAW_PREVIOUS_SELSET")
                : new vdSelection();
            try {
                if (sel.IsNullOrEmpty()) {
                    MessageBox.Show(Melmeren.BamSprache.Uebersetzung(1521, "Kein Objekt ausgewählt"));
                    this.Close();
                    return;
                }
                using var treffer = new vdSelection();
                foreach (var fig in sel)
                    if (fig is Stabgruppe sg && (lfdNr <= 0 || sg.ElemLfdNr() == lfdNr) && (kategorie < 0 || (int)sg.Verlegungskategorie() == kategorie))
                        treffer.Add(sg);
                if (treffer.Count > 0)
                    doc.CommandAction.CmdMove(treffer, doc.LastPoint, "USER");
                this.Close();
            } finally {
                sel?.Dispose();
            }
        }
    }
}
