/*
 * Lets the user edit NGB outlines, which are polylines on a layer. For a chosen outline it
 * collects all outlines of the layer and numbers them. It then finds the outline's Bewehrungsfeld
 * and base reinforcement and computes reinforcement suggestions. After that it either shows this
 * dialog (ModifyNGB) or, for a new bar diameter, picks a matching suggestion without one
 * (StabdmsrAendern). Results are written to the polyline as XProps by SetzeXProp and read back by
 * XPropBasisdaten under the same keys. VorbereitungAuswahloptionen must run before the dialog,
 * because it loads the outlines into the global model whose indexes the dialog writes through.
 */
using MultiColumnKomboBox;
using Melmeren;
using SuperControls;
using SharedVDraw;
using Microsoft.CodeAnalysis;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using MiviTro.Professional.ActionCollection;
using MiviTro.Professional.Actions;
using MiviTro.Professional.Constants;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using MiviTro.Render;
using MiviTro.Professional.Utilities;
using Index = Melmeren.Index;

namespace ZalbeVel
{	
	[Melmeren.ZustandsänderungAttribute("DropDownStyle war bis 27.02.2025 16:16 nicht zugewiesen.")]
	public partial class NGBDlg : GenericForm
   {
      /// <summary>
      /// The foreign amount is fixed once here. For example, a base reinforcement of 377 plus 200
      /// from enclosing outlines gives 577. A null extra list becomes empty so that the Count
      /// checks and index arithmetic below never meet null.
      /// </summary>
      public NGBDlg(vdFigure ngbFig, int ngbIndex, Melmeren.FlaechenbewDaten grundbew, double vorhandeneGesamtbewehrungsmengeEinhuellenderNGBs, List<VorschlagNGB> vorschlaege, int iLage, List<VorschlagNGB> extraVorschlaegeBeiKeinemStoss)
      {
         InitializeComponent();
         NGBewPolygon = ngbFig;
         GesamtbewehrungsmengeEinhuellenderNGBs = vorhandeneGesamtbewehrungsmengeEinhuellenderNGBs;
         Grundbew = grundbew;
         GesamtFremdbewehrungsmenge = Grundbew.Bewehrungsmenge(out _) + GesamtbewehrungsmengeEinhuellenderNGBs;
         Vorschlaege = vorschlaege;
         ExtraVorschlaegeBeiKeinemStoss = extraVorschlaegeBeiKeinemStoss ?? new List<VorschlagNGB>();
         NGBewIndex = ngbIndex;
         ILage = iLage;
         // The unit label is chosen once per dialog from the document's unit system.
         labelAs.Text = Gl.Doc().IsInImperialUnits() ? $"in²/ft" : $"mm²/m";
      }

      /// <summary>
      /// The polyline that receives the XProps when OK is accepted.
      /// </summary>
      readonly vdFigure NGBewPolygon;

      readonly double GesamtbewehrungsmengeEinhuellenderNGBs;

      readonly FlaechenbewDaten Grundbew;

      /// <summary>
      /// Base reinforcement plus the sum over enclosing outlines. Every displayed total and
      /// shortfall starts from this value.
      /// </summary>
      private double GesamtFremdbewehrungsmenge
      {
         get;
         init;
      }

      /// <summary>
      /// With 577 foreign and a selected suggestion of 150, this returns 727. With no selection
      /// (index -1) it returns 577 unchanged.
      /// </summary>
      double AktuellGesamtVorhandeneBewehrungsmenge()
      {
         return cbBoxBew.SelectedItemIndex > -1 ? (GesamtFremdbewehrungsmenge + Vorschlagsauswahl(cbBoxBew.SelectedItemIndex).Bewehrungsmenge) : GesamtFremdbewehrungsmenge;
      }

      /// <summary>
      /// Together with ExtraVorschlaegeBeiKeinemStoss this forms one index space for the combo
      /// rows, resolved by Vorschlagsauswahl.
      /// </summary>
      readonly List<VorschlagNGB> Vorschlaege;

      readonly List<VorschlagNGB> ExtraVorschlaegeBeiKeinemStoss;

      /// <summary>
      /// Index into BamGlo.Bauteil.NGB[ILage]. It is only valid because it comes from the same
      /// selection that VorbereitungAuswahloptionen passed to SetzeNGBs.
      /// </summary>
      readonly int NGBewIndex;

      readonly int ILage;

      /// <summary>
      /// Computes the shortfall from the base and enclosing amounts only; the selected suggestion
      /// is not included. A required value of 700 against 577 shows "123.00", and a negative result
      /// leaves the field blank. The required value is read with 0 as the fallback.
      /// </summary>
      public void AsreqChanged(object o, EventArgs e)
      {
         var BewMengenRestNeuErforderlich = gesamtAsreq.GetDBL(0) - GesamtFremdbewehrungsmenge;
         FehlendeBew.SText = BewMengenRestNeuErforderlich < 0 ? "" : Zahlen_.ToStringEN(BewMengenRestNeuErforderlich, nachkommastellen: 2);
      }

      void ok_Click(object sender, EventArgs e)
      {
         var gesamtBewehrungsmengenbedarf = gesamtAsreq.GetDBL(0);
         // An empty distance box falls back to NaN, and that NaN is what SetzeXProp stores.
         var abstandZumGrundbewstab = new AngabewertOrNaN<double>(tbAbstandZumGrundbewstab.GetDBL(Double.NaN));
         // The shortfall question is asked only when a suggestion is selected. With no selection
         // the dialog closes after storing just the required total and the distance.
         if (cbBoxBew.SelectedItemIndex > -1 && (gesamtBewehrungsmengenbedarf > AktuellGesamtVorhandeneBewehrungsmenge()))
         {
            if (Melmeren.MsgBox.Ask(Melmeren.BamSprache.Uebersetzung(1192, "Die gewählte Bewehrungsmenge ist kleiner als der Gesamtbedarf!\nWollen Sie ändern?"), SprachenMgr.Uebersetze("Bitte prüfen"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
               return;
         }
         Optional<(Index iVorschl, NGBewBasisdaten basisdaten, double bewehrungsmengenauswahl)> auswahlfeld = default;
         if (cbBoxBew.SelectedItemIndex > -1)
         {
            VorschlagNGB bewehrungsmengenvorschlag = Vorschlagsauswahl(cbBoxBew.SelectedItemIndex);
            var basisdaten = bewehrungsmengenvorschlag.Basisdaten;
            auswahlfeld = (cbBoxBew.SelectedItemIndex, basisdaten, bewehrungsmengenvorschlag.Bewehrungsmenge);
            // The extension flag from the current component is copied into the Melmeren model.
            // Then the model entry for this outline is updated in place with the chosen bar data.
            Melmeren.BamGlo.Bauteil.NGB.UebererforderlichHinausverlaengern = Gl.AktuellesBauteil.NGB_UebererforderlichHinausverlaengern;
            var nGB = Melmeren.BamGlo.Bauteil.NGB[ILage][NGBewIndex];
            nGB.Dmsr = basisdaten.Dmsr;
            nGB.AnzahlNGBstaebeInGB = basisdaten.AnzahlNGBstaebeInGB;
            nGB.AnzGBFaecherVorRgasse = basisdaten.AnzGBFaecherVorRgasse;
         }
         // The outline properties are written after the shortfall question, so answering Yes
         // keeps the dialog open with nothing stored yet.
         SetzeXProp((gesamtBewehrungsmengenbedarf, abstandZumGrundbewstab), auswahlfeld, NGBewPolygon);
         // DialogResult is set before the layout is saved. ModifyNGB checks exactly this result.
         DialogResult = DialogResult.OK;
         FensterlayoutSpeichern();
      }

      /// <summary>
      /// Direction passed to nGewLage.Vorschlaege when suggestions are computed.
      /// </summary>
      const Hauptrichtung Plattenzerlegungsstabricht = Hauptrichtung.Ausserhalb;
      /// <summary>
      /// Maps a combined combo index to a suggestion. With 3 regular suggestions and 2 extras,
      /// index 4 gives extras[4 - 3] = extras[1].
      /// </summary>
      VorschlagNGB Vorschlagsauswahl(int index)
      {
         return index < Vorschlaege.Count ? Vorschlaege[index] : ExtraVorschlaegeBeiKeinemStoss[index - Vorschlaege.Count];
      }

      void cbBoxBew_SelectedItemIndexChanged(object sender, EventArgs e)
      {
         // Refreshes the displayed available total whenever the selection changes.
         vorhGesamtAs.SText = Zahlen_.ToStringEN(AktuellGesamtVorhandeneBewehrungsmenge(), nachkommastellen: 2);
      }

      /// <summary>
      /// Does nothing when there are no extra suggestions, so the combo rows stay as they are.
      /// </summary>
      void cbStossManuellZuEntfernen_CheckedChanged(object sender, EventArgs e)
      {
         if (ExtraVorschlaegeBeiKeinemStoss.Count > 0)
         {
            if (cboxStossManuellZuEntfernen.CheckBoxxChecked())
            {
               // Checking the box passes the extra suggestions to VorschlaegeKomboboxFuellen with
               // an invalid index.
               VorschlaegeKomboboxFuellen(cbBoxBew, ExtraVorschlaegeBeiKeinemStoss.AsSpan(), Index.DefaultUngueltig(), NGBewPolygon);
            }
            else
            {
               // The loop never changes i; each pass removes the last row until the row count
               // reaches i + 1. With 5 rows and 2 extras, i = 2, and rows are removed while 2 <
               // rows - 1, leaving 3. Math.Max with -1 stops it at zero rows when there are fewer
               // rows than extras.
               for (var i = Math.Max(-1, cbBoxBew.Table.Rows.Count - ExtraVorschlaegeBeiKeinemStoss.Count - 1); i < cbBoxBew.Table.Rows.Count - 1; cbBoxBew.Table.Rows.RemoveAt(cbBoxBew.Table.Rows.Count - 1)) ;
            }
         }
      }
      /// <summary>
      /// XProp keys shared by SetzeXProp, XPropBasisdaten and SammlungEinhuellenderNGBs. Changing a
      /// key means values already stored on polylines under the old key are no longer read.
      /// </summary>
      [Anwendungskontext("Bewehrungsmenge")]
      internal const string XPropKeyBewehrungsmengenauswahl = "As";
      internal const string GesamtBewehrungsmengenbedarf = "Asreq";
      internal const string XPropKeyNGBumrissindex = "Nr";
      internal const string XPropKeyVorschlagsauswahlindex = "iRfSel";
      internal const string XPropKeyRandabstandZumGrundbewstab = "offsBrb";
      /// <summary>
      /// Tolerance passed to ImBewFUmrissLKoordSys when finding which Bewehrungsfeld outline
      /// contains an NGB outline.
      /// </summary>
      internal const double AbstandstoleranzWoUmrissknotenAnBFUmrisskantenAlsDrinnenGilt = 0.01;

      private System.ComponentModel.IContainer components;
      private AbrundbareTaste ok;
      private HelpProvider helpProvider1;
      private Label label1;
      private SuperCombo gesamtAsreq;
      private Label labelGbew;
      private Label label8;
      private Label label9;
      private Label bewcaption;
      private ComboBox cbBew;
      private MultiColumnComboBox cbBoxBew;
      private SuperCombo tbGrundbew;
      private SuperCombo FehlendeBew;
      private Label labelAs;
      private SuperCombo vorhGesamtAs;
      private SuperCombo cboxStossManuellZuEntfernen;
      private SuperCombo tbAbstandZumGrundbewstab;
      private Label lbAbstandZumGrundbewstab;

      /// <summary>
      /// Compares the base reinforcement spacing and diameter of the layer with values stored on
      /// layer 0 under "{lage}.dist" and "{lage}.diam". Only when either differs are the new values
      /// stored and the tooltips rebuilt. Missing properties read as 0.
      /// </summary>
      public static void Event_NodeSelected_NGB(Melmeren.LageDE lage)
      {
         Gl.AktuellesBauteil_DateilesenFallPfadAbweichendVomBaumstruktur();
         var grundbewLage = Gl.AktuellesBauteil.Grundbew[(int)lage];
         string distKey = $"{lage}.dist";
         string diamKey = $"{lage}.diam";
         double gespeicherterAbstand = Bauteil.GetLayer0XPropDBL(distKey, 0);
         float gespeicherterDmsr = Bauteil.GetLayer0XPropZahl<float>(diamKey, 0f);
         if (grundbewLage.Stabgroesse.Dmsr != gespeicherterDmsr || grundbewLage.Stababstand != (Verlegeabstand)gespeicherterAbstand)
         {
            Bauteil.SetLayer0XPropDBL(distKey, (double)grundbewLage.Stababstand);
            Bauteil.SetLayer0XPropDBL(diamKey, grundbewLage.Stabgroesse.Dmsr);
            UpDateNgbTooltip(lage);
         }
      }

      /// <summary>
      /// Returns false only when GetContours yields null. Otherwise it rebuilds every outline's
      /// tooltip, resets its line weight to by-layer and redraws the document.
      /// </summary>
      public static bool UpDateNgbTooltip(Melmeren.LageDE lage)
      {
         Gl.AktuellesBauteil_DateilesenFallPfadAbweichendVomBaumstruktur();
         Bauteil bauteil = Gl.AktuellesBauteil;
         vdDocument doc = Gl.Doc();
         // The using block disposes the selection after the loop, so the tooltips receive it only
         // while it is alive.
         using (var alleNGBumrisse = doc.GetContours(Bamlayerkenner.NGB, lage, true, "vdPolyline"))
         {
            if (alleNGBumrisse == null)
            {
               return false;
            }
            foreach (vdPolyline pli in alleNGBumrisse)
            {
               pli.NGB_SetTooltip(bauteil, alleNGBumrisse);
               pli.LineWeight = VdConstLineWeight.LW_BYLAYER;
               pli.Update();
            }
            doc.Redraw(true);
            return true;
         }
      }

      /// <summary>
      /// Resets the last problem-free stage before the empty check, so the reset happens even when
      /// the layer has no outlines. With outlines present, the user is told to redefine them, and
      /// each outline is marked.
      /// </summary>
      public static void BewehrungsparameterChangedHandler(Melmeren.LageDE lage)
      {
         using var alleNGBumrisse = VdDocumentExts.GetContours(Gl.Doc(), Bamlayerkenner.NGB, lage, true, "vdPolyline");
         Gl.SetzeZuletztProblemfreieStufe(lage, VDrawModellbereich.Baumknotenfolge.BewFU, VDrawModellbereich.Baumknotenfolge.Production, true);
         if (alleNGBumrisse.IsNullOrEmpty())
         {
            return;
         }
         var lageRicht = LagenMgr.LageRichtString(lage);
         MessageBox.Show(Form.ActiveForm, Melmeren.BamSprache.Uebersetzung(169, $"Bitte Nichtgrundbewehrung in Lage {lageRicht} neu festlegen!", true, new Melmeren.Zeichenfolge(lageRicht)), SprachenMgr.Nichtgrundbewehrung, MessageBoxButtons.OK, MessageBoxIcon.Information);
         Gl.AktuellesBauteil_DateilesenFallPfadAbweichendVomBaumstruktur();
         Bauteil bauteil = Gl.AktuellesBauteil;
         foreach (vdPolyline ngbpli in alleNGBumrisse)
         {
            // Overwrites the "Typ" XProp, which SetzeXProp fills with AnzGBFaecherVorRgasse, with
            // -1.
            ngbpli.SetXPropInt("Typ", -1);
            ngbpli.NGB_SetTooltip(bauteil);
         }
      }

      /// <summary>
      /// Returns Ungueltig when there are no suggestions or the dialog is not confirmed with OK. A
      /// single suggestion still opens the dialog, after the warning from
      /// VorbereitungAuswahloptionen.
      /// </summary>
      internal static Melmeren.Bool3states ModifyNGB(vdPolyline umriss, string layername)
      {
         ReadOnlySpan<vdPolyline> empfaengerNGBsEinesBFU = [umriss];
         var vorschlaege = VorbereitungAuswahloptionen(empfaengerNGBsEinesBFU, layername, out var alleNGBumrisse, out var gesamtbewehrungsmengeEinhuellenderNGBs, out var grundbewInZeichEinh, out var extraVorschlaegeBeiKeinemStoss);
         using (alleNGBumrisse)
         {
            if (vorschlaege.Count == 0)
            {
               return Bool3states.Ungueltig;
            }
            int ilage = (int)LagenMgr.Lage(layername);
            var doc = Gl.Doc();
            var bauteil = Gl.AktuellesBauteil;
            // Position of the outline in the same selection that was loaded into the model, so the
            // dialog writes to the matching model entry.
            var iNGBew = alleNGBumrisse.GetObjectIndex(umriss);
            using (var dlg = new NGBDlg(umriss, iNGBew, grundbewInZeichEinh, gesamtbewehrungsmengeEinhuellenderNGBs, vorschlaege, ilage, extraVorschlaegeBeiKeinemStoss))
            {
               if (dlg.ShowDialog() != DialogResult.OK)
               {
                  return Bool3states.Ungueltig;
               }
               // After OK, the bar fields are synchronized and redrawn. Then only the edited
               // outline and the outlines it encloses get new tooltips.
               CmdFuncsMgr.StabfelderSynchronisieren_Zeichnen(eReactor.eNGBModified, doc, true, true, false);

               umriss.NGB_SetTooltip(bauteil, alleNGBumrisse);
               foreach (vdPolyline pli in alleNGBumrisse)
               {
                  if (pli != umriss)
                  {
                     if (umriss.SchliesstEin(pli))
                     {
                        pli.NGB_SetTooltip(bauteil, alleNGBumrisse);
                     }
                  }
               }
               return Bool3states.Ok;
            }
         }
      }

      /// <summary>
      /// Callers must dispose alleNGBumrisse, which is why ModifyNGB wraps it in using. The first
      /// outline in the span decides the enclosing outlines. Every listed outline found in the
      /// selection must lie in the same Bewehrungsfeld, or an empty list is returned after a stop
      /// message.
      /// </summary>
      internal static List<VorschlagNGB> VorbereitungAuswahloptionen(ReadOnlySpan<vdPolyline> empfaengerNGBsEinesBFU, string layername, out vdSelection alleNGBumrisse, out double gesamtbewehrungsmengeEinhuellenderNGBs, out Melmeren.FlaechenbewDaten grundbewInZeichEinh, out List<VorschlagNGB> extraVorschlaegeBeiKeinemStoss, string thema = null)
      {
         // This local function shadows the static method of the same name, so the call near the
         // end binds to it.
         void FehlenderNGBvorschlagMelden()
         {
            Melmeren.MsgBox.Inform(Melmeren.String_.Concat_Max100kChars(SprachenMgr.Uebersetze("Keine Bewehrungsvorschläge für innere AS-Höhenlinien vorhanden").AsSpan(), "\n\n".AsSpan(), SprachenMgr.Uebersetze("Bitte Bewehrung für tiefer liegende Höhenlinie ändern!").AsSpan(), "\n".AsSpan(), SprachenMgr.Uebersetze("oder Stababstand der Grundbewehrung vergrößern,").AsSpan(), "\n".AsSpan(), SprachenMgr.Uebersetze("oder Nichtgrundbewehrungsumriss löschen!").AsSpan()), Melmeren.BamSprache.Uebersetzung(24, "Nichtgrundbewehrungen"));
         }

         // Every out value is set first, so each early return leaves defined results: an empty
         // selection, 0, default and an empty list.
         alleNGBumrisse = new vdSelection();
         gesamtbewehrungsmengeEinhuellenderNGBs = 0;
         grundbewInZeichEinh = default;
         extraVorschlaegeBeiKeinemStoss = new List<VorschlagNGB>();
         if (empfaengerNGBsEinesBFU.Length == 0)
         {
            return new List<VorschlagNGB>();
         }
         Gl.AktuellesBauteil_DateilesenFallPfadAbweichendVomBaumstruktur();
         var bauteil = Gl.AktuellesBauteil;
         // The Melmeren global project and component are synchronized with the current ones before
         // SetzeNGBs and the suggestions read from them.
         ObnoRio_.SyncData(Melmeren.BamGlo.Projekt, Gl.AktuellesProjekt);
         ObnoRio_.SyncDataOk(Melmeren.BamGlo.Bauteil, bauteil, Gl.AktuellesProjekt, Bool.Ok, true);
         Melmeren.LageDE lage = LagenMgr.Lage(layername);
         int ilage = (int)lage;
         var empfaengerNGB = empfaengerNGBsEinesBFU[0];
         alleNGBumrisse = empfaengerNGB.Document.GetContours(Bamlayerkenner.NGB, lage, true, "vdPolyline");
         if (alleNGBumrisse.IsNullOrEmpty())
         {
            return new List<VorschlagNGB>();
         }
         // Writes each outline's position as the "Nr" XProp. This must match the order SetzeNGBs
         // uses a few lines later.
         SetzeUmrissIndexeUndTooltips(bauteil, alleNGBumrisse);
         thema ??= SprachenMgr.Nichtgrundbewehrung;

         // Only the first outline's chain of enclosing outlines is summed. The selection is
         // disposed when the method returns.
         using var einhuellend = SammlungEinhuellenderNGBs(empfaengerNGB, alleNGBumrisse, out gesamtbewehrungsmengeEinhuellenderNGBs, thema);
         // Ermittlung anwendbarer Bewehrung:
         Melmeren.BamGlo.Bauteil.SetzeNGBs(lage, alleNGBumrisse);
         var nGewLage = Melmeren.BamGlo.Bauteil.NGB[ilage];

         Melmeren.BamPolyfamilie<Melmeren.Bewehrungsfeld> ngbPolyfamilie = null;
         Melmeren.Index ngbIndex = Index.DefaultUngueltig();
         foreach (var probeNGB in empfaengerNGBsEinesBFU)
         {
            // Outlines that are not on the NGB contours of this layer are skipped and do not
            // affect the result.
            if (alleNGBumrisse.GetObjectIndex(probeNGB) < 0)
            {
               continue;
            }
            Index blablapolyindex = alleNGBumrisse.GetObjectIndex(probeNGB);
            nGewLage[(int)blablapolyindex].ImBewFUmrissLKoordSys(ilage, out var bfu, (TasksguenstigeToleranz<double>)AbstandstoleranzWoUmrissknotenAnBFUmrisskantenAlsDrinnenGilt);
            // An outline with no Bewehrungsfeld, or with one different from the first outline's,
            // aborts the whole preparation.
            if (bfu == null || (ngbPolyfamilie != null && bfu != ngbPolyfamilie))
            {
               Melmeren.MsgBox.Stop($"{Melmeren.BamSprache.Uebersetzung(938, "Bewehrungsfeldumriss unklar")}!", thema);
               return new List<VorschlagNGB>();
            }
            if (ngbPolyfamilie == null)
            {
               ngbPolyfamilie = bfu;
               ngbIndex = blablapolyindex;
            }
         }
         if (ngbPolyfamilie == null)
         {
            return new List<VorschlagNGB>();
         }
         // The base reinforcement is read from the outer outline of the Bewehrungsfeld. In
         // imperial documents it is scaled by 1 / FactorInToMm.
         grundbewInZeichEinh = ngbPolyfamilie.Aussenumriss.GetBewehrung(Melmeren.BamGlo.Bauteil.Grundbew[ilage].Bewehrungsdaten());
         if (Gl.Doc().IsInImperialUnits())
         {
            grundbewInZeichEinh = grundbewInZeichEinh.EinheitenUmgerechnet((MehrpraezisionsZahl<double, float>)(1 / Einheiten.FactorInToMm));
         }
         var vorschlaege = nGewLage.Vorschlaege(ngbIndex, Plattenzerlegungsstabricht, grundbewInZeichEinh, out extraVorschlaegeBeiKeinemStoss);
         // Fewer than two suggestions trigger the message, but the list is still returned. Only an
         // empty list makes ModifyNGB stop.
         if (vorschlaege.Count < 2)
         {
            FehlenderNGBvorschlagMelden();
         }
         return vorschlaege;
      }

      /// <summary>
      /// Shows the same message as the local function inside VorbereitungAuswahloptionen, for
      /// callers elsewhere.
      /// </summary>
      internal static void FehlenderNGBvorschlagMelden()
      {
         Melmeren.MsgBox.Inform(Melmeren.String_.Concat_Max100kChars(SprachenMgr.Uebersetze("Keine Bewehrungsvorschläge für innere AS-Höhenlinien vorhanden").AsSpan(), "\n\n".AsSpan(), SprachenMgr.Uebersetze("Bitte Bewehrung für tiefer liegende Höhenlinie ändern!").AsSpan(), "\n".AsSpan(), SprachenMgr.Uebersetze("oder Stababstand der Grundbewehrung vergrößern,").AsSpan(), "\n".AsSpan(), SprachenMgr.Uebersetze("oder Nichtgrundbewehrungsumriss löschen!").AsSpan()), Melmeren.BamSprache.Uebersetzung(24, "Nichtgrundbewehrungen"));
      }

      /// <summary>
      /// Walks outward through the smallest container of each found outline until none is left,
      /// adding each container's "As" XProp. For example, an outline inside A (As 200), which lies
      /// inside B (no As), gives a total of 200 and a warning count of 1. The caller owns the
      /// returned selection.
      /// </summary>
      internal static vdSelection SammlungEinhuellenderNGBs(vdPolyline probeNGB, vdSelection alleNGBs, out double gesamtbewehrungsmengeEinhuellenderNGBs, string thema = null)
      {
         thema ??= SprachenMgr.Nichtgrundbewehrung;

         var einhuellendeNGBs = new vdSelection();
         int anzahlOhneBewehrungsangabe = 0;
         gesamtbewehrungsmengeEinhuellenderNGBs = 0;
         var pliEinhuellend = probeNGB;
         while (true)
         { 
            pliEinhuellend = alleNGBs.GetSmallestConatinerPli(pliEinhuellend);
            if (pliEinhuellend == null)
            {
               break;
            }
            var bewehrungsmengenauswahl = pliEinhuellend.GetXPropDBL(NGBDlg.XPropKeyBewehrungsmengenauswahl, 0);
            // A missing or zero "As" adds nothing to the sum, but it is counted for the warning.
            if (bewehrungsmengenauswahl == 0)
            {
               anzahlOhneBewehrungsangabe++;
            }
            gesamtbewehrungsmengeEinhuellenderNGBs += bewehrungsmengenauswahl;
            einhuellendeNGBs.Add(pliEinhuellend);
         }
         if (anzahlOhneBewehrungsangabe > 0)
         {
            Melmeren.MsgBox.Warn($"{Melmeren.BamSprache.Uebersetzung(1844, "Anzahl einhüllender Umrisse ohne Bewehrungsangabe")} = {anzahlOhneBewehrungsangabe}", thema);
         }
         return einhuellendeNGBs;
      }

      /// <summary>
      /// Numbers the outlines by their position in the selection and rebuilds each tooltip.
      /// </summary>
      private static void SetzeUmrissIndexeUndTooltips(Bauteil bt, vdSelection NGBpolylinen)
      {
         foreach (vdPolyline pli in NGBpolylinen)
         {
            var umrissindex = NGBpolylinen.GetObjectIndex(pli);
            pli.SetXPropInt(NGBDlg.XPropKeyNGBumrissindex, umrissindex);
            pli.NGB_SetTooltip(bt);
         }
      }

      /// <summary>
      /// The distance and the required total are always written. The suggestion index, "pc", "D",
      /// "Typ" and "As" are written only when a suggestion was chosen; otherwise the previously
      /// stored values stay.
      /// </summary>
      static void SetzeXProp((double gesamtBewmengenBedarf, AngabewertOrNaN<double> abstandZumGrundbewstab) eingabefelder, Optional<(Index iVorschl, Melmeren.NGBewBasisdaten basisdaten, double bewehrungsmengenauswahl)> auswahlfeld, vdFigure zielNGBewPolygon)
      {
         zielNGBewPolygon.SetXPropZahl(XPropKeyRandabstandZumGrundbewstab, eingabefelder.abstandZumGrundbewstab.Wert);

         zielNGBewPolygon.SetXPropZahl(GesamtBewehrungsmengenbedarf, eingabefelder.gesamtBewmengenBedarf);
         if (auswahlfeld.HasValue)
         {
            var (iVorschl, basisdaten, bewehrungsmengenauswahl) = auswahlfeld.Value;
            zielNGBewPolygon.SetXPropInt(XPropKeyVorschlagsauswahlindex, (int)iVorschl);
            zielNGBewPolygon.SetXPropInt("pc", basisdaten.AnzahlNGBstaebeInGB);
            zielNGBewPolygon.SetXPropDBL("D", basisdaten.Dmsr);
            zielNGBewPolygon.SetXPropInt("Typ", basisdaten.AnzGBFaecherVorRgasse);
            zielNGBewPolygon.SetXPropDBL(NGBDlg.XPropKeyBewehrungsmengenauswahl, bewehrungsmengenauswahl);
         }
      }
         
      /// <summary>
      /// Reads back the keys that SetzeXProp writes. Missing values use the given defaults, and the
      /// required total and the selected amount fall back to 0.
      /// </summary>
      static NGBewBasisdaten XPropBasisdaten(vdFigure ngb, out double bewehrungsmengenauswahl, out double gesamtBewehrungsmengenbedarf, short defaultAnzahlNGBstaebeInGB = 0, byte defaultAnzGBFaecherVorRgasse = 0, double defaultAbstandZumGrundbewstab = Double.NaN)
      {
         gesamtBewehrungsmengenbedarf = ngb.GetXPropDBL(GesamtBewehrungsmengenbedarf, 0);
         bewehrungsmengenauswahl = ngb.XPropZahl(XPropKeyBewehrungsmengenauswahl, 0d);

         return new NGBewBasisdaten(ngb.XPropZahl("D", 0f), ngb.XPropGanzzahl("pc", defaultAnzahlNGBstaebeInGB), ngb.XPropGanzzahl("Typ", defaultAnzGBFaecherVorRgasse), ngb.XPropZahl(XPropKeyRandabstandZumGrundbewstab, defaultAbstandZumGrundbewstab));
      }

      /// <summary>
      /// Returns true on every path. Failures show a message instead of returning false. It changes
      /// the bar diameter of the selected outlines without opening the dialog.
      /// </summary>
      public static bool StabdmsrAendern(vdDocument doc)
      {
         string themenAngabe = Melmeren.BamSprache.Uebersetzung(241, "Nichtgrundbewehrungen");
         string NGBAenderungsvariante = $"{themenAngabe}, {Melmeren.BamSprache.Uebersetzung(393, "Bewehrung")} 🖉";
         // Works only in the NGB phase and on an unlocked layer.
         if (Gl.AktuelleBamlayerphase != Bamlayerkenner.NGB)
         {
            Meldungsbox.InDieserPhaseKoennenSieNGBnichtAendern(NGBAenderungsvariante);
            return true;
         }
         LageDE lage = LagenMgr.Lage((string)null);
         vdLayer derLayer = LayerMgr.Get(Bamlayerkenner.NGB, lage, doc);
         if (derLayer ==null || derLayer.Lock)
         {
            Meldungsbox.InDieserPhaseKoennenSieNGBnichtAendern(NGBAenderungsvariante);
            return true;
         }
         var umrisse = doc.SelektPolylinenToList($"{themenAngabe} → {Melmeren.BamSprache.Uebersetzung(1242, "Wählen Sie die Polylinie:")}").AsSpan();
         if (umrisse.IsNullOrEmpty())
         {
            MsgBox.Inform(SprachenMgr.KeinObjektAusgewaehlt(), NGBAenderungsvariante);
            return true;
         }
         float dmsr = doc.BenutzerStabdmsrangabe().Dmsr;
         if (dmsr.IsNaNOrNpositivN())
         {
            MsgBox.Inform($"{Melmeren.BamSprache.Uebersetzung(74, "Stabdurchmesser")} :{Melmeren.BamSprache.Uebersetzung(1180, "Ungültiger Wert!")}", NGBAenderungsvariante);
            return true;
         }
         // Suggestions are prepared once from the first selected outline and reused for every
         // outline in the loop.
         var vorschlaege = VorbereitungAuswahloptionen(umrisse, derLayer.Name, out var alleNGBumrisse, out double gesamtbewehrungsmengeEinhuellenderNGBs, out var grundbewInZeichEinh, out var extraVorschlaegeBeiKeinemStoss, NGBAenderungsvariante).AsSpan();
         Bauteil bauteil = Gl.AktuellesBauteil;
         int anzahlGeaendert = 0;
         foreach (var pli in umrisse)
         {
            // Outlines on other layers are skipped, but they still count in the total shown in the
            // final message.
            if (pli.Layer.Name != derLayer.Name)
            {
               continue;
            }
            // A missing "pc" defaults to 1 here, not 0, so the new amount is computed for at least
            // one bar.
            NGBewBasisdaten alteBasisdaten = XPropBasisdaten(pli, out _, out double gesamtBewehrungsmengenbedarf, defaultAnzahlNGBstaebeInGB: 1);
            alteBasisdaten = alteBasisdaten with { Dmsr = dmsr };
            // The new amount comes from the old data with only the diameter replaced, using the
            // base reinforcement spacing.
            double neueBewmenge = NGBewBase.BewehrungsmengeNGB(alteBasisdaten, grundbewInZeichEinh.Abstand, out _);
            var iNeuerVorschl = VorschlagNGB.FindIndex(vorschlaege, ref alteBasisdaten, neueBewmenge);

            // Outlines with no suggestion matching the new data are left unchanged.
            if (iNeuerVorschl.Ungueltig())
            {
               continue;
            }
            // The stored required total and distance are kept; only the suggestion data changes.
            SetzeXProp((gesamtBewehrungsmengenbedarf, new AngabewertOrNaN<double>(alteBasisdaten.AbstandZumGrundbewstab)), (iNeuerVorschl, alteBasisdaten, neueBewmenge), pli);
            pli.NGB_SetTooltip(bauteil);
            anzahlGeaendert++;
         }
         // Shows the success message only when every selected outline was changed. Otherwise it
         // shows the changed count, such as 2/3.
         if (anzahlGeaendert == umrisse.Length)
         {
            Melmeren.MsgBox.Inform(SprachenMgr.VorgangErfolgreichAbgeschlossen, NGBAenderungsvariante);
         }
         else
         {
            Melmeren.MsgBox.Inform(SprachenMgr.VorgangAbgeschlossen($"{Melmeren.Environment_.NewLine2}{Melmeren.BamSprache.Uebersetzung(401, "Anzahl")}: {anzahlGeaendert}/{umrisse.Length}"), NGBAenderungsvariante);
         }
         // Synchronizes the bar fields only when at least one outline changed.
         if (anzahlGeaendert > 0)
         {
            CmdFuncsMgr.StabfelderSynchronisieren_Zeichnen(eReactor.eNGBModified, doc, false, false, true);
         }
         return true;
      }

      /// <summary>
      /// Disposes the designer component container before the base form.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing && components != null)
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Creates and places the controls. The two input boxes accept empty input and have numeric
      /// ranges and imperial factors. The read-only result boxes are disabled, and cbBew is hidden.
      /// Clicking OK runs ok_Click, which is also the accept button, and Load is wired to
      /// NGBDlg_Load.
      /// </summary>
      private void InitializeComponent()
      {
         components = new System.ComponentModel.Container();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NGBDlg));
         helpProvider1 = new HelpProvider();
         cbBew = new ComboBox();
         ok = new AbrundbareTaste();
         bewcaption = new Label();
         label9 = new Label();
         label8 = new Label();
         labelGbew = new Label();
         gesamtAsreq = new SuperCombo();
         label1 = new Label();
         cbBoxBew = new MultiColumnComboBox(components);
         tbGrundbew = new SuperCombo();
         FehlendeBew = new SuperCombo();
         labelAs = new Label();
         vorhGesamtAs = new SuperCombo();
         cboxStossManuellZuEntfernen = new SuperCombo();
         tbAbstandZumGrundbewstab = new SuperCombo();
         lbAbstandZumGrundbewstab = new Label();
         SuspendLayout();
         // 
         // cbBew
         // 
         cbBew.DropDownStyle = ComboBoxStyle.DropDownList;
         cbBew.FormattingEnabled = true;
         cbBew.Location = new System.Drawing.Point(1, 383);
         cbBew.Margin = new Padding(4, 3, 4, 3);
         cbBew.Name = "cbBew";
         helpProvider1.SetShowHelp(cbBew, true);
         cbBew.Size = new System.Drawing.Size(448, 23);
         cbBew.TabIndex = 25;
         cbBew.Visible = false;
         // 
         // ok
         // 
         ok.Location = new System.Drawing.Point(1, 333);
         ok.Margin = new Padding(4, 3, 4, 3);
         ok.Name = "ok";
         ok.Size = new System.Drawing.Size(132, 32);
         ok.TabIndex = 5;
         ok.Text = "OK";
         ok.UseVisualStyleBackColor = true;
         ok.Click += ok_Click;
         // 
         // bewcaption
         // 
         bewcaption.AutoSize = true;
         bewcaption.Location = new System.Drawing.Point(1, 156);
         bewcaption.Margin = new Padding(4, 0, 4, 0);
         bewcaption.Name = "bewcaption";
         bewcaption.Size = new System.Drawing.Size(122, 15);
         bewcaption.TabIndex = 24;
         bewcaption.Text = "Gewählte Bewehrung:";
         // 
         // label9
         // 
         label9.AutoSize = true;
         label9.Location = new System.Drawing.Point(1, 112);
         label9.Margin = new Padding(4, 0, 4, 0);
         label9.Name = "label9";
         label9.Size = new System.Drawing.Size(172, 15);
         label9.TabIndex = 21;
         label9.Text = "Noch erforderliche Bewehrung:";
         // 
         // label8
         // 
         label8.AutoSize = true;
         label8.Location = new System.Drawing.Point(1, 226);
         label8.Margin = new Padding(4, 0, 4, 0);
         label8.Name = "label8";
         label8.Size = new System.Drawing.Size(140, 15);
         label8.TabIndex = 18;
         label8.Text = "Vorh. Gesamtbewehrung:";
         // 
         // labelGbew
         // 
         labelGbew.AutoSize = true;
         labelGbew.Location = new System.Drawing.Point(1, 73);
         labelGbew.Margin = new Padding(4, 0, 4, 0);
         labelGbew.Name = "labelGbew";
         labelGbew.Size = new System.Drawing.Size(123, 15);
         labelGbew.TabIndex = 13;
         labelGbew.Text = "Aus Grundbewehrung";
         // 
         // gesamtAsreq
         // 
         gesamtAsreq.DropDownStyle = ComboBoxStyle.Simple;
         gesamtAsreq.EingabefehlerVerbergen = false;
         gesamtAsreq.EmptyInputOK = Bool.Ok;
         gesamtAsreq.FactorImperialToSI = "2116.6665";
         gesamtAsreq.HatSuchtaste = false;
         gesamtAsreq.Input = InputTyp.Zahl;
         gesamtAsreq.Location = new System.Drawing.Point(226, 31);
         gesamtAsreq.Margin = new Padding(5, 3, 5, 3);
         gesamtAsreq.Name = "gesamtAsreq";
         gesamtAsreq.NumericRange = "37;19635";
         gesamtAsreq.Size = new System.Drawing.Size(80, 25);
         gesamtAsreq.SText = null;
         gesamtAsreq.TabIndex = 12;
         gesamtAsreq.XmlAdresse = "Rf";
         // 
         // label1
         // 
         label1.AutoSize = true;
         label1.Location = new System.Drawing.Point(1, 34);
         label1.Margin = new Padding(4, 0, 4, 0);
         label1.Name = "label1";
         label1.Size = new System.Drawing.Size(84, 15);
         label1.TabIndex = 9;
         label1.Text = "Gesamtbedarf:";
         // 
         // cbBoxBew
         // 
         cbBoxBew.DropDownStyle = ComboBoxStyle.DropDownList;
         cbBoxBew.BackColor = System.Drawing.SystemColors.Window;
         cbBoxBew.FormattingEnabled = true;
         cbBoxBew.Location = new System.Drawing.Point(1, 185);
         cbBoxBew.Name = "cbBoxBew";
         cbBoxBew.SelectedItemIndex = -1;
         cbBoxBew.Size = new System.Drawing.Size(448, 23);
         cbBoxBew.TabIndex = 31;
         cbBoxBew.Table = null;
         // 
         // tbGrundbew
         // 
         tbGrundbew.DropDownStyle = ComboBoxStyle.Simple;
         tbGrundbew.EingabefehlerVerbergen = false;
         tbGrundbew.EmptyInputOK = default;
         tbGrundbew.Enabled = false;
         tbGrundbew.FactorImperialToSI = null;
         tbGrundbew.HatSuchtaste = false;
         tbGrundbew.Input = InputTyp.Zahl;
         tbGrundbew.Location = new System.Drawing.Point(226, 70);
         tbGrundbew.Margin = new Padding(5, 3, 5, 3);
         tbGrundbew.Name = "tbGrundbew";
         tbGrundbew.NumericRange = "";
         tbGrundbew.Size = new System.Drawing.Size(80, 25);
         tbGrundbew.SText = null;
         tbGrundbew.TabIndex = 32;
         tbGrundbew.XmlAdresse = "Rf";
         // 
         // FehlendeBew
         // 
         FehlendeBew.DropDownStyle = ComboBoxStyle.Simple;
         FehlendeBew.EingabefehlerVerbergen = false;
         FehlendeBew.EmptyInputOK = default;
         FehlendeBew.Enabled = false;
         FehlendeBew.FactorImperialToSI = null;
         FehlendeBew.HatSuchtaste = false;
         FehlendeBew.Input = InputTyp.Zahl;
         FehlendeBew.Location = new System.Drawing.Point(226, 109);
         FehlendeBew.Margin = new Padding(5, 3, 5, 3);
         FehlendeBew.Name = "FehlendeBew";
         FehlendeBew.NumericRange = "";
         FehlendeBew.Size = new System.Drawing.Size(80, 25);
         FehlendeBew.SText = null;
         FehlendeBew.TabIndex = 33;
         FehlendeBew.XmlAdresse = "Rf";
         // 
         // labelAs
         // 
         labelAs.AutoSize = true;
         labelAs.Location = new System.Drawing.Point(226, 9);
         labelAs.Margin = new Padding(4, 0, 4, 0);
         labelAs.Name = "labelAs";
         labelAs.Size = new System.Drawing.Size(85, 15);
         labelAs.TabIndex = 34;
         labelAs.Text = "mm²/m | in²/ft";
         // 
         // vorhGesamtAs
         // 
         vorhGesamtAs.DropDownStyle = ComboBoxStyle.Simple;
         vorhGesamtAs.EingabefehlerVerbergen = false;
         vorhGesamtAs.EmptyInputOK = default;
         vorhGesamtAs.Enabled = false;
         vorhGesamtAs.FactorImperialToSI = null;
         vorhGesamtAs.HatSuchtaste = false;
         vorhGesamtAs.Input = InputTyp.Zahl;
         vorhGesamtAs.Location = new System.Drawing.Point(226, 223);
         vorhGesamtAs.Margin = new Padding(5, 3, 5, 3);
         vorhGesamtAs.Name = "vorhGesamtAs";
         vorhGesamtAs.NumericRange = "";
         vorhGesamtAs.Size = new System.Drawing.Size(80, 25);
         vorhGesamtAs.SText = null;
         vorhGesamtAs.TabIndex = 35;
         vorhGesamtAs.XmlAdresse = "Rf";
         // 
         // cbStossManuellZuEntfernen
         // 
         cboxStossManuellZuEntfernen.DropDownStyle = ComboBoxStyle.DropDown;
         cboxStossManuellZuEntfernen.EingabefehlerVerbergen = false;
         cboxStossManuellZuEntfernen.EmptyInputOK = default;
         cboxStossManuellZuEntfernen.FactorImperialToSI = null;
         cboxStossManuellZuEntfernen.HatSuchtaste = false;
         cboxStossManuellZuEntfernen.Input = InputTyp.CheckBox;
         cboxStossManuellZuEntfernen.Location = new System.Drawing.Point(1, 300);
         cboxStossManuellZuEntfernen.Margin = new Padding(6);
         cboxStossManuellZuEntfernen.Name = "cbStossManuellZuEntfernen";
         cboxStossManuellZuEntfernen.NumericRange = null;
         cboxStossManuellZuEntfernen.RightToLeft = RightToLeft.No;
         cboxStossManuellZuEntfernen.Size = new System.Drawing.Size(448, 24);
         cboxStossManuellZuEntfernen.SText = "Übergreifungsstoß der Nichtgrundbewehrung wird manuell entfernt.";
         cboxStossManuellZuEntfernen.TabIndex = 42;
         cboxStossManuellZuEntfernen.XmlAdresse = "Rf";
         // 
         // tbAbstandZumGrundbewstab
         // 
         tbAbstandZumGrundbewstab.DropDownStyle = ComboBoxStyle.Simple;
         tbAbstandZumGrundbewstab.EingabefehlerVerbergen = false;
         tbAbstandZumGrundbewstab.EmptyInputOK = Bool.Ok;
         tbAbstandZumGrundbewstab.FactorImperialToSI = "25.4";
         tbAbstandZumGrundbewstab.HatSuchtaste = false;
         tbAbstandZumGrundbewstab.Input = InputTyp.Zahl;
         tbAbstandZumGrundbewstab.Location = new System.Drawing.Point(226, 262);
         tbAbstandZumGrundbewstab.Margin = new Padding(5, 3, 5, 3);
         tbAbstandZumGrundbewstab.Name = "tbAbstandZumGrundbewstab";
         tbAbstandZumGrundbewstab.NumericRange = "50;228.6";
         tbAbstandZumGrundbewstab.Size = new System.Drawing.Size(80, 25);
         tbAbstandZumGrundbewstab.SText = null;
         tbAbstandZumGrundbewstab.TabIndex = 44;
         tbAbstandZumGrundbewstab.Tag = "";
         tbAbstandZumGrundbewstab.XmlAdresse = "Rf";
         // 
         // lbAbstandZumGrundbewstab
         // 
         lbAbstandZumGrundbewstab.AutoSize = true;
         lbAbstandZumGrundbewstab.Location = new System.Drawing.Point(1, 265);
         lbAbstandZumGrundbewstab.Margin = new Padding(4, 0, 4, 0);
         lbAbstandZumGrundbewstab.Name = "lbAbstandZumGrundbewstab";
         lbAbstandZumGrundbewstab.Size = new System.Drawing.Size(51, 15);
         lbAbstandZumGrundbewstab.TabIndex = 43;
         lbAbstandZumGrundbewstab.Text = "Abstand";
         // 
         // NGBDlg
         // 
         AcceptButton = ok;
         AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
         AutoScaleMode = AutoScaleMode.Font;
         AutoSize = true;
         AutoSizeMode = AutoSizeMode.GrowAndShrink;
         ClientSize = new System.Drawing.Size(453, 476);
         Controls.Add(tbAbstandZumGrundbewstab);
         Controls.Add(lbAbstandZumGrundbewstab);
         Controls.Add(cboxStossManuellZuEntfernen);
         Controls.Add(vorhGesamtAs);
         Controls.Add(labelAs);
         Controls.Add(FehlendeBew);
         Controls.Add(tbGrundbew);
         Controls.Add(cbBoxBew);
         Controls.Add(cbBew);
         Controls.Add(bewcaption);
         Controls.Add(label9);
         Controls.Add(label8);
         Controls.Add(labelGbew);
         Controls.Add(gesamtAsreq);
         Controls.Add(label1);
         Controls.Add(ok);
         Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
         Margin = new Padding(4, 3, 4, 3);
         MaximizeBox = false;
         MinimizeBox = false;
         Name = "NGBDlg";
         Text = "Bewehrungsbedarf im Gebiet NGB #";
         Load += NGBDlg_Load;
         ResumeLayout(false);
         PerformLayout();
      }
   }
}
