using Microsoft.Extensions.Logging;

namespace CymeZo;

public partial record Lizenzservernuetzlichen
{
	/// <summary> Key of <see cref="MaxSchwergradzeichenlaenge"/>: the length of a severity name. </summary>
	private static int LengthSelector(string name) => name.Length;

	/// <summary>
	/// Appends one line to the log file: time (German format), severity padded to
	/// <see cref="MaxSchwergradzeichenlaenge"/>, caller id and message, separated by
	/// <see cref="Logdateispaltentrennzeichen"/>. Writers are serialised by <see cref="Logdateisperre"/>.
	/// </summary>
	/// <returns> null, or the exception the write threw. </returns>
	internal static Exception? Loggen(LogLevel schwergrad, int aufruferkenner, ReadOnlySpan<char> nachricht, string dateipfad)
	{
		var zeile = $"{DateTime.Now.ToString(CultureInfoDE)}{Logdateispaltentrennzeichen}{schwergrad.ToString().PadRight(MaxSchwergradzeichenlaenge)}" +
		            $"{Logdateispaltentrennzeichen}{aufruferkenner}{Logdateispaltentrennzeichen}{nachricht}{Environment.NewLine}";
		try
		{
			using (Logdateisperre.EnterScope())
				File.AppendAllText(dateipfad, zeile);
			return null;
		}
		catch (Exception e) { return e; }
	}
}
