using System.Runtime.InteropServices;
using System.Text;
using ClosedXML.Excel;
using Melmeren;
using MiviTro.Geometry;
using MiviTro.Professional.ActionUtilities;
using Xunit;
using ZalbeVel.Tests.Melmeren;

namespace ZalbeVel.Tests.ZalbeVel;

/// <summary>Output of a component: plan PDF, mass table in Excel, machine files and delivery note.</summary>
[Collection(nameof(Programmzustand))]
public class AusgabeTests
{
    [Fact]
    public void Planlayout_wird_als_PDF_im_Bauteilordner_geplottet() => ImBauteil(doc =>
    {
        // The user places the plan layout (title block and frames from ger_stamp.vdcl) right of the drawing.
        UserAnswers.Enqueue(new gPoint(100000, 0));
        CmdFuncsMgr.PostExecute("dostamp");

        Assert.True(PlotMgr.DefaultPDF_Plotten(doc, default, out var pfad, out _, default, false));

        using var pdf = UglyToad.PdfPig.PdfDocument.Open(pfad);
        var seite = Assert.Single(pdf.GetPages());
        // The A0 frame (1189 x 841 mm at 1:50) fills an A0 sheet in landscape; the title block names the project.
        Assert.Equal((3370, 2384), ((int)Math.Round(seite.Width), (int)Math.Round(seite.Height)));
        Assert.Contains("MELMEREN", seite.GetWords().Select(w => w.Text));
        Assert.Equal(Path.GetDirectoryName(Gl.AktuellesBauteil.DateipfadXML()), Path.GetDirectoryName(pfad));
    });

    [Fact]
    public void Massentabelle_wird_als_Excel_Datei_geschrieben() => ImBauteil(doc =>
    {
        CmdFuncsMgr.PostExecute("tablesXcel");

        using var mappe = new XLWorkbook(Path.Combine(Gl.AktuellesBauteil.Ordnerpfad(), MassenTabelle.DateinameExcel));
        var texte = mappe.Worksheets.First().CellsUsed().Select(z => z.GetString()).ToList();
        // The head names the project, the overview of the whole component follows the (here no) layers.
        Assert.Contains(texte, t => t.EndsWith(": " + Gl.AktuellesProjekt.Vollname));
        Assert.Equal(["Gesamte Bewehrung", "Stabstahl"], texte.SkipWhile(t => t != "Gesamte Bewehrung").Take(2));
    });

    [Fact]
    public void Tec_Datei_wird_zu_Pxml_und_Lieferschein() => ImBauteil(doc =>
    {
        var ordner = Directory.CreateTempSubdirectory("zv-maschine").FullName;
        var bauteil = new BauteilDaten("Decke", 240, "D1", MelmerenArten.Plate, new Baubeteiligtenkontaktinfo(""), "Prüfer");
        var teppich = new Teppichdaten(2)
        {
            Bez = "D1-7", LfdNr = 7, NennstabrichtungGR = Hauptrichtung.XSI, Breite = 5000, Laenge = 300, Stahlguetebez = "B500B",
            Placement = new Bewehrungsplatzierung(new Punkt3D(0, 0, 0), 0, 1, 0, 1, 0, 0),
        };
        List<Stab3D> staebe = [new(10, new Linie3D(0, 0, 0, 5000, 0, 0), 1, laenge_Buffer: 5000), new(12, new Linie3D(0, 150, 0, 5000, 150, 0), 2, laenge_Buffer: 5000)];
        var tec = Path.Combine(ordner, "D1-7" + MelmeRen.Dateiendung);
        Assert.True(MelmeRen.Dateischreiben(teppich, Maschinendateiformat.TEC, bauteil, staebe, tec).IsProblemlos());

        // The TEC → PXML button converts every TEC file of the folder, the delivery note button lists the mats.
        Assert.True(Export.SchreibPxmlAusTEC(Import.GetTecDateien(ordner).AsSpan()));
        Assert.True(BamPXML.Dateilesen(Path.ChangeExtension(tec, ".pxml"), out var gelesen, out _, out _, out _).IsProblemlos());
        Assert.Equal(2, gelesen.Count);
        var lieferschein = Export.Lieferschein([Path.ChangeExtension(tec, ".pxml")]);

        using var mappe = new XLWorkbook(lieferschein.Pfad);
        Assert.Contains("D1-7", mappe.Worksheets.First().CellsUsed().Select(z => z.GetString()));
    });

    /// <summary>
    /// Runs <paramref name="ausgabe"/> on a UI thread behind the licence check, in the drawing of a new component of a
    /// new project opened from the project tree (phase "prep"). Messages are confirmed.
    /// </summary>
    private static void ImBauteil(Action<MiviTro.Professional.vdObjects.vdDocument> ausgabe)
    {
        Exception fehler = null;
        var ui = new Thread(() =>
        {
            try
            {
                Programmzustand.Herstellen();
                BamGlo.Projekt = new BamProjekt(Bool3states.Nein);
                BamGlo.Bauteil = new();
                PreSettings.Stammordnerpfad = Directory.CreateTempSubdirectory("zv-ausgabe").FullName;
                // A fresh start: no node and no dialog of an earlier run is active.
                BaumansichtMgr.BisherAktiverKnoten = null;
                GenericForm.Aktiv = null;
                var fenster = new ParentMDI();
                Gl.MdiParent = fenster;
                Gl.ProjectDlg = new ProjektDlg { MdiParent = fenster };
                Gl.BauteilDlg = new BT_AllgemDlg { MdiParent = fenster };
                Gl.GrundbewDlg = new GrundBewDlg { MdiParent = fenster };
                Gl.VD = new VDDlg { MdiParent = fenster };
                Gl.Besetztstatusfenster = new Besetztstatusanzeige(fenster, "ZalbeVel");
                Gl.AktuellesProjekt = new Project();
                Gl.AktuellesBauteil = new Bauteil();
                Gl.MengenauswertungBAM = new(true);
                Gl.MengenauswertungNBB = new(true);
                _ = fenster.Handle;
                _ = fenster.Navigationsbaum.Handle;
                var projekt = new Project("Neu", true);
                projekt.WriteFile(null, "");
                BaumansichtMgr.AddProjectNode(projekt.DateipfadXML(), projekt.Ordnername, true);
                Waehlen(fenster.Navigationsbaum, fenster.Navigationsbaum.Nodes[0]);
                fenster.TB_newBt_Click(null, null);
                Waehlen(fenster.Navigationsbaum, fenster.Navigationsbaum.Nodes[0].Nodes[0].Nodes.Cast<System.Windows.Forms.TreeNode>().First(k => k.Tag?.ToString() == "prep"));
                UserAnswers.Clear();
                ausgabe(Gl.Doc()!);
                fenster.Dispose();
            }
            catch (Exception e) { fehler = e; }
            finally
            {
                BaumansichtMgr.BisherAktiverKnoten = null;
                GenericForm.Aktiv = null;
            }
        }) { IsBackground = true };
        ui.SetApartmentState(ApartmentState.STA);
        using var ende = new CancellationTokenSource();
        var beantworter = Task.Run(() => MeldungenBestaetigen(ende.Token));
        ui.Start();
        var fertig = ui.Join(TimeSpan.FromSeconds(120));
        ende.Cancel();
        beantworter.Wait();
        Assert.True(fertig, "the output did not finish");
        if (fehler != null) throw new Exception(fehler.Message, fehler);
    }

    /// <summary>The user clicks the node (the tree raises AfterSelect only once shown).</summary>
    private static void Waehlen(System.Windows.Forms.TreeView baum, System.Windows.Forms.TreeNode knoten)
    {
        baum.SelectedNode = knoten;
        if (BaumansichtMgr.BisherAktiverKnoten != knoten) BaumansichtMgr.Event_AfterSelect(baum, new System.Windows.Forms.TreeViewEventArgs(knoten));
    }

    private static async Task MeldungenBestaetigen(CancellationToken ende)
    {
        while (!ende.IsCancellationRequested)
        {
            await Task.Delay(100);
            EnumWindows((f, _) =>
            {
                var klasse = new StringBuilder(64);
                GetClassName(f, klasse, klasse.Capacity);
                GetWindowThreadProcessId(f, out var prozess);
                if (prozess == Environment.ProcessId && klasse.ToString() == "#32770" && IsWindowVisible(f)) PostMessage(f, 0x0111 /*WM_COMMAND*/, 1 /*IDOK*/, 0);
                return true;
            }, 0);
        }
    }

    private delegate bool Fensterrueckruf(nint fenster, nint wert);
    [DllImport("user32.dll")] private static extern bool EnumWindows(Fensterrueckruf rueckruf, nint wert);
    [DllImport("user32.dll", CharSet = CharSet.Unicode)] private static extern int GetClassName(nint fenster, StringBuilder name, int laenge);
    [DllImport("user32.dll")] private static extern uint GetWindowThreadProcessId(nint fenster, out int prozess);
    [DllImport("user32.dll")] private static extern bool IsWindowVisible(nint fenster);
    [DllImport("user32.dll")] private static extern bool PostMessage(nint fenster, uint nachricht, nint w, nint l);
}
