/*
 * Language texts needed without the language file: a mapping from the installed Windows UI
 * language to Sprache, and fixed multilingual administrator hints.
 */
using System.Globalization;

namespace Melmeren;

public class BamSprache_
{
    public const string AlsAdministratorAusführen = "Als Administrator ausführen" + "\r\n" + "Run as Administrator" + "\r\n" + "Exécuter en tant qu'administrateur" + "\r\n" + "Esegui come amministratore" + "\r\n" + "Ejecutar como administrador";
	public static Sprache CultureInfoSprache()
	{
		// InstalledUICulture is the language the OS was installed with, not the current user's or
		// thread's culture.
		string spracheInWindows3 = CultureInfo.InstalledUICulture.ThreeLetterWindowsLanguageName;
		// Windows three-letter codes are mapped to Sprache, so "ESN" or "CHL" gives ESP. Unlisted
		// codes default to ENG.
		return spracheInWindows3 switch
		{
			"DEU" => Sprache.DEU, "ENU" => Sprache.ENG, "FRA" => Sprache.FRA, "ITA" => Sprache.ITA, "NLD" or "BEL" => Sprache.NLD, "ESN" or "CHL" => Sprache.ESP, "PTB" => Sprache.POR, "FIN" => Sprache.FIN, "RUS" => Sprache.RUS, "TRK" => Sprache.TUR, "POL" => Sprache.POL, _ => Sprache.ENG
		};
	}
	/// <summary>
	/// The hint has five language blocks, each headed by its Sprache name, with programm inserted
	/// into every sentence.
	/// </summary>
	public static string RechtsklickAufDesktopsymbole_AlsAdministratorAusführen(string programm) => $"{Sprache.DEU}\r\nRechtsklick auf das {programm} Desktopsymbole → Als Administrator ausführen\r\n{Sprache.ENG}\r\nRight-click on the {programm} desktop icon → Run as Administrator\r\n{Sprache.FRA}\r\nClic droit sur l'icône {programm} du bureau → Exécuter en tant qu'administrateur\r\n{Sprache.ITA}\r\nFate tasto destro del mouse sull'icona {programm} del desktop → Esegui come amministratore\r\n{Sprache.ESP}\r\nClick derecho sobre el icono {programm} del escritorio → Ejecutar como administrador";

}
