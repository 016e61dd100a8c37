namespace Melmeren;

public partial class BamStabgruppe
{
    /// <summary>Masse aller Stäbe der Gruppe in kg (Stahl, π/4·d²·Gesamtstablänge), wie <see cref="BamStabgruppen_.GesamtmasseKg(Span{BamStabgruppe})"/> je Gruppe.</summary>
    public double MasseKg() => Rundstahlmasz.MasseKg(QuadratdmsrMalGesamtStabLaenge() * (Math.PI / 4));
}
