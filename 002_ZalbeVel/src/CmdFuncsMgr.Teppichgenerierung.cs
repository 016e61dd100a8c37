/*
 * Generates, copies, loads and draws the Teppich and NBB data of the current Lage, and keeps the
 * drawing, the layer-folder files and the shared `Melmeren.BamGlo.Bauteil` state in step.
 * `GenTeppiche` runs the full chain: checks, Stabfeldfamilien, sync, delete, write, Teppich
 * generation, dimensions, bar groups, redraw and CAD save. `ZwillingslagebewehrungKopieren` and
 * `VorhLagenbewehrungenLaden` fill the Lage from existing files instead of generating it.
 * `StabfelderSynchronisieren_Zeichnen` builds the bar fields from IFC data or from the drawing,
 * then draws and writes them. Each entry point creates `BamGlo.Bauteil` with `??=` before it is
 * used.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Melmeren;
using SharedVDraw;

namespace ZalbeVel
{
    partial class CmdFuncsMgr
    {
        /// <summary>
        /// Builds the NBB table block of `lage` from its Tabellenzeilen and always returns true.
        /// The insertion point is taken from an existing insert of the table block. When nothing
        /// was drawn or the block could not be redefined, the old table insert is erased.
        /// </summary>
        static bool AktualisiereTabelleNBB(MiviTro.Professional.vdObjects.vdDocument doc, Melmeren.LageDE lage)
        {
            bool imperial = doc.IsInImperialUnits();
            ushort massstab = Gl.AktuellesBauteil.Maszstabnenner(false);
            var (papier, papierfaktor) = PlanlayoutMgr.A4orEquiv(imperial);
            double spwidth = TableBuilder._1Tabellenspalte130_MM[0];
            // The raster is the reciprocal quotient of the first two paper sizes times the first
            // 130 mm column width. The TableBuilder below receives that value divided by 37.
            double rastermalls = (double)Melmeren.Itemsgruppen.QuotientReziproke(Melmeren.Itemsgruppen.Item1and2(papier.Papiermasze(false, 1))) * spwidth;

            using TableBuilder tb = new(doc, new(), rastermalls / 37, papier, massstab,
            Melmeren.Planlayout.LayoutmaszToModellmasz(180 * papierfaktor, massstab), LayerMgr.Get(Bamlayerkenner.BarGroupsAtable, lage, default), 0);

            int lageindex = (int)lage;
            // The table name list is indexed with `lageindex - 1`, so `lage` must be at least 1.
            // `NBB` further down is indexed with `lageindex` itself.
            string tabellenname_ = LagenMgr.EinzelBewehrungslagenTabellennamenNBB[lageindex - 1];
            tb.EinfuegeptAusVorhandenemInsert0Uebernehmen(tabellenname_, out var oldtabelle);

            tb.SetStyle("Mono");
            tb.SetzeSchriftgroesse(1.8);
            tb.SetHorAlign(MiviTro.Professional.Constants.VdConstHorJust.VdTextHorCenter);
            tb.SchreibortMarkieren();
            double twidth2 = 2 * tb.HorizontalerSpielabstand();
            var nbbLage = Melmeren.BamGlo.Bauteil.NBB[lageindex];
            // Starts at -1 so that no row length can match, and the first row always sets column
            // widths. After that, widths are only reset when the cell count changes from the
            // previous row.
            int pspan_length_merke = -1;
            for (int i_ = 0; i_ < nbbLage.Tabellenzeilen.Count; i_++)
            {
                string[] spzeile = nbbLage.Tabellenzeilen[i_];
                if (spzeile.Length != pspan_length_merke)
                {
                    // A one-cell row spans a single 130 mm column; any other cell count uses the
                    // six-column NBB layout.
                    if (spzeile.Length == 1)
                        tb.SetzeSpaltenbreiten(TableBuilder._1Tabellenspalte130_MM);
                    else
                        tb.SetzeSpaltenbreiten(TableBuilder._6TabellenspaltenNBB_MM);
                }
                MiviTro.Professional.vdFigures.vdText? spTxt = null;
                foreach (string stringWert in spzeile)
                {
                    MiviTro.Professional.vdFigures.vdText spText = tb.PutString(stringWert, false, -1);
                    // Keeps only the first text of the row, which is the only one rescaled below.
                    spTxt ??= spText;
                }

                // Single-cell rows wider than the total column width (plus a 0.001 tolerance) are
                // shrunk by height. The new height is height*(gspb - twidth2)/width. For example,
                // height 1.8, gspb 130, twidth2 4 and width 140 give 1.8*126/140 = 1.62.
                if (spzeile.Length == 1 && spTxt != null)
                {
                    if (spTxt.BoundingBox.Width > tb.GesamtSpaltenbreite().Identity(out float gspb) + 0.001)
                        spTxt.Height = spTxt.Height * (gspb - twidth2) / spTxt.BoundingBox.Width;
                }

                // Each row is closed with a new line, a frame of width spwidth and another new
                // line. The write position is then marked again so the next row starts below the
                // frame.
                tb.NeueZeile(-1, 1);
                tb.RahmenZeichnen(spwidth);
                tb.NeueZeile(-1, 1);
                tb.SchreibortMarkieren();
                pspan_length_merke = spzeile.Length;
            }
            // `RedefineBlock` runs only when the builder holds entities. The old insert is erased
            // when there was nothing to draw or the redefinition failed, falling back to a lookup
            // by block name if none was taken over above.
            if (!(tb.HasEntity() && tb.RedefineBlock(null)))
            {
                oldtabelle ??= doc.Blocks.FindName_(tabellenname_)?.Inserts().FirstOrDefault();
                if (oldtabelle != null) doc.CommandAction.CmdErase(oldtabelle);
            }
            return true;
        }


        /// <summary>
        /// Regenerates the Teppiche of the current Lage from its bar fields. Every early exit
        /// returns true, so callers cannot tell a stop from success.
        /// </summary>
        static bool GenTeppiche(MiviTro.Professional.vdObjects.vdDocument doc)
        {
            // A report error shows a message and returns TuEnde to stop. An empty Teppich list
            // only warns, with the generation message appended when present, and still returns 0,
            // so processing continues.
            Melmeren.Vorgangssteuerung Begebenheit_Melden_FortsetzungEntscheiden(Melmeren.UmrissCheckbericht bericht, string generierungsmeldung, List<Melmeren.BamTeppich> teppiche)
            {
                if (bericht.IsFehler())
                {
                    Melmeren.MsgBox.InformError(bericht.Text, "GenTeppiche " + Melmeren.BamSprache.Fehler_);
                    return Melmeren.Vorgangssteuerung.TuEnde;
                }
                if (teppiche.Count == 0)
                {
                    string t = Melmeren.BamSprache.Uebersetzung(1116, "Zerlegung lieferte kein Element.");
                    if (!Melmeren.String_.IsNullOrEmpty(generierungsmeldung)) t += Environment.NewLine + generierungsmeldung;
                    Melmeren.MsgBox.Warn(t);
                }
                return 0;
            }

            // Only acts when the Lage has Stabgruppen. In imperial documents each group is scaled
            // by the mm-to-inch factor, NBB entities are created on BarGroupsA for groups that are
            // not points, and the table is generated with the Lieferplan plan number.
            void NBBfertigen(Melmeren.LageDE lage, int iLage, bool imperial)
            {
                Melmeren.NichtBamBewEinerLage nbb = Melmeren.BamGlo.Bauteil.NBB[iLage];
                if (nbb.Stabgruppen.Count > 0)
                {
                    MiviTro.Professional.vdPrimaries.vdLayer l_ = LayerMgr.Get(Bamlayerkenner.BarGroupsA, lage);
                    foreach (var sg in nbb.Stabgruppen)
                    {
                        if (imperial) sg.Skalieren((Melmeren.MehrpraezisionsZahl<double, float>)Einheiten.FactorMmToIn);
                        if (!sg.IsPunkt())
                            StabgruppeMgr.NeueNBB(sg, l_);
                    }
                    nbb.Tabellengenerierung(Gl.AktuellesBauteil.Plannr(lage, Melmeren.BamBauplantyp.Lieferplan));
                }
            }

            Melmeren.LageDE lage = LagenMgr.Lage();
            int il = (int)lage;

            // A Lage marked for copying is filled from its twin instead of being generated.
            if (Gl.AktuellesBauteil.LageKopieren[il]) return ZwillingslagebewehrungKopieren(doc);
            if (!UmrissChecksAllerPhasenOK(lage)) return true;

            string ordner = Gl.AktuellesBauteil.Ordnerpfad();
            string einzelLagenOrdner = Path.Combine(ordner, LagenMgr.Ordnername(lage));

            // The component object is created on first use and re-read from its file, so the steps
            // below work on the stored state.
            Melmeren.BamGlo.Bauteil ??= new(ordner);
            Melmeren.BamGlo.Bauteil.ReadFile(Melmeren.Bool3states.TrueFalse);

            // A fresh Stabfeldfamilien replaces the stored one for this Lage. With zero bars the
            // method stops here, before any drawing objects are deleted.
            Melmeren.Stabfeldfamilien sff = Melmeren.BamGlo.Bauteil.Stabfelder[il] = new(il, einzelLagenOrdner);

            if (sff.GesamtStabanzahl() == 0)
            {
                Melmeren.MsgBox.Inform(SprachenMgr.StaebefeldGenLieferteKeinenStab(), "GenTeppiche");
                return true;
            }

            // A failed sync resets the last problem-free stage and stops, again before
            // `LoescheBewehrungsobjekte` touches the drawing.
            bool sync_ch = Synchronisieren(doc);

            if (!sync_ch)
            {
                Gl.SetzeZuletztProblemfreieStufe(lage,
                    VDrawModellbereich.Baumknotenfolge.NGB, VDrawModellbereich.Baumknotenfolge.Production);
                return true;
            }

            // For a Wand in an ETA Lage, prints translated text 1722 with the folder names of the
            // transverse direction and of this Lage.
            if (Gl.AktuellesBauteil.Typ == Melmeren.MelmerenArten.Wand && Melmeren.BamLage.IsETA(il))
            {
                doc.Print("{0}", Melmeren.BamSprache.Uebersetzung(1722,
                    new Melmeren.Zeichenfolge(Melmeren.BamLage.OrdnernameDeGr(Melmeren.BamLage.QuerRichtung(il))),
                    new Melmeren.Zeichenfolge(Melmeren.BamLage.OrdnernameDeGr(il))));
            }

            // Existing objects are removed first. The bar fields are then written into the Lage
            // folder, which is created when missing.
            LayerMgr.LoescheBewehrungsobjekte(lage, doc);
            byte einbauLageIndex = Gl.AktuellesBauteil.EinbauLageIndex(lage);

            Melmeren.SystempfadMgr.OrdnerexistenzSicherstellen(einzelLagenOrdner, true, out _);
            sff.Dateischreiben(einzelLagenOrdner, il, Gl.AktuellesBauteil.BewQuelle);
            Gl.MdiParent.BameInf.Text = "Element Gen.";
            // The crash-mode flag is cleared unless the MDI form is closing.
            if (!VdDocumentExts.mdiFrmClosing)
                VdDocumentExts.ImAbsturzmodus = false;

            Sicherungsmgr.SpeicherungBeiBedarfCAD(0, true);

            // A hole-check error stops the run before any Teppich is generated.
            var utzb = Melmeren.BamGlo.Bauteil.LoecherPruefen<Melmeren.Bewehrungsfeld>(il);
            if (utzb.IsFehler())
            {
                Melmeren.MsgBox.InformError(utzb.Text, "GenTeppiche " + Melmeren.BamSprache.Fehler_);
                return true;
            }

            // `||` short-circuits, so the local report function runs only when generation did not
            // already return TuEnde. `utzb` has passed the error check above, so an empty `tap`
            // leads to a warning and the run goes on.
            if (TeppicheGenerieren(il, sff, Gl.AktuellesBauteil.OffsetAufTeppichnummer[einbauLageIndex], out var tap, out var generierungsmeldung)
                    == Melmeren.Vorgangssteuerung.TuEnde
                || Begebenheit_Melden_FortsetzungEntscheiden(utzb, generierungsmeldung, tap)
                    == Melmeren.Vorgangssteuerung.TuEnde)
                return true;

            // Dimensions are created before the status text is cleared and the component file is
            // written.
            DimensionMgr.Generieren(lage, tap.AsSpan());

            Gl.MdiParent.BameInf.Text = "";
            Melmeren.BamGlo.Bauteil.WriteFile();

            TeppichMgr.LfdNrn.UndBezeichnungenAnLayer0XpropsSpeichern(lage, tap.AsSpan());
            bool imperial = doc.IsInImperialUnits();

            NBBfertigen(lage, il, imperial);
            // The bar-group layer is derived from the active layer's name rather than from `lage`.
            var l_bargroups = LayerMgr.Get(Bamlayerkenner.BarGroups, LagenMgr.Lage2CharsEN_AusLayernameSpan(doc.ActiveLayer.Name.AsSpan()), doc, true);

            foreach (Melmeren.BamTeppich teppich in tap)
                TeppichMgr.StabgruppenErstellen(teppich, imperial, l_bargroups);

            // Redraws with the machine file rewritten. The objects it reports back in `tozeichnen`
            // are handed to `TraverseVerwalten` after the CAD file is saved in the component
            // folder.
            RedrawOutputReinf(doc, lage, tap.AsSpan(), out var tozeichnen, machineDateiNeuSchreiben: true);

            Sicherungsmgr.Dateispeichernunter(ordner, "CADFile.vdcl");

            PlanlayoutMgr.TraverseVerwalten(lage, tozeichnen);
            return true;
        }

        /// <summary>
        /// Fills the current Lage from the files of its twin direction and always returns true.
        /// Unlike `GenTeppiche`, a failed sync only resets the stage and does not stop the copy.
        /// </summary>
        internal static bool ZwillingslagebewehrungKopieren(MiviTro.Professional.vdObjects.vdDocument doc, bool abschlusshinweissMelden = true)
        {
            Melmeren.LageDE lage = LagenMgr.Lage();
            if (!Synchronisieren(doc))
            {
                Gl.SetzeZuletztProblemfreieStufe(lage,
                    VDrawModellbereich.Baumknotenfolge.NGB, VDrawModellbereich.Baumknotenfolge.Production);
            }
            LayerMgr.LoescheBewehrungsobjekte(lage, doc);
            Sicherungsmgr.SpeicherungBeiBedarfCAD(0, true);

            string sourceOrdner = Gl.AktuellesBauteil.Lagenordnerpfad(lage);

            Melmeren.SystempfadMgr.OrdnerexistenzSicherstellen(sourceOrdner, true, out _);

            Melmeren.BamGlo.Bauteil ??= new(Gl.AktuellesBauteil.Ordnerpfad());
            Melmeren.BamGlo.Bauteil.ReadFile(Melmeren.Bool3states.UnknownTrueFalse);

            Melmeren.BamGlo.Bauteil.SyncDataOk(Gl.AktuellesBauteil, Gl.AktuellesProjekt, Melmeren.Bool.TrueB, true);

            int il = (int)lage;
            // The twin is chosen by `RichtungZwilling`; its folder supplies the Teppich files.
            Melmeren.LageDE ziellage = (Melmeren.LageDE)Melmeren.BamLage.RichtungZwilling(il);
            int zil = (int)ziellage;


            var files = new DirectoryInfo(Gl.AktuellesBauteil.Lagenordnerpfad(ziellage)).GetFiles(Melmeren.BamTeppich.DateiSuchmuster);

            // The NBB of this Lage is replaced by the one read from the twin's file path. Its
            // groups are drawn on BarGroupsA with xprop "E" set to 0, then written together with
            // the component file and table. All of this happens before the file-count check, so
            // the NBB copy is made even when there are no Teppich files.
            Melmeren.BamGlo.Bauteil.NBB[il] = new(zil, Melmeren.BamNBB.Dateipfad(zil, Melmeren.BamGlo.Bauteil.OrdnerPfad, Melmeren.BamGlo.Einsatzmgr.EingabeObnoRioVersion));
            var l_ = LayerMgr.Get(Bamlayerkenner.BarGroupsA, lage);
            foreach (var sg in Melmeren.BamGlo.Bauteil.NBB[(int)lage].Stabgruppen)
                XProperties.SetXPropInt(StabgruppeMgr.NeueNBB(sg, l_), "E", 0);

            Melmeren.BamGlo.Bauteil.NBB[il].Dateischreiben();
            Melmeren.BamGlo.Bauteil.WriteFile();

            Melmeren.BamGlo.Bauteil.NBB[il].Tabellengenerierung(Gl.AktuellesBauteil.Plannr(lage, Melmeren.BamBauplantyp.Lieferplan));

            string meldungsTitel = Melmeren.BamSprache.Uebersetzung(615, "Bewehrungslage kopieren");

            if (files.IsNullOrEmpty())
            {
                Melmeren.MsgBox.Inform(Melmeren.BamSprache.Uebersetzung(341, "Datenquelle der Bewehrung") + ": "
                    + SprachenMgr.EsGibtKeineElementeAusrufzeichen(), meldungsTitel
                );
                return true;
            }

            MiviTro.Professional.vdPrimaries.vdLayer zeroLayer = doc.Layer_0();
            string lp = LagenMgr.Lage2CharsEN_AusLayername();
            string lxp = lp + "I";

            // Layer 0 stores the Teppich count under the two-letter Lage key; `lxp` is the
            // per-Teppich key passed along.
            zeroLayer.SetXPropInt(lp, files.Length);

            Melmeren.BamTeppich[] Teppi = new Melmeren.BamTeppich[files.Length];
            for (int itep = 0; itep < files.Length; itep++)
            {
                Melmeren.BamTeppich tp = new(files[itep].FullName);

                TeppichMgr.LfdNrnUndBezeichnungenAnLayer0XpropsSpeichern(tp, itep, lp.AsSpan(), zeroLayer, lxp);

                // Each copied Teppich gets the opposite side designation. It is then written into
                // this Lage's folder with a newly generated designation.
                tp.LageSeitenBezDE = Melmeren.BamLage.GegenseiteVon(tp.LageSeitenBezDE);

                tp.Dateischreiben(ordnerpfad: sourceOrdner, bezeichnungGenerieren: true);

                Teppi[itep] = tp;
            }

            bool imperial = doc.IsInImperialUnits();

            // Bar groups are created here with the overload that takes no explicit layer.
            for (int itep = 0; itep < Teppi.Length; itep++)
                TeppichMgr.StabgruppenErstellen(Teppi[itep], imperial);

            RedrawOutputReinf(doc, lage, Teppi, false, false);

            // A null folder path is passed for saving the CAD file.
            Sicherungsmgr.Dateispeichernunter(bauteilordnerpfad: null, "CADFile.vdcl");

            if (abschlusshinweissMelden)
                Melmeren.MsgBox.Inform(SprachenMgr.ElementladenAbschlusshinweis(), meldungsTitel);
            return true;
        }

        /// <summary>
        /// Loads existing Teppich and NBB files of the current Lage without generating anything.
        /// Returns false when the folder is missing or holds nothing to load. The component data is
        /// synced and written before the emptiness check, so that happens even when false is
        /// returned.
        /// </summary>
        internal static bool VorhLagenbewehrungenLaden(MiviTro.Professional.vdObjects.vdDocument doc, bool abschlusshinweissMelden = true)
        {
            Melmeren.LageDE lage = LagenMgr.Lage();

            string meldungsTitel = Melmeren.BamSprache.Uebersetzung(1627, "Elemente aus vorhandenen Dateien laden");

            string sourceOrdner = Gl.AktuellesBauteil.Lagenordnerpfad(lage);
            if (!Directory.Exists(sourceOrdner))
            {
                Melmeren.MsgBox.Inform(sourceOrdner + " " + Melmeren.BamSprache.Uebersetzung(616, "nicht gefunden. Bitte Eingabe ändern!"), meldungsTitel);
                return false;
            }

            Melmeren.BamGlo.Bauteil ??= new(Gl.AktuellesBauteil.Ordnerpfad());
            Melmeren.BamGlo.Bauteil.SyncDataOk(Gl.AktuellesBauteil, Gl.AktuellesProjekt, Melmeren.Bool.TrueB, true);
            Melmeren.BamGlo.Bauteil.WriteFile();

            FileInfo[] files = Import.GetTeppichDateien(sourceOrdner);
            Melmeren.NichtBamBewEinerLage nbb = Import.LiesNBBewDateien(lage);

            if (files.IsNullOrEmpty() && Melmeren.CollectionExts.IsNullOrEmpty(nbb.Stabgruppen))
            {
                Melmeren.MsgBox.Inform(SprachenMgr.EsGibtKeineElementeAusrufzeichen(), "VorhLagenbewehrungenLaden");
                return false;
            }
            // The busy window is shown only after both early returns.
            Gl.Besetztstatusfenster.Anzeigen();

            LayerMgr.LoescheBewehrungsobjekte(lage, doc);

            Sicherungsmgr.SpeicherungBeiBedarfCAD(0, true);
            Melmeren.SystempfadMgr.OrdnerexistenzSicherstellen(sourceOrdner, false, out _);


            // The NBB read from file replaces the stored one even when it has no Stabgruppen;
            // drawing and the table follow only when there are groups.
            Melmeren.BamGlo.Bauteil.NBB[(int)lage] = nbb;
            var bg = nbb.Stabgruppen;
            if (bg.Count > 0)
            {
                MiviTro.Professional.vdPrimaries.vdLayer l_ = LayerMgr.Get(Bamlayerkenner.BarGroupsA, lage);

                foreach (var sg in bg)
                {
                    if (!sg.IsPunkt())
                    {
                        StabgruppeMgr.NeueNBB(sg, l_);
                    }
                }
                nbb.Tabellengenerierung(Gl.AktuellesBauteil.Plannr(lage, Melmeren.BamBauplantyp.Lieferplan));
            }


            bool imperial = doc.IsInImperialUnits();
            var l_aktlage_bargroups = LayerMgr.Get(Bamlayerkenner.BarGroups,
                LagenMgr.Lage2CharsEN_AusLayernameSpan(doc.ActiveLayer.Name.AsSpan()), doc, true);

            // alle Teppiche einlesen und zeichnen
            List<Melmeren.BamTeppich> teppichliste = new(files.Length);
            // Teppich files with zero Stabgruppen are skipped: they are neither drawn nor passed
            // to the redraw.
            for (int index = 0; index < files.Length; index++)
            {
                Melmeren.BamTeppich teppich = new(files[index].FullName);
                if (teppich.AnzahlStabgruppen != 0)
                {
                    teppichliste.Add(teppich);
                    TeppichMgr.StabgruppenErstellen(teppich, imperial, l_aktlage_bargroups);
                }
            }

            RedrawOutputReinf(doc, lage, teppichliste.AsSpan(), bamBlockLoeschen: false, machineDateiNeuSchreiben: false);

            Gl.Besetztstatusfenster.Verbergen();
            if (abschlusshinweissMelden)
                Melmeren.MsgBox.Inform(SprachenMgr.ElementladenAbschlusshinweis(), meldungsTitel);

            return true;
        }

        /// <summary>
        /// Runs the outline checks only in the NGB phase, writes the component file only when sync
        /// and drawing succeed, and always returns true.
        /// </summary>
        static bool StabfelderUpdaten(MiviTro.Professional.vdObjects.vdDocument doc)
        {
            if (StabfelderSynchronisieren_Zeichnen(eReactor.eUserDoMonoCommand, doc,
                    Gl.AktuelleBamlayerphase == Bamlayerkenner.NGB, true, true))
                Melmeren.BamGlo.Bauteil.WriteFile();

            return true;
        }

        /// <summary>
        /// Returns false for a Lage of none or all, for failed outline checks, or for a failed sync
        /// unless the reactor is `eUserDoMonoCommand`. Otherwise it returns `rtval`, which the
        /// drawing branch clears on a spacing error.
        /// </summary>
        public static bool StabfelderSynchronisieren_Zeichnen(
            eReactor react, MiviTro.Professional.vdObjects.vdDocument doc,
            bool doUmrissChecks, bool doBewFUcheck = true, bool warnIfZero = false)
        {
            bool rtval = true;

            Debug.Assert(null != doc);

            Melmeren.LageDE lage = LagenMgr.Lage();
            int il = (int)lage;
            if (Melmeren.BamLage.IsKeineOrAlle(lage)) return false;

            Bamlayerkenner bamlayerphase = (Bamlayerkenner)LayerMgr.Bamtecphasename();
            bool imperial = doc.IsInImperialUnits();

            if (doUmrissChecks)
                if (UmrissChecksOK(bamlayerphase, lage).IsFehlerhaft())
                    return false;

            // The extra BewF check runs only when the current phase is not BewF.
            if (doBewFUcheck)
                if (bamlayerphase != Bamlayerkenner.BewF
                    && UmrissChecksOK(Bamlayerkenner.BewF, lage).IsFehlerhaft())
                    return false;

            if (!Synchronisieren(doc) && react != eReactor.eUserDoMonoCommand)
                return false;

            string einzelLagenOrdner = Gl.AktuellesBauteil.Lagenordnerpfad(lage);
            bool ifcUv = false;
            Melmeren.Bool mirrored = Melmeren.Bool.FalseB;
            Melmeren.Stabfeldfamilien sff = new();

            // When the Lage is marked for copying, the IFC branch does nothing. `sff` then stays
            // the empty instance, and that empty instance is what is stored, drawn and written
            // below.
            if (Gl.AktuellesBauteil.BewQuelle.IsIFC())
            {
                if (!Gl.AktuellesBauteil.LageKopieren[il])
                {
                    ifcUv = true;
                    // The question is asked only when IFC loading was clicked; otherwise it counts
                    // as No. On Yes with IFC data present, the Stabfamilien of this direction and
                    // of the transverse direction are swapped.
                    if ((Gl.LoadIFC_Clicked ?
                                Melmeren.MsgBox.Ask(Melmeren.BamSprache.Uebersetzung(456, "Bewehrungslagen dieser Plattenseite tauschen?"),
                                Melmeren.BamSprache.Uebersetzung(1515, "IFC laden"), MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) : DialogResult.No)
                        == DialogResult.Yes && null != Gl.IfcDaten)
                    {
                        int drichtung = Melmeren.BamLage.QuerRichtung(il);
                        ZalreTix.Stabeisendaten ze = Gl.IfcDaten.Bewehrungen[drichtung].Eisen;
                        ZalreTix.Stabeisendaten aze = Gl.IfcDaten.Bewehrungen[il].Eisen;
                        var stf_ = Gl.IfcDaten.Bewehrungen[il].Eisen.Stabfamilien;
                        var dstf_ = Gl.IfcDaten.Bewehrungen[drichtung].Eisen.Stabfamilien;
                        ze.Stabfamilien = stf_;
                        aze.Stabfamilien = dstf_;
                    }
                    var bew = Gl.IfcDaten?.Bewehrungen[il];

                    // Missing IFC data or empty families end the method with `rtval`, still true
                    // here. Nothing is stored or drawn in that case.
                    if (null == bew 
                        || bew.Eisen.Stabfamilien.IsNullOrEmpty()
                       )
                        return rtval;

                    if (bew.Eisen.Stabfamilien.IsNullOrEmpty())
                    {
                        MessageBox.Show(SprachenMgr.IFCDatenDieserLageIsLeer());
                        return false;
                    }

                    // The IFC families are used directly and the Grundbew height is taken from the
                    // IFC data.
                    Melmeren.BamGlo.Bauteil.Hauptbewehrung = Melmeren.Bewehrungsquellen.IFCVorhanden;

                    Melmeren.BamGlo.Bauteil.Grundbew[il].Hoehe = bew.Grundbew.Hoehe;

                    sff.Stabfamilien = bew.Eisen.Stabfamilien;

                    Melmeren.SystempfadMgr.OrdnerexistenzSicherstellen(einzelLagenOrdner, false, out _);

                }
            }
            else
            {
                Melmeren.BamGlo.Bauteil.Hauptbewehrung = Melmeren.Bewehrungsquellen.MonolithischeBewehrungZeichnung;

                // In imperial documents the Grundbew is cloned before it is converted to mm, so
                // `Gl.AktuellesBauteil` keeps its own units. Otherwise both components share the
                // same object.
                Melmeren.BamLageGrundbewParams grob =
                    Melmeren.BamGlo.Bauteil.Grundbew[il]
                    = imperial ? Gl.AktuellesBauteil.Grundbew[il].Clone() : Gl.AktuellesBauteil.Grundbew[il];

                if (imperial)
                    grob.EinheitenUmrechnen((Melmeren.MehrpraezisionsZahl<double, float>)Einheiten.FactorInToMm);

                mirrored = Melmeren.Bool.TrueB;
                // Centering comes from the layer-0 xprop "stabfeldzentrieren", which defaults to
                // true. The flipped value of `mirrored` is passed.
                sff.Generieren(il, ((VdDocumentExts.Layer_0(doc).GetXPropBool("stabfeldzentrieren", true))), mirrored.Flipped(),false);

                int stabanzalt = sff.GesamtStabanzahl();
                Punke(il, sff);

                // Spacing in Y is validated only when `Punke` added bars. An error clears `rtval`,
                // but drawing and writing still continue.
                if (sff.GesamtStabanzahl() > stabanzalt)
                {
                    Melmeren.Aufgabenbericht aufgabenbericht = sff.ValidateAbstand(Melmeren.Hauptrichtung.Y, false);
                    rtval = !aufgabenbericht.IsFehler();
                    Melmeren.MsgBox.GgfMelden(aufgabenbericht, null);
                }
            }

            Melmeren.BamGlo.Bauteil.Stabfelder[il] = sff;

            if (warnIfZero && sff.Stabfamilienanzahl == 0)
                Melmeren.MsgBox.Warn(SprachenMgr.StaebefeldGenLieferteKeinenStab());

            // Existing vdLine objects on the Mono layer are removed, the bars are redrawn there,
            // and the layer is locked.
            MiviTro.Professional.vdPrimaries.vdLayer l_mono = LayerMgr.LoescheObjekte(Bamlayerkenner.Mono, lage, "vdLine");

            StabfelderZeichnen_Einzelncore(doc, il, sff, l_mono, imperial, ifcUv);

            l_mono.Lock = true;

            doc.Redraw(true);

            // Rounding happens only in the drawing branch. It runs after drawing and before
            // writing, so the file gets rounded coordinates while the drawing keeps the unrounded
            // ones.
            if (mirrored == Melmeren.Bool.TrueB)
                sff.StabkoordinatenRunden();

            sff.Dateischreiben(einzelLagenOrdner, il, Melmeren.BamGlo.Bauteil.Hauptbewehrung);
            return rtval;
        }

        /// <summary>
        /// Cuts in-place copies of the selection to the clipboard, leaving the originals. Inserts
        /// recognised as Bam elements are skipped, and a cancelled selection returns true.
        /// </summary>
        static bool DoClipCopy(MiviTro.Professional.vdObjects.vdDocument doc)
        {
            // in die Zwischablage
            MiviTro.Professional.vdCollections.vdSelection selectedEntities = doc.GetBenutzerauswahlen(SprachenMgr.WaehlenSieDieObjekte);
            if (null == selectedEntities) return true;

            // in 0, zurückführen und dort in die Zwischablage kopieren
            MiviTro.Professional.vdCollections.vdSelection selectedEntitiesinLayer0 = [];


            // Ensures layer "0" exists so that the copies can be moved onto it.
            MiviTro.Professional.vdPrimaries.vdLayer zeroLayer = LayerMgr.LayerexistenzSicherstellen(doc, "0",
                ((short)1, new Melmeren.ListBis2<Melmeren.Verarbeitungsart>(0)));

            foreach (MiviTro.Professional.vdPrimaries.vdFigure ent in selectedEntities)
            {
                if (ent is not MiviTro.Professional.vdFigures.vdInsert bam_item
                    || !TeppichMgr.IsBamElement(bam_item))
                {
                    MiviTro.Professional.vdCollections.vdSelection ss1 = [ent];

                    // A copy with zero displacement creates a duplicate in place, which
                    // `LastEntity` then returns.
                    doc.CommandAction.CmdCopy(ss1, new MiviTro.Geometry.gPoint(0, 0, 0), new MiviTro.Geometry.gPoint(0, 0, 0));

                    MiviTro.Professional.vdPrimaries.vdFigure lastEntity = doc.LastEntity();

                    Melmeren.LageDE lage = LagenMgr.Lage(ent);

                    string phase = LayerMgr.GetBamtecphasename(ent.Layer.Name);

                    // The copy records the source Lage and phase as xprops, since its own layer
                    // becomes "0".
                    lastEntity.SetXPropStr("Phase", phase);
                    lastEntity.SetXPropInt("Lage", (int)lage);

                    lastEntity.Layer = zeroLayer;

                    selectedEntitiesinLayer0.Add(lastEntity);
                }
            }

            // The result of the clipboard cut of the layer-0 copies is the result of the method.
            return doc.CommandAction.CmdClipCut(selectedEntitiesinLayer0);
        }
    }
}
