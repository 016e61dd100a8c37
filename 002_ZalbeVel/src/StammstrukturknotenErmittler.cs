/*
 * Declares enums naming area nodes and depth levels of a structure tree.
 */
using Melmeren;

namespace ZalbeVel
{
    [Ermittlung("Mitglieder von Lage.")]
    internal enum LagenbereichKnotenindex { BewFU, NGB, Zerlegung, Manual, RollOut, Overview, Production }

    /// <summary>
    /// Declared order gives depth numbers, Projekt 0 through Lage 3.
    /// </summary>
    internal enum Stammstrukturknotentiefe { Projekt, Bauteil, BauteilUntergeordnet, Lage }
}
