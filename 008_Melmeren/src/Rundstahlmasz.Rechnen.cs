namespace Melmeren;

public readonly partial record struct Rundstahlmasz
{
	/// <summary>No diameter given (the default value).</summary>
	public bool IsDefault() => Dmsr == 0f;

	/// <summary>The diameter scaled, e.g. converted to other units; the symbol follows the new diameter.</summary>
	public static Rundstahlmasz operator *(Rundstahlmasz masz, float faktor) => new(masz.Dmsr * faktor);
}

public static class RundstahlmaszExts
{
	/// <summary>A copy (a value type: the value itself).</summary>
	public static Rundstahlmasz Clone(this Rundstahlmasz masz) => masz;
}
