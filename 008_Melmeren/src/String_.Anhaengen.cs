namespace Melmeren;

public static partial class String_
{
	/// <summary>The character followed by <paramref name="anhang"/>, or "" when no character is set ('\0').</summary>
	public static string HintenanstellenFallsbesetzt(this char zeichen, string anhang = " ") => zeichen == default ? string.Empty : zeichen + anhang;
}
