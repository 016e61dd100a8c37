namespace Melmeren;

/// <summary>
/// Fixed entries of the production steel list: a band row shows Bandstatt1Nr in the diameter
/// column, the band's thickness in mm in place of a bar diameter.
/// </summary>
public enum MelmerenStuecklistetexte : byte
{
    Bandstatt1Nr = 1,
}
