using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Melmeren;

/// <summary>
/// Static helpers around the Windows file and folder dialogs and Explorer. Every dialog is disposed
/// by its using declaration, so values are read from it before the method returns.
/// </summary>
public static partial class WinExplorer
{
	/// <summary>Öffnet ein Dialog zur Auswahl einer Datei über die Startadresse {<paramref name="startverzeichnis"/>} hinaus.
	/// <div><paramref name="dateiendungfilter"/> und <paramref name="fileDialogTitle"/> werden ohne einschränkende Abprüfungen verwendet.</div>
	/// <div>Bei erfolgreicher Auswahl wird <paramref name="schlussereignisBeiErfolgreicherAuswahl"/> ausgeführt.</div></summary>
	/// <returns>Rückgabe den ausgewählten Dateipfad, sonst null bei Abbruch.</returns>
	public static string BenutzerDateipfadauswahl(string dateiendungfilter, string fileDialogTitle, Zeichenfolge startverzeichnis = default,
	Action<OpenFileDialog> schlussereignisBeiErfolgreicherAuswahl = null) {
		using OpenFileDialog dlg = new() {
			AddExtension = true, //Dateiendung anhängen falls nicht angegeben
			Filter = dateiendungfilter,
			InitialDirectory = startverzeichnis.Zeichen ?? "",
			Title = fileDialogTitle,
		};
		// Cancel or close returns null before the callback runs, so the callback only ever sees a
		// dialog with a confirmed FileName.
		if (dlg.ShowDialog() != DialogResult.OK)
			return null;

		// The callback gets the still-open dialog object, so it can read FileNames, FilterIndex
		// and similar values before disposal.
		schlussereignisBeiErfolgreicherAuswahl?.Invoke(dlg);
		return dlg.FileName;
	}

	/// <summary>Öffnet ein Dialog zur Speicherung einer Datei mit dem Vorschlag <paramref name="dateinameVorschlag"/> über die Startadresse {<paramref name="startverzeichnis"/>} hinaus.
	/// <div><paramref name="dateiendungfilter"/> und <paramref name="fileDialogTitle"/> werden ohne einschränkende Abprüfungen verwendet.</div></summary>
	/// <returns>Rückgabe den ausgewählten Dateipfad zur Speicherung, sonst null bei Freigabe des Dialogs ohne Auswahl.</returns>
	public static string BenutzerDateispeicherpfadauswahl(string dateiendungfilter, string fileDialogTitle, string dateinameVorschlag = "", Zeichenfolge startverzeichnis = default) {
		using SaveFileDialog dlg = new() {
			AddExtension = true, //Dateiendung anhängen falls nicht angegeben
			Filter = dateiendungfilter,
			InitialDirectory = startverzeichnis.Zeichen ?? "",
			Title = fileDialogTitle,
			FileName = dateinameVorschlag,
		};
		// Unlike the folder pickers, a cancelled save dialog yields null rather than an empty
		// string.
		return dlg.ShowDialog() == DialogResult.OK ? dlg.FileName : null;
	}

	/// <summary>Öffnet ein Dialog zur Auswahl eines Verzeichnis über die Startadresse {<paramref name="ordnerpfadvorschlag"/>} hinaus.
	/// <div><paramref name="ordnerpfadvorschlagImGewaehltenModus"/> zur Vorauswahl ins Innere des Ordners mit <paramref name="ordnerpfadvorschlag"/> gehen.</div>
	/// <div><paramref name="dateiaufzaehlung"/> für die Aufzählung der im Ordner vorhandenen Dateien vor der Rückgabe.<br/>Liegt im gewählten Verzeichnis keine entsprechende Datei vor bzw. wurde eine leere Liste bestimmt, wird in der Rückgabe die Anweisung {Nullevent} angegeben.</div></summary>
	/// <returns>Rückgabe den ausgewählten Verzeichnispfad.</returns>
	public static string BenutzerOrdnerpfadauswahl(string titelbeschreibung = default, string ordnerpfadvorschlag = "", Bool ordnerpfadvorschlagImGewaehltenModus = Bool.No, bool zeigeNeuerOrdnerSchaltflaeche = true,
	(string Dateisuchmuster, (bool meldenBeiFehlendenDateien, string FehlendeDatei) Nullevent) dateiaufzaehlung = default,
	Action<FolderBrowserDialog> schlussereignisBeiErfolgreicherAuswahl = null) {
		using FolderBrowserDialog dlg = new() {
			ShowNewFolderButton = zeigeNeuerOrdnerSchaltflaeche,
			Description = titelbeschreibung ?? $"{BamSprache.Uebersetzung(1416, "Verzeichnis")} {BamSprache.Uebersetzung(18, "Durchsuchen")}",
			InitialDirectory = ordnerpfadvorschlag,
		};
		// SelectedPath is set only in the chosen mode and only for a non-empty suggestion.
		// Otherwise the dialog starts at InitialDirectory without preselecting that folder.
		if (ordnerpfadvorschlagImGewaehltenModus == Bool.Yes && !String_.IsNullOrEmpty(ordnerpfadvorschlag))
			dlg.SelectedPath = ordnerpfadvorschlag;
		// A cancelled folder pick returns an empty string, not null. Callers tell cancel apart
		// from a selection by checking for empty.
		if (dlg.ShowDialog() != DialogResult.OK)
			return "";
		// The search runs only when a pattern is given, and Any() stops at the first match. A
		// folder with thousands of files is therefore not enumerated in full.
		if (dateiaufzaehlung.Dateisuchmuster != null && !SystempfadMgr.EnumerateFilesChSV(dlg.SelectedPath, dateiaufzaehlung.Dateisuchmuster).Any()) {
			if (dateiaufzaehlung.Nullevent.meldenBeiFehlendenDateien)
				MsgBox.Warn($"{BamSprache.Uebersetzung(1416, "Verzeichnis")}: {dlg.SelectedPath}{Environment.NewLine}{Environment.NewLine}{BamSprache.Uebersetzung(61, "Datei")}: {dateiaufzaehlung.Dateisuchmuster}",
														BamSprache.Uebersetzung(897, "Datei nicht gefunden."));
			// With no match the caller's Nullevent.FehlendeDatei is returned in place of the path,
			// and the success callback is skipped. With a default tuple this value is null.
			return dateiaufzaehlung.Nullevent.FehlendeDatei;
		}

		// The callback runs only after the pattern check has passed.
		schlussereignisBeiErfolgreicherAuswahl?.Invoke(dlg);
		return dlg.SelectedPath;
	}
	/// <summary>Öffnet ein Dialog zur Auswahl eines Verzeichnis über die Startadresse {<paramref name="ordnerpfadvorschlag"/>} hinaus.
	/// <div>Aus dem ausgewählten Verzeichnis und der Suchmusterangabe in <paramref name="suchkriterien"/> wird eine String_-Liste erzeugt.</div>
	/// <div>Die Statusnachricht zur erfolglosen Dateisuche im ausgewählten Verzeichnis kann mit <paramref name="beiDateinichtvorhandenseinMelden"/>je nach Gegebenheit vom Aufrufer unterdrückt werden.</div></summary>
	/// <returns>Rückgabe den ausgewählten Verzeichnispfad sowie die gefundenen Dateipfade.</returns>
	public static (string ausgewaehltesVz, List<string> gefundeneDateien) GetFiles(in Dateiensuchdaten suchkriterien, string ordnerpfadvorschlag = "",
	bool beiDateinichtvorhandenseinMelden = false, Action<FolderBrowserDialog> schlussereignisBeiErfolgreicherAuswahl = null) {
		using FolderBrowserDialog dlg = new() {
			ShowNewFolderButton = false,
			Description = $"{suchkriterien.Dateisuchmuster}: {BamSprache.Uebersetzung(1416, "Verzeichnis")} {BamSprache.Uebersetzung(18, "Durchsuchen")}",
			InitialDirectory = ordnerpfadvorschlag,
		};
		// Here the suggestion is always preselected when present, unlike
		// BenutzerOrdnerpfadauswahl, which needs an explicit mode flag.
		if (!String_.IsNullOrEmpty(ordnerpfadvorschlag))
			dlg.SelectedPath = ordnerpfadvorschlag;
		if (dlg.ShowDialog() != DialogResult.OK)
			return ("", new List<string>());
		List<string> filesPaths = SystempfadMgr.GetFiles(dlg.SelectedPath, suchkriterien.Dateisuchmuster, suchkriterien.Unterordnertiefe, suchkriterien.AusnahmeUnterordnernamen);
		// The warning is only informational. The callback still runs and the possibly empty list
		// is returned either way.
		if (beiDateinichtvorhandenseinMelden && filesPaths.IsNullOrEmpty()) {
			MsgBox.Warn($"{BamSprache.Uebersetzung(1416, "Verzeichnis")}: {dlg.SelectedPath}{Environment.NewLine}{Environment.NewLine}{BamSprache.Uebersetzung(61, "Datei")}: {suchkriterien.Dateisuchmuster}",
						BamSprache.Uebersetzung(897, "Datei nicht gefunden."));
		}

		schlussereignisBeiErfolgreicherAuswahl?.Invoke(dlg);
		return (ausgewaehltesVz: dlg.SelectedPath, gefundeneDateien: filesPaths);
	}
	/// <summary>Öffnet ein Dialog zur Auswahl eines Verzeichnis über die Startadresse {<paramref name="ordnerpfadvorschlag"/>} hinaus.
	/// <div>Aus dem ausgewählten Verzeichnis und der Suchmusterangabe in <paramref name="suchkriterien"/> wird eine String_-Liste erzeugt.</div>
	/// <div>Die Statusnachricht zur erfolglosen Dateisuche im ausgewählten Verzeichnis kann mit <paramref name="beiDateinichtvorhandenseinMelden"/>je nach Gegebenheit vom Aufrufer unterdrückt werden.</div></summary>
	/// <returns>Rückgabe den ausgewählten Verzeichnispfad sowie die gefundenen Dateipfade.</returns>
	public static Verzeichnisstruktur<T> GetFiles<T>(in Dateiensuchdaten suchkriterien, string ordnerpfadvorschlag = "",
	bool beiDateinichtvorhandenseinMelden = false, Action<FolderBrowserDialog> schlussereignisBeiErfolgreicherAuswahl = null)
	where T : IOPfadortsnamenkennung, new() {
		var (ausgewaehltesVz, gefundeneDateien) = GetFiles(in suchkriterien, ordnerpfadvorschlag, beiDateinichtvorhandenseinMelden, schlussereignisBeiErfolgreicherAuswahl);

		var ergebnis = new List<T>(gefundeneDateien.Count);
		foreach (var mitpfad in gefundeneDateien) {
			// One T per file found; the capacity equals the file count. On cancel the result is an
			// empty structure with an empty root path.
			T erstellung = new() {
									Quellpfad = mitpfad,
			};
			// The relative path is computed against the chosen root, so it must run after
			// Quellpfad has been assigned.
			erstellung.SetzeQuelluebergeordneterRelativpfad(ausgewaehltesVz);
			ergebnis.Add(erstellung);
		}
		return new Verzeichnisstruktur<T>(ausgewaehltesVz, ergebnis);
	}

	/// <summary>
	/// Starts the folder through the shell asynchronously. The shown code does not pass a specific
	/// Explorer argument.
	/// </summary>
	public static Task<Process> OrdnerOeffnenTask(string ordnerpfad) => SystempfadMgr.DateiAusfuehren(ordnerpfad, ProcessWindowStyle.Normal, true);
	public const string Basisdateiname = "explorer";
	/// <summary>
	/// Overload without ZIP extraction: a file is selected in its parent folder.
	/// </summary>
	public static bool OpenParentDirectoryOf(string pfad) => OpenParentDirectoryOf(pfad, false, out _);
	/// <summary>Öffnet das darin enthaltene ausgewählte Objekt, extrahiert bei <paramref name="extrahierterOrdnerAlsUebergeordneterFallsZIP"/> ein ZIP in das <paramref name="extrahierterOrdnerpfad"/> (im momentanen Verzeichnis, in dem Archivdatei gelagert ist) und öffnet ihn, übergibt <b>null</b> bei Auslassung.</summary>
	public static bool OpenParentDirectoryOf(string pfad, [Optional] bool extrahierterOrdnerAlsUebergeordneterFallsZIP, out string extrahierterOrdnerpfad) {
		// Assigned first so that every exit, including exceptions and early returns, leaves the
		// out value defined as null.
		extrahierterOrdnerpfad = null;
		try {
			var open = "select";
			// The extension comparison is passed false as its last argument. Only the ".zip"
			// extension triggers extraction, and only when the flag is set.
			if (extrahierterOrdnerAlsUebergeordneterFallsZIP && Dateiendungen.Equals(".zip", Path.GetExtension(pfad.AsSpan()), false)) {
				// The target folder is the archive name without its extension, next to the
				// archive. For example, C:\a\b.zip gives parent C:\a and name b.
				SystempfadMgr.Split(SystempfadMgr.GetFilepathWithoutExtension(pfad.AsSpan()), out var parentDir, out var pfadteil);
				// The name is adjusted against existing entries in the parent folder. An empty
				// result aborts before anything is extracted.
				var ordnername = SystempfadMgr.OrtsnameAnpassenWennVorhandenIm(parentDir, pfadteil.ToString(), null);
				if(String_.IsNullOrEmpty(ordnername)) {
					return false;
				}
				extrahierterOrdnerpfad = SystempfadMgr.Combine(parentDir, ordnername.AsSpan());
				// The last argument true overwrites existing files in the target folder.
				System.IO.Compression.ZipFile.ExtractToDirectory(pfad, extrahierterOrdnerpfad, true);
				pfad = extrahierterOrdnerpfad;
				// After extraction Explorer opens the new folder itself rather than selecting it
				// in its parent.
				open = "open";
			}
			var processStartInfo = new ProcessStartInfo() {
				FileName = Basisdateiname,
				Arguments = "/" + open + ",\"" + pfad + "\"",
				UseShellExecute = true,
			};
			using var launchProcess = new Process {
				StartInfo = processStartInfo,
			};
			return launchProcess.Start();
		}
		catch (Exception e) {
			// Any exception, including from extraction, is shown to the user and turned into
			// false. The out path may then already be set.
			MessageBox.Show(e.Message, "OpenParentDirectoryOf", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
		return false;
	}


	public static void OneDriveSpeicherortAbraten(string pfad, string thema = null) {
		// Only a path in none of the OneDrive services skips the warning.
		if (SystempfadMgr.SitzInOneDrive(pfad, SystempfadMgr.OneDriveServices.None) == SystempfadMgr.OneDriveServices.None) return;
		MsgBox.Warn(BamSprache.Uebersetzung(1842), thema ?? BamSprache.Uebersetzung(1276, "Projekte Root-Verzeichnis"));
	}
}
