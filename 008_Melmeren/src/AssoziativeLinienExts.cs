/*
 * Extension helpers over spans of line-parallelism records and rectangle frames. The first pairs
 * each reference line with a parallel neighbour and turns the pair into dimension data. The second
 * computes one enclosing rectangle from every frame corner. The third copies each frame's four
 * edges into a caller buffer.
 */
#nullable enable
#pragma warning disable
namespace Melmeren;

using System;
using System.Collections.Generic;
using System.Numerics;
using System.Runtime.CompilerServices;

internal static class AssoziativeLinienExts
{
    /// <summary>
    /// Entries for which ParallelerNachbarVon reports index -1 are skipped, so the list can be
    /// shorter than referenzquelle. Each Indexfolge keeps the original reference position i, not
    /// the list position. The distance is rounded to nkommast decimals, so 2.346 with nkommast 2 is
    /// stored as 2.35.
    /// </summary>
    internal static List<Bemaszungsdaten> ParallelnachbarnIn(this Span<LinienParallelitaet> referenzquelle, Span<LinienParallelitaet> nachbarsuchbereich, int idAussenUmr, byte nkommast)
    {
        List<Bemaszungsdaten> TEE = new(referenzquelle.Length);

        for (int i = 0; i < referenzquelle.Length; i++)
        {
            BamMaszlinien.ParallelerNachbarVon(in referenzquelle[i], in nachbarsuchbereich, idAussenUmr, out Index nachbarsuchbereichsIndex,
                                                                                                       out double distanz, out Vektor VecNachbar);
            if (nachbarsuchbereichsIndex != -1)
            {
                TEE.Add(new Bemaszungsdaten(in VecNachbar, new Indexfolge(i, nachbarsuchbereichsIndex), Math.Round(distanz, nkommast)));
            }
        }
        return TEE;
    }

	internal static Rechteck Umschlag(this ReadOnlySpan<(OrientRechteck rechteck, InlineArray4<Punkt>)> teppicherahmen)
    {
		// The stack buffer holds four corners per frame, so 3 frames give 12 points for the
		// Rechteck constructor.
		Span<Punkt> umschlagsumgrenzungspuffer = stackalloc Punkt[teppicherahmen.Length *4];
        umschlagsumgrenzungspuffer.WerteSetzen(teppicherahmen, Delegaten.Item2Selektor<OrientRechteck, InlineArray4<Punkt>>);
		return new(umschlagsumgrenzungspuffer);
    }
	internal static Span<InlineArray4<Linie>> Kanten(this ReadOnlySpan<(OrientRechteck, InlineArray4<Punkt>)> teppicherahmen, Span<InlineArray4<Linie>> puffer)
    {
		// A buffer that is too small is replaced by a new heap array, so the returned span may not
		// alias the caller's buffer.
		if (puffer.Length < teppicherahmen.Length)
			puffer = new InlineArray4<Linie>[teppicherahmen.Length];
        Index linienteppichID = 0;
        foreach ((_, var pkt4) in teppicherahmen)
			puffer[linienteppichID++] = OrientRechteck.Kanten_(pkt4);
		// Only the filled part is returned, one entry per frame.
		return puffer[..linienteppichID.Wert];
    }

}
#pragma warning restore
