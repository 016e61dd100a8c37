// AbrundbareTaste: a button with rounded corners (Eckenradius) and a border width (Rahmendicke),
// written from the designer code of the dialogs that use it.
using System.ComponentModel;
using System.Windows.Forms;
using Melmeren;

namespace ZalbeVel {
  public class AbrundbareTaste : Button {
    [DefaultValue(0)] public int Eckenradius { get; set { field = value; Abrundrechteck.SetzeAbgerundeteRegion(this, value); } }
    [DefaultValue(0)] public int Rahmendicke { get; set { field = value; FlatAppearance.BorderSize = value; } }

    protected override void OnSizeChanged(System.EventArgs e) {
      base.OnSizeChanged(e);
      if (Eckenradius > 0) Abrundrechteck.SetzeAbgerundeteRegion(this, Eckenradius);
    }
  }
}
