/*
 * Pings a host within a timeout and reports the status together with any exception thrown, instead
 * of letting it escape; the connectivity check reduces that result to a single success flag.
 */
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Melmeren;

/// <summary>
/// Netzwerk-Client, auch für Unternehmensspezielles.
/// </summary>
internal static class NetzwerkMgmt
{
    internal const short VernuenftigeVorgangszeitbeschraenkungMillisekunden = 5000;
    public static (IPStatus IPStatus, Exception? iex) Ping(string hostnameOrIP,
        int timeoutMilliseconds = VernuenftigeVorgangszeitbeschraenkungMillisekunden)
    {
        try
        {
            using Ping ping = new();
            return (ping.Send(hostnameOrIP, timeoutMilliseconds).Status, iex: null);
        }
        catch (Exception ex)
        {
            // Any failure, such as an unresolvable host name, becomes IPStatus.Unknown, so callers
            // must check the exception to tell it from a real reply status.
            return (IPStatus: IPStatus.Unknown, iex: ex);
        }
    }
    /// <summary>
    /// The flag is true only for IPStatus.Success.
    /// </summary>
    public static (bool conn, Exception? iex) KonnektivitaetBesteht(string hostnameOrIP,
                                                                   int timeoutMilliseconds = VernuenftigeVorgangszeitbeschraenkungMillisekunden)
        => (Itemsgruppen.Item1(Ping(hostnameOrIP, timeoutMilliseconds), out var exc) == IPStatus.Success, exc);
}
