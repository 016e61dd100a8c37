/*
 * Splits the reinforcing bars of an IFC model by MELMEREN suitability and writes the results as
 * new IFC files next to the source. The path-based entry checks the schema, opens the file and
 * hands the store to the store-based overload. That overload creates two Ifc4 models that share
 * the source unit assignment, gives each one building, fills both in one pass over the bars and
 * saves them under suffixed names. AddSplitRebars splits a single bar, using
 * EinzellinieSegmenteExtrahieren for composite directrices and FindAnchorPoints with
 * OverlapsAnchor for polylines. Two further routines work without splitting: one saves a copy that
 * leaves out bars with a long enough straight run, the other deletes bars with unsuitable
 * swept-disk directrices from a user-chosen file.
 */
using Melmeren;
using OneOf;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Xbim.Common;
using Xbim.Common.Step21;
using Xbim.Ifc;
using Xbim.Ifc4.Interfaces;
using Xbim.Ifc4.ProductExtension;
using Xbim.Ifc4.Kernel;
using Xbim.Ifc4.RepresentationResource;
using Xbim.IO;
using Xbim.IO.Memory;

namespace ZalreTix
{
    public static partial class ExtractIFC
    {
        internal static void NeueSchreibenOhneMelmerenGeeigneteStaebe(IfcStore model, in Geometrieverarbeitungsnuetzlichen verarbeitungsgrundlagen)
        {
            _ = Einheiten.UmrechnungsfaktorZuMM(model.Instances.OfType<IIfcUnitAssignment>().FirstOrDefault()!.GetLengthUnit().FullName);
            // The target is an in-memory store with the source schema version, so the copied
            // entities need no schema conversion.
            IfcStore exportModel = IfcStore.Create(null, model.SchemaVersion, XbimStoreType.InMemoryModel);

            // Products are copied only when the source geometry store is empty; otherwise the
            // empty export model is still saved below.
            if (model.GeometryStore.IsEmpty)
            {
                using (var txn = exportModel.BeginTransaction())
                {
                    // The map records which source entities are already copied, so entities shared
                    // by several products land in the export model once.
                    XbimInstanceHandleMap copyMap = new(model, exportModel);

                    IEnumerable<IIfcProduct> produkte = model.Instances.OfType<IIfcProduct>();
                    List<IIfcProduct> allesNurKeineNichtModulareBaehre = [];
                    
                    int minStablaenge = Melmeren.BamBauteil.MinStablaenge;

                    foreach (var product in produkte)
                    {
                        if(product is IIfcReinforcingBar reinBar)
                        {
                            // A bar is left out as soon as any straight node run has first and
                            // last node at least MinStablaenge apart; all other bars and every
                            // non-bar product are kept.
                            if(ImportIFC.GeradeStaebeKnoten(reinBar, verarbeitungsgrundlagen).Any(e => e.First().AbstandZum(e.Last()) >= minStablaenge)) 
                                continue;
                        }
                        allesNurKeineNichtModulareBaehre.Add(product);
                    }

                    exportModel.InsertCopy(allesNurKeineNichtModulareBaehre, true, map: copyMap);
                    
                    txn.Commit();
                }
            }

            // The copy goes beside the source with "Copy" before the extension, for example
            // "Slab.ifc" becomes "SlabCopy.ifc".
            var saveLocation = Path.Combine(Directory.GetParent(model.FileName)!.FullName, $"{Path.GetFileNameWithoutExtension(model.FileName)}Copy{Path.GetExtension(model.FileName)}");
            exportModel.SaveAs(saveLocation);

        }


        /// <summary>
        /// Returns the schema check's code when the schema is undefined or the check reports
        /// anything but Keiner; otherwise it returns Keiner, even if saving failed, because the
        /// overload catches save errors.
        /// </summary>
        public static FehlercodeIfcImport SepariereBewehrungNachMelmerenEignung(string dateipfad)
        {
            if (ImportIFC.Dateischema(dateipfad, out var fc) == Xbim.Common.Step21.XbimSchemaVersion.Undefined || fc != FehlercodeIfcImport.Keiner)
                return fc;
            using var store = IfcStore.Open(dateipfad);
            SepariereBewehrungNachMelmerenEignung(store, dateipfad);
            return FehlercodeIfcImport.Keiner;
        }


        /// <summary>
        /// Alle Armierung in einem Modell nach MELMEREN-Eignung in zwei Gruppen getrennt in jeweils .ifc speichern
        /// </summary>
        public static void SepariereBewehrungNachMelmerenEignung(IfcStore quellstore, string quelldateipfad)
        {
            // The first unit assignment is handed to both new models so their lengths keep the
            // source units.
            IIfcUnitAssignment quelldaten_einheiten = quellstore.Instances.OfType<IIfcUnitAssignment>().FirstOrDefault()!;
            double umrechnungsfaktorZuMM = Einheiten.UmrechnungsfaktorZuMM(quelldaten_einheiten.GetLengthUnit().FullName);

            using var melmeren_Ifc = CreateIFC.CreateandInitModel("MELMEREN Bars", Xbim.Common.Step21.XbimSchemaVersion.Ifc4, quelldaten_einheiten);
            using var non_Melmeren_Ifc = CreateIFC.CreateandInitModel("Non MELMEREN Reinforcement", Xbim.Common.Step21.XbimSchemaVersion.Ifc4, quelldaten_einheiten);

            // Each model gets its own building, and every new bar is attached to it through
            // AddElement.
            IfcBuilding melmerenBuilding = CreateIFC.CreateIfc4Building(melmeren_Ifc);

            IfcBuilding nonMelmerenBuilding = CreateIFC.CreateIfc4Building(non_Melmeren_Ifc);

            // Both transactions stay open together because one MelmerenExtrahieren call writes
            // into both target models.
            using (var melmerenTxn = melmeren_Ifc.BeginTransaction("Add MELMEREN products"))
            using (var nonMelmerenTxn = non_Melmeren_Ifc.BeginTransaction("Add Non MELMEREN products"))
            {
                // One map per target lives for the whole loop and is passed to every
                // MelmerenExtrahieren call.
                XbimInstanceHandleMap melmeren_Map = new(quellstore, melmeren_Ifc);
                XbimInstanceHandleMap non_Melmeren_Map = new(quellstore, non_Melmeren_Ifc);

                foreach (var product in quellstore.Instances.OfType<IIfcProduct>())
                {
                    // Only reinforcing bars are handled; every other product appears in neither
                    // output file.
                    switch (product)
                    {
                        case IIfcReinforcingBar IfcStaequelle:
                            List<IIfcReinforcingBar> non_MelmerenStaebe;

                            // The returned bars go to the MELMEREN building. The out list, filled by
                            // the same call, goes to the other building.
                            foreach (var staebe in MelmerenExtrahieren(IfcStaequelle, melmeren_Map, out non_MelmerenStaebe, non_Melmeren_Map))
                            {
                                // AddElement takes the Ifc4 IfcProduct class, so the returned bars
                                // must be Ifc4 entity instances.
                                var inst = (IfcProduct)staebe;
                                melmerenBuilding.AddElement(inst);
                            }

                            foreach (var staebe in non_MelmerenStaebe)
                            {
                                var inst = (IfcProduct)staebe;
                                nonMelmerenBuilding.AddElement(inst);
                            }

                            break;
                    }
                }

                melmerenTxn.Commit();
                nonMelmerenTxn.Commit();
            }

            // Save errors are shown in a message box and not passed to the caller.
            try
            {
                Speichern(melmeren_Ifc, quelldateipfad, non_Melmeren_Ifc);
            }
            catch (Exception ex)
            {
                _ = MessageBox.Show(ex.Message, "ExtractIFC.SepariereBewehrungNachMelmerenEignung");
            }

            static void Speichern(IfcStore melmerenStore, string dt, IfcStore nbbStore)
            {
                ReadOnlySpan<char> quelle = dt;
                DirectoryInfo parent = Directory.GetParent(dt)!;
                ReadOnlySpan<char> filenameWoExt = Path.GetFileNameWithoutExtension(quelle);
                ReadOnlySpan<char> Extension = Path.GetExtension(quelle);
                // The buffer is sized for the longer suffix so that it can hold either name. For
                // example, "Slab.ifc" yields "Slab_MELMEREN.ifc" and "Slab_Non MELMEREN
                // Reinforcement.ifc".
                Span<char> sp = stackalloc char[filenameWoExt.Length + "_Non MELMEREN Reinforcement".Length + Extension.Length];
                // Both names are written into the same buffer in turn; Path.Join returns a new
                // string, so the second write leaves dateipfad_1 unchanged.
                string dateipfad_1 = Path.Join(parent.FullName.AsSpan(), sp.CopyFrom(filenameWoExt, "_MELMEREN".AsSpan(), Extension));
                string dateipfad_2 = Path.Join(parent.FullName.AsSpan(), sp.CopyFrom(filenameWoExt, "_Non MELMEREN Reinforcement".AsSpan(), Extension));
                // Results from an earlier run are deleted first, so each run replaces both files.
                if (File.Exists(dateipfad_1))
                    File.Delete(dateipfad_1);
                if (File.Exists(dateipfad_2))
                    File.Delete(dateipfad_2);
                melmerenStore.SaveAs(dateipfad_1, StorageType.Ifc);
                nbbStore.SaveAs(dateipfad_2, StorageType.Ifc);
            }
        }


        /// <summary>
        /// Nichtmehr geeignete Stäbe entfernen
        /// </summary>
        [Experimental("xx")]
        public static void MelmerenNichtgeeignetenLoesche()
        {

            // A composite directrix with more than one segment, or a polyline with more than two
            // points, counts as unsuitable. Any other directrix never does.
            bool FuerMelmerenNichtgeeignet(IIfcSweptDiskSolid sDiscSolid)
            {
                if(sDiscSolid.Directrix is IIfcCompositeCurve ifcCompCurve)
                {
                    if (ifcCompCurve.Segments.Count > 1)
                        return true;
                }
                else
                {
                    if(sDiscSolid.Directrix is IIfcPolyline polyline)
                    {
                        if (polyline.Points.Count > 2)
                            return true;
                    }
                }
                return false;
            }

            // File selection, loading and saving all run inside the try, and any error ends in a
            // message box.
            try
            {
                string? dateiname = WinExplorer.BenutzerDateipfadauswahl("IFC (*.ifc)|*.ifc", "Select IFC file");
                if (dateiname == null)
                    return;

                using var store = IfcStore.Open(dateiname);
                using (var txn = store.BeginTransaction("Delete the door"))
                {
                    // ToList takes a snapshot, so deleting products inside the loop does not
                    // change the collection being enumerated.
                    var wnisbs = store.Instances.OfType<IIfcProduct>().ToList();
                    foreach (var product in wnisbs)
                    {
                        if (product is IIfcReinforcingBar IfcStabGruppeQuelle)
                        {
                            // A scale of 1 keeps source units; the suitability test only counts
                            // segments and points, so scale has no effect on it.
                            IEnumerable<IIfcRepresentationItem> ifcStabQuellen = ImportIFC.Stabdarstellungen(IfcStabGruppeQuelle, 1d, out _);

                            // IIfcSweptDiskSolid vs IIfcExtrudedAreaSolid
                            OneOf<IIfcSweptDiskSolid, IIfcExtrudedAreaSolid> restoff;

                            foreach (var stabquelle in ifcStabQuellen)
                            {
                                // Extruded-area bodies pass this test untouched; only swept-disk
                                // bodies can cause a deletion.
                                restoff = ImportIFC.Betonstahlkoerper(stabquelle, out Matrix4x4 translMat, 1d);
                                if (restoff.Value is IIfcSweptDiskSolid sDiscSolid)
                                {
                                    if (FuerMelmerenNichtgeeignet(sDiscSolid))
                                    {
                                        store.Delete(product);
                                        // The break stops at the first unsuitable body, so a bar
                                        // is deleted once even if several of its bodies fail.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    txn.Commit();
                    string go = dateiname;
                    // go is passed by reference, so SaveAs uses whatever name
                    // DateinameAnpassenWennVorhanden leaves in it.
                    SystempfadMgr.DateinameAnpassenWennVorhanden(ref go);
                    store.SaveAs(go);
                }
            }
            catch (Exception ex)
            {
                _ = MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// With several segments, GetMelmerenStaebe picks the single pieces and puts the rest in
        /// the out list; with one segment that segment is returned as is and the out list stays
        /// empty, and Segments[0] requires at least one segment.
        /// </summary>
        internal static List<IIfcCompositeCurveSegment> EinzellinieSegmenteExtrahieren(IIfcCompositeCurve ifcCompCurve, out List<IIfcCompositeCurveSegment> nichtMelmerenSegmente)
        {
            nichtMelmerenSegmente = [];
            List<IIfcCompositeCurveSegment> neueS = [];
            if (ifcCompCurve.Segments.Count > 1)
                neueS.AddRange(ifcCompCurve.Segments.GetMelmerenStaebe(1, out nichtMelmerenSegmente));
            else
                neueS.Add(ifcCompCurve.Segments[0]);
            return neueS;
        }

        /// <summary>
        /// Finds the longest one-step segment, a straight piece between consecutive points, and
        /// returns the ranges before and after it, each with an extra point for the anchorage.
        /// Example: segments (0,1), (1,2), (2,4) where only (0,1) and (1,2) span one step and
        /// measure 300 and 800; i = 1 wins, giving range (0,1) marked Obergrenze and range (2,4)
        /// marked Untergrenze. Without any one-step segment the list is empty.
        /// </summary>
        internal static List<(Indexfolge Segment, (IIfcCartesianPoint, Ablaufgrenze) Knotengrenzwert)> FindAnchorPoints(List<Indexfolge> segmente, Span<Punkt3D> poly, IModel model, double sweptDiskSolidDmsr)
        {
            // -1 means no one-step segment has been found yet.
            Melmeren.Index segIndexLaengstesSegment = -1;
            double bisherigesLaengstesSegment = 0;
            List<(Indexfolge, (IIfcCartesianPoint, Ablaufgrenze))> restkurven = [];

            for (int i = 0; i < segmente.Count; i++)
            {
                var segment = segmente[i];
                if (segment.End - segment.Start == 1)
                {
                    double temp = Punkte_.Gesamtstreckenlaenge(poly.Slice((int)segment.Start, segment.Count()));
                    if (segIndexLaengstesSegment.Ungueltig())
                    {
                        segIndexLaengstesSegment = i;
                        bisherigesLaengstesSegment = temp;
                    }
                    else if (temp > bisherigesLaengstesSegment)
                    {
                        bisherigesLaengstesSegment = temp;
                        segIndexLaengstesSegment = i;
                    }
                }
            }

            if (segIndexLaengstesSegment.IsValid())
            {
                var liniendirectrix = new Linie3D(ref poly[(int)segmente[segIndexLaengstesSegment].Start], ref poly[(int)segmente[segIndexLaengstesSegment].End]);
                var einheitsvektor = liniendirectrix.ToVektor().Normiert();
                var segment = segmente[(int)segIndexLaengstesSegment];
                // The anchorage length comes from Eurocode2.CircaVerankerungslaenge for the
                // swept-disk diameter, and its sign sets the direction of each extra point.
                var pt = Melmeren.Eurocode2.CircaVerankerungslaenge((float)sweptDiskSolidDmsr, Melmeren.Eurocode2.Betonguete[1], true);

                // A leading range exists only when the longest segment does not begin at point 0;
                // its extra point is derived from that segment's start with +pt.
                if (segment.Start != 0)
                    restkurven.Add((new Indexfolge(0, segment.Start), (poly[(int)segment.Start].NaechsterInEinheitsrichtung(ref einheitsvektor, pt).ToIfcCartesianPt(model), Ablaufgrenze.Obergrenze)));

                // A trailing range exists only when the segment does not end at the last point;
                // its extra point is derived from the segment's end with -pt.
                if(segment.End != poly.LastIndex())
                    restkurven.Add((new Indexfolge(segment.End, poly.LastIndex()), (poly[(int)segment.End].NaechsterInEinheitsrichtung(ref einheitsvektor, -pt).ToIfcCartesianPt(model), Ablaufgrenze.Untergrenze)));
            }
            return restkurven;
        }

        /// <summary>
        /// Returns true at the first anchor range whose bounds pass Miteinschliesst against the
        /// segment's bounds; an empty list gives false.
        /// </summary>
        internal static bool OverlapsAnchor(List<(Indexfolge Segment, (IIfcCartesianPoint, Ablaufgrenze) Knotengrenzwert)> kurven, Indexfolge segment)
        {
            Grenzwerte<int> temp = segment.Grenze();
            foreach (var item in kurven)
            {
                Indexfolge itsSegment = item.Segment;
                if (itsSegment.Grenze().Miteinschliesst(ref temp))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Splits one bar's directrix: suited pieces become separate bars in the MELMEREN model, and
        /// the rest go to the other model. Every bar takes the source NominalDiameter, which must
        /// be set.
        /// </summary>
        internal static void AddSplitRebars(IIfcReinforcingBar ifcStabgruppe, XbimInstanceHandleMap melmerenMap, List<IIfcReinforcingBar> nbbgruppe, XbimInstanceHandleMap nbbMap, List<IIfcReinforcingBar> bamtecgruppe, IfcReinforcingBarSurfaceEnum barSurface, IIfcLocalPlacement melmerenPlacement, IIfcLocalPlacement nbbPlacement, IIfcSweptDiskSolid sDiscSolid)
        {
            // For composite directrices, each single segment becomes its own MELMEREN bar, and all
            // leftover segments together become one bar in the other model; neither gets a
            // placement.
            if (sDiscSolid.Directrix is IIfcCompositeCurve ifcCompCurve)
            {
                var einzelstabSegmente = ExtractIFC.EinzellinieSegmenteExtrahieren(ifcCompCurve, out List<IIfcCompositeCurveSegment> restSegmente);
                foreach (var item in einzelstabSegmente)
                    bamtecgruppe.Add(CreateIFC.CreateRebar(melmerenMap, item.ToIfcPolyline(melmerenMap.ToModel), (double)ifcStabgruppe.NominalDiameter!.Value, barSurface));

                if (restSegmente.Count > 0)
                    nbbgruppe.Add(CreateIFC.CreateRebar(nbbMap, ModelInstancesNew.NewIfcCompositeCurve(nbbMap.ToModel, restSegmente.CloneTo(nbbMap.ToModel)), (double)ifcStabgruppe.NominalDiameter!.Value, barSurface));
            }
            else if (sDiscSolid.Directrix is IIfcPolyline polyline)
            {
                // The swept-disk diameter only feeds the anchorage length; the new bars still take
                // NominalDiameter.
                double sweptDiskSolidDmsr = (double)(sDiscSolid.Radius * 2);
                var poly = polyline.Punkte(out _);
                // Anchor points are created in the non-MELMEREN model because they are inserted
                // into polylines cloned there.
                var spBiegeradien = ExtractIFC.FindAnchorPoints(poly.Kurvensegmente(), poly, nbbMap.ToModel, sweptDiskSolidDmsr);

                foreach (var segment in poly.Kurvensegmente())
                {
                    // Only one-step segments outside every anchor part become MELMEREN bars.
                    if (segment.End - segment.Start == 1 && !ExtractIFC.OverlapsAnchor(spBiegeradien, segment))
                    {
                        bamtecgruppe.Add(CreateIFC.CreateRebar(melmerenMap, polyline.CloneTo(melmerenMap.ToModel, segment), (double)ifcStabgruppe.NominalDiameter!.Value, barSurface, melmerenPlacement));
                    }
                }

                foreach (var item in spBiegeradien)
                {
                    Indexfolge segment = item.Segment;
                    var ergaenzungspunkt = item.Item2;

                    // Ranges spanning one step or less add nothing to the non-MELMEREN group.
                    if (segment.End - segment.Start > 1)
                    {
                        IIfcPolyline pl = polyline.CloneTo(nbbMap.ToModel, segment);
                        // The anchor point is inserted into the cloned polyline at the position
                        // that Item2 selects.
                        pl.Points.Insert(ergaenzungspunkt.Item2, ergaenzungspunkt.Item1);
                        nbbgruppe.Add(CreateIFC.CreateRebar(nbbMap, pl, (double)ifcStabgruppe.NominalDiameter!.Value, barSurface, nbbPlacement));
                    }
                }
            }
        }
    }
}
