/*
 * Binds the settings dialog's controls to entries on Program.Registrynode, keyed by each control's
 * designer Name. On load, LoadFromReg walks the control tree, fills the language and
 * paper-standard lists, then restores every value; SaveToReg writes them back and closes the
 * dialog. A Tag of "i" marks a control whose value is stored as an integer. Changing the imperial
 * box or the paper standard rebuilds the four paper-layout captions. Changing the layout enables
 * or disables the A6 options and the five producer text fields.
 */
namespace SollaVik;

using Melmeren;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

public partial class SettingsDlg : Form
{
    /// <summary>
    /// These must stay equal to the designer Name of the matching controls, because SetInteger,
    /// SetString and SaveToReg use the control Name as the registry entry name.
    /// </summary>
    internal static class RegistryEintragsnamen
    {
        internal const string ProduzenteninfosAnwenden = "FixedPr";
        internal const string Etikettenlayoutindex = "LayoutIndex";
    }

    /// <summary>
    /// The five producer text boxes in display order, index 0 to 4;
    /// LayoutIndex_SelectedIndexChanged slices this by index.
    /// </summary>
    readonly InlineArray5<TextBox> ProduzenteninfofelderA6;

    /// <summary>
    /// Filled by FindCB on each LoadFromReg; SaveToReg uses a null Tbs to detect that loading never
    /// ran.
    /// </summary>
    private List<CheckBox> Cbs;
    private List<TextBox> Tbs;
    private List<ComboBox> Combos;
    private ComboBox LangCombo;
    private ComboBox PaperCombo;
    /// <summary>
    /// Stays false until LoadFromReg has restored every value, so CheckImperial ignores the change
    /// events fired while values are being set.
    /// </summary>
    bool isLoaded;
    public SettingsDlg()
    {
        InitializeComponent();
        // Must run after InitializeComponent, because the five fields are still null before it.
        ProduzenteninfofelderA6 = _Inlinesammlungsausdruecke.Create5(
            ref produzenteninfofeld0, ref produzenteninfofeld1, ref produzenteninfofeld2, ref produzenteninfofeld3, ref produzenteninfofeld4);
    }

    /// <summary>
    /// Recurses into group boxes, so controls nested in gbLogothemen, gbProduzenteninfos and
    /// gbA6optionen are collected too.
    /// </summary>
    private void FindCB(Control dg)
    {
        foreach (Control dgc in dg.Controls)
        {
            if (dgc is ComboBox cb)
            {
                if (cb.Name == "LangIndex") LangCombo = cb;
                if (cb.Name == "PaperStd") PaperCombo = cb;
                else Combos.Add(cb);
            }
            if (dgc is CheckBox cbx) Cbs.Add(cbx);
            if (dgc is TextBox tb) Tbs.Add(tb);
            if (dgc.HasChildren) FindCB(dgc);
        }
    }

    internal static bool IsInt(Control tb)
    {
        if (tb.Tag is null) return false;
        return tb.Tag.ToString() == "i";

    }
    public void LoadFromReg()
    {
        // Lists are rebuilt on each call, so a second load does not add duplicates.
        Cbs = [];
        Tbs = [];
        Combos = [];
        FindCB(this);
        WinformSprachenmgr.Uebersetzen(this, null);

        if (LangCombo is not null)
        {
            // Items are added before SetInteger, because restoring SelectedIndex needs the list to
            // be filled already.
            foreach (var prop in AlbeRo.SprachenStr())
            {
                LangCombo.Items.Add(prop);
            }
            SetInteger(LangCombo);
        }
        if (PaperCombo is not null)
        {
            foreach (var prop in Papiergroesse.Papierstandards)
            {
                PaperCombo.Items.Add(prop);
            }
            SetInteger(PaperCombo);
        }

        foreach (CheckBox cb in Cbs)
        {
            SetInteger(cb);
        }
        foreach (ComboBox cb in Combos)
        {
            if (IsInt(cb))
                SetInteger(cb);
            else
                SetString(cb);
        }
        foreach (TextBox cb in Tbs)
        {
            if (IsInt(cb))
                SetInteger(cb);
            else
                SetString(cb);
        }
        isLoaded = true;
        // Runs once by hand here, since every event-driven call during the restore returned early.
        CheckImperial(isLoaded);
    }

    private void CheckImperial(bool isformload, bool selectchng = false)
    {
        if (!isformload) return;
        // If the user changed the paper standard, a message is shown when the imperial setting and
        // the chosen standard do not fit together; the selection is then forced.
        var papierstandard = Papiergroesse.Papierstandards[comboPapierstandards.SelectedIndex];
        if (selectchng)
            if ((IsImperial.Checked && PapierExts.Stimmt((papierstandard, Papierformat.fDIN_A4))) ||
                (!IsImperial.Checked && !PapierExts.Stimmt((papierstandard, Papierformat.fDIN_A4))))
            {
                MessageBox.Show(AlbeRo.UebersetzungOrDE(1818, papierstandard.ToZeichenfolge()), AlbeRo.Uebersetzung(218, "Papier Standard"));
            }

        // Setting SelectedIndex to a different value raises PaperStd_SelectedIndexChanged, which
        // calls back into this method with selectchng set.
        if (IsImperial.Checked && PapierExts.Stimmt((papierstandard, Papierformat.fDIN_A4)))
            comboPapierstandards.SelectedIndex = 1;
        if (!IsImperial.Checked)
            comboPapierstandards.SelectedIndex = 0;

        // All four layout captions are rebuilt from the A4-equivalent size, so the designer must
        // create exactly four items.
        var a4zorf = PapierExts.A4Equiv(Papiergroesse.Papierstandards[comboPapierstandards.SelectedIndex]);
        var pg = new Papiergroesse(a4zorf, (.5f, .5f));
        var pg3 = ÜberlangeBreiteB(a4zorf, out var pgstr);
        comboPapierlayouts.Items[0] = pg.MaszeFormat("");
        comboPapierlayouts.Items[1] = pgstr;
        comboPapierlayouts.Items[2] = $"{pgstr} [2x QR]";
        comboPapierlayouts.Items[3] = pg3.MaszeFormat("");
        // Widens only the drop-down list, never the closed box, and only when the captions need
        // more room than it has.
        if (WinformSteuerelementeMgr.AnInhaltAngepassteSteuerelementbreite(comboPapierlayouts.Items, comboPapierlayouts, true, DeviceDpi).Identity(out int bl) > comboPapierlayouts.DropDownWidth)
            comboPapierlayouts.DropDownWidth = bl;
    }

    public void SaveToReg(bool closedlg = true)
    {
        // Tbs is null until LoadFromReg has run.
        if (Tbs is null)
        {
            MessageBox.Show("Settingsform error: call LoadFromReg in your ..._load before you call SaveToReg()!");
            return;
        }

        List<Control> alle = [];
        alle.AddRange(Cbs);
        alle.AddRange(Tbs);
        alle.AddRange(Combos);
        if (LangCombo is not null) alle.Add(LangCombo);
        if (PaperCombo is not null) alle.Add(PaperCombo);

        foreach (Control item in alle)
        {
            var name = item.Name;
            if (item is ComboBox c)
            {
                if (IsInt(c))
                    Program.Registrynode.SetzeEintrag(new KeyValuePair<string, int>(name, c.SelectedIndex));
                else
                    Program.Registrynode.SetzeEintrag(new KeyValuePair<string, string>(name, c.Text), false);
            }
            else if (item is CheckBox x) Program.Registrynode.SetzeEintrag(new KeyValuePair<string, int>(name, x.Checked ? 1 : 0));
            else if (item is TextBox t)
            {
                // Integer text boxes store 0 for text that does not parse, e.g. "12" gives 12 and
                // "abc" gives 0.
                if (IsInt(t))
                    Program.Registrynode.SetzeEintrag(new KeyValuePair<string, int>(name, SafeInt(t)));
                else
                    Program.Registrynode.SetzeEintrag(new KeyValuePair<string, string>(name, t.Text), false);
            }
        }

        if (closedlg) Close();
    }

    /// <summary>
    /// Returns 0 for empty or non-numeric text.
    /// </summary>
    private static int SafeInt(TextBox tb)
    {
        if (int.TryParse(tb.Text, out var result))
        {
            return result;
        }
        return 0;

    }
    /// <summary>
    /// Entries that are missing read as 0, so a combo box falls back to its first item and a check
    /// box is left unchecked; only 1 counts as checked.
    /// </summary>
    public static void SetInteger(Control ct)
    {
        var i = Program.Registrynode.Eintragswert(ct.Name, false, 0);
        if (ct is ComboBox c)
            c.SelectedIndex = i;
        if (ct is CheckBox x) x.Checked = i == 1;
        if (ct is TextBox t)
        {
            // Text boxes are read again with their current number as the default, so Tx1Fact keeps
            // its designer value 100 when no entry exists.
            i = Program.Registrynode.Eintragswert(ct.Name, false, (int.TryParse(t.Text, out var fValue)) ? fValue : 0);
            t.Text = i.ToString();
        }

    }

    public static void SetString(Control ct)
    {
        // The control's current text is the default, so a missing entry leaves it unchanged.
        var i = Program.Registrynode.Eintragswert(ct.Name, false, ct.Text);

        if (ct is TextBox t) t.Text = i;
        if (ct is ComboBox c)
        {
            c.Text = i;
            // A stored text that matches no item leaves no selection, so the first item is
            // selected instead.
            if (c.SelectedIndex == -1)
                c.SelectedIndex = 0;
        }
    }

    private void OKbutt_Click(object sender, EventArgs e)
    {
        SaveToReg();
    }

    private void Settingsdlg_Load(object sender, EventArgs e)
    {
        LoadFromReg();
    }



    private void Selectpath_Click(object sender, EventArgs e)
    {
        string folder2 = Program.Registrynode.ZuletztOrdnerpfadauswahl();
        Bool netrestricted = default;
        var showing = true;
        var ordnerp =
            WinExplorer.BenutzerOrdnerpfadauswahl(null, folder2, netrestricted, showing,
                default, Program.Registrynode.SetzeOrdnerpfadauswahl);


        // A cancelled or empty choice leaves the folder unchanged.
        if (String_.IsNullOrEmpty(ordnerp)) return;

        // Missing logo files only raise warnings; the folder is still accepted.
        var (logoPfad, o2) = LabelMaker.Logodateinamen(ordnerp);
        if (logoPfad == null)
            MsgBox.DateiNichtGefunden(Path.Join(ordnerp, "1.bmp"), AlbeRo.Uebersetzung(321, "Firmenlogo"), MessageBoxIcon.Warning);
        if (o2 == null)
            MsgBox.DateiNichtGefunden(Path.Join(ordnerp, "2.bmp"), AlbeRo.Uebersetzung(320, "Ü-Zeichen"), MessageBoxIcon.Warning);

        // jpgfolder is disabled, so this button is the only way to change it; SaveToReg stores it
        // as text.
        jpgfolder.Text = ordnerp;
    }

    private void IsImperial_CheckedChanged(object sender, EventArgs e)
    {
        CheckImperial(isLoaded);
    }

    private void PaperStd_SelectedIndexChanged(object sender, EventArgs e)
    {
        CheckImperial(isLoaded, true);
    }
    private void LayoutIndex_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The combo index is cast directly to the layout enum, so item order must follow the enum
        // order.
        var laynoch = (Etikettenlayout)comboPapierlayouts.SelectedIndex;
        gbA6optionen.Enabled = laynoch == Etikettenlayout.eA6;
        var isdrin = laynoch == 0 || Erweiterungen.HoeheIsA4viertelOhne2QR(laynoch);
        // Layouts outside the allowed set clear the producer override.
        if (!isdrin) cboxProduzenteninfosAnwenden.Checked = false;
        var koepfe = ProduzenteninfofelderA6;
        ReadOnlySpan<TextBox> disabl = koepfe;
        // Selects the fields that get isdrin; the rest get its opposite. For example, with
        // eA4Hoehenviertel and isdrin true, fields 0 to 2 are enabled and 3 and 4 are disabled.
        // With eA4Hoehenviertel_Breite2tlg only field 1 follows isdrin, and any other layout sets
        // all five to isdrin.
        disabl = laynoch switch
        {
            Etikettenlayout.eA4Hoehenviertel_Breite2tlg => disabl[1..(1 + 1)],
            Etikettenlayout.eA4Hoehenviertel => disabl[0..3],
            _ => disabl,
        };
        foreach (var keitem in koepfe)
            keitem.Enabled = disabl.Contains(keitem) ? isdrin : !isdrin;
    }
}
