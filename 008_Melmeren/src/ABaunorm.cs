using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;

namespace Melmeren;

/// <summary>Diese abstrakte Klasse bildet die Basis für alle Normenklassen. 
/// Hier sind die Grenzwerte hinterlegt, die für die jeweiligen Baunormen gültig sind.
/// 
/// Die Klasse stellt auch die angebotenen Beton- und Stahlgüten zur Verfügung, aus denen der User wählen kann.
/// </summary>
public abstract partial class ABaunorm
{
   const float BamStabdmsrFaktorFuerLichtenStababstand = 1.15f;

   /// <summary>Für Durchmesser, deren Hack (die Anpassung) tatsächlich greift, ist 25 mm der kleinste Durchmesser.</summary>
   public const byte BamMinLichterStababstand = 25;

   private const byte MinLichterStababstandBeimMaxdmsr = 50;

   /// <summary>WIrd der MaxStabdmsr angesetzt, ist der kleinste zugelassene Stababstand 10 cm, also = 100.0 auf Achsenebene.</summary>
   public const float MinStabachsabstandBeimMaxdmsr = 100f;

   internal const double AllerMaxLichterStababstand = 457.2;

    internal const short AllerMaxStababstand_Konstruktiv = 750;

   internal const byte MinBetonbezeichnungslaenge = 3;


#region Grundsätzliche Eigenschaften

   /// <summary>
   /// The arrays are stored as given, without checks. Each derived code supplies its own lists of
   /// diameters and grades, and its minimum cover in mm.
   /// </summary>
   public ABaunorm(Norm norm, ReadOnlyArray<float> stabdmsrn, ReadOnlyArray<Materialguete<byte>> betonguete, byte mindestbetondeckung, ReadOnlyArray<Materialguete<short>> stahlguete)
   {
      this.Code = norm;
      this.Dmsrn = stabdmsrn;
      this.BetonFck = betonguete;
      Mindestbetondeckung = mindestbetondeckung;
      this.StahlFyk = stahlguete;
   }

   /// <summary>Erstellt eine Instanz passend zur Enumeration der Normen.</summary>
   public static ABaunorm New(Norm norm)
   {
      // Any Norm value without its own case falls back to Eurocode2 instead of throwing. A new
      // enum member therefore has to be added here, or it silently behaves as Eurocode 2.
      return norm switch
      {
         Norm.Ec2_11 => new Eurocode2(),
         Norm.Ec2_DEU => new DIN_EN(),
         Norm.Ec2_BS => new BS_EN(),
         Norm.Sia262 => new SIA_262(),
         Norm.Ec2_AUT => new OeNORM_EN(),
         Norm.Aci318m => new ACI_318m(),
         Norm.Ec2_ITA => new UNI_EN(),
         Norm.Ec2_BEL => new NBN_EN(),
         Norm.Ec2_NOR => new NS_EN(),
         Norm.Ec2_FRA => new NF_EN(),
         Norm.AS_3600 => new AS_3600(),
         Norm.Ec2_ESP => new UNE_EN(),
         _ => new Eurocode2(),
      };
   }

   /// <summary>Mindestbetondeckungsmaß in mm für einen grundlegenden (=den am wenigsten anspruchsvollen) Anwendungsfall.</summary>
   public byte Mindestbetondeckung { get; init; }


   public Norm Code { get; set; }

   /// <summary>Gibt den ausgeschriebenen Namen der Norm zurück.</summary>
   public string Vollname() => Code.Vollname();


   /// <summary>Auswählbare Stabdurchmesser der Bewehrung.</summary>
   public ReadOnlyArray<float> Dmsrn { get; init; }

   public ReadOnlyArray<Materialguete<byte>> BetonFck { get; init; }

   /// <summary>
   /// The default concrete is the second entry. Every derived BetonFck must therefore hold at least
   /// two grades, or code that reads this index falls outside the range.
   /// </summary>
   public virtual Index DefaultBetongueteIndex => (Index)1;


   /// <summary>Alle anwendbaren Stahlsorten.</summary>
   public ReadOnlyArray<Materialguete<short>> StahlFyk { get; init; }

   /// <summary>Der (ggf. überschreibbare) Standardindex für den im Programm verwendeten Stahltyp (der üblichen Betonstahlgüte).</summary>
   public virtual Index DefaultStahlgueteIndex => 0;

   /// <summary>Gibt direkt die Materialguete des Stahls zurück, der als Standard definiert ist.</summary>
   public Materialguete<short> DefaultStahl => StahlFyk[(int)DefaultStahlgueteIndex];

   /// <summary>Der (ggf. überschreibbare) Standardindex für den im Programm verwendeten Stabdmsr-Typ.</summary>
   public virtual Index DefaultStabdmsrIndex => 0;


   //Ringe gehen bekanntlich nur bis Ø20!
   public virtual float MaxStabdmsrFuerLieferungInRingen => 20f;

   /// <summary>Historischer Durchmesser-Hack für den lichten Mindeststababstand: ab 25 mm wird der Durchmesser um den Faktor 1,15 vergrößert.</summary>
   /// <param name="stabdmsr"/>
   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   protected static float BamDmsr4LichtenStababstand(float stabdmsr)
   {
      // Worked example: a 25 mm bar counts as 25 × 1.15 = 28.75 mm, while a 20 mm bar stays at 20
      // mm. Because the comparison is >=, 25 mm itself already takes the factor.
      return stabdmsr >= BamMinLichterStababstand ? stabdmsr * BamStabdmsrFaktorFuerLichtenStababstand : stabdmsr;
   }
#endregion

#region StaticProps
   /// <summary>Alle in der Software hinterlegten Normen.</summary>
   public static Norm[] Normen() => Enum_.GetValues<Norm>();

   /// <summary>
   /// This is computed once when the type is initialised and keeps the order of Normen().
   /// </summary>
   public static string[] Vollnamen { get; } = Normen().Select_(e => e.Vollname());

#endregion


#region Gütenabruf(e) für den User

   public virtual Index BetonIndex(string betonbez) => BetonFck.IndexVonBezeichnung(betonbez);


   public virtual byte Fck(string betonbez, bool defaultreturnNull = false) => BetonFck.FestigkeitVon(betonbez, defaultreturnNull: defaultreturnNull);

   /// <summary>
   /// An index outside 0..Count-1 never throws here. It falls back to the lowest grade that Min()
   /// finds, so a caller can't tell a bad index from a real choice of the weakest concrete.
   /// </summary>
   public byte Fck(Index index) => index > -1 && index < BetonFck.Count ? BetonFck[index].Festigkeit : BetonFck.Min().Festigkeit;


   public virtual IEnumerable<string> Betonbezeichnungen() => BetonFck.Bezeichnungen();


   public virtual short Fyk(string stahlbez, bool defaultreturnNull = false) => StahlFyk.FestigkeitVon(stahlbez, defaultreturnNull: defaultreturnNull);


   public short Fyk(Index index) => Stahl(index).Festigkeit;



   /// <summary>
   /// This uses the same fallback as Fck(Index): an out-of-range index returns StahlFyk.Min()
   /// instead of throwing. Fyk(Index) depends on this through its call.
   /// </summary>
   public virtual Materialguete<short> Stahl(Index index, Bool3states imperial = Bool3states.Undef) => index > -1 && index < StahlFyk.Count ? StahlFyk[index] : StahlFyk.Min();


   /// <param name="index">Ist der Index hier falsch, ist er also z.B. empty, wird wohl defaultreturn zurückgegeben. Es gibt auch keine Exception.</param>
   public virtual string Stahlbez(Index index, string defaultreturn = "", Bool3states imperial = Bool3states.Undef) => index.Ungueltig(StahlFyk.Count) ? defaultreturn : StahlFyk[index].Bezeichnung;


   public virtual IEnumerable<string> Stahlbezeichnungen() => StahlFyk.Bezeichnungen();


   /// <summary>
   /// The upper limit is inclusive: a clear spacing exactly equal to MaxLichterStababstand passes.
   /// </summary>
   public virtual bool MaxStababstandOk(float plattendicke, FlaechenbewDaten bew) => bew.LichterStababstand() <= MaxLichterStababstand(plattendicke);


#endregion


#region StaticConvenienceMethods

   /// <summary>Übliche Bezeichnungen der Betonfestigkeiten.</summary>
   public static ReadOnlyArray<string> UeblicheBetonFck = new[] { "20", "25", "30", "35", "40", "45", "50", "55", "60", "70", "80", "90", "100" }.AsReadOnlyArray();

   internal static ReadOnlyArray<char> UeblicheSonderzeichenInBetonguete = new ReadOnlyArray<char>(new[] { '/' });



   /// <summary>Gibt alle Standard-Stabdurchmesser in mm der metrischen Normen aufsteigend sortiert zurück.</summary>
   public static ReadOnlySpan<float> StandardstabdmsrnMM => Eurocode2.Stabdmsrn.Union(BS_EN.Stabdmsrn).Union(OeNORM_EN.Stabdmsrn).Union(SIA_262.Stabdmsrn).Order().ToArray();


   /// <summary>Gibt alle ASTM-Stabdurchmesser der Standardzuordnungen zurück.</summary>
   public static ReadOnlySpan<float> StandardstabdmsrnASTM => Rundstahlmasz.Standardzuordnungen.SelectToArray(RebarMapAstmToISO.AstmDmsrSelektor);



   /// <summary>Prüft, ob die Bezeichnung einer Betonguete der hinterlegten Codes entspricht.</summary>
   /// <param name="bezeichnung"/>
   public static bool IsBetonguetebezeichnung(string bezeichnung, StringComparison vergleichstyp = StringComparison.Ordinal) => StandardBetonguete(bezeichnung, vergleichstyp) is not null;

   public static Materialguete<byte>? StandardBetonguete(string bezeichnung, StringComparison vergleichstyp = StringComparison.Ordinal)
   {
      // Names shorter than MinBetonbezeichnungslaenge, and null, return null before any list is
      // searched.
      if(bezeichnung.IsNullOrNotEnough(MinBetonbezeichnungslaenge)) return null;

      // The order of the checks sets the priority. Eurocode 2 names win over AS 3600, and AS 3600
      // over ACI 318M, so a name found in more than one list resolves to the first match.
      if(Eurocode2.Betonguete.IndexVonBezeichnung(bezeichnung, vergleichstyp).Identity(out var ind).IsValid()) return Eurocode2.Betonguete[ind];
      else if(AS_3600.Betonguete.IndexVonBezeichnung(bezeichnung, vergleichstyp).Identity(out ind).IsValid()) return AS_3600.Betonguete[ind];
      else if(ACI_318m.Betonguete.IndexVonBezeichnung(bezeichnung, vergleichstyp).Identity(out ind).IsValid() || ACI_318m.BetonbezeichnungenPSI.AsSpan().IndexOf(bezeichnung, vergleichstyp).Identity(out ind).IsValid()) return ACI_318m.Betonguete[ind];
      else return null;
   }
#endregion


#region Grenzen der Baunormen

   public const float MinStabstosslaengsversatzfaktor = 0.3f;

   /// <summary>Größter zulässiger lichter Stababstand in mm für die gegebene Plattendicke.</summary>
   public abstract double MaxLichterStababstand(float plattendicke);


#region Stabstoss

   /// <summary>Mindest-lichter Stababstand in mm.</summary>
   internal abstract float MinLichterStababstand(float stabdmsr, bool beiStoesse = false);

   /// <inheritdoc cref="MinLichterStababstand(float, bool)"/>
   internal virtual float MinLichterStababstBeimStoss(float stabdmsr) => MinLichterStababstand(stabdmsr, true);

   internal abstract bool MinLichterStababstandOk(FlaechenbewDaten bew, bool beiStoesse, Bool stoesseVersetzt, out double lichterStababstand);

   /// <summary>Gibt den lichten Stababstand in mm zurück, bei Stößen gemäß den Regeln für Stöße.</summary>
   /// <param name="stoesseVersetzt">Wird nur bei Stößen berücksichtigt.</param>
   internal virtual double LichterStababstand(FlaechenbewDaten bew, bool beiStoesse, Bool stoesseVersetzt) => beiStoesse ? LichterStababstandBeiStoesse(bew, stoesseVersetzt.IsTrue()) : bew.LichterStababstand();


   /// <inheritdoc cref="LichterStababstand(Melmeren.FlaechenbewDaten,bool,Melmeren.Bool)"/>
   internal double LichterStababstand(Grenzwerte<float> stabdmsr, double achsabstand, bool beiStoesse, Bool stoesseVersetzt) => beiStoesse ? LichterStababstandBeiStoesse(stabdmsr, achsabstand, stoesseVersetzt.IsTrue()) : FlaechenbewDaten.LichterStababstand(stabdmsr, achsabstand);


   /// <summary>Wie LichterStababstand, aber für Stöße im Stahlbeton.</summary>
   internal virtual double LichterStababstandBeiStoesse(FlaechenbewDaten bew, bool stoesseVersetzt) => bew.LichterStababstand(true);


   /// <inheritdoc cref="LichterStababstandBeiStoesse(FlaechenbewDaten,bool)"/>
   internal virtual double LichterStababstandBeiStoesse(Grenzwerte<float> stabdmsr, double achsabstand, bool stoesseVersetzt) => FlaechenbewDaten.LichterStababstand(stabdmsr, achsabstand, true);


   /// <summary>
   /// Bar spacing at a lap passes when the clear distance calculated under the lap rules is at
   /// least the lap minimum for bew.Dmsr. Equality counts as ok.
   /// </summary>
   internal virtual bool MinLichterStababstandBeiStoesseOk(FlaechenbewDaten bew, bool stoesseVersetzt) => LichterStababstandBeiStoesse(bew, stoesseVersetzt) >= MinLichterStababstBeimStoss(bew.Dmsr);
   #endregion



   public const byte UebergreifungslaengeDifferenzenfolge = 100;

   public const float AllerAussergewoehnlicheBetondeckungschwelle = 101.6f;

   /// <summary>
   /// The cover range runs from 20 mm up to the unusual-cover threshold of 101.6 mm.
   /// </summary>
   internal static Grenzwerte<float> AllerBetondeckungsgrenze = new Grenzwerte<float>(20f, AllerAussergewoehnlicheBetondeckungschwelle);

#endregion


#region Übergreifung und Verankerung
   public abstract float Fcd(float fck);


   internal abstract int Uebergreifungslaenge(FlaechenbewDaten bew, in StahlbetonParameter stb, bool stoesseVersetzt);

   /// <inheritdoc cref="Uebergreifungslaenge(Melmeren.FlaechenbewDaten,in Melmeren.StahlbetonParameter,bool)"/>
   public abstract int Uebergreifungslaenge(Grenzwerte<float> stabdmsrn, double stabachsabstand, in StahlbetonParameter stb, bool stoesseVersetzt);


   internal abstract double Verankerungslaenge(FlaechenbewDaten bew, in StahlbetonParameter stb);
#endregion
}
