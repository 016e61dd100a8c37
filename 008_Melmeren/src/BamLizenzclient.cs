/*
 * A Windows Forms dialog that decides at startup whether the program may run. It asks a license
 * server over TCP and falls back to a day quota stored in the local registry. The load handler
 * sends a usage request built by Zeichenchaos and wrapped in a small HTML document.
 * Verbinden_Senden connects, sends and starts one asynchronous receive; its callback Datenankunft
 * parses the reply, sets Softwarefrei and ReaktionNachServerAntwort, and only then raises the
 * static ServerdatenGelesen flag that the sender polls. ServerAntwortAuswerten reads the result
 * and either closes the form or shows the registration, activation-code or offline tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Threading;
using System.Security.Principal;
using System.Security.AccessControl;
using Microsoft.Win32;
using System.Diagnostics;
using System.Threading.Tasks;

using Melmeren;
using NumericDat=Melmeren.TernaryNumSys;
using Microsoft.CodeAnalysis;
using LinkDotNet.StringBuilder;

namespace Melmeren;

internal partial class BamLizenzclient:Form
{
    #region Variablen

    /// <summary>
    /// Filled only by the constructor that takes the out flag, through RegistryMgr.RegistryRechte.
    /// It is passed as the access control whenever this class creates a registry key, including the
    /// quota keys and the mirror key.
    /// </summary>
    internal RegistrySecurity RegistrySicherheit;
    
    /// <summary>
    /// Created on the first receive and reused for later ones. Every BeginReceive therefore lands
    /// in Datenankunft.
    /// </summary>
    private AsyncCallback SocketAsyncCallBack;

    /// <summary>
    /// Reallocated as 1024 bytes on every connect attempt. Datenankunft parses only the first
    /// bcount bytes, so a reply longer than that is only partly seen by one receive.
    /// </summary>
    private byte[] Datapuffer {get;set;}
    /// <summary>
    /// The pending receive from the last send. The private NachrichtSenden waits on it for up to 3
    /// s before it replaces the socket.
    /// </summary>
    private IAsyncResult SocketAsynResult;

    internal Programdaten Programdata;

    #endregion

    #region IPEndPointen

    /// <summary>
    /// Built once, when the type initializes. The port is read from RemotePort in the CON key and
    /// defaults to 80, so changing that value takes effect only after a restart. Zielserver falls
    /// back to this endpoint when no RemoteHost can be parsed.
    /// </summary>
    private static readonly IPEndPoint ExternerServerzugriff=
        new IPEndPoint(IPAddress.Parse("203.0.113.10"), 
        RegistryMgr.EintragswertParsen<ushort>(Registry.LocalMachine.OpenSubKey(@"SOFTWARE\BAMBEE\CON"),"RemotePort",false,(ushort)80));
    
    private static readonly IPEndPoint InternerServerzugriff=
        new IPEndPoint(IPAddress.Parse("192.168.10.8"), 4717);

    #endregion

    #region Kontaktdaten

    /// <summary>
    /// Caption prefixes for the nine contact fields. They are in the same order as
    /// Kontaktdatenfelder and the tuple returned by KontaktdatenLesen.
    /// </summary>
    private static readonly (string Name, string Firma, string Strasse, string PLZ, string Ort, string Land, string Telefon, string Fax, string Email) Kontaktdateneinleitungen=
        (Name: "Name: ", Firma: "Firma: ", Strasse: "Strasse: ", PLZ: "PLZ: ", Ort: "Ort: ", Land: "Land: ", Telefon: "Telefon: ", Fax: "Fax: ", Email: "E-Mail: ");
    #endregion

    /// <summary>
    /// Raised by one on each Verbinden_Senden call. WaitForServerData shows its busy dialog only
    /// when the value is above 1, so the first request of the form's life waits silently.
    /// </summary>
    private int SendCount;
    /// <summary>
    /// Static success flag. EMailmeldung's local helpers write it, and MeldungperEmail_Click reads
    /// it right after sending.
    /// </summary>
    private static bool Emailsendungserfolg;
    /// <summary>
    /// Written on two threads. Verbinden_Senden clears it before each receive, Datenankunft sets it
    /// as its last step, and the wait loops and ServerAntwortAuswerten read it.
    /// </summary>
    private static bool ServerdatenGelesen;
    public bool Serverantwort;
    private int anzahlProgramStarts;
    public const string Formname=nameof(BamLizenzclient);
    /// <summary>
    /// Holds the Gesendet value of the last evaluated request. Aktivieren_Click overwrites it with
    /// the result of the activation-code confirmation.
    /// </summary>
    public bool AnfrageGesendet;
    /// <summary>
    /// Set by the phone button. It makes Aktivieren_Click grant a 30-day quota locally instead of
    /// confirming the code with the server.
    /// </summary>
    private bool KontingentcodePerTelefonErhalten;
    private readonly string SupportKontaktInfo=$"Email: {EMail.MelmerenSupport.Address}, {CharExts.Char(9742)}: +49-555-0100-11";
    /// <summary>
    /// Separates the fields of the request string in Zeichenchaos. It is also handed to the
    /// contact-data check.
    /// </summary>
    internal const char Adressekomponententrenner = ';';
    /// <summary>
    /// The nine contact text boxes, in the fixed order Name, Firma, Strasse, PLZ, Ort, Land,
    /// Telefon, Fax, Email, filled by the parameterless constructor.
    /// </summary>
    private readonly System.Runtime.CompilerServices.InlineArray9<TextBox> Kontaktdatenfelder;

    /// <summary>
    /// Set to null just before each receive, then possibly filled by Datenankunft.
    /// ServerAntwortAuswerten and the load handler act on whatever the last reply left here.
    /// </summary>
    internal ReaktionAufServerantwort ReaktionNachServerAntwort {get;set;}

    /// <summary>
    /// Runs the designer constructor first, then prepares the CON key under HKLM. When the key is
    /// missing, it is created only if the process runs as administrator; otherwise erfolg comes
    /// back false and the key stays absent. A new key gets an empty Knr value, which
    /// NachrichtSenden later reads as customer number -2. Any exception is shown and also reported
    /// as erfolg false.
    /// </summary>
    public BamLizenzclient(out bool erfolg):this()
    {
        Initialisieren(BamGlo.Einsatzmgr.Progdaten);
        erfolg = true;
        var regRechte=RegistryMgr.RegistryRechte(out var inheriFlag,out RegistrySicherheit);
        try
        {
            var ourKey=Registry.LocalMachine.OpenSubKey(@"SOFTWARE\BAMBEE\CON", true);
            if(ourKey==null)
            {
                // AlsAdministratorAusgefuehrt receives the "run as administrator" hint text. A
                // false result stops the setup before anything is written.
                if(!EinsatzmgrObnoRio.AlsAdministratorAusgefuehrt(BamSprache_.RechtsklickAufDesktopsymbole_AlsAdministratorAusführen(
                    Enum_.ToStr(BamGlo.Einsatzmgr.Progdaten.Name))))
                {
                    erfolg=false;
                    return;
                }
                ourKey=Registry.LocalMachine.CreateSubKey(@"SOFTWARE\BAMBEE\CON", RegistryKeyPermissionCheck.Default, RegistrySicherheit);
                RegistryMgr.SetSecurity(ourKey, regRechte, inheriFlag);
                ourKey.SetValue("Knr","");
                // A second key is created with the same access control as the CON key.
                RegistryMgr.SetSecurity(Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Samba", RegistryKeyPermissionCheck.Default, RegistrySicherheit), 
                    regRechte, inheriFlag);
            }
            ourKey.Close();
            // Every successful construction starts locked. Only a quota check, a server reply or
            // an activation sets Softwarefrei to true.
            Softwarefrei=false;
        }
        catch(Exception e)
        {
            MessageBox.Show(Formname,e.Message,MessageBoxButtons.OK,MessageBoxIcon.Error);
            erfolg=false;
        }
    }

    /// <summary>
    /// Stores the program data and assigns a fresh IPv4 TCP socket. Callers use it to start over
    /// after DisConnect or after a failed connect, because a closed socket cannot connect again.
    /// </summary>
    public void Initialisieren(Programdaten programm)
    {
        Programdata=programm;
        NetSocket=new Socket(System.Net.Sockets.AddressFamily.InterNetwork,System.Net.Sockets.SocketType.Stream,System.Net.Sockets.ProtocolType.Tcp);
    }
    /// <summary>
    /// The socket for all license traffic. Winsock1 is separate and is only closed when the form
    /// closes.
    /// </summary>
    private Socket NetSocket 
    { 
        get => netSocket; 
        set
        {
            if(netSocket != value)
                netSocket = value;
        }
    }
    private Socket netSocket;

    /// <summary>
    /// The unlock result. KontingentErteilen, Datenankunft, ServerAntwortAuswerten and
    /// Aktivieren_Click set it, and Lizenzgueltigkeit exposes it.
    /// </summary>
    public bool Softwarefrei{get;private set;}

    public bool Lizenzgueltigkeit=>Softwarefrei;

    public BamLizenzclient() : base()
    {
        InitializeComponent();

        // The order here fixes the order that KontaktdatenkontrollierungOK hands to the contact
        // check.
        Kontaktdatenfelder=_Inlinesammlungsausdruecke.Create9(e_bueroName,e_bueroFirma,e_bueroStrasse,e_bueroplz,e_bueroOrt,e_bueroLand,e_bueroTelefon,e_bueroFax,e_bueroEmail);

        if(BamGlo.Einsatzmgr.Progdaten.Name==BamAnwendung.BEEPLATE)
        {
            ImageLogo.Image=Properties.Resources.BEEPLATEInterWsock;
        }
        // A placeholder text, drawn into the Loffline picture box. ServerAntwortAuswerten redraws
        // it with the real remaining days.
        LofflineText="Noch x Tage übrig";
        BildfeldtextZeichnen(Loffline,LofflineText, "Microsoft Sans Serif", 8f, FontStyle.Bold);
        e_bueroFax.Text=Kontaktdaten.DefaultUngueltigeFaxnummer;
    }
    /// <summary>
    /// The getter reads the start count from the program's HKLM path and uses 1 if the lookup
    /// fails. The setter caches the value and writes it back to the same path.
    /// </summary>
    public int RegistryAnzahlProgramStarts
    {
        get
        {
            var (suchenerfolgreich,anzahl)=RegistryMgr.GetAnzahlProgramStarts(RegistryMgr.PfadLocalMachine((int)Programdata.Name));
            anzahlProgramStarts=suchenerfolgreich?anzahl:1;
            return anzahlProgramStarts;
        }
        internal set
        {
            anzahlProgramStarts=value;
            RegistryMgr.SetzeAnzahlProgramStarts(value,RegistryMgr.PfadLocalMachine((int)Programdata.Name));
        }
    }

    #region Standardroutinen
    
    /// <summary>
    /// Deletes the nested BAMBEE key below SOFTWARE\BAMBEE when it exists, and returns true when
    /// nothing throws, even if there was nothing to delete. An ArgumentException sets
    /// rootNichtVorhanden. Any other exception, including a missing SOFTWARE\BAMBEE key, is logged
    /// and returns false.
    /// </summary>
    private bool LoescheLocalmachineregistry(out bool rootNichtVorhanden)
    {
        rootNichtVorhanden=false;
        try
        {
            using var keyN=Registry.LocalMachine.OpenSubKey(@"SOFTWARE\BAMBEE",true)!;
            if(keyN.OpenSubKey("BAMBEE")!=null)
                keyN.DeleteSubKeyTree(@"BAMBEE");
            return true;
        }
        catch(ArgumentException)
        {
            rootNichtVorhanden=true;
            return false;
        }
        catch(Exception e)
        {
            BamGlo.Einsatzmgr.SchreibeLog("F",Formname,nameof(LoescheLocalmachineregistry),e.Message);
            return false;
        }
    }

    [Obsolete("Nutzt SetSecurityFunktioniert aber ganz gut.")]
    internal static bool SetRegSecurity(string subKeyPath)
    {
        return SetRegSecurity(subKeyPath,RegistryMgr.RegistryRechte(out var inheriFlag),inheriFlag);
    }
    [Obsolete("Nutzt SetSecurityFunktioniert aber ganz gut.")]
    internal static bool SetRegSecurity(string subKeyPath,RegistryRights regRechte,InheritanceFlags inheriFlag)
    {
        var success=false;
        var accessRule=new RegistryAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null),regRechte, inheriFlag, PropagationFlags.None, AccessControlType.Allow);
        using(var keySoftCon=Registry.LocalMachine.OpenSubKey(subKeyPath,true))
        {
            if (keySoftCon==null)
                return false;
            var keySecurity =keySoftCon.GetAccessControl(AccessControlSections.Access);
            keySecurity.ModifyAccessRule(AccessControlModification.Add, accessRule, out success);
            if(success)
            {
                accessRule=new RegistryAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null),regRechte, inheriFlag, PropagationFlags.None, AccessControlType.Allow);
                keySecurity.ModifyAccessRule(AccessControlModification.Add, accessRule, out success);
                if(success)
                {
                    keySoftCon.SetAccessControl(keySecurity);
                }
            }
        }
        return success;
    }
   
    /// <summary>
    /// Records a quota window as OLE Automation date doubles, which count days. Adding
    /// anzahlDerTage moves the end by exactly that many days: a start of 45000.25 with 30 days
    /// gives an end of 45030.25. The method writes only when no quota key exists yet, so an
    /// existing window is never extended or shortened here.
    /// </summary>
    public void ErstelleKontingent(int anzahlDerTage)
    {
        var zeitjetzt = DateTime.Now.ToOADate();
        var zeit = zeitjetzt + anzahlDerTage;
        var programNameInt=(int)Programdata.Name;
        var notfallpfad=RegistryMgr.PfadNotfall(programNameInt);

        if(Registry.LocalMachine.OpenSubKey(notfallpfad)==null)
        {
            var regRechte=RegistryMgr.RegistryRechte(out var inheriFlag);
            var key=Registry.LocalMachine.CreateSubKey(notfallpfad,
                RegistryKeyPermissionCheck.Default,RegistrySicherheit);
            key.SetValue("Start", zeitjetzt, RegistryValueKind.String);
            key.SetValue("Ende", zeit, RegistryValueKind.String);
            RegistryMgr.SetSecurity(key,regRechte,inheriFlag);
            key.Dispose();

            // The mirror key holds both values doubled, so start 45000.25 is stored as 90000.5.
            // SpiegelzeitraumLesen halves them again, and UebrigeKontingenttage rejects the quota
            // when the two copies disagree.
            var spiegel=Registry.LocalMachine.CreateSubKey(RegistryMgr.PfadNotfallSpiegel(programNameInt),
                RegistryKeyPermissionCheck.Default,RegistrySicherheit);
            spiegel.SetValue("S", zeitjetzt*2, RegistryValueKind.String);
            spiegel.SetValue("E", zeit*2, RegistryValueKind.String);
            RegistryMgr.SetSecurity(spiegel,regRechte,inheriFlag);
            spiegel.Dispose();
        }
    }
    /// <summary>
    /// Removes both quota keys, but only when the primary key exists. DeleteSubKey without a flag
    /// throws when the mirror key is missing. The method always returns null.
    /// </summary>
    private object AusnahmeImNotfallDelete()
    {
        var programNameInt=(int)Programdata.Name;
        var notfallpfad=RegistryMgr.PfadNotfall(programNameInt);

        if(Registry.LocalMachine.OpenSubKey(notfallpfad)!=null)
        {
            Registry.LocalMachine.DeleteSubKey(notfallpfad);
            Registry.LocalMachine.DeleteSubKey(RegistryMgr.PfadNotfallSpiegel(programNameInt));
        }
        return null;
    }
    /// <summary>
    /// True only when neither quota key exists, meaning no quota window is on record.
    /// UebrigeKontingenttage then creates a fresh 30-day window.
    /// </summary>
    private bool AusnahmeImNotfallGlaubhaft()
    {
        var programNameInt=(int)Programdata.Name;
        return Registry.LocalMachine.OpenSubKey(RegistryMgr.PfadNotfall(programNameInt))==null&&Registry.LocalMachine.OpenSubKey(RegistryMgr.PfadNotfallSpiegel(programNameInt))==null;
    }
    /// <summary>
    /// Returns the remaining quota days, or -1. The days are the whole days of the stored span
    /// minus the whole days since Start: with a 30-day span and 12.6 days passed, the result is 30
    /// - 12 = 18. The mirror copy is computed the same way, and any difference gives -1. Without a
    /// primary key, a fresh 30-day window is created if the mirror is also absent; otherwise the
    /// result is -1.
    /// </summary>
    private int UebrigeKontingenttage()
    {
        using(var notfallpfad=Registry.LocalMachine.OpenSubKey(RegistryMgr.PfadNotfall((int)Programdata.Name)))
        {
            if(notfallpfad!=null)
            {
                Zahlen_.TryParse<double>(notfallpfad.GetValue("Start")?.ToString(),out var start);
                Zahlen_.TryParse<double>(notfallpfad.GetValue("Ende")?.ToString(),out var ende);
                // Both TotalDays values are truncated toward zero before subtracting. Once the
                // window has passed, the result turns negative, and KontingentErteilen treats that
                // as locked.
                var testInt=(int)(DatumZeit.AusDBL(ende)-DatumZeit.AusDBL(start)).TotalDays-(int)(DateTime.Now-DatumZeit.AusDBL(start)).TotalDays;
                SpiegelzeitraumLesen(out start,out ende);
                // When the mirror has no usable values, both S and E read as 0, for example right
                // after SpiegelzeitraumLesen created an empty key. The primary result then stands
                // alone.
                int tageUebrig=start>0d&&ende>0d?(int)(DatumZeit.AusDBL(ende)-DatumZeit.AusDBL(start)).TotalDays-(int)(DateTime.Now-DatumZeit.AusDBL(start)).TotalDays:testInt;
                return testInt!=tageUebrig?-1:testInt;
            }
            if(AusnahmeImNotfallGlaubhaft())
            {
                ErstelleKontingent(30);
                return 30;
            }
            return -1;
        }
    }
    /// <summary>
    /// Reads the doubled start and end from the mirror key and halves them. Both outputs stay 0
    /// when the key is missing and cannot be created. Creating it only catches
    /// AccessViolationException; other exceptions from CreateSubKey or SetSecurity reach the
    /// caller.
    /// </summary>
    private void SpiegelzeitraumLesen(out double start,out double ende)
    {
        var spiegelpfad=RegistryMgr.PfadNotfallSpiegel((int)Programdata.Name);
        start=ende=0d;
        var spiegelregistry=Registry.LocalMachine.OpenSubKey(spiegelpfad);
        if(spiegelregistry==null)
        {
            try
            {
                spiegelregistry=Registry.LocalMachine.CreateSubKey(spiegelpfad,RegistryKeyPermissionCheck.Default,RegistrySicherheit);
                RegistryMgr.SetSecurity(spiegelregistry,RegistryMgr.RegistryRechte(out var inheriFlag),inheriFlag);
            }
            catch(AccessViolationException e)
            {
                MessageBox.Show("Contingent Error source: "+e.Source+Environment.NewLine+
                BamSprache_.RechtsklickAufDesktopsymbole_AlsAdministratorAusführen(Enum_.ToStr(Programdata.Name)),nameof(UebrigeKontingenttage));
            }
        }
        if(spiegelregistry!=null)
        {
            Zahlen_.TryParse<double>(spiegelregistry.GetValue("S")?.ToString(),out start);
            start/=2d;
            Zahlen_.TryParse<double>(spiegelregistry.GetValue("E")?.ToString(),out ende);
            ende/=2d;
            spiegelregistry.Dispose();
        }
    }
    /// <summary>
    /// Assigns Softwarefrei as a side effect: any result of 0 or more unlocks, and -1 or a negative
    /// count locks. The first call on a machine with no quota keys creates a 30-day window and
    /// returns (true, 30).
    /// </summary>
    public (bool KontingentOK, int Tageuebrig) KontingentErteilen()
    {
        var x=UebrigeKontingenttage();
        return (Softwarefrei=x>=0,x);
    }

    public void DisConnect()
    {
        NetSocket.Close();
    }
    /// <summary>
    /// Connects to Zielserver with a 4 s limit, sends the whole message as UTF-8, and then waits up
    /// to 4 s for the reply callback. Verbunden means the connect finished in time.
    /// GrundstättigeVerbindung means the send returned without error and reported every byte. A
    /// receive is started only in that second case.
    /// </summary>
    public (bool Verbunden,bool GrundstättigeVerbindung) Verbinden_Senden(string nachricht)
    {
        bool Verbunden = false;
        bool grundstättigeVerbindung = false;

        // Clears ServerdatenGelesen before BeginReceive so the following wait cannot see a flag
        // left over from an earlier reply.
        void ServerdatenAbwarten()
        {
            ServerdatenGelesen=false;
            if(SocketAsyncCallBack==null)
                SocketAsyncCallBack=new AsyncCallback(Datenankunft);
            SocketAsynResult=NetSocket.BeginReceive(Datapuffer,0,Datapuffer.Length,SocketFlags.None,SocketAsyncCallBack,null);
        }

        try
        {
            var ziel=Zielserver();
            BamGlo.Einsatzmgr.SchreibeLog("D",Formname,nameof(Verbinden_Senden),$"Zielserver:Port ist {ziel.Address}:{ziel.Port}");
            Datapuffer=new byte[1024];

            SendCount+=1;
            IAsyncResult Result=NetSocket.BeginConnect(ziel,null,NetSocket);

            // Result.IsCompleted is also true when the connect completed with an error. The
            // NetSocket.Connected check below is what separates success from a refused connection.
            Result.AsyncWaitHandle.WaitOne(4000,true);
            Verbunden=Result.IsCompleted;

            Result.AsyncWaitHandle.Close();
            if (NetSocket.Connected&&Verbunden)
            {
                var Senddata=Encoding.UTF8.GetBytes(nachricht);
                int bcount=0;

                ServerdatenGelesen=false;

                try
                {
                    var gesendet=NetSocket.Send(Senddata,Senddata.Length,SocketFlags.None);
                    grundstättigeVerbindung=true;
                    bcount=gesendet;
                }
                catch (Exception s)
                {
                    MessageBox.Show(s.Source+": "+s.Message);
                }

                // Cleared before the receive is started so that only the coming reply can set a
                // reaction.
                ReaktionNachServerAntwort=null;

                var stopWatch=Stopwatch.StartNew();
                // Buffer.ByteLength of a byte array is its length. The connection counts as sound
                // only if Send reported every byte of the payload.
                grundstättigeVerbindung=grundstättigeVerbindung&&bcount==Buffer.ByteLength(Senddata);

                if(grundstättigeVerbindung)
                {
                    ServerdatenAbwarten();
                    WaitForServerData(4000);
                }
            }
            else
            {
                BamGlo.Einsatzmgr.SchreibeLog("F",Formname,nameof(Verbinden_Senden),$"Error: Keine Verbindung mit dem Server.");
                return (Verbunden,grundstättigeVerbindung);
            }
            tsStatusanzeige.Text=WinsockState();
        }
        catch(Exception e)
        {
            BamGlo.Einsatzmgr.SchreibeLog("F",Formname,nameof(Verbinden_Senden),$"Exception: {e.Message}");
            return (Verbunden,grundstättigeVerbindung);
        }
        return (Verbunden,grundstättigeVerbindung);
    }
    /// <summary> The server set in the registry values RemoteHost/RemotePort (SocketdatenLesen);
    /// without a RemoteHost the built-in external server. </summary>
    public static IPEndPoint Zielserver()
    {
        var (socketIP,socketPort)=SocketdatenLesen();
        return IPAddress.TryParse(socketIP,out var adresse)
            ?new IPEndPoint(adresse,socketPort>0?socketPort:ExternerServerzugriff.Port)
            :ExternerServerzugriff;
    }

    /// <summary>
    /// Spins without sleeping until dauer2warten milliseconds have passed or ServerdatenGelesen
    /// turns true, so the calling thread stays busy the whole time. From the second request on, a
    /// busy dialog runs modally on a thread-pool task. After the wait it is closed through
    /// BeginInvoke, because cancelling the token does not stop a task that has already started.
    /// </summary>
    public void WaitForServerData(double dauer2warten)
    {
        if(SendCount>1)
        {
            const string besetztMeldungstext="BamLizenzclient";
#pragma warning disable IDE0017
            var bitteWarten=new Besetztstatusanzeige(null,besetztMeldungstext+" ✋");
            var reqAbbruch=new CancellationTokenSource();
            bitteWarten.Titelfeld.Text=Enum_.ToStr(Programdata.Name)+" loading...";
            var machtwas=reqAbbruch.Token;
            new Task(()=>
            {
                bitteWarten.ShowDialog();
            },machtwas).Start();
#pragma warning restore IDE0017
            var timer=Stopwatch.StartNew();
            do
            {
            }while(!(timer.ElapsedMilliseconds>dauer2warten||ServerdatenGelesen));

            reqAbbruch.Cancel();
            bitteWarten.BeginInvoke((MethodInvoker)bitteWarten.Close);
        }
        else
        {
            var timer=Stopwatch.StartNew();
            do
            {
            }while(!(timer.ElapsedMilliseconds>dauer2warten||ServerdatenGelesen));
        }
    }

    /// <summary>
    /// Socket.Connected reflects the last send or receive, not the live state of the link.
    /// </summary>
    public bool IstVerbunden()
    {
        return NetSocket.Connected;
    }
    /// <summary>
    /// Sends a zero-byte, non-blocking packet. This updates Connected without sending data and
    /// without blocking. A SocketException is only logged. keineWarnung is the Blocking value read
    /// in finally, before the saved blocking mode is restored.
    /// </summary>
    internal (bool socketStatusVerbunden,bool keineWarnung) Verbindungstest()
    {
        bool keineWarnung=default;
        bool noBlocking=NetSocket.Blocking;
        try
        {
            var datenpuffr=new byte[1];
            NetSocket.Blocking=false;
            NetSocket.Send(datenpuffr,0,SocketFlags.None);
        }
        catch(SocketException e)
        {
            BamGlo.Einsatzmgr.SchreibeLog("F",Formname,nameof(Verbindungstest),$"Exception: {e.Message}");
        }
        finally
        {
            keineWarnung=NetSocket.Blocking;
            NetSocket.Blocking=noBlocking;
        }
        return (NetSocket.Connected,keineWarnung);
    }

    /// <summary>
    /// Waits by pumping the message loop until the time of day has advanced by timeInSeconds, so
    /// the UI stays responsive meanwhile.
    /// </summary>
    public static void Warten(float timeInSeconds)
    {
        var time=DateTime.Now.TimeOfDay.TotalSeconds+timeInSeconds;
        while(DateTime.Now.TimeOfDay.TotalSeconds<time)
            Application.DoEvents();
    }
    #endregion

    #region Winsockroutinen

    /// <summary>
    /// Reads the customer number from Knr in the CON key. A missing, non-numeric or zero value
    /// leaves -2. A usage request without a positive customer number never contacts the server; it
    /// returns a not-sent log so that ServerAntwortAuswerten shows the registration tab. Otherwise
    /// the request is built by Zeichenchaos and sent, and any exception comes back as the log's
    /// message.
    /// </summary>
    internal NachrichtAnServerSendLog NachrichtSenden(CymeZo.BamwareNutzungsantragthema befehlNR,string nachricht)
    {
        bool grundstättigeVerbindung=default;
        (bool KontingentOK, int Tageuebrig,bool fehlerBeimKontingentAusrechnen) kontingenz=default;
        int kundenNummer=-2;
        try
        {
            var kundNr=Registry.LocalMachine.OpenSubKey(@"SOFTWARE\BAMBEE\CON").GetValue("Knr");
            if(kundNr!=null&&int.TryParse(Convert.ToString(kundNr),out int kundenNr)&&kundenNr!=0)
                kundenNummer=kundenNr;
            if(befehlNR==CymeZo.BamwareNutzungsantragthema.Nutzungsgenehmigung&&kundenNummer<1)
            {
                tsStatusanzeige.Text=BamSprache.Uebersetzung(1286);//Registrieren
                return new(false,kundenNummer,false,kontingenz,null);
            }
            var (verbunden,grundstättigeverbindung)=NachrichtSenden(Zeichenchaos(nachricht,kundenNummer,befehlNR),out kontingenz);grundstättigeVerbindung=grundstättigeverbindung;
            return new(verbunden,kundenNummer,grundstättigeVerbindung,kontingenz,null);
        }
        catch(Exception e)
        {
            BamGlo.Einsatzmgr.SchreibeLog("F",Formname,nameof(NachrichtSenden),$"Exception: {e.Message}");
            return new(false,kundenNummer,false,kontingenz,e.Message);
        }
    }
    /// <summary>
    /// Wraps the request in a minimal HTML 4.0 document with CRLF line breaks and always sends it
    /// on a new socket. When the send fails, it switches logging to level N2 and fills kontingenz
    /// from the local quota. The third flag set to true marks that the quota was computed locally.
    /// On success, kontingenz keeps its default.
    /// </summary>
    private (bool Verbunden,bool GrundstättigeVerbindung) NachrichtSenden(string nachricht,out (bool KontingentOK, int Tageuebrig,bool fehlerBeimKontingentAusrechnen) kontingenz)
    {
        (bool Verbunden,bool GrundstättigeVerbindung) abfrageverbindungsstatus=default;
        kontingenz=default;
        try
        {
            Serverantwort=false;
            tsStatusanzeige.Text=BamSprache.Uebersetzung(1226);
            var gesendet=$"<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0//EN\">\r\n<html>\r\n<body>{""}";
            gesendet+=$"{"\r\n"+nachricht+"\r\n"+"</body>\r\n</html>"}";
            
            if(BamGlo.Einsatzmgr.Loggenwichtigkeitsgrad==NumericDat.N2)
                BamGlo.Einsatzmgr.SchreibeLog("D",Formname,nameof(NachrichtSenden),
                    "Nachricht: "+nachricht);

            #region Datenpaket abschicken
            // Before replacing the socket, waits for an earlier receive for at most 3 s, or until
            // the socket drops.
            if(SocketAsynResult!=null)
            {
                var stopWatch=Stopwatch.StartNew();
                do
                {
                }while(!(stopWatch.ElapsedMilliseconds>3000||NetSocket.Connected==false)&&SocketAsynResult.IsCompleted!=true);
                NetSocket.Close();
                NetSocket=new Socket(System.Net.Sockets.AddressFamily.InterNetwork,System.Net.Sockets.SocketType.Stream,System.Net.Sockets.ProtocolType.Tcp);
            }
            else
            {
                NetSocket.Close();
                NetSocket=new Socket(System.Net.Sockets.AddressFamily.InterNetwork,System.Net.Sockets.SocketType.Stream,System.Net.Sockets.ProtocolType.Tcp);
            }
            abfrageverbindungsstatus=Verbinden_Senden(gesendet);
            #endregion

            if(abfrageverbindungsstatus.GrundstättigeVerbindung)
            {
                Serverantwort=abfrageverbindungsstatus.GrundstättigeVerbindung;
            }
            else
            {
                BamGlo.Einsatzmgr.LoggenUmschalten(NumericDat.N2);
                if(abfrageverbindungsstatus.Verbunden&&!abfrageverbindungsstatus.GrundstättigeVerbindung)
                    BamGlo.Einsatzmgr.SchreibeLog("D",Formname,nameof(NachrichtSenden),"Verbunden aber Senden der Nachricht fehlgeschlagen!");
                else if(!abfrageverbindungsstatus.GrundstättigeVerbindung)
                {
                    BamGlo.Einsatzmgr.SchreibeLog("D",Formname,nameof(NachrichtSenden),"Keine Verbindung!");
                }
                var (kontingenzOK,tageUebrig)=KontingentErteilen();
                // The quota counts as usable only if there are days left and the recorded
                // program-start count is positive.
                kontingenz=(kontingenzOK&&RegistryAnzahlProgramStarts>0,tageUebrig,true);
            }
        }
        catch(Exception e)
        {
            BamGlo.Einsatzmgr.SchreibeLog("F",Formname,nameof(NachrichtSenden),$"Exception: {e.Message}");
            Socket_Error("NachrichtSenden",e.Message);
        }
        return abfrageverbindungsstatus;
    }
    /// <summary>
    /// Builds the request line "customer;program;version;command;MAC;[message;]starts;machine".
    /// With customer 1234 and an empty message, the message and its separator are left out:
    /// "1234;&lt;program&gt;;&lt;version&gt;;&lt;command&gt;;&lt;mac&gt;;&lt;starts&gt;;&lt;machine&gt;".
    /// The message is appended as-is, so a ';' inside it cannot be told apart from a separator.
    /// </summary>
    private string Zeichenchaos(string nachricht,int kundenNummer,CymeZo.BamwareNutzungsantragthema befehlNR)
    {
        nachricht??="";
        var macadresse=DieserPC.MACadresse(true);
        var programmname=Enum_.ToStr(Programdata.Name);
        // The stack buffer allows 11 characters for each int, which fits int.MinValue, and 17 for
        // the version. The constants 27 and 11 add room beyond the up to seven separators.
        var anfrage=new ValueStringBuilder(stackalloc char[11+programmname.Length+17+11+macadresse.Length+nachricht.Length+11+Environment.MachineName.Length+27+11]);
        try
        {
            anfrage.Append(kundenNummer,default,11);
            anfrage.Append(Adressekomponententrenner);
            anfrage.Append(programmname.AsSpan());
            anfrage.Append(Adressekomponententrenner);
            var version=Programdata.Version;
            anfrage.Append(version.ToSpan(stackalloc char[17]));
            anfrage.Append(Adressekomponententrenner);
            anfrage.Append((int)befehlNR,default,11);
            anfrage.Append(Adressekomponententrenner);
            anfrage.Append(macadresse.AsSpan());
            if(nachricht.Length>0)
            {
                anfrage.Append(Adressekomponententrenner);
                anfrage.Append(nachricht.AsSpan());
            }
            anfrage.Append(Adressekomponententrenner);
            anfrage.Append(RegistryAnzahlProgramStarts,default,11);
            anfrage.Append(Adressekomponententrenner);
            anfrage.Append(Environment.MachineName.AsSpan());
            return anfrage.ToString();
        }
        finally
        {
            // Disposed in finally so that a buffer the builder may have rented is returned even
            // after ToString.
            anfrage.Dispose();
        }
    }
    
    /// <summary>
    /// Produces the "Socket: ..." text that Verbinden_Senden shows in the status bar after a send
    /// attempt.
    /// </summary>
    private string WinsockState()
    {
        string Status="";
        try
        {
            if(NetSocket.Connected==true)
                Status="Verbunden";
            else if(NetSocket.Connected==false)
                Status="nicht verbunden";
            else if(NetSocket.LingerState.Enabled==true)
                Status="Verbindung anstehend";
            else if(NetSocket.Poll(-1,SelectMode.SelectWrite))
                Status="Geöffnet";
            else if(NetSocket.Poll(-1,SelectMode.SelectRead))
                Status="Host-Name wird aufgelöst";
            else if(NetSocket.Poll(-1,SelectMode.SelectError))
                Status="Fehler";
        }
        catch(ObjectDisposedException e)
        {
            Status="Partner schließt die Verbindung. "+e.Message;
        }
        return "Socket: "+Status;
    }

    /// <summary>
    /// The BeginReceive callback, which runs on a thread-pool thread. It finishes the receive,
    /// parses the bytes into a LicenseResponse, and acts on the reply topic. Every early return or
    /// exception leaves ServerdatenGelesen false, so the sender's wait runs to its timeout. The
    /// flag is set last, after Softwarefrei and ReaktionNachServerAntwort are already in place for
    /// the waiting thread to read.
    /// </summary>
    private void Datenankunft(IAsyncResult asyn)
    {
        try
        {
            if(Paketabwicklungsabschluss(asyn,out var bcount)==Vorgangssteuerung.Abbrechen)
                return;
            var eingangsdaten=new LicenseResponse(Datapuffer,bcount,Programdata.Name,out Exception datenanördnungsfehler);
            // The parse error is thrown so that it reaches the same log entry as every other
            // failure in this callback.
            if(datenanördnungsfehler!=null)
                throw datenanördnungsfehler;

            if(Eingangsdatenpruefung(eingangsdaten)==Vorgangssteuerung.Abbrechen)
                return;
            #region Serverantwort auswerten
            Serverantwort=true;
            switch(eingangsdaten.Thema)
            {
                case CymeZo.BamwareNutzungsantragthema.Nutzungsgenehmigung:
                    wa(eingangsdaten);
                    break;
                case CymeZo.BamwareNutzungsantragthema.Registrierung:
                    wb(eingangsdaten);
                    break;
                case CymeZo.BamwareNutzungsantragthema.Aktivierungscodebestaetigung:
                    tsStatusanzeige.Text=BamSprache.Uebersetzung(1353,new Zeichenfolge(Enum_.ToStr(Programdata.Name)));
                    // The SMTP data is stored only when its second item is present.
                    if(eingangsdaten.SmtpAuth.Item2!=null)
                        RegistryMgr.SetzeSTMPdaten(eingangsdaten.SmtpAuth,"");
                    Softwarefrei=true;
                    break;
                case CymeZo.BamwareNutzungsantragthema.Aktivierungscodeinvalidierung:
                    statuszeile.BackColor=Color.Red;
                    tsStatusanzeige.Text=eingangsdaten.Antworterlaeuterung.ToString();
                    ReaktionNachServerAntwort=new ReaktionAufServerantwort() {Anzuzeigender=tabpageAktivierungscodefeld};
                    break;
                case CymeZo.BamwareNutzungsantragthema.Nichtregistrierung:
                    // Loads the stored contact data back into the text boxes before the
                    // registration tab is requested, so the user can correct it.
                    KontaktdatenLesen(setzeKontaktdatenfelder:true);
                    ReaktionNachServerAntwort=new ReaktionAufServerantwort() {Anzuzeigender=tabpageRegistrierungsformular};
                    break;
            }
            #endregion
            ServerdatenGelesen=true;
        }
        catch(Exception e)
        {
            BamGlo.Einsatzmgr.SchreibeLog("F",Formname,nameof(Datenankunft),"Exception: "+e.Message);
        }
    }
    /// <summary>
    /// Asks whether to download the offered version, with a license-document link in the dialog. On
    /// Yes, the download runs to completion before the method returns, and the downloaded folder
    /// path is stored in downloadmgr. The dialog result is returned either way.
    /// </summary>
    internal DialogResult Updatedownload(Softwareupdatemgr downloadmgr,BamAnwendung exename)
    {
        var alb=WebLinkMgmt.LicenseDocumentUrl(BamGlo.Einsatzmgr.Sprach,out var label1,out var webadresse);
        var verfuegbareVersionsnummer=downloadmgr.Version.Zahl;var downloadpfad=downloadmgr.Downloadlink;
        var (y,n)=(new Beschreibungssatz<DialogResult>(DialogResult.Yes,BamSprache.Uebersetzung(723)),WinformSprachenmgr.Dialogtext(DialogResult.Cancel,BamGlo.Einsatzmgr.Sprach));
        var frageAufdownload=MsgBox.Ask(this,BamSprache.Uebersetzung(722,new Zeichenfolge(Zahlen_.ToStringEN(verfuegbareVersionsnummer)))+Environment.NewLine+BamSprache.Uebersetzung(723)+" ?",Enum_.ToStr(exename),webadresse,out var ACLstatusdownloadfrage,y,n,default,NumericDat.N0,new ListBis2<BinaryNumSys>(BinaryNumSys.N0),(MsgBox.FormatiereUriAlsTaskDialogLink(alb,label1),true));
        if(frageAufdownload==DialogResult.Yes)
        {
            using var meldungsanzeige=new AnzeigefensterMehrwegwrapper(new Besetztstatusanzeige(null,BamSprache.Uebersetzung(1906,new Zeichenfolge(Enum_.ToStr(exename)+" Setup"))));
            // Task.Run moves the async download onto the thread pool. The blocking Wait on the UI
            // thread therefore does not hold up continuations that would need that thread.
            Task.Run(async()=>{
                var heruntergeladener_downloadtempuerdnerpfad=(await WebLinkMgmt.DateiHerunterladen(downloadpfad,(default(TruePremise),true))).Item2;
                downloadmgr.HeruntergeladenerUpdateordnerpfad=heruntergeladener_downloadtempuerdnerpfad;
            }).Wait();
        }
        return frageAufdownload;
    }
    private static void Socket_Error(string eventSender,string eventArgs)
    {
        BamGlo.Einsatzmgr.SchreibeLog("F",Formname,nameof(Socket_Error),"Error: "+eventArgs.ToString()+" Source: "+eventSender.ToString());
    }
    #endregion
    #region Windowsroutinen
    /// <summary>
    /// ErstesNachrichtSenden is true only during the first evaluation, so only that one can center
    /// the form. When the evaluation asks to close, the form closes and a pending update is offered
    /// afterwards. Otherwise the OS language is loaded if it differs from the current one, and the
    /// captions are filled.
    /// </summary>
    private void WinsockFRM_Load(Object eventSender,EventArgs eventArgs)
    {
        try
        {
            Initialisieren(Programdata);
            ErstesNachrichtSenden=true;
            var antwort=NachrichtSenden(CymeZo.BamwareNutzungsantragthema.Nutzungsgenehmigung,string.Empty);
            ServerAntwortAuswerten(antwort,out var winsockFormSchließen);
            ErstesNachrichtSenden=false;
            if(winsockFormSchließen)
            {
                Close();
                if(ReaktionNachServerAntwort!=null&&ReaktionNachServerAntwort.Update.NeueSoftwareversion&&ReaktionNachServerAntwort.Update.Downloadlink!=null)
                    Updatedownload(ReaktionNachServerAntwort.Update,Programdata.Name);
                return;
            }
            // ForceReturn is set when ServerAntwortAuswerten has already shown a server message.
            // The later caption and language steps are then skipped.
            if(ForceReturn) return;
            var spracheDesBetriebssystems=BamSprache_.CultureInfoSprache();
            if((int)spracheDesBetriebssystems!=BamSprache.SprachNr)
                BamSprache.NeuLaden(spracheDesBetriebssystems);
            Steuerelemententitelsinitialisierung();
        }
        catch(Exception e)
        {
            MessageBox.Show("Exception: "+e.Message,nameof(WinsockFRM_Load),MessageBoxButtons.OK,MessageBoxIcon.Error);
        }
    }

    private bool ErstesNachrichtSenden;
    private bool ForceReturn;
    /// <summary>
    /// The checks run in order, and the first one that matches decides. An exception closes the
    /// form with support info. A customer number below 1 shows registration. No connection, no
    /// quota and no lock shows offline. Not sent with an active quota unlocks in offline mode. A
    /// send that went out closes the form once unlocked, or follows the server's reaction. If a
    /// send went out but no reply arrived within the wait, nothing changes.
    /// </summary>
    private void ServerAntwortAuswerten(NachrichtAnServerSendLog antwort,out bool winsockFormSchließen)
    {
        winsockFormSchließen=false;

        AnfrageGesendet=antwort.Gesendet;

        if(antwort.Exception!=null)
        {
            MessageBox.Show(antwort.Exception+Environment.NewLine+SupportKontaktInfo,Enum_.ToStr(Programdata.Name));
            winsockFormSchließen=true;
            return;
        }

        if(ErstesNachrichtSenden&&!Softwarefrei)
        {
            FormZentrieren();
        }
        if(antwort.Kundennummer<1)
        {
            Freg.Text=Enum_.ToStr(Programdata.Name);
            SetTabpage(tabpageRegistrierungsformular);
            return;
        }
        // These are single & operators on bools: all three operands are evaluated, and the outcome
        // is the same as with &&.
        if(!antwort.Verbunden&!antwort.KontingentAktiv&!antwort.SoftwareGesperrt)
        {
            SetTabpage(tabPageOffline);
            return;
        }
        if(antwort.Gesendet==false)
        {
            if(antwort.KontingentAktiv)
            {
                LofflineText=BamSprache.Uebersetzung(1233,new Zeichenfolge(antwort.Restkontingenz.ToString()));
                BildfeldtextZeichnen(Loffline,LofflineText,"Microsoft Sans Serif",8f,FontStyle.Bold);
                SetTabpage(tabPageOffline);
                // An active quota unlocks the program even though the server was not reached.
                Softwarefrei=true; //Kontingent ist gültig, also Programm freischalten.
                return;
            }
            if(antwort.SoftwareGesperrt)
            {
                MessageBox.Show(BamSprache.Uebersetzung(221)+Environment.NewLine+SupportKontaktInfo,Enum_.ToStr(Programdata.Name));
            }
        }
        else if(antwort.Gesendet==true)
        {
            if(Softwarefrei==true)
                winsockFormSchließen=true;
            else if(ServerdatenGelesen)
            {
                if(ReaktionNachServerAntwort==null)
                {
                    SetTabpage(tabPageOffline);
                    return;
                }
                if(ReaktionNachServerAntwort.FormSchliesen)
                {
                    Close();
                    if(ReaktionNachServerAntwort.MitteilungAnBenutzer!=null)
                    {
                        ForceReturn=true;
                        SetTabpage(tabPageLogo);
                        MessageBox.Show(ReaktionNachServerAntwort.MitteilungAnBenutzer,Application.ProductName,MessageBoxButtons.OK,MessageBoxIcon.Information);
                    }
                }
                else if(ReaktionNachServerAntwort.Anzuzeigender!=null)
                    SetTabpage(ReaktionNachServerAntwort.Anzuzeigender);
                else
                    winsockFormSchließen=true;
            }
        }
    }
    /// <summary>
    /// Every screen of the dialog is a page of tabCtrl. Switching screens only changes the selected
    /// tab.
    /// </summary>
    internal void SetTabpage(TabPage tabPage)
    {
        tabCtrl.SelectedTab=tabPage;
    }

    /// <summary>
    /// Only after the contact check passes are the data sent, stored in the CON key and the
    /// activation-code tab shown. A failed check changes nothing.
    /// </summary>
    void Regit_Click(Object eventSender,EventArgs eventArgs)
    {
        if(KontaktdatenkontrollierungOK(out var kontaktinfofuerSpeicherung))
        {
            RegistrierungsdatenSenden(kontaktinfofuerSpeicherung);
            RegistryMgr.SetzeRegistrierungsdaten(e_bueroName.Text,e_bueroFirma.Text,e_bueroStrasse.Text,e_bueroplz.Text,
                e_bueroOrt.Text,e_bueroLand.Text,e_bueroTelefon.Text,e_bueroFax.Text,e_bueroEmail.Text);
            SetTabpage(tabpageAktivierungscodefeld);
        }
    }
    void Abbruch_Click(Object eventSender,EventArgs eventArgs)
    {
        Close();
    }
    /// <summary>
    /// Sends a support mail with the sender address taken from the Email value in the CON key.
    /// Without that value, the method shows the registration tab and returns. A failure returned by
    /// EMail.Senden is thrown into the same catch as the others. A FormatException, which
    /// MailAddress raises for a malformed address, leads to registration. Only an SmtpException
    /// marks the send as failed; other exceptions leave Emailsendungserfolg unchanged.
    /// </summary>
    public void EMailmeldung(string nachricht,string betreff,string anhangDateipfad="")
    {
        void FehlgeschlagenesSendenHinweisen(string grund)
        {
            statuszeile.Visible=true;
            statuszeile.BackColor=Color.FromArgb(255,0,0);
            tsStatusanzeige.Text="Send Failed";
            BamGlo.Einsatzmgr.SchreibeLog("F",Formname,nameof(FehlgeschlagenesSendenHinweisen),tsStatusanzeige.Text+". Grund: "+grund);
            Emailsendungserfolg=false;
        }
        void ErfolgreichesSendenHinweisen()
        {
            statuszeile.Visible=true;
            statuszeile.BackColor=Color.FromArgb(0,255,0);
            tsStatusanzeige.Text="Send Success";
            BamGlo.Einsatzmgr.SchreibeLog("D",Formname,nameof(ErfolgreichesSendenHinweisen),tsStatusanzeige.Text);
            Emailsendungserfolg=true;
        }

        var emailsenderdnsadresse=Registry.LocalMachine.OpenSubKey(@"SOFTWARE\BAMBEE\CON").GetValue("Email")?.ToString();
        if(emailsenderdnsadresse.IsNullOrEmpty())
        {
            MessageBox.Show($"{nameof(MailAddress)} = null.{Environment.NewLine}{BamSprache.Uebersetzung(1286,"Registrieren")}!");
            SetTabpage(tabpageRegistrierungsformular);
            return;
        }
        try
        {
            var mailausnahme=EMail.Senden((CymeZo.Lizenzservernuetzlichen.Support,null,null),betreff,nachricht.Trim().ToZeichenfolge(),
                anhangDateipfad.IsNullOrEmpty()?null:new Attachment(anhangDateipfad),(new MailAddress(emailsenderdnsadresse),("mail.vendor.example",new NetworkCredential("",""))));
            if(mailausnahme!=null)
                throw mailausnahme;
            ErfolgreichesSendenHinweisen();
        }
        catch(Exception e)
        {
            BamGlo.Einsatzmgr.SchreibeLog("F",Formname,nameof(EMailmeldung),e.Message);
            bool zeigeRegformalsHinweisan=false;
            string zusatzmitteilung="";
            if(e is FormatException)
            {
                zeigeRegformalsHinweisan=true;
                zusatzmitteilung=BamSprache.Uebersetzung(1286,"Registrieren");
            }
            else if(e is SmtpException)
            {
                fKeineVerbindung.Text=BamSprache.Uebersetzung(1828);
                FehlgeschlagenesSendenHinweisen(e.Message);
            }
            MessageBox.Show(e.Message+Environment.NewLine+zusatzmitteilung,nameof(EMailmeldung));
            if(zeigeRegformalsHinweisan)
                SetTabpage(tabpageRegistrierungsformular);
        }
    }
    /// <summary>
    /// After a successful error mail, grants a one-day quota. ErstelleKontingent does nothing if a
    /// window already exists. It then waits 2 s, renews the socket when needed, and repeats the
    /// usage request. The form closes if that evaluation asks for it.
    /// </summary>
    private void MeldungperEmail_Click(Object eventSender,EventArgs eventArgs)
    {
        EMailmeldung(Mailnachrichtentext(null),"Fehler Software Lizenz");
        if(Emailsendungserfolg)
        {
            SetTabpage(tabPageLogo);
            MessageBox.Show(new Form() {TopMost=true},"Email "+BamSprache.Uebersetzung(1625));
            ErstelleKontingent(1);
            Warten(2);
            var(socketStatusVerbunden,keineWarnung)=Verbindungstest();
            // Both operands are evaluated, and the socket is renewed only when the test reports
            // connected and keineWarnung.
            if(socketStatusVerbunden&keineWarnung)
            {
                DisConnect();
                Initialisieren(Programdata);
            }
            else if(!socketStatusVerbunden)
                Initialisieren(Programdata);
            var antwort=NachrichtSenden(CymeZo.BamwareNutzungsantragthema.Nutzungsgenehmigung,"");
            ServerAntwortAuswerten(antwort,out var winsockFormSchließen);
            if(winsockFormSchließen)
                Close();
        }
    }
    
    /// <summary>
    /// Without a thema, the program name becomes the topic handed to the contact check.
    /// </summary>
    private bool KontaktdatenkontrollierungOK(out Kontaktdaten kontaktinfo,string thema=null)
    {
        return WinformSteuerelementeMgr.KontaktdatenOK(in Kontaktdatenfelder,
            thema!=null?OneOf.OneOf<string,BamAnwendung>.FromT0(thema):OneOf.OneOf<string,BamAnwendung>.FromT1(Programdata.Name),
            out kontaktinfo,Adressekomponententrenner);
    }
    
    private void MeldungPerTelefon_Click(Object eventSender,EventArgs eventArgs)
    {
        KontingentcodePerTelefonErhalten=true;
        SetTabpage(tabpageAktivierungscodefeld);
    }
    
    /// <summary>
    /// The mail carries the offline group caption, the Loffline text and the start count. The form
    /// closes whether or not the mail went out.
    /// </summary>
    void OK_Click(Object eventSender,EventArgs eventArgs)
    {
        string Text="\r\n\r\n"+foffline.Text+"\r\n"+
            Loffline.Text+"\r\n"+"Programmstarts: "+
            RegistryAnzahlProgramStarts.ToString();
        EMailmeldung(Mailnachrichtentext(null)+Text,"Software Lizenz Offlinemodus");
        Close();
    }
    /// <summary>
    /// Checks the code locally first; an invalid code is logged and the form stays open. A code
    /// reported by phone grants 30 days and unlocks without the server. Otherwise a one-day quota
    /// is set, the code is confirmed with the server, and, if that send went out, a new usage
    /// request decides whether to close. If the confirmation was not sent, tempKontingenzvergabe
    /// stays true and the form closes.
    /// </summary>
    void Aktivieren_Click(Object eventSender,EventArgs eventArgs)
    {
        if(!CymeZo.Lizenzservernuetzlichen.AktivierungscodeOK(e_code.Text.AsSpan(),Programdata.Name,out var c,out var mac,out var macdez))
        {
            BamGlo.Einsatzmgr.SchreibeLog("F",Formname,nameof(Aktivieren_Click),"Error: Aktivierungscode ist ungültig Programm: "+Enum_.ToStr(Programdata.Name)+" Aktivierungscode: "+c.ToString()+
                " MAC: "+mac+" MACdez: "+macdez.ToString());
            MessageBox.Show(BamSprache.Uebersetzung(1352),Application.ProductName);
            return;
        }
        Boolean tempKontingenzvergabe=true;
        if(KontingentcodePerTelefonErhalten)
        {
            ErstelleKontingent(30);
            Softwarefrei=true;
        }
        else
        {
            ErstelleKontingent(1);
            // A socket that is still connected is replaced before the next send.
            if(Verbindungstest().socketStatusVerbunden)
            {
                DisConnect();
                Initialisieren(Programdata);
            }
            AnfrageGesendet=NachrichtSenden(CymeZo.BamwareNutzungsantragthema.Aktivierungscodebestaetigung,e_code.Text).Gesendet;
            if(AnfrageGesendet)
            {
                if(Verbindungstest().socketStatusVerbunden)
                {
                    DisConnect();
                    Initialisieren(Programdata);
                }
                var antwort=NachrichtSenden(CymeZo.BamwareNutzungsantragthema.Nutzungsgenehmigung,"");
                ServerAntwortAuswerten(antwort,out tempKontingenzvergabe);
            }
        }
        if(tempKontingenzvergabe)
            Close();
    }

    void Start_Click(Object eventSender,EventArgs eventArgs)
    {
        Close();
    }

    /// <summary>
    /// Accepts only text that parses as an int after trimming: " 1234 " passes, "12 34" does not.
    /// Setting Cancel keeps the focus in the field.
    /// </summary>
    void Code_Validating(Object eventSender,System.ComponentModel.CancelEventArgs eventArgs)
    {
        if(int.TryParse(e_code.Text.Trim(),out var testParseErgebnis))
        {
            return;
        }
        MessageBox.Show(BamSprache.Uebersetzung(1180),Application.ProductName+" "+BamSprache.Uebersetzung(105));
        eventArgs.Cancel=true;
    }
    /// <summary>
    /// The window title combines program name, version and log path. All other captions come from
    /// numbered text entries, and the hint box gets two more lines appended.
    /// </summary>
    private void Steuerelemententitelsinitialisierung()
    {

        Text=Enum_.ToStr(BamGlo.Einsatzmgr.Progdaten.Name)+" "+BamGlo.Einsatzmgr.Progdaten.Version+" ("+EinsatzmgrObnoRio.Loggenpfad+") ";
        cRegit.Text=BamSprache.Uebersetzung(1286,new Zeichenfolge(Enum_.ToStr(BamGlo.Einsatzmgr.Progdaten.Name)));
        lHinweis.Text=BamSprache.Uebersetzung(100,new Zeichenfolge(Enum_.ToStr(BamGlo.Einsatzmgr.Progdaten.Name)));
        lhinweis2.Text=BamSprache.Uebersetzung(1229);
        Fcode.Text=BamSprache.Uebersetzung(105);
        Caktivieren.Text=BamSprache.Uebersetzung(106);
        lname.Text=BamSprache.Uebersetzung(379);
        lFirma.Text=BamSprache.Uebersetzung(380);
        lStrasse.Text=BamSprache.Uebersetzung(381);
        lPlz.Text=BamSprache.Uebersetzung(107);
        lort.Text=BamSprache.Uebersetzung(138);
        lLand.Text=BamSprache.Uebersetzung(383);
        lTelefon.Text=BamSprache.Uebersetzung(384);
        lFax.Text=BamSprache.Uebersetzung(385);
        lEmail.Text=BamSprache.Uebersetzung(386);
        fKeineVerbindung.Text=BamSprache.Uebersetzung(139);
        LkeineVerbindung.Text=BamSprache.Uebersetzung(140,new Zeichenfolge(BamSprache.Uebersetzung(142)));
        cMeldungperEmail.Text=BamSprache.Uebersetzung(142);
        cMeldungPerTelefon.Text=BamSprache.Uebersetzung(1829,"Fehler wurde per Telefon gemeldet.");
        cAbbruch.Text=BamSprache.Uebersetzung(487);
        Freg.Text=Enum_.ToStr(BamGlo.Einsatzmgr.Progdaten.Name);
        lHinweis.Text+=Environment.NewLine+BamSprache.Uebersetzung(101);
        lHinweis.Text+=Environment.NewLine+BamSprache.Uebersetzung(103);
    }
    #region Kontaktdaten Behandeln

    /// <summary>
    /// Reads the nine contact values from the CON key, each defaulting to an empty string. The
    /// tuple follows the field order of Kontaktdatenfelder. With setzeKontaktdatenfelder set, the
    /// values are also copied into the text boxes.
    /// </summary>
    public (string Name,string Firma,string Strasse,string PLZ,string Ort,string Land,string Telefon,
        string Fax,string Email)
        KontaktdatenLesen(bool setzeKontaktdatenfelder)
    {
        using(var wk=Registry.LocalMachine.OpenSubKey(@"SOFTWARE\BAMBEE\CON",true))
        {
            var knzwck1=RegistryMgr.Eintragswert<string>(wk,"Name",false,string.Empty);
            var knzwck2=RegistryMgr.Eintragswert<string>(wk,"Firma",false,string.Empty);
            var knzwck3=RegistryMgr.Eintragswert<string>(wk,"Strasse",false,string.Empty);
            var knzwck4=RegistryMgr.Eintragswert<string>(wk,"PLZ",false,string.Empty);
            var knzwck5=RegistryMgr.Eintragswert<string>(wk,"Ort",false,string.Empty);
            var knzwck6=RegistryMgr.Eintragswert<string>(wk,"Land",false,string.Empty);
            var knzwck7=RegistryMgr.Eintragswert<string>(wk,"Telefon",false,string.Empty);
            var knzwck8=RegistryMgr.Eintragswert<string>(wk,"Fax",false,string.Empty);
            var knzwck9=RegistryMgr.Eintragswert<string>(wk,"Email",false,string.Empty);
            if(setzeKontaktdatenfelder)
            {
                e_bueroName.Text=knzwck1;
                e_bueroFirma.Text=knzwck2;
                e_bueroStrasse.Text=knzwck3;
                e_bueroplz.Text=knzwck4;
                e_bueroOrt.Text=knzwck5;
                e_bueroLand.Text=knzwck6;
                e_bueroTelefon.Text=knzwck7;
                e_bueroFax.Text=knzwck8;
                e_bueroEmail.Text=knzwck9;
            }
            return(knzwck1,knzwck2,knzwck3,knzwck4,knzwck5,knzwck6,knzwck7,knzwck8,knzwck9);
        }
    }
    public Kontaktdaten KontaktdatenLesen()
    {
        var db=KontaktdatenLesen(setzeKontaktdatenfelder:false);
        // The same values as a Kontaktdaten, with the postal code converted by ToZeichenfolge.
        return new(db.Name,db.Firma,db.Strasse,db.PLZ.ToZeichenfolge(),db.Ort,db.Land,db.Telefon,db.Fax,db.Email);
    }
    /// <summary>
    /// Returns ("", 0) when the CON key is missing. Zielserver turns that into
    /// ExternerServerzugriff. A RemotePort of 0 with a valid host keeps the host but takes the
    /// external default port.
    /// </summary>
    internal static (string socketIP,int socketPort) SocketdatenLesen()
    {
        using(var socketParamsKey=Registry.LocalMachine.OpenSubKey(@"SOFTWARE\BAMBEE\CON"))
        {
            if(socketParamsKey==null)
                return("",0);
            return (
                RegistryMgr.Eintragswert<string>(socketParamsKey,"RemoteHost",false,""),
                RegistryMgr.EintragswertParsen<int>(socketParamsKey,"RemotePort",false,0));
        }
    }


    #endregion

    /// <summary>
    /// Errors while closing Winsock1 are ignored so the form can always close.
    /// </summary>
    public void Form_FormClosing(Object eventSender,FormClosingEventArgs eventArgs)
    {
        try
        {
            Winsock1.Close();
        }
        catch
        {
        }
    }

    private void Form_Closed(Object eventSender,EventArgs eventArgs)
    {
        Winsock1.Close();
    }
    /// <summary>
    /// Draws the text into a new bitmap the size of the box and replaces its image. The start point
    /// is (W/2 - W/4, H/10) with integer division: for Loffline at 373×25 that is (186 - 93, 2) =
    /// (93, 2).
    /// </summary>
    private static void BildfeldtextZeichnen(PictureBox bildfeld, string text, string fontname="Microsoft Sans Serif", float font_emSize=8f, FontStyle style=FontStyle.Bold) 
    {
        var meldungsFont=new System.Drawing.Font(fontname,font_emSize,style);
        var bild=new Bitmap(bildfeld.Width,bildfeld.Height);
        var minigrafik=Graphics.FromImage(bild);
        minigrafik.Clear(SystemColors.Control);//Background
        minigrafik.DrawString(text,meldungsFont,Brushes.Black,new PointF(bildfeld.Width/2-bildfeld.Width/4,bildfeld.Height/10));
        bildfeld.Image=bild;
        bildfeld.Update();
        minigrafik.Dispose();
    }
    #endregion
    public Socket Winsock1=new Socket(System.Net.Sockets.AddressFamily.InterNetwork,System.Net.Sockets.SocketType.Stream,System.Net.Sockets.ProtocolType.Tcp);
    /// <summary>
    /// Static, so the offline text is shared by every instance of the form.
    /// </summary>
    internal static string LofflineText {get;set;}
    #region Vorgangsweitergabesteuerung
    /// <summary>
    /// Continues only when the receive produced at least one byte and reported SocketError.Success.
    /// Zero bytes, any other error or an exception returns Abbrechen with byteCount 0, and the
    /// error is logged when one is known.
    /// </summary>
    private Vorgangssteuerung Paketabwicklungsabschluss(IAsyncResult asyn,out int byteCount)
    {
        try
        {
            if((byteCount=ErweiterungenBCL.EndReceive(NetSocket,asyn,out var endReceiveSocketError))>0&&endReceiveSocketError.HasValue&&endReceiveSocketError.Value== System.Net.Sockets.SocketError.Success)
            {
                return Vorgangssteuerung.Fortfahren;
            }
            if(endReceiveSocketError.HasValue)
            {
                BamGlo.Einsatzmgr.SchreibeLog("F",Formname,nameof(Paketabwicklungsabschluss),$"{nameof(System.Net.Sockets.SocketError)} = {endReceiveSocketError.Value}");
            }
        }
        catch(Exception e)
        {
            BamGlo.Einsatzmgr.SchreibeLog("F",Formname,nameof(Paketabwicklungsabschluss),"Exception: "+e.Message);
        }
        byteCount=0;
        return Vorgangssteuerung.Abbrechen;
    }
    /// <summary>
    /// Rejects replies that cannot be parsed or that carry the wrong source identifier. The full
    /// packet is logged only at level N2. Topic and raw answer are logged for every accepted reply.
    /// </summary>
    internal static Vorgangssteuerung Eingangsdatenpruefung(LicenseResponse eingangsdaten)
    {
        if(eingangsdaten.EingangspaketNichtauswertbar)
        {
            BamGlo.Einsatzmgr.SchreibeLog("F",Formname,nameof(Datenankunft),"Nachricht nicht auswertbar.");
            return Vorgangssteuerung.Abbrechen;
        }
        if(eingangsdaten.QuellkennerStimmtNicht)
        {
            BamGlo.Einsatzmgr.SchreibeLog("F",Formname,nameof(Datenankunft),"Falscher Initialisierer.");
            return Vorgangssteuerung.Abbrechen;
        }
        if(BamGlo.Einsatzmgr.Loggenwichtigkeitsgrad==NumericDat.N2)
            BamGlo.Einsatzmgr.SchreibeLog("D",Formname,nameof(Datenankunft),
                "Datenpaket: "+eingangsdaten.Eingangspaketinhalt);
        BamGlo.Einsatzmgr.SchreibeLog("D",Formname,nameof(Datenankunft),$"Anfrage: {eingangsdaten.Thema} Antwort: {eingangsdaten.Rohantwort}");
        return Vorgangssteuerung.Fortfahren;
    }
    #endregion
    #region allegemein
    
    /// <summary>
    /// Centers the form on the primary screen by changing its location only. A 1920-pixel-wide
    /// screen and a 445-pixel-wide form give x = 737. The method also reloads Programdata from the
    /// global program data.
    /// </summary>
    void FormZentrieren()
    {
        SetBounds((Screen.PrimaryScreen.Bounds.Width-Width)/2,(Screen.PrimaryScreen.Bounds.Height-Height)/2,0,0,BoundsSpecified.Location);
        Programdata = BamGlo.Einsatzmgr.Progdaten;
    }
    #endregion

    #region Steuerelemente

    private System.ComponentModel.IContainer components;
    public ToolTip ToolTipMain;
    public Button cOK;
    public GroupBox foffline;
    public Button cStart;
    public Button cMeldungPerTelefon;
    public Button cMeldungperEmail;
    public Button cAbbruch;
    public Label lhinweis2;
    public Label LkeineVerbindung;
    public PictureBox ImageLogo;
    public PictureBox Loffline;
    internal GroupBox Fcode;
    internal StatusStrip statuszeile;
    internal Button cRegit;
    internal TextBox e_code;
    public TextBox e_bueroplz;
    public TextBox e_bueroFirma;
    public TextBox e_bueroStrasse;
    public TextBox e_bueroLand;
    public TextBox e_bueroOrt;
    public TextBox e_bueroEmail;
    public TextBox e_bueroTelefon;
    public TextBox e_bueroFax;
    public Label lFirma;
    public Label lPlz;
    public Label lname;
    public Label lStrasse;
    public Label lLand;
    public Label lEmail;
    public Label lTelefon;
    public Label lFax;
    public Label lort;
    public Button Caktivieren;
    internal TextBox e_bueroName;
    internal GroupBox Freg;
    public Label labFcode;
    private TabPage tabPageLogo;
    private TabPage tabPageKVerbind;
    private TabPage tabPageOffline;
    private TabPage tabPageStart;
    /// <summary>
    /// The screens of the dialog. Page names differ from the fields for two of them:
    /// tabpageRegistrierungsformular is named tabPageReg, and tabpageAktivierungscodefeld is named
    /// tabPageCode.
    /// </summary>
    internal TabControl tabCtrl;
    internal GroupBox fKeineVerbindung;
    internal ToolStripStatusLabel tsStatusanzeige;
    private RichTextBox lHinweis;
    internal TabPage tabpageRegistrierungsformular;
    internal TabPage tabpageAktivierungscodefeld;

    /// <summary>
    /// Designer layout. It creates the six tab pages with their controls and wires Load,
    /// FormClosing, Closed, the buttons and the code field's Validating to the handlers above.
    /// </summary>
    [DebuggerStepThrough]
    private void InitializeComponent()
    {
        components=new System.ComponentModel.Container();
        var resources=new System.ComponentModel.ComponentResourceManager(typeof(BamLizenzclient));
        ToolTipMain=new ToolTip(components);
        Freg=new GroupBox();
        lHinweis=new RichTextBox();
        e_bueroplz=new TextBox();
        e_bueroName=new TextBox();
        e_bueroFirma=new TextBox();
        e_bueroStrasse=new TextBox();
        e_bueroLand=new TextBox();
        e_bueroOrt=new TextBox();
        e_bueroEmail=new TextBox();
        e_bueroTelefon=new TextBox();
        e_bueroFax=new TextBox();
        lFirma=new Label();
        lPlz=new Label();
        lname=new Label();
        lStrasse=new Label();
        lLand=new Label();
        lEmail=new Label();
        lTelefon=new Label();
        lFax=new Label();
        lort=new Label();
        cRegit=new Button();
        foffline=new GroupBox();
        Loffline=new PictureBox();
        cOK=new Button();
        cStart=new Button();
        Fcode=new GroupBox();
        labFcode=new Label();
        Caktivieren=new Button();
        e_code=new TextBox();
        fKeineVerbindung=new GroupBox();
        cMeldungPerTelefon=new Button();
        cMeldungperEmail=new Button();
        cAbbruch=new Button();
        lhinweis2=new Label();
        LkeineVerbindung=new Label();
        ImageLogo=new PictureBox();
        statuszeile=new StatusStrip();
        tsStatusanzeige=new ToolStripStatusLabel();
        tabCtrl=new TabControl();
        tabPageLogo=new TabPage();
        tabpageRegistrierungsformular=new TabPage();
        tabPageKVerbind=new TabPage();
        tabpageAktivierungscodefeld=new TabPage();
        tabPageOffline=new TabPage();
        tabPageStart=new TabPage();
        Freg.SuspendLayout();
        foffline.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)Loffline).BeginInit();
        Fcode.SuspendLayout();
        fKeineVerbindung.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)ImageLogo).BeginInit();
        statuszeile.SuspendLayout();
        tabCtrl.SuspendLayout();
        tabPageLogo.SuspendLayout();
        tabpageRegistrierungsformular.SuspendLayout();
        tabPageKVerbind.SuspendLayout();
        tabpageAktivierungscodefeld.SuspendLayout();
        tabPageOffline.SuspendLayout();
        tabPageStart.SuspendLayout();
        SuspendLayout();
        // 
        // Freg
        // 
        Freg.AllowDrop=true;
        Freg.Anchor=AnchorStyles.None;
        Freg.AutoSize=true;
        Freg.AutoSizeMode=AutoSizeMode.GrowAndShrink;
        Freg.BackColor=SystemColors.Control;
        Freg.Controls.Add(lHinweis);
        Freg.Controls.Add(e_bueroplz);
        Freg.Controls.Add(e_bueroName);
        Freg.Controls.Add(e_bueroFirma);
        Freg.Controls.Add(e_bueroStrasse);
        Freg.Controls.Add(e_bueroLand);
        Freg.Controls.Add(e_bueroOrt);
        Freg.Controls.Add(e_bueroEmail);
        Freg.Controls.Add(e_bueroTelefon);
        Freg.Controls.Add(e_bueroFax);
        Freg.Controls.Add(lFirma);
        Freg.Controls.Add(lPlz);
        Freg.Controls.Add(lname);
        Freg.Controls.Add(lStrasse);
        Freg.Controls.Add(lLand);
        Freg.Controls.Add(lEmail);
        Freg.Controls.Add(lTelefon);
        Freg.Controls.Add(lFax);
        Freg.Controls.Add(lort);
        Freg.Controls.Add(cRegit);
        Freg.Font=new Font("Microsoft Sans Serif",8F,FontStyle.Regular,GraphicsUnit.Point);
        Freg.ForeColor=SystemColors.ControlText;
        Freg.Location=new Point(19,24);
        Freg.Margin=new Padding(1,2,1,2);
        Freg.Name="Freg";
        Freg.Padding=new Padding(1,2,1,2);
        Freg.RightToLeft=RightToLeft.No;
        Freg.Size=new Size(385,367);
        Freg.TabIndex=13;
        Freg.TabStop=false;
        Freg.Tag="gboxReg";
        Freg.Text="Programmname";
        // 
        // lHinweis
        // 
        lHinweis.BorderStyle=BorderStyle.None;
        lHinweis.Location=new Point(7,20);
        lHinweis.Name="lHinweis";
        lHinweis.ReadOnly=true;
        lHinweis.ScrollBars=RichTextBoxScrollBars.None;
        lHinweis.Size=new Size(374,82);
        lHinweis.TabIndex=44;
        lHinweis.Text="Register";
        // 
        // e_bueroplz
        // 
        e_bueroplz.AcceptsReturn=true;
        e_bueroplz.AllowDrop=true;
        e_bueroplz.BackColor=SystemColors.Window;
        e_bueroplz.Cursor=Cursors.IBeam;
        e_bueroplz.Font=new Font("Microsoft Sans Serif",8F,FontStyle.Regular,GraphicsUnit.Point);
        e_bueroplz.ForeColor=SystemColors.WindowText;
        e_bueroplz.Location=new Point(69,209);
        e_bueroplz.Margin=new Padding(1,2,1,2);
        e_bueroplz.MaxLength=60;
        e_bueroplz.Name="e_bueroplz";
        e_bueroplz.RightToLeft=RightToLeft.No;
        e_bueroplz.Size=new Size(133,20);
        e_bueroplz.TabIndex=29;
        // 
        // e_bueroName
        // 
        e_bueroName.AcceptsReturn=true;
        e_bueroName.AllowDrop=true;
        e_bueroName.BackColor=SystemColors.Window;
        e_bueroName.Cursor=Cursors.IBeam;
        e_bueroName.Font=new Font("Microsoft Sans Serif",8F,FontStyle.Regular,GraphicsUnit.Point);
        e_bueroName.ForeColor=SystemColors.WindowText;
        e_bueroName.Location=new Point(69,121);
        e_bueroName.Margin=new Padding(1,2,1,2);
        e_bueroName.MaxLength=60;
        e_bueroName.Name="e_bueroName";
        e_bueroName.RightToLeft=RightToLeft.No;
        e_bueroName.Size=new Size(312,20);
        e_bueroName.TabIndex=26;
        // 
        // e_bueroFirma
        // 
        e_bueroFirma.AcceptsReturn=true;
        e_bueroFirma.AllowDrop=true;
        e_bueroFirma.BackColor=SystemColors.Window;
        e_bueroFirma.Cursor=Cursors.IBeam;
        e_bueroFirma.Font=new Font("Microsoft Sans Serif",8F,FontStyle.Regular,GraphicsUnit.Point);
        e_bueroFirma.ForeColor=SystemColors.WindowText;
        e_bueroFirma.Location=new Point(69,151);
        e_bueroFirma.Margin=new Padding(1,2,1,2);
        e_bueroFirma.MaxLength=60;
        e_bueroFirma.Name="e_bueroFirma";
        e_bueroFirma.RightToLeft=RightToLeft.No;
        e_bueroFirma.Size=new Size(312,20);
        e_bueroFirma.TabIndex=27;
        // 
        // e_bueroStrasse
        // 
        e_bueroStrasse.AcceptsReturn=true;
        e_bueroStrasse.AllowDrop=true;
        e_bueroStrasse.BackColor=SystemColors.Window;
        e_bueroStrasse.Cursor=Cursors.IBeam;
        e_bueroStrasse.Font=new Font("Microsoft Sans Serif",8F,FontStyle.Regular,GraphicsUnit.Point);
        e_bueroStrasse.ForeColor=SystemColors.WindowText;
        e_bueroStrasse.Location=new Point(69,177);
        e_bueroStrasse.Margin=new Padding(1,2,1,2);
        e_bueroStrasse.MaxLength=60;
        e_bueroStrasse.Name="e_bueroStrasse";
        e_bueroStrasse.RightToLeft=RightToLeft.No;
        e_bueroStrasse.Size=new Size(312,20);
        e_bueroStrasse.TabIndex=28;
        // 
        // e_bueroLand
        // 
        e_bueroLand.AcceptsReturn=true;
        e_bueroLand.AllowDrop=true;
        e_bueroLand.BackColor=SystemColors.Window;
        e_bueroLand.Cursor=Cursors.IBeam;
        e_bueroLand.Font=new Font("Microsoft Sans Serif",8F,FontStyle.Regular,GraphicsUnit.Point);
        e_bueroLand.ForeColor=SystemColors.WindowText;
        e_bueroLand.Location=new Point(69,238);
        e_bueroLand.Margin=new Padding(1,2,1,2);
        e_bueroLand.MaxLength=60;
        e_bueroLand.Name="e_bueroLand";
        e_bueroLand.RightToLeft=RightToLeft.No;
        e_bueroLand.Size=new Size(312,20);
        e_bueroLand.TabIndex=31;
        // 
        // e_bueroOrt
        // 
        e_bueroOrt.AcceptsReturn=true;
        e_bueroOrt.AllowDrop=true;
        e_bueroOrt.BackColor=SystemColors.Window;
        e_bueroOrt.Cursor=Cursors.IBeam;
        e_bueroOrt.Font=new Font("Microsoft Sans Serif",8F,FontStyle.Regular,GraphicsUnit.Point);
        e_bueroOrt.ForeColor=SystemColors.WindowText;
        e_bueroOrt.Location=new Point(248,209);
        e_bueroOrt.Margin=new Padding(1,2,1,2);
        e_bueroOrt.MaxLength=60;
        e_bueroOrt.Name="e_bueroOrt";
        e_bueroOrt.RightToLeft=RightToLeft.No;
        e_bueroOrt.Size=new Size(133,20);
        e_bueroOrt.TabIndex=30;
        // 
        // e_bueroEmail
        // 
        e_bueroEmail.AcceptsReturn=true;
        e_bueroEmail.AllowDrop=true;
        e_bueroEmail.BackColor=SystemColors.Window;
        e_bueroEmail.Cursor=Cursors.IBeam;
        e_bueroEmail.Font=new Font("Microsoft Sans Serif",8F,FontStyle.Regular,GraphicsUnit.Point);
        e_bueroEmail.ForeColor=SystemColors.WindowText;
        e_bueroEmail.Location=new Point(69,296);
        e_bueroEmail.Margin=new Padding(1,2,1,2);
        e_bueroEmail.MaxLength=60;
        e_bueroEmail.Name="e_bueroEmail";
        e_bueroEmail.RightToLeft=RightToLeft.No;
        e_bueroEmail.Size=new Size(312,20);
        e_bueroEmail.TabIndex=34;
        // 
        // e_bueroTelefon
        // 
        e_bueroTelefon.AcceptsReturn=true;
        e_bueroTelefon.AllowDrop=true;
        e_bueroTelefon.BackColor=SystemColors.Window;
        e_bueroTelefon.Cursor=Cursors.IBeam;
        e_bueroTelefon.Font=new Font("Microsoft Sans Serif",8F,FontStyle.Regular,GraphicsUnit.Point);
        e_bueroTelefon.ForeColor=SystemColors.WindowText;
        e_bueroTelefon.Location=new Point(69,267);
        e_bueroTelefon.Margin=new Padding(1,2,1,2);
        e_bueroTelefon.MaxLength=60;
        e_bueroTelefon.Name="e_bueroTelefon";
        e_bueroTelefon.RightToLeft=RightToLeft.No;
        e_bueroTelefon.Size=new Size(133,20);
        e_bueroTelefon.TabIndex=32;
        // 
        // e_bueroFax
        // 
        e_bueroFax.AcceptsReturn=true;
        e_bueroFax.AllowDrop=true;
        e_bueroFax.BackColor=SystemColors.Window;
        e_bueroFax.Cursor=Cursors.IBeam;
        e_bueroFax.Font=new Font("Microsoft Sans Serif",8F,FontStyle.Regular,GraphicsUnit.Point);
        e_bueroFax.ForeColor=SystemColors.WindowText;
        e_bueroFax.Location=new Point(248,267);
        e_bueroFax.Margin=new Padding(1,2,1,2);
        e_bueroFax.MaxLength=60;
        e_bueroFax.Name="e_bueroFax";
        e_bueroFax.RightToLeft=RightToLeft.No;
        e_bueroFax.Size=new Size(133,20);
        e_bueroFax.TabIndex=33;
        // 
        // lFirma
        // 
        lFirma.AllowDrop=true;
        lFirma.BackColor=SystemColors.Control;
        lFirma.Font=new Font("Microsoft Sans Serif",8F,FontStyle.Regular,GraphicsUnit.Point);
        lFirma.ForeColor=SystemColors.ControlText;
        lFirma.Location=new Point(7,151);
        lFirma.Margin=new Padding(1,0,1,0);
        lFirma.Name="lFirma";
        lFirma.RightToLeft=RightToLeft.No;
        lFirma.Size=new Size(55,23);
        lFirma.TabIndex=43;
        lFirma.Text="Firma";
        // 
        // lPlz
        // 
        lPlz.AllowDrop=true;
        lPlz.BackColor=SystemColors.Control;
        lPlz.Font=new Font("Microsoft Sans Serif",8F,FontStyle.Regular,GraphicsUnit.Point);
        lPlz.ForeColor=SystemColors.ControlText;
        lPlz.Location=new Point(7,209);
        lPlz.Margin=new Padding(1,0,1,0);
        lPlz.Name="lPlz";
        lPlz.RightToLeft=RightToLeft.No;
        lPlz.Size=new Size(55,17);
        lPlz.TabIndex=42;
        lPlz.Text="PLZ";
        // 
        // lname
        // 
        lname.AllowDrop=true;
        lname.BackColor=SystemColors.Control;
        lname.Font=new Font("Microsoft Sans Serif",8F,FontStyle.Regular,GraphicsUnit.Point);
        lname.ForeColor=SystemColors.ControlText;
        lname.Location=new Point(7,124);
        lname.Margin=new Padding(1,0,1,0);
        lname.Name="lname";
        lname.RightToLeft=RightToLeft.No;
        lname.Size=new Size(55,20);
        lname.TabIndex=41;
        lname.Text="Name";
        // 
        // lStrasse
        // 
        lStrasse.AllowDrop=true;
        lStrasse.BackColor=SystemColors.Control;
        lStrasse.Font=new Font("Microsoft Sans Serif",8F,FontStyle.Regular,GraphicsUnit.Point);
        lStrasse.ForeColor=SystemColors.ControlText;
        lStrasse.Location=new Point(7,180);
        lStrasse.Margin=new Padding(1,0,1,0);
        lStrasse.Name="lStrasse";
        lStrasse.RightToLeft=RightToLeft.No;
        lStrasse.Size=new Size(55,18);
        lStrasse.TabIndex=40;
        lStrasse.Text="Strasse";
        // 
        // lLand
        // 
        lLand.AllowDrop=true;
        lLand.BackColor=SystemColors.Control;
        lLand.Font=new Font("Microsoft Sans Serif",8F,FontStyle.Regular,GraphicsUnit.Point);
        lLand.ForeColor=SystemColors.ControlText;
        lLand.Location=new Point(7,238);
        lLand.Margin=new Padding(1,0,1,0);
        lLand.Name="lLand";
        lLand.RightToLeft=RightToLeft.No;
        lLand.Size=new Size(55,20);
        lLand.TabIndex=39;
        lLand.Text="Land";
        // 
        // lEmail
        // 
        lEmail.AllowDrop=true;
        lEmail.BackColor=SystemColors.Control;
        lEmail.Font=new Font("Microsoft Sans Serif",8F,FontStyle.Regular,GraphicsUnit.Point);
        lEmail.ForeColor=SystemColors.ControlText;
        lEmail.Location=new Point(7,296);
        lEmail.Margin=new Padding(1,0,1,0);
        lEmail.Name="lEmail";
        lEmail.RightToLeft=RightToLeft.No;
        lEmail.Size=new Size(55,17);
        lEmail.TabIndex=38;
        lEmail.Text="E-Mail";
        // 
        // lTelefon
        // 
        lTelefon.AllowDrop=true;
        lTelefon.BackColor=SystemColors.Control;
        lTelefon.Font=new Font("Microsoft Sans Serif",8F,FontStyle.Regular,GraphicsUnit.Point);
        lTelefon.ForeColor=SystemColors.ControlText;
        lTelefon.Location=new Point(7,267);
        lTelefon.Margin=new Padding(1,0,1,0);
        lTelefon.Name="lTelefon";
        lTelefon.RightToLeft=RightToLeft.No;
        lTelefon.Size=new Size(55,17);
        lTelefon.TabIndex=37;
        lTelefon.Text="Telefon";
        // 
        // lFax
        // 
        lFax.AllowDrop=true;
        lFax.BackColor=SystemColors.Control;
        lFax.Font=new Font("Microsoft Sans Serif",8F,FontStyle.Regular,GraphicsUnit.Point);
        lFax.ForeColor=SystemColors.ControlText;
        lFax.Location=new Point(204,270);
        lFax.Margin=new Padding(1,0,1,0);
        lFax.Name="lFax";
        lFax.RightToLeft=RightToLeft.No;
        lFax.Size=new Size(36,17);
        lFax.TabIndex=36;
        lFax.Text="Fax";
        // 
        // lort
        // 
        lort.AllowDrop=true;
        lort.BackColor=SystemColors.Control;
        lort.Font=new Font("Microsoft Sans Serif",8F,FontStyle.Regular,GraphicsUnit.Point);
        lort.ForeColor=SystemColors.ControlText;
        lort.Location=new Point(204,209);
        lort.Margin=new Padding(1,0,1,0);
        lort.Name="lort";
        lort.RightToLeft=RightToLeft.No;
        lort.Size=new Size(36,17);
        lort.TabIndex=35;
        lort.Text="Ort";
        // 
        // cRegit
        // 
        cRegit.AllowDrop=true;
        cRegit.BackColor=SystemColors.Control;
        cRegit.Font=new Font("Microsoft Sans Serif",8F,FontStyle.Regular,GraphicsUnit.Point);
        cRegit.ForeColor=SystemColors.ControlText;
        cRegit.Location=new Point(294,325);
        cRegit.Margin=new Padding(1,2,1,2);
        cRegit.Name="cRegit";
        cRegit.RightToLeft=RightToLeft.No;
        cRegit.Size=new Size(89,25);
        cRegit.TabIndex=10;
        cRegit.Text="Registrieren";
        cRegit.TextImageRelation=TextImageRelation.ImageAboveText;
        cRegit.UseVisualStyleBackColor=false;
        cRegit.Click+=new EventHandler(Regit_Click);
        // 
        // foffline
        // 
        foffline.AllowDrop=true;
        foffline.AutoSize=true;
        foffline.BackColor=SystemColors.Control;
        foffline.Controls.Add(Loffline);
        foffline.Controls.Add(cOK);
        foffline.ForeColor=SystemColors.ControlText;
        foffline.Location=new Point(15,22);
        foffline.Margin=new Padding(1,2,1,2);
        foffline.Name="foffline";
        foffline.Padding=new Padding(1,2,1,2);
        foffline.RightToLeft=RightToLeft.No;
        foffline.Size=new Size(387,118);
        foffline.TabIndex=31;
        foffline.TabStop=false;
        foffline.Text="Offline Modus";
        // 
        // Loffline
        // 
        Loffline.Location=new Point(12,32);
        Loffline.Margin=new Padding(1,2,1,2);
        Loffline.Name="Loffline";
        Loffline.Size=new Size(373,25);
        Loffline.TabIndex=34;
        Loffline.TabStop=false;
        // 
        // cOK
        // 
        cOK.AllowDrop=true;
        cOK.BackColor=SystemColors.Control;
        cOK.ForeColor=SystemColors.ControlText;
        cOK.Location=new Point(336,73);
        cOK.Margin=new Padding(1,2,1,2);
        cOK.Name="cOK";
        cOK.RightToLeft=RightToLeft.No;
        cOK.Size=new Size(49,25);
        cOK.TabIndex=32;
        cOK.Text="OK";
        cOK.TextImageRelation=TextImageRelation.ImageAboveText;
        cOK.UseVisualStyleBackColor=false;
        cOK.Click+=new EventHandler(OK_Click);
        // 
        // cStart
        // 
        cStart.AllowDrop=true;
        cStart.BackColor=SystemColors.Control;
        cStart.ForeColor=SystemColors.ControlText;
        cStart.Location=new Point(2,8);
        cStart.Margin=new Padding(1,2,1,2);
        cStart.Name="cStart";
        cStart.RightToLeft=RightToLeft.No;
        cStart.Size=new Size(100,23);
        cStart.TabIndex=26;
        cStart.Text="Programmstart";
        cStart.TextImageRelation=TextImageRelation.ImageAboveText;
        cStart.UseVisualStyleBackColor=false;
        cStart.Visible=false;
        cStart.Click+=new EventHandler(Start_Click);
        // 
        // Fcode
        // 
        Fcode.AllowDrop=true;
        Fcode.AutoSize=true;
        Fcode.AutoSizeMode=AutoSizeMode.GrowAndShrink;
        Fcode.BackColor=SystemColors.Control;
        Fcode.Controls.Add(labFcode);
        Fcode.Controls.Add(Caktivieren);
        Fcode.Controls.Add(e_code);
        Fcode.Font=new Font("Microsoft Sans Serif",8F,FontStyle.Regular,GraphicsUnit.Point);
        Fcode.ForeColor=SystemColors.ControlText;
        Fcode.Location=new Point(15,26);
        Fcode.Margin=new Padding(1,2,1,2);
        Fcode.Name="Fcode";
        Fcode.Padding=new Padding(1,2,1,2);
        Fcode.RightToLeft=RightToLeft.No;
        Fcode.Size=new Size(209,90);
        Fcode.TabIndex=23;
        Fcode.TabStop=false;
        Fcode.Tag="gboxCode";
        Fcode.Text="Aktivierungscode";
        // 
        // labFcode
        // 
        labFcode.AllowDrop=true;
        labFcode.BackColor=SystemColors.Control;
        labFcode.ForeColor=SystemColors.ControlText;
        labFcode.Location=new Point(4,24);
        labFcode.Margin=new Padding(1,0,1,0);
        labFcode.Name="labFcode";
        labFcode.RightToLeft=RightToLeft.No;
        labFcode.Size=new Size(42,22);
        labFcode.TabIndex=29;
        labFcode.Visible=false;
        // 
        // Caktivieren
        // 
        Caktivieren.AllowDrop=true;
        Caktivieren.BackColor=SystemColors.Control;
        Caktivieren.Font=new Font("Microsoft Sans Serif",8F,FontStyle.Regular,GraphicsUnit.Point);
        Caktivieren.ForeColor=SystemColors.ControlText;
        Caktivieren.Location=new Point(110,53);
        Caktivieren.Margin=new Padding(1,2,1,2);
        Caktivieren.Name="Caktivieren";
        Caktivieren.RightToLeft=RightToLeft.No;
        Caktivieren.Size=new Size(97,20);
        Caktivieren.TabIndex=12;
        Caktivieren.Text="Aktivieren";
        Caktivieren.TextImageRelation=TextImageRelation.ImageAboveText;
        Caktivieren.UseVisualStyleBackColor=false;
        Caktivieren.Click+=new EventHandler(Aktivieren_Click);
        // 
        // e_code
        // 
        e_code.AcceptsReturn=true;
        e_code.AllowDrop=true;
        e_code.BackColor=SystemColors.Window;
        e_code.Cursor=Cursors.IBeam;
        e_code.Font=new Font("Microsoft Sans Serif",8F,FontStyle.Regular,GraphicsUnit.Point);
        e_code.ForeColor=SystemColors.WindowText;
        e_code.Location=new Point(7,53);
        e_code.Margin=new Padding(1,2,1,2);
        e_code.MaxLength=0;
        e_code.Name="e_code";
        e_code.RightToLeft=RightToLeft.No;
        e_code.Size=new Size(101,20);
        e_code.TabIndex=11;
        e_code.Validating+=new System.ComponentModel.CancelEventHandler(Code_Validating);
        // 
        // fKeineVerbindung
        // 
        fKeineVerbindung.AllowDrop=true;
        fKeineVerbindung.AutoSize=true;
        fKeineVerbindung.AutoSizeMode=AutoSizeMode.GrowAndShrink;
        fKeineVerbindung.BackColor=SystemColors.Control;
        fKeineVerbindung.Controls.Add(cMeldungPerTelefon);
        fKeineVerbindung.Controls.Add(cMeldungperEmail);
        fKeineVerbindung.Controls.Add(cAbbruch);
        fKeineVerbindung.Controls.Add(lhinweis2);
        fKeineVerbindung.Controls.Add(LkeineVerbindung);
        fKeineVerbindung.ForeColor=SystemColors.ControlText;
        fKeineVerbindung.Location=new Point(17,16);
        fKeineVerbindung.Margin=new Padding(1,2,1,2);
        fKeineVerbindung.Name="fKeineVerbindung";
        fKeineVerbindung.Padding=new Padding(1,2,1,2);
        fKeineVerbindung.RightToLeft=RightToLeft.No;
        fKeineVerbindung.Size=new Size(398,369);
        fKeineVerbindung.TabIndex=27;
        fKeineVerbindung.TabStop=false;
        fKeineVerbindung.Text="Keine Verbindung zum Server";
        // 
        // cMeldungPerTelefon
        // 
        cMeldungPerTelefon.AllowDrop=true;
        cMeldungPerTelefon.BackColor=SystemColors.Control;
        cMeldungPerTelefon.ForeColor=SystemColors.ControlText;
        cMeldungPerTelefon.Location=new Point(136,217);
        cMeldungPerTelefon.Margin=new Padding(1,2,1,2);
        cMeldungPerTelefon.Name="cMeldungPerTelefon";
        cMeldungPerTelefon.RightToLeft=RightToLeft.No;
        cMeldungPerTelefon.Size=new Size(260,26);
        cMeldungPerTelefon.TabIndex=35;
        cMeldungPerTelefon.Text="Fehler wurde per Telefon gemeldet";
        cMeldungPerTelefon.TextImageRelation=TextImageRelation.ImageAboveText;
        cMeldungPerTelefon.UseVisualStyleBackColor=false;
        cMeldungPerTelefon.Click+=new EventHandler(MeldungPerTelefon_Click);
        // 
        // cMeldungperEmail
        // 
        cMeldungperEmail.AllowDrop=true;
        cMeldungperEmail.BackColor=SystemColors.Control;
        cMeldungperEmail.ForeColor=SystemColors.ControlText;
        cMeldungperEmail.Location=new Point(136,176);
        cMeldungperEmail.Margin=new Padding(1,2,1,2);
        cMeldungperEmail.Name="cMeldungperEmail";
        cMeldungperEmail.RightToLeft=RightToLeft.No;
        cMeldungperEmail.Size=new Size(260,30);
        cMeldungperEmail.TabIndex=30;
        cMeldungperEmail.Text="Fehler per E-Mail melden";
        cMeldungperEmail.TextImageRelation=TextImageRelation.ImageAboveText;
        cMeldungperEmail.UseVisualStyleBackColor=false;
        cMeldungperEmail.Click+=new EventHandler(MeldungperEmail_Click);
        // 
        // cAbbruch
        // 
        cAbbruch.AllowDrop=true;
        cAbbruch.BackColor=SystemColors.Control;
        cAbbruch.ForeColor=SystemColors.ControlText;
        cAbbruch.Location=new Point(14,176);
        cAbbruch.Margin=new Padding(1,2,1,2);
        cAbbruch.Name="cAbbruch";
        cAbbruch.RightToLeft=RightToLeft.No;
        cAbbruch.Size=new Size(101,30);
        cAbbruch.TabIndex=29;
        cAbbruch.Text="Abbrechen";
        cAbbruch.TextImageRelation=TextImageRelation.ImageAboveText;
        cAbbruch.UseVisualStyleBackColor=false;
        cAbbruch.Click+=new EventHandler(Abbruch_Click);
        // 
        // lhinweis2
        // 
        lhinweis2.AllowDrop=true;
        lhinweis2.BackColor=SystemColors.Control;
        lhinweis2.ForeColor=SystemColors.ControlText;
        lhinweis2.Location=new Point(136,255);
        lhinweis2.Margin=new Padding(1,0,1,0);
        lhinweis2.Name="lhinweis2";
        lhinweis2.RightToLeft=RightToLeft.No;
        lhinweis2.Size=new Size(260,99);
        lhinweis2.TabIndex=34;
        lhinweis2.Text="lhinweis2";
        // 
        // LkeineVerbindung
        // 
        LkeineVerbindung.AllowDrop=true;
        LkeineVerbindung.BackColor=SystemColors.Control;
        LkeineVerbindung.ForeColor=SystemColors.ControlText;
        LkeineVerbindung.Location=new Point(11,26);
        LkeineVerbindung.Margin=new Padding(1,0,1,0);
        LkeineVerbindung.Name="LkeineVerbindung";
        LkeineVerbindung.RightToLeft=RightToLeft.No;
        LkeineVerbindung.Size=new Size(385,135);
        LkeineVerbindung.TabIndex=28;
        LkeineVerbindung.Text="LkeineVerbindung";
        // 
        // ImageLogo
        // 
        ImageLogo.AllowDrop=true;
        ImageLogo.Image=Properties.Resources.MELMEREN_Int_winsockFRM;
        ImageLogo.Location=new Point(1,1);
        ImageLogo.Margin=new Padding(1,2,1,2);
        ImageLogo.Name="ImageLogo";
        ImageLogo.Size=new Size(423,199);
        ImageLogo.SizeMode=PictureBoxSizeMode.StretchImage;
        ImageLogo.TabIndex=32;
        ImageLogo.TabStop=false;
        ImageLogo.Tag="pboxLogo";
        // 
        // statuszeile
        // 
        statuszeile.AutoSize=false;
        statuszeile.Dock=DockStyle.None;
        statuszeile.ImageScalingSize=new Size(32,32);
        statuszeile.Items.AddRange(new ToolStripItem[]{tsStatusanzeige});
        statuszeile.LayoutStyle=ToolStripLayoutStyle.Flow;
        statuszeile.Location=new Point(5,419);
        statuszeile.Name="statusStrip1";
        statuszeile.Padding=new Padding(0,0,5,0);
        statuszeile.Size=new Size(424,20);
        statuszeile.TabIndex=33;
        statuszeile.Text="statusStrip1";
        // 
        // tsStatusanzeige
        // 
        tsStatusanzeige.DisplayStyle=ToolStripItemDisplayStyle.Text;
        tsStatusanzeige.MergeAction=MergeAction.Replace;
        tsStatusanzeige.Name="toolStripStatusLabel1";
        tsStatusanzeige.Size=new Size(10,15);
        tsStatusanzeige.Text=".";
        tsStatusanzeige.TextAlign=ContentAlignment.MiddleLeft;
        tsStatusanzeige.TextImageRelation=TextImageRelation.TextAboveImage;
        // 
        // tabCtrl
        // 
        tabCtrl.Controls.Add(tabPageLogo);
        tabCtrl.Controls.Add(tabpageRegistrierungsformular);
        tabCtrl.Controls.Add(tabPageKVerbind);
        tabCtrl.Controls.Add(tabpageAktivierungscodefeld);
        tabCtrl.Controls.Add(tabPageOffline);
        tabCtrl.Controls.Add(tabPageStart);
        tabCtrl.Location=new Point(1,2);
        tabCtrl.Margin=new Padding(1,2,1,2);
        tabCtrl.Name="tabControl1";
        tabCtrl.SelectedIndex=0;
        tabCtrl.Size=new Size(439,415);
        tabCtrl.TabIndex=34;
        // 
        // tabPageLogo
        // 
        tabPageLogo.BackColor=Color.White;
        tabPageLogo.Controls.Add(ImageLogo);
        tabPageLogo.ForeColor=SystemColors.ControlText;
        tabPageLogo.Location=new Point(4,22);
        tabPageLogo.Margin=new Padding(1,2,1,2);
        tabPageLogo.Name="tabPageLogo";
        tabPageLogo.Padding=new Padding(1,2,1,2);
        tabPageLogo.Size=new Size(431,389);
        tabPageLogo.TabIndex=0;
        tabPageLogo.Text="Logo";
        // 
        // tabpageRegistrierungsformular
        // 
        tabpageRegistrierungsformular.BackColor=SystemColors.Control;
        tabpageRegistrierungsformular.Controls.Add(Freg);
        tabpageRegistrierungsformular.Location=new Point(4,22);
        tabpageRegistrierungsformular.Margin=new Padding(1,2,1,2);
        tabpageRegistrierungsformular.Name="tabPageReg";
        tabpageRegistrierungsformular.Padding=new Padding(1,2,1,2);
        tabpageRegistrierungsformular.Size=new Size(431,389);
        tabpageRegistrierungsformular.TabIndex=1;
        tabpageRegistrierungsformular.Text="Register";
        // 
        // tabPageKVerbind
        // 
        tabPageKVerbind.BackColor=SystemColors.Control;
        tabPageKVerbind.Controls.Add(fKeineVerbindung);
        tabPageKVerbind.Location=new Point(4,24);
        tabPageKVerbind.Margin=new Padding(1,2,1,2);
        tabPageKVerbind.Name="tabPageKVerbind";
        tabPageKVerbind.Padding=new Padding(1,2,1,2);
        tabPageKVerbind.Size=new Size(431,387);
        tabPageKVerbind.TabIndex=2;
        tabPageKVerbind.Text="Connection";
        // 
        // tabpageAktivierungscodefeld
        // 
        tabpageAktivierungscodefeld.BackColor=SystemColors.Control;
        tabpageAktivierungscodefeld.Controls.Add(Fcode);
        tabpageAktivierungscodefeld.Location=new Point(4,24);
        tabpageAktivierungscodefeld.Margin=new Padding(1,2,1,2);
        tabpageAktivierungscodefeld.Name="tabPageCode";
        tabpageAktivierungscodefeld.Padding=new Padding(1,2,1,2);
        tabpageAktivierungscodefeld.Size=new Size(431,387);
        tabpageAktivierungscodefeld.TabIndex=3;
        tabpageAktivierungscodefeld.Text="Code";
        // 
        // tabPageOffline
        // 
        tabPageOffline.BackColor=SystemColors.Control;
        tabPageOffline.Controls.Add(foffline);
        tabPageOffline.Location=new Point(4,24);
        tabPageOffline.Margin=new Padding(1,2,1,2);
        tabPageOffline.Name="tabPageOffline";
        tabPageOffline.Padding=new Padding(1,2,1,2);
        tabPageOffline.Size=new Size(431,387);
        tabPageOffline.TabIndex=4;
        tabPageOffline.Text="Offline";
        // 
        // tabPageStart
        // 
        tabPageStart.BackColor=SystemColors.Control;
        tabPageStart.Controls.Add(cStart);
        tabPageStart.Location=new Point(4,24);
        tabPageStart.Margin=new Padding(1,2,1,2);
        tabPageStart.Name="tabPageStart";
        tabPageStart.Padding=new Padding(1,2,1,2);
        tabPageStart.Size=new Size(431,387);
        tabPageStart.TabIndex=5;
        tabPageStart.Text="Start";
        // 
        // BamLizenzclient
        // 
        AllowDrop=true;
        AutoScaleDimensions=new SizeF(6F,13F);
        AutoScaleMode=AutoScaleMode.Font;
        AutoSize=true;
        AutoSizeMode=AutoSizeMode.GrowAndShrink;
        BackColor=Color.White;
        ClientSize=new Size(439,450);
        Controls.Add(tabCtrl);
        Controls.Add(statuszeile);
        Font=new Font("Microsoft Sans Serif",8.25F,FontStyle.Regular,GraphicsUnit.Point);
        FormBorderStyle=FormBorderStyle.FixedToolWindow;
        Icon=(Icon)resources.GetObject("$this.Icon");
        Location=new Point(8,30);
        Margin=new Padding(1,2,1,2);
        Name="WinsockForm";
        RightToLeft=RightToLeft.No;
        StartPosition=FormStartPosition.WindowsDefaultBounds;
        Closed+=new EventHandler(Form_Closed);
        FormClosing+=new FormClosingEventHandler(Form_FormClosing);
        Load+=new EventHandler(WinsockFRM_Load);
        Freg.ResumeLayout(false);
        Freg.PerformLayout();
        foffline.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)Loffline).EndInit();
        Fcode.ResumeLayout(false);
        Fcode.PerformLayout();
        fKeineVerbindung.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)ImageLogo).EndInit();
        statuszeile.ResumeLayout(false);
        statuszeile.PerformLayout();
        tabCtrl.ResumeLayout(false);
        tabPageLogo.ResumeLayout(false);
        tabpageRegistrierungsformular.ResumeLayout(false);
        tabpageRegistrierungsformular.PerformLayout();
        tabPageKVerbind.ResumeLayout(false);
        tabPageKVerbind.PerformLayout();
        tabpageAktivierungscodefeld.ResumeLayout(false);
        tabpageAktivierungscodefeld.PerformLayout();
        tabPageOffline.ResumeLayout(false);
        tabPageOffline.PerformLayout();
        tabPageStart.ResumeLayout(false);
        ResumeLayout(false);
    }
    #endregion
}
