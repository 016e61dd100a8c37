/*
 * Default interface methods implement a TCP license server accept loop. ServerInitialisieren
 * creates an IPv4 stream socket, binds it to the address and port supplied by Servernuetzlichen,
 * and starts listening. Each accepted connection goes through OnClientConnect, which numbers it,
 * starts an asynchronous receive into a fresh buffer, waits up to two seconds for the request to
 * finish, and then accepts the next one. Implementers supply Datenankunft, which can call
 * Paketabwicklungsabschluss to end a receive and decide whether to go on, and can reply through
 * DatenpaketAnAntragsstellerSenden. Antragssteller, Datenempfangspuffer and
 * AntragIsFertigAbgewickelt belong to the current connection and are overwritten by each new one.
 */
using Melmeren;
using CymeZo;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Text;

namespace LizenzserverMgmt
{
    /// <summary>
    /// Schablone für TCP-Lizenzserver
    /// </summary>
    public interface ILizenzserver
    {
        /// <summary>
        /// Separates the components within one data packet.
        /// </summary>
        const char Paketdatenkomponententrenner = ';';

        Socket Server { get; set; }
        byte[] Datenempfangspuffer { get; set; }

        /// <summary>
        /// Incremented for each accepted connection and attached to every log entry and e-mail so
        /// they can be matched to that connection.
        /// </summary>
        int Verbindungeingangsnummer { get; set; }
        Socket? Antragssteller { get; set; }
        /// <summary>
        /// False while a request is being handled. Paketabwicklungsabschluss or a failed receive
        /// start sets it to true, and Warten polls it.
        /// </summary>
        bool AntragIsFertigAbgewickelt { get; set; }
        Lizenzservernuetzlichen Servernuetzlichen { get; set; }

        /// <summary>
        /// Length of the receive buffer allocated for every connection.
        /// </summary>
        int BUFFER_SIZE { get; set; }

        /// <summary>
        /// Completion callback for BeginReceive; its AsyncState is the Empfangsvorganginfo built in
        /// DatenempfangStarten.
        /// </summary>
        void Datenankunft(IAsyncResult asyn);

        void ServerInitialisieren(int backlog = 3)
        {
            void ServerueberwachungStarten(int e)
            {
                try
                {
                    Server.Listen(e);
                    // Passing Server as the state lets DatenempfangStarten recover the listening
                    // socket for EndAccept.
                    Server.BeginAccept(new AsyncCallback(OnClientConnect), Server);
                }
                catch (Exception exception)
                {
                    _ = User32.MessageBox.Show($"Exception bei {nameof(ServerueberwachungStarten)}: " + exception.Message);
                    Servernuetzlichen.EMailmeldung($"Exception bei {nameof(ServerueberwachungStarten)}",
                        $"{exception.Message}{Environment.NewLine}{nameof(this.Verbindungeingangsnummer)}: {this.Verbindungeingangsnummer}");
                    Servernuetzlichen.Loggen($"Exception bei {nameof(ServerueberwachungStarten)}: " + exception.Message,
                        this.Verbindungeingangsnummer);
                }
            }

            try
            {
                this.Server = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                IPAddress lokaleAdresse = DieserPC.IP(this.Servernuetzlichen.IPindex);

                this.Server.Bind(new IPEndPoint(lokaleAdresse, (int)this.Servernuetzlichen.Port));
                ServerueberwachungStarten(backlog);
            }
            catch (Exception exception)
            {
                _ = User32.MessageBox.Show($"Exception bei {nameof(ServerInitialisieren)}: " + exception.Message);
                Servernuetzlichen.EMailmeldung($"Exception bei {nameof(ServerInitialisieren)}",
                    $"{exception.Message}{Environment.NewLine}{nameof(this.Verbindungeingangsnummer)}: {this.Verbindungeingangsnummer}");
                Servernuetzlichen.Loggen($"Exception bei {nameof(ServerInitialisieren)}: " + exception.Message, this.Verbindungeingangsnummer);
            }
        }

        void OnClientConnect(IAsyncResult asyn)
        {
            // Counted before receiving begins, so every message about this connection carries the
            // new number.
            this.Verbindungeingangsnummer++;
            this.DatenempfangStarten(asyn);
            // Holds back the next accept until this request is finished, but for no more than two
            // seconds.
            Warten(2);
            this.Server.BeginAccept(new AsyncCallback(this.OnClientConnect), this.Server);
        }

        void Warten(double sekunden)
        {
            // Deadline in seconds since midnight. For example, if called at 100.0 with 2, the loop
            // below gives up after 102.0.
            double eintrittszeitpunkt = DateTime.Now.TimeOfDay.TotalSeconds + sekunden;

            // Busy-waits without sleeping, so it occupies the callback thread until the flag flips
            // or the deadline passes.
            while (!this.AntragIsFertigAbgewickelt)
            {
                if (DateTime.Now.TimeOfDay.TotalSeconds > eintrittszeitpunkt)
                {
                    break;
                }
            }
        }

        internal void DatenempfangStarten(IAsyncResult asyn)
        {
            // Reset before receiving so that Warten waits for this connection and not for the
            // previous one.
            this.AntragIsFertigAbgewickelt = false;

            try
            {
                var vorganginfo = (Socket?)asyn.AsyncState;
                // If the state is null, Antragssteller becomes null and no receive starts. The
                // flag then stays false, and Warten runs to its deadline.
                this.Antragssteller = vorganginfo?.EndAccept(asyn);
                var infoobjekt = new Empfangsvorganginfo(this.Antragssteller, this.BUFFER_SIZE);
                this.Datenempfangspuffer = new byte[infoobjekt.BUFFER_SIZE];
                this.Antragssteller?.BeginReceive(this.Datenempfangspuffer, 0, infoobjekt.BUFFER_SIZE, SocketFlags.None,
                    new AsyncCallback(this.Datenankunft), infoobjekt);
            }
            catch
            {
                // Any failure marks the request as done, so Warten returns immediately.
                this.AntragIsFertigAbgewickelt = true;
            }
        }

        void DatenpaketAnAntragsstellerSenden(string daten)
        {
            this.SendeDatenpaket(this.Antragssteller, daten, this.Verbindungeingangsnummer);
        }

        void SendeDatenpaket(Socket? client, string daten, int vorganganummer = 0)
        {
            // A null or disconnected client is skipped without logging.
            if (client is not { Connected: true }) { return; }
            var byteArray = Encoding.UTF8.GetBytes(daten);
            int bytesSent = 0;
            bool datenpaketGesendet = false;

            try
            {
                bytesSent = client.Send(byteArray, byteArray.Length, SocketFlags.None);
                datenpaketGesendet = true;
            }
            catch (Exception exception)
            {
                Servernuetzlichen.EMailmeldung($"Exception bei {nameof(this.SendeDatenpaket)}",
                    $"{exception.Message}{Environment.NewLine}{nameof(this.Verbindungeingangsnummer)}: {this.Verbindungeingangsnummer}");
            }

            // i takes the value of bytesSent. The loop ends once that equals the packet length, or
            // after 3 seconds.
            double ausstiegszeitpunkt = DateTime.Now.TimeOfDay.TotalSeconds + 3; int i = 0;

            while (i < Buffer.ByteLength(byteArray))
            {
                i = bytesSent;
                if (DateTime.Now.TimeOfDay.TotalSeconds > ausstiegszeitpunkt)
                {
                    break;
                }
            }

            // Logs when Send threw or sent only part of the packet, for example 10 of 12 bytes.
            if (!datenpaketGesendet || i != Buffer.ByteLength(byteArray))
            {
                Servernuetzlichen.Loggen(
                    $"{nameof(this.SendeDatenpaket)} nicht erfolgreich abgeschlossen: " + daten, vorganganummer);
            }
        }

        public Vorgangssteuerung Paketabwicklungsabschluss(IAsyncResult asyn, out int byteCount)
        {
            byteCount = 0;

            try
            {
                // Fortfahren is returned only when the received count is above zero and the socket
                // error is Success. Every other outcome, including an exception, falls through to
                // closing the client.
                if (ErweiterungenBCL.Identity(ErweiterungenBCL.EndReceive(this.Antragssteller, asyn, out var socketError), out byteCount) > 0
                    && socketError.HasValue && socketError.Value == SocketError.Success)
                {
                    return Vorgangssteuerung.Fortfahren;
                }

                if (socketError.HasValue)
                {
                    this.Loggen($"{nameof(Paketabwicklungsabschluss)}: {nameof(SocketError)} = {socketError.Value}");
                }
            }
            catch
            {
            }

            try
            {
                this.Antragssteller?.Close();
            }
            catch
            {
            }

            // Signals Warten in OnClientConnect that this connection is finished.
            this.AntragIsFertigAbgewickelt = true;

            return Vorgangssteuerung.Abbrechen;
        }

        /// <summary>
        /// Forwards to Servernuetzlichen and adds the current connection number.
        /// </summary>
        public void EMailmeldung(Beschreibungssatz<string> mitteilung, Attachment? anhaenger = null)
        {
            this.Servernuetzlichen.EMailmeldung(mitteilung.Kenner, mitteilung.Beschreibung, anhaenger, this.Verbindungeingangsnummer);
        }

        public void EMailmeldung(string betreff, ReadOnlySpan<char> nachricht, Attachment? anhaenger = null)
        {
            this.Servernuetzlichen.EMailmeldung(betreff, nachricht, anhaenger, this.Verbindungeingangsnummer);
        }

        public void Loggen(ReadOnlySpan<char> nachricht)
        {
            this.Servernuetzlichen.Loggen(nachricht, this.Verbindungeingangsnummer);
        }
    }
}
