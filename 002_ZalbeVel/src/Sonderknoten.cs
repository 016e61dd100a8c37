namespace ZalbeVel;

/// <summary>Search depths for <see cref="Melmeren.XmlExts"/>.Nachkommensuche.</summary>
internal static class Sonderknoten
{
    /// <summary>All descendants (the default depth of the search).</summary>
    public const byte Alle_ = 128;
}
