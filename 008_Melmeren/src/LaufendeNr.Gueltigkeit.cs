namespace Melmeren;

public readonly partial record struct LaufendeNr<T>
{
    /// <summary>Gültig sind laufende Nummern ab <see cref="GueltigeMinNr"/>.</summary>
    public static bool IsValid(T wert) => wert >= T.CreateChecked(GueltigeMinNr);
}
