/*
 * Builds the text of a small IFC file, writes it to a new temporary folder and runs the import or
 * the extraction on that path. Platte composes the header and data section of a slab with one
 * opening, and Stab adds the seven entities of each of the four bars. The import tests check the
 * slab's outline and opening, how many bar groups each of the four layers gets, and the error
 * flags. One test closes the import's message box by posting a close message to it from a
 * background task. The extraction test reopens the two files the extraction writes with Xbim.
 */
using System.Runtime.InteropServices;
using Melmeren;
using Xbim.Ifc;
using Xbim.Ifc4.Interfaces;
using Xunit;
using ZalreTix;

namespace ZalbeVel.Tests.IfcImport;

public class IfcImportTests
{
    /// <summary>
    /// A 5000 x 4000 slab, 200 thick, with an 800 x 600 opening at (1000, 1000); two bars along X near
    /// the top (z = 170) and two along Y near the bottom (z = 40), all of diameter 12.
    /// </summary>
    private static string Platte(string schema = "IFC4") => $"""
        ISO-10303-21;
        HEADER;
        FILE_DESCRIPTION(('ViewDefinition [CoordinationView]'),'2;1');
        FILE_NAME('platte.ifc','2024-01-01T00:00:00',(''),(''),'','','');
        FILE_SCHEMA(('{schema}'));
        ENDSEC;
        DATA;
        #1=IFCPROJECT('0001',$,'Projekt',$,$,$,$,(#20),#10);
        #10=IFCUNITASSIGNMENT((#11));
        #11=IFCSIUNIT(*,.LENGTHUNIT.,.MILLI.,.METRE.);
        #20=IFCGEOMETRICREPRESENTATIONCONTEXT($,'Model',3,1.E-05,#21,$);
        #21=IFCAXIS2PLACEMENT3D(#22,$,$);
        #22=IFCCARTESIANPOINT((0.,0.,0.));
        #23=IFCDIRECTION((0.,0.,1.));
        #30=IFCBUILDING('0002',$,'Haus',$,$,#31,$,$,.ELEMENT.,$,$,$);
        #31=IFCLOCALPLACEMENT($,#21);
        #32=IFCRELAGGREGATES('0003',$,$,$,#1,(#30));
        #40=IFCBUILDINGSTOREY('0004',$,'EG',$,$,#41,$,$,.ELEMENT.,0.);
        #41=IFCLOCALPLACEMENT(#31,#21);
        #42=IFCRELAGGREGATES('0005',$,$,$,#30,(#40));
        #43=IFCRELCONTAINEDINSPATIALSTRUCTURE('0006',$,$,$,(#50,#100,#110,#120,#130),#40);
        #50=IFCSLAB('0007',$,'Decke',$,$,#51,#52,$,.FLOOR.);
        #51=IFCLOCALPLACEMENT(#41,#21);
        #52=IFCPRODUCTDEFINITIONSHAPE($,$,(#53));
        #53=IFCSHAPEREPRESENTATION(#20,'Body','SweptSolid',(#54));
        #54=IFCEXTRUDEDAREASOLID(#55,#21,#23,200.);
        #55=IFCRECTANGLEPROFILEDEF(.AREA.,$,#56,5000.,4000.);
        #56=IFCAXIS2PLACEMENT2D(#57,$);
        #57=IFCCARTESIANPOINT((2500.,2000.));
        #60=IFCOPENINGELEMENT('0008',$,'Loch',$,$,#61,#63,$,.OPENING.);
        #61=IFCLOCALPLACEMENT(#51,#62);
        #62=IFCAXIS2PLACEMENT3D(#64,$,$);
        #63=IFCPRODUCTDEFINITIONSHAPE($,$,(#65));
        #64=IFCCARTESIANPOINT((1000.,1000.,0.));
        #65=IFCSHAPEREPRESENTATION(#20,'Body','SweptSolid',(#66));
        #66=IFCEXTRUDEDAREASOLID(#67,#21,#23,200.);
        #67=IFCRECTANGLEPROFILEDEF(.AREA.,$,#68,800.,600.);
        #68=IFCAXIS2PLACEMENT2D(#69,$);
        #69=IFCCARTESIANPOINT((400.,300.));
        #70=IFCRELVOIDSELEMENT('0009',$,$,$,#50,#60);
        {Stab(100, (50, 500, 170), (4950, 500, 170))}
        {Stab(110, (50, 1500, 170), (4950, 1500, 170))}
        {Stab(120, (700, 50, 40), (700, 3950, 40))}
        {Stab(130, (1700, 50, 40), (1700, 3950, 40))}
        ENDSEC;
        END-ISO-10303-21;
        """;

    /// <summary>
    /// Each bar takes the seven ids n to n + 6, so the calls at 100, 110, 120 and 130 never
    /// overlap. The placement is the slab's #51, and the swept disk radius of 6 gives the diameter
    /// of 12 stated on the bar.
    /// </summary>
    private static string Stab(int n, (int x, int y, int z) a, (int x, int y, int z) b) => $"""
        #{n}=IFCREINFORCINGBAR('{n:D4}',$,'Stab',$,$,#51,#{n + 1},$,$,12.,$,$,.MAIN.,.TEXTURED.);
        #{n + 1}=IFCPRODUCTDEFINITIONSHAPE($,$,(#{n + 2}));
        #{n + 2}=IFCSHAPEREPRESENTATION(#20,'Body','AdvancedSweptSolid',(#{n + 3}));
        #{n + 3}=IFCSWEPTDISKSOLID(#{n + 4},6.,$,$,$);
        #{n + 4}=IFCPOLYLINE((#{n + 5},#{n + 6}));
        #{n + 5}=IFCCARTESIANPOINT(({a.x}.,{a.y}.,{a.z}.));
        #{n + 6}=IFCCARTESIANPOINT(({b.x}.,{b.y}.,{b.z}.));
        """;

    private static string Datei(string inhalt)
    {
        // Each call gets a new folder of its own, so the files the extraction writes beside the
        // input cannot mix with another test's files.
        var ordner = Directory.CreateTempSubdirectory("zalretix");
        var pfad = Path.Combine(ordner.FullName, "platte.ifc");
        File.WriteAllText(pfad, inhalt);
        return pfad;
    }

    private static Importeinstellungen Einstellungen()
    {
        List<float> stabdmsrn = [8f, 10f, 12f, 16f];
        // The diameter list is passed by reference, so each call builds a fresh list.
        return new Importeinstellungen(false, HexadezNumSys.hex2, ref stabdmsrn, Bool.True, false);
    }

    [Fact]
    public void PlatteMitLochUndZweiBewehrungslagenWirdEingelesen()
    {
        var daten = ImportIFC.Dateilesen(Datei(Platte()), Einstellungen());

        // The flags are indexed by FehlercodeIfcImport, and no flag set means no error was
        // reported.
        Assert.DoesNotContain(true, daten.Fehlercodeauftretungen);
        var platte = Assert.Single(daten.Bauteile);
        Assert.Equal(200f, platte.Dicke);
        Assert.Equal(200d, platte.HkoteOK);
        // The 5000 x 4000 profile is centred at (2500, 2000), so it spans 0 to 5000 in x and 0 to
        // 4000 in y.
        Assert.Equal((0d, 0d, 5000d, 4000d), Umgebung(platte.Aussenumriss.Knoten));
        var loch = Assert.Single(platte.Durchbrueche);
        // The 800 x 600 profile is centred at (400, 300) in a placement moved to (1000, 1000),
        // giving 1000 to 1800 and 1000 to 1600.
        Assert.Equal((1000d, 1000d, 1800d, 1600d), Umgebung(loch.Knoten));

        // Top bars along X go to layer 1, bottom bars along Y to layer 4; each IFC bar is one group.
        Assert.Equal(new[] { 2, 0, 0, 2 }, daten.Bewehrungen.EnumeratFrom1().Select(b => b.Eisen.Stabgruppen.Count));
        // Bars running along X count as not vertical, and those along Y as vertical.
        Assert.All(daten.Bewehrungen[1].Eisen.Stabgruppen, g => Assert.Equal((false, 12f), (g.IsVert, g.Dmsr)));
        Assert.All(daten.Bewehrungen[4].Eisen.Stabgruppen, g => Assert.Equal((true, 12f), (g.IsVert, g.Dmsr)));
        // Quermin is each group's cross position: the y of the X bars and the x of the Y bars.
        // Sorting makes the check independent of group order.
        Assert.Equal(new[] { 500d, 1500d }, daten.Bewehrungen[1].Eisen.Stabgruppen.Select(g => g.Quermin).Order());
        Assert.Equal(new[] { 700d, 1700d }, daten.Bewehrungen[4].Eisen.Stabgruppen.Select(g => g.Quermin).Order());
        // The heights are the z of the bar axes, 170 and 40.
        Assert.Equal((170d, 40d), (daten.Bewehrungen[1].Grundbew.Hoehe, daten.Bewehrungen[4].Grundbew.Hoehe));
    }

    /// <summary>
    /// Returns the bounding box of the nodes as (min x, min y, max x, max y).
    /// </summary>
    private static (double, double, double, double) Umgebung(IEnumerable<Punkt> knoten)
        => (knoten.Min(p => p.X), knoten.Min(p => p.Y), knoten.Max(p => p.X), knoten.Max(p => p.Y));

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    private static extern nint FindWindow(string? klasse, string titel);

    [DllImport("user32.dll")]
    private static extern bool PostMessage(nint fenster, uint nachricht, nint w, nint l);

    [Fact]
    public void DateiInNichtUnterstuetztemSchemaWirdAbgewiesen()
    {
        // The import announces the unknown schema in a message box titled "IFC Schema"; it is closed here.
        using var ende = new CancellationTokenSource();
        // Without this loop the modal message box would block Dateilesen and the test would hang.
        var schliesser = Task.Run(async () =>
        {
            while (!ende.IsCancellationRequested)
            {
                // 0x0010 is WM_CLOSE, so the box closes as if dismissed and the import continues.
                if (FindWindow(null, "IFC Schema") is var fenster && fenster != 0)
                    PostMessage(fenster, 0x0010, 0, 0);
                await Task.Delay(100);
            }
        });

        var daten = ImportIFC.Dateilesen(Datei(Platte("IFC2X2_FINAL")), Einstellungen());
        // Stops the polling loop once the import has returned.
        ende.Cancel();

        // The unknown schema sets the flag at the Schemanichterkannt index.
        Assert.True(daten.Fehlercodeauftretungen[(int)FehlercodeIfcImport.Schemanichterkannt]);
        Assert.Empty(daten.Bauteile);
    }

    /// <summary>
    /// Checks that a wall with only a body shape and no axis imports without an error and yields
    /// the same bar groups as the slab.
    /// </summary>
    [Fact]
    public void WandMitNurEinerDarstellungBrichtDenImportNichtAb()
    {
        // The slab of the plate file as a wall: its body is its only shape representation, no axis.
        string wand = Platte().Replace("#50=IFCSLAB('0007',$,'Decke',$,$,#51,#52,$,.FLOOR.);", "#50=IFCWALL('0007',$,'Wand',$,$,#51,#52,$,.STANDARD.);");
        List<float> stabdmsrn = [8f, 10f, 12f, 16f];

        // Unlike Einstellungen, the last constructor argument here is true.
        var daten = ImportIFC.Dateilesen(Datei(wand), new Importeinstellungen(false, HexadezNumSys.hex2, ref stabdmsrn, Bool.True, true));

        Assert.DoesNotContain(true, daten.Fehlercodeauftretungen);
        Assert.Equal(new[] { 2, 0, 0, 2 }, daten.Bewehrungen.EnumeratFrom1().Select(b => b.Eisen.Stabgruppen.Count));
    }

    [Fact]
    public void ExtraktionSchreibtZweiDateienDieSichLesenLassen()
    {
        var pfad = Datei(Platte());

        // The extraction splits the bars into two files written next to the input, named after it
        // with a suffix.
        Assert.Equal(FehlercodeIfcImport.Keiner, ExtractIFC.SepariereBewehrungNachMelmerenEignung(pfad));

        var ordner = Path.GetDirectoryName(pfad)!;
        using var melmeren = IfcStore.Open(Path.Combine(ordner, "platte_MELMEREN.ifc"));
        using var uebrige = IfcStore.Open(Path.Combine(ordner, "platte_Non MELMEREN Reinforcement.ifc"));
        // All four bars of the plate land in the MELMEREN file.
        Assert.Equal(4, melmeren.Instances.OfType<IIfcReinforcingBar>().Count());
        Assert.Equal("MELMEREN Bars", melmeren.Instances.FirstOrDefault<IIfcProject>().Name.ToString());
        Assert.Equal("Non MELMEREN Reinforcement", uebrige.Instances.FirstOrDefault<IIfcProject>().Name.ToString());
    }
}
