using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Melmeren;

/// <summary>
/// Dateipfad
/// </summary>
/// <param name="wert"></param>
/// <param name="bereitsFuerNeuesSchreibenVorbereitet"></param>
public readonly struct Dateipfad(Zeichenfolge wert, bool bereitsFuerNeuesSchreibenVorbereitet = false)
{
	/// <summary>
	/// The struct is readonly, and both fields are set only through the primary constructor.
	/// </summary>
	public readonly Zeichenfolge Wert = wert;
	[Ermittlung("VorbereitungNeuesDateischreibens")]
	public readonly bool IsFuerNeuesSchreibenVorbereitet = bereitsFuerNeuesSchreibenVorbereitet;
	
	public const string BasisdateinameNotepad = ///////
		"notepad";
	public const string BasisdateinameNotepadPP = /////
		"notepad++";
	public const string BasisdateinameExcel = /////////
		"Excel";

	public static Dateipfad FuerNeuesSchreibenVorbereiten
		(string ordnerpfad, string dateiname)
	{
		// The path is always returned, even when preparation reports an error. Only the flag
		// records whether the preparation succeeded.
		var fehler = SystempfadMgr.VorbereitungNeuesDateischreibens
			(ordnerpfad, dateiname, out var dateipfad);
		return new Dateipfad
			(dateipfad.ToZeichenfolge(), fehler == null);
	}
	
	/// <summary>
	/// Creates a path with the flag set to false.
	/// </summary>
	public static Dateipfad Empty => new(Zeichenfolge.Empty);

	public bool IsEmpty => Wert.IsEmpty;

	/// <summary>
	/// Dateischreibende Prozesse, wiee Microsoft Excel halten Dateien geöffnet, wodurch beim Versuch des Dateischreibens eine Exception geworfen wird.
	/// Diese Prozesse werden bei Bedarf beendet.
	/// </summary>
	/// <param name="zielprozess"></param>
	/// <returns></returns>
	public bool BelegendeProzesseBeenden(FileAccess zielprozess)
		=> BelegendeProzesseBeenden(zielprozess, out _);

	/// <summary>
	/// Dateischreibende Prozesse, wiee Microsoft Excel halten Dateien geöffnet, wodurch beim Versuch des Dateischreibens eine Exception geworfen wird.
	/// Diese Prozesse werden bei Bedarf beendet.
	/// </summary>
	/// <param name="zielprozess"></param>
	/// <param name="dateiExistiert"></param>
	/// <returns></returns>
	internal bool BelegendeProzesseBeenden(FileAccess zielprozess,
	                                       out bool dateiExistiert)
	{
		dateiExistiert = Exists();
		// A missing file counts as success here, because nothing can lock it.
		if (!dateiExistiert) // Exception wird andernorts geworfen.
			return true;
		// The file counts as locked only if it cannot be opened with FileShare.None. If it is not
		// locked, no process is ended.
		if (!SystempfadMgr.IsGesperrtFuer(this, zielprozess, FileShare.None))
			return true;
		// Every process that holds the file is ended, not only the ones named in the constants
		// above.
		var prozesse = Prozessnuetzlichen.WhoIsLocking(Pfad);
		var (ex, _) = Prozessnuetzlichen.Kill(prozesse, true);
		// The result is true only if ending the processes raised no exception. Whether the lock
		// has actually been released is not checked again here.
		return ex == null;
	}

	public string Pfad => Wert.Zeichen;
	
	/// <summary>
	/// This can return an empty span, for example for a root path.
	/// </summary>
	public ReadOnlySpan<char> Ordnerpfad()
		=> Path.GetDirectoryName(Pfad.AsSpan());

	public bool Exists() => File.Exists(Pfad);

	/// <summary>
	/// ConstantExpected tells analyzers to expect a constant argument. Nothing checks this at
	/// runtime.
	/// </summary>
	public static implicit operator Dateipfad
		([ConstantExpected] string pfad)
		=> new(pfad.ToZeichenfolge());

}
