/*
 * Drives the dialog for one reinforcement layer of the current component: bar size, bar spacing,
 * lap length, copying from the twin layer, the CSV file for bar marks of extra bars, and the plan
 * data. SetzeLage and Load choose the layer kept in AktuelleLage. Load hooks the diameter and
 * spacing boxes to ReinfChanged, which checks the diameter against the spacing through
 * PruefeStabdmsr, writes the area per length and, when a base reinforcement node is selected in
 * the tree, renames that node. The suppression flag is set in the constructor and cleared by
 * ReinfChanged, and StabgroessencomboClicked is written by the combo click handler and read in
 * ReinfChanged. The copy checkbox writes into Gl.AktuellesBauteil.LageKopieren and switches the
 * lap and base groups on or off.
 */
using Melmeren;
using SharedVDraw;
using SuperControls;
using System;
using System.Drawing;
using System.Windows.Forms;
using MiviTro.Professional.vdObjects;

namespace ZalbeVel
{
    public partial class GrundBewDlg : GenericForm
    {
        protected internal override bool SKIPInSupercombolisteNichthinzufuegen => false;

        /// <summary>
        /// Adds the Win32 composited extended style, so Windows paints the form and all its
        /// children double-buffered, bottom to top, which cuts flicker while the many panels
        /// repaint.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams form = base.CreateParams;
                form.ExStyle = form.ExStyle | 0x02000000;// WS_EX_COMPOSITED
                return form;
            }
        }

        /// <summary>
        /// The layer the dialog shows; set by SetzeLage and Load, read by the change handlers, the
        /// plan check and ErmittleBetonstab.
        /// </summary>
        public Melmeren.Lage2CharsEN AktuelleLage;

        public void SetzeLage(Melmeren.Lage2CharsEN lage2CharsEN)
        {
            // The old value is compared before it is overwritten, so the copy caption is rebuilt
            // only when the layer really changes.
            bool updateVonCB = (AktuelleLage != lage2CharsEN);
            AktuelleLage = lage2CharsEN;
            info.Text = LagenMgr.Seite_leer_RichtStr(AktuelleLage, Gl.AktuellesBauteil.Typ);
            if (updateVonCB) { cbLageKopieren.SText = LagekopierenBeschreibung(AktuelleLage); }
            // For XSI layers the picture switches to barsxsi, the outermost checkbox is disabled
            // and tagged "SKIP"; for others it is enabled only when the reinforcement source is
            // not IFC.
            bool SiteZuordnungMoeglich = !Melmeren.BamLage.IsXSI(AktuelleLage);
            pict.Image = SiteZuordnungMoeglich ? Properties.Resources.barseta : Properties.Resources.barsxsi;
            cboxGanzaussen.Enabled = (!Melmeren.Enum_.IsIFC(Gl.AktuellesBauteil.BewQuelle)) && SiteZuordnungMoeglich;
            cboxGanzaussen.Tag = SiteZuordnungMoeglich ? "" : "SKIP";
            cboxGanzaussen.SText = LagenMgr.Aller_ste_LageStr_Uebersetzt(Melmeren.BamLage.Seite(AktuelleLage));
        }

        #region Window Controls und Initialisierung

        /// <summary>Initialisiert die Steuerelemente und koppelt die Sichtbarkeit der Stoßlängenfelder an die Automatik-Checkbox.</summary>
        public GrundBewDlg() : base(){NaechsterBewehrungseingabeereignisaufrufIgnorieren = true;
            InitializeComponent();
            // In dark mode the search button of the path box gets the dark button colour; the
            // colour goes by ref because the method takes it that way.
            if (PreSettings.SetzeDunkelmodus)
            {
                Color tastenfarbe = Melmeren.BamFarben.DunkelmodusTastenhintergrund;
                tbNBBposPfad.SetzeTastenaussehen(ref tastenfarbe, FlatStyle.Flat);
            }
            autostoss.AddCheckstatus_abhaengigeSichtbarkeitselement( [labelStosslaenge, stosslaenge, labelStosslaengeUnit]);
        }

        /// <summary>
        /// True from construction until the first ReinfChanged call that gets past the IFC and
        /// diameter checks; a call that returns early on those leaves it set for the next one.
        /// </summary>
        private bool NaechsterBewehrungseingabeereignisaufrufIgnorieren;

        /// <summary>
        /// Aufrufen, wenn der Dialog instanziert wird, aber noch nicht mit Controls ausgefüllt wurde.
        /// </summary>
        public override void BeforeInitFields()
        {
            // Opens the floor plan document for the node path first, then passes the current layer
            // as text and layer 0 of Gl.Doc() on to SetzeFolgendes.
            CmdFuncsMgr.OpenDoc(Bamlayerkenner.Grundriss, default, Bauteil.KnotenDateipfadCAD(null));
            SetzeFolgendes(null, Melmeren.BamLage.ToStr(AktuelleLage), VdDocumentExts.Layer_0(Gl.Doc()));
        }
        /// <summary>
        /// The arrow buttons move the tree selection to the next or previous node, which loads that
        /// node's dialog.
        /// </summary>
        public override void nextbutt_Click(object sender, EventArgs e) { BaumansichtMgr.AufNaechstenKnoten(); }
        public override void prevbutt_Click(object sender, EventArgs e) { BaumansichtMgr.AufVorherigenKnoten(); }

        /// <summary>
        /// Aufrufen, um nach dem Ende der Übersetzung den Dialog technisch zu füllen.
        /// Setzt die Bewehrungsmenge bei der Eingabe von Stabdurchmesser und Stababstand falls die Eingabe gültig ist, Wert springt ins dazugehörige Textfeld.
        /// </summary>
        private void GrundBewDlg_Load(object sender, EventArgs e)
        {
            // Translation runs first; the captions and unit texts set later in this method keep
            // the values assigned there.
            SprachenMgr.TranslateForm(this, false);

            // A layer read from LagenMgr is adopted only if it is a concrete layer; for "none" or
            // "all" AktuelleLage keeps the value it already had.
            Melmeren.LageDE lageAus2Chars = LagenMgr.Lage((string)null);
            if (!Melmeren.BamLage.IsKeineOrAlle(lageAus2Chars))
                AktuelleLage = (Melmeren.Lage2CharsEN)lageAus2Chars;
            cbLageKopieren.SText = LagekopierenBeschreibung(AktuelleLage);
            // One delegate serves both the diameter and the spacing box, so a change to either one
            // recomputes the area.
            SuperCombo.Ereignishandler valueChanged = new(ReinfChanged);
            comboStabgroessen.SetTextChangeCallBack(valueChanged);
            tbStababstand.SetTextChangeCallBack(valueChanged);
            // The click only records that the user opened the size list; ReinfChanged uses this to
            // decide whether to show the size hint.
            comboStabgroessen.ComboBoxxClick(StabgroessencomboKlickEreignishandler, Schaltzustand.Ein);
            cbLageKopieren.CheckBoxxCheckedChange(LagekopierenCheckStateChanged, Schaltzustand.Ein);
            // Both plan number boxes share one check on leaving, which compares each with the
            // other.
            tboxPlanNr_RO.ComboBoxxFocusLeave(tboxPlanNr_FocusLeave, Schaltzustand.Ein);
            tboxPlanNr_OV.ComboBoxxFocusLeave(tboxPlanNr_FocusLeave, Schaltzustand.Ein);
            SetzeEinheitsbezogenen();
            // Imperial units apply if either the drawing or the project uses them; AsLabel shows
            // the unit text until ReinfChanged writes a number into it.
            void SetzeEinheitsbezogenen()
            {
                if (VdDocumentExts.IsInImperialUnits(Gl.Doc()) || Gl.AktuellesProjekt.UsingImperialSystem())
                {
                    AsLabel.Text = labelAsUnit.Text = "in²/ft";
                    labelAbstandUnit.Text = labelStosslaengeUnit.Text = Einheiten.Bezeichnung(LaengeneinheitStufe.Zoll);
                }
                else
                {
                    AsLabel.Text = labelAsUnit.Text = "mm²/m";
                    labelAbstandUnit.Text = labelStosslaengeUnit.Text = Einheiten.Bezeichnung(LaengeneinheitStufe.mm);
                }
            }
        }

        #endregion Window Controls und Initialisierung

        #region Ereignishandler

        /// <summary>
        /// Berechnet die Bewehrungsmenge bei Änderung der Stabgröße bzw des Stababstandes aufzurufen. Schreibt den Wert ins Literal und schreibt auch die jeweiligen Einheiten in die Container-GUI.
        /// Aufzurufen, wenn die Stabdurchmesser- bzw Stababstandsauswahl geändert wird.
        /// </summary>
        public void ReinfChanged(object sender, EventArgs e)
        {
            // With IFC as source the values come from IFC data, so nothing is recomputed and the
            // node title is left as it is.
            if (Melmeren.Enum_.IsIFC(Gl.AktuellesBauteil.BewQuelle)) return;

            float stabdmsr = LeseStabdmsr(sender, out bool senderIsStabgroessenCombo, out Melmeren.Rundstahlmasz rebar);
            if (Melmeren.IStabdurchmesser.IsUngueltigOrNaN(stabdmsr)) return;

            // The spacing is read as a number; the given value is what GetDBL returns when the box
            // does not parse.
            double stababstand = tbStababstand.GetDBL(-32400d);
            bool bewehrungsmengeKannBerechnetWerden = false;
            // PruefeStabdmsr can swap the diameter in imperial projects; the bar object is rebuilt
            // then, so the hint names the swapped bar.
            float gepruefterDmsr = PruefeStabdmsr(stabdmsr, stababstand, out bewehrungsmengeKannBerechnetWerden);
            if (stabdmsr != gepruefterDmsr)
            {
                stabdmsr = gepruefterDmsr;
                rebar = new Melmeren.Rundstahlmasz(stabdmsr);
            }
            // The first call after the dialog is made (while its fields are filled) is checked only;
            // the area label and the node title stay untouched.
            if (NaechsterBewehrungseingabeereignisaufrufIgnorieren) { NaechsterBewehrungseingabeereignisaufrufIgnorieren = false; return; }
            SetzeBewehrungsmengesatz(stabdmsr, stababstand, bewehrungsmengeKannBerechnetWerden);
            // The hint appears only if the change came from the size list, a click on it was
            // recorded, and this diameter has a critical height offset at the lap.
            if (senderIsStabgroessenCombo && StabgroessencomboClicked.Wert() && Melmeren.StabdmsrStandardEquivPaar.HoehenversatzBeimBandImStossIsKritisch(stabdmsr))
            {
                Melmeren.MsgBox.Inform(Melmeren.BamSprache.Uebersetzung(1880), $"{Melmeren.BamSprache.Uebersetzung(1782, "Betonstab")} {rebar}"); //Änderungshinweis Stabgröße
            }
            var ausgewählterKnoten = BaumansichtMgr.SelectedNode();
            // Only base reinforcement nodes carry a title built from these values; for any other
            // node nothing more is done.
            if (!BaumansichtMgr.IsGrundbewNode(ausgewählterKnoten))
            {
                return;
            }
            // Von der Oberfläche zur Bewehrungswert:
            Melmeren.BamLageGrundbewParams grundbewDatensatz_temp = new(
                Melmeren.Rundstahlmasz.Runden(stabdmsr)
            , AktuelleLage
            , stababstand
            , default(Melmeren.Bool3states)
            , default((bool, int))
            , double.NaN
            );
            if (grundbewDatensatz_temp.IsUngueltig()) return;
            Bauteil.GrundbewehrungsknotentitelUpdaten(ausgewählterKnoten, grundbewDatensatz_temp, Gl.AktuellesBauteil.Typ);

            // Writes two decimals for "in²/ft" and none for "mm²/m"; the first two characters of
            // the unit, "in" or "mm", become the length unit of the other labels. When the area
            // cannot be computed only "---" is shown and the unit labels stay as they were.
            void SetzeBewehrungsmengesatz(float dmsr, double abstand, bool berechenbar)
            {
                if (berechenbar)
                {
                    AsLabel.Text = Melmeren.Flaechenbew.Bewehrungsmenge(dmsr, abstand, out var einheit).ToStringEN(einheit == "in²/ft" ? (byte)2 : (byte)0);
                    labelAsUnit.Text = einheit;
                    var subeinheit = einheit[..2];
                    labelDsUnit.Text = labelAbstandUnit.Text = labelStosslaengeUnit.Text = subeinheit;
                }
                else AsLabel.Text = "---";
            }
        }

        private void StabgroessencomboKlickEreignishandler(object sender, EventArgs e)
        {
            // Every click stores a fresh holder set to true, which ReinfChanged later reads
            // through Wert().
            StabgroessencomboClicked = new Melmeren.EinmaligerGetter_zuruecksetzer<bool>(true);
        }

        private void LagekopierenCheckStateChanged(object sender, EventArgs e)
        {
            bool kopierenAngehakt = cbLageKopieren.CheckBoxxChecked();
            // Checking is refused while the twin layer is already marked for copying: a stop
            // message is shown, the box is unchecked and nothing else changes.
            if (kopierenAngehakt && Gl.AktuellesBauteil.LageKopieren[(int)Melmeren.BamLage.RichtungZwilling(AktuelleLage).Identity(out var lageZwilling)])
            {
                Melmeren.MsgBox.Stop(
                    Melmeren.BamSprache.Uebersetzung(1873, LagenMgr.Seite_leer_RichtStr(lageZwilling, Gl.AktuellesBauteil.Typ).ToZeichenfolge())
                    , Melmeren.BamSprache.Uebersetzung(615, "Bewehrungslage kopieren"));
                cbLageKopieren.SetCheckState(false);
                return;
            }
            var aktuelleLage2Chars = (int)AktuelleLage;
            // While copying, the lap group is disabled, the outermost checkbox stays enabled only
            // for ETA layers, the flag is stored at the index of this layer, and the base group
            // and the parent's button follow SteuerelementenInteraktionsbereitschaft.
            gbStoss.Enabled = !kopierenAngehakt;
            cboxGanzaussen.Enabled = Melmeren.BamLage.IsETA(aktuelleLage2Chars) && !kopierenAngehakt;
            Gl.AktuellesBauteil.LageKopieren[aktuelleLage2Chars] = kopierenAngehakt;
            SetzeSteuerelementenInteraktionsbereitschaft(Gl.AktuellesBauteil.BewQuelle, kopierenAngehakt);
        }

        /// <summary>
        /// Caption of the copy checkbox, naming the twin layer first and then the current one: "(*
        /// twin → current)".
        /// </summary>
        private static string LagekopierenBeschreibung(Melmeren.Lage2CharsEN ziel) =>
            SprachenMgr.BewehrungslageKopieren + $" (* {LagenMgr.Seite_leer_RichtStr(Melmeren.BamLage.RichtungZwilling(ziel), Gl.AktuellesBauteil.Typ)} → {LagenMgr.Seite_leer_RichtStr(ziel, Gl.AktuellesBauteil.Typ)})";

        internal void EnableControlsForIFC(bool ifcAktiv)
        {
            tbStababstand.Enabled = comboStabgroessen.Enabled = !ifcAktiv;
        }

        /// <summary>
        /// Ein only when copying is unchecked and the source lacks the IFC flag; unchecked with
        /// IFC, or checked with any source, gives Aus.
        /// </summary>
        internal static Schaltzustand SteuerelementenInteraktionsbereitschaft(Melmeren.Bewehrungsquellen bewquelle, bool lagekopierenAngehakt)
            => ((!lagekopierenAngehakt) && !bewquelle.HasFlag_(Melmeren.Bewehrungsquellen.IFC)) ? Schaltzustand.Ein : Schaltzustand.Aus;
        /// <summary>
        /// One result switches both the base reinforcement group and the conversion button of the
        /// parent window.
        /// </summary>
        internal void SetzeSteuerelementenInteraktionsbereitschaft(Melmeren.Bewehrungsquellen bewquelle, bool lagekopierenAngehakt)
            => Gl.MdiParent.bewFUmrErstellen.Enabled = gbGrundbew.Enabled = SteuerelementenInteraktionsbereitschaft(bewquelle, lagekopierenAngehakt).ToBool();

        /// <summary>
        /// Legt im Bauteilordner eine CSV-Vorlage zur Stabpositionsvergabe mit Beispielinhalt an, öffnet sie im Editor und übernimmt auf Nachfrage ihren Pfad.
        /// </summary>
        private void btnCSVtemplate_Click(object sender, EventArgs e)
        {
            try
            {
                // File name: component folder, fixed prefix, full component name with invalid
                // characters replaced by '-', layer notation, extension ".chsv".
                string pfad = System.IO.Path.Combine(
                          Gl.AktuellesBauteil.Ordnerpfad()
                        , "Bar Marks_1Character-SV_"
                        + Melmeren.SystempfadMgr.UngueltigeZeichen.ImOrtsnameErsetzen(Gl.AktuellesBauteil.Vollname, '-')
                        + "_" + Gl.AktuellesBauteil.EinbaulageNotation(LagenMgr.Lage((string)null), true) + ".chsv");
                // The path is passed by reference, so whatever path the call leaves is the one
                // written, opened and offered.
                Melmeren.SystempfadMgr.DateinameAnpassenWennVorhanden(ref pfad);

                // Writes the header line and two sample rows of three '|'-separated fields.
                System.IO.File.AppendAllText(pfad, $"{Melmeren.Stabposition.CSVDateiKopfzeileMuster}{Environment.NewLine}101|10|1200{Environment.NewLine}102|12|1450");
                Melmeren.SystempfadMgr.DateiOeffnenMit(new Melmeren.Zeichenfolge("notepad.exe"), pfad);

                // The path box is filled only on Yes; any exception while building, writing or
                // opening the file ends as an error message and the dialog stays unchanged.
                if (Melmeren.MsgBox.Ask(Melmeren.BamSprache.Uebersetzung(1669, "Dateipfad auswählen.", true, Melmeren.Zeichenfolge.Empty), Melmeren.BamSprache.Uebersetzung(13, "Datenpfad"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                    tbNBBposPfad.SText = pfad;
            }
            catch (Exception ex) { Melmeren.MsgBox.InformError(ex.Message, Melmeren.BamSprache.Uebersetzung(1839, "Dateipfad von Stabpositionsvergabe")); }
        }

        /// <summary>
        /// Written by StabgroessencomboKlickEreignishandler, read in ReinfChanged.
        /// </summary>
        Melmeren.EinmaligerGetter_zuruecksetzer<bool> StabgroessencomboClicked;

        internal bool PlanstatusNeuzugewiesen(Melmeren.Lagen<Melmeren.Beschreibungssatz<string>> bisherigen,
                                              out Melmeren.Beschreibungssatz<string> probe)
        {
            // A plan state counts as new when its identifier is valid and it differs from the
            // stored set for the current layer; probe is returned to the caller in both cases.
            bool PlanstatusNeuzugewiesen(Melmeren.Beschreibungssatz<string> b, Melmeren.Beschreibungssatz<string> referenz) => !b.KennerUngueltig() && b != referenz;
            probe = new(tboxPlanIndex.StringBzwComboboxText(), tboxPlannote.StringBzwComboboxText());
            return PlanstatusNeuzugewiesen(probe, bisherigen[(int)AktuelleLage]);
        }

        private void tboxPlanNr_FocusLeave(object sender, EventArgs e)
        {
            // Leaves a box that already has an input error alone. If both boxes are non-empty and
            // equal, for example "A-12" in both, it reports the error, keeps it marked and takes
            // focus back; if either is empty no comparison is made and the error is cleared.
            void PlannummerngleichheitMelden(object g)
            {
                if (SuperCombo.EreignisaufruferAlsSuperCombo(g) is not SuperCombo c) return;
                c.AufAktuellemFehlerauftretenBestehen = false;
                if (c.EingabeIsFehlerhaft()) { return; }
                if (c.ComboboxText().Identity(out var x).Length > 0 && (c == tboxPlanNr_OV ? tboxPlanNr_RO : tboxPlanNr_OV).ComboboxText().Identity(out var y).Length > 0 && x == y)
                {
                    Melmeren.MsgBox.InformError($"{Melmeren.BamSprache.Uebersetzung(470, "Rolloutplan-Nr.")} = {Melmeren.BamSprache.Uebersetzung(471, "Übersichtsplan-Nr.")}!", Melmeren.BamSprache.Uebersetzung(1210, "Plannummer"));
                    c.FehlerAufgetreten = true; c.AufAktuellemFehlerauftretenBestehen = true; c.Focus();
                    return;
                }
                c.VergesseEingabefehler();
            }
            PlannummerngleichheitMelden(sender);
        }

        #endregion Ereignishandler

        #region Hilfsmethoden

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private Melmeren.Rundstahlmasz ErmittleBetonstab(System.Xml.XmlDocument doc, vdPrimary ent)
        {
            // The stored bar is read from the entity's layer-specific "Rf.diam" property, and from
            // the XML "Rf"/layer/"diam" when there is no entity or it does not parse.
            if (ent == null || !Melmeren.Rundstahlmasz.TryParse(SharedVDraw.XProperties.GetXPropStr(ent,
                    Gl.Layer0XPropKey("Rf.diam", Melmeren.BamLage.ToStr(AktuelleLage).AsSpan(), '.'), "")
              , out var rebar))
            {
                Melmeren.Rundstahlmasz.TryParse(XmlMgr.ReadStr(doc, "Rf", AktuelleLage, "diam"), out rebar);
            }
            // A parseable, nonzero choice in the size list wins; otherwise the stored bar is used
            // if its diameter is above zero, else the project's default bar.
            if (!Melmeren.Rundstahlmasz.TryParse(comboStabgroessen.StringBzwComboboxText(), out var ausgewählterWert)
                || ausgewählterWert.Dmsr == 0)
            {
                ausgewählterWert = rebar.Dmsr > 0
                         ? rebar
                         : Gl.AktuellesProjekt.DefaultBetonstab();
            }
            return ausgewählterWert;
        }

        /// <param name="iLage">Index der aktuellen Bewehrungslage.</param>
        /// <param name="ifc">Bei eingeschaltetem Zustand werden die Eingabesteuerelemente deaktiviert und mit den IFC-Werten belegt.</param>
        private void SetzeIfcZustand(int iLage, Schaltzustand ifc)
        {
            // skip is true when IFC is off, which enables the inputs; with IFC on they are
            // disabled and then filled from IFC data.
            bool skip = ifc == Schaltzustand.Aus;
            comboStabgroessen.Enabled = tbStababstand.Enabled = AsLabel.Enabled = // dient nur als Bestätigung für den Benutzer, nicht mehr änderbar
                skip;
            cboxGanzaussen.Enabled = Melmeren.BamLage.IsETA(iLage) && skip;
            if (ifc == Schaltzustand.Aus) return;

            AsLabel.Text = "*IFC"; // Erst mal als andeutung für den Benutzer, das es nicht mehr änderbar ist und nur Bestätigung gewünscht ist.

            // Controls auf Ifcwerte setzen:
            if (Melmeren.Zahlen_.IsZwischenT(iLage, 1, 4)
                && Gl.IfcDaten is not null
                && !Gl.IfcDaten.Bewehrungen.IsNullOrEmpty()
                )
            {
                Melmeren.BamLageGrundbewParams wert = Gl.IfcDaten.Bewehrungen[iLage].Grundbew;
                cboxGanzaussen.SetCheckState(wert.Ganzaussen);
                if (!wert.IsUngueltig())
                {
                    comboStabgroessen.SText = wert.Dmsr.ToStringEN(3);
                    tbStababstand.SText = wert.Stababstand.ToStringEN();
                }
            }
        }

        /// <summary>
        /// Setzt bei leerer Eingabe von Stababstand bzw. Stoßlänge den jeweiligen Vorgabewert.
        /// </summary>
        private void SetzeLeereLaengenvorgaben()
        {
            var isImperial = VdDocumentExts.IsInImperialUnits(Gl.Doc()) || Gl.AktuellesProjekt.UsingImperialSystem();

            // Only empty boxes get the default; typed text is kept, and NaN is passed as the value
            // argument.
            if (tbStababstand.StringBzwComboboxText() == string.Empty)
                SuperCombo.SetNumericComboDefault(tbStababstand, isImperial, double.NaN);

            if (stosslaenge.StringBzwComboboxText() == string.Empty)
                SuperCombo.SetNumericComboDefault(stosslaenge, isImperial, double.NaN);
        }

        /// <summary>
        /// Setzt die Einheitenbeschriftungen je nach metrischem oder imperialem Maßsystem.
        /// </summary>
        private void SetzeEinheiten()
        {
            if (VdDocumentExts.IsInImperialUnits(Gl.Doc()) || Gl.AktuellesProjekt.UsingImperialSystem())
            {
                AsLabel.Text = labelAsUnit.Text = "in²/ft";
                labelAbstandUnit.Text = labelStosslaengeUnit.Text = Einheiten.Bezeichnung(LaengeneinheitStufe.Zoll);
            }
            else
            {
                AsLabel.Text = labelAsUnit.Text = "mm²/m";
                labelAbstandUnit.Text = labelStosslaengeUnit.Text = Einheiten.Bezeichnung(LaengeneinheitStufe.mm);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private float LeseStabdmsr(object sender, out bool senderIsStabgroessenCombo, out Melmeren.Rundstahlmasz rebar)
        {
            // A size list (not Simple style) with a parseable selected item gives that bar. The
            // spacing box is Simple style, so a spacing change always falls through to reading the
            // size list's text as a number.
            if (sender is ComboBox cb && cb.DropDownStyle != ComboBoxStyle.Simple
                && Melmeren.Rundstahlmasz.TryParse(cb.SelectedItem?.ToString(), out rebar))

            { senderIsStabgroessenCombo = true; return rebar.Dmsr; }
            senderIsStabgroessenCombo = false;
            var betonstab = comboStabgroessen.GetFLT();

            rebar = new Melmeren.Rundstahlmasz(betonstab);
            return betonstab;
        }

        /// <summary>
        /// Prüft, ob mit Stabdurchmesser und Stababstand die Bewehrungsmenge berechnet werden kann. Im imperialen System wird ein zu großer Durchmesser durch den zugeordneten Standardstab ersetzt.
        /// </summary>
        /// <param name="bewehrungsmengeBerechnen">True, wenn der Stababstand die Mindestgrenze erreicht und die Bewehrungsmenge berechnet werden kann.</param>
        internal static float PruefeStabdmsr(float stabdmsr, double stababstand, out bool bewehrungsmengeBerechnen)
        {
            bewehrungsmengeBerechnen = false;
            // The lower spacing limit is 50 mm, expressed in inches for imperial projects; below
            // it the area is not computed and the diameter comes back unchanged.
            if (Gl.AktuellesProjekt.UsingImperialSystem()
                && stababstand >= 50d / Einheiten.FactorInToMm
            )
            {
                // An oversized imperial diameter is cast to a byte bar number and looked up in the
                // standard mapping; its ASTM inch diameter replaces the input.
                if (Melmeren.Rundstahlmasz.ExceedsImperialBarDiameter(stabdmsr))
                    stabdmsr = Melmeren.Rundstahlmasz.Standardzuordnungen.AsSpan().FirstBy(Melmeren.RebarMapAstmToISO.BarNrSelektor, (byte)stabdmsr, default).Dmsr.AstmZoll;
                bewehrungsmengeBerechnen = true;
            }
            else if (stababstand >= 50d) bewehrungsmengeBerechnen = true;
            return stabdmsr; // es kann natürlich eben an der Stelle auch zu nichtstandardisierten, beliebigen Eingabestäben kommen...
        }

        /// <summary>
        /// Berechnet der Bewehrungsmenge der Flächenabbildung.
        /// </summary>
        private void SetzeBewehrungsmenge(float stabdmsr, double stababstand, bool bewehrungsmengeKannBerechnetWerden)
        {
            // Same steps as the local function in ReinfChanged: the area is written with decimals
            // chosen by unit, or "---" when it cannot be computed.
            if (bewehrungsmengeKannBerechnetWerden)
            {
                AsLabel.Text = Melmeren.Flaechenbew.Bewehrungsmenge(stabdmsr, stababstand, out var einheit).ToStringEN(einheit == "in²/ft" ? (byte)2 : (byte)0);
                labelAsUnit.Text = einheit;
                var subeinheit = einheit[..2];
                labelDsUnit.Text = labelAbstandUnit.Text = labelStosslaengeUnit.Text = subeinheit;
            }
            else AsLabel.Text = "---";
        }
        #endregion Hilfsmethoden
    }
}
