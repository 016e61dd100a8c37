/*
 * Holds a bar diameter and a spacing for area reinforcement as an immutable value, and derives
 * from them the clear gap between bars, the cross-section area, the reinforcement quantity and a
 * unit-converted copy. Conversion multiplies both by the factor, rounds the diameter with
 * RebarDiameter.Runden and the spacing to Flaechenbew.StababstDezimalstellen, and rebuilds the
 * value through the constructor.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Melmeren;
[StructLayout(LayoutKind.Auto)]
public readonly record struct FlaechenbewDaten : IStabdurchmesser, IEquatable<FlaechenbewDaten>
{
    private readonly float diameter;
    public readonly Verlegeabstand Abstand;
    public float Diameter { get => diameter; init => diameter = value; }
    public float Dmsr => diameter;

    public FlaechenbewDaten(float dmsr, double abstand)
    {
        Diameter = dmsr;
        Abstand = (Verlegeabstand)abstand;
    }
    
    public RebarDiameter Stabgroesse() => new RebarDiameter(Diameter);

    /// <summary>
    /// Counts as default when either the diameter or the spacing is zero, not only when both are.
    /// </summary>
    public bool IsDefault() => Diameter == 0 || Abstand == (Verlegeabstand)0d;

    public bool IsUngueltigOrNaN() => IStabdurchmesser.IsUngueltigOrNaN(Diameter) || Abstand.IsUngueltigOrNaN();

    internal double LichterStababstand(bool beimStoss = false)
    {
        if(!beimStoss) 
            return Abstand - Diameter;
        // At a lap, two bars sit side by side, so two diameters are subtracted: spacing 150 and
        // diameter 10 give 130 instead of 140.
        return Abstand - 2 * Diameter;
    }

    internal static double LichterStababstand(Grenzwerte<float> stabdmsr, double achsabstand, bool beimStoss = false)
    {
        // Subtracts the mean of the smallest and largest diameter, plus the largest diameter
        // weighted by beimStoss.ToBinaryNum(); without a lap, spacing 150 and diameters 8 and 12
        // give 150 - 10 = 140.
        return achsabstand - 0.5 * (stabdmsr.Max + stabdmsr.Min) - beimStoss.ToBinaryNum() * stabdmsr.Max;
    }

    public FlaechenbewDaten EinheitenUmgerechnet(MehrpraezisionsZahl<double,float> faktor)
    {
        return new(RebarDiameter.Runden(Diameter*faktor), Zahlen_.Gerundet(Abstand*faktor, Flaechenbew.StababstDezimalstellen));
    }

    public FlaechenbewDaten EinheitenUmgerechnet(MehrpraezisionsZahl<double,float> faktor, ref float uebergreifungslaenge)
    {
        // Rounds the lap length to the decimal places of the current length unit setting and
        // writes it back through ref before the bar data is converted.
        uebergreifungslaenge = MathF.Round(uebergreifungslaenge * faktor, (int)AppGlobals.Einstell.LaengenmaszGenakt.AnzNkommast);
        return EinheitenUmgerechnet(faktor);
    }

    public double Querschnittsflaeche() => Kreisbogen.Kreisflaeche(Diameter);

    public double Bewehrungsmenge(out string einheit) => Flaechenbew.Bewehrungsmenge(Diameter, Abstand, out einheit);

    public Flaechenbew Klasse() => new Flaechenbew(Diameter, Abstand);
}
