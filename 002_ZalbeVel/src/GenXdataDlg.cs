/*
 * Edits a figure's data in a small dialog built on vdFigDatenDlg, with two SuperCombo fields whose
 * XmlAdresse values are "Ty" and "Page". Load hands off to SubLoad, and OK copies every combo
 * value back to the figure.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MiviTro.Professional.vdApplication;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.Control;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;

namespace ZalbeVel {
    public class GenXdataDlg : vdFigDatenDlg {
        private System.ComponentModel.IContainer components;
        private Button CancelButton;
        private Button OKbutton;
        private SuperControls.SuperCombo gesbew;
        private Label label1;
        private SuperControls.SuperCombo superCombo1;
        private Label label2;

        /// <summary>
        /// Passes the figure and "Frame" to the base dialog, together with the optional dir and
        /// caption.
        /// </summary>
        public GenXdataDlg(vdPrimary fig, string dir = null, string caption = null)
            : base(fig, "Frame", dir, caption) {
            InitializeComponent();
        }

        /// <summary>
        /// OKbutton has DialogResult.OK, so the form closes with OK after this handler has copied
        /// the combo values to the figure.
        /// </summary>
        private void OKbutton_Click(object sender, EventArgs e) {
            UebertrageAlleSupercombodatenAnFigur();
        }

        private void GenXdataDlg_Load(object sender, EventArgs e) {
            SubLoad();
        }

        private void OKbutton_MouseHover(object sender, EventArgs e) {

        }

        #region Windows Form Designer generated code
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        ///
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// 
        private void InitializeComponent() {
            OKbutton = new Button();
            superCombo1 = new SuperControls.SuperCombo();
            label2 = new Label();
            CancelButton = new Button();
            gesbew = new SuperControls.SuperCombo();
            label1 = new Label();
            SuspendLayout();
            // 
            // OKbutton
            // 
            OKbutton.DialogResult = DialogResult.OK;
            OKbutton.Location = new Point(12, 226);
            OKbutton.Name = "OKbutton";
            OKbutton.Size = new Size(74, 24);
            OKbutton.TabIndex = 22;
            OKbutton.Text = "OK";
            OKbutton.UseVisualStyleBackColor = true;
            OKbutton.Click += OKbutton_Click;
            OKbutton.MouseHover += OKbutton_MouseHover;
            // 
            // superCombo1
            // 
            superCombo1.DropDownStyle = ComboBoxStyle.Simple;
            superCombo1.HatSuchtaste = false;
            superCombo1.Location = new Point(117, 12);
            superCombo1.Name = "superCombo1";
            superCombo1.NumericRange = "";
            superCombo1.Size = new Size(141, 24);
            superCombo1.SText = "Unknown";
            superCombo1.TabIndex = 25;
            superCombo1.Input = SuperControls.InputTyp.Säure;
            superCombo1.XmlAdresse = "Ty";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(22, 16);
            label2.Name = "label2";
            label2.Size = new Size(68, 13);
            label2.TabIndex = 24;
            label2.Text = "Object Type:";
            // 
            // CancelButton
            // 
            CancelButton.DialogResult = DialogResult.Cancel;
            CancelButton.Location = new Point(198, 226);
            CancelButton.Name = "CancelButton";
            CancelButton.Size = new Size(74, 24);
            CancelButton.TabIndex = 23;
            CancelButton.Text = "Abbruch";
            CancelButton.UseVisualStyleBackColor = true;
            // 
            // gesbew
            // 
            gesbew.DropDownStyle = ComboBoxStyle.Simple;
            gesbew.HatSuchtaste = false;
            gesbew.Location = new Point(117, 47);
            gesbew.Name = "gesbew";
            gesbew.NumericRange = "";
            gesbew.Size = new Size(141, 24);
            gesbew.SText = "Kence";
            gesbew.TabIndex = 21;
            gesbew.Input = SuperControls.InputTyp.Text;
            gesbew.XmlAdresse = "Page";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(22, 47);
            label1.Name = "label1";
            label1.Size = new Size(75, 13);
            label1.TabIndex = 20;
            label1.Text = "Page Number:";
            // 
            // GenXdataDlg
            // 
            AcceptButton = OKbutton;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(284, 262);
            Controls.Add(superCombo1);
            Controls.Add(label2);
            Controls.Add(CancelButton);
            Controls.Add(OKbutton);
            Controls.Add(gesbew);
            Controls.Add(label1);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "GenXdataDlg";
            Text = "GenXdataDlg";
            Load += GenXdataDlg_Load;
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion
    }
}
