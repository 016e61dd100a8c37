/*
 * Identifies an XML element by its name plus an optional attribute name and value that tell apart
 * elements sharing that name. All three are held as character spans, so the identifier can only
 * live on the stack and cannot be boxed or stored in fields of ordinary classes.
 */
namespace Melmeren;

/// <param name="nodename"></param>
/// <param name="nodenamesvetterDifferenzierAttributname">Bsp: "node_id"</param>
/// <param name="nodenamesvetterDifferenzierAttributwert">Bsp: "0"</param>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
public readonly ref struct XmlElementknotenkenner(
	ReadOnlySpan<char> nodename,
	ReadOnlySpan<char> nodenamesvetterDifferenzierAttributname,
	ReadOnlySpan<char> nodenamesvetterDifferenzierAttributwert,
	bool leererNodenamesvetterDifferenzierAttributwertBeimSuchenIgnorieren = true)
{
	public readonly ReadOnlySpan<char> Name = nodename;

	#region Identifier
	public readonly ReadOnlySpan<char> NamesvetterDifferenzierAttributname = nodenamesvetterDifferenzierAttributname;

	/// <summary>
	/// z.B. "0"
	/// </summary>
	public readonly ReadOnlySpan<char> NamesvetterDifferenzierAttributwert = nodenamesvetterDifferenzierAttributwert;
	#endregion

	/// <summary>
	/// A default instance has this set to false, even though the constructor parameter defaults to
	/// true.
	/// </summary>
	public readonly bool AttributsucheBeimLeererNamesvetterDifferenzierAttributwertIgnorieren = leererNodenamesvetterDifferenzierAttributwertBeimSuchenIgnorieren;

	#region Transformationen
	public bool SequenceEqual(XmlElementknotenkenner other)
	{
		// The other instance's ignore flag is not compared, so two identifiers that differ only in
		// that flag count as equal.
		return SequenceEqual(other.Name, other.NamesvetterDifferenzierAttributname, other.NamesvetterDifferenzierAttributwert);
	}

	public bool SequenceEqual(System.ReadOnlySpan<char> nodename, System.ReadOnlySpan<char> NodenamesvetterDifferenzierAttributname, System.ReadOnlySpan<char> nodenamesvetterDifferenzierAttributwert)
	{
		// The comparison is ordinal and case-sensitive, character by character, and two empty
		// spans are equal.
		return
			Name.SequenceEqual(nodename) &&
			NamesvetterDifferenzierAttributname.SequenceEqual(NodenamesvetterDifferenzierAttributname) &&
			NamesvetterDifferenzierAttributwert.SequenceEqual(nodenamesvetterDifferenzierAttributwert);
	}

	internal bool AttributsucheIgnorieren()
	{
		// This is true only when the flag is set and the value is empty; a value such as "0" is
		// never ignored.
		return AttributsucheBeimLeererNamesvetterDifferenzierAttributwertIgnorieren && NamesvetterDifferenzierAttributwert.IsEmpty;
	}

	internal KeyValuePair<string, string> Attributkenner()
	{
		// Each span is copied into a new string so the pair can outlive the spans' source; empty
		// spans become empty strings.
		return new(NamesvetterDifferenzierAttributname.ToString(), NamesvetterDifferenzierAttributwert.ToString());
	}
	#endregion
}
