using System;
using System.Collections.Generic;

using GeometryGym.Ifc;

using Microsoft.CodeAnalysis;

using Melmeren;
using BauteilDaten = Melmeren.BauteilDaten;

namespace BamExportIFC
{
    /// <summary>
    /// Holds the three SI units of the model: kilogram for mass, square millimetre for area and
    /// millimetre for length.
    /// </summary>
    public record EinheitenIFC
    {
        public GeometryGym.Ifc.IfcSIUnit Masse;
        public static class Namen
        {
            /// <summary>
            /// IFC builds the kilogram from GRAM with the KILO prefix, because the kilogram has no
            /// separate unit name.
            /// </summary>
            internal const IfcSIUnitName Masse = GeometryGym.Ifc.IfcSIUnitName.GRAM;
            internal const IfcSIUnitName Flaeche = GeometryGym.Ifc.IfcSIUnitName.SQUARE_METRE;
            internal const IfcSIUnitName Laenge = GeometryGym.Ifc.IfcSIUnitName.METRE;
        }
        public static class Praefixe
        {
            internal const IfcSIPrefix Masse = GeometryGym.Ifc.IfcSIPrefix.KILO;
            /// <summary>
            /// The prefix applies to the metre before squaring, so MILLI with SQUARE_METRE means
            /// mm², and 1 m² is 1,000,000 mm².
            /// </summary>
            internal const IfcSIPrefix Flaeche = GeometryGym.Ifc.IfcSIPrefix.MILLI;
            internal const IfcSIPrefix Laenge = GeometryGym.Ifc.IfcSIPrefix.MILLI;
        }
        public GeometryGym.Ifc.IfcSIUnit Flaeche;
        public GeometryGym.Ifc.IfcSIUnit Laenge;
        public EinheitenIFC(DatabaseIfc db)
        {
            Masse = new IfcSIUnit(db, IfcUnitEnum.MASSUNIT, Praefixe.Masse, Namen.Masse);
            Flaeche = new IfcSIUnit(db, IfcUnitEnum.AREAUNIT, Praefixe.Flaeche, Namen.Flaeche);
            Laenge = new IfcSIUnit(db, IfcUnitEnum.LENGTHUNIT, Praefixe.Laenge, Namen.Laenge);
        }
        /// <summary>
        /// Yields the current field instances. The project reads them once in the BuildingdatenIFC
        /// constructor, so later reassignments are not part of the unit assignment.
        /// </summary>
        internal IEnumerable<IfcUnit> Sammlung()
        {
            yield return Masse;
            yield return Flaeche;
            yield return Laenge;

        }




    }

    /// <summary>
    /// Repräsentiert die IFC-Projektdatenbank.
    /// </summary>
    public record BuildingdatenIFC
    {
        #region Properties
        public GeometryGym.Ifc.DatabaseIfc Database;
        /// <summary>
        /// Hält das Gebäude.
        /// </summary>
        public GeometryGym.Ifc.IfcBuilding Gebaeude;
        /// <summary>
        /// Der Projekt.
        /// </summary>
        public GeometryGym.Ifc.IfcProject Projekt;
        /// <summary>
        /// Hält die Einheiten des IFC-Projekts.
        /// </summary>
        public EinheitenIFC Einheiten;
        /// <summary>
        /// Hält das im Projekt verwendete Baumaterial.
        /// </summary>
        public GeometryGym.Ifc.IfcMaterial Stahlmaterial;
        /// <summary>
        /// Hält den Polygonzug des IFC-Objektes Band.
        /// </summary>
        public readonly GeometryGym.Ifc.IfcPolyline BandQuerschnittkoord_Breite_Dicke;
        /// <summary>
        /// Hält Rot als gemeinsame Farbe aller BAM-Rollenziehbilddarstellungen.
        /// </summary>
        public readonly GeometryGym.Ifc.IfcColourRgb Rot;
        /// <summary>
        /// Hält das rote Rendering der Rollenzeihbilder als Matrialeigenschaft für visualisierende Applikationen.
        /// </summary>
        public readonly GeometryGym.Ifc.IfcSurfaceStyleRendering Rollsymbolrendering;
        /// <summary>
        /// Hält die rote Rollzeichnungsoberfläche der Rollenziehbilder.
        /// </summary>
        public readonly GeometryGym.Ifc.IfcSurfaceStyle Rollsymboloberflaeche;
        /// <summary>
        /// Der lokale Anfangsabszissenlage aller 3D-Repräsentation.
        /// </summary>
        public GeometryGym.Ifc.IfcAxis2Placement3D UrsprungAxis2Placement3D;
        /// <summary>
        /// Die globale Anfangsabszissenlage aller IFC-Objekte.
        /// </summary>
        public readonly GeometryGym.Ifc.IfcLocalPlacement Ursprungsplazierung;
        /// <summary>
        /// Hält die EAssembly/Stahlliste-Eigenschaftsmenge, die mit fast allen Bauteilkategorien in IFC kompatibel ist.
        /// </summary>
        public readonly GeometryGym.Ifc.IfcPropertySet Stahlliste;
        public readonly List<IfcPhysicalQuantity> Mengen = [];

        public readonly List<IfcLayeredItem> LayeredItems;
        #endregion
        #region Constructors
        /// <summary>
        /// Erzeugt eine einfach ausgestattete IFC-Projektdatenbank.
        /// </summary>
        /// <param name="schema">Das Release der IFC-Teilspezifikation.</param>
        /// <param name="modellsicht">Die Modellsicht der IFC-Ausgabe.</param>
        /// <param name="radians">Hält die Bekenntnis, dass Winkel im Radianmaß ausgewiesen werden.</param>
        /// <param name="projektname">Hält den Projektname, der für den gesamten IFC-Datensatz gilt.</param>
        public BuildingdatenIFC(GeometryGym.Ifc.ReleaseVersion schema, GeometryGym.Ifc.ModelView modellsicht, bool radians, string organisation, string projektname, string stahlguete, Optional<GeometryGym.Ifc.IfcGeometricRepresentationSubContext.SubContextIdentifier> factorycontext = default, List<IfcLayeredItem> _layerItems = null)
        {
            // The chained constructor passes bauteildaten?.Vollname, which can be null, so this
            // fallback also covers a missing element.
            projektname ??= "MELMEREN Project";
            // Definiert den DatabaseIfc
            Database = BamExportIFC.Dateischreiber.GenerateDatabase(schema:schema, modellsicht: modellsicht, radians: radians, organisation: organisation);            
            // A default Optional has no value, so the subcontext is only created when the caller
            // supplies one.
            if (factorycontext.HasValue) Database.Factory.SubContext(factorycontext.Value);

            // Fügt annahmegemäß ein Gebäude in der Baustelle ein. Ordnung 1, "IfcSite" nicht!
            Gebaeude = new GeometryGym.Ifc.IfcBuilding(Database, projektname);
            Gebaeude.AddComment("definiert das Standardgebäude (je nach Bedarf als minimales Raumelement). ");
            // Hält die Modelleinheiten global fest.
            Einheiten = new(Database);
            // Verwendetes Baumaterial, mit Detailtiefe....
            Stahlmaterial = Modellersteller.SetzeMaterial(Gebaeude, stahlguete);
            // IFC-Erstausgabe, oberste Einheit der Planungsstruktur...
            Projekt = new GeometryGym.Ifc.IfcProject(Gebaeude, projektname, new GeometryGym.Ifc.IfcUnitAssignment(Einheiten.Sammlung()))
            {
                // A new Guid is drawn on every construction, so repeated exports of the same
                // element give different project ids.
                Guid = Guid.NewGuid()
            };

            // Fertigt den Ursprungspolygonzug mit Endpunkt, Abstandspunkt, Produktionsdicken.
            BandQuerschnittkoord_Breite_Dicke = new GeometryGym.Ifc.IfcPolyline(Modellersteller.BandQuerschnittkoord_Breite_Dicke(Database));
            // Standardkenrung Rot.
            Rot = new GeometryGym.Ifc.IfcColourRgb(Database, 1, 0, 0);
            // Each style wraps the previous object, so colour, rendering and surface style must be
            // created in this order.
            Rollsymbolrendering = new GeometryGym.Ifc.IfcSurfaceStyleRendering(Rot);
            Rollsymboloberflaeche = new GeometryGym.Ifc.IfcSurfaceStyle(Rollsymbolrendering);

            // Fertigt den Ursprungsanfangsabszissenlage für globales Bezugssystem.
            UrsprungAxis2Placement3D = new GeometryGym.Ifc.IfcAxis2Placement3D(new GeometryGym.Ifc.IfcCartesianPoint(Database, 0, 0, 0));
            // Den Ursprungsbezugssystem mit globaler Platzierung fertigen.
            Ursprungsplazierung = new GeometryGym.Ifc.IfcLocalPlacement(UrsprungAxis2Placement3D);
            Stahlliste = new GeometryGym.Ifc.IfcPropertySet(Database, Melmeren.BamSprache.Uebersetzung(194, "Stahlliste"));
            // Stored as given. When no list is passed this stays null, unlike Mengen, which always
            // starts as an empty list.
            LayeredItems = _layerItems;

        }
        /// <summary>
        /// Erzeugt eine IFC-Projektdatenbank mit MELMEREN-spezifischen Merkmalen.
        /// </summary>
        public BuildingdatenIFC(GeometryGym.Ifc.ReleaseVersion schema, GeometryGym.Ifc.ModelView modellsicht, bool radians, string stahlguete, BauteilDaten bauteildaten, Optional<GeometryGym.Ifc.IfcGeometricRepresentationSubContext.SubContextIdentifier> factorycontext = default, List<IfcLayeredItem> _layerItems = null) : this(schema, modellsicht, radians, bauteildaten?.Addr.Planner.Name1, bauteildaten?.Vollname, stahlguete, factorycontext, _layerItems)
        {
            // Without bauteildaten the organisation and project name arrive as null and the
            // building gets no address.
            if (bauteildaten != null) SetzeGebaeudeanschriftAus(bauteildaten);
        }
        #endregion
        #region Methods

        /// <summary>
        /// Hält ein Behälter für alle externen Deklarationen fest.
        /// </summary>
        public GeometryGym.STEP.SET<GeometryGym.Ifc.IfcRelDeclares> RelDeclares => Projekt.Declares;

        /// <summary>
        /// Requires bauteildaten.Addr and Addr.Baustelle to be non-null. Overwrites the building
        /// name set from the project name.
        /// </summary>
        public void SetzeGebaeudeanschriftAus(BauteilDaten bauteildaten)
        {
            Gebaeude.LongName = bauteildaten.Projektvollname;
            Gebaeude.Name = bauteildaten.Projektbez;
            // Each call creates a fresh address, replacing the previous one, so repeated calls do
            // not pile up address lines.
            Gebaeude.BuildingAddress = new IfcPostalAddress(Database);
            Gebaeude.BuildingAddress.Description = bauteildaten.Addr.Baustelle.Name1;
            Gebaeude.BuildingAddress.AddressLines.Add(bauteildaten.Addr.Baustelle.Strasse);

            Gebaeude.BuildingAddress.Country = bauteildaten.Addr.Baustelle.Land;
            Gebaeude.BuildingAddress.PostalCode = bauteildaten.Addr.Baustelle.PLZ;
            Gebaeude.BuildingAddress.Town = bauteildaten.Addr.Baustelle.Ort;
        }




        #endregion

    }



}
