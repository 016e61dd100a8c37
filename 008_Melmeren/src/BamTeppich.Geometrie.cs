using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using System.Security.Policy;
using System.Xml.Linq;
using System.Linq.Expressions;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
#if NET
using DocumentFormat.OpenXml;
using System.Runtime.Intrinsics;
using DocumentFormat.OpenXml.Bibliography;
using static System.Net.Mime.MediaTypeNames;
using System.Net.WebSockets;
using Microsoft.CodeAnalysis;
#else
using System.Windows.Media.Media3D;
#endif

namespace Melmeren
{
    public sealed partial class BamTeppich : ATeppichdaten, ICloneable<BamTeppich>
    {
        #region Einstiegspunkte*********************************************************************************************************************************
        public void StabgruppeAppend(BamStabgruppe sg)
        {
            if (sg.LaengsmaxQmin == sg.LaengsmaxQmax) sg.SchenkelformLmax = TrapezSchenkelform.Flach;
            else sg.SchenkelformLmax = TrapezSchenkelform.Schraeg;

            if (sg.LaengsminQmin == sg.LaengsminQmax) sg.SchenkelformLmin = TrapezSchenkelform.Flach;
            else sg.SchenkelformLmin = TrapezSchenkelform.Schraeg;

            Stabgruppen.Add(sg);
        }

        private void SetStabgruppeInklination_AlteVersionTo11()
        {
            double in_ = 0.0;
            if (NennstabrichtungGR == Hauptrichtung.XSI)
            {
                if (PlusRichtung) in_ = 3 * Math.PI / 2;
                else in_ = Math.PI / 2;
            }
            else if (PlusRichtung) in_ = Math.PI;
            for (int s = 0; s < Stabgruppen.Count; s++)  Stabgruppen[s].QuerrichtungsInklination= in_;
        }
        #endregion

        #region Orientierung/Koordinatensysteme
        /// <summary>
        /// Gibt die Orientierung dieser Bündel im lokale Teppichkoordinatensystem LTKS, dass von der Stabrichtung festgelegt wird an
        ///  (Rotation in grad um die z - Achse), um den Rolloutraum in die x - y - Ebene zu legen).
        /// </summary>
        internal short OrientierungsgradLTKoordSys()
        {
            switch (NennstabrichtungGR)
            {
                case Hauptrichtung.XSI:
                    if (PlusRichtung) return 180;
                    else if (!PlusRichtung) return 0;
                    break;

                case Hauptrichtung.ETA:
                    if (!PlusRichtung) break;
                    return 180;
            }
            return 0;
        }
        #endregion

        #region Richtungsgetter
        internal QuadrantenwinkelGrad OrientierungKoordSysMaschine()
        {
             return (QuadrantenwinkelGrad)(270 - OrientierungsgradLTKoordSys());
        }
        [Anwendungskontext("Objekt")]
        public CoordinateBasis KoordinatensystemImObjektraum()
        {
            Einheitsvektor StabrichtungInObjGKS = new((sbyte)Enum_.Negiert(Logikstatus_.Sign(PlusRichtung, Vorzeichen.Negativ)), 0, true);
            if (NennstabrichtungGR == Hauptrichtung.XSI) StabrichtungInObjGKS = StabrichtungInObjGKS.KoordGetauscht();
            return new CoordinateBasis(StabrichtungInObjGKS, false);
        }
        internal List<Punkt> GlobalKnotenStabgrpn()
        {
            List<Punkt> list = new List<Punkt>(AnzahlStabgruppen * 4);
            foreach (BamStabgruppe gt in Stabgruppen) list.AddRange(gt.Knoten());
            return list;
        }

        private static Einheitsvektor OrthoRolloutrichtung(Hauptrichtung orthoRichtung, bool plus)
        {
            return orthoRichtung switch
            {
                Hauptrichtung.XSI when plus => new(0, 1, true),
                Hauptrichtung.XSI when !plus => new(0, -1, true),
                Hauptrichtung.ETA when plus => new(1, 0, true),
                _ => new(-1, 0, true),
            };
        }
        /// <summary>Quasigetter-Methode</summary>
        internal Koordinatenbewegung RollRichtung()
        {
            if (!PlusRichtung) return Koordinatenbewegung.Ab;
            return Koordinatenbewegung.Auf;
        }

        /// <remarks>Geradenrichtung bezieht sich selbstverständlich immer auf die nachfolgende und nicht auch die eben verlassene Gerade!</remarks>
        internal static Koordinatenbewegung RandRichtVonRecht(double yyr, double yyl, ushort geradeToleranz = 0)
        {
            if (Math.Abs(yyr - yyl) <= geradeToleranz) return Koordinatenbewegung.Konstante;
            if (yyr < yyl) return Koordinatenbewegung.Auf;
            return Koordinatenbewegung.Ab;
        }
        #endregion

        #region Stäbe allgemein ******************************************************************************************************************
        public OrthoStab[] Randstaebe(int iGrp)
        {
            BamStabgruppe s = Stabgruppen[iGrp];
            int ri = iGrp;
            bool staenderlaengsErsterStabrpnStehend = NennstabrichtungGR == Hauptrichtung.ETA;
            OrthoStab[] ret = new OrthoStab[s.Stabanzahl > 1 ? 2 : 1];
            if (ret.Length > 1) ret[1] = new OrthoStab(s.Dmsr, s.Quermax, s.LaengsmaxQmax, s.LaengsminQmax, staenderlaengsErsterStabrpnStehend, ri, -1, s.Stabanzahl - 1, false);
            ret[0] = new OrthoStab(s.Dmsr, s.Quermin, s.LaengsmaxQmin, s.LaengsminQmin, staenderlaengsErsterStabrpnStehend, ri, -1, (short)0, false);
            return ret;
        }

        /// <summary>Nur bis zu zwei Stäbe, die mit der Achsrichtung verlaufen - 
        /// bzgl. des LOKALEN KOORDINATENSYSTEMS (ursprünglich KoordGecheckt).
        /// (Teppich)Querrichtung korreliert im "Global Koordinatensystem" (teppichweit) dabei NICHT zwingend mit xy-Achsen</summary>
        public OrthoStab[] RandstaebeImLTKS()
        {
            return BamStabgruppe_.RandStaebeLSKS(Stabgruppen);
        }

        internal List<Polygon> StabgruppenPolygone(short ausnahmeGrpPos = -1)
        {
            List<Polygon> rt = new List<Polygon>(Stabgruppen.Count - (ausnahmeGrpPos == -1 ? 0 : 1));
            for (int i = 0; i < Stabgruppen.Count; i++)
            {
                if (i == ausnahmeGrpPos) continue;
                rt.Add(new Polygon(Stabgruppen[i].Knoten(), i));
            }
            return rt;
        }
        #endregion

        #region Allgemeine Eigenschaften ******************************************************************************************************
        internal BamStabgruppe[] SelectStabgruppen(Span<int> grpIndexe)
        {

            return Stabgruppen.AsReadOnlySpan().Select(grpIndexe.AsIndexSpan());
        }

        public OrientRechteck Rahmen() => new OrientRechteck(in Ort, Stabgruppen.Querumfang(), Stabgruppen.AsSpan().Laengsmaszegrenzen().Laenge(), Stabgruppen[0].QuerrichtungsInklination);

        internal static Linie ErsteAusgerollteRahmenKante(InlineArray4<Punkt> knoten, int id = -1) => new(in knoten[1], in knoten[2], id);
        internal static Linie ErsteAusgerollteRahmenKante(Punkt[] knoten, int id = -1) => new(in knoten[1], in knoten[2], id);
        internal static Linie ErsteAusgerollteRahmenKante(Linie[] kanten) => kanten[1];
        /// <summary>
        /// Liefert die erste Rollkante im Gesamtkoordinatensystem.
        /// </summary>
        public Linie ErsteAusgerollteRahmenKante(int id = -1) => ErsteAusgerollteRahmenKante(Rahmen().Knoten(), id);

        public Linie[] RandlinienInGKS(byte dezimal = 15)
        {
            if (Stabgruppen.Count == 0) return Array.Empty<Linie>();
            Linie[] linien = new Linie[BamStabgruppe_.AnzahlRandstaebe(Stabgruppen)];
            Matrix4x4 drehmatrix = Matrix4x4.DrehmatrixUm(Raumachse.z, Stabgruppen[0].QuerrichtungsInklination, winkelInRad: true, Ort.ToPunkt3D(0));
            int zaehl = 0;
            foreach (BamStabgruppe s in Stabgruppen)
            {
                linien[zaehl++] = s.Stabachse(0, in drehmatrix, dezimal);
                if (s.Stabanzahl > 1) linien[zaehl++] = s.Stabachse(((short)(s.Stabanzahl - 1)), in drehmatrix, dezimal);
            }
            return linien;
        }

        internal LinienParallelitaet[] RandlinienGKS(byte dezimal = 15)
        {
            if (Stabgruppen.Count == 0) return Array.Empty<LinienParallelitaet>();
            LinienParallelitaet[] linien = new LinienParallelitaet[BamStabgruppe_.AnzahlRandstaebe(Stabgruppen)];
            Matrix4x4 drehmatrix = Matrix4x4.DrehmatrixUm(Raumachse.z, Stabgruppen[0].QuerrichtungsInklination, winkelInRad: true, Ort.ToPunkt3D(0));
            int zaehl = 0;
            foreach (BamStabgruppe s in Stabgruppen)
            {
                var staab = s.Stabachse(0, in drehmatrix);
                linien[zaehl++] = new LinienParallelitaet(in staab, staab.ParallelitaetIndex(dezimal));
                if (s.Stabanzahl > 1)
                {
                    staab = s.Stabachse(((short)(s.Stabanzahl - 1)), in drehmatrix);
                    linien[zaehl++] = new LinienParallelitaet(in staab, staab.ParallelitaetIndex(dezimal));
                }
            }
            return linien;
        }

        /// <summary>
        /// Quasi-<see cref="Punkt.this[Hauptrichtung]"/>, aber auf dessen Laengsrichtungsebene der Laengsmaszbereich des <see cref="BamTeppich"/> bezogen wird.
        /// </summary>
        /// <param name="inStabricht">true = in Staberstreckngsrichtg, false = im LTS. Bzw. true = [an] Orts-Achse im Objektraum.</param>
        /// <remarks>Kleinstes Quermaszelement(Ort) implizierend an der Orts-Achse im Objektraum.</remarks>
        internal Range Bereich(bool inStabricht)
        {
            if (inStabricht)
            {
                if (PlusRichtung)
                    return NennstabrichtungGR == Hauptrichtung.XSI ? new(Ort.X - Breite(), Ort.X) : new(Ort.Y - Breite(), Ort.Y);
                else return NennstabrichtungGR == Hauptrichtung.XSI ? new(Ort.X, Ort.X + Breite()) : new(Ort.Y, Ort.Y + Breite());
            }
            else
            {
                if (PlusRichtung)
                    return NennstabrichtungGR == Hauptrichtung.XSI ? new(Ort.Y - Laenge(), Ort.Y) : new(Ort.X - Laenge(), Ort.X);
                else return NennstabrichtungGR == Hauptrichtung.XSI ? new(Ort.Y, Ort.Y + Laenge()) : new(Ort.X, Ort.X + Laenge());
            }
        }

        #endregion

        #region Positionierung *******************************************************************************************************************
        internal (Vektor staberstreckungsrichtung, Vektor querrichtung) Positionierungsdaten(bool pxmlOrt)
        {
            return Stabgruppen.Count > 0 ? Stabgruppen[0].Positionierungsdaten(pxmlOrt) : default;
        }
        
        public static Vektor3D[] OrthoEinheitsVektorTEC(Hauptrichtung richtung, bool plus) => richtung switch
        {
            Hauptrichtung.XSI => plus ? new Vektor3D[] { new(0, -1, 0), new(-1, 0, 0) } : new Vektor3D[] { new(0, 1, 0), new(1, 0, 0) },
            Hauptrichtung.ETA => plus ? new Vektor3D[] { new(-1, 0, 0), new(0, -1, 0) } : new Vektor3D[] { new(1, 0, 0), new(0, 1, 0) },
            _ => Array.Empty<Vektor3D>()
        };

        public Bewehrungsplatzierung PlacementTEC()
        {
            (Vektor stabrichtung, Vektor querrichtung) = Positionierungsdaten(false);
            var stab3D = stabrichtung.ToVektor3D();
            Vektor3D quer3D = querrichtung.ToVektor3D();
            Ebenenneigung<float> ebenenKippung = BamGlo.Bauteil.Ebenendaten(ILage, out var lagenhoeheBew, false);
            Bewehrungsplatzierung rtl = new Bewehrungsplatzierung(new Punkt3D(Ort.X, Ort.Y, lagenhoeheBew), stab3D, quer3D);
            if (!ebenenKippung.IsDefaultOrHasNaN() && ebenenKippung.Herausebenenwinkelnfolge() != default(Vector64<float>))
            {
                rtl = rtl.XYebeneGedrehtNach(ebenenKippung, Aussenmasze());
            }
            return rtl;
        }
        #endregion

        #region Verbandspunkte *******************************************************************************************************************

        /// <summary>
        /// Liefert den Punkt des Teppichs mit dem kleinsten <see cref="Hauptrichtung.XSI"/>- bzw. <see cref="Hauptrichtung.ETA"/>-Koordinatenwert.
        /// Dieser Punkt muss grds. NICHT mit der Positions-Referenzpunkt übereinstimmen.
        /// </summary>
        internal Punkt LokalerOrt()
        {
            var (min_StabrichtMasz, max_StabrichtMasz) = Stabgruppen.AsSpan().MinMaszegrenzen();
            return NennstabrichtungGR == Hauptrichtung.ETA ? new(min_StabrichtMasz, max_StabrichtMasz) : new(max_StabrichtMasz, min_StabrichtMasz);
        }

        /// <summary>Ortpunkt: kleinstes Quermaszelement der Stabgruppe und kleinstes Längsmaszelement der Stabgruppe auf Längsrichtungsebene des <see cref="BamTeppich"/> bezogen.</summary>
        internal Punkt OrtImLTKS() => new Punkt(Stabgruppen.MindestQuer(), Stabgruppen.MindestLaengs(false));

        internal Punkt OrtUmgekehrterRollrichtung(in Optional<Punkt> rahmenmitteGKS = default)
            => Ort.Gedreht(Math.PI, false, rahmenmitteGKS.HasValue ? rahmenmitteGKS.Value : Rahmen().Mitte());

        internal Punkt LokaleMitte() => Stabgruppen.Rahmen().Mitte();

        internal Punkt Mitte()=> Rahmen().Mittelpunkt(); 
        
        internal Punkt3D Mitte(double z) =>Mitte().ToPunkt3D(z);
        #endregion

        #region Migration ************************************************************************************************************************

        /// <summary>Methode hat nur Relevanz bei Querstaeben bzw Detaildaten im LSKS.</summary>
        public void OrtVers10ToVers11()
        {
            if (NennstabrichtungGR != Hauptrichtung.XSI) return;
            // konvertieren der "alten Daten" (bevor der Ort immer links neben den Staben gelegt wurde)
            double delta = Breite();
            BamStabgruppe_.LaengsUrsprungsseiteWechseln_Alt(Stabgruppen, delta);
            Ort = new Punkt(PlusRichtung ? Ort.X - delta : Ort.X + delta, Ort.Y);
        }

        public void Version10To11()
        {
            OrtVers10ToVers11();
            SetStabgruppeInklination_AlteVersionTo11();
            if (NennstabrichtungGR == Hauptrichtung.XSI) Bandoffset0 = new Bandoffset(this.UeberstandAmAnderenEnde(), false);
        }
        public void Version9To11() => SetStabgruppeInklination_AlteVersionTo11();
        #endregion

        #region BAM-Historie *********************************************************************************************************************
        #region Positionierung **********************************************

        #region (Ur)-BAM *****************************************************
        internal Punkt3D Ort3D(bool pxml, in Vektor3D stabrichtTEC)
        {
            if(!pxml)  return new Punkt3D(Ort.X, Ort.Y, BamGlo.Bauteil.LagenhoeheGrundBew(ILage, true));
            return new Punkt3D(Ort.X, Ort.Y, BamGlo.Bauteil.LagenhoeheGrundBew(ILage, true)).NaechsterInEinheitsrichtung(in stabrichtTEC, Breite());      
        }

        #endregion
        #region OSPag *********************************************************
        public Span<float> Bandlagen(Span<float> puffer,  int bandanzahl = -1)
        {
            if (!Anzahl<int>.IsValid(bandanzahl)) bandanzahl = BandAnzahl();
            puffer.Range(Bandoffset0, bandanzahl, Bandabstand);
            return bandanzahl > puffer.Length ? puffer : puffer[..bandanzahl];
        }
        internal float Bandlage(Index bandIndex, float defaultreturn = float.NaN)
        { 
            if (bandIndex.Ungueltig((int)BamGlo.Einstell.BamMaschine.MaxBandanzahl)) return defaultreturn;
            float masz = Bandoffset0;
            while (masz < 0) masz += Bandabstand;
            while (masz > Bandabstand) masz -= Bandabstand;
            return masz + bandIndex.Value * Bandabstand;
        }

        internal float NxtBandlageAmOrNach(double masz) => (float)(Bandoffset0 + (float)(Bandabstand * Math.Ceiling(Math.Max(masz - Bandoffset0, 0) / Bandabstand)));
        internal float NxtBandlageAmOrVor(double masz) => (float)(Bandoffset0 + (float)(Bandabstand * Math.Floor(Math.Max(masz - Bandoffset0, 0) / Bandabstand)));
        #endregion

        #endregion

        #region Verband ******************************************************************
        public unsafe OrthoBand[] GetBands(Span<OrthoStab> staebe, bool setBands = true, bool staebeBereitsSortiert = false, bool stabendeBandoffsetEinfuegen = false, (float, bool) bandOffset1 = default)
        {
            if (staebe.IsNullOrEmpty())
            {
                staebe = GetStaebe();
                staebeBereitsSortiert = false;
            }
            if (!staebeBereitsSortiert) staebe.Sort(OrthoLinie.QuerComparison);
            return GetBands(&GetBandline, staebe, setBands, stabendeBandoffsetEinfuegen, bandOffset1);
        }

        public unsafe OrthoBand[] GetBandsImLTKS(Span<OrthoStab> staebe, bool setBands = true, bool staebeBereitsSortiert = false, bool stabendeBandoffsetEinfuegen = false, (float, bool) bandOffset1 = default)
        {
            if (staebe.IsEmpty)
            {
                staebe = GetStaebeImLTKS();
                staebeBereitsSortiert = false;
            }
            if (!staebeBereitsSortiert) staebe.Sort(OrthoLinie.QuerComparison);
            return GetBands(&GetBandLineImLTKS, staebe, setBands, stabendeBandoffsetEinfuegen, bandOffset1);
        }

        #endregion

        #region Baender******************************************************************
        public unsafe Band[] GetBaender(OrthoStab[] staebe_QuerSortiert = null, bool setBands = true, (float, bool) bandOffset1 = default, bool stabendeBandoffsetEinfuegen = false)
        {
            if (staebe_QuerSortiert == null)
            {
                staebe_QuerSortiert = GetStaebe(out _, out _);
                staebe_QuerSortiert.Sort(OrthoLinie.QuerComparison);
            }
            return GetBaender(&GetBandAxis, staebe_QuerSortiert, setBands, bandOffset1, stabendeBandoffsetEinfuegen);
        }

        public unsafe Band[] GetBaenderImLTKS(OrthoStab[] staebe_QuerSortiert = null, bool setBands = true, (float, bool) bandOffset1 = default, bool stabendeBandoffsetEinfuegen = false)
        {
            if (staebe_QuerSortiert == null)
            {
                staebe_QuerSortiert = GetStaebeImLTKS(out _, out _);
                staebe_QuerSortiert.Sort(OrthoLinie.QuerComparison);
            }
            return GetBaender(&GetBandAxisImLTKS, staebe_QuerSortiert, setBands, bandOffset1, stabendeBandoffsetEinfuegen);
        }

        public static void NeugenerierteBaenderFertigstellen<T, TStab>(Span<T> baender, Span<TStab> staebe, (string status, Maschinendateiformat bam_Rollenstuetzteilgenauigkeit) bandstatus, out string angepassteBandstatusChSV,
                                                                        Optional<BamRollenstuetzteil> stablaengenBerechnungsgrundlage) where T : Bandstelledaten where TStab : IStab
        {
            if (baender.Length == 0)
            {
                angepassteBandstatusChSV = bandstatus.status;
                return;
            }
            baender.SetzeRollenstuetzteilFormdmsr(stablaengenBerechnungsgrundlage, staebe);
            angepassteBandstatusChSV = baender.StatusAnpassen(bandstatus);
        }

        #region Bandlines
        /// <remarks>Nutzt default-Bandstrahlanfang im Sinne von OSPag, also ganz am Bestellungsende</remarks>
        private static (Linie bandStrahl, double dmsrRolle, bool istAuchNormalerStab) GetBandAxisImLTKS(Span<OrthoStab> staebe, double quermin, double quermax, float offsetAktuell)
        {
            Linie bandstrahl = new(new Punkt(offsetAktuell, quermin), new Punkt(offsetAktuell, quermax));
            return BandlineAnStaebe(in bandstrahl, staebe);
        }

        private static (Linie bandStrahl, double dmsrRolle, bool istAuchNormalerStab) GetBandAxis(Span<OrthoStab> staebe, double xmin, double xmax, float offsetAktuell)
        {
            Linie bandstrahl = staebe[0].IsVert ? new(new Punkt(xmin, offsetAktuell), new Punkt(xmax, offsetAktuell)) : new(new Punkt(offsetAktuell, xmin), new Punkt(offsetAktuell, xmax));
            return BandlineAnStaebe(in bandstrahl, staebe);
        }

        /// <remarks>Nutzt default-Bandstrahlanfang im Sinne von OSPag, also ganz am Bestellungsende</remarks>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static (Linie unendlBandstrahl, double dmsrRolle, bool istAuchNormalerStab) BandlineAnStaebe(in Linie unendlLinieAmAktOffset, Span<OrthoStab> staebe)
        {
            int schnittstabInOsPag = -1;
            float summeDmsrQuadr = 0;
            Optional<Punkt> erserStabSchnittpkt = default;
            Punkt staberrSchnittpkt;
            float dmsrRolle;
            for (Index i_Stab = 0; i_Stab < staebe.Length; i_Stab++)
            {
                OrthoStab satb = staebe[i_Stab];
                if (unendlLinieAmAktOffset.Schneidet(satb, out staberrSchnittpkt))
                {
                    summeDmsrQuadr += Zahlen_.Quadrat(satb.Dmsr);
                    if (!erserStabSchnittpkt.HasValue)
                    {
                        erserStabSchnittpkt = staberrSchnittpkt;
                        SchnittstelleAmGleichenQuermaszVermeiden(ref i_Stab, staebe);
                    }
                    else schnittstabInOsPag = i_Stab.Value;
                }
            }
            dmsrRolle = summeDmsrQuadr * (MathF.PI / 4);
            if (erserStabSchnittpkt.HasValue && schnittstabInOsPag > -1)
            {
                bool istAuchGewoehnlicherStab = unendlLinieAmAktOffset.Schneidet(staebe[schnittstabInOsPag], out var endStbSchnittpkt);
                Punkt uranfangSchnittpkt = erserStabSchnittpkt.Value;
                return (new(uranfangSchnittpkt, endStbSchnittpkt, -1), dmsrRolle, istAuchGewoehnlicherStab);
            }
            return (default, dmsrRolle, false);
        }

        /// <param name="schnittstab">Durchlaufindex zweier aufeinanderfolgender Staebe mit identischem stabzugleitendem Abstand zum Bestellungsende-Rand</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void SchnittstelleAmGleichenQuermaszVermeiden(ref Index schnittstab, Span<OrthoStab> staebe)
        {
            double besch0Minandsetzstelle = staebe[schnittstab].Quer;
            schnittstab++;
            while (schnittstab < staebe.Length && Math.Abs(staebe[schnittstab].Quer - besch0Minandsetzstelle) < 1) schnittstab++;
            schnittstab--;
        }

        /// <param name="schnittstab">Durchlaufindex zweier aufeinanderfolgender Staebe mit identischem stabzugleitendem Abstand zum Bestellungsende-Rand</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void SchnittstelleAmGleichenQuermaszVermeiden<TStab>(ref Index schnittstab, Span<TStab> staebe) where TStab : IStab
        {
            double besch0Minandsetzstelle = staebe[schnittstab].Horizontallayout().Quer;
            schnittstab++;
            while (schnittstab < staebe.Length && Math.Abs(staebe[schnittstab].Horizontallayout().Quer - besch0Minandsetzstelle) < 1) schnittstab++;
            schnittstab--;
        }

        /// <remarks>Nutzt default-Bandstrahlanfang im Sinne von OSPag, also ganz am Bestellungsende</remarks>
        private static (OrthoLinie entsprBandstrLine, double dmsrRolle) GetBandline(Span<OrthoStab> staebe, double quermin, double quermax, float offsetAktuell)
        {
            if (staebe.Length < 1) return (null, 0);
            return BandlineAnStaebe(new OrthoLinie(offsetAktuell, quermax, quermin, !staebe[0].IsVert), staebe);
        }

        /// <remarks>Nutzt default-Bandstrahlanfang im Sinne von OSPag, also ganz am Bestellungsende</remarks>
        private static (OrthoLinie entsprBandstrLine, double dmsrRolle) GetBandLineImLTKS(Span<OrthoStab> staebe, double quermin, double quermax, float offsetAktuell)
        {
            if (staebe.Length < 1) return (null, 0);
            return BandlineAnStaebe(new OrthoLinie(offsetAktuell, quermax, quermin, !staebe[0].IsVert), staebe);
        }

        /// <remarks>Nutzt default-Bandstrahlanfang im Sinne von OSPag, also ganz am Bestellungsende</remarks>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static (OrthoLinie unendlBandstrahl, double dmsrRolle) BandlineAnStaebe(OrthoLinie unendlLinieAnAktBandlage, Span<OrthoStab> staebe)
        {
            int schnittstabInOsPag = -1;
            Optional<Punkt> erserStabSchnittpkt = default;
            float summeDmsrQuadr = 0;
            for (Index i_Stab = 0; i_Stab < staebe.Length; i_Stab++)
            {
                OrthoStab satb = staebe[i_Stab];
                if (unendlLinieAnAktBandlage.Schneidet(satb, out Punkt staberrSchnittpkt))
                {
                    summeDmsrQuadr += Zahlen_.Quadrat(satb.Dmsr);
                    if (!erserStabSchnittpkt.HasValue)
                    {
                        erserStabSchnittpkt = staberrSchnittpkt;
                        SchnittstelleAmGleichenQuermaszVermeiden(ref i_Stab, staebe);
                    }
                    else schnittstabInOsPag = i_Stab.Value;
                }
            }

            float dmsrRolle = summeDmsrQuadr * (MathF.PI / 4);
            if (erserStabSchnittpkt.HasValue && schnittstabInOsPag > -1
                && unendlLinieAnAktBandlage.Schneidet(staebe[schnittstabInOsPag], out Punkt endStbSchnittpkt))
                return (new(erserStabSchnittpkt.Value, endStbSchnittpkt, unendlLinieAnAktBandlage.IsVert, -1), dmsrRolle);
            return (default, dmsrRolle);
        }

        /// <remarks>Nutzt default-Bandstrahlanfang im Sinne von OSPag, also ganz am Bestellungsende
        /// <para>
        /// Rückgabe-Grenzwerte Nulllinienseiten: unten - oben/links - rechts; Rückgabe-Quersumme: Summe über (Stab-)Dmsr²</para>
        /// </remarks>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Optional<(Grenzwerte<double> grenzen, double dmsrRolle)> Bandlinengrenze<TStab>(in OrthoGeradenkoordinaten bandstrahl, Span<TStab> staebe) where TStab : IStab
        {
            float summeDmsrQuadr = 0;
            double unten = double.NaN;
            double oben = double.NaN;
            for (Index i_Stab = 0; i_Stab < staebe.Length; i_Stab++)
            {
                TStab satb = staebe[i_Stab];
                if (OrthoLinie.VertikalSchneidetHorizontal(in bandstrahl, satb.Horizontallayout(), out Punkt staberrSchnittpkt))
                {
                    summeDmsrQuadr += Zahlen_.Quadrat(satb.Dmsr);
                    if (double.IsNaN(unten))
                    {
                        unten = staberrSchnittpkt.Y;
                        SchnittstelleAmGleichenQuermaszVermeiden(ref i_Stab, staebe);
                    }
                    else oben = staberrSchnittpkt.Y;
                }
            }

            if (double.IsNaN(unten) || double.IsNaN(oben)) return default;
            return new((Grenzwerte<double>.New_Checked(unten, oben), summeDmsrQuadr * (MathF.PI / 4)));
        }
        #endregion
        #endregion
        internal void AnpassenWennStabgrpnSichBeruehren()
        {
            void KonfliktAnGrundkantenBehandeln()
            {
                for (int Stabgruppe_i = 0; Stabgruppe_i < Stabgruppen.Count; Stabgruppe_i++)
                {
                    BamStabgruppe Stabgruppe_i_StabNormalZuStabRpn = Stabgruppen[Stabgruppe_i];
                    for (int Stabgruppe_j = Stabgruppe_i + 1; Stabgruppe_j < Stabgruppen.Count; ++Stabgruppe_j)
                    {
                        BamStabgruppe Stabgruppe_j_StabNormalZuStabRpn = Stabgruppen[Stabgruppe_j];
                        if (Stabgruppe_i != Stabgruppe_j && Stabgruppe_i_StabNormalZuStabRpn.BeruhrtZweiteAnGrundkante(Stabgruppe_j_StabNormalZuStabRpn, out Bool3states jBeruhrtIxMaxAn, out var berührenAn2Grundkanten))
                        {
                            Index gruppBeruehrtAndereAnBeid = SgrpZuEntfernen(Stabgruppe_i, Stabgruppe_i_StabNormalZuStabRpn, Stabgruppe_j, Stabgruppe_j_StabNormalZuStabRpn, jBeruhrtIxMaxAn, berührenAn2Grundkanten);
                            if (gruppBeruehrtAndereAnBeid > -1)
                            {
                                Stabgruppen.RemoveAt(gruppBeruehrtAndereAnBeid);
                                if (gruppBeruehrtAndereAnBeid == Stabgruppe_i)
                                {
                                    Stabgruppe_j = Stabgruppen.Count;
                                    --Stabgruppe_i;
                                    break;
                                }
                                --Stabgruppe_j;
                            }
                        }
                    }
                }
            }
            Index SgrpZuEntfernen(int i, BamStabgruppe sg_i, int j, BamStabgruppe sg_j,
                                  Bool3states iXminANjXmax, bool beruehrenAn2Grundkanten)
            {
                Index ret = -1;
                if (iXminANjXmax == Bool3states.Undef & beruehrenAn2Grundkanten)
                {
                    var laengsbereich_i = sg_i.LaengsbereichAussen();
                    var laengsbereich_j = sg_j.LaengsbereichAussen();
                    ret = laengsbereich_i.Miteinschliesst(laengsbereich_j) ? j : i;
                }
                else if (sg_i.Stabanzahl == 1 && sg_j.Stabanzahl == 1) ret = j;
                else if (sg_i.Stabanzahl == 1)
                {
                    sg_j.QuerNeusetzen(iXminANjXmax == Bool3states.True ? sg_j.Quermax - sg_j.Stababstand : sg_j.Quermin + sg_j.Stababstand,
                        iXminANjXmax == Bool3states.Contra, true);
                    if (sg_j.Quermax < sg_j.Quermin) ret = j;
                }
                else
                {
                    sg_i.QuerNeusetzen(iXminANjXmax == Bool3states.True ? sg_i.Quermin + sg_i.Stababstand : sg_i.Quermax - sg_i.Stababstand,
                            iXminANjXmax == Bool3states.True, true);
                    if (sg_i.Quermax < sg_i.Quermin) ret = i;
                }
                return ret;
            }
            for (int Stabgruppe_i = 0; Stabgruppe_i < Stabgruppen.Count; Stabgruppe_i++)
            {
                BamStabgruppe Stabgruppe_i_StabNormalZuStabRpn = Stabgruppen[Stabgruppe_i];
                for (int Stabgruppe_j = 0; Stabgruppe_j < Stabgruppen.Count; ++Stabgruppe_j)
                {
                    if (Stabgruppe_i != Stabgruppe_j)
                    {
                        BamStabgruppe Stabgruppe_j_StabNormalZuStabRpn = Stabgruppen[Stabgruppe_j];
                        if (new Grenzwerte<double>(Stabgruppe_j_StabNormalZuStabRpn.Quermin, Stabgruppe_j_StabNormalZuStabRpn.Quermax)
                                .MiteinschliesstIrgendeineVon(Stabgruppe_i_StabNormalZuStabRpn.Quermin, Stabgruppe_i_StabNormalZuStabRpn.Quermax))
                        {
                            if (Stabgruppe_i_StabNormalZuStabRpn.LaengsmaxQmax == Stabgruppe_j_StabNormalZuStabRpn.LaengsminQmax
                                || Stabgruppe_i_StabNormalZuStabRpn.LaengsmaxQmin == Stabgruppe_j_StabNormalZuStabRpn.LaengsminQmin)
                            {
                                Stabgruppe_i_StabNormalZuStabRpn.LaengsmaxQmax -= 2;
                                Stabgruppe_i_StabNormalZuStabRpn.LaengsmaxQmin -= 2;
                            }
                            else if (Stabgruppe_i_StabNormalZuStabRpn.LaengsminQmax == Stabgruppe_j_StabNormalZuStabRpn.LaengsmaxQmax
                                || Stabgruppe_i_StabNormalZuStabRpn.LaengsminQmin == Stabgruppe_j_StabNormalZuStabRpn.LaengsmaxQmin)
                            {
                                Stabgruppe_i_StabNormalZuStabRpn.LaengsminQmax += 2;
                                Stabgruppe_i_StabNormalZuStabRpn.LaengsminQmin += 2;
                            }
                        }
                    }
                }
            }
            KonfliktAnGrundkantenBehandeln();
        }

        #endregion	
    }
}
