using System;

using Melmeren;

namespace BamRED;

public partial class Redform
{
    /// <summary>
    /// Builds the SVG field for the picture box's size and draws the carpet shown last (none at
    /// the first load); also run when the window returns from minimized.
    /// </summary>
    private void Redform_Load(object? sender, EventArgs? e)
    {
        InitSvg();
        RenderCarpet(RenderedCarpet);
    }

    /// <summary>
    /// Text beside a carpet's roll symbol: name, width x length and weight, in feet and lb when
    /// <paramref name="isimperial"/>.
    /// </summary>
    internal static string Rolleninfotext(REDteppichenzug teppich, bool isimperial)
    {
        static string Fuss(double mm) => LaengeIn2Einheiten.ImperialLaengenwert((mm / 304.8, true), 3).OhneBasisBruchzahl().ToImperialLaengenFormat();
        return isimperial
            ? $"{teppich.Bez}: {Fuss(teppich.Breite)} x {Fuss(teppich.Laenge)}, {teppich.Gesamtmasse * 2.204622745513916:0} lb"
            : $"{teppich.Bez}: {teppich.Breite:0} x {teppich.Laenge:0} mm, {teppich.Gesamtmasse:0} kg";
    }
}
