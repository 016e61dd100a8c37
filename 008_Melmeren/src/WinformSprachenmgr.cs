/*
 * Translates Windows Forms interface texts at runtime by walking controls, tooltips and tool strip
 * menus recursively and replacing each text with its translation for the current language. Two
 * schemes sit side by side. One treats a text or Tag as German source text for
 * BamSprache.Uebersetze. The other, marked deprecated, treats a text that parses as an int as a
 * sentence number for BamSprache.Uebersetzung. Uebersetzen and UebersetzenPerSatzNr handle a
 * control's own text first, then its child controls, then the given ToolTip's entries for its
 * descendants; the selector and setter pairs serve the delegate-based menu walk.
 */
using System;
using System.Windows.Forms;

namespace Melmeren
{
    public static partial class WinformSprachenmgr
    {
        /// <summary>
        /// Read from BamGlo.Einsatzmgr on every access rather than cached, so a language switch
        /// applies to the next translation call without any reset here.
        /// </summary>
        public static Sprache Language
        {
            get => BamGlo.Einsatzmgr.Sprach;
        }
        /// <summary>
        /// Treats the input as German source text and falls back to the input itself whenever no
        /// translation is to be used, so callers always get back displayable text.
        /// </summary>
        public static string Uebersetze(string input)
        {
            // Empty texts skip the lookup entirely; a control or tooltip without text stays empty.
            if (input == string.Empty)
                return input;
            // German is the source language, so the text is already what should be shown and no
            // lookup is made.
            if (Language == Sprache.DEU)
                return input;
            var uebersetzung = BamSprache.Uebersetze(input, Sprache.DEU);
            // An empty lookup result means no translation exists, e.g. an unknown text "Speichern"
            // under ENG is returned as "Speichern" rather than blanking the caption.
            if (uebersetzung == string.Empty)
                return input;
            return uebersetzung;
        }
        /// <summary>
        /// Prüft, ob ein Satznummer-String ein int darstellt und gibt die Übersetzung der Satznummer zurück
        /// </summary>
        /// <param name="satznr"></param>
        /// <returns>null, wenn kein int; Übersetzung der Satznummer</returns>
        public static string UebersetzungPerSatznr(string satznr)
        {
            // int.TryParse accepts surrounding whitespace and a sign, so " 12" looks up sentence
            // 12 while "12a" or null gives null.
            if (!int.TryParse(satznr, out var satznrInt))
                return null;
            return BamSprache.Uebersetzung(satznrInt);
        }
        /// <summary>
        /// Supplies Uebersetze as the translator delegate for the drop-down entries of this item.
        /// </summary>
        public static void UebersetzeDropDownItems(this ToolStripDropDownItem item)
            => item.UebersetzeDropDownItems(Uebersetze);
        /// <summary>
        /// Forwards the item's own DropDownItems collection to the collection walker with the three
        /// delegates unchanged.
        /// </summary>
        public static void UebersetzeDropDownItems(this ToolStripDropDownItem item,
            Func<ToolStripItem, string> quelltextSelektor,
            Func<string, string> translator,
            Action<ToolStripItem, string> uebersetzungsetter)
            => item.DropDownItems.UebersetzeDropdownItems(quelltextSelektor, translator, uebersetzungsetter);
        /// <summary>
        /// Walks the collection depth first and hands each item with the three delegates to
        /// UebersetzeItem. Only ToolStripMenuItem entries are descended into, so submenus at any
        /// depth are reached while buttons, separators and other item kinds are handled only at
        /// their own level.
        /// </summary>
        public static void UebersetzeDropdownItems(this ToolStripItemCollection tsicoll,
            Func<ToolStripItem, string> quelltextSelektor,
            Func<string, string> translator,
            Action<ToolStripItem, string> uebersetzungsetter)
        {
            foreach (ToolStripItem item in tsicoll)
            {
                item.UebersetzeItem(quelltextSelektor, translator, uebersetzungsetter);
                if (item is ToolStripMenuItem ddItem)
                {
                    ddItem.UebersetzeItem(quelltextSelektor, translator, uebersetzungsetter);
                    // Without this check the recursion would be entered for leaf items with an
                    // empty drop-down list.
                    if (ddItem.HasDropDownItems)
                        ddItem.DropDownItems.UebersetzeDropdownItems(quelltextSelektor, translator, uebersetzungsetter);
                }
            }
        }
        /// <summary>
        /// The control's own text is taken from its Tag when one is set, else from Text. Children
        /// are translated from their Text only, and tooltips only for the descendants, not for this
        /// control itself.
        /// </summary>
        public static void Uebersetzen(this Control steuerelem, ToolTip toolTip = null)
        {
            // A text box holds user input, not an interface caption, so it and everything below it
            // are left alone.
            if (steuerelem is TextBox)
                return;
            // Tag takes precedence so a caption can keep its German key even after Text has been
            // replaced, e.g. Tag "Datei" and Text "File" translates "Datei".
            steuerelem.Text = Uebersetze(steuerelem.Tag != null ? steuerelem.Tag.ToString() : steuerelem.Text);
            steuerelem.UebersetzeUntergeordneten();
            if (toolTip != null)
                toolTip.UebersetzeUntergeordnetenVon(steuerelem);
        }
        [Deprecated_("Ersatz: Uebersetzen mit Delegaten")]
        public static void UebersetzenPerSatzNr(this Control steuerelem, ToolTip toolTip = null)
        {
            if (steuerelem is TextBox)
                return;
            // The number is read from Tag if present, else from Text, but the non-numeric fallback
            // always translates Text: Tag "42" gives sentence 42, while Tag "abc" with Text
            // "Datei" translates "Datei".
            if (int.TryParse(steuerelem.Tag != null ? steuerelem.Tag.ToString() : steuerelem.Text, out var satznr))
                steuerelem.Text = BamSprache.Uebersetzung(satznr);
            else
                steuerelem.Text = Uebersetze(steuerelem.Text);
            steuerelem.UebersetzeUntergeordnetenPerSatzNr();
            if (toolTip != null)
                toolTip.UebersetzePerSatzNrUntergeordnetenVon(steuerelem);
        }
        /// <summary>
        /// Every child except text boxes has its Text translated, and the recursion then continues
        /// below it until HasChildren is false.
        /// </summary>
        private static void UebersetzeUntergeordneten(this Control steuerelem)
        {
            if (!steuerelem.HasChildren)
                return;
            foreach (Control child in steuerelem.Controls)
            {
                // continue also skips the recursion, so controls nested inside a text box are not
                // visited.
                if (child is TextBox)
                    continue;
                child.Text = Uebersetze(child.Text);
                // A ToolStrip goes through Uebersetzen instead of the plain recursion, which
                // includes its Tag check.
                if (child is ToolStrip tls)
                    Uebersetzen(tls);
                else
                    child.UebersetzeUntergeordneten();
            }
        }
        [Deprecated_("Ersatz: UebersetzeUntergeordneten mit Delegaten")]
        private static void UebersetzeUntergeordnetenPerSatzNr(this Control steuerelem)
        {
            // Unlike the text-based walk, only children whose Text parses as an int are changed;
            // all others keep their text, but their children are still visited.
            if (!steuerelem.HasChildren)
                return;
            foreach (Control child in steuerelem.Controls)
            {
                // A number field's text is its value (e.g. "0"), user input like a text box's, not
                // a sentence number.
                if (child is TextBox or UpDownBase)
                    continue;
                if (int.TryParse(child.Text, out var satznr))
                    child.Text = BamSprache.Uebersetzung(satznr);
                UebersetzeUntergeordnetenPerSatzNr(child);
            }
        }
        /// <summary>
        /// GetToolTip returns an empty string for a control without a tooltip, and Uebersetze
        /// returns that unchanged, so such children are set to an empty tooltip again.
        /// </summary>
        private static void UebersetzeUntergeordnetenVon(this ToolTip toolTip, Control steuerelem)
        {
            if (!steuerelem.HasChildren)
                return;
            foreach (Control child in steuerelem.Controls)
            {
                // wenn ToolTip-Text nicht leer/null, aber nicht übersetzt wird, wird Text ungeändert gesetzt
                toolTip.SetToolTip(child, Uebersetze(toolTip.GetToolTip(child)));
                // Recurses into each child so tooltips at every nesting depth are handled.
                toolTip.UebersetzeUntergeordnetenVon(child);
            }
        }
        [Deprecated_("Ersatz: UebersetzeUntergeordnetenVon mit Delegaten")]
        private static void UebersetzePerSatzNrUntergeordnetenVon(this ToolTip toolTip, Control steuerelem)
        {
            if (!steuerelem.HasChildren)
                return;
            // The parent's tooltip is captured once, as it stands when this call starts, and is
            // used as the fallback for all its direct children.
            var elemText = toolTip.GetToolTip(steuerelem) ?? "";
            foreach (Control child in steuerelem.Controls)
            {
                // Steuerelemente, die explizit über Tooltips übersetzt wurden,
                // sollen nicht noch später mit ihrem vorigen Tooltip überschrieben werden
                // Die erste Prüfung über Inhalt(tooltip) hat höchste Priorität und überschreibt die zweite wieder
                if (int.TryParse(toolTip.GetToolTip(child), out var satznr))
                    toolTip.SetToolTip(child, BamSprache.Uebersetzung(satznr));
                else if (elemText.Length > 0)
                    toolTip.SetToolTip(child, elemText);

                // The child's tooltip has just been set, so its own children inherit that value,
                // possibly already translated, as their fallback.
                UebersetzePerSatzNrUntergeordnetenVon(toolTip, child);
            }
        }
        /// <summary>
        /// Text and Tag selector and setter pairs, one overload for Control and one for
        /// ToolStripItem since the two types share no base class with these properties. The Tag
        /// selectors return null when no Tag is set.
        /// </summary>
        public static string TextstringSelektor(Control c) => c.Text;
        public static string TextstringSelektor(ToolStripItem c) => c.Text;
        public static string TagstringSelektor(Control c) => c.Tag?.ToString();
        public static string TagstringSelektor(ToolStripItem c) => c.Tag?.ToString();
        public static void TextstringSetter(Control c, string uebersetzung) => c.Text = uebersetzung;
        public static void TextstringSetter(ToolStripItem c, string uebersetzung) => c.Text = uebersetzung;
        public static void TagstringSetter(Control c, string uebersetzung) => c.Tag = uebersetzung;
        public static void TagstringSetter(ToolStripItem c, string uebersetzung) => c.Tag = uebersetzung;
        /// <summary>
        /// The outer switch on s has only the discard arm, so evaluation always reaches the switch
        /// on dr. Each result then picks a caption by language, and any language not listed falls
        /// back to the enum name, e.g. Cancel with an unlisted Sprache gives "Cancel". The
        /// dr.ToString() calls inside take no Sprache argument, so they resolve to the enum's own
        /// ToString, not to this extension.
        /// </summary>
        public static string ToString(this DialogResult dr, Sprache s) => s switch
        {
            _ => dr switch
            {
                DialogResult.None => s switch
                {
                    Sprache.DEU => "Keine",
                    Sprache.ENG => "None",
                    Sprache.FRA => "Aucun",
                    Sprache.ITA => "Nessuno",
                    Sprache.NLD => "Geen",
                    Sprache.ESP => "Ninguno",
                    Sprache.POR => "Nenhum",
                    Sprache.FIN => "Ei ole",
                    Sprache.RUS => "Нет",
                    Sprache.TUR => "Hiçbiri",
                    Sprache.POL => "Brak",
                    _ => dr.ToString()
                },
                DialogResult.OK => "OK",//Buttonbeschriftung international gleich
                DialogResult.Cancel => s switch
                {
                    Sprache.DEU => "Abbrechen",
                    Sprache.ENG => "Cancel",
                    Sprache.FRA => "Annuler",
                    Sprache.ITA => "Annulla",
                    Sprache.NLD => "Annuleren",
                    Sprache.ESP => "Cancelar",
                    Sprache.POR => "Cancelar",
                    Sprache.FIN => "Peruuta",
                    Sprache.RUS => "Отмена",
                    Sprache.TUR => "İptal",
                    Sprache.POL => "Anuluj",
                    _ => dr.ToString()
                },
                DialogResult.Abort => s switch
                {
                    Sprache.DEU => "Unterbrechen",
                    Sprache.ENG => "Abort",
                    Sprache.FRA => "Abandonner",
                    Sprache.ITA => "Interruzione",
                    Sprache.NLD => "Afbreken",
                    Sprache.ESP => "Abortar",
                    Sprache.POR => "Abortar",
                    Sprache.FIN => "Keskeytä",
                    Sprache.RUS => "Прервать",
                    Sprache.TUR => "İptal",
                    Sprache.POL => "Abandonner",
                    _ => dr.ToString()
                },
                DialogResult.Retry => s switch
                {
                    Sprache.DEU => "Wiederholen",
                    Sprache.ENG => "Retry",
                    Sprache.FRA => "Répéter",
                    Sprache.ITA => "Ripetere",
                    Sprache.NLD => "Herhaal",
                    Sprache.ESP => "Repita",
                    Sprache.POR => "Repetir",
                    Sprache.FIN => "Toista",
                    Sprache.RUS => "Повторите",
                    Sprache.TUR => "Tekrarla",
                    Sprache.POL => "Powtórzenie",
                    _ => dr.ToString()
                },
                DialogResult.Ignore => s switch
                {
                    Sprache.DEU => "Ignorieren",
                    Sprache.ENG => "Ignore",
                    Sprache.FRA => "Ignorer",
                    Sprache.ITA => "Ignorare",
                    Sprache.NLD => "Negeer",
                    Sprache.ESP => "Ignore",
                    Sprache.POR => "Ignorar",
                    Sprache.FIN => "Unohda",
                    Sprache.RUS => "Игнорируйте",
                    Sprache.TUR => "Yoksay",
                    Sprache.POL => "Ignorować",
                    _ => dr.ToString()
                },
                DialogResult.Yes => s switch
                {
                    Sprache.DEU => "Ja",
                    Sprache.ENG => "Yes",
                    Sprache.FRA => "Oui",
                    Sprache.ITA => "Sì",
                    Sprache.NLD => "Ja",
                    Sprache.ESP => "Sí",
                    Sprache.POR => "Sim",
                    Sprache.FIN => "Kyllä",
                    Sprache.RUS => "Да",
                    Sprache.TUR => "Evet",
                    Sprache.POL => "Tak",
                    _ => dr.ToString()
                },
                DialogResult.No => s switch
                {
                    Sprache.DEU => "Nein",
                    Sprache.ENG => "No",
                    Sprache.FRA => "Non",
                    Sprache.ITA => "No",
                    Sprache.NLD => "Nee",
                    Sprache.ESP => "No",
                    Sprache.POR => "Não",
                    Sprache.FIN => "Ei",
                    Sprache.RUS => "Нет",
                    Sprache.TUR => "Hayır",
                    Sprache.POL => "Nie",
                    _ => dr.ToString()
                },
                DialogResult.TryAgain => s switch
                {
                    Sprache.DEU => "Erneut versuchen",
                    Sprache.ENG => "Try again",
                    Sprache.FRA => "Réessayer",
                    Sprache.ITA => "Riprova",
                    Sprache.NLD => "Probeer het opnieuw",
                    Sprache.ESP => "Inténtalo de nuevo",
                    Sprache.POR => "Tentar novamente",
                    Sprache.FIN => "Yritä uudelleen",
                    Sprache.RUS => "Попробуйте еще раз",
                    Sprache.TUR => "Tekrar deneyin",
                    Sprache.POL => "Spróbuj ponownie",
                    _ => dr.ToString()
                },
                DialogResult.Continue => s switch
                {
                    Sprache.DEU => "Weiter",
                    Sprache.ENG => "Continue",
                    Sprache.FRA => "Continuer",
                    Sprache.ITA => "Continua",
                    Sprache.NLD => "Ga verder",
                    Sprache.ESP => "Continuar",
                    Sprache.POR => "Continuar",
                    Sprache.FIN => "Jatka",
                    Sprache.RUS => "Продолжить",
                    Sprache.TUR => "Devam et",
                    Sprache.POL => "Kontynuuj",
                    _ => dr.ToString()
                },
                _ => dr.ToString()
            }
        };
        /// <summary>
        /// Pairs the result value with its caption in language s, e.g. DialogResult.Yes with FIN
        /// gives Yes together with "Kyllä".
        /// </summary>
        public static Beschreibungssatz<DialogResult> Dialogtext(this DialogResult dr, Sprache s)
            => new Beschreibungssatz<DialogResult>(dr, dr.ToString(s));
    }
}
