using System.Windows.Forms;

namespace Melmeren;

public static partial class WinformSprachenmgr
{
    /// <summary>Übersetzt die Menüeinträge unter <paramref name="item"/> über ihren Text.</summary>
    public static void UebersetzeDropDownItems(this ToolStripDropDownItem item, Func<string, string> translator)
        => item.UebersetzeDropDownItems(static i => i.Text, translator, static (i, text) => i.Text = text);

    /// <summary>Setzt mit <paramref name="uebersetzungsetter"/> die Übersetzung des mit <paramref name="quelltextSelektor"/> gelesenen Quelltexts.</summary>
    public static void UebersetzeItem(this ToolStripItem item,
        Func<ToolStripItem, string> quelltextSelektor,
        Func<string, string> translator,
        Action<ToolStripItem, string> uebersetzungsetter)
        => uebersetzungsetter(item, translator(quelltextSelektor(item)));
}
