namespace Melmeren;

public static partial class Einheiten
{
    /// <summary>Stufennummern für <see cref="LaengeneinheitStufePaar(ushort)"/>.</summary>
    public static class EinheitsNummer
    {
        /// <summary>Das metrische Maßsystem mit seiner Grundstufe mm (Paar mm/inch), wie alle anderen Aufrufer mit 1 fragen.</summary>
        public const ushort Meter = (ushort)LaengeneinheitStufe.mm;
    }
}
