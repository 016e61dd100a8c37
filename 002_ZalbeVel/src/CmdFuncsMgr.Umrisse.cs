/*
 * These members handle the outline polylines of a CAD document: they check them by phase and layer
 * position, switch their hatch fills, and set draw order so that holes are sent back before the
 * outlines that contain them. UmrissChecksOK is the main path. It resolves the phase, collects
 * outline families through Umrissfamilien, validates them with CheckUmriss, reports the result,
 * and then optionally calls the list-based UpdateHatch before one of the UmrisseSequenzieren
 * overloads. The remaining commands cover undo, converting objects, repeated copying, visibility
 * of overrollable holes, and opening a component in the CAD view.
 */
namespace ZalbeVel {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml.Serialization;
    using Melmeren;
    using EntityCollections;
    using Microsoft.CodeAnalysis;
    using Microsoft.Extensions.Primitives;
    using SharedVDraw;
    using static VDrawModellbereich;
    using MiviTro.Geometry;
    using MiviTro.Professional.vdCollections;
    using MiviTro.Professional.vdFigures;
    using MiviTro.Professional.vdObjects;
    using MiviTro.Professional.vdPrimaries;
    using MiviTro.Professional.vdSelections;
    using MiviTro.Serialize;
    internal partial class CmdFuncsMgr {

        /// <summary>
        /// Schraffiert die Polylinien der Auswahl; der größte Umriss bekommt ggf. die Außenfarbe.
        /// </summary>
        internal static void UpdateHatch(bool doit, vdSelection plis, bool success, in Color clrFillingInner, bool isUberrollLoch = false, in Color? clrFillingOuther = null, bool isNGB = false) {
            // When the caller passes false, nothing is hatched or updated.
            if (doit == false) {
                return;
            }
            // An empty selection has no biggest polyline, so the method returns before
            // BiggestPolyline could be asked for one.
            if (plis.Count == 0) {
                return;
            }

            // der umfänglichste polyline ist außen
            vdPolyline ouTherPolyline = null;

            // The ?? fallback can never apply inside this branch, because HasValue is already true
            // and the given outer colour is used.
            if (clrFillingOuther.HasValue) {
                // clrFillingOuther.HasValue bedeutet immer Schraffur aussenumriss
                ouTherPolyline = plis.BiggestPolyline();
                ouTherPolyline.Hatch(clrFillingOuther ?? BamFarben.Betonumrissfuellung, success);
                ouTherPolyline.Update();
            }
            else if (isNGB == false) {
                // With no outer colour and not NGB, the biggest polyline is still looked up, but
                // only so the loop can skip it and leave it without inner hatching; for NGB it
                // stays null and every polyline gets the inner colour.
                ouTherPolyline = plis.BiggestPolyline();
            }

            foreach (vdPolyline poly in plis) {
                // When isUberrollLoch is true, nothing is skipped, so with an outer colour the
                // biggest polyline is hatched twice: first with the outer colour, then with the
                // inner colour, which is the one left by the last call.
                if (poly == ouTherPolyline && isUberrollLoch==false) {
                    continue; // der Umfänglichste wird nicht mit der Innenfarbe schraffiert
                }
                else {
                    poly.Hatch(clrFillingInner, success);
                    poly.Update();
                }
            }
        }

        /// <summary>
        /// Schaltet die Schraffur der Außenumrisse und Löcher aller Polyfamilien mit den jeweiligen Farben um.
        /// </summary>
        internal static void UpdateHatch(List<vdBamPolyfamilie> polyfamilien, Schaltzustand fill, Color aussenumrissFarbe, Color normalLochFarbe, Color ueberrollLochFarbe) {
            // An empty list returns before any colour conversion.
            if (polyfamilien.Count == 0) {
                return;
            }

            // The local function captures fill, so every outline and hole in this call is switched
            // to the same on/off state, and each polyline is updated right after its switch.
            void SchraffurAktualisieren(vdPolyline Innerpli, vdColor color) {
                Innerpli.SchraffurUmschalten(color, fill);
                Innerpli.Update();
            }
            // Each colour is converted to vdColor once and reused for all families.
            vdColor aussenumrissFarbe__ = aussenumrissFarbe.TOvdColor() ;
            vdColor normalLochFarbe__ = normalLochFarbe.TOvdColor();
            vdColor ueberrollLochFarbe__ = ueberrollLochFarbe.TOvdColor();
            // Within each family the outer outline comes first, then the normal holes, then the
            // overrollable holes, each group with its own colour.
            foreach (vdBamPolyfamilie polyFam in polyfamilien) {
                SchraffurAktualisieren(polyFam.Aussenumriss, aussenumrissFarbe__);
                foreach (vdPolyline loch in polyFam.Normalloecher) {
                    SchraffurAktualisieren(loch, normalLochFarbe__);
                }
                foreach (vdPolyline loch in polyFam.Ueberrollloecher) {
                    SchraffurAktualisieren(loch, ueberrollLochFarbe__);
                }
            }
        }

        /// <summary>
        /// Schickt alle Objekte nach hinten, die größte Polyline (falls ein äußerer Umriss existiert) zuletzt.
        /// </summary>
        static void UpdateDrawOrder_SendBack(vdDocument doc, vdEntities ents, bool hasOuterContainer) {
            // The biggest polyline's position is looked up only when hasOuterContainer is true;
            // otherwise -1 matches no index, so every entity is sent back in list order.
            int biggestpos = hasOuterContainer ? ents.GetObjectRealPosition(ents.BiggestPolyline()) : -1;
            for (int index = 0; index < ents.Count; ++index) {
                // Skipping the biggest here means it is sent back exactly once, after all the
                // others. For example, with four entities and the biggest at index 2, the order is
                // 0, 1, 3 and then 2.
                if (index != biggestpos) {
                    doc.ZeichnungsreihenfolgeNachHinten(ents[index]);
                }
            }
            if (biggestpos > -1) {
                doc.ZeichnungsreihenfolgeNachHinten(ents[biggestpos]);
            }
        }

        /// <summary>
        /// The holes of every family are sent back first and all outer outlines after them, so no
        /// outer outline is sent back before any hole.
        /// </summary>
        static void UmrisseSequenzieren(vdDocument doc, List<vdBamPolyfamilie> polyfamilien) {
            // The document's modified flag is saved so that reordering alone does not mark an
            // unmodified document as changed; an already modified document stays modified.
            bool wasModified = doc.IsModified;
            foreach (vdBamPolyfamilie bFamilie in polyfamilien) {
                foreach (vdPolyline loch in bFamilie.GetLochEnumerator()) {
                    doc.ZeichnungsreihenfolgeNachHinten(loch);
                }
            }

            foreach (vdBamPolyfamilie bFamilie in polyfamilien) {
                doc.ZeichnungsreihenfolgeNachHinten(bFamilie.Aussenumriss);
            }

            if (wasModified == false) {
                doc.IsModified = false;
            }
        }

        /// <summary>
        /// The method fetches all contour groups itself instead of working from polyline families.
        /// </summary>
        [Obsolete]
        static void UpdateDrawOrder(vdDocument doc, vdSelection grundriss = null) {
            // The flag is true only when the selection is fetched here rather than passed in. It
            // marks ownership, so only a self-fetched selection is disposed at the end and a
            // caller's selection is left alone.
            bool grundrissUebergeben = false;
            if (grundriss == null) {
                grundriss = doc.GetContours(Bamlayerkenner.Grundriss, LageDE.UNBESTIMMT, false);
                grundrissUebergeben = true;
            }

            // The biggest ground-plan polyline is held back and sent back last, after the other
            // contour groups; the check at 164 guards the case where no index was found.
            int pos = grundriss.GetObjectIndex(grundriss.BiggestPolyline());
            for (int index = 0; index < grundriss.Count; ++index) {
                if (index != pos) {
                    doc.ZeichnungsreihenfolgeNachHinten(grundriss[index]);
                }
            }

            // The loop covers LageDE values from VO up to but not including GGF, so it depends on
            // the enum's numeric order.
            for (int ilage = (int)LageDE.VO; ilage < (int)LageDE.GGF; ++ilage) {
                using (vdSelection ueberrollloecher = doc.GetUeberrollbareloecher((LageDE)ilage)) {
                    for (int loch = 0; loch < ueberrollloecher.Count; ++loch) {
                        doc.ZeichnungsreihenfolgeNachHinten(ueberrollloecher[loch]);
                    }
                }
            }

            using (vdSelection innerFFloters = new vdSelection()) {
                for (int ilage = (int)LageDE.VO; ilage < (int)LageDE.GGF; ++ilage) {
                    vdSelection bewF = doc.GetContours(Bamlayerkenner.BewF, (LageDE)ilage, false);
                    if (bewF.Count >= 1) {
                        // The biggest BewF contour of each position is collected in innerFFloters
                        // and held back, while the others of that position are sent back at once.
                        int bewfisbigButohne_6_5_2006 = bewF.GetObjectIndex(bewF.BiggestPolyline());
                        innerFFloters.Add(bewF[bewfisbigButohne_6_5_2006]);
                        for (int i = 0; i < bewF.Count; ++i) {
                            if (i != bewfisbigButohne_6_5_2006) {
                                doc.ZeichnungsreihenfolgeNachHinten(bewF[i]);
                            }
                        }
                    }
                }

                // All NGB contours of every position are sent back after the non-biggest BewF
                // contours.
                for (int ilage = (int)LageDE.VO; ilage < (int)LageDE.GGF; ++ilage) {
                    vdSelection ngb = doc.GetContours(Bamlayerkenner.NGB, (LageDE)ilage, false);
                    for (int i = 0; i < ngb.Count; ++i) {
                        doc.ZeichnungsreihenfolgeNachHinten(ngb[i]);
                    }
                }

                // Then the held-back biggest BewF contours are sent back, and finally the biggest
                // ground-plan polyline.
                foreach (vdFigure item in innerFFloters) {
                    doc.ZeichnungsreihenfolgeNachHinten(item);
                }
                if (pos > -1) {
                    doc.ZeichnungsreihenfolgeNachHinten(grundriss[pos]);
                }

                if (grundrissUebergeben) {
                    grundriss.Dispose();
                }
            }
        }

        /// <summary>
        /// The order is ground-plan holes, then BFU holes, then BFU outer outlines, and the
        /// ground-plan outer outlines last; the modified flag is kept as in the two-parameter
        /// overload.
        /// </summary>
        static void UmrisseSequenzieren(vdDocument doc, List<vdBamPolyfamilie> bfu, List<vdBamPolyfamilie> grundriss) {
            bool wasModified = doc.IsModified;
            foreach (vdBamPolyfamilie gr in grundriss) {
                doExtensions(gr.Normalloecher);
                doExtensions(gr.Ueberrollloecher);
            }

            foreach (vdBamPolyfamilie bFamilie in bfu) {
                doExtensions(bFamilie.Normalloecher);
                doExtensions(bFamilie.Ueberrollloecher);
            }

            foreach (vdBamPolyfamilie bFamilie in bfu) {
                doc.ZeichnungsreihenfolgeNachHinten(bFamilie.Aussenumriss);
            }
            foreach (vdBamPolyfamilie gr in grundriss) {
                doc.ZeichnungsreihenfolgeNachHinten(gr.Aussenumriss);
            }

            if (wasModified == false) {
                doc.IsModified = false;
            }

            // The local function is declared after its uses, which C# allows. It captures doc and
            // sends each polyline in the list back in list order.
            void doExtensions(List<vdPolyline> polys) {
                foreach (vdPolyline item in polys) {
                    doc.ZeichnungsreihenfolgeNachHinten(item);
                }
            }
        }

        /// <summary>
        /// Four checks run in a fixed order and stop at the first faulty one. Grundriss and DDB are
        /// always checked at UNBESTIMMT, while BewF and NGB use the given position.
        /// </summary>
        static bool UmrissChecksAllerPhasenOK(LageDE lage) {

            (bool stumm, bool schreibeXwerte, Bool useCheckExts) allecheckeinst = (false, false, Bool.True);
            // The settings tuple keeps error messages on (stumm false) but passes useCheckExts as
            // Bool.True, which suppresses the success message boxes of each single check.
            if (
                UmrissChecksOK(Bamlayerkenner.Grundriss, LageDE.UNBESTIMMT, allecheckeinst).IsFehlerhaft()
                )
            {
                return false;
            }

            if (
                UmrissChecksOK(Bamlayerkenner.DDB, LageDE.UNBESTIMMT, allecheckeinst).IsFehlerhaft()
                )
            {
                return false;
            }

            if (
               UmrissChecksOK(Bamlayerkenner.BewF, lage, allecheckeinst).IsFehlerhaft()
               )
            {
                return false;
            }

            if (
               UmrissChecksOK(Bamlayerkenner.NGB, lage, allecheckeinst).IsFehlerhaft()
               )
            {
                return false;
            }


            return true;

        }


        /// <summary>
        /// This overload runs the full check and discards the collected families.
        /// </summary>
        public static Angelegenheitstand UmrissChecksOK(Optional<Bamlayerkenner> phase = default(Optional<Bamlayerkenner>), LageDE lage = LageDE.UNBESTIMMT, (bool stumm, bool schreibeXwerte, Bool useCheckExts) stumm = default, bool handlehatch=false) {
            List<vdBamPolyfamilie> _ = null;
            return UmrissChecksOK(out _, phase, lage, stumm, handlehatch);
        }

        public static Angelegenheitstand UmrissChecksOK(out List<vdBamPolyfamilie> umrisse, Optional<Bamlayerkenner> _phase = default(Optional<Bamlayerkenner>), LageDE lage = LageDE.UNBESTIMMT, (bool stumm, bool schreibeXwerte, Bool useCheckExts) stumm = default, bool handlehatch = false) {

            // The warning appears only when the two counts differ and the check is not silent. The
            // message arguments are, in order, the plate count, the BFU count and the position
            // text.
            void UngleicheLochanzahlMelden(LageDE o, bool stummBeimFehler, string thema, int lochanzahlBFU, int lochanzahlPlatte) {
                if (lochanzahlBFU != lochanzahlPlatte && stummBeimFehler == false) {
                    Zeichenfolge[] melds = new Zeichenfolge[] { new Zeichenfolge(lochanzahlPlatte.ToString()), new Zeichenfolge(lochanzahlBFU.ToString()), new Zeichenfolge(LagenMgr.LageRichtString(o)) };
                    MsgBox.Warn(

                           SprachenMgr.Uebersetzung(231, string.Format("Es gibt {0} Löch(er) im Grundriß, jedoch {1} im Bewehrungsfeldumriß! {2}", melds[0], melds[1], melds[2]), false, melds)
                    , thema);
                }
            }

            vdDocument doc= Gl.Doc();
            // Without an explicit phase, the phase is taken from LayerMgr.Bamtecphasename.
            Bamlayerkenner phase = _phase.HasValue ? _phase.Value : (Bamlayerkenner)LayerMgr.Bamtecphasename();
            // The out list is set to an empty list before any early return, so callers never
            // receive null on the early exits, including the NGB path.
            umrisse = new List<vdBamPolyfamilie>(0);

            // Undefiniert is also what a passing check returns below, so callers cannot tell a
            // skipped phase from a successful one by the return value.
            if (LayerMgr.IsFuerUmriss(phase) == false) {
                return Angelegenheitstand.Undefiniert;
            }


            // NGB outlines go through their own routine, and umrisse stays empty in that case.
            if (phase == Bamlayerkenner.NGB) {
                return NGBUmrissePruefen(doc, lage, stumm, true);
            }


            List<(vdPolyline poly, Gemeinbereiche fuellNGBinGGF)> gleichgefuelleNGBs;
            umrisse = Umrissfamilien(lage, phase, doc, out gleichgefuelleNGBs);

            // Missing outlines are reported before any other check; stumm.stumm is passed along.
            if (umrisse.Count == 0) {
                return FehlendeUmrisseMelden(lage, phase, stumm.stumm);
            }
            // Only the first disallowed NGB entry is reported, even when several were found.
            if (gleichgefuelleNGBs.Count > 0) {
                return UnzulaessigenUmrissMelden(gleichgefuelleNGBs[0], lage, phase);
            }

            if (phase == Bamlayerkenner.Grundriss || phase == Bamlayerkenner.UeberrolLoch) {
                var s = doc.IsModified;


                // Both the Grundriss and the UeberrolLoch phases are validated with the Grundriss
                // rules.
                bool isvalidGrundriss = CheckUmriss(umrisse, stumm.stumm, Bamlayerkenner.Grundriss, lage);
                // The second argument is Bool.True only for the UeberrolLoch phase.
                BaumansichtMgr.GgfUpdateBetonumrissknotenordnungheitsfarbgebung_UndXprop(isvalidGrundriss, (phase == Bamlayerkenner.UeberrolLoch) ? Bool.True : Bool.False);

                // The success box appears only when useCheckExts is Bool.False;
                // UmrissChecksAllerPhasenOK and DoConvert pass Bool.True, so no box appears on
                // success there.
                if (isvalidGrundriss && stumm.useCheckExts == Bool.False) {
                    MsgBox.Inform(BamSprache.Uebersetzung(206, "Die Grundrisskontur und die Löcher sind in Ordnung!"),
                                                                BamSprache.Uebersetzung(1373, "Plattenumriss und Löcher"));
                }


                // The hatch is switched on for a valid outline and off for an invalid one, so the
                // fill shows the result.
                if (handlehatch) {
                    UpdateHatch(umrisse, isvalidGrundriss ? Schaltzustand.Ein : Schaltzustand.Aus, BamFarben.Betonumrissfuellung, BamFarben.Lochfuellung, BamFarben.Ueberrolllochfuellung);

                }
                UmrisseSequenzieren(doc, umrisse);

                return isvalidGrundriss ? Angelegenheitstand.Undefiniert : Angelegenheitstand.Fehlerhaft;
            }
            else if (phase == Bamlayerkenner.BewF) {
                bool isvalidBfu = CheckUmriss(umrisse, stumm.stumm, Bamlayerkenner.BewF, lage);
                // The reference families for the hole-count comparison are collected for phase
                // UeberrolLoch at UNBESTIMMT, and their NGB list is discarded.
                var doknochList = Umrissfamilien(LageDE.UNBESTIMMT, Bamlayerkenner.UeberrolLoch, doc, out _);
                // Hole counts are compared only when the BFU outline itself is valid. Normal and
                // overrollable holes are summed separately over all families; for example, BFU
                // families with 2 and 1 normal holes give 3, and a reference total of 4 triggers
                // the warning.
                if (isvalidBfu) {
                    string bedingungstitel = BamSprache.Uebersetzung(922, "Bewehrungsfeldumriss");
                    // lochanzahl des Bewehrungsfeldumrisses mit der des Grundrisses vergleichen
                    UngleicheLochanzahlMelden(lage, stumm.stumm, bedingungstitel,
                    
                        umrisse.SumBy(vdBamPolyfamilie.NormallochanzahlSelektor),
                        doknochList.SumBy(vdBamPolyfamilie.NormallochanzahlSelektor));

                    UngleicheLochanzahlMelden(lage,  stumm.stumm, bedingungstitel + " (" + BamSprache.Uebersetzung(1001, "Überrollbare Löcher") + ")",
                    
                        umrisse.SumBy(vdBamPolyfamilie.UeberolllochanzahlSelektor),
                        doknochList.SumBy(vdBamPolyfamilie.UeberolllochanzahlSelektor));
                    if (stumm.useCheckExts == Bool.False) {
                        MessageBox.Show(BamSprache.Uebersetzung(240, "Bewehrungsfeldumriss ist in Ordnung!"));
                    }
                    // The stage update is called only after a valid BFU outline, and only for this
                    // position.
                    Gl.SetzeZuletztProblemfreieStufe(lage, VDrawModellbereich.Baumknotenfolge.BewFU, VDrawModellbereich.Baumknotenfolge.Production, false);
                }

                if (handlehatch) {
                    UpdateHatch(umrisse, isvalidBfu ? Schaltzustand.Ein : Schaltzustand.Aus, BamFarben.BewFUmrissfuellung, BamFarben.Lochfuellung, BamFarben.Ueberrolllochfuellung);
                }
                // The reference families are ordered together with the BFU families, and their
                // outer outlines are sent back last.
                UmrisseSequenzieren(doc, umrisse, doknochList);
                return isvalidBfu ? Angelegenheitstand.Undefiniert : Angelegenheitstand.Fehlerhaft;
            }
            // Any other outline phase ends here after only the missing-outline and NGB checks,
            // with umrisse still holding the families found.
            return Angelegenheitstand.Undefiniert;
        }

        public static void Undo() {
            vdDocument doc = Gl.VD.VDctrl.ActiveDocument;
            // While a Line or PolyLine command is running, "u" is posted into that command as
            // text; otherwise the general undo command is started through PostExecute.
            if (Gl.VD.BefehlsnameImVorgangOhneCmd == "Line"
                || Gl.VD.BefehlsnameImVorgangOhneCmd == "PolyLine")
                {
                doc.PostCommandActionString(Gl.VD.VDctrl, "u");
            } else { 
                PostExecute("undo");
            } 
        }

        public static bool DoConvert(vdDocument doc) {


            // The method returns the result of this layer or pen-colour step, whatever the outline
            // check below yields.
            bool ok = doc.SetzeFigurenlayerBzwStiftfarbe(BamSprache.Uebersetzung(247,
                                "Wählen Sie die zu konvertierenden Objekte")
                                , false, null, null, false, "");


            // The check runs silently, with hatching handled, and the document is redrawn only
            // when the result is not faulty.
            if (UmrissChecksOK((Bamlayerkenner)LayerMgr.Bamtecphasename(), LagenMgr.Lage(), (true, true, useCheckExts: Bool.True), handlehatch: true).IsFehlerhaft()==false) {
                doc.Redraw(true);
            }
            return ok;
        }

        internal static bool MultipleCopy(vdDocument doc) {
            bool ok = true;
            doc.Prompt("Select Entities to copy: ");

            if (!doc.CommandAction.CmdSelect("USER")) {
                doc.Prompt("");
                return false;
            }

            // The copies use the previous selection set that the user selection step just filled;
            // an empty or missing set ends the command with false.
            vdSelection plis = doc.Selections.FindName("VDRAW_PREVIOUS_SELSET");
            if (plis == null || plis.Count < 1) {
                return false;
            }

            doc.Prompt("Copy from Point: ");
            gPoint baseP = doc.ActionUtility.getUserPoint() as gPoint;
            if (baseP == null) {
                doc.Prompt("");
                return false;
            }

            // CmdCopy is repeated until it fails. A failure on the very first copy returns false,
            // while a later failure ends the loop and returns true; for example, three placed
            // copies followed by a cancel return true with i equal to 3.
            int i = 0;
            while (ok) {
                ok = doc.CommandAction.CmdCopy(plis, baseP, "USER");
                if ((i == 0) & (!ok)) {
                    doc.Prompt("");
                    return false;
                }

                i++;
            }

            doc.Prompt("");
            return true;
        }


        /// <remarks>
        /// müßte man eigentlich nur beim Elementexport machen 
        /// und nur bei Deckel und Scheiben / 
        /// zumal die usp in Deckeln bzw BFe für Scheiben
        /// dann sichtbar sind.
        /// </remarks>
        public static void SetzeSichtbarkeitFuerUeberrollbareLoecherBei(Bamlayerkenner phase, Melmeren.Lage2CharsEN lage) {
            var doc = Gl.Doc();
            if (doc is null) {
                return;
            }
            // DDB contours are fetched with true as the last argument, and the using block
            // disposes the selection afterwards.
            using (vdSelection ueberrollbareLoecher = doc.GetContours(Bamlayerkenner.DDB, LageDE.UNBESTIMMT, true)) {
                if (ueberrollbareLoecher is null) {
                    return;
                }
                // When the phase belongs to a subordinate component node, every hole is made
                // visible; otherwise each hole follows its own boolean XProp named by the position
                // string.
                bool immerUeberrollbar = phase.IsFuerBauteilUntergeordnetKnoten();
                var lage_ = Melmeren.BamLage.ToStr(lage);
                foreach (vdPolyline loch in ueberrollbareLoecher) {
                    loch.visibility = (immerUeberrollbar || loch.GetXPropBool(lage_)) ? MiviTro.Professional.vdPrimaries.vdFigure.VisibilityEnum.Visible: MiviTro.Professional.vdPrimaries.vdFigure.VisibilityEnum.Invisible;
                }
            }

        }
        internal static void OpenCAD(Bamlayerkenner phase, Melmeren.Lage2CharsEN dir = Melmeren.Lage2CharsEN.UNBESTIMMT,bool neuesDocumentErstellen = false) {
            // The selected component node's Tag holds the path of its file; the method does
            // nothing when no node is found.
            TreeNode bauteilknoten = BaumansichtMgr.Bauteilknoten();
            if (bauteilknoten == null)
                return;

            var pfad_bt = bauteilknoten.Tag.ToString();
            // The busy window wrapper stays active for the whole opening sequence and is disposed
            // when the using block ends.
            using (new AnzeigefensterMehrwegwrapper(Gl.Besetztstatusfenster)) {

                // Item1 of the read result is the error code, and only FileNotFound aborts with a
                // message; other codes carry on.
                if (Gl.AktuellesBauteil.ReadFile(pfad_bt).Item1 == FileMgmtErrorCode.FileNotFound) {
                    MessageBox.Show(string.Format(
                        BamSprache.Uebersetzung(1158, $"Bauteildatei{pfad_bt} nicht gefunden! Bauteil wird vom Baum entfernt!"), false, new string[] { pfad_bt }));
                    return;
                }
                // For BewF and NGB, a fresh project is created and synced from BamGlo.Projekt, and
                // a missing BamGlo.Bauteil is created first.
                if (phase == Bamlayerkenner.BewF || phase == Bamlayerkenner.NGB) {
                    Gl.AktuellesProjekt = new Project(Control_.Null);
                    ObnoRio_.SyncData(Melmeren.BamGlo.Projekt, Gl.AktuellesProjekt);
                    if (Melmeren.BamGlo.Bauteil == null) {
                        Melmeren.BamGlo.Bauteil = new Melmeren.BamBauteil();
                    }
                    // Only when ObnoRio_.ReadFile returns false are the subclasses initialised and
                    // the component synced from the current component and project.
                    if (ObnoRio_.ReadFile(BamGlo.Bauteil) == false) {
                        Melmeren.BamGlo.Bauteil.InitializeSubClassesIfNull();
                        ObnoRio_.SyncDataOk(Melmeren.BamGlo.Bauteil, Gl.AktuellesBauteil, Gl.AktuellesProjekt);
                    }
                }

                vdDocument doc = CADDokumentVorbereiten(dir, phase, neuesDocumentErstellen);

                (ToolStripDropDownButton button, Tastenstatus clrBtn)[] buttons = {
                (Gl.MdiParent.ortho,Tastenstatus.Betaetigbarer(doc.OrthoMode)  )
                , (Gl.MdiParent.Fill, Tastenstatus.Betaetigbarer(doc.GlobalRenderProperties.ShowHatches))
               };

                ParentMDI.TastenhintergrundfarbenKontrollieren(default(Optional<Color>), buttons);

                VDrawModellbereich.SichtbarkeitstagsAnwenden(Gl.MdiParent.ModellbereichTools, phase);
                // Only in the Manual phase with noDimUpdate checked is the user asked, and only a
                // Yes answer unchecks it.
                if (phase == Bamlayerkenner.Manual) {
                    if (Gl.MdiParent.noDimUpdate.Checked) {
                        if (MsgBox.Ask(SprachenMgr.MaszliniennichtaktualisierenstatusDeaktivierenfrage, SprachenMgr.ManuelleNachbearbeitung, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
                            Gl.MdiParent.noDimUpdate.Checked = false;
                        };
                    }

                }
                // The visibility tags are applied to the second tool set as well, after the
                // optional Manual question.
                VDrawModellbereich.SichtbarkeitstagsAnwenden(Gl.MdiParent.ModellbereichToolset2, phase);
            }
        }

    }
}
