/*
 * Static helpers for Windows-style path strings and the file system. They split, join and compare
 * paths on the backslash, build copy names, and create, empty, delete, enumerate, open and probe
 * files and folders. Span overloads work on ReadOnlySpan<char> and write into caller buffers,
 * while the string overloads build new strings. Many file-system methods catch exceptions and hand
 * them back as a returned Exception, an out parameter or a false result instead of throwing.
 * Delete(DirectoryInfo, Bool) resets attributes through SetzeStrukturattribute before deleting,
 * Bereinigen and Empty use it for each subfolder, and DeleteDirectory relies on Empty before it
 * removes the then-empty folder. The nested UngueltigeZeichen struct holds the invalid-character
 * sets shared by IsGueltig and the name-cleaning methods.
 */
using System;
using System.Collections.Frozen;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;


using Microsoft.CodeAnalysis;


using static System.IO.Path;
using static System.Environment;
using static System.StringComparison;
using static Melmeren.SystempfadMgr.UngueltigeZeichen;
using static Melmeren.SystempfadMgr.OneDriveServices;


namespace Melmeren
{
	public static partial class SystempfadMgr
	{
		
		[Ermittlung("Siehe MaxShortPath on Windows in Join(params string?[] paths)")]	///<summary>Maximale Pfadlänge in Windows bei nicht standardmäßigem Betriebssystemmodus</summary>
		public const short MaxKurzlaengeWindows = 260;
		/// <summary>
		/// Equals short.MaxValue, the largest value the short type can hold.
		/// </summary>
		internal const short CircaMaxLaengeWindows = 32767;
		
		/// <summary> Natürlich kann auch mit Pfaden ohne Dateinamen gearbeitet werden.</summary>
		public const byte
			MinOrtsnamenzeichenanzahl = 1,
			MinPfadkettenzeichenanzahl = 2,
			MaxOrtsnamenzeichenanzahl = 255;

		public const string ZalbeVelBackupOrdnername = "BamBackup";
		/// <summary>
		/// Fixed to the Windows backslash rather than taken from Path.DirectorySeparatorChar. The
		/// split, trim and join helpers below only look at DirectorySeparator, so they never split
		/// or trim at '/'.
		/// </summary>
		public const char
			DirectorySeparator = '\\',
			AltDirectorySeparator = '/',
			VolumeSeparator = ':';

		/// <summary>
		/// PfadpraefixUNC expands to the eight characters \\?\UNC\ and TrimPraefixUNC depends on
		/// that exact layout when it removes six of them.
		/// </summary>
		public const string
			DirectorySeparatorStr = "\\",
			PfadpraefixUNC = $@"{DirectorySeparatorStr}{DirectorySeparatorStr}?{DirectorySeparatorStr}UNC{DirectorySeparatorStr}";

		/// <summary>Mögliche Dateinamenkollision in Ordnern für Windows</summary>
		public const bool NamensvergleichCaseSensitiv = false;
		/// <summary>
		/// Kept in step with NamensvergleichCaseSensitiv = false, so names are compared ordinally
		/// and without regard to case.
		/// </summary>
		[Ermittlung("Siehe Path.cs")]
		public const StringComparison Namensvergleichstyp = OrdinalIgnoreCase;
		/// <summary>
		/// Placed between the base name and the copy number or timestamp by both Ortskopienname
		/// overloads.
		/// </summary>
		public const string Basisnamenkopiezusatztrenner = " - ";
		
		
		/// <returns>Tatsächlich erfolgte Rückgabe des Kombinationsoperanden für Fallunterscheidung</returns>
		public static string VerzeichnisebenentrennerbedarfZwischen(ReadOnlySpan<char> pfad0, ReadOnlySpan<char> pfad1) => !pfad0.IsEmpty && !pfad1.IsEmpty && pfad0[^1] != DirectorySeparator && pfad1[0] != DirectorySeparator ? DirectorySeparatorStr : "";
		/// <summary>Keine Abstraktion damit kein rechenzeitintensives String/Span-Konvertieren bei z.B. Hinzufügen des Installationspfads zum Dateinamen nötig ist</summary>
		/// <param name="pfad0">[in]</param>
		/// <param name="pfad1">[in]</param>
		public static string Combine(ReadOnlySpan<char> pfad0, ReadOnlySpan<char> pfad1) => $@"{pfad0}{VerzeichnisebenentrennerbedarfZwischen(pfad0, pfad1)}{pfad1}";
		/// <summary>
		/// Writes pfad0, the separator needed between the two parts and pfad1 into puffer. When
		/// puffer is shorter than the total, a new array of exactly that length replaces it, so the
		/// returned span may not refer to the caller's buffer. Example: "C:\a" and "b.txt" need one
		/// separator, for a total of 4+1+5 = 10 chars. The unnamed Nichts parameter only selects
		/// this overload.
		/// </summary>
		public static Span<char> Combine(ReadOnlySpan<char> pfad0, ReadOnlySpan<char> pfad1, Nichts _, Span<char> puffer)
		{
			string r = VerzeichnisebenentrennerbedarfZwischen(pfad0, pfad1);
			int gesamtlaenge = pfad0.Length + r.Length + pfad1.Length;
			if (puffer.Length < gesamtlaenge)
				puffer = new char[gesamtlaenge];
			return puffer.CopyFrom(pfad0, r.AsSpan(), pfad1);
		}
		/// <summary>
		/// A path whose name part without extension is empty is treated as a folder path already:
		/// "C:\a\" comes back unchanged, while "C:\a\b.txt" yields "C:\a".
		/// </summary>
		public static string? GetDirectoryPath(string pfad) => GetFileNameWithoutExtension(pfad.AsSpan()).IsNullOrEmpty() ? pfad : GetDirectoryName(pfad);
		/// <summary>
		/// Cuts only the last extension, so "C:\a\b.tar.gz" becomes "C:\a\b.tar". Without an
		/// extension the input span is returned as is.
		/// </summary>
		public static ReadOnlySpan<char> GetFilepathWithoutExtension(ReadOnlySpan<char> dateipfad) => GetExtension(dateipfad) is { IsEmpty: false } extension ? dateipfad[..^extension.Length] : dateipfad;
		
		/// <summary>
		/// Trailing backslashes are trimmed first, so "C:\a\b.txt\" still yields folder "C:\a" and
		/// name "b.txt", and the folder part loses its own trailing separator too. SplitAt then
		/// divides the name at its last dot into base name and extension.
		/// </summary>
		public static void Split(ReadOnlySpan<char> pfad, out ReadOnlySpan<char> ordnerpfad, out ReadOnlySpan<char> basisdateiname, out ReadOnlySpan<char> dateiendung)
		{
			pfad = pfad.TrimEnd(DirectorySeparator);
			var dateinamensbasisundendung = GetFileName(pfad);
			ordnerpfad = pfad[..^dateinamensbasisundendung.Length].TrimEnd(DirectorySeparator);
			basisdateiname = dateinamensbasisundendung.SplitAt(dateinamensbasisundendung.LastIndexOf('.'), out dateiendung, Ablaufgrenze.Ende);
		}
		/// <summary>
		/// Same split without separating the extension: "C:\a\b\" gives ordnerpfad "C:\a" and
		/// ortsname "b". IsGueltig relies on this trimming.
		/// </summary>
		public static void Split(ReadOnlySpan<char> pfad, out ReadOnlySpan<char> ordnerpfad, out ReadOnlySpan<char> ortsname)
		{
			pfad = pfad.TrimEnd(DirectorySeparator);
			ortsname = GetFileName(pfad);
			ordnerpfad = pfad[..^ortsname.Length].TrimEnd(DirectorySeparator);
		}
		public static ReadOnlySpan<char> QuellordnerketteKuerzen(ReadOnlySpan<char> pfad, int maxZeichenlaenge) => pfad.TrimStart(DirectorySeparator, maxZeichenlaenge);
		public static ReadOnlySpan<char> Basisname(ReadOnlySpan<char> pfad) => GetFileNameWithoutExtension(pfad);//Ordnername auch mit Endpunkt möglich

		/// <summary>
		/// Produces "&lt;basisname&gt; - (&lt;kopiennummer&gt;)&lt;anhang&gt;". For example,
		/// "Bericht", 2 and ".txt" give "Bericht - (2).txt", with kopiennummer written as it
		/// formats itself.
		/// </summary>
		public static string Ortskopienname(ReadOnlySpan<char> basisname, LaufendeNr<int> kopiennummer, ReadOnlySpan<char> anhang = default) => $"{basisname}{Basisnamenkopiezusatztrenner}({kopiennummer}){anhang}";
		/// <summary>
		/// Uses a timestamp instead of a number and writes four parts one after another into
		/// puffer: basisname, trenner (default " - "), the timestamp in the sortable format with a
		/// colon substitute, and anhang. Unlike Combine, puffer is never replaced, so it must
		/// already be long enough for all four parts. The Nichts parameter only selects this
		/// overload.
		/// </summary>
		public static Span<char> Ortskopienname(ReadOnlySpan<char> basisname, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(Basisnamenkopiezusatztrenner)] ReadOnlySpan<char> trenner, in DateTime zeitstempel, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue("")] ReadOnlySpan<char> anhang, Nichts _, [Ermittlung("LengthLengthMaxZeichenlaengeLength")] Span<char> puffer)
		{
			// i tracks the next free position, and each CopyTo advances it by the number of
			// characters it wrote.
			var i = (Index)basisname.CopyTo(puffer, 0).Count;
			i += trenner.CopyTo(puffer, i).Count;
			i += zeitstempel.ToSpan(puffer[(int)i..], DatumZeit.ZeichenformatSortierbarMitKolonersatz.AsSpan()).Length;//Doppelpunkt darf nicht im Dateinamen vorkommen
			i += anhang.CopyTo(puffer, i).Count;
			// Only the written prefix of puffer is returned.
			return puffer[..i.Wert];
		}
		///<returns>Falls der Ordnername 'Eg' im 'C:/Eg/zalbeVel_Testumgebung' gefordert wird</returns>
		public static Indexoffset Ortsnamenbereich(ReadOnlySpan<char> pfad, ZahlensinnRechtsNachLinks<Index> _zielort, Indexoffset defaultreturn = default)
		{
			// Returns the character range of one name counted from the right: _zielort 0 is the
			// last name, 1 the one before it. For example, "C:\Eg\zalbeVel_Testumgebung" with 1
			// first finds separators at 5 and then 2, giving the range 2..5, and the result runs
			// from 3 to 4, which is "Eg". An empty path gives defaultreturn.
			if (pfad.IsEmpty)
				return defaultreturn;
			
			// A single trailing separator is stepped over, so "C:\Eg\" is read like "C:\Eg". A
			// path consisting only of that separator yields defaultreturn.
			Index endberechenung = pfad.LastIndex();
			if (pfad[(int)endberechenung] == DirectorySeparator)
			{
				endberechenung = (int)endberechenung - 1;
				if (endberechenung.Ungueltig())
					return defaultreturn;
			}
			
			ReadOnlySpan<char> suchzeichen = new[] { DirectorySeparator };
			Index einwertigstellen = _zielort.Zahl;
			Indexfolge zielBereich = Indexfolge.DefaultUngueltig();

			// Each pass finds the separator left of endberechenung and shifts the window one name
			// to the left: the new start is that separator and the new end is the previous start.
			// The loop runs _zielort+1 times and stops early when no separator is left.
			for (Index i = -1; (int)(i = (int)i + 1) <= (int)einwertigstellen;)
			{
				int letzterTrenner = (int)pfad.LastIndexOf(suchzeichen, endberechenung, OrdinalIgnoreCase);
				if (letzterTrenner < 0)//keine weiteren Trenner
					break;
				zielBereich = new Indexfolge(letzterTrenner, zielBereich.Start);
				endberechenung = letzterTrenner - 1;
			}
			if (einwertigstellen == 0)//Annahme Verzeichnispfad, deshalb längeres ToString() für Ausschniteindeutigkeit mit Namen 'Eg' vermeiden
			{
				if (zielBereich.Start.Ungueltig())
					return pfad.Indexbereich();//ToString() mit vollem, nicht besser zu verstehenden Zielnamen, denn Stammordnerangabe sollte empfohlen werden
				// For the last name the end is still unset after one pass, so the path length is
				// used. "C:\Eg\zalbeVel_Testumgebung" (27 chars) gives start 5 and end 27, for a
				// result from 6 to 26.
				if (zielBereich.End.Ungueltig())
					zielBereich = new Indexfolge(zielBereich.Start, pfad.Length);
			}
			// At least one character must lie between the two bounds, otherwise defaultreturn
			// comes back. The end is handed over as End-1, the last character of the name.
			return (int)(zielBereich.End - zielBereich.Start) > 1 ? new Indexoffset(zielBereich.Start + 1, new System.Index((int)(zielBereich.End - 1))) : defaultreturn;
		}
		/// <summary>
		/// Checks each name as a file directly inside ordnerpfad and stops at the first missing
		/// one. With no names it returns true.
		/// </summary>
		public static bool FilesExistIn(string ordnerpfad, params ReadOnlySpan<string> dateinamen)
		{
			foreach (var dateiname in dateinamen)
				if (!File.Exists(Path.Combine(ordnerpfad, dateiname)))
					return false;
			return true;
		}
		/// <summary>
		/// Walks up the second path with GetDirectoryName until it equals the first path or runs
		/// out. Comparison is ordinal and case-sensitive, so both paths must be written alike:
		/// "C:\a" is a parent of "C:\a\b\c", but "C:\a\" or "c:\a" is not. Empty input gives false,
		/// and identical input gives rueckgabeBeiGleichheit.
		/// </summary>
		public static bool Ueber_UntergeordnetheitsbeziehungBesteht(ReadOnlySpan<char> uebergeordneterAbsolutpfad, ReadOnlySpan<char> untergeordneterAbsolutpfad, bool rueckgabeBeiGleichheit = false, Bool inUNC_Umwandeln = Bool.No)
		{
			if (uebergeordneterAbsolutpfad.IsNullOrEmpty() || untergeordneterAbsolutpfad.IsNullOrEmpty())
				return false;
			if (uebergeordneterAbsolutpfad.SequenceEqual(untergeordneterAbsolutpfad))
				return rueckgabeBeiGleichheit;
			if (inUNC_Umwandeln.IsTrue())
			{
				uebergeordneterAbsolutpfad = UNCPath(uebergeordneterAbsolutpfad);
				untergeordneterAbsolutpfad = UNCPath(untergeordneterAbsolutpfad);
			}
			// Paths with different roots end the check here, before any walk starts.
			if(!GetPathRoot(uebergeordneterAbsolutpfad).SequenceEqual(GetPathRoot(untergeordneterAbsolutpfad)))
				return false;
			for (var untergeordneterPfad_ = untergeordneterAbsolutpfad; ;)
			{
				untergeordneterPfad_ = GetDirectoryName(untergeordneterPfad_);
				if (uebergeordneterAbsolutpfad.SequenceEqual(untergeordneterPfad_))
					return true;
				// The span overload of GetDirectoryName yields an empty result above the root,
				// which ends the walk.
				if (untergeordneterPfad_.IsNullOrEmpty())
					break;
			}
			return false;
		}
		/// <summary>
		/// GetRelativePath returns "." for the same folder and returns the target unchanged when no
		/// relative form exists, e.g. on another drive. Both cases give "", and pfadeSindGleich
		/// tells them apart. "C:\a" and "C:\a\b\c.txt" give "b\c.txt".
		/// </summary>
		public static string RelativpfadZu(string referenzOrdnerpfad, string pfad, out bool pfadeSindGleich)
		{
			var r = GetRelativePath(referenzOrdnerpfad, pfad);
			pfadeSindGleich = r == ".";
			return !pfadeSindGleich && r != pfad ? r : "";
		}
		/// <summary>
		/// dateisuchmustern holds several patterns separated by '|', such as "*.txt|*.log", and
		/// each is run through Directory.EnumerateFiles in turn. A file matching two patterns is
		/// yielded twice. Because this is an iterator, the folder check runs only when enumeration
		/// starts.
		/// </summary>
		public static IEnumerable<string> EnumerateFilesChSV(string ordnerpfad, string dateisuchmustern)
		{
			if (!Directory.Exists(ordnerpfad))
				yield break;
			foreach (var suchmuster in dateisuchmustern.Split('|'))
				foreach (var file in Directory.EnumerateFiles(ordnerpfad, suchmuster))
					yield return file;
		}
		/// <summary>
		/// Only files directly in dir are returned. Extensions are compared with default string
		/// equality, so they must include the dot and match case: ".txt" does not match "x.TXT".
		/// </summary>
		internal static IEnumerable<FileInfo> EnumerateFileInfos(DirectoryInfo dir, params string[] extensions)
		{
			if (!extensions.IsNullOrEmpty() && dir.Exists)
				foreach (var file in dir.EnumerateFiles())
					if (extensions.Contains(file.Extension))
						yield return file;
		}
		/// <summary>
		/// Collects matching files from ordnerpfad and, while unterordnertiefe is above zero, from
		/// its subfolders, with the depth lowered by one per level; 0 means the folder alone.
		/// Subfolders whose name without extension appears in ausnahmeUnterordnernamen are skipped
		/// along with their contents. An exception empties the result of that call only, so an
		/// unreadable subfolder drops just its own files, while an error at the top returns
		/// nothing.
		/// </summary>
		public static List<string> GetFiles(this string ordnerpfad, string dateisuchmuster, int unterordnertiefe, params ReadOnlySpan<string> ausnahmeUnterordnernamen)
		{
			try
			{
				var dateien = Directory.GetFiles(ordnerpfad, dateisuchmuster).ToList();
				if (unterordnertiefe > 0)
					foreach (var ordnerpfad_ in Directory.GetDirectories(ordnerpfad))
						if (!ausnahmeUnterordnernamen.ContainsSequence(GetFileNameWithoutExtension(ordnerpfad_.AsSpan()), false))
							dateien.AddRange(GetFiles(ordnerpfad_, dateisuchmuster, unterordnertiefe - 1, ausnahmeUnterordnernamen));
				return dateien;
			}
			catch
			{
				return [];
			}
		}
		
		/// <summary>
		/// Creates a missing folder first when createIfNotExist is set; otherwise a missing folder
		/// gives an empty array. A null or empty searchpattern lists all files.
		/// </summary>
		public static FileInfo[] SearchDirectory(string directoryPath, string? searchpattern = null, bool createIfNotExist = true)
		{
			if (!Directory.Exists(directoryPath))
				if (createIfNotExist)
					ErzeugeOrdner(directoryPath);
				else
					return [];
			var d = new DirectoryInfo(directoryPath);
			return searchpattern.IsNullOrEmpty() ? d.GetFiles() : d.GetFiles(searchpattern);
		}
		/// <summary>
		/// Returns true when the folder exists or was created. On failure the error is shown in a
		/// message box and false is returned instead of throwing.
		/// </summary>
		internal static bool ErzeugeOrdner(string ordnerpfad)
		{
			if (Directory.Exists(ordnerpfad))
				return true;
			try
			{
				Directory.CreateDirectory(ordnerpfad);
				return true;
			}
			catch(Exception exp)
			{
				User32.MessageBox.Show(exp.Message + NewLine + ordnerpfad + " Error");
				return false;
			}
		}
		/// <returns>Kein vorhandener/hinzugefügter Ordner oder <see cref="Exception"/></returns>
		public static Optional<DirectoryInfo> OrdnerexistenzSicherstellen(string ordnerpfad, bool leerenFallsBereitsvorhanden, out Exception? problem)
		{
			// A value comes back only when the folder was created, or was present and then
			// emptied. An existing folder that is not to be emptied gives the default Optional
			// with problem null, and a failure gives the default Optional with problem set.
			problem = null;
			try
			{
				DirectoryInfo? r = null;
				if (!Directory.Exists(ordnerpfad))
					r = Directory.CreateDirectory(ordnerpfad);
				else if (leerenFallsBereitsvorhanden)
				{
					// CreateDirectory on an existing folder just returns its DirectoryInfo, which
					// Empty then clears.
					r = Directory.CreateDirectory(ordnerpfad);
					Empty(r);
				}
				if (r != null)
					return r;
			}
			catch (Exception exp)
			{
				problem = exp;
			}
			return default;
		}
		/// <summary>
		/// Makes sure the folder exists and that no file of that name remains in it, so the caller
		/// can write a new file at dateipfad. File.Delete does not fail when the file is missing.
		/// Null means success; on failure dateipfad is set to "" and the exception is returned.
		/// </summary>
		public static Exception? VorbereitungNeuesDateischreibens(string ordnerpfad, string dateiname, out string dateipfad)
		{
			try
			{
				if (!Directory.Exists(ordnerpfad))
					Directory.CreateDirectory(ordnerpfad);
				File.Delete(dateipfad = Path.Combine(ordnerpfad, dateiname));
				return null;
			}
			catch (Exception e)
			{
				dateipfad = "";
				return e;
			}
		}
		
		/// <summary>
		/// Clears both files and subfolders but keeps the folder itself.
		/// </summary>
		public static Exception? Empty(this DirectoryInfo directory) => Bereinigen(directory, Pfadortsoptionen.Ordner | Pfadortsoptionen.Datei);
		/// <summary>
		/// Files are deleted first, then each subfolder through Delete with recursion. The first
		/// exception stops the work and is returned, and whatever was removed before it stays
		/// deleted. A missing folder counts as success.
		/// </summary>
		public static Exception? Bereinigen(this DirectoryInfo directory, Pfadortsoptionen zuLoeschendeUntergeordneten)
		{
			try
			{
				if (!directory.Exists)
					return null;
				if (zuLoeschendeUntergeordneten.HasFlag_(Pfadortsoptionen.Datei))
					foreach (var f in directory.EnumerateFiles())
						f.Delete();
				if (zuLoeschendeUntergeordneten.HasFlag_(Pfadortsoptionen.Ordner))
					foreach (var o in directory.EnumerateDirectories())
						Delete(o, Bool.Yes);
			}
			catch (Exception exp)
			{
				return exp;
			}
			return null;
		}
		/// <summary>
		/// Opens or creates the file, truncates it to zero bytes and closes it, so the stream
		/// handed back is already closed.
		/// </summary>
		public static FileStream EmptyFile(string dateipfad)
		{
			var dateistrom = File.Open(dateipfad, FileMode.OpenOrCreate, FileAccess.ReadWrite);
			lock (dateistrom)
				dateistrom.SetLength(0);
			dateistrom.Close();
			return dateistrom;
		}
		/// <summary>
		/// Resets the attributes of the folder tree before deleting, because DirectoryInfo.Delete
		/// fails on read-only entries. Any exception is returned rather than thrown.
		/// </summary>
		public static Exception? Delete(this DirectoryInfo directory, Bool recursive)
		{
			try
			{
				directory.SetzeStrukturattribute(FileAttributes.Normal, recursive);
				directory.Delete(recursive.IsTrue());
				return null;
			}
			catch (Exception e)
			{
				return e;
			}
		}
		public static bool DeleteDirectory(string path, bool recursive = true) => DeleteDirectory(path, out _, recursive);
		/// <summary>
		/// Deletes the specified directory and, optionally, its contents.
		/// </summary>
		/// <param name="path">The name of the directory to remove.</param>
		/// <param name="exception">Exception which occurred.</param>
		/// <param name="recursive"><c>True</c> to remove directories, subdirectories, and files in <paramref name="path"/>; otherwise, <c>False</c>.</param>
		/// <returns><c>True</c> if the <paramref name="path"/> was successfully deleted, otherwise <c>False</c> and stores exception.</returns>
		public static bool DeleteDirectory(string path, out Exception? exception, bool recursive = true)
		{
			exception = null;
			if (!Directory.Exists(path))
				return true;//desired directory already doesn't exist
			var directory = new DirectoryInfo(path);
			
			// A recursive delete first clears the contents through Empty, so the final Delete only
			// has to remove an empty folder. Without recursion, a folder that still has contents
			// makes that call fail and false is returned.
			if (recursive)
				if ((exception = directory.Empty()) != null)
					return false;

			try { directory.Delete(); } catch (Exception exp) { exception = exp; return false; }

			return true;
		}
		/// <summary>
		/// Deletes the files in order and stops at the first failure, returning false with its
		/// message; earlier files stay deleted. The folder is removed only when directorypath is
		/// given and deleteDir is true, and Directory.Delete fails if anything is still in it.
		/// </summary>
		public static bool Delete(IEnumerable<FileInfo> files, out string expMsg, string? directorypath = null, bool deleteDir = false)
		{
			expMsg = "";
			try { foreach (var f in files) f.Delete(); } catch (Exception exp) { expMsg = exp.Message; return false; }
			if ((directorypath != null) & deleteDir)
				try { Directory.Delete(directorypath); } catch (Exception exp) { expMsg = exp.Message; return false; }
			return true;
		}

		/// <summary>
		/// With the default Abbrechen, an existing target is reported as a returned
		/// PfadortExistiertbereitException and nothing is touched. With other values Directory.Move
		/// is attempted, and its own error, if any, is returned.
		/// </summary>
		public static Exception? OrdnerpfadUmbenennen(string urspruenglicherPfad, string neuerPfad, Vorgangssteuerung fallsNeuerPfadVorhanden = Vorgangssteuerung.Abbrechen)
		{
			if (Directory.Exists(neuerPfad) && fallsNeuerPfadVorhanden == Vorgangssteuerung.Abbrechen)
				return new PfadortExistiertbereitException(neuerPfad, "Path (target) already exists:");
			try
			{
				Directory.Move(urspruenglicherPfad, neuerPfad);
			}
			catch (Exception exp)
			{
				return exp;
			}
			return null;
		}
		/// <summary>
		/// When recursive, subfolders are handled first; then the given attributes go on each file
		/// and Normal on the folder itself. The first exception aborts the walk and is returned.
		/// </summary>
		public static Exception? SetzeStrukturattribute(this DirectoryInfo dir, FileAttributes attributes, Bool recursive)
		{
			try
			{
				if (recursive.IsTrue())
					foreach (var subDir in dir.EnumerateDirectories())
						subDir.SetzeStrukturattribute(attributes, recursive);
				foreach (var file in dir.EnumerateFiles())
					file.Attributes = attributes;
				dir.Attributes = FileAttributes.Normal;
				return null;
			}
			catch (Exception exp)
			{
				return exp;
			}
		}
		/// <summary>
		/// Accepts the extension with or without its dot, so "txt" and ".txt" both turn
		/// "C:\a\b.log" into "C:\a\b.txt".
		/// </summary>
		public static string ErsetzeDateiendung(string dateipfad, string neueDateiendung) => ChangeExtension(dateipfad, neueDateiendung[0] == '.' ? neueDateiendung : '.' + neueDateiendung);
		/// <summary>
		/// Creates the file when it is missing, or deletes and recreates it when it exists and
		/// leerenFallsBereitsvorhanden is set. The stream is closed before it is returned. A kept
		/// existing file gives the default Optional with problem null.
		/// </summary>
		public static Optional<FileStream> DateiexistenzSicherstellen(string dateipfad, bool leerenFallsBereitsvorhanden, out Exception? problem)
		{
			problem = null;
			try
			{
				FileStream? r = null;
				if (!File.Exists(dateipfad))
					r = File.Create(dateipfad);
				else if (leerenFallsBereitsvorhanden)
				{
					File.Delete(dateipfad);
					r = File.Create(dateipfad);
				}
				if (r != null)
				{
					r.Close();
					return r;
				}
			}
			catch (Exception exp)
			{
				problem = exp;
			}
			return default;
		}
		/// <summary>
		/// Deletes every file matching any of the '|'-separated patterns. The first failure stops
		/// the loop and is returned, and earlier deletions remain.
		/// </summary>
		public static Exception? DeleteFilesChSV(string ordnerpfad, string dateisuchmustern)
		{
			try
			{
				if (Directory.Exists(ordnerpfad))
					foreach (var file in EnumerateFilesChSV(ordnerpfad, dateisuchmustern))
						File.Delete(file);
			}
			catch (Exception exp)
			{
				return exp;
			}
			return null;
		}
		/// <summary>
		/// Hands back the exception from File.Delete instead of throwing; a missing file is not an
		/// error there.
		/// </summary>
		public static Exception? DeleteFile(this string dateipfad)
		{
			try { File.Delete(dateipfad); }
			catch (Exception exp) { return exp; }
			return null;
		}
		
		/// <summary> Überprüft, ob ein Verzeichnis leer ist. Beachtet insbesondere Verstecktheit </summary>
		/// <returns> <see langword="true"/>, wenn im Verzeichnis keine Dateien tatsächlich vorhanden sind </returns>
		public static bool DirectoryIsEmpty(string path, bool checkDirectoryExists = true) => checkDirectoryExists && !Directory.Exists(path) || !Directory.EnumerateFileSystemEntries(path).Any();
		/// <summary>
		/// dateipfad is left unchanged when no file exists there. Otherwise
		/// DateinameAnpassenWennVorhandenIm supplies a name in the same folder, and the path is
		/// rebuilt only when that name differs.
		/// </summary>
		public static void DateinameAnpassenWennVorhanden(ref string dateipfad)//ref statt return, falls Aufruf vor schreibender Initialisierung dennoch zulässig bleiben soll
		{
			if (!File.Exists(dateipfad))
				return;
			var ordnerpfad = GetDirectoryName(dateipfad.AsSpan());
			var dateiname = GetFileName(dateipfad)!;
			var umbenannt = DateinameAnpassenWennVorhandenIm(ordnerpfad, dateiname, dateiname)!;
			if (umbenannt != dateiname)
				dateipfad = Combine(ordnerpfad, umbenannt.AsSpan());
		}
		public static string? DateinameAnpassenWennVorhandenIm(ReadOnlySpan<char> ordnerpfad, string dateiname, string? defaultreturn = null) => OrtsnameAnpassenWennVorhandenIm(ordnerpfad, dateiname, defaultreturn);
		
	///<summary>Nutzt den Browser z.B. um PDF im Webbrowser zu öffnen</summary>
	[Anwendungskontext($"{nameof(ProcessStartInfo.UseShellExecute)} = true instructs the OS to execute a process via a shell instead of doing it directly. For example, you can't execute a txt file per se (because it's not executable) but with shell execute you can, it will run it through shell which will open it in default text editing application. It has a bunch of other side-effects and implications as well.")]
	public static System.Threading.Tasks.Task<Process?>? DateiAusfuehren(string dateipfad, ProcessWindowStyle windowStyle = ProcessWindowStyle.Normal, bool useShellExecute = true)
	{
		// Process.Start runs inside a thread-pool task, so failures while starting surface in the
		// returned task. The catch only covers building the start info, and null means that setup
		// step failed.
		try
		{
			var psi = new ProcessStartInfo { FileName = dateipfad, UseShellExecute = useShellExecute, WindowStyle = windowStyle };
			return Task.Run(() => Process.Start(psi));
		}
		catch (Exception exp)
		{
			User32.MessageBox.Show(exp.Message, nameof(DateiAusfuehren), User32.MessageBoxButtons.Ok, User32.MessageBoxIcon.Error);
			return null;
		}
	}
	/// <summary>Nutzt die mit Dateiendung verknüpfte Anwendung</summary>
	public static bool DateiOeffnen(this string dateipfad) => Process.Start(new ProcessStartInfo { FileName = dateipfad, UseShellExecute = true }) != null;
	/// <summary>
	/// Starts the program with dateipfad as its single argument. The argument-list overload quotes
	/// the path, so spaces in it stay together.
	/// </summary>
	public static Process? DateiOeffnenMit(Zeichenfolge anwendungsbasisdateiname, string dateipfad) => Process.Start(anwendungsbasisdateiname.Zeichen, new[] { dateipfad });

		/// <returns>
		/// Die Datei ist in einem Prozess geöffnet.<br></br>
		/// Eine Ausnahme tritt beispielsweise dann ein, wenn die angeforderte File-Zugriffsart verweigert wird.
		/// Mögliche Ausnahmen sind DirectoryNotFoundException, IOException oder NotSupportedException
		/// </returns>
		public static bool IsGesperrtFuer(this FileInfo file, FileAccess access, FileShare share = FileShare.None)
		{
			// Tries to open the file with the requested access and share mode, and a successful
			// open is closed again at once. Any IOException counts as locked, including a missing
			// file, since FileNotFoundException derives from IOException. Other exceptions such as
			// UnauthorizedAccessException propagate.
			FileStream? stream = null;
			try
			{
				stream = file.Open(FileMode.Open, access, share);
			}
			catch (IOException)
			{
				return true;
			}
			finally
			{
				stream?.Close();
			}
			return false;
		}
		/// <summary>
		/// Same probe for a Dateipfad, opened through its Pfad.
		/// </summary>
		public static bool IsGesperrtFuer(this Dateipfad file, FileAccess access, FileShare gleichzeitigeFreigabeFuerAndereProzesse = FileShare.None)
		{
			FileStream? stream = null;
			try
			{
				stream = File.Open(file.Pfad, FileMode.Open, access, gleichzeitigeFreigabeFuerAndereProzesse);
			}
			catch (IOException)
			{
				return true;
			}
			finally
			{
				stream?.Close();
			}
			return false;
		}
		/// <summary>
		/// Creates and deletes a file named pfad followed by a new GUID and ".txt". pfad is used
		/// exactly as given, so it needs a trailing separator for the file to land inside the
		/// folder. Only UnauthorizedAccessException gives false; other errors propagate.
		/// </summary>
		public static bool Ordnerschreib_loeschrechte_Bestehen(string pfad)
		{
			try
			{
				var dateiname = $"{pfad}{Guid.NewGuid()}{".txt"}";
				File.Create(dateiname).Close();
				File.Delete(dateiname);
			}
			catch (UnauthorizedAccessException)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// DriveInfo.VolumeLabel throws for drives that are not ready, so it is read inside try,
		/// and the label is set to "" on failure.
		/// </summary>
		public static Exception? TryGetVolumeLabel(this DriveInfo d, out string volumeLabel) { try { volumeLabel = d.VolumeLabel; return null; } catch (Exception exp) { volumeLabel = ""; return exp; } }
		/// <summary>
		/// Returns the first drive whose label equals volumebezeichnung exactly, compared ordinally
		/// and case-sensitively. typ and dienstbereitschaft filter only when they carry a value.
		/// Drives whose label cannot be read are passed over.
		/// </summary>
		public static DriveInfo? Laufwerk(string volumebezeichnung, Optional<Schaltzustand> dienstbereitschaft = default, Optional<DriveType> typ = default)
		{
			ArgumentNullException.ThrowIfNull(volumebezeichnung);
			foreach (var drive in DriveInfo.GetDrives())
				if (typ.NoValueOrEquals_(drive.DriveType) && dienstbereitschaft.NoValueOrEquals_((Schaltzustand)(byte)drive.IsReady.ToBinaryNum()) && drive.TryGetVolumeLabel(out var bezeichnung) == null && volumebezeichnung == bezeichnung)
					return drive;
			return null;
		}
		public static string? GoogleDrivePfad() => Laufwerk("Google Drive")?.Name;//z.B. "H:\"
		/// <summary>
		/// Reads the environment variable named after the enum member, e.g. OneDriveCommercial
		/// reads "OneDriveCommercial". The result is null when the variable is not set.
		/// </summary>
		public static string? OneDrivePfad(OneDriveServices variable) => GetEnvironmentVariable(variable.ToString());
		/// <summary>
		/// Checks in the order OneDrive, OneDriveConsumer, OneDriveCommercial and returns the first
		/// service whose folder equals or contains pfad; None as input checks all three. An unset
		/// variable becomes an empty span, which makes the containment check false.
		/// </summary>
		public static OneDriveServices SitzInOneDrive(string pfad, OneDriveServices onedrive = None)
		{
			if (onedrive is None)
				onedrive = ValidOneDriveServices;
			if (onedrive.HasFlag_(OneDrive) && Ueber_UntergeordnetheitsbeziehungBesteht(OneDrivePfad(OneDrive).AsSpan(), pfad, true, Bool.Yes)) return OneDrive;
			if (onedrive.HasFlag_(OneDriveConsumer) && Ueber_UntergeordnetheitsbeziehungBesteht(OneDrivePfad(OneDriveConsumer).AsSpan(), pfad, true, Bool.Yes)) return OneDriveConsumer;
			if (onedrive.HasFlag_(OneDriveCommercial) && Ueber_UntergeordnetheitsbeziehungBesteht(OneDrivePfad(OneDriveCommercial).AsSpan(), pfad, true, Bool.Yes)) return OneDriveCommercial;
			return None;
		}
#pragma warning disable CA1822 // Eigenschaften als statisch markieren
		/// <summary>
		/// Removes "?\UNC\" after the two leading backslashes, so "\\?\UNC\srv\share" becomes
		/// "\\srv\share". Other paths come back unchanged.
		/// </summary>
		public static string TrimPraefixUNC(string pfad) => !pfad.AsSpan().StartsWith(PfadpraefixUNC) ? pfad : pfad.Remove(2, 6);
		public static OneDriveServices ValidOneDriveServices => OneDrive | OneDriveConsumer | OneDriveCommercial;
		/// <summary>
		/// Flag values, so SitzInOneDrive can be asked about several services at once.
		/// </summary>
		[Flags]
		public enum OneDriveServices { None = default, OneDrive = 0b1, OneDriveConsumer = 0b10, OneDriveCommercial = 0b100 }
#pragma warning restore CA1822 // Eigenschaften als statisch markieren
		
		
		public static bool NamenEqual(ReadOnlySpan<char> name, ReadOnlySpan<char> name_) => name.SequenceEqual(name_, NamensvergleichCaseSensitiv);
		public static bool NameEquals(this FileInfo file, string dateiname) => file.Name.Equals(dateiname, Namensvergleichstyp);//Für GetFiles(...).Where(file => file.NameEquals(dateiname))
		
		public static bool IsGueltig(System.ReadOnlySpan<char> pfad, bool bamOrdnernamePruefen = false) => IsGueltig(pfad, bamOrdnernamePruefen, out _, out _);
		/// <summary>
		/// Splits pfad with the trimming Split overload and rejects it when it holds invalid
		/// characters. The out parameters return the split parts whatever the result.
		/// </summary>
		public static bool IsGueltig(System.ReadOnlySpan<char> pfad, bool bamOrdnernamePruefen, out System.ReadOnlySpan<char> elternteilpfad, out System.ReadOnlySpan<char> ortsname)
		{
			Split(pfad, out elternteilpfad, out ortsname);

			// The parent path is checked against the path set and the last name against the full
			// file name set. Both checks run on the trimmed split, so a trailing separator doesn't hide the
			// name.
			if (elternteilpfad.ContainsAny(FuerAusserortspfad.AsSpan()))
				return false;
			if (ortsname.ContainsAny(FuerPfadBisOrtsname.AsSpan()))
				return false;
			// With bamOrdnernamePruefen set, the last name must also avoid the reserved characters
			// in BamOrdnername.
			return !bamOrdnernamePruefen || !ortsname.ContainsAny(BamOrdnername.AsSpan());
		}
		/// <summary>
		/// Ordinal, case-insensitive comparer for dictionaries and sets keyed by file or folder
		/// names.
		/// </summary>
		public static IEqualityComparer<string> Namensvergleich { get; } = new _Namensvergleich();
		private class _Namensvergleich : EqualityComparer<string>
		{
			public override bool Equals(string? s, string? _s) => s!.Equals(_s, StringComparison.OrdinalIgnoreCase);
			/// <summary>
			/// Uses the same OrdinalIgnoreCase rule as Equals, so "A.txt" and "a.TXT" hash alike.
			/// Changing one without the other breaks lookups.
			/// </summary>
			public override int GetHashCode(string s) => s.GetHashCode(StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Holder for static character sets. The constructor is marked Obsolete as an error, so any
		/// code that creates an instance fails to compile.
		/// </summary>
		public struct UngueltigeZeichen
		{
			public const char VernuenftigerErsatz = '-';

			[Obsolete("Konstruktor von static struct ist ungültig", true)]
			public UngueltigeZeichen() { }
			/// <summary>
			/// Copies the name into a stack buffer, replaces every character from
			/// FuerPfadBisOrtsname with ersatz, and records each replaced character in order.
			/// Example: "a:b?c" with '-' gives "a-b-c" and ersetztenden [':', '?']. When nothing
			/// was replaced, the original string comes back and ersetztenden stays empty.
			/// </summary>
			public static string ImOrtsnameErsetzen(string ordnernameOrDateiname, char ersatz, out char[] ersetztenden)
			{
				Span<char> originaltext = stackalloc char[ordnernameOrDateiname.Length];
				ordnernameOrDateiname.CopyTo(originaltext);
				Span<char> ersetzteZeichen = stackalloc char[ordnernameOrDateiname.Length];
				ersetztenden = [];
				var beanstandungen = FuerPfadBisOrtsname.AsSpan();
				int ersetztezahl = 0;
				for (Index alzkun = 0; ;)
				{
					var beanstandung = alzkun = originaltext.IndexOfAny(beanstandungen, alzkun);
					if (!beanstandung.IsValid())
					{
						if (ersetztezahl > 0)
						{
							ordnernameOrDateiname = originaltext.ToString();
							ersetztenden = ersetzteZeichen[..ersetztezahl].ToArray();
						}
						return ordnernameOrDateiname;
					}
					ersetzteZeichen[ersetztezahl++] = originaltext[(int)alzkun];
					originaltext[(int)alzkun] = ersatz;
				}
			}
			public static string ImOrtsnameErsetzen(string ordnernameOrDateiname, char ersatz) { return ImOrtsnameErsetzen(ordnernameOrDateiname, ersatz, out _); }
			/// <summary>
			/// Chooses by the length of ersatz. Empty removes all invalid file-name characters, one
			/// character goes through the char overload, and longer text replaces each invalid
			/// character with the whole text: "a*b" with "__" gives "a__b". A null name, or a
			/// result that is empty or only whitespace, yields rueckgabeFallsNullOrLeerOrLeerraum.
			/// </summary>
			public static string? ImOrtsnameErsetzen(string ordnernameOrDateiname, ReadOnlySpan<char> ersatz = default, string? rueckgabeFallsNullOrLeerOrLeerraum = null)
			{
				static string BearbeiteterName(string iterat, ReadOnlySpan<char> ersat)
				{
					if (ersat.Length is 0)
					{
						Span<char> originaltext = stackalloc char[iterat.Length];
						iterat.AsSpan().CopyTo(originaltext);
						var bereinigt = originaltext.RemoveAll(new EinzelneZeichen(FuerPfadBisOrtsname.AsSpan()));
						// Comparing lengths suffices, since removal only shortens; the original
						// instance is kept when nothing was removed.
						return bereinigt.Length != iterat.Length ? bereinigt.ToString() : iterat;
					}
					return ersat.Length is 1 ? ImOrtsnameErsetzen(iterat, ersat[0]) : iterat.Replace(new EinzelneZeichen(FuerPfadBisOrtsname.AsSpan()), ersat);
				}
				if (ordnernameOrDateiname is null)
					return rueckgabeFallsNullOrLeerOrLeerraum;
				var bestanden = BearbeiteterName(ordnernameOrDateiname, ersatz);
				return bestanden.Trim() == "" ? rueckgabeFallsNullOrLeerOrLeerraum : bestanden;
			}
			/// <summary>
			/// Characters invalid anywhere in a path, checked by IsGueltig against the parent part.
			/// </summary>
			public static readonly ReadOnlyArray<char> FuerAusserortspfad = new(GetInvalidPathChars());
			/// <summary>
			/// Characters invalid in a single file or folder name, used for the last name and by
			/// the replacement methods.
			/// </summary>
			[Ermittlung($"Enthält alle Zeichen in {nameof(System.IO.Path.GetInvalidPathChars)} und mehr")]
			public static readonly ReadOnlyArray<char> FuerPfadBisOrtsname = new(GetInvalidFileNameChars());
			/// <summary>
			/// Holds only the characters that are invalid in a file name but allowed elsewhere in a
			/// path.
			/// </summary>
			public static readonly ReadOnlyArray<char> ExtraFuerOrtsname = new(FuerPfadBisOrtsname.Where(c => !FuerAusserortspfad.Contains(c)).ToArray());
			/// <summary>
			/// Taken from Teppichbezeichnung.ReservierteZeichen. The array form below feeds
			/// ContainsAny in IsGueltig.
			/// </summary>
			public static readonly FrozenSet<char> BamOrdnernameSet = Teppichbezeichnung.ReservierteZeichen;
			/// <summary>
			/// Static field initializers run in textual order, so this line must stay below
			/// BamOrdnernameSet, just as ExtraFuerOrtsname must stay below the two arrays it
			/// filters.
			/// </summary>
			public static readonly ReadOnlyArray<char> BamOrdnername = BamOrdnernameSet.ToArray().AsReadOnlyArray();
			public static readonly ReadOnlyArray<(string Ersatzzeichenfolge, string Sonderzeichenfolge)> ErsatzFuerBamOrdnername = new(new (string, string)[] { (".", ""), ("/", "_"), ("\\", "_"), ("?", "_"), ("*", "_") });//kompatibel bleiben ohne escapesequence
		}
	}
}
