/*
 * Builds a fixed-size, auto-sizing dialog on a three-column grid. It shows either a root-folder
 * field with a browse button, or two fields for the number and name of a copy. Ok_Click acts only
 * in copy mode: it cleans the number, refuses an empty one and calls the project or component copy
 * chosen by Ebene. Setting DialogResult to None keeps the dialog open after a refusal or failure.
 * In root-folder mode OK simply closes, and the path stays in the public tbRootDir.
 */
using System;
using System.Windows.Forms;
using Melmeren;

namespace ZalbeVel.Dialogs
{
    /// <summary>
    /// Asks for a place in the file system for one building level: for <see cref="Bauaufsichtsebene.Stammordner"/>
    /// the root folder of new projects (<see cref="tbRootDir"/>); with <c>kopieren</c> the number and
    /// name of a copy of a project or component folder, which OK then makes
    /// (<see cref="Project.ProjektordnerKopieren"/>, <see cref="Bauteil.BauteilordnerKopieren"/>).
    /// </summary>
    public sealed class SystempfadDlg : Form
    {
        /// <summary>
        /// Prefilled from PreSettings.Stammordnerpfad only in root-folder mode; in copy mode it is
        /// never added to the form.
        /// </summary>
        public readonly TextBox tbRootDir = new() { Width = 360 };
        /// <summary>
        /// The copy's number; it is trimmed and cleaned of invalid folder-name characters on OK
        /// before use.
        /// </summary>
        private readonly TextBox tbBez = new() { Width = 120 };
        private readonly TextBox tbVollname = new() { Width = 360 };
        /// <summary>
        /// On OK, Projekt selects the project copy; every other level is copied as a component.
        /// </summary>
        private readonly Bauaufsichtsebene Ebene;
        private readonly bool Kopieren;

        public SystempfadDlg(Bauaufsichtsebene ebene, bool kopieren = false)
        {
            Ebene = ebene;
            Kopieren = kopieren;
            Text = kopieren
                ? (ebene == Bauaufsichtsebene.Projekt ? BamSprache.Uebersetzung(1509, "Projekt kopieren") : BamSprache.Uebersetzung(264, "Bauteil kopieren"))
                : BamSprache.Uebersetzung(1458, "Projektordner");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            // Column 2 holds only the browse button; the button panel sits in row 2, column 1 in
            // both modes.
            var raster = new TableLayoutPanel { ColumnCount = 3, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(10) };
            if (kopieren)
            {
                raster.Controls.Add(new Label { Text = "Nr", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
                raster.Controls.Add(tbBez, 1, 0);
                raster.Controls.Add(new Label { Text = BamSprache.Uebersetzung(28, "Bauteil"), AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
                raster.Controls.Add(tbVollname, 1, 1);
            }
            else
            {
                tbRootDir.Text = PreSettings.Stammordnerpfad;
                var suchen = new Button { Text = "…", Width = 30 };
                suchen.Click += (_, _) =>
                {
                    // A null or empty selection leaves the current path unchanged.
                    if (WinExplorer.BenutzerOrdnerpfadauswahl(Text, tbRootDir.Text) is { Length: > 0 } pfad)
                        tbRootDir.Text = pfad;
                };
                // The label reuses the form title as its text.
                raster.Controls.Add(new Label { Text = Text, AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
                raster.Controls.Add(tbRootDir, 1, 0);
                raster.Controls.Add(suchen, 2, 0);
            }
            // WinForms sets the form's DialogResult from this button before Click runs, so the
            // form closes unless Ok_Click resets it to None.
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var abbrechen = new Button { Text = WinformSprachenmgr.Dialogtext(DialogResult.Cancel, PreSettings.Language).Beschreibung, DialogResult = DialogResult.Cancel };
            ok.Click += Ok_Click;
            var tasten = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
            // With RightToLeft flow, Cancel sits at the right edge and OK to its left.
            tasten.Controls.AddRange([abbrechen, ok]);
            raster.Controls.Add(tasten, 1, 2);
            Controls.Add(raster);
            AcceptButton = ok;
            CancelButton = abbrechen;
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            // No check is made in root-folder mode, and the click closes the dialog with OK.
            if (!Kopieren)
                return;
            var bez = XmlFormGeneric.RemoveInvalidFoldername(tbBez.Text.Trim());
            var vollname = tbVollname.Text.Trim();
            if (bez.Length == 0)
            {
                MsgBox.InformError(SprachenMgr.UngueltigerWertAusrufzeichen, Text);
                // None cancels the close that the OK button started, so the input can be
                // corrected.
                DialogResult = DialogResult.None;
                return;
            }
            // The name is not checked and may be empty; a component copy receives the number and
            // name together as one Beschreibungssatz.
            bool kopiert = Ebene == Bauaufsichtsebene.Projekt
                ? Project.ProjektordnerKopieren(bez, vollname)
                : Bauteil.BauteilordnerKopieren(new Beschreibungssatz<string>(bez, vollname));
            // A failed copy also keeps the dialog open.
            if (!kopiert)
                DialogResult = DialogResult.None;
        }
    }
}
