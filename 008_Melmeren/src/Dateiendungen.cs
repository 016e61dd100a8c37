using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace Melmeren;

/// <summary>
/// Endungen von Dateipfaden.
/// </summary>
public static class Dateiendungen
{
	/// <summary>
	/// Marks where an ending starts. Startindex searches backwards for this character, and the
	/// returned ending includes it.
	/// </summary>
	public const char Anfang = '.';

	/// <summary>
	/// Separates several search patterns or filter entries in one string. In a dialog filter, each
	/// pair of entries on either side of it forms one selectable option.
	/// </summary>
	public const char Suchmusterverkettungstrenner = '|';
	public const string SuchmusterverkettungstrennerStr = ///////
		"|";
	/// <summary>
	/// Separates patterns inside a single filter option, so one option matches several endings, as
	/// in AuswahlfilterAutoCAD.
	/// </summary>
	public const char EinzeiligerSuchmusterverkettungstrenner = ';';
	public const string EinzeiligerSuchmusterverkettungstrennerStr = ///////
		";";
	
	public const string Suchmuster = "*.*";
	
	public const string Text = ///////////////////////
		".txt";
	public const string SuchmusterText = ///////////
		"*.txt";
	public const string AuswahlfilterText = ////////
		"Text (*.txt)|*.txt";
	
	public const string IFC = ///////////////////////
		".ifc";
	public const string SuchmusterIFC = ////////////
		"*.ifc";
	public const string AuswahlfilterIFC = /////////
		"IFC (*.ifc)|*.ifc";
	
	public const string XML = ///////////////////////
		".xml";
	public const string SuchmusterXML = ////////////
		"*.xml";
	public const string AuswahlfilterXML = /////////
		"XML (*.xml)|*.xml";
	
	public const string CSV = ///////////////////////
		".csv";
	public const string SuchmusterCSV = ////////////
		"*.csv";
	public const string AuswahlfilterCSV = /////////
		"CSV (*.csv)|*.csv";
	
	public const string ChSV = //////////////////////
		".chsv";
	public const string SuchmusterChSV = ////////////
		"*.chsv";
	public const string AuswahlfilterChSV = /////////
		"Character Separated Values (*.chsv)|*.chsv";
	/// <summary>
	/// This gives two separate dialog options, CHSV and CSV, not one option that matches both.
	/// </summary>
	public const string AuswahlfilterCh_CSV = ///////
		AuswahlfilterChSV + "|" + AuswahlfilterCSV;
	
	public const string Log = ////////////////////////
		".log";
	public const string SuchmusterLog = //////////////
		"*.log";
	public const string AuswahlfilterLog = ///////////
		"Log (*.log)|*.log";
	
	public const string PDF = ////////////////////////
		".pdf";
	public const string SuchmusterPDF = //////////////
		"*.pdf";
	public const string AuswahlfilterPDF = ///////////
		"PDF (*.pdf)|*.pdf";

	public const string Excel = //////////////////////
		".xlsx";
	public const string SuchmusterExcel = ////////////
		"*.xlsx";
	public const string AuswahlfilterExcel = /////////
		"Excel (*.xlsx)|*.xlsx";
	
	public const string DXF = ////////////////////////
		".dxf";
	public const string SuchmusterDXF = //////////////
		"*.dxf";
	public const string AuswahlfilterDXF = ///////////
		"DXF (*.dxf)|*.dxf";

	public const string DWG = ////////////////////////
		".dwg";
	public const string SuchmusterDWG = //////////////
		"*.dwg";
	public const string AuswahlfilterDWG = ///////////
		"DWG (*.dwg)|*.dwg";
	
	/// <summary>
	/// This gives two dialog options. AuswahlfilterAutoCAD, below, is a single option that matches
	/// both endings through ';'.
	/// </summary>
	public const string AuswahlfilteroptionenAutoCAD =// DXF|DWG
		AuswahlfilterDXF + "|" + AuswahlfilterDWG;
	public const string AuswahlfilterAutoCAD = ////// DXF und DWG
		"AutoCAD (*.dxf;*.dwg)|*.dxf;*.dwg";
	
	public const string ZalbeVel = /////////////////////
		".vdcl";
	public const string SuchmusterZalbeVel = ///////////
		"*.vdcl";
	public const string AuswahlfilterZalbeVel = ////////
		"ZalbeVel (*.vdcl)|*.vdcl";
	
	/// <summary>
	/// Three options: DXF, DWG and ZalbeVel.
	/// </summary>
	public const string AuswahlfilterCAD =/// AutoCAD|ZalbeVel
		AuswahlfilteroptionenAutoCAD+ "|" + AuswahlfilterZalbeVel;

	public const string POLY = //////////////////////
		".poly";
	public const string SuchmusterPOLY = ////////////
		"*.poly";
	public const string AuswahlfilterPOLY = /////////
		"POLY (*.poly)|*.poly";
	
	public const string BGRP = ///////////////////////
		".bgrp";
	public const string SuchmusterBGRP = /////////////
		"*.bgrp";
	public const string AuswahlfilterBGRP = //////////
		"BGRP (*.bgrp)|*.bgrp";
	
	public const string PRJ = ////////////////////////
		".prj";
	public const string SuchmusterPRJ = //////////////
		"*.prj";
	public const string AuswahlfilterPRJ = ///////////
		"PRJ (*.prj)|*.prj";

	/// <summary>
	/// Bitmap
	/// </summary>
	public const string BMP = ////////////////////////
		".bmp";
	/// <summary>
	/// Bitmap
	/// </summary>
	public const string SuchmusterBMP = //////////////
		"*.bmp";
	/// <summary>
	/// Bitmap
	/// </summary>
	public const string AuswahlfilterBMP = ///////////
		"BMP (*.bmp)|*.bmp";

	/// <summary>
	/// Portable Network Graphics
	/// </summary>
	public const string PNG = ////////////////////////
		".png";
	/// <summary>
	/// Portable Network Graphics
	/// </summary>
	public const string SuchmusterPNG = //////////////
		"*.png";
	/// <summary>
	/// Portable Network Graphics
	/// </summary>
	public const string AuswahlfilterPNG = ///////////
		"PNG (*.png)|*.png";

	/// <summary>
	/// Joint Photographic Experts Group
	/// </summary>
	public const string JPG = ////////////////////////
		".jpg";
	/// <summary>
	/// Joint Photographic Experts Group
	/// </summary>
	public const string SuchmusterJPG = //////////////
		"*.jpg";
	/// <summary>
	/// Joint Photographic Experts Group
	/// </summary>
	public const string AuswahlfilterJPG = ///////////
		"JPG (*.jpg)|*.jpg";

	/// <summary>
	/// Joint Photographic Experts Group
	/// </summary>
	public const string JPEG = ///////////////////////
		".jpeg";
	/// <summary>
	/// Joint Photographic Experts Group
	/// </summary>
	public const string SuchmusterJPEG = /////////////
		"*.jpeg";
	/// <summary>
	/// Joint Photographic Experts Group
	/// </summary>
	public const string AuswahlfilterJPEG = //////////
		"JPEG (*.jpeg)|*.jpeg";
	
	/// <summary>
	/// These are four patterns joined by '|'. A consumer has to split them, for example with
	/// SplitChSV, because a single file search does not interpret '|'.
	/// </summary>
	public const string SuchmusterBild = /////////////
		SuchmusterBMP + SuchmusterverkettungstrennerStr + SuchmusterPNG + SuchmusterverkettungstrennerStr + SuchmusterJPG + SuchmusterverkettungstrennerStr + SuchmusterJPEG;
	/// <summary>
	/// This yields four separate dialog options, one for each image type, rather than one combined
	/// option.
	/// </summary>
	public const string AuswahlfilterBild = //////////
		AuswahlfilterBMP + SuchmusterverkettungstrennerStr + AuswahlfilterPNG + SuchmusterverkettungstrennerStr + AuswahlfilterJPG + SuchmusterverkettungstrennerStr + AuswahlfilterJPEG;
	
	public const string EXE = ////////////////////////
		".exe";
	public const string SuchmusterEXE = //////////////
		"*.exe";
	public const string AuswahlfilterEXE = ///////////
		"EXE (*.exe)|*.exe";
	
	public const string ZIP = ////////////////////////
		".zip";
	public const string SuchmusterZIP = //////////////
		"*.zip";
	public const string AuswahlfilterZIP = ///////////
		"ZIP (*.zip)|*.zip";
	
	/// <summary>
	/// This is static readonly and not const, because the values come from other types at runtime.
	/// </summary>
	public static readonly string[] BamBewehrungbundeln =
	{
		BamTeppich.Dateiendung,
		NichtBamBewEinerLage.Dateiendung_(default(Versionszahl))
	};
	/// <summary>
	/// The char separator is appended, so the result is the same as using
	/// SuchmusterverkettungstrennerStr.
	/// </summary>
	public static string SuchmusterBamBewehrungbundeln =
		BamTeppich.DateiSuchmuster + Suchmusterverkettungstrenner + NichtBamBewEinerLage.DateiSuchmuster;
	
	/// <summary>
	/// Startindex subtracts this from the path length. Together with the pre-decrement, a dot is
	/// only found when at least two characters follow it, so "a.x" has no ending.
	/// </summary>
	public const byte MinZeichenlaenge = /////////////
		2;
	public const byte UeblicheLaengenbeschraenkung = //
		4;

	/// <summary>
	/// Diese Methode prüft, ob die beiden Dateiendungen gleich sind.
	/// </summary>
	/// <param name="dateiendung"></param>
	/// <param name="dateiendung_"></param>
	/// <returns></returns>
	public static bool Equals(object dateiendung, object dateiendung_)
	{
		if (dateiendung is string dateiendungStr &&
		    dateiendung_ is string dateiendung_Str)
			return Equals(dateiendungStr.AsSpan(), dateiendung_Str.AsSpan());
		return false;
	}
		
	/// <summary>
	/// Diese Methode prüft, ob die beiden Dateiendungen gleich sind.
	/// </summary>
	/// <param name="dateiendung"></param>
	/// <param name="dateiendung_"></param>
	/// <param name="caseSensitive"></param>
	/// <returns></returns>
	public static bool Equals
		(
			ReadOnlySpan<char> dateiendung,
			ReadOnlySpan<char> dateiendung_,
			bool caseSensitive = false
		)
		=> String_.SequenceEqual(dateiendung, dateiendung_, caseSensitive);

	/// <summary>
	/// Returns the index of the last dot before any separator, or -1. The scan starts at Length - 3
	/// because the pre-decrement comes first. Example: "a.txt" checks index 2 ('t') and then index
	/// 1 ('.'), returning 1. For "C:\d.x\file", the scan hits '\' first, so the result is -1 and a
	/// dot in a folder name is never used. A span shorter than 3 never enters the loop.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static int Startindex(ReadOnlySpan<char> dateipfad)
	{
		var i = dateipfad.Length - MinZeichenlaenge;
		
		while (--i > -1)
		{
			var c = dateipfad[i];
			if (c == Anfang) return i; // z.B. .txt
			if (c == '\\' || c == '/') break;
		}
		return -1;
	}
	
	/// <summary>
	/// Diese Methode liefert die Dateiendung des gegebenen Dateipfads oder <c>null</c>, falls es keine gibt.
	/// </summary>
	/// <param name="dateipfad"></param>
	/// <param name="defaultreturn"></param>
	/// <returns></returns>
	public static string Parse(string dateipfad, string defaultreturn = null)
	{
		var dateiendung = Parse(dateipfad.AsSpan());
		// A null path becomes an empty span through AsSpan, so this returns defaultreturn and does
		// not throw.
		return dateiendung.IsEmpty ? defaultreturn : dateiendung.ToString();
	}
	
	/// <summary>
	/// Diese Methode liefert die Dateiendung des gegebenen Dateipfads oder <c>null</c>, falls es keine gibt. <br />
	/// Die Ausgabe ist als “ReadOnlySpan<char>” typisiert.
	/// </summary>
	/// <param name="dateipfad"></param>
	/// <returns></returns>
	public static ReadOnlySpan<char> ParseAsSpan(string dateipfad)
		=> Parse(dateipfad.AsSpan());

	/// <summary>
	/// Diese Methode liefert die Dateiendung des gegebenen Dateipfads oder <c>null</c>, falls es keine gibt.
	/// </summary>
	/// <param name="dateipfad"></param>
	/// <returns></returns>
	public static ReadOnlySpan<char> Parse(ReadOnlySpan<char> dateipfad)
	{
		var startindex = Startindex(dateipfad);
		// Returns default, an empty span, when no ending is found. Callers should test IsEmpty,
		// because the span cannot be null.
		return startindex > -1 ? dateipfad.Slice(startindex) : default;
	}

	public static Span<System.Range> SplitChSV(ReadOnlySpan<char> dateisuchmusterChSV,
	                                    char trennzeichenDerSuchmuster = Suchmusterverkettungstrenner,
	                                    Span<System.Range> puffer = default)
	{
		// A string of length n holds at most n non-empty entries, so a buffer of the input's
		// length can never be too small. An empty input returns an empty span.
		if (puffer.Length < dateisuchmusterChSV.Length)
			puffer = new System.Range[dateisuchmusterChSV.Length];
		// Only the filled ranges are returned. Each range indexes into the input span, so the
		// caller needs the input to resolve them.
		return puffer.Slice(0, dateisuchmusterChSV.Split(puffer, trennzeichenDerSuchmuster, StringSplitOptions.RemoveEmptyEntries));
	}
	
	/// <summary>
	/// Uses the path manager's name comparison, so keys in dictionaries or sets compare the same
	/// way as file names.
	/// </summary>
	public static IEqualityComparer<string> Comparer
		=> SystempfadMgr.Namensvergleich;
}
