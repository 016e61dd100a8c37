/*
 * Bundles the page number, current row, last writable row and last writable column as ref fields,
 * so NeueSeite and its caller update the same four ints rather than copies.
 */
using Melmeren;
using ClosedXML.Excel.Drawings;
using System;
using static ZalbeVel.ClosedXmlExts;

namespace ZalbeVel;
/// <summary>
/// Es ist nicht vorgesehen, daß mehrere Workbooks nach der Variante drawExcelTable
/// erzeugt und wieder bearbeitet werden!
/// </summary>
public ref struct PageMgr(ref int pageNr, ref int startZeilenNr,
 ref int letzteZeileNr, ref int letzteSpalteNr)
{
  internal ref int PageNr = ref pageNr;
  internal ref int StandZeileNr = ref startZeilenNr;
  internal ref int LetzteSchreibbareZeileNr = ref letzteZeileNr;
  internal ref int LetzteSchreibbareSpalteNr = ref letzteSpalteNr;

  /// <summary>
  /// Stores the four values in the caller's span, which needs at least four elements, and points
  /// the fields at them; as a ref struct, PageMgr cannot outlive that storage.
  /// </summary>
  public static PageMgr New(int pagenr, int startZeilenr,
    int letzteSchreibbareZeileNr, int letzteSchreibbareSpalteNr,
    [InlineInstanceExpected] Span<int> _4referenz)
  {
    _4referenz[0] = pagenr;
    _4referenz[1] = startZeilenr;
    _4referenz[2] = letzteSchreibbareZeileNr;
    _4referenz[3] = letzteSchreibbareSpalteNr;
    return new PageMgr(ref _4referenz[0], ref _4referenz[1],
      ref _4referenz[2], ref _4referenz[3]);
  }
}
