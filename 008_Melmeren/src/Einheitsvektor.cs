using System.Numerics;
using System.Runtime.CompilerServices;

namespace Melmeren;

/// <summary>
/// Definiert einen Vector in 2D mit Ausmaßen 1. Der Richtungsvektor ist invariant.
/// </summary>
public readonly struct Einheitsvektor : IKoord<Einheitsvektor>
{
    /// <summary>
    /// Components along X and Y; only the constructor writes them, so a value stays as built.
    /// </summary>
    public readonly float Xratio;
    public readonly float Yratio;

    /// <summary>
    /// True gives the X axis (1,0), false the Y axis (0,1).
    /// </summary>
    public Einheitsvektor(bool xRechteHandRegelRichtung)
        :this(xRechteHandRegelRichtung ? 1 : 0, xRechteHandRegelRichtung ? 0 : 1) { }
    /// <summary>
    /// Initialisiert eine neue Instanz.
    /// </summary>
    /// <param name="dirRatioX">Die Ausmße für die Richtung entlang der X-Achse</param>
    /// <param name="dirRatioY">Die Ausmße für die Richtung entlang der Y-Achse</param>
    /// <param name="sicherEinheitsvektor">Ob nach bereits geprüft wurde ob es sich bei den Ausmaßen um einen Einheitsvektor handelt.</param>
    public Einheitsvektor(float dirRatioX, float dirRatioY, bool sicherEinheitsvektor = true)
    {
        Xratio = dirRatioX;
        Yratio = dirRatioY;

        // When the caller does not vouch for unit length, the length is measured and the
        // components are rescaled; an all-zero input divides by zero and yields NaN components.
        if (!sicherEinheitsvektor)
        {
            var ausmasz = Betrag();
            // The check rounds the length to one decimal, so a length from 0.95 up to just under
            // 1.05 counts as unit length and is kept unscaled.
            if (!IsEinheitsVektor(ausmasz))
            {
                var nomrmiert = Normiert(ausmasz);
                Xratio = nomrmiert.Xratio;
                Yratio = nomrmiert.Yratio;
            }
        }
    }

    /// <summary>
    /// Initialisiert eine neue Instanz.
    /// </summary>
    [Einheitslänge]
    internal Einheitsvektor(float winkel, bool winkelInRad)
    {
        // Degrees are converted to radians first; cosine goes to X and sine to Y, so 90 degrees
        // gives roughly (0, 1).
        var (sin, cos) = MathF.SinCos(winkelInRad ? winkel : Winkel.GradInRad<float>(winkel));
        Xratio = cos;
        Yratio = sin;
    }
    /// <summary>
    /// Erzeugt einen neuen <see cref="Einheitsvektor"/> aus den Ausmaßen.
    /// </summary>
    public static Einheitsvektor New(double x, double y)
        => new Einheitsvektor((float)x, (float)y);

    public double XKoord()
        => Xratio;
    public double YKoord()
        => Yratio;

    /// <summary>
    /// The sum is rescaled to unit length, e.g. (1,0)+(0,1) becomes about (0.707, 0.707); opposite
    /// vectors sum to zero and the rescale yields NaN.
    /// </summary>
    public static Einheitsvektor operator +(Einheitsvektor p1, Einheitsvektor p2)
        => new Einheitsvektor((float)(p1.Xratio + p2.Xratio),
               (float)(p1.Yratio + p2.Yratio)).Normiert();


    public static Vektor operator *(in Einheitsvektor d, double faktor)
        => new(d.Xratio * faktor, d.Yratio * faktor);

    /// <summary>
    /// Exact float comparison; vectors that differ only by rounding are unequal here, so use Equals
    /// with a decimal count for tolerant checks.
    /// </summary>
    public static bool operator ==(in Einheitsvektor v1, in Einheitsvektor v2)
        => v1.Xratio == v2.Xratio && v1.Yratio == v2.Yratio;

    public static bool operator !=(in Einheitsvektor v1, in Einheitsvektor v2)
        => !(v1 == v2);

    /// <summary>
    /// Each component is rounded to the given number of decimals before comparing, so 0.70710 and
    /// 0.70714 match at 3 decimals.
    /// </summary>
    public bool Equals(Einheitsvektor v2, byte dezimal)
        => Math.Round(Xratio, dezimal) == Math.Round(v2.Xratio, dezimal)
        && Math.Round(Yratio, dezimal) == Math.Round(v2.Yratio, dezimal);

    public override int GetHashCode()
        => HashCode.Combine(Xratio, Yratio);

    /// <summary>
    /// Adiert die Richtung zweier <see cref="Einheitsvektor"/>es zu einem neuen geometrische Summenvektor. <br/>
    /// Dabei entsteht eine Richtung je nach Richtungsparametern v1 und v2
    /// </summary>
    public static Einheitsvektor ResultanteVon(Einheitsvektor v1, Einheitsvektor v2)
        => v1 + v2;
    /// <summary>
    /// Adiert die Richtung mehrerer <see cref="Einheitsvektor"/>into zu einem neuen geometrische Summenvektor. <br/>
    /// Dabei entsteht eine Richtung je nach jeder Einzelnen Richtungsparametern.
    /// </summary>
    public static Einheitsvektor ResultanteVon(ReadOnlySpan<Einheitsvektor> vectors)
        => new Einheitsvektor((float)CollectionExts.SumBy<Einheitsvektor, double>(vectors, IKoord<Einheitsvektor>.XKoordSelektor<Einheitsvektor>),
                              (float)CollectionExts.SumBy<Einheitsvektor, double>(vectors, IKoord<Einheitsvektor>.YKoordSelektor<Einheitsvektor>),
                              false);
    /// <summary>
    /// Ermittelt die Länge der Richtung. <br/>
    /// Diese Richtung muss immer 1 sein. <see cref="IsEinheitsVektor()"/>
    /// </summary>
    private float Betrag()
        => MathF.Sqrt(Xratio * Xratio + Yratio * Yratio);

    public Vektor ToVektor()
        => new Vektor(Xratio, Yratio);

    public Vector2 ToVector2()
        => new Vector2(Xratio, Yratio);

    /// <summary>
    /// Kehrt die Richtung in der Form um. <br/>
    /// Ein Linienzug wird somit auf beiden Seiten vektoriell a und b umgekehrt. <br/>
    /// z.B. Ziel Liegt von der Mitte gesehen, nach unten, dann ist vom Ziel die Mitte nach oben
    /// </summary>
    /// <returns>einen neuen <see cref="Einheitsvektor"/> der Umgekehrten Richtung.</returns>
    public Einheitsvektor Umgekehrt() 
        => new(-Xratio, -Yratio);
    /// <summary>
    /// Tauscht die Richtung der <see cref="Xratio"/> mit <see cref="Yratio"/>
    /// </summary>
    /// <returns>einen neuen <see cref="Einheitsvektor"/> mit getauschten Ausmäßen</returns>
    public Einheitsvektor KoordGetauscht() 
        => new(Yratio, Xratio);
    /// <summary>
    /// Ermittelt die Orientierung / Grundlage. <br/>
    /// Die Orientierung entspricht dem Winkel des Polar-Koordinaten System in Arc-Tan. <br/>
    /// Als Grundlage fungiert die Führung der Richtungs-Vektoren 
    /// von <see cref="Xratio"/> und <see cref="Yratio"/> 
    /// aus einem Punkt des Koordinatenursprung nach außen. <br/>
    /// Der Wertebereich beläuft sich Mathematisch von -PI bis +PI. <br/>
    /// </summary>
    /// <returns>Eine <see cref="float"/> Zahl in Rad-Winkel</returns>
    internal float OrientierungRad()
        => MathF.Atan2(Yratio, Xratio);
    /// <summary>
    /// Ermittelt die Inklination des Einheitsvektor im Bogenmaß. <br/>
    /// Sie wird aus der Orientierung im Polarkoordinaten System abgeleitet.
    /// </summary>
    public float InklinationRad()
        => Winkel<float>.RadOrientierungZuInklination(OrientierungRad());

    /// <summary>
    /// Ermittelt ob der Vektor ein Einheitsvektor ist. <br/>
    /// Dies ist der Fall wenn die Summe der vektoriellen Ausmaße entlang der x und y Achse zusammen 1 betragen. <br/>
    /// </summary>
    public bool IsEinheitsVektor()
        => IsEinheitsVektor(Betrag());
    /// <summary>
    /// Lengths such as 0.96 or 1.04 pass because rounding to one decimal gives 1.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static bool IsEinheitsVektor(double ausmasz)
        => Math.Round(ausmasz, 1) == 1;
    /// <summary>
    /// Normiert den Vektor. <br/>
    /// Normieren meint die Skaliernung aller Ausmaße um den Richtungsvektor zu invarieren.
    /// </summary>
    /// <remarks>
    /// <para>Zur Unterscheidung von der Funktion <see cref="Normiert(float)"/></para>
    /// <para>Ermittelt <see cref="Betrag"/> für <see cref="Normiert(float)"/></para>.
    /// </remarks>
    /// <returns>Normierte <see cref="Einheitsvektor"/></returns>
    private Einheitsvektor Normiert()
        => Normiert(Betrag());
        
    /// <summary>
    /// Normiert den Vektor auf die reziproke Länge. <br/>
    /// Normieren meint die Skaliernung aller Ausmaße um den Richtungsvektor zu invarieren.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private Einheitsvektor Normiert(float ausmasz)
        => new(Xratio / ausmasz, Yratio / ausmasz);

    /// <summary>
    /// Erzeugt ein Senkrechter <see cref="Einheitsvektor"/>. <br/>
    /// Es gibt zwei senkrechte für jeden Vektor. <br/>
    /// die seltene UZS Richtung macht diesbzgl.eine Angabe notwendig.
    /// </summary>
    /// <param name="perpendikularImUZS">Flag für Senkrecht, UZS ändert ob x oder y den orthogonalen wert bekommt</param>
    public Einheitsvektor Perpendikular(bool perpendikularImUZS = false)
        => !perpendikularImUZS
        ? new(-Yratio, Xratio, true)
        : new(+Yratio, -Xratio, true);
    /// <summary>
    /// Ermittelt ob der Richtungsvektor 0 ist. <br/>
    /// Dies ist der Fall wenn alle Ausmaße entlang ihrer Achsen gleich 0 sind.
    /// </summary>
    public bool AllZeros()
        => Yratio == 0 && Xratio == 0;
    /// <summary>
    /// Es gibt zwei Möglichkeiten für Parallelität von Richtungsvektoren. Dies betrifft auch <see cref="Einheitsvektor"/>en
    /// Der Eine ist die Richtung in die Kardinalrichtung, Der Andere in die Kardinalrichtung mit Umdrehung
    /// </summary>
    /// <param name="dezimal">Grad genauigkeit als Dezimal, jene auf die Gerundet wird, um festzustellen ob Parallelität gegeben ist.</param>
    /// <returns>Die Aussage obe Parallelität per. anfrage oder durch Richtnugsdrehung gegeben ist.</returns>
    public (bool Parallel, bool Umgedreht) IsParallelTo(Einheitsvektor v2, byte dezimal = 3)
    {
        // An exact match within the rounding is reported as parallel and not reversed.
        var parallel = Equals(v2, dezimal);
        if (parallel) { return (parallel, false); }

        // Failing that, the reversed v2 is compared, so antiparallel vectors report (true, true);
        // neither match returns (false, false).
        var umgekehrt = v2.Umgekehrt();
        parallel = Equals(umgekehrt, dezimal);
        return parallel ? (parallel, true) : default;
    }
}
