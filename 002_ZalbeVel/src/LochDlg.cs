/*
 * Property dialog for a hole figure. The figure goes to vdFigDatenDlg together with "Hole", and
 * the base SubLoad runs on Load. Four length inputs for top and bottom X and Y each carry an XML
 * address. OK checks all four if none is checked, closes, and then sends the input data to the
 * figure.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalbeVel.Properties;
using MiviTro.Professional.vdObjects;
using Melmeren;


namespace ZalbeVel
{
    public class LochDlg : vdFigDatenDlg
    {
        #region Fields (9)

        private IContainer components;

        private Button ok;
        private Button cancel;

        /// <summary>
        /// The XmlAdresse set on each combo in InitializeComponent names its data field: BXE, TXE,
        /// BYE, TYE.
        /// </summary>
        private SuperControls.SuperCombo cbUX;
        private SuperControls.SuperCombo cbOX;
        private SuperControls.SuperCombo cbUY;
        private SuperControls.SuperCombo cbOY;

        internal Kartenpanel groupBox1;

        internal CheckBox cBoxUberroll;

        #endregion Fields

        #region Constructors (1)

        public LochDlg(MiviTro.Professional.vdObjects.vdPrimary fig, string dir = null, string caption= null) 
            : base(fig, "Hole", dir, caption)
        {
            InitializeComponent();
            this.Text = Melmeren.BamSprache.Uebersetzung(205, "Loch" ) + " (" + Melmeren.BamSprache.Uebersetzung(1443, "Eigenschaften") + ")";
          
        }

        #endregion Constructors

        #region Methods (5)

        private void ok_Click(object sender, System.EventArgs e)
        {
            // This ensures the transfer never runs with all four fields unchecked.
            if (!this.cbOX.CheckBoxxChecked()
               && !this.cbOY.CheckBoxxChecked()
               && !this.cbUX.CheckBoxxChecked()
               && !this.cbUY.CheckBoxxChecked())
            {
                this.cbOX.SetCheckState(true);
                this.cbOY.SetCheckState(true);
                this.cbUX.SetCheckState(true);
                this.cbUY.SetCheckState(true);
            }
            DialogResult = DialogResult.OK;
            Close();

            // This runs after DialogResult and Close have already been set.
            UebertrageAlleSupercombodatenAnFigur();
            
        }

        /// <summary>
        /// Cancel closes the dialog through its DialogResult of Cancel and through CancelButton,
        /// not through this handler.
        /// </summary>
        private void cancel_Click(object sender, System.EventArgs e)
        {
        }

        private void LochDlg_Load(object sender, System.EventArgs e)
        {
            SubLoad();
        }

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
            this.ok = new System.Windows.Forms.Button();
            this.cancel = new System.Windows.Forms.Button();
            this.groupBox1 = new ZalbeVel.Kartenpanel();
            this.cbUX = new SuperControls.SuperCombo();
            this.cbOX = new SuperControls.SuperCombo();
            this.cbUY = new SuperControls.SuperCombo();
            this.cbOY = new SuperControls.SuperCombo();
            this.cBoxUberroll = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ok
            // 
            this.ok.Location = new System.Drawing.Point(7, 208);
            this.ok.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.ok.Name = "ok";
            this.ok.Size = new System.Drawing.Size(115, 23);
            this.ok.TabIndex = 3;
            this.ok.Text = "OK";
            this.ok.UseVisualStyleBackColor = true;
            this.ok.Click += new System.EventHandler(this.ok_Click);
            // 
            // cancel
            // 
            this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancel.Location = new System.Drawing.Point(247, 208);
            this.cancel.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.cancel.Name = "cancel";
            this.cancel.Size = new System.Drawing.Size(115, 23);
            this.cancel.TabIndex = 4;
            this.cancel.Text = "Abbrechen";
            this.cancel.UseVisualStyleBackColor = true;
            this.cancel.Click += new System.EventHandler(this.cancel_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cbUX);
            this.groupBox1.Controls.Add(this.cbOX);
            this.groupBox1.Controls.Add(this.cbUY);
            this.groupBox1.Controls.Add(this.cbOY);
            this.groupBox1.Eckenradius = 20;
            this.groupBox1.KopfzeileInnenabstand = 16;
            this.groupBox1.Kopfzeilenhoehe = 25;
            this.groupBox1.Location = new System.Drawing.Point(7, 12);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.groupBox1.Rahmendicke = 1;
            this.groupBox1.Size = new System.Drawing.Size(188, 185);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.Text = "Lage";
            // 
            // cbUX
            // 
            this.cbUX.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.cbUX.EingabefehlerVerbergen = false;
            this.cbUX.EmptyInputOK = Melmeren.Bool.Standard;
            this.cbUX.FactorImperialToSI = null;
            this.cbUX.FehlerAufgetreten = false;
            this.cbUX.HatSuchtaste = false;
            this.cbUX.Input = SuperControls.InputTyp.Laenge;
            this.cbUX.Location = new System.Drawing.Point(7, 145);
            this.cbUX.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.cbUX.Name = "cbUX";
            this.cbUX.NumericRange = "";
            this.cbUX.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.cbUX.Size = new System.Drawing.Size(166, 24);
            this.cbUX.SText = "Unten X";
            this.cbUX.TabIndex = 25;
            this.cbUX.XmlAdresse = "BXE";
            // 
            // cbOX
            // 
            this.cbOX.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.cbOX.EingabefehlerVerbergen = false;
            this.cbOX.EmptyInputOK = Melmeren.Bool.Standard;
            this.cbOX.FactorImperialToSI = null;
            this.cbOX.FehlerAufgetreten = false;
            this.cbOX.HatSuchtaste = false;
            this.cbOX.Input = SuperControls.InputTyp.Laenge;
            this.cbOX.Location = new System.Drawing.Point(7, 75);
            this.cbOX.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.cbOX.Name = "cbOX";
            this.cbOX.NumericRange = "";
            this.cbOX.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.cbOX.Size = new System.Drawing.Size(166, 24);
            this.cbOX.SText = "Oben X";
            this.cbOX.TabIndex = 24;
            this.cbOX.XmlAdresse = "TXE";
            // 
            // cbUY
            // 
            this.cbUY.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.cbUY.EingabefehlerVerbergen = false;
            this.cbUY.EmptyInputOK = Melmeren.Bool.Standard;
            this.cbUY.FactorImperialToSI = null;
            this.cbUY.FehlerAufgetreten = false;
            this.cbUY.HatSuchtaste = false;
            this.cbUY.Input = SuperControls.InputTyp.Laenge;
            this.cbUY.Location = new System.Drawing.Point(7, 110);
            this.cbUY.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.cbUY.Name = "cbUY";
            this.cbUY.NumericRange = "";
            this.cbUY.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.cbUY.Size = new System.Drawing.Size(166, 24);
            this.cbUY.SText = "Unten Y";
            this.cbUY.TabIndex = 23;
            this.cbUY.XmlAdresse = "BYE";
            // 
            // cbOY
            // 
            this.cbOY.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.cbOY.EingabefehlerVerbergen = false;
            this.cbOY.EmptyInputOK = Melmeren.Bool.Standard;
            this.cbOY.FactorImperialToSI = null;
            this.cbOY.FehlerAufgetreten = false;
            this.cbOY.HatSuchtaste = false;
            this.cbOY.Input = SuperControls.InputTyp.Laenge;
            this.cbOY.Location = new System.Drawing.Point(7, 40);
            this.cbOY.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.cbOY.Name = "cbOY";
            this.cbOY.NumericRange = "";
            this.cbOY.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.cbOY.Size = new System.Drawing.Size(166, 24);
            this.cbOY.SText = "Oben Y";
            this.cbOY.TabIndex = 22;
            this.cbOY.XmlAdresse = "TYE";
            // 
            // cBoxUberroll
            // 
            this.cBoxUberroll.AutoSize = true;
            this.cBoxUberroll.Location = new System.Drawing.Point(210, 16);
            this.cBoxUberroll.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.cBoxUberroll.Name = "cBoxUberroll";
            this.cBoxUberroll.Size = new System.Drawing.Size(125, 19);
            this.cBoxUberroll.TabIndex = 8;
            this.cBoxUberroll.Text = "Überrollbares Loch";
            this.cBoxUberroll.UseVisualStyleBackColor = true;
            this.cBoxUberroll.Visible = false;
            // 
            // LochDlg
            // 
            this.AcceptButton = this.ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.AutoSize = true;
            this.CancelButton = this.cancel;
            this.ClientSize = new System.Drawing.Size(366, 237);
            this.Controls.Add(this.cBoxUberroll);
            this.Controls.Add(this.cancel);
            this.Controls.Add(this.ok);
            this.Controls.Add(this.groupBox1);
            this.Icon = global::ZalbeVel.Properties.Resources.Lochicon;
            this.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LochDlg";
            this.Text = "Loch Eigenschaften";
            this.Load += new System.EventHandler(this.LochDlg_Load);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Methods
    }
}
