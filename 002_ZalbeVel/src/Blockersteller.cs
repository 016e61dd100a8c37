/*
 * Collects drawing entities for one block and tracks the axis-aligned extent of the lines among
 * them. Blockersteller adds lines, inserts, dimensions and texts to the layer's document. It
 * assigns each one a layer, falling back to the constructor's layer, and gathers it in the shared
 * selection Sammlung. Blockreferenz then turns a selection, by default Sammlung, into a named
 * block insert. Only lines added with a bounds update feed Begrenzungskoordinaten, whose corners
 * and rectangle are read afterwards.
 */
using Melmeren;

using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using MiviTro.Serialize;

namespace ZalbeVel;

/// <summary>
/// Dient der einmaligen Vorbereitung von Blöcken, Bemaßungen, etc.
/// </summary>
internal class Blockersteller:IDisposable
{
    /// <param name="v">x-Achsenrichtung des BoundingRechtecks</param>
    public Blockersteller(vdLayer layer,MiviTro.Geometry.Vector v = null)
    {
        // Layer is assigned first because Doc is taken from Layer.Document below.
        Layer = layer;
        Sammlung = new vdSelection();
        Layer.Lock = false;
        Begrenzungsgeom = new(v);
        Doc = Layer.Document;
    }

    public vdLayer Layer
    {
        get;
        init;
    }
    /// <summary>
    /// Wärend der Blockerstellung wird der kleinste Rahmen ermittelt, der alle Linien/Blöcke umgibt.
    /// Nach der Erstellung kann die Punkte ausgelesen werden.
    /// </summary>
    internal Begrenzungskoordinaten Begrenzungsgeom
    {
        get;
        init;
    }

    /// <summary>
    /// Every entity passed through AddEnt is gathered here, and Blockreferenz uses it as the block
    /// content when no other selection is given.
    /// </summary>
    internal readonly vdSelection Sammlung;
    internal readonly vdDocument Doc;
    #region Dispose
    public void Dispose()
    {
        Sammlung?.Dispose();
        Begrenzungsgeom?.Dispose();
    }
    #endregion 
    public MiviTro.Professional.vdFigures.vdInsert Blockreferenz(vdLayer insertionly, string blockname, MiviTro.Geometry.gPoint insertion, MiviTro.Professional.vdCollections.vdSelection selin = null)
    {
        // Null arguments fall back to the collected Sammlung and the constructor's layer.
        return Doc.MakeBlock_Insert(blockname, insertion ,selin ?? Sammlung, insertionly ?? Layer);
    }
    public void AddEnt(vdLayer ly, vdFigure fig, bool bereitsImDocument = false)
    {
        // The document-command methods (AddBlock, AddDim, AddText) pass true, so their entities
        // are not added to the document a second time. They still get their layer set and land in
        // Sammlung.
        if (!bereitsImDocument)
        {
            Doc.AddEntity(fig);
        }
        fig.Layer = ly ?? Layer;
        Sammlung.Add(fig);
    }
    /// <summary>
    /// Fügt eine Linie der aktuellen Sammlung hinzu.
    /// Anschließend kann die Begrenzung mithilfe <see cref="Begrenzungsgeom"/>
    /// abgerufen und je nach Bedarf weiterverarbeitet werden.
    /// </summary>
    public vdLine AddLine(vdLayer ly, vdLine li, bool doBoundingBoxUpdate = true)
    {
        AddEnt(ly, li);
        // Skipping the update leaves the line in Sammlung but outside the extent held in
        // Begrenzungsgeom.
        if (!doBoundingBoxUpdate)
            return li;
        Begrenzungsgeom.AddLine(li);
        return li;
    }
    public static vdLine AddLine_NoBoundingBoxUpdate(Blockersteller bb, vdLayer ly, vdLine li)
    {
        bb.AddEnt(ly, li);
        return li;
    }
    public static vdLine AddLine_UpdateBoundingBox(Blockersteller bb, vdLayer ly, vdLine li)
    {
        // Behaves like the instance AddLine with the update enabled, taking the builder as an
        // explicit argument.
        AddLine_NoBoundingBoxUpdate(bb, ly, li);
        bb.Begrenzungsgeom.AddLine(li);
        return li;
    }
    public vdLine AddLine(vdLayer ly, MiviTro.Geometry.gPoint p1, MiviTro.Geometry.gPoint p2, MiviTro.Professional.Constants.VdConstLineWeight lw = MiviTro.Professional.Constants.VdConstLineWeight.
        
        LW_BYLAYER)
    {
        // Goes through AddLine with its default, so this overload always widens the bounds. The
        // line weight is set only after the line is added.
        var li = AddLine(ly, new vdLine(p1, p2));
        li.LineWeight = lw;
        return li;
    }
    public vdLine AddLine_NoBoundingBoxUpdate(vdLayer ly, MiviTro.Geometry.gPoint p1, MiviTro.Geometry.gPoint p2, MiviTro.Professional.Constants.VdConstLineWeight lw = MiviTro.Professional.Constants.VdConstLineWeight.

        LW_BYLAYER)
    {
        var li = new vdLine(p1, p2);
        AddEnt(ly, li);
        li.LineWeight = lw;
        return li;
    }
    /// <summary>
    /// Fügt einen <see cref="vdInsert"/> hinzu.
    /// </summary>
    public vdInsert AddBlock(vdLayer ly, string blockname, MiviTro.Geometry.gPoint einfuegept, double skalierfaktor , double drehwinkel)
    {
        // Inserts are never fed to Begrenzungsgeom, so a block placed here does not widen the
        // extent. When the result is null, an error naming the missing block is shown and null is
        // returned, so callers must check for it.
        var v = Doc.CommandActionCmdInsert(blockname, einfuegept, skalierfaktor, drehwinkel);
        if (v == null)
        {
            Melmeren.MsgBox.InformError(SprachenMgr.FehlenderBlock(blockname, "..."), "AddBlock");
            return null;
        }
        AddEnt(ly, v, true);
        
        return v;
    }
    public vdDimension AddDim(vdLayer ly, MiviTro.Geometry.gPoint dimPt1, MiviTro.Geometry.gPoint dimPt2, MiviTro.Geometry.gPoint location, double rotation, double scaleFactor)
    {
        using var g = new MiviTro.Geometry.gPoints(2);
        g.Add(dimPt1);
        g.Add(dimPt2);
        Doc.CommandAction.CmdDim(MiviTro.Professional.Constants.VdConstDimType.dim_Rotated,g, location, rotation);
        // The command adds the dimension itself, and the new entity is fetched back as the
        // document's last entity. Nothing else may be added between these two calls.
        var d = Doc.LastEntity() as MiviTro.Professional.vdFigures.vdDimension;
        // Multiplies rather than replaces the factor the command assigned; for example, 1.0 times
        // 2.5 gives 2.5.
        d.ScaleFactor *= scaleFactor;
        AddEnt(ly, d, true);
        return d;
    }
    
    public vdText AddText(vdLayer layer, string txt, MiviTro.Geometry.gPoint insPt, double txtHeight,
        double rotationAngle, MiviTro.Professional.vdPrimaries.vdTextstyle TextStyle, MiviTro.Professional.Constants.VdConstHorJust horjust = MiviTro.Professional.Constants.VdConstHorJust.vdAlignCenter, MiviTro.Professional.Constants.VdConstVerJust verjust = MiviTro.Professional.Constants.VdConstVerJust.vdAlignTop, double? hintergrundmaskeOffset = null,vdColor pen = null)
    {
        Doc.CommandAction.CmdText(txt, insPt, txtHeight, rotationAngle);
        // If the last entity is not a text, a new text is returned that is in neither the document
        // nor Sammlung.
        if (Doc.LastEntity() is not vdText t)
        {
            return new vdText(Doc);
        }
        t.HorJustify = horjust;
        t.VerJustify = verjust;
        t.Style = TextStyle;
        if (pen !=null)
            t.PenColor = pen;
        if (hintergrundmaskeOffset != null)
        {
            t.BackGroundMaskOffset = hintergrundmaskeOffset.Value;
            // The mask colour is Weiss unless a pen is given and the pen colour equals white, in
            // which case Grau is used.
            t.BackGroundMaskColor = (pen == null || !(t.PenColor).Equals(System.Drawing.Color.White) ? vdColorMgr.Weiss : vdColorMgr.Grau);
            t.BackGroundMask = true;
        }

        AddEnt(layer, t, true);
        return t;
    }
    public vdText AddText(vdLayer ly, string txt, MiviTro.Geometry.gPoint pos, double he, MiviTro.Geometry.Vector ve, MiviTro.Professional.vdPrimaries.vdTextstyle TextStyle, MiviTro.Professional.Constants.VdConstHorJust horju = MiviTro.Professional.Constants.VdConstHorJust.vdAlignCenter, MiviTro.Professional.Constants.VdConstVerJust verju = MiviTro.Professional.Constants.VdConstVerJust.vdAlignTop, bool whitemask = false, vdColor pen = null)
    {
        // A true whitemask becomes an offset of 0, which still switches the mask on; false becomes
        // null, so no mask is set. The direction vector is converted to a rotation angle with
        // Angle2DDirection.
        return AddText(ly, txt, pos, he, ve.Angle2DDirection(),TextStyle, horju, verju, whitemask?0:null, pen);
    }
}
/// <summary>
/// Dient zur Ermittlung der kleinsten Koordinaten vom Nullpunkt aus.
/// </summary>
[Melmeren.Anwendungskontext("Ähnlich zu Rechteck bzw. OrientRechteck")]
public sealed class Begrenzungskoordinaten : IDisposable
{
    /// <summary>
    /// Stays true until the first point arrives; until then the four limits keep their default of
    /// 0.
    /// </summary>
    private bool Empty;

    private double Xmin;

    private double Ymin;

    private double Xmax;

    private double Ymax;

    /// <summary>
    /// Gibt an, in welcher Richtung die x-Achse liegt.
    /// </summary>
    [Melmeren.Anwendungskontext("Ähnlich zu NeigungDerBreiteInRad")]
    private readonly MiviTro.Geometry.Vector XachsenrichtungEV;
    public Begrenzungskoordinaten(MiviTro.Geometry.Vector xachseEV = null)
    {
        Empty = true;
        // Defaults to the unit x axis. The limits themselves are the plain x and y values of the
        // points.
        this.XachsenrichtungEV = xachseEV??new MiviTro.Geometry.Vector(1,0,0);
    }
    public void AddLine(vdLine li)
    {
        AddPoint(li.StartPoint);
        AddPoint(li.EndPoint);
    }
    /// <summary>
    /// expandiert Aktuelles Rechteck um die gegebenen distance
    /// </summary>
    /// <param name="distance"></param>
    public void Expand(double distance)
    {
        // Grows each side by distance, so x 0..10 with distance 2 becomes -2..12, and a negative
        // value shrinks the box. If called while Empty, the next AddPoint overwrites the result.
        Ymin -= distance;
        Ymax += distance;
        Xmin -= distance;
        Xmax += distance;
    }
    public void AddPoint(MiviTro.Geometry.gPoint pt)
    {
        // The first point sets all four limits, so a single point gives a zero-size box.
        if (Empty)
        {
            Xmin = pt.x;
            Xmax = pt.x;
            Ymin = pt.y;
            Ymax = pt.y;
            Empty = false;
            return;
        }
        // An else-if is enough because Xmin <= Xmax once set, so a value below Xmin cannot exceed
        // Xmax. The early return after the Ymin update rests on the same rule. For example, (2,5)
        // then (-1,7) gives x -1..2 and y 5..7.
        if (pt.x < Xmin)
        {
            Xmin = pt.x;
        }
        else if (pt.x > Xmax)
        {
            Xmax = pt.x;
        }
        if (pt.y < Ymin)
        {
            Ymin = pt.y;
            return;
        }
        if (pt.y > Ymax)
        {
            Ymax = pt.y;
        }
    }
    public MiviTro.Geometry.gPoint LowerLeft()
    {
        // Corners are built fresh on each call; with no points added, every corner is (0,0).
        return new MiviTro.Geometry.gPoint(Xmin, Ymin);
    }
    public MiviTro.Geometry.gPoint UpperLeft()
    {
        return new MiviTro.Geometry.gPoint(Xmin, Ymax);
    }
    public MiviTro.Geometry.gPoint LowerRight()
    {
        return new MiviTro.Geometry.gPoint(Xmax, Ymin);
    }
    public MiviTro.Geometry.gPoint UpperRight()
    {
        return new MiviTro.Geometry.gPoint(Xmax, Ymax);
    }
    public vdPolyline BoundingRect()
    {
        var lu = new MiviTro.Geometry.gPoint(Xmin, Ymin);
        var ru = new MiviTro.Geometry.gPoint(Xmax, Ymin);
        var ro = new MiviTro.Geometry.gPoint(Xmax, Ymax);
        var lo = new MiviTro.Geometry.gPoint(Xmin, Ymax);
        // The vertices run lower-left, lower-right, upper-right, upper-left and then lower-left
        // again, closing the outline. The polyline is not added to any document.
        var r = new vdPolyline();
        r.VertexList.Add(lu);
        r.VertexList.Add(ru);
        r.VertexList.Add(ro);
        r.VertexList.Add(lo);
        r.VertexList.Add(lu);
        return r;
    }
    #region Dispose
    public void Dispose()
    {
        // Also disposes a vector passed in by the caller, including the one Blockersteller
        // forwards from its own constructor.
        this.XachsenrichtungEV.Dispose();
    }
    #endregion 
}
