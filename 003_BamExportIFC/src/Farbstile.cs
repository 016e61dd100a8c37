using System.Collections.Generic;
using System.Drawing;
using GeometryGym.Ifc;
using Melmeren;

namespace BamExportIFC;

internal static class Farbstile
{
    /// <summary>
    /// The surface style in the colour of the bar's diameter (from <paramref name="stabgroessDaten"/>).
    /// Bars of one diameter share one style: <paramref name="angelegteStile"/> keeps those already made.
    /// </summary>
    internal static unsafe IfcSurfaceStyle FarbstilAnlegen(this Stab3D stab, BuildingdatenIFC bd, Stabdmsrfarbe<Color>[] stabgroessDaten, List<(float dmsr, IfcSurfaceStyle stil)> angelegteStile)
    {
        foreach (var (dmsr, stil) in angelegteStile)
            if (dmsr == stab.Dmsr) return stil;
        var farbe = BamFarben.Farbe(stabgroessDaten, stab.Dmsr, &GleicherDmsr);
        var neuerStil = new IfcSurfaceStyle(new IfcSurfaceStyleRendering(new IfcColourRgb(bd.Database, farbe.R / 255d, farbe.G / 255d, farbe.B / 255d)));
        angelegteStile.Add((stab.Dmsr, neuerStil));
        return neuerStil;
    }

    private static bool GleicherDmsr(float dmsr, StabdmsrStandardEquivPaar paar) => paar.CompareToDmsr(dmsr) == 0;
}
