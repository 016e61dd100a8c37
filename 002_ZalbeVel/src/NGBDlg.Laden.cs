/*
 * Loads the non-base reinforcement dialog from the data stored on its outline and fills the
 * multi-column proposal list. Extra proposals are appended below the main ones when their checkbox
 * is set. Event handlers are attached only after the fields are filled, and are then called once
 * by hand so the derived amounts appear. NGB_SetTooltip builds an outline's tooltip from the same
 * stored properties. It sums the chosen amount with those of all enclosing outlines and adds the
 * base reinforcement of the outline's layer.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Melmeren;
using MultiColumnKomboBox;
using SharedVDraw;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdPrimaries;
using Index = Melmeren.Index;

namespace ZalbeVel
{
   public partial class NGBDlg
   {
      /// <summary>
      /// Fills the fields from the outline's stored data: total requirement, distance to the base bar, the base
      /// reinforcement amount, the proposals with the stored choice selected, and the derived amounts.
      /// </summary>
      void NGBDlg_Load(object sender, EventArgs e)
      {
         FensterlayoutWiederherstellen();
         // Reads the base data, the stored amount choice and the total requirement from the
         // outline's extended properties.
         var basisdaten = XPropBasisdaten(NGBewPolygon, out var bewehrungsmengenauswahl, out var gesamtbedarf);
         gesamtAsreq.SetzeZahl(gesamtbedarf);
         // NaN marks a missing stored distance, and the field then keeps its current text.
         if (!double.IsNaN(basisdaten.AbstandZumGrundbewstab)) tbAbstandZumGrundbewstab.SetzeZahl(basisdaten.AbstandZumGrundbewstab);
         tbGrundbew.SText = Zahlen_.ToStringEN(Grundbew.Bewehrungsmenge(out _), nachkommastellen: 2);

         // The stored choice is searched among the main proposals first.
         var auswahl = VorschlagNGB.FindIndex(Vorschlaege.AsSpan(), in basisdaten, bewehrungsmengenauswahl);
         if (auswahl.Ungueltig())
         {
            // A stored choice from the extra proposals shows them right away.
            var extra = VorschlagNGB.FindIndex(ExtraVorschlaegeBeiKeinemStoss.AsSpan(), in basisdaten, bewehrungsmengenauswahl);
            if (extra.IsValid())
            {
               cboxStossManuellZuEntfernen.SetCheckState(true);
               // Extra proposals are listed after the main ones, so their row index is offset by
               // the main count. With 5 main proposals, extra index 1 becomes row 6.
               auswahl = (Index)(Vorschlaege.Count + (int)extra);
            }
         }
         // Filled without a selection; the selection is set once both lists are in the table.
         VorschlaegeKomboboxFuellen(cbBoxBew, Vorschlaege.AsSpan(), Index.DefaultUngueltig(), NGBewPolygon);
         if (cboxStossManuellZuEntfernen.CheckBoxxChecked())
            VorschlaegeKomboboxFuellen(cbBoxBew, ExtraVorschlaegeBeiKeinemStoss.AsSpan(), Index.DefaultUngueltig(), NGBewPolygon);
         // -1 leaves the list without a selection when neither list holds the stored choice.
         cbBoxBew.SelectedItemIndex = auswahl.IsValid() ? (int)auswahl : -1;
         cboxStossManuellZuEntfernen.Enabled = ExtraVorschlaegeBeiKeinemStoss.Count > 0;

         // Handlers are attached after filling, so setting the fields above does not fire them.
         gesamtAsreq.SetTextChangeCallBack(AsreqChanged);
         cbBoxBew.SelectedIndexChanged += cbBoxBew_SelectedItemIndexChanged;
         cboxStossManuellZuEntfernen.CheckBoxxCheckedChange(cbStossManuellZuEntfernen_CheckedChanged);
         // Called once by hand so the derived amounts are computed for the loaded values.
         AsreqChanged(gesamtAsreq, EventArgs.Empty);
         cbBoxBew_SelectedItemIndexChanged(cbBoxBew, EventArgs.Empty);
      }

      /// <summary>
      /// Appends one row per proposal (bar size, bars per base field, vibration lane, amount) to the combo's table,
      /// creating it on first use; a valid <paramref name="auswahl"/> selects that row.
      /// </summary>
      static void VorschlaegeKomboboxFuellen(MultiColumnComboBox ziel, ReadOnlySpan<VorschlagNGB> vorschlaege, Index auswahl, vdFigure ngbUmriss)
      {
         var tabelle = ziel.Table;
         // The columns are created only on the first call; later calls append rows to the existing
         // table.
         if (tabelle is null)
         {
            tabelle = new DataTable();
            tabelle.Columns.Add(Melmeren.BamSprache.Stabgroesse);
            tabelle.Columns.Add(Melmeren.BamSprache.Uebersetzung(401, "Anzahl"));
            tabelle.Columns.Add(Melmeren.BamSprache.Uebersetzung(1419, "Stababstand"));
            tabelle.Columns.Add(Melmeren.BamSprache.Uebersetzung(393, "Bewehrung"));
         }
         Span<char> puffer = stackalloc char[16];
         foreach (var v in vorschlaege)
            tabelle.Rows.Add(Rundstahlmasz.Bezeichnung(v.Dmsr, puffer).ToString(), v.AnzahlNGBstaebeInGB.ToString(),
               v.RuettelgasseOrtsbeschreibung, $"{Zahlen_.ToStringEN(v.Bewehrungsmenge, nachkommastellen: 2)} {(v.BewehrungsmengeInImperialeinheit ? "in²/ft" : "mm²/m")}");
         // The table is reassigned only when it is new, which leaves an existing binding
         // untouched.
         if (ziel.Table != tabelle) ziel.Table = tabelle;
         if (auswahl.IsValid()) ziel.SelectedItemIndex = (int)auswahl;
      }
   }

   internal static class NGBUmrissExts
   {
      /// <summary>
      /// The tooltip of a non-base reinforcement outline: its number, requirement, chosen bars and amount, and (with
      /// <paramref name="alleNGBumrisse"/>) the amount together with the enclosing outlines; the layer's base
      /// reinforcement below.
      /// </summary>
      internal static void NGB_SetTooltip(this vdPolyline umriss, Bauteil bauteil, vdSelection? alleNGBumrisse = null)
      {
         var text = new StringBuilder();
         // The outline index is stored zero-based and shown one-based.
         text.Append(SprachenMgr.Nichtgrundbewehrung).Append(' ').Append(umriss.GetXPropInt(NGBDlg.XPropKeyNGBumrissindex, 0) + 1);
         double bedarf = umriss.GetXPropDBL(NGBDlg.GesamtBewehrungsmengenbedarf, 0);
         if (bedarf > 0) text.Append('\n').Append("As,req = ").Append(Zahlen_.ToStringEN(bedarf, nachkommastellen: 2));
         float dmsr = umriss.XPropZahl("D", 0f);
         // A negative type shows "?" instead of the bar details.
         if (umriss.GetXPropInt("Typ", 0) < 0)
            text.Append('\n').Append("?");
         else if (dmsr > 0)
         {
            Span<char> puffer = stackalloc char[16];
            text.Append('\n').Append(Rundstahlmasz.Bezeichnung(dmsr, puffer)).Append(" × ").Append(umriss.GetXPropInt("pc", 1));
            // The type is clamped at zero before the byte cast.
            var gasse = VorschlagNGB.RuettelgasseStellensatz((byte)Math.Max(0, umriss.GetXPropInt("Typ", 0)));
            if (gasse.Length > 0) text.Append(", ").Append(gasse);
         }
         double menge = umriss.GetXPropDBL(NGBDlg.XPropKeyBewehrungsmengenauswahl, 0);
         if (menge > 0)
         {
            text.Append('\n').Append("As = ").Append(Zahlen_.ToStringEN(menge, nachkommastellen: 2));
            if (alleNGBumrisse is not null)
            {
               double summe = menge;
               // Walks outward through the smallest enclosing outline at each step, adding each
               // one's chosen amount. For example, 2.5 inside 1.0 inside 0.5 gives Σ 4.00.
               for (var huelle = alleNGBumrisse.GetSmallestConatinerPli(umriss); huelle is not null; huelle = alleNGBumrisse.GetSmallestConatinerPli(huelle))
                  summe += huelle.GetXPropDBL(NGBDlg.XPropKeyBewehrungsmengenauswahl, 0);
               // The sum is shown only when some enclosing outline adds an amount.
               if (summe != menge) text.Append(" (Σ ").Append(Zahlen_.ToStringEN(summe, nachkommastellen: 2)).Append(')');
            }
         }
         // Null-safe through the component and its base reinforcement, indexed by the outline's
         // layer.
         var grundbew = bauteil?.Grundbew?[(int)umriss.LageIndex()];
         if (grundbew is not null)
            text.Append('\n').Append(Melmeren.BamSprache.Uebersetzung(393, "Bewehrung")).Append(": ")
               .Append(grundbew.Stabgroesse.ToString()).Append(" / ").Append(Zahlen_.ToStringEN((double)grundbew.Stababstand));
         umriss.ToolTip = text.ToString();
      }
   }
}
