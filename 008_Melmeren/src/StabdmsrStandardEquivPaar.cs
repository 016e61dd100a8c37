using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Melmeren;

/// <summary>
/// Ein Zahlenpaar aus ASTM-Stahldurchmesser-in-Zoll und ISO-durchmesser-in-Millimeter.
/// Struct, leichtgewicht
/// </summary>
[DebuggerDisplay("{AstmZoll}, {IsoMM}")]
public readonly struct StabdmsrStandardEquivPaar
{
   /// <summary>
   /// Durchmesser in US-Zoll laut ASTM.
   /// </summary>
   public readonly float AstmZoll;
   /// <summary>
   /// Durchmesser in Millimeter laut ISO. 99 gilt als ungültig.
   /// </summary>
   public readonly byte IsoMM;

   public StabdmsrStandardEquivPaar(float imperialZoll, byte metrischMM)
   {
      AstmZoll = imperialZoll;
      IsoMM = metrischMM;
   }
   public static StabdmsrStandardEquivPaar DefaultUngueltig
      => new(float.NaN, 99);
   /// <summary>
   /// NaN never equals anything, so IsNaN is needed. Either an invalid inch value or the 99 mm
   /// marker makes the pair invalid.
   /// </summary>
   public bool IsUngueltig()
      => float.IsNaN(AstmZoll) | IsoMM == 99;

   public int CompareToDmsr(float dmsr)
   {
      // Values judged to be inches compare against AstmZoll. Anything else is truncated to whole
      // millimetres, so 15.7 becomes 15 and counts as below 16.
      if(Rundstahlmasz.BarDiameterIsInInch(dmsr))
         return AstmZoll.CompareTo(dmsr);
      return IsoMM.CompareTo((byte)dmsr);
   }

   /// <summary>
   /// Erzeugt neue Durchmesser-Paare basierend auf den übergebenen ISO-Durchmessern.
   /// Ermittelt jeweils die nächstgelegene Standardstabgröße und erstellt daraus
   /// ein StabdmsrStandardEquivPaar.
   /// </summary>
   /// <param name="metrischMM">Read-only Span der ISO-Durchmesser in Millimeter.</param>
   /// <returns>Array der erstellten StabdmsrStandardEquivPaar-Instanzen</returns>
   public static StabdmsrStandardEquivPaar[] New(params ReadOnlySpan<byte> metrischMM)
   {
      // One pair per input diameter, in the same order. An empty span gives an empty array.
      var result = new StabdmsrStandardEquivPaar[metrischMM.Length];
      for(int i = 0; i < metrischMM.Length; i++)
      {
         byte mm = metrischMM[i];
         result[i] = new StabdmsrStandardEquivPaar(
            Rundstahlmasz.AmNaechstenStabgrosseZum(mm).Dmsr.AstmZoll,
            mm);
      }
      return result;
   }

   /// <summary>
   /// The threshold is 16 mm, paired with the inch size of the nearest standard bar. This lets inch
   /// inputs be checked against the same limit.
   /// </summary>
   private static StabdmsrStandardEquivPaar AbDemHoehenversatzImStossDurchBandKritischIst { get; }
      = new(Rundstahlmasz.AmNaechstenStabgrosseZum(16).Dmsr.AstmZoll, 16);
   /// <summary>
   /// ab diametergroesse 16 liefert die Methode true. Alles andere false.
   /// Ist der Hoehenversatz im Stoß bei dieser Stabgröße kritisch?
   /// </summary>
   /// <param name="dmsr"></param>
   /// <returns></returns>
   public static bool HoehenversatzBeimBandImStossIsKritisch(float dmsr)
      => AbDemHoehenversatzImStossDurchBandKritischIst.CompareToDmsr(dmsr) <= 0;

   /// <summary>
   /// Exact float equality. A NaN inch value never matches, so invalid pairs are never equal to any
   /// diameter.
   /// </summary>
   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   public static bool EqualsASTM(float dmsrZoll, StabdmsrStandardEquivPaar equivPaar)
      => dmsrZoll == equivPaar.AstmZoll;
}
