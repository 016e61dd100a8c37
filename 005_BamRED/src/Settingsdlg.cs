/*
 * Loads settings from a registry node into this dialog's controls, shows the weight and length
 * limits in metric or imperial units, and writes the controls back. LoadFromReg walks the control
 * tree once through FindCB and sorts checkboxes, text boxes and combo boxes into lists, keeping
 * the language combo apart. It then reads each control as an integer or as text, depending on its
 * "i" tag. SaveToReg works from those same lists, so LoadFromReg must run first. Imperial input is
 * converted back to metric before it is written.
 */
using Melmeren;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;


namespace BamRED
{
    public partial class Settingsdlg : Form
    {
        /// <summary>
        /// These lists are filled only by LoadFromReg and stay null until it runs; SaveToReg checks
        /// Tbs for null to detect that.
        /// </summary>
        private List<CheckBox> Cbs;
        private List<TextBox> Tbs;
        private List<ComboBox> Combos;
        private ComboBox LangCombo;

        /// <summary>
        /// Depth-first recursion; a container such as the group box is searched through
        /// HasChildren, so nested text boxes are found. LoadFromReg recreates the lists before each
        /// walk, so repeated loads do not add duplicates.
        /// </summary>
        private void FindCB(Control dg)
        {
            foreach (var i in dg.Controls.Cast<Control>())
            {
                if (i is ComboBox m)
                {
                    if (m.Name == nameof(LangIndex))
                        LangCombo = m;
                    else
                        Combos.Add(m);

                }
                if (i is CheckBox s)
                    Cbs.Add(s);
                if (i is TextBox t)
                    Tbs.Add(t);
                if (i.HasChildren)
                    FindCB(i);
            }
        }

        /// <summary>
        /// An "i" tag marks a control stored as an integer; an untagged control is stored as text.
        /// In the designer, MaxMassm, MaxPc and MaxPcEle carry the tag, while MaxLen does not.
        /// </summary>
        internal static bool IsInt(Control tb)
        {
            if (tb.Tag == null)
                return false;
            return tb.Tag.ToString() == "i";
        }

        /// <summary>
        /// The language combo is filled before SetInteger because the stored value is an index into
        /// its items. Registry values override the designer defaults; a missing entry keeps the
        /// default.
        /// </summary>
        public void LoadFromReg()
        {
            Cbs = new List<CheckBox>();
            Tbs = new List<TextBox>();
            Combos = new List<ComboBox>();
            FindCB(this);
            WinformSprachenmgr.Uebersetzen(this, null);
            if (LangCombo != null)
            {
                var t = BamSprache.SprachenStr();
                for (int i = 0; i < t.Length; i++)
                {
                    LangCombo.Items.Add(t[i]);
                }
                SetInteger(LangCombo);
            }
            foreach (var cb in Cbs)
            {
                SetInteger(cb);
            }
            foreach (var combo in Combos)
            {
                if (IsInt(combo))
                    SetInteger(combo);
                else
                    SetString(combo);
            }
            // CheckUnits runs after this in the Load handler and overwrites the MaxMassm and
            // MaxLen boxes in the chosen unit.
            foreach (var tb in Tbs)
            {
                if (IsInt(tb))
                    SetInteger(tb);
                else
                    SetString(tb);
            }
        }

        /// <summary>
        /// Values come straight from the registry, not from the boxes, so toggling the unit
        /// discards unsaved edits in both boxes.
        /// </summary>
        public void CheckUnits()
        {
            if (IsImperial.Checked)
            {
                // Registry values are kept in metric units; imperial display divides by 1.4882
                // (kg/m to lb/ft), e.g. 190 kg/m shows as 127.7 lb/ft.
                MaxMassm.Text = Math
                    .Round(Program.Registrynode.EintragswertParsen<float>("MaxMassm", false, (float)BamTeppich.RollenmasseProMlenBereich.Max) / 1.4882f, 1)
                    .ToStringEN();
                const byte maxLenDefMeters = 50;
                // 50 / 0.3048 = 164.04, which rounds to 164, so the length label shows a limit of
                // 164 in feet.
                float maxLenDefFt = MathF.Round(maxLenDefMeters / 0.3048f);
                // A stored 45.2 m becomes 45.2 / 0.3048 ≈ 148.29 ft, then is formatted as a
                // feet-and-inches string.
                MaxLen.Text = LaengeIn2Einheiten.ImperialLaengenwert((Program.Registrynode.EintragswertParsen<float>("MaxLen", false, maxLenDefMeters) / 0.3048, true), 3).ToImperialLaengenFormat();
                MaxWeight.Text = $"<= {Math.Round(BamTeppich.RollenmasseProMlenBereich.Max / 1.4882f, 1)} [lb/ft]";
                MaxLength.Text = $"<= {maxLenDefFt} [{Einheiten.Bezeichnung(LaengeneinheitStufe.Fuss)}]";
            }
            else
            {
                const byte maxLenDefMeters = 50;
                // In metric mode the stored values are shown unchanged; MaxLen defaults to 50 when
                // missing.
                MaxMassm.Text = Program.Registrynode.EintragswertParsen<float>("MaxMassm", false, BamTeppich.RollenmasseProMlenBereich.Max).ToStringEN();
                MaxLen.Text = Program.Registrynode.EintragswertParsen<float>("MaxLen", false, maxLenDefMeters).ToStringEN();
                MaxWeight.Text = $"<= {BamTeppich.RollenmasseProMlenBereich.Max} [kg/m]";
                MaxLength.Text = $"<= {maxLenDefMeters} [{Einheiten.Bezeichnung(LaengeneinheitStufe.Meter)}]";
            }
        }

        /// <summary>
        /// Passing false saves without closing the dialog. The early return shows a message instead
        /// of throwing.
        /// </summary>
        public void SaveToReg(bool closedlg = true)
        {
            if (Tbs == null)
            {
                MessageBox.Show("Settingsform error: call LoadFromReg in your ..._load before you call SaveToReg()!");
                return;
            }
            List<Control> alle = new List<Control>();
            alle.AddRange(Cbs);
            alle.AddRange(Tbs);
            alle.AddRange(Combos);
            if (LangCombo != null)
                alle.Add(LangCombo);
            foreach (var dg in alle)
            {
                string n = dg.Name;
                if (dg is ComboBox combo)
                {
                    // LoadFromReg reads "i" combos and the language combo as an index, others as text.
                    if (IsInt(combo) || combo == LangCombo)
                        Program.Registrynode.SetzeEintrag(new KeyValuePair<string, int>(n, combo.SelectedIndex));
                    else
                        Program.Registrynode.SetzeEintrag(new KeyValuePair<string, string>(n, combo.Text), false);
                }
                else if (dg is CheckBox cb)
                    Program.Registrynode.SetzeEintrag(new KeyValuePair<string, int>(n, cb.Checked ? 1 : 0));
                else if (dg is TextBox tb)
                {
                    // s is the text to store and i the integer; which one is written depends on
                    // the tag check below.
                    string s = tb.Text;
                    int i;
                    // Only these two boxes are range-checked; any other text box goes through
                    // SafeInt, which gives 0 for non-integer text.
                    if (n.EqualsAny("MaxMassm", "MaxLen"))
                    {
                        // A fractional value is truncated, e.g. "190.7" gives 190; unparsable text
                        // gives 0.
                        i = (int)s.Parse<float>(0f);
                        if (n == "MaxMassm")
                        {
                            // An out-of-range weight is replaced by the range's ideal value. In
                            // imperial mode that ideal is in lb/ft, so it is multiplied by 1.4882
                            // to store kg/m.
                            if (!RollenmasseProLaengeOK(tb.Text, IsImperial.Checked, out float wertvorschlag))
                            {
                                if (IsImperial.Checked)
                                    wertvorschlag *= 1.4882f;
                                i = (int)wertvorschlag;
                                s = wertvorschlag.ToStringEN();
                            }
                            // An accepted lb/ft input is stored in kg/m as well, rounded so that
                            // the next load shows the same lb/ft.
                            else if (IsImperial.Checked)
                                i = (int)MathF.Round(s.Parse<float>(0f) * Einheiten.FactorLbPerFtToKgPerM);
                        }
                        else if (n == "MaxLen")
                            if (!TeppichlaengeOK(tb.Text, IsImperial.Checked, out float wertvorschlag, out string wertvorschlagImFormat))
                            {
                                // The imperial ideal length is in feet and is multiplied by 0.3048
                                // to store metres; MaxLen is saved from s, so i is not the stored
                                // value.
                                if (IsImperial.Checked)
                                    wertvorschlag *= 0.3048f;
                                i = (int)wertvorschlag;
                                s = wertvorschlag.ToStringEN();
                            }
                            // An accepted feet-and-inches input is stored in metres as well.
                            else if (IsImperial.Checked)
                                s = (FootInchFractionSys.ParseTotalFoot<float>(s, 0f) * Einheiten.FLT_FactorFtToM).ToStringEN();
                    }
                    else
                        i = SafeInt(tb);
                    // MaxMassm carries the "i" tag and is stored as the integer in i; MaxLen has no
                    // tag and is stored as the text in s.
                    if (IsInt(tb))
                        Program.Registrynode.SetzeEintrag(new KeyValuePair<string, int>(n, i));
                    else
                        Program.Registrynode.SetzeEintrag(new KeyValuePair<string, string>(n, s), false);
                }
            }
            // Close runs after every control has been written, so nothing is lost when the dialog
            // shuts.
            if (closedlg)
                Close();
        }

        /// <summary>
        /// TryParse leaves r at 0 on failure, so "abc" or "4.5" both yield 0.
        /// </summary>
        private static int SafeInt(TextBox tb)
        {
            int.TryParse(tb.Text, out int r);
            return r; //throws no exception if tb.Text is not an integer
        }

        /// <summary>
        /// A checkbox is checked only when the stored value is exactly 1. A text box is read a
        /// second time with its own current text as the default, so a missing entry keeps, for
        /// example, the designer's "190".
        /// </summary>
        public static void SetInteger(Control ct)
        {
            int te = Program.Registrynode.EintragswertParsen<int>(ct.Name, false, 0);
            if (ct is ComboBox)
            {
                ((ComboBox)ct).SelectedIndex = te;
            }
            if (ct is CheckBox)
            {
                ((CheckBox)ct).Checked = te == 1;
            }
            if (ct is TextBox)
            {
                te = Program.Registrynode.EintragswertParsen<int>(ct.Name, false, SafeInt((TextBox)ct));
                ct.Text = te.ToString();
            }
        }

        /// <summary>
        /// The control's current text is the default. A combo whose text matches no item falls back
        /// to the first item.
        /// </summary>
        public static void SetString(Control ct)
        {
            string ts = Program.Registrynode.Eintragswert(ct.Name, false, ct.Text);
            if (ct is TextBox t)
                t.Text = ts;
            if (ct is ComboBox cb)
            {
                cb.Text = ts;
                if (cb.SelectedIndex == -1)
                    cb.SelectedIndex = 0;
            }
        }

        public Settingsdlg()
        {
            // Only builds the controls; values are loaded in the Load handler.
            InitializeComponent();
        }


        #region Formsmethoden
        private void OKbutt_Click(object sender, System.EventArgs e)
        {
            SaveToReg(true);
        }

        private void settingsdlg_Load(object sender, System.EventArgs e)
        {
            // LoadFromReg sets IsImperial from the registry first, so CheckUnits then displays in
            // the stored unit.
            LoadFromReg();
            CheckUnits();
            // A missing IsTesting entry reads as 0, so these fields stay hidden.
            if (Program.Registrynode.EintragswertParsen<int>("IsTesting", false, 0) == 0)
            {
                MaxPcEleLabel.Visible = false;
                MaxPcLabel.Visible = false;
                MaxPcEle.Visible = false;
                MaxPc.Visible = false;
            }
        }

        private void IsImperial_CheckedChanged(object sender, System.EventArgs e)
        {
            // Re-reads both limits from the registry in the newly chosen unit.
            CheckUnits();
        }



        internal static Teppichmaszen ZulMaxTeppichmaszen()
        {
            // The first argument is the largest second item of the machine length pairs divided by
            // 1000 and rounded to two places, e.g. 4500 gives 4.5. The stored MaxLen and MaxMassm
            // values are read in metric, with defaults of 50 and the range maximum.
            return new Teppichmaszen((BamMaschinendaten.Laengen.MaxBy(Delegaten.Item2Selektor<byte, short>).Item2 / 1000f).Gerundet(2), Program.Registrynode.EintragswertParsen<float>("MaxLen", false, 50f), BamTeppich.Massenbereich.Max, Program.Registrynode.EintragswertParsen<float>("MaxMassm", false, (float)BamTeppich.RollenmasseProMlenBereich.Max), 10000, 100);
        }

        private void MaxMassm_Validating(object sender, CancelEventArgs e)
        {
            // The event is never cancelled; an invalid entry is replaced by the ideal value in the
            // current unit, and focus moves on.
            if (!RollenmasseProLaengeOK(MaxMassm.Text, IsImperial.Checked, out float wertvorschlag))
            {
                MaxMassm.Text = wertvorschlag.ToStringEN();
            }
        }

        /// <summary>
        /// The range is chosen by unit. Parsing defaults to NaN, so unparsable text fails the
        /// check. The ideal value is returned as the suggestion even on success.
        /// </summary>
        private static bool RollenmasseProLaengeOK(string wert, bool isImperial, out float wertvorschlag)
        {
            IdealGrenzwerte<float> bereich =
               isImperial
               ? BamTeppich._RollenmasseProFtlenBereich
               : BamTeppich.RollenmasseProMlenBereich.OfType<float>();
            wertvorschlag = bereich.Ideal;
            float uValidatedMax = wert.Parse<float>(float.NaN);
            return !float.IsNaN(uValidatedMax)
                && bereich.Miteinschliesst(uValidatedMax);
        }

        private void MaxLen_Validating(object sender, CancelEventArgs e)
        {
            if (!TeppichlaengeOK(MaxLen.Text, IsImperial.Checked, out float wertvorschlag, out string wertvorschlagImFormat))
            {
                MaxLen.Text = wertvorschlagImFormat;
            }
        }

        private static bool TeppichlaengeOK(string wert, bool isImperial, out float wertvorschlag, out string wertvorschlagImFormat)
        {
            IdealGrenzwerte<float> bereich =
                isImperial
                ? REDteppichenzug._LaengenbereichFt
                : REDteppichenzug.LaengenbereichM;
            wertvorschlag = bereich.Ideal;
            wertvorschlagImFormat = null;
            // Imperial text is parsed as feet-and-inches into total feet, metric text as a plain
            // number.
            float uValidatedMax = (isImperial ? (Func<string, float, float>)FootInchFractionSys.ParseTotalFoot<float> : Zahlen_.Parse<float>)(wert, float.NaN);
            if (!float.IsNaN(uValidatedMax)
                && bereich.Miteinschliesst(uValidatedMax))
                return true;
            // The formatted suggestion is built only on failure; on success it stays null.
            wertvorschlagImFormat = isImperial
               ? LaengeIn2Einheiten.ImperialLaengenwert((wertvorschlag, true), 3).ToImperialLaengenFormat()
               : wertvorschlag.ToStringEN();
            return false;
        }

        #endregion
    }
}
