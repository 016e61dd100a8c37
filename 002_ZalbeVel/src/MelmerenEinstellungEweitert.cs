/*
 * Edits the extended settings of the current component held in Gl.AktuellesBauteil. On load, the
 * component XML is read and its values are pushed into the controls. The OK button copies the
 * controls back, writes the layer "outher" attributes, syncs BamGlo.Bauteil and sets its
 * outer-layer flags from IFC data, from the machine-file folder choice or from defaults, then
 * saves and closes. The IFC import button copies the IFC options onto the component, loads the
 * file through Gl.LadeIFC and reports errors or warnings. The IFC and TEC checkboxes switch which
 * of the two import groups is enabled, and several handlers change each other's checkboxes, so the
 * order of assignments in ReadSetXml matters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Melmeren;
using ZalbeVel.Properties;
using ZalreTix;
using Microsoft.CodeAnalysis;
using SuperControls;
using static Melmeren.BamSprache;

namespace ZalbeVel {
    [Melmeren.Ermittlung("NumericRange: QuerversatzMM")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Nicht verwendete Parameter entfernen", Justification = "Standard Designer code")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Benennungsstile", Justification = "Standard Designer code")]
    public partial class MelmerenEinstellungEweitert : Form {

        /// <summary>
        /// Title and intro text for the warning shown when unsafe mode gets checked;
        /// unsicherModus_CheckStateChanged resets both to "" after each warning, so a caller must
        /// set them again before every check.
        /// </summary>
        public static string unsafeModTitel = "";
        public static string unsafeModIntro = "";

        /// <summary>
        /// Read only by ok_Click: together with cBoxPlanMitTecImp it decides whether the outer
        /// flags come from the machine-file folder layout.
        /// </summary>
        private bool TecImportErfolgreich;
        /// <summary>
        /// Raised by OhneEreignisUmhaken; cBoxIfcBetonstahlmattenMitImportieren_CheckedChanged
        /// returns early while it is true, so a programmatic check skips the confirmation prompt.
        /// </summary>
        private WahrzustandsEinmaluebergabe CheckedereignisIgnorieren;
        /// <summary>
        /// Invoked by the IFC import with the thickest component's thickness, converted top
        /// elevation and concrete material; it must be assigned before an import that finds
        /// components, because invoking a null delegate throws NullReferenceException.
        /// </summary>
        public delegate void SetParaValDelegate(float Plattendicke, double HoehenkoteOK, string BetonMaterial);
        public SetParaValDelegate SetParaValCallback;
        /// <summary>
        /// Used as the caption of all IFC message boxes and as the text of btnIfcImport.
        /// </summary>
        internal const string IFC_Import = "IFC Import";
        private const string _Pfeil_ = " → ";
        /// <summary>
        /// Raises the ignore flag only when the value really changes, because only then does
        /// CheckedChanged fire; e.g. a box that is already checked and anhaken true leaves the flag
        /// false and raises no event.
        /// </summary>
        private void OhneEreignisUmhaken(CheckBox opfer, bool anhaken) {
            CheckedereignisIgnorieren.AktuellWahr = opfer.Checked != anhaken;
            opfer.Checked = anhaken;
        }
        /// <summary>
        /// Adds four entries whose order matches the numeric values of IfcLagenGrpsverfahren,
        /// because the selection is stored as SelectedIndex cast to QuaternaryNumSys and is
        /// restored through Enum_.Integralwert.
        /// </summary>
        private void IfcLagenGrpsverfahrenEintragen() {
            string ifcHinweisMsgPre = Uebersetzung(1857);
            string ifcHinweisMsgDyn = Uebersetzung(1858);
            string optionTxtPre = Uebersetzung(1551, "Option");
            string optionTxtPost = " + " + Uebersetzung(1861, "Eine Stabrichtung isolieren");
            comboIfcLagenGrpsverfahren.Items.AddRange(new object[] { ifcHinweisMsgPre, ifcHinweisMsgDyn, optionTxtPre + " 1" + optionTxtPost, optionTxtPre + " 2" + optionTxtPost });
        }
        /// <summary>
        /// A null message becomes the generic error text; with an error code, ObnoRio_.Meldung
        /// builds the text and gets a newline separator only when the existing message is
        /// non-empty.
        /// </summary>
        internal static void IfcImportfehlerMelden(string exMessage, Optional<FehlercodeIfcImport> fehlerCode = default) {
            exMessage ??= SprachenMgr.FEHLER; //keine speziellen Informationen erhältlich
            if (fehlerCode.HasValue) exMessage = ObnoRio_.Meldung(fehlerCode.Value, exMessage.IsNullOrEmpty() ? "" : Environment.NewLine);
            MessageBox.Show(Gl.Besetztstatusfenster, exMessage, IFC_Import, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        /// <summary>
        /// Translated titles for the validation messages of the two scale-factor boxes.
        /// </summary>
        private static string SkalierungsfaktorFuerSchriftgroesseSatz => Uebersetzung(1908, "Skalierungsfaktor für Schriftgröße");
        private static string RollsymbolSkalierungskontext => SkalierungsfaktorFuerSchriftgroesseSatz + ", " + Uebersetzung(1088, "Ausrollsymbol") + "...";
        /// <summary>
        /// Creates an InfoDlg, makes its rich text box visible, fills it with the tuple's second
        /// item and applies the dark or light theme's first and fourth colors; callers dispose it
        /// with using.
        /// </summary>
        private static InfoDlg Infodialog([Melmeren.Ermittlung("Nebennutzungskenner")] string aufrufer, (string, string) richTextBox) {
            var dlg = new InfoDlg(aufrufer);
            InfodlgAnzeigefenster(dlg.Themenanzeigefenster, dlg, richTextBox.Item2);
            void InfodlgAnzeigefenster(System.Windows.Forms.RichTextBox fenster, InfoDlg owner, string text) {
                fenster.Visible = true;
                fenster.Clear();
                fenster.Text = text;
                fenster.Location = owner.ClientRectangle.Location;
                var bc = PreSettings.SetzeDunkelmodus ? PreSettings.Dunkelmodusthemen : PreSettings.Hellmodusthemen;
                fenster.BackColor = bc.Item1;
                fenster.ForeColor = bc.Item4;
                fenster.Font = owner.Font;
            }
            return dlg;
        }
        /// <summary>
        /// Returns the parsed segment count, or BamSegmentenanzahl.Ideal when the text is empty or
        /// not a valid short; e.g. "15" gives 15, while "abc" and "70000" give Ideal.
        /// </summary>
        private short GetBogenSegmentanzahl() {
            if (tbBogenSeg.Text != String.Empty && short.TryParse(tbBogenSeg.Text.Trim(), out var a)) return a;
            return Melmeren.Kreisbogen.BamSegmentenanzahl.Ideal;
        }
        /// <summary>
        /// Reads the tolerance with -32400 as the GetDBL fallback. In imperial units the value is
        /// multiplied by FactorInToMm before validation. When validation fails, the combo is reset
        /// by SetNumericComboDefault and that method's result is returned.
        /// </summary>
        private double IfcImportStabquerAusrichtungstoleranzKontrolliert(bool imperial) {
            double a = this.tbIfcStabAusrichtToleranz.GetDBL(-32400d);
            if (!Validierung.StabquerAusrichtungstoleranzOK(imperial ? a * Einheiten.FactorInToMm : a)) {
                return SuperCombo.SetNumericComboDefault(this.tbIfcStabAusrichtToleranz, imperial, double.NaN);
            }
            return a;
        }
        /// <summary>
        /// Makes sure BamGlo.Bauteil exists before WriteErweitert syncs it. A new one is built from
        /// the component folder and synced from the current component and project.
        /// </summary>
        private void ok_Click(object sender, EventArgs e) {
            if (Melmeren.BamGlo.Bauteil == null) {
                Melmeren.BamGlo.Bauteil = new BamBauteil(Gl.AktuellesBauteil.Ordnerpfad());
                ObnoRio_.SyncDataOk(BamGlo.Bauteil, Gl.AktuellesBauteil, Gl.AktuellesProjekt, Melmeren.Bool.wahr, true);
            }
            else
                BamGlo.Bauteil.InitializeSubClassesIfNull();
            // Must run before the outer flags are set, because WriteErweitert may replace
            // BamGlo.Bauteil with a fresh instance.
            WriteErweitert();
            // In IFC mode the imported layer sets 1 and 3 supply the top and bottom outer flags,
            // in the same top-then-bottom order as the default branch.
            if (cbIfc.Checked && Gl.IfcDaten != null && Gl.IfcDaten.Bewehrungen != null) {
                BamGlo.Bauteil.Grundbew.SetzeGanzaussen(Gl.IfcDaten.Bewehrungen[1].Grundbew.Ganzaussen, Gl.IfcDaten.Bewehrungen[3].Grundbew.Ganzaussen);
                try {
                    // Failures of the project sync are caught and ignored, so the component file
                    // is still written and the form still closes.
                    ObnoRio_.SyncData(BamGlo.Projekt, new Project(Control_.Null));
                }
                catch {
                }
            }
            else {
                //Damit die vollständigen Zeichenpläne mit Ganzaussenumrandung generiert werden:
                if (cBoxPlanMitTecImp.Checked && TecImportErfolgreich) {
                    // The folder layout chosen by the radio buttons also yields the four outer
                    // flags; after Voranstellen(false), entries 1 and 3 are used as top and
                    // bottom.
                    MaschinendateienimportQuellordnerbasisnamen(out _, out var auss);
                    var mitTMb = auss.Voranstellen(false);
                    BamGlo.Bauteil.Grundbew.SetzeGanzaussen(mitTMb[1], mitTMb[3]);
                }
                else
                    BamGlo.Bauteil.Grundbew.SetzeGanzaussen(BamLage.DefaultGanzaussen(Lagenseite.Oben), BamLage.DefaultGanzaussen(Lagenseite.Unten));
            }
            // Persists BamGlo.Bauteil in every branch before the form closes.
            ObnoRio_.WriteFile(Melmeren.BamGlo.Bauteil);
            Close();
        }
        /// <summary>
        /// Loads the component XML from the tree view path, stores the two radio choices as
        /// "outher" attributes, copies all control values onto Gl.AktuellesBauteil, writes it into
        /// the document, then syncs BamGlo.Bauteil.
        /// </summary>
        private void WriteErweitert() {
            string f = BaumansichtMgr.BauteilknotenDateipfadXML(out var n);
            var doc = new XmlDocument();
            doc.Load(f);
            bool Imp = Gl.Doc().IsInImperialUnits();
            var node = doc.GetNode(Bauteil.BewehrungslageKnotenxpfad(Lage2CharsEN.By));
            // "0" when the second-layer radio is checked and "1" otherwise; ReadSetXml maps a
            // missing attribute or any value other than "1" back to the second-layer radio, so the
            // values round-trip.
            string hier = (radBtnBYbekommt2.Checked ? "0" : "1");
            var xa = node?.Attributes.GetNamedItem("outher");
            // Updates an existing attribute or appends a new one; when the layer node is missing,
            // the document is left unchanged.
            if (xa == null) { if (node != null) doc.CreateAppendAttribute(node, "outher", hier); } else xa.Value = hier;

            node = doc.GetNode(Bauteil.BewehrungslageKnotenxpfad(Lage2CharsEN.Ty));
            // Same encoding for the top side: "0" for the third-layer radio, "1" for the fourth.
            hier = (radBtnTYbekommt3.Checked ? "0" : "1");
            xa = node?.Attributes.GetNamedItem("outher");
            if (xa == null) { if (node != null) doc.CreateAppendAttribute(node, "outher", hier); } else xa.Value = hier;

            Gl.AktuellesBauteil.BewQuelle = cbIfc.Checked ? Bewehrungsquellen.Ifc : Bewehrungsquellen.Standard;
            SetzeIfcImporteinstellungenAn(Gl.AktuellesBauteil, Imp);
            Gl.AktuellesBauteil.UnsicherModusAktiv = unsicherModus.Checked;

            Gl.AktuellesBauteil.NutzeTeppichpolygon = cbNutztTepPoly.Checked;
            Gl.AktuellesBauteil.BogenSegmente = GetBogenSegmentanzahl();
            Gl.AktuellesBauteil.PlanMitTecImport = cBoxPlanMitTecImp.Checked;
            // Text that cannot be parsed falls back to 1; the Validating handlers have already
            // limited the boxes to 1 to 3.
            Gl.AktuellesBauteil.BenutzerRollsymbolfaktor1_3 = Melmeren.Zahlen_.Parse(tbRollsymFaktor.Text, 1f);
            Gl.AktuellesBauteil.BenutzerBewbeschriftungsfaktor1_3 = Melmeren.Zahlen_.Parse(tbBewbeschriftungsfaktor.Text, 1f);
            // The up-down control has a maximum of 3, so the cast to byte cannot overflow.
            Gl.AktuellesBauteil.FuehrendeNullenFuerTeppichLfdnr = (byte)nrUpDwnFuehrendeNullen.Value;
            // With no selection, SelectedItem() gives null, the parse fails and the empty
            // Bruchzahl value is stored.
            Gl.AktuellesBauteil.Maszliniendarstellungsvielfaches = Bruchzahl.TryParse(dimMRoundTargetMultiple.SelectedItem()?.ToString(), out var v) ? v : Bruchzahl.Nullwert();
            Gl.AktuellesBauteil.DickeStablinie = cboxDickeStablinie.Checked;
            Gl.AktuellesBauteil.WriteFile(doc);
            // ReadFile is attempted only when TEC planning is on. If reading fails, a fresh
            // BamGlo.Bauteil is created, initialised, synced and written at once; otherwise the
            // existing one is only synced.
            if (Gl.AktuellesBauteil.PlanMitTecImport && !ObnoRio_.ReadFile(Melmeren.BamGlo.Bauteil, Bool3states.sonstiges)) {
                Melmeren.BamGlo.Bauteil = new BamBauteil(Gl.AktuellesBauteil.Ordnerpfad());
                BamGlo.Bauteil.InitializeSubClassesIfNull();
                ObnoRio_.SyncDataOk(BamGlo.Bauteil, Gl.AktuellesBauteil, Gl.AktuellesProjekt, Melmeren.Bool.wahr, true);
                ObnoRio_.WriteFile(Melmeren.BamGlo.Bauteil);
            }
            else {
                ObnoRio_.SyncDataOk(BamGlo.Bauteil, Gl.AktuellesBauteil, Gl.AktuellesProjekt, Melmeren.Bool.wahr, true);
            }
        }
        /// <summary>
        /// Copies the IFC controls onto the target component. WriteErweitert calls it when saving,
        /// and btnIfcImport_Click calls it before the IFC file is read.
        /// </summary>
        private void SetzeIfcImporteinstellungenAn(Bauteil hauptziel, bool imperial) {
            hauptziel.IfcWallImport = cBoxIfcWallImport.Checked;
            hauptziel.IfcBetonstahlmattenMitImportieren = cBoxIfcBetonstahlmattenMitImportieren.Checked;
            hauptziel.IfcWarnBtnAktiv = btnWarn.Enabled;
            hauptziel.IfcLagenGrpsverfahren = (QuaternaryNumSys)comboIfcLagenGrpsverfahren.SelectedIndex;
            hauptziel.IfcImportStabquerAusrichtungstoleranz = IfcImportStabquerAusrichtungstoleranzKontrolliert(imperial);
            hauptziel.IfcImportLaengenmaszAnzNkommast = (byte)cBoxLaengenmaszNachkommastl.ComboBoxSelectedIndex().Wert;
            // An angle text that does not parse as three comma-separated floats becomes three NaN
            // values, the same state the designer default "NaN, NaN, NaN" shows.
            var ungueltig = (float.NaN, float.NaN, float.NaN);
            var neigung = Zahlen_.ParseTriple<float>(tbPlattendrewinkel.Text, ",".AsSpan(), ungueltig);
            // The parsed angles are wrapped in an Auftrag whose level comes from the two plane
            // checkboxes.
            hauptziel.EbenenaufstellungGrad = new Auftrag<Ebenenneigung<float>>(new Ebenenneigung<float>(neigung, true), BenutzerEbenenEingabehaftungsgradFuerIfcImport());
        }
        /// <summary>
        /// Derives the plane-input level from cbSetPlane and cbUsePlaneInput through
        /// Eigenhaftungsstufe.
        /// </summary>
        private TernaryNumSys BenutzerEbenenEingabehaftungsgradFuerIfcImport() => Auftrag<Ebenenneigung<float>>.Eigenhaftungsstufe(this.cbSetPlane.Checked, this.cbUsePlaneInput.Checked);
        /// <summary>
        /// When Datenspeichern returns default, the component file is read here and ReadSetXml is
        /// told to skip LiesErweitertDatenAusXml; otherwise ReadSetXml loads the XML itself.
        /// </summary>
        private void MelmerenEinstellungEweitert_Load(object sender, EventArgs e) {

            XmlDocument doc = null;
            bool erweitertBereitsGelesen = false;
            if (Gl.BauteilDlg.Datenspeichern((Gl.AktuellesBauteil.DateipfadXML(), "XML"), null, default) == default) {
                doc = Gl.AktuellesBauteil.ReadFile().Item2;
                erweitertBereitsGelesen = true;
            }
            ReadSetXml(erweitertBereitsGelesen, doc);
            // Called directly because setting Checked to its current value raises no event, and
            // cbUsePlaneInput's enabled state must still match cbSetPlane.
            cbSetPlane_CheckedChanged(sender, e);
        }
        /// <summary>
        /// Returns the root's child element named "Erweitert".
        /// </summary>
        internal static XmlNode GetErweitertNode(XmlDocument doc) => doc.Root().GetChildNode("Erweitert", (true, XmlNodeType.Element));
        /// <summary>
        /// Wird von MelmerenEinstellungEweitert_Load aufgerufen.
        /// </summary>
        private void ReadSetXml(bool erweitertBereitsGelesen = false, XmlDocument doc = null) {

            // Without a document, the path is taken from the Tag of the component node in the tree
            // view.
            if (doc == null) {
                var n = BaumansichtMgr.Bauteilknoten(null).Tag.ToString();
                doc = new XmlDocument();
                doc.Load(n);
            }
            var transfer = Gl.AktuellesBauteil;

            // Skipped when the load handler has already read the file, so the data is not parsed
            // twice.
            if (!erweitertBereitsGelesen) transfer.LiesErweitertDatenAusXml(doc);
            cbNutztTepPoly.Checked = transfer.NutzeTeppichpolygon;
            cBoxPlanMitTecImp.Checked = transfer.PlanMitTecImport;
            // If cbIfc changes here, its CheckedChanged handler sets cBoxPlanMitTecImp to the
            // opposite value, overriding the previous line.
            cbIfc.Checked = Melmeren.Enum_.IsIFC(transfer.BewQuelle);
            // Called explicitly so that group enablement and BamGlo.Bauteil.Hauptbewehrung are set
            // even when cbIfc did not change and raised no event.
            cbIfc_CheckStateChanged(this, EventArgs.Empty);
            cBoxIfcWallImport.Checked = transfer.IfcWallImport;
            // Set without the event so that loading does not show the mat-rounding confirmation.
            OhneEreignisUmhaken(cBoxIfcBetonstahlmattenMitImportieren, transfer.IfcBetonstahlmattenMitImportieren);
            btnWarn.Enabled = transfer.IfcWarnBtnAktiv;
            // The warning button is red when it is enabled and takes the form color otherwise.
            btnWarn.BackColor = btnWarn.Enabled ? Color.Red : this.BackColor;
            // Runs after the wall checkbox: a checked cbSetPlane clears cBoxIfcWallImport through
            // its handler, and checking the wall box clears cbSetPlane, so swapping these lines
            // changes the result.
            cbSetPlane.Checked = transfer.EbenenaufstellungGrad.Ausfuehren;
            cbUsePlaneInput.Checked = transfer.EbenenaufstellungGrad.Austattung.Vorgegeben;
            labelIfcDatei.Text = $"{Uebersetzung(61, "Datei")}: {Path.GetFileName(transfer.IfcPfad.AsSpan())}";
            labelIfcDatei.Visible = cbIfc.Checked;
            unsicherModus.Checked = transfer.UnsicherModusAktiv;
            // A wall-type component without valid angles shows the standard wall angles instead of
            // NaN.
            tbPlattendrewinkel.Text = transfer.EbenenaufstellungGrad.Austattung.Wert.IsUngueltig()
                && transfer.Typ.HasFlag(MelmerenArten.Wand1E6)
                    ? Ebenenneigung<float>.Standardwand(true).ToString()
                    : transfer.EbenenaufstellungGrad.Austattung.Wert.ToString();
            tbBogenSeg.Text = transfer.BogenSegmente.ToString();
            comboIfcLagenGrpsverfahren.SelectedIndex = Melmeren.Enum_.Integralwert(transfer.IfcLagenGrpsverfahren);
            cBoxLaengenmaszNachkommastl.SetzeComboboxIndex(transfer.IfcImportLaengenmaszAnzNkommast);
            tbRollsymFaktor.Text = Melmeren.Zahlen_.ToStringEN(transfer.BenutzerRollsymbolfaktor1_3);
            tbBewbeschriftungsfaktor.Text = Melmeren.Zahlen_.ToStringEN(transfer.BenutzerBewbeschriftungsfaktor1_3);
            nrUpDwnFuehrendeNullen.Value = transfer.FuehrendeNullenFuerTeppichLfdnr;
            tbIfcStabAusrichtToleranz.SText = Melmeren.Zahlen_.ToStringEN(transfer.IfcImportStabquerAusrichtungstoleranz);

            bool Imp = Gl.Doc().IsInImperialUnits();
            // The list of rounding multiples is chosen by the document's unit system: inch values
            // or metric values.
            dimMRoundTargetMultiple.ComboBoxErneutSetzen(transfer.Maszliniendarstellungsvielfaches, Imp ? BamMaszlinien.MaszdarstellungsvielfacheZoll.AsSpan() : BamMaszlinien.Maszdarstellungsvielfache.AsSpan());
            cboxDickeStablinie.Checked = transfer.DickeStablinie;
            var node = doc.GetNode(Bauteil.BewehrungslageKnotenxpfad(Lage2CharsEN.By));
            // Runs only when the layer node exists: the second-layer radio is checked unless the
            // attribute exists with value "1"; e.g. outher="1" selects radBtnBY1. A missing node
            // keeps the designer default.
            if (node != null) radBtnBYbekommt2.Checked = node.Attributes.GetNamedItem("outher") is not XmlAttribute xa || xa.Value != "1";
            radBtnBY1.Checked = !radBtnBYbekommt2.Checked;
            node = doc.GetNode(Bauteil.BewehrungslageKnotenxpfad(Lage2CharsEN.Ty));
            if (node != null) radBtnTYbekommt3.Checked = node.Attributes.GetNamedItem("outher") is not XmlAttribute xa || xa.Value != "1";
            radBtnTY4.Checked = !radBtnTYbekommt3.Checked;
        }
        /// <summary>
        /// Parses the "bewQuelle" attribute, falling back to Standard when the value is null, empty
        /// or unknown.
        /// </summary>
        public static Bewehrungsquellen ReadBewQuelle(out XmlDocument doc)
            => Enum_.ParseBewQuelle(ReadErweitertXml("bewQuelle", out doc), Bewehrungsquellen.Standard);

        /// <summary>
        /// Returns null when there is no component node or no /XML/Erweitert element, and returns
        /// the attribute value when it is present. When the attribute is absent, it is added with
        /// an empty value, the file is saved to disk and "" is returned.
        /// </summary>
        public static string ReadErweitertXml(string attributeName, out XmlDocument doc) {
            var bknode = BaumansichtMgr.Bauteilknoten();
            if (bknode == null) {
                doc = null;
                return null;
            }
            var f = bknode.Tag.ToString();
            doc = new XmlDocument();
            doc.Load(f);
            var n = doc.SelectSingleNode("/XML/Erweitert");
            if (n != null) {

                foreach (XmlAttribute att in n.Attributes) {
                    if (att.Name == attributeName) return att.Value;
                }
                //Wird runtergerufen, wenn es kein Attribut gibt!:
                n.CreateAppendAttribute(new KeyValuePair<string, string>(attributeName, ""));
                doc.Save(f);
                return "";
            }
            return null;
        }
        private void tbRollsymFaktor_Validating(object sender, CancelEventArgs e) => SchriftSkalierungsfaktorValidieren(sender as Control, RollsymbolSkalierungskontext);
        private void tbBewbeschriftungsfaktor_Validating(object sender, CancelEventArgs e) => SchriftSkalierungsfaktorValidieren(sender as Control, SkalierungsfaktorFuerSchriftgroesseSatz + ": " + Uebersetzung(870, "Bewehrungsbeschriftung"));
        /// <summary>
        /// A null control is ignored. Text that is not a float or lies outside Grenzwerte(1, 3) is
        /// reset to "1" with an informing message; e.g. "2.5" is kept and "4" becomes "1".
        /// </summary>
        private static void SchriftSkalierungsfaktorValidieren(Control eingabefelder, string skalierungskontextAlsMeldungsitel = "") {
            if (eingabefelder == null) return;
            if (!Zahlen_.TryParse(eingabefelder.Text, out float v) || !new Grenzwerte<float>(1, 3).Miteinschliesst(v)) {
                eingabefelder.Text = "1";
                Melmeren.MsgBox.Inform("1 - 3", skalierungskontextAlsMeldungsitel);
            }
        }
        /// <summary>
        /// Text that does not parse as three comma-separated floats is replaced by the text of
        /// DefaultUngueltig.
        /// </summary>
        private void tbPlattendrewinkel_Validating(object sender, CancelEventArgs e) {
            if (!Zahlen_.TryParse<float>(tbPlattendrewinkel.Text.AsSpan(), out (float, float, float) _, ",".AsSpan()))
                tbPlattendrewinkel.Text = Ebenenneigung<float>.DefaultUngueltig().ToString();
        }
        /// <summary>
        /// Click fires after the state change, so the notice appears only when the box has just
        /// been checked.
        /// </summary>
        private void cBoxIfcWallImport_Click(object sender, EventArgs e) {
            if (cBoxIfcWallImport.Checked)
                MsgBox.Ausrufen(Uebersetzung(1894, "Nur wandartige Bauteile werden importiert."), IFC_Import);
        }
        /// <summary>
        /// Checking wall import always unchecks cbSetPlane, which in turn disables cbUsePlaneInput.
        /// </summary>
        private void cBoxIfcWallImport_CheckedChanged(object sender, EventArgs e) {
            if (cBoxIfcWallImport.Checked) cbSetPlane.Checked = !cBoxIfcWallImport.Checked;
        }
        /// <summary>
        /// Checking the plane option clears wall import. Unchecking it clears and disables the
        /// plane-input option.
        /// </summary>
        private void cbSetPlane_CheckedChanged(object sender, EventArgs e) {
            if (cbSetPlane.Checked) cBoxIfcWallImport.Checked = false;
            else cbUsePlaneInput.Checked = false;
            cbUsePlaneInput.Enabled = cbSetPlane.Checked;
        }
        /// <summary>
        /// When the user checks the box, a confirmation dialog appears; any answer other than Yes
        /// unchecks it again, and that second event is a plain uncheck that shows no prompt.
        /// </summary>
        private void cBoxIfcBetonstahlmattenMitImportieren_CheckedChanged(object sender, EventArgs e) {
            if (CheckedereignisIgnorieren.AktuellWahr) return;
            var gefahrenhinweis = Uebersetzung(313, "Die Stabdurchmesser der Betonstahlmatten werden auf den nächsten üblichen Nenndurchmesser gerundet.");
            gefahrenhinweis += "\r\n\r\nE.g. Metric: 7 mm → 8 mm, 9 mm → 10 mm.\r\nE.g. Imperial: D9 (0.338 inch) → #3 (0.375 inch), D14 (0.422 inch) → #4 (0.500 inch).";
            if (cBoxIfcBetonstahlmattenMitImportieren.Checked && MsgBox.Bestaetigen(gefahrenhinweis, IFC_Import, MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
                cBoxIfcBetonstahlmattenMitImportieren.Checked = false;
        }
        /// <summary>
        /// Needs a non-null BamGlo.Bauteil. In IFC mode the IFC group is enabled, and the TEC group
        /// and the MDI parent's bewFUmrErstellen control are disabled; otherwise the reverse
        /// applies.
        /// </summary>
        private void cbIfc_CheckStateChanged(object sender, EventArgs e) {
            Melmeren.BamGlo.Bauteil.Hauptbewehrung = cbIfc.Checked ? Bewehrungsquellen.Ifc : Bewehrungsquellen.Standard;
            gbIFC.Enabled = cbIfc.Checked;
            gbTecImport.Enabled = !cbIfc.Checked;
            Gl.MdiParent.bewFUmrErstellen.Enabled = !cbIfc.Checked;
        }
        /// <summary>
        /// Sets unsafe mode, which shows the warning if the state changes, then runs the full OK
        /// path, which saves and closes the form.
        /// </summary>
        public void SetModus(bool unsafeMod) {
            unsicherModus.Checked = unsafeMod;
            ok_Click(new object(), new EventArgs());
        }
        /// <summary>
        /// The menu is shared by two buttons; only the item belonging to the source button is
        /// shown, and opening from any other control is cancelled.
        /// </summary>
        private void kontextmenue_Opening(object sender, CancelEventArgs e) {
            var q = kontextmenue.SourceControl;
            if (q == btnMaschinendateienImportquellordnerErstellen) {
                tsmiMaschinendateienImportquellordnerOeffnen.Visible = true;
                tsmiIfcDateiverzeichnisOeffner.Visible = false;
            }
            else if (q == btnIfcImport) {
                tsmiMaschinendateienImportquellordnerOeffnen.Visible = false;
                tsmiIfcDateiverzeichnisOeffner.Visible = true;
            }
            else e.Cancel = true;
        }
        private void btnIfcImport_Click(object sender, EventArgs e) {

            // Returns Abbrechen on a load error. It also returns Abbrechen when any error-code
            // flag is set; in that case only the first set code is reported (e.g. flags [false,
            // true, true] report code 1), and the component is switched back to standard
            // reinforcement and saved.
            Vorgangssteuerung Dateilesen_Fazit(string dateipfad) {
                var einlesenFazit = Gl.LadeIFC(dateipfad, cBoxIfcWallImport.Checked, GetBogenSegmentanzahl(), Bereichssatz.Modul);
                if (einlesenFazit.Fall.Item1 == Angelegenheitstand.Fehler) {
                    IfcImportfehlerMelden(einlesenFazit.Text);
                    return Vorgangssteuerung.Abbrechen;
                }

                //Aufgrund von Importfehlern:
                if (Gl.IfcDaten.Fehlercodeauftretungen.Contains(true)) {
                    for (short i = 0; i < Gl.IfcDaten.Fehlercodeauftretungen.Length; i++) {
                        if (Gl.IfcDaten.Fehlercodeauftretungen[i]) {
                            IfcImportfehlerMelden(null, (FehlercodeIfcImport)i);
                            break;
                        }
                    }
                    //Auf Standardbewehrung umstellen:
                    Gl.AktuellesBauteil.BewQuelle = Bewehrungsquellen.Standard;
                    // Unchecking raises cbIfc's handlers, which re-enable the TEC controls.
                    cbIfc.Checked = false;
                    Gl.AktuellesBauteil.WriteFile();
                    return Vorgangssteuerung.Abbrechen;
                }
                return Vorgangssteuerung.Normal;
            }
            void VorgangsabschlusMelden(bool erfolg100Pro) {
                if (erfolg100Pro) MessageBox.Show(Gl.Besetztstatusfenster, SprachenMgr.VorgangErfolgreichAbgeschlossen, IFC_Import);
                else MessageBox.Show(Gl.Besetztstatusfenster, SprachenMgr.VorgangAbgeschlossen(""), IFC_Import);
            }
            // Does nothing without components. Otherwise it takes the thickest one and divides its
            // top elevation by 12 in imperial projects or by 1000 otherwise, e.g. 3500 becomes
            // 3.5, before invoking the callback.
            void BauteildialogUpdaten(Project proj) {
                if (Gl.IfcDaten.Bauteile.Count == 0) return;
                var hauptebene = Gl.IfcDaten.Bauteile.MaxBy(Bauteilkoerper.DickeSelektor);
                float dickeMax = hauptebene.Dicke;
                double HoehenkoteOK = proj.UsingImperialSystem() ? hauptebene.HkoteOK * (1d / 12) : hauptebene.HkoteOK / 1000;
                SetParaValCallback(dickeMax, HoehenkoteOK, hauptebene.BetonMaterial);
                // With wall import and a valid plane, the angles from Neigung().EinheitUmgekehrt()
                // are shown in the angle box.
                if (cBoxIfcWallImport.Checked && !hauptebene.Plane.IsUngueltig()) {
                    tbPlattendrewinkel.Text = hauptebene.Plane.Neigung().EinheitUmgekehrt().OfType<float>().ToString();
                }
            }

            // When fewer than one decimal place is selected, asks whether to raise the precision;
            // Yes selects index 2.
            if (cBoxLaengenmaszNachkommastl.ComboBoxSelectedIndex().Wert < 1
                && MsgBox.Ask(Uebersetzung(1851, "Es wird empfohlen, die Genauigkeit der Nachkommastellen zu erhöhen."),
                    Uebersetzung(914, "Genauigkeit") + ": " + Uebersetzung(1273, "Nachkommastellen"),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                cBoxLaengenmaszNachkommastl.SetzeComboboxIndex(2);

            // An empty path means the file dialog was cancelled.
            string p = WinExplorer.BenutzerDateipfadauswahl("IFC (*.ifc)|*.ifc", "IFC");
            if (p.IsNullOrEmpty()) return;
            var proj = new Project(Control_.Null);

            // The import stops when the project has no bar diameters or none is enabled.
            if (proj.Stabdmsrn.IsNullOrEmpty() || proj.Stabdmsrn.AllEqual(false)) {
                MessageBox.Show(Uebersetzung(74, "Stabdurchmesser") + ": " + Uebersetzung(1617, "Stellen Sie die Projekteigeschaften ein") + "!", Uebersetzung(393, "Bewehrung"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The status-window wrapper is disposed when the method returns, including on the
            // early returns.
            using var mehrwegwrapper = new AnzeigefensterMehrwegwrapper(Gl.Besetztstatusfenster, null, false, Melmeren.Bool.wahr);
            try {
                SetzeIfcImporteinstellungenAn(Gl.AktuellesBauteil, Gl.Doc().IsInImperialUnits());
                if (Dateilesen_Fazit(p) == Vorgangssteuerung.Abbrechen) return;
                Gl.AktuellesBauteil.IfcPfad = p;
                // Refreshes the warning button and tells whether any warnings occurred, which
                // picks the completion message.
                this.WarnBoxMsg(true, out var erfolg100Pro);
                VorgangsabschlusMelden(erfolg100Pro);
                labelIfcDatei.Text = $"{Uebersetzung(61, "Datei")}: {Path.GetFileName(p.AsSpan())}";
                labelIfcDatei.Visible = true;
                Gl.AktuellesBauteil.BewQuelle = Bewehrungsquellen.Ifc;
                ((Lagencontainer<BamLageGrundbewParams>)Gl.AktuellesBauteil.Grundbew)[2].SetGanzaussen(Gl.IfcDaten.Bewehrungen[2].Grundbew.Ganzaussen, ref Gl.AktuellesBauteil.Grundbew);
                ((Lagencontainer<BamLageGrundbewParams>)Gl.AktuellesBauteil.Grundbew)[4].SetGanzaussen(Gl.IfcDaten.Bewehrungen[4].Grundbew.Ganzaussen, ref Gl.AktuellesBauteil.Grundbew);
                // Runs after the outer flags of layers 2 and 4 have been copied, then the
                // component is saved.
                BauteildialogUpdaten(proj);
                Gl.AktuellesBauteil.WriteFile();
            }
            catch (Exception ex) {
                IfcImportfehlerMelden(ex.Message);
                return;
            }
        }
        /// <summary>
        /// When the stored IFC file does not exist, a not-found message shows its path, or ".ifc"
        /// when no path is stored; otherwise the containing folder is opened.
        /// </summary>
        private void tsmiIfcDateiverzeichnisOeffner_Click(object sender, EventArgs e) {
            if (!File.Exists(Gl.AktuellesBauteil.IfcPfad)) {
                MsgBox.DateiNichtGefunden(Gl.AktuellesBauteil.IfcPfad.IsNullOrEmpty() ? ".ifc" : Gl.AktuellesBauteil.IfcPfad, Uebersetzung(1414, "Verzeichnis öffnen"), MessageBoxIcon.Error);
                return;
            }
            var p = Gl.AktuellesBauteil.IfcPfad;
            Melmeren.WinExplorer.OrdnerOeffnenTask(Path.GetDirectoryName(p));
        }
        /// <summary>
        /// A warning code without message text yields an empty string; otherwise the translated
        /// count is appended, e.g. "text Anzahl = 3.".
        /// </summary>
        private static string GetWarnungsTxt(WarnungscodeIfcImport warnCode, ushort gesamtvorkommen) {
            string txt = ObnoRio_.Meldung(warnCode);
            return txt != string.Empty ? $"{txt} {Uebersetzung(401, "Anzahl")} = {gesamtvorkommen}." : string.Empty;
        }
        /// <summary>
        /// On checking, the box turns red, the title defaults when it is empty, and the intro plus
        /// the tooltip title is shown; both static strings are then cleared. Unchecking restores
        /// the form's back color.
        /// </summary>
        private void unsicherModus_CheckStateChanged(object sender, EventArgs e) {
            if (unsicherModus.Checked) {
                unsicherModus.BackColor = Color.Red;
                if (unsafeModTitel == "") unsafeModTitel = "CAD File Sicherung";

                MessageBox.Show(unsafeModIntro + toolTipEw.ToolTipTitle, unsafeModTitel, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                unsafeModTitel = "";
                unsafeModIntro = "";
            }
            else unsicherModus.BackColor = BackColor;
        }
        /// <summary>
        /// Rebuilds the warning text each time, which also refreshes the button state.
        /// </summary>
        private void btnWarn_Click(object sender, EventArgs e) {
            using var dlg = Infodialog("ifcWarn", ("IfcWarnAnzeige", WarnBoxMsg(true, out _)));
            dlg.ShowDialog();
        }
        /// <summary>
        /// Returns "" and false without IFC data. Counts from index 1 upward are used, so index 0
        /// is never reported; e.g. counts [5, 0, 2] report only code 2. A code with empty text
        /// still adds newlines, so the result counts as not fully successful.
        /// </summary>
        private string WarnBoxMsg(bool ggfSetzeTastenstatus, out bool erfolg100Pro) {
            if (Gl.IfcDaten == null) {
                erfolg100Pro = false;
                return "";
            }
            string r = string.Empty;
            for (int v = 1; v < Gl.IfcDaten.WarnungscodeVorkommen.Length; v++) {
                ushort item = Gl.IfcDaten.WarnungscodeVorkommen[v];
                if (item > 0) r += String_.NewLine_x2 + GetWarnungsTxt((WarnungscodeIfcImport)v, item);
            }
            erfolg100Pro = r.Length == 0;
            // With warnings the button is yellow and enabled; without warnings it takes the form
            // colors and is disabled.
            if (ggfSetzeTastenstatus) {
                if (!erfolg100Pro) {
                    btnWarn.BackColor = Color.Yellow;
                    btnWarn.ForeColor = PreSettings.SetzeDunkelmodus ? Color.Black : ForeColor;
                    btnWarn.Enabled = true;
                }
                else {
                    btnWarn.BackColor = BackColor;
                    btnWarn.ForeColor = ForeColor;
                    btnWarn.Enabled = false;
                }
            }
            return r;
        }
        /// <summary>
        /// Shows the grouping-method hint text in an info dialog.
        /// </summary>
        private void BtnHinweis_Click(object sender, EventArgs e) {
            using var dlg = Infodialog("ifcHinweis", ("IfcHinweisAnzeige", IfcGruppierungsverfahrenHinweistext()));
            dlg.ShowDialog();
        }
        /// <summary>
        /// IFC and TEC planning exclude each other. When IFC is enabled with fewer than one decimal
        /// place and the preset's second value is positive, that preset is applied.
        /// </summary>
        private void cbIfc_CheckedChanged(object sender, EventArgs e) {
            cBoxPlanMitTecImp.Checked = !cbIfc.Checked;
            if (cbIfc.Checked && cBoxLaengenmaszNachkommastl.ComboBoxSelectedIndex().Wert < 1 && PreSettings.AnzahlNachkommastellen.Item2 > 0)
                cBoxLaengenmaszNachkommastl.SetzeComboboxIndex(PreSettings.AnzahlNachkommastellen.Item2);
        }
        /// <summary>
        /// Enables the TEC group and disables the IFC group, or the reverse.
        /// </summary>
        private void cBoxPlanMitTecImp_CheckedChanged(object sender, EventArgs e) {
            gbTecImport.Enabled = cBoxPlanMitTecImp.Checked;
            gbIFC.Enabled = !cBoxPlanMitTecImp.Checked;
        }
        /// <summary>
        /// Shows the plane-angle image in a picture box filling the dialog's client area.
        /// </summary>
        private void btnShowPlaneAnglesDetails_Click(object sender, EventArgs e) {
            using var dlg = new InfoDlg("Ebenenneigung");
            var p = new PictureBox() { Location = dlg.ClientRectangle.Location, Image = Resources.Ebenenwinkel, Size = dlg.ClientSize };
            dlg.Controls.Add(p);
            dlg.ShowDialog();
        }
        /// <summary>
        /// Checks each opposite-numbered folder under MachineFileImport and deletes it after
        /// confirmation. It then ensures each valid folder exists, asking to clear its contents
        /// only when it is not empty, and finally opens the import folder.
        /// </summary>
        private void btnMaschinendateienImportquellordnerErstellen_Click(object sender, EventArgs e) {
            var laengzugsreferenzen = Uebersetzung(1635, "Quellordner erstellen");
            string thema = MaschinendateienImportthema().ToString();
            var basisordnernamen = MaschinendateienimportQuellordnerbasisnamen(out var ipMtbNamenfelder, out var gts);
            var bauteilordnerpfad = Gl.AktuellesBauteil.Ordnerpfad();

            foreach (var qpad in ipMtbNamenfelder) {
                var pfad = Path.Combine(bauteilordnerpfad, "MachineFileImport", qpad);
                if (Directory.Exists(pfad)) {
                    if (MsgBox.Ask($"{Uebersetzung(1632, "Ungültiges Verzeichnis (" + pfad + ") gefunden.", true, new Zeichenfolge(pfad))}{Environment.NewLine}{Uebersetzung(582, "Löschen")}?",
                        $"{thema}{_Pfeil_}Default {Uebersetzung(1416, "Verzeichnis")}", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                        SystempfadMgr.DeleteDirectory(pfad, true);
                }
            }
            foreach (var qpad in basisordnernamen) {
                var pfad = Path.Combine(bauteilordnerpfad, "MachineFileImport", qpad);
                var pfadtxt = pfad;
                // Evaluated once per folder; it returns false without asking when DirectoryIsEmpty
                // reports the folder empty.
                bool loewfunc() => SystempfadMgr.DirectoryIsEmpty(pfad, true) ? false : MsgBox.Ask(Uebersetzung(1630, "Die Inhalte des Verzeichnisses (" + pfad + ") werden gelöscht.", true, new Zeichenfolge(pfad)),
                        $"{thema}{_Pfeil_}{laengzugsreferenzen}", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes;
                SystempfadMgr.OrdnerexistenzSicherstellen(pfadtxt, loewfunc(), out var ipCreateDirectory);
            }
            tsmiMaschinendateienImportquellordnerOeffnen_Click(null, EventArgs.Empty);
        }
        private void tsmiMaschinendateienImportquellordnerOeffnen_Click(object sender, EventArgs e) {
            var Mtbordnerpfad = Path.Combine(Gl.AktuellesBauteil.Ordnerpfad(), "MachineFileImport");
            if (!Directory.Exists(Mtbordnerpfad)) {
                Melmeren.MsgBox.Inform(Uebersetzung(1631, "Verzeichnis (" + Mtbordnerpfad + ") nicht gefunden.", true, new Zeichenfolge(Mtbordnerpfad)),
                    MaschinendateienImportthema().ToString());
                return;
            }
            Melmeren.WinExplorer.OrdnerOeffnenTask(Mtbordnerpfad);
        }
        /// <summary>
        /// For each of the four base names, the layer number is the install mode's integral value
        /// plus that side's minimum layer number. For example, if the minimum is 1 and the mode is
        /// 0, the valid name is "1-OXSI" with its outer flag set, and the flipped mode gives the
        /// invalid name "2-OXSI".
        /// </summary>
        private InlineSammlung4<string> MaschinendateienimportQuellordnerbasisnamen(out InlineSammlung4<string> ungueltigeOrdnerbasisnamen, out InlineSammlung4<bool> ganzaussen) {
            // Builds "number-base", e.g. 3 and "UXSI" give "3-UXSI".
            string LagegekennzeichneterOrdnername(int einbaulagenr, string basisordnername) => $"{einbaulagenr}-{basisordnername}";
            InlineSammlung4<string> basisordnernamen = ["OXSI", "OETA", "UXSI", "UETA"];
            var mindestnrLagen = BamLage.MindestLagennummerVon<Lagenseite>(true);
            // The top entries come from the third-layer radio and the bottom entries from the
            // second-layer radio; each side's two entries are flipped versions of each other.
            var ixTyOben = Enum_.Flipped(Logikstatus_.ToBinaryNumSys(this.radBtnTYbekommt3.Checked));
            var ixByUnten = Logikstatus_.ToBinaryNumSys(this.radBtnBYbekommt2.Checked);
            ReadOnlySpan<BinaryNumSys> einbaufluss = [Enum_.Flipped(ixTyOben), ixTyOben, Enum_.Flipped(ixByUnten), ixByUnten];
            InlineSammlung4<string> lagegekennzeichneteNamen = default;
            ungueltigeOrdnerbasisnamen = default;
            ganzaussen = default;
            for (int i = 0; i < 4; i++) {
                var basisname = basisordnernamen[i];
                var mindestnr = mindestnrLagen[i];
                var einbaumodus = einbaufluss[i];
                var ixNr = Enum_.Integralwert(einbaumodus) + mindestnr;
                // Only layer numbers 1 and 4 are flagged as outer.
                ganzaussen[i] = ixNr.EqualsAny(1, 4);
                lagegekennzeichneteNamen[i] = LagegekennzeichneterOrdnername(ixNr, basisname);
                ungueltigeOrdnerbasisnamen[i] = LagegekennzeichneterOrdnername(Enum_.Integralwert(Enum_.Flipped(einbaumodus)) + mindestnr, basisname);
            }
            return lagegekennzeichneteNamen;
        }
    }
}
