using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Melmeren;

/// <summary>
/// A sequence start, start + 1, ... up to an end, then from the start again, e.g. the lines of a label or the label
/// places on a sheet. Start, end, step and the current value live in a four-value buffer the caller owns, so copies
/// of the sequence run on together.
/// </summary>
public ref partial struct FiniteArithFolge<T>
{
  const int iStart = 0, iEnde = 1, iSchritt = 2;

  /// <param name="speicher">At least four values (e.g. stackalloc), holding the state.</param>
  public unsafe FiniteArithFolge(T start, T ende, Span<T> speicher)
  {
    Speicher = ref Unsafe.As<T, InlineSammlung4<T>>(ref MemoryMarshal.GetReference(speicher));
    Speicher[iStart] = start;
    Speicher[iEnde] = ende;
    Speicher[iSchritt] = T.One;
    Speicher[iStand] = start;
    Reset = &NachDemEnde;
  }

  static bool NachDemEnde(T wert, T ende) => wert > ende;

  /// <summary>The current value.</summary>
  public readonly T Stand => Speicher[iStand];

  /// <summary>Steps on (after the end back to the start) and returns the new value.</summary>
  public readonly unsafe T Next()
  {
    var wert = Speicher[iStand] + Speicher[iSchritt];
    if (Reset(wert, Speicher[iEnde])) wert = Speicher[iStart];
    return Speicher[iStand] = wert;
  }

  /// <summary>Back to the start.</summary>
  public readonly void Zuruecksetzen() => Speicher[iStand] = Speicher[iStart];
}
