/*
 * Extension methods that rebuild IFC4 unit, placement and curve entities inside another xBIM model
 * (`newModel`). Each new instance is created through `ModelInstancesNew`, and its attributes are
 * copied from the source. The overloads for `IIfcUnit`, `IIfcAxis2Placement` and `IIfcCurve`
 * choose the concrete clone by type test and return null for types they don't handle. Nested
 * entities such as conversion factors, dimensions, directions, positions and basis curves are
 * cloned recursively, while some values are assigned as they stand. Nothing is cached, so an
 * entity shared by several source objects becomes a separate copy for each call.
 */
using Melmeren;
using System.Collections.Generic;
using System.Linq;
using Xbim.Ifc4;
using Xbim.Ifc4.Interfaces;
using Xbim.Common;
using Xbim.Ifc4.Kernel;
namespace ZalreTix
{
    static class XbimClones
    {
        /// <summary>
        /// Builds a new dimensional exponents entity in `newModel` and copies the exponent values
        /// assigned below from the source, one attribute at a time.
        /// </summary>
        internal static IIfcDimensionalExponents CloneTo(this IIfcDimensionalExponents dimExp, IModel newModel)
        {
            IIfcDimensionalExponents newdimExp = ModelInstancesNew.NewIfcDimensionalExponents(newModel);
            newdimExp.ElectricCurrentExponent = dimExp.ElectricCurrentExponent;
            newdimExp.TimeExponent = dimExp.TimeExponent;
            newdimExp.LengthExponent = dimExp.LengthExponent;
            newdimExp.LuminousIntensityExponent = dimExp.LuminousIntensityExponent;
            newdimExp.AmountOfSubstanceExponent = dimExp.AmountOfSubstanceExponent;
            newdimExp.MassExponent = dimExp.MassExponent;
            return newdimExp;
        }
        internal static IIfcMeasureWithUnit CloneTo(this IIfcMeasureWithUnit measureWithUnit, IModel newModel)
        {
            IIfcMeasureWithUnit newMeasureWithUnit = ModelInstancesNew.NewIfcMeasureWithUnit(newModel); 
            // `UnitComponent` goes through the `IIfcUnit` dispatcher, so it becomes null when the
            // source unit is of a kind that dispatcher does not handle.
            newMeasureWithUnit.UnitComponent = measureWithUnit.UnitComponent.CloneTo(newModel);
            // The value component is assigned directly rather than cloned.
            newMeasureWithUnit.ValueComponent = measureWithUnit.ValueComponent;
            return newMeasureWithUnit;
        }
        internal static IIfcSIUnit CloneTo(this IIfcSIUnit unit, IModel newModel)
        {
            IIfcSIUnit newunit = ModelInstancesNew.NewIfcSIUnit(newModel);
            newunit.UnitType = unit.UnitType;
            newunit.Name = unit.Name;
            // `Prefix` is optional; it is unwrapped and set only when present, so a source without
            // a prefix yields a clone without one.
            if (unit.Prefix != null)
                newunit.Prefix = unit.Prefix.Value;
            return newunit;
        }
        internal static IIfcConversionBasedUnit CloneTo(this IIfcConversionBasedUnit unit, IModel newModel)
        {
            IIfcConversionBasedUnit newunit = ModelInstancesNew.NewIfcConversionBasedUnit(newModel);
            newunit.UnitType = unit.UnitType;
            newunit.Name = unit.Name;
            // The factor and the dimensions are cloned into `newModel` instead of being
            // referenced, so the new unit carries its own copies of both.
            newunit.ConversionFactor = unit.ConversionFactor.CloneTo(newModel);
            newunit.Dimensions = unit.Dimensions.CloneTo(newModel);
            return newunit;
        }
        internal static IIfcDerivedUnit CloneTo(this IIfcDerivedUnit unit, IModel newModel)
        {
            IIfcDerivedUnit newunit = ModelInstancesNew.NewIfcDerivedUnit(newModel);
            newunit.UnitType = unit.UnitType;
            newunit.UserDefinedType = unit.UserDefinedType;
            // Elements are cloned one by one and added in the source's enumeration order; an empty
            // source gives an empty `Elements` collection.
            foreach (var element in unit.Elements)
                newunit.Elements.Add(element.CloneTo(newModel));
            return newunit;
        }
        internal static IIfcDerivedUnitElement CloneTo(this IIfcDerivedUnitElement unit, IModel newModel)
        {
            IIfcDerivedUnitElement newunit = ModelInstancesNew.NewIfcDerivedUnitElement(newModel);
            // `Unit` is assigned as is, not cloned, so the new element refers to the same unit
            // instance the source element refers to.
            newunit.Unit = unit.Unit;
            newunit.Exponent = unit.Exponent;
            return newunit;
        }
        [return: NichtErwartet(null)]
        internal static IIfcUnit CloneTo(this IIfcUnit unit, IModel newModel)
        {
            // Type tests run in this order and the first match wins; a derived unit element is
            // reduced to a clone of its `Unit`, dropping its exponent, and any other kind returns
            // null.
            if (unit is IIfcSIUnit sIUnit) return sIUnit.CloneTo(newModel);
            if (unit is IIfcConversionBasedUnit conversionBasedUnit) return conversionBasedUnit.CloneTo(newModel);
            if (unit is IIfcDerivedUnit derivedUnit) return derivedUnit.CloneTo(newModel);
            if (unit is IIfcDerivedUnitElement element) return element.Unit.CloneTo(newModel);
            return null;
        }

        internal static IIfcUnitAssignment CloneTo(this IIfcUnitAssignment unitAssignment, IModel newModel)
        {
            IIfcUnitAssignment newAssign = ModelInstancesNew.NewIfcUnitAssignment(newModel);
            // Each unit goes through the dispatcher above, and whatever it returns is added to the
            // new assignment in source order.
            foreach (IIfcUnit unit in unitAssignment.Units)
            {
                newAssign.Units.Add(unit.CloneTo(newModel));
            }
            return newAssign;
        }

        /// <summary>
        /// `Dim` 2 selects the two-coordinate overload, e.g. a point (1, 2) becomes
        /// `NewIfcCartesianPoint(newModel, 1, 2)`; any other `Dim` passes X, Y and Z.
        /// </summary>
        internal static IIfcCartesianPoint CloneTo(this IIfcCartesianPoint dir, IModel newModel)
        {
            if (dir.Dim == 2L) return ModelInstancesNew.NewIfcCartesianPoint(newModel, dir.X, dir.Y);
            return ModelInstancesNew.NewIfcCartesianPoint(newModel, dir.X, dir.Y, dir.Z);
        }
        internal static IIfcVector CloneTo(this IIfcVector vector, IModel newModel)
        {
            IIfcVector newVec = ModelInstancesNew.NewIfcVector(newModel);
            newVec.Orientation = vector.Orientation.CloneTo(newModel);
            // `Magnitude.Value` is unboxed to double before assignment.
            newVec.Magnitude = (double)vector.Magnitude.Value;
            return newVec;
        }
        internal static IIfcDirection CloneTo(this IIfcDirection dir, IModel newModel)
        {
            if (dir.Dim == 2L) return ModelInstancesNew.NewIfcDirection(newModel, dir.X, dir.Y);
            return ModelInstancesNew.NewIfcDirection(newModel, dir.X, dir.Y, dir.Z);
        }
        [return: NichtErwartet(null)]
        internal static IIfcAxis2Placement CloneTo(this IIfcAxis2Placement axis2Placement, IModel newModel)
        {
            // 2D is tested before 3D; any other placement type returns null.
            if (axis2Placement is IIfcAxis2Placement2D placement2D)
            {
                Xbim.Ifc4.Interfaces.IIfcAxis2Placement2D neuplacement2D = ModelInstancesNew.NewIfcAxis2Placement2D(newModel);
                // `RefDirection` is optional; the null-conditional call leaves the clone's
                // direction null when the source has none.
                neuplacement2D.RefDirection = placement2D.RefDirection?.CloneTo(newModel);
                // The location is created from the source point through the same factory overload
                // the point-list clone uses.
                neuplacement2D.Location = ModelInstancesNew.NewIfcCartesianPoint(newModel, placement2D.Location);
                return neuplacement2D;
            }
            else if (axis2Placement is IIfcAxis2Placement3D placement3D)
            {
                IIfcAxis2Placement3D neuplacement3D = ModelInstancesNew.NewIfcAxis2Placement3D(newModel);
                neuplacement3D.RefDirection = placement3D.RefDirection?.CloneTo(newModel);
                // `Axis` is optional like `RefDirection` and is cloned only when present.
                neuplacement3D.Axis = placement3D.Axis?.CloneTo(newModel);
                neuplacement3D.Location = ModelInstancesNew.NewIfcCartesianPoint(newModel, placement3D.Location);
                return neuplacement3D;
            }
            return null; 
        }

        internal static IIfcCurve CloneTo(this IIfcCurve curve, IModel newModel)
        {
            // Each supported curve type is rebuilt in its own branch; an unsupported type returns
            // null.
            if (curve is IIfcPolyline ifcPolyline)
            {
                var newPoly = ModelInstancesNew.NewIfcPolyline(newModel);
                // All points are recreated in `newModel` through the point-list clone below,
                // keeping their order.
                newPoly.Points.AddRange(ifcPolyline.Points.CloneTo(newModel));
                return newPoly;
            }
            else if (curve is IIfcTrimmedCurve trimmed)
            {
                var newTrimmedCurve = ModelInstancesNew.NewIfcTrimmedCurve(newModel);
                // The basis curve is cloned through this same method, so nested trimmed curves
                // recurse; an unsupported basis curve ends up as null.
                newTrimmedCurve.BasisCurve = trimmed.BasisCurve.CloneTo(newModel);
                newTrimmedCurve.MasterRepresentation = trimmed.MasterRepresentation;
                newTrimmedCurve.SenseAgreement = trimmed.SenseAgreement;
                // Trim select values are added as they stand, without cloning.
                newTrimmedCurve.Trim1.AddRange(trimmed.Trim1);
                newTrimmedCurve.Trim2.AddRange(trimmed.Trim2);
                return newTrimmedCurve;
            }
            else if (curve is IIfcCircle circle)
            {
                var newcirceCurve = ModelInstancesNew.NewIfcCircle(newModel);
                // `Radius.Value` is unboxed to double, and the position is cloned through the
                // placement dispatcher.
                newcirceCurve.Radius = (double)circle.Radius.Value;
                newcirceCurve.Position = circle.Position.CloneTo(newModel);
                return newcirceCurve;
            }
            else if (curve is IIfcLine iifcLine)
            {
                var newlineCurve = ModelInstancesNew.NewIfcLine(newModel);
                // Direction and point of the line are both recreated in `newModel` through their
                // own clone overloads.
                newlineCurve.Dir = iifcLine.Dir.CloneTo(newModel);
                newlineCurve.Pnt = iifcLine.Pnt.CloneTo(newModel);
                return newlineCurve;
            }
            return null;
        }
        /// <summary>
        /// Clones every point first, then keeps only the slice `Start`..`Start+Count-1`; e.g.
        /// `Start` 2 with `Count` 3 keeps indices 2, 3 and 4.
        /// </summary>
        internal static IIfcPolyline CloneTo(this IIfcPolyline poly, IModel newModel, Indexfolge rangeOfPoints)
        {
            var newPoly = ModelInstancesNew.NewIfcPolyline(newModel);
            // `List.GetRange` throws when the slice runs past the cloned points or when a bound is
            // negative.
            newPoly.Points.AddRange(poly.Points.CloneTo(newModel).GetRange((int)rangeOfPoints.Start, rangeOfPoints.Count()));
            return newPoly;
        }
        internal static IIfcCompositeCurveSegment CloneTo(this IIfcCompositeCurveSegment comCurveSeg, IModel newModel)
        {
            var newComCurveSeg = ModelInstancesNew.NewIfcCompositeCurveSegment(newModel);
            // `Transition` and `SameSense` are copied, and the parent curve is cloned through the
            // curve dispatcher, so it can be null.
            newComCurveSeg.Transition = comCurveSeg.Transition;
            newComCurveSeg.SameSense = comCurveSeg.SameSense;
            newComCurveSeg.ParentCurve = comCurveSeg.ParentCurve.CloneTo(newModel);
            return newComCurveSeg;
        }
        internal static List<IIfcCompositeCurveSegment> CloneTo(this IEnumerable<IIfcCompositeCurveSegment> ifcCompositeCurveSegments, IModel newModel, Bool3states lastTransitionContinuos = Bool3states.nichtFestgelegt)
        {
            // The input is counted once to size the list, then enumerated again to clone each
            // segment in order.
            List<IIfcCompositeCurveSegment> newSegments = new(ifcCompositeCurveSegments.Count());
            foreach (var compositeCurveSegment in ifcCompositeCurveSegments)
            {
                newSegments.Add(compositeCurveSegment.CloneTo(newModel));
            }
            // With `nichtFestgelegt` the copied transitions stay unchanged; `ja` sets the last
            // segment to `CONTINUOUS`, and any other state sets it to `DISCONTINUOUS`. `Last()`
            // throws on an empty input whenever a state is given.
            if (lastTransitionContinuos != Bool3states.nichtFestgelegt) newSegments.Last().Transition = lastTransitionContinuos == Bool3states.ja ? IfcTransitionCode.CONTINUOUS : IfcTransitionCode.DISCONTINUOUS;
            return newSegments;
        }
        internal static List<IIfcCartesianPoint> CloneTo(this IEnumerable<IIfcCartesianPoint> knoten, IModel newModel)
        {
            // The capacity is taken from the count; each point is recreated through the factory
            // overload that takes a source point, preserving order, and an empty input gives an
            // empty list.
            var newKnoten = new List<IIfcCartesianPoint>(knoten.Count());
            foreach (var knotex in knoten)
            {
                newKnoten.Add(ModelInstancesNew.NewIfcCartesianPoint(newModel, knotex));
            }
            return newKnoten;
        }
    }
}
