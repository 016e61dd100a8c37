using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using static Melmeren.Enum_;
using static Melmeren.String_;

#pragma warning disable CA1008

namespace Melmeren
{
    public static partial class Enum_
    {
        #region Enums mit Sicherung auf Rückgabewerte

        /// <summary>
        /// True when the value holds Plate or Wall, or both.
        /// </summary>
        internal static bool HatEinsatzbereichsart(this MelmerenArten b) => b.HasFlag_(MelmerenArten.Plate) || b.HasFlag_(MelmerenArten.Wall);
        /// <summary>
        /// True when the value holds DYN or RED, or both.
        /// </summary>
        internal static bool HatHerstellungsart(this MelmerenArten b) => b.HasFlag_(MelmerenArten.DYN) || b.HasFlag_(MelmerenArten.RED);
        /// <summary>Gibt einen Standardwert zurück, wenn gar <b><paramref name="wall" /></b> und
        /// <b><paramref name="dyn" /></b> nicht zu einem Typ passen.</summary>
        public static MelmerenArten GetMelmerenTypen(bool wall, Bool dyn, MelmerenArten defaultwert = MelmerenArten.Plate)
        {
            // Only Wall and DYN can be set here; if neither is requested the default is returned
            // as it is, even a combined value.
            MelmerenArten ret = 0;
            if (wall) { ret |= MelmerenArten.Wall; }
            if (dyn.IsTrue()) { ret |= MelmerenArten.DYN; }
            if (ret == 0) { ret = defaultwert; }
            else { ret &= (MelmerenArten)~0; }
            return ret;
        }

        /// <param name="defaultWert">
        /// Defaultwert für den Fall, dass <b><paramref name="typenTxt" /></b> nicht mit einem der 
        /// <see cref="MelmerenArten" />- Enums übereinstimmt. Man beachte, dass die 
        /// Rückgabewerte <see cref="MelmerenArten.Keiner" /> und <see cref="MelmerenArten.Undef" /> 
        /// als hypothetische Standardwerte gelten können.
        /// </param>
        public static MelmerenArten ParseMelmerenTypen(string typenTxt, MelmerenArten defaultwert = MelmerenArten.Plate)
        {
            // Enum.TryParse is tried first, so names, comma lists and numbers come back as they
            // are, including numbers that match no member.
            if (Enum.TryParse(typenTxt, out MelmerenArten ret)) return ret;
            // Null or empty text has no part to search, so the default is returned before the
            // Contains calls.
            if (IsNullOrEmpty(typenTxt)) { return defaultwert; }
            // Otherwise each type name found anywhere in the text adds its flag, so a text holding
            // both Wall and DYN gives Wall | DYN.
            ret = MelmerenArten.Keiner;
            if (typenTxt.Contains(MelmerenArten.Plate.ToStr())) ret |= MelmerenArten.Plate;
            if (typenTxt.Contains(MelmerenArten.Wall.ToStr())) ret |= MelmerenArten.Wall;
            if (typenTxt.Contains(MelmerenArten.DYN.ToStr())) ret |= MelmerenArten.DYN;
            if (typenTxt.Contains(MelmerenArten.RED.ToStr())) ret |= MelmerenArten.RED;
            // If no name was found the default stands in for the empty result.
            if (ret == 0) { ret = defaultwert; }
            else { ret &= (MelmerenArten)~0; }
            return ret;
        }

        /// <summary>
        /// Names and numbers are both accepted by Enum.TryParse; anything else gives defaultreturn.
        /// </summary>
        public static Bewehrungsquellen ParseBewQuelle(string enumIndex, Bewehrungsquellen defaultreturn = Bewehrungsquellen.Manuell)
            => Enum.TryParse(enumIndex, out Bewehrungsquellen value) ? value : defaultreturn;

        /// <summary>
        /// Only exactly "1" and "-1" are recognised; every other text, including whitespace around
        /// them, gives Undef.
        /// </summary>
        public static Bool3states ParseBool3states(ReadOnlySpan<char> zeichenfolge)
            => zeichenfolge.SequenceEqual("1".AsSpan()) ? Bool3states.True : zeichenfolge.SequenceEqual("-1".AsSpan()) ? Bool3states.Contra : Bool3states.Undef;

        /// <summary>
        /// Only the single characters 0, 1 and 2 are recognised; everything else gives
        /// defaultreturn.
        /// </summary>
        public static TernaryNumSys Parse(ReadOnlySpan<char> zeichenfolge, TernaryNumSys defaultreturn)
            => zeichenfolge.SequenceEqual("0".AsSpan()) ? TernaryNumSys.N0 : zeichenfolge.SequenceEqual("1".AsSpan()) ? TernaryNumSys.N1 : zeichenfolge.SequenceEqual("2".AsSpan()) ? TernaryNumSys.N2 : defaultreturn;

        public static bool IsIFC(this Bewehrungsquellen quelle) => quelle == Bewehrungsquellen.IFC;
        
        /// <summary>
        /// Only PXML and TEC are named explicitly; all other formats fall back to the enum's own
        /// name.
        /// </summary>
        public static string Ordnername(this Maschinendateiformat format)
            => format switch { Maschinendateiformat.PXML => nameof(Maschinendateiformat.PXML), Maschinendateiformat.TEC => nameof(Maschinendateiformat.TEC), _ => format.ToString() };

        /// <inheritdoc cref="IntegralwertGefundenIm" />
        public static bool MelmerenTypFoundInTxt(string typenTxt, string typEnumId) => typenTxt.Contains(typEnumId);
        /// <summary>Beginn des zur <see cref="int" />-Repräsentation passenden Textes, der abgekürzt ist.</summary>
        public static bool IntegralwertGefundenIm(this MelmerenArten typ, ReadOnlySpan<char> typenTxt, StringComparison comparison = StringComparison.Ordinal)
            => typenTxt.Contains(typ.ToIntegralwertspan(stackalloc char[11]), comparison);
        
        /// <summary>
        /// The four single types give their member names; combinations and other values use the
        /// enum's ToString.
        /// </summary>
        public static string ToStr(this MelmerenArten typ)
        {
            string ret;
            switch(typ)
            {
                case MelmerenArten.Plate: ret = nameof(MelmerenArten.Plate); break;
                case MelmerenArten.Wall: ret = nameof(MelmerenArten.Wall); break;
                case MelmerenArten.DYN: ret = nameof(MelmerenArten.DYN); break;
                case MelmerenArten.RED: ret = nameof(MelmerenArten.RED); break;
                default: ret = typ.ToString(); break;
            }
            return ret;
        }
        /// <summary>
        /// Named applications give their member names; any other value uses the enum's ToString.
        /// </summary>
        public static string ToStr(this BamAnwendung prog)
        {
            string ret;
            switch (prog)
            {
                case BamAnwendung.ZalbeVel: ret = nameof(BamAnwendung.ZalbeVel); break;
                case BamAnwendung.BEEPLATE: ret = nameof(BamAnwendung.BEEPLATE); break;
                case BamAnwendung.BamBIM: ret = nameof(BamAnwendung.BamBIM); break;
                case BamAnwendung.SollaVik: ret = nameof(BamAnwendung.SollaVik); break;
                case BamAnwendung.BamRED: ret = nameof(BamAnwendung.BamRED); break;
                case BamAnwendung.BamAPP: ret = nameof(BamAnwendung.BamAPP); break;
                case BamAnwendung.EditorCAD: ret = nameof(BamAnwendung.EditorCAD); break;
                case BamAnwendung.AlreLix: ret = nameof(BamAnwendung.AlreLix); break;
                case BamAnwendung.BAMTECEASY9: ret = nameof(BamAnwendung.BAMTECEASY9); break;
                default: ret = prog.ToString(); break;
            }
            return ret;
        }

        /// <summary>
        /// Values 10 to 15 give the capital letters A to F; any value outside 0 to 15 throws
        /// InvalidEnumArgumentException.
        /// </summary>
        public static char Zeichen(this HexadezNumSys nr)
            => nr switch { HexadezNumSys.N0 => '0', HexadezNumSys.N1 => '1', HexadezNumSys.N2 => '2', HexadezNumSys.N3 => '3', HexadezNumSys.N4 => '4', HexadezNumSys.N5 => '5', HexadezNumSys.N6 => '6', HexadezNumSys.N7 => '7', HexadezNumSys.N8 => '8', HexadezNumSys.N9 => '9', HexadezNumSys.N10 => 'A', HexadezNumSys.N11 => 'B', HexadezNumSys.N12 => 'C', HexadezNumSys.N13 => 'D', HexadezNumSys.N14 => 'E', HexadezNumSys.N15 => 'F', _ => throw new InvalidEnumArgumentException(UnexpectedEnumValueException<Lagenseite>.MessageFormat(nr.ToString())) };
        #endregion

        #region Bewertungs-Enums

        /// <summary>
        /// Depends on the member order: every value above zero counts as a problem.
        /// </summary>
        public static bool IsProblematisch(this Angelegenheitstand thema) => thema > 0;
        /// <summary>
        /// Only values ranked above Gegeben count as faulty, so IsFehlerhaft is stricter than
        /// IsProblematisch.
        /// </summary>
        public static bool IsFehlerhaft(this Angelegenheitstand problem) => problem > Angelegenheitstand.Gegeben;
        #endregion

        /// <inheritdoc cref="Geradenreferenzbezug.Uneins" />
        internal static Geradenreferenzbezug EbenenbezugsgueltigeStart => Geradenreferenzbezug.Darauf;
        /// <summary>
        /// Underlying number of the first member that counts for a plane relation.
        /// </summary>
        public static int EbenenbezugsgueltigeStartindex => EbenenbezugsgueltigeStart.Integralwert();
        /// <summary>
        /// This is a C# extension block, so IsEbenenbezugsgueltig is used like a property of a
        /// Geradenreferenzbezug value.
        /// </summary>
        extension(Geradenreferenzbezug grb)
        {
            // Depends on the member order: Darauf and every member after it qualify.
            public bool IsEbenenbezugsgueltig => grb >= EbenenbezugsgueltigeStart;
        }
        /// <summary>
        /// * <see cref="Geradenreferenzbezug.Darauf" />,
        /// * <see cref="Geradenreferenzbezug.GleicheGeradenrichtung" /> und
        /// * <see cref="Geradenreferenzbezug.EntgegenGeradenrichtung" />.
        /// </summary>
        /// <returns><b><see langword="true" />: </b> <paramref name="grb" /> kommt nur für parallele Gerade in Frage.</returns>
        public static bool IsParallel(this Geradenreferenzbezug grb)
            => grb == Geradenreferenzbezug.GleicheGeradenrichtung || grb == Geradenreferenzbezug.EntgegenGeradenrichtung || grb == Geradenreferenzbezug.Darauf;
        /// <returns><b><see langword="true" />: </b> Die Schnittstelle der Ebenen ist immer eine Gerade, aber beim 
        /// Verhältnis von genau einem dieser Bezüge zweier Geraden ist die Berechnung der hierfür geeigneten 
        /// <see cref="Geraden2D" />-Punkte zu unterlassen.</returns>
        public static bool PlanarSchnittstelleIsMoeglich(this Geradenreferenzbezug grb)
            => grb != Geradenreferenzbezug.Uneins && !grb.IsParallel();
        /// <returns><b>
        /// * <see cref="Geradenreferenzbezug.DrawinnenDamit" />,
        /// * <see cref="Geradenreferenzbezug.DrueberSchneidetEs" />,
        /// * <see cref="Geradenreferenzbezug.DurchApfel" />,
        /// </b> bzw. ihre umgekehrten Anlegungsreihenfolgen.</returns>
        /// <inheritdoc cref="IsParallel" />
        public static bool SchnittstelleIsMoeglich(this Geradenreferenzbezug grb)
            => grb is Geradenreferenzbezug.DrawinnenDamit or Geradenreferenzbezug.DrueberSchneidetEs or Geradenreferenzbezug.DurchApfel;

        #region Methoden auf gewisse Enums
        /// <param name="enums">Die Liste, mit der das Wertevergleiche aufgestellt werden.</param>
        /// <param name="enum">Hier wird Parameter-Verschachtelung aufgerufen für den Indikator auf den Enumindex.</param>
        /// <returns><b><see langword="true" />: </b> Der aktuelle Bauteilkontext <b><paramref name="enums" /></b>, erfasst anhand des Indikators auf den Enumindex von <b><paramref name="enum" /></b>.</returns>
        /// <typeparam name="TEnum"><see cref="TEnum" />: Einfacher Enums Typ mittels Zurückgriffs auf Grundtyp <see cref="int" />.</typeparam>
        public static bool HasAnyEnumindexFrom<TEnum>(this System.Collections.Generic.IList<TEnum> enums, TEnum @enum) where TEnum : struct, Enum, IConvertible
        {
            // Values are compared by their int value; an empty list gives false.
            int enumindexVergleichswert = @enum.Integralwert();
            for (int i = 0; i < enums.Count; i++)
                if (enums[i].Integralwert() == enumindexVergleichswert)
                    return true;
            return false;
        }
        /// <summary>
        /// Start is converted with an explicit Index cast; with a negative count the search runs to
        /// the end of the span. If nothing is found the result is (Index)(-1), not an ordinary
        /// index.
        /// </summary>
        public static Index IndexOf<TEnum>(this Span<TEnum> enums, TEnum @enum, Index start = default, int count = -1) where TEnum : struct, Enum, IConvertible
        {
            int enumindexVergleichswert = @enum.Integralwert();
            // The end of the search is start.Ende(count) + 1.
            int sIndex = (int)start;
            for (int i = sIndex, end = count < 0 ? enums.Length : (int)(start.Ende(count) + 1); i < end; i++)
                if (enums[i].Integralwert() == enumindexVergleichswert)
                    return (Index)i;
            return (Index)(-1);
        }
        /// <summary>
        /// If the buffer is too small, the text from ToString is used instead, so the result may
        /// not lie inside the buffer.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static Span<char> ToSpan<TEnum>(this TEnum e, Span<char> puffer, ReadOnlySpan<char> format = default) where TEnum : struct, Enum, ISpanFormattable
            => Enum.TryFormat(e, puffer, out int charsWritten, format) ? puffer.Slice(0, charsWritten) : e.ToString().Span();
        /// <summary>
        /// The "D" format writes the underlying number as text, for example "4" rather than the
        /// member name.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static Span<char> ToIntegralwertspan<TEnum>(this TEnum e, Span<char> puffer) where TEnum : struct, Enum, ISpanFormattable => e.ToSpan(puffer, "D");
        #endregion

        /// <summary>
        /// Maps bit 0 to -1 and bit 1 to +1: (0 &lt;&lt; 1) - 1 = -1 and (1 &lt;&lt; 1) - 1 = 1.
        /// </summary>
        public static int NonzeroSign(this BinaryNumSys bit) => ((int)bit << 1) - 1;
    }

    partial class Enum_
    {
        /// <remarks>Grundlagenquelle: https://learn.microsoft.com/en-us/dotnet/api/system.enum?#performing-bitwise-operations-on-enumeration-values</remarks>
        /// <inheritdoc cref="Hauptrichtung.Flipped" />
        public static int NonzeroSign(this AnsonstenInkrement k) => (sbyte)k | 1;
        /// <param name="bit">Indikator auf binäre Ziffer <see cref="BinaryNumSys" /></param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static BinaryNumSys Flipped(this BinaryNumSys n) => n ^ BinaryNumSys.N1;
        /// <summary>
        /// Toggling the ETA bit switches between the two main directions; any other bits stay
        /// unchanged.
        /// </summary>
        public static Hauptrichtung Flipped(this Hauptrichtung r) => r ^ Hauptrichtung.ETA;
        /// <inheritdoc cref="Hauptrichtung.Flipped" />
        public static Extremum Flipped(this Extremum ex) => ex ^ Extremum.Max;
        /// <inheritdoc cref="Hauptrichtung.Flipped" />
        public static Streckenzugende Flipped(this Streckenzugende e) => e ^ Streckenzugende.Geschlossen;
        /// <inheritdoc cref="Hauptrichtung.Flipped" />
        public static Ablaufgrenze Flipped(this Ablaufgrenze g) => g ^ Ablaufgrenze.Ende;
        /// <summary>
        /// Bitwise NOT on sbyte maps 0 to -1 and -1 to 0, so this switches between those two
        /// values.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static AnsonstenInkrement Flipped(this AnsonstenInkrement state) => (AnsonstenInkrement)~(sbyte)state;
        /// <summary>
        /// Keeps only the lowest bit, which is the value modulo 2: 3 gives 1 and 2 gives 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static BinaryNumSys ModuloweiseAufBinaerReduziert(this QuaternaryNumSys qns) => (BinaryNumSys)((int)qns & 1);
        /// <summary>
        /// Returns the two ternary digits other than n, for example N1 gives (N0, N2); any value
        /// other than N0 and N1 is treated as N2.
        /// </summary>
        public static (TernaryNumSys Rest1, TernaryNumSys Rest2) Reste(this TernaryNumSys n)
            => n switch { TernaryNumSys.N1 => (n - 1, TernaryNumSys.N2), TernaryNumSys.N0 => (n + 1, TernaryNumSys.N2), _ => (TernaryNumSys.N0, TernaryNumSys.N1) };
        /// <remarks>Das Resultat für den modulo_3 – Ausgang wird hier mit Indikator <b>next</b> bezeichnet.</remarks>
        internal static int Next(this TernaryNumSys index, out int previous) { int i = (int)index; previous = (i + 2) % 3; return (i + 1) % 3; }

        /// <summary>
        /// Stepping back adds 3 and masks with &amp; 3, so N0 backwards gives (0 + 3) &amp; 3 = 3.
        /// In C# + binds tighter than &amp;, so the mask applies to the sum.
        /// </summary>
        public static QuaternaryNumSys Next(this QuaternaryNumSys q, bool vorwärts) => (QuaternaryNumSys)((int)q + (vorwärts ? 1 : 3) & 3);
        /// <summary>
        /// Steps by delta in either direction modulo 4, for example N3 forward by N2 gives (3 + 2)
        /// &amp; 3 = 1.
        /// </summary>
        public static QuaternaryNumSys Next(this QuaternaryNumSys q, bool vorwärts, QuaternaryNumSys delta) => (QuaternaryNumSys)((int)q + (int)delta * (vorwärts ? 1 : 3) & 3);
    }

    partial class Enum_
    {
        /// <summary><see cref="Vorzeichen.Positiv" /><b>: </b> '+'<br /><see cref="Vorzeichen.Negativ" /><b>: </b> '-'</summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static char Symbol(this Vorzeichen instanz) => instanz == Vorzeichen.Negativ ? '-' : instanz == Vorzeichen.Positiv ? '+' : ' ';
        /// <summary>prä: '-1' für die Negation</summary>
        /// <returns>Das entgegengesetzte Vorzeichen der Eingabe</returns>
        public static Vorzeichen Negiert(this Vorzeichen instanz) => (Vorzeichen)Negiert<int>(instanz);
        /// <summary>prä: '-1' für die Negation</summary>
        /// <returns>Das entgegengesetzte Vorzeichen der Eingabe</returns>
        public static Rechenoperator Negiert(this Rechenoperator op) => (Rechenoperator)(-(sbyte)op);
        /// <summary>
        /// Only the zero value maps to Min; every other boundary maps to Max.
        /// </summary>
        public static Extremum Niveau(this Ablaufgrenze g) => g == 0 ? Extremum.Min : Extremum.Max;
        /// <summary>Dies ist ein Zählgeschwindigkeitsindikator für die <see cref="Ablaufgrenze.Anfang" />- bis
        /// <see cref="Ablaufgrenze.Ende" />-cyclische Streckenvorgänge.</summary>
        public static sbyte ZyklusDelta(this Ablaufgrenze grenze) => grenze == Ablaufgrenze.Anfang ? (sbyte)1 : (sbyte)-1;
        /// <inheritdoc cref="Beschaffungsoption.Kopieren" />
        public static Beschaffungsoption Bestandsrueckgriff => Beschaffungsoption.Kopieren;
        /// <summary>
        /// Only Kopieren counts as the fallback to existing stock, matching Bestandsrueckgriff.
        /// </summary>
        public static bool IsBestandsrueckgriff(this Beschaffungsoption bo) => bo == Beschaffungsoption.Kopieren;

        /// <summary>
        /// Cast from zero, which is used as the undefined operator; Negiert keeps it at zero.
        /// </summary>
        internal static Rechenoperator Undef => (Rechenoperator)0;
    }
}
