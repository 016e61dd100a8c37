using System;
using MiviTro.Professional.vdObjects;

namespace ZalbeVel {
    public partial class MelmerenEinstellungEweitert {
        /// <summary>
        /// Befehl "imptec" (Knopf Maschinendateien importieren): liest die Maschinendateien der Lagenquellordner unter
        /// MachineFileImport wie der Knopf des erweiterten Einstellungsdialogs.
        /// </summary>
        internal static bool MaschinendateienImportieren(vdDocument doc) {
            using var dlg = new MelmerenEinstellungEweitert();
            dlg.btnMaschinendateienImportieren_Click(dlg, EventArgs.Empty);
            return true;
        }
    }
}
