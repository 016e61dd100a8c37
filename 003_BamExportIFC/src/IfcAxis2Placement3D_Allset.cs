/*
 * Bundles one IFC point and three directions into one immutable value with value-based equality.
 */
using GeometryGym.Ifc;

namespace BamExportIFC
{
    internal readonly record struct IfcAxis2Placement3D_Allset(
        IfcCartesianPoint Location,
        IfcDirection Axis,
        IfcDirection RefDirection,
        IfcDirection Derived);
}
