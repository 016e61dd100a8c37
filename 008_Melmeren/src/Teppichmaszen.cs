/*
 * Declares an immutable value type holding four float measures and two integer counts.
 */
using System.Windows.Forms;
using DocumentFormat.OpenXml;

using Melmeren;

namespace Melmeren {
    #region Struktur: Teppich/Maszen
    /// <summary>
    /// Equality compares all six fields by value.
    /// </summary>
    public readonly record struct Teppichmaszen(float Breite, float Laenge, float Masse, float RollenmasseProLaenge, int Stabanzahl, int Anzahl);
    #endregion
}
