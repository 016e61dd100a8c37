namespace Melmeren;

public sealed partial class Baubeteiligtenkontaktinfo
{
	/// <summary>The four parties in the order of the indexer; the engineering office is <see cref="Planner"/>.</summary>
	public enum Beteiligter : byte
	{
		Produzent, Besteller, Baustelle, Ingenieurbuero
	}
}
