/*
 * Edits a copy of the bar colours per diameter in an owner-drawn list, one entry per diameter.
 * Clicking OK writes the copy back to the settings. A double click opens a colour dialog for the
 * selected entry, replaces that entry's colour in the copy and repaints the list.
 */
using System.Drawing;
using System.Windows.Forms;
using Melmeren;

namespace BamIfc;

/// <summary>
/// Lists the bar diameters with their colour in the IFC model; a double click picks another colour.
/// OK keeps the colours in the settings.
/// </summary>
internal class DurchmesserFarben : Form
{
    /// <summary>
    /// Cloning the array lets edits replace entries here without changing the settings' array, so
    /// closing without OK leaves the settings as they were.
    /// </summary>
    readonly Stabdmsrfarbe<Color>[] farben = (Stabdmsrfarbe<Color>[])Einstellungen.Durchmesserfarben.Clone();
    readonly ListBox liste = new() { Dock = DockStyle.Fill, DrawMode = DrawMode.OwnerDrawFixed, ItemHeight = 20 };

    public DurchmesserFarben()
    {
        Text = BamSprache.Uebersetzung(1676);
        ClientSize = new Size(220, 320);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        StartPosition = FormStartPosition.CenterParent;
        MinimizeBox = MaximizeBox = false;
        foreach (var f in farben)
            liste.Items.Add($"Ø {f.StandardPair.IsoMM} mm");
        liste.DrawItem += Eintrag_DrawItem;
        liste.DoubleClick += Liste_DoubleClick;
        var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
        ok.Click += (_, _) => Einstellungen.Durchmesserfarben = farben;
        Controls.Add(liste);
        Controls.Add(ok);
        AcceptButton = ok;
    }

    void Liste_DoubleClick(object sender, EventArgs e)
    {
        int i = liste.SelectedIndex;
        if (i < 0) return;
        using var dlg = new ColorDialog { Color = farben[i].Farbe };
        if (dlg.ShowDialog(this) != DialogResult.OK) return;
        farben[i] = farben[i] with { Farbe = dlg.Color };
        liste.Invalidate();
    }

    void Eintrag_DrawItem(object sender, DrawItemEventArgs e)
    {
        // DrawItem can be raised with index -1, for example on an empty list, and that would index
        // outside the array.
        if (e.Index < 0) return;
        e.DrawBackground();
        using (var pinsel = new SolidBrush(farben[e.Index].Farbe))
            e.Graphics.FillRectangle(pinsel, e.Bounds.X + 2, e.Bounds.Y + 2, 30, e.Bounds.Height - 4);
        TextRenderer.DrawText(e.Graphics, liste.Items[e.Index].ToString(), e.Font, new Point(e.Bounds.X + 40, e.Bounds.Y + 2), e.ForeColor);
    }
}
