using Melmeren;

namespace ZalbeVel {
    public partial class MelmerenEinstellungEweitert {
        /// <summary>
        /// Die Steuerelemente des Designers, deren Texte, Tooltips und Kontextmenüeinträge Satznummern der
        /// Sprachdatei sind (übersetzt, bevor die Auswahllisten Zahlen erhalten), dazu die Auswahl der
        /// IFC-Gruppierungsverfahren und, wie im Voreinstellungsdialog, die zulässigen Nachkommastellen der Längenmaße.
        /// </summary>
        public MelmerenEinstellungEweitert() {
            InitializeComponent();
            this.UebersetzenPerSatzNr(toolTipEw);
            kontextmenue.Items.UebersetzeDropdownItems(WinformSprachenmgr.TextstringSelektor, t => WinformSprachenmgr.UebersetzungPerSatznr(t) ?? t, WinformSprachenmgr.TextstringSetter);
            IfcLagenGrpsverfahrenEintragen();
            Control_.FillCombo(cBoxLaengenmaszNachkommastl, BamVoreinstellungen.AnzahlNachkommastellen.Massen.EachItemToString(), PreSettings.AnzahlNachkommastellen.Item2);
        }
    }
}
