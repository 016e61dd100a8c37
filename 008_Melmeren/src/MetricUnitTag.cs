namespace Melmeren;

/// <summary>Marks metric units where a type argument only names the unit system (e.g. to reach the static selectors of <see cref="WertInEinheitenpaar{T}"/>).</summary>
public readonly struct MetricUnitTag;
