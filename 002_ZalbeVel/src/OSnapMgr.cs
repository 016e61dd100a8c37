using MiviTro.Geometry;

namespace ZalbeVel;

/// <summary>
/// The object snap modes of the snap menu, each with whether it is switched on; "all" and "none" are entries of
/// their own. The drawing's snap mode is combined from the switched-on entries.
/// </summary>
internal static class OSnapMgr
{
    internal static (OsnapMode mode, bool enabled)[] SnapModes { get; } =
    [
        (OsnapMode.End, false), (OsnapMode.Int, false), (OsnapMode.Per, false), (OsnapMode.Mid, false), (OsnapMode.CEN, false),
        (OsnapMode.GeomCen, false), (OsnapMode.Node, false), (OsnapMode.Tan, false), (OsnapMode.Qua, false), (OsnapMode.Ins, false),
        (OsnapMode.Nea, false), (OsnapMode.Ext, false), (OsnapMode.AppInt, false),
        ((OsnapMode)24575, false),
        (OsnapMode.NONE, false),
    ];

    /// <summary>The entry for all modes at once.</summary>
    internal static int IndexAll => SnapModes.Length - 2;

    /// <summary>The entry for no mode.</summary>
    internal static int IndexNone => SnapModes.Length - 1;

    /// <summary>Switches every entry off.</summary>
    internal static void SetDefault()
    {
        for (int i = 0; i < SnapModes.Length; i++) SnapModes[i].enabled = false;
    }
}
