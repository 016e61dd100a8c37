using System;

namespace ZalbeVel
{
    partial class StretchDlg
    {
        private static bool EinheitIsImperial;

        public static StretchDlg Instanz;

        public static System.Drawing.Point Ort;
        public static string Entfernung;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.OK_button = new AbrundbareTaste();
            this.lbDistanceUnit = new System.Windows.Forms.Label();
            this.tbEntfernung = new System.Windows.Forms.TextBox();
            this.lbDistance = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            // OK_button
            //
            this.OK_button.Location = new System.Drawing.Point(47, 20);
            this.OK_button.Name = "OK_button";
            this.OK_button.Size = new System.Drawing.Size(35, 20);
            this.OK_button.TabIndex = 7;
            this.OK_button.Text = "OK";
            this.OK_button.UseVisualStyleBackColor = true;
            this.OK_button.Visible = false;
            this.OK_button.Click += new System.EventHandler(this.OK_button_Click);
            //
            // lbDistanceUnit
            //
            this.lbDistanceUnit.AutoSize = true;
            this.lbDistanceUnit.Location = new System.Drawing.Point(96, 23);
            this.lbDistanceUnit.Name = "lbDistanceUnit";
            this.lbDistanceUnit.Size = new System.Drawing.Size(23, 13);
            this.lbDistanceUnit.TabIndex = 6;
            this.lbDistanceUnit.Text = "mm";
            //
            // tbEntfernung
            //
            this.tbEntfernung.Location = new System.Drawing.Point(5, 19);
            this.tbEntfernung.Name = "tbEntfernung";
            this.tbEntfernung.Size = new System.Drawing.Size(84, 20);
            this.tbEntfernung.TabIndex = 5;
            //
            // lbDistance
            //
            this.lbDistance.AutoSize = true;
            this.lbDistance.Location = new System.Drawing.Point(2, 3);
            this.lbDistance.Name = "lbDistance";
            this.lbDistance.Size = new System.Drawing.Size(121, 13);
            this.lbDistance.TabIndex = 8;
            this.lbDistance.Text = "Entfernung";
            //
            // StretchDlg
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(125, 45);
            this.ControlBox = false;
            this.Controls.Add(this.lbDistance);
            this.Controls.Add(this.OK_button);
            this.Controls.Add(this.lbDistanceUnit);
            this.Controls.Add(this.tbEntfernung);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "StretchDlg";
            this.Text = "Betondeckung/Abstand";
            this.Load += new System.EventHandler(this.StretchDlg_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button OK_button;
        private System.Windows.Forms.Label lbDistanceUnit;
        private System.Windows.Forms.TextBox tbEntfernung;
        private System.Windows.Forms.Label lbDistance;
    }
}
