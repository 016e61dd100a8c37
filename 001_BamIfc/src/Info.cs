/*
 * Shows a small fixed-size About dialog, centred on its parent, with the program name and the
 * version of the assembly that contains Info.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BamIfc;

/// <summary>Names the program part and its version.</summary>
internal class Info : Form
{
    public Info()
    {
        Text = "Info";
        ClientSize = new Size(260, 110);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        StartPosition = FormStartPosition.CenterParent;
        MinimizeBox = MaximizeBox = false;
        var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
        Controls.Add(new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Text = $"BamBIM – IFC Export{Environment.NewLine}Version {typeof(Info).Assembly.GetName().Version}" });
        Controls.Add(ok);
        // Setting AcceptButton lets Enter close the dialog with DialogResult.OK.
        AcceptButton = ok;
    }
}
