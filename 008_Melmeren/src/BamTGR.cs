
/*
 * Reads and writes four numbered slots (indices 1 to 4) of Teppichgrenze entries for the inherited
 * Lagen collection through a binary stream. Dateilesen picks a reader by the version value from
 * the file: -999 goes to the oldest layout, which has integer points and a byte flag. Values below
 * 12 go to a layout with a short point count and double points. Any other value uses the current
 * layout, a bool flag plus a Linie per entry. Each reader gets each slot's entry count through
 * LiesAnzahl, and Dateischreiben writes only the current layout.
 */
namespace Melmeren
{
    public sealed class BamTGR : Lagen<TGReinerLage>
    {
        public BamTGR() : base(false)     { }
        /// <summary>
        /// Reads straight after construction, but the bool result is dropped, so a failed read is
        /// only logged and can leave the object partly filled.
        /// </summary>
        public BamTGR(BinaryReader laufenderBinReader, float kennerOrVersionAusDatei) : this()
        {
            Dateilesen(laufenderBinReader, kennerOrVersionAusDatei);
        }
        #region Teppichgrenzen
        /// <summary>
        /// Returns false instead of throwing on any read error, after logging it. Slots assigned
        /// before the failure keep their new contents. -999 is checked first because it is also
        /// below 12.
        /// </summary>
        public bool Dateilesen(BinaryReader laufenderBinReader, float kennerOrVersionAusDatei)
        {
            try
            {
                // Finde Version
                if (kennerOrVersionAusDatei == -999)
                {
                    return DateiLiesVers10(laufenderBinReader);
                }

                if (kennerOrVersionAusDatei < 12)
                {
                    return DateiLiesVers11(laufenderBinReader, kennerOrVersionAusDatei);
                }
                else // Aktuelle Datei nutzen
                {
                    // Slots are numbered 1 to 4, the same order Dateischreiben writes them.
                    for (int i = 1; i < 5; i++)
                    {
                        TGReinerLage tgr;
                        {
                            // The slot is replaced before its entries are read, so a later read
                            // failure leaves this new, partly filled slot in place.
                            tgr = this[i] = new TGReinerLage(LiesAnzahl(laufenderBinReader));
                        }
                        for (int i2 = 0; i2 < tgr.TGgrenzen.Length; i2++)
                        {
                            // Each entry is a bool flag followed by a Linie, the same pair
                            // Dateischreiben writes.
                            bool autosetted = laufenderBinReader.ReadBoolean();
                            Linie line = BinaryWriterReader.ReadLinie(laufenderBinReader);
                            tgr.TGgrenzen[i2] = new Teppichgrenze(line, autosetted);
                        }
                    }
                }
                return true;
            }
            catch (Exception ex) { BamGlo.Einsatzmgr.SchreibeLog("F", "BamTGR", "Dateilesen", ex.Message); return false; }
        }
        /// <summary>
        /// Rejects a count larger than the bytes left in a seekable stream. For example, 50 with
        /// only 10 bytes remaining throws InvalidDataException, which the calling reader logs and
        /// turns into false. Non-seekable streams skip this check.
        /// </summary>
        private static int LiesAnzahl(BinaryReader br)
        {
            int anzahl = br.ReadInt32();
            Stream s = br.BaseStream;
            // Jede Teppichgrenze belegt mindestens ein Byte in der Datei.
            if (s.CanSeek && anzahl > s.Length - s.Position)
            {
                throw new InvalidDataException("Anzahl der Teppichgrenzen übersteigt die Dateilänge.");
            }
            return anzahl;
        }
        /// <summary>
        /// Also forwards -999 to DateiLiesVers10, so it gives the right result when called directly
        /// with any version value.
        /// </summary>
        public bool DateiLiesVers11(BinaryReader laufenderBR, float kennerOrVersionAusDatei)
        {
            try
            {
                // Finde Version
                if (kennerOrVersionAusDatei == -999)
                {
                    return DateiLiesVers10(laufenderBR);
                }

                for (int i = 1; i < 5; i++)
                {
                    TGReinerLage tgr;
                    {
                        tgr = this[i] = new TGReinerLage(LiesAnzahl(laufenderBR));
                    }
                    for (int i2 = 0; i2 < tgr.TGgrenzen.Length; i2++)
                    {
                        bool autosetted = laufenderBR.ReadBoolean();
                        short countpunkte = laufenderBR.ReadInt16();
                        // With a count of 5, all five points are read to advance the stream, but
                        // only the first two form the line. With fewer than two points, the
                        // missing entries keep Punkt's default value.
                        Punkt[] akPunkte = new Punkt[Math.Max((int)countpunkte, 2)]; // Min 2 Punkte für Linie.
                        int s;
                        for (s = 0; s < countpunkte; s++)
                        {
                            akPunkte[s] = BinaryWriterReader.ReadXY_DBL(laufenderBR);
                        }
                        tgr.TGgrenzen[i2] = new Teppichgrenze(new Linie(akPunkte[0], akPunkte[1], -1), autosetted);
                    }
                }
                return true;
            }
            catch (Exception ex) { BamGlo.Einsatzmgr.SchreibeLog("F", "BamTGR", "DateiLiesVers11", ex.Message); return false; }
        }
        internal bool DateiLiesVers10(BinaryReader laufenderBR)
        {
            try
            {
                for (int i = 1; i < 5; i++)
                {
                    TGReinerLage tgr;
                    {
                        tgr = this[i] = new TGReinerLage(LiesAnzahl(laufenderBR));
                    }
                    for (int i2 = 0; i2 < tgr.TGgrenzen.Length; i2++)
                    {
                        // The oldest layout stores the flag as a byte, and only the value 1 counts
                        // as set.
                        byte autosetted_byte = laufenderBR.ReadByte();
                        short countpunkte = laufenderBR.ReadInt16();
                        Punkt[] akPunkte = new Punkt[Math.Max((int)countpunkte, 2)]; // Min 2 Punkte für Linie.
                        int s;
                        for (s = 0; s < countpunkte; s++)
                        {
                            // Points here are two Int32 coordinates instead of the double pairs
                            // read by DateiLiesVers11.
                            akPunkte[s] = new Punkt(laufenderBR.ReadInt32(), laufenderBR.ReadInt32());
                        }
                        tgr.TGgrenzen[i2] = new Teppichgrenze(new Linie(akPunkte[0], akPunkte[1], -1), autosetted_byte == 1);
                    }
                }

                return true;
            }
            catch (Exception ex) { BamGlo.Einsatzmgr.SchreibeLog("F", "BamTGR", "DateiLiesVers10", ex.Message); return false; }
        }
        /// <summary>
        /// Always writes the current layout, so the data must be read back with a version value of
        /// 12 or above.
        /// </summary>
        internal void Dateischreiben(BinaryWriter laufenderBR)
        {
            // Unlike the readers, a failure here is logged and then rethrown, so the caller sees
            // it.
            try
            {
                for (int i = 1; i < 5; i++)
                {
                    TGReinerLage tgr = this[i];
                    // An empty slot is written as count 0, so it reads back as a new TGReinerLage
                    // built from count 0 rather than as null.
                    if (tgr == null)
                    {
                        // Count 0 schreiben.
                        laufenderBR.Write((int)0);
                    }
                    else
                    {
                        Teppichgrenze[] tgg = tgr.TGgrenzen;
                        laufenderBR.Write(tgg.Length);
                        foreach (Teppichgrenze tge in tgg)
                        {
                            laufenderBR.Write(tge.AutoGesetzt);
                            BinaryWriterReader.Write(laufenderBR, tge.Grenze);
                        }
                    }
                }
            }
            catch (Exception ex) { BamGlo.Einsatzmgr.SchreibeLog("F", "BamTGR", "Dateischreiben", ex.Message); throw; }
        }
        #endregion
    }
}
