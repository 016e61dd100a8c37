using System.Diagnostics;
using System.Numerics;
using System.Runtime.InteropServices;
using static System.Math;
using Melmeren;
using static Melmeren.Vorzeichen;

namespace Melmeren
{
    /// <summary>
    /// Kapselt einen Wert zusammen mit einer expliziten Vorzeichenangabe, anstatt nur den Zahlenwert allein zu speichern.<br/>
    /// In diesem Fall wird <see cref="WertvorzeichenAngabe{T}"/> grundsätzlich verwendet, um anzuzeigen, dass der Wert auch negativ sein kann.
    /// Das Faktorvorzeichen wird dabei immer als positiv angegeben, daher reicht es aus, den angegebenen Rohwert als EndgueltigerWert zu betrachten.
    /// </summary>
    /// <typeparam name="T">Typ des Zahlenwertes.</typeparam>
    /// <example>
    /// <code>
    /// var a = new WertvorzeichenAngabe&lt;int&gt;(5, Vorzeichen.Positiv);
    /// var b = new WertvorzeichenAngabe&lt;double&gt;(5d, Vorzeichen.Negativ);
    /// </code>
    /// </example>
    [StructLayout(LayoutKind.Auto)]
    [Anwendungskontext("24.10.2025 07:21: In diesem Fall wird WertvorzeichenAngabe grundsätzlich verwendet, um anzuzeigen, dass der Wert auch negativ sein kann. Das Faktorvorzeichen wird dabei immer als positiv angegeben, daher reicht es aus, den angegebenen Rohwert als EndgueltigerWert zu betrachten.")]
    [DebuggerDisplay("{" + nameof(DebuggerDisplay) + @",nq}")]
    public readonly partial struct WertvorzeichenAngabe<T> where T : ISignedNumber<T>, INumber<T>
    {
        /// <summary>
        /// Rohwert (ohne Berücksichtigung einer separaten <see cref="Vorzeichen"/>-Angabe) des zugrundliegenden (nummerischen) Datentyps.
        /// </summary>
        public readonly T Rohwert;

        /// <summary>
        /// <see cref="Vorzeichen"/>-Angabe, als enumerierten Typ.
        /// </summary>
        public readonly Vorzeichen Faktor;

        /// <summary>
        /// Erstellt eine neue <see cref="WertvorzeichenAngabe{T}"/>-Instanz mit explizit angegebenem Vorzeichen.
        /// </summary>
        /// <param name="wert">Rohwert des numerischen Datentyps <typeparamref name="T"/>; er wird unverändert übernommen.</param>
        /// <param name="vorzeichen">Explizite Vorzeichenangabe, standardmäßig <see cref="Vorzeichen.Positiv"/>.</param>
        /// <example>
        /// <code>
        /// var positiv = new WertvorzeichenAngabe&lt;short&gt;(42, Vorzeichen.Positiv);
        /// var negativ = new WertvorzeichenAngabe&lt;double&gt;(42, Vorzeichen.Negativ);
        /// </code>
        /// </example>
        public WertvorzeichenAngabe (T wert, Vorzeichen vorzeichen = Vorzeichen.Positiv)
        {
            // The value is stored unchanged and is not checked against the sign. A negative wert
            // together with Negativ is kept as it is.
            Rohwert = wert;
            Faktor = vorzeichen;
        }

        /// <summary>
        /// Erstellt eine neue <see cref="WertvorzeichenAngabe{T}"/>-Instanz. Ist <paramref name="vorzeichenExtrahieren"/> <c>true</c>, wird der Betrag von <paramref name="wert"/> als Rohwert und dessen Vorzeichen als <see cref="Faktor"/> übernommen; andernfalls wird <paramref name="wert"/> unverändert mit positivem Vorzeichen übernommen.
        /// </summary>
        /// <param name="wert">Numerischer Wert eines numerischen Datentyps <typeparamref name="T"/>.</param>
        /// <param name="vorzeichenExtrahieren">Gibt an, ob das Vorzeichen aus <paramref name="wert"/> abgetrennt werden soll.</param>
        public WertvorzeichenAngabe (T wert, bool vorzeichenExtrahieren)
        {
            // Without extraction the value is kept as given, so a negative number stays negative
            // in Rohwert while Faktor is still Positiv.
            if (!vorzeichenExtrahieren)
            {
                Rohwert = wert;
                Faktor = Positiv;
                return;
            }
            // Splitting the sign stores the magnitude in Rohwert and the sign in Faktor. For
            // example, -3.5 becomes Rohwert 3.5 together with the sign that Zahlen_.Abs reports
            // for -3.5.
            Rohwert = Zahlen_.Abs (wert, out int vz);
            // The sign from Zahlen_.Abs arrives as an int and is narrowed to sbyte before becoming
            // a Vorzeichen, so the enum's numeric values must match the sign values that call
            // reports.
            Faktor = (Vorzeichen) (sbyte) vz;
        }

        /// <summary>
        /// Ermittelt den absoluten Rohwert mit positivem Vorzeichen dieser Instanz.
        /// </summary>
        /// <returns>Absoluter Wert des Rohwerts dieser Instanz: <c>Abs(Rohwert)</c>.</returns>
        public T Abs () => Zahlen_.Abs (Rohwert);

        /// <summary>
        /// Rohwert and the sign symbol are shown as two separate parts, because Rohwert alone does
        /// not give the sign that Faktor indicates.
        /// </summary>
        private string DebuggerDisplay => nameof (Rohwert) + " = " + Rohwert + ", Signangabe: " + this.Faktor.Symbol ();
    }
}
