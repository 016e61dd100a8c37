using System;

using System.Collections;

using System.Collections.Generic;

using System.Collections.ObjectModel;




using Microsoft.Win32;



namespace Melmeren;


public class KonkaverStreckenzug
{
    /// <summary>
    /// Zumindest zum Bestimmen des Grundwendepunkt-Index müssen 3 Knoten vorliegen.
    /// </summary>
    public const byte MinKnotenanzahl = 3;
    internal const byte KnotenanzahlZurTrennungKonkaverBereiche = 1;
    /// <summary>
    /// Indizes der Knoten, an denen sich die Koordinatenbewegung in der Hauptrichtung ändert.
    /// Dazwischen bewegt sich der Streckenzug gleichsinnig.
    /// </summary>
    public ReadOnlyCollection<Index> Wendepunkte { get; init; }
    /// <summary>
    /// Knotenindizes des Streckenzugs im besitzenden Streckenzug.
    /// </summary>
    public Index[] Knoten { get; private init; }

    public KonkaverStreckenzug(Index[] knotenKante, Punkt[] besitzerStreckenzug, bool inXSI)
    {
        this.Knoten = knotenKante; this.Wendepunkte = IndizesWendepunkte(this.Knoten, besitzerStreckenzug, inXSI).AsReadOnly();
    }

    internal static List<Index> IndizesWendepunkte(Index[] knotenindexe, Punkt[] besitzer, bool inXSI)
    {
        List<Index> wendepunktindexe = new List<Index>();
        // With fewer than 2 indices there is no edge, so the list stays empty. Two indices form
        // one edge and produce no turning point, because the loop starts at 2.
        if (knotenindexe.Length < MinKnotenanzahl - 1) return wendepunktindexe;
        // Coordinate movement is compared with a tolerance of 0.001, so smaller offsets do not
        // count as a change of direction.
        TasksunguenstigeToleranz<double> gOffsetOrt = new(0.001);

        // Die ersten beiden Knoten bilden das erste Knotenpaar:
        Index doppeltaltknoten = knotenindexe[0], doppeltakt = knotenindexe[1]; var hr = inXSI ? Hauptrichtung.XSI : Hauptrichtung.ETA;
        for (int neu = 2; neu < knotenindexe.Length; neu++)
        {
            // Ändert sich die Koordinatenbewegung zwischen den beiden Kanten, ist der mittlere Knoten ein Wendepunkt:
            Index doppeltneuknoten = knotenindexe[neu];
            // The middle node of each three-node window is a turning point when the movement along
            // the main direction differs between its incoming and outgoing edge.
            if (Punkte_.Koordbewegung((IList<Punkt>)besitzer, (int)doppeltaltknoten, (int)doppeltakt, hr, gOffsetOrt) != Punkte_.Koordbewegung((IList<Punkt>)besitzer, (int)doppeltakt, (int)doppeltneuknoten, hr, gOffsetOrt))
                wendepunktindexe.Add(doppeltakt);

            // Shift the window by one node so each edge is compared with its successor.
            doppeltaltknoten = doppeltakt; doppeltakt = doppeltneuknoten;
        }
        return wendepunktindexe;
    }
}
