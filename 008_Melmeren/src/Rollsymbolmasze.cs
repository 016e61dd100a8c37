/*
 * Derives the drawing dimensions of a roll symbol from a single length. The constructor turns the
 * length into a scale factor capped at 1. Every stored size except the segment count is a fixed
 * multiple of the resulting wheel-symbol diameter. Derived properties such as the arrow length
 * combine these stored values on each read, so the struct stays immutable after construction.
 */
namespace Melmeren;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
/// <summary>
/// Definiert ausschließlich die Symbol-Maße, Positionen, Abstände usw. OHNE grafisches Aussehen, Effektdefinitionen, Farben, ...
/// </summary>
public readonly record struct Rollsymbolmasze:IEquatable<Rollsymbolmasze>
{
    /// <summary>
    /// Die Ursprungswerte sind relativ an den Maßstab 1:50 gebunden.
    /// </summary>
    public const byte QuellMaszstabNenner = 50;

    public const byte BasisMaszstabNenner = 50;

    #region statische konstanten vom Vergleichsmodell
    /// <summary>
    /// Verhältnis Klappbereichlänge zu Radsymbolaußendsmr
    /// </summary>
    public const float VerhaeltnisKlappbereichZuRadsymbolaussendmsr = 1.36f;
    /// <summary>
    /// Breite in Pfeilrichtung
    /// </summary>
    public const byte ArrowHeadLength = 10;
    public const byte Achsenunterbrechung = 8;
    public const byte Klappsegmentslaenge = 15;
    #endregion
    public const float RadsymbolAussendmsr = 11.029411f;
    
    public const short MinAusrollstartstabLaenge = 1610;
    private const byte LaengeImLayout = 80;
    /// <summary>
    /// 80 × 50 = 4000.
    /// </summary>
    public const float Basismodellaenge = LaengeImLayout * BasisMaszstabNenner;
    /// <summary>
    /// Float literals keep this from being integer division, which would give 0; the ratio is about
    /// 0.431.
    /// </summary>
    public const float SchriftgroessenverhaeltnisMaszentextZuBezeichnung = 25f / 58f;

    #region konstruktor

    /// <summary>
    /// Order matters: the scale factor must be set before Radsymboldmsr, and Radsymboldmsr before
    /// every field scaled from it. The length is passed as metric here.
    /// </summary>
    public Rollsymbolmasze(double teppichlaenge, ushort radsymbolsegmentanzahl = 0)
    {
        #region Basismaße

        Achsenlaenge = teppichlaenge;

        // For a length of 2000 the factor's first component is min(1, 2000 / 4000) = 0.5; lengths
        // of 4000 and above are capped at 1.
        LaengenrelativSkalierfaktor = (float)Basislaengenreduktion(teppichlaenge, false).Produktwert;

        Radsymboldmsr = 551.4706f * LaengenrelativSkalierfaktor;

        Klappbereichlaenge = VerhaeltnisKlappbereichZuRadsymbolaussendmsr * Radsymboldmsr;

        AbstandPfeilursprung_Klappbereich = 0.73f * Radsymboldmsr;

        Kopfbreite = 1.82f * Radsymboldmsr;

        Kopflaenge = 0.91f * Radsymboldmsr;

        Achsenstaerke = 0.045f * Radsymboldmsr;

        Radsymbolsegmentanzahl = radsymbolsegmentanzahl;

        SchreibfreiraumAnAchse = 0.09f * Radsymboldmsr;

        AusrollstartstabStaerke = 0.045f * Radsymboldmsr;

        #endregion
    }

    /// <summary>
    /// Marked as an error, so callers must supply a length; default(Rollsymbolmasze) still yields a
    /// value whose fields are all zero.
    /// </summary>
    [Obsolete("Ungültiger Konstruktor", true)]
    public Rollsymbolmasze() { }
    #endregion

    #region lokalfunktionen

    /// <summary>
    /// Axis length minus the fold zone (1.36 × diameter) and the gap (0.73 × diameter); with a
    /// diameter of 100 and an axis length of 1000 this is 1000 − 136 − 73 = 791.
    /// </summary>
    public double Pfeillaenge => Achsenlaenge - Klappbereichlaenge - AbstandPfeilursprung_Klappbereich;

    public float ErstesAchsensegmentAbAnfang => Klappbereichlaenge;

    public float Radsymbolradius => 0.5f * Radsymboldmsr;

    public readonly float AbstandPfeilursprung_Klappbereich;
    public readonly float Kopfbreite;
    public readonly float Kopflaenge;
    public readonly float Achsenstaerke;

    #region DMSR

    /// <summary>
    /// Aussendurchmesser vom Symbol
    /// </summary>
    public readonly float Radsymboldmsr;

    #endregion
    public readonly float Klappbereichlaenge;

    /// <summary>
    /// Twice the axis thickness, i.e. 0.09 × diameter, the same value as SchreibfreiraumAnAchse.
    /// </summary>
    public float Radsymbolstaerke => 2 * Achsenstaerke;

    public readonly float SchreibfreiraumAnAchse;

    public readonly float AusrollstartstabStaerke;

    private readonly ushort zk;

    /// <summary>
    /// Init-only, so it can still be replaced through a with expression; the constructor default is
    /// 0.
    /// </summary>
    public ushort Radsymbolsegmentanzahl {
        get => zk;
        init => zk = value;
    }

    [Obsolete("06.08.2026, Funktioniert, Ersatz: Basislaengenreduktion", true)]
    public static double RelativSkalierfaktor(double teppichlaenge, bool inImperial_Zoll, double referenzskala = 1) => System.Math.Min(referenzskala, teppichlaenge * (inImperial_Zoll ? Einheiten.FactorInToMm : 1) / 4000) / (inImperial_Zoll ? Einheiten.FactorInToMm : 1);
    /// <summary>
    /// In imperial mode the length is multiplied by the unit factor before dividing by 4000 and
    /// capping at maxSkalierfaktor, and the second component 1 / teileProMm reverses that factor;
    /// in metric both are 1.
    /// </summary>
    public static Grafikfaktor<double> Basislaengenreduktion(double laenge, bool inImperialZoll, double maxSkalierfaktor = 1) {
        double teileProMm = inImperialZoll ? Einheiten.FactorInToMm : 1;
        return new(System.Math.Min(maxSkalierfaktor, laenge * teileProMm / 4000), 1 / teileProMm);
    }
    /// <summary>
    /// Evaluated once when the type is first used; the imperial value of the matching normalised
    /// scale denominator is divided by the base denominator 50 and paired with 1.0.
    /// </summary>
    public static WertInEinheitenpaar<double> MaszstabNennerVerhaeltnisZuBasis { get; } = new(Planlayout.NormalisierteMaszstabnenner.AsSpan().FirstBy(WertInEinheitenpaar<MetricUnitTag>.MetrischSelektor, BasisMaszstabNenner, Planlayout.NormalisierterMaszstabnenner(Planlayout.MaszstabDaten[0])).Imperial / (double)BasisMaszstabNenner, 1.0);


    public readonly double Achsenlaenge;

    public readonly float LaengenrelativSkalierfaktor;
    #endregion
}
