using System.Windows.Forms;

namespace ZalbeVel;

/// <summary>The small distance entry window shown while a grip is moved; closed when the grip move ends or is cancelled.</summary>
internal static class DistanceDlg
{
    private static Form? offen;

    /// <summary>Closes the open distance window, if any.</summary>
    internal static void Destroy()
    {
        offen?.Dispose();
        offen = null;
    }
}
