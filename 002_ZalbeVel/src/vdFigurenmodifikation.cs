/*
 * Routes an edit request for a picked drawing figure to the editor that fits it and reports the
 * outcome as Bool3states: True when the figure changed, Undef to stop, and Contra when a step did
 * not handle the figure so the next step may try. Modify may first swap in the polyline under the
 * mouse. SubModify then dispatches on the runtime type to the text editor, ModifyBlock,
 * ModifyPolyline or StabgruppeMgr. Only a Contra result reaches the frame fallback keyed on the
 * "Ty" property.
 */
using Melmeren;
using RebarGroup;
using SharedVDraw;
using System;
using System.Windows.Forms;
using MiviTro.Geometry;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;

namespace ZalbeVel
{
    [Anwendungskontext("22.12.2025 09:36 Bool3states: Beim Aufruf der modifizierenden Methode wird einer von drei Zuständen zurückgegeben:")]
    [Anwendungskontext("Contra- Das Objekt wurde zwar identifiziert, jedoch nicht modifiziert (z. B. weil der Benutzer die Änderung nicht bestätigt hat).")]
    [Anwendungskontext("Undef – Das Objekt konnte nicht eindeutig identifiziert werden.")]
    [Anwendungskontext("True  - Das Objekt wurde modifiziert.")]
    internal class vdFigurenmodifikation
    {
        /// <summary>
        /// No mouse position is passed, so a figure on the NGB phase layer always yields Undef
        /// through this overload.
        /// </summary>
        public static Bool3states Modify(vdFigure ent, bool interaktiveBandVerschiebung = false)
            => Modify(ent, null, interaktiveBandVerschiebung);

        public static Bool3states Modify(vdFigure ent,
            gPoint mousePos = null,
            bool interaktiveBandVerschiebung = false)
        {
            // Read from the figure as picked, before any swap below, so the fallback switch uses
            // the original figure's tag.
            string Ty = ent.GetXPropStr("Ty");
            // The span comparison is ordinal and case-sensitive, so only an exact match of the
            // phase name selects this branch.
            if
            (((string)Bamlayerkenner.NGB.StringValue).AsSpan().SequenceEqual(LayerMgr.Bamtecphasename(ent)))
            {
                if (Enum_.IsFehlerhaft(CmdFuncsMgr.UmrissChecksOK
                    ((Bamlayerkenner)LayerMgr.Bamtecphasename(), LagenMgr.Lage())) || mousePos == null)
                    return Bool3states.Undef; // Abbruch, wenn keine Änderung möglich und keine Angabe zur Annäherung
                else
                {
                    // The figure at the mouse position replaces ent only if it is a vdPolyline.
                    // Anything else leaves the picked figure in place.
                    vdFigure borderEnt = Gl.Doc().GetEntFromPoint(mousePos);
                    if (borderEnt is vdPolyline)
                        ent = borderEnt;
                }
            }

            // True and Undef return at once. Only Contra goes on to the frame fallback.
            Bool3states erg = SubModify(ent, interaktiveBandVerschiebung: interaktiveBandVerschiebung);
            if (erg != Bool3states.Contra) return erg;

            if (Ty == null) return Bool3states.Contra;
            switch (Ty)
            {
                case "FrameI":
                case "Frame":
                    if (new GenXdataDlg(ent).ShowDialog() == DialogResult.OK)
                        return Bool3states.True;
                    else
                        return Bool3states.Undef; // wenn Abbruch im Kontextfenster, soll ganz oben abgebrochen werden
                // Untagged or unknown types report Contra so the caller can try other handling.
                default:
                    return Bool3states.Contra;
            }
        }

        /// <summary>
        /// This method is public so it can be accessed via reflection in the IEntityExt.cs Klassenbibliothek (there is no other dependency necessary)
        /// </summary>
        /// <param name="pli"></param>
        /// <param name="ergebnisBeimFalscherArbeitsphase"></param>
        /// <returns></returns>
        public static Bool3states ModifyPolyline(vdPolyline pli,
           Bool3states ergebnisBeimFalscherArbeitsphase = Bool3states.Undef)
        {
            vdDocument doc_ = pli.Document;
            string layerName = pli.Layer.Name;
            // Everything below branches on this phase and on the layer's lock state.
            Bamlayerkenner BE = (Bamlayerkenner)LayerMgr.Bamtecphasename(pli);

            // Gesamtstoss-Übergreifungszeiger
            if (BE == Bamlayerkenner.SollSt || BE == Bamlayerkenner.TGR)
            {
                if (pli.Layer.Lock)
                {
                    MsgBox.Inform(SprachenMgr.InDieserPhaseIsDasObjektNichtAenderbar, BamSprache.Uebersetzung(176, "Sollstoß") + " | " + BamSprache.Uebersetzung(338, "Elementgrenze"));
                    // Returns the value chosen by the caller, Undef by default, rather than
                    // Contra, so the caller decides whether to stop.
                    return ergebnisBeimFalscherArbeitsphase;
                }
                else
                    return ModifySollstossUebergreifungszeiger(pli);
            }

            // nur fortsetzen, wenn (fast) vollständig geschlossen
            if (!pli.IsVollOrFastGeschlossen())
                return Bool3states.Undef;

            if (BE == Bamlayerkenner.NGB)
            {
                if (pli.Layer.Lock)
                {
                    Meldungsbox.InDieserPhaseKoennenSieNGBnichtAendern();
                    return ergebnisBeimFalscherArbeitsphase;
                }
                else
                    return NGBDlg.ModifyNGB(pli, layerName);
            }
            else if (pli.Layer.Lock)
            {
                MessageBox.Show(BamSprache.Uebersetzung(186, "In dieser Arbeitsphase können Sie das Loch nicht ändern!"));
                return ergebnisBeimFalscherArbeitsphase;
            }
            else if (BE == Bamlayerkenner.DDB)
            {
                if (new LochDlg(pli).ShowDialog() == DialogResult.OK && pli != null)
                {
                    pli.Loch_SetToolTip();
                    return Bool3states.True;
                }
                return Bool3states.Undef;
            }
            else if (BE == Bamlayerkenner.Grundriss)
            {
                // Same dialog as for DDB, with the checkbox shown and unchecked, so a conversion
                // needs an explicit tick.
                LochDlg lochDlg = new(pli)
                {
                    cBoxUberroll =
                    {
                        Text = BamSprache.Uebersetzung(1288, "Überrollbares Loch"),
                        Visible = true,
                        Checked = false
                    }
                };
                lochDlg.ShowDialog();
                if (lochDlg.DialogResult == DialogResult.OK && pli != null && lochDlg.cBoxUberroll.Checked)
                {
                    // 1) Etigkeit als DDB definieren
                    pli.SetXPropStr("Ty", Bamlayerkenner.DDB);
                    pli.SetXPropBool("UU", true);
                    pli.Layer = LayerMgr.Get(Bamlayerkenner.DDB);
                    // 2) Tooltext updaten
                    pli.Loch_SetToolTip();
                    doc_.Redraw(true);
                    return Bool3states.True;
                }
                // Confirming without the tick, or cancelling, yields Undef.
                return Bool3states.Undef;
            }
            else return Bool3states.Contra;
        }

        /// <summary>
        /// With handleUndo set, the reversal is bracketed by begin and end, so a single undo
        /// reverts it. Passing false leaves grouping to the caller; the only call here uses the
        /// default.
        /// </summary>
        private static Bool3states ModifySollstossUebergreifungszeiger(vdPolyline gesamtstosszug, bool handleUndo = true)
        {
            LageDE lageIndex = gesamtstosszug.LageIndex();
            vdDocument doc_ = gesamtstosszug.Document;
            gPoint[] pktAy = ObnoRio_.DefineGeom_Sollstoss(gesamtstosszug, (int)lageIndex, false);
            if (pktAy == null)
            {
                // When no geometry can be derived, the figure is flagged as deleted and the edit
                // ends with Undef.
                gesamtstosszug.Deleted = true;
                return Bool3states.Undef;
            }
            if (MsgBox.Ask($"{BamSprache.Uebersetzung(1831, "Übergreifungsrichtung umkehren")}?", BamSprache.Uebersetzung(176, "SollStoß"), MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                if (handleUndo)
                    doc_.CommandAction.Undo("begin");
                CmdFuncsMgr.SollstossUebergreifungsrichtungUmkehren(gesamtstosszug);
                if (handleUndo)
                    doc_.CommandAction.Undo("end");
                doc_.Redraw(true);
                return Bool3states.True;
            }
            return Bool3states.Undef;
        }

        /// <summary>
        /// The element test runs before the stamp-layer test. After ModifyTeppich,
        /// Sicherungsmgr.Dateispeichernunter is called whatever the result.
        /// </summary>
        public static Bool3states ModifyBlock(vdInsert ins, bool b = false)
        {
            // TEPPICH
            if (TeppichMgr.IsBamElement(ins))
            {
                Bool3states erg = TeppichMgr.ModifyTeppich(ins);
                Sicherungsmgr.Dateispeichernunter();
                return erg;
            }

            if (ins.Layer.Name == "MELMEREN_stamp")
            {
                // Stamp text can be edited only in the Prep phase. In any other phase the user is
                // informed and Undef ends the edit.
                if (Gl.AktuelleBamlayerphase != Bamlayerkenner.Prep)
                {
                    MsgBox.Inform(SprachenMgr.InDieserPhaseIsDasObjektNichtAenderbar, "Plan layout text");
                    return Bool3states.Undef;
                }
                else return
                        Logikstatus_.ToBool3states(WinformSteuerelementeMgr.ShowDialog(new Planlayouttexteditor(ins), DialogResult.None) == DialogResult.OK, Bool3states.Undef);
            }

            // Contra lets Modify fall back on the "Ty" property for frames.
            return Bool3states.Contra; // andere Blöcke (ungleich BamTeppich)
        }
        /// <summary>
        /// Type tests run in order and the first match wins. interaktiveBandVerschiebung reaches
        /// only ModifyBlock.
        /// </summary>
        internal static Bool3states SubModify(vdFigure ent, bool interaktiveBandVerschiebung = false)
        {
            if (ent is vdText textEnt)
            {
                // Cancel yields Undef. After OK the text is updated and the document redrawn so
                // the edit shows.
                if (new Planlayouttexteditor(textEnt).ShowDialog() != DialogResult.OK)
                    return Bool3states.Undef;
                textEnt.Update();
                textEnt.Document.Redraw(true);
                return Bool3states.True;
            }

            if (ent is vdInsert ins) return ModifyBlock(ins, interaktiveBandVerschiebung);

            if (ent is vdPolyline pli) return ModifyPolyline(pli);

            if (ent is Stabgruppe stabGr) return StabgruppeMgr.Modify(stabGr);

            return Bool3states.Contra;
        }
    }
}
