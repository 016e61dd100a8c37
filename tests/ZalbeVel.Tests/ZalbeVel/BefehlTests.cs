using MiviTro.Actions;
using MiviTro.Geometry;
using MiviTro.Professional.ActionUtilities;
using MiviTro.Professional.vdFigures;
using Xunit;
using ZalbeVel.Tests.Melmeren;

namespace ZalbeVel.Tests.ZalbeVel;

/// <summary>A command from a button: PostExecute → command line → CmdFuncsMgr.Execute → the command table.</summary>
[Collection(nameof(Programmzustand))]
public class BefehlTests
{
    [Fact]
    public void Verschieben_ueber_die_Befehlszeile_verschiebt_die_gewaehlte_Linie()
    {
        // Behind the licence check: the classes Gl.Initialize creates for the drawing.
        Programmzustand.Herstellen();
        var hauptfenster = new ParentMDI();
        Gl.MdiParent = hauptfenster;
        Gl.VD = new VDDlg { MdiParent = hauptfenster };
        var doc = Gl.Doc()!;
        var linie = new vdLine(doc, new gPoint(0, 0), new gPoint(100, 0));
        doc.ActiveLayOut.Entities.AddItem(linie);

        // The user picks the line, then the base point and the target point.
        UserAnswers.Clear();
        UserAnswers.Enqueue(linie, new gPoint(0, 0), new gPoint(10, 5));
        CmdFuncsMgr.PostExecute("domove");

        Assert.Equal((10d, 5d), (linie.StartPoint.x, linie.StartPoint.y));
        Assert.Equal((110d, 5d), (linie.EndPoint.x, linie.EndPoint.y));
        Assert.True(doc.IsModified);
    }
}
