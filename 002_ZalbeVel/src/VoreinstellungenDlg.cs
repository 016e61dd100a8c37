/*
 * Edits the program's preset options in a tabbed dialog: planner contact data, colour pickers for
 * fills and for each bar diameter, machine length, dimension precision, language, project root
 * folder and file paths for the logo and the component template. On load the form is translated,
 * its combos are filled from the user's settings file, and the change and focus handlers are
 * attached; Reset refills the same controls from the factory file instead. OK keeps the dialog
 * open while any combo holds an invalid entry. Otherwise it writes changed planner data to the
 * settings file, rereads it, switches language if another one was picked, and hands the check box
 * and root folder values to the global settings. A context menu on a contact panel either saves
 * that panel's fields as a one-address .prj file or passes the panel to
 * ProjektDlg.SetzeKontaktdaten.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Melmeren;
using SuperControls;
using static Melmeren.BamFarben;
using static Melmeren.BamSprache;
using static Melmeren.CollectionExts;
using static Melmeren.ErweiterungenBCL;
using static Melmeren.Flaechenbew;
using static Melmeren.Itemsgruppen;
using static ZalbeVel.SprachenMgr;
using static SuperControls.KontaktdatenXmlAttributnamen;
namespace ZalbeVel
{
    public partial class VoreinstellungenDlg : GenericForm
    {
        /// <summary>
        /// Set while MachineIndexChanged puts the machine combo back to entry 0, so that a change
        /// event raised by that reset returns at once instead of asking again.
        /// </summary>
        private bool DisableCallBack;
        /// <summary>
        /// Designer container for the form's non-visual components; it is released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Context menu for the contact panels; its SourceControl tells the load and save handlers
        /// which panel was right-clicked.
        /// </summary>
        public System.Windows.Forms.ContextMenuStrip kontextmenue;
        private System.Windows.Forms.ToolStripMenuItem kontaktdatenLaden;
        private System.Windows.Forms.ToolStripMenuItem kontaktdatenSpeichern;
        private AbrundbareTaste OK;
        private SuperControls.SuperCombo superCombo16;
        private System.Windows.Forms.Label label51;
        private SuperControls.SuperCombo superCombo17;
        private System.Windows.Forms.Label label54;
        private SuperControls.SuperCombo superCombo18;
        private System.Windows.Forms.Label label55;
        private SuperControls.SuperCombo superCombo19;
        private System.Windows.Forms.Label label56;
        private SuperControls.SuperCombo superCombo20;
        private System.Windows.Forms.Label label57;
        private SuperControls.SuperCombo superCombo21;
        private System.Windows.Forms.Label label58;
        private SuperControls.SuperCombo superCombo22;
        private System.Windows.Forms.Label label59;
        private SuperControls.SuperCombo superCombo23;
        private System.Windows.Forms.Label label60;
        private SuperControls.SuperCombo superCombo24;
        private System.Windows.Forms.Label label61;
        private SuperControls.SuperCombo superCombo25;
        private System.Windows.Forms.Label label62;
        private SuperControls.SuperCombo superCombo26;
        private System.Windows.Forms.Label label63;
        private System.Windows.Forms.Label label77;
        private Kartenpanel groupBox11;
        private SuperControls.SuperCombo superCombo30;
        private SuperControls.SuperCombo superCombo35;
        private SuperControls.SuperCombo superCombo36;
        private SuperControls.SuperCombo superCombo37;
        private SuperControls.SuperCombo superCombo38;
        private SuperControls.SuperCombo superCombo39;
        private SuperControls.SuperCombo superCombo40;
        private SuperControls.SuperCombo superCombo41;
        private SuperControls.SuperCombo superCombo42;
        private SuperControls.SuperCombo superCombo43;
        private SuperControls.SuperCombo superCombo44;
        private Kartenpanel groupBox12;
        private System.Windows.Forms.Label label78;
        private SuperControls.SuperCombo superCombo45;
        private System.Windows.Forms.Label label79;
        private System.Windows.Forms.Label label80;
        private Kartenpanel groupBox13;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label label81;
        private SuperControls.SuperCombo superCombo46;
        private System.Windows.Forms.Label label82;
        private System.Windows.Forms.Label label83;
        private SuperControls.SuperCombo superCombo47;
        private System.Windows.Forms.Label label84;
        private SuperControls.SuperCombo superCombo48;
        private System.Windows.Forms.Label label85;
        private AbrundbareTaste reset;
        private System.Windows.Forms.Label label70;
        private System.Windows.Forms.Label label88;
        private System.Windows.Forms.Label label89;
        private SuperControls.SuperCombo superCombo50;
        private SuperControls.SuperCombo superCombo11;
        private System.Windows.Forms.TabPage r;
        private Kartenpanel groupBox6;
        /// <summary>
        /// D8 to D40 are colour pickers, one per bar diameter; VoreinstellungenDlg_Load gives each
        /// one the look of Stab(n) for the number in its name.
        /// </summary>
        private SuperControls.SuperCombo D18;
        private System.Windows.Forms.Label label50;
        private SuperControls.SuperCombo D32;
        private System.Windows.Forms.Label label39;
        private SuperControls.SuperCombo D30;
        private System.Windows.Forms.Label label40;
        private SuperControls.SuperCombo D28;
        private System.Windows.Forms.Label label41;
        private SuperControls.SuperCombo D25;
        private System.Windows.Forms.Label label42;
        private SuperControls.SuperCombo D20;
        private System.Windows.Forms.Label label43;
        private SuperControls.SuperCombo D16;
        private System.Windows.Forms.Label label38;
        private SuperControls.SuperCombo D14;
        private System.Windows.Forms.Label label37;
        private SuperControls.SuperCombo D12;
        private System.Windows.Forms.Label label35;
        private SuperControls.SuperCombo D10;
        private System.Windows.Forms.Label label34;
        private SuperControls.SuperCombo D8;
        private System.Windows.Forms.Label label36;
        private System.Windows.Forms.Label label32;
        private SuperControls.SuperCombo modellfensterfarbe;
        private System.Windows.Forms.TabPage tabPage1;
        private SuperControls.SuperCombo Projektestammordnerpfad;
        private System.Windows.Forms.Label label76;
        private SuperControls.SuperCombo lang;
        private System.Windows.Forms.Label label33;
        private Kartenpanel gbPlanner;
        private SuperControls.SuperCombo plannername2;
        private SuperControls.SuperCombo plannername1;
        private SuperControls.SuperCombo Logopath;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TabControl tabCt;
        private SuperControls.SuperCombo fadenkreuzfarbe;
        private System.Windows.Forms.Label label71;
        private SuperControls.SuperCombo D40;
        private System.Windows.Forms.Label label74;
        private SuperControls.SuperCombo D36;
        private System.Windows.Forms.Label label73;
        private SuperControls.SuperCombo D22;
        private System.Windows.Forms.Label label72;
        private Kartenpanel groupBox10;
        /// <summary>
        /// Each Ct_ picker is given the look of one BamFarben fill colour in
        /// VoreinstellungenDlg_Load.
        /// </summary>
        private SuperControls.SuperCombo Ct_Ng;
        private System.Windows.Forms.Label label93;
        private SuperControls.SuperCombo Ct_Err;
        private System.Windows.Forms.Label label98;
        private SuperControls.SuperCombo Ct_Be;
        private System.Windows.Forms.Label label99;
        private SuperControls.SuperCombo Ct_Band;
        private System.Windows.Forms.Label label100;
        private SuperControls.SuperCombo Ct_Ho;
        private System.Windows.Forms.Label label101;
        private SuperControls.SuperCombo Ct_Hr;
        private System.Windows.Forms.Label label102;
        private SuperControls.SuperCombo Ct_Gp;
        private System.Windows.Forms.Label label103;
        /// <summary>
        /// The planner fields are copied into PreSettings.Adresses.Planner in OK_Click, and
        /// kontaktdatenSpeichern_Click reads them through their XmlAdresse.
        /// </summary>
        private SuperControls.SuperCombo plannerFax;
        private SuperControls.SuperCombo plannerEmail;
        private SuperControls.SuperCombo plannerFon;
        private SuperControls.SuperCombo plannerLand;
        private System.Windows.Forms.Label label86;
        private System.Windows.Forms.Label label87;
        private System.Windows.Forms.Label label105;
        private System.Windows.Forms.Label label75;
        private SuperControls.SuperCombo plannerOrt;
        private SuperControls.SuperCombo plannerStrasse;
        private System.Windows.Forms.Label label96;
        private System.Windows.Forms.Label label95;
        private System.Windows.Forms.TabPage tabPageErweitert;
        private Kartenpanel gbMelmerenAnlage;
        /// <summary>
        /// Both check boxes start from BamGlo.Einstell in VoreinstellungenDlg_Load, and OK_Click
        /// passes their values back.
        /// </summary>
        private System.Windows.Forms.CheckBox cbManStabzuf;
        private System.Windows.Forms.CheckBox cbSchreibTEC;
        private Kartenpanel gbMachineFile;
        private Kartenpanel gbVorStyles;
        private SuperControls.SuperCombo superCombo2;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label lbSpcPrecision;
        private System.Windows.Forms.Label lbLenDimPrecision;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private SuperControls.SuperCombo cBoxStababstandVorzeichen;
        private SuperControls.SuperCombo cBoxStababstandNachkommastl;
        private SuperControls.SuperCombo cBoxLaengenmaszNachkommastl;
        private System.Windows.Forms.Label label7;
        /// <summary>
        /// Lists BamMaschinendaten.Laengen in ft and mm; entry 0 is the only choice that
        /// MachineIndexChanged accepts without asking.
        /// </summary>
        private SuperControls.SuperCombo cBoxMachine;
        private System.Windows.Forms.Label label8;
        private SuperControls.SuperCombo BauteilvorlageXML;
        private System.Windows.Forms.Label lbBauteilvorlage;
        private SuperControls.SuperCombo cbDYN;
        private SuperControls.SuperCombo auswahlgriffgroesse;
        private System.Windows.Forms.Label label21;
        private SuperControls.SuperCombo cbExtraReinfTable;
        private SuperControls.SuperCombo cboxDunkelmodusErkennen;
        private System.Windows.Forms.Label label12;
        private SuperControls.SuperCombo cboxBewBeschriftungsfarbe;
        private SuperControls.SuperCombo plannerPLZ;
        private System.Windows.Forms.Label label13;

        /// <summary>
        /// With dark mode on, a TabfarbmodusMgr is built for the tab control; otherwise the tab
        /// headers get the card header painter.
        /// </summary>
        public VoreinstellungenDlg()
        {
            InitializeComponent();
            if (PreSettings.SetzeDunkelmodus)
                new TabfarbmodusMgr(tabCt);
            else
                tabCt.KartenkopfZeichnerBereiten();
        }
        /// <summary>
        /// Fills every option control, with factorydefault choosing whether SupercombosFuellen
        /// reads the factory file or the user's settings file. The fixed lists (machine lengths,
        /// spacing sign, decimal counts) are set first. The path pickers come after
        /// SupercombosFuellen because each one wraps whatever text the file has just put into its
        /// combo.
        /// </summary>
        private void LoadXml(bool factorydefault)
        {
            cBoxMachine.ComboBoxElementenErneutSetzen(Melmeren.BamMaschinendaten.Laengen.SelectToArray(e => e.ToString("ft", "mm")));
            cBoxStababstandVorzeichen.ComboBoxErneutSetzen(PreSettings.StababstandVorsilbe, StababstandVorzeichen.AsSpan());
            var (Stababstand, Laenge) = Melmeren.BamVoreinstellungen.AnzahlNachkommastellen;
            // The decimal-count combos list the counts allowed by BamVoreinstellungen and
            // preselect the stored pair: Item1 sets the bar spacing and Item2 the length
            // dimensions.
            Control_.FillCombo(cBoxStababstandNachkommastl, Stababstand.EachItemToString(),
                               PreSettings.AnzahlNachkommastellen.Item1);
            Control_.FillCombo(cBoxLaengenmaszNachkommastl, Laenge.EachItemToString(),
                               PreSettings.AnzahlNachkommastellen.Item2);
            SupercombosFuellen(factorydefault ? PreSettings.DateipfadWerkseinstellung() : PreSettings.Dateipfad);
            // The logo picker offers BMP, PNG, JPG and JPEG filters.
            Logopath.SetFilePath(Logopath.StringBzwComboboxText(),
                                 Melmeren.BamSprache.Uebersetzung(321, "Firmenlogo"),
                                 "BMP (*.bmp)|*.bmp|PNG (*.png)|*.png|JPG (*.jpg)|*.jpg|JPEG (*.jpeg)|*.jpeg");
            // The root folder is the user's own: the factory file leaves it out (which would empty the field), so a
            // reset keeps the current one.
            Projektestammordnerpfad.SetFolder(factorydefault ? PreSettings.Stammordnerpfad : Projektestammordnerpfad.StringBzwComboboxText(),
                                              Melmeren.BamSprache.Uebersetzung(1219, "Wählen Sie das Root-Verzeichnis für die Projekte"));
            // The component template picker is limited to .xbt files; its dialog title joins two
            // translated strings with a comma.
            BauteilvorlageXML.SetFilePath(BauteilvorlageXML.StringBzwComboboxText(),
                                          Melmeren.BamSprache.Uebersetzung(1356, "Bauteildatei") + ", " +
                                          Melmeren.BamSprache.Uebersetzung(1089, "Wählen Sie die Vorlage"), "XBT (*.xbt)|*.xbt");
        }
        /// <summary>
        /// Order: the language list and form translation come first, then LoadXml(false), then the
        /// handlers, the saved window layout and the button looks.
        /// </summary>
        private void VoreinstellungenDlg_Load(object sender, EventArgs e)
        {
            lang.ComboBoxElementenErneutSetzen(BamSprache.SprachenStr());
            TranslateForm(this, false);
            TranslateToolStrip(kontextmenue, false);
            tabPageErweitert.UebersetzenPerSatzNr();
            LoadXml(false);
            // Attached only after LoadXml(false), so the first fill of the machine combo runs
            // before this handler exists.
            cBoxMachine.ComboBoxxSelectedIndexChanged(MachineIndexChanged);
            // The postal code is checked when focus leaves the field, and an invalid one is
            // reported then rather than at OK.
            plannerPLZ.ComboBoxxFocusLeave(SuperCombo.UngueltigePostleitnummerMelden);
            // Restores the saved layout; FormClosed saves it again only when the dialog ends with
            // OK.
            FensterlayoutWiederherstellen();
            Ct_Gp.SetzeTastenaussehen(Betonumrissfuellung);
            Ct_Hr.SetzeTastenaussehen(Ueberrolllochfuellung);
            Ct_Ho.SetzeTastenaussehen(Lochfuellung);
            Ct_Be.SetzeTastenaussehen(BewFUmrissfuellung);
            Ct_Ng.SetzeTastenaussehen(NGB);
            Ct_Band.SetzeTastenaussehen(BamFarben.Band);
            Ct_Err.SetzeTastenaussehen(BamFarben.Fehler);
            // Each diameter picker shows its bar colour; for example, D25 gets Stab(25).
            D8.SetzeTastenaussehen(Stab(8));
            D10.SetzeTastenaussehen(Stab(10));
            D12.SetzeTastenaussehen(Stab(12));
            D14.SetzeTastenaussehen(Stab(14));
            D16.SetzeTastenaussehen(Stab(16));
            D18.SetzeTastenaussehen(Stab(18));
            D20.SetzeTastenaussehen(Stab(20));
            D22.SetzeTastenaussehen(Stab(22));
            D25.SetzeTastenaussehen(Stab(25));
            D28.SetzeTastenaussehen(Stab(28));
            D30.SetzeTastenaussehen(Stab(30));
            D32.SetzeTastenaussehen(Stab(32));
            D36.SetzeTastenaussehen(Stab(36));
            D40.SetzeTastenaussehen(Stab(40));
            cbManStabzuf.Checked = BamGlo.Einstell.ManuelleStabzuf;
            cbSchreibTEC.Checked = BamGlo.Einstell.SchreibTEC;
            // In dark mode, the three path pickers also get the dark button background so that
            // their browse buttons match.
            if (PreSettings.SetzeDunkelmodus) {
                var tstfcolo = DunkelmodusTastenhintergrund;
                Projektestammordnerpfad.SetzeTastenaussehen(tstfcolo);
                BauteilvorlageXML.SetzeTastenaussehen(tstfcolo);
                Logopath.SetzeTastenaussehen(tstfcolo);
            }
        }
        /// <summary>
        /// Returns quietly when the guard is set or the new index is 0 or less, so the question is
        /// asked only for a real machine entry. On Yes the choice stands. On No, which is the
        /// default button, the combo goes back to entry 0 with DisableCallBack set around the
        /// change. For example, picking entry 2 and answering No leaves entry 0 selected after a
        /// single question.
        /// </summary>
        public void MachineIndexChanged(object o, EventArgs e)
        {
            if (DisableCallBack ||
                cBoxMachine.ComboBoxSelectedIndex() <=
                0 || MsgBox.Ask(SprachenMgr.Uebersetzung(1801)
                                     + Environment.NewLine
                                     + Environment.NewLine +
                                     SprachenMgr.Weiter("?"),
                                "MELMEREN " + Melmeren.BamSprache.Uebersetzung(1800, "Maschine"),
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                                MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                return;
            DisableCallBack = true;
            cBoxMachine.SetzeComboboxIndex(0);
            DisableCallBack = false;
        }
        /// <summary>
        /// Validation comes first: the first combo that AnyErrorCombo finds is reported through
        /// ParentMDI with its allowed min and max, and the method returns with the dialog still
        /// open. The settings file is written only when HasDlgChanged reports a change. The planner
        /// address goes with the save call under the addr/engineer attribute path, and
        /// PreSettings.ReadFile(true) then rereads the file.
        /// </summary>
        private void OK_Click(object sender, EventArgs e)
        {
            if (SuperCombos is not null &&
                AnyErrorCombo() is { } combo) {
                combo.EingabeIsFehlerhaft(out var min, out var max);
                ParentMDI.SteuerelementenangelegenheitHinweisen(combo, min, max, true);
                return;
            }
            if (HasDlgChanged()) {
                PreSettings.Adresses.Planner.Name1 = plannername1.StringBzwComboboxText();
                PreSettings.Adresses.Planner.Name2 = plannername2.StringBzwComboboxText();
                PreSettings.Adresses.Planner.Strasse = plannerStrasse.StringBzwComboboxText();
                PreSettings.Adresses.Planner.PLZ = plannerPLZ.StringBzwComboboxText();
                PreSettings.Adresses.Planner.Ort = plannerOrt.StringBzwComboboxText();
                PreSettings.Adresses.Planner.Land = plannerLand.StringBzwComboboxText();
                PreSettings.Adresses.Planner.Telefon = plannerFon.StringBzwComboboxText();
                PreSettings.Adresses.Planner.Fax = plannerFax.StringBzwComboboxText();
                PreSettings.Adresses.Planner.Email = plannerEmail.StringBzwComboboxText();
                Datenspeichern((PreSettings.Dateipfad, "Program_defaults"), null,
                               (XmlFormGeneric.XmlElementnamesvetterAttributpfad("addr", "engineer"),
                                PreSettings.Adresses.Planner));
                PreSettings.ReadFile(true);
            }
            // The new language is read from the combo before Close. After Close, the index is
            // compared with the current SprachNr, and the language is stored and reloaded only if
            // the two differ.
            var nl = (Melmeren.Sprache)lang.ComboBoxSelectedIndex().Wert;
            Close();
            if (lang.ComboBoxSelectedIndex() != SprachNr) {
                PreSettings.Language = nl;
                BamSprache.NeuLaden(nl);
            }
            // These run after Close regardless of HasDlgChanged: ManuelleStabzuf is set directly,
            // both check box values go to ObnoRio_.Sync together with the settings, and the root
            // folder is updated last.
            BamGlo.Einstell.ManuelleStabzuf = cbManStabzuf.Checked;
            ObnoRio_.Sync(BamGlo.Einstell, cbManStabzuf.Checked, cbSchreibTEC.Checked);
            PreSettings.StammordnerpfadUpdaten(Projektestammordnerpfad.StringBzwComboboxText());
        }
        /// <summary>
        /// Re-enables the MDI parent's buttons on every close; the window layout is saved only when
        /// DialogResult is OK.
        /// </summary>
        private void VoreinstellungenDlg_FormClosed(object sender, FormClosedEventArgs e)
        {
            Gl.MdiParent.TastenberuehrbarkeitUmschalten();
            if (DialogResult == DialogResult.OK)
                FensterlayoutSpeichern();
        }
        /// <summary>
        /// After a Yes, this only refills the controls from the factory file; nothing is written
        /// until OK, and a Cancel afterwards leaves the stored settings as they were.
        /// </summary>
        private void reset_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(Uebersetze("Sollen die Werte auf die Werkseinstellungen zurückgesetzt werden?"),
                                Uebersetze("Frage"),
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                LoadXml(true);
        }
        /// <summary>
        /// After the root folder entry passes validation, the user is warned if the folder lies in
        /// a OneDrive location.
        /// </summary>
        private void Projektestammordnerpfad_Validated(object sender, EventArgs e)
        {
            Melmeren.WinExplorer.OneDriveSpeicherortAbraten(Projektestammordnerpfad.StringBzwComboboxText(),
                                                          Melmeren.BamSprache.Uebersetzung(1276, "Projekte Root-Verzeichnis"));
        }
        /// <summary>
        /// Lets callers open the dialog on the extended settings tab.
        /// </summary>
        internal void ErweitertRegisterkarteAuswaehlen() { tabCt.SelectedTab = tabPageErweitert; }
        /// <summary>
        /// Works only when the menu was opened on a Kartenpanel. The panel's position in the slot
        /// array becomes the address index passed to ProjektDlg.SetzeKontaktdaten, and no validity
        /// check is made here.
        /// </summary>
        private void kontaktdatenLaden_Click(object sender, EventArgs e)
        {
            if (kontextmenue.SourceControl is not Kartenpanel panel)
                return;
            // The slot position is the address index: gbPlanner is the only panel listed and sits
            // at position 3, while the first three slots are empty.
            Kartenpanel?[] kartenpanelArr = [null, null, null, gbPlanner];
            ProjektDlg.SetzeKontaktdaten(panel, (Melmeren.Index)kartenpanelArr.IndexOf(panel));
        }
        /// <summary>
        /// Builds a Kontaktdaten from the right-clicked panel's combos, checks its minimum fields
        /// and writes it as the only address of a new Project to a .prj file chosen by the user.
        /// </summary>
        private void kontaktdatenSpeichern_Click(object sender, EventArgs e)
        {
            if (kontextmenue.SourceControl is not Kartenpanel panel)
                return;
            var adrstr = Melmeren.BamSprache.Uebersetzung(1120, "Adresse");
            var dlgcaption = adrstr + ": " + Melmeren.BamSprache.Uebersetzung(1595, "Daten als Vorlage speichern");
            Kartenpanel?[] kartenpanelArr = [null, null, null, gbPlanner];
            var index = (Melmeren.Index)kartenpanelArr.IndexOf(panel);
            // A panel that is not in the array gives an index outside the 4 slots, and the user
            // gets a source-does-not-match-target stop message.
            if (index.Ungueltig(4)) {
                MsgBox.Stop(Melmeren.BamSprache.Uebersetzung(1816, "Die Quelle stimmt nicht mit dem Ziel überein.") ?? "", dlgcaption);
                return;
            }
            var newAdresse = new Kontaktdaten("");
            var enr = (QuaternaryNumSys)index.Wert;
            // The address kind maps to nine XML attribute names, and a combo's position among them
            // is the field it fills in the new Kontaktdaten.
            var enrs = KontaktdatenXmlAttributnamen.XmlAdressen(enr).ToArray9();
            var span = enrs.AsSpan();
            var zaehl = 0;
            // Only the panel's direct SuperCombo children are read. Combos with a blank
            // XmlAdresse, or one not among the nine names, are skipped, and zaehl counts the
            // fields that were filled.
            foreach (var supercombo in panel.Controls.OfType<SuperCombo>()) {
                var xmladresse = supercombo.XmlAdresse;
                if (string.IsNullOrWhiteSpace(xmladresse)) continue;
                var iofadrs = (Melmeren.Index)span.IndexOf(xmladresse);
                if (iofadrs.Ungueltig(9)) continue;
                newAdresse[iofadrs] = supercombo.StringBzwComboboxText();
                zaehl++;
            }
            // fehler starts invalid. When no field was filled, the check short-circuits before
            // MindestAnforderungenOK, and the message names the address as a whole rather than one
            // field.
            Melmeren.Index fehler = Melmeren.Index.DefaultUngueltig();
            if (zaehl == 0 || !newAdresse.MindestAnforderungenOK(out fehler)) {
                MsgBox.InformError((fehler.IsValid() ? ObnoRio_.UebersetzerName(fehler) : adrstr) + ": " + SprachenMgr.UngueltigerWertAusrufzeichen, dlgcaption);
                return;
            }
            // The proposed file name is the translated name of the address kind plus .prj.
            var filepath = WinExplorer.BenutzerDateispeicherpfadauswahl("PRJ (*.prj)|*.prj",
                                                                        dlgcaption,
                                                                        ObnoRio_.UebersetzerName(enr)
                                                                        + ".prj");
            // A cancelled file dialog gives null. A file named Project.prj, compared through
            // NamenEqual, is refused as well.
            if (filepath is null ||
                Melmeren.SystempfadMgr.NamenEqual(System.IO.Path.GetFileName(filepath).AsSpan(), "Project.prj".AsSpan())) {
                MsgBox.InformError(Melmeren.BamSprache.Uebersetzung(741, "Dateiname mit Pfad") + ": " + SprachenMgr.UngueltigerWertAusrufzeichen, dlgcaption);
                return;
            }
            // The project holds only this one address at the panel's slot; for gbPlanner that is
            // Addresses[3].
            var project = new Project { Addresses = { [(int)index] = newAdresse } };
            project.WriteFile(null, filepath);
            // Shows success, or the returned error code together with the path, based on this
            // write's result.
            var res = project.WriteFile(null, filepath);
            if (res == FileMgmtErrorCode.None)
                MsgBox.Inform(SprachenMgr.VorgangErfolgreichAbgeschlossen, dlgcaption);
            else
                MsgBox.InformError($"{res}: " + Melmeren.BamSprache.Uebersetzung(785, filepath.ToZeichenfolge()),
                                   dlgcaption);
        }

        /// <summary>
        /// Designer dispose pattern: the component container is released only on an explicit
        /// dispose, and the base class then releases the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
