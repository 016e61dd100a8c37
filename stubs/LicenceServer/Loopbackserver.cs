// Shared part of the stand-ins for outside servers that can't be had (this licence server stand-in, and
// stubs/BamAPP, which links this file): a TCP server on 127.0.0.1 only that answers each connection until disposed.
using System.Net;
using System.Net.Sockets;

namespace LicenceServer;

public abstract class Loopbackserver : IDisposable
{
	private readonly TcpListener Lauscher;
	protected readonly CancellationTokenSource Ende = new();

	/// <param name="port"> 0 takes a free port (see <see cref="Port"/>). </param>
	protected Loopbackserver(int port)
	{
		Lauscher = new TcpListener(IPAddress.Loopback, port);
		Lauscher.Start();
		_ = Task.Run(AnfragenAnnehmen);
	}

	public int Port => ((IPEndPoint)Lauscher.LocalEndpoint).Port;

	/// <summary> Reads one request from <paramref name="strom"/> and answers it; the connection is closed afterwards. </summary>
	protected abstract Task Beantworten(NetworkStream strom);

	private async Task AnfragenAnnehmen()
	{
		while (!Ende.IsCancellationRequested)
		{
			TcpClient client;
			try { client = await Lauscher.AcceptTcpClientAsync(Ende.Token); }
			catch { return; }
			_ = Task.Run(async () =>
			{
				using (client)
				{
					try { await Beantworten(client.GetStream()); }
					catch (Exception e) when (e is IOException or OperationCanceledException or SocketException) { }
				}
			});
		}
	}

	public void Dispose()
	{
		Ende.Cancel();
		Lauscher.Stop();
	}
}
