/*
 * Checks the NGB outlines of one layer against the reinforcement-field outline families, reports
 * missing or invalid outlines, records the resulting stage through SetzeZuletztProblemfreieStufe
 * and can refresh the NGB hatching. It also prepares the CAD document: optional backup and
 * deletion, opening, display settings, template copying, units, dimension style and active text
 * style. NGBUmrissePruefen drives the check and calls the helpers Umrissfamilien,
 * FehlendeUmrisseMelden, UnzulaessigenUmrissMelden and NGBPruefergebnisSetzen in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Melmeren;
using SharedVDraw;
using MiviTro.Geometry;
using MiviTro.Professional.Constants;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;

namespace ZalbeVel
{
  internal partial class CmdFuncsMgr
  {
    /// <summary>
    /// The tuple's handledim silences the missing-NGB report and its handlehatch is passed to
    /// CheckUmriss and silences the missing-field report. The separate handlehatch parameter only
    /// decides whether hatching is refreshed at the end.
    /// </summary>
    internal static Angelegenheitstand NGBUmrissePruefen(vdDocument doc, LageDE lage, (bool handlehatch, bool handledim, Melmeren.Bool stumm) stumm, bool handlehatch = false)
    {
      var phase = Bamlayerkenner.NGB;
      var umrissalle = doc.GetFigurenAlsGeschlossenePolylinien(lage, phase);

      if (umrissalle.Count == 0)
        return FehlendeUmrisseMelden(lage, phase, stumm.handledim);

      foreach (vdPolyline umriss in umrissalle)
      {
        // A failing outline records the failed stage at once, but the loop goes on, and the call
        // at the end sets the stage again.
        if (umriss.CheckUmriss(stumm.handlehatch, out _, phase, lage) == false)
          NGBPruefergebnisSetzen(false, lage, false);
      }
      var fam = Umrissfamilien(lage, Bamlayerkenner.BewF, doc, out var schneidenAndereAnKante);

      if (fam.Count == 0)
        return FehlendeUmrisseMelden(lage, Bamlayerkenner.BewF, stumm.handlehatch);

      // If any field outlines cut each other at an edge, only the first such pair is reported and
      // the check stops there.
      if (schneidenAndereAnKante.Count > 0)
        return UnzulaessigenUmrissMelden(schneidenAndereAnKante[0], lage, Bamlayerkenner.BewF);

      // The reporting step below indexes fall and umrissalle together, so fall holds one entry per
      // NGB outline.
      var moeglicheFall = vdPolyExts.InnenumrisseZuordnen(fam, umrissalle, out var fall, true);

      var index = -1;
      // A failed assignment is still accepted when no entry carries the Schneidend flag. Identity
      // stores the found position in index. Example: fall = [Wertlos, Schneidend] gives index 1,
      // so the check fails and the second outline is reported. When the assignment succeeded, this
      // is skipped and index stays -1.
      if (!moeglicheFall
          && ErweiterungenBCL.Identity(Array.FindIndex(fall, f => Enum_.HasFlag_(f, Gemeinbereiche.Schneidend)), out index) == -1)
        moeglicheFall = true;

      if (moeglicheFall)
      {
        if (stumm.stumm == Melmeren.Bool.falsch)
        {
          bool fett = false;
          foreach (vdPolyline umriss in umrissalle)
          {
            // One outline drawn with LW_211 is enough to show the message that bold outlines need
            // more reinforcement.
            if (umriss.LineWeight == VdConstLineWeight.LW_211)
            {
              fett = true;
              break;
            }
          }

          if (fett)
            MessageBox.Show(BamSprache.Uebersetzung(242, "Bewehrung der fett gezeichneten Nichtgrundbewehrung muss erhöht/neu definiert werden!"));
          else
            MessageBox.Show(BamSprache.Uebersetzung(243, "Nichtgrundbewehrungen sind in Ordnung"));
        }
        Gl.SetzeZuletztProblemfreieStufe(lage, VDrawModellbereich.Baumknotenfolge.NGB, VDrawModellbereich.Baumknotenfolge.Production, false);
      }
      else if (fall.Length != 0)
      {
        // mark the not accepted Area
        if (index < 0) index = 0;// mark the first
        UnzulaessigenUmrissMelden((umrissalle[index] as vdPolyline, fall[index]), lage, phase);
      }

      return NGBPruefergebnisSetzen(moeglicheFall, lage, handlehatch, umrissalle);
    }

    internal static Angelegenheitstand NGBPruefergebnisSetzen(bool success, LageDE lage, bool hatch,
      vdEntities ngbPolylinien = null)
    {
      // A success records NGB as the last problem-free stage, and a failure falls back to
      // Grundriss.
      Gl.SetzeZuletztProblemfreieStufe(lage,
        success
        ? VDrawModellbereich.Baumknotenfolge.NGB
        : VDrawModellbereich.Baumknotenfolge.Grundriss,
        VDrawModellbereich.Baumknotenfolge.Production, false);

      // Hatching needs both the flag and the outline list, so the per-outline failure calls, which
      // pass no list, never hatch.
      if (hatch && ngbPolylinien != null)
        UpdateHatch(hatch, ngbPolylinien, success, BamFarben.NGB, false, null, true);

      if (!success)
        return Angelegenheitstand.ausgefuehrt | Angelegenheitstand.fehlerhaft;

      return Angelegenheitstand.ausgefuehrt;
    }
    internal static List<vdBamPolyfamilie> Umrissfamilien(LageDE lage, Bamlayerkenner phase, vdDocument doc, out List<(vdPolyline vp, Gemeinbereiche gb)> schneidenAndereAnKante)
    {
      // The collection is disposed when the method returns, after the family list has been built
      // from it.
      using var ngbFamilien = doc.GetFigurenAlsGeschlossenePolylinien(lage, phase);

      // For the UeberrolLoch phase the floor-plan outlines are added, so holes are classified
      // together with the floor plan.
      if (phase == Bamlayerkenner.UeberrolLoch)
        ngbFamilien.AddItems(doc.GetFigurenAlsGeschlossenePolylinien(lage, Bamlayerkenner.Grundriss));

      return ngbFamilien.ToList<vdEntities, vdPolyline>(ngbFamilien.Count).InFamilienKlassifizieren(doc, out schneidenAndereAnKante, lage, false, Melmeren.Bool.falsch);
    }

    internal static Angelegenheitstand FehlendeUmrisseMelden(LageDE lage, Bamlayerkenner phase, bool stummBeimFehler)
    {
      // The check runs as (current phase before Manual and equal to the checked phase) or (current
      // phase Creat and the checked phase is Grundriss or BewF).
      bool meldungNoetig = Gl.AktuelleBamlayerphase.Id < Bamlayerkenner.Manual.Id && Gl.AktuelleBamlayerphase == phase
        || Gl.AktuelleBamlayerphase == Bamlayerkenner.Creat && (phase == Bamlayerkenner.Grundriss || phase == Bamlayerkenner.BewF);

      if (!stummBeimFehler & meldungNoetig)
      {
        string msg = BamSprache.Uebersetzung(200, "Kein Objekt gezeichnet!");
        string titel = "";
        if (phase == Bamlayerkenner.Grundriss)
        {
          titel = BamSprache.Uebersetzung(91, "Grundriss");
        }
        else if (phase == Bamlayerkenner.UeberrolLoch)
        {
          msg = BamSprache.Uebersetzung(207, "Es gibt keine überrollbaren Löcher!");
          titel = BamSprache.Uebersetzung(1001, "Überrollbare Löcher");
        }
        else if (phase == Bamlayerkenner.BewF)
        {
          titel = BamSprache.Uebersetzung(922, "Bewehrungsfeldumriss");
        }
        else if (phase == Bamlayerkenner.NGB)
        {
          msg = BamSprache.Uebersetzung(1742, "Es gibt keine Nichtgrundbewehrung!");
          titel = BamSprache.Uebersetzung(241, "Nichtgrundbewehrungen");
        }
        // The layer text is added to the title in parentheses only when lage is not the default
        // value. In every case the result is nichtAusgefuehrt.
        MsgBox.Inform(msg, lage == default ? titel : titel + " (" + LagenMgr.LageRichtString(lage) + ")");
      }

      return Angelegenheitstand.nichtAusgefuehrt;
    }

    internal static Angelegenheitstand UnzulaessigenUmrissMelden((vdPolyline polyfall, Gemeinbereiche gbs) fall, LageDE lage, Bamlayerkenner phase)
    {
      // The view zooms to the offending outline before the message is shown.
      fall.polyfall.ZoomTo(true);
      string msg;

      switch (fall.gbs)
      {
        case Gemeinbereiche.Wertlos:
          msg = phase == Bamlayerkenner.NGB
            ? BamSprache.Uebersetzung(202, "Nichtgrundbewehrungen müssen innerhalb Grundriss liegen!")
            : BamSprache.Uebersetzung(201, "Die Löcher müssen innerhalb des Grundrisses liegen!");
          break;
        case Gemeinbereiche.Schneidend:
          msg = BamSprache.Uebersetzung(1243, "Umrissobjekte dürfen sich nicht schneiden!");
          break;
        // Every flag other than Wertlos and Schneidend gets the nested-polygon message, with
        // "Loch" passed as its text argument.
        default:
          msg = BamSprache.Uebersetzung(1664, "Löcher : Polygon innerhalb eines anderen Polygons ist verboten!", true,
            new Zeichenfolge(BamSprache.Uebersetzung(205, "Loch")));
          break;
      }

      Meldungsbox.UmrissCheckBerichten(phase, lage, msg);

      return Angelegenheitstand.ausgefuehrt | Angelegenheitstand.fehlerhaft;
    }

    internal static vdDocument CADDokumentVorbereiten(Lage2CharsEN dir, Bamlayerkenner phase, bool neuesDocumentErstellen)
    {
      var cadDateipfad = Gl.AktuellesBauteil.DateipfadCAD();
      Gl.VD.Text = cadDateipfad;

      if (neuesDocumentErstellen)
      {
        // The current document is backed up with the current time. Only when the backup succeeds
        // is the active document released and the file deleted. If it fails, nothing is deleted.
        if (Backup.Datei(Gl.Doc(),
              new Microsoft.CodeAnalysis.Optional<OneOf.OneOf<DateTime, LaufendeNr<int>>>(DateTime.Now),
              default, true))
        {
          Gl.SetzeAkvivesDocument(null);
          File.Delete(cadDateipfad);
        }
      }

      OpenDoc(phase, dir, cadDateipfad);

      var doc = Gl.Doc();

      // Line weight display is turned on and the line type scale is set to 1000, but only if
      // either value differs.
      var set = (true, 1000.0);
      if (doc.LineWeightDisplay != set.Item1 || doc.LineTypeScale != set.Item2)
        (doc.LineWeightDisplay, doc.LineTypeScale) = set;

      // The undo history is cleared, so the settings made during opening cannot be undone.
      doc.UndoHistory.Clear();

      return doc;
    }
    /// <summary>
    /// The method returns true if the file already existed, or if the template copy succeeded and
    /// the file exists afterwards. A copy exception is reported and gives false.
    /// </summary>
    internal static bool CADDateiSicherstellen(string cadDateipfad, out bool neuErstellt)
    {
      neuErstellt = false;
      if (File.Exists(cadDateipfad))
        return true;

      try
      {
        File.Copy(VdDocumentExts.BamVorlagedateipfad, cadDateipfad);
        neuErstellt = true;
      }
      catch (Exception e)
      {
        MsgBox.GgfMelden(e, "DateivorhandenseinSichergestellt");
        return false;
      }

      if (File.Exists(cadDateipfad))
        return true;

      MsgBox.InformError("Error copying template file", "OpenDoc");
      return false;
    }
    internal static void SetzeEinheitsbezogenen(vdDocument doc, bool docIsNeuErstellt)
    {
      // All three unit settings are architectural for imperial projects and decimal otherwise, and
      // they are written only when one of them differs.
      var (un, ldun, ad) = Gl.AktuellesProjekt.Imperialeinheiten
          ? (LUnits.LUnitType.lutArchitectural, LUnits.LUnitType.lutArchitectural, LUnits.LUnitType.lutArchitectural)
          : (LUnits.LUnitType.lutDecimal, LUnits.LUnitType.lutDecimal, LUnits.LUnitType.lutDecimal);
      if (doc.lunits.UType != un || doc.DimStyles.lunits.UType != ldun || doc.ActiveDimStyle.DimLunit != ad)
        (doc.lunits.UType, doc.DimStyles.lunits.UType, doc.ActiveDimStyle.DimLunit) = (un, ldun, ad);

      // The name comparison is exact and case-sensitive. Only a newly created CADFile.vdcl gets
      // these defaults: height 0.875 with scale 12 in imperial units, or height 0.25 with scale
      // 1000 otherwise.
      if (docIsNeuErstellt && Path.GetFileName(doc.FileName).SequenceEqual("CADFile.vdcl"))
        (doc.ActiveDimStyle.TextHeight, doc.ActiveDimStyle.ScaleFactor)
              = doc.IsInImperialUnits()
                  ? (0.875f, 12f)
                  : (0.25f, 1000f);

    }
    internal static void SetzeAktiverSchriftart(vdDocument doc)
    {
      // An existing ARIAL_bold style is reused. Otherwise a new one is added with font ARIAL and
      // height 1.0 and then made active.
      doc.ActiveTextStyle = doc.TextStyles.FindName_("ARIAL_bold");
      if (doc.ActiveTextStyle != null)
        return;
      var style = doc.TextStyles.Add("ARIAL_bold");
      style.FontFile = "ARIAL";
      style.Height = 1.0;
      doc.ActiveTextStyle = style;
    }
  }// class CmdFuncsMgr
}
