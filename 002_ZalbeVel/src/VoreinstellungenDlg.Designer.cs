namespace ZalbeVel {
    partial class VoreinstellungenDlg {
        #region Windows Form Designer generated code

        /// <summary>
        /// Creates only the controls VoreinstellungenDlg.cs uses. Each SuperCombo's XmlAdresse is
        /// the node.attribute PreSettings reads from Settings.xml; the colour buttons that only
        /// show the fixed BamFarben are tagged SKIP so they are neither loaded nor saved.
        /// </summary>
        private new void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.tabCt = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.r = new System.Windows.Forms.TabPage();
            this.tabPageErweitert = new System.Windows.Forms.TabPage();
            this.gbPlanner = new ZalbeVel.Kartenpanel();
            this.groupBox6 = new ZalbeVel.Kartenpanel();
            this.groupBox10 = new ZalbeVel.Kartenpanel();
            this.gbMachineFile = new ZalbeVel.Kartenpanel();
            this.gbVorStyles = new ZalbeVel.Kartenpanel();
            this.gbMelmerenAnlage = new ZalbeVel.Kartenpanel();
            this.cbManStabzuf = new System.Windows.Forms.CheckBox();
            this.cbSchreibTEC = new System.Windows.Forms.CheckBox();
            this.OK = new ZalbeVel.AbrundbareTaste();
            this.reset = new ZalbeVel.AbrundbareTaste();
            this.kontextmenue = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.kontaktdatenLaden = new System.Windows.Forms.ToolStripMenuItem();
            this.kontaktdatenSpeichern = new System.Windows.Forms.ToolStripMenuItem();
            this.lang = new SuperControls.SuperCombo();
            this.label33 = new System.Windows.Forms.Label();
            this.Projektestammordnerpfad = new SuperControls.SuperCombo();
            this.label76 = new System.Windows.Forms.Label();
            this.BauteilvorlageXML = new SuperControls.SuperCombo();
            this.lbBauteilvorlage = new System.Windows.Forms.Label();
            this.Logopath = new SuperControls.SuperCombo();
            this.label1 = new System.Windows.Forms.Label();
            this.plannername1 = new SuperControls.SuperCombo();
            this.label2 = new System.Windows.Forms.Label();
            this.plannername2 = new SuperControls.SuperCombo();
            this.label3 = new System.Windows.Forms.Label();
            this.plannerStrasse = new SuperControls.SuperCombo();
            this.label95 = new System.Windows.Forms.Label();
            this.plannerPLZ = new SuperControls.SuperCombo();
            this.label13 = new System.Windows.Forms.Label();
            this.plannerOrt = new SuperControls.SuperCombo();
            this.label96 = new System.Windows.Forms.Label();
            this.plannerLand = new SuperControls.SuperCombo();
            this.label75 = new System.Windows.Forms.Label();
            this.plannerFon = new SuperControls.SuperCombo();
            this.label105 = new System.Windows.Forms.Label();
            this.plannerFax = new SuperControls.SuperCombo();
            this.label86 = new System.Windows.Forms.Label();
            this.plannerEmail = new SuperControls.SuperCombo();
            this.label87 = new System.Windows.Forms.Label();
            this.D8 = new SuperControls.SuperCombo();
            this.label36 = new System.Windows.Forms.Label();
            this.D10 = new SuperControls.SuperCombo();
            this.label34 = new System.Windows.Forms.Label();
            this.D12 = new SuperControls.SuperCombo();
            this.label35 = new System.Windows.Forms.Label();
            this.D14 = new SuperControls.SuperCombo();
            this.label37 = new System.Windows.Forms.Label();
            this.D16 = new SuperControls.SuperCombo();
            this.label38 = new System.Windows.Forms.Label();
            this.D18 = new SuperControls.SuperCombo();
            this.label50 = new System.Windows.Forms.Label();
            this.D20 = new SuperControls.SuperCombo();
            this.label43 = new System.Windows.Forms.Label();
            this.D22 = new SuperControls.SuperCombo();
            this.label72 = new System.Windows.Forms.Label();
            this.D25 = new SuperControls.SuperCombo();
            this.label42 = new System.Windows.Forms.Label();
            this.D28 = new SuperControls.SuperCombo();
            this.label41 = new System.Windows.Forms.Label();
            this.D30 = new SuperControls.SuperCombo();
            this.label40 = new System.Windows.Forms.Label();
            this.D32 = new SuperControls.SuperCombo();
            this.label39 = new System.Windows.Forms.Label();
            this.D36 = new SuperControls.SuperCombo();
            this.label73 = new System.Windows.Forms.Label();
            this.D40 = new SuperControls.SuperCombo();
            this.label74 = new System.Windows.Forms.Label();
            this.Ct_Gp = new SuperControls.SuperCombo();
            this.label103 = new System.Windows.Forms.Label();
            this.Ct_Hr = new SuperControls.SuperCombo();
            this.label102 = new System.Windows.Forms.Label();
            this.Ct_Ho = new SuperControls.SuperCombo();
            this.label101 = new System.Windows.Forms.Label();
            this.Ct_Be = new SuperControls.SuperCombo();
            this.label99 = new System.Windows.Forms.Label();
            this.Ct_Ng = new SuperControls.SuperCombo();
            this.label93 = new System.Windows.Forms.Label();
            this.Ct_Band = new SuperControls.SuperCombo();
            this.label100 = new System.Windows.Forms.Label();
            this.Ct_Err = new SuperControls.SuperCombo();
            this.label98 = new System.Windows.Forms.Label();
            this.modellfensterfarbe = new SuperControls.SuperCombo();
            this.label32 = new System.Windows.Forms.Label();
            this.fadenkreuzfarbe = new SuperControls.SuperCombo();
            this.label71 = new System.Windows.Forms.Label();
            this.auswahlgriffgroesse = new SuperControls.SuperCombo();
            this.label21 = new System.Windows.Forms.Label();
            this.cboxDunkelmodusErkennen = new SuperControls.SuperCombo();
            this.cboxBewBeschriftungsfarbe = new SuperControls.SuperCombo();
            this.cBoxMachine = new SuperControls.SuperCombo();
            this.label7 = new System.Windows.Forms.Label();
            this.cbDYN = new SuperControls.SuperCombo();
            this.cBoxStababstandVorzeichen = new SuperControls.SuperCombo();
            this.label11 = new System.Windows.Forms.Label();
            this.cBoxStababstandNachkommastl = new SuperControls.SuperCombo();
            this.lbSpcPrecision = new System.Windows.Forms.Label();
            this.cBoxLaengenmaszNachkommastl = new SuperControls.SuperCombo();
            this.lbLenDimPrecision = new System.Windows.Forms.Label();
            this.cbExtraReinfTable = new SuperControls.SuperCombo();
            this.tabCt.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.r.SuspendLayout();
            this.tabPageErweitert.SuspendLayout();
            this.gbPlanner.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBox10.SuspendLayout();
            this.gbMachineFile.SuspendLayout();
            this.gbVorStyles.SuspendLayout();
            this.gbMelmerenAnlage.SuspendLayout();
            this.kontextmenue.SuspendLayout();
            this.SuspendLayout();
            // cbManStabzuf
            this.cbManStabzuf.AutoSize = true;
            this.cbManStabzuf.Location = new System.Drawing.Point(8, 8);
            this.cbManStabzuf.Name = "cbManStabzuf";
            this.cbManStabzuf.Text = "Manuelle Stabzuführung";
            this.cbManStabzuf.UseVisualStyleBackColor = true;
            // cbSchreibTEC
            this.cbSchreibTEC.AutoSize = true;
            this.cbSchreibTEC.Location = new System.Drawing.Point(8, 36);
            this.cbSchreibTEC.Name = "cbSchreibTEC";
            this.cbSchreibTEC.Text = "TEC schreiben";
            this.cbSchreibTEC.UseVisualStyleBackColor = true;
            // lang
            this.lang.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lang.HatSuchtaste = false;
            this.lang.Input = SuperControls.InputTyp.EditcomboStringlist;
            this.lang.Location = new System.Drawing.Point(200, 12);
            this.lang.Name = "lang";
            this.lang.Size = new System.Drawing.Size(200, 24);
            this.lang.XmlAdresse = "globs.lang";
            // label33
            this.label33.AutoSize = true;
            this.label33.Location = new System.Drawing.Point(12, 16);
            this.label33.Name = "label33";
            this.label33.Text = "Sprache";
            // Projektestammordnerpfad
            this.Projektestammordnerpfad.Input = SuperControls.InputTyp.EditcomboRootFolderpath;
            this.Projektestammordnerpfad.Location = new System.Drawing.Point(200, 42);
            this.Projektestammordnerpfad.Name = "Projektestammordnerpfad";
            this.Projektestammordnerpfad.Size = new System.Drawing.Size(360, 24);
            this.Projektestammordnerpfad.XmlAdresse = "globs.root";
            // label76
            this.label76.AutoSize = true;
            this.label76.Location = new System.Drawing.Point(12, 46);
            this.label76.Name = "label76";
            this.label76.Text = "Projekte Root-Verzeichnis";
            // BauteilvorlageXML
            this.BauteilvorlageXML.HatSuchtaste = true;
            this.BauteilvorlageXML.Input = SuperControls.InputTyp.EditcomboRootFilepath;
            this.BauteilvorlageXML.Location = new System.Drawing.Point(200, 72);
            this.BauteilvorlageXML.Name = "BauteilvorlageXML";
            this.BauteilvorlageXML.Size = new System.Drawing.Size(360, 24);
            this.BauteilvorlageXML.XmlAdresse = "globs.bauteilvorlage";
            // lbBauteilvorlage
            this.lbBauteilvorlage.AutoSize = true;
            this.lbBauteilvorlage.Location = new System.Drawing.Point(12, 76);
            this.lbBauteilvorlage.Name = "lbBauteilvorlage";
            this.lbBauteilvorlage.Text = "Bauteildatei";
            // Logopath
            this.Logopath.HatSuchtaste = true;
            this.Logopath.Input = SuperControls.InputTyp.EditcomboRootFilepath;
            this.Logopath.Location = new System.Drawing.Point(188, 8);
            this.Logopath.Name = "Logopath";
            this.Logopath.Size = new System.Drawing.Size(360, 24);
            this.Logopath.XmlAdresse = "company.logo";
            // label1
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 12);
            this.label1.Name = "label1";
            this.label1.Text = "Firmenlogo";
            // plannername1
            this.plannername1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.plannername1.EmptyInputOK = Melmeren.Bool.JA;
            this.plannername1.HatSuchtaste = false;
            this.plannername1.Input = SuperControls.InputTyp.Text;
            this.plannername1.Location = new System.Drawing.Point(188, 36);
            this.plannername1.Name = "plannername1";
            this.plannername1.Size = new System.Drawing.Size(360, 24);
            this.plannername1.XmlAdresse = "addr.engineer.name1";
            // label2
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 40);
            this.label2.Name = "label2";
            this.label2.Text = "Name 1";
            // plannername2
            this.plannername2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.plannername2.EmptyInputOK = Melmeren.Bool.JA;
            this.plannername2.HatSuchtaste = false;
            this.plannername2.Input = SuperControls.InputTyp.Text;
            this.plannername2.Location = new System.Drawing.Point(188, 64);
            this.plannername2.Name = "plannername2";
            this.plannername2.Size = new System.Drawing.Size(360, 24);
            this.plannername2.XmlAdresse = "addr.engineer.name2";
            // label3
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(8, 68);
            this.label3.Name = "label3";
            this.label3.Text = "Name 2";
            // plannerStrasse
            this.plannerStrasse.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.plannerStrasse.EmptyInputOK = Melmeren.Bool.JA;
            this.plannerStrasse.HatSuchtaste = false;
            this.plannerStrasse.Input = SuperControls.InputTyp.Text;
            this.plannerStrasse.Location = new System.Drawing.Point(188, 92);
            this.plannerStrasse.Name = "plannerStrasse";
            this.plannerStrasse.Size = new System.Drawing.Size(360, 24);
            this.plannerStrasse.XmlAdresse = "addr.engineer.street";
            // label95
            this.label95.AutoSize = true;
            this.label95.Location = new System.Drawing.Point(8, 96);
            this.label95.Name = "label95";
            this.label95.Text = "Straße";
            // plannerPLZ
            this.plannerPLZ.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.plannerPLZ.EmptyInputOK = Melmeren.Bool.JA;
            this.plannerPLZ.HatSuchtaste = false;
            this.plannerPLZ.Input = SuperControls.InputTyp.Text;
            this.plannerPLZ.Location = new System.Drawing.Point(188, 120);
            this.plannerPLZ.Name = "plannerPLZ";
            this.plannerPLZ.Size = new System.Drawing.Size(360, 24);
            this.plannerPLZ.XmlAdresse = "addr.engineer.postcode";
            // label13
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(8, 124);
            this.label13.Name = "label13";
            this.label13.Text = "PLZ";
            // plannerOrt
            this.plannerOrt.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.plannerOrt.EmptyInputOK = Melmeren.Bool.JA;
            this.plannerOrt.HatSuchtaste = false;
            this.plannerOrt.Input = SuperControls.InputTyp.Text;
            this.plannerOrt.Location = new System.Drawing.Point(188, 148);
            this.plannerOrt.Name = "plannerOrt";
            this.plannerOrt.Size = new System.Drawing.Size(360, 24);
            this.plannerOrt.XmlAdresse = "addr.engineer.city";
            // label96
            this.label96.AutoSize = true;
            this.label96.Location = new System.Drawing.Point(8, 152);
            this.label96.Name = "label96";
            this.label96.Text = "Ort";
            // plannerLand
            this.plannerLand.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.plannerLand.EmptyInputOK = Melmeren.Bool.JA;
            this.plannerLand.HatSuchtaste = false;
            this.plannerLand.Input = SuperControls.InputTyp.Text;
            this.plannerLand.Location = new System.Drawing.Point(188, 176);
            this.plannerLand.Name = "plannerLand";
            this.plannerLand.Size = new System.Drawing.Size(360, 24);
            this.plannerLand.XmlAdresse = "addr.engineer.country";
            // label75
            this.label75.AutoSize = true;
            this.label75.Location = new System.Drawing.Point(8, 180);
            this.label75.Name = "label75";
            this.label75.Text = "Land";
            // plannerFon
            this.plannerFon.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.plannerFon.EmptyInputOK = Melmeren.Bool.JA;
            this.plannerFon.HatSuchtaste = false;
            this.plannerFon.Input = SuperControls.InputTyp.Text;
            this.plannerFon.Location = new System.Drawing.Point(188, 204);
            this.plannerFon.Name = "plannerFon";
            this.plannerFon.Size = new System.Drawing.Size(360, 24);
            this.plannerFon.XmlAdresse = "addr.engineer.phone";
            // label105
            this.label105.AutoSize = true;
            this.label105.Location = new System.Drawing.Point(8, 208);
            this.label105.Name = "label105";
            this.label105.Text = "Telefon";
            // plannerFax
            this.plannerFax.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.plannerFax.EmptyInputOK = Melmeren.Bool.JA;
            this.plannerFax.HatSuchtaste = false;
            this.plannerFax.Input = SuperControls.InputTyp.Text;
            this.plannerFax.Location = new System.Drawing.Point(188, 232);
            this.plannerFax.Name = "plannerFax";
            this.plannerFax.Size = new System.Drawing.Size(360, 24);
            this.plannerFax.XmlAdresse = "addr.engineer.fax";
            // label86
            this.label86.AutoSize = true;
            this.label86.Location = new System.Drawing.Point(8, 236);
            this.label86.Name = "label86";
            this.label86.Text = "Fax";
            // plannerEmail
            this.plannerEmail.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.plannerEmail.EmptyInputOK = Melmeren.Bool.JA;
            this.plannerEmail.HatSuchtaste = false;
            this.plannerEmail.Input = SuperControls.InputTyp.Text;
            this.plannerEmail.Location = new System.Drawing.Point(188, 260);
            this.plannerEmail.Name = "plannerEmail";
            this.plannerEmail.Size = new System.Drawing.Size(360, 24);
            this.plannerEmail.XmlAdresse = "addr.engineer.email";
            // label87
            this.label87.AutoSize = true;
            this.label87.Location = new System.Drawing.Point(8, 264);
            this.label87.Name = "label87";
            this.label87.Text = "E-Mail";
            // D8
            this.D8.Input = SuperControls.InputTyp.Farbe;
            this.D8.Location = new System.Drawing.Point(80, 8);
            this.D8.Name = "D8";
            this.D8.Size = new System.Drawing.Size(60, 24);
            this.D8.Tag = "SKIP";
            // label36
            this.label36.AutoSize = true;
            this.label36.Location = new System.Drawing.Point(8, 12);
            this.label36.Name = "label36";
            this.label36.Text = "Ø8";
            // D10
            this.D10.Input = SuperControls.InputTyp.Farbe;
            this.D10.Location = new System.Drawing.Point(80, 34);
            this.D10.Name = "D10";
            this.D10.Size = new System.Drawing.Size(60, 24);
            this.D10.Tag = "SKIP";
            // label34
            this.label34.AutoSize = true;
            this.label34.Location = new System.Drawing.Point(8, 38);
            this.label34.Name = "label34";
            this.label34.Text = "Ø10";
            // D12
            this.D12.Input = SuperControls.InputTyp.Farbe;
            this.D12.Location = new System.Drawing.Point(80, 60);
            this.D12.Name = "D12";
            this.D12.Size = new System.Drawing.Size(60, 24);
            this.D12.Tag = "SKIP";
            // label35
            this.label35.AutoSize = true;
            this.label35.Location = new System.Drawing.Point(8, 64);
            this.label35.Name = "label35";
            this.label35.Text = "Ø12";
            // D14
            this.D14.Input = SuperControls.InputTyp.Farbe;
            this.D14.Location = new System.Drawing.Point(80, 86);
            this.D14.Name = "D14";
            this.D14.Size = new System.Drawing.Size(60, 24);
            this.D14.Tag = "SKIP";
            // label37
            this.label37.AutoSize = true;
            this.label37.Location = new System.Drawing.Point(8, 90);
            this.label37.Name = "label37";
            this.label37.Text = "Ø14";
            // D16
            this.D16.Input = SuperControls.InputTyp.Farbe;
            this.D16.Location = new System.Drawing.Point(80, 112);
            this.D16.Name = "D16";
            this.D16.Size = new System.Drawing.Size(60, 24);
            this.D16.Tag = "SKIP";
            // label38
            this.label38.AutoSize = true;
            this.label38.Location = new System.Drawing.Point(8, 116);
            this.label38.Name = "label38";
            this.label38.Text = "Ø16";
            // D18
            this.D18.Input = SuperControls.InputTyp.Farbe;
            this.D18.Location = new System.Drawing.Point(80, 138);
            this.D18.Name = "D18";
            this.D18.Size = new System.Drawing.Size(60, 24);
            this.D18.Tag = "SKIP";
            // label50
            this.label50.AutoSize = true;
            this.label50.Location = new System.Drawing.Point(8, 142);
            this.label50.Name = "label50";
            this.label50.Text = "Ø18";
            // D20
            this.D20.Input = SuperControls.InputTyp.Farbe;
            this.D20.Location = new System.Drawing.Point(80, 164);
            this.D20.Name = "D20";
            this.D20.Size = new System.Drawing.Size(60, 24);
            this.D20.Tag = "SKIP";
            // label43
            this.label43.AutoSize = true;
            this.label43.Location = new System.Drawing.Point(8, 168);
            this.label43.Name = "label43";
            this.label43.Text = "Ø20";
            // D22
            this.D22.Input = SuperControls.InputTyp.Farbe;
            this.D22.Location = new System.Drawing.Point(80, 190);
            this.D22.Name = "D22";
            this.D22.Size = new System.Drawing.Size(60, 24);
            this.D22.Tag = "SKIP";
            // label72
            this.label72.AutoSize = true;
            this.label72.Location = new System.Drawing.Point(8, 194);
            this.label72.Name = "label72";
            this.label72.Text = "Ø22";
            // D25
            this.D25.Input = SuperControls.InputTyp.Farbe;
            this.D25.Location = new System.Drawing.Point(80, 216);
            this.D25.Name = "D25";
            this.D25.Size = new System.Drawing.Size(60, 24);
            this.D25.Tag = "SKIP";
            // label42
            this.label42.AutoSize = true;
            this.label42.Location = new System.Drawing.Point(8, 220);
            this.label42.Name = "label42";
            this.label42.Text = "Ø25";
            // D28
            this.D28.Input = SuperControls.InputTyp.Farbe;
            this.D28.Location = new System.Drawing.Point(80, 242);
            this.D28.Name = "D28";
            this.D28.Size = new System.Drawing.Size(60, 24);
            this.D28.Tag = "SKIP";
            // label41
            this.label41.AutoSize = true;
            this.label41.Location = new System.Drawing.Point(8, 246);
            this.label41.Name = "label41";
            this.label41.Text = "Ø28";
            // D30
            this.D30.Input = SuperControls.InputTyp.Farbe;
            this.D30.Location = new System.Drawing.Point(80, 268);
            this.D30.Name = "D30";
            this.D30.Size = new System.Drawing.Size(60, 24);
            this.D30.Tag = "SKIP";
            // label40
            this.label40.AutoSize = true;
            this.label40.Location = new System.Drawing.Point(8, 272);
            this.label40.Name = "label40";
            this.label40.Text = "Ø30";
            // D32
            this.D32.Input = SuperControls.InputTyp.Farbe;
            this.D32.Location = new System.Drawing.Point(80, 294);
            this.D32.Name = "D32";
            this.D32.Size = new System.Drawing.Size(60, 24);
            this.D32.Tag = "SKIP";
            // label39
            this.label39.AutoSize = true;
            this.label39.Location = new System.Drawing.Point(8, 298);
            this.label39.Name = "label39";
            this.label39.Text = "Ø32";
            // D36
            this.D36.Input = SuperControls.InputTyp.Farbe;
            this.D36.Location = new System.Drawing.Point(80, 320);
            this.D36.Name = "D36";
            this.D36.Size = new System.Drawing.Size(60, 24);
            this.D36.Tag = "SKIP";
            // label73
            this.label73.AutoSize = true;
            this.label73.Location = new System.Drawing.Point(8, 324);
            this.label73.Name = "label73";
            this.label73.Text = "Ø36";
            // D40
            this.D40.Input = SuperControls.InputTyp.Farbe;
            this.D40.Location = new System.Drawing.Point(80, 346);
            this.D40.Name = "D40";
            this.D40.Size = new System.Drawing.Size(60, 24);
            this.D40.Tag = "SKIP";
            // label74
            this.label74.AutoSize = true;
            this.label74.Location = new System.Drawing.Point(8, 350);
            this.label74.Name = "label74";
            this.label74.Text = "Ø40";
            // Ct_Gp
            this.Ct_Gp.Input = SuperControls.InputTyp.Farbe;
            this.Ct_Gp.Location = new System.Drawing.Point(80, 8);
            this.Ct_Gp.Name = "Ct_Gp";
            this.Ct_Gp.Size = new System.Drawing.Size(60, 24);
            this.Ct_Gp.Tag = "SKIP";
            // label103
            this.label103.AutoSize = true;
            this.label103.Location = new System.Drawing.Point(8, 12);
            this.label103.Name = "label103";
            this.label103.Text = "Betonumriss";
            // Ct_Hr
            this.Ct_Hr.Input = SuperControls.InputTyp.Farbe;
            this.Ct_Hr.Location = new System.Drawing.Point(80, 34);
            this.Ct_Hr.Name = "Ct_Hr";
            this.Ct_Hr.Size = new System.Drawing.Size(60, 24);
            this.Ct_Hr.Tag = "SKIP";
            // label102
            this.label102.AutoSize = true;
            this.label102.Location = new System.Drawing.Point(8, 38);
            this.label102.Name = "label102";
            this.label102.Text = "Überrollloch";
            // Ct_Ho
            this.Ct_Ho.Input = SuperControls.InputTyp.Farbe;
            this.Ct_Ho.Location = new System.Drawing.Point(80, 60);
            this.Ct_Ho.Name = "Ct_Ho";
            this.Ct_Ho.Size = new System.Drawing.Size(60, 24);
            this.Ct_Ho.Tag = "SKIP";
            // label101
            this.label101.AutoSize = true;
            this.label101.Location = new System.Drawing.Point(8, 64);
            this.label101.Name = "label101";
            this.label101.Text = "Loch";
            // Ct_Be
            this.Ct_Be.Input = SuperControls.InputTyp.Farbe;
            this.Ct_Be.Location = new System.Drawing.Point(80, 86);
            this.Ct_Be.Name = "Ct_Be";
            this.Ct_Be.Size = new System.Drawing.Size(60, 24);
            this.Ct_Be.Tag = "SKIP";
            // label99
            this.label99.AutoSize = true;
            this.label99.Location = new System.Drawing.Point(8, 90);
            this.label99.Name = "label99";
            this.label99.Text = "Bewehrungsfläche";
            // Ct_Ng
            this.Ct_Ng.Input = SuperControls.InputTyp.Farbe;
            this.Ct_Ng.Location = new System.Drawing.Point(80, 112);
            this.Ct_Ng.Name = "Ct_Ng";
            this.Ct_Ng.Size = new System.Drawing.Size(60, 24);
            this.Ct_Ng.Tag = "SKIP";
            // label93
            this.label93.AutoSize = true;
            this.label93.Location = new System.Drawing.Point(8, 116);
            this.label93.Name = "label93";
            this.label93.Text = "NGB";
            // Ct_Band
            this.Ct_Band.Input = SuperControls.InputTyp.Farbe;
            this.Ct_Band.Location = new System.Drawing.Point(80, 138);
            this.Ct_Band.Name = "Ct_Band";
            this.Ct_Band.Size = new System.Drawing.Size(60, 24);
            this.Ct_Band.Tag = "SKIP";
            // label100
            this.label100.AutoSize = true;
            this.label100.Location = new System.Drawing.Point(8, 142);
            this.label100.Name = "label100";
            this.label100.Text = "Band";
            // Ct_Err
            this.Ct_Err.Input = SuperControls.InputTyp.Farbe;
            this.Ct_Err.Location = new System.Drawing.Point(80, 164);
            this.Ct_Err.Name = "Ct_Err";
            this.Ct_Err.Size = new System.Drawing.Size(60, 24);
            this.Ct_Err.Tag = "SKIP";
            // label98
            this.label98.AutoSize = true;
            this.label98.Location = new System.Drawing.Point(8, 168);
            this.label98.Name = "label98";
            this.label98.Text = "Fehler";
            // modellfensterfarbe
            this.modellfensterfarbe.Input = SuperControls.InputTyp.Farbe;
            this.modellfensterfarbe.Location = new System.Drawing.Point(520, 8);
            this.modellfensterfarbe.Name = "modellfensterfarbe";
            this.modellfensterfarbe.Size = new System.Drawing.Size(60, 24);
            this.modellfensterfarbe.XmlAdresse = "CAD.bg";
            // label32
            this.label32.AutoSize = true;
            this.label32.Location = new System.Drawing.Point(370, 12);
            this.label32.Name = "label32";
            this.label32.Text = "Modellfensterfarbe";
            // fadenkreuzfarbe
            this.fadenkreuzfarbe.Input = SuperControls.InputTyp.Farbe;
            this.fadenkreuzfarbe.Location = new System.Drawing.Point(520, 36);
            this.fadenkreuzfarbe.Name = "fadenkreuzfarbe";
            this.fadenkreuzfarbe.Size = new System.Drawing.Size(60, 24);
            this.fadenkreuzfarbe.XmlAdresse = "CAD.cursor";
            // label71
            this.label71.AutoSize = true;
            this.label71.Location = new System.Drawing.Point(370, 40);
            this.label71.Name = "label71";
            this.label71.Text = "Fadenkreuzfarbe";
            // auswahlgriffgroesse
            this.auswahlgriffgroesse.HatSuchtaste = false;
            this.auswahlgriffgroesse.Input = SuperControls.InputTyp.Ganzzahl;
            this.auswahlgriffgroesse.Location = new System.Drawing.Point(520, 64);
            this.auswahlgriffgroesse.Name = "auswahlgriffgroesse";
            this.auswahlgriffgroesse.Size = new System.Drawing.Size(60, 24);
            this.auswahlgriffgroesse.Tag = "10";
            this.auswahlgriffgroesse.XmlAdresse = "CAD.gripsize";
            // label21
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(370, 68);
            this.label21.Name = "label21";
            this.label21.Text = "Auswahlgriffgröße";
            // cboxDunkelmodusErkennen
            this.cboxDunkelmodusErkennen.HatSuchtaste = false;
            this.cboxDunkelmodusErkennen.Input = SuperControls.InputTyp.Bool;
            this.cboxDunkelmodusErkennen.Location = new System.Drawing.Point(370, 92);
            this.cboxDunkelmodusErkennen.Name = "cboxDunkelmodusErkennen";
            this.cboxDunkelmodusErkennen.Size = new System.Drawing.Size(220, 24);
            this.cboxDunkelmodusErkennen.SText = "Dunkelmodus erkennen";
            this.cboxDunkelmodusErkennen.Tag = "0";
            this.cboxDunkelmodusErkennen.XmlAdresse = "CAD.darkmode";
            // cboxBewBeschriftungsfarbe
            this.cboxBewBeschriftungsfarbe.HatSuchtaste = false;
            this.cboxBewBeschriftungsfarbe.Input = SuperControls.InputTyp.Bool;
            this.cboxBewBeschriftungsfarbe.Location = new System.Drawing.Point(370, 120);
            this.cboxBewBeschriftungsfarbe.Name = "cboxBewBeschriftungsfarbe";
            this.cboxBewBeschriftungsfarbe.Size = new System.Drawing.Size(220, 24);
            this.cboxBewBeschriftungsfarbe.SText = "Bewehrungsbeschriftung schwarz-weiß";
            this.cboxBewBeschriftungsfarbe.Tag = "0";
            this.cboxBewBeschriftungsfarbe.XmlAdresse = "CAD.reinfLabelColor";
            // cBoxMachine
            this.cBoxMachine.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cBoxMachine.HatSuchtaste = false;
            this.cBoxMachine.Input = SuperControls.InputTyp.EditcomboStringlist;
            this.cBoxMachine.Location = new System.Drawing.Point(200, 8);
            this.cBoxMachine.Name = "cBoxMachine";
            this.cBoxMachine.Size = new System.Drawing.Size(200, 24);
            this.cBoxMachine.Tag = "0";
            this.cBoxMachine.XmlAdresse = "Melmeren.iMachine";
            // label7
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(8, 12);
            this.label7.Name = "label7";
            this.label7.Text = "Maschine";
            // cbDYN
            this.cbDYN.HatSuchtaste = false;
            this.cbDYN.Input = SuperControls.InputTyp.Bool;
            this.cbDYN.Location = new System.Drawing.Point(8, 36);
            this.cbDYN.Name = "cbDYN";
            this.cbDYN.Size = new System.Drawing.Size(220, 24);
            this.cbDYN.SText = "DYN";
            this.cbDYN.Tag = "0";
            this.cbDYN.XmlAdresse = "Melmeren.dyn";
            // cBoxStababstandVorzeichen
            this.cBoxStababstandVorzeichen.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cBoxStababstandVorzeichen.EmptyInputOK = Melmeren.Bool.JA;
            this.cBoxStababstandVorzeichen.HatSuchtaste = false;
            this.cBoxStababstandVorzeichen.Input = SuperControls.InputTyp.Text;
            this.cBoxStababstandVorzeichen.Location = new System.Drawing.Point(200, 8);
            this.cBoxStababstandVorzeichen.Name = "cBoxStababstandVorzeichen";
            this.cBoxStababstandVorzeichen.Size = new System.Drawing.Size(80, 24);
            this.cBoxStababstandVorzeichen.XmlAdresse = "Rf.spcPrefix";
            // label11
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(8, 12);
            this.label11.Name = "label11";
            this.label11.Text = "Stababstand Vorzeichen";
            // cBoxStababstandNachkommastl
            this.cBoxStababstandNachkommastl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cBoxStababstandNachkommastl.HatSuchtaste = false;
            this.cBoxStababstandNachkommastl.Input = SuperControls.InputTyp.Ganzzahl;
            this.cBoxStababstandNachkommastl.Location = new System.Drawing.Point(200, 36);
            this.cBoxStababstandNachkommastl.Name = "cBoxStababstandNachkommastl";
            this.cBoxStababstandNachkommastl.Size = new System.Drawing.Size(80, 24);
            this.cBoxStababstandNachkommastl.Tag = "0";
            this.cBoxStababstandNachkommastl.XmlAdresse = "Rf.spcPrecision";
            // lbSpcPrecision
            this.lbSpcPrecision.AutoSize = true;
            this.lbSpcPrecision.Location = new System.Drawing.Point(8, 40);
            this.lbSpcPrecision.Name = "lbSpcPrecision";
            this.lbSpcPrecision.Text = "Stababstand Nachkommastellen";
            // cBoxLaengenmaszNachkommastl
            this.cBoxLaengenmaszNachkommastl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cBoxLaengenmaszNachkommastl.HatSuchtaste = false;
            this.cBoxLaengenmaszNachkommastl.Input = SuperControls.InputTyp.Ganzzahl;
            this.cBoxLaengenmaszNachkommastl.Location = new System.Drawing.Point(200, 64);
            this.cBoxLaengenmaszNachkommastl.Name = "cBoxLaengenmaszNachkommastl";
            this.cBoxLaengenmaszNachkommastl.Size = new System.Drawing.Size(80, 24);
            this.cBoxLaengenmaszNachkommastl.Tag = "0";
            this.cBoxLaengenmaszNachkommastl.XmlAdresse = "Rf.lenDimPrecision";
            // lbLenDimPrecision
            this.lbLenDimPrecision.AutoSize = true;
            this.lbLenDimPrecision.Location = new System.Drawing.Point(8, 68);
            this.lbLenDimPrecision.Name = "lbLenDimPrecision";
            this.lbLenDimPrecision.Text = "Längenmaß Nachkommastellen";
            // cbExtraReinfTable
            this.cbExtraReinfTable.HatSuchtaste = false;
            this.cbExtraReinfTable.Input = SuperControls.InputTyp.Bool;
            this.cbExtraReinfTable.Location = new System.Drawing.Point(8, 92);
            this.cbExtraReinfTable.Name = "cbExtraReinfTable";
            this.cbExtraReinfTable.Size = new System.Drawing.Size(220, 24);
            this.cbExtraReinfTable.SText = "Extra Mengenauswertung";
            this.cbExtraReinfTable.Tag = "0";
            this.cbExtraReinfTable.XmlAdresse = "Rf.extraTable";
            // tabCt
            this.tabCt.Controls.Add(this.tabPage1);
            this.tabCt.Controls.Add(this.r);
            this.tabCt.Controls.Add(this.tabPageErweitert);
            this.tabCt.Dock = System.Windows.Forms.DockStyle.Top;
            this.tabCt.Size = new System.Drawing.Size(620, 440);
            this.tabCt.Name = "tabCt";
            // tabPage1
            this.tabPage1.Controls.Add(this.label33);
            this.tabPage1.Controls.Add(this.lang);
            this.tabPage1.Controls.Add(this.label76);
            this.tabPage1.Controls.Add(this.Projektestammordnerpfad);
            this.tabPage1.Controls.Add(this.lbBauteilvorlage);
            this.tabPage1.Controls.Add(this.BauteilvorlageXML);
            this.tabPage1.Controls.Add(this.gbPlanner);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Text = "Allgemein";
            // r
            this.r.Controls.Add(this.groupBox6);
            this.r.Controls.Add(this.groupBox10);
            this.r.Controls.Add(this.label32);
            this.r.Controls.Add(this.modellfensterfarbe);
            this.r.Controls.Add(this.label71);
            this.r.Controls.Add(this.fadenkreuzfarbe);
            this.r.Controls.Add(this.label21);
            this.r.Controls.Add(this.auswahlgriffgroesse);
            this.r.Controls.Add(this.cboxDunkelmodusErkennen);
            this.r.Controls.Add(this.cboxBewBeschriftungsfarbe);
            this.r.Name = "r";
            this.r.Text = "Farben";
            // tabPageErweitert
            this.tabPageErweitert.Controls.Add(this.gbMachineFile);
            this.tabPageErweitert.Controls.Add(this.gbVorStyles);
            this.tabPageErweitert.Controls.Add(this.gbMelmerenAnlage);
            this.tabPageErweitert.Name = "tabPageErweitert";
            this.tabPageErweitert.Text = "Erweitert";
            // gbPlanner
            this.gbPlanner.Controls.Add(this.label1);
            this.gbPlanner.Controls.Add(this.Logopath);
            this.gbPlanner.Controls.Add(this.label2);
            this.gbPlanner.Controls.Add(this.plannername1);
            this.gbPlanner.Controls.Add(this.label3);
            this.gbPlanner.Controls.Add(this.plannername2);
            this.gbPlanner.Controls.Add(this.label95);
            this.gbPlanner.Controls.Add(this.plannerStrasse);
            this.gbPlanner.Controls.Add(this.label13);
            this.gbPlanner.Controls.Add(this.plannerPLZ);
            this.gbPlanner.Controls.Add(this.label96);
            this.gbPlanner.Controls.Add(this.plannerOrt);
            this.gbPlanner.Controls.Add(this.label75);
            this.gbPlanner.Controls.Add(this.plannerLand);
            this.gbPlanner.Controls.Add(this.label105);
            this.gbPlanner.Controls.Add(this.plannerFon);
            this.gbPlanner.Controls.Add(this.label86);
            this.gbPlanner.Controls.Add(this.plannerFax);
            this.gbPlanner.Controls.Add(this.label87);
            this.gbPlanner.Controls.Add(this.plannerEmail);
            this.gbPlanner.Location = new System.Drawing.Point(12, 104);
            this.gbPlanner.Size = new System.Drawing.Size(570, 290);
            this.gbPlanner.Name = "gbPlanner";
            this.gbPlanner.ContextMenuStrip = this.kontextmenue;
            // groupBox6
            this.groupBox6.Controls.Add(this.label36);
            this.groupBox6.Controls.Add(this.D8);
            this.groupBox6.Controls.Add(this.label34);
            this.groupBox6.Controls.Add(this.D10);
            this.groupBox6.Controls.Add(this.label35);
            this.groupBox6.Controls.Add(this.D12);
            this.groupBox6.Controls.Add(this.label37);
            this.groupBox6.Controls.Add(this.D14);
            this.groupBox6.Controls.Add(this.label38);
            this.groupBox6.Controls.Add(this.D16);
            this.groupBox6.Controls.Add(this.label50);
            this.groupBox6.Controls.Add(this.D18);
            this.groupBox6.Controls.Add(this.label43);
            this.groupBox6.Controls.Add(this.D20);
            this.groupBox6.Controls.Add(this.label72);
            this.groupBox6.Controls.Add(this.D22);
            this.groupBox6.Controls.Add(this.label42);
            this.groupBox6.Controls.Add(this.D25);
            this.groupBox6.Controls.Add(this.label41);
            this.groupBox6.Controls.Add(this.D28);
            this.groupBox6.Controls.Add(this.label40);
            this.groupBox6.Controls.Add(this.D30);
            this.groupBox6.Controls.Add(this.label39);
            this.groupBox6.Controls.Add(this.D32);
            this.groupBox6.Controls.Add(this.label73);
            this.groupBox6.Controls.Add(this.D36);
            this.groupBox6.Controls.Add(this.label74);
            this.groupBox6.Controls.Add(this.D40);
            this.groupBox6.Location = new System.Drawing.Point(8, 8);
            this.groupBox6.Size = new System.Drawing.Size(160, 376);
            this.groupBox6.Name = "groupBox6";
            // groupBox10
            this.groupBox10.Controls.Add(this.label103);
            this.groupBox10.Controls.Add(this.Ct_Gp);
            this.groupBox10.Controls.Add(this.label102);
            this.groupBox10.Controls.Add(this.Ct_Hr);
            this.groupBox10.Controls.Add(this.label101);
            this.groupBox10.Controls.Add(this.Ct_Ho);
            this.groupBox10.Controls.Add(this.label99);
            this.groupBox10.Controls.Add(this.Ct_Be);
            this.groupBox10.Controls.Add(this.label93);
            this.groupBox10.Controls.Add(this.Ct_Ng);
            this.groupBox10.Controls.Add(this.label100);
            this.groupBox10.Controls.Add(this.Ct_Band);
            this.groupBox10.Controls.Add(this.label98);
            this.groupBox10.Controls.Add(this.Ct_Err);
            this.groupBox10.Location = new System.Drawing.Point(176, 8);
            this.groupBox10.Size = new System.Drawing.Size(180, 190);
            this.groupBox10.Name = "groupBox10";
            // gbMachineFile
            this.gbMachineFile.Controls.Add(this.label7);
            this.gbMachineFile.Controls.Add(this.cBoxMachine);
            this.gbMachineFile.Controls.Add(this.cbDYN);
            this.gbMachineFile.Location = new System.Drawing.Point(8, 8);
            this.gbMachineFile.Size = new System.Drawing.Size(580, 70);
            this.gbMachineFile.Name = "gbMachineFile";
            // gbVorStyles
            this.gbVorStyles.Controls.Add(this.label11);
            this.gbVorStyles.Controls.Add(this.cBoxStababstandVorzeichen);
            this.gbVorStyles.Controls.Add(this.lbSpcPrecision);
            this.gbVorStyles.Controls.Add(this.cBoxStababstandNachkommastl);
            this.gbVorStyles.Controls.Add(this.lbLenDimPrecision);
            this.gbVorStyles.Controls.Add(this.cBoxLaengenmaszNachkommastl);
            this.gbVorStyles.Controls.Add(this.cbExtraReinfTable);
            this.gbVorStyles.Location = new System.Drawing.Point(8, 86);
            this.gbVorStyles.Size = new System.Drawing.Size(580, 124);
            this.gbVorStyles.Name = "gbVorStyles";
            // gbMelmerenAnlage
            this.gbMelmerenAnlage.Controls.Add(this.cbManStabzuf);
            this.gbMelmerenAnlage.Controls.Add(this.cbSchreibTEC);
            this.gbMelmerenAnlage.Location = new System.Drawing.Point(8, 218);
            this.gbMelmerenAnlage.Size = new System.Drawing.Size(580, 70);
            this.gbMelmerenAnlage.Name = "gbMelmerenAnlage";
            // OK
            this.OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OK.Location = new System.Drawing.Point(446, 450);
            this.OK.Name = "OK";
            this.OK.Size = new System.Drawing.Size(160, 26);
            this.OK.Text = "OK";
            this.OK.Click += new System.EventHandler(this.OK_Click);
            // reset
            this.reset.Location = new System.Drawing.Point(12, 450);
            this.reset.Name = "reset";
            this.reset.Size = new System.Drawing.Size(160, 26);
            this.reset.Text = "Werkseinstellungen";
            this.reset.Click += new System.EventHandler(this.reset_Click);
            // kontextmenue
            this.kontextmenue.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.kontaktdatenLaden,
            this.kontaktdatenSpeichern});
            this.kontextmenue.Name = "kontextmenue";
            // kontaktdatenLaden
            this.kontaktdatenLaden.Name = "kontaktdatenLaden";
            this.kontaktdatenLaden.Text = "Vorlage laden";
            this.kontaktdatenLaden.Click += new System.EventHandler(this.kontaktdatenLaden_Click);
            // kontaktdatenSpeichern
            this.kontaktdatenSpeichern.Name = "kontaktdatenSpeichern";
            this.kontaktdatenSpeichern.Text = "Daten als Vorlage speichern";
            this.kontaktdatenSpeichern.Click += new System.EventHandler(this.kontaktdatenSpeichern_Click);
            // VoreinstellungenDlg
            this.AcceptButton = this.OK;
            this.ClientSize = new System.Drawing.Size(620, 486);
            this.Controls.Add(this.tabCt);
            this.Controls.Add(this.OK);
            this.Controls.Add(this.reset);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "VoreinstellungenDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Tag = "Program_defaults";
            this.Text = "Voreinstellungen";
            this.Load += new System.EventHandler(this.VoreinstellungenDlg_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.VoreinstellungenDlg_FormClosed);
            this.Projektestammordnerpfad.Validated += new System.EventHandler(this.Projektestammordnerpfad_Validated);
            this.kontextmenue.ResumeLayout(false);
            this.tabCt.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.r.ResumeLayout(false);
            this.tabPageErweitert.ResumeLayout(false);
            this.gbPlanner.ResumeLayout(false);
            this.groupBox6.ResumeLayout(false);
            this.groupBox10.ResumeLayout(false);
            this.gbMachineFile.ResumeLayout(false);
            this.gbVorStyles.ResumeLayout(false);
            this.gbMelmerenAnlage.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
