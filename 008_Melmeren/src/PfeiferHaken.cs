/*
 * Holds fixed count and spacing limits. It places support points along a length and checks whether
 * support loads balance about a centre of gravity. Auflagerstellen leaves the placement to
 * Segmentierung and writes the offsets into the given buffer or a new array.
 */
using System.Runtime.InteropServices;
namespace Melmeren;
public static partial class PfeiferHaken
{
   internal const short MaxHakenabstand = 2000; // mm
   /// <summary>
   /// Nur wenn man die Tragfähigkeit der Anschlagpunkte überschreiten will.
   /// </summary>
   public const byte AllermindestHakenanzahl = 2,
                     RegelAnschlagstabtiefenanzahl = 3,
                     MinLoecherMittenweite         = 100;

   public static CountValue<byte> RegelAnschlagstabtiefe => CountValue<byte>.New(RegelAnschlagstabtiefenanzahl);
   public const int _1TonneSchaekelstabdmsr = 10;

   /// <param name="statik_erforderlicheAnzahl">2 und mehr</param>
   public static Span<double> Auflagerstellen(int statik_erforderlicheAnzahl, Verlegeabstand abstand, double auflagersystemsschwerpunkt, [Optional, DefaultParameterValue(true)] bool auflagerAmSchwerpunktPlatzieren, double gesamtbereichlaenge, Span<double> puffer = default)
   {
       // Returns an empty span when the points cannot fit. With schwerpunkt placement, that
       // happens when fewer division points result than required. Otherwise it happens when the
       // block of required points, centred on the schwerpunkt, would start below 0.
       Segmentierung<double> seg;
       if (auflagerAmSchwerpunktPlatzieren)
       {
           seg = Segmentierung<double>.MitVordefinierterTeilungsstelle(auflagersystemsschwerpunkt, abstand.Wert, gesamtbereichlaenge);
           if (seg.AnzahlTeilungsstellen < statik_erforderlicheAnzahl) return default;
       }
       else
       {
           double abstbr = abstand.Gesamtbereichlaenge(statik_erforderlicheAnzahl, 0);    // Wie breit der Bereich für die Auflagerplatzierung ist.
           // Example: schwerpunkt 3000 and a block width of 2000 give a start at 2000 and an end
           // at 4000, leaving gesamtbereichlaenge − 4000 beyond it.
           double abstbrh = auflagersystemsschwerpunkt - abstbr * 0.5; // Wo der bisher kleinste Abstand der Auflagerinnenmitten von der Grundflächenkante ist.
           if (abstbrh  <  0) return default;
           double rcablandgr = abstbrh + abstbr;                        // Wo der bisher größte Abstand der Auflagerinnenmitten von der Grundflächenkante ist.
           seg = new Segmentierung<double>(abstbrh, abstand.Wert, statik_erforderlicheAnzahl, gesamtbereichlaenge - rcablandgr).TeilungsstellenAusgeweitet();
       }
       // A buffer that is too short is replaced by a new array, so the returned span need not lie
       // in the caller's puffer.
       if(puffer.Length  <  seg.AnzahlTeilungsstellen) puffer = new double[seg.AnzahlTeilungsstellen];
       return seg.Teilungsstellenoffsets(puffer);
   }

#pragma warning disable format
   /// <summary>
   /// Example: 6000 gives 3, 9000 gives 4, and anything over 9000 gives 5.
   /// </summary>
   static byte MindestHakenanzahl(double teppichbreite) => teppichbreite switch
   {
        <= 5000 => 2,   <= 7000 => 3,   <= 9000 => 4,   _       => 5,
   };
#pragma warning restore format

   public static bool MomentengleichgewichtUmSchwerpunktOK(double schwerpunkt, Nullbereichsobergrenze<double> nullerweiterung = default, params ReadOnlySpan<Massenbezug<double>> auflagerkraftpositionen)
   {
       double momentsum = 0;
       foreach(Massenbezug<double> auflagerkraft in auflagerkraftpositionen)
       {
           // The lever arm is signed, so loads on opposite sides cancel: masses of 1 at 1000 and 1
           // at 3000 around 2000 sum to 0.
           double schwerpunktauflagerabst = auflagerkraft.Linealmasz-schwerpunkt;
           momentsum += auflagerkraft.Masse * schwerpunktauflagerabst;
       }
       return double.Abs(momentsum) < (double)nullerweiterung;
   }
}
