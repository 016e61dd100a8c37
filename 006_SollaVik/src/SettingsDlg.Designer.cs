namespace SollaVik
{
    using System.Collections.Frozen;
    using System.Drawing;
    using System.Windows.Forms;

    partial class SettingsDlg
    {
        private System.ComponentModel.IContainer components = null;
        private TextBox jpgfolder;
        private Label label2;
        private Label labelFirmenlogo;
        private Label labelUe_Zeichen;
        private Label label5;
        private Button btnLogosordnerpfadAuswaehlen;
        private Button OKbutt;
        private GroupBox gbLogothemen;
        private Label labelSprache;
        private ComboBox comboSprachen;
        private GroupBox gbProduzenteninfos;
        private CheckBox cboxProduzenteninfosAnwenden;
        private TextBox produzenteninfofeld0;
        private TextBox produzenteninfofeld1;
        private TextBox produzenteninfofeld4;
        private TextBox produzenteninfofeld2;
        private TextBox produzenteninfofeld3;
        private GroupBox gbA6optionen;
        private CheckBox SinglePage;
        private PictureBox pictureBox1;
        private CheckBox DoFill;
        private Label label7;
        private Label label6;
        private Label label8;
        private TextBox Tx1Fact;
        private ComboBox comboPapierlayouts;
        private Label labelPapier;
        private CheckBox IsImperial;
        private ComboBox comboPapierstandards;
        private Label label10;
        private Label label12;
        private Label labelSeitenverhaeltnis;
        private Label labelBildformate;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsDlg));
            jpgfolder = new TextBox();
            label2 = new Label();
            labelFirmenlogo = new Label();
            labelUe_Zeichen = new Label();
            label5 = new Label();
            btnLogosordnerpfadAuswaehlen = new Button();
            OKbutt = new Button();
            gbLogothemen = new GroupBox();
            labelBildformate = new Label();
            label12 = new Label();
            labelSeitenverhaeltnis = new Label();
            label7 = new Label();
            label6 = new Label();
            labelSprache = new Label();
            comboSprachen = new ComboBox();
            gbProduzenteninfos = new GroupBox();
            label10 = new Label();
            label8 = new Label();
            Tx1Fact = new TextBox();
            cboxProduzenteninfosAnwenden = new CheckBox();
            produzenteninfofeld0 = new TextBox();
            produzenteninfofeld1 = new TextBox();
            produzenteninfofeld4 = new TextBox();
            produzenteninfofeld2 = new TextBox();
            produzenteninfofeld3 = new TextBox();
            gbA6optionen = new GroupBox();
            DoFill = new CheckBox();
            SinglePage = new CheckBox();
            pictureBox1 = new PictureBox();
            comboPapierlayouts = new ComboBox();
            labelPapier = new Label();
            IsImperial = new CheckBox();
            comboPapierstandards = new ComboBox();
            gbLogothemen.SuspendLayout();
            gbProduzenteninfos.SuspendLayout();
            gbA6optionen.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            SuspendLayout();
            // 
            // jpgfolder
            // 
            jpgfolder.Enabled = false;
            jpgfolder.Location = new Point(9, 105);
            jpgfolder.Margin = new Padding(4);
            jpgfolder.Name = "jpgfolder";
            jpgfolder.Size = new Size(339, 23);
            jpgfolder.TabIndex = 0;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label2.Location = new Point(9, 23);
            label2.Margin = new Padding(4, 0, 4, 0);
            label2.Name = "label2";
            label2.Size = new Size(13, 15);
            label2.TabIndex = 2;
            label2.Text = "1";
            // 
            // labelFirmenlogo
            // 
            labelFirmenlogo.AutoSize = true;
            labelFirmenlogo.Font = new Font("Segoe UI", 9F);
            labelFirmenlogo.Location = new Point(30, 23);
            labelFirmenlogo.Margin = new Padding(4, 0, 4, 0);
            labelFirmenlogo.Name = "label3";
            labelFirmenlogo.Size = new Size(68, 15);
            labelFirmenlogo.TabIndex = 3;
            labelFirmenlogo.Text = "Firmenlogo";
            // 
            // labelUe_Zeichen
            // 
            labelUe_Zeichen.AutoSize = true;
            labelUe_Zeichen.Font = new Font("Segoe UI", 9F);
            labelUe_Zeichen.Location = new Point(30, 42);
            labelUe_Zeichen.Margin = new Padding(4, 0, 4, 0);
            labelUe_Zeichen.Name = "label4";
            labelUe_Zeichen.Size = new Size(62, 15);
            labelUe_Zeichen.TabIndex = 5;
            labelUe_Zeichen.Text = "Ü-Zeichen";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Font = new Font("Segoe UI", 9F);
            label5.Location = new Point(9, 42);
            label5.Margin = new Padding(4, 0, 4, 0);
            label5.Name = "label5";
            label5.Size = new Size(13, 15);
            label5.TabIndex = 4;
            label5.Text = "2";
            // 
            // btnLogosordnerpfadAuswaehlen
            // 
            btnLogosordnerpfadAuswaehlen.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnLogosordnerpfadAuswaehlen.Location = new Point(157, 71);
            btnLogosordnerpfadAuswaehlen.Margin = new Padding(4);
            btnLogosordnerpfadAuswaehlen.Name = "selectpath";
            btnLogosordnerpfadAuswaehlen.Size = new Size(191, 26);
            btnLogosordnerpfadAuswaehlen.TabIndex = 7;
            btnLogosordnerpfadAuswaehlen.Text = "Verzeichnis ändern";
            btnLogosordnerpfadAuswaehlen.UseVisualStyleBackColor = true;
            btnLogosordnerpfadAuswaehlen.Click += Selectpath_Click;
            // 
            // OKbutt
            // 
            OKbutt.Location = new Point(14, 439);
            OKbutt.Name = "OKbutt";
            OKbutt.Size = new Size(51, 26);
            OKbutt.TabIndex = 8;
            OKbutt.Text = "OK";
            OKbutt.UseVisualStyleBackColor = true;
            OKbutt.Click += OKbutt_Click;
            // 
            // gbLogothemen
            // 
            gbLogothemen.Controls.Add(labelBildformate);
            gbLogothemen.Controls.Add(label12);
            gbLogothemen.Controls.Add(labelSeitenverhaeltnis);
            gbLogothemen.Controls.Add(label7);
            gbLogothemen.Controls.Add(label6);
            gbLogothemen.Controls.Add(labelUe_Zeichen);
            gbLogothemen.Controls.Add(label2);
            gbLogothemen.Controls.Add(btnLogosordnerpfadAuswaehlen);
            gbLogothemen.Controls.Add(labelFirmenlogo);
            gbLogothemen.Controls.Add(label5);
            gbLogothemen.Controls.Add(jpgfolder);
            gbLogothemen.Location = new Point(9, 128);
            gbLogothemen.Name = "groupBox1";
            gbLogothemen.Size = new Size(357, 139);
            gbLogothemen.TabIndex = 9;
            gbLogothemen.TabStop = false;
            gbLogothemen.Text = "Verzeichnis für folgende Dateien:";
            // 
            // labelBildformate
            // 
            labelBildformate.AutoSize = true;
            labelBildformate.Font = new Font("Segoe UI", 9F);
            labelBildformate.Location = new Point(9, 77);
            labelBildformate.Margin = new Padding(4, 0, 4, 0);
            labelBildformate.Name = "label13";
            labelBildformate.Size = new Size(136, 15);
            labelBildformate.TabIndex = 12;
            labelBildformate.Text = "Formats: BMP, PNG, JPG";
            // 
            // label12
            // 
            label12.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label12.AutoSize = true;
            label12.Font = new Font("Segoe UI", 9F);
            label12.Location = new Point(156, 42);
            label12.Margin = new Padding(4, 0, 4, 0);
            label12.Name = "label12";
            label12.Size = new Size(90, 15);
            label12.TabIndex = 11;
            label12.Text = "Seitenverhältnis";
            // 
            // labelSeitenverhaeltnis
            // 
            labelSeitenverhaeltnis.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            labelSeitenverhaeltnis.AutoSize = true;
            labelSeitenverhaeltnis.Font = new Font("Segoe UI", 9F);
            labelSeitenverhaeltnis.Location = new Point(156, 23);
            labelSeitenverhaeltnis.Margin = new Padding(4, 0, 4, 0);
            labelSeitenverhaeltnis.Name = "label11";
            labelSeitenverhaeltnis.Size = new Size(90, 15);
            labelSeitenverhaeltnis.TabIndex = 10;
            labelSeitenverhaeltnis.Text = "Seitenverhältnis";
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Font = new Font("Segoe UI", 9F);
            label7.Location = new Point(250, 42);
            label7.Margin = new Padding(4, 0, 4, 0);
            label7.Name = "label7";
            label7.Size = new Size(81, 15);
            label7.TabIndex = 9;
            label7.Text = ": ≥ 0.8 && ≤ 1.3";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Font = new Font("Segoe UI", 9F);
            label6.Location = new Point(250, 23);
            label6.Margin = new Padding(4, 0, 4, 0);
            label6.Name = "label6";
            label6.Size = new Size(81, 15);
            label6.TabIndex = 8;
            label6.Text = ": ≥ 1.0 && ≤ 2.0";
            // 
            // labelSprache
            // 
            labelSprache.AutoSize = true;
            labelSprache.Location = new Point(9, 36);
            labelSprache.Name = "label1";
            labelSprache.Size = new Size(49, 15);
            labelSprache.TabIndex = 10;
            labelSprache.Text = "Sprache";
            // 
            // comboSprachen
            // 
            comboSprachen.DropDownStyle = ComboBoxStyle.DropDownList;
            comboSprachen.FormattingEnabled = true;
            comboSprachen.Location = new Point(73, 35);
            comboSprachen.Name = "LangIndex";
            comboSprachen.Size = new Size(85, 23);
            comboSprachen.TabIndex = 11;
            comboSprachen.Tag = "i";
            // 
            // gbProduzenteninfos
            // 
            gbProduzenteninfos.Controls.Add(label10);
            gbProduzenteninfos.Controls.Add(label8);
            gbProduzenteninfos.Controls.Add(Tx1Fact);
            gbProduzenteninfos.Controls.Add(cboxProduzenteninfosAnwenden);
            gbProduzenteninfos.Controls.Add(produzenteninfofeld0);
            gbProduzenteninfos.Controls.Add(produzenteninfofeld1);
            gbProduzenteninfos.Controls.Add(produzenteninfofeld4);
            gbProduzenteninfos.Controls.Add(produzenteninfofeld2);
            gbProduzenteninfos.Controls.Add(produzenteninfofeld3);
            gbProduzenteninfos.Location = new Point(375, 12);
            gbProduzenteninfos.Name = "groupBox2";
            gbProduzenteninfos.Size = new Size(313, 255);
            gbProduzenteninfos.TabIndex = 12;
            gbProduzenteninfos.TabStop = false;
            gbProduzenteninfos.Text = "Produzent";
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label10.Location = new Point(139, 24);
            label10.Margin = new Padding(4, 0, 4, 0);
            label10.Name = "label10";
            label10.Size = new Size(25, 15);
            label10.TabIndex = 20;
            label10.Text = "[%]";
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label8.Location = new Point(9, 24);
            label8.Margin = new Padding(4, 0, 4, 0);
            label8.Name = "label8";
            label8.Size = new Size(55, 15);
            label8.TabIndex = 10;
            label8.Text = "Texthöhe";
            // 
            // Tx1Fact
            // 
            Tx1Fact.Location = new Point(100, 23);
            Tx1Fact.Margin = new Padding(4);
            Tx1Fact.Name = "Tx1Fact";
            Tx1Fact.Size = new Size(35, 23);
            Tx1Fact.TabIndex = 19;
            Tx1Fact.Tag = "i";
            Tx1Fact.Text = "100";
            // 
            // cboxProduzenteninfosAnwenden
            // 
            cboxProduzenteninfosAnwenden.AutoSize = true;
            cboxProduzenteninfosAnwenden.Location = new Point(9, 227);
            cboxProduzenteninfosAnwenden.Name = "FixedPr";
            cboxProduzenteninfosAnwenden.Size = new Size(206, 19);
            cboxProduzenteninfosAnwenden.TabIndex = 18;
            cboxProduzenteninfosAnwenden.Text = "TEC/PXML Produzent übersteuern";
            cboxProduzenteninfosAnwenden.UseVisualStyleBackColor = true;
            // 
            // produzenteninfofeld0
            // 
            produzenteninfofeld0.Location = new Point(9, 57);
            produzenteninfofeld0.Margin = new Padding(4);
            produzenteninfofeld0.Name = "Tx1";
            produzenteninfofeld0.Size = new Size(225, 23);
            produzenteninfofeld0.TabIndex = 13;
            // 
            // produzenteninfofeld1
            // 
            produzenteninfofeld1.Location = new Point(9, 81);
            produzenteninfofeld1.Margin = new Padding(4);
            produzenteninfofeld1.Name = "Tx2";
            produzenteninfofeld1.Size = new Size(225, 23);
            produzenteninfofeld1.TabIndex = 14;
            // 
            // produzenteninfofeld4
            // 
            produzenteninfofeld4.Location = new Point(9, 153);
            produzenteninfofeld4.Margin = new Padding(4);
            produzenteninfofeld4.Name = "Tx5";
            produzenteninfofeld4.Size = new Size(225, 23);
            produzenteninfofeld4.TabIndex = 17;
            // 
            // produzenteninfofeld2
            // 
            produzenteninfofeld2.Location = new Point(9, 105);
            produzenteninfofeld2.Margin = new Padding(4);
            produzenteninfofeld2.Name = "Tx3";
            produzenteninfofeld2.Size = new Size(225, 23);
            produzenteninfofeld2.TabIndex = 15;
            // 
            // produzenteninfofeld3
            // 
            produzenteninfofeld3.Location = new Point(9, 129);
            produzenteninfofeld3.Margin = new Padding(4);
            produzenteninfofeld3.Name = "Tx4";
            produzenteninfofeld3.Size = new Size(225, 23);
            produzenteninfofeld3.TabIndex = 16;
            // 
            // gbA6optionen
            // 
            gbA6optionen.Controls.Add(DoFill);
            gbA6optionen.Controls.Add(SinglePage);
            gbA6optionen.Location = new Point(9, 290);
            gbA6optionen.Name = "groupBox3";
            gbA6optionen.Size = new Size(358, 127);
            gbA6optionen.TabIndex = 13;
            gbA6optionen.TabStop = false;
            gbA6optionen.Text = "MELMEREN A6 Etikettendruck";
            // 
            // DoFill
            // 
            DoFill.AutoSize = true;
            DoFill.Location = new Point(9, 55);
            DoFill.Name = "DoFill";
            DoFill.Size = new Size(163, 19);
            DoFill.TabIndex = 1;
            DoFill.Text = "Hintergrundfüllung farbig";
            DoFill.UseVisualStyleBackColor = true;
            // 
            // SinglePage
            // 
            SinglePage.AutoSize = true;
            SinglePage.Location = new Point(9, 31);
            SinglePage.Name = "SinglePage";
            SinglePage.Size = new Size(203, 19);
            SinglePage.TabIndex = 0;
            SinglePage.Text = "QR-Code Etiketten nicht drucken.";
            SinglePage.UseVisualStyleBackColor = true;
            // 
            // pictureBox1
            // 
            pictureBox1.BackgroundImageLayout = ImageLayout.None;
            pictureBox1.Image = Properties.Resources.MELMEREN_INT2;
            pictureBox1.Location = new Point(375, 294);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(313, 122);
            pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox1.TabIndex = 14;
            pictureBox1.TabStop = false;
            // 
            // comboPapierlayouts
            // 
            comboPapierlayouts.AutoCompleteCustomSource.AddRange(["A6", "A6+A6 QR", "musterkunde"]);
            comboPapierlayouts.DropDownStyle = ComboBoxStyle.DropDownList;
            comboPapierlayouts.FormattingEnabled = true;
            comboPapierlayouts.Items.AddRange(["A6", "A6 x 0.25", "A6 x 0.25 2x QR", ""]);
            comboPapierlayouts.Location = new Point(166, 69);
            comboPapierlayouts.Name = "LayoutIndex";
            comboPapierlayouts.Size = new Size(200, 23);
            comboPapierlayouts.TabIndex = 16;
            comboPapierlayouts.Tag = "i";
            comboPapierlayouts.SelectedIndexChanged += LayoutIndex_SelectedIndexChanged;
            // 
            // labelPapier
            // 
            labelPapier.AutoSize = true;
            labelPapier.Location = new Point(9, 70);
            labelPapier.Name = "label9";
            labelPapier.Size = new Size(40, 15);
            labelPapier.TabIndex = 15;
            labelPapier.Text = "Papier";
            // 
            // IsImperial
            // 
            IsImperial.AutoSize = true;
            IsImperial.Location = new Point(271, 35);
            IsImperial.Name = "IsImperial";
            IsImperial.Size = new Size(69, 19);
            IsImperial.TabIndex = 10;
            IsImperial.Text = "Imperial";
            IsImperial.UseVisualStyleBackColor = true;
            IsImperial.CheckedChanged += IsImperial_CheckedChanged;
            // 
            // comboPapierstandards
            // 
            comboPapierstandards.DropDownStyle = ComboBoxStyle.DropDownList;
            comboPapierstandards.FormattingEnabled = true;
            comboPapierstandards.Location = new Point(73, 69);
            comboPapierstandards.Name = "PaperStd";
            comboPapierstandards.Size = new Size(85, 23);
            comboPapierstandards.TabIndex = 17;
            comboPapierstandards.Tag = "i";
            comboPapierstandards.SelectedIndexChanged += PaperStd_SelectedIndexChanged;
            // 
            // SettingsDlg
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(698, 476);
            Controls.Add(comboPapierstandards);
            Controls.Add(IsImperial);
            Controls.Add(comboPapierlayouts);
            Controls.Add(labelPapier);
            Controls.Add(pictureBox1);
            Controls.Add(gbA6optionen);
            Controls.Add(gbProduzenteninfos);
            Controls.Add(comboSprachen);
            Controls.Add(labelSprache);
            Controls.Add(gbLogothemen);
            Controls.Add(OKbutt);
            Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Icon = (Icon)resources.GetObject("$this.Icon");
            Margin = new Padding(4);
            Name = "SettingsDlg";
            Text = "Einstellungen";
            Load += Settingsdlg_Load;
            gbLogothemen.ResumeLayout(false);
            gbLogothemen.PerformLayout();
            gbProduzenteninfos.ResumeLayout(false);
            gbProduzenteninfos.PerformLayout();
            gbA6optionen.ResumeLayout(false);
            gbA6optionen.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
