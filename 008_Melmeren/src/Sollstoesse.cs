/*
 * Wraps a fixed-length array of Sollstoss with indexing, enumeration, span access and deep
 * cloning. Extension methods count edges and write the segments and orientations of a whole
 * collection into buffers supplied by the caller.
 */
using System.Collections;
using System.Collections.Generic;

namespace Melmeren;

public sealed class Sollstoesse : ICloneable<Sollstoesse>, IIndexer<Sollstoss>, IIndexer<int, Sollstoss>, IEnumerable<Sollstoss>
{
    /// <summary>
    /// Length is fixed at construction, and the array constructor keeps the caller's array itself,
    /// so changes through either reference are shared.
    /// </summary>
    private readonly Sollstoss[] Stoesse;

    /// <inheritdoc cref="Sollstoesse(int)"/>
    public Sollstoesse() : this(0) { }

    /// <summary>
    ///     Erstellt eine leere Sammlung von Sollstößen.
    /// </summary>
    /// <param name="anzahlStoesse">Die Anzahl der Sollstöße.</param>
    public Sollstoesse(int anzahlStoesse = 0) => Stoesse = new Sollstoss[anzahlStoesse];

    /// <param name="stoesse">Die Sollstöße.</param>
    public Sollstoesse(Sollstoss[] stoesse) => Stoesse = stoesse;

    /// <summary>
    ///     Alle Elementreihen erhalten eine neue Referenzzuweisung.
    /// </summary>
    public Sollstoesse Clone()
    {
        Sollstoesse stoesse = new(Stoesse.Length);
        // Every element is cloned through Sollstoss.Clone, so all slots must be non-null, and a
        // collection created with a count but never filled throws here.
        for (var i = 0; i < Stoesse.Length; i++) stoesse[i] = Stoesse[i].Clone();

        return stoesse;
    }

    public Sollstoss this[int index] { get => Stoesse![index]; set => Stoesse![index] = value; }

    public int Length => Stoesse.Length;

    public int Kantenanzahl() => Stoesse.Kantenanzahl();

    IEnumerator<Sollstoss> IEnumerable<Sollstoss>.GetEnumerator() => ((IEnumerable<Sollstoss>)Stoesse).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => Stoesse.GetEnumerator();

    public System.Span<Sollstoss> AsSpan() => Stoesse.AsSpan();
}

public static class Sollstoesse_
{
    /// <summary>
    /// Each Sollstoss contributes node count minus one. Example: nodes 5, 4 and 6 give 4 + 3 + 5 =
    /// 12.
    /// </summary>
    public static int Kantenanzahl(this Sollstoss[] stoesse)
    {
        var ausgabe = 0;
        foreach (Sollstoss sollstoss in stoesse) ausgabe += sollstoss.Kantenanzahl;
        return ausgabe;
    }

    public static int MaxKantenanzahl(this Sollstoss[] stoesse, int defaultreturn)
    {
        // defaultreturn is used only for an empty array; otherwise the maximum starts at 0, so an
        // element with no nodes (Kantenanzahl -1) never lowers it.
        if (stoesse.Length == 0) return defaultreturn;

        var ausgabe = 0;
        foreach (Sollstoss sollstoss in stoesse)
        {
            if (sollstoss.Kantenanzahl > ausgabe) ausgabe = sollstoss.Kantenanzahl;
        }

        return ausgabe;
    }

    /// <summary>
    /// Uses the same slicing as BamSollstoss.Strecken, plus one orientation per segment in
    /// orientierungsContainer at the same offset, so line k and angle k belong together. All three
    /// containers must fit the total edge count and the number of Sollstoss.
    /// </summary>
    internal static void KantendatensammlungFuellenIn(this Sollstoesse stoesse, System.Span<Linie> streckenContainer, System.Span<double> orientierungsContainer, System.Span<Indexoffset> positionenContainer)
    {
        var stossidx = 0;
        Index oporto = 0;
        foreach (Sollstoss sollstoss in stoesse)
        {
            System.Span<Linie> normalstosszug = streckenContainer.Slice(oporto.Value, sollstoss.Kantenanzahl);
            sollstoss.Strecken(ref normalstosszug);
            System.Span<double> normalorientierungenZuug = orientierungsContainer.Slice(oporto.Value, sollstoss.Kantenanzahl);
            Sollstoss.Segmentorientierungen(normalstosszug, ref normalorientierungenZuug);

            positionenContainer[stossidx++] = new Indexoffset(ref oporto, sollstoss.Kantenanzahl);
        }
    }
}
