namespace Melmeren;

public readonly partial struct Maszstab
{
	/// <summary>
	/// The scale as label: metric (no unit symbols) "1:50"; imperial "1/4\" = 1'" followed by <paramref name="realSuffix"/>
	/// (e.g. <see cref="ImperialNennerSuffix"/> gives 1/4" = 1'-0").
	/// </summary>
	public string ToString(string realSuffix)
		=> Layout.einheit == default && Real.einheit == default
			? $"{Layout.zahlwert}:{Real.zahlwert}{realSuffix}"
			: $"{Layout.zahlwert}{Layout.einheit} = {Real.zahlwert}{Real.einheit}{realSuffix}";
}
