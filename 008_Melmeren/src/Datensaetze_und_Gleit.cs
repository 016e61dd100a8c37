/*
 * Defines report records that pair a status with a number (Fall) and carry a title and a text, for
 * reporting the outcome of checks. The base record sets Fall either from a bare number, where a
 * non-zero number or the warning flag marks an error or a warning, or from an explicit status. It
 * also classifies and ranks reports and builds translated messages whose numbers are scaled into
 * display units. The two derived records add line data and counters, or per-bar-group index lists
 * that SetzeAnliegen extends on demand.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Linq;
using static Melmeren.BamSprache;
namespace Melmeren
{
    /// <summary>
    /// Report for outline checks that adds the found lines, a corner-removal flag and line and
    /// point counters to the base fields.
    /// </summary>
    public sealed record class UmrissCheckbericht : Aufgabenbericht
    {
        /// <summary>
        /// Only the parameterised constructor creates this list, so it stays null after the
        /// parameterless constructor or the shared success instance.
        /// </summary>
        public List<Linie> Strecken;
        /// <summary>
        /// A single shared instance built with the parameterless constructor, so its Fall is
        /// default and its list is null.
        /// </summary>
        internal static UmrissCheckbericht Vollerfolgsbericht { get; } = new UmrissCheckbericht();
        public bool Eckenentfernt;
        public short AnzahlStrecken;
        public short AnzahlPunkte;
        public UmrissCheckbericht() : base() { }
        /// <summary>
        /// anzahlStrecken only sets the list's initial capacity, so the list starts empty; the
        /// title is always the record's type name.
        /// </summary>
        public UmrissCheckbericht(Angelegenheitstand problem, ushort errNr = 0, string errTxt = "", int anzahlStrecken = 0)
            : base(problem, errTxt, nameof(UmrissCheckbericht), errNr)
            => Strecken = new List<Linie>(anzahlStrecken);
    }
}
namespace Melmeren
{
    /// <summary>
    /// Basisklasse mit allgemeinen Datensätzen
    /// </summary>
    public record class Aufgabenbericht
    {
        /// <summary>
        /// Item1 is the status, which the classification helpers read, and the unnamed second item
        /// is the message number.
        /// </summary>
        public (Angelegenheitstand Status, ushort) Fall;
        public string Text;
        public string Titel;

        /// <summary>
        /// Ersatz für: new Aufgabenbericht(Angelegenheitstand.Keine, "", "", 0)
        /// </summary>
        public static Aufgabenbericht Vollerfolgsbericht { get; } = new Aufgabenbericht(Angelegenheitstand.Keine, "", "", 0);

        public Aufgabenbericht() { }
        /// <summary>
        /// Assigns the three parts unchanged; the public constructors forward here after building
        /// the status/number pair.
        /// </summary>
        internal Aufgabenbericht(string anliegenTitel, (Angelegenheitstand, ushort) anliegen, string anliegenText)
        {
            Titel = anliegenTitel;
            Fall = anliegen;
            Text = anliegenText;
        }
        /// <summary>
        /// Bericht vom <see cref="Angelegenheitstand"/> <paramref name="anliegenNr">angabewürdig</paramref>, opt. <paramref name="isWarnung">eine Warnung</paramref>
        /// </summary>
        public Aufgabenbericht(ushort anliegenNr, string anliegenText, string anliegenTitel, bool isWarnung = false)
            : this(anliegenTitel, ((anliegenNr != 0) | isWarnung) ? ((isWarnung ? Angelegenheitstand.Warnbar : Angelegenheitstand.Fehler), anliegenNr) : default, anliegenText)
        { }
        ///<inheritdoc cref="Aufgabenbericht(ushort, string, string, bool)"/>
        public Aufgabenbericht(Angelegenheitstand anliegen, string anliegenText, string anliegenTitel, ushort anliegenNr = 0)
            : this(anliegenTitel, (anliegen, anliegenNr), anliegenText) { }

        /// <summary>
        /// <see cref="BecherExts.Clear"/>-Methode.<br>Titel, Text und <see cref="Fall"/> leeren.</br>
        /// </summary>
        public virtual void Clear() { Text = Titel = string.Empty; Fall = default; }
        ///<inheritdoc cref="Enum_.IsFehlerhaft(Angelegenheitstand)"/>
        public static bool IsFehler(Aufgabenbericht anliegen) => Enum_.IsFehlerhaft(anliegen.Fall.Item1);
        /// <inheritdoc cref="IsFehler(Aufgabenbericht)"/>
        public bool IsFehler() => IsFehler(this);
        /// <summary>
        /// <see cref="Angelegenheitstand"/> is (0)
        /// </summary>
        public bool IsProblemlos() => Fall.Item1 == Angelegenheitstand.Keine;
        /// <summary>
        /// A missing report counts as problem-free, so callers may pass null for "nothing to
        /// report".
        /// </summary>
        public static bool IsNullOrProblemlos(Aufgabenbericht bericht) => bericht is null || bericht.IsProblemlos();
        /// <summary>
        /// Meldung vorhanden, <see cref="Fall">Fall.NrS</see> abhängig. <br/>( <see cref="Angelegenheitstand"/> is not 0 )
        /// </summary>
        public static bool IsProblematisch(Aufgabenbericht bericht) => (sbyte)bericht.Fall.Item1 > 0;


        /// <summary>
        /// Formats two SI values into translated message bamSprachnNr. With imperial units on, both
        /// values are multiplied by the from-to factor, and every from-unit label in the translated
        /// text is then replaced by the to-unit label.
        /// </summary>
        internal static string ErrorInfo(int bamSprachnNr, double rauteStelle1_SI, double rauteStelle2_SI, (LaengeneinheitStufe from, LaengeneinheitStufe to) einheiten = default)
        {
            if (AppGlobals.Imperialeinheiten)
            {
                var faktor = (einheiten.from.FaktorTo(einheiten.to));
                // A factor of 0 is replaced by 1, so the values are printed unscaled instead of as
                // zero.
                faktor = faktor == 0 ? 1 : faktor;

                var rew1_imperial = Zahlen_.ToZeichenfolgeEN(faktor * rauteStelle1_SI);
                var rew2_imperial = Zahlen_.ToZeichenfolgeEN(faktor * rauteStelle2_SI);

                return Uebersetzung(bamSprachnNr, rew1_imperial, rew2_imperial)
                .Replace(Einheiten.Bezeichnung(einheiten.from), Einheiten.Bezeichnung(einheiten.to));
            }

            // Without imperial units, the values are printed as given and no unit label is
            // replaced.
            return Uebersetzung(bamSprachnNr, new Zeichenfolge(Zahlen_.ToStringEN(rauteStelle1_SI)), new Zeichenfolge(Zahlen_.ToStringEN(rauteStelle2_SI)));
        }
        /// <summary>
        /// Single-value form of the overload above, with the same scaling, zero-factor fallback and
        /// label replacement.
        /// </summary>
        internal static string ErrorInfo(int bamSprachnNr, double rauteStelle_SI, (LaengeneinheitStufe from, LaengeneinheitStufe to) einheiten = default)
        {
            if (AppGlobals.Imperialeinheiten)
            {
                var faktor = (einheiten.from.FaktorTo(einheiten.to));
                faktor = faktor == 0 ? 1 : faktor;

                var rew_imperial = Zahlen_.ToZeichenfolgeEN(faktor * rauteStelle_SI);

                return Uebersetzung(bamSprachnNr, rew_imperial)
                .Replace(Einheiten.Bezeichnung(einheiten.from), Einheiten.Bezeichnung(einheiten.to));
            }

            return Uebersetzung(bamSprachnNr, Zahlen_.ToZeichenfolgeEN(rauteStelle_SI));
        }
        /// <summary>
        /// Unlike the other overloads, this one always scales by Routenfaktor, whether or not
        /// imperial units are on. It rounds to 3 decimals and appends a space and the target unit
        /// label, e.g. 0.0254 with factor 1000 gives "25.4" followed by the label.
        /// </summary>
        internal static string ErrorInfo(int bamSprachnNr, (double value, Laengeneinheitenpaar uebersetzung) rauteStelle )
        {
            // Stack buffer with 36 characters for the number plus room for the space and the
            // target label.
            Span<char> valuee = stackalloc char[36 + ' '.Laenge + Einheiten.Bezeichnung(rauteStelle.uebersetzung.Ziel).Length];
            var valuepeb = Zahlen_.ToSpan_Invariant(Math.Round(rauteStelle.value * rauteStelle.uebersetzung.Routenfaktor, 3), valuee);
            var le = valuepeb.Length;
            valuee[le++] = ' ';
            // le advances past the number, the space and the copied label, so it ends as the count
            // of written characters.
            le += Einheiten.Bezeichnung(rauteStelle.uebersetzung.Ziel).AsSpan().CopyTo(valuee, (Index)le).Count;


            // Cuts the buffer to the written characters before it is passed to the translation.
            valuee = valuee[0..le];
            var bereich = valuee.Indexbereich();
            // The combined value holds a single index range that covers the whole formatted text.
            return Uebersetzung(bamSprachnNr, new SpanKombi<char>(valuee, new Span<Indexoffset>(ref bereich), default));
        }


        /// <summary>
        /// Error report whose text is the exception message, a line break and the extra text, and
        /// whose title is the given addition behind the Fehler prefix.
        /// </summary>
        public static Aufgabenbericht Ausnahmebericht(Exception e, string zusatztitel, string zusatztextNeueZeile = "")
            => new(Angelegenheitstand.Fehler, e.Message + Environment.NewLine + zusatztextNeueZeile, Fehler(" ") + zusatztitel);

        /// <summary>
        /// <paramref name="ersatz"/>, wenn es einen ersichtlichen Nachteil hat
        /// </summary>
        public Aufgabenbericht ErsatzFallsSchlimmer(Aufgabenbericht ersatz)
            => this.IsFehler() || !ersatz.IsFehler() && (ersatz.Fall.Item1 != Angelegenheitstand.Warnbar || Fall.Item1 == Angelegenheitstand.Warnbar) ? this : ersatz;

        /// <summary>
        /// Returns the status as its signed byte value, usable as a sort or grouping key.
        /// </summary>
        public static int FallindexSelektor<T>(T instanz) where T : Aufgabenbericht => (sbyte)instanz.Fall.Item1;
    }
}
namespace Melmeren
{
    /// <summary>
    /// Ergänzung <see cref="Aufgabenbericht">der allgemeinen Datenablage</see> um Anliegen im Zusammenhang mit Baustahlmatten und ihrer Beschreibung.
    /// </summary>  
    public record class BamTepPruefungsbericht : Aufgabenbericht
    {
        /// <summary>
        /// One entry per bar group, addressed by the group's index, each holding the indices of the
        /// flagged bars.
        /// </summary>
        public List<Stabgruppenindexdarstellung> Stabgruppen { get; private set; }

        public BamTepPruefungsbericht() : base() { Stabgruppen = []; }
        internal BamTepPruefungsbericht(string anliegenTitel, (Angelegenheitstand, ushort) anliegen, string anliegenText)
            : base(anliegenTitel, anliegen, anliegenText) => Stabgruppen = [];
        public BamTepPruefungsbericht(ushort nr, string text, string titel)
            : base(nr, text, titel, false) => Stabgruppen = [];
        /// <summary>
        /// Takes over the passed list as the group list.
        /// </summary>
        public BamTepPruefungsbericht(ushort nr, string text, string titel, List<Stabgruppenindexdarstellung> sgrpn)
            : base(nr, text, titel, false) => Stabgruppen = sgrpn;

        public int AnzStabgrpn => Stabgruppen?.Count ?? 0;

        /// <summary>
        /// ... und <see cref="Stabgruppen"/> leeren.
        /// </summary>
        public override void Clear() { base.Clear(); Stabgruppen.Clear(); }

        /// <summary>
        /// <see cref="Stabgruppen">wird erzeugt</see>
        /// </summary>
        public void SetzeAnliegen(BamTeppich fehltep, int iFehlStabgrp, int iFehlStab = -1, Angelegenheitstand anliegen = Angelegenheitstand.Fehler)
        {
            // Vielleicht es existiert schon solche Stabgrp:
            Fall = (anliegen, Fall.Item2);
            // i0 keeps the group index for the final bar insertion after the list may have grown.
            int i0 = iFehlStabgrp; // Zielindex initialisieren
            // Grows the list to the larger of the mat's group count and iFehlStabgrp + 1, e.g.
            // Count 2, 5 mat groups and index 7 give entries 2 to 7. Existing entries are kept and
            // the status is overwritten while the number stays.
            if (iFehlStabgrp >= Stabgruppen.Count)
            {// ist der Index auf nichts vorhanden
                var expectedIndex = Math.Max(fehltep.Stabgruppen.Count, iFehlStabgrp + 1);
                Stabgruppen.EnsureCapacity(expectedIndex);
                for (int i = Stabgruppen.Count; i < expectedIndex; i++)
                    Stabgruppen.Add(new Stabgruppenindexdarstellung((Index)i));
            }
            else if (Stabgruppen[iFehlStabgrp] is null)
            {// ist kein Verweis vorhanden:
                // Fills a null slot so the bar can be added below.
                Stabgruppen[iFehlStabgrp] = new Stabgruppenindexdarstellung((Index)iFehlStabgrp);
            }

            // A negative bar index flags only the group; duplicates are not checked, so the same
            // bar can be listed twice.
            if (iFehlStab > -1)
                Stabgruppen[i0].Staebe.Add((Index)(int)iFehlStab);
        }

        /// <summary>
        /// True as soon as any group holds at least one bar index; an empty list gives false.
        /// </summary>
        public bool StabVorhanden()
        {
            foreach (var sgrpp in Stabgruppen)
                if (sgrpp.Staebe.Count > 0)
                    return true;
            return false;
        }

        /// <summary>
        /// Builds the clear-bar-spacing report with status Bemessung and number 103. The text gives
        /// the standard's minimum for the diameter via message 1734. If a spacing is given, a
        /// second line adds it via message 585, converted to the pair's second unit only when
        /// imperial units are on.
        /// </summary>
        internal static BamTepPruefungsbericht NormMinLichterStababstandFehler(float dmsr, double lichterStababstand = double.NaN)
        {
            var einheiten = Einheiten.LaengeneinheitStufePaar(Einheiten.EinheitsNummer.Meter);
            var rwg = double.IsNaN(lichterStababstand) ? "" : Environment.NewLine + ErrorInfo(585, (lichterStababstand, new Laengeneinheitenpaar(einheiten.Item1, AppGlobals.Imperialeinheiten ? einheiten.Item2 : einheiten.Item1)));

            return new BamTepPruefungsbericht((Uebersetzung(1419)),
                (Angelegenheitstand.Bemessung, 103),
                ErrorInfo(1734, AppGlobals.Projekt.Baunorm.MinLichterStababstand(dmsr), einheiten) + rwg);
        }
        /// <summary>
        /// Message numbers used as the number part of Fall for mat checks.
        /// </summary>
        internal static class Anliegen
        {
            public const UInt16 ZweiBaenderAnforderung = 101;
            public const UInt16 BandoffsetVomStabende = 102;
            public const byte BandoffsetUnzulaessig = 205;
            public const UInt16 StabgroesseNichtOK = 206;
            public const UInt16 StabanzahlNichtGenug = 207;
            public const UInt16 SchmalNachBreit = 1203;

        }
    }
}
