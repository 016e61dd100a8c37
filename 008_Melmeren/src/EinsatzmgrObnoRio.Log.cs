namespace Melmeren;

public sealed partial class EinsatzmgrObnoRio
{
	private static readonly Lock Logdateisperre = new();

	/// <summary>
	/// Appends one line to <see cref="Loggenpfad"/>: errors ("F") always, debug lines ("D") only
	/// while <see cref="Loggenwichtigkeitsgrad"/> is above N0. A failed write is dropped: logging
	/// must never stop the program.
	/// </summary>
	public void SchreibeLog(string art, string klasse, string methode, ReadOnlySpan<char> text)
	{
		if (art == "D" && Loggenwichtigkeitsgrad == TernaryNumSys.N0) return;
		var zeile = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {art} {klasse}.{methode}: {text}{Environment.NewLine}";
		try
		{
			using (Logdateisperre.EnterScope())
				File.AppendAllText(Loggenpfad, zeile);
		}
		catch (IOException) { }
		catch (UnauthorizedAccessException) { }
	}
}
