/*
 * A dialog that assigns the selected Stabgruppe or polyline figures to a numbered Teppich in their
 * Lage. On load it reads the first selected figure's Lage, finds the next free running number,
 * fills the combo with the used numbers and preselects the one stored in the figure's "E"
 * property. OK applies the combo choice, while the other button applies the next free number
 * together with the band offset read at load. Both paths first transfer the combo data and then go
 * through SetTeppichParams, which sets the result and redraws.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Melmeren;
using SharedVDraw;

using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdPrimaries;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdObjects;

using VDControls;

using Stabgruppe = RebarGroup.Stabgruppe;


namespace ZalbeVel
{
    public class ZugehoerigkeitsDlg : vdFigDatenDlg
    {
        /// <summary>
        /// Computed in Load and only used by the next-free button, so that button relies on Load
        /// having run.
        /// </summary>
        int NxtFreieLfdNr;
        /// <summary>
        /// Stays NaN unless the first figure already had a positive "E" number with a matching
        /// Teppich at load.
        /// </summary>
        float EingangsBandoffset0 = float.NaN;

        /// <summary>
        /// Static, so it is shared by all dialog instances. It is set from the existing Teppich at
        /// load and cleared after the next-free button.
        /// </summary>
        static bool InitPlusRicht = false;

        /// <summary>
        /// The caller must assign this before the form loads. Load reads its first item, and the
        /// selection is disposed when the form closes.
        /// </summary>
        public vdSelection SelectedItems;

        /// <summary>
        /// Static and filled by TeppichkennercomboFuellen. SelectedTeppichLfdNr compares against
        /// it, so the combo must be filled before it is parsed.
        /// </summary>
        public static string KeinemTxt;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.ComboBox Teppichkennerliste;
        private AbrundbareTaste OK_button;
        private AbrundbareTaste SetNxtFreeNr;
        private System.Windows.Forms.GroupBox gbNeuesElem;


        public ZugehoerigkeitsDlg()
        {
            InitializeComponent();
        }


        /// <summary>
        /// The Stabgruppe check runs only for a valid number and a non-empty selection. The write
        /// of the parameters to the selection always runs, including number 0 from the "Keinem"
        /// entry.
        /// </summary>
        void SetTeppichParams(int teppichLfdNr, float bandoffset0 = float.NaN)
        {
            if (Melmeren.LaufendeNr<int>.IsValid(teppichLfdNr) && SelectedItems.Count > 0)
            {
                // Kept so that removals done by FalscheOrientiertenSgrpEntfernen can be detected
                // by a count change.
                int prevCount = SelectedItems.Count;

                // Stabgruppen machen genaue Vorschriften:
                Stabgruppe sg = StabgruppeMgr.GetAnyStabgruppe(LagenMgr.Lage(SelectedItems[0]), teppichLfdNr);
                // If no group with this number exists in the Lage, the first selected figure
                // serves as the reference, provided it is itself a Stabgruppe.
                sg = sg ?? SelectedItems[0] as Stabgruppe;

                // Evtl. nicht orientierte Stabgruppen löschen.
                vdSelection deleted;

                if (sg is not null)
                {
                    StabgruppeMgr.FalscheOrientiertenSgrpEntfernen(SelectedItems, sg, out deleted, true);
                }

                if (SelectedItems.Count != prevCount)
                {
                    MsgBox.Warn(
                        BamSprache.Uebersetzung(1788), // Die ungültigen Stabgruppen wurden aus dem Vorgang entfernt.
                        $"{BamSprache.Uebersetzung(1270, "Stabgruppe")} ➞ MELMEREN {BamSprache.Uebersetzung(1441, "Element")}"
                        );
                }
            }


            // Uses the selection after any removals. From the OK path, bandoffset0 is NaN.
            XProperties2.SetTeppichParamsAn(SelectedItems, teppichLfdNr, bandoffset0);


            this.DialogResult = DialogResult.OK;

            Gl.Doc().Redraw(true);
        }


        private void OK_button_Click(object sender, EventArgs e)
        {
            // If the transfer fails, nothing is written and the dialog stays open.
            if (!UebertrageAlleSupercombodatenAnFigur()) return;
            int teppichLfdNr = SelectedTeppichLfdNr(Teppichkennerliste);

            SetTeppichParams(teppichLfdNr);
        }

        private void SetNxtFreeNr_Click(object sender, EventArgs e)
        {
            if (!UebertrageAlleSupercombodatenAnFigur()) return;

            this.SetTeppichParams(NxtFreieLfdNr, EingangsBandoffset0);

            InitPlusRicht = false;
        }


        /// <summary>
        /// Returns false without adding items when the figure is neither a Stabgruppe nor a
        /// polyline. Item 0 is always KeinemTxt, and item i+1 shows lfdNrn[i]. For example, with
        /// lfdNrn [3, 5] and "E" = 5 the combo holds three items and index 2 is selected. With no
        /// match, index 0 stays selected.
        /// </summary>
        public static bool TeppichkennercomboFuellen(
            ComboBox teppichkennercombo, vdFigure selectedFig, IList<int> lfdNrn, Microsoft.CodeAnalysis.Optional<LageDE> _lage = default
            )
        {
            if (!(selectedFig is Stabgruppe 
                || selectedFig is vdPolyline // ggf. noch nicht in Stabgruppe geändert.
                )
                )
            {
                return false;
            }

            // An explicitly passed Lage takes precedence over the one read from the figure.
            LageDE lage = _lage.HasValue ? _lage.Value : LagenMgr.Lage(selectedFig);

            KeinemTxt = SprachenMgr.Keinem;

            teppichkennercombo.Items.Add(KeinemTxt);

            Melmeren.Index selectedIndex = (Melmeren.Index)0;
            int teppichLfdNr = XProperties.GetXPropInt(selectedFig, "E", 0);

            byte einbauLageIndex = Gl.AktuellesBauteil.EinbauLageIndex(lage, out byte einbauLageSubIndex);

            for (int i = 0; i<lfdNrn.Count; i++)
            {
                int lfdNr = lfdNrn[i];

                string txt = Melmeren.Teppichbezeichnung.LaufendeNrMitLagebez(lfdNr, einbauLageIndex, einbauLageSubIndex);
                
                teppichkennercombo.Items.Add(txt);

                if (lfdNr == teppichLfdNr)
                {
                    selectedIndex = (Melmeren.Index)(i + 1);
                }
            }

            teppichkennercombo.SelectedIndex = (int)selectedIndex;

            return true;
        }



        private void ElementNrDlg_Load(object sender, EventArgs e)
        {
            this.SubLoad();

            vdFigure? selectedFig = SelectedItems.IsNullOrEmpty() ? null : SelectedItems[0];

            if (selectedFig is null
                || !(selectedFig is Stabgruppe 
                    || selectedFig is vdPolyline // ggf. noch nicht in Stabgruppe geändert.
                )
                ) return;

            LageDE lage = LagenMgr.Lage(selectedFig);

            byte einbauLageIndex = Gl.AktuellesBauteil.EinbauLageIndex(lage, out byte einbauLageSubIndex);

            // The search starts one above the component's offset for this Lage. An offset of 100
            // starts it at 101. The used numbers come back in lfdNrn for the combo.
            NxtFreieLfdNr = TeppichMgr.LfdNrn.NaechsteFreieNrBzglStabgruppenXProps(
                lage, new Melmeren.LaufendeNr<int>(1 + Gl.AktuellesBauteil.OffsetAufTeppichnummer[einbauLageIndex]), out var lfdNrn
                );

            TeppichkennercomboFuellen(Teppichkennerliste, selectedFig, lfdNrn);


            string text = Melmeren.Teppichbezeichnung.LaufendeNrMitLagebez(NxtFreieLfdNr, einbauLageIndex, einbauLageSubIndex);

            text = $" ({text}) ";

            this.SetNxtFreeNr.Text = BamSprache.Uebersetzung(1568, new Zeichenfolge(text));


            // A positive number means the figure already belongs to a Teppich, whose band offset
            // and direction are kept for the next-free button.
            int teppichLfdNrDlgInit = XProperties.GetXPropInt(selectedFig, "E", 0);

            if (teppichLfdNrDlgInit > 0)
            {
                var bamTeppich = TeppichMgr.GetBamTeppich(teppichLfdNrDlgInit, lage);

                if (bamTeppich is not null)
                {
                    this.EingangsBandoffset0 = (float)bamTeppich.Bandoffset0;

                    InitPlusRicht = bamTeppich.PlusRichtung;
                }
            }
        }


        private void ElementNrDlg_FormClosed(object sender, FormClosedEventArgs e)
        {
            SelectedItems?.Dispose();
        }

        

        /// <summary>
        /// The "Keinem" entry maps to 0. Any other text is parsed back into its running number.
        /// </summary>
        internal static int SelectedTeppichLfdNr(ComboBox teppichkennerliste)
        {
            string txt = teppichkennerliste.GetItemText(teppichkennerliste.SelectedItem);

            return (txt == KeinemTxt) ? 0 : Melmeren.Teppichbezeichnung.ParseFuerLfdNr(txt.AsSpan());
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZugehoerigkeitsDlg));
            this.label14 = new System.Windows.Forms.Label();
            this.Teppichkennerliste = new System.Windows.Forms.ComboBox();
            this.OK_button = new AbrundbareTaste();
            this.SetNxtFreeNr = new AbrundbareTaste();
            this.gbNeuesElem = new System.Windows.Forms.GroupBox();
            this.gbNeuesElem.SuspendLayout();
            this.SuspendLayout();
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(12, 9);
            this.label14.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(242, 15);
            this.label14.TabIndex = 78;
            this.label14.Text = "Zu welchem Element gehört die Stabgruppe:";
            // 
            // Teppichkennerliste
            // 
            this.Teppichkennerliste.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Teppichkennerliste.FormattingEnabled = true;
            this.Teppichkennerliste.Location = new System.Drawing.Point(17, 32);
            this.Teppichkennerliste.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Teppichkennerliste.Name = "TeppichZahlList";
            this.Teppichkennerliste.Size = new System.Drawing.Size(154, 23);
            this.Teppichkennerliste.TabIndex = 77;
            // 
            // OK_button
            // 
            this.OK_button.Location = new System.Drawing.Point(233, 32);
            this.OK_button.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.OK_button.Name = "OK_button";
            this.OK_button.Size = new System.Drawing.Size(50, 23);
            this.OK_button.TabIndex = 79;
            this.OK_button.Text = "OK";
            this.OK_button.UseVisualStyleBackColor = true;
            this.OK_button.Click += new System.EventHandler(this.OK_button_Click);
            // 
            // SetNxtFreeNr
            // 
            this.SetNxtFreeNr.Location = new System.Drawing.Point(14, 22);
            this.SetNxtFreeNr.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.SetNxtFreeNr.Name = "SetNxtFreeNr";
            this.SetNxtFreeNr.Size = new System.Drawing.Size(267, 23);
            this.SetNxtFreeNr.TabIndex = 80;
            this.SetNxtFreeNr.Text = "Nächste";
            this.SetNxtFreeNr.UseVisualStyleBackColor = true;
            this.SetNxtFreeNr.Click += new System.EventHandler(this.SetNxtFreeNr_Click);
            // 
            // gbNeuesElem
            // 
            this.gbNeuesElem.Controls.Add(this.SetNxtFreeNr);
            this.gbNeuesElem.Location = new System.Drawing.Point(3, 80);
            this.gbNeuesElem.Name = "gbNeuesElem";
            this.gbNeuesElem.Size = new System.Drawing.Size(297, 59);
            this.gbNeuesElem.TabIndex = 81;
            this.gbNeuesElem.TabStop = false;
            this.gbNeuesElem.Text = "Neues Element";
            // 
            // ZugehoerigkeitsDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(303, 150);
            this.Controls.Add(this.gbNeuesElem);
            this.Controls.Add(this.OK_button);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.Teppichkennerliste);
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ZugehoerigkeitsDlg";
            this.Text = "Element Angehörigkeit";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ElementNrDlg_FormClosed);
            this.Load += new System.EventHandler(this.ElementNrDlg_Load);
            this.gbNeuesElem.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
