/*
 * Extension methods for polylines, plus a few for points, lines and vertex lists, used to build,
 * copy, check and reshape outlines and to assign inner outlines (holes) to polyline families.
 * Outline validation in CheckUmriss runs in a fixed order: the closure test, then the
 * self-intersection test, then the duplicate-point test, and only on success
 * GeschlossenseinSichergestellt. Containment tests first intersect the two curves and drop hits
 * lying at vertices via EntferneVertex_nahePunkte; when no crossing is found they fall back to
 * region tests built from GetSamplePoints. Hole assignment runs from InnenumrisseZuordnen over the
 * family list down to the per-family check, which calls IsInside in both directions. Failing
 * checks add centre crosses to the polyline's document and usually zoom to the spot; the two
 * tolerance constants are the only shared values.
 */
using Melmeren;
using SharedVDraw;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Intrinsics;
using MiviTro.Geometry;
using MiviTro.Professional.Constants;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using static SharedVDraw.ObnoRioExts;
using static SharedVDraw.XProperties;
namespace ZalbeVel;

public static class vdPolyExts
{
    /// <summary>
    /// Distance under which two points count as equal; callers square it before comparing it with
    /// squared XY distances.
    /// </summary>
    internal const double ToleranzPunktGleichheit = 1e-3;
    /// <summary>
    /// The square of ToleranzPunktGleichheit (0.001² = 1e-6); it serves as the signed-area
    /// tolerance for the orientation tests.
    /// </summary>
    internal const double QuadratToleranzPunktGleichheit = 1e-6;
    /// <summary>
    /// Wraps the point and bulge into a Vertex and returns the new vertex count, so the appended
    /// vertex sits at index result − 1.
    /// </summary>
    public static int AppendVertex(this vdPolyline pli, gPoint pt, double bulge = 0)
    {
        Vertex ve = new(pt, bulge);
        pli.AppendVertex(ve);
        return pli.VertexList.Count;
    }
    /// <summary>
    /// Adds a circle-with-X marker at every vertex into the polyline's own document; the markers
    /// stay in the document.
    /// </summary>
    public static void ShowPoints(this vdPolyline pli)
    {
        var doc = pli.Document;
        for (int i = 0; i < pli.VertexList.Count; i++)
        {
            var pt = pli.VertexList[i].AsgPoint();
            Hilfskonstruktion.HinzufuegeKreis_mit_ueberlagertemX(doc, pt);
        }
    }
    /// <summary>
    /// The layer position is found only from the layer's name, so two layers with the same name map
    /// to the same LageDE.
    /// </summary>
    public static Melmeren.LageDE LageIndex(this vdPolyline pli) => LagenMgr.Lage(pli.Layer.Name);
    public static Melmeren.LageDE LageIndex(this vdInsert ins) => LagenMgr.Lage(ins.Layer.Name);
    /// <summary>
    /// Offsets by offsdist, joins all resulting curves into one new polyline with a join tolerance
    /// of 0.01, and in one phase closes an open result with a straight chord. The input polyline is
    /// not changed.
    /// </summary>
    public static vdPolyline Offset(this vdPolyline pli, double offsdist)
    {
        vdPolyline offspli;

        using (vdSelection sel = new())
        {
            foreach (vdCurve cur in pli.getOffsetCurve(offsdist)) sel.Add(cur); //add first offset vdCurve to join
            offspli = new();
            // JoinEntities fills the new, empty polyline from the selection; curves further apart
            // than 0.01 are not joined.
            offspli.JoinEntities(sel, 0.01);
            if (!offspli.HatGeschlosseneEndenflag())
            {
                var offsendptOld = offspli.getEndPoint();
                var offsstapOld = offspli.getStartPoint();
                // Closing the result with a chord happens only while the current phase name equals
                // BewF; in every other phase an open offset is returned open.
                if (Bamlayerkenner.BewF.Equals(LayerMgr.Bamtecphasename()))
                {
                    var line = new vdLine(offsstapOld, offsendptOld);

                    // The selection holds the open offset and a line from its start point to its
                    // end point; a fresh polyline joins both, so the previous offspli serves only
                    // as a source.
                    using (vdSelection slct = [offspli, line])
                    {
                        offspli = new();
                        offspli.JoinEntities(slct, 0.01);
                    }
                }
            }

            // The result is taken before the using block ends, so disposing the selection does not
            // affect it.
            return offspli;
        }
    }
    /// <summary>
    /// Offsets through the document's command, which chooses the side from a pick point rather than
    /// from the sign, so offsdist is made positive first. On success the command's new entity is
    /// read back as the last entity and removed again, so the returned polyline is not left in the
    /// layout. If the command fails, the unchanged input is returned.
    /// </summary>
    public static vdPolyline BfuOffset(this vdPolyline pli, double offsdist, bool inside, vdDocument doc)
    {
        offsdist = Math.Abs(offsdist);
        gPoint pt;
        if (inside == true)
        {
            // Searches for a vertex shifted 50 units that lies inside; if none is found, the
            // vertex at index 3 is used.
            var drinnen = pli.PunktDrinnen(3);
            pt = drinnen.TOgPoint();
        }
        else
        {
            var box = pli.BoundingBox;
            // A point 3 units left of and 3 units above the bounding box corner, which places the
            // pick point outside the outline.
            pt = new gPoint(box.Left - 3, box.Top + 3);
        }
        if (doc.CommandAction.CmdOffset(pli, offsdist, pt))
        {
            // If the last entity is not a vdPolyline, the as-cast yields null and null is
            // returned.
            pli = doc.ActiveLayOut.Entities.Last as vdPolyline;
            doc.ActiveLayOut.Entities.RemoveLast();
        }
        return pli;
    }

    /// <summary>
    /// Ermittelt immer einen innenliegenden Punkt des Buendelumrisspolyline bzw. des Breupolyline 
    /// beim Testen wurde allerdings festgestellt, dass dieser auch ausserhalb der Fläche sein kann bzw. sich neutral an einer Oberfläche ergibt. 
    /// </summary>
    public static gPoint PunktDrinnen(this vdPolyline pli, [Optional, DefaultParameterValue(1)] Melmeren.Index defaultreturnknoten, double versuchsKantenpunktverschiebung = 50)
        => pli.IrgendeinerPunktIm(Melmeren.Bereichssatz.Innen, defaultreturnknoten, versuchsKantenpunktverschiebung);
    /// <summary>
    /// Same search as PunktDrinnen, but it accepts the first shifted vertex that is not inside.
    /// </summary>
    public static gPoint PunktDraussen(this vdPolyline pli, [Optional, DefaultParameterValue(1)] Melmeren.Index defaultreturnknoten, double versuchsKantenpunktverschiebung = 50)
        => pli.IrgendeinerPunktIm(Melmeren.Bereichssatz.Aussen, defaultreturnknoten, versuchsKantenpunktverschiebung);
    /// <summary>
    /// Builds four trial shifts (+x, −x, +y, −y) of length versuchsKantenpunktverschiebung and lets
    /// ErsterVerschobenerPunktIm try them vertex by vertex. Example with the default 50 and vertex
    /// (0,0): candidates are (50,0), (−50,0), (0,50), (0,−50), in that order. If no candidate of
    /// any vertex lies in the requested region, the vertex at defaultreturnknoten is returned,
    /// which lies on the outline itself.
    /// </summary>
    public static gPoint IrgendeinerPunktIm(this vdPolyline pli, Melmeren.Bereichssatz bereich, [Optional, DefaultParameterValue(1)] Melmeren.Index defaultreturnknoten, double versuchsKantenpunktverschiebung = 50)
    {
        var delta_x = new Vector(versuchsKantenpunktverschiebung, 0, 0);
        var delta_y = new Vector(0, versuchsKantenpunktverschiebung, 0);
        var verschiebungswege = new Vectors()
        {
            delta_x,
            delta_x.ReversedInstance(),
            delta_y,
            delta_y.ReversedInstance(),
        };
        using (verschiebungswege)
        {
            var punkt = ErsterVerschobenerPunktIm(pli, bereich, verschiebungswege);
            // The vectors inside the collection are disposed here; the using then disposes the
            // collection itself.
            verschiebungswege.DisposeItems();
            punkt ??= pli.VertexList.ElementAt(defaultreturnknoten);
            return punkt;
        }
    }
    /// <summary>
    /// Creates an unattached polyline that takes over only the vertex points, their bulges and the
    /// closed/open state.
    /// </summary>
    public static vdPolyline GetTmpCopy(this vdPolyline pli)
    {
        vdPolyline res = new();
        foreach (var v in pli.VertexList)
            res.AppendVertex(v.VertexPoint, v.Bulge);

        // The flag is ORed into the new polyline's default flag by SetzeEndenflag.
        res.SetzeEndenflag(pli.HatGeschlosseneEndenflag() ? Melmeren.Streckenzugende.Geschlossen : Melmeren.Streckenzugende.Offen);

        return res;
    }
    /// <summary>
    /// Replaces this polyline's vertices with the source's points and bulges and leaves its Flag
    /// untouched, unlike GetTmpCopy. It returns the same instance for chaining.
    /// </summary>
    public static vdPolyline MakeSame(this vdPolyline pli, vdPolyline source)
    {
        pli.VertexList.RemoveAll();
        foreach (var v in source.VertexList)
            pli.AppendVertex(v.VertexPoint, v.Bulge);
        return pli;
    }
    /// <summary>
    /// Intersects a temporary copy with the original. Every vertex and shared segment appears as a
    /// hit, so hits within 0.01 of any vertex are discarded. What remains are crossings away from
    /// vertices; they are marked, zoomed to and reported as true. A touch that lies exactly at a
    /// vertex is therefore not counted.
    /// </summary>
    public static bool IsSelfIntersect(this vdPolyline pli)
    {
        var kopie = pli.GetTmpCopy();
        gPoints intPts = new gPoints();
        kopie.IntersectWith(pli, VdConstInters.VdIntOnBothOperands, intPts);

        // 0.01 squared = 1e-4, compared with squared XY distances.
        double tol = Math.Pow(0.01, 2);
        foreach (var v_gpoint in pli.VertexList)
            for (int i = 0; i < intPts.Count; i++)
            {
                if (intPts[i].AbstandsquadratXYzum(v_gpoint) < tol)
                    intPts.RemoveAt(i--);
            }
        if (intPts.Count is not 0)
        {
            var doc = pli.Document;
            foreach (var ip in intPts)
                Hilfskonstruktion.ZentrierkreuzHinzufuegen(doc, ip);
            // Zooms to the last remaining intersection only; all of them have been marked before.
            VdDocumentExts.ZoomToPt(doc, intPts.Last(), false);
            doc.Redraw(true);

            return true;
        }
        return false;
    }
    /// <summary>
    /// object.Equals(p, null) is true only for null, so the vertex count is read only for a real
    /// instance.
    /// </summary>
    public static bool IsNullOrEmpty(this vdPolyline p) => Equals(p, null) || p.VertexList.Count == 0;
    /// <summary>
    /// Accepts a Flag exactly equal to PlFlagCLOSE, or an open list whose first and last vertices
    /// are within 0.001 of each other.
    /// </summary>
    public static bool IsVollOrFastGeschlossen(this vdPolyline pli) => pli.Flag == VdConstPlineFlag.PlFlagCLOSE || pli.VertexList.LetzterKnotenIsFuerPolygonUeberflüssig(ToleranzPunktGleichheit);
    /// <summary>
    /// With two or more vertices, it compares the squared XY distance between the first and last
    /// vertex against tolerance². Example: (0,0) and (0.0005,0) give 2.5e-7 &lt; 1e-6, so the
    /// result is true. With fewer than two vertices it returns the caller's chosen value (false by
    /// default).
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool LetzterKnotenIsFuerPolygonUeberflüssig([DisallowNull] this Vertexes knoten, double absToleranz = ToleranzPunktGleichheit, bool rueckgabeBeimLetzterNichteindeutig = false)
        => knoten.Count >= 2
            ? knoten[0].AbstandsquadratXYzum(knoten[^1]) < (absToleranz * absToleranz)
            : rueckgabeBeimLetzterNichteindeutig;
    /// <summary>
    /// Compares only neighbouring vertices, from index 0 to Count−1, and returns the index of the
    /// first vertex of the first pair closer than 1 unit. The pair formed by the last and the first
    /// vertex is not compared. Example: (0,0), (10,0), (10.5,0.5) give a squared distance of 0.5
    /// &lt; 1, so the result is 1.
    /// </summary>
    public static int DuplicatePtsIndex(this vdPolyline pli)
    {
        // 1² = 1, so the threshold is a distance of 1 unit.
        double tol = Math.Pow(1, 2);
        var pts = pli.VertexList;
        for (int i = 0, nect = i + 1; nect < pts.Count; i = nect, nect++)
        {
            if (pts[i].AbstandsquadratXYzum(pts[nect]) < tol)
                return i;
        }
        return -1;//kein duplicate
    }
    /// <summary>
    /// Tests only the CLOSE bit, so other bits in Flag do not matter.
    /// </summary>
    public static bool HatGeschlosseneEndenflag(this vdPolyline pli) => (pli.Flag & VdConstPlineFlag.PlFlagCLOSE) != 0;
    /// <summary>
    /// Der Endenflag des vdPolyline wird auf PlFlagCLOSE gesetzt.
    /// </summary>
    public static void SetzeEndenflag(this vdPolyline pli, Melmeren.Streckenzugende endenzustand = Melmeren.Streckenzugende.Geschlossen)
        => pli.Flag |= endenzustand is Melmeren.Streckenzugende.Geschlossen ? VdConstPlineFlag.PlFlagCLOSE : VdConstPlineFlag.PlFlagOPEN;
    /// <summary>
    /// Returns true when the two polylines cross somewhere other than at this polyline's vertices.
    /// Hits within 0.01 of those vertices are dropped first. Remaining crossings are marked in the
    /// document, an optional message is shown, and the view is redrawn.
    /// </summary>
    public static bool IsInterSecting(this vdPolyline pli, vdPolyline other, bool warn = true)
    {
        gPoints intPts = new gPoints();
        pli.IntersectWith(other, VdConstInters.VdIntOnBothOperands, intPts);

        if (intPts.Count == 0) return false;
        // Removal works in place on intPts, which is why the count is checked a second time.
        intPts.EntferneVertex_nahePunkte(pli);
        if (intPts.Count == 0) return false;

        foreach (var ip in intPts)
            Hilfskonstruktion.ZentrierkreuzHinzufuegen(pli.Document, ip);

        if (warn) System.Windows.Forms.MessageBox.Show(Melmeren.BamSprache.Uebersetzung(1243, "Umrissobjekte dürfen sich nicht schneiden!"));
        pli.Document.Redraw(true);
        return true;
    }
    /// <summary>
    /// Checks each edge from vertex i−1 to vertex i. An edge fails when both |dx| and |dy| exceed
    /// 0.1. Example: (0,0)→(5,0.05) passes, while (0,0)→(5,0.2) fails. The edge from the last
    /// vertex back to the first is not part of the loop. The first failing edge gets both ends
    /// marked, optionally a zoom to its midpoint and a message, and the method returns false.
    /// </summary>
    public static bool IsOrthogonal(this vdPolyline pli, bool warn = true)
    {
        var vxes = pli.VertexList;
        for (int i = 1; i < vxes.Count; i++)
        {
            var p1 = vxes[i - 1].Point2d;
            var p2 = vxes[i].Point2d;
            double dx = Math.Abs(p1.x - p2.x);
            double dy = Math.Abs(p1.y - p2.y);
            if (dx > 0.1 && dy > 0.1)
            {
                var doc = pli.Document;
                Hilfskonstruktion.ZentrierkreuzHinzufuegen(doc, p1);
                Hilfskonstruktion.ZentrierkreuzHinzufuegen(doc, p2);
                if (warn)
                {
                    VdDocumentExts.ZoomToPt(pli.Document, p2.MidpointTo(p1), true);
                    System.Windows.Forms.MessageBox.Show(SprachenMgr.Uebersetze("Kante darf nicht schräg sein!"));
                }

                return false;
            }
        }
        return true;
    }
    ///<summary>
    /// Richtet nur Kanten aus, wo die Koordinatendifferenz zwischen den Startpunkt und Endpunkt zwei Knoten nicht größer ist als der grösste Wert der als KoordinatenOberschwelle vorgegeben wird. 
    ///</summary>
    public static bool KantenAchsigAusrichten_NachDeltaKoordinate(this vdPolyline pli, double koordinatenoberschwelle)
    {
        var vxes = pli.VertexList;
        for (var kanten = Melmeren.Polygonzug.ErsteKante(pli.Flag.ToStreckenzugende(), pli.VertexList.Count); kanten.Leiter < vxes.Count; kanten = kanten.SchleifenweiseInkrementiert())
        {
            var p1 = vxes[kanten.Vorfolger];
            var p2 = vxes[kanten.Leiter];
            double deltax = Math.Abs(p1.x - p2.x);
            double deltay = Math.Abs(p1.y - p2.y);
            Melmeren.BinaryNumSys numsys;
            double delta;
            if (deltax < deltay)
            {
                delta = deltax;
                numsys = Melmeren.BinaryNumSys.X; //X
            }
            else
            {
                delta = deltay;
                numsys = Melmeren.BinaryNumSys.Y; //Y
            }

            if (delta <= koordinatenoberschwelle)
            {
                p2.Neusetzen(numsys, p1.Koordinate(numsys));
            }
        }
        return true;
    }

    /// <summary>
    /// Aligns edges whose angular deviation from an axis is at most oberschwellwinkel. Vertices are
    /// written into a new vertex list that is created at the first edge needing a change. The
    /// polyline gets that list and an Update only if at least one edge was aligned, and the return
    /// value reports whether that happened.
    /// </summary>
    public static bool KantenAchsigAusrichten(this vdPolyline pli
        , double oberschwellwinkel
        , bool endenflagKontrollieren = true
    )
    {
        // If requested, a nearly closed outline first loses its repeated last vertex and gets the
        // CLOSE flag, so the flag passed to ErsteKante below reflects the closure.
        if (endenflagKontrollieren) pli.GeschlossenseinSichergestellt();
        var vxes = pli.VertexList.AsSpan();
        Vertexes neu = null;
        // The orientation comes from the unaltered outline, computed once before any vertex moves,
        // and is used for every edge.
        var angewandteHalbebene = pli.Orientation(QuadratToleranzPunktGleichheit).Halbebenenorient;
        for (var kanten = Melmeren.Polygonzug.ErsteKante(pli.Flag.ToStreckenzugende(), vxes.Length); kanten.Leiter < vxes.Length; kanten = kanten.SchleifenweiseInkrementiert())
        {
            var p1 = vxes[kanten.Vorfolger];
            var p2 = vxes[kanten.Leiter];
            double deltax = p2.x - p1.x;
            double deltay = p2.y - p1.y;
            // The pair returned for the edge's dx and dy is made non-negative; the smaller item
            // picks the axis in the same way as the coordinate-based variant.
            var deltas = Melmeren.Winkel.MinimaleWinkelabweichungen(deltax, deltay).Abs();
            Melmeren.BinaryNumSys numsys;
            double delta;
            if (deltas.Item1 < deltas.Item2)
            {
                delta = deltas.Item1;
                numsys = Melmeren.BinaryNumSys.X; //X
            }
            else
            {
                delta = deltas.Item2;
                numsys = Melmeren.BinaryNumSys.Y; //Y
            }

            if (delta <= oberschwellwinkel)
            {
                if (neu is null)
                {
                    // At the first aligned edge the span switches to a newly built list, and p1
                    // and p2 are read again from it, so all writes go into neu rather than into
                    // pli.VertexList.
                    neu = new(pli.VertexList);
                    vxes = neu.AsSpan();
                    p1 = vxes[kanten.Vorfolger];
                    p2 = vxes[kanten.Leiter];
                }

                var kante = p1.LinieXYZu(p2);
                Vertex fixer
                    , anderer;
                // Candidate: the edge end moved onto the start's coordinate on the chosen axis.
                // The side of the edge line on which it falls, compared with the outline's
                // orientation half-plane, decides whether p1 stays fixed and p2 moves, or the
                // other way round.
                if (kante.P1.MitNeueKoordinate(numsys, kante.P0[numsys]).StandortseiteVon(ref kante) == angewandteHalbebene)
                {
                    fixer = p1;
                    anderer = p2;
                }
                else
                {
                    fixer = p2;
                    anderer = p1;
                }
                anderer.Neusetzen(numsys, fixer.Koordinate(numsys));
            }
        }
        // pli.VertexList is replaced only when at least one edge was aligned; otherwise the
        // polyline stays untouched and false is returned.
        if (neu is not null)
        {
            pli.VertexList = neu;
            pli.Update();
            return true;
        }
        return false;
    }
    /// <summary>
    /// Vertices are rounded to dezimal decimal places before the rectangle test, so small
    /// coordinate noise below that precision does not matter.
    /// </summary>
    public static bool IsRectangular(this vdPolyline pli, byte dezimal)
        => Rechteck.IsRechteck(pli.VertexList.TOgPointList(dezimal).AsSpan(), VDrawExtensions.XKoordSelektor, VDrawExtensions.YKoordSelektor);
    /// <summary>
    /// Compares every vertex of this polyline with every vertex of the other and fails at the first
    /// pair closer than 1 unit (squared distance &lt; 1). Both points are marked, and an optional
    /// zoom and message follow.
    /// </summary>
    public static bool IsFarEnoughFrom(this vdPolyline pli, vdPolyline other, bool warn = true)
    {
        double tol = Math.Pow(1, 2);
        foreach (var p1 in pli.VertexList)
            foreach (var p2 in other.VertexList)
            {
                if (p1.AbstandsquadratXYzum(p2) < tol)
                {
                    var doc = pli.Document;
                    Hilfskonstruktion.ZentrierkreuzHinzufuegen(doc, p1.Point2d);
                    Hilfskonstruktion.ZentrierkreuzHinzufuegen(doc, p2.Point2d);
                    if (warn)
                    {
                        VdDocumentExts.ZoomToPt(pli.Document, p1.Point2d, true);
                        System.Windows.Forms.MessageBox.Show(SprachenMgr.Uebersetze("Zwei Konture aufeinander, oder zu nah zueinander!"));
                    }
                    return false;
                }
            }

        return true;
    }
    /// <summary>
    /// Removes in place every sample point that lies within naeheschwelle of any vertex of the
    /// given polyline. With the default of 0.01 the squared threshold is 1e-4.
    /// </summary>
    public static void EntferneVertex_nahePunkte(this gPoints probenpunkte, vdPolyline vertexe, double naeheschwelle = 0.01)// nah liegende punkte beim selbenn pli
    {
        double tol = Math.Pow(naeheschwelle, 2);
        foreach (var p1 in vertexe.VertexList)
            for (int i = 0; i < probenpunkte.Count; i++)
            {
                if (probenpunkte[i].AbstandsquadratXYzum(p1) < tol)
                    probenpunkte.RemoveAt(i--);
            }
    }
    /// <summary>
    /// Exchanges only x and y between the two point objects; z stays where it was and both
    /// arguments are changed.
    /// </summary>
    public static void Swap(this gPoint pt1, gPoint pt2)
    {
        var x = pt1.x;
        var y = pt1.y;
        pt1.x = pt2.x; pt1.y = pt2.y;
        pt2.x = x; pt2.y = y;
    }
    /// <summary>
    /// Exchanges the XY of the two start points and of the two end points.
    /// </summary>
    public static void Swap(this vdLine li1, vdLine li2)
    {
        Swap(li1.StartPoint, li2.StartPoint);
        Swap(li1.EndPoint, li2.EndPoint);
    }
    internal static void Scale(this vdLine li1, double faktor)
    {
        // Both end points are multiplied by the factor, so the line is scaled about the origin
        // rather than about its own midpoint.
        li1.StartPoint *= faktor;
        li1.EndPoint *= faktor;
    }
    /// <summary>
    /// Überflüssiger 01-10-2024
    /// </summary>
    [Obsolete("Nutzt BulgenUmgewandelt")]
    public static vdPolyline BulgenInStreckenzugUmgewandelt(this vdPolyline pli, bool bulgeSicherBesteht = false)
    {
        // A null input produces a warning box and null.
        if (pli == null)
        {
            Melmeren.MsgBox.Warn("Polyline = null", "BulgenInStreckenzugUmgewandelt");
            return null;
        }
        // Without bulges, and unless conversion is forced, the very same instance is returned
        // instead of a new polyline.
        if (!bulgeSicherBesteht && !pli.HasBulges())
            return pli;
        vdPolyline Po_Line = new();
        var pli_pts = pli.VertexList;
        for (int i = 0; i < pli_pts.Count; i++)
        {
            var vtx = new Vertex(pli_pts[i]);
            if (vtx.Bulge != 0)
            {
                // The bulged vertex i starts segment i, so the figure at that segment index is
                // taken as the arc to split.
                var arc = (pli.GetFigureAtSegmentIndex(i)) as vdArc;

                var mittelpunkt = arc.Center.ToPunkt();
                // The number of division points comes from Kreisbogen.ZulAnzBamSegmente using the
                // current component's BogenSegmente setting.
                var pts = arc.Divide((int)new Melmeren.Kreisbogen(arc.Radius, ref mittelpunkt, arc.StartAngle, arc.EndAngle).ZulAnzBamSegmente((int)Gl.AktuellesBauteil.BogenSegmente, false, 0));
                // If the first division point is farther than 1 unit from the bulged vertex, the
                // points run the other way and are reversed.
                if (pts[0].AbstandsquadratXYzum(vtx.Point2d) > 1)
                    pts.Reverse();
                // The last division point is dropped because it coincides with the next vertex,
                // which the loop adds itself.
                pts.RemoveLast();
                Po_Line.VertexList.AddRange(pts);
            }
            else Po_Line.VertexList.Add(vtx);
        }
        // The result is always flagged closed, whatever the source's state was.
        Po_Line.SetzeEndenflag();
        return Po_Line;
    }
    /// <summary>
    /// Explodes the polyline into lines and arcs and rebuilds it, with each arc replaced by
    /// division points. Only segment end points are appended, so joins between consecutive figures
    /// are not doubled. The result is created in doc when one is given, and it is always flagged
    /// closed.
    /// </summary>
    public static vdPolyline BulgenUmgewandelt(this vdPolyline pli, vdDocument doc = null, bool bulgeSicherBesteht = false)
    {
        if (pli == null)
        {
            Melmeren.MsgBox.Warn("Polyline = null", "BulgenUmgewandelt");
            return null;
        }
        if (!bulgeSicherBesteht && !pli.HasBulges())
            return pli;


        // The non-zero bulges in vertex order; the counter below pairs the n-th exploded arc with
        // the n-th entry.
        var bulgenMaszen = Bulgenmaszen(pli);
        var Po_Line = doc is null ? new vdPolyline() : new vdPolyline(doc);
        int counter = 0;
        foreach (var f in pli.Explode())
        {
            if (f is vdArc arc)
            {
                var mittelpunkt = arc.Center.ToPunkt();
                var pts = arc.Divide((int)new Melmeren.Kreisbogen(arc.Radius, ref mittelpunkt, arc.StartAngle, arc.EndAngle).ZulAnzBamSegmente((int)Gl.AktuellesBauteil.BogenSegmente, false, 0));
                // Divide walks the arc from StartAngle to EndAngle. A negative bulge runs the arc
                // the other way along the polyline, so the list is reversed to follow the
                // polyline's direction.
                if (bulgenMaszen[counter++] < 0)
                    pts.Reverse();
                // The first point is the previous figure's end point, already in the list, so it
                // is dropped.
                pts.RemoveAt(0);
                Po_Line.VertexList.AddRange(pts);
            }
            else if (f is vdLine li)
                Po_Line.VertexList.Add(li.EndPoint);
        }
        Po_Line.SetzeEndenflag();
        return Po_Line;

        #region Hilfsfunktionen

        // Gathers the non-zero bulge values in vertex order; this does the same as Bulgewerte.
        System.Span<double> Bulgenmaszen(vdPolyline polyline)
        {
            List<double> bos = [];
            foreach (var vtx in polyline.VertexList)
                if (vtx.Bulge != 0)
                    bos.Add(vtx.Bulge);

            return bos.AsSpan();
        }
        #endregion
    }
    public static bool SchliesstEin(this vdPolyline instanz, vdPolyline other) => instanz.SchliesstEin(other, out _);
    /// <summary>
    /// With no intersection points, this tests only the other polyline's first vertex against a
    /// region sampled from this outline; with no crossings, one vertex decides the whole question.
    /// With intersection points, hits at the other polyline's vertices are dropped; if none remain,
    /// the outlines only touch at those vertices and the result is true. The out value is the
    /// boolean returned by IntersectWith.
    /// </summary>
    public static bool SchliesstEin(this vdPolyline instanz, vdPolyline other, out bool schneidenSichAnKante)
    {
        gPoints entities = [];
        schneidenSichAnKante = instanz.IntersectWith(other, VdConstInters.VdIntOnBothOperands, entities);
        if (entities.Count is 0) // Wenn die Konturen sich nicht berühren
        {
            var instanzsboundaryReg = new MiviTro.Render.Region(instanz.GetSamplePoints(0, 0));
            var theOtherssoloKnot = other.VertexList.First();
            var drinnen = instanzsboundaryReg.IsPointInside(theOtherssoloKnot);
            // The first vertex is disposed right after its region test.
            theOtherssoloKnot.Dispose();
            return drinnen;
        }
        entities.EntferneVertex_nahePunkte(other);
        if (entities.Count is 0)
            return true;
        entities.Dispose();
        return false;
    }
    /// <summary>
    /// Samples points along this polyline and requires each of them to lie inside the region
    /// sampled from the container; the first point outside ends the loop with false. With no sample
    /// points, the result stays true.
    /// </summary>
    public static bool IsInside(this vdPolyline instanz, vdPolyline container)
    {
        using var innenpunkte = instanz.GetSamplePoints(0, 0);
        using var aussenumri = new MiviTro.Render.Region(container.GetSamplePoints(0, 0));
        bool drinnen = true;
        foreach (gPoint pt in innenpunkte)
        {
            if (!ObnoRio_.IsInside(pt, aussenumri))
            {
                drinnen = false;
                break;
            }
        }
        return drinnen;
    }
    /// <summary>
    /// Wenn blosss eine Kante geteilt wird gibt es keinen Schnitt, bei zwei aber schon. 
    /// </summary>
    public static bool IsInside(this vdPolyline instanz, vdPolyline container, out bool schneidenSichAnKante, bool knotenAnContainerkantenGiltAlsDrinnen = false)
    {
        using (gPoints entities = [])
        {
            // The result starts as "no edge intersection reported".
            schneidenSichAnKante = instanz.IntersectWith(container, VdConstInters.VdIntOnBothOperands, entities);
            var istInstanzIn = !schneidenSichAnKante;
            // With no intersection points, the sampling test decides alone.
            if (entities.Count == 0)
                istInstanzIn = instanz.IsInside(container);
            else if (knotenAnContainerkantenGiltAlsDrinnen)
            {
                // Intersection points at this polyline's own vertices count as lying on the
                // container edge; the result is inside only if no other intersection points
                // remain.
                entities.EntferneVertex_nahePunkte(instanz);
                istInstanzIn = entities.Count is 0;
            }
            return istInstanzIn;
        }
    }
    /// <summary>
    /// The region is built from the sample points of outher, so arcs are tested by their sampled
    /// approximation.
    /// </summary>
    public static bool IsInside(this gPoint pt, vdPolyline outher)
    {
        var bereich = new MiviTro.Render.Region(outher.GetSamplePoints(0, 0));
        return bereich.IsPointInside(pt);
    }
    /// <summary>
    /// An outline already flagged exactly CLOSE is left as it is. If the first and last vertices
    /// lie within 0.001, the last vertex is removed and Flag is set to CLOSE, replacing its other
    /// bits. Example: (0,0), (10,0), (10,10), (0,0.0005) become three vertices, flagged closed.
    /// Otherwise nothing changes and false is returned.
    /// </summary>
    public static bool GeschlossenseinSichergestellt(this vdPolyline pli)
    {
        if (pli.Flag == VdConstPlineFlag.PlFlagCLOSE)
            return true;
        else if (!pli.VertexList.LetzterKnotenIsFuerPolygonUeberflüssig(ToleranzPunktGleichheit))
            return false;
        pli.VertexList.RemoveAt(pli.VertexList.Count - 1);
        pli.Flag = VdConstPlineFlag.PlFlagCLOSE;
        return true;
    }
    /// <summary>
    /// Only a Flag exactly equal to PlFlagOPEN maps to Offen; every other value, combined bits
    /// included, counts as Geschlossen.
    /// </summary>
    public static Melmeren.Streckenzugende ToStreckenzugende(this VdConstPlineFlag flag) => flag == VdConstPlineFlag.PlFlagOPEN ? Melmeren.Streckenzugende.Offen : Melmeren.Streckenzugende.Geschlossen;
    /// <summary>
    /// Classifies by the signed area of the whole outline: a magnitude at or below the tolerance
    /// (1e-6 by default) gives Kolliniar, a positive area gives Positiv and a negative one Negativ.
    /// </summary>
    [Melmeren.Ermittlung("IsClockwise")]
    public static Melmeren.Orientierung Orientation(this vdPolyline pli, [Optional, DefaultParameterValue(QuadratToleranzPunktGleichheit)] Melmeren.TasksunguenstigeToleranz<double> kollinearitaetsbegünstigendeFlaechentoleranz)
    {
        var fläche = pli.Area(false); // Da die Polilyen über einen ECS verfügen der anders indiziert ist als der lokale weil die lokale aus Standardsicht zum Weltkoordinaten z0 Ebene ist. Das Objekt selber über Erstellungsflächenposition mimimiert z=0 positioniert ist.
        if (fläche.Abs() <= kollinearitaetsbegünstigendeFlaechentoleranz.Tolerance)
            return Melmeren.Orientierung.Kolliniar;
        return fläche > 0 ? Melmeren.Orientierung.Positiv : Melmeren.Orientierung.Negativ;
    }
    [Melmeren.Ermittlung("Indexe gemäß Eingangsorientierung")]
    public static Melmeren.Orientierung Eingangsorientierung(this vdPolyline pli, [Optional, DefaultParameterValue(QuadratToleranzPunktGleichheit)] Melmeren.TasksunguenstigeToleranz<double> kollinearitaetsbegünstigendeFlaechentoleranz)
    {
        // Eingangsflaeche uses only the first three vertices after the inverse ECS transform, so this is the
        // turning sense at the first corner, not of the whole outline.
        var fläche = Eingangsflaeche(pli); // Da die Polilyen über einen ECS verfügen der anders indiziert ist als der lokale weil die lokale aus Standardsicht zum Weltkoordinaten z0 Ebene ist. Das Objekt selber über Erstellungsflächenposition mimimiert z=0 positioniert ist.
        // With fewer than three vertices Eingangsflaeche returns 0, which falls within any
        // non-negative tolerance and so gives Kolliniar.
        if (fläche.Abs() <= kollinearitaetsbegünstigendeFlaechentoleranz.Tolerance)
            return Melmeren.Orientierung.Kolliniar;
        return fläche > 0 ? Melmeren.Orientierung.Positiv : Melmeren.Orientierung.Negativ;
    }
    /// <summary>
    /// Builds the base data from the XProperties D, pc and Typ (each defaulting to 0 when missing)
    /// and takes the bar spacing from the component's Grundbew entry at this polyline's layer
    /// position. Both go to BewehrungsmengeNGB, which also yields the unit.
    /// </summary>
    public static double NGB_Bewehrungsmenge(this vdPolyline pli, Bauteil bt, out string einheit)
    {
        var basisdaten = new Melmeren.NGBewBasisdaten(
            SharedVDraw.XProperties.GetXPropFLT(pli, "D", 0f),
            SharedVDraw.XProperties.XPropGanzzahl<short>(pli, "pc", 0),
            SharedVDraw.XProperties.XPropGanzzahl<byte>(pli, "Typ", 0),
            double.NaN);
        // The explicit cast throws InvalidCastException if that Grundbew entry is not a
        // Flaechenbew.
        var stababstand = ((Melmeren.Flaechenbew)bt.Grundbew[(int)pli.LageIndex()]).Stababstand;
        return Melmeren.NGBewBase.BewehrungsmengeNGB(basisdaten, stababstand, out einheit);
    }
    internal static void SollstossXprop_TooltipSetzen(vdPolyline gesamtstosszug)
    {
        // The S property must be written before the tooltip call, because the tooltip text is
        // derived from it.
        SharedVDraw.XProperties.SetXPropBool(gesamtstosszug, "S", gesamtstosszug.Eingangsorientierung(QuadratToleranzPunktGleichheit) == Melmeren.Orientierung.Negativ);
        gesamtstosszug.Sollstoss_SetTooltip();
    }
    /// <summary>
    /// S equal to 1 gives the counterclockwise label; a missing property (default 0) or any other
    /// value gives the clockwise one.
    /// </summary>
    public static void Sollstoss_SetTooltip(this vdPolyline gesamtstosszug)
        => gesamtstosszug.ToolTip = Melmeren.BamSprache.Uebersetzung(176, "SollStoß") + (SharedVDraw.XProperties.GetXPropInt(gesamtstosszug, "S", 0) == 1 ? " ↺+ " : " ↻- ");
    [Melmeren.Ermittlung("Siehe auch Zweierpotenzen")]
    public static bool Loch_SetToolTip(this vdPolyline pli)
    {
        // A missing MELMEREN property is treated as 63.
        var ausparungsTypFlag = SharedVDraw.XProperties.GetXPropInt(pli, "MELMEREN", 63);
        var tt1 = "";
        // The three larger masks are tried in order, and the first one HasBitFlagOf accepts
        // supplies the whole text; only if none matches are the single flags appended one by one.
        if (Melmeren.Zahlen_.HasBitFlagOf(ausparungsTypFlag, 63))
        {
            tt1 += Melmeren.BamSprache.Uebersetzung(1248, "Deckendurchbruch");
        }
        else if (Melmeren.Zahlen_.HasBitFlagOf(ausparungsTypFlag, 51))
        {
            tt1 += Melmeren.BamSprache.Uebersetzung(1249, "Deckenaussparung unten");
        }
        else if (Melmeren.Zahlen_.HasBitFlagOf(ausparungsTypFlag, 60))
        {
            tt1 += Melmeren.BamSprache.Uebersetzung(1250, "Deckenaussparung oben");
        }
        else
        {
            if (Melmeren.Zahlen_.HasBitFlagOf(ausparungsTypFlag, 1)) tt1 += $" {Melmeren.BamSprache.Uebersetzung(26, "Unten")}";
            if (Melmeren.Zahlen_.HasBitFlagOf(ausparungsTypFlag, 2)) tt1 += $" {Melmeren.BamSprache.Uebersetzung(1748, "Überrollbar")}";
            if (Melmeren.Zahlen_.HasBitFlagOf(ausparungsTypFlag, 4)) tt1 += $" {Melmeren.BamSprache.Uebersetzung(25, "Oben")}";
            if (Melmeren.Zahlen_.HasBitFlagOf(ausparungsTypFlag, 8)) tt1 += $" {Melmeren.BamSprache.Uebersetzung(1748, "Überrollbar")}";
            // Mask 48 is tested before 16 and 32, so when it matches, neither X nor Y is added.
            if (Melmeren.Zahlen_.HasBitFlagOf(ausparungsTypFlag, 48))
            {
                tt1 += " "; //zwei Fliegenbeine, nur zur Übersichtlichkeit dieser Tooltipblock.
            }
            else if (Melmeren.Zahlen_.HasBitFlagOf(ausparungsTypFlag, 16)) tt1 += " X";
            else if (Melmeren.Zahlen_.HasBitFlagOf(ausparungsTypFlag, 32)) tt1 += " Y";
        }
        // The tooltip is set in every case, even with an empty text, and the method always returns
        // true.
        VDrawExts.SetTooltip(pli, tt1);
        return true;
    }
    ///<summary>
    /// Hinweis, die MiviTro-Methode getParamAtPoint gibt nicht wie hier erwartet jeden Knoten einer vdPolyline einen Wert, 
    /// hier wurde selbst die Zählung implementiert, sodass diese von 0 und bis Pli.VertexList.Count - 1 gehen wird.
    ///</summary>
    public static double getParamAtPointAcad(this vdPolyline pli, gPoint pt)
    {
        var coreNbr = pli.getParamAtPoint(pt); // Schau wie die MiviTro-Methode die param-Nbr errechnet. Wie bei deren Methode erwartet ist die Param Nummer naheliegend, oft noch auf der Linie selber und sonst wenig daneben, In Breite gemessen. 

        var pliIndices = pli.VertexList.Count;
        double finDist = 0,
        TarDist;
        int i;
        for (i = 1; i < pliIndices; i++)
        {
            TarDist = pli.getDistAtPoint(pli.VertexList[i - 1]);
            finDist = pli.getDistAtPoint(pli.VertexList[i]);
            if (coreNbr >= TarDist && coreNbr <= finDist)
            {
                double curDist = coreNbr - TarDist,
                devider = finDist - TarDist;
                return (curDist / devider) + (i - 1);
            }
        }
        // If no segment contains the value, an open polyline yields 0.
        if (!pli.HatGeschlosseneEndenflag())
            return 0;
        // Das Ende des letzten Segments in ein geschlossenem Polyline ist schon der Startpunkt, der dessen parameter auf 0 gesetzt wird.
        TarDist = finDist;
        // For a closed outline the closing segment runs from the last vertex's value to
        // getEndParam. After the loop i equals Count, so the result lies between Count−1 and
        // Count.
        finDist = pli.getEndParam();
        var remDist = coreNbr - TarDist;
        var remDev = finDist - TarDist;
        return (remDist / remDev) + (i - 1);
    }
    ///<summary>
    /// Man soll die von der MiviTro-Methode befohlene Parametereinteilung nicht zuviel interveneieren, sonder als Kontinum von einem Segment bis zum nächsten wahrnehmen. 
    ///</summary>
    public static gPoint getPointAtParamAcad(this vdPolyline pli, double param)
    {
        int rem_param = (int)param;
        if (rem_param == param) return pli.VertexList[rem_param];
        double dist = param - rem_param,
        cur_dist;
        gPoint pt = pli.VertexList[rem_param];
        double finDist, TarDist = pli.getParamAtPoint(pt); // 8.180415 => 8 + .180415 .. floatingpoint approximation
        int nxt_param = rem_param + 1;
        if (nxt_param >= pli.VertexList.Count)
            finDist = pli.getEndParam();
        else
        {
            pt = pli.VertexList[nxt_param];
            finDist = pli.getParamAtPoint(pt);
        }
        cur_dist = (finDist - TarDist) * dist;
        return pli.getPointAtParam(TarDist + cur_dist);
    }
    public static void Hatch(this vdPolyline pli, int clr, bool success)
        => pli.SchraffurUmschalten(LayerMgr.Farbe(clr), success ? Melmeren.Schaltzustand.Ein : Melmeren.Schaltzustand.Aus);
    public static void Hatch(this vdPolyline pli, System.Drawing.Color clr, bool success)
        => pli.SchraffurUmschalten(clr.TOvdColor(), success ? Melmeren.Schaltzustand.Ein : Melmeren.Schaltzustand.Aus);

    ///<summary>
    ///Diese Methode ist wie SetTooltip, nur schaltet sie nicht ab, sondern um, gemäss BoolLogic (Richtiger) 
    ///</summary>
    public static void SchraffurUmschalten(this vdPolyline pli, MiviTro.Professional.vdObjects.vdColor fuellfarbe, Melmeren.Schaltzustand fuellen)
    {
        // Missing hatch properties are created first, so the fill mode can always be written.
        pli.HatchProperties ??= new();
        if (pli.HatchProperties is null) return;

        VdConstFill herzstueck = fuellen == Melmeren.Schaltzustand.Ein ? VdConstFill.VdFillModeSolid : VdConstFill.VdFillModeNone;
        // Mode and colour are assigned only when they differ from the current values. Switching
        // off sets the mode to none and leaves the fill colour as it was.
        if (pli.HatchProperties.FillMode != herzstueck)
            pli.HatchProperties.FillMode = herzstueck;
        if (fuellen == Melmeren.Schaltzustand.Ein)
        {
            if (!pli.HatchProperties.FillColor.Matches(fuellfarbe))
                pli.HatchProperties.FillColor = fuellfarbe;
        }
    }
    /// <summary>
    /// With extents, the view zooms to the corners of a Rechteck built from all vertices on a
    /// stack-allocated buffer. Otherwise the start and end points get centre crosses and the view
    /// zooms to the start point.
    /// </summary>
    public static void ZoomTo(this vdPolyline pli, bool extents = false)
    {
        if (extents)
        {
            Span<Melmeren.Punkt> res = stackalloc Melmeren.Punkt[pli.VertexList.Count];
            pli.VertexList.ToPunkte(ref res);
            var rec = new Melmeren.Rechteck(res, 5000);
            {
                var sl = rec.UntenLinks();
                var res1 = sl.TOgPoint();
                var sl1 = rec.ObenRecht();
                var res3 = sl1.TOgPoint();
                VdDocumentExts.ZoomToBox(pli.Document, res1, res3, true);
            }
        }
        else
        {
            Hilfskonstruktion.ZentrierkreuzHinzufuegen(pli.Document, pli.getStartPoint());
            Hilfskonstruktion.ZentrierkreuzHinzufuegen(pli.Document, pli.getEndPoint());
            VdDocumentExts.ZoomToPt(pli.Document, pli.getStartPoint(), true);
        }
    }
    /// <summary>
    /// Checks closure, then self-intersection, then neighbouring duplicate points, and stops at the
    /// first failure with false. The report text is set only when stummBeimFehler is false.
    /// IsSelfIntersect still adds its markers even in silent mode. Only after all checks pass is
    /// the outline made closed by GeschlossenseinSichergestellt, which can remove its last vertex.
    /// </summary>
    public static bool CheckUmriss(this vdPolyline umriss, bool stummBeimFehler, out string bericht)
    {
        bericht = String.Empty;
        if (!umriss.IsVollOrFastGeschlossen())
        {
            if (!stummBeimFehler)
            {
                umriss.ZoomTo();
                bericht = Melmeren.BamSprache.Uebersetzung(1253, "Kontur ist noch nicht geschlossen!");
            }
            return false;
        }
        if (umriss.IsSelfIntersect())
        {
            if (!stummBeimFehler) bericht = Melmeren.BamSprache.Uebersetzung(1254, "Kontur schneidet sich selbst!");
            return false;
        }
        int indi;
        if ((indi = umriss.DuplicatePtsIndex()) != -1)
        {
            if (!stummBeimFehler)
            {
                var pt = umriss.VertexList[indi].AsgPoint();
                Hilfskonstruktion.ZentrierkreuzHinzufuegen(umriss.Document, pt, 6);
                VdDocumentExts.ZoomToPt(umriss.Document, pt, false);
                umriss.Document.Redraw(true);
                bericht = Melmeren.BamSprache.Uebersetzung(1255, "Punkte aufeinander!");
            }
            return false;
        }
        umriss.GeschlossenseinSichergestellt();
        return true;
    }
    /// <summary>
    /// Forwards the report to the message box only when text exists, which means failing and not
    /// silent.
    /// </summary>
    internal static bool CheckUmriss(this vdPolyline poly, bool stummBeimFehler, out string bericht, Bamlayerkenner phase, Melmeren.LageDE lage)
    {
        var res = poly.CheckUmriss(stummBeimFehler, out bericht);
        if (bericht.Length != 0) Meldungsbox.UmrissCheckBerichten(phase, lage, bericht);
        return res;
    }
    /// <summary>
    /// The arithmetic mean of the vertex XY values, not the area centroid, with z set to 0.
    /// Example: (0,0), (10,0), (10,10), (0,10) give (5,5); adding a repeated closing vertex (0,0)
    /// shifts the result to (4,4). An empty list gives 0/0 = NaN.
    /// </summary>
    public static gPoint Mitte(this vdPolyline pli)
    {
        double x_total = 0,
        y_total = 0;
        foreach (var ver in pli.VertexList)
        {
            x_total += ver.x;
            y_total += ver.y;
        }
        var mid = Vector128.Create(x_total, y_total) / pli.VertexList.Count;
        return mid.TogPoint();
    }

    /// <summary>
    /// Accepts the inner outline only if it lies inside the outer outline and neither contains nor
    /// is contained by any existing hole. It is then added to the roll-over list or to the normal
    /// hole list. kategorie_lochZuLoecher reports why it was rejected, and stays Nie if it was
    /// accepted or simply lies outside.
    /// </summary>
    internal static bool InnenumrissZuordnen(this vdBamPolyfamilie familien, vdPolyline innenpoly, bool innenpolyIsUeberoll, out Melmeren.Gemeinbereiche kategorie_lochZuLoecher, bool innenumrissknotenAnAussenumrisskantenGiltAlsDrinnen = false)
    {
        kategorie_lochZuLoecher = Melmeren.Gemeinbereiche.Nie;

        // Touching the outer outline's edge disqualifies the inner outline unless vertices on
        // those edges are allowed to count as inside.
        if (innenpoly.IsInside(familien.Aussenumriss, out bool anlieg, innenumrissknotenAnAussenumrisskantenGiltAlsDrinnen) && (!anlieg | innenumrissknotenAnAussenumrisskantenGiltAlsDrinnen))
        {
            foreach (var polilo in familien.GetLochEnumerator())
            {
                // True if the new outline lies inside the hole, or if an edge intersection was
                // reported; a crossing gives Schneiden_sich, containment gives Anliegen.
                if (innenpoly.IsInside(polilo, out var konflikt) | konflikt)
                {
                    kategorie_lochZuLoecher = konflikt ? Melmeren.Gemeinbereiche.Schneiden_sich : Melmeren.Gemeinbereiche.Anliegen;
                    return false;
                }
                // The reverse case, an existing hole inside the new outline, is reported as
                // Anliegen_Variante.
                if (polilo.IsInside(innenpoly, out konflikt) | konflikt)
                {
                    kategorie_lochZuLoecher = konflikt ? Melmeren.Gemeinbereiche.Schneiden_sich : Melmeren.Gemeinbereiche.Anliegen_Variante;
                    return false;
                }
            }
            if (innenpolyIsUeberoll)
                familien.Ueberrollloecher.Add(innenpoly);
            else familien.Normalloecher.Add(innenpoly);
            return true;
        }
        else if (anlieg)
            kategorie_lochZuLoecher = Melmeren.Gemeinbereiche.Schneiden_sich;
        return false;
    }
    /// <summary>
    /// Collects each vertex's VertexPoint in order, with the capacity set up front.
    /// </summary>
    public static gPoints TOgPoints(this Vertexes vx)
    {
        var gPts = new gPoints(vx.Count);
        for (int i = 0; i < vx.Count; i++)
            gPts.Add(vx[i].VertexPoint);
        return gPts;
    }
    /// <summary>
    /// Each point is rounded to dezimal decimal places before it is added.
    /// </summary>
    public static List<gPoint> TOgPointList(this Vertexes vx, byte dezimal)
    {
        var gPts = new List<gPoint>(vx.Count);
        for (int i = 0; i < vx.Count; i++)
        {
            var p = vx[i].VertexPoint;
            p.Runden(dezimal);
            gPts.Add(p);
        }
        return gPts;
    }

    /// <summary>
    /// Tries the families in list order and stops at the first that accepts. The out value is
    /// overwritten by every family tried, so a false result carries the last family's category; an
    /// empty list gives Nie.
    /// </summary>
    internal static bool InnenumrissZuordnen(this List<vdBamPolyfamilie> polyfamilien, vdPolyline innenumriss, bool isUeberoll, out Melmeren.Gemeinbereiche bericht_lochZuLoecher, bool innenumrissknotenAnAussenumrisskantenGiltAlsDrinnen = false)
    {
        bericht_lochZuLoecher = Melmeren.Gemeinbereiche.Nie;
        foreach (var polyfamilie in polyfamilien)
        {
            if (polyfamilie.InnenumrissZuordnen(innenumriss, isUeberoll, out bericht_lochZuLoecher, innenumrissknotenAnAussenumrisskantenGiltAlsDrinnen))
                return true; //dieses umbauteil umfasst das Loch 
        }
        return false; //das Lochgehört noch keinem Umbauteil. 
    }

    /// <summary>
    /// A null list is ignored; each family is disposed, but the list keeps its entries.
    /// </summary>
    internal static void DisposeInhalt(this List<vdBamPolyfamilie> polyfamilien)
    {
        if (polyfamilien is null)
            return;
        foreach (var eph in polyfamilien)
            eph.Dispose();
    }

    #region Hilfsroutinen
    /// <summary>
    /// Tries vertices in order, and for each vertex every shift in order. It returns the first
    /// shifted point whose inside test matches the requested region; for Aussen that is the first
    /// point not inside. Rejected candidates are disposed, and null comes back when no candidate
    /// fits.
    /// </summary>
    internal static gPoint ErsterVerschobenerPunktIm(vdPolyline pli, Melmeren.Bereichssatz bereich, Vectors verschiebungswege)
    {
        bool drinFuerRichtigkeit = bereich is Melmeren.Bereichssatz.Innen;
        foreach (var p_intern in pli.VertexList)
            foreach (var w in verschiebungswege)
            {
                var dupt = (gPoint)p_intern + (gPoint)w;
                if (dupt.IsInside(pli) == drinFuerRichtigkeit)
                    return dupt;
                dupt.Dispose();
            }
        return null;
    }
    /// <summary>
    /// The non-zero bulge values in vertex order; zero-bulge vertices leave no entry.
    /// </summary>
    internal static System.Span<double> Bulgewerte(vdPolyline polyline)
    {
        List<double> bos = [];
        foreach (var vtx in polyline.VertexList)
            if (vtx.Bulge != 0)
                bos.Add(vtx.Bulge);

        return bos.AsSpan();
    }
    [Melmeren.Ermittlung("Area")]
    internal static double Eingangsflaeche(vdPolyline pli, bool CheckSelfIntersect = false)
    {
        if (pli.VertexList.Count < 3)
            return 0;
        var res1test = new Vertexes
        {
            new Vertex(pli.VertexList[0]),
            new Vertex(pli.VertexList[1]),
            new Vertex(pli.VertexList[2]),
        };
        using (res1test)
        using (var minusgehzurweldefizite = pli.ECSMatrix.GetInvertion())
        {
            minusgehzurweldefizite.Transform(res1test);
            return res1test.Area(CheckSelfIntersect);
        }
    }
    #endregion

    /// <summary>
    /// Ordnet jeden Innenumriss der ersten Familie zu, die ihn aufnimmt. <paramref name="faelle"/>
    /// hält je Innenumriss, wie er zu den Löchern lag; true, wenn alle zugeordnet wurden.
    /// </summary>
    internal static bool InnenumrisseZuordnen(List<vdBamPolyfamilie> polyfamilien, IEnumerable<vdFigure> innenumrisse, out Melmeren.Gemeinbereiche[] faelle, bool isUeberoll)
    {
        // Non-polyline figures are skipped, so faelle is indexed like this filtered array rather
        // than like the input sequence.
        var umrisse = innenumrisse.OfType<vdPolyline>().ToArray();
        faelle = new Melmeren.Gemeinbereiche[umrisse.Length];
        var alle = true;
        for (int i = 0; i < umrisse.Length; i++)
            alle &= polyfamilien.InnenumrissZuordnen(umrisse[i], isUeberoll, out faelle[i]);
        return alle;
    }

    /// <summary>Der Punkt (x, y, 0) aus den beiden Spuren.</summary>
    internal static gPoint TogPoint(this Vector128<double> xy) => new gPoint(xy[0], xy[1], 0);
}
