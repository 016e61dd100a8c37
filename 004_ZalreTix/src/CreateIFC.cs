using Xbim.Common;
using Xbim.Common.Step21;
using Xbim.Ifc;
using Xbim.Ifc4.Interfaces;
using Xbim.IO;

namespace ZalreTix;

/// <summary>
/// Builds the IFC models that <see cref="ExtractIFC"/> writes: a project with the source's units and
/// one building, and reinforcing bars made of a swept disk along a curve.
/// </summary>
internal static class CreateIFC
{
    /// <summary>A new in-memory model holding a project of that name, a copy of the units and a 3D model context.</summary>
    internal static IfcStore CreateandInitModel(string projektname, XbimSchemaVersion schema, IIfcUnitAssignment einheiten)
    {
        var model = IfcStore.Create(null, schema, XbimStoreType.InMemoryModel);
        using var txn = model.BeginTransaction("Init " + projektname);
        var projekt = model.Instances.New<Xbim.Ifc4.Kernel.IfcProject>();
        projekt.Name = projektname;
        projekt.UnitsInContext = einheiten.CloneTo(model);
        projekt.RepresentationContexts.Add(model.Instances.New<Xbim.Ifc4.RepresentationResource.IfcGeometricRepresentationContext>(k =>
        {
            k.ContextType = "Model";
            k.CoordinateSpaceDimension = 3;
            k.Precision = 1E-05;
            k.WorldCoordinateSystem = Ursprung(model);
        }));
        txn.Commit();
        return model;
    }

    /// <summary>A building at the origin, aggregated under the model's project.</summary>
    internal static Xbim.Ifc4.ProductExtension.IfcBuilding CreateIfc4Building(IfcStore model)
    {
        var gebaeude = model.Instances.New<Xbim.Ifc4.ProductExtension.IfcBuilding>(g =>
        {
            g.Name = "Building";
            g.ObjectPlacement = model.Instances.New<Xbim.Ifc4.GeometricConstraintResource.IfcLocalPlacement>(p => p.RelativePlacement = Ursprung(model));
        });
        model.Instances.New<Xbim.Ifc4.Kernel.IfcRelAggregates>(r =>
        {
            r.RelatingObject = model.Instances.FirstOrDefault<IIfcProject>();
            r.RelatedObjects.Add(gebaeude);
        });
        return gebaeude;
    }

    /// <summary>
    /// A reinforcing bar in the map's target model: a swept disk of the nominal diameter along the
    /// curve, as its body representation, placed by <paramref name="platzierung"/> (none: at the origin).
    /// </summary>
    internal static IIfcReinforcingBar CreateRebar(XbimInstanceHandleMap map, IIfcCurve directrix, double nenndurchmesser, IfcReinforcingBarSurfaceEnum oberflaeche, IIfcLocalPlacement? platzierung = null)
    {
        IModel model = map.ToModel;
        var koerper = model.Instances.New<Xbim.Ifc4.GeometricModelResource.IfcSweptDiskSolid>(k =>
        {
            k.Directrix = directrix;
            k.Radius = nenndurchmesser / 2d;
        });
        var darstellung = model.Instances.New<Xbim.Ifc4.RepresentationResource.IfcShapeRepresentation>(d =>
        {
            d.ContextOfItems = model.Instances.FirstOrDefault<IIfcGeometricRepresentationContext>();
            d.RepresentationIdentifier = "Body";
            d.RepresentationType = "AdvancedSweptSolid";
            d.Items.Add(koerper);
        });
        var form = model.Instances.New<Xbim.Ifc4.RepresentationResource.IfcProductDefinitionShape>(f => f.Representations.Add(darstellung));
        return model.Instances.New<Xbim.Ifc4.StructuralElementsDomain.IfcReinforcingBar>(stab =>
        {
            stab.Name = "Rebar";
            stab.NominalDiameter = nenndurchmesser;
            stab.BarSurface = oberflaeche;
            stab.Representation = form;
            stab.ObjectPlacement = platzierung ?? model.Instances.New<Xbim.Ifc4.GeometricConstraintResource.IfcLocalPlacement>(p => p.RelativePlacement = Ursprung(model));
        });
    }

    private static IIfcAxis2Placement3D Ursprung(IModel model)
        => model.Instances.New<Xbim.Ifc4.GeometryResource.IfcAxis2Placement3D>(a => a.Location = model.NewIfcCartesianPoint(0d, 0d, 0d));
}
