/*
 * Shows an info window in one of two modes. With an empty key it shows a version title, a
 * translated version header and update topics loaded as RTF from resources. With any non-empty key
 * the constructor stores the key and hides every control, and the Load handler then only sets a
 * title for IFC warnings, IFC hints or slab orientation. Themenanzeigefenster gives outside code
 * the topic box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ZalbeVel.Properties;
using Melmeren;

namespace ZalbeVel
{
    public class InfoDlg 
        : Form
    {
        #region Fields (8)

        private IContainer components;
        /// <summary>
        /// Set only when the constructor gets a non-empty key, so it stays null in the version-info
        /// mode.
        /// </summary>
        private readonly string Nebennutzungsaufrufer;
        private RichTextBox richTextBox1;
        private RichTextBox richTextBox2;
        private RichTextBox richTboxKopfzeile;
        private RichTextBox richTboxThemen;
        private PictureBox pboxHINlogo;
        private PictureBox pboxBamteclogo;

        #endregion Fields

        #region Constructors (1)

        /// <param name="nebennutzungskenner">Spracherkennung braucht Standardwert. Deshalb default:""; </param>
        public InfoDlg(
            [Melmeren.Ermittlung(nameof(Nebennutzungskenner))] string nebennutzungskenner = "") 
            : base()
        {
            InitializeComponent();
            
            if (Melmeren.String_.IsNullOrEmpty(nebennutzungskenner) == false)
            {
                this.Nebennutzungsaufrufer = nebennutzungskenner;
                // Hides only the form's direct children, which are all six controls added in
                // InitializeComponent.
                foreach (var containerobjekt in this.Controls)
                {
                    ((Control)containerobjekt).Visible = false;  
                }
            }
        }

        #endregion Constructors

        #region Properties (1)

        /// <summary>
        /// Returns the topic box itself, not a copy; in a keyed mode it is hidden unless someone
        /// makes it visible again.
        /// </summary>
        internal System.Windows.Forms.RichTextBox Themenanzeigefenster
        {
            get { return this.richTboxThemen; }
        }

        #endregion Properties

        #region Methods (3)

        internal void InfoDlg_Load(object sender, System.EventArgs e)
        {
            // A null key, or one matching none of the three constants, skips every case and goes
            // on to the version view below.
            switch (this.Nebennutzungsaufrufer)
            {
                case Nebennutzungskenner.IfcWarn:

                    this.Text = "IFC Import " + Melmeren.BamSprache.Warnung_;
                    // Only the warning case turns AutoScroll on; the version path turns it off
                    // again.
                    this.AutoScroll = true;
                    return;
                    
                case Nebennutzungskenner.IfcHinweis:
                    this.Text = Melmeren.BamSprache.Uebersetzung(1574, "Hinweise") + " (IFC Import)";
                    return; 
                case Nebennutzungskenner.Plattenorientierung:
                   
                    this.Text = Melmeren.BamSprache.Uebersetzung(654, "Betonplatte") +" "+ Melmeren.BamSprache.Uebersetzung(1802, "Orientierung");
                    return;
            }

            // その他の場合、AutoScrollを無効にし、バージョン情報を表示する
            this.AutoScroll = false;
            // Replaces the designer title; the header is text 92 filled with the main version
            // digit.
            this.Text = Build.Info.Stempel();
            this.richTboxKopfzeile.Text = Melmeren.BamSprache.Uebersetzung(92, [Build.Info.Hauptnebenversion.HauptZiffer]);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The Load handler is wired here, so InfoDlg_Load runs only after this layout exists. The
        /// form sizes itself to its content, but only within the minimum and maximum sizes set
        /// below.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InfoDlg));
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.richTextBox2 = new System.Windows.Forms.RichTextBox();
            this.richTboxKopfzeile = new System.Windows.Forms.RichTextBox();
            this.richTboxThemen = new System.Windows.Forms.RichTextBox();
            this.pboxHINlogo = new System.Windows.Forms.PictureBox();
            this.pboxBamteclogo = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pboxHINlogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pboxBamteclogo)).BeginInit();
            this.SuspendLayout();
            // 
            // richTextBox1
            // 
            this.richTextBox1.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.richTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBox1.Font = new System.Drawing.Font("Segoe UI Variable Display Semib", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.richTextBox1.ForeColor = System.Drawing.SystemColors.WindowText;
            this.richTextBox1.Location = new System.Drawing.Point(13, 521);
            this.richTextBox1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.richTextBox1.Size = new System.Drawing.Size(152, 75);
            this.richTextBox1.TabIndex = 2;
            this.richTextBox1.Text = "Sample Engineering GmbH\nMusterstr. 1\n12345 Musterstadt\nGermany\n";
            // 
            // richTextBox2
            // 
            this.richTextBox2.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.richTextBox2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBox2.Font = new System.Drawing.Font("Segoe UI Variable Display Semib", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.richTextBox2.ForeColor = System.Drawing.SystemColors.WindowText;
            this.richTextBox2.Location = new System.Drawing.Point(422, 521);
            this.richTextBox2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.richTextBox2.Name = "richTextBox2";
            this.richTextBox2.ReadOnly = true;
            this.richTextBox2.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.richTextBox2.Size = new System.Drawing.Size(135, 75);
            this.richTextBox2.TabIndex = 3;
            this.richTextBox2.Text = "www.vendor.example\ninfo@vendor.example\nTel.: +49-000-00000-00\nFax: +49 000-00000";
            // 
            // richTboxKopfzeile
            // 
            this.richTboxKopfzeile.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.richTboxKopfzeile.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTboxKopfzeile.Font = new System.Drawing.Font("Segoe UI Variable Text Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.richTboxKopfzeile.ForeColor = System.Drawing.SystemColors.WindowText;
            this.richTboxKopfzeile.Location = new System.Drawing.Point(13, 10);
            this.richTboxKopfzeile.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.richTboxKopfzeile.Name = "richTboxKopfzeile";
            this.richTboxKopfzeile.ReadOnly = true;
            this.richTboxKopfzeile.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.richTboxKopfzeile.Size = new System.Drawing.Size(538, 19);
            this.richTboxKopfzeile.TabIndex = 4;
            this.richTboxKopfzeile.Text = "Wichtigste Update Themen in ZalbeVel Version  X";
            // 
            // richTboxThemen
            // 
            this.richTboxThemen.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.richTboxThemen.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTboxThemen.Font = new System.Drawing.Font("Segoe UI Variable Text", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.richTboxThemen.ForeColor = System.Drawing.SystemColors.WindowText;
            this.richTboxThemen.Location = new System.Drawing.Point(13, 37);
            this.richTboxThemen.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.richTboxThemen.Name = "richTboxThemen";
            this.richTboxThemen.ReadOnly = true;
            this.richTboxThemen.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.richTboxThemen.Size = new System.Drawing.Size(538, 479);
            this.richTboxThemen.TabIndex = 5;
            this.richTboxThemen.Rtf = resources.GetString("richTboxThemen.Text");
            // 
            // pboxHINlogo
            // 
            this.pboxHINlogo.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.pboxHINlogo.ErrorImage = null;
            this.pboxHINlogo.Image = global::ZalbeVel.Properties.Resources.Quatenix_Innovation;
            this.pboxHINlogo.Location = new System.Drawing.Point(142, 549);
            this.pboxHINlogo.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pboxHINlogo.Name = "pboxHINlogo";
            this.pboxHINlogo.Size = new System.Drawing.Size(94, 35);
            this.pboxHINlogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pboxHINlogo.TabIndex = 6;
            this.pboxHINlogo.TabStop = false;
            // 
            // pboxBamteclogo
            // 
            this.pboxBamteclogo.Image = global::ZalbeVel.Properties.Resources.Info_BAM_Inter;
            this.pboxBamteclogo.Location = new System.Drawing.Point(239, 511);
            this.pboxBamteclogo.Margin = new System.Windows.Forms.Padding(2);
            this.pboxBamteclogo.Name = "pboxBamteclogo";
            this.pboxBamteclogo.Size = new System.Drawing.Size(177, 75);
            this.pboxBamteclogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pboxBamteclogo.TabIndex = 7;
            this.pboxBamteclogo.TabStop = false;
            // 
            // InfoDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.AutoSize = true;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ClientSize = new System.Drawing.Size(562, 601);
            this.Controls.Add(this.pboxBamteclogo);
            this.Controls.Add(this.pboxHINlogo);
            this.Controls.Add(this.richTboxThemen);
            this.Controls.Add(this.richTboxKopfzeile);
            this.Controls.Add(richTextBox2);
            this.Controls.Add(richTextBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(580, 655);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(530, 615);
            this.Name = "InfoDlg";
            this.Text = "ZalbeVel 3 Version: 1.19";
            this.Load += new System.EventHandler(this.InfoDlg_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pboxHINlogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pboxBamteclogo)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion Methods

        #region Structs (1)

        /// <summary>
        /// Holds the keys that InfoDlg_Load compares against the stored key, so a caller must pass
        /// exactly one of these strings.
        /// </summary>
        internal struct Nebennutzungskenner
        {
            #region Fields (3)

            internal const string IfcHinweis = "ifcHinweis";
            internal const string IfcWarn = "ifcWarn";
            internal const string Plattenorientierung = "Ebenenneigung";

            #endregion Fields

            /// <summary>
            /// Because error is true, any explicit construction fails to compile, so the struct
            /// serves only as a holder of constants.
            /// </summary>
            [System.Obsolete("Konstruktor von static struct ist ungültig", true)]
            public Nebennutzungskenner()
            {
            }
        }

        #endregion Structs
    }
}
