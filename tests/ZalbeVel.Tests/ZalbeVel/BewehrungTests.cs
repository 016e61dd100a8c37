using System.Windows.Forms;
using Melmeren;
using MiviTro.Geometry;
using MiviTro.Professional.ActionUtilities;
using MiviTro.Professional.Constants;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using Xunit;
using ZalbeVel.Dialogs;
using ZalbeVel.Tests.Melmeren;

namespace ZalbeVel.Tests.ZalbeVel;

/// <summary>Reinforcement design in a new component's drawing: a 6 m × 4 m slab outline on the concrete layer, then the
/// commands of the top X layer (field outline, carpets, a bar group) as the buttons post them.</summary>
[Collection(nameof(Programmzustand))]
public class BewehrungTests
{
    [Fact]
    public void Feldumriss_liegt_um_den_Offset_innerhalb_des_Betonumrisses() => InBauteilzeichnung(doc =>
    {
        CmdFuncsMgr.PostExecute("groffset");

        var umriss = Assert.Single(Figuren<vdPolyline>(doc, "MELMEREN_TX_BewF"));
        Assert.Equal([(50d, 50d), (5950d, 50d), (5950d, 3950d), (50d, 3950d)], umriss.VertexList.Select(v => (v.x, v.y)));
        // The bar field of the layer is drawn inside it, one line per bar at 150 mm.
        Assert.InRange(Figuren<vdLine>(doc, "MELMEREN_TX_Mono").Count(), 25, 27);
    });

    [Fact]
    public void Teppiche_werden_aus_dem_Feld_generiert_mit_Stabgruppe_und_Maschinendatei() => InBauteilzeichnung(doc =>
    {
        CmdFuncsMgr.PostExecute("groffset");
        CmdFuncsMgr.PostExecute("doteppich");

        Assert.Single(Figuren<RebarGroup.Stabgruppe>(doc, "MELMEREN_TX_BarGroups"));
        Assert.Single(Figuren<vdInsert>(doc, "MELMEREN_TX_BlkIns"));
        var lagenordner = Gl.AktuellesBauteil.Lagenordnerpfad(LageDE.OLage);
        Assert.Single(Directory.GetFiles(lagenordner, "*.pxml", SearchOption.AllDirectories));
    });

    [Fact]
    public void Elementgrenze_teilt_das_Feld_in_zwei_Teppiche() => InBauteilzeichnung(doc =>
    {
        CmdFuncsMgr.PostExecute("groffset");
        // The user draws an element border along the bars, across the whole slab.
        UserAnswers.Clear();
        UserAnswers.Enqueue(new gPoint(-100, 2000), new gPoint(6100, 2000));
        CmdFuncsMgr.PostExecute("dotgr");
        CmdFuncsMgr.PostExecute("doteppich");

        Assert.Equal(2, Figuren<vdInsert>(doc, "MELMEREN_TX_BlkIns").Count());
        Assert.Equal(2, Directory.GetFiles(Gl.AktuellesBauteil.Lagenordnerpfad(LageDE.OLage), "*.pxml", SearchOption.AllDirectories).Length);
    });

    [Fact]
    public void Stabgruppe_wird_zwischen_erstem_und_letztem_Stab_gezeichnet() => InBauteilzeichnung(doc =>
    {
        // The user picks the first bar, then the last one 1050 mm away; the group's dialog is closed unchanged.
        UserAnswers.Clear();
        UserAnswers.Enqueue(new gPoint(500, 500), new gPoint(3500, 500), new gPoint(500, 1550), new gPoint(3500, 1550));
        CmdFuncsMgr.PostExecute("bar");

        var gruppe = Assert.Single(Figuren<RebarGroup.Stabgruppe>(doc, "MELMEREN_TX_BarGroupsA"));
        // 1050 mm at the layer's 150 mm spacing: 8 bars.
        Assert.Equal(8, gruppe.Stabanzahl);
    });

    [Fact]
    public void Stabgruppe_wird_zwischen_zwei_Grenzstaeben_geteilt() => InBauteilzeichnung(doc =>
    {
        UserAnswers.Clear();
        UserAnswers.Enqueue(new gPoint(500, 500), new gPoint(3500, 500), new gPoint(500, 1550), new gPoint(3500, 1550));
        CmdFuncsMgr.PostExecute("bar");
        var gruppe = Assert.Single(Figuren<RebarGroup.Stabgruppe>(doc, "MELMEREN_TX_BarGroupsA"));

        // The user shows the third and the fourth bar as the boundary bars.
        UserAnswers.Enqueue(gruppe, new gPoint(2000, 800), gruppe, new gPoint(2000, 950));
        CmdFuncsMgr.PostExecute("cutdiv");

        var teile = Figuren<RebarGroup.Stabgruppe>(doc, "MELMEREN_TX_BarGroupsA").Where(g => !g.Deleted);
        Assert.Equal([3, 5], teile.Select(g => g.Stabanzahl).Order());
    });

    private static IEnumerable<T> Figuren<T>(vdDocument doc, string layer) =>
        doc.ActiveLayOut.Entities.OfType<T>().Where(f => (f as vdFigure)!.Layer.Name == layer);

    /// <summary>As BefehlTests: new project and component through their buttons, the outline phase opens the drawing; the
    /// slab outline is drawn on the concrete layer and the top X field layer made the active one.</summary>
    private static void InBauteilzeichnung(Action<vdDocument> befehle)
    {
        var stammordner = Directory.CreateTempSubdirectory("zv-bew").FullName;
        Exception fehler = null;
        var ui = new Thread(() =>
        {
            try
            {
                PreSettings.SetzWerkeinstellung(false, true);
                PreSettings.ReadFile(false);
                Programmzustand.Herstellen();
                BamGlo.Projekt = new BamProjekt(Bool3states.Nein);
                BamGlo.Bauteil = new();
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
                _ = fenster.Navigationsbaum.Handle;

                // The user answers the root-folder dialog and, for the field outline, enters an offset of 50 mm.
                using var nutzer = new System.Windows.Forms.Timer { Interval = 100 };
                nutzer.Tick += (_, _) =>
                {
                    if (Application.OpenForms.OfType<SystempfadDlg>().FirstOrDefault() is { Visible: true } pfad)
                    {
                        pfad.tbRootDir.Text = stammordner;
                        pfad.DialogResult = DialogResult.OK;
                    }
                    if (Application.OpenForms.OfType<BewFUDlg>().FirstOrDefault() is { Visible: true } bewfu)
                    {
                        bewfu.Controls.Find("offset", true)[0].Text = "50";
                        ((Button)bewfu.Controls.Find("OK_button", true)[0]).PerformClick();
                    }
                    if (Application.OpenForms.OfType<StabgruppeDlg>().FirstOrDefault() is { Visible: true } stabgruppe)
                        stabgruppe.DialogResult = DialogResult.Cancel;
                };
                nutzer.Start();
                fenster.TB_newProj.PerformClick();
                fenster.TB_newBt.PerformClick();
                foreach (var (feld, text) in (ReadOnlySpan<(string, string)>)[("bauteilvollname", "Decke"), ("bearbeiter", "zv")])
                    ((SuperControls.SuperCombo)Gl.BauteilDlg.Controls.Find(feld, true)[0]).SText = text;
                var bauteilknoten = fenster.Navigationsbaum.Nodes[0].Nodes[0];
                fenster.Navigationsbaum.SelectedNode = bauteilknoten.Nodes.Cast<TreeNode>().First(k => k.Tag.ToString() == (string)Bamlayerkenner.Grundriss);

                var doc = Gl.Doc()!;
                var umriss = new vdPolyline(doc, new Vertexes());
                foreach (var (x, y) in (ReadOnlySpan<(double, double)>)[(0, 0), (6000, 0), (6000, 4000), (0, 4000)])
                    umriss.VertexList.Add(new gPoint(x, y));
                umriss.Flag = VdConstPlineFlag.PlFlagCLOSE;
                umriss.Layer = LayerMgr.Get(Bamlayerkenner.Grundriss, null, doc, true);
                doc.ActiveLayOut.Entities.AddItem(umriss);
                doc.ActiveLayer = LayerMgr.Get(Bamlayerkenner.BewF, LagenMgr.BewehrungsLagen2CharENStr(LageDE.OLage).AsSpan(), doc, true);
                befehle(doc);
            }
            catch (Exception e) { fehler = e; }
            // No window may outlive its thread: the next test's messages would reach a dead thread.
            finally { foreach (var f in Application.OpenForms.Cast<Form>().Where(f => !f.InvokeRequired).ToList()) f.Dispose(); }
        }) { IsBackground = true };
        ui.SetApartmentState(ApartmentState.STA);
        ui.Start();
        Assert.True(ui.Join(TimeSpan.FromSeconds(120)), "the program did not finish");
        Assert.Null(fehler);
    }
}
