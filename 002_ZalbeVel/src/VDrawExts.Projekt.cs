/*
 * Extension helpers for the drawing library cover several jobs: setting tooltips, colors and
 * extended properties on figures, building transformation matrices around a center point, and
 * parsing and intersecting points. They also copy nested or arc geometry into temporary figures,
 * and compute text frames, widths and underlines through the Melmeren geometry types. Most methods
 * are independent. The text-width chain runs from Breite through Breitenquadrat to Strecke, and
 * AnBereichslaengeAngepasst and Rahmenproxy build on those width measures.
 */
using Melmeren;
using SharedVDraw;
using MiviTro.Geometry;
using MiviTro.Professional.Constants;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;

namespace ZalbeVel;
public static partial class VDrawExts
{
    /// <summary>
    /// Divides the enum's integer value by 100, so a value of 25 yields 0.25f.
    /// </summary>
    public static float Millimeter(this VdConstLineWeight ent)
    => (int)ent / 100f;

    public static void SetTooltip(this vdFigure ent, string tooltip)
    {
        // The assignment runs inside the scope returned by the undo history for state Aus, and
        // disposing it at the end of the block limits that state to this single property change.
        using (Melmeren.Methodenrufdienst schaltung = Gl.DocUndoHistory.Schaltung(Melmeren.Schaltzustand.Aus))
        {
            ent.ToolTip = tooltip;
        }
    }

    /// <summary>
    /// True whenever the XProperties indexer returns any non-null entry for the key, whatever its
    /// value.
    /// </summary>
    public static bool HasXProp(this vdPrimary ent, string key)
    => ent.XProperties[key] is not null;

    /// <summary>
    /// Versucht einen Cast nach TEntity und einen Lesezugriff auf die Xproperty, die dem Schlüssel des 
    /// enthaltenen KeyValuePair entspricht. Schlägt der Cast
    /// fehl oder wird für den angegebenen Schlüssel keine Xproperty gefunden und/oder entspricht
    /// diese nicht dem enthaltenen Wert, gibt die Methode null zurück. Andernfalls gibt sie das
    /// Objekt zurück. Beim Cast wird keine InvalidCastException geworfen.
    /// </summary>
    public static TEntity? Match<TEntity, TXPropValue>(object? obj, 
        KeyValuePair<string, TXPropValue> xproperty)
    where TEntity : vdPrimary
    where TXPropValue : class, IConvertible
    {
        TEntity? ent = obj as TEntity;
        if ( ent is null )
        {
            return null;
        }
        (var xprop, TXPropValue? xpropval) = ent.XProperty<TXPropValue>(xproperty.Key, false);
        // A result needs both a found property and equality, tested through the expected value's
        // own Equals against the read value.
        return xprop is not null && xproperty.Value.Equals(xpropval) ? ent : null;
    }
    /// <summary>
    /// Moves the center to the origin, rotates about Z, then moves back, so the rotation pivots on
    /// center instead of the origin; changing the order would rotate about the wrong point.
    /// </summary>
    public static void setToRotation(this Matrix xMat, double angle, gPoint center)
    {
        xMat.TranslateMatrix(center * (-1));
        xMat.RotateZMatrix(angle);
        xMat.TranslateMatrix(center);
    }

    /// <summary>
    /// Same three-step pattern as setToRotation, with the same factor on all three axes, so the
    /// scaling is uniform about center.
    /// </summary>
    public static void setToScaling(this Matrix xMat, double scale, gPoint center)
    {
        xMat.TranslateMatrix(center * (-1));
        xMat.ScaleMatrix(scale, scale, scale);
        xMat.TranslateMatrix(center);
    }

    /// <summary>
    /// The input is converted to a temporary gPoint, transformed in place through ref, and
    /// converted back, so p itself is never changed.
    /// </summary>
    public static Melmeren.Punkt Transformiere(this Matrix m, in Melmeren.Punkt p)
    {
        var gp = p.TOgPoint();
        m.TransformRefPt(ref gp);
        Melmeren.Punkt @return = gp.ToPunkt();
        // The temporary gPoint is released once its coordinates have been copied into the returned
        // Punkt.
        gp.Dispose();
        return @return;
    }

    public static void SetColor(this vdFigure ent, short colorind)
    {
        // Replaces the pen color with an index-based (ACI) color that carries the given index.
        ent.PenColor = new vdColor(vdColor.ColorType.ACI) { ColorIndex = colorind };
    }
    internal static gPoint? Parse_gPointString(string? txtOf_gPointToString)
    {
        // Expects three doubles separated by ","; any parse failure yields null instead of a
        // point.
        if (!Melmeren.Zahlen_.TryParse<double>(txtOf_gPointToString, out (double x, double y, double z) coords, ","))
        {
            return null;
        }
        return new gPoint(coords.x, coords.y, coords.z);
    }
    /// <summary>
    /// Out-overload of the parser above: point is null and the result false when parsing fails.
    /// </summary>
    internal static bool Parse_gPointString(string? txtOf_gPointToString, out gPoint point)
    {
        point = Parse_gPointString(txtOf_gPointToString);
        return point != null;
    }
    /// <summary>
    /// Returns only the first intersection found, or null when IntersectWith reports none.
    /// </summary>
    public static gPoint? IntersPt(this vdFigure f1, vdFigure f2)
    {
        var resultpts = new gPoints();
        if (!f1.IntersectWith(f2, VdConstInters.vdIntersectON, resultpts))
        {
            return null;
        }
        return resultpts[0];
    }
        
    public static gPoint? IntersPt(this vdFigure f1, gPoint linept1, gPoint linept2)
    {
        // A temporary line between the two points serves as the second figure for the same
        // intersection test.
        var line = new vdLine(linept1, linept2);
        var resultpts = new gPoints();
        if (!f1.IntersectWith(line, VdConstInters.vdIntersectON, resultpts))
        {
            return null;
        }
        return resultpts[0];
    }

    /// <summary>
    /// Returns a world-space copy of the innermost line or polyline picked at psel inside a block
    /// reference, leaving the block definition untouched.
    /// </summary>
    public static vdFigure? GetInnerXformedFigure(this vdInsert blref, gPoint psel)
    {
        vdDocument gldoc = blref.Document;
        // The pick works in pixel coordinates, so the world point is mapped through
        // World2PixelMatrix and truncated to integers.
        gPoint mpsel = gldoc.World2PixelMatrix.Transform(psel);
        System.Drawing.Point sysPsel = new System.Drawing.Point((int)mpsel.x, (int)mpsel.y);
        vdFigure? innerent, innerblref;
        innerent = gldoc.ActiveLayOut.GetInnerEntityFromPoint(out Matrix transformation, out innerblref, 
            sysPsel, gldoc.ActiveLayOut.Render.GlobalProperties.PickSize);
        // Null unless an entity was hit and it lies inside a block reference.
        if (innerent is null || innerblref is null)
        {
            return null;
        }
        if (innerent is vdPolyline pl )
        {
            // The copy is built from the vertex list and then transformed, so the original
            // polyline in the block is not modified.
            vdPolyline xformedPoly = new vdPolyline(Gl.Doc(), new Vertexes(pl.VertexList));
            xformedPoly.Transformby(transformation);
            return xformedPoly;
        }
        // Only polylines and lines are supported; any other picked entity type yields null.
        if (innerent is not vdLine line)
        {
            return null;
        }
        var xformedLine = new vdLine(line.StartPoint, line.EndPoint);
        xformedLine.Transformby(transformation);
        return xformedLine;
    }
    /// <summary>
    /// Builds an unattached two-vertex polyline whose start vertex carries the arc's bulge, so its
    /// single segment follows the arc.
    /// </summary>
    public static vdPolyline GetTmpCopy(this vdArc arc)
    {
        vdPolyline @return = new vdPolyline();
        Vertex origvtx = new Vertex(arc.getStartPoint(), arc.GetBulge());
        Vertex endvtx = new Vertex(arc.getEndPoint());
        @return.AppendVertex(origvtx);
        @return.AppendVertex(endvtx);
        return @return;
    }
    public static double GetBulge(this vdArc arc)
    {
        // Swept angle from start to end; a negative difference gets one full turn added, e.g.
        // start 300° and end 60° give 120°.
        double alpha = arc.EndAngle - arc.StartAngle;
        if ( alpha < 0 )
        {
            alpha += System.Math.Tau;
        }
        // Bulge is the tangent of a quarter of the swept angle, so a half circle (π) gives
        // tan(π/4) = 1; a negative extrusion Z flips the sign for mirrored arcs.
        double bulge = System.Math.Tan(alpha / 4);
        return arc.ExtrusionVector.z < 0 ? -bulge : bulge;
    }
    internal static vdInsert? GetSubInsertion(this vdInsert vdIns, string blockname)
    {
        // Searches only direct children of the block and returns the first insert whose block name
        // matches exactly, or null.
        foreach( vdFigure subsubent in vdIns.Block.Entities )
        {
            if (subsubent is vdInsert subvdIns && subvdIns.Block.Name == blockname)
            {
                return subvdIns;
            }
        }
        return null;
    }
    /// <summary>
    /// With the flag set, the frame is rebased so that its corner nearest the text's insertion
    /// point becomes the local origin.
    /// </summary>
    public static Melmeren.OrientRechteck Rahmen<T>(this T txt, bool knotenAmNaechstenZumTexteinfuegeptAlsUrsprungSicherstellen,
        double koordinatentoleranz = 0.001)

    where T : IvdText
    {
        Melmeren.OrientRechteck rk0 = txt.OrientBegrenzungsrahmen<T>();
        if (!knotenAmNaechstenZumTexteinfuegeptAlsUrsprungSicherstellen)
        {
            return rk0;
        }
        Melmeren.Punkt ep = txt.InsertionPoint.ToPunkt();
        // Nothing to rebase when the frame's insertion point already matches the text insertion
        // point within the tolerance.
        if (rk0.Einfuegept.Equals(ref ep, koordinatentoleranz))
        {
            return rk0;
        }
        // The four corners go into a stack buffer, and the corner with the smallest squared
        // distance to the insertion point is chosen.
        Span<Melmeren.Punkt> ms4 = stackalloc Melmeren.Punkt[4];
        rk0.Knoten(ref ms4);
        (var nahestInd, _) = ms4.AsReadOnly().ExtremumPosZu(ep, Melmeren.Punkt.Abstandsquadrat, Melmeren.Extremum.Min);
        // Index 0 is already the origin corner, so only other indices cause a rebased coordinate
        // system.
        return nahestInd.Wert == 0 ? rk0 : rk0.LKoordsystemUmbasiertAufKnoten((Melmeren.QuaternaryNumSys)nahestInd.Wert);
    }
    /// <summary>
    /// Approximates the text frame as a line of length Breitenproxy from the insertion point along
    /// the text direction, widened into a rectangle by schriftgroesse.
    /// </summary>
    internal static Melmeren.OrientRechteck Rahmenproxy(this vdText text, in Melmeren.Vektor textrichtungEV, 
        double schriftgroesse, byte nkommastBegrenzungsrahmen = 0)
    {
        Melmeren.Punkt ep = text.InsertionPoint.ToPunkt();
        Melmeren.Punkt uep = ep.NaechsterInEinheitsrichtung(textrichtungEV, text.Breitenproxy(nkommastBegrenzungsrahmen));
        var textbreitenlut = new Melmeren.Linie(ref ep, ref uep);
        return textbreitenlut.AlsUmschlagsachse(schriftgroesse);
    }
    public static Melmeren.Linie UnterstreichungXY(this vdText txt, double laenge,
        [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(.15)] Melmeren.RechtsoffenIntervall01stelle<double> tiefeAlsSchriftgroessenanteil,
        bool zentrieren = false)
    {
        Melmeren.Vektor tutu = new(txt.Rotation, true);
        Melmeren.Vektor tutuPerpendDialog1 = tutu.Perpendikular(false);
        // The gap below the baseline is a fraction of the text height, by default 0.15, so height
        // 10 gives a gap of 1.5.
        double luftspaltproxy = txt.Height * tiefeAlsSchriftgroessenanteil.Wert;
        // The start point moves against the perpendicular from Perpendikular(false), placing the
        // underline on the far side of the text body.
        Melmeren.Punkt strEep = txt.InsertionPoint.ToPunkt().NaechsterInEinheitsrichtung(tutuPerpendDialog1.Umgekehrt(),
            luftspaltproxy);
        if (zentrieren)
        {
            // Centering shifts the start along the text direction by half the surplus length, e.g.
            // laenge 50 and box width 40 give a shift of 5.
            strEep = strEep.NaechsterInEinheitsrichtung(tutu, (laenge - txt.BoundingBox.Width) * .5);
        }
        return new Melmeren.Linie(strEep, tutu, laenge);
    }
    /// <summary>
    /// Width is the length of the segment from Strecke, so a fallback zero-length segment gives
    /// width 0.
    /// </summary>
    public static double Breite(this vdText txt)
    => Math.Sqrt(txt.Breitenquadrat());
    public static double Breitenquadrat(this vdText txt)
    => txt.Strecke().Laengenquadrat();
    /// <summary>
    /// Measures the text along its own direction, from the insertion point to where a line through
    /// it leaves the axis-aligned bounding box.
    /// </summary>
    private static Melmeren.Linie Strecke(this vdText txt, double defaultreturnkoord = 0)
    {
        Melmeren.Rechteck regulärerRtrk = txt.BoundingBox.ToRechteck();
        Melmeren.Winkel<double> idgrRd = new Melmeren.Winkel<double>(txt.Rotation, false);
        // The corner from which the rotation direction points selects which two box edges are
        // tested first.
        Melmeren.QuaternaryNumSys startind = (Melmeren.QuaternaryNumSys)Melmeren.Rechteck.Radialzeigerursprungsknoten(idgrRd).Wert;
        var soge = regulärerRtrk.Kanten_();
        Melmeren.Indexfolge knoind = new((Melmeren.Index)(int)startind.Next(true).Identity(out Melmeren.QuaternaryNumSys qns),
            (Melmeren.Index)(int)qns.Next(true));
        Melmeren.Punkt ep = txt.InsertionPoint.ToPunkt();
        // The probe line reaches 1.2 box diagonals on each side of the insertion point, 2.4 in
        // total, so it always crosses the whole box.
        double kantenl = regulärerRtrk.Diagonallaenge() * 1.2;
        Melmeren.Vektor gezEv = new(idgrRd.Wert, !idgrRd.InGrad);
        var tutu = new Melmeren.Linie(ep.NaechsterInEinheitsrichtung(gezEv, -kantenl), gezEv, 2 * kantenl);
        Melmeren.Punkt eerg;
        if (!tutu.SchneidetEineVon([soge[(int)knoind.Start], soge[(int)knoind.End]], out eerg))
        {
            // If the first edge pair is missed, the next pair of edges is tried.
            Melmeren.QuaternaryNumSys ueberliegEind = ((Melmeren.QuaternaryNumSys)knoind.Start.Wert).Next(true, Melmeren.QuaternaryNumSys.Erz12),
                unterliegEind = ueberliegEind.Next(true);
            knoind = new((Melmeren.Index)(int)ueberliegEind, (Melmeren.Index)(int)unterliegEind);
            if (!tutu.SchneidetEineVon([soge[(int)knoind.Start], soge[(int)knoind.End]], out eerg))
            {
                // When neither pair is hit, a degenerate segment at (defaultreturnkoord,
                // defaultreturnkoord) is returned, whose squared length is zero.
                ep = new(defaultreturnkoord, defaultreturnkoord);
                Melmeren.Punkt udep = new(defaultreturnkoord, defaultreturnkoord);
                return new Melmeren.Linie(ep, udep);
            }
        }
        return new Melmeren.Linie(ep, eerg);
    }
    /// <summary>
    /// The bounding-box diagonal stands in for the width; it is never shorter than the box width,
    /// so it overestimates rotated or tall text.
    /// </summary>
    public static double Breitenproxy(this vdText txt, byte nkommastBegrenzungsrahmen = 0)
    => txt.BoundingBox.ToRechteck(nkommastBegrenzungsrahmen).Diagonallaenge();
    /// <returns>true falls angepaßt</returns>
    public static bool AnBereichslaengeAngepasst(this vdText text, double bereichslaenge, 
        Melmeren.TasksunguenstigeToleranz<double> zulTextbreitenvorsprung)
    {
        double tbs = text.Breite();
        // Scaling happens only when the width exceeds the range by more than the tolerance; width
        // 12, range 10 and tolerance 1 give 11 > 10.
        bool tatsaechlichGeandert = tbs - zulTextbreitenvorsprung.Tolerance > bereichslaenge;
        if (tatsaechlichGeandert)
        {
            // Height scales by range/width, here 10/12, on the basis that text width grows in
            // proportion to height; Update refreshes the geometry afterwards.
            text.Height *= bereichslaenge / tbs;
            text.Update();
        }
        return tatsaechlichGeandert;
    }
    /// <summary>
    /// The float literal 0.67f widens to double, so the factor carries float rounding rather than
    /// exactly 0.67.
    /// </summary>
    public static double CircaZeichenbreite(this vdText txt)
    => txt.Height * 0.67f;
}
