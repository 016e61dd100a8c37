/*
 * Checks whether every bar group of a mat stays within a standard maximum bar length derived from
 * its diameter. Diameters up to 12 allow diameter times 1000; larger ones allow 15000. Mats with
 * more than seven groups are tested four groups at a time with 128/256-bit vectors. The remaining
 * groups, or all groups of smaller mats, are checked one by one, and the first excess returns
 * false.
 */
using System;

namespace Melmeren
{
    public static class BamQualKontrolle
    {
        /// <summary>
        /// Example: 10 gives 10000, 12 gives 12000, 14 gives 15000. The short cast drops any
        /// fraction, so 10.5 gives 10500.
        /// </summary>
        public static short StdMaxStablaenge(float stabdmsr)
            => stabdmsr <= 12 ? (short)(stabdmsr * 1000) : (short)15000;

        /// <summary>
        /// Applies the same rule to four diameters at once. Each lane chooses diameter times 1000
        /// where it is at most 12, else 15000, and keeps float precision without truncation.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        [Ermittlung(beschreibung: nameof(StdMaxStablaenge))]
        public static System.Runtime.Intrinsics.Vector128<float> StdMaxStablaengen(System.Runtime.Intrinsics.Vector128<float> stabdmsr)
            => System.Runtime.Intrinsics.Vector128.ConditionalSelect(System.Runtime.Intrinsics.Vector128.LessThanOrEqual(stabdmsr, System.Runtime.Intrinsics.Vector128.Create(12.0F)),
                                                stabdmsr * System.Runtime.Intrinsics.Vector128.Create(1000.0F),
                                                System.Runtime.Intrinsics.Vector128.Create(15000.0F));


        public static bool MaxStablaengeOk(BamTeppich t)
        {
            ReadOnlySpan<BamStabgruppe> stabgruppenGesamt = t.Stabgruppen.AsSpan();

            int start = 0;
            if (t.Stabgruppen.Count > 7)
            {
                // Takes full blocks of four only. With 10 groups, i runs 0 and 4, leaving groups 8
                // and 9 for the scalar loop.
                for (int i = 0; i + 4 <= stabgruppenGesamt.Length; i += 4)
                {
                    BamStabgruppe s1 = stabgruppenGesamt[i];
                    BamStabgruppe s2 = stabgruppenGesamt[i + 1];
                    BamStabgruppe s3 = stabgruppenGesamt[i + 2];
                    BamStabgruppe s4 = stabgruppenGesamt[i + 3];
                    var maxstabLaengenVektor = BamStabgruppe.MaxStablaengen(s1, s2, s3, s4);
                    var std_max = StdMaxStablaengen(System.Runtime.Intrinsics.Vector128.Create(s1.Dmsr, s2.Dmsr, s3.Dmsr, s4.Dmsr));

                    // The float limits are widened to double to match the 256-bit vector of
                    // maximum lengths. One lane above its limit fails the mat.
                    if (System.Runtime.Intrinsics.Vector256.GreaterThanAny(maxstabLaengenVektor, SIMD.ConvertToVector256Double(std_max)))
                        return false;
                }

                // The scalar loop starts at the Start index reported for block size 4.
                SIMD.GesamtCountAnteil(stabgruppenGesamt, 4, 0, out Indexoffset ioGrp);
                start = (int)ioGrp.Start;
            }

            // Covers the groups after the last full block, or every group when the vector path was
            // skipped.
            for (int i = start; i < stabgruppenGesamt.Length; i++)
            {
                BamStabgruppe stabGrp = stabgruppenGesamt[i];
                if (stabGrp.MaxStablaenge() > StdMaxStablaenge(stabGrp.Dmsr))
                    return false;
            }

            return true;
        }
    }
}
