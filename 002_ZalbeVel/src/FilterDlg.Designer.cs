using System.Drawing;
using System.Windows.Forms;

namespace ZalbeVel {
    partial class FilterDlg {
        private System.ComponentModel.IContainer components;
        private AbrundbareTaste btnAuswahlfensterNBB;
        private CheckBox cbTxts;
        private Label label1;
        private AbrundbareBox tbLfdNr;
        private AbrundbareTaste btOK;
        private AbrundbareTaste btnSelBargroupByParallel;
        private NumericUpDown NumUpDwnToleranz;
        private Label label2;
        private UIToolbox.RadioButtonPanel radioButtonPanel1;
        private UIToolbox.RadioGroupBox gbBargroupByParallel;
        private UIToolbox.RadioGroupBox gbTepSgrpn;
        private UIToolbox.RadioGroupBox gbNBB;
        private ComboBox comboVerlegungskat;
        private UIToolbox.RadioGroupBox rgboxMaszlinien;
        private AbrundbareTaste btnAuswahlfensterMaszlinien;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterDlg));
            btnAuswahlfensterNBB = new AbrundbareTaste();
            cbTxts = new CheckBox();
            label1 = new Label();
            tbLfdNr = new AbrundbareBox();
            btOK = new AbrundbareTaste();
            btnSelBargroupByParallel = new AbrundbareTaste();
            NumUpDwnToleranz = new NumericUpDown();
            label2 = new Label();
            radioButtonPanel1 = new UIToolbox.RadioButtonPanel();
            gbBargroupByParallel = new UIToolbox.RadioGroupBox();
            gbTepSgrpn = new UIToolbox.RadioGroupBox();
            comboVerlegungskat = new ComboBox();
            gbNBB = new UIToolbox.RadioGroupBox();
            rgboxMaszlinien = new UIToolbox.RadioGroupBox();
            btnAuswahlfensterMaszlinien = new AbrundbareTaste();
            ((System.ComponentModel.ISupportInitialize)NumUpDwnToleranz).BeginInit();
            radioButtonPanel1.SuspendLayout();
            gbBargroupByParallel.SuspendLayout();
            gbTepSgrpn.SuspendLayout();
            gbNBB.SuspendLayout();
            rgboxMaszlinien.SuspendLayout();
            SuspendLayout();
            // 
            // btnAuswahlfensterNBB
            // 
            btnAuswahlfensterNBB.Location = new Point(7, 65);
            btnAuswahlfensterNBB.Margin = new Padding(4, 3, 4, 3);
            btnAuswahlfensterNBB.Name = "btnAuswahlfensterNBB";
            btnAuswahlfensterNBB.Size = new Size(88, 23);
            btnAuswahlfensterNBB.TabIndex = 1;
            btnAuswahlfensterNBB.Text = "1660";
            btnAuswahlfensterNBB.UseVisualStyleBackColor = true;
            btnAuswahlfensterNBB.Click += btnAuswahlfensterNBB_Click;
            // 
            // cbTxts
            // 
            cbTxts.AutoSize = true;
            cbTxts.Checked = true;
            cbTxts.CheckState = CheckState.Checked;
            cbTxts.Enabled = false;
            cbTxts.Location = new Point(7, 23);
            cbTxts.Margin = new Padding(4, 3, 4, 3);
            cbTxts.Name = "cbTxts";
            cbTxts.Size = new Size(44, 19);
            cbTxts.TabIndex = 2;
            cbTxts.Text = "568";
            cbTxts.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(64, 27);
            label1.Name = "label1";
            label1.Size = new Size(25, 15);
            label1.TabIndex = 3;
            label1.Text = "758";
            // 
            // tbLfdNr
            // 
            tbLfdNr.Location = new Point(6, 23);
            tbLfdNr.Name = "tbLfdNr";
            tbLfdNr.Size = new Size(49, 23);
            tbLfdNr.TabIndex = 2;
            // 
            // btOK
            // 
            btOK.Location = new Point(195, 65);
            btOK.Margin = new Padding(4, 3, 4, 3);
            btOK.Name = "btOK";
            btOK.Size = new Size(38, 23);
            btOK.TabIndex = 1;
            btOK.Text = "OK";
            btOK.UseVisualStyleBackColor = true;
            btOK.Click += btOK_Click;
            // 
            // btnSelBargroupByParallel
            // 
            btnSelBargroupByParallel.Location = new Point(6, 65);
            btnSelBargroupByParallel.Margin = new Padding(4, 3, 4, 3);
            btnSelBargroupByParallel.Name = "btnSelBargroupByParallel";
            btnSelBargroupByParallel.Size = new Size(88, 23);
            btnSelBargroupByParallel.TabIndex = 6;
            btnSelBargroupByParallel.Text = "1660";
            btnSelBargroupByParallel.UseVisualStyleBackColor = true;
            btnSelBargroupByParallel.Click += btnSelBargroupByParallel_Click;
            // 
            // NumUpDwnToleranz
            // 
            NumUpDwnToleranz.DecimalPlaces = 3;
            NumUpDwnToleranz.Increment = new decimal(new int[] { 1, 0, 0, 196608 });
            NumUpDwnToleranz.Location = new Point(7, 22);
            NumUpDwnToleranz.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
            NumUpDwnToleranz.Name = "NumUpDwnToleranz";
            NumUpDwnToleranz.Size = new Size(55, 23);
            NumUpDwnToleranz.TabIndex = 9;
            NumUpDwnToleranz.Value = new decimal(new int[] { 1, 0, 0, 196608 });
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(69, 26);
            label2.Name = "label2";
            label2.Size = new Size(31, 15);
            label2.TabIndex = 8;
            label2.Text = "1815";
            // 
            // radioButtonPanel1
            // 
            radioButtonPanel1.Controls.Add(rgboxMaszlinien);
            radioButtonPanel1.Controls.Add(gbBargroupByParallel);
            radioButtonPanel1.Controls.Add(gbTepSgrpn);
            radioButtonPanel1.Controls.Add(gbNBB);
            radioButtonPanel1.Location = new Point(3, 2);
            radioButtonPanel1.Name = "radioButtonPanel1";
            radioButtonPanel1.Size = new Size(538, 247);
            radioButtonPanel1.TabIndex = 9;
            // 
            // gbBargroupByParallel
            // 
            gbBargroupByParallel.Controls.Add(NumUpDwnToleranz);
            gbBargroupByParallel.Controls.Add(label2);
            gbBargroupByParallel.Controls.Add(btnSelBargroupByParallel);
            gbBargroupByParallel.DisableChildrenIfUnchecked = true;
            gbBargroupByParallel.Location = new Point(18, 131);
            gbBargroupByParallel.Name = "gbBargroupByParallel";
            gbBargroupByParallel.Size = new Size(249, 100);
            gbBargroupByParallel.TabIndex = 2;
            gbBargroupByParallel.TabStop = false;
            gbBargroupByParallel.Text = "1814";
            // 
            // gbTepSgrpn
            // 
            gbTepSgrpn.Controls.Add(comboVerlegungskat);
            gbTepSgrpn.Controls.Add(label1);
            gbTepSgrpn.Controls.Add(tbLfdNr);
            gbTepSgrpn.Controls.Add(btOK);
            gbTepSgrpn.DisableChildrenIfUnchecked = true;
            gbTepSgrpn.Location = new Point(279, 12);
            gbTepSgrpn.Name = "gbTepSgrpn";
            gbTepSgrpn.Size = new Size(240, 100);
            gbTepSgrpn.TabIndex = 1;
            gbTepSgrpn.TabStop = false;
            gbTepSgrpn.Text = "414";
            // 
            // comboVerlegungskat
            // 
            comboVerlegungskat.DropDownStyle = ComboBoxStyle.DropDownList;
            comboVerlegungskat.FormattingEnabled = true;
            comboVerlegungskat.Location = new Point(6, 65);
            comboVerlegungskat.Margin = new Padding(4, 3, 4, 3);
            comboVerlegungskat.Name = "comboVerlegungskat";
            comboVerlegungskat.Size = new Size(181, 23);
            comboVerlegungskat.TabIndex = 97;
            // 
            // gbNBB
            // 
            gbNBB.Controls.Add(btnAuswahlfensterNBB);
            gbNBB.Controls.Add(cbTxts);
            gbNBB.DisableChildrenIfUnchecked = true;
            gbNBB.Location = new Point(18, 12);
            gbNBB.Name = "gbNBB";
            gbNBB.Size = new Size(249, 100);
            gbNBB.TabIndex = 0;
            gbNBB.TabStop = false;
            gbNBB.Text = "820";
            // 
            // rgboxMaszlinien
            // 
            rgboxMaszlinien.Controls.Add(btnAuswahlfensterMaszlinien);
            rgboxMaszlinien.DisableChildrenIfUnchecked = true;
            rgboxMaszlinien.Location = new Point(279, 131);
            rgboxMaszlinien.Name = "radioGroupBox1";
            rgboxMaszlinien.Size = new Size(240, 100);
            rgboxMaszlinien.TabIndex = 3;
            rgboxMaszlinien.TabStop = false;
            rgboxMaszlinien.Text = "1876";
            // 
            // btnAuswahlfensterMaszlinien
            // 
            btnAuswahlfensterMaszlinien.Location = new Point(6, 65);
            btnAuswahlfensterMaszlinien.Margin = new Padding(4, 3, 4, 3);
            btnAuswahlfensterMaszlinien.Name = "btnAuswahlfensterMaszlinien";
            btnAuswahlfensterMaszlinien.Size = new Size(88, 23);
            btnAuswahlfensterMaszlinien.TabIndex = 1;
            btnAuswahlfensterMaszlinien.Text = "1660";
            btnAuswahlfensterMaszlinien.UseVisualStyleBackColor = true;
            btnAuswahlfensterMaszlinien.Click += btnAuswahlfensterMaszlinien_Click;
            // 
            // FilterDlg
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            ClientSize = new Size(544, 253);
            Controls.Add(radioButtonPanel1);
            Icon = (Icon)resources.GetObject("$this.Icon");
            Margin = new Padding(4, 3, 4, 3);
            Name = "FilterDlg";
            Tag = "1661";
            Text = "Objektauswahlfilter";
            Load += FilterDlg_Load;
            ((System.ComponentModel.ISupportInitialize)NumUpDwnToleranz).EndInit();
            radioButtonPanel1.ResumeLayout(false);
            gbBargroupByParallel.ResumeLayout(false);
            gbBargroupByParallel.PerformLayout();
            gbTepSgrpn.ResumeLayout(false);
            gbTepSgrpn.PerformLayout();
            gbNBB.ResumeLayout(false);
            gbNBB.PerformLayout();
            rgboxMaszlinien.ResumeLayout(false);
            rgboxMaszlinien.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}
