namespace Melmeren;

/// <summary>
/// Woher die Hauptbewehrung eines Bauteils stammt (binär als short gespeichert).
/// </summary>
[Flags]
public enum Bewehrungsquellen : short
{
    Manuell = 0, Standard = Manuell, CAD = Manuell, ggfWnNormNormal = Manuell, MonolithischeBewehrungZeichnung = Manuell,
    IFC = 1, Ifc = IFC, IFCVorhanden = IFC,
}
