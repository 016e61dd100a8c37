using System;
using System.Runtime.CompilerServices;

namespace Melmeren;

/// <summary>
/// One instance is reused across probes by updating the ray rather than creating new ones.
/// </summary>
public record
    RayCastingTools
{
    #region rct-Feld

    public const double ReferenzmaszZumNahpunkteCheck = 24.990000999999996;

    #endregion

    #region orthoStrahl-Eigenschaft

    /// <summary>
    /// Der auf einem Polygonrahmen basierende Beobachtungsstrahl der Linie "durch" den Testpunkt, der zum Ermitteln innerhalb/außerhalb-Lage des Punkts bzgl. eines Polygons dient.
    /// </summary>
    public readonly OrthoLinie OStrahl;

    #endregion

    /// <summary>
    /// Only the ray height and its end X move to the probe; the start X stays at the frame-based
    /// value from construction, so the probe should lie in that same frame.
    /// </summary>
    private void StrahlUpdatenFuer(in Punkt probe) => (OStrahl.Quer, OStrahl.Laengsmax) = (probe.Y, probe.X);

    #region StrahlhoehePruefen-Eigenschaft

    /// <summary>
    /// Die Eigenschaft StrahlhoehePruefen ist wahr, wenn der zu prüfende Punkt "scharf" an einer Polygonknoten-Y-Koordinate liegt. Dann wird nämlich alles anders behandelt.
    /// </summary>
    public bool StrahlhoehePruefen;

    #endregion

    /// <summary>
    /// Leaves StrahlhoehePruefen false; only the public constructors and updates set it.
    /// </summary>
    private RayCastingTools(in Punkt probe, in Rechteck container)
    {
        // The start X is Xmin - 3 (Xmin 10 gives 7), so the ray begins outside the frame at the
        // probe's height.
        var strahl = Strahl(probe, container);

        OStrahl = new OrthoLinie(strahl.P0, strahl.P1);
    }

    /// <summary>
    /// RayCastingTools-Konstruktionsmethode für den im RayCastingVerfahren erforderlichen horizontalen OrthoStrahl, der links vom Polygonrahmen beginnt und am Probenpunkt endet.
    /// </summary>
    public RayCastingTools
    (in Punkt probe,
    Polygon container,
    in Rechteck containerRahmen)
    : this(probe, containerRahmen) =>
        StrahlhoehePruefen = StrahlhoeheChecken(container.Knoten, probe);

    /// <summary>
    /// Only segment start points are compared, which covers every corner when the segments form a
    /// closed chain.
    /// </summary>
    public RayCastingTools(in Punkt probe, Span<Linie> container, in Rechteck containerRahmen) : this(probe, containerRahmen) => 
        StrahlhoehePruefen = StrahlhoeheChecken(container, probe);

    /// <summary>
    /// The probe is the default point and the height flag stays false, so the ray must be updated
    /// for a real probe before use.
    /// </summary>
    public static RayCastingTools InitialisierenOhnePunkte(in Rechteck containerRahmen) => new(default, containerRahmen);

    /// <summary>
    /// Der beim Ray-Casting-Verfahren erforderliche horizontale, am Probenpunkt endende und links vom Polygonrahmen beginnende Strahl wird erstellt.
    /// </summary>
    /// <param name="probe">Der zu prüfende Probenpunkt, an dem der Strahl endet und der je nach Schnitt-Anzahl innerhalb/außerhalb-Erkenntnisse beim RCV liefert.</param>
    /// <param name="container">Der Polygonrahmen, links von dem der Strahl beginnt.</param>
    public static Linie Strahl(in Punkt probe, in Rechteck container) => new(new Punkt(container.Xmin - 3, probe.Y), probe);

    #region Updaten-Methoden
    /// <summary>
    /// RayCastingTools: RCT-Proben haben lediglich immer aktualisierte X-Y-Ortsvektoren und müssen nicht ständig neu erzeugt werden; der Strahl wird kurz vor der Prüfung in einem Polygon auf den Probenpunkt nachgeführt.
    /// </summary>
    internal void StrahlUpdatenFuer(in Punkt probe, Polygon container)  
    { StrahlUpdatenFuer(probe); StrahlhoehePruefen = StrahlhoeheChecken(container.Knoten, probe); }

    /// <summary>
    /// Führt den Strahl auf den Probenpunkt nach und prüft dessen Höhe gegen einen Container aus Liniensegmenten.
    /// </summary>
    internal void StrahlUpdatenFuer(in Punkt probe, Span<Linie> container)      
    { StrahlUpdatenFuer(probe); StrahlhoehePruefen = StrahlhoeheChecken(container, probe); }
    #endregion

    #region Analyse-Methoden

    /// <summary>
    /// Statische Prüfmethode, ob ein Probenpunkt auf der Höhe eines Polygonknotens liegt - dann gehört er zu den Sonderfällen der Schnittprüfung.
    /// Die Bezugskoordinate beim rct-Strahlhoehecheck ist die Y-Koordinate.
    /// </summary>
    /// <param name="polygon">Die Polygonknoten, die bei der Y-Selektion auf Treffer geprüft werden.</param>
    /// <param name="point">Der Probenpunkt, dessen Y-Koordinate gesucht wird.</param>
    public static bool StrahlhoeheChecken(Span<Punkt> polygon, in Punkt point) => polygon.FindIndex(Punkt.YKoordSelektor, point.Y) > -1;

    /// <summary>
    /// Durchsucht ein Liniensegment-Array nach Übereinstimmungen bzgl. einer übergebenen Datenpunkt-Y-Koordinate/Höhe und zeigt an, ob ein Segment-Startpunkt auf dieser Höhe liegt.
    /// </summary>
    /// <param name="polygon">Eine Liniensegment-Liste, deren Startpunkt-Y-Koordinaten verglichen werden.</param>
    /// <param name="point">Der Probenpunkt, dessen Y-Koordinate zum Findvergleich herangezogen wird.</param>
    public static bool StrahlhoeheChecken(Span<Linie> polygon, in Punkt point) => polygon.FindIndex(Linie.SelektorP0Y, point.Y) > -1;

	/// <summary>
	/// True only when the hit coincides with a segment endpoint lying strictly below the other
	/// endpoint. A hit at the upper endpoint, or on a horizontal segment, gives false.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool SchnitthoeheNichtOK(in Punkt schnittPt, in Linie referenz) => 
        (   schnittPt.Equals(referenz.P0) && schnittPt.Y < referenz.P1.Y 
        ||  schnittPt.Equals(referenz.P1) && schnittPt.Y < referenz.P0.Y   );
    #endregion
}
