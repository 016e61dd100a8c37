/*
 * Extension methods over lists and spans of Trapez (and of BamStabgruppe) that merge neighbouring
 * entries, settle transverse contacts with a given trapez, widen or narrow a trapez's edges, and
 * compute bounds of its transverse (Quer…) and longitudinal (Laengs…) values. The list methods
 * remove entries and write back into the passed list, and the stretching methods overwrite the
 * trapez's own properties. Most bound methods share one pattern: they seed from element 0, take
 * lane-wise vector minima and maxima over pairs or quads when 256-bit vectors are available, and
 * then run a scalar loop over the remainder. Empty input yields a caller-supplied default (NaN
 * unless given), 0 or Undef, depending on the method.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics;
using static Melmeren.Bool3states;

namespace Melmeren;

public static class Trapeze_
{
    /// <summary>
    /// A BamStabgruppe is cloned through its own Clone, and anything else through Trapez.Clone. The
    /// result is then cast with as, so it is null when the clone is not a T.
    /// </summary>
    internal static T Clone<T>(this T t) where T : Trapez => (t is BamStabgruppe sg ? sg.Clone() : (object)t.Clone()) as T;


    /// <summary>
    /// Walks the list once and only compares neighbours, so only trapezes that sit next to each
    /// other in the given order can merge. The merge needs exactly equal Quermin and Quermax plus
    /// the HatMindestens2KnotenAm test. The list is changed in place, and the same instance is
    /// returned.
    /// </summary>
    internal static List<Trapez> ZsfgGleichquersVerbundeneTrapeze(this List<Trapez> tpzSortiertInQmin)
    {
        var i = 1;
        while (i < tpzSortiertInQmin.Count)
        {
            var h = i - 1;
            var tpzBkI = tpzSortiertInQmin[i];
            var tpzBkH = tpzSortiertInQmin[h];
            if (tpzBkI.Quermin == tpzBkH.Quermin &&
                tpzBkI.Quermax == tpzBkH.Quermax &&
                tpzBkH.HatMindestens2KnotenAm(tpzBkI))
            {
                // The merged trapez replaces entry h and entry i is removed. i is not advanced, so
                // the merged entry is tested again against the next one. Example: three connected
                // entries with Quer 0..5 all collapse into one entry.
                tpzSortiertInQmin[h] = tpzBkH.VereinigenMit(tpzBkI);
                tpzSortiertInQmin.RemoveAt(i);
            }
            else i++;
        }
        return tpzSortiertInQmin;
    }
    /// <summary>
    /// Works like the exact overload, but Quermin and Quermax only have to agree within
    /// quermasztoleranz. Connection is accepted if the two share a longitudinal range or if their
    /// opposite longitudinal legs lie on the same plane. The list is changed in place and nothing
    /// is returned.
    /// </summary>
    internal static void ZsfgGleichquersVerbundeneTrapeze(this List<Trapez> tpzSortiertInQmin, double quermasztoleranz)
    {
        var i = 1;
        while (i < tpzSortiertInQmin.Count)
        {
            var h = i - 1;
            var tpzBkI = tpzSortiertInQmin[i];
            var tpzBkH = tpzSortiertInQmin[h];
            if (tpzBkI.Quermin.EqualsApprox(tpzBkH.Quermin, quermasztoleranz) &&
                tpzBkI.Quermax.EqualsApprox(tpzBkH.Quermax, quermasztoleranz) &&
                (Trapez.GemeinsamerLaengsbereichBesteht(tpzBkH, tpzBkI) ||
                 Trapez.GegenLaengsSchenkelpaarLiegenAnGleicherEbene(tpzBkI, tpzBkH, quermasztoleranz)))
            { 
                // No return value is stored here: entry h stays in the list as it is and only
                // entry i is dropped. Any combining therefore has to happen through this call on
                // tpzBkH.
                tpzBkH.VereinigenLTKS(tpzBkI);
                tpzSortiertInQmin.RemoveAt(i);
            }
            else i++;
        }
    }

    /// <summary>
    /// Scans the list for entries whose Quer edge touches trapez within the global absolute length
    /// tolerance, and offsets each touching edge by querVersatzmasz. z counts offset edges, and the
    /// scan stops after two of them. Removing degenerate entries does not count towards z.
    /// </summary>
    internal static void AnpassenBeiQuerKonflikteMit(this IList<Trapez> trapeze, Trapez trapez, float querVersatzmasz)
    {
        int a = 0, z = 0;
        while (a < trapeze.Count && 
               z < 2)
        {
            // Case one: this entry's Quermin lies on trapez.Quermax. Example: tolerance 0.001,
            // trapez Quer 10..20, entry 20..30 and offset 0.5 lead to QuerNeusetzen(20.5).
            if (Math.Abs(trapeze[a].Quermin - trapez.Quermax) <= BamGlo.Einstell.LaengenmaszGenakt.AbsToleranz) 
            {
                // An entry whose Quer width is already within tolerance of zero is dropped instead
                // of shifted. continue skips incrementing a, because the next entry now sits at
                // index a.
                if (Math.Abs(trapeze[a].Quermin - trapeze[a].Quermax) <= BamGlo.Einstell.LaengenmaszGenakt.AbsToleranz) 
                {
                    trapeze.RemoveAt(a);
                    continue;
                }
                trapeze[a].QuerNeusetzen(trapeze[a].Quermin + querVersatzmasz);
                z++;
            }
            // Case two is tested on the same entry after any change from case one: its Quermax
            // lies on trapez.Quermin. Example: entry 5..10 against trapez 10..20 with offset 0.5
            // leads to QuerNeusetzen(9.5, false).
            if (Math.Abs(trapeze[a].Quermax - trapez.Quermin) <= BamGlo.Einstell.LaengenmaszGenakt.AbsToleranz)
            {
                if (Math.Abs(trapeze[a].Quermin - trapeze[a].Quermax) <= BamGlo.Einstell.LaengenmaszGenakt.AbsToleranz) 
                {
                    trapeze.RemoveAt(a);
                    continue;
                }
                trapeze[a].QuerNeusetzen(trapeze[a].Quermax - querVersatzmasz,false);
                z++;
            }
            // If an offset turned the entry inside out (Quermin above Quermax), the entry is
            // removed and a stays put. Otherwise the scan moves on.
            if (trapeze[a].Quermin > trapeze[a].Quermax)
                trapeze.RemoveAt(a);
            else
                a++;
        }
    }

    #region Vorspannkraftmethoden
    /// <summary>
    /// Applies the same amount to both directions, Quer first. Each direction tests its own abort
    /// condition, so one can apply while the other aborts. With minMaxNeuKontrolieren, Reset may
    /// run twice.
    /// </summary>
    internal static void Dehnen<T>(this T tpz, double uebergreifung, bool minMaxNeuKontrolieren = false, bool beimUmkehrenAbbrechen = false) where T : Trapez
    {
        tpz.QuerDehnen(uebergreifung, minMaxNeuKontrolieren, beimUmkehrenAbbrechen);

        tpz.LaengsDehnen(uebergreifung, minMaxNeuKontrolieren, beimUmkehrenAbbrechen);
    }
    /// <summary>
    /// Symmetric form: both longitudinal edges move by the same delta.
    /// </summary>
    internal static void LaengsDehnen<T>(this T tpz, double delta, bool minMaxNeuKontrolieren = false, bool beimUmkehrenAbbrechen = false) where T : Trapez => tpz.LaengsDehnen(delta, delta, minMaxNeuKontrolieren, beimUmkehrenAbbrechen);

    /// <summary>
    /// A positive delta moves both Laengsmax values up by deltaLaengsmax and both Laengsmin values
    /// down by deltaLaengsmin, on the Qmin side as well as the Qmax side. Negative values shrink
    /// the trapez.
    /// </summary>
    internal static void LaengsDehnen<T>(this T tpz, double deltaLaengsmin, double deltaLaengsmax, bool minMaxNeuKontrolieren = false, bool beimUmkehrenAbbrechen = false) where T : Trapez
    {
        double laengsmaxQminNeu = tpz.LaengsmaxQmin + deltaLaengsmax,
               laengsmaxQmaxNeu = tpz.LaengsmaxQmax + deltaLaengsmax,
               laengsminQminNeu = tpz.LaengsminQmin - deltaLaengsmin,
               laengsminQmaxNeu = tpz.LaengsminQmax - deltaLaengsmin;
        // With beimUmkehrenAbbrechen set, a shrink (negative delta) large enough to make a new
        // edge cross the opposite new edge leaves all four values unchanged. Example:
        // LaengsminQmin 0, LaengsmaxQmin 10, delta -4 gives new max 6 and new min 4 and applies;
        // delta -6 gives new max 4 below new min 6 and aborts.
        if (beimUmkehrenAbbrechen && 
            (laengsmaxQminNeu <= laengsminQminNeu ||
             laengsmaxQmaxNeu <= laengsminQmaxNeu))
            return;  
        // All four values are written only after the abort test has passed, so an aborted call
        // leaves the trapez unchanged.
        tpz.LaengsmaxQmin = laengsmaxQminNeu;
        tpz.LaengsminQmin = laengsminQminNeu;
        tpz.LaengsmaxQmax = laengsmaxQmaxNeu;
        tpz.LaengsminQmax = laengsminQmaxNeu;
        // Reset runs only after the new edge values are in place, so it sees the stretched trapez.
        if (minMaxNeuKontrolieren) 
            tpz.Reset();
    }
    /// <summary>
    /// Quermin moves down and Quermax moves up by delta. With beimUmkehrenAbbrechen, a result of
    /// zero or negative width aborts. Example: Quer 2..6 with delta −2 would give 4..4, so the call
    /// returns without change.
    /// </summary>
    internal static void QuerDehnen<T>(this T tpz, double delta, bool minMaxNeuKontrolieren = false, bool beimUmkehrenAbbrechen = false) where T : Trapez
    {
        double querminNeu = tpz.Quermin - delta,
               quermaxNeu = tpz.Quermax + delta;
        if (beimUmkehrenAbbrechen &&
            querminNeu >= quermaxNeu)
            return;  
        tpz.Quermin = querminNeu;
        tpz.Quermax = quermaxNeu;
        if (minMaxNeuKontrolieren) 
            tpz.Reset();
    }
    /// <summary>
    /// Adds half of the Dmsr of the start group and half of the Dmsr of the closing group to the
    /// Quer range. The closing group is counted from the end with ^, so ^1 is the last group.
    /// Example: Quer range 0..100 with Dmsr 10 first and 20 last gives 100 + 15 = 115.
    /// </summary>
    internal static double Wickelumfang(this ReadOnlySpan<BamStabgruppe> sgn, [Optional] Index anfangsgruppe,
                                        [Optional, DefaultParameterValue(1)] ZahlensinnRechtsNachLinks<int> caret_schliessendeGruppe)
    {
        // querumfang is assigned inside the condition. When it is 0 (which includes an empty span,
        // since 0 is passed as the empty default), no group is indexed and 0 is returned.
        double       querumfang;
        return 0d != (querumfang = sgn.Querumfang()) 
               ? querumfang + .5d * (sgn[anfangsgruppe].Dmsr + sgn[^caret_schliessendeGruppe.Zahl].Dmsr)
               : querumfang;
    }
    #endregion Vorspannkraftmethoden

    #region MaszeUndGrenzen
    /// <summary>
    /// Views the list as a span and delegates to the span overload.
    /// </summary>
    internal static double Querumfang<T>(this List<T> sgn) where T : Trapez => sgn.AsSpan().Querumfang();
    /// <summary>
    /// The span overload passes 0 as the empty default and returns the length of the Quer range.
    /// </summary>
    internal static double Querumfang<T>(this ReadOnlySpan<T> sgn) where T : Trapez => sgn.Quermaszegrenzen(0d).Laenge();
    /// <summary> Berechnet die minderw. maxderw. Querwerte.</summary>
    internal static Grenzwerte<double> Quermaszegrenzen<T>(this List<T> trapeze, double defaultreturnIfEmpty = double.NaN)
        where T : Trapez => trapeze.AsSpan().Quermaszegrenzen(defaultreturnIfEmpty);
    /// <summary>
    /// The lower bound is the minimum over every Quermin and every Quermax, and the upper bound is
    /// the maximum over both. The scalar path follows the same rule, since it compares (Quermin,
    /// Quermax) lane by lane.
    /// </summary>
    internal static Grenzwerte<double> Quergrenzen<T>(this Span<T> trapeze, double defaultreturnIfEmpty = double.NaN) where T : Trapez
    {
        if (trapeze.Length < 1)
            return new(defaultreturnIfEmpty);
        int startindex = 1;
        T tpz0 = trapeze[0];
        // Seeded from element 0 for the scalar path. The vector branch overwrites these, but it
        // also starts from element 0, so nothing is lost.
        var quermaszegrenzen = Vector128.Create(tpz0.Quermin, tpz0.Quermax);
        var qmaxrel = quermaszegrenzen;
        if (Vector256.IsHardwareAccelerated && trapeze.Length > 3)
        {
            T tpz1 = trapeze[startindex - 1];
            T tpz2 = trapeze[startindex  ];
            // The lanes hold Quermin of two trapezes followed by Quermax of the same two. Index 0
            // and 1 form the seed pair, and the loop then takes pairs (2,3), (4,5) and so on.
            var minsGrenzen = Vector256.Create(tpz1.Quermin, tpz2.Quermin, tpz1.Quermax, tpz2.Quermax);
            var maxrelationsVcls = minsGrenzen;
            startindex = 3;
            for (; startindex < trapeze.Length; startindex += 2)
            {
                T ltpz = trapeze[startindex - 1],
                  rtpz = trapeze[startindex];
                var kacheleinheit = Vector256.Create(ltpz.Quermin, rtpz.Quermin, ltpz.Quermax, rtpz.Quermax);
                minsGrenzen       = Vector256.Min(minsGrenzen, kacheleinheit);
                maxrelationsVcls  = Vector256.Max(maxrelationsVcls, kacheleinheit);
            }
            // Folding the lower half onto the upper half mixes the Quermin and Quermax lanes. This
            // is why both bounds range over both fields.
            quermaszegrenzen = Vector128.Min(minsGrenzen.GetLower(), minsGrenzen.GetUpper());
            qmaxrel = Vector128.Max(maxrelationsVcls.GetLower(), maxrelationsVcls.GetUpper());
            // The pair loop exits with startindex past the end. Example: for 5 entries it covers
            // indices 0–3, so startindex steps back from 5 to 3 and the tail covers 3 and 4. Index
            // 3 is seen twice, which cannot change a min or max. For 6 entries every index is
            // paired and the tail stays empty.
            if (startindex - 2 < CollectionExts.LastIndex(trapeze))
                startindex -= 2;
        }
        // restliche Trapeze die nicht auf ein komplettes 256-tes-Bit passten
        for (int i = startindex; i < trapeze.Length; i++)
        {
            var tpzI = trapeze[i];
            var tpzVClsI = Vector128.Create(tpzI.Quermin, tpzI.Quermax);
            quermaszegrenzen = Vector128.Min(quermaszegrenzen, tpzVClsI);
            qmaxrel          = Vector128.Max(qmaxrel         , tpzVClsI);
        }
        return new(Math.Min(quermaszegrenzen[0], quermaszegrenzen[1]), 
                   Math.Max(qmaxrel[0], qmaxrel[1]));
    }
    /// <summary> Berechnet die minderw. maxderw. Querwerte.</summary>
    public static Grenzwerte<double> Quermaszegrenzen<T>(this ReadOnlySpan<T> trapeze, double defaultreturnIfEmpty = double.NaN) where T : Trapez
    {
        // Unlike Quergrenzen, the lower bound here draws only on Quermin and the upper bound only
        // on Quermax. Spans of up to 5 entries go straight to the scalar loop from index 1.
        if (trapeze.Length < 1)
            return new(defaultreturnIfEmpty);

        T tpz0 = trapeze[0];
        double minQuer = tpz0.Quermin,
               maxQuer = tpz0.Quermax;
        Index  startindex = 1;
        if (trapeze.Length > 5)
        {
            int gesamtcount = 0;
            var countAnteil4 = new Indexoffset(0, trapeze.Length);
            // The vector seeds hold element 0's Quermin and Quermax broadcast into both lanes, so
            // the seed is already part of the result.
            var quermaszegrenzen = Vector128.Create(tpz0.Quermin);
            var qmaxrel = Vector128.Create(tpz0.Quermax);
            // Above 15 entries, Quermin and Quermax are kept in separate 4-lane vectors. The quads
            // are 0–3 as seed, then 4–7, 8–11 and so on. SIMD.GesamtCountAnteil then reports how
            // far this covered, and that count is passed on.
            if (trapeze.Length > 15 && Vector256.IsHardwareAccelerated)
            {
                T tpz1 = trapeze[0],
                  tpz2 = trapeze[1],
                  tpz3 = trapeze[2],
                  tpz4 = trapeze[3];
                var minsQuer = Vector256.Create(tpz1.Quermin, tpz2.Quermin, tpz3.Quermin, tpz4.Quermin);
                var maxsQuer = Vector256.Create(tpz1.Quermax, tpz2.Quermax, tpz3.Quermax, tpz4.Quermax);
                for (int i = 7; i < trapeze.Length; i += 4)
                {
                    tpz1 = trapeze[i - 3];
                    tpz2 = trapeze[i - 2];
                    tpz3 = trapeze[i - 1];
                    tpz4 = trapeze[i];
                    minsQuer = Vector256.Min(Vector256.Create(tpz1.Quermin, tpz2.Quermin, tpz3.Quermin, tpz4.Quermin), minsQuer);
                    maxsQuer = Vector256.Max(Vector256.Create(tpz1.Quermax, tpz2.Quermax, tpz3.Quermax, tpz4.Quermax), maxsQuer);
                }
                quermaszegrenzen = Vector128.Min(minsQuer.GetLower(), minsQuer.GetUpper());
                qmaxrel = Vector128.Max(maxsQuer.GetLower(), maxsQuer.GetUpper());
                gesamtcount = SIMD.GesamtCountAnteil(trapeze, 4, 0, out countAnteil4);
            }
            // The pair loop starts at countAnteil4.Start + 1. When the 256-bit branch is skipped,
            // this uses the value set where countAnteil4 is declared.
            for (int i = (int)(countAnteil4.Start + 1); i < trapeze.Length; i += 2) 
            {
                T qkElement = trapeze[i - 1],
                  hjElement = trapeze[i];
                quermaszegrenzen = Vector128.Min(Vector128.Create(qkElement.Quermin, hjElement.Quermin), quermaszegrenzen);
                qmaxrel          = Vector128.Max(Vector128.Create(qkElement.Quermax, hjElement.Quermax), qmaxrel);
            }
            minQuer = Math.Min(quermaszegrenzen[0], quermaszegrenzen[1]);
            maxQuer = Math.Max(qmaxrel[0], qmaxrel[1]);
            // The Start returned for pair width 2 becomes the first index of the scalar loop
            // below.
            SIMD.GesamtCountAnteil(trapeze, 2, gesamtcount, out var countAnteil);
            startindex = countAnteil.Start;
        }
        for (var i = startindex.Wert; i < trapeze.Length; i++) 
        {
            T tpzI = trapeze[i];
            if (tpzI.Quermin < minQuer) minQuer = tpzI.Quermin;
            if (tpzI.Quermax > maxQuer) maxQuer = tpzI.Quermax;
        }
        return new(minQuer, maxQuer);
    }
    /// <summary> Berechnet die minderw. maxderw. Querwerte.</summary>
    public static Grenzwerte<double> Quermaszegrenzen<T>(this Span<T> trapeze,
        out Grenzwerte<double> laengsQmin, out Grenzwerte<double> laengsQmax, double defaultreturnIfEmpty = double.NaN) where T : Trapez
    {
        // On empty input, all three results receive the same default-valued bounds through the
        // chained assignment.
        if (trapeze.Length < 1) return laengsQmin = laengsQmax = new(defaultreturnIfEmpty);
        T tpz0 = trapeze[0];
        double minQuer2 = tpz0.Quermin,
             maxQuer2 = tpz0.Quermax;
        Index   minquerIndex = 0, 
                maxquerIndex = 0;
        // The strict comparisons keep the first trapez when several share the smallest Quermin or
        // the largest Quermax.
        for (int i = 1; i < trapeze.Length; i++)
        {
         var tpz = trapeze[i];
            if (tpz.Quermin < minQuer2)
            {
                minQuer2 = tpz.Quermin;
                minquerIndex = i;
            }
            if (tpz.Quermax > maxQuer2)
            {
                maxQuer2 = tpz.Quermax;
                maxquerIndex = i;
            }
        }
        // laengsQmin is the longitudinal range on the Qmin side of the trapez with the smallest
        // Quermin. laengsQmax is the range on the Qmax side of the trapez with the largest
        // Quermax. Example: with A at Quer 0..5 and B at 2..8, laengsQmin comes from A and
        // laengsQmax from B.
        var tpzLaengs = trapeze[minquerIndex];
        laengsQmin = new(tpzLaengs.LaengsminQmin, tpzLaengs.LaengsmaxQmin);
        tpzLaengs = trapeze[maxquerIndex];
        laengsQmax = new(tpzLaengs.LaengsminQmax, tpzLaengs.LaengsmaxQmax);
        return new(minQuer2, maxQuer2);
    }

    /// <summary>
    /// Largest Quermax only. An empty list returns the given default.
    /// </summary>
    internal static double HoechstQuermax<T>(this List<T> trapeze, double defaultreturnIfEmpty = double.NaN) where T : Trapez
    {
        if (trapeze.Count < 1)
            return defaultreturnIfEmpty;
        double querestQ1max = trapeze[0].Quermax;
        for (int i = 1; i < trapeze.Count; i++)
        {
            double dQ1max = trapeze[i].Quermax;
            if (dQ1max > querestQ1max) 
                querestQ1max = dQ1max;
        }
        return querestQ1max;
    }

    /// <summary>
    /// Largest value over both Quermin and Quermax, reduced lane by lane and then across the two
    /// lanes.
    /// </summary>
    internal static double HoechstQuer<T>(this List<T> trapeze, double defaultreturnIfEmpty = double.NaN) where T : Trapez
    {
        if (trapeze.Count < 1)
            return defaultreturnIfEmpty;
        T trapezfirst = trapeze[0];
        var storage = Vector128.Create(trapezfirst.Quermin, trapezfirst.Quermax);
        for (int i = 1; i < trapeze.Count; i++)
        {
            var trapez = trapeze[i];
            storage = Vector128.Max(storage, Vector128.Create(trapez.Quermin, trapez.Quermax));
        }
        return Math.Max(storage[0], storage[1]);
    }

    /// <summary>
    /// Smallest Quermin only. An empty list returns the given default.
    /// </summary>
    internal static double MindestQuermin<T>(this List<T> trapeze, double defaultreturnIfEmpty = double.NaN) where T : Trapez
    {
        if (trapeze.Count < 1) 
            return defaultreturnIfEmpty;
        double    querestQ1min = trapeze[0].Quermin;
        for (int i = 1; i < trapeze.Count; i++)
        {
            double dQ1min = trapeze[i].Quermin;
            if (dQ1min < querestQ1min) 
                querestQ1min = dQ1min;
        }
        return querestQ1min;
    }

    /// <summary>
    /// Smallest value over both Quermin and Quermax.
    /// </summary>
    internal static double MindestQuer<T>(this List<T> trapeze, double defaultreturnIfEmpty = double.NaN) where T : Trapez
    {
        if (trapeze.Count < 1) 
            return defaultreturnIfEmpty;
        T trapezfirst = trapeze[0];
        var storage = Vector128.Create(trapezfirst.Quermin, trapezfirst.Quermax);
        for (int i = 1; i < trapeze.Count; i++)
        {
            var trapez = trapeze[i]; 
            storage = Vector128.Min(storage, Vector128.Create(trapez.Quermin, trapez.Quermax)); 
        }
        return Math.Min(storage[0], storage[1]);
    }

    /// <summary>
    /// Views the list as a span and delegates to the span overload.
    /// </summary>
    internal static Grenzwerte<double> Laengsgrenzen<T>(this List<T> trapeze, double defaultreturnIfEmpty = double.NaN) where T : Trapez => trapeze.AsSpan().Laengsgrenzen(defaultreturnIfEmpty);
    /// <summary>
    /// Both bounds range over all four longitudinal values of every trapez. When the machine
    /// supports 4-wide double vectors, the per-side results from Laengsgrenzen_Vector256 are
    /// combined with Grenzwerte Minimum and Maximum.
    /// </summary>
    internal static Grenzwerte<double> Laengsgrenzen<T>(this ReadOnlySpan<T> trapeze, double defaultreturnIfEmpty = double.NaN)
        where T : Trapez
    {
        if (trapeze.Length < 1) return new(defaultreturnIfEmpty);
        if (DieserPC.Vector256DoubleCanBe4D)
        {
            var (minsGrenzenLngs, maxrelationsGrenzenLags) = trapeze.Laengsgrenzen_Vector256();
            return new (Grenzwerte<double>.Minimum(in minsGrenzenLngs.grenzenlaengs_quermin, in minsGrenzenLngs.grenzenlaengs_quermax),
                        Grenzwerte<double>.Maximum(in maxrelationsGrenzenLags.maxrelationsGrenzenLags_quermin, in maxrelationsGrenzenLags.maxrelationsGrenzenLags_quermax));
        }
        double minQuer2 = trapeze[0].LaengsminQmin,
               maxQuer2 = minQuer2;
        // The else-if is sound, because a value below the running minimum cannot also exceed the
        // running maximum. Starting at index 0 re-reads the seed, which is harmless.
        for (int i = 0; i < trapeze.Length; i++)
        {
            var tpz = trapeze[i];
            if      (tpz.LaengsminQmin < minQuer2) minQuer2 = tpz.LaengsminQmin;
            else if (tpz.LaengsminQmin > maxQuer2) maxQuer2 = tpz.LaengsminQmin;
            if      (tpz.LaengsminQmax < minQuer2) minQuer2 = tpz.LaengsminQmax;
            else if (tpz.LaengsminQmax > maxQuer2) maxQuer2 = tpz.LaengsminQmax;
            if      (tpz.LaengsmaxQmin < minQuer2) minQuer2 = tpz.LaengsmaxQmin;
            else if (tpz.LaengsmaxQmin > maxQuer2) maxQuer2 = tpz.LaengsmaxQmin;
            if      (tpz.LaengsmaxQmax < minQuer2) minQuer2 = tpz.LaengsmaxQmax;
            else if (tpz.LaengsmaxQmax > maxQuer2) maxQuer2 = tpz.LaengsmaxQmax;
        }
        return new(minQuer2, maxQuer2);
    }
    /// <summary>
    /// Keeps a lane-wise minimum and maximum of (LaengsminQmin, LaengsminQmax, LaengsmaxQmin,
    /// LaengsmaxQmax). Lanes 0 and 2 are then paired for the Qmin side, and lanes 1 and 3 for the
    /// Qmax side. Element 0 is read without a check, so the span must not be empty; both callers
    /// test for that first.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static
    ((Grenzwerte<double> grenzenlaengs_quermin, Grenzwerte<double> grenzenlaengs_quermax) lngsmin,
    (Grenzwerte<double> maxrelationsGrenzenLags_quermin, Grenzwerte<double> maxrelationsGrenzenLags_quermax) lngsmax)
        Laengsgrenzen_Vector256<T>(this ReadOnlySpan<T> trapeze) where T : Trapez
    {
        var tpz0 = trapeze[0];
        var grenzwerte = Vector256.Create(tpz0.LaengsminQmin, tpz0.LaengsminQmax, tpz0.LaengsmaxQmin, tpz0.LaengsmaxQmax);
        var maxrelationsVCls = grenzwerte;
        for (int i = 1; i < trapeze.Length; i++)
        {
            var trapez = trapeze[i];
            var trapezVCls = Vector256.Create(trapez.LaengsminQmin, trapez.LaengsminQmax, trapez.LaengsmaxQmin, trapez.LaengsmaxQmax);
            grenzwerte       = Vector256.Min(grenzwerte, trapezVCls);
            maxrelationsVCls = Vector256.Max(maxrelationsVCls, trapezVCls);
        }
        return ((Grenzwerte<double>.New_Checked(grenzwerte[0], grenzwerte[2]),
                   Grenzwerte<double>.New_Checked(grenzwerte[1], grenzwerte[3])),
                    (Grenzwerte<double>.New_Checked(maxrelationsVCls[0], maxrelationsVCls[2]),
                     Grenzwerte<double>.New_Checked(maxrelationsVCls[1], maxrelationsVCls[3])));
    }
    /// <returns>Tuple&lt;Grenzwerte&lt;double&gt;, Grenzwerte&lt;double&gt;&gt;</returns>
    internal static (Grenzwerte<double> _, Grenzwerte<double> __) Laengsgrenzen_<T>(this Span<T> trapeze, double defaultreturnIfEmpty = double.NaN)
        where T : Trapez
    {
        // Returns one longitudinal range per side: first for the Qmin side from LaengsminQmin and
        // LaengsmaxQmin, then for the Qmax side from LaengsminQmax and LaengsmaxQmax.
        if (trapeze.Length < 1) return new(new(defaultreturnIfEmpty), new(defaultreturnIfEmpty));
        if (DieserPC.Vector256DoubleCanBe4D)
        {
            var (grenzenlaengs, maxrelationsGrenzenLags) = trapeze.Laengsgrenzen_Vector256();
            return (new (grenzenlaengs.grenzenlaengs_quermin.Min, maxrelationsGrenzenLags.maxrelationsGrenzenLags_quermin.Max),
                    new(grenzenlaengs.grenzenlaengs_quermax.Min, maxrelationsGrenzenLags.maxrelationsGrenzenLags_quermax.Max));
        }
        // Despite their names, quermin and quermax track the range of the Qmax-side longitudinal
        // values, while lngsmin and lngsmax track the Qmin side.
        double lngsmin = trapeze[0].LaengsminQmin,
               lngsmax = lngsmin,
               quermax = trapeze[0].LaengsminQmax, 
               quermin = quermax;
        for (int i = 0; i < trapeze.Length; i++)
        {
            var tpz = trapeze[i];
            if      (tpz.LaengsminQmin < lngsmin) lngsmin = tpz.LaengsminQmin;
            else if (tpz.LaengsminQmin > lngsmax) lngsmax = tpz.LaengsminQmin;
            if      (tpz.LaengsminQmax < quermin) quermin = tpz.LaengsminQmax;
            else if (tpz.LaengsminQmax > quermax) quermax = tpz.LaengsminQmax;
            if      (tpz.LaengsmaxQmin < lngsmin) lngsmin = tpz.LaengsmaxQmin;
            else if (tpz.LaengsmaxQmin > lngsmax) lngsmax = tpz.LaengsmaxQmin;
            if      (tpz.LaengsmaxQmax < quermin) quermin = tpz.LaengsmaxQmax;
            else if (tpz.LaengsmaxQmax > quermax) quermax = tpz.LaengsmaxQmax;
        }
        return (new(lngsmin, lngsmax), new(quermin, quermax));
    }

    /// <summary>
    /// The lower bound comes only from the Laengsmin values (both sides) and the upper bound only
    /// from the Laengsmax values. Laengsgrenzen, by contrast, lets all four values feed both
    /// bounds.
    /// </summary>
    internal static Grenzwerte<double> Laengsmaszegrenzen<T>(this Span<T> trapeze, double defaultreturnIfEmpty = double.NaN) where T : Trapez
    {
        if (trapeze.Length < 1) 
            return new(defaultreturnIfEmpty);
        int startindex = 1;
        T tpz0 = trapeze[0];
        var laengsgrenzen     = Vector128.Create(tpz0.LaengsminQmin, tpz0.LaengsminQmax);
        var laengsgrenzen_max = Vector128.Create(tpz0.LaengsmaxQmin, tpz0.LaengsmaxQmax);

        if (Vector256.IsHardwareAccelerated && trapeze.Length > 5)
        {
            T tpz1 = trapeze[0]; 
            T tpz2 = trapeze[1];
            // Lanes carry the Laengsmin values of two trapezes, on the Qmin side and then the Qmax
            // side. Folding the halves merges the sides, which is intended because the result
            // spans both.
            var minsLngs = Vector256.Create(tpz1.LaengsminQmin, tpz2.LaengsminQmin, 
                                            tpz1.LaengsminQmax, tpz2.LaengsminQmax);
            var maxrelationsGrenzeLngs = Vector256.Create(tpz1.LaengsmaxQmin, tpz2.LaengsmaxQmin, 
                                                          tpz1.LaengsmaxQmax, tpz2.LaengsmaxQmax);
            for (int i = 3;
                 i < trapeze.Length;
                 i+=2)
            {
                tpz1 = trapeze[i - 1];
                tpz2 = trapeze[i];
                var simdImqg = Vector256.Create(tpz1.LaengsminQmin, tpz2.LaengsminQmin,
                                                tpz1.LaengsminQmax, tpz2.LaengsminQmax);
                minsLngs      = Vector256.Min(minsLngs, simdImqg);
                maxrelationsGrenzeLngs = Vector256.Max(maxrelationsGrenzeLngs, Vector256.Create(tpz1.LaengsmaxQmin, tpz2.LaengsmaxQmin,
                                                                                                tpz1.LaengsmaxQmax, tpz2.LaengsmaxQmax));
            }
            laengsgrenzen         = Vector128.Min(minsLngs.GetLower(), minsLngs.GetUpper());
            laengsgrenzen_max = Vector128.Max(maxrelationsGrenzeLngs.GetLower(), maxrelationsGrenzeLngs.GetUpper());
            // The scalar loop resumes at the Start that SIMD.GesamtCountAnteil reports for pair
            // width 2.
            SIMD.GesamtCountAnteil(trapeze, 2, 0, out var grenzerindex);
            startindex = (int)grenzerindex.Start;
        }
        for (int i = startindex; i < trapeze.Length; i++)
        {
            T tpzI    = trapeze[i];
            var tpzVCls = Vector128.Create(tpzI.LaengsminQmin, tpzI.LaengsminQmax);
            laengsgrenzen     = Vector128.Min(laengsgrenzen, tpzVCls);
            tpzVCls           = Vector128.Create(tpzI.LaengsmaxQmin, tpzI.LaengsmaxQmax);
            laengsgrenzen_max = Vector128.Max(laengsgrenzen_max, tpzVCls);
        }
        return new(Math.Min(laengsgrenzen[0], laengsgrenzen[1]), 
                   Math.Max(laengsgrenzen_max[0], laengsgrenzen_max[1]));
    }

    /// <summary>
    /// Computes the Quer range (smallest Quermin, largest Quermax) and the longitudinal range in
    /// the manner of Laengsmaszegrenzen, in a single pass over the span.
    /// </summary>
    internal static (Grenzwerte<double> quer, Grenzwerte<double> laengs_min_max) Maszegrenzen<T>(this Span<T> trapeze, double defaultreturnIfEmpty = double.NaN) where T : Trapez
    {
        if (trapeze.Length < 1) 
            return (new(defaultreturnIfEmpty), new(defaultreturnIfEmpty));
        int startindex = 1;
        T tpz0 = trapeze[0];
        double minQuer2 = tpz0.Quermin,
               maxQuer2 = tpz0.Quermax;
        var laengsgrenzen     = Vector128.Create(tpz0.LaengsminQmin, tpz0.LaengsminQmax);
        var laengsgrenzen_max = Vector128.Create(tpz0.LaengsmaxQmin, tpz0.LaengsmaxQmax);
        if (Vector256.IsHardwareAccelerated && trapeze.Length > 5)
        {
            T tpz1 = trapeze[0], 
              tpz2 = trapeze[1];

            var minsQuer = Vector128.Create(tpz1.Quermin, tpz2.Quermin);
            var maxrelationsQuer = Vector128.Create(tpz1.Quermax, tpz2.Quermax);
            var minsGrenzenLngs = Vector256.Create(tpz1.LaengsminQmin, tpz2.LaengsminQmin,
                                            tpz1.LaengsminQmax, tpz2.LaengsminQmax);
            var maxsGrenzenLngs = Vector256.Create(tpz1.LaengsmaxQmin, tpz2.LaengsmaxQmin,
                                      tpz1.LaengsmaxQmax, tpz2.LaengsmaxQmax);
            // Pairs (2,3), (4,5) and so on extend the seed pair (0,1). The Quer range uses 128-bit
            // pairs and the longitudinal range uses 256-bit quads.
            for (int i = 3; i < trapeze.Length; i += 2)
            {
                tpz1 = trapeze[i - 1];
                tpz2 = trapeze[i];
                minsQuer         = Vector128.Min(Vector128.Create(tpz1.Quermin, tpz2.Quermin), minsQuer);
                maxrelationsQuer = Vector128.Max(Vector128.Create(tpz1.Quermax, tpz2.Quermax), maxrelationsQuer);
				minsGrenzenLngs      = Vector256.Min(minsGrenzenLngs, Vector256.Create(tpz1.LaengsminQmin, tpz2.LaengsminQmin,
                                                                                tpz1.LaengsminQmax, tpz2.LaengsminQmax));
                maxsGrenzenLngs = Vector256.Max(maxsGrenzenLngs, Vector256.Create(tpz1.LaengsmaxQmin, tpz2.LaengsmaxQmin,
                                                                          tpz1.LaengsmaxQmax, tpz2.LaengsmaxQmax));
            }
            minQuer2 = Math.Min(minsQuer[0], minsQuer[1]);
            maxQuer2 = Math.Max(maxrelationsQuer[0], maxrelationsQuer[1]);
			laengsgrenzen     = Vector128.Min(minsGrenzenLngs.GetLower(), minsGrenzenLngs.GetUpper());
			laengsgrenzen_max = Vector128.Max(maxsGrenzenLngs.GetLower(), maxsGrenzenLngs.GetUpper());
            // The tail loop starts at the Start reported for pair width 2, the same split that
            // Laengsmaszegrenzen uses.
            SIMD.GesamtCountAnteil(trapeze, 2, 0, out var countAnteil);
			startindex = (int)countAnteil.Start;
		}
		for (int i = startindex; i < trapeze.Length; i++)
        {
            var tpzI = trapeze[i];
            if (tpzI.Quermin < minQuer2) minQuer2 = tpzI.Quermin;
            if (tpzI.Quermax > maxQuer2) maxQuer2 = tpzI.Quermax;
			var laengsGrenzenI = Vector128.Create(tpzI.LaengsminQmin, tpzI.LaengsminQmax);
			var laengsGrenzenMaxI = Vector128.Create(tpzI.LaengsmaxQmin, tpzI.LaengsmaxQmax);
			laengsgrenzen     = Vector128.Min(laengsgrenzen, laengsGrenzenI);
			laengsgrenzen_max = Vector128.Max(laengsgrenzen_max, laengsGrenzenMaxI);
		}
		return (new Grenzwerte<double>(minQuer2, maxQuer2),
                new Grenzwerte<double>(Math.Min(laengsgrenzen[0], laengsgrenzen[1]),
                                       Math.Max(laengsgrenzen_max[0], laengsgrenzen_max[1])));
    }

    /// <summary>
    /// With the flag, the range runs from the smallest Laengsmin to the largest Laengsmax. Without
    /// it, all four values feed both bounds. The two agree whenever each trapez's Laengsmax is at
    /// least its Laengsmin on the same side.
    /// </summary>
    internal static double DeltaLaengs<T>(this List<T> trapeze, double defaultreturnIfEmpty = double.NaN,
        bool laengsmaxBestimmtGroesserAlsLaengsmin = false) where T : Trapez => laengsmaxBestimmtGroesserAlsLaengsmin ? trapeze.AsSpan().Laengsmaszegrenzen(defaultreturnIfEmpty).Laenge()
                                                                                                                      : trapeze.Laengsgrenzen(defaultreturnIfEmpty).Laenge();

    /// <summary>
    /// An empty list returns 0 for both the result and querBeimLaengsmin. Otherwise the result is
    /// the smallest Laengsmin on either side, paired with the Quer value of that side. Example:
    /// Quer 0..4 with LaengsminQmin 3 and LaengsminQmax 1 gives 1 with querBeimLaengsmin 4.
    /// </summary>
    internal static double MindestLaengsmin<T>(this List<T> trapeze, out double querBeimLaengsmin) where T : Trapez
    {
        if (trapeze.Count < 1) 
        { querBeimLaengsmin = 0; return 0; }
        double    querestLmin = trapeze[0].LaengsminQmin;
        querBeimLaengsmin = trapeze[0].Quermin;
        for (int i = 0; i < trapeze.Count; i++)
        {
            T tpz = trapeze[i];
            // Strict comparisons keep the first hit. Within one trapez the Qmin side is tested
            // first, so it wins a tie.
            if (tpz.LaengsminQmin < querestLmin)
            {
                querestLmin = tpz.LaengsminQmin;
                querBeimLaengsmin = tpz.Quermin;
            }
            if (tpz.LaengsminQmax < querestLmin)
            {
                querestLmin = tpz.LaengsminQmax;
                querBeimLaengsmin = tpz.Quermax;
            }
        }
        return querestLmin;
    }

    /// <summary>
    /// An empty list returns 0, not NaN. With the flag, only the Laengsmin values are considered.
    /// Without it, the minimum runs over all four longitudinal values.
    /// </summary>
    internal static double MindestLaengs<T>(this List<T> trapeze, bool laengsmaxBestimmtGroesserAlsLaengsmin = false) where T : Trapez
    {
        if (trapeze.Count < 1) 
            return 0d;
        if (laengsmaxBestimmtGroesserAlsLaengsmin)
           return trapeze.MindestLaengsmin(out _);
        if (Vector256.IsHardwareAccelerated)
        {
            T trp0 = trapeze[0];
            var stargevector2 = Vector256.Create(trp0.LaengsminQmin, trp0.LaengsminQmax, trp0.LaengsmaxQmin, trp0.LaengsmaxQmax);
            for (int i = 1; i < trapeze.Count; i++)
            {
                T trapez = trapeze[i];
                stargevector2 = Vector256.Min(stargevector2, Vector256.Create(trapez.LaengsminQmin, trapez.LaengsminQmax, 
                                                                          trapez.LaengsmaxQmin, trapez.LaengsmaxQmax));
            }
            // Folds the four lanes into two and takes the smaller of the pair, which is the
            // minimum across all four lanes.
            return Math.Min(Vector128.Min(Vector128.Create(stargevector2[0], stargevector2[1]),
                                          Vector128.Create(stargevector2[2], stargevector2[3]))[0],
                            Vector128.Min(Vector128.Create(stargevector2[0], stargevector2[1]),
                                          Vector128.Create(stargevector2[2], stargevector2[3]))[1]);
        }
        // The variable named querestLmax holds a running minimum here.
        double querestLmax = trapeze[0].LaengsminQmin;
        for (int i = 0; i < trapeze.Count; i++)
        {
            T tpz = trapeze[i];
            if (tpz.LaengsminQmin < querestLmax)
                querestLmax = tpz.LaengsminQmin;
            if (tpz.LaengsminQmax < querestLmax)
                querestLmax = tpz.LaengsminQmax;
            if (tpz.LaengsmaxQmin < querestLmax)
                querestLmax = tpz.LaengsmaxQmin;
            if (tpz.LaengsmaxQmax < querestLmax)
                querestLmax = tpz.LaengsmaxQmax;
        }
        return querestLmax;
    }

    /// <summary>
    /// Mirror of MindestLaengs: an empty list returns 0, the flag limits the search to the
    /// Laengsmax values, and otherwise the maximum runs over all four values.
    /// </summary>
    internal static double HoechstLaengs<T>(this List<T> trapeze, bool laengsmaxBestimmtGroesserAlsLaengsmin = false) where T : Trapez
    {
        if (trapeze.Count < 1) 
            return 0;
        if (laengsmaxBestimmtGroesserAlsLaengsmin)
            return trapeze.HoechstLaengsmax(out _);
        if (DieserPC.Vector256DoubleCanBe4D)
        {
            var trip0 = trapeze[0];
            var stargevector2 = Vector256.Create(trip0.LaengsmaxQmin, trip0.LaengsmaxQmax, 
                                                 trip0.LaengsminQmin, trip0.LaengsminQmax);
            for (int i = 1; i < trapeze.Count; i++)
            {
                var trapez = trapeze[i];
                stargevector2 = Vector256.Max(stargevector2, Vector256.Create(trapez.LaengsmaxQmin, trapez.LaengsmaxQmax, 
                                                                          trapez.LaengsminQmin, trapez.LaengsminQmax));
            }
            return Math.Max(Vector128.Max(Vector128.Create(stargevector2[0], stargevector2[1]),
                                          Vector128.Create(stargevector2[2], stargevector2[3]))[0],
                            Vector128.Max(Vector128.Create(stargevector2[0], stargevector2[1]),
                                          Vector128.Create(stargevector2[2], stargevector2[3]))[1]);
        }
        double querestLmax = trapeze[0].LaengsmaxQmin;
        for (int i = 0; i < trapeze.Count; i++)
        {
            T tpz = trapeze[i];
            if (tpz.LaengsmaxQmin > querestLmax)
                querestLmax = tpz.LaengsmaxQmin;
            if (tpz.LaengsmaxQmax > querestLmax)
                querestLmax = tpz.LaengsmaxQmax;
            if (tpz.LaengsminQmin > querestLmax)
                querestLmax = tpz.LaengsminQmin;
            if (tpz.LaengsminQmax > querestLmax)
                querestLmax = tpz.LaengsminQmax;
        }
        return querestLmax;

    }

    /// <summary>
    /// Mirror of MindestLaengsmin: returns the largest Laengsmax on either side together with that
    /// side's Quer value. An empty list returns 0 for both.
    /// </summary>
    internal static double HoechstLaengsmax<T>(this List<T> trapeze, out double quermaszDabei) where T : Trapez
    {
        if (trapeze.Count < 1) 
        { quermaszDabei = 0; return 0; }
        double    lngsmax = trapeze[0].LaengsmaxQmin;
        quermaszDabei = trapeze[0].Quermin;
        for (int i = 0; i < trapeze.Count; i++) 
        {
            T tpz = trapeze[i];
            if (tpz.LaengsmaxQmin > lngsmax) 
            {
                lngsmax       = tpz.LaengsmaxQmin;
                quermaszDabei = tpz.Quermin;
            }
            if (tpz.LaengsmaxQmax > lngsmax) 
            {
                lngsmax       = tpz.LaengsmaxQmax;
                quermaszDabei = tpz.Quermax;
            }
        }
        return lngsmax;
    }
    public static (double min, double max) MinMaszegrenzen(this List<BamStabgruppe> trapeze, double defaultreturnIfEmpty = double.NaN) => trapeze.AsSpan().MinMaszegrenzen(defaultreturnIfEmpty);
    /// <summary>
    /// Returns the smallest Quermin and the smallest Laengsmin on either side. Here each vector
    /// holds both sides of one trapez next to each other, which is harmless because everything is
    /// reduced to a single minimum.
    /// </summary>
    public static (double min, double max) MinMaszegrenzen<T>(this Span<T> trapeze, double defaultreturnIfEmpty = double.NaN) where T : Trapez
    {
        if (trapeze.Length < 1) return (defaultreturnIfEmpty, defaultreturnIfEmpty);
        T tpz0 = trapeze[0];
        var minQuer2 = tpz0.Quermin;
        var laengsgrenzen = Vector128.Create(tpz0.LaengsminQmin, tpz0.LaengsminQmax);
        int startindex = 1;
        if (trapeze.Length > 5 && Vector256.IsHardwareAccelerated)
        {
            T tpz1 = trapeze[0],
              tpz2 = trapeze[1];
            var minsQuer      = Vector128.Create(tpz1.Quermin, tpz2.Quermin);
            var minsGrenzenLngs = Vector256.Create(tpz1.LaengsminQmin, tpz1.LaengsminQmax,
                                               tpz2.LaengsminQmin, tpz2.LaengsminQmax);
            for (int i = 3; i < trapeze.Length; i += 2)
            {
                tpz1 = trapeze[i - 1];
                tpz2 = trapeze[i];
                minsQuer      =  Vector128.Min(Vector128.Create(tpz1.Quermin, tpz2.Quermin), minsQuer);
                minsGrenzenLngs = Vector256.Min(Vector256.Create(tpz1.LaengsminQmin, tpz1.LaengsminQmax,
                                                             tpz2.LaengsminQmin, tpz2.LaengsminQmax), minsGrenzenLngs);
            }
            // Both lanes are reduced with SIMD.Min, and the scalar loop then resumes at the Start
            // reported for pair width 2.
            minQuer2         = SIMD.Min(minsQuer);
            laengsgrenzen = Vector128.Min(Vector256.GetLower(minsGrenzenLngs), Vector256.GetUpper(minsGrenzenLngs));
            SIMD.GesamtCountAnteil(trapeze, 2, 0, out var countAnteil);
            startindex = (int)countAnteil.Start;
        }
        for (int i = startindex; i < trapeze.Length; i++)
        {
            var tpzI = trapeze[i];
            if (tpzI.Quermin < minQuer2) minQuer2 = tpzI.Quermin;
            laengsgrenzen = Vector128.Min(Vector128.Create(tpzI.LaengsminQmin, tpzI.LaengsminQmax), laengsgrenzen);
        }
        return (minQuer2, SIMD.Min(laengsgrenzen));
    }

    /// <summary>
    /// Lane-wise minimum and maximum over (LaengsminQmin, LaengsminQmax, LaengsmaxQmin,
    /// LaengsmaxQmax). The first result spans the Laengsmin lanes of both sides, and the second
    /// spans the Laengsmax lanes.
    /// </summary>
    internal static (Grenzwerte<double> deltalanges_schenkel1, Grenzwerte<double> deltalanges_schenkel2)
              DeltaAllerLaengsmaszeProSchenkel<T>(this Span<T> trapeze, double defaultreturnIfEmpty = double.NaN)
        where T : Trapez
    {
        if (trapeze.Length < 1)
            return (new(defaultreturnIfEmpty), new(defaultreturnIfEmpty));
        T t_0 = trapeze[0];
        var grenzeLaengs = Vector256.Create(t_0.LaengsminQmin, t_0.LaengsminQmax,
                                             t_0.LaengsmaxQmin, t_0.LaengsmaxQmax);
        var maxrelationsGrenzeLaengs = grenzeLaengs;
        for (int i = 1; i < trapeze.Length; i++)
        {
            var trapezI = trapeze[i];
            var trapezICls = Vector256.Create(trapezI.LaengsminQmin, trapezI.LaengsminQmax,
                                              trapezI.LaengsmaxQmin, trapezI.LaengsmaxQmax);
            grenzeLaengs = Vector256.Min(grenzeLaengs, trapezICls);
            maxrelationsGrenzeLaengs = Vector256.Max(maxrelationsGrenzeLaengs, trapezICls);
        }
        // The lower half holds the two Laengsmin lanes and the upper half the two Laengsmax lanes.
        // Each half is reduced with SIMD.Min and SIMD.Max.
        var grenzenLagsVlCls = grenzeLaengs.GetLower();
        var grenzenLagsVuCls = grenzeLaengs.GetUpper();
        var maximumLagsVlCls = maxrelationsGrenzeLaengs.GetLower();
        var maximumLagsVuCls = maxrelationsGrenzeLaengs.GetUpper();
        return (Grenzwerte<double>.New_Checked(SIMD.Min(grenzenLagsVlCls), SIMD.Max(maximumLagsVlCls)),
                Grenzwerte<double>.New_Checked(SIMD.Min(grenzenLagsVuCls), SIMD.Max(maximumLagsVuCls)));
    }

    /// <summary>
    /// An empty span gives Undef. Otherwise the result rests on whether the spread of the Laengsmin
    /// values and the spread of the Laengsmax values both stay within the tolerance. The order of
    /// the deconstruction has no effect, since both spreads are tested with &amp;&amp;.
    /// </summary>
    internal static Bool3states AlleLaengsmaszeSindSchenkelbezogenGleich<T>(this Span<T> trapeze, 
        TasksguenstigeToleranz<double> absGleichheitstoleranz = default) where T : Trapez
    {
        if (trapeze.Length < 1) 
            return Undef;
        var (deltaLaengs2, deltaLaengs1) = trapeze.DeltaAllerLaengsmaszeProSchenkel(0d);
        // The combined bool is converted with ToBool3states, with Contra passed as its argument.
        return (deltaLaengs2.Laenge() <= absGleichheitstoleranz.Tolerance &&
                deltaLaengs1.Laenge() <= absGleichheitstoleranz.Tolerance).ToBool3states(Contra);
    }

    /// <summary>
    /// Not an extension method. Above 3 entries, and with 256-bit support, quads of Quermin are
    /// reduced: indices 0–3 as seed, then 4–7 and so on. The remainder runs through the scalar loop
    /// from the Start reported for width 4.
    /// </summary>
    internal static double MindestQuermin<T>(Span<T> trapeze, double defaultreturnIfEmpty = double.NaN) where T : Trapez
    {
        if (trapeze.Length < 1) return defaultreturnIfEmpty;
        double minQuer2 = trapeze[0].Quermin;
        int startindex = 1;
        if (trapeze.Length > 3 && Vector256.IsHardwareAccelerated)
        {
            var stargevector2 = Vector256.Create(trapeze[0].Quermin, trapeze[1].Quermin, 
                                                 trapeze[2].Quermin, trapeze[3].Quermin);
            for (int i = 7; i < trapeze.Length; i += 4)
                stargevector2 = Vector256.Min(Vector256.Create(trapeze[i - 3].Quermin, trapeze[i - 2].Quermin, 
                                                                trapeze[i - 1].Quermin, trapeze[i].Quermin), stargevector2);
            minQuer2 = SIMD.Min(stargevector2);
            SIMD.GesamtCountAnteil(trapeze, 4, 0, out var countAnteil);
            startindex = (int)countAnteil.Start;
        }
        for (int i = startindex; i < trapeze.Length; i++)
        {
            var trapezI = trapeze[i];
            if (trapezI.Quermin < minQuer2) 
                minQuer2 = trapezI.Quermin;
        }
        return minQuer2;
    }
    #endregion MaszeUndGrenzen
}
