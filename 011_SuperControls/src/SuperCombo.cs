/*
 * Combines a ComboBox, a CheckBox and a Button in one user control whose visible parts, layout and
 * validation depend on the Input type. Text and numbers go through the ComboBox, booleans through
 * the CheckBox, and colors, paths or plain clicks through the Button. Key presses are filtered per
 * type, and on leaving the ComboBox the leave callback runs before EingabeIsFehlerhaft checks the
 * text against NumericRange, path, e-mail, phone or emptiness rules and reports failures to the
 * static Fehlerhandler. Numeric getters and range checks switch to foot or inch parsing when the
 * global imperial mode is on and FactorImperialToSI is "25.4" or "0.3048". Error state and two
 * callback-suppression flags are static, so they are shared by all instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Input;
using System.Collections.Frozen;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Numerics;
using System.Resources;
using System.Runtime;
using System.Security;
using Melmeren;
using SuperControls.Properties;
using static Melmeren.Bool;
using static Melmeren.Schaltzustand;

namespace SuperControls
{
    [Anwendungskontext("ComboBox as TextBox is possible because Down-arrow not displayed when list is empty and DropDownStyle is Simple.*/")]
    public partial class SuperCombo : UserControl
    {
        /// <summary>
        /// Starts as Undef; the Input setter reads it back right after storing it to choose which
        /// child controls to show.
        /// </summary>
        private InputTyp           inputTyp = InputTyp.Undef;
        /// <summary>
        /// Value returned by the numeric getters when parsing fails, so callers compare results
        /// against it to detect a bad entry.
        /// </summary>
        public  const short        FehlerrueckgabeNumeric = -32400;
        /// <summary>
        /// Pair read by CheckBoxx_CheckedChanged: when ad is True the listed controls are visible
        /// while the box is checked, otherwise while it is unchecked; the list stays null until the
        /// first add.
        /// </summary>
        private (Bool ad, List<Control> vids) Checkstatus_abhaengigeSichtbarkeiten;
        /// <summary>
        /// Set by MitRotfarbeMarkieren and cleared by VergesseEingabefehler; ComboBoxx_TextChanged
        /// runs validation on each edit only while this is set.
        /// </summary>
        private bool               _IsMitRotMarkiert;
        private bool               fehlerAufgetreten;
        private bool               hatSuchtaste = true;
        private string             sText;
        private string             OrdnerinhaltBrowsertitel;
        private string             DateiendungFilter;
        private int                eckenradius = 12;
        public  const string       Skipkenner = "SKIP";
        /// <summary>
        /// Static, so one handler receives errors from every SuperCombo; swap it with
        /// FehlerhandlerAustauschen.
        /// </summary>
        private static Eingabehandler Fehlerhandler;
        private Ereignishandler    OnTextChange;
        private Ereignishandler    BeiEingabetasteBzwFokusVerlassen;
        /// <summary>
        /// Reentrancy guard for OnSizeChanged, which sets Size itself and would otherwise recurse
        /// through its own size change.
        /// </summary>
        private bool               SuperCombo_SizeChanged_EventSuspended = false;
        /// <summary>
        /// One-shot suppression shared by all instances: the next text-change or leave callback is
        /// skipped and the flag is then cleared.
        /// </summary>
        public static bool         NaechsterTexteingabeereignisaufrufIgnorieren;
        /// <summary>
        /// Lasting suppression shared by all instances: text-change and leave callbacks stay
        /// skipped until this is reset.
        /// </summary>
        public static bool         TexteingabeereignisseIgnorieren;
        /// <summary>
        /// When true, EingabeIsFehlerhaft returns the stored FehlerAufgetreten without
        /// revalidating, which keeps an error alive while the user edits.
        /// </summary>
        public  bool               AufAktuellemFehlerauftretenBestehen = false;
        /// <summary>
        /// Holds the last instance whose FehlerAufgetreten was set to true; setting it to false on
        /// any instance resets this to null.
        /// </summary>
        public static SuperCombo   ZuletztFehlgeschlagener;
        public  const string       XmlknotenkennerGlobal = "globs";
        public  const string       BeschreibungAdressenkomponente = "desc";
        public  const string       Kurzbezeichnungskenner = "Nr";
        /// <summary>
        /// Evaluates to "globs.Nr".
        /// </summary>
        public  const string       KurzbezeichnungXmlAdresse = XmlknotenkennerGlobal + "." + Kurzbezeichnungskenner;
        /// <summary>
        /// Evaluates to "globs.desc"; a field with this XmlAdresse may contain spaces and pasted
        /// text in folder-name mode.
        /// </summary>
        public  const string       VollnameXmlAdresse = XmlknotenkennerGlobal + "." + BeschreibungAdressenkomponente;
        /// <summary>
        /// Cached height from GetTextBoxHeight; values below 1 mean not yet measured, see
        /// TextBoxHeight.
        /// </summary>
        private int                textBoxHoehe = 0;
        private IContainer         components;
        private ComboBox           ComboBoxx;
        private Button             Taste;
        private CheckBox           CheckBoxx;

        public delegate bool Eingabehandler(SuperCombo inhaber, double minval, double maxval, bool fehlerTratAuf);

        public delegate void Ereignishandler(object o, EventArgs e);

        /// <summary>
        /// Builds the child controls first because every later setting and the Input setter address
        /// ComboBoxx, CheckBoxx and Taste.
        /// </summary>
        public SuperCombo()
        {
            InitializeComponent();
            AutoScroll         = false;
            AutoScrollMargin   = new Size(0, 0);
            AutoScrollMinSize  = Size.Empty;
            // GrowAndShrink together with the height forced in OnSizeChanged keeps the control one
            // text line tall.
            AutoSizeMode       = AutoSizeMode.GrowAndShrink;
            Padding            = new Padding(1, 1, 0, 0);
            _IsMitRotMarkiert  = false;
            OnTextChange       = null;
        }

        /// <summary>
        /// Setting the type switches which children are visible and may retarget the button image,
        /// ComboBox style and layout.
        /// </summary>
        public InputTyp Input
        {
            get
                => inputTyp;
            set
            {
                inputTyp = value;
                // Cases not listed here show the ComboBox and hide the CheckBox but leave the
                // button's visibility and image unchanged.
                switch (inputTyp)
                {
                    case InputTyp.Bool:
                        CheckBoxx.Visible         = true;
                        ComboBoxx.Visible         = false;
                        break;
                    case InputTyp.Button:
                        CheckBoxx.Visible         = ComboBoxx.Visible = false;
                        // Going through HatSuchtaste also calls SuchbuttonChanged, which reruns
                        // the size layout before the button is resized to fill the control.
                        HatSuchtaste              = true;
                        Taste.Visible             = true;
                        Taste.BackgroundImage     = Resources.state_print;
                        Taste.Text                = SText;
                        TasteNeuausrichten();
                        break;
                    case InputTyp.FilePath:
                        // Unlike FolderPath, this keeps the current HatSuchtaste value and only
                        // refreshes the button visibility and layout.
                        SuchbuttonChanged();
                        ComboBoxx.DropDownStyle   = ComboBoxStyle.Simple;
                        Taste.BackgroundImage     = Resources.state_file;
                        break;
                    case InputTyp.FolderPath:
                        HatSuchtaste              = true;
                        SuchbuttonChanged();
                        // Simple style drops the dropdown arrow, so the ComboBox behaves like a
                        // text box beside the browse button.
                        ComboBoxx.DropDownStyle   = ComboBoxStyle.Simple;
                        Taste.BackgroundImage     = Resources.state_folder;
                        break;
                    case InputTyp.Color:
                        Taste.BackgroundImage     = null;
                        ComboBoxx.Visible         = false;
                        // Layout runs while the ComboBox is already hidden, so OnSizeChanged gives
                        // the button the full width and the ComboBox position.
                        OnSizeChanged(EventArgs.Empty);
                        Taste.FlatStyle           = FlatStyle.Flat;
                        break;
                    default:
                        CheckBoxx.Visible         = false;
                        ComboBoxx.Visible         = true;
                        break;
                }
            }
        }

        public Bool EmptyInputOK { get; set; }

        public bool EingabefehlerVerbergen { get; set; }

        public string XmlAdresse { get; set; }

        /// <summary>
        /// Setting the flag also updates the static EingabefehlerAufgetreten and
        /// ZuletztFehlgeschlagener, so the last write from any instance wins.
        /// </summary>
        public bool FehlerAufgetreten
        {
            get
                => fehlerAufgetreten;
            set
            {
                fehlerAufgetreten = value;
                EingabefehlerAufgetreten = value;
                ZuletztFehlgeschlagener = value ? this : null;
            }
        }

        public static bool EingabefehlerAufgetreten { get; private set; }

        /// <summary>
        /// Each set refreshes the button visibility and reruns the size layout so the ComboBox
        /// width makes room for the button or takes it back.
        /// </summary>
        public bool HatSuchtaste
        {
            get
                => hatSuchtaste;
            set
            {
                hatSuchtaste = value;
                SuchbuttonChanged();
            }
        }

        public string SText
        {
            get
                => sText;
            // One string feeds the CheckBox caption, the ComboBox text and the cached field,
            // whatever the Input type.
            set
                => CheckBoxx.Text = ComboBoxx.Text = sText = value;
        }

        /// <summary>
        /// Expected form "min;max", for example "-5;20"; parsed by RangeExists on each check.
        /// </summary>
        public string NumericRange { get; set; }

        /// <summary>
        /// Only "25.4" (inch) and "0.3048" (foot) are recognised by the imperial helpers; it is
        /// also parsed as the divisor for range bounds in imperial mode.
        /// </summary>
        public string FactorImperialToSI { get; set; }

        public static bool Imperialeinheiten
            => BamGlo.Imperialeinheiten;

        private int EffektivesEckenradius
            => GrafikMgr.EffektivesAbrundeckenradius(Size, Eckenradius, DeviceDpi);

        /// <summary>
        /// Each change repaints and reapplies the clipping region so the new radius is visible
        /// right away.
        /// </summary>
        private int Eckenradius
        {
            get
                => eckenradius;
            set
            {
                eckenradius = value;
                Invalidate();
                ApplyRoundedRegion();
            }
        }

        /// <summary>
        /// The general path rule is checked first; only BamFolderName fields then also test each
        /// character of the location-name part against the folder-name blacklist, with space and
        /// paste exempted for the "globs.desc" field. A null feld skips the extra test.
        /// </summary>
        public static bool IsGueltigeSystempfadkomponente(ReadOnlySpan<char> pathComponent, SuperCombo feld)
        {
            if (!SystempfadMgr.IsGueltig(pathComponent, false, out _, out ReadOnlySpan<char> dateisystemOrtsname))
                return false;

            if (feld is null || feld.Input != InputTyp.BamFolderName)
                return true;

            foreach (char probe in dateisystemOrtsname)
                if (!IsBamOrdnernamenzeichenAusnahmefall(probe, feld)
                    && SystempfadMgr.UngueltigeZeichen.BamOrdnernameSet.Contains(probe))
                    return false;
                
            return true;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool Skip(out string tagString)
        {
            tagString = Tag is not null ? Tag.ToString() : string.Empty;
            return tagString == Skipkenner;
        }

        public bool CheckBoxxChecked()
            => CheckBoxx.Checked;

        /// <summary>
        /// SelectedIndex -1 means nothing is selected, so the default is returned instead of an
        /// item.
        /// </summary>
        public object SelectedItem(object defaultreturn = null)
        {
            if (ComboBoxx.SelectedIndex <= -1)
                return defaultreturn;
            return ComboBoxx.SelectedItem;
        }

        /// <summary>
        /// Returns the default as well when the selected item is of another type.
        /// </summary>
        public T SelectedItem<T>(T defaultreturn = default)
        {
            object ret = SelectedItem();
            return ret is T ai ? ai : defaultreturn;
        }

        public Melmeren.Index ComboBoxSelectedIndex()
            => (Melmeren.Index)ComboBoxx.SelectedIndex;

        /// <summary>
        /// An index past the end is reset to 0, e.g. 5 with 3 items selects item 0; with no items
        /// two message boxes appear and the selection is left alone. Negative indexes go straight
        /// to the ComboBox.
        /// </summary>
        public void SetzeComboboxIndex(int index)
        {
            if (ComboBoxx.Items.Count <= index)
            {
                if (ComboBoxx.Items.Count == 0)
                {
                    MessageBox.Show( $"Conceptional error in {nameof(SuperCombo)}" + "::"
                                   + "SetEnum \n"
                                   + $"Element: '{XmlAdresse:S}' \n"
                                   + $"Use {nameof(SuperCombo)}::SetStrList to populate list");
                    MessageBox.Show($"items count {ComboBoxx.Items.Count.ToString():d}");
                    return;
                }
                index = 0;
            }
            ComboBoxx.SelectedIndex = index;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public Melmeren.Index ComboboxIndexOf<T>(T gesucht)
            where T : IEquatable<T>
        {
            var liste = ComboBoxx.Items;
            for (int i = 0; i < liste.Count; ++i)
            {
                var element = liste[i];
                if (element is T t && t.Equals(gesucht))
                    return (Melmeren.Index)i;
            }
            return Melmeren.Index.DefaultUngueltig();
        }

        /// <summary>
        /// Calls BetaetigbarkeitNachHaken only when the checked state and Enabled differ.
        /// </summary>
        public void KontrolliereBetaetigbarkeitNachHaken()
        {
            var anhaken = CheckBoxx.Checked;
            if (anhaken != Enabled)
                BetaetigbarkeitNachHaken(anhaken);
        }

        public void BetaetigbarkeitNachHaken(bool anhaken)
        {
            // Sets Enabled and the check mark to the same value in one step.
            Enabled = CheckBoxx.Checked = anhaken;
        }

        public void SetCheckState(bool ischecked)
            => CheckBoxx.Checked = ischecked;

        public CheckState CheckState()
            => CheckBoxx.CheckState;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static T SetNumericComboDefault<T>(SuperCombo sc, bool imperial, T defaultOrNaN)
            where T : IFloatingPointIeee754<T>
        {
            return SetzeComboboxDefaultwert<T, T>(sc, imperial, defaultOrNaN);
        }

        /// <summary>
        /// Stretches the button over the whole control, as used in Button mode.
        /// </summary>
        public void TasteNeuausrichten()
            => Taste.Bounds = new Rectangle(0, 0, Width, Height);

        public ComboBoxStyle DropDownStyle
        {
            get
                => ComboBoxx.DropDownStyle;
            // Any style other than Simple also makes the ComboBox flat.
            set
            {
                ComboBoxx.DropDownStyle = value;
                if (value != ComboBoxStyle.Simple)
                    ComboBoxx.FlatStyle = FlatStyle.Flat;
            }
        }

        private void SetzeTastenhintergrundbild()
            => Taste.BackgroundImage = Resources.state_normal;

        public Color Tastenhintergrundfarbe()
            => Taste.BackColor;

        public void SetzeTastenaussehen(in Color hintergrund, FlatStyle flachstil = FlatStyle.Flat)
        {
            Taste.FlatStyle = flachstil;
            Taste.BackColor = hintergrund;
        }

        /// <summary>
        /// Converts the packed RGB bits through BamFarben.FromBitmasksOfRGB and applies the default
        /// flat style.
        /// </summary>
        internal void SetzeTastenaussehen(int bitsHintergrundsRGB)
        {
            var farbe = BamFarben.FromBitmasksOfRGB(bitsHintergrundsRGB);
            SetzeTastenaussehen(in farbe);
        }

        /// <summary>
        /// Enabled is forced on so the red marking shows and the field can be corrected.
        /// </summary>
        public void MitRotfarbeMarkieren()
        {
            Enabled = true;
            ComboBoxx.BackColor = Color.Red;
            _IsMitRotMarkiert = true;
        }

        /// <summary>
        /// Reads the color itself, so it can differ from _IsMitRotMarkiert if BackColor was changed
        /// elsewhere.
        /// </summary>
        public bool IsRedMarked()
            => ComboBoxx.BackColor == Color.Red;

        /// <summary>
        /// Resets to the control's own BackColor made fully opaque, tells the static handler the
        /// error is gone, and drops the sticky error.
        /// </summary>
        public void VergesseEingabefehler()
        {
            var standardfarbe = BackColor;
            ComboBoxx.BackColor
                = standardfarbe.TransparenzErsetzt(255);
            _IsMitRotMarkiert = false;
            Fehlerhandler?.Invoke(this, 0, 0, false);
            FehlerAufgetreten = false;
            AufAktuellemFehlerauftretenBestehen = false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void ComboBoxElementenErneutSetzen<T>( T selectedValue
                                                     , ReadOnlySpan<T> comboBoxItems = default)
            where T : IEquatable<T>
        {
            if (comboBoxItems.Length > 0)
            {
                ComboBoxx.BeginUpdate();
                ComboBoxx.Items.Clear();
                int updateAnSelectedIndex = -1;
                for (int i = 0; i < comboBoxItems.Length; i++)
                {
                    var item = comboBoxItems[i];
                    ComboBoxx.Items.Add(item);
                    if (updateAnSelectedIndex == -1 && item.Equals(selectedValue))
                        updateAnSelectedIndex = i;
                }
                if (updateAnSelectedIndex > -1)
                    ComboBoxx.SelectedIndex = updateAnSelectedIndex;
                ComboBoxx.EndUpdate();
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void ComboBoxElementenErneutSetzen<T>(IList<T> comboBoxItems)
        {
            if (comboBoxItems != null)
            {
                ComboBoxx.BeginUpdate();
                ComboBoxx.Items.Clear();
                for (int i = 0; i < comboBoxItems.Count; i++)
                    ComboBoxx.Items.Add(comboBoxItems[i]);
                ComboBoxx.EndUpdate();
            }
        }

        /// <summary>
        /// A null array becomes an empty span, so the list stays as it was while the text is still
        /// updated.
        /// </summary>
        public void SetzeGanzzahl<T>(T selectedValue, T[] comboBoxItems = null)
            where T : IBinaryInteger<T>
        {
            ComboBoxElementenErneutSetzen(selectedValue, new ReadOnlySpan<T>(comboBoxItems));
            SText = selectedValue.ToString();
        }

        public void SetzeZahl<T>(T selectedValue, Span<T> comboBoxItems = default)
            where T : IFloatingPoint<T>
        {
            ComboBoxElementenErneutSetzen(selectedValue, comboBoxItems);
            SText = Zahlen_.ToStringEN(selectedValue);
        }

        /// <summary>
        /// Same as the overload above, with anzahlNkommast passed to the formatter.
        /// </summary>
        public void SetzeZahl<T>(T selectedValue, byte anzahlNkommast, Span<T> comboBoxItems = default)
            where T : IFloatingPoint<T>
        {
            ComboBoxElementenErneutSetzen(selectedValue, comboBoxItems);
            SText = Zahlen_.ToStringEN(selectedValue, anzahlNkommast);
        }

        public void ComboBoxErneutSetzen<T>(T selectedValue, ReadOnlySpan<T> comboBoxItems = default)
            where T : IEquatable<T>
        {
            ComboBoxElementenErneutSetzen(selectedValue, comboBoxItems);
            SText = selectedValue.ToString();
        }

        /// <summary>
        /// In imperial mode a length field is parsed as feet or inches; otherwise int.TryParse with
        /// the current culture is used, and failure yields FehlerrueckgabeNumeric.
        /// </summary>
        public int GetInt()
        {
            if (IsImperialIntLaengenfeld(Imperialeinheiten, out var to_int_si_units))
                return to_int_si_units(ComboBoxx.Text, FehlerrueckgabeNumeric);
            if (!int.TryParse(ComboBoxx.Text, out int i))
                return FehlerrueckgabeNumeric;
            return i;
        }

        /// <summary>
        /// Ignores the imperial mode switch: "25.4" parses total inches, any other factor,
        /// including null, parses total feet.
        /// </summary>
        public double GetImperialLenInt()
            => FactorImperialToSI == "25.4"
             ? FootInchFractionSys.IntParseTotalInch(ComboBoxx.Text, FehlerrueckgabeNumeric)
             : FootInchFractionSys.IntParseTotalFoot(ComboBoxx.Text, FehlerrueckgabeNumeric);

        /// <summary>
        /// The fallback is used both by the imperial parser and by Zahlen_.TryParse.
        /// </summary>
        public double GetDBL(double defaultreturn = FehlerrueckgabeNumeric)
        {
            if (IsImperialDblLaengenfeld<double>(Imperialeinheiten, out var laengenwertRechner))
                return laengenwertRechner(ComboBoxx.Text, defaultreturn);
            return !Zahlen_.TryParse(ComboBoxx.Text, out double wert) ? defaultreturn : wert;
        }

        public double GetImperialLenDBL()
            => FactorImperialToSI == "25.4"
             ? FootInchFractionSys.ParseTotalInch<double>(ComboBoxx.Text, FehlerrueckgabeNumeric)
             : FootInchFractionSys.ParseTotalFoot<double>(ComboBoxx.Text, FehlerrueckgabeNumeric);

        /// <summary>
        /// The imperial variant always parses inches, whatever FactorImperialToSI says; the metric
        /// one uses Zahlen_.Parse with the error value.
        /// </summary>
        public static Func<SuperCombo, double> GetLaengenwertRechnerInBasiseinheit(bool imperial)
            => imperial
             ? sc => FootInchFractionSys.ParseTotalInch<double>(sc.ComboBoxx.Text, FehlerrueckgabeNumeric)
             : sc => Zahlen_.Parse<double>(sc.ComboBoxx.Text, FehlerrueckgabeNumeric);

        /// <summary>
        /// A selected Rundstahlmasz item wins over the text and returns its Dmsr directly.
        /// </summary>
        public float GetFLT()
        {
            if (ComboBoxx.SelectedItem is Rundstahlmasz v01)
                return v01.Dmsr;
            if (IsImperialDblLaengenfeld<float>(Imperialeinheiten, out var laengenwertRechner))
                return laengenwertRechner(ComboBoxx.Text, FehlerrueckgabeNumeric);
            return !Zahlen_.TryParse(ComboBoxx.Text, out float i) ? FehlerrueckgabeNumeric : i;
        }

        public string ComboboxText()
            => ComboBoxx.Text;

        /// <summary>
        /// Bool gives the check state through ToBinaryNumStr and Color gives the button color as an
        /// HTML color string; all other types return the raw ComboBox text.
        /// </summary>
        public string StringBzwComboboxText()
        {
            switch (Input)
            {
                case InputTyp.Bool:
                    return CheckBoxx.Checked.ToBinaryNumStr();
                case InputTyp.Color:
                    return System.Drawing.ColorTranslator.ToHtml(Taste.BackColor);
                default:
                    return ComboBoxx.Text;
            }
        }

        public int ComboboxItemsCount()
            => ComboBoxx.Items.Count;

        public void AddComboBoxItem(object item)
            => ComboBoxx.Items.Add(item);

        /// <summary>
        /// Title and filter are only stored here and are used by the browse dialog in
        /// Suchbutton_Click.
        /// </summary>
        public void SetFilePath(string filepath, string title = null, string filter = null)
        {
            ComboBoxx.Text = filepath;
            OrdnerinhaltBrowsertitel = title;
            DateiendungFilter = filter;
        }

        public void SetFolder(string folderpath, string title = null)
        {
            ComboBoxx.Text = folderpath;
            OrdnerinhaltBrowsertitel = title;
        }

        /// <summary>
        /// Takes a ref to the tuple field so the lazily created list is stored in the field itself
        /// rather than in a copy.
        /// </summary>
        public void AddCheckstatus_abhaengigeSichtbarkeitselement(params ReadOnlySpan<Control> betroffenen)
        {
            ref var vids = ref Checkstatus_abhaengigeSichtbarkeiten.vids;
            vids ??= [];
            Checkstatus_abhaengigeSichtbarkeiten.vids.AddRange(betroffenen);
        }

        /// <summary>
        /// Reruns layout because the ComboBox width depends on whether the button is visible.
        /// </summary>
        private void SuchbuttonChanged()
        {
            Taste.Visible = HatSuchtaste;
            OnSizeChanged(EventArgs.Empty);
        }

        public void BeginUpdate()
            => ComboBoxx.BeginUpdate();

        public void EndUpdate()
            => ComboBoxx.EndUpdate();

        public void SetFocus()
            => ComboBoxx.Focus();

        /// <summary>
        /// Splits XmlAdresse at dots, searching from index 1 so a leading dot is not a separator.
        /// "a.b.c" gives element a, differentiator b and attribute c; "globs.Nr" gives element
        /// globs and attribute Nr with the passed differentiator; with no dot the whole text is the
        /// attribute. Text after a third dot stays in the attribute, e.g. "a.b.c.d" gives "c.d".
        /// </summary>
        public XmlElementknotenkenner XmlAdressenkomponenten((string knotennamesvetter
                                                              , string differenzierAttribut) knotennamesvetterDifferenzierAttribut
                                                            , out ReadOnlySpan<char> xmlAttributname)
        {
            // Without an address the attribute is empty and the default node identifier is
            // returned.
            if (XmlAdresse is null)
            {
                xmlAttributname = [];
                return default;
            }
            var adresszeichenkette       = XmlAdresse.AsSpan();
            int idxErsterPunkt           = XmlAdresse.IndexOf('.', 1);
            if (idxErsterPunkt == -1)
            {
                xmlAttributname = adresszeichenkette;
                return new XmlElementknotenkenner(default
                                                , knotennamesvetterDifferenzierAttribut.knotennamesvetter.AsSpan()
                                                , knotennamesvetterDifferenzierAttribut.differenzierAttribut.AsSpan(), true);
            }
            int idxZweiterPunkt         = XmlAdresse.IndexOf('.', idxErsterPunkt + 1);
            if (idxZweiterPunkt == -1)
            {
                xmlAttributname         = adresszeichenkette[(idxErsterPunkt + 1)..];
                return new XmlElementknotenkenner(adresszeichenkette[ ..idxErsterPunkt]
                                                , knotennamesvetterDifferenzierAttribut.knotennamesvetter.AsSpan()
                                                , knotennamesvetterDifferenzierAttribut.differenzierAttribut.AsSpan(), true);
            }
            xmlAttributname             = adresszeichenkette[(idxZweiterPunkt + 1)..];
            return new XmlElementknotenkenner( adresszeichenkette[ ..idxErsterPunkt]
                                             , knotennamesvetterDifferenzierAttribut.knotennamesvetter.AsSpan()
                                             , adresszeichenkette[(idxErsterPunkt + 1)..idxZweiterPunkt]
                                             , true);
        }

        private void ComboBoxx_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The button's meaning follows Input: Button does nothing here, Color opens a color
        /// picker, FilePath and FolderPath open browse dialogs seeded with the current text, and
        /// other types only reset the button image.
        /// </summary>
        private void Suchbutton_Click(object sender, EventArgs e)
        {
            if (Input == InputTyp.Button)
                return;
            if (Input == InputTyp.Color)
            {
                // The dialog starts at the current button color; the color is changed only when
                // the user confirms.
                using var colorDialog = new ColorDialog
                {
                    Color = Taste.BackColor
                };
                if (colorDialog.ShowDialog() == DialogResult.OK)
                    Taste.BackColor = colorDialog.Color;
            }
            else if (Input == InputTyp.FilePath)
            {
                using OpenFileDialog openFileDialog = new()
                {
                    AddExtension = true
                  , FileName = ComboBoxx.Text
                  , Filter = DateiendungFilter
                  , Title = OrdnerinhaltBrowsertitel
                };
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                    ComboBoxx.Text = openFileDialog.FileName;
            }
            else if (Input == InputTyp.FolderPath)
            {
                using FolderBrowserDialog folderBrowserDialog = new()
                {
                    Description = OrdnerinhaltBrowsertitel
                  , InitialDirectory = ComboBoxx.Text
                };
                if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                    ComboBoxx.Text = folderBrowserDialog.SelectedPath;
            }
            else
            {
                SetzeTastenhintergrundbild();
            }
        }

        /// <summary>
        /// Only Simple-style fields that are not Bool get rounded clipping; in Color mode the
        /// button is clipped because it covers the field.
        /// </summary>
        private void ApplyRoundedRegion()
        {
            if ((ComboBoxx.DropDownStyle == ComboBoxStyle.Simple) && (Input != InputTyp.Bool))
            {
                if (Input == InputTyp.Color)
                    Abrundrechteck.SetzeAbgerundeteRegion(Taste, Eckenradius);
                else
                    Abrundrechteck.SetzeAbgerundeteRegion(ComboBoxx, Eckenradius);
            }
        }

        /// <summary>
        /// The region depends on the size, so it is rebuilt after every resize.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            ApplyRoundedRegion();
        }

        /// <summary>
        /// Draws a highlight-colored rounded outline for Simple-style, non-Bool fields. In Color
        /// mode it is drawn only when the button color matches the parent background, and the shape
        /// is then filled with that color.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            var tastenfarbe = Taste.BackColor;
            if ((ComboBoxx.DropDownStyle != ComboBoxStyle.Simple)
                || (Input == InputTyp.Bool)
                || (Input == InputTyp.Color && !tastenfarbe.Matches(Parent.BackColor)))
                return;
            Rectangle rectangle
                = new(0, 0, Width, Height);
            using var pfad = Abrundrechteck.Pfad(rectangle.Width, rectangle.Height
                                                , EffektivesEckenradius, rectangle.X, rectangle.Y);
            using var pen = new Pen(SystemColors.Highlight);
            e.Graphics.DrawPath(pen, pfad);
            if (Input == InputTyp.Color)
            {
                using SolidBrush brush = new(Taste.BackColor);
                e.Graphics.FillPath(brush, pfad);
            }
        }

        [Ermittlung("Sofern AutoScaleMode == Font, wird die Height anhand der Height "
                  + "(bzw. der Höhe irgendeines schriftgrad-abhängigen Steuerelements) angepasst.")]
        protected override void OnSizeChanged(EventArgs e)
        {
            // A nested call caused by the Size assignment below only clears the guard and returns,
            // so the layout runs once per outer change.
            if (SuperCombo_SizeChanged_EventSuspended)
            {
                SuperCombo_SizeChanged_EventSuspended = false;
            }
            else
            {
                SuperCombo_SizeChanged_EventSuspended = true;
                //Detail: Mit der Bezeichnung "Size" dürfte stets die Elementbreite gemeint sein, nicht z.B. eine Schriftgröße.
                Size                          = new(Size.Width, TextBoxHeight);
                var size                      = Size;
                if (HatSuchtaste && Input != InputTyp.Color)
                    size.Width               -= Taste.Width + (Taste.Width / 5);
                ComboBoxx.Size                = size;
                CheckBoxx.Size                = ComboBoxx.Size;
                // The ComboBox may settle at its own height, so the outer height is matched to it;
                // the guard is set again to absorb that nested call.
                if (Size.Height - ComboBoxx.Height != 0)
                {
                    SuperCombo_SizeChanged_EventSuspended = true;
                    Size                      = new Size(Width, ComboBoxx.Height);
                }
                // In Color mode the button takes the ComboBox position and the computed size.
                if (Input == InputTyp.Color)
                {
                    Taste.Location            = ComboBoxx.Location;
                    Taste.Size                = size;
                }
                // On high-DPI screens the image is scaled up by the smaller of the width and
                // height ratios, e.g. a 46x46 button with a 23x23 image gives factor 2; factors of
                // 1 or less leave the image as is.
                if (HatSuchtaste && Taste.BackgroundImage is not null
                    && DeviceDpi > 96 && WinformSteuerelementeMgr.BamApplicationHighDpiModeIsSet())
                {
                    float skalenfaktor = MathF.Min((float)Taste.Width / (float)Taste.BackgroundImage.Width
                                                 , (float)Taste.Height / (float)Taste.BackgroundImage.Height);
                    if (skalenfaktor > 1)
                        Taste.BackgroundImage = Taste.BackgroundImage.Skaliertes(skalenfaktor);
                }
                // The base event is raised only after the children are laid out, and then the
                // guard is released.
                base.OnSizeChanged(e);
                SuperCombo_SizeChanged_EventSuspended = false;
            }
        }

        /// <summary>
        /// Takes 6 as the base padding for FixedSingle and 7 for all other border styles, then
        /// scales it to the given DPI with GrafikMgr.SkalierenDPI.
        /// </summary>
        public static int GetTextBoxVerticalPadding(BorderStyle borderStyle, int dpi)
        {
            int GetBaseTextBoxVerticalPadding(BorderStyle borderStyle)
            {
                int verticalPadding;
                switch (borderStyle)
                {
                    case BorderStyle.Fixed3D:
                        verticalPadding = 7;
                        break;
                    case BorderStyle.FixedSingle:
                        verticalPadding = 6;
                        break;
                    case BorderStyle.None:
                        verticalPadding = 7;
                        break;
                    default:
                        verticalPadding = 7;
                        break;
                }
                return verticalPadding;
            }
            return GrafikMgr.SkalierenDPI(GetBaseTextBoxVerticalPadding(borderStyle), dpi);
        }

        /// <summary>
        /// Measured once on first use with the current font, border style and DPI, then returned
        /// from the cache.
        /// </summary>
        private int TextBoxHeight
        {
            get
            {
                if(textBoxHoehe < 1)
                    textBoxHoehe = GetTextBoxHeight(Font, BorderStyle, DeviceDpi);
                return textBoxHoehe;
            }
        }

        /// <summary>
        /// Measures a temporary single-line auto-sized TextBox and adds a fixed 3 pixels.
        /// </summary>
        private static int ZweiteBesteBisherGetTextBoxHeight(Font font, BorderStyle borderStyle)
        {
            using TextBox textBox = new()
            {
                Text = "0",
                Font = font
            };
            textBox.BorderStyle = borderStyle;
            textBox.Multiline = false;
            textBox.AutoSize = true;
            return textBox.Height + 3;
        }

        /// <summary>
        /// Measures a temporary single-line auto-sized TextBox with the given font and border
        /// style, then adds 1 scaled to the DPI by GrafikMgr.SkalierenDPI.
        /// </summary>
        private static int GetTextBoxHeight(Font font, BorderStyle borderStyle, int dpi)
        {
            int deviceDpiHinzu = GrafikMgr.SkalierenDPI(1, dpi);
            using TextBox t = new()
            {
                Text = "0",
                Font = font
            };
            t.BorderStyle = borderStyle;
            t.Multiline = false;
            t.AutoSize = true;
            return t.Height + deviceDpiHinzu;
        }

        private void SuperCombo_Load(object sender, EventArgs e)
        { }

        /// <summary>
        /// Expects sender to be a child control of a SuperCombo; a sender that is not a Control
        /// throws, and a parent of another type yields null.
        /// </summary>
        public static SuperCombo EreignisaufruferAlsSuperCombo(object sender)
            => ((sender as Control).Parent) as SuperCombo;

        /// <summary>
        /// Backspace always passes. Int, Dbl and PhoneStr accept only their character sets; path
        /// types block invalid path characters unless pasting; other types pass everything except
        /// Enter. Enter is swallowed and, if a callback is set, triggers the Enter/leave callback.
        /// </summary>
        private void ComboBoxx_KeyPress(object sender, KeyPressEventArgs e)
        {
            char charPressed = e.KeyChar;
            if (charPressed == '\b')
                return;
            SuperCombo probefeld = EreignisaufruferAlsSuperCombo(sender);
            FrozenSet<char> erlaubteZeichen = null;
            switch (probefeld.Input)
            {
                case InputTyp.Int:
                    erlaubteZeichen = CharExts.Integerzeichen;
                    break;
                case InputTyp.Dbl:
                    erlaubteZeichen = Zahlen_.Gleitkommazahlzeichen;
                    break;
                case InputTyp.PhoneStr:
                    erlaubteZeichen = Kontaktdaten.Telefonnummernzeichen;
                    break;
                case InputTyp.FilePath:
                case InputTyp.FolderPath:
                case InputTyp.BamFolderName:
                    // Pasting is exempt so that clipboard text is not rejected character by
                    // character here.
                    if (!IsEinfuegenAusZwischenablage(charPressed)
                        && SystempfadMgr.UngueltigeZeichen.FuerPfadBisOrtsname.Contains(charPressed))
                        e.Handled = true;
                    if (probefeld.Input == InputTyp.BamFolderName
                        && !IsBamOrdnernamenzeichenAusnahmefall(charPressed, this)
                        && SystempfadMgr.UngueltigeZeichen.BamOrdnernameSet.Contains(charPressed))
                        e.Handled = true;
                    // Path types never reach the Enter handling below.
                    return;
                default:
                    // For free-text types only Enter goes on; it is then swallowed below because
                    // no allowed set exists.
                    if (charPressed != '\r')
                        return;
                    break;
            }
            if ((erlaubteZeichen is not null) && erlaubteZeichen.Contains(charPressed))
            {
                return;                    // Eingabe also wird akzeptiert
            }

            // Numeric fields in imperial length mode also accept the extra foot/inch notation
            // characters.
            if (probefeld.Input.IsNumeric() && IsImperialLaengenfeld()
                && Melmeren.FootInchFractionSys.ExtraLaengenmaszzeichen.Contains(charPressed))
                return;
            // wenn es ein Zeichen gibt, das nicht überall erlaubt ist:
            e.Handled = true;                // Zeichen wird im Control unterdrückt
            if (('\r' == charPressed) && (BeiEingabetasteBzwFokusVerlassen is not null))
                DoBeiEingabetasteBzwFokusVerlassen(sender, e);
        }

        /// <summary>
        /// True only for character code 22 typed while Control alone is held.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool IsEinfuegenAusZwischenablage(char probe)
            => probe == (char)22 && Control.ModifierKeys == Keys.Control;

        /// <summary>
        /// Only the field whose XmlAdresse is "globs.desc" gets this exception, and only for a
        /// space or pasted text.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool IsBamOrdnernamenzeichenAusnahmefall(char probe, SuperCombo probefeld)
            => probefeld.XmlAdresse == VollnameXmlAdresse
               && (probe == ' ' || IsEinfuegenAusZwischenablage(probe));
                
        public bool EingabeIsFehlerhaft()
            => EingabeIsFehlerhaft(out _, out _);

        /// <summary>
        /// Reports whether the current entry breaks the rules of its Input type, with the allowed
        /// numeric range in minval and maxval for range errors (0 otherwise). Each call first
        /// resets FehlerAufgetreten, which also updates the static error members.
        /// </summary>
        public bool EingabeIsFehlerhaft(out double minval, out double maxval)
        {
            // A sticky error is returned unchanged, without reading the text again.
            if (AufAktuellemFehlerauftretenBestehen)
            {
                minval = maxval = 0;
                return FehlerAufgetreten;
            }
            FehlerAufgetreten = false;
            string eingabewert = StringBzwComboboxText();
            switch (Input)
            {
                case InputTyp.Int:
                case InputTyp.Dbl:
                    FehlerAufgetreten = RangeNichtEingehalten(eingabewert, out minval, out maxval);
                    return FehlerAufgetreten;
                // The flag was just reset, so a Bool field is never in error.
                case InputTyp.Bool:
                    minval = maxval = 0.0;
                    return FehlerAufgetreten;
                // Text that does not parse as Rundstahlmasz is not an error here; only a parsed
                // diameter outside NumericRange is.
                case InputTyp.RebarStr:
                    minval = maxval = 0;
                    FehlerAufgetreten = Rundstahlmasz.TryParse(eingabewert, out var rsm)
                                        && RangeNichtEingehalten(rsm.Dmsr, out minval, out maxval);
                    return FehlerAufgetreten;
                case InputTyp.Str:
                    // Empty text is an error only when EmptyInputOK is explicitly False.
                    FehlerAufgetreten = (EmptyInputOK == Melmeren.Bool.False) && eingabewert.Length == 0;
                    break;
                case InputTyp.EmailStr:
                    // An empty e-mail is accepted; any other text must pass EMail.IsGueltig.
                    if (string.IsNullOrEmpty(eingabewert))
                        FehlerAufgetreten = false;
                    else
                        FehlerAufgetreten = !EMail.IsGueltig(eingabewert);
                    break;
                case InputTyp.BamFolderName:
                    // Invalid path characters or, when EmptyInputOK is False, empty text mark the
                    // entry as wrong.
                    FehlerAufgetreten = !IsGueltigeSystempfadkomponente(eingabewert.AsSpan(), this)
                                        || (EmptyInputOK == Melmeren.Bool.False) && eingabewert.Length == 0;
                    break;
                case InputTyp.FolderPath:
                case InputTyp.FilePath:
                    FehlerAufgetreten
                        = !IsGueltigeSystempfadkomponente(eingabewert.AsSpan(), this);
                    break;
                case InputTyp.PhoneStr:
                    FehlerAufgetreten
                        = !Kontaktdaten.IsGueltigeTelefonnummer(eingabewert, true);
                    break;
                default:
                    FehlerAufgetreten = RangeNichtEingehalten(eingabewert, out minval, out maxval);
                    return FehlerAufgetreten;
            }
            minval = maxval = 0;
            return FehlerAufgetreten;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private bool RangeNichtEingehalten(string eingabewert, out double minval, out double maxval)
        {
            if (!RangeExists(out minval, out maxval)
                || ((EmptyInputOK == Melmeren.Bool.True) && eingabewert == string.Empty))
                return false;
            double value;
            // Imperial length fields are read as total feet or total inches; others through
            // Zahlen_.TryParse.
            if (IsImperialLaengenfeld(out bool fuss))
            {
                if (fuss)
                {
                    value = FootInchFractionSys.ParseTotalFoot<double>(eingabewert, double.NaN);
                    if (double.IsNaN(value))
                        return true;
                }
                else if (!FootInchFractionSys.TryParseTotalInch(eingabewert, out value))
                    return true;
            }
            else
            {
                if (!Zahlen_.TryParse(eingabewert, out value))
                    return true;
            }
            return RangeNichtEingehaltenRef(value, ref minval, ref maxval);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private bool RangeNichtEingehalten(double wert, out double minval, out double maxval)
        {
            if (!RangeExists(out minval, out maxval))
                return false;
            return RangeNichtEingehaltenRef(wert, ref minval, ref maxval);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private bool RangeNichtEingehaltenRef(double wert, ref double minval, ref double maxval)
        {
            if (Imperialeinheiten)
            {
                if (!double.TryParse(FactorImperialToSI
                                   , NumberStyles.Any
                                   , BamGlo.InvariantCulture.NumberFormat, out double factor))
                    factor = 1;
                minval /= factor;
                maxval /= factor;
                if (minval > maxval)
                    (minval, maxval) = (maxval, minval);
            }
            return (wert < minval) || (wert > maxval);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool RangeExists(out double minval, out double maxval)
        {
            minval = maxval = 0;
            ReadOnlySpan<char> bereichsdefinition = NumericRange.AsSpan();
            if (bereichsdefinition.Length == 0)
                return false;
            int seppos = bereichsdefinition.IndexOf(';');
            if (seppos < 0)
                return false;
            Span<char> eingabezeichenkette = stackalloc char[bereichsdefinition.Length];
            bereichsdefinition.CopyTo(eingabezeichenkette);
            return Zahlen_.TryParse(eingabezeichenkette[(seppos + 1)..], out maxval)
                   && Zahlen_.TryParse(eingabezeichenkette[..seppos], out minval);
        }

        /// <summary>
        /// Handler for the ComboBox event: clears the sticky error, stops if the general check
        /// already fails, then tests the postal code. A valid code clears the error; an invalid one
        /// shows a message, marks the error sticky and puts focus back on the field.
        /// </summary>
        public static void UngueltigePostleitnummerMelden(object sender, EventArgs e)
        {
            // Keeping the error sticky lets later validation calls return it until this handler
            // runs again.
            void EingabefehlerHinweisen(SuperCombo eingabefeld, string meldung, string titel)
            {
                MsgBox.InformError(meldung, titel);
                eingabefeld.FehlerAufgetreten = true;
                eingabefeld.AufAktuellemFehlerauftretenBestehen = true;
                eingabefeld.Focus();
            }
            SuperCombo sc = EreignisaufruferAlsSuperCombo(sender);
            if (sc is null)
                return;
            sc.AufAktuellemFehlerauftretenBestehen = false;
            if (sc.EingabeIsFehlerhaft())
                return;
            if (Kontaktdaten.IsGueltigePostleitnummer(sc.ComboboxText().Identity(out string kriterium), true))
                sc.VergesseEingabefehler();
            else
                EingabefehlerHinweisen(sc, BamSprache.Uebersetzung(1180, "Ungültiger Wert!") + Environment.NewLine
                                                                                            + kriterium, BamSprache.Uebersetzung(107, "PLZ"));
        }

        /// <summary>
        /// Warns when the text exceeds maxLaenge and, if ggfTrimmen is set, cuts it to that length,
        /// e.g. "abcdefg" with 5 becomes "abcde". When the whitespace check is True and the text
        /// starts or ends with a space, it warns and trims whitespace from both ends.
        /// </summary>
        public void CheckTextfeldZeichenlaenge(int maxLaenge
                                              , string textfeldname
                                              , bool ggfTrimmen = false
                                              , Melmeren.Bool umschliessenderLeerraumKontrollieren = False)
        {
            string zuPruedeneszeichenfolge = ComboBoxx.Text;
            if (zuPruedeneszeichenfolge.Length > maxLaenge)
            {
                const int textBaustein        = 1737;
                ReadOnlySpan<int> argumente   = [zuPruedeneszeichenfolge.Length, maxLaenge];
                Zahlzeichenformatierdaten zzf = new();
                MessageBox.Show(BamSprache.Uebersetzung(textBaustein, argumente, ref zzf)
                              , textfeldname, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                if (ggfTrimmen)
                {
                    ComboBoxx.Text = zuPruedeneszeichenfolge.Substring(startIndex: 0, maxLaenge);
                    // Re-reads the text so the whitespace check below works on the cut value.
                    zuPruedeneszeichenfolge = ComboBoxx.Text;
                }
            }
            if ((umschliessenderLeerraumKontrollieren == True)
                && zuPruedeneszeichenfolge.AsSpan().StartetOrEndetMit(' '))
            {
                const int hinweisbaustein = 1897;
                Zeichenfolge leerzeichenmeldung = new("\" \"");
                ReadOnlySpan<Zeichenfolge> hinweiseelemente = [leerzeichenmeldung];
                MsgBox.Warn(BamSprache.Uebersetzung(hinweisbaustein, hinweiseelemente) + Environment_.NewLine2 + "Trimmed off"
                          , textfeldname);
                ComboBoxx.Text = zuPruedeneszeichenfolge.Trim();
            }
        }

        /// <summary>
        /// Returns null when no enclosing TabPage exists or the page has no parent.
        /// </summary>
        public TabControl GetParentTab()
        {
            TabPage parent_tabpage = GetParentTabPage();
            return parent_tabpage is null
                 ? null
                 : (TabControl)parent_tabpage.Parent;
        }

        /// <summary>
        /// Walks up the parent chain and returns the nearest TabPage, or null at the top.
        /// </summary>
        public TabPage GetParentTabPage()
        {
            Control haupt = this;
            while (true)
            {
                var parent = haupt.Parent;
                if (parent is null)
                    break;
                if (parent is TabPage tabPage)
                    return tabPage;
                haupt = parent;
            }
            return null;
        }

        private void ComboBoxx_FokusEnter(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The Enter/leave callback runs before validation, so it sees the text before any error
        /// report; errors go to the static Fehlerhandler with the range bounds.
        /// </summary>
        private void ComboBoxx_FokusLeave(object sender, EventArgs e)
        {
            if (BeiEingabetasteBzwFokusVerlassen is not null)
                DoBeiEingabetasteBzwFokusVerlassen(sender, e);
            if (EingabeIsFehlerhaft(out double minvalue, out double maxvalue))
                Fehlerhandler?.Invoke(this , minvalue, maxvalue, fehlerTratAuf: true);
        }

        /// <summary>
        /// The one-shot flag is cleared even when the callback was suppressed, so only one call is
        /// skipped.
        /// </summary>
        private void DoBeiEingabetasteBzwFokusVerlassen(object sender, EventArgs e)
        {
            if (!(NaechsterTexteingabeereignisaufrufIgnorieren || TexteingabeereignisseIgnorieren))
                BeiEingabetasteBzwFokusVerlassen(sender, e);
            NaechsterTexteingabeereignisaufrufIgnorieren = false;
        }

        /// <summary>
        /// A red-marked field is cleared as soon as the edited text becomes valid. The one-shot
        /// skip flag is consumed only when a text callback is set.
        /// </summary>
        private void ComboBoxx_TextChanged(object sender, EventArgs e)
        {
            if (_IsMitRotMarkiert && !EingabeIsFehlerhaft(out _, out _))
                VergesseEingabefehler();
            if (OnTextChange is not null)
            {
                if (!(NaechsterTexteingabeereignisaufrufIgnorieren || TexteingabeereignisseIgnorieren))
                    OnTextChange(sender, e);
                NaechsterTexteingabeereignisaufrufIgnorieren = false;
            }
        }

        /// <summary>
        /// Nothing happens until AddCheckstatus_abhaengigeSichtbarkeitselement has created the
        /// list.
        /// </summary>
        private void CheckBoxx_CheckedChanged(object sender, EventArgs e)
        {
            if (Checkstatus_abhaengigeSichtbarkeiten.vids is not null)
            {
                bool zeigen = (Checkstatus_abhaengigeSichtbarkeiten.ad == True)
                             ? CheckBoxx.Checked : !CheckBoxx.Checked;
                foreach (Control element in Checkstatus_abhaengigeSichtbarkeiten.vids)
                    element.Visible = zeigen;
            }
        }

        /// <summary>
        /// Returns the handler that was replaced so the caller can put it back later.
        /// </summary>
        public static Eingabehandler FehlerhandlerAustauschen(Eingabehandler neuerHandler)
        {
            Eingabehandler altHandler = Fehlerhandler;
            Fehlerhandler = neuerHandler;
            return altHandler;
        }

        public void SetEingabefocusVerlassenRueckruf(Ereignishandler func)
            => BeiEingabetasteBzwFokusVerlassen = func;

        public void ComboBoxxFocusLeave(EventHandler func, Schaltzustand zieloperator = Ein)
        {
            // Any state other than Ein removes the handler.
            if (zieloperator == Ein)
                ComboBoxx.Leave += func;
            else
                ComboBoxx.Leave -= func;
        }

        /// <summary>
        /// Any state other than Ein removes the handler, here and in the other subscription helpers
        /// below.
        /// </summary>
        public void ComboBoxxMouseLeave(EventHandler func, Schaltzustand zieloperator = Ein)
        {
            if (zieloperator == Ein)
                ComboBoxx.MouseLeave += func;
            else
                ComboBoxx.MouseLeave -= func;
        }

        /// <summary>
        /// Also clears the shared one-shot flag so the first callback after registration is not
        /// skipped.
        /// </summary>
        public void SetTextChangeCallBack(Ereignishandler func)
        {
            OnTextChange = func;
            NaechsterTexteingabeereignisaufrufIgnorieren = false;
        }

        public void ComboBoxxClick(EventHandler func, Schaltzustand zieloperator)
        {
            if (zieloperator == Ein)
                ComboBoxx.Click += func;
            else
                ComboBoxx.Click -= func;
        }

        public void ComboBoxxSelectedIndexChanged(EventHandler func, Schaltzustand zieloperator = Ein)
        {
            if (zieloperator == Ein)
                ComboBoxx.SelectedIndexChanged += func;
            else
                ComboBoxx.SelectedIndexChanged -= func;
        }

        public void TasteClick(EventHandler func, Schaltzustand zieloperator)
        {
            if (zieloperator == Ein)
                Taste.Click += func;
            else
                Taste.Click -= func;
        }

        public void CheckBoxxClick(EventHandler func, Schaltzustand zieloperator = Ein)
        {
            if (zieloperator == Ein)
                CheckBoxx.Click += func;
            else
                CheckBoxx.Click -= func;
        }

        public void CheckBoxxCheckedChange(EventHandler func, Schaltzustand zieloperator = Ein)
        {
            if (zieloperator == Ein)
                CheckBoxx.CheckedChanged += func;
            else
                CheckBoxx.CheckedChanged -= func;
        }

        /// <summary>
        /// Does not look at the global imperial mode, only at the factor text.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool IsLaengenfeld()
            => FactorImperialToSI is "25.4"
                                  or "0.3048";

        /// <summary>
        /// Uses non-short-circuit &amp; so the inch parse always runs and zoll is always assigned.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool IsImperialLaengeneingabe(string s, out double zoll)
            => IsImperialLaengenfeld() & Melmeren.FootInchFractionSys.TryParseTotalInch(s, out zoll);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool IsImperialLaengenfeld(out bool fuss)
        {
            fuss = false;
            if (!Imperialeinheiten)
                return false;
            if (FactorImperialToSI == "25.4")
                return true;
            if (FactorImperialToSI == "0.3048")
            {
                fuss = true;
                return true;
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool IsImperialLaengenfeld()
            => Imperialeinheiten && FactorImperialToSI is "25.4"
                                                       or "0.3048";

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool IsImperialLaengenfeld(bool isImperial)
            => isImperial && FactorImperialToSI is "25.4"
                                                or "0.3048";

        public unsafe bool IsImperialLaengenfeld(out delegate*<string, string> xmlStrVorbereiter)
            => IsImperialLaengenfeld(Imperialeinheiten, out xmlStrVorbereiter);

        /// <summary>
        /// Picks the total-inch or total-foot parser for T by factor; it returns false with a null
        /// delegate when imperial mode is off or the factor is not a length factor.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool IsImperialDblLaengenfeld<T>(bool isImperial, out Func<string, T, T> laengenwertRechner)
            where T: IFloatingPoint<T>
        {
            if (!isImperial)
            {
                laengenwertRechner = null;
                return false;
            }
            if (FactorImperialToSI == "25.4")
            {
                laengenwertRechner = FootInchFractionSys.ParseTotalInch;
                return true;
            }
            if (FactorImperialToSI == "0.3048")
            {
                laengenwertRechner = FootInchFractionSys.ParseTotalFoot;
                return true;
            }
            laengenwertRechner = null;
            return false;
        }

        public bool IsImperialDblLaengenfeld(out Func<string, double, double> laengenwertRechner)
            => IsImperialDblLaengenfeld(Imperialeinheiten, out laengenwertRechner);

        public bool IsImperialIntLaengenfeld(out Func<string, int, int> laengenwertRechner)
            => IsImperialIntLaengenfeld(Imperialeinheiten, out laengenwertRechner);

        /// <summary>
        /// Integer version of the selection above, used by GetInt.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool IsImperialIntLaengenfeld(bool isImperial, out Func<string, int, int> laengenwertRechner)
        {
            if (!isImperial)
            {
                laengenwertRechner = null;
                return false;
            }
            if (FactorImperialToSI == "25.4")
            {
                laengenwertRechner = FootInchFractionSys.IntParseTotalInch;
                return true;
            }
            if (FactorImperialToSI == "0.3048")
            {
                laengenwertRechner = FootInchFractionSys.IntParseTotalFoot;
                return true;
            }
            laengenwertRechner = null;
            return false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Taste is added first and so sits on top of the other children; in Color mode it
        /// therefore covers the hidden ComboBox area, and it is docked to the right edge otherwise.
        /// </summary>
        private void InitializeComponent()
        {
            ComboBoxx = new ComboBox();
            CheckBoxx = new CheckBox();
            Taste     = new Button();
            SuspendLayout();
            //
            // ComboBoxx
            //
            ComboBoxx.DropDownHeight        = 200;
            ComboBoxx.FormattingEnabled     = true;
            ComboBoxx.IntegralHeight        = false;
            ComboBoxx.Location              = new Point(0, 0);
            ComboBoxx.Margin                = new Padding(4, 3, 4, 3);
            ComboBoxx.Name                  = "ComboBoxx";
            ComboBoxx.Size                  = new Size(191, 23);
            ComboBoxx.TabIndex              = 0;
            ComboBoxx.SelectedIndexChanged += ComboBoxx_SelectedIndexChanged;
            ComboBoxx.TextChanged          += ComboBoxx_TextChanged;
            ComboBoxx.Enter                += ComboBoxx_FokusEnter;
            ComboBoxx.KeyPress             += ComboBoxx_KeyPress;
            ComboBoxx.Leave                += ComboBoxx_FokusLeave;
            //
            // CheckBoxx
            //
            CheckBoxx.Location              = new Point(0, 0);
            CheckBoxx.Margin                = new Padding(4, 3, 4, 3);
            CheckBoxx.Name                  = "CheckBoxx";
            CheckBoxx.Size                  = new Size(82, 23);
            CheckBoxx.TabIndex              = 3;
            CheckBoxx.Text                  = "CheckBoxx";
            CheckBoxx.UseVisualStyleBackColor = true;
            CheckBoxx.Visible               = false;
            CheckBoxx.CheckedChanged       += CheckBoxx_CheckedChanged;
            //
            // Taste
            //
            Taste.BackgroundImage           = Resources.state_project2;
            Taste.BackgroundImageLayout     = ImageLayout.None;
            Taste.Dock                      = DockStyle.Right;
            Taste.Location                  = new Point(199, 0);
            Taste.Margin                    = new Padding(4, 3, 4, 3);
            Taste.Name                      = "Taste";
            Taste.Size                      = new Size(23, 23);
            Taste.TabIndex                  = 1;
            Taste.UseVisualStyleBackColor   = true;
            Taste.Click                    += Suchbutton_Click;
            //
            // SuperCombo
            //
            AutoScaleDimensions             = new SizeF(7F, 15F);
            AutoScaleMode                   = AutoScaleMode.Font;
            Controls.Add(Taste);
            Controls.Add(CheckBoxx);
            Controls.Add(ComboBoxx);
            Margin                          = new Padding(4, 3, 4, 3);
            Name                            = "SuperCombo";
            Size                            = new Size(222, 23);
            Load                           += SuperCombo_Load;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
