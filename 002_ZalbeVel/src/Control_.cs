/*
 * Extension helpers for WinForms controls. They map CheckState values to box characters and invert
 * them, walk control trees recursively to collect controls, gather SuperCombo inputs with their
 * XML node names, hide controls by caption, report input errors, refill combo boxes, and order
 * controls by a numeric name suffix. The collectors are the base for the other helpers:
 * GetAllSuperCombos uses GetAllChildControls, the hiding helpers use GetAllControls_NoForm, and
 * GetOrderedNametaggedControls uses GetAllControls_Tagged.
 */
using Melmeren;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WinFormsKeyCode = System.Windows.Forms.Keys;
using SuperControls;
using static Melmeren.String_;
using static Melmeren.BamSprache;
using ClosedXML;

namespace ZalbeVel
{
    public static class Control_
    {
        #region Übersetzer Kontrollkästchen
        /// <summary>
        /// Checked gives '☑' and Indeterminate gives the caller's character. Unchecked and any
        /// undefined value give '☐', so an indeterminate box looks empty unless another character
        /// is passed.
        /// </summary>
        internal static char Box(this CheckState state, char indeterminate = '☐')
        {
#pragma warning disable IDE0072 // Add missing cases
            switch (state)
            {
                case CheckState.Indeterminate:
                    return indeterminate;
                case CheckState.Checked:
                    return '☑';
                default:
                    return '☐';
            }
#pragma warning restore IDE0072 // Add missing cases
        }
        #endregion
        #region FamCAD Filterung
        /// <summary>
        /// Kehrt einen <see cref="CheckState"/> Zustand um, und lässt Indetermined Zustand als Option
        /// offen
        /// </summary>
        internal static CheckState Umgekehrt(this CheckState state, CheckState indeterminate = CheckState.Indeterminate)
        {
#pragma warning disable IDE0072 // Add missing cases
            switch (state)
            {
                case CheckState.Unchecked:
                    return CheckState.Checked;
                case CheckState.Checked:
                    return CheckState.Unchecked;
                // Covers Indeterminate and any undefined value. A caller can pass Checked or
                // Unchecked here to force a two-state toggle.
                default:
                    return indeterminate;
            }
#pragma warning restore IDE0072 // Add missing cases
        }
        #endregion
        #region FamCAD Interaktion
        /// <summary>
        /// Returns the container itself first, unless it is a Form, then all descendants
        /// depth-first in pre-order. Nested Forms are left out, but their children are still
        /// collected. Each level builds its own list and copies it upward.
        /// </summary>
        public static List<Control> GetAllControls_NoForm(this Control container)
        {
            var alleKINDER = new List<Control>();
            if (!(container is Form))
            {
                alleKINDER.Add(container);
            }
            if (container.HasChildren)
            {
                alleKINDER.EnsureCapacityToAdd(container.Controls.Count);
                foreach (Control ctrl in container.Controls)
                    alleKINDER.AddRange(ctrl.GetAllControls_NoForm());
            }
            return alleKINDER;
        }

        /// <summary>
        /// Unlike GetAllControls_NoForm, the starting control is not added. Results are appended to
        /// the caller's list, so repeated calls accumulate. Forms are skipped but still descended
        /// into.
        /// </summary>
        public static void GetAllChildControls_NoForm(this Control control, ref List<Control> speicherort)
        {
            speicherort.EnsureCapacityToAdd(control.Controls.Count);
            foreach (Control childControl in control.Controls)
            {
                if (!(childControl is Form))
                {
                    speicherort.Add(childControl);
                }
                GetAllChildControls_NoForm(childControl, ref speicherort);
            }
        }
        /// <summary>
        /// Appends every descendant that is a T, depth-first, excluding the container itself.
        /// Non-matching controls are still searched for matching children.
        /// </summary>
        public static void GetAllChildControls<T>(this Control container, ref List<T> speicherort) where T : Control
        {
            speicherort.EnsureCapacityToAdd(container.Controls.Count);
            foreach (Control childControl in container.Controls)
            {
                var wandlung = childControl as T;
                if (wandlung != null)
                {
                    speicherort.Add(wandlung);
                }
                GetAllChildControls(childControl, ref speicherort);
            }
        }

        /// <summary>
        /// Pairs each descendant of type T with a tag. The recursive call passes no tag, so
        /// controls below the direct children are paired with 0 rather than the given tag. Initial
        /// capacity is only the direct-child count.
        /// </summary>
        public static List<Paar<T, int>> GetAllControls_Tagged<T>(this Control container, int tag = 0) where T : Control
        {
            var alleKINDER = new List<Paar<T, int>>(container.Controls.Count);
            foreach (Control ctrl in container.Controls)
            {
                var wandlung = ctrl as T;
                if (wandlung != null)
                {
                    alleKINDER.Add(new Paar<T, int>(wandlung, tag));
                }
                if (ctrl.HasChildren)
                    alleKINDER.AddRange(ctrl.GetAllControls_Tagged<T>());
            }
            return alleKINDER;
        }
        /// <summary>
        /// Collects every SuperCombo on the form and drops those whose Skip reports true when
        /// SKIP_taggedIgnorieren is set. It also returns, through the out list, the distinct
        /// non-empty XML address node names in first-seen order, and can sort by TabIndex.
        /// </summary>
        public static List<SuperCombo> GetAllSuperCombos(this Form frm, out List<string> xmlAdressNodenames,
                                                         bool nachTabIndexSortieren = false, bool SKIP_taggedIgnorieren = true)
        {
            var alleKompos = new List<SuperCombo>();
            frm.GetAllChildControls(ref alleKompos);
            xmlAdressNodenames = new List<string>(alleKompos.Count);
            // i advances only when nothing is removed, because RemoveAt shifts the next element
            // into index i.
            for (int i = 0; i < alleKompos.Count;)
            {
                var s = alleKompos[i];
                if (SKIP_taggedIgnorieren && s.Skip(out _))
                {
                    alleKompos.RemoveAt(i);
                }
                else
                {
                    var xmlAdrKnotenkenner = s.XmlAdressenkomponenten(default, out _);
                    // A name is added only if it is non-empty and not already present, so each
                    // node name appears once.
                    if (!xmlAdrKnotenkenner.Name.IsEmpty && !xmlAdressNodenames.AsReadOnlySpan().ContainsSequence(xmlAdrKnotenkenner.Name, true))
                    {
                        xmlAdressNodenames.Add(xmlAdrKnotenkenner.Name.ToString());
                    }

                    i++;
                }
            }
            alleKompos.TrimExcess(); xmlAdressNodenames.TrimExcess();

            if (nachTabIndexSortieren)
            {
                // List.Sort is not stable, so combos with equal TabIndex may lose their tree
                // order.
                alleKompos.Sort((c1, c2) => c1.TabIndex.CompareTo(c2.TabIndex)); // Eingabepriorität!!
            }

            return alleKompos;
        }
        /// <summary>
        /// Hides every control in the tree whose Text equals t1 or t2 exactly, using case-sensitive
        /// ordinal string equality. The container itself can be hidden unless it is a Form. The
        /// tree is collected once and scanned up to twice.
        /// </summary>
        public static void HideText(this Control container, string t1, string? t2 = null)
        {
            var alleKINDER = container.GetAllControls_NoForm();
            foreach (var c in alleKINDER)
            {
                if (c.Text == t1)
                    c.Visible = false;
            }
            if (t2 != null)
            {
                foreach (var c in alleKINDER)
                {
                    if (c.Text == t2)
                        c.Visible = false;
                }
            }
        }
        /// <summary>
        /// With no span given, it scans the whole form tree. The form itself is excluded from that
        /// tree, so it is never hidden. With no texts given, nothing is hidden.
        /// </summary>
        public static void HideChildControl(this Form container, ReadOnlySpan<Control> childControls = default, params ReadOnlySpan<string> childControlTexte)
        {
            if (childControls.IsEmpty)
            {
                childControls = container.GetAllControls_NoForm().AsSpan();
            }
            foreach (var c in childControls)
            {
                if (childControlTexte.Contains(c.Text))
                {
                    c.Visible = false;
                }
            }
        }
        #endregion

        /// <summary>
        /// Does nothing if the combo suppresses errors, unless verbergungUeberschreiben is true.
        /// The input type picks the message, and minval and maxval are used only for numeric types.
        /// Types not listed return without showing anything.
        /// </summary>
        public static void EingabefehlerMelden(this SuperCombo sc, double minval, double maxval,
                                               bool verbergungUeberschreiben = false)
        {
            if (sc.EingabefehlerVerbergen && !verbergungUeberschreiben)
                return;
            string? meldung;
            if (sc.Input.IsNumeric())
            {
                meldung = SprachenMgr.EingabewertMussZwischenMinUndMaxliegen_(minval, maxval);
            }
            else if (sc.Input == InputTyp.IstLeer)
            {
                meldung = Uebersetzung(1146, "Fehlende Eingabe!");
            }
            else if (sc.Input == InputTyp.Pfadeingabe || sc.Input == InputTyp.ExistentePfadeingabe || sc.Input == InputTyp.NichtExistentePfadeingabe)
            {
                meldung = Uebersetzung(1148, "Falsches Verzeichnisformat!");
            }
            else if (sc.Input == InputTyp.Email)
            {
                meldung = "Falsches E-Mail-Format!".Uebersetze();
            }
            else if (sc.Input == InputTyp.File)
            {
                meldung = "Verwenden Sie außer den Zahlen ausschließlich die folgende Zeichen  ()+-!".Uebersetze();
            }
            else
            {
                return;
            }
            meldung.InformError(SprachenMgr.Eingabefehler);
        }


        /// <summary>
        /// Replaces the item list and tries to restore the previous text. If the inventory is
        /// empty, it stops there.
        /// </summary>
        public static void FillCombo(this SuperCombo combo, IList<string> inventory, int defaultIndex)
        {
            if (combo == null)
            {
                return;
            }
            var text_VorErneuerung = combo.StringBzwComboboxText();
            combo.ComboBoxElementenErneutSetzen(inventory);
            combo.ComboBoxErneutSetzen(text_VorErneuerung);
            if (inventory.Count == 0)
            {
                return;
            }
            // Clamps the default to the last item. For example, with 3 items and defaultIndex 5,
            // LastIndex is 2, so item 2 is chosen.
            if (defaultIndex >= inventory.LastIndex())
                defaultIndex = inventory.LastIndex();
            // The default is applied when the old text did not survive the refill or when there
            // was no text before.
            if (combo.StringBzwComboboxText() != text_VorErneuerung || text_VorErneuerung == "")
            {
                combo.ComboBoxErneutSetzen(inventory[defaultIndex]);
            }
        }
        /// <summary>
        /// Tags each T control with the integer after a case-insensitive prefix match, sorts by
        /// that number, and drops the controls that did not match. Example with prefix "txt":
        /// "txt3" becomes 3, "TXT10" becomes 10, and "txtA" gets the exception tag and is removed.
        /// The result order is 3, then 10.
        /// </summary>
        public static List<Paar<T, int>> GetOrderedNametaggedControls<T>(this Form frm, string nametagPrefix, int ausnahmeSuffixtag = 999999999) where T : Control
        {
            var indexControls = frm.GetAllControls_Tagged<T>(0);
            var prefix = nametagPrefix.AsSpan();

            for (int i = 0; i < indexControls.Count; i++)
            {
                var paar = indexControls[i];
                var name = paar.Item1.Name.AsSpan();

                // int.TryParse with default settings accepts a sign and surrounding whitespace, so
                // "txt-2" yields -2 and sorts first.
                if (!name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) || !int.TryParse(name[nametagPrefix.Length..], out var suffixtag))
                {
                    paar.Item2 = ausnahmeSuffixtag;
                    continue;
                }
                paar.Item2 = suffixtag;
            }
            indexControls.Sort(Paar<T, int>.Item2Comparison<int>);
            // After sorting, the exception-tagged entries form one run, normally at the end. A
            // start Wert of -1 means that no such run was found.
            var (junkStart, junkEnde) = indexControls.ConsecutiveIndexRangeBy(e => e.Item2 == ausnahmeSuffixtag, 0);
            if (junkStart.Wert > -1)
            {
                indexControls.RemoveRange((int)junkStart, CollectionExts.Count_minTOmax((int)junkStart, (int)junkEnde));
            }
            return indexControls;
        }
        #region FamCAD Umwandlungen


#pragma warning disable CA1309 // Fügen Sie "StringComparison" hinzu
        internal static TreeNode? Null => null;
#pragma warning restore CA1309 // Fügen Sie "StringComparison" hinzu

        #endregion
    }
}
