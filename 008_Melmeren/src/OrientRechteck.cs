/*
 * Models a rectangle in the plane by an insertion corner, a width, a height and the inclination of
 * the width side in radians, and derives everything else from those four values. Most methods
 * first fill a four-slot corner buffer on the stack or in an InlineArray4. They then turn it into
 * edges, axes, containment tests or intersection results, so nothing is kept between calls. Edges
 * are built from consecutive corners with edge i ending at corner i, which puts the width edge at
 * index 1, while Kantendaten stores each edge under its start corner instead. Transformations and
 * rebasings move or reorder the corners and rebuild a new value from the edge corner 0 → corner 1
 * plus corner 2, since the readonly fields cannot change.
 */
using Microsoft.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Melmeren;

/// <summary>
/// 2D mit Neigung
/// </summary>
public readonly partial struct OrientRechteck
{
    /// <summary>
    /// Corner from which the width and height sides start; the other corners follow by stepping
    /// along the width and height directions.
    /// </summary>
    public readonly Punkt Einfuegept;
    /// <summary>
    /// Side lengths; the width side runs along NeigungDerBreiteInRad and the height side along its
    /// perpendicular.
    /// </summary>
    public readonly double Breite, Hoehe;
    /// <summary>
    /// Angle of the width side in radians; exactly 0 makes AufUntenlinksUmbasiert return the value
    /// unchanged.
    /// </summary>
    public readonly double NeigungDerBreiteInRad;



    /// <summary>
    /// MaxPaarSchnittstellenanzahl works out as 4 * 2 * 2 = 16. BreitekantenindexImPolygonlumlauf
    /// is 1 because edge i runs from corner i−1 to corner i, so the width edge from corner 0 to
    /// corner 1 lands at index 1.
    /// </summary>
    public const byte Knotenanzahl = 4,
        Kantenanzahl = Knotenanzahl,
        MaxPaarSchnittstellenanzahl = Knotenanzahl * 2 * 2,
        BreitekantenindexImPolygonlumlauf = 1;
    #region Lesen
    /// <summary>
    /// Width is the line's length and height is taken as given; the insertion corner is the line's
    /// start unless breiteneinfuegeknoten selects its end.
    /// </summary>
    public OrientRechteck (
         in Linie breitenentlang,
         BinaryNumSys breiteneinfuegeknoten,
         // mit angenommener Ausrichtung der nächsten Breite in −90 oder 90°
         double hoehe)
    {
        Punkt pt = breitenentlang.P0;
        double neigung = breitenentlang.InklinationRad();

        // Starting at P1 means the width runs back towards P0, so the inclination is turned round
        // to keep the width pointing from the insertion corner along the line.
        if (breiteneinfuegeknoten == BinaryNumSys.N1)
        {
            pt = breitenentlang.P1;
            neigung = Winkel.RadialzeigerichtungUmgekehrt(neigung);
        }
        Breite = breitenentlang.Laenge();
        Hoehe = hoehe;
        NeigungDerBreiteInRad = neigung; Einfuegept = pt;
    }
    /// <summary>
    /// Width becomes the distance between the parallels and height the start edge's length, with
    /// the insertion corner at the start edge's P0 and the width turned by −π/2 from the start
    /// edge, so the width runs across the parallels.
    /// </summary>
    public OrientRechteck(in GleichorientierteParallelen randkanten) : this(in randkanten.Startkante.P0, randkanten.Abstand(), randkanten.Startkante.Laenge(), randkanten.Startkante.InklinationRad() -
    Math.PI / 2, false)
    {
    }
    public static OrientRechteck New(Teppichdaten teppich)
    {
        // When the band offset marks the origin at the placement location, the placement is first
        // reversed along the bar direction by the carpet's width. The rectangle then takes the
        // carpet's Laenge as width and Breite as height, inclined like the distribution direction
        // in the XY plane.
        Bewehrungsplatzierung teppichplat = teppich.Bandoffset0.UrsprungsptAmPxmlTepOrt ? teppich.Placement.OrtStabrichtungUmgekehrt(teppich.Breite)
            : teppich.Placement;

        Punkt ln = teppichplat.Ort.ToPunkt();
        return new(in ln, teppich.Laenge, teppich.Breite, teppichplat.StabverteilungsrichtungEV.InklinationRadAuf(Raumaebene.XY), false);
    }
    [Deprecated_("Funktioniert gut aber veraltet. Aktuellste ist Mittelpunkt")]
    public Punkt Mitte()
    {
        // Averages the four corners; Mittelpunkt reaches the center by two steps without building
        // corners.
        Span<Punkt> knoten = stackalloc Punkt[Knotenanzahl];
        Knoten(ref knoten);

        return knoten.Mitte();
    }
    public Punkt Mittelpunkt()
    {
        // Steps half the width along the width direction, then half the height along the height
        // direction; for width 4, height 2 and inclination 0 the center lies 2 along x and 1 along
        // the height direction from the insertion corner.
        var (breiteRichtungEV, hoeheRichtungEV) = Richtungsvektoren_EV();
        return Einfuegept.NaechsterInEinheitsrichtung(in breiteRichtungEV, Breite / 2).NaechsterInEinheitsrichtung(in hoeheRichtungEV, Hoehe / 2);
    }
    /// ermittelt den Punkt untenlinks mittels ggf. vorzeichenumgekehrter Hoehe und Breite
    internal Punkt UntenlinksGKS(out Index knoten)
    {
        // Adds only the negative x and y parts of the width vector (B·cos, B·sin) and of a height
        // vector taken as (−H·sin, H·cos) to the insertion corner, giving the smallest x and y the
        // sides reach. For inclination π, width 4 and height 2 the result is insertion point − (4,
        // 2) and knoten is 3. Signs are tested against exact zero, so at multiples of 90° the
        // rounded sine and cosine decide.
        var (sinNg, cosNg) = Math.SinCos(NeigungDerBreiteInRad);
        double xBreitenBeitrag = 0.0;
        if (cosNg < 0)
        { xBreitenBeitrag += Breite * cosNg; }

        if (sinNg > 0)//zwischen 0 und 180°
        { xBreitenBeitrag -= Hoehe * sinNg; }

        double yHoehenBeitrag = 0.0;
        if (sinNg < 0)
        { yHoehenBeitrag += Breite * sinNg; }
        if (cosNg < 0)
        { yHoehenBeitrag += Hoehe * cosNg; }


        // Maps the sign quadrant of the inclination to a corner index: first quadrant 0, fourth 1,
        // third 2, second 3.
        if (cosNg >= 0)
        { knoten = (Index)(sinNg >= 0 ? 0 : 1); }
        else
        { knoten = (Index)(sinNg >= 0 ? 3 : 2); }


        return new(Einfuegept.X + xBreitenBeitrag, Einfuegept.Y + yHoehenBeitrag);
    }

    /// <summary>
    ///   <para>
    /// Index: 0 bis 3 im uhrzeigersinn vom anfangspunkt
    ///</para>
    /// </summary>
    internal InlineArray4<Punkt> Knoten_()
    {
        // Fills the inline array through a span over its own storage, so no heap array is needed.
        InlineArray4<Punkt> result = new();
        Span<Punkt> knoten = result.AsSpan();
        Knoten(ref knoten);

        return result;
    }
    /// <summary>
    ///   <para>
    /// Index: 0 bis 3 im uhrzeigersinn vom anfangspunkt
    ///</para>
    /// </summary>
    public Punkt[] Knoten()
    {
        // Heap-allocated counterpart of Knoten_ for callers that need a Punkt[].
        var result = new Punkt[Knotenanzahl];
        Span<Punkt> knoten = result;
        Knoten(ref knoten);
        return result;
    }
    /// <summary>
    /// Passes the middle position 0.5 to Zwischenachse.
    /// </summary>
    public Linie Symmetrieachse(bool hoehenachse)//false für breitenachse
   => Zwischenachse(hoehenachse, (Intervall01stelle<double>)0.5);
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal Linie Zwischenachse(bool hoehenachse, Intervall01stelle<double> achsensposition)
    {
        // A height axis starts at the given fraction of the width and spans the full height;
        // otherwise the line starts at that fraction of the height and spans the full width. For
        // width 4, height 2 and position 0.5 the height axis starts 2 along the width and is 2
        // long.
        var (breiteRichtungEV, hoeheRichtungEV) = Richtungsvektoren_EV();


        Punkt p0;
        if (hoehenachse)
        {
            p0 = Einfuegept.NaechsterInEinheitsrichtung(in breiteRichtungEV, Breite * achsensposition.Wert);
            return new Linie(in p0, p0.NaechsterInEinheitsrichtung(in hoeheRichtungEV, Hoehe));
        }
        p0 = Einfuegept.NaechsterInEinheitsrichtung(hoeheRichtungEV, Hoehe * achsensposition.Wert);

        return new Linie(in p0, p0.NaechsterInEinheitsrichtung(in breiteRichtungEV, Breite));
    }
    /// <summary>Erstellt Diagonale vom angegebenen Knoten zum diagonal liegenden aus.</summary>
    /// <param name="von">Anfangsknoten, auf welchem die Diagonale start.
    /// Die Indexe verlaufen im Uhrzeigersinn beginnend mit dem Anfangspunkt.</param>
    public Linie Diagonale(Ablaufgrenze von)
    {
        // Pairs the chosen corner with the one two positions later in the corner order, which is
        // the opposite corner.
        Span<Punkt> knoten = stackalloc Punkt[Knotenanzahl];
        Knoten(ref knoten);

        Index vonIndex = (Index)(int)von;
        return new(knoten[(int)vonIndex], knoten[(int)(vonIndex + 2)]);
    }
    public Rechteck BoundingBox()
    {
        // Builds the axis-aligned box from the four corners.
        Span<Punkt> knoten = stackalloc Punkt[Knotenanzahl];
        Knoten(ref knoten);

        return new(knoten, 0);
    }
    /// <param name="radialinkrement">Faktor der Diagonallänge</param>
    public Kreisbogen Umkreis([Optional, DefaultParameterValue(1d)] Faktor<double> radialinkrement)
    => new(0.5 * Diagonallaenge() * radialinkrement, Mittelpunkt(), 0, 2 * Math.PI);
    /// <summary>
    /// Unit vector of the inclination plus its perpendicular; Mittelpunkt, Zwischenachse and the
    /// other stepping methods take both directions from here.
    /// </summary>
    public (Vektor breiteRichtungEV, Vektor hoeheRichtungEV) Richtungsvektoren_EV()
    {
        Vektor b = new(NeigungDerBreiteInRad, true);
        return (b, b.Perpendikular());
    }
    public OrientRechteck Transformiert(in Matrix3x3 m)
    {
        // Transforms the corners in place, then rebuilds from the edge corner 0 → corner 1 and
        // from corner 2, so width, height and inclination come from the transformed corners, not
        // from the old fields.
        Span<Punkt> knoten = stackalloc Punkt[Knotenanzahl]; Knoten(ref knoten);
        m.Transformiere2D(knoten);


        Linie breitenLinie = knoten[0].LinieZu(in knoten[1]);
        return new(in breitenLinie, in knoten[2]);
    }
    public OrientRechteck Transformiert(in Matrix4x4 m)
    {
        // Same path as the 3×3 overload, with a 4×4 matrix applied to the planar corners.
        Span<Punkt> knoten = stackalloc Punkt[Knotenanzahl]; Knoten(ref knoten);
        m.Transformiere2D(knoten);

        Linie breitenLinie = knoten[0].LinieZu(in knoten[1]);
        return new(in breitenLinie, in knoten[2]);
    }
    /// <summary>
    /// Rotation by the inclination about the insertion corner.
    /// </summary>
    public Matrix3x3 Orientierungsmatrix() => Matrix3x3.DrehmatrixUm(NeigungDerBreiteInRad, true, in Einfuegept);


    /// <summary>
    /// Marked obsolete with the error flag set, so any call to it stops compilation.
    /// </summary>
    [Obsolete("NichtGetestetAttribute", true)]
    internal OrientRechteck TransformImLKSysVom(in OrientRechteck zielLKSys, bool neigungsgleicheitErzwingen = true)
    {
        Matrix3x3 mat;
        OrientRechteck ergebnis;
        // Combines the own orientation with the inverse of the target's orientation and applies
        // the product to this rectangle.
        Matrix3x3 aktureller_ColToII = Orientierungsmatrix();
        Matrix3x3 zielkysKehrwert_ColToII = zielLKSys.Orientierungsmatrix();
        zielkysKehrwert_ColToII = zielkysKehrwert_ColToII.Kehrmatrix();

        mat = Matrix3x3.KombiMatrix(in aktureller_ColToII, in zielkysKehrwert_ColToII);
        ergebnis = Transformiert(in mat);

        // When the result's inclination is opposite to the target's at 3 decimals, it is rebuilt
        // from the corner at Rechteck.Anfangsdiagonalindexe.Item2 with the target's inclination
        // and the same size.
        if (neigungsgleicheitErzwingen
            && Winkel.RadialzeigerichtungenEntgegengesetzt(ergebnis.NeigungDerBreiteInRad, zielLKSys.NeigungDerBreiteInRad, 3))
        {
            var knoten =  (ergebnis.Knoten_());
            ReadOnlySpan<Punkt> punkte = knoten;
            ergebnis = new(punkte[(int)Rechteck.Anfangsdiagonalindexe.Item2], ergebnis.Breite, ergebnis.Hoehe, zielLKSys.NeigungDerBreiteInRad, false);
        }
        return ergebnis;
    }
    internal OrientRechteck LKoordsystemUmbasiertAufQuadrantenVom(in OrientRechteck zielLKSys, [Optional, DefaultParameterValue(-0.001)] Vorzeichensoffenintervallstelle<double> quadrantenfolgeuebergreifung)
    {
        // The same overlap value serves as all three quadrant boundary tolerances.
        var ülappen = (quadrantenfolgeuebergreifung.Wert, quadrantenfolgeuebergreifung.Wert, quadrantenfolgeuebergreifung.Wert);
        Quadrant bereichAktuel = new Winkel<double>(NeigungDerBreiteInRad).Quadrant(ülappen);
        int quadrantenunterschiedVon_Aktuell_zu_Ziel =
            (int)new Winkel<double>(zielLKSys.NeigungDerBreiteInRad).Quadrant(ülappen)
            - (int)bereichAktuel;

        // Equal quadrants of both inclinations need no rebasing, so this rectangle is returned
        // unchanged.
        if (quadrantenunterschiedVon_Aktuell_zu_Ziel == 0)
        {
            return this;
        }

        // From index 0 the signed quadrant difference is stepped within four positions to pick the
        // corner that becomes the new insertion corner.
        Index knotenindex0StartExklusiv = new(0);
        var drehknoten = knotenindex0StartExklusiv.Naechster(new WertvorzeichenAngabe<int>(quadrantenunterschiedVon_Aktuell_zu_Ziel, Vorzeichen.I), 4);

        return LKoordsystemUmbasiertAufKnoten((QuaternaryNumSys)drehknoten.Wert);
    }

    /// <summary>Umbasierung im eigenen Koordinatensystem auf einen angegebenen Knoten.</summary>
    public OrientRechteck LKoordsystemUmbasiertAufKnoten(QuaternaryNumSys einfuegeknotenindex)
    {
        // The default index is corner 0, which already is the insertion corner.
        if (einfuegeknotenindex == default)
        {
            return this;
        }

        // Ersatzeinfügeknoten
        Span<Punkt> knoten = stackalloc Punkt[Knotenanzahl];
        Knoten(ref knoten);

        // Shifts the corners so the chosen one comes first, keeping their cyclic order; the new
        // width edge then starts at that corner and corner 2 sets the height.
        knoten.NachUntenVerschiebenBis((int)einfuegeknotenindex, true);
        Linie breitenLinie = knoten[0].LinieZu(knoten[1]);
        return new(in breitenLinie, in knoten[2]);
    }

    /// <summary>Umbasierung im eigenen Koordinatensystem auf den nächsten geneigten Knoten, der nach unten links zeigt.</summary>
    /// <returns>Ersatzrechteck</returns>
    public OrientRechteck AufUntenlinksUmbasiert()
    {
        //wenn gleich
        if (NeigungDerBreiteInRad == 0d)
        {
            return this;
        }

        // Only the corner index is used; the computed point is discarded.
        UntenlinksGKS(out var knoten);

        return LKoordsystemUmbasiertAufKnoten((QuaternaryNumSys)knoten.Wert);
    }
    /// <summary>
    /// Turns about Mittelpunkt; the degree flag is inverted because EinfuegeptGedrehtUm expects a
    /// radians flag.
    /// </summary>
    internal OrientRechteck GedrehtUmMitte(Winkel<double> winkel)
    => EinfuegeptGedrehtUm(Mittelpunkt(), winkel.Wert, !winkel.InGrad);
    /// <summary>
    /// Turns about the corner average from Mitte instead of Mittelpunkt.
    /// </summary>
    public OrientRechteck EinfuegeptGedrehtUmMitte(double winkel, bool winkelInRad)
   => EinfuegeptGedrehtUm(Mitte(), winkel, winkelInRad);
    /// <summary>
    /// Matrix rotation, also about Mitte.
    /// </summary>
    public OrientRechteck GedrehtUm(in Matrix3x3 drehmat)
    => EinfuegeptGedrehtUm(Mitte(), in drehmat);
    public OrientRechteck VerschobenUm(double masz, in Vektor richtungEV)
    {
        // Moves the insertion corner by masz along the unit direction; size and inclination stay.
        Punkt pt = Einfuegept.NaechsterInEinheitsrichtung(richtungEV, masz);
        return new(in pt, Breite, Hoehe, NeigungDerBreiteInRad, false);
    }
    /// <summary>
    /// With einfugePtIsZentrum the given point is handed on as the center instead of the corner.
    /// </summary>
    internal OrientRechteck VerschobenAuf(in Punkt einfuegept, bool einfugePtIsZentrum = false)
    => new(in einfuegept, Breite, Hoehe, NeigungDerBreiteInRad, einfugePtIsZentrum);

    public Optional<OrientRechteck> Vereinige(in OrientRechteck anderes, [Optional, DefaultParameterValue(0.001)] RechtsoffenIntervall01stelle<double> winkeltoleranz)
    {
        // Merging is only attempted when the inclinations differ by a multiple of 90° within the
        // tolerance; otherwise an empty Optional is returned.
        var _2NgDiff = Winkel<double>.DrehwinkelRad(NeigungDerBreiteInRad, anderes.NeigungDerBreiteInRad);

        var qt = new TasksguenstigeToleranz<Nullbereichsobergrenze<Vorzeichensoffenintervallstelle<double>>>(
            new Nullbereichsobergrenze<Vorzeichensoffenintervallstelle<double>>((Vorzeichensoffenintervallstelle<double>)winkeltoleranz.Wert));

        if (!Winkel.IsQuadrantenwinkel(_2NgDiff.Abs(), qt))
        {
            return default;
        }

        // Equal inclinations use the other rectangle as it is; otherwise it is rebased onto the
        // corner matching this rectangle's quadrant so its edge indices line up with these.
        OrientRechteck anderesIncattBereich = Zahlen_.EqualsApprox(_2NgDiff.Wert, 0, winkeltoleranz.Wert)
            ? anderes
            : anderes.LKoordsystemUmbasiertAufQuadrantenVom(this, (Vorzeichensoffenintervallstelle<double>)(-0.001));

        var knoten = Knoten_();
        var andereKnoten = anderesIncattBereich.Knoten_();
        var kante = Kanten_(knoten);
        var andereKante = Kanten_(andereKnoten);

        // Edge 1 is the width edge and edge 2 the following height edge; each is merged with the
        // projection of the other rectangle's edge at the same index.
        ref Linie davor = ref kante[BreitekantenindexImPolygonlumlauf];
        ref Linie danach = ref kante[2];

        Linie pseudokroppDavor = davor.VereinigungMitProjektionVon(in andereKante[BreitekantenindexImPolygonlumlauf]),
            pseudokroppDanach = danach.VereinigungMitProjektionVon(in andereKante[2]);

        var (sin, cos) = Math.SinCos(NeigungDerBreiteInRad);

        // Rotates the start of the merged width edge and of the merged height edge into the local
        // frame, takes local x from the first and local y from the second, and rotates that pair
        // back. For inclination 0 this is simply (pseudokroppDavor.P0.X, pseudokroppDanach.P0.Y).
        Punkt drehkorrektur = new(pseudokroppDavor.P0.X * cos + pseudokroppDavor.P0.Y * sin,
            -pseudokroppDanach.P0.X * sin + pseudokroppDanach.P0.Y * cos);

        Punkt einfuegept = new(drehkorrektur.X * cos - drehkorrektur.Y * sin, drehkorrektur.X * sin + drehkorrektur.Y * cos);
        // The merged edge lengths become width and height, keeping this rectangle's inclination.
        return new OrientRechteck(in einfuegept, pseudokroppDavor.Laenge(), pseudokroppDanach.Laenge(), NeigungDerBreiteInRad, false);
    }
    #endregion

    #region other
    /// <summary>
    /// Edge i runs from corner i−1 to corner i, with edge 0 closing the loop from the last corner;
    /// id is passed into each line.
    /// </summary>
    public Linie[] Kanten(int id = -1)
    {
        Span<Punkt> knoten = stackalloc Punkt[Knotenanzahl];
        Knoten(ref knoten);

        return Kanten(knoten, id);
    }
    public InlineArray4<Linie> Kanten_(int id = -1) => Kanten_(Knoten_(), id);
    /// <param name="puffer">leere Span für Knoten</param>
    public void Kanten(ref Span<Linie> speicherpool, Span<Punkt> puffer, int id = -1)
    {
        // The buffer is overwritten with this rectangle's corners before the edges are built from
        // it.
        Knoten(ref puffer);
        Kanten(in puffer, ref speicherpool, id);
    }
    /// <param name="knoten">rechteckige Knotenseq</param>
    internal static Linie[] Kanten(Span<Punkt> knoten, int id = -1)
    {
        // One edge per corner, allocated on the heap.
        Linie[] result = new Linie[knoten.Length];
        Span<Linie> sp = result;
        Kanten(in knoten, ref sp, id);
        return result;
    }
    /// <summary>
    ///   <para>
    /// Breitenkante ist im Polygonumlauf Index<br/>: <see cref="BreitekantenindexImPolygonlumlauf"/>
    ///</para>
    /// </summary>
    /// <param name="knoten"> innerhalb rechteckig strukturierte Allokationen auf Stackspeicher</param>
    /// <param name="speicherpool">Falls zu klein, wird dynamischer Speicher reserviert</param>
    internal static void Kanten(in Span<Punkt> knoten, ref Span<Linie> speicherpool, int id = -1)
    {
        //vergrößern also einlagern
        if (speicherpool.Length < knoten.Length)
        { speicherpool = new Linie[knoten.Length]; }

        if (knoten.Length == 0)//sonst exception
        { return; }

        // davor starts at the last corner so the first edge closes the polygon, then is re-pointed
        // to each corner in turn. A pool longer than the corners keeps its extra entries
        // untouched.
        ref Punkt davor = ref knoten[^1];
        for (int i = 0; i < knoten.Length; i++)
        {
            ref Punkt knoten_Im_maerzButNavl = ref knoten[i];
            speicherpool[i] = new(in davor, in knoten_Im_maerzButNavl, id);
            davor = ref knoten_Im_maerzButNavl;
        }
    }
    /// <summary>
    /// Same loop over an InlineArray4, with the last corner fixed at index 3.
    /// </summary>
    [Ermittlung(nameof(BreitekantenindexImPolygonlumlauf))]
    internal static void Kanten(InlineArray4<Punkt> knoten, ref Span<Linie> speicherpool, int id = -1)
    {
        //vergrößern also einlagern
        if (speicherpool.Length < knoten.Length)
        { speicherpool = new Linie[knoten.Length]; }

        if (knoten.Length == 0)//sonst exception
        { return; }

        ref Punkt davor = ref knoten[3];
        for (int i = 0; i < knoten.Length; i++)
        {
            ref Punkt knoten_Im_maerzButNavl = ref knoten[i];
            speicherpool[i] = new(in davor, in knoten_Im_maerzButNavl, id);
            davor = ref knoten_Im_maerzButNavl;
        }
    }
    /// <summary>
    /// Returns the edges by value in an InlineArray4, so neither a pool nor a heap array is
    /// involved.
    /// </summary>
    [Ermittlung(nameof(BreitekantenindexImPolygonlumlauf))]
    public static InlineArray4<Linie> Kanten_(InlineArray4<Punkt> knoten, int id = -1)
    {
        InlineArray4<Linie> result = new();

        ref Punkt davor = ref knoten[3];
        for (int i = 0; i < knoten.Length; i++)
        {
            ref Punkt knoten_Im_maerzButNavl = ref knoten[i];
            result[i] = new(in davor, in knoten_Im_maerzButNavl, id);
            davor = ref knoten_Im_maerzButNavl;
        }

        return result;
    }
    internal static Linie[][] Kanten(Punkt[][] rechteckenknoten, int id = -1)
    {
        // Each rectangle's corner array gets its own edge array of the same length, filled through
        // the span overload.
        Linie[][] result = new Linie[rechteckenknoten.Length][];

        for (int i = 0; i < rechteckenknoten.Length; i++)
        {
            Punkt[] knoten = rechteckenknoten[i];
            Span<Linie> lk = result[i] = new Linie[knoten.Length];
            {
                Span<Punkt> knotenlaeufe = knoten;
                Kanten(in knotenlaeufe, ref lk, id);
            }
        }
        return result;
    }
    internal static Linie[][] Kanten(InlineArray4<Punkt>[] rechteckenknoten, int id = -1)
    {
        // Each set of four corners gets a four-edge array filled by the InlineArray4 overload.
        var result = new Linie[rechteckenknoten.Length][];

        for (int i = 0; i < rechteckenknoten.Length; i++)
        {
            var knoten = rechteckenknoten[i];
            Span<Linie> lk = result[i] = new Linie[knoten.Length];
            Kanten(knoten, ref lk, id);
        }
        return result;
    }
    internal static Span<InlineArray4<Linie>> Kanten_(InlineArray4<Punkt>[] rechteckenknoten, int id = -1, Span<InlineArray4<Linie>> puffer = default)
    {
        // The caller's buffer is used when long enough, otherwise a new array; the returned slice
        // holds one entry per input rectangle.
        if (puffer.Length < rechteckenknoten.Length)
        { puffer = new InlineArray4<Linie>[rechteckenknoten.Length]; }

        Index pIndex = (Index)0;
        for (int i = 0; i < rechteckenknoten.Length; i++)
        {
            puffer[(int)pIndex] = Kanten_(rechteckenknoten[i], id);
            pIndex = (Index)((int)pIndex + 1);
        }

        return puffer.Slice(0, pIndex.Wert);
    }

    /// <param name="speicherpool">1. nutze diesen Speicher
    /// 2. reserviert dynamischen Speicher andernfalls</param>
    internal static Span<LinienParallelitaet> Kantendaten(Punkt[] knoten, int id = -1, Span<LinienParallelitaet> speicherpool = default,
        byte winkelDezimal = 3)
    {
        //vergrößern also einlagern
        if (speicherpool.Length < knoten.Length)
        { speicherpool = new LinienParallelitaet[knoten.Length]; }

        // Unlike Kanten, each edge is stored under the index of its start corner: entry 0 holds
        // corner 0 → corner 1, the width edge, and entry 3 holds corner 3 → corner 0. Each entry
        // also carries the line's parallelism index computed with winkelDezimal.
        int i = 0, davor = knoten.Length - 1; Linie LinieZurii;
        for (; i < knoten.Length; i++)
        {
            LinieZurii = new(in knoten[davor], in knoten[i], id);
            speicherpool[davor] = new(in LinieZurii, LinieZurii.ParallelitaetIndex(winkelDezimal));
            davor = i;
        }

        // The whole pool is returned, not a slice, so a longer pool yields entries beyond the
        // edges.
        return speicherpool;
    }
    /// <inheritdoc cref="Kantendaten(Punkt[], int, Span{LinienParallelitaet}, byte)"/>
    public InlineArray4<LinienParallelitaet> Kantendaten(int id = -1, byte winkelDezimal = 3) => Kantendaten(Knoten_(), id, winkelDezimal);
    internal static InlineArray4<LinienParallelitaet> Kantendaten(InlineArray4<Punkt> knoten, int id = -1,
        byte winkelDezimal = 3)
    {
        var result = new InlineArray4<LinienParallelitaet>();

        // Same start-corner indexing as the array overload, written into an InlineArray4.
        int i = 0, davor = Knotenanzahl - 1; Linie linienZwWinkelIundZuiiSpan;
        for (; i < knoten.Length; i++)
        {
            linienZwWinkelIundZuiiSpan = new(in knoten[davor], in knoten[i], id);
            result[davor] = new(in linienZwWinkelIundZuiiSpan, linienZwWinkelIundZuiiSpan.ParallelitaetIndex(winkelDezimal));
            davor = i;
        }

        return result;
    }
    /// <param name="positiveToleranz">
    /// für x oder y parallele Strecken<br/>
    /// speicher ist enger, oder gleich gross wie Polygonknotenmenge
    /// </param>
    internal static Span<Linie> OrthoKanten(InlineArray4<Punkt> knoten, int id = -1, double positiveToleranz = 0, Span<Linie> speicherpool = default)
    {
        //vergrößern also einlagern
        if (speicherpool.Length < knoten.Length)
        { speicherpool = new Linie[knoten.Length]; }

        // swPolAnzahl counts kept edges; an edge is kept when its endpoints differ by at most
        // positiveToleranz in x or in y, so it runs parallel to an axis.
        int i = 0, davor = knoten.Length - 1, swPolAnzahl = 0;
        for (; i < knoten.Length; i++)
        {
            ref Punkt davorpt = ref knoten[davor], aktpt = ref knoten[i];
            if (Math.Abs(davorpt.X - aktpt.X) <= positiveToleranz
                || Math.Abs(davorpt.Y - aktpt.Y) <= positiveToleranz)
            {
                speicherpool[swPolAnzahl++] = new(in davorpt, in aktpt, id);
            }
            davor = i;
        }

        // For inclination 0 all four edges are kept and a four-slot pool comes back whole; for 30°
        // with tolerance 0 none are, giving an empty slice.
        return swPolAnzahl < speicherpool.Length
            ? speicherpool.Slice(0, swPolAnzahl)
            : speicherpool;
    }
    #endregion




    #region Rechteckeigenschaften
    public Abmessungen<double> Size() => new(Breite, Hoehe);
    /// <summary>
    /// For width 3 and height 4 the diagonal is 5, which Umkreis halves to a radius of 2.5 at
    /// factor 1.
    /// </summary>
    public double Diagonallaenge() => Math.Sqrt(Math.Pow(Breite, 2) + Math.Pow(Hoehe, 2));
    public double Flaeche() => Breite * Hoehe;
    #endregion

    #region Prüfer
    public InlineSammlung4<Punkt3D> KnotenExtrudiertInEinheitsrichtung(in Vektor3D richtungEV, double hoehe)
    {
        // Stack buffer for the four planar corners used by the overload below.
        Span<Punkt> e = stackalloc Punkt[4];
        return KnotenExtrudiertInEinheitsrichtung(in richtungEV, hoehe, ref e);
    }
    internal InlineSammlung4<Punkt3D> KnotenExtrudiertInEinheitsrichtung(in Vektor3D richtungEV, double hoehe,
        ref Span<Punkt> _4knoten)
    {
        // Corners are written into the caller's buffer, then each is moved by hoehe along the 3D
        // unit direction.
        Knoten(ref _4knoten);

        InlineArray4<Punkt3D> result = new();
        result[0] = _4knoten[0].NaechsterInEinheitsrichtung(in richtungEV, hoehe);
        result[1] = _4knoten[1].NaechsterInEinheitsrichtung(in richtungEV, hoehe);
        result[2] = _4knoten[2].NaechsterInEinheitsrichtung(in richtungEV, hoehe);
        result[3] = _4knoten[3].NaechsterInEinheitsrichtung(in richtungEV, hoehe);
        return _Inlinesammlungsausdruecke.Create4<Punkt3D>(result);
    }
    /// <param name="rect">anderes Rechteck</param>
    public bool Schneidet(in OrientRechteck rect)
    {
        #region Kantenbewertung
        //rechtecksknoten im speicher anlegen
        Span<Punkt> knoten = stackalloc Punkt[Knotenanzahl];
        // Only edge pairs are tested; the corner buffer is reused for the other rectangle once the
        // own edges exist.
        Span<Linie> kanten = stackalloc Linie[Knotenanzahl];

        Knoten(ref knoten);
        Kanten(in knoten, ref kanten);//Eigene

        rect.Knoten(ref knoten);
        Span<Linie> andereKanten = stackalloc Linie[Knotenanzahl];
        Kanten(in knoten, ref andereKanten);
        #endregion

        return SchneidenSich(in kanten, in andereKanten);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool SchneidenSich(in Span<Linie> kanten0, in Span<Linie> kanten1)
    => SchneidendeKanten(in kanten0, in kanten1).HasValue;
    /// <inheritdoc cref="Linie.Schneidet(in Linie, out Punkt)"/>
    /// <returns><see cref="Optional"/>(_kanten0Index,kanten1index, Punkt)</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Optional<(Index _kanten0Index, Index kanten1index, Punkt)> SchneidendeKanten(in Span<Linie> kanten0, in Span<Linie> kanten1)
    {
        //alle kanten behandeln
        for (int _kanten0Index = 0; _kanten0Index < kanten0.Length; _kanten0Index++)
        {
            // Returns the first crossing found, scanning all of kanten1 for each edge of kanten0
            // in order, with both indices and the point; default when no pair crosses.
            ref Linie e = ref kanten0[_kanten0Index];
            for (int i = 0; i < kanten1.Length; i++)
            {
                if (e.Schneidet(kanten1[i], out var result))
                { return new(((Index)_kanten0Index, (Index)i, result)); }
            }
        }
        return default;
    }
    internal Span<Schnittstellenbericht> SchnittpunkteMit(in OrientRechteck rect2)
    {
        // Both arrays hold edges, which SchnittpunkteVon compares pairwise.
        var selbKnoten = Kanten();
        var rKnoten = rect2.Kanten();

        return SchnittpunkteVon(selbKnoten, rKnoten, 0, null, true);
    }
    /// <summary>Der erste Knoten wird gesucht.</summary>
    internal Optional<Punkt> AnyKnotenIm(in OrientRechteck rect, bool ptAnKanteGiltAlsDrinnen = false)
    {
        Span<Punkt> knoten0 = stackalloc Punkt[Knotenanzahl];
        Span<Punkt> containerKnoten = stackalloc Punkt[Knotenanzahl];

        Knoten(ref knoten0);
        // Container corners are computed once and passed to every IsIm test.
        rect.Knoten(ref containerKnoten);

        // Returns the first own corner, in corner order, that lies in rect.
        foreach (var pt in knoten0)
        { if (pt.IsIm(in rect, ptAnKanteGiltAlsDrinnen, containerKnoten)) { return new(pt); } }
        return default;
    }
    /// <summary>Der erste Knoten wird gesucht.</summary>
    /// <returns>Ergebnis:<see cref="Punkt_Index"/></returns>
    internal static Optional<Punkt_Index> AnyKnotenImContainer(in Span<Punkt> probeknoten, in Span<Punkt> containerkandidat, bool ptAnKanteGiltAlsDrinnen = false)
    {
        // Container area is computed once as an absolute value and shared by all IsImTrapez tests.
        var flaecheVonContainer = Polygon.Flaeche(containerkandidat).Abs();

        for (int i = 0; i < probeknoten.Length; i++)
        {
            ref Punkt probept = ref probeknoten[i];
            // The hit is returned together with its index in probeknoten.
            if (probept.IsImTrapez(containerkandidat, flaecheVonContainer, ptAnKanteGiltAlsDrinnen))
            { return new(probept.ToPunkt_Index(i)); }
        }
        return default;
    }
    /// <param name="rect">Das umschließende Rechteck</param>
    /// <returns>Die Knoten in Reihenfolge</returns>
    public ListBis4<Punkt> KnotenIm(in OrientRechteck rect, bool ptAnKanteGiltAlsDrinnen = false)
    => KnotenA_imB(Knoten_(), in rect, default, ptAnKanteGiltAlsDrinnen);
    internal static ListBis4<Punkt> KnotenA_imB(InlineArray4<Punkt> rectA, in OrientRechteck rectB, Optional<InlineArray4<Punkt>> knotenRectB_ = default, bool ptAnKanteGiltAlsDrinnen = false)
    {
        #region Knoteninitialisierung
        // Hits are packed from the front; stelle counts them and ends between 0 and 4.
        var result = new InlineArray4<Punkt>();

        Span<Punkt> containerKnoten = stackalloc Punkt[Knotenanzahl];

        // Precomputed corners of rectB are copied in when given, sparing a second corner
        // calculation.
        if (!knotenRectB_.HasValue)
        { rectB.Knoten(ref containerKnoten); }
        else
        { containerKnoten.WerteSetzen(knotenRectB_.Value); }
        #endregion

        Index stelle = (Index)0;
        foreach (var pt in rectA)
        {
            if (pt.IsIm(in rectB, ptAnKanteGiltAlsDrinnen, containerKnoten))
            {
                result[(int)stelle] = pt;
                stelle = (Index)((int)stelle + 1);
            }
        }

        // The count becomes the list length, and the corners keep their order from rectA.
        return new(result, (QuinaryNumSys)stelle.Wert);
    }
    /// <summary>
    /// Für existing rectangular Combinations in <see cref="ZwReehePraemisse.FitRechteck(bool, int, Punkt)"/>
    /// </summary>
    /// <param name="startKante"><see cref="ZwReehePraemisse.vormaegN"/></param>
    /// <param name="paralleleKante2"><see cref="ZwReehePraemisse.nachmaegN"/></param> 
    /// <returns>Win und 2. Seite der Parallelkante des Rechtecks möglicherweise repositioniert</returns>
    internal static (bool win, (Punkt, Punkt) pkr2) FitRechteckParaKante2(in Linie startKante, (Punkt pm0, Punkt pm1) paralleleKante2)
    {
        #region prüfe paralleleKante2 zur startKante
        ref readonly var sK = ref startKante;
        double w1, w2,
            nhw;
        (Punkt pm0, Punkt pm1) pad;

        // Measures the angle at startKante.P1 between the start edge and lines towards each end of
        // the parallel edge.
        Linie laeng_pk_sk = new(startKante.P1, paralleleKante2.pm0);
        w1 = Math.Abs(sK.KleinsterRadwinkelMit(laeng_pk_sk));

        laeng_pk_sk = new(startKante.P1, paralleleKante2.pm1);
        w2 = Math.Abs(sK.KleinsterRadwinkelMit(laeng_pk_sk));

        // True exactly when w2 > w1, so the end whose line makes the larger absolute angle is put
        // first in pad; win reports whether that angle matches Winkel.VernuenftigesHalbPI.
        if (Math.PI / 2 - w2 < Math.PI / 2 - w1)
        {
            nhw = w2;
            pad = new(paralleleKante2.pm1, paralleleKante2.pm0);
        }
        else
        {
            nhw = w1;
            pad = new(paralleleKante2.pm0, paralleleKante2.pm1);
        }

        return (Winkel.EqualsApprox(nhw, Winkel.VernuenftigesHalbPI), pad);
        #endregion
    }
    internal static (Punkt, Punkt) FitRechteckKnoten(in Punkt startPtDiagonal1, in Punkt pDiagonal2, Punkt ptDiagonal2, in Vektor richtungErsterKante)
    {
        // When the line from the diagonal start to pDiagonal2 runs parallel to the first edge,
        // pDiagonal2 comes first; otherwise the two are swapped.
        if (startPtDiagonal1.VektorZu(in pDiagonal2).IsParallelTo_(in richtungErsterKante).Item1)
        {
            return (pDiagonal2, ptDiagonal2);
        }
        return (ptDiagonal2, pDiagonal2);
    }
    internal static Punkt RechtecksVorletzerPt(in Punkt StartPt, in Punkt zweiterPt, in Punkt letzterPt)
    => zweiterPt.VerschobenUm(StartPt.VektorZu(in letzterPt));

    public static void ZuRechteckAnordnen(Span<Punkt> _4Knoten, int iStart)
    {
        _4Knoten.ShiftDownTill(iStart);//Wenn iStart nichtvalid crasht auch die funktion später

        // After the shift, the corner farthest from corner 0 by squared distance is swapped to
        // index 2 so it sits opposite corner 0. For (0,0),(4,2),(4,0),(0,2) index 1 wins with 20
        // and the swap gives (0,0),(4,0),(4,2),(0,2); ties keep the earlier index since only a
        // larger distance replaces it.
        int diagonal0Endkndexe = 1;
        Punkt pA = _4Knoten[0];
        double diagonale0 = pA.AbstandsquadratZum(_4Knoten[diagonal0Endkndexe]);

        for (int indP1 = diagonal0Endkndexe + 1; indP1 < _4Knoten.Length; indP1++)
        {
            double diagonaleII = pA.AbstandsquadratZum(_4Knoten[indP1]);
            if (diagonaleII > diagonale0)
            {
                diagonal0Endkndexe = indP1;
                diagonale0 = diagonaleII;
            }
        }
        _4Knoten.Swap(2, diagonal0Endkndexe);
    }
    private static bool IsRechteckig(in Linie diagonaleA, in Linie diagonaleB, double absToleranz)
    {
        // Diagonals that share their midpoint and have equal length within absToleranz mean the
        // quadrilateral is a rectangle.
        Punkt mitte = diagonaleA.Mitte();
        Punkt mittebzw4 = diagonaleB.Mitte();
        return mitte.Equals(in mittebzw4, absToleranz)
          && Linie.LaengenGleich(in diagonaleA, in diagonaleB, absToleranz);
    }
    #endregion
}
