namespace Melmeren;

public partial class Kontaktdaten
{
	/// <summary>The nine components in the order of the indexer <see cref="this[Index]"/>.</summary>
	public enum Komponenten : byte
	{
		Name1, Name2, Strasse, PLZ, Ort, Land, Telefon, Fax, Email
	}
}
