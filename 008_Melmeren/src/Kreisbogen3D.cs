using Melmeren;
namespace Melmeren;
/// <summary>
/// A circular arc in the plane with normal Normal. Angles start at ReferenzAchse and turn toward
/// Normal × ReferenzAchse.
/// </summary>
internal readonly struct Kreisbogen3D
{
   /// <summary>
   /// Referenzachse des Kreisbogens. Bestimmt den Winkel =0.
   /// </summary>
   public readonly Vektor3D ReferenzAchse;
   /// <summary>
   /// Mittelpunkt des Kreisbogens
   /// </summary>
   public readonly Punkt3D Zentrum;
   /// <summary>
   /// Normalenvektor der Ebene, in der der Kreisbogen liegt
   /// </summary>
   public readonly Vektor3D Normal;
   public readonly double Radius, StartWinkel, EndWinkel;

   public Kreisbogen3D(in Vektor3D referenzAchse, in Punkt3D zentrum, in Vektor3D normal, double radius,
       double startAngleRad = 0.0,
       double endAngleRad = Math.Tau)
   {
       Zentrum = zentrum;
       Normal = normal.Normiert();
       // The double cross product removes the part of referenzAchse along the normal, so the
       // reference axis lies in the arc plane.
       Vektor3D n = Vektor3D.KreuzProdukt(in referenzAchse, in Normal);
       ReferenzAchse = Vektor3D.KreuzProdukt(in Normal, in n).Normiert();
       // A negative radius becomes 0, so every point collapses onto Zentrum.
       Radius = double.Max(0, radius);
       StartWinkel = startAngleRad;
       EndWinkel = endAngleRad;
   }

   /// <summary>
   /// Berechnet einen Punkt auf dem Kreis bei einem bestimmten Winkel
   /// </summary>
   public Punkt3D PunktDaraufBei(in Intervall01stelle<double> winkelanteilgrenze)
   {
      // Fraction 0 gives StartWinkel and 1 gives EndWinkel. With the defaults, 0.25 gives π/2.
      double winkel = StartWinkel + (EndWinkel - StartWinkel)*winkelanteilgrenze.Wert;

      // Senkrechte Achse innerhalb der Ebene
      Vektor3D senkrechteAchse = Vektor3D.KreuzProdukt(in Normal, in ReferenzAchse);
      var (sin, cos) = double.SinCos(winkel);

      double cosR = cos * Radius;
      double sinR = sin * Radius;

      // Punkt auf dem Kreis berechnen
      return new(Zentrum.X + ReferenzAchse.X * cosR + senkrechteAchse.X * sinR,
                 Zentrum.Y + ReferenzAchse.Y * cosR + senkrechteAchse.Y * sinR,
                 Zentrum.Z + ReferenzAchse.Z * cosR + senkrechteAchse.Z * sinR);
   }
}
