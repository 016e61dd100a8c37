namespace ZalbeVel {
    partial class MelmerenEinstellungEweitert {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ToolStripMenuItem tsmiMaschinendateienImportquellordnerOeffnen;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MelmerenEinstellungEweitert));
            this.ok = new ZalbeVel.AbrundbareTaste();
            this.cbIfc = new System.Windows.Forms.CheckBox();
            this.gbIFC = new ZalbeVel.Kartenpanel();
            this.lbLenDimPrecision = new System.Windows.Forms.Label();
            this.cBoxLaengenmaszNachkommastl = new SuperControls.SuperCombo();
            this.cBoxIfcBetonstahlmattenMitImportieren = new System.Windows.Forms.CheckBox();
            this.cBoxIfcWallImport = new System.Windows.Forms.CheckBox();
            this.lbIfcStabAusrichtToleranz = new System.Windows.Forms.Label();
            this.tbIfcStabAusrichtToleranz = new SuperControls.SuperCombo();
            this.label5 = new System.Windows.Forms.Label();
            this.comboIfcLagenGrpsverfahren = new System.Windows.Forms.ComboBox();
            this.cbSetPlane = new System.Windows.Forms.CheckBox();
            this.cbUsePlaneInput = new System.Windows.Forms.CheckBox();
            this.btnWarn = new ZalbeVel.AbrundbareTaste();
            this.labelIfcDatei = new System.Windows.Forms.Label();
            this.btnIfcImport = new ZalbeVel.AbrundbareTaste();
            this.kontextmenue = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiIfcDateiverzeichnisOeffner = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiMaschinendateienImportquellordnerOeffnen = new System.Windows.Forms.ToolStripMenuItem();
            this.unsicherModus = new System.Windows.Forms.CheckBox();
            this.toolTipEw = new System.Windows.Forms.ToolTip(this.components);
            this.cBoxFixOffset = new System.Windows.Forms.CheckBox();
            this.btnMaschinendateienImportquellordnerErstellen = new ZalbeVel.AbrundbareTaste();
            this.tbPlattendrewinkel = new ZalbeVel.AbrundbareBox();
            this.tbRollsymFaktor = new ZalbeVel.AbrundbareBox();
            this.nrUpDwnFuehrendeNullen = new System.Windows.Forms.NumericUpDown();
            this.dimMRoundTargetMultiple = new SuperControls.SuperCombo();
            this.cboxDickeStablinie = new System.Windows.Forms.CheckBox();
            this.tbBewbeschriftungsfaktor = new ZalbeVel.AbrundbareBox();
            this.gbGeom = new ZalbeVel.Kartenpanel();
            this.label1 = new System.Windows.Forms.Label();
            this.btnShowPlaneAnglesDetails = new ZalbeVel.AbrundbareTaste();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.labBogenSeg = new System.Windows.Forms.Label();
            this.labRangeBogenSeg = new System.Windows.Forms.Label();
            this.tbBogenSeg = new ZalbeVel.AbrundbareBox();
            this.label6 = new System.Windows.Forms.Label();
            this.labRollsymbolfaktor = new System.Windows.Forms.Label();
            this.cbNutztTepPoly = new System.Windows.Forms.CheckBox();
            this.cBoxPlanMitTecImp = new System.Windows.Forms.CheckBox();
            this.gbTecImport = new ZalbeVel.Kartenpanel();
            this.lbBandoffset = new System.Windows.Forms.Label();
            this.btnMaschinendateienImportieren = new ZalbeVel.AbrundbareTaste();
            this.gBoxEinbau = new System.Windows.Forms.GroupBox();
            this.gBoxBY = new System.Windows.Forms.GroupBox();
            this.radBtnBYbekommt2 = new System.Windows.Forms.RadioButton();
            this.radBtnBY1 = new System.Windows.Forms.RadioButton();
            this.gBoxTY = new System.Windows.Forms.GroupBox();
            this.radBtnTY4 = new System.Windows.Forms.RadioButton();
            this.radBtnTYbekommt3 = new System.Windows.Forms.RadioButton();
            this.gbBamRoll = new ZalbeVel.Kartenpanel();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.lbRundungAufVielfaches = new System.Windows.Forms.Label();
            this.gboxFormats = new ZalbeVel.Kartenpanel();
            this.lbX_VorBewbeschriftung = new System.Windows.Forms.Label();
            this.lbBewbeschriftung = new System.Windows.Forms.Label();
            this.gbIFC.SuspendLayout();
            this.kontextmenue.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nrUpDwnFuehrendeNullen)).BeginInit();
            this.gbGeom.SuspendLayout();
            this.gbTecImport.SuspendLayout();
            this.gBoxEinbau.SuspendLayout();
            this.gBoxBY.SuspendLayout();
            this.gBoxTY.SuspendLayout();
            this.gbBamRoll.SuspendLayout();
            this.gboxFormats.SuspendLayout();
            this.SuspendLayout();
            // 
            // ok
            // 
            this.ok.Eckenradius = 15;
            this.ok.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ok.Location = new System.Drawing.Point(402, 532);
            this.ok.Margin = new System.Windows.Forms.Padding(6);
            this.ok.Name = "ok";
            this.ok.Rahmendicke = 1;
            this.ok.Size = new System.Drawing.Size(174, 23);
            this.ok.TabIndex = 1;
            this.ok.Text = "OK";
            this.ok.UseVisualStyleBackColor = true;
            this.ok.Click += new System.EventHandler(this.ok_Click);
            // 
            // cbIfc
            // 
            this.cbIfc.AutoSize = true;
            this.cbIfc.Location = new System.Drawing.Point(224, 266);
            this.cbIfc.Margin = new System.Windows.Forms.Padding(6);
            this.cbIfc.Name = "cbIfc";
            this.cbIfc.Size = new System.Drawing.Size(50, 19);
            this.cbIfc.TabIndex = 43;
            this.cbIfc.Tag = "Erweitert.ifcPlanung";
            this.cbIfc.Text = "1573";
            this.cbIfc.UseVisualStyleBackColor = true;
            this.cbIfc.CheckedChanged += new System.EventHandler(this.cbIfc_CheckedChanged);
            this.cbIfc.CheckStateChanged += new System.EventHandler(this.cbIfc_CheckStateChanged);
            // 
            // gbIFC
            // 
            this.gbIFC.Controls.Add(this.lbLenDimPrecision);
            this.gbIFC.Controls.Add(this.cBoxLaengenmaszNachkommastl);
            this.gbIFC.Controls.Add(this.cBoxIfcBetonstahlmattenMitImportieren);
            this.gbIFC.Controls.Add(this.cBoxIfcWallImport);
            this.gbIFC.Controls.Add(this.lbIfcStabAusrichtToleranz);
            this.gbIFC.Controls.Add(this.tbIfcStabAusrichtToleranz);
            this.gbIFC.Controls.Add(this.label5);
            this.gbIFC.Controls.Add(this.comboIfcLagenGrpsverfahren);
            this.gbIFC.Controls.Add(this.cbSetPlane);
            this.gbIFC.Controls.Add(this.cbUsePlaneInput);
            this.gbIFC.Controls.Add(this.btnWarn);
            this.gbIFC.Controls.Add(this.labelIfcDatei);
            this.gbIFC.Controls.Add(this.btnIfcImport);
            this.gbIFC.Eckenradius = 20;
            this.gbIFC.KopfzeileInnenabstand = 16;
            this.gbIFC.Kopfzeilenhoehe = 25;
            this.gbIFC.Location = new System.Drawing.Point(217, 287);
            this.gbIFC.Margin = new System.Windows.Forms.Padding(6);
            this.gbIFC.Name = "gbIFC";
            this.gbIFC.Padding = new System.Windows.Forms.Padding(6);
            this.gbIFC.Rahmendicke = 1;
            this.gbIFC.Size = new System.Drawing.Size(364, 239);
            this.gbIFC.TabIndex = 44;
            this.gbIFC.Text = "IFC";
            // 
            // lbLenDimPrecision
            // 
            this.lbLenDimPrecision.AutoSize = true;
            this.lbLenDimPrecision.Location = new System.Drawing.Point(7, 130);
            this.lbLenDimPrecision.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbLenDimPrecision.Name = "lbLenDimPrecision";
            this.lbLenDimPrecision.Size = new System.Drawing.Size(31, 15);
            this.lbLenDimPrecision.TabIndex = 68;
            this.lbLenDimPrecision.Text = "1273";
            // 
            // cBoxLaengenmaszNachkommastl
            // 
            this.cBoxLaengenmaszNachkommastl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.cBoxLaengenmaszNachkommastl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cBoxLaengenmaszNachkommastl.EingabefehlerVerbergen = false;
            this.cBoxLaengenmaszNachkommastl.EmptyInputOK = Melmeren.Bool.falsch;
            this.cBoxLaengenmaszNachkommastl.FactorImperialToSI = null;
            this.cBoxLaengenmaszNachkommastl.FehlerAufgetreten = false;
            this.cBoxLaengenmaszNachkommastl.HatSuchtaste = false;
            this.cBoxLaengenmaszNachkommastl.Input = SuperControls.InputTyp.Ganzzahl;
            this.cBoxLaengenmaszNachkommastl.Location = new System.Drawing.Point(7, 149);
            this.cBoxLaengenmaszNachkommastl.Margin = new System.Windows.Forms.Padding(7);
            this.cBoxLaengenmaszNachkommastl.Name = "cBoxLaengenmaszNachkommastl";
            this.cBoxLaengenmaszNachkommastl.NumericRange = "";
            this.cBoxLaengenmaszNachkommastl.Padding = new System.Windows.Forms.Padding(1, 1, 0, 0);
            this.cBoxLaengenmaszNachkommastl.Size = new System.Drawing.Size(134, 23);
            this.cBoxLaengenmaszNachkommastl.SText = "";
            this.cBoxLaengenmaszNachkommastl.TabIndex = 67;
            this.cBoxLaengenmaszNachkommastl.Tag = "0";
            this.cBoxLaengenmaszNachkommastl.XmlAdresse = "Erweitert.ifcLenDimPrecision";
            // 
            // cBoxIfcBetonstahlmattenMitImportieren
            // 
            this.cBoxIfcBetonstahlmattenMitImportieren.AutoSize = true;
            this.cBoxIfcBetonstahlmattenMitImportieren.Location = new System.Drawing.Point(208, 40);
            this.cBoxIfcBetonstahlmattenMitImportieren.Margin = new System.Windows.Forms.Padding(6);
            this.cBoxIfcBetonstahlmattenMitImportieren.Name = "cBoxIfcBetonstahlmattenMitImportieren";
            this.cBoxIfcBetonstahlmattenMitImportieren.Size = new System.Drawing.Size(140, 19);
            this.cBoxIfcBetonstahlmattenMitImportieren.TabIndex = 61;
            this.cBoxIfcBetonstahlmattenMitImportieren.Tag = "";
            this.cBoxIfcBetonstahlmattenMitImportieren.Text = "+ IfcReinforcingMesh";
            this.toolTipEw.SetToolTip(this.cBoxIfcBetonstahlmattenMitImportieren, "263");
            this.cBoxIfcBetonstahlmattenMitImportieren.UseVisualStyleBackColor = true;
            this.cBoxIfcBetonstahlmattenMitImportieren.CheckedChanged += new System.EventHandler(this.cBoxIfcBetonstahlmattenMitImportieren_CheckedChanged);
            // 
            // cBoxIfcWallImport
            // 
            this.cBoxIfcWallImport.AutoSize = true;
            this.cBoxIfcWallImport.Location = new System.Drawing.Point(9, 40);
            this.cBoxIfcWallImport.Margin = new System.Windows.Forms.Padding(6);
            this.cBoxIfcWallImport.Name = "cBoxIfcWallImport";
            this.cBoxIfcWallImport.Size = new System.Drawing.Size(62, 19);
            this.cBoxIfcWallImport.TabIndex = 60;
            this.cBoxIfcWallImport.Tag = "";
            this.cBoxIfcWallImport.Text = "IfcWall";
            this.toolTipEw.SetToolTip(this.cBoxIfcWallImport, "1071");
            this.cBoxIfcWallImport.UseVisualStyleBackColor = true;
            this.cBoxIfcWallImport.CheckedChanged += new System.EventHandler(this.cBoxIfcWallImport_CheckedChanged);
            this.cBoxIfcWallImport.Click += new System.EventHandler(this.cBoxIfcWallImport_Click);
            // 
            // lbIfcStabAusrichtToleranz
            // 
            this.lbIfcStabAusrichtToleranz.AutoSize = true;
            this.lbIfcStabAusrichtToleranz.Location = new System.Drawing.Point(49, 100);
            this.lbIfcStabAusrichtToleranz.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lbIfcStabAusrichtToleranz.Name = "lbIfcStabAusrichtToleranz";
            this.lbIfcStabAusrichtToleranz.Size = new System.Drawing.Size(31, 15);
            this.lbIfcStabAusrichtToleranz.TabIndex = 59;
            this.lbIfcStabAusrichtToleranz.Text = "1850";
            this.toolTipEw.SetToolTip(this.lbIfcStabAusrichtToleranz, "1850");
            // 
            // tbIfcStabAusrichtToleranz
            // 
            this.tbIfcStabAusrichtToleranz.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tbIfcStabAusrichtToleranz.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.tbIfcStabAusrichtToleranz.EingabefehlerVerbergen = false;
            this.tbIfcStabAusrichtToleranz.EmptyInputOK = Melmeren.Bool.falsch;
            this.tbIfcStabAusrichtToleranz.FactorImperialToSI = "25.4";
            this.tbIfcStabAusrichtToleranz.FehlerAufgetreten = false;
            this.tbIfcStabAusrichtToleranz.HatSuchtaste = false;
            this.tbIfcStabAusrichtToleranz.Input = SuperControls.InputTyp.Kommazahl;
            this.tbIfcStabAusrichtToleranz.Location = new System.Drawing.Point(9, 98);
            this.tbIfcStabAusrichtToleranz.Margin = new System.Windows.Forms.Padding(7);
            this.tbIfcStabAusrichtToleranz.Name = "tbIfcStabAusrichtToleranz";
            this.tbIfcStabAusrichtToleranz.NumericRange = "0;26";
            this.tbIfcStabAusrichtToleranz.Padding = new System.Windows.Forms.Padding(1, 1, 0, 0);
            this.tbIfcStabAusrichtToleranz.Size = new System.Drawing.Size(36, 23);
            this.tbIfcStabAusrichtToleranz.SText = "";
            this.tbIfcStabAusrichtToleranz.TabIndex = 58;
            this.tbIfcStabAusrichtToleranz.Tag = "0";
            this.tbIfcStabAusrichtToleranz.XmlAdresse = "Erweitert.stabAusrichtTol";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(151, 130);
            this.label5.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(31, 15);
            this.label5.TabIndex = 57;
            this.label5.Text = "1849";
            this.toolTipEw.SetToolTip(this.label5, "Lagen Zuordnungsverfahren");
            // 
            // comboIfcLagenGrpsverfahren
            // 
            this.comboIfcLagenGrpsverfahren.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboIfcLagenGrpsverfahren.FormattingEnabled = true;
            this.comboIfcLagenGrpsverfahren.Location = new System.Drawing.Point(151, 149);
            this.comboIfcLagenGrpsverfahren.Name = "comboIfcLagenGrpsverfahren";
            this.comboIfcLagenGrpsverfahren.Size = new System.Drawing.Size(209, 23);
            this.comboIfcLagenGrpsverfahren.TabIndex = 56;
            // 
            // cbSetPlane
            // 
            this.cbSetPlane.AutoSize = true;
            this.cbSetPlane.Location = new System.Drawing.Point(9, 69);
            this.cbSetPlane.Margin = new System.Windows.Forms.Padding(6);
            this.cbSetPlane.Name = "cbSetPlane";
            this.cbSetPlane.Size = new System.Drawing.Size(74, 19);
            this.cbSetPlane.TabIndex = 50;
            this.cbSetPlane.Tag = "";
            this.cbSetPlane.Text = "Set Plane";
            this.cbSetPlane.UseVisualStyleBackColor = true;
            this.cbSetPlane.CheckedChanged += new System.EventHandler(this.cbSetPlane_CheckedChanged);
            // 
            // cbUsePlaneInput
            // 
            this.cbUsePlaneInput.AutoSize = true;
            this.cbUsePlaneInput.Location = new System.Drawing.Point(208, 69);
            this.cbUsePlaneInput.Margin = new System.Windows.Forms.Padding(6);
            this.cbUsePlaneInput.Name = "cbUsePlaneInput";
            this.cbUsePlaneInput.Size = new System.Drawing.Size(76, 19);
            this.cbUsePlaneInput.TabIndex = 55;
            this.cbUsePlaneInput.Tag = "";
            this.cbUsePlaneInput.Text = "➞  α, β, 𝛾";
            this.cbUsePlaneInput.UseVisualStyleBackColor = true;
            // 
            // btnWarn
            // 
            this.btnWarn.Eckenradius = 15;
            this.btnWarn.Enabled = false;
            this.btnWarn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnWarn.Location = new System.Drawing.Point(151, 187);
            this.btnWarn.Margin = new System.Windows.Forms.Padding(6);
            this.btnWarn.Name = "btnWarn";
            this.btnWarn.Rahmendicke = 1;
            this.btnWarn.Size = new System.Drawing.Size(209, 23);
            this.btnWarn.TabIndex = 46;
            this.btnWarn.Text = "285";
            this.btnWarn.UseVisualStyleBackColor = true;
            this.btnWarn.Click += new System.EventHandler(this.btnWarn_Click);
            // 
            // labelIfcDatei
            // 
            this.labelIfcDatei.AutoSize = true;
            this.labelIfcDatei.Location = new System.Drawing.Point(9, 210);
            this.labelIfcDatei.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labelIfcDatei.Name = "labelIfcDatei";
            this.labelIfcDatei.Size = new System.Drawing.Size(10, 15);
            this.labelIfcDatei.TabIndex = 45;
            this.labelIfcDatei.Text = ".";
            this.labelIfcDatei.Visible = false;
            // 
            // btnIfcImport
            // 
            this.btnIfcImport.ContextMenuStrip = this.kontextmenue;
            this.btnIfcImport.Eckenradius = 15;
            this.btnIfcImport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnIfcImport.Location = new System.Drawing.Point(7, 187);
            this.btnIfcImport.Margin = new System.Windows.Forms.Padding(6);
            this.btnIfcImport.Name = "btnIfcImport";
            this.btnIfcImport.Rahmendicke = 1;
            this.btnIfcImport.Size = new System.Drawing.Size(134, 23);
            this.btnIfcImport.TabIndex = 44;
            this.btnIfcImport.Text = IFC_Import;
            this.btnIfcImport.UseVisualStyleBackColor = true;
            this.btnIfcImport.Click += new System.EventHandler(this.btnIfcImport_Click);
            // 
            // kontextmenue
            // 
            this.kontextmenue.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiIfcDateiverzeichnisOeffner,
            this.tsmiMaschinendateienImportquellordnerOeffnen});
            this.kontextmenue.Name = "kontextmenue";
            this.kontextmenue.Size = new System.Drawing.Size(99, 48);
            this.kontextmenue.Opening += new System.ComponentModel.CancelEventHandler(this.kontextmenue_Opening);
            // 
            // tsmiIfcDateiverzeichnisOeffner
            // 
            this.tsmiIfcDateiverzeichnisOeffner.Name = "tsmiIfcDateiverzeichnisOeffner";
            this.tsmiIfcDateiverzeichnisOeffner.Size = new System.Drawing.Size(98, 22);
            this.tsmiIfcDateiverzeichnisOeffner.Text = "1414";
            this.tsmiIfcDateiverzeichnisOeffner.Click += new System.EventHandler(this.tsmiIfcDateiverzeichnisOeffner_Click);
            // 
            // tsmiMaschinendateienImportquellordnerOeffnen
            // 
            this.tsmiMaschinendateienImportquellordnerOeffnen.Name = "tsmiMaschinendateienImportquellordnerOeffnen";
            this.tsmiMaschinendateienImportquellordnerOeffnen.Size = new System.Drawing.Size(98, 22);
            this.tsmiMaschinendateienImportquellordnerOeffnen.Text = "1636";
            this.tsmiMaschinendateienImportquellordnerOeffnen.Click += new System.EventHandler(this.tsmiMaschinendateienImportquellordnerOeffnen_Click);
            // 
            // unsicherModus
            // 
            this.unsicherModus.AutoSize = true;
            this.unsicherModus.Location = new System.Drawing.Point(10, 532);
            this.unsicherModus.Margin = new System.Windows.Forms.Padding(6);
            this.unsicherModus.Name = "unsicherModus";
            this.unsicherModus.Size = new System.Drawing.Size(50, 19);
            this.unsicherModus.TabIndex = 45;
            this.unsicherModus.Tag = "unsicherModus";
            this.unsicherModus.Text = "1575";
            this.toolTipEw.SetToolTip(this.unsicherModus, "1576");
            this.unsicherModus.UseVisualStyleBackColor = true;
            this.unsicherModus.CheckStateChanged += new System.EventHandler(this.unsicherModus_CheckStateChanged);
            // 
            // toolTipEw
            // 
            this.toolTipEw.Tag = "";
            // 
            // cBoxFixOffset
            // 
            this.cBoxFixOffset.AutoSize = true;
            this.cBoxFixOffset.Checked = true;
            this.cBoxFixOffset.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cBoxFixOffset.Location = new System.Drawing.Point(10, 197);
            this.cBoxFixOffset.Name = "cBoxFixOffset";
            this.cBoxFixOffset.Size = new System.Drawing.Size(100, 19);
            this.cBoxFixOffset.TabIndex = 44;
            this.cBoxFixOffset.Text = "Min ↔ Max: 1.";
            this.toolTipEw.SetToolTip(this.cBoxFixOffset, "1634");
            this.cBoxFixOffset.UseVisualStyleBackColor = true;
            // 
            // btnMaschinendateienImportquellordnerErstellen
            // 
            this.btnMaschinendateienImportquellordnerErstellen.ContextMenuStrip = this.kontextmenue;
            this.btnMaschinendateienImportquellordnerErstellen.Eckenradius = 15;
            this.btnMaschinendateienImportquellordnerErstellen.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMaschinendateienImportquellordnerErstellen.Location = new System.Drawing.Point(6, 168);
            this.btnMaschinendateienImportquellordnerErstellen.Name = "btnMaschinendateienImportquellordnerErstellen";
            this.btnMaschinendateienImportquellordnerErstellen.Rahmendicke = 1;
            this.btnMaschinendateienImportquellordnerErstellen.Size = new System.Drawing.Size(176, 23);
            this.btnMaschinendateienImportquellordnerErstellen.TabIndex = 47;
            this.btnMaschinendateienImportquellordnerErstellen.Text = "1635";
            this.toolTipEw.SetToolTip(this.btnMaschinendateienImportquellordnerErstellen, "1638");
            this.btnMaschinendateienImportquellordnerErstellen.UseVisualStyleBackColor = true;
            this.btnMaschinendateienImportquellordnerErstellen.Click += new System.EventHandler(this.btnMaschinendateienImportquellordnerErstellen_Click);
            // 
            // tbPlattendrewinkel
            // 
            this.tbPlattendrewinkel.BackColor = System.Drawing.Color.Transparent;
            this.tbPlattendrewinkel.Eckenradius = 15;
            this.tbPlattendrewinkel.Location = new System.Drawing.Point(208, 57);
            this.tbPlattendrewinkel.Name = "tbPlattendrewinkel";
            this.tbPlattendrewinkel.Size = new System.Drawing.Size(117, 23);
            this.tbPlattendrewinkel.TabIndex = 55;
            this.tbPlattendrewinkel.Text = "NaN, NaN, NaN";
            this.toolTipEw.SetToolTip(this.tbPlattendrewinkel, "E.g Wall: 0.0, 90 | Default: NaN, NaN, NaN");
            this.tbPlattendrewinkel.Validating += new System.ComponentModel.CancelEventHandler(this.tbPlattendrewinkel_Validating);
            // 
            // tbRollsymFaktor
            // 
            this.tbRollsymFaktor.BackColor = System.Drawing.Color.Transparent;
            this.tbRollsymFaktor.Eckenradius = 15;
            this.tbRollsymFaktor.Location = new System.Drawing.Point(211, 40);
            this.tbRollsymFaktor.Name = "tbRollsymFaktor";
            this.tbRollsymFaktor.Size = new System.Drawing.Size(36, 23);
            this.tbRollsymFaktor.TabIndex = 53;
            this.tbRollsymFaktor.Text = "1";
            this.toolTipEw.SetToolTip(this.tbRollsymFaktor, "1739");
            this.tbRollsymFaktor.Validating += new System.ComponentModel.CancelEventHandler(this.tbRollsymFaktor_Validating);
            // 
            // nrUpDwnFuehrendeNullen
            // 
            this.nrUpDwnFuehrendeNullen.Location = new System.Drawing.Point(9, 71);
            this.nrUpDwnFuehrendeNullen.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.nrUpDwnFuehrendeNullen.Maximum = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.nrUpDwnFuehrendeNullen.Name = "nrUpDwnFuehrendeNullen";
            this.nrUpDwnFuehrendeNullen.ReadOnly = true;
            this.nrUpDwnFuehrendeNullen.Size = new System.Drawing.Size(39, 23);
            this.nrUpDwnFuehrendeNullen.TabIndex = 61;
            this.toolTipEw.SetToolTip(this.nrUpDwnFuehrendeNullen, "Leading zeros");
            // 
            // dimMRoundTargetMultiple
            // 
            this.dimMRoundTargetMultiple.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.dimMRoundTargetMultiple.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.dimMRoundTargetMultiple.EingabefehlerVerbergen = false;
            this.dimMRoundTargetMultiple.EmptyInputOK = Melmeren.Bool.wahr;
            this.dimMRoundTargetMultiple.FactorImperialToSI = null;
            this.dimMRoundTargetMultiple.FehlerAufgetreten = false;
            this.dimMRoundTargetMultiple.HatSuchtaste = false;
            this.dimMRoundTargetMultiple.Input = SuperControls.InputTyp.Bruchzahl;
            this.dimMRoundTargetMultiple.Location = new System.Drawing.Point(7, 121);
            this.dimMRoundTargetMultiple.Margin = new System.Windows.Forms.Padding(7);
            this.dimMRoundTargetMultiple.Name = "dimMRoundTargetMultiple";
            this.dimMRoundTargetMultiple.NumericRange = "";
            this.dimMRoundTargetMultiple.Padding = new System.Windows.Forms.Padding(1, 1, 0, 0);
            this.dimMRoundTargetMultiple.Size = new System.Drawing.Size(176, 23);
            this.dimMRoundTargetMultiple.SText = "";
            this.dimMRoundTargetMultiple.TabIndex = 63;
            this.dimMRoundTargetMultiple.Tag = "";
            this.toolTipEw.SetToolTip(this.dimMRoundTargetMultiple, "869");
            this.dimMRoundTargetMultiple.XmlAdresse = "Erweitert.dimMROUND";
            // 
            // cboxDickeStablinie
            // 
            this.cboxDickeStablinie.AutoSize = true;
            this.cboxDickeStablinie.Location = new System.Drawing.Point(7, 162);
            this.cboxDickeStablinie.Margin = new System.Windows.Forms.Padding(6);
            this.cboxDickeStablinie.Name = "cboxDickeStablinie";
            this.cboxDickeStablinie.Size = new System.Drawing.Size(50, 19);
            this.cboxDickeStablinie.TabIndex = 65;
            this.cboxDickeStablinie.Tag = "";
            this.cboxDickeStablinie.Text = "1870";
            this.toolTipEw.SetToolTip(this.cboxDickeStablinie, "1548");
            this.cboxDickeStablinie.UseVisualStyleBackColor = true;
            // 
            // tbBewbeschriftungsfaktor
            // 
            this.tbBewbeschriftungsfaktor.BackColor = System.Drawing.Color.Transparent;
            this.tbBewbeschriftungsfaktor.Eckenradius = 15;
            this.tbBewbeschriftungsfaktor.Location = new System.Drawing.Point(16, 40);
            this.tbBewbeschriftungsfaktor.Name = "tbBewbeschriftungsfaktor";
            this.tbBewbeschriftungsfaktor.Size = new System.Drawing.Size(36, 23);
            this.tbBewbeschriftungsfaktor.TabIndex = 66;
            this.tbBewbeschriftungsfaktor.Text = "1";
            this.toolTipEw.SetToolTip(this.tbBewbeschriftungsfaktor, "1908");
            this.tbBewbeschriftungsfaktor.Validating += new System.ComponentModel.CancelEventHandler(this.tbBewbeschriftungsfaktor_Validating);
            // 
            // gbGeom
            // 
            this.gbGeom.Controls.Add(this.label1);
            this.gbGeom.Controls.Add(this.btnShowPlaneAnglesDetails);
            this.gbGeom.Controls.Add(this.label3);
            this.gbGeom.Controls.Add(this.label2);
            this.gbGeom.Controls.Add(this.tbPlattendrewinkel);
            this.gbGeom.Controls.Add(this.labBogenSeg);
            this.gbGeom.Controls.Add(this.labRangeBogenSeg);
            this.gbGeom.Controls.Add(this.tbBogenSeg);
            this.gbGeom.Eckenradius = 20;
            this.gbGeom.KopfzeileInnenabstand = 16;
            this.gbGeom.Kopfzeilenhoehe = 25;
            this.gbGeom.Location = new System.Drawing.Point(217, 151);
            this.gbGeom.Margin = new System.Windows.Forms.Padding(16);
            this.gbGeom.Name = "gbGeom";
            this.gbGeom.Padding = new System.Windows.Forms.Padding(16, 41, 16, 16);
            this.gbGeom.Rahmendicke = 1;
            this.gbGeom.Size = new System.Drawing.Size(364, 107);
            this.gbGeom.TabIndex = 49;
            this.gbGeom.Text = "1446";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(244, 87);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(12, 15);
            this.label1.TabIndex = 58;
            this.label1.Text = "°";
            // 
            // btnShowPlaneAnglesDetails
            // 
            this.btnShowPlaneAnglesDetails.Eckenradius = 15;
            this.btnShowPlaneAnglesDetails.FlatAppearance.BorderSize = 0;
            this.btnShowPlaneAnglesDetails.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnShowPlaneAnglesDetails.Location = new System.Drawing.Point(334, 57);
            this.btnShowPlaneAnglesDetails.Margin = new System.Windows.Forms.Padding(6);
            this.btnShowPlaneAnglesDetails.Name = "btnShowPlaneAnglesDetails";
            this.btnShowPlaneAnglesDetails.Rahmendicke = 1;
            this.btnShowPlaneAnglesDetails.Size = new System.Drawing.Size(23, 23);
            this.btnShowPlaneAnglesDetails.TabIndex = 59;
            this.btnShowPlaneAnglesDetails.Text = "🛈";
            this.btnShowPlaneAnglesDetails.UseVisualStyleBackColor = true;
            this.btnShowPlaneAnglesDetails.Click += new System.EventHandler(this.btnShowPlaneAnglesDetails_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(208, 34);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(31, 15);
            this.label3.TabIndex = 58;
            this.label3.Text = "1520";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(208, 83);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(39, 15);
            this.label2.TabIndex = 57;
            this.label2.Text = "α, β, 𝛾";
            // 
            // labBogenSeg
            // 
            this.labBogenSeg.AutoSize = true;
            this.labBogenSeg.Location = new System.Drawing.Point(4, 34);
            this.labBogenSeg.Name = "labBogenSeg";
            this.labBogenSeg.Size = new System.Drawing.Size(31, 15);
            this.labBogenSeg.TabIndex = 51;
            this.labBogenSeg.Text = "1656";
            // 
            // labRangeBogenSeg
            // 
            this.labRangeBogenSeg.AutoSize = true;
            this.labRangeBogenSeg.Location = new System.Drawing.Point(45, 57);
            this.labRangeBogenSeg.Name = "labRangeBogenSeg";
            this.labRangeBogenSeg.Size = new System.Drawing.Size(47, 15);
            this.labRangeBogenSeg.TabIndex = 52;
            this.labRangeBogenSeg.Text = "8 ↔ 100";
            // 
            // tbBogenSeg
            // 
            this.tbBogenSeg.BackColor = System.Drawing.Color.Transparent;
            this.tbBogenSeg.Eckenradius = 15;
            this.tbBogenSeg.Location = new System.Drawing.Point(7, 55);
            this.tbBogenSeg.Name = "tbBogenSeg";
            this.tbBogenSeg.Size = new System.Drawing.Size(32, 23);
            this.tbBogenSeg.TabIndex = 50;
            this.tbBogenSeg.Text = "15";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(197, 42);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(12, 15);
            this.label6.TabIndex = 60;
            this.label6.Text = "x";
            // 
            // labRollsymbolfaktor
            // 
            this.labRollsymbolfaktor.AutoSize = true;
            this.labRollsymbolfaktor.Location = new System.Drawing.Point(252, 42);
            this.labRollsymbolfaktor.Name = "labRollsymbolfaktor";
            this.labRollsymbolfaktor.Size = new System.Drawing.Size(31, 15);
            this.labRollsymbolfaktor.TabIndex = 54;
            this.labRollsymbolfaktor.Text = "1088";
            // 
            // cbNutztTepPoly
            // 
            this.cbNutztTepPoly.AutoSize = true;
            this.cbNutztTepPoly.Location = new System.Drawing.Point(9, 40);
            this.cbNutztTepPoly.Margin = new System.Windows.Forms.Padding(6);
            this.cbNutztTepPoly.Name = "cbNutztTepPoly";
            this.cbNutztTepPoly.Size = new System.Drawing.Size(116, 19);
            this.cbNutztTepPoly.TabIndex = 54;
            this.cbNutztTepPoly.Tag = "";
            this.cbNutztTepPoly.Text = "Element Polygon";
            this.cbNutztTepPoly.UseVisualStyleBackColor = true;
            // 
            // cBoxPlanMitTecImp
            // 
            this.cBoxPlanMitTecImp.AutoSize = true;
            this.cBoxPlanMitTecImp.Location = new System.Drawing.Point(11, 15);
            this.cBoxPlanMitTecImp.Name = "cBoxPlanMitTecImp";
            this.cBoxPlanMitTecImp.Size = new System.Drawing.Size(50, 19);
            this.cBoxPlanMitTecImp.TabIndex = 48;
            this.cBoxPlanMitTecImp.Tag = "Erweitert.planMitTecImp";
            this.cBoxPlanMitTecImp.Text = "1806";
            this.cBoxPlanMitTecImp.UseVisualStyleBackColor = true;
            this.cBoxPlanMitTecImp.CheckedChanged += new System.EventHandler(this.cBoxPlanMitTecImp_CheckedChanged);
            // 
            // gbTecImport
            // 
            this.gbTecImport.Controls.Add(this.lbBandoffset);
            this.gbTecImport.Controls.Add(this.cBoxFixOffset);
            this.gbTecImport.Controls.Add(this.btnMaschinendateienImportieren);
            this.gbTecImport.Controls.Add(this.btnMaschinendateienImportquellordnerErstellen);
            this.gbTecImport.Controls.Add(this.gBoxEinbau);
            this.gbTecImport.Eckenradius = 20;
            this.gbTecImport.KopfzeileInnenabstand = 16;
            this.gbTecImport.Kopfzeilenhoehe = 25;
            this.gbTecImport.Location = new System.Drawing.Point(4, 38);
            this.gbTecImport.Margin = new System.Windows.Forms.Padding(16);
            this.gbTecImport.Name = "gbTecImport";
            this.gbTecImport.Padding = new System.Windows.Forms.Padding(16, 41, 16, 16);
            this.gbTecImport.Rahmendicke = 1;
            this.gbTecImport.Size = new System.Drawing.Size(207, 275);
            this.gbTecImport.TabIndex = 47;
            this.gbTecImport.Text = "TEC | PXML Import";
            // 
            // lbBandoffset
            // 
            this.lbBandoffset.AutoSize = true;
            this.lbBandoffset.Location = new System.Drawing.Point(106, 198);
            this.lbBandoffset.Name = "lbBandoffset";
            this.lbBandoffset.Size = new System.Drawing.Size(31, 15);
            this.lbBandoffset.TabIndex = 58;
            this.lbBandoffset.Text = "1005";
            // 
            // btnMaschinendateienImportieren
            // 
            this.btnMaschinendateienImportieren.Eckenradius = 15;
            this.btnMaschinendateienImportieren.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMaschinendateienImportieren.Location = new System.Drawing.Point(6, 224);
            this.btnMaschinendateienImportieren.Name = "btnMaschinendateienImportieren";
            this.btnMaschinendateienImportieren.Rahmendicke = 1;
            this.btnMaschinendateienImportieren.Size = new System.Drawing.Size(176, 23);
            this.btnMaschinendateienImportieren.TabIndex = 48;
            this.btnMaschinendateienImportieren.Text = "Import";
            this.btnMaschinendateienImportieren.UseVisualStyleBackColor = true;
            this.btnMaschinendateienImportieren.Click += new System.EventHandler(this.btnMaschinendateienImportieren_Click);
            // 
            // gBoxEinbau
            // 
            this.gBoxEinbau.Controls.Add(this.gBoxBY);
            this.gBoxEinbau.Controls.Add(this.gBoxTY);
            this.gBoxEinbau.Location = new System.Drawing.Point(6, 40);
            this.gBoxEinbau.Name = "gBoxEinbau";
            this.gBoxEinbau.Size = new System.Drawing.Size(122, 122);
            this.gBoxEinbau.TabIndex = 46;
            this.gBoxEinbau.TabStop = false;
            this.gBoxEinbau.Tag = "";
            this.gBoxEinbau.Text = "1637";
            // 
            // gBoxBY
            // 
            this.gBoxBY.Controls.Add(this.radBtnBYbekommt2);
            this.gBoxBY.Controls.Add(this.radBtnBY1);
            this.gBoxBY.Location = new System.Drawing.Point(6, 69);
            this.gBoxBY.Name = "gBoxBY";
            this.gBoxBY.Size = new System.Drawing.Size(108, 44);
            this.gBoxBY.TabIndex = 45;
            this.gBoxBY.TabStop = false;
            this.gBoxBY.Text = "178";
            // 
            // radBtnBYbekommt2
            // 
            this.radBtnBYbekommt2.AutoSize = true;
            this.radBtnBYbekommt2.Checked = true;
            this.radBtnBYbekommt2.Location = new System.Drawing.Point(53, 19);
            this.radBtnBYbekommt2.Name = "radBtnBYbekommt2";
            this.radBtnBYbekommt2.Size = new System.Drawing.Size(34, 19);
            this.radBtnBYbekommt2.TabIndex = 47;
            this.radBtnBYbekommt2.TabStop = true;
            this.radBtnBYbekommt2.Text = "2.";
            this.radBtnBYbekommt2.UseVisualStyleBackColor = true;
            // 
            // radBtnBY1
            // 
            this.radBtnBY1.AutoSize = true;
            this.radBtnBY1.Location = new System.Drawing.Point(4, 19);
            this.radBtnBY1.Name = "radBtnBY1";
            this.radBtnBY1.Size = new System.Drawing.Size(34, 19);
            this.radBtnBY1.TabIndex = 46;
            this.radBtnBY1.Text = "1.";
            this.radBtnBY1.UseVisualStyleBackColor = true;
            // 
            // gBoxTY
            // 
            this.gBoxTY.Controls.Add(this.radBtnTY4);
            this.gBoxTY.Controls.Add(this.radBtnTYbekommt3);
            this.gBoxTY.Location = new System.Drawing.Point(6, 19);
            this.gBoxTY.Name = "gBoxTY";
            this.gBoxTY.Size = new System.Drawing.Size(108, 44);
            this.gBoxTY.TabIndex = 44;
            this.gBoxTY.TabStop = false;
            this.gBoxTY.Text = "177";
            // 
            // radBtnTY4
            // 
            this.radBtnTY4.AutoSize = true;
            this.radBtnTY4.Location = new System.Drawing.Point(53, 19);
            this.radBtnTY4.Name = "radBtnTY4";
            this.radBtnTY4.Size = new System.Drawing.Size(34, 19);
            this.radBtnTY4.TabIndex = 47;
            this.radBtnTY4.Text = "4.";
            this.radBtnTY4.UseVisualStyleBackColor = true;
            // 
            // radBtnTYbekommt3
            // 
            this.radBtnTYbekommt3.AutoSize = true;
            this.radBtnTYbekommt3.Checked = true;
            this.radBtnTYbekommt3.Location = new System.Drawing.Point(4, 19);
            this.radBtnTYbekommt3.Name = "radBtnTYbekommt3";
            this.radBtnTYbekommt3.Size = new System.Drawing.Size(34, 19);
            this.radBtnTYbekommt3.TabIndex = 46;
            this.radBtnTYbekommt3.TabStop = true;
            this.radBtnTYbekommt3.Text = "3.";
            this.radBtnTYbekommt3.UseVisualStyleBackColor = true;
            // 
            // gbBamRoll
            // 
            this.gbBamRoll.Controls.Add(this.label8);
            this.gbBamRoll.Controls.Add(this.label7);
            this.gbBamRoll.Controls.Add(this.nrUpDwnFuehrendeNullen);
            this.gbBamRoll.Controls.Add(this.label6);
            this.gbBamRoll.Controls.Add(this.cbNutztTepPoly);
            this.gbBamRoll.Controls.Add(this.labRollsymbolfaktor);
            this.gbBamRoll.Controls.Add(this.tbRollsymFaktor);
            this.gbBamRoll.Eckenradius = 20;
            this.gbBamRoll.KopfzeileInnenabstand = 16;
            this.gbBamRoll.Kopfzeilenhoehe = 25;
            this.gbBamRoll.Location = new System.Drawing.Point(217, 38);
            this.gbBamRoll.Margin = new System.Windows.Forms.Padding(16);
            this.gbBamRoll.Name = "gbBamRoll";
            this.gbBamRoll.Padding = new System.Windows.Forms.Padding(16, 41, 16, 16);
            this.gbBamRoll.Rahmendicke = 1;
            this.gbBamRoll.Size = new System.Drawing.Size(364, 109);
            this.gbBamRoll.TabIndex = 50;
            this.gbBamRoll.Text = "1088";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(85, 73);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(25, 15);
            this.label8.TabIndex = 63;
            this.label8.Text = "335";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(50, 73);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(34, 15);
            this.label7.TabIndex = 62;
            this.label7.Text = "000N";
            // 
            // lbRundungAufVielfaches
            // 
            this.lbRundungAufVielfaches.AutoSize = true;
            this.lbRundungAufVielfaches.Location = new System.Drawing.Point(10, 102);
            this.lbRundungAufVielfaches.Name = "lbRundungAufVielfaches";
            this.lbRundungAufVielfaches.Size = new System.Drawing.Size(25, 15);
            this.lbRundungAufVielfaches.TabIndex = 64;
            this.lbRundungAufVielfaches.Text = "866";
            // 
            // gboxFormats
            // 
            this.gboxFormats.Controls.Add(this.lbX_VorBewbeschriftung);
            this.gboxFormats.Controls.Add(this.lbBewbeschriftung);
            this.gboxFormats.Controls.Add(this.tbBewbeschriftungsfaktor);
            this.gboxFormats.Controls.Add(this.dimMRoundTargetMultiple);
            this.gboxFormats.Controls.Add(this.cboxDickeStablinie);
            this.gboxFormats.Controls.Add(this.lbRundungAufVielfaches);
            this.gboxFormats.Eckenradius = 20;
            this.gboxFormats.KopfzeileInnenabstand = 16;
            this.gboxFormats.Kopfzeilenhoehe = 25;
            this.gboxFormats.Location = new System.Drawing.Point(4, 316);
            this.gboxFormats.Margin = new System.Windows.Forms.Padding(16);
            this.gboxFormats.Name = "gboxFormats";
            this.gboxFormats.Padding = new System.Windows.Forms.Padding(16, 41, 16, 16);
            this.gboxFormats.Rahmendicke = 1;
            this.gboxFormats.Size = new System.Drawing.Size(208, 211);
            this.gboxFormats.TabIndex = 66;
            this.gboxFormats.Text = "Formats";
            // 
            // lbX_VorBewbeschriftung
            // 
            this.lbX_VorBewbeschriftung.AutoSize = true;
            this.lbX_VorBewbeschriftung.Location = new System.Drawing.Point(2, 42);
            this.lbX_VorBewbeschriftung.Name = "lbX_VorBewbeschriftung";
            this.lbX_VorBewbeschriftung.Size = new System.Drawing.Size(12, 15);
            this.lbX_VorBewbeschriftung.TabIndex = 68;
            this.lbX_VorBewbeschriftung.Text = "x";
            // 
            // lbBewbeschriftung
            // 
            this.lbBewbeschriftung.AutoSize = true;
            this.lbBewbeschriftung.Location = new System.Drawing.Point(57, 42);
            this.lbBewbeschriftung.Name = "lbBewbeschriftung";
            this.lbBewbeschriftung.Size = new System.Drawing.Size(25, 15);
            this.lbBewbeschriftung.TabIndex = 67;
            this.lbBewbeschriftung.Text = "870";
            // 
            // MelmerenEinstellungEweitert
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(586, 560);
            this.Controls.Add(this.gboxFormats);
            this.Controls.Add(this.gbBamRoll);
            this.Controls.Add(this.gbGeom);
            this.Controls.Add(this.cBoxPlanMitTecImp);
            this.Controls.Add(this.gbTecImport);
            this.Controls.Add(this.unsicherModus);
            this.Controls.Add(this.cbIfc);
            this.Controls.Add(this.gbIFC);
            this.Controls.Add(this.ok);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(6);
            this.Name = "MelmerenEinstellungEweitert";
            this.Text = "Weitere Einstellungen";
            this.Load += new System.EventHandler(this.MelmerenEinstellungEweitert_Load);
            this.gbIFC.ResumeLayout(false);
            this.gbIFC.PerformLayout();
            this.kontextmenue.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nrUpDwnFuehrendeNullen)).EndInit();
            this.gbGeom.ResumeLayout(false);
            this.gbGeom.PerformLayout();
            this.gbTecImport.ResumeLayout(false);
            this.gbTecImport.PerformLayout();
            this.gBoxEinbau.ResumeLayout(false);
            this.gBoxBY.ResumeLayout(false);
            this.gBoxBY.PerformLayout();
            this.gBoxTY.ResumeLayout(false);
            this.gBoxTY.PerformLayout();
            this.gbBamRoll.ResumeLayout(false);
            this.gbBamRoll.PerformLayout();
            this.gboxFormats.ResumeLayout(false);
            this.gboxFormats.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private AbrundbareTaste ok;
        private System.Windows.Forms.CheckBox cbIfc;
        private Kartenpanel gbIFC;
        private AbrundbareTaste btnIfcImport;
        private System.Windows.Forms.Label labelIfcDatei;
        private AbrundbareTaste btnWarn;
        private System.Windows.Forms.CheckBox unsicherModus;
        private System.Windows.Forms.ToolTip toolTipEw;
        private Kartenpanel gbGeom;
        private System.Windows.Forms.CheckBox cBoxPlanMitTecImp;
        private Kartenpanel gbTecImport;
        private System.Windows.Forms.CheckBox cBoxFixOffset;
        private AbrundbareTaste btnMaschinendateienImportieren;
        private AbrundbareTaste btnMaschinendateienImportquellordnerErstellen;
        private System.Windows.Forms.GroupBox gBoxEinbau;
        private System.Windows.Forms.GroupBox gBoxBY;
        private System.Windows.Forms.RadioButton radBtnBYbekommt2;
        private System.Windows.Forms.RadioButton radBtnBY1;
        private System.Windows.Forms.GroupBox gBoxTY;
        private System.Windows.Forms.RadioButton radBtnTY4;
        private System.Windows.Forms.RadioButton radBtnTYbekommt3;
        private System.Windows.Forms.Label labRangeBogenSeg;
        private System.Windows.Forms.Label labBogenSeg;
        private AbrundbareBox tbBogenSeg;
        private System.Windows.Forms.CheckBox cbNutztTepPoly;
        private AbrundbareBox tbPlattendrewinkel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private AbrundbareTaste btnShowPlaneAnglesDetails;
        private System.Windows.Forms.CheckBox cbUsePlaneInput;
        private System.Windows.Forms.CheckBox cbSetPlane;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lbBandoffset;
        private System.Windows.Forms.ComboBox comboIfcLagenGrpsverfahren;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label labRollsymbolfaktor;
        private AbrundbareBox tbRollsymFaktor;
        private System.Windows.Forms.Label label6;
        private Kartenpanel gbBamRoll;
        internal System.Windows.Forms.NumericUpDown nrUpDwnFuehrendeNullen;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label lbIfcStabAusrichtToleranz;
        private SuperControls.SuperCombo tbIfcStabAusrichtToleranz;
        public SuperControls.SuperCombo dimMRoundTargetMultiple;
        private System.Windows.Forms.Label lbRundungAufVielfaches;
        private System.Windows.Forms.CheckBox cBoxIfcWallImport;
        private System.Windows.Forms.CheckBox cBoxIfcBetonstahlmattenMitImportieren;
        private System.Windows.Forms.ContextMenuStrip kontextmenue;
        private System.Windows.Forms.ToolStripMenuItem tsmiIfcDateiverzeichnisOeffner;
        private System.Windows.Forms.CheckBox cboxDickeStablinie;
        private Kartenpanel gboxFormats;
        private System.Windows.Forms.Label lbLenDimPrecision;
        private SuperControls.SuperCombo cBoxLaengenmaszNachkommastl;
        private System.Windows.Forms.Label lbX_VorBewbeschriftung;
        private System.Windows.Forms.Label lbBewbeschriftung;
        private AbrundbareBox tbBewbeschriftungsfaktor;
    }
}
