namespace Melmeren;

public readonly partial struct Indexoffset
{
	/// <summary>The range Start..Start + Count, e.g. to slice a span.</summary>
	public static implicit operator System.Range(Indexoffset bereich) => new(bereich.Start.Wert, bereich.Start.Wert + bereich.Count);
}
