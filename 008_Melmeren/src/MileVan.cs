using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Drawing.Printing;
using System.Net.Sockets;
using System.Numerics;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace Melmeren {
    /// <summary>
    /// Bedenkt eine unausstattbare Auftragskomponente mit einer Wertebedingung, einschließlich Vorgabe, soweit sie auch an einen konkreten Wert gebunden ist.
    /// </summary>
    /// <typeparam name="T">Wertetyp, woraus die ausgestattete Auftragskomponente besteht.</typeparam>
    public readonly record struct Wertangabe<T> (
        bool ExternEmmiteln, // Der Auftraggeber überläßt die Bestimmung dieser Auftragskomponente dem Auftragnehmer
        T Wert = default!    // Der vorgegebene Wert für diese Auftragskomponente;
                             // in Verbindung mit dem Auftragnehmer vorgebbar, soweit der Wert in der Kühlung übereinstimmt, oder er maßgeblich geändert
                             // werden muss, um den eigentlichen Absichten nachzukommen, wie etwa das Materialgut derart zu handhaben, dass es nicht ungeschützt
                             // schwere Erschütterungen durchlaufen muss, wie etwa allein beim Verbringen mittels Metallstäben bis 3mm rundem Durchmesser, u.s.w.
        ) : IEquatable<Wertangabe<T>> {
        public bool ExternEmmiteln { get; init; } = ExternEmmiteln;

        public T Wert { get; init; } = Wert;

        public bool Vorgegeben => !ExternEmmiteln;

        public string ToWertstring() => Wert!.ToString()!;
    }

    /// <summary>
    /// Bedenkt die Auftragskomponente, welche sowohl im Zusammenwirken mit einem <see cref="Wertangabe{T}"/>, soweit diese ausgestattet werden muss,
    /// zu derjenigen nicht vorgegebenen Auftragskomponente beiträgt, welche das weitere Mittun des Auftragnehmers an der weiteren Auftragsausführung verhindert,
    /// sowie derjenigen, die zudem als verbaut zu erachten ist.
    /// </summary>
    /// <typeparam name="T">Wertetyp, woraus die ausgestattete Auftragskomponente besteht.</typeparam>
    public readonly record struct Auftrag<T> (
        bool Ausfuehren,
        Wertangabe<T> Austattung
        ) : IEquatable<Auftrag<T>> {
        public bool Ausfuehren { get; init; } = Ausfuehren;

        public Wertangabe<T> Austattung { get; init; } = Austattung;

        /// <summary>
        /// A level above zero means the part is carried out, and a level of zero or one leaves the
        /// value to the contractor. So 0 is not carried out, 1 is carried out with an open value,
        /// and 2 is carried out with a fixed value. An omitted austattung becomes default(T).
        /// </summary>
        public Auftrag([Optional] T austattung, TernaryNumSys haftungsstufe) : this(haftungsstufe > TernaryNumSys.zero, new(haftungsstufe <= TernaryNumSys.one, austattung)) { }

        /// <summary>
        /// With false and true counting as 0 and 1, the level is a*(a+v). It is 0 whenever the part
        /// is not carried out, whatever Vorgegeben is, 1 when carried out but open, and 2 when
        /// carried out and fixed, which matches the constructor.
        /// </summary>
        public string EigenhaftungIndexstring() => this.Eigenhaftungsstufe().IntegralwertString();

        /// <summary>
        /// Veranschaulicht die Wertelegung dieser Eigenschaft auf die <see cref="TernaryNumSys"/>-Enumeration,
        /// die dann auf die <see cref="TernaryLogikstatus"/>-Enumeration <em>semantischübersetzt</em> werden darf.
        /// </summary>
        public TernaryNumSys Eigenhaftungsstufe() => Eigenhaftungsstufe(Ausfuehren, Austattung.Vorgegeben);

        /// <summary>
        /// Veranschaulicht die Wertelegung dieser Eigenschaft auf die <see cref="TernaryNumSys"/>-Enumeration,
        /// die dann auf die <see cref="TernaryLogikstatus"/>-Enumeration <em>semantischübersetzt</em> werden darf.
        /// </summary>
        public static TernaryNumSys Eigenhaftungsstufe(bool ausfuehren, bool austattungVorgegeben) => (TernaryNumSys)(ausfuehren.AsBinaryNum() * (ausfuehren.AsBinaryNum() + austattungVorgegeben.AsBinaryNum()));

        /// <summary>
        /// Only Wert changes here. ExternEmmiteln and Ausfuehren stay as they are, so a value set
        /// this way does not make the part Vorgegeben.
        /// </summary>
        public Auftrag<T> WithValue(in T t) => this with { Austattung = Austattung with { Wert = t } };
    }

    /// <summary>
    /// Masz is applied once per end. With Masz 0.5 and a length of 10, Umschliesse gives 11,
    /// Verjuenge gives 9 and Gesamtverlaengerung gives 1. A negative Masz reverses the effect.
    /// AnteilVon with bereich 0 yields infinity or NaN instead of an exception.
    /// </summary>
    public readonly record struct Linealsprung (
        double Masz
        ) : IEquatable<Linealsprung> {
        public double Masz { get; init; } = Masz;

        /// <summary>
        /// Only NaN counts as invalid, so infinities pass.
        /// </summary>
        public bool IsGueltig => ! double.IsNaN(Masz!);

        /// <summary>
        /// Legt mit Überzeugung dar, ob ein Vorsprung oder dessen Gegenteil dezidiert ist.
        /// </summary>
        internal bool IsVorsprung => Masz > 0d;

        /// <summary>
        /// Beschreibt die Verlängerung vom Umfangsmaß u.a. aufgrund ein-/ausströmender Randeffekte hinter Begrenzungsbereichen, somit Bezugspunkten, hier bei.
        /// </summary>
        /// <param name="endenanzahl">Ist im Allgemeinen zwei Maßeneinheiten - [l]änge, [b]reite, [t]iefe u.ä -, jedoch abhängig vom Anwendungszweck von der Eigenart der Sache bedacht.</param>
        public double Gesamtverlaengerung(int endenanzahl = 2) => endenanzahl * Masz;

        /// <summary>
        /// Ist bekenntnisgemäß die durch Sprung bereicherte Größe als Strecke oder Länge, doch eigentlich gelegentlich auch der Umfang oder der Umkreis.
        /// </summary>
        /// <param name="bereich">Ist im Allgemeinen ein Quadrat und entspricht der Kantenlänge, eine Strecke, zuvorderst in der Mathematik, auch ein durch einen Leitstrahl beherrschter Drehwinkel.</param>
        public double Umschliesse(double bereich) => Masz + bereich + Masz;

        /// <inheritdoc cref="Umschliesse(double)" />
        public double Verjuenge(double bereich) => bereich - 2 * Masz;

        /// <returns>Ist unabhängig vom Anwendungsbereich stets eine relative oder verhältnismäßige Angabe, jedoch bezogen vom Anwendungsbereich auf eine besondere Anwendungsart.</returns>
        /// <inheritdoc cref="Umschliesse(double)" />
        public double AnteilVon(double bereich) => Masz / bereich;
    }

    internal sealed record ReadonlyOnInstance<T> : IEquatable<ReadonlyOnInstance<T>> {

        private T _Wert;

        /// <summary>
        /// Record equality compares hasValue together with _Wert.
        /// </summary>
        private bool hasValue = false;

        public required T Wert {
            get => _Wert;
            // The first assignment, from the required initializer, sets hasValue, and any later
            // assignment throws. A with-expression copies hasValue, so setting Wert inside with
            // also throws.
            set {
                if (hasValue) {
                    throw new InvalidOperationException("ReadonlyOnInstance value already set");
                }

                _Wert = value;
                hasValue = true;
            }
        }

        /// <summary>
        /// A null wrapper converts to default(T) instead of throwing.
        /// </summary>
        public static implicit operator T(ReadonlyOnInstance<T> value) => value is null ? default! : value.Wert;

        public override string ToString() => _Wert!.ToString()!;
    }
}
