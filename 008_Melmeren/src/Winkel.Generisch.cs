/*
 * Holds an angle as a value of any IEEE floating-point type plus a flag telling whether it is in
 * degrees, and converts it on demand rather than storing both units. Unit conversion, absolute
 * value, axis checks, quadrant lookup and degree-minute-second splitting are delegated to static
 * helpers.
 */
using System.Diagnostics;
using System.Numerics;

using Kartesisch = (double x, double y);

using static Melmeren.Winkel;
using static Melmeren.Quadrant;
using static Melmeren.Zahlen_;
using Ganzzahl = int;

namespace Melmeren;

/// <summary>
/// Repräsentiert einen Winkel in Radiant oder Grad.
/// </summary>
[DebuggerDisplay($"Rad: {{{nameof(Rad)}()}}, Grad: {{{nameof(Grad)}()}}")]
public readonly partial record struct Winkel<T>(T Wert, bool InGrad = false) where T : IFloatingPointIeee754<T>
{
   /// <summary>
   /// Der Wert eines Vollkreises in der Einheit des Winkels.
   /// </summary>
   public T Vollquadrantenwert { get; init; } = Vollquadrant<T>(InGrad);

   /// <summary>
   /// Wert is narrowed to double with CreateTruncating, and the unit flag is passed inverted.
   /// </summary>
   public Vektor Zeigerichtung() => new(double.CreateTruncating(Wert), !InGrad);

   public T Rad()
   {
      // Converts only when stored in degrees; a radian value is returned unchanged.
      if (InGrad)
         return Winkel.GradInRad(Wert);

      return Wert;
   }

   public T Grad()
   {
      if (InGrad)
         return Wert;

      return Winkel.RadInGrad(Wert);
   }

   public Winkel<T> Abs()
   {
      // Only Wert changes; the copy keeps InGrad and Vollquadrantenwert.
      var copy = this with { Wert = Zahlen_.Abs(Wert) };
      return copy;
   }

   internal static Grenzwerte<T> Grenzen(T winkel, T winkel_)
   {
      // Both bounds pass through the same orientation-to-inclination mapping before the checked
      // construction.
      Grenzwerte<T> grenzen = Grenzwerte<T>.New_Checked(RadOrientierungZuInklination(winkel), RadOrientierungZuInklination(winkel_));
      return grenzen;
   }
   internal bool IsHorizontalRadialzeiger() => Winkel.IsHorizontalRadialzeiger(Wert, Vollquadrantenwert);
   internal bool IsVertikalRadialzeiger() => Winkel.IsVertikalRadialzeiger(Wert, Vollquadrantenwert);
   internal bool IsOrthoRadialzeiger() => Winkel.IsHorizontalRadialzeiger(Wert, Vollquadrantenwert) || Winkel.IsVertikalRadialzeiger(Wert, Vollquadrantenwert);

   /// <summary>
   /// The default tuple makes all three members zero.
   /// </summary>
   public Quadrant Quadrant((T rechtsZu0, T hochZu0, T vollquadrantenwert) grenzuebergreifungen = default)
      => Quadrant(grenzuebergreifungen, out T _);

   public string FormatGMS(string format, IFormatProvider formatProvider)
   {
      // A null provider falls back to the current thread's culture.
      formatProvider ??= Thread.CurrentThread.CurrentCulture;

      (Ganzzahl g, Ganzzahl m, T s) = GMS(Grad());

      // Degrees and minutes print as integers; only seconds use format.
      return $"{g}° {m}' {s.ToString(format, formatProvider)}\"";
   }
}
