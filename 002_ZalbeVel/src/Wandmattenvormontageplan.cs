/*
 * Builds the pre-assembly plan for wall mats and plots it to PDF. Generieren and Drucken first
 * pass the same gate, Aufrufbereichspruefung, which checks the placement, the layer phase, the
 * component type and the XSI direction. Generieren clears the earlier plan objects, pairs the mats
 * of this placement with the mats of the cross placement, and calls ErstellePlan once for each
 * pair. Each call gets a page origin that moves down by one paper height. The helpers supply the
 * pieces of one page: the frame and plan header, the drawing area and scale, a block holding both
 * mats over a support timber, hook dimensions with a traverse at the shared centroid, dimension
 * lines split at projection points, and the note texts. The traverse block must already be in the
 * document, under TraverseBlockname, before TraverseEinfuegen inserts it by that name.
 */
using System;
using System.Collections.Generic;
using Melmeren;
using OneOf;
using SharedVDraw;

using MiviTro.Geometry;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;

using static Melmeren.Planlayout;

namespace ZalbeVel
{
    internal partial class Wandmattenvormontageplan
    {
        /// <summary>
        /// Name that TraverseEinfuegen inserts by. TraverseVorbereiten loads the block under this
        /// name when it is missing, and TraverseblockFuerLayer also loads it under this name before
        /// renaming it.
        /// </summary>
        const string TraverseBlockname = "Traverse-Hakenabstand1mBLK";

        internal const string Stammdateiname = "WallPre-assembly";
        const byte Unterlagholzvorsprungslaenge = 100;

        static string Planart => SprachenMgr.Vormontageplan;

        /// <summary>
        /// Builds a new value on every access: 120 by 200.
        /// </summary>
        internal static Abmessungen<double> Unterlagholzquerschnitt => new Abmessungen<double>(120, 200);

        /// <summary>
        /// Finds the mat-stop layer and the plan-layout layer for the placement and deletes the
        /// objects on both. It hands the two layers back so the caller draws the new plan onto the
        /// same layers it has just cleared.
        /// </summary>
        internal static void Loeschen(vdDocument doc, LageDE lage,
                                      out vdLayer layer, out vdLayer planlayoutlayer,
                                      TernaryNumSys auswaehlbarkeitschaltablauf_nurEinschalten1_Zurueckschalten2 = TernaryNumSys.T
            )
        {
            // One two-character English code for the placement is used to name both layers.
            var lage2 = BamLage.ToStr(BamLage.ToLage2CharsEN(lage)).AsSpan();

            layer = LayerMgr.Get(Bamlayerkenner.Wandmattenanschlag, doc, LayerMgr.Layername(Bamlayerkenner.Wandmattenanschlag, lage2), true);
            planlayoutlayer = LayerMgr.Wandmattenanschlagplanlayout(doc, lage2);

            // The selectability switch is passed straight on to the deletion. The default T is
            // used unless the caller gives another value.
            LayerMgr.LoescheObjekte(doc, auswaehlbarkeitschaltablauf_nurEinschalten1_Zurueckschalten2, null, planlayoutlayer, layer);
        }

        /// <summary>
        /// Gate shared by Generieren and Drucken. The out value is set before the first check, so
        /// callers get it even when the answer is to stop. It stops when there is no placement,
        /// when the current layer phase is not Overview, when the current component has no W flag,
        /// or when the placement is not XSI. Every case except the missing placement first shows a
        /// stop message.
        /// </summary>
        static Vorgangssteuerung Aufrufbereichspruefung(out Lagelayerkenner<LageDE> arbeitsbereich)
        {
            // Shows the "not editable in this phase" text and then a translated hint naming the
            // area the user should switch to.
            void FalschenBereichMelden(Zeichenfolge wechselziel)
            {
                MsgBox.Stop(SprachenMgr.InDieserPhaseIsDasObjektNichtAenderbar + Environment_.NewLine2
                            + BamSprache.Uebersetzung(1900, wechselziel), Planart);
            }

            var lage = LagenMgr.Lage();
            arbeitsbereich = new Lagelayerkenner<LageDE>(lage, BamLage.ToString(lage, Zeichenfolge.Empty), Gl.AktuelleBamlayerphase);

            // No placement means a silent stop, with no message.
            if (lage.IsNichts())
                return Vorgangssteuerung.mVorgangSofortBeenden;

            var gewuenschtesBamlayer = Bamlayerkenner.Overview;

            if (arbeitsbereich.Layer != gewuenschtesBamlayer)
            {
                // The hint names the Overview plan type as the place to switch to.
                FalschenBereichMelden(new Zeichenfolge(SprachenMgr.BamPlanartname(gewuenschtesBamlayer, "")));

                return Vorgangssteuerung.mVorgangSofortBeenden;
            }

            if (!Gl.AktuellesBauteil.Typ.HasFlag_(MelmerenArten.W))
            {
                // Message 1901 is filled with the translated word for a wall.
                MsgBox.Stop(BamSprache.Uebersetzung(1901, new Zeichenfolge(BamSprache.Uebersetzung(1071, "Wand"))), Planart);

                return Vorgangssteuerung.mVorgangSofortBeenden;
            }

            if (!BamLage.IsXSI(lage))
            {
                // The hint points the user to the reinforcement layer of the cross direction of
                // the current placement.
                FalschenBereichMelden(new Zeichenfolge(SprachenMgr.Bewehrungslage + " " + LagenMgr.Seite_leer_RichtStr(BamLage.ToLage2CharsEN(BamLage.QuerRichtung(lage)), MelmerenArten.W)));

                return Vorgangssteuerung.mVorgangSofortBeenden;
            }

            return Vorgangssteuerung.mVorgangFortführen;
        }

        /// <summary>
        /// Every path returns true, including the gate stop, the missing frame, template or mats,
        /// and a caught exception. Callers therefore cannot tell success from abort by the return
        /// value.
        /// </summary>
        internal static bool Generieren(vdDocument doc)
        {
            // Loads the traverse block from its file only when the document does not have it yet.
            // It then sets the block name to TraverseBlockname so that later inserts by name find
            // it.
            vdBlock TraverseVorbereiten(vdDocument @as)
            {
                var block = @as.Blocks.FindName(TraverseBlockname);

                if (block is null)
                {
                    block = VdDocumentExts.LoadBlock(@as, ErweiterungenBCL.ToZeichenfolge(PlanlayoutMgr.Traverse_Hakenabstand1mBlockdateipfad), TraverseBlockname);
                    block.Name = TraverseBlockname;
                }

                return block;
            }

            // The gate runs before the busy window opens, so this exit has nothing to hide.
            if (Aufrufbereichspruefung(out var arbeitsbereich) == Vorgangssteuerung.mVorgangSofortBeenden)
                return true;

            var imperial = doc.IsInImperialUnits();

            var lage = arbeitsbereich.Lage;
            // From here on, every exit hides the busy window again, the catch block included.
            Gl.Besetztstatusfenster.Anzeigen(null);

            try
            {
                var papier = Gl.AktuellesBauteil.ProduktionsplanpapierZEinh();
                Gl.AktuelleBauvorhabenSynchronisieren();

                // The bottom-right corner of the outer frame is the origin of the first page.
                // Without it nothing is drawn.
                var inspt = PlanlayoutMgr.AussenrahmenUntenrecht(doc, Gl.AktuellesBauteil.Papier.Item1, true);

                if (inspt == null)
                {
                    Gl.Besetztstatusfenster.Verbergen();

                    return true;
                }

                // The old objects are removed only after the origin is known. The layers it
                // returns receive the new pages.
                Loeschen(doc, lage, out var layer, out var planlayoutlayer);

                var layers = new Teppichgrafiklayer(layer);

                var layoutvorlage = PlanlayoutMgr.DateilesenA4(imperial, Bool.True);

                // Short-circuit: the traverse block is prepared only when the A4 layout template
                // has loaded. Both are required for any page.
                if (layoutvorlage == null || TraverseVorbereiten(doc) == null)
                {
                    Gl.Besetztstatusfenster.Verbergen();

                    return true;
                }

                var einbaurangNebenstelle_eigene = Gl.AktuellesBauteil.EinbauLageIndex(lage, out var einbaureihenfolgeziffer);
                // The cross placement's install-rank digit is derived from the own rank through
                // QuerRichtung and a byte cast. It is used only in the pair labels.
                var einbaurangstelle_Querlage = (byte)BamLage.QuerRichtung(einbaurangNebenstelle_eigene);

                ReadOnlySpan<BamTeppich> mattenpaare = TeppichMgr.GetTeppiche(lage).AsSpan();
                ReadOnlySpan<BamTeppich> querMattenpaare = TeppichMgr.GetTeppiche(BamLage.QuerRichtung(lage)).AsSpan();

                // Both placements need at least one mat. Otherwise no pair can be formed.
                if (mattenpaare.IsEmpty || querMattenpaare.IsEmpty)
                {
                    Gl.Besetztstatusfenster.Verbergen();

                    return true;
                }

                // For a placement that is not XSI, the own list and the cross list trade roles
                // before pairing.
                if (!BamLage.IsXSI(lage))
                    new RefTuple<ReadOnlySpan<BamTeppich>, ReadOnlySpan<BamTeppich>>(mattenpaare, querMattenpaare).Swapped().Deconstruct(out mattenpaare, out querMattenpaare);

                // Each entry gives an index into the stem list, an index into the cross list and
                // an assembly line. A null or empty result ends the run without pages.
                var mattenpaarkombis = BamMaszlinien.MontagepaareFuerWand(mattenpaare, querMattenpaare).AsReadOnlySpan();

                if (mattenpaarkombis.IsNullOrEmpty())
                {
                    Gl.Besetztstatusfenster.Verbergen();

                    return true;
                }

                // Page numbers start at 1 and rise by one for each pair.
                var seitePageNr = 1;

                foreach (var (indexStammteppich, indexQueTeppich, montagelinie) in mattenpaarkombis)
                {
                    var stammteppich = mattenpaare[(int)indexStammteppich];
                    var querteppich = querMattenpaare[(int)indexQueTeppich];

                    // The label is "stem label & cross label". Each side carries its own install
                    // rank and the shared sequence digit.
                    var teppichkombibezeichnung = $"{Teppichbezeichnung.LaufendeNrMitLagebez(stammteppich.LfdNr, einbaurangNebenstelle_eigene, einbaureihenfolgeziffer)} & {Teppichbezeichnung.LaufendeNrMitLagebez(querteppich.LfdNr, einbaurangstelle_Querlage, einbaureihenfolgeziffer)}";

                    // A new point is built from the current origin for each page, because the
                    // origin itself is shifted right after the call.
                    ErstellePlan(doc, teppichkombibezeichnung, new gPoint(inspt), (papier, seitePageNr++), stammteppich, querteppich, montagelinie, layers,
                                 planlayoutlayer, layoutvorlage);

                    // The next page goes below this one: the paper height plus 10 of spacing,
                    // converted from layout to model size.
                    inspt.y -= LayoutmaszToModellmasz(papier.HoehePlusSpielraum(false, 10));
                }

                PlanlayoutMgr.LayerschutzstatusVerwalten(Bamlayerkenner.Wandmattenanschlag, true);

                /* *
                 * Lochmarken-Layer ausschalten
                 * */

                if (LayerMgr.Get(Bamlayerkenner.Production, doc, "MELMEREN_stamp_PR", false) is vdLayer lochmarkenLayer)
                    LayerMgr.set_IsSichtbar(lochmarkenLayer, false);

                doc.Redraw(true);

                // The document is saved only after all pages are drawn and redrawn.
                Sicherungsmgr.Dateispeichernunter(doc);

                Gl.Besetztstatusfenster.Verbergen();
            }
            catch (Exception ausname)
            {
                // Any failure in the generation still hides the busy window before the exception
                // is reported.
                Gl.Besetztstatusfenster.Verbergen();

                MsgBox.GgfMelden(ausname, Planart);
            }

            return true;
        }

        /// <summary>
        /// The footnote block is two text lines at 0.7 of the normal line height. This matches the
        /// 0.7 text size used for the footnotes in HinweistexteEinfuegen.
        /// </summary>
        static double HoeheFußnotenAufDemPlankopf(float faktorMmZurZEinh)
        {
            return 2 * InfotextSchriftumfeldHoehe(faktorMmZurZEinh, out _, out _) * 0.7f;
        }

        static bool TextposUndStabverteilungsrichtGegenlaeufig(Ablaufgrenze referenzstab)
        {
            // True only for reference bar I. Callers then reserve text height above the dimensions
            // and swap the frame deltas.
            return referenzstab == Ablaufgrenze.I;
        }

        static double Freiraumumtext(float faktorMmZurZEinh)
        {
            // Spacing of 2 layout millimetres above and below a text line.
            const float EFreiNull = 2; // Mindestentfernung

            return LayoutmaszToModellmasz(EFreiNull) * faktorMmZurZEinh;
        }

        static double InfotextSchriftgroesse(float faktorMmZurZEinh)
        {
            // Info text height of 3 layout millimetres before conversion.
            const double LTExtH = 3; // Textschrifthöhe mm

            return LayoutmaszToModellmasz(LTExtH) * faktorMmZurZEinh;
        }

        /// <summary>
        /// Line height is gap + text + gap. In layout millimetres that is 2 + 3 + 2 = 7 before each
        /// part is converted and scaled. Both parts are also returned so callers can reuse the text
        /// size.
        /// </summary>
        static double InfotextSchriftumfeldHoehe(float faktorMmZurZEinh, out double einseitigerFreiraum, out double schriftgroese)
        {
            einseitigerFreiraum = Freiraumumtext(faktorMmZurZEinh);
            schriftgroese = InfotextSchriftgroesse(faktorMmZurZEinh);

            return einseitigerFreiraum + schriftgroese + einseitigerFreiraum;
        }

        /// <summary>
        /// Accepts either a fraction-format flag or a text-height position. For a flag, the
        /// position stays unset, so the base is 8 × 50 = 400, and a true flag adds the scaled
        /// fraction extra height × 50. For a position, TryPickT0 fails, so there is no fraction
        /// part; H gives 3 × 50 = 150 and any other position gives 400.
        /// </summary>
        static float BemaszungsfuehrungslaengeMM(OneOf<bool, Bereichssatz> bruchzahlformatboolOrMasztexthoehenlage)
        {
            // The non-short-circuit & gives false whenever the input is a position, because the
            // flag then keeps its default.
            var hatBruchschreibweise = Itemsgruppen.TryPickT0(bruchzahlformatboolOrMasztexthoehenlage, out var bruchzahlformatbool, out var masztexthoehenlage) & bruchzahlformatbool;

            var hoeheBemaszungszusatzzeilen = (ErweiterungenBCL.HasValueAndEquals_(ref masztexthoehenlage, Bereichssatz.H) ? 3 : 8) * 50f;

            if (hatBruchschreibweise)
                hoeheBemaszungszusatzzeilen += (float)DimensionMgr.StdLayoutSkalierteBruchszusatzzeilenhoehe * 50;

            return hoeheBemaszungszusatzzeilen;
        }

        internal static bool Drucken(vdDocument doc)
        {
            // Printing passes the same gate as generation, so a plan can only be plotted from the
            // Overview phase of an XSI wall placement.
            if (Aufrufbereichspruefung(out var arbeitsbereich) == Vorgangssteuerung.mVorgangSofortBeenden)
                return true;

            var lage = arbeitsbereich.Lage;
            // The plot is limited to the mat-stop layer of this placement.
            var kenner = LagenMgr.Kenner(BamLage.ToLage2CharsEN(lage), Bamlayerkenner.Wandmattenanschlag);

            return PlotMgr.DefaultPDF_Plotten(doc, AbgeleiteterPlan.Wandmattenvormontageplan, out _,
                                              out _, kenner, true, lage, true, Bool.True);
        }

        /// <summary>
        /// Gives each layer its own traverse block name. A missing block is loaded from the shared
        /// file under TraverseBlockname and then renamed to the name for that layer.
        /// </summary>
        internal static vdBlock TraverseblockFuerLayer(vdLayer layer)
        {
            var doc = layer.Document;
            var blockname = PlanlayoutMgr.Traverse_Hakenabstand1mBlockname_(layer);
            var block = doc.Blocks.FindName(blockname);

            if (block is null)
            {
                block = VdDocumentExts.LoadBlock(doc, ErweiterungenBCL.ToZeichenfolge(PlanlayoutMgr.Traverse_Hakenabstand1mBlockdateipfad), TraverseBlockname);
                block.Name = blockname;
            }

            return block;
        }

        /// <summary>
        /// Inserts the frames and plan header at the given point. The objects it returns in the
        /// selection are found by entity count: everything beyond the count taken before the
        /// insert. If either frame is missing, it returns null with an empty selection and default
        /// header size. Otherwise it returns the inner frame, which bounds the drawing area.
        /// </summary>
        internal static vdPolyline PlanlayoutEinfuegen(vdDocument doc, vdLayer layer, string teppichbezeichnung, gPoint inspt, Papierformat papier, float faktorMmZurZEinh,
                                                       out vdSelection allPlanlayoutsObjs, out Abmessungen<double> plankopfAbmZEinh, vdDocument layoutvorlage = null)
        {
            var entitaetenanzahlVorher = VDrawExtensions.Entitaetenanzahl(doc);

            var (aussenrahmen, innenrahmen) = PlanlayoutMgr.Einfuegen(doc, AbgeleiteterPlan.Wandmattenvormontageplan, "ger_prod.vdcl", inspt, layoutvorlage, false);

            if (aussenrahmen is null || innenrahmen is null)
            {
                allPlanlayoutsObjs = new vdSelection();
                plankopfAbmZEinh = default;

                return null;
            }

            LagenMgr.Lage2CharsEN_AusLayernameSpan(default(ReadOnlySpan<char>));

            aussenrahmen.Layer = layer;
            innenrahmen.Layer = layer;

            allPlanlayoutsObjs = VDrawExtensions.NeuhinzugefuegteEntitaeten(doc, entitaetenanzahlVorher);

            // The outer frame carries the page number and the pair label as extended properties.
            XProperties.SetXPropInt(aussenrahmen, "Page", 1);
            XProperties.SetXPropStr(aussenrahmen, "Content", teppichbezeichnung);

            var plankopfBox = PlanlayoutMgr.GetProdPlankopfBoundingBox(allPlanlayoutsObjs);

            // When no header box is found in the new objects, a fixed header size of 4500 by
            // 3854.8865 is used, scaled by the unit factor.
            plankopfAbmZEinh = new Abmessungen<double>(plankopfBox is not null ? plankopfBox.Width : 4500f * faktorMmZurZEinh,
                                                       plankopfBox is not null ? plankopfBox.Height : 3854.8865f * faktorMmZurZEinh);

            return innenrahmen;
        }

        /// <summary>
        /// Drawing height is the inner frame height minus a top reserve and a bottom reserve. The
        /// top reserve is the dimension surround, plus the text surround in the opposite-direction
        /// case, plus 599 for the traverse. The bottom reserve is the header height, a 250 margin,
        /// the footnote block and the dimension surround. If no scale fits even after the metric
        /// scale set is added, it returns null.
        /// </summary>
        internal static Bereichslayout BereichslayoutErmitteln(BamTeppich teppich, BamTeppich querteppich, vdPolyline innenrahmen, bool imperial, in Abmessungen<double> plankopfAbmZEinh)
        {
            float faktorMmZurZEinh = imperial ? Einheiten.FLT_FactorMmToIn : 1f;
            float randabstand = 250f * faktorMmZurZEinh;

            var dimstyle = innenrahmen.Document.ActiveDimStyle;

            double traversenfreiraum = 599f * faktorMmZurZEinh;
            double umfeldhoehe = DimensionMgr.CircaUmfeldhoehe(dimstyle, faktorMmZurZEinh);
            double textumfeldhoehe = TextposUndStabverteilungsrichtGegenlaeufig(Enum_.Flipped(teppich.RollpfeilfussKoordseiteGemaessWinkel())) ? DimensionMgr.Textumfeldhoehe(dimstyle) : 0;

            double obererFreiraum = umfeldhoehe + textumfeldhoehe + traversenfreiraum;
            double untererFreiraum = plankopfAbmZEinh.AliasHoehe + randabstand + HoeheFußnotenAufDemPlankopf(faktorMmZurZEinh) + umfeldhoehe;

            double bereichsbreite = innenrahmen.BoundingBox.Width;
            double bereichshoehe = innenrahmen.BoundingBox.Height - untererFreiraum - obererFreiraum;

            // Three sides keep the 250 margin. One side gets the dimension leader length for the
            // unit system, which is 400 plus the fraction extra height when imperial.
            var randabstaende = new Randabstaende(randabstand, BemaszungsfuehrungslaengeMM(imperial) * faktorMmZurZEinh, randabstand, randabstand);

            var layout = new Bereichslayout(bereichsbreite, bereichshoehe, in randabstaende, imperial);

            var teppichAbm = teppich.Aussenmasze();
            var querteppichAbm = querteppich.Aussenmasze();
            // The stem mat's length and width are swapped so it lies crosswise to the cross mat.
            // The envelope of both then sizes the main content.
            var teppichAbmAusgetauscht = teppichAbm.Ausgetauscht();

            var umschlag = Abmessungen<double>.Umschlag(ref teppichAbmAusgetauscht, ref querteppichAbm);

            layout.SetzeHauptinhaltsmasze(umschlag.Laenge, umschlag.Breite, 0, 3400);

            var maszstabnenner = layout.GerechneterMaszstabUpdaten();

            // A scale denominator of 0 means nothing fitted. One retry is made with the
            // building-complex scale set added.
            if (maszstabnenner == 0)
            {
                layout.HinzufuegeMetrischeMaszstabnenner(PlanlayoutMgr.GebaeudekomplexMaszstabnennergruppe);
                maszstabnenner = layout.GerechneterMaszstabUpdaten();
            }

            return maszstabnenner != 0 ? layout : null;
        }

        /// <summary>
        /// Builds one block holding both mats. For each mat it reads the bars and bands in local
        /// coordinates, the centroid with its mass, and the positioning matrices in millimetres.
        /// These matrices are scaled by the graphic factor into drawing units. The mat with the
        /// lower install rank is the bottom one: it gets the support timber and is drawn first, and
        /// its reinforcement block is moved in draw order at the end. Returns the block builder and
        /// the scale matrix that was applied.
        /// </summary>
        internal static (Blockersteller, Matrix) TeppichpaarblockErstellen(BamTeppich teppich, BamTeppich querteppich, Teppichgrafiklayer layers, in Grafikfaktor<double> faktor,
                                                                            out Span<OrthoStab> teppichStaebe, out Massenbezug<Punkt> mbTeppich,
                                                                            out Matrix4x4 teppichKSys_MM, out Matrix vdTeppichKSys_MM,
                                                                            out Massenbezug<Punkt> mbQuerteppich, out Matrix4x4 matrix4x4Querteppich_MM,
                                                                            out Matrix vdTeppichKSys_ZEinh, out Matrix vdQuerteppichKSys_ZEinh)
        {
            var blockersteller = new Blockersteller(layers.MelmerenBlock, null);
            var blockdoc = blockersteller.Doc;

            var staebe = teppich.GetStaebeImLTKS(out var stababstand, out var stabpositionen);
            teppichStaebe = staebe;

            var baender = teppich.GetBandsImLTKS(teppichStaebe, true, false, false, default);

            mbTeppich = BamTeppich.Schwerpunkt<OrthoStab>(teppichStaebe, (ABand[])baender, 0f, Gl.AktuellesProjekt.Rollenstuetzkorb.Windungszahl, default, 0);

            TeppichMgr.Positionierungsdaten(teppich, false, 1, out teppichKSys_MM, out vdTeppichKSys_MM);

            // The bar spacing and position out values are overwritten here. Only the cross bars
            // are used afterwards.
            var querstaebe = querteppich.GetStaebeImLTKS(out stababstand, out stabpositionen);
            var querbaender = querteppich.GetBandsImLTKS(querstaebe, true, false, false, default);

            mbQuerteppich = BamTeppich.Schwerpunkt<OrthoStab>(querstaebe, (ABand[])querbaender, 0f, Gl.AktuellesProjekt.Rollenstuetzkorb.Windungszahl, default, 0);

            TeppichMgr.Positionierungsdaten(querteppich, false, 1, out matrix4x4Querteppich_MM, out var vdQuerteppichKSys_MM);

            var skaliermatrix = ObnoRioExts.Skaliermatrix(faktor.Produktwert);

            vdTeppichKSys_ZEinh = vdTeppichKSys_MM * skaliermatrix;
            vdQuerteppichKSys_ZEinh = vdQuerteppichKSys_MM * skaliermatrix;

            Span<(BamTeppich Teppich, Abmessungen<double> Aussenmasze, OrthoStab[] Staebe, OrthoBand[] Baender, Matrix KSys_ZEinh)> einbaufolge =
            [
                (teppich, teppich.Aussenmasze(), staebe, baender, vdTeppichKSys_ZEinh),
                (querteppich, querteppich.Aussenmasze(), querstaebe, querbaender, vdQuerteppichKSys_ZEinh),
            ];

            // Example: stem rank 2 and cross rank 1 reverse the order, so the cross mat becomes
            // the bottom one. Equal ranks keep the stem mat at the bottom.
            if ((byte)querteppich.LageEinbaurangstelle < (byte)teppich.LageEinbaurangstelle)
                einbaufolge.Reverse();

            var unterster = einbaufolge[0];
            var untersterKSys = ObnoRioExts.ToMatrix4x4(unterster.KSys_ZEinh);

            // The support timber is placed only under the bottom mat, using that mat's outer size
            // and scaled coordinate system.
            UnterlagholzEinfuegen(unterster.Aussenmasze, in untersterKSys, blockersteller);

            // Each mat is drawn at min(1, mean length / own length). With lengths 4000 and 6000
            // the mean is 5000, so the first stays at 1 and the second shrinks to about 0.833. A
            // shorter mat is never enlarged.
            var mittlereLaenge = (einbaufolge[0].Aussenmasze.Laenge + einbaufolge[1].Aussenmasze.Laenge) * 0.5;

            var konturstile = new Teppichgrafikkonturstile(blockdoc);

            Microsoft.CodeAnalysis.Optional<Melmeren.Index> ersterBewehrungsblockindex = default;

            foreach (var (einzelteppich, aussenmasze, einzelstaebe, einzelbaender, _) in einbaufolge)
            {
                var blockindex = TeppichMgr.Teppichbewehrungsblock(blockersteller, einzelteppich, konturstile, layers, faktor.Skalierung,
                                                                   new Faktor<double>(Math.Min(1, mittlereLaenge / aussenmasze.Laenge)), false,
                                                                   einzelstaebe, einzelbaender, -1, false).Item4;

                // Keeps the index of the first, bottom mat's reinforcement block.
                if (!ersterBewehrungsblockindex.HasValue)
                    ersterBewehrungsblockindex = blockindex;
            }

            // Only a valid index is moved in the block's draw order.
            if (ersterBewehrungsblockindex.HasValue && ersterBewehrungsblockindex.Value.IsValid())
                blockersteller.Sammlung.ChangeOrder(blockersteller.Sammlung[(int)ersterBewehrungsblockindex.Value], false);

            return (blockersteller, skaliermatrix);
        }

        /// <summary>
        /// Turns a row of parallel lines into one closed polygon. The P0 points fill the first half
        /// in order and the P1 points fill the second half in reverse. For lines A, B, C the result
        /// is A0, B0, C0, C1, B1, A1. The buffer is used only when it holds at least 2n points.
        /// Otherwise a new array is made, and the result always has exactly 2n points.
        /// </summary>
        internal static Span<Punkt> Polygonknoten(ReadOnlySpan<Linie> parallelen, Span<Punkt> polygonknotenpuffer = default)
        {
            int knotenanzahl = 2 * parallelen.Length;

            Span<Punkt> knoten = polygonknotenpuffer.Length < knotenanzahl ? new Punkt[knotenanzahl] : polygonknotenpuffer.Slice(0, knotenanzahl);

            for (int i = 0; i < parallelen.Length; i++)
            {
                var parallele = parallelen[i];

                knoten[i] = parallele.P0;
                knoten[knoten.Length - (i + 1)] = parallele.P1;
            }

            return knoten;
        }

        /// <summary>
        /// Dimensions the hook positions along the mat. The support offsets come from the mat width
        /// and the centroid's Y value with its mass. An anchor position is chosen along the bars,
        /// and each pair of neighbouring offsets gets one dimension. The last dimension also
        /// carries the end marker, the centroid mark and the traverse. Returns the number of
        /// offsets, the total dimension-line distance, the opposite-direction flag, the first
        /// dimension and the centroid mark.
        /// </summary>
        internal static (Anzahl<int>, double, bool, vdDimension, (vdCircle, (vdLine, vdLine))) AnschlagbemaszungErstellen(
            BamTeppich teppich, Span<OrthoStab> teppichStaebe, Matrix vdTeppichKSys_MM, in Massenbezug<Punkt> schwerptAusKombi,
            in Rechteck teppichpaarRahmenGKS, (double, double) teppichpaarRahmenDeltaY, vdLayer layer, bool imperial,
            in Grafikfaktor<double> faktor, vdSelection objektsammung)
        {
            var nachkommastellen = BamMaszlinien.StdNachkommastellenanzahl(imperial);
            // Boundary marker size of 10 in metric, or 10 mm expressed in inches for imperial.
            double begrenzungsgroesse = imperial ? 0.39370078740157477 : 10;
            double skalierung = faktor.Skalierung;
            // The geometry is drawn scaled by the factor, so the reciprocal linear scale makes the
            // dimension texts read the real lengths.
            double linearfaktor = 1 / faktor.Skalierung;
            double schwerpunktkreisradius = LayoutmaszToModellmasz(5.1f * faktor.Produktwert, 50);

            var farbe = vdColorMgr.bLogo_UntenNachOben.Item4;
            var fuellung = vdColorMgr.bLogo_UntenNachOben_Fuellung.Item4;

            double teppichbreite = teppich.Breite();

            var massenbezugY = new Massenbezug<double>(schwerptAusKombi.Masse, schwerptAusKombi.Linealmasz.Y);

            ReadOnlySpan<double> auflageroffsets = PfeiferHaken.Auflageroffsets(teppichbreite, ref massenbezugY, (Verlegeabstand)2000d, true, 800, 2.8, true);

            var referenzstab = Enum_.Flipped(teppich.RollpfeilfussKoordseiteGemaessWinkel());

            // The largest bar spacings near the start and the end are taken within the reference
            // band of three bars, starting from the reference bar.
            var (_, maxStababstandAnfang, maxStababstandEnde) = BamTeppich.MaxStababstandInnerhalbReferenzlaengsbereichs(
                ReadOnlySpan<OrthoLinie>.CastUp<OrthoStab>(teppichStaebe), referenzstab, (Anzahl<int>)(byte)3, out _, double.NaN);

            // The anchor search is limited to the range from the first to the last support offset.
            var (anschlagsposition, maszlinienabstand) = Anschlagsposition(teppichStaebe, referenzstab, (maxStababstandAnfang, maxStababstandEnde),
                                                                          (teppichpaarRahmenGKS.Hoehe, schwerptAusKombi.Linealmasz.Y),
                                                                          new Grenzwerte<double>(auflageroffsets[0], auflageroffsets[auflageroffsets.Length - 1], -1));

            var gegenlaeufig = TextposUndStabverteilungsrichtGegenlaeufig(referenzstab);

            // In the opposite-direction case the two frame deltas trade places before the first
            // one is subtracted from the dimension-line distance.
            if (gegenlaeufig)
                teppichpaarRahmenDeltaY = Itemsgruppen.Swapped(teppichpaarRahmenDeltaY);

            maszlinienabstand = maszlinienabstand.Gesamt_(Rechenoperator.Minus, teppichpaarRahmenDeltaY.Item1);

            // A NaN or non-positive anchor ends the work with no dimensions: count 0, a null
            // dimension and no centroid mark. The dimension-line distance is still returned.
            if (Zahlen_.IsNaNOrNpositivN(anschlagsposition))
                return ((Anzahl<int>)(byte)0, maszlinienabstand.Gesamt, gegenlaeufig, null, default);

            var ersterDefpunkt = new Punkt(double.NaN, double.NaN);
            var doc = layer.Document;
            var maszlinienabstandOhneRHS = maszlinienabstand.OhneRHS();

            vdDimension ersteBemaszung = null;
            (vdCircle, (vdLine, vdLine)) schwerpunktmarke = default;

            // n offsets give n − 1 dimensions. Example: offsets 200, 1200 and 2200 give 200–1200
            // and 1200–2200. Each dimension gets a start marker, and only the last one also gets
            // an end marker.
            for (int i = 1; i < auflageroffsets.Length; i++)
            {
                var von = new Punkt(anschlagsposition, auflageroffsets[i - 1]);
                var bis = new Punkt(anschlagsposition, auflageroffsets[i]);

                var bemaszung = DimensionMgr.Hinzufuegen(ObnoRioExts.TOgPoint(ref von, vdTeppichKSys_MM, faktor.Produktwert),
                                                         ObnoRioExts.TOgPoint(ref bis, vdTeppichKSys_MM, faktor.Produktwert), doc, skalierung, default);

                bemaszung.Layer = layer;
                DimensionMgr.SetzeFarbe(bemaszung, farbe);
                objektsammung.Add(bemaszung);

                bemaszung.DecimalPrecision = nachkommastellen;
                bemaszung.LinearScaleFactor = linearfaktor;

                var (anfangskreis, anfangsblock) = DimensionMgr.UmgeschlosseneLinienbegrenzung(bemaszung, skalierung, begrenzungsgroesse, false, QuinaryNumSys.Anfang);
                VDrawExtensions.AddItems(objektsammung, ((vdFigure)anfangskreis, (vdFigure)anfangsblock));

                if (gegenlaeufig)
                    DimensionMgr.Textumfeldhoehe(bemaszung);

                var bruchzusatzhoehe = imperial ? DimensionMgr.ZusatzhoeheFuerBruchschreibweise(bemaszung, out _, faktor.Einheiten) : 0;
                var begrenzungsumfeldhoehe = DimensionMgr.Linienbegrenzungsumfeldhoehe(bemaszung, bemaszung.ArrowSize);

                // The dimension line is moved out by the distance without its right-hand part,
                // plus the second delta and 200, all scaled. The marker surround height and the
                // imperial fraction height are added on top.
                ObnoRio_.Versetzen(bemaszung.LinePosition, 0, (maszlinienabstandOhneRHS + teppichpaarRahmenDeltaY.Item2 + 200) * faktor + (begrenzungsumfeldhoehe + bruchzusatzhoehe), 0);

                bemaszung.ExtLineDist1 = 0;
                bemaszung.ExtLineDist2 = 0;
                bemaszung.ExtLineColor = farbe;
                bemaszung.ExtLineVisible = true;

                // The first dimension's first definition point and the last dimension's second
                // definition point together form the hook line used to place the traverse.
                if (i == 1)
                {
                    ersterDefpunkt = ObnoRioExts.ToPunkt(bemaszung.DefPoint1);
                    ersteBemaszung = bemaszung;
                }

                if (i == auflageroffsets.Length - 1)
                {
                    var (endkreis, endblock) = DimensionMgr.UmgeschlosseneLinienbegrenzung(bemaszung, skalierung, begrenzungsgroesse, false, QuinaryNumSys.Ende);
                    VDrawExtensions.AddItems(objektsammung, ((vdFigure)endkreis, (vdFigure)endblock));

                    var schwerpunktGKS = ObnoRioExts.TOgPoint(schwerptAusKombi.Linealmasz, vdTeppichKSys_MM, faktor.Produktwert);

                    // The centroid mark is a circle with an overlaid X at the combined centroid.
                    // Its size comes from 5.1 layout units scaled by the graphic factor.
                    schwerpunktmarke = Hilfskonstruktion.Kreis_mit_ueberlagertemX(doc, schwerpunktGKS, schwerpunktkreisradius, (Faktor<double>)0.6, layer, Math.PI / 2);

                    var (schwerpunktkreis, (kreuzlinie1, kreuzlinie2)) = schwerpunktmarke;

                    schwerpunktkreis.HatchProperties = fuellung;
                    schwerpunktkreis.PenColor = kreuzlinie1.PenColor = kreuzlinie2.PenColor = farbe;

                    objektsammung.Add(schwerpunktkreis);
                    objektsammung.Add(kreuzlinie1);
                    objektsammung.Add(kreuzlinie2);

                    var letzterDefpunkt = ObnoRioExts.ToPunkt(bemaszung.DefPoint2);
                    var bezugshakenknoten = new Linie(ref ersterDefpunkt, ref letzterDefpunkt, -1);
                    // The traverse is pushed out past the dimension line by the gap between line
                    // and measuring line, the text surround and any fraction height.
                    var querverschiebung = DimensionMgr.AbstandLinienpositionZurMessgeradengleichung(bemaszung) + DimensionMgr.Textumfeldhoehe(bemaszung) + bruchzusatzhoehe;

                    var traverse = TraverseEinfuegen(faktor.Produktwert, doc, in bezugshakenknoten, querverschiebung, schwerpunktGKS);

                    traverse.Layer = layer;
                    objektsammung.Add(traverse);
                }
            }

            return (CollectionExts.Anzahl(auflageroffsets), maszlinienabstand.Gesamt, gegenlaeufig, ersteBemaszung, schwerpunktmarke);
        }

        /// <summary>
        /// Inserts the traverse block at the centroid, scaled by the factor. It is then moved along
        /// the perpendicular from the centroid to the hook line, lengthened at its far end by the
        /// given offset. If the block is wider than the larger of the hook line length plus 100 on
        /// each side and 4000, both scaled, it is clipped to a centred rectangle of that width.
        /// Example at factor 1: a 3000 hook line gives max(3200, 4000) = 4000.
        /// </summary>
        internal static vdInsert TraverseEinfuegen(double faktorGrafikMalMmZurZEinh, vdDocument doc, in Linie bezugshakenknoten, double querverschiebung, gPoint schwerpunktGKS)
        {
            var traverse = VdDocumentExts.CommandActionCmdInsert(doc, TraverseBlockname, schwerpunktGKS, faktorGrafikMalMmZurZEinh, 0d);

            var schwerpunkt = ObnoRioExts.ToPunkt(schwerpunktGKS);
            var lot = schwerpunkt.LotZur(bezugshakenknoten);

            lot = lot.Gedehnt(new Linealsprung(0), new Linealsprung(querverschiebung));

            using var verschiebung = ObnoRio_.ToVector(lot.ToVektor());

            SelectionExtensions.Move(traverse, traverse.InsertionPoint, verschiebung);

            var traversenbox = traverse.BoundingBox;
            var randzugabe = 100 * faktorGrafikMalMmZurZEinh;
            var hoechstbreite = Math.Max(randzugabe + bezugshakenknoten.Laenge() + randzugabe, 4000 * faktorGrafikMalMmZurZEinh);

            if (traversenbox.Width > hoechstbreite)
            {
                var traversenrechteck = ObnoRio_.ToRechteck(traversenbox);
                var clipabmessungen = new Abmessungen<double>(hoechstbreite, traversenbox.Height);
                var clip = ObnoRio_.ToRect(traversenrechteck.ZentriertAngepasstes(ref clipabmessungen), doc);

                // The clip rectangle goes on the invisible proxy layer so it does not show as a
                // drawn outline.
                clip.Layer = LayerMgr.Unsichtbarproxy(doc);
                traverse.ClipBoundary = clip;
            }

            return traverse;
        }

        /// <summary>
        /// Splits or extends the dimension lines in the given list in place. The points used are
        /// the combined centroid and its projections onto the union frame's edges 0, 1 and 3 and
        /// onto the mat edges found parallel to edges 1 and 3. Only the union frame is returned.
        /// </summary>
        internal static (OrientRechteck, Nichts) MaszlinienAufteilen(BamTeppich teppich, BamTeppich querteppich, in Punkt schwerptkombiGKSmm, List<Linie> maszliniensammlung)
        {
            var teppichrahmen = teppich.Rahmen();
            var querteppichrahmen = querteppich.Rahmen();

            // The two mat frames are joined with a tolerance of 0.001. The union is expected to
            // exist, because Value is read directly.
            var gesamtrahmen = teppichrahmen.Vereinige(ref querteppichrahmen, (RechtsoffenIntervall01stelle<double>)0.001).Value;
            var gesamtkanten = gesamtrahmen.Kanten_(2);

            // Edge data of both frames is collected, tagged 0 for the stem mat and 1 for the cross
            // mat, so that neighbours can be searched across both mats.
            Span<LinienParallelitaet> kantenparallelitaeten = [.. teppichrahmen.Kantendaten(0, 3), .. querteppichrahmen.Kantendaten(1, 3)];

            var kante1 = gesamtkanten[1];
            var kante3 = gesamtkanten[3];

            var parallelitaet = kante1.Parallelitaet(3);

            Melmeren.Index nachbarindex = default;
            double nachbarabstand = default;
            Vektor nachbarversatz = default;

            // Only the neighbour line is used from each search. The index, distance and offset out
            // values are overwritten by the second call.
            var nachbarVonKante1 = BamMaszlinien.ParallelerNachbarVon(in parallelitaet, in kantenparallelitaeten, -1, out nachbarindex, out nachbarabstand, out nachbarversatz);

            parallelitaet = kante3.Parallelitaet(3);

            var nachbarVonKante3 = BamMaszlinien.ParallelerNachbarVon(in parallelitaet, in kantenparallelitaeten, -1, out nachbarindex, out nachbarabstand, out nachbarversatz);

            ReadOnlySpan<Punkt> projektionen =
            [
                schwerptkombiGKSmm.ProjektionAuf(ref gesamtkanten[0], (TasksguenstigeToleranz<double>)0.01, false).Item1,
                schwerptkombiGKSmm,
                schwerptkombiGKSmm.ProjektionAuf(ref kante1, (TasksguenstigeToleranz<double>)0.01, false).Item1,
                schwerptkombiGKSmm.ProjektionAuf(ref kante3, (TasksguenstigeToleranz<double>)0.01, false).Item1,
                schwerptkombiGKSmm.ProjektionAuf(ref nachbarVonKante1, (TasksguenstigeToleranz<double>)0.01, false).Item1,
                schwerptkombiGKSmm.ProjektionAuf(ref nachbarVonKante3, (TasksguenstigeToleranz<double>)0.01, false).Item1,
            ];

            Span<Linie> nachfolgendeMaszlinien = default;

            for (int i = 0; i < maszliniensammlung.Count; i++)
            {
                var maszlinie = maszliniensammlung[i];
                int einfuegeversatz = 1;

                foreach (var projektion in projektionen)
                {
                    var (lotfusspunkt, aufDerStrecke, abstand) = projektion.ProjektionAuf(ref maszlinie, (TasksguenstigeToleranz<double>)0.01, true);

                    // Results with a returned distance under 10 are ignored.
                    if ((double)abstand < 10)
                        continue;

                    if (!aufDerStrecke)
                    {
                        // Of the two endpoints, P1 is taken when the foot lies closer to it than
                        // the returned distance, and P0 otherwise. The extension runs from that
                        // endpoint to the foot.
                        var endpunkt = lotfusspunkt.AbstandsquadratZum(in maszlinie.P1) < Zahlen_.Quadrat(abstand.Wert) ? maszlinie.P1 : maszlinie.P0;
                        var verlaengerung = new Linie(ref endpunkt, ref lotfusspunkt, -1);

                        // A squared length under 100 means an extension shorter than 10, which is
                        // not added.
                        if (verlaengerung.Laengenquadrat() < 100)
                            continue;

                        var toleranz = new TasksguenstigeToleranz<double>(1.4142135623730951);
                        Microsoft.CodeAnalysis.Optional<Ablaufgrenze> teilungsgrenze = default;

                        // The list is split at the current line. This lets the check see whether
                        // an earlier or a later line already touches the extension's ends.
                        ReadOnlySpan<Linie> vorherigeMaszlinien = CollectionExts.SplitAt(CollectionExts.AsSpan(maszliniensammlung), i, out nachfolgendeMaszlinien, teilungsgrenze);

                        if (!verlaengerung.KnotenIsAnEinerVon(vorherigeMaszlinien, toleranz).HasValue
                            && !verlaengerung.KnotenIsAnEinerVon(nachfolgendeMaszlinien, toleranz).HasValue)
                            maszliniensammlung.Insert(i + einfuegeversatz++, verlaengerung);
                    }
                    else
                    {
                        var restlinie = lotfusspunkt.LinieZu(in maszlinie.P1, -1);

                        if (restlinie.Laengenquadrat() < 100)
                            continue;

                        // The line is cut at the foot into P0→foot and foot→P1. The index moves
                        // onto the remainder, and the loop's own step then moves past it, so a
                        // remainder is not split again in this pass.
                        maszliniensammlung[i] = maszlinie.P0.LinieZu(ref lotfusspunkt, -1);
                        maszliniensammlung.Insert(++i, restlinie);

                        break;
                    }
                }
            }

            return (gesamtrahmen, default(Nichts));
        }

        /// <summary>
        /// Writes the plan notes from the frame's bottom-left corner plus a 250 margin, scaled. Two
        /// footnotes at 0.7 text size sit just above the plan header. Three info lines rise one
        /// line height apart from the origin: the minimum chain length, the hook count and the
        /// total mass.
        /// </summary>
        internal static void HinweistexteEinfuegen(vdDocument doc, bool imperial, float faktorMmZurZEinh, gPoint planrahmenUntenlinksZEinh, in Abmessungen<double> plankopfAbmZEinh,
                                                   vdLayer layer, double teppichpaarMasseZEinh, (Anzahl<int>, double) anschlagsangabenZEinh)
        {
            double anschlagkettenlaenge = anschlagsangabenZEinh.Item2;
            // Rounding step for the chain length: 50 in metric, or the imperial step derived from
            // 50.
            int rundungsschritt = imperial ? DifferenzenfolgeMMzuZoll<byte>(50) : 50;
            float randabstand = 250f * faktorMmZurZEinh;

            using (var randversatz = new Vector(randabstand, randabstand, 0))
            {
                var textursprung = planrahmenUntenlinksZEinh + (gPoint)randversatz;

                double zeilenhoehe = InfotextSchriftumfeldHoehe(faktorMmZurZEinh, out _, out var schriftgroesse);

                using (var zeilenversatz = new Vector(0, zeilenhoehe, 0))
                using (var plankopfversatz = new Vector(0, plankopfAbmZEinh.AliasHoehe, 0))
                {
                    using var fussnotenversatz = zeilenversatz * 0.7f;

                    var fussnotenpunkt = textursprung + (gPoint)plankopfversatz;

                    VdDocumentExts.CommandActionCmdText(doc, $"⚠ {BamSprache.Uebersetzung(1905, "Traversen, die über die Bewehrung herausragen, können mit Hindernissen kollidieren.")}",
                                                        fussnotenpunkt, schriftgroesse * 0.7f, 0d).Layer = layer;

                    // Each footnote sits 0.7 of a line height above the one before, matching its
                    // smaller text.
                    fussnotenpunkt += (gPoint)fussnotenversatz;

                    VdDocumentExts.CommandActionCmdText(doc, $"ⓘ {BamSprache.Uebersetzung(1907, "Die Elemente untereinander entsprechend der Einbaureihenfolge ausreichend verbinden (Drahtbindemaschine empfohlen).")}",
                                                        fussnotenpunkt, schriftgroesse * 0.7f, 0d).Layer = layer;

                    fussnotenpunkt += (gPoint)fussnotenversatz;

                    // The number text is formatted into a stack buffer of 36 characters, or 48 for
                    // the longer imperial notation.
                    Span<char> zahlpuffer = stackalloc char[imperial ? 48 : 36];

                    var einheiten = new EinheitenMLT(imperial);
                    var zeilenpunkt = textursprung;

                    // The chain length is rounded up to the next step before it is labelled in the
                    // length unit.
                    VdDocumentExts.CommandActionCmdText(doc, $"Min. {SprachenMgr.Laenge} ({BamSprache.Uebersetzung(1904, "Anschlagkette")}): {(ReadOnlySpan<char>)Einheiten.Beschriftung(einheiten.Laengenbasis, (double)Zahlen_.GerundetAufNxtArithmFolger<double>(anschlagkettenlaenge, rundungsschritt), zahlpuffer, 0, (true, true))}",
                                                        zeilenpunkt, schriftgroesse, 0d).Layer = layer;

                    // The hook count shows the count of support offsets from
                    // AnschlagbemaszungErstellen. Its line starts one line height above the
                    // chain-length line, because the point is advanced before use.
                    VdDocumentExts.CommandActionCmdText(doc, $"{BamSprache.Uebersetzung(401, "Anzahl")} ({BamSprache.Uebersetzung(1599, "Mattenhaken").AsSpan().TrimEnd(':')}): {anschlagsangabenZEinh.Item1.Wert}",
                                                        zeilenpunkt += (gPoint)zeilenversatz, schriftgroesse, 0d).Layer = layer;

                    // The total mass is printed with two decimals and the mass unit of the chosen
                    // unit system.
                    VdDocumentExts.CommandActionCmdText(doc, $"{BamSprache.Uebersetzung(204, "Gesamtmasse")}: {Zahlen_.ToString<double>(teppichpaarMasseZEinh, 2)} {einheiten.Masse}",
                                                        zeilenpunkt += (gPoint)zeilenversatz, schriftgroesse, 0d).Layer = layer;
                }
            }
        }
    }
}
