/*
 * Defines a fixed set of layer identifiers. Each one pairs a one-byte Id with a text key, a flag
 * marking it as a reinforcement layer, and an optional model-area node. The values live in static
 * properties. Instances collects them by reflection, and the lookups by byte, by text or by span
 * scan that array; when nothing matches they fall back to a new value. Equality and hashing use
 * only the Id, so two properties that share an Id count as the same layer. Per-phase lists name
 * which layers to hide in each phase, and StandardfarbenNeusetzen uses the colour tables to make
 * sure the layers exist in the current document.
 */
using Melmeren;
using SharedVDraw;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Intrinsics;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Serialize;


namespace ZalbeVel
{
    using Baumknotenfolge = VDrawModellbereich.Baumknotenfolge;

    /// <summary>
    /// Die Layerkenner (vormals Layerkennergruppen genannt) bestimmt den CAD-Ebene der Zeichnungselementen.
    /// Ein CAD-Ebene sieht in der Schreibweise so aus: "11,Tuerdoch", wobei 11 die Layerkennergruppen ist.
    /// 
    /// Die vdLayers im Struktur sehen so aus:
    ///         "LayerName"            <-- hier5 LayerName("LayerName")
    ///            "11,Tuerdoch"       <-- hier6 LayerName("LayerName, "11")
    ///                "LayerSubName"  <-- hier3   LayerName{"LayerName", "LayerSubName") 
    ///                
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    internal readonly struct Bamlayerkenner : IEquatable<Bamlayerkenner>
    {

        private const int Layerkennergruppenanzahl = 8;


        /// <summary>
        /// The error flag turns any explicit call of new Bamlayerkenner() into a compile error.
        /// default(Bamlayerkenner) still produces Id 0 and a null StringValue, and IsDefaultOrKeine
        /// checks for that case.
        /// </summary>
        [Obsolete("Ungültiger Konstruktor", true)]
        public Bamlayerkenner()
        {
            Id = 0;             // Gültige ID müssen >= 1 sein!
            StringValue = null;
            IsFuerBewehrung = false;
            Modellbereich = Baumknotenfolge.Keine;  // Baumknoten
        }

        /// <summary>
        /// Values built through this constructor get Keine as Modellbereich. This covers the
        /// numbered layers from 21 upward and TGR.
        /// </summary>
        private Bamlayerkenner(byte id, string? key, bool istFuerBew = false)
        {
            this.Modellbereich = Baumknotenfolge.Keine;
            this.Id = id;
            this.StringValue = key;
            this.IsFuerBewehrung = istFuerBew;
        }

        /// <summary>
        /// Casts the Baumknotenfolge value to byte for the Id and also keeps it as Modellbereich.
        /// The byte value of the enum member therefore decides equality with every other layer.
        /// </summary>
        private Bamlayerkenner(Baumknotenfolge id, string key, bool istFuerBew = false) : this((byte)id, key, istFuerBew)
        {
            this.Modellbereich = id;
        }

        private static Bamlayerkenner Ungueltiger(string? stringValue) => new((byte)0, stringValue, false);

        /// <summary>
        /// A01_Bauteilnummern_Layer
        /// .über­roll­baren Löcher im Beton[DDB]. Beim Auszeichnen sind
        /// die Loechelemente markiert, aber nicht die Stäbe. Stäbe in diesem Layer gehören zu A14 und sind als Fehlermeldung zu betrachten.
        /// </summary>
        public static Bamlayerkenner DDB => UeberrolLoch;

        /// <summary>
        /// A03 Layer der Bauteile der Auszeichnung im Zustand CREAT, bzw HardCopy, und der Verlegeplan
        /// Die Elementumrisse sind als PolyLinien in der Farbe BamFarben.Bewehrungsfeldumriss dargestellt,
        /// die Bewehrung ist in den Farben BamFarben.AxialeBew und BamFarben.HullBew dargestellt
        /// .
        /// NGB-Stäbe, die auf Bewehrung liegen sind möglich innerhalb dieses LAyers.
        /// </summary>
        public static Bamlayerkenner Creat => SollSt;


        [System.ComponentModel.DataAnnotations.Key]
        public byte Id { get; }

        /// <summary>
        /// StringValue
        /// </summary>
        public string StringValue { get; }

        public bool IsFuerBewehrung { get; }

        public Baumknotenfolge Modellbereich { get; }

        /// <summary>
        /// Falls diese Bamlayerkenner im Error-Strang speichern stehen, müssen die entfernt werden können. Beispiel: Stabgruppen in DDB (UeberRolLoch) stehen müssen entfernt werden können.
        /// </summary>
        public static ReadOnlyArray<Bamlayerkenner> AuszublendenBei(Bamlayerkenner phase)
        {
            // Each check compares only Ids through ==. TGR shares its Id with SollSt, and Creat is
            // SollSt, so TGR falls through to the Creat branch. Wandmattenanschlag returns the
            // Overview list because it is Overview. Any other phase returns an empty array.
            if (phase == BewF)
            {
                return AuszublendenBei_BewF;
            }

            if (phase == NGB)
            {
                return AuszublendenBei_NGB;
            }

            if (phase == Creat)
            {
                return AuszublendenBei_Creat;
            }

            if (phase == Manual)
            {
                return AuszublendenBei_Manu;
            }

            if (phase == RollOut)
            {
                return AuszublendenBei_RollOut;
            }

            if (phase == Overview)
            {
                return AuszublendenBei_Overview;
            }

            if (phase == Production)
            {
                return AuszublendenBei_Production;
            }

            return ReadOnlyArray<Bamlayerkenner>.Empty;

        }







        /// <summary>
        /// Alle verfügbaren Bamlayerkenner
        /// </summary>
        public static Bamlayerkenner Keine { get; } = new((byte)0, string.Empty);
        /// <summary>
        /// Properties initialise in textual order. Each one in this block must stay above
        /// Instances, or the reflection pass will read it before it has been set.
        /// </summary>
        public static Bamlayerkenner Prep { get; } = new(Baumknotenfolge.Vorbereitung, "prep");

        public static Bamlayerkenner Grundriss { get; } = new(Baumknotenfolge.Grundriss, "Gru", false);

        /// <summary>
        /// DDB is an alias that returns this same value, so both names give Id and text "DDB".
        /// </summary>
        public static Bamlayerkenner UeberrolLoch { get; } = new(Baumknotenfolge.UeberrollbareLoecher, "DDB", false);

        public static Bamlayerkenner BewF { get; } = new(Baumknotenfolge.BewFU, "BewF", true);

        public static Bamlayerkenner NGB { get; } = new(Baumknotenfolge.NGB, "NGB", true);
        
        // 2 Namen oder gleicher Zahlwert bei 2 unterschiedlichen StringValues löst Laufzeitfehler im Deserialisierungsprozess aus.
        public static Bamlayerkenner SollSt { get; } = new(Baumknotenfolge.Zerlegung, "Sollst", true);
        /// <summary>
        /// Built from the byte Id of SollSt, so Modellbereich is Keine and not Zerlegung. == and
        /// GetHashCode treat TGR, SollSt and Creat as one layer. A text lookup for "TGR" still
        /// returns TGR, because Find matches on StringValue.
        /// </summary>
        public static Bamlayerkenner TGR { get; } = new(SollSt.Id, "TGR", true); //Prozessvernetzung 072 --> 106



        /// <summary>
        /// Alle manuelle Anpassungen soll in diesem Layer abgebildet werden.
        /// </summary>
        public static Bamlayerkenner Manual { get; } = new(Baumknotenfolge.Manual, "Manual", true);

        /// <summary>
        /// Die Komponentenvorbereitung des Bauteils für einen 0637_Roll_Out_der_Bewehrung
        /// </summary>

        public static Bamlayerkenner RollOut { get; } = new(Baumknotenfolge.RollOut, "RollOut", true);



        /// <summary>
        /// The text is "OverView" with a capital V. Text matching is ordinal and case-sensitive, so
        /// "Overview" will not find this layer.
        /// </summary>
        public static Bamlayerkenner Overview { get; } = new(Baumknotenfolge.Overview, "OverView", true);
        public static Bamlayerkenner Production { get; } = new(Baumknotenfolge.Production, "Production", true);

        /// <summary>
        /// Beispiel: "Hüllbewehrung_mit_Taggen", siehe AnleitungDBA
        /// </summary>
        [Anwendungskontext("Siehe z.B. Tag")]
        public static Bamlayerkenner N21 { get; } = new(21, "21");


        /// <summary>
        /// For N21 to N23 the Id equals the numeric text.
        /// </summary>
        public static Bamlayerkenner N22 { get; } = new(22, "22");
        public static Bamlayerkenner N23 { get; } = new(23, "23");

        public static Bamlayerkenner AsreqHoehenlinie { get; } = new(25, "As", true);

        public static Bamlayerkenner Mono { get; } = new(26, "Mono", true);

        public static Bamlayerkenner ElementStab { get; } = new(27, "BlkBar", true);
        public static Bamlayerkenner BAMBlock { get; } = new(28, "BlkIns", true);


        /// <summary>
        /// Bewehrung, die im Element entstehen Kann.
        /// </summary>
        public static Bamlayerkenner BarGroups { get; } = new(29, "BarGroups", true);

        /// <summary>
        /// Bewehrungsbeschriftungen. Bei vielen Texten, funktioniert es sehr gut um angelaufene Baeume zu entfernen. Diese Layer sollten nicht nach vorne geholt werden.
        /// </summary>
        public static Bamlayerkenner BarGroupsA { get; } = new(30, "BarGroupsA", true);

        public static Bamlayerkenner BarGroupsAtable { get; } = new(31, "BarGroupsAtable", true);

        public static Bamlayerkenner Error { get; } = new(32, "Error", true);

        public static Bamlayerkenner AutoDIM { get; } = new(33, "AutoDim", true);

        public static Bamlayerkenner AutoDIMElemToElem { get; } = new(34, "AutoDimElemToElem", true);

        public static Bamlayerkenner AutoDIMextra { get; } = new(35, "AutoDimExtra", true);

        /// <summary>
        /// Rahmen/Plankopf
        /// </summary>
        public static Bamlayerkenner Planlayout { get; } = new(36, "stamp",false);


        /// <summary>
        /// 2024 - Use Planlayout_OV instead
        /// </summary>
        [Obsolete("11.06.2026", error: true)]
        public static Bamlayerkenner Planlayout_PR { get; } = new(37, Planlayout + "_PR", false);


        /// <summary>
        /// Planlayout turns into its text through the implicit string operator, which gives
        /// "stamp_OV". Planlayout is declared above this line, so it has already been initialised.
        /// </summary>
        public static Bamlayerkenner Planlayout_OV { get; } = new(38, Planlayout + "_OV", false);


        /// <summary>
        /// Bampla5.1.1: Neuer Layer "Planlayout_RO" 
        /// </summary>
        public static Bamlayerkenner Planlayout_RO { get; } = new(39, Planlayout + "_RO", false);


        public static Bamlayerkenner AutoDIMbtm { get; } = new(40, "AutoDimBtm", true);

        public static Bamlayerkenner AutoDIMtop { get; } = new(41, "AutoDimTop", true);

        public static Bamlayerkenner Band { get; } = new(42, "Band", true);

        public static Bamlayerkenner Bewehrungsbeschriftung { get; } = new(43, "ReinfLabel", true);

        /// <summary>
        /// An alias for Overview. Every check against Wandmattenanschlag is therefore a check for
        /// the Overview Id.
        /// </summary>
        public static Bamlayerkenner Wandmattenanschlag => Overview;



        public static vdColor FarbeTGR { get; } = new() { ColorIndex = 3 };

        public static vdColor FarbeRollsymbol { get; } = new(BamFarben.Ausrollsymbol);
        public static vdColor FarbeBand { get; } = BamFarben.Band.TOvdColor();

        /// <summary>
        /// Filled once, from the public static properties that Reflektion.GetPropertyValues
        /// returns. The order of this array decides which entry wins when two entries share an Id.
        /// </summary>
        public static ReadOnlyArray<Bamlayerkenner> Instances { get; } = new(GetInstances().ToArray());

        private static List<Bamlayerkenner> GetInstances() => Reflektion.GetPropertyValues<Bamlayerkenner>(BindingFlags.Public | BindingFlags.Static);

        /// <summary>
        /// Projects every instance to its StringValue and passes the list through Distinct_ before
        /// returning it.
        /// </summary>
        public static List<string> GetStringValues()
        {
            var stringValues = ((IList<Bamlayerkenner>)Instances).SelectToList(StringValueSelektor);
            stringValues.Distinct_();
            return stringValues;
        }

        /// <summary>
        /// Für Arbeiten mit asreqs (.txt) (Stichwort Elementliste) die erzeugt wird mit (Mitte -Segmentierung, nicht Kante zu Kante)
        /// </summary>
        internal static (Bamlayerkenner lage, vdColor color)[] BetonUmrisse { get; } =
                          new (Bamlayerkenner, vdColor)[]{ (Grundriss, new vdColor(BamFarben.Betonumriss)),
                                                                       (DDB, new vdColor(BamFarben.Betonumriss)) };


        /// <summary>
        /// Layer and colour pairs applied per reinforcement layer suffix in
        /// StandardfarbenNeusetzen. RollOut uses the shared FarbeRollsymbol instance, not a new
        /// colour.
        /// </summary>
        internal static (Bamlayerkenner lage, vdColor color)[] IhreFarbenZuSetzenBeimOpenDoc { get; } =
                     new (Bamlayerkenner, vdColor)[]{  (BewF,   new vdColor(BamFarben.Bewehrungsfeldumriss)),
                                                      (NGB,    new vdColor(BamFarben.NGB)),
                                                      (Error,  new vdColor(BamFarben.Fehler)),
                                                      (BAMBlock,new vdColor(BamFarben.Teppichfuellung)),
                                                      (RollOut,FarbeRollsymbol)};

        /// <summary>
        /// Keeps only values flagged for reinforcement. DistinctBy on StringValue keeps the first
        /// entry for each text, so equal texts appear once. SollSt and TGR both stay, because their
        /// texts differ even though their Ids match.
        /// </summary>
        public static ReadOnlyArray<Bamlayerkenner> Bewehrungsphasen { get; } = Instances
            .Where(e => e.IsFuerBewehrung)
            .DistinctBy(StringValueSelektor)
            .ToArray()
            .AsReadOnlyArray();



        /// <summary>
        /// The BewF list adds NGB; apart from that it matches the NGB list that follows.
        /// </summary>
        internal static readonly ReadOnlyArray<Bamlayerkenner> AuszublendenBei_BewF = new([Wandmattenanschlag, 
                                                                                         Production, 
                                                                                         BarGroups, 
                                                                                         BarGroupsA, 
                                                                                         BarGroupsAtable, 
                                                                                         BAMBlock, 
                                                                                         NGB, 
                                                                                         Error, 
                                                                                         Creat, 
                                                                                         RollOut, 
                                                                                         AutoDIM, 
                                                                                         AutoDIMextra]);

        internal static readonly ReadOnlyArray<Bamlayerkenner> AuszublendenBei_NGB = new([Wandmattenanschlag, 
                                                                                         Production, 
                                                                                         BarGroups, 
                                                                                         BarGroupsA, 
                                                                                         BarGroupsAtable, 
                                                                                         BAMBlock, 
                                                                                         Error, 
                                                                                         Creat, 
                                                                                         RollOut, 
                                                                                         AutoDIM,
                                                                                         AutoDIMextra]);

        /// <summary>
        /// Wird auch fpr Baueilverlegeplan verwendet, dafuer AutoDIM nicht ausblenden, da die Stabliste nicht aufploatet zu sein scheint
        /// </summary>
        internal static readonly ReadOnlyArray<Bamlayerkenner> AuszublendenBei_Creat = new([Wandmattenanschlag, Production, Error]);

        internal static readonly ReadOnlyArray<Bamlayerkenner> AuszublendenBei_Manu = new([Wandmattenanschlag, Production, ElementStab]);

        /// <summary>
        /// The RollOut list names SollSt and TGR. Since hiding tests compare Ids, both entries
        /// refer to the same layer.
        /// </summary>
        internal static readonly ReadOnlyArray<Bamlayerkenner> AuszublendenBei_RollOut = new([SollSt,AsreqHoehenlinie,Wandmattenanschlag, Production, BarGroups, BewF, Overview, ElementStab, TGR, AutoDIMElemToElem, Band, Bewehrungsbeschriftung]);

        internal static readonly ReadOnlyArray<Bamlayerkenner> AuszublendenBei_Overview = new([SollSt, Production, BarGroups, BewF, RollOut, BarGroupsAtable, TGR]);
        internal static readonly ReadOnlyArray<Bamlayerkenner> AuszublendenBei_Production = new([BarGroups, Wandmattenanschlag]);

        /// <summary>
        /// Two parallel arrays of eight entries each; position i pairs lagen[i] with figurtyp[i].
        /// BarGroupsA occurs twice, for "Stabgruppe" and for "vdText". BarGroupsAtable occurs
        /// twice, for "vdPolyline" and for "vdText". Both arrays must keep the same length and
        /// order.
        /// </summary>
        internal static (Bamlayerkenner[] lagen, string[] figurtyp) Bewehrungsobjektemaps { get; } = (
            lagen: [BarGroups, BarGroupsA, BarGroupsAtable, BarGroupsA, BarGroupsAtable, BAMBlock, Error, Mono],
            figurtyp: ["Stabgruppe", "Stabgruppe", "vdPolyline", "vdText", "vdText", "vdInsert", "vdLine", "vdLine"]);

        // Für Baumknotens, die nur bis Phase Witz 07.2 rollsymbol.Visible = false bekommen haben!
        internal static readonly Vector128<int> BaumknotenWoBamRollsymbolSichtbarIst = Vector128.Create(Bamlayerkenner.Creat.Id, 
                                                                                                        Bamlayerkenner.Manual.Id, 
                                                                                                        Bamlayerkenner.RollOut.Id, 
                                                                                                        Bamlayerkenner.Production.Id);
        /// <summary>
        /// Built right after the 128-bit vector, because it reads that field during static
        /// initialisation.
        /// </summary>
        internal static readonly Vector64<byte> BaumknotenWoBamRollsymbolSichtbarIst_Zyklus = TileVector128To64(BaumknotenWoBamRollsymbolSichtbarIst);

        /// <summary>
        /// Reinterprets the four 32-bit lanes as 16 bytes and takes byte 0 of each lane. On
        /// little-endian hardware that is the low byte, and it holds the whole Id because every Id
        /// fits in a byte. If the Ids are a, b, c, d, the result is [a, b, c, d, a, b, c, d], so
        /// the pattern repeats across all eight byte lanes.
        /// </summary>
        private static Vector64<Byte> TileVector128To64(Vector128<Int32> vec)
        {
            var bytes = vec.AsByte();
            byte b0 = bytes[0],
                 b1 = bytes[4],
                 b2 = bytes[8],
                 b3 = bytes[12];
            return Vector64.Create(b0,b1,b2,b3, b0,b1,b2,b3);
        }


        public static explicit operator byte(Bamlayerkenner phase) => phase.Id;

        /// <summary>
        /// Implicit, so any layer can be used as its text. This is how the Planlayout variants
        /// build their names.
        /// </summary>
        public static implicit operator string(Bamlayerkenner phase) => phase.StringValue;
        /// <summary>
        /// Lookup by Id. An unknown byte still produces a value that keeps that Id.
        /// </summary>
        public static explicit operator Bamlayerkenner(byte index) => GetValue(index);

        [return: NotNull]
        private static Bamlayerkenner GetValue(byte id)
        {
            // Scans Instances for the first entry whose Id matches. For example,
            // (Bamlayerkenner)(byte)33 gives AutoDIM. Because TGR and SollSt share an Id, a lookup
            // by that Id returns whichever of the two comes first in Instances.
            var ptm = Instances.AsSpan();
            Func<Bamlayerkenner, int> keySelector = IndexSelektor;
            var result = ptm.FirstBy(keySelector, id);
            // When LayerMgr.IsNull reports no match, a new value is built with the requested Id
            // and empty text. For example, byte 99 gives Id 99 and text "".
            if (LayerMgr.IsNull(result)) result = new(id, string.Empty);
            return result;
        }

        /// <summary>
        /// The fallback keeps the original string object as the text, so an unknown name survives
        /// the round trip through ToString.
        /// </summary>
        public static explicit operator Bamlayerkenner(string stringValue) => Find(stringValue.AsSpan(), defaultreturnStringValue: stringValue);

        /// <summary>
        /// Zwingend erwünscht: Keine implizite Umwandung!
        /// </summary>
        /// <param name="stringValue"></param>
        /// <returns></returns>
        public static explicit operator Bamlayerkenner(ReadOnlySpan<char> stringValue) => Find(stringValue);

        /// <summary>
        /// Linear scan that compares texts ordinally. The first match is returned as stored,
        /// including its flag and Modellbereich. On a miss the result carries the Id of Keine (0)
        /// and either the caller's string or a copy of the span. Any two unknown names are then
        /// equal to each other and to Keine under ==.
        /// </summary>
        private static Bamlayerkenner Find(ReadOnlySpan<char> stringValue, string? defaultreturnStringValue = null)
        {
            var instances = Instances.AsSpan();
            foreach (var ph in instances)
            {
                if (ph.Equals(stringValue)) return ph;
            }
            return new(id: Keine.Id, key: defaultreturnStringValue ?? stringValue.ToString());

        }

        /// <summary>
        /// Compares only Ids. Text, flag and Modellbereich are ignored, so unknown names that fell
        /// back to Id 0 all compare equal.
        /// </summary>
        public static bool operator ==(Bamlayerkenner p1, Bamlayerkenner p2)
        {
            return p1.Id == p2.Id;
        }

        /// <summary>
        /// Key selectors used by lookups such as GetValue and by LINQ calls such as the DistinctBy
        /// in Bewehrungsphasen.
        /// </summary>
        internal static int IndexSelektor(Bamlayerkenner instanz) => instanz.Id;
        internal static string StringValueSelektor(Bamlayerkenner instanz) => instanz.StringValue;
        internal static ReadOnlySpan<char> StringValueSpanSelektor(Bamlayerkenner instanz) => instanz.StringValue.AsSpan();


        public static bool operator !=(Bamlayerkenner p1, Bamlayerkenner p2)
        {
            return p1.Id != p2.Id;
        }

        /// <summary>
        /// Hashes the Id alone, which stays consistent with == and Equals.
        /// </summary>
        public override int GetHashCode() => Id.GetHashCode();

        /// <summary>
        /// Inexakt interpretiert, überlebt also beispielsweise auch den Stringvergleich "Bewehrung" == "BewF", vornherein aber nur als BamLayerkenner, nicht als string verwendbar!
        /// </summary>
        /// <param name="ph2"></param>
        /// <returns></returns>
        public bool Equals(Bamlayerkenner ph2) => this == ph2;

        /// <summary>
        /// The span == only checks for the same memory and length, a fast path for a span taken
        /// from this very string. SequenceEqual then does an ordinal, case-sensitive comparison of
        /// the characters. For the default instance the null StringValue becomes an empty span, so
        /// it matches only an empty input.
        /// </summary>
        public bool Equals(ReadOnlySpan<char> stringValue) => StringValue.AsSpan() == stringValue || StringValue.AsSpan().SequenceEqual(stringValue);


        /// <summary>
        /// A string argument is first resolved through Find and then compared by Id.
        /// BewF.Equals("BewF") is true, and Keine.Equals("unknown") is also true because the miss
        /// gets Id 0.
        /// </summary>
        public override bool Equals(object? obj) => obj switch
        {
            Bamlayerkenner phase2 when Equals(phase2) => true,
            string stringValue => Equals(Find(stringValue.AsSpan(), defaultreturnStringValue: stringValue)),
            _ => false
        };
        /// <summary>
        /// Returns the text, which is null for a default value.
        /// </summary>
        public override string ToString() => StringValue;






        /// <summary>
        /// Id of the layer with this text, or 0 (the Id of Keine) when no entry matches.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static byte GetId(string layerkennerStringValue) => Find(layerkennerStringValue.AsSpan(), defaultreturnStringValue: layerkennerStringValue).Id;

        /// <summary>
        /// True for default(Bamlayerkenner), which has null text, and for any value with Id 0. That
        /// includes the fallback values Find returns for unknown names.
        /// </summary>
        internal bool IsDefaultOrKeine() => StringValue == null || this == Keine;

        /// <summary>
        /// Production maps to the production plan. Wandmattenanschlag maps to the wall-mat
        /// pre-assembly plan, and because it is Overview, Overview maps there too. Everything else
        /// maps to Nicht.
        /// </summary>
        internal AbgeleiteterPlan AbgeleiteteAusgabe()
        {
            if (this == Production) return AbgeleiteterPlan.Fertigungsplan;
            if (this == Wandmattenanschlag) return AbgeleiteterPlan.Wandmattenvormontageplan;
            return AbgeleiteterPlan.Nicht;
        }


        /// <summary>
        /// Needs a current document from Gl.Doc(). Creates or updates one layer for each
        /// combination of a suffix in EinzelBewehrungslagen2CharEN with each of the five pairs in
        /// IhreFarbenZuSetzenBeimOpenDoc, giving five layers per suffix. After that it handles each
        /// BetonUmrisse layer once.
        /// </summary>
        public static void StandardfarbenNeusetzen()
        {
            var doc = Gl.Doc();
            // Only the key string of each entry is used; it becomes the suffix in the layer name
            // that LayerMgr.Layername builds.
            foreach (var (_, keyString) in LagenMgr.EinzelBewehrungslagen2CharEN)
            {
                foreach (var (lage, color) in IhreFarbenZuSetzenBeimOpenDoc)
                {
                    // 09.08.2023 Set Color Alle zu setzende BewehrungsLages, NUR NACH ÖFFNEN SETZEN
                    LayerMgr.LayerexistenzSicherstellen(doc, LayerMgr.Layername(lage, keyString.AsSpan()), (color, ListBis2<Verarbeitungsart>.Create(Verarbeitungsart.NurAnzeigen, Verarbeitungsart.GleichzeitigVerarbeitenAlle)));
                }
            }
            // These concrete outline layers get no suffix, so an empty span is passed as the key.
            foreach (var (lage, color) in BetonUmrisse)
            {
                LayerMgr.LayerexistenzSicherstellen(doc, LayerMgr.Layername(lage, default(ReadOnlySpan<char>)), (color, ListBis2<Verarbeitungsart>.Create(Verarbeitungsart.NurAnzeigen, Verarbeitungsart.GleichzeitigVerarbeitenAlle)));
            }
        }
    }
}
