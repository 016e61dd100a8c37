namespace ZalbeVel;

using Melmeren;
using MiviTro.Geometry;
using MiviTro.Professional.vdObjects;

internal partial record Rollsymboldaten
{
    /// <summary>
    /// Sets the origin symbol at the element's origin (the offset of <paramref name="teppichKSys"/>), turned with the
    /// bars; <paramref name="symbollaenge"/> is the element's width along the bars in drawing units (unscaled), the length
    /// of the mounting axis.
    /// </summary>
    private void ErstellungGrafikstabgruppensymbol_aus_Blocksetzkoords(vdDocument doc, BamTeppich t, Teppichgrafiklayer layers, double faktor,
        Blockersteller bb, in Matrix4x4 teppichKSys, in OrientRechteck rahmen, in Abmessungen<double> teppichmaszenZEinh, out double symbollaenge)
    {
        var ursprung = teppichKSys.Offset();
        bb.AddBlock(layers.Rolloutplan, Blocknamen.Origin, new gPoint(ursprung.X, ursprung.Y, ursprung.Z), Grafikfaktor, rahmen.NeigungDerBreiteInRad);
        symbollaenge = teppichmaszenZEinh.Breite;
    }
}
