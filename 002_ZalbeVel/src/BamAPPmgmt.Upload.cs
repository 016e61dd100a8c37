using System.IO;
using System.Net.Http;
using Melmeren;
using Microsoft.Win32;

namespace ZalbeVel
{
    internal static partial class BamAPPmgmt
    {
        /// <summary> Where BamAPP's server is set: the values RemoteHost and RemotePort (as the licence client's) in BamAPP's key below HKCU. </summary>
        internal static string Registrypfad => RegistryMgr.PfadCurrentUser(BamAnwendung.BamAPP);

        /// <summary>
        /// Upload der Baudateien zu BamAPP: mit <paramref name="bauteilGewaehlt"/> der Ordner des aktuellen Bauteils samt Project.prj, sonst der
        /// Projektordner von <paramref name="dateipfadProjectprj"/> (null: das aktuelle Projekt), als ZIP per HTTP POST an den Server aus
        /// <see cref="Registrypfad"/>; BamAPP antwortet mit dem Namen, unter dem es die Datei abgelegt hat.
        /// </summary>
        internal static void BaudateienUploadschnittstelle(bool bauteilGewaehlt, string dateipfadProjectprj)
        {
            var quelle = bauteilGewaehlt ? Gl.AktuellesBauteil.Ordnerpfad()
                : dateipfadProjectprj is null ? Gl.AktuellesProjekt.Ordnerpfad() : Path.GetDirectoryName(dateipfadProjectprj);
            if (!Directory.Exists(quelle))
            {
                MsgBox.Inform(quelle + " " + BamSprache.Uebersetzung(616, "nicht gefunden. Bitte Eingabe ändern!"), HauptthemaUpload);
                return;
            }
            using var schluessel = Registry.CurrentUser.OpenSubKey(Registrypfad);
            var server = RegistryMgr.Eintragswert<string>(schluessel, "RemoteHost", false, "");
            if (server.Length == 0)
            {
                MsgBox.Inform($@"HKEY_CURRENT_USER\{Registrypfad} RemoteHost {BamSprache.Uebersetzung(616, "nicht gefunden. Bitte Eingabe ändern!")}", HauptthemaUpload);
                return;
            }
            try
            {
                using var zip = new MemoryStream();
                Export.OrdnerUndProjektdateiInZIP(zip, quelle, bauteilGewaehlt ? Path.Combine(Path.GetDirectoryName(quelle), Project.DateinameXML) : null);
                // Named as Export.BauteilordnerUndProjektdateiInZIP proposes: "Projekt + Bauteil.zip", or the project folder's name.
                var name = (bauteilGewaehlt ? Path.GetFileName(Path.GetDirectoryName(quelle)) + " + " : "") + Path.GetFileName(quelle) + ".zip";
                var ziel = new UriBuilder(Uri.UriSchemeHttp, server, RegistryMgr.EintragswertParsen<int>(schluessel, "RemotePort", false, 80), Uri.EscapeDataString(name)).Uri;
                using var client = new HttpClient();
                using var antwort = client.Send(new HttpRequestMessage(HttpMethod.Post, ziel) { Content = new ByteArrayContent(zip.ToArray()) }).EnsureSuccessStatusCode();
                MsgBox.DateivorgangErfolgreichAbgeschlossen(new StreamReader(antwort.Content.ReadAsStream()).ReadToEnd(), HauptthemaUpload);
            }
            catch (Exception ex)
            {
                MsgBox.InformError(ex, HauptthemaUpload.ToZeichenfolge());
            }
        }
    }
}
