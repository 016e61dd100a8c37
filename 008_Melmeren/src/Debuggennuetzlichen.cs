/*
 * Reads 3D points from a text file with one point per line, and writes 3D line segments as an
 * AutoCAD script, which can then be opened with a given application.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

#nullable disable
namespace Melmeren;

static class Debuggennuetzlichen
{
	/// <summary>
	/// 3D-Punkte je Datei jeweils in einer Koordinatenpaarzeile
	/// </summary>
	public static Punkt[] KoordinatenpaarzeilenDateilesen(Dateipfad dateipfad, string koordinatentrenner = ", ")
	{
		// A missing file yields an empty array instead of an exception.
		return !File.Exists(dateipfad.Pfad) ? Array.Empty<Punkt>() : TEXT(dateipfad.Pfad, koordinatentrenner);

		static Punkt[] TEXT(string pfad, string koordinatentrenner)
		{
			// One stack buffer is reused for every line and handed to Punkt.TryParse, so no buffer
			// is allocated per line.
			Span<System.Range> sp_range_words = stackalloc System.Range[74];
			List<Punkt> punkte = new List<Punkt>(4); // 4 Punkte als Ausgangswert

			using (StreamReader sr = new StreamReader(File.OpenRead(pfad))) // synchron anstatt async
			{
				while (!sr.EndOfStream)
				{
					// Lines that fail to parse are skipped without notice.
					if (Punkt.TryParse(sr.ReadLine().AsSpan(), sp_range_words, out var punkt, koordinatentrenner))
					{
						punkte.Add(punkt);
					}
				}

				return punkte.ToArray();
			}
		}
	}


	/// <summary>
	/// bei <paramref name="culture"/> == <see langword="null"/> wird <see cref="CultureInfo.InvariantCulture"/> genutzt
	/// </summary>
	public static void ErstelleAutoCAD_Skript(ReadOnlySpan<Linie3D> linien, string dateipfad = "Linien.scr", CultureInfo culture = null, string befehl_sprachuebersetzung = "LINE", Zeichenfolge ausfuehrungsanwendungsbasisdateiname = default)
	{
		culture ??= CultureInfo.InvariantCulture;

		// An existing file at this path is overwritten.
		using (StreamWriter zeichenfolge = new StreamWriter(dateipfad))
		{
			foreach (var linie in linien)
			{
				zeichenfolge.WriteLine(befehl_sprachuebersetzung);
				zeichenfolge.WriteLine($@"{Format(linie.P0.X, culture)},{Format(linie.P0.Y, culture)},{Format(linie.P0.Z, culture)}");
				zeichenfolge.WriteLine($@"{Format(linie.P1.X, culture)},{Format(linie.P1.Y, culture)},{Format(linie.P1.Z, culture)}");
				// The empty line ends the line command before the next segment starts.
				zeichenfolge.WriteLine();
			}
		}


		// Opening only after the using block ensures the script is flushed and closed first.
		if (!String_.IsNullOrEmpty(ausfuehrungsanwendungsbasisdateiname.Zeichen))
		{
			SystempfadMgr.DateiOeffnenMit(ausfuehrungsanwendungsbasisdateiname, dateipfad);
		}


		static string Format(double value, IFormatProvider e) => value.ToString(e);
	}
}
