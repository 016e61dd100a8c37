/*
 * Pairs a label with an integer strength; grades order by strength alone and can be built from a
 * (label, strength) tuple or from the strength by itself.
 */
using System;

namespace Melmeren;public record Materialguete<T>(string Bezeichnung, T Festigkeit): IComparable<Materialguete<T>> 
    where T : System.Numerics.IBinaryInteger<T> 
{
    /// <summary>
    /// Only Festigkeit is compared, so two grades with equal strength but different labels compare
    /// as 0 while record equality still treats them as unequal.
    /// </summary>
    public int CompareTo(Materialguete<T> g2) => Festigkeit.CompareTo(g2.Festigkeit);
    public static string BezeichnungSelektor(Materialguete<T> mg) => mg.Bezeichnung;

    public static implicit operator Materialguete<T>((string Bezeichnung, T Festigkeit) guete) => new(guete.Bezeichnung, guete.Festigkeit);

    /// <summary>
    /// The label is the strength's text, e.g. 500 gives "500".
    /// </summary>
    internal Materialguete(T  festigkeit)
        : this(festigkeit.ToString(), festigkeit) {}
}
