/*
 * Maps reinforcement layer positions (LageDE, Lage2CharsEN, Lagenseite) to translated UI texts, to
 * codes parsed from layer names, to base reinforcement per position, and to visibility flags
 * stored under layer 0. Many text helpers branch on whether the component is a wall, usually read
 * from Gl.AktuellesBauteil, so one position gets inner/outer wording for walls and top/bottom
 * wording otherwise. The layer-name helpers all go through LayerMgr.Lage2CharsEN_Bamlayerkenner,
 * and Lage then casts the two-char code straight to LageDE, which relies on both enums sharing
 * numeric values. The static tables at the end list the four single positions as OX, OY, UX, UY,
 * and index-based lookups depend on that order.
 */
using Melmeren;
using Microsoft.CodeAnalysis;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using MiviTro.Professional.vdPrimaries;

namespace ZalbeVel {
    /// <summary>
    /// bisher innen "Bewehrungslage" / seit ~9.2025 "Lage" / seit 12.2025 auch Wandteile "AussenInnenLinie"
    /// </summary>
    internal static class LagenMgr
    {
        public const string LAGE_SKIP = "LSKIP";
        #region Bauteilsichtbarkeit
        /// <summary>
        /// bisher innen "Bewehrungslage" / seit ~9.2025 "Lage" / seit 12.2025 auch Wandteile "AussenInnenLinie" (Also keine eigentltche Lage mehr !)
        /// </summary>
        static string TwoInOneKey(Melmeren.LageDE lage = Melmeren.LageDE.Undefiniert, Bamlayerkenner phase = default) {
            // Builds the flag key from three parts: "B" when the side is bottom (IsUnten) and "T"
            // otherwise, then the phase name, then "_2in1". An undefined lage falls back to Lage()
            // parsed with no layer name. An empty phase falls back to
            // LayerMgr.Bamtecphasename(null). Example: a bottom side with phase text "P1" gives
            // "B_P1_2in1".
            return $"{(lage == Melmeren.LageDE.Undefiniert ? Lage() : lage).IsUnten() switch { true => "B", false => "T" }}" +
                $"_{(phase.StringValue.IsNullOrEmpty() ? LayerMgr.Bamtecphasename((string?)null) : phase.StringValue.AsSpan())}_2in1";
        }
        public static bool QuerrichtungsBewehrungsobjekteIsEingeschaltet(Melmeren.LageDE lage = Melmeren.LageDE.Undefiniert, Bamlayerkenner phase = default) {
            // Returns a plain bool, so unlike the Optional getter below it cannot tell an unset
            // flag from false.
            return Gl.GetLayer0XPropBool(TwoInOneKey(lage, phase));
        }
        public static Optional<bool> QuerrichtungsBewehrungsobjekteSichtbarkeit(Melmeren.LageDE lage = Melmeren.LageDE.Undefiniert) {
            // Passes no phase, so the key uses whatever phase TwoInOneKey derives from a default
            // Bamlayerkenner, while the getter and setter next to it accept an explicit phase.
            return Gl.Layer0XPropBool(TwoInOneKey(lage));
        }
        public static void SetzeQuerrichtungsBewehrungsobjekteSichtbarkeit(Melmeren.Schaltzustand zustand, Melmeren.LageDE lage = Melmeren.LageDE.Undefiniert, Bamlayerkenner bamtecphasename = default) {
            // Uses the same key scheme as the getters, so a getter sees this value only when
            // called with the same side and phase.
            Gl.SetLayer0XPropBool(TwoInOneKey(lage, bamtecphasename), zustand.ToBool());
        }
        #endregion
        public static string Ordnername(Melmeren.LageDE lage) {
            return lage.OrdnernameDeGr();
        }
        public static string? BewehrungsLagen2CharENStr(Melmeren.LageDE lage, string? defaultreturnBeiKeinerOrAller = null) {
            // "Keine" and "Alle" return the caller's default. Any other value indexes the table by
            // (int)lage - 1, so LageDE value 1 gives the OX entry and value 4 the UY entry. Only
            // values 1 to 4 are valid here.
            return lage.IsKeineOrAlle() ? defaultreturnBeiKeinerOrAller : EinzelBewehrungslagen2CharEN[(int)lage - 1].Lage2Chars;
        }
        public static string GanzaussenLageStr_Uebersetzt(Melmeren.Lage2CharsEN ganzaussenLage2CharsEN) {
            // For walls, OX is labelled innermost and every other value outermost. For other
            // component types, OX is topmost and every other value bottommost.
            if (Gl.AktuellesBauteil.Typ.HasFlag(MelmerenArten.Wand)) {
                return ganzaussenLage2CharsEN switch {
                    Melmeren.Lage2CharsEN.OX => Melmeren.BamSprache.Uebersetzung(1755, "Allerinnerste Lage"),
                    _ => Melmeren.BamSprache.Uebersetzung(646, "Alleräußerste Lage"),
                };
            } else {
                return ganzaussenLage2CharsEN switch {
                    Melmeren.Lage2CharsEN.OX => Melmeren.BamSprache.Uebersetzung(646, "Alleroberste Lage"),
                    _ => Melmeren.BamSprache.Uebersetzung(647, "Allerunterste Lage"),
                };
            }
        }
        internal static string Aller_ste_LageStr_Uebersetzt(Melmeren.Lagenseite ganzaussenLage2CharsEN) {
            // Same mapping as GanzaussenLageStr_Uebersetzt, but keyed by Lagenseite, with Ox in
            // the role of OX.
            if (Gl.AktuellesBauteil.Typ.HasFlag(MelmerenArten.Wand)) {
                return ganzaussenLage2CharsEN switch {
                    Melmeren.Lagenseite.Ox => Melmeren.BamSprache.Uebersetzung(1755, "Allerinnerste Lage"),
                    _ => Melmeren.BamSprache.Uebersetzung(646, "Alleräußerste Lage"),
                };
            } else {
                return ganzaussenLage2CharsEN switch {
                    Melmeren.Lagenseite.Ox => Melmeren.BamSprache.Uebersetzung(646, "Alleroberste Lage"),
                    _ => Melmeren.BamSprache.Uebersetzung(647, "Allerunterste Lage"),
                };
            }
        }
        
        public static string LongDescription(Melmeren.LageDE lage) {
            // Each branch recognises only its four positions; any other value ends at the fixed
            // untranslated error text at the bottom.
            if (Gl.AktuellesBauteil.Typ.HasFlag(MelmerenArten.Wand)) {
                if (lage == Melmeren.LageDE.BwbXaussenliegendeBewehrung) {
                    // Walls join the side text and the axis letter with a space, e.g. outer X
                    // gives the translated "Äußere Bewehrung" followed by " X".
                    return Melmeren.BamSprache.Uebersetzung(1757, "Äußere Bewehrung") + " " + Melmeren.BamSprache.Uebersetzung(1156, "X");
                } else if (lage == Melmeren.LageDE.BwbXinnenliegendeBewehrung) {
                    return Melmeren.BamSprache.Uebersetzung(1758, "Innere Bewehrung") + " " + Melmeren.BamSprache.Uebersetzung(1156, "X");
                } else if (lage == Melmeren.LageDE.BwbYaussenliegendeBewehrung) {
                    return Melmeren.BamSprache.Uebersetzung(1757, "Äußere Bewehrung") + " " + Melmeren.BamSprache.Uebersetzung(1155, "Y");
                } else if (lage == Melmeren.LageDE.BwbYinnenliegendeBewehrung) {
                    return Melmeren.BamSprache.Uebersetzung(1758, "Innere Bewehrung") + " " + Melmeren.BamSprache.Uebersetzung(1155, "Y");
                }
            } else {
                if (lage == Melmeren.LageDE.BwbXObenliegendeBewehrung) {
                    return Melmeren.BamSprache.Uebersetzung(1136, "Obere Bewehrung in X-Richtung");
                } else if (lage == Melmeren.LageDE.BwbXUntenliegendeBewehrung) {
                    return Melmeren.BamSprache.Uebersetzung(1137, "Untere Bewehrung in X-Richtung");
                } else if (lage == Melmeren.LageDE.BwbYObenliegendeBewehrung) {
                    return Melmeren.BamSprache.Uebersetzung(1138, "Obere Bewehrung in Y-Richtung");
                } else if (lage == Melmeren.LageDE.BwbYUntenliegendeBewehrung) {
                    return Melmeren.BamSprache.Uebersetzung(1139, "Untere Bewehrung in Y-Richtung");
                }
            }
            return "Error in LongDescription";
        }
        public static string Seite_leer_RichtStr(Melmeren.Lage2CharsEN lage2CharsEN, Melmeren.MelmerenArten typ) {
            // Unlike most helpers here, the component type comes from the caller. Values other
            // than the four single sides fall back to the enum member's own name.
            if (typ.HasFlag(Melmeren.MelmerenArten.Wand)) {
                if (lage2CharsEN == Melmeren.Lage2CharsEN.OX) {
                    return Melmeren.BamSprache.Uebersetzung(1753, "Innen X");
                } else if (lage2CharsEN == Melmeren.Lage2CharsEN.OY) {
                    return Melmeren.BamSprache.Uebersetzung(1754, "Innen Y");
                } else if (lage2CharsEN == Melmeren.Lage2CharsEN.UX) {
                    return Melmeren.BamSprache.Uebersetzung(1751, "Außen X");
                } else if (lage2CharsEN == Melmeren.Lage2CharsEN.UY) {
                    return Melmeren.BamSprache.Uebersetzung(1752, "Außen Y");
                }
            } else {
                if (lage2CharsEN == Melmeren.Lage2CharsEN.OX) {
                    return Melmeren.BamSprache.Uebersetzung(179, "Oben X");
                } else if (lage2CharsEN == Melmeren.Lage2CharsEN.OY) {
                    return Melmeren.BamSprache.Uebersetzung(177, "Oben Y");
                } else if (lage2CharsEN == Melmeren.Lage2CharsEN.UX) {
                    return Melmeren.BamSprache.Uebersetzung(184, "Unten X");
                } else if (lage2CharsEN == Melmeren.Lage2CharsEN.UY) {
                    return Melmeren.BamSprache.Uebersetzung(178, "Unten Y");
                }
            }
            return lage2CharsEN.ToString();
        }
        public static string SeitenbezEinbau_1Char__Uebersetzt(int iLageEinbau) {
            // Only 1 and 2 count as bottom; any other number, including 0 or negative values,
            // yields "O".
            return iLageEinbau switch {
                1 or 2 => Melmeren.BamSprache.Uebersetzung(1152, "U"),
                _ => Melmeren.BamSprache.Uebersetzung(1153, "O"),
            };
        }
        public static string SeitenbezEinbau_Uebersetzt(int iLageEinbau) {
            // Same 1-or-2 rule as the one-letter variant, with outer/inner wording for walls
            // instead of bottom/top.
            if (Gl.AktuellesBauteil.Typ.HasFlag(MelmerenArten.Wand)) {
                return iLageEinbau switch {
                    1 or 2 => Melmeren.BamSprache.Uebersetzung(1759, "Außen"),
                    _ => Melmeren.BamSprache.Uebersetzung(1760, "Innen"),
                };
            } else {
                return iLageEinbau switch {
                    1 or 2 => Melmeren.BamSprache.Uebersetzung(26, "Unten"),
                    _ => Melmeren.BamSprache.Uebersetzung(25, "Oben"),
                };
            }
        }
        internal static string Betondeckung_Uebersetzt(Melmeren.Lagenseite lage, bool fuerWand) {
            // The wall choice comes from fuerWand, not from the current component. Only Ox gets
            // the inner or top cover text; every other side gets the outer or bottom one.
            if (fuerWand) {
                if (lage == Melmeren.Lagenseite.Ox) {
                    return Melmeren.BamSprache.Uebersetzung(1903, "Betondeckung (innen)"); //BcH
                }else{
                    return Melmeren.BamSprache.Uebersetzung(1902, "Betondeckung (außen)");
                }
            }else{
                if (lage == Melmeren.Lagenseite.Ox) {
                    return Melmeren.BamSprache.Uebersetzung(658, "Betondeckung oben");
                }else{
                    return Melmeren.BamSprache.Uebersetzung(1178, "Betondeckung unten");
                }
            }
        }
        /// <param name="iLage">immer muss die baupotizeiliche weil vernraucherische Lage übergeben werden!!!</param>
        public static string DirStrXY__Uebersetzt(bool istwoinone, Melmeren.LageDE iLage) {
            // The combined case ignores iLage and returns "X und Y". Otherwise IsETA of the
            // position picks Y when true and X when false.
            if (!istwoinone) {
                return iLage.IsETA() switch { false => Melmeren.BamSprache.Uebersetzung(1156, "X"), true => Melmeren.BamSprache.Uebersetzung(1155, "Y"), };
            } else {
                return Melmeren.BamSprache.Uebersetzung(1154, "X und Y");
            }
        }
        internal static string? LageRichtString(Melmeren.LageDE lind) {
            // Converts the position to its two-char code and labels it for the current component's
            // type through Seite_leer_RichtStr.
            return Seite_leer_RichtStr(lind.ToLage2CharsEN(), Gl.AktuellesBauteil.Typ);
        }
        internal static string? LageRichtString(Melmeren.LageDE lage, bool querRichtNutzen) {
            // With querRichtNutzen set, the label describes the cross direction returned by
            // QuerRichtung instead of the given position.
            return querRichtNutzen ? LageRichtString(lage.QuerRichtung()) : LageRichtString(lage);
        }
        public static string? Lage2CharsEN_AusLayername(string? quelllayername = null) {
            // A null layer name becomes an empty span through the implicit string-to-span
            // conversion. The result is a new string copied from the span, so it stays valid after
            // the call.
            return LagenMgr.Lage2CharsEN_AusLayernameSpan(quelllayername).ToString();
        }
        public static ReadOnlySpan<char> Lage2CharsEN_AusLayernameSpan(ReadOnlySpan<char> quelllayername = default) {
            // Both out values of the layer parser are discarded; only the two-char code slice is
            // returned.
            return LayerMgr.Lage2CharsEN_Bamlayerkenner(quelllayername, out _, out _);
        }
        public static ReadOnlySpan<char> Lage2CharsEN_AusAktivlayernameSpan(MiviTro.Professional.vdObjects.vdDocument doc) {
            // Parses the name of the document's active layer rather than a passed name.
            return LayerMgr.Lage2CharsEN_Bamlayerkenner(doc.ActiveLayer.Name.AsSpan(), out _, out _);
        }
        public static Melmeren.Lage2CharsEN Lage2CharsEN_Aus(string? quelllayername = null) {
            // Converts the parsed two-char slice to the enum with GetLage2CharsEN.
            return Lage2CharsEN_AusLayernameSpan(quelllayername).GetLage2CharsEN();
        }
        public static Melmeren.LageDE Lage(string? quelllayername = null) {
            // Goes through the two-char enum and a numeric cast, so LageDE must keep the same
            // numbers as Lage2CharsEN.
            return LageAusLage2CharEN(Lage2CharsEN_AusLayernameSpan(quelllayername));
        }
        public static Melmeren.LageDE Lage(vdFigure quellfigur) {
            // Uses the figure's own layer name.
            return LagenMgr.Lage(quellfigur.Layer.Name);
        }
        public static Melmeren.LageDE BewehrungslageAusLage2CharEN(ReadOnlySpan<char> quelllage2CharEN, Melmeren.LageDE defaultreturn) {
            // The converted position is captured through Identity's out parameter. "Keine" or
            // "Alle" return defaultreturn; any single position is returned as parsed.
            return LageAusLage2CharEN(quelllage2CharEN).Identity(out var lage).IsKeineOrAlle() ? defaultreturn : lage;
        }
        public static Melmeren.LageDE LageAusLage2CharEN(ReadOnlySpan<char> lageStr_2CharEN) {
            // A direct numeric cast: a code that matches no LageDE member gives an unnamed enum
            // value, not an exception.
            return (Melmeren.LageDE)lageStr_2CharEN.GetLage2CharsEN();
        }
        public static BamLageGrundbewParams Grundbewehrung(this LageDE lage) {
            // Runs before Grundbew is read, so any change it makes to the current component
            // applies to the lookup.
            Gl.AktuellesBauteil_DateilesenFallPfadAbweichendVomBaumstruktur();
            // Grundbew is indexed by the raw enum number, not by number minus one as in
            // BewehrungsLagen2CharENStr.
            return Gl.AktuellesBauteil.Grundbew[(int)lage];
        }
        internal static Lagelayerkenner<Lage2CharsEN> Kenner(this Lage2CharsEN lagekenner, Bamlayerkenner layerkenner) {
            // Bundles the enum, its text from ToStr with an empty-string option pair, and the
            // layer identifier.
            return new(lagekenner, lagekenner.ToStr(new Optional<(string, string)>(("", null))), layerkenner);
        }

        /// <summary>
        /// Same order as EinzelBewehrungslagen2CharEN below: X top, Y top, X bottom, Y bottom.
        /// </summary>
        public static ReadOnlyArray<LageDE> EinzelBewehrungslagenDE = new LageDE[] { LageDE.BwbXObenliegendeBewehrung, LageDE.BwbYObenliegendeBewehrung, LageDE.BwbXUntenliegendeBewehrung, LageDE.BwbYUntenliegendeBewehrung }.AsReadOnlyArray();
        /// <summary>
        /// The order OX, OY, UX, UY matters, because BewehrungsLagen2CharENStr indexes this table
        /// by LageDE number minus one.
        /// </summary>
        public static ReadOnlyCollection<(Lage2CharsEN lg2enmek, string Lage2Chars)> EinzelBewehrungslagen2CharEN = new (Lage2CharsEN lg2enmek, string Lage2Chars)[] {
            (Lage2CharsEN.OX, Lage2CharsEN.OX.ToStr()),
            (Lage2CharsEN.OY, Lage2CharsEN.OY.ToStr()),
            (Lage2CharsEN.UX, Lage2CharsEN.UX.ToStr()),
            (Lage2CharsEN.UY, Lage2CharsEN.UY.ToStr())
        }.AsReadOnly();
        /// <summary>
        /// Static initialisers run in text order, so this field must stay below
        /// EinzelBewehrungslagen2CharEN. Each name is "NBB_Table_" followed by the entry's two-char
        /// string, in the same four-entry order.
        /// </summary>
        public static ReadOnlyCollection<string> EinzelBewehrungslagenTabellennamenNBB = new ReadOnlyCollection<string>(EinzelBewehrungslagen2CharEN.Select(static lage => "NBB_Table_" + lage.Lage2Chars).ToArray());
    }
}
