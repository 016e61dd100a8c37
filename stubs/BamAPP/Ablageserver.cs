// Stand-in for BamAPP, the maker's service that takes the building files ZalbeVel uploads
// (BamAPPmgmt.BaudateienUploadschnittstelle), which can't be had. A plain HTTP server on 127.0.0.1 only:
// "POST /<name>.zip" with the ZIP archive as body stores it in its folder under a free name and answers
// with that name (201); a body that is no ZIP archive gets 400, any other request 405.
using System.IO.Compression;
using System.Net.Sockets;
using System.Text;
using LicenceServer;

namespace BamAPP;

/// <param name="port"> 0 takes a free port (see <see cref="Loopbackserver.Port"/>). </param>
/// <param name="ordner"> where the uploads are stored (created if missing). </param>
public sealed class Ablageserver(int port, string ordner) : Loopbackserver(port)
{
	private readonly Lock Sperre = new();

	public string Ordner { get; } = Directory.CreateDirectory(ordner).FullName;

	/// <summary> Stores <paramref name="zip"/> under the file name of <paramref name="pfad"/> (" (2)", " (3)", ... added
	/// while that is taken) and gives the stored name; null if <paramref name="zip"/> is no ZIP archive. </summary>
	public string? Ablegen(string pfad, byte[] zip)
	{
		try { using var _ = new ZipArchive(new MemoryStream(zip)); }
		catch (InvalidDataException) { return null; }
		var name = Path.GetFileNameWithoutExtension(Uri.UnescapeDataString(pfad));
		if (name.Length == 0) name = "Upload";
		lock (Sperre)
		{
			var ziel = Path.Combine(Ordner, name + ".zip");
			for (var i = 2; File.Exists(ziel); i++) ziel = Path.Combine(Ordner, $"{name} ({i}).zip");
			File.WriteAllBytes(ziel, zip);
			return Path.GetFileName(ziel);
		}
	}

	/// <summary> Reads the request's head and its Content-Length bytes of body (at most 60 s), then answers. </summary>
	protected override async Task Beantworten(NetworkStream strom)
	{
		using var frist = CancellationTokenSource.CreateLinkedTokenSource(Ende.Token);
		frist.CancelAfter(TimeSpan.FromSeconds(60));
		var daten = new MemoryStream();
		var puffer = new byte[81920];
		string[] kopf = [];
		int kopfende = -1, laenge = 0;
		while (kopfende < 0 || daten.Length < kopfende + 4 + laenge)
		{
			var gelesen = await strom.ReadAsync(puffer, frist.Token);
			if (gelesen == 0) return;
			daten.Write(puffer, 0, gelesen);
			if (kopfende >= 0 || (kopfende = daten.GetBuffer().AsSpan(0, (int)daten.Length).IndexOf("\r\n\r\n"u8)) < 0) continue;
			kopf = Encoding.ASCII.GetString(daten.GetBuffer(), 0, kopfende).Split("\r\n");
			laenge = kopf.Select(z => z.Split(':', 2)).Where(t => t[0].Trim().Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
				.Select(t => int.TryParse(t[1], out var n) ? n : 0).FirstOrDefault();
		}
		var (status, text) = kopf[0].Split(' ') is ["POST", var pfad, ..]
			? Ablegen(pfad, daten.GetBuffer().AsSpan(kopfende + 4, laenge).ToArray()) is { } name ? ("201 Created", name) : ("400 Bad Request", "no ZIP archive")
			: ("405 Method Not Allowed", "POST /<name>.zip with the ZIP archive as body");
		var rumpf = Encoding.UTF8.GetBytes(text);
		await strom.WriteAsync(Encoding.ASCII.GetBytes($"HTTP/1.1 {status}\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: {rumpf.Length}\r\nConnection: close\r\n\r\n"), frist.Token);
		await strom.WriteAsync(rumpf, frist.Token);
		Console.WriteLine($"{DateTime.Now:T} {kopf[0]}: {status} {text}");
	}
}
