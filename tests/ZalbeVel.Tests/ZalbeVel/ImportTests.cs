using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using Melmeren;
using MiviTro.Geometry;
using MiviTro.Professional.ActionUtilities;
using MiviTro.Professional.vdFigures;
using RebarGroup;
using Xunit;
using ZalbeVel.Tests.Melmeren;

namespace ZalbeVel.Tests.ZalbeVel;

/// <summary>Imports from the drawing window's buttons: the user picks the file in the program's own file dialog and confirms its
/// messages (also the question of rectifypoly, which shares this set-up).</summary>
[Collection(nameof(Programmzustand))]
public class ImportTests
{
    [Fact]
    public void DxfDateiInMeternWirdAlsBlockInMillimeternEingefuegt() => ImProgramm(ordner =>
    {
        // A DXF in metres with one 2.5 m line.
        var dxf = Path.Combine(ordner, "detail.dxf");
        File.WriteAllText(dxf, string.Join("\n", "0", "SECTION", "2", "HEADER", "9", "$INSUNITS", "70", "6", "0", "ENDSEC",
            "0", "SECTION", "2", "ENTITIES", "0", "LINE", "8", "0", "10", "0", "20", "0", "11", "2.5", "21", "0", "0", "ENDSEC", "0", "EOF"));
        Dateiwahl.Add(dxf);
        UserAnswers.Enqueue(new gPoint(100, 200));

        CmdFuncsMgr.PostExecute("dodetimport");

        var block = Assert.IsType<vdInsert>(Gl.Doc()!.LastEntity());
        Assert.Equal((100d, 200d, 1000d), (block.InsertionPoint.x, block.InsertionPoint.y, block.Xscale));
        Assert.IsType<vdLine>(Assert.Single(block.Block.Entities));
        Assert.True(File.Exists(Path.Combine(ordner, "CADFile.vdcl")));
    });

    [Fact]
    public void CadDateiWirdZurZeichnungDesBauteils() => ImProgramm(ordner =>
    {
        var dxf = Path.Combine(ordner, "vorlage.dxf");
        File.WriteAllText(dxf, string.Join("\n", "0", "SECTION", "2", "ENTITIES", "0", "LINE", "8", "Wand", "10", "0", "20", "0", "11", "2500", "21", "0", "0", "ENDSEC", "0", "EOF"));
        Dateiwahl.Add(dxf);

        CmdFuncsMgr.PostExecute("cadimport");

        var linie = Assert.IsType<vdLine>(Assert.Single(Gl.Doc()!.ActiveLayOut.Entities));
        Assert.Equal(("Wand", 2500d), (linie.Layer.Name, linie.EndPoint.x));
        Assert.True(File.Exists(Gl.AktuellesBauteil.DateipfadCAD()));
    });

    [Fact]
    public void BildAusPdfWirdAusgeschnittenUndKalibriert() => ImProgramm(ordner =>
    {
        // A PDF page holding a 200 x 100 pixel image.
        var pdf = Path.Combine(ordner, "plan.pdf");
        var png = Path.Combine(ordner, "quelle.png");
        using (var quelle = new Bitmap(200, 100)) quelle.Save(png);
        using (var dokument = new PdfSharp.Pdf.PdfDocument())
        {
            using (var seite = PdfSharp.Drawing.XGraphics.FromPdfPage(dokument.AddPage()))
            using (var xbild = PdfSharp.Drawing.XImage.FromFile(png)) seite.DrawImage(xbild, 50, 50, 200, 100);
            dokument.Save(pdf);
        }
        Dateiwahl.Add(pdf);
        // Crop to the lower left 100 x 50 pixels, then calibrate: the picked 100 units are 1000 long.
        UserAnswers.Enqueue(new gPoint(0, 0), new gPoint(100, 50), new gPoint(0, 0), new gPoint(100, 0), new gPoint(0, 0), 1000d);

        CmdFuncsMgr.PostExecute("pdfimageimport");

        var bild = Assert.IsType<vdImage>(Assert.Single(Gl.Doc()!.ActiveLayOut.Entities));
        Assert.Equal((100, 50, 10d), (bild.Width, bild.Height, bild.ImageScale));
        Assert.Equal(Path.Combine(ordner, "plan_crop.png"), bild.ImageDefinition.FileName);
        Assert.True(File.Exists(Path.Combine(ordner, "plan.jpeg")));
    });

    [Fact]
    public void StabgruppeAusXmlWirdInDerLageGezeichnet() => ImProgramm(ordner =>
    {
        Gl.Doc()!.ActiveLayer = LayerMgr.Get(Bamlayerkenner.BarGroups, LageDE.O, Gl.Doc());
        var datei = Path.Combine(ordner, "gruppe.bgrp");
        File.WriteAllText(datei, """
            <XML><Dir Lage="1X" /><Sg Bar1Anf="0,0,0" Bar1End="0,3000,0" nBarAnf="1000,0,0" nBarEnd="1000,3000,0" Anz="6" D="10" S="200" Inkl="0" Offset="0,0,0" ManZuf="0" E="3" tOffs="75" /></XML>
            """);
        Dateiwahl.Add(datei);

        Import.Stabgruppen();

        var gruppe = Assert.IsType<Stabgruppe>(Assert.Single(Gl.Doc()!.ActiveLayOut.Entities));
        Assert.Equal((6, 10f, 75f), (gruppe.Stabanzahl, gruppe.Dmsr(), StabgruppeMgr.Bandoffset0(gruppe)));
        Assert.Equal(LayerMgr.Get(Bamlayerkenner.BarGroups, LageDE.O, Gl.Doc()), gruppe.Layer);
    });

    [Fact]
    public void PolyDateiMitXmlWurzelWirdGezeichnet() => ImProgramm(ordner =>
    {
        // A .poly file with the root XML: a closed polyline and a circle given by "c" and "r".
        var datei = Path.Combine(ordner, "umriss.poly");
        File.WriteAllText(datei, """
            <XML><Geom Typ="0" Closed="1"><Pts p0="0,0" p1="1000,0" p2="1000,500" /></Geom><Geom Typ="1"><Pts c="500,250,0" r="100" /></Geom></XML>
            """);
        Dateiwahl.Add(datei);

        Import.PolyLinien();

        var figuren = Gl.Doc()!.ActiveLayOut.Entities;
        Assert.Equal(3, Assert.Single(figuren.OfType<vdPolyline>()).VertexList.Count);
        Assert.Equal(100d, Assert.Single(figuren.OfType<vdCircle>()).Radius);
    });

    [Fact]
    public void IfcBewehrungWirdNachMelmereneignungGetrennt() => ImProgramm(ordner =>
    {
        // Two straight bars, and one that ends in a bend (an arc of five chords) and a short leg.
        var ifc = Path.Combine(ordner, "platte.ifc");
        List<string> haken = ["(50.,500.,0.)", "(4000.,500.,0.)", .. Enumerable.Range(1, 5).Select(k =>
            FormattableString.Invariant($"({4000 + 48 * Math.Sin(k * Math.PI / 10):0.###},{548 - 48 * Math.Cos(k * Math.PI / 10):0.###},0.)")), "(4048.,848.,0.)"];
        File.WriteAllText(ifc, IfcDatei(Stab(100, ["(50.,1500.,0.)", "(4950.,1500.,0.)"]), Stab(200, ["(50.,2500.,0.)", "(4950.,2500.,0.)"]), Stab(300, haken)));
        Dateiwahl.Add(ifc);

        CmdFuncsMgr.PostExecute("extractbarifc");

        // The straight bars and the bent bar's straight part are MELMEREN bars; the bend with its leg is not.
        Assert.Equal(3, Staebe(Path.Combine(ordner, "platte_MELMEREN.ifc")));
        Assert.Equal(1, Staebe(Path.Combine(ordner, "platte_Non MELMEREN Reinforcement.ifc")));

        static int Staebe(string datei) => File.ReadLines(datei).Count(z => z.Contains("=IFCREINFORCINGBAR("));
    });

    [Fact]
    public void IfcDateiWirdImErweitertenEinstellungsdialogGeladen() => ImProgramm(ordner =>
    {
        // A 200 thick slab of 5000 x 4000 on a storey, with one bar.
        var ifc = Path.Combine(ordner, "decke.ifc");
        File.WriteAllText(ifc, IfcDatei("""
            #31=IFCBUILDING('0002',$,'Haus',$,$,#30,$,$,.ELEMENT.,$,$,$);
            #32=IFCRELAGGREGATES('0003',$,$,$,#1,(#31));
            #40=IFCBUILDINGSTOREY('0004',$,'EG',$,$,#30,$,$,.ELEMENT.,0.);
            #42=IFCRELAGGREGATES('0005',$,$,$,#31,(#40));
            #43=IFCRELCONTAINEDINSPATIALSTRUCTURE('0006',$,$,$,(#50,#100),#40);
            #50=IFCSLAB('0007',$,'Decke',$,$,#30,#52,$,.FLOOR.);
            #52=IFCPRODUCTDEFINITIONSHAPE($,$,(#53));
            #53=IFCSHAPEREPRESENTATION(#20,'Body','SweptSolid',(#54));
            #54=IFCEXTRUDEDAREASOLID(#55,#21,#23,200.);
            #23=IFCDIRECTION((0.,0.,1.));
            #55=IFCRECTANGLEPROFILEDEF(.AREA.,$,#56,5000.,4000.);
            #56=IFCAXIS2PLACEMENT2D(#57,$);
            #57=IFCCARTESIANPOINT((2500.,2000.));
            """, Stab(100, ["(50.,500.,170.)", "(4950.,500.,170.)"])));
        Dateiwahl.Add(ifc);
        // The extended settings are opened from the component's dialog, which takes the slab's thickness and height.
        Gl.MdiParent.Navigationsbaum.SelectedNode = Gl.MdiParent.Navigationsbaum.Nodes.Add("Projekt");
        Gl.MdiParent.Navigationsbaum.SelectedNode.Tag = "Projekt";
        var dialog = new MelmerenEinstellungEweitert();
        float dicke = 0;
        dialog.SetParaValCallback = (plattendicke, _, _) => dicke = plattendicke;

        typeof(MelmerenEinstellungEweitert).GetMethod("btnIfcImport_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!
            .Invoke(dialog, [dialog, EventArgs.Empty]);

        Assert.Equal(200f, Assert.Single(Gl.IfcDaten.Bauteile).Dicke);
        Assert.Equal((200f, ifc, Bewehrungsquellen.Ifc), (dicke, Gl.AktuellesBauteil.IfcPfad, Gl.AktuellesBauteil.BewQuelle));
    });

    [Fact]
    public void MaschinendateiDerOberenXLageWirdTeppichDerOberenXLage() => ImProgramm(ordner =>
    {
        // A machine file by the program's own writer, in the import folder of the top X layer (installed fourth).
        var quelle = Directory.CreateDirectory(Path.Combine(ordner, Import.MaschinendateiOrdnername, "4-OXSI")).FullName;
        var teppich = new Teppichdaten(4)
        {
            Bez = "D1-7", LfdNr = 7, NennstabrichtungGR = Hauptrichtung.XSI, Breite = 5000, Laenge = 300, HkoteGrundbew = 2950,
            Stahlguetebez = "B500B", Placement = new Bewehrungsplatzierung(new Punkt3D(1000, 2000, 2950), 0, 1, 0, 1, 0, 0),
        };
        MelmeRen.Dateischreiben(teppich, Maschinendateiformat.TEC, new BauteilDaten("Decke", 240, "D1", MelmerenArten.Plate, new Baubeteiligtenkontaktinfo(""), "Prüfer"),
            [new(10, new Linie3D(0, 0, 0, 5000, 0, 0), 1, laenge_Buffer: 5000)], Path.Combine(quelle, "D1-7.tec"));

        CmdFuncsMgr.PostExecute("imptec");

        Assert.Single(Directory.GetFiles(Gl.AktuellesBauteil.Lagenordnerpfad(LageDE.O), BamTeppich.DateiSuchmuster));
        // The folder holds no PXML file, which is no missing file.
        Assert.DoesNotContain(Meldungen, m => m.Contains("nicht gefunden"));

        // Only an empty layer folder is left: the one missing-file message, no missing import folder.
        Directory.Delete(quelle, true);
        Directory.CreateDirectory(Path.Combine(ordner, Import.MaschinendateiOrdnername, "2-UETA"));
        Meldungen.Clear();
        CmdFuncsMgr.PostExecute("imptec");
        Assert.Contains("Datei nicht gefunden", Assert.Single(Meldungen));
    });

    [Fact]
    public void KantenWerdenNachBestaetigtemWinkelAusserhalbDesEmpfohlenenBereichsAusgerichtet() => ImProgramm(ordner =>
    {
        // An outline whose bottom edge rises 2° (140 over 4000).
        var doc = Gl.Doc()!;
        var umriss = new vdPolyline(doc, new Vertexes());
        foreach (var (x, y) in (ReadOnlySpan<(double, double)>)[(0, 0), (4000, 140), (4000, 3000), (0, 3000)]) umriss.VertexList.Add(new gPoint(x, y));
        umriss.Flag = MiviTro.Professional.Constants.VdConstPlineFlag.PlFlagCLOSE;
        doc.ActiveLayOut.Entities.AddItem(umriss);
        var auswahl = new MiviTro.Professional.vdCollections.vdSelection();
        auswahl.Add(umriss);
        // The user selects it and allows 3°, outside the recommended range, then answers Yes.
        UserAnswers.Enqueue(auswahl, 3d);

        CmdFuncsMgr.PostExecute("rectifypoly");

        Assert.Equal(umriss.VertexList[0].y, umriss.VertexList[1].y);
    });

    /// <summary>An IFC4 file in millimetres holding the entities given (#30 is the placement at the origin).</summary>
    private static string IfcDatei(params string[] daten) => $"""
        ISO-10303-21;
        HEADER;
        FILE_DESCRIPTION((''),'2;1');
        FILE_NAME('test.ifc','2024-01-01T00:00:00',(''),(''),'','','');
        FILE_SCHEMA(('IFC4'));
        ENDSEC;
        DATA;
        #1=IFCPROJECT('0001',$,'Projekt',$,$,$,$,(#20),#10);
        #10=IFCUNITASSIGNMENT((#11));
        #11=IFCSIUNIT(*,.LENGTHUNIT.,.MILLI.,.METRE.);
        #20=IFCGEOMETRICREPRESENTATIONCONTEXT($,'Model',3,1.E-05,#21,$);
        #21=IFCAXIS2PLACEMENT3D(#22,$,$);
        #22=IFCCARTESIANPOINT((0.,0.,0.));
        #30=IFCLOCALPLACEMENT($,#21);
        {string.Join("\n", daten)}
        ENDSEC;
        END-ISO-10303-21;
        """;

    /// <summary>A bar of diameter 12 along the points.</summary>
    private static string Stab(int n, List<string> punkte) => $"""
        #{n}=IFCREINFORCINGBAR('{n:D4}',$,'Stab',$,$,#30,#{n + 1},$,$,12.,$,$,.MAIN.,.TEXTURED.);
        #{n + 1}=IFCPRODUCTDEFINITIONSHAPE($,$,(#{n + 2}));
        #{n + 2}=IFCSHAPEREPRESENTATION(#20,'Body','AdvancedSweptSolid',(#{n + 3}));
        #{n + 3}=IFCSWEPTDISKSOLID(#{n + 4},6.,$,$,$);
        #{n + 4}=IFCPOLYLINE(({string.Join(",", punkte.Select((_, i) => $"#{n + 10 + i}"))}));
        {string.Join("\n", punkte.Select((p, i) => $"#{n + 10 + i}=IFCCARTESIANPOINT({p});"))}
        """;

    /// <summary>The texts of the messages answered, in turn.</summary>
    private static readonly List<string> Meldungen = [];

    /// <summary>The files the user picks in the file dialogs, in turn.</summary>
    internal static readonly List<string> Dateiwahl = [];

    /// <summary>
    /// Runs <paramref name="import"/> on a UI thread behind the licence check, with an empty drawing of a new component
    /// whose folder it gets. File dialogs are answered from <see cref="Dateiwahl"/>, messages confirmed.
    /// </summary>
    private static void ImProgramm(Action<string> import)
    {
        Exception fehler = null;
        var ui = new Thread(() =>
        {
            try
            {
                Programmzustand.Herstellen();
                BamGlo.Projekt = new BamProjekt(Bool3states.Nein);
                var fenster = new ParentMDI();
                Gl.MdiParent = fenster;
                Gl.VD = new VDDlg { MdiParent = fenster };
                Gl.Besetztstatusfenster = new Besetztstatusanzeige(fenster, "ZalbeVel");
                Gl.AktuellesProjekt = new Project();
                var ordner = Directory.CreateTempSubdirectory("zv-import");
                Gl.AktuellesBauteil = new Bauteil { UebergeordneterPfad = ordner.Parent!.FullName, Ordnername = ordner.Name, Dateiname = Einstellungen.Bauteildateiname };
                Gl.UpdateBamGlo(true, true, true, default, false);
                UserAnswers.Clear();
                Meldungen.Clear();
                import(ordner.FullName);
            }
            catch (Exception e) { fehler = e; }
        }) { IsBackground = true };
        ui.SetApartmentState(ApartmentState.STA);
        using var ende = new CancellationTokenSource();
        var beantworter = Task.Run(() => DialogeBeantworten(ende.Token));
        ui.Start();
        var fertig = ui.Join(TimeSpan.FromSeconds(120));
        ende.Cancel();
        beantworter.Wait();
        Dateiwahl.Clear();
        Assert.True(fertig, "the import did not finish");
        if (fehler != null) throw new Exception(fehler.Message, fehler);
    }

    /// <summary>Answers the dialogs of this process until <paramref name="ende"/>: file dialogs from <see cref="Dateiwahl"/>, others with their first button.</summary>
    internal static async Task DialogeBeantworten(CancellationToken ende)
    {
        var beantwortet = new HashSet<nint>();
        while (!ende.IsCancellationRequested)
        {
            await Task.Delay(100);
            var dialoge = new List<nint>();
            EnumWindows((f, _) =>
            {
                GetWindowThreadProcessId(f, out var prozess);
                if (prozess == Environment.ProcessId && Klasse(f) == "#32770" && IsWindowVisible(f)) dialoge.Add(f);
                return true;
            }, 0);
            foreach (var dialog in dialoge.Where(beantwortet.Add))
            {
                // The file dialog has the file name field; any other dialog is a message or question, confirmed with its
                // first button (OK, Yes).
                nint feld = 0, knopf = 0;
                var text = new StringBuilder();
                EnumChildWindows(dialog, (f, _) =>
                {
                    if (Klasse(f) == "Static") text.Append(Text(f));
                    if (feld == 0 && Klasse(f) == "Edit") feld = f;
                    if (knopf == 0 && Klasse(f) == "Button") knopf = f;
                    return true;
                }, 0);
                if (feld != 0 && Dateiwahl.Count > 0)
                {
                    SendMessage(feld, 0x000C /*WM_SETTEXT*/, 0, Dateiwahl[0]);
                    Dateiwahl.RemoveAt(0);
                }
                lock (Meldungen) Meldungen.Add(text.ToString());
                PostMessage(dialog, 0x0111 /*WM_COMMAND*/, GetDlgCtrlID(knopf), 0);
            }
        }
    }

    /// <summary>Runs <paramref name="befehle"/> while the user answers the dialogs (see <see cref="DialogeBeantworten"/>).</summary>
    internal static void MitDialogantworten(Action befehle)
    {
        using var ende = new CancellationTokenSource();
        var beantworter = Task.Run(() => DialogeBeantworten(ende.Token));
        try { befehle(); }
        finally { ende.Cancel(); beantworter.Wait(); Dateiwahl.Clear(); }
    }

    private static string Klasse(nint fenster)
    {
        var name = new StringBuilder(64);
        GetClassName(fenster, name, name.Capacity);
        return name.ToString();
    }

    private static string Text(nint fenster)
    {
        var text = new StringBuilder(1024);
        GetWindowText(fenster, text, text.Capacity);
        return text.ToString();
    }

    private delegate bool Fensterrueckruf(nint fenster, nint wert);
    [DllImport("user32.dll")] private static extern bool EnumWindows(Fensterrueckruf rueckruf, nint wert);
    [DllImport("user32.dll")] private static extern bool EnumChildWindows(nint eltern, Fensterrueckruf rueckruf, nint wert);
    [DllImport("user32.dll", CharSet = CharSet.Unicode)] private static extern int GetWindowText(nint fenster, StringBuilder text, int laenge);
    [DllImport("user32.dll", CharSet = CharSet.Unicode)] private static extern int GetClassName(nint fenster, StringBuilder name, int laenge);
    [DllImport("user32.dll")] private static extern uint GetWindowThreadProcessId(nint fenster, out int prozess);
    [DllImport("user32.dll")] private static extern bool IsWindowVisible(nint fenster);
    [DllImport("user32.dll")] private static extern int GetDlgCtrlID(nint fenster);
    [DllImport("user32.dll", CharSet = CharSet.Unicode)] private static extern nint SendMessage(nint fenster, uint nachricht, nint w, string l);
    [DllImport("user32.dll")] private static extern bool PostMessage(nint fenster, uint nachricht, nint w, nint l);
}
