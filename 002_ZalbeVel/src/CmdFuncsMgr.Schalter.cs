/*
 * Implements command handlers for a drawing document: pasting clipboard content filtered by the
 * active phase and Lage, switching transverse reinforcement objects with optional overlap
 * dimensioning for Teppich components, measuring distance and area, mirroring and rotating
 * selections, toggling layer, hatch, ortho and object snap state, and outline checks before
 * saving. Most handlers read the active document, current Lage and phase from the global managers
 * Gl, LagenMgr and LayerMgr rather than from parameters. The paste, switch, measure, mirror,
 * rotate and main check handlers return true on every path, including cancellation. Toolbar
 * buttons are brought back in line with document state after each change.
 */
using Melmeren;
using MiviTro.Geometry;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MiviTro.Actions;
using MiviTro.Professional.Constants;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using OneOf.Types;
using RebarGroup;
using SharedVDraw;
using System.Runtime.CompilerServices;
using Microsoft.CodeAnalysis;
using vdPrimary = MiviTro.Professional.vdObjects.vdPrimary;
using OneOf;

namespace ZalbeVel;

internal partial class CmdFuncsMgr
{
    /// <summary>
    /// The "off" snap state: OsnapClicked starts from it, and SetOsMode clears the snap checkboxes
    /// when it is set.
    /// </summary>
    private const OsnapMode OsnapDeaktiviert = (OsnapMode)8192;
    /// <summary>
    /// Applied when the "all" entry of OSnapMgr.SnapModes is marked.
    /// </summary>
    private const OsnapMode OsnapAlleModi = (OsnapMode)24575;
    /// <summary>
    /// Together with OsnapZusatzmodus, forms the one combination for which SetOsMode sets
    /// checkboxes individually.
    /// </summary>
    private const OsnapMode OsnapHauptmodus = (OsnapMode)1;
    private const OsnapMode OsnapZusatzmodus = (OsnapMode)64;

    /// <summary>
    /// Pastes at the origin and explodes the pasted block, keeping only entities whose stored Phase
    /// and Lage fit the active ones. Kept entities move to the current Lage layer and are placed
    /// interactively by the user.
    /// </summary>
    static bool DoClipPaste(vdDocument doc)
    {
        // A failed paste, or a paste that leaves no block insert as the last entity, ends the
        // command without changes.
        if (!doc.CommandAction.CmdClipPaste(new gPoint())) return true;

        if (doc.LastEntity() is not vdInsert pastedInserted) return true;

        // The count is marked before exploding so that GetNewlyCreated returns exactly the
        // exploded parts.
        doc.MarkEntsCount();
        doc.CommandAction.CmdExplode(pastedInserted);
        vdSelection newEnts = doc.GetNewlyCreated();

        var aktLage = LagenMgr.Lage();
        var aktPhase = (Bamlayerkenner)LayerMgr.Bamtecphasename();
        int anzInserted = 0;
        vdSelection selMoved = new vdSelection();

        foreach (vdFigure ent in newEnts)
        {
            // Entities without the XProps default to Lage value 0 and an empty phase string.
            var entLage = (Melmeren.LageDE)ent.GetXPropInt("Lage", 0);
            var entPhase = (Bamlayerkenner)ent.GetXPropStr("Phase", "");

            var matchPhase = entPhase == aktPhase;

            var hatTeppichLageErzwungeneKompatibilitaet = LayerMgr.IsTeppicherstellungsBaumknoten(aktPhase);
            // In a Teppich creation phase, Stabgruppe and table entities are accepted even when
            // their stored phase differs.
            if (!matchPhase && hatTeppichLageErzwungeneKompatibilitaet && LayerMgr.FuerStabgruppeOrTabelleNBB(entPhase)) matchPhase = true; // due to BML-XProp changes while import

            /* checke, ob overlay passt */
            if (matchPhase && aktLage != entLage)
            {
                // With differing Lage values, an entity or target placed nowhere always rejects
                // the entity. In Teppich phases both sides must agree on IsETA, so an ETA entity
                // only fits an ETA target. Outside Teppich phases a differing Lage is still
                // accepted.
                if (aktLage == Melmeren.LageDE.Nirgendwo || entLage == Melmeren.LageDE.Nirgendwo)
                {
                    matchPhase = false;
                }
                else if (hatTeppichLageErzwungeneKompatibilitaet)
                {
                    if (aktLage.IsETA()) //target
                        matchPhase = entLage.IsETA();
                    else
                        matchPhase = !entLage.IsETA();
                }
            }

            if (matchPhase)
            {
                // The layer combines the entity's own phase with the active Lage, so an accepted
                // entity from another Lage is moved into the current one.
                ent.Layer = LayerMgr.Get(entPhase, LagenMgr.BewehrungsLagen2CharENStr(aktLage));
                ent.Update();
                anzInserted++;
                selMoved.Add(ent);
            }
            else
            {
                // Rejected parts of the exploded block are marked deleted rather than removed.
                ent.Deleted = true;
            }
        }

        if (anzInserted != 0)
        {
            Gl.print("inserted {0} objects", anzInserted);
            // The move starts from the origin, the same point the paste used, so the user places
            // the accepted entities relative to that base.
            bool canMove = doc.CommandAction.CmdMove(selMoved, new gPoint(), "USER");
            if (!canMove)
            {
                // A cancelled or failed move deletes every accepted entity, which leaves the paste
                // without effect.
                foreach (vdPrimary ent in selMoved)
                {
                    ent.Deleted = true;
                    ent.Update();
                }
            }
            return true;
        }
        else
        {
            // When nothing fits, the document is redrawn to drop the deleted parts, and the user
            // is told that only matching objects can be inserted here.
            doc.Redraw(true);
            MsgBox.Inform(Melmeren.BamSprache.Uebersetzung(1122, "Nur entsprechende Objekte können in dieser Phase eingefügt werden!"), nameof(DoClipPaste));
            return true;
        }
    }

    internal static bool QuerrichtungBewehrungsobjekteUmschalten(vdDocument doc)
    {
        // Toggle variant that keeps the ortho-layer toolbar button in step.
        return QuerrichtungBewehrungsobjekteSchalten(doc, Melmeren.Bool.True, true, Gl.MdiParent.ZweiOrthoBewehrungslagen);
    }
    /// <summary>
    /// Switches transverse objects of the Lage taken from the active layer name: toggled when
    /// umschalten is true, otherwise always switched on. For Teppich components, switching on also
    /// rebuilds the overlap dimensions of the cross-direction Lage.
    /// </summary>
    internal static bool QuerrichtungBewehrungsobjekteSchalten(vdDocument doc, Melmeren.Bool umschalten = Melmeren.Bool.True, bool planlayoutTextXpropVerwalten = true, System.Windows.Forms.ToolStripButton statusanzeige = null)
    {
        // The active layer name is split into its Lage code and phase identifier, and the Lage
        // code is reinterpreted through its integer value as LageDE.
        LayerMgr.Lage2CharsEN_Bamlayerkenner(doc.ActiveLayer.Name.AsSpan(), out Lage2CharsEN enBez, out ReadOnlySpan<char> strbamlayerkenner);
        int lage_n = (int)enBez;
        LageDE lage_nE = (LageDE)lage_n;
        // Example: with umschalten true and the objects currently on, the result is Aus. With
        // umschalten false the result is Ein whatever the current state is.
        var schalten = umschalten.IsTrue() ? LagenMgr.QuerrichtungsBewehrungsobjekteIsEingeschaltet(lage_nE) ? Melmeren.Schaltzustand.Aus : Melmeren.Schaltzustand.Ein : Melmeren.Schaltzustand.Ein;
        var bamlayerkenner = (Bamlayerkenner)strbamlayerkenner;
        LagenMgr.SetzeQuerrichtungsBewehrungsobjekteSichtbarkeit(schalten, lage_nE, bamlayerkenner);
        if (statusanzeige is not null)
            statusanzeige.Checked = schalten == Melmeren.Schaltzustand.Ein;

        LayerMgr.SichtbarkeitsumschaltungZugunstenVon((new Beschreibungssatz<Lage2CharsEN>(enBez, Melmeren.BamLage.ToStr(enBez)), bamlayerkenner));

        if (Gl.AktuellesBauteil.Typ.HasFlag(MelmerenArten.Teppich))
        {
            int lage_n_querrichtung = BamLage.QuerRichtung(lage_n);
            var plattenseite = LayerMgr.PlattenseiteDIM(lage_nE, doc);
            // Existing objects on the dimension plate side are deleted before new dimensions are
            // generated, so repeated switching does not stack dimensions.
            if (schalten == Melmeren.Schaltzustand.Ein)
                LayerMgr.LoescheObjekte(doc, Melmeren.TernaryNumSys.ZeroOnly, null, plattenseite);
            // When switching off, the file list is empty, so no dimensions are generated.
            var dateinamen = schalten == Melmeren.Schaltzustand.Ein ? TeppichMgr.GetTeppichDateien((Melmeren.LageDE)lage_n_querrichtung) : [];
            if (dateinamen.Length > 0)
            {
                var tepps = TeppichMgr.GetTeppiche(default(Melmeren.LageDE), dateinamen);
                try
                {
                    int nachkommastellenanzahl = Melmeren.BamMaszlinien.Nachkommastellenanzahl();
                    var maszlinien = new Melmeren.BamMaszlinien((byte)nachkommastellenanzahl);
                    // Line width passed to the generated dimension lines.
                    const double lw = 1;
                    var generateüberlappungen = maszlinien.GenerierenUeberlappungen(tepps, out _, out _).AsSpan();
                    // Dimensions go to the AutoDIMextra layer of the cross-direction Lage, not the
                    // active one.
                    generateüberlappungen.AddDimensions(doc,
                        LayerMgr.Get(Bamlayerkenner.AutoDIMextra, LagenMgr.BewehrungsLagen2CharENStr((Melmeren.LageDE)lage_n_querrichtung)), lw);
                }
                catch (Exception ex)
                {
                    // Any failure during overlap generation is only reported, and switching still
                    // completes.
                    MsgBox.Inform(Melmeren.BamSprache.Uebersetzung(1115, "Maßliniengenerierung fehlgeschlagen!") + System.Environment.NewLine + ex.Message, nameof(QuerrichtungBewehrungsobjekteUmschalten));
                }
            }
        }
        // Without plan layout handling, the method returns before layer protection is updated and
        // before the redraw.
        if (!planlayoutTextXpropVerwalten) return true;
        PlanlayoutMgr.LayerschutzstatusVerwalten(Gl.AktuelleBamlayerphase, false);
        doc.Redraw(true);
        return true;
    }
    /// <summary>
    /// Measures the distance between two picked points and shows the 2D distance plus absolute x
    /// and y differences to one decimal, in inches or millimetres depending on document units.
    /// </summary>
    private static bool StreckeMessen(vdDocument doc)
    {
        using (var start = doc.GetPoint(SprachenMgr.ErsterPunkt_))
        {
            // Cancelling either prompt ends the command without a message.
            if (start == null) return true;
            doc.GetVector(start, out gPoint end, SprachenMgr.ZweiterPunkt);
            if (end == null) return true;
            string unt = doc.IsInImperialUnits() ? "in." : "mm";
            MsgBox.Inform(
                $"{SprachenMgr.Entfernung}: "
                + $"{start.Distance2D(end):0.0} {unt}" + "\n"
                + "\n"
                + " ∆x: " + $"{System.Math.Abs(end.x - start.x):0.0} {unt}" + "\n"
                + " ∆y: " + $"{System.Math.Abs(end.y - start.y):0.0} {unt}"
                , SprachenMgr.Entfernung);
            // The end point is disposed here, while the start point is disposed by the using
            // block.
            end.Dispose();
            return true;
        }
    }

    /// <summary>
    /// Shows the area of one picked polyline, rectangle or circle, in document units and in a
    /// second unit.
    /// </summary>
    private static bool Flaecheninhalt(vdDocument doc)
    {
        var header = Melmeren.BamSprache.Uebersetzung(1835, "Flächeninhalt");
        var adopttio = SharedVDraw.VDrawExtensions.Benutzerauswahl<vdPolyline, vdRect, vdCircle>(doc, out _, SprachenMgr.Objektname_Pfeil_WaehlenSieDasObjekt(Melmeren.BamSprache.Uebersetzung(351, "Form")));

        double area;
        // The pick result is unwrapped type by type, and anything that is not one of the three
        // shapes, including a cancelled pick, gets the "no object selected" message.
        if (adopttio.TryPickT0(out var polyline, out var remainder))
        {
            // AbsArea is used so that the winding direction of the polyline cannot produce a
            // negative area.
            area = polyline.AbsArea();
        }
        else if (remainder.TryPickT0(out var rect, out var remainder2))
        {
            area = rect.Area();
        }
        else if (remainder2.TryPickT0(out var circle, out _))
        {
            area = circle.Area();
        }
        else
        {
            MsgBox.Inform(SprachenMgr.KeinObjektAusgewaehlt(), header);
            return true;
        }

        EinheitenMLT einheitenMLT = new EinheitenMLT(doc.IsInImperialUnits());
        // The second value multiplies the area by the square of the length factor, since an area
        // scales with the square of a length. A factor of 2 gives four times the area.
        MsgBox.Inform(
            $"{((double)area).Gerundet(Melmeren.BamGlo.Einstell.LaengenmaszGenakt.AnzNkommast)} {einheitenMLT.Laenge.Zustand.Bezeichnung()}²" +
            Environment.NewLine +
            $"{((double)area * ((double)einheitenMLT.Laenge.Routenfaktor).Quadrat()).Gerundet(Melmeren.BamGlo.Einstell.LaengenmaszGenakt.AnzNkommast)} {einheitenMLT.Laenge.Ziel.Bezeichnung()}²"
            , header);
        return true;
    }
    /// <summary>
    /// Mirrors the user's selection across a picked line. Each mirrored Stabgruppe is then replaced
    /// by a newly built group, so that its bar layout is recomputed from the mirrored geometry.
    /// </summary>
    public static bool DoMirror(vdDocument doc)
    {
        var sel = doc.GetBenutzerauswahlen(SprachenMgr.WaehlenSieDieObjekte);
        if (sel.IsNullOrEmpty()) return true;

        if (doc.GetLine(
            out gPoint pos1,
            out var pos2,
            Melmeren.BamSprache.Uebersetzung(1129, "Erster Punkt der Spiegellinie:"),
            Melmeren.BamSprache.Uebersetzung(1130, "Zweiter Punkt der Spiegellinie:")
            ) != MiviTro.Actions.StatusCode.Success)
            return true;

        int cnt = 0;
        double abstand = 0;
        // Each entry records a Stabgruppe's centred perpendicular line, its bar spacing and its
        // index in the selection. cnt counts every selected item, so the index also points past
        // items that are not Stabgruppe.
        List<(Melmeren.Linie l, double stababstand, int i)> ls = [];
        foreach (var item in sel)
        {
            if (item is Stabgruppe stabgruppe)
            {
                var lastBar = stabgruppe.LastBar(true).ToLinie();
                var firstBar = stabgruppe.FirstBar(true).ToLinie();
                // abstand receives the bar spacing stored with the line.
                var l = Melmeren.Linie.PerpendikularMittigParalleler(ref lastBar, ref firstBar, out abstand);
                ls.Add((l, abstand, cnt));
            }
            cnt++;
        }
        if (sel.Count == 0) return true;

        var gs = pos1.ToPunkt();
        var ge = pos2.ToPunkt();
        var seg = new Melmeren.Linie(ref gs, ref ge, -1);
        doc.MarkEntsCount();
        doc.CommandAction.CmdMirror(sel, pos1, pos2, "USER");

        // Index i into neweeEnts only reaches the right group if the mirror result lists entities
        // in the selection's order.
        var neweeEnts = doc.GetNewlyCreated();

        // When the mirror creates no new entities, the original selection is used in their place,
        // so index i still addresses an item.
        if (neweeEnts.Count == 0) neweeEnts.AddRange(sel);

        var stabgruppenLinienstaerke = Gl.AktuellesBauteil.Stablinienstaerke();

        foreach (var item in ls)
        {
            var (l, stababstand, i) = item;
            var stabgruppe = neweeEnts[i] as Stabgruppe;
            var gespiegelt = l.Gespiegelt(ref seg);
            var richtung = gespiegelt.ToVektor().Perpendikular(false).Normiert();
            // The reference point lies half a bar spacing from the mirrored line's start,
            // perpendicular to it. With a spacing of 150 it sits 75 away.
            var pc = gespiegelt.P1.NaechsterInEinheitsrichtung(ref richtung, stababstand * 0.5);
            var firstBar = stabgruppe.FirstBar(true).ToLinie();
            var lastBar = stabgruppe.LastBar(true).ToLinie();
            // The new group takes its diameter, bar count and other data from the mirrored group,
            // while its orientation comes from the mirrored line.
            Melmeren.BamStabgruppe stgssc = new Melmeren.BamStabgruppe(ref firstBar, ref lastBar, ref pc,
                stabgruppe.Dmsr(), (ushort)stabgruppe.Stabanzahl, -1, stabgruppe.Manzuf());
            var orientierungsmatrix = ((Melmeren.Trapez)stgssc).Orientierungsmatrix();
            StabgruppeMgr.SetToolTip(Stabgruppe.Create(doc, stgssc, stabgruppe.Layer, stabgruppenLinienstaerke,
                stabgruppe.ElemLfdNr(), SharedVDraw.ObnoRioExts.ToMatrix(ref orientierungsmatrix)));

            // The mirrored copy is deleted only after its replacement has been created with the
            // same layer and element number.
            stabgruppe.Deleted = true;
        }
        doc.Redraw(true);
        return true;
    }

    /// <summary>
    /// Rotates the user's selection interactively; an empty or cancelled selection does nothing,
    /// and the selection is disposed on return.
    /// </summary>
    public static bool DoRotate(vdDocument doc)
    {
        using var sel = doc.GetBenutzerauswahlen(SprachenMgr.WaehlenSieDieObjekte);
        if (sel == null) return true;
        if (sel.Count == 0) return true;
        doc.CommandAction.CmdRotate(sel, "USER", "USER", "USER");
        return true;
    }

    /// <summary>
    /// Sets the block visibility button from the BAMBlock layer of the current Lage: pressed while
    /// the layer is not frozen.
    /// </summary>
    public static void TeppichbewehrungsblockSichtbarkeitstasteUmschalten()
    {
        var teppichbewehrungsblock = LayerMgr.Get(Bamlayerkenner.BAMBlock, LagenMgr.Lage());
        if (teppichbewehrungsblock == null) return;
        var cd = Gl.MdiParent.TeppichbewehrungsblockSichtbarkeitsschalter;
        bool on = !teppichbewehrungsblock.Frozen;
        ParentMDI.SetzeTastenstatus(cd, on, Melmeren.Schaltzustand.Ein);
    }
    public static void TeppichbewehrungsblockSichtbarkeitsschalter_Clicked()
    {
        if (!Gl.MdiParent.TeppichbewehrungsblockSichtbarkeitsschalter.Enabled) return;
        var doc = Gl.Doc();
        var l = LagenMgr.Lage();
        var teppichbewehrungsblock = LayerMgr.Get(Bamlayerkenner.BAMBlock, l);
        var error = LayerMgr.Get(Bamlayerkenner.Error, l);
        if (teppichbewehrungsblock == null) return;
        // on is true when the layer is currently visible, so the click freezes a visible layer and
        // thaws a frozen one.
        bool on = !teppichbewehrungsblock.Frozen;
        teppichbewehrungsblock.Frozen = on;
        // Without an Error layer for this Lage, the block layer is assigned a second time, so the
        // Error layer otherwise follows the block layer's state.
        error ??= teppichbewehrungsblock;
        error.Frozen = on;

        TeppichbewehrungsblockSichtbarkeitstasteUmschalten();
        doc.Redraw(true);
    }
    /// <summary>
    /// Toggles hatch display for the whole document and highlights the Fill button while hatches
    /// are shown. RegenAll follows the redraw so that entities are regenerated with the new
    /// setting.
    /// </summary>
    public static void SchraffursichtbarkeitUmschalten()
    {
        if (!Gl.MdiParent.Fill.Enabled) return;
        var doc = Gl.Doc();
        doc.GlobalRenderProperties.ShowHatches = !doc.GlobalRenderProperties.ShowHatches;
        doc.Redraw(true);
        doc.CommandAction.RegenAll();
        var on = doc.GlobalRenderProperties.ShowHatches;
        Gl.MdiParent.Fill.BackColor = on ? ParentMDI.TastenfunktionAktivstatusFarbe : Gl.MdiParent.BackColor;
    }
    public static void OrthoClicked()
    {
        if (!Gl.MdiParent.ortho.Enabled) return;
        var doc = Gl.Doc();
        doc.OrthoMode = !doc.OrthoMode;
        ParentMDI.SetzeTastenstatus(Gl.MdiParent.ortho, doc.OrthoMode, Melmeren.Schaltzustand.Ein);
    }

    /// <summary>
    /// Applies a button state: the function flag becomes the ortho mode, and Betaetigbar decides
    /// whether the button stays enabled.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void SetOrthoMode(Melmeren.Tastenstatus ziel)
    {
        SetOrthoMode(ziel.HinterlegteFunktionAktiv, ziel.Betaetigbar);
    }
    public static void SetOrthoMode(bool on, bool enablebutton = true)
    {
        var doc = Gl.Doc();
        // Without an open document nothing changes, including the button.
        if (doc == null) return;
        doc.OrthoMode = on;
        ParentMDI.SetzeTastenstatus(Gl.MdiParent.ortho, doc.OrthoMode, enablebutton ? Melmeren.Schaltzustand.Ein : Melmeren.Schaltzustand.Aus);
    }
    /// <summary>
    /// Applies a snap mode to the active document and updates the toolbar checkboxes for the off
    /// state and for the one paired combination.
    /// </summary>
    public static void SetOsMode(OsnapMode osm)
    {
        var doc = Gl.Doc();
        if (doc == null) return;
        doc.OsnapModePreserve = true;
        doc.osnapMode = osm;
        if (doc.osnapMode == OsnapDeaktiviert)
            Gl.MdiParent.SetzeObjektfangshakenstatusAus();
        // nearest is false only for mode 0 and the off state, so inside the paired branch it is
        // always true.
        bool nearest = doc.osnapMode != 0 && doc.osnapMode != OsnapDeaktiviert;
        if (doc.osnapMode == (OsnapHauptmodus | OsnapZusatzmodus))
        {
            Gl.MdiParent.SetOsmodeCheck(OsnapHauptmodus, nearest);
            Gl.MdiParent.SetOsmodeCheck(OsnapZusatzmodus, nearest);
        }
        doc.OsnapModePreserve = true;
    }
    /// <summary>
    /// Builds the snap mode from the marks in OSnapMgr.SnapModes. The document is first set to the
    /// off state, which stays in place if the all/none click has neither entry marked.
    /// </summary>
    public static void OsnapClicked(vdDocument doc = null, bool allOrNoneClicked = false)
    {
        doc ??= Gl.Doc();
        doc.osnapMode = OsnapDeaktiviert;

        if (allOrNoneClicked)
        {
            if (OSnapMgr.SnapModes[OSnapMgr.IndexAll].Item2)
            {
                SetOsMode(OsnapAlleModi);
                return;
            }
            else if (OSnapMgr.SnapModes[OSnapMgr.IndexNone].Item2)
            {
                SetOsMode(default);
            }
            return;
        }

        var modenone = true;

        OsnapMode mode = default;
        // Marked entries are ORed together, skipping the off state and zero. Example: two marked
        // modes with values 1 and 64 give 65. No marked modes give mode 0 instead of the off
        // state.
        foreach ((var osm, var mark) in OSnapMgr.SnapModes)
        {
            if (osm != OsnapDeaktiviert &&
                (uint)osm != 0 &&
                mark)
            {
                mode |= osm;
                modenone = false;
            }
        }
        SetOsMode(modenone ? default : mode);
    }

    /// <summary>
    /// Compares every ordered pair of polylines, so each pair is tested in both directions. It
    /// returns false at the first intersection, or when distance checking is on, at the first pair
    /// that is too close. Messages are shown unless silent.
    /// </summary>
    public static bool DoCheckIntersectionAndDist(vdEntities plis, bool checkdist, bool silent)
    {
        for (int j = 0; j < plis.Count; j++)
        {
            vdPolyline poliCrossTarg = plis[j] as vdPolyline;

            for (int i = 0; i < plis.Count; i++)
            {
                if (i != j)
                {
                    vdPolyline poliCrossSource = plis[i] as vdPolyline;

                    if (poliCrossSource.IsInterSecting(poliCrossTarg, !silent))
                    {
                        return false;
                    }
                    if (checkdist)
                        if (!poliCrossSource.IsFarEnoughFrom(poliCrossTarg, !silent))
                        {
                            return false;
                        }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Returns false at the first polyline that is not orthogonal; an empty collection passes.
    /// </summary>
    public static bool DoCheck90Deg(vdEntities plis, bool silent)
    {
        foreach (vdPolyline polly in plis)
            if (!polly.IsOrthogonal(!silent))
                return false;
        return true;
    }

    /// <summary>
    /// Checks each outline family in order: outer outline, then normal holes, then overroll holes.
    /// It stops at the first failure, and the error texts are not used here.
    /// </summary>
    public static bool CheckUmriss(List<vdBamPolyfamilie> vdPolylinien, bool stummBeimFehler, Bamlayerkenner phase,
      Melmeren.LageDE lage)
    {
        if (vdPolylinien.Count == 0)
        {
            if (!stummBeimFehler)
            {
                Meldungsbox.UmrissCheckBerichten(phase, lage, Melmeren.BamSprache.Uebersetzung(200, "Kein Objekt gezeichnet!"));
                // For an empty BewF phase, the last problem-free stage of the current Lage is
                // recorded as well, but only when messages are enabled.
                if (phase == Bamlayerkenner.BewF)
                    Gl.SetzeZuletztProblemfreieStufe(LagenMgr.Lage(), VDrawModellbereich.Baumknotenfolge.Grundriss, VDrawModellbereich.Baumknotenfolge.Production, true);
            }
            return false;
        }
        foreach (vdBamPolyfamilie item in vdPolylinien)
        {
            string errortext;
            if (!item.Aussenumriss.CheckUmriss(stummBeimFehler, out errortext, phase, lage))
                return false;
            foreach (vdPolyline loch in item.Normalloecher)
                if (!loch.CheckUmriss(stummBeimFehler, out errortext, phase, lage))
                    return false;
            foreach (vdPolyline ueberrollan in item.Ueberrollloecher)
                if (!ueberrollan.CheckUmriss(stummBeimFehler, out errortext, phase, lage))
                    return false;
        }
        return true;
    }

    /// <summary>
    /// Runs the outline checks for the current phase and Lage and saves the drawing whatever the
    /// result.
    /// </summary>
    public static bool DoCheckMain(vdDocument doc)
    {
        HelperModeOff();
        var strbamlayerkenne = (Bamlayerkenner)LayerMgr.Bamtecphasename();
        var lage = LagenMgr.Lage();
        if (strbamlayerkenne == Bamlayerkenner.BewF)
        {
            // BewF outlines are generated before checking when the component copies this Lage, so
            // the checks see the generated outlines.
            if (Gl.AktuellesBauteil.LageKopieren[lage])
                BewFUmrGenerieren(doc);
        }
        if (!UmrissChecksOK(strbamlayerkenne, lage).IsFehlerhaft())
        {
            if (strbamlayerkenne == Bamlayerkenner.NGB || strbamlayerkenne == Bamlayerkenner.BewF)
            {
                // Bar fields are synchronised and drawn only in the NGB and BewF phases, and only
                // when the checks found no faults.
                StabfelderSynchronisieren_Zeichnen(eReactor.eUserCMD_Check, doc, false);
            }
            doc.Redraw(true);
        }
        Sicherungsmgr.Dateispeichernunter(bauteilordnerpfad: null, "CADFile.vdcl");
        return true;
    }

    /// <summary>
    /// Hatches the polylines of an outline. With an outer colour, the biggest polyline gets that
    /// colour and is left out of inner hatching. Without one, the biggest is still left out unless
    /// isNGB is set. isUberrollLoch puts the inner colour on the biggest polyline too.
    /// </summary>
    internal static void UpdateHatch(bool doit, vdEntities plis, bool success,
        System.Drawing.Color clrFillingInner, bool isUberrollLoch = false, System.Drawing.Color? clrFillingOuther = null, bool isNGB = false)
    {
        if (!doit || plis.Count == 0) return;
        vdPolyline polyBig = null;
        // The biggest polyline is only looked up when it is needed, so in NGB mode without an
        // outer colour polyBig stays null and every polyline gets the inner colour.
        if (clrFillingOuther is { } clrFillingOuther_)
        {
            polyBig = plis.BiggestPolyline();
            polyBig.Hatch(clrFillingOuther_, success);
            polyBig.Update();
        }
        else if (!isNGB)
        {
            polyBig = plis.BiggestPolyline();
        }

        foreach (vdPolyline poly in plis)
        {
            if (poly != polyBig || isUberrollLoch)
            {
                poly.Hatch(clrFillingInner, success);
                poly.Update();
            }
        }

    }
}
