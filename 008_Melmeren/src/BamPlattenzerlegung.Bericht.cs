namespace Melmeren;

public partial class BamPlattenzerlegung
{
    /// <summary>The text of the report collected while splitting; empty without one.</summary>
    internal string Berichttext() => Berichtpuffer?.Text ?? string.Empty;
}
