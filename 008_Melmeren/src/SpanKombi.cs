using System.Runtime.InteropServices;

namespace Melmeren;

/// <summary>
/// Wiederverwendbares Indizieren einer Sammlung, die in einer Tabelle immer wieder auftaucht.<br />
/// Tabelle ist ein Beispiel für eine zweiachsige Koordinatensystem;<br />
/// Andere Namen, die für die selbsten Art zweiachsiger Koordinatensysteme denkbar sind:<br />
/// Koordinatensysteme, Felder, Plätze, Kombinationen, Paarungen, Batterien, Regale, Kasteneinteilungen(<b> => </b> Ergibt <see cref="SpanKombi{T}"/>)
/// </summary>
[StructLayout(LayoutKind.Auto)]
public ref struct SpanKombi<T>
{
    /// <summary>
    /// Gibt es durchgehende Sammlungen, die in definierten Stückelungen wiederholt bestehen,<br />
    /// dann wird diese Stückelung dargestellt.<br />
    /// Besitzeranzahl: <see cref="Besitzeranzahl"/>; Kombinationsanzahl: <see cref="Kombinationsanzahl"/>
    /// </summary>
    public System.Span<T> Zusammenstellung;

    /// <summary>
    /// Besitzerinnenpositionen sind wie die Positionen unter den Säulen von Kombinationen.<br />
    /// Jede Position beschreibt den Bereich eines Besitzers in <see cref="Zusammenstellung"/>.
    /// </summary>
    public System.Span<Indexoffset> Besitzerpositionen;

    /// <param name="sammlung"><inheritdoc cref="Zusammenstellung"/></param>
    /// <param name="besitzer"><inheritdoc cref="Besitzerpositionen"/></param>
    /// <param name="besitzerInitialisierung">
    /// Wenn <c>Item1</c> wahr ist, wird jede der <see cref="Besitzerpositionen"/> ab Index <c>0</c><br />
    /// mit der Länge <c>Item2</c> neu belegt, ansonsten bleiben sie unverändert.
    /// </param>
    public SpanKombi(
            System.Span<T> sammlung,
            System.Span<Indexoffset> besitzer,
            (bool, int) besitzerInitialisierung = default)
    {
        Zusammenstellung = sammlung;

        Besitzerpositionen = besitzer;

        if (besitzerInitialisierung.Item1)
        {
            // Presumably the Indexoffset constructor moves startindex forward by the length, so
            // that owners lie back to back; with length 3 that gives 0..3, 3..6, 6..9.
            Index startindex = 0;

            // ref writes straight into the caller's span, so the owner positions passed in are
            // overwritten.
            foreach (ref var abzunehmenderIS in Besitzerpositionen)
            {
                abzunehmenderIS = new(ref startindex, besitzerInitialisierung.Item2);
            }
        }
    }

    /// <summary>
    /// The cast to int ignores a from-end flag, so ^1 is read as position 1, not as the last owner.
    /// </summary>
    public readonly System.Span<T> this[Index besitzer] => CollectionExts.Slice(Zusammenstellung, Besitzerpositionen[(int)besitzer]);

    /// <summary>
    /// Takes all owners from startbesitzer to the end; startbesitzer.Value is used as counted from
    /// the start.
    /// </summary>
    public readonly System.Span<T> SliceKombi(System.Index startbesitzer)
        => SliceKombi(startbesitzer, Besitzeranzahl - startbesitzer.Value);

    /// <summary>
    /// The combined range reaches from the start owner to the owner at the start plus
    /// besitzerCount, as computed by Indexoffset.Ende.
    /// </summary>
    public readonly System.Span<T> SliceKombi(System.Index startbesitzer, int besitzerCount) =>
        CollectionExts.Slice(Zusammenstellung,
            Indexoffset.Vereinigungsmenge(
                Besitzerpositionen[startbesitzer],
                Besitzerpositionen[(int)new Indexoffset(Indexe_.ToIndex(startbesitzer), besitzerCount).Ende]));

    /// <summary>
    /// Ist hier in <see cref="Besitzerpositionen"/>.Length gleich <see cref="Kombinationsanzahl"/>
    /// </summary>
    public readonly int Besitzeranzahl => Besitzerpositionen.Length;
    /// <summary>
    /// In this type every owner holds exactly one combination, so both counts are the same.
    /// </summary>
    public readonly int Kombinationsanzahl => Besitzeranzahl;
}
