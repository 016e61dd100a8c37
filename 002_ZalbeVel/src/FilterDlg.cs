/*
 * Runs interactive selections in the active drawing from a dialog with four grouped modes. Each
 * mode lets the user pick objects, narrows the picked set either with a layer, type and layout
 * filter or by comparing bar direction with a reference bar group, and hands what remains to the
 * move command at the document's last point. Every handler closes the dialog when it finishes,
 * including when nothing was selected. Load sets up the radio-group behaviour and fills the
 * category list.
 */
using System;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Melmeren;
using ZalbeVel;
using MiviTro.Actions;
using MiviTro.Geometry;
using MiviTro.Professional.ActionUtilities;
using MiviTro.Professional.Constants;
using MiviTro.Professional.Control;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using RebarGroup;
using SharedVDraw;

namespace ZalbeVel {
    public partial class FilterDlg : Form {
        public FilterDlg() {
            InitializeComponent();
            // Runs after InitializeComponent so that the controls it works on already exist.
            Melmeren.WinformSprachenmgr.UebersetzenPerSatzNr(this);
        }

        /// <summary>
        /// Keeps bar groups, and text objects when cbTxts is checked, that lie on the single
        /// bar-group layer built for the current Lage and on the active layout. cbTxts starts
        /// checked and disabled in the designer.
        /// </summary>
        private void btnAuswahlfensterNBB_Click(object sender, EventArgs e) {
            var doc = Gl.Doc();
            using (vdLayers searchlayers = new vdLayers { 
                LayerMgr.Layername(Bamlayerkenner.BarGroupsA,LagenMgr.BewehrungsLagen2CharENStr(LagenMgr.Lage()).AsSpan()) 
            })
            using (vdFilterObject filter = new vdFilterObject()) {
                foreach (vdLayer item in searchlayers) filter.Layers.AddItem(item.Name);
                filter.Types.AddItem("Stabgruppe");
                if (cbTxts.Checked) {
                    filter.Types.AddItem("vdText");
                    filter.Types.AddItem("vdMText");
                }
                filter.LayOuts.AddItem(doc.ActiveLayOut.Name);
                // If the user's selection command fails, an empty new selection is used instead,
                // so the code takes the no-object path below rather than working with a stale set.
                var sel = doc.CommandAction.CmdSelect("USER")
                    ? doc.Selections.FindName("VDRAW_PREVIOUS_SELSET")
                    : new vdSelection();
                try {
                    if (sel.IsNullOrEmpty()) {
                        MessageBox.Show(Melmeren.BamSprache.Uebersetzung(1521, "Kein Objekt ausgewählt")); // kein Objekt ausgewählt
                        this.Close();
                        return;
                    }
                    // The move runs only if the filter applied and left at least one object.
                    if (sel.ApplyFilter(filter) && sel.Count > 0)
                        doc.CommandAction.CmdMove(sel, doc.LastPoint, "USER");
                    this.Close();
                } finally {
                    // Runs on every exit, including the early return, so the selection is disposed
                    // either way.
                    sel?.Dispose();
                }
            }
        }

        /// <summary>
        /// Works like the bar-group handler, but the filter has no layer restriction: it keeps any
        /// dimension on the active layout.
        /// </summary>
        private void btnAuswahlfensterMaszlinien_Click(object sender, EventArgs e) {
            var doc = Gl.Doc();
            DimensionMgr.Layers(LagenMgr.Lage(), doc, Schaltzustand.Eingeschaltet,out var _, out var _, out var _, out var _, out var layMassein);
            using (var filter = new vdFilterObject()) {
                filter.Types.AddItem("vdDimension");
                filter.LayOuts.AddItem(doc.ActiveLayOut.Name);

                var sel = doc.CommandAction.CmdSelect("USER")
                ? doc.Selections.FindName("VDRAW_PREVIOUS_SELSET")
                : new vdSelection();
                try {
                    if (sel.IsNullOrEmpty()) {
                        MessageBox.Show(Melmeren.BamSprache.Uebersetzung(1521, "Kein Objekt ausgewählt")); // kein Objekt ausgewählt
                        this.Close();
                        return;
                    }
                    if (sel.ApplyFilter(filter) && sel.Count > 0)
                        doc.CommandAction.CmdMove(sel, doc.LastPoint, "USER");
                    this.Close();
                } finally {
                    sel?.Dispose();
                }
            }
        }


        /// <summary>
        /// Moves the selected bar groups whose first bar has the same direction as that of a
        /// reference bar group the user picks first. The dialog closes without a move if either
        /// pick comes back empty.
        /// </summary>
        private void btnSelBargroupByParallel_Click(object sender, EventArgs e) {
            var doc = Gl.Doc();
            var usrEings = SprachenMgr.Referenz() + ": " + SprachenMgr.StabgruppeWaehlen();
            var mussterSgrp = StabgruppeMgr.Benutzerauswahl(usrEings);
            if (mussterSgrp == null) {
                MessageBox.Show(Melmeren.BamSprache.Uebersetzung(1521, "Kein Objekt ausgewählt")); // kein Objekt ausgewählt
                this.Close();
                return;
            }
            using (vdSelection sel = doc.CommandAction.CmdSelect("USER")
                ? doc.Selections.FindName("VDRAW_PREVIOUS_SELSET")
                : new vdSelection()) {
                if (sel.IsNullOrEmpty()) {
                    MessageBox.Show(Melmeren.BamSprache.Uebersetzung(1521, "Kein Objekt ausgewählt")); // kein Objekt ausgewählt
                    this.Close();
                    return;
                }
                using (var firstBar = mussterSgrp.FirstBar(true)) {
                    // The reference direction is computed once and then compared against each
                    // candidate.
                    var winkel = firstBar.ToLinie().ParallelitaetIndex(3);
                    using (vdSelection selAngleSgrps = new vdSelection()) {
                        // The designer limits this value to 0 to 1 with three decimals, in steps
                        // of 0.001, and sets 0.001 as the default.
                        var tolerance = (float)NumUpDwnToleranz.Value;
                        foreach (var fig in sel) {
                            // Any figure that isn't a Stabgruppe is skipped without a message.
                            if (fig is RebarGroup.Stabgruppe sgrp) {
                                if (Melmeren.Winkel.Equals(sgrp.FirstBar(true).ToLinie().ParallelitaetIndex(3), winkel, (double)tolerance)) {
                                    selAngleSgrps.Add(sgrp);
                                }
                            }
                        }
                        if (selAngleSgrps.Count > 0) {
                            doc.CommandAction.CmdMove(selAngleSgrps, doc.LastPoint, "USER");
                        }
                        this.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Makes gbNBB the initially active group, attaches the check listeners, and then fills
        /// comboVerlegungskat.
        /// </summary>
        private void FilterDlg_Load(object sender, EventArgs e) {
            radioButtonPanel1.SetDefaultRadioGroupBoxState(gbNBB);
            radioButtonPanel1.AddCheckEventListeners();
            StabgruppeDlg.BewehrungsverlegungkategorienBeschreibungenFuellen(comboVerlegungskat);
        }
    }
}
