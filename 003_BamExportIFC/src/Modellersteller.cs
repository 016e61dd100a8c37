/*
 * Converts reinforcement machine files into IFC models. Generate walks the file paths in turn,
 * EinzelmodellErstellen reads each file into one or more carpets of bars, and GenerateInstance
 * adds each carpet's bars, bands, quantities and roll symbol to an IFC building model that is then
 * written to disk. When the constructor finds the combined-model folder, every carpet is first
 * added to one shared combined model and then to its own single model. The instance flags
 * LetzteDateiImVorgang and GesamtmodellImVorgang tell GenerateInstance which pass is running, and
 * they decide the steel total, the cost estimate and the presentation layers. Static helpers build
 * band cross-sections and single-face surface or brep geometry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Melmeren;
using GeometryGym.Ifc;
using static Melmeren.ErweiterungenBCL;
using static Melmeren.BamSprache;

namespace BamExportIFC;

/// <summary>
/// Holds per-run state, so one instance should serve one Generate call at a time; the flags and
/// file names below change while Generate runs.
/// </summary>
public class Modellersteller
{
    /// <summary>
    /// Default stem for the combined model file; Generate keeps it unless the combined model's
    /// project carries a different name.
    /// </summary>
    public const string DefaultStammdateinameGesamtIFC = "MELMEREN Project";
    public string MaschinendateiOrdnerpfad;
    public string StammdateinameGesamtmodell;
    /// <summary>
    /// Fixed at construction from whether the combined-model folder exists; when false,
    /// DateipfadGesamtmodell stays null and no combined model is built or written.
    /// </summary>
    readonly bool ErstelleGesamtmodell;
    string DateipfadGesamtmodell;
    readonly Maschinendateiformat Dateityp;
    
    /// <summary>
    /// Set by Generate for the file being processed; GenerateInstance uses it for assembly names,
    /// tags and the document reference.
    /// </summary>
    public string Stammdateiname { get; private set; }
    public string Maschinendateipfad { get; private set; }
    /// <summary>
    /// When this is zero the estimate title gets no suffix; otherwise " +N" is appended, e.g. 2
    /// gives " +2".
    /// </summary>
    short BauteilHingefuegt;
    /// <summary>
    /// True only while the last path in Generate's list is processed; it triggers the estimate and
    /// the layer output.
    /// </summary>
    public bool LetzteDateiImVorgang { get; private set; }
    /// <summary>
    /// True only during the combined-model pass of a carpet; ModellerstellerPieceModel sets it
    /// before each GenerateInstance call.
    /// </summary>
    public bool GesamtmodellImVorgang { get; private set; }

    readonly double StahlpreisProTonne;
    readonly double VerlegemannstundeProTonne;
    string Waehrung;
    /// <summary>
    /// Returns the three cost inputs exactly as the constructor received them.
    /// </summary>
    public (double _stahlpreisProTonne, double _verlegemannstundeProTonne, string _waehrung) Kostengrundlagen {get{ return (StahlpreisProTonne, VerlegemannstundeProTonne, Waehrung);}}

    /// <summary>
    /// Layered geometry grouped by absolute layer number, filled during combined passes and turned
    /// into presentation layers on the last file.
    /// </summary>
    public List<Gruppierung<int, IfcLayeredItem>> SchichtenInLageDEfolge;
    /// <summary>
    /// Diameter-to-colour table handed to every bar's style creation.
    /// </summary>
    public readonly Stabdmsrfarbe<System.Drawing.Color>[] StabgroessDaten;

    public Modellersteller(Maschinendateiformat dateityp, string ordnerpfadQuellmaschinendateien,
		string ordnerpfadGesamtmodell, (double stahlpreisProTonne, double verlegemannstundeProTonne, string waehrung) kostengrundlagen,
		Stabdmsrfarbe<System.Drawing.Color>[] stabgroessDaten, string _allProjName = DefaultStammdateinameGesamtIFC)
    {
        Dateityp = dateityp;
        MaschinendateiOrdnerpfad = ordnerpfadQuellmaschinendateien;
        StammdateinameGesamtmodell = _allProjName;
        // The combined model is enabled only if the target folder already exists; a missing folder
        // silently disables it instead of raising an error.
        ErstelleGesamtmodell = Directory.Exists(ordnerpfadGesamtmodell);
        if (ErstelleGesamtmodell)
        {
            // Provisional path; Generate may rebuild it in the same folder from the combined
            // project's name.
            DateipfadGesamtmodell = SystempfadMgr.JoinToFilepath(ordnerpfadGesamtmodell, StammdateinameGesamtmodell, ".ifc");
        }
        (StahlpreisProTonne, VerlegemannstundeProTonne, Waehrung) = kostengrundlagen;
		StabgroessDaten = stabgroessDaten;
		SchichtenInLageDEfolge = [];
	}

    /// <summary>
    /// Running steel mass in kilograms, summed over carpets; SchaetzungEinfuegen turns it into
    /// man-hours and cost. Generate does not reset it.
    /// </summary>
    internal double Gesamtstahlmenge;

	/// <summary>
	/// Receives the number of files finished so far, so the last report equals the number of paths.
	/// </summary>
	public delegate void ProgressbarUpdater(int erledigteTeppichanzahl);
	/// <summary>
	/// Returns an exception when the combined file cannot be ensured, and null after all files are
	/// written; file-reading errors are not caught here.
	/// </summary>
	public Exception Generate(ReadOnlySpan<string> maschinendateipfade, string zielordnerpfad, ReleaseVersion schemaVerion, ModelView modellsicht, bool radians, ProgressbarUpdater fortschrittsmelder = null)
    {
	    // The combined model takes the steel grade of the first file that yields one, falling back
	    // to an empty string; without a combined folder it stays null.
	    BuildingdatenIFC gesamtmodell = ErstelleGesamtmodell ? new(schemaVerion, modellsicht, radians, BamProduktion.ErstgueltigeStahlguete(maschinendateipfade, out var bauteilDaten) ?? "", bauteilDaten, default, []) : null;
        if (ErstelleGesamtmodell)
        {
            // A project name other than the default renames the combined file; invalid path
            // characters in the name are replaced before it becomes the file stem.
            if (gesamtmodell.Projekt.Name != DefaultStammdateinameGesamtIFC)
            {
                StammdateinameGesamtmodell = SystempfadMgr.UngueltigeZeichen.ImOrtsnameErsetzen(gesamtmodell.Projekt.Name, "", DefaultStammdateinameGesamtIFC);
                DateipfadGesamtmodell = SystempfadMgr.JoinToFilepath(Path.GetDirectoryName(DateipfadGesamtmodell), StammdateinameGesamtmodell, ".ifc");
            }
            // Creates or checks the combined file before any single model is built, so a failure
            // returns early and no file is processed.
            SystempfadMgr.DateiexistenzSicherstellen(DateipfadGesamtmodell, true, out var errorFile);
            if (errorFile != null) return errorFile;
        }			
		// Reset so an empty path list leaves the flag false.
		LetzteDateiImVorgang = false;

		for (var i = 0; i < maschinendateipfade.Length; i++)
		{
			Maschinendateipfad = maschinendateipfade[i];
			// Must be set before EinzelmodellErstellen, because GenerateInstance reads it to
			// decide on the estimate and the layer output. For three paths it is true only at i =
			// 2.
			LetzteDateiImVorgang = (i == maschinendateipfade.Length - 1);
			Stammdateiname = Path.GetFileNameWithoutExtension(Maschinendateipfad);
			// Cleared per file; ModellerstellerPieceModel sets it again around each pass.
			GesamtmodellImVorgang = false;

			// Builds the single model, which also extends the combined model, then writes the
			// single model to the target folder together with the combined database and its path
			// (both null when disabled).
			Dateischreiber.WriteFile(EinzelmodellErstellen((Dateityp,Maschinendateipfad), schemaVerion, modellsicht, radians, gesamtmodell).Database, 
				SystempfadMgr.JoinToFilepath(zielordnerpfad, Stammdateiname, ".ifc"), gesamtmodell?.Database, DateipfadGesamtmodell);
            if (fortschrittsmelder != null)
                fortschrittsmelder(i + 1);
		}
        return null;
    }

    /// <summary>
    /// Names the material after the steel grade, or "Steel" when the grade is null or empty; the
    /// category is always "Steel".
    /// </summary>
    internal static IfcMaterial SetzeMaterial(IfcBuilding building, string? stahlguetebez) => 
		new(building.Database, String_.IsNullOrEmpty(stahlguetebez) ? "Steel" : stahlguetebez) { Category = "Steel" };

    /// <summary>
    /// Adds one carpet to bd: a document reference, an element assembly holding bars and bands,
    /// quantity sets, the combined-mass bookkeeping and, when geometry allows, a roll symbol. It
    /// runs once per carpet and model, so a carpet with a combined model enabled passes here twice.
    /// </summary>
    internal void GenerateInstance(BuildingdatenIFC bd, Span<Stab3D> staebe, Teppichdaten teppichdaten)
    {
	    // An invalid distribution direction becomes null, which later skips both the bands and the
	    // roll symbol.
	    IfcDirection stabverteilungsrichtRef = teppichdaten.Placement.StabverteilungsrichtungEV.IsUngueltig() ? null : teppichdaten.Placement.StabverteilungsrichtungEV.ToIfcDirection(bd.Database);
        IfcDirection stabrichtDerived = teppichdaten.Placement.StabrichtungEV.IsUngueltig() ? null : teppichdaten.Placement.StabrichtungEV.ToIfcDirection(bd.Database);
        var plattendickenrichtungEV = teppichdaten.Placement.Plattedickenrichtung();
        // Proxy carpets are labelled as additional reinforcement; all others get the product
        // label.
        var descr = teppichdaten.IsProxyteppich.Wert ? "Additional reinforcement" : "MELMEREN®";
        var docRef = new IfcDocumentReference(bd.Database) 
        { 
            Name = Stammdateiname,
            Identification = "MELMEREN",
            Location = Maschinendateipfad, 
            Description = descr 
        };
		// Each call adds another document association to the project, so the combined model gets
		// one per carpet.
		new IfcRelAssociatesDocument(bd.Database.Project, docRef);
        
		var elementAssembly = new IfcElementAssembly(bd.Gebaeude, IfcAssemblyPlaceEnum.FACTORY, IfcElementAssemblyTypeEnum.REINFORCEMENT_UNIT)
		{
            Name = Stammdateiname, 
            Tag = Stammdateiname,
            Description = descr
        };
        
        var propertiesChainringdaten = new IfcPropertySet(bd.Database, "ElementData");
        propertiesChainringdaten.AddProperty(new IfcPropertySingleValue(bd.Database, "ElementLabel", Stammdateiname));
        propertiesChainringdaten.RelateObjectDefinition(elementAssembly);

        // Bars are added before DominantDiameter, which needs a non-empty bar span;
        // ModellerstellerPieceModel returns early for empty spans.
        StaebeEinfuegen(elementAssembly, bd, staebe, StabgroessDaten, Stammdateiname);
        // The dominant diameter sets how far bands and the roll symbol are offset towards the
        // reinforcement plane.
        float meistVorkDmsr = DominantDiameter(staebe, bd.Database, bd.Mengen);
        StaebeEigenschaftenEinfuegen(bd, staebe, teppichdaten, out var gesamtMasseDerStaebe);

        // These stay zero when no bands are created, so the total mass then holds bars only.
        double gesamtMasseDerBaender = 0;
        double gesamtMasseDerSpirale = 0;
        
        if (stabverteilungsrichtRef != null)
        {
	        var baenderAx = BaenderEinfuegen(elementAssembly, bd, staebe, teppichdaten, meistVorkDmsr, stabverteilungsrichtRef, stabrichtDerived);
			BaenderEigenschaftenEinfuegen(
				bd, baenderAx, teppichdaten, out gesamtMasseDerBaender, out gesamtMasseDerSpirale);
		}
        IfcQuantityWeight gesamtmasseStahl = GesamtStahlEigenschaftenEinfuegen(elementAssembly, bd, teppichdaten, gesamtMasseDerStaebe, gesamtMasseDerBaender, gesamtMasseDerSpirale);
        // Only the estimate title uses this suffix.
        var bauteilNrSuffix = BauteilHingefuegt == 0 ? string.Empty : " +" + BauteilHingefuegt;
        // With a combined model each carpet passes here twice; its mass counts in the combined pass only.
        if (GesamtmodellImVorgang || !ErstelleGesamtmodell)
            Gesamtstahlmenge += gesamtmasseStahl.WeightValue;
        // The estimate is written only into the combined model and only while the last file is
        // processed, when Gesamtstahlmenge already holds every earlier carpet.
        if (GesamtmodellImVorgang && ErstelleGesamtmodell && LetzteDateiImVorgang)
			SchaetzungEinfuegen(bd, bauteilNrSuffix, (VerlegemannstundeProTonne, StahlpreisProTonne, Waehrung), Gesamtstahlmenge);
        
        // A zero length or missing distribution direction gives no roll symbol.
        if (teppichdaten.Laenge != 0 && stabverteilungsrichtRef != null)
		{
            // Start point: the carpet origin moved against the plate thickness direction by the
            // placement distance, e.g. a dominant diameter of 10 gives (10 - 0.8) * 0.5 = 4.6.
            var nullMaPos = teppichdaten.Placement.Ort.NaechsterInEinheitsrichtung(ref plattendickenrichtungEV,
                        -PlatzierungsentfernungAufBewehrungsebene(meistVorkDmsr));
            // Moved half the carpet width along the bar direction, then extended by the carpet
            // length along the distribution direction to get the symbol's end.
            var veOrtverschoben = nullMaPos.NaechsterInEinheitsrichtung(in teppichdaten.Placement.StabrichtungEV, teppichdaten.Breite/2);
			var veEndort = veOrtverschoben.NaechsterInEinheitsrichtung(in teppichdaten.Placement.StabverteilungsrichtungEV, teppichdaten.Laenge);
            RollsymbolMgr.Rollsymbol(elementAssembly, bd, teppichdaten, new(ref veOrtverschoben, ref veEndort),
				stabverteilungsrichtRef, stabrichtDerived);           
        }
        // Runs last so the layered items gathered for this carpet are complete.
        GeomeetrElementeInLageDEfolgeEinfuegen(teppichdaten, bd.LayeredItems);
    }

    /// <summary>
    /// Half of the gap between bar diameter and band thickness 0.8: a diameter of 12 gives 5.6, so
    /// bands sit against the bar layer.
    /// </summary>
    private static double PlatzierungsentfernungAufBewehrungsebene(float achsenStabdmsr) => (achsenStabdmsr - 0.8f) * 0.5;

 
    /// <summary>
    /// Creates one IfcReinforcingBar per bar, each with a two-point swept disk solid, a colour
    /// style, material and a RebarData property set, and adds it to the assembly.
    /// </summary>
    private static void StaebeEinfuegen(
		IfcElementAssembly elementAssembly, BuildingdatenIFC bd, Span<Stab3D> staebe, 
		Stabdmsrfarbe<System.Drawing.Color>[] StabgroessDaten, string Stammdateiname)
    {
		// One property instance shared by every bar's property set, naming the source file.
		var masseBeschriftungquelle = new IfcPropertySingleValue(bd.Database, "MELMEREN-Element", Stammdateiname) { };
        // Reused buffer for formatting each bar's label, so labels must fit in 36 characters.
        Span<char> zahlenpuffer = stackalloc char[36];
		// Passed to every bar so styles created for earlier diameters can be reused within this
		// carpet.
		var listeColorLayers = new List<(float, IfcSurfaceStyle)>(4);
		foreach(var s in staebe)
        {
            // Radius is half the diameter; the parameters 0 to 1 sweep the whole polyline.
            var swept = new IfcSweptDiskSolid(new IfcPolyline([
                        s.Axis.P0.ToIfcCartesianPt(bd.Database),
                        s.Axis.P1.ToIfcCartesianPt(bd.Database)]), s.Dmsr * .5)
            { StartParam = 0, EndParam = 1 };

            _ = new IfcStyledItem(swept, s.FarbstilAnlegen(bd, StabgroessDaten, listeColorLayers));
            var shape = new IfcShapeRepresentation(swept, ShapeRepresentationType.SweptSolid);
            var shapeRepres = new IfcProductDefinitionShape(shape);
            // Only added when the model keeps a layered-item list.
            bd.LayeredItems?.Add(shape);
            var stablänge = s.Axis.Laenge();
            var staebeBauteil = new IfcReinforcingBar(bd.Gebaeude, bd.Ursprungsplazierung, shapeRepres)
            {
                Guid = System.Guid.NewGuid(),
                BarLength = stablänge,
                NominalDiameter = s.Dmsr,
                CrossSectionArea = s.Querschnittsflaeche(),
                BarSurface = IfcReinforcingBarSurfaceEnum.TEXTURED,
                Name = IStab.Beschriftung('Ø', s.Dmsr, Zahlen_.Gerundet(stablänge), zahlenpuffer, '-', "L:".AsSpan())
            };
            staebeBauteil.SetMaterial(bd.Stahlmaterial);

            var staebeBauteileigenschaften = new IfcPropertySet(bd.Database, "RebarData");
            
            var durchmesser = new IfcQuantityLength(bd.Database, "RebarDiameter", s.Dmsr);
            // Each quantity is copied into a single-value property with the same name, value and
            // unit.
            staebeBauteileigenschaften.AddProperty(new IfcPropertySingleValue(bd.Database, durchmesser.Name, durchmesser.MeasureValue, durchmesser.Unit));
            var länge = new IfcQuantityLength(bd.Database, "RebarLength", stablänge);
            staebeBauteileigenschaften.AddProperty(new IfcPropertySingleValue(bd.Database, länge.Name, länge.MeasureValue, länge.Unit));
                     
            staebeBauteileigenschaften.AddProperty(new IfcPropertySingleValue(bd.Database, "RebarLabel", staebeBauteil.Name));
            staebeBauteileigenschaften.AddProperty(masseBeschriftungquelle);

            staebeBauteileigenschaften.RelateObjectDefinition(staebeBauteil);
            
            elementAssembly.AddElement(staebeBauteil);
        }
	}

	/// <summary>
	/// Groups bars by PositionNr and emits one IfcReinforcingBar per group whose shape holds all
	/// member solids; the diameter, area and label come from the first member.
	/// </summary>
	[Experimental("xx")]
	private static void StabgruppenNachPositionsnrEinfuegen(
		IfcElementAssembly elementAssembly, BuildingdatenIFC bd, Span<Stab3D> staebe, 
		Stabdmsrfarbe<System.Drawing.Color>[] StabgroessDaten, string Stammdateiname)
	{
		Span<char> zahlenpuffer = stackalloc char[36];
		var masseBeschriftungquelle = new IfcPropertySingleValue(bd.Database, "MELMEREN-Element", Stammdateiname) { };
		var listeColorLayers = new List<(float, IfcSurfaceStyle)>(4);
		var positionSelektor = new Selektor<Stab3D, int>(s => s.PositionNr);
		foreach (var gruppierung in staebe.GroupBy(ref positionSelektor))
		{
			var solidAccordingToGroup = new IfcSweptDiskSolid[gruppierung.Mitglieder.Count];
			var firstStab3D = gruppierung.Mitglieder[0];
			// Starts from the first member's length; any member differing by more than 0.1
			// switches it to NaN, and NaN then stays.
			double gruppengesamtlänge = firstStab3D.Laengenpuffer;
			for (int i = 0; i < gruppierung.Mitglieder.Count; i++)
			{
				var stab3D = gruppierung.Mitglieder[i];
				if (!double.IsNaN(gruppengesamtlänge))
					if (!stab3D.Laengenpuffer.EqualsApprox(gruppengesamtlänge, 0.1))
						gruppengesamtlänge = double.NaN;
					// Solid creation does not depend on the length check above, so every member
					// gets its solid.
					var solid = new IfcSweptDiskSolid(new IfcPolyline([
						stab3D.Axis.P0.ToIfcCartesianPt(bd.Database),
						stab3D.Axis.P1.ToIfcCartesianPt(bd.Database)]), stab3D.Dmsr * .5)
					{ StartParam = 0, EndParam = 1 };
				_ = new IfcStyledItem(solid, stab3D.FarbstilAnlegen(bd, StabgroessDaten, listeColorLayers));

				solidAccordingToGroup[i] = solid;
			}

			var shape = new IfcShapeRepresentation(bd.Database.Factory.GeometricRepresentationContext(), solidAccordingToGroup, ShapeRepresentationType.SweptSolid);
			var shapeRepres = new IfcProductDefinitionShape(shape);
			bd.LayeredItems?.Add(shape);

			var staebeBauteil = new IfcReinforcingBar(bd.Gebaeude, bd.Ursprungsplazierung, shapeRepres)
			{
				Guid = System.Guid.NewGuid(),
				BarLength = gruppengesamtlänge,
				NominalDiameter = firstStab3D.Dmsr,
				CrossSectionArea = firstStab3D.Querschnittsflaeche(),
				BarSurface = IfcReinforcingBarSurfaceEnum.TEXTURED,
				Name = IStab.Beschriftung('Ø', firstStab3D.Dmsr, Zahlen_.Gerundet(gruppengesamtlänge), zahlenpuffer, '-', "L:".AsSpan())
			};
			staebeBauteil.SetMaterial(bd.Stahlmaterial);

			var staebeBauteileigenschaften = new IfcPropertySet(bd.Database, "RebarData");

			var durchmesser = new IfcQuantityLength(bd.Database, "RebarDiameter", firstStab3D.Dmsr);
			staebeBauteileigenschaften.AddProperty(new IfcPropertySingleValue(bd.Database, durchmesser.Name, durchmesser.MeasureValue, durchmesser.Unit));
			// A group with mixed lengths gets no RebarLength property.
			if (!double.IsNaN(gruppengesamtlänge))
			{
				var länge = new IfcQuantityLength(bd.Database, "RebarLength", gruppengesamtlänge);
				staebeBauteileigenschaften.AddProperty(new IfcPropertySingleValue(bd.Database, länge.Name, länge.MeasureValue, länge.Unit));
			}
			staebeBauteileigenschaften.AddProperty(new IfcPropertySingleValue(bd.Database, "RebarLabel", staebeBauteil.Name));
			staebeBauteileigenschaften.AddProperty(masseBeschriftungquelle);

			staebeBauteileigenschaften.RelateObjectDefinition(staebeBauteil);

			elementAssembly.AddElement(staebeBauteil);
		}
	}

	/// <summary>
	/// Writes bar count, total bar mass and total cross-section into the steel list and the
	/// quantity list; mass and area are rounded to two decimals, and the unrounded mass is returned
	/// through the out parameter.
	/// </summary>
	private static void StaebeEigenschaftenEinfuegen(BuildingdatenIFC bd, Span<Stab3D> rebarData, Teppichdaten elemData, out double gesamtMasseDerStaebe)
    {
        var ifcdatabase = bd.Database;
        // Returned unrounded so the caller's sum is not rounded twice.
        gesamtMasseDerStaebe = Staebe_.Gesamtmasse(rebarData);

        double quSchnittUGrschn = Staebe_.Gesamtquerschnitte(rebarData);

        bd.Stahlliste.AddProperty(new IfcPropertySingleValue(ifcdatabase, Uebersetzung(94, "Stahlgüte") + " ", elemData.Stahlguetebez));
        var nuMenge = new IfcQuantityCount(ifcdatabase, Uebersetzung(1677, "# aller Stäbe", false, ErweiterungenBCL.ToZeichenfolge(Uebersetzung(401, "Anzahl"))), rebarData.Length);
        bd.Mengen.Add(nuMenge);
        bd.Stahlliste.AddProperty(new IfcPropertySingleValue(ifcdatabase, nuMenge.Name, nuMenge.CountValue));
        var mengewichtgesamt = new IfcQuantityWeight(ifcdatabase, Uebersetzung(1678, "# der Stäbe", false, ErweiterungenBCL.ToZeichenfolge(Uebersetzung(795, "Masse"))), Math.Round(gesamtMasseDerStaebe, 2))
        { Unit = bd.Einheiten.Masse };
        bd.Mengen.Add(mengewichtgesamt);
        bd.Stahlliste.AddProperty(new IfcPropertySingleValue(ifcdatabase, mengewichtgesamt.Name, mengewichtgesamt.MeasureValue, mengewichtgesamt.Unit));

        var flächengesamt = new IfcQuantityArea(ifcdatabase, Uebersetzung(1677, "# aller Stäbe", false, ErweiterungenBCL.ToZeichenfolge(Uebersetzung(1687, "Querschnitt"))), Math.Round(quSchnittUGrschn, 2))
        { Unit = bd.Einheiten.Flaeche };
        bd.Mengen.Add(flächengesamt);
        bd.Stahlliste.AddProperty(new IfcPropertySingleValue(ifcdatabase, flächengesamt.Name, flächengesamt.MeasureValue, flächengesamt.Unit));
    }

    /// <summary>
    /// Creates one extruded band proxy per band line and returns the lines so their total length
    /// can give the band mass.
    /// </summary>
    private static List<Linie3D> BaenderEinfuegen(
        IfcElementAssembly elementAssembly, BuildingdatenIFC bd, Span<Stab3D> rebarData, Teppichdaten elemData, float meistVorkommenderDs, 
        IfcDirection stabverteilungsrichtRef, IfcDirection stabrichtDerived)
    {
        var plattendickenrichtungEV = elemData.Placement.Plattedickenrichtung();
        // The band count is capped by the allowed number, e.g. 5 requested with 3 allowed gives 3.
        var banderL = Teppich3D.Baender(Math.Min(elemData.ZulAnzBand, elemData.Bandanzahl), rebarData, elemData.Laenge, elemData.Bandoffset0, ref elemData.Placement);
        var platzierungsentfernung = PlatzierungsentfernungAufBewehrungsebene(meistVorkommenderDs);
        var bandlfdnr = Bandstelledaten.LfdNrBezeichnungPool(banderL.Count);
        for (int i = 0; i < banderL.Count; i++)
        {
            // Each band starts at its line's first point, moved along the thickness direction by
            // the same placement distance used for the roll symbol.
            var placenBand = new IfcAxis2Placement3D(banderL[i].P0.NaechsterInEinheitsrichtung(ref plattendickenrichtungEV, platzierungsentfernung)
                .ToIfcCartesianPt(bd.Database))
            { RefDirection = stabrichtDerived, Axis = stabverteilungsrichtRef };
            string staebeLfdNr = bandlfdnr[i];
            // The closed band profile is extruded over the band line's full length.
            IfcExtrudedAreaSolid roll = new(new IfcArbitraryClosedProfileDef(staebeLfdNr, bd.BandQuerschnittkoord_Breite_Dicke), placenBand, banderL[i].Laenge());
            bd.LayeredItems?.Add(roll);
            IfcBuildingElementProxy band = new(bd.Gebaeude, null,
				new(new IfcShapeRepresentation(roll, ShapeRepresentationType.Brep)))
			{
                Name = staebeLfdNr,
				Description = "Steel band",
				Tag = "Band"
			};
            band.SetMaterial(bd.Stahlmaterial);
            elementAssembly.AddElement(band);
        }

        return (banderL);
    }

    /// <summary>
    /// Adds band and spiral counts and masses; the spiral count equals the band count, and the band
    /// label carries the 19 x 0.8 profile size.
    /// </summary>
    private static void BaenderEigenschaftenEinfuegen(BuildingdatenIFC bd, List<Linie3D> baender, Teppichdaten tepdaten, out double gesamtMasseDerBaender, out double gesamtMasseDerSpirale)
    {
        // Band mass comes from the summed length of all band lines, rounded to two decimals.
        gesamtMasseDerBaender = Math.Round(Bandstelledaten.MasseKg(Linien_.Gesamtlaenge(baender.AsSpan())), 2);

        short[] dmsrn = tepdaten.RollenstuetzteilFormdmsrn();
        // Spiral mass comes from the carpet's spiral form diameters and spiral bar diameter.
        gesamtMasseDerSpirale = BamRollenstuetzteil.MasseKg(dmsrn, tepdaten.RollenstuetzteilStabdmsr, 2, dezimal: 2);

        var bandanzahl = new IfcQuantityCount(bd.Database, Uebersetzung(1686, "# der Bänder", false, ErweiterungenBCL.ToZeichenfolge(Uebersetzung(401, "Anzahl"))) +
            " (" + 19 + "x" + 0.8f.ToString() + ")", baender.Count);
        bd.Mengen.Add(bandanzahl);
        bd.Stahlliste.AddProperty(new IfcPropertySingleValue(bd.Database, bandanzahl.Name, bandanzahl.CountValue));
        var spiralenanzahl = new IfcQuantityCount(bd.Database, Uebersetzung(1685, "# der Spiralen", false, ErweiterungenBCL.ToZeichenfolge(Uebersetzung(401, "Anzahl"))) +
            " (Ø" + tepdaten.RollenstuetzteilStabdmsr + ")", baender.Count);
        bd.Mengen.Add(spiralenanzahl);
        bd.Stahlliste.AddProperty(new IfcPropertySingleValue(bd.Database, spiralenanzahl.Name, spiralenanzahl.CountValue));

        var massegesamt = new IfcQuantityWeight(bd.Database, Uebersetzung(1686, "# der Bänder", false, ErweiterungenBCL.ToZeichenfolge(Uebersetzung(795, "Masse"))) + " ", Math.Round(gesamtMasseDerBaender, 2))
        { Unit = bd.Einheiten.Masse };
        bd.Mengen.Add(massegesamt);
        bd.Stahlliste.AddProperty(new IfcPropertySingleValue(bd.Database, massegesamt.Name, massegesamt.MeasureValue, massegesamt.Unit));
		massegesamt = new IfcQuantityWeight(bd.Database, Uebersetzung(1685, "# der Spiralen", false, ErweiterungenBCL.ToZeichenfolge(Uebersetzung(795, "Masse"))) + " ", Math.Round(gesamtMasseDerSpirale, 2))
		{ Unit = bd.Einheiten.Masse };
		bd.Mengen.Add(massegesamt);
		bd.Stahlliste.AddProperty(new IfcPropertySingleValue(bd.Database, massegesamt.Name, massegesamt.MeasureValue, massegesamt.Unit));
	}

    /// <summary>
    /// Adds the carpet's total mass, attaches the quantity list to the building and the steel list
    /// to the assembly, and returns the weight for the running total.
    /// </summary>
    private IfcQuantityWeight GesamtStahlEigenschaftenEinfuegen(IfcElementAssembly elementAssembly, BuildingdatenIFC bd, Teppichdaten elemData, double gesamtmasseStaebe, double gesamtmasseBaender, double gesamtmasseSpirale)
    {
        // Sum of bands, spirals and bars, e.g. 12.345 + 3.1 + 240.002 = 255.447, rounded to
        // 255.45.
        var massegesamt = new IfcQuantityWeight(bd.Database, Uebersetzung(204, "Gesamtmasse") + " ", Math.Round(gesamtmasseBaender + gesamtmasseSpirale + gesamtmasseStaebe, 2))
        { Unit = bd.Einheiten.Masse };
        bd.Mengen.Add(massegesamt);
        bd.Stahlliste.AddProperty(new IfcPropertySingleValue(bd.Database, massegesamt.Name, massegesamt.MeasureValue, massegesamt.Unit));
        var qumengen = new IfcElementQuantity(Uebersetzung(1679, "Stahlliste für #", false,
			new Zeichenfolge($"{Stammdateiname} ({Uebersetzung(94, "Stahlgüte")}: {elemData.Stahlguetebez})")), bd.Mengen);
        _ = new IfcRelDefinesByProperties(bd.Gebaeude, qumengen);
        _ = new IfcRelDefinesByProperties(elementAssembly, bd.Stahlliste);

        return massegesamt;
	 }

    /// <summary>
    /// Attaches a summary to the building: the total mass, plus man-hours and cost when their rates
    /// are non-zero.
    /// </summary>
    internal static void SchaetzungEinfuegen(BuildingdatenIFC bd, string bauteilNr, (double verlegemannstundeProTonne, double stahlpreisProTonne, string waehrung) e, 
		double gesamtstahlmengeKg)
	{		
		List<IfcPhysicalQuantity> r =
		[
			new IfcQuantityWeight(bd.Database, "MELMEREN " + Uebersetzung(795, "Masse") + " ", Math.Round(gesamtstahlmengeKg, 2))
		];
		if (e.verlegemannstundeProTonne != 0)
			r.Add(new IfcQuantityCount(bd.Database, Uebersetzung(1690, "Verlegezeit [Mannstunde]"), (int)Math.Round(e.verlegemannstundeProTonne * gesamtstahlmengeKg / 1000)));
		if (e.stahlpreisProTonne != 0)
		{
			// Price per tonne times tonnes, e.g. 850 per tonne and 2500 kg give 2125; the int cast
			// below drops any fraction.
			IfcMonetaryMeasure pr = new(e.stahlpreisProTonne * gesamtstahlmengeKg / 1000);
			// A null currency becomes a single space.
			IfcMonetaryUnit w = new(bd.Database, e.waehrung??" ");
			r.Add(new IfcQuantityCount(bd.Database, Uebersetzung(1689, "Kosten") + "[" + w.Currency + "]", (int)pr.Measure));
		}
		var qumengen = new IfcElementQuantity($"{Uebersetzung(1691, "Zusammenfassung")} {Uebersetzung(1692, "Stahlliste des Bauteils")} {bauteilNr}", r);
		_ = new IfcRelDefinesByProperties(bd.Gebaeude, qumengen);
	}

	/// <summary>
	/// Same five points as BandQuerschnitt3D, as plain tuples.
	/// </summary>
	internal static List<Tuple<double, double, double>> BandQuerschnitt3D_Tuple(Linie3D bandaxis, in Vektor3D richtungBandbreiteEV, in Vektor3D richtungBanddickeEV, float meistVorkommenderDs)
    {
        var punktlist = BandQuerschnitt3D(bandaxis, richtungBandbreiteEV, richtungBanddickeEV, meistVorkommenderDs);
        List<Tuple<double, double, double>> list = new(punktlist.Length);
        foreach(var i in punktlist)
			list.Add(i.SysTuple());
		return list;
	}

    /// <summary>
    /// The profile is 19 wide and 0.8 thick, centred on the origin; the float literals are widened
    /// to double.
    /// </summary>
    static Tuple<double, double> BandBottomLeft => Tuple.Create<double, double>(-9.5, -.4f);

	internal static List<Tuple<double, double>>
            BandQuerschnittKoord_Breite_Dicke
    {
        // Builds a new closed five-point list on every access; the last point repeats the first.
        get
        {
            const int anzAbMax = 4;
            List<Tuple<double, double>> list = new(anzAbMax+1);
            // SetCount gives the list its length, so the span writes below fill real entries.
            CollectionsMarshal.SetCount(list, anzAbMax + 1);
            var span = CollectionsMarshal.AsSpan(list);
            span[0] = BandBottomLeft;
			span[1] = Tuple.Create<double, double>(9.5, -.4f);
			span[2] = Tuple.Create<double, double>(9.5, .4f);
			span[3] = Tuple.Create<double, double>(-9.5, .4f);
            span[4] = BandBottomLeft;
			return list;
		}
    }

    /// <summary>
    /// Converts the first four profile points and closes the loop with the same first point
    /// instance, not a fifth converted point.
    /// </summary>
    internal static IfcCartesianPoint[] BandQuerschnittkoord_Breite_Dicke(DatabaseIfc db)
    {
        var loop = new IfcCartesianPoint[BandQuerschnittKoord_Breite_Dicke.Count];
        for (int i = 0; i < loop.Length - 1; i++)
        {
            loop[i] = BandQuerschnittKoord_Breite_Dicke[i].ToIfcCartesianPtXY(db);
        }
        loop[^1] = loop[0];
        return loop;
    }

    /// <summary>
    /// Band cross-section in 3D: from the axis start, 9.5 back across the width and the placement
    /// distance along the thickness, then 19 wide and 0.8 thick, closed on the first point.
    /// </summary>
    internal static Punkt3D[] BandQuerschnitt3D(Linie3D bandaxis, in Vektor3D richtungBandbreiteEV, in Vektor3D richtungBanddickeEV, float meistVorkommenderDs)
    {
        var swepProfileO = bandaxis.P0.NaechsterInEinheitsrichtung(in richtungBandbreiteEV, -9.5)
                                                 .NaechsterInEinheitsrichtung(in richtungBanddickeEV, (meistVorkommenderDs - 0.8f) * .5);
		var ende = swepProfileO.NaechsterInEinheitsrichtung(in richtungBandbreiteEV, 19);
		return 
		[ swepProfileO,
			ende,
			ende.NaechsterInEinheitsrichtung(in richtungBanddickeEV, .8f),
			swepProfileO.NaechsterInEinheitsrichtung(in richtungBanddickeEV, .8f),
			swepProfileO
		];
	}

	/// <summary>
	/// Closed shell with a single face; an empty or null inner loop gives a face without a hole.
	/// </summary>
	internal static IfcFacetedBrep FacetedBrepRepresentation(IList<IfcCartesianPoint> polyloop, IfcSurfaceStyle presStylAss, 
                    List<IfcLayeredItem> layeredItems, (List<IfcCartesianPoint> innerLoop, TruePremise isNestedInnerbound) innerLoop = default)
    {
        var facebound = new IfcFaceOuterBound(new IfcPolyLoop(polyloop), true);
		IfcFacetedBrep fB = new(new IfcClosedShell([
            innerLoop.innerLoop.IsNullOrEmpty() ? new IfcFace(facebound) :
            new IfcFace(facebound, 
                new IfcFaceBound(new IfcPolyLoop(innerLoop.innerLoop), innerLoop.isNestedInnerbound.Konklusion()))
        ]));
		// Styles the brep and records it for layer assignment when a list is given.
		fB.StyledByItem = new IfcStyledItem(fB, presStylAss);
		layeredItems?.Add(fB);
		return fB;
	}

	/// <summary>
	/// A call with four arguments binds here, because C# prefers the overload that needs no default
	/// argument.
	/// </summary>
	internal static IfcShellBasedSurfaceModel ShellBasedSurfaceModelRepresentation(Span<Punkt3D> polyloop, IfcSurfaceStyle presStylAss, DatabaseIfc db, ref List<IfcLayeredItem> layerItems_nullable)
	{
		return ShellBasedSurfaceModelRepresentation(polyloop.ToIfcCartesianPts(db), presStylAss, layerItems_nullable);
	}

	/// <summary>
	/// Converts the outer and inner loops to IFC points and forwards to the open-shell builder.
	/// </summary>
	internal static IfcShellBasedSurfaceModel ShellBasedSurfaceModelRepresentation(Span<Punkt3D> polyloop, IfcSurfaceStyle presStylAss, DatabaseIfc db, ref List<IfcLayeredItem> layerItems_nullable, (List<Punkt3D> innerLoop, TruePremise isNestedInnerbound) innerLoop = default)
	{
		return ShellBasedSurfaceModelRepresentation(polyloop.ToIfcCartesianPts(db), presStylAss, layerItems_nullable,
            (innerLoop.innerLoop.ToIfcCartesianPts(db),innerLoop.isNestedInnerbound));
	}

	/// <summary>
	/// Same face construction as FacetedBrepRepresentation, but in an open shell wrapped as a
	/// surface model.
	/// </summary>
	internal static IfcShellBasedSurfaceModel ShellBasedSurfaceModelRepresentation(IList<IfcCartesianPoint> polyloop, IfcSurfaceStyle presStylAss,
                                    List<IfcLayeredItem> layeredItems, (List<IfcCartesianPoint> innerLoop, TruePremise isNestedInnerbound) innerLoop = default)
    {
        var facebound = new IfcFaceOuterBound(new IfcPolyLoop(polyloop), true);
		IfcShellBasedSurfaceModel sM = new(new IfcOpenShell([
            innerLoop.innerLoop.IsNullOrEmpty() ? new IfcFace(facebound) 
			: new IfcFace(facebound,
                new IfcFaceBound(new IfcPolyLoop(innerLoop.innerLoop), innerLoop.isNestedInnerbound.Konklusion()))
		]));
		sM.StyledByItem = new IfcStyledItem(sM, presStylAss);
		layeredItems?.Add(sM);
		return sM;
	}

	/// <summary>
	/// Builds one face per loop through Zeichengrafik and puts them all in a single open shell.
	/// </summary>
	internal static IfcShellBasedSurfaceModel ShellBasedSurfaceModelRepresentation(List<List<IfcCartesianPoint>> polyloops, 
        IfcSurfaceStyle presStylAss, List<IfcLayeredItem> layeredItems)
    {
        var iFaces = Zeichengrafik.CreateIfcFaceFromLoops(polyloops);
        IfcOpenShell openShell = new(iFaces);
        IfcShellBasedSurfaceModel shellBasedSurfaceModel = new(openShell);

        IfcStyledItem styledItem = new(shellBasedSurfaceModel, presStylAss);

        shellBasedSurfaceModel.StyledByItem = styledItem;
        layeredItems?.Add(shellBasedSurfaceModel);

        return (shellBasedSurfaceModel);
	}

    /// <summary>
    /// BAM files give one carpet; any other format gives layers of bar bundles, each with its own
    /// carpet data and per-bar rotations. All carpets of a file go into one returned model.
    /// </summary>
    private BuildingdatenIFC EinzelmodellErstellen((Maschinendateiformat dateityp, string pfad) quelldatei, ReleaseVersion schemaVerion, ModelView modellsicht, bool radians, BuildingdatenIFC gesamtmodell)
    {
        if (quelldatei.dateityp == Maschinendateiformat.BAM)
        {
            MelmeRen.Dateilesen(quelldatei.pfad, out List<Stab3D> rebarData, out Teppichdaten element, out _, out BauteilDaten defaultBauteildaten);
            var staebe = rebarData.AsSpan();

            // Band data is checked and bars are moved to the carpet placement before any geometry
            // is built.
            element.KontrolliereBanddaten(staebe);
            element.Placement.UmsetzenAuf(staebe);
            BuildingdatenIFC model_einzelpx = new(schemaVerion, modellsicht, radians, element.Stahlguetebez, defaultBauteildaten);
            ModellerstellerPieceModel(model_einzelpx, gesamtmodell, staebe, element);
            return model_einzelpx;
        }
        else
        {
            BamPXML.Dateilesen(quelldatei.pfad, out var teppichen, out var bauteil);
            // The model's steel grade comes from the first bundle of the first layer, or null when
            // there is none.
            BuildingdatenIFC bdpx = new(schemaVerion, modellsicht, radians, teppichen.ElementAtOrDefault(0)?.Buenddaten.ElementAtOrDefault(0)?.Stahlguetebez, bauteil);
            foreach (var baueLa in teppichen)
            {
                for (int t1 = 0; t1 < baueLa.StabBuendeln.Count; t1++)
                {
                    var staebe = baueLa.StabBuendeln[t1].AsSpan();
                    var element = baueLa.Buenddaten[t1];
                    var stabebandL = baueLa.DrehgradUmAchsen[t1].AsSpan();
                    element.KontrolliereBanddaten(staebe);
                    element.Placement.UmsetzenAuf(staebe);

                    for (int t = 0; t < staebe.Length; t++)
                    {
                        // Angles are converted from degrees to radians and written back into the
                        // span, e.g. 90 becomes about 1.5708.
                        stabebandL[t] = stabebandL[t].Faktorisiert(MathF.PI / 180f);
                        var s = staebe[t];
                        // A rotation about Z turns the axis about its own start point; the other
                        // two angles build a plane tilt applied afterwards.
                        if (stabebandL[t].Item3 != 0)
                            s.Axis = s.Axis.GedrehtUmP0(stabebandL[t].Item3, Raumachse.Z);
						if (stabebandL[t].Item1 != 0 || stabebandL[t].Item2 != 0)
						{
							var qu = new Ebenenneigung<float>(stabebandL[t].Item2, stabebandL[t].Item1).Gesamtdrehung();
							s.Axis = s.Axis.GedrehtUm(ref qu);
						}
						// Stab3D is copied into s, so the rotated copy must be stored back.
						staebe[t] = s;
                    }                        
                    ModellerstellerPieceModel(bdpx, gesamtmodell, staebe, element);
                }
            }
            return bdpx;
        }
    }

    /// <summary>
    /// Adds a carpet to the combined model first, then to the single model; empty bar spans are
    /// skipped entirely.
    /// </summary>
    private void ModellerstellerPieceModel(BuildingdatenIFC einzelnmodell, BuildingdatenIFC gesamtmodell, Span<Stab3D> staebe, Teppichdaten teppichdaten)
    {
        if (staebe.IsEmpty) return;
        if (gesamtmodell != null)
        {
            GesamtmodellImVorgang = true;
            // Cleared so the layered items recorded next belong only to this carpet.
            gesamtmodell.LayeredItems.Clear();
            GenerateInstance(gesamtmodell, staebe, teppichdaten);
        }
        GesamtmodellImVorgang = false;
        GenerateInstance(einzelnmodell, staebe, teppichdaten);
    }

    /// <summary>
    /// Adds a count per diameter to the quantity list and returns the most frequent diameter; on a
    /// tie the earlier group wins because the comparison is strict. Needs at least one bar.
    /// </summary>
    internal static unsafe float DominantDiameter(Span<Stab3D> staebe, DatabaseIfc db, List<IfcPhysicalQuantity> physikalischeGroesse)
    {
        List<Gruppierung<float, Stab3D>> g = staebe.GroupBy_(IStabdurchmesser.DmsrSelektor<Stab3D>);
        var eigendmsr = g[0].Key;
        var hoechstauftretenDmsr = g[0].Count;
        foreach (var i in g)
        {
            physikalischeGroesse.Add(new IfcQuantityCount(db, $"{Uebersetzung(401, "Anzahl")} Ø{i.Key}", i.Count));
            if (i.Count > hoechstauftretenDmsr)
            {
                hoechstauftretenDmsr = i.Count;
                eigendmsr = i.Key;
            }        
        }
        return eigendmsr;
    }

	/// <summary>
	/// Records this carpet's layered items under its absolute layer number during the combined
	/// pass; on the last file it sorts the groups by number and creates one presentation layer per
	/// non-empty group, named by that number.
	/// </summary>
	private void GeomeetrElementeInLageDEfolgeEinfuegen(Teppichdaten teppichdaten, List<IfcLayeredItem> layerItems)
	{
		LaufendeNr<int> lageNr = new(teppichdaten.AbsLageEinbaurangstelle);
		// An invalid layer number or a model without a layered-item list records nothing.
		if (GesamtmodellImVorgang && layerItems is not null && lageNr.IsValid())
		{
			var gleichheitsrechner = new Gleichheitsrechner<int>();
			SchichtenInLageDEfolge.AddGroup(new Gruppierung<int, IfcLayeredItem>(lageNr.Wert, layerItems),
				ref gleichheitsrechner, true);
			if (LetzteDateiImVorgang)
			{
				SchichtenInLageDEfolge.Sort(Gruppierung<int, IfcLayeredItem>.KeyComparision<int>);
				foreach (var j in SchichtenInLageDEfolge)
					if (j.Mitglieder.Count > 0)
						_ = new IfcPresentationLayerAssignment(j.Key.ToString(), j.Mitglieder);
			}
		}
	}
}
