using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Transactions;
using ValueCollections;

namespace Melmeren;

/// <summary>
/// Mit dem Ausbeulpolygon können Bögen beschrieben und gezeichnet werden.
/// Um einen Bogen beschreiben zu können, entspricht der Ausbeulfaktor
/// <paramref name="hoehe"/> / <paramref name="sehnenLaenge"/>,
/// mit:
/// <list type="bullet">
/// <item><paramref name="hoehe"/> = Den LOT-Abstand der des im Kreisbogen enthaltenen Kreisabschnitts</item>
/// <item><paramref name="sehnenLaenge"/> = Die Gerade, wo der Kreisbogen seine Endpunkte hat.</item>
/// </list>
/// Mit dieser Definition ergeben sich alle weiteren Eigenschaften eines Kreisbogens.<br></br>
/// Alle weiteren nützlichen Informationen lauten wie folgt:<br></br>
/// <list type="number">
/// <item>
///     Der <b>Zentriwinkel</b> des Kreissektors wird mit <c>ZentriWinkel() = 4 * Math.Atan(Math.Abs(ausbeulfaktor))</c> bestimmt.<br></br>
///     Dieser zentriwinkel kann als <i>"Ausbeullüftung"</i> angesehen werden.<br></br>
/// </item>
/// <item>
///     Die <b>Radiuslänge</b> wird mit <c>SegmentRadius(...) = Math.Abs(second.AbstandZum(first) * (1 + ausbeulfaktor * ausbeulfaktor) / (4 * ausbeulfaktor));</c> bestimmt.<br></br>
///     Falls der Abstand weniger als 1µm voneinander entfernt liegt, wird <c>0</c> zurückgegeben (Div0-Error!)
/// </item>
/// <item>
///     Der <b>Umfang</b> wird mit <c>U(Schwellenspielraumwert = 0) = Summe(Segment_i.Radius * Segment_i.ZentriWinkel)</c> (kurz: U(So) = Σ Sσ * Sφ) bestimmt.<br></br>
///     Falls der Abstand weniger als 1µm voneinander entfernt liegt, wird <c>0</c> zurückgegeben (Container-Error!)
/// </item>
/// <item>
///     Die <b>Fläche</b> wird mit <c>F(Schwellenspiel = 0) = F(γ × γ); γ = { All_Ai + Segment_i, falls Ausbeulung > Schwellenspiel1 }</c><br></br>
///     Wenn die Punkte zu nah zueinander sind, wird <c>Ã(..) = F</c> gesetzt, wobei <c>F</c> für den Polygoninhalt steht.
/// </item>
/// </list>
/// </summary>
internal partial class AusbeulPolygon
    : Polygon, ICloneable<AusbeulPolygon>
{
    /// <summary>
    /// Central angle = 4 * atan(|factor|); Ausbeulfaktor() uses the same value as its inverse, so
    /// both must change together.
    /// </summary>
    private const double WINKEL_FAKTOR = 4;
    public double[] Ausbeulfaktoren;
    /// <summary>
    /// Neither constant is read here except as a default threshold.
    /// </summary>
    internal const double VernuenftigerMinAusbeulfaktor = 0.2;
    internal const double VernuenftigeAusbeulfaktorschwelle = 0.001; // 0.1%
    public AusbeulPolygon()
        : base(0, Bool.No, false)
    {
        Ausbeulfaktoren = [];
    }
    public AusbeulPolygon(int anzKnoten = 0, Bool isKreisformig = Bool.No, bool marked = false)
        : base(anzKnoten, isKreisformig, marked)
    {
        Ausbeulfaktoren = new double[anzKnoten];
    }
    public AusbeulPolygon(
        Punkt[] knoten,
        double[]? ausbeulfaktoren = null,
        int id = -1,
        Bool isKreisformig = Bool.No,
        bool marked = false) : base(knoten, id, isKreisformig, marked)
    {
        // One factor per edge: factor i belongs to the edge from node i to node i+1, the last edge
        // wrapping to node 0.
        if (ausbeulfaktoren != null && ausbeulfaktoren.Length != knoten.Length)
            throw new ArgumentException("Die Anzahl der Ausbeulfaktoren muss exakt mit der Anzahl der Knoten übereinstimmen.");

        Ausbeulfaktoren = ausbeulfaktoren ?? new double[knoten.Length];
    }

    /// <summary>
    ///  Bestimmt den Radius des <b>Kreisbogens</b> aus seiner <b>Sehne</b> und dem Ausbeulfaktor (immer positiv!).<br></br>
    /// <i>Teil der Bemaßung eines K-Bogens</i>
    /// </summary>
    /// <param name="sehnenLaenge">Die Länge der Verbindungslinie seiner Endpunkte</param>
    /// <param name="ausbeulfaktor">Die Ausbeulung des Kreisbogens (Quotient aus <b>Sehnenglänge</b> und LOT-Abstand zur <b>Sehne)</b></param>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static double SegmentRadius(
        double sehnenLaenge,
        double ausbeulfaktor)

        => Math.Abs(
            sehnenLaenge *
            (1 + ausbeulfaktor * ausbeulfaktor) /
            (4 * ausbeulfaktor)
        );


    /// <summary>
    /// Die Radiuslänge <b>R</b> wird mit <c>SegmentRadius(...) = Math.Abs(Abstand * (1 + ausbeulfaktor * ausbeulfaktor) / (4 * ausbeulfaktor));</c> bestimmt.<br></br>
    /// Falls der Abstand weniger als 1µm voneinander entfernt liegt, wird <c>0</c> zurückgegeben, wodurch der Bogen teilweise entfernt wird!
    /// </summary>
    /// <param name="ausbeulfaktor">Der Ausbeulfaktor, d.h. der Bogen in seine Teile zerlegt > 1 // Verhältnis Sehnenbreite / Kreissektorhöhe</param>
    /// <param name="sehnenLaenge">Die Länge der Sehne des Bogens, also der Gerade, die die Endpunkte des Bogens verbindet</param>
    /// <param name="ausbeulschwelle">(mit Standardmaßzahlwert 1E-3) Ist der Ausbeulfaktor unterhalb dieses Wertes, wird auf NuLL gesetzt</param>
    /// <param name="minSehnenlaenge">(mit Standardmaßzahlwert 1E-3) Liegt die Sehne unterhalb dieses Wertes, wird auf NuLL gesetzt</param>
    /// <returns>Radiusmaß der Kreisbogen</returns>
    public static double Segmentradius(
        double sehnenLaenge,
        double ausbeulfaktor,
        [Optional, DefaultParameterValue(VernuenftigeAusbeulfaktorschwelle)] Faktor<double> ausbeulschwelle,
        double minSehnenlaenge = 1E-3)
    {
        // Either test returns 0 before SegmentRadius runs, which would otherwise divide by zero
        // when the factor is 0.
        bool unterhalbAusbeulung = Math.Abs(ausbeulfaktor) < ausbeulschwelle;
        bool unterhalbSehne = sehnenLaenge < minSehnenlaenge;

        // Falls die Ausbeulung oder die Sehne viel zu klein sind, dann wird einfach NuLL zurückgegeben!
        if (unterhalbAusbeulung || unterhalbSehne) return 0;
        // Example: chord 2, factor 1 gives 2 * 2 / 4 = 1, a semicircle of radius 1.
        return SegmentRadius(sehnenLaenge, ausbeulfaktor);
    }
    /// <summary>
    /// Gibt den Radius eines virtuellen Kreisbogens zurück, welcher zu einem Ausbeulfaktor zwischen 2 Punkten geschlagen werden kann.
    /// </summary>
    /// <param name="bogenstart">Erster Endpunkt eines ausgebeulten Kreisbogens</param>
    /// <param name="bogenende">Zweiter Endpunkt eines ausgebeulten Kreisbogens</param>
    /// <param name="ausbeulfaktor">Verhältnis Sehnenbreite / Kreissektorhöhe</param>
    /// <param name="ausbeulschwelle">Schwelle der Ausbeulung (in Meter, normalerweise 0.1% =<see cref="VernuenftigeAusbeulfaktorschwelle"/> )</param>
    /// <param name="minSehenenlaenge">Schwelle der Bogenlänge (in Meter, normalerweise 1E-3)</param>
    public static double Segmentradius(
            in Punkt bogenstart,
            in Punkt bogenende,
            double ausbeulfaktor,
            [Optional, DefaultParameterValue(VernuenftigeAusbeulfaktorschwelle)] Faktor<double> ausbeulschwelle,
            double minSehenenlaenge = 1E-3)

        => Segmentradius(bogenstart.AbstandZum(bogenende), ausbeulfaktor, ausbeulschwelle, minSehenenlaenge);

    /// <summary>
    /// Gibt den Ausbeulzentriwinkel in Abhängigkeit des Ausbeulfaktors zurück.
    /// </summary>
    /// <param name="ausbeulfaktor">Verhältnis Sehnenbreite / Kreissektorhöhe</param>
    public static double Ausbeulzentriwinkel(double ausbeulfaktor)
        => WINKEL_FAKTOR * Math.Atan(Math.Abs(ausbeulfaktor));

    /// <summary>
    /// Ausbeulpolygon-Umfang:
    /// Die Bogenumfänge werden mit <c>U(Schwellenspielraumwert = 0) = Summe(Segment_i.Radius * Segment_i.ZentriWinkel)</c> (kurz: U(So) = Σ Sσ * Sφ) bestimmt.<br></br>
    /// </summary>
    public override double Umfang() => Umfang((Faktor<double>)0.0, 0.0);
    /// <summary>
    /// Ausbeulpolygon-Umfang:
    /// Die Bogenumfänge werden mit <c>U(Schwellenspielraumwert = 0) = Summe(Segment_i.Radius * Segment_i.ZentriWinkel)</c> (kurz: U(So) = Σ Sσ * Sφ) bestimmt.<br></br>
    /// </summary>
    /// <param name="ausbeulschwelle">Schwelle der Ausbeulung (in Meter, normalerweise 0.1% =<see cref="VernuenftigeAusbeulfaktorschwelle"/> )</param>
    /// <param name="minSehenenlaenge">Schwelle der Bogenlänge (in Meter, normalerweise 1E-3)</param>
    public double Umfang(
        [Optional, DefaultParameterValue(VernuenftigeAusbeulfaktorschwelle)] Faktor<double> ausbeulschwelle,
        double minSehenenlaenge = 1E-3
    )
    {
        double gesamt = 0;
        int anzahl = Knoten.Length;
        // An empty outline has perimeter 0; the modulo below would otherwise divide by zero.
        if (anzahl == 0) return 0;
        for (int i = 0; i < anzahl; i++)
        {
            Punkt start = Knoten[i];
            // The modulo closes the outline, so the last node connects back to the first.
            Punkt ende = Knoten[(i + 1) % anzahl]; // stellt sicher, dass, wenn i nochmal wieder beim Anfang Knoten reiht, das Ende wieder reingeben kann.
            double ausbeulfaktor = Ausbeulfaktoren[i];
            double länge = start.AbstandZum(ende);

            // The overload without parameters passes a threshold of 0, so only a factor of exactly
            // 0 is measured as a straight edge.
            if (ausbeulfaktor == 0 || Math.Abs(ausbeulfaktor) < ausbeulschwelle)
            {
                // Segment ist gerade
                gesamt += länge;
            }
            else
            {
                // Segment ist ausgebeult
                double radius = Segmentradius(
                            länge,
                            ausbeulfaktor,
                            ausbeulschwelle,
                            minSehenenlaenge
                        );
                // Arc length = radius * central angle. Example: chord 2, factor 1 gives 1 * π. A
                // chord shorter than the minimum makes the radius 0, so that edge adds nothing.
                gesamt += radius * Ausbeulzentriwinkel(ausbeulfaktor);
            }
        }
        return gesamt;
    }

    /// <summary>
    /// Globale Fläche vom Polygon bestimmen
    /// </summary>
    public override WertvorzeichenAngabe<double> Flaeche()
        => Flaeche((Faktor<double>)0.0, 0.0);

    /// <summary>
    /// Globale Fläche vom Polygon bestimmen
    /// </summary>
    /// <param name="ausbeulschwelle">Schwelle der Ausbeulung (in Meter, normalerweise 0.1% =<see cref="VernuenftigeAusbeulfaktorschwelle"/> )</param>
    /// <param name="minSehnenlaenge">Schwelle der Bogenlänge (in Meter, normalerweise 1E-3)</param>
    public WertvorzeichenAngabe<double> Flaeche(
            [Optional, DefaultParameterValue(VernuenftigeAusbeulfaktorschwelle)] Faktor<double> ausbeulschwelle,
            double minSehnenlaenge = 1E-3)
    {
        int anzahl = Knoten.Length;
        if (anzahl == 0) return default;
        // The straight-edge area is computed first, and its sign decides whether outward bulges
        // add or subtract.
        var BasisPolygonflaeche = base.Flaeche();

        // Vorzeichen der Basisfläche steuert auch Vorzeichen der Bogenflächen
        double basisValue = BasisPolygonflaeche.Abs();
        // Mirrors the arc contributions when the nodes run in the negative direction, so that a
        // given bulge side grows or shrinks the area in both winding orders.
        double sigma = BasisPolygonflaeche.Faktor == Vorzeichen.Negativ ? -1.0 : 1.0;

        double ausbeulFlaecheSumme = 0
            ;
        for (int i = 0; i < anzahl; i++)
        {
            double ausbeulFaktor = Ausbeulfaktoren[i];
            // Edges below the threshold add no segment area; their share is already in the base
            // area.
            if (ausbeulFaktor == 0 || Math.Abs(ausbeulFaktor) < ausbeulschwelle) continue;

            Punkt start = Knoten[i];
            Punkt ende = Knoten[(i + 1) % anzahl];

            double radius = Segmentradius(
                            start.AbstandZum(ende),
                            ausbeulFaktor,
                            ausbeulschwelle,
                            minSehnenlaenge
                        );
            double zentriwinkel = Ausbeulzentriwinkel(ausbeulFaktor);
            double segmentFlaeche = Kreisbogen.Segmentflaecheninhalt(radius, zentriwinkel);
            // A negative factor bulges to the other side of the chord and removes its segment
            // area.
            double extErg = segmentFlaeche * (ausbeulFaktor < 0 ? -1 : 1) * sigma;
            ausbeulFlaecheSumme += extErg;
        }

        // The result is always stored as positive, even if the bulges cancel more than the base
        // area.
        return new(basisValue + ausbeulFlaecheSumme, Vorzeichen.Positiv);
    }

    /// <summary>
    /// Tesseliert das Ausbeulpolygon in ein elementares Polygon.
    /// </summary>
    /// <param name="segmenteProBogen">Anzahl der Segmente pro Bogen (≥ 1)</param>
    /// <param name="ausbeulschwelle">Schwelle der Ausbeulung (Standard = 1e-6)</param>
    /// <param name="epsilonAbstand">Maximaler Abstand zwischen Bogenpunkten (Standard = 1e-3)</param>
    /// <returns>Ein <see cref="Polygon"/> mit diskretisierten Bogenpunkten</returns>
    public Polygon Tesselliere(
        int segmenteProBogen = 8,
        double ausbeulschwelle = 1e-6,
        double epsilonAbstand = 1e-3)
    {
        int anzahl = Knoten.Length;
        if (anzahl == 0)
            return new Polygon([], Id, IsKreisformig, Markiert);

        using ValueList<Punkt> tessellatedPunkte = ValueList<Punkt>.FromBuffer(new Punkt[anzahl * segmenteProBogen]);

        for (int i = 0; i < anzahl; i++)
        {
            var start = Knoten[i];
            var ende = Knoten[(i + 1) % anzahl];
            var ausbeul = Ausbeulfaktoren[i];

            // Only the start point is added; the end point arrives as the next edge's start, which
            // avoids duplicates at the corners.
            tessellatedPunkte.Add(start); // Startpunkt des Bogens hinzufügen

            // Straight edges and a segment count of 1 keep only the corner point.
            if (Math.Abs(ausbeul) <= ausbeulschwelle || segmenteProBogen <= 1)
                continue;
            // Kreisbogen erzeugen
            Kreisbogen bogen = Ausbeulbogen(start, ende, ausbeul, ausbeulschwelle, epsilonAbstand);

            double winkelBereich = bogen.EndWinkel - bogen.StartWinkel;

            // Winkelrichtung prüfen
            if (ausbeul < 0 && winkelBereich > 0) winkelBereich -= 2 * Math.PI;
            if (ausbeul > 0 && winkelBereich < 0) winkelBereich += 2 * Math.PI;

            for (int j = 1; j < segmenteProBogen; j++)
            {
                // t runs strictly between 0 and 1, so the arc's own end points are not repeated.
                double t = j / (double)segmenteProBogen;
                double winkel = bogen.StartWinkel + winkelBereich * t;
                var punkt = bogen.Kreisumfangspunkt(winkel);
                tessellatedPunkte.Add(punkt);
            }
        }

        return new Polygon(tessellatedPunkte.ToArray(), Id, IsKreisformig, Markiert);
    }



    /// <summary>
    /// Bestimmt den Ausbeulfaktor aus Sehnenlänge und Sehnenhöhe des Kreisbogens
    /// </summary>
    /// <param name="sehnenLaenge">Sehne vom Kreisbogen</param>
    /// <returns>Ausbeulfaktor</returns>
    public static double AusbeulfaktorAusSehne(double sehnenLaenge, double sehnenHoehe)
    {
        // An equal sign on both inputs gives a positive factor; a chord length of 0 divides by
        // zero.
        return 2 * sehnenHoehe / sehnenLaenge;
    }

    /// <summary>
    /// Nützlich bei generativem Aufbau des Polygon-Ausbeulfaktoren-Array
    /// </summary>
    public static double Ausbeulfaktor(Winkel<double> gesamtWinkelRad, Anzahl<int> anzahlSegmente)
    {
        // Splits a total angle evenly over the segments and inverts Ausbeulzentriwinkel for each.
        // Example: π over 2 segments gives tan(π/8), about 0.414.
        return Math.Tan((gesamtWinkelRad.Wert / anzahlSegmente.Wert) / WINKEL_FAKTOR);
    }


    /// <summary>
    /// Ändert im Array die Ausbeulung für einen gewissen Bogen- tu bedenken, ein Bogen besteht aus 2 eckpunkten
    /// also hat 5 eckpunkte 4 Bögen
    /// </summary>
    public void SetzeAusbeulfaktor(int index, double faktor)
    {
        var buffer = Ausbeulfaktoren;
        // The index is an edge index, 0 to node count - 1, the last edge closing the outline.
        if (index < 0 || index >= Ausbeulfaktoren.Length)
            throw new ArgumentOutOfRangeException(nameof(index));
        buffer[index] = faktor;
    }

    /// <summary>
    /// Copies the nodes and the factors so the clone's arrays can change without touching this
    /// instance.
    /// </summary>
    public AusbeulPolygon Clone() => new(
        Knoten?.CloneValueTypes(),
        Ausbeulfaktoren?.CloneValueTypes(),
        Id,
        IsKreisformig,
        Markiert
    );
}
