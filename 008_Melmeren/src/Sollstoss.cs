/*
 * Holds one Sollstoss polyline with its pointer side flag, and derives edges, coordinates,
 * direction and checks from it. Static helpers turn node spans into Linie or OrthoLinie segments,
 * round ortho node pairs, compute the pointer nodes, validate pointer collinearity, lay out
 * overlapping strips and test a polyline against the edges of a Bewehrungsfeld.
 * StossstreckenzugInklination_Buffer is set only by the array constructor, Clone and
 * SetzeInklination_Buffer. Code that fills or replaces nodes must therefore call
 * SetzeInklination_Buffer before KreuztKeineBewehrungsfeldkante reads the cache.
 */
using System;
using static Melmeren.BamGlo;

namespace Melmeren;

public sealed partial class Sollstoss : IKnoten, ICloneable<Sollstoss>
{
    /// <summary>
    /// Stoßstreckenzug mit dem UZ am Anfang und Ende. <br />
    /// Synonym ist die Sollstoßlinie. <br />
    /// Die Laufrichtung ist eindeutig: <br />
    /// * Anfang: Eckpunkt am Ende des Überg-Zeigers <br />
    /// * Ende: Eckpunkt am Beginn des Überg.-Zeigers
    /// </summary>
    public Punkt[] Stossstreckenzug;

    /// <summary>
    /// Die Eckpunkte um den Überg.zeiger wurden
    /// automatisch (<see langword="true" />) oder manuell erzeugt <br />(<see langword="false"/>).
    /// </summary>
    public bool AutoGesetzt;

    /// <summary>
    /// Der Überg.-Zeiger befindet sich (<see langword="true"/>) in der Halbebene links vom <br/>
    /// angelegten bzw. letzten Stoßstreckenzug (<see langword="false"/>)
    /// </summary>
    public bool UebergreifungszeigerImGUZS;

    /// <summary>
    /// Holds a float copy of the first segment's inclination; it stays 0 until set and is not
    /// refreshed when nodes change.
    /// </summary>
    internal float StossstreckenzugInklination_Buffer;

    internal const byte HauptstreckenIndexschritt = 2;

    public const byte UebergreifungszeigerGesamtbeitragZurKnotenanzahl = 2;

    public const byte MinKnotenanzahlEinesGesamtstosszugs = 4;

    public const short IdealeUebergreifungszeigerlaengeMM = 400;

    public const byte QuerversatzMM = 26;

    public const byte VernuenftigeDezimalstellen = 3;

    private const byte EmpfMindestkantenentfernungMM = 1;

    private const float EmpfMindestkantenentfernungZoll = 0.041f;

    /// <summary>
    /// One degree in radians, which is the default angle tolerance of
    /// ValidiereUebergreifungszeiger.
    /// </summary>
    private const double EinGradInRad = Math.PI / 180d;

    /// <summary>
    /// Exposes the same array as Stossstreckenzug; setting it does not update the inclination
    /// cache.
    /// </summary>
    public Punkt[] Knoten { get => Stossstreckenzug; set => Stossstreckenzug = value; }

    /// <inheritdoc cref="Sollstoss(int, bool)"/>
    public Sollstoss(int knotenanzahl = 0)
    {
        // With the default of 0 nodes the array is empty and Kantenanzahl is -1.
        Stossstreckenzug = new Punkt[knotenanzahl];
    }

    /// <summary>
    ///     Erstellt einen leeren Stoßstreckenzug geeigneter Länge.
    /// </summary>
    /// <param name="knotenanzahl">Die Anzahl der Stoßstreckenzugseckpunkte obligatorisch inkl. Überg.-Zeigerpunkte.</param>
    /// <param name="uegreifungsrichtImGUZS"><see cref="UebergreifungszeigerImGUZS"/></param>
    public Sollstoss(int knotenanzahl, bool uegreifungsrichtImGUZS)
    {
        UebergreifungszeigerImGUZS = uegreifungsrichtImGUZS;
        Stossstreckenzug = new Punkt[knotenanzahl];
    }

    public Sollstoss(Punkt[] stossstrecken, bool uegreifungsrichtImGUZS)
    {
        UebergreifungszeigerImGUZS = uegreifungsrichtImGUZS;
        Stossstreckenzug = stossstrecken;
        // Only this constructor caches the inclination, so stossstrecken needs at least two nodes.
        SetzeInklination_Buffer();
    }

    /// <inheritdoc/>
    public Sollstoss Clone() => new(Stossstreckenzug.CloneValueTypes()!, UebergreifungszeigerImGUZS)
    {
        AutoGesetzt = this.AutoGesetzt,
    };

    /// <summary>
    /// Puffert die Inklination des ersten Segments des Stoßstreckenzugs.
    /// </summary>
    public void SetzeInklination_Buffer()
    {
        // Reads nodes 0 and 1, so it throws with fewer than two nodes; the double result is
        // narrowed to float.
        StossstreckenzugInklination_Buffer = (float)ErstesSegment().InklinationRad();
    }

    /// <param name="anfangUebergreifungzeigerOrStosspolylinie">Verglichen werden die ersten beiden Knoten, je nach Lage in X oder Y.</param>
    /// <returns><see cref="Bool3states.Undef"/> bei weniger als zwei Knoten oder näherungsweise gleichen Koordinaten.</returns>
    [Obsolete("Zur Änderung 23.01.2026 17:15")]
    public static Bool3states PlusRichtung(in System.Span<Punkt> anfangUebergreifungzeigerOrStosspolylinie, int iLage)
    {
        if (anfangUebergreifungzeigerOrStosspolylinie.Length < 2)
        {
            return Bool3states.Undef;
        }

        (double a, double b) = BamLage.IsETA(iLage)
            ? (anfangUebergreifungzeigerOrStosspolylinie[0].Y, anfangUebergreifungzeigerOrStosspolylinie[1].Y)
            : (anfangUebergreifungzeigerOrStosspolylinie[0].X, anfangUebergreifungzeigerOrStosspolylinie[1].X);

        // The tolerance comes from Einstell.LaengenmaszGenakt.AbsToleranz via
        // ErsatzFallsGleich(0d, 1e-6), and only a difference beyond it lets a > b decide the
        // result.
        var tolerance = Einstell.LaengenmaszGenakt.AbsToleranz.ErsatzFallsGleich(0d, 1e-6);
        if (!Zahlen_.EqualsApprox(a, b, tolerance))
        {
            return (a > b).ToBool3states(Bool3states.Contra);
        }

        return Bool3states.Undef;
    }

    [Obsolete("Zur Änderung 23.01.2026 17:15")]
    [Anwendungskontext("Siehe auch" + nameof(PlusRichtung) + "()")]
    public Vektor PlusRichtung(int iLage)
    {
        // Gives a unit vector along Y for layers where BamLage.IsETA holds and along X otherwise.
        // A true UebergreifungszeigerImGUZS picks the Cartesian axis and false its negative, (0,
        // -1) or (-1, 0).
        if (BamLage.IsETA(iLage))
        {
            if (!UebergreifungszeigerImGUZS)
            {
                return new Vektor(0, -1);
            }
            else
            {
                return Vektor.CartesianY();
            }
        }
        else
        {
            if (!UebergreifungszeigerImGUZS)
            {
                return new Vektor(-1, 0);
            }
            else
            {
                return Vektor.CartesianX();
            }
        }
    }

    public short Knotenanzahl
    {
        // A null array gives 0, and the cast to short matches the Int16 node count in the file
        // format.
        get => (short?)Stossstreckenzug?.Length ?? 0;
    }

    /// <summary>
    /// Reads Length directly, so a null array throws here while Knotenanzahl gives 0. Example: 5
    /// nodes give 4 edges.
    /// </summary>
    public int Kantenanzahl => Stossstreckenzug.Length - 1;

    internal Koordinatenbewegung PlusRichtung() => UebergreifungszeigerImGUZS ? Koordinatenbewegung.Auf : Koordinatenbewegung.Ab;

    private OrthoLinie ErsteKante()
    {
        return new OrthoLinie(Stossstreckenzug[0], Stossstreckenzug[1]);
    }

    internal Linie ErstesSegment()
    {
        return new Linie(Stossstreckenzug[0], Stossstreckenzug[1]);
    }

    /// <summary>Erste oder letzte Kante des Stoßstreckenzugs.</summary>
    public OrthoLinie UebergreifungzeigerSegment(bool erste)
    {
        // false takes the last two nodes by index from the end, and true the first two; both need
        // at least two nodes.
        if (!erste) return new OrthoLinie(Stossstreckenzug[^2], Stossstreckenzug[^1]);

        return ErsteKante();
    }

    internal Range LaengsBereich(bool stabrichtX)
    {
        return new Range(Stossstreckenzug, !stabrichtX);
    }

    /// <param name="distinkt">Falls <c>true</c>, werden nur unterschiedliche Koordinaten zurückgegeben.</param>
    /// <param name="speicherpool">Falls zu klein, wird ein neuer Puffer angelegt.</param>
    /// <returns>Sammlung von X- bzw. Y-Koordinaten sämtlicher Knoten des Stoßstreckenzugs.</returns>
    internal System.Span<double> Querkoordinaten(bool stabrichtX, bool distinkt = true, System.Span<double> speicherpool = default)
    {
        // A default or too short pool is replaced by a new array, so the returned span may not
        // alias the caller's buffer.
        if (speicherpool.Length < Stossstreckenzug.Length)
        {
            speicherpool = new double[Stossstreckenzug.Length];
        }

        Stossstreckenzug.Select(stabrichtX ? Punkt.XKoordSelektor : Punkt.YKoordSelektor, ref speicherpool);
        if (!distinkt)
        {
            return speicherpool;
        }

        // With distinkt, duplicates are compacted and the caller gets the span returned through
        // speicherpoolrest, not the full pool.
        speicherpool.MoveDistinctsForward(out var speicherpoolrest);

        return speicherpoolrest;
    }

    private static OrthoLinie[] OrthoStrecken(System.Span<Punkt> stossOrtholinienKnoten)
    {
        // n nodes give n - 1 OrthoLinie, each from node j - 1 to j, and the ref local steps along
        // the span without copying points.
        var strecken = new OrthoLinie[stossOrtholinienKnoten.Length - 1];
        ref Punkt startpunkt = ref stossOrtholinienKnoten[0];
        var i = 0;
        for (var j = 1; j < stossOrtholinienKnoten.Length; j++)
        {
            ref Punkt endpunkt = ref stossOrtholinienKnoten[j];
            strecken[i++] = new OrthoLinie(startpunkt, endpunkt);
            startpunkt = ref endpunkt;
        }
        return strecken;
    }

    /// <param name="stossstreckenzug">Falls nicht gesetzt, wird <see cref="Stossstreckenzug"/> verwendet.</param>
    /// <param name="container">Zielcontainer</param>
    public void Strecken(ref System.Span<Linie> container, System.Span<Punkt> stossstreckenzug = default)
    {
        // An empty span, including the default, falls back to the own nodes.
        if (stossstreckenzug.Length == 0)
            stossstreckenzug = Stossstreckenzug.AsSpan();

        if (container.Length < stossstreckenzug.Length - 1)
            container = new Linie[stossstreckenzug.Length - 1];

        ref Punkt startpunkt = ref stossstreckenzug[0];
        var i = 0;
        for (var j = 1; j < stossstreckenzug.Length; j++)
        {
            ref Punkt endpunkt = ref stossstreckenzug[j];
            container[i++] = new Linie(startpunkt, endpunkt);
            startpunkt = ref endpunkt;
        }
    }

    /// <param name="stossOrtholinienKnoten">
    /// Typischerweise hier ein Stoßstreckenzug oder dessen Ausschnitt
    /// </param>
    internal static void OrtholinienknotenRunden(System.Span<Punkt> stossOrtholinienKnoten)
    {
        // Walks node pairs (0,1), (2,3) and so on. When both Y values lie within 1 of each other,
        // both become the start Y rounded to VernuenftigeDezimalstellen, so 10.12345 and 10.5 both
        // become 10.123. Pairs such as (1,2) are not compared, and an odd last node is left as is.
        for (var i = 1; i < stossOrtholinienKnoten.Length; i += 2)
        {
            // Unsafe.AsRef turns the read-only Y reference into a writable one, so the assignment
            // below changes the nodes in the caller's span.
            ref double sollpolOrthostreckeStart = ref System.Runtime.CompilerServices.Unsafe.AsRef(in stossOrtholinienKnoten[i - 1].Y);
            ref double sollpolOrthostreckeEnde = ref System.Runtime.CompilerServices.Unsafe.AsRef(in stossOrtholinienKnoten[i].Y);

            if (Zahlen_.EqualsApprox(sollpolOrthostreckeStart, sollpolOrthostreckeEnde, 1d))
            {
                sollpolOrthostreckeEnde = sollpolOrthostreckeStart = Math.Round(sollpolOrthostreckeStart, VernuenftigeDezimalstellen);
            }
        }
    }

    public static (Punkt uegreifungsgerade_am_g_vorn, Punkt uegreifungsgerade_am_g_hint) UebergreifungszeigerKnotenbeitrag(in Linie stossstreckenzugsanfang, in Punkt stossstreckenzugsende, bool uebergreifungszeigerHalbebeneUeberGUZS, double uebergreifungszeigerlaenge = IdealeUebergreifungszeigerlaengeMM)
    {
        // The first segment's direction is turned perpendicular, to the side chosen by the negated
        // flag, and normalised. The start of the first segment and the end node are then each
        // moved by uebergreifungszeigerlaenge (default 400) along it, giving the two pointer
        // nodes.
        Vektor zeigerquerrichtung = stossstreckenzugsanfang.ToVektor().Perpendikular(!uebergreifungszeigerHalbebeneUeberGUZS).Normiert();

        return (
            stossstreckenzugsanfang.P0.NaechsterInEinheitsrichtung(zeigerquerrichtung, uebergreifungszeigerlaenge),
            stossstreckenzugsende.NaechsterInEinheitsrichtung(zeigerquerrichtung, uebergreifungszeigerlaenge)
        );
    }

    internal bool SchneidetDurch(Trapez tpz)
    {
        // A new OrthoLinie array is built on each call, and the first segment that cuts the
        // trapezoid ends the search with true.
        foreach (OrthoLinie stück in OrthoStrecken(Stossstreckenzug))
            if (stück.SchneidetDurch(tpz, out _, true)) return true;

        return false;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static Aufgabenbericht ValidiereUebergreifungszeiger(
        UeberGreifungszeiger gesamtstosszugEingang, UeberGreifungszeiger gesamtstosszugAusgang,
        TasksunguenstigeToleranz<double> winkelZumKollinearitaetspruefung = default)
    {
        // A tolerance of 0 means one degree. The result is success only when neither the three
        // entry nodes nor the three exit nodes are collinear within that angle; otherwise report
        // 1893 is returned with its translated text and the error title.
        double winkeltoleranz = winkelZumKollinearitaetspruefung.Tolerance == 0 ? EinGradInRad : winkelZumKollinearitaetspruefung.Tolerance;
        TasksguenstigeToleranz<Nullbereichsobergrenze<double>> wnkltol = new((Nullbereichsobergrenze<double>)winkeltoleranz);
        if (!Winkel.KollinearitaetBesteht(gesamtstosszugEingang[0], gesamtstosszugEingang[1], gesamtstosszugEingang[2], wnkltol)
            && !Winkel.KollinearitaetBesteht(gesamtstosszugAusgang[0], gesamtstosszugAusgang[1], gesamtstosszugAusgang[2], wnkltol))
            return Aufgabenbericht.Vollerfolgsbericht;

        return new Aufgabenbericht(1893, BamSprache.Uebersetzung(1893), FehlerTitel());
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal static void Segmentorientierungen(System.Span<Linie> segmente, ref System.Span<double> container)
    {
        // The loop runs over container, so segmente must have at least as many entries.
        for (var i = 0; i < container.Length; i++)
        {
            container[i] = segmente[i].OrientierungRad_QuadratI_IV();
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal static bool AbwechselndeSegmentorientierungenOK(double richt, double richt_quer)
    {
        // Returns true when the two orientations differ by about a right angle, that is, when the
        // segments are perpendicular.
        return Winkel.EqualsApprox(Math.Abs(richt - richt_quer), Math.PI / 2d);
    }

    private static string FehlerTitel(bool warnung = false)
        => $"{BamSprache.Uebersetzung(warnung ? 285 : 227)} {BamSprache.Uebersetzung(176)}";

    public void EinheitenUmrechnen(double faktor, byte dezimal = VernuenftigeDezimalstellen)
    {
        // Scales the nodes in place; the inclination cache is not recomputed.
        Punkte_.KoordinatenSkalieren(Stossstreckenzug!, faktor, dezimal);
    }

    /// <summary>
    /// Teilt den Verteilungsbereich in gleich breite Teppiche mit Übergreifung auf.
    /// </summary>
    /// <param name="gesamtverteilungsbereich">Geht <c>von 0 bis <paramref name="gesamtverteilungsbereich"/></c></param>
    /// <param name="uebergreifungslaenge">Bei <c>Positiv</c> werden die Grenzversätze ausgetauscht.</param>
    /// <param name="maxTeppichbreite">Größte zulässige Teppichbreite.</param>
    public static Segmentierung<double> Verteilungslayout(double gesamtverteilungsbereich, WertvorzeichenAngabe<double> uebergreifungslaenge, double maxTeppichbreite)
    {
        double uelae = uebergreifungslaenge.Abs();
        // The strip count is the whole quotient of the range by the usable width (max minus
        // overlap) plus one, and the strip length spreads range plus all overlaps evenly. Example:
        // range 1000, overlap 100 and max 400 give 1000 / 300 = 3 and so 4 strips. Overlaps then
        // total 300, the strip length is 1300 / 4 = 325, and Segmentierung gets 325, 225 and 1000.
        var ttlaenge_nge = (int)(gesamtverteilungsbereich / (maxTeppichbreite - uelae));

        var gesamtteppichzahl = ttlaenge_nge + 1;
        double uelaeGesamt = ttlaenge_nge * uelae;

        double sollabmasz = (gesamtverteilungsbereich + uelaeGesamt) / gesamtteppichzahl;

        var ausgabe = new Segmentierung<double>(sollabmasz, sollabmasz - uelae, gesamtverteilungsbereich);
        // Only a positive sign swaps the boundary offsets; any other sign returns the layout
        // unchanged.
        if (uebergreifungslaenge.Faktor != Vorzeichen.Positiv) return ausgabe;

        return ausgabe.GrenzversetzeAusgetauscht();
    }

    internal static bool KreuztKeineBewehrungsfeldkante(Bewehrungsfeld bfuLSKS, System.ReadOnlySpan<Punkt> stossOrtholinienKnoten, Sollstoss quellstoss, bool stabrichtX, int echteILage)
    {
        double stabOrientierung = Winkel.Orientierung_QuadrantI_IV((double)Winkel.GradInRad(bfuLSKS.StabrichtungGrad(echteILage)));
        if (!AbwechselndeSegmentorientierungenOK(Winkel.RadImQuadrantbereichI_IV(quellstoss.StossstreckenzugInklination_Buffer, new VorzeichensintervallStelle<double>(0.001), true), stabOrientierung))
        {
            return true;
        }

        // In the second check, nodes and field are compared along the same axis, with the field
        // range widened by Linealsprung(3), and no overlap also returns true.
        var stossBereich = new Range(stossOrtholinienKnoten, !stabrichtX);
        Range feldBereich = new Range((System.ReadOnlySpan<Punkt>)bfuLSKS.Knoten, !stabrichtX).Gedehnt(new Linealsprung(3d));
        if (Range.Schnittmenge(in stossBereich, in feldBereich, 0d).IsUngueltig())
        {
            return true;
        }

        var pruefstrecke = new OrthoLinie(0d, feldBereich.Bis, feldBereich.Von, stabrichtX);
        // The edge buffer lives on the stack, with one entry per field node.
        System.Span<Linie> kanten = stackalloc Linie[bfuLSKS.Knotenanzahl];
        bfuLSKS.Kanten(ref kanten);
        Func<Punkt, double> querSelektor = stabrichtX ? Punkt.XKoordSelektor : Punkt.YKoordSelektor;
        // The test line spans the widened field range and is moved to the X (stabrichtX) or Y of
        // each odd-index node; any hit on a field edge gives false.
        for (var i = 1; i < stossOrtholinienKnoten.Length; i += 2)
        {
            pruefstrecke.Quer = querSelektor(stossOrtholinienKnoten[i]);
            if (pruefstrecke.SchneidetEineVon(kanten, out _).HasValue)
            {
                return false;
            }
        }

        return true;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal static Punkt Probepunkt(OrthoStab probe, System.Span<Linie> polygon)
    {
        // Returns the midpoint of probe.
        return probe.Mitte();
    }
}
