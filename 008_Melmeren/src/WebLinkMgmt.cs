using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;


namespace Melmeren;

/// <summary>
/// Web-Client, v.a. für 'Unternehmensspezielles'.
/// </summary>
[ApiConsumer]
public static partial class WebLinkMgmt
{
    #region METHODEN:   

    /// <summary>
    /// Returns true only when Process.Start does not throw. Every failure returns false.
    /// </summary>
    private static bool LinkOeffnen(ProcessStartInfo ps)
    {
        try
        {
            Process.Start(ps);
            return true;
        }
        catch (Win32Exception ex)
        {
            // Only a Win32Exception whose ErrorCode is E_FAIL is shown to the user. Other Win32
            // errors return false silently.
            const int E_FAIL = unchecked((int)0x80004005);
            if (ex.ErrorCode == E_FAIL)
            {
                _ = User32.MessageBox.Show(ex.Message, nameof(LinkOeffnen), User32.MessageBoxButtons.Ok, User32.MessageBoxIcon.Error);
            }
        }
        catch (Exception ex)
        {
            _ = User32.MessageBox.Show(ex.Message, nameof(LinkOeffnen), User32.MessageBoxButtons.Ok, User32.MessageBoxIcon.Error);
        }

        return false;
    }
    public static bool LinkOeffnen(string link)
    {
        // UseShellExecute lets the shell open the link with its associated handler instead of
        // starting it as an executable path.
        ProcessStartInfo ps = new(link) { UseShellExecute = true, Verb = "open" };

        return LinkOeffnen(ps);
    }

    /// <summary>Webadresse der Lizenzbedingungen und Datenschutzerklärung samt Titel und Zustimmungstext in der gewünschten Sprache.</summary>
    /// <param name="sprache">Gewünschte Sprache; alles außer Deutsch ergibt Englisch.</param>
    /// <param name="titel">Titel des Dokuments.</param>
    /// <param name="zustimmungserklaerung">Text der Zustimmungserklärung.</param>
    /// <returns>Webadresse des Dokuments.</returns>
    internal static string LicenseDocumentUrl(Sprache sprache, out string titel, out string zustimmungserklaerung)
    {
        // Every language except Deutsch falls through to the English title, consent text and
        // address.
        if (sprache == Sprache.Deutsch)
        {
            titel = "Allgemeine Lizenzbedingungen und Datenschutzerklärung";
            zustimmungserklaerung = "Ich akzeptiere die Allgemeinen Lizenzbedingungen und die Datenschutzerklärung";
            return "https://www.softwarehaus.example/uploads/Allgemeine-Lizenzbedingungen_und_Datenschutzerklaerung_DE.pdf";
        }
        else
        {
            titel = "General License Conditions and Privacy Policy";
            zustimmungserklaerung = "I accept the General License Conditions and the Privacy Policy";
            return "https://www.softwarehaus.example/uploads/Allgemeine-Lizenzbedingungen_und_Datenschutzerklaerung_EN.pdf";
        }
    }
    /// <summary>
    /// Lädt die Datei via <i><b>Http</b></i>-Protokoll in den Dokumente-Ordner herunter.
    /// </summary>
    /// <param name="dateiLink">Vollqualifizierte Webadresse der Datei</param>
    /// <param name="ablageordnerOeffnen">Ob der Ablageordner danach geöffnet werden soll und ob zentriert.</param>
    /// <returns>Erfolg und ggf. die Fehlermeldung beim Öffnen des Ablageordners.</returns>
    public static async ValueTask<(bool ok, string? fehler)> DateiHerunterladen(string dateiLink,
														   (TruePremise par, bool anders) ablageordnerOeffnen = default)
    {
        try
        {
            Uri zsguni = new(dateiLink, UriKind.Absolute);
            string nebenbei = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
			// DownloadFileTaskAsync opens with FileMode.CreateNew, which throws on an existing
			// file, so the name first goes through DateinameAnpassenWennVorhandenIm.
			string ausgabeDateipfad =  Path.Combine(nebenbei,
				SystempfadMgr.DateinameAnpassenWennVorhandenIm(nebenbei.AsSpan(),
					DateinameAus(zsguni).ToString()));

			using HttpClient client = new();
            await client.DownloadFileTaskAsync(zsguni, ausgabeDateipfad);

            string? ome = null;
            // The folder is opened only when the premise's Konklusion() is true. The second tuple
            // item asks to extract a downloaded ZIP next to it; ome then holds the extracted folder.
            if (ablageordnerOeffnen.par.Konklusion()) {
				WinExplorer.OpenParentDirectoryOf(ausgabeDateipfad, extrahierterOrdnerAlsUebergeordneterFallsZIP: ablageordnerOeffnen.anders,
					extrahierterOrdnerpfad: out ome);
			}
            
            // ok stays true even if opening the folder failed; the second item is the extracted
            // folder or null (BamLizenzclient.Updatedownload keeps it as the update folder).
            return (ok: true, fehler: ome);
        }
        catch (Exception ex)
        {
            // Any failure, including a malformed link, a network error or an existing file, is
            // shown in a message box. The method then returns (false, null).
            _ = User32.MessageBox.Show(ex.Message, nameof(DateiHerunterladen));
        }

        return default;
    }

    /// <summary>
    /// Das Urladressen-Endteil.
    /// </summary>
    public static ReadOnlySpan<char> DateinameAus(Uri urIdentifier)
        => Path.GetFileName(urIdentifier.LocalPath.AsSpan());
    public static string DateinameAusLink(string dateiLink)
        => DateinameAus(new Uri(dateiLink, UriKind.Absolute)).ToString();

    /// <summary>
    /// Prüft per Ping, ob eine Verbindung zum angegebenen Host besteht.
    /// </summary>
    public static bool InternetverbindungBesteht(string hostnameOrIP = "www.google.com",
                                                 int timeoutMilliseconds = NetzwerkMgmt.VernuenftigeVorgangszeitbeschraenkungMillisekunden)
        => NetzwerkMgmt.KonnektivitaetBesteht(hostnameOrIP, timeoutMilliseconds).conn;


    extension(HttpClient client)
    {
        public async Task DownloadFileTaskAsync(Uri uri, string ausgabeDateipfad)
        {
            using Stream s = await client.GetStreamAsync(uri);
            using FileStream fs = new(ausgabeDateipfad, FileMode.CreateNew);
            await s.CopyToAsync(fs);
        }
    }

    /// <summary>Vollständiges Herunterladen einer Datei.</summary>
    /// <param name="maxLaufzeitMs">Zeitbeschränkung der Anfrage in Millisekunden.</param>
    /// <param name="defaultreturnDateipfad">Pfad, der im Fehlerfall zurückgegeben wird.</param>
    /// <returns>Die aufgetretene Ausnahme (sonst <i>null</i>) und der Dateipfad.</returns>
    internal static (WebException? exc, string? path) DateiHerunterladen(string url, string zielpfad, int maxLaufzeitMs,
                                                                   Bool3states zielpfadExistiertAlsOrdner = Bool3states.Undef,
                                                                   string? defaultreturnDateipfad = null)
    {
        try
        {
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            req.Timeout = maxLaufzeitMs;
            req.Proxy = null;   // Umgeht die Proxy-Suche.
            using HttpWebResponse response = (HttpWebResponse)req.GetResponse();

            string zielDateipfad = zielpfad;   // Interpretation: Ziel als Datei- oder als Ordner-Name möglich. 

			// True trusts the caller and skips the disk check. Otherwise Directory.Exists decides
			// whether zielpfad is a folder or a file path.
			if (zielpfadExistiertAlsOrdner == Bool3states.True
                || Directory.Exists(zielpfad))
            {
                // For a folder target, the file name comes from Content-Disposition, or else from
                // the URL.
                zielDateipfad = Path.Combine(zielpfad, ResponseFileName(response, url));
                zielpfadExistiertAlsOrdner = Bool3states.True;
            }
            else
            {
                zielpfadExistiertAlsOrdner = Bool3states.Contra;
            }

            // File.Create overwrites an existing file, unlike the CreateNew used by the async
            // overload.
            using (Stream s = response.GetResponseStream())
            {
                using FileStream fs = File.Create(zielDateipfad);
                
				s.CopyTo(fs);
			}

            // DateTime.MinValue is treated as "no Last-Modified"; otherwise the file takes the
            // server's timestamp.
            if (response.LastModified != DateTime.MinValue)
            {
                File.SetLastWriteTime(zielDateipfad, response.LastModified);
            }

            return (exc: null, path: zielDateipfad);
        }
        catch (WebException ex)
        {
            // Only WebException is caught, so IO errors from File.Create or SetLastWriteTime
            // propagate to the caller.
            return (exc: ex, path: defaultreturnDateipfad);
        }
    }

    /// <summary>
    /// Dateiname aus dem Header <i>Content-Disposition</i>, sonst aus der Webadresse.
    /// </summary>
    internal static string ResponseFileName(HttpWebResponse response, string url)
    {
        string? contentDisposition = response.Headers["Content-Disposition"];
        if (!string.IsNullOrEmpty(contentDisposition) && contentDisposition.Contains("filename="))
        {
            // Takes the text after "filename=" up to the next ';' and strips quotes. Path.GetFileName drops any
            // directory part, so the header cannot redirect the file outside the target folder.
            // Example: attachment; filename="a.pdf" gives a.pdf.
            int start = contentDisposition.IndexOf("filename=", StringComparison.Ordinal) + "filename=".Length;
            string wert = contentDisposition.Substring(start).Split(';')[0].Trim().Trim('"');
            string dateiname = Path.GetFileName(wert);
            // Empty names, "." and ".." would resolve to the folder itself, so they fall back to
            // the URL name.
            if (dateiname.Length > 0 && dateiname != "." && dateiname != "..")
            {
                return dateiname;
            }
        }

        string urlName = DateinameAusLink(url);
        return urlName.Length > 0 ? urlName : Path.GetRandomFileName();
    }
	#endregion METHODEN
}
