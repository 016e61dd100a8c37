/*
 * Holds the settings of one reinforced-concrete component: covers, strengths, carpet limits,
 * per-layer concrete and reinforcement outlines, and sub-structures for base reinforcement, joints
 * and related data. From these it derives layer heights and lap and anchorage lengths through the
 * project's building standard. Layer helpers take a layer number, and the file loops cover layers
 * 1 to 4; many read Grundbew for diameter and spacing. Dateischreiben writes the binary file and
 * Dateilesen reads it, passing older files to DateiLiesVers11 and then DateiLiesVers10, so field
 * order in reader and writer must match exactly. Several helpers read the global BamGlo.Bauteil or
 * BamGlo.Projekt instead of this instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Melmeren;

partial class BamBauteil
{
  /// <summary>
  /// Base folder for the component file and the per-layer subfolders; each reader sets it to the
  /// file's directory, and Dateischreiben sets it to the target's directory.
  /// </summary>
  public string OrdnerPfad;

  /// <summary>
  /// Cover for top layers (Co) and for the others (Cu); Betondeckung picks between them by
  /// BamLage.IsOben, and the parameterless constructor chain sets both to 35.
  /// </summary>
  public float Co, Cu;

  /// <summary>
  /// Betondeckung zum Rand: <see cref="BewFUmrRandabstand"/> statt der Betondeckung der Lage
  /// </summary>
  [Anwendungskontext("BewFUmrRandabstand")]
  public bool BewFUmrRandabstandIsBetondeckungZumRand;

  /// <summary>
  /// ZulMinBamStablaenge adds this offset at both ends of the band spacing.
  /// </summary>
  public float ZulStabendeBandoffset { get; set; }

  /// <summary>
  /// Concrete and steel strengths, passed together as MaterialFestigkeiten to the standard's length
  /// calculations.
  /// </summary>
  public float
    Fck
  , Fyk
      ;
  /// <summary>
  /// Read as a single from version 11 and 12 files and as a double from version 10 files.
  /// </summary>
  internal float Massstab;
  /// <summary>
  /// Planungsart starts at 1 and every reader overwrites it; FuehrendeNullenFuerTeppichLfdnr is
  /// restored only from version 12 files.
  /// </summary>
  public byte
    FuehrendeNullenFuerTeppichLfdnr
  , Planungsart = 1
      ;

  public bool MoeglichstMaxTeppichbreite;
  /// <summary>
  /// Carpet width limit; the settings constructor fills it from the maximum bar length, and
  /// ZulMaxTeppichbreite subtracts lap zones from it.
  /// </summary>
  public float
      ZulTeppichbreite
          ;
  /// <summary>
  /// Checked by ValidateEingaben, together with the other shared limits, only when the shared data
  /// are validated.
  /// </summary>
  public double
      ZulTeppichmasse;
  public float
      ZulRollenmasseProMlen;

  /// <summary>
  /// BewFUmrRandabstand replaces the layer cover at the edge only when
  /// BewFUmrRandabstandIsBetondeckungZumRand is set and the value is positive; version 10 files
  /// store it as an Int32.
  /// </summary>
  public float BewFUmrRandabstand
                ,
              Stahldichte
          ;

  public string Stockwerk;

  public bool
      UebergreifungsstoesseVersetzen;

  /// <summary>
  /// Backing field of Stabstosslaengsversatzfaktor; it is only assigned through that clamping
  /// setter.
  /// </summary>
  private float ne;

  /// <summary>
  /// Stored in every file version as a 16-bit value.
  /// </summary>
  public Bewehrungsquellen Hauptbewehrung = Bewehrungsquellen.Manuell;
  /// <summary>
  /// Takes effect only for walls on layers accepted by BamLage.IsETA, see
  /// FallWandquerstaebeInLaengsstossbereicheAlsNBB; only version 12 files restore it, older readers
  /// skip its slot and keep true.
  /// </summary>
  public bool WandquerstaebeInLaengsstossbereicheNBB = true;

  #region Bewehrungsdatensätze mit Sollstössen
  /// <summary>
  /// Indexed by layer; each family has an outer outline plus normal and overroll holes, which
  /// BFUmrisse and BFUmrLoecher flatten into lists.
  /// </summary>
  public Lagen<BamPolyfamilien<Bewehrungsfeld>> Bewehrungsumrisse;
  /// <summary>
  /// Concrete outlines in the same family layout; Umrisskanten turns them into edges.
  /// </summary>
  public Lagen<BamPolyfamilien<Polygon>> Betonumrisse;
  #endregion Bewehrungsdatensätze mit Sollstössen

  /// <summary>
  /// Version 10 files store it as a 16-bit value, later ones through BinaryWriterReader.ReadNorm.
  /// </summary>
  internal Norm NormIndex;

  /// <summary>
  /// Ebenendaten replaces it with the standard wall inclination when a wall has an invalid or
  /// default value.
  /// </summary>
  public Ebenenneigung<float> Plattenwinkel_Grad;

  /// <summary>
  /// Degrees subtracted in XAchsenWinkelGradGKSzuLSKS; only version 12 files restore it.
  /// </summary>
  [System.ComponentModel.DataAnnotations.Range(-360, 360)]
  public float XAchseninklination;  //Drehung um GKS-Z
  #region Später gefüllte oder manuell eingegebene Struktureigenschaften
  public BamNBB NBB;
  public BamGrundbewehrungen Grundbew;
  public BamStabfelder Stabfelder;
  #region Stösse
  public BamNGB NGB;
  public BamSollstoss Stoesse;
  /// <summary>
  /// Added to each layer's installation index in AbsEinbauindexe and in the installation-layer
  /// labels; Dateischreiben does not store it.
  /// </summary>
  [Ermittlung("Aus Indexoffsets")]
  public byte OffsetAufLageneinbaureihenfolge;
  #endregion Stösse
  public BamTGR TGR;
  #endregion Später gefüllte oder manuell eingegebene Struktureigenschaften

  /// <summary>
  /// Compared with the leading 16-bit value of version 10 files and passed to that format's
  /// sub-readers; a match, or a value above 9, means the extra TGR and inclination block is
  /// present.
  /// </summary>
  internal const short DateiSchreibeKennerBisVers10 = -999;

  internal bool
      NGB_UebererforderlichHinausverlaengern;

  public bool Glaetten;

  public string
    Betonbez
    ;

  /// <summary>
  /// Metadata für das Update auf neue Dateiformate.
  /// </summary>
  public float ZuletztgeleseneDateiVersion { get; private set; }

  /// <summary>
  /// One label per layer, starting from the default suffix; only files of version 12.18 or later
  /// restore them.
  /// </summary>
  public Lagen<Zeichenfolge> BenutzerEinbaubezeichnungen { get; set; }
      = new Lagen<Zeichenfolge>(Teppichbezeichnung.DefaultSuffixEinbaulagenbezeichnung);

  public bool BenutzerEinbaubezeichnungIsPraefix { get; set; }

  /// <summary>
  /// Creates empty sub-structures so members can be used before any file is read; every other
  /// constructor chains through this one.
  /// </summary>
  public BamBauteil()
  {
    Grundbew = new();
    Stabfelder = new();
    Stoesse = new();
    NGB = new(0);
    TGR = new();
    NBB = new(0);
    // Each layer gets its own empty outline list: the outline sync clears and fills them on a new component.
    Betonumrisse = new Lagen<BamPolyfamilien<Polygon>>(true);
    Bewehrungsumrisse = new(true);
    Revisionsstand = new(IBauteildaten.DefaultRevisionsstand);
  }

  /// <summary>
  /// includes Bauteil-eigene Einstellungen
  /// </summary>
  public BamBauteil(float co, float cu,
                    float zulStabendeBandoffset,
                    Stahlbetontupel<float> stb,
                    int maxStabLaenge,
                    double zulTeppichmasse,
                    float zulRollengewicht,
                    float offsetAussenBFU,
                    byte fuehrendeNullenFuerTeppichLfdnr,
                    Norm norm) : this()
  {
    // maxStabLaenge becomes the carpet width limit and offsetAussenBFU the edge offset; outlines
    // and sub-structures come from the chained default constructor.
    Co = co;
    Cu = cu;
    ZulStabendeBandoffset = zulStabendeBandoffset;
    Fck = stb.Beton;
    Fyk = stb.Stahl;
    ZulTeppichbreite = maxStabLaenge;
    ZulTeppichmasse = zulTeppichmasse;
    ZulRollenmasseProMlen = zulRollengewicht;
    BewFUmrRandabstand = offsetAussenBFU;
    FuehrendeNullenFuerTeppichLfdnr = fuehrendeNullenFuerTeppichLfdnr;
    NormIndex = norm;
  }

  /// <summary>
  /// Chains these defaults: 35 for both covers, the machine's minimum band offset and length, the
  /// ideal carpet and roll masses, 20 as edge offset, no leading zeros and the default standard;
  /// only the folder comes from the caller.
  /// </summary>
  public BamBauteil(string ordnerpfad = null) : this(35, 35
                                   , (float)Melmeren.BamMaschinendaten.BandoffsetVomStabende.Min
  , Melmeren.Eurocode2.DefaultFestigkeiten
  , (int)Melmeren.BamGlo.Einstell.BamMaschine.Laenge
  , (double)BamTeppich.Massenbereich.Ideal
  , (float)BamTeppich.RollenmasseProMlenBereich.Ideal
  , 20
  , 0
  , default)
  {
    OrdnerPfad = ordnerpfad;
  }

  /// <summary>
  /// Without an explicit version the library's major version is used. With alteDateiLies, version
  /// 11 selects the version 11 reader and any other number the version 10 reader; otherwise
  /// Dateilesen detects the version itself. Exceptions are only logged, which also skips
  /// InitializeSubClassesIfNull.
  /// </summary>
  public BamBauteil(string dateipfad, bool alteDateiLies, int dateiVersionZuLesen = -1) : this()
  {
    try
    {
      if (dateiVersionZuLesen == -1)
        dateiVersionZuLesen = Builddaten.LibraryVersion.HauptZiffer;
      if (alteDateiLies)
      {
        if (dateiVersionZuLesen == 11)
          DateiLiesVers11(dateipfad, true);
        else
          DateiLiesVers10(dateipfad);
      }
      else
        Dateilesen(dateipfad, true);

      // Replaces each of these sub-structures that is still null after reading with an empty one.
      InitializeSubClassesIfNull();
    }
    catch (Exception ex)
    {
      BamGlo.Einsatzmgr.SchreibeLog("F", nameof(BamBauteil), "Constructor", ex.Message);
    }
  }

  public void InitializeSubClassesIfNull()
  {
    Grundbew ??= new();
    Stabfelder ??= new();
    Stoesse ??= new();
    if (NGB == null)
      NGB = new(0);
    TGR ??= new();
  }

  public Stahlbetontupel<float> MaterialFestigkeiten => new(Fck, Fyk);

  public float Bauteildicke => Dicke;
  public override string Bez => Stockwerk;

  /// <summary>
  /// Every assignment, including file reads, is clamped between
  /// ABaunorm.MinStabstosslaengsversatzfaktor and 1.5, so 2.0 is stored as 1.5.
  /// </summary>
  public float Stabstosslaengsversatzfaktor
  {
    get => ne;
    set => ne = float.Clamp(value, ABaunorm.MinStabstosslaengsversatzfaktor, 1.5f);
  }

  /// <summary>
  /// One entry per layer; readers fill only the identifier and leave the second value empty, and
  /// the writer stores only Kenner.
  /// </summary>
  public Lagen<Beschreibungssatz<string>>
        Revisionsstand { get; set; }

  #region Getter/für Profiling:

  /// <summary>
  /// A real factor only when laps are staggered; otherwise the default value.
  /// </summary>
  internal Faktor<float> UebergreifungsstosslaengsversatzFallszutreffend
    => UebergreifungsstoesseVersetzen ? new Faktor<float>(Stabstosslaengsversatzfaktor) : default;

  /// <summary>
  /// With enduebergreifungszone 2 and staggered laps at factor 0.5 the result is 1 + 2 × 1.5 = 4;
  /// without staggering it is always 1.
  /// </summary>
  [Ermittlung("Ähnlich zu GesamtUebergreifungszonenlaenge, aber als Faktor")]
  internal float GesamtUebergreifungszonenlaengenfaktor(Index enduebergreifungszone)
    => 1 + (int)enduebergreifungszone * (
        UebergreifungsstoesseVersetzen ? 1 + Stabstosslaengsversatzfaktor : 0);

  /// <summary>
  /// True only for walls that have the option set, and only on layers accepted by BamLage.IsETA.
  /// </summary>
  internal bool FallWandquerstaebeInLaengsstossbereicheAlsNBB(int iLage) => Enum_.HasFlag_(Typ, MelmerenArten.Wall)
    && WandquerstaebeInLaengsstossbereicheNBB && BamLage.IsETA(iLage);
  #endregion Getter/für Profiling

  #region Achsenwinkel
  public float AchsenWinkelGradGKSzuLSKS(int iLage) => 
         XAchsenWinkelGradGKSzuLSKS(iLage, XAchseninklination);

  /// <summary>
  /// The layer's main-direction angle, truncated to int, minus 90 minus the inclination; 90 with an
  /// inclination of 15 gives −15 degrees.
  /// </summary>
  public static float XAchsenWinkelGradGKSzuLSKS(int iLage, float XAchseninklination)
    => (int)BamLage.Hauptrichtungswinkel(iLage) - 90 - XAchseninklination;

  public Matrix4x4 AchsenMatrixGKSzuLSKS(int iLage) => AchsenMatrixGKSzuLSKS(iLage, XAchseninklination);

  /// <summary>
  /// Builds a rotation about Z from XAchsenWinkelGradGKSzuLSKS, so the instance overload and this
  /// one agree for the same inclination.
  /// </summary>
  public static Matrix4x4 AchsenMatrixGKSzuLSKS(int iLage, float xAchseninklination) => 
              Matrix4x4.DrehmatrixUm(Raumachse.Z, XAchsenWinkelGradGKSzuLSKS(iLage, xAchseninklination));
  #endregion Achsenwinkel

  /// <summary>
  /// The installation index depends on whether the layer's base reinforcement is fully outside;
  /// AbsEinbauindexe shifts it, e.g. index 2 with offset 4 gives 6.
  /// </summary>
  internal byte Einbauindexe(int iLage) => BamLage.Einbau.Index(iLage, Grundbew[iLage].Ganzaussen);
  internal int AbsEinbauindexe(int iLage) => Einbauindexe(iLage) + OffsetAufLageneinbaureihenfolge;

  /// <summary>
  /// Joins this component's trimmed project name with the storey of the global BamGlo.Bauteil, not
  /// with this instance's Stockwerk.
  /// </summary>
  internal string OrdnerName() => Projektbez.Trim() + '_' + BamGlo.Bauteil.Stockwerk;

  /// <summary>
  /// Per-layer subfolder under OrdnerPfad, used by TeppichCount and by the delete helpers.
  /// </summary>
  public string Lagenordnerpfad(int iLage) => Path.Combine(OrdnerPfad, BamLage.OrdnernameDeGr(iLage));

  private const string Stammdateiname = "BPB";
  private const string VersionsloseDateiendung = ".bbt";

  public const string DateinameVersion10 = "BPB10.Bbt",
                    DateinameVersion9 = "pp.sp9";

  /// <summary>
  /// Empty when the global project has no name or this component has no storey; otherwise the
  /// current-version file name inside OrdnerPfad.
  /// </summary>
  internal string Dateipfad()
  {
    if ((string.IsNullOrEmpty(BamGlo.Projekt.Bez) || string.IsNullOrEmpty(Stockwerk)))
      return "";
    return Path.Combine(OrdnerPfad, Dateiname);
  }

  /// <summary>
  /// .bbt followed by the library's major version label; Dateiname puts BPB in front of it.
  /// </summary>
  public static string Dateiendung { get; } = VersionsloseDateiendung + Builddaten.LibraryVersion.HauptBez;
  public static string Dateiname { get; } = Stammdateiname + Dateiendung;

  /// <summary>
  /// Stored versions of 11 and above give BPB.bbt plus the number, so 12 gives BPB.bbt12. Version
  /// 10 gives the fixed version 10 name, and any lower version gives pp.sp plus the number, so 9
  /// matches DateinameVersion9.
  /// </summary>
  public static string Dateiname_(short version)
  {
    if (version >= 11)
      return Stammdateiname + VersionsloseDateiendung + version;
    else if (version == 10)
      return DateinameVersion10;
    else
      return "pp.sp" + version;
  }
  #region Anzeige und Check von Umrissdaten

  /// <param name="iLage"></param>
  /// <param name="nurLoecher">Aussenumriss nicht einschließen</param>
  /// <returns></returns>
  public List<Polygon> BFUmrisse(int iLage, bool nurLoecher, Bool mitUberolls = Bool.Yes)
  {
    var ifsLage = Bewehrungsumrisse[iLage];
    // Capacity covers one outline plus the layer's normal holes and grows if needed. For each
    // family, in order, the loop adds its outer outline (unless nurLoecher), its normal holes,
    // then its overroll holes when mitUberolls is Yes.
    var cnt = 1 + ifsLage.Normallochanzahl();
    List<Polygon> satzUmrisse = new(cnt);
    foreach (var item in ifsLage)
    {
      if (!nurLoecher)
        satzUmrisse.Add(item.Aussenumriss);
      satzUmrisse.AddRange(item.Normalloecher);
      if (mitUberolls == Bool.Yes)
        satzUmrisse.AddRange(item.Ueberrollloecher);
    }

    return satzUmrisse;
  }

  internal List<Polygon> BFUmrLoecher(int iLage, int idNormalesLochs, bool markUberroll)
  {
    // Polygon is a reference type here, so the Id and Markiert set below stay on the polygons held
    // in Bewehrungsumrisse, not just on the returned list.
    var ifsLage = Bewehrungsumrisse[iLage];
    var loecherAusFamilien = new List<Polygon>(ifsLage.Normallochanzahl());

    foreach (var item in ifsLage)
    {
      foreach (var nrml in item.Normalloecher)
      {
        // Every normal hole of every family gets the same id.
        nrml.Id = idNormalesLochs;
        loecherAusFamilien.Add(nrml);
      }

      foreach (var nrml in item.Ueberrollloecher)
      {
        // Overroll holes keep their Id; only their mark is set.
        nrml.Markiert = markUberroll;
        loecherAusFamilien.Add(nrml);
      }

    }

    return loecherAusFamilien;
  }

  internal List<Linie> Umrisskanten(int iLage, int lochIndex = -1, bool ohneSchraegKanten = false, int umrissId = -1, List<Linie> kantenpuffer = null)
  {
    // Appends to a supplied buffer, so edges from several calls can be gathered in one list.
    kantenpuffer ??= new();

    foreach (var item in Betonumrisse[iLage])
    {
      // With lochIndex above −1, each family contributes its normal hole at that index instead of
      // its outer outline.
      Polygon umr = lochIndex > -1 ? item.Normalloecher[lochIndex] : item.Aussenumriss;

      var knm = umr.Knoten;
      // Starting from the last node closes the ring: nodes A, B, C give edges C→A, A→B, B→C, each
      // tagged with umrissId.
      ref var lastKnt = ref knm[^1];

      for (int j = 0; j < umr.Knoten.Length; j++)
      {
        ref var knt = ref umr.Knoten[j];
        var l = new Linie(lastKnt, knt, umrissId);
        // With ohneSchraegKanten only vertical or horizontal edges are kept; the others are
        // dropped.
        if (!ohneSchraegKanten || l.IsVertOrHoriz())
          kantenpuffer.Add(l);
        // Re-points the ref so the next edge starts where this one ended.
        lastKnt = ref knt;
      }

    }
    return kantenpuffer;
  }

  public UmrissCheckbericht LoecherPruefen<T>(int iLage)
      where T : Polygon, new()
  {
    // Dispatches on the type argument: Bewehrungsfeld checks the reinforcement outlines, any other
    // type checks the concrete outlines.
    if (typeof(T) == typeof(Bewehrungsfeld))
      return LoecherPruefen<Bewehrungsfeld>(Bewehrungsumrisse[iLage]);
    return LoecherPruefen<Polygon>(Betonumrisse[iLage]);
  }
  /// <summary>
  /// Selects the family list matching TAussenumr through an object cast and sets its decomposition
  /// orientation from the bar direction.
  /// </summary>
  public void SetUmrissOrient<TAussenumr>(int iLage, Bool stabrichtX) where TAussenumr : Polygon, new()
      => (typeof(TAussenumr) == typeof(Bewehrungsfeld)
            ? (object)Bewehrungsumrisse[iLage] as BamPolyfamilien<TAussenumr>
            : (object)Betonumrisse[iLage] as BamPolyfamilien<TAussenumr>).SetZerlegungsorient(stabrichtX);

  public StahlbetonParameter Stahlbeton(int iLage, float stabdmsrILage)
  {
    var betondeckung = Betondeckung(iLage);
    // Builds the standard's input from the plate thickness and the bar-centre height from
    // installation order, cover, this diameter and the cross layer's diameter, plus strengths,
    // cover and edge cover.
    return new(new PlattenbezogenesMasz<float, float>(Bauteildicke, LagenhoeheInPlatte(Grundbew.Einbaureihenfolge(iLage),
            new(Dicke, betondeckung), stabdmsrILage, Grundbew[BamLage.QuerRichtung(iLage)].Dmsr, out _)), MaterialFestigkeiten, betondeckung, BetondeckungZumRand(betondeckung));
  }
  /// <summary>
  /// Takes the diameters from Grundbew instead of a parameter and also returns the effective depth.
  /// </summary>
  internal StahlbetonParameter Stahlbeton(int iLage, out float statischeHoehe)
  => new(new PlattenbezogenesMasz<float, float>(Bauteildicke, LagenhoeheInPlatte(iLage, out var betondeckung, out statischeHoehe)), MaterialFestigkeiten, betondeckung, BetondeckungZumRand(betondeckung));
  /// <summary>
  /// am Rand anders definierbar per <see cref="BewFUmrRandabstand"/>
  /// </summary>
  /// <param name="iLage"></param>
  /// <returns></returns>
  public float Betondeckung(int iLage) => BamLage.IsOben(iLage) ? Co : Cu;
  /// <summary>
  /// With the flag set and 20 stored, 20 is used at the edge; with the flag off or 0 stored, the
  /// passed cover is returned.
  /// </summary>
  internal float BetondeckungZumRand(float defaultreturnwert)
  => BewFUmrRandabstandIsBetondeckungZumRand && BewFUmrRandabstand > 0 ? BewFUmrRandabstand : defaultreturnwert;

  /// <param name="iLage"></param>
  /// <returns>[mm]</returns>
  public int Uebergreifungslaenge(int iLage, float stabdmsr, double stababstand)
  {
    // Lap length from the project standard for the given diameter and spacing, using this layer's
    // concrete data and the staggering flag.
    var baunorm = BamGlo.Projekt.Baunorm;
    var bew = new FlaechenbewDaten(stabdmsr, stababstand);
    var stb = Stahlbeton(iLage, stabdmsr);
    return baunorm.Uebergreifungslaenge(bew, stb, UebergreifungsstoesseVersetzen);
  }
  /// <param name="iLage"></param>
  /// <returns>[mm]</returns>
  public float Uebergreifungslaenge(int iLage, FlaechenbewDaten bew = default, bool ggfReturnPredefiniert = false, Bewehrungsfeld manuelleLaengenquelle = null)
  {
    var gw = Grundbew[iLage];
    // When requested, a manually set lap length of the layer takes precedence over the
    // calculation.
    if (ggfReturnPredefiniert && !gw.Stosslaenge.NachBerechnung)
      return gw.ManuelleStosslaengenauswahl(manuelleLaengenquelle);
    // A default bew falls back to the layer's base reinforcement data.
    if (bew == default)
      bew = gw.Bewehrungsdaten();
    var baunorm = BamGlo.Projekt.Baunorm;
    return baunorm.Uebergreifungslaenge(bew, Stahlbeton(iLage, bew.Dmsr), UebergreifungsstoesseVersetzen);
  }
  internal float UebergreifungslaengenupdateFuer(FlaechenbewDaten bew, int iLage, List<(FlaechenbewDaten bew, Uebergreifungstosslayout<float>)> inventarZuUpdaten = null
    , Bewehrungsfeld manuelleLaengenquelle = null)
  {
    BamLageGrundbewParams lbp = Grundbew[iLage];
    // A manually set lap length is returned at once, without the calculation or the cache.
    if (!lbp.Stosslaenge.NachBerechnung)
      return lbp.ManuelleStosslaengenauswahl(manuelleLaengenquelle);

    // A zero diameter or spacing falls back to the layer's value, and a given spacing is capped by
    // the layer spacing, e.g. 200 against 150 uses 150.
    float dmsr = bew.Dmsr == 0 ? lbp.Dmsr : bew.Dmsr;
    Verlegeabstand abst = bew.Abstand == (Verlegeabstand)0d ? lbp.Stababstand : (Verlegeabstand)Math.Min((double)bew.Abstand, (double)lbp.Stababstand);
    if (inventarZuUpdaten != null)
    {
      // An entry with the same diameter and spacing is reused, so repeated calls compute each
      // combination once.
      foreach (var (fabew, bereichUeberStoss) in inventarZuUpdaten)
      {
        if (fabew.Dmsr == dmsr
            && fabew.Abstand == abst)
          return bereichUeberStoss.Laenge;
      }
    }
    var erg = Uebergreifungslaenge(iLage, dmsr, (double)abst);
    // New results are appended with their staggered offset so later calls find them.
    inventarZuUpdaten?.Add((new FlaechenbewDaten(dmsr, (double)abst), new Uebergreifungstosslayout<float>(erg, 26, ABaunorm.LaengsabstandZweierVersatzstosse<float>(erg, Stabstosslaengsversatzfaktor))));
    return erg;
  }



  public static int MinStablaenge => 1610;

  /// <summary>
  /// Band offset at both bar ends plus BamTeppich.Bandabstand, e.g. 50 + Bandabstand + 50.
  /// </summary>
  public float ZulMinBamStablaenge() => ZulStabendeBandoffset + BamTeppich.Bandabstand + ZulStabendeBandoffset;
  /// <param name="iLage"></param>
  /// <returns></returns>
  internal int ZulMinStablaenge(int iLage, float stabdmsr, double stababstand)
  {
    var baunorm = BamGlo.Projekt.Baunorm;
    var bew = new FlaechenbewDaten(stabdmsr, stababstand);
    var stb = Stahlbeton(iLage, stabdmsr);
    // Anchorage length from the standard, rounded up to the next integer.
    return (int)baunorm.Verankerungslaenge(bew, stb).CeilingToInt();
  }
  public int ZulMinStablaenge4Grundbew(int iLage)
  {
    var baunorm = BamGlo.Projekt.Baunorm;
    // Same calculation with diameter and spacing taken from the layer's base reinforcement.
    var bew = Grundbew[iLage].Bewehrungsdaten();
    var stb = Stahlbeton(iLage, bew.Dmsr);
    return (int)Zahlen_.Ceiling(baunorm.Verankerungslaenge(bew, stb));
  }
  /// <param name="bfu"><paramref name="bfu"/> Wenn <see langword="null"/>: Default-Kernbewbereich des Bauteils</param>
  /// <returns></returns>
  internal double ZulMaxTeppichbreite(int iLage, Bewehrungsfeld bfu, out Uebergreifungstosslayout<double> stoss
    , bool stabgruppeKoennteAn2EndenUebergreifen = true)
  {
    // Subtracts one lap length for each end that may overlap; with a width of 3000 and a lap of
    // 500 at both ends, 3000 − 2 × 500 = 2000 remains before staggering.
    int mglTeppichUeberlappungen = stabgruppeKoennteAn2EndenUebergreifen ? 2 : 1;
    // The lap length is always calculated here, never taken from a manual setting.
    stoss = new Uebergreifungstosslayout<double>(Uebergreifungslaenge(iLage, default, false, bfu), 26);
    var zul = ZulTeppichbreite - mglTeppichUeberlappungen * stoss.Laenge;
    if (UebergreifungsstoesseVersetzen)
    {
      stoss = stoss with { Stablaengsversatz = stoss.Laenge.LaengsabstandZweierVersatzstosse(Stabstosslaengsversatzfaktor) };
      // With staggered laps, the shift of the second lap zone is subtracted as well.
      zul -= stoss.Uebergreifungszonenverschiebung(1);
    }
    return zul;
  }

  /// <summary>
  /// Abschätzung der minimal möglichen Teppichanzahl im Bereich.
  /// </summary>
  /// <param name="iLage"></param>
  /// <returns></returns>
  public (Anzahl<int> min, Anzahl<int> defTafelmax) MoeglicheMinTeppichanzahlImBereich(int iLage, in Abmessungen<double> bereich
    , double maxTeppichmasse = 1500/*kg*/)
  {
    // Assumes laps at one end only.
    double bandbreiteMatte = ZulMaxTeppichbreite(iLage, default, out var stoss
      , stabgruppeKoennteAn2EndenUebergreifen: false);

    var verteilung = Sollstoss.Verteilungslayout(bereich.Breite, new WertvorzeichenAngabe<double>(stoss.GesamtUebergreifungszonenlaenge(1), Vorzeichen.Positiv), bandbreiteMatte);
    var grundbew = Grundbew[iLage];
    // Bar count in the area: area length divided by the layer spacing.
    var stablaenge = bereich.Laenge / (double)grundbew.Stababstand;
    double kgStahlmasse = Rundstahlmasz.MasseKg(grundbew.Dmsr, bandbreiteMatte);
    double ueblicheBandMatten = maxTeppichmasse / kgStahlmasse;
    // The first value divides the bar count by how many bars fit into maxTeppichmasse at the mass
    // MasseKg returns for this diameter and width, truncated; 40 bars at 750 per carpet gives 0.
    // The second is the number of fields from Sollstoss.Verteilungslayout across the area width.
    return (new Anzahl<int>((int)(stablaenge / ueblicheBandMatten)),
              Anzahl<int>.NewUnchecked(verteilung.Fachanzahl()));
  }
  #endregion Anzeige und Check von Umrissdaten
  #region Lesen (aktuelle Version 12) / Schreiben
  #region Dateilesen
  /// <param name="dateiPfad"></param>
  /// <returns></returns>
  public bool DateiLiesVers10(string dateiPfad, bool ggfCheckPrjNamen = true)
  {
    // Reads the version 10 layout in strict order: marker, skipped string, one concrete outline, a
    // reinforcement outline per layer, holes and overroll holes per layer, scalar settings,
    // per-layer lap data, then the sub-structures. Skipped fields must still be read so the stream
    // position stays right.
    BamGlo.Einsatzmgr.SchreibeLog("D", nameof(BamBauteil), nameof(DateiLiesVers10), "pfad: " + dateiPfad);
    if (!File.Exists(dateiPfad))
    {
      MessageBox.Show(dateiPfad, BamSprache.Uebersetzung(897, "Datei nicht gefunden."));
      BamGlo.Einsatzmgr.SchreibeLog("F", nameof(BamBauteil), nameof(DateiLiesVers10), "Datei existiert nicht " + dateiPfad);
      return false;
    }
    // Set before reading and again after success.
    OrdnerPfad = Path.GetDirectoryName(dateiPfad);
    bool erg;
    BinaryReader binReader = new(File.Open(dateiPfad, FileMode.Open));

    try
    {
      // Later compared with DateiSchreibeKennerBisVers10 to decide whether the closing block
      // exists.
      var kenner = binReader.ReadInt16();
      _ = binReader.ReadString().Trim();
      #region Betonumriss

      var nb = binReader.ReadInt32();
      Polygon GuR = new(nb, 0);
      Betonumrisse = new
      (new BamPolyfamilien<Polygon>
      {
        new BamPolyfamilie<Polygon>(GuR, new(0), new(0))
      });
      // Each node is stored as an Int32 id followed by an Int32 coordinate value.
      for (int j = 0; j < GuR.Knoten.Length; j++)
      {
        var knotenID = binReader.ReadInt32();
        GuR.Knoten[j] = new Punkt(binReader.ReadInt32(), knotenID);
      }
      #endregion
      #region BFUmr

      // Each layer gets a single family whose outer outline is read here.
      for (int i = 1; i < 5; i++)
      {
        Bewehrungsumrisse[i] = new BamPolyfamilien<Bewehrungsfeld>
        {
          new BamPolyfamilie<Bewehrungsfeld>()
        };
        var bfu = Bewehrungsumrisse[i][0];
        bfu.Aussenumriss=Polygon.New<Bewehrungsfeld>(binReader.ReadInt32());
        for (int j = 0; j < bfu.Aussenumriss.Knoten.Length; j++)
        {
          var knotenID = binReader.ReadInt32();
          bfu.Aussenumriss.Knoten[j] = new Punkt(binReader.ReadInt32(), knotenID);
        }
      }
      #endregion BFUmr
      #region  normaleLoecher/Oeffnungen
      for (int i = 1; i < 5; i++)
      {
        // Per layer, concrete holes come first, then reinforcement holes; each hole starts with
        // its node count.
        var countNormalloecher = binReader.ReadInt32();
        var normalloecher = Betonumrisse[i][0].Normalloecher = new(countNormalloecher);

        for (int l = 0; l < countNormalloecher; l++)
        {
          normalloecher.Add(new Polygon(binReader.ReadInt32(), 0));
          for (int j = 0; j < normalloecher[l].Knoten.Length; j++)
          {
            var knotenID = binReader.ReadInt32();
            normalloecher[l].Knoten[j] = new Punkt(binReader.ReadInt32(), knotenID);
          }
        }

        //LoecherBFU:
        countNormalloecher = binReader.ReadInt32();
        var loecherBFU = Bewehrungsumrisse[i][0].Normalloecher = new(countNormalloecher);

        for (int l = 0; l < countNormalloecher; l++)
        {
          loecherBFU.Add(new Polygon(binReader.ReadInt32(), 0));
          for (int j = 0; j < loecherBFU[l].Knoten.Length; j++)
          {
            var knotenID = binReader.ReadInt32();
            loecherBFU[l].Knoten[j] = new Punkt(binReader.ReadInt32(), knotenID);
          }
        }
      }
      #endregion Loecher
      #region  UERollLoecher
      // Overroll holes follow the same pattern: concrete first, then reinforcement, per layer.
      for (int i = 1; i < 5; i++)
      {
        var countUeberrollloecher = binReader.ReadInt32();
        var ueberrollloecher = Betonumrisse[i][0].Ueberrollloecher = new(countUeberrollloecher);

        for (int j = 0; j < countUeberrollloecher; j++)
        {
          ueberrollloecher.Add(new Polygon(binReader.ReadInt32(), 0));
          for (int j1 = 0; j1 < ueberrollloecher[j].Knoten.Length; j1++)
          {
            var knotenID = binReader.ReadInt32();
            ueberrollloecher[j].Knoten[j1] = new Punkt(binReader.ReadInt32(), knotenID);
          }
        }

        //BFU
        countUeberrollloecher = binReader.ReadInt32();
        var ueberrollloecherBFU = Bewehrungsumrisse[i][0].Ueberrollloecher = new(countUeberrollloecher);
        for (int j = 0; j < countUeberrollloecher; j++)
        {
          ueberrollloecherBFU.Add(new Polygon(binReader.ReadInt32(), 0));
          for (int j1 = 0; j1 < ueberrollloecherBFU[j].Knoten.Length; j1++)
          {
            var knotenID = binReader.ReadInt32();
            ueberrollloecherBFU[j].Knoten[j1] = new Punkt(binReader.ReadInt32(), knotenID);
          }
        }
      }
      #endregion UERollLoecher
      _ = binReader.ReadInt32();

      _ = binReader.ReadBoolean();
      Co = binReader.ReadSingle();
      Cu = binReader.ReadSingle();
      ZulStabendeBandoffset = binReader.ReadSingle();
      Stabstosslaengsversatzfaktor = binReader.ReadSingle();
      _ = binReader.ReadBoolean();
      _ = binReader.ReadString().Trim();
      _ = binReader.ReadInt32();
      _ = binReader.ReadInt32();
      Hauptbewehrung = (Bewehrungsquellen)binReader.ReadInt16();
      Fck = binReader.ReadSingle();
      Fyk = binReader.ReadSingle();
      // Kept aside and used only if the legacy block leaves Dicke at zero.
      var plattendicke = binReader.ReadInt32();
      _ = binReader.ReadByte();
      ZulTeppichbreite = binReader.ReadInt32();
      _ = binReader.ReadString().Trim();
      ZulTeppichmasse = binReader.ReadDouble();
      ZulRollenmasseProMlen = binReader.ReadSingle();
      NormIndex = (Norm)binReader.ReadInt16();
      BewFUmrRandabstand = binReader.ReadInt32();
      Stahldichte = binReader.ReadSingle();
      Stockwerk = binReader.ReadString().Trim();
      UebergreifungsstoesseVersetzen = binReader.ReadBoolean();

      // Five slots so that the index equals the layer number; slot 0 stays unused.
      bool[] ganzaussen = new bool[5];
      bool[] stosslaengeKenner = new bool[5];
      bool[] reserveBool1 = new bool[5];
      bool[] reserveBool2 = new bool[5];
      int[] stosslaenge = new int[5];
      int[] reserveInt = new int[5];

      for (int i = 1; i <= 4; i++)
      {
        ganzaussen[i] = binReader.ReadBoolean();
        stosslaenge[i] = binReader.ReadInt32();
        stosslaengeKenner[i] = binReader.ReadBoolean();
        reserveBool1[i] = binReader.ReadBoolean();
        reserveInt[i] = binReader.ReadInt32();
        reserveBool2[i] = binReader.ReadBoolean();
      }

      #region LESEN
      NGB = new BamNGB(binReader, DateiSchreibeKennerBisVers10);
      // Grundbew must exist before the per-layer flags read above are applied to it.
      Grundbew = new BamGrundbewehrungen(binReader, 10f);

      BamLageGrundbewParams gb;
      BamLageGrundbewParams gbLfdn = null;
      for (int i = 1; i <= 4; i++)
      {
        gb = Grundbew[i];
        // gbLfdn is carried by reference from one layer to the next.
        gb.SetGanzaussen(ganzaussen[i], ref gbLfdn);
        gb.Stosslaenge = new Zahlwertangabe<float>(stosslaenge[i], stosslaengeKenner[i]);
      }
      Stoesse = new BamSollstoss(binReader, DateiSchreibeKennerBisVers10);

      // Static reader for the closing legacy block of this format.
      DateiLiesVers10(this, binReader);

      // Rounded to two decimals, so a tiny non-zero value also counts as missing.
      if (Math.Round(Dicke, 2) == 0)
        Dicke = plattendicke;
      // Only these files hold TGR, the plate inclination and two vectors; the vectors and two
      // further fields are read and discarded.
      if (kenner == DateiSchreibeKennerBisVers10 || kenner > 9)
      {
        TGR = new BamTGR(binReader, DateiSchreibeKennerBisVers10);
        Plattenwinkel_Grad = new Ebenenneigung<float>(binReader.ReadSingle()
                               , binReader.ReadSingle()
                               , 0
                               , binReader.ReadBoolean());
        _ = binReader.ReadBoolean();
        _ = binReader.ReadInt16();

        _ = new Einheitsvektor3D(binReader.ReadSingle()
          , binReader.ReadSingle()
          , binReader.ReadSingle());
        _ = new Einheitsvektor3D(binReader.ReadSingle()
        , binReader.ReadSingle()
        , binReader.ReadSingle());
      }
      // A project name mismatch only produces a warning; loading continues.
      if (ggfCheckPrjNamen && BamGlo.Projekt != null)
        ProjektnamenVergleichenOK(true, $"{nameof(DateiLiesVers10)}: {BamSprache.Uebersetzung(688, Zeichenfolge.Empty)}");
      #endregion LESEN

      binReader.Close();
      erg = true;
      OrdnerPfad = Path.GetDirectoryName(dateiPfad);

    }
    catch (Exception ex)
    {
      BamGlo.Einsatzmgr.SchreibeLog("F", nameof(BamBauteil), nameof(DateiLiesVers10), ex.Message + " " + dateiPfad);

      // On any error the message is shown, the reader closed and false returned; OrdnerPfad keeps
      // the value set before reading.
      MessageBox.Show(dateiPfad + Environment.NewLine + ex.Message,
        $"{nameof(DateiLiesVers10)}: {BamSprache.Uebersetzung(688)}", default, MessageBoxIcon.Error);
      binReader.Close();
      return false;
    }

    return erg;
  }

  /// <param name="dateipfad"></param>
  /// <param name="ggfCheckPrjNamen"></param>
  /// <returns></returns>
  public bool Dateilesen(string dateipfad, bool ggfCheckPrjNamen = true)
  {
    #region Lokale Funktionen
    // Reads the legacy block of the version 12 layout in the same order the local writer in
    // Dateischreiben uses; the string after Massstab is the stored Bez and is discarded, and Dicke
    // is restored here.
    bool DateiLiesEhemaligesBamBauteils(BinaryReader laufenderBinReader)
    {
      NGB_UebererforderlichHinausverlaengern = laufenderBinReader.ReadBoolean();
      Vollname = laufenderBinReader.ReadString().Trim();
      Betonbez = laufenderBinReader.ReadString().Trim();
      Glaetten = laufenderBinReader.ReadBoolean();
      HkoteOK = laufenderBinReader.ReadDouble();
      Massstab = laufenderBinReader.ReadSingle();
      _ = laufenderBinReader.ReadString().Trim();
      Planungsart = laufenderBinReader.ReadByte();
      MoeglichstMaxTeppichbreite = laufenderBinReader.ReadBoolean();
      Projektvollname = laufenderBinReader.ReadString().Trim();
      Projektbez = laufenderBinReader.ReadString().Trim();
      Dicke = laufenderBinReader.ReadSingle();

      for (int i = 1; i < 5; i++)
        Revisionsstand[i] = new(laufenderBinReader.ReadString().Trim(), string.Empty);

      Typ = BinaryWriterReader.ReadMelmerenTyp(laufenderBinReader);
      Bearbeiter = laufenderBinReader.ReadString().Trim();
      return true;
    }
    #endregion Lokale Funktionen
    if (!File.Exists(dateipfad))
    {
      MessageBox.Show(dateipfad, BamSprache.Uebersetzung(897, "Datei nicht gefunden."));
      BamGlo.Einsatzmgr.SchreibeLog("F", nameof(BamBauteil), nameof(Dateilesen), "Datei existiert nicht " + dateipfad);
      return false;
    }
    OrdnerPfad = Path.GetDirectoryName(dateipfad);

    bool erg;
    BinaryReader laufenderBinReader = new(File.Open(dateipfad, FileMode.Open));
    try
    {
      // The leading single is the file version; below 12 the file is closed and handed to
      // DateiLiesVers11, which in turn passes versions below 11 to DateiLiesVers10.
      var dateiVersion = laufenderBinReader.ReadSingle();
      ZuletztgeleseneDateiVersion = dateiVersion;
      if (dateiVersion < 12)
      {
        laufenderBinReader.Close();
        return DateiLiesVers11(dateipfad, ggfCheckPrjNamen);
      }
      // Save time written by Dateischreiben; not used when reading.
      _ = laufenderBinReader.ReadDouble();
      // All concrete layers come before all reinforcement layers, as in the writer.
      for (int i = 1; i < 5; i++)
        Betonumrisse[i] = BinaryWriterReader.Polygamien<Polygon>(laufenderBinReader, dateiVersion);
      for (int i = 1; i < 5; i++)
        Bewehrungsumrisse[i] = BinaryWriterReader.Polygamien<Bewehrungsfeld>(laufenderBinReader, dateiVersion);

      WandquerstaebeInLaengsstossbereicheNBB = laufenderBinReader.ReadBoolean();

      Co = laufenderBinReader.ReadSingle();
      Cu = laufenderBinReader.ReadSingle();
      ZulStabendeBandoffset = laufenderBinReader.ReadSingle();
      Stabstosslaengsversatzfaktor = laufenderBinReader.ReadSingle();
      FuehrendeNullenFuerTeppichLfdnr = laufenderBinReader.ReadByte();
      Hauptbewehrung = (Bewehrungsquellen)laufenderBinReader.ReadInt16();
      Fck = laufenderBinReader.ReadSingle();
      Fyk = laufenderBinReader.ReadSingle();
      // Slot written from Bauteildicke; Dicke is restored later from the legacy block.
      laufenderBinReader.ReadSingle();
      BewFUmrRandabstandIsBetondeckungZumRand = laufenderBinReader.ReadBoolean();
      ZulTeppichbreite = laufenderBinReader.ReadSingle();
      ZulTeppichmasse = laufenderBinReader.ReadDouble();
      ZulRollenmasseProMlen = laufenderBinReader.ReadSingle();
      NormIndex = BinaryWriterReader.ReadNorm(laufenderBinReader);
      BewFUmrRandabstand = laufenderBinReader.ReadSingle();
      Stahldichte = laufenderBinReader.ReadSingle();
      Stockwerk = laufenderBinReader.ReadString().Trim();
      UebergreifungsstoesseVersetzen = laufenderBinReader.ReadBoolean();

      #region LESEN

      NGB = new BamNGB(laufenderBinReader, dateiVersion);
      Grundbew = new BamGrundbewehrungen(laufenderBinReader, dateiVersion);
      Stoesse = new BamSollstoss(laufenderBinReader, dateiVersion);

      DateiLiesEhemaligesBamBauteils(laufenderBinReader);
      TGR = new BamTGR(laufenderBinReader, dateiVersion);

      Plattenwinkel_Grad = BinaryWriterReader.Ebenenneigung(laufenderBinReader);
      XAchseninklination = laufenderBinReader.ReadSingle();

        // Layer labels and the prefix flag exist only from version 12.18; older files keep the
        // defaults.
        if (dateiVersion >= 12.18f)
        {            
            for (int i = 1; i < 5; i++)
                BenutzerEinbaubezeichnungen[i] = BinaryWriterReader.ReadZeichenfolge(laufenderBinReader);
            BenutzerEinbaubezeichnungIsPraefix = laufenderBinReader.ReadBoolean();
        }

      // The closing values are read to reach the end of the record and then discarded.
      _ = new Einheitsvektor3D(laufenderBinReader.ReadSingle()
        , laufenderBinReader.ReadSingle()
        , 0);
      _ = new Einheitsvektor3D(laufenderBinReader.ReadSingle()
        , laufenderBinReader.ReadSingle()
        , laufenderBinReader.ReadSingle());

      #endregion LESEN
      if (ggfCheckPrjNamen && BamGlo.Projekt != null)
        ProjektnamenVergleichenOK(true, $"{nameof(Dateilesen)}: {BamSprache.Uebersetzung(23, "Projektbezeichnung")}/{BamSprache.Uebersetzung(474, "Bauteilbezeichnung")}");
      laufenderBinReader.Close();
      erg = true;
      OrdnerPfad = Path.GetDirectoryName(dateipfad);

    }
    catch (Exception ex)
    {      
      BamGlo.Einsatzmgr.SchreibeLog("F", nameof(BamBauteil), nameof(Dateilesen), ex.Message + " " + dateipfad);
      MessageBox.Show(dateipfad + Environment.NewLine + ex.Message,
        $"{nameof(Dateilesen)}: {BamSprache.Uebersetzung(688, Zeichenfolge.Empty)}", default, MessageBoxIcon.Error);
      laufenderBinReader.Close();
      // Any read error in the version 12 layout is retried as a version 10 file after the message
      // is shown.
      return this.DateiLiesVers10(dateipfad, ggfCheckPrjNamen);
    }
    return erg;
  }

  /// <param name="dateiPfad"></param>
  /// <param name="ggfCheckPrjNamen"></param>
  /// <returns></returns>
  public bool DateiLiesVers11(string dateiPfad, bool ggfCheckPrjNamen = true)
  {
    // Version 11 stores one concrete outline for all layers and one reinforcement outline per
    // layer as node lists, then per layer concrete and reinforcement holes alternately through
    // Polygons11.
    if (!File.Exists(dateiPfad))
    {
      MessageBox.Show(dateiPfad, BamSprache.Uebersetzung(897, "Datei nicht gefunden."));
      BamGlo.Einsatzmgr.SchreibeLog("F", nameof(BamBauteil), nameof(Dateilesen), "Datei existiert nicht " + dateiPfad);
      return false;
    }
    OrdnerPfad = Path.GetDirectoryName(dateiPfad);

    bool erg;
    BinaryReader laufenderBinReader = new(File.Open(dateiPfad, FileMode.Open));
    try
    {
      var dateiVersion = laufenderBinReader.ReadSingle();
      // Versions below 11 are handed to the version 10 reader.
      if (dateiVersion < 11)
      {
        laufenderBinReader.Close();
        return DateiLiesVers10(dateiPfad, ggfCheckPrjNamen);
      }
      _ = laufenderBinReader.ReadDouble();

      Polygon gesamtumnr = new(BinaryWriterReader.Knoten(laufenderBinReader));
      // The concrete outline is wrapped in a single family list passed to the Lagen constructor;
      // the hole lists below are then assigned to Betonumrisse[i][0] for each layer.
      Betonumrisse = new(new BamPolyfamilien<Polygon> { new BamPolyfamilie<Polygon>(gesamtumnr, null, null) });

      for (int i = 1; i < 5; i++)
        Bewehrungsumrisse[i] = new BamPolyfamilien<Bewehrungsfeld> { new BamPolyfamilie<Bewehrungsfeld>(new Bewehrungsfeld(0, default, 0, BinaryWriterReader.Knoten(laufenderBinReader)), null, null) };
      for (int i = 1; i < 5; i++)
      {
        Betonumrisse[i][0].Normalloecher = BinaryWriterReader.Polygons11(laufenderBinReader);
        Bewehrungsumrisse[i][0].Normalloecher = BinaryWriterReader.Polygons11(laufenderBinReader);
      }
      for (int i = 1; i < 5; i++)
      {
        Betonumrisse[i][0].Ueberrollloecher = BinaryWriterReader.Polygons11(laufenderBinReader);
        Bewehrungsumrisse[i][0].Ueberrollloecher = BinaryWriterReader.Polygons11(laufenderBinReader);
      }

      _ = laufenderBinReader.ReadBoolean();

      Co = laufenderBinReader.ReadSingle();
      Cu = laufenderBinReader.ReadSingle();
      ZulStabendeBandoffset = laufenderBinReader.ReadSingle();
      Stabstosslaengsversatzfaktor = laufenderBinReader.ReadSingle();
      _ = laufenderBinReader.ReadBoolean();
      Hauptbewehrung = (Bewehrungsquellen)laufenderBinReader.ReadInt16();
      Fck = laufenderBinReader.ReadSingle();
      Fyk = laufenderBinReader.ReadSingle();
      _ = laufenderBinReader.ReadSingle();
      // Slots that later formats fill with leading zeros and thickness are skipped here.
      _ = laufenderBinReader.ReadByte();
      ZulTeppichbreite = laufenderBinReader.ReadSingle();
      ZulTeppichmasse = laufenderBinReader.ReadDouble();
      ZulRollenmasseProMlen = laufenderBinReader.ReadSingle();
      NormIndex = BinaryWriterReader.ReadNorm(laufenderBinReader);
      BewFUmrRandabstand = laufenderBinReader.ReadSingle();
      Stahldichte = laufenderBinReader.ReadSingle();
      Stockwerk = laufenderBinReader.ReadString().Trim();
      UebergreifungsstoesseVersetzen = laufenderBinReader.ReadBoolean();

      #region LESEN

      NGB = new BamNGB(laufenderBinReader, dateiVersion);
      Grundbew = new BamGrundbewehrungen(laufenderBinReader, dateiVersion);
      Stoesse = new BamSollstoss(laufenderBinReader, dateiVersion);

      // dateiVersion here is at least 11, so the static reader uses its version 11 branch.
      DateiLiesVers11(this, laufenderBinReader, dateiVersion);
      TGR = new BamTGR(laufenderBinReader, dateiVersion);

      Plattenwinkel_Grad = BinaryWriterReader.EbenenneigungVers11(laufenderBinReader);

      _ = new Einheitsvektor3D(laufenderBinReader.ReadSingle()
        , laufenderBinReader.ReadSingle()
        , laufenderBinReader.ReadSingle());
      _ = new Einheitsvektor3D(laufenderBinReader.ReadSingle()
        , laufenderBinReader.ReadSingle()
        , laufenderBinReader.ReadSingle());

      #endregion LESEN
      if (ggfCheckPrjNamen && BamGlo.Projekt != null)
        ProjektnamenVergleichenOK(true, $"{nameof(Dateilesen)}: {BamSprache.Uebersetzung(688, Zeichenfolge.Empty)}");

      laufenderBinReader.Close();
      erg = true;
      OrdnerPfad = Path.GetDirectoryName(dateiPfad);
    }
    catch (Exception ex)
    {
      BamGlo.Einsatzmgr.SchreibeLog("F", nameof(BamBauteil), nameof(Dateilesen), ex.Message + " " + dateiPfad);
      MessageBox.Show(dateiPfad + Environment.NewLine + ex.Message,
        $"{nameof(Dateilesen)}: {BamSprache.Uebersetzung(688, Zeichenfolge.Empty)}", default, MessageBoxIcon.Error);
      laufenderBinReader.Close();
      // As in Dateilesen, a read error is retried as a version 10 file.
      return this.DateiLiesVers10(dateiPfad, ggfCheckPrjNamen);
    }

    return erg;
  }

  private bool ProjektnamenVergleichenOK(bool melden = true, string meldungTitel = "")
  {
    // Both the short and the full project name must match the global project; on a mismatch an
    // optional warning lists both pairs, and false is returned.
    if (Projektbez != BamGlo.Projekt.Bez || Projektvollname != BamGlo.Projekt.Vollname)
    {
      if (melden)
      {
        var langname = BamSprache.Uebersetzung(333);
        var dateiseitigerName = BamSprache.Uebersetzung(28) + '.' + langname;
        MessageBox.Show(dateiseitigerName + " ≠ " + langname + Environment.NewLine +
                        dateiseitigerName + ": " + Projektbez + '/' + Projektvollname + Environment.NewLine +
                        langname + ": " + BamGlo.Projekt.Bez + '/' + BamGlo.Projekt.Vollname,
                        meldungTitel, default, MessageBoxIcon.Warning);
      }
      return false;
    }
    return true;
  }

  #endregion Dateilesen
  #region Dateischreiben
  /// <param name="dateipfad">falls <see langword="null"/> oder leer: <see cref="Dateipfad"/></param>
  /// <returns></returns>
  public bool Dateischreiben(string dateipfad)
  {
    #region Lokale Funktionen
    // Writes the legacy block; any exception is logged and reported as false, which makes
    // Dateischreiben stop.
    bool DateiSchreibeEhemaligesBamBauteils(BinaryWriter binWriter)
    {
      try
      {
        binWriter.Write(NGB_UebererforderlichHinausverlaengern);
        binWriter.Write(Vollname);
        binWriter.Write(String_.GetEmptyIfNull(Betonbez));
        binWriter.Write(Glaetten);
        binWriter.Write(HkoteOK);
        binWriter.Write(Massstab);
        // Written as the storey name; readers skip this string.
        binWriter.Write(String_.GetEmptyIfNull(Bez));
        binWriter.Write(Planungsart);
        binWriter.Write(MoeglichstMaxTeppichbreite);
        binWriter.Write(Projektvollname);
        binWriter.Write(Projektbez);
        binWriter.Write(Dicke);
        for (int i = 1; i < 5; i++)
          binWriter.Write(Revisionsstand[i].Kenner);
        BinaryWriterReader.Write(binWriter, Typ);
        binWriter.Write(Bearbeiter);
      }
      catch (Exception ex)
      {
        BamGlo.Einsatzmgr.SchreibeLog("F", nameof(BamBauteil), nameof(Dateischreiben), ex.Message);
        return false;
      }
      return true;
    }
    #endregion Lokale Funktionen
    // An empty or null path falls back to Dateipfad().
    if (String_.IsNullOrEmpty(dateipfad))
      dateipfad = Dateipfad();
    // FileMode.Create replaces an existing file.
    BinaryWriter binWriter = new(new FileStream(dateipfad, FileMode.Create));
    try
    {
      OrdnerPfad = Path.GetDirectoryName(dateipfad);
      // From here on, field order must match Dateilesen exactly; the leading version is what the
      // reader checks against 12 and 12.18.
      BinaryWriterReader.Write(binWriter, Builddaten.LibraryVersion);
      binWriter.Write(DateTime.Now.ToOADate());
      for (int i = 1; i < 5; i++)
        BinaryWriterReader.Write(binWriter, Betonumrisse[i]);
      for (int i = 1; i < 5; i++)
        BinaryWriterReader.Write(binWriter, Bewehrungsumrisse[i]);

      #region Eigenschaften
      binWriter.Write(WandquerstaebeInLaengsstossbereicheNBB);

      binWriter.Write(Co);
      binWriter.Write(Cu);
      binWriter.Write(ZulStabendeBandoffset);
      binWriter.Write(Stabstosslaengsversatzfaktor);
      binWriter.Write(FuehrendeNullenFuerTeppichLfdnr);
      binWriter.Write((short)Hauptbewehrung);
      binWriter.Write(Fck);
      binWriter.Write(Fyk);
      // Read back and discarded; the reader restores Dicke from the legacy block.
      binWriter.Write(Bauteildicke);
      binWriter.Write(BewFUmrRandabstandIsBetondeckungZumRand);
      binWriter.Write(ZulTeppichbreite);
      binWriter.Write(ZulTeppichmasse);
      binWriter.Write(ZulRollenmasseProMlen);
      BinaryWriterReader.Write(binWriter, NormIndex);
      binWriter.Write(BewFUmrRandabstand);
      binWriter.Write(Stahldichte);
      binWriter.Write(String_.GetEmptyIfNull(Stockwerk));
      binWriter.Write(UebergreifungsstoesseVersetzen);

      NGB.Dateischreiben(binWriter);

      Grundbew.DateiSchreibe(binWriter);

      // If the joint data or the legacy block fail, the writer is closed and false is returned.
      if (!Stoesse.DateiSchreibe(binWriter) || !DateiSchreibeEhemaligesBamBauteils(binWriter))
      {
        binWriter.Close();
        return false;
      }

      TGR.Dateischreiben(binWriter);

      BinaryWriterReader.Write(binWriter, Plattenwinkel_Grad);
      binWriter.Write(XAchseninklination);
      // Always written, but read back only from version 12.18 on.
      for (int i = 1; i < 5; i++)
        BinaryWriterReader.Write(binWriter, BenutzerEinbaubezeichnungen[i]);
      binWriter.Write(BenutzerEinbaubezeichnungIsPraefix);

      //Leer:
      binWriter.Write(float.E);
      binWriter.Write(float.E);
      BinaryWriterReader.Write(binWriter, default(Einheitsvektor3D));
      #endregion Eigenschaften

      binWriter.Close();
      return true;
    }
    catch (Exception ex)
    {
      // Any other error shows a message, is logged, closes the writer and returns false.
      MessageBox.Show("BamBauteil Dateischreiben" + Environment.NewLine + ex.Message);
      BamGlo.Einsatzmgr.SchreibeLog("F", nameof(BamBauteil), nameof(Dateischreiben), ex.Message);
      binWriter.Close();
      return false;
    }
  }

  #endregion Dateischreiben
  #endregion Lesen (aktuelle Version 12) / Schreiben
  #region Schräge Teppichverlegung

  /// <summary>
  /// True only for non-walls on top layers when Grundbew.RuettelgasseOben exceeds 50.
  /// </summary>
  internal bool RuettelgassePruefen(int iLage) => !Enum_.HasFlag_(Typ, MelmerenArten.Wall)
                                                    && BamLage.IsOben(iLage)
                                                    && Grundbew.RuettelgasseOben > 50;
  #endregion Schräge Teppichverlegung

  #region Validieren

  public Aufgabenbericht Plattendicke() => Plattendicke(Dicke);
  /// <summary>
  /// Validates a thickness against both covers and all layer diameters; for walls the global
  /// component's RuettelgasseOben is included, otherwise 0.
  /// </summary>
  public Aufgabenbericht Plattendicke(float dicke)
    => Validierung.Plattendicke(new(dicke, (Co, Cu))
            , Grundbew.LagenStabdmsrn()
            , BamGlo.Bauteil.Typ == MelmerenArten.Wall ? BamGlo.Bauteil.Grundbew.RuettelgasseOben : 0);

  public List<Aufgabenbericht> ValidateEingaben(Hauptrichtung plattenzerlegungsstabricht)
  {
    List<Aufgabenbericht> sammel = new();
    // Shared limits are checked only with layer 1, so they appear once in the result.
    for (int i = 1; i < 5; i++)
      sammel.AddRange(ValidateEingaben(i, plattenzerlegungsstabricht, i == 1));
    return sammel;
  }
  /// <param name="checkGemeinDatenAllerLagen"><c>true</c> für die erste Lage</param>
  public List<Aufgabenbericht> ValidateEingaben(int iLage, Hauptrichtung plattenzerlegungsstabricht
    , bool checkGemeinDatenAllerLagen = true)
  {
    // Capacity 7 covers three per-layer checks plus four shared ones. Only reports accepted by
    // Aufgabenbericht.IsProblematisch are added; on an exception the message is shown and whatever
    // was collected is returned.
    var sammel = new List<Aufgabenbericht>(checkGemeinDatenAllerLagen ? 7 : 3);
    try
    {
      CollectionExts.Add(sammel, Grundbew.ValidateAbstand(iLage), Aufgabenbericht.IsProblematisch);
      if (Stabfelder[iLage] != null)
        CollectionExts.Add(sammel, Stabfelder[iLage].ValidateAbstand(plattenzerlegungsstabricht, false), Aufgabenbericht.IsProblematisch);
      // Only a manually set lap length is validated; a calculated one is not.
      if (!Grundbew[iLage].Stosslaenge.NachBerechnung)
        CollectionExts.Add(sammel, Validierung.Uebergreifungslaenge(iLage, Grundbew[iLage].Stosslaenge.Wert), Aufgabenbericht.IsProblematisch);

      if (checkGemeinDatenAllerLagen)
      {
        CollectionExts.Add(sammel, Validierung.Stablaenge(ZulTeppichbreite), Aufgabenbericht.IsProblematisch);
        CollectionExts.Add(sammel, Validierung.Teppichmasse(ZulTeppichmasse), Aufgabenbericht.IsProblematisch);
        CollectionExts.Add(sammel, Validierung.RollenLineareDichte(ZulRollenmasseProMlen), Aufgabenbericht.IsProblematisch);
        CollectionExts.Add(sammel, Validierung.BandoffsetVomStabende(ZulStabendeBandoffset), Aufgabenbericht.IsProblematisch);
      }

      return sammel;
    }
    catch (Exception ex)
    {
      MessageBox.Show(ex.Message, nameof(ValidateEingaben), default, MessageBoxIcon.Error);
      return sammel;
    }
  }
  #endregion Validieren
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
  public static float LagenhoeheInPlatte(byte einbaulageindex, PlattenbezogenesMasz<float, float> mitBezugsbetondeckung
    , float stabdmsr, float stabdmsrQuerricht, out float statischeHoehe)
  {
    // Bar centre is the reference cover plus half the diameter, plus the cross diameter for inner
    // layers. With cover 35, diameter 10 and cross diameter 12: 35 + 5 + 12 = 52; thickness 200
    // gives an effective depth of 148. A top layer returns 148, the others 52.
    float bez_stabmitte = mitBezugsbetondeckung.Bezugsmasz + stabdmsr * 0.5f;
    if (BamLage.IsInnen(einbaulageindex))
      bez_stabmitte += stabdmsrQuerricht;
    statischeHoehe = mitBezugsbetondeckung.Dicke - bez_stabmitte;
    return BamLage.Einbau.IsOben(einbaulageindex) ? statischeHoehe : bez_stabmitte;
  }
  public static float LagenhoeheInPlatte((int iLage, bool ganzaussen) lage, PlattenbezogenesMasz<float, float> mitBezugsbetondeckung
    , float stabdmsr, float stabdmsrQuerricht)
  {
    return LagenhoeheInPlatte(
          BamLage.Einbau.Index(lage.iLage,
                          lage.ganzaussen),
            mitBezugsbetondeckung, stabdmsr, stabdmsrQuerricht, out _);
  }
  /// <summary>
  /// Alle Lagebestimmende Eigenschaften sind hier verwendet.
  /// </summary>
  /// <param name="iLage"></param>
  /// <returns></returns>
  public float LagenhoeheInPlatte(int iLage, out float betondeckung, out float statischeHoehe)
    => Grundbew.LagenhoeheInPlatte(iLage
            , new(Bauteildicke, betondeckung = Betondeckung(iLage)), out statischeHoehe);

  public double LagenhoeheGrundBew(int iLage, bool ggfGetVordefiniert = true, bool mitBauteilKoteOK = true)
    => LagenhoeheGrundbew(iLage, ggfGetVordefiniert, mitBauteilKoteOK).Wert;

  public Zahlwertangabe<double> LagenhoeheGrundbew(int iLage, bool ggfGetVordefiniert = true, bool mitBauteilKoteOK = true)
  {
    // Without a usable predefined height, the result is HkoteOK (times mitBauteilKoteOK as a
    // number) minus the gap between the global component's thickness and the layer height, flagged
    // as calculated; e.g. thickness 200 and layer height 148 give HkoteOK − 52.
    if (!ggfGetVordefiniert || double.IsNaN(Grundbew[iLage].Hoehe))
      return new(true, HkoteOK * mitBauteilKoteOK.ToBinaryNum() - (BamGlo.Bauteil.Bauteildicke - LagenhoeheInPlatte(iLage, out _, out _)));
    else return new(false, Grundbew[iLage].Hoehe);
  }
  public Ebenenneigung<float> Ebenendaten(int iLage, out double hoehe_, bool ohneAufebenenDrehung = false)
  {
    // A wall with an invalid or default inclination gets the standard wall inclination.
    Ebenenneigung<float> erg = ohneAufebenenDrehung ? Plattenwinkel_Grad.OhneAufebenenDrehung() : Plattenwinkel_Grad;
    bool ungueltigAktivGgfKorrigieren = erg.IsUngueltig() || erg == default;
    if (Enum_.HasFlag_(Typ, MelmerenArten.Wall) && ungueltigAktivGgfKorrigieren)
    {
      erg = Ebenenneigung<float>.Standardwand(true);
      ungueltigAktivGgfKorrigieren = false;
    }
    // While the inclination stays invalid, the component's top level is folded into the
    // calculation; otherwise a calculated height gets HkoteOK added afterwards, so either route
    // includes it once. A predefined layer height is returned unchanged.
    var erg2 = LagenhoeheGrundbew(iLage, ggfGetVordefiniert: true , ungueltigAktivGgfKorrigieren);
    if (erg2.NachBerechnung && !ungueltigAktivGgfKorrigieren)
      erg2 += HkoteOK;
    hoehe_ = erg2.Wert;
    return erg;
  }
  #region Bewehrungfolder-Management
  public bool AlleTeppicheLoeschen()
  {
    int iLage = 0;
    try
    {
      // The first layer whose deletion returns an exception is logged and ends the loop, and true
      // is still returned; false comes only from an exception that escapes, logged with the layer
      // reached.
      for (iLage = 1; iLage < 5; iLage++)
      {
        if (this.BamBewehrungbundelndateienInLagenordnerstrukturLoeschen(iLage) != null)
        {
          BamGlo.Einsatzmgr.SchreibeLog("F", nameof(BamBauteil), nameof(AlleTeppicheLoeschen), " Lage" + iLage + " nicht erfolgreich");
          break;
        }
      }
      return true;
    }
    catch (Exception ex)
    {
      BamGlo.Einsatzmgr.SchreibeLog("F", nameof(BamBauteil), nameof(AlleTeppicheLoeschen), ex.Message + " Lage" + iLage);
    }
    return false;
  }

  /// <param name="iLage">BamLageN</param>
  /// <returns></returns>
  public System.Exception BamBewehrungbundelndateienInLagenordnerstrukturLoeschen(int iLage, bool ausnahmeMelden = true, bool auchBamStabfelder = false)
  {
    var lagenordnerpfad = Lagenordnerpfad(iLage);
    // Each step runs only if the previous one returned no exception: bundle files, then optionally
    // *.mnt files, then *.tec in TEC and *.pxml in PXML.
    var ausnahme = SystempfadMgr.DeleteFilesChSV(lagenordnerpfad, Dateiendungen.SuchmusterBamBewehrungbundeln);
    if (auchBamStabfelder && ausnahme == null)
      ausnahme = SystempfadMgr.DeleteFilesChSV(lagenordnerpfad, $"*{Path.GetExtension("Mono.mnt")}");
    if (ausnahme == null)
      ausnahme = SystempfadMgr.DeleteFilesChSV(SystempfadMgr.Combine(lagenordnerpfad, "TEC"),
                                                "*.tec");
    if (ausnahme == null)
      ausnahme = SystempfadMgr.DeleteFilesChSV(SystempfadMgr.Combine(lagenordnerpfad, "PXML"),
                                                "*.pxml");

    // The first exception is shown when requested and returned either way; null means every step
    // succeeded.
    if (ausnahme is not null and var ex && ausnahmeMelden)
      MsgBox.InformError(ex, nameof(BamBewehrungbundelndateienInLagenordnerstrukturLoeschen));
    return ausnahme;
  }
  /// <param name="iLage">BamLage </param>
  public static BamTeppich[] TeppicheLaden(int iLage)
  {
    // Loads one BamTeppich per matching file in the global component's layer folder; a missing
    // folder gives an empty array.
    BamTeppich[] erg = new BamTeppich[TeppichCount(iLage, out var btFiles)];
    for (int i = 0; i < erg.Length; i++)
      erg[i] = new BamTeppich(btFiles[i].FullName);
    return erg;
  }
  /// <param name="iLage">BamLage </param>
  public static int TeppichCount(int iLage, out FileInfo[] btFiles)
  {
    var lagenordnerpfad = BamGlo.Bauteil.Lagenordnerpfad(iLage);

    btFiles = null;
    // btFiles stays null when the folder does not exist.
    if (!Directory.Exists(lagenordnerpfad))
      return 0;

    var di = new DirectoryInfo(lagenordnerpfad);
    btFiles = di.GetFiles(BamTeppich.DateiSuchmuster);
    return btFiles is null ? 0 : btFiles.Length;
  }

  #endregion Bewehrungfolder-Management

  #region Einbaulagenbezeichnung
  /// <summary>
  /// Wraps the installation order with OffsetAufLageneinbaureihenfolge before handing it to the
  /// interface's label logic.
  /// </summary>
  public string EinbauLagenbezeichnung_(byte lageEinbaureihenfolge, (Lagen<Zeichenfolge> einbauLgbzWerte, bool konkatinatOderSchrpn) quelloption)
    => ((IBauteildaten)this).EinbauLagenbezeichnung(new Bewehrungslage<byte>((LaufendeNr<byte>)lageEinbaureihenfolge, OffsetAufLageneinbaureihenfolge), quelloption);

  public string EinbauLagenbezeichnungSelektion(byte lageEinbaureihenfolge, (Lagen<Zeichenfolge> einbauLgbzWerte, bool konkatinatOderSchrpn) quelloption, out Bool3states IsPraefix, bool defaultreturnToString = false)
    => ((IBauteildaten)this).EinbauLagenbezeichnungSelektieren(new Bewehrungslage<byte>((LaufendeNr<byte>)lageEinbaureihenfolge, OffsetAufLageneinbaureihenfolge), quelloption, out IsPraefix, defaultreturnToString, Bool.No);
  #endregion Einbaulagenbezeichnung

  #region Lesen alter Versionen
  internal static bool DateiLiesVers11(BamBauteil bauteil, BinaryReader laufenderBr, float kennerOrVersionAusDatei)
  {
    // The version 10 marker sends the stream to the version 10 layout.
    if (kennerOrVersionAusDatei == DateiSchreibeKennerBisVers10)
      return DateiLiesVers10(bauteil, laufenderBr);
    bauteil.NGB_UebererforderlichHinausverlaengern = laufenderBr.ReadBoolean();
    bauteil.Vollname = laufenderBr.ReadString().Trim();
    bauteil.Betonbez = laufenderBr.ReadString().Trim();
    bauteil.Glaetten = laufenderBr.ReadBoolean();
    bauteil.HkoteOK = laufenderBr.ReadDouble();
    bauteil.Massstab = laufenderBr.ReadSingle();
    _ = laufenderBr.ReadString().Trim();
    bauteil.Planungsart = laufenderBr.ReadByte();
    bauteil.MoeglichstMaxTeppichbreite = laufenderBr.ReadBoolean();
    bauteil.Projektvollname = laufenderBr.ReadString().Trim();
    bauteil.Projektbez = laufenderBr.ReadString().Trim();
    bauteil.Dicke = laufenderBr.ReadSingle();
    // Eight strings of this layout are skipped to keep the stream position.
    _ = laufenderBr.ReadString().Trim();
    _ = laufenderBr.ReadString().Trim();
    _ = laufenderBr.ReadString().Trim();
    _ = laufenderBr.ReadString().Trim();
    _ = laufenderBr.ReadString().Trim();
    _ = laufenderBr.ReadString().Trim();
    _ = laufenderBr.ReadString().Trim();
    _ = laufenderBr.ReadString().Trim();
    for (int i = 1; i < 5; i++)
      bauteil.Revisionsstand[i] = new(laufenderBr.ReadString().Trim(), string.Empty);
    bauteil.Typ = BinaryWriterReader.ReadMelmerenTyp(laufenderBr);
    // In this layout the file version is stored as a single near the end of the block.
    bauteil.ZuletztgeleseneDateiVersion = laufenderBr.ReadSingle();
    bauteil.Bearbeiter = laufenderBr.ReadString().Trim();
    return true;
  }
  internal static bool DateiLiesVers10(BamBauteil bauteil, BinaryReader binReader)
  {
    bauteil.NGB_UebererforderlichHinausverlaengern = binReader.ReadBoolean();
    bauteil.Vollname = binReader.ReadString().Trim();
    bauteil.Betonbez = binReader.ReadString().Trim();
    bauteil.Glaetten = binReader.ReadBoolean();
    // Version 10 stores Massstab as a double, HkoteOK as an Int32 and Dicke as an Int16.
    bauteil.Massstab = (float)binReader.ReadDouble();
    bauteil.HkoteOK = binReader.ReadInt32();
    _ = binReader.ReadString().Trim();
    bauteil.Planungsart = binReader.ReadByte();
    bauteil.MoeglichstMaxTeppichbreite = binReader.ReadBoolean();
    bauteil.Projektvollname = binReader.ReadString().Trim();
    bauteil.Projektbez = binReader.ReadString().Trim();
    bauteil.Dicke = binReader.ReadInt16();
    // 24 strings of this layout are skipped to keep the stream position.
    for (int i = 0; i < 24; i++)
      _ = binReader.ReadString().Trim();
    bauteil.Typ = BinaryWriterReader.ReadMelmerenTyp(binReader);
    // The version is stored as text here and parsed into ZuletztgeleseneDateiVersion.
    Zahlen_.TryParse(binReader.ReadString().Trim(), out float dateiVersion);
    bauteil.ZuletztgeleseneDateiVersion = dateiVersion;
    bauteil.Bearbeiter = binReader.ReadString().Trim();
    return true;
  }
  #endregion Lesen alter Versionen

  /// <param name="plattenumfang"></param>
  /// <param name="maxLichterStababstand"></param>
  /// <returns></returns>
  internal static int AllermindestStabanzahlProLage(double plattenumfang
                                                        , [System.Diagnostics.CodeAnalysis.ConstantExpected] double maxLichterStababstand = 457.2)
                                                        => (int)(plattenumfang / 4 / maxLichterStababstand);
}
