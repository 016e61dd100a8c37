using System.IO;
using Melmeren;

namespace ZalbeVel
{
    internal static partial class BamAPPmgmt
    {
        /// <summary>
        /// Upload der Baudateien zu BamAPP: mit <paramref name="bauteilGewaehlt"/> der Ordner des aktuellen Bauteils, sonst der Projektordner
        /// von <paramref name="dateipfadProjectprj"/> (null: das aktuelle Projekt). Diese Ausgabe kennt kein BamAPP-Ziel: nach der Prüfung
        /// der Quelle wird gemeldet, dass der Upload nicht verfügbar ist.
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
            MsgBox.InformError(quelle + ": BamAPP ⭲ -", HauptthemaUpload);
        }
    }
}
