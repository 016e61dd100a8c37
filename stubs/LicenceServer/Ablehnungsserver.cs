// Stand-in for the vendor's licence server, which can't be had. It speaks the protocol of the
// licence client in 008_Melmeren (BamLizenzclient sends, LicenseResponse reads), listens on
// 127.0.0.1 only and refuses every request: no request is ever granted, no code is ever accepted.
using System.Net.Sockets;
using System.Text;

namespace LicenceServer;

public sealed class Ablehnungsserver(int port) : Loopbackserver(port)
{
	// Topics as in CymeZo.BamwareNutzungsantragthema (the number goes over the wire).
	private const int Nutzungsgenehmigung = 1, Registrierung = 2, Aktivierungscodebestaetigung = 3, Aktivierungscodeinvalidierung = 4;
	// CymeZo.Nutzungsverneinungsgrund.Nichtfreigeschaltet
	private const int Nichtfreigeschaltet = 1;

	private int abgelehnteAnfragen;

	/// <summary> Number of requests answered so far (all with a refusal). </summary>
	public int AbgelehnteAnfragen => Volatile.Read(ref abgelehnteAnfragen);

	/// <summary>
	/// The refusal for one request. The request is HTML whose body holds
	/// "Kundennummer;Programmname;Version;Thema;MAC[;Nachricht];Programmstarts;Rechnername";
	/// the answer is "Programmname;Thema;0;Erläuterung;Verneinungsgrund".
	/// </summary>
	public static string Ablehnung(string anfrage)
	{
		var anfang = anfrage.IndexOf("<body>", StringComparison.OrdinalIgnoreCase);
		var ende = anfrage.IndexOf("</body>", StringComparison.OrdinalIgnoreCase);
		var rumpf = anfang >= 0 && ende > anfang ? anfrage[(anfang + "<body>".Length)..ende].Trim() : anfrage.Trim();
		var teile = rumpf.Split(';');
		var programm = teile.Length > 1 ? teile[1] : "";
		var thema = teile.Length > 3 && int.TryParse(teile[3], out var t) ? t : Nutzungsgenehmigung;
		return thema switch
		{
			Registrierung => $"{programm};{Registrierung};0;Registrierung abgelehnt (Ersatz-Lizenzserver).;",
			Aktivierungscodebestaetigung => $"{programm};{Aktivierungscodeinvalidierung};0;Aktivierungscode ungültig (Ersatz-Lizenzserver).;",
			_ => $"{programm};{Nutzungsgenehmigung};0;Keine Lizenz für diesen PC freigeschaltet (Ersatz-Lizenzserver).;{Nichtfreigeschaltet}",
		};
	}

	/// <summary> Reads the request until "&lt;/html&gt;", the end of the stream or 5 s of silence, then
	/// sends the refusal and closes the connection. </summary>
	protected override async Task Beantworten(NetworkStream strom)
	{
		var anfrage = new StringBuilder();
		var puffer = new byte[4096];
		while (!anfrage.ToString().Contains("</html>", StringComparison.OrdinalIgnoreCase))
		{
			using var frist = CancellationTokenSource.CreateLinkedTokenSource(Ende.Token);
			frist.CancelAfter(TimeSpan.FromSeconds(5));
			var gelesen = await strom.ReadAsync(puffer, frist.Token);
			if (gelesen == 0) break;
			anfrage.Append(Encoding.UTF8.GetString(puffer, 0, gelesen));
		}
		var antwort = Encoding.UTF8.GetBytes(Ablehnung(anfrage.ToString()));
		await strom.WriteAsync(antwort, Ende.Token);
		Interlocked.Increment(ref abgelehnteAnfragen);
		Console.WriteLine($"{DateTime.Now:T} abgelehnt: {anfrage.ToString().ReplaceLineEndings(" ")}");
	}
}
