/*
 * Holds one carpet record for Tag: the inherited carpet data plus a part (Bauteil) and a list of
 * bars. ReadXMLorTEC resets the object and chooses the TEC or the PXML reader from the path. Each
 * reader gets bars, carpet data and part data from a library call and merges them in through the
 * private UebernehmeDatenAus overload. The constructor calls Init so that the collections exist
 * before Reset or Adressen is used.
 */
using Melmeren;
using Microsoft.CodeAnalysis;
using System.Collections.Generic;
using static SollaVik.Program;
using static Melmeren.BamSprache;

namespace SollaVik
{
    /// <summary>
    /// Repräsentiert einen Teppich für Tag, mit einem Bauteil und mehreren Stäben.
    /// </summary>
    public partial class Teppich : Melmeren.Teppichdaten
    {
        /// <summary>
        /// Replaces Bauteil, the inherited Baender and Bars with new empty instances.
        /// </summary>
        public void Init()
        {
            Bauteil = new();
            Baender = new();
            Bars = new();
        }

        /// <summary>
        /// Übernimmt die Teppich- und Bauteildaten in dieses Objekt.
        /// </summary>
        /// <param name="tepDaten">Quelle der Teppichdaten.</param>
        /// <param name="bauteilDaten">Quelle der Bauteildaten.</param>
        internal void UebernehmeDatenAus(Melmeren.Teppichdaten tepDaten, Melmeren.BauteilDaten bauteilDaten)
        {
            // The part data are copied into the current Bauteil first, then the carpet data are
            // copied onto this object.
            bauteilDaten.UebertragenAn(Bauteil);
            tepDaten.UebertragenAn((Melmeren.Teppichdaten)this, true);
        }

        /// <summary>
        /// After copying, Bauteil and Bars are set to the caller's objects themselves, so this
        /// object shares them with the caller. MelmerenType is taken from the part only while it is
        /// still irgendeiner, so a type set by the carpet data takes precedence.
        /// </summary>
        private void UebernehmeDatenAus(List<Melmeren.Stab3D> staebe, Melmeren.Teppichdaten tepDaten, Melmeren.BauteilDaten bauteilDaten)
        { UebernehmeDatenAus(tepDaten, bauteilDaten); Bauteil = bauteilDaten; Bars = staebe; if (MelmerenType == Melmeren.MelmerenArten.irgendeiner) MelmerenType = bauteilDaten.Typ; }
        public Melmeren.BauteilDaten Bauteil;
        public List<Melmeren.Stab3D> Bars;

        /// <summary>
        /// Only ReadPXML sets this, and neither Reset nor ReadTec clears it.
        /// </summary>
        public bool Ispxml;
        /// <summary>
        /// Konstruktor, initialisiert Bauteil, Bänder und Stäbe.
        /// </summary>
        public Teppich() : base()
           => Init();
        /// <summary>
        /// Liefert Zugriff auf kurze Liste der Baubeteiligtendaten.
        /// </summary>
        public Melmeren.Baubeteiligtenkontaktinfo? Adressen
            => Bauteil?.Addr;
            
        /// <summary>
        /// Setzt die Stäbe, Bänder und Bauteildaten auf den Ursprungszustand.
        /// </summary>
        public void Reset()
        {
            // This needs Bauteil to be non-null, because a foreach over a null Adressen throws.
            // Each contact is reset with an empty string.
            foreach (Melmeren.Kontaktdaten vADresse in Adressen)
                vADresse.Neusetzen("");
            Bars.Clear();
            Baender.Clear();		
        }

        public bool ReadTec(string path)
        {
            // The read data are taken over even if the read reports an error; only the return
            // value shows the failure.
            var success = Melmeren.MelmeRen.Dateilesen(path, out var staebe, out var tepDaten, out _, out var bauteilDaten);
            UebernehmeDatenAus(staebe, tepDaten, bauteilDaten);
            return !success.IsFehler();
        }
        public bool ReadXMLorTEC(string path)
        {
            // Reset clears addresses, bars and bands left from an earlier file before loading.
            Reset();
            // A path that the library recognises as TEC goes to ReadTec and sets format to TEC;
            // any other path is read as PXML.
            var isTec = Melmeren.BamProduktion.DateipfadIsTEC(path);
            var success = !isTec ? ReadPXML(path) : ReadTec(path);
            var format = isTec ? Melmeren.Maschinendateiformat.TEC : Melmeren.Maschinendateiformat.PXML;

            if (!success)
            {
                // Message 1667 is shown with the format name as its argument, and formatText
                // passes that same name as the second argument.
                Melmeren.MsgBox.InformError(Uebersetzung(1667, "Fehler beim Lesen der Datei #.", false, format.ToString().Identity(out var formatText).ToZeichenfolge()), formatText);
            }
            return success;
        }
        public bool ReadPXML(string path)
        {
            // This is set before reading, so it stays true even if the read fails.
            Ispxml = true;
            var success = Melmeren.BamPXML.Dateilesen(path, out var staebe, out var _, out var tepDaten, out var bauteilDaten, false);
            UebernehmeDatenAus(staebe, tepDaten, bauteilDaten);
            return !success.IsFehler();
        }
    }
}
