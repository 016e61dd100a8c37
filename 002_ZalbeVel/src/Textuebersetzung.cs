namespace ZalbeVel;

/// <summary>The translation of a control text, written after the text.</summary>
internal static class Textuebersetzung
{
    /// <inheritdoc cref="SprachenMgr.Uebersetze(string)"/>
    internal static string Uebersetze(this string input) => SprachenMgr.Uebersetze(input);
}
