/*
 * A dialog edits either a single plan-layout text or the texts inside a block insert, and can link
 * a text to one of the Xproperties fields through the XProp stored under key "0". For a single
 * text, the constructor selects the linked entry in Xpropertybeschreibungen and shows the text in
 * Eingabefeld. For a block, UmrandabschnittstexteLesen collects the block's texts along with a
 * parallel list of (string, height) pairs. Leaving Eingabefeld then writes the input into that
 * list through UpdateTexteigensft, as text or, when the font-size box is checked, as a height.
 * TextUebernehmen and KennertexteUebernehmen write input back to a vdText, either as typed or
 * regenerated from the linked field.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Melmeren;
using OneOf;
using SuperControls;
using SharedVDraw;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using Index = Melmeren.Index;



namespace ZalbeVel
{
    public partial class Planlayouttexteditor : Form
    {
        private const BinaryNumSys Standardtextstartindex = BinaryNumSys.Hex;


        // ---------------------------------------------------------------------------------
        private readonly OneOf<vdText, (vdInsert umrandabschnitt, IList<(string String, double Schriftgoesse)?> Daten)> Subjekt;
        /// <summary>
        /// DatenIndizesGueltig returns false whenever this flag is set.
        /// </summary>
        private readonly bool UmrandabschnittIsKopfOrStatuszeile;
        private System.ComponentModel.IContainer components;
        private SuperCombo Xpropertybeschreibungen;
        private SuperCombo Eingabefeld;
        private Label Eingabefeldtitel;
        private AbrundbareTaste ok;
        private Label Standardtextstitel;
        private CheckBox cboxEingabefeldIsFuerSchriftgroesse;
        private CheckBox cboxSyncBeibehalten;
        // ---------------------------------------------------------------------------------


        public Planlayouttexteditor(vdText text)
        {
            // Set to empty before anything else so that DatenIndizesGueltig and the single-text path see an empty
            // collection rather than null.
            UnbekannteUmrandabschnittstexte = [];
            this.InitializeComponent();
            Subjekt = text;

            // Font-size mode is turned off for a single text, so Eingabefeld here only edits the
            // string.
            cboxEingabefeldIsFuerSchriftgroesse.Enabled = false;
            var xpsbsaetze = Xproperties.AsSpan();
            // The copy keeps Xproperties order, so a position in beschreibungen is the same
            // position in Xproperties and can be used as a combo index.
            var xpsbsaetzeVeraenderbar = xpsbsaetze.ToArray();

            var beschreibungen = xpsbsaetzeVeraenderbar.Select_(Beschreibungssatz<string>.BeschreibungSelektor);
            // Looks up the Kenner stored under XProp key "0", or an empty string when the text has
            // none, among the Kenner values of Xproperties.
            var xpropertyWertIndex = (Index)xpsbsaetze.FindIndex(Beschreibungssatz<string>.KennerSelektor,
                                                                 text.GetXPropStr("0", ""),
                                                                 1);
            // An unknown or missing Kenner falls back to default(Index), which TextUebernehmen treats as "not
            // linked".
            if (xpropertyWertIndex.Ungueltig())
            {
                xpropertyWertIndex = default(Index);
            }

            // Fills the combo with every description and selects the one at the resolved index;
            // for an unlinked text this is position 0, "---".
            this.Xpropertybeschreibungen.ComboBoxErneutSetzen(beschreibungen[(int)xpropertyWertIndex], beschreibungen);

            // The input field starts with the text's current string and has no drop-down items.
            Eingabefeld.ComboBoxErneutSetzen(text.TextString, []);
        }

        /// <summary>
        /// Filled by UmrandabschnittstexteLesen in the same loop, and in the same order, as the
        /// (string, height) list. Position n in both refers to the same block text.
        /// </summary>
        private ReadOnlyCollection<vdText> UnbekannteUmrandabschnittstexte;

        /// <summary>
        /// Writes one edit into position ziel of quelle. In font-size mode it replaces only the
        /// height; otherwise it replaces only the string. The other half of the pair is kept.
        /// </summary>
        private void UpdateTexteigensft(IList<(string String, double Schriftgoesse)?> quelle,
                                        Index ziel,
                                        bool auchUnbekannteUmrandabschnittstexte,
                                        string eingabetext)
        {
            if (cboxEingabefeldIsFuerSchriftgroesse.Checked)
            {
                // Unparsable input and heights of zero or less are ignored. For example, "2.5"
                // stores 2.5, while "-1" or "abc" changes nothing.
                if (Zahlen_.TryParse<double>(eingabetext, out var schriftgroesse) && schriftgroesse > 0)
                {
                    if (auchUnbekannteUmrandabschnittstexte)
                    {
                        // This writes to the block text directly and relies on
                        // UnbekannteUmrandabschnittstexte and quelle sharing indices, because UmrandabschnittstexteLesen
                        // fills both in one loop. DatenIndizesGueltig checks that their counts are equal.
                        UnbekannteUmrandabschnittstexte[ziel].Height = schriftgroesse;
                    }
                    quelle[ziel] = (quelle[ziel].Value.String, schriftgroesse);
                }
            }
            else
            {

                // Writes whenever the input is non-empty or differs from the stored string. Only
                // when both are empty is the assignment skipped, which would change nothing
                // anyway.
                if ((eingabetext.Length > 0
                        || quelle[ziel].Value.String != eingabetext))
                {
                    quelle[ziel] = (eingabetext, quelle[ziel].Value.Schriftgoesse);
                }
            }
        }

        // ----------------------------------------------------
        //Ereignisse:
        private void TextDlg_Load(object sender, System.EventArgs e)
        {

            // Restores the saved layout first, then translates the captions.
            RegMgr.LayoutWiederherstellen(this, null);
            SprachenMgr.TranslateForm(this, false);
        }

        private void cboxEingabefeldIsFuerSchriftgroesse_CheckedChanged(object sender, EventArgs e)
        {
            // Font-size mode and keeping sync are exclusive: checking font size clears the sync
            // box and disables it until font-size mode is turned off again.
            if (cboxEingabefeldIsFuerSchriftgroesse.Checked && cboxSyncBeibehalten.Checked)
            {
                cboxSyncBeibehalten.Checked = false;
            }
            cboxSyncBeibehalten.Enabled = !cboxEingabefeldIsFuerSchriftgroesse.Checked;

            SetzeEingabefeld(cboxEingabefeldIsFuerSchriftgroesse.Checked);
        }

        /// <summary>
        /// Translated caption with the German fallback text; the next line follows the same
        /// pattern.
        /// </summary>
        internal static string SatzText => BamSprache.Uebersetzung(568, "Text");
        internal static string SatzTexthoehe => BamSprache.Uebersetzung(1093, "Texthöhe");

        #region Vom Windows Form Designer generierter Code

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The SelectedIndexChanged handler of Xpropertybeschreibungen and the mouse-leave handler
        /// of Eingabefeld are not wired here. UmrandabschnittstexteLesen attaches them at runtime.
        /// cboxSyncBeibehalten starts hidden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Planlayouttexteditor));
            Xpropertybeschreibungen = new SuperCombo();
            Eingabefeld = new SuperCombo();
            Eingabefeldtitel = new Label();
            ok = new AbrundbareTaste();
            Standardtextstitel = new Label();
            cboxEingabefeldIsFuerSchriftgroesse = new CheckBox();
            cboxSyncBeibehalten = new CheckBox();
            SuspendLayout();
            // 
            // Xpropertybeschreibungen
            // 
            Xpropertybeschreibungen.DropDownStyle = ComboBoxStyle.DropDownList;
            Xpropertybeschreibungen.EingabefehlerVerbergen = false;
            Xpropertybeschreibungen.EmptyInputOK = Bool.Undefiniert;
            Xpropertybeschreibungen.FactorImperialToSI = null;
            Xpropertybeschreibungen.FehlerAufgetreten = false;
            Xpropertybeschreibungen.HatSuchtaste = false;
            Xpropertybeschreibungen.Input = InputTyp.STextBezeichnung;
            Xpropertybeschreibungen.Location = new System.Drawing.Point(2, 159);
            Xpropertybeschreibungen.Margin = new Padding(5, 3, 5, 3);
            Xpropertybeschreibungen.Name = "Xpropertybeschreibungen";
            Xpropertybeschreibungen.NumericRange = "0;1000";
            Xpropertybeschreibungen.Size = new System.Drawing.Size(299, 23);
            Xpropertybeschreibungen.SText = null;
            Xpropertybeschreibungen.TabIndex = 22;
            Xpropertybeschreibungen.XmlAdresse = "Mb";
            // 
            // Eingabefeld
            // 
            Eingabefeld.DropDownStyle = ComboBoxStyle.Simple;
            Eingabefeld.EingabefehlerVerbergen = false;
            Eingabefeld.EmptyInputOK = Bool.Undefiniert;
            Eingabefeld.FactorImperialToSI = null;
            Eingabefeld.FehlerAufgetreten = false;
            Eingabefeld.HatSuchtaste = false;
            Eingabefeld.Input = InputTyp.STextBezeichnung;
            Eingabefeld.Location = new System.Drawing.Point(2, 57);
            Eingabefeld.Margin = new Padding(5, 3, 5, 3);
            Eingabefeld.Name = "Eingabefeld";
            Eingabefeld.NumericRange = "";
            Eingabefeld.Size = new System.Drawing.Size(299, 23);
            Eingabefeld.SText = null;
            Eingabefeld.TabIndex = 21;
            Eingabefeld.XmlAdresse = "";
            // 
            // Eingabefeldtitel
            // 
            Eingabefeldtitel.AutoSize = true;
            Eingabefeldtitel.Location = new System.Drawing.Point(2, 39);
            Eingabefeldtitel.Margin = new Padding(4, 0, 4, 0);
            Eingabefeldtitel.Name = "Eingabefeldtitel";
            Eingabefeldtitel.Size = new System.Drawing.Size(31, 15);
            Eingabefeldtitel.TabIndex = 20;
            Eingabefeldtitel.Text = "Text:";
            // 
            // ok
            // 
            ok.Location = new System.Drawing.Point(2, 235);
            ok.Margin = new Padding(4, 3, 4, 3);
            ok.Name = "ok";
            ok.Size = new System.Drawing.Size(132, 23);
            ok.TabIndex = 18;
            ok.Text = "OK";
            ok.UseVisualStyleBackColor = true;
            ok.Click += ok_Click;
            // 
            // Standardtextstitel
            // 
            Standardtextstitel.AutoSize = true;
            Standardtextstitel.Location = new System.Drawing.Point(2, 141);
            Standardtextstitel.Margin = new Padding(4, 0, 4, 0);
            Standardtextstitel.Name = "Standardtextstitel";
            Standardtextstitel.Size = new System.Drawing.Size(49, 15);
            Standardtextstitel.TabIndex = 23;
            Standardtextstitel.Text = "Titel";
            // 
            // cboxEingabefeldIsFuerSchriftgroesse
            // 
            cboxEingabefeldIsFuerSchriftgroesse.AutoSize = true;
            cboxEingabefeldIsFuerSchriftgroesse.Location = new System.Drawing.Point(2, 15);
            cboxEingabefeldIsFuerSchriftgroesse.Margin = new Padding(6);
            cboxEingabefeldIsFuerSchriftgroesse.Name = "cboxEingabefeldIsFuerSchriftgroesse";
            cboxEingabefeldIsFuerSchriftgroesse.Size = new System.Drawing.Size(174, 19);
            cboxEingabefeldIsFuerSchriftgroesse.TabIndex = 44;
            cboxEingabefeldIsFuerSchriftgroesse.Tag = "";
            cboxEingabefeldIsFuerSchriftgroesse.Text = "Eingabefeld für Schriftgröße";
            cboxEingabefeldIsFuerSchriftgroesse.UseVisualStyleBackColor = true;
            cboxEingabefeldIsFuerSchriftgroesse.CheckedChanged += cboxEingabefeldIsFuerSchriftgroesse_CheckedChanged;
            // 
            // cboxSyncBeibehalten
            // 
            cboxSyncBeibehalten.AutoSize = true;
            cboxSyncBeibehalten.Location = new System.Drawing.Point(2, 211);
            cboxSyncBeibehalten.Margin = new Padding(6);
            cboxSyncBeibehalten.Name = "cboxSyncBeibehalten";
            cboxSyncBeibehalten.Size = new System.Drawing.Size(174, 19);
            cboxSyncBeibehalten.TabIndex = 19;
            cboxSyncBeibehalten.Tag = "";
            cboxSyncBeibehalten.Text = "Synchronisierung beibehalten";
            cboxSyncBeibehalten.UseVisualStyleBackColor = true;
            cboxSyncBeibehalten.Visible = false;
            // 
            // Planlayouttexteditor
            // 
            AcceptButton = ok;
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ClientSize = new System.Drawing.Size(304, 259);
            Controls.Add(cboxEingabefeldIsFuerSchriftgroesse);
            Controls.Add(Standardtextstitel);
            Controls.Add(Xpropertybeschreibungen);
            Controls.Add(Eingabefeld);
            Controls.Add(Eingabefeldtitel);
            Controls.Add(cboxSyncBeibehalten);
            Controls.Add(ok);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Margin = new Padding(4, 3, 4, 3);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Planlayouttexteditor";
            Text = "Text Eigenschaften";
            Load += TextDlg_Load;
            ResumeLayout(false);
            PerformLayout();


        }


        /// <summary>
        /// Status-line entries are kept in a named tuple so that the same instances also appear in
        /// Xproperties.
        /// </summary>
        private static readonly (
            Beschreibungssatz<string> Planindex,
            Beschreibungssatz<string> Anmerkungen,
            Beschreibungssatz<string> Datum,
            Beschreibungssatz<string> Bearbeiter) PlanstatuszeileXproperties = (
                new("$pi", SprachenMgr.Uebersetze("Planindex")),
                new("$ps", BamSprache.Uebersetzung(1580, "Anmerkungen")),
                new("$da", BamSprache.Uebersetzung(181, "Datum")),
                new("$be", BamSprache.Uebersetzung(34, "Bearbeiter"))
        );

        /// <summary>
        /// A position in this list is a combo index that TextUebernehmen and KennertexteUebernehmen use to look up the Kenner.
        /// Position 0 stands for "no link". Reordering the list changes which field a selection
        /// links to.
        /// </summary>
        public static ReadOnlyArray<Beschreibungssatz<string>> Xproperties = new([
                    new("", "---"),
                    new("$pd", SprachenMgr.Projektbezeichnung),
                    new("$pn", SprachenMgr.ProjektNr),
                    new("$bd", SprachenMgr.BauteilNr),
                    new("$bn", SprachenMgr.Bauteilbezeichnung),
                    PlanstatuszeileXproperties.Bearbeiter,
                    PlanstatuszeileXproperties.Datum,
                    new("$pa", BamSprache.Uebersetzung(448, "Planart")),
                    new("$la", SprachenMgr.Uebersetze("Lage")),
                    new("$l1", SprachenMgr.Uebersetze("Lage 1Zeichen")),
                    new("$di", BamSprache.Uebersetzung(1637, "Einbaureihenfolge")),
                    new("$f1", Kontaktdaten.Join(BamSprache.Uebersetzung(1200, "Firma Zeile1"),
                                                BamSprache.Uebersetzung(1201, "Firma Zeile2"),
                                                " ".AsSpan())),
                    new("$f2", Kontaktdaten.Join(BamSprache.Uebersetzung(1202, "Firma, Straße"),
                                                BamSprache.Uebersetzung(1203, "Firma PLZ,Ort"),
                                                ", ".AsSpan())),
                    new("$en", SprachenMgr.Element_Nr),
                    new("$rn", BamSprache.Uebersetzung(1208, "Rolloutplan Nr.")),
                    new("$te", BamSprache.Uebersetzung(30, "Maschinendatei")),
                    new("$pl", BamSprache.Uebersetzung(1210, "Plannummer")),
                    PlanstatuszeileXproperties.Planindex,
                    new("$lp", BamSprache.Uebersetzung(1212, "Hauptmaßstab")),
                    new("$lf", BamSprache.Uebersetzung(1213, "Maßstab für Fertigungsplan")),
                    new("$pc", BamSprache.Uebersetzung(1214, "Seitenanzahl Fertigungspläne")),
                    new("$px", BamSprache.Uebersetzung(1215, "Seite Fertigungspläne")),
                    new("$sh", BamSprache.Uebersetzung(40, "Plattendicke")),
                    new("$bt", SprachenMgr.Uebersetze("Betongüte")),
                    new("$st", BamSprache.Uebersetzung(94, "Stahlgüte")),
                    new("$ct", BamSprache.Uebersetzung(658, "Betondeckung oben")),
                    new("$cb", BamSprache.Uebersetzung(1178, "Betondeckung unten")),
                    PlanstatuszeileXproperties.Anmerkungen]);


        /// <summary>
        /// Combines the "/" marker with "$", the first character of every non-empty Kenner in
        /// Xproperties. For example, a deactivated "$pn" reads "/$pn".
        /// </summary>
        private static readonly string SyncDeaktivierungAnfangskenner = $"{VorhangZurSyncDeaktivierung}{'$'}";
        private const char VorhangZurSyncDeaktivierung = '/';

        private void Xpropertybeschreibungen_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reacts only when the sender resolves to the description combo.
            if (SuperCombo.EreignisaufruferAlsSuperCombo(sender) == Xpropertybeschreibungen)
            {
                this.SetzeEingabefeld(cboxEingabefeldIsFuerSchriftgroesse.Checked);
            }
        }

        private List<(string String, double Schriftgoesse)?> UmrandabschnittstexteLesen(vdInsert umrandabschnitt)
        {
            // Both lists are sized from the block's entity count; they still grow if more texts
            // are enumerated.
            var datenextraktion = new List<(string String, double Schriftgoesse)?>(umrandabschnitt.Block.Entities.Count);
            var unbekannte = new List<vdText>(datenextraktion.Capacity);

            // Each text is added to all three targets in one pass. This keeps the combo items,
            // UnbekannteUmrandabschnittstexte and datenextraktion at matching indices.
            foreach (var i in umrandabschnitt.Block.EnumerateAllEntities<vdText>())
            {
                unbekannte.Add(i);
                Xpropertybeschreibungen.AddComboBoxItem(i.TextString);
                datenextraktion.Add((i.TextString, i.Height));
            }

            UnbekannteUmrandabschnittstexte = new ReadOnlyCollection<vdText>(unbekannte);


            // The selection handler is attached only after the items are added. Index 0 is then
            // selected and its text copied into Eingabefeld.
            Xpropertybeschreibungen.ComboBoxxSelectedIndexChanged(Xpropertybeschreibungen_SelectedIndexChanged, Schaltzustand.Ein);
            Xpropertybeschreibungen.SetzeComboboxIndex(0);

            Eingabefeld.SText = Xpropertybeschreibungen.StringBzwComboboxText();
            // Leaving Eingabefeld with the mouse commits its content to the selected block text
            // through og.
            Eingabefeld.ComboBoxxMouseLeave(og, Schaltzustand.Ein);

            return datenextraktion;

            void og(object sender, EventArgs e)
            {
                // Writes only when the sender is a SuperCombo and the selected index of the
                // description combo is valid. The index chooses the entry in datenextraktion and
                // UnbekannteUmrandabschnittstexte.
                if (SuperCombo.EreignisaufruferAlsSuperCombo(sender) is SuperCombo scb
                            && Xpropertybeschreibungen.ComboBoxSelectedIndex().Identity(out var i).IsValid())
                {
                    UpdateTexteigensft(datenextraktion,
                                       i,
                                       true,
                                       scb.StringBzwComboboxText());
                }
            }
        }

        /// <summary>
        /// Sets the height of every block entity that Match returns for zielXprop, then updates the
        /// block and redraws the insert.
        /// </summary>
        internal static void SchriftgroesseSetzen(vdInsert umrandabschnitt,
                                double schriftgoesse,
                                KeyValuePair<string, string> zielXprop)
        {
            foreach (var i in umrandabschnitt.Block.Entities)
            {
                if (i.Match<vdText, string>(zielXprop) is { } j)
                {
                    j.Height = schriftgoesse;
                }
            }

            umrandabschnitt.Block.Update();
            umrandabschnitt.Invalidate();
        }

        /// <summary>
        /// iXproperty is a position in Xproperties. xPropWert is stored only when the text is
        /// unlinked or edited, and defaults to an empty value.
        /// </summary>
        private void TextUebernehmen(Index iXproperty, vdText ziel, string xPropWert = "")
        {
            var lage = LagenMgr.Lage();
            var eingabetext = Eingabefeld.StringBzwComboboxText();

            //Denjenigen Text, der nicht automatisch aktualisiert wird:
            if ((iXproperty == default(Index)
                    || eingabetext != ziel.TextString))
            {
                ziel.SetXPropStr("0", xPropWert);
                ziel.TextString = eingabetext;
                return;
            }

            // Otherwise the text stays linked to the Kenner and its string is regenerated for the
            // current layer, with "Unknown" as the fallback text.
            ziel.SetXPropStr("0", Xproperties[iXproperty].Kenner);

            ziel.TextString = PlanlayoutMgr.ModelltextFuerXPropertyinhaber(
                                    lage,
                                    LagenMgr.QuerrichtungsBewehrungsobjekteIsEingeschaltet(default(LageDE), default(Bamlayerkenner)),
                                    Xproperties[iXproperty].Kenner,
                                    ziel.TextString,
                                    "Unknown");
        }

        /// <summary>
        /// Texts linked to the Kenner are passed to TextUebernehmen with the "/" marker, so a manual edit
        /// deactivates their sync. Texts that are already deactivated are visited only when sync is
        /// kept, and are then relinked with the plain Kenner.
        /// </summary>
        private void KennertexteUebernehmen(Index indx, vdInsert Umrandabschnitt)
        {
            // For Kenner "$pn", paar1 matches "0" = "$pn" (synced) and paar2 matches "0" = "/$pn"
            // (deactivated).
            var paar1 = new KeyValuePair<string, string>("0", Xproperties[indx].Kenner);
            var paar2 = new KeyValuePair<string, string>(paar1.Key,
                                                         $"{VorhangZurSyncDeaktivierung}{paar1.Value}");

            foreach (var i in Umrandabschnitt.Block.Entities)
            {
                // A synced text is passed the deactivated value, which TextUebernehmen stores only
                // if the input differs from that text.
                var wert = paar2.Value;
                if (i.Match<vdText, string>(paar1) is not { } iText)
                {
                    if (!cboxSyncBeibehalten.Checked
                            || i.Match<vdText, string>(paar2) is not { } iText2)
                    {
                        continue;
                    }
                    else
                    {
                        iText = iText2;
                        wert = paar1.Value;
                    }
                }

                TextUebernehmen(indx, iText, wert);
            }

            // Rebuilds the block after all texts are written so that the insert shows the changes.
            Umrandabschnitt.Block.Update();
            Umrandabschnitt.Invalidate();
        }

        #endregion

        private bool DatenIndizesGueltig((vdInsert umrandabschnitt, IList<(string String, double Schriftgoesse)?> Daten) insertsdaten)
        {
            // Index-based writes through og are valid only for a non-header block whose text list
            // and data list are both non-empty and of equal length.
            return !UmrandabschnittIsKopfOrStatuszeile
                    && !UnbekannteUmrandabschnittstexte.IsNullOrEmpty()
                    && !insertsdaten.Daten.IsNullOrEmpty()
                    && UnbekannteUmrandabschnittstexte.Count == insertsdaten.Daten.Count;
        }
    }
}
