using System.Collections.ObjectModel;
using System.Numerics;

namespace Melmeren;

public static partial class CollectionExts
{
	/// <summary>Appends the value; with <paramref name="nurNichtVorhanden"/> only when the list does not hold it yet.</summary>
	public static void Add<T>(this List<T> liste, T wert, bool nurNichtVorhanden)
	{
		if (!nurNichtVorhanden || !liste.Contains(wert)) liste.Add(wert);
	}

	/// <summary>Each item as its text.</summary>
	public static string[] EachItemToString<T>(this ReadOnlyCollection<T> items)
	{
		var texte = new string[items.Count];
		for (int i = 0; i < texte.Length; i++) texte[i] = items[i]?.ToString() ?? string.Empty;
		return texte;
	}

	/// <summary>True when every number, read as a truth value (non-zero = true), equals <paramref name="wahrheitswert"/>.</summary>
	public static bool AllEqual<T>(this ReadOnlyArray<T> zahlen, bool wahrheitswert) where T : INumber<T>
	{
		foreach (var z in zahlen)
			if (!T.IsZero(z) != wahrheitswert) return false;
		return true;
	}

	/// <summary>
	/// The first run of consecutive items from <paramref name="start"/> on that match: its first and last index (both invalid when no item
	/// matches).
	/// </summary>
	public static (Index start, Index ende) ConsecutiveIndexRangeBy<T>(this List<T> liste, Func<T, bool> bedingung, int start)
	{
		for (int i = Math.Max(start, 0); i < liste.Count; i++)
		{
			if (!bedingung(liste[i])) continue;
			int ende = i;
			while (ende + 1 < liste.Count && bedingung(liste[ende + 1])) ende++;
			return (i, ende);
		}
		return (Index.DefaultUngueltig(), Index.DefaultUngueltig());
	}
}
