/*
 * Models a box as an oriented base rectangle extruded along Vektor3D.CartesianZ() by Hoehe. It
 * derives the vertices, face areas, volume and space diagonal from that base. Knoten lists the
 * four base points first and the four top points second, and the fixed index tuples address that
 * order.
 */
using System.Runtime.CompilerServices;
namespace Melmeren;
using static System.Math;
internal readonly struct Quader
{
   public readonly OrientRechteck Grundflaeche;
   public readonly double Hoehe;

   public Quader(in OrientRechteck grundflaeche, double hoehe)
   {
       Grundflaeche = grundflaeche;
       Hoehe = hoehe;
   }

   public double Breite => Grundflaeche.Breite;
   /// <summary>
   /// Laenge maps to the base's Hoehe, the rectangle's second side.
   /// </summary>
   public double Laenge => Grundflaeche.Hoehe;

   /// <summary>
   /// Example: Laenge 3, Breite 4 and Hoehe 12 give √(9+16+144) = 13.
   /// </summary>
   public double Raumdiagonallaenge() => Sqrt(Laenge*Laenge + Breite*Breite + Hoehe*Hoehe);

   /// <summary>
   /// Grundfläche ist z-orientiert
   /// </summary>
   public InlineSammlung4<Punkt3D> Deckflaeche(out InlineSammlung4<Punkt> grundflaeche)
   {
       // The base points live on the stack and are copied out by the collection expression before
       // return, since the span does not outlive the call.
       Span<Punkt> grundflaechenknoten = stackalloc Punkt[4];
       InlineSammlung4<Punkt3D> deckflaeche =
       Grundflaeche.KnotenExtrudiertInEinheitsrichtung(Vektor3D.CartesianZ(), Hoehe, ref grundflaechenknoten);
       grundflaeche = [.. grundflaechenknoten];
       return deckflaeche;
   }

   public InlineSammlung4<Punkt3D> Deckflaeche() => Deckflaeche(out _);

   /// <summary>
   /// Base points use indices 0–3 and top points 4–7, matching the order in Knoten.
   /// </summary>
   internal static (Index LHSu, Index RHSu, Index RHVu, Index LHVu) Grundknotenindexe => new(0, 1, 2, 3);
   /// <remarks>außen = rhs</remarks>
   internal static (Index RHSu, Index RHSo, Index LHSo, Index LHSu) SeitenknotenindexeRHS => new(3, 0, 4, 7);
   internal static (Index RHVu, Index RHVo, Index LHVo, Index LHVu) Heckknotenindexe => new(7, 3, 2, 6);
   internal static (Index LHVo, Index RHVo, Index RHSo, Index LHSo) Deckknotenindexe => new(6, 7, 4, 5);

   internal static (Index LHVo, Index RHVo, Index RHVu, Index LHVu) Frontknotenindexe => new(5, 4, 0, 1);
   /// <remarks>außen = lhs</remarks>
   internal static (Index LHSu, Index LHSo, Index LHVo, Index LHVu) SeitenknotenindexeLHS => new(1, 2, 6, 5);

   public double Frontflaecheninhalt() => Breite*Hoehe;
   /// <summary>
   /// Example: Breite 2, Laenge 3 and Hoehe 1 give a Mantel of 2·(2+3) = 10. With a base area of 6,
   /// Gesamtflaecheninhalt gives 2·(6+2+3) = 22.
   /// </summary>
   public double Seitenflaecheninhalt() => Laenge*Hoehe;
   /// <returns>In Metern Quadrat.</returns>
   public double Deckflaecheninhalt() => Grundflaeche.Flaeche();
   /// <summary>
   /// Vorder- und Hinterseite zusammen + Seitenflächen.
   /// </summary>
   /// <returns>In Metern Quadrat</returns>
   public double Mantelflaecheninhalt() => 2*(Frontflaecheninhalt() + Seitenflaecheninhalt());
   /// <summary>
   /// Beide Deckflächen + Mantel
   /// </summary>
   /// <returns>In Metern Quadrat</returns>
   public double Gesamtflaecheninhalt() => 2*(Grundflaeche.Flaeche() + Frontflaecheninhalt() + Seitenflaecheninhalt());
   /// <returns>Im Kubikmetern</returns>
   public double Volumen() => Grundflaeche.Flaeche()*Hoehe;

   internal InlineArray8<Punkt3D> Knoten()
   {
       InlineSammlung4<Punkt3D> deckflaeche = Deckflaeche(out InlineSammlung4<Punkt> grundflaechenknoten);

       return _Inlinesammlungsausdruecke.Create8(grundflaechenknoten.ToPunkt3D(0).AsInlineArray4(), deckflaeche.AsInlineArray4());
   }
}
