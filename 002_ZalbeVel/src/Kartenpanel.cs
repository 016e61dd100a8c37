// Kartenpanel: a panel drawn as a card with rounded corners and a header line holding its Text.
// Written from the designer code of the dialogs that use it (Eckenradius, Kopfzeilenhoehe,
// KopfzeileInnenabstand, Rahmendicke, Text); the child controls sit below the header by Padding.
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Melmeren;

namespace ZalbeVel {
  public class Kartenpanel : Panel {
    public Kartenpanel() {
      SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
    }

    [DefaultValue(0)] public int Eckenradius { get; set { field = value; Invalidate(); } }
    [DefaultValue(0)] public int Kopfzeilenhoehe { get; set { field = value; Invalidate(); } }
    [DefaultValue(0)] public int KopfzeileInnenabstand { get; set { field = value; Invalidate(); } }
    [DefaultValue(0)] public int Rahmendicke { get; set { field = value; Invalidate(); } }

    [Browsable(true), EditorBrowsable(EditorBrowsableState.Always), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public override string Text { get => base.Text; set { base.Text = value; Invalidate(); } }

    protected override void OnPaint(PaintEventArgs e) {
      base.OnPaint(e);
      e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
      int radius = GrafikMgr.EffektivesAbrundeckenradius(Size, Eckenradius, DeviceDpi);
      if (Rahmendicke > 0) {
        float halb = Rahmendicke / 2f;
        using var pfad = Abrundrechteck.Pfad(Width - Rahmendicke, Height - Rahmendicke, radius, halb, halb);
        using var stift = new Pen(SystemColors.ControlDark, Rahmendicke);
        e.Graphics.DrawPath(stift, pfad);
      }
      if (!string.IsNullOrEmpty(Text)) {
        var kopf = new Rectangle(KopfzeileInnenabstand, 0, Width - 2 * KopfzeileInnenabstand, Kopfzeilenhoehe > 0 ? Kopfzeilenhoehe : Font.Height + 4);
        TextRenderer.DrawText(e.Graphics, Text, new Font(Font, FontStyle.Bold), kopf, ForeColor, TextFormatFlags.Left | TextFormatFlags.Bottom | TextFormatFlags.EndEllipsis);
      }
    }
  }
}
