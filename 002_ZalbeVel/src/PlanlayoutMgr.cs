/*
 * Manages the plan layout, meaning the title blocks, frames, legends and logos, in a VectorDraw
 * drawing. It loads template drawings from the application's startup folder and merges their
 * entities into the active layout. It then scales them to the part's paper and drawing scale and
 * translates their captions. It fills placeholder texts whose XProperty "0" holds a "$" tag, and
 * switches layer visibility and selectability for each plan phase and reinforcement layer. A
 * typical path is FuegePlanlayoutEin → Einfuegen → PlanlayoutEinfuegen (LayoutobjekteLaden,
 * LayoutobjekteVerschmelzen, GetPlanrahmen, LayoutobjekteAnpassen) → FirmenlogoEinfuegen, followed
 * by LayerschutzstatusVerwalten → PlantyplayerSchalten → PlanlayoutTexteAktualisieren →
 * TexteUpdaten. Shared state is the static layer-name tables built once in the static constructor,
 * plus the global current document and part reached through Gl.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Melmeren;

using SharedVDraw;

using MiviTro.Geometry;
using MiviTro.Professional.ActionUtilities;
using MiviTro.Professional.Components;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;

using Xbim.Common;

using Index = Melmeren.Index;

namespace ZalbeVel;

[Ermittlung("Bedingung 17.07.2025 13:18 : Zuweisung neues String an in-Entities-enthaltenen TextString wird nur wirksam, wenn dessen Lock auf false gesetzt ist. Somit wird die Verwendung von ReplaceItemWithClone nicht erfordelich.")]
internal static partial class PlanlayoutMgr
{
    /// <summary>
    /// Separator between block-name parts: the layer-specific traverse block names and the
    /// time-stamped copies of the index-row block made in PlanstatuszeileMgmt are joined with it.
    /// </summary>
    internal const char Blocknamenkomponententrenner = '_';
    internal const string TraverseBlockname = "TraverseBLK";
    internal const string TraverseDateiname = "TraverseBLK.vdcl";
    internal const string Traverse_Hakenabstand1mBlockname = "Traverse-Hakenabstand1mBLK";
    internal const string Traverse_Hakenabstand1mDateiname = "Traverse-Hakenabstand1m.vdcl";
    internal const string Layerkenner = "stamp";
    /// <summary>
    /// Compile-time concatenation, so the value is the layer identifier prefixed with "MELMEREN_".
    /// </summary>
    internal const string Layername = "MELMEREN_" + Layerkenner;
    /// <summary>
    /// Suffixes appended to a plan layout layer name to tell the plan types apart;
    /// Layernamenssuffixe and _Layernamenssuffix select among them.
    /// </summary>
    internal const string _LayernamenssuffixRolloutplan = "_RO";
    internal const string _LayernamenssuffixUebersichtsplan = "_OV";
    internal const string _LayernamenssuffixProdplan = "_PR";
    /// <summary>
    /// Has the same value as the overview suffix, so wall-mat connection layouts and overview
    /// layouts share one suffix.
    /// </summary>
    internal const string _LayernamenssuffixWandmattenanschlagplan = "_OV";
    internal const string LayernameProdplan = Layername + _LayernamenssuffixProdplan;
    public const string PlankopfBlockname = "MELMEREN_Stamp";
    /// <summary>
    /// Block name of the production plan head, formed as the stamp block name plus the production
    /// suffix.
    /// </summary>
    public const string PlankopfBlocknameProdplan = PlankopfBlockname + _LayernamenssuffixProdplan;
    public const string IndexzeileBlockname = "MELMEREN_indexrow";
    public const string EinbauReihenfolgeBlockname = "MELMEREN_ER";
    public const string EinbauLagennummerBlockname = "MELMEREN_Lagennummer";
    public const string BandSchneidenSymbolBlockname = "MELMEREN_CUT";
    public const string MelmerenLogoBlockname = "MELMEREN_LOGO";
    public const string MelmerenLogoBlocknameProd = "MELMEREN Logo International";
    /// <summary>
    /// Main sentence numbers of the wall installation instruction. The position of a number in this
    /// array selects the index buffer in UebersetzeWandEinbauanweisung and also the translation key
    /// for that sentence's text.
    /// </summary>
    private static readonly ReadOnlyArray<string> WandEinbauanweisungHauptsatznummer;
    /// <summary>
    /// Pairs of a metric range text and its imperial replacement.
    /// uebersetzeEinzelgleisigeWerteFuerImperial swaps them in installation instruction texts when
    /// the document uses imperial units.
    /// </summary>
    private static readonly ReadOnlyArray<(string fertingmBezeichn, string qualKurzform)> SaetzeMitEinheitenInEinbaueinweisung;
    public const string MelmerenDynLogoBlockname = "MELMEREN_LOGO_DYN";
    public const string MelmerenDynLogoDateiname = "MELMEREN_LOGO_DYN.vdcl";
    public const string BetonStabLegendeBlockname = "MELMEREN_legende";
    public const string BetonStabProdLegendeBlockname = "MELMEREN_ProdLegende";
    /// <summary>
    /// Reference scale denominator. Text and layout sizes are scaled relative to it through
    /// MaszstabnennerVerhaeltnisZuBasis.
    /// </summary>
    public const byte BasisMaszstabnenner = 50;
    /// <summary>
    /// Reference width of the normal plan head in millimetres. TexteUpdaten divides it by
    /// BasisPlankopfbreiteProdplanMM, so 8500 / 4500 ≈ 1.889 enlarges text heights on production
    /// plans.
    /// </summary>
    internal const double BasisPlankopfbreiteMM = 8500d;
    internal const float BasisLayoutPlankopfbreiteProdplanMM = 90f;
    internal const float BasisPlankopfbreiteProdplanMM = 4500f;
    internal const float BasisPlankopfhoeheProdplanMM = 3854.8865f;
    internal const float BasisRandabstandProedplanMM = 250f;
    internal const float BasisLinkerRandabstandProedplanMM = 1250f;
    /// <summary>
    /// Lower bound for a graphics height in millimetres, kept together with the other reference
    /// sizes.
    /// </summary>
    internal const float VernuenftigeMinGrafikhoeheMM = 3400f;
    /// <summary>
    /// Template file names. The normal template, the wall template and the production template are
    /// each resolved against the startup folder.
    /// </summary>
    internal const string Dateiname = "ger_stamp.vdcl",
        DateinameWall = "gerWall_stamp.vdcl",
        DateinameProd = "ger_prod.vdcl";
    /// <summary>
    /// Absolute template paths, computed once at type initialisation from the startup folder.
    /// </summary>
    internal static readonly string Dateipfad = Path.Combine(Application.StartupPath, Dateiname),
        DateipfadWall = Path.Combine(Application.StartupPath, DateinameWall),
        DateipfadProd = Path.Combine(Application.StartupPath, DateinameProd);
    /// <summary>
    /// Full path of the traverse block template, set in the static constructor.
    /// </summary>
    private static string Traversedateipfad { get; }
    /// <summary>
    /// Builds a block name per reinforcement layer: the base name, '_' and the two-character layer
    /// code taken from the layer's name. TraverseVerwalten can then keep one traverse block for
    /// each layer.
    /// </summary>
    private static string TraverseBlockname_(vdLayer layer) => TraverseBlockname + Blocknamenkomponententrenner + LagenMgr.Lage2CharsEN_AusLayername(layer.Name);
    internal static string Traverse_Hakenabstand1mBlockdateipfad { get; }
    /// <summary>
    /// Same scheme as TraverseBlockname_ for the hook-spacing traverse block.
    /// </summary>
    internal static string Traverse_Hakenabstand1mBlockname_(vdLayer layer)
        => Traverse_Hakenabstand1mBlockname + Blocknamenkomponententrenner + LagenMgr.Lage2CharsEN_AusLayername(layer.Name);
    /// <summary>
    /// The three plan-type suffixes in the order rollout, overview, production. This order decides
    /// how the per-layer name tuples in the static constructor are filled.
    /// </summary>
    internal static InlineArray3<string> Layernamenssuffixe => _Inlinesammlungsausdruecke.Create3(_LayernamenssuffixRolloutplan, _LayernamenssuffixUebersichtsplan, _LayernamenssuffixProdplan);
    /// <summary>
    /// One plan layout layer name per single reinforcement layer, in the order of
    /// LagenMgr.EinzelBewehrungslagen2CharEN.
    /// </summary>
    internal static ReadOnlyArray<string> BewehrungsLagenPlanlayoutlayername { get; }
    /// <summary>
    /// One production plan layout layer name per single reinforcement layer, in the same order as
    /// BewehrungsLagenPlanlayoutlayername. PlanlayoutEinfuegen reads indexes 0 to 3 of it.
    /// </summary>
    internal static ReadOnlyArray<string> Fertigungsplanlayernamen { get; }
    /// <summary>
    /// For up to four reinforcement layers, a tuple of the layer's plan layout name variants.
    /// LagenplanlayoutsAusblenden walks each tuple to hide every variant of the other layers.
    /// </summary>
    internal static InlineArray4<(string rolloutplanDa, string uebersichtsplanDa, string wandmattenanschlagDa, string produktionplanDa)> LagenPlanlayoutlayernamen { get; }

    /// <summary>
    /// The collection expression over constants binds straight to a ReadOnlySpan, so reading this
    /// property allocates no array.
    /// </summary>
    public static ReadOnlySpan<short> GebaeudekomplexMaszstabnennergruppe => [500, 1000];

    /// <summary>
    /// Static initialisation runs in dependency order. The plan layout names must exist before
    /// LagenPlanlayoutlayernamen is derived from them on the line further down.
    /// </summary>
    static PlanlayoutMgr()
    {
        Traversedateipfad = Path.Combine(Application.StartupPath, TraverseDateiname);
        Traverse_Hakenabstand1mBlockdateipfad = Path.Combine(Application.StartupPath, Traverse_Hakenabstand1mDateiname);
        // Maps each single reinforcement layer's two-character code to the plan layout layer name
        // for that layer.
        BewehrungsLagenPlanlayoutlayername = LagenMgr.EinzelBewehrungslagen2CharEN.Select(e => LayerMgr.Layername(Bamlayerkenner.Planlayout, e.Item2.AsSpan())).ToArray().AsReadOnlyArray();
        Fertigungsplanlayernamen = LagenMgr.EinzelBewehrungslagen2CharEN.Select(e => LayerMgr.LayernameProduktionsplanlayout(e.Item2.AsSpan())).ToArray().AsReadOnlyArray();
        // For each plan layout name, combines the name with the three suffixes into one tuple.
        // Bis4Extrahieren then takes the first four such tuples for the inline array.
        LagenPlanlayoutlayernamen = BewehrungsLagenPlanlayoutlayername.Select(pln => pln.HintenanstellenFallsbesetzt(Layernamenssuffixe).Voranstellen(pln).Tuple()).ToArray().Bis4Extrahieren();
        // Assigned here rather than inline, so this table is set in the same static constructor as
        // the layer tables.
        WandEinbauanweisungHauptsatznummer = ["1607", "1608", "1609", "1610", "1611", "1612"];
        SaetzeMitEinheitenInEinbaueinweisung =
        [
            ("1,0m - 1,5m", "3'3\" - 5'"),
            ("0,5m - 0,8m", "1'7\" - 2'8\"")
        ];
    }

    /// <summary>
    /// Returns the layer names to search for layout entities and, through sucheTypen, the entity
    /// type names to search for. With suffixes, the list holds the bare plan layout name and its
    /// production, rollout and overview variants. Without suffixes it holds only the bare name.
    /// </summary>
    private static string[] SucheLayernamen(out string[] sucheTypen, bool suffigierterLayernamenEinschliessen = true, bool getVdImageTyp = false)
    {
        string basslayname = LayerMgr.Layername(Bamlayerkenner.Planlayout);
        string[] ret = suffigierterLayernamenEinschliessen
                        ? [basslayname, basslayname + _LayernamenssuffixProdplan,
                            basslayname + _LayernamenssuffixRolloutplan, basslayname + _LayernamenssuffixUebersichtsplan, basslayname + _LayernamenssuffixUebersichtsplan]
                        : [basslayname];

        // AsBinaryNum turns the flag into 0 or 1. The array therefore has 4 slots, or 5 when
        // images are wanted, and slot 4 then takes vdImage.
        sucheTypen = new string[4 + getVdImageTyp.AsBinaryNum()];
        sucheTypen[0] = nameof(vdText);
        sucheTypen[1] = nameof(vdLine);
        sucheTypen[2] = nameof(vdPolyline);
        sucheTypen[3] = nameof(vdInsert);
        if (getVdImageTyp) { sucheTypen[4] = nameof(vdImage); }
        return ret;
    }

    /// <summary>
    /// Selects plan head objects from the selection's document on all plan layout layer variants,
    /// including images so that an inserted company logo is picked up too.
    /// </summary>
    public static vdSelection GetPlanKopfObjekte(vdSelection sel)
    {
        string[] suchetypen, layernamen;
        layernamen = SucheLayernamen(out suchetypen, true, true);
        return GetObjectsFromDoc(sel, layernamen, suchetypen);
    }

    /// <summary>
    /// Marked obsolete with the error flag set, so any call to it fails at compile time. The body
    /// maps the current phase to the last two characters of the matching plan layout key.
    /// </summary>
    [Obsolete("Wegen Bamlayerkenner.Planlayout_PR", true)]
    private static string Lage2CharsEN_FromLayername(out string planPhaseKey)
    {
        if (Gl.AktuelleBamlayerphase == Bamlayerkenner.Overview)
        {
            string key = Bamlayerkenner.Planlayout_OV.StringValue;
            planPhaseKey = key[^2..];
        }
        else if (Gl.AktuelleBamlayerphase == Bamlayerkenner.RollOut)
        {
            string key = Bamlayerkenner.Planlayout_RO.StringValue;
            planPhaseKey = key[^2..];
        }
        else if (Gl.AktuelleBamlayerphase == Bamlayerkenner.Production)
        {
            string key = Bamlayerkenner.Planlayout_PR.StringValue;
            planPhaseKey = key[^2..];
        }
        else
        {
            planPhaseKey = string.Empty;
        }

        return LagenMgr.Lage2CharsEN_AusLayername(null);
    }    
    
    /// <summary>
    /// Builds a new selection registered with the same document as sel and fills it through a
    /// filter that takes non-deleted entities (Deleted = 0). A null list adds no names for its
    /// criterion. The filter object is disposed after FilterSelect, while the returned selection
    /// stays in use.
    /// </summary>
    private static vdSelection GetObjectsFromDoc(vdSelection sel, IList<string> layernamen, IList<string> typennamen)
    {
        var newSel = new vdSelection("objects");
        newSel.SetUnRegisterDocument(sel.Document);
        using (var filterObj = new vdFilterObject { Deleted = 0 })
        {
            if (layernamen != null)
            {
                foreach (var layerName in layernamen)
                {
                    filterObj.Layers.AddItem(layerName);
                }
            }

            if (typennamen != null)
            {
                foreach (var typeName in typennamen)
                {
                    filterObj.Types.AddItem(typeName);
                }
            }

            newSel.FilterSelect(filterObj);
            return newSel;
        }
    }

    /// <summary>
    /// Fills the production plan placeholders for element name, scale label and machine file name
    /// from the given values. Each filled text has its tag cleared so that later passes skip it.
    /// </summary>
    internal static void VerwalteFertigungsplanTextXProp(vdSelection fertigungsplanlayoutObjs, string teppichBezeichnung, Microsoft.CodeAnalysis.Optional<Maschinendateiformat> maschinendateiformat, string actualScaleLabel)
    {
        // Short label for the machine file format: "-" when no format is given, ".pxml" for pxml,
        // ".tec" for any other value.
        var maschinendateiformatKurzbez = !maschinendateiformat.HasValue ? "-" : maschinendateiformat.Value == Maschinendateiformat.pxml ? ".pxml" : ".tec";

        foreach (vdFigure fig in fertigungsplanlayoutObjs)
        {
            if (fig is not vdText txt) continue;
            string XPropstr = txt.GetXPropStr("0");
            // The empty check must come before reading XPropstr[0], which would otherwise throw on
            // an empty tag.
            if (XPropstr == "") continue;
            if (XPropstr[0] != '$') continue;
            string textstr = "";
            switch (XPropstr)
            {
                case XPropwerte.Elementname: textstr = teppichBezeichnung; break;
                case XPropwerte.BasisMaszstabnenner: textstr = actualScaleLabel; break;
                // A real format label has at least two characters and is appended to the element
                // name, so "T12" with pxml becomes "T12.pxml". The one-character "-" is written
                // alone when no format is given.
                case XPropwerte.Teppichsmaschinendatei: textstr = maschinendateiformatKurzbez.Length >= 2 ? $"{teppichBezeichnung}{maschinendateiformatKurzbez}" : maschinendateiformatKurzbez; break;
                default: break;
            }
            // Unknown tags leave textstr empty and the text untouched.
            if (textstr == "") continue;
            // Clearing tag "0" consumes the placeholder, so this text is no longer treated as a
            // "$" field by this method or by TexteUpdaten.
            txt.SetXPropStr("0", "");
            txt.TextString = textstr;
            txt.Update();
        }
    }

    /// <summary>
    /// Applies the layer state for a plan phase. For Prep it shows and unlocks the general,
    /// overview, rollout and prep layers and hides every per-layer layout. For other phases it
    /// delegates to PlantyplayerSchalten. Placeholder texts are refreshed only when the switch
    /// succeeds or the phase is Prep, and only when texteUpdaten is true.
    /// </summary>
    public static void LayerschutzstatusVerwalten(Bamlayerkenner phase, bool gueltigesDatumstempelAktualisieren = true, Bool texteUpdaten = Bool.True)
    {
        var doc = Gl.Doc();
        string plantypSuffix = "";

        var lageDE = LagenMgr.Lage();
        var stamp = LayerMgr.Get(Bamlayerkenner.Planlayout, null, doc, true);
        var prep = LayerMgr.Get(Bamlayerkenner.Prep, null, doc, true);
        var auktlage2CharsEN = lageDE.ToStr();
        // Production and wall-mat layouts are looked up per current reinforcement layer, while the
        // other stamp layers are looked up by identifier alone.
        var stampPR = LayerMgr.Produktionsplanlayout(doc, auktlage2CharsEN);
        var stampRO = LayerMgr.Get(Bamlayerkenner.Planlayout_RO, null, doc, true);
        var stampOV = LayerMgr.Get(Bamlayerkenner.Planlayout_OV, null, doc, true);
        var stampPR_prefered = stampPR;
        var stampWM = LayerMgr.Wandmattenanschlagplanlayout(doc, auktlage2CharsEN);

        // Disposing the returned switch at method exit restores undo recording, including after
        // the early return below. None of these visibility changes end up in the undo history.
        using var undoSchaltung = Gl.DocUndoHistory.Schaltung(Schaltzustand.Aus);

        if (phase == Bamlayerkenner.Prep)
        {
            LayerMgr.SichtbarkeitUmschalten_OhneUndoHistorySchaltung(Schaltzustand.Ein, [stamp, stampOV, stampRO, prep]);
            var allestampsln = LagenPlanlayoutlayernamen;
            // An index of -1 matches no position, so the layouts of all reinforcement layers are
            // hidden.
            LagenplanlayoutsAusblenden(doc, allestampsln, (Index)(-1));
            LayerMgr.SetzeWaehlbarkeit_OhneUndoHistorySchaltung(Schaltzustand.Ein, [stamp, stampOV, stampRO]);
        }
        else if (!PlantyplayerSchalten(phase, stamp, prep, stampRO, stampOV, stampWM, stampPR_prefered, out plantypSuffix, out var lagequelle, out var lagestamp))
        {
            // Reached when PlantyplayerSchalten rejects the phase. The stamp layers are turned off
            // and the per-layer layouts are hidden, except the current layer's when the phase is a
            // plan layout phase.
            LayerMgr.SichtbarkeitUmschalten_OhneUndoHistorySchaltung(Schaltzustand.Aus, [stamp, stampOV, stampPR_prefered, stampPR, stampRO, lagestamp]);
            var allestampsln = LagenPlanlayoutlayernamen;
            LagenplanlayoutsAusblenden(doc, allestampsln, LayerMgr.IsFuerPlanlayout(phase) ? lagequelle : (Index)(-1));

            return;
        }

        // Text refresh uses the suffix returned by PlantyplayerSchalten, which stays empty for
        // Prep.
        if (texteUpdaten == Bool.True) PlanlayoutTexteAktualisieren(doc, plantypSuffix, gueltigesDatumstempelAktualisieren);
    }

    /// <summary>
    /// Rewrites every "$"-tagged text in the given selection and, when requested, in the plan head,
    /// legend and index row blocks. Text heights are taken from XProperties of layer 0. Returns the
    /// last page-number text it set, so the caller can continue the page count.
    /// </summary>
    internal static (Nichts nichts, vdText? txtGefMitD_225vom250abstandOenrecht) TexteUpdaten(vdDocument doc, string layoutLayername, vdSelection _eingabelayoutTexte, bool dispose_vdSelection, string _planartSuffix, bool gueltigenDatumstempelAktualisieren = true, string? planartname = null, Bool3states querlageIsSichtbar = Bool3states.Egal, int anfangSseitennummer = 1, bool imDocumentVorhandenenLayouttexteBerueksichtigen = true)
    {
        var auktlage2CharsEN = LagenMgr.Lage();
        // When dispose_vdSelection is true, the caller's selection is used directly and disposed
        // here. Otherwise a new selection is filled with copies of its members and disposed
        // instead, leaving the caller's selection intact.
        using var eingabelayoutTexte = dispose_vdSelection ? _eingabelayoutTexte : new vdSelection();
        // Reserves room for the input plus, when document block texts are included, about as many
        // again. AsBinaryNum gives 1 or 0 for the flag.
        eingabelayoutTexte.EnsureCapacity(_eingabelayoutTexte.Count + (imDocumentVorhandenenLayouttexteBerueksichtigen.AsBinaryNum() * _eingabelayoutTexte.Count));
        if (eingabelayoutTexte != _eingabelayoutTexte) eingabelayoutTexte.AddRange(_eingabelayoutTexte);
        if (imDocumentVorhandenenLayouttexteBerueksichtigen)
        {
            eingabelayoutTexte.AddEntitiesFrom<vdText>(doc.Blocks.FindName_(PlankopfBlockname));
            eingabelayoutTexte.AddEntitiesFrom<vdText>(doc.Blocks.FindName_(BetonStabLegendeBlockname));
            eingabelayoutTexte.AddEntitiesFrom<vdText>(doc.Blocks.FindName_(IndexzeileBlockname));
        }
        // Egal asks LagenMgr whether transverse reinforcement objects are switched on. Wahr forces
        // true and every other state gives false.
        bool isBauplanlayout = querlageIsSichtbar switch
        {
            Bool3states.Egal => LagenMgr.QuerrichtungsBewehrungsobjekteIsEingeschaltet(),
            Bool3states.Wahr => true,
            _ => false,
        };
        // Production-style text scaling applies only to the overview and production suffixes; the
        // rollout and empty suffixes skip it.
        bool prodplanTxtaktualisieren = PlantypSuffixBesetzt(_planartSuffix);
        var docLayeridxXProps = doc.Layer_0();
        // Scale for production text heights: the paper-relative factor times 8500 / 4500. A
        // relative factor of 1 therefore yields about 1.889. Non-production suffixes use 1.
        var skalierfaktorTextheiteProdAufPlankopfBasis = prodplanTxtaktualisieren ? RelativSkalierfaktor(Gl.AktuellesBauteil.ProduktionsplanpapierZEinh(), true) * BasisPlankopfbreiteMM / BasisPlankopfbreiteProdplanMM : 1;
        vdText? txtGefMitD_225vom250abstandOenrecht = null;
        foreach (var entity in eingabelayoutTexte)
        {
            if (entity is not vdText txt) continue;
            string XPropstr = txt.GetXPropStr("0");
            if (!XPropstr.StartsWith('$')) continue;
            // A date text is left alone only when dates are not to be refreshed and its current
            // text already parses as a date. Every other tag, or an unparsable date, is rewritten.
            if (gueltigenDatumstempelAktualisieren || XPropstr != XPropwerte.Datum || !DateOnly.TryParse(txt.TextString, out _))
            {
                if (XPropstr == XPropwerte.Seitenanzahl)
                {
                    // The page count is reset to "0" here and is expected to be set once all pages
                    // are known.
                    txt.TextString = "0";
                }
                else if (XPropstr == XPropwerte.Seitenummer)
                {
                    // Post-increment numbers pages in encounter order. With a start of 1, the
                    // first page-number text gets "1" and the next "2", and the last one is kept
                    // for the return value.
                    txt.TextString = (anfangSseitennummer++).ToString();
                    txtGefMitD_225vom250abstandOenrecht = txt;
                }
                else if (prodplanTxtaktualisieren && XPropstr == XPropwerte.Bauteilbez)
                {
                    txt.TextString = SprachenMgr.Element_Nr;
                }
                else if (XPropstr == XPropwerte.Planart)
                {
                    // Without a plan type name the existing plan type text is kept.
                    if (planartname != null) txt.TextString = planartname;
                }
                else
                {
                    // Every remaining tag is resolved from model data for the current
                    // reinforcement layer, with the current text passed along.
                    txt.TextString = ModelltextFuerXPropertyinhaber(auktlage2CharsEN, isBauplanlayout, XPropstr, null, txt.TextString);
                }

                // Layer 0 of the document stores a height per tag under the tag's own name. Values
                // rejected by IsNaNOrNpositivN keep the text's current height.
                double textheiteNachXProperty = docLayeridxXProps.XProp<double>(XPropstr).val;
                if (!textheiteNachXProperty.IsNaNOrNpositivN())
                {
                    // Only texts on a layer ending with the plan suffix, or on the given layout
                    // layer, get the production scale; other texts use the stored height
                    // unchanged.
                    if (prodplanTxtaktualisieren)
                        if (txt.Layer.Name.EndsWith(_planartSuffix) || txt.Layer.Name == layoutLayername)
                            textheiteNachXProperty *= skalierfaktorTextheiteProdAufPlankopfBasis;
                    // The height is assigned only when it differs, which avoids needless changes
                    // on unchanged texts.
                    if (txt.Height != textheiteNachXProperty) txt.Height = textheiteNachXProperty;
                }
                txt.Update();
            }
        }
        // The first element is only a placeholder value; the useful result is the last page-number
        // text, or null when none was found.
        return (default, txtGefMitD_225vom250abstandOenrecht);
    }

    /// <summary>
    /// True only for the overview and production suffixes. TexteUpdaten uses it to switch on
    /// production text scaling.
    /// </summary>
    private static bool PlantypSuffixBesetzt(string _planartSuffix) => _planartSuffix == _LayernamenssuffixUebersichtsplan || _planartSuffix == _LayernamenssuffixProdplan;

    /// <summary>
    /// Moves the user's selected plan layout entities onto the plan layout layer of the current
    /// reinforcement layer. It also appends "-" and the layer's two-character code to each
    /// non-empty tag, so "$da" becomes "$da-" followed by the code. Both paths return true.
    /// </summary>
    internal static bool LokalisiereXPropertiesFuerAktuellage(vdDocument doc)
    {
        var selEnts = doc.GetBenutzerauswahlen();
        if (selEnts.IsNullOrEmpty())
        {
            // With nothing selected the user is only informed, and the method still reports true.
            MsgBox.Inform(SprachenMgr.KeinObjektAusgewaehlt(), Tx.T("Planlayout für Bewehrungslage lokalisieren"));
            return true;
        }
        
        var lageDE = LagenMgr.Lage();
        string auktlage2CharsEN = lageDE.ToLage2CharsEN().ToStr();
        vdLayer bewText_active = LayerMgr.Get(Bamlayerkenner.Planlayout, lageDE, doc);
        foreach (vdFigure entity1 in selEnts)
        {
            // Only entities whose layer name contains the plan layout identifier are moved; other
            // selected entities are ignored.
            if (!entity1.Layer.Name.Contains(Bamlayerkenner.Planlayout)) continue;
            entity1.Layer = bewText_active;
            string tagNam = entity1.GetXPropStr("0");
            if (tagNam != "")
                entity1.SetXPropStr("0", tagNam + "-" + auktlage2CharsEN);
        }

        return true;
    }

    /// <summary>
    /// Handles the plan status (index) rows for each page frame. With sichern, it snapshots the
    /// current index row as a new, frozen block placed above the existing rows. With
    /// datumstempelAktualisieren, it writes today's date into the live row.
    /// </summary>
    internal static void PlanstatuszeileMgmt(vdDocument doc, Bool sichern = Bool.True, bool datumstempelAktualisieren = true)
    {
        // Nothing to do when neither snapshotting nor date refresh is requested.
        if (sichern == Bool.False && !datumstempelAktualisieren) return;
        // Takes inserts of every block whose name starts with the index-row name, so earlier
        // time-stamped snapshots are included and counted into each frame's group.
        var indexzeilenObjektinserts = ((Dictionary<string, object>)SharedVDraw.UnsafeAccess.vdBlocksDictionary(doc.Blocks)).Select<vdBlock>(e => e.StartsWith(IndexzeileBlockname)).SelectMany(e => e.Inserts());
        if (!indexzeilenObjektinserts.Any()) return;

        var aussenrahmen = doc.Seitenrahmen(default).OfType<vdPolyline>();
        // Groups inserts by the first outer page frame whose bounding box fully contains them.
        // Inserts outside every frame fall into the null group.
        var indexzeilenObjektinserts_NachAussenrahmenGruppiert = indexzeilenObjektinserts.GroupBy(e => aussenrahmen.FirstOrDefault(rahmen => e.BoundingBox.IsIn(rahmen.BoundingBox, false)));

        int nreingefugterIndexeintrag = 0;
        int nicht_einzufuegenderIndexeintrag = 0;
        // One sortable time stamp is shared by all snapshots of this call, so copies made together
        // carry the same time part in their names.
        var sichertimestamp = DatumZeit.JetztSortierbar();

        // Buffer for the counter formatted with "D4", so counter 3 is written as "0003".
        Span<char> nrZuPlanindex_str = stackalloc char[11];
        foreach (var ent in indexzeilenObjektinserts_NachAussenrahmenGruppiert)
        {
            if (ent.Key == null) continue; // Betrifft Bemaßung-Beschriftung zwischen Pläne in Seitenrahmen
            // The counter increases for every frame group, including groups that lack the live
            // row. Snapshot numbers therefore follow frame order.
            nreingefugterIndexeintrag++;
            // Only the insert of the exact, un-suffixed block name is the live row; snapshot
            // copies never match.
            var insert0 = ent.FirstOrDefault(e => e.Block.Name == IndexzeileBlockname);
            if (insert0 == null)
            {
                nicht_einzufuegenderIndexeintrag++;
                continue;
            }

            if (sichern == Bool.True)
            {
                // Copies the live row's block under the name "<index row>_<time stamp>_<NNNN>", so
                // each snapshot has its own block.
                var clonedBlock = doc.Blocks.AddFromDocument($"{IndexzeileBlockname}{Blocknamenkomponententrenner}{sichertimestamp}{Blocknamenkomponententrenner}{nreingefugterIndexeintrag.ToSpan_Invariant(nrZuPlanindex_str, "D4")}", insert0.Block.ToDocument());
                var insertClone = new vdInsert(doc, clonedBlock, insert0.InsertionPoint, insert0.Rotation, insert0.Xscale, insert0.Yscale, insert0.Zscale);
                // Moves the copy from the live row's lower-left corner to the upper-left corner of
                // the group's last insert. Snapshots therefore stack upward above the existing
                // rows of that page.
                SelectionExtensions.Move(insertClone, insert0.InsertionPoint, insert0.BoundingBox.LowerLeft().VectorTo(ent.Last().BoundingBox.UpperLeft)); // Für verbundene Planindizes bei einer Seitenrazeile, über mehrere Planlayoutseiten
                using var temp_sel = new vdSelection();
                temp_sel.AddEntitiesFrom<vdText>(insertClone.Block);
                foreach (vdText txt in temp_sel)
                {
                    // Clearing the tags turns the copied texts into plain text, so later text
                    // refreshes leave the frozen snapshot unchanged.
                    if (txt.GetXPropStr("0", null) != null) txt.SetXPropStr("0", "");
                }
                doc.Blocks.Add(clonedBlock); doc.AddEntity(insertClone); 
                insertClone.Invalidate();
                // LastEntity is the insert just added, which takes the live row's layer.
                doc.LastEntity().Layer = insert0.Layer;
            }
            if (datumstempelAktualisieren)
            {
                // Looks up the date-tagged text in the live row's block. When found, it is
                // replaced by a clone showing today's date in the current culture's short format.
                if (insert0.Block.Entities.FindFromXProperty<vdEntities, vdText, string>("0", XPropwerte.Datum, out Index found).Identity(out var vdtxt) != null)
                    insert0.Block.Entities.ReplaceItemWithClone<vdText>(found, DateTime.Today.ToShortDateString());
            }
        }
        // One warning covers all frames whose group had no live index row.
        if (nicht_einzufuegenderIndexeintrag > 0) MsgBox.Warn(SprachenMgr.FehlenderBlock(IndexzeileBlockname, "..."), SprachenMgr.Planindex_Anmerkungen(" & "));
    }

    /// <summary>
    /// For imperial paper, returns the A4-equivalent format of the part's paper and a factor
    /// combining the millimetre-to-inch and inch-to-millimetre factors with the ratio of that
    /// format's width to A4's width. For metric, returns A4 and 1.
    /// </summary>
    internal static (Papierformat plpapierformat, float maszKorrekturFuersGrafikfenster_imperilSuitable) A4orEquiv(bool imperial) 
        => imperial ? (Gl.AktuellesBauteil.Papier.Item1.A4Equiv().Identity(out var plfA4equiv), Einheiten.FLT_FactorMmToIn * plfA4equiv.Papiermasze(false).Breite * Einheiten.FLT_FactorInToMm / Papierformat.A4.Papiermasze(false).Breite) : (Papierformat.A4, 1);
    
    /// <summary>
    /// Scale ratio to the base denominator times the paper's width over the width of its standard
    /// basic format. A ratio of 2 on a paper as wide as its basic format gives 2.
    /// </summary>
    internal static double RelativSkalierfaktor(Papierformat paper, bool landscape = true) => Gl.AktuellesBauteil.MaszstabnennerVerhaeltnisZuBasis * paper.Papiermasze(landscape).Breite / paper.StandardformatsBasic().Papiermasze(landscape).Breite;

    /// <summary>
    /// Rebuilds the polyline as a rectangle hanging left and up from its lower-right corner. The
    /// vertex order is lower-right, lower-left, upper-left, upper-right, which runs clockwise.
    /// Width and height are layout measures converted to model units.
    /// </summary>
    internal static void MakeLayoutPolyRectangular(vdPolyline layoutPoly, double breite, double hoehe, gPoint? lowerRightInsertionPt = null)
    {
        // The anchor is read before RemoveAll clears the list and is added back as the first
        // vertex.
        var lowerRightInsertionVertex = lowerRightInsertionPt ?? layoutPoly.VertexList[0];
        var lowerLeftInsertVertex = new gPoint(lowerRightInsertionVertex.x - breite.LayoutmaszToModellmasz(), lowerRightInsertionVertex.y);
        var upperLeftInsertVertex = new gPoint(lowerLeftInsertVertex.x, lowerLeftInsertVertex.y + hoehe.LayoutmaszToModellmasz());
        var upperRightInsertVertex = new gPoint(lowerRightInsertionVertex.x, upperLeftInsertVertex.y);

        layoutPoly.VertexList.RemoveAll();
        layoutPoly.VertexList.Add(lowerRightInsertionVertex);
        layoutPoly.VertexList.Add(lowerLeftInsertVertex);
        layoutPoly.VertexList.Add(upperLeftInsertVertex);
        layoutPoly.VertexList.Add(upperRightInsertVertex);
        layoutPoly.Update();
    }

    /// <summary>
    /// Finds the outer and inner page frame among the polylines on the plan layout layer, or on its
    /// production variant. The first two such polylines are taken and ordered by area.
    /// </summary>
    internal static (vdPolyline? Aussenrahmen, vdPolyline? Innenrahmen) GetPlanrahmen(vdSelection sel, bool prodplan)
    {
        vdPolyline? aussenrahmen = null, innenrahmen = null;
        string ln = LayerMgr.Layername(Bamlayerkenner.Planlayout);
        if (prodplan) ln += _LayernamenssuffixProdplan;
        foreach (vdFigure entity in sel)
        {
            if (entity.Layer.Name != ln) continue;
            if (entity is not vdPolyline poly) continue;
            // The first match fills the inner slot and the second fills the outer slot; the loop
            // stops at the second.
            if (innenrahmen == null)
                innenrahmen = poly;
            else
                aussenrahmen = poly;

            if (aussenrahmen != null) break;
        }

        // Fewer than two frame polylines gives a tuple of two nulls.
        if (innenrahmen == null || aussenrahmen == null) return new();
        // The larger area is always treated as the outer frame, whatever order the selection had.
        if (innenrahmen.Area() > aussenrahmen.Area()) (innenrahmen, aussenrahmen) = (aussenrahmen, innenrahmen);

        // Tags the frames with "Ty" values so other code can tell outer and inner frames apart by
        // XProperty.
        aussenrahmen.SetXPropStr("Ty", "Frame");
        innenrahmen.SetXPropStr("Ty", "FrameI");
        return (aussenrahmen, innenrahmen);
    }

    /// <summary>
    /// Inserts one quantity-table sheet from the production template to the left of the given
    /// point. It increments the page index, strips texts, lines and the legend from the new
    /// entities, and keeps the logo. Returns both frames and the upper-left insertion point for the
    /// table content.
    /// </summary>
    internal static (vdPolyline? Aussenrahmen, vdPolyline? Innenrahmen, gPoint? insPt_UntenLinksWennNichtErstelltAmEingabepunkt) FuegeMengentabellenrahmenEin(vdDocument doc, gPoint? insPt_UntenRecht, ref Index pageindex, Papierformat paper)
    {
        // pageindex is passed by reference, so the caller's page counter advances with each sheet.
        pageindex++;
        doc.MarkEntsCount();
        // Entity count before insertion; MengentabellenlayoutBereinigen only looks at entities
        // from this index on.
        int anfang_entsindex = doc.ActiveLayOut.Entities.Count;
        var (Aussenrahmen, Innenrahmen) = Einfuegen(doc, AbgeleiteterPlan.Mengentabelle, DateinameProd, insPt_UntenRecht);
        if (Aussenrahmen == null) return new ();
        MengentabellenlayoutBereinigen(doc, (Index)anfang_entsindex, out var mengtBamlogo);
        Aussenrahmen.SetXPropInt("Page", (int)pageindex);
        insPt_UntenRecht ??= doc.LastPoint;
        double oberer_B_abstand = Innenrahmen.BoundingBox.Bottom - Aussenrahmen.BoundingBox.Bottom;
        double rechter_abstand = Aussenrahmen.BoundingBox.Right - Innenrahmen.BoundingBox.Right;
        // Upper-left content point: the given lower-right point moved left by the inner width plus
        // the right margin and up by the inner height plus the bottom gap. For point (1000, 0),
        // inner 180 × 270, margin 10 and gap 20, it is (810, 290).
        var einfgpkt_UntenLinks = new gPoint(insPt_UntenRecht.x - (Innenrahmen.BoundingBox.Width + rechter_abstand), insPt_UntenRecht.y + (Innenrahmen.BoundingBox.Height + oberer_B_abstand));
        if (mengtBamlogo != null)
        {
            // Logo margins are given in millimetres and converted to inches first on imperial
            // paper, then to model units.
            var uMmtoLayoutMaszFact = paper.IsImperial() ? Einheiten.FactorMmToIn : 1d;
            double bamlogoRandabstandRechst = (3 * uMmtoLayoutMaszFact).LayoutmaszToModellmasz(), bamlogoRandabstandUnten = (2 * uMmtoLayoutMaszFact).LayoutmaszToModellmasz();
            var insPt_BamLogoUnten = bamlogoRandabstandRechst;
            // Lowers the content point by the logo height plus the bottom margin, places the logo
            // there shifted right by the side margin, then lowers the point once more by the
            // bottom margin.
            einfgpkt_UntenLinks -= new gPoint(0, mengtBamlogo.BoundingBox.Height + bamlogoRandabstandUnten);
            mengtBamlogo.InsertionPoint = einfgpkt_UntenLinks + new gPoint(insPt_BamLogoUnten, 0);
            mengtBamlogo.Update();
            einfgpkt_UntenLinks.y -= bamlogoRandabstandUnten;
        }

        return new (Aussenrahmen, Innenrahmen, @einfgpkt_UntenLinks);
    }

    /// <summary>
    /// Linear scan of the current document's blocks for an exact name match.
    /// </summary>
    static bool BlockExists(string blockName)
    {
        foreach (var block in Gl.Doc().Blocks)
        {
            if (((vdBlock)block).Name == blockName)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the lower-right corner of the page's outer frame. With the default flag, the point
    /// is shifted right by an A4-equivalent width plus spacing, giving a spot beside the existing
    /// page. Returns null when there is no frame, showing a stop message only when the premise
    /// verifies.
    /// </summary>
    internal static gPoint? AussenrahmenUntenrecht(vdDocument doc, Papierstandard papier, bool umA4EquivBreitePlusSpielraumVerschieben = true, (TruePremise fallsAussenrahmenNichtVorhanden, string layernamMeldg) fallsNichtVorhanden = default)
    {
        if (doc.Seitenaussenrahmen() is { } rect)
        {
            gPoint insPt = new (rect.BoundingBox.LowerRight);
            // The shift is a layout measure and is converted to model units before being added.
            if (umA4EquivBreitePlusSpielraumVerschieben) insPt.x += papier.A4EquivBreitePlusSpielraum().LayoutmaszToModellmasz();
            return insPt;
        }
        if (fallsNichtVorhanden.fallsAussenrahmenNichtVorhanden.Verifiziert())
        {
            MsgBox.Stop(Tx.T("Sie müssen ein Planlayout einfügen, bevor Sie diese Funktion ausführen können!"), fallsNichtVorhanden.layernamMeldg ?? "Plan layout: " + Tx.T("Rahmen"));
        }
        return null;
    }

    /// <summary>
    /// Opens the production template in a new document component and translates its captions for
    /// the current unit system. On open failure it hides the busy window, reports the path,
    /// disposes the component and returns null.
    /// </summary>
    internal static vdDocument? DateilesenA4(bool imperial, Bool melmerenArtWall)
    {
        string file = DateipfadProd;
        var dvdoc_stamp = new vdDocumentComponent();
        var doc_stamp = dvdoc_stamp.Document;
        if (!doc_stamp.Open(file))
        {
            Gl.Besetztstatusfenster.Verbergen();
            MessageBox.Show($"Cannot find template file ({file})");
            dvdoc_stamp.Dispose();
            return null;
        }
        foreach (var entity in doc_stamp.ActiveLayOut.Entities)
        {
            string str = "";
            if (entity is vdText txt && txt.TextString.Length >= 1)
            {
                // Texts longer than one character are translated. For one-character texts str
                // stays empty, so the next line sets them to an empty string.
                if (txt.TextString.Length > 1)
                    txt.TextString = str = GetPlankopfStr(txt.TextString, imperial, melmerenArtWall);
                txt.TextString = str;
                txt.Update();
            }
        }
        return doc_stamp;
    }

    /// <summary>
    /// Inserts the normal plan layout, using the wall template when the part type has the Wand
    /// flag. It marks the new outer frame as page 1 and reapplies the layer state for the current
    /// phase. The return is true whether or not a frame was found.
    /// </summary>
    internal static bool FuegePlanlayoutEin(vdDocument doc)
    {
        var aussenrahmen = Einfuegen(doc, AbgeleiteterPlan.Nicht, Enum_.HasFlag_(Gl.AktuellesBauteil.Typ, MelmerenArten.Wand) ? DateinameWall : Dateiname).Aussenrahmen;
        aussenrahmen?.SetXPropInt("Page", 1);
        LayerschutzstatusVerwalten(Gl.AktuelleBamlayerphase);
        return true;
    }

    /// <summary>
    /// Shared insertion path for normal and derived plans. It resolves the template path, units and
    /// paper, inserts and adjusts the layout objects, and then adds the company logo inside the
    /// inner frame. Returns nulls when either frame is missing.
    /// </summary>
    internal static (vdPolyline? Aussenrahmen, vdPolyline? Innenrahmen) Einfuegen(vdDocument doc, AbgeleiteterPlan plan, [ConstantExpected] string dateiname, gPoint? insertionPt = null, vdDocument? docPlanlayout = null, bool docRedraw = true)
    {
        // Factor applied later to the logo: millimetres-to-inches when the document is imperial,
        // otherwise 1.
        double einheitFakt = doc.IsInImperialUnits() ? Einheiten.FactorMmToIn : 1;
        // A normal plan gets the default tuple (false, default format). Derived plans get (true,
        // A4 equivalent of the part's first paper entry).
        var prodplan = plan == AbgeleiteterPlan.Nicht ? default : (true, Gl.AktuellesBauteil.Papier.Item1.A4Equiv());
        // Derived plans use the A4 equivalent; normal plans use the part's second paper entry.
        var paper = prodplan.Item1 ? prodplan.Item2 : Gl.AktuellesBauteil.Papier.Item2;
        string quelldateipfad = Path.Combine(Application.StartupPath, dateiname);
        var (Aussenrahmen, Innenrahmen) = PlanlayoutEinfuegen(doc, plan, prodplan, quelldateipfad, insertionPt, true, docPlanlayout, docRedraw);
        // The logo is placed relative to the inner frame, so nothing more is done without both
        // frames.
        if (Aussenrahmen == null || Innenrahmen == null) return (null, null);
        FirmenlogoEinfuegen(doc, einheitFakt, plan, (paper, plan != AbgeleiteterPlan.Nicht), Innenrahmen);
        return (Aussenrahmen, Innenrahmen);
    }

    /// <summary>
    /// Country text for the logo: the producer's country, or "International" when no addresses
    /// exist or the country contains "Muster".
    /// </summary>
    private static string BamLogoLand() => Gl.AktuellesProjekt.Addresses != null && !Gl.AktuellesProjekt.Addresses.Produzent.Land.Contains("Muster") ? Gl.AktuellesProjekt.Addresses.Produzent.Land : "International";

    /// <summary>
    /// Replaces the first text reading "International" inside the logo block with the country text.
    /// It then updates the block and redraws the insert, and stops after that one text.
    /// </summary>
    private static void TranslateBamteclogo(vdInsert bamlogo)
    {
        foreach (var element in bamlogo.Block.Entities)
        {
            if (element is vdText text && text.TextString == "International")
            {
                text.TextString = BamLogoLand();
                text.Update();
                bamlogo.Block.Update();
                bamlogo.Invalidate();
                return;
            }
        }
    }

    /// <summary>
    /// Translates the logo of the first insert whose block has the given name; any later inserts of
    /// that block are left as they are.
    /// </summary>
    private static void TranslateBamteclogo(vdSelection selectedObjs, string blockname)
    {
        foreach (var entity in selectedObjs)
        {
            if (entity is not vdInsert insert) continue;
            if (insert.Block.Name == blockname)
            {
                TranslateBamteclogo(insert);
                return;
            }
        }
    }

    /// <summary>
    /// Translates every entity of a freshly inserted layout. Plain texts go through the fixed
    /// caption map. Inserts are dispatched by block name to the legend, installation instruction,
    /// plan head and cut-symbol translators. The index row is optionally exploded into its parts.
    /// </summary>
    private static void TranslatePlanlayout(vdDocument doc, vdSelection selectedObjs, bool explodeIndexRow = true, [Ermittlung("BamBauplantyp")] Bool3states isBauplanlayout = Bool3states.Egal)
    {
        // Inside this method, calls by this name resolve to the local function rather than the
        // static method of the same name and body.
        void UebersetzeEinbauanweisung(vdInsert ins, bool isImperial)
        {
            var einbauan = Einbauanweisung();
            foreach (vdFigure entity in ins.Block.Entities)
            {
                var textEin = entity as vdText;
                if (textEin == null)
                {
                    if (entity is vdMText mTextEin)
                    {
                        // Splits the MText at ';'. The first segment that parses as an integer is
                        // used as a translation key, and the whole MText becomes that translation,
                        // so "abc;1590" becomes the text of key 1590.
                        var textArr = mTextEin.TextString.AsSpan();
                        foreach (var teilbez in textArr.Split(';'))
                        {
                            if (int.TryParse(textArr[teilbez], out var zahl))
                            {
                                mTextEin.TextString = Tx.T(zahl);
                                mTextEin.Update();
                                break;
                            }
                        }
                        if (!isImperial) continue;
                        uebersetzeEinzelgleisigeWerteFuerImperial(mTextEin);
                        continue;
                    }
                }

                if (textEin != null)
                {
                    if (textEin.TextString.Length > 1)
                    {
                        // Parses up to the first four characters as a number. A trailing digit is
                        // then required as the line number before anything is replaced.
                        if (int.TryParse(textEin.TextString.AsSpan(0, textEin.TextString.Length.Min(4)), out var num4Zeichen))
                        {
                            var textstr = textEin.TextString;
                            if (textstr[^1].IsNumber(out var liniennummer))
                            {
                                // Keys 1581 to 1586 pick a row of the pre-wrapped instruction
                                // table, and the trailing digit picks the column. For "1583_2" the
                                // text becomes row 2, column 2. Other keys are translated whole.
                                textEin.TextString = num4Zeichen > 1580 && num4Zeichen < 1587
                                                ? einbauan[num4Zeichen - 1581, liniennummer]
                                                : Tx.T(num4Zeichen);
                                textEin.Update();
                            }
                        }
                        if (isImperial) uebersetzeEinzelgleisigeWerteFuerImperial(textEin);
                    }
                }
            }
        }
        // Collects the entity indexes of each wall instruction line: the lead sentence's lines and
        // each main sentence's lines. It then refills those MTexts with the translated sentences
        // wrapped to 58 or 36 characters.
        void UebersetzeWandEinbauanweisung(vdInsert ins)
        {
            InlineSammlung4<Index> hauptsatzIndexen = default;
            Span<InlineSammlung4<Index>> liniensatzIndexenInSaetzeNachHauptsatz = stackalloc InlineSammlung4<Index>[WandEinbauanweisungHauptsatznummer.Count];
            hauptsatzIndexen.WerteSetzen(Index.DefaultUngueltig());
            liniensatzIndexenInSaetzeNachHauptsatz.WerteSetzen(Index.DefaultUngueltig());
            var hauptsatznummerArr = WandEinbauanweisungHauptsatznummer.AsSpan();
            for (int iEntity = 0; iEntity < ins.Block.Entities.Count; iEntity++)
            {
                var entity = ins.Block.Entities[iEntity];
                if (entity is not IvdTextCommon cmnTxt) continue;
                var textArr = cmnTxt.TextString.AsSpan();
                // Lead-sentence lines are recognised by "1601", and the digit at position 5 picks
                // one of four slots.
                if (textArr.Contains("1601", StringComparison.Ordinal))
                {
                    if (int.TryParse(textArr.Slice(5, 1), out var liniennummer))
                    {
                        Span<Index> liniensatzIndexenInSaetzeNachHauptsatz_span = hauptsatzIndexen;
                        liniensatzIndexenInSaetzeNachHauptsatz_span[liniennummer] = (Index)iEntity;
                    }
                    continue;
                }
                // Texts of five characters or less, or without any main sentence number, are not
                // sentence lines; if wholly numeric they are translated as a key.
                if (textArr.Length <= 5 || textArr.IndexOfAny(hauptsatznummerArr, StringComparison.Ordinal).Gruppe.Identity(out var gefundeneSatznummer).Ungueltig())
                {
                    if (int.TryParse(textArr, out var zahl))
                    {
                        cmnTxt.TextString = Tx.T(zahl);
                        entity.Update();
                    }
                    continue;
                }
                if (!int.TryParse(textArr.Slice(5, 1), out var textzeilennummer)) continue;
                // The match's Gruppe value selects the main sentence's buffer, and the digit at
                // position 5 selects its slot. For "1608_2", the number 1608 is at array position
                // 1, so slot 2 of buffer 1 is set.
                Span<Index> span = liniensatzIndexenInSaetzeNachHauptsatz[(int)gefundeneSatznummer];
                span[textzeilennummer] = (Index)iEntity;
            }
            // The lead sentence combines keys 1601 and 1602 and is wrapped at 58 characters.
            baueSaetzeUeberMehrereZeilenAuf(ins.Block.Entities, hauptsatzIndexen, Tx.T(1601) + " " + Tx.T(1602), 58);
            for (int i = 0; i < liniensatzIndexenInSaetzeNachHauptsatz.Length; i++)
                baueSaetzeUeberMehrereZeilenAuf(ins.Block.Entities, liniensatzIndexenInSaetzeNachHauptsatz[i], Tx.T(int.Parse(WandEinbauanweisungHauptsatznummer[i])), 36);
        }
        // Shifts the leading layer digit of two-character labels by the part's layer offset. With
        // offset 2, "1x" becomes "3x". For walls, only texts whose "LagePos" XProperty holds a
        // valid number are changed.
        void UebersetzeEinbaulagepositionen(vdInsert einbaulagennummerIns, bool xPropertyPruefen)
        {
            // A zero offset changes nothing, so the loop is skipped.
            if (Gl.AktuellesBauteil.OffsetAufLageneinbaureihenfolge == 0) return;
            Span<char> outputpuffer_2check = stackalloc char[3];

            foreach (vdFigure entity in einbaulagennummerIns.Block.Entities)
            {
                if (entity is not IvdTextCommon cmnTxt) continue;
                if (xPropertyPruefen)
                {
                    if (Itemsgruppen.Item1(entity.XProp<byte>("LagePos"), out byte lage) == null) continue;
                    if (new LaufendeNr<byte>(lage).Ungueltig()) continue;
                }
                // Only texts of exactly two characters whose first character is a digit inside the
                // base reinforcement layer range are shifted.
                if (!cmnTxt.TextString.IsNullOrWrongLength(2) && cmnTxt.TextString[0].IsNumber(out byte bewelage) && Bewehrungslage<byte>.Basisbereich.Miteinschliesst(bewelage))
                {
                    cmnTxt.TextString = cmnTxt.TextString.ReplaceAt(0, (Gl.AktuellesBauteil.OffsetAufLageneinbaureihenfolge + bewelage).ToSpan_Invariant(outputpuffer_2check));
                    entity.Update();
                }
            }
        }
        // Translates every text of the cut symbol longer than one character.
        void UebersetzeBandSchneidensymbol(vdInsert ins)
        {
            foreach (vdFigure entity in ins.Block.Entities)
            {
                if (entity is not IvdTextCommon cmnTxt) continue;
                if (cmnTxt.TextString.Length > 1)
                {
                    cmnTxt.TextString = SprachenMgr.Uebersetze(cmnTxt.TextString);
                    entity.Update();
                }
            }
        }
        // Replaces each wholly numeric text of the insert with the translation of that key.
        void UebersetzeSatznummer(vdInsert ins)
        {
            foreach (vdFigure entity in ins.Block.Entities)
            {
                if (entity is IvdTextCommon cmnTxt && int.TryParse(cmnTxt.TextString.AsSpan(), out int satznr))
                {
                    cmnTxt.TextString = Tx.T(satznr);
                    entity.Update();
                }
            }
        }

        // Builds a 6 × 6 table: for each of keys 1581 to 1586, up to six lines of at most 37
        // characters each, cut at whole words.
        string[,] Einbauanweisung()
        {
            string[,] einbauanweisungPre = new string[6, 6];
            // 'Einbauanweisung' wird zeilenweise mit maximal 37 Zeichen für Übersetzungen in unterschiedlichen Sprachen definiert.
            for (int iSatzanfang = 0; iSatzanfang < 6; iSatzanfang++)
            {
                string satzInDeutsch = Tx.T(iSatzanfang + 1581);
                for (int zeile = 0; zeile < 6; ++zeile)
                {
                    string zeile_geklipptmit37Zeichen = satzInDeutsch.CropWholeWords(37);
                    einbauanweisungPre[iSatzanfang, zeile] = zeile_geklipptmit37Zeichen;
                    // When the remaining text yields an empty crop, that cell and all later cells
                    // of the row are set to "", so the table never holds null.
                    if (zeile_geklipptmit37Zeichen.Length < 1) { for (int i = zeile; i < 6; i++) einbauanweisungPre[iSatzanfang, i] = ""; break; }
                    satzInDeutsch = satzInDeutsch[zeile_geklipptmit37Zeichen.Length..];
                }
            }
            return einbauanweisungPre;
        }

        // Computed once and passed to every translator that needs to switch to imperial units.
        bool ersetzeMetrSymbolMitImperial = doc.IsInImperialUnits();
        bool isWand = Gl.AktuellesBauteil.Typ.HasFlag(MelmerenArten.Wand);
        var stampArtWandOrWand = isWand ? Bool.True : Bool.False;
        foreach (vdFigure entity in selectedObjs)
        {
            // Non-insert entities only get the fixed caption translations; the cast gives null for
            // non-text entities, which EinzeltextUebersetzt treats as no match.
            if (entity is not vdInsert ins) { EinzeltextUebersetzt(entity as IvdText, out string qq); continue; }
            
            if (ins.Block.Name == BetonStabLegendeBlockname) TranslateStahlLegende(ins, ersetzeMetrSymbolMitImperial);
            else if (ins.Block.Name == EinbauReihenfolgeBlockname)
            {
                if (isWand) UebersetzeWandEinbauanweisung(ins);
                else UebersetzeEinbauanweisung(ins, ersetzeMetrSymbolMitImperial);
                // The layer number insert nested in the instruction block gets its layer offset
                // and key translation. For walls, the offset applies only to texts with a valid
                // "LagePos" XProperty.
                if (ins.Block.Entities.FindvdInsert(EinbauLagennummerBlockname).Identity(out var einbaulagennummerIns) != null)
                {
                    UebersetzeEinbaulagepositionen(einbaulagennummerIns, isWand);
                    UebersetzeSatznummer(einbaulagennummerIns);
                }
            }
            else if (ins.Block.Name == PlankopfBlockname) UebersetzePlankopf(ersetzeMetrSymbolMitImperial, ins, stampArtWandOrWand, isBauplanlayout);
            else if (ins.Block.Name == BandSchneidenSymbolBlockname) UebersetzeBandSchneidensymbol(ins);
            // The insert is updated after its block texts change so that the new texts are drawn.
            ins.Update();
            // The index row is exploded through a one-item selection, replacing the insert with
            // its individual entities.
            if (ins.Block.Name == IndexzeileBlockname && explodeIndexRow)
            {
                vdSelection temp = new();
                temp.AddEntity(ins);
                doc.CommandAction.CmdExplode(temp);
            }
        }
    }

    /// <summary>
    /// Translates the first insert of the normal or production steel legend block; others of the
    /// same block are not visited.
    /// </summary>
    private static void TranslateStahlLegende(vdSelection selectedObjs, bool isProd, bool imperial)
    {
        string blockname = isProd ? BetonStabProdLegendeBlockname : BetonStabLegendeBlockname;
        foreach (var entity in selectedObjs)
        {
            if (entity is not vdInsert ent) continue;
            if (ent.Block.Name == blockname) { TranslateStahlLegende(ent, imperial); break; }
        }
    }
    
    /// <summary>
    /// Passes every text and MText of the legend block that has at least two characters through
    /// GetLegendStr.
    /// </summary>
    private static void TranslateStahlLegende(vdInsert stahllegende, bool imperial)
    {
        foreach (var entity in stahllegende.Block.Entities)
        {
            if (entity is not vdText text)
            {
                if (entity is vdMText mText && mText.TextString.Length >= 2)
                {
                    mText.TextString = GetLegendStr(mText.TextString, imperial);
                    mText.Update();
                }
            }
            else if (text.TextString.Length >= 2)
            {
                text.TextString = GetLegendStr(text.TextString, imperial);
                text.Update();
            }
        }
    }

    /// <summary>
    /// Maps a German template caption to its translation key or translated helper text.
    /// "Fertigungsplan" becomes "-" on construction plan layouts. "mm" becomes "in" only for
    /// imperial units. Any other caption falls back to SprachenMgr.Uebersetze.
    /// </summary>
    internal static string GetPlankopfStr(string titel, bool imperialEinheit, Bool melmerenArtWall, [Ermittlung("BamBauplantyp")] Bool3states isBauplanlayout = Bool3states.Egal) => (titel switch
    {
        "Anmerkungen" or "Änderungen" => Tx.T(1580),
        "Datum" => Tx.T(181),
        "Name" => Tx.T(34),
        "Maschinendatei:" or "Maschinensteuerdatei:" => SprachenMgr.Maschinendatei + ":",
        "Betongüte:" => Tx.T(1175) + ":",
        "Betondeckung oben:" => LagenMgr.Betondeckung_Uebersetzt(Lagenseite.Oben, melmerenArtWall.IsTrue()) + ":",
        "Betondeckung unten:" => LagenMgr.Betondeckung_Uebersetzt(Lagenseite.Unten, melmerenArtWall.IsTrue()) + ":",
        "Projekt:" => Tx.T(333) + ":",
        "Projekt-Nr.:" => Tx.T(334) + ":",
        "Bauteil:" => Tx.T(1406) + ":",
        "Elementlage:" => Tx.T(1426), // Objektformblätter nur
        "Planart:" => Tx.T(448) + ":",
        "Plan Nr.:" => Tx.T(1410) + ":",
        "Stabrichtung:" => Tx.T(27) + ":",
        "Übersichtsplan" => Tx.T(451),
        "Rolloutplan" => Tx.T(450),
        "Fertigungsplan" => isBauplanlayout.IsTrue() ? "-" : Tx.T(449),
        "Zu Rolloutplan-Nr.:" or "Rolloutplan-Nr.:" => Tx.T(1208) + ":",
        "Betonstahl:" or "Betonstabstahl:" or "Stahlgüte" => Tx.T(94) + ":",
        "mm" when imperialEinheit => "in",
        "International" => BamLogoLand(),
        _ => SprachenMgr.Uebersetze(titel)
    });

    /// <summary>
    /// Translates one legend caption. The heading keeps its MText width prefix and gets two
    /// translated keys joined. Other texts go through the fixed caption map and, for imperial
    /// units, the bar-diameter conversion.
    /// </summary>
    private static string GetLegendStr(string txt, bool imperialEinheit)
    {
        switch (txt)
        {
            case @"\W1.01;Stabstahllegende":
                txt = @"\W1.01;" + Tx.T(348) + Tx.T(1467); return txt;
            case "mm":
                // A non-imperial "mm" leaves the switch and continues down the general path.
                if (imperialEinheit) { txt = "in"; return txt; } break;
        }
        if (EinzeltextUebersetzt(txt, out var uebersetzt)) txt = uebersetzt;
        if (imperialEinheit) txt = ZuImperialeinheiten(txt);

        return txt;

        // Removes "mm" and replaces the diameter number after 'Ø' (or 'ø') with an imperial bar
        // number. For "Ø12 B500" the digits "12" are mapped by ImperialEquivBarNrOf, and " B500"
        // is appended after "#n".
        string ZuImperialeinheiten(string r)
        {
            r = r.Replace("mm", string.Empty);
            int ind = r.IndexOf('Ø');
            if (ind == -1)
                ind = r.IndexOf(char.ToLower('Ø'));
            /* If r contains Ø char trim the number after it and convert it to related Imperial unit number*/
            if (ind > -1)
            {
                string startR = r[..ind];
                int zweiteDigitAnfang = ind + 1;
                string zahlalsZeichenketteStr = string.Empty;
                // Non-digit characters before the first digit are skipped. Collection stops at the
                // first non-digit after the digits, leaving the index on that character.
                for (; zweiteDigitAnfang < r.Length; ++zweiteDigitAnfang)
                {
                    /* Remove all alfabetic chars and leave only digits */
                    if (char.IsDigit(r[zweiteDigitAnfang]))
                        zahlalsZeichenketteStr += r[zweiteDigitAnfang];
                    else
                    if (zahlalsZeichenketteStr != string.Empty)
                        break; // Break when there are no more digits
                }
                /* Check if the string actually contains a valid number */
                if (byte.TryParse(zahlalsZeichenketteStr, out byte zahl))
                {
                    /* Convert it to Imperial number */
                    string imperial = "#" + Rundstahlmasz.ImperialEquivBarNrOf(zahl);
                    // When no direct equivalent exists, diameters up to 8 take the RebarNr2 bar
                    // number, 24 takes the equivalent of 25, and anything else gives "-".
                    if (imperial == "#0")
                    {
                        if (zahl <= 8)
                            imperial = "#" + Rundstahlmasz.RebarNr2.BarNr;
                        else if (zahl == 24)
                            imperial = "#" + Rundstahlmasz.ImperialEquivBarNrOf(25);
                        else imperial = "-";
                    }
                    /* Generate full string */
                    string completeIm = startR + imperial;
                    // Text after the number, such as a steel grade, is appended unchanged; text
                    // between 'Ø' and the digits is dropped.
                    if (zweiteDigitAnfang < r.Length)
                        completeIm += r[zweiteDigitAnfang..];
                    r = completeIm; // Set string
                }
            }

            return r;
        }
    }

    /// <summary>
    /// Null input reports no match. A match writes the translated caption back into the text
    /// entity.
    /// </summary>
    private static bool EinzeltextUebersetzt<T>(T t, out string uebersetzt) where T : IvdText
    {
        if (t == null) { uebersetzt = string.Empty; return false; }
        if (EinzeltextUebersetzt(t.TextString, out uebersetzt))
        {
            t.TextString = uebersetzt;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only the captions "Elementlage" and "Plattendicke d" are mapped. For any other text the
    /// output equals the input and the result is false.
    /// </summary>
    private static bool EinzeltextUebersetzt(string text, out string uebersetzt) 
    {
        uebersetzt = text;
        switch (uebersetzt)
        {
            case "Elementlage":
                uebersetzt = Tx.T(24) + ":"; break;
            case "Plattendicke d":
                uebersetzt = Tx.T(40) + " d:"; break;
            default: return false;
        }
        return true;
    }

    /// <summary>
    /// Collects the lines that carry an XProperty whose value is "$kopfBR" and returns their
    /// combined bounding box, or null when there are none.
    /// </summary>
    internal static Box? GetProdPlankopfBoundingBox(vdSelection planlayoutObjs)
    {
        using vdSelection prodPlankopfObjs = new ();
        foreach (var entity in planlayoutObjs)
        {
            if (entity is not vdLine line) continue;
            foreach (vdXProperty xProp in line.XProperties)
            {
                if (xProp?.PropValue.ToString() == "$kopfBR")
                {
                    prodPlankopfObjs.Add(line);
                }
            }
        }

        return prodPlankopfObjs.Count > 0
            ? prodPlankopfObjs.GetBoundingBox()
            : null;
    }

    /// <summary>
    /// Places the traverse at the centre of the centres of the outer contours of the concrete
    /// outlines for the given layer. In imperial documents the point is multiplied by 1/25.4. With
    /// no outlines, it uses the midpoint of the page's outer frame, or null when no frame exists.
    /// </summary>
    private static gPoint TraverseEinfuegepunkt(vdDocument doc, int iLage)
    {
        var polys = BamGlo.Bauteil.Betonumrisse[iLage];
        Span<Punkt> aussenradien_mitten = stackalloc Punkt[polys.Count];
        for (int i = 0; i < polys.Count; i++) aussenradien_mitten[i] = polys[i].Aussenumriss.Mitte();
        if (aussenradien_mitten.Length > 0)
        {
            var mitte = aussenradien_mitten.Mitte();
            gPoint punkt = mitte.TOgPoint();
            if (doc.IsInImperialUnits())
                punkt *= .03937007874015748;
            return punkt;
        }
        else return doc.Seitenaussenrahmen()?.BoundingBox.MidPoint;
    }

    /// <summary>
    /// Replaces a null point with the origin and sets zoomen, so the caller can zoom to show an
    /// insert placed there.
    /// </summary>
    [return: NotNull]
    private static gPoint TraverseEinfuegepunkt(vdDocument doc, int iLage, out bool zoomen)
    {
        zoomen = false;
        gPoint einfuegePunkt = TraverseEinfuegepunkt(doc, iLage);
        if (einfuegePunkt == null)
        {
            einfuegePunkt = new gPoint(); zoomen = true;
        }
        return einfuegePunkt;
    }

    /// <summary>
    /// Keeps one traverse insert per reinforcement layer showing the given element numbers. An
    /// empty list hides an existing insert by marking it deleted. A non-empty list inserts the
    /// block when needed and writes the numbers into its texts.
    /// </summary>
    internal static void TraverseVerwalten(LageDE lage, string qualFehlerElemNrs)
    {
        vdDocument doc = Gl.Doc();
        int iLage = (int)lage;

        var layer = LayerMgr.Get(Bamlayerkenner.RollOut, lage);
        string blockname = TraverseBlockname_(layer);
        var blckvdExist = doc.Blocks.FindName_(blockname);
        vdInsert newB; bool bWasinserted = false;

        if (blckvdExist == null)
        {
            // A fresh block is inserted from the template file under the base name and renamed
            // right after, which makes it specific to the layer.
            newB = doc.InsertBlock(Traversedateipfad.ToZeichenfolge(), TraverseBlockname, TraverseEinfuegepunkt(doc, iLage, out bWasinserted), doc.IsInImperialUnits() ? Einheiten.FactorMmToIn : 1);
            if (newB == null) return;
            newB.Block.Name = blockname;
        }
        else // Blockname vorhanden
        {
            var vdinsert_vorhanden = blckvdExist.Inserts().FirstOrDefault();
            if (vdinsert_vorhanden == null || vdinsert_vorhanden.Deleted)// Blockname vorhanden, enthält aber keinen Insert
            {
                // A block without a live insert is only re-inserted when there are numbers to
                // show.
                if (qualFehlerElemNrs.IsNullOrEmpty()) return;
                doc.CommandAction.CmdInsert(blckvdExist.Name, TraverseEinfuegepunkt(doc, iLage, out bWasinserted), 1d, 1d, 0d);
                newB = doc.LastEntity() as vdInsert;
            }
            else newB = vdinsert_vorhanden; // Blockname vorhanden und vorhandener Insert auch
        }

        // Empty numbers mark the insert deleted instead of removing it, so the block stays
        // available for later calls.
        if (qualFehlerElemNrs.IsNullOrEmpty())
        {
            newB.Deleted = true;
            doc.Redraw(true);
            return;
        }

        ReplaceTextBlockAtrrib(qualFehlerElemNrs, doc, newB);

        newB.Layer = layer; newB.Update();
        newB.Invalidate();
        // Zooms to extents only when the insertion point fell back to the origin.
        if (bWasinserted) doc.CommandAction.Zoom("e", null, null);
    }

    /// <summary>
    /// Returns the x and y unit vectors, each one layout unit long in model units at the given
    /// scale; Identity captures that length for the y vector.
    /// </summary>
    internal static (Vector, Vector) KartesischeAchsengeraden(double maszstab) => (new Vector(1d.LayoutmaszToModellmasz(maszstab).Identity(out double einheit), 0, 0), new Vector(0, einheit, 0));

    internal static string MelmerenDynLogoDateipfad() => SystempfadMgr.Combine(Application.StartupPath.AsSpan(), MelmerenDynLogoDateiname.AsSpan());

    /// <summary>
    /// Returns the dynamic logo block, or null when its file is absent. It first tries the
    /// document's blocks, then scans the objects just imported by FindBlock for an insert of that
    /// block.
    /// </summary>
    internal static vdBlock? MelmerenDynLogo()
    {
        if (!File.Exists(MelmerenDynLogoDateipfad())) return null;
        var block = FindBlock(MelmerenDynLogoDateiname, MelmerenDynLogoBlockname, out var importedNow, Layername, "MELMEREN DYN Logo");
        if (block != null) return block;
        foreach (var prim in importedNow)
        {
            if (prim is vdInsert f)
            {
                if (f.Block.Name == MelmerenDynLogoBlockname) return f.Block;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the named block when the document already has it. Otherwise, when allowed, it loads
    /// the file from the startup folder, selects its objects on the given layer into importedNow
    /// and returns null. importedNow stays null when the block exists or the file does not load.
    /// </summary>
    internal static vdBlock? FindBlock(string blockdateiname, string blockname, out vdSelection importedNow, string layername = "0", string thema = "", bool fallsNichtVorhandenAusStartuppfadLaden = true)
    {
        var block = Gl.Doc().Blocks.FindName_(blockname);
        importedNow = null;
        if (block != null || !fallsNichtVorhandenAusStartuppfadLaden) return block;

        var doc = VdDocumentExts.Dateilesen(Path.Combine(Application.StartupPath, blockdateiname), thema, true);
        if (doc != null) importedNow = doc.GetObjects(layername.ToZeichenfolge());
        return null;
    }

    /// <summary>
    /// Sets the text and, by default, updates the entity so the change is drawn.
    /// </summary>
    private static void SetzeTextstring<TText>(this TText t, string textstringwert, bool update = true) where TText : IvdTextCommon, IvdPrimary
    {
        t.TextString = textstringwert;
        if (update) t.Update();
    }

    /// <summary>
    /// Replaces the entity at the given index with a clone carrying the new text. Returns null when
    /// the item is not a TText, the clone fails or the replacement is refused.
    /// </summary>
    private static TText ReplaceItemWithClone<TText>(this vdEntities container, Index ort, string textstringwert) where TText : vdFigure, IvdTextCommon
    {
        if (container[(int)ort] is not TText t) return null;
        // Issue: TextString cannot be changed directly because it has set a 8 Alphanumeric string-type constraint
        // and -cast it backwards loses its properties. So, always Clone
        if ((container[(int)ort].Clone(container.Document) as TText) is not TText clonedT) return null;
        clonedT.TextString = textstringwert;
        if (!container.ReplaceItem((int)ort, clonedT)) return null;
        return clonedT;
    }

    /// <summary>
    /// Maps a derived plan to its layer suffix: production plans to "_PR", wall-mat pre-assembly
    /// plans to the overview suffix, and all others to "".
    /// </summary>
    internal static string _Layernamenssuffix(this AbgeleiteterPlan plan) => plan switch
    {
        AbgeleiteterPlan.Fertigungsplan => _LayernamenssuffixProdplan,
        AbgeleiteterPlan.Wandmattenvormontageplan => _LayernamenssuffixUebersichtsplan,
        _ => "",
    };

    internal static bool IsFertigungsplanOrMengen(this AbgeleiteterPlan plan) => plan == AbgeleiteterPlan.Fertigungsplan || plan == AbgeleiteterPlan.Mengentabelle;

    /// <summary>
    /// Returns the plan number for the layer. For a plate side, it returns the numbers of both
    /// layers on that side joined with " &amp; ".
    /// </summary>
    internal static string Plannummern(LageDE lage, bool ggfFuerPlattenseite, BamBauplantyp typ)
    {
        ListBis2<LageDE> lagen = ggfFuerPlattenseite ? ListBis2<LageDE>.Selekt(lage.Seite().LagenDEU()) : new(lage);
        string ret;
        ret = Gl.AktuellesBauteil.Plannr(lagen[0], typ);
        if (lagen.Length > 1) ret += " & " + Gl.AktuellesBauteil.Plannr(lagen[BinaryNumSys.N1], typ);
        return ret;
    }

    /// <summary>
    /// Shows and unlocks the general stamp, prep layer, the chosen plan type's layer (plus the
    /// wall-mat layer for overview) and the current reinforcement layer's layout, and hides the
    /// other plan types' layers and the other layers' layouts. Returns false before changing
    /// anything when the phase is no plan phase.
    /// </summary>
    internal static bool PlantyplayerSchalten(Bamlayerkenner phase, vdLayer stamp, vdLayer prep, vdLayer stampRO, vdLayer stampOV, vdLayer stampWM, vdLayer stampPR, out string _plantypSuffix, out Index lagequelle, out vdLayer? lagestamp)
    {
        var lageDE = LagenMgr.Lage();
        // Layer enum values start at 1 while the name tables start at 0, so a layer value of 2
        // gives index 1.
        lagequelle = (Index)((int)lageDE - 1);
        // No single layer layout exists when no layer or all layers are active, so lagestamp is
        // null then.
        lagestamp = lageDE.IsKeineOrAlle() ? null : LayerMgr.Get(Bamlayerkenner.Planlayout, Gl.Doc(), BewehrungsLagenPlanlayoutlayername[(int)lagequelle], true);
        vdLayer ausgwPlantyp_stampLayer;
        vdLayer? zusaetzlplanartLayer = null;
        _plantypSuffix = "";
        (vdLayer _, vdLayer, vdLayer) nichtgewaehltePlantypen_stampLayers;
        if (phase == Bamlayerkenner.RollOut)
        {
            ausgwPlantyp_stampLayer = stampRO;
            nichtgewaehltePlantypen_stampLayers = (stampOV, stampWM, stampPR);
            _plantypSuffix = _LayernamenssuffixRolloutplan;
        }
        else if (phase == Bamlayerkenner.Overview || phase == Bamlayerkenner.Wandmattenanschlag)
        {
            ausgwPlantyp_stampLayer = stampOV;
            zusaetzlplanartLayer = stampWM;
            nichtgewaehltePlantypen_stampLayers = (stampRO, stampPR, null);
            _plantypSuffix = _LayernamenssuffixUebersichtsplan;
        }
        else if (phase == Bamlayerkenner.Production)
        {
            ausgwPlantyp_stampLayer = stampPR;
            nichtgewaehltePlantypen_stampLayers = (stampRO, stampOV, stampWM);
            _plantypSuffix = _LayernamenssuffixProdplan;
        }
        else return false;
        LayerMgr.SichtbarkeitUmschalten_OhneUndoHistorySchaltung(Schaltzustand.Ein, [stamp, ausgwPlantyp_stampLayer, zusaetzlplanartLayer, prep, lagestamp]);
        vdDocument doc = stamp.Document;
        Span<Index> lagenpuffer = stackalloc Index[4];
        Span<int> lagenpufferzeiger = stackalloc int[1];
        // Fills the stack buffers with the indexes of the reinforcement layers other than the
        // current one; three of them are read below.
        var andereLagen = AndereLagenindizes(lagequelle, lagestamp, lagenpuffer, lagenpufferzeiger);
        var allestampsln = LagenPlanlayoutlayernamen;
        // Field names differ from LagenPlanlayoutlayernamen's tuple, but tuple conversion is by
        // position, so the copies hold the same four names.
        Span<(string rorolloutplanDa, string ovGesamtplanDa, string whwandmattenabstandsplanDa, string pgproduktionsplanDa)> andereStampsln =
            [allestampsln[(int)andereLagen[0]], allestampsln[(int)andereLagen[1]], allestampsln[(int)andereLagen[2]]];
        LayerMgr.SichtbarkeitUmschalten_OhneUndoHistorySchaltung(Schaltzustand.Aus, [nichtgewaehltePlantypen_stampLayers.Item1, nichtgewaehltePlantypen_stampLayers.Item2, nichtgewaehltePlantypen_stampLayers.Item3]);
        // Hides the layout layers of the three other reinforcement layers; -1 skips none of them.
        LagenplanlayoutsAusblenden(doc, andereStampsln, (Index)(-1));
        LayerMgr.SetzeWaehlbarkeit_OhneUndoHistorySchaltung(Schaltzustand.Ein, [stamp, ausgwPlantyp_stampLayer, zusaetzlplanartLayer, prep, lagestamp]);

        return true;
    }

    /// <summary>
    /// Hides every layer named in each tuple, except the tuple at wirdUebersprungen. Names are
    /// looked up without creating layers, and missing layers are skipped.
    /// </summary>
    internal static void LagenplanlayoutsAusblenden(vdDocument doc, Span<(string rorolloutplanDa, string ovGesamtplanDa, string whwandmattenabstandsplanDa, string pgproduktionsplanDa)> andereBewlagenPlanlayoutlayername, [Optional, DefaultParameterValue(-1)] Index wirdUebersprungen)
    {
        /* Deaktiviere Sichtbarkeit der übrigen Planlayout. */

        for (int i = 0; i < andereBewlagenPlanlayoutlayername.Length; i++)
        {
            if ((Index)i == wirdUebersprungen) continue;
            // Boxing to ITuple allows the four names to be read by index in a loop.
            ITuple plt = andereBewlagenPlanlayoutlayername[i];
            for (int iplntyp = 0; iplntyp < plt.Length; iplntyp++)
            {                 
                vdLayer lyr = LayerMgr.Get(Bamlayerkenner.Planlayout, doc, plt[iplntyp] as string, false);
                if (lyr == null) continue;
                lyr.IsSichtbar = false;
            }
        }
    }

    /// <summary>
    /// Refreshes the placeholder texts on the general plan layout layer and on the current
    /// reinforcement layer's production layout layer. The selection is handed to TexteUpdaten with
    /// dispose set to true.
    /// </summary>
    internal static void PlanlayoutTexteAktualisieren(vdDocument doc, string _plantypSuffix, bool gueltigenDatumstempelAktualisieren = true)
    {
        var auktlage2CharsEN = LagenMgr.Lage();
        var produktionsplanLayer = LayerMgr.LayernameProduktionsplanlayout(Melmeren.BamLage.ToStr(auktlage2CharsEN).AsSpan());
        using var eingabelayoutTexte = doc.GetObjects([LayerMgr.Layername(Bamlayerkenner.Planlayout), produktionsplanLayer], ["vdText"]);
        PlanlayoutMgr.TexteUpdaten(doc, produktionsplanLayer, eingabelayoutTexte, true, _plantypSuffix, gueltigenDatumstempelAktualisieren);
    }

    /// <summary>
    /// Seeds the four-slot buffer with layer indexes. When a current layer layout exists, it
    /// removes the current layer's position through the wrapper, whose one-element pointer holds
    /// the shrinking length. For position 1 the result starts 0, 2, 3.
    /// </summary>
    internal static Span<Index> AndereLagenindizes(Index lagepos, vdLayer lagelayer, Span<Index> _4puffer, Span<int> _1inlinePointer)
    {
        _4puffer.WerteSetzen((Index)0, (Index)1);
        var verschiebter_puffer = new RemoveCollItemWrapper<Index>(_4puffer, _1inlinePointer);
        if (lagelayer != null) verschiebter_puffer.WegschiebenAn((int)lagepos);
        return verschiebter_puffer.Stand();
    }

    /// <summary>
    /// Takes the entities added from index start onward, marks their texts, lines and production
    /// legend inserts as deleted, and returns the production logo insert if one is there.
    /// </summary>
    internal static void MengentabellenlayoutBereinigen(vdDocument doc, Index start, out vdInsert? bamblockInterLogo)
    {
        var crtdPlanlayout = new vdSelection();
        bamblockInterLogo = null;
        // The entities are copied into a selection first, so the deletion loop below works on a
        // fixed set.
        for (int i = (int)start; i < doc.ActiveLayOut.Entities.Count; i++)
        {
            crtdPlanlayout.Add(doc.ActiveLayOut.Entities[i]);
        }
        foreach (vdFigure entity in crtdPlanlayout)
        {
            if (entity is vdText) entity.Deleted = true;
            if (entity is vdLine) entity.Deleted = true;
            if (entity is vdInsert)
            {
                vdInsert ins = entity as vdInsert;
                if (ins.Block.Name.Equals(MelmerenLogoBlocknameProd)) bamblockInterLogo = ins;
                if (ins.Block.Name.Equals(BetonStabProdLegendeBlockname)) entity.Deleted = true;
            }
        }
    }
    /// <summary>
    /// Loads the template's layout objects into the document and moves them from the source's
    /// lower-right corner to insPt, or to a point the user picks when insPt is null. It then finds
    /// the frames and optionally scales and translates the objects.
    /// </summary>
    internal static (vdPolyline? Aussenrahmen, vdPolyline? Innenrahmen) PlanlayoutEinfuegen(vdDocument doc, AbgeleiteterPlan plan, (bool aktiv, Papierformat plapierformat) prodplan, string quelldateipfad, gPoint? insPt = null, bool layoutobjekteVerwalten = false, vdDocument? quelldoc = null, bool docRedraw = true)
    {
        {
            using var layoutobjekteImQuelldoc = LayoutobjekteLaden(doc, plan, quelldateipfad, ref quelldoc, out var layoutobjekteRahmen);
            if (layoutobjekteImQuelldoc.IsNullOrEmpty()) return new();

            // For a normal plan, the general production layout layer (created if missing) and the
            // first four per-layer production layers are switched off.
            if (!prodplan.aktiv)
            {
                LayerMgr.SichtbarkeitUmschalten(Schaltzustand.Aus, [LayerMgr.LayerexistenzSicherstellen(doc, LayerMgr.Layername(Bamlayerkenner.Planlayout) + _LayernamenssuffixProdplan),
                                                                    LayerMgr.Get(Bamlayerkenner.Planlayout, doc, Fertigungsplanlayernamen[0], true),
                                                                    LayerMgr.Get(Bamlayerkenner.Planlayout, doc, Fertigungsplanlayernamen[1], true),
                                                                    LayerMgr.Get(Bamlayerkenner.Planlayout, doc, Fertigungsplanlayernamen[2], true),
                                                                    LayerMgr.Get(Bamlayerkenner.Planlayout, doc, Fertigungsplanlayernamen[3], true)]);
            }
            if (layoutobjekteImQuelldoc.Count > 0)
            {
                // The move is measured from the lower-right of the objects' bounding box in the
                // source document. The "USER" string asks the command to take the destination
                // point from the user.
                if (doc.CommandAction.CmdMove(layoutobjekteImQuelldoc, layoutobjekteRahmen.LowerRight, insPt != null ? insPt : (object)"USER"))
                {
                    var (Aussenrahmen, Innenrahmen) = GetPlanrahmen(layoutobjekteImQuelldoc, prodplan.aktiv);
                    if (Aussenrahmen != null && Innenrahmen == null) Innenrahmen = Aussenrahmen;
                    // insPt is passed by reference and may be filled from the document's last
                    // point during adjustment.
                    if (layoutobjekteVerwalten) LayoutobjekteAnpassen(doc, prodplan, ref insPt, layoutobjekteImQuelldoc, Aussenrahmen);
                    if (docRedraw) doc.Redraw(true);

                    return (Aussenrahmen, Innenrahmen);
                }
            }
            return new();
        }
    }
    
    /// <summary>
    /// Opens the template unless quelldoc is given; because it is passed by reference, the caller
    /// gets the loaded document back. It selects plan layout entities, records their bounding box
    /// and merges them into doc. Returns the merged entities, or null on load failure or when the
    /// template has none.
    /// </summary>
    internal static vdSelection? LayoutobjekteLaden(vdDocument doc, AbgeleiteterPlan planart, string quelldateipfad, ref vdDocument? quelldoc, out Box? layoutobjekteRahmen)
    {
        // The wrapper shows the busy window for the duration when it is not already shown, and is
        // disposed at method exit.
        using var _ = new AnzeigefensterMehrwegwrapper(Gl.Besetztstatusfenster, null, false, Gl.Besetztstatusfenster.IsAngezeigt.ToBool().Flipped());
        layoutobjekteRahmen = null;
        if (quelldoc == null && (quelldoc = VdDocumentExts.Dateilesen(quelldateipfad, "", true)) == null) return null;
        // Derived plans also search the suffixed layout layers; a normal plan takes only the bare
        // plan layout layer.
        var suffigierterLayernamenEinschliessen = planart != AbgeleiteterPlan.Nicht;
        string[] layernamen = SucheLayernamen(out var suchetypen, suffigierterLayernamenEinschliessen);
        /* Select the entities assigned to the layers 'layernamen' in the source document 'quelldoc' */
        using var layoutobjekteImQuelldoc = quelldoc.GetObjects(layernamen, suchetypen);
        if (layoutobjekteImQuelldoc.Count == 0) { MsgBox.InformError($"Wrong planlayout file ({quelldateipfad})", nameof(PlanlayoutEinfuegen)); return null; }
        // The bounding box is taken in the source document, before merging, and later gives the
        // move's base point.
        layoutobjekteRahmen = layoutobjekteImQuelldoc.GetBoundingBox();
        return LayoutobjekteVerschmelzen(doc, layoutobjekteImQuelldoc);
    }

    /// <summary>
    /// Production plans on imperial paper are scaled from A4 to the A4 equivalent times the scale
    /// ratio, and their legend is converted to imperial. Every production plan has its logo country
    /// set and its frame tagged for use. Normal plans are scaled to their paper and translated.
    /// </summary>
    internal static void LayoutobjekteAnpassen(vdDocument doc, (bool aktiv, Papierformat plapierformat) prodplan, ref gPoint? insPt, vdSelection layoutobjekte, vdPolyline? Aussenrahmen)
    {
        if (prodplan.aktiv)
        {
            if (prodplan.plapierformat.IsImperial()) 
            {
                var (b, l) = Papierformat.A4.UmrechnungsfaktorZu(prodplan.plapierformat.Standard().A4Equiv(), false).Faktorisiert(Gl.AktuellesBauteil.MaszstabnennerVerhaeltnisZuBasis);
                // Scaling needs a base point, so the document's last point is used when none was
                // given.
                if (insPt == null) insPt = new gPoint(doc.LastPoint);
                layoutobjekte.Scale(insPt, b, l, 1);
                TranslateStahlLegende(layoutobjekte, true, true);
            }
            TranslateBamteclogo(layoutobjekte, MelmerenLogoBlocknameProd);
            // "Masse" marks the frame as belonging to quantity tables when that mode has focus in
            // the CAD view; otherwise the tag is empty.
            Aussenrahmen.SetXPropStr("Use", Gl.MassentabellenImFokusCAD ? "Masse" : "");
        }
        else
        {
            if (insPt == null) insPt = new gPoint(doc.LastPoint);
            if (Gl.AktuellesBauteil.Papier.Item2.IsImperial())
            {
                // Imperial paper scales from A0 with separate factors, passed in swapped order as
                // x then y. Metric paper uses one uniform factor through the scale command.
                var (b, l) = Gl.AktuellesBauteil.Papier.Item2.UmrechnungsfaktorVonA0().Faktorisiert(Gl.AktuellesBauteil.MaszstabnennerVerhaeltnisZuBasis);
                layoutobjekte.Scale(insPt, l, b, 1);
            }
            else
            {
                doc.CommandAction.CmdScale(layoutobjekte, insPt, PlanlayoutMgr.RelativSkalierfaktor(Gl.AktuellesBauteil.Papier.Item2));
            }
            TranslatePlanlayout(doc, layoutobjekte, false, (!prodplan.aktiv).ToBool3states(Bool3states.Aus));
        }
    }

    /// <summary>
    /// Merges the selected source entities into the target document and returns the entities
    /// appended by the merge, identified by the entity count before and after.
    /// </summary>
    internal static vdSelection LayoutobjekteVerschmelzen(vdDocument zieldoc, vdSelection layoutobjekteImQuelldoc)
    {
        /* Speichere vorhandenXprop XProperties im Layer '0' des Zieldokuments. 
        * Die XProperties werden durch Verschmelzen ignoriert.
        * Vereinbarung: mit der XP-Namen '$' endend vorhandenXprop XProperties enthalten Formulierungen, die durch das Verschmelzen
        * keine Aktualisierung erfordern. Alle übrigen vorhadenen XProperties enthalten als Tag-Wert den Layernamen (Bsp. Tag-Wert "18-u")
        * deren Tag-Wert im Zieldokument aktualisiert werden, wenn die verschmolzele Gruppe hier zugeordnet. */

        var vorhandenXprop = zieldoc.Layer_0().XProperties.ToList().AsSpan();
        // Copying the pen colour first means the merged prep layer keeps the target's colour.
        PrepLayerfarbeUebernehmen(zieldoc, layoutobjekteImQuelldoc.Document);
        int vorher = zieldoc.ActiveLayOut.Entities.Count;
        zieldoc.MarkEntsCount();
        /* Verschmelze durch Einfügen: die im quelldoc gefundene CAD-Objekte mit Zieldokuments */
        if (!zieldoc.MergeSelection(layoutobjekteImQuelldoc)) return new();
        // The layer 0 XProperties saved before the merge are added back where missing, so tag
        // heights read by TexteUpdaten survive.
        zieldoc.Layer_0().XProperties.AddFallsnichtvorhanden(vorhandenXprop);
        int nachher = zieldoc.ActiveLayOut.Entities.Count;
        vdSelection entitiesInsert = new vdSelection();
        for (var i = vorher; i < nachher; i++)
        {
            entitiesInsert.Add(zieldoc.ActiveLayOut.Entities[i]);
        }
        return entitiesInsert;
    }

    /// <summary>
    /// Copies the prep layer's pen colour from farbenquelle onto the prep layer of probenquelle.
    /// Nothing changes when either document lacks that layer.
    /// </summary>
    internal static void PrepLayerfarbeUebernehmen(vdDocument farbenquelle, vdDocument probenquelle)
    {
        string layernameprep = LayerMgr.Layername(Bamlayerkenner.Prep);
        if (!(probenquelle.Layers.FindName_(layernameprep) is { } blckvdLayerLokl)) return;
        if (!(LayerMgr.Get(Bamlayerkenner.Prep, farbenquelle, layernameprep, false) is { } blckvdLayer)) return;
        blckvdLayerLokl.PenColor = blckvdLayer.PenColor;
    }

    /// <summary>
    /// Places the company logo image from the settings path, when the file exists, at the inner
    /// frame's lower-right corner. It scales the image to paper and units and assigns it to the
    /// layer that fits the plan type.
    /// </summary>
    internal static void FirmenlogoEinfuegen(vdDocument doc, double einheitFakt, AbgeleiteterPlan plan, (Papierformat paper, bool anwenden) planlayout, vdPolyline? Innenrahmen)
    {
        if (!File.Exists(PreSettings.FirmenlogoPfad)) return;
        doc.CommandAction.CmdImage(PreSettings.FirmenlogoPfad, Innenrahmen.BoundingBox.LowerRight);
        var imgLast = doc.LastEntity() as vdImage;
        if (imgLast == null) return;
        // Unit factor times paper-relative factor; derived plans are enlarged by 34 / 18 ≈ 1.89.
        double imglogoScale = einheitFakt * RelativSkalierfaktor(planlayout.paper);
        if (planlayout.anwenden) imglogoScale *= 34.0/18.0;
        // Normalises by the image's current height. With factor 1 and a height of 500 the image
        // scale becomes 2.
        imgLast.ImageScale = imglogoScale * (1000 / imgLast.Height);
        // Shifts left by the image width plus a twentieth of its height and up by a twentieth,
        // leaving a small margin inside the frame corner.
        var firmenLogoInsPt = Innenrahmen.BoundingBox.LowerRight - new gPoint(imgLast.Width + imgLast.Height / 20, -imgLast.Height / 20);
        imgLast.InsertionPoint = firmenLogoInsPt;
        imgLast.PenColor = new vdColor(Color.White);
        ReadOnlySpan<char> aktlage2CharsEN = LagenMgr.Lage2CharsEN_AusAktivlayernameSpan(doc);
        // Production and quantity plans use the current layer's production layout, wall-mat plans
        // the wall-mat layout, and all others the general plan layout layer.
        imgLast.Layer = plan.IsFertigungsplanOrMengen() ? LayerMgr.Produktionsplanlayout(doc, aktlage2CharsEN) : plan == AbgeleiteterPlan.Wandmattenvormontageplan ? LayerMgr.Wandmattenanschlagplanlayout(doc, aktlage2CharsEN) : LayerMgr.Get(Bamlayerkenner.Planlayout);
        imgLast.Update();
        doc.Redraw(true);
    }

    /// <summary>
    /// Translates an installation instruction block. Numeric MText segments become the translated
    /// key. Four-digit keys 1581 to 1586 with a trailing line digit take the matching line from the
    /// pre-wrapped table, and metric ranges are swapped for imperial ones when needed.
    /// </summary>
    internal static void UebersetzeEinbauanweisung(vdInsert ins, bool isImperial)
    {
        var einbauan = Einbauanweisung();
        foreach (vdFigure entity in ins.Block.Entities)
        {
            var textEin = entity as vdText;
            if (textEin == null)
            {
                if (entity is vdMText mTextEin)
                {
                    var textArr = mTextEin.TextString.AsSpan();
                    foreach (var teilbez in textArr.Split(';'))
                    {
                        if (int.TryParse(textArr[teilbez], out var zahl))
                        {
                            mTextEin.TextString = Tx.T(zahl);
                            mTextEin.Update();
                            break;
                        }
                    }
                    if (!isImperial) continue;
                    uebersetzeEinzelgleisigeWerteFuerImperial(mTextEin);
                    continue;
                }
            }

            if (textEin != null)
            {
                if (textEin.TextString.Length > 1)
                {
                    int bbeginFromleft = textEin.TextString.Length.Min(4);
                    #pragma warning disable IDE0057
                    if (int.TryParse(textEin.TextString.Substring(0, bbeginFromleft), out var num4Zeichen))
                    #pragma warning restore IDE0057
                    {
                        var textstr = textEin.TextString;
                        // The trailing digit is the column index into the six-column table, so it
                        // has to lie from 0 to 5 for keys 1581 to 1586.
                        if (textstr[textstr.Length - 1].IsNumber(out var liniennummer))
                        {
                            textEin.TextString = num4Zeichen > 1580 && num4Zeichen < 1587
                                            ? einbauan[num4Zeichen - 1581, liniennummer]
                                            : Tx.T(num4Zeichen);
                            textEin.Update();
                        }
                    }
                    if (isImperial) uebersetzeEinzelgleisigeWerteFuerImperial(textEin);
                }
            }
        }
    }

    /// <summary>
    /// For each of keys 1581 to 1586, wraps the translated sentence into up to six lines of at most
    /// 37 characters cut at whole words. An 80-character sentence fills about three lines, and the
    /// rest are "".
    /// </summary>
    internal static string[,] Einbauanweisung()
    {
        string[,] einbauanweisungPre = new string[6, 6];
        // 'Einbauanweisung' wird zeilenweise mit maximal 37 Zeichen für Übersetzungen in unterschiedlichen Sprachen definiert.
        for (int iSatzanfang = 0; iSatzanfang < 6; iSatzanfang++)
        {
            string satzInDeutsch = Tx.T(iSatzanfang + 1581);
            for (int zeile = 0; zeile < 6; ++zeile)
            {
                string zeile_geklipptmit37Zeichen = satzInDeutsch.CropWholeWords(37);
                einbauanweisungPre[iSatzanfang, zeile] = zeile_geklipptmit37Zeichen;
                if (zeile_geklipptmit37Zeichen.Length < 1) { for (int i = zeile; i < 6; i++) einbauanweisungPre[iSatzanfang, i] = ""; break; }
                satzInDeutsch = satzInDeutsch[zeile_geklipptmit37Zeichen.Length..];
            }
        }
        return einbauanweisungPre;
    }

    /// <summary>
    /// Replaces every metric range text from SaetzeMitEinheitenInEinbaueinweisung with its imperial
    /// form and updates the entity only when something changed.
    /// </summary>
    internal static void uebersetzeEinzelgleisigeWerteFuerImperial<TText>(TText t) where TText : IvdTextCommon, IvdPrimary
    {
        var zeile = t.TextString;
        foreach (var einbezug in SaetzeMitEinheitenInEinbaueinweisung)
        {
            var qual = einbezug.qualKurzform;
            var fert = einbezug.fertingmBezeichn;
            zeile = zeile.Replace(fert, qual);
        }
        if (zeile != t.TextString)
        {
            t.TextString = zeile;
            t.Update();
        }
    }
    
    /// <summary>
    /// Translates the plan head captions of more than one character. In nested logo inserts it sets
    /// the country text, and for wall parts it swaps in the dynamic logo block when one is
    /// available, hiding the old block on forms.
    /// </summary>
    internal static void UebersetzePlankopf(bool imperial, vdInsert ins, Bool melmerenArtWall, [Ermittlung("BamBauplantyp")] Bool3states isBauplanlayout = Bool3states.Egal)
    {
        foreach (vdFigure ent in ins.Block.Entities)
        {
            if (ent is IvdTextCommon base_t && base_t.TextString.Length > 1)
            {
                base_t.TextString = GetPlankopfStr(base_t.TextString, imperial, melmerenArtWall, isBauplanlayout);
                ent.Update();
            }
            else if (ent is vdInsert subins && subins.Block.Name == MelmerenLogoBlockname)
            {
                TranslateBamteclogo(subins);
                var newblock = Gl.AktuellesBauteil.Typ.HasFlag(MelmerenArten.Wand) ? MelmerenDynLogo() : null;
                if (newblock != null)
                {
                    var oldblock = subins.Block;
                    subins.Block = newblock;
                    oldblock.VisibleOnForms = false;
                    subins.Update();
                }
            }
        }
    }

    /// <summary>
    /// Indexes the lead and main sentence lines of the wall instruction by entity position, then
    /// rewrites those MTexts with the translated sentences wrapped to 58 characters for the lead
    /// and 36 for each main sentence.
    /// </summary>
    internal static void UebersetzeWandEinbauanweisung(vdInsert ins)
    {
        /* Build the hauptsatzIndexen batches first */
        InlineSammlung4<Index> hauptsatzIndexen = default;
        Span<InlineSammlung4<Index>> liniensatzIndexenInSaetzeNachHauptsatz = stackalloc InlineSammlung4<Index>[WandEinbauanweisungHauptsatznummer.Count];
        hauptsatzIndexen.WerteSetzen(Index.DefaultUngueltig());
        liniensatzIndexenInSaetzeNachHauptsatz.WerteSetzen(Index.DefaultUngueltig());
        var hauptsatznummerArr = WandEinbauanweisungHauptsatznummer.AsSpan();
        for (int iEntity = 0; iEntity < ins.Block.Entities.Count; iEntity++)
        {
            var entity = ins.Block.Entities[iEntity];
            if (entity is not IvdTextCommon cmnTxt) continue;
            var textArr = cmnTxt.TextString.AsSpan();
            if (textArr.Contains("1601", StringComparison.Ordinal))
            {
                // The line number is the single character at position 5, so lead lines need a
                // digit there that is below four to fit the four slots.
                if (int.TryParse(textArr.Slice(5, 1), out var liniennummer))
                {
                    Span<Index> liniensatzIndexenInSaetzeNachHauptsatz_span = hauptsatzIndexen;
                    liniensatzIndexenInSaetzeNachHauptsatz_span[liniennummer] = (Index)iEntity;
                }
                continue;
            }
            if (textArr.Length <= 5 || textArr.IndexOfAny(hauptsatznummerArr, StringComparison.Ordinal).Gruppe.Identity(out var gefundeneSatznummer).Ungueltig())
            {
                if (int.TryParse(textArr, out var zahl))
                {
                    cmnTxt.TextString = Tx.T(zahl);
                    entity.Update();
                }
                continue;
            }
            if (!int.TryParse(textArr.Slice(5, 1), out var textzeilennummer)) continue;
            Span<Index> span = liniensatzIndexenInSaetzeNachHauptsatz[(int)gefundeneSatznummer];
            span[textzeilennummer] = (Index)iEntity;
        }
        // The lead sentence joins translation keys 1601 and 1602 with a space before wrapping.
        baueSaetzeUeberMehrereZeilenAuf(ins.Block.Entities, hauptsatzIndexen, Tx.T(1601) + " " + Tx.T(1602), 58);
        for (int i = 0; i < liniensatzIndexenInSaetzeNachHauptsatz.Length; i++)
            baueSaetzeUeberMehrereZeilenAuf(ins.Block.Entities, liniensatzIndexenInSaetzeNachHauptsatz[i], Tx.T(int.Parse(WandEinbauanweisungHauptsatznummer[i])), 36);
    }

    /// <summary>
    /// Adds the part's layer offset to the leading layer digit of two-character labels. When
    /// xPropertyPruefen is set, only labels with a valid "LagePos" XProperty are changed.
    /// </summary>
    internal static void UebersetzeEinbaulagepositionen(vdInsert einbaulagennummerIns, bool xPropertyPruefen)
    {
        if (Gl.AktuellesBauteil.OffsetAufLageneinbaureihenfolge == 0) return;
        // Three characters hold the formatted sum, which can have two digits once the offset is
        // added.
        Span<char> outputpuffer_2check = stackalloc char[3];
        foreach (vdFigure entity in einbaulagennummerIns.Block.Entities)
        {
            if (entity is not IvdTextCommon cmnTxt) continue;
            if (xPropertyPruefen)
            {
                if (Itemsgruppen.Item1(entity.XProp<byte>("LagePos"), out byte lage) == null) continue;
                if (new LaufendeNr<byte>(lage).Ungueltig()) continue;
            }
            if (!cmnTxt.TextString.IsNullOrWrongLength(2) && cmnTxt.TextString[0].IsNumber(out byte bewelage) && Bewehrungslage<byte>.Basisbereich.Miteinschliesst(bewelage))
            {
                cmnTxt.TextString = cmnTxt.TextString.ReplaceAt(0, (Gl.AktuellesBauteil.OffsetAufLageneinbaureihenfolge + bewelage).ToSpan_Invariant(outputpuffer_2check));
                entity.Update();
            }
        }
    }

    /// <summary>
    /// Passes every text of the cut symbol longer than one character through
    /// SprachenMgr.Uebersetze.
    /// </summary>
    internal static void UebersetzeBandSchneidensymbol(vdInsert ins)
    {
        foreach (vdFigure entity in ins.Block.Entities)
        {
            if (entity is not IvdTextCommon cmnTxt) continue;
            if (cmnTxt.TextString.Length > 1) 
            {
                cmnTxt.TextString = SprachenMgr.Uebersetze(cmnTxt.TextString);
                entity.Update();
            }
        }
    }

    /// <summary>
    /// Replaces each wholly numeric text with the translation of that number as a key.
    /// </summary>
    internal static void UebersetzeSatznummer(vdInsert ins)
    {
        foreach (vdFigure entity in ins.Block.Entities)
        {
            if (entity is IvdTextCommon cmnTxt && int.TryParse(cmnTxt.TextString.AsSpan(), out int satznr))
            {
                cmnTxt.TextString = Tx.T(satznr);
                entity.Update();
            }
        }
    }

    /// <summary>
    /// Spreads a sentence over up to four MTexts: each valid slot gets the next chunk of at most
    /// ersatzszeilenumbruch characters cut at whole words, trimmed. Slots that get no chunk are
    /// cleared. With 70 characters and width 58, the first slot takes up to 58 and the second the
    /// rest.
    /// </summary>
    internal static void baueSaetzeUeberMehrereZeilenAuf(vdEntities textquelle, in InlineSammlung4<Index> zuErsetzenden, string mehrzeiligeErsatzquelle, int ersatzszeilenumbruch)
    {
        Span<int> erfolgreicheErsaetze = stackalloc int[4];
        Index erfolgreicheErsatzpunkt = 0;
        foreach (var ersatzpunkt in zuErsetzenden)
        {
            if (!ersatzpunkt.IsValid(textquelle.Count)) continue;
            if (textquelle[(int)ersatzpunkt] is not vdMText mtxt) continue;
            var geklipptemText = mehrzeiligeErsatzquelle.CropWholeWords(ersatzszeilenumbruch);
            // Stops once the sentence is used up; the remaining slots are cleared afterwards.
            if (geklipptemText.Length < 1) break;
            mtxt.SetzeTextstring(geklipptemText.Trim());
            erfolgreicheErsaetze[(int)erfolgreicheErsatzpunkt++] = (int)ersatzpunkt;
            mehrzeiligeErsatzquelle = mehrzeiligeErsatzquelle[geklipptemText.Length..];
        }
        // Shrinks the span to the filled part, so Contains below only sees slots that really
        // received text.
        if (erfolgreicheErsaetze.Length > (int)erfolgreicheErsatzpunkt) erfolgreicheErsaetze = erfolgreicheErsaetze[..(int)erfolgreicheErsatzpunkt];
        foreach (var ersatzpunkt in zuErsetzenden)
            if (!erfolgreicheErsaetze.Contains((int)ersatzpunkt) && ersatzpunkt.IsValid(textquelle.Count) && textquelle[(int)ersatzpunkt] is vdMText mtxt) mtxt.SetzeTextstring("");
    }

    /* Replace the related attrib Mtext and Text with information about ElemNr and
       * translation for  2 digits element number. For 3 and 4 digit number use English_Number
       * Worst case scenario, for instance Regression or Wall Doors is 1484 Edelstahl. 
       * Thus, 4 digit numbers will be rendered unsightly when multiple errors are present */
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void ReplaceTextBlockAtrrib(string qualFehlerElemNrs, vdDocument doc, vdInsert ins)
    {
        // Fills the traverse block: numeric MTexts and texts get translated, and the MText tagged
        // "$enr" gets the element number list, shrunk when it would run past four lines. MTexts
        // are replaced by clones with a fixed box width.
        int anzkomma = CollectionExts.Count_minTOmax(0, qualFehlerElemNrs.IndexOf(',') + 1);
        const int withMTextMaxLength = 65; // 10x100 Abstand 200 height 5.2/
        // Line factor = ceiling of length / (anzkomma × (65 / anzkomma)), with integer division
        // inside. A factor over 4 gives a height of √(4 / factor), so a factor of 9 gives about
        // 0.67.
        double zeilenfaktor = Math.Ceiling(qualFehlerElemNrs.Length / ((double)anzkomma * (withMTextMaxLength / anzkomma))), height = zeilenfaktor > 4 ? Math.Sqrt(4 / zeilenfaktor) : 1;
        for (int i = 0; i < ins.Block.Entities.Count; i++)
        {
            var natt = ins.Block.Entities[i];
            if (natt is vdMText)
            {
                var natmtext = natt as vdMText;
                string newatt;
                if (int.TryParse(natmtext.TextString.AsSpan().Trim(), out var zahl))
                    newatt = Tx.T(zahl);
                else if (natmtext.GetXPropStr("0") == "$enr")
                    newatt = qualFehlerElemNrs;
                else continue;
                /* Issue: In Bauteil 'Sreg' where height of MText is changed it will start floating. It seems that the character height won't be updated unless the entity is moved
                * Fix: use Clone and replace the entity, this way you wont get floating or the text appearing as bold.*/
                var clonedMtext = natmtext.Clone(doc) as vdMText;
                // The clone gets the new text and a fixed box width of 8850. Only the element
                // number text gets a new height, 175 × the height factor.
                clonedMtext.TextString = newatt; clonedMtext.BoxWidth = 8850;
                if (newatt == qualFehlerElemNrs) clonedMtext.Height = 175 * height;
                ins.Block.Entities.ReplaceItem(i, clonedMtext);
            }
            else if (natt is vdText txt)
            {
                if (int.TryParse(txt.TextString.Trim(), out var zahl))
                {
                    // Plain texts holding a number are replaced by a clone showing the translated
                    // text.
                    ins.Block.Entities.ReplaceItemWithClone<vdText>((Index)i, SprachenMgr.Uebersetzung(zahl));
                }
            }
        }
    }

    /// <summary>
    /// Placeholder tags written into XProperty "0" of layout texts, each "$" plus two letters.
    /// TexteUpdaten matches texts against them and also uses them as names of the text height
    /// XProperties on layer 0.
    /// </summary>
    internal static class XPropwerte
    {
        internal const string Praefix = "$";
        public const string Projektvollname = $"{Praefix}pd", Projektbez = $"{Praefix}pn", Bauteilbez = $"{Praefix}bd", Bauteilvollname = $"{Praefix}bn", Bearbeiter = $"{Praefix}be", Datum = $"{Praefix}da", 
                                Planstatusbeschreibung = $"{Praefix}ps", Planstatusindex = $"{Praefix}pi", Seitenanzahl = $"{Praefix}pc", Seitenummer = $"{Praefix}px", Einbaulage = $"{Praefix}la", 
                                Einbauplattenseitebez = $"{Praefix}l1", Nennstabrichtung = $"{Praefix}di", Planart = $"{Praefix}pa", Plannummer = $"{Praefix}pl", Rolloutplannr = $"{Praefix}rn", 
                                Maszstab = $"{Praefix}lp", BasisMaszstabnenner = $"{Praefix}lf", Bauteilscheibendicke = $"{Praefix}sh", Betonbezeichnung = $"{Praefix}bt", Stahlbezeichnung = $"{Praefix}st", 
                                BetondeckungOben = $"{Praefix}ct", BetondeckungUnten = $"{Praefix}cb", Elementname = $"{Praefix}en", Teppichsmaschinendatei = $"{Praefix}te"; 
        /// <summary>
        /// Tags for the company address lines, built the same way from the "$" prefix.
        /// </summary>
        public static class Firmenanschrift { public const string Zeile1 = $"{Praefix}f1", Zeile2 = $"{Praefix}f2", Zeile3 = $"{Praefix}f3", Strasse = $"{Praefix}fs", Ort = $"{Praefix}fo", Land = $"{Praefix}fl", Telefon = $"{Praefix}ft", Fax = $"{Praefix}ff", Email = $"{Praefix}fe"; }
    }
}
