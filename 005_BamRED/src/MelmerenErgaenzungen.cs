using System;
using System.Collections.Generic;
using System.Numerics;
using System.Runtime.InteropServices;

using Melmeren;

namespace BamRED;

/// <summary>
/// Members of Melmeren's (008) types that BamRED's code calls and 008 does not declare.
/// </summary>
internal static class MelmerenErgaenzungen
{
    extension(Linie3D linie)
    {
        /// <summary>Both end points moved by <paramref name="weg"/>; the Id is kept.</summary>
        public Linie3D VerschobenUm(in Punkt3D weg) => new(linie.P0 + weg, linie.P1 + weg, linie.Id);
    }

    extension(ref MelmerenArten arten)
    {
        /// <summary>Sets the flags of <paramref name="hinzuzufuegende"/>.</summary>
        public void RHS_Hinzufuegen(MelmerenArten hinzuzufuegende) => arten |= hinzuzufuegende;

        /// <summary>Clears the flags of <paramref name="zuEntfernende"/>.</summary>
        public void RHS_Entfernen(MelmerenArten zuEntfernende) => arten &= ~zuEntfernende;
    }

    extension(IdealGrenzwerte<byte> bereich)
    {
        public IdealGrenzwerte<TZiel> OfType<TZiel>() where TZiel : INumber<TZiel>
            => new(TZiel.CreateChecked(bereich.Min), TZiel.CreateChecked(bereich.Ideal), TZiel.CreateChecked(bereich.Max));
    }

    extension<T>(IdealGrenzwerte<T> bereich) where T : INumber<T>
    {
        /// <summary>Min and Max included.</summary>
        public bool Miteinschliesst(T wert) => bereich.Extreme().Miteinschliesst(wert);
    }

    extension<T>(List<T> liste)
    {
        /// <summary>Index of the last but one item (-1 for one item).</summary>
        public int IndexB4Last() => liste.Count - 2;

        public TSum SumBy<TSum>(Func<T, TSum> selektor) where TSum : INumberBase<TSum>
            => ((ReadOnlySpan<T>)CollectionsMarshal.AsSpan(liste)).SumBy(selektor);
    }
}

/// <summary>Character counts of numbers written as text.</summary>
internal static class ByteHilfe
{
    /// <summary>Characters of the longest Int32 as text: "-2147483648".</summary>
    public const byte MaximalstellenInt32 = 11;
}
