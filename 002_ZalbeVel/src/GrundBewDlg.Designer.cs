namespace ZalbeVel
{
    partial class GrundBewDlg
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelDsUnit = new System.Windows.Forms.Label();
            this.label72 = new System.Windows.Forms.Label();
            this.labelAbstandUnit = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.info = new System.Windows.Forms.Label();
            this.labelStosslaenge = new System.Windows.Forms.Label();
            this.labelStosslaengeUnit = new System.Windows.Forms.Label();
            this.pict = new System.Windows.Forms.PictureBox();
            this.stosslaenge = new SuperControls.SuperCombo();
            this.tbStababstand = new SuperControls.SuperCombo();
            this.comboStabgroessen = new SuperControls.SuperCombo();
            this.autostoss = new SuperControls.SuperCombo();
            this.cboxGanzaussen = new SuperControls.SuperCombo();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.label7 = new System.Windows.Forms.Label();
            this.labelAsUnit = new System.Windows.Forms.Label();
            this.AsLabel = new System.Windows.Forms.Label();
            this.cbLageKopieren = new SuperControls.SuperCombo();
            this.gbZusatzbew = new ZalbeVel.Kartenpanel();
            this.superCombo1 = new SuperControls.SuperCombo();
            this.label1 = new System.Windows.Forms.Label();
            this.btnCSVtemplate = new ZalbeVel.AbrundbareTaste();
            this.label10 = new System.Windows.Forms.Label();
            this.tbNBBposPfad = new SuperControls.SuperCombo();
            this.label27 = new System.Windows.Forms.Label();
            this.tbNBBstartpos = new SuperControls.SuperCombo();
            this.gbGrundbew = new ZalbeVel.Kartenpanel();
            this.label6 = new System.Windows.Forms.Label();
            this.gbStoss = new ZalbeVel.Kartenpanel();
            this.gboxPlan = new ZalbeVel.Kartenpanel();
            this.tboxPlanNr_OV = new SuperControls.SuperCombo();
            this.label3 = new System.Windows.Forms.Label();
            this.tboxPlanNr_RO = new SuperControls.SuperCombo();
            this.label29 = new System.Windows.Forms.Label();
            this.tboxPlannote = new SuperControls.SuperCombo();
            this.label2 = new System.Windows.Forms.Label();
            this.tboxPlanIndex = new SuperControls.SuperCombo();
            this.label26 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pict)).BeginInit();
            this.gbZusatzbew.SuspendLayout();
            this.gbGrundbew.SuspendLayout();
            this.gbStoss.SuspendLayout();
            this.gboxPlan.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelDsUnit
            // 
            this.labelDsUnit.AutoSize = true;
            this.labelDsUnit.Location = new System.Drawing.Point(232, 99);
            this.labelDsUnit.Name = "labelDsUnit";
            this.labelDsUnit.Size = new System.Drawing.Size(48, 15);
            this.labelDsUnit.TabIndex = 47;
            this.labelDsUnit.Text = "mm | in";
            this.labelDsUnit.Visible = false;
            // 
            // label72
            // 
            this.label72.AutoSize = true;
            this.label72.Location = new System.Drawing.Point(7, 99);
            this.label72.Name = "label72";
            this.label72.Size = new System.Drawing.Size(60, 15);
            this.label72.TabIndex = 45;
            this.label72.Text = "Betonstab";
            // 
            // labelAbstandUnit
            // 
            this.labelAbstandUnit.AutoSize = true;
            this.labelAbstandUnit.Location = new System.Drawing.Point(232, 131);
            this.labelAbstandUnit.Name = "labelAbstandUnit";
            this.labelAbstandUnit.Size = new System.Drawing.Size(48, 15);
            this.labelAbstandUnit.TabIndex = 50;
            this.labelAbstandUnit.Text = "mm | in";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(7, 131);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(72, 15);
            this.label5.TabIndex = 48;
            this.label5.Text = "Stababstand";
            // 
            // info
            // 
            this.info.AutoSize = true;
            this.info.Font = new System.Drawing.Font("Segoe UI Variable Display", 20.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.info.Location = new System.Drawing.Point(10, 9);
            this.info.Name = "info";
            this.info.Size = new System.Drawing.Size(126, 37);
            this.info.TabIndex = 51;
            this.info.Text = "Oben XSI";
            // 
            // labelStosslaenge
            // 
            this.labelStosslaenge.AutoSize = true;
            this.labelStosslaenge.Location = new System.Drawing.Point(7, 67);
            this.labelStosslaenge.Name = "labelStosslaenge";
            this.labelStosslaenge.Size = new System.Drawing.Size(60, 15);
            this.labelStosslaenge.TabIndex = 52;
            this.labelStosslaenge.Text = "Stoßlänge";
            // 
            // labelStosslaengeUnit
            // 
            this.labelStosslaengeUnit.AutoSize = true;
            this.labelStosslaengeUnit.Location = new System.Drawing.Point(241, 67);
            this.labelStosslaengeUnit.Name = "labelStosslaengeUnit";
            this.labelStosslaengeUnit.Size = new System.Drawing.Size(48, 15);
            this.labelStosslaengeUnit.TabIndex = 54;
            this.labelStosslaengeUnit.Text = "mm | in";
            // 
            // pict
            // 
            this.pict.Image = global::ZalbeVel.Properties.Resources.barseta;
            this.pict.Location = new System.Drawing.Point(429, 31);
            this.pict.Name = "pict";
            this.pict.Size = new System.Drawing.Size(206, 170);
            this.pict.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pict.TabIndex = 55;
            this.pict.TabStop = false;
            // 
            // stosslaenge
            // 
            this.stosslaenge.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.stosslaenge.EingabefehlerVerbergen = false;
            this.stosslaenge.EmptyInputOK = Melmeren.Bool.NEIN;
            this.stosslaenge.FactorImperialToSI = "25.4";
            this.stosslaenge.FehlerAufgetreten = false;
            this.stosslaenge.HatSuchtaste = false;
            this.stosslaenge.Input = SuperControls.InputTyp.DOUBLE;
            this.stosslaenge.Location = new System.Drawing.Point(166, 64);
            this.stosslaenge.Margin = new System.Windows.Forms.Padding(6);
            this.stosslaenge.Name = "stosslaenge";
            this.stosslaenge.NumericRange = "200;4300";
            this.stosslaenge.Size = new System.Drawing.Size(71, 24);
            this.stosslaenge.SText = "";
            this.stosslaenge.TabIndex = 53;
            this.stosslaenge.Tag = "600";
            this.stosslaenge.XmlAdresse = "Rf.overlap";
            // 
            // tbStababstand
            // 
            this.tbStababstand.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.tbStababstand.EingabefehlerVerbergen = false;
            this.tbStababstand.EmptyInputOK = Melmeren.Bool.NEIN;
            this.tbStababstand.FactorImperialToSI = "25.4";
            this.tbStababstand.FehlerAufgetreten = false;
            this.tbStababstand.HatSuchtaste = false;
            this.tbStababstand.Input = SuperControls.InputTyp.DOUBLE;
            this.tbStababstand.Location = new System.Drawing.Point(157, 125);
            this.tbStababstand.Margin = new System.Windows.Forms.Padding(6);
            this.tbStababstand.Name = "tbStababstand";
            this.tbStababstand.NumericRange = "50;457.2";
            this.tbStababstand.Size = new System.Drawing.Size(71, 24);
            this.tbStababstand.SText = "";
            this.tbStababstand.TabIndex = 49;
            this.tbStababstand.Tag = "150";
            this.tbStababstand.XmlAdresse = "Rf.dist";
            // 
            // comboStabgroessen
            // 
            this.comboStabgroessen.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboStabgroessen.EingabefehlerVerbergen = false;
            this.comboStabgroessen.EmptyInputOK = Melmeren.Bool.NEIN;
            this.comboStabgroessen.FactorImperialToSI = null;
            this.comboStabgroessen.FehlerAufgetreten = false;
            this.comboStabgroessen.HatSuchtaste = false;
            this.comboStabgroessen.Input = SuperControls.InputTyp.STABDMSR;
            this.comboStabgroessen.Location = new System.Drawing.Point(127, 93);
            this.comboStabgroessen.Margin = new System.Windows.Forms.Padding(6);
            this.comboStabgroessen.Name = "comboStabgroessen";
            this.comboStabgroessen.NumericRange = "";
            this.comboStabgroessen.Size = new System.Drawing.Size(101, 23);
            this.comboStabgroessen.SText = "";
            this.comboStabgroessen.TabIndex = 46;
            this.comboStabgroessen.Tag = "(10, Ø10)";
            this.comboStabgroessen.XmlAdresse = "Rf.diam";
            // 
            // autostoss
            // 
            this.autostoss.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.autostoss.EingabefehlerVerbergen = false;
            this.autostoss.EmptyInputOK = Melmeren.Bool.NEIN;
            this.autostoss.FactorImperialToSI = null;
            this.autostoss.FehlerAufgetreten = false;
            this.autostoss.Font = new System.Drawing.Font("Segoe UI Variable Display", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.autostoss.HatSuchtaste = false;
            this.autostoss.Input = SuperControls.InputTyp.BOOLEAN;
            this.autostoss.Location = new System.Drawing.Point(7, 40);
            this.autostoss.Margin = new System.Windows.Forms.Padding(6);
            this.autostoss.Name = "autostoss";
            this.autostoss.NumericRange = null;
            this.autostoss.Size = new System.Drawing.Size(404, 23);
            this.autostoss.SText = "Übergreifungsstoßlängen automatisch";
            this.autostoss.TabIndex = 44;
            this.autostoss.Tag = "1";
            this.autostoss.XmlAdresse = "Rf.isauto";
            // 
            // cboxGanzaussen
            // 
            this.cboxGanzaussen.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.cboxGanzaussen.EingabefehlerVerbergen = false;
            this.cboxGanzaussen.EmptyInputOK = Melmeren.Bool.NEIN;
            this.cboxGanzaussen.FactorImperialToSI = null;
            this.cboxGanzaussen.FehlerAufgetreten = false;
            this.cboxGanzaussen.HatSuchtaste = false;
            this.cboxGanzaussen.Input = SuperControls.InputTyp.BOOLEAN;
            this.cboxGanzaussen.Location = new System.Drawing.Point(12, 54);
            this.cboxGanzaussen.Margin = new System.Windows.Forms.Padding(6);
            this.cboxGanzaussen.Name = "cboxGanzaussen";
            this.cboxGanzaussen.NumericRange = null;
            this.cboxGanzaussen.Size = new System.Drawing.Size(490, 23);
            this.cboxGanzaussen.SText = "Allerunterste lage";
            this.cboxGanzaussen.TabIndex = 43;
            this.cboxGanzaussen.XmlAdresse = "Rf.outher";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(7, 161);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(109, 15);
            this.label7.TabIndex = 59;
            this.label7.Text = "Bewehrungsmenge";
            // 
            // labelAsUnit
            // 
            this.labelAsUnit.AutoSize = true;
            this.labelAsUnit.Location = new System.Drawing.Point(232, 161);
            this.labelAsUnit.Name = "labelAsUnit";
            this.labelAsUnit.Size = new System.Drawing.Size(85, 15);
            this.labelAsUnit.TabIndex = 61;
            this.labelAsUnit.Text = "mm²/m | in²/ft";
            // 
            // AsLabel
            // 
            this.AsLabel.AutoSize = true;
            this.AsLabel.Location = new System.Drawing.Point(200, 161);
            this.AsLabel.Name = "AsLabel";
            this.AsLabel.Size = new System.Drawing.Size(25, 15);
            this.AsLabel.TabIndex = 62;
            this.AsLabel.Text = "785";
            // 
            // cbLageKopieren
            // 
            this.cbLageKopieren.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.cbLageKopieren.EingabefehlerVerbergen = false;
            this.cbLageKopieren.EmptyInputOK = Melmeren.Bool.NEIN;
            this.cbLageKopieren.FactorImperialToSI = null;
            this.cbLageKopieren.FehlerAufgetreten = false;
            this.cbLageKopieren.HatSuchtaste = false;
            this.cbLageKopieren.Input = SuperControls.InputTyp.BOOLEAN;
            this.cbLageKopieren.Location = new System.Drawing.Point(12, 429);
            this.cbLageKopieren.Margin = new System.Windows.Forms.Padding(6);
            this.cbLageKopieren.Name = "cbLageKopieren";
            this.cbLageKopieren.NumericRange = null;
            this.cbLageKopieren.Size = new System.Drawing.Size(490, 23);
            this.cbLageKopieren.SText = "Bewehrungslage kopieren";
            this.cbLageKopieren.TabIndex = 64;
            this.cbLageKopieren.XmlAdresse = "Rf.lageKopieren";
            // 
            // gbZusatzbew
            // 
            this.gbZusatzbew.Controls.Add(this.superCombo1);
            this.gbZusatzbew.Controls.Add(this.label1);
            this.gbZusatzbew.Controls.Add(this.btnCSVtemplate);
            this.gbZusatzbew.Controls.Add(this.label10);
            this.gbZusatzbew.Controls.Add(this.tbNBBposPfad);
            this.gbZusatzbew.Controls.Add(this.label27);
            this.gbZusatzbew.Controls.Add(this.tbNBBstartpos);
            this.gbZusatzbew.Eckenradius = 20;
            this.gbZusatzbew.KopfzeileInnenabstand = 16;
            this.gbZusatzbew.Kopfzeilenhoehe = 25;
            this.gbZusatzbew.Location = new System.Drawing.Point(10, 470);
            this.gbZusatzbew.Margin = new System.Windows.Forms.Padding(16);
            this.gbZusatzbew.Name = "gbZusatzbew";
            this.gbZusatzbew.Padding = new System.Windows.Forms.Padding(16, 41, 16, 16);
            this.gbZusatzbew.Rahmendicke = 1;
            this.gbZusatzbew.Size = new System.Drawing.Size(641, 137);
            this.gbZusatzbew.TabIndex = 68;
            this.gbZusatzbew.Text = "Zusatzbewehrung";
            // 
            // superCombo1
            // 
            this.superCombo1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.superCombo1.EingabefehlerVerbergen = false;
            this.superCombo1.EmptyInputOK = Melmeren.Bool.NEIN;
            this.superCombo1.FactorImperialToSI = null;
            this.superCombo1.FehlerAufgetreten = false;
            this.superCombo1.Font = new System.Drawing.Font("Segoe UI Variable Display", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.superCombo1.HatSuchtaste = false;
            this.superCombo1.Input = SuperControls.InputTyp.BOOLEAN;
            this.superCombo1.Location = new System.Drawing.Point(7, 84);
            this.superCombo1.Margin = new System.Windows.Forms.Padding(6);
            this.superCombo1.Name = "superCombo1";
            this.superCombo1.NumericRange = null;
            this.superCombo1.Size = new System.Drawing.Size(404, 23);
            this.superCombo1.SText = "Sortiere nach Länge für Stabpositionsvergabe";
            this.superCombo1.TabIndex = 82;
            this.superCombo1.Tag = "0";
            this.superCombo1.XmlAdresse = "Rf.sortnbblenFuerPos";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Segoe UI Variable Display", 9F);
            this.label1.Location = new System.Drawing.Point(155, 32);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(73, 15);
            this.label1.TabIndex = 81;
            this.label1.Text = "Stabposition";
            // 
            // btnCSVtemplate
            // 
            this.btnCSVtemplate.Location = new System.Drawing.Point(527, 27);
            this.btnCSVtemplate.Margin = new System.Windows.Forms.Padding(6);
            this.btnCSVtemplate.Name = "btnCSVtemplate";
            this.btnCSVtemplate.Size = new System.Drawing.Size(105, 23);
            this.btnCSVtemplate.TabIndex = 80;
            this.btnCSVtemplate.Text = "Vorlage";
            this.btnCSVtemplate.UseVisualStyleBackColor = true;
            this.btnCSVtemplate.Click += new System.EventHandler(this.btnCSVtemplate_Click);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(7, 54);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(97, 15);
            this.label10.TabIndex = 79;
            this.label10.Text = "Anfangsnummer";
            // 
            // tbNBBposPfad
            // 
            this.tbNBBposPfad.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.tbNBBposPfad.EingabefehlerVerbergen = false;
            this.tbNBBposPfad.EmptyInputOK = Melmeren.Bool.JA;
            this.tbNBBposPfad.FactorImperialToSI = null;
            this.tbNBBposPfad.FehlerAufgetreten = false;
            this.tbNBBposPfad.HatSuchtaste = true;
            this.tbNBBposPfad.Input = SuperControls.InputTyp.NICHTS_Ohne_AUSWAHL_MARKIEREN;
            this.tbNBBposPfad.Location = new System.Drawing.Point(241, 51);
            this.tbNBBposPfad.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.tbNBBposPfad.Name = "tbNBBposPfad";
            this.tbNBBposPfad.NumericRange = "";
            this.tbNBBposPfad.Size = new System.Drawing.Size(394, 24);
            this.tbNBBposPfad.SText = "";
            this.tbNBBposPfad.TabIndex = 69;
            this.tbNBBposPfad.Tag = "";
            this.tbNBBposPfad.XmlAdresse = "Rf.nbbposPfad";
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Font = new System.Drawing.Font("Segoe UI Variable Display", 9F);
            this.label27.Location = new System.Drawing.Point(241, 32);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(197, 15);
            this.label27.TabIndex = 67;
            this.label27.Text = "Dateipfad von Stabpositionsvergabe";
            // 
            // tbNBBstartpos
            // 
            this.tbNBBstartpos.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.tbNBBstartpos.EingabefehlerVerbergen = false;
            this.tbNBBstartpos.EmptyInputOK = Melmeren.Bool.NEIN;
            this.tbNBBstartpos.FactorImperialToSI = null;
            this.tbNBBstartpos.FehlerAufgetreten = false;
            this.tbNBBstartpos.HatSuchtaste = false;
            this.tbNBBstartpos.Input = SuperControls.InputTyp.INT;
            this.tbNBBstartpos.Location = new System.Drawing.Point(157, 51);
            this.tbNBBstartpos.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.tbNBBstartpos.Name = "tbNBBstartpos";
            this.tbNBBstartpos.NumericRange = "1;10000";
            this.tbNBBstartpos.Size = new System.Drawing.Size(71, 24);
            this.tbNBBstartpos.SText = "";
            this.tbNBBstartpos.TabIndex = 68;
            this.tbNBBstartpos.Tag = "1";
            this.tbNBBstartpos.XmlAdresse = "Rf.nbbstartpos";
            // 
            // gbGrundbew
            // 
            this.gbGrundbew.Controls.Add(this.label6);
            this.gbGrundbew.Controls.Add(this.comboStabgroessen);
            this.gbGrundbew.Controls.Add(this.label72);
            this.gbGrundbew.Controls.Add(this.AsLabel);
            this.gbGrundbew.Controls.Add(this.labelDsUnit);
            this.gbGrundbew.Controls.Add(this.labelAsUnit);
            this.gbGrundbew.Controls.Add(this.tbStababstand);
            this.gbGrundbew.Controls.Add(this.label7);
            this.gbGrundbew.Controls.Add(this.label5);
            this.gbGrundbew.Controls.Add(this.labelAbstandUnit);
            this.gbGrundbew.Controls.Add(this.pict);
            this.gbGrundbew.Eckenradius = 20;
            this.gbGrundbew.KopfzeileInnenabstand = 16;
            this.gbGrundbew.Kopfzeilenhoehe = 25;
            this.gbGrundbew.Location = new System.Drawing.Point(10, 202);
            this.gbGrundbew.Margin = new System.Windows.Forms.Padding(16);
            this.gbGrundbew.Name = "gbGrundbew";
            this.gbGrundbew.Padding = new System.Windows.Forms.Padding(16, 41, 16, 16);
            this.gbGrundbew.Rahmendicke = 1;
            this.gbGrundbew.Size = new System.Drawing.Size(641, 214);
            this.gbGrundbew.TabIndex = 69;
            this.gbGrundbew.Text = "Grundbewehrung";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Segoe UI Variable Display", 20.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new System.Drawing.Point(7, 40);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(225, 37);
            this.label6.TabIndex = 58;
            this.label6.Text = "Grundbewehrung";
            // 
            // gbStoss
            // 
            this.gbStoss.Controls.Add(this.labelStosslaenge);
            this.gbStoss.Controls.Add(this.autostoss);
            this.gbStoss.Controls.Add(this.stosslaenge);
            this.gbStoss.Controls.Add(this.labelStosslaengeUnit);
            this.gbStoss.Eckenradius = 20;
            this.gbStoss.KopfzeileInnenabstand = 16;
            this.gbStoss.Kopfzeilenhoehe = 25;
            this.gbStoss.Location = new System.Drawing.Point(10, 86);
            this.gbStoss.Margin = new System.Windows.Forms.Padding(16);
            this.gbStoss.Name = "gbStoss";
            this.gbStoss.Padding = new System.Windows.Forms.Padding(16, 41, 16, 16);
            this.gbStoss.Rahmendicke = 1;
            this.gbStoss.Size = new System.Drawing.Size(641, 104);
            this.gbStoss.TabIndex = 70;
            this.gbStoss.Text = "Übergreifungsstoß";
            // 
            // gboxPlan
            // 
            this.gboxPlan.Controls.Add(this.tboxPlanNr_OV);
            this.gboxPlan.Controls.Add(this.label3);
            this.gboxPlan.Controls.Add(this.tboxPlanNr_RO);
            this.gboxPlan.Controls.Add(this.label29);
            this.gboxPlan.Controls.Add(this.tboxPlannote);
            this.gboxPlan.Controls.Add(this.label2);
            this.gboxPlan.Controls.Add(this.tboxPlanIndex);
            this.gboxPlan.Controls.Add(this.label26);
            this.gboxPlan.Eckenradius = 20;
            this.gboxPlan.KopfzeileInnenabstand = 16;
            this.gboxPlan.Kopfzeilenhoehe = 25;
            this.gboxPlan.Location = new System.Drawing.Point(10, 620);
            this.gboxPlan.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.gboxPlan.Name = "gboxPlan";
            this.gboxPlan.Padding = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.gboxPlan.Rahmendicke = 1;
            this.gboxPlan.Size = new System.Drawing.Size(641, 138);
            this.gboxPlan.TabIndex = 71;
            this.gboxPlan.Text = "Plan";
            // 
            // tboxPlanNr_OV
            // 
            this.tboxPlanNr_OV.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.tboxPlanNr_OV.EingabefehlerVerbergen = false;
            this.tboxPlanNr_OV.EmptyInputOK = Melmeren.Bool.JA;
            this.tboxPlanNr_OV.FactorImperialToSI = null;
            this.tboxPlanNr_OV.FehlerAufgetreten = false;
            this.tboxPlanNr_OV.HatSuchtaste = false;
            this.tboxPlanNr_OV.Input = SuperControls.InputTyp.NICHTS_Ohne_AUSWAHL_MARKIEREN;
            this.tboxPlanNr_OV.Location = new System.Drawing.Point(376, 102);
            this.tboxPlanNr_OV.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.tboxPlanNr_OV.Name = "tboxPlanNr_OV";
            this.tboxPlanNr_OV.NumericRange = "";
            this.tboxPlanNr_OV.Size = new System.Drawing.Size(257, 24);
            this.tboxPlanNr_OV.SText = "";
            this.tboxPlanNr_OV.TabIndex = 90;
            this.tboxPlanNr_OV.Tag = "";
            this.tboxPlanNr_OV.XmlAdresse = "Rf.planNr_OV";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Segoe UI Variable Display", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(376, 83);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(106, 15);
            this.label3.TabIndex = 89;
            this.label3.Text = "Übersichtsplan-Nr.";
            // 
            // tboxPlanNr_RO
            // 
            this.tboxPlanNr_RO.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.tboxPlanNr_RO.EingabefehlerVerbergen = false;
            this.tboxPlanNr_RO.EmptyInputOK = Melmeren.Bool.JA;
            this.tboxPlanNr_RO.FactorImperialToSI = null;
            this.tboxPlanNr_RO.FehlerAufgetreten = false;
            this.tboxPlanNr_RO.HatSuchtaste = false;
            this.tboxPlanNr_RO.Input = SuperControls.InputTyp.NICHTS_Ohne_AUSWAHL_MARKIEREN;
            this.tboxPlanNr_RO.Location = new System.Drawing.Point(7, 102);
            this.tboxPlanNr_RO.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.tboxPlanNr_RO.Name = "tboxPlanNr_RO";
            this.tboxPlanNr_RO.NumericRange = "";
            this.tboxPlanNr_RO.Size = new System.Drawing.Size(257, 24);
            this.tboxPlanNr_RO.SText = "";
            this.tboxPlanNr_RO.TabIndex = 87;
            this.tboxPlanNr_RO.Tag = "";
            this.tboxPlanNr_RO.XmlAdresse = "Rf.planNr_RO";
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Font = new System.Drawing.Font("Segoe UI Variable Display", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label29.Location = new System.Drawing.Point(7, 83);
            this.label29.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(89, 15);
            this.label29.TabIndex = 86;
            this.label29.Text = "Rolloutplan-Nr.";
            // 
            // tboxPlannote
            // 
            this.tboxPlannote.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.tboxPlannote.EingabefehlerVerbergen = false;
            this.tboxPlannote.EmptyInputOK = Melmeren.Bool.JA;
            this.tboxPlannote.FactorImperialToSI = null;
            this.tboxPlannote.FehlerAufgetreten = false;
            this.tboxPlannote.HatSuchtaste = false;
            this.tboxPlannote.Input = SuperControls.InputTyp.GITEM_KEY_BOTTOM;
            this.tboxPlannote.Location = new System.Drawing.Point(375, 50);
            this.tboxPlannote.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.tboxPlannote.Name = "tboxPlannote";
            this.tboxPlannote.NumericRange = "";
            this.tboxPlannote.Size = new System.Drawing.Size(257, 24);
            this.tboxPlannote.SText = "";
            this.tboxPlannote.TabIndex = 69;
            this.tboxPlannote.Tag = "";
            this.tboxPlannote.XmlAdresse = "Rf.plannote";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Segoe UI Variable Display", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(375, 31);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(83, 15);
            this.label2.TabIndex = 67;
            this.label2.Text = "Anmerkungen";
            // 
            // tboxPlanIndex
            // 
            this.tboxPlanIndex.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.tboxPlanIndex.EingabefehlerVerbergen = false;
            this.tboxPlanIndex.EmptyInputOK = Melmeren.Bool.JA;
            this.tboxPlanIndex.FactorImperialToSI = null;
            this.tboxPlanIndex.FehlerAufgetreten = false;
            this.tboxPlanIndex.HatSuchtaste = false;
            this.tboxPlanIndex.Input = SuperControls.InputTyp.GITEM_KEY_BOTTOM;
            this.tboxPlanIndex.Location = new System.Drawing.Point(7, 50);
            this.tboxPlanIndex.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.tboxPlanIndex.Name = "tboxPlanIndex";
            this.tboxPlanIndex.NumericRange = "";
            this.tboxPlanIndex.Size = new System.Drawing.Size(71, 24);
            this.tboxPlanIndex.SText = "";
            this.tboxPlanIndex.TabIndex = 68;
            this.tboxPlanIndex.Tag = "-";
            this.tboxPlanIndex.XmlAdresse = "Rf.planindex";
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(7, 31);
            this.label26.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(58, 15);
            this.label26.TabIndex = 66;
            this.label26.Text = "Planindex";
            // 
            // GrundBewDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(673, 773);
            this.ControlBox = false;
            this.Controls.Add(this.gboxPlan);
            this.Controls.Add(this.gbStoss);
            this.Controls.Add(this.gbGrundbew);
            this.Controls.Add(this.gbZusatzbew);
            this.Controls.Add(this.cbLageKopieren);
            this.Controls.Add(this.info);
            this.Controls.Add(this.cboxGanzaussen);
            this.Name = "GrundBewDlg";
            this.Tag = "Slab";
            this.Text = "Bewehrungslage";
            this.Load += new System.EventHandler(this.GrundBewDlg_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pict)).EndInit();
            this.gbZusatzbew.ResumeLayout(false);
            this.gbZusatzbew.PerformLayout();
            this.gbGrundbew.ResumeLayout(false);
            this.gbGrundbew.PerformLayout();
            this.gbStoss.ResumeLayout(false);
            this.gbStoss.PerformLayout();
            this.gboxPlan.ResumeLayout(false);
            this.gboxPlan.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private SuperControls.SuperCombo autostoss;
        private System.Windows.Forms.Label labelDsUnit;
        private System.Windows.Forms.Label label72;
        private SuperControls.SuperCombo comboStabgroessen;
        private System.Windows.Forms.Label labelAbstandUnit;
        private System.Windows.Forms.Label label5;
        private SuperControls.SuperCombo tbStababstand;
        private System.Windows.Forms.Label info;
        private System.Windows.Forms.Label labelStosslaenge;
        private SuperControls.SuperCombo stosslaenge;
        private System.Windows.Forms.Label labelStosslaengeUnit;
        private System.Windows.Forms.PictureBox pict;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label labelAsUnit;
        private System.Windows.Forms.Label AsLabel;
        internal SuperControls.SuperCombo cboxGanzaussen;
        internal SuperControls.SuperCombo cbLageKopieren;
        private Kartenpanel gbZusatzbew;
        private System.Windows.Forms.Label label10;
        internal SuperControls.SuperCombo tbNBBposPfad;
        private System.Windows.Forms.Label label27;
        internal SuperControls.SuperCombo tbNBBstartpos;
        private Kartenpanel gbGrundbew;
        private System.Windows.Forms.Label label6;
        private Kartenpanel gbStoss;
        private AbrundbareTaste btnCSVtemplate;
        private System.Windows.Forms.Label label1;
        private Kartenpanel gboxPlan;
        internal SuperControls.SuperCombo tboxPlanNr_RO;
        private System.Windows.Forms.Label label29;
        internal SuperControls.SuperCombo tboxPlannote;
        private System.Windows.Forms.Label label2;
        internal SuperControls.SuperCombo tboxPlanIndex;
        private System.Windows.Forms.Label label26;
        internal SuperControls.SuperCombo tboxPlanNr_OV;
        private System.Windows.Forms.Label label3;
        private SuperControls.SuperCombo superCombo1;
    }
}
