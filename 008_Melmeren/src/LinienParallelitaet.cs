/*
 * Pairs a line with its angle in radians, orders pairs by that angle, and treats two pairs as
 * parallel when their angle difference rounds to zero.
 */
using System;
using System.Runtime.CompilerServices;

namespace Melmeren;

public readonly record struct LinienParallelitaet : ILinie<LinienParallelitaet>
{
    public readonly Linie Linie;
    /// parallelität der Linie in Radiant
    public readonly double Parallelitaet;
    
    public LinienParallelitaet(in Linie kante, double radDerParallelitaet)
    {
        Linie = kante;
        Parallelitaet = radDerParallelitaet;
    }

    public int CompareTo(LinienParallelitaet other) { return Parallelitaet.CompareTo(other.Parallelitaet); }

    public int Compare(LinienParallelitaet a, LinienParallelitaet b) { return a.Parallelitaet.CompareTo(b.Parallelitaet); }

    /// <summary>
    /// Unsafe.AsRef returns a writable reference to the readonly field.
    /// </summary>
    public ref Linie Line() { return ref Unsafe.AsRef(in Linie); }

    /// <summary>
    /// With 2 digits, a difference of 0.009 truncates to 0 and counts as parallel, while 0.01 does
    /// not.
    /// </summary>
    public bool IsParallelTo(in LinienParallelitaet linie2, HexadezNumSys dezimal=HexadezNumSys.N2) 
        =>  Math.Round(Parallelitaet - linie2.Parallelitaet, (int)dezimal, MidpointRounding.ToZero)==0;
}
