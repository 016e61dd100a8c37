namespace Melmeren;

/// <summary>
/// Bauteil- und Herstellungsarten (als Flags kombinierbar, binär als short gespeichert).
/// </summary>
[Flags]
public enum MelmerenArten : short
{
    Keiner = 0, irgendeiner = Keiner,
    Plate = 1, Ebene = Plate, Teppich = Plate, LinkerStabmatW_ZAHNSTAB = Plate,
    Wall = 2, Wand = Wall, W = Wall, ezWall = Wall, WANDFELDER = Wall, Wand1E6 = Wall,
    DYN = 4, ezDynamic = DYN, DYN_FELDER = DYN,
    RED = 8, ezFire = RED,
    Red_Komponente = 16,
    Rohrmatte = 32,
    Naturfaserbewehrung = 64,
    Doppel = 128,
    Undef = -1,
}
