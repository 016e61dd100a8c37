using System.Windows.Forms;

namespace ZalbeVel;

public static partial class SprachenMgr
{
    /// <summary>
    /// Translates the text and tooltip of every item of <paramref name="leiste"/>, drop-down
    /// items included, the same way <see cref="TranslateForm(Form, bool)"/> translates controls.
    /// </summary>
    internal static void TranslateToolStrip(ToolStrip leiste, bool fromenglish)
    {
        foreach (ToolStripItem item in leiste.Items)
            TranslateToolStripItem(item, fromenglish);
    }

    private static void TranslateToolStripItem(ToolStripItem item, bool fromenglish)
    {
        item.Text = Uebersetze(item.Text ?? string.Empty, fromenglish);
        if (!string.IsNullOrEmpty(item.ToolTipText))
            item.ToolTipText = Uebersetze(item.ToolTipText, fromenglish);
        if (item is ToolStripDropDownItem mitUntereintraegen)
            foreach (ToolStripItem unter in mitUntereintraegen.DropDownItems)
                TranslateToolStripItem(unter, fromenglish);
    }
}
