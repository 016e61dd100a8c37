/*
 * Interactive commands and helpers that create, pick, split, stretch, realign, combine, relabel
 * and delete bar groups (Stabgruppe figures) in the active drawing. Most commands follow the same
 * path: the user picks one or more groups, each group is turned into its BamStabgruppe model with
 * BamStabgrp(), the model is changed, and a new figure is built with Stabgruppe.Create. That
 * figure keeps the original's layer and element number and uses the current bar line weight; the
 * original is then marked Deleted and the document redrawn. The static field
 * ZuletztBenutzerausgewaehlte is shared state: every successful Benutzerauswahl writes it, and the
 * bar-splitting and bar-stretching commands read it right after a bar pick to learn which group
 * the bar belongs to. Several commands scale imperial drawings to millimetres before working on
 * the models and scale the results back before creating figures.
 */
using Melmeren;

using Microsoft.CodeAnalysis;

using OneOf;

using RebarGroup;

using SharedVDraw;

using System;
using System.Buffers;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using MiviTro.Actions;
using MiviTro.Generics;
using MiviTro.Geometry;
using MiviTro.Professional.Actions;
using MiviTro.Professional.Constants;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using MiviTro.Serialize;

using MiviTroLib.Model;

using vdProUI.Interfaces;

using static SharedVDraw.ObnoRioExts;
using static SharedVDraw.VDrawExtensions;

using Index = Melmeren.Index;

namespace ZalbeVel;

internal static class StabgruppeMgr
{
    #region Constants and Fields

    internal const float DiagonalBeschriftungsgroesse = 3;

    internal const float EinstabBeschriftungsgroesse = 1.2f;

    internal const float FreiraumDiagonale_Beschriftung = 0.7f;

    /// <summary>
    /// Written by Benutzerauswahl(out, prompt) each time a pick yields a Stabgruppe, and never
    /// reset when a pick fails, so after a cancelled or wrong pick it still refers to the previous
    /// group. StabverteilungTeilen compares it by reference across two picks to make sure both bars
    /// come from one group. StaebeDehnen reads it right after a successful StabAuswaehlen, which
    /// has just set it.
    /// </summary>
    public static Stabgruppe? ZuletztBenutzerausgewaehlte;
    #endregion Constants and Fields

    #region Methods

    /// <summary>
    /// Builds a new group between two parallel edge bars on the BarGroupsA layer of the active
    /// layer's code. A diameter or count of zero or less falls back to the basic reinforcement data
    /// of the current layer. If stabanzahl is 0, the bar count comes from that layer's spacing and
    /// the rounded transverse extent. When no manZuf value is given, it is derived from the chosen
    /// diameter. The tooltip is set before the optional property dialog runs. The dialog's result
    /// is ignored, so the group stays in the drawing even when the dialog is cancelled.
    /// </summary>
    internal static Stabgruppe Neue(in GleichorientierteParallelen randstaebe,
                                    Optional<bool> manZuf = default,
                                    int stabanzahl = default,
                                    float stabdmsr = default,
                                    bool vomBenutzerModifizierenLassen = default)
    {
        var doc = Gl.Doc();
        // lageindex comes from LagenMgr.Lage() and selects the Grundbew entry, while lage2ch comes
        // from the active layer's name and selects the target layer; the two are separate sources.
        var lageindex = (byte)LagenMgr.Lage();
        var lage2ch = LagenMgr.Lage2CharsEN_AusLayernameSpan(doc.ActiveLayer.Name.AsSpan());
        vdLayer layer = LayerMgr.Get(Bamlayerkenner.BarGroupsA, lage2ch, doc, true);
        var lagdaten = Gl.AktuellesBauteil.Grundbew[lageindex];
        // The diameter expression is written twice so that the manual-feed default is computed
        // from the same diameter the model receives.
        var zg = new BamStabgruppe(in randstaebe,
                                   stabdmsr > 0 ? stabdmsr : lagdaten.Dmsr,
                                   2,
                                   manZuf: manZuf.HasValue ? manZuf.Value : IStabdurchmesser.ManuelleStabzufuehrung(stabdmsr > 0 ? stabdmsr : lagdaten.Dmsr));
        // Rounding the transverse extent first makes the automatic bar count below use the rounded
        // width.
        zg.QuermaszeRunden();
        // The count is cast to ushort, so an int above 65535 would be truncated by the unchecked
        // conversion.
        zg.Stabanzahl = stabanzahl > 0
                ? (ushort)stabanzahl
                : (ushort)BamStabgruppe.AnzahlStaebe(lagdaten.Stababstand, zg.DeltaQuer());
        // Transverse positions are set again only after the count is known, using the layer's
        // spacing.
        zg.QuerNeusetzen(false, lagdaten.Stababstand);
        // Element number 0 marks the group as belonging to no element; the drawing matrix is the
        // model's own orientation matrix.
        Stabgruppe sg = Stabgruppe.Create(doc,
                                          zg,
                                          layer,
                                          Gl.AktuellesBauteil.Stablinienstaerke(),
                                          0,
                                          zg.Orientierungsmatrix().ToMatrix());
        SetToolTip(sg);
        if (vomBenutzerModifizierenLassen)
        {
            // Modify opens the property dialog inside its own undo group and may move the group to
            // another layer.
            Modify(sg);
        }

        doc.Redraw(true);
        return sg;
    }

    /// <summary>
    /// Places an existing model on the given layer in that layer's document, using teppichLfdNr as
    /// element number. The drawing matrix is a rotation about Z by QuerrichtungsInklination around
    /// the model's Offset, with the offset lifted to z = 0. No tooltip is set and nothing is
    /// redrawn, so callers such as UnterteilenUmLoch do that themselves.
    /// </summary>
    public static Stabgruppe Neue(BamStabgruppe zg,
                                  vdLayer layer,
                                  int teppichLfdNr)
    {
        vdDocument doc = layer.Document;
        var bsg = zg;
        var vdLnWgt = Gl.AktuellesBauteil.Stablinienstaerke();
        var el = teppichLfdNr;

        double drehwinkel = zg.QuerrichtungsInklination;
        var drehpunkt = zg.Offset.ToPunkt3D(0d);

        return Stabgruppe.Create(doc, bsg, layer, vdLnWgt, el,
                                 Melmeren.Matrix4x4.DrehmatrixUm(Raumachse.Z, drehwinkel, true, in drehpunkt)
                                             .ToMatrix());
    }
    /// <summary>
    /// Like the layer overload of Neue, but always uses element number 0 and also carries over
    /// Zusatzbeschriftung and Verlegungskategorie. When no layer is given, it uses the BarGroupsA
    /// layer of the current Lage. Kombinieren uses it so that combined groups keep the reference's
    /// label and category.
    /// </summary>
    public static Stabgruppe NeueNBB(BamStabgruppe zg,
                                     vdLayer? layer = null)
    {
        layer = layer ?? LayerMgr.Get(Bamlayerkenner.BarGroupsA,
                                      LagenMgr.Lage(),
                                      null);
        vdDocument doc = Gl.Doc();
        var bsg = zg;
        var vdLnWgt = Gl.AktuellesBauteil.Stablinienstaerke();
        var el = 0;

        double drehwinkel = zg.QuerrichtungsInklination;
        var drehpunkt = zg.Offset.ToPunkt3D(0d);

        return Stabgruppe.Create(doc, bsg, layer, vdLnWgt, el,
                                 Melmeren.Matrix4x4.DrehmatrixUm(Raumachse.Z, drehwinkel, true, in drehpunkt)
                                             .ToMatrix(),
                                 zg.Zusatzbeschriftung, zg.Verlegungskategorie);
    }
    /// <summary>
    /// Draws a new group interactively. Two points define the first bar and two more define the
    /// last bar. Pressing ENTER instead of the third point makes a single-bar group (both edge bars
    /// coincide), and ENTER instead of the fourth point copies the first bar's vector, giving a
    /// rectangle. The method returns true on every path, cancelled or not, so callers cannot tell
    /// the two apart by its result.
    /// </summary>
    internal static bool StabgruppeZeichnen(vdDocument doc)
    {
        // Orthogonal mode is switched on before the first pick so the first bar snaps to the axes.
        CmdFuncsMgr.SetOrthoMode(true, true);
        doc.GetLine(out gPoint pt0, out gPoint pt1,
                    Melmeren.BamSprache.Uebersetzung(346, "Erster Punkt des ersten Stabes:"),
                    Melmeren.BamSprache.Uebersetzung(1013, "Zweiter Punkt des ersten Stabes:"));
        // A missing point or two identical points count as cancellation, since a bar of zero
        // length cannot define a group.
        if(AreNullorEqual(pt0, pt1))
        {
            return true; //Abgebrochen
        }

        // A temporary line shows the first bar while the last bar is picked, and every exit path
        // below deletes it.
        var l0 = new vdLine(pt0, pt1);
        doc.AddEntity(l0);
        doc.Redraw(true);

        gPoint? pt2;
        // GetVector reports a cancel through its status and an ENTER through a null point, which
        // is why the two cases are handled separately.
        if(doc.GetVector(pt0, out pt2,
                         Melmeren.BamSprache.Uebersetzung(1050, "Erster Punkt des letzten Stabes (ENTER drücken, wenn nur ein Stab):")) ==
           StatusCode.Cancel)
        {
            l0.Deleted = true;
            doc.Redraw(true);
            return true; //Abgebrochen
        }

        gPoint pt3;
        // With no last bar, the first bar is used as both edges, which gives a group with one bar.
        if(pt2 == null)
        {
            pt2 = pt0;
            pt3 = pt1;
        }
        else
        {
            // The first bar's direction angle is passed along so the second point of the last bar
            // is picked relative to it.
            if(doc.GetVector(pt2, out pt3,
                             Melmeren.BamSprache.Uebersetzung(1063, "Zweiter Punkt des letzten Stabes (ENTER drücken, wenn Rechteck):"),
                             l0.StartPoint.GetAngle(l0.EndPoint)) ==
               StatusCode.Cancel)
            {
                l0.Deleted = true;
                doc.Redraw(true);
                return true; //Abgebrochen
            }

            // Example: pt0 = (0,0), pt1 = (0,500), pt2 = (1000,0) gives pt3 = pt2 + (0,500) =
            // (1000,500), a rectangle.
            pt3 ??= pt2 + pt0.VectorTo(pt1);
        }

        l0.Deleted = true;
        var p0 = pt0.ToPunkt();
        var p1 = pt1.ToPunkt();
        var rand0 = new Linie(in p0, in p1);
        var p2 = pt2.ToPunkt();
        var p3 = pt3.ToPunkt();
        var rand1 = new Linie(in p2, in p3);
        var randstabPaar = new GleichorientierteParallelen(in rand0, in rand1);
        // The new group is built with default diameter and count from the layer data, and the
        // property dialog opens for the user to adjust it.
        Neue(in randstabPaar, default, 0, 0, true);
        return true;
    }
    public static vdLine? StabAuswaehlen(string? prompt = null)
    {
        return StabAuswaehlen(out _, (null, null), prompt);
    }

    public static vdLine? StabAuswaehlen((Stabgruppe? auswgSgrp, gPoint? auswgPt) auswahl,
                                         string? prompt = null)
    {
        return StabAuswaehlen(out _, auswahl, prompt);
    }

    /// <summary>
    /// Returns the bar of a group nearest to a clicked point, picking the group first unless the
    /// tuple already supplies one. Each bar is taken with Bar(i, true), its closest point to the
    /// click is found, and 2D distances are compared. Because the test is a strict "less than", a
    /// tie keeps the lower index. Example: three bars at distances 40, 12 and 12 give index 1.
    /// </summary>
    public static vdLine? StabAuswaehlen(out Index stabindex,
                                         (Stabgruppe? auswgSgrp, gPoint? auswgPt) auswahl,
                                         string? prompt = null)
    {
        Stabgruppe? sgrp = auswahl.auswgSgrp;
        var geklickterPt = auswahl.auswgPt;
        if(sgrp is null)
        {
            sgrp = Benutzerauswahl(out geklickterPt, prompt);
        }

        // With no group, the out index is set to the invalid default so that every out parameter
        // is assigned before returning null.
        if(sgrp is null)
        {
            stabindex = Index.DefaultUngueltig();
            return null;
        }

        gPoint geklicktePt = geklickterPt!;
        var stabanzahl = sgrp.Stabanzahl;
        // Bar 0 sets the starting distance, which is why the loop starts at index 1.
        var dist = geklicktePt.Distance2D(sgrp.FirstBar(true)
                                              .getClosestPointTo(geklicktePt));
        stabindex = (Index)0;
        for(int i = 1; i < stabanzahl; i++)
        {
            var ptClosestToDist = sgrp.Bar(i, true)
                                      .getClosestPointTo(geklicktePt);
            var curdist = geklicktePt.Distance2D(ptClosestToDist);
            if(curdist < dist)
            {
                dist = curdist;
                stabindex = (Index)i;
            }
        }

        return sgrp.Bar((int)stabindex, true);
    }

    /// <summary>
    /// Finds the bar axis and the axis node nearest to the clicked point, using the group's ECS
    /// matrix to place each axis. Squared distances keep the same order as real distances without a
    /// square root. knotenIndex is 0 on the failure path and otherwise the node of the winning bar.
    /// StaebeDehnen uses it to decide which end of the bars to move.
    /// </summary>
    public static Linie? StabAuswaehlen(out gPoint? geklickterPt, out Index stabindex, out BinaryNumSys knotenIndex,
                                        string? prompt = null)
    {
        var sgrp = Benutzerauswahl(out geklickterPt, prompt);
        knotenIndex = 0;
        if(sgrp is null)
        {
            stabindex = Index.DefaultUngueltig();
            return null;
        }

        var p = geklickterPt.ToPunkt();
        // The ECS matrix is converted once and reused for every bar axis in the loop.
        var ecsMat = sgrp.ECSMatrix.ToMatrix4x4();
        Linie bachse = sgrp.Stabachse(0,
                                      in ecsMat);
        knotenIndex = bachse.NaehesterIKnotenZum(p);
        // The starting value is the squared distance from the click to the nearest node of bar 0;
        // later bars replace it only when strictly closer.
        var qminKonqDistQuad = p.AbstandsquadratZum(bachse[knotenIndex]);
        var stabanzahl = sgrp.Stabanzahl;
        stabindex = (Index)0;
        for(int i = 1; i < stabanzahl; i++)
        {
            Linie sa = sgrp.Stabachse(i,
                                      in ecsMat);
            var curKnotenIndex = sa.NaehesterIKnotenZum(p);
            var curdist = p.AbstandsquadratZum(sa[curKnotenIndex]);
            if(curdist < qminKonqDistQuad)
            {
                qminKonqDistQuad = curdist;
                stabindex = (Index)i;
                knotenIndex = curKnotenIndex;
            }
        }

        return sgrp.Stabachse((int)stabindex,
                              in ecsMat);
    }

    /// <summary>
    /// Lets the user pick an edge and returns it as a line. The pick can be a line, the first
    /// segment of a polyline, the figure under the click inside a block insert (or the segment at
    /// the click if that figure is a polyline), or the nearest bar of a bar group. Associated
    /// layers are added to the lock method during the pick. Afterwards the lock method is set to
    /// Entities | Features whatever its earlier value was. Returns null when nothing suitable was
    /// picked.
    /// </summary>
    public static vdLine? KanteAuswaehlen(string prompt,
                                          vdLine? BaseLine = null)
    {
        var doc = Gl.Doc();
        doc.LockLayerMethod |= vdDocument.LockLayerMethodEnum.Associated;

        var figOrSgrp = doc.Benutzerauswahl(out gPoint? klickpt,
                                            prompt);

        vdLine? line = figOrSgrp as vdLine;
        if(line == null)
        {
            var polyline = figOrSgrp as vdPolyline;
            if((polyline != null) &&
               (polyline.VertexList.Count > 1))
            {
                // A polyline with at least two vertices yields a new line through its first two
                // vertices; this line is not added to the document.
                line = new vdLine(polyline.VertexList[0], polyline.VertexList[1]);
            }
        }

        if(line == null)
        {
            var originale = klickpt;
            var insert = figOrSgrp as vdInsert;
            if(insert != null)
            {
                // A centre cross marks the click point before the inner figure of the block is
                // looked up at that point.
                Hilfskonstruktion.ZentrierkreuzHinzufuegen(doc, originale);
                vdFigure followerFigure = insert.GetInnerXformedFigure(originale);
                line = followerFigure as vdLine;
                if(line == null)
                {
                    var followerPolyline = followerFigure as vdPolyline;
                    if(followerPolyline != null)
                    {
                        // The cast yields null when the segment at the point is not a straight
                        // line.
                        line = followerPolyline.GetSegmentAtPoint(originale) as vdLine;
                    }
                }
            }
        }

        if(line == null)
        {
            var sg = figOrSgrp as Stabgruppe;
            if(sg is not null)
            {
                line = StabAuswaehlen((sg, klickpt), null);
                // With a base line given and the picked bar parallel to it, the returned line is
                // turned into an edge across the bars. The end nearer the click stays in place and
                // the other end is moved onto the XY perpendicular through it. StaebeTeilen passes
                // its first bar here, so clicking a bar of the same group yields a cut edge
                // perpendicular to the bars. Example: bar (0,0)–(0,1000) clicked near (0,50) keeps
                // the start and moves the end sideways.
                if(BaseLine != null)
                {
                    var barv = new Vector(line!.StartPoint, line.EndPoint);
                    var blv = new Vector(BaseLine.StartPoint, BaseLine.EndPoint);
                    var flip =
                        barv.IsParallel(blv);
                    if(flip)
                    {
                        using var normal = barv.PerpendikularXY(true);
                        var cp = klickpt;
                        var distStart = cp.DistanceSquared(line.StartPoint);
                        var distEnd = cp.DistanceSquared(line.EndPoint);
                        if(distStart < distEnd)
                        {
                            line.EndPoint = line.StartPoint + normal;
                        }
                        else
                        {
                            line.StartPoint = line.EndPoint + normal;
                        }
                    }
                }
            }
        }

        // The lock method is set back here on every path, since the method has no early return
        // after the pick.
        doc.LockLayerMethod = vdDocument.LockLayerMethodEnum.Entities |
                              vdDocument.LockLayerMethodEnum.Features;
        return line;
    }

    public static Stabgruppe? Benutzerauswahl(string? prompt = null)
    {
        return Benutzerauswahl(out _, prompt);
    }

    /// <summary>
    /// Returns the group the user clicked, together with the click point. Nothing picked gives null
    /// silently. A figure that is not a group gives null after a message through Gl.print. Only a
    /// real group updates ZuletztBenutzerausgewaehlte, which later commands read.
    /// </summary>
    public static Stabgruppe? Benutzerauswahl(out gPoint? geklickterPt, string? prompt = null)
    {
        vdDocument doc = Gl.Doc();
        var fig = doc.Benutzerauswahl(out geklickterPt,
                                      prompt ?? SprachenMgr.StabgruppeWaehlen());
        if(fig is null)
        {
            return null;
        }

        var sg = fig as Stabgruppe;
        if(sg is null)
        {
            Gl.print(SprachenMgr.DasWarKeineStabgruppe_);
            return null;
        }

        ZuletztBenutzerausgewaehlte = sg;
        return sg;
    }

    public static vdSelection Benutzerauswahlen(string? prompt = null,
                                                vdDocument? doc = null)
    {
        return (doc ?? Gl.Doc())
               .GetBenutzerauswahlen(prompt ?? SprachenMgr.StabgruppenWaehlen());
    }

    /// <summary>
    /// Returns a multi-selection, optionally with every figure that is not a Stabgruppe removed.
    /// The index only advances when an item is kept, because RemoveAt shifts the following items
    /// down. Example: [group, line, group] keeps index 0, removes index 1, and then checks the
    /// second group, which has moved to index 1.
    /// </summary>
    public static vdSelection Benutzerauswahlen(bool nichtuebereinstimmendenEntfernen,
                                                string? prompt = null, vdDocument? doc = null)
    {
        vdSelection sel = Benutzerauswahlen(prompt, doc);
        if((sel is not null) && nichtuebereinstimmendenEntfernen )
        {
            for(int i = 0; i < sel.Count;)
            {
                if(sel[i] is Stabgruppe)
                {
                    i++;
                    continue;
                }

                sel.RemoveAt(i);
            }
        }

        return sel;
    }
    
    /// <summary>
    /// Builds the tooltip text from diameter, count, spacing and element designation and attaches
    /// it to the group; the element number returned alongside is not needed here.
    /// </summary>
    public static void SetToolTip(Stabgruppe pli)
    {
        var strToolTip = pli.ToolTipTxt(out int el);
        pli.SetTooltip(strToolTip);
    }

    internal static string? ToolTipTxt(this Stabgruppe sg,
                                       out int tepLfdNr)
    {
        // The assignment inside the argument stores the element number in the out parameter and
        // passes that same value on.
        return sg.ToolTipTxt(tepLfdNr = sg.ElemLfdNr());
    }

    /// <summary>
    /// Composes the tooltip from diameter, bar count, spacing and, for a group that belongs to an
    /// element, its designation. Element number 0 gives no designation. C# evaluates arguments from
    /// left to right, so EinbauLageIndex fills teppichLageIndex before that variable is read as the
    /// last argument of LaufendeNrMitLagebez.
    /// </summary>
    internal static string? ToolTipTxt(this Stabgruppe sg,
                                       int tepLfdNr)
    {
        byte teppichLageIndex;
        return sg.TooltipText(sg.Dmsr(),
                              sg.Stabanzahl,
                              sg.Stababstand(),
                              tepLfdNr is 0
                                      ? null
                                      : Teppichbezeichnung
                                        .LaufendeNrMitLagebez(tepLfdNr,
                                                              Gl.AktuellesBauteil.EinbauLageIndex(LagenMgr.Lage(sg),
                                                                                                  out teppichLageIndex),
                                                              teppichLageIndex));
    }

    /// <summary>
    /// Collects every non-deleted Stabgruppe on the element layer (BarGroups) of the given Lage,
    /// and optionally on its BarGroupsA layer. If the element layer does not exist, an empty
    /// selection is returned even when mitNBB is true. For each locked layer, SetzeWaehlbarkeit
    /// runs with false before filtering and with true after it. The caller owns the returned
    /// selection.
    /// </summary>
    public static vdSelection GetStabgruppenNachLayer(LageDE lage, bool mitNBB = true)
    {
        var doc = Gl.Doc();
        vdLayout layout = doc.ActiveLayOut;
        var selection = new vdSelection("objects");
        selection.SetUnRegisterDocument(layout.Document);
        var teppichlayername = LayerMgr.Get(Bamlayerkenner.BarGroups, lage, doc).Name;
        var zusatzlayername =
            mitNBB ? LayerMgr.Get(Bamlayerkenner.BarGroupsA, lage, doc).Name : null;
        vdLayer? tepLayer = layout.Document.Layers.FindName_(teppichlayername);
        if(tepLayer is null)
        {
            return selection;
        }

        var tepLyrLocked = tepLayer.Lock;
        // Deleted = 0 in the filter keeps deleted figures out of the result.
        using var filter = new vdFilterObject() { Deleted = 0 };
        filter.Layers.AddItem(teppichlayername);
        filter.Types.AddItem(nameof(Stabgruppe));

        if(tepLyrLocked)
        {
            LayerMgr.SetzeWaehlbarkeit(false, new ReadOnlySpan<vdLayer>(in tepLayer));
        }

        selection.FilterSelect(filter);
        if(zusatzlayername is not null)
        {
            vdLayer? zusLayer = layout.Document.Layers.FindName_(zusatzlayername);
            if(zusLayer is not null)
            {
                var zusLyrLocked = zusLayer.Lock;
                // The second selection is only a temporary collector; its items are appended to
                // the main selection and then it is disposed.
                using var selection2 = new vdSelection("objects2");
                selection2.SetUnRegisterDocument(layout.Document);
                using var filter2 = new vdFilterObject() { Deleted = 0 };
                filter2.Layers.AddItem(zusatzlayername);
                filter2.Types.AddItem(nameof(Stabgruppe));

                if(zusLyrLocked)
                {
                    LayerMgr.SetzeWaehlbarkeit(false, new ReadOnlySpan<vdLayer>(in zusLayer));
                }

                selection2.FilterSelect(filter2);
                selection.AddRange(selection2);

                if(zusLyrLocked)
                {
                    LayerMgr.SetzeWaehlbarkeit(true, new ReadOnlySpan<vdLayer>(in zusLayer));
                }
            }
        }

        if(tepLyrLocked)
        {
            LayerMgr.SetzeWaehlbarkeit(true, new ReadOnlySpan<vdLayer>(in tepLayer));
        }

        return selection;
    }

    public static vdSelection GetStabgruppen(LageDE lage, int teppichLfdNr, bool mitNBB = false)
    {
        return GetStabgruppen(lage, mitNBB, teppichLfdNr);
    }

    /// <summary>
    /// Returns the groups of a Lage, optionally narrowed to the given element numbers. An empty
    /// span returns the layer selection unchanged. Otherwise the matching groups are copied into a
    /// new selection, and the layer selection is disposed, so the caller disposes whichever
    /// selection comes back. The foreach cast assumes the layer filter returned only Stabgruppe
    /// figures.
    /// </summary>
    public static vdSelection GetStabgruppen(LageDE lage, bool mitNBB = false,
                                             params ReadOnlySpan<int> teppicheLfdnrn)
    {
        vdSelection sel = GetStabgruppenNachLayer(lage, mitNBB);
        if(teppicheLfdnrn.IsEmpty)
        {
            return sel;
        }

        var selNichtFalscheTepLfdnrn = new vdSelection();
        foreach(Stabgruppe sgrp in sel)
        {
            if(teppicheLfdnrn.Contains(sgrp.ElemLfdNr()))
            {
                selNichtFalscheTepLfdnrn.Add(sgrp);
            }
        }

        sel.Dispose();
        return selNichtFalscheTepLfdnrn;
    }

    /// <summary>
    /// Returns the first group of the Lage, including the BarGroupsA layer, whose element number
    /// equals tepLfdNr, or null if there is none.
    /// </summary>
    public static Stabgruppe? GetAnyStabgruppe(LageDE lage, int tepLfdNr)
    {
        using vdSelection sel = GetStabgruppenNachLayer(lage);
        foreach(Stabgruppe sgrp in sel)
        {
            if(sgrp.ElemLfdNr() == tepLfdNr)
            {
                return sgrp;
            }
        }

        return null;
    }

    /// <summary>
    /// Splits a group by removing the bars' middle stretch between two picked cut edges. Each edge
    /// must cross both the first and the last bar. The group is copied, the original is cut back to
    /// the part between the bars' start and the edge nearer the start, and the copy to the part
    /// from the other edge to the bars' end. Example: bars running from 0 to 1000 with edges at 300
    /// and 600 give pieces 0–300 and 600–1000. The result is that of the second trim.
    /// </summary>
    public static bool StaebeTeilen()
    {
        Stabgruppe? stabgruppe = StabgruppeMgr.Benutzerauswahl(SprachenMgr.StabgruppeWaehlen());
        if(stabgruppe is null)
        {
            return false;
        }

        // FirstBar(false) is transformed with ECSMatrix here so that the intersection tests run in
        // drawing coordinates, the same space the picked edge is in.
        vdLine firstBar = stabgruppe.FirstBar(false);
        firstBar.Transformby(stabgruppe.ECSMatrix);
        // The first bar is passed as base line, so picking a bar of this same group yields an edge
        // perpendicular to the bars.
        vdLine? cutLineFirst = KanteAuswaehlen(Melmeren.BamSprache.Uebersetzung(1266, "Zeigen Sie die erste Schnittkante:"),
                                               firstBar);
        vdLine lastBar = stabgruppe.LastBar(false);
        lastBar.Transformby(stabgruppe.ECSMatrix);
        if(cutLineFirst is null)
        {
            return false;
        }

        // Only the first and the last bar are tested, which covers the bars between them when the
        // edge is straight.
        if(!firstBar.IntersectWith(cutLineFirst, 0, new gPoints()) ||
           !lastBar.IntersectWith(cutLineFirst, 0, new gPoints()))
        {
            Melmeren.MsgBox.Stop(Melmeren.BamSprache.Uebersetzung(1267, "Die Schnittkante muss alle Stäbe der Stabgruppe schneiden!"),
                               Melmeren.BamSprache.Fehler_);
            return false;
        }
        var cutLineSec = KanteAuswaehlen(Melmeren.BamSprache.Uebersetzung(1268, "Zeigen Sie die zweite Schnittkante:"),
                                         firstBar);
        if(cutLineSec is null)
        {
            return false;
        }

        if(!firstBar.IntersectWith(cutLineSec, 0, new gPoints()) ||
           !lastBar.IntersectWith(cutLineSec, 0, new gPoints()))
        {
            Melmeren.MsgBox.Stop(Melmeren.BamSprache.Uebersetzung(1267, "Die Schnittkante muss alle Stäbe der Stabgruppe schneiden!"),
                               Melmeren.BamSprache.Fehler_);
            return false;
        }

        // The copy is made before trimming because StretchBarSub deletes the group it trims.
        var sgrp2 = stabgruppe.Copy();

        var fBarStartPt = firstBar.StartPoint;
        var fBarEndPt = firstBar.EndPoint;
        var intSectPtFirst = cutLineFirst.IntersPt(fBarStartPt, fBarEndPt);
        var intSectPtSec = cutLineSec.IntersPt(fBarStartPt, fBarEndPt);

        var firstIsFirst = true;
        // If either intersection point is missing, the default order is kept and the first picked
        // edge counts as the one nearer the start.
        if(intSectPtFirst != null && intSectPtSec != null)
        {
            firstIsFirst = fBarStartPt.Distance2D(intSectPtFirst) <
                           fBarStartPt.Distance2D(intSectPtSec);
        }

        // Passing the end point makes StretchBarSub move the end side of the bars to the edge, so
        // the original keeps its start side.
        StretchBarSub(stabgruppe, fBarEndPt, firstIsFirst
                                                     ? cutLineFirst
                                                     : cutLineSec, 0);
        // Passing the start point moves the start side of the copy to the other edge, so the copy
        // keeps the end side.
        return StretchBarSub(sgrp2, fBarStartPt, firstIsFirst
                                                         ? cutLineSec
                                                         : cutLineFirst, 0);
    }

    /// <summary>
    /// Replaces each selected group by a user-given number of alternating distributions, offering 2
    /// as the default. The new groups go on the original's layer with the element number from XProp
    /// "E", and get the original's "tOffs" and "rollsymEccentric" element parameters. The originals
    /// are deleted at the end. Every exit returns true, including cancellation and errors.
    /// </summary>
    public static bool AbwechselndeVerteilungen(vdDocument doc)
    {
        var probensgrp = Benutzerauswahlen(true);
        var caption = Melmeren.BamSprache.Uebersetzung(43, "Stabgruppe in zwei Verteilungen umwandeln");
        if(probensgrp.IsNullOrEmpty())
        {
            Melmeren.MsgBox.Inform(Melmeren.BamSprache.Uebersetzung(1521, "Kein Objekt ausgewählt"),
                                 caption);
            return true;
        }

        var intAn = doc.GetBenutzerGanzzahl("2",
                                            Melmeren.BamSprache.Uebersetzung(401, "Anzahl"),
                                            0);
        // A count of zero or less is the value returned when the user cancels the input.
        if(intAn <= 0)
        {
            return true; //Benutzer hat Eingabe abgebrochen
        }

        // One row per selected group; each row holds the models that group was split into.
        var splitsgrpCnt = new BamStabgruppe[probensgrp.Count][];
        for(int i = 0; i < splitsgrpCnt.Length; i++)
        {
            // The cast is safe to dereference because Benutzerauswahlen(true) has already removed
            // every figure that is not a Stabgruppe.
            splitsgrpCnt[i] = (probensgrp[i] as Stabgruppe)
                              .BamStabgrp()
                              .AbwechselndeVerteilungen(intAn);
        }

        //Ein Element mindestens
        if(splitsgrpCnt.IsNullOrEmpty<BamStabgruppe[]>())
        {
            Melmeren.MsgBox.InformError(SprachenMgr.DasWarKeineStabgruppe_, caption);
            return true;
        }

        using var st = new vdSelection();
        var standardLnWt = Gl.AktuellesBauteil.Stablinienstaerke();
        for(int i = 0; i < splitsgrpCnt.Length; i++)
        {
            var splitsgrp_architeck = splitsgrpCnt[i];
            vdFigure probe = probensgrp[i];
            var teppichlfdnr = probe.GetXPropInt("E");
            // The helper selection is cleared for each source group, so the element parameters are
            // applied only to the parts made from that group.
            st.RemoveAll();
            for(var j = 0; j < splitsgrp_architeck.Length; j++)
            {
                var bsg = splitsgrp_architeck[j];
                st.Add(Stabgruppe.Create(doc, bsg,
                                         probe.Layer,
                                         standardLnWt, teppichlfdnr,
                                         bsg.ECSMatrix()));
            }

            st.SetTeppichParamsAn(teppichlfdnr, probe.GetXPropFLT("tOffs"),
                                  new Melmeren.VorzeichensintervallStelle<float>(probe.XPropZahl<float>("rollsymEccentric"))
                                          .OptionInstanz());
        }

        probensgrp.SetDeleted(true);
        doc.Redraw(true);
        return true;
    }

    /// <summary>
    /// Rotates a group to the transverse direction of a reference. The reference can be another
    /// group, whose QuerrichtungsInklination is used, or a line, whose inclination comes from
    /// Trapez.InklinationRefBaselinieGKS. A new figure is built from the changed model with the
    /// original's layer and element number, and the original is deleted. Cancelling either pick
    /// returns true without changes.
    /// </summary>
    internal static bool Ausrichten()
    {
        var doc = Gl.Doc();
        string name = SprachenMgr.StabgruppeWaehlen();
        Stabgruppe? stabgruppe = StabgruppeMgr.Benutzerauswahl($"{SprachenMgr.DasZuVeraenderndeObjekt()}: {name}");
        if(stabgruppe is null)
        {
            return true;
        }

        var m = doc.Benutzerauswahl<Stabgruppe, vdLine>($"{SprachenMgr.Referenz()}: {name}");
        vdLine? referLine = null;
        Stabgruppe? referSgrp;
        // The pick returns either a group or a line; if it is neither, both TryPickT0 calls fail
        // and the command stops.
        if(!m.TryPickT0(out referSgrp, out var t1) &&
           !t1.TryPickT0(out referLine, out _))
        {
            return true;
        }

        BamStabgruppe sgrp = stabgruppe.BamStabgrp();
        double inklination;
        if(referSgrp is null)
        {
            var referLinie = referLine!.ToLinie();
            inklination = Trapez.InklinationRefBaselinieGKS(in referLinie);
        }
        else
        {
            inklination = referSgrp.BamStabgrp().QuerrichtungsInklination;
        }

        sgrp.QuerrichtungsInklination = inklination;
        var vdLnWgt = Gl.AktuellesBauteil.Stablinienstaerke();
        Stabgruppe.Create(doc, sgrp, stabgruppe.Layer, vdLnWgt, stabgruppe.ElemLfdNr(),
                          sgrp.Orientierungsmatrix().ToMatrix());
        stabgruppe.Deleted = true;
        doc.Redraw(true);
        return true;
    }

    /// <summary>
    /// Die zweite gewählte Stabgruppe wird als Referenz genommen.
    /// Die erste Stabgruppe wird gelöscht.
    /// </summary>
    internal static bool ErsteStabInAndererZentrieren()
    {
        var doc = Gl.Doc();
        Stabgruppe? stabgruppe
            = StabgruppeMgr.Benutzerauswahl($"{SprachenMgr.DasZuVeraenderndeObjekt()}: {SprachenMgr.StabgruppeWaehlen()}");
        if(stabgruppe is null)
        {
            return true;
        }

        Stabgruppe? referenz = StabgruppeMgr.Benutzerauswahl($"{SprachenMgr.Referenz()}: {SprachenMgr.StabgruppeWaehlen()}");
        // A reference with one bar, or with a spacing within the length tolerance of zero, has no
        // interval between bars to centre in, so the command stops there.
        if(referenz is null||
           (referenz.Stabanzahl == 1) ||
           (Math.Abs(referenz.Stababstand()) <= 
            BamGlo.Einstell.LaengenmaszGenakt.AbsToleranz))
        {
            return true;
        }
        var referSgrp = referenz.BamStabgrp();
        var bsgZuZentrieren = stabgruppe.BamStabgrp();
        // A clone of the target is moved into the reference's local system, so both groups can be
        // compared by their transverse coordinates.
        var bsgEigenschaften = bsgZuZentrieren.Clone();
        bsgEigenschaften.TransformImLKSysVom(referSgrp);
        double quermax2Akt, quermin2Akt;
        // The reference bar position at or before the clone's first bar is taken; if it falls
        // outside the reference's range, the reference's first bar is used instead.
        quermin2Akt = referSgrp.NextQuerAmOrVor(bsgEigenschaften.Quermin);

        if(!quermin2Akt.IstZwischen(referSgrp.Quermin, referSgrp.Quermax, 
                                    BamGlo.Einstell.LaengenmaszGenakt.AbsToleranz))
        {
            quermin2Akt = referSgrp.Quermin;
        }

        // The next reference bar lies one spacing further on, so the two values bound one gap
        // between neighbouring bars.
        quermax2Akt = quermin2Akt + referSgrp.Stababstand;

        // The clone is shifted so its first bar sits in the middle of that gap. Example: reference
        // bars at 150 and 300 with the clone's first bar at 170 give a midpoint of 225 and a shift
        // of 225 − 170 = 55.
        bsgEigenschaften.VerschiebenUm((quermin2Akt + quermax2Akt) * .5 - bsgEigenschaften.Quermin);
        // After returning the clone to the target's system, the shift is read off as the change of
        // its first bar and applied to the target's own model.
        bsgEigenschaften.TransformImLKSysVom(bsgZuZentrieren);
        bsgZuZentrieren.VerschiebenUm(bsgEigenschaften.Quermin - bsgZuZentrieren.Quermin);
        var vdLnWgt = Gl.AktuellesBauteil.Stablinienstaerke();

        Stabgruppe.Create(doc, bsgZuZentrieren,
                          stabgruppe.Layer, vdLnWgt, stabgruppe.ElemLfdNr(),
                          bsgZuZentrieren.Orientierungsmatrix().ToMatrix());
        stabgruppe.Deleted = true;
        doc.Redraw(true);
        return true;
    }

    /// <summary>
    /// Splits a group at two picked bars and drops the bars between them; the picked bars stay as
    /// boundary bars of the two parts. Both bars must belong to one group. This is checked by
    /// comparing ZuletztBenutzerausgewaehlte by reference after each pick, since each successful
    /// pick overwrites it. The result is true only if both parts were created.
    /// </summary>
    public static bool StabverteilungTeilen()
    {
        var line0I = StabAuswaehlen(Melmeren.BamSprache.Uebersetzung(1261,"Zeigen Sie den ersten Grenzstab:"));
        if(line0I is null)
        {
            return false;
        }
        // The group of the first pick is saved here because the second pick overwrites the shared
        // field.
        var probe = ZuletztBenutzerausgewaehlte;
        var line1I = StabAuswaehlen(Melmeren.BamSprache.Uebersetzung(1262, "Zeigen Sie den zweiten Grenzstab:"));
        if(line1I is null)
        {
            return false;
        }

        if(!ReferenceEquals(ZuletztBenutzerausgewaehlte, probe))
        {
            Melmeren.MsgBox.Show(Melmeren.BamSprache.Uebersetzung(1263,"Fehler: Die gezeigten Stäbe gehören zu verschiedenen Stabgruppen!"));
            return false;
        }

        (var teil1, var teil2) = StabverteilungTeilen(probe,
                                                      line0I,
                                                      line1I,
                                                      true,
                                                      Melmeren.Bool.wahr);
        return teil1!=null && teil2!=null;
    }

    /// <summary>
    /// Builds the two parts of a split. The first runs from the group's first bar to trennlinie0,
    /// the second from trennlinie1 to the last bar. The original is optionally deleted, and the
    /// redraw is optional so that callers can split several times and redraw once.
    /// </summary>
    private static (Stabgruppe?, Stabgruppe?) 
        StabverteilungTeilen(Stabgruppe probe,
                             vdLine trennlinie0, vdLine trennlinie1,
                             bool probeLoeschen = true,
                             Melmeren.Bool redraw = Melmeren.Bool.wahr)
    {
        var probeStab0Start = probe.PointWCS(0);
        var probeStab0End = probe.PointWCS(1);
        var probeEnd = probe.PointWCS(probe.IndexLastPt());
        var probeapA = probe.PointWCS(probe.IndexB4LastPt());
        // Each divider's start point is projected onto the line of the first bar to measure how
        // far it lies from that bar.
        var tr0Erw = ProjectOnLine(trennlinie0.StartPoint, probeStab0Start, probeStab0End);
        var tr1Erw = ProjectOnLine(trennlinie1.StartPoint, probeStab0Start, probeStab0End);
        // The dividers are swapped so that trennlinie0 is the one nearer the first bar. Example:
        // starts 450 and 150 from the first bar give squared distances 202500 and 22500, so the
        // two swap.
        if(tr0Erw.DistanceSquared(trennlinie0.StartPoint) >
           tr1Erw.DistanceSquared(trennlinie1.StartPoint))
        {
            var tr = trennlinie0;
            trennlinie0 = trennlinie1;
            trennlinie1 = tr;
        }

        var standardLnWt = Gl.AktuellesBauteil.Stablinienstaerke();
        vdDocument doc = Gl.Doc();
        // The inverse ECS takes the drawing-space points back into the group's own system, because
        // Create applies probe.ECSMatrix again.
        var probeEcsInv = probe.ECSMatrix.CloneMat();
        probeEcsInv.Invert();
        Stabgruppe? 
         stabgruppe0, stabgruppe1;
        // The buffer holds the four outline points of one part at a time: first the first bar and
        // the near divider, then the far divider and the last bar.
        using (var pts = new gPoints(4))
        {
            pts.Add(probeStab0Start);
            pts.Add(probeStab0End);
            pts.Add(trennlinie0.StartPoint);
            pts.Add(trennlinie0.EndPoint);
            probeEcsInv.Transform(pts);
            BamStabgruppe trennmittelBsg = Stabgruppe.BamStabgrp(pts, IsVertical(probe), probe.Dmsr(),
                                                                 probe.Manzuf(), probe.Stababstand(), true);
            // Both parts copy the original's layer, element number, matrix, extra label and
            // category, so they stay in the same element.
            stabgruppe0 = Stabgruppe.Create(doc, trennmittelBsg, probe.Layer,
                                            standardLnWt, probe.ElemLfdNr(), probe.ECSMatrix,
                                            probe.Zusatzbeschriftung(), probe.Verlegungskategorie());
            SetToolTip(stabgruppe0);

            pts.RemoveAll();
            pts.Add(trennlinie1.StartPoint);
            pts.Add(trennlinie1.EndPoint);
            pts.Add(probeapA);
            pts.Add(probeEnd);
            probeEcsInv.Transform(pts);
            BamStabgruppe welpenBsg = Stabgruppe.BamStabgrp(pts, IsVertical(probe), probe.Dmsr(),
                                                            probe.Manzuf(), probe.Stababstand(), true);

            stabgruppe1 = Stabgruppe.Create(doc, welpenBsg, probe.Layer,
                                            standardLnWt, probe.ElemLfdNr(), probe.ECSMatrix,
                                            probe.Zusatzbeschriftung(), probe.Verlegungskategorie());
            SetToolTip(stabgruppe1);

            if(probeLoeschen)
            {
                probe.Deleted = true;
            }

            if(Melmeren.Logikstatus_.IsTrue(redraw))
            {
                doc.Redraw(true);
            }

            return (stabgruppe0, stabgruppe1);
        }
    }
    /// <summary>
    /// Repeatedly breaks a group into a run of kept bars followed by a run of skipped bars. Each
    /// round splits the current remainder at the last kept bar and at the first bar after the
    /// skipped ones. The second part becomes the next remainder. The loop ends when no valid split
    /// index is left, or when the split reaches the end of the group, in which case the final
    /// remainder is deleted.
    /// </summary>
    public static bool StabverteilungUnterbrechen(vdDocument doc)
    {
        var sg = Benutzerauswahl();
        if(sg is null)
        {
            return true;
        }

        var stabanzahlVorUnterbrechen = doc.GetBenutzerGanzzahl("", Melmeren.BamSprache.Uebersetzung(1846, "Stabanzahl vor Unterbrechung"));
        var stabanzahlZuUeberspringen = doc.GetBenutzerGanzzahl("", Melmeren.BamSprache.Uebersetzung(1847, "Stabanzahl zum Überspringen"));
        // Both counts must be valid before any split is tried; otherwise the command ends without
        // change.
        if(!Anzahl<int>.IsValid(stabanzahlVorUnterbrechen) ||
           !Anzahl<int>.IsValid(stabanzahlZuUeberspringen))
        {
            return true;
        }

        var unterbrechungZuRand = 0;
        while(sg is not null)
        {
            // Trimming a skip that runs past the end is allowed only from the second round on, so
            // the first round must find a real remainder.
            var oberstesStabendeNeuerTeppichIndex
                    = OberstesStabendeIndex(sg, stabanzahlVorUnterbrechen, stabanzahlZuUeberspringen,
                                            out bool endfragmenteLoeschen,
                                            Melmeren.Logikstatus_.ToBool(unterbrechungZuRand > 0));
            if(!oberstesStabendeNeuerTeppichIndex.IsValid())
            {
                break;
            }

            unterbrechungZuRand++;
            (_, sg) = StabverteilungTeilen(sg,
                                           sg.Bar((int)new LaufendeNr<int>(stabanzahlVorUnterbrechen).Index(), true),
                                           sg.Bar((int)oberstesStabendeNeuerTeppichIndex, true),
                                           true,
                                           Melmeren.Bool.unwahr);
            // When the end was reached, the leftover piece after the skipped bars is deleted and
            // no more rounds run.
            if(endfragmenteLoeschen)
            {
                if(sg is not null)
                {
                    sg.Deleted = true;
                }

                break;
            }
        }

        // No split at all means the counts did not fit. sg is still the picked group here, since
        // only a successful split replaces it, and its count sets the upper limit shown in the
        // message.
        if(unterbrechungZuRand == 0)
        {
            Melmeren.MsgBox.Stop(SprachenMgr.EingabewertMussZwischenMinUndMaxliegen_(2,
                                                                                   Math.Max(2, sg!.Stabanzahl
                                                                                                         - 1),
                                                                                   11)
                                               .Plus($@"{Environment.NewLine}{SprachenMgr.Summe}: {Melmeren.BamSprache.Uebersetzung(1776, "Maximal")} {sg.Stabanzahl}"),
                               caption: Melmeren.BamSprache.Uebersetzung(662, "Stabanzahl"));
            return true;
        }

        doc.Redraw(true);
        return true;
    }

    internal static bool UnterteilenUmLoch(vdDocument doc)
    {
        // Creates a group for each fragment on the original layer with the original element
        // number. When the drawing is imperial, each fragment is first scaled from millimetres
        // back to inches.
        vdSelection Fragmentenstabgruppen(vdLayer layer, bool imperial, List<BamStabgruppe> fragmente,
                                          int lfdNr)
        {
            var fragmenteBasisEinheit = new vdSelection();
            MehrpraezisionsZahl<double, float> faktor = imperial
                    ? new MehrpraezisionsZahl<double, float>(Einheiten.FactorMmToIn)
                    : MehrpraezisionsZahl<double, float>.Eins;
            for(var i = 0; i < fragmente.Count; i++)
            {
                BamStabgruppe fragment = fragmente[i];
                if(imperial)
                {
                    fragment.Skalieren(faktor);
                }

                fragmenteBasisEinheit.Add(Neue(fragment, layer, lfdNr));
            }

            return fragmenteBasisEinheit;
        }

        try
        {
            Stabgruppe? stabgruppe = StabgruppeMgr.Benutzerauswahl();
            {
                var unzulaessigeAuswahl = SprachenMgr.KeinObjektAusgewaehlt();
                var caption = Melmeren.BamSprache.Uebersetzung(1813, "Teilen");
                if(stabgruppe is null)
                {
                    Melmeren.MsgBox.Inform(unzulaessigeAuswahl, caption);
                    return true;
                }

                // The hole polygon and the group model are both brought to millimetres in an
                // imperial drawing so the cut runs in one unit.
                var imperial = doc.IsInImperialUnits();
                var polyobj = doc.BenutzerPolygon(SprachenMgr.Objektname_Pfeil_WaehlenSieDasObjekt(Melmeren.BamSprache.Uebersetzung(205,"Loch")));
                if(polyobj is null)
                {
                    Melmeren.MsgBox.Inform(unzulaessigeAuswahl, caption);
                    return true;
                }

                // Every edge of the polygon is forced to a straight line before the cut.
                polyobj.JedeKanteAlsLinieErzwingen();
                if(imperial)
                {
                    polyobj.EinheitenUmrechnen(Einheiten.FactorInToMm, 3);
                }

                BamStabgruppe geschlitzenZuTeil = stabgruppe.BamStabgrp();
                if(imperial)
                {
                    geschlitzenZuTeil.Skalieren(new MehrpraezisionsZahl<double, float>(Einheiten.FactorInToMm));
                }
                
                geschlitzenZuTeil.OffsetEntfernen(true);
                //zunächst wird die Bandoffsetkomponente des Teppichs entfernt bevor er zerlegt wird.
                var fragments = geschlitzenZuTeil.UnterteilenUm(polyobj, true);

                // With no fragments, the original group is left as it was.
                if(fragments.Count == 0)
                {
                    return true;
                }

                var teplfdNr = stabgruppe.ElemLfdNr();
                // The new groups take over the original's element number, band offset and
                // roll-symbol eccentricity before the original is deleted.
                Fragmentenstabgruppen(stabgruppe.Layer, imperial, fragments, teplfdNr).SetTeppichParamsAn(teplfdNr,
                               StabgruppeMgr.Bandoffset0(stabgruppe),
                               stabgruppe.RollsymbolachsenMittenabweichungsanteil().OptionInstanz());
                stabgruppe.Deleted = true;
                doc.Redraw(true);
            }
            return true;
        }
        catch(Exception e)
        {
            MsgBox.InformError(e,
                               nameof(UnterteilenUmLoch));
        }

        return true;
    }

    /// <summary>
    /// Replaces one side of a group's bars with their crossing points on an edge and rebuilds the
    /// group. The side moved is the one nearer the projection of selectionPt onto the first bar. If
    /// the edge misses the first or the last bar, the method returns false and the group is
    /// unchanged. Otherwise a new group replaces the original, which is deleted, and true is
    /// returned.
    /// </summary>
    private static bool StretchBarSub(Stabgruppe sg, gPoint selectionPt, vdLine edge, double delta)
    {
        gPoint? p0 = edge.IntersPt(sg.FirstBar(true));
        gPoint? p1 = edge.IntersPt(sg.LastBar(true));
        if(p0 is null || p1 is null)
        {
            return false;
        }

        // sp0/sp1 are the first bar's ends and se0/se1 the last bar's, all taken into drawing
        // coordinates with the ECS matrix.
        using(var sp0 = sg.ECSMatrix.Transform(sg.points[0]))
        using(var sp1 = sg.ECSMatrix.Transform(sg.points[1]))
        using(var se0 = sg.ECSMatrix.Transform(sg.points[sg.IndexLastPt()]))
        using(var se1 = sg.ECSMatrix.Transform(sg.points[sg.IndexB4LastPt()]))
        using(var proj = ProjPtOnFirstBar(sg, selectionPt))
        using(var gpts = new gPoints(4))
        {
            Vector delver;
            vdDocument doc = Gl.Doc();
            // When the selection point is nearer the first bar's start, the start side is moved to
            // the edge; otherwise the end side. delta moves the crossing points along the bars,
            // and every call shown passes 0, so the points lie on the edge.
            if(proj.DistanceSquared(sp0) < proj.DistanceSquared(sp1))
            {
                delver = sp1.VectorTo(sp0, true) * delta;
                gpts.Add(p0 - delver);
                gpts.Add(sp1);
                gpts.Add(p1 - delver);
                gpts.Add(se0);
            }
            else
            {
                delver = sp0.VectorTo(sp1, true) * delta;
                gpts.Add(sp0);
                gpts.Add(p0 - delver);
                gpts.Add(se1);
                gpts.Add(p1 - delver);
            }

            // The four points go back into the group's own system because Create applies
            // sg.ECSMatrix to the new model.
            using(var invEcs = sg.ECSMatrix.CloneMat())
            {
                invEcs.Invert();
                invEcs.Transform(gpts);
                var lineWt = Gl.AktuellesBauteil.Stablinienstaerke();
                Stabgruppe stgr = Stabgruppe.Create(doc, Stabgruppe.BamStabgrp(gpts, IsVertical(sg), sg.Dmsr(),
                                                    sg.Manzuf(), sg.Stababstand(), true),
                                                    sg.Layer, lineWt, sg.ElemLfdNr(), sg.ECSMatrix,
                                                    sg.Zusatzbeschriftung(), sg.Verlegungskategorie());
                SetToolTip(stgr);
                sg.Deleted = true;
                delver.Dispose();
                doc.Redraw(true);
                return true;
            }
        }
    }

    /// <summary>
    /// Stretches or shortens one bar group by a length the user types, toward a side the user
    /// points at. The bar picked decides which outer corners move: the first bar moves corner 0,
    /// the last bar corner 2, and any other bar both. An odd node index moves corners 1 and 3
    /// instead, which are at the other end of the bars. The group is updated in place.
    /// </summary>
    public static bool StaebeDehnen()
    {
        Linie? linieOrNone = StabAuswaehlen(out gPoint? geklickterPt_, out Index stabindex, out var knIndexw,
                                    SprachenMgr.Uebersetze(Melmeren.BamSprache.Uebersetzung(1264, "Wählen Sie den zu streckenden Stab:")));
        if(linieOrNone is null)
        {
            return true;
        }

        vdDocument doc = Gl.Doc();
        // The field was just set by the pick inside StabAuswaehlen, which succeeded since the line
        // is not null.
        Stabgruppe sgrp = ZuletztBenutzerausgewaehlte!;
        gPoint? geklicktePt = geklickterPt_;
        var delLen = BenutzerDeltaLaengs(doc, out gPoint? seite);
        // If no side point was given, the clicked point decides the direction instead.
        seite ??= geklicktePt;
        var sgrpaussens = sgrp.Aussenknoten(true);
        using(sgrpaussens)
        {
            Span<Index> refEcken = stackalloc Index[2] { (Index)0, (Index)2 };
            if(stabindex == (Index)0)
            {
                // For a group with one bar, index 0 matches first, so only one corner moves.
                refEcken = refEcken.Slice(0, 1);
            }
            else if(stabindex == (Index)(sgrp.Stabanzahl - 1))
            {
                refEcken = refEcken.Slice(1, 1);
            }

            // Example: picking the last bar at an odd node turns [2] into [3].
            if(!((int)knIndexw).IsGerade())
            {
                for(var s = 0; s < refEcken.Length; s++)
                {
                    refEcken[s] = (Index)((int)refEcken[s] + 1);
                }
            }

            foreach(var abEcke in refEcken)
            {
                // Each corner's partner is the other end of the same outer bar (0↔1, 2↔3), so the
                // direction runs along that bar.
                var dabbeck = abEcke == (Index)0 || abEcke == (Index)2 ? abEcke + 1 : abEcke - 1;
                gPoint dabbeckpt = sgrpaussens[(int)abEcke];
                var richtung = sgrpaussens[(int)dabbeck].VektorXYTo(dabbeckpt, false);
                sgrpaussens[(int)abEcke] = dabbeckpt.NaechsterInEinheitsrichtung(richtung,
                                                                                 seite, delLen);
            }

            // Update applies the changed corners to the existing figure rather than creating a new
            // one.
            sgrp.Update(sgrpaussens);
        }

        doc.Redraw(true);
        return true;
    }

    /// <summary>
    /// Asks for the stretch length in a small dialog shown 50 and 80 pixels from the mouse and for
    /// a side point, then closes the dialog. Metric input is parsed as a number with 0 as default;
    /// imperial input is read as feet, inches and fractions and returned as total inches. The side
    /// point may be null, and callers handle that themselves.
    /// </summary>
    private static double BenutzerDeltaLaengs(vdDocument doc, out gPoint? seite)
    {
        System.Drawing.Point pt = System.Windows.Forms.Control.MousePosition;
        StretchDlg.Open(Gl.VD.VDctrl, new System.Drawing.Point(pt.X + 50, pt.Y + 80), doc.IsInImperialUnits());
        doc.Prompt(Melmeren.BamSprache.Side() + ":");
        doc.ActionUtility.getUserPoint(out seite);
        doc.Prompt(null);
        StretchDlg.Destroy();

        if(!doc.IsInImperialUnits())
        {
            return StretchDlg.Entfernung.Parse(0d);
        }

        return Melmeren.FootInchFractionSys.ParseTotalInch<double>(StretchDlg.Entfernung, 0d);
    }

    /// <summary>
    /// Stretches several groups at once. Every outer corner inside the user's selection window is
    /// moved along its group's bar direction by the typed length, toward the side point. Groups
    /// with no corner in the window are left alone. If the window held no group, a message is
    /// shown; the drawing is redrawn only when at least one corner moved.
    /// </summary>
    public static bool StaebeMehrererStabgruppenDehnen(vdDocument doc)
    {
        var strDlgCapt = "Selection window:";
        using var selPt = doc.GetPoint(strDlgCapt);
        if(selPt is null)
        {
            return true; //Benutzerabbruch
        }

        StatusCode res = doc.ActionUtility.getUserStartWindowSelection(false,
                                                                        selPt,
                                                                        out vdSelection selAuswahl,
                                                                        out Box selbox);
        if(res != StatusCode.Success)
        {
            return true; //Benutzerabbruch
        }

        string dlgCapt = Melmeren.BamSprache.Uebersetzung(1319,"Stäbe strecken");
        if(selAuswahl.IsNullOrEmpty())
        {
            Melmeren.MsgBox.Inform(SprachenMgr.KeinObjektAusgewaehlt(),
                                 dlgCapt);
            return true;
        }

        var delLen = BenutzerDeltaLaengs(doc, out gPoint? seite);
        using var sgrpaussens = new gPoints(4);
        var anzBandrollen = 0;
        var mostlyInsideBandrollen = 0;
        foreach(var obj in selAuswahl)
        {
            if(obj is not Stabgruppe sgrp)
            {
                continue;
            }

            anzBandrollen++;
            sgrpaussens.RemoveAll();
            sgrp.Aussenknoten(sgrpaussens, true);
            var bsgrollenaussengrenzeanz = 0;
            var p0 = sgrp.Linie(0, true);
            // The normalised direction of bar 0 is used for every corner of that group, so all its
            // bars are lengthened in one direction.
            var verlegvecL = p0.ToVektor().Normiert();
            for(var i = 0; i < sgrpaussens.Count; i++)
            {
                var probandaussenpt = sgrpaussens[i];
                if(!ObnoRio_.IsInside(probandaussenpt, selbox))
                {
                    continue;
                }

                bsgrollenaussengrenzeanz++;
                // The moved point is written back into the corner buffer, which Update applies to
                // the group.
                probandaussenpt = sgrpaussens[i] = probandaussenpt.NaechsterInEinheitsrichtung(verlegvecL, seite, delLen);
            }

            if(bsgrollenaussengrenzeanz == 0)
            {
                continue;
            }

            sgrp.Update(sgrpaussens);
            mostlyInsideBandrollen += bsgrollenaussengrenzeanz;
        }

        if(anzBandrollen <= 0)
        {
            Melmeren.MsgBox.Inform(SprachenMgr.DasWarKeineStabgruppe_, dlgCapt);
            return true;
        }

        if(mostlyInsideBandrollen > 0)
        {
            doc.Redraw(true);
        }

        return true;
    }

    /// <summary>
    /// Projects a point onto the infinite line through the first bar's two points in drawing
    /// coordinates.
    /// </summary>
    public static gPoint ProjPtOnFirstBar(Stabgruppe Bg, gPoint pt)
    {
        return ProjectOnLine(pt, Bg.PointWCS(0), Bg.PointWCS(1));
    }

    /// <summary>
    /// Same projection onto the line of the last bar, using the last two points.
    /// </summary>
    public static gPoint ProjPtOnLastBar(Stabgruppe Bg, gPoint pt)
    {
        return ProjectOnLine(pt, Bg.PointWCS(Bg.IndexB4LastPt()), Bg.PointWCS(Bg.IndexLastPt()));
    }

    /// <summary>
    /// Moves one side of a group to a picked edge plus a typed distance. Vertical groups change x
    /// coordinates and choose the side by whether the click is nearer the first or the last bar.
    /// Other groups change y coordinates and choose by comparing the new y with the y of the
    /// group's last point. The rebuilt group replaces the original.
    /// </summary>
    public static bool StretchDiv()
    {
        Stabgruppe? stabgruppe = StabgruppeMgr.Benutzerauswahl(out gPoint? geklickterPt,
                                                               Melmeren.BamSprache.Uebersetzung(1269,"Wählen Sie die streckende Stabgruppe:"));
        if(stabgruppe is null)
        {
            return false;
        }

        System.Drawing.Point pt = System.Windows.Forms.Control.MousePosition;
        StretchDlg.Open(Gl.VD.VDctrl, new System.Drawing.Point(pt.X + 50, pt.Y + 80), stabgruppe.Document.IsInImperialUnits());
        vdLine? lineOrNone = KanteAuswaehlen(Melmeren.BamSprache.Uebersetzung(1265, "Wählen Sie die zu streckende Kante/Stab:"));
        StretchDlg.Destroy();
        if(lineOrNone is null)
        {
            return false;
        }

        var klicked = geklickterPt;
        double deltaScal;
        double delta;
        // The distance is read as a plain number in the current culture; an entry that cannot be
        // parsed gives 0.
        double.TryParse(StretchDlg.Entfernung, out delta);
        gPoints gps = stabgruppe.Aussenknoten(true);
        using(gps)
        {
            gPoint proj = ProjPtOnFirstBar(stabgruppe, klicked);
            gPoint projL = ProjPtOnLastBar(stabgruppe, klicked);
            if(IsVertical(stabgruppe))
            {
                deltaScal = lineOrNone.StartPoint.x + delta;

                if(proj.Distance2D(klicked) < projL.Distance2D(klicked))
                {
                    gps[0].x = deltaScal;
                    gps[1].x = deltaScal;
                }
                else
                {
                    // Subtracting twice the distance puts this side at edge − distance instead of
                    // edge + distance; example: edge x 1000 and distance 50 give 1050 for corners
                    // 0 and 1, or 950 for corners 2 and 3.
                    deltaScal -= 2 * delta;
                    gps[2].x = deltaScal;
                    gps[3].x = deltaScal;
                }
            }
            else
            {
                // Example for the other branch: edge y 1000 and distance 50 give 1050; if that is
                // below the last point's y, corners 0 and 1 move to it, otherwise corners 2 and 3
                // move to 950.
                deltaScal = lineOrNone.StartPoint.y + delta;
                if(deltaScal < stabgruppe.points[stabgruppe.points.Count - 1].y)
                {
                    gps[0].y = deltaScal;
                    gps[1].y = deltaScal;
                }
                else
                {
                    deltaScal -= 2 * delta;
                    gps[2].y = deltaScal;
                    gps[3].y = deltaScal;
                }
            }

            var lineWt = Gl.AktuellesBauteil.Stablinienstaerke();
            // Unlike the other rebuilds, this one passes null as the matrix to Create.
            Stabgruppe stgr = Stabgruppe.Create(Gl.Doc(), Stabgruppe.BamStabgrp(gps, IsVertical(stabgruppe),
                                                stabgruppe.Dmsr(), stabgruppe.Manzuf(),
                                                stabgruppe.Stababstand(), true),
                                                stabgruppe.Layer, lineWt, stabgruppe.ElemLfdNr(), null,
                                                stabgruppe.Zusatzbeschriftung(), stabgruppe.Verlegungskategorie());
            SetToolTip(stgr);
            // The points inside the buffer are disposed here and the buffer itself at the end of
            // the using block.
            gps.DisposeItems();
        }

        stabgruppe.Deleted = true;
        Gl.Doc().Redraw(false);
        return true;
    }
    /// <summary>
    /// Teilt die gewählte(n) Stabgruppe(n) in einzelne Stabgruppen je Teppich auf.
    /// </summary>
    internal static bool InTeppicheGruppieren(vdDocument doc)
    {
        // Converts the selection into models whose Id is their position in the selection, so
        // marked ids can later be used to remove those groups from the same selection. Inclination
        // comes from the figure's baseline orientation, and imperial models are scaled to
        // millimetres.
        Span<BamStabgruppe> BamStabgruppen(vdSelection sgrpn, bool isImperial)
        {
            Span<BamStabgruppe> melmerenStgrpn = new BamStabgruppe[sgrpn.Count];
            for(var i = 0; i < sgrpn.Count; i++)
            {
                var sg = sgrpn[i] as Stabgruppe;
                BamStabgruppe bsg = sg.BamStabgrp();
                bsg.QuerrichtungsInklination =  sg.OrientierungRefBaselineECS();
                bsg.Id = i;
                if(isImperial)
                {
                    bsg.Skalieren(new MehrpraezisionsZahl<double, float>(Einheiten.FactorInToMm));
                }

                melmerenStgrpn[i] = bsg;
            }

            return melmerenStgrpn;
        }

        // If an element candidate does not cover enough transverse width to become an element, all
        // its group ids are marked and true is returned.
        bool UnzureichendeQuerbelegungFuerTeppichGemerkt(List<BamStabgruppe> teppich,
                                                         UniqueList<int> sgrpnIdsBemerkungssammlung)
        {
            if(BamPlattenzerlegung.QuerbelegungNichtgenugTeppichZuWerden(teppich))
            {
                foreach(var stgr in teppich)
                {
                    sgrpnIdsBemerkungssammlung.Add(stgr.Id);
                }

                return true;
            }

            return false;
        }

        var captionInTeppicheGruppieren =
            Melmeren.BamSprache.Uebersetzung(398, "Stabgruppen in MELMEREN Elementen gruppieren");
        vdSelection? probesgrpn =
            Benutzerauswahlen(true);
        if(probesgrpn.IsNullOrEmpty())
        {
            Melmeren.MsgBox.Inform(SprachenMgr.KeinObjektAusgewaehlt(), captionInTeppicheGruppieren);
            return true;
        }

        var imperial = doc.IsInImperialUnits();
        // Too short groups and groups with too small a spacing are dropped before conversion, so
        // the ids given out afterwards match positions in the cleaned selection.
        UnzulaessigeStabgruppenEntfernen(probesgrpn, imperial, true);

        Span<BamStabgruppe> probesgrp_architeck = BamStabgruppen(probesgrpn, imperial);
        if(probesgrp_architeck.IsNullOrEmpty())
        {
            Melmeren.MsgBox.Inform(SprachenMgr.DasWarKeineStabgruppe_, captionInTeppicheGruppieren);
            return true;
        }

        // The models are partitioned into candidate elements, each a list of groups that belong
        // together.
        List<List<BamStabgruppe>> probesgrpnAufT = BamStabgruppe_.TeppichGruppen(probesgrp_architeck,
                                                                                 Melmeren.Bool.wahr,
                                                                                 true,
                                                                                 Melmeren.Bool.unwahr);
        var lage = LagenMgr.Lage();
        var lageindex = (int)lage;
        byte einbaulageReihenfolge = Gl.AktuellesBauteil.EinbauLageIndex(lage);
        vdLayer fertigLayer = LayerMgr.Get(Bamlayerkenner.BarGroups, lage);
        // Numbering starts after the offset for this installation layer, and the numbers already
        // taken are collected so they can be skipped.
        int stTeplfdNr = TeppichMgr.LfdNrn
                                   .NaechsteFreieNrBzglStabgruppenXProps(lage,
                                                                         new LaufendeNr<int>(1 + Gl.AktuellesBauteil
                                                                             .OffsetAufTeppichnummer[einbaulageReihenfolge]), out var sortierteNichtZuNutzendeLfdnrn);
        var nb0 = new NichtBamBewEinerLage(lageindex);
        List<BamStabgruppe> stgrpnVgl_header = new List<BamStabgruppe>();
        var sgrpnIdsBemerkungssammlung = new UniqueList<int>();
        const int revSeite = 1;

        // Count is read on every pass because groups split off further down are appended to this
        // list and processed in later passes.
        for(var t = 0; t < probesgrpnAufT.Count; t++)
        {
            List<BamStabgruppe> teppich = probesgrpnAufT[t];
            if(UnzureichendeQuerbelegungFuerTeppichGemerkt(teppich,
                                                           sgrpnIdsBemerkungssammlung))
            {
                continue;
            }

            // Each element gets the next number not found among those already taken.
            stTeplfdNr =
                SortierteSammlung
                    .NaechsteFreieLaufendeNr(sortierteNichtZuNutzendeLfdnrn,
                                             stTeplfdNr);
            TeppichMgr.ResetStabgruppenFuerTeppich(teppich, out var refpt);
            var teppiche = new BamTeppich(teppich, stTeplfdNr,
                                          plusRicht: false, refpt,
                                          lageindex, BamGlo.Bauteil.OffsetAufLageneinbaureihenfolge, BamGlo.Bauteil);

            // The number of non-element groups before this element is kept, so that only the
            // groups this element adds are checked below.
            var falscheStabgruppenAnz = nb0.Stabgruppen.Count;
            teppiche.SetzeVersuchBandoffset();
            teppiche.FixBandOffsetZur2Baender(ref nb0, stgrpnVgl_header, 
                                              (Angelegenheitstand)revSeite);

            // If the edge check reports any problem, the rolling direction of the element is
            // reversed.
            if(!Aufgabenbericht.IsNullOrProblemlos(teppiche.CheckRandLTKS()))
            {
                Optional<Punkt> drehpkt = default;
                teppiche.RollrichtungUmkehren(ref drehpkt, true);
            }

            TeppichMgr.StabgruppenErstellen(teppiche, imperial, null);

            // Newly added leftover groups that can form an element on their own become new
            // candidates; j is stepped back after RemoveAt so the next item is not skipped.
            for(var j = falscheStabgruppenAnz; j < nb0.Stabgruppen.Count; j++)
            {
                var nichtUeberpruefeSgrp = nb0.Stabgruppen[j];
                if(nichtUeberpruefeSgrp.IsGenugTeppichZuWerden(BamGlo.Bauteil.ZulStabendeBandoffset, 4))
                {
                    probesgrpnAufT.Add(new List<BamStabgruppe>(1) { nichtUeberpruefeSgrp });
                    nb0.Stabgruppen.RemoveAt(j--);
                }
            }
        }

        // Leftover groups that never formed an element are marked so that their originals stay in
        // the drawing.
        foreach (BamStabgruppe sgrpLiesMich in nb0.Stabgruppen)
        {
            sgrpnIdsBemerkungssammlung.Add(sgrpLiesMich.Id);
        }

        // The ids are removed in descending order so that each RemoveAt leaves the smaller
        // positions still to be removed in place. Example: ids {1, 4} remove position 4 first and
        // then position 1.
        if(sgrpnIdsBemerkungssammlung.Count > 0)
        {
            sgrpnIdsBemerkungssammlung.Sort();
            sgrpnIdsBemerkungssammlung.Reverse();
            foreach (var sgrpId in sgrpnIdsBemerkungssammlung)
            {
                probesgrpn.RemoveAt(sgrpId);
            }
        }

        // The selected originals still left in the selection are deleted, since new element groups
        // now stand in their place.
        probesgrpn.SetDeleted(true);
        fertigLayer.Dispose();
        probesgrpn.Dispose();
        doc.Redraw(true);
        return true;
    }

    /// <summary>
    /// Changes diameter and/or spacing of the selected groups, and only in the Manual layer phase.
    /// An input of zero or less becomes NaN, meaning that value stays as it is; if both become NaN
    /// the input is rejected. Groups are changed in place, and the manual-feed flag is written
    /// whenever the dialog returned one. Example: diameter 12 with spacing 0 changes only the
    /// diameter.
    /// </summary>
    public static bool BewehrungAendern(vdDocument doc)
    {
        if(Gl.AktuelleBamlayerphase != Bamlayerkenner.Manual)
        {
            return true;
        }

        vdSelection? probesgrpn =
            StabgruppeMgr.Benutzerauswahlen(true);
        var caption = $"{Melmeren.BamSprache.Uebersetzung(393, "Bewehrung")} 🖉";
        if(probesgrpn.IsNullOrEmpty())
        {
            Melmeren.MsgBox.Inform(SprachenMgr.KeinObjektAusgewaehlt(), caption);
            return true;
        }

        var neueDaten = doc.BenutzerBewehrungsangabe(out Optional<bool> manZuf);
        if(neueDaten.Dmsr <= 0)
        {
            neueDaten = new(float.NaN, (double)neueDaten.Abstand);
        }

        if((double)neueDaten.Abstand <= 0)
        {
            neueDaten = new(neueDaten.Dmsr, double.NaN);
        }

        if(float.IsNaN(neueDaten.Dmsr) &&
           double.IsNaN((double)neueDaten.Abstand))
        {
            Melmeren.MsgBox.InformError(SprachenMgr.Eingabefehler, caption);
            return true;
        }

        var probensgrp32abc = new BamStabgruppe[probesgrpn.Count];
        for(var i = 0; i < probesgrpn.Count; i++)
        {
            Stabgruppe? probesgrp = probesgrpn[i] as Stabgruppe;
            var sgrp32abc = probesgrp.BamStabgrp();
            var changed = false;
            var dmsr = neueDaten.Dmsr;
            // A new diameter also sets the figure's pen colour to the colour for that diameter.
            if(!float.IsNaN(dmsr) && probesgrp.Dmsr() != dmsr)
            {
                sgrp32abc.Dmsr = dmsr;
                probesgrp.PenColor = Stabgruppe.DmsrFarbe(dmsr);
                changed = true;
            }

            var stababst = neueDaten.Abstand;
            // A changed spacing redistributes the bars from a position found from Quermax, Quermin
            // and the new spacing.
            if(!double.IsNaN((double)stababst) && (Melmeren.Verlegeabstand)probesgrp.Stababstand() != stababst)
            {
                sgrp32abc.QuerNeusetzen(Segmentierung<double>.StelleAmOrVor<Vorzeichensoffenintervallstelle<double>>(sgrp32abc.Quermax,
                                                                             sgrp32abc.Quermin,
                                                                             stababst.Wert),
                                        false, (double)stababst, true);
                changed = true;
            }

            // The figure is rebuilt from the model only when diameter or spacing actually changed.
            if(changed)
            {
                probesgrp.NeusetzenAus(sgrp32abc);
                probesgrp.Update();
            }

            if(manZuf.HasValue)
            {
                probesgrp.SetXPropBool("ManZuf", sgrp32abc.ManZuf = manZuf.Value);
            }

            probensgrp32abc[i] = sgrp32abc;
        }
        probesgrpn.Dispose();
        doc.Redraw(true);
        return true;
    }

    /// <summary>
    /// Sets the laying category (0 to 2) and an optional description on every selected group, only
    /// in the Manual layer phase. The category is stored in XProp "dcat" and the description in
    /// "desc", which is left untouched when the text input returns null. Example: entering 3 lies
    /// outside 0..2 and shows an input error.
    /// </summary>
    public static bool VerlegungskategorienAendern(vdDocument doc)
    {
        if(Gl.AktuelleBamlayerphase != Bamlayerkenner.Manual)
        {
            return true;
        }

        vdSelection? probesgrpn =
            StabgruppeMgr.Benutzerauswahlen(true);
        var caption =$"{SprachenMgr.Stabgruppe} | {Melmeren.BamSprache.Uebersetzung(1541, "Nach Kategorien.")} 🖉";
        if(probesgrpn.IsNullOrEmpty())
        {
            Melmeren.MsgBox.Inform(SprachenMgr.KeinObjektAusgewaehlt(), caption);
            return true;
        }

        var liste = $"0:{Melmeren.BamSprache.Uebersetzung(1578, "Keine")}, 1:{
            Melmeren.BamSprache.Bewehrungsverlegungkategorien[1]}, 2:{
            Melmeren.BamSprache.Bewehrungsverlegungkategorien[2]}";
        var auswahl = doc.GetBenutzerGanzzahl(liste, Melmeren.BamSprache.Uebersetzung(225, "Bitte Auswahl treffen!") + $" :");
        if(!new Melmeren.Grenzwerte<int>(0, 2).Miteinschliesst(auswahl))
        {
            MsgBox.InformError(SprachenMgr.Eingabefehler, caption);
            return true;
        }

        var dcommentStr = doc.GetBenutzerString(Melmeren.BamSprache.Uebersetzung(379, "Name"),
                                                Melmeren.BamSprache.Uebersetzung(404, "Bezeichnung") + ":");
        var dcat = Melmeren.Enum_.IntegralwertString((TernaryNumSys)auswahl);

        for (var j = 0; j < probesgrpn.Count; j++)
        {
            Stabgruppe? probesgrp = probesgrpn[j] as Stabgruppe;
            probesgrp.SetXPropStr("dcat", dcat);
            if(dcommentStr is not null)
            {
                probesgrp.SetXPropStr("desc", dcommentStr);
            }
        }

        probesgrpn.Dispose();
        doc.Redraw(true);
        MsgBox.Inform(SprachenMgr.VorgangErfolgreichAbgeschlossen, caption);
        return true;
    }
    /// <summary>
    /// Adds up the mass of every group in the user's selection, skipping figures that are not
    /// groups, and shows the total rounded to two decimals in kg or lb by the drawing units. A
    /// total of exactly 0 returns false without a message.
    /// </summary>
    internal static bool Masse()
    {
        vdDocument doc = Gl.Doc();
        vdSelection? selAuswahl = doc.GetBenutzerauswahlen(Melmeren.BamSprache.Uebersetzung(261, "Wählen Sie die Stabgruppen:"));
        if(selAuswahl is null)
        {
            return true;
        }

        var masseGes = 0d;
        var imperial = doc.IsInImperialUnits();
        string dimensionseinheit;
        const string masseinheitMetrisch = " kg";
        const string masseinheitImperial = " lb";
        if(!imperial)
        {
            dimensionseinheit = masseinheitMetrisch;
        }
        else
        {
            dimensionseinheit = masseinheitImperial;
        }

        foreach (var obj in selAuswahl)
        {
            var figure = (vdFigure)obj;
            var sgrp = figure as Stabgruppe;
            if(sgrp is null)
            {
                continue;
            }

            masseGes += sgrp.BamStabgrp(true, Melmeren.Bool.unwahr).Masse(imperial);
        }

        if(masseGes == 0)
        {
            return false;
        }

        System.Windows.Forms.MessageBox.Show($"{Melmeren.BamSprache.Uebersetzung(204, "Gesamtmasse")}: {Math.Round(masseGes, 2)}{dimensionseinheit}",
                                             SprachenMgr.Stabgruppe,
                                             MessageBoxButtons.OK,
                                             MessageBoxIcon.Information);
        return true;
    }

    /// <summary>
    /// Shows the maximum area reinforcement of one picked group, rounded to two decimals, with the
    /// unit that the model reports.
    /// </summary>
    internal static bool MaxBewehrungsmenge()
    {
        Stabgruppe? stabgruppe = StabgruppeMgr.Benutzerauswahl();
        if(stabgruppe is null)
        {
            return true;
        }

        System.Windows.Forms.MessageBox.Show($"{Melmeren.BamSprache.Abkuerzen(Melmeren.BamSprache.Uebersetzung(1776, "Maximal"), 3)} {Melmeren.BamSprache.Uebersetzung(1775, "Flächenbewehrungsmenge")}: {Math.Round(stabgruppe.BamStabgrp(true, Melmeren.Bool.unwahr).MaxBewehrungsmenge(out string einheit), 2)} {einheit}",
                                             Melmeren.BamSprache.Uebersetzung(1270, "Stabgruppe"),
                                             MessageBoxButtons.OK,
                                             MessageBoxIcon.Information);
        return true;
    }

    /// <summary>
    /// Opens the property dialog for a group inside an undo group, so accepting or cancelling ends
    /// the group either way. On OK, the figure is updated and moved to the BarGroupsA layer when
    /// its element number is 0, otherwise to the BarGroups layer, keeping the same two-character
    /// layer code. The diameter property and pen colour are then refreshed. Returns wahr on OK,
    /// unwahr otherwise.
    /// </summary>
    public static Melmeren.Bool3states Modify(Stabgruppe sg)
    {
        ReadOnlySpan<char> lage = LagenMgr.Lage2CharsEN_AusLayernameSpan(sg.Layer.Name.AsSpan());
        using var fac = new StabgruppeDlg(sg, null,
                                          vdFigDatenDlg.FormCaption(SprachenMgr.Stabgruppe_Leerraum,
                                                                    lage));

        vdDocument doc = Gl.Doc();
        doc.CommandAction.Undo("begin");

        if(fac.ShowDialog() != System.Windows.Forms.DialogResult.OK)
        {
            doc.CommandAction.Undo("end");
            return Melmeren.Bool3states.unwahr;
        }

        sg.Update();
        sg.Layer = LayerMgr.Get(sg.ElemLfdNr() == 0
                                    ? Bamlayerkenner.BarGroupsA
                                    : Bamlayerkenner.BarGroups,
                                lage, null, true);
        sg.StabdmsrEigensftUpdaten(sg.Dmsr());
        doc.CommandAction.Undo("end");
        sg.Document.Redraw(false);
        return Melmeren.Bool3states.wahr;
    }
    #endregion Methods

    #region Functions

    internal static bool IsStabgruppe(vdFigure probe)
    {
        return probe is Stabgruppe;
    }

    /// <summary>
    /// Whether the bars are vertical depends only on the Lage read from the group's layer name.
    /// </summary>
    public static bool IsVertical(Stabgruppe sg)
    {
        return LagenMgr.Lage(sg.Layer.Name).IsETA();
    }

    /// <summary>
    /// Builds a label from a size designation, position number, count and spacing, using the
    /// spacing prefix from the presets.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static string Beschriftung(Span<char> stabgroessebez,
                                        int stabpositionNr = -1,
                                        int stabanzahl = 0,
                                        double stababstand = 0,
                                        Span<char> laengenbezeichnung = default,
                                        ReadOnlySpan<char> zusatztext = default)
        => BamStabgruppe.Beschriftung(stabgroessebez,
                                  stabpositionNr,
                                  stabanzahl, 
                                  PreSettings.StababstandVorsilbe, 
                                  stababstand, laengenbezeichnung, zusatztext);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static string Beschriftung(float stabdmsr,
                                        int stabpositionNr = -1,
                                        int stabanzahl = 0,
                                        double stababstand = 0,
                                        Span<char> laengenbezeichnung = default,
                                        string zusatztext = "")
    {
        float dmsr = stabdmsr;
        // The size designation is written into a 17-character stack buffer and passed on as a
        // span.
        Span<char> source = stackalloc char[17];
        return Beschriftung(Melmeren.Rundstahlmasz.Bezeichnung(dmsr, source), stabpositionNr,
                            stabanzahl, stababstand, laengenbezeichnung, zusatztext);
    }

    /// <summary>
    /// Builds the label from a diameter and inserts it; without an explicit colour it uses the bar
    /// colour for that diameter.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static vdText BeschriftungEinfuegen(vdLayer layer,
                                                 float stabdmsr,
                                                 double schriftgroesse,
                                                 gPoint startpt,
                                                 double schriftwinkel,
                                                 int stabpositionNr,
                                                 int stabanzahl = 0,
                                                 double stababstand = double.NaN,
                                                 vdColor? stabdmsrFarbe = null,
                                                 Span<char> laengenbezeichnung = default,
                                                 string zusatztext = "")
    {
        string beschriftung = Beschriftung(stabdmsr,
                                    stabpositionNr,
                                    stabanzahl,
                                    stababstand, laengenbezeichnung, zusatztext);
        return BeschriftungEinfuegen(beschriftung,
                                     layer,
                                     schriftgroesse, startpt, schriftwinkel,
                                     stabdmsrFarbe ?? Melmeren.BamFarben.Stab(stabdmsr, false).TOvdColor());
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static vdText BeschriftungEinfuegen(vdLayer layer,
                                                 Span<char> stabgroessebez,
                                                 double schriftgroesse,
                                                 gPoint startpt,
                                                 double schriftwinkel,
                                                 int stabpositionNr,
                                                 vdColor stabdmsrFarbe,
                                                 int stabanzahl = 0,
                                                 double stababstand = double.NaN,
                                                 Span<char> laengenbezeichnung = default,
                                                 string zusatztext = "")
    {
        string beschriftung = Beschriftung(stabgroessebez, stabpositionNr,
                                           stabanzahl, stababstand, laengenbezeichnung, zusatztext);
        return BeschriftungEinfuegen(beschriftung,
                                     layer,
                                     schriftgroesse, startpt, schriftwinkel, stabdmsrFarbe);
    }

    /// <summary>
    /// CmdText adds the text to the document, and the text is then taken back as the document's
    /// last entity so that its layer and colour can be set.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static vdText BeschriftungEinfuegen(string beschriftung, vdLayer layer,
                                                 double schriftgroesse, gPoint startpt, double schriftwinkel,
                                                 vdColor stabdmsrFarbe)
    {
        vdDocument doc = Gl.Doc();
        doc.CommandAction.CmdText(beschriftung, startpt, schriftgroesse,
                                  schriftwinkel);
        var vdText = doc.LastEntity() as vdText;

        vdText.Layer = layer;
        vdText.PenColor = stabdmsrFarbe;
        vdText.Update();
        return vdText;
    }

    /// <summary>
    /// Writes "L:" and the group's length into the caller's buffer and returns the written part.
    /// Groups that are not rectangular, a single bar or a point within the length tolerance get an
    /// empty span. The buffer must hold the prefix, the number and the unit. Metric example: a
    /// length of 2345 mm gives 2.345, which goes through Aufgerundet(2) before 'm' is appended.
    /// </summary>
    public static Span<char> Laengenbezeichnung(this BamStabgruppe sgMetrisch, bool imperial, double unitfaktor,
                                                Span<char> zahlpuffer)
    {
        if(!sgMetrisch.IsRechteckigOrStabOrPunkt(BamGlo.Einstell.LaengenmaszGenakt.AbsToleranz))
        {
            return default;
        }

        "L:".CopyTo(zahlpuffer);
        Index charPos = (Index)"L:".Length;
        // The length is taken along the first bar position (Qmin) and multiplied by the caller's
        // unit factor.
        var lenMetr = (sgMetrisch.LaengsmaxQmin - sgMetrisch.LaengsminQmin) * unitfaktor;
        if(imperial)
        {
            // Imperial lengths are divided by 12 before formatting.
            const double inchZuFuss = 1d / 12;
            LaengeIn2Einheiten lenImp = LaengeIn2Einheiten.ImperialLaengenwert(((lenMetr * inchZuFuss).Aufgerundet(2), true),
                                                                               3);

            // The base fraction is reset to 0 before the value is formatted into the buffer.
            lenImp = lenImp.MitNeuemBasisBruchzahl(new(0));
            var impZahlenLen = lenImp.ToImperialLaengenFormat(zahlpuffer.Slice(charPos.Wert)).Length;
            charPos += impZahlenLen;
        }
        else
        {
            var stbZahlenLen = (lenMetr * .001).Aufgerundet(2).ToSpanEN(zahlpuffer.Slice(charPos.Wert)).Length;
            charPos += stbZahlenLen;
            // After the digits, 'm' is written and the position moves one further.
            zahlpuffer[(int)charPos] = 'm';
            charPos += 1;
        }

        return zahlpuffer.Slice(0, charPos.Wert);
    }

    /// <summary>
    /// Reads the element band offset stored in XProp "tOffs".
    /// </summary>
    public static float Bandoffset0(this Stabgruppe sg)
    {
        return sg.GetXPropFLT("tOffs");
    }

    public static Melmeren.VorzeichensintervallStelle<float> RollsymbolachsenMittenabweichungsanteil(this Stabgruppe sg)
    {
        return new(sg.XPropZahl<float>("rollsymEccentric"));
    }
    /// <summary>
    /// Copies a group in place: the entity count is marked, CmdCopy runs with both points at the
    /// origin, so there is no displacement, and the first newly created entity is returned as a
    /// Stabgruppe.
    /// </summary>
    internal static Stabgruppe Copy(this Stabgruppe original)
    {
        vdDocument doc = Gl.Doc();
        doc.MarkEntsCount();
        doc.CommandAction.CmdCopy(original, new gPoint(), new gPoint());
        using vdSelection sel = doc.GetNewlyCreated();
        return sel[0] as Stabgruppe;
    }

    /// <summary>
    /// Alle Stabgruppen, die nicht gleich wie die Referenz verlegt sind, werden nach <paramref name="dieEntferntenSgrpn"/> verschoben.
    /// </summary>
    /// <param name="rettungsstrategie_StabverteilungsrichtUmkehren">Versucht problematische Stabgruppen zu retten, indem ihre Verlegerichtung umgekehrt wird.</param>
    internal static void FalscheOrientiertenSgrpEntfernen(vdSelection stabgruppen, Stabgruppe referenz, 
                                            out vdSelection dieEntferntenSgrpn, 
                                            bool rettungsstrategie_StabverteilungsrichtUmkehren=false)
    {
        dieEntferntenSgrpn = new vdSelection();
        if (stabgruppen.IsNullOrEmpty()) { return; }

        vdDocument doc = stabgruppen.Document;
        // The reference angle is the rotation of the reference's ECS in the XY plane.
        Melmeren.Winkel<double> refWinkel = new(referenz.ECSMatrix.DrehwinkelRadXYEbene(), false);
        var i = 0;
        // The index advances only when an item is kept or replaced; after RemoveAt the next item
        // has moved into position i.
        while(i < stabgruppen.Count)
        {
            var sgr = stabgruppen[i] as Stabgruppe;
            if (Melmeren.Winkel.AreEquivalentRad(sgr.ECSMatrix.DrehwinkelRadXYEbene(), refWinkel.Wert))
            {
                i++;
                continue;
            }
            
            Stabgruppe? errettet = null;
            if (rettungsstrategie_StabverteilungsrichtUmkehren && 
                IsNachUmkehrDerStabverteilungsrichtAequivalentZu(sgr, refWinkel, doc, out errettet)) 
            {
                stabgruppen.ReplaceAt(i, errettet, true);
                i++;
            }
            else
            {
                // The reversed copy was already created in the document during the test, so it is
                // deleted when it does not match.
                if (errettet is not null)
                {
                    errettet.Deleted = true;
                }
                dieEntferntenSgrpn.Add(stabgruppen[i]);
                stabgruppen.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Always creates a reversed copy in the document, returns it through the out parameter, and
    /// reports whether its XY rotation matches the given angle; the caller must delete the copy if
    /// it is not used.
    /// </summary>
    internal static bool IsNachUmkehrDerStabverteilungsrichtAequivalentZu(Stabgruppe sg, Melmeren.Winkel<double> orientierungRad, vdDocument doc, 
                                                                          out Stabgruppe instanzUmgekehrte)
    {
        instanzUmgekehrte = StabverteilungsrichtungUmgekehrte(sg, doc);
        return Melmeren.Winkel.AreEquivalentRad(instanzUmgekehrte.ECSMatrix.DrehwinkelRadXYEbene(), 
                                              orientierungRad.Wert);
    }

    /// <summary>
    /// Flips the side the transverse distribution starts from on a model of the group and builds a
    /// new figure from it; the original figure is left as it is.
    /// </summary>
    internal static Stabgruppe StabverteilungsrichtungUmgekehrte(Stabgruppe sg, vdDocument doc)
    {
        BamStabgruppe errettet0 = sg.BamStabgrp();
        errettet0.QuerUrsprungsseiteWechseln(true);
        return Stabgruppe.Create(doc, errettet0,
                                 sg.Layer, Gl.AktuellesBauteil.Stablinienstaerke(),
                                 sg.ElemLfdNr(), errettet0.Orientierungsmatrix().ToMatrix());
    }
    /// <summary>
    /// Stores the diameter on one bar line, builds its label with size symbol and rounded length,
    /// uses the label as tooltip, and sets the colour. With '#' the size index is the imperial bar
    /// number; otherwise the diameter is truncated to a byte, so 12.0 and 12.7 both give 12.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void StabEigensftUpdaten(this vdLine bar, 
                                             float stabdmsr, char stabgroessensymbol,
                                             vdColor farbe,
                                             Span<char> zahlpuffer)
    {
        bar.SetXPropFLT("D", stabdmsr);
        var index = stabgroessensymbol == '#'
                ? Melmeren.Rundstahlmasz.FindImperialBarNrOf(stabdmsr)
                : (byte)stabdmsr;
        var stribc = Melmeren.IStab.Beschriftung(stabgroessensymbol, index,
                                               bar.Length().Gerundet(Stabgruppe.LaengenNkommastellen),
                                               zahlpuffer, ' ', "L:");
        bar.SetTooltip(stribc);

        bar.PenColor = farbe;
    }

    /// <summary>
    /// Stores the diameter and picks the pen colour from the ASTM table for imperial bar diameters
    /// and from the ISO table otherwise.
    /// </summary>
    internal static void StabdmsrEigensftUpdaten(this Stabgruppe sg, float stabdmsr)
    {
        sg.SetXPropFLT("D", stabdmsr);
        sg.PenColor = Melmeren.Rundstahlmasz.IsImperialBarDiameter(stabdmsr) ? Stabgruppe.GetDmsrFarbeASTM(stabdmsr)
                                                                           : Stabgruppe.GetDmsrFarbeISO(stabdmsr);
    }

    /// <summary>
    /// Table-driven variant: size text, size index and colour come from the entry at index. Unlike
    /// the other overload, the "D" property is stored as a string here.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void StabEigensftUpdaten(vdLine bar, int index,
                                      (string, byte, vdColor)[] stabgroessendaten,
                                      Span<char> zahlpuffer, char stabgroessensymbol)
    {
        (var stabgroessenstring, var stabgroessenIndex, var stabfarbe) = stabgroessendaten[index];
        bar.SetXPropStr("D", stabgroessenstring);
        var stribc = Melmeren.IStab.Beschriftung(stabgroessensymbol, stabgroessenIndex,
                                               bar.Length().Gerundet(Stabgruppe.LaengenNkommastellen),
                                               zahlpuffer, ' ', "L:");
        bar.SetTooltip(stribc);
        bar.PenColor = stabfarbe;
    }
    /// <summary>
    /// Untersucht die Stabgruppen, bei gleicher Querbelegung werden die fusioniert.
    /// </summary>
    internal static bool Kombinieren(vdDocument doc)
    {
        // Only the Manual layer phase allows combining; in any other phase the command ends at
        // once.
        if(Gl.AktuelleBamlayerphase != Bamlayerkenner.Manual)
        {
            return true;
        }

        vdSelection probensgrpn = StabgruppeMgr.Benutzerauswahlen(true,
                                                                  $"{Melmeren.BamSprache.Uebersetzung(1795, "Referenz")} → 1., {SprachenMgr.StabgruppenWaehlen()}");
        var caption = Melmeren.BamSprache.Uebersetzung(80, "Stabgruppen nach Querbereich kombinieren");
        if(probensgrpn.IsNullOrEmpty())
        {
            Melmeren.MsgBox.Inform(SprachenMgr.KeinObjektAusgewaehlt(), caption);
            return true;
        }

        // The first selected group is the reference, as the prompt says: its model, element
        // number, band offset, eccentricity and layer are kept. Every other model is moved into
        // the reference's local system before combining.
        var probensgrp_architeck = new BamStabgruppe[probensgrpn.Count];
        BamStabgruppe? referenz = null; 
        var lfdNrAktTep = 0; 
        float bandoffset = float.NaN;
        Optional<Melmeren.VorzeichensintervallStelle<float>> rollsymacheneccentr;
        rollsymacheneccentr = default;
        vdLayer? layerFuerKombination=null;
        for (var i = 0; i < probensgrpn.Count; i++)
        {
            var sg = probensgrpn[i] as Stabgruppe;
            var sg4cc = sg.BamStabgrp();
            if (i == 0)
            {
                referenz = sg4cc.Clone();
                lfdNrAktTep = sg.ElemLfdNr();
                bandoffset = sg.Bandoffset0();
                rollsymacheneccentr = sg.RollsymbolachsenMittenabweichungsanteil().OptionInstanz();
                layerFuerKombination = sg.Layer;
            }
            else
            {
                sg4cc.TransformImLKSysVom(referenz);
            }

            // Every original is marked deleted while collecting, because the combined groups
            // replace all of them.
            sg.Deleted = true;
            probensgrp_architeck[i] = sg4cc;
        }

        // The selection is emptied and then reused to hold the new groups, so the element
        // parameters below reach only those.
        probensgrpn.RemoveAll();
        // The reference offset is passed by ref, so KombinierenLSKS can change it.
        var sgrpnGr =
            BamStabgruppe_.KombinierenLSKS(probensgrp_architeck, referenz!.Bewehrungsdaten(),
                                           ref referenz.Offset,
                                           referenz.QuerrichtungsInklination, 
                                           referenz.Zusatzbeschriftung, referenz.Verlegungskategorie);
        for(var n = 0; n < sgrpnGr.Count; n++)
        {
            probensgrpn.Add(NeueNBB(sgrpnGr[n], layerFuerKombination));
        }

        // Element parameters are applied only when the reference had a valid element number.
        if(LaufendeNr<int>.IsValid(lfdNrAktTep))
        {
            probensgrpn.SetTeppichParamsAn(lfdNrAktTep, bandoffset, rollsymacheneccentr);
        }

        probensgrpn.Dispose();
        doc.Redraw(true);
        return true;
    }
    /// <summary>
    /// Deletes every invalid group on the element layer and the BarGroupsA layer of the current
    /// Lage, then reports whether any were deleted. With no Lage or all Lagen chosen it does
    /// nothing.
    /// </summary>
    internal static bool LoescheUngueltigen(vdDocument doc)
    {
        var lage = LagenMgr.Lage();
        if(lage.IsKeineOrAlle())
        {
            return true;
        }

        vdLayer teppichebenenLayer = LayerMgr.Get(Bamlayerkenner.BarGroups, lage, doc);
        vdLayer nbbebenenLayer = LayerMgr.Get(Bamlayerkenner.BarGroupsA, lage, doc);
        using vdSelection selTep = doc.GetObjects(teppichebenenLayer.Name.ToZeichenfolge(), nameof(Stabgruppe));
        using vdSelection selNBB = doc.GetObjects(nbbebenenLayer.Name.ToZeichenfolge(), nameof(Stabgruppe));
        // Both layers' groups are merged into one selection so that a single loop checks all of
        // them.
        selTep.AddRange(selNBB);
        var loeschen = 0;
        var erfolgscapt = Melmeren.BamSprache.Uebersetzung(1180, "Ungültiger Wert!")+" → " 
                                                    + Melmeren.BamSprache.Uebersetzung(141, "Stabgruppe löschen");
        for (var i = 0; i < selTep.Count; i++)
        {
            var obj = selTep[i] as Stabgruppe;
            if(obj is null)
            {
                continue;
            }

            if(!obj.IsUngueltig())
            {
                continue;
            }

            obj.Deleted = true;
            loeschen++;
        }

        if(loeschen > 0)
        {
            doc.Redraw(true);
            Melmeren.MsgBox.Inform($"{SprachenMgr.VorgangErfolgreichAbgeschlossen}" +
                                 $"{Environment.NewLine}" +
                                 $"{Environment.NewLine}" +
                                 $"({nameof(LoescheUngueltigen)})",
                                 erfolgscapt);
        }
        else
        {
            Melmeren.MsgBox.Inform(SprachenMgr.VorgangAbgeschlossen(), erfolgscapt);
        }

        return true;
    }

    /// <summary>
    /// Builds bar stabindex of a model in its own system. A negative index gives null, and no upper
    /// bound is checked. The transverse position is Quermin + spacing × index; example: Quermin 50,
    /// spacing 150 and index 2 give 350. Non-vertical groups get a line along x at y = quer,
    /// vertical groups a line along y at x = quer.
    /// </summary>
    internal static vdLine? Bar(this BamStabgruppe sg,
                                int stabindex)
    {
        if(stabindex < 0)
        {
            return null;
        }

        double stababstand = sg.Stababstand;
        double deltaQuer = stababstand * stabindex;
        double quer = sg.Quermin + deltaQuer;
        double laengsmin = sg.Laengs(false, stabindex, stababstand);
        double laengsmax = sg.Laengs(true, stabindex, stababstand);
        if(!sg.IsVert)
        {
            return new vdLine(new(laengsmin, quer), new(laengsmax, quer));
        }

        return new vdLine(new(quer, laengsmin), new(quer, laengsmax));
    }

    /// <summary>
    /// Builds bar stabindex in the model's local system with the transverse position always in x
    /// and the length along y; len returns laengsmax − laengsmin.
    /// </summary>
    public static vdLine StablinieImLKS(this BamStabgruppe zg, int stabindex, out double len)
    {
        double stababstand = zg.Stababstand;
        double laengsmin = zg.Laengs(false, stabindex, stababstand);
        double laengsmax = zg.Laengs(true, stabindex, stababstand);
        len = laengsmax - laengsmin;
        double quer = zg.Quermin + stababstand * stabindex;
        return new vdLine(new gPoint(quer, laengsmin), new gPoint(quer, laengsmax));
    }

    /// <summary>
    /// Same line as StablinieImLKS, transformed in place by the given matrix.
    /// </summary>
    public static vdLine Stablinie(this BamStabgruppe zg, int stabindex, out double len, Matrix transMat)
    {
        var l0 = zg.StablinieImLKS(stabindex, out len);
        l0.Transformby(transMat);
        return l0;
    }
    /// <summary>
    /// Splits a picked element at a picked edge with the lap length of its layer: the part beyond the edge becomes a new
    /// element with the next free number. Both parts are written and drawn anew, the old groups and block are deleted.
    /// </summary>
    internal static bool TeppichStaebeTeilen()
    {
        var doc = Gl.Doc();
        var thema = Melmeren.BamSprache.Uebersetzung(1813, "Teilen");
        var ins = TeppichMgr.BenutzerTeppichblockauswahl(out int lfdNr, SprachenMgr.WaehlenSieDasElement_, true);
        if(ins is null)
        {
            return false;
        }

        var lage = LagenMgr.Lage(ins);
        var teppich = TeppichMgr.GetBamTeppich(lfdNr, lage);
        // The edge is asked for only when the picked element could be loaded.
        var kante = teppich is null ? null : KanteAuswaehlen(Melmeren.BamSprache.Uebersetzung(1266, "Zeigen Sie die erste Schnittkante:"));
        if(kante is null)
        {
            return false;
        }

        var imperial = doc.IsInImperialUnits();
        // In an imperial drawing the edge points are scaled by f to millimetres, the unit the
        // element model works in.
        var f = imperial ? Einheiten.FactorInToMm : 1d;
        TeppichMgr.Positionierungsdaten(teppich, false, 1, out var teppichKSys, out _);
        Span<Punkt3D> p = [new(kante.StartPoint.x * f, kante.StartPoint.y * f, 0), new(kante.EndPoint.x * f, kante.EndPoint.y * f, 0)];
        // The inverse of the element's placement matrix takes the edge into the element's own
        // system, where the split runs.
        teppichKSys.Kehrmatrix().Transformiere(p);
        var schnitt = new Linie(new Punkt(p[0].X, p[0].Y), new Punkt(p[1].X, p[1].Y));
        BamGlo.Bauteil ??= new(Gl.AktuellesBauteil.Ordnerpfad());
        // The lap length comes from the basic reinforcement data of the element's layer.
        var stoss = new Uebergreifungstosslayout<float>(BamGlo.Bauteil.Grundbew[teppich.ILage].Stosslaenge.Wert, 0f);
        var einbauindex = Gl.AktuellesBauteil.EinbauLageIndex(lage);
        var freieNr = TeppichMgr.LfdNrn.NaechsteFreieNrBzglStabgruppenXProps(lage,
            new LaufendeNr<int>(1 + Gl.AktuellesBauteil.OffsetAufTeppichnummer[einbauindex]), out _);
        var teile = teppich.Teilen(in schnitt, in stoss, freieNr);
        // Fewer than two parts means the edge did not cut across the element, so nothing is
        // changed.
        if(teile.Length < 2)
        {
            Melmeren.MsgBox.Inform(Melmeren.BamSprache.Uebersetzung(1267, "Die Schnittkante muss alle Stäbe der Stabgruppe schneiden!"), thema);
            return false;
        }

        // All groups with the old element number are deleted before the parts create their own
        // groups.
        using(var alte = GetStabgruppen(lage, lfdNr))
        {
            alte.SetDeleted(true);
        }

        ins.Deleted = true;
        var styles = new Teppichgrafikkonturstile(doc);
        // Each part is checked, saved to its files, and drawn as groups plus an element block.
        foreach(var teil in teile)
        {
            teil.Check(out var staebe, out var baender, out var masse);
            teil.SchreibeAlleDateien();
            TeppichMgr.StabgruppenErstellen(teil, imperial);
            TeppichMgr.Teppichbewehrungsblock(doc, teil, styles, null, 1, false, staebe, baender, masse);
        }

        // The numbers and designations are saved on layer 0 so the new number counts as taken.
        TeppichMgr.LfdNrn.UndBezeichnungenAnLayer0XpropsSpeichern(lage);
        doc.Redraw(true);
        return true;
    }

    /// <summary>
    /// From the start of the first bar to the end of the last bar of the group (element system), transformed with
    /// <paramref name="transMatrix"/>.
    /// </summary>
    internal static vdLine Diagonale(BamStabgruppe zg, in Melmeren.Matrix4x4 transMatrix)
    {
        // q0 is the first bar's transverse position and q1 the last bar's; the line joins the
        // start of the first bar to the end of the last.
        double q0 = zg.Quermin, q1 = zg.Quer((Melmeren.Index)zg.LetzterStabindex());
        Span<Punkt3D> p = [new(q0, zg.Laengs(q0, false), 0), new(q1, zg.Laengs(q1, true), 0)];
        transMatrix.Transformiere(p);
        return new vdLine(new gPoint(p[0].X, p[0].Y, p[0].Z), new gPoint(p[1].X, p[1].Y, p[1].Z));
    }

    /// <summary>The group's system (inclination about Z, then its offset) as drawing matrix.</summary>
    internal static Matrix ECSMatrix(this BamStabgruppe sg) => sg.Orientierungsmatrix().ToMatrix();

    #region Hilfsfunktionen
    /// <summary>The foot of the perpendicular from <paramref name="pt"/> on the line through <paramref name="a"/> and <paramref name="b"/>.</summary>
    internal static gPoint ProjectOnLine(gPoint pt, gPoint a, gPoint b)
    {
        double dx = b.x - a.x, dy = b.y - a.y, ll = dx * dx + dy * dy;
        // t is not clamped, so points beyond the segment project outside it; if a and b coincide,
        // t is 0 and a is returned. Example: a = (0,0), b = (10,0), pt = (3,4) give ll = 100, t =
        // 0.3 and (3,0). The z value is taken from a.
        double t = ll == 0 ? 0 : ((pt.x - a.x) * dx + (pt.y - a.y) * dy) / ll;
        return new gPoint(a.x + t * dx, a.y + t * dy, a.z);
    }
    /// <summary>
    /// Returns the index of the first bar after the kept and skipped bars. The running number kept
    /// + skipped + 1 is converted to an index. If that index equals the bar count, or is larger and
    /// trimming is allowed, it is set to the last bar and endfragmenteLoeschen is set. An index
    /// outside the group, fewer than one kept bar, or at least as many kept bars as the group holds
    /// gives the invalid index.
    /// </summary>
    internal static Index OberstesStabendeIndex(Stabgruppe sg, 
                                                int stabanzahlVorUnterbrechung,
                                                int stabanzahlZuUeberspringen,
                                                out bool endfragmenteLoeschen,
                                                Melmeren.Bool ueberfluessigerUebersprungTrimmen = Melmeren.Bool.wahr)
    {
        Index oberstestStabendeNeuerTeppichIndex =
            new LaufendeNr<int>(stabanzahlVorUnterbrechung + stabanzahlZuUeberspringen + 1).Index();
        endfragmenteLoeschen = false;
        if(oberstestStabendeNeuerTeppichIndex == (Index)sg.Stabanzahl ||
           (oberstestStabendeNeuerTeppichIndex > (Index)sg.Stabanzahl
                && Melmeren.Logikstatus_.IsTrue(ueberfluessigerUebersprungTrimmen))
                )
        {
            oberstestStabendeNeuerTeppichIndex = (Index)sg.IndexLetzterStab;
            endfragmenteLoeschen = true;
        }

        if(oberstestStabendeNeuerTeppichIndex.Ungueltig(sg.Stabanzahl)
           || stabanzahlVorUnterbrechung < 1
           || stabanzahlVorUnterbrechung >= sg.Stabanzahl)
        {
            return Index.DefaultUngueltig();
        }

        return oberstestStabendeNeuerTeppichIndex;
    }

    /// <summary>
    /// Removes from the selection the groups that cannot form an element. If
    /// entferneKurzestabgruppen is set, groups whose shortest bar is below the minimum length are
    /// removed. Groups with more than one bar are removed when their spacing is not at least the
    /// minimum minus the tolerance. Limits are converted to inches for imperial drawings.
    /// </summary>
    internal static void UnzulaessigeStabgruppenEntfernen(vdSelection probesgrpn,
                                                          bool isImperial,
                                                          bool entferneKurzestabgruppen = false)
    {
        (var stababstandsMin, var stababstandTol) = BamTeppich.Stababstandpruefungsdaten();
        double minLen = BamGlo.Bauteil.ZulMinBamStablaenge();
        const double mm2inch = Einheiten.FactorMmToIn;
        if(isImperial)
        {
            (stababstandsMin, stababstandTol, minLen) = (stababstandsMin,
                                                         stababstandTol,
                                                         minLen).Faktorisiert(mm2inch);
        }

        for(var i = 0; i < probesgrpn.Count; i++)
        {
            var sgrp = probesgrpn[i] as Stabgruppe;
            // && binds tighter than ||, so each condition stands alone. Written as !(a >= b), the
            // spacing test also removes a group whose spacing is NaN, since any comparison with
            // NaN is false.
            if(entferneKurzestabgruppen && sgrp.MinStablaenge() < minLen ||
               sgrp.Stabanzahl > 1 && !(sgrp.Stababstand(0d) >= stababstandsMin - stababstandTol))
            {
                // i is stepped back after RemoveAt so the item that moves into this position is
                // checked too.
                probesgrpn.RemoveAt(i--);
            }
        }
    }

    /// <summary>
    /// Converts the selection into models whose Id is their position in the selection, with
    /// inclination from the figure's baseline orientation, scaled to millimetres for imperial
    /// drawings.
    /// </summary>
    internal static Span<BamStabgruppe> ZuBamStabgruppen(vdSelection sgrpn, bool isImperial)
    {
        Span<BamStabgruppe> melmerenStgrpn = new BamStabgruppe[sgrpn.Count];
        for(var i = 0; i < sgrpn.Count; i++)
        {
            var sg = sgrpn[i] as Stabgruppe;
            BamStabgruppe bsg = sg.BamStabgrp();
            bsg.QuerrichtungsInklination = sg.OrientierungRefBaselineECS();
            bsg.Id = i;
            if(isImperial)
            {
                bsg.Skalieren(new MehrpraezisionsZahl<double, float>(Einheiten.FactorInToMm));
            }

            melmerenStgrpn[i] = bsg;
        }

        return melmerenStgrpn;
    }

    /// <summary>
    /// Marks every group id of an element candidate whose transverse coverage is too small to
    /// become an element, and reports whether it did.
    /// </summary>
    internal static bool QuerbelegungUnzureichendGemerkt(List<BamStabgruppe> teppich,
                                                         UniqueList<int> sgrpnIdsBemerkungssammlung)
    {
        if(BamPlattenzerlegung.QuerbelegungNichtgenugTeppichZuWerden(teppich))
        {
            foreach(var stgr in teppich)
            {
                sgrpnIdsBemerkungssammlung.Add(stgr.Id);
            }

            return true;
        }

        return false;
    }
    #endregion Hilfsfunktionen
    #endregion Functions
}
