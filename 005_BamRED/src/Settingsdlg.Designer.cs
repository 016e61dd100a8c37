namespace BamRED
{
    partial class Settingsdlg
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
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
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Settingsdlg));
            OKbutt = new Button();
            groupBox1 = new GroupBox();
            MaxWeight = new Label();
            MaxLength = new Label();
            MaxPcEle = new TextBox();
            MaxPcEleLabel = new Label();
            MaxPc = new TextBox();
            MaxPcLabel = new Label();
            MaxLen = new TextBox();
            label3 = new Label();
            MaxMassm = new TextBox();
            label2 = new Label();
            label1 = new Label();
            LangIndex = new ComboBox();
            pictureBox1 = new PictureBox();
            IsImperial = new CheckBox();
            groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            SuspendLayout();
            // 
            // OKbutt
            // 
            OKbutt.Location = new Point(407, 405);
            OKbutt.Name = "OKbutt";
            OKbutt.Size = new Size(80, 23);
            OKbutt.TabIndex = 8;
            OKbutt.Text = "OK";
            OKbutt.UseVisualStyleBackColor = true;
            OKbutt.Click += OKbutt_Click;
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(MaxWeight);
            groupBox1.Controls.Add(MaxLength);
            groupBox1.Controls.Add(MaxPcEle);
            groupBox1.Controls.Add(MaxPcEleLabel);
            groupBox1.Controls.Add(MaxPc);
            groupBox1.Controls.Add(MaxPcLabel);
            groupBox1.Controls.Add(MaxLen);
            groupBox1.Controls.Add(label3);
            groupBox1.Controls.Add(MaxMassm);
            groupBox1.Controls.Add(label2);
            groupBox1.Location = new Point(13, 61);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(474, 185);
            groupBox1.TabIndex = 9;
            groupBox1.TabStop = false;
            groupBox1.Text = "Maximale Werte";
            // 
            // MaxWeight
            // 
            MaxWeight.AutoSize = true;
            MaxWeight.Location = new Point(355, 34);
            MaxWeight.Name = "MaxWeight";
            MaxWeight.Size = new Size(111, 15);
            MaxWeight.TabIndex = 9;
            MaxWeight.Text = "<= x [kg/m] | [lb/ft]";
            // 
            // MaxLength
            // 
            MaxLength.AutoSize = true;
            MaxLength.Location = new Point(355, 68);
            MaxLength.Name = "MaxLength";
            MaxLength.Size = new Size(78, 15);
            MaxLength.TabIndex = 8;
            MaxLength.Text = "<= x [m] | [ft]";
            // 
            // MaxPcEle
            // 
            MaxPcEle.Location = new Point(149, 135);
            MaxPcEle.Name = "MaxPcEle";
            MaxPcEle.Size = new Size(191, 23);
            MaxPcEle.TabIndex = 7;
            MaxPcEle.Tag = "i";
            MaxPcEle.Text = "4";
            MaxPcEle.Visible = false;
            // 
            // MaxPcEleLabel
            // 
            MaxPcEleLabel.AutoSize = true;
            MaxPcEleLabel.Location = new Point(9, 136);
            MaxPcEleLabel.Name = "MaxPcEleLabel";
            MaxPcEleLabel.Size = new Size(97, 15);
            MaxPcEleLabel.TabIndex = 6;
            MaxPcEleLabel.Text = "Anzahl Teppiche:";
            MaxPcEleLabel.Visible = false;
            // 
            // MaxPc
            // 
            MaxPc.Location = new Point(149, 101);
            MaxPc.Name = "MaxPc";
            MaxPc.Size = new Size(191, 23);
            MaxPc.TabIndex = 5;
            MaxPc.Tag = "i";
            MaxPc.Text = "300";
            MaxPc.Visible = false;
            // 
            // MaxPcLabel
            // 
            MaxPcLabel.AutoSize = true;
            MaxPcLabel.Location = new Point(9, 102);
            MaxPcLabel.Name = "MaxPcLabel";
            MaxPcLabel.Size = new Size(78, 15);
            MaxPcLabel.TabIndex = 4;
            MaxPcLabel.Text = "Anzahl Stäbe:";
            MaxPcLabel.Visible = false;
            // 
            // MaxLen
            // 
            MaxLen.Location = new Point(149, 67);
            MaxLen.Name = "MaxLen";
            MaxLen.Size = new Size(191, 23);
            MaxLen.TabIndex = 3;
            MaxLen.Text = "45.2";
            MaxLen.Validating += MaxLen_Validating;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(9, 68);
            label3.Name = "label3";
            label3.Size = new Size(39, 15);
            label3.TabIndex = 2;
            label3.Text = "Länge";
            // 
            // MaxMassm
            // 
            MaxMassm.Location = new Point(149, 33);
            MaxMassm.Name = "MaxMassm";
            MaxMassm.Size = new Size(191, 23);
            MaxMassm.TabIndex = 1;
            MaxMassm.Tag = "i";
            MaxMassm.Text = "190";
            MaxMassm.Validating += MaxMassm_Validating;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(9, 34);
            label2.Name = "label2";
            label2.Size = new Size(50, 15);
            label2.TabIndex = 0;
            label2.Text = "Gewicht";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(22, 19);
            label1.Name = "label1";
            label1.Size = new Size(49, 15);
            label1.TabIndex = 10;
            label1.Text = "Sprache";
            // 
            // LangIndex
            // 
            LangIndex.DropDownStyle = ComboBoxStyle.DropDownList;
            LangIndex.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            LangIndex.FormattingEnabled = true;
            LangIndex.Location = new Point(162, 18);
            LangIndex.Name = "LangIndex";
            LangIndex.Size = new Size(191, 23);
            LangIndex.TabIndex = 11;
            // 
            // pictureBox1
            // 
            pictureBox1.ErrorImage = (Image)resources.GetObject("pictureBox1.ErrorImage");
            pictureBox1.Image = BamRED.Properties.Resources.MELMEREN_RED;
            pictureBox1.Location = new Point(13, 272);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(474, 109);
            pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox1.TabIndex = 12;
            pictureBox1.TabStop = false;
            // 
            // IsImperial
            // 
            IsImperial.AutoSize = true;
            IsImperial.Location = new Point(368, 18);
            IsImperial.Name = "IsImperial";
            IsImperial.Size = new Size(69, 19);
            IsImperial.TabIndex = 13;
            IsImperial.Text = "Imperial";
            IsImperial.UseVisualStyleBackColor = true;
            IsImperial.CheckedChanged += IsImperial_CheckedChanged;
            // 
            // Settingsdlg
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(502, 444);
            Controls.Add(IsImperial);
            Controls.Add(pictureBox1);
            Controls.Add(LangIndex);
            Controls.Add(label1);
            Controls.Add(groupBox1);
            Controls.Add(OKbutt);
            Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = (Icon)resources.GetObject("$this.Icon");
            Margin = new Padding(4);
            Name = "Settingsdlg";
            SizeGripStyle = SizeGripStyle.Hide;
            Text = "Einstellungen";
            Load += settingsdlg_Load;
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private Button OKbutt;
        private GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox LangIndex;
        private System.Windows.Forms.TextBox MaxPc;
        private System.Windows.Forms.Label MaxPcLabel;
        private System.Windows.Forms.TextBox MaxLen;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox MaxMassm;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox MaxPcEle;
        private System.Windows.Forms.Label MaxPcEleLabel;
        private PictureBox pictureBox1;
        private System.Windows.Forms.Label MaxWeight;
        private System.Windows.Forms.Label MaxLength;
        private System.Windows.Forms.CheckBox IsImperial;
    }
}
