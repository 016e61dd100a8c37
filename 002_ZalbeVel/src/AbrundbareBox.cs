// AbrundbareBox: a text box with rounded corners (Eckenradius) whose BackColor may be set to
// Transparent by the designer code of the dialogs that use it (the edit field then paints the
// colour without its alpha, i.e. white for Color.Transparent).
using System.ComponentModel;
using System.Windows.Forms;
using Melmeren;

namespace ZalbeVel {
  public class AbrundbareBox : TextBox {
    public AbrundbareBox() => SetStyle(ControlStyles.SupportsTransparentBackColor, true);

    [DefaultValue(0)] public int Eckenradius { get; set { field = value; Abrundrechteck.SetzeAbgerundeteRegion(this, value); } }

    protected override void OnSizeChanged(System.EventArgs e) {
      base.OnSizeChanged(e);
      if (Eckenradius > 0) Abrundrechteck.SetzeAbgerundeteRegion(this, Eckenradius);
    }
  }

  /// <summary>AbrundbareBox that the dialogs set to Color.Transparent ("farblos"), as a read-only display field.</summary>
  public class FarblosgrundAbrundbareBox : AbrundbareBox { }
}
