/*
 * Extension helpers over BamTeppich collections: renumbering LfdNr to open or close gaps, moving
 * overlapping teppiche and nbb groups apart crosswise, splitting a Polygon at cusps, and parsing
 * numbers inside labels. The offset work in AbstandZwDenGestossenenSchaffen runs in a fixed order.
 * PrepareOverlapManagers sorts the teppiche and builds one QuerabstandUeberlappenderBewBuendelMgr
 * per teppich, followed by one per nbb entry. FixUniqueOverlapPairs and the pairwise pass then set
 * Fixiert or an offset of 26 on those managers, and ShiftTeppiche and ShiftStabGroups apply them.
 * All these steps share that buffer and rely on index i matching teppiche[i] below iStartNBB and
 * nbb[i - iStartNBB] from there on.
 */
using System.Runtime.CompilerServices;


namespace Melmeren
{
    public static partial class BamTeppich_
    {
        /// <summary>
        /// Fügt eine Lücke in die Laufende Nummerierung ein, d.h. die gewählten Nummern sind hinterher nicht belegt.
        /// </summary>
        /// <param name="teppiche"></param>
        /// <param name="startLfdnr"></param>
        /// <param name="groeseDerLuecke"></param>
        public static void LueckeInNummerierungEinf(this List<BamTeppich> teppiche, int startLfdnr, int groeseDerLuecke = 1)
        {
            // Lowering the start turns the strict comparison below into "at least startLfdnr":
            // with startLfdnr 3 and groeseDerLuecke 2, numbers 1,2,3,4 become 1,2,5,6, leaving 3
            // and 4 free. List order does not matter, since every entry is tested on its own.
            --startLfdnr;
            for (var i = 0; i < teppiche.Count; i++)
            {
                var tep = teppiche[i];
                if (tep.LfdNr > startLfdnr)
                {
                    tep.LfdNr += groeseDerLuecke;
                    // Only renumbered entries get Bezeichnung(true); entries below the start keep
                    // their number and are not touched.
                    tep.Bezeichnung(true);
                }
            }
        }


        /// <summary>
        /// Closes all gaps by renumbering in LfdNr order to a consecutive run; numbers 2,5,9 become
        /// 2,3,4 when abVorhMinLfdNr is set and 1,2,3 otherwise.
        /// </summary>
        internal static void LueckeInNummerierungEntf(this List<BamTeppich> teppiche, bool bereitsSortiert = false, bool abVorhMinLfdNr = false)
        {
            // When bereitsSortiert is true the caller must pass the list already ordered by LfdNr,
            // because the new numbers follow list position.
            if (!bereitsSortiert)
                teppiche.SortBy(ATeppichdaten.LfdNrSelektor);
            // Reading teppiche[0] requires a non-empty list when abVorhMinLfdNr is set; after
            // sorting it holds the smallest LfdNr.
            var newStFolge = abVorhMinLfdNr ? teppiche[0].LfdNr : 1;

            for (var i = 0; i < teppiche.Count; i++)
            {
                var tep = teppiche[i];
                tep.LfdNr = i + newStFolge;
                tep.Bezeichnung(true);
            }
        }

        /// <summary>
        /// Versetzt überlappende Teppiche und NBBs quer zueinander, damit zwischen den gestoßenen ein Abstand entsteht.
        /// </summary>
        /// <param name="teppiche"></param>
        /// <param name="nbb"></param>
        internal static void AbstandZwDenGestossenenSchaffen(this Span<BamTeppich> teppiche, 
            bool stabrichtX, ref List<BamStabgruppe> nbb, Span<double> teppicheLaengsminmasze = default,
            TernaryNumSys idSgrpNGB = TernaryNumSys.N2)
        {

            // A pair is only compared when both lie in the same group: both are teppiche or nbb
            // entries outside category idSgrpNGB, or both are nbb entries of that category. For a
            // teppich index i only later indices are visited, while nbb indices start at 0, so
            // every pair involving an nbb entry is visited from both sides.
            static void VersatzzustandSetzen(Span<QuerabstandUeberlappenderBewBuendelMgr> daten_tepUndNBB, int iStartNBB, List<BamStabgruppe> nbb, TernaryNumSys idSgrpNGB)
            {
                for (int i = 0; i < daten_tepUndNBB.Length; i++)
                {
                    var probe = daten_tepUndNBB[i];
                    var istNBB = IsInCategory(i, nbb, iStartNBB, idSgrpNGB);

                    for (int k = iStartNBB > i ? i + 1 : 0; k < daten_tepUndNBB.Length; k++)
                    {
                        if (i != k && !(istNBB ^ IsInCategory(k, nbb, iStartNBB, idSgrpNGB)))
                            SetzeVersatzzustand(probe, daten_tepUndNBB[k]);
                    }
                }
            }

            // Lets the state pass from one side to the other via TryPropagateOffset in both
            // directions. Only if neither side can take it does participant2 get offset 26 and
            // teilnehmer1 become Fixiert, starting a new pair. Returns true when both were already
            // settled or they overlap, and false when they do not overlap; VersatzzustandSetzen
            // ignores the result.
            static bool SetzeVersatzzustand(QuerabstandUeberlappenderBewBuendelMgr teilnehmer1, QuerabstandUeberlappenderBewBuendelMgr participant2)
            {
                if (teilnehmer1.Fixiert || teilnehmer1.Versatzmasz != 0)
                    if (participant2.Fixiert || participant2.Versatzmasz != 0)
                        return true;
                if (!teilnehmer1.UeberlapBestehtMit(participant2))
                    return false;
                if (!TryPropagateOffset(teilnehmer1, participant2) && !TryPropagateOffset(participant2, teilnehmer1))
                {
                    participant2.Versatzmasz = 26;
                    teilnehmer1.Fixiert = true;
                }
                return true;
            }


            // Sorting inside PrepareOverlapManagers reorders the caller's teppiche span in place,
            // so ShiftTeppiche below must receive that same span for index i to match manager i.
            var daten_tepUndNBB = PrepareOverlapManagers(ref teppiche, nbb, out var iStartNBB, teppicheLaengsminmasze);

            // Runs before the pairwise pass so that participants touching two distinct extrema are
            // settled first and the general pass fills in the rest around them.
            FixUniqueOverlapPairs(daten_tepUndNBB, iStartNBB, nbb, idSgrpNGB);

            VersatzzustandSetzen(daten_tepUndNBB, iStartNBB, nbb, idSgrpNGB);


            /* wende den versatz auf die Teppiche und NBBs an */
            ShiftTeppiche(teppiche, stabrichtX, daten_tepUndNBB);

            // nbb entries move along the first coordinate only, independent of stabrichtX, whereas
            // teppiche move across the bar direction.
            ShiftStabGroups(nbb, daten_tepUndNBB, iStartNBB);
        }

        #region inline of: AbstandZwDenGestossenenSchaffen

        /// <summary>
        /// Builds the shared manager buffer: with 4 teppiche and 2 nbb entries it has length 6,
        /// iStartNBB is 4 and nbb[1] sits at index 5. Every manager starts with false as its second
        /// argument; flags and offsets are set by the later passes.
        /// </summary>
        internal static Span<QuerabstandUeberlappenderBewBuendelMgr> PrepareOverlapManagers(ref Span<BamTeppich> teppiche, List<BamStabgruppe> nbb,
            out int iStartNBB, Span<double> teppicheLaengsminmasze = default)
        {
            // With one key per teppich, both spans are sorted together by ascending key; otherwise
            // the order is by LfdNr. With the default empty key span, the key path is taken only
            // when teppiche is empty as well.
            if (teppiche.Length == teppicheLaengsminmasze.Length)
                teppicheLaengsminmasze.Sort(teppiche);
            else
                teppiche.Sort(ATeppichdaten.LfdNrComparison<BamTeppich>);

            var buf = new QuerabstandUeberlappenderBewBuendelMgr[teppiche.Length + nbb.Count];
            for (var i = 0; i < teppiche.Length; i++)
            {
                buf[i] = new QuerabstandUeberlappenderBewBuendelMgr(teppiche[i].RandlinienGKS(3), false);
            }
            // _t3 continues the write position after the teppiche, while iStartNBB hands the same
            // boundary back to the caller.
            int _t3 = iStartNBB = teppiche.Length;
            for (var k = 0; k < nbb.Count; k++)
            {
                buf[_t3++] = new QuerabstandUeberlappenderBewBuendelMgr(nbb[k].RandlinienGKS(default, 3), false);
            }
            return buf.AsSpan();
        }


        /// <summary>
        /// Same visiting scheme as the local pass in AbstandZwDenGestossenenSchaffen, calling
        /// SetOffsetStatePair on the shared managers.
        /// </summary>
        internal static void ApplyOverlapOffsets(Span<QuerabstandUeberlappenderBewBuendelMgr> daten_tepUndNBB, int iStartNBB, List<BamStabgruppe> nbb,
            TernaryNumSys idSgrpNGB)
        {
            for (int i = 0; i < daten_tepUndNBB.Length; i++)
            {
                var probe = daten_tepUndNBB[i];
                var istNBB = IsInCategory(i, nbb, iStartNBB, idSgrpNGB);

                for (int k = iStartNBB > i ? i + 1 : 0; k < daten_tepUndNBB.Length; k++)
                {
                    if (i != k && !(istNBB ^ IsInCategory(k, nbb, iStartNBB, idSgrpNGB)))
                        SetOffsetStatePair(probe, daten_tepUndNBB[k]);
                }
            }
        }

        /// <summary>
        /// For each participant still without offset, collects up to two distinct Extremum values
        /// from overlaps with others in its group. If two are found, it becomes Fixiert and both
        /// partners that supplied them get offset 26. Partners given 26 here are skipped when their
        /// own turn comes, so the outcome depends on buffer order.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void FixUniqueOverlapPairs(Span<QuerabstandUeberlappenderBewBuendelMgr> daten_tepUndNBB, int iStartNBB, List<BamStabgruppe> nbb,
            TernaryNumSys idSgrpNGB)
        {
            // Holds the indices of the partners that added a new Extremum; the scan stops once uks
            // reaches two, so idxES never exceeds the two slots.
            Span<Index> enthaltendePapiere = stackalloc Index[2];
            var uks = new HashSet<Extremum>(enthaltendePapiere.Length);

            for (var i = 0; i < daten_tepUndNBB.Length; i++)
            {
                var daten = daten_tepUndNBB[i];
                if (daten.Versatzmasz == 0)
                {
                    uks.Clear();

                    var idxES = 0;
                    var istNBB = IsInCategory(i, nbb, iStartNBB, idSgrpNGB);
                    for (var k = 0; k < daten_tepUndNBB.Length && uks.Count < 2; k++)
                    {
                        if (i != k && !(istNBB ^ IsInCategory(k, nbb, iStartNBB, idSgrpNGB)))
                        {
                            var datenSonstige = daten_tepUndNBB[k];
                            // A partner overlapping at an Extremum already seen is not recorded,
                            // so two overlaps at the same extremum count once.
                            if (daten.UeberlapBestehtMit(datenSonstige, out var ks) && uks.Add(ks))
                                enthaltendePapiere[idxES++] = k;
                        }
                    }
                    /* überlappt mit zwei(und nur mit zweien) unterschiedlichen Extrema der anderen */
                    if (uks.Count == 2)
                    {
                        daten.Fixiert = true;
                        var datenE1 = daten_tepUndNBB[enthaltendePapiere[0]];
                        var datenE2 = daten_tepUndNBB[enthaltendePapiere[1]];
                        datenE2.Versatzmasz = datenE1.Versatzmasz = 26;
                    }
                }
            }
        }


        /// <summary>
        /// Teppich indices below iStartNBB are never in the category, and the short-circuit keeps
        /// index - iStartNBB from going negative. Only nbb entries whose Verlegungskategorie equals
        /// idSgrpNGB count.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static bool IsInCategory(int index, List<BamStabgruppe> nbb, int iStartNBB, TernaryNumSys idSgrpNGB) =>
            iStartNBB <= index && nbb[index - iStartNBB].Verlegungskategorie == idSgrpNGB;


        /// <summary>
        /// Returns true without changes when both sides are already settled (Fixiert or non-zero
        /// offset), false when they do not overlap, and true after settling an overlapping pair.
        /// </summary>
        internal static bool SetOffsetStatePair(QuerabstandUeberlappenderBewBuendelMgr teilnehmer1,
                                                QuerabstandUeberlappenderBewBuendelMgr participant2)
        {
            if (teilnehmer1.Fixiert || teilnehmer1.Versatzmasz != 0)
                if (participant2.Fixiert || participant2.Versatzmasz != 0)
                    return true;
            if (!teilnehmer1.UeberlapBestehtMit(participant2))
                return false;
            if (!TryPropagateOffset(teilnehmer1, participant2) && !TryPropagateOffset(participant2, teilnehmer1))
            {
                participant2.Versatzmasz = 26;
                teilnehmer1.Fixiert = true;
            }
            return true;
        }


        /// <summary>
        /// Gives probe the opposite state of referenz: a Fixiert referenz makes an unshifted probe
        /// take offset 26, and a shifted referenz makes an unshifted probe Fixiert. Example: if A
        /// is Fixiert and B overlaps it with offset 0, B gets 26, and a C overlapping B then
        /// becomes Fixiert. Returns false when probe already has an offset or referenz is neither
        /// Fixiert nor shifted, leaving the choice to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static bool TryPropagateOffset(QuerabstandUeberlappenderBewBuendelMgr probe, QuerabstandUeberlappenderBewBuendelMgr referenz)
        {
            if (referenz.Fixiert)
            {
                if (probe.Versatzmasz == 0)
                {
                    probe.Versatzmasz = 26;
                    return true;
                }
                else return false;
            }
            if (referenz.Versatzmasz != 0)
            {
                if (probe.Versatzmasz == 0)
                {
                    probe.Fixiert = true;
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Reads only the first teppiche.Length managers, so nbb managers are left to
        /// ShiftStabGroups. With stabrichtHoriz true the shift goes into the second coordinate,
        /// otherwise into the first; IsVersetzbar decides per manager.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void ShiftTeppiche(ReadOnlySpan<BamTeppich> teppiche, bool stabrichtHoriz, Span<QuerabstandUeberlappenderBewBuendelMgr> daten_tepUndNBB)
        {
            for (int i = 0; i < teppiche.Length; i++)
            {
                var daten = daten_tepUndNBB[i];
                if (daten.IsVersetzbar())
                {
                    if (stabrichtHoriz)
                        teppiche[i].VerschiebenUm(0, daten.Versatzmasz);
                    else
                        teppiche[i].VerschiebenUm(daten.Versatzmasz, 0);
                }
            }
        }


        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void ShiftStabGroups(List<BamStabgruppe> nbb, Span<QuerabstandUeberlappenderBewBuendelMgr> daten_tepUndNBB, int iStartNBB)
        {
            // Without nbb entries the buffer ends at iStartNBB and nothing is moved.
            if (iStartNBB >= daten_tepUndNBB.Length)
                return;

            // Slice position k corresponds to nbb[k], which relies on nbb being unchanged since
            // PrepareOverlapManagers.
            var nbbDaten = daten_tepUndNBB.Slice(iStartNBB);
            for (int k = 0; k < nbbDaten.Length; k++)
            {
                var daten = nbbDaten[k];
                if (daten.IsVersetzbar())
                    nbb[k].VerschiebenUm(daten.Versatzmasz, 0);
            }
        }


        #endregion

        /// <summary>
        /// Die BamStabArt <see cref="BamStabgruppe"/> erfordern knappe Berechnungen. 
        /// Sie sind nicht in eine Richtung auf einem Teppich aufsummierbar da versetzt.
        /// Sie finden daher auf einem Teppich auch immer exakt den gleichen Versatz in beiden Verlegerichtungen.
        /// </summary>
        /// <param name="tep"></param>
        /// <param name="ortImLTKSvorAenderung"></param>
        public static void OrtAnpassenNachAnderungVonSgrpnAnzahl(this BamTeppich tep, in Punkt ortImLTKSvorAenderung)
        {
            // Uses the current OrtImLTKS as the position after the change and the orientation of
            // Stabgruppen[0], so the teppich needs at least one Stabgruppe.
            tep.OrtAnpassenNachAnderungVonSgrpnAnzahl(ortImLTKSvorAenderung, tep.OrtImLTKS(), tep.Stabgruppen[0].Orientierungsmat3OhneOffset());
        }


        /// <summary>
        /// Schneidet bei ausreichender Umlaufdistanz insgesamt mehr als 180° der Konturecken heraus.
        /// </summary>
        /// <param name="poly"></param>
        /// <param name="stabrichtXSI"><br/>Die horizontale Koordinate im LTKS ist die Hauptkoordinate der Stäbe. (nebenkoordinate = vertikale)
        /// <br/>Oder im RED-Postion: die Länge (Alternative: die Breite) der Stäbe wird geschnitten.</param>
        /// <param name="fragmente"></param>
        /// <param name="restfragmente_RecursionBuffer"></param>
        public static void AnCuspsTeilen(this Polygon poly, bool stabrichtXSI, ref List<Polygon> fragmente, ref List<Polygon> restfragmente_RecursionBuffer)
        {
            var stabrichtung = Logikstatus_.ToBool(stabrichtXSI);
            // restfragmente_RecursionBuffer acts as a stack of postponed remainders. A split
            // pushes the part at N1 and recurses into the part at N0. A single part is kept as a
            // final fragment and the most recently pushed remainder is processed next. With no
            // part, the next remainder is popped into poly for another round.
            do
            {
                var zlAufgeteilt = poly.AmCuspOrthoTeilen(stabrichtXSI).NichtgenugBzglKnotenanzahlEntfernt();
                if (zlAufgeteilt.Length > 1)
                {
                    /* zerlege weiter solang möglich */
                    zlAufgeteilt[BinaryNumSys.N1].SetZerlegungsorient(stabrichtung);
                    // The orientation is set before pushing, so the remainder already carries it
                    // when it is popped later.
                    restfragmente_RecursionBuffer.Add(zlAufgeteilt[BinaryNumSys.N1]);

                    var polyWeiter = zlAufgeteilt[BinaryNumSys.N0];
                    polyWeiter.SetZerlegungsorient(stabrichtung);
                    polyWeiter.AnCuspsTeilen(stabrichtXSI, ref fragmente, ref restfragmente_RecursionBuffer);
                }
                else if (zlAufgeteilt.Length == 1)
                {
                    /* behalte den Rest und zerlege die zurückgestellten Reste weiter */
                    fragmente.Add(zlAufgeteilt[BinaryNumSys.N0]);
                    if (restfragmente_RecursionBuffer.Count > 0)
                    {
                        var letzterRest = restfragmente_RecursionBuffer.Last();
                        restfragmente_RecursionBuffer.RemoveLast();
                        letzterRest.AnCuspsTeilen(stabrichtXSI, ref fragmente, ref restfragmente_RecursionBuffer);
                    }
                }
                else if (restfragmente_RecursionBuffer.Count > 0)
                {
                    // When the split returns no part, poly itself yields no fragment and the
                    // newest remainder takes its place.
                    poly = restfragmente_RecursionBuffer.Last();
                    restfragmente_RecursionBuffer.RemoveLast();
                }
            }
            while (restfragmente_RecursionBuffer.Count > 0);
        }


        /// <summary>
        /// Orders entries by the second double of the inner pair; the Index part plays no role, so
        /// equal values compare as 0.
        /// </summary>
        internal static int CompareBySecondValue((Index, (double, double)) a, (Index, (double, double)) b)
            => a.Item2.Item2.CompareTo(b.Item2.Item2);

        internal static Func<(Index, (double, double)), double> SelectSecondValue()
            => e => e.Item2.Item2;

        /// <summary>
        /// Same as CompareBySecondValue, but by the first double.
        /// </summary>
        internal static int CompareByFirstValue((Index, (double, double)) a, (Index, (double, double)) b)
            => a.Item2.Item1.CompareTo(b.Item2.Item1);


        /// <summary>
        /// Strips leading zeros from each number found in str, working through the
        /// RemoveCollItemWrapper so removals shrink its Depth. For example, "007" becomes "7", a
        /// leading sign is skipped so "-05" becomes "-5", and "000" keeps one "0". Returns str
        /// itself when nothing was removed, otherwise the slice given by Standbereich.
        /// </summary>
        internal static Span<char> NormalizeNumberSpan<TTeppich>(Span<char> str, [InlineInstanceExpected] Span<int> _1inlinePointer)
        {
            var wrapper = new RemoveCollItemWrapper<char>(str, _1inlinePointer);
            var anfangstiefe = wrapper.Depth;
            var pos = 0;
            while (pos < wrapper.Depth)
            {
                // Stand is re-read each round because earlier removals shift the remaining
                // characters.
                var stand = wrapper.Stand();
                var parsed = Zahlen_.AnyParsed(stand, pos);
                if (!parsed.HasValue)
                    break;

                var bereich = parsed.Value.Item2;
                if (bereich.Count > 1)
                {
                    /* Vorzeichen überspringen */
                    if (stand[(int)bereich.Start].EqualsAny('-', '+'))
                        bereich = bereich.StartVerlagernUm(1);

                    /* führende Nullen entfernen */
                    if (bereich.Count > 1 && stand[(int)bereich.Start] == '0')
                    {
                        // Leaving the last character out of the zero count keeps at least one
                        // digit, so a number made only of zeros is not erased.
                        var ziffern = bereich.EndeErweitertUm(-1);
                        var nullen = CollectionExts.Slice(stand, ziffern).CountWhile('0');
                        if (nullen > 0)
                        {
                            wrapper.Wegschiebe(new Indexoffset(ziffern.Start, nullen));
                            // Shrinking the range by the removed count keeps Danach pointing just
                            // after the number in the shortened text, where the next search
                            // starts.
                            bereich = bereich.EndeErweitertUm(-nullen);
                        }
                    }
                }
                pos = (int)bereich.Danach;
            }

            // An unchanged Depth means no zero was removed.
            if (anfangstiefe <= wrapper.Depth)
                return str;
            return CollectionExts.Slice(str, wrapper.Standbereich());
        }


        /// <summary>
        /// Parses a number at bereich.Start in every source. It succeeds only if each number lies
        /// within bereich's bounds and all values differ: two sources both yielding 3 give a
        /// distinct count of 1 against 2 sources, so the result is false. lfdNrnpuffer must hold at
        /// least as many ints as there are sources.
        /// </summary>
        internal static bool AllNumbersMatchSources<TTeppich>(Indexoffset bereich, Span<string> lfdNrnQuellen, Span<int> lfdNrnpuffer)
        {
            var grenze = bereich.Grenze();
            var anzahl = 0;
            foreach (var quelle in lfdNrnQuellen)
            {
                var parsed = Zahlen_.AnyParsed(quelle.AsSpan(), (int)bereich.Start);
                if (!parsed.HasValue || !grenze.Miteinschliesst(parsed.Value.Item2.Grenze()))
                    return false;
                lfdNrnpuffer[anzahl++] = parsed.Value.Item1;
            }
            return lfdNrnpuffer.Slice(0, anzahl).DistinctCount() == lfdNrnQuellen.Length;
        }


        /// <summary>
        /// Returns the length of the longest label, or 0 for an empty span; the selector must not
        /// return null, since .Length is read directly.
        /// </summary>
        internal static int MaxLabelLength<TTeppich>(Span<TTeppich> teppiche, Func<TTeppich, string> bezeichnungsSelektor)
        {
            var max = 0;
            foreach (var tep in teppiche)
            {
                var laenge = bezeichnungsSelektor(tep).Length;
                if (laenge > max)
                    max = laenge;
            }
            return max;
        }
    }
}
