/*
 * Decides which toolbar parts are shown for a tree node by checking tags against a target node
 * number; each tag holds space-separated node numbers. SichtbarkeitstagsAnwenden reads the tags of
 * a ToolStrip and of its items and sets their Visible flags through
 * FunktionsschaltflaecheEinzublenden. The enum and layer overloads reach that method by converting
 * their argument to a number.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using static Melmeren.Zahlen_;
using Melmeren;

namespace ZalbeVel
{
    public static class VDrawModellbereich
    
    {
        /// <summary>
        /// Tree node numbers as they may appear in the tags; only the numeric values are compared,
        /// so changing a value changes which tags match it.
        /// </summary>
        public enum Baumknotenfolge
        {
            Keine = 0,
            Vorbereitung = 1,
            Grundriss = 2,
            UeberrollbareLoecher = 3,
            BewFU = 4,
            NGB = 5,
            Zerlegung = 6,     
            Manual = 7,
            RollOut=8,
            Overview=9,
            Production=10,
        }



        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.AggressiveInlining)]
        [Ermittlung("baumknoten aus Baumknotenfolge")]
        internal static bool FunktionsschaltflaecheEinzublenden(
            int baumknoten,
            string baumknotentags_leerraumgetrennt)
        {
            // A missing tag means no restriction, so the element is shown.
            if (baumknotentags_leerraumgetrennt == null)
            {
                return true;
            }
            // An empty string skips the loop and yields false; otherwise true is returned as soon
            // as a parsed entry equals baumknoten, e.g. baumknoten 5 against tags "2 5".
            for (int suchstartindex = 0; suchstartindex < baumknotentags_leerraumgetrennt.Length; suchstartindex++)
            {
                var anyParsedInZahlenChSV = Melmeren.Zahlen_.AnyParsedInZahlenChSV<int>(baumknotentags_leerraumgetrennt.AsSpan(), suchstartindex, ' ');
                if (anyParsedInZahlenChSV.HasValue)
                {
                    var anyParsedInZahlenChSV2 = anyParsedInZahlenChSV.Value;
                    // Moves the index to the end of the parsed entry, so after the loop increment
                    // the next search starts past it.
                    suchstartindex = (int)anyParsedInZahlenChSV2.Item2.Ende;
                    if (anyParsedInZahlenChSV.Value.Item1 == baumknoten)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static bool FunktionsschaltflaecheEinzublenden(
           Baumknotenfolge baumknoten,
           string baumknotentags_leerraumgetrennt)
        {
            // The enum value is passed as its number, e.g. Grundriss as 2.
            return FunktionsschaltflaecheEinzublenden((int)baumknoten, baumknotentags_leerraumgetrennt);
        }
        internal static void SichtbarkeitstagsAnwenden(ToolStrip ts, Bamlayerkenner zielbaumknoten)
        {
            SichtbarkeitstagsAnwenden(ts, zielbaumknoten.Id);                
        }
        [Ermittlung("targetbaumknoten aus Baumknotenfolge")]
        internal static void SichtbarkeitstagsAnwenden(ToolStrip ts, byte targetbaumknoten)
        {
            // Without a strip tag the method reports it and returns, leaving every Visible flag as
            // it was.
            if (ts.Tag == null)
            {
                Melmeren.MsgBox.Show("ToolStrip Tag = null", "SichtbarkeitstagsAnwenden");
                return;
            }
            var tsVisi = FunktionsschaltflaecheEinzublenden(targetbaumknoten, ts.Tag.ToString());
            ts.Visible= tsVisi;
            // A hidden strip leaves its items' flags and combo box styles untouched.
            if (!tsVisi)
            {
                return; // schon im tag ausgeschlossen;
            }
            foreach (var item in ts.Items)
            {
                // An item without a Tag passes null and so is made visible.
                var visi= FunktionsschaltflaecheEinzublenden(targetbaumknoten, ((ToolStripItem)item).Tag?.ToString());
                ((ToolStripItem)item).Visible = visi;
                if (item is ToolStripComboBox tscb)
                {
                    // On a visible strip every combo box is switched to list-only selection,
                    // whether or not the item itself is shown.
                    tscb.DropDownStyle = ComboBoxStyle.DropDownList;
                }

            }            
        }
    }
}
