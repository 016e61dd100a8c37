using System.Windows.Forms;
using Melmeren;
using MiviTro.Geometry;
using MiviTro.Professional.ActionUtilities;
using MiviTro.Professional.vdFigures;
using Xunit;
using ZalbeVel.Dialogs;
using ZalbeVel.Tests.Melmeren;

namespace ZalbeVel.Tests.ZalbeVel;

/// <summary>The program behind the licence check: new project, new component, its drawing, and a command from a button
/// (PostExecute → command line → CmdFuncsMgr.Execute → the command table).</summary>
[Collection(nameof(Programmzustand))]
public class BefehlTests
{
    [Fact]
    public void Verschieben_in_der_Zeichnung_eines_neuen_Bauteils() => ImProgramm(fenster =>
    {
        var bauteilknoten = fenster.Navigationsbaum.Nodes[0].Nodes[0];
        fenster.Navigationsbaum.SelectedNode = bauteilknoten.Nodes.Cast<TreeNode>().First(k => k.Tag.ToString() == (string)Bamlayerkenner.Grundriss);
        var doc = Gl.Doc()!;
        Assert.EndsWith("CADFile.vdcl", doc.FileName);
        // Leaving the dialog saved it: the drawing's component, read from its file, has the typed name.
        Assert.Equal("Decke", Gl.AktuellesBauteil.Vollname);

        var linie = new vdLine(doc, new gPoint(0, 0), new gPoint(100, 0));
        doc.ActiveLayOut.Entities.AddItem(linie);
        // The user picks the line, then the base point and the target point.
        UserAnswers.Clear();
        UserAnswers.Enqueue(linie, new gPoint(0, 0), new gPoint(10, 5));
        CmdFuncsMgr.PostExecute("domove");

        Assert.Equal((10d, 5d), (linie.StartPoint.x, linie.StartPoint.y));
        Assert.Equal((110d, 5d), (linie.EndPoint.x, linie.EndPoint.y));
        Assert.True(doc.IsModified);
    });

    /// <summary>
    /// Runs <paramref name="schritte"/> on a UI thread in the program behind the licence check, after the user made a new
    /// project (Project.prj) and a new component (Bauteil.xbt) in a new root folder and named the component in its dialog.
    /// </summary>
    internal static void ImProgramm(Action<ParentMDI> schritte)
    {
        var stammordner = Directory.CreateTempSubdirectory("zv-stamm").FullName;
        Exception fehler = null;
        var ui = new Thread(() =>
        {
            try { schritte(NeuesProjektMitBauteil(stammordner)); }
            catch (Exception e) { fehler = e; }
        }) { IsBackground = true };
        ui.SetApartmentState(ApartmentState.STA);
        ui.Start();
        Assert.True(ui.Join(TimeSpan.FromSeconds(120)), "the program did not finish");
        Assert.Null(fehler);
    }

    /// <summary>Program.Main's settings and what Gl.Initialize sets up after the licence: the main window with its dialogs.</summary>
    internal static ParentMDI HauptfensterNachDerLizenz()
    {
        // Program.Main: the factory settings write Settings.xml; then the library and the licence (Programmzustand).
        PreSettings.SetzWerkeinstellung(false, true);
        PreSettings.ReadFile(false);
        Programmzustand.Herstellen();
        BamGlo.Projekt = new BamProjekt(Bool3states.Nein);
        BamGlo.Bauteil = new();

        // A fresh start: no tree node or dialog handled yet (earlier tests may have left theirs).
        BaumansichtMgr.BisherAktiverKnoten = null;
        GenericForm.Aktiv = null;

        // Gl.Initialize after the licence.
        var fenster = new ParentMDI();
        Gl.MdiParent = fenster;
        Gl.ProjectDlg = new ProjektDlg { MdiParent = fenster };
        Gl.BauteilDlg = new BT_AllgemDlg { MdiParent = fenster };
        Gl.GrundbewDlg = new GrundBewDlg { MdiParent = fenster };
        Gl.VD = new VDDlg { MdiParent = fenster };
        Gl.Besetztstatusfenster = new Besetztstatusanzeige(fenster, "ZalbeVel ✋");
        ObnoRio_.Sync(BamGlo.Einstell);
        Gl.AktuellesProjekt = new Project();
        Gl.AktuellesBauteil = new Bauteil();
        Gl.MengenauswertungBAM = new(true);
        Gl.MengenauswertungNBB = new(true);
        // The tree raises its selection events once it has a window (the main window's Load would show it).
        _ = fenster.Navigationsbaum.Handle;
        return fenster;
    }

    private static ParentMDI NeuesProjektMitBauteil(string stammordner)
    {
        var fenster = HauptfensterNachDerLizenz();

        // New project: the user names the root folder and confirms.
        using var bestaetiger = new System.Windows.Forms.Timer { Interval = 100 };
        bestaetiger.Tick += (_, _) =>
        {
            if (Application.OpenForms.OfType<SystempfadDlg>().FirstOrDefault() is not { Visible: true } dlg) return;
            dlg.tbRootDir.Text = stammordner;
            dlg.DialogResult = DialogResult.OK;
        };
        bestaetiger.Start();
        fenster.TB_newProj.PerformClick();
        var projektdatei = Assert.Single(Directory.GetFiles(stammordner, "Project.prj", SearchOption.AllDirectories));

        // New component, then its outline phase: the drawing window opens the component's CADFile.vdcl.
        fenster.TB_newBt.PerformClick();
        Assert.Single(Directory.GetFiles(Path.GetDirectoryName(projektdatei)!, "*.xbt", SearchOption.AllDirectories));
        // The user names the component and its editor in its dialog.
        foreach (var (feld, text) in (ReadOnlySpan<(string, string)>)[("bauteilvollname", "Decke"), ("bearbeiter", "zv")])
            ((SuperControls.SuperCombo)Gl.BauteilDlg.Controls.Find(feld, true)[0]).SText = text;
        return fenster;
    }
}

