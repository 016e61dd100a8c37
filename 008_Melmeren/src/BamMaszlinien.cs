/*
 * Collects and computes dimension lines for laying out Teppich frames in one layer of a component:
 * five public lists hold the resulting lines, and the decimal count set in the constructor rounds
 * the distances the instance methods store. Static helpers turn carpets into frames, frame nodes,
 * rollout directions and edge records, and use per-carpet exclusion lists of edge indices to leave
 * edges out of the edge sets. Neighbour search pairs each edge with a parallel candidate accepted
 * by IstParallelnachbar, prefers the smaller squared distance and, on a tie, the clearly closer
 * midpoint, and records each pair once whatever its order. Other helpers thin out nearly
 * coincident first rollout edges, shift text areas until they are free, and build overlap
 * rectangles from intersection points. Shared state comes from BamGlo.Bauteil and BamGlo.Einstell.
 * Frames, nodes and exclusion arrays must be filled in carpet order before the edge helpers run,
 * because those helpers index them by carpet position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.CodeAnalysis;
using ValueCollections;

namespace Melmeren
{
    /// <summary>
    /// Definiert eine moegliche, aber nicht zwingende Bemaszung eines Bauteils.
    /// </summary>
    [Anwendungskontext("16.07.2026 10:19 LinieId : Id")]
    public sealed partial class BamMaszlinien
    {
        /// <summary>
        /// Anzahl der Dezimalstellen die in allen Massangaben gelten
        /// Falls Nachkommastellenanzahl != Projekt-Einstellung ist dies normalerweise in erster Linie fuer imperiale Mass-Darstellungen bedeutend.
        /// </summary>
        public byte Nkommastellenanzahl;

        /// <summary>
        /// Ueberlappung im Randbereich fuer die Berechnung Mass 'Gesamt Ueberlappung in x Richtung'
        /// </summary>
        public List<Linie> Ueberlappungen;

        /// <summary>
        /// Entfernung im Randbereich Grundriss-Teppich fuer die Berechnung Masse: 'Entfernung Grundriss-Teppich in x Richtung'
        /// </summary>
        public List<Linie> Grundrissentfernungen;

        /// <summary>
        /// Zwischenraeume zwischen den Teppichs bei der Berechnung Mass 'Gesamt Abweichung in y Richtung'
        /// </summary>
        public List<Linie> Zwischenraeume;

        /// <summary>
        /// Exzess der ersten Rollout-Kante von den zu positionierenden Rollings zur Grundrisskante
        /// </summary>
        public List<Linie> ErsteRolloutkanteZuGrundriss;

        /// <summary>
        /// Exzess der ersten Rollout-Kante der Teppiche zur (ersten) Rollout-Kante des/der Querrichtungsteppich/s
        /// </summary>
        public List<Linie> TeppicheZuQuerrichtungsteppiche;

        /// <summary>
        /// Maximale Anzahl an Nachkommastellen denen das erste Maszvielfache entspricht, welches die MinTeppichgroesze unterschreitet.
        /// </summary>
        public const byte MaxNachkommastellenanzahl = 2;

        /// <summary>
        /// Toleranz bei MaszberechnungsGenauigkeit mit 2 Nachkommastellen entspricht.
        /// </summary>
        public const double ToleranzN2 = 0.01;

        /// <summary>
        /// Hinweis: Laengenquadrattoleranzen sind grosz fuer die quadratischen Masze kleiner Flaechen geeignet.
        /// </summary>
        [Anwendungskontext("24.08.2025 20:05 :Zur Nullprüfung eines Längenquadrats mit einer Toleranz als Nullerweiterung ist Laengenquadrattoleranz geeignet, sofern das Ergebnis die Roh-Nullerweiterung miteinschließt (z.B. für Roh-Nullerweiterung von \"0 auf 0.01\" wird das Ergebnis \"von 0 auf 0.1\").")]
        internal static readonly double _Toleranz2test = Genauigkeitssteuerung_.Laengenquadrattoleranz<double, int>(ToleranzN2, false);

        /// <summary>
        /// Minimum gap of 50 between parallel edges of two carpets; edges that are closer are not
        /// dimensioned against each other unless one of them belongs to the outer outline.
        /// </summary>
        internal const byte MindestZwischenraummasz = 50;
        /// <summary>
        /// Squared form, 50 * 50 = 2500, so IstParallelnachbar and ErsteRolloutkantenBereinigen can
        /// compare squared distances directly without taking a square root; 2500 fits in a short.
        /// </summary>
        private const short MindestZwischenraummaszquadrat = MindestZwischenraummasz * MindestZwischenraummasz;
        /// <summary>
        /// Lines shorter than 10 are treated as insignificant; KnotenZuContainerkanten drops
        /// node-to-container lines below this length.
        /// </summary>
        public const byte Wesentlichkeitsschwellenmasz = 10;
        /// <summary>
        /// 10 * 10 = 100, compared against squared point distances; the value still fits in a byte.
        /// </summary>
        public const byte Wesentlichkeitsschwellenmaszquadrat = Wesentlichkeitsschwellenmasz * Wesentlichkeitsschwellenmasz;

        #region bemszgStil - definiert die zu erwartende Skalierung beim Ausdruck
        /// <summary>
        /// Length in centimetres; the MM constants below multiply by 10, and the REL constant
        /// divides by the style scale factor 1000, giving 0.01.
        /// </summary>
        private const float XDIMGL_MaszlinienbegrenzungslaengeCM = 10;
        /// <summary>
        /// 21.6 cm, which becomes 216 mm in XDIMGL_MaszhilfslinienlaengeMM.
        /// </summary>
        private const float XDIMGL_MaszhilfslinienlaengeCM =     21.6f;

        /// <remarks><seealso cref="XDIMGL_MaszlinienbegrenzungslaengeREL"/></remarks>
        public const float XDIMGL_MaszlinienbegrenzungslaengeREL               = XDIMGL_MaszlinienbegrenzungslaengeCM / StdBemaszungsstilSkalierfaktor;

        /// <summary>
        /// 10 cm * 10 = 100 mm.
        /// </summary>
        private const float XDIMGL_MaszlinienbegrenzungslaengeMM = XDIMGL_MaszlinienbegrenzungslaengeCM * 10;
        /// <summary>
        /// 21.6 cm * 10 = 216 mm.
        /// </summary>
        private const float XDIMGL_MaszhilfslinienlaengeMM =       XDIMGL_MaszhilfslinienlaengeCM * 10;
        /// <summary>
        /// Space of 158 kept below the dimension line; it is added to the text height to form
        /// StdBemaszungsumfeldHoeheMM, and Bemaszungsumfeld uses the same 158 as its default shift.
        /// </summary>
        private const double XDIMGL_MaszlinienunterraumMM =  158;
        private const double XDIMGL_Maszlinienunterraumanteil = 0.3110236220472441;             // 158 / 508

        public const float StdBemaszungsstilSkalierfaktor = 1000;                   // entspricht der AutoCAD-systemvar DIMSCALE
        public const float StdBemaszungsstilSkalierfaktorZoll = 12;
        /// <summary>
        /// Text height in millimetres at the standard scale; MinFreiraumMM is derived from it as
        /// 250 * 0.2 = 50.
        /// </summary>
        public const float StdSchriftgroesseMM = 250;
        /// <summary>
        /// Wird im Einheitensystem Zoll gemaeszt, ist das letzte Maszvielfache eher Minderung des vorletzten, weil "keinen zusaetzlichen Teppich kostet", als Anpassung an den Teppich.
        /// <para>Da  <see cref="StdSchriftgroesseREL"/>  eine Norm fuer alle zu erstellenden Bemaszungen ist, ist <see cref="StdSchriftgroesseZollREL"/> ein Kompromiss.</para>
        /// </summary>
        public const float StdSchriftgroesseZoll = 10.5f;
        /// <summary>
        /// Die Mindestmaszhoehe ist dann durch  <see cref="StdSchriftgroesseZollREL"/> bestimmt und liegt minimal ueber <see cref="StdSchriftgroesseREL"/>.
        /// </summary>
        [Ermittlung("REL: Relativer Wert bezogen auf den StdBemaszungsstilSkalierfaktor")]
        public const float StdSchriftgroesseREL = 250 / StdBemaszungsstilSkalierfaktor;
        /// <summary>
        /// 10.5 / 12 = 0.875 relative to the inch scale factor, against 250 / 1000 = 0.25 for the
        /// metric relative text height.
        /// </summary>
        [Ermittlung("REL: Relativer Wert bezogen auf den StdBemaszungsstilSkalierfaktor")]
        public const float StdSchriftgroesseZollREL = StdSchriftgroesseZoll / StdBemaszungsstilSkalierfaktorZoll;
        #endregion
        #region FreiraumRaumbedarf
        /// <summary>
        /// Mindestabstand zwischen Texten im mm-System
        /// </summary>
        public const float MinFreiraumMM = StdSchriftgroesseMM * 0.2f;

        /// <summary>
        /// Verhaeltnis Schriftgroesze zu Texthoehe bezogen auf den Standardmaszstab.
        /// Muesste bei geaenderter Schriftgroesze ggf. angepasst werden ( <see cref="StdSchriftgroesseREL"/> )
        /// </summary>
        public const float StdTextabstandVonBemaszungslinie = 0.05f;

        /// <summary>
        /// Mindestens <see cref="MinFreiraumMM"/>
        /// </summary>
        [Ermittlung("Mindestens MinFreiraumMM")]
        public const float StdTextabstandVonBemaszungslinieMM = 50;

        /// <summary>
        /// Height reserved for the text above the dimension line.
        /// </summary>
        private const double StdSchriftumfeldHoeheMM = 350.0;

        /// <summary>
        /// 158 + 350 = 508, the default rectangle height in Bemaszungsumfeld; both parts are cast
        /// to short before the addition.
        /// </summary>
        private const short StdBemaszungsumfeldHoeheMM = (short)XDIMGL_MaszlinienunterraumMM + (short)StdSchriftumfeldHoeheMM;
        #endregion

        #region faktische Sollmasze - von den Massangaben beim Zuschnitt bestellter Roll-Teppiche geerbt 
        /// <summary>
        /// (Imperial) Kleinstes uebliches Maszdarstellungsvielfache.
        /// </summary>
        public static readonly ValueTuple<ValueTuple<byte, byte>, float> MinMaszdarstellungsvielfachesZoll = Bruchzahl.Ueblichen[0];

        /// <summary>
        /// Starts at the first entry of Bruchzahl.Ueblichen, builds a Bruchzahl range from it with
        /// count argument 5 and factor 2, then reduces the fractions; static initializers run in
        /// textual order, so MinMaszdarstellungsvielfachesZoll must stay declared above this field.
        /// </summary>
        public static readonly ReadOnlyArray<Bruchzahl> MaszdarstellungsvielfacheZoll = new ReadOnlyArray<Bruchzahl>(Bruchzahl.Range(new Bruchzahl(((int)MinMaszdarstellungsvielfachesZoll.Item1.Item1, (int)MinMaszdarstellungsvielfachesZoll.Item1.Item2)), 5, new Faktor<int>(2), true).Reduzieren().ToArray());

        /// <summary>
        /// Uses the length of MaszdarstellungsvielfacheZoll as the range bound and converts each
        /// enumerated int to a Bruchzahl, so it depends on the inch array being initialized first;
        /// moving this field above it would make the initializer read a default array.
        /// </summary>
        public static readonly ReadOnlyArray<Bruchzahl> Maszdarstellungsvielfache = new ReadOnlyArray<Bruchzahl>(Zahlen_.EnumerateRange<int>(0, MaszdarstellungsvielfacheZoll.Length, 5).Select(n => (Bruchzahl)n).ToArray());
        #endregion

        [Ermittlung("Max")]
        private const double BasisMasztextzeichenlaenge = 800;
        /// <summary>
        /// Stays 1 unless the constructor finds a global component; it is passed on to
        /// ErstauszurollendeTeppichkanteZuGrundriss when rollout dimensions are computed.
        /// </summary>
        private readonly float GesamtUebergreifungszonenlaengenfaktor = 1;

        /// <summary>
        /// Leaves all lists null and Nkommastellenanzahl at 0; only the public constructor creates
        /// the lists.
        /// </summary>
        private BamMaszlinien() { }

        public BamMaszlinien(byte anzahlDezimalStellen, (byte lageId, Beschaffungsoption beschaffungsoption) zurKapazitaetsinitialisierung = default)
        {
            Nkommastellenanzahl = anzahlDezimalStellen;
            // The lists are created before any early return, so an instance built with the public
            // constructor never has a null list, even without a global component.
            Ueberlappungen = new List<Linie>();
            Grundrissentfernungen = new List<Linie>();
            Zwischenraeume = new List<Linie>();
            ErsteRolloutkanteZuGrundriss = new List<Linie>();
            TeppicheZuQuerrichtungsteppiche = new List<Linie>();

            // Without a global component, the factor stays 1 and the lists keep their default
            // capacity.
            if (null == BamGlo.Bauteil) return;

            // The factor is taken for index 1 of the component.
            GesamtUebergreifungszonenlaengenfaktor = BamGlo.Bauteil.GesamtUebergreifungszonenlaengenfaktor((Index)1);

            // Capacity is estimated only for a layer id inside Bewehrungslage<byte>.Basisbereich;
            // the default argument supplies lageId 0 and the default Beschaffungsoption.
            if (Bewehrungslage<byte>.Basisbereich.Miteinschliesst(zurKapazitaetsinitialisierung.lageId))
            {
                int iLage = zurKapazitaetsinitialisierung.lageId;

                // Reads the layer outline from the component; Betonumrisse may replace it with the
                // outline of the twin direction while the using block runs.
                BamPolyfamilien<Polygon> lageBetonumriss = BamGlo.Bauteil.Betonumrisse[iLage];
                // The Temporalmutation is disposed at the end of this block, so every use of
                // lageBetonumriss that relies on the replacement must stay inside it.
                using (Betonumrisse(iLage, ref lageBetonumriss, zurKapazitaetsinitialisierung.beschaffungsoption))
                {
                    // Measures the bounding frame of outline family 0.
                    Abmessungen<double> umschlag = lageBetonumriss.Aussenbegrenzungsrahmen(0).Abmessungen();
                    // For ETA layers width and height are swapped, so the X and Y counts below
                    // refer to the layer direction.
                    if (BamLage.IsETA(iLage)) umschlag = umschlag.Ausgetauscht();
                    (Anzahl<int> XAxisRandTepanzahl, Anzahl<int> YAxisQuerRandTepanzahl) possiblePeriodCounts = BamGlo.Bauteil.MoeglicheMinTeppichanzahlImBereich(iLage, in umschlag, 1500);
                    // Carpets along the border: with 3 along X and 2 along Y this gives 2 * (3 +
                    // 2) = 10.
                    Anzahl<int> numberTeppichsFitsInTotal = 2 * (possiblePeriodCounts.XAxisRandTepanzahl + possiblePeriodCounts.YAxisQuerRandTepanzahl);
                    // Carpets in the full grid: 3 * 2 = 6 for the same counts.
                    Anzahl<int> numberUnitsInPatternArray = Itemsgruppen.Produkt<Anzahl<int>>(possiblePeriodCounts);

                    // Overlaps lie between neighbours along X: (3 - 1) * 2 = 4; Math.Max keeps the
                    // capacity at 0 when the X count is 0 and the product would be negative.
                    Ueberlappungen.EnsureCapacity(Math.Max((possiblePeriodCounts.XAxisRandTepanzahl.Wert - 1) * possiblePeriodCounts.YAxisQuerRandTepanzahl.Wert, 0));
                    // Gaps lie between rows along Y: 3 * (2 - 1) = 3, clamped at 0 in the same
                    // way.
                    Zwischenraeume.EnsureCapacity(Math.Max(possiblePeriodCounts.XAxisRandTepanzahl.Wert * (possiblePeriodCounts.YAxisQuerRandTepanzahl.Wert - 1), 0));
                    // One floor-plan distance per border carpet, 10 in the example.
                    Grundrissentfernungen.EnsureCapacity(numberTeppichsFitsInTotal.Wert);
                    // One first-rollout-edge dimension per grid carpet, 6 in the example.
                    ErsteRolloutkanteZuGrundriss.EnsureCapacity(numberUnitsInPatternArray.Wert);
                }
            }
        }

        /// <summary>
        /// Returns a Temporalmutation built from the caller's outline reference and the outline to
        /// use in its place; the caller disposes it with using.
        /// </summary>
        private static Temporalmutation<BamPolyfamilien<Polygon>> Betonumrisse(int iLage, ref BamPolyfamilien<Polygon> lagebetonumrisse, Beschaffungsoption lagebewehrungsquelle)
        {
            BamPolyfamilien<Polygon> betonumrisse = lagebetonumrisse;

            // Only with Beschaffungsoption.Kopieren and an empty layer outline is the outline of
            // the twin direction (BamLage.RichtungZwilling) used; otherwise the layer's own
            // outline is passed through unchanged.
            if (lagebewehrungsquelle == Beschaffungsoption.Kopieren && lagebetonumrisse.IsNullOrEmpty()) betonumrisse = BamGlo.Bauteil.Betonumrisse[BamLage.RichtungZwilling(iLage)];

            // The ref parameter lets the Temporalmutation work on the caller's variable rather
            // than on a copy of it.
            return new Temporalmutation<BamPolyfamilien<Polygon>>(ref lagebetonumrisse, betonumrisse);
        }

        /// <summary>
        /// Ermittelt fuer jeden Teppich seinen Rahmen samt Rahmenknoten.
        /// </summary>
        private static Span<(OrientRechteck, InlineArray4<Punkt>)> TeppicheRahmendaten(ReadOnlySpan<BamTeppich> teppiche, Span<(OrientRechteck, InlineArray4<Punkt>)> rahmenpuffer)
        {
            // A buffer that is too small is replaced by a new heap array, so the returned span may
            // not point into the caller's buffer.
            if (rahmenpuffer.Length < teppiche.Length) rahmenpuffer = new (OrientRechteck, InlineArray4<Punkt>)[teppiche.Length];
            // anzahl always equals iTep here, so the result holds exactly one entry per carpet, in
            // carpet order.
            int anzahl = 0;
            for (int iTep = 0; iTep < teppiche.Length; iTep++)
            {
                OrientRechteck rahmen = teppiche[iTep].Rahmen();
                // Stores each frame together with its four nodes so later steps need not compute
                // the nodes again.
                rahmenpuffer[anzahl++] = (rahmen, rahmen.Knoten_());
            }
            // The slice cuts off unused buffer entries when the caller's buffer is longer than the
            // carpet list.
            return rahmenpuffer.Slice(0, anzahl);
        }

        /// <summary>
        /// Builds the rectangle reserved for a dimension text along a dimension line and returns
        /// the unit vector that points in the text-height direction.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static OrientRechteck Bemaszungsumfeld(in Linie maszlinie, out Vektor texthoehenrichtungEV
            , double umfeldHoehe = StdBemaszungsumfeldHoeheMM, double umfeldunterraum = 158)
        {
            // The rectangle runs along the dimension line with height umfeldHoehe (508 by
            // default); which axis index is used depends on the prevailing axis range of the line,
            // decided with the angle tolerance ZumTextplazierenAufLinieStattLinks.
            OrientRechteck rechteck = new OrientRechteck(in maszlinie, Itemsgruppen.MinItemindex(Linie.UeberwiegenderAchsenbereich(in maszlinie.P0, in maszlinie.P1, ZumTextplazierenAufLinieStattLinks)), umfeldHoehe);

            var richtungVektoren_EV = rechteck.Richtungsvektoren_EV();
            // The second direction vector is normalized so that the shift below moves exactly
            // umfeldunterraum units.
            texthoehenrichtungEV = richtungVektoren_EV.Item2.Normiert();
            // Writes the insertion point of the local rectangle through a readonly reference,
            // moving it umfeldunterraum units (158 by default) against the text-height direction,
            // so the area starts below the dimension line.
            Unsafe.AsRef(in rechteck.Einfuegept) = rechteck.Einfuegept.NaechsterInEinheitsrichtung(in texthoehenrichtungEV, -umfeldunterraum);
            return rechteck;
        }

        /// <summary>
        /// Maszlinie von der Mitte der Anfangskante bis zur angrenzenden Kante; keine, falls das gerundete Masz kleiner als <paramref name="mindestmasz"/> ist.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static Optional<Linie> Maszlinie(in Parallelogramm zuBemaszendeKanten, byte nachkommastellenanzahl, double mindestmasz = ToleranzN2)
        {
            // The dimension line starts at the middle of the start edge and runs along the unit
            // vector toward the adjacent edge.
            Punkt anfangsmitte = zuBemaszendeKanten.Anfangskante.Mitte();
            Vektor richtungEV = zuBemaszendeKanten.AngrenzenderEV(out double masz);
            // Rounding happens before the minimum check: with 2 decimals and the default minimum
            // 0.01, a raw 0.004 rounds to 0.00 and gives no line, while 0.006 rounds to 0.01 and
            // gives a line of length 0.01.
            masz = Zahlen_.Gerundet(masz, nachkommastellenanzahl);
            if (masz < mindestmasz) return default;
            // The end point uses the rounded length, so the drawn line matches the displayed
            // value.
            Punkt ende = anfangsmitte.NaechsterInEinheitsrichtung(in richtungEV, masz);
            return new Linie(in anfangsmitte, in ende);
        }

        /// <summary>
        /// Berechnet die Bemaszungsdaten zwischen parallel benachbarten Kanten. Masze zum Grundriss werden zurueckgegeben, Masze zwischen Teppichen in <paramref name="tep_tep"/>.
        /// </summary>
        /// <param name="tep_tep">Ausgabeliste der Masze zwischen benachbarten Teppichkanten</param>
        /// <param name="kanten">Die zu untersuchenden Kanten</param>
        private List<Bemaszungsdaten> Parallelnachbarnmaszlinien_TepZuGrundriss(in Span<LinienParallelitaet> kanten, int idGrundriss, out List<Bemaszungsdaten> tep_tep)
        {
            // Pairs that involve the floor-plan edge go into this returned list; all others go to
            // tep_tep.
            List<Bemaszungsdaten> tep_grundriss = new List<Bemaszungsdaten>();
            // Sized for one entry per edge, which is the most the loop can add.
            tep_tep = new List<Bemaszungsdaten>(kanten.Length);
            for (int iKante = 0; iKante < kanten.Length; iKante++)  // jede Teppichumrisslinie durchsuchen
            {
                ref LinienParallelitaet kante = ref kanten[iKante];
                // Finds the best parallel neighbour of this edge among all edges, including the
                // edge itself, which IstParallelnachbar rejects because the ids match.
                Linie teppichKante = ParallelerNachbarVon(in kante, kanten, idGrundriss, out var nachbarIndex, out double minAbstand, out Vektor ortVektor_EV);
                if (nachbarIndex.IsValid())
                {
                    Indexfolge indexfolge = new Indexfolge((Index)iKante, nachbarIndex);

                    // The index pair and the direction are reversed when the current edge is
                    // longer than its neighbour, so the shorter edge comes first and the vector
                    // points from it to the longer one.
                    if (kante.Linie.Laengenquadrat() > teppichKante.Laengenquadrat())
                    {
                        indexfolge = indexfolge.Umgekehrt();
                        ortVektor_EV = ortVektor_EV.Umgekehrt();
                    }

                    // A pair belongs to the floor-plan list when either edge carries the id
                    // idGrundriss.
                    List<Bemaszungsdaten> outputlist = ErweiterungenBCL.EqualsAny(idGrundriss, kante.Linie.Id, teppichKante.Id) ? tep_grundriss : tep_tep;
                    // ContainsAnyOrderOf ignores the order of the pair, so when both edges find
                    // each other the dimension is stored only once.
                    if (!outputlist.ContainsAnyOrderOf(indexfolge, Bemaszungsdaten.GrenzenSelektor))
                    {
                        // The distance is the square root of the squared parallel distance,
                        // rounded to the decimal count of this instance.
                        outputlist.Add(new Bemaszungsdaten(ortVektor_EV, indexfolge, Math.Round(minAbstand, Nkommastellenanzahl)));
                    }
                }
            }

            // KuerzesteMaszeBehalten runs over the full carpet-to-carpet list, from offset 0 to
            // its count; the floor-plan list is not passed to it.
            KuerzesteMaszeBehalten(tep_tep, new Indexoffset(0, tep_tep.Count), kanten);

            return tep_grundriss;
        }

        /// <summary>
        /// Works like Parallelnachbarnmaszlinien_TepZuGrundriss on plain lines but puts all pairs
        /// into one list; parallelism is checked with the Linie overload of IstParallelnachbar,
        /// which does not test for overlap.
        /// </summary>
        internal List<Bemaszungsdaten> Parallelnachbarn(Span<Linie> umrisse, int idAussenUmr)
        {
            List<Bemaszungsdaten> intersectLines = new List<Bemaszungsdaten>(umrisse.Length);

            for (int iKante = 0; iKante < umrisse.Length; iKante++)  // jede Teppichumrisslinie durchsuchen
            {
                ref Linie kante = ref umrisse[iKante];
                Linie nachbarUmriss = GetParallelNachbarVon(in kante, umrisse, idAussenUmr, out var nachbarIndex, out double minAbstand, out Vektor ortVektor_EV);
                // (Index)(-1) is the marker returned when no neighbour was found.
                if (nachbarIndex != (Index)(-1))
                {
                    List<Bemaszungsdaten> outputlist = intersectLines;
                    var intersecLinesIndexpair = new Indexfolge((Index)iKante, nachbarIndex);
                    if (!outputlist.ContainsAnyOrderOf(intersecLinesIndexpair, Bemaszungsdaten.GrenzenSelektor))
                    {
                        // Here the reversal is done after the duplicate check; since the check
                        // ignores order, the result is the same.
                        if (kante.Laengenquadrat() > nachbarUmriss.Laengenquadrat()) { intersecLinesIndexpair = intersecLinesIndexpair.Umgekehrt(); ortVektor_EV = ortVektor_EV.Umgekehrt(); }
                        outputlist.Add(new Bemaszungsdaten(ortVektor_EV, intersecLinesIndexpair, Math.Round(minAbstand, Nkommastellenanzahl)));
                    }
                }
            }
            return intersectLines;
        }


        /// <summary>
        /// Runs in two passes: the first pass stops at the first candidate that IstParallelnachbar
        /// accepts, and the second pass only looks at later candidates and replaces the choice
        /// through BisherigerAbstandErsetzen.
        /// </summary>
        public static Linie ParallelerNachbarVon(in LinienParallelitaet referenzkante, in Span<LinienParallelitaet> kandidaten, int idAussenUmr
            , out Index indexNachbar, out double minAbstand
            , out Vektor richtungZuNachbar)
        {
            // The squared distance is 0 until a neighbour is found; IstParallelnachbar never
            // accepts 0, so this value is never compared.
            const double ignoreMinimum = 0;
            double symmInauchtMin = ignoreMinimum;
            LinienParallelitaet keinNachbar = default;
            // The ref local points at a default value, so the same return statement yields a
            // default line when no neighbour exists.
            ref LinienParallelitaet parallelnachbarkante = ref keinNachbar;
            indexNachbar = (Index)(-1);
            // The loop condition ends the first pass as soon as indexNachbar is set.
            for (int iKandidaten = 0; iKandidaten < kandidaten.Length && indexNachbar == (Index)(-1); iKandidaten++)
            {
                ref LinienParallelitaet kandidatenkante = ref kandidaten[iKandidaten];
                var (entsprichtIdealNachbar, symm) = IstParallelnachbar(in referenzkante, in kandidatenkante, idAussenUmr);
                if (entsprichtIdealNachbar)
                {
                    parallelnachbarkante = ref kandidatenkante; indexNachbar = (Index)iKandidaten; symmInauchtMin = symm;
                }
            }

            // Without a neighbour, the distance and the direction come back as defaults together
            // with the default line.
            if (indexNachbar == (Index)(-1)) {
                minAbstand = default;
                richtungZuNachbar = default;
                return parallelnachbarkante.Linie;
            }
            Punkt referenzmitte = referenzkante.Linie.Mitte();
            Punkt probemitte = parallelnachbarkante.Linie.Mitte();
            // Squared midpoint distance of the current choice; it is used to break ties between
            // equal parallel distances.
            double mittenabstandsquadratRefZuProb = referenzmitte.AbstandsquadratZum(probemitte);

            for (int iKandidaten = (int)indexNachbar + 1; iKandidaten < kandidaten.Length; iKandidaten++)
            {
                ref LinienParallelitaet kandidatenkante = ref kandidaten[iKandidaten];
                var (entsprichtIdealNachbar, symm) = IstParallelnachbar(in referenzkante, in kandidatenkante, idAussenUmr);
                if (entsprichtIdealNachbar)
                {
                    // The tolerance ToleranzN2 = 0.01 is added to squared midpoint distances, so a
                    // tie is decided only by a clear difference.
                    if (BisherigerAbstandErsetzen(symmInauchtMin, in referenzmitte, mittenabstandsquadratRefZuProb, in kandidatenkante.Linie, symm, (TasksunguenstigeToleranz<double>)ToleranzN2))
                    { parallelnachbarkante = ref kandidatenkante; indexNachbar = (Index)iKandidaten; symmInauchtMin = symm; probemitte = parallelnachbarkante.Linie.Mitte(); mittenabstandsquadratRefZuProb = referenzmitte.AbstandsquadratZum(probemitte); }
                }
            }
            // Direction perpendicular from the reference edge to the chosen neighbour, used as the
            // dimension direction.
            richtungZuNachbar = indexNachbar > (Index)(-1) ? referenzkante.Linie.PependikularVektorZu(in kandidaten[(int)indexNachbar].Linie) : default;
            // symm is a squared distance: a value of 2500 gives a minimum distance of 50.
            minAbstand = Math.Sqrt(symmInauchtMin);
            return parallelnachbarkante.Linie;
        }

        /// <summary>
        /// Ein kleinerer Abstand ersetzt den bisherigen immer; bei gleichem Abstand nur, wenn der Mittenabstand um mehr als die Toleranz kuerzer wird.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool BisherigerAbstandErsetzen(double bisherigeAbstand, in Punkt suchermitte, double mittenabstandsquadratSucherZumNachbar, in Linie probeNeunachbar, double probeNeuabstand, TasksunguenstigeToleranz<double> mittenabstandstoleranz)
        {
            // Both distances are squared; for example 900 replaces 2500 at once.
            if (probeNeuabstand < bisherigeAbstand) return true;
            if (probeNeuabstand == bisherigeAbstand)
            {
                // On a tie of 2500 against a current midpoint square of 400: a candidate at
                // 399.995 gives 399.995 + 0.01 = 400.005, which is not less, so the current
                // neighbour stays; a candidate at 399 gives 399.01 and replaces it.
                return suchermitte.AbstandsquadratZum(probeNeunachbar.Mitte()) + mittenabstandstoleranz.Tolerance < mittenabstandsquadratSucherZumNachbar;
            }
            return false;
        }

        /// <summary>
        /// Same two-pass search as ParallelerNachbarVon for plain lines; accepted candidates need
        /// only be parallel within HexadezNumSys.N2, not overlapping.
        /// </summary>
        internal static Linie GetParallelNachbarVon(in Linie sucher, Span<Linie> umrisse, int idAussenUmr
            , out Index iNachbar, out double minAbstand
            , out Vektor richtungZuNachbar)
        {
            const double ignoreMinimum = 0;
            double symmInauchtMin = ignoreMinimum;
            // A default line that the ref local can point to, returned when no neighbour exists.
            Linie keinNachbar = default;
            ref Linie parallelnachbarkante = ref keinNachbar;
            iNachbar = (Index)(-1);
            for (int iUmriss = 0; iUmriss < umrisse.Length && iNachbar == (Index)(-1); iUmriss++)
            {
                ref Linie kanteIUmriss = ref umrisse[iUmriss];
                var (entsprichtIdealNachbar, symm) = IstParallelnachbar(in sucher, in kanteIUmriss, idAussenUmr);
                if (entsprichtIdealNachbar)
                {
                    parallelnachbarkante = ref kanteIUmriss; iNachbar = (Index)iUmriss; symmInauchtMin = symm;
                }
            }

            // Without a neighbour, all outputs are defaults and iNachbar stays at -1.
            if (iNachbar == (Index)(-1))
            {
                minAbstand = default;
                richtungZuNachbar = default;
                return parallelnachbarkante;
            }
            Punkt referenzmitte = sucher.Mitte();
            Punkt probemitte = parallelnachbarkante.Mitte();
            double mittenabstandsquadratRefZuProb = referenzmitte.AbstandsquadratZum(probemitte);

            for (int iKandidaten = (int)iNachbar + 1; iKandidaten < umrisse.Length; iKandidaten++)
            {
                ref Linie kandidatenkante = ref umrisse[iKandidaten];
                var (entsprichtIdealNachbar, symm) = IstParallelnachbar(in sucher, in kandidatenkante, idAussenUmr);
                if (entsprichtIdealNachbar)
                {
                    // Ties are broken in the same way as in ParallelerNachbarVon, with the
                    // tolerance 0.01 on squared midpoint distances.
                    if (BisherigerAbstandErsetzen(symmInauchtMin, in referenzmitte, mittenabstandsquadratRefZuProb, in kandidatenkante, symm, (TasksunguenstigeToleranz<double>)ToleranzN2))
                    { parallelnachbarkante = ref kandidatenkante; iNachbar = (Index)iKandidaten; symmInauchtMin = symm; probemitte = parallelnachbarkante.Mitte(); mittenabstandsquadratRefZuProb = referenzmitte.AbstandsquadratZum(probemitte); }
                }
            }
            // The perpendicular vector from the searching line to its neighbour.
            richtungZuNachbar = iNachbar > (Index)(-1) ? sucher.PependikularVektorZu(in umrisse[(int)iNachbar]) : default;
            // Square root of the smallest accepted squared distance, for example 2500 gives 50.
            minAbstand = Math.Sqrt(symmInauchtMin);
            return parallelnachbarkante;
        }


        /// <summary>
        /// Standardanzahl der Nachkommastellen.
        /// </summary>
        /// <param name="imperial">ob in imperialen Einheiten gemaeszt wird.</param>
        /// <returns></returns>
        public static byte StdNachkommastellenanzahl(bool imperial) => imperial ? MaxNachkommastellenanzahl : (byte)0;


        /// <summary>
        /// Maximal Anzahl Nachkommastellen, welche die Projekteinstellung vorgesehen hat, hoechstens <see cref="MaxNachkommastellenanzahl"/>.
        /// </summary>
        /// <returns></returns>
        public static byte Nachkommastellenanzahl() => Math.Min(BamGlo.Einstell.LaengenmaszGenakt.AnzNkommast, MaxNachkommastellenanzahl);
        /// <summary>
        /// Returns the same count as Nachkommastellenanzahl(), at most MaxNachkommastellenanzahl =
        /// 2, and also returns it cast to HexadezNumSys for callers that need that type.
        /// </summary>
        public static byte Nachkommastellenanzahl(out HexadezNumSys alsHex)
        {
            byte r = Nachkommastellenanzahl();
            alsHex = (HexadezNumSys)r;
            return r;
        }

        /// <summary>
        /// Winkeltoleranz, die bestimmt, ab wann der Masztext auf der Linie statt links davon platziert wird.
        /// </summary>
        private static TasksguenstigeToleranz<double> ZumTextplazierenAufLinieStattLinks { get; } = (TasksguenstigeToleranz<double>)Genauigkeitssteuerung_.WinkeltoleranzZuGegenkathete(0.35);

        /// <summary>
        /// Builds one edge record per kept frame edge of each carpet and writes each carpet's first
        /// rollout edge into ersteRolloutKanten at the carpet's position; teppicherahmen,
        /// ausnahmeTeppichkanten and ersteRolloutKanten must each have at least one entry per
        /// carpet, in the same order.
        /// </summary>
        internal static ReadOnlySpan<LinienParallelitaet> Teppichkantendaten(ReadOnlySpan<BamTeppich> teppiche, Anzahl<int> teppichindexoffset, Span<(OrientRechteck, InlineArray4<Punkt>)> teppicherahmen, Index<List<Index>>[] ausnahmeTeppichkanten, ref Span<LinienParallelitaet> ersteRolloutKanten, Span<LinienParallelitaet> puffer = default)
        {
            // At most four edges per carpet; three carpets need a buffer of 12.
            int gesamtanzahlTeppicheob = teppiche.Length * 4;
            if (puffer.Length < gesamtanzahlTeppicheob) puffer = new LinienParallelitaet[gesamtanzahlTeppicheob];
            var linien = ValueList<LinienParallelitaet>.FromBuffer(puffer);
            for (int iTep = 0; iTep < teppiche.Length; iTep++)
            {
                var (_, tepRahmenKnoten) = teppicherahmen[iTep];
                // The id of a carpet inside the whole layer is its local index plus the offset, so
                // carpet 2 with offset 10 gets id 12.
                int gesLage_IdTep = iTep + teppichindexoffset.Wert;
                var erstausgerollteRahmenkante = BamTeppich.ErsteAusgerollteRahmenKante(tepRahmenKnoten, gesLage_IdTep);
                // The first rollout edge is stored with a parallelism index computed with argument
                // 3, the same argument used for the edge data below, so both can be compared by
                // parallelism.
                ersteRolloutKanten[iTep] = new LinienParallelitaet(erstausgerollteRahmenkante, erstausgerollteRahmenkante.ParallelitaetIndex(3));

                var tepKnotenDaten = OrientRechteck.Kantendaten(tepRahmenKnoten, gesLage_IdTep, 3);
                Index<List<Index>> tepAus = ausnahmeTeppichkanten[iTep];
                // Without exclusions all four edges are added; with exclusions the listed indices
                // are left out, so a carpet that excludes edges 0 and 2 adds two edges.
                if (tepAus.Platzinhaber.IsNullOrEmpty())
                    linien.AddRange(tepKnotenDaten.InlineArrayAsReadOnlySpan(4));
                else
                {
                    // Distinct_ is called on the exclusion list before the membership tests.
                    tepAus.Platzinhaber.Distinct_();
                    for (Index i = 0; i < (Index)tepKnotenDaten.Length; i++)
                    {
                        if (!tepAus.Platzinhaber.Contains(i)) linien.Add(tepKnotenDaten.InlineArrayAsSpan(4)[(int)i]);
                    }
                }
            }
            // The span covers only the edges that were added, fewer than four per carpet when
            // exclusions apply.
            return linien.AsSpan();
        }

        /// <summary>
        /// Sammelt die Kanten des Betonumrisses und die Teppichumrisse und berechnet die Masze der erstauszurollenden Teppichkanten zum Grundriss.
        /// </summary>
        private List<Linie> ErsteRolloutmaszeZumGrundriss(int iLage, ReadOnlySpan<(OrientRechteck, InlineArray4<Punkt>)> teppicherahmen, Polygon betonumriss, out Rechteck umschlagAllerTeps, ref Span<LinienParallelitaet> ersteRolloutKanten, scoped ReadOnlySpan<LinienParallelitaet> teppicheumrisse, int idAussenUmr, out Span<LinienParallelitaet> teppicheUndBauteileKanten, Intervall01stelle<double>? kantenentlangPlatzierung = null, List<Linie> puffer = null)
        {
            // Capacity covers one edge per outline node plus all carpet edges.
            List<LinienParallelitaet> kanten = new List<LinienParallelitaet>(betonumriss.Knoten.Length + teppicheumrisse.Length);
            kanten.AddRange(betonumriss.Kantendaten(idAussenUmr, 3, 0));
            // With an empty outline the envelope is taken from the carpet frames, otherwise from
            // the frame of outline 0.
            umschlagAllerTeps = betonumriss.IsNullOrEmpty() ? teppicherahmen.Umschlag() : betonumriss.Rahmen(0);
            // Rollout dimensions are computed against the outline edges only, because the carpet
            // edges are added afterwards; the default placement along an edge is 0.5.
            List<Linie> rolloutmasze = ErstauszurollendeTeppichkanteZuGrundriss(teppicherahmen, in umschlagAllerTeps, ref ersteRolloutKanten, kanten.AsSpan(), Nkommastellenanzahl, GesamtUebergreifungszonenlaengenfaktor, kantenentlangPlatzierung ?? (Intervall01stelle<double>)0.5, puffer);
            // Carpet edges are added after the rollout dimensions, so teppicheUndBauteileKanten
            // lists the outline edges first and the carpet edges after them.
            kanten.AddRange(teppicheumrisse);
            teppicheUndBauteileKanten = kanten.AsSpan();
            return rolloutmasze;
        }

        /// <summary>
        /// Linien von einem im Container liegenden Knoten entlang seiner beiden Nachbarkanten bis zu den Containerkanten.
        /// </summary>
        internal static ListBis2<Linie> KnotenZuContainerkanten(in Span<Punkt> probeknoten, in Span<Punkt> containerkandidat, in Span<Linie> containerkandidatkanten)
        {
            // Finds a probe node inside the container; without one there are no lines.
            var chk = OrientRechteck.AnyKnotenImContainer(in probeknoten, in containerkandidat, false);
            if (chk.HasValue)
            {
                // The squared diagonal is used as the length of the search rays; for a 30 by 40
                // container the diagonal is 50 and the rays are 2500 long, well beyond the
                // container.
                double diagonalenquadrat = containerkandidat[0].AbstandsquadratZum(containerkandidat[2]);
                var knoten = chk.Value;
                // The two rays point away from the two neighbours of the node, taken with the
                // direction flags true and false.
                var richtung1 = knoten.P.VektorZu(probeknoten.Next(knoten.Index, true)).Umgekehrt();
                var richtung2 = knoten.P.VektorZu(probeknoten.Next(knoten.Index, false)).Umgekehrt();
                var (richtung1EV, richtung2EV) = Vektor.Normieren(in richtung1, in richtung2);
                ListBis2<Linie> r = default;
                // A ray is kept only if it hits a container edge at a squared distance of at least
                // 100, that is a length of at least 10.
                if (new Linie(in knoten.P, knoten.P.NaechsterInEinheitsrichtung(in richtung1EV, diagonalenquadrat)).SchneidetEineVon(containerkandidatkanten, out var ks1) && knoten.P.AbstandsquadratZum(ks1) >= Wesentlichkeitsschwellenmaszquadrat)
                    r = new ListBis2<Linie>(new Linie(in knoten.P, in ks1));
                if (new Linie(in knoten.P, knoten.P.NaechsterInEinheitsrichtung(in richtung2EV, diagonalenquadrat)).SchneidetEineVon(containerkandidatkanten, out var ks2) && knoten.P.AbstandsquadratZum(ks2) >= Wesentlichkeitsschwellenmaszquadrat)
                    r.TryAdd(new Linie((knoten.P, ks2)), out r);
                return r;
            }
            return default;
        }

        /// <summary>
        /// Prueft, ob die Mitte der Maszlinie in einem der Teppichrahmen liegt.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static bool MitteInEinemTeppichrahmen(in Linie maszlinie, ReadOnlySpan<(OrientRechteck, InlineArray4<Punkt>)> teppicherahmen)
        {
            // Returns true at the first frame that contains the midpoint, and false for an empty
            // frame list.
            Punkt mitte = maszlinie.Mitte();
            foreach (var (rahmen, rahmenknoten) in teppicherahmen)
            {
                if (mitte.IsIm(in rahmen, false, rahmenknoten.InlineArrayAsReadOnlySpan(4), 3)) return true;
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void ErsteRolloutkantenBereinigen(ref Span<LinienParallelitaet> ersteRolloutkanten, scoped ReadOnlySpan<LinienParallelitaet> schalungskanten, Span<int> _1inlinePointer)
        {
            // After sorting, edges with the same parallelism lie side by side, so only
            // neighbouring entries need to be compared.
            ersteRolloutkanten.Sort();   // Parallele Kanten sollten hintereinander liegen 
            // The wrapper removes entries inside the span; _1inlinePointer is the storage it uses
            // while doing so.
            var ersteRolloutkantenCollLst = new RemoveCollItemWrapper<LinienParallelitaet>(ersteRolloutkanten, _1inlinePointer);
            int i1 = 1;
            // Depth is the current count of kept entries and shrinks with each removal.
            while (i1 < ersteRolloutkantenCollLst.Depth)
            {
                var i0 = i1 - 1;
                ref LinienParallelitaet ersteRolloutkante_i = ref ersteRolloutkantenCollLst.AsRef(i0);
                ref LinienParallelitaet ersteRolloutkante_iPlus1 = ref ersteRolloutkantenCollLst.AsRef(i1);
                // Two neighbouring edges with the same parallelism count as duplicates when their
                // shortest squared distance is below 2500, that is closer than 50.
                if (ersteRolloutkante_iPlus1.Parallelitaet == ersteRolloutkante_i.Parallelitaet && ersteRolloutkante_iPlus1.Linie.KurzesterAbsAbstandsquadratZur(in ersteRolloutkante_i.Linie) < MindestZwischenraummaszquadrat)
                {
                    // The earlier edge is removed if it overlaps a formwork edge, otherwise the
                    // later one; i1 is not advanced, so a run of close edges collapses step by
                    // step into one.
                    if (ersteRolloutkante_i.Linie.UebergreiftIrgendeineVon(schalungskanten)) ersteRolloutkantenCollLst.WegschiebenAn(i0);
                    else ersteRolloutkantenCollLst.WegschiebenAn(i1);
                }
                else
                { i1++; }
            }
            // The caller's span is replaced only when entries were removed.
            if (ersteRolloutkanten.Length > ersteRolloutkantenCollLst.Depth) ersteRolloutkanten = ersteRolloutkantenCollLst.Stand();
        }

        /// <summary>
        /// Verschiebt <paramref name="bereich"/> in Suchrichtung, bis er keinen besetzten Bereich mehr kreuzt; keiner, falls er dabei den Umschlag verlaesst.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static Optional<OrientRechteck> FreienBereichSuchen(in OrientRechteck bereich, in Rechteck umschlagAllerTeps, ReadOnlySpan<OrientRechteck> besetzterBereiche, double freiplatzsuchverschiebung, in Vektor freiplatzsuchrichtungEV)
        {
            bool belegt;
            OrientRechteck kandidat = bereich;
            // Each round first checks that the insertion point still lies inside the envelope,
            // border included; leaving the envelope ends the loop with belegt false.
            while (belegt = kandidat.Einfuegept.IsIm(in umschlagAllerTeps, true))
            {
                belegt = kandidat.KreuztEineVon(besetzterBereiche);
                if (!belegt) break;

                // Each blocked position moves the area one step further; with a step of 100, two
                // blocked positions give a shift of 200.
                kandidat = kandidat.VerschobenUm(freiplatzsuchverschiebung, in freiplatzsuchrichtungEV);
            }
            // belegt is also false after the area left the envelope, so the second inside check
            // tells a free area from a failed search.
            if (!belegt && kandidat.Einfuegept.IsIm(in umschlagAllerTeps, true)) return kandidat;
            return default;
        }

        /// <summary>
        /// Sammelt die Rahmenkanten der Teppiche ohne die ausgenommenen Kanten sowie die Umrisskanten des Bauteils.
        /// </summary>
        internal static List<Linie> TeppichUndUmrisskanten(int iLage, Span<BamTeppich> teppiche, ReadOnlySpan<(OrientRechteck, InlineArray4<Punkt>)> teppicherahmen, Index<List<Index>>[] bemassteTeppichkanten, Span<Linie> rahmenkantenPuffer, out int bauteilumrissId)
        {
            // Capacity for four frame edges per carpet; the component outline edges may enlarge
            // the list.
            List<Linie> rahmenUndUmrisskanten = new List<Linie>(teppiche.Length * 4);
            int idTepRahmen = 0;
            for (int iTep = 0; iTep < teppiche.Length; iTep++)
            {
                // Carpet frames get the ids 0 to n - 1 in carpet order; the shared
                // rahmenkantenPuffer is reused, so its edges are copied into the list before the
                // next carpet.
                Span<Linie> rahmenkanten = OrientRechteck.OrthoKanten(teppicherahmen[iTep].Item2, idTepRahmen++, 0.001, rahmenkantenPuffer);
                Index<List<Index>> tepAus = bemassteTeppichkanten[iTep];
                if (tepAus.Platzinhaber.IsNullOrEmpty())
                    rahmenUndUmrisskanten.AddRange(rahmenkanten);
                else
                {
                    // Distinct_ is called on the exclusion list before the indices are tested.
                    tepAus.Platzinhaber.Distinct_();
                    for (int i = 0; i < rahmenkanten.Length; i++)
                        if (!tepAus.Platzinhaber.Contains((Index)i)) rahmenUndUmrisskanten.Add(rahmenkanten[i]);
                }
            }

            // Umriss der Randverstaerkung
            BamGlo.Bauteil.Umrisskanten(iLage, -1, true, idTepRahmen + 1, rahmenUndUmrisskanten);
            // For three carpets the frames use ids 0 to 2 and the outline edges are added with id
            // 4; incrementing here also gives 4, so bauteilumrissId matches the id of the outline
            // edges.
            bauteilumrissId = ++idTepRahmen;

            return rahmenUndUmrisskanten;
        }

        [Anwendungskontext("Platz stellt einen Teppich dar.")]
        internal static void AusnahmenUndRollrichtungenInitialisieren(ReadOnlySpan<BamTeppich> teps, out Index<List<Index>>[] bemassteTeppichkanten, ref Span<Vektor> tepsRollrichtungenEV, Anzahl<int> teppichindexoffset = default)
        {
            // One empty exclusion list per carpet, tagged with the carpet's index in the layer,
            // that is its local index plus the offset.
            bemassteTeppichkanten = new Index<List<Index>>[teps.Length];
            for (int i = 0; i < teps.Length; i++)
            {
                bemassteTeppichkanten[i] = new Index<List<Index>>(new List<Index>(), (Index)(i + teppichindexoffset.Wert));
                // The caller's span must already hold at least one entry per carpet; it is written
                // in place and not enlarged.
                tepsRollrichtungenEV[i] = teps[i].RolloutrichtungAusSgrp_EV();
            }
        }
        internal static void RahmenUndKnotenErgaenzen(ReadOnlySpan<BamTeppich> teps, ref Span<OrientRechteck> tepsRahmen, ref InlineArray4<Punkt>[] tepRahmenKnoten)
        {
            // Frames are computed only when the caller passed none.
            if (tepsRahmen.IsNullOrEmpty())
            {
                tepsRahmen = new OrientRechteck[teps.Length];
                for (int i = 0; i < teps.Length; i++) tepsRahmen[i] = teps[i].Rahmen();
            }
            // Nodes are derived from the frames only when missing, and there is one node entry per
            // frame.
            if (tepRahmenKnoten.IsNullOrEmpty())
            {
                tepRahmenKnoten = new InlineArray4<Punkt>[tepsRahmen.Length];
                // One four-point stack buffer is reused for every frame.
                Span<Punkt> knotenpuffer = stackalloc Punkt[4];
                for (int iPl = 0; iPl < tepsRahmen.Length; iPl++)
                {
                    tepsRahmen[iPl].Knoten(ref knotenpuffer);
                    tepRahmenKnoten[iPl] = _Inlinesammlungsausdruecke.Create4(in knotenpuffer[0], in knotenpuffer[1], in knotenpuffer[2], in knotenpuffer[3]);
                }
            }
        }

        /// <summary>
        /// Falls sich aus den Schnittpunkten ein Rechteck ergibt, wird es in <paramref name="rechteck"/> hinterlegt.
        /// </summary>
        /// <returns> true falls ein Rechteck sich ergibt, ansonsten false </returns>
        internal static bool UeberlappungsrechteckErmitteln(ReadOnlySpan<Schnittstellenbericht> uberlappungPts, out Parallelogramm rechteck, ReadOnlySpan<Punkt> tepRahmenKnoten_i, Span<Punkt> _4KnotenPuffer, bool fall4Ignorieren = true)
        {
            // Only a count of 5, or 4 when fall4Ignorieren is false, leads to a rectangle; any
            // other count returns false.
            int anzahlKnoten = Ueberlappungsknotenanzahl(uberlappungPts, tepRahmenKnoten_i);
            if (anzahlKnoten == 5 || (!fall4Ignorieren && anzahlKnoten == 4))
            {
                // The intersection points are copied into the four-node buffer and ordered as a
                // rectangle before the parallelogram is built from its first edge and third node.
                uberlappungPts.Select(Schnittstellenbericht.SchnittptSelektor, ref _4KnotenPuffer);
                OrientRechteck.ZuRechteckAnordnen(_4KnotenPuffer, 0);
                rechteck = new Parallelogramm(new Linie(in _4KnotenPuffer[0], in _4KnotenPuffer[1]), in _4KnotenPuffer[2]);
                return true;
            }
            // On false, rechteck is left uninitialized, so callers may read it only after a true
            // result.
            Unsafe.SkipInit(out rechteck);
            return false;
        }
        /// <summary>
        /// Prueft, ob beide Kanten verschieden, gleich ausgerichtet und sich uebergreifend sind und ob ihr Abstand als Masz in Frage kommt.
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static (bool result, double symm) IstParallelnachbar(in LinienParallelitaet umriss0kante, in LinienParallelitaet umriss1kante, int idAussenumriss)
        {
            // The squared distance counts only for two edges with different ids, the same
            // parallelism value and overlap as reported by Uebergreift; otherwise it is 0.
            double symm = (umriss0kante.Linie.Id != umriss1kante.Linie.Id && umriss0kante.Parallelitaet == umriss1kante.Parallelitaet && umriss0kante.Linie.Uebergreift(in umriss1kante.Linie))
            ? umriss0kante.Linie.AbstandsquadratZurParallele(in umriss1kante.Linie)
            : 0;
            // A distance of 0 is never accepted; two carpet edges 30 apart give 900 < 2500 and are
            // rejected, while the same distance to an edge with the outer outline id is accepted.
            return (symm > 0 && (ErweiterungenBCL.EqualsAny(idAussenumriss, umriss0kante.Linie.Id, umriss1kante.Linie.Id) || symm >= MindestZwischenraummaszquadrat),
                symm);
        }
        /// <summary>
        /// Prueft, ob beide Linien verschieden und parallel sind und ob ihr Abstand als Masz in Frage kommt.
        /// </summary>
        /// <param name="umriss0kante"></param>
        /// <param name="umriss1kante"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static (bool result, double symm) IstParallelnachbar(in Linie umriss0kante, in Linie umriss1kante, int idAussenumriss)
        {
            // This overload tests parallelism with HexadezNumSys.N2 and does not test for overlap.
            double symm = (umriss0kante.Id != umriss1kante.Id && umriss0kante.IsParallelTo(in umriss1kante, HexadezNumSys.N2))
            ? umriss0kante.AbstandsquadratZurParallele(in umriss1kante)
            : 0;
            // Same acceptance rule as the other overload: above 0, and either on the outer outline
            // or at least 2500 squared, that is 50 apart.
            return (symm > 0 && (ErweiterungenBCL.EqualsAny(idAussenumriss, umriss0kante.Id, umriss1kante.Id) || symm >= MindestZwischenraummaszquadrat),
                symm);
        }
        internal static Span<Vektor> Rollrichtungen(ReadOnlySpan<BamTeppich> teps, Span<Vektor> puffer = default)
        {
            // A buffer that is too short is replaced by a new array, so the result may not point
            // into the caller's buffer.
            if(puffer.Length < teps.Length) puffer = new Vektor[teps.Length];
            Index of = 0;
            foreach (var tep in teps)
              puffer[(int)of++] = tep.RolloutrichtungAusSgrp_EV();
            // The slice holds exactly one rollout direction per carpet, in carpet order.
            return puffer[..of.Wert];
        }
    }
}
