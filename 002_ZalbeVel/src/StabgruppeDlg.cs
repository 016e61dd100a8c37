/*
 * Edits one bar group figure. Its corner points, spacing and bar count are shown in linked input
 * boxes. Edits in any box update the dependent boxes. On OK a new bar group is built from those
 * values, tied to an element and layer, and the old figure is marked deleted. Every conversion and
 * every written value goes through the shared Imperialeinheiten flag and the
 * LaengenwertRechnerMmBzwInch converter, so both have to be set in the constructor before any box
 * callback can run. Each programmatic write to a box is preceded by raising
 * SuperCombo.NaechsterTexteingabeereignisaufrufIgnorieren.
 */
using Melmeren;
using SharedVDraw;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using MiviTro.Geometry;
using MiviTro.Professional.Constants;
using MiviTro.Professional.ControlObjects;
using MiviTro.Professional.Docking;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using MiviTro.Render;
using MiviTro.Generics;
using static SharedVDraw.VDrawExtensions;
using System.Runtime.InteropServices;
using RebarGroup;
using static ZalbeVel.StabgruppeMgr;
using ZalreTix;
using static Melmeren.MsgBox;

namespace ZalbeVel
{
    [Ermittlung("NumericRange = 1220 um Ganzzahl von Zoll (48) und Fuß (4) möglich zu sein.")]
    public partial class StabgruppeDlg : vdFigDatenDlg
    {
        #region Private Felder
        /// <summary>
        /// Location passed to EinbauLageIndex when the next free element label is built.
        /// </summary>
        private Melmeren.LageDE Lage;
        /// <summary>
        /// Selection index of the element list that is restored when the new-element box is
        /// unchecked.
        /// </summary>
        private Melmeren.Index EingangsTeppichkennerstelle;
        /// <summary>
        /// Running element number used when a new element is requested. In OKbutton_Click, matching
        /// this number selects the edited figure itself as the target.
        /// </summary>
        private int NxtFreieLfdNr;
        /// <summary>
        /// Bundles the figure to display, the dialog and the decimal places so
        /// SupercombosAusStabgruppeFuellen can take them by ref.
        /// </summary>
        private struct Stabgruppendaten
        {
            public Stabgruppe sg;
            public StabgruppeDlg oo;
            public byte nzNkommast;
        }
        /// <summary>
        /// Read once from the document. It decides between mixed-number text for inches and plain
        /// numbers for millimetres in every write.
        /// </summary>
        private readonly bool Imperialeinheiten;
        /// <summary>
        /// Turns a box's text into a length in the base unit of the document (mm or inch),
        /// depending on Imperialeinheiten.
        /// </summary>
        private readonly Func<SuperControls.SuperCombo, double> LaengenwertRechnerMmBzwInch;
        #endregion
        #region Konstruktoren
        public StabgruppeDlg(MiviTro.Professional.vdObjects.vdPrimary fig, string dir = null, string caption = null)
            : base(fig, "Stab", dir, caption)
        {
            // Controls must exist before the callbacks below are attached to them.
            InitializeComponent();
            labelStababstandVorzeichen.Text = PreSettings.StababstandVorsilbe.ToString();
            // The count box reacts to every text change. Most other boxes react only when focus
            // leaves them.
            stabanzahl.SetTextChangeCallBack(StabanzahlChanged);
            stababstand.SetEingabefocusVerlassenRueckruf(StababstandChanged);
            var querChgRueckr = new SuperControls.SuperCombo.Ereignishandler(QuermaszChanged);
            quermax.SetEingabefocusVerlassenRueckruf(querChgRueckr);
            quermin.SetEingabefocusVerlassenRueckruf(querChgRueckr);
            laengeAmQmin.SetEingabefocusVerlassenRueckruf(LaengeAmQminChanged);
            laengeAmQmax.SetEingabefocusVerlassenRueckruf(LaengeAmQmaxChanged);
            var langsChgRueckr = new SuperControls.SuperCombo.Ereignishandler(LaengsQminChanged);
            laengsminQmin.SetEingabefocusVerlassenRueckruf(langsChgRueckr);
            laengsmaxQmin.SetEingabefocusVerlassenRueckruf(langsChgRueckr);
            var langsChgRueckr2 = new SuperControls.SuperCombo.Ereignishandler(LaengsQmaxChanged);
            laengsminQmax.SetTextChangeCallBack(langsChgRueckr2);
            laengsmaxQmax.SetEingabefocusVerlassenRueckruf(langsChgRueckr2);
            // Readonly fields can only be assigned here. Callbacks registered above read these two
            // fields, so they must not fire before these lines.
            Imperialeinheiten = Gl.Doc().IsInImperialUnits();
            LaengenwertRechnerMmBzwInch = SuperControls.SuperCombo.GetLaengenwertRechnerInBasiseinheit(Imperialeinheiten);
        }
        #endregion
        #region Anzeige
        /// <summary>
        /// Fills the geometry boxes from the four outer vertices. x is across the group and y runs
        /// along the bars.
        /// </summary>
        private void SupercombosAusStabgruppeFuellen(ref Stabgruppendaten daten)
        {
            using (var aussen = daten.sg.AussenVertexe(false))
            {
                // Vertex order is first bar bottom, first bar top, last bar bottom, last bar top.
                // OKbutton_Click rebuilds the points in this same order.
                var ersterUnten = aussen[0];
                var ersterOben = aussen[1];
                var letzterUnten = aussen[2];
                var letzterOben = aussen[3];
                byte nks = daten.nzNkommast;
                double abstand = Melmeren.Flaechenbew.AbstandRunden(daten.sg.Stababstand(150d));
                string einheit;
                if (Imperialeinheiten)
                {
                    quermin.ComboBoxErneutSetzen(new GemischteZahl(ersterUnten.x, nks).ToString());
                    laengsminQmin.ComboBoxErneutSetzen(new GemischteZahl(ersterUnten.y, nks).ToString());
                    laengsmaxQmin.ComboBoxErneutSetzen(new GemischteZahl(ersterOben.y, nks).ToString());
                    // A bar's length is top y minus bottom y, e.g. 1300 − 100 = 1200.
                    laengeAmQmin.ComboBoxErneutSetzen(new GemischteZahl(ersterOben.y - ersterUnten.y, nks).ToString());
                    quermax.ComboBoxErneutSetzen(new GemischteZahl(letzterUnten.x, nks).ToString());
                    laengsminQmax.ComboBoxErneutSetzen(new GemischteZahl(letzterUnten.y, nks).ToString());
                    laengsmaxQmax.ComboBoxErneutSetzen(new GemischteZahl(letzterOben.y, nks).ToString());
                    laengeAmQmax.ComboBoxErneutSetzen(new GemischteZahl(letzterOben.y - letzterUnten.y, nks).ToString());
                    // Spacing is written without the decimal-place count, unlike the coordinates.
                    stababstand.ComboBoxErneutSetzen(new GemischteZahl(abstand).ToString());
                    einheit = LaengeneinheitStufe.Zoll.ToString();
                }
                else
                {
                    quermin.SetzeZahl(ersterUnten.x, nks);
                    laengsminQmin.SetzeZahl(ersterUnten.y, nks);
                    laengsmaxQmin.SetzeZahl(ersterOben.y, nks);
                    laengeAmQmin.SetzeZahl(ersterOben.y - ersterUnten.y, nks);
                    quermax.SetzeZahl(letzterUnten.x, nks);
                    laengsminQmax.SetzeZahl(letzterUnten.y, nks);
                    laengsmaxQmax.SetzeZahl(letzterOben.y, nks);
                    laengeAmQmax.SetzeZahl(letzterOben.y - letzterUnten.y, nks);
                    stababstand.SetzeZahl(abstand);
                    einheit = Melmeren.Einheiten.Bezeichnung(LaengeneinheitStufe.Millimeter);
                }
                // Both unit labels always show the same unit.
                labelAbstUnit.Text = labelStabKoordLenUnit.Text = einheit;
            }
        }
        #endregion
        #region Buttons
        private void OKbutton_Click(object sender, EventArgs ev)
        {
            // If the chosen diameter needs manual feed but the box is unticked, the user is asked.
            // Any answer except Cancel ticks it, and the dialog continues either way.
            if (Melmeren.IStabdurchmesser.ManuelleStabzufuehrung(stabdmsr.GetFLT()) && !cbManZuf.CheckBoxxChecked())
                if (Melmeren.MsgBox.Ask("✔ " + Melmeren.BamSprache.Uebersetzung(1663, "Manuelle Stabzuführung"), Melmeren.BamSprache.Stabgroesse, 4,
                    MessageBoxButtons.OKCancel, MessageBoxDefaultButton.Button1, MessageBoxIcon.Question, null) != DialogResult.Cancel)
                    cbManZuf.SetCheckState(true);
            // If the boxes cannot be transferred to the figure, the dialog stays open and nothing
            // is created.
            if (!UebertrageAlleSupercombodatenAnFigur())
                return;
            Stabgruppe s = Figure as Stabgruppe;
            // Both bars share one x each. The y values come from the min and max boxes of each
            // bar.
            double dX1 = LaengenwertRechnerMmBzwInch(quermin), dX2 = LaengenwertRechnerMmBzwInch(quermax);
            var vertexe = new gPoints
            {
                new gPoint(dX1, LaengenwertRechnerMmBzwInch(laengsminQmin)),
                new gPoint(dX1, LaengenwertRechnerMmBzwInch(laengsmaxQmin)),
                new gPoint(dX2, LaengenwertRechnerMmBzwInch(laengsminQmax)),
                new gPoint(dX2, LaengenwertRechnerMmBzwInch(laengsmaxQmax))
            };
            try
            {
                var doc = Gl.Doc();
                var stablinienstaerke = Gl.AktuellesBauteil.Stablinienstaerke();
                // The new group takes the old figure's layer and ECS matrix. The laying category
                // is the combo index cast to the enum, so list order must match enum order.
                var neu = Stabgruppe.Create(
                doc,
                Stabgruppe.BamStabgrp(vertexe, Stabgruppe.IsVert(), stabdmsr.GetFLT(), cbManZuf.CheckBoxxChecked(), stababstand.GetFLT(), true, "", TernaryNumSys.KeineAngabe),
                s.Layer, stablinienstaerke, 0, s.ECSMatrix,
                zusatztext.StringBzwComboboxText(),
                (TernaryNumSys)comboVerlegungskat.SelectedIndex);

                // A new element uses the reserved next number. Otherwise the number selected in
                // the list is used, and a value of 0 or less means no element.
                int eLfdNr = cboxNeuesElement.Checked ? NxtFreieLfdNr : ZugehoerigkeitsDlg.SelectedTeppichLfdNr(Teppichkennerliste);
                LageDE lage = LagenMgr.Lage();
                vdLayer barGroupLayer = null;
                Stabgruppe target = null;
                if (eLfdNr > 0)
                {
                    // When the number is the reserved one, the edited figure serves as the
                    // reference. Otherwise a group with that number in the current location is
                    // looked up.
                    target = eLfdNr == NxtFreieLfdNr ? s : GetAnyStabgruppe(lage, eLfdNr);
                    var winkel = new Winkel<double>(target.ECSMatrix.DrehwinkelRadXYEbene(), false);
                    Stabgruppe barOpposites = null;
                    // The group may join the element only if its XY rotation matches the target.
                    // Otherwise it may join if reversing its distribution direction makes it
                    // equivalent; the reversed group then comes back in barOpposites.
                    if (Winkel.AreEquivalentRad(neu.ECSMatrix.DrehwinkelRadXYEbene(), winkel.Wert)
                        || IsNachUmkehrDerStabverteilungsrichtAequivalentZu(neu, winkel, doc, out barOpposites))
                    {
                        barGroupLayer = LayerMgr.Get(Bamlayerkenner.BarGroups, lage);
                        if (barOpposites is not null)
                        {
                            // The reversed copy replaces the new group, which is dropped.
                            neu.Deleted = true;
                            neu = barOpposites;
                        }
                    }
                    else
                    {
                        // On rotation mismatch the group is stored with element number 0 and the
                        // user is warned.
                        eLfdNr = 0;
                        Melmeren.MsgBox.Warn(Melmeren.BamSprache.Uebersetzung(1788), SprachenMgr.Stabgruppe + " ➞ MELMEREN " + Melmeren.BamSprache.Uebersetzung(1441, "Element"));
                    }
                }
                // Groups without an element go to the BarGroupsA layer.
                neu.Layer = barGroupLayer ?? LayerMgr.Get(Bamlayerkenner.BarGroupsA, lage);
                neu.SetXPropInt("E", eLfdNr);
                StabgruppeMgr.SetToolTip(neu);
                if (target is not null)
                {
                    // Band offset and eccentricity are inherited from the target. If the target
                    // has no band offset, the unit-dependent ideal first offset is used.
                    neu.SetXPropFLT("tOffs", target.GetXPropFLT("tOffs",
                        Imperialeinheiten ? Bandoffset._ErstesZoll.Ideal : Bandoffset.Erstes.Ideal));
                    neu.SetXPropZahl("rollsymEccentric", target.XPropZahl("rollsymEccentric", 0f));
                }
                // The old figure is only marked deleted after the new one is fully set up.
                s.Deleted = true;
                vertexe.DisposeItems();
            }
            finally { vertexe?.Dispose(); }
            // Reached only when no exception escaped the try block.
            DialogResult = DialogResult.OK;
        }
        #endregion
        #region Supercombochangesablauf
        #region Längsmaße
        /// <summary>
        /// Recomputes the first bar's length from its two y values. For example, 200 and 1400 give
        /// 1200, and the order of the two does not matter.
        /// </summary>
        public void LaengsQminChanged(object o, EventArgs e)
        {
            double laengsmaxminusminInch = Math.Abs(LaengenwertRechnerMmBzwInch(laengsmaxQmin) - LaengenwertRechnerMmBzwInch(laengsminQmin));
            SuperControls.SuperCombo.NaechsterTexteingabeereignisaufrufIgnorieren = true;
            if (Imperialeinheiten)
                laengeAmQmin.ComboBoxErneutSetzen(new GemischteZahl(laengsmaxminusminInch, Melmeren.BamGlo.Einstell.LaengenmaszGenakt.AnzNkommast)
                    .ToString());
            else
                laengeAmQmin.SetzeZahl(laengsmaxminusminInch);
        }
        /// <summary>
        /// Same as LaengsQminChanged, but for the last bar.
        /// </summary>
        public void LaengsQmaxChanged(object o, EventArgs e)
        {
            double laengsmaxmaxminusminInch = Math.Abs(LaengenwertRechnerMmBzwInch(laengsmaxQmax) - LaengenwertRechnerMmBzwInch(laengsminQmax));
            SuperControls.SuperCombo.NaechsterTexteingabeereignisaufrufIgnorieren = true;
            if (Imperialeinheiten)
                laengeAmQmax.ComboBoxErneutSetzen(new GemischteZahl(laengsmaxmaxminusminInch, Melmeren.BamGlo.Einstell.LaengenmaszGenakt.AnzNkommast)
                    .ToString());
            else
                laengeAmQmax.SetzeZahl(laengsmaxmaxminusminInch);

        }
        /// <summary>
        /// Keeps the first bar's bottom fixed and moves its top to bottom plus the entered length.
        /// Invalid (red) input is ignored.
        /// </summary>
        public void LaengeAmQminChanged(object o, EventArgs e)
        {
            double mitteSoll = LaengenwertRechnerMmBzwInch(laengeAmQmin);
            if (laengeAmQmin.IsRedMarked())
                return;
            double minmin = LaengenwertRechnerMmBzwInch(laengsminQmin), minmax = LaengenwertRechnerMmBzwInch(laengsminQmax);
            // Checks whether both bars had exactly equal lengths before the change. Only then is
            // the last bar changed as well.
            bool gleicheBreit = LaengenwertRechnerMmBzwInch(laengsmaxQmin) - minmin == LaengenwertRechnerMmBzwInch(laengsmaxQmax) - minmax;
            SuperControls.SuperCombo.NaechsterTexteingabeereignisaufrufIgnorieren = true;
            // Example: bottom 100 and length 1500 put the top at 1600. If both bars were equal,
            // the last bar's top becomes its own bottom + 1500.
            double laengsmaxminNeu = minmin + mitteSoll;
            if (Imperialeinheiten)
                laengsmaxQmin.ComboBoxErneutSetzen(new GemischteZahl(laengsmaxminNeu, Melmeren.BamGlo.Einstell.LaengenmaszGenakt.AnzNkommast).ToString());
            else
                laengsmaxQmin.SetzeZahl(laengsmaxminNeu);
            if (gleicheBreit)
            {
                SuperControls.SuperCombo.NaechsterTexteingabeereignisaufrufIgnorieren = true;
                double laengsmaxmaxNeu = minmax + mitteSoll;
                if (Imperialeinheiten)
                    laengsmaxQmax.ComboBoxErneutSetzen(new GemischteZahl(laengsmaxmaxNeu, Melmeren.BamGlo.Einstell.LaengenmaszGenakt.AnzNkommast).ToString());
                else
                    laengsmaxQmax.SetzeZahl(laengsmaxmaxNeu);
            }
        }
        /// <summary>
        /// Mirror of LaengeAmQminChanged: sets the last bar's top, and also the first bar's top
        /// when the lengths were equal.
        /// </summary>
        public void LaengeAmQmaxChanged(object o, EventArgs e)
        {
            double mitteSoll = LaengenwertRechnerMmBzwInch(laengeAmQmax);
            if (laengeAmQmax.IsRedMarked())
                return;
            double minmin = LaengenwertRechnerMmBzwInch(laengsminQmin), minmax = LaengenwertRechnerMmBzwInch(laengsminQmax);
            bool gleicheBreit = LaengenwertRechnerMmBzwInch(laengsmaxQmin) - minmin == LaengenwertRechnerMmBzwInch(laengsmaxQmax) - minmax;
            SuperControls.SuperCombo.NaechsterTexteingabeereignisaufrufIgnorieren = true;
            double laengeMaxAufMittelmaxNeu = minmax + mitteSoll;
            if (Imperialeinheiten)
                laengsmaxQmax.ComboBoxErneutSetzen(new GemischteZahl(laengeMaxAufMittelmaxNeu, Melmeren.BamGlo.Einstell.LaengenmaszGenakt.AnzNkommast).ToString());
            else
                laengsmaxQmax.SetzeZahl(laengeMaxAufMittelmaxNeu);
            if (gleicheBreit)
            {
                SuperControls.SuperCombo.NaechsterTexteingabeereignisaufrufIgnorieren = true;
                double laengsmaxminNeu = minmin + mitteSoll;
                if (Imperialeinheiten)
                    laengsmaxQmin.ComboBoxErneutSetzen(new GemischteZahl(laengsmaxminNeu, Melmeren.BamGlo.Einstell.LaengenmaszGenakt.AnzNkommast).ToString());
                else
                    laengsmaxQmin.SetzeZahl(laengsmaxminNeu);
            }
        }
        #endregion
        /// <summary>
        /// Recomputes the bar count from the transverse span and the rounded spacing. A zero span
        /// or a non-positive spacing leaves the count unchanged.
        /// </summary>
        public void QuermaszChanged(object o, EventArgs e)
        {
            double max = Math.Abs(LaengenwertRechnerMmBzwInch(quermax) - LaengenwertRechnerMmBzwInch(quermin));
            if (max <= 0) return;
            float abst = Melmeren.Flaechenbew.AbstandRunden((float)LaengenwertRechnerMmBzwInch(stababstand));
            if (abst > 0)
            {
                SuperControls.SuperCombo.NaechsterTexteingabeereignisaufrufIgnorieren = true;
                stabanzahl.SetzeGanzzahl(Melmeren.BamStabgruppe.AnzahlStaebe(abst, max));
            }
        }
        /// <summary>
        /// Moves the last bar so the span fits the count. For example, quermin 50, spacing 150 and
        /// count 5 give quermax 50 + 150·4 = 650.
        /// </summary>
        public void StabanzahlChanged(object o, EventArgs e)
        {
            double abst = Melmeren.Flaechenbew.AbstandRunden(LaengenwertRechnerMmBzwInch(stababstand));
            int anz = stabanzahl.GetInt();
            // Negative counts and non-positive spacing leave the boxes unchanged.
            if (anz < 0 || abst <= 0) return;
            SuperControls.SuperCombo.NaechsterTexteingabeereignisaufrufIgnorieren = true;
            double max = LaengenwertRechnerMmBzwInch(quermin) + abst * (anz - 1);
            if (Imperialeinheiten)
                quermax.ComboBoxErneutSetzen(new GemischteZahl(max, Melmeren.BamGlo.Einstell.LaengenmaszGenakt.AnzNkommast).ToString());
            else
                quermax.SetzeZahl(max);
            // With a single bar there is no spacing or last bar to edit, so those boxes are
            // disabled.
            stababstand.Enabled = laengsmaxQmax.Enabled = laengsminQmax.Enabled = quermax.Enabled = anz != 1;
        }
        /// <summary>
        /// Derives the count from the new spacing and the current span, then lets StabanzahlChanged
        /// move quermax to quermin + spacing·(count − 1).
        /// </summary>
        public void StababstandChanged(object o, EventArgs e)
        {
            float abst = Melmeren.Flaechenbew.AbstandRunden((float)LaengenwertRechnerMmBzwInch(stababstand));
            if (abst <= 0) return;
            int anz = Melmeren.BamStabgruppe.AnzahlStaebe(abst, Math.Abs(LaengenwertRechnerMmBzwInch(quermax) - LaengenwertRechnerMmBzwInch(quermin)));
            // A count of 1 would disable the spacing box just edited, so at least two bars are
            // kept.
            if (anz == 1)
                anz += 1;
            SuperControls.SuperCombo.NaechsterTexteingabeereignisaufrufIgnorieren = true;
            stabanzahl.SetzeGanzzahl(anz);
            StabanzahlChanged(null, null);
        }
        /// <summary>
        /// Replaces the group with one of reversed distribution direction, after a Yes
        /// confirmation.
        /// </summary>
        private void reverseBarOrder_Click(object sender, EventArgs e)
        {
            if (MsgBox.Ask(Melmeren.BamSprache.Uebersetzung(1790, "Stabverteilungsrichtung umkehren") + "?", Melmeren.BamSprache.Uebersetzung(1270, "Stabgruppe"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
                return;
            if (Figure is not Stabgruppe s)
                return;
            // Groups that belong to an element are refused and must be detached first.
            if (s.ElemLfdNr() != 0)
            {
                MsgBox.Inform(Melmeren.BamSprache.Uebersetzung(1791, "Die Stabgruppe sollte zuerst aus dem MELMEREN Element entfernt werden."), Melmeren.BamSprache.Uebersetzung(1790, "Stabverteilungsrichtung umkehren"));
                return;
            }
            MiviTro.Professional.vdObjects.vdDocument doc = Gl.Doc();
            StabgruppeMgr.StabverteilungsrichtungUmgekehrte(s, doc);
            // The reversed group comes from the manager, so the edited figure is marked deleted.
            // The dialog closes without setting DialogResult to OK.
            s.Deleted = true;
            doc.Redraw(true);
            Close();
        }
        /// <summary>
        /// Loads the localized category names. The optional selection is applied as the enum's
        /// integer value, so without a value nothing is selected.
        /// </summary>
        internal static void BewehrungsverlegungkategorienBeschreibungenFuellen(ComboBox ziel, Microsoft.CodeAnalysis.Optional<TernaryNumSys> auswahl = default)
        {
            ziel.Items.AddRange(Melmeren.BamSprache.Bewehrungsverlegungkategorien);
            if (auswahl.HasValue)
                ziel.SelectedIndex = (int)auswahl.Value;
        }
        #endregion
        #region Eventhandler
        /// <summary>
        /// Switches between choosing an existing element and showing the label of the reserved next
        /// number.
        /// </summary>
        private void cboxNeuesElement_CheckedChanged(object sender, EventArgs e)
        {
            if (cboxNeuesElement.Checked)
            {
                // The list selection is cleared so the hidden list no longer holds an element
                // choice.
                Teppichkennerliste.SelectedIndex = Melmeren.Index.DefaultUngueltig();
                Teppichkennerliste.Visible = false;
                lbNxtFreierTeppichkenner.Visible = true;
                byte _;
                lbNxtFreierTeppichkenner.Text = Melmeren.Teppichbezeichnung.LaufendeNrMitLagebez(NxtFreieLfdNr, Gl.AktuellesBauteil.EinbauLageIndex(Lage, out _), _);
            }
            else
            {
                Teppichkennerliste.Visible = true;
                lbNxtFreierTeppichkenner.Visible = false;
                // Brings back the selection the dialog started with.
                Teppichkennerliste.SelectedIndex = EingangsTeppichkennerstelle;
            }
        }
        #endregion
    }
}
