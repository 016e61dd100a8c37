/*
 * Restores the window position saved at the previous close and runs SubLoad. Only when Figure is a
 * Stabgruppe does it then fill the controls from that group and record the starting element
 * selection.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Melmeren;
using RebarGroup;

namespace ZalbeVel
{
    public partial class StabgruppeDlg
    {
        /// <summary>
        /// Fills the dialog from the bar group: bar size list of the project, manual feeding, count, bar coordinates,
        /// spacing, rotation, extra label, laying category, and the elements of its layer with the next free number.
        /// </summary>
        private void GruppeDlg_Load(object sender, EventArgs e)
        {
            // The saved location is used only when its X differs from this sentinel. StartPosition
            // must be Manual, or WinForms would ignore the Location set here.
            if (LetzteSessionslocation.X != -1234567890)
            {
                StartPosition = FormStartPosition.Manual;
                Location = LetzteSessionslocation;
            }
            // The position at close is stored for the next load; a new handler is subscribed on
            // every load.
            FormClosed += (_, _) => LetzteSessionslocation = Location;
            SubLoad();
            // For any other figure the controls keep what SubLoad set.
            if (Figure is not Stabgruppe sg) return;

            Lage = LagenMgr.Lage(sg);
            var stabgroessen = Gl.AktuellesProjekt.Stabdmsrn.Select(d => new Rundstahlmasz(d)).ToArray();
            stabdmsr.ComboBoxErneutSetzen(new Rundstahlmasz(sg.Dmsr()), stabgroessen);
            cbManZuf.SetCheckState(sg.Manzuf());
            stabanzahl.SetzeGanzzahl(sg.Stabanzahl);
            zusatztext.ComboBoxErneutSetzen(sg.Zusatzbeschriftung() ?? "");
            BewehrungsverlegungkategorienBeschreibungenFuellen(comboVerlegungskat, sg.Verlegungskategorie());

            var daten = new Stabgruppendaten { sg = sg, oo = this, nzNkommast = Stabgruppe.LaengenNkommastellen };
            SupercombosAusStabgruppeFuellen(ref daten);
            double drehung = sg.OrientierungRefBaselineECS();
            tbGrad.Text = Zahlen_.ToStringEN(Math.Round(drehung.RadInGrad(), 2));
            tbRad.Text = Zahlen_.ToStringEN(Math.Round(drehung, 4));
            // These fields are disabled only when the count is exactly 1; a count of zero leaves
            // them enabled.
            stababstand.Enabled = laengsmaxQmax.Enabled = laengsminQmax.Enabled = quermax.Enabled = sg.Stabanzahl != 1;

            byte einbauLageIndex = Gl.AktuellesBauteil.EinbauLageIndex(Lage, out _);
            // The search starts one past the component's offset for this installation layer: an
            // offset of 100 gives 101 as the first candidate.
            NxtFreieLfdNr = TeppichMgr.LfdNrn.NaechsteFreieNrBzglStabgruppenXProps(
                Lage, new LaufendeNr<int>(1 + Gl.AktuellesBauteil.OffsetAufTeppichnummer[einbauLageIndex]), out var lfdNrn);
            ZugehoerigkeitsDlg.TeppichkennercomboFuellen(Teppichkennerliste, sg, lfdNrn, Lage);
            // This is read only after TeppichkennercomboFuellen has filled the combo, so it holds
            // the initial selection.
            EingangsTeppichkennerstelle = (Melmeren.Index)Teppichkennerliste.SelectedIndex;
            lbNxtFreierTeppichkenner.Visible = false;
        }
    }
}
