/*
 * Holds the four base reinforcement layers of a plate, numbered 1 to 4, together with the upper
 * and lower vibrator gap positions, and reads and writes them in binary form. The constructors
 * build either default or uniform layers, or fill the layers by reading one of three file layouts,
 * chosen by the caller or by a version number. Queries such as the install-order index, the
 * Ganzaussen state and the layer height inside the plate combine a layer with its cross-direction
 * partner through BamLage helpers. Unit conversion scales every layer and both gap positions
 * together. DateiSchreibe writes the same fields, in the same order, that Dateilesen reads for
 * version 11.2 and later.
 */
using DocumentFormat.OpenXml.Drawing.Charts;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Melmeren
{
    /// <summary>
    /// Bewehrungsstäbe auf der Unter- und Oberseite der Platte,
    /// parallel und quer zum Aufwalzungsrichtung.
    /// Nicht änderbar: L1x.od.2 (allerunterste quer), L1x.od.3 (allererste oben), L1x.od.1, L4x.id.1, L4x.id.2, L4x.id.3 sind immer gleich
    /// </summary>
    public sealed class BamGrundbewehrungen
        : Lagen<BamLageGrundbewParams>
    {
        /// <summary>
        /// Position d. Rüttelgasse oberseitig bzw. unterseitig
        /// </summary>
        public float    RuettelgasseOben,
                        RuettelgasseUnten;


        /// <param name="byteArr"></param>
        /// <param name="iByt">INOUT: Z.Zt.d.Aufrufs der zuletzt beschriebene Wert; Z.Zt.d.Return: Der nächste Wert nach dem letztbeschriebenen.</param>
        internal BamGrundbewehrungen(byte[] byteArr, ref int iByt) : this()
            => DateiLiesVers9(byteArr, ref iByt);
        
        /// <summary>
        /// Versions below 11 use the fixed version 10 layout. Every later version goes through
        /// Dateilesen, which branches again at 11.1 and 11.2.
        /// </summary>
        public BamGrundbewehrungen(BinaryReader laufenderBinReader, float version)
            : this()
        {
            if (version < 11)
                DateiLiesVers10(ref laufenderBinReader);
            else
                Dateilesen(laufenderBinReader, version);
        }

        /// <summary>
        /// Layers get only their number and a NaN spacing. The upper vibrator gap starts at the
        /// ideal vibrator bottle diameter and the lower one at 0.
        /// </summary>
        public BamGrundbewehrungen()
            : base(false)
        {
            Container5 = [null,   //da Start bei L1, damit lage mit Ganzaussen nicht auf 0 sondern am ende ist
                    new(1, double.NaN),
                    new(2, double.NaN),
                    new(3, double.NaN),
                    new(4, double.NaN)];
            RuettelgasseOben = Innenruettler.Flaschendmsr.Ideal;
            RuettelgasseUnten = 0;
        }

        /// <summary>
        /// All four layers get the same diameter, spacing and lap setting and differ only in their
        /// direction code TX, TY, BX or BY.
        /// </summary>
        public BamGrundbewehrungen(float stabdmsr, double achsabstand, (bool blockweise, int mindestens) stoss)
            : base(false)
        {
            Container5 = [null,   //da Start bei L1, damit lage mit Ganzaussen nicht auf 0 sondern am ende ist
                    new(stabdmsr, Lage2CharsEN.TX, achsabstand, Bool3states.Contra, stoss),
                    new(stabdmsr, Lage2CharsEN.TY, achsabstand, Bool3states.Contra, stoss),
                    new(stabdmsr, Lage2CharsEN.BX, achsabstand, Bool3states.Contra, stoss),
                    new(stabdmsr, Lage2CharsEN.BY, achsabstand, Bool3states.Contra, stoss)];
            RuettelgasseOben = Innenruettler.Flaschendmsr.Ideal;
            RuettelgasseUnten = 0;
        }

        /// <summary>
        /// The parameterless constructor first builds fresh layers, which are then replaced by the
        /// cloned Container5. The two gap floats are value copies.
        /// </summary>
        public BamGrundbewehrungen Clone() => new()
        {
            Container5 = BamGrundbewExts.Cloned(this.Container5),
            RuettelgasseOben = RuettelgasseOben,
            RuettelgasseUnten = RuettelgasseUnten
        };

        public float Ruettelgasse(int iLage)
        {
            // BamLage.IsOben decides which of the two gap values applies to the layer.
            if (BamLage.IsOben(iLage))
                return RuettelgasseOben;
            else
                return RuettelgasseUnten;
        }
        
        
        /// <returns>Wie in aufgerufener Methode, s.d.</returns>
        internal InlineSammlung4<float> LagenStabdmsrn()
        {
            InlineSammlung4<float> ructure = new();
            // Diameters are collected in layer order 1 to 4, so slot 0 of the result is layer 1.
            float[] ori = [ this[1].Dmsr, this[2].Dmsr,  this[3].Dmsr,  this[4].Dmsr ];
            ructure.WerteSetzen<float>(ori);
            return ructure;
        }

        public byte Einbaureihenfolge(int iLage)
        {
            // Slot 0 is null, so it passes false for Ganzaussen. An index at or beyond Length is
            // returned unchanged as its own install order.
            return iLage < this.Length
                ? BamLage.Einbau.Index(iLage, this[iLage] != null && this[iLage].Ganzaussen)
                : (byte)iLage;
        }

        public Bool3states Ganzaussen(int iLage)
        {
            // A missing layer gives Undef instead of throwing.
            if (this[iLage] != null)
                return this[iLage].Ganzaussen.ToBool3states();
            return Bool3states.Undef;
        }

        public void SetzeGanzaussen(bool ganzaussenILage1,
                                    bool ganzaussenILage3)
        {
            // The flags are used in order, one for each odd layer index: the first for layer 1 and
            // the second for layer 3.
            ReadOnlySpan<bool> ganzaussen = [ganzaussenILage1, ganzaussenILage3];
            int indexGanzaussen = 0;
            for (int iLage = 1; iLage < this.Length; iLage += 2)
            {
                // The cross-direction layer is passed by ref so SetGanzaussen can change it
                // together with the layer it belongs to.
                BamLageGrundbewParams querLagepar = this[BamLage.QuerRichtung(iLage)],
                                      gleichLagepar = this[iLage];
                gleichLagepar.SetGanzaussen(ganzaussen[indexGanzaussen++], ref querLagepar);
            }
        }
        
        /// <summary>
        /// Platte = Gesamteinbauhöhe - 2 * Schwerpunktsüberdeckung
        /// </summary>
        /// <param name="statischeHoehe">Scheh_i</param>
        /// <returns>Hplatte_i</returns>
        internal float LagenhoeheInPlatte(int iLage,
                                          PlattenbezogenesMasz<float, float> mitBezugsbetondeckung,
                                          out float statischeHoehe)
        {
            // The install-order index depends on whether this layer is Ganzaussen. The cross
            // layer's diameter is passed on as well, and BamBauteil does the height arithmetic.
            BamLageGrundbewParams lage = this[iLage];
            float querDmsr = this[BamLage.QuerRichtung(iLage)].Dmsr;
            return BamBauteil.LagenhoeheInPlatte(einbaulageindex: BamLage.Einbau.Index(iLage, lage.Ganzaussen),
                                                 mitBezugsbetondeckung: mitBezugsbetondeckung,
                                                 stabdmsr: lage.Dmsr,
                                                 stabdmsrQuerricht: querDmsr,
                                                 statischeHoehe: out statischeHoehe);
        }

        public void EinheitenUmrechnen(MehrpraezisionsZahl<double, float> faktor)
        {
            // Starts at 1 because slot 0 holds no layer. Each call multiplies again, so converting
            // twice compounds the factor.
            for (int i = 1; i < 5; i++)
                this[i].EinheitenUmrechnen(faktor);
            RuettelgasseOben *= faktor;
            RuettelgasseUnten *= faktor;
        }

        public Aufgabenbericht ValidateDurchmesser(int iLage)
        {
            // The layer index is cast straight to LageDE, so that enum's values are taken to equal
            // the layer numbers 1 to 4.
            return this[iLage].ValidateStabdmsr(lage: (LageDE)iLage, bzglMelmerenDmsrgrenze: true);
        }
        public Aufgabenbericht ValidateAbstand(int iLage)
        {
            return this[iLage].ValidateAbstand(lage: (LageDE)iLage);
        }

        private string TextGrundbew(int iLage)
            => this[iLage].ToStringEN(BamSprache.Uebersetzung(ID._849_Grundbewehrung) + ": ");

        public List<Aufgabenbericht> Validate()
        {
            // Capacity 8 is two reports, diameter and then spacing, for each of the four layers,
            // added in layer order.
            List<Aufgabenbericht> auftraege = new(8);
            for (int iLage = 1; iLage < 5; iLage++)
            {
                auftraege.Add(this.ValidateDurchmesser(iLage));
                auftraege.Add(this.ValidateAbstand(iLage));
            }

            return auftraege;
        }

        public bool DateiLiesVers9(byte[] byteArr, ref int iByt)
        {
            try
            {
                // Per layer the layout is an Int16 bar size (2 bytes) and an Int32 spacing (4
                // bytes), then two Int32 gap values. That makes 4 × 6 + 8 = 32 bytes, so a start
                // at iByt 10 ends at 42.
                BamGlo.Einsatzmgr.SchreibeLog("D", "BamGrundbewehrungen", "Dateilesen", "Eingang".AsSpan());

                for (int iLage = 1; iLage < 5; iLage++)
                {
                    this[iLage].Stabgroesse = new(BitConverter.ToInt16(byteArr, iByt));
                    iByt += 2;
                    this[iLage].Stababstand = (Verlegeabstand)(double)BitConverter.ToInt32(byteArr, iByt);
                    iByt += 4;
                }

                this.RuettelgasseOben = BitConverter.ToInt32(byteArr, iByt);
                iByt += 4;
                this.RuettelgasseUnten = BitConverter.ToInt32(byteArr, iByt);
                iByt += 4;

                BamGlo.Einsatzmgr.SchreibeLog("D", "BamGrundbewehrungen", "Dateilesen", "Ausgang".AsSpan());
            }
            catch (Exception ex)
            {
                // On failure the values reached so far are logged and iByt stays where reading
                // stopped. The method still returns true, so a failure shows only in the log.
                BamGlo.Einsatzmgr.SchreibeLog("F", "BamGrundbewehrungen", "Dateilesen", ex.Message.AsSpan());
                for (int iLage = 1; iLage < 5; iLage++)
                {
                    BamGlo.Einsatzmgr.SchreibeLog("F", "BamGrundbewehrungen", "DateiLiesVers9", $"{nameof(BamLageGrundbewParams.Dmsr)}[{iLage}] = {this[iLage].Dmsr}".AsSpan());
                    BamGlo.Einsatzmgr.SchreibeLog("F", "BamGrundbewehrungen", "DateiLiesVers9", $"{nameof(BamLageGrundbewParams.Stababstand)}[{iLage}] = {this[iLage].Stababstand}".AsSpan());
                }
                BamGlo.Einsatzmgr.SchreibeLog("F", "BamGrundbewehrungen", "DateiLiesVers9", $"{nameof(this.RuettelgasseOben)} = {RuettelgasseOben}".AsSpan());
                BamGlo.Einsatzmgr.SchreibeLog("F", "BamGrundbewehrungen", "DateiLiesVers9", $"{nameof(this.RuettelgasseUnten)} = {RuettelgasseUnten}".AsSpan());
            }

            return true;
        }
        
        internal bool Dateilesen(BinaryReader laufenderBinReader, float version)
        {
            try
            {
                // Starts as null and is passed by ref, so SetGanzaussen can carry a layer over
                // from one pass to the next.
                BamLageGrundbewParams? lastLagepar = null;
                for (int iLage = 1; iLage < 5; iLage++)
                {
                    BamLageGrundbewParams lp = this[iLage];
                    lp.Stabgroesse = new(laufenderBinReader.ReadSingle());
                    // Spacing is a 4-byte single before version 11.2 and an 8-byte double from
                    // then on.
                    lp.Stababstand = (Verlegeabstand)(version < 11.2f ?
                        laufenderBinReader.ReadSingle()
                        : laufenderBinReader.ReadDouble());
                    // Height is a 4-byte single before version 11.1 and an 8-byte double from then
                    // on. For version 11.2 and later each layer takes 4 + 8 + 8 + 1 + 4 + 1 = 26
                    // bytes, so the whole block is 4 × 26 + 8 = 112 bytes.
                    lp.Hoehe = version < 11.1f ?
                        laufenderBinReader.ReadSingle()
                        : laufenderBinReader.ReadDouble();
                    lp.SetGanzaussen(laufenderBinReader.ReadBoolean(), ref lastLagepar);
                    // Lap length is stored as a single value followed by one boolean byte.
                    lp.Stosslaenge = new(laufenderBinReader.ReadSingle(), laufenderBinReader.ReadBoolean());
                }

                RuettelgasseOben = laufenderBinReader.ReadSingle();
                RuettelgasseUnten = laufenderBinReader.ReadSingle();
            }
             catch (Exception ex)
            {
                // The exception is swallowed after logging, and the reader position stays wherever
                // reading stopped.
                BamGlo.Einsatzmgr.SchreibeLog("F", "BamGrundbewehrungen", "Dateilesen", ex.Message.AsSpan());
                for (int iLage = 1; iLage < 5; iLage++)
                {
                    BamGlo.Einsatzmgr.SchreibeLog("F", "BamGrundbewehrungen", "Dateilesen", $"{nameof(BamLageGrundbewParams.Dmsr)}[{iLage}] = {this[iLage].Dmsr}".AsSpan());
                    BamGlo.Einsatzmgr.SchreibeLog("F", "BamGrundbewehrungen", "Dateilesen", $"{nameof(BamLageGrundbewParams.Stababstand)}[{iLage}] = {this[iLage].Stababstand}".AsSpan());
                }
                BamGlo.Einsatzmgr.SchreibeLog("F", "BamGrundbewehrungen", "Dateilesen", $"{nameof(this.RuettelgasseOben)} = {RuettelgasseOben}".AsSpan());
                BamGlo.Einsatzmgr.SchreibeLog("F", "BamGrundbewehrungen", "Dateilesen", $"{nameof(this.RuettelgasseUnten)} = {RuettelgasseUnten}".AsSpan());
            }

            return true;
        }
        internal bool DateiLiesVers10(ref BinaryReader binReader)
        {
            try
            {
                for (int iLage = 1; iLage < 5; iLage++)
                {
                    // Per layer: single bar size, Int32 spacing and single height, 12 bytes each.
                    // Two Int32 gap values follow, 56 bytes in all.
                    this[iLage].Stabgroesse = new(binReader.ReadSingle());
                    this[iLage].Stababstand = (Verlegeabstand)(double)binReader.ReadInt32();
                    this[iLage].Hoehe = binReader.ReadSingle();
                }

                RuettelgasseOben = binReader.ReadInt32();
                RuettelgasseUnten = binReader.ReadInt32();
            }
            catch (Exception ex)
            {
                // Like the other readers, it logs the partly filled values and still returns true.
                BamGlo.Einsatzmgr.SchreibeLog("F", "BamGrundbewehrungen", "DateiLiesVers10", ex.Message.AsSpan());
                for (int iLage = 1; iLage < 5; iLage++)
                {
                    BamGlo.Einsatzmgr.SchreibeLog("F", "BamGrundbewehrungen", "DateiLiesVers10", $"{nameof(BamLageGrundbewParams.Dmsr)}[{iLage}] = {this[iLage].Dmsr}".AsSpan());
                    BamGlo.Einsatzmgr.SchreibeLog("F", "BamGrundbewehrungen", "DateiLiesVers10", $"{nameof(BamLageGrundbewParams.Stababstand)}[{iLage}] = {this[iLage].Stababstand}".AsSpan());
                }
                BamGlo.Einsatzmgr.SchreibeLog("F", "BamGrundbewehrungen", "DateiLiesVers10", $"{nameof(this.RuettelgasseOben)} = {RuettelgasseOben}".AsSpan());
                BamGlo.Einsatzmgr.SchreibeLog("F", "BamGrundbewehrungen", "DateiLiesVers10", $"{nameof(this.RuettelgasseUnten)} = {RuettelgasseUnten}".AsSpan());
            }
            return true;
        }

        internal bool DateiSchreibe(BinaryWriter binWriter)
        {
            // Field order and widths have to stay in step with Dateilesen's branch for version
            // 11.2 and later. Changing one without the other shifts every value read after the
            // change.
            for (int iLage = 1; iLage < 5; iLage++)
            {
                BamLageGrundbewParams lp = this[iLage];
                binWriter.Write(lp.Dmsr);
                // Spacing is always written as a double, which only the 11.2 and later read path
                // expects.
                binWriter.Write((double)lp.Stababstand);
                binWriter.Write(lp.Hoehe);
                binWriter.Write(lp.Ganzaussen);
                binWriter.Write(lp.Stosslaenge.Wert);
                binWriter.Write(lp.Stosslaenge.NachBerechnung);
            }

            // The gap positions are written as floats after all four layers, matching the two
            // final ReadSingle calls.
            binWriter.Write(RuettelgasseOben);
            binWriter.Write(RuettelgasseUnten);

            return true;
        }
    }
}
