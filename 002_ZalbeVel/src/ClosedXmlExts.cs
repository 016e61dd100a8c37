/*
 * Writes paged report sheets with ClosedXML. A worksheet is split into 48-row pages: NeueSeite
 * starts each page with its logos and header rows and records the usable rows in a PageMgr.
 * Callers write values through the cell Set overloads or WriteColums, which can merge, align,
 * border and bold cells, and they use NeueSeiteErforderlich and RelLetztSchreibZeile to place page
 * breaks on the same row grid. Firmenlogo.Bereitstellen puts a temporary copy of the configured
 * company logo in Tempdateipfad. DateiFertigGestellt finishes the sheet by fitting columns,
 * resizing every picture whose name contains the company Id, saving, and deleting that temporary
 * copy.
 */
using Melmeren;
using ClosedXML.Excel;
using ClosedXML.Excel.Drawings;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace ZalbeVel;

public static class ClosedXmlExts
{

  /// <summary>
  /// Rows per printed page; page n covers rows (n-1)*48+1 to n*48, so page 2 is rows 49 to 96.
  /// </summary>
  internal const byte ZeileProBlatt = 48;
  /// <summary>Relativ nach LetzteSchreibbareZeileNr </summary>
  internal const byte ZeileH_FirmLogo = 3;
  /// <summary>
  /// Last row of a page that content may use, counted from the page's first row;
  /// RelLetztSchreibZeile turns it into a sheet row.
  /// </summary>
  internal const byte AbsLetztSchreibZeile = 45;
  /// <summary>
  /// Row within a page, counted from 1, where NeueSeite anchors the company logo, just after the
  /// last writable row 45.
  /// </summary>
  internal const byte RelZeileNr_FirmLogo = 46;
  internal const byte ZeilenH_Zsfg = 19;//Zusammenfassung
  internal const string WorksheetId = "MELMEREN";

  /// <summary>
  /// Cell helpers. A value at or below the "not set" level (mergedBisColInd &lt;= 0, alignment &lt;
  /// 0, border -1, bold Ungewaehlt) leaves that aspect of the cell as it is.
  /// </summary>
  extension(IXLCell cell)
  {
    // Packs the four loose border arguments into a Zellenkantenstilkenner whose marker is -1, so
    // any side left at -1 is not touched, then delegates to the overload below.
    internal void Set(XLCellValue val, IXLWorksheet b, int mergedBisColInd = -1, int alignmentHorizontal = -1, int topBorder = -1, int btmBorder = -1,
          int leftBorder = -1, int rightBorder = -1, Bool3states bold = default)
    {
      var border = new Zellenkantenstilkenner(topBorder, btmBorder, leftBorder, rightBorder);
      Set(cell, val, mergedBisColInd, alignmentHorizontal, in border, bold);
    }
    // The value is set and the merge is done before the borders, because the border step copies
    // each side to every cell from the next column through mergedBisColInd. The default border
    // argument is an all-zero struct with Instanziiert false, so it changes no border.
    internal void Set(XLCellValue val, int mergedBisColInd = -1, int alignmentHorizontal = -1, in Zellenkantenstilkenner border = default, Bool3states bold = default)
    {
      cell.SetValue(val);
      var b = cell.Worksheet;
      int iRow = cell.WorksheetRow().RowNumber();
      int iCol = cell.WorksheetColumn().ColumnNumber();
      if (mergedBisColInd > 0)
      {
        // Merges from this cell to column mergedBisColInd of the same row; for example, a cell in
        // column 1 with mergedBisColInd 6 spans A to F.
        b.Range(cell, b.Cell(iRow, mergedBisColInd)).Merge();
      }
      if (alignmentHorizontal >= 0) /*Zentrieren bzw rechtsbündig*/
      {
        // The int passes through byte into the ClosedXML enum, so the caller supplies that enum's
        // numeric value.
        cell.Style.Alignment.SetHorizontal((XLAlignmentHorizontalValues)(byte)alignmentHorizontal);
      }
      Set(cell, border, mergedBisColInd, iRow, iCol);
      if (bold != Bool3states.Ungewaehlt)
      {
        // Richtig sets bold and any other chosen state clears it; Ungewaehlt was filtered out
        // above.
        bool bb = bold == Bool3states.Richtig ? true : false;
        cell.Style.Font.Bold = bb;
      }
    }// end proc
    /// <summary>Im Default bleibt der aktive Wert unverändert</summary>
    internal void Set(in Zellenkantenstilkenner border, int mergedBisColInd = -1, int iRow = -1, int iCol = -1)
    {
      // An uninstantiated border changes nothing. If all four sides are valid they are set
      // together; otherwise each side equal to DefaultUngueltig is skipped. Each side that is
      // applied is also copied to columns iCol+1 through mergedBisColInd, so a merged range shows
      // one outline; with mergedBisColInd -1 those loops do not run.
      if (!border.Instanziiert)
      {
        return;
      }
      var b = cell.Worksheet;
      // Because of the -1 defaults, the border step can be called on its own and reads the row and
      // column from the cell when LaufendeNr<int>.IsValid rejects the passed ones.
      iRow = LaufendeNr<int>.IsValid(iRow) ? iRow : cell.WorksheetRow().RowNumber();
      iCol = LaufendeNr<int>.IsValid(iCol) ? iCol : cell.WorksheetColumn().ColumnNumber();
      if (border.AllesGueltig())
      {
        XLBorderStyleValues top = cell.Style.Border.TopBorder = (XLBorderStyleValues)border.TopBorder;
        XLBorderStyleValues btm = cell.Style.Border.BottomBorder = (XLBorderStyleValues)border.BtmBorder;
        XLBorderStyleValues left = cell.Style.Border.LeftBorder = (XLBorderStyleValues)border.LeftBorder;
        XLBorderStyleValues right = cell.Style.Border.RightBorder = (XLBorderStyleValues)border.RightBorder;
        // Copies the sides to the rest of the merged row; for example, iCol 2 with mergedBisColInd
        // 5 also styles columns 3, 4 and 5.
        for (int ic = iCol + 1; ic <= mergedBisColInd; ++ic)
        {
          var renCell = b.Cell(iRow, ic);
          renCell.Style.Border.TopBorder = top;
          renCell.Style.Border.BottomBorder = btm;
          renCell.Style.Border.LeftBorder = left;
          renCell.Style.Border.RightBorder = right;
        }
        return;
      }
      // Partial case: only sides that differ from DefaultUngueltig are written, so the existing
      // styles of the other sides stay.
      if (border.TopBorder != border.DefaultUngueltig)
      {
        XLBorderStyleValues border2 = cell.Style.Border.TopBorder = (XLBorderStyleValues)border.TopBorder;
        for (int ic = iCol + 1; ic <= mergedBisColInd; ++ic)
        {
          b.Cell(iRow, ic).Style.Border.TopBorder = border2;
        }
      }
      if (border.BtmBorder != border.DefaultUngueltig)
      {
        XLBorderStyleValues border2 = cell.Style.Border.BottomBorder = (XLBorderStyleValues)border.BtmBorder;
        for (int ic = iCol + 1; ic <= mergedBisColInd; ++ic)
        {
          b.Cell(iRow, ic).Style.Border.BottomBorder = border2;
        }
      }
      if (border.LeftBorder != border.DefaultUngueltig)
      {
        XLBorderStyleValues border2 = cell.Style.Border.LeftBorder = (XLBorderStyleValues)border.LeftBorder;
        for (int ic = iCol + 1; ic <= mergedBisColInd; ++ic)
        {
          b.Cell(iRow, ic).Style.Border.LeftBorder = border2;
        }
      }
      if (border.RightBorder != border.DefaultUngueltig)
      {
        var border2 = cell.Style.Border.RightBorder = (XLBorderStyleValues)border.RightBorder;
        for (int ic = iCol + 1; ic <= mergedBisColInd; ++ic)
        {
          b.Cell(iRow, ic).Style.Border.RightBorder = border2;
        }
      }
    }// end proc
  }// end extension

  extension(IXLPicture pic)
  {
    internal double WidthInInch(double dpi = 96)
    {
      return Einheiten.PixelToInch(pic.Width, dpi);
    }
    // A negative value keeps the current width or height, so either one can be changed alone.
    internal void SetSize(int b = -1, int h = -1)
    {
      if (b > -1)
      {
        pic.Width = b;
      }
      if (h > -1)
      {
        pic.Height = h;
      }
    }
  }
  extension(IXLWorksheet ws)
  {

    // Uses a substring match, so Firmenlogo.Id also finds the per-page names Company1, Company2
    // and so on that NeueSeite gives.
    internal void SetPicsSize(string picId, 
      int pixelB, int pixelH)
    {
      foreach (var pic in ws.Pictures)
      {
        if (pic.Name.Contains(picId))
        {
          pic.SetSize(pixelB, pixelH);
        }
      }
    }
  }
  extension(IXLColumn spalte)
  {
    internal double WidthInInch()
    {
      // The column width in characters becomes pixels via CharToPixel, is truncated to int, and is
      // then converted to inches at a fixed 96 dpi.
      return Einheiten.PixelToInch((int)spalte.Width.CharToPixel(false), 96);
    }
  }

  extension(IXLWorksheet ws)
  {
    ///<summary>currRow: group erste Zeile des aktuellen Blattes</summary>
    internal int CurrPage(int currIrow)
    {
      // Page number of a row at 48 rows per page, rounded up: row 48 gives 1, row 49 gives 2, row
      // 0 gives 0.
      return (int)Math.Ceiling((double)currIrow / 48);
    }
    /// <summary>
    /// In Einheiten Point (1 cm = 28,35... pt)
    /// </summary>
    internal double TotalColumnWidth((int start,int bis) col)
    {
      // The loop needs start not above bis, so reversed bounds go through Swapped first; both ends
      // are included.
      if (col.bis < col.start)
      {
        col = col.Swapped();
      }
      double breite = 0;
      for (int colNr = col.start; colNr <= col.bis; colNr++)
      {
        breite += ws.Column(colNr).Width;
      }
      return breite;
    }
    internal void AddImage(string bilddateipfad, string bildname, (int iR, int iCol) bildort,
      int newPixelWidth = 0)
    {
      // A missing image file is skipped without error, so the page is still written without that
      // picture.
      if (!File.Exists(bilddateipfad))
      {
        return;
      }
      using (FileStream stream = new FileStream(bilddateipfad, FileMode.Open, FileAccess.Read))
      {
        var bild = ws.AddPicture(stream, bildname);
        if (newPixelWidth > 0)
        {
          // Keeps the aspect ratio: a 400 by 100 picture with newPixelWidth 200 gets the height
          // round(200*100/400) = 50.
          int newHeight = (int)Math.Round((double)(newPixelWidth * bild.Height) / bild.Width);
          bild.MoveTo(ws.Cell(bildort.iR, bildort.iCol)).WithSize(newPixelWidth, newHeight);
          return;
        }
        bild.MoveTo(ws.Cell(bildort.iR, bildort.iCol));
      }//end using
    }//end proc

    internal bool NeueSeiteErforderlich(int currRow, int currPage, int zeileNochZuSchreiben)
    {
      // True when the rows left up to the end of the current page are no more than the rows still
      // to write. For example, page 1, row 40 and 8 rows gives 48 - 40 = 8 <= 8, so true.
      return currPage * ClosedXmlExts.ZeileProBlatt - currRow <= zeileNochZuSchreiben;
    }
    internal int RelLetztSchreibZeile(int currPage)
    {
      // Sheet row of a page's last writable row: page 1 gives 45, page 2 gives 48 + 45 = 93.
      return (currPage - 1) * ClosedXmlExts.ZeileProBlatt + ClosedXmlExts.AbsLetztSchreibZeile;
    }
    internal void WriteColums(Span<XLCellValue> vals,
      int iRow, int iStartCol,
      int mergedBisColInd = -1, int alignmentHorizontal = -1, int topBorder = -1, int btmBorder = -1,
      int leftBorder = -1, int rightBorder = -1)
    {
      // Writes the values into consecutive columns of one row, starting at iStartCol, and passes
      // the same merge, alignment and border arguments to every cell.
      for (int valIndx = 0; valIndx < vals.Length; valIndx++)
      {
        ws.Cell(iRow, iStartCol).
          Set(vals[valIndx], ws, mergedBisColInd, alignmentHorizontal,
            topBorder, btmBorder, leftBorder, rightBorder);
        iStartCol++;
      }
    }

  }// end extension

  extension(XLWorkbook wb)
  {

    internal bool DateiFertigGestellt(string dateipfad,
      IXLWorksheet ws, int letzteSchreibbareSpalteLfdNr, 
      bool dateiOeffnen = false, Bool fortschrittfensterVerbergen = Bool.Nein, bool erfolgMelden = false)
    {
      // Every step sits inside the try, so any failure, the save included, ends with a message box
      // and a return of false instead of an exception.
      try
      {
        // Columns are fitted first, because the logo width below is taken from the fitted last
        // column.
        ws.Columns().AdjustToContents();
        if (LaufendeNr<int>.IsValid(letzteSchreibbareSpalteLfdNr))
        {
          // Each company logo gets 90 percent of the pixel width of the last writable column and
          // three times the truncated pixel height of row 10. That column's letter is element
          // letzteSchreibbareSpalteLfdNr - 1 of BuchstabenEN, so 1 gives the first letter.
          ws.SetPicsSize(ClosedXmlExts.Firmenlogo.Id,
            (int)(ws.Column(CharExts.BuchstabenEN.ElementAtOrDefault(letzteSchreibbareSpalteLfdNr - 1).ToString()).
              Width.CharToPixel(false) * 0.9),
            (int)ws.Row(10).Height.PointToPixelPerInch(96) * 3);
        }//Bild ist von der Breite der Spalten mit Inhalt
        if (File.Exists(dateipfad))
        {
          File.Delete(dateipfad);
        }

        wb.SaveAs(dateipfad);
        if (dateiOeffnen)
        {
          SystempfadMgr.DateiAusfuehren(dateipfad, ProcessWindowStyle.Normal, true);
        }
        // A path whose base name lacks the suffix that Bereitstellen adds is left alone.
        if (File.Exists(ClosedXmlExts.Firmenlogo.Tempdateipfad) &&
            Path.GetFileNameWithoutExtension(ClosedXmlExts.Firmenlogo.Tempdateipfad).AsSpan().EndsWith(ClosedXmlExts.Firmenlogo.Tempbasisdateinamenssuffix))
        {
          File.Delete(ClosedXmlExts.Firmenlogo.Tempdateipfad);
        }
        if (fortschrittfensterVerbergen == Bool.Ja)
        {
          Gl.Besetztstatusfenster.Verbergen();
        }

        if (erfolgMelden)
        {
          MsgBox.Inform($"{SprachenMgr.VorgangErfolgreichAbgeschlossen}{Environment.NewLine}{BamSprache.Uebersetzung(61, "Datei")}: {dateipfad}", "Excel");
        }

      }//end try
      catch (Exception ex)
      {
        // The busy window is hidden on failure too, before the error message is shown.
        if (fortschrittfensterVerbergen == Bool.Ja)
        {
          Gl.Besetztstatusfenster.Verbergen();
        }
        MessageBox.Show(ex.Message, "DateiFertigGestellt");
        return false;
      }//end catch
      return true;
    }

  }// end extension

  /// <summary>
  /// One shared array of five empty cell values for all callers, so changing an element changes it
  /// for every later use.
  /// </summary>
  internal static XLCellValue[] _5Leerzeichenfolge { get; } = new XLCellValue[] { "", "", "", "", "" };

  /// <summary>
  /// Fixed data of the MELMEREN logo that NeueSeite places at the top of each page; its file is
  /// looked for in the application's start folder.
  /// </summary>
  internal struct Bamteclogo
  {
    internal const float BreiteCM = 5.5f;
    internal const float HoeheCm = 2.2f;
    internal const string Dateiname = @"MelmerenReinfTecLogo.png";
    internal static string Dateipfad { get; } = Path.Combine(Application.StartupPath, Dateiname);
    internal const string Name = "MELMEREN Logo";
    /// <summary>
    /// Obsolete with error set to true, so writing new Bamteclogo() fails to compile and the struct
    /// only holds static members.
    /// </summary>
    [Obsolete("Konstruktor von static struct ist ungültig",true)]
    public Bamteclogo()
    {
    }
    
  }

  internal struct Firmenlogo
  {
    internal const string Id = "Company";
    internal const string Name = "Company Logo";
    internal const string Tempbasisdateinamenssuffix = "TmpFLogo";
    /// <summary>
    /// Shared static state: written by Bereitstellen and read by DateiFertigGestellt, null when no
    /// logo file was found.
    /// </summary>
    internal static string? Tempdateipfad;
    [Obsolete("Konstruktor von static struct ist ungültig",true)]
    public Firmenlogo()
    {
    }

    /// <summary>
    /// Copies the company logo of the settings to a temporary file (deleted again when the workbook
    /// is finished) whose path is then in <see cref="Tempdateipfad"/>; null without a logo.
    /// </summary>
    internal static void Bereitstellen()
    {
      // Reset first, so a missing logo leaves no path from an earlier call.
      Tempdateipfad = null;
      if (!File.Exists(PreSettings.FirmenlogoPfad)) return;
      // The suffix goes between the name and the extension: a settings file logo.png becomes
      // logoTmpFLogo.png in the temp folder, overwriting any file already there.
      var ziel = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(PreSettings.FirmenlogoPfad) + Tempbasisdateinamenssuffix + Path.GetExtension(PreSettings.FirmenlogoPfad));
      File.Copy(PreSettings.FirmenlogoPfad, ziel, true);
      Tempdateipfad = ziel;
    }
  }

  /// <summary>
  /// Starts the next page of 48 rows: the MELMEREN logo at its top and, when given, the company
  /// logo in its last rows (<see cref="RelZeileNr_FirmLogo"/>), then the header rows (title, project,
  /// component, date and, for documents that leave the company, the address). The page's first
  /// free row is then in <c>pageMgr.StandZeileNr</c> and its last writable one in
  /// <c>LetzteSchreibbareZeileNr</c>.
  /// </summary>
  internal static void NeueSeite(IXLWorksheet ws, PageMgr pageMgr, string? firmenlogoPfad, bool intern, bool kopfzeilenSchreiben,
    string? header = null, string? prjTxt = null, string? bauteilTxt = null, (string anrede, Kontaktdaten? kontaktdaten) anschrift = default)
  {
    // Incremented first, so with PageNr 0 before the call the first page starts at row 1; the next
    // call starts page 2 at row 49.
    pageMgr.PageNr++;
    int erste = (pageMgr.PageNr - 1) * ZeileProBlatt + 1;
    pageMgr.LetzteSchreibbareZeileNr = ws.RelLetztSchreibZeile(pageMgr.PageNr);
    int letzteSpalte = pageMgr.LetzteSchreibbareSpalteNr;
    // Appending the page number gives each picture its own name, and the company logo's Id prefix
    // lets SetPicsSize find all of them later.
    ws.AddImage(Bamteclogo.Dateipfad, Bamteclogo.Name + pageMgr.PageNr, (erste, 1));
    if (firmenlogoPfad != null)
      ws.AddImage(firmenlogoPfad, Firmenlogo.Id + pageMgr.PageNr, (erste - 1 + RelZeileNr_FirmLogo, 1));
    // Header rows start three rows below the page top, at row 4 on page 1; without headers this is
    // also the first free row.
    int zeile = erste + ZeileH_FirmLogo;
    if (kopfzeilenSchreiben)
    {
      // Each header line is merged from column 1 to the last writable column.
      if (header != null) ws.Cell(zeile++, 1).Set(header, letzteSpalte, bold: Bool3states.Richtig);
      if (prjTxt != null) ws.Cell(zeile++, 1).Set($"{BamSprache.Uebersetzung(333, "Projekt")}: {prjTxt}", letzteSpalte);
      if (bauteilTxt != null) ws.Cell(zeile++, 1).Set($"{BamSprache.Uebersetzung(1406, "Bauteil")}: {bauteilTxt}", letzteSpalte);
      ws.Cell(zeile++, 1).Set($"{BamSprache.Uebersetzung(181, "Datum")}: {DateTime.Today:dd.MM.yyyy}", letzteSpalte);
      // The address is written only for external documents with non-empty contact data, after one
      // blank row.
      if (!intern && anschrift.kontaktdaten is { } k && !k.IsEmpty())
      {
        zeile++;
        if (!string.IsNullOrEmpty(anschrift.anrede)) ws.Cell(zeile++, 1).Set(anschrift.anrede, letzteSpalte, bold: Bool3states.Richtig);
        // Postcode and town are joined and trimmed so that a missing part leaves no stray space;
        // blank lines are skipped.
        foreach (var z in (ReadOnlySpan<string>)[k.Name1, k.Name2, k.Strasse, $"{k.PLZ} {k.Ort}".Trim(), k.Land])
          if (!string.IsNullOrWhiteSpace(z)) ws.Cell(zeile++, 1).Set(z, letzteSpalte);
      }
      // Leaves one empty row between the header and the content.
      zeile++;
    }
    pageMgr.StandZeileNr = zeile;
  }



}//end ns
