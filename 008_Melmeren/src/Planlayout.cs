/*
 * Holds a plan's paper dimensions taken from Papiermasze and provides shared plan data: the
 * supported scales in imperial and metric form, their normalized denominators and display strings,
 * and plan number formatting. The static tables are derived from MaszstabDaten during type
 * initialization, and plan numbers join their components with a dot.
 */
using System.Drawing;
using System.Numerics;
using static System.MemoryExtensions;

namespace Melmeren;

/// <summary>
/// Abmessungen eines Plans im gewählten Papierformat.
/// </summary>
public readonly partial struct Planlayout
{
   #region Static

   internal const char Nummernkomponententrenner = '.';
   internal static string NummernkomponententrennerStr { get; } = $"{Nummernkomponententrenner}";

   public readonly float Hoehe;
   public readonly float Breite;
   public readonly Papierformat Papierformat;

   /// <summary>
   /// A scale factor of 0 means unscaled and is replaced by 1 before Papiermasze runs; the returned
   /// unit is discarded.
   /// </summary>
   public Planlayout(Papierformat format, bool landscape = false,
                     float abmessungSkalierfaktor = 0)
   {
      Papierformat = format;
      (Breite, Hoehe, var einheit) = Papierformat.Papiermasze(landscape, 
         abmessungSkalierfaktor == 0 ? 1 : abmessungSkalierfaktor);
   }

   public bool IstImQuerformat => Breite > Hoehe;

   /// <summary>
   /// Each entry pairs an imperial scale fraction with the metric denominator used in its place.
   /// All derived tables keep this order, so one index selects the matching scale in either unit
   /// system.
   /// </summary>
   public static ReadOnlyArray<(Bruchzahl Imperialbruchzahl, byte Metrisch)> 
      MaszstabDaten = 
      new (Bruchzahl, byte)[]
   {
      (new Bruchzahl(1, 04), 50),
      (new Bruchzahl(1, 06), 75),
      (new Bruchzahl(1, 08), 100),
      (new Bruchzahl(3, 32), 125),
      (new Bruchzahl(1, 12), 150),
      (new Bruchzahl(1, 16), 200),
      (new Bruchzahl(3, 64), 250)
   }.AsReadOnlyArray();

   #region MaszstabNenner

   /// <summary>
   /// (Norm)
   /// Fixe, normalisierte Maßnenner,
   /// welche beim Zusammenstellen von Plänen bevorzugt Verwendung finden.
   /// </summary>
   public static readonly ReadOnlyArray<WertInEinheitenpaar<ushort>> 
      NormalisierteMaszstabnenner = GetNormalisierteMaszstabnenner().AsReadOnlyArray();
   /// <summary>
   /// An index outside the table falls back to 0, the first scale. The three-state flag is tested
   /// with IsTrue against the global Imperialeinheiten setting to choose the imperial or the metric
   /// denominator.
   /// </summary>
   public static ushort GetNormalisiertesMaszstabnenner(int maszstabIndex, 
                                                        Bool3states imperial 
                                                           = Bool3states.Undef)
   {
      if (maszstabIndex is < 0 || maszstabIndex >= NormalisierteMaszstabnenner.Count)
      {
         maszstabIndex = 0;
      }
      if (imperial.IsTrue(BamGlo.Imperialeinheiten))
      {
         return NormalisierteMaszstabnenner[maszstabIndex].Imperial;
      }
      return NormalisierteMaszstabnenner[maszstabIndex].Metrisch;
   }
   #endregion

   #region MaszstabStr
   /// <summary>
   /// Metric labels are built from the denominator column alone.
   /// </summary>
   public static readonly ReadOnlyArray<string> MaszstaebeStrMetrisch 
      = Maszstab.Maszstaebe(MaszstabDaten.SelectToArray(MetrischNennerSelektor))
      .Select_(Delegaten.ToStringF)
      .AsReadOnlyArray();
   /// <summary>
   /// Imperial labels are built from the fraction column with inch and foot marks, and each is
   /// formatted with the pattern -0".
   /// </summary>
   public static readonly ReadOnlyArray<string> MaszstaebeStrImperial = Maszstab
      .Maszstaebe((MaszstabDaten.SelectToArray(e => e.Item1), '"'), (1, '\'', 12))
      .Select_(e => e.ToString("-0\""))
      .AsReadOnlyArray();
   #endregion

   /// <summary>
   /// Normalizes the imperial fraction through Maszstab and keeps the metric denominator as it is.
   /// </summary>
   public static WertInEinheitenpaar<ushort> NormalisierterMaszstabnenner((Bruchzahl Imperialbruchzahl, byte Metrisch) m)
   {
      return new WertInEinheitenpaar<ushort>(Maszstab.NormalisierterImperialnenner(m.Imperialbruchzahl), m.Metrisch);
   }
   public static byte MetrischNennerSelektor((Bruchzahl, byte) instanz) => instanz.Item2;
   /// <summary>
   /// Runs from a static initializer declared after MaszstabDaten in this file, so MaszstabDaten is
   /// already filled when this method reads it.
   /// </summary>
   private static WertInEinheitenpaar<ushort>[] GetNormalisierteMaszstabnenner()
   {
      var result = new WertInEinheitenpaar<ushort>[MaszstabDaten.Count];
      for (var i = 0; i < result.Length; i++)
      {
         result[i] = NormalisierterMaszstabnenner(MaszstabDaten[i]);
      }

      return result;
   }

   #region PlanNr

   /// <summary>
   /// Formatiert den Namen für den Rolloutplan.
   /// </summary>
   /// <returns>&lt;projektbez&gt;.&lt;BauteilBez&gt;.&lt;planartkennzeichen&gt;
   /// .&lt;EinbauLage&gt;&lt;Revisionsindex&gt;
   /// </returns>
   public static string RolloutplanNr(IBauteildaten bauteilinfo, int iLage, bool ganzaussen, string projektbez = "" )
   {
      // The plan type letter is the first character of the Rolloutplan text.
      return PlanNr(bauteilinfo, iLage, ganzaussen, BamSprache.Rolloutplan[0], projektbez);
   }

   public static string UebersichtsplanNr(IBauteildaten bauteilinfo, int iLage, bool ganzaussen, 
                                           string projektbez = "")
   {
      return PlanNr(bauteilinfo, iLage, ganzaussen, BamSprache.Uebersichtsplan[0], projektbez);
   }

   /// <summary>
   /// Joins the project name, component name, plan type letter and installation-layer designation
   /// with dots, then appends the revision index, which is given the dot as its separator. An empty
   /// projektbez still writes its separator, so the number then begins with a dot.
   /// </summary>
   public static string PlanNr(IBauteildaten bauteilinfo, int iLage, bool ganzaussen, 
                               char planartkennzeichen,
                               string projektbez = "")
   {
      return $"{projektbez}{NummernkomponententrennerStr}"
         + $"{bauteilinfo.Bez}{NummernkomponententrennerStr}"
         + $"{planartkennzeichen}{NummernkomponententrennerStr}" 
         + $"{Teppichbezeichnung.EinbauLagenbezeichnung(BamLage.Einbau.Index(iLage, ganzaussen))}" +
           $"{bauteilinfo.GetRevisionsindex(iLage, "", NummernkomponententrennerStr, false)}";
   }

   #endregion

   /// <summary>
   /// The float dimensions are truncated to int for the rectangle, and a scale of 0 again means
   /// unscaled.
   /// </summary>
   public static Rectangle Rahmen(Papierformat format, bool landscape = false,
                                  int abmessungSkalierfaktor = 0, int xLinksOben = 0,
                                  int yLinksOben = 0)
   {
      var layout = new Planlayout(format, landscape, abmessungSkalierfaktor);
      return new Rectangle(xLinksOben, yLinksOben, (int)layout.Breite, (int)layout.Hoehe);
   }

   #endregion
}
