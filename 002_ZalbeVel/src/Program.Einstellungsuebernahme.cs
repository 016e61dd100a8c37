using System;
using System.IO;
using System.Linq;

namespace ZalbeVel;

internal static partial class Program
{
	/// <summary>
	/// Übernimmt eine fehlende Einstellungsdatei aus einer anderen ZalbeVel-Installation neben diesem
	/// Anwendungsordner (Geschwisterordner "ZalbeVel*"); gibt es mehrere, die zuletzt geänderte.
	/// </summary>
	/// <returns>true, wenn die Datei in den Anwendungsordner kopiert wurde.</returns>
	private static bool MigrateSettingsFromVersion(string anwendungsordnerpfad, string dateiname)
	{
		var anwendungsordner = new DirectoryInfo(anwendungsordnerpfad);
		if (anwendungsordner.Parent is not { } elternordner)
			return false;

		var quelle = elternordner.EnumerateDirectories("ZalbeVel*")
			.Where(ordner => !string.Equals(ordner.FullName.TrimEnd(Path.DirectorySeparatorChar), anwendungsordner.FullName.TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase))
			.Select(ordner => new FileInfo(Path.Combine(ordner.FullName, dateiname)))
			.Where(datei => datei.Exists)
			.MaxBy(datei => datei.LastWriteTimeUtc);
		if (quelle is null)
			return false;

		try
		{
			quelle.CopyTo(Path.Combine(anwendungsordner.FullName, dateiname));
			return true;
		}
		catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
		{
			return false;
		}
	}
}
