using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Melmeren;

namespace ZalbeVel
{
    /// <summary>
    /// Dialog zum Umbenennen eines Ordners: zeigt den bisherigen Namen, nimmt den neuen an (mit dem Vorschlag vorbelegt) und fragt, ob
    /// ein Windows-Explorer-Fenster des Ordners geschlossen werden darf.
    /// </summary>
    internal sealed class RenameDlg : Form
    {
        private readonly string _bisherigerName;
        private readonly string _vorgabe;
        private readonly TextBox tbNeuerName;
        private readonly CheckBox cbExplorerSchliessen;

        /// <param name="vorgabe">Der Name, der gilt, wenn das Eingabefeld leer gelassen wird.</param>
        internal RenameDlg(string bisherigerName, string vorschlag, string vorgabe)
        {
            _bisherigerName = bisherigerName ?? "";
            _vorgabe = vorgabe ?? "";
            Text = BamSprache.Uebersetzung(1416, "Verzeichnis") + ": " + _bisherigerName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(420, 110);
            tbNeuerName = new TextBox { Location = new Point(10, 12), Width = 400, Text = vorschlag ?? "" };
            cbExplorerSchliessen = new CheckBox { Location = new Point(10, 42), Width = 400, Checked = true, Text = "Windows Explorer" };
            var btOK = new Button { Text = "OK", DialogResult = DialogResult.Yes, Location = new Point(250, 75), Width = 75 };
            var btAbbruch = new Button { Text = WinformSprachenmgr.Dialogtext(DialogResult.Cancel, PreSettings.Language).Beschreibung, DialogResult = DialogResult.Cancel, Location = new Point(335, 75), Width = 75 };
            Controls.AddRange([tbNeuerName, cbExplorerSchliessen, btOK, btAbbruch]);
            AcceptButton = btOK;
            CancelButton = btAbbruch;
        }

        /// <summary>Yes, wenn der Benutzer das Umbenennen bestätigt hat.</summary>
        internal DialogResult Umbenennungsbestaetigung => DialogResult;

        /// <summary>Ob ein Explorer-Fenster des Ordners für das Umbenennen geschlossen werden darf.</summary>
        internal bool WindowsexplorerKannGeschlossenWerden() => cbExplorerSchliessen.Checked;

        /// <summary>
        /// Der eingegebene (leer: die Vorgabe) und von ungültigen Ordnernamenzeichen befreite neue Name. Null, wenn er leer ist, dem
        /// bisherigen gleicht (<paramref name="vergleich"/>), die <paramref name="zusatzpruefung"/> nicht besteht oder neben dem
        /// <paramref name="ordnerpfad"/> schon ein Ordner dieses Namens liegt.
        /// </summary>
        internal string? BestaetigterNeuordnername(Func<string, bool>? zusatzpruefung, StringComparison vergleich, string? ordnerpfad)
        {
            var name = tbNeuerName.Text.Trim();
            if (name.Length == 0) name = _vorgabe.Trim();
            foreach (var c in Path.GetInvalidFileNameChars()) name = name.Replace(c.ToString(), "");
            if (name.Length == 0 || string.Equals(name, _bisherigerName, vergleich)) return null;
            if (zusatzpruefung != null && !zusatzpruefung(name)) return null;
            if (ordnerpfad != null && Directory.Exists(Path.Combine(Path.GetDirectoryName(Path.TrimEndingDirectorySeparator(ordnerpfad)) ?? "", name))) return null;
            return name;
        }
    }
}
