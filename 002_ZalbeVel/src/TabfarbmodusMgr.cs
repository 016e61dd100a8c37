/*
 * Takes over clicking and painting of a TabControl by subclassing its window handle. A left click
 * on a tab selects that tab directly and skips the default handling, and background erasing is
 * suppressed. After the control's own paint, the whole area is painted over with the parent's back
 * colour, the selected tab is filled and outlined in a theme colour, and every tab text is drawn
 * centred. Event handlers and the lastTexts map call Invalidate when tabs are added, removed,
 * selected or renamed, so the custom paint runs again.
 */
using Melmeren;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.Json;
using System.Windows.Forms;

namespace ZalbeVel;
/// <summary>
/// Statt SetzeTabPageFarbthema, da dieses die Ränder der SuperComboComboBox im Dunkelmodus 
/// fehlerhaft hell darstellt.
/// </summary>
[AnwendungskontextAttribute("Statt SetzeTabPageFarbthema, da dieses die Ränder der SuperComboComboBox im Dunkelmodus fehlerhaft hell darstellt.")]
public class TabfarbmodusMgr : NativeWindow
{
  private const int WM_PAINT = 0x000F;
  private const int WM_LBUTTONDOWN = 0x0201;
  private const int WM_ERASEBKGND = 0x0014;

  private readonly TabControl Tabsteuerer;
  /// <summary>
  /// Last known text per page; no handler here reacts to a rename, so each paint compares the
  /// current texts against this map.
  /// </summary>
  private readonly Dictionary<TabPage, string> lastTexts = new();
  
  public TabfarbmodusMgr(TabControl tc)
  {
    this.Tabsteuerer = tc;
    Tabsteuerer.Selected += tabControl_Selected;
    Tabsteuerer.ControlAdded += tabControl_ControlAdded;
    Tabsteuerer.ControlRemoved += tabControl_ControlRemoved;
    // Hooks the control's window procedure so that WndProc below receives its messages;
    // InitTracking then records the current texts.
    base.AssignHandle(tc.Handle);
    InitTracking();
  }
  private void InitTracking()
  {
    lastTexts.Clear();
    foreach (TabPage page in Tabsteuerer.TabPages)
    {
      lastTexts[page] = page.Text;
    }
  }

  private void tabControl_ControlAdded(object sender, ControlEventArgs e)
  {
    if (e.Control is TabPage page)
    {
      lastTexts[page] = page.Text;
    }
    Tabsteuerer.Invalidate();
  }
  private void tabControl_ControlRemoved(object sender, ControlEventArgs e)
  {
    if (e.Control is TabPage page)
    {
      lastTexts.Remove(page);
    }
    Tabsteuerer.Invalidate();
  }
  private void tabControl_Selected(object sender, TabControlEventArgs e)
  {
    Tabsteuerer.Invalidate();
  }
  private Rectangle GetTabButtonRect(int index)
  {
    return Tabsteuerer.GetTabRect(index);
  }
  private int HitTestTab(Point clientPoint)
  {
    for (int i = 0; i < Tabsteuerer.TabPages.Count; i++)
    {
      if (GetTabButtonRect(i).Contains(clientPoint))
        return i;
    }
    return -1;
  }
  private void SyncTabTexts()
  {
    bool changed = false;
    foreach (TabPage page in Tabsteuerer.TabPages)
    {
      // A missing or changed text causes one Invalidate; the next paint then finds the texts equal
      // and invalidates no further, so no paint loop arises.
      if (!lastTexts.TryGetValue(page, out string? oldText) || oldText != page.Text)
      {
        lastTexts[page] = page.Text;
        changed = true;
      }
    }
    if (changed)
    {
      Tabsteuerer.Invalidate();
    }
  }

  protected override void WndProc(ref Message m)
  {
    if (m.Msg == WM_LBUTTONDOWN)
    {
      // The click point is taken from the current cursor position in client coordinates; a click
      // outside all tabs falls through to the default handling.
      Point pt = Tabsteuerer.PointToClient(Cursor.Position);
      int index = HitTestTab(pt);
      if (index != -1)
      {
        Tabsteuerer.SelectedIndex = index;
        Tabsteuerer.Invalidate();
        return;
      }
    }
    if (m.Msg == WM_ERASEBKGND)
    {
      // Returning zero without default handling leaves the background unerased; the paint below
      // covers it.
      m.Result = IntPtr.Zero;
      return;
    }

    // The default painting runs first, so the custom drawing lies on top of it.
    base.WndProc(ref m);
    if (m.Msg == WM_PAINT)
    {
      SyncTabTexts();
      using (Graphics g = Graphics.FromHwnd(m.HWnd))
      {
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

        if (Tabsteuerer.Parent != null)
        {
          using (SolidBrush displayBackground = new SolidBrush(Tabsteuerer.Parent.BackColor))
          {
            g.FillRectangle(displayBackground, new Rectangle(0, 0, Tabsteuerer.Width, Tabsteuerer.Height));
          }
        }
        if (Tabsteuerer.SelectedTab != null)
        {
          var sabRect = Tabsteuerer.SelectedTab.Bounds;
          // Covers the selected page's frame: from 3 pixels left and 1 above its bounds to 1 pixel
          // right and 2 below them.
          using (SolidBrush displayBackground = new SolidBrush(Tabsteuerer.Parent.BackColor))
          {
            g.FillRectangle(displayBackground,
              new Rectangle(sabRect.Left - 3, sabRect.Top - 1,
                sabRect.Width + 4, sabRect.Height + 3));
          }
        }
        // Only the second element, for the selected tab's fill and outline, and the fourth, for
        // all tab texts, are used; the light set is taken when DunkelmodusErkennen is false.
        var (dunkelLinienfarbe, dunkelSelFarbe, hellLinienfarbe, hellSelFarbe) =
          !PreSettings.DunkelmodusErkennen ? PreSettings.Hellmodusthemen : PreSettings.Dunkelmodusthemen;
        var hg = dunkelSelFarbe;
        var bgr = hellSelFarbe;

        for (int i = 0; i < Tabsteuerer.TabPages.Count; i++)
        {
          Rectangle rect = GetTabButtonRect(i);
          var page = Tabsteuerer.TabPages[i];

          bool selected = i == Tabsteuerer.SelectedIndex;

          if (selected)
          {
            using (var bg = new SolidBrush(selected ? hg : Tabsteuerer.Parent.BackColor))
              g.FillRectangle(bg, rect);
            using (Pen borderPen = new Pen(hg))
              g.DrawRectangle(borderPen, rect);
          }
          TextRenderer.DrawText(g, page.Text, Tabsteuerer.Font, rect, bgr, 
            TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
      }
    }
  }

}//end cls
