using Melmeren;

namespace ZalbeVel {
    public partial class MelmerenEinstellungEweitert {
        /// <summary>
        /// Die Steuerelemente des Designers, dazu die Auswahl der IFC-Gruppierungsverfahren und, wie im
        /// Voreinstellungsdialog, die zulässigen Nachkommastellen der Längenmaße.
        /// </summary>
        public MelmerenEinstellungEweitert() {
            InitializeComponent();
            IfcLagenGrpsverfahrenEintragen();
            Control_.FillCombo(cBoxLaengenmaszNachkommastl, BamVoreinstellungen.AnzahlNachkommastellen.Massen.EachItemToString(), PreSettings.AnzahlNachkommastellen.Item2);
        }
    }
}
