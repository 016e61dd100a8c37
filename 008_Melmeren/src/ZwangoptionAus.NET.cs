/*
 * A read-only value that holds one of two options. It stores both option slots together with the
 * index of the active one. The one-element ValueTuple constructors fill one slot, default the
 * other and set the index to match. Is reports whether the requested option is active, and it
 * always hands out that slot's content, which is default when the slot is not active. The
 * parameterless constructor and the same-type constructor are marked Obsolete with error set, so
 * any call to them fails to compile.
 */
using OneOf;
using Melmeren;
using System;
using System.Runtime.InteropServices;

namespace Melmeren;

/// <summary>
/// Wert, der genau eine von zwei Optionen belegt.
/// </summary>
[StructLayout(LayoutKind.Auto)]
[Obsolete("Ersatz ist OneOf")]
readonly struct ZwangoptionAus<TOption0, TOption1>
{
    readonly (TOption0, TOption1) Optionen;
    readonly BinaryNumSys Optionindex;
    public ZwangoptionAus((TOption0, TOption1) optionen, BinaryNumSys optionsauswahl)
    {
        (Optionen, Optionindex) = (optionen, optionsauswahl);
    }
    /// <summary>
    /// Wrapping the argument in a one-element ValueTuple tells the compiler which slot the value
    /// goes into.
    /// </summary>
    public ZwangoptionAus(ValueTuple<TOption0> option0) : this((option0.Item1, default(TOption1)!), Melmeren.BinaryNumSys.N0) { }
    public ZwangoptionAus(ValueTuple<TOption1> option1) : this((default!, option1.Item1), Melmeren.BinaryNumSys.N1) { }
    /// <summary>
    /// Macroähnlicher Mahnwächter zur Betriebsgefahrenvermeidung beim Vergessen der Parameteransprende.
    /// </summary>
    [Obsolete("Ungültiger Konstruktor, weil kein Parameter eingegeben ist.", true)]
    public ZwangoptionAus()
    {
#pragma warning disable RCS1036 //Remove unnecessary blank line
        Optionen = default;
        Optionindex = BinaryNumSys.N0;
    }
    [Obsolete("Ungültiger Konstruktor, weil TOption0 = TOption1", true)]
    public ZwangoptionAus((TOption0, TOption0) _, BinaryNumSys __)
    {
        Optionen = default;
        Optionindex = BinaryNumSys.N0;
#pragma warning restore RCS1036
    }

    public bool Is(out TOption0 option0)
    {
        option0 = Optionen.Item1;
        return Optionindex == BinaryNumSys.N0;
    }

    public bool Is(out TOption0 option0, out Microsoft.CodeAnalysis.Optional<TOption1> optional1)
    {
        // optional1 holds slot 1 exactly when option 0 is not active, so the return value equals
        // the result of Is(out option0).
        optional1 = !Is(out option0) ? new(Optionen.Item2) : default;
        return !optional1.HasValue;
    }
    public bool Is(out TOption1 option1)
    {
        option1 = Optionen.Item2;
        return Optionindex == BinaryNumSys.N1;
    }
}
