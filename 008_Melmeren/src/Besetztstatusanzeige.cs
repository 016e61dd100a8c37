using System.Drawing;
using System.Windows.Forms;

namespace Melmeren;

/// <summary>
/// Small window that tells the user the program is busy: the caption is given at construction,
/// <see cref="Titelfeld"/> holds the current message. It is hidden and shown again rather than
/// closed, so one instance serves a whole session.
/// </summary>
public class Besetztstatusanzeige : Form
{
	public readonly Label Titelfeld;

	public Besetztstatusanzeige(Form besitzer, string text)
	{
		Owner = besitzer;
		Text = text;
		FormBorderStyle = FormBorderStyle.FixedToolWindow;
		StartPosition = besitzer == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
		ShowInTaskbar = false;
		ClientSize = new Size(320, 60);
		Titelfeld = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Text = text };
		Controls.Add(Titelfeld);
	}

	public bool IsAngezeigt => Visible;

	/// <param name="titel"> New message; null keeps the current one. </param>
	public void Anzeigen(string titel = null)
	{
		if (titel != null) Titelfeld.Text = titel;
		Show();
		Refresh();
	}

	public void Verbergen() => Hide();
}
