using System.Windows.Forms;
using MiviTro.Professional.vdScrollableControl;

namespace ZalbeVel;

/// <summary>Window that shows a copy of an element's region of the drawing (see <see cref="CmdFuncsMgr"/>.ShowRegion).</summary>
internal sealed class ElementRegionView : Form
{
    /// <summary>The drawing control showing the copied figures.</summary>
    internal readonly vdScrollableControl vdScElementView = new() { Dock = DockStyle.Fill };

    public ElementRegionView()
    {
        Text = SprachenMgr.MELMEREN_Element;
        Controls.Add(vdScElementView);
    }
}
