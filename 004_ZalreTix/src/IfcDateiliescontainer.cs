/*
 * Collects the results of reading an IFC model through the Xbim library: concrete bodies built
 * from slabs, walls or other contained products, openings attached to those bodies, reinforcing
 * bars and meshes sorted into four layer containers, and grid axes as plan lines. The importer
 * calls the adding methods on one instance, and they all share the Bauteile list: openings are
 * matched against the bodies already present, and the reinforcement plane is looked up with those
 * bodies as input. Problems are recorded instead of thrown. Error codes become flags and warning
 * codes become counters, both indexed by the enum value. A Vorgangssteuerung result tells the
 * caller whether to go on.
 */
using Melmeren;
using Index = Melmeren.Index;
using Xbim.Ifc;
using Xbim.Ifc4.Interfaces;
using static ZalreTix.IfcMaterialMgmt;

namespace ZalreTix;

public sealed class IfcDateiliescontainer
{
    /// <summary>
    /// Index of the body with the largest outline among Bauteile. It starts invalid and is
    /// recomputed after slabs or walls are added; Clear does not reset it.
    /// </summary>
    public Index GroessterAusennmriss { get; internal set; } = Index.DefaultUngueltig();
    /// <summary>
    /// Four reinforcement containers created with the numbers 1 to 4. Clear empties them but keeps
    /// the same instances.
    /// </summary>
    public Lagencontainer<Bewehrungcontainer> Bewehrungen;
    public List<Bauteilkoerper> Bauteile;
    /// <summary>
    /// One flag per FehlercodeIfcImport value, set to true when that error occurs and indexed by
    /// casting the code to int.
    /// </summary>
    public bool[] Fehlercodeauftretungen;
    /// <summary>
    /// Occurrence counts per WarnungscodeIfcImport value. They are raised through Setze or directly
    /// by the reading methods, which receive this array.
    /// </summary>
    public ushort[] WarnungscodeVorkommen;
    public string Info;
    public List<Beschreibungssatz<Linie>> Raster;
    /// <summary>From the file's length unit to the target unit (set once the units are read).</summary>
    public Laengeneinheitenpaar Importeinheitenroute { get; internal set; }
    public IfcDateiliescontainer()
    {
        Bauteile = [];
        Raster = [];
        Info = string.Empty;
        // Sizing by the number of enum values supports the (int) indexing only while every code's
        // value is below that count.
        Fehlercodeauftretungen = new bool[Enum.GetValues<FehlercodeIfcImport>().Length];
        WarnungscodeVorkommen = new ushort[Enum_.GetValues<WarnungscodeIfcImport>().Length];
        Bewehrungen = new(new Bewehrungcontainer(1), new Bewehrungcontainer(2), new Bewehrungcontainer(3), new Bewehrungcontainer(4));
    }
    /// <summary>
    /// Empties all collected data for reuse while keeping the arrays and containers.
    /// GroessterAusennmriss and Importeinheitenroute keep their values.
    /// </summary>
    public void Clear()
    {
        Bauteile?.Clear();
        Raster?.Clear();
        Info = string.Empty;
        Array.Clear(Fehlercodeauftretungen);
        Array.Clear(WarnungscodeVorkommen);
        if (Bewehrungen is not null)
        {
            foreach (Bewehrungcontainer container in Bewehrungen.EnumeratFrom0())
            {
                container?.Clear();
            }
        }
    }
    /// <summary>
    /// Gives the hole to the first body, in Bauteile order, whose outer outline fully contains it.
    /// A hole that lies inside no body is dropped without a warning.
    /// </summary>
    internal void LochHinzufuegen(Polygon loch, PlattenbezogenesMasz<float, double> lochOKbezug)
    {
        foreach (var bauteil in Bauteile)
        {
            if (loch.IsVoelligIm(bauteil.Aussenumriss, out _))
            {
                bauteil.LochHinzufuegen(loch, lochOKbezug);
                return;
            }
        }
    }
    /// <summary>
    /// Reads each opening element and passes it to LochHinzufuegen. When reading fails or yields no
    /// polygon, only the warning is counted, the error flag stays unset, and the loop goes on with
    /// the next opening.
    /// </summary>
    internal void Hinzufuege(IEnumerable<IIfcOpeningElement> loecher, in Geometrieverarbeitungsnuetzlichen verarbeitungsgrundlagen)
    {
        foreach (var loch in loecher)
        {
            var (loechre, lochOKbezug) = ImportIFC.Lochdaten(loch, verarbeitungsgrundlagen, out var warnung, out var fehler);
            if (fehler == FehlercodeIfcImport.Keiner && loechre is not null)
            {
                LochHinzufuegen(loechre, lochOKbezug);
            }
            else
            {
                Setze(warnung);
            }
        }
    }
    /// <summary>
    /// Builds bodies from slabs, or from the contained elements when no slab is found. An empty
    /// elementeImGeschoss means the whole model is searched. Openings already cut into a slab are
    /// collected in loecherBereitsInBetonplatten, so the final pass over all openings attaches only
    /// the rest to their containing body. The first body error sets its flag and returns Abbruch,
    /// and bodies added before it stay in Bauteile.
    /// </summary>
    internal Vorgangssteuerung HinzufuegePlatten(IfcStore model, bool imperial, in Geometrieverarbeitungsnuetzlichen verarbeitungsgrundlagen, List<IIfcProduct> elementeImGeschoss)
    {
        var betonplatten = elementeImGeschoss.Count == 0 ? model.Instances.OfType<IIfcSlab>() : elementeImGeschoss.OfType<IIfcSlab>();
        // Skip(1).Any() is true for two or more slabs without counting them all.
        if (betonplatten.Skip(1).Any())
        {
            Setze(WarnungscodeIfcImport.MehrereBauteile);
        }
        // All layer sets of the model are loaded once and handed to each body build, where
        // GetLayerSetThickness searches them for the product's thickness.
        var materialLayerSets = (model.Instances.OfType<IIfcMaterialLayerSet>()?.ToArray()) ?? [];
        List<IIfcElement> loecherBereitsInBetonplatten = [];
        var bauteile = Bauteile;
        if (!betonplatten.Any()) // falls keine Platten gefunden werden
        {
            // suche alle Koerper
            var beton = elementeImGeschoss.Count == 0 ? model.Instances.OfType<IIfcRelContainedInSpatialStructure>() : elementeImGeschoss.OfType<IIfcRelContainedInSpatialStructure>();
            if (!beton.Any())
            {
                Setze(WarnungscodeIfcImport.KeinBauteil);
            }
            else
            {
                foreach (var item in beton)
                {
                    bauteile.EnsureCapacityToAdd(item.RelatedElements.Count);
                    foreach (var knr in item.RelatedElements)
                    {
                        var betonkoerper = BuildComponentFromProduct(knr, verarbeitungsgrundlagen, out var warnungsart, out var fehlerart, materialLayerSets);
                        Setze(warnungsart);
                        if (fehlerart != FehlercodeIfcImport.Keiner)
                        {
                            // The flag is set before returning Abbruch, so the caller can see
                            // which error stopped the import.
                            Fehlercodeauftretungen[(int)fehlerart] = true;
                            return Vorgangssteuerung.Abbruch;
                        }
                        if (betonkoerper is not null)
                        {
                            // The exact grade lookup runs first. The search that ignores special
                            // characters runs only when that lookup returns null.
                            betonkoerper.BetonMaterial = Betonguete(knr, imperial) ?? SucheBetonguete_SonderzeichenIgnorieren(knr); ;
                            bauteile.Add(betonkoerper);
                        }
                    }
                }
            }
        }
        else
        {
            // Count() runs the slab query once more just to reserve capacity.
            bauteile.EnsureCapacityToAdd(betonplatten.Count());
            foreach (var item in betonplatten) // arbeite jede Betonplatte durch
            {
                // Holes found through the slab's own openings are added to this body and recorded
                // in loecherBereitsInBetonplatten.
                var betonkoerper = BuildSlabComponent(item, verarbeitungsgrundlagen, out var warnungsart, out var fehlerart, ref loecherBereitsInBetonplatten, materialLayerSets);
                Setze(warnungsart);
                if (fehlerart != FehlercodeIfcImport.Keiner)
                {
                    Fehlercodeauftretungen[(int)fehlerart] = true;
                    return Vorgangssteuerung.Abbruch;
                }
                if (betonkoerper is not null)
                {
                    betonkoerper.BetonMaterial = Betonguete(item, imperial) ?? SucheBetonguete_SonderzeichenIgnorieren(item); ;
                    bauteile.Add(betonkoerper);
                }
            }
        }
        // Computed after all bodies are in, so the index refers to the final Bauteile list.
        GroessterAusennmriss = bauteile.IndexGroessterAusennmriss();
        var loecher = elementeImGeschoss.Count == 0 ? model.Instances.OfType<IIfcOpeningElement>().ToList() : (elementeImGeschoss?.OfType<IIfcOpeningElement>()?.ToList() ?? []);
        if (!loecher.IsNullOrEmpty())
        {
            // Openings already attached by BuildSlabComponent are removed by reference match, so
            // each one is added only once.
            _ = loecher.RemoveWhere(loecherBereitsInBetonplatten.Contains);
            Hinzufuege(loecher, verarbeitungsgrundlagen);
        }
        return Vorgangssteuerung.Weiter;
    }
    /// <summary>
    /// Adds a body for each selected wall and skips walls whose body cannot be built, without a
    /// warning. KeinBauteil is counted only if Bauteile is still empty afterwards, and that count
    /// includes bodies from earlier calls.
    /// </summary>
    internal Vorgangssteuerung HinzufuegeIfcWalls(IfcStore model, double unitFaktor, bool imperial, IReadOnlyList<IIfcProduct> elementeImGeschoss)
    {
        var bauteile = Bauteile;
        foreach (var wnd in ImportIFC.AusgewaehlteWaende(model, elementeImGeschoss, true))
        {
            var betonkoerper = ImportIFC.Wandkoerper(wnd, unitFaktor);
            if (betonkoerper is not null)
            {
                betonkoerper.BetonMaterial = Betonguete(wnd, imperial) ?? SucheBetonguete_SonderzeichenIgnorieren(wnd); ;
                bauteile.Add(betonkoerper);
            }
        }
        GroessterAusennmriss = bauteile.IndexGroessterAusennmriss();
        if (bauteile.Count == 0)
        {
            Setze(WarnungscodeIfcImport.KeinBauteil);
        }
        return Vorgangssteuerung.Weiter;
    }
    /// <summary>
    /// Reads loose bars first and meshes second, then builds the reinforcement from both together.
    /// Mesh groups continue the numbering where the bars stopped: three bars use indices 0, 1 and
    /// 2, nxtStabgruppenindex is then 3, and the first mesh takes 3 and 4. An error in either step
    /// sets its flag and returns before anything is built.
    /// </summary>
    internal void Hinzufuege(IEnumerable<IIfcReinforcingBar> rebars, Importeinstellungen einstellungen, in Geometrieverarbeitungsnuetzlichen verarbeitungsgrundlagen, IEnumerable<IIfcReinforcingMesh> matten = null)
    {
        matten ??= [];
        if (!rebars.Any() && !matten.Any())
            return;

        Bauteile ??= [];
        // The plane is looked up from the bars and the existing bodies. It is looked up again from
        // the meshes only if that gives an invalid plane and meshes exist.
        var ebene = einstellungen.VorhandeneEbeneOr(Bauteile.AsReadOnlySpan(), rebars, verarbeitungsgrundlagen);
        if (ebene.IsUngueltig() && matten.Any())
        {
            ebene = einstellungen.VorhandeneEbeneOr(Bauteile.AsReadOnlySpan(), matten, verarbeitungsgrundlagen);
        }
        // The steel grade comes from the bars. The meshes are asked only when that call returns an
        // empty result.
        if (IfcMaterialMgmt.SetzeStahlguete(this, rebars).AsSpan().IsEmpty && matten.Any())
        {
            _ = IfcMaterialMgmt.SetzeStahlguete(this, matten);
        }
        // When AufPlaneSetzen is off, a default-constructed matrix is passed instead of the
        // transformation onto the XY plane.
        var bewher = ReadRebarBars(
            rebars,
            einstellungen.ZieleinheitImperial,
            verarbeitungsgrundlagen, einstellungen.Stabdmsrn,
            einstellungen.AufPlaneSetzen.Ausfuehren ? ebene.TransformationsAufEbeneXY() :
            new(),
            out var stabgruppen,
            out var fehlercode,
            WarnungscodeVorkommen,
            out var nxtStabgruppenindex);
        if (fehlercode != FehlercodeIfcImport.Keiner)
        {
            Fehlercodeauftretungen[(int)fehlercode] = true;
            return;
        }
        var mat = BewehrungAuslesen_Matten(
            matten,
            einstellungen.ZieleinheitImperial,
            verarbeitungsgrundlagen,
            einstellungen.Stabdmsrn,
            einstellungen.AufPlaneSetzen.Ausfuehren ? ebene.TransformationsAufEbeneXY() :
            new(),
            out var stabgruppenTEMP,
            out fehlercode,
            WarnungscodeVorkommen,
            nxtStabgruppenindex);
        if (fehlercode != FehlercodeIfcImport.Keiner)
        {
            Fehlercodeauftretungen[(int)fehlercode] = true;
            return;
        }
        // Mesh bars and mesh groups are appended after the bar results, so both lists keep the
        // same order.
        bewher.AddRange(mat);
        stabgruppen.AddRange(stabgruppenTEMP);
        IfcMaterialMgmt.BewehrungenAnfertigen(this, stabgruppen, bewher, einstellungen.Lagengruppierungsverfahren, einstellungen.AuszurichtendesStabquermaszInZieleinheit);
    }
    /// <summary>
    /// Keiner is never counted, so callers can pass any result code without checking it first.
    /// </summary>
    internal void Setze(WarnungscodeIfcImport warnung)
    {
        if (warnung != WarnungscodeIfcImport.Keiner)
        {
            WarnungscodeVorkommen[(int)warnung]++;
        }
    }
    /// <summary>
    /// Reads only meshes, with group numbering starting at the default index, builds the
    /// reinforcement and returns the mesh bars. For empty input it returns an empty list and an
    /// empty stabgruppen.
    /// </summary>
    internal List<Bewehrungshoehe<OrthoStab>> Hinzufuege(IEnumerable<IIfcReinforcingMesh> matten, Importeinstellungen einstellungen, in Geometrieverarbeitungsnuetzlichen verarbeitungsgrundlagen, out List<Bewehrungshoehe<BamStabgruppe>> stabgruppen)
    {
        stabgruppen = [];
        if (!matten.Any()) return [];
        Bauteile ??= [];
        var ebene = einstellungen.VorhandeneEbeneOr(Bauteile.AsReadOnlySpan(), matten, verarbeitungsgrundlagen);
        _ = IfcMaterialMgmt.SetzeStahlguete(this, matten);
        var mat = BewehrungAuslesen_Matten(
            matten,
            einstellungen.ZieleinheitImperial,
            verarbeitungsgrundlagen,
            einstellungen.Stabdmsrn,
            einstellungen.AufPlaneSetzen.Ausfuehren ? ebene.TransformationsAufEbeneXY() :
            new(),
            out stabgruppen,
            out var fehlercode,
            WarnungscodeVorkommen);
        if (fehlercode != FehlercodeIfcImport.Keiner)
        {
            Fehlercodeauftretungen[(int)fehlercode] = true;
            return [];
        }
        BewehrungenAnfertigen(this, stabgruppen, mat, einstellungen.Lagengruppierungsverfahren, einstellungen.AuszurichtendesStabquermaszInZieleinheit);
        return mat;
    }
    /// <summary>
    /// Splits the bars of each mesh into two directions. The first bar with axis nodes sets the
    /// reference direction; bars whose parallelism deviation from it is below 0.5 join list 0, and
    /// all others join list 1. Each list takes the diameter of its first bar, held in schnittMin or
    /// schnittMax. Every mesh then yields two groups and uses two group indices, even when a list
    /// stays empty.
    /// </summary>
    private static List<Bewehrungshoehe<OrthoStab>> BewehrungAuslesen_Matten(IEnumerable<IIfcReinforcingMesh> matten, bool zieleinheitIsImperial, in Geometrieverarbeitungsnuetzlichen verarbeitungsgrundlagen, List<float> arrayProjDurchmesser, in Matrix4x4 drehungNachEbeneXY, out List<Bewehrungshoehe<BamStabgruppe>> stabgruppen, out FehlercodeIfcImport fehler, ushort[] warnungscodeVorkommen, Index nxtStabgruppenindex = default)
    {
        stabgruppen = [];
        List<Bewehrungshoehe<OrthoStab>> matteBewehrungshoehe = [];
        fehler = FehlercodeIfcImport.Keiner;
        if (!matten.Any()) return [];
        List<Punkt3D> achsKnoten0 = new(4 * 10 + 1);
        List<Punkt3D> achsKnoten1 = new(4 * 10 + 1);
        foreach (var matte in matten)
        {
            var darst = ImportIFC.Stabdarstellungen(matte, verarbeitungsgrundlagen.Einheitenfaktor, out var stabmatloc);
            if (darst.Count is 0) continue;
            // A NaN X component marks that this mesh has no reference direction yet.
            Vektor3D bezugsrichtung = new(double.NaN, 0, 0);
            float schnittMin = 0, schnittMax = 0;
            achsKnoten0.Clear();
            achsKnoten1.Clear();
            foreach (var item in darst)
            {
                var beko = ImportIFC.Betonstahlkoerper(item, out var stablocmat, verarbeitungsgrundlagen.Einheitenfaktor);
                var achsKnoten = ImportIFC.GeraderStabKnoten(beko, verarbeitungsgrundlagen, stabmatloc, stablocmat);
                if (achsKnoten.IsEmpty) continue;
                // The direction runs from the first to the second axis node, normalized, so only
                // those two nodes decide which list the bar joins.
                var stabrichtung = achsKnoten[0].VektorZu(ref achsKnoten.AsRef(1)).Normiert();
                List<Punkt3D> nutzliste;
                // verwendeterSchnitt is a reference to schnittMin or schnittMax, so assigning it
                // below writes the diameter of the chosen list.
                ref var verwendeterSchnitt = ref schnittMin;
                if (double.IsNaN(bezugsrichtung.X))
                {
                    bezugsrichtung = stabrichtung;
                    nutzliste = achsKnoten0;
                }
                else if (Vektor3D.Parallelitaetsabweichungsgrad(stabrichtung, bezugsrichtung) < 0.5)
                {
                    nutzliste = achsKnoten0;
                }
                else
                {
                    nutzliste = achsKnoten1;
                    verwendeterSchnitt = ref schnittMax;
                }
                // Only the first bar of each list sets that list's diameter.
                if (nutzliste.Count == 0)
                {
                    verwendeterSchnitt = ImportIFC.UpdateStabdmsr(beko, ImportIFC.Koerperradius(beko, double.NaN) * 2, zieleinheitIsImperial, ref arrayProjDurchmesser, verarbeitungsgrundlagen.Einheitenfaktor, out var warnung, float.NaN, true);
                    if (float.IsNaN(verwendeterSchnitt))
                    {
                        // An underivable diameter stops reading this mesh's remaining bars. Both
                        // groups are still created from the nodes gathered so far, and the chosen
                        // list carries NaN as its diameter.
                        break;
                    }
                    if (warnung != WarnungscodeIfcImport.Keiner)
                    {
                        warnungscodeVorkommen[(int)warnung]++;
                    }
                }
                nutzliste.AddRange(achsKnoten);
            }
            ErstelleStaebe_gruppe(achsKnoten0.AsSpan(), schnittMin, nxtStabgruppenindex++, drehungNachEbeneXY, stabgruppen, matteBewehrungshoehe);
            ErstelleStaebe_gruppe(achsKnoten1.AsSpan(), schnittMax, nxtStabgruppenindex++, drehungNachEbeneXY, stabgruppen, matteBewehrungshoehe);
        }
        return matteBewehrungshoehe;
    }
    /// <summary>
    /// Turns the product's local placement, scaled by the unit factor, and the first representation
    /// of its shape into a body, passing the layer set thickness along. A missing representation
    /// returns null without a warning. Any exception is swallowed, for example a placement that is
    /// not an IIfcLocalPlacement failing the cast: the warning becomes IgnorierbarAusnahme and null
    /// is returned.
    /// </summary>
    internal static Bauteilkoerper BuildComponentFromProduct(IIfcProduct platte, in Geometrieverarbeitungsnuetzlichen verarbeitungsgrundlagen, out WarnungscodeIfcImport warnung, out FehlercodeIfcImport fehler, IIfcMaterialLayerSet[] materialLayerSets)
    {
        warnung = WarnungscodeIfcImport.Keiner;
        fehler = FehlercodeIfcImport.Keiner;
        try
        {
            var objectPlacement = PlacementMgmt.LocalTransformMat4x4((IIfcLocalPlacement)platte.ObjectPlacement, verarbeitungsgrundlagen.Einheitenfaktor);
            var repre = platte.Representation;
            if (repre is null) return null;
            var koerperRoh = ((IIfcProductDefinitionShape)repre.Representations.OwningEntity).Representations[0];
            return ImportIFC.GetBauteilkoerper(koerperRoh, objectPlacement, verarbeitungsgrundlagen, out fehler, out warnung, GetLayerSetThickness(materialLayerSets, platte, verarbeitungsgrundlagen.Einheitenfaktor));
        }
        catch
        {
            warnung = WarnungscodeIfcImport.IgnorierbarAusnahme;
        }
        return null;
    }
    /// <summary>
    /// Returns the total thickness, multiplied by unitFaktor, of the first layer set that matches.
    /// A set matches if it is the product's own set, given directly or through a layer set usage
    /// and compared by entity label, or if one of its layers uses the product's material object.
    /// For example, a total thickness of 0.25 with a factor of 1000 gives 250. If nothing matches,
    /// the result is NaN.
    /// </summary>
    internal static float GetLayerSetThickness(IIfcMaterialLayerSet[] materialLayerSets, IIfcProduct besitzer, double unitFaktor)
    {
        var gesuchtesLayerSet = besitzer.Material as IIfcMaterialLayerSet;
        if (gesuchtesLayerSet is null && besitzer.Material is IIfcMaterialLayerSetUsage verwendung)
        {
            gesuchtesLayerSet = verwendung.ForLayerSet;
        }
        for (int e = 0; e < materialLayerSets.Length; e++)
        {
            var layerSet = materialLayerSets[e];
            if (layerSet is null) continue;
            // The thickness is turned into text and parsed, so a set without a value, or with one
            // that does not parse, is skipped entirely.
            if (double.TryParse(layerSet.TotalThickness.Value?.ToString(), out var dickeRh))
            {
                if (gesuchtesLayerSet != null && layerSet.EntityLabel == gesuchtesLayerSet.EntityLabel)
                {
                    return (float)(dickeRh * unitFaktor);
                }
                foreach (var schicht in layerSet.MaterialLayers)
                {
                    if (schicht.Material == besitzer.Material)
                    {
                        return (float)(dickeRh * unitFaktor);
                    }
                }
            }
        }
        return float.NaN;
    }
    /// <summary>
    /// Builds the slab body, then cuts each opening the slab references, taking the opening element
    /// either directly or through a voiding feature. Every attached element is recorded in
    /// loecherBereitsInBetonplatten. Openings that fail to read are skipped and their warnings
    /// discarded. No openings are read when the body is null.
    /// </summary>
    internal static Bauteilkoerper BuildSlabComponent(IIfcSlab platte, in Geometrieverarbeitungsnuetzlichen verarbeitungsgrundlagen, out WarnungscodeIfcImport warnung, out FehlercodeIfcImport fehler, ref List<IIfcElement> loecherBereitsInBetonplatten, IIfcMaterialLayerSet[] materialLayerSets)
    {
        var betonkoerper = BuildComponentFromProduct(platte, verarbeitungsgrundlagen, out warnung, out fehler, materialLayerSets);

        if (betonkoerper is not null)
        {
            foreach (var c in platte.HasOpenings)
            {
                if (c.RelatedOpeningElement is IIfcOpeningElement loch)
                {
                    var (loechre, lochOKbezug) = ImportIFC.Lochdaten(loch, verarbeitungsgrundlagen, out _, out var lochfehler);
                    if (lochfehler == FehlercodeIfcImport.Keiner && loechre is not null)
                    {
                        betonkoerper.LochHinzufuegen(loechre, lochOKbezug);
                        loecherBereitsInBetonplatten.Add(loch);
                    }
                }
                else if (c.RelatedOpeningElement is IIfcVoidingFeature voiFeat)
                {
                    var lockoerper = voiFeat.VoidsElements.RelatedOpeningElement;
                    var (loechre, lochOKbezug) = ImportIFC.Lochdaten(lockoerper, verarbeitungsgrundlagen, out _, out var lochfehler);
                    if (lochfehler == FehlercodeIfcImport.Keiner && loechre is not null)
                    {
                        betonkoerper.LochHinzufuegen(loechre, lochOKbezug);
                        loecherBereitsInBetonplatten.Add(lockoerper);
                    }
                }
            }
        }
        return betonkoerper;
    }
    /// <summary>
    /// Builds one group per bar from the axis nodes of all its representations. The group index
    /// equals the bar's position, so nxtStabgruppenindex ends at the number of bars, which is the
    /// next free index.
    /// </summary>
    internal static List<Bewehrungshoehe<OrthoStab>> ReadRebarBars(IEnumerable<IIfcReinforcingBar> rebars, bool zieleinheitIsImperial, in Geometrieverarbeitungsnuetzlichen verarbeitungsgrundlagen, List<float> arrayProjDurchmesser, in Matrix4x4 drehungNachEbeneXY, out List<Bewehrungshoehe<BamStabgruppe>> stabgruppen, out FehlercodeIfcImport fehler, ushort[] warnungscodeVorkommen, out Index nxtStabgruppenindex)
    {
        stabgruppen = [];
        List<Bewehrungshoehe<OrthoStab>> bewehrungshoehen = [];
        fehler = FehlercodeIfcImport.Keiner;
        nxtStabgruppenindex = 0;
        if (!rebars.Any()) return [];
        List<Punkt3D> achsKnoten = new(4);
        foreach (IIfcReinforcingBar rebar in rebars)
        {
            var darst = ImportIFC.Stabdarstellungen(rebar, verarbeitungsgrundlagen.Einheitenfaktor, out var stabmatloc);
            float schnitt = 0;
            achsKnoten.Clear();
            foreach (var item in darst)
            {
                var beko = ImportIFC.Betonstahlkoerper(item, out var stablocmat, verarbeitungsgrundlagen.Einheitenfaktor);

                // achsKnoten stays empty until a representation yields nodes, so the diameter and
                // arrayProjDurchmesser are re-derived for each representation up to that point.
                if (achsKnoten.Count == 0 && beko.Value != null)
                {
                    // The diameter comes from Nennstabdmsr, which receives twice the body radius
                    // as its second argument.
                    schnitt = ImportIFC.UpdateStabdmsr(beko, ImportIFC.Nennstabdmsr(rebar, ImportIFC.Koerperradius(beko, double.NaN) * 2), zieleinheitIsImperial, ref arrayProjDurchmesser, verarbeitungsgrundlagen.Einheitenfaktor, out var warnung, float.NaN, false);
                    if (float.IsNaN(schnitt))
                    {
                        // An underivable diameter stops reading this bar's representations. Its
                        // group is still created, with NaN as its diameter.
                        break;
                    }
                    if (warnung != WarnungscodeIfcImport.Keiner)
                    {
                        warnungscodeVorkommen[(int)warnung]++;
                    }
                }
                var pk = ImportIFC.GeraderStabKnoten(beko, verarbeitungsgrundlagen, stabmatloc, stablocmat);
                if (!pk.IsEmpty)
                {
                    achsKnoten.AddRange(pk);
                }
            }
            ErstelleStaebe_gruppe(achsKnoten.AsSpan(), schnitt, nxtStabgruppenindex++, drehungNachEbeneXY, stabgruppen, bewehrungshoehen);
        }
        return bewehrungshoehen;
    }
    /// <summary>
    /// The axes (U, V and W) of the grids as plan lines named by their tags.
    /// </summary>
    internal void Hinzufuege(IEnumerable<IIfcGrid> raster, in Geometrieverarbeitungsnuetzlichen verarbeitungsgrundlagen)
    {
        foreach (var gitter in raster)
        {
            // Grids without a local placement are skipped.
            if (gitter.ObjectPlacement is not IIfcLocalPlacement platzierung)
                continue;
            // The axis points are in file units, so the whole placement is scaled, not only its origin.
            var objectPlacement = PlacementMgmt.Skaliert(Xbim.Ifc.Extensions.PlacementExtensions.ToMatrix3D(platzierung).ToMatrix4x4(), verarbeitungsgrundlagen.Einheitenfaktor);
            // The axes are added in the order U, V, then W.
            foreach (var achse in gitter.UAxes.Concat(gitter.VAxes).Concat(gitter.WAxes))
                AddGridAxis(achse, in objectPlacement, in verarbeitungsgrundlagen);
        }
    }
    /// <summary>
    /// Reads the axis curve as points, moves them into the model frame and projects them onto the
    /// two Cartesian axes of the plane nearest to the grid's placement plane. The first two entries
    /// of the projection form the plan line, tagged with the axis tag or null.
    /// </summary>
    private void AddGridAxis(IIfcGridAxis achse, in Matrix4x4 objectPlacement, in Geometrieverarbeitungsnuetzlichen verarbeitungsgrundlagen)
    {
        Span<Punkt3D> punkte;
        if (achse.AxisCurve is IIfcIndexedPolyCurve polycurv)
        {
            punkte = Erweiterung.Punkte(polycurv, verarbeitungsgrundlagen, out _).ArrayOrListAsSpan<Punkt3D>();
        }
        else
        {
            punkte = Erweiterung.Punkte(achse.AxisCurve, out _);
        }
        // Transformiere changes the points in place, so from here on the span holds model
        // coordinates.
        objectPlacement.Transformiere(punkte);

        var ebeneEL = objectPlacement.Spalte<Vektor3D>(0).Normiert();
        var ebeneES = objectPlacement.Spalte<Vektor3D>(1).Normiert();
        Matrix2x3 projektor = new(ebeneEL, ebeneES);
        // The projector built from the placement's first two columns is replaced by this out
        // value, so the Cartesian selector decides the projection.
        _ = ComputePlaneSelector(objectPlacement, out projektor);

        var e = projektor.ZeilenweisesDotprodukte(punkte);
        Raster.Add(new(new(e[0], e[1]), achse.AxisTag is { } tag ? (string)tag : null));
    }
    /// <summary>
    /// Builds the placement's plane from its third column and its offset, then finds the Cartesian
    /// plane closest to it by angle. It returns a 2x3 selector whose rows are the unit vectors of
    /// that plane's two axes, so multiplying a point by it keeps just those two coordinates. If the
    /// closest plane is XY, for example, the selector keeps X and Y and drops Z.
    /// </summary>
    internal static Ebene ComputePlaneSelector(in Matrix4x4 objectPlacement, out Matrix2x3 ebeneXYselektor)
    {
        Ebene repraebe = new(objectPlacement.Spalte<Vektor3D>(2), objectPlacement.Offset());
        var nachEbeneRepraIndx = Koord_Systeme.Achsenindexe(repraebe.AmWinkelnaechsteKartesischeEbene());
        var einheitsvektor0 = Vektor3D.Cartesian(nachEbeneRepraIndx.Item1);
        var einheitsvektor1 = Vektor3D.Cartesian(nachEbeneRepraIndx.Item2);
        ebeneXYselektor = new(in einheitsvektor0, in einheitsvektor1);
        return repraebe;
    }
    /// <summary>
    /// Fills the caller's buffer with one entry per inclination group: the local-to-global
    /// orientation matrix of the group's middle member, paired with the group key converted from
    /// radians to degrees. The returned span views the buffer's storage, so it is valid only until
    /// the buffer changes.
    /// </summary>
    internal static Span<(Matrix3x3, double)> CollectInclinationMatrices(List<Gruppierung<double, OrthoStab>> nachInklination, List<(Matrix3x3, double)> puffer)
    {
        puffer.EnsureCapacity(nachInklination.Count);
        puffer.Clear();
        foreach (var art in nachInklination)
        {
            var mittelStbnr = art.Mitglieder.Mittelindex();
            var matloc = art.Mitglieder[(int)mittelStbnr].OrientierungsmatLKSzuGKS();
            puffer.Add((matloc, art.Key.RadInGrad()));
        }
        return puffer.AsSpan();
    }
}
