using System.Drawing;
using System.Windows.Forms;

namespace ZalbeVel;

/// <summary>Tab headers drawn as cards in light mode (dark mode has <see cref="TabfarbmodusMgr"/>).</summary>
internal static class Kartenkopfzeichner
{
    /// <summary>
    /// The tab control draws its own headers: the selected one filled with the light theme's selection colour, the text
    /// centred.
    /// </summary>
    internal static void KartenkopfZeichnerBereiten(this TabControl register)
    {
        register.DrawMode = TabDrawMode.OwnerDrawFixed;
        register.DrawItem += (sender, e) =>
        {
            var tc = (TabControl)sender;
            var seite = tc.TabPages[e.Index];
            var (_, selFarbe, _, _) = PreSettings.Hellmodusthemen;
            using (var hintergrund = new SolidBrush(e.Index == tc.SelectedIndex ? selFarbe : tc.Parent?.BackColor ?? SystemColors.Control))
                e.Graphics.FillRectangle(hintergrund, e.Bounds);
            TextRenderer.DrawText(e.Graphics, seite.Text, tc.Font, e.Bounds, seite.ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        };
    }
}
