/*
 * Checks a tuple whose first item must be true. IsHexaeder needs exactly 6 faces and 12 edges, and
 * IsGenugeckigesPolyeder needs at least 6 faces and more than 3 edges.
 */
using static Melmeren.Hexaeder;
namespace Melmeren;
public static class Hexaeder
{
   const byte
      Flaechenanzahl = 6,
      Knotenanzahl = 8,
      Kantenanzahl = 12;

   public static bool IsGenugeckigesPolyeder((bool, CountValue<int> flaechen, CountValue<int> kanten) p) => p.Item1 is true && p.flaechen.Wert >= Flaechenanzahl && p.kanten.Wert > 3;

   public static bool IsHexaeder((bool, CountValue<int> flaechen, CountValue<int> kanten) eigenschaften) => eigenschaften.Item1 is true && eigenschaften.flaechen == Flaechenanzahl && eigenschaften.kanten == Kantenanzahl;
}
