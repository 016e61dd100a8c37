/*
 * Tests the geometry library: the signed area and orientation of polygons, clipping, splitting at
 * a reentrant corner, slitting out holes, filling with parallel bars, inverting matrices,
 * transforming points, placing 3D bars, point-in-polygon checks, segment spacing and cutting along
 * a line. Each test builds small rectangles or L shapes and checks areas, counts or coordinates
 * within a tolerance. The collection shares Programmzustand with the other tests that change
 * BamGlo, so none of them run in parallel.
 */
using Melmeren;
using Xunit;
using ZalbeVel.Tests.Melmeren;

namespace ZalbeVel.Tests.Geometrie;

/// <summary>Die Lagetests der Punkte lesen die Längentoleranz aus den Voreinstellungen.</summary>
[Collection(nameof(Programmzustand))]
public class GeometrieTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this runs before every test; Herstellen fills
    /// the manager and the settings only where they are still null.
    /// </summary>
    public GeometrieTests() => Programmzustand.Herstellen();

    /// <summary>
    /// The corners run (x0,y0), (x1,y0), (x1,y1), (x0,y1), which is counter-clockwise when x0 &lt;
    /// x1 and y0 &lt; y1, so the signed area comes out positive.
    /// </summary>
    static Punkt[] Rechteckknoten(double x0, double y0, double x1, double y1) => [new(x0, y0), new(x1, y0), new(x1, y1), new(x0, y1)];

    [Fact]
    public void PolygonflaecheUndOrientierungFolgenDemUmlaufsinn()
    {
        var poly = new Polygon(Rechteckknoten(0, 0, 4, 3));
        // 4 × 3 = 12, compared to 12 decimal places.
        Assert.Equal(12d, poly.Flaeche().Rohwert, 12);
        Assert.False(poly.IsImUZS());
        Assert.Equal(Orientierung.GUZS, Polygonzug.Orientation(poly.Knoten));

        poly.Umkehren();
        // Reversing the corner order flips the sign of the area to −12 and the polygon becomes
        // clockwise.
        Assert.Equal(-12d, poly.Flaeche().Rohwert, 12);
        Assert.True(poly.IsImUZS());
        // The perimeter does not depend on direction: 2 · (4 + 3) = 14.
        Assert.Equal(14d, poly.Umfang(), 12);
    }

    [Fact]
    public void ClippingZweierUeberlappenderRechteckeErgibtDenGemeinsamenTeil()
    {
        // Die Fensterecke (2, 2) liegt in der Probe; der gemeinsame Teil ist das Quadrat von 2 bis 4.
        var teil = Polygon.Polygonclipping(Rechteckknoten(0, 0, 4, 4), Rechteckknoten(2, 2, 6, 6), out var probeImFenster);

        // The probe is not wholly inside the window, so the flag must not say True.
        Assert.NotEqual(Bool3states.True, probeImFenster);
        // The shared square has side 2 and area 4; Math.Abs is used because the orientation of the
        // result is not tested.
        Assert.Equal(4d, Math.Abs(Polygon.Flaeche([.. teil]).Rohwert), 9);
        Assert.Contains(new Punkt(2, 2), teil);
        Assert.All(teil, p => { Assert.InRange(p.X, 2d, 4d); Assert.InRange(p.Y, 2d, 4d); });
    }

    [Fact]
    public void LFormWirdAmEinspringendenKnotenWaagerechtGeteilt()
    {
        // L aus dem Quadrat 0..4 ohne die Ecke oben rechts; Knoten 3 (2, 2) ist die einspringende Ecke.
        var l = new Polygon(new Punkt[] { new(0, 0), new(4, 0), new(4, 2), new(2, 2), new(2, 4), new(0, 4) });
        // Splits at corner index 3, the point (2, 2).
        var teile = l.TeilenAm(3, true, out var geschnitten);

        Assert.Equal(2, teile.Length);
        Assert.Empty(geschnitten);
        // Cutting along y = 2 gives the strip 4 × 2 = 8 below and the square 2 × 2 = 4 above.
        Assert.Equal(new[] { 8d, 4d }, teile.ToArray().Select(t => Math.Abs(Polygon.Flaeche(t).Rohwert)).OrderDescending());
        Assert.All(teile, t => Assert.True(Rechteck.IsRechteck(t.AsSpan())));
    }

    [Fact]
    public void LochWirdZuLochfreienAusschnittenAufgeschlitzt()
    {
        var aussen = new Polygon(Rechteckknoten(0, 0, 10, 10));
        var loch = new Polygon(Rechteckknoten(3, 4, 7, 6));
        var ausschnitte = new Unikursalstreckenzug().AnSchlitzeTeilen(aussen, [loch], true, 0);

        Assert.Equal(2, ausschnitte.Count);
        // The outer area is 100 and the hole is 4 × 2 = 8, so the pieces together must cover 92.
        Assert.Equal(100d - 8d, ausschnitte.Sum(a => Math.Abs(Polygon.Flaeche(a).Rohwert)), 9);
        // Kein Ausschnitt enthält den Lochmittelpunkt.
        Assert.All(ausschnitte, a => Assert.False(new Punkt(5, 5).IsIm(new Polygon(a), false)));
    }

    [Fact]
    public void OrthostaebeFuellenDenUmrissOhneDasLoch()
    {
        var feld = new Polygon(Rechteckknoten(0, 0, 10, 4));
        var staebe = feld.FillOrthoLines(1, 0.5, new Winkel<float>(90, true), [new Polygon(Rechteckknoten(3, 1, 7, 3))], null, false, default, false, Bool.No);

        // Senkrechte Stäbe bei x = 0,5 … 9,5; die vier durch das Loch sind zweigeteilt.
        Assert.Equal(14, staebe.Length);
        // Every bar is vertical and runs upward from P0 to P1.
        Assert.All(staebe, s => { Assert.Equal(s.P0.X, s.P1.X); Assert.True(s.P0.Y < s.P1.Y); });
        // x = 4.5 lies within the hole's span 3..7, so its bar is cut into a piece below y = 1 and
        // a piece above y = 3. That gives 10 whole bars plus 4 extra pieces, 14 in all.
        Assert.Equal(2, staebe.Count(s => s.P0.X == 4.5));
    }

    [Fact]
    public void KehrmatrixMalMatrixIstEinheitsmatrix()
    {
        // Combines a rotation with an offset origin and a second rotation, so the inverse has to
        // undo both the rotation and the shift.
        var m = Matrix4x4.DrehmatrixUm(Raumachse.Z, 30, false, new Punkt3D(5, 7, 2)) * Matrix4x4.DrehmatrixUm(Raumachse.X, 0.4, true);
        var e = m.Kehrmatrix() * m;
        double[] ist = [e.M00, e.M01, e.M02, e.M03, e.M10, e.M11, e.M12, e.M13, e.M20, e.M21, e.M22, e.M23, e.M30, e.M31, e.M32, e.M33];
        double[] soll = [1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1];
        for (int i = 0; i < 16; i++) Assert.Equal(soll[i], ist[i], 12);

        var d = new Matrix3x3(2, 1, 0, 1, 3, 1, 0, 1, 4);
        // Expanding along the first row: 2·(3·4 − 1·1) − 1·(1·4 − 1·0) = 22 − 4 = 18.
        Assert.Equal(18d, d.Determinante(), 12);
        var e3 = d.Kehrmatrix() * d;
        Assert.Equal(1d, e3.M11, 12);
        Assert.Equal(0d, e3.M01, 12);
    }

    [Fact]
    public void PunktHinUndZurueckTransformiert()
    {
        // Lokales System um 90° gedreht mit Ursprung (5, 7): die lokale X-Achse zeigt global nach +Y.
        var m = Matrix4x4.DrehmatrixUm(Raumachse.Z, 90, false, new Punkt3D(5, 7, 0));
        // Rotating (1, 0, 0) by 90° about Z gives (0, 1, 0), and adding the origin (5, 7) gives
        // (5, 8).
        var global = m.Transformiere(new Punkt3D(1, 0, 0));
        Assert.Equal(5d, global.X, 12);
        Assert.Equal(8d, global.Y, 12);

        var lokal = m.Kehrmatrix().Transformiere(global);
        Assert.Equal(1d, lokal.X, 12);
        Assert.Equal(0d, lokal.Y, 12);
        Assert.Equal(0d, lokal.Z, 12);
    }

    [Fact]
    public void StabFolgtDerPlatzierungEntlangDerRaumdiagonale()
    {
        // Stabrichtung (1, 1, 1)/√3: ein gültiger Einheitsvektor, der 3 lange Stab liegt danach von (0, 0, 0) bis (√3, √3, √3).
        var (d, e) = (1 / Math.Sqrt(3), 1 / Math.Sqrt(2));
        Stab3D[] staebe = [new(12, new Linie3D(new Punkt3D(0, 0, 0), new Punkt3D(3, 0, 0)), laenge_Buffer: 3)];
        new Bewehrungsplatzierung(new Punkt3D(0, 0, 0), e, -e, 0, d, d, d).UmsetzenAuf(staebe);
        // Only Z is checked: 3 · (1/√3) = √3, to 9 places.
        Assert.Equal(Math.Sqrt(3), staebe[0].Axis.P1.Z, 9);
    }

    [Fact]
    public void PunktKnappUeberDerEinspringendenKanteLiegtAusserhalb()
    {
        // L-Umriss in mm; (3500, 2020) liegt 20 mm über der einspringenden Kante y = 2000, also außerhalb.
        var l = new Polygon(new Punkt[] { new(0, 0), new(5000, 0), new(5000, 2000), new(2000, 2000), new(2000, 5000), new(0, 5000) });
        Assert.False(new Punkt(3500, 2020).IsIm(l));
        // A point exactly on the reentrant edge y = 2000 counts as inside.
        Assert.True(new Punkt(3500, 2000).IsIm(l));
    }

    [Fact]
    public void SegmenteWerdenNichtLaengerAlsErlaubt()
    {
        // 12,5 m zwischen 6,3 und 12 m: zwei gleiche Teile wären zu kurz, ein Teil ist zu lang.
        var s = Segmentierung<double>.OptimalerVerlegeabstand(12500, new Grenzwerte<double>(6300, 12000));
        // Only the limits are checked, not how many segments the length is split into.
        Assert.InRange(s.Verlegeabstand, 6300d, 12000d);
    }

    [Fact]
    public void DiagonaleDurchZweiKnotenTeiltDasQuadratInZweiDreiecke()
    {
        var teile = new Polygonschneider().Teile(Rechteckknoten(0, 0, 4, 4), new Linie(0, 0, 4, 4));

        Assert.Equal(2, teile.Count);
        // Each part is a triangle with half of the 16 area, that is 8.
        Assert.All(teile, t => { Assert.Equal(3, t.Length); Assert.Equal(8d, Math.Abs(Polygon.Flaeche(t).Rohwert), 9); });
    }
}
