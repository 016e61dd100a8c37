namespace ZalbeVel
{
    partial class BewFUDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BewFUDlg));
            copy_ueta = new System.Windows.Forms.CheckBox();
            copy_uxsi = new System.Windows.Forms.CheckBox();
            copy_oeta = new System.Windows.Forms.CheckBox();
            copy_oxsi = new System.Windows.Forms.CheckBox();
            cboxOffsetIsBetondeckungZumRand = new System.Windows.Forms.CheckBox();
            offset = new AbrundbareBox();
            info = new System.Windows.Forms.Label();
            OK_button = new AbrundbareTaste();
            labelOffsetUnit = new System.Windows.Forms.Label();
            titelOffsetIsBetondeckungZumRand = new System.Windows.Forms.Label();
            titelStabverteilungImBFUmrZentrieren = new System.Windows.Forms.Label();
            cboxStabverteilungImBFUmrZentrieren = new System.Windows.Forms.CheckBox();
            SuspendLayout();
            // 
            // copy_ueta
            // 
            copy_ueta.AutoSize = true;
            copy_ueta.Location = new System.Drawing.Point(6, 17);
            copy_ueta.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            copy_ueta.Name = "copy_ueta";
            copy_ueta.Size = new System.Drawing.Size(166, 19);
            copy_ueta.TabIndex = 0;
            copy_ueta.Text = "Übernehmen von der Lage";
            copy_ueta.UseVisualStyleBackColor = true;
            copy_ueta.CheckedChanged += copy_ueta_CheckedChanged;
            // 
            // copy_uxsi
            // 
            copy_uxsi.AutoSize = true;
            copy_uxsi.Location = new System.Drawing.Point(6, 44);
            copy_uxsi.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            copy_uxsi.Name = "copy_uxsi";
            copy_uxsi.Size = new System.Drawing.Size(166, 19);
            copy_uxsi.TabIndex = 1;
            copy_uxsi.Text = "Übernehmen von der Lage";
            copy_uxsi.UseVisualStyleBackColor = true;
            copy_uxsi.CheckedChanged += copy_uxsi_CheckedChanged;
            // 
            // copy_oeta
            // 
            copy_oeta.AutoSize = true;
            copy_oeta.Location = new System.Drawing.Point(6, 96);
            copy_oeta.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            copy_oeta.Name = "copy_oeta";
            copy_oeta.Size = new System.Drawing.Size(166, 19);
            copy_oeta.TabIndex = 2;
            copy_oeta.Text = "Übernehmen von der Lage";
            copy_oeta.UseVisualStyleBackColor = true;
            copy_oeta.CheckedChanged += copy_oeta_CheckedChanged;
            // 
            // copy_oxsi
            // 
            copy_oxsi.AutoSize = true;
            copy_oxsi.Location = new System.Drawing.Point(6, 122);
            copy_oxsi.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            copy_oxsi.Name = "copy_oxsi";
            copy_oxsi.Size = new System.Drawing.Size(166, 19);
            copy_oxsi.TabIndex = 3;
            copy_oxsi.Text = "Übernehmen von der Lage";
            copy_oxsi.UseVisualStyleBackColor = true;
            copy_oxsi.CheckedChanged += copy_oxsi_CheckedChanged;
            // 
            // cboxOffsetIsBetondeckungZumRand
            // 
            cboxOffsetIsBetondeckungZumRand.AutoSize = true;
            cboxOffsetIsBetondeckungZumRand.Location = new System.Drawing.Point(262, 222);
            cboxOffsetIsBetondeckungZumRand.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            cboxOffsetIsBetondeckungZumRand.Name = "cboxOffsetIsBetondeckungZumRand";
            cboxOffsetIsBetondeckungZumRand.Size = new System.Drawing.Size(36, 19);
            cboxOffsetIsBetondeckungZumRand.TabIndex = 4;
            cboxOffsetIsBetondeckungZumRand.Text = "↔";
            cboxOffsetIsBetondeckungZumRand.UseVisualStyleBackColor = true;
            cboxOffsetIsBetondeckungZumRand.CheckedChanged += cboxOffsetIsBetondeckungZumRand_CheckedChanged;
            // 
            // offset
            // 
            offset.Location = new System.Drawing.Point(262, 192);
            offset.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            offset.Name = "offset";
            offset.Size = new System.Drawing.Size(69, 23);
            offset.TabIndex = 5;
            offset.MouseLeave += offset_MouseLeave;
            offset.Validating += offset_Validating;
            // 
            // info
            // 
            info.AutoSize = true;
            info.Location = new System.Drawing.Point(6, 193);
            info.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            info.Name = "info";
            info.Size = new System.Drawing.Size(129, 15);
            info.TabIndex = 6;
            info.Text = "Bewehrungsfeld-Offset";
            // 
            // OK_button
            // 
            OK_button.DialogResult = System.Windows.Forms.DialogResult.OK;
            OK_button.Location = new System.Drawing.Point(1, 294);
            OK_button.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            OK_button.Name = "OK_button";
            OK_button.Size = new System.Drawing.Size(88, 23);
            OK_button.TabIndex = 7;
            OK_button.Text = "OK";
            OK_button.UseVisualStyleBackColor = true;
            OK_button.Click += OK_button_Click;
            // 
            // labelOffsetUnit
            // 
            labelOffsetUnit.AutoSize = true;
            labelOffsetUnit.Location = new System.Drawing.Point(340, 195);
            labelOffsetUnit.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            labelOffsetUnit.Name = "labelOffsetUnit";
            labelOffsetUnit.Size = new System.Drawing.Size(29, 15);
            labelOffsetUnit.TabIndex = 10;
            labelOffsetUnit.Text = "mm";
            // 
            // titelOffsetIsBetondeckungZumRand
            // 
            titelOffsetIsBetondeckungZumRand.AutoSize = true;
            titelOffsetIsBetondeckungZumRand.Location = new System.Drawing.Point(6, 223);
            titelOffsetIsBetondeckungZumRand.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            titelOffsetIsBetondeckungZumRand.Name = "titelOffsetIsBetondeckungZumRand";
            titelOffsetIsBetondeckungZumRand.Size = new System.Drawing.Size(196, 15);
            titelOffsetIsBetondeckungZumRand.TabIndex = 11;
            titelOffsetIsBetondeckungZumRand.Text = "Als Rand-Betondeckung verwenden";
            // 
            // titelStabverteilungImBFUmrZentrieren
            // 
            titelStabverteilungImBFUmrZentrieren.AutoSize = true;
            titelStabverteilungImBFUmrZentrieren.Location = new System.Drawing.Point(6, 253);
            titelStabverteilungImBFUmrZentrieren.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            titelStabverteilungImBFUmrZentrieren.Name = "titelStabverteilungImBFUmrZentrieren";
            titelStabverteilungImBFUmrZentrieren.Size = new System.Drawing.Size(194, 15);
            titelStabverteilungImBFUmrZentrieren.TabIndex = 13;
            titelStabverteilungImBFUmrZentrieren.Text = "Stabverteilung im Umriss zentrieren";
            // 
            // cboxStabverteilungImBFUmrZentrieren
            // 
            cboxStabverteilungImBFUmrZentrieren.AutoSize = true;
            cboxStabverteilungImBFUmrZentrieren.Checked = true;
            cboxStabverteilungImBFUmrZentrieren.CheckState = System.Windows.Forms.CheckState.Checked;
            cboxStabverteilungImBFUmrZentrieren.Location = new System.Drawing.Point(262, 252);
            cboxStabverteilungImBFUmrZentrieren.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            cboxStabverteilungImBFUmrZentrieren.Name = "cboxStabverteilungImBFUmrZentrieren";
            cboxStabverteilungImBFUmrZentrieren.Size = new System.Drawing.Size(15, 14);
            cboxStabverteilungImBFUmrZentrieren.TabIndex = 12;
            cboxStabverteilungImBFUmrZentrieren.UseVisualStyleBackColor = true;
            // 
            // BewFUDlg
            // 
            AcceptButton = OK_button;
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ClientSize = new System.Drawing.Size(377, 321);
            Controls.Add(titelStabverteilungImBFUmrZentrieren);
            Controls.Add(cboxStabverteilungImBFUmrZentrieren);
            Controls.Add(titelOffsetIsBetondeckungZumRand);
            Controls.Add(labelOffsetUnit);
            Controls.Add(OK_button);
            Controls.Add(info);
            Controls.Add(offset);
            Controls.Add(cboxOffsetIsBetondeckungZumRand);
            Controls.Add(copy_oxsi);
            Controls.Add(copy_oeta);
            Controls.Add(copy_uxsi);
            Controls.Add(copy_ueta);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "BewFUDlg";
            Text = "Bewehrungsfeldumriss erstellen";
            FormClosing += BewFUDlg_FormClosing;
            FormClosed += BewFUDlg_FormClosed;
            Load += BewFUDlg_Load;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.CheckBox copy_ueta;
        private System.Windows.Forms.CheckBox copy_uxsi;
        private System.Windows.Forms.CheckBox copy_oeta;
        private System.Windows.Forms.CheckBox copy_oxsi;
        private System.Windows.Forms.CheckBox cboxOffsetIsBetondeckungZumRand;
        private AbrundbareBox offset;
        private System.Windows.Forms.Label info;
        private AbrundbareTaste OK_button;
        private System.Windows.Forms.Label labelOffsetUnit;
        private System.Windows.Forms.Label titelOffsetIsBetondeckungZumRand;
        private System.Windows.Forms.Label titelStabverteilungImBFUmrZentrieren;
        private System.Windows.Forms.CheckBox cboxStabverteilungImBFUmrZentrieren;
    }
}
