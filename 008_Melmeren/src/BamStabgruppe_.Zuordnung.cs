/*
 * Groups bar groups into carpets, which are lists of BamStabgruppe. TeppichGruppen calls these
 * steps in this order: sort by area, align inclinations, remove offsets, optionally gather by
 * outer contour, split off spacing conflicts, and turn leftovers into single carpets. The
 * outer-contour step consumes its input lists: members taken into a carpet are moved out of the
 * list's live region and the list is then truncated, so only leftovers reach
 * UebrigeEinzelnZuordnen. PassendeStabgruppeSuchen and PasstNebenTeppiche are separate search and
 * test helpers on transverse and longitudinal coordinates.
 */
using static System.Math;

namespace Melmeren;


public static partial class BamStabgruppe_
{
    /// <summary>
    /// Sortiert die Stabgruppen nach ihrer Fläche.
    /// </summary>
    internal static void NachFlaecheSortieren(Span<BamStabgruppe> sgrpn, bool absteigend = true)
    {
        // Areas are computed once into a stack buffer of the same length and handed with the
        // groups to CollectionExts.Sort, so the order follows these keys; the order is descending
        // unless absteigend is false.
        Span<double> sort = stackalloc double[sgrpn.Length];
        for (int i = 0; i < sgrpn.Length; i++)
        {
            sort[i] = sgrpn[i].Flaeche();
        }
        CollectionExts.Sort(sort, sgrpn, absteigend);
    }

    /// <summary>
    /// Die Stabgruppen werden über die Methode <see cref="OffsetEntfernen(in BamStabgruppe, bool)"/> verändert.
    /// </summary>
    internal static void OffsetsEntfernen(Span<List<BamStabgruppe>> gruppenNachInkl)
    {
        for (int i = 0; i < gruppenNachInkl.Length; i++)
        {
            foreach (var j in gruppenNachInkl[i])
            {
                // OffsetEntfernen(true) changes each group object itself; the lists keep the same
                // members in the same order.
                j.OffsetEntfernen(true);
            }
        }
    }

    #region TeppichErkennung

    /// <summary>
    /// Sucht ab <paramref name="suchstart"/> die erste Stabgruppe, die quer mindestens 25 von der <paramref name="referenz"/> entfernt liegt
    /// und sich längs ausreichend mit ihr überschneidet. Eine Stabgruppe mit gleichen Längen wird bevorzugt.
    /// </summary>
    /// <param name="zulMinLaengsSchnittmenge">Die Längslänge der <paramref name="referenz"/>, höchstens 200.</param>
    /// <returns>
    /// Den Index der gefundenen Stabgruppe oder, wenn keine gefunden wurde, den kleineren Wert aus <paramref name="suchstart"/> und dem letzten Index.
    /// </returns>
    internal static Index PassendeStabgruppeSuchen(Gruppierung<double, BamStabgruppe> _gleicheInklinationGruppierung, Index suchstart, in OrthoGeradenkoordinaten referenz, out double zulMinLaengsSchnittmenge, TasksguenstigeToleranz<double> laengengleciheitstoleranz = default)
    {
        ReadOnlySpan<BamStabgruppe> g = _gleicheInklinationGruppierung.Mitglieder.AsSpan();
        // The required overlap is the reference's longitudinal length, capped at 200: a reference
        // 150 long needs 150, one 480 long needs 200.
        zulMinLaengsSchnittmenge = Min(referenz.Laengs.Laenge(), 200);
        // Holds the first candidate that passes the distance and overlap tests but not the length
        // test; it stays invalid until such a candidate is found.
        Index ersetzungszuweisung = Index.DefaultUngueltig();

        for (int i = (int)suchstart; i < g.Length; i++)
        {
            OrthoGeradenkoordinaten sgrpKoord = g[i].GrundseitenKoordinaten(false);
            // The transverse distance is signed, so candidates on the lower side of the reference
            // give a negative delta and fail the next test.
            double delta = sgrpKoord.Quer - referenz.Quer;

            // Accepts candidates at least 25 away transversely.
            if (!(delta < 25))
            {
                // The overlap of the two longitudinal ranges must be at least
                // zulMinLaengsSchnittmenge.
                if (!(Grenzwerte<double>.Schnittmenge(in sgrpKoord.Laengs, in referenz.Laengs, 0d).Laenge() < zulMinLaengsSchnittmenge))
                {
                    // Only the first passing candidate is remembered.
                    if (ersetzungszuweisung.Ungueltig())
                        ersetzungszuweisung = (Index)i;

                    // A candidate with equal lengths within the tolerance is returned at once,
                    // even over an earlier remembered one.
                    if (sgrpKoord.LaengenGleich(in referenz, laengengleciheitstoleranz))
                    {
                        return (Index)i;
                    }
                    else if (delta > 750)
                    {
                        // The scan ends at the first passing candidate without equal lengths that
                        // lies more than 750 away transversely; candidates that fail the earlier
                        // tests never end it.
                        break;
                    }
                }
            }
        }
        if (!ersetzungszuweisung.Ungueltig())
            return ersetzungszuweisung;

        // Nothing passed, so suchstart is clamped to the last member index: suchstart 9 in a
        // grouping of 5 members gives 4.
        return (Index)Min((int)suchstart, g.LastIndex());
    }
    /// <summary>
    /// For each group not yet switched, every later group whose rounded inclination differs, but
    /// whose inclination after switching its transverse origin side is equivalent to the
    /// reference's raw inclination, is switched in place and is not used as a reference afterwards.
    /// </summary>
    internal static void InklinationenAngleichen(Span<BamStabgruppe> sgrpn, in Rundzahlselektor<BamStabgruppe, double> inklinationErmittler)
    {
        Span<bool> istEingegliedert = stackalloc bool[sgrpn.Length];
        for (int i = 0; i < sgrpn.Length; i++)
        {
            if (!istEingegliedert[i])
            {
                BamStabgruppe sg0 = sgrpn[i];
                double inkl = sg0.QuerrichtungsInklination;
                double inkl0 = inklinationErmittler.Selekt(sg0);
                for (int j = i + 1; j < sgrpn.Length; j++)
                {
                    BamStabgruppe sgJ = sgrpn[j];
                    // Groups that already share the rounded inclination are left as they are.
                    if (inklinationErmittler.Selekt(sgJ) != inkl0 && Winkel.AreEquivalentRad(sgJ.InklinationBeimUrsprungsseiteWechseln(), inkl))
                    {
                        sgJ.QuerUrsprungsseiteWechseln(true);
                        istEingegliedert[j] = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds carpets per inclination list. Each remaining member in turn is the head, and a later
    /// member joins it if it lies fully inside the head (tolerance 50), or if it intersects the
    /// head and its outer longitudinal range lies within the head's range widened by 50. A head
    /// that gathers at least one partner yields a carpet, and all its members leave the live
    /// region; heads left alone stay for the leftover step.
    /// </summary>
    internal static List<List<BamStabgruppe>> NachAussenkonturenZuordnen(Span<List<BamStabgruppe>> gruppenNachInklination_InFlaecheAbsteigendSortiert)
    {
        var aktIsoTeppichStge = new List<List<BamStabgruppe>>();
        var aktAerCursor = new List<Index>();//container
        // One-element span handed to the wrapper together with the list's span; the wrapper's
        // Depth bounds the scan and the final truncation.
        Span<int> depth = stackalloc int[1];
        foreach (var gruppe in gruppenNachInklination_InFlaecheAbsteigendSortiert)
        {
            var arr = CollectionExts.AsSpan(gruppe); // die bestehende gruppe wird persisentet verändert und vermittelt so auch den nötigen Container.

            if (!arr.IsEmpty)
            {
                // Members from index 1 on are transformed into the local system of the first
                // member, so the containment and intersection tests below compare in one frame.
                TransformImLKSysVom<BamStabgruppe>(arr, arr[0], 1);


                var a = new RemoveCollItemWrapper<BamStabgruppe>(arr, depth);
                Index aincHd = 0;
                while (aincHd < a.Depth)
                {
                    var teppich = new List<BamStabgruppe>();
                    var STG = a[(int)aincHd];

                    var ka = STG.LaengsbereichAussen();
                    ka = ka.Gedehnt(new Linealsprung(50));
                    teppich.Add(STG);
                    aktAerCursor.Clear();
                    // The head is always the first entry, so a count above 1 means at least one
                    // partner was found.
                    aktAerCursor.Add(aincHd);
                    for (int ainc1 = (int)aincHd + 1; ainc1 < a.Depth; ainc1++)
                    {
                        var kc = a[ainc1];
                        // Full containment is tested first; failing that, a member needs both an
                        // intersection with the head and an outer longitudinal range inside the
                        // widened one.
                        if (!kc.IstVolligIm((Trapez)STG, Bool.True, true, 50))
                        {
                            if (Trapez.SchneidenSich(kc, STG, Bool.Yes, out List<Punkt_Index> _, true))
                            {
                                var kb = kc.LaengsbereichAussen();
                                if (ka.Miteinschliesst(in kb))
                                {
                                    teppich.Add(kc);
                                    aktAerCursor.Add((Index)ainc1);
                                }
                            }
                        }
                        else
                        {
                            teppich.Add(kc);
                            aktAerCursor.Add((Index)ainc1);
                        }
                    }
                    if (aktAerCursor.Count > 1)
                    {
                        aktIsoTeppichStge.Add(teppich);
                        // Positions go to WegschiebenAn from highest to lowest; it also receives
                        // aincHd by reference and may adjust it.
                        aktAerCursor.Reverse();
                        a.WegschiebenAn(aktAerCursor, ref aincHd, true);
                    }
                    aincHd++;
                    // If the head index became invalid, scanning restarts at 0.
                    if (aincHd.Ungueltig())
                        aincHd = 0;

                }
                // Truncating to Depth drops the members moved into carpets, leaving only leftovers
                // in the inclination list.
                gruppe.RemoveFrom(a.Depth);
            }
        }
        return aktIsoTeppichStge;
    }

    /// <summary>
    /// Each group still in the lists becomes a one-member carpet appended to ziel, in list order.
    /// </summary>
    internal static void UebrigeEinzelnZuordnen(List<List<BamStabgruppe>> uebrigen, List<List<BamStabgruppe>> ziel)
    {
        foreach (var i in uebrigen)
        {
            for (int iSG = 0; iSG < i.Count; iSG++)
            {
                ziel.Add(new List<BamStabgruppe>(1) { i[iSG] });
            }
        }

    }
    /// <summary>
    /// Stabgruppen eines Teppichs, die zu einer vorherigen den Mindestzwischenstababstand nicht einhalten, werden als eigener Teppich abgetrennt.
    /// </summary>
    internal static void AbstandskonflikteAbtrennen(List<List<BamStabgruppe>> teppiche)
    {
        // Count is read on every pass, so carpets appended below are visited too; having one
        // member each, they compare nothing.
        for (int i = 0; i < teppiche.Count; i++)
        {
            List<BamStabgruppe> teppich = teppiche[i];

            for (int j = 0; j < teppich.Count; j++)
            {
                BamStabgruppe stB = teppich[j];
                for (int k = j + 1; k < teppich.Count; k++)
                {
                    BamStabgruppe stC = teppich[k];
                    // Each group j is checked against every later group k, so the earlier one
                    // stays and the later conflicting one is split off.
                    bool abstandOk = BamTeppich.MinZwischenstababstandOK(stB, stC, out var _, Vorgangssteuerung.Fortfahren);
                    if (!abstandOk)
                    {
                        // k-- keeps the loop on the element that moved into the removed slot.
                        teppich.RemoveAt(k--);
                        teppiche.Add(new(1) { stC });
                    }
                }
            }
        }
    }

    /// <returns>True, wenn der Querabstand der <paramref name="prospektive"/> zu jeder der <paramref name="teppiche"/> mindestens
    /// <paramref name="zulAbstandsreferenz"/> beträgt und der kleinste Abstand höchstens 457,2 ist.</returns>
    internal static bool PasstNebenTeppiche(BamStabgruppe prospektive, ReadOnlySpan<BamStabgruppe> teppiche, in Toleranzschwelle<double> zulAbstandsreferenz)
    {
        // The candidate's range is compared with each carpet's non-rounded transverse range.
        Range querbereich = prospektive.QuerBereich();
        double minAbstand = double.MaxValue;
        foreach (var teppich in teppiche)
        {
            Range teppichbereich = teppich.QuerBereich_Nichtgerundet();
            Range zwischenraum = Range.ZwischenraumVon(in querbereich, in teppichbereich, double.NaN);
            // A NaN start means there is no gap between the ranges, so the candidate fails at
            // once.
            if (double.IsNaN(zwischenraum.Von))
                return false;

            double abstand = zwischenraum.Betrag();
            if (abstand < zulAbstandsreferenz.Schwelle)
                return false;

            if (abstand < minAbstand)
                minAbstand = abstand;
        }
        // The nearest carpet must be at most 457.2 away; with an empty teppiche span minAbstand
        // stays double.MaxValue and the result is false.
        return minAbstand <= 457.2;
    }

    #endregion TeppichErkennung
}
