/*
 * Imports an IFC file into slab or wall bodies, reinforcing bars, meshes and grids for the
 * program's own model. Dateilesen drives the import: it checks the schema, opens the model,
 * derives a length-unit factor and lets the user pick a building and storeys. It then passes the
 * chosen products to the wall, slab, bar, mesh and grid builders on IfcDateiliescontainer. The
 * remaining helpers turn IFC geometry (extrusions, face sets, Boolean results, swept disks, mapped
 * items) into planes, outlines, thicknesses and bar endpoints in the target unit. Storey and wall
 * choice go through modal UI dialogs, and storey selection is read back from the static
 * UI.RowsSelected. The geometry engine is created once and kept in a static field.
 */
using Melmeren;
using Microsoft.CodeAnalysis;
using OneOf;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Xbim.Common;
using Xbim.Common.Geometry;
using Xbim.Common.Step21;
using Xbim.Geometry.Engine.Interop;
using Xbim.Ifc;
using Xbim.Ifc.Extensions;
using Xbim.Ifc4.Interfaces;
using Xbim.Ifc4.MeasureResource;
using Xbim.IO.Memory;
#nullable enable

namespace ZalreTix;

public static partial class ImportIFC
{
    internal const int LagenanzahlMaxflag = 5;
    /// <summary>
    /// Smallest transverse gap that StabAbstandOk accepts between two bars when their longitudinal
    /// positions are closer than 50.
    /// </summary>
    internal const short minAbstandQuer = 10;
    internal const short minBewAbstandVonKante = 30;

    /// <summary>
    /// Created on first use by GetBauteilkoerper or Wandkoerper for Boolean geometry, then reused
    /// for every later call in the process.
    /// </summary>
    private static Xbim.Ifc4.Interfaces.IXbimGeometryEngine? GeometryEngine;

    /// <summary>
    /// Ermittelt das Schema der IFC-Datei.
    /// </summary>
    /// <param name="dateipfad"> Pfad der dateizusuchenden IFC-Datei </param>
    /// <param name="dateifehler"> Es kann ein Fehler aufgetaucht sein. </param>
    /// <returns> Schemaversion der Datei </returns>
    internal static XbimSchemaVersion Dateischema(string dateipfad, out FehlercodeIfcImport dateifehler)
    {
        // The file must exist before MemoryModel reads its header; a missing file returns
        // Unsupported and the Dateipfad error without reading anything.
        XbimSchemaVersion schemaversion;
        if (File.Exists(dateipfad))
        {
            schemaversion = MemoryModel.GetSchemaVersion(dateipfad);
            dateifehler = XbimSchemaVersion.Unsupported == schemaversion ? FehlercodeIfcImport.Schemanichterkannt : FehlercodeIfcImport.Keiner;
        }
        else
        {
            schemaversion = XbimSchemaVersion.Unsupported;
            dateifehler = FehlercodeIfcImport.Dateipfad;
            return schemaversion;
        }
        // Schemas other than IFC4 and IFC2X3 only show a notice here, and the result still counts
        // as usable; only Unsupported sets an error code.
        switch (schemaversion)
        {
            case XbimSchemaVersion.Ifc4:
            case XbimSchemaVersion.Ifc2X3:
                break;

            default:
                System.Windows.Forms.MessageBox.Show($"IFC Version {schemaversion} not fully supported", "IFC Schema");
                break;
        }
        return schemaversion;
    }

    /// <summary>
    /// Liest die IFC-Datei ein.
    /// </summary>
    /// <param name="dateipfad"> Pfad der dateizusuchenden IFC-Datei </param>
    /// <param name="einstellungen"> Einstellungen des Imports </param>
    /// <returns> Bauteilkoerper und Bewehrungen, die aus der IFC-Datei extrahiert wurden, dazu Fehler und Warnungen </returns>
    public static IfcDateiliescontainer Dateilesen(string dateipfad, Importeinstellungen einstellungen)
    {
        IfcDateiliescontainer ergebnis = new();
        // Errors are recorded as flags indexed by the numeric value of the error code, and the
        // container is returned at once, so callers must check these flags before using any
        // bodies.
        Dateischema(dateipfad, out var dateifehler);
        if (FehlercodeIfcImport.Keiner != dateifehler)
        {
            ergebnis.Fehlercodeauftretungen[(byte)(ushort)dateifehler] = true;
            return ergebnis;
        }

        using IfcStore model = IfcStore.Open(dateipfad);
        // A file with no IfcProject is treated as non-IFC input; a project without a name only
        // counts as a warning and the import goes on.
        IIfcProject? project = model.Instances.FirstOrDefault<IIfcProject>();

        if (project is null)
        {
            ergebnis.Fehlercodeauftretungen[(byte)FehlercodeIfcImport.NichtIfcIo] = true;
            return ergebnis;
        }
        if (project.Name is null)
        {
            ergebnis.WarnungscodeVorkommen[(byte)FehlercodeIfcImport.NichtIfcIo] = 1;
        }

        string name = project.UnitsInContext.GetLengthUnit()!.FullName;//https://docs.xbim.net/architecture/Xbim.Ifc2x3.MeasureResource.IfcLengthMeasure.html
        // When the target unit should follow the file, the imperial flag in the settings is
        // overwritten from the file's length unit before the conversion route is built.
        if (einstellungen.ZieleinheitWieDatei)
            einstellungen.ZieleinheitImperial = Melmeren.Einheiten.BeziehungMitLaengenbasis(name, false).Zustand.IsImperial();
        // The route gives the factor that converts file lengths to the target unit; it is kept on
        // the result so later consumers know which conversion was used.
        var zuZiellängeErforderlichesFaktiesSozusagenSkalierungsdreisatzvektorErhalten = Melmeren.Einheiten.BeziehungMitLaengenbasis(name, einstellungen.ZieleinheitImperial);
        double einheitenfaktor = zuZiellängeErforderlichesFaktiesSozusagenSkalierungsdreisatzvektorErhalten.Routenfaktor;
        ergebnis.Importeinheitenroute = zuZiellängeErforderlichesFaktiesSozusagenSkalierungsdreisatzvektorErhalten;
        // A zero factor means no conversion route was found for the file's unit, and the import
        // stops with the Einheit error.
        if (0.0 == einheitenfaktor)
        {
            ergebnis.Fehlercodeauftretungen[(byte)FehlercodeIfcImport.Einheit] = true;
            return ergebnis;
        }
        // Arc segmentation for bodies uses an edge length of 50 file units scaled by the factor,
        // together with the segment count from the settings.
        Geometrieverarbeitungsnuetzlichen verarbeitungsgrundlagen = new
        (
            new Mengenkomponente<double, int>(50.0 * einheitenfaktor, new(einstellungen.Bogensegmentierungsanzahl)), einheitenfaktor, einstellungen.LaengenmaszGenakt
        );
        // More than one IfcSite stops the import; no site at all is allowed.
        if (!(project.Sites is null) && project.Sites.Skip(1).Any())
        {
            ergebnis.Fehlercodeauftretungen[(byte)FehlercodeIfcImport.MehrereSites] = true;
            return ergebnis;
        }

        List<IIfcProduct> gewaehlteGeschossprodukte = [];
        // With AlleBewehrungenNur set, no building or storey is asked for and the product list
        // stays empty, so every later query below takes its instances from the whole model.
        if (!einstellungen.AlleBewehrungenNur)
        {
            gewaehlteGeschossprodukte = CollectProductsOfStoreys(model, name, out bool keinGeschoss, SelectBuilding(project));

            // Element assemblies are replaced by their parts so that walls, slabs and bars nested
            // inside an assembly are found by the OfType filters below.
            ElementAssemblyStahlbetonExtrahieren(gewaehlteGeschossprodukte);

            if (einstellungen.IfcWallImport)
            {
                if (ergebnis.HinzufuegeIfcWalls(model, einheitenfaktor, einstellungen.ZieleinheitImperial, gewaehlteGeschossprodukte) == Melmeren.Vorgangssteuerung.Abbruch)
                {
                    return ergebnis;
                }
                // After the walls are imported, the placement target becomes the inclination of
                // the component selected by GroessterAusennmriss; the index is clamped to the
                // component count before it is used.
                if (ergebnis.Bauteile.Any())
                {
                    einstellungen.AufPlaneSetzen = new Auftrag<Ebenenneigung<float>>(true, new Wertangabe<Ebenenneigung<float>>(false, ergebnis.Bauteile[(int)ergebnis.GroessterAusennmriss.Kontrolliert(ergebnis.Bauteile.Anzahl())].Plane.Neigung().OhneAufebenenDrehung().OfType<float>()));
                }
            }
            else
            {
                if (ergebnis.HinzufuegePlatten(model, einstellungen.ZieleinheitImperial, verarbeitungsgrundlagen, gewaehlteGeschossprodukte) == Melmeren.Vorgangssteuerung.Abbruch)
                {
                    return ergebnis;
                }
            }
        }
        // Meshes are only read when the setting allows them. An empty product list, whether from
        // rebar-only mode or from storeys that gave nothing, falls back to every instance in the
        // model.
        IEnumerable<IIfcReinforcingMesh> mattensegment = einstellungen.AuchBetonstahlmatten ? (gewaehlteGeschossprodukte.Count == 0 ? model.Instances.OfType<IIfcReinforcingMesh>() : gewaehlteGeschossprodukte.OfType<IIfcReinforcingMesh>()) : [];
        IEnumerable<IIfcReinforcingBar> stabsegment = gewaehlteGeschossprodukte.Count == 0 ? model.Instances.OfType<IIfcReinforcingBar>() : gewaehlteGeschossprodukte.OfType<IIfcReinforcingBar>();
        // Bars get a finer arc segmentation: the edge length becomes 6 file units times the
        // factor, and the segment count is kept.
        verarbeitungsgrundlagen = verarbeitungsgrundlagen with { Bogensegmentkantenlaenge = new(6.0 * einheitenfaktor, verarbeitungsgrundlagen.Bogensegmentkantenlaenge.Anzahl) };
        ergebnis.Hinzufuege(stabsegment, einstellungen, verarbeitungsgrundlagen, mattensegment);

        IEnumerable<IIfcGrid> raster = gewaehlteGeschossprodukte.Count == 0 ? model.Instances.OfType<IIfcGrid>() : gewaehlteGeschossprodukte.OfType<IIfcGrid>();
        ergebnis.Hinzufuege(raster, verarbeitungsgrundlagen);
        return ergebnis;

        // Expands assemblies in place, in the same way as ExpandElementAssemblies.
        static bool ElementAssemblyStahlbetonExtrahieren(List<IIfcProduct> produkte)
        {
            int anzpdukte = produkte.Count;
            for (int an = anzpdukte, index = 0; index < an; index++)
            {
                if (produkte[index] is IIfcElementAssembly ela)
                {
                    int produktanzahlVorDemHolen = produkte.Count;
                    foreach (var rela in ela.IsDecomposedBy)
                    {
                        produkte.AddRange(rela.RelatedObjects.OfType<IIfcProduct>());
                    }
                    if (produkte.Count > produktanzahlVorDemHolen)
                    {
                        produkte.RemoveAt(index--);
                        an--;
                    }
                }
            }
            return produkte.Count > anzpdukte;
        }
    }

    /// <summary>
    /// strSt aus BauteileKoerperbauern
    /// </summary>
    /// <param name="stab1Laengs"> Startpunkt des zahlenmäßig kleinsten parallelen Abschnitts </param>
    /// <param name="stab2Laengs"> Endpunkt des zahlenmäßig kleinsten parallelen Abschnitts </param>
    /// <param name="querDimStab1"> von -> bis -> Dimension defect </param>
    /// <param name="querDimStab2"> von -> bis -> Dimension other </param>
    /// <returns> </returns>
    internal static bool StabAbstandOk(double stab1Laengs, double stab2Laengs, double[] querDimStab1, double[] querDimStab2)
    {
        // Bars whose longitudinal positions differ by 50 or more are always accepted, and the
        // transverse extents are not checked.
        bool isTrue = Math.Abs(stab1Laengs - stab2Laengs) >= 50.0;
        if (isTrue)
        {
            return isTrue;
        }
        // The transverse arrays hold [from, to]. The branch depends on which bar starts further
        // along the transverse axis.
        if (querDimStab2[0] > querDimStab1[0])
        {
            // Example: querDimStab1 = [0, 12] and querDimStab2 = [25, 40]. Sorting 40, 0, 12 gives
            // 0, 12, 40; the largest value is 40, which equals querDimStab2[1], so the gap |40 −
            // 0| = 40 is compared with 10 and the result is true.
            Span<double> spalten = stackalloc double[3] { querDimStab2[1], querDimStab1[0], querDimStab1[1] };
            spalten.Sort();
            // Values are rounded to 3 decimals before they are compared, so small floating errors
            // don't send an ordered pair to the false result.
            if (Math.Round(spalten.Last(), 3) != Math.Round(querDimStab2[1], 3))
            {
                return false;
            }
            isTrue = Math.Abs(querDimStab2[1] - querDimStab1[0]) >= minAbstandQuer;
        }
        else
        {
            // Example: querDimStab2 = [−30, −5] and querDimStab1 = [0, 12]. The sorted values are
            // −30, −5, 12; the largest is 12 = querDimStab1[1], and the gap |−30 − 12| = 42 ≥ 10
            // gives true.
            double[] spalten = [querDimStab2[1], querDimStab2[0], querDimStab1[1]];
            Array.Sort(spalten);
            if (Math.Round(spalten.Last(), 3) != Math.Round(querDimStab1[1], 3))
            {
                return false;
            }
            isTrue = Math.Abs(querDimStab2[0] - querDimStab1[1]) >= minAbstandQuer;
        }
        return isTrue;
    }

    /// <summary>
    /// Classifies an orthogonal bar by its z coordinate against the slab's start, middle (P2z) and
    /// end heights; the direction index picks the name of the layer.
    /// </summary>
    internal static LageDE LageEinesOrthostabs(double stabZkoord, RichtungIndex riIndex, (double zStart, double P2z, double zEnd) plattenDaten)
    {
        // A bar outside the slab's z range has no layer.
        if (!stabZkoord.IstZwischen(plattenDaten.zStart, plattenDaten.zEnd))
        {
            return LageDE.Keine;
        }
        if (stabZkoord > plattenDaten.P2z)
        {
            return riIndex == RichtungIndex.Vertikal ? LageDE.An_sp_Unterkante : LageDE.An_sp_Obenaussen;
        }
        else if (stabZkoord < plattenDaten.P2z)
        {
            return riIndex == RichtungIndex.Vertikal ? LageDE.an_sp_Oberkante : LageDE.An_sp_Untenaussen;
        }
        else
        {
            // A bar lying exactly on the middle height cannot be given to either side, so it gets
            // no layer.
            return LageDE.Keine;
        }
    }

    /// <summary>
    /// Sets the outermost flag for the layer pairs at indices 1 and 3, each compared with its
    /// cross-direction layer.
    /// </summary>
    internal static void FillGanzaussen(Lagencontainer<Bewehrungcontainer> bamDaten)
    {
        for (int index = 1; index < 5; index += 2)
        {
            int quer = BamLage.QuerRichtung(index);
            // For a top layer, the layer that is higher or equally high is outermost; for a bottom
            // layer, the lower or equal one is. The cross layer's base reinforcement is passed by
            // reference, so its flag is updated in the same call.
            bamDaten[index].Grundbew.SetGanzaussen(BamLage.IsOben(index) ? bamDaten[index].Grundbew.Hoehe >= bamDaten[quer].Grundbew.Hoehe : bamDaten[index].Grundbew.Hoehe <= bamDaten[quer].Grundbew.Hoehe, ref bamDaten[quer].Grundbew);
        }
    }

    /// <summary>
    /// Chooses a body builder from the type of the first item of the representation; any other item
    /// type gives null with no error code.
    /// </summary>
    internal static Bauteilkoerper? GetBauteilkoerper(IIfcRepresentation shapeListPlatte, in Matrix4x4 transPlatelocalPlacement, in Geometrieverarbeitungsnuetzlichen verarbeitungsgrundlagen, out FehlercodeIfcImport fehler, out WarnungscodeIfcImport warnung, float alternativePlattendicke = float.NaN)
    {
        fehler = FehlercodeIfcImport.Keiner;
        warnung = WarnungscodeIfcImport.Keiner;
        List<Polygon> durchbrueche = new(0);
        IIfcRepresentationItem shapeItem = shapeListPlatte.Items[0];
        if (shapeItem is IIfcExtrudedAreaSolid iaeOder)
        {
            return Extrusionskoerper(iaeOder, in transPlatelocalPlacement, in verarbeitungsgrundlagen, out fehler, ref durchbrueche);
        }
        if (shapeItem is IIfcFacetedBrep fbrep)
        {
            // A faceted Brep is only approximated by its bounding box, and the warning tells the
            // caller about it.
            warnung = WarnungscodeIfcImport.BauteilDurchBboxErsetzt;
            return GetPlattenkoerperbox(fbrep, in transPlatelocalPlacement, verarbeitungsgrundlagen.Einheitenfaktor, out fehler, alternativePlattendicke);
        }
        else if (shapeItem is IIfcPolyline cadcur)
        {
            return GetPlattenkoerper(cadcur, in transPlatelocalPlacement, verarbeitungsgrundlagen.Einheitenfaktor, out fehler);
        }
        else if (shapeItem is IIfcBooleanResult iiBoolOp)
        {
            // The Boolean result is evaluated by the geometry engine, and only the first solid of
            // the set is used.
            GeometryEngine ??= new XbimGeometryEngine();
            return GetPlattenkoerper(GeometryEngine.CreateSolidSet(iiBoolOp).First(), in transPlatelocalPlacement, verarbeitungsgrundlagen.Einheitenfaktor, out fehler, alternativePlattendicke: alternativePlattendicke);
        }
        return null;
    }

    /// <summary>
    /// Transforms the points in place first, so the caller's 3D array holds the transformed
    /// coordinates after the call as well as the 2D output.
    /// </summary>
    private static void TransformIfcCartesianPoints_(Punkt3D[] ifcCartesianPoints, double unitFaktor, in Matrix4x4 transExArSolid_WithOffsetAlreadyFactoredForUnit, out Punkt[] knotenXY)
    {
        TransformIfcCartesianPoints(ifcCartesianPoints, unitFaktor, transExArSolid_WithOffsetAlreadyFactoredForUnit);
        knotenXY = ifcCartesianPoints.ToPunkt();
    }

    private static Bauteilkoerper? GetPlattenkoerper(List<Punkt3D> knoten, out FehlercodeIfcImport fehler, bool alsRechteck = true) => GetPlattenkoerper(knoten.AsSpan(), out fehler, alsRechteck);

    /// <summary>
    /// Builds a slab body from a solid. If a top face is found, its outer loop becomes the outline
    /// and each inner loop becomes an opening, all projected onto one plane. If not, all vertices
    /// of the solid are used and the overload builds a rectangle.
    /// </summary>
    public static Bauteilkoerper? GetPlattenkoerper(IXbimSolid solid, in Matrix4x4 transPlatelocalPlacement, double unitFaktor, out FehlercodeIfcImport fehler, Melmeren.Ebene ebene = default, float alternativePlattendicke = float.NaN)
    {
        var (iXbimFace, faceVertices) = XbimExts.Plattenoberflaechenauswahl(solid, transPlatelocalPlacement, unitFaktor, ebene);
        Punkt3D[] _faceVertices;
        List<Polygon> durchbrueche = new();
        if (iXbimFace is not null)
        {
            _faceVertices = new Punkt3D[faceVertices.Length];
            // Without a valid plane from the caller, the plane is taken from the face's own
            // vertices; the stack buffer only lives for this step.
            if (ebene.IsUngueltig())
            {
                Span<Punkt3D> paraplabraceVertices = stackalloc Punkt3D[faceVertices.Length];
                XbimExts.ToPunkt3D(faceVertices.AsSpan(), ref paraplabraceVertices);
                ebene = Punktenebene(paraplabraceVertices);
            }

            Span<Punkt3D> flaechenpunkte = _faceVertices.AsSpan();
            Span<XbimPoint3D> spFaceVertices = faceVertices.AsSpan();
            XbimExts.TransformierungAufDieEbene(in spFaceVertices, in transPlatelocalPlacement, unitFaktor, in ebene, ref flaechenpunkte);

            List<Punkt3D> innenbereich = new();
            foreach (var innenbereichWire in iXbimFace.InnerBounds)
            {
                Span<XbimPoint3D> spBereichPkt = innenbereichWire.Points.ToArray();
                // The list is resized to the loop's length so its backing array can be written
                // through a span, and it is cleared after each loop so every inner bound reuses
                // the same storage.
                CollectionsMarshal.SetCount(innenbereich, spBereichPkt.Length);
                Span<Punkt3D> paraDiezelOumB = innenbereich.AsSpan();
                XbimExts.TransformierungAufDieEbene(in spBereichPkt, in transPlatelocalPlacement, unitFaktor, in ebene, ref paraDiezelOumB);
                // Openings are added with index −1 and default settings; the points are copied
                // into a new array, so clearing the list afterwards does not change them.
                durchbrueche.Add(new(innenbereich.ToPunktArray(), -1, default, false));
                innenbereich.Clear();
            }
        }
        else
        {
            _faceVertices = XbimExts.Transformierten(solid.Vertices, in transPlatelocalPlacement, unitFaktor);
        }

        // The null-forgiving operator assumes that the overload always returns a body for these
        // inputs.
        Bauteilkoerper plattenkoerper = GetPlattenkoerper(_faceVertices, out fehler, iXbimFace is null, in ebene, alternativePlattendicke)!;
        plattenkoerper.Durchbrueche = durchbrueche;
        return plattenkoerper;
    }

    #region ConversionBetonstahl
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static OneOf.OneOf<IIfcSweptDiskSolid, IIfcExtrudedAreaSolid> Betonstahlkoerper(IIfcRepresentationItem rebarShapeItem, out Matrix4x4 transMappedItem, double unitFaktor)
    {
        if (rebarShapeItem is IIfcSweptDiskSolid ssdsbody)
        {
            // A direct swept disk needs no extra transform, so the identity matrix is returned.
            transMappedItem = Matrix4x4.Einheitsmatrix;
            return OneOf<IIfcSweptDiskSolid, IIfcExtrudedAreaSolid>.FromT0(ssdsbody);
        }
        else if (rebarShapeItem is IIfcMappedItem mp)
        {
            // For a mapped item the transform comes from the mapping target, and only the first
            // item of the mapped representation is checked.
            var mapSource = (IIfcShapeRepresentation)mp.MappingSource.MappedRepresentation;
            transMappedItem = PlacementMgmt.GetTransformMat4x4(mp.MappingTarget, unitFaktor);
            var firstItem = mapSource.Items[0];
            if (firstItem is IIfcSweptDiskSolid ssds)
            {
                return OneOf<IIfcSweptDiskSolid, IIfcExtrudedAreaSolid>.FromT0(ssds);
            }
            if (firstItem is IIfcExtrudedAreaSolid edge)
            {
                return OneOf<IIfcSweptDiskSolid, IIfcExtrudedAreaSolid>.FromT1(edge);
            }
        }
        // For any other item type the out matrix is left uninitialized and the default result
        // holds neither solid type, so callers should only use the matrix when a solid was found.
        Unsafe.SkipInit(out transMappedItem);
        return default;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static IItemSet<IIfcRepresentationItem> Stabdarstellungen(this IIfcReinforcingElement bewehrung, double unitFaktor, out Matrix4x4 placement)
    {
        // The explicit cast requires an IfcLocalPlacement; any other placement type throws an
        // InvalidCastException here.
        placement = PlacementMgmt.LocalTransformMat4x4((IIfcLocalPlacement)bewehrung.ObjectPlacement, unitFaktor);
        // No representation, or an empty list of them, gives a shared empty item set, so callers
        // can loop over the result without a null check.
        return bewehrung.Representation is null || bewehrung.Representation.Representations.IsNullOrEmpty() ? EmptyItemSet<IIfcRepresentationItem>.Instance : ((IIfcProductRepresentation)((IItemSet<IIfcRepresentation>)bewehrung.Representation.Representations).OwningEntity).Representations[0].Items;
    }

    /// <summary>
    /// Reads the nominal bar diameter in file units: first the attribute, then a property with the
    /// same name in the property sets. If neither parses, defaultreturn is returned.
    /// </summary>
    internal static double Nennstabdmsr(this IIfcReinforcingBar bar, double defaultreturn)
    {
        if (bar.NominalDiameter is not null)
        {
            if (Zahlen_.TryParse(bar.NominalDiameter.Value.ToString(), out double stabdmsr))
            {
                return stabdmsr;
            }
        }
        // Property sets are only reachable through the concrete IFC2X3 and IFC4 classes, so the
        // interface is tested against both.
        if (bar is Xbim.Ifc2x3.StructuralElementsDomain.IfcReinforcingBar ifc2x3Version)
        {
            return NennstabdmsrAusEigenschaften(ifc2x3Version.PropertySets, nameof(IIfcReinforcingBar.NominalDiameter), defaultreturn);
        }
        if (bar is Xbim.Ifc4.StructuralElementsDomain.IfcReinforcingBar eine4erPotenz)
        {
            return NennstabdmsrAusEigenschaften(eine4erPotenz.PropertySets, nameof(IIfcReinforcingBar.NominalDiameter), defaultreturn);
        }
        return defaultreturn;
    }

    /// <summary>
    /// Reads both mesh diameters separately, so one of them can fall back to the default while the
    /// other is read from the file.
    /// </summary>
    internal static (double TransverseBarNominalDiameter, double LongitudinalBarNominalDiameter) Nennstabdmsr(this IIfcReinforcingMesh matte, double defaultreturn)
    {
        return (ReadMeshDiameter(matte, matte.TransverseBarNominalDiameter, nameof(IIfcReinforcingMesh.TransverseBarNominalDiameter), defaultreturn), ReadMeshDiameter(matte, matte.LongitudinalBarNominalDiameter, nameof(IIfcReinforcingMesh.LongitudinalBarNominalDiameter), defaultreturn));
    }

    /// <summary>
    /// Returns the first single-value property, across all property sets in their order, whose name
    /// matches and whose value parses as a number.
    /// </summary>
    private static double NennstabdmsrAusEigenschaften(IEnumerable<IIfcPropertySet> psets, [ConstantExpected] string eigenschaftsnameNenndmsr, double defaultreturn)
    {
        foreach (var pset in psets)
        {
            foreach (var prop in pset.HasProperties)
            {
                if (prop is IIfcPropertySingleValue ipsv && ipsv.Name == eigenschaftsnameNenndmsr && Zahlen_.TryParse(ipsv.NominalValue.ToString(), out double stabdmsr))
                {
                    return stabdmsr;
                }
            }
        }

        return defaultreturn;
    }

    /// <summary>
    /// Collects the two endpoints of every straight bar in the bar group, using the bar's placement
    /// and any mapped-item transform; bent or unreadable representations are skipped.
    /// </summary>
    internal static List<ListBis2<Punkt3D>> GeradeStaebeKnoten(IIfcReinforcingBar ifcStabgruppe, in Geometrieverarbeitungsnuetzlichen bogensegmentierung)
    {
        var stabdarstellungen = Stabdarstellungen(ifcStabgruppe, bogensegmentierung.Einheitenfaktor, out Matrix4x4 transRebarLocalPlacement);
        List<ListBis2<Punkt3D>> knoten = new(stabdarstellungen.Count);
        foreach (var schablone in stabdarstellungen)
        {
            var esd = Betonstahlkoerper(schablone, out Matrix4x4 transMappedItem, bogensegmentierung.Einheitenfaktor);
            var geradeStab = GeraderStabKnoten(esd, bogensegmentierung, transRebarLocalPlacement, transMappedItem);
            if (!geradeStab.IsEmpty)
            {
                knoten.Add(geradeStab);
            }
        }
        return knoten;
    }

    /// <summary>
    /// Gives the bar radius in file units: the disk radius of a swept disk, or the radius of a
    /// circular profile for an extrusion. Any other case returns defaultreturn, NaN by default.
    /// </summary>
    internal static double Koerperradius(this OneOf<IIfcSweptDiskSolid, IIfcExtrudedAreaSolid> koerper, double defaultreturn = double.NaN)
    {
        if (koerper.Value is IIfcSweptDiskSolid ssdsbody)
        {
            return ssdsbody.Radius;
        }
        if (koerper.Value is IIfcExtrudedAreaSolid edge)
        {
            var rohr = edge.HatKreisfoermigenQuerschnitt();
            if (rohr.HasValue)
            {
                return rohr.Value.Radius;
            }
        }
        return defaultreturn;
    }

    /// <summary>
    /// Works out the bar diameter to use in the target unit by checking the nominal value against
    /// the body's measured diameter and the project's list of diameters.
    /// </summary>
    internal static float UpdateStabdmsr(OneOf<IIfcSweptDiskSolid, IIfcExtrudedAreaSolid> solidmodel, double nennStabdmsr, bool zieleinheitIsImperial, ref List<float> arrayProjDurchmesser, double unitFaktor, out WarnungscodeIfcImport warnung, float defaultreturn = float.NaN, bool isBetonstahlmatte = false)
    {
        double radius = solidmodel.Koerperradius();
        if (double.IsNaN(radius))
        {
            warnung = WarnungscodeIfcImport.StabdmsrStimmtMitBetonstahlkoerperNicht;
            return defaultreturn;
        }
        // Example: radius 6 with unitFaktor 1 gives a body diameter of 12; a nominal value of 0
        // then just takes over those 12.
        double koerperdmsr = 2d * radius * unitFaktor;
        float koerperdmsrFLT = (float)koerperdmsr;
        warnung = WarnungscodeIfcImport.Keiner;
        if (nennStabdmsr == 0d)
        {
            nennStabdmsr = koerperdmsr;
        }
        else if (!Rundstahlmasz.EqualsApprox(koerperdmsr, nennStabdmsr) && ReconcileBarDiameter(ref nennStabdmsr, zieleinheitIsImperial, unitFaktor, ref warnung, koerperdmsr, koerperdmsrFLT) == Vorgangssteuerung.Abbruch)
        {
            return defaultreturn;
        }
        // The diameter is rounded to the bar-size grid before it is looked up, so values close to
        // each other match the same project entry.
        float stabdmsr = Rundstahlmasz.Runden((float)nennStabdmsr);
        if (!arrayProjDurchmesser.Contains(stabdmsr))
        {
            bool ersetzt = false;
            // For meshes only, a diameter that is missing from the list is replaced by its nearest
            // standard diameter, but only if that standard diameter is already in the project
            // list.
            if (isBetonstahlmatte && !float.IsNaN(ErweiterungenBCL.Identity(Rundstahlmasz.GleichOrNaechsterStandarddmsrZum(stabdmsr, float.NaN), out float standarddmsr)) && standarddmsr != stabdmsr && arrayProjDurchmesser.Contains(standarddmsr))
            {
                stabdmsr = standarddmsr;
                ersetzt = true;
            }
            if (!ersetzt)
            {
                // Otherwise the user gets an error message, and the diameter is added to the
                // project list only if it is a standard size. The diameter is returned either way.
                System.Windows.Forms.MessageBox.Show($"{stabdmsr} :{BamSprache.Uebersetzung(230)}{Environment.NewLine}", "IFC Import", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                if (Rundstahlmasz.IsStandarddmsr(stabdmsr))
                {
                    arrayProjDurchmesser.EnsureCapacity(arrayProjDurchmesser.Count + 1);
                    arrayProjDurchmesser.Add(stabdmsr);
                }
            }
        }
        return stabdmsr;
    }

    /// <summary>
    /// Computes the bar counts of a mesh by truncating integer division; a missing or zero spacing
    /// gives defaultwert for that direction.
    /// </summary>
    internal static (int nLaengs, int nQuer) Stabanzahl(this IIfcReinforcingMesh mesh, int defaultwert = -1)
    {
        double spacingQ = mesh.TransverseBarSpacing ?? 0d, spacingL = mesh.LongitudinalBarSpacing ?? 0d;
        // The longitudinal count divides the mesh length by the transverse spacing. Example:
        // length 5000 with spacing 150 gives 33, because 33.3 is truncated.
        int stabanzL = spacingQ == 0d ? defaultwert : (int)(mesh.MeshLength / spacingQ), stabanzQ = spacingL == 0d ? defaultwert : (int)(mesh.MeshWidth / spacingL);
        return (stabanzL, stabanzQ);
    }

    /// <summary>
    /// Builds a plane from the first two straight bars found. It first looks inside one reinforcing
    /// element, then across elements.
    /// </summary>
    internal static Melmeren.Ebene Bewehrungsebene(IEnumerable<IIfcReinforcingElement> bewehrungen, double unitFaktor, in Geometrieverarbeitungsnuetzlichen bogensegmentierung)
    {
        List<Linie3D> leg = new(2);
        foreach (IIfcReinforcingElement bewehrung in bewehrungen)
        {
            foreach (var shapedItem in bewehrung.Stabdarstellungen(unitFaktor, out Matrix4x4 transRebarLocalPlacement))
            {
                var esd = Betonstahlkoerper(shapedItem, out Matrix4x4 transMappedItem, unitFaktor);
                ListBis2<Punkt3D> geradeStab = GeraderStabKnoten(esd, bogensegmentierung, transRebarLocalPlacement, transMappedItem);
                if (!geradeStab.IsEmpty)
                {
                    Punkt3D anfang = geradeStab[0], ende = geradeStab.Last();
                    leg.Add(new(ref anfang, ref ende, -1));
                    // The first pass only accepts two bars from the same element, so the list is
                    // cleared whenever an element yields fewer than two.
                    if (leg.Count == 2)
                    {
                        break;
                    }
                }
            }
            if (leg.Count == 2)
            {
                break;
            }
            leg.Clear();
        }
        // The second pass does not clear between elements, so two bars from different elements can
        // together define the plane.
        if (leg.Count < 2)
        {
            leg.Clear();
            foreach (IIfcReinforcingElement bewehrung in bewehrungen)
            {
                foreach (IIfcRepresentationItem shapedItem in bewehrung.Stabdarstellungen(unitFaktor, out Matrix4x4 transRebarLocalPlacement))
                {
                    var esd = Betonstahlkoerper(shapedItem, out Matrix4x4 transMappedItem, unitFaktor);
                    ListBis2<Punkt3D> geradeStab = GeraderStabKnoten(esd, bogensegmentierung, transRebarLocalPlacement, transMappedItem);
                    if (!geradeStab.IsEmpty)
                    {
                        Punkt3D anfang = geradeStab[0], ende = geradeStab.Last();
                        leg.Add(new(ref anfang, ref ende, -1));
                        if (leg.Count == 2)
                        {
                            break;
                        }
                    }
                }
                if (leg.Count == 2)
                {
                    break;
                }
            }
        }
        if (leg.Count < 2)
        {
            return default;
        }
        Linie3D erste = leg[0], letzte = leg.Last();
        Vektor3D richtung0 = erste.ToVektor().Normiert(), richtung1 = letzte.ToVektor().Normiert();
        var fehler = richtung0.IsParallelTo(ref richtung1, 2);
        // Two bars on the same line cannot span a plane, so an invalid default plane is returned.
        if (fehler == Geradenreferenzbezug.Geradengleich)
        {
            return default;
        }
        // For parallel bars the second direction is replaced by the vector from the start of the
        // first bar to the start of the last one, which lies in the plane of both.
        if (Enum_.IsParallel(fehler))
        {
            richtung1 = erste.P0.VektorZu(in letzte.P0).Normiert();
        }
        return new Melmeren.Ebene(ref richtung0, ref richtung1, in erste.P1);
    }

    /// <summary>
    /// Finds a plane through a closed point loop using two consecutive edge directions that are not
    /// parallel.
    /// </summary>
    internal static Melmeren.Ebene Punktenebene(Span<Punkt3D> form)
    {
        if (form.Length < 3)
        {
            return default;
        }
        int o = 0, ix;
        Vektor3D sv0, sv1;
        do
        {
            // Walks the loop from vertex 0 and stops at the first pair of edges that are neither
            // collinear nor parallel. If none is found before the index comes back to 0, the last
            // computed pair is used.
            ix = form.NextIndex(o, true);
            int kx = form.NextIndex(ix, true);
            sv0 = form[o].VektorZu(ref form[ix]).Normiert();
            sv1 = form[ix].VektorZu(ref form[kx]).Normiert();
            Geradenreferenzbezug fehler = sv0.IsParallelTo(ref sv1, 2);
            if (fehler != Geradenreferenzbezug.Geradengleich && !Enum_.IsParallel(fehler))
            {
                break;
            }
            o = ix;
        } while (o != 0);
        return new Melmeren.Ebene(ref sv0, ref sv1, ref form[ix]);
    }
    #endregion ConversionBetonstahl

    #region Umweltperipherie
    /// <summary>
    /// Formats an exception for a message box; the title names the calling method, and the text
    /// adds the target site to the message.
    /// </summary>
    public static string Ausnahmemeldung(Exception ex, string aufrufer, out string titel)
    {
        titel = "Exception IFC Import in " + aufrufer;

        return $"{ex.Message}{Environment.NewLine}{ex.TargetSite}";
    }

    /// <summary>
    /// Returns the walls of the storey products, or of the whole model when that list is empty. A
    /// dialog is only shown when a single wall must be chosen from several.
    /// </summary>
    internal static List<IIfcWall> AusgewaehlteWaende(IfcStore model, IReadOnlyList<IIfcProduct> elementeImGeschoss, bool nurEineWand = false)
    {
        var alleWaende = elementeImGeschoss.Count == 0 ? model.Instances.OfType<IIfcWall>() : elementeImGeschoss.OfType<IIfcWall>();
        // Zero walls or one wall are returned without asking.
        if (!alleWaende.CountExceeds(1))
        {
            return [.. alleWaende];
        }

        if (!nurEineWand)
        {
            return [.. alleWaende];
        }

        using UI auswahlFenster = new(UI.Importauswahlthema(BamSprache.Uebersetzung(1071, "Wand")), nurEineWand, 3);
        DataTable dttWaende = new("Walls");
        dttWaende.Columns.Add(BamSprache.Name);
        dttWaende.Columns.Add(BamSprache.Uebersetzung(843, "Beschreibung"));
        dttWaende.Columns.Add("GUID");
        foreach (IIfcWall wand in alleWaende)
        {
            // The description column falls back to the tag and then to "-", so rows never show an
            // empty description.
            dttWaende.Rows.Add(wand.Name, Melmeren.String_.ErsatzFallsNullOrEmpty(wand.Description?.ToString(), Melmeren.String_.ErsatzFallsNullOrEmpty(wand.Tag?.ToString(), "-")), wand.GlobalId.Value);
        }
        auswahlFenster.SetTable(dttWaende);
        auswahlFenster.ShowDialog();

        List<IIfcWall> waendeNeu;
        if (nurEineWand)
        {
            // If the user leaves the dialog without a valid row, no wall is returned.
            if (!auswahlFenster.ErsteZeilenauswahl.IsValid())
            {
                waendeNeu = [];
            }
            else
            {
                waendeNeu = new(1);
                // The count is set to 1 so that element 0 can be written through the span. The row
                // index matches the enumeration order of alleWaende, because the rows were added
                // in that order.
                CollectionsMarshal.SetCount(waendeNeu, 1);
                var waendeSpan = CollectionsMarshal.AsSpan(waendeNeu);
                waendeSpan[0] = alleWaende.ElementAt(auswahlFenster.ErsteZeilenauswahl.Wert);
            }
        }
        else
        {
            var ausgewaehleRowsspan = UI.RowsSelected.AsSpan();
            waendeNeu = new(ausgewaehleRowsspan.Length);
            foreach (Melmeren.Index wa in ausgewaehleRowsspan)
            {
                waendeNeu.AddRange([alleWaende.ElementAt((int)wa)]);
            }
        }

        return waendeNeu;
    }

    /// <summary>
    /// Tries the first item of each of the first two representations. A polygonal face set comes
    /// first, then a Boolean clipping result, then a polyline axis paired with an extruded area
    /// solid.
    /// </summary>
    internal static Bauteilkoerper? Wandkoerper(IIfcWall wall, double unitFaktor)
    {
        (IIfcRepresentationItem, IIfcRepresentationItem) shpl = (wall.Representation.Representations[0].Items.FirstOrDefault(), wall.Representation.Representations.ElementAtOrDefault(1)?.Items.FirstOrDefault());
        if (ErweiterungenBCL.Identity(Itemsgruppen.AnyAs<IIfcRepresentationItem, IIfcRepresentationItem, IIfcPolygonalFaceSet>(shpl), out IIfcPolygonalFaceSet? faceTessel) is not null)
        {
            return Wandkoerper(faceTessel, wall, unitFaktor, false);
        }
        if (ErweiterungenBCL.Identity(Itemsgruppen.AnyAs<IIfcRepresentationItem, IIfcRepresentationItem, IIfcBooleanClippingResult>(shpl), out IIfcBooleanClippingResult? extrudathele) is not null)
        {
            return Wandkoerper(extrudathele, wall, unitFaktor);
        }
        // The pair is swapped when the first item is not the polyline, so the extrusion check
        // below works in either order.
        if (shpl.Item1 is not IIfcPolyline)
        {
            shpl = Itemsgruppen.Swapped(shpl);
        }
        if (shpl.Item2 is IIfcExtrudedAreaSolid extrusion && shpl.Item1 is IIfcPolyline laengsachse)
        {
            return Wandkoerper(laengsachse, extrusion, wall, unitFaktor);
        }
        return null;
    }

    internal static Bauteilkoerper? Wandkoerper(IIfcPolyline laengsachse, IIfcExtrudedAreaSolid extrusion, IIfcWall quelle, double einheitenfaktor)
    {
        // Gets the base area, its extents and the plane from the extrusion and the wall's
        // placement; no result means no body.
        var fundament = ExtrusionsubkoerpergrundflaechenVerschiebung(extrusion, quelle.ObjectPlacement, out var ebene);
        if (!fundament.HasValue)
        {
            return null;
        }
        var (deltalwh, extrusionsplacement, grundflaeche) = fundament.Value;
        // The smallest extent is taken as the wall thickness. Example: extents (4, 0.3, 2.5) with
        // factor 1000 give 300.
        var grundplandicke = deltalwh.Min() * einheitenfaktor;
        grundflaeche.KoordinatenSkalieren(einheitenfaktor);
        // The third argument is the plane offset plus half the thickness. Example: offset 2000 and
        // thickness 300 give 2150.
        return new Bauteilkoerper(grundflaeche, (float)grundplandicke, Math.Max(ebene.Offset + ErweiterungenBCL.Identity(0.5 * grundplandicke, out double halbeDicke), ebene.Offset + halbeDicke))
        {
            // Openings use the extrusion placement so that they line up with the scaled base area.
            Durchbrueche = Oeffnungspolygone(((IIfcElement)quelle).HasOpenings, einheitenfaktor, in extrusionsplacement),
            Plane = ebene
        };
    }

    internal static Bauteilkoerper? Wandkoerper(IIfcPolygonalFaceSet polygonalFaceSet, IIfcWall quelle, double unitFaktor, bool nurHexaeder = false)
    {
        (IfcBoolean Closed, Anzahl<int> anzFaces, Anzahl<int> anzvertices) = (polygonalFaceSet.Closed.Value, polygonalFaceSet.Faces.Anzahl(), polygonalFaceSet.Coordinates.CoordList.Anzahl());
        // With nurHexaeder, only six-faced closed solids are accepted; otherwise the looser
        // polyhedron test decides, based on the closed flag and the face and vertex counts.
        bool ton = nurHexaeder ? Hexaeder.IsHexaeder((Closed, anzFaces, anzvertices)) : Hexaeder.IsGenugeckigesPolyeder((Closed, anzFaces, anzvertices));
        if (!ton)
        {
            return null;
        }
        List<Punkt3D[]> subsets = polygonalFaceSet.Oberflaechen(((byte)3, Vorzeichen.Negativ));
        Matrix4x4 transobmx4_placement = ((IIfcProduct)quelle).ObjectPlacement.ToMatrix3D().ToMatrix4x4();
        // Each face gets its own plane and 2D layout in the placement's coordinate system, scaled
        // to the target unit.
        var layoutdaten = BuildLayoutData(subsets, in transobmx4_placement, unitFaktor);

        return Plattenkoerper(subsets, layoutdaten);
    }

    internal static Bauteilkoerper? Wandkoerper(IIfcBooleanClippingResult booleanClippingResult, IIfcWall quelle, double unitFaktor)
    {
        var transformAufGKS = ((IIfcProduct)quelle).ObjectPlacement.ToMatrix3D().ToMatrix4x4();
        GeometryEngine ??= new XbimGeometryEngine();
        // Only the first solid that the geometry engine builds from the clipping result is used.
        var solidSet = GeometryEngine.CreateSolidSet(booleanClippingResult).First();
        return Plattenkoerper(solidSet, transformAufGKS, unitFaktor, out _, 0f);
    }

    /// <summary>
    /// Builds a body from the outer loops of the solid's faces; a solid without such loops gives
    /// null.
    /// </summary>
    internal static Bauteilkoerper? Plattenkoerper(IXbimSolid solid, in Matrix4x4 transformAufGKS, double einheitenfaktor, out FehlercodeIfcImport fehler, float alternativePlattendicke = float.NaN)
    {
        var aussenkanten = solid.Aussenumrisse(true);
        fehler = FehlercodeIfcImport.Keiner;
        if (!aussenkanten.IsNullOrEmpty())
        {
            // One stack buffer sized to the longest loop is reused for every face, so each loop is
            // copied, transformed and laid out in turn.
            Span<Punkt3D> punktBasis3d = stackalloc Punkt3D[aussenkanten.MaxValueBy(aussen => aussen.Item2.Length, 0)];
            Matrix4x4 transXtrusion = transformAufGKS.MultiplyBy(einheitenfaktor, out _), transobmx4 = transXtrusion;
            var layoutdaten = new (Melmeren.Ebene layoutebene, Matrix2x3 ansichtregiemat, Punkt[] layoutoberflaechen, double flaechengroese)[aussenkanten.Length];
            for (int u = 0; u < aussenkanten.Length; u++)
            {
                Span<Punkt3D> sp3dPunkt3d = punktBasis3d.CopyFrom(aussenkanten[u].Item2);
                transobmx4.Transformiere(sp3dPunkt3d);
                // The plane is taken before the layout step, which may rotate the points in place,
                // so the plane stays in global coordinates.
                Melmeren.Ebene ebene = new Dreieck3D(sp3dPunkt3d).Ebene();
                Winkel<double> winkTrans = new(transformAufGKS.DrehwinkelAufEbeneXY());
                layoutdaten[u] = LayoutImAnsichtskoordsys(sp3dPunkt3d, winkTrans) with { Item1 = ebene };
            }
            var oberflaechen = aussenkanten.SelectToList(aussen => aussen.Item2);

            var _plattenkoerper = Plattenkoerper(oberflaechen, layoutdaten);
            return _plattenkoerper;
        }
        return null;
    }

    private static (Melmeren.Ebene ebene, Matrix2x3 ansichtregiemat, Punkt[] pgonAnsVertices, double flaechengroese) LayoutImAnsichtskoordsys(Span<Punkt3D> polygonGKS, Winkel<double> sweptAreaLayoutWinkelAufEbeneXY)
    {
        // Points are rotated only for angles that are not quadrant angles within tolerance; the
        // polygon is moved to its first point as origin, rotated about the Y axis, and moved back.
        if (!Winkel.IsQuadrantenwinkel(sweptAreaLayoutWinkelAufEbeneXY, Winkel.VernuenftigeNullerweiterung))
        {
            Punkt3D erhelma = polygonGKS[0];
            Punkt3D gegenverschiebung = -erhelma;
            polygonGKS.VerschiebenUm(ref gegenverschiebung);
            Raumachse redauopaBE = Raumachse.RY;
            double winkelaufEbeneXY = sweptAreaLayoutWinkelAufEbeneXY.DrehwinkelZurNaechstenRefhorizontalachsenseite((0.001, 0.0, -0.001));
            Punkt3D drehpunkt = default;
            Matrix4x4 transf = Matrix4x4.DrehmatrixUm(redauopaBE, winkelaufEbeneXY, true, ref drehpunkt);
            transf.Transformiere(polygonGKS);
            polygonGKS.VerschiebenUm(ref erhelma);
        }
        return Layoutobjekte(polygonGKS);
    }

    internal static (Melmeren.Ebene layoutebene, Matrix2x3 ansichtregiemat, Punkt[] layoutoberflaechen, double flaechengroese) Layoutobjekte(ReadOnlySpan<Punkt3D> polyon_ImGKSysOhneDreuhungaufebeneXY)
    {
        // The plane and a 2×3 projection come from the points; each 3D point becomes a 2D point
        // through row-wise dot products with that projection.
        var layoutebene = new Dreieck3D(polyon_ImGKSysOhneDreuhungaufebeneXY).Ebene(out var ansichtregiemat);
        var layoutoberflaechen = ansichtregiemat.ZeilenweisesDotprodukte(polyon_ImGKSysOhneDreuhungaufebeneXY);
        // The area is given as an absolute value, so the order of the vertices does not change how
        // faces are ranked by size.
        return (layoutebene, ansichtregiemat, layoutoberflaechen, Polygon.Flaeche(layoutoberflaechen).Abs());
    }

    /// <summary>
    /// Needs at least two faces. The face list is sorted together with the layout data by area, so
    /// the indices of the two lists keep matching.
    /// </summary>
    private static Bauteilkoerper Plattenkoerper(List<Punkt3D[]> oberflaechen, (Melmeren.Ebene layoutebene, Matrix2x3, Punkt[] layoutoberflaechen, double flaechengroese)[] layoutdaten)
    {
        layoutdaten.AsSpan().Sort(oberflaechen.AsSpan(), static e => e.flaechengroese);
        var nehme = layoutdaten.Last();
        // The thickness is the largest signed distance of the second-largest face's points from
        // the largest face's plane. Example: distances −250 and −248 give −250.
        var plattendicke = oberflaechen[layoutdaten.IndexB4Last()].MaxValueBy(p =>
        {
            return nehme.layoutebene.Offset - nehme.layoutebene.VerschobenAuf(ref p).Offset;
        }, 0d);
        Vorzeichen vorzeichen = 0;
        // A negative distance is made positive, and its sign moves the third constructor argument
        // from the plane offset by the thickness to the other side.
        if (Math.Sign(plattendicke) == -1)
        {
            plattendicke *= -1d;
            vorzeichen = Vorzeichen.Negativ;
        }
        return new(nehme.layoutoberflaechen, (float)plattendicke, nehme.layoutebene.Offset + Enum_.Integralwert(vorzeichen) * plattendicke) { Plane = nehme.layoutebene };
    }

    internal static IIfcBuilding? SelectBuilding(IIfcProject project)
    {
        // Buildings are gathered with SelectMany over the Buildings of the project's buildings. If
        // none are found, null is returned and storey lookup later falls back to the whole model.
        IEnumerable<IIfcBuilding>? alleGebaeude = project.Buildings?.SelectMany(f => f.Buildings);
        if (alleGebaeude.IsNullOrEmpty())
        {
            return null;
        }
        if (alleGebaeude.CountExceeds(1))
        {
            using UI auswahlFenster = new(UI.Importauswahlthema(BamSprache.Uebersetzung(1452, "Gebäude")), true, 3);
            DataTable dttGebaeude = new("Buildings");
            dttGebaeude.Columns.Add(BamSprache.Name);
            dttGebaeude.Columns.Add(BamSprache.Uebersetzung(843, "Beschreibung"));
            dttGebaeude.Columns.Add(BamSprache.Uebersetzung(1120, "Adresse"));
            foreach (IIfcBuilding gebLabel in alleGebaeude)
            {
                dttGebaeude.Rows.Add(gebLabel.Name, gebLabel.Description, gebLabel.BuildingAddress);
            }
            auswahlFenster.SetTable(dttGebaeude);
            auswahlFenster.ShowDialog();
            // An invalid selection or a closed dialog falls back to the first building.
            if (auswahlFenster.ErsteZeilenauswahl.IsValid())
            {
                return alleGebaeude.ElementAt((int)auswahlFenster.ErsteZeilenauswahl);
            }
        }
        return alleGebaeude.First();
    }

    internal static List<IIfcProduct> CollectProductsOfStoreys(IfcStore model, string linearUnitName, out bool keinGeschoss, IIfcBuilding? building)
    {
        // When the building has no storeys, or no building was found, the storeys of the whole
        // model are used.
        IEnumerable<IIfcBuildingStorey>? alleGeschosse = building?.BuildingStoreys;
        if (alleGeschosse.IsNullOrEmpty())
        {
            alleGeschosse = model.Instances.OfType<IIfcBuildingStorey>();
        }
        keinGeschoss = alleGeschosse.IsNullOrEmpty();
        return keinGeschoss ? [] : SelectProductsFromStoreys(alleGeschosse, linearUnitName);
    }

    /// <summary>
    /// Returns the elements contained in the selected storeys. The selection is read from the
    /// static UI.RowsSelected, which the dialog fills.
    /// </summary>
    internal static List<IIfcProduct> SelectProductsFromStoreys(IEnumerable<IIfcBuildingStorey> alleGeschosse, string linearUnitName)
    {
        List<IIfcProduct> projektprodukte = [];
        if (alleGeschosse.CountExceeds(1))
        {
            UI auswahlFensterWand = new(UI.Importauswahlthema(BamSprache.Uebersetzung(1881, "Geschoss")), false, 3);
            DataTable dttWaende = new("Storeys");
            dttWaende.Columns.Add(BamSprache.Name);
            dttWaende.Columns.Add(Melmeren.String_.ReplaceInBrackets(BamSprache.Uebersetzung(1493, "Höhenkote (m)"), linearUnitName, '(', ')', true));
            dttWaende.Columns.Add("GUID");
            foreach (IIfcBuildingStorey geschoss in alleGeschosse)
            {
                // A storey without an elevation shows NaN, so the row count stays the same as the
                // storey count.
                dttWaende.Rows.Add(geschoss.Name, geschoss.Elevation.GetValueOrDefault((IfcLengthMeasure)double.NaN), geschoss.GlobalId.Value);
            }
            auswahlFensterWand.SetTable(dttWaende);
            auswahlFensterWand.ShowDialog();
            auswahlFensterWand.Dispose();
        }
        else
        {
            // With only one storey, no dialog is shown and row 0 is chosen by writing to the
            // shared static selection.
            UI.RowsSelected = [(Melmeren.Index)0];
        }
        if (!((ReadOnlySpan<Melmeren.Index>)UI.RowsSelected).IsNullOrEmpty())
        {
            foreach (Melmeren.Index cvb in UI.RowsSelected)
            {
                // Elements are added in the order of the selected rows; a storey that is selected
                // twice adds its elements twice.
                projektprodukte.AddRange(alleGeschosse.ElementAt((int)cvb).ContainsElements.SelectMany(rel => rel.RelatedElements));
            }
        }

        return projektprodukte;
    }

    /// <summary>
    /// Replaces each element assembly in the list by its decomposed parts, in place, and returns
    /// true when the list grew.
    /// </summary>
    internal static bool ExpandElementAssemblies(List<IIfcProduct> produkte)
    {
        int anzpdukte = produkte.Count;
        // The bound only covers the original entries, so appended parts, including nested
        // assemblies, are not expanded again.
        for (int an = anzpdukte, index = 0; index < an; index++)
        {
            if (produkte[index] is IIfcElementAssembly ela)
            {
                int produktanzahlVorDemHolen = produkte.Count;
                foreach (var rela in ela.IsDecomposedBy)
                {
                    produkte.AddRange(rela.RelatedObjects.OfType<IIfcProduct>());
                }
                if (produkte.Count > produktanzahlVorDemHolen)
                {
                    // The assembly is only removed if it added parts, and the index steps back so
                    // that the element moved into its slot is checked next. Example: [A(p1, p2),
                    // W] becomes [W, p1, p2] and gives true.
                    produkte.RemoveAt(index--);
                    an--;
                }
            }
        }
        return produkte.Count > anzpdukte;
    }

    /// <summary>
    /// Returns the two endpoints of a swept disk's axis in the target unit, or an empty default
    /// when the axis is not a straight two-point line.
    /// </summary>
    internal static ListBis2<Punkt3D> DirectrixEndpoints(in Geometrieverarbeitungsnuetzlichen bogensegmentierung, in Matrix4x4 transStabLocalPlacement, in Matrix4x4 transMappedItem, IIfcSweptDiskSolid sDiscSolid)
    {
        IList<Punkt3D>? knoten = null;
        if (sDiscSolid.Directrix is IIfcPolyline cadcur)
        {
            knoten = cadcur.Points.ToPunkt3D();
        }
        else if (sDiscSolid.Directrix is IIfcIndexedPolyCurve scad)
        {
            knoten = scad.Punkte(in bogensegmentierung, out _);
        }
        else if (sDiscSolid.Directrix is IIfcCompositeCurve scad2)
        {
            // A composite curve is only accepted with exactly one segment, and its parent curve is
            // cast to a polyline; any other curve type throws here.
            if (scad2.Segments.Count > 1)
            {
                return default;
            }
            else
            {
                var segm = scad2.Segments[0];
                cadcur = (IIfcPolyline)segm.ParentCurve;
                knoten = cadcur.Points.ToPunkt3D();
            }
        }
        // Curved or multi-point axes, such as segmented arcs, have more than two points and are
        // rejected.
        if (knoten is null || knoten.Count != 2)
        {
            return default;
        }
        for (int u = 0; u < knoten.Count; u++)
        {
            knoten[u] = knoten[u].Transform_InPunkt(bogensegmentierung.Einheitenfaktor, in transStabLocalPlacement, in transMappedItem);
        }
        // Endpoints are rounded to the number of decimals of the length precision, so bars that
        // end at the same spot get identical coordinates.
        Punkt3D p0 = knoten[0].Gerundet(bogensegmentierung.LaengenmaszGenakt.AnzNkommast), p1 = knoten[1].Gerundet(bogensegmentierung.LaengenmaszGenakt.AnzNkommast);
        return new ListBis2<Punkt3D>(ref p0, ref p1);
    }

    /// <summary>
    /// Reads the diameter of one mesh direction: first the given attribute, then the property with
    /// the given name, and defaultreturn if neither parses.
    /// </summary>
    internal static double ReadMeshDiameter(IIfcReinforcingMesh bar, IfcPositiveLengthMeasure? nenndmsr, [ConstantExpected] string nenndmsrpropertyname, double defaultreturn)
    {
        if (nenndmsr is not null)
        {
            if (Zahlen_.TryParse(nenndmsr.Value.ToString(), out double stabdmsr))
            {
                return stabdmsr;
            }
        }
        if (bar is Xbim.Ifc2x3.StructuralElementsDomain.IfcReinforcingMesh ifc2x3Version)
        {
            return NennstabdmsrAusEigenschaften(ifc2x3Version.PropertySets, nenndmsrpropertyname, defaultreturn);
        }
        if (bar is Xbim.Ifc4.StructuralElementsDomain.IfcReinforcingMesh eine4erPotenz)
        {
            return NennstabdmsrAusEigenschaften(eine4erPotenz.PropertySets, nenndmsrpropertyname, defaultreturn);
        }
        return defaultreturn;
    }

    /// <summary>
    /// Brings the nominal diameter into the target unit and decides whether it or the body diameter
    /// is used. Abbruch tells the caller to drop this bar's diameter.
    /// </summary>
    internal static Vorgangssteuerung ReconcileBarDiameter(ref double nennStabdmsr, bool zieleinheitIsImperial, double unitFaktor, ref WarnungscodeIfcImport warnung, double koerperdmsr, float koerperdmsrFLT)
    {
        nennStabdmsr *= unitFaktor;
        if (!Rundstahlmasz.EqualsApprox(koerperdmsr, nennStabdmsr))
        {
            warnung = WarnungscodeIfcImport.StabdmsrStimmtMitBetonstahlkoerperNicht;
            // Body diameters of imperial bar sizes are only accepted with an imperial target; then
            // the nominal diameter becomes the matching ASTM inch size. With a metric target the
            // map stays invalid and the result is Abbruch.
            if (Rundstahlmasz.IsImperialBarDiameter(koerperdmsrFLT))
            {
                RebarMapAstmToISO imperialToIsoMap = zieleinheitIsImperial ? Rundstahlmasz.FindImperialToIsoMapOf(koerperdmsrFLT, (true, new Optional<RebarMapAstmToISO>(RebarMapAstmToISO.DefaultUngueltig))) : RebarMapAstmToISO.DefaultUngueltig;
                if (imperialToIsoMap.IsUngueltig())
                {
                    return Vorgangssteuerung.Abbruch;
                }
                nennStabdmsr = imperialToIsoMap.Dmsr.AstmZoll;
            }
            else
            {
                var isMetric = Rundstahlmasz.IsMetricBarDiameter((float)nennStabdmsr);
                // A metric body diameter replaces a non-metric nominal value. If both are
                // non-metric, the result is Abbruch; a metric nominal value is kept even when it
                // differs from the body.
                if (Rundstahlmasz.IsMetricBarDiameter(koerperdmsrFLT) && !isMetric)
                {
                    nennStabdmsr = koerperdmsr;
                }
                else if (!isMetric)
                {
                    return Vorgangssteuerung.Abbruch;
                }
            }
        }
        return Vorgangssteuerung.Fortsetzen;
    }

    /// <summary>
    /// Describes an extrusion's profile as an oriented rectangle together with the placement's
    /// rotation in the XY plane. Profiles that are neither rectangles nor parallel-sided polygons
    /// give an empty result, and the out matrix is then left uninitialized.
    /// </summary>
    internal static Optional<(OrientRechteck ausEckenundXyzRed0, Winkel<double> inklinationrad)> GetExtrusionOrientedRect(IIfcExtrudedAreaSolid extrusion, IIfcObjectPlacement _objectPlacement, out Matrix4x4 gesamtplacement, bool isLoch = false)
    {
        Unsafe.SkipInit(out gesamtplacement);
        OrientRechteck reck;
        // An arbitrary profile counts as a rectangle when its outline forms pairs of parallel
        // sides within a tolerance of 0.001.
        if (extrusion.SweptArea is IIfcArbitraryClosedProfileDef arbAccDef && GleichorientierteParallelen.TryPolygon(arbAccDef.OuterCurve.Punkte(out _).ToPunktArray(), out GleichorientierteParallelen parallelenRed2punkt, 0.001, Vorzeichen.Unbestimmt))
        {
            reck = new(ref parallelenRed2punkt);
        }
        else
        {
            if (extrusion.SweptArea is not IIfcRectangleProfileDef recDef)
            {
                return default;
            }
            Punkt p = recDef.Position.Location.ToPunkt();
            // The direction is read through the IFC4 placement class, so any other placement type
            // throws an InvalidCastException here.
            Vektor3D richtung = ((Xbim.Ifc4.GeometryResource.IfcAxis2Placement)recDef.Position).P[0].ToVektor3D();
            reck = new(ref p, (double)recDef.XDim, (double)recDef.YDim, richtung.InklinationRadAufEbeneXY(), true);
        }
        gesamtplacement = _objectPlacement.ToMatrix3D().ToMatrix4x4();
        return (reck, new Winkel<double>(Winkel.NormalisierterRad(Matrix4x4.DrehwinkelAufEbeneXY(ref gesamtplacement))));
    }

    /// <summary>
    /// Does the per-face plane and layout step of Plattenkoerper for a list of faces, reusing one
    /// stack buffer sized to the largest face.
    /// </summary>
    internal static (Melmeren.Ebene layoutebene, Matrix2x3 ansichtregiemat, Punkt[] layoutoberflaechen, double flaechengroese)[] BuildLayoutData(List<Punkt3D[]> oberflaechen, in Matrix4x4 transformAufGKS, double einheitenfaktor)
    {
        Span<Punkt3D> punktBasis3d = stackalloc Punkt3D[oberflaechen.MaxValueBy(oberflaeche => oberflaeche.Length, 0)];
        Matrix4x4 transXtrusion = transformAufGKS.MultiplyBy(einheitenfaktor, out _);
        var layoutdaten = new (Melmeren.Ebene layoutebene, Matrix2x3 ansichtregiemat, Punkt[] layoutoberflaechen, double flaechengroese)[oberflaechen.Count];
        for (int u = 0; u < oberflaechen.Count; u++)
        {
            Span<Punkt3D> sp3dPunkt3d = punktBasis3d.CopyFrom(oberflaechen[u]);
            transXtrusion.Transformiere(sp3dPunkt3d);
            Melmeren.Ebene ebene = new Dreieck3D(sp3dPunkt3d).Ebene();
            Winkel<double> winkTrans = new(transformAufGKS.DrehwinkelAufEbeneXY());
            layoutdaten[u] = LayoutImAnsichtskoordsys(sp3dPunkt3d, winkTrans) with { Item1 = ebene };
        }
        return layoutdaten;
    }
    #endregion Umweltperipherie
}
