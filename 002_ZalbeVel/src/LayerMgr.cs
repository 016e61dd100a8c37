/*
 * Builds and parses layer names of the form "MELMEREN_", an optional two-character position plus
 * "_", then a kenner, and uses them to find or create layers in a vdDocument. It also erases
 * objects on such layers and switches their visibility (the Frozen flag) and selectability (the
 * Lock flag) in favour of one phase and position. Most methods fall back to Gl.Doc() when no
 * document is passed. Public switching methods open a Gl.DocUndoHistory.Schaltung() scope, while
 * the _OhneUndoHistorySchaltung variants do not and are called from inside an already opened
 * scope. UnLockTemp and ReLockTemp share the static TempUnlocked collection and must be called in
 * that order.
 */
using Melmeren;
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using MiviTro.Professional.Constants;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using static ZalbeVel.LayerMgr;
using static SharedVDraw.UnsafeAccess;

namespace ZalbeVel
{
    [Anwendungskontext("Lock bzw. Waehlbarkeit: Es geht nicht um Sichtbarkeit, sondern um die Festlegung, ob das Objekt auswählbar/enabled wird oder nicht.")]
    internal static partial class LayerMgr
    {
        /// <summary>
        /// Separator between name components. Layername inserts it after the position, and
        /// Lage2CharsEN_Bamlayerkenner splits on its first occurrence after the prefix.
        /// </summary>
        internal const char Namenkomponententrenner = '_';

        internal const string NamenkomponententrennerStr = "_";

        public const string MelmerenNamenspraefix = "MELMEREN";

        /// <summary>
        /// The nine-character prefix "MELMEREN_". IsMelmerenLayer tests names against it, and
        /// parsing skips exactly this many characters.
        /// </summary>
        public const string MelmerenNamenspraefix_ = MelmerenNamenspraefix + NamenkomponententrennerStr;

        /// <summary>
        /// The helper layer. AllesAusserBamlayerSperren creates it if missing and leaves its lock
        /// state untouched.
        /// </summary>
        public const string MELMEREN_Hilfsobjektlayername = MelmerenNamenspraefix_ + "Helper";

        /// <summary>
        /// Ist immer unsichtbar.
        /// </summary>
        internal const string MELMEREN_Unsichtbarproxylayername = MelmerenNamenspraefix_ + "Unsichtbarproxy";

        public const string Layer0name = "0";

        public const string Defaultname = Layer0name;

        public static vdLayer AktuellerBamlayer;

        public const VdConstLineWeight Defaultlinienstaerke = VdConstLineWeight.LW_25;

        /// <summary>
        /// These properties invert the flags, so true means not frozen or not locked. Visibility
        /// here goes through Frozen only, not through vdLayer.On.
        /// </summary>
        extension(vdLayer layer)
        {
            /// <summary>
            /// Prüft <see cref="vdLayer.Frozen"/>.
            /// </summary>
            public bool IsSichtbar
            {
                get => !layer.Frozen;
                set => layer.Frozen = !value;
            }

            /// <summary>
            /// Prüft <see cref="vdLayer.Lock"/>.
            /// </summary>
            public bool Waehlbar
            {
                get => !layer.Lock;
                set => layer.Lock = !value;
            }
        }

        /// <summary>
        /// Without a position the name is "MELMEREN_" plus the kenner. With one it is "MELMEREN_" plus
        /// the position, "_" and then the kenner.
        /// </summary>
        public static string Layername(this Bamlayerkenner kennzeichen, ReadOnlySpan<char> lage2CharsEN = default)
        {
            // An empty or default span selects the short form "MELMEREN_" plus the kenner's string
            // form, with no separator.
            if (lage2CharsEN.Length <= 0)
            {
                return MelmerenNamenspraefix_ + kennzeichen;
            }

            // With a position "ab" this yields "MELMEREN_ab_" followed by the kenner's string
            // form.
            return $"{MelmerenNamenspraefix_}{lage2CharsEN}{Namenkomponententrenner}{kennzeichen}";
        }

        public static string Layername(this Bamlayerkenner kennzeichen, Melmeren.LageDE lage)
        {
            // LagenMgr.BewehrungsLagen2CharENStr turns the LageDE into its two-character text
            // before the span overload builds the name.
            return kennzeichen.Layername(LagenMgr.BewehrungsLagen2CharENStr(lage).AsSpan());
        }

        /// <summary>
        /// Computes the buffer size for LayernameSpan; the Ermittlung attribute on that method's
        /// buffer parameter names this method. It measures the prefix without its trailing
        /// separator, the position and the kenner's StringValue.
        /// </summary>
        public static int Layernamenzeichenlaenge(this Bamlayerkenner kennzeichen, ReadOnlySpan<char> lage2CharsEN = default)
        {
            return Melmeren.String_.ZeichenlaengeChSV(MelmerenNamenspraefix, lage2CharsEN, kennzeichen.StringValue);
        }

        public static Span<char> LayernameSpan(this Bamlayerkenner kennzeichen, ReadOnlySpan<char> lage2CharsEN, [Melmeren.Ermittlung("Layernamenzeichenlaenge")] Span<char> genugpuffer)
        {
            // Writes into the caller's buffer through String_.ChSV, passing the separator and the
            // components. Size the buffer with Layernamenzeichenlaenge first.
            return Melmeren.String_.ChSV(genugpuffer, Namenkomponententrenner, MelmerenNamenspraefix, lage2CharsEN.ToString(), kennzeichen.StringValue);
        }

        internal static string LayernameProduktionsplanlayout(ReadOnlySpan<char> lage2CharsEN = default)
        {
            // An empty position is replaced by the one LagenMgr.Lage2CharsEN_AusLayernameSpan
            // returns, then "_PR" is appended. Position "ab" gives "MELMEREN_ab_" plus the
            // Planlayout kenner plus "_PR".
            return $"{Layername(Bamlayerkenner.Planlayout, lage2CharsEN.IsEmpty ? LagenMgr.Lage2CharsEN_AusLayernameSpan() : lage2CharsEN)}_PR";
        }

        /// <summary>
        /// BamLage.ToStr turns the Lage2CharsEN into text. Passing Planlayout as the phase only
        /// decides the defaults a newly created layer gets; the name is given explicitly.
        /// </summary>
        internal static vdLayer Produktionsplanlayout(vdDocument doc, Melmeren.Lage2CharsEN lage) => Get(Bamlayerkenner.Planlayout, doc, LayernameProduktionsplanlayout(Melmeren.BamLage.ToStr(lage, new Microsoft.CodeAnalysis.Optional<(string, string)>(("", null!))).AsSpan()));

        internal static vdLayer Produktionsplanlayout(vdDocument doc, ReadOnlySpan<char> lage2CharsEN = default)
        {
            return Get(Bamlayerkenner.Planlayout, doc, LayernameProduktionsplanlayout(lage2CharsEN));
        }

        internal static vdLayer Wandmattenanschlagplanlayout(vdDocument doc, ReadOnlySpan<char> lage2CharsEN)
        {
            // Unlike the production layout, an empty position is not replaced here, so the name
            // becomes "MELMEREN_" plus the Planlayout kenner plus "_OV".
            return Get(Bamlayerkenner.Planlayout, doc, Layername(Bamlayerkenner.Planlayout, lage2CharsEN) + "_OV");
        }

        /// <summary>
        /// Unlocks every locked layer of the document and records exactly those layers, so
        /// ReLockTemp can lock them again without touching layers that were unlocked already.
        /// </summary>
        public static void UnLockTemp(vdDocument doc)
        {
            // Drops the layers recorded by an earlier call, so only the current set is restored.
            TempUnlocked.RemoveAll();
            foreach (vdLayer lay in doc.Layers)
            {
                if (lay.Lock)
                {
                    lay.Lock = false;
                    TempUnlocked.Add(lay);
                }
            }
        }

        public static void ReLockTemp()
        {
            // Relocks only what the last UnLockTemp recorded. The collection is not cleared here;
            // the next UnLockTemp clears it.
            foreach (vdLayer lay in TempUnlocked)
            {
                lay.Lock = true;
            }
        }

        /// <summary>
        /// A locked layer is unlocked for the erase and, by default, locked again afterwards.
        /// objektType null passes no type filter to GetObjects. The result is the Count of the
        /// selection after CmdErase has run.
        /// </summary>
        public static int LoescheObjekte(vdLayer layer, bool layerAuswaehlbarkeitBewahren = true, [System.Diagnostics.CodeAnalysis.ConstantExpected] string? objektType = null)
        {
            bool lockEnc = layer.Lock;
            if (lockEnc)
            {
                layer.Lock = false;
            }

            using vdSelection? sel = layer.Document.GetObjects(layer.Name.ToZeichenfolge(), objektType);
            layer.Document.CommandAction.CmdErase(sel);

            // With layerAuswaehlbarkeitBewahren false, a layer that was locked stays unlocked
            // after the erase.
            if (lockEnc && layerAuswaehlbarkeitBewahren)
            {
                layer.Lock = true;
            }

            return sel.Count;
        }

        /// <summary>
        /// Get creates the layer if it is missing. The layer is left unlocked afterwards and
        /// returned to the caller.
        /// </summary>
        public static vdLayer LoescheObjekte(Bamlayerkenner phase, Melmeren.LageDE lage, [System.Diagnostics.CodeAnalysis.ConstantExpected] string objecttype, vdDocument? doc = null)
        {
            doc ??= Gl.Doc();
            vdLayer lay = Get(phase, LagenMgr.BewehrungsLagen2CharENStr(lage).AsSpan(), doc);
            lay.Lock = false;
            using vdSelection? sel = doc.GetObjects(lay.Name.ToZeichenfolge(), objecttype);
            doc.CommandAction.CmdErase(sel);
            return lay;
        }

        /// <summary>
        /// Ensures that each layer of the given kenner exists for one position and unlocks it, then
        /// erases the matching objects with a single GetObjects call and a single CmdErase. The
        /// layers stay unlocked.
        /// </summary>
        public static void LoescheObjekte(this vdDocument doc, ReadOnlySpan<Bamlayerkenner> layerkenner, Melmeren.LageDE lage, [System.Diagnostics.CodeAnalysis.ConstantExpected] string objecttype)
        {
            string lage2CharEN = LagenMgr.BewehrungsLagen2CharENStr(lage);
            string[] zuloschenLayernamen = new string[layerkenner.Length];
            for (int i = 0; i < zuloschenLayernamen.Length; i++)
            {
                vdLayer lay = Get(layerkenner[i], lage2CharEN.AsSpan(), doc);
                lay.Lock = false;
                zuloschenLayernamen[i] = lay.Name;
            }

            using vdSelection? sel = doc.GetObjects(zuloschenLayernamen, objecttype);
            doc.CommandAction.CmdErase(sel);
        }

        /// <summary>
        /// Works like the span overload, but takes both the kenner list and the object types from
        /// Bamlayerkenner.Bewehrungsobjektemaps. It passes the whole type array to GetObjects in
        /// one call.
        /// </summary>
        public static void LoescheBewehrungsobjekte(Melmeren.LageDE lage, vdDocument doc)
        {
            (Bamlayerkenner[] lmap, string[] omap) = Bamlayerkenner.Bewehrungsobjektemaps;
            string lage2CharEN = LagenMgr.BewehrungsLagen2CharENStr(lage);
            string[] layernamen = new string[lmap.Length];
            for (int i = 0; i < layernamen.Length; i++)
            {
                vdLayer lay = Get(lmap[i], lage2CharEN.AsSpan(), doc);
                lay.Lock = false;
                layernamen[i] = lay.Name;
            }

            using vdSelection? sel = doc.GetObjects(layernamen, omap);
            doc.CommandAction.CmdErase(sel);
        }

        public static vdColor Farbe(int rgbBitmask) => SharedVDraw.VDrawExtensions.Farbe(rgbBitmask);

        /// <summary>
        /// Static, so it is shared across documents. Only UnLockTemp fills it, and only ReLockTemp
        /// reads it.
        /// </summary>
        private static readonly vdLayers TempUnlocked = new();

        /// <summary>
        /// The daten list controls how much work is done. An existing layer is returned unchanged
        /// unless Tiefenstatuserstellung is listed. A missing layer is created, but gets no colour
        /// unless Ersterstellung is listed. For example, AllesAusserBamlayerSperren passes index 5
        /// with Ersterstellung, so a missing helper layer is created with colour index 5 and an
        /// existing one is left as it is.
        /// </summary>
        internal static vdLayer LayerexistenzSicherstellen(this vdDocument doc, string layername, (OneOf.OneOf<vdColor, short, vdColor.ColorType> ColorIndex_W255_ByLayer, Melmeren.ListBis2<Melmeren.Verarbeitungsart> daten) daten = default)
        {
            vdLayer? lay = doc.Layers.FindName_(layername);
            bool vorhanden = lay != null;
            if (vorhanden && !daten.daten.Contains(Melmeren.Verarbeitungsart.Tiefenstatuserstellung))
                return lay!;

            lay ??= doc.Layers.Add(layername);
            if (!vorhanden && !daten.daten.Contains(Melmeren.Verarbeitungsart.Ersterstellung))
                return lay;

#pragma warning disable OOP5002 // Implicit usage of unsupported state parameter 'Tag'
            // A full vdColor replaces PenColor, and only when it differs from the current one.
            if (daten.ColorIndex_W255_ByLayer.IsT0)
            {
                if (lay.PenColor != daten.ColorIndex_W255_ByLayer.AsT0)
                    lay.PenColor = daten.ColorIndex_W255_ByLayer.AsT0;
            }
            else
            {
                // Creates a PenColor first if the layer has none, so the index or flag below has
                // an object to write to.
                lay.PenColor ??= new();

                if (daten.ColorIndex_W255_ByLayer.IsT1)
                {
                    // The colour index is written even if it is already equal. The ColorFlag
                    // branch below only writes on a difference.
                    lay.PenColor.ColorIndex = daten.ColorIndex_W255_ByLayer.AsT1;
                }
                else if (daten.ColorIndex_W255_ByLayer.IsT2 && lay.PenColor.ColorFlag != daten.ColorIndex_W255_ByLayer.AsT2)
                {
                    lay.PenColor.ColorFlag = daten.ColorIndex_W255_ByLayer.AsT2;
                }
            }
#pragma warning restore OOP5002 // Implicit usage of unsupported state parameter 'Tag'

            return lay;
        }

        public static vdLayer Get(Bamlayerkenner phase, Melmeren.LageDE lage, vdDocument? doc = null)
        {
            // Converts the LageDE to its two-character text and falls back to Gl.Doc() before
            // delegating to the name-based overload.
            return Get(phase, doc ?? Gl.Doc(), phase.Layername(LagenMgr.BewehrungsLagen2CharENStr(lage).AsSpan()));
        }

        /// <param name="createIfNotExist">
        /// Falls es ihn noch nicht gibt, erstellt er ihn voreingestellt. Sonst "null"
        /// </param>
        public static vdLayer Get(Bamlayerkenner phase, ReadOnlySpan<char> lage2CharsEN = default, vdDocument? doc = null, bool createIfNotExist = true)
        {
            // Builds the name from the kenner and the position. With createIfNotExist false, a
            // missing layer yields null.
            return Get(phase, doc ?? Gl.Doc(), Layername(phase, lage2CharsEN), createIfNotExist);
        }

        /// <param name="createIfNotExist">
        /// Falls es ihn noch nicht gibt, erstellt er ihn voreingestellt. Sonst "null"
        /// </param>
        public static vdLayer? Get(Bamlayerkenner phase, vdDocument doc, string layername, bool createIfNotExist = true)
        {
            // An existing layer is returned as found. The default colour and line type below are
            // applied only when the layer is created.
            vdLayer? layer = doc.Layers.FindName_(layername);
            if (layer != null) return layer;
            if (!createIfNotExist) return null;
            layer = doc.Layers.Add(layername);

#pragma warning disable OOP5002 // Implicit usage of unsupported state parameter 'Tag'
            // StandardvdColorIndex yields either a colour index, which is set on the new layer's
            // PenColor, or a full vdColor, which replaces the PenColor.
            if (phase.StandardvdColorIndex().TryPickT0(out short bci, out vdColor col))
            {
                layer.PenColor.ColorIndex = bci;
            }
            else
            {
                layer.PenColor = col;
            }
#pragma warning restore OOP5002 // Implicit usage of unsupported state parameter 'Tag'

            // Bar-group and bar-group-table layers get the "Dot0" line type looked up in the
            // document.
            if (phase.FuerStabgruppeOrTabelleNBB())
            {
                layer.LineType = doc.LineTypes.FindName_("Dot0");
            }

            return layer;
        }

        /// <summary>
        /// Das ist der Fehlerlayer.
        /// </summary>
        public static vdLayer BamFehler(Melmeren.LageDE lage, vdDocument doc)
        {
            // Takes the Error kenner layer for the position, creating it if needed. Its line
            // weight is raised to LW_50 on every call, and only written when it differs.
            vdLayer lay = Get(Bamlayerkenner.Error, LagenMgr.BewehrungsLagen2CharENStr(lage).AsSpan(), doc);

            if (lay.LineWeight != VdConstLineWeight.LW_50)
                lay.LineWeight = VdConstLineWeight.LW_50;

            return lay;
        }

        /// <summary>
        /// Top positions use AutoDIMtop and all others AutoDIMbtm. The name carries no position, so
        /// all positions share these two layers.
        /// </summary>
        internal static vdLayer PlattenseiteDIM(Melmeren.LageDE lage, vdDocument doc) => Get(Melmeren.BamLage.IsOben(lage) ? Bamlayerkenner.AutoDIMtop : Bamlayerkenner.AutoDIMbtm, doc: doc);

        /// <summary>
        /// Every call reapplies the state frozen but unlocked. This holds even if something changed
        /// it in between.
        /// </summary>
        internal static vdLayer Unsichtbarproxy(vdDocument doc)
        {
            // Keine only decides the defaults on creation; the name is the fixed
            // MELMEREN_Unsichtbarproxylayername.
            vdLayer lay = Get(Bamlayerkenner.Keine, doc, MELMEREN_Unsichtbarproxylayername);
            lay.IsSichtbar = false;
            lay.Waehlbar = true;
            return lay;
        }

        /// <summary>
        /// Does nothing when there is no current document. Otherwise it unfreezes, turns on and
        /// unlocks the layer before making it the active layer of Gl.Doc(), all in one undo scope.
        /// </summary>
        public static void Activate(vdLayer layer, bool setActivePenColor = false)
        {
            vdDocument? doc = Gl.Doc();
            if (doc == null)
                return;

            using var _ = Gl.DocUndoHistory.Schaltung();

            layer.Frozen = false;
            layer.On = true;
            layer.Lock = false;
            doc.ActiveLayer = layer;
            if (setActivePenColor)
            {
                // Copies the layer's PenColor into the document's active pen colour only on
                // request.
                doc.ActivePenColor = layer.PenColor;
            }
        }

        public static vdLayer? Layer_0()
        {
            // Looks for "0" in the current document and returns null if it is absent.
            return Gl.Doc().Layers.FindName_("0");
        }

        #region Sichtbarkeitsumschaltung

        /// <summary>
        /// Schaltet mehrere gegebene Layers ein oder aus.
        /// </summary>
        public static void SichtbarkeitUmschalten(Melmeren.Schaltzustand ziel, params ReadOnlySpan<vdLayer?> layers)
        {
            // An empty span returns before any undo scope is opened.
            if (layers.IsEmpty)
                return;

            using (Gl.DocUndoHistory.Schaltung())
            {
                SichtbarkeitUmschalten_OhneUndoHistorySchaltung(ziel, layers);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void SichtbarkeitUmschalten_OhneUndoHistorySchaltung(Melmeren.Schaltzustand ziel, params ReadOnlySpan<vdLayer?> layers)
        {
            // The target state is flipped and converted to bool, and that value becomes Frozen.
            // The requested state thus ends up inverted in the Frozen flag.
            bool frozen = Melmeren.Logikstatus_.ToBool(Melmeren.Logikstatus_.Flipped(ziel));
            foreach (var layer in layers)
            {
                // Null entries are skipped, so callers can pass the results of lookups that found
                // nothing.
                if (layer == null)
                    continue;
                layer.Frozen = frozen;
            }
        }

        /// <summary>
        /// Schaltet Layers ein oder aus. Wenn sie vorhanden sind!
        /// </summary>
        public static void SichtbarkeitUmschalten(Melmeren.Schaltzustand ziel, string dir, Bamlayerkenner ph1, Bamlayerkenner ph2 = default, Bamlayerkenner ph3 = default, Bamlayerkenner ph4 = default, Bamlayerkenner ph5 = default)
        {
            // ph1 is always looked up, while ph2 to ph5 are skipped when IsNull. Layers are only
            // searched for, never created, and any not found are passed on as null and ignored.
            vdDocument doc = Gl.Doc();
            vdLayer? lay1 = doc.Layers.FindName_(Layername(ph1, dir.AsSpan()));
            vdLayer? lay2 = ph2.IsNull() ? null : doc.Layers.FindName_(Layername(ph2, dir.AsSpan()));
            vdLayer? lay3 = ph3.IsNull() ? null : doc.Layers.FindName_(Layername(ph3, dir.AsSpan()));
            vdLayer? lay4 = ph4.IsNull() ? null : doc.Layers.FindName_(Layername(ph4, dir.AsSpan()));
            vdLayer? lay5 = ph5.IsNull() ? null : doc.Layers.FindName_(Layername(ph5, dir.AsSpan()));
            SichtbarkeitUmschalten(ziel, lay1, lay2, lay3, lay4, lay5);
        }

        /// <summary>
        /// Verwaltet die Lock (Waehlbarkeitsstatusumschaltung) = Sperren bzw. (Ent)Verriegeln = (Setzen bzw. Rücksetzen) des Lockstatus
        /// </summary>
        public static void Waehlbarkeit(bool sperren, string lage2CharEN, params ReadOnlySpan<Bamlayerkenner> phasen)
        {
            // sperren true locks and false unlocks. Layers missing for the position are skipped,
            // not created.
            vdDocument doc = Gl.Doc();
            using var _ = Gl.DocUndoHistory.Schaltung();
            foreach (var kenner in phasen)
            {
                vdLayer? lay = doc.Layers.FindName_(kenner.Layername(lage2CharEN.AsSpan()));
                if (lay == null)
                    continue;

                lay.Lock = sperren;
            }
        }

        /// <remarks>
        /// Verwaltet die Lock (Waehlbarkeitsstatusumschaltung) = Sperren bzw. (Ent)Verriegeln = (Setzen bzw. Rücksetzen) des Lockstatus
        /// </remarks>
        public static void SetzeWaehlbarkeit(bool sperren, params ReadOnlySpan<vdLayer?> layers)
        {
            // Same lock rule as Waehlbarkeit, applied to given layer instances inside one undo
            // scope.
            using var _ = Gl.DocUndoHistory.Schaltung();
            foreach (var layer in layers)
            {
                if (layer == null)
                    continue;
                layer.Lock = sperren;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void SetzeWaehlbarkeit_OhneUndoHistorySchaltung(Melmeren.Schaltzustand waehlbar, params ReadOnlySpan<vdLayer?> layers)
        {
            // Any state other than Ein locks the layer.
            bool locked = waehlbar != Melmeren.Schaltzustand.Ein;
            foreach (var layer in layers)
            {
                if (layer == null)
                    continue;
                layer.Lock = locked;
            }
        }

        /// <summary>
        /// Runs in a fixed order: it ends helper mode and gets the target layer, creating it if
        /// needed. Then it locks everything else, unlocks the companion layers of the phase and
        /// activates the target. Last, it sets the visibility of the position-less Grundriss and
        /// DDB layers.
        /// </summary>
        public static void WaehlbarkeitsumschaltungZugunstenVon(string lage2CharsEN, Bamlayerkenner phase)
        {
            CmdFuncsMgr.HelperModeOff();

            vdDocument doc = Gl.Doc();
            vdLayer einzublendender = Get(phase, lage2CharsEN.AsSpan(), doc);
            vdLayer? bamTiefenstatuslayer = doc.Layers.FindName_(Layername(Bamlayerkenner.Grundriss));
            vdLayer? tiefenstatusBemaßung = doc.Layers.FindName_(Layername(Bamlayerkenner.DDB));

            // Must run before the Waehlbarkeit calls below. It locks every MELMEREN layer except
            // the target, and would otherwise lock the companion layers again.
            AllesAusserBamlayerSperren(einzuschaltenderBamlayer: (phase, einzublendender), layerquelle: doc);

            // RollOut unlocks the block and table layers. Creat also unlocks the SollSt,
            // height-line and TGR layers, and Manual additionally unlocks the bar-group layers.
            // NGB unlocks only the height-line layer.
            if (phase == Bamlayerkenner.RollOut)
            {
                Waehlbarkeit(sperren: false, lage2CharsEN, Bamlayerkenner.BAMBlock, Bamlayerkenner.BarGroupsAtable);
            }
            else if (phase == Bamlayerkenner.Creat || phase == Bamlayerkenner.Manual)
            {
                Waehlbarkeit(sperren: false, lage2CharsEN, Bamlayerkenner.SollSt, Bamlayerkenner.AsreqHoehenlinie, Bamlayerkenner.TGR);
                if (phase == Bamlayerkenner.Manual)
                {
                    Waehlbarkeit(sperren: false, lage2CharsEN, Bamlayerkenner.BarGroups, Bamlayerkenner.BarGroupsA, Bamlayerkenner.BarGroupsAtable, Bamlayerkenner.BAMBlock);
                }
            }
            else if (phase == Bamlayerkenner.NGB)
            {
                Waehlbarkeit(sperren: false, lage2CharsEN, Bamlayerkenner.AsreqHoehenlinie);
            }

            // Activation comes after the locking, so the target ends up unlocked, unfrozen and
            // active. Activate opens its own undo scope.
            Activate(layer: einzublendender, setActivePenColor: false);

            // Prep hides the "MELMEREN_Stamp_PR" layer and shows both layers. Grundriss shows the
            // plan layer and hides the dimension layer. Every other phase, DDB included, shows
            // both.
            if (phase == Bamlayerkenner.Prep)
            {
                var TiefenstatuslayerControlstamp = doc.Layers.FindName_("MELMEREN_Stamp_PR");

                SichtbarkeitUmschalten(Melmeren.Schaltzustand.Aus, TiefenstatuslayerControlstamp);
                SichtbarkeitUmschalten(Melmeren.Schaltzustand.Ein, bamTiefenstatuslayer, tiefenstatusBemaßung);
            }
            else if (phase == Bamlayerkenner.Grundriss)
            {
                SichtbarkeitUmschalten(Melmeren.Schaltzustand.Ein, bamTiefenstatuslayer);
                SichtbarkeitUmschalten(Melmeren.Schaltzustand.Aus, tiefenstatusBemaßung);
            }
            else if (phase == Bamlayerkenner.DDB)
            {
                SichtbarkeitUmschalten(Melmeren.Schaltzustand.Ein, bamTiefenstatuslayer, tiefenstatusBemaßung);
            }
            else
            {
                SichtbarkeitUmschalten(Melmeren.Schaltzustand.Ein, bamTiefenstatuslayer, tiefenstatusBemaßung);
            }
        }

        /// <summary>
        /// Opens one undo scope and then walks every single position from
        /// LagenMgr.EinzelBewehrungslagen2CharEN against the phase list. It freezes or thaws each
        /// found layer as IstEinzublendendKandidat decides. Last, it switches the dimension layers
        /// in DiagonaleBeschriftungsfeldumschaltung.
        /// </summary>
        public static void SichtbarkeitsumschaltungZugunstenVon((Melmeren.Beschreibungssatz<Melmeren.Lage2CharsEN> lage2CharEN, Bamlayerkenner phase) einzublendender)
        {
            vdDocument doc = Gl.Doc();

            using var _ = Gl.DocUndoHistory.Schaltung();

            // Stays empty unless the target phase is a plan-assembly or carpet-creation node whose
            // cross-direction objects are switched on. In that case it holds the cross-direction
            // position, which is then shown as well.
            string lage2CharQ_None = "";
            ReadOnlySpan<Bamlayerkenner> zwingendEinzublendende = default;
            if (einzublendender.phase.IsFuerBauplanzusammenstellung() || einzublendender.phase.IsTeppicherstellungsBaumknoten())
            {
                if (LagenMgr.QuerrichtungsBewehrungsobjekteIsEingeschaltet((Melmeren.LageDE)einzublendender.lage2CharEN.Kenner, einzublendender.phase))
                    lage2CharQ_None = Melmeren.BamLage.ToStr(Melmeren.BamLage.QuerRichtung(einzublendender.lage2CharEN.Kenner));
            }
            // The empty span is replaced by all Bewehrungsphasen, so every phase is considered for
            // each position.
            if (zwingendEinzublendende.IsNullOrEmpty())
                zwingendEinzublendende = Bamlayerkenner.Bewehrungsphasen.AsSpan();

            // These phases stay frozen for the target phase even on visible positions.
            ReadOnlySpan<Bamlayerkenner> bamphasenZwingendAuszublendende = Bamlayerkenner.AuszublendenBei(einzublendender.phase).AsSpan();
            bool ziellayerIsStaebefeldansichtBaumknoten = einzublendender.phase.IsStaebefeldansichtBaumknoten();
            bool ziellayerIsTeppicherstellungsBaumknoten = einzublendender.phase.IsTeppicherstellungsBaumknoten();

            foreach ((var _, string lage2CharEN) in LagenMgr.EinzelBewehrungslagen2CharEN)
            {
                // A position is visible if it equals the target's position text or the
                // cross-direction position.
                bool lageIsSichtbar = lage2CharEN.EqualsAny(einzublendender.lage2CharEN.Beschreibung, lage2CharQ_None);
                foreach (Bamlayerkenner bamphase in zwingendEinzublendende)
                {
                    Melmeren.Schaltzustand ziellayersicht = IstEinzublendendKandidat(bamphase, lageIsSichtbar, ziellayerIsStaebefeldansichtBaumknoten, ziellayerIsTeppicherstellungsBaumknoten, zwingendAuszublendenden: bamphasenZwingendAuszublendende) ? Melmeren.Schaltzustand.Ein : Melmeren.Schaltzustand.Aus;
                    // The layer is only looked up, so a missing one yields null and is skipped by
                    // the call below.
                    vdLayer? l = doc.Layers.FindName_(bamphase.Layername(lage2CharEN.AsSpan()));

                    SichtbarkeitUmschalten_OhneUndoHistorySchaltung(ziel: ziellayersicht, l);
                }
            }

            DiagonaleBeschriftungsfeldumschaltung(doc, einzublendender, lage2CharQ_None);
        }

        /// <summary>
        /// Sperrt alle Layer außer dem einzuschaltenden Bamlayer und dem Hilfsobjektlayer; Fremdlayer bleiben nur bei <see cref="Bamlayerkenner.Prep"/> wählbar.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void AllesAusserBamlayerSperren((Bamlayerkenner kenner, vdLayer layer) einzuschaltenderBamlayer, vdDocument layerquelle, bool hilfsobjektlayersichtbarkeitVerwalten = true)
        {
            // Creates the helper layer with colour index 5 if it is missing. An existing one keeps
            // its colour.
            vdLayer hilfsobjektlayer = layerquelle.LayerexistenzSicherstellen(MELMEREN_Hilfsobjektlayername, ((short)5, new Melmeren.ListBis2<Melmeren.Verarbeitungsart>(Melmeren.Verarbeitungsart.Ersterstellung)));
            // Layers outside the MELMEREN naming stay selectable only when the target phase is
            // Prep.
            bool fremdlayerWaehlbar = einzuschaltenderBamlayer.kenner == Bamlayerkenner.Prep;
            foreach (vdLayer lay in layerquelle.Layers)
            {
                if (ReferenceEquals(lay, hilfsobjektlayer))
                    continue;

                if (IsMelmerenLayer(lay))
                {
                    // MELMEREN layers are all locked except the target layer. Other layers stay
                    // selectable only in the Prep phase. The helper layer was skipped above, so
                    // its lock state is left as it is.
                    lay.Lock = !ReferenceEquals(lay, einzuschaltenderBamlayer.layer);
                }
                else
                {
                    // Applies to every layer IsMelmerenLayer rejects, layer "0" included.
                    lay.Lock = !fremdlayerWaehlbar;
                }
            }

            if (hilfsobjektlayersichtbarkeitVerwalten)
            {
                // The helper layer is shown unless the target is a plan-assembly node (RollOut,
                // Overview, Production). This call opens its own undo scope.
                Melmeren.Schaltzustand ziel = !einzuschaltenderBamlayer.kenner.IsFuerPlanzusammenstellungKnoten() ? Melmeren.Schaltzustand.Ein : Melmeren.Schaltzustand.Aus;
                SichtbarkeitUmschalten(ziel, hilfsobjektlayer);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static bool IstEinzublendendKandidat(Bamlayerkenner bamphase, bool lageIsSichtbar, bool ziellayerIsStaebefeldansichtBaumknoten, bool ziellayerIsTeppicherstellungsBaumknoten, ReadOnlySpan<Bamlayerkenner> zwingendAuszublendenden)
        {
            // A position that is not visible always gives false. On a visible position, several
            // phases are hidden. Mono is hidden unless the target is BewF, NGB or Creat. SollSt
            // and TGR are hidden unless the target is Creat or Manual. Every phase in
            // zwingendAuszublendenden is hidden too. For example, target Manual with bamphase Mono
            // gives false.
            if (lageIsSichtbar)
            {
                if (!ziellayerIsStaebefeldansichtBaumknoten && bamphase == Bamlayerkenner.Mono)
                    return false;

                if (!ziellayerIsTeppicherstellungsBaumknoten)
                {
                    if (bamphase == Bamlayerkenner.SollSt || bamphase == Bamlayerkenner.TGR)
                        return false;
                }

                if (zwingendAuszublendenden.Contains(bamphase))
                    return false;
            }
            return lageIsSichtbar;
        }

        /// <summary>
        /// The pair starts as AutoDIMbtm and AutoDIMtop. For a top position, the tuple is replaced
        /// by Itemsgruppen.Swapped of itself. The layer in "oben" has no position in its name and
        /// is shown only when a cross-direction position exists.
        /// </summary>
        internal static void DiagonaleBeschriftungsfeldumschaltung(vdDocument doc, (Melmeren.Beschreibungssatz<Melmeren.Lage2CharsEN> lage2CharEN, Bamlayerkenner phase) einzublendender, string querLage2CharEN)
        {
            (Bamlayerkenner oben, Bamlayerkenner unten) = (Bamlayerkenner.AutoDIMbtm, Bamlayerkenner.AutoDIMtop);
            if (Melmeren.BamLage.IsOben(einzublendender.lage2CharEN.Kenner))
                (oben, unten) = Melmeren.Itemsgruppen.Swapped((oben, unten));

            // An empty cross position means no cross direction is shown, so only the first layer
            // is switched and the method returns early.
            bool foundCrc = querLage2CharEN.Length > 0;
            vdLayer? layerHelpUnbrkencrct = doc.Layers.FindName_(oben.Layername());
            SichtbarkeitUmschalten_OhneUndoHistorySchaltung(ziel: foundCrc ? Melmeren.Schaltzustand.Ein : Melmeren.Schaltzustand.Aus, layerHelpUnbrkencrct);

            if (!foundCrc)
                return;

            // With a cross direction, the other position-less dimension layer is frozen.
            var layerHelpNonstacktransfer = doc.Layers.FindName_(unten.Layername());
            SichtbarkeitUmschalten_OhneUndoHistorySchaltung(ziel: Melmeren.Schaltzustand.Aus, layerHelpNonstacktransfer);

            var extra = Bamlayerkenner.AutoDIMextra;
            var elemToelem = Bamlayerkenner.AutoDIMElemToElem;
            var laybaseVoncalcrout = Bamlayerkenner.AutoDIM;
            // The AutoDIM, AutoDIMElemToElem and AutoDIMextra layers are frozen for both the
            // target position and the cross position.
            foreach (var l in (ReadOnlySpan<Bamlayerkenner>)[laybaseVoncalcrout, elemToelem, extra])
            {
                var truStatIst = doc.Layers.FindName_(l.Layername(einzublendender.lage2CharEN.Beschreibung));
                var truStatQ = doc.Layers.FindName_(l.Layername(querLage2CharEN));
                SichtbarkeitUmschalten_OhneUndoHistorySchaltung(ziel: Melmeren.Schaltzustand.Aus, truStatIst, truStatQ);
            }
        }

        #endregion Sichtbarkeitsumschaltung

        #region Basisfunktionalität

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsMelmerenLayer(vdLayer lay)
        {
            // The name must reach at least two characters past "MELMEREN_", and the prefix must
            // match case-sensitively.
            if (lay.Name.Length >= MelmerenNamenspraefix_.Length + 2)
            {
                return lay.Name.AsSpan()[..MelmerenNamenspraefix_.Length].Equals(MelmerenNamenspraefix_.AsSpan(), StringComparison.Ordinal);
            }

            // For example, "MELMEREN_X" has 10 characters, fewer than the required 11, so it
            // counts as a foreign layer.
            return false;
        }

        public static ReadOnlySpan<char> Bamtecphasename(string? melmeren_layername = null)
        {
            // The position is discarded and only the kenner slice is returned. A null or empty
            // name falls back to the active layer's name.
            Lage2CharsEN_Bamlayerkenner(melmeren_layername.AsSpan(), out _, out ReadOnlySpan<char> bl);
            return bl;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static ReadOnlySpan<char> Lage2CharsEN_Bamlayerkenner(ReadOnlySpan<char> quelllayername, out Melmeren.Lage2CharsEN lage, out ReadOnlySpan<char> bamlayerkenner)
        {
            // Empty input is replaced by the name of the current document's active layer.
            if (quelllayername.IsEmpty)
                quelllayername = Gl.Doc().ActiveLayer.Name;

            lage = default;
            // Names of 8 characters or fewer ("MELMEREN_" plus one) yield no position and no kenner.
            // Past the prefix the split is at the first separator: with none, the whole rest is
            // the kenner. Otherwise the part before it is returned only if BamLage recognises it
            // as a position, while bamlayerkenner keeps just the part after it either way.
            if (quelllayername.Length <= MelmerenNamenspraefix_.Length + 1)
            {
                bamlayerkenner = default;
                return default;
            }
            // The first nine characters are skipped without being compared to the prefix. Only
            // names longer than ten characters reach this point, so x holds at least two
            // characters. For "MELMEREN_ab_K", x is "ab_K", the separator is at index 2, the
            // kenner is "K" and the candidate position is "ab".
            var x = quelllayername.Slice(MelmerenNamenspraefix_.Length);
            var sepIdx = x.IndexOf(Namenkomponententrenner);
            if (sepIdx == -1)
            {
                bamlayerkenner = x;
                return default;
            }
            bamlayerkenner = x.Slice(sepIdx + 1);
            var xer = x.Slice(0, sepIdx);
            // The out position is whatever BamLage parses, which is default when the text is not
            // recognised.
            lage = BamLage.GetLage2CharsEN(xer);
            return lage != default ? xer : default;
        }

        public static string GetBamtecphasename(string? melmeren_layername = null) => Bamtecphasename(melmeren_layername).ToString();

        /// <summary>
        /// The figure overloads parse the name of the figure's layer.
        /// </summary>
        public static ReadOnlySpan<char> Bamtecphasename(vdFigure ent) => Bamtecphasename(ent.Layer.Name);

        public static string GetBamtecphasename(vdFigure ent) => GetBamtecphasename(ent.Layer.Name);

        /// <summary>
        /// Derives the position with LagenMgr.Lage from the layer name and tests it with
        /// BamLage.IsETA.
        /// </summary>
        public static bool HauptStabrichtIsVert(string? layername = null) => Melmeren.BamLage.IsETA(LagenMgr.Lage(layername));

        /// <summary>
        /// Keeps the order of Bewehrungsphasen and leaves out each phase listed in ausgeschlossen.
        /// The capacity is sized as the full count minus the number of excluded entries.
        /// </summary>
        internal static List<Bamlayerkenner> BewehrungsphasenOhne(params Bamlayerkenner[] ausgeschlossen)
        {
            var phasen = new List<Bamlayerkenner>(capacity: Bamlayerkenner.Bewehrungsphasen.Count - ausgeschlossen.Length);
            for (int i = 0; i < Bamlayerkenner.Bewehrungsphasen.Count; i++)
            {
                Bamlayerkenner phase = Bamlayerkenner.Bewehrungsphasen[i];
                if (ausgeschlossen.IndexOf(phase) == -1)
                {
                    phasen.Add(phase);
                }
            }
            return phasen;
        }

        /// <summary>
        /// True for a default-constructed kenner (null StringValue), an empty StringValue, or
        /// Keine.
        /// </summary>
        public static bool IsNullOrEmpty(this Bamlayerkenner phase) => phase.IsNull() || phase.StringValue == "" || phase == Bamlayerkenner.Keine;

        /// <summary>
        /// A default kenner has a null StringValue. SichtbarkeitUmschalten relies on this to skip
        /// its unused optional parameters.
        /// </summary>
        public static bool IsNull(this Bamlayerkenner instanz) => instanz.StringValue == null;

        public static bool IsFuerBauteilUntergeordnetKnoten(this Bamlayerkenner phase) => phase == Bamlayerkenner.Prep || phase == Bamlayerkenner.Grundriss || phase == Bamlayerkenner.DDB;

        public static bool IsStaebefeldansichtBaumknoten(this Bamlayerkenner kenner) => kenner == Bamlayerkenner.BewF || kenner == Bamlayerkenner.NGB || kenner == Bamlayerkenner.Creat;

        public static bool IsTeppicherstellungsBaumknoten(this Bamlayerkenner kenner) => kenner == Bamlayerkenner.Creat || kenner == Bamlayerkenner.Manual;

        public static bool IsFuerBauplanzusammenstellung(this Bamlayerkenner phase) => phase == Bamlayerkenner.RollOut || phase == Bamlayerkenner.Overview;

        /// <summary>
        /// RollOut maps to the BAMBlock plan type and Overview to the Wandmattenanschlagplan type.
        /// All other phases return false with a default type.
        /// </summary>
        public static bool IsFuerBauplanzusammenstellung(this Bamlayerkenner phase, out Melmeren.BamBauplantyp typ)
        {
            if (phase == Bamlayerkenner.RollOut)
            {
                typ = Melmeren.BamBauplantyp.BAMBlock;
                return true;
            }
            else if (phase == Bamlayerkenner.Overview)
            {
                typ = Melmeren.BamBauplantyp.Wandmattenanschlagplan;
                return true;
            }
            typ = default;
            return false;
        }

        /// <summary>
        /// AllesAusserBamlayerSperren uses this to hide the helper layer for these three phases.
        /// </summary>
        public static bool IsFuerPlanzusammenstellungKnoten(this Bamlayerkenner phase) => phase == Bamlayerkenner.RollOut || phase == Bamlayerkenner.Overview || phase == Bamlayerkenner.Production;

        /// <summary>
        /// A case-sensitive substring test on StringValue.
        /// </summary>
        public static bool IsFuerPlanlayout(this Bamlayerkenner phase) => phase.StringValue.Contains("stamp");

        /// <summary>
        /// An inclusive Id range, so the result depends on the order of Ids from Grundriss to NGB.
        /// </summary>
        public static bool IsFuerUmriss(this Bamlayerkenner phase) => phase.Id >= Bamlayerkenner.Grundriss.Id && phase.Id <= Bamlayerkenner.NGB.Id;

        internal static bool FuerStabgruppeOrTabelleNBB(this Bamlayerkenner phase) => phase == Bamlayerkenner.BarGroups || phase == Bamlayerkenner.BarGroupsA || phase == Bamlayerkenner.BarGroupsAtable;

        /// <returns>
        /// 0 besagt, dass noch ein gesonderter Farbcode angelegt werden muss.
        /// </returns>
        [Anwendungskontext("Wenn ByColorIndex gültig ist.")]
        public static OneOf.OneOf<short, vdColor> StandardvdColorIndex(this Bamlayerkenner phase, byte defaultreturn = 6)
        {
            short standardPenColorIndex = defaultreturn;
            if (phase.IsFuerBauteilUntergeordnetKnoten())
                standardPenColorIndex = 0;
            else if (phase == Bamlayerkenner.BewF)
                standardPenColorIndex = 4;
            else if (phase == Bamlayerkenner.NGB)
                standardPenColorIndex = 5;
            else if (phase == Bamlayerkenner.Mono)
                standardPenColorIndex = 62;
            else if (phase == Bamlayerkenner.SollSt)
                standardPenColorIndex = phase.StringValue == Bamlayerkenner.TGR.StringValue ? Bamlayerkenner.FarbeTGR.ColorIndex : (short)2;
            else if (phase == Bamlayerkenner.Band)
                return Bamlayerkenner.FarbeBand;
            else if (phase.FuerStabgruppeOrTabelleNBB())
                standardPenColorIndex = 21;
            else if (IsFuerPlanlayout(phase))
                standardPenColorIndex = 6;
            // The short converts implicitly to the index case of the OneOf, which Get reads with
            // TryPickT0.
            return standardPenColorIndex;
        }

        #endregion Basisfunktionalität
    }
}
