/*
 * Pairs an ASTM bar number with its inch and millimetre diameter pair, with an invalid default and
 * static selectors for each value.
 */
namespace Melmeren;

public readonly struct RebarMapAstmToISO
{
   public readonly StabdmsrStandardEquivPaar Dmsr;
   public readonly byte BarNr;

   public RebarMapAstmToISO(byte barNr, StabdmsrStandardEquivPaar dmsr) 
      => (BarNr, Dmsr) = (barNr, dmsr);

   public RebarMapAstmToISO(byte barNr, float dmsrZoll, byte metricEquiv)
      => (BarNr, Dmsr) = (barNr, new StabdmsrStandardEquivPaar(dmsrZoll, metricEquiv));

   /// <summary>
   /// A new instance is built on each access; bar number 0 alone already makes IsUngueltig return
   /// true.
   /// </summary>
   public static RebarMapAstmToISO DefaultUngueltig
      => new(0, float.NaN, 99);

   /// <summary>
   /// Ungültigkeitscheck Instanz, egal ob Default oder selber gebaut.
   /// </summary>
   /// <returns></returns>
   public bool IsUngueltig() 
      => BarNr == 0 || Dmsr.IsUngueltig();

   /// <summary>
   /// Static methods with one instance parameter, so they can be passed as method groups where a
   /// selector delegate is expected.
   /// </summary>
   public static float AstmDmsrSelektor(RebarMapAstmToISO instanz) 
      => instanz.Dmsr.AstmZoll;

   public static float IsoDmsrSelektor(RebarMapAstmToISO instanz) 
      => instanz.Dmsr.IsoMM;

   public static byte BarNrSelektor(RebarMapAstmToISO instanz) 
      => instanz.BarNr;
}
