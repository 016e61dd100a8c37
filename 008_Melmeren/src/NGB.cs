/*
 * Models non-base reinforcement: extra bars laid between the bars of a base mesh inside an
 * outline, described by diameter, bars per mesh field, field count before a Ruettelgasse and an
 * optional edge distance to the base bar. NGBewBase keeps these values in a Daten struct replaced
 * through with-expressions and derives cross section, minimum spacing and reinforcement amounts
 * from them. NichtGrundBewehrung adds the outline and the index of the element below and computes
 * bar start offsets within one base spacing. Generieren builds and interleaves fill bars,
 * optionally lengthens them, sorts them crosswise, merges near-equal ones and checks the
 * Ruettelgasse, warning by message box. Other methods move the outline into a reinforcement
 * field's local system or convert units.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.CodeAnalysis;

namespace Melmeren
{
    /// <summary>
    /// Every setter replaces Daten with a modified copy rather than changing a member in place.
    /// </summary>
    public class NGBewBase : IStabdurchmesser, ICloneable<NGBewBase>  //#R0034
    {
        #region Lokales
        /// <summary>1D</summary>
        protected internal NGBewBasisdaten Daten;
        public const byte MaxAnzahlNBGstaebeInGB = 8;
        /// <summary>
        /// Applied by the AnzGBFaecherVorRgasse setter: assigning 5 stores 3.
        /// </summary>
        public const byte MaxGrundbewFachanzahlVorRgasse = 3;
        #endregion

        #region _CTor_
        /// <summary>
        /// Leaves Daten at its default; used by the parameterless NichtGrundBewehrung constructors
        /// and object initializers such as the file reader's.
        /// </summary>
        internal NGBewBase() { }
        /// <summary>
        /// Assigns through the properties, so the field count is capped at
        /// MaxGrundbewFachanzahlVorRgasse here as well.
        /// </summary>
        public NGBewBase(float dmsr, short anzahlNGBstaebeInGB, byte anzGBstaebeVorRgasse, double abstandZumGrundbewstab = double.NaN)
        {
            Dmsr = dmsr;
            AnzahlNGBstaebeInGB = anzahlNGBstaebeInGB;
            AnzGBFaecherVorRgasse = anzGBstaebeVorRgasse;
            AbstandZumGrundbewstab = abstandZumGrundbewstab;
        }
        #endregion


        #region Eigenschaften
        public NGBewBasisdaten Basisdaten => Daten;
        /// <summary>Durchmesser der Bewehrungsstäbe</summary>
        public float Dmsr { get => Daten.Dmsr; set => Daten = Daten with { Dmsr = value }; }
        /// <summary>Anzahl dieser Grundbewehrungsstäbe zwischen zwei Rechenkanten der Grundbewehrung</summary>
        public short AnzahlNGBstaebeInGB { get => Daten.AnzahlNGBstaebeInGB; set => Daten = Daten with { AnzahlNGBstaebeInGB = value }; }
        /// <summary>Anzahl der "Stababstände" vor einer neuen Rechenkante der Grundbewehrung, nur für die Bewehrungsmassenermittlung sinnvoll!</summary>
        public byte AnzGBFaecherVorRgasse { get => Daten.AnzGBFaecherVorRgasse; set => Daten = Daten with { AnzGBFaecherVorRgasse = Math.Min(value, MaxGrundbewFachanzahlVorRgasse) }; }
        /// <summary>-1: allein mittig</summary>
        public double AbstandZumGrundbewstab { get => Daten.AbstandZumGrundbewstab; set => Daten = Daten with { AbstandZumGrundbewstab = value }; }
        #endregion

        #region Methoden

        // Funktionen des API

        public virtual NGBewBase Clone() => new(Dmsr, AnzahlNGBstaebeInGB, AnzGBFaecherVorRgasse, AbstandZumGrundbewstab);
        /// <remarks>.vbs: <c>getArea</c></remarks>
        public double Querschnittsflaeche() => Kreisbogen.Kreisflaeche(Dmsr);

        /// <returns><see langword="50"/>, falls <see langword="max"/> des Stabdurchmesser oder die <see cref="TBaunorm.MinLichterStababstand"/>-Summe kleiner als die Mindest-Achsabstand 50 mm sind. Ansonsten die Summe auf eine Dezimale gerundet.</returns>
        public static double MinStababstand(float dmsr, bool beiStoesse = true)
        {
            // Inch diameters are converted to mm and rounded so the mm-based design rule and the
            // 50 mm floor apply, and the result is scaled back by the mm-to-inch factor.
            double faktor = 1;
            if (Rundstahlmasz.BarDiameterIsInInch(dmsr))
            {
                dmsr = Rundstahlmasz.Runden(dmsr * Einheiten.FLT_FactorInToMm);
                faktor = Einheiten.FactorMmToIn;
            }
            // Example: 12 mm with a design-code clearance of 20 gives 32, raised to 50; 28 with 28
            // gives 56, kept.
            return faktor * Math.Max(50, Zahlen_.Gerundet(dmsr + BamGlo.Projekt.Baunorm.MinLichterStababstand(dmsr, beiStoesse), Flaechenbew.StababstDezimalstellen));
        }
        /// <inheritdoc cref="MinStababstand(float, bool)"/>
        public double MinStababstand(bool beiStoesse = true) => MinStababstand(Dmsr, beiStoesse);

        /// <summary>
        /// Both instance overloads take only the spacing from the base mesh and forward to the
        /// static version.
        /// </summary>
        public double BewehrungsmengeNGB(FlaechenbewDaten grundBew, out string einheit) => BewehrungsmengeNGB(Daten, grundBew.Abstand, out einheit);
        public double BewehrungsmengeNGB(Flaechenbew grundBew, out string einheit) => BewehrungsmengeNGB(Daten, grundBew.Stababstand, out einheit);
        public static double BewehrungsmengeNGB(NGBewBasisdaten ngb, Verlegeabstand grundbew, out string einheit)
        {
            // A gap after n fields scales the amount by n/(n+1): 3 gives 0.75, 1 gives 0.5, and 0
            // means no gap and factor 1; the 1f forces float division.
            var faktor = ngb.AnzGBFaecherVorRgasse == 0 ? 1 : ngb.AnzGBFaecherVorRgasse / (ngb.AnzGBFaecherVorRgasse + 1f);
            // Amount of one bar of this diameter at the base spacing, multiplied by bars per field
            // and that factor.
            return Flaechenbew.Bewehrungsmenge(ngb.Dmsr, grundbew, out einheit) * ngb.AnzahlNGBstaebeInGB * faktor;
        }

        // Funktionen nur des Grundbewehrungsstabdurchmessers
        public double BewehrungsmengeGesamt(Flaechenbew grundBew, out string einheit)
        {
            // Sums base mesh and NGB amount at the same spacing and rounds to two decimals; the
            // unit comes from the base mesh call only.
            var gr = Flaechenbew.Bewehrungsmenge(grundBew.Dmsr, grundBew.Stababstand, out einheit) + BewehrungsmengeNGB(Daten, grundBew.Stababstand, out _);
            return Math.Round(gr, 2);
        }
        #endregion
    }

    /// <remarks>Dateiveryion &ge; 12</remarks>
    public sealed partial class NichtGrundBewehrung : NGBewBase, ICloneable<NichtGrundBewehrung>
    {
        /// <summary>KoSys des <see cref="Bewehrungsfeld"/> im Index <see cref="DirekteinhuellendeNGB"/></summary>
        public Polygon Umriss;


        /// <summary>Vorbelegung: -1</summary>
        public short IndexNgbDrunter = -1;

        #region _CTor_
        /// <summary>
        /// Used by the file reader, which fills the base values by object initializer and sets
        /// Umriss afterwards.
        /// </summary>
        public NichtGrundBewehrung() { }
        public NichtGrundBewehrung(Punkt[] knoten, short iNgbDrunter = -1) : this(new Polygon(knoten, -1, Bool.No), iNgbDrunter) { }
        /// <summary>
        /// The base constructor receives NaN and the real edge distance is assigned afterwards
        /// through the property.
        /// </summary>
        public NichtGrundBewehrung(Polygon umriss, float dmsr, short anzahlNGBstaebeInGB, byte anzNGBstaebeVorRgasse, short iNgbDrunter = -1, double randabstandZumGrundbewstab = double.NaN) : base(dmsr, anzahlNGBstaebeInGB, anzNGBstaebeVorRgasse, double.NaN)  //#U1
        {
            Umriss = umriss;
            IndexNgbDrunter = iNgbDrunter;
            AbstandZumGrundbewstab = randabstandZumGrundbewstab;    //#U1
        }
        /// <remarks>Zur Ermöglichung der Rückgewinnung dieser vier Kosten aus einem <see cref="NGB"/>-Array (z.B. via <see cref="IApi.NGB(int, bool[])"/>)</remarks>
        public NichtGrundBewehrung(Polygon umriss, short iNgbDrunter = -1)
        {
            // Leaves all base values at their defaults; only outline and lower index are set.
            Umriss = umriss;
            IndexNgbDrunter = iNgbDrunter;
        }
        #endregion

        #region Eigenschaften
        /// <inheritdoc cref="IndexNgbDrunter"/>
        public Index DirekteinhuellendeNGB => IndexNgbDrunter;
        /// <inheritdoc cref="Polygon.Knoten"/>
        public short AnzEcken => (short)(Umriss?.Knoten?.Length ?? 0);
        #endregion

        #region Methoden
        // Funktionen des API
        public override NichtGrundBewehrung Clone() => new(Umriss.Clone(), Dmsr, AnzahlNGBstaebeInGB, AnzGBFaecherVorRgasse, IndexNgbDrunter, AbstandZumGrundbewstab);

        /// <summary>
        /// Forwards to StartoffsetsBerechnen; a supplied buffer is reused when it is long enough.
        /// </summary>
        internal Span<double> StartoffsetsAbDavorstehendeGrundbewstab(Verlegeabstand grundbew, Span<double> puffer = default) => StartoffsetsBerechnen(grundbew, puffer);
        /// <summary>
        /// Splits a field's bars into pairs placed from both ends and, for an odd count, a middle
        /// bar: fachanzahl is the middle index from Indexoffset.Mitte, and rest is half the spacing
        /// minus that index times the edge distance.
        /// </summary>
        private static (int Fachanzahl, Optional<double> InMitteGgfRest) AdduktionOffsetverteilung(Verlegeabstand grundbew, short anzahlNGBstaebeInGB, double randabstand)
        {
            var idxAbNGBfaehrte = new Indexoffset(default, anzahlNGBstaebeInGB);
            var eiGerade = Zahlen_.IsGerade(idxAbNGBfaehrte.Count);
            Index mitte = idxAbNGBfaehrte.Mitte(eiGerade);
            double mittig = mitte * randabstand;
            int fachanzahl = mitte.Wert;
            var rest = eiGerade ? default : new Optional<double>(0.5 * grundbew - mittig);
            return (fachanzahl, rest);
        }
        /// <summary>
        /// NaN or an edge distance below 50 counts as invalid outright; otherwise the distance is
        /// invalid when less than 50 remains between the bars placed from both ends.
        /// </summary>
        internal bool RandabstandZumGrundbewstabIsUngueltig(Verlegeabstand grundbew)
        {
            var randabstand = AbstandZumGrundbewstab;
            if (double.IsNaN(randabstand) || randabstand < 50)
                return true;

            var (fachanzahl, rest) = AdduktionOffsetverteilung(grundbew, AnzahlNGBstaebeInGB, randabstand);
            // The span used is fachanzahl steps of the edge distance from each side plus, for odd
            // counts, the middle remainder, whose flag AsBinaryNum turns into a multiplier.
            var randRest = grundbew - (fachanzahl * 2 * randabstand + rest.HasValue.AsBinaryNum() * rest.Value);    // der Rest ist nur = rest/2 : aber alles halb nimmt den Effekt wieder mit nach außen
            return randRest < 50;
        }

        /// <summary>
        /// Anchorage length from the design code for bars of this diameter at the in-field spacing;
        /// also returns the effective depth of layer iLage.
        /// </summary>
        private double Verankerungslaenge(int iLage, Verlegeabstand stababstand, out float statischeHoehe)
        {
            var baunorm = BamGlo.Projekt.Baunorm;
            var bew = new FlaechenbewDaten(Dmsr, MinStababstandImFach(stababstand));
            var baustoff = BamGlo.Bauteil.Stahlbeton(iLage, out statischeHoehe);   // Bem. stati4x: grundbew.Stoffgesetz und grundbew.Stoffgesetzwerte müssen bereits geliefert sein.
            return baunorm.Verankerungslaenge(bew, in baustoff);
        }
        /// <summary>
        /// One bar gives half the spacing, two bars a fixed 50, otherwise spacing/(n+1); e.g. 300
        /// with 3 bars gives 75.
        /// </summary>
        internal double MinStababstandImFach(double abstandGrundbew) => AnzahlNGBstaebeInGB == 1 ? abstandGrundbew / 2
                                                                      : AnzahlNGBstaebeInGB == 2 ? 50
                                                                      : abstandGrundbew / (AnzahlNGBstaebeInGB + 1);

        /// <inheritdoc cref="Bewehrungsfeld.NGBumrisssAnUeberdeck"/>
        internal bool UebergreifungstossWahrscheinlichkeitIsGering(Hauptrichtung plattenzerlegungsstabricht, bool ngbUmrissIsBereitsInPlattenzerlegungsorientierung = false)
        {   
            // die Richtung, in der die NGB in der diesem Feld reichen muss, ist gewählt als Maß des Tosses über Nachbardeckenspannrichtungsänderungskante
            return ngbUmrissIsBereitsInPlattenzerlegungsorientierung && Umriss.Koordinatenbereich(plattenzerlegungsstabricht == Hauptrichtung.XSI).Betrag() < BamBauteil.MinStablaenge * 2;
        }

        /// <summary>
        /// An invalid or NaN grundbew is replaced by the layer's base mesh from the global
        /// component; the returned span can be shorter than the interleaved array because
        /// near-equal bars are merged.
        /// </summary>
        public Span<OrthoStab> Generieren(
            int echteILage, Hauptrichtung plattenzerlegungsstabricht, double grundbewQuermin, FlaechenbewDaten grundbew = default)
        {
            if (grundbew.IsUngueltigOrNaN())
                grundbew = BamGlo.Bauteil.Grundbew[echteILage].Daten();

            // Fill bars are built per position and interleaved; rechteck is kept for the
            // Ruettelgasse check below.
            var füllstäbe = FuellstaebeVerschraenken(FuellstaebeJeStelleBilden(plattenzerlegungsstabricht, grundbewQuermin, grundbew, out var rechteck)).AsSpan();
            // The flag is read from the global component's NGB settings, not from this instance.
            if (BamGlo.Bauteil.NGB.UebererforderlichHinausverlaengern)
                UeberstaendeVerlaengern(echteILage, grundbew, füllstäbe);    // muss vor FastGleicheZusammenfuehren
            // Merging only compares neighbours, so the bars must be sorted by their cross
            // coordinate first.
            füllstäbe.Sort(OrthoLinie.QuerComparison<OrthoStab>);
            FastGleicheZusammenfuehren(ref füllstäbe);  // Merge alle "direkt" nebeneinander generierten Stäbe
            // hier sanity-check for equidistantness
            Span<double> abstände = stackalloc double[füllstäbe.Length];
            // Collects each remaining bar's cross coordinate into a stack buffer sized to the
            // merged count.
            CollectionExts.Select(füllstäbe, OrthoLinie.QuerSelektor<OrthoStab>, ref abstände);
            // A failed check only shows a warning; the bars are returned either way.
            if (!RuettelgasseOk(abstände, plattenzerlegungsstabricht, BamGlo.Bauteil.Grundbew.Ruettelgasse(echteILage), grundbew, grundbewQuermin, in rechteck))
            {
                var (msg, caption) = BamSprache.RuettelgasseNichtAusreichend(echteILage);
                MessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            return füllstäbe;
        }
        /// <remarks>Für <see cref="Dra_"/></remarks>
        public void EinheitenUmrechnen(MehrpraezisionsZahl<double, float> faktor)
        {
            // Diameter and edge distance are rounded again after scaling so they land on their
            // usual grids.
            Dmsr = Rundstahlmasz.Runden(Dmsr * faktor);
            AbstandZumGrundbewstab = Flaechenbew.AbstandRunden(AbstandZumGrundbewstab * faktor);
            Umriss.EinheitenUmrechnen(faktor.Angabe, 3);
        }

        /// <remarks>
        /// .vbs: <c>auswaehlenBewfeldDieDenNGBumrissEnthaelt(i, ....).</c><br/>
        /// .vbs: Überprüfung gegen <c>BN.NGB(i)(j).Umriss.Hüllrechteck.IstTeilVon(.Umriss...)</c> ergibt immer <see langword="True"/>.
        /// </remarks>
        public List<OrthoStab> SelektStabfeld(int iLage, Stabfeldfamilien monoteppich = null, Span<Linie> aussenkantenBewFU = default, Span<Indexoffset> aussenkantenBerBewFU = default, Span<Rechteck> aussenrahmenBewFU = default)
        {
            // Discards the matched field index and passes NaN as tolerance.
            return SelektStabfeld(iLage, out _, monoteppich, aussenkantenBewFU, aussenkantenBerBewFU, aussenrahmenBewFU, double.NaN);
        }
        /// <remarks>.vbs: <c>auswaehlenBewfeldDieDenNGBumrissEnthaelt</c></remarks>
        /// <summary>Einschränkung des Anwendungsbereichs!!! <c>iLage</c> wird NICHT auf gleichrangige Lagengruppenlagen (<c><see cref="Cad4Primaeres{T}.IndexSolver"/></c>) erweitert.</summary>
        /// <param name="iLage">Echte-Lage-Index</param>
        /// <param name="bewFUmriss">Das <see cref="Bewehrungsfeld"/>, dessen Umriss den NGB-Umriss enthält.</param>
        public NichtGrundBewehrung ImBewFUmrissLKoordSys(int iLage, out BamPolyfamilie<Bewehrungsfeld> bewFUmriss, TasksguenstigeToleranz<double> abstandstoleranzFallsNGBumrissknotenAnBFUmrisskantenAlsDrinnenGilt = default)
        {
            // If no bar field matches, both the out parameter and the result are default.
            if (!SelektStabfeld(iLage, out var bewFU, default, default, default, default, abstandstoleranzFallsNGBumrissknotenAnBFUmrisskantenAlsDrinnenGilt.Tolerance).IsNullOrEmpty())
            {
                bewFUmriss = BamGlo.Bauteil.Bewehrungsumrisse[iLage][bewFU];
                // The rotation is applied to the clone's outline, so the caller gets a separate
                // NichtGrundBewehrung.
                var result = Clone();
                // Die NGBen haben, wenn sie einmal gelegt waren, Punktkoordinaten auf der Ebene, Stäbe und Fußschnittpunktgeneratoren aber NICHT.
                var r = result.Umriss;
                var matBew2NulllageBwGKS = bewFUmriss.Aussenumriss.AchsenMatrixGKSzuLSKS(iLage);
                r.DrehenUm(in matBew2NulllageBwGKS);    // die Verschiebung auf der Ebene ist ohne Belang.
                return result;
            }
            bewFUmriss = default;
            return default;
        }
        /// <summary>Vertrag: Ein NGB-Umriss liegt maximal nur in EINEM Überdeckerumriss!<br/><paramref name="matLageBewFUs"/>: .vbs: <c>= Pos3D.CoordinateSystem.a</c></summary>
        public NichtGrundBewehrung ImBewFUmrissLKoordSys(int iLage, Stabfeldfamilien mnt, Span<Linie> aussenkanten, Span<Indexoffset> aussenkantenBer, Span<Rechteck> aussenrahmen, Span<Matrix4x4> matLageBewFUs, out List<OrthoStab> familie, out Index bfuFamilie, TasksguenstigeToleranz<double> abstandstoleranzFallsNGBumrissknotenAnBFUmrisskantenAlsDrinnenGilt = default)
        {
            // Like the other overload, but the rotation matrix comes from the precomputed
            // matLageBewFUs at the matched field index instead of being derived from the outline.
            if (!(familie = SelektStabfeld(iLage, out bfuFamilie, mnt, aussenkanten, aussenkantenBer, aussenrahmen, abstandstoleranzFallsNGBumrissknotenAnBFUmrisskantenAlsDrinnenGilt.Tolerance)).IsNullOrEmpty())
            {
                var result = Clone();
                // Die NGBen haben, wenn sie einmal gelegt waren, Punktkoordinaten auf der Ebene, Stäbe und Fußschnittpunktgeneratoren aber NICHT.
                var r = result.Umriss;
                // Taken by reference to avoid copying the matrix; bfuFamilie must be a valid index
                // into matLageBewFUs.
                ref var matBew2NulllageBwGKS = ref matLageBewFUs[bfuFamilie];
                r.DrehenUm(in matBew2NulllageBwGKS);    // die Verschiebung auf der Ebene ist ohne Belang.
                return result;
            }
            return default;
        }
        #endregion

        /// <summary>
        /// Zero bars give an empty span; otherwise the result holds each bar's offset from the
        /// preceding base bar, using the stored edge distance when valid and spacing/(n+1)
        /// otherwise.
        /// </summary>
        private Span<double> StartoffsetsBerechnen([Absolutwert] Verlegeabstand grundbew, Span<double> puffer)
        {
            if (AnzahlNGBstaebeInGB == 0)
                return default;
            // A too-short buffer is replaced by a new array, so the result then does not share
            // memory with the caller's buffer.
            if (puffer.Length < AnzahlNGBstaebeInGB)
                puffer = new double[AnzahlNGBstaebeInGB];
            var abstand = RandabstandZumGrundbewstabIsUngueltig(grundbew)
                          ? (double)grundbew / (AnzahlNGBstaebeInGB + 1)
                          : AbstandZumGrundbewstab;

            // Example: one bar at spacing 150 with an invalid distance gets offset 75.
            if (AnzahlNGBstaebeInGB == 1)
                puffer[0] = Trapez.Runden(abstand);
            else
                OffsetsVerteilen(grundbew, puffer, AnzahlNGBstaebeInGB, abstand);

            // Trims a longer buffer to exactly the bar count.
            return AnzahlNGBstaebeInGB == puffer.Length ? puffer : puffer[..AnzahlNGBstaebeInGB];
        }

        /// <summary>
        /// Fills offsets pairwise from both ends: slot i gets LaufendeNr times the distance, its
        /// mirror slot gets the spacing minus that, and for odd counts the middle slot is filled
        /// last.
        /// </summary>
        internal static void OffsetsVerteilen(Verlegeabstand grundbew, Span<double> zielcontainer, short AnzahlNGBstaebeInGB, double randabstand)
        {
            // The two rounding modes swap after each pair, so left and right values are rounded in
            // opposite directions and alternate along the field.
            var rundungsvektoren = (MidpointRounding.ToZero, MidpointRounding.AwayFromZero);
            var (fachanzahl, rest) = AdduktionOffsetverteilung(grundbew, AnzahlNGBstaebeInGB, randabstand);

            Index idxendeVonLinks = fachanzahl,
                  idxendeVonRechts = AnzahlNGBstaebeInGB - 1;
            for (var i = (Index)0; i < idxendeVonLinks; ++i)
            {
                var ofst = i.LaufendeNr * randabstand;
                zielcontainer[i] = Trapez.Runden(ofst, rundungsvektoren.Item1);
                zielcontainer[idxendeVonRechts - i] = Trapez.Runden(grundbew - ofst, rundungsvektoren.Item2);
                rundungsvektoren = rundungsvektoren.Swapped();  // damit DANN die Additionen auch ralle richtig passen.
            }
            if (rest.HasValue)
                zielcontainer[idxendeVonLinks] = Trapez.Runden(fachanzahl * randabstand + rest.Value, MidpointRounding.ToEven);
        }


        /// <summary>
        /// The outer loop runs over fields and the inner over bar slots, so with 2 slots and 3
        /// fields the order is slot0/field0, slot1/field0, slot0/field1, and so on; the shortest
        /// list limits the field count.
        /// </summary>
        private OrthoStab[] FuellstaebeVerschraenken(List<OrthoStab>[] proFachbezugGleichstelligeFuelllinien)
        {
            int anzFachbezug = proFachbezugGleichstelligeFuelllinien.MinValueBy(Delegaten.CollCount, 0),
                anzNGBstaebeInGB = AnzahlNGBstaebeInGB;
            var füllstäbe = new OrthoStab[anzFachbezug * anzNGBstaebeInGB];

            Index iFüllpunkt = default;
            for (int iAbNGBfaehrte = 0; iAbNGBfaehrte < anzFachbezug; ++iAbNGBfaehrte)
                for (int iScaz = 0; iScaz < anzNGBstaebeInGB; ++iScaz)
                    füllstäbe[iFüllpunkt++] = proFachbezugGleichstelligeFuelllinien[iScaz][iAbNGBfaehrte];

            return füllstäbe;
        }

        /// <summary>
        /// Expects bars sorted by Quer; a bar within tolerance of the currently kept bar is joined
        /// into it and removed, and the span is shortened at the end.
        /// </summary>
        internal static /*Mutating*/ void FastGleicheZusammenfuehren(ref Span<OrthoStab> bars)
        {
            if (bars.Length == 0)
                return;

            // One-element stack buffer through which the wrapper tracks the live length.
            Span<int> tiefe = stackalloc int[1];
            var alias = new RemoveCollItemWrapper<OrthoStab>(bars, tiefe);
            // Original length, compared at the end to detect whether anything was removed.
            var newEnd = alias.Depth;

            var toleranz = BamGlo.Einstell.LaengenmaszGenakt.AbsToleranz;
            var currStab = bars[0];
            for (int i = 1; i < alias.Depth;)
            {
                var nt = bars[i];
                // i is not advanced after a removal because the following bar moves into slot i.
                if (nt.Quer - currStab.Quer <= toleranz)
                {
                    currStab.Verbinden(nt);
                    alias.WegschiebenAn(i);
                }
                else
                {
                    currStab = nt;
                    ++i;
                }
            }
            // Shortens the caller's span to the kept bars.
            if (newEnd > alias.Depth)
                bars = bars[alias.Standbereich()];
        }

        private void UeberstaendeVerlaengern(int echteILage, FlaechenbewDaten grundbew, Span<OrthoStab> ngb)
        {
            // Both ends are lengthened by the anchorage length plus the layer's effective depth.
            var mindestÜberstandLng = new Linealsprung(Verankerungslaenge(echteILage, grundbew.Abstand, out var wert) + wert);
            for (int i = 0; i < ngb.Length; i++)
                ngb[i].Dehnen(mindestÜberstandLng, mindestÜberstandLng);
        }
    }
}
