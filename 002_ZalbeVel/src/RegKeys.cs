namespace ZalbeVel;

/// <summary>Names of the settings stores, as the forms carry them in their Tag.</summary>
internal static class RegKeys
{
    /// <summary>The program defaults (PreSettings file, root element "Program_defaults").</summary>
    internal const string Program_defaults = PreSettings.XmlStammknotenname;
}
