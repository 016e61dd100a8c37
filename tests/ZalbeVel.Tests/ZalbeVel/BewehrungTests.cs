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
    public void Ausrollrichtung_wird_umgekehrt_und_der_Teppich_bleibt_an_seinem_Ort() => InBauteilzeichnung(doc =>
    {
        CmdFuncsMgr.PostExecute("groffset");
        CmdFuncsMgr.PostExecute("doteppich");
        CmdFuncsMgr.PostExecute("syncreinf");
        BamTeppich Teppich() => TeppichMgr.GetBamTeppich(Figuren<vdInsert>(doc, "MELMEREN_TX_BlkIns").Single(e => !e.Deleted), -1, LageDE.OLage);
        double[] Rahmen() => Figuren<RebarGroup.Stabgruppe>(doc, "MELMEREN_TX_BarGroups").Single(g => !g.Deleted).BoundingBox
            is var r ? [.. new[] { r.Min.x, r.Min.y, r.Max.x, r.Max.y }.Select(w => Math.Round(w, 3))] : [];
        var (plus, rahmen) = (Teppich().PlusRichtung, Rahmen());

        // The user picks the element.
        var element = Figuren<vdInsert>(doc, "MELMEREN_TX_BlkIns").Single(e => !e.Deleted);
        UserAnswers.Clear();
        UserAnswers.Enqueue(element, element.BoundingBox.MidPoint);
        CmdFuncsMgr.PostExecute("dorollchange");

        Assert.Equal(!plus, Teppich().PlusRichtung);
        Assert.Equal(rahmen, Rahmen());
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
    public void Elementgrenze_laengs_der_Staebe_der_Y_Lage_teilt_das_Feld_in_zwei_Teppiche() => InBauteilzeichnung(doc =>
    {
        using var ende = new CancellationTokenSource();
        var beantworter = Task.Run(() => AusgabeTests.MeldungenBestaetigen(ende.Token));
        // In the top Y layer the bars run along Y; the user draws an element border along them, across the whole slab.
        doc.ActiveLayer = LayerMgr.Get(Bamlayerkenner.BewF, LagenMgr.BewehrungsLagen2CharENStr(LageDE.ORichtung).AsSpan(), doc, true);
        CmdFuncsMgr.PostExecute("groffset");
        UserAnswers.Clear();
        UserAnswers.Enqueue(new gPoint(3000, -100), new gPoint(3000, 4100));
        CmdFuncsMgr.PostExecute("dotgr");
        CmdFuncsMgr.PostExecute("doteppich");
        ende.Cancel();
        beantworter.Wait();

        Assert.Equal(2, Figuren<vdInsert>(doc, "MELMEREN_TY_BlkIns").Count());
    });

    [Fact]
    public void Stoss_quer_ueber_die_Platte_teilt_den_Teppich_der_X_Lage() => InBauteilzeichnung(doc =>
    {
        using var ende = new CancellationTokenSource();
        var beantworter = Task.Run(() => AusgabeTests.MeldungenBestaetigen(ende.Token));
        CmdFuncsMgr.PostExecute("groffset");
        // The user draws a joint across the bars, across the whole slab, and confirms the question on the lap direction;
        // the lap pointer lies outside the slab.
        UserAnswers.Clear();
        UserAnswers.Enqueue(new gPoint(3000, -200), new gPoint(3000, 4200));
        CmdFuncsMgr.PostExecute("dostoss");
        CmdFuncsMgr.PostExecute("doteppich");
        ende.Cancel();
        beantworter.Wait();

        Assert.Equal(2, Figuren<vdInsert>(doc, "MELMEREN_TX_BlkIns").Count());
        Assert.Equal([3000d, 5950d], Figuren<RebarGroup.Stabgruppe>(doc, "MELMEREN_TX_BarGroups").Select(g => Math.Round(g.FirstBar(true).StartPoint.x)).Order());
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

    [Fact]
    public void Stabgruppe_wird_mehrfach_unterbrochen() => InBauteilzeichnung(doc =>
    {
        UserAnswers.Clear();
        UserAnswers.Enqueue(new gPoint(500, 500), new gPoint(3500, 500), new gPoint(500, 1550), new gPoint(3500, 1550));
        CmdFuncsMgr.PostExecute("bar");
        var gruppe = Assert.Single(Figuren<RebarGroup.Stabgruppe>(doc, "MELMEREN_TX_BarGroupsA"));

        // The user types 2 bars before each break and 1 bar to skip: of the 8 bars at 150 mm, those at 800 and 1250 go.
        UserAnswers.Enqueue(gruppe, new gPoint(2000, 500), 2, 1);
        CmdFuncsMgr.PostExecute("breakdiv");

        var teile = Figuren<RebarGroup.Stabgruppe>(doc, "MELMEREN_TX_BarGroupsA").Where(g => !g.Deleted);
        Assert.Equal([(2, 500d), (2, 950d), (2, 1400d)], teile.Select(g => (g.Stabanzahl, Math.Round(g.FirstBar(true).StartPoint.y))).Order());
    });

    [Fact]
    public void Stabgruppen_werden_nach_Querbereich_kombiniert() => InBauteilzeichnung(doc =>
    {
        // Two groups overlapping from 1100 to 1550 across the bars, the second one shifted along them.
        UserAnswers.Clear();
        UserAnswers.Enqueue(new gPoint(500, 500), new gPoint(3500, 500), new gPoint(500, 1550), new gPoint(3500, 1550));
        UserAnswers.Enqueue(new gPoint(2000, 1100), new gPoint(5000, 1100), new gPoint(2000, 2000), new gPoint(5000, 2000));
        CmdFuncsMgr.PostExecute("bar");
        CmdFuncsMgr.PostExecute("bar");
        var auswahl = new MiviTro.Professional.vdCollections.vdSelection();
        foreach (var g in Figuren<RebarGroup.Stabgruppe>(doc, "MELMEREN_TX_BarGroupsA")) auswahl.Add(g);

        // The command works in the manual carpet phase; the user selects both groups.
        Gl.AktuelleBamlayerphase = Bamlayerkenner.Manual;
        UserAnswers.Enqueue(auswahl);
        CmdFuncsMgr.PostExecute("bgcombi");

        // One group per strip of the cross range, each as long as the groups it covers together.
        var teile = Figuren<RebarGroup.Stabgruppe>(doc, "MELMEREN_TX_BarGroupsA").Where(g => !g.Deleted)
            .Select(g => (g.Stabanzahl, Math.Round(g.FirstBar(true).EndPoint.x), Math.Round(g.FirstBar(true).StartPoint.x)));
        Assert.Equal([(5, 500d, 3500d), (3, 500d, 5000d), (3, 2000d, 5000d)], teile);
    });

    [Fact]
    public void Elementdialog_gibt_dem_synchronisierten_Teppich_eine_neue_Nummer() => InBauteilzeichnung(doc =>
    {
        doc = SynchronisierteTeppicheInDerManuellenPhase();
        var element = Figuren<vdInsert>(doc, "MELMEREN_TX_BlkIns").Single(e => !e.Deleted);

        // The user picks the element and gives it number 7 in the dialog.
        using var nutzer = new System.Windows.Forms.Timer { Interval = 100 };
        nutzer.Tick += (_, _) =>
        {
            if (Application.OpenForms.OfType<TeppichDlg>().FirstOrDefault() is not { Visible: true } dlg) return;
            dlg.lfdntr.SText = "7";
            ((Button)dlg.Controls.Find("OKbutton", true)[0]).PerformClick();
        };
        nutzer.Start();
        UserAnswers.Clear();
        UserAnswers.Enqueue(element, element.BoundingBox.MidPoint);
        CmdFuncsMgr.PostExecute("dotepdlg");

        Assert.Equal(7, global::SharedVDraw.XProperties.GetXPropInt(Figuren<vdInsert>(doc, "MELMEREN_TX_BlkIns").Single(e => !e.Deleted), "E"));
        Assert.EndsWith(".7.bt12", Assert.Single(Directory.GetFiles(Gl.AktuellesBauteil.Lagenordnerpfad(LageDE.OLage), "*.bt12")));
    });

    [Fact]
    public void Rollsymbol_wird_fuer_alle_Teppiche_der_Lage_verschoben() => InBauteilzeichnung(doc =>
    {
        doc = SynchronisierteTeppicheInDerManuellenPhase();
        // In the manual carpet phase the user answers the question with "Alle" (all carpets of the layer), types 0.25 as
        // the roll symbol's offset and 0 for keeping the roll direction, and confirms the closing message.
        UserAnswers.Clear();
        UserAnswers.Enqueue(0.25, 0);
        using var ende = new CancellationTokenSource();
        var nutzer = Task.Run(() => AusgabeTests.MeldungenBestaetigen(ende.Token, "Alle"));
        CmdFuncsMgr.PostExecute("setrollsym");
        ende.Cancel();
        nutzer.Wait();

        var gruppe = Assert.Single(Figuren<RebarGroup.Stabgruppe>(doc, "MELMEREN_TX_BarGroups"));
        Assert.Equal(0.25f, global::SharedVDraw.XProperties.XPropZahl<float>(gruppe, "rollsymEccentric"));
    });

    [Fact]
    public void Feld_mit_X_Achse_90_Grad_bekommt_um_90_Grad_gedrehte_Staebe_und_Teppiche() => InBauteilzeichnung(doc =>
    {
        double[] Achse(vdLine l) => [l.StartPoint.x, l.StartPoint.y, l.EndPoint.x, l.EndPoint.y];
        IEnumerable<double[]> Monostaebe() => Figuren<vdLine>(doc, "MELMEREN_TX_Mono").Where(l => !l.Deleted).Select(Achse);
        double[] ErsterTeppichstab() => Achse(Figuren<RebarGroup.Stabgruppe>(doc, "MELMEREN_TX_BarGroups").Single(g => !g.Deleted).FirstBar(true));
        using var ende = new CancellationTokenSource();
        var beantworter = Task.Run(() => AusgabeTests.MeldungenBestaetigen(ende.Token));

        // Without its own x axis the field (50..5950 × 50..3950) is filled along X, so is the element.
        CmdFuncsMgr.PostExecute("groffset");
        Assert.All(Monostaebe(), s => Assert.Equal([50, s[1], 5950, s[1]], s));
        CmdFuncsMgr.PostExecute("doteppich");
        Assert.Equal([5950, 200, 50, 200], ErsterTeppichstab());

        // The user picks the field outline and gives it the x axis 90°: bars and element run along Y.
        UserAnswers.Clear();
        UserAnswers.Enqueue(Figuren<vdPolyline>(doc, "MELMEREN_TX_BewF").Single(f => !f.Deleted), 90d);
        CmdFuncsMgr.PostExecute("xaxisonoutline");
        CmdFuncsMgr.PostExecute("domono");
        Assert.Equal(40, Monostaebe().Count());
        Assert.All(Monostaebe(), s => Assert.Equal([s[0], 50, s[0], 3950], s));
        CmdFuncsMgr.PostExecute("doteppich");
        Assert.Equal([5925, 3950, 5925, 50], ErsterTeppichstab());
        ende.Cancel();
        beantworter.Wait();
    });

    [Fact]
    public void Lagenuebergreifendes_Umnummerieren_gibt_den_Teppichen_neue_Nummern() => InBauteilzeichnung(doc =>
    {
        doc = SynchronisierteTeppicheInDerManuellenPhase(true);

        ImportTests.MitDialogantworten(() => CmdFuncsMgr.PostExecute("renumelemsacrlayers"));

        // The two carpets of the top X layer, the first layer in install order, are numbered 1 and 2.
        Assert.Equal([1, 2], Figuren<vdInsert>(Gl.Doc()!, "MELMEREN_TX_BlkIns").Where(e => !e.Deleted).Select(e => global::SharedVDraw.XProperties.GetXPropInt(e, "E")).Order());
        Assert.Equal([".1.bt12", ".2.bt12"], Directory.GetFiles(Gl.AktuellesBauteil.Lagenordnerpfad(LageDE.OLage), "*.bt12").Select(d => d[^7..]).Order());
    });

    [Fact]
    public void Bandreihe_verschieben_ersetzt_das_Element_durch_eines_mit_dem_neuen_Bandoffset() => InBauteilzeichnung(doc =>
    {
        doc = SynchronisierteTeppicheInDerManuellenPhase(true);
        List<vdInsert> Elemente() => [.. Figuren<vdInsert>(doc, "MELMEREN_TX_BlkIns").Where(e => !e.Deleted)];
        var element = Elemente()[0];
        var (lfdNr, band) = (global::SharedVDraw.XProperties.GetXPropInt(element, "E"), global::SharedVDraw.XProperties.GetXPropFLT(element, "Band") + 200);

        // The user picks the element and raises its band offset by 200 in the dialog.
        using var nutzer = new System.Windows.Forms.Timer { Interval = 100 };
        nutzer.Tick += (_, _) =>
        {
            if (Application.OpenForms.OfType<TeppichDlg>().FirstOrDefault() is not { Visible: true } dlg) return;
            dlg.numUpDownOffset.Value = (decimal)band;
            ((Button)dlg.Controls.Find("OKbutton", true)[0]).PerformClick();
        };
        nutzer.Start();
        UserAnswers.Clear();
        UserAnswers.Enqueue(element, element.BoundingBox.MidPoint);
        CmdFuncsMgr.PostExecute("dobandmove2");

        var neu = Assert.Single(Elemente(), e => global::SharedVDraw.XProperties.GetXPropInt(e, "E") == lfdNr);
        Assert.Equal(band, global::SharedVDraw.XProperties.GetXPropFLT(neu, "Band"));
        Assert.Equal(band, TeppichMgr.GetBamTeppich(lfdNr, LageDE.OLage).Bandoffset0.Offset);
        ImportTests.MitDialogantworten(() => CmdFuncsMgr.PostExecute("renumelemsacrlayers"));
        Assert.Equal([1, 2], Elemente().Select(e => global::SharedVDraw.XProperties.GetXPropInt(e, "E")).Order());
    });

    [Fact]
    public void Ausgaben_der_Teppiche_nennen_sie_beim_Namen() => InBauteilzeichnung(doc =>
    {
        SynchronisierteTeppicheInDerManuellenPhase(true);
        var bauteilordner = Gl.AktuellesBauteil.Ordnerpfad();
        var bauteilpxml = Path.Combine(bauteilordner, "Decke.pxml");
        var einzelordner = Directory.CreateDirectory(Path.Combine(bauteilordner, "einzeln")).FullName;

        // The user picks the component's .pxml, copied to a folder of its own, for the single files.
        ImportTests.MitDialogantworten(() =>
        {
            foreach (var befehl in (ReadOnlySpan<string>)["tablesXcel", "tablesXcelPerElem", "btpxml"]) CmdFuncsMgr.PostExecute(befehl);
            File.Copy(bauteilpxml, Path.Combine(einzelordner, "Decke.pxml"));
            ImportTests.Dateiwahl.Add(Path.Combine(einzelordner, "Decke.pxml"));
            CmdFuncsMgr.PostExecute("btpxmltosingles");
        });

        var namen = TeppichMgr.GetTeppiche(LageDE.OLage).Select(t => t.Bez).Order().ToList();
        Assert.Equal(2, namen.Distinct().Count(n => !string.IsNullOrEmpty(n)));
        using (var mappe = new ClosedXML.Excel.XLWorkbook(Path.Combine(bauteilordner, MassenTabelle.DateinameExcel)))
            Assert.All(namen, n => Assert.Contains(n, mappe.Worksheets.First().CellsUsed().Select(z => z.GetString())));
        var stahlliste = Directory.GetFiles(bauteilordner, "*.xlsx", SearchOption.AllDirectories).Single(d => !d.EndsWith(MassenTabelle.DateinameExcel));
        using (var mappe = new ClosedXML.Excel.XLWorkbook(stahlliste))
            Assert.Equal(namen.Select(n => "Element-Nr. " + n), mappe.Worksheets.First().CellsUsed().Select(z => z.GetString()).Where(t => t.StartsWith("Element-Nr.")).Order());
        Assert.True(BamPXML.Dateilesen(bauteilpxml, out var produkte, out _).IsProblemlos());
        Assert.Equal(namen, produkte.SelectMany(p => p.Buenddaten).Select(t => t.Bez).Order());
        Assert.Equal(namen.Select(n => n + ".pxml").Append("Decke.pxml").Order(), Directory.GetFiles(einzelordner).Select(Path.GetFileName).Order());
    });

    /// <summary>Generates (with <paramref name="elementgrenze"/> two, split by an element border the user draws along the
    /// bars across the slab) and synchronises the carpets of the field, then opens the top X layer's manual phase (the
    /// next node after the holes phase adds the layer nodes); gives its drawing.</summary>
    private static vdDocument SynchronisierteTeppicheInDerManuellenPhase(bool elementgrenze = false)
    {
        CmdFuncsMgr.PostExecute("groffset");
        if (elementgrenze)
        {
            UserAnswers.Clear();
            UserAnswers.Enqueue(new gPoint(-100, 2000), new gPoint(6100, 2000));
            CmdFuncsMgr.PostExecute("dotgr");
        }
        CmdFuncsMgr.PostExecute("doteppich");
        CmdFuncsMgr.PostExecute("syncreinf");
        Gl.MdiParent.Navigationsbaum.SelectedNode = OberesXLagenknoten().Nodes[3];
        return Gl.Doc()!;
    }

    /// <summary>Selects the holes phase and goes to the next node, which adds the layer nodes; gives the top X layer's node.</summary>
    private static TreeNode OberesXLagenknoten()
    {
        var baum = Gl.MdiParent.Navigationsbaum;
        var bauteilknoten = baum.Nodes[0].Nodes[0];
        baum.SelectedNode = bauteilknoten.Nodes.Cast<TreeNode>().First(k => k.Tag.ToString() == (string)Bamlayerkenner.DDB);
        BaumansichtMgr.AufNaechstenKnoten();
        return bauteilknoten.Nodes.Cast<TreeNode>().First(k => k.Tag.ToString() == LagenMgr.BewehrungsLagen2CharENStr(LageDE.OLage));
    }

    [Fact]
    public void Grundbewehrungsdialog_bietet_die_Stabgroessen_des_Projekts_und_die_Staebe_folgen_der_Wahl() => InBauteilzeichnung(doc =>
    {
        // The main window's controls exist as once it is shown, so the dialog the tree opens gets its window and Load.
        typeof(Control).GetMethod("CreateControl", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, [typeof(bool)])!.Invoke(Gl.MdiParent, [true]);
        var lageknoten = OberesXLagenknoten();
        Gl.MdiParent.Navigationsbaum.SelectedNode = lageknoten;
        var box = Gl.GrundbewDlg.Controls.Find("comboStabgroessen", true)[0].Controls.OfType<ComboBox>().Single();
        Assert.Equal("8", box.Text);
        Assert.Equal(Gl.AktuellesProjekt.Stabdmsrn.Select(d => new Rundstahlmasz(d)), box.Items.Cast<Rundstahlmasz>());

        // The user types a spacing of 200 mm and chooses 12 mm bars: 565 mm²/m.
        ((SuperControls.SuperCombo)Gl.GrundbewDlg.Controls.Find("tbStababstand", true)[0]).SText = "200";
        box.SelectedIndex = box.FindStringExact("12");
        Assert.Equal("565", Gl.GrundbewDlg.Controls.Find("AsLabel", true)[0].Text);

        // Going on to the layer's field outline phase saves the layer; its bar field and carpet are of 12 mm bars.
        Gl.MdiParent.Navigationsbaum.SelectedNode = lageknoten.Nodes[0];
        var rf = System.Xml.Linq.XDocument.Load(Gl.AktuellesBauteil.DateipfadXML()).Descendants("Rf").Single(r => (string)r.Attribute("id") == "TX");
        Assert.Equal(("12", "200"), ((string)rf.Attribute("diam"), (string)rf.Attribute("dist")));
        CmdFuncsMgr.PostExecute("groffset");
        CmdFuncsMgr.PostExecute("doteppich");
        doc = Gl.Doc()!;
        Assert.Equal([RebarGroup.Stabgruppe.DmsrFarbe(12).SystemColor], Figuren<vdLine>(doc, "MELMEREN_TX_Mono").Select(l => l.PenColor.SystemColor).Distinct());
        Assert.Equal(12f, Assert.Single(Figuren<RebarGroup.Stabgruppe>(doc, "MELMEREN_TX_BarGroups")).Dmsr());
    });

    [Fact]
    public void Stosslaenge_nach_SIA_262_folgt_der_Verbundfestigkeit() => InBauteilzeichnung(doc =>
    {
        // A C30/37 slab with B500B bars under SIA 262: fbd = 1.4 · 0.7 · 0.3 · 30^(2/3) / 1.5 = 1.89 N/mm²,
        // so Ø12 anchors over 12/4 · 435/1.89 = 689 mm and laps 700 mm.
        BamGlo.Projekt.NormIndex = Norm.Sia262;
        (BamGlo.Bauteil.Fck, BamGlo.Bauteil.Fyk) = (30, 500);
        Assert.Equal(700, BamGlo.Bauteil.Uebergreifungslaenge((int)LageDE.OLage, 12f, 150));
    });

    [Fact]
    public void Projekt_nach_AS_3600_nennt_seine_Norm_und_wechselt_zu_Eurocode_2()
    {
        Programmzustand.Herstellen();
        // The validation messages end with the full name of the project's norm.
        var projekt = new BamProjekt { NormIndex = Norm.AS_3600 };
        Assert.Equal("AS 3600:2018", projekt.Baunorm.Vollname());
        projekt.NormIndex = Norm.Ec2_11;
        Assert.IsType<Eurocode2>(projekt.Baunorm);
    }

    [Fact]
    public void Misslungene_Zeilenaenderung_laesst_die_Elementdatei_stehen()
    {
        Programmzustand.Herstellen();
        var datei = Path.GetTempFileName();
        File.WriteAllLines(datei, ["   12.21", "   500"]);
        using var ende = new CancellationTokenSource();
        var beantworter = Task.Run(() => AusgabeTests.MeldungenBestaetigen(ende.Token));
        try
        {
            // The file ends before line 3, the band offset's line: the change fails with a message and the file stays.
            Assert.False(BamTeppich.UpdateDateizeile(datei, "275", 3));
            Assert.Equal(["   12.21", "   500"], File.ReadAllLines(datei));
        }
        finally { ende.Cancel(); beantworter.Wait(); File.Delete(datei); }
    }

    [Fact]
    public void Teppiche_eines_gedrehten_Umrisses_liegen_im_Umriss() => InBauteilzeichnung(doc =>
    {
        // The slab outline is turned by -30°, so no field edge runs along the top Y layer's bars.
        var (s, c) = Math.SinCos(-Math.PI / 6);
        foreach (gPoint v in doc.ActiveLayOut.Entities.OfType<vdPolyline>().Single().VertexList) (v.x, v.y) = (c * v.x - s * v.y, s * v.x + c * v.y);
        doc.ActiveLayer = LayerMgr.Get(Bamlayerkenner.BewF, LagenMgr.BewehrungsLagen2CharENStr(LageDE.ORichtung).AsSpan(), doc, true);
        CmdFuncsMgr.PostExecute("groffset");
        CmdFuncsMgr.PostExecute("doteppich");

        // Turned back, each bar end of each element lies inside the 6000 × 4000 outline.
        var enden = Figuren<RebarGroup.Stabgruppe>(doc, "MELMEREN_TY_BarGroups").SelectMany(g => Enumerable.Range(0, g.Stabanzahl)
            .Select(i => g.Bar(i, true)).SelectMany(l => new[] { l.StartPoint, l.EndPoint })).ToList();
        Assert.NotEmpty(enden);
        Assert.All(enden, p => { Assert.InRange(c * p.x + s * p.y, 0, 6000); Assert.InRange(c * p.y - s * p.x, 0, 4000); });
    });

    private static IEnumerable<T> Figuren<T>(vdDocument doc, string layer) =>
        doc.ActiveLayOut.Entities.OfType<T>().Where(f => (f as vdFigure)!.Layer.Name == layer);

    /// <summary>As BefehlTests: new project and component through their buttons, the outline phase opens the drawing; the
    /// slab outline is drawn on the concrete layer and the top X field layer made the active one. With
    /// <paramref name="wand"/> the user ticks "Wand" in the component's dialog first.</summary>
    internal static void InBauteilzeichnung(Action<vdDocument> befehle, bool wand = false)
    {
        var stammordner = Directory.CreateTempSubdirectory("zv-bew").FullName;
        Exception fehler = null;
        var ui = new Thread(() =>
        {
            try
            {
                var fenster = BefehlTests.HauptfensterNachDerLizenz();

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
                if (wand)
                    typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!
                        .Invoke(Gl.BauteilDlg.Controls.Find("cbWall", true)[0].Controls.OfType<CheckBox>().Single(), [EventArgs.Empty]);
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
