using System.Numerics;

namespace Melmeren;

partial class BamSprache
{
    public static string RauteErsetzen(string satz, params ReadOnlySpan<Zeichenfolge> inPlatzhaltern) => PlatzhalterMgr.RauteErsetzen(satz, inPlatzhaltern);
    /// <summary>
    /// This throws if satzIndex is out of range. The result can be empty when the target slot has
    /// no text.
    /// </summary>
    public static string Uebersetzung(int satzIndex) => Saetze[satzIndex].Uebersetzungen[UebersetzungszielsprachePos];
    /// <summary>
    /// <para>Wenn der Englische/Französische/... Satz einen Platzhalter enthält, wird er hier ersetzt!</para></summary>
    /// <param name="inPlatzhaltern">ersetzt die im Satz vorhandenen Platzhalter #</param>
    public static string Uebersetzung(int satzIndex, params ReadOnlySpan<Zeichenfolge> inPlatzhaltern) => RauteErsetzen(Saetze[satzIndex].Uebersetzungen[UebersetzungszielsprachePos], inPlatzhaltern);
    public static string Uebersetzung<T>(int satzIndex, ReadOnlySpan<T> inPlatzhaltern, in Zahlzeichenformatierdaten formatierdaten = default) where T: INumber<T>, IMinMaxValue<T> => PlatzhalterMgr.RauteErsetzen(Saetze[satzIndex].Uebersetzungen[UebersetzungszielsprachePos], inPlatzhaltern, formatierdaten);
    public static string Uebersetzung(int satzIndex, SpanKombi<char> inPlatzhaltern) => PlatzhalterMgr.RauteErsetzen(Saetze[satzIndex].Uebersetzungen[UebersetzungszielsprachePos], inPlatzhaltern);
	/// <summary>
	/// This does a reverse lookup: it finds the record whose text in the source language equals
	/// satz exactly and returns its target-language text. If nothing matches, satz is returned
	/// unchanged.
	/// </summary>
	public static string Uebersetze(string satz, Sprache quelle = Sprache.DEU) => Uebersetze(Saetze, satz, quelle);
	/// <param name="fuerPlatzhalter">ersetzt die im Satz vorhandenen Platzhalter '#'</param>
	public static string Uebersetze(string satz, Sprache quelle = Sprache.DEU, params ReadOnlySpan<Zeichenfolge> fuerPlatzhalter) => RauteErsetzen(Uebersetze(Saetze, satz, quelle), fuerPlatzhalter);
    /// <param name="defaultTxtDE">defaultTxtDE nur angeben, wenn nicht Default (d.h. Sprachindex 0) gewählt wurde</param>
    public static string Uebersetzung(int satzIndex, string defaultTxtDE = "")
	{
		// For German, a non-empty default is returned directly without reading the file.
		if (SprachNr == 0 && defaultTxtDE.Length > 0) return defaultTxtDE;
		try
		{
			// Any exception, such as an index out of range or Saetze not yet being set, falls
			// through to the defaults.
			var st = Uebersetzung(satzIndex);
			if (st.Length > 0) return st;
		}
		catch { }
		if (defaultTxtDE.Length != 0) return defaultTxtDE;
		// If no default is given, this falls back to the German slot. That call can still throw if
		// the index is out of range.
		return GetDE(satzIndex);
	}
	public static string Uebersetzung(int satzIndex, string defaultsatzDEorEmpty, bool platzhalterBereitsImDefaultsatzErsetzt = false, params ReadOnlySpan<Zeichenfolge> inPlatzhaltern)
    {
        // German skips the lookup and goes straight to the default or the German slot.
        if (SprachNr != 0)
        {
            try
            {
                var st = Uebersetzung(satzIndex, inPlatzhaltern);
                if (st.Length > 0)
                    return st;
            }
            catch
            {
            }
		}
		return DefaultsatzOderDE(satzIndex, defaultsatzDEorEmpty, platzhalterBereitsImDefaultsatzErsetzt, inPlatzhaltern);
    }
    /// <summary>
    /// <para>Gibt den übersetzten Satz mit <see cref="Uebersetzung(int)"/> zurück. Wenn Sprache bzw. Übersetzung nicht vorhanden ist, verwendet Deutsch.</para>
    /// </summary>
    public static string UebersetzungOrDE(int satzIndex, params System.ReadOnlySpan<Zeichenfolge> inPlatzhaltern)
	{
		// Indices past the end give an empty string here, but SatzDE then still indexes Saetze and
		// throws.
		var st = satzIndex < Saetze.Length ? Uebersetzung(satzIndex) : "";
		if (st.Length == 0) st = SatzDE(satzIndex);
		return RauteErsetzen(st, inPlatzhaltern);
	}
    /// <summary>Gibt den Satz auf Deutsch (DE) ohne Ersetzungen zurück.</summary>
    public static string SatzDE(int index) => Saetze[index].Uebersetzungen[0];
    /// <summary>Gibt den Satz auf Deutsch (DE) mit Ersetzungen zurück.</summary>
    public static string GetDE(int index, params ReadOnlySpan<Zeichenfolge> inPlatzhaltern) => RauteErsetzen(Saetze[index].Uebersetzungen[0], inPlatzhaltern);
}
