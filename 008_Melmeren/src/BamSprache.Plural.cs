/*
 * Message helpers that build texts from fixed sentence numbers and prefix strings, filling '#'
 * placeholders with numbers where needed.
 */
using System.Numerics;

namespace Melmeren;
partial class BamSprache
{
	public static string Abkuerzen(string str, int anzahlBuchstaben, string anhang = ".") => String_.MinLaengeSicherstellen(str, anzahlBuchstaben) + anhang;
    #region Meldungen
    public static string Fehler(string anhang = "") => Fehler_ + anhang;
	public static string Warnung(ReadOnlySpan<char> anhang = default) => $"{Warnung_}{anhang}";
	/// <summary>
	/// min and max fill the placeholders of sentence 619 in that order, formatted with
	/// formatierdaten.
	/// </summary>
	public static string EingabewertMussZwischenMinUndMaxliegen<T>(T min, T max, Zahlzeichenformatierdaten formatierdaten = default) where T : INumber<T>, IMinMaxValue<T>
		=> Uebersetzung<T>(619, [min, max], formatierdaten);
	public static string DateiNichtGefunden(string anhang = "") => Uebersetzung(897) + anhang;
	#endregion Meldungen
    /// <summary>
    /// The single page count is wrapped as a one-element span to fill the placeholder of sentence
    /// 1879.
    /// </summary>
    public static string _Pages<T>(T _seitenanzahl) where T : IBinaryInteger<T>, IMinMaxValue<T> => Uebersetzung<T>(1879, new ReadOnlySpan<T>(in _seitenanzahl));
}
