using System.Net.Sockets;

namespace LizenzserverMgmt;

/// <summary>
/// State of one receive of the licence server: the requesting socket and the size of its
/// receive buffer (<see cref="ILizenzserver.DatenempfangStarten"/>).
/// </summary>
public sealed class Empfangsvorganginfo(Socket? antragssteller, int bufferSize)
{
	public Socket? Antragssteller { get; } = antragssteller;
	public int BUFFER_SIZE { get; } = bufferSize;
}
