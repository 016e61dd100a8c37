/*
 * Extension methods on vdDocument that read drawing files, run interactive picks (points, lines,
 * distances, strings, numbers, single or multiple figures) and collect figures from layers through
 * filters. Most interactive helpers follow one pattern: set a prompt, call an ActionUtility or
 * CommandAction method, clear the prompt with Prompt(null), then convert or filter what came back.
 * Layer queries build their layer names through LayerMgr and end in GetObjects, which wraps a
 * vdFilterObject and brackets the filter with selectability calls when the layer is locked. Static
 * state is shared by all documents: OpenVdclErfolgreich switches to unsafe mode on failure, and
 * MarkEntsCount must run before entities are created so GetNewlyCreated and SetNewObjLayer can
 * find the ones appended afterwards.
 */
using Melmeren;

using Microsoft.CodeAnalysis;

using OneOf;
using OneOf.Types;

using SharedVDraw;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using MiviTro.Actions;
using MiviTro.Geometry;
using MiviTro.Professional.Components;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;

using Zeichenfolge = Melmeren.Zeichenfolge;

namespace ZalbeVel;

public static partial class VdDocumentExts
{
    internal const string BamVorlagedateiname = "ger_base.vdcl";
    /// <summary>
    /// Computed once, when the type is first used, by joining the application's startup folder with
    /// BamVorlagedateiname, so the template is looked up next to the executable.
    /// </summary>
    internal static string BamVorlagedateipfad { get; }
        = Path.Combine(System.Windows.Forms.Application.StartupPath, BamVorlagedateiname);

    public static bool ImAbsturzmodus = true;
    public static bool mdiFrmClosing = false;
    internal static bool KeyLDownFuerEigenschaftenDLG = false;

    /// <summary>
    /// Assigning false has a side effect: a MelmerenEinstellungEweitert is created, the static
    /// unsafe-mode title and intro texts are set, and SetModus(true) is called. This runs on every
    /// false assignment, even if the value was already false. Assigning true only stores the value.
    /// </summary>
    public static bool OpenVdclErfolgreich { 
        get => fm; 
        set 
        { 
            fm = value;
            if (!fm)
            {
                var ed = new MelmerenEinstellungEweitert();
                MelmerenEinstellungEweitert.unsafeModTitel = "Fehler beim Öffnen der Cadfile";
                MelmerenEinstellungEweitert.unsafeModIntro = "Unsicher Modus eingeschaltet! ";
                ed.SetModus(true);
            }
        }
    }
    /// <summary>
    /// Backing field of OpenVdclErfolgreich. It starts as true, so the getter reports success until
    /// a failure is assigned.
    /// </summary>
    private static bool fm = true;

    /// <summary>
    /// Replaces only the folder part of doc.FileName and keeps the file name with its extension.
    /// With the flag left at true, the folder is swapped only when it matches bisherigerOrdnerpfad
    /// according to SystempfadMgr.NamenEqual. Example: FileName x\plan.vdcl, old folder x and new
    /// folder y gives y\plan.vdcl. With the old folder z nothing changes. A null document is
    /// ignored.
    /// </summary>
    internal static void OrdnerpfadAnpassen(this vdDocument doc,
        ReadOnlySpan<char> bisherigerOrdnerpfad, ReadOnlySpan<char> neuerOrdnerpfad,
        bool nurBeiUebereinstimmungMitBisherigemPfad = true)
    {
        if (doc is null)
            { return; }

        SystempfadMgr.Split(doc.FileName.AsSpan(), out var ordnerpfad, out var dateiNameMit);

        if (!nurBeiUebereinstimmungMitBisherigemPfad || SystempfadMgr.NamenEqual(ordnerpfad, bisherigerOrdnerpfad))
        {
            doc.FileName = SystempfadMgr.Combine(neuerOrdnerpfad, dateiNameMit);
        }
    }

    /// <summary>gibt null zurück wenn die Datei nicht existiert</summary>
    internal static vdDocument? Dateilesen(string dateipfad, string thema = "", bool fehlerMelden = true)
    {
        // Reports a missing file with a message box only when fehlerMelden is set, and returns
        // null either way.
        if (!File.Exists(dateipfad))
        {
            if (fehlerMelden)
                { MsgBox.DateiNichtGefunden(dateipfad, thema); }

            return null;
        }

        vdDocumentComponent cmp = new vdDocumentComponent();
        // The Open result is used only to decide whether to show the error message. If Open fails,
        // cmp.Document is still returned below, and with fehlerMelden false there is no message at
        // all.
        if (!cmp.Document.Open(dateipfad) && fehlerMelden)
        { MsgBox.InformError($"Unbekannter Fehler beim Öffnen der Datei {dateipfad}",thema); }

        if (cmp is null)
        { return null; }

        return cmp.Document;
    }

    /// <summary>
    /// Runs the interactive "USER" select command between two prompt calls, then reads the
    /// selection the command leaves under the name VDRAW_PREVIOUS_SELSET. A missing selection set
    /// shows a message and returns an empty collection. An empty set returns an empty collection
    /// without a message.
    /// </summary>
    internal static vdEntities EntitysSelection(this vdDocument doc)
    {
        doc.Prompt(SprachenMgr.WaehlenSieDieObjekte);
        doc.CommandAction.CmdSelect("USER");
        doc.Prompt(null);

        // The named selection is disposed when the method returns, so its figures are copied into
        // the new vdEntities that the caller receives.
        using var sel = doc.Selections.FindName("VDRAW_PREVIOUS_SELSET");
        var distanceents = new vdEntities();
        if(sel is null)
        {
            MessageBox.Show(BamSprache.Uebersetzung(1521, "Kein Objekt ausgewählt"));
            return distanceents;
        }
        if (sel.Count > 0)
        {
            foreach (vdFigure figure in sel)
            {
                distanceents.Add(figure);
            }
        }

        return distanceents;
    }

    
    /// <summary>
    /// Converts the world point to pixels with World2PixelMatrix and truncates the coordinates to
    /// int. It then asks the active layout for the entity at that pixel, using the renderer's
    /// global pick size as the tolerance. The result is null when nothing lies under the point.
    /// </summary>
    public static vdFigure? GetEntFromPoint(this vdDocument doc,gPoint PickPoint)
    {
        gPoint PickPoint2 = doc.World2PixelMatrix.Transform(PickPoint);
        System.Drawing.Point PixelPt = new System.Drawing.Point((int)PickPoint2.x, (int)PickPoint2.y);
        return doc.ActiveLayOut.GetEntityFromPoint(PixelPt, doc.ActiveLayOut.Render.GlobalProperties.PickSize, false);
    }

    /// <summary>
    /// Returns null when the user picks something that is not a vdPolyline, and also when the pick
    /// is cancelled, as far as Benutzerauswahl yields null then.
    /// </summary>
    public static vdPolyline? GetBenutzerPolylinie(this vdDocument doc, string? prompt = null)
    => doc.Benutzerauswahl(prompt ?? SprachenMgr.PolylinieWaehlen()) as vdPolyline;

    /// <summary>
    /// Keeps only the vdPolyline figures of a multiple selection and drops everything else without
    /// notice. The temporary selection r is disposed, and the returned vdSelection holds the same
    /// figure objects.
    /// </summary>
    public static vdSelection SelektPolylinen(this vdDocument doc, string? prompt = null)
    {
        using var r = doc.GetBenutzerauswahlen(prompt ?? SprachenMgr.PolylinieWaehlen());
        if (r is null) { return new vdSelection(); }
        var sel = new vdSelection();
        foreach (vdFigure figure in r) { if (figure is vdPolyline plFig) sel.Add(plFig); }
        return sel;
    }
    /// <summary>
    /// Same filtering as SelektPolylinen, but the result is a List. Its capacity is the full
    /// selection count, because the number of polylines is not known beforehand.
    /// </summary>
    public static List<vdPolyline> SelektPolylinenToList(this vdDocument doc, string? prompt = null)
    {
        using var r = doc.GetBenutzerauswahlen(prompt ?? SprachenMgr.PolylinieWaehlen());
        if (r is null) { return new(); }
        var sel = new List<vdPolyline>(r.Count);
        foreach (vdFigure figure in r) { if (figure is vdPolyline plFig) sel.Add(plFig); }
        return sel;
    }

    /// <summary>
    /// Wraps a single user pick in a three-way union: a polyline, a rectangle, or None for any
    /// other figure or no figure. Callers can then handle both shapes without casting.
    /// </summary>
    public static OneOf<vdPolyline, vdRect, None> GetBenutzerPolygonzug(this vdDocument doc, string? prompt = null)
    {
        var auswahl = doc.Benutzerauswahl(prompt ?? SprachenMgr.PolylinieWaehlen());

        if (auswahl is vdPolyline pl)
            return pl;

        if (auswahl is vdRect rec)
            return rec;

        return new None();
    }

    /// <summary>
    /// Shorthand for the overload below when the picked figure itself is not needed.
    /// </summary>
    internal static Polygon? BenutzerPolygon(this vdDocument doc, string prompt)
        => doc.BenutzerPolygon(prompt, out _);

    internal static Polygon? BenutzerPolygon(this vdDocument doc, string prompt, out vdFigure? figur)
    {
        OneOf<vdPolyline, vdRect, None> f;
        // A null prompt is replaced with a localized "choose the object" text built for the
        // Polygon item. Otherwise GetBenutzerPolygonzug would fall back to its own polyline text.
        if (prompt is null) { prompt = SprachenMgr.Objektname_Pfeil_WaehlenSieDasObjekt(BamSprache.Uebersetzung(736, "Polygon #")); }

        f = doc.GetBenutzerPolygonzug(prompt);

        // The first TryPickT0 takes the polyline case. The remainder is a union of vdRect and
        // None, so the second TryPickT0 takes the rectangle, which is turned into a polyline
        // before it is converted to a Polygon.
        if (f.TryPickT0(out var u, out var rest))
        {
            figur = u;
            return u.ToPolygon();
        }
        if (rest.TryPickT0(out var y, out _))
        {
            figur = y;
            return y.AsPolyline().ToPolygon();
        }
        figur = null;
        return null;
    }


    /// <param name="doc">Das vdDocument, in dem die Arbeit stattfindet.</param>
    /// <param name="prompt">Die vom Benutzer verwendete Eingabeaufforderung.</param>
    internal static vdLine? ExtractLineSegmentFromUserSelection(this vdDocument doc, string? prompt = null)
    {
        // Asks the user for one entity. A vdLine is returned directly. Any other entity is
        // exploded, and the first vdLine among the pieces is returned, so a picked polyline yields
        // its first straight segment. Null comes back when nothing was picked or when the explode
        // gives no line, for example for a circle.
        doc.Prompt(prompt ?? "Pick a line segment:");


        doc.ActionUtility.getUserEntity(out var ent, out _);

        doc.Prompt(null);

        if (ent is null) { return null; }

        var vdLine = ent as vdLine;

        if (vdLine is null)
        {
            vdEntities explodedFigures = ent.Explode();
            vdLine = null;
            foreach (var item in explodedFigures)
            {
                if (item is vdLine ln) { vdLine = ln; break; }
            }
            if (vdLine is null) { return null; }
        }
        return vdLine;
    }


    /// <summary>
    /// The default prompt uses the CLR type name of T, for example vdCircle, as the object name. A
    /// pick of any other type returns null.
    /// </summary>
    public static T? GetBenutzerfigur<T>(this vdDocument doc, string? prompt = null) where T : class, IvdFigure
        => doc.Benutzerauswahl(prompt ?? SprachenMgr.Objektname_Pfeil_WaehlenSieDasObjekt(typeof(T).Name)) as T;

    /// <summary>
    /// Unlike the polyline helpers, the prompt is passed on as given, including null, so any
    /// default text comes from GetBenutzerauswahlen. Figures that are not T are skipped.
    /// </summary>
    public static List<T> GetBenutzerfiguren<T>(this vdDocument doc, string? prompt = null) where T : class, IvdFigure
    {
        var r = doc.GetBenutzerauswahlen(prompt);
        if (r is null) { return new(); }
        var sel = new List<T>(r.Count);
        foreach (vdFigure figure in r)
        {
            if (figure is T fig) { sel.Add(fig); }
        }
        return sel;
    }



    /// <summary>
    /// Marks the last entity of the active layout as deleted instead of removing it from the
    /// collection. Undo("end") is sent first when undoend is set, and then the entity is updated
    /// and the view is redrawn. The method returns true whenever it completes.
    /// </summary>
    public static bool RemoveLastEntity(this vdDocument doc, bool undoend = true)
    {
        vdPrimary primary = (vdPrimary)doc.ActiveLayOut.Entities.Last;

        primary.Deleted = true;

        if (undoend)
        { doc.CommandAction.Undo("end"); }

        primary.Update();
        doc.Redraw(true);
        return true;
    }



    /// <summary>
    /// Looks up the layer named "0" by exact name through UnsafeAccess.FindName_.
    /// </summary>
    public static vdLayer Layer_0(this vdDocument doc)
    {
        return UnsafeAccess.FindName_(doc.Layers, "0");
    }

    /// <summary>
    /// Several command wrappers below rely on this: a CommandAction command appends its new figure
    /// at the end of the active layout, and this property reads that figure back.
    /// </summary>
    public static vdFigure LastEntity(this vdDocument doc)
        => doc.ActiveLayOut.Entities.Last;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static vdFigure AddEntity(this vdDocument doc, vdFigure ent)
    {
        vdLayout layout = doc.ActiveLayOut;
        // The document is assigned first, because setDocumentDefaults takes its default values
        // from the document the entity belongs to. Reversing the two calls would leave the
        // defaults unset.
        ent.SetUnRegisterDocument(layout.Document);
        ent.setDocumentDefaults();
        layout.Entities.AddItem(ent);
        return ent;
    }

    /// <summary>Removes an entity from the document entities collection</summary>
    public static void RemoveEntity(this vdDocument doc, vdFigure ent)
    {
        doc.ActiveLayOut.Entities.RemoveItem(ent); // entfernt nur aber löscht nicht
    }

    /// <summary>
    /// Collects the line, arc, polyline and circle figures on one layer of the active layout.
    /// </summary>
    internal static vdSelection GetFiguren(this vdDocument doc, string layername)
        => doc.GetObjects(layername.ToZeichenfolge(), "vdLine", "vdArc", "vdPolyline", "vdCircle");
    

    /// <summary>Analysiert den activeLayout.</summary>
    [return: NotNull]
    public static vdSelection GetObjects(this vdDocument doc, Zeichenfolge layername, params ReadOnlySpan<string> typen)
    {
        // Returns an empty, named selection when the layer does not exist, so callers never get
        // null. Otherwise only figures on that layer whose type name is in typen are selected. If
        // the layer is locked, LayerMgr.SetzeWaehlbarkeit is called with false before FilterSelect
        // and with true after it, so the filter runs under the changed setting and the lock flag
        // is set back afterwards.
        vdLayout layout = doc.ActiveLayOut;

        vdSelection objAnalyzed = new vdSelection("objects");
        objAnalyzed.SetUnRegisterDocument(layout.Document);

        using var sFilter = new vdFilterObject { Deleted = 0 };

        vdLayer? layer = UnsafeAccess.FindName_(layout.Document.Layers, layername.Zeichen);

        if (layer is null) { return objAnalyzed; }

        bool layerWarSperrgeschuetzt = layer.Lock;

        sFilter.Layers.AddItem(layername.Zeichen);
        sFilter.Types.AddItems(typen);


        if (layerWarSperrgeschuetzt) { LayerMgr.SetzeWaehlbarkeit(false, layer); }
        objAnalyzed.FilterSelect(sFilter);
        if (layerWarSperrgeschuetzt) { LayerMgr.SetzeWaehlbarkeit(true, layer); }


        return objAnalyzed;
    }


    /// <summary>
    /// Multi-layer variant. A null layernamen array adds no layer names to the filter, so only the
    /// type names and the Deleted setting restrict the result. Locked layers are not handled here,
    /// unlike the single-layer overload.
    /// </summary>
    [return: NotNull]
    public static vdSelection GetObjects(this vdDocument doc, string[] layernamen, params ReadOnlySpan<string> typennamen)
    {
        vdLayout layout = doc.ActiveLayOut;

        vdSelection objAnalyzed = new vdSelection("objects");
        objAnalyzed.SetUnRegisterDocument(layout.Document);

        using var sFilter = new vdFilterObject { Deleted = 0 };

        if (layernamen is not null)
        {
            using var stringarray = new StringArray(layernamen);
            sFilter.Layers.AddRange(stringarray);
        }

        sFilter.Types.AddItems(typennamen);

        objAnalyzed.FilterSelect(sFilter);

        return objAnalyzed;
    }


    /// <summary>
    /// Turns the figures on one layer into closed polylines. The layer is the active layer when
    /// phase is empty, otherwise the layer named by phase and lage. Circles are sampled into new
    /// polylines tagged kreisf, and the original circles are marked deleted. Polylines with bulges
    /// are replaced by converted copies, and empty polylines are marked deleted. If any open
    /// polyline or any line or arc is found, the collected result is thrown away and rebuilt by
    /// GeschlossenePolylinienExtrahieren.
    /// </summary>
    internal static vdEntities GetFigurenAlsGeschlossenePolylinien(this vdDocument doc, LageDE lage, Bamlayerkenner phase = default)
    {
        string gesLagPhase = LayerMgr.IsNullOrEmpty(phase) ? doc.ActiveLayer.Name : LayerMgr.Layername(phase, lage);
        var figures = doc.GetFiguren(gesLagPhase);

        vdEntities dLwand = new vdEntities();

        bool sindKeineGeschlPolylinen = false, hatWegenKreisenOderMisslungenenVersucheABbgebrocheVersuchtZuKonvertieren = false;
        foreach (vdFigure figure in figures)
        {
            if (figure is vdCircle c)
            {
                var k = new vdPolyline(doc);
                k.PenColor = figure.PenColor;
                k.Layer = figure.Layer;
                var cv = c.Center;
                c.Deleted = true;
                // GetSamplePoints is given a segment count from the current component's
                // arc-segment setting. The points it returns are offset from the center, which is
                // why cv is added to each vertex below.
                var circleVertices = c.GetSamplePoints(
                    new Kreisbogen(c.Radius, c.Center.ToPunkt(), 0, 2 * Math.PI)
                    .ZulAnzBamSegmente(Gl.AktuellesBauteil.BogenSegmente, true),
                    0
                );
                for (int i = 0;i< circleVertices.Count;i++)
                { k.VertexList.Add(circleVertices[i] + cv); }
                k.SetXPropBool("kreisf", true);
                doc.ActiveLayOut.Entities.Add(k);
                dLwand.Add(k);
                continue;
            }
            // Once a line or arc has been seen, polyline processing stops for the rest of the
            // loop, because the result will be rebuilt anyway. Circles are checked before this
            // line, so they are still converted.
            if (hatWegenKreisenOderMisslungenenVersucheABbgebrocheVersuchtZuKonvertieren) { continue; }
            if (figure is not vdPolyline pl) 
                { hatWegenKreisenOderMisslungenenVersucheABbgebrocheVersuchtZuKonvertieren = sindKeineGeschlPolylinen = true; continue; }
            if (pl.VertexList.Count == 0) { figure.Deleted = true; continue; }

            if (!sindKeineGeschlPolylinen && !pl.HatGeschlosseneEndenflag())
            { sindKeineGeschlPolylinen = true; }

            if (pl.VertexList.HasBulges())
            {
                var plb = pl.BulgenUmgewandelt(doc, true);
                doc.ActiveLayOut.Entities.Add(plb);
                dLwand.Add(plb);
                pl.Deleted = true;
            }
            else
            {
                dLwand.Add(pl);
            }        
        }
        if (sindKeineGeschlPolylinen)
        {
            // The rebuilt set replaces everything in dLwand, including circle polylines converted
            // above. Those stay in the layout but are not part of the result unless the extraction
            // returns them again.
            dLwand = figures.GeschlossenePolylinienExtrahieren();
            var l2 = doc.Layers.FindName(gesLagPhase);
            foreach (vdPolyline l in dLwand)
            {
                if (!doc.ActiveLayOut.Entities.FindItem(l))
                {
                    doc.AddEntity(l);
                }
                // Polylines are moved onto the target layer only when a phase was given. The lock
                // is bracketed the same way as in GetObjects, so that setting Layer on a locked
                // layer works.
                if ((string)phase != "")
                {
                    bool l2WarSperrgeschuetzt = l2.Lock;
                    if (l2WarSperrgeschuetzt) LayerMgr.SetzeWaehlbarkeit(false, l2);
                    l.Layer= l2;
                    if (l2WarSperrgeschuetzt) LayerMgr.SetzeWaehlbarkeit(true, l2);
                }
            }
            doc.Redraw(true);
        }
        // The temporary selection is disposed, but the returned vdEntities keeps references to the
        // figures themselves.
        figures.Dispose();
        return dLwand;
    }


    /// <summary>Der Aufrufer muss die Objekte dispien</summary>
    public static vdSelection GetPlines(this vdDocument doc, string layer, string? layer2 = null)
    {
        // Selects the polylines on layer and, when it exists, also on layer2. The second layer's
        // figures are appended to the first selection. A missing first layer returns an empty
        // selection and ignores layer2, while a missing layer2 is skipped without notice. The lock
        // bracket of the first layer stays open until both filters have run.
        var type = "vdPolyline";

        vdLayout layout = doc.ActiveLayOut;

        vdSelection obj = new vdSelection("objects");
        obj.SetUnRegisterDocument(layout.Document);

        var sFilter = new vdFilterObject { Deleted = 0 };

        vdLayer? m_Layer = UnsafeAccess.FindName_(layout.Document.Layers, layer);

        if (m_Layer is null) { return obj; }

        bool layerWarSperrgeschuetzt= m_Layer.Lock;

        sFilter.Layers.AddItem(layer);
        sFilter.Types.AddItem(type);


        if (layerWarSperrgeschuetzt) { LayerMgr.SetzeWaehlbarkeit(false, m_Layer); }
        obj.FilterSelect(sFilter);
        if (layer2 is not null) {
            vdLayer? m_Layer2 = UnsafeAccess.FindName_(layout.Document.Layers, layer2);
            if (m_Layer2 is not null)
            {
                bool layer2WarSperrgeschuetzt = m_Layer2.Lock;
                vdSelection obj2 = new vdSelection("objects2");
                obj2.SetUnRegisterDocument(layout.Document);

                var sFilter2 = new vdFilterObject { Deleted = 0 };

                sFilter2.Layers.AddItem(layer2);
                sFilter2.Types.AddItem(type);
                if (layer2WarSperrgeschuetzt) { LayerMgr.SetzeWaehlbarkeit(false, m_Layer2); }
                obj2.FilterSelect(sFilter2);
                obj.AddRange(obj2, default(vdSelection.AddItemCheck));
                if (layer2WarSperrgeschuetzt) { LayerMgr.SetzeWaehlbarkeit(true, m_Layer2); }
            }
        }
        if (layerWarSperrgeschuetzt) { LayerMgr.SetzeWaehlbarkeit(true, m_Layer); }

        return obj;
    }

    /// <summary>Der Aufrufer muss die Objekte dispien!</summary>
    public static vdSelection GetPlines(this vdDocument doc)
    {
        // Selects every polyline in the document, with no layer restriction in the filter.
        var objPolylinien = new vdSelection("objects");
        objPolylinien.SetUnRegisterDocument(doc.ActiveLayOut.Document);

        using var sFilter = new vdFilterObject { Deleted = 0 };
        sFilter.Types.AddItem("vdPolyline");
        objPolylinien.FilterSelect(sFilter);
        return objPolylinien;
    }


    #region ZoomRegion

    /// <summary>
    /// Zooms to a square of half-width distance around pt. Example: pt (100, 100) with distance
    /// 2000 gives the window (-1900, -1900) to (2100, 2100).
    /// </summary>
    public static void ZoomToPt(this vdDocument doc, gPoint pt, bool redraw = false, double distance = 2000)
    {
        var versetz = new gPoint(distance, distance);
        doc.ZoomToBox(pt - versetz, pt + versetz, redraw);
    }

    /// <summary>
    /// The redraw is optional, so several view changes can be made and the screen refreshed only
    /// once.
    /// </summary>
    public static void ZoomToBox(this vdDocument doc, gPoint pt1, gPoint pt2, bool redraw = false)
    {
        doc.ZoomWindow(pt1, pt2);
        if (redraw) { doc.Redraw(true); }
    }
    #endregion

    /// <summary>
    /// A cancelled pick returns null. Any other status returns the point as getUserPoint delivered
    /// it.
    /// </summary>
    public static gPoint? GetPoint(this vdDocument doc, string? prompt = null)
    {
        doc.Prompt(prompt ?? BamSprache.Uebersetzung(1239, "Zeigen Sie den Punkt:"));

        var status = doc.ActionUtility.getUserPoint(out var pt);

        doc.Prompt(null);
        if (status == StatusCode.Cancel) { return null; }
        return pt;
    }


    /// <summary>
    /// getUserRect returns a Vector in which y carries the x extent and z carries the y extent, as
    /// the attribute states. The opposite corner is therefore pt.x + y, pt.y + z. Example: pt (10,
    /// 20), y 5, z -3 gives (15, 17). Both corners go into a Rechteck, and its diagonal nodes
    /// become the two returned points. The start point is returned, and the end point goes out
    /// through diagonalendpunkt. Cancelling either pick yields null for both.
    /// </summary>
    [Anwendungskontext("Sonderanwendung von y in Stelle x und z in Stelle y: siehe Dokumentation von getUserRect")]
    static public unsafe gPoint? ExtremRahmendiagonalstartpt(this vdDocument doc, out gPoint? diagonalendpunkt, string prompt1 = null, string prompt2 = null)
    {
        var pt = doc.GetPoint(prompt1 ?? BamSprache.Uebersetzung(1240, "Zeigen Sie den ersten Punkt des Bereiches:"));

        if (pt == null) { diagonalendpunkt = null; return null; }

        if (prompt2 != null) { doc.Prompt(prompt2); }
        var rectan2 = doc.ActionUtility.getUserRect(pt) as Vector;
        if (prompt2 != null) { doc.Prompt(null); }

        if (rectan2 == null) { diagonalendpunkt = null; return null; }


        Punkt* erwBauteil = stackalloc Punkt[2];
        erwBauteil[0] = pt.ToPunkt();
        erwBauteil[1] = new Punkt(pt.x + rectan2.y, pt.y + rectan2.z);
        var rect = new Rechteck(new Span<Punkt>(erwBauteil, 2), 0);
        var (st, en) = rect.Diagonalknoten();
        diagonalendpunkt = en.TOgPoint();
        return st.TOgPoint();
    }

    /// <summary>
    /// Picks a start point and then delegates the second point to GetVector. Cancelling the first
    /// pick returns Cancel with both points null.
    /// </summary>
    public static StatusCode GetLine(this vdDocument doc, out gPoint? pt1, out gPoint? pt2
        , string? prompt = null
        , string? prompt2 = null
        , double fixedangle = double.NaN)
    {
        pt1 = doc.GetPoint(prompt);
        pt2 = null;
        if (pt1 is null) { return StatusCode.Cancel; }

        return doc.GetVector(pt1, out pt2, prompt2, fixedangle);
    }

    /// <summary>
    /// With a fixed angle, polar tracking is switched on and locked for the pick, and angleref
    /// becomes the unit direction: SinCos yields (sin, cos), which go into y and x. For example,
    /// π/2 gives (0, 1, 0). The picked point is then projected onto the line through refpt in that
    /// direction. Tracking is switched off again after the pick, whatever the result. A string
    /// answer or any other result type counts as Error.
    /// </summary>
    public static StatusCode GetVector(this vdDocument doc, gPoint refpt , out gPoint? pt2, string? prompt = null, double fixedangle = double.NaN)
    {
        pt2 = null;
        if (prompt != null)
        { doc.Prompt(prompt); }

        Vector angleref = new Vector();
        if (!double.IsNaN(fixedangle))
        {
            doc.PolarTrackAngle = fixedangle;
            doc.PolarTrack = true;
            doc.PolarTrackLock = true;
            (angleref.y, angleref.x) = double.SinCos(fixedangle);
            angleref.z = 0;
        }
        doc.ActionUtility.SetAcceptedStringValues(BamGlo.EineLeerzeichenfolgeArr, "");
        var o = doc.ActionUtility.getUserRefPoint(refpt);
        doc.PolarTrackLock = false;
        doc.PolarTrack = false;

        doc.Prompt(null);
        switch (o)
        {
            case null:
                { return StatusCode.Cancel; }
            case gPoint:
                {
                    pt2 = o as gPoint;

                    if (!double.IsNaN(fixedangle))
                    {
                        pt2 = pt2.ProjectOnLine(refpt, refpt + angleref);
                    }

                    // Without a fixed angle, angleref is still the Vector as constructed above, so
                    // the centering cross is placed relative to refpt by that value.
                    Hilfskonstruktion.ZentrierkreuzHinzufuegen(doc, refpt + angleref);

                    return StatusCode.Success;
                }
            case string: { return StatusCode.Error; }
            default:{ return StatusCode.Error; }
        }
    }

    /// <summary>
    /// Moves the selection while polar tracking is forced to fixedangle. The local handler
    /// overrides every tracking validation with that angle. It is added before the command and
    /// removed after it, so that it does not affect later commands on the same document. The undo
    /// group is closed again on the way out, and the result of CmdMove is passed back.
    /// </summary>
    public static bool CmdMove(this vdDocument doc, vdSelection selSet, gPoint? fromPoint, object? toPoint, double fixedangle, string? prompt = null)
    {
        doc.UndoHistory.StoreUndoGroup(true); // braucht man bei befehleingaben

        doc.PolarTrack = true;

        doc.OnPolarTrackAngleValidate += ErzwingeWinkel;

        if (prompt is not null)
        { doc.Prompt(prompt); }

        var wert = doc.CommandAction.CmdMove(selSet, fromPoint, toPoint);

        if (prompt is not null)
        { doc.Prompt(null); }

        doc.OnPolarTrackAngleValidate -= ErzwingeWinkel;
        doc.PolarTrack = false;
        doc.UndoHistory.StoreUndoGroup(false);
        return wert;

        // Captures fixedangle from the enclosing call. It marks the angle as valid and sets
        // cancel, so every tracked angle is replaced by the fixed one.
        void ErzwingeWinkel(object sender, gPoint referencePoint, gPoint currentPoint, double DefaultEquality, ref double NewTrackingAngle, ref bool isValid, ref bool cancel)
        {
            NewTrackingAngle = fixedangle;
            isValid = true;
            cancel = true;
        }
    }


    /// <summary>
    /// Returns the text that CmdText created by reading the last entity, or null if the command
    /// failed or the last entity is not a vdText.
    /// </summary>
    public static vdText? CommandActionCmdText(this vdDocument doc, object TextString, object InsertionPoint, object Height, object RotationAngle)
    {
        if (!doc.CommandAction.CmdText(TextString, InsertionPoint, Height, RotationAngle))
            { return null; }

        return doc.LastEntity() as vdText;
    }

    /// <summary>
    /// skalierfaktor is used for both the X and the Y scale. The new insert is read back as the
    /// last entity of the active layout.
    /// </summary>
    public static vdInsert? CommandActionCmdInsert(this vdDocument doc, string blockname, gPoint einfuegept, double skalierfaktor, double drehwinkel)
    {
        if (!doc.CommandAction.CmdInsert(blockname, einfuegept, skalierfaktor, skalierfaktor, drehwinkel))
            { return null; }

        return doc.LastEntity() as vdInsert;
    }
    /// <summary>
    /// Applies the layer and color from the tuple only when the insert was created. A failed
    /// command returns null and changes nothing.
    /// </summary>
    public static vdInsert? CommandActionCmdInsert(this vdDocument doc, string blockname, gPoint einfuegept, double skalierfaktor, double drehwinkel, (vdLayer l, vdColor c) zusetzen)
    {
        var ins = doc.CommandActionCmdInsert(blockname, einfuegept, skalierfaktor, drehwinkel);
        if(ins is not null) 
        { 
            ins.Layer = zusetzen.l;
            ins.PenColor = zusetzen.c;
        }
        return ins;
    }

    /// <param name="zieldoc">Doc in das die Figur Block eingefügt wird</param>
    public static vdInsert? InsertBlock(this vdDocument zieldoc, Zeichenfolge dateipfadVdraw, string blockname, gPoint? einfuegept = null, double skalierfaktor = 1)
    {
        // Loads the block from the other file through LoadBlock and places a new insert in the
        // model's entities, not in the active layout. The scale is uniform in X and Y, and a
        // missing insertion point means the origin.
        vdBlock? block = zieldoc.LoadBlock(dateipfadVdraw, blockname);
        if (block is null) { return null; }

        if (einfuegept is null) { einfuegept = new gPoint(0, 0, 0); }

        var ins = new vdInsert(zieldoc)
        {
            InsertionPoint = einfuegept,
            Block = block,
            Xscale = skalierfaktor,
            Yscale = skalierfaktor
        };
        zieldoc.Model.Entities.AddItem(ins);

        return ins;
    }

    public static vdBlock? LoadBlock(this vdDocument zieldoc, Zeichenfolge dateipfadVdraw, string blockname)
    {
        var vdraw_block_doc = Dateilesen(dateipfadVdraw.Zeichen, "InsertBlock");


        if (vdraw_block_doc is null) { return null; }

        var block = UnsafeAccess.FindName_(vdraw_block_doc.Blocks, blockname);

        if (block is null) { return null; }

        return zieldoc.Blocks.AddFromDocument(blockname, block.ToDocument());
    }

    /// <summary>
    /// Creates a block from inhalt at einfuegept, then inserts that block at the same point with
    /// scale 1 and rotation 0, so the drawing looks unchanged. It relies on CmdInsert leaving the
    /// new insert as the last entity of the active layout before the layer is assigned.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static vdInsert MakeBlock_Insert(this vdDocument zieldoc, string blockname, gPoint einfuegept, vdSelection inhalt, vdLayer layer)
    {
        zieldoc.CommandAction.CmdMakeBlock(blockname, einfuegept, inhalt);
        zieldoc.CommandAction.CmdInsert(blockname, einfuegept, 1.0, 1.0, 0.0);
        var blockdesCodeMultitools = zieldoc.LastEntity() as vdInsert;
        blockdesCodeMultitools.Layer = layer;
        return blockdesCodeMultitools;
    }

    /// <summary>
    /// Passes the default layout tuple to Seitenrahmen and returns the largest of the page frames
    /// found, or null when there are none.
    /// </summary>
    public static vdPolyline? Seitenaussenrahmen(this vdDocument doc)
    {
        using var allePages = doc.Seitenrahmen(default);
        return allePages.Count == 0 ? null : allePages.BiggestPolyline();
    }

    /// <summary>
    /// The layer name joins the Planlayout layer name for the given lage with a suffix that depends
    /// on the derived plan. Only polylines with a non-zero Page extended property are kept.
    /// </summary>
    internal static vdSelection Seitenrahmen(this vdDocument doc, (Lage2CharsEN lag, AbgeleiteterPlan pPl) layout)
    {
        var layern = LayerMgr.Layername(Bamlayerkenner.Planlayout, BamLage.ToStr(layout.lag, ("", (string?)null)).AsSpan()) + PlanlayoutMgr._Layernamenssuffix(layout.pPl);
        using var polys = doc.GetObjects(layern.ToZeichenfolge(), "vdPolyline");
        var rSel = new vdSelection();
        foreach (vdFigure figure in polys) 
        { 
            if (figure.GetXPropInt("Page") != 0) { rSel.Add(figure); }
        }
        return rSel;
    }

    /// <summary>returns defaultreturn (nan) bei abbruch</summary>
    public static double Benutzerdistanz(this vdDocument doc, string? prompt1 = null, string? prompt2 = null, double defaultreturn = double.NaN)
    {
        // Asks for a base point and then for a distance measured from it. A cancelled first pick,
        // or any result from getUserDist that is not a double, returns defaultreturn.
        var pt = doc.GetPoint(prompt1);
        if(pt is null) {return defaultreturn;}
        doc.Prompt(prompt2 ?? BamSprache.Uebersetzung(1241, "Zeigen Sie den zweiten Punkt:"));
        var distance = doc.ActionUtility.getUserDist(pt); 

        doc.Prompt(null);

        if (distance is not null && distance is double nr) { return nr; }

        return defaultreturn;
    }





    public static string GetBenutzerString(this vdDocument doc, string? hinweis = null, string? prompt = null)
    {
        // Example: prompt null and hinweis "5" builds the prompt from the translated Wert text
        // followed by " 5:". hinweis is passed to SetAcceptedStringValues only when it is not
        // empty.
        doc.Prompt($"{prompt ?? BamSprache.Uebersetzung(1358, "Wert")} {hinweis}:");
        if (!hinweis.IsNullOrEmpty()) { doc.ActionUtility.SetAcceptedStringValues(null, hinweis);}
        

        var text = doc.ActionUtility.getUserString();
        doc.Prompt(null);
        return text;
    }


    /// <summary>bewehrungsdefaultreturn bei Rücksprung mit NaN</summary>
    public static FlaechenbewDaten BenutzerBewehrungsangabe
        (this vdDocument doc
        , out Optional<bool> zuManuellstabzufuehremBestimmt
        , float bewehrungsdefaultreturn = float.NaN)
    => doc.BenutzerBewehrungsangabe(false,out _, out zuManuellstabzufuehremBestimmt, bewehrungsdefaultreturn);

    /// <summary>bewehrungsdefaultreturn bei Rücksprung mit NaN</summary>
    public static FlaechenbewDaten BenutzerBewehrungsangabe
        (this vdDocument doc
        , bool getUebergreifungslaenge
        , out float uebergreifungslaenge
        , out Optional<bool> zuManuellstabzufuehremBestimmt
        , float bewehrungsdefaultreturn = float.NaN)
    {
        // Fractional linear units count as imperial, which switches all length labels to inch. The
        // order of questions is fixed: bar diameter, bar spacing, the lap length only when it was
        // requested (otherwise 0), and finally the manual-feed question. That last question is
        // asked only when the diameter index is valid and the diameter needs manual feeding. A
        // diameter with the # symbol is first mapped from a bar number to inches. When the
        // question is not asked, the Optional keeps its default.
        var imperial = doc.IsInImperialUnits();
        LaengeneinheitStufe laengeneinheit = imperial ? LaengeneinheitStufe.inch : LaengeneinheitStufe.mm;

        var stabmsr = doc.BenutzerStabdmsrangabe(imperial, out var stabindex, bewehrungsdefaultreturn);

        var stabstand = doc.GetBenutzerZahl<double>(
            "", $"{BamSprache.Uebersetzung(1419, "Stababstand")} [{Einheiten.Bezeichnung(laengeneinheit)}]",
            (double)bewehrungsdefaultreturn);

        uebergreifungslaenge = getUebergreifungslaenge 
            ? doc.BenutzerUebergreifungslaenge(laengeneinheit, '+', bewehrungsdefaultreturn) 
            : 0;

        zuManuellstabzufuehremBestimmt 
            = stabindex.IsValid() && IStabdurchmesser.ManuelleStabzufuehrung(stabmsr.Nennsymbol == '#' 
                    ? Rundstahlmasz.FindImperialBarD_InchOf((byte)stabmsr.Dmsr)
                    : stabmsr.Dmsr)
            ? doc.GetBenutzerBool("0 = " + BamSprache.Nein + ", 1 = " + BamSprache.Ja, BamSprache.Uebersetzung(1663, "Manuelle Stabzuführung"))
            : default;

        return new FlaechenbewDaten(stabmsr.Dmsr, stabstand);
    }





    /// <summary>
    /// Prompts for the lap length in the given unit and prefixes the label through
    /// HintenanstellenFallsbesetzt with the sign hint character.
    /// </summary>
    internal static float BenutzerUebergreifungslaenge
        (this vdDocument doc,LaengeneinheitStufe einheit, char vorzeichenhinweis = '+', float bewehrungsdefaultreturn = float.NaN)
    => doc.GetBenutzerZahl<float>(
        "", $"{vorzeichenhinweis.HintenanstellenFallsbesetzt()}{BamSprache.Uebersetzung(861, "Übergreifungslänge")} [{Einheiten.Bezeichnung(einheit)}]",
        bewehrungsdefaultreturn);


    /// <summary>bewehrungsdefaultreturn bei Rücksprung mit NaN</summary>
    public static Rundstahlmasz BenutzerStabdmsrangabe(this vdDocument doc, float defaultreturn = float.NaN)
        => doc.BenutzerStabdmsrangabe(IsInImperialUnits(doc), defaultreturn);

    /// <summary>bewehrungsdefaultreturn bei Rücksprung mit NaN</summary>
    public static Rundstahlmasz BenutzerStabdmsrangabe
        (this vdDocument doc, bool imperial, float defaultreturn = float.NaN) => doc.BenutzerStabdmsrangabe(imperial, out _, defaultreturn);



    /// <summary>
    /// A null format only clears the prompt. Otherwise the text is written on a new line and the
    /// prompt is cleared. When arg is null the format gets no arguments, so it must contain no
    /// placeholders, or string.Format throws FormatException. The return value is always 0.
    /// </summary>
    internal static int Print(this vdDocument doc, string? format, object? arg = null)
    {
        if (format is null) 
        {
            doc.Prompt(null);
            return 0; 
        }

        if (arg == null)
            doc.CommandAction.Prompt("\r\n" + string.Format(format));
        else
            doc.CommandAction.Prompt("\r\n" + string.Format(format, arg));

        doc.CommandAction.Prompt(null);
        return 0;
    }

    /// <summary>
    /// Same as the single-argument Print, with every argument passed on to string.Format.
    /// </summary>
    internal static int Print(this vdDocument doc, string? format, params object?[] argsRest)
    {
        if (format is null) 
        {
            doc.Prompt(null);
            return 0; 
        }

        doc.CommandAction.Prompt("\r\n" + string.Format(format, argsRest));
        doc.CommandAction.Prompt(null);
        return 0;
    }


    /// <summary>
    /// Returns nothing when LochLagenkey has no key for the layer. Otherwise it collects the DDB
    /// polylines whose tri-state property under that key is any state other than vorzeichenneg.
    /// </summary>
    public static vdSelection GetUeberrollbareloecher(this vdDocument doc, LageDE lagind)
    {
        var d = new vdSelection();
        string? contknz = XProperties2.LochLagenkey(lagind);
        if (contknz is null) { return d; }

        var rew = doc.GetContours(Bamlayerkenner.DDB)!;
        for (int i = 0; i < rew.Count; i++)
        {
            vdPolyline? rewpl = rew[i] as vdPolyline;
            if (rewpl is not null && rewpl.GetXPropBoolAsBool3(contknz) != Bool3states.vorzeichenneg)
            {
                d.Add(rewpl);
            }
        }
        return d;
    }
    /// <summary>
    /// Returns every polyline except the one at indOuterUmriss. An index outside the range, such as
    /// -1, keeps all of them. Example: three polylines and index 1 give items 0 and 2.
    /// </summary>
    internal static List<vdPolyline> GetLochContours(vdSelection selGesamtUmriss, int indOuterUmriss)
    {
        var polyline = new List<vdPolyline>(selGesamtUmriss.Count);
        for (int i = 0;i< selGesamtUmriss.Count; i++)
        {
            if (i == indOuterUmriss) continue;
            if (selGesamtUmriss[i] is vdPolyline pl) { polyline.Add(pl); }
        }
        return polyline;
    }
    /// <summary>Der Aufrufer muss die Objekte dispien</summary>
    internal static vdSelection GetContours(this vdDocument doc, Bamlayerkenner phase, Melmeren.LageDE lageforLayerFilter = default, bool ueberrollsEntfernen = false, string shapeType = "vdPolyline")
    {
        // Selects figures of shapeType on the layer for phase and lage. When removing is
        // requested, figures flagged UU are taken out. The i-- after RemoveAt re-checks the index
        // that the next figure moved into. Example: with UU on items 2 and 3, item 3 moves to
        // index 2 and is checked as well.
        var konturen = doc.GetObjects(LayerMgr.Layername(phase, LagenMgr.BewehrungsLagen2CharENStr(lageforLayerFilter)).ToZeichenfolge(), shapeType);
        if (ueberrollsEntfernen)
        {
            for (int i = 0; i < konturen.Count; i++)
            {
                if (konturen[i].GetXPropBool("UU")) { konturen.RemoveAt(i--); }
            }
        }
        return konturen;
    }
    /// <summary>
    /// The contours are turned into a polyline list and passed to InFamilienKlassifizieren with the
    /// same filter settings. Its extra out value is discarded.
    /// </summary>
    internal static List<vdBamPolyfamilie> GetPolyfamilien(this vdDocument doc, Bamlayerkenner phase, Melmeren.LageDE lage = default, bool ohneUeberolls = false, Bool filtereUmrisseNachLage = default)
    {
        var konturen = doc.GetContours(phase, lage, ohneUeberolls);

        if (konturen is null) { return new List<vdBamPolyfamilie>(0); }

        return InFamilienKlassifizieren(konturen.ToList<vdSelection, vdPolyline>(konturen.Count), doc, out var _, lage, ohneUeberolls, filtereUmrisseNachLage);
    }

    /// <summary>
    /// True if the NGB layer for the given layer has at least one line, arc or polyline.
    /// </summary>
    public static bool HasNGBObject(this vdDocument doc,LageDE lage){
        var layername = LayerMgr.Layername(Bamlayerkenner.NGB, LagenMgr.BewehrungsLagen2CharENStr(lage));
        return doc.GetObjects(layername.ToZeichenfolge(),"vdLine","vdArc","vdPolyline").Count > 0;
    }

    /// <summary>
    /// Reads the SollSt polylines for the given layer. The caller gets a new selection.
    /// </summary>
    internal static vdSelection GetGesamtSollstosszuege(this vdDocument doc, LageDE lage)
    {
        return doc.GetObjects(LayerMgr.Layername(Bamlayerkenner.SollSt, LagenMgr.BewehrungsLagen2CharENStr(lage)).ToZeichenfolge(),
            "vdPolyline");
    }
    /// <summary>
    /// Reads the TGR lines for the given layer.
    /// </summary>
    internal static vdSelection GetTgrLines(this vdDocument doc, LageDE lage)
        => doc.GetObjects(LayerMgr.Layername(Bamlayerkenner.TGR, LagenMgr.BewehrungsLagen2CharENStr(lage)).ToZeichenfolge(), "vdLine");

    /// <summary>
    /// silent is passed as the third argument of GetContours, ueberrollsEntfernen, so true drops
    /// contours flagged UU before the largest polyline is chosen.
    /// </summary>
    public static vdPolyline? GetGrundriss(this vdDocument doc,bool silent = false)
    {
        var konturen = doc.GetContours(Bamlayerkenner.Grundriss, default, silent);
        if(konturen is null) { return null; }
        return konturen.BiggestPolyline();
    }

    /// <summary>
    /// Same as GetGrundriss for the BewF layer of the given lage, with silent again deciding
    /// whether UU-flagged contours are removed.
    /// </summary>
    public static vdPolyline? GetBewFU(this vdDocument doc, LageDE lage, bool silent = false)
    {
        var konturen = doc.GetContours(Bamlayerkenner.BewF, lage, silent);
        if (konturen is null) { return null; }
        return konturen.BiggestPolyline();
    }




    /// <summary>
    /// Call before creating figures. It stores the current entity count in the shared
    /// MarkedEntsCount field, which GetNewlyCreated and SetNewObjLayer read later.
    /// </summary>
    public static void MarkEntsCount(this vdDocument doc)
        => MarkedEntsCount = doc.Entitaetenanzahl();

    public static vdSelection GetNewlyCreated(this vdDocument doc)
        => doc.NeuhinzugefuegteEntitaeten(MarkedEntsCount);


    /// <summary>
    /// Shared by every document and every caller. A second MarkEntsCount call between creation and
    /// use moves the mark.
    /// </summary>
    internal static int MarkedEntsCount = 0;

    /// <summary>
    /// Gives every active-layout entity from index MarkedEntsCount onward the layer for phase and
    /// dir, sets the tooltip if one is given, and updates the entity. This relies on new figures
    /// being appended after the mark. Example: mark 120 with 125 entities now updates indices 120
    /// to 124.
    /// </summary>
    internal static void SetNewObjLayer(this vdDocument doc, Bamlayerkenner phase, string dir, string? tooltip = null)
    {
        var bewArrLayer = LayerMgr.Get(phase, dir.AsSpan(), doc)!;
        for (int i = MarkedEntsCount; i < doc.ActiveLayOut.Entities.Count; i++)
        {
            var figur = doc.ActiveLayOut.Entities[i];

            figur.Layer = bewArrLayer;
            if (tooltip != null) { figur.ToolTip = tooltip; }
            figur.Update();
        }
    }

    /// <summary>
    /// Passes a null selection to CmdMgr with the "to back" flag. What a null selection means is
    /// decided there.
    /// </summary>
    internal static void ZeichnungsreihenfolgeNachHinten(this vdDocument doc) 
        => doc.ZeichnungsreihenfolgeNachHinten((vdSelection?)null);



    /// <summary>
    /// The boolean true moves the figure to the back of the drawing order, and false, used in
    /// ZeichnungsreihenfolgeNachVorne, moves it to the front.
    /// </summary>
    internal static void ZeichnungsreihenfolgeNachHinten(this vdDocument doc, vdFigure fig) => CmdMgr.ZeichnungsreihenfolgeBewegen(doc, fig, true);

    public static void ZeichnungsreihenfolgeNachHinten(this vdDocument doc, vdSelection sel) => CmdMgr.ZeichnungsreihenfolgeBewegen(doc, sel, true);

    public static void ZeichnungsreihenfolgeNachVorne(this vdDocument doc) => CmdMgr.ZeichnungsreihenfolgeBewegen(doc, (vdSelection?)null, false);

    /// <summary>search and change FileNameBlockName on activeLayout</summary>
    internal static void ForceDeleteBlock(this vdDocument doc, vdBlock? block = null, int ind = 0)
    {
        // Without a block, the user selects figures, and for every vdInsert among them the
        // referenced block is renamed with a unique name and the insert is marked deleted. The
        // counter i makes names unique within one call. With a block given, it is renamed with ind
        // in the name, marked deleted and disposed. Exceptions during renaming are swallowed, and
        // the view is redrawn in both cases.
        if (block is null)
        {
            doc.CommandAction.CmdSelect("USER");
            vdSelection sel = doc.Selections.FindName("VDRAW_PREVIOUS_SELSET");
            if (sel is null)
            {
                MessageBox.Show("No Object found!");
                return;
            }
            if (sel.Count > 0)
            {
                int i = 0;
                foreach (vdFigure fig in sel)
                {
                    if (fig is vdInsert ins)
                    {
                        vdBlock block_ = ins.Block;
                        string blockName = "deleted" + DateTime.Now.ToString("yyyy-dd-M--HH-mm-ss") + i.ToString();
                        try
                        {
                            if (block_ != null)
                            {
                                block_.Name = blockName;
                                fig.Deleted = true;
                            }
                        }
                        catch { }
                        i += 1;
                    }
                }
                doc.Redraw(true);
            }
        }
        else
        {
            string blockName = $"deleted{DateTime.Now:yyyy-dd-M--HH-mm-ss}{ind}";
            try
            {
                if (block != null)
                {
                    block.Name = blockName;
                    block.Deleted = true;
                    block.Dispose();
                }
            }
            catch { }
            doc.Redraw(true);
        }
    }


    /// <summary>
    /// Only the fractional unit type counts as imperial. Every other linear unit type is treated as
    /// metric by the callers above.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsInImperialUnits(this vdDocument doc)
        => doc.lunits.UType == LUnits.LUnitType.eFractional;
}
