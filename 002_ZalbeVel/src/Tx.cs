namespace ZalbeVel;

/// <summary>
/// Short name for the plan templates' translations: a sentence number or a German text in the
/// current language (SprachenMgr).
/// </summary>
internal static class Tx
{
    internal static string T(int satznummer) => SprachenMgr.Uebersetzung(satznummer);
    internal static string T(string deutscherText) => SprachenMgr.Uebersetze(deutscherText);
}
