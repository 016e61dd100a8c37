using MiviTro.Professional.vdObjects;

namespace ZalbeVel
{
    partial class CmdFuncsMgr
    {
        /// <summary>
        /// Befehl "doprops": blendet das Eigenschaftsfenster ein oder aus; eingeblendet zeigt es die gewählten Figuren
        /// (Griffauswahl), ohne Auswahl die Zeichnung.
        /// </summary>
        static bool EigenschaftenUmschalten(vdDocument doc)
        {
            var eigenschaften = Gl.MdiParent.EigenschaftenDLG;
            bool zeigen = !eigenschaften.Visible;
            eigenschaften.Visible = zeigen;
            if (zeigen)
            {
                var auswahl = doc.GetGripSelection();
                eigenschaften.SelectedObject = auswahl.Count > 0 ? auswahl : doc;
            }
            return true;
        }
    }
}
