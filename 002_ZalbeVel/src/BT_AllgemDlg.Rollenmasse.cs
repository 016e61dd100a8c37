using System;

namespace ZalbeVel
{
  public sealed partial class BT_AllgemDlg
  {
    /// <summary>
    /// Leaving the carpet mass or the roll linear density field checks the linear density against
    /// its ideal and maximum (<see cref="RollenlineardichteFokusVerlassen"/>), since both limit
    /// the roll together.
    /// </summary>
    internal void RollenmasseOr_lineardichteFokusVerlassen(object sender, EventArgs e)
      => RollenlineardichteFokusVerlassen(sender, e);
  }
}
