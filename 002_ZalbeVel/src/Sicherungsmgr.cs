/*
 * Saves the CAD drawing and the dialog data of the tree node that was active, with a retry, an
 * emergency backup and a prompt for unsafe mode. Dialogdatenspeichern is the entry point and
 * chooses by tree level. It saves project or component XML, or plan parameters followed by a
 * plan-status update, or for drawing nodes it calls SpeicherungBeiBedarfCAD.
 * SpeicherungBeiBedarfCAD saves through SpeichernMitWiederholung, falls back to NotfallSicherung
 * on failure, and otherwise may copy the drawing folder into its BamBackup subfolder. The static
 * VdDocumentExts flags ImAbsturzmodus, Gesichert and OpenVdclErfolgreich are shared state; they
 * decide between asking about unsafe mode and taking a backup.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Melmeren;
using MiviTro.Professional.vdObjects;
using MiviTro.Render;
using MsgBox = Melmeren.MsgBox;
using SbGlo = Melmeren.BamGlo;
using WinReg = Melmeren.WinRegistrySpeicherort;

namespace ZalbeVel;

static class Sicherungsmgr
{
   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   internal static bool SpeichernMitWiederholung(MiviTro.Professional.vdObjects.vdDocument doc)
   {
      if (Dateispeichernunter(doc))
         return true;

      //ersten Fehler loggen, 3s. warten, zweiten Versuch ausführen; bei Scheitern Fehlermeldung geben
      string msg = BamSprache.Uebersetzung(1187,
        doc.FileName);
      // The first failure is only logged, at level "D". The user sees nothing unless the second
      // attempt also fails.
      SbGlo.Einsatzmgr.SchreibeLog("D", nameof(Sicherungsmgr), "CAD_Speichern", "1. " + msg);
      // Blocks the calling thread for three seconds before the retry; when called from the UI
      // thread, the window does not respond meanwhile.
      Thread.Sleep(3000);

      if (Dateispeichernunter(doc))
         return true;

      MsgBox.InformError(message: "2. " + msg, caption: BamSprache.Uebersetzung(987, "Speichern"));
      return false;
   }

   internal static void AbsturzmodusAbfragen()
   {
      var mldgResult = MessageBox.Show(
        BamSprache.Uebersetzung(1845,
                                @"Möglicherweise ist die CAD Datei beschädigt. Wollen Sie Unsicher Modus einschalten?"),
        SprachenMgr.Datensicherung, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
      // Yes turns unsafe mode on and No turns it off. Both set ImAbsturzmodus, and
      // SpeicherungBeiBedarfCAD checks that flag so it neither prompts again nor takes a backup.
      // Cancel changes nothing.
      if (mldgResult != DialogResult.Cancel)
      {
         var bue = new MelmerenEinstellungEweitert();
         bue.SetModus(mldgResult == DialogResult.Yes);

         VdDocumentExts.ImAbsturzmodus = true;
      }
   }

   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   internal static void PlanstatusAktualisieren(string dateipfad, XmlDocument doc, LageDE lage)
   {
      var planstatus = Gl.AktuellesBauteil.Revisionsstand;
      // Nothing is asked or written unless the dialog reports a newly assigned plan status.
      if (!Gl.GrundbewDlg.PlanstatusNeuzugewiesen(planstatus, out var neuerPlanstatus))
         return;

      bool anAlleLagenUebertragen;
      CheckState cs;
      // cs receives the checkbox state of the question box, independent of which button was
      // pressed.
      anAlleLagenUebertragen = Meldungsbox.Ask(caption: SprachenMgr.PlankopfstatuszeileAenderungsfrage(),
                                                    meldung: SprachenMgr.Planindex_Anmerkungen(),
                                                    choicekachlas: SprachenMgr._anAlleLagenUebertragen(new Zeichenfolge(neuerPlanstatus.Kenner), "?"),
                                                    outCk: out cs,
                                                    button1text: Melmeren.WinformSprachenmgr.Dialogtext(DialogResult.Yes, PreSettings.Language),
                                                    button2text: Melmeren.WinformSprachenmgr.Dialogtext(DialogResult.No, PreSettings.Language),
                                                    eingabebutton3text: default,
                                                    minden: TernaryNumSys.Zero,
                                                    owner: Gl.Besetztstatusfenster) == DialogResult.Yes;

      if (doc != null)
      {
         bool abspeichern = true;
         // A checked box wins even when the answer was No: the whole status is reset to the new
         // value.
         if (cs == CheckState.Checked)
            planstatus.Neusetzen(neuerPlanstatus, false);

         else if (anAlleLagenUebertragen)
         {
            int lageint = (int)lage;
            var trp = new Beschreibungssatz<string>("-", "—");

            // Indices 1 to 4 are the layers. With lage = 2, index 2 gets the new status, and
            // indices 1, 3 and 4 get the dash placeholder pair only if they still hold the default
            // revision status.
            for (int zw = 1; zw < 5; zw++)
            {
               if (zw == lageint)
                  planstatus[zw] = neuerPlanstatus;
               else if (planstatus[zw] == IBauteildaten.DefaultRevisionsstand)
                  planstatus[zw] = trp;
            }
         }
         else
            abspeichern = false;

         if (abspeichern)
         {
            BamLageGrundbewParamsExts.SchreibePlanrevisionsstandInXml(revisionsstati: planstatus, doc: doc, dateipfad: dateipfad);
         }
      }

      // Runs even when doc is null, so the plan-status line in the drawing is refreshed in every
      // case past the early return.
      PlanlayoutMgr.PlanstatuszeileMgmt(Gl.Doc(), Melmeren.Logikstatus_.ToBool(anAlleLagenUebertragen), true);
   }

   internal static bool Dateispeichernunter(this vdDocument doc, string? neuerDateipfad = null)
   {
      try
      {
         // Without a new path the document is saved over its own file. Exceptions become false,
         // and the caller decides on retry or reporting.
         return doc.SaveAs(neuerDateipfad ?? doc.FileName);
      }
      catch (Exception ex)
      {
         Gl.print($"Exception from {nameof(vdDocument.SaveAs)}: {nameof(Dateispeichernunter)}{ex.Message}");
         return false;
      }
   }

   internal static void Dateispeichernunter(string ? bauteilordnerpfad = null, string dateiname = @"CADFile.vdcl")
   {
      var doc = Gl.Doc();
      // The path falls back to the current component's folder, and the file name to CADFile.vdcl.
      // The result of the save is discarded.
      var pfad = Path.Combine(bauteilordnerpfad ?? Gl.AktuellesBauteil.Ordnerpfad(), dateiname);
      Dateispeichernunter(doc, neuerDateipfad: pfad);
   }

   public static void SpeicherungBeiBedarfCAD(Bool zwingend = Bool._False, bool dabeiGgfDateienbackupAusfuehren = true)
   {
      var document = Gl.Doc();
      if (document is null)
      {
         MsgBox.InformError("Document = null", "CAD_Speichern");
         return;
      }

      // An unmodified drawing is saved only when zwingend is _True.
      if (zwingend == Bool._False && !document.IsModified)
         return;

      if (!SpeichernMitWiederholung(document))
      {
         SbGlo.Einsatzmgr.SchreibeLog("F", nameof(Sicherungsmgr), "CAD_Speichern", "SaveAs: false");
         // NotfallSicherung copies the existing BamBackup folder, not the drawing folder, into
         // AppData, and only when that folder already exists.
         NotfallSicherung(document.FileName);
      }

      // A backup or prompt happens only when unsafe mode is off, the document counts as saved, and
      // crash mode has not been set.
      if (!Gl.AktuellesBauteil.UnsicherModusAktiv && VdDocumentExts.Gesichert && !VdDocumentExts.ImAbsturzmodus)
      {
         if (!VdDocumentExts.OpenVdclErfolgreich)
         {
            // This local function repeats the question and effect of AbsturzmodusAbfragen.
            UnsicherModusGgfEinschalten();
            void UnsicherModusGgfEinschalten()
            {
               var mldgResult = MessageBox.Show(
                 BamSprache.Uebersetzung(1845,
                                         @"Möglicherweise ist die CAD Datei beschädigt. Wollen Sie Unsicher Modus einschalten?"),
                 SprachenMgr.Datensicherung, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
               if (mldgResult != DialogResult.Cancel)
               {
                  var bue = new MelmerenEinstellungEweitert();
                  bue.SetModus(mldgResult == DialogResult.Yes);

                  VdDocumentExts.ImAbsturzmodus = true;
               }
            }
         }
         else if (dabeiGgfDateienbackupAusfuehren)
         {
            string quellordnerpfad = Path.GetDirectoryName(document.FileName)!;
            string zielordnerpfad = Path.Combine(quellordnerpfad, Backup.BamOrdnername);
            // The BamBackup target lies inside the source folder; Backup.CopyAll skips the
            // subfolder equal to the target, so it does not copy into itself. Machine-file folders
            // are excluded as well.
            Backup.Copy(isBamBackup: true, quellordnerpfad, zielordnerpfad);
         }
      }

      // The undo history is cleared even when saving failed.
      document.UndoHistory.Clear();
   }

   public static void NotfallSicherung(string currentCadFile)
   {
      if (Melmeren.String_.IsNullOrEmpty(currentCadFile))
         return;

      string ziel = Path.Combine(new FileInfo(currentCadFile).Directory!.FullName, Backup.BamOrdnername);
      // No BamBackup folder beside the drawing means there is nothing to rescue, so nothing is
      // copied.
      if (!Directory.Exists(ziel))           //vom Anwender nie angelegt
         return;

      // The timestamp is formatted into a 19-character stack buffer, which avoids allocating a
      // string before the folder name is built.
      Span<char> datumszeitstempel = DateTime.Now.ToSpan(stackalloc char[19], DatumZeit.ZeichenformatSortierbarMitKolonersatz, null);
      // The folder name combines project, component and timestamp. false keeps an existing
      // folder's contents instead of emptying it.
      var doDINfo = Backup.AppDatOrdnerBereiten($"{Backup.BamOrdnername}_{Gl.AktuellesProjekt.Bez}_{Gl.AktuellesBauteil.Bez}_{(ReadOnlySpan<char>)datumszeitstempel}", false);
      Backup.Copy(isBamBackup: true, quellordnerpfad: ziel, zielordnerpfad: doDINfo.FullName);
   }

   public static FileMgmtErrorCode Dialogdatenspeichern(Bool3states aktiveGenericFormChanged = default,
                                                        bool ggfGlobalPrjOrBauteilDateiLesen = true,
                                                        Bool3states CADsichern = Bool3states._False)
   {
      FileMgmtErrorCode result = FileMgmtErrorCode.None;

      if (BaumansichtMgr.BisherAktiverKnoten == null)
         return result;
      // Below level 2, saving goes on only when Logikstatus_.IsTrue accepts
      // aktiveGenericFormChanged, or when it is _False and GenericForm reports changes. Any other
      // case returns None without saving.
      if (BaumansichtMgr.BisherAktiverKnoten.Level < 2 && ((aktiveGenericFormChanged != Bool3states._False || !GenericForm.HasActiveChanged()) && !Melmeren.Logikstatus_.IsTrue(aktiveGenericFormChanged)))
         return result;

      // Shows a busy window during the save; the finally block disposes it on every return path.
      Melmeren.AnzeigefensterMehrwegwrapper nnh = new Melmeren.AnzeigefensterMehrwegwrapper(Gl.Besetztstatusfenster, SprachenMgr.DatensicherungBitteWarten, false, Bool._True);

      try
      {
         if (BaumansichtMgr.BisherAktiverKnoten.Level == 0)
         {
            // Compares the identifier and the name with the dialog fields before saving, so a
            // rename can still be detected after the XML has been re-read.
            var istPrjbezUndNameUngleich = Gl.AktuellesProjekt.Bez != Gl.ProjectDlg.FieldStr("globs.Nr") ||
                                           Gl.AktuellesProjekt.Vollname != Gl.ProjectDlg.FieldStr("globs.desc");

            result = Gl.ProjectDlg.Datenspeichern((Gl.AktuellesProjekt.DateipfadXML(), Melmeren.IDateiendung.XML), null,
                                                  (XmlFormGeneric.XmlElementnamesvetterAttributpfad("addr", "engineer"), PreSettings.Adresses.Planner));

            if (ggfGlobalPrjOrBauteilDateiLesen)
               Gl.AktuellesProjekt.ReadFile();
            if (istPrjbezUndNameUngleich)
               BaumansichtMgr.BisherAktiverKnoten.Text = Gl.AktuellesProjekt.Nodename();
            return result;
         }
         if (BaumansichtMgr.BisherAktiverKnoten.Level == 1)
         {
            string strJetzigeBez = Gl.BauteilDlg.FieldStr("globs.Nr");
            var istBezUngleich = Gl.AktuellesBauteil.Bez != strJetzigeBez;

            result = Gl.BauteilDlg.Datenspeichern((Gl.AktuellesBauteil.DateipfadXML(), Melmeren.IDateiendung.XML), null);

            if (ggfGlobalPrjOrBauteilDateiLesen)
               Gl.AktuellesBauteil.ReadFile();
            // The node text is refreshed only for a non-empty, changed identifier. & evaluates
            // both sides, which is harmless here.
            if (strJetzigeBez.Length != 0 & istBezUngleich)
               BaumansichtMgr.BisherAktiverKnoten.Text = Gl.AktuellesBauteil.Nodename();
            return result;
         }
         if (BaumansichtMgr.BisherAktiverKnoten.Level == 2)
         {
            if (BaumansichtMgr.IsVDnode(BaumansichtMgr.BisherAktiverKnoten))
            {
               // Crash mode is reset on every drawing-node save unless the MDI form is closing.
               if (!VdDocumentExts.mdiFrmClosing)
                     VdDocumentExts.ImAbsturzmodus = false;
               // The value -1 of CADsichern skips the CAD save entirely. _True forces a save, and
               // _False saves only a modified drawing.
               if(CADsichern != (Bool3states)(-1))
                  SpeicherungBeiBedarfCAD(CADsichern == Bool3states._True ? Bool._True : Bool._False, true);
               return FileMgmtErrorCode.None;
            }
            if (BaumansichtMgr.IsGrundbewNode(BaumansichtMgr.BisherAktiverKnoten))
            {
               // The parent node's Tag is the folder path, and this node's Tag is the parameter
               // file name.
               TreeNode bewehrung = BaumansichtMgr.BisherAktiverKnoten.Parent;
               string dateiname = BaumansichtMgr.BisherAktiverKnoten.Tag.ToString();
               FileMgmtErrorCode returnwert = Gl.GrundbewDlg.Datenspeichern((bewehrung.Tag.ToString(), Melmeren.IDateiendung.XML), out XmlDocument pxgl, dateiname);

               // The layer comes from the file name, falling back to Keine. When the result is the
               // default value, the change handler below receives Ansicht instead.
               var lage = LagenMgr.BewehrungslageAusLage2CharEN(dateiname, LageDE.Keine); ;

               PlanstatusAktualisieren(bewehrung.Tag.ToString(), pxgl, lage);

               if (Gl.GrundbewDlg.HasDlgChanged())
                  NGBDlg.BewehrungsparameterChangedHandler(lage == default ? LageDE.Ansicht : lage);

               return returnwert;
            }
         }
         if (BaumansichtMgr.BisherAktiverKnoten.Level == 3)
         {
            if (BaumansichtMgr.IsVDnode(BaumansichtMgr.BisherAktiverKnoten))
            {
               if (!VdDocumentExts.mdiFrmClosing)
                  VdDocumentExts.ImAbsturzmodus = false;
               if (CADsichern != (Bool3states)(-1))
                  SpeicherungBeiBedarfCAD(CADsichern == Bool3states._True ? Bool._True : Bool._False, true);
               return FileMgmtErrorCode.None;
            }
         }

         // Reached by level-2 nodes that are neither drawing nor plan-parameter nodes, by level-3
         // non-drawing nodes and by deeper levels; all of them return None.
         return result;
      }
      finally
      {
         nnh.Dispose();
      }
   }
}
