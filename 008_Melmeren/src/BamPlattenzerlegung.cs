

/*
 * Splits one reinforcement layer of a slab into carpets, which are rollable sets of bar groups.
 * The outline is first slit through its holes, then cut at cusps into monotone polygons, then into
 * rollable polygons, and finally by the allowed carpet width. The bars inside each polygon become
 * bar groups, and overlap splices are formed between groups of neighbouring polygons. The groups
 * are then turned into BamTeppich objects, which are numbered, split when too heavy and checked
 * for band offset. The instance buffers are shared between methods and cleared at the start of
 * each use, so their contents hold only until the next call.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Melmeren;

public partial class BamPlattenzerlegung
{
    private readonly List<Polygon> FastMonotonenPuffer;
    /// <summary>
    /// Receives the monotone polygons produced in the inner PlatteZerteilen; it is cleared before
    /// each use.
    /// </summary>
    private readonly List<Polygon> MonotonenPuffer;
    /// <summary>
    /// Holds the rollable polygons. Later steps replace, insert and remove entries in place, and
    /// stay index-aligned with the per-polygon bar lists and roll-over hole lists.
    /// </summary>
    private readonly List<Polygon> AusrollbarenPuffer;
    private readonly List<Polygon> AusrollbarenSammlung;
    /// <summary>
    /// Collects the carpets of one outline family in the outer PlatteZerteilen. It is cleared per
    /// family, so its contents are copied into the result before the next family starts.
    /// </summary>
    private readonly List<BamTeppich> TeppichePuffer;
    /// <summary>
    /// Collects spliced groups across every partner carpet of one UebergreifungsstoesseErstellen
    /// pass. The caller compares its count before and after each partner to detect whether a splice
    /// happened.
    /// </summary>
    private readonly List<BamStabgruppe> SgrpnPufferBeimSpleissen;
    /// <summary>
    /// Leftover trapezes from one source group and partner carpet; they are reinserted right after
    /// the source group.
    /// </summary>
    private readonly List<BamStabgruppe> RestSgrpnPufferBeimSpleissenpez;
    /// <summary>
    /// Reused by KurzeStablaengenAbspalten for each carpet. Its contents are cloned before being
    /// attached to a new carpet because the next carpet clears it.
    /// </summary>
    private readonly List<BamStabgruppe> KurzeStablaengenpuffer;
    /// <summary>
    /// Passed to QuermaszkonfliktBehandeln each time Rest2StaebeStabgrpEntf runs.
    /// </summary>
    private readonly Quermaszkonfliktstellen QuerkonfliktstellenPuffer;
    /// <summary>
    /// Passed to UebergreifungslaengenupdateFuer for each overlapping group, so the same list
    /// persists across all splices of this instance.
    /// </summary>
    private readonly List<(FlaechenbewDaten, Uebergreifungstosslayout<float>)> UebergreifungstossInventar;
    /// <summary>
    /// This buffer and the next two are handed through to StabgruppenZumTeppichFertigen and
    /// QueuezurteppichSichern for every carpet built from non-carpet groups.
    /// </summary>
    private readonly List<BamStabgruppe> PufferZur2Baenderanforderung;
    private readonly List<BamStabgruppe> PufferZurBreitNachSchmalRegeln;
    private readonly BamTepPruefungsbericht Berichtpuffer;
    /// <summary>
    /// Stays null unless the constructor receives a list of file names.
    /// </summary>
    private Teppiche? QuerlageTeppiche;
    /// <summary>
    /// The least number of bars a group set must reach before QuerbelegungNichtgenugTeppichZuWerden
    /// lets it remain a carpet.
    /// </summary>
    public const byte MinTeppichstabanzahl = 4;
    private const short MaxKanteBereitsGezogen = 10;
    private const short MinKanteBereitsGezogen = -10;
    public const Angelegenheitstand FallbehandlungMinBandoffsetVomStabende = Angelegenheitstand.Warnbar;

    public bool StabrichtY { get; init; }

    /// <summary>
    /// The constructor sets this to the negation of StabrichtY, so exactly one of the two is true.
    /// </summary>
    private bool StabrichtX { get; init; }

    /// <summary>
    /// XSI when bars run in X, otherwise ETA. BFUmrFragmente and the carpet boundaries receive this
    /// value.
    /// </summary>
    private Hauptrichtung Stabricht { get; init; }

    public Lagenseite Plattenseite { get; init; }

    /// <summary>
    /// This buffer and the next two are scratch lists for ZuBreitAusrollbarenTeilen. They are
    /// initialised here rather than in the constructor, so they exist even on the private
    /// constructor path.
    /// </summary>
    private readonly List<Polygon> FragmenteNachKonkavkantenPuffer = new List<Polygon>();
    private readonly List<Polygon> FragmenteNachTeppichbreitePuffer = new List<Polygon>();
    private readonly List<Polygon> FragmentePuffer = new List<Polygon>();

    /// <summary>
    /// Leaves every readonly buffer except the three fragment lists unassigned, so instances made
    /// here cannot run the decomposition methods that use those buffers.
    /// </summary>
    private BamPlattenzerlegung() { }

    /// <summary>
    /// Fixes bar direction and slab side for the lifetime of the instance and allocates all
    /// reusable buffers once.
    /// </summary>
    public BamPlattenzerlegung(bool stabrichtY, Lagenseite plattenseite, string[]? querlageTeppichdateien = null)
    {
        StabrichtY = stabrichtY;
        StabrichtX = !stabrichtY;
        Plattenseite = plattenseite;
        Stabricht = StabrichtX ? Hauptrichtung.XSI : Hauptrichtung.ETA;
        FastMonotonenPuffer = new List<Polygon>();
        MonotonenPuffer = new List<Polygon>();
        AusrollbarenPuffer = new List<Polygon>();
        AusrollbarenSammlung = new List<Polygon>();
        TeppichePuffer = new List<BamTeppich>();
        SgrpnPufferBeimSpleissen = new List<BamStabgruppe>();
        RestSgrpnPufferBeimSpleissenpez = new List<BamStabgruppe>();
        KurzeStablaengenpuffer = new List<BamStabgruppe>();
        // The conflict-spot buffer starts with NaN as its constructor value.
        QuerkonfliktstellenPuffer = new(double.NaN);
        UebergreifungstossInventar = new();
        PufferZur2Baenderanforderung = new();
        PufferZurBreitNachSchmalRegeln = new();
        Berichtpuffer = new();

        // Cross-layer carpets are loaded only when file names are given; otherwise
        // QuerlageTeppiche stays null.
        if (querlageTeppichdateien != null)
        {
            QuerlageTeppiche = new(querlageTeppichdateien);
        }
    }
    /// <summary>
    /// Splits an outline wherever a hole lies over a concave edge, using an explicit stack for
    /// pending parts. Each call to the three-argument overload yields one or two parts. When there
    /// are two, the second part and its enclosed holes are pushed onto polysZwischenGespeichert,
    /// and the first part is split further. A part that no longer splits goes to finalPolys, and
    /// the most recently pushed part is popped and processed next. Example: A splits into A1 and B,
    /// then A1 splits into A2 and C; the final order is A2, C, B.
    /// </summary>
    public static void UmrissTeilenIfLochUberKonkavKanteSteht(Bewehrungsfeld umriss, List<Polygon> loecher, ref List<Polyfamilie<Bewehrungsfeld>> polysZwischenGespeichert, ref List<Polyfamilie<Bewehrungsfeld>> finalPolys, bool StabrichtX)
    {
        do
        {
            Bewehrungsfeld[] splittings = UmrissTeilenIfLochUberKonkavKanteSteht(umriss, loecher, StabrichtX);

            if (splittings.Length > 1)
            {
                // The second part takes its enclosed holes from loecher before the first part does
                // the same on the next line.
                polysZwischenGespeichert.Add(new(splittings[1], splittings[1].VolligInnenliegendenExtrahieren(ref loecher)));
                var umriss2 = splittings[0].VolligInnenliegendenExtrahieren(ref loecher);
                UmrissTeilenIfLochUberKonkavKanteSteht(splittings[0], umriss2, ref polysZwischenGespeichert, ref finalPolys, StabrichtX);
            }
            else
            {
                // A part that yields a single piece is final and keeps the holes lying fully
                // inside it.
                finalPolys.Add(new(splittings[0], splittings[0].VolligInnenliegendenExtrahieren(ref loecher)));

                // Pops the most recently pushed part, so pending parts are finished in last-in,
                // first-out order.
                if (polysZwischenGespeichert.Count > 0)
                {
                    splittings[0] = polysZwischenGespeichert.Last().Aussenumriss;
                    var localloecher = polysZwischenGespeichert.Last().Normalloecher;
                    polysZwischenGespeichert.RemoveAt(polysZwischenGespeichert.Count - 1);
                    UmrissTeilenIfLochUberKonkavKanteSteht(splittings[0], localloecher, ref polysZwischenGespeichert, ref finalPolys, StabrichtX);
                }
            }
        }
        while (polysZwischenGespeichert.Count > 0);
    }

    /// <summary>
    /// Cuts a polygon at cusps until every piece is monotone, using the same push-and-pop scheme as
    /// the outline splitting above. The second piece of each split waits in restPolys while the
    /// first is cut further. Pieces that no longer split go to finalMonotonePolys. When the
    /// outermost call returns, restPolys is empty, so a caller can reuse the list for the next
    /// polygon.
    /// </summary>
    public static void MonotonePolysFertigen(Polygon polyKnoten, ref List<Polygon> restPolys, ref List<Polygon> finalMonotonePolys, bool StabrichtX, int iLage)
    {
        // The splitting orientation must be set before AnEinemCuspsTeilen reads it; it follows the
        // bar direction.
        polyKnoten.SetZerlegungsorient(StabrichtX.ToBool());

        do
        {
            List<Polygon> splittings = polyKnoten.AnEinemCuspsTeilen(StabrichtX, true);

            if (splittings.Count > 1)
            {
                restPolys.Add(splittings[1]);

                MonotonePolysFertigen(splittings[0], ref restPolys, ref finalMonotonePolys, StabrichtX, iLage);
            }
            else
            {
                finalMonotonePolys.Add(splittings[0]);


                if (restPolys.Count > 0)
                {
                    splittings[0] = restPolys.Last();
                    restPolys.RemoveAt(restPolys.Count - 1);
                    MonotonePolysFertigen(splittings[0], ref restPolys, ref finalMonotonePolys, StabrichtX, iLage);
                }
            }
        }
        while (restPolys.Count > 0);
    }

    /// <summary>
    /// Builds the carpets of one layer, working through each outline family in turn. Each family
    /// with bars is split at the carpet boundaries of the layer, and its marked holes are moved to
    /// the roll-over list. Its fragments are then decomposed into carpets, which are renumbered,
    /// spaced and split when too heavy. Carpet numbers continue from teppichnummerVersatzzahl
    /// across families. Every new carpet, and every non-carpet group added to the layer meanwhile,
    /// is tagged with the family index.
    /// </summary>
    internal List<BamTeppich> PlatteZerteilen(int echteILage, Stabfeldfamilien mnt, int teppichnummerVersatzzahl)
    {
        // Cuts one outline family at each carpet boundary in turn. The first boundary splits the
        // whole family, and every later boundary is applied to each current piece. When a piece
        // splits, its first part replaces it and the second is inserted after it, and k steps past
        // the insert so the same boundary does not test it again. Example: boundary 1 gives [P,
        // Q]; boundary 2 splits P, giving [P1, P2, Q].
        static List<BamBewehrungsfeldfamilie> BFUmrFragmente(BamPolyfamilie<Bewehrungsfeld> umrisse, Teppichgrenze[] tgrenzen, List<OrthoStab> staebe, Hauptrichtung Stabricht, int iLage)
        {
            List<BamBewehrungsfeldfamilie> tBfUmrfamilien;

            // With boundaries, holes come from the layer-wide list and the roll-over list starts
            // empty. Without boundaries, the family keeps its own normal and roll-over holes.
            var umrissloecher = BamGlo.Bauteil.BFUmrLoecher(iLage);

            if (tgrenzen.Length != 0)
            {
                tBfUmrfamilien = tgrenzen[0].Teile(new BamBewehrungsfeldfamilie(umrisse.Aussenumriss, staebe, umrissloecher, new List<Polygon>(0)), Stabricht, iLage).ToList();

                for (int j = 1; j < tgrenzen.Length; j++)
                {
                    for (int k = 0; k < tBfUmrfamilien.Count; k++)
                    {
                        var tmpsplits = tgrenzen[j].Teile(tBfUmrfamilien[k], Stabricht, iLage);
                        if (tmpsplits.Length > 1)
                        {
                            tBfUmrfamilien[k] = tmpsplits[0];
                            tBfUmrfamilien.Insert(++k, tmpsplits[1]);
                        }
                    }
                }

                // The splitting orientation is reset on every piece, but only in the branch where
                // boundaries actually cut the family.
                var StabrichtX = Stabricht == Hauptrichtung.XSI;
                foreach (var item in tBfUmrfamilien)
                {
                    item.Umriss.SetZerlegungsorient(StabrichtX.ToBool());
                }
            }
            else
            {
                tBfUmrfamilien = new List<BamBewehrungsfeldfamilie>() { new(umrisse.Aussenumriss, staebe, umrisse.Normalloecher!, umrisse.Ueberrollloecher!) };
            }

            return tBfUmrfamilien;
        }
        // Accumulates the carpets of all families, because TeppichePuffer is cleared for each
        // family.
        List<BamTeppich> rTeppiche = new();

        // Passed by ref to each fragment, so numbers keep rising across fragments and families.
        var zuletztVergebeneLfdNr = teppichnummerVersatzzahl;
        // Reused across calls of the local function. It grows to the largest carpet count seen,
        // and only a slice of that size is handed on.
        var laengsminpuffer = new List<double>();
        // The caller passes TeppichePuffer itself, so the count read from the parameter and the
        // span taken from the field describe the same list. Renumbering runs before spacing, and
        // both receive the same slice.
        void UmnummerierenDannAbstandZwDenGestossenenSchaffen(List<BamTeppich> teppichePuffer, int iNBBliste)
        {
            if (teppichePuffer.Count > laengsminpuffer.Count)
            {
                // SetCount grows the list without adding elements one by one, so the span slice
                // below is long enough.
                CollectionsMarshal.SetCount(laengsminpuffer, teppichePuffer.Count);
            }
            var span_queruntergrenzen = laengsminpuffer.AsSpan()[0..teppichePuffer.Count];

            var span = TeppichePuffer.AsSpan();
            var spanReadOnly = span.AsReadOnly();

            BamTeppich_.Umnummerieren(spanReadOnly, StabrichtX, iNBBliste, span_queruntergrenzen);
            span.AbstandZwDenGestossenenSchaffen(StabrichtX, ref BamGlo.Bauteil.NBB[iNBBliste].Stabgruppen, span_queruntergrenzen, TernaryNumSys.N2);
        }

        var umrissFamilien = BamGlo.Bauteil.Bewehrungsumrisse[echteILage];
        var tges = BamGlo.Bauteil.TGR[echteILage].TGgrenzen;
        for (int i = 0; i < umrissFamilien.Count; i++)
        {
            var umrQuelle = umrissFamilien[i];
            // A null bar family means the outline holds no bars of this layer. It is skipped,
            // yields no carpets and leaves its index unused.
            var mntTeppQuelle = mnt.Stabfamilie(umrQuelle.Aussenumriss);

            if (mntTeppQuelle != null)
            {
                var StabgruppenFamilienumrisse = BFUmrFragmente(umrQuelle, tges, mntTeppQuelle, Stabricht, echteILage);
                UeberrollbareLoecherSeparieren(StabgruppenFamilienumrisse);

                // The cross coordinate of the first bar is the lower bound for all fragments of
                // this family; First() throws on an empty bar family.
                var querUntergrenze = mntTeppQuelle.First().Quer;
                TeppichePuffer.Clear();
                var nBB_TeppichePufferLaufendIndex = TeppichePuffer;
                // Remembers how many non-carpet groups existed before this family, so only the
                // groups added by it are tagged afterwards.
                var nbbStabgruppenlisteAnzahlVorherigeTeppichFamilien = BamGlo.Bauteil.NBB[echteILage].Stabgruppen.Count;

                for (int j = 0; j < StabgruppenFamilienumrisse.Count; j++)
                {
                    // Each fragment appends to the same buffer through the ref alias and advances
                    // the shared running number.
                    PlatteZerteilen(StabgruppenFamilienumrisse[j], ref nBB_TeppichePufferLaufendIndex, ref zuletztVergebeneLfdNr, echteILage, querUntergrenze);
                }

                UmnummerierenDannAbstandZwDenGestossenenSchaffen(nBB_TeppichePufferLaufendIndex, echteILage);

                // Heavy carpets are split only after renumbering and spacing, and may insert new
                // carpets with higher numbers.
                ZuSchwereTeppicheTeilen(TeppichePuffer, echteILage, Berichtpuffer);


                foreach (var tep in TeppichePuffer)
                {
                    // The highest number is re-read after splitting, because split pieces receive
                    // numbers above the one the fragments stopped at.
                    tep.BFUmrFamilie = (Index)i;
                    if (tep.LfdNr > zuletztVergebeneLfdNr)
                    {
                        zuletztVergebeneLfdNr = tep.LfdNr;
                    }
                }

                rTeppiche.AddRange(TeppichePuffer);

                var localNbbStabgruppenliste = BamGlo.Bauteil.NBB[echteILage].Stabgruppen;
                // Tags only the groups from the remembered count onward, that is, groups released
                // during this family.
                for (int j = nbbStabgruppenlisteAnzahlVorherigeTeppichFamilien; j < localNbbStabgruppenliste.Count; j++)
                {
                    localNbbStabgruppenliste[j].BFUmrFamilie = (Index)i;
                }
            }
        }

        return rTeppiche;
    }

    /// <summary>
    /// Moves every hole marked Markiert from the normal list to the roll-over list and keeps the
    /// relative order. The index advances only when nothing is removed, so the element that slides
    /// into position i is still tested. Example: [a*, b, c*] leaves normal holes [b] and roll-over
    /// holes [a, c]. A missing roll-over list is created first.
    /// </summary>
    private static void UeberrollbareLoecherSeparieren(List<BamBewehrungsfeldfamilie> familien)
    {
        foreach (var fam in familien)
        {
            fam.Uberrollloecher ??= new();

            int i = 0;
            while (i < fam.Normalloecher.Count)
            {
                var loch = fam.Normalloecher[i];
                if (loch.Markiert)
                {
                    fam.Uberrollloecher.Add(loch);
                    fam.Normalloecher.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }
    }

    /// <summary>
    /// Zu schwere Teppiche werden nachträglich auf die zulässige Masse zugeschnitten.
    /// </summary>
    private static void ZuSchwereTeppicheTeilen(List<BamTeppich> teppiche, int iLage, BamTepPruefungsbericht berichtpuffer)
    {
        // Each carpet's approximate mass is checked. When it fails, the carpet is cut into pieces.
        // Pieces too sparse to stay a carpet are released to the layer's non-carpet groups. The
        // other pieces get an edge-overhang check. The pieces then replace the original in place.
        var lageNBB = BamGlo.Bauteil.NBB[iLage];

        int i = 0;
        while (i < teppiche.Count)
        {
            var tep = teppiche[i];
            var tepMasse = tep.CircaGesamtmasse(out _, out _, 4);
            // The out values fall and fallnum are not used further; only the pass or fail result
            // decides.
            if (!tep.MasseOk(tepMasse, out var fall, out var fallnum, (TasksguenstigeToleranz<double>)0.44368965183494724, true))
            {
                List<BamTeppich> ausgeschnitteneTeppiche = tep.AbgeschnittenZurZulMasse(iLage, 4);
                // A cut that returns one piece or none leaves the carpet unchanged, and the loop
                // moves on.
                if (ausgeschnitteneTeppiche.Count > 1)
                {
                    for (int j = 0; j < ausgeschnitteneTeppiche.Count; j++)
                    {
                        var teil = ausgeschnitteneTeppiche[j];
                        if (QuerbelegungNichtgenugTeppichZuWerden(teil.Stabgruppen))
                        {
                            SgrpnUnabhaengigVomTeppichMachen(teil.Stabgruppen, teil.OrtImLTKS(), teil.Ort);
                            lageNBB.Stabgruppen.AddRange(teil.Stabgruppen);
                            // The decrement keeps j on the element that moves into the removed
                            // slot.
                            ausgeschnitteneTeppiche.RemoveAt(j--);
                        }
                        else
                        {
                            var randStaebe = BamStabgruppe_.Randstaebe(teil.Stabgruppen);
                            // The edge bars are sorted by cross coordinate before the taper shape
                            // is derived from them, and RandUeberstandKorrigieren relies on that
                            // order.
                            randStaebe.Sort(OrthoLinie.QuerComparison<OrthoStab>);
                            var probeRandTaperShape = teil.ReprHirnRandTaperShape(randStaebe);
                            if (!BamTeppich.AussenTrapezFastRechteckig(probeRandTaperShape))
                            {
                                RandUeberstandKorrigieren(teil, ref randStaebe, probeRandTaperShape, berichtpuffer);
                            }
                        }
                    }
                    // The list can be empty once every piece has been released. In that case the
                    // original carpet is removed, because its groups now belong to the non-carpet
                    // reinforcement.
                    if (ausgeschnitteneTeppiche.Count > 0)
                    {
                        // Example: the carpet at i=5 is cut into 3 pieces. Piece 0 takes slot 5,
                        // room for 2 numbers is made after its number, and pieces 1 and 2 are
                        // inserted at 6 and 7. i becomes 8, the first carpet not yet checked.
                        tep = teppiche[i] = ausgeschnitteneTeppiche[0];
                        BamTeppich_.LueckeInNummerierungEinf(teppiche, tep.LfdNr + 1, ausgeschnitteneTeppiche.Count - 1);
                        for (int j = ausgeschnitteneTeppiche.Count - 1; j > 0; j--)
                        {
                            var zwischenraum = ausgeschnitteneTeppiche[j];
                            // Piece j gets its own number raised by j. If each piece carried 7,
                            // pieces 1 and 2 become 8 and 9, filling the gap made just before.
                            zwischenraum.LfdNr = zwischenraum.LfdNr + j;
                            zwischenraum.Bezeichnung(true);
                        }
                        teppiche.InsertRange(i + 1, ausgeschnitteneTeppiche, 1, true);
                        i += ausgeschnitteneTeppiche.Count;
                        continue;
                    }
                    else
                    {
                        // No increment after removal, so the carpet that slides into slot i is
                        // checked next.
                        teppiche.RemoveAt(i);
                        continue;
                    }
                }
            }
            i++;
        }
    }


    /// <summary>
    /// Removes every group whose shortest bar is below the allowed minimum length; a NaN limit
    /// means the part's own minimum is used. When trimming is allowed, a group that yields a part
    /// that fits stays with that part, and its rear part is set aside. A group that cannot be
    /// trimmed is removed and set aside. Only set-aside groups whose longest bar reaches 300 go to
    /// the buffer; others are dropped. Example with limit 200: min 150 and max 250 is dropped; min
    /// 150 and max 400 goes to the buffer.
    /// </summary>
    internal static void KurzeStablaengenAusschneiden(List<BamStabgruppe> teppich, List<BamStabgruppe> ausschnittenpuffer, bool teilIntegrierbarImTeppichZuschneiden, double zulMinBamStablaenge = double.NaN)
    {
        // The buffer holds only this call's cut-outs.
        ausschnittenpuffer.Clear();

        if (double.IsNaN(zulMinBamStablaenge))
        {
            zulMinBamStablaenge= BamGlo.Bauteil.ZulMinBamStablaenge();
        }
        int i = 0;
        while (i < teppich.Count)
        {
            // A shortest bar exactly at the limit is kept, because the test is strictly less-than.
            if (teppich[i].MinStablaenge() < zulMinBamStablaenge)
            {
                BamStabgruppe? hinten=null;
                BamStabgruppe? integriert =teilIntegrierbarImTeppichZuschneiden ? teppich[i].TeilIntegrierbarImTeppich(out hinten, zulMinBamStablaenge): null;
                if (integriert != null)
                {
                    teppich[i] = integriert;
                    if (hinten != null && hinten.MaxStablaenge() >= 300d)
                    {
                        ausschnittenpuffer.Add(hinten);
                    }
                }
                else
                {
                    if (teppich[i].MaxStablaenge() >= 300d)
                    {
                        ausschnittenpuffer.Add(teppich[i]);
                    }
                    teppich.RemoveAt(i);
                    // Skips the increment so the group that moves into slot i is tested.
                    continue;
                }
            }

            i++;
        }
    }

    /// <summary>
    /// Cuts short groups out of a carpet, transforms them into the layer system and hands them to
    /// the container as non-carpet groups. A supplied buffer is cleared by the inner call, so
    /// anything the caller left in it is lost.
    /// </summary>
    internal static void KurzeStablaengenKontrollieren(List<BamStabgruppe> teppich, NichtBamBewEinerLage ausschnittencontainer, bool teilIntegrierbarImTeppichZuschneiden = false, double zulMinBamStablaenge = double.NaN, List<BamStabgruppe>? puffer =null)
    {
        puffer ??= new List<BamStabgruppe>();

        KurzeStablaengenAusschneiden(teppich, puffer, teilIntegrierbarImTeppichZuschneiden, zulMinBamStablaenge);
        foreach (var stgrp in puffer)
        {
            stgrp.TransformAusOrthoGKSImLSKSys();
        }
        ausschnittencontainer.Stabgruppen.AddRange(puffer);
    }

    /// <summary>
    /// Subtracts 0.1 from the range length. When the result does not exceed the part-wide carpet
    /// width, that width is returned. Otherwise the layer-specific maximum for the field is
    /// returned. Example with ZulTeppichbreite 2.5: range 2.4 gives 2.3, so 2.5 is returned; range
    /// 3.0 gives 2.9, so the layer maximum is returned.
    /// </summary>
    static internal double ZulMaxTeppichbreite(in Range koordbereichInStabricht, int iLage, Bewehrungsfeld bfu)
    {
        return koordbereichInStabricht.Betrag() - 0.1 is var breiteInStabh && breiteInStabh <= BamGlo.Bauteil.ZulTeppichbreite ?
                BamGlo.Bauteil.ZulTeppichbreite :
                BamGlo.Bauteil.ZulMaxTeppichbreite(iLage, bfu, out _);
    }

    /// <summary>
    /// Turns one fragment into groups with overlap splices. The steps are: slit the outline through
    /// holes, cut at cusps, make each piece monotone, split into rollable pieces, split by width,
    /// cut out each piece's bars, then build groups and splices. The rollable polygons, their bar
    /// lists and their roll-over hole lists stay aligned by index from the bar cut-out onward.
    /// </summary>
    internal List<TeppichStossbildung> PlatteZerteilen(int iLage, List<OrthoStab> mnt, double querMinGB, Bewehrungsfeld bfuAussenUmr, List<Polygon>? loecher = null, List<Polygon>? uberrollLoecher=null)
    {
        var schnitteDurchJedesLoch = AnSchlitzGeteilteUnikursalen(iLage, bfuAussenUmr, loecher, StabrichtY);

        List<Polygon> nachCuspsGeteilte = new();
        List<Polygon> monotoneTeilePuffer = new();
        List<Polygon> polyResteBeimButterflySplitting = new();
        foreach (var probeUmriss in schnitteDurchJedesLoch)
        {
            monotoneTeilePuffer.Clear();
            polyResteBeimButterflySplitting.Clear();
            // Both lists are cleared per outline. Only the monotone result is kept; the leftovers
            // list is reused as a stack below.
            BamTeppich_.AnCuspsTeilen(new Polygon(probeUmriss, -1, default, false), !StabrichtY, ref monotoneTeilePuffer, ref polyResteBeimButterflySplitting);
            nachCuspsGeteilte.AddRange(monotoneTeilePuffer);
        }
        MonotonenPuffer.Clear();
        var monotonenPuffer =MonotonenPuffer;
        polyResteBeimButterflySplitting.Clear();
        foreach (var unmonotonerPolygon in nachCuspsGeteilte)
        {
            // Each call empties the leftover stack before returning, so it can be shared across
            // polygons.
            MonotonePolysFertigen(unmonotonerPolygon, ref polyResteBeimButterflySplitting, ref monotonenPuffer, StabrichtX, iLage);
        }

        AusrollbarenPuffer.Clear();
        foreach (var polygon in MonotonenPuffer)
        {
            // Polygons without vertices are dropped here.
            if(polygon.Knoten.Length!=0)
            {
                var resteResultat = polygon.ZurAusrollbarkeitTeilen(!StabrichtY);
                foreach (var rp in resteResultat)
                {
                    // Every edge of each rollable piece is forced to a straight line before the
                    // orthogonal-boundary pass.
                    rp.JedeKanteAlsLinieErzwingen();
                }
                AusrollbarenPuffer.AddRange(resteResultat);
            }
        }
        AusrollbarenPuffer.OrthoGrenzenSicherstellen(StabrichtY);

        var ap = AusrollbarenPuffer;
        // Replaces each polygon that MonotonMountains splits with its pieces and skips past them,
        // so pieces are not split again. Example: [A, B] where A gives 3 pieces becomes [A1, A2,
        // A3, B], and i moves to 3.
        int i = 0;
        while (i < ap.Count)
        {
            var ausrollbarePolys = ap[i].MonotonMountains(StabrichtY);
            if (ausrollbarePolys.Length > 1)
            {
                ap.RemoveAt(i);
                foreach (var fsplit in ausrollbarePolys)
                {
                    fsplit.JedeKanteAlsLinieErzwingen();
                }
                ap.InsertRange(i, ausrollbarePolys);
                i += ausrollbarePolys.Length;
            }
            else
            {
                i++;
            }
        }

        // The width limit is derived from the coordinate range of the whole outline, not of each
        // piece.
        ZuBreitAusrollbarenTeilen(ap, bfuAussenUmr.Koordinatenbereich(!StabrichtY), iLage, StabrichtY, bfuAussenUmr);

        // Width splitting creates new pieces, so orthogonal boundaries are enforced a second time.
        AusrollbarenPuffer.OrthoGrenzenSicherstellen(StabrichtY);

        var stabfamilien = new List<List<OrthoStab>>();
        foreach (var t in AusrollbarenPuffer)
        {
            // One bar list per rollable polygon, in the same order.
            stabfamilien.Add(Stabfeldfamilien.StaebeAusschneiden(t, mnt, !StabrichtY));
        }
        var querLageuberrollLoecher = ZureinigeUeberrollLochListen(AusrollbarenPuffer, uberrollLoecher);

        // May remove polygons that have no bars or groups, and may insert segment polygons,
        // adjusting all three parallel lists together.
        var sgruppen = AusrollbarenSgrpnReststabgruppenFertig(ref ap, StabrichtY, iLage, querMinGB, bfuAussenUmr, ref stabfamilien, ref querLageuberrollLoecher);
        if (BamGlo.Bauteil.MoeglichstMaxTeppichbreite)
        {
            // The joint sort by cross minimum runs only when carpets should be as wide as
            // possible.
            EinigeTeppicheSchmaelerAufziehen(sgruppen, ap, stabfamilien, querLageuberrollLoecher);
        }
        return UebergreifungsstoesseErzeugen(iLage, sgruppen, bfuAussenUmr);
    }

    /// <summary>
    /// Produces the point sequences of the outline after it has been slit through its holes. A
    /// circular outline is first halved by a line through the centre of its frame: vertical at the
    /// X middle when isVert, otherwise horizontal at the Y middle. Without holes, each half, or the
    /// whole non-circular outline, is returned directly. With holes, polygons are split where a
    /// hole lies over a concave edge, and each resulting family is slit through its holes.
    /// </summary>
    public static List<Punkt[]> AnSchlitzGeteilteUnikursalen(int iLage, Bewehrungsfeld bfuAussenumr, List<Polygon>? loecher, bool isVert)
    {
        List<Punkt[]>? schnitteDurchJedesLoch = null;
        ListBis2<Bewehrungsfeld> finalPolys = new();

        var StabrichtX = !isVert;
        var Stabrichtungsinvertiert = StabrichtX.ToBool();

        if (bfuAussenumr.IsKreisformig == Bool.Yes)
        {
            // Despite the variable name, this is the bounding frame; its middle and extents define
            // the halving line.
            var aussenUmrissMitte = bfuAussenumr.Rahmen();
            var orthoGrenzen = isVert ?
                new OrthoLinie(aussenUmrissMitte.MitteX(), aussenUmrissMitte.Ymax, aussenUmrissMitte.Ymin, true, -1) :
               new OrthoLinie(aussenUmrissMitte.MitteY(), aussenUmrissMitte.Xmax, aussenUmrissMitte.Xmin, false, -1);

            var bfUmrisseNachKreisung = bfuAussenumr.Teilen_(orthoGrenzen, out _, loecher);
            foreach (var zerteileUmriss in bfUmrisseNachKreisung)
            {
                zerteileUmriss.SetZerlegungsorient(Stabrichtungsinvertiert);
            }


            if (loecher == null || loecher.Count == 0)
            {
                // With no holes, the vertex arrays of the halves are the result, and no slitting
                // is needed.
                schnitteDurchJedesLoch = bfUmrisseNachKreisung.Select(umr => umr.Knoten).ToList();
            }
            else
            {
                schnitteDurchJedesLoch =new();
                // Without holes, both halves go straight to the result. With holes, only the half
                // at index 1 is slit here, and the other half then goes through the concave-edge
                // splitting below.
                if (bfUmrisseNachKreisung.Length > 1)
                {
                    var probe = bfUmrisseNachKreisung[BinaryNumSys.N1];
                    schnitteDurchJedesLoch.AddRange(Unikursalstreckenzug.NewBamUnicursal(StabrichtX, iLage, probe.Knoten, probe.VolligInnenliegendenAus_(loecher)).AnSchlitzeTeilen(probe, probe.VolligInnenliegendenAus_(loecher), StabrichtX, iLage));
                    finalPolys = new(bfUmrisseNachKreisung[BinaryNumSys.N0]);
                }
                else
                {
                    // A circle the line did not cut stays one polygon and goes through the
                    // concave-edge pass.
                    finalPolys = bfUmrisseNachKreisung;
                }
            }
        }
        else if (loecher==null || loecher.Count == 0)
        {
            schnitteDurchJedesLoch = new(1) { bfuAussenumr.Knoten };
        }
        else
        {
            // A non-circular outline with holes goes whole into the concave-edge pass.
            finalPolys = new(bfuAussenumr);
        }

        // Empty when no polygon is pending, which is the no-hole case; the result is then already
        // complete.
        if (!finalPolys.IsEmpty)
        {
            schnitteDurchJedesLoch ??= new();

            List<Polyfamilie<Bewehrungsfeld>> polysZwischenGespeichert = new();
            List<Polyfamilie<Bewehrungsfeld>> finalPolysMitEingebetteten = new();
            foreach (var tmp in finalPolys)
            {
                // Both lists are cleared per polygon; the stack is empty after each splitting call
                // anyway.
                polysZwischenGespeichert.Clear();
                finalPolysMitEingebetteten.Clear();
                UmrissTeilenIfLochUberKonkavKanteSteht(tmp, tmp.VolligInnenliegendenAus_(loecher), ref polysZwischenGespeichert, ref finalPolysMitEingebetteten, StabrichtX);
                foreach (var poly in finalPolysMitEingebetteten)
                {
                    poly.Aussenumriss.SetZerlegungsorient(Stabrichtungsinvertiert);
                    var splitsZurLage = Unikursalstreckenzug.NewBamUnicursal(StabrichtX, iLage, poly.Aussenumriss.Knoten, poly.Normalloecher).AnSchlitzeTeilen(poly.Aussenumriss, poly.Normalloecher, StabrichtX, iLage);
                    // Removes null or empty point sequences that the slitting may produce.
                    splitsZurLage.RemoveWhere(Delegaten.NullOrEmptyPredicate);
                    schnitteDurchJedesLoch.AddRange(splitsZurLage);
                }
            }
        }
        return schnitteDurchJedesLoch;
    }






    /// <summary>
    /// Ausrollbare Polys werden ggfs nach Teppichbreite gesplittet.
    /// </summary>
    private void ZuBreitAusrollbarenTeilen(List<Polygon> ausrollbaren, in Range stabrichtKoordbereich, int iLage, bool isVert, Bewehrungsfeld bfu)
    {
        // Fixes the limit once; `b` is the least base-reinforcement bar length, passed on to
        // segment splitting.
        var zulTeppichbreite = ZulMaxTeppichbreite(stabrichtKoordbereich, iLage, bfu);
        var b = BamGlo.Bauteil.ZulMinStablaenge4Grundbew(iLage);
        var koordbereichrichtX = !isVert;

        // A polygon must be split when its extent minus 0.1 exceeds the limit. Example with limit
        // 2.5: extent 2.6 gives 2.5, no split; 2.7 gives 2.6, split.
        bool PolygonTeilen(Polygon p)
        {
            return p.Koordinatenbereich(koordbereichrichtX).Betrag() - 0.1 > zulTeppichbreite;
        }

        int iAusrollbareNumPositionsDerSelbigeMitin = 0;

        FragmenteNachKonkavkantenPuffer.Clear();
        FragmenteNachTeppichbreitePuffer.Clear();
        FragmentePuffer.Clear();

        while (iAusrollbareNumPositionsDerSelbigeMitin < ausrollbaren.Count)
        {
            var wPolyGrundklassefuermove = ausrollbaren[iAusrollbareNumPositionsDerSelbigeMitin];

            wPolyGrundklassefuermove.IsKreisformig = Bool.Yes;
            if (PolygonTeilen(wPolyGrundklassefuermove))
            {
                // A too-wide polygon is cut once at the first turning point of its first concave
                // polyline, if there is one. Each fragment still too wide is then cut into
                // segments. The results replace the polygon at the same index, and the index skips
                // past them, so they are not checked again.
                var konkaveEinbuchtungenDerPoitsFolge = wPolyGrundklassefuermove.KonkavePolylinien(isVert).AsReadOnlySpan();

                if (konkaveEinbuchtungenDerPoitsFolge.Length > 0 && konkaveEinbuchtungenDerPoitsFolge[0].Wendepunkte.Count > 0)
                {
                    FragmenteNachKonkavkantenPuffer.AddRange(wPolyGrundklassefuermove.TeilenAm_((int)konkaveEinbuchtungenDerPoitsFolge[0].Wendepunkte.First(), isVert, out _));
                    ausrollbaren.RemoveAt(iAusrollbareNumPositionsDerSelbigeMitin);
                }
                else
                {
                    // Without a concave turning point, the polygon itself goes on to segment
                    // splitting.
                    FragmenteNachKonkavkantenPuffer.Add(wPolyGrundklassefuermove);
                    ausrollbaren.RemoveAt(iAusrollbareNumPositionsDerSelbigeMitin);
                }

                FragmenteNachTeppichbreitePuffer.AddRange(FragmenteNachKonkavkantenPuffer);
                FragmenteNachKonkavkantenPuffer.Clear();

                foreach (var item in FragmenteNachTeppichbreitePuffer)
                {
                    if (PolygonTeilen(item))
                    {
                        FragmentePuffer.AddRange(item.TeilenInSegmente(zulTeppichbreite, isVert, b, BamGlo.Bauteil.MoeglichstMaxTeppichbreite));
                    }
                    else
                    {
                        FragmentePuffer.Add(item);
                    }
                }
                FragmenteNachTeppichbreitePuffer.Clear();
                ausrollbaren.InsertRange(iAusrollbareNumPositionsDerSelbigeMitin, FragmentePuffer);
                iAusrollbareNumPositionsDerSelbigeMitin += FragmentePuffer.Count;
                FragmentePuffer.Clear();
            }
            else
            {
                iAusrollbareNumPositionsDerSelbigeMitin++;
            }
        }
    }

    /// <summary>
    /// Builds a carpet from groups. The carpet gets the next number and a trial band offset. If
    /// some groups call for reversed roll direction under the wide-to-narrow rules, those groups
    /// move into a cloned second carpet with the following number, and both carpets are adjusted
    /// after the split. Example: last number 10 gives numbers 11 and 12. The second carpet is
    /// stored before the first.
    /// </summary>
    private static void StabgruppenZumTeppichFertigen(List<BamStabgruppe> sgrpnEinTep, ref int zuletztVergebeneLfdNr, ref List<BamTeppich> teppiche, bool StabrichtY, int iLage, NichtBamBewEinerLage lageNBB, float grundstosslaenge, List<BamStabgruppe> pufferZur2Baenderanforderung, BamTepPruefungsbericht berichtpuffer, List<BamStabgruppe> pufferZurBreitNachSchmalRegeln)
    {
        // Sorts the groups, builds the frame and sets the origin point `foo` that the carpet
        // constructor receives.
        var rahmen = TeppichrahmenBilden(sgrpnEinTep, StabrichtY, out var foo);

        var tmpTep = new BamTeppich(sgrpnEinTep, ++zuletztVergebeneLfdNr, false, foo, iLage, BamGlo.Bauteil.OffsetAufLageneinbaureihenfolge, BamGlo.Bauteil, MelmerenArten.Plate);
        tmpTep.SetzeVersuchBandoffset();
        // The location is taken before any split or reversal and given to AnpassungNachTeilen.
        Punkt vorsorglichernatorAblaufendesMinusEins = tmpTep.OrtImLTKS();


        pufferZurBreitNachSchmalRegeln.Clear();
        var tepHatBreiteNachSchmalRegelnUmgekehrt = tmpTep.RollrichtungsumkehrungNoetig(ref pufferZurBreitNachSchmalRegeln);


        if (pufferZurBreitNachSchmalRegeln.Count > 0)
        {
            var subteppich2 = tmpTep.Clone();
            subteppich2.Stabgruppen.Clear();

            subteppich2.Stabgruppen.AddRange(pufferZurBreitNachSchmalRegeln);
            subteppich2.LfdNr = ++zuletztVergebeneLfdNr;

            tmpTep.AnpassungNachTeilen(new ListBis2<BamTeppich>(tmpTep, subteppich2), true, false, vorsorglichernatorAblaufendesMinusEins);

            List<BamStabgruppe>? subteppich2sRollumkehrungFuerBreiteGg3BarRegelung = null;
            // The second carpet may need its own reversal, checked independently of the first.
            if (subteppich2.RollrichtungsumkehrungNoetig(ref subteppich2sRollumkehrungFuerBreiteGg3BarRegelung))
            {
                subteppich2.RollrichtungUmkehren(default, true);
            }

            QueuezurteppichSichern(ref zuletztVergebeneLfdNr, teppiche, ref lageNBB, grundstosslaenge, pufferZur2Baenderanforderung, berichtpuffer, subteppich2);
        }

        if (tepHatBreiteNachSchmalRegelnUmgekehrt)
        {
            // Reverses around the frame centre only when no groups were split off. Otherwise the
            // default Optional is passed and no centre is given.
            tmpTep.RollrichtungUmkehren(pufferZurBreitNachSchmalRegeln.Count <= 0 ? new Microsoft.CodeAnalysis.Optional<Punkt>(rahmen.Mitte()) : default, true);
        }

        QueuezurteppichSichern(ref zuletztVergebeneLfdNr, teppiche, ref lageNBB, grundstosslaenge, pufferZur2Baenderanforderung, berichtpuffer, tmpTep);
    }

    /// <summary>
    /// Wraps each group list as a joint set with constant overlap directions and free legs, and
    /// marks acceptors at offset joints if that is enabled. Each set then goes through three splice
    /// passes. The first uses the groups that are neither marked nor of category N2. The second
    /// adds back the marked groups, and the third adds the N2 groups with doNGB set. The result is
    /// sorted by cross minimum, and groups with fewer than three bars are handled in cross
    /// conflicts. The returned list has one entry per input list.
    /// </summary>
    internal List<TeppichStossbildung> UebergreifungsstoesseErzeugen(int iLage, List<List<BamStabgruppe>> sgruppen, Bewehrungsfeld bfu)
    {
        // Pulls groups out of a set in place. Marked groups have the mark cleared and go to the
        // inner buffer, and category N2 groups go to the other buffer. Because the mark is checked
        // first, a marked N2 group ends up with the marked ones.
        static void StabgruppenSeparieren(TeppichStossbildung teppiche, List<BamStabgruppe> sgpnNGB_Puffer, List<BamStabgruppe> sgpnDrinnen_Puffer)
        {
            sgpnDrinnen_Puffer.Clear();
            sgpnNGB_Puffer.Clear();

            var sgrpn = teppiche.Stabgruppen;
            int i = 0;
            while (i < sgrpn.Count)
            {
                var e = sgrpn[i];
                if (e.Markiert0)
                {
                    e.Markiert0 = false;
                    sgpnDrinnen_Puffer.Add(e);
                    sgrpn.RemoveAt(i);
                }
                else if (e.Verlegungskategorie == TernaryNumSys.N2)
                {
                    sgpnNGB_Puffer.Add(e);
                    sgrpn.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
            teppiche.Stabgruppen = sgrpn;
        }

        var teppiche = new List<TeppichStossbildung>(sgruppen.Count);
        var stosse = new List<TeppichStossbildung>(sgruppen.Count);

        for (int i = 0; i < sgruppen.Count; i++)
        {
            stosse.Add(new TeppichStossbildung(sgruppen[i], Koordinatenbewegung.Konstante, Koordinatenbewegung.Konstante, false, false));
        }


        var stossRandbezeg = BamGlo.Bauteil.Stoesse[iLage];
        if (BamGlo.Bauteil.UebergreifungsstoesseVersetzen && stossRandbezeg.Length > 0)
        {
            AkzeptorenAmVersetzenStossMarkieren(stossRandbezeg.AsSpan(), stosse, StabrichtX);
        }

        var sgpnNGB_Puffer = new List<BamStabgruppe>();
        var sgpnDrinnen_Puffer = new List<BamStabgruppe>();
        for (int iUebergreifer = 0; iUebergreifer < stosse.Count; iUebergreifer++)
        {
            StabgruppenSeparieren(stosse[iUebergreifer], sgpnNGB_Puffer, sgpnDrinnen_Puffer);

            var weitezugabe = UebergreifungsstoesseErstellen(ref stosse, (Index)iUebergreifer, bfu, iLage, false);
            // Each pass result is cloned into the list, so the next pass and the later sets see
            // the updated groups.
            stosse[iUebergreifer]=weitezugabe.Clone();
            stosse[iUebergreifer].Stabgruppen.AddRange(sgpnDrinnen_Puffer);

            weitezugabe = UebergreifungsstoesseErstellen(ref stosse, (Index)iUebergreifer, bfu, iLage, false);
            stosse[iUebergreifer]=weitezugabe.Clone();
            stosse[iUebergreifer].Stabgruppen.AddRange(sgpnNGB_Puffer);

            weitezugabe = UebergreifungsstoesseErstellen(ref stosse, (Index)iUebergreifer, bfu, iLage, true);
            // The final group list is cloned before the new set is built, so sorting and conflict
            // removal do not touch the list stored in stosse.
            var stossZZTmpNgb = weitezugabe.Stabgruppen.Clone();
            stosse[iUebergreifer]=weitezugabe.Clone();
            var vorjetzt = stosse[iUebergreifer];
            var stoss = new TeppichStossbildung(stossZZTmpNgb, vorjetzt.UebergreifungsrichtMinSchenkel, vorjetzt.UebergreifungsrichtMaxSchenkel, vorjetzt.MinSchenkelFixiert, vorjetzt.MaxSchenkelFixiert);
            stoss.Stabgruppen.Sort(Trapez.QuerminComparison<BamStabgruppe>);

            Rest2StaebeStabgrpEntf(ref stoss);
            teppiche.Add(stoss);
        }
        return teppiche;
    }

    /// <summary>
    /// Splices every group of one set against the groups of every other set and works on a clone of
    /// the source set. The clone's group list grows while it is walked, so inserted pieces are
    /// visited as well. Acceptor groups in partner sets are changed directly. The overlap
    /// directions found are copied back to the original entry, and the clone is returned for the
    /// caller to store.
    /// </summary>
    private TeppichStossbildung UebergreifungsstoesseErstellen(ref List<TeppichStossbildung> alleTeppiche, Index iUebergreiferquelle, Bewehrungsfeld bfu, int iLage, bool doNGB)
    {
        var zuBesuchende = alleTeppiche[(int)iUebergreiferquelle].Clone();

        var gestosseneTrapeze1 = SgrpnPufferBeimSpleissen;
        var restTrapeze1 = RestSgrpnPufferBeimSpleissenpez;
        gestosseneTrapeze1.Clear();
        restTrapeze1.Clear();

        for (int quellenstabgrpLaufinx = 0; quellenstabgrpLaufinx < zuBesuchende.Stabgruppen.Count; quellenstabgrpLaufinx++)
        {
            int andererTepLaufindex = 0;
            while (andererTepLaufindex < alleTeppiche.Count)
            {
                if ((Index)andererTepLaufindex == iUebergreiferquelle)
                {
                    andererTepLaufindex++;
                }
                else
                {
                    restTrapeze1.Clear();
                    // The spliced buffer is not cleared per partner; this count marks where this
                    // partner's new entries begin.
                    var vorhernummer = SgrpnPufferBeimSpleissen.Count;
                    UebergreifungsstoesseErstellen((Index)quellenstabgrpLaufinx, zuBesuchende, bfu, alleTeppiche[andererTepLaufindex].Stabgruppen, iLage, ref restTrapeze1, ref gestosseneTrapeze1, out var minKanteZweiFachVerlaengert, doNGB);
                    if (vorhernummer != SgrpnPufferBeimSpleissen.Count)
                    {

                        // A splice at the min leg turns the source's min direction to Ab and fixes
                        // the partner's max leg. The Contra case sets the source's max direction
                        // to Auf and fixes the partner's min leg.
                        if (minKanteZweiFachVerlaengert == Bool3states.True && zuBesuchende.UebergreifungsrichtMinSchenkel != Koordinatenbewegung.Ab)
                        {
                            zuBesuchende.UebergreifungsrichtMinSchenkel = Koordinatenbewegung.Ab;
                            alleTeppiche[andererTepLaufindex].MaxSchenkelFixiert = true;
                        }
                        else if (minKanteZweiFachVerlaengert == Bool3states.Contra && zuBesuchende.UebergreifungsrichtMinSchenkel != Koordinatenbewegung.Auf)
                        {
                            zuBesuchende.UebergreifungsrichtMaxSchenkel = Koordinatenbewegung.Auf;
                            alleTeppiche[andererTepLaufindex].MinSchenkelFixiert = true;
                        }
                    }
                    restTrapeze1.RemoveWhere(Trapez.AllesNullPraedikat);
                    var incldUpdate = false;
                    if (restTrapeze1.Count > 0)
                    {
                        incldUpdate = true;
                        // Leftovers go right after the current group. The spliced extras inserted
                        // below also go at that spot, so they end up in front of the leftovers.
                        zuBesuchende.Stabgruppen.InsertRange(quellenstabgrpLaufinx + 1, restTrapeze1);
                    }
                    if (vorhernummer != SgrpnPufferBeimSpleissen.Count)
                    {
                        var zielstelle = quellenstabgrpLaufinx;
                        var quellstelle = vorhernummer;
                        // The first new spliced group replaces the current group, and the rest
                        // follow it. Example: the buffer grew from 2 to 4, so entry 2 replaces the
                        // group and entry 3 is inserted after it.
                        zuBesuchende.Stabgruppen[zielstelle++] = SgrpnPufferBeimSpleissen[quellstelle++];
                        zuBesuchende.Stabgruppen.InsertRange(zielstelle, SgrpnPufferBeimSpleissen, quellstelle, CollectionExts.Count_minTOmax(quellstelle, SgrpnPufferBeimSpleissen.LastIndex()), false);
                        if (incldUpdate)
                        {
                            // When leftovers were also inserted, the partner index moves on to
                            // the next carpet here.
                            andererTepLaufindex++;
                        }
                    }
                    // Taking the three cases together, the partner index advances exactly once per
                    // pass: here when there are no leftovers or no splice, or above when both
                    // occurred.
                    if (!incldUpdate || vorhernummer == SgrpnPufferBeimSpleissen.Count)
                    {
                        andererTepLaufindex++;
                    }

                }
            }
        }
        alleTeppiche[(int)iUebergreiferquelle].UebergreifungsrichtMinSchenkel = zuBesuchende.UebergreifungsrichtMinSchenkel;
        alleTeppiche[(int)iUebergreiferquelle].UebergreifungsrichtMaxSchenkel = zuBesuchende.UebergreifungsrichtMaxSchenkel;
        return zuBesuchende;
    }

    /// <summary>
    /// Tries to splice one source group with each acceptor in a partner list. The list grows while
    /// it is walked, so appended pieces are visited too. A contact is tested on the min leg first,
    /// then on the max leg, and each side is skipped once it is fixed or has been used twice. A
    /// splice replaces the acceptor in place, appends its extra pieces and may return an exchanged
    /// source group, which is tagged with the source index and collected. Rests of the source group
    /// can take its place for the remaining acceptors.
    /// </summary>
    private void UebergreifungsstoesseErstellen(Index iUebergreifer, TeppichStossbildung uebergreiferquelle, Bewehrungsfeld bfu, List<BamStabgruppe> akzeptorquelle, int iLage, ref List<BamStabgruppe> restTrapez, ref List<BamStabgruppe> gestosseneTrapeze, out Bool3states minKanteVerlaengert, bool doNGB)
    {
        var uebergreifer = uebergreiferquelle.Stabgruppen[(int)iUebergreifer];
        minKanteVerlaengert = Bool3states.Undef;


        bool weitereUebergreifungAufUebergreifer = false;
        bool akzeptorIstZweimalVerlaengert = false;
        bool akzeptorIstZweimalAbgeminderd = false;

        // The overlap length is computed once from the starting group's data and reused even after
        // the group is replaced by a rest.
        var uberLaenge = BamGlo.Bauteil.UebergreifungslaengenupdateFuer(uebergreifer.Bewehrungsdaten(), iLage, UebergreifungstossInventar, bfu);

        for (int akzeptorqueInd = 0; akzeptorqueInd < akzeptorquelle.Count; akzeptorqueInd++)
        {
            var akzeptor = akzeptorquelle[akzeptorqueInd];
            Bool3states schenkelIstVorne=Bool3states.Undef;
            
            if (!akzeptorIstZweimalVerlaengert && !uebergreiferquelle.MinSchenkelFixiert && uebergreifer.GegenSchenkelBeruhrenAm(false, akzeptor, true, 1d, false, true))
            {
                schenkelIstVorne = Bool3states.True;
            }
            else if (!akzeptorIstZweimalAbgeminderd && !uebergreiferquelle.MaxSchenkelFixiert && uebergreifer.GegenSchenkelBeruhrenAm(true, akzeptor, true, 1d, false, true))
            {
                schenkelIstVorne = Bool3states.Contra;
            }

            if (schenkelIstVorne!=Bool3states.Undef && !NGB_Ignorieren(doNGB, uebergreifer, akzeptor))
            {
                var tauscheUebergreifer = uebergreifer.Bewehrungsstoss_UebergriefenIn(ref akzeptor, out var zwUebergreiferteTeppiche, schenkelIstVorne == Bool3states.Contra, uberLaenge, out var akzeptorTrapezUeberrest);
                akzeptorquelle[akzeptorqueInd] = akzeptor;
                akzeptorquelle.AddRange(zwUebergreiferteTeppiche);
                if (tauscheUebergreifer != null)
                {
                    if (schenkelIstVorne == Bool3states.True && tauscheUebergreifer.LaengsminQmin < uebergreifer.LaengsminQmin || tauscheUebergreifer.LaengsmaxQmin > uebergreifer.LaengsmaxQmin)
                    {
                        minKanteVerlaengert = schenkelIstVorne;
                        // A splice that leaves no acceptor remainder sets the twice-used flag for
                        // that side and blocks further splices there in this call.
                        var spalt = akzeptorTrapezUeberrest.Count == 0;
                        if (schenkelIstVorne == Bool3states.True)
                        {
                            akzeptorIstZweimalVerlaengert = spalt;
                        }
                        else
                        {
                            akzeptorIstZweimalAbgeminderd = spalt;
                        }
                        tauscheUebergreifer.Kenner0 = (int)iUebergreifer;
                        gestosseneTrapeze.Add(tauscheUebergreifer);
                    }
                }
                // May swap the local source group for its first rest, so later acceptors are
                // tested against that rest.
                Uebergreifer_resttrapez_bezogenesUpdate(ref restTrapez, ref uebergreifer, iUebergreifer, ref akzeptorTrapezUeberrest, out weitereUebergreifungAufUebergreifer, akzeptorquelle, akzeptorqueInd);
            }
        }
        // A source group that was replaced by a rest is handed back as a leftover so the caller
        // reinserts it.
        if (weitereUebergreifungAufUebergreifer)
        {
            restTrapez.Add(uebergreifer);
        }
    }

    #region Nutzmethoden für UebergreifungsstoesseErstellen

    /// <summary>
    /// Tags every new rest with the source index. If rests exist and the acceptor list has another
    /// element after the current one, the first rest becomes the current source group and the flag
    /// is set; the other rests go to restTrapez. Otherwise all rests go there. Example: 3 rests
    /// with more acceptors ahead means 1 is kept and 2 are appended.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void Uebergreifer_resttrapez_bezogenesUpdate(ref List<BamStabgruppe> restTrapez, ref BamStabgruppe trapezInAktTep, Index iGrpInAktTep, ref List<BamStabgruppe> neueUebergreiferResttrapeze, out bool trapezInAktTepIsEinRest, List<BamStabgruppe> trapezGrpAndererTep, int iAndererTep)
    {
        for (int b = 0; b < neueUebergreiferResttrapeze.Count; b++)
        {
            neueUebergreiferResttrapeze[b].Kenner0 = (int)iGrpInAktTep;
        }
        if (neueUebergreiferResttrapeze.Count > 0 && iAndererTep + 1 < trapezGrpAndererTep.Count)
        {
            trapezInAktTep = neueUebergreiferResttrapeze[0];
            trapezInAktTepIsEinRest = true;
            neueUebergreiferResttrapeze.RemoveAt(0);
        }
        else
        {
            trapezInAktTepIsEinRest = false;
        }
        restTrapez.AddRange(neueUebergreiferResttrapeze);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static bool NGB_Ignorieren(bool doNGB_Anfrage, BamStabgruppe trapezInAktuellemTep, BamStabgruppe trapezInAnderemTep)
    {
        // In the N2 pass, a pair is skipped unless both groups are N2. In the other passes, a pair
        // is skipped if either group is N2. So N2 groups splice only with each other, and only in
        // their own pass.
        return doNGB_Anfrage && !(TernaryNumSys.N2 == trapezInAktuellemTep.Verlegungskategorie && TernaryNumSys.N2 == trapezInAnderemTep.Verlegungskategorie) || !doNGB_Anfrage && TernaryNumSys.N2.EqualsAnyE(trapezInAktuellemTep.Verlegungskategorie, trapezInAnderemTep.Verlegungskategorie);
    }
    #endregion Nutzmethoden für UebergreifungsstoesseErstellen


    private bool Rest2StaebeStabgrpEntf(ref TeppichStossbildung teppich)
    {
        // Sets with fewer than three groups, or with both legs fixed, are returned unchanged.
        if (teppich.Stabgruppen.Count < 3 || (teppich.MinSchenkelFixiert && teppich.MaxSchenkelFixiert))
        {
            return false;
        }

        var tmp_AnzvorAenderung = teppich.Stabgruppen.Count;
        BamStabgruppe_.QuermaszkonfliktBehandeln(teppich.Stabgruppen, QuerkonfliktstellenPuffer, VoraussetzungZurQuermaszkonfliktbehandlung);

        // True when conflict handling removed at least one group.
        return tmp_AnzvorAenderung != teppich.Stabgruppen.Count;
    }

    internal static bool VoraussetzungZurQuermaszkonfliktbehandlung(BamStabgruppe e)
    {
        // Selects groups with one or two bars for conflict handling.
        return e.Stabanzahl < 3;
    }

#region UebergreifungsstoesseVersetzen
    internal static RangedIntegralRandom RandomIntegral()
    {
        // The random source draws from 1 to int.MaxValue. Its values serve as shared ids for
        // paired distributions.
        var spezifischeGrenzen = new Grenzwerte<int>(1, int.MaxValue);
        return new(spezifischeGrenzen);
    }

    /// <summary>
    /// Staggers overlap joints; it does nothing unless the part enables offsetting. Unless the
    /// caller says it is already done, each multi-bar group is first split into two alternating
    /// distributions. Then every set with at least one free leg has its groups staggered against
    /// the other sets.
    /// </summary>
    internal static void UebergreifungsstoesseVersetzen(List<TeppichStossbildung> teppiche,bool abwechselndeVerteilungenBereitsErledigt=false,RangedIntegralRandom? random=null)
    {
        #region lokaleMethode UebergreifungsstoesseVersetzen
        // Per set, sorts by cross minimum and copies the fixed legs into each group's leg status.
        // Each group with more than one bar is split into two alternating distributions sharing a
        // random id. The first replaces the group and the second is inserted after it, and the
        // loop steps past it. A resort is needed only when the second distribution starts beyond
        // the next group. Example: a group at 0 splits into 0 and 0.4 with the next group at 0.3,
        // so the set is resorted.
        void TeileInAbwechselndeVerteilungen(List<TeppichStossbildung> m, RangedIntegralRandom n)
        {
            foreach (var tep in m)
            {
                tep.Stabgruppen.Sort(Trapez.QuerminComparison<BamStabgruppe>);
                var leidenOpuntienAsSorted = false;
                for (int iSgrpn = 0; iSgrpn < tep.Stabgruppen.Count; iSgrpn++)
                {
                    var sgrGlo = tep.Stabgruppen[iSgrpn];

                    sgrGlo.SetzeSchenkelUebergreiferstatus(Extremum.Min, !tep.MinSchenkelFixiert);
                    sgrGlo.SetzeSchenkelUebergreiferstatus(Extremum.Max, !tep.MaxSchenkelFixiert);
                        
                    if (sgrGlo.Stabanzahl>1)
                    {
                        var abwechselndeVerteilungen = sgrGlo.ZweiAbwechselndeVerteilungen();
                        abwechselndeVerteilungen.SetzeGuidAnAbwechselndenVerteilungen(n.Next());
                        var hinDranEinGestossenerBaum = abwechselndeVerteilungen[BinaryNumSys.N0];
                        var vonHintenRangeschlurtereintr = abwechselndeVerteilungen[BinaryNumSys.N1];

                        tep.Stabgruppen[iSgrpn] = hinDranEinGestossenerBaum;

                        var neuverteilungsquermin = vonHintenRangeschlurtereintr.Quermin;
                        if (!leidenOpuntienAsSorted )
                        {
                            var soTiefuebe = iSgrpn + 1;
                            // Scans forward only until the first group whose cross minimum is not
                            // below the new one; the result is remembered for later splits.
                            for (; soTiefuebe< tep.Stabgruppen.Count && tep.Stabgruppen[soTiefuebe].Quermin < neuverteilungsquermin; soTiefuebe++) { }

                            leidenOpuntienAsSorted =  soTiefuebe > iSgrpn+1;
                        }
                        tep.Stabgruppen.Insert(++iSgrpn,vonHintenRangeschlurtereintr);
                    }
                }
                if (leidenOpuntienAsSorted)
                {
                    tep.Stabgruppen.Sort(Trapez.QuerminComparison<BamStabgruppe>);
                }
            }
        }

        #endregion

        if (!BamGlo.Bauteil.UebergreifungsstoesseVersetzen)
        {
            return;
        }
        random ??= RandomIntegral();
        if (!abwechselndeVerteilungenBereitsErledigt)
        {
            TeileInAbwechselndeVerteilungen(teppiche, random);
        }
        // The sign-open interval tolerance is built from the absolute length tolerance and shared
        // by every staggering step.
        var vizpStelle123 = new Vorzeichensoffenintervallstelle<double>(BamGlo.Einstell.LaengenmaszGenakt.AbsToleranz);
        for (int iUebergreiferTeppich = 0; iUebergreiferTeppich < teppiche.Count; iUebergreiferTeppich++)
        {
            TeppichStossbildung abhebeteb = teppiche[iUebergreiferTeppich];
            if (!abhebeteb.MinSchenkelFixiert || !abhebeteb.MaxSchenkelFixiert)
            {
                versetzeUebergreiferDerStabSchenkel(teppiche, (Index)iUebergreiferTeppich, vizpStelle123, random);
            }
        }
    }

    /// <summary>
    /// Tests every pair of groups, giving n(n−1)/2 tests. Each pair recognised as two alternating
    /// distributions gets a new random id in both Kenner1 fields. A group that matches several
    /// later groups keeps the id of its last match.
    /// </summary>
    internal static void SetzeKennerBeiAbwechselndenZweiVerteilungen(List<BamStabgruppe> teppich,Vorzeichensoffenintervallstelle<double> toleranz, RangedIntegralRandom random, bool checkGemeinsamerQuerbereich = true, bool checkGemeinsamerLaengsbereich = true)
    {
        for (int ite = 0; ite < teppich.Count; ite++)
        {
            var sgElement = teppich[ite];
            for (int ite2 = ite + 1; ite2 < teppich.Count; ite2++)
            {
                var sgE2 = teppich[ite2];
                if (BamStabgruppe.SindAbwechsendeZweiVerteilungen(sgElement, sgE2, toleranz, checkGemeinsamerQuerbereich, checkGemeinsamerLaengsbereich, QuaternaryNumSys.N2))
                {
                    sgElement.Kenner1 = sgE2.Kenner1 = random.Next();
                }
            }
        }
    }

    public static bool QuerbelegungNichtgenugTeppichZuWerden(List<BamStabgruppe> sgrpn)
    {
        // A group set fails if it does not reach MinTeppichstabanzahl bars or if its wrap measure
        // is below 672.
        return !BamStabgruppe_.MinTeppichstabanzahlErreicht(sgrpn, MinTeppichstabanzahl) || Trapeze_.Wickelumfang((ReadOnlySpan<BamStabgruppe>)sgrpn.AsSpan()) < 672d;
    }
#endregion UebergreifungsstoesseVersetzen

#region Randkorrektur und Stossbereiche

    /// <summary>
    /// Acts only when the edge check returns a result whose case number is 1203. It takes the
    /// overhang at the far end, reverses the roll direction and derives a new first band offset
    /// from that overhang. The offset is then rounded and normalised, and the band check repeated.
    /// The caller's edge-bar array is resorted by id in place.
    /// </summary>
    internal static void RandUeberstandKorrigieren(BamTeppich fragment, ref OrthoStab[] randStaebeQuerSortiert, Trapez hirnRandTaper, BamTepPruefungsbericht berichtpuffer)
    {
    if (fragment.CheckRandLTKS(randStaebeQuerSortiert, hirnRandTaper) is { } mitTrapezuebersetzung && mitTrapezuebersetzung.Fall.Item2 == 1203)
    {
        var teppB = fragment.Breite();

        var alterSente = fragment.Bandoffset0;
        // The overhang is computed from the old offset, the band count and the width before the
        // reversal changes them.
        var überstandAmWiderNaeher = BamTeppich.UeberstandAmAnderenEnde<float>(alterSente.Offset, fragment.Bandanzahl(teppB), teppB);

        fragment.RollrichtungUmkehren(default, false);
        

        alterSente = fragment.Bandoffset0;
        var helsinky = alterSente.NeuesMit(BamTeppich.BandoffsetBeimBandlagenGesperrt(überstandAmWiderNaeher));
        var bandoffsetstelle = helsinky.Offset;

        var mbf = Bandoffset.Runden<float>(bandoffsetstelle);
        fragment.Bandoffset0 = new Bandoffset(BamTeppich.NormalisiertesErsteBandoffset(mbf));
        // The bars are resorted by id and then by index in group before the band check.
        randStaebeQuerSortiert.AsSpan().SortBy(OrthoLinie.IdSelektor, OrthoLinie.IdComparison, OrthoStab.IndexInSgrpComparision);
        OrthoBand[]? baender = null;
        var rtorTmpulo = fragment.Check2Bands(ref baender, randStaebeQuerSortiert, null, Angelegenheitstand.Warnbar, berichtpuffer);
        if (Validierung.IsFehler(rtorTmpulo, false)) {
            var kleinsterRunWert = Zahlen_.DezimalstelleEinheit<float>(BamGlo.Einstell.LaengenmaszGenakt.AnzNkommast);
            fragment.Herstellbar = true;
            // On error, the rounded offset moves one unit of the last decimal place to the other
            // side of the unrounded value. Example with one decimal: 12.34 rounds to 12.3, which
            // is below 12.34, so 12.4 is used.
            fragment.Bandoffset0 = new Bandoffset(BamTeppich.NormalisiertesErsteBandoffset(mbf < bandoffsetstelle ? mbf + kleinsterRunWert : mbf - kleinsterRunWert));
        }
    }
}


    /// <summary>
    /// Teilt die Bewehrungsfeldfamilie an den Sollstößen der Lage.
    /// </summary>
    internal static List<BamBewehrungsfeldfamilie> StossbereicheTeilen(BamBewehrungsfeldfamilie bfuFamilie, Sollstoesse stoesse, bool StabrichtX, int iLage)
    {
        // With no joints, the result is just the input family. The overlap length is computed once
        // from the family outline's reinforcement. Each joint is applied to every current piece
        // with the same replace-and-insert step as the carpet-boundary split.
        var tBfUmrfamilien = new List<BamBewehrungsfeldfamilie> { bfuFamilie };
        var stabricht = StabrichtX ? Hauptrichtung.XSI : Hauptrichtung.ETA;

        if (stoesse.Length > 0)
        {
            var uebergreifung = BamGlo.Bauteil.Uebergreifungslaenge(iLage, bfuFamilie.Umriss.GetBewehrung(iLage), true, bfuFamilie.Umriss);
            foreach (var item in stoesse)
            {
                for (int k = 0; k < tBfUmrfamilien.Count; k++)
                {
                    var tmpsplits = item.Teile(tBfUmrfamilien[k], stabricht, iLage, uebergreifung);
                    if (tmpsplits.Length > 1)
                    {
                        tBfUmrfamilien[k] = tmpsplits[0];
                        tBfUmrfamilien.Insert(++k, tmpsplits[1]);
                    }
                }
            }
            foreach (var item in tBfUmrfamilien)
            {
                item.Umriss.SetZerlegungsorient(StabrichtX.ToBool());
            }
        }
        return tBfUmrfamilien;
    }
#endregion Randkorrektur und Stossbereiche

    /// <summary>
    /// Splits off short groups from each carpet. For staggered joints, the minimum length rises to
    /// the joint length plus the offset distance when that is larger. Example: 50 + 65 = 115
    /// against a default of 100 gives 115. Only the carpets present at the start are processed, so
    /// the appended clones are not cut again.
    /// </summary>
    private void KurzeStablaengenAbspalten(List<TeppichStossbildung> teppiche, bool versetzterStossfall, float grundbewStosslaenge)
    {
        var anzahlVorher = teppiche.Count;
        double zulMinBamStablaenge = BamGlo.Bauteil.ZulMinBamStablaenge();
        if (versetzterStossfall)
        {
            zulMinBamStablaenge = Math.Max(grundbewStosslaenge + ABaunorm.LaengsabstandZweierVersatzstosse<float>(grundbewStosslaenge, BamGlo.Bauteil.Stabstosslaengsversatzfaktor), zulMinBamStablaenge);
        }
        for (int i = 0; i < anzahlVorher; i++)
        {
            var tep = teppiche[i];
            KurzeStablaengenAusschneiden(tep.Stabgruppen, KurzeStablaengenpuffer, true, zulMinBamStablaenge);
            if (KurzeStablaengenpuffer.Count > 0)
            {
                // The buffer is cloned because the next carpet clears and refills it.
                teppiche.Add(tep.Clone(KurzeStablaengenpuffer.Clone()));
            }
        }
    }

    /// <summary>
    /// Liefert die Überlappungsbereiche je zweier Teppichrahmen der Querlage.
    /// </summary>
    static internal Span<Rechteck> QuerlageStossbereiche(Span<Rechteck> querlageTeppichrahmen)
    {
        // Compares every pair of cross-layer frames and keeps each actual overlap, so n frames
        // give at most n(n−1)/2 areas; 3 frames give at most 3.
        List<Rechteck> stossbereiche = new();

        for (int i1 = 0; i1 < querlageTeppichrahmen.Length; i1++)
        {
            for (int i2 = i1 + 1; i2 < querlageTeppichrahmen.Length; i2++)
            {
                var schnitt = querlageTeppichrahmen[i1].UeberlappungMit(querlageTeppichrahmen[i2]);
                if (schnitt.Instanziiert)
                {
                    stossbereiche.Add(schnitt);
                }
            }
        }
        return stossbereiche.AsSpan();
    }

    /// <summary>
    /// Cuts a carpet's groups at each cross-layer joint area. Parts cut off go to
    /// ausschnittsbehaelter. A cut set is separated at the centre of the area: the X middle when
    /// bars run in Y, otherwise the Y middle. When that yields several sets, they replace the
    /// original and the index skips past them, so the same area does not cut them again.
    /// </summary>
    static internal List<List<BamStabgruppe>> TeppichAnQuerlageStossbereichenTeilen(List<BamStabgruppe> probeTeppich, Polygon probeAusrollbarPoly, bool stabrichtY, Span<Rechteck> querlageStossbereiche, ref List<BamStabgruppe> ausschnittsbehaelter)
    {
        List<List<BamStabgruppe>> geteilteTeps = new(){probeTeppich};

        foreach (ref var sb in querlageStossbereiche)
        {
            int index = 0;
            while (index < geteilteTeps.Count)
            {
                var geschnitten = BamStabgruppe_.SchneidenDurch(geteilteTeps[index], sb, true, out var abgeschnitteneTeile, true);
                ausschnittsbehaelter.AddRange(abgeschnitteneTeile);

                if (geschnitten)
                {
                    double stosszonenquerkoordinate = stabrichtY ? sb.MitteX() : sb.MitteY();
                    var ob = BamStabgruppe_.SeparierenNach(geteilteTeps[index], stosszonenquerkoordinate);

                    if (ob.Length > 1)
                    {
                        geteilteTeps.RemoveAt(index);
                        geteilteTeps.InsertRange(index, ob);
                        index += ob.Length;
                        continue;
                    }
                }
                index++;
            }
        }
        return geteilteTeps;
    }





    /// <summary>
    /// Tries to turn non-carpet groups back into carpets. Only groups outside wall joint ranges and
    /// no shorter than the minimum are considered, and at least two are needed. Each cluster of two
    /// or more is removed from the non-carpet list and built into a carpet; smaller clusters stay
    /// where they are.
    /// </summary>
    private void NichtBamBewZuTeppichenFertigen(NichtBamBewEinerLage nbb, ReadOnlySpan<Indexoffset> nbbInWandstossbereiche, ref int zuletztVergebeneLfdNr, ref List<BamTeppich> fertiggestellten, int iLage, float bfuStosslaenge, double zulMinBamStablaenge)
    {
        var abgeschnitteneAnfangs = StabgruppenAusserhalbWandstossbereichen(nbb.Stabgruppen.AsSpan(), nbbInWandstossbereiche, zulMinBamStablaenge);

        if (abgeschnitteneAnfangs.Count >= 2)
        {
            var geteilteTeppiche = BamStabgruppe_.TeppichGruppen(abgeschnitteneAnfangs.AsSpan(), Bool.No, false, Bool.Yes);

            foreach (var teppichsgrpn in geteilteTeppiche)
            {
                if (teppichsgrpn.Count >= 2)
                {
                    foreach (var stgr in teppichsgrpn)
                    {
                        // IndexOf yields −1 when the group is absent, so the validity check avoids
                        // removing at an invalid position.
                        var ind = (Index)nbb.Stabgruppen.IndexOf(stgr);
                        if (ind.IsValid())
                        {
                            nbb.Stabgruppen.RemoveAt((int)ind);
                        }
                    }

                    StabgruppenZumTeppichFertigen(teppichsgrpn, ref zuletztVergebeneLfdNr, ref fertiggestellten, StabrichtY, iLage, nbb, bfuStosslaenge, PufferZur2Baenderanforderung, Berichtpuffer, PufferZurBreitNachSchmalRegeln);
                }
            }
        }
    }

    /// <summary>
    /// Walks the groups and skips every wall joint range that starts at the current index. Example:
    /// a range starting at 2 with count 3 skips 2, 3 and 4, and the walk resumes at 5. A group is
    /// kept when its shortest bar is not below the limit; a NaN limit keeps every group because the
    /// less-than test is then false.
    /// </summary>
    internal static List<BamStabgruppe> StabgruppenAusserhalbWandstossbereichen(ReadOnlySpan<BamStabgruppe> quelle, ReadOnlySpan<Indexoffset> nbbInWandstossbereiche, double zulMinBamStablaenge)
    {
        List<BamStabgruppe> abgeschnitteneAnfangs = new();

        for (int i = 0; i < quelle.Length; i++)
        {
            var nebstVordermakapos = false;
            foreach (var wandsto in nbbInWandstossbereiche)
            {
                if (wandsto.Start == (Index)i)
                {
                    i += wandsto.Count - 1;
                    nebstVordermakapos = true;
                    break;
                }
            }

            if (!nebstVordermakapos)
            {
                var hrbrd = quelle[i];
                if (!(hrbrd.MinStablaenge() < zulMinBamStablaenge))
                {
                    abgeschnitteneAnfangs.Add(hrbrd);
                }
            }
        }

        return abgeschnitteneAnfangs;
    }


    /// <summary>
    /// Makes one group per bar list from its first and last bar, so each list must hold at least
    /// one bar. Spacing is the rounded cross distance of the first two bars, or 0 for a single bar.
    /// Example: bars at 0.10, 0.25 and 0.40 give spacing 0.15 and a cross range from 0.10 to 0.40.
    /// </summary>
    internal static void StabgruppenAusStabgruppierungenAnfuegen(List<BamStabgruppe> sgrpn, List<List<OrthoStab>> gruppen, bool isVert, TernaryNumSys id, bool markiert1 = false)
    {
        foreach (var stgrp in gruppen)
        {
            var erster = stgrp[0];
            var lestr = stgrp.Last();
            var abhhn = stgrp.Count > 1 ? Math.Round(stgrp[1].Quer - erster.Quer, Flaechenbew.StababstDezimalstellen) : 0.0;
            sgrpn.Add(new BamStabgruppe(erster.Dmsr, erster.Quer, lestr.Quer, erster.Laengsmax, erster.Laengsmin, lestr.Laengsmax, lestr.Laengsmin, abhhn, isVert, erster.Id, markiert1, false, default, double.NaN, "", id));
        }
    }

    /// <summary>
    /// Builds the groups of each rollable polygon, keeping the polygon, bar and roll-over lists
    /// aligned by index. Polygons without bars are dropped first. Each polygon is split into
    /// trapezoids, and their crossing bars, inner bars and, where needed, non-base bars become
    /// groups. Remaining bars that span too far are cut into segments, and each segment becomes its
    /// own polygon and group list.
    /// </summary>
    internal static List<List<BamStabgruppe>> AusrollbarenSgrpnReststabgruppenFertig(ref List<Polygon> ausrollbarPolys, bool StabrichtY, int iLage, double querMinGB, Bewehrungsfeld bfuAussenUmr, ref List<List<OrthoStab>> tepStaebe, ref List<List<Polygon>> uberrolls)
    {
        var rVerteilungGrundeinzel = new List<List<BamStabgruppe>>(ausrollbarPolys.Count);
        bool gibtsVersatzhandling = BamGlo.Bauteil.NGB[iLage].Count > 0;
        var bewKlasse = bfuAussenUmr.GetBewehrung(iLage).Klasse();

        for (int i = 0; i < tepStaebe.Count; i++)
        {
            if (tepStaebe[i].Count == 0)
            {
                ausrollbarPolys.RemoveAt(i);
                uberrolls.RemoveAt(i);
                // All three lists lose the same index, and the decrement keeps the next entry from
                // being skipped.
                tepStaebe.RemoveAt(i--);
            }
        }

        for (int splittingpolyNr = 0; splittingpolyNr < ausrollbarPolys.Count; splittingpolyNr++)
        {
            var abarbPoly = ausrollbarPolys[splittingpolyNr];

            var abgeTrap = abarbPoly.TrapezZerlegungOL(!StabrichtY, uberrolls[splittingpolyNr]!);
            var abgetrapStaebe = tepStaebe[splittingpolyNr];
            var lokaleStgrpRepresentierendeSgrpList = new List<BamStabgruppe>(abgeTrap.Count);

            for (int trInd = 0; trInd < abgeTrap.Count; trInd++)
            {
                var proptrap = abgeTrap[trInd];
                var tentativeDurchwurfStabsaetze = proptrap.StaebeDaranExtrahieren(abgetrapStaebe);
                var ueberrol = proptrap.StaebeDrinnenExtrahieren(abgetrapStaebe, true);
                List<OrthoStab> vsnschbsaetze;
                // Non-base bars are extracted only when the layer has such reinforcement or the
                // main reinforcement comes from IFC.
                if (!gibtsVersatzhandling && BamGlo.Bauteil.Hauptbewehrung != Bewehrungsquellen.IFC)
                {
                    vsnschbsaetze = new List<OrthoStab>();
                }
                else
                {
                    var abschb = proptrap.QuerBereich(BamGlo.Einstell.LaengenmaszGenakt.AbsToleranz);
                    vsnschbsaetze = NichtGrundBewehrungEinerLage.NGBextrahieren(tentativeDurchwurfStabsaetze, abschb, querMinGB, bewKlasse);
                    vsnschbsaetze.AddRange(NichtGrundBewehrungEinerLage.NGBextrahieren(ueberrol, abschb, querMinGB, bewKlasse));
                    vsnschbsaetze.AddRange(NichtGrundBewehrungEinerLage.NGBextrahieren(abgetrapStaebe, abschb, querMinGB, bewKlasse));
                }

                if (tentativeDurchwurfStabsaetze.Count > 0)
                {
                    var neuePs = Staebe_.GruppenBeiAbstandLuecke(tentativeDurchwurfStabsaetze);

                    foreach (var item in neuePs)
                    {
                        var se = item[0];
                        // The trapezoid's cross edges are reset to the first and last bar of each
                        // gap-free group before the group is built from it.
                        proptrap.QuerNeusetzen(se.Quer, true, true);
                        proptrap.QuerNeusetzen(item.Last().Quer, false, true);
                        lokaleStgrpRepresentierendeSgrpList.Add(new BamStabgruppe(proptrap, se.Dmsr, (ushort)item.Count, StabrichtY, se.Id, false, false, double.NaN, "", TernaryNumSys.N0) { Verlegungskategorie = TernaryNumSys.N1 });
                    }
                }
                if (ueberrol.Count > 0)
                {
                    StabgruppenAusStabgruppierungenAnfuegen(lokaleStgrpRepresentierendeSgrpList, Staebe_.Gruppen_(ueberrol, false), StabrichtY, TernaryNumSys.N1, true);
                }
                if (vsnschbsaetze.Count > 0)
                {
                    StabgruppenAusStabgruppierungenAnfuegen(lokaleStgrpRepresentierendeSgrpList, Staebe_.Gruppen_(vsnschbsaetze, false), StabrichtY, TernaryNumSys.N2, false);
                }

            }
            List<BamStabgruppe>? uebrigeGruppen = null;
            if (abgetrapStaebe.Count > 0)
            {
                var statusVorher = lokaleStgrpRepresentierendeSgrpList.Count;
                StabgruppenAusStabgruppierungenAnfuegen(lokaleStgrpRepresentierendeSgrpList, Staebe_.Gruppen_(abgetrapStaebe, false), StabrichtY, TernaryNumSys.N1, true);
                if (lokaleStgrpRepresentierendeSgrpList.Count > statusVorher)
                {
                    Span<BamStabgruppe> jfaz = lokaleStgrpRepresentierendeSgrpList.AsSpan()[statusVorher..];
                    double werHerUndRueber = BamGlo.Bauteil.ZulMaxTeppichbreite(iLage, bfuAussenUmr, out _);
                    List<BamStabgruppe> segmente;
                    // Only when the remaining groups span longer than the carpet width, and
                    // segmenting changes their number, are they removed from this polygon and
                    // turned into standalone segments.
                    if (Trapeze_.Laengsmaszegrenzen(jfaz, double.NaN).Laenge() > werHerUndRueber)
                    {
                        if ((segmente = BamStabgruppe_.TeileGrundseiteInSegmente(jfaz, werHerUndRueber, BamGlo.Bauteil.ZulMinStablaenge4Grundbew(iLage), BamGlo.Bauteil.MoeglichstMaxTeppichbreite)).Count != jfaz.Length)
                        {
                            lokaleStgrpRepresentierendeSgrpList.RemoveFrom(statusVorher);
                            uebrigeGruppen = segmente;
                        }
                    }
                }
            }

            if (lokaleStgrpRepresentierendeSgrpList.Count > 0)
            {
                rVerteilungGrundeinzel.Add(lokaleStgrpRepresentierendeSgrpList);
            }
            else
            {
                // A polygon left with no groups is removed from all three lists. The decrement
                // makes the segment insertion below land at the polygon's former index.
                ausrollbarPolys.RemoveAt(splittingpolyNr);
                uberrolls.RemoveAt(splittingpolyNr);
                tepStaebe.RemoveAt(splittingpolyNr--);
            }
            
            if (!uebrigeGruppen.IsNullOrEmpty())
            {
                Index einsplittingstelleFuerKreuzung = (Index)(splittingpolyNr + 1);
                var einfuegestelle = (int)einsplittingstelleFuerKreuzung;
                foreach (var stgr in uebrigeGruppen)
                {

                    rVerteilungGrundeinzel.Add(new() { stgr });
                    ausrollbarPolys.Insert(einfuegestelle++, new Polygon(stgr.KnotenGKS(), -1, default, false));
                }
                // Skips the inserted segment polygons, which already have their group lists.
                splittingpolyNr += uebrigeGruppen.Count;
                // Gaps are added so the roll-over and bar lists keep one entry per polygon.
                uberrolls.LueckeHinzufuegen<List<Polygon>>((int)einsplittingstelleFuerKreuzung, uebrigeGruppen.Count);
                tepStaebe.LueckeHinzufuegen<List<OrthoStab>>((int)einsplittingstelleFuerKreuzung, uebrigeGruppen.Count);
            }
        }

        return rVerteilungGrundeinzel;
    }
    /// <summary>
    /// Sortiert Stabgruppen, ausrollbare Polygone, Stäbe und Überrolllöcher gemeinsam nach dem Querminimum der Stabgruppen.
    /// </summary>
    static internal void EinigeTeppicheSchmaelerAufziehen(List<List<BamStabgruppe>> sgruppen,List<Polygon> ausrollbaren, List<List<OrthoStab>> staebe, List<List<Polygon>> ueberrolls)
    {
        // The keys are computed once from each group list's cross minimum. They are copied afresh
        // before every sort because sorting permutes the key span along with the items. All four
        // lists must have the same length as sgruppen for the keyed sort to accept them.
        Span<double> querMinWerte = stackalloc double[sgruppen.Count];
        Span<double> sortierschluessel = stackalloc double[sgruppen.Count];
        for (int i = 0; i < sgruppen.Count; i++)
        {
            querMinWerte[i] = Trapeze_.MinMaszegrenzen(sgruppen[i], 0d).Item2;
        }
        querMinWerte.CopyTo(sortierschluessel);
        MemoryExtensions.Sort(sortierschluessel, sgruppen.AsSpan());
        querMinWerte.CopyTo(sortierschluessel);
        MemoryExtensions.Sort(sortierschluessel, ausrollbaren.AsSpan());
        querMinWerte.CopyTo(sortierschluessel);
        MemoryExtensions.Sort(sortierschluessel, staebe.AsSpan());
        querMinWerte.CopyTo(sortierschluessel);
        MemoryExtensions.Sort(sortierschluessel, ueberrolls.AsSpan());
    }



    /// <summary>
    /// Sorts the groups by the values Flaechen writes into the span, then takes their frame before
    /// longitudinal gaps are removed. For bars along X, the longitudinal origin side is switched,
    /// the groups are marked vertical and the origin is the frame's lower right corner. Otherwise
    /// it is the lower left.
    /// </summary>
    static internal Rechteck TeppichrahmenBilden(List<BamStabgruppe> sgrpnEinTep, bool StabrichtY, out Punkt ort)
    {
        Span<double> querMin=stackalloc double[sgrpnEinTep.Count];
        BamStabgruppe_.Flaechen(sgrpnEinTep, ref querMin);
        querMin.Sort(sgrpnEinTep, false);

        var rahmen = BamStabgruppe_.Rahmen(sgrpnEinTep);

        BamStabgruppe_.LueckeInLTKoordEntf(sgrpnEinTep);
        if (!StabrichtY)
        {
            var foo = Trapeze_.DeltaLaengs(sgrpnEinTep);
            BamStabgruppe_.LaengsUrsprungsseiteWechseln(sgrpnEinTep, foo);
            ort = rahmen.UntenRecht();

            foreach (var item in sgrpnEinTep)
            {
                item.IsVert = true;
            }
        }
        else
        {
            ort = rahmen.UntenLinks();
        }

        return rahmen;
    }

    /// <summary>
    /// Stores a carpet only if its band offset can be fixed for two bands. If the machine width
    /// check applies and reports an error, the carpet is split in the middle between its inner
    /// bands under a new number. Each part is stored only if its own fix succeeds. The number is
    /// used up even when no part is stored.
    /// </summary>
    static internal void QueuezurteppichSichern(ref int zuletztVergebeneLfdNr, List<BamTeppich> teppiche, ref NichtBamBewEinerLage lageNBB, float grundstosslaenge, List<BamStabgruppe> pufferZur2Baenderanforderung, BamTepPruefungsbericht berichtpuffer, BamTeppich tep)
    {
        tep.AnpassenWennStabgrpnSichBeruehren();
        if (tep.FixBandOffsetZur2Baender(ref lageNBB, pufferZur2Baenderanforderung, Angelegenheitstand.Warnbar, berichtpuffer))
        {
            if (!Validierung.IsNullOrKeinFehler(tep.BreitenpassbarkeitAnMaschPruefen() ? tep.CheckBandoffset0_BreitenpassbarkeitAnMasch() : null))
            {
                var getrennte = tep.MittigZwInnerenBaenderTeilen(++zuletztVergebeneLfdNr, false, grundstosslaenge, lageNBB);

                foreach (var teppichAusSeparierung in getrennte)
                {
                    if (teppichAusSeparierung.FixBandOffsetZur2Baender(ref lageNBB, pufferZur2Baenderanforderung, Angelegenheitstand.Warnbar, berichtpuffer))
                    {
                        teppiche.Add(teppichAusSeparierung);
                    }
                }
            }
            else
            {
                teppiche.Add(tep);
            }

        }
    }
#region Uebergreifungsstossversatz

    /// <summary>
    /// Staggers the joints of one set's groups against every group of the other sets. For each
    /// pair, it decides which leg lies ahead and checks both sides' leg status, fixed flags and
    /// drawn marks. It requires parallel edge contact and aligned cross positions. On success, the
    /// acceptor's leg is fixed, the alternating sibling on each side is cut to match and the
    /// staggered groups are inserted. The group count is re-read every round because the lists
    /// change.
    /// </summary>
    internal static void versetzeUebergreiferDerStabSchenkel(List<TeppichStossbildung> teppiche, Index iUebergreiferTeppich, Vorzeichensoffenintervallstelle<double> toleranz, RangedIntegralRandom random)
    {
        var uebergreiferTep = teppiche[(int)iUebergreiferTeppich];
        var nullbereich = new TasksguenstigeToleranz<Nullbereichsobergrenze<double>>(toleranz.AbsNullbereich());
        for (Index iSgrp = (Index)0; iSgrp < (Index)uebergreiferTep.Stabgruppen.Count; iSgrp = (Index)((int)iSgrp + 1))
        {
            for (int iTep = 0; iTep < teppiche.Count; iTep++)
            {
                var akzeptorTep = teppiche[iTep];
                if ((Index)iTep == iUebergreiferTeppich)
                {
                    continue;
                }
                for (Index iAkz = (Index)0; iAkz < (Index)akzeptorTep.Stabgruppen.Count; iAkz = (Index)((int)iAkz + 1))
                {
                    // Both groups are re-read inside the innermost loop, because earlier
                    // insertions may have moved them.
                    var uebergreifer = uebergreiferTep.Stabgruppen[(int)iSgrp];
                    var akzeptor = akzeptorTep.Stabgruppen[(int)iAkz];
                    var maxSchenkelVorne = uebergreifer.MaxSchenkelIsVorneJeVon(akzeptor);
                    bool uebergreiferGesperrt = false;
                    bool akzeptorGesperrt = false;
                    if (maxSchenkelVorne == Bool3states.True)
                    {
                        uebergreiferGesperrt = !uebergreifer.MaxSchenkelKannUebergreifen() || uebergreiferTep.MaxSchenkelFixiert || uebergreifer.MaxSchenkelBereitsGezogen();
                        akzeptorGesperrt = akzeptor.MinSchenkelKannUebergreifen() || akzeptor.MinSchenkelBereitsGezogen();
                    }
                    else if (maxSchenkelVorne == Bool3states.Contra)
                    {
                        uebergreiferGesperrt = !uebergreifer.MinSchenkelKannUebergreifen() || uebergreiferTep.MinSchenkelFixiert || uebergreifer.MinSchenkelBereitsGezogen();
                        akzeptorGesperrt = akzeptor.MaxSchenkelKannUebergreifen() || akzeptor.MaxSchenkelBereitsGezogen();
                    }

                    if (maxSchenkelVorne != Bool3states.Undef && !uebergreiferGesperrt && !akzeptorGesperrt && uebergreifer.ParalelKantenKontaktLaps(akzeptor) && BamStabgruppe.QuerStellenAusgerichtetBeiVielfachstababstandsfolge(uebergreifer, akzeptor, nullbereich))
                    {
                        var versetzte = uebergreifer.ErzeugeLaengsabstZwischenVersatzstosse(akzeptor, Logikstatus_.IsTrue(maxSchenkelVorne), out var versetzteAkzeptoren, out var uebergreiferReste, out var akzeptorReste);
                        bool vorne = Logikstatus_.IsTrue(maxSchenkelVorne);
                        if (versetzte != null)
                        {
                            if (versetzteAkzeptoren != null)
                            {
                                var akzeptorSchenkel = vorne ? Extremum.Min : Extremum.Max;
                                if (vorne)
                                {
                                    akzeptorTep.MinSchenkelFixiert = true;
                                }
                                else
                                {
                                    akzeptorTep.MaxSchenkelFixiert = true;
                                }
                                akzeptor.SetzeSchenkelUebergreiferstatus(akzeptorSchenkel, false);
                                if (akzeptorTep.SchenkelKannUebergreifen(akzeptorSchenkel))
                                {
                                    akzeptorTep.SetzeAbwechselndVerteilungsgeschwisterSchenkelUebergreiferstatus(iAkz, akzeptorSchenkel, true, Bool.Yes, toleranz);
                                }
                                AbwechselndesGeschwisterZuschneiden(akzeptorTep, ref iAkz, akzeptorReste, akzeptorSchenkel, uebergreifer.QuerBereich(), toleranz, random);
                                VersetzteStabgruppenEinsetzen(akzeptorTep.Stabgruppen, iAkz, versetzteAkzeptoren, akzeptorReste, akzeptorSchenkel);
                            }
                            var uebergreiferSchenkel = vorne ? Extremum.Max : Extremum.Min;
                            uebergreiferTep.SetzeAbwechselndVerteilungsgeschwisterSchenkelUebergreiferstatus(iSgrp, uebergreiferSchenkel, false, Bool.Yes, toleranz);
                            uebergreifer.SetzeSchenkelUebergreiferstatus(uebergreiferSchenkel, true);
                            AbwechselndesGeschwisterZuschneiden(uebergreiferTep, ref iSgrp, uebergreiferReste, uebergreiferSchenkel, akzeptor.QuerBereich(), toleranz, random);
                            VersetzteStabgruppenEinsetzen(uebergreiferTep.Stabgruppen, iSgrp, versetzte, uebergreiferReste, uebergreiferSchenkel);
                            // Moves to the last staggered group, so the loop's increment continues
                            // after it.
                            iSgrp += versetzte.Length - 1;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Cuts the alternating sibling of a group to match the splice partner's cross range. When the
    /// two are offset by about one spacing, the range is shifted by that offset first. Example:
    /// spacing 0.2 with cross minima 0.3 and 0.1 shifts the range by 0.2. The cut part replaces the
    /// sibling, and the sibling's rests are inserted after the participant.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void AbwechselndesGeschwisterZuschneiden(TeppichStossbildung teppich, ref Index teilnehmerstelle, List<BamStabgruppe> teilnehmerreste, Extremum schenkel, Range stosspartner, Vorzeichensoffenintervallstelle<double> toleranz, RangedIntegralRandom random)
    {
        var teilnehmer = teppich.Stabgruppen[(int)teilnehmerstelle];
        var geschwister = teppich.FindeAbwechselndesVerteilungsgeschwister(teilnehmerstelle, out var geschwisterstelle, toleranz);
        if (!geschwisterstelle.Ungueltig())
        {
            var querversatz = geschwister.Quermin - teilnehmer.Quermin;
            if (Zahlen_.EqualsApprox(Zahlen_.Abs(querversatz), teilnehmer.Stababstand, toleranz.Wert))
            {
                stosspartner = stosspartner.VerschobenUm(querversatz);
            }
            geschwister.SchneidenDurch(stosspartner, out var geschnitten, out var geschwisterreste);
            geschnitten.SetzeSchenkelBereitsGezogen(schenkel);
            teppich.Stabgruppen[(int)geschwisterstelle] = geschnitten;
            var anzahlGeschwisterreste = geschwisterreste.Count;
            // The participant's rests are added only so that the pairing can give them shared ids;
            // they are removed again before insertion.
            geschwisterreste.AddRange(teilnehmerreste);
            SetzeKennerBeiAbwechselndenZweiVerteilungen(geschwisterreste, toleranz, random);
            geschwisterreste.RemoveFrom(anzahlGeschwisterreste);
            var einfuegestelle = teilnehmerstelle + 1;
            teppich.Stabgruppen.InsertRange((int)einfuegestelle, geschwisterreste);
            // Adjusts the participant's index for the rests just inserted after it.
            teilnehmerstelle = teilnehmerstelle.UpdatedUponRemoveItems(einfuegestelle, geschwisterreste.Count);
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void VersetzteStabgruppenEinsetzen(List<BamStabgruppe> quelleSgrpn, Index versatzaufgabeprobeInQuelle, BamStabgruppe[] ausgabe_VersetzteSgrpn, List<BamStabgruppe>? ausgabe_RestSgrpn, Extremum schenkel)
    {
        // The leg flags are read before removal, so the rests inherit them in Markiert0 and
        // Markiert1.
        var stelle = (int)versatzaufgabeprobeInQuelle;
        var minSchenkelKannUebergreifen = quelleSgrpn[stelle].MinSchenkelKannUebergreifen();
        var maxSchenkelKannUebergreifen = quelleSgrpn[stelle].MaxSchenkelKannUebergreifen();
        quelleSgrpn.RemoveAt(stelle);
        if (ausgabe_RestSgrpn != null && ausgabe_RestSgrpn.Count > 0)
        {
            foreach (var rest in ausgabe_RestSgrpn)
            {
                rest.Markiert0 = minSchenkelKannUebergreifen;
                rest.Markiert1 = maxSchenkelKannUebergreifen;
            }
            quelleSgrpn.InsertRange(stelle, ausgabe_RestSgrpn);
        }
        foreach (var versetzt in ausgabe_VersetzteSgrpn)
        {
            versetzt.SetzeSchenkelBereitsGezogen(schenkel);
        }
        // The staggered groups go in front of the rests at the same spot. Example: [A, X, B] with
        // staggered S1 and S2 and rest R1 becomes [A, S1, S2, R1, B].
        quelleSgrpn.InsertRange(stelle, ausgabe_VersetzteSgrpn);
    }

#endregion

}
