using Melmeren;
using System;
using System.Buffers;
using System.Numerics;
using System.Runtime.InteropServices;
namespace Melmeren
{
    /// <summary>
    /// Auto layout lets the runtime reorder the three fields, so this struct must not be passed to
    /// native code or read by byte offset.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    public readonly struct LaengeIn2Einheiten
{
    /// <summary>
    /// normalerweise Fuss
    /// </summary>
    public readonly GemischteZahl WertBasiseinheit;
    public readonly int WertZusatzeinheit;
    /// <summary>
    /// normalerweise Fuss
    /// </summary>
    /// <remarks>
    /// Gibt an, welchen Wert die Zusatzeinheit in der Einheit der Basiseinheiten hat.
    /// In Imperial ist 1' = 12". Damit hat dann die SZusatzeinheit einen Umrechnungsfaktor von 12 in der Einheit der Basiseinheit.
    /// <br>Die erste geforderte Syntax einer Zusatzeinheit ist z. B. 12' , hier 12' inklusive Fuszzeichen. Die zweite geforderte ist 12 Fuss. </br>
    /// 
    ///</remarks>
    public readonly double UmrechnungsfaktorZusatzInBasis;
   
    public LaengeIn2Einheiten(int wertBasiseinheit, (int WertZusatzeinheit, double UmrechnungsfaktorZusatzInBasis) zusatzeinheit = default) : this(new GemischteZahl(Bruchzahl.Nullwert(), wertBasiseinheit), zusatzeinheit) { }
    public LaengeIn2Einheiten(GemischteZahl wertBasiseinheit, (int WertZusatzeinheit, double UmrechnungsfaktorZusatzInBasis) zusatzeinheit = default)
    {
        this.WertBasiseinheit = wertBasiseinheit;
        this.WertZusatzeinheit = zusatzeinheit.WertZusatzeinheit;
        // A factor of 0 (the default tuple) is stored as 1, so GesamtwertInZusatzeinheit never
        // divides by zero and a length with no secondary unit reads as plain base units.
        this.UmrechnungsfaktorZusatzInBasis = zusatzeinheit.UmrechnungsfaktorZusatzInBasis == 0? 1: zusatzeinheit.UmrechnungsfaktorZusatzInBasis;
        
    }
    /// <summary>
    /// Vorraussetzung: <see cref="Bruchzahl.IsAnpassbar(Bruchzahl, byte)"/> = <see langword="true"/>. 
    ///<br/>
    ///Prüfung auf <see cref="Bruchzahl.IsAnpassbar(Bruchzahl, byte)"/> ist unnötig, da es eine gemischte Zahl ist. </br>
    /// </summary>
    /// <param name="bruchzahl"></param>
    /// <returns></returns>
    public LaengeIn2Einheiten MitNeuemBasisBruchzahl(Bruchzahl bruchzahl) => new(new GemischteZahl(bruchzahl, WertBasiseinheit.Ganzteil), (WertZusatzeinheit, UmrechnungsfaktorZusatzInBasis));
    public LaengeIn2Einheiten OhneBasisBruchzahl() => new(WertBasiseinheit.OhneBruchzahl(), (WertZusatzeinheit, UmrechnungsfaktorZusatzInBasis));
    /// <summary>
    /// Example: 5 feet with factor 12 and base 3 1/2 gives 5 * 12 + 3.5 = 63.5 in the base unit.
    /// </summary>
    public double GesamtwertInBasiseinheit() => WertZusatzeinheit * UmrechnungsfaktorZusatzInBasis + WertBasiseinheit.Gesamtwert();
    /// <summary>
    /// Example: 5 feet with base 6 and factor 12 gives 5 + 6 / 12 = 5.5 in the secondary unit.
    /// </summary>
    public double GesamtwertInZusatzeinheit() => WertZusatzeinheit + WertBasiseinheit.Gesamtwert() / UmrechnungsfaktorZusatzInBasis;
    public static LaengeIn2Einheiten ImperialLaengenwertkomponenten_Zolleingabe<T>(T laengeZoll, byte bruchteilDezimal= 3) where T:unmanaged, IFloatingPointIeee754<T>
    {
        // The input is read as inches (flag false), and the result is split into whole feet plus
        // the inch remainder with its fraction.
        var (feet, zollInFeetkomponente) = GemischteZahl.ImperialLaengenwertkomponenten((laengeZoll, false), bruchteilDezimal);
        return new LaengeIn2Einheiten(zollInFeetkomponente, (feet, Einheiten.FactorFtToIn));
    }
    /// <summary>
    /// Konvertiert die als Zahl angegebene Länge. 
    /// </summary>
    /// <param name="laenge"></param>
    /// <param name="FIF_Komponentenweise"></param>
    /// <param name="bruchteilDezimal"></param>
    /// <returns></returns>
    public static LaengeIn2Einheiten ImperialLaengenwert<T>(( T Distance, bool IstLaengenwertInFeet) laenge , bool FIF_Komponentenweise, byte bruchteilDezimal = 3) where T : unmanaged, IFloatingPointIeee754<T>
    {
        // Without component-wise splitting, the overload without the flag is used, so a foot value
        // keeps its whole feet and only the fractional foot becomes inches.
        if (!FIF_Komponentenweise) return ImperialLaengenwert(laenge, bruchteilDezimal);
        var (feet, zollInFeetkomponente)= GemischteZahl.ImperialLaengenwertkomponenten(laenge, bruchteilDezimal);
        return new LaengeIn2Einheiten(zollInFeetkomponente, (feet, Einheiten.FactorFtToIn));
        
    }
    /// <summary>
    /// Konvertiert die als Zahl angegebene Länge. Die Elemente der Klasse werden anschließend eingerastet,
    /// damit sie immer gemäß dem Messregelsystem eingehalten werden.
    /// </summary>
    /// <param name="laenge"></param>
    /// <param name="bruchteilDezimal"></param>
    /// <returns></returns>
    public static LaengeIn2Einheiten ImperialLaengenwert<T>(( T Distance, bool IstLaengenwertInFeet) laenge ,  byte bruchteilDezimal = 3) where T : unmanaged, IFloatingPointIeee754<T>
    {
        var Zoll =  GemischteZahl.New<T>(laenge.Distance, bruchteilDezimal);
        if (laenge.IstLaengenwertInFeet)
        {
            // The fractional part of the feet value is turned into inches, and the whole inches
            // are pulled out of it. Example: 2 3/4 ft gives 3/4 * 12 = 9, so the result is 2' with
            // base 9".
            var bruchZahl = (Zoll.Bruchteil * (int)Einheiten.OneFootTo.Item2).GanzzahlExtrahieren(out var zollInFeetkomponente);
            return new LaengeIn2Einheiten(new GemischteZahl(bruchZahl,zollInFeetkomponente), (Zoll.Ganzteil, Einheiten.FactorFtToIn));
            
           
        }
        // sonst Zoll (LaengeneinheitStufe.Inch)
        return new LaengeIn2Einheiten(Zoll); // damit ist das Fuszmaß solo enthalten
        

    }
    /// <summary>
    ///  Konvertiert die als Zahl angegebene LängeIn2Einheiten. Die Elemente der Klasse werden anschließend nicht eingerastet.
    ///  Sie müssen die <see langword="laenge"/> Parameter somit passend angeben.
    /// </summary>
    /// <param name="laenge"></param>
    /// <param name="bruchWert"></param>
    /// <returns></returns>
    public static LaengeIn2Einheiten ImperialLaengenwert((int , bool IstLaengenwertInFeet) laenge , Bruchzahl bruchWert = default)
    {
        if (laenge.IstLaengenwertInFeet)
        {
            // An invalid fraction gives a base of zero. Otherwise the fraction of a foot is scaled
            // by 12 into inches, as in the generic overload.
            var wertBasis = bruchWert.IsUngueltig() ? GemischteZahl.Nullwert() : new GemischteZahl((bruchWert * (int)Einheiten.OneFootTo.Item2).GanzzahlExtrahieren(out var zollInFeetkomponente), zollInFeetkomponente);
            return new LaengeIn2Einheiten(wertBasis, (laenge.Item1, Einheiten.FactorFtToIn));
        }
        // sonst Zoll (LaengeneinheitStufe.Inch)
        return new LaengeIn2Einheiten(laenge.Item1); // damit ist das Fuszmaß solo enthalten
    }
    /// <summary>
    /// Zusätzlich gespeicherte Einheit immer zuerst.
    /// </summary>
    public string ToImperialLaengenFormat()
    {
        // The buffer holds FootInchFractionSys.MaxZeichenlaenge characters (48). The result must
        // fit in it, or the writes go past the end.
        Span<char> laengenwert_Getrimmt = stackalloc char[FootInchFractionSys.MaxZeichenlaenge];
        return ToImperialLaengenFormat(laengenwert_Getrimmt).ToString();
    }
    /// <summary>
    /// 
    /// </summary>
    /// <param name="laengeZoll"></param>
    /// <param name="bruchteilDezimal"></param>
    /// <returns>Die Länge passend formatiert. MaxZeichenlaenge = 48</returns>
    public static string ImperialLaengenformat_Zolleingabe<T>(T laengeZoll, byte bruchteilDezimal=3) where T : unmanaged, IFloatingPointIeee754<T> => ImperialLaengenwertkomponenten_Zolleingabe(laengeZoll, bruchteilDezimal).ToImperialLaengenFormat();
    public Span<char> ToImperialLaengenFormat(Span<char> puffer4malGanzzahlPlus4)
    {
        // With no secondary value and a factor of 1 or unset, only the inch part is written, for
        // example 7 1/2", with no leading 0'.
        if(WertZusatzeinheit == 0 && UmrechnungsfaktorZusatzInBasis.EqualsAny(1,default))
        {
            
            return ZollwertSchreiben(WertBasiseinheit, puffer4malGanzzahlPlus4);

        }
        int i= 0;
     
        var ReadOnlySpan = Zahlen_.ToSpan_Invariant(WertZusatzeinheit, puffer4malGanzzahlPlus4);
        i += ReadOnlySpan.Length;
        // Character 39 is the foot sign ('). The inch part follows after a '-' only when it is not
        // zero, for example 5'-3".
        puffer4malGanzzahlPlus4[i++] = '\'';
        if (!WertBasiseinheit.IsNullwert())
        {
            puffer4malGanzzahlPlus4[i++] = '-';
            var spanzahl =  ZollwertSchreiben(WertBasiseinheit, puffer4malGanzzahlPlus4[i..]);
            i += spanzahl.Length;
        }
        return puffer4malGanzzahlPlus4[..i];
    }

   


    /// <summary>
    /// 
    /// </summary>
    /// <param name="basiseinheitNkommast"></param>
    /// <returns>Am Anfang die normale Basiseinheit, dann die Zusatzeinheit.</returns>
    internal double EinzelwertOrChSV(byte basiseinheitNkommast = 15) => WertZusatzeinheit == 0? WertBasiseinheit.Gesamtwert(basiseinheitNkommast) : WertBasiseinheit == GemischteZahl.Nullwert() || WertBasiseinheit == default? WertZusatzeinheit : Zahlen_.New<double>(WertZusatzeinheit, Zahlen_.Ziffern<double, int>(WertBasiseinheit.Gesamtwert(basiseinheitNkommast)));

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal static Span<char> ZollwertSchreiben(GemischteZahl WertBasiseinheit, Span<char> pufferteil)
    {
        Span<char> label = WertBasiseinheit.ToSpan(pufferteil);
        int i = label.Length;
        // Character 34 is the inch sign ("). The buffer needs one free slot after the number for
        // it.
        pufferteil[i++] = '"';

        return pufferteil[..i];
    }

}}
