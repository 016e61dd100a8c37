namespace Melmeren;

public static partial class SystempfadMgr
{
	/// <summary> Path of the file <paramref name="stammdateiname"/><paramref name="dateiendung"/> in the
	/// folder <paramref name="ordnerpfad"/>; the extension is given with its dot (".txt"). </summary>
	public static string JoinToFilepath(ReadOnlySpan<char> ordnerpfad, ReadOnlySpan<char> stammdateiname, ReadOnlySpan<char> dateiendung)
		=> Path.Join(ordnerpfad, string.Concat(stammdateiname, dateiendung));
}
