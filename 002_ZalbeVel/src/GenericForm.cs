/*
 * Base Windows Forms dialog that moves input values between its SuperCombo controls and either an
 * XML file or a drawing figure. SetzeAktiv makes one form the shared active dialog, hides the
 * other global dialogs, and fills the fields: SupercombosFuellen loads the XML and calls
 * SupercomboFuellen for each combo, recording the texts it reads in Args. Datenspeichern runs the
 * other way, validating the combos and then writing each one through SupercombodatenSpeichern
 * before saving the file or starting a CAD save. HasDlgChanged compares the current combo texts
 * with Args, so a fill must happen before change detection is meaningful. Setting Entity through
 * SetzeFolgendes switches both reading and writing from XML to the figure.
 */
using System;
using System.IO;
using System.Collections.Generic;
using MiviTro.Professional.vdObjects;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;
using SuperControls;
using Melmeren; using XmlExts = Melmeren.XmlExts; using String_ = Melmeren.String_;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace ZalbeVel
{
    /// <summary>
    /// Derived dialogs override the hooks (BeforeInitFields, AfterInitFields, AfterSave) to add
    /// their own steps around the shared fill and save logic.
    /// </summary>
    public class GenericForm : Form
    {
        /// <summary>
        /// Texts read from the XML during the last fill, in the order they were added;
        /// HasDlgChanged compares them with the combos by position.
        /// </summary>
        public List<string> Args;
        /// <summary>
        /// Shared by all instances: the form most recently passed through SetzeAktiv.
        /// </summary>
        public static GenericForm Aktiv;
        /// <summary>
        /// When non-null, fields are filled from and saved to this figure instead of the XML
        /// document.
        /// </summary>
        public vdPrimary Entity;
        /// <summary>
        /// When non-null, every saved value is also copied to this figure, in addition to the
        /// normal target.
        /// </summary>
        public vdPrimary Layer0;
        /// <summary>
        /// Directory passed along to the figure transfer methods; set only through SetzeFolgendes.
        /// </summary>
        private string m_dir;
        public string DateipfadXML { get; private set; }    // Die Eingabedaten werden in dieser Datei zwischengespeichert
        public List<SuperCombo> SuperCombos { get; private set; }
        /// <summary>
        /// Passed to Control_.GetAllSuperCombos when the combo list is collected; derived forms can
        /// override it to change which combos are included.
        /// </summary>
        protected internal virtual bool SKIPInSupercombolisteNichthinzufuegen { get { return true; } }
        /// <summary>
        /// Monitoring eventueller Änderungen für schnelleres Formelvorlegen (vermeidung von zusätzlichen ScaleView)
        /// </summary>
        internal bool DlgChanged { get; set; }
        /// <summary>
        /// Die SuperCombos werden gerade aus der XML gefüllt.
        /// </summary>
        public static bool AusfuellenVonSuperCombosImVorgang;
        /// <summary>
        ///  For CheckBox and Radiogroup State Changes
        /// </summary>
        internal bool ControlStateChanged;

        /// <summary>
        /// The constructor leaves Entity, Layer0 and the directory null, so a new form starts in
        /// XML mode.
        /// </summary>
        public GenericForm()
            {

           
            Entity = null;
            m_dir = null;
            Layer0 = null;

            DoubleBuffered = true;
        }

        /// <summary>
        /// ResumeLayout(false) applies the size and name without forcing an immediate layout pass.
        /// </summary>
        internal void InitializeComponent()
        {
            SuspendLayout();
            ClientSize = new Size(335, 262);
            Name = "GenericForm";
            ResumeLayout(false);
        }

        /// <summary>
        /// Wird nach dem Füllen der Eingabefelder aufgerufen.
        /// doc ist die Quelle der Daten, falls eine xml übergeben wurde, ansonsten Nothing.
        /// </summary>
        public virtual void AfterInitFields(XmlDocument doc, vdPrimary ent) { }
        /// <summary>
        /// Called by SetzeAktiv after the form is shown and before any XML is read.
        /// </summary>
        public virtual void BeforeInitFields() { }
        /// <summary>
        /// Nach dem Speichern der Daten kann hier eine Ergänzeung der xml stattfinden
        /// </summary>
        public virtual void AfterSave(XmlDocument doc, vdPrimary ent) { }
        /// <summary>
        /// The previous and next buttons only move the tree view selection; derived forms can
        /// override them.
        /// </summary>
        public virtual void nextbutt_Click(object sender, EventArgs e) => BaumansichtMgr.AufNaechstenKnoten();
        public virtual void prevbutt_Click(object sender, EventArgs e) => BaumansichtMgr.AufVorherigenKnoten();

        public virtual void NavigationstastenberuehrbarkeitUmschalten(Melmeren.Schaltzustand enable)
        {
        }
        /// <summary>
        /// Requires that SetzeAktiv has run at least once, because Aktiv is read without a null
        /// check.
        /// </summary>
        public static void HideActive()
        {
            Aktiv.Visible = false;
        }
        /// <summary>
        /// Order matters here: window updates are locked, the form is shown and the layout is
        /// resumed before the fields are filled, so the fill happens on a visible form.
        /// </summary>
        public void SetzeAktiv(string xmlfile, Lage2CharsEN fixedID = 0)
        {
            Aktiv = this;
            // Freezes redrawing of the MDI parent while dialogs are swapped; the lock is released
            // further down with IntPtr.Zero.
            NativeMethods.LockWindowUpdate(Gl.MdiParent.Handle);

            // Each of the four global dialogs other than this one is hidden, so only the active
            // dialog stays visible.
            if (this != Gl.ProjectDlg)
                Gl.ProjectDlg.Visible = false;
            if (this != Gl.BauteilDlg)
                Gl.BauteilDlg.Visible = false;
            if (this != Gl.GrundbewDlg)
                Gl.GrundbewDlg.Visible = false;
            if (this != Gl.VD)
                Gl.VD.Visible = false;
            Gl.MdiParent.SuspendLayout();
            Show();

            // Resets the change flag so that change detection starts fresh for this activation.
            DlgChanged = false;

            if (WindowState != FormWindowState.Normal)
                WindowState = FormWindowState.Normal;

            
            Gl.MdiParent.ResumeLayout();

            NativeMethods.LockWindowUpdate(IntPtr.Zero);
            // mit Doc und Ent füllen:
            BeforeInitFields();
            // Without an XML path, doc stays null and AfterInitFields receives null, as its
            // summary describes.
            XmlDocument doc = null;
            if (xmlfile != null)
            {
                // DateipfadXML is set even when the fill returns null because the file or Tag is
                // missing.
                doc = SupercombosFuellen(xmlfile, fixedID, this);
                DateipfadXML = xmlfile;
            }
            AfterInitFields(doc, Entity);
        }

        /// <summary>
        /// Sets one combo from the XML when Entity is null, otherwise from the figure; only the XML
        /// branch appends to Args, and only when addarg is true.
        /// </summary>
        public void SupercomboFuellen(SuperCombo sc, XmlDocument doc, Lage2CharsEN constantAttributeVal, bool addarg, bool imperial)
        {
            string _;
            // Skip also returns through _ a text that XmlWertLesen uses as the fallback value when the XML
            // has none.
            if (sc.Skip(out _))
                return;

            // Combobox aus XML Datei listen
            if (Entity == null)
            {
                // das Füllen des Feldes erfolgt aus der xml
                string t = XmlWertLesen(sc, doc, _, BamLage.ToStr(constantAttributeVal), out bool isDefaultVal);
                // Null means the combo has no XML address, so the combo is left unchanged and
                // nothing is added to Args.
                if (t == null)
                    return;
                switch (sc.Input)
                {
                    case InputTyp.Zahl: case InputTyp.ZahlSI:
                        // In imperial mode, the FactorImperialToSI string selects the display
                        // format; stored defaults go through SetNumericComboDefault instead of the
                        // XML text.
                        if (imperial)
                        {
                            if (isDefaultVal)
                                SuperCombo.SetNumericComboDefault(sc, imperial, double.NaN);
                            else if (sc.FactorImperialToSI == "25.4") sc.ComboBoxErneutSetzen(new GemischteZahl(t.Parse<double>(0d), 3).ToString());
                            else if (sc.FactorImperialToSI == "0.3048") sc.ComboBoxErneutSetzen(LaengeIn2Einheiten.ImperialLaengenwert((t.Parse<double>(0d), true), 3).ToImperialLaengenFormat());
                            else sc.ComboBoxErneutSetzen(t);
                        }
                        else
                        {
                            sc.ComboBoxErneutSetzen(t);
                        }

                        break;

                    case InputTyp.Bool:
                        // Only the text "1" checks the box; any other text, including an empty
                        // one, clears it.
                        sc.SetCheckState(t == "1");
                        break;

                    case InputTyp.EditcomboStringlist:
                        // Text that is not an integer selects index -1.
                        sc.SetzeComboboxIndex(int.TryParse(t, out int index) ? index : -1);
                        break;

                    case InputTyp.Concretelist:
                        // For imperial defaults, the project's default bar replaces the text; the
                        // item list is rebuilt from the project before the text is set, so the
                        // text can match an item.
                        if (imperial && isDefaultVal)
                            t = Gl.AktuellesProjekt.DefaultBetonstab().ToString();

                        sc.ComboBoxElementenErneutSetzen(Gl.AktuellesProjekt.Stabdmsrn.Select(d => new Rundstahlmasz(d)).ToArray());
                        sc.ComboBoxErneutSetzen(t);
                        break;

                    case InputTyp.EditcomboRootFilepath:
                        sc.SetFilePath(t);
                        break;

                    case InputTyp.EditcomboRootFolderpath:
                        sc.SetFolder(t);
                        break;

                    case InputTyp.Farbe:
                        // Expects an HTML-style color string; a missing node yields the string for
                        // white from XmlWertLesen.
                        Color farbe = ColorTranslator.FromHtml(t);
                        sc.SetzeTastenaussehen(ref farbe);
                        break;

                    case InputTyp.AnyPureText:
                    case InputTyp.EditcomboString:
                    default:
                        // case else ist dafür da auf die neuen Editcomboeingaben zu reagieren
                        sc.ComboBoxErneutSetzen(t);
                        break;
                }

                // Args grows only for combos that reached this point, which keeps it in step with
                // the order of SuperCombos only when no combo returns early.
                if (addarg)
                    Args.Add(t);
            }
            // Combobox aus Figur listen
            else
            {
                // In figure mode, the combo is filled from the entity and Args is not touched.
                vdFigDatenDlg.SupercomboAusFigureFuellen(sc, Entity, m_dir);
            }
        }

        /// <summary>
        /// Die SuperCombos des Dialogs werden aus der xml Datei gefüllt.
        /// </summary>
        public XmlDocument SupercombosFuellen(string xmlfilepath, Lage2CharsEN lage = 0, Form dialog = null)
        {
            // A missing file or a null Tag shows a message and returns null without filling
            // anything.
            if (!File.Exists(xmlfilepath))
            {
                MessageBox.Show($"{nameof(SupercombosFuellen)} error: {xmlfilepath:S} file does not exist!");
                return null;
            }

            if (Tag == null)
            {
                MessageBox.Show($"{nameof(SupercombosFuellen)} error: {Text:S} tag does not exist!");
                return null;
            }

            // The combo list is collected once and reused by later fills and saves.
            if (SuperCombos == null)
                SuperCombos = Control_.GetAllSuperCombos(this, out _, true, SKIPInSupercombolisteNichthinzufuegen);

            // Args is emptied on every fill, so it reflects only the latest read.
            if (Args == null)
                Args = new List<string>();
            else
                Args.Clear();

            var doc = new XmlDocument();
            doc.Load(xmlfilepath);

            // Static flag that stays true for the duration of the loop, so other code can tell
            // that values are being set from XML and not typed.
            AusfuellenVonSuperCombosImVorgang = true;

            // For the GrundbewDlg, when LageKopieren is false for the given lage (used as an
            // index), its interaction state is set from the component's BewQuelle before filling.
            if (dialog != null && dialog.Name == Gl.GrundbewDlg.Name && !Gl.AktuellesBauteil.LageKopieren[(int)lage])
                Gl.GrundbewDlg.SetzeSteuerelementenInteraktionsbereitschaft(Gl.AktuellesBauteil.BewQuelle, Gl.AktuellesBauteil.LageKopieren[(int)lage]);

            SuspendLayout();
            // The unit system is queried once and passed to every combo.
            bool imperial = Gl.AktuellesProjekt.UsingImperialSystem();
            foreach (var sc in SuperCombos.AsSpan())
                SupercomboFuellen(sc, doc, lage, true, imperial);
            ResumeLayout();

            AusfuellenVonSuperCombosImVorgang = false;
            return doc;
        }

        /// <summary>
        /// Passing a null entity returns the form to XML mode for the next fill and save.
        /// </summary>
        public void SetzeFolgendes(vdPrimary ent, string dir, vdPrimary layr0)
        {
            Entity = ent;
            m_dir = dir;
            Layer0 = layr0;
        }

        /// <summary>
        /// Returns null only when the combo has no address. If the node is missing, it uses tagStr,
        /// then white for colors, then "0" for string lists (all marked as defaults), else an empty
        /// string that is not a default. Example: a string-list combo with no node and an empty
        /// tagStr gets "0" with isDefaultVal true, which selects index 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static string XmlWertLesen(SuperCombo sc, XmlDocument doc, string tagStr, string constantAttributeVal, out bool isDefaultVal)
        {
            isDefaultVal = false;
            // Builds the node path that carries the ("id", value) pair and returns the attribute
            // name that holds the value.
            var np = sc.XmlAdressenkomponenten(("id", constantAttributeVal), out var attributnamen);
            if (np.Name.IsEmpty)
                return null;

            XmlNode knoten = Melmeren.XmlExts.Nachkommensuche(Melmeren.XmlExts.Root(doc), np);
            string xmlWert = string.Empty;
            if (knoten == null)
            {
                isDefaultVal = true;
                if (tagStr != string.Empty)
                    xmlWert = tagStr;
                else if (sc.Input == InputTyp.Farbe)
                    xmlWert = BamFarben.BamStringFormat(Color.White);
                else if (sc.Input == InputTyp.EditcomboStringlist)
                    xmlWert = "0";
                else
                    isDefaultVal = false;
            }
            else
            {
                // If the node exists but the attribute does not, only a non-empty tagStr gives a
                // default; otherwise an empty string comes back.
                XmlAttribute att = knoten.Attributes[attributnamen.ToString()];
                if (att is not null) xmlWert = att.Value;
                else if (tagStr != string.Empty) { xmlWert = tagStr; isDefaultVal = true; }
            }

            return xmlWert;
        }

        /// <summary>
        /// Contact attributes are written only when the control tag equals Program_defaults or the
        /// project dialog's tag and neither contact field is null; the root path chosen depends on
        /// which of the two matched.
        /// </summary>
        internal static void KontaktdatenUndVersionSchreiben((XmlDocument doc, string path) xml, (string fieldName, Kontaktdaten kontakt) kontakt, object _controlTag)
        {
            string start = _controlTag.ToString();
            // Null when there is no project dialog, in which case only Program_defaults can match.
            string prId = Gl.ProjectDlg?.Tag.ToString();
            var doc = xml.doc;
            if (start.EqualsAny(RegKeys.Program_defaults, prId) && !(kontakt.fieldName, kontakt.kontakt).HasNull())
            {
                string str = start == RegKeys.Program_defaults ? "/Program_defaults/" : "/XML/";
                var kompo = doc.SelectSingleNode(str + kontakt.fieldName);
                if (kompo != null)
                    {
                    var r = KontaktdatenXmlAttributnamen.Reihenfolge;
                    kontakt.kontakt.NeueAttributeAnhaengen(kompo, (r.Name1, r.Name2, r.Strasse, r.Plz, r.Ort, r.Land, r.Telefon, r.FaxEmail.Item1, r.FaxEmail.Item2));
                }
            }

            // Project and Component xml Head
            var head = XmlExts.Unterknotensuche(XmlExts.Root(doc), "globs", true);
            // Without a globs node, the build version is not written and the project is not
            // reread.
            if (head == null)
            {
                Debug.Assert(head != null, $"head not found in {xml.path}");
                return;
            }

            // Records the program's build number on the globs node, creating the attribute if it
            // is absent.
            XmlExts.SetOrCreateAppendAttribute(head, "cadvers", Build.Info.NummerStr);

            // When saving the project dialog itself, the current project is reread and synced so
            // project info stays current.
            if (start == prId)
            {
                // ProjektInfo aktuell halten
                Gl.AktuellesProjekt.ReadFile();
                ObnoRio_.SyncData(BamGlo.Projekt, Gl.AktuellesProjekt);
            }
        }
        /// <summary>
        /// Daten aus den Comboboxen werden in XML geschrieben.
        /// </summary>
        internal FileMgmtErrorCode Datenspeichern((string nameXml, string pfadXml) zielXml, string zielXmlKnotennamesvetterAttributwert = null, (string fieldName, Kontaktdaten kontakt) kontakt = default) => 
            Datenspeichern(zielXml, out _, zielXmlKnotennamesvetterAttributwert, kontakt);

        /// <summary>
        /// doc is output, hence, "out"
        /// </summary>
        public FileMgmtErrorCode Datenspeichern((string nameXml, string pfadXml) zielXml, out XmlDocument doc, string zielXmlKnotennamesvetterAttributwert = null, (string fieldName, Kontaktdaten kontakt) kontakt = default)
        {
            // doc stays null in figure mode; the per-combo writer returns before using it because
            // Entity is set.
            doc = null;
            // Red-marked or faulty combos stop the save with InvalidInput before anything is
            // written.
            if (HasWrongInput())
                return FileMgmtErrorCode.InvalidInput;

            if (AnyErrorCombo() != null)
                return FileMgmtErrorCode.InvalidInput;

            bool inXml = Entity == null;

            if (inXml)
            {
                // Das Speichern der Daten erfolgt in eine (neue) XML Datei.
                // Dazu wird erst ein Knoten aufgebaut, dessen Unterknoten
                // mit den Datenzeilenweisen Attribut-Werten aus den Comboboxen
                // aufgebaut wird.
                XmlFormGeneric.Stammelement(ref doc, zielXml.nameXml, zielXml.pfadXml);
            }

            // Relies on SuperCombos having been collected by an earlier fill or FieldStr call.
            foreach (var sc in SuperCombos.AsSpan())
                SupercombodatenSpeichern(sc, doc, zielXmlKnotennamesvetterAttributwert, null);

            AfterSave(doc, Entity);

            if (inXml)
            {
                try
                {
                    // Contact and version data go into the document before it is saved; an
                    // exception from either step is logged with "F" and reported as FileSaveError.
                    KontaktdatenUndVersionSchreiben((doc, zielXml.nameXml), kontakt, Tag);

                    doc.Save(zielXml.nameXml);
                }
                catch (Exception ex)
                {
                    BamGlo.Einsatzmgr.SchreibeLog("F", nameof(GenericForm), nameof(Datenspeichern), ex.Message);

                    return FileMgmtErrorCode.FileSaveError;
                }
            }
            else
            {
                // In figure mode, no XML is written; the crash-mode flag is cleared and the CAD
                // save is requested.
                VdDocumentExts.ImAbsturzmodus = false;
                Sicherungsmgr.SpeicherungBeiBedarfCAD(default(Melmeren.Bool), true);
            }
            return FileMgmtErrorCode.None;
        }

        /// <summary>
        /// Die Eingabedaten werden an die Figur bzw. an die XML übergeben, ohne die Datei zu speichern.
        /// Ist eine Layerfigur gesetzt, so werden die Eingabedaten auch an diese übergeben.
        /// </summary>
        public bool SupercombodatenSpeichern(SuperCombo quelle, XmlDocument zielXml, string zielXmlKnotennamesvetterAttributwert, string _)
        {
            // Returns false for skipped combos and for combos without an address; nothing is
            // written in either case.
            if (quelle.Skip(out _))
                return false;

            var np = quelle.XmlAdressenkomponenten(("id", zielXmlKnotennamesvetterAttributwert), out var zielattributname);
            if (np.Name.IsEmpty)
                return false;

            // Copy Data to Layer
            if (Layer0 != null)
                vdFigDatenDlg.UebertrageDatenAnFigur(quelle, Layer0, m_dir);

            // The Layer0 copy happens first in every case; with an Entity set, the result of the
            // figure transfer is returned and the XML is not touched.
            if (Entity != null)
                return vdFigDatenDlg.UebertrageDatenAnFigur(quelle, Entity, m_dir);

            string attributWert;

            // The value chosen below is written into the node found by the combo's address, which
            // is created if it does not exist.
            switch (quelle.Input)
            {
                case InputTyp.Zahl:
                    // Only the first comma becomes a point, for example "12,5" is stored as
                    // "12.5"; imperial length fields store the converted double instead of the
                    // text.
                    attributWert = quelle.IsImperialLaengenfeld() ? quelle.GetImperialLenDBL().ToString() : quelle.ComboboxText();
                    attributWert = String_.ReplaceFirst(attributWert, ',', '.');
                    break;

                case InputTyp.ZahlSI:
                    // Imperial length fields store the integer conversion here, and no comma
                    // replacement is done.
                    attributWert = quelle.IsImperialLaengenfeld() ? quelle.GetImperialLenInt().ToString() : quelle.ComboboxText();
                    break;

                case InputTyp.Bool:
                    attributWert = quelle.CheckBoxxChecked() ? "1" : "0";
                    break;

                case InputTyp.EditcomboStringlist:
                    // Stored as an index, matching how the fill parses it back.
                    attributWert = quelle.ComboBoxSelectedIndex().ToString();
                    break;

                case InputTyp.Farbe:
                    attributWert = BamFarben.BamStringFormat(quelle.Tastenhintergrundfarbe());
                    break;

                default:
                    attributWert = quelle.StringBzwComboboxText();
                    break;
            }

            // fertiger Name Attributwert-Carrier, d.h. KindKnoten der XML
            XmlExts.SetOrCreateAppendAttribute(XmlExts.Nachkommensuche(XmlExts.Root(zielXml), np, 128, true), zielattributname, attributWert);

            return true;
        }
        /// <summary>
        /// true, if one combo is red marked
        /// </summary>
        public bool HasWrongInput()
        {
            // Das ist von Nöten, da es Forms gibt, die keine SuperCombos enthalten
            if (SuperCombos == null)
                return false;

            // Returns on the first red-marked combo.
            foreach (var sc in SuperCombos.AsSpan())
            {
                if (sc.IsRedMarked())
                    return true;
            }

            return false;
        }

        /// <summary>
        /// One or more comboboxes were changed
        /// </summary>
        public static bool HasActiveChanged()
        {
            // The VD dialog always counts as changed; with no active form the result is false.
            return Aktiv is not null && (Aktiv == Gl.VD || Aktiv.HasDlgChanged());
        }
        /// <summary>
        /// One or more comboboxes were changed
        /// </summary>
        public bool HasDlgChanged()
        {
            // ControlStateChanged is read and cleared on every call, even when DlgChanged makes
            // the method return true, so a checkbox change is reported at most once.
            bool retval = ControlStateChanged;
            ControlStateChanged = false;
            if (DlgChanged)
                return true;

            // Das ist von Nöten, da es Forms gibt, die keine SuperCombos enthalten
            if (SuperCombos == null)
                return retval;

            int i = 0;

            // Compares by position: with three combos but only two Args entries, the third combo
            // counts as a change.
            foreach (var sc in SuperCombos.AsSpan())
            {
                if (i < Args.Count)
                {
                    if (sc.StringBzwComboboxText() != Args[i])
                        return true;
                }
                else
                {
                    return true;
                }
                i += 1;
            }

            return retval;
        }

        /// <summary>
        /// Returns the first combo whose input is faulty, or null if there is none or the list was
        /// never collected.
        /// </summary>
        public SuperCombo AnyErrorCombo()
        {
            if (SuperCombos == null)
                return null;

            foreach (SuperCombo sc in SuperCombos)
            {
                if (sc.EingabeIsFehlerhaft(out _, out _))
                    return sc;
            }

            return null;
        }

        /// <summary>
        /// Looks up a combo by exact XmlAdresse and returns its text; the combo list is collected
        /// first if needed.
        /// </summary>
        public string FieldStr(string xmlobject)
        {

            if (SuperCombos == null)
                SuperCombos = Control_.GetAllSuperCombos(this, out _, true, SKIPInSupercombolisteNichthinzufuegen);

            foreach (SuperCombo sc in SuperCombos.AsSpan())
            {
                if (sc.XmlAdresse == xmlobject)
                    return sc.StringBzwComboboxText();
            }

            // With no matching address, a message is shown and null is returned.
            MessageBox.Show("Logical error error in FieldStr");
            return null;
        }

        // Fensterlayout
        /// <summary>
        /// stellt die gespeicherte Fenstergröße und -position wieder her
        /// </summary>
        public void FensterlayoutWiederherstellen(string tx=null)
        {
            // Delegates to RegMgr; tx is passed through unchanged and may be null.
            RegMgr.LayoutWiederherstellen(this,tx);
        }
        /// <summary>
        /// speichert die Fenstergröße und -position
        /// </summary>
        public void FensterlayoutSpeichern(string tx=null)
        {
            // Same store as FensterlayoutWiederherstellen, so both should use the same tx value.
            RegMgr.LayoutSpeichern(this, tx);
        }
    }
}
