/*
 * Holds the non-base reinforcement (NGB) of a component per layer, with layers 1 to 4 used
 * directly as indices and slot 0 left empty. It also holds general component settings and reads
 * and writes everything in a binary format. Dateilesen picks a reader by the version number passed
 * in. Files below 11 go through DateiLiesVers10, which skips obsolete fields and reads corners as
 * integers. Newer files read corners as doubles and, from 12.16 on, a distance per element.
 * Dateischreiben emits the newer layout in the field order the version 11+ reader expects, so both
 * must be changed together.
 */
using System;
using System.IO;

namespace Melmeren
{
    /// <summary>
    /// Liste der <see cref="NichtGrundBewehrungEinerLage"/>s.<br/>
    /// Einziger Index: <see cref="LagenColl.Pos1"/>, um den Feld-Index <see langword="0"/> nicht anlegen/mitziehen zu müssen.
    /// </summary>
    public sealed class BamNGB : Lagen<NichtGrundBewehrungEinerLage>
    {
        #region _CTor_
        // Allg. Eigenschaften
        public string Bauteilvollname;
        public string Betonbez;
        /// <summary>
        /// Backing field of BetonIndex; writing it directly skips the strength update that the
        /// property setter performs.
        /// </summary>
        private short betonIndex; // BetonIndex



        /// <summary>ei1a8 nach dem Versehen am 26.10.2018: Konkrete Bewehrungsumrisse aushalten, die bereits den Mindestüberstand haben</summary>
        public bool UebererforderlichHinausverlaengern;
        public bool Glaetten;

        /// <summary>
        /// Slot 0 stays default so layer numbers 1 to 4 index the array directly; each of the other
        /// four slots gets its own NichtGrundBewehrungEinerLage built with anzahlNGBsProLage.
        /// </summary>
        public BamNGB(int anzahlNGBsProLage = 0) : base(false)
        {
            this.Container5 = new NichtGrundBewehrungEinerLage[5] { default, new(anzahlNGBsProLage), new(anzahlNGBsProLage), new(anzahlNGBsProLage), new(anzahlNGBsProLage) };
        }
        /// <summary>
        /// Chains to the parameterless constructor first, so all four layer lists exist before
        /// records from the stream are appended to them.
        /// </summary>
        public BamNGB(BinaryReader laufenderBinReader, float kennerOrVersionAusDatei) : this()
        {
            Dateilesen(laufenderBinReader, kennerOrVersionAusDatei);
        }
        #endregion

        #region Eigenschaften
        /// <inheritdoc cref="TBauteil.Projektbez"/>
        public static string Projektbez => BamGlo.Bauteil is not null ? BamGlo.Bauteil.Projektbez : "";
        /// <inheritdoc cref="TBauteil.Projektbez"/>
        public static string Projektvollname => BamGlo.Bauteil is not null ? BamGlo.Bauteil.Projektvollname : "";
        /// <inheritdoc cref="TBState.BetonIndex"/>
        public short BetonIndex
        {
            // Returns only the stored index; the derived strength lives on the global component.
            get => betonIndex;
            set
            {
                // The index is stored even when no global component exists; only the strength
                // update is skipped then.
                betonIndex = value;
                // Fck is recomputed from the project's design code on every assignment, including
                // during file reading, so loading overwrites the component's current strength.
                var b = BamGlo.Bauteil;
                if (b is not null)
                    b.Fck = BamGlo.Projekt.Baunorm.Fck(value);
            }
        }
        #endregion

        #region Methoden
        /// <summary>
        /// Kapselungsprophylaxe für <c>BN.NGB(iLage).Count</c>.<br/>
        /// Nicht nutzbar in Fällen wie: <br/>
        /// <c>=> IIf(BN.NGB(iLage) Is Nothing, 0, .NGB(iLage).Count)</c>.
        /// </summary>
        public int AnzahlNGB(int iLage) => this[iLage]?.Count ?? 0;
        /// <remarks/>
        internal NichtGrundBewehrung NGB(int iLage, Index index) => this[iLage] is not null && index < this[iLage].Count
                                                                    ? this[iLage][index]
                                                                    : null;

        /// <summary>
        /// Creates a layer only when its slot is null; an existing list and its entries stay
        /// untouched.
        /// </summary>
        public void InitializeLageWennNull(int iLage, int anzahlNGBs = 0)
        {
            if (this[iLage] is null)
                this[iLage] = new NichtGrundBewehrungEinerLage(anzahlNGBs);
        }
        #endregion

        #region _Dateien_
        /// <summary>
        /// Returns true on every path that completes; a truncated stream surfaces as an exception
        /// from BinaryReader, not as false.
        /// </summary>
        public bool Dateilesen(BinaryReader laufenderBinReader, float kennerOrVersionAusDatei)
        {
            // Example: version 10.5 goes to DateiLiesVers10, while 11.0 and above continue here.
            if (kennerOrVersionAusDatei < 11f)
                return DateiLiesVers10(laufenderBinReader);

            UebererforderlichHinausverlaengern = laufenderBinReader.ReadBoolean();
            // Strings are trimmed on reading, so surrounding whitespace is lost in a write/read
            // round trip.
            Bauteilvollname = laufenderBinReader.ReadString().Trim();
            Betonbez = laufenderBinReader.ReadString().Trim();
            BetonIndex = laufenderBinReader.ReadInt16();
            Glaetten = laufenderBinReader.ReadBoolean();
            // Both project names are read only to advance the stream; the static properties keep
            // reporting the global component's names.
            laufenderBinReader.ReadString().Trim(); // Projektvollname: Gibt es dann Sinn, wenn auch Zalbevel mehrere Projekte in sich aufnehmen lernt.
            laufenderBinReader.ReadString().Trim(); // Projektkurzname: Gibt es dann Sinn, wenn auch Zalbevel mehrere Projekte in sich aufnehmen lernt.

            // Layers 1 to 4 are read in order, each as a short count followed by that many
            // records.
            for (int iLage = 1; iLage < 5; iLage++)
            {
                var iLageAnzahl = laufenderBinReader.ReadInt16();
                for (int i = 0; i < iLageAnzahl; i++)
                {
                    // Field order must match Dateischreiben exactly: diameter, index of the
                    // element below, field count as byte, bar count as short, then the double
                    // distance.
                    var ngb = new NichtGrundBewehrung
                    {
                        Dmsr = laufenderBinReader.ReadSingle(),
                        IndexNgbDrunter = laufenderBinReader.ReadInt16(),
                        AnzGBFaecherVorRgasse = laufenderBinReader.ReadByte(),
                        AnzahlNGBstaebeInGB = laufenderBinReader.ReadInt16(),
                        AbstandZumGrundbewstab = kennerOrVersionAusDatei >= 12.16f ? laufenderBinReader.ReadDouble() : double.NaN,
                    };
                    var anzEcken = laufenderBinReader.ReadInt16();
                    if (iLageAnzahl > 0)
                    {
                        var ecken = new Punkt[anzEcken];
                        for (int j = 0; j < anzEcken; j++)
                            ecken[j] = BinaryWriterReader.ReadYX_DBL(laufenderBinReader);
                        ngb.Umriss = new(ecken, -1, Bool.No);

                        // Creates the list only if the slot is null; records are appended, so
                        // reading into an instance that already holds entries adds to them.
                        this[iLage] ??= [];
                        this[iLage].Add(ngb);
                    }
                    else // Lage NICHT angedient
                        this[iLage] = [];
                }
            }
            return true;
        }
        /// <summary>
        /// Reads the pre-11 layout, where several values no longer present in the class are read
        /// and dropped to keep the stream position aligned.
        /// </summary>
        public bool DateiLiesVers10(BinaryReader laufenderBinReader)
        {
            UebererforderlichHinausverlaengern = laufenderBinReader.ReadBoolean();
            Bauteilvollname = laufenderBinReader.ReadString().Trim();
            Betonbez = laufenderBinReader.ReadString().Trim();
            BetonIndex = laufenderBinReader.ReadInt16();
            Glaetten = laufenderBinReader.ReadBoolean();
            // These two shorts, the string after the project names, the following short and the
            // four floats have no field here and are consumed only to skip them.
            laufenderBinReader.ReadInt16();
            laufenderBinReader.ReadInt16();
            laufenderBinReader.ReadString().Trim(); // Projektvollname: Gibt es dann Sinn, wenn auch Zalbevel mehrere Projekte in sich aufnehmen lernt.
            laufenderBinReader.ReadString().Trim(); // Projektkurzname: Gibt es dann Sinn, wenn auch Zalbevel mehrere Projekte in sich aufnehmen lernt.
            laufenderBinReader.ReadString().Trim();
            laufenderBinReader.ReadInt16();
            for (int iLage = 1; iLage <= 4; iLage++)
                laufenderBinReader.ReadSingle();

            for (int iLage = 1; iLage <= 4; iLage++)
            {
                var iLageAnzahl = laufenderBinReader.ReadInt16();

                for (int i = 0; i < iLageAnzahl; i++)
                {
                    // This layout has no distance field, and the field count is stored as a short
                    // and narrowed to a byte by the cast.
                    var ngb = new NichtGrundBewehrung
                    {
                        Dmsr = laufenderBinReader.ReadSingle(),
                        IndexNgbDrunter = laufenderBinReader.ReadInt16(),
                        AnzGBFaecherVorRgasse = (byte)laufenderBinReader.ReadInt16(),
                        AnzahlNGBstaebeInGB = laufenderBinReader.ReadInt16()
                    };
                    var anzEcken = laufenderBinReader.ReadInt16();
                    if (iLageAnzahl > 0)
                    {
                        var ecken = new Punkt[anzEcken];

                        for (int j = 0; j < anzEcken; j++)
                        {
                            // The first integer becomes x and the second is passed ahead of it to
                            // the Punkt constructor.
                            var x = laufenderBinReader.ReadInt32();
                            ecken[j] = new(laufenderBinReader.ReadInt32(), x);
                        }
                        ngb.Umriss = new(ecken, -1, Bool.No);

                        this[iLage] ??= [];
                        this[iLage].Add(ngb);
                    }
                    else // Lage NICHT angedient
                        this[iLage] = [];
                }
            }
            return true;
        }
        /// <summary>
        /// Always writes the newer layout including the distance, which Dateilesen reads back only
        /// when the version passed to it is 12.16 or higher.
        /// </summary>
        public bool Dateischreiben(BinaryWriter binWriter)
        {
            binWriter.Write(UebererforderlichHinausverlaengern);
            binWriter.Write(Bauteilvollname.GetEmptyIfNull());
            binWriter.Write(Betonbez.GetEmptyIfNull());
            // Written as a short, matching ReadInt16 in both readers.
            binWriter.Write(BetonIndex);
            binWriter.Write(Glaetten);
            // Writes the global project names, not values of this instance, into the two slots the
            // readers discard.
            binWriter.Write(Projektvollname.GetEmptyIfNull());
            binWriter.Write(Projektbez.GetEmptyIfNull());
            for (int iLage = 1; iLage < 5; iLage++)
            {
                // A null layer is written as count 0 and reads back as a layer without records.
                var iLageAnzahl = this[iLage]?.Count ?? 0;
                binWriter.Write((short)iLageAnzahl);
                for (int i = 0; i < iLageAnzahl; i++)
                {
                    var NGB = this[iLage][i];
                    binWriter.Write(NGB.Dmsr);
                    binWriter.Write(NGB.IndexNgbDrunter);
                    binWriter.Write(NGB.AnzGBFaecherVorRgasse);
                    binWriter.Write(NGB.AnzahlNGBstaebeInGB);
                    binWriter.Write(NGB.AbstandZumGrundbewstab);
                    // The count is derived from the outline's node array, so it matches the number
                    // of coordinate pairs the loop below writes.
                    binWriter.Write(NGB.AnzEcken); // short
                    for (int j = 0; j < NGB.Umriss.Knoten.Length; j++)
                        BinaryWriterReader.WriteYX_DBL(binWriter, in NGB.Umriss.Knoten[j]);
                }
            }
            return true;
        }
        #endregion
    }
}
