/*
 * Holds the application-wide state and helpers: the main dialogs, the current project and
 * component, extended properties stored on layer 0 of the active drawing, and the last
 * problem-free tree stage for each layer. Initialize must run first, because Doc() and every
 * layer-0 helper read the document through VD, which stays null until Initialize creates it. The
 * stage methods store two integer properties per LageDE, using key pairs from
 * ZuletztProblemfreieBaumknotenstufe, and keep CurrReadyphase and the tree colouring in step with
 * them. The file also loads IFC data, schedules an installer through the Windows Task Scheduler
 * and toggles the document's undo recording.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Melmeren;
using Xbim.IO;
using MiviTro.Geometry;
using MiviTro.Professional.vdObjects;
using Microsoft.Win32.TaskScheduler;
using System.ComponentModel;
using SharedVDraw;
using static SharedVDraw.XProperties.Keys;

namespace ZalbeVel;

internal static partial class Gl
{
    /// <summary>
    /// Reads only the error-free key (Item1 of the pair). If the property is absent, the fallback
    /// 10 is cast to Baumknotenfolge.
    /// </summary>
    public static VDrawModellbereich.Baumknotenfolge ZuletztFehlerfreieStufe(LageDE lage) => (VDrawModellbereich.Baumknotenfolge)GetLayer0XPropInt(ZuletztProblemfreieBaumknotenstufe[(int)lage].Item1, DefaultZuletztProblemfreieBaumknotenstufe);

    /// <summary>
    /// Writes both stage properties when forced, when the stored error-free stage differs from the
    /// new one, or when the stored warning-free stage is below the new one. For example, stored
    /// (5,3) and a call with (5,4) writes, because 3 &lt; 4. A call with (5,2) writes nothing.
    /// </summary>
    public static void SetzeZuletztProblemfreieStufe(LageDE lage, VDrawModellbereich.Baumknotenfolge zuletztFehlerfreieStufe = VDrawModellbereich.Baumknotenfolge.Manual, VDrawModellbereich.Baumknotenfolge zuletztWarnungsfreieStufe = VDrawModellbereich.Baumknotenfolge.Manual, bool forceupdate = false)
    {
        // The default LageDE stands for the current layer, taken from LagenMgr.
        if (lage == default)
            lage = LagenMgr.Lage();

        // The `is var` pattern always matches and only names the two stored values. Because
        // forceupdate short-circuits, the stored values are not even read when forcing.
        if (forceupdate || Layer0XZuletztProblemfreieBaumknotenstufe(lage) is var (fehlerfrei, warnungsfrei) && (fehlerfrei != zuletztFehlerfreieStufe || warnungsfrei < zuletztWarnungsfreieStufe))
        {
            var (fehler, warning) = ZuletztProblemfreieBaumknotenstufe[(int)lage];
            SetLayer0XPropInt(fehler, (int)zuletztFehlerfreieStufe);
            SetLayer0XPropInt(warning, (int)zuletztWarnungsfreieStufe);
            // Only these two stages are also mirrored under the separate key "Ph".
            if (zuletztFehlerfreieStufe == VDrawModellbereich.Baumknotenfolge.Vorbereitung || zuletztFehlerfreieStufe == VDrawModellbereich.Baumknotenfolge.Grundriss)
                SetLayer0XPropInt("Ph", (int)zuletztFehlerfreieStufe);
            // The in-memory phase and the tree colours are updated only inside this branch, so
            // they change only when the stored values were written.
            CurrReadyphase = zuletztFehlerfreieStufe;
            BaumansichtMgr.UpdateKnotenordnungheitsfarbgebung(lage);
        }
    }
    /// <summary>
    /// The same default applies to each key on its own, so a missing warning key still returns the
    /// default while the error key returns its stored value.
    /// </summary>
    public static (VDrawModellbereich.Baumknotenfolge errorless, VDrawModellbereich.Baumknotenfolge warningless) Layer0XZuletztProblemfreieBaumknotenstufe(LageDE lage, int defaultreturn = DefaultZuletztProblemfreieBaumknotenstufe)
    {
        var (fehler, warning) = ZuletztProblemfreieBaumknotenstufe[(int)lage];
        return ((VDrawModellbereich.Baumknotenfolge)GetLayer0XPropInt(fehler, defaultreturn), (VDrawModellbereich.Baumknotenfolge)GetLayer0XPropInt(warning, defaultreturn));
    }

    /// <summary>
    /// Each setter and getter looks up layer 0 of the active document at call time, so it acts on
    /// whichever document VD shows as active. The `!` only silences the nullable warning.
    /// </summary>
    public static void SetLayer0XPropDBL(string key, double value) => XProperties.SetXPropDBL(VdDocumentExts.Layer_0(Doc())!, key, value);

    public static void SetLayer0XPropInt(string key, int value) => XProperties.SetXPropInt(VdDocumentExts.Layer_0(Doc())!, key, value);

    public static void SetLayer0XPropStr(string key, string value) => XProperties.SetXPropStr(VdDocumentExts.Layer_0(Doc())!, key, value);

    public static void SetLayer0XPropBool(string key, bool value) => XProperties.SetXPropBool(VdDocumentExts.Layer_0(Doc())!, key, value);

    /// <summary>
    /// Returns both the property object and its value typed as T. The add flag and the default are
    /// passed unchanged to XProperties.XProp.
    /// </summary>
    public static (vdXProperty, T) Layer0XProp<T>(string key, bool hinzufuegenFallsnichtvorhanden = false, T defaultval = default)
        where T : System.Numerics.INumber<T>, IConvertible => XProperties.XProp(VdDocumentExts.Layer_0(Doc())!, key, hinzufuegenFallsnichtvorhanden, defaultval);

    public static double GetLayer0XPropDBL(string key, double defaultval = 0) => XProperties.GetXPropDBL(VdDocumentExts.Layer_0(Doc())!, key, defaultval);

    public static int GetLayer0XPropInt(string key, int defaultval = 0) => XProperties.GetXPropInt(VdDocumentExts.Layer_0(Doc())!, key, defaultval);

    public static string GetLayer0XPropStr(string key, string defaultval = "") => XProperties.GetXPropStr(VdDocumentExts.Layer_0(Doc())!, key, defaultval);

    public static bool GetLayer0XPropBool(string key, bool defaultval = false) => XProperties.GetXPropBool(VdDocumentExts.Layer_0(Doc())!, key, defaultval);

    /// <summary>
    /// The Optional result gives callers a HasValue flag alongside the bool, unlike
    /// GetLayer0XPropBool, which folds everything into a default.
    /// </summary>
    public static Microsoft.CodeAnalysis.Optional<bool> Layer0XPropBool(string key) => XProperties.XPropBool_(VdDocumentExts.Layer_0(Doc())!, key);

    /// <summary>
    /// Builds a hierarchical key. For example, attrib "Breite" with dir "Wand" gives "Wand.Breite",
    /// and an empty dir returns attrib unchanged.
    /// </summary>
    public static string Layer0XPropKey(string attrib, ReadOnlySpan<char> dir = default, char trennzeichen = '.') => dir.IsEmpty ? attrib : $"{dir}{trennzeichen}{attrib}";

    public static Bamlayerkenner AktuelleBamlayerphase = Bamlayerkenner.Keine;
    public static ParentMDI MdiParent = null!;
    /// <summary>
    /// Within this file it is assigned only by SetzeZuletztProblemfreieStufe.
    /// </summary>
    public static VDrawModellbereich.Baumknotenfolge CurrReadyphase;

    public static string ZuletztgesetzterDateipfadCAD;

    /// <summary>
    /// Setting the project also pushes its imperial-units flag to BamGlo.Projekt (when that exists)
    /// and makes its norm current. The value must not be null, since both members are read from it.
    /// </summary>
    public static Project AktuellesProjekt
    {
        get => hm;
        set
        {
            hm = value;
            BamGlo.Projekt?.Imperialeinheiten = value.Imperialeinheiten;
            NormMgr.AktuelleNorm = value.NormIndex;
        }
    }

    internal static bool LoadIFC_Clicked;
    internal static bool MassentabellenImFokusCAD = false;
    public static Lagen<Auswertung> MengenauswertungBAM;
    public static Lagen<Auswertung> MengenauswertungNBB;
    public static ProjektDlg ProjectDlg = null!;
    public static BT_AllgemDlg BauteilDlg = null!;
    public static VDDlg VD = null!;
    public static System.Windows.Forms.ToolStripPanel tsparent;
    public static GrundBewDlg GrundbewDlg = null!;
    internal static Besetztstatusanzeige Besetztstatusfenster = null!;
    internal static ZalreTix.IfcDateiliescontainer IfcDaten;

    /// <summary>
    /// Fallback stage used whenever a stage property is missing from layer 0.
    /// </summary>
    private const int DefaultZuletztProblemfreieBaumknotenstufe = 10;

    /// <summary>
    /// Creates the dialogs first, because later steps and Doc() depend on VD. The checks
    /// short-circuit: a failed library init skips the licence check, and a failed licence skips the
    /// update job. UpdateJobAnlegen returning true means an installer was scheduled, so Initialize
    /// then returns false. The start project path is passed only when BamTypesExt reports it as
    /// validly assigned, otherwise an empty string.
    /// </summary>
    public static bool Initialize(ParentMDI fr)
    {
        MdiParent = fr;
        ProjectDlg = new ProjektDlg { MdiParent = fr };
        BauteilDlg = new BT_AllgemDlg { MdiParent = fr };
        GrundbewDlg = new GrundBewDlg { MdiParent = fr };
        VD = new VDDlg { MdiParent = fr };
        Besetztstatusfenster = new Besetztstatusanzeige(MdiParent, "ZalbeVel ✋");

        if (!ObnoRio_.InitializeMelmerenLIB() || !LizenzOK() || UpdateJobAnlegen(BamTypesExt.GueltigZugewiesen_(ref fr.ZumStartenDoppelklickterProjektdateipfad, null) ? fr.ZumStartenDoppelklickterProjektdateipfad : string.Empty))
            return false;
        else
        {
            // Reached only when all checks passed. Settings are synced before the fresh project
            // and component objects are created.
            ObnoRio_.Sync(BamGlo.Einstell);

            AktuellesProjekt = new Project();
            AktuellesBauteil = new Bauteil();

            MengenauswertungBAM = new(true);
            MengenauswertungNBB = new(true);
            // Toolbars are translated only for a non-zero language setting.
            if (PreSettings.Language != 0)
                SprachenMgr.UebersetzeSymbolleisten();

            ProjektstammverzeichnisBereitstellen();

            return true;
        }
        // Returns false both for an invalid licence, which shows a translated notice, and for an
        // exception during the check, which shows the raw message.
        bool LizenzOK()
        {
            try
            {
                if (BamGlo.Einsatzmgr.Lizenzgueltigkeit()) return true;
                else MsgBox.Inform(BamSprache.Uebersetzung(221, "Lizenz ist ungültig."), BamSprache.Uebersetzung(420, "Lizenz"));
            }
            catch (Exception ex) { MessageBox.Show("Exception/Error in Licence check: " + Environment.NewLine + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error); }

            return false;
        }

        // A failure here is only reported, so Initialize still returns true.
        void ProjektstammverzeichnisBereitstellen()
        {
            try
            {
                PreSettings.StammordnerpfadKontrolliert(false);
            }
            catch (Exception ex)
            {
                var msg = ex.Message + Environment.NewLine + PreSettings.Stammordnerpfad;
                MessageBox.Show(msg, $"Exception in {PreSettings.StammordnerpfadKontrolliert}");
            }
        }
    }

    /// <summary>
    /// Bauteil kann auch aus Projektsicht-Baumstruktur selektiert werden, aber Updaten kann dann problematisch sein, wenn mehrere Bauteile selektiert wurden
    /// </summary>
    public static void AktuellesBauteil_DateilesenFallPfadAbweichendVomBaumstruktur()
    {
        // Rereads only when the tree yields a string path that differs from the component's
        // current XML path.
        if (Bauteil.DateipfadXML_AusBaumstruktur() is string neupfadXMLBauteil && AktuellesBauteil.DateipfadXML() != neupfadXMLBauteil)
            AktuellesBauteil.ReadFile(neupfadXMLBauteil);
    }

    /// <summary>
    /// Order matters: the project is read and synced into BamGlo.Projekt before the component. The
    /// shared component is created on the first call and reread afterwards, then the local
    /// component is read and synced against the project.
    /// </summary>
    internal static void AktuelleBauvorhabenSynchronisieren()
    {
        AktuellesProjekt.ReadFile();
        ObnoRio_.SyncData(BamGlo.Projekt, AktuellesProjekt);

        if (BamGlo.Bauteil is null)
            BamGlo.Bauteil = new BamBauteil(AktuellesBauteil.Ordnerpfad());
        else
            ObnoRio_.ReadFile(BamGlo.Bauteil, default(Bool3states));

        AktuellesBauteil.ReadFile();
        ObnoRio_.SyncDataOk(BamGlo.Bauteil, AktuellesBauteil, AktuellesProjekt);
    }

    /// <summary>
    /// Siehe <see cref="BauteilKonstrukIndizeMgr.Bauvorhabenstitel(LageDE)"/>
    /// </summary>
    [Ermittlung("Siehe Bauvorhabenstitel")]
    internal static (string titel, string beschreibung) BeschreibungenAktuellerBauvorhaben(LageDE lage)
    {
        // For example, revision index "B" on a specific layer gives the suffix " (B)". For a
        // Keine/Alle layer, or an empty index, no suffix is added.
        var i = (int)lage;
        var revzusatz = AktuellesBauteil.GetRevisionsindex(i);
        var revtitel = BamLage.IsKeineOrAlle(lage) || revzusatz == string.Empty ? string.Empty : $" ({revzusatz})";
        return (ObnoRio_.TitelBeschreibung(AktuellesProjekt), $"{SprachenMgr.Bauteil()}:  {AktuellesBauteil.Vollname}{revtitel.Einzug()}{revtitel}.");
    }

    #region IFC-Import
    /// <summary>
    /// Shows the busy window only if it was hidden beforehand, and hides it again only in that
    /// case. On success it returns the full-success report; on an exception it returns an exception
    /// report after showing a message.
    /// </summary>
    internal static Melmeren.Aufgabenbericht LadeIFC(string dateipfadIFC, bool ifcWallImport, short bogensegmentierungsanzahl = 0, Bereichssatz aufrufquelle = 0)
    {
        Melmeren.Aufgabenbericht ziel = null;

        var unsichtbarstatus = !Besetztstatusfenster.Visible;
        if (unsichtbarstatus)
        {
            Besetztstatusfenster.Anzeigen("IFC Import... " + SprachenMgr.BitteWarten_Auslassungspunkte);
        }
        try
        {
            // The list is copied and passed by ref so the import can add bar diameters. If it
            // grows (for example from 5 to 7 entries), the project's list is replaced with the new
            // array.
            var stabdmsrn = AktuellesProjekt.Stabdmsrn.ToList();
            var importeinstellungen = new ZalreTix.Importeinstellungen(
                AktuellesProjekt.UsingImperialSystem(),
                (HexadezNumSys)AktuellesBauteil.IfcImportLaengenmaszAnzNkommast,
                ref stabdmsrn,
                AktuellesBauteil.IfcBetonstahlmattenMitImportieren.ToBool(),
                ifcWallImport,
                bogensegmentierungsanzahl == 0 ? AktuellesBauteil.BogenSegmente : bogensegmentierungsanzahl,
                ref AktuellesBauteil.EbenenaufstellungGrad,
                AktuellesBauteil.IfcLagenGrpsverfahren,
                AktuellesBauteil.IfcImportStabquerAusrichtungstoleranz);
            // Earlier import data is cleared before being replaced.
            IfcDaten?.Clear();
            IfcDaten = ZalreTix.ImportIFC.Dateilesen(dateipfadIFC, importeinstellungen);

            if (stabdmsrn.Count > AktuellesProjekt.Stabdmsrn.Count)
                AktuellesProjekt.Stabdmsrn = CollectionExts.AsReadOnlyArray(stabdmsrn.ToArray());

            if (aufrufquelle == 0)//dieser Fall nur für IFC-Projektreiter.
                GanzaussenAktuellesBauteilsUebertragen();

            print("{0} {1}", "IFC Import: ", SprachenMgr.VorgangAbgeschlossen() + "!");
        }
        catch (Exception ex)
        {
            // The busy window is hidden here and the flag cleared, so the hide after the catch
            // does not run a second time.
            if (unsichtbarstatus)
            {
                Besetztstatusfenster.Verbergen();
                unsichtbarstatus = false;
            }

            MessageBox.Show(ZalreTix.ImportIFC.Ausnahmemeldung(ex, "LadeIFC", out var ausgabe), ausgabe);
            ziel = Melmeren.Aufgabenbericht.Ausnahmebericht(ex, "IFC Import", "");
        }

        if (unsichtbarstatus)
            Besetztstatusfenster.Verbergen();

        return ziel ?? Melmeren.Aufgabenbericht.Vollerfolgsbericht;

        // Copies the outermost flags from the component's Grundbew entries 2 and 4 into the
        // imported reinforcement, passing entries 1 and 3 by ref. This happens only when the
        // component has Grundbew data, the import contains reinforcement and no error code was
        // raised.
        void GanzaussenAktuellesBauteilsUebertragen()
        {
            if (AktuellesBauteil is not null && !AktuellesBauteil.Grundbew.IsNullOrEmpty() && !ZalreTix.ErweiterungenImportIFC.IsNullOrEmptyBisBewehrungen(IfcDaten) && IfcDaten.Fehlercodeauftretungen.Contains(true) == false)
            {
                if (!AktuellesBauteil.Grundbew[2].IsNullOrDefault())
                    IfcDaten.Bewehrungen[2].Grundbew.SetGanzaussen(AktuellesBauteil.Grundbew[2].Ganzaussen, ref IfcDaten.Bewehrungen[1].Grundbew);
                if (!AktuellesBauteil.Grundbew[4].IsNullOrDefault())
                    IfcDaten.Bewehrungen[4].Grundbew.SetGanzaussen(AktuellesBauteil.Grundbew[4].Ganzaussen, ref IfcDaten.Bewehrungen[3].Grundbew);
            }
        }
    }
    #endregion

    /// <summary>
    /// Climbs to the root node, whose Tag holds the project file path. The project is reread and
    /// norms reloaded only when that path differs or the file is flagged for rereading. Returns
    /// true only after a reload; a null node returns false.
    /// </summary>
    public static bool CurrProjektGgfNeuLesen(TreeNode nod)
    {
        if (nod is null)
            return false;

        while (nod.Level != 0)
            nod = nod.Parent;

        var dateipfad_projekt = nod.Tag.ToString();
        if (AktuellesProjekt.DateipfadXML() == dateipfad_projekt && !AktuellesProjekt.DateiSollteNeuGelesen())
            return false;

        AktuellesProjekt.ReadFile(dateipfad_projekt);
        NormMgr.Load(AktuellesProjekt.NormIndex, AktuellesProjekt.Imperialeinheiten);
        return true;
    }

    /// <summary>
    /// Returns false when the downloaded update folder does not exist. Otherwise it replaces any
    /// task of the same name; with false, deleting a missing task raises no exception. The task
    /// runs the setup silently 5 seconds after now (UTC), optionally restarts the application with
    /// a Project.prj file that exists, and finally deletes itself via schtasks. Run() also starts
    /// it at once, and true is returned after registration.
    /// </summary>
    internal static bool UpdateJobAnlegen(string projektdateipfad = "")
    {
        try
        {
            //um Pfad der heruntergeladenen Updatedateien zu prüfen.
            var quellordnerpfad = BamGlo.Einsatzmgr.HeruntergeladenerUpdateordnerpfad;
            
            if (!Directory.Exists((string)quellordnerpfad))
                return false;

            var updateordnerpfad = quellordnerpfad.Wert;
            var setupPfad = SystempfadMgr.JoinToFilepath(updateordnerpfad, "setup", ".exe");
            var setupargumente = "/msi /qb ALLUSERS=1 REBOOT=ReallySuppress";

            var anwendungsordnerpfad = Program.Anwendungsordnerpfad;

            using (var aufgabendienst = new TaskService())
            {
                aufgabendienst.RootFolder.DeleteTask("ZalbeVel_Updatedienst", false);
                var aufgabe = aufgabendienst.NewTask();
                aufgabe.RegistrationInfo.Description = "Detached process for " + setupPfad;
                aufgabe.Triggers.Add(new TimeTrigger(DateTime.UtcNow.AddSeconds(5)));
                aufgabe.Actions.Add(new ExecAction(setupPfad, setupargumente, updateordnerpfad));
                if (SystempfadMgr.NamenEqual(Path.GetFileName(projektdateipfad.AsSpan()), "Project.prj") && File.Exists(projektdateipfad))
                {
                    var exePfad = SystempfadMgr.JoinToFilepath(anwendungsordnerpfad, "ZalbeVel", ".exe");
                    aufgabe.Actions.Add(new ExecAction(exePfad, "\"" + projektdateipfad + "\"", anwendungsordnerpfad));
                }
                aufgabe.Actions.Add(new ExecAction("schtasks.exe", "/Delete /TN \"ZalbeVel_Updatedienst\" /F", null));
                aufgabendienst.RootFolder.RegisterTaskDefinition("ZalbeVel_Updatedienst", aufgabe).Run();
                return true;
            }
        }
        catch (Exception ex)
        {
            MsgBox.InformError(ex, "ZalbeVelSoftware Update");
        }
        return false;
    }

    /// <summary>
    /// Does nothing without an active document. After adjusting the folder path it records the
    /// document's resulting file name.
    /// </summary>
    internal static void AkvivesDocumentPfadAnpassen(ReadOnlySpan<char> bisherigerOrdnerpfad, ReadOnlySpan<char> neuerOrdnerpfad, bool nurBeiUebereinstimmungMitBisherigemPfad = true)
    {
        if (Doc() is not vdDocument doc)
            return;
        
        doc.OrdnerpfadAnpassen(bisherigerOrdnerpfad, neuerOrdnerpfad, nurBeiUebereinstimmungMitBisherigemPfad);
        ZuletztgesetzterDateipfadCAD = doc.FileName;
    }

    internal static void SetzeAkvivesDocument(vdDocument doc)
        => VD.VDctrl.SetActiveDocument(doc);

    /// <summary>
    /// Returns null when the VD control has no active document.
    /// </summary>
    [MethodImpl(methodImplOptions: MethodImplOptions.AggressiveInlining)]
    internal static vdDocument? Doc()
       => VD.VDctrl.ActiveDocument;

    /// <summary>
    /// Unlike Doc(), this dereferences ActiveDocument directly and needs an active document; print
    /// below does the same.
    /// </summary>
    internal static void SetOSnap(OsnapMode mode)
    {
        VD.VDctrl.ActiveDocument.osnapMode = mode;
    }
    
    public static int print(string format, params object[] argsRest)
        => VD.VDctrl.ActiveDocument.Print(format, argsRest);

    /// <summary>
    /// Relies on an explicit string-to-Bamlayerkenner conversion on that type.
    /// </summary>
    public static void SetCurrentPhase(string ph) => AktuelleBamlayerphase = (Bamlayerkenner)ph;

    /// <summary>
    /// Deaktivieren pushes a disabled state and Aktivieren pops it, so calls must pair up. With the
    /// default state, Schaltung passes Deaktivieren first and Aktivieren second; a non-zero state
    /// reverses the pair.
    /// </summary>
    internal static class DocUndoHistory
    {
        public static void Deaktivieren() => Doc()?.UndoHistory.PushEnable(false);
        public static void Aktivieren() => Doc()?.UndoHistory.PopEnable();
        public static unsafe Melmeren.Methodenrufdienst Schaltung(Schaltzustand ersteSchaltung = default) => ersteSchaltung != 0
            ? new Melmeren.Methodenrufdienst(&Aktivieren, &Deaktivieren)
            : new Melmeren.Methodenrufdienst(&Deaktivieren, &Aktivieren);
    }
    /// <summary>
    /// Brackets a group of document changes between Undo("begin") and Undo("end"). Schaltung passes
    /// Starten first and Beenden second.
    /// </summary>
    internal static class DocUndoKontextsteuerung
    {
        public static void Starten() => Doc()?.CommandAction.Undo("begin");
        public static void Beenden() => Doc()?.CommandAction.Undo("end");
        public static unsafe Melmeren.Methodenrufdienst Schaltung() => new(&Starten, &Beenden);
    }
}
