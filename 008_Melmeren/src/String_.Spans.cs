namespace Melmeren;

public static partial class String_
{
	/// <summary>Removes the character at <paramref name="index" /> by moving the rest one place left; returns the text one shorter.</summary>
	public static Span<char> RemoveAt_(this Span<char> text, int index)
	{
		text[(index + 1)..].CopyTo(text[index..]);
		return text[..^1];
	}

	/// <summary>Index of <paramref name="zeichen" /> in the whole text, searching from <paramref name="startindex" /> on; -1 if not found.</summary>
	public static int IndexOf(this ReadOnlySpan<char> text, char zeichen, int startindex)
	{
		if (startindex >= text.Length) return -1;
		int i = text[startindex..].IndexOf(zeichen);
		return i < 0 ? -1 : i + startindex;
	}
}
