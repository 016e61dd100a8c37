/*
 * Builds the text editor for a plan layout block and writes its input back. The constructor sets
 * Subjekt to the block with its data, which stays null for the title block and index row. For
 * those two, the combo lists the model tag descriptions; for any other block, it stands for the
 * block's own texts. SetzeEingabefeld reads from Subjekt at the chosen combo index. ok_Click
 * writes back one of three ways: text or height to a single text, tag texts or heights across the
 * title block or index row, or the edited data copied into the block's texts by position.
 */
using Melmeren;

using MiviTro.Professional.vdFigures;

using Index = Melmeren.Index;

namespace ZalbeVel
{
    public partial class Planlayouttexteditor
    {
        /// <summary>
        /// Editor for the texts of a plan layout block. The title block and the plan index row list
        /// the model tags (<see cref="Xproperties"/>) whose texts are relinked together; any other
        /// block lists its own texts, which are edited one by one.
        /// </summary>
        public Planlayouttexteditor(vdInsert umrandabschnitt)
        {
            UnbekannteUmrandabschnittstexte = [];
            InitializeComponent();
            UmrandabschnittIsKopfOrStatuszeile = umrandabschnitt.Block.Name is PlanlayoutMgr.PlankopfBlockname or PlanlayoutMgr.IndexzeileBlockname;
            cboxSyncBeibehalten.Visible = UmrandabschnittIsKopfOrStatuszeile;
            // Stays null for the title block and index row, so SetzeEingabefeld shows the combo's
            // own text there.
            IList<(string String, double Schriftgoesse)?> daten = null;
            if (UmrandabschnittIsKopfOrStatuszeile)
            {
                var beschreibungen = Xproperties.AsSpan().ToArray().Select_(Beschreibungssatz<string>.BeschreibungSelektor);
                Xpropertybeschreibungen.ComboBoxErneutSetzen(beschreibungen[0], beschreibungen);
                Xpropertybeschreibungen.ComboBoxxSelectedIndexChanged(Xpropertybeschreibungen_SelectedIndexChanged, Schaltzustand.Ein);
            }
            else daten = UmrandabschnittstexteLesen(umrandabschnitt);
            Subjekt = (umrandabschnitt, daten);
            SetzeEingabefeld(false);
        }

        /// <summary>
        /// Shows in the input field the text, or with <paramref name="fuerSchriftgroesse"/> the text
        /// height, of what is being edited.
        /// </summary>
        private void SetzeEingabefeld(bool fuerSchriftgroesse)
        {
            Eingabefeldtitel.Text = (fuerSchriftgroesse ? SatzTexthoehe : SatzText) + ":";
            var gewaehlt = Xpropertybeschreibungen.ComboBoxSelectedIndex();
            // For a block with data, the combo index picks the data entry. An invalid index or a
            // null entry falls back to the combo text, or an empty string for the height.
            Eingabefeld.SText = Subjekt.Match<string>(
                text => fuerSchriftgroesse ? text.Height.ToStringEN() : text.TextString,
                abschnitt => abschnitt.Daten is { } daten && gewaehlt.IsValid(daten.Count) && daten[(int)gewaehlt] is { } d
                    ? (fuerSchriftgroesse ? d.Schriftgoesse.ToStringEN() : d.String)
                    : fuerSchriftgroesse ? "" : Xpropertybeschreibungen.StringBzwComboboxText());
        }

        /// <summary>Applies the input to the texts and closes with OK.</summary>
        private void ok_Click(object sender, EventArgs e)
        {
            var gewaehlt = Xpropertybeschreibungen.ComboBoxSelectedIndex();
            bool schriftgroesse = cboxEingabefeldIsFuerSchriftgroesse.Checked;
            if (Subjekt.TryPickT0(out var text, out var abschnitt))
            {
                // An invalid selection is passed on as the default index. A height is taken only
                // when it parses and is above zero; otherwise the text keeps its height but is
                // still updated.
                if (!schriftgroesse) TextUebernehmen(gewaehlt.Ungueltig() ? default : gewaehlt, text);
                else if (Zahlen_.TryParse<double>(Eingabefeld.StringBzwComboboxText(), out var hoehe) && hoehe > 0) text.Height = hoehe;
                text.Update();
            }
            else if (UmrandabschnittIsKopfOrStatuszeile)
            {
                // With no choice or the default index chosen, the method returns and the dialog
                // stays open.
                if (gewaehlt.Ungueltig() || gewaehlt == default) return;
                // Heights go only to texts whose XProperty "0" holds the chosen tag.
                if (!schriftgroesse) KennertexteUebernehmen(gewaehlt, abschnitt.umrandabschnitt);
                else if (Zahlen_.TryParse<double>(Eingabefeld.StringBzwComboboxText(), out var hoehe) && hoehe > 0)
                    SchriftgroesseSetzen(abschnitt.umrandabschnitt, hoehe, new("0", Xproperties[gewaehlt].Kenner));
            }
            else if (DatenIndizesGueltig(abschnitt))
            {
                if (gewaehlt.IsValid(abschnitt.Daten.Count)) UpdateTexteigensft(abschnitt.Daten, gewaehlt, true, Eingabefeld.StringBzwComboboxText());
                // Data and texts share index i, so entry i is written back to text i.
                for (int i = 0; i < abschnitt.Daten.Count; i++)
                {
                    UnbekannteUmrandabschnittstexte[i].TextString = abschnitt.Daten[i].Value.String;
                    UnbekannteUmrandabschnittstexte[i].Height = abschnitt.Daten[i].Value.Schriftgoesse;
                }
                // The block is updated first so the redrawn insert shows the changed texts.
                abschnitt.umrandabschnitt.Block.Update();
                abschnitt.umrandabschnitt.Invalidate();
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
