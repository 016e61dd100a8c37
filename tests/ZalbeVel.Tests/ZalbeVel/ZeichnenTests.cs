using System.Reflection;
using System.Windows.Forms;
using Melmeren;
using MiviTro.Geometry;
using MiviTro.Professional.ActionUtilities;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using Xunit;
using ZalbeVel.Tests.Melmeren;

namespace ZalbeVel.Tests.ZalbeVel;

/// <summary>Drawing and editing in the drawing window: the buttons' commands through the command line, with the user's picks queued.</summary>
[Collection(nameof(Programmzustand))]
public class ZeichnenTests
{
    /// <summary>The drawing window as the tree opens it behind the licence check: its document on the command line.</summary>
    private static vdDocument Zeichnung()
    {
        Programmzustand.Herstellen();
        BamGlo.Projekt = new BamProjekt(Bool3states.Nein);
        BamGlo.Bauteil = new();
        Gl.AktuellesProjekt = new Project();
        Gl.AktuellesBauteil = new Bauteil();
        var hauptfenster = new ParentMDI();
        Gl.MdiParent = hauptfenster;
        Gl.VD = new VDDlg { MdiParent = hauptfenster };
        var doc = Gl.Doc()!;
        hauptfenster.CommandLine.SelectDocument(doc);
        UserAnswers.Clear();
        return doc;
    }

    /// <summary>Runs the steps on a UI thread of their own, as the program's window thread would.</summary>
    private static void ImFensterthread(Action schritte)
    {
        Exception fehler = null;
        var ui = new Thread(() => { try { schritte(); } catch (Exception e) { fehler = e; } }) { IsBackground = true };
        ui.SetApartmentState(ApartmentState.STA);
        ui.Start();
        Assert.True(ui.Join(TimeSpan.FromSeconds(60)), "the window thread did not finish");
        Assert.Null(fehler);
    }

    internal static void Klicken(Control taste) =>
        typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(taste, [EventArgs.Empty]);

    private static vdFigure[] Figuren(vdDocument doc) => doc.ActiveLayOut.Entities.ToArray().Where(f => !f.Deleted).ToArray();

    [Fact]
    public void Linie_und_Kreis_ueber_die_Befehlszeile()
    {
        var doc = Zeichnung();
        UserAnswers.Enqueue(new gPoint(0, 0), new gPoint(100, 0), new gPoint(100, 50), null);
        CmdFuncsMgr.PostExecute("line");
        UserAnswers.Enqueue(new gPoint(50, 50), 25.0);
        CmdFuncsMgr.PostExecute("circle");

        var figuren = Figuren(doc);
        Assert.Equal(2, figuren.OfType<vdLine>().Count());
        Assert.Equal(50, figuren.OfType<vdLine>().Last().Length(), 6);
        Assert.Equal(25, Assert.Single(figuren.OfType<vdCircle>()).Radius);
    }

    [Fact]
    public void Objektfang_und_Ortho_lenken_die_Punkte()
    {
        var doc = Zeichnung();
        doc.GlobalRenderProperties.PickSize = 4;
        doc.ActiveLayOut.Entities.AddItem(new vdLine(doc, new gPoint(0, 0), new gPoint(100, 0)));
        // Snap to end points, and the ortho button: the first pick is caught by the line's end, the second squared to it.
        CmdFuncsMgr.SetOsMode(OsnapMode.END);
        CmdFuncsMgr.OrthoClicked();
        UserAnswers.Enqueue(new gPoint(98, 2), new gPoint(150, 30), null);
        CmdFuncsMgr.PostExecute("line");

        var neu = (vdLine)Figuren(doc).Last();
        Assert.Equal((100d, 0d, 150d, 0d), (neu.StartPoint.x, neu.StartPoint.y, neu.EndPoint.x, neu.EndPoint.y));
    }

    [Fact]
    public void Dehnen_und_Stutzen_an_einer_Grenzlinie()
    {
        var doc = Zeichnung();
        var linie = new vdLine(doc, new gPoint(0, 0), new gPoint(100, 0));
        var grenze = new vdLine(doc, new gPoint(150, -50), new gPoint(150, 50));
        doc.ActiveLayOut.Entities.AddItem(linie);
        doc.ActiveLayOut.Entities.AddItem(grenze);

        // Extend: the boundary, then the line picked near its right end.
        UserAnswers.Enqueue(grenze, linie, new gPoint(90, 0), null);
        CmdFuncsMgr.PostExecute("doextend");
        Assert.Equal(150, linie.EndPoint.x, 6);

        // Trim: the line is the cutting edge, the boundary's upper half is picked and cut away.
        UserAnswers.Enqueue(linie, grenze, new gPoint(150, 40), null);
        CmdFuncsMgr.PostExecute("dotrim");
        var rest = Assert.Single(Figuren(doc), f => f != linie) as vdLine;
        Assert.Equal((-50d, 0d), (rest!.StartPoint.y, rest.EndPoint.y));
    }

    [Fact]
    public void Text_aendern_mit_Strg_Rechtsklick_oeffnet_den_Texteditor() => ImFensterthread(() =>
    {
        var doc = Zeichnung();
        var text = new vdText(doc) { TextString = "alt", InsertionPoint = new gPoint(0, 0) };
        doc.ActiveLayOut.Entities.AddItem(text);

        // The user types the new text into the editor and confirms.
        using var bediener = new System.Windows.Forms.Timer { Interval = 100 };
        bediener.Tick += (_, _) =>
        {
            if (Application.OpenForms.OfType<Planlayouttexteditor>().FirstOrDefault() is not { Visible: true } editor) return;
            bediener.Stop();
            ((SuperControls.SuperCombo)editor.Controls.Find("Eingabefeld", true)[0]).SText = "neu";
            Klicken(editor.Controls.Find("ok", true)[0]);
        };
        bediener.Start();

        Assert.Equal(Bool3states.True, vdFigurenmodifikation.Modify(text, new gPoint(0, 0)));
        Assert.Equal("neu", text.TextString);
    });

    [Fact]
    public void Loeschen_rueckgaengig_und_wiederherstellen()
    {
        var doc = Zeichnung();
        UserAnswers.Enqueue(new gPoint(0, 0), new gPoint(100, 0), null);
        CmdFuncsMgr.PostExecute("line");
        var linie = Assert.Single(Figuren(doc));

        UserAnswers.Enqueue(linie);
        CmdFuncsMgr.PostExecute("erase");
        Assert.Empty(Figuren(doc));

        // The undo button, then redo.
        CmdFuncsMgr.Undo();
        Assert.Same(linie, Assert.Single(Figuren(doc)));
        CmdFuncsMgr.PostExecute("redo");
        Assert.Empty(Figuren(doc));
    }

    [Fact]
    public void Knotenmarken_gelten_einen_Zeichenvorgang()
    {
        var doc = Zeichnung();
        var polylinie = new vdPolyline(doc, new gPoints([new gPoint(0, 0), new gPoint(100, 0), new gPoint(100, 50)]));
        doc.ActiveLayOut.Entities.AddItem(polylinie);
        var marken = new Marken();
        typeof(Hilfskonstruktion).GetField("Konstrukte", BindingFlags.NonPublic | BindingFlags.Static)!.SetValue(null, marken);

        // Circle and cross on each of the three knots, drawn once; hiding them draws none and leaves none.
        UserAnswers.Enqueue(polylinie);
        CmdFuncsMgr.PostExecute("showpoints");
        Assert.Equal(9, marken.ImLetztenZeichenvorgang);
        CmdFuncsMgr.PostExecute("hidepoints");
        Assert.Equal(0, marken.ImLetztenZeichenvorgang);
        Assert.Empty(marken);
        // The pick cancelled: nothing is marked, not the earlier pick again.
        CmdFuncsMgr.PostExecute("showpoints");
        Assert.Equal(0, marken.ImLetztenZeichenvorgang);
    }

    /// <summary>The program's list of helper constructs, telling how many the last drawing pass drew before it let them go.</summary>
    private sealed class Marken : vdEntities
    {
        public int ImLetztenZeichenvorgang;
        public override void Dispose() { ImLetztenZeichenvorgang = Count; base.Dispose(); }
    }

    [Fact]
    public void Auswahlfilter_verschiebt_nur_die_Masslinien() => ImFensterthread(() =>
    {
        var doc = Zeichnung();
        var linie = new vdLine(doc, new gPoint(0, 0), new gPoint(10, 0));
        var masz = new vdDimension(doc) { DefPoint1 = new gPoint(0, 0), DefPoint2 = new gPoint(10, 0), LinePosition = new gPoint(5, 5) };
        doc.ActiveLayOut.Entities.AddItem(linie);
        doc.ActiveLayOut.Entities.AddItem(masz);
        doc.LastPoint = new gPoint(0, 0);

        using var filter = new FilterDlg();
        filter.Show();
        // The user windows both figures, then picks the target of the move.
        UserAnswers.Enqueue(new vdSelection { linie, masz }, new gPoint(100, 0));
        Klicken(filter.Controls.Find("btnAuswahlfensterMaszlinien", true)[0]);

        Assert.Equal(0, linie.StartPoint.x);
        Assert.Equal(100, masz.DefPoint1.x);
    });
}
