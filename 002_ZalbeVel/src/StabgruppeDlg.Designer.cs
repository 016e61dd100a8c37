namespace ZalbeVel
{
    partial class StabgruppeDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
                SuperControls.SuperCombo quermin;
        System.Windows.Forms.GroupBox groupBox1;
        SuperControls.SuperCombo laengsmaxQmin;
        SuperControls.SuperCombo laengsminQmin;        
        System.Windows.Forms.Label label3;
        System.Windows.Forms.Label label2;
        System.Windows.Forms.Label label1;
        SuperControls.SuperCombo stabdmsr;

        System.Windows.Forms.Label label72;
        private AbrundbareTaste OKbutton;
        System.Windows.Forms.Label label7;

        SuperControls.SuperCombo quermax;
        SuperControls.SuperCombo laengsmaxQmax;
        SuperControls.SuperCombo laengsminQmax;
        System.Windows.Forms.Label label10;
        System.Windows.Forms.Label llabel2;
        System.Windows.Forms.Label label6;

        SuperControls.SuperCombo stabanzahl;
        System.Windows.Forms.Label label13;
        SuperControls.SuperCombo stababstand;
        System.Windows.Forms.Label label11;
        System.Windows.Forms.Label labelAbstUnit;
        System.Windows.Forms.ComboBox Teppichkennerliste;
        System.Windows.Forms.Label label14;
        System.Windows.Forms.Label labelStababstandVorzeichen;
        SuperControls.SuperCombo laengeAmQmin;
        System.Windows.Forms.Label label19;
        SuperControls.SuperCombo laengeAmQmax;
        SuperControls.SuperCombo cbManZuf;
        System.Windows.Forms.Label labelStabKoordLenUnit;
        System.Windows.Forms.Label label4;
        System.Windows.Forms.Label label5;
        FarblosgrundAbrundbareBox tbGrad;
        FarblosgrundAbrundbareBox tbRad;
        System.Windows.Forms.Label label9;
        System.Windows.Forms.Label label12;
        System.Windows.Forms.PictureBox pboxSgrpInklination;
        private AbrundbareTaste reverseBarOrder;
        SuperControls.SuperCombo zusatztext;
        System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox comboVerlegungskat;
        private System.Windows.Forms.CheckBox cboxNeuesElement;
        private System.Windows.Forms.Label lbNxtFreierTeppichkenner;

        static System.Drawing.Point LetzteSessionslocation = new System.Drawing.Point(-1234567890);

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StabgruppeDlg));
            this.OKbutton = new AbrundbareTaste();
            this.labelStababstandVorzeichen = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.Teppichkennerliste = new System.Windows.Forms.ComboBox();
            this.labelAbstUnit = new System.Windows.Forms.Label();
            this.stababstand = new SuperControls.SuperCombo();
            this.label11 = new System.Windows.Forms.Label();
            this.stabanzahl = new SuperControls.SuperCombo();
            this.label13 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.labelStabKoordLenUnit = new System.Windows.Forms.Label();
            this.laengeAmQmax = new SuperControls.SuperCombo();
            this.label7 = new System.Windows.Forms.Label();
            this.laengeAmQmin = new SuperControls.SuperCombo();
            this.label19 = new System.Windows.Forms.Label();
            this.quermax = new SuperControls.SuperCombo();
            this.laengsmaxQmax = new SuperControls.SuperCombo();
            this.laengsminQmax = new SuperControls.SuperCombo();
            this.label10 = new System.Windows.Forms.Label();
            this.llabel2 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.quermin = new SuperControls.SuperCombo();
            this.laengsmaxQmin = new SuperControls.SuperCombo();
            this.laengsminQmin = new SuperControls.SuperCombo();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.stabdmsr = new SuperControls.SuperCombo();
            this.CancelButton = new System.Windows.Forms.Button();
            this.label72 = new System.Windows.Forms.Label();
            this.cbManZuf = new SuperControls.SuperCombo();
            this.tbGrad = new FarblosgrundAbrundbareBox();
            this.tbRad = new FarblosgrundAbrundbareBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.pboxSgrpInklination = new System.Windows.Forms.PictureBox();
            this.reverseBarOrder = new AbrundbareTaste();
            this.zusatztext = new SuperControls.SuperCombo();
            this.label8 = new System.Windows.Forms.Label();
            this.comboVerlegungskat = new System.Windows.Forms.ComboBox();
            this.cboxNeuesElement = new System.Windows.Forms.CheckBox();
            this.lbNxtFreierTeppichkenner = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pboxSgrpInklination)).BeginInit();
            this.SuspendLayout();
            // 
            // reverseBarOrder
            // 
            this.reverseBarOrder.Location = new System.Drawing.Point(241, 242);
            this.reverseBarOrder.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.reverseBarOrder.Name = "reverseBarOrder";
            this.reverseBarOrder.Size = new System.Drawing.Size(295, 23);
            this.reverseBarOrder.TabIndex = 92;
            this.reverseBarOrder.Text = "Stabverteilungsrichtung umkehren";
            this.reverseBarOrder.UseVisualStyleBackColor = true;
            this.reverseBarOrder.Click += new System.EventHandler(this.reverseBarOrder_Click);
            // 
            // OKbutton
            // 
            this.OKbutton.Location = new System.Drawing.Point(13, 384);
            this.OKbutton.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.OKbutton.Name = "OKbutton";
            this.OKbutton.Size = new System.Drawing.Size(115, 25);
            this.OKbutton.TabIndex = 51;
            this.OKbutton.Text = "OK";
            this.OKbutton.UseVisualStyleBackColor = true;
            this.OKbutton.Click += new System.EventHandler(this.OKbutton_Click);
            // 
            // labelStababstandVorzeichen
            // 
            this.labelStababstandVorzeichen.AutoSize = true;
            this.labelStababstandVorzeichen.Location = new System.Drawing.Point(206, 32);
            this.labelStababstandVorzeichen.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelStababstandVorzeichen.Name = "labelStababstandVorzeichen";
            this.labelStababstandVorzeichen.Size = new System.Drawing.Size(12, 15);
            this.labelStababstandVorzeichen.TabIndex = 77;
            this.labelStababstandVorzeichen.Text = "/";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(13, 314);
            this.label14.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(242, 15);
            this.label14.TabIndex = 76;
            this.label14.Text = "Zu welchem Element gehört die Stabgruppe:";
            // 
            // Teppichkennerliste
            // 
            this.Teppichkennerliste.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Teppichkennerliste.FormattingEnabled = true;
            this.Teppichkennerliste.Location = new System.Drawing.Point(349, 311);
            this.Teppichkennerliste.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Teppichkennerliste.Name = "Teppichkennerliste";
            this.Teppichkennerliste.Size = new System.Drawing.Size(83, 23);
            this.Teppichkennerliste.TabIndex = 75;
            // 
            // labelAbstUnit
            // 
            this.labelAbstUnit.AutoSize = true;
            this.labelAbstUnit.Location = new System.Drawing.Point(300, 31);
            this.labelAbstUnit.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelAbstUnit.Name = "labelAbstUnit";
            this.labelAbstUnit.Size = new System.Drawing.Size(48, 15);
            this.labelAbstUnit.TabIndex = 74;
            this.labelAbstUnit.Text = "mm | in";
            // 
            // stababstand
            // 
            this.stababstand.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.stababstand.EingabefehlerVerbergen = false;
            this.stababstand.EmptyInputOK = Melmeren.Bool.False;
            this.stababstand.FactorImperialToSI = "25.4";
            this.stababstand.HatSuchtaste = false;
            this.stababstand.Input = SuperControls.InputTyp.Zahl;
            this.stababstand.Location = new System.Drawing.Point(227, 28);
            this.stababstand.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.stababstand.Name = "stababstand";
            this.stababstand.NumericRange = "50;1220";
            this.stababstand.Size = new System.Drawing.Size(65, 25);
            this.stababstand.SText = "";
            this.stababstand.TabIndex = 60;
            this.stababstand.Tag = "10";
            this.stababstand.XmlAdresse = "dist";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(227, 9);
            this.label11.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(51, 15);
            this.label11.TabIndex = 59;
            this.label11.Text = "Abstand";
            // 
            // stabanzahl
            // 
            this.stabanzahl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.stabanzahl.EingabefehlerVerbergen = false;
            this.stabanzahl.EmptyInputOK = Melmeren.Bool.False;
            this.stabanzahl.FactorImperialToSI = null;
            this.stabanzahl.HatSuchtaste = false;
            this.stabanzahl.Input = SuperControls.InputTyp.Ganzzahl;
            this.stabanzahl.Location = new System.Drawing.Point(18, 28);
            this.stabanzahl.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.stabanzahl.Name = "stabanzahl";
            this.stabanzahl.NumericRange = "1;1000";
            this.stabanzahl.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.stabanzahl.Size = new System.Drawing.Size(52, 25);
            this.stabanzahl.SText = "";
            this.stabanzahl.TabIndex = 58;
            this.stabanzahl.Tag = "10";
            this.stabanzahl.XmlAdresse = "pc";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(18, 9);
            this.label13.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(43, 15);
            this.label13.TabIndex = 57;
            this.label13.Text = "Anzahl";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.labelStabKoordLenUnit);
            this.groupBox1.Controls.Add(this.laengeAmQmax);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.laengeAmQmin);
            this.groupBox1.Controls.Add(this.label19);
            this.groupBox1.Controls.Add(this.quermax);
            this.groupBox1.Controls.Add(this.laengsmaxQmax);
            this.groupBox1.Controls.Add(this.laengsminQmax);
            this.groupBox1.Controls.Add(this.label10);
            this.groupBox1.Controls.Add(this.llabel2);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.quermin);
            this.groupBox1.Controls.Add(this.laengsmaxQmin);
            this.groupBox1.Controls.Add(this.laengsminQmin);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(18, 70);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.groupBox1.Size = new System.Drawing.Size(554, 163);
            this.groupBox1.TabIndex = 56;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Geometrie";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(223, 32);
            this.label5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(60, 15);
            this.label5.TabIndex = 85;
            this.label5.Text = "Betonstab";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label4.Location = new System.Drawing.Point(112, 47);
            this.label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(299, 17);
            this.label4.TabIndex = 84;
            this.label4.Text = "//////////////////////////////////////////////////////////";
            // 
            // labelStabKoordLenUnit
            // 
            this.labelStabKoordLenUnit.AutoSize = true;
            this.labelStabKoordLenUnit.Location = new System.Drawing.Point(8, 19);
            this.labelStabKoordLenUnit.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelStabKoordLenUnit.Name = "labelStabKoordLenUnit";
            this.labelStabKoordLenUnit.Size = new System.Drawing.Size(48, 15);
            this.labelStabKoordLenUnit.TabIndex = 83;
            this.labelStabKoordLenUnit.Text = "mm | in";
            // 
            // laengeAmQmax
            // 
            this.laengeAmQmax.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.laengeAmQmax.EingabefehlerVerbergen = false;
            this.laengeAmQmax.EmptyInputOK = Melmeren.Bool.False;
            this.laengeAmQmax.FactorImperialToSI = "25.4";
            this.laengeAmQmax.HatSuchtaste = false;
            this.laengeAmQmax.Input = SuperControls.InputTyp.Zahl;
            this.laengeAmQmax.Location = new System.Drawing.Point(435, 117);
            this.laengeAmQmax.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.laengeAmQmax.Name = "laengeAmQmax";
            this.laengeAmQmax.NumericRange = "100;18300";
            this.laengeAmQmax.Size = new System.Drawing.Size(83, 25);
            this.laengeAmQmax.SText = "";
            this.laengeAmQmax.TabIndex = 82;
            this.laengeAmQmax.Tag = "SKIP";
            this.laengeAmQmax.XmlAdresse = "Le";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(7, 120);
            this.label7.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(71, 15);
            this.label7.TabIndex = 73;
            this.label7.Text = "Letzter Stab:";
            // 
            // laengeAmQmin
            // 
            this.laengeAmQmin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.laengeAmQmin.EingabefehlerVerbergen = false;
            this.laengeAmQmin.EmptyInputOK = Melmeren.Bool.False;
            this.laengeAmQmin.FactorImperialToSI = "25.4";
            this.laengeAmQmin.HatSuchtaste = false;
            this.laengeAmQmin.Input = SuperControls.InputTyp.Zahl;
            this.laengeAmQmin.Location = new System.Drawing.Point(435, 82);
            this.laengeAmQmin.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.laengeAmQmin.Name = "laengeAmQmin";
            this.laengeAmQmin.NumericRange = "60;18300";
            this.laengeAmQmin.Size = new System.Drawing.Size(83, 25);
            this.laengeAmQmin.SText = "";
            this.laengeAmQmin.TabIndex = 81;
            this.laengeAmQmin.Tag = "SKIP";
            this.laengeAmQmin.XmlAdresse = "Ls";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(439, 64);
            this.label19.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(39, 15);
            this.label19.TabIndex = 80;
            this.label19.Text = "Länge";
            // 
            // quermax
            // 
            this.quermax.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.quermax.EingabefehlerVerbergen = false;
            this.quermax.EmptyInputOK = Melmeren.Bool.False;
            this.quermax.FactorImperialToSI = "25.4";
            this.quermax.HatSuchtaste = false;
            this.quermax.Input = SuperControls.InputTyp.Zahl;
            this.quermax.Location = new System.Drawing.Point(110, 117);
            this.quermax.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.quermax.Name = "quermax";
            this.quermax.NumericRange = "";
            this.quermax.Size = new System.Drawing.Size(83, 25);
            this.quermax.SText = "";
            this.quermax.TabIndex = 72;
            this.quermax.Tag = "SKIP";
            this.quermax.XmlAdresse = "D";
            // 
            // laengsmaxQmax
            // 
            this.laengsmaxQmax.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.laengsmaxQmax.EingabefehlerVerbergen = false;
            this.laengsmaxQmax.EmptyInputOK = Melmeren.Bool.False;
            this.laengsmaxQmax.FactorImperialToSI = "25.4";
            this.laengsmaxQmax.HatSuchtaste = false;
            this.laengsmaxQmax.Input = SuperControls.InputTyp.Zahl;
            this.laengsmaxQmax.Location = new System.Drawing.Point(331, 117);
            this.laengsmaxQmax.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.laengsmaxQmax.Name = "laengsmaxQmax";
            this.laengsmaxQmax.NumericRange = "";
            this.laengsmaxQmax.Size = new System.Drawing.Size(83, 25);
            this.laengsmaxQmax.SText = "";
            this.laengsmaxQmax.TabIndex = 71;
            this.laengsmaxQmax.Tag = "SKIP";
            this.laengsmaxQmax.XmlAdresse = "D";
            // 
            // laengsminQmax
            // 
            this.laengsminQmax.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.laengsminQmax.EingabefehlerVerbergen = false;
            this.laengsminQmax.EmptyInputOK = Melmeren.Bool.False;
            this.laengsminQmax.FactorImperialToSI = "25.4";
            this.laengsminQmax.HatSuchtaste = false;
            this.laengsminQmax.Input = SuperControls.InputTyp.Zahl;
            this.laengsminQmax.Location = new System.Drawing.Point(223, 117);
            this.laengsminQmax.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.laengsminQmax.Name = "laengsminQmax";
            this.laengsminQmax.NumericRange = "";
            this.laengsminQmax.Size = new System.Drawing.Size(83, 25);
            this.laengsminQmax.SText = "";
            this.laengsminQmax.TabIndex = 65;
            this.laengsminQmax.Tag = "SKIP";
            this.laengsminQmax.XmlAdresse = "D";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(313, 120);
            this.label10.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(16, 15);
            this.label10.TabIndex = 68;
            this.label10.Text = "...";
            // 
            // llabel2
            // 
            this.llabel2.AutoSize = true;
            this.llabel2.Location = new System.Drawing.Point(360, 64);
            this.llabel2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.llabel2.Name = "llabel2";
            this.llabel2.Size = new System.Drawing.Size(17, 15);
            this.llabel2.TabIndex = 67;
            this.llabel2.Text = "↔";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(7, 85);
            this.label6.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(65, 15);
            this.label6.TabIndex = 64;
            this.label6.Text = "Erster Stab:";
            // 
            // quermin
            // 
            this.quermin.BackColor = System.Drawing.SystemColors.Control;
            this.quermin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.quermin.EingabefehlerVerbergen = false;
            this.quermin.EmptyInputOK = Melmeren.Bool.False;
            this.quermin.FactorImperialToSI = "25.4";
            this.quermin.HatSuchtaste = false;
            this.quermin.Input = SuperControls.InputTyp.Zahl;
            this.quermin.Location = new System.Drawing.Point(110, 82);
            this.quermin.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.quermin.Name = "quermin";
            this.quermin.NumericRange = "";
            this.quermin.Size = new System.Drawing.Size(83, 25);
            this.quermin.SText = "";
            this.quermin.TabIndex = 63;
            this.quermin.Tag = "SKIP";
            this.quermin.XmlAdresse = "D";
            // 
            // laengsmaxQmin
            // 
            this.laengsmaxQmin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.laengsmaxQmin.EingabefehlerVerbergen = false;
            this.laengsmaxQmin.EmptyInputOK = Melmeren.Bool.False;
            this.laengsmaxQmin.FactorImperialToSI = "25.4";
            this.laengsmaxQmin.HatSuchtaste = false;
            this.laengsmaxQmin.Input = SuperControls.InputTyp.Zahl;
            this.laengsmaxQmin.Location = new System.Drawing.Point(331, 82);
            this.laengsmaxQmin.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.laengsmaxQmin.Name = "laengsmaxQmin";
            this.laengsmaxQmin.NumericRange = "";
            this.laengsmaxQmin.Size = new System.Drawing.Size(83, 25);
            this.laengsmaxQmin.SText = "";
            this.laengsmaxQmin.TabIndex = 62;
            this.laengsmaxQmin.Tag = "SKIP";
            this.laengsmaxQmin.XmlAdresse = "D";
            // 
            // laengsminQmin
            // 
            this.laengsminQmin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.laengsminQmin.EingabefehlerVerbergen = false;
            this.laengsminQmin.EmptyInputOK = Melmeren.Bool.False;
            this.laengsminQmin.FactorImperialToSI = "25.4";
            this.laengsminQmin.HatSuchtaste = false;
            this.laengsminQmin.Input = SuperControls.InputTyp.Zahl;
            this.laengsminQmin.Location = new System.Drawing.Point(223, 82);
            this.laengsminQmin.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.laengsminQmin.Name = "laengsminQmin";
            this.laengsminQmin.NumericRange = "";
            this.laengsminQmin.Size = new System.Drawing.Size(83, 25);
            this.laengsminQmin.SText = "";
            this.laengsminQmin.TabIndex = 51;
            this.laengsminQmin.Tag = "SKIP";
            this.laengsminQmin.XmlAdresse = "D";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(313, 85);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(16, 15);
            this.label3.TabIndex = 58;
            this.label3.Text = "...";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(255, 64);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(17, 15);
            this.label2.TabIndex = 53;
            this.label2.Text = "↔";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(142, 64);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(13, 15);
            this.label1.TabIndex = 51;
            this.label1.Text = "↕";
            // 
            // stabdmsr
            // 
            this.stabdmsr.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.stabdmsr.EingabefehlerVerbergen = false;
            this.stabdmsr.EmptyInputOK = Melmeren.Bool.False;
            this.stabdmsr.FactorImperialToSI = null;
            this.stabdmsr.HatSuchtaste = false;
            this.stabdmsr.Input = SuperControls.InputTyp.Listeneintrag;
            this.stabdmsr.Location = new System.Drawing.Point(95, 28);
            this.stabdmsr.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.stabdmsr.Name = "stabdmsr";
            this.stabdmsr.NumericRange = "";
            this.stabdmsr.Size = new System.Drawing.Size(102, 25);
            this.stabdmsr.SText = "";
            this.stabdmsr.TabIndex = 55;
            this.stabdmsr.Tag = "10";
            this.stabdmsr.XmlAdresse = "D";
            // 
            // label72
            // 
            this.label72.AutoSize = true;
            this.label72.Location = new System.Drawing.Point(95, 9);
            this.label72.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label72.Name = "label72";
            this.label72.Size = new System.Drawing.Size(60, 15);
            this.label72.TabIndex = 54;
            this.label72.Text = "Betonstab";
            // 
            // cbManZuf
            // 
            this.cbManZuf.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.cbManZuf.EingabefehlerVerbergen = false;
            this.cbManZuf.EmptyInputOK = Melmeren.Bool.False;
            this.cbManZuf.FactorImperialToSI = null;
            this.cbManZuf.HatSuchtaste = false;
            this.cbManZuf.Input = SuperControls.InputTyp.Checkbox;
            this.cbManZuf.Location = new System.Drawing.Point(385, 28);
            this.cbManZuf.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.cbManZuf.Name = "cbManZuf";
            this.cbManZuf.NumericRange = null;
            this.cbManZuf.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.cbManZuf.Size = new System.Drawing.Size(178, 25);
            this.cbManZuf.SText = "Manuelle Stabzuführung";
            this.cbManZuf.TabIndex = 80;
            this.cbManZuf.Tag = "10";
            this.cbManZuf.XmlAdresse = "ManZuf";
            // 
            // tbGrad
            // 
            this.tbGrad.Location = new System.Drawing.Point(128, 242);
            this.tbGrad.Name = "tbGrad";
            this.tbGrad.Enabled = false;
            this.tbGrad.Size = new System.Drawing.Size(81, 23);
            this.tbGrad.TabIndex = 86;
            // 
            // tbRad
            // 
            this.tbRad.Location = new System.Drawing.Point(128, 267);
            this.tbRad.Name = "tbRad";
            this.tbRad.Enabled = false;
            this.tbRad.Size = new System.Drawing.Size(81, 23);
            this.tbRad.TabIndex = 88;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(217, 245);
            this.label9.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(12, 15);
            this.label9.TabIndex = 89;
            this.label9.Text = "°";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(217, 270);
            this.label12.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(24, 15);
            this.label12.TabIndex = 90;
            this.label12.Text = "rad";
            // 
            // pboxSgrpInklination
            // 
            this.pboxSgrpInklination.Image = ((System.Drawing.Image)(resources.GetObject("pboxSgrpInklination.Image")));
            this.pboxSgrpInklination.Location = new System.Drawing.Point(18, 239);
            this.pboxSgrpInklination.Name = "pboxSgrpInklination";
            this.pboxSgrpInklination.Size = new System.Drawing.Size(56, 55);
            this.pboxSgrpInklination.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pboxSgrpInklination.TabIndex = 91;
            this.pboxSgrpInklination.TabStop = false;
            // 
            // zusatztext
            // 
            this.zusatztext.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.zusatztext.EingabefehlerVerbergen = false;
            this.zusatztext.EmptyInputOK = Melmeren.Bool.True;
            this.zusatztext.FactorImperialToSI = "";
            this.zusatztext.HatSuchtaste = false;
            this.zusatztext.Input = SuperControls.InputTyp.JedeZeichenkette;
            this.zusatztext.Location = new System.Drawing.Point(457, 351);
            this.zusatztext.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.zusatztext.Name = "zusatztext";
            this.zusatztext.NumericRange = "";
            this.zusatztext.Size = new System.Drawing.Size(115, 25);
            this.zusatztext.SText = "";
            this.zusatztext.TabIndex = 93;
            this.zusatztext.Tag = "10";
            this.zusatztext.XmlAdresse = "desc";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(13, 354);
            this.label8.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(75, 15);
            this.label8.TabIndex = 94;
            this.label8.Text = "Bezeichnung";
            // 
            // comboVerlegungskat
            // 
            this.comboVerlegungskat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboVerlegungskat.FormattingEnabled = true;
            this.comboVerlegungskat.Location = new System.Drawing.Point(128, 351);
            this.comboVerlegungskat.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.comboVerlegungskat.Name = "comboVerlegungskat";
            this.comboVerlegungskat.Size = new System.Drawing.Size(302, 23);
            this.comboVerlegungskat.TabIndex = 95;
            // 
            // cboxNeuesElement
            // 
            this.cboxNeuesElement.AutoSize = true;
            this.cboxNeuesElement.Location = new System.Drawing.Point(457, 315);
            this.cboxNeuesElement.Margin = new System.Windows.Forms.Padding(6);
            this.cboxNeuesElement.Name = "cboxNeuesElement";
            this.cboxNeuesElement.Size = new System.Drawing.Size(105, 19);
            this.cboxNeuesElement.TabIndex = 96;
            this.cboxNeuesElement.Tag = "";
            this.cboxNeuesElement.Text = "Neues Element";
            this.cboxNeuesElement.UseVisualStyleBackColor = true;
            this.cboxNeuesElement.CheckedChanged += new System.EventHandler(this.cboxNeuesElement_CheckedChanged);
            // 
            // lbNxtFreierTeppichkenner
            // 
            this.lbNxtFreierTeppichkenner.AutoSize = true;
            this.lbNxtFreierTeppichkenner.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lbNxtFreierTeppichkenner.Location = new System.Drawing.Point(349, 314);
            this.lbNxtFreierTeppichkenner.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbNxtFreierTeppichkenner.Name = "lbNxtFreierTeppichkenner";
            this.lbNxtFreierTeppichkenner.Size = new System.Drawing.Size(2, 17);
            this.lbNxtFreierTeppichkenner.TabIndex = 97;
            this.lbNxtFreierTeppichkenner.Visible = false;
            // 
            this.AcceptButton = this.OKbutton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 421);
            this.Controls.Add(this.lbNxtFreierTeppichkenner);
            this.Controls.Add(this.cboxNeuesElement);
            this.Controls.Add(this.comboVerlegungskat);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.zusatztext);
            this.Controls.Add(this.reverseBarOrder);
            this.Controls.Add(this.pboxSgrpInklination);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.tbRad);
            this.Controls.Add(this.tbGrad);
            this.Controls.Add(this.cbManZuf);
            this.Controls.Add(this.labelStababstandVorzeichen);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.Teppichkennerliste);
            this.Controls.Add(this.labelAbstUnit);
            this.Controls.Add(this.stababstand);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.stabanzahl);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.stabdmsr);
            this.Controls.Add(this.label72);
            this.Controls.Add(this.OKbutton);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StabgruppeDlg";
            this.Text = "GruppeDlg";
            this.Load += new System.EventHandler(this.GruppeDlg_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pboxSgrpInklination)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
