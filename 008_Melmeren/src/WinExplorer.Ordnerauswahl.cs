namespace Melmeren;

public static partial class WinExplorer
{
	/// <summary>
	/// Ordnerauswahl wie <see cref="BenutzerOrdnerpfadauswahl"/>, die nur einen Ordner annimmt, der die <paramref name="pruefung"/> besteht.
	/// </summary>
	/// <returns>Den gewählten Ordnerpfad; "" bei Abbruch oder wenn der Ordner die Prüfung nicht besteht.</returns>
	public static string lBenutzerOrdnerpfadauswahl(Func<string, bool> pruefung, string titelbeschreibung = default, string ordnerpfadvorschlag = "")
	{
		var pfad = BenutzerOrdnerpfadauswahl(titelbeschreibung, ordnerpfadvorschlag);
		return !String_.IsNullOrEmpty(pfad) && pruefung(pfad) ? pfad : "";
	}
}
