/*
 * Bundles slab thickness, layer height, concrete and steel strengths, and two covers, and derives
 * the governing cover and effective depth from them.
 */
using System;
using static System.Math;

namespace Melmeren;
public readonly record struct StahlbetonParameter(
    PlattenbezogenesMasz<float, float> Binnenlagenhoehe, 
    Stahlbetontupel<float> Festigkeiten, 
    float Betondeckung, 
    float BetondeckungZumRand)
{
    public float Plattendicke => Binnenlagenhoehe.Dicke;
    public float LagenhoeheInPlatte => Binnenlagenhoehe.Bezugsmasz;
    public float CharacteristicConcreteStrength => Festigkeiten.Beton;
    public float CharacteristicSteelYieldStrength => Festigkeiten.Stahl;

    /// <summary>
    /// Returns whichever cover is smaller, e.g. 30 and 25 give 25.
    /// </summary>
    public float MinBetondeckung() => MathF.Min(Betondeckung, BetondeckungZumRand);
    /// <summary>
    /// Subtracts from the thickness the cover, any outer-layer bar diameter, and half this bar's
    /// diameter, e.g. 200 - (30 + 10 + 0.5·12) = 154.
    /// </summary>
    public float StatischeHoehe(float stabdmsr, float stabdmsrAeussererLage = 0) 
        => Plattendicke - (Betondeckung + stabdmsrAeussererLage + 0.5f * stabdmsr);
}
