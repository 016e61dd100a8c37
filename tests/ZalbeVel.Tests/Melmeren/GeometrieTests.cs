using Melmeren;
using Xunit;

namespace ZalbeVel.Tests.Geometrie;

public class GeometrieTests
{
    static Punkt[] Rechteckknoten(double x0, double y0, double x1, double y1) => [new(x0, y0), new(x1, y0), new(x1, y1), new(x0, y1)];

    [Fact]
    public void PolygonflaecheUndOrientierungFolgenDemUmlaufsinn()
    {
        var poly = new Polygon(Rechteckknoten(0, 0, 4, 3));
        Assert.Equal(12d, poly.Flaeche().Rohwert, 12);
        Assert.False(poly.IsImUZS());
        Assert.Equal(Orientierung.GUZS, Polygonzug.Orientation(poly.Knoten));

        poly.Umkehren();
        Assert.Equal(-12d, poly.Flaeche().Rohwert, 12);
        Assert.True(poly.IsImUZS());
        Assert.Equal(14d, poly.Umfang(), 12);
    }

    [Fact]
    public void ClippingZweierUeberlappenderRechteckeErgibtDenGemeinsamenTeil()
    {
        // Die Probe ragt links aus dem Fenster; übrig bleibt x von 2 bis 4.
        var teil = Polygon.Polygonclipping(Rechteckknoten(0, 0, 4, 4), Rechteckknoten(2, -1, 6, 5), out var probeImFenster);

        Assert.NotEqual(Bool3states.True, probeImFenster);
        Assert.Equal(8d, Math.Abs(Polygon.Flaeche([.. teil]).Rohwert), 9);
        Assert.All(teil, p => Assert.InRange(p.X, 2d - 1e-9, 4d + 1e-9));
    }

    [Fact]
    public void KehrmatrixMalMatrixIstEinheitsmatrix()
    {
        var m = Matrix4x4.DrehmatrixUm(Raumachse.Z, 30, false, new Punkt3D(5, 7, 2)) * Matrix4x4.DrehmatrixUm(Raumachse.X, 0.4, true);
        var e = m.Kehrmatrix() * m;
        double[] ist = [e.M00, e.M01, e.M02, e.M03, e.M10, e.M11, e.M12, e.M13, e.M20, e.M21, e.M22, e.M23, e.M30, e.M31, e.M32, e.M33];
        double[] soll = [1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1];
        for (int i = 0; i < 16; i++) Assert.Equal(soll[i], ist[i], 12);

        var d = new Matrix3x3(2, 1, 0, 1, 3, 1, 0, 1, 4);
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
        var global = m.Transformiere(new Punkt3D(1, 0, 0));
        Assert.Equal(5d, global.X, 12);
        Assert.Equal(8d, global.Y, 12);

        var lokal = m.Kehrmatrix().Transformiere(global);
        Assert.Equal(1d, lokal.X, 12);
        Assert.Equal(0d, lokal.Y, 12);
        Assert.Equal(0d, lokal.Z, 12);
    }
}
