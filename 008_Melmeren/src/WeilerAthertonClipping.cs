/*
 * Clips Probe against Fenster by walking two vertex lists with crossings inserted. Neusetzen calls
 * Umkehren on either polygon that fails IsImUZS. GetClippedPolygon builds the Fenster list first
 * and the Probe list second, with Probe crossings tagged entering or exiting. Because each pass
 * clears and refills the shared Schnittstellen list, that list ends up holding only the Probe-side
 * crossings, and the walk starts at those crossings and switches outlines there.
 */
using System;
using System.Collections.Generic;

namespace Melmeren;

/// <summary>
/// Clips Probe against Fenster. Each output polygon runs from an entering crossing along Probe to
/// the exiting crossing, then along Fenster to the next entering crossing, until it is back at the start.
/// </summary>
internal class WeilerAthertonClipping
{
    private Polygon Probe;
    private Polygon Fenster;
    private readonly List<Point2dWithInfo> Schnittstellen;

    public WeilerAthertonClipping(Polygon probe, Polygon fenster)
    {
        Neusetzen(probe, fenster);
        // Neusetzen runs before this list exists, which is why it clears through ?.; later calls
        // do clear it.
        Schnittstellen = [];
    }

    public void Neusetzen(Polygon probe, Polygon fenster)
    {
        Probe = probe;
        if (!Probe.IsImUZS())
            Probe.Umkehren();
        Fenster = fenster;
        if (!Fenster.IsImUZS())
            Fenster.Umkehren();
        Schnittstellen?.Clear();
    }

    /// <summary>
    /// For each Probe edge, adds its start vertex, then a crossing for each Fenster edge it meets
    /// when its endpoints differ in lying inside Fenster. Entering is true when the edge ends
    /// inside, and each crossing is also stored in Schnittstellen with the same flags.
    /// </summary>
    internal List<Point2dWithInfo> ProbenknotenSammeln()
    {
        Schnittstellen.Clear();
        List<Point2dWithInfo> knoten = [];

        for (int i = 0; i < Probe.Knoten.Length; i++)
        {
            Punkt anfang = Probe[i], ende = Probe[(i + 1) % Probe.Knoten.Length];
            Linie l = new(anfang, ende);
            knoten.Add(new(anfang));
            for (int j = 0; j < Fenster.Knotenanzahl; j++)
            {
                Linie l0 = new(Fenster[j], Fenster[(j + 1) % Fenster.Knotenanzahl]);
                bool praevious = anfang.IsIm(Fenster, true);
                bool current = ende.IsIm(Fenster, true);
                if (praevious != current)
                {
                    if (l0.Schneidet(l, out Punkt schnittpunkt))
                    {
                        Schnittstellen.Add(new(schnittpunkt, current, true));
                        knoten.Add(new(schnittpunkt, current, true));
                    }
                }
            }
        }
        return knoten;
    }

    /// <summary>
    /// The same scan from Fenster's side, adding its vertices plus crossings with Probe edges that
    /// change inside-ness. The Schnittstellen entries written here carry IsIntersection false and
    /// are replaced when ProbenknotenSammeln runs.
    /// </summary>
    internal List<Punkt> FensterknotenSammeln()
    {
        Schnittstellen.Clear();
        List<Punkt> knoten = [];

        for (int j = 0; j < Fenster.Knotenanzahl; j++)
        {
            Punkt wiAnfang = Fenster[j], wiEnde = Fenster[(j + 1) % Fenster.Knotenanzahl];
            Linie l = new(wiAnfang, wiEnde);
            knoten.Add(wiAnfang);
            for (int i = 0; i < Probe.Knotenanzahl; i++)
            {
                Punkt anfang = Probe[i], ende = Probe[(i + 1) % Probe.Knotenanzahl];
                Linie l0 = new(anfang, ende);
                bool praevious = anfang.IsIm(Fenster, true);
                bool current = ende.IsIm(Fenster, true);
                if (praevious != current)
                {
                    if (l.Schneidet(l0, out Punkt schnittpunkt))
                    {
                        knoten.Add(schnittpunkt);
                        if (current)
                            Schnittstellen.Add(new(schnittpunkt, true));
                        else
                            Schnittstellen.Add(new(schnittpunkt));
                    }
                }
            }
        }
        return knoten;
    }

    public List<Polygon> GetClippedPolygon()
    {
        List<Polygon> clippedpolys = [];
        // Order matters: the Probe pass runs last, so Schnittstellen holds its entries, and those
        // match kombinierteKnoten exactly.
        List<Punkt> fensterknoten = FensterknotenSammeln();
        List<Point2dWithInfo> kombinierteKnoten = ProbenknotenSammeln();

        for (int i = 0; i < Schnittstellen.Count; i++)
        {
            List<Punkt> polygon = [];
            Point2dWithInfo si = Schnittstellen[i];
            if (si.Entering)
            {
                // IndexOf uses record equality over the point and both flags, so the entry found
                // is the crossing itself.
                int index = kombinierteKnoten.IndexOf(si);
                Point2dWithInfo current = kombinierteKnoten[index];

                do
                {
                    // Follows Probe until the next crossing; plain vertices have Entering false,
                    // so the walk stops at the first crossing it meets.
                    do
                    {
                        polygon.Add(current.Point);
                        current = kombinierteKnoten[index = (index + 1) % kombinierteKnoten.Count];
                    } while (!current.IsIntersection && !current.Entering);
                    // From the exiting crossing along Fenster to the next crossing, where Probe is entered again.
                    int f = fensterknoten.IndexOf(current.Point);
                    Punkt naechster;
                    do
                    {
                        polygon.Add(fensterknoten[f]);
                        naechster = fensterknoten[f = (f + 1) % fensterknoten.Count];
                    } while (!Schnittstellen.Exists(s => s.Point == naechster));
                    // Back on Probe at the crossing reached along Fenster; the outer walk ends
                    // once it returns to the starting crossing.
                    current = kombinierteKnoten[index = kombinierteKnoten.FindIndex(k => k.IsIntersection && k.Point == naechster)];
                } while (current.Point != si.Point);
                // Appends the start point again, closing the ring.
                polygon.Add(si.Point);
                clippedpolys.Add(new Polygon(polygon));
            }
        }

        return clippedpolys;
    }

    /// <summary>
    /// Equality compares Point, Entering and IsIntersection together.
    /// </summary>
    internal readonly record struct Point2dWithInfo : IEquatable<Point2dWithInfo>
    {
        public readonly Punkt Point;
        public readonly bool Entering, IsIntersection;

        public Point2dWithInfo(in Punkt point, bool enter = false, bool intersection = false)
        {
            Point = point;
            Entering = enter;
            IsIntersection = intersection;
        }
    }
}
