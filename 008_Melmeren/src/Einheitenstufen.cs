namespace Melmeren;

/// <summary>
/// Length unit. Metric levels are positive, imperial levels negative; a metric level and its
/// imperial counterpart have the same magnitude (mm/inch, m/ft, km/mi), as
/// <see cref="Einheiten.LaengeneinheitStufePaar" /> pairs them. <see cref="Inch" /> is an inch
/// level of its own beside <see cref="inch" />.
/// </summary>
/// <remarks>
/// Enum.ToString picks one of the names of a value by sorting all names by value, and for more
/// than 16 names that sort does not keep the declaration order. The order below is one for which
/// ToString gives the unit symbols (mm, inch, ft, m ...) that <see cref="Einheiten.Bezeichnung(LaengeneinheitStufe)" />
/// shows; keep it when adding names.
/// </remarks>
public enum LaengeneinheitStufe : sbyte
{
	Imperial = inch, mm = 1, km = 4, Zoll = inch, mi = -4, inch = -1, m = 3, ft = -3, Inch = -2, ZOLL = inch, Fuss = ft, cm = 2,
	MILLIMETER = mm, Millimeter = mm, Metrisch = mm, Meter = m, None = 0,
}

/// <summary>Mass unit, metric positive and imperial negative like <see cref="LaengeneinheitStufe" />.</summary>
public enum MasseneinheitStufe : sbyte
{
	ShortTon = -3,
	lb = -2,
	None = 0,
	kg = 2,
}

