namespace ZalbeVel;

internal static partial class Gl
{
    /// <summary>
    /// The layer-0 key of an attribute inside <paramref name="dir"/> and, when given, the plan type: "dir.plantype.attrib",
    /// empty parts left out.
    /// </summary>
    public static string Layer0XPropKey(string attrib, string? dir, string? plantype)
        => string.IsNullOrEmpty(plantype) ? Layer0XPropKey(attrib, dir.AsSpan()) : Layer0XPropKey(Layer0XPropKey(attrib, plantype.AsSpan()), dir.AsSpan());
}
