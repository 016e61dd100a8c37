namespace Melmeren;

/// <summary>
/// Grenzen der Teppiche, aus denen <see cref="BamTeppich"/> seine Bereiche bildet. Die Werte stammen aus den Eingabebereichen des
/// Bauteildialogs (Teppichmasse 100 bis 2500 kg, Vorgabe 1500; Rollenmasse je Meter 50 bis 200 kg/m, Vorgabe 100) und den Teppichkonstanten.
/// </summary>
public sealed partial class BamBauteil
{
    public const short MindestTeppichmasse = 100, IdealTeppichmasse = BamTeppich.IdealeZulMasse, ZulMaxTeppichmasse = 2500;
    public const float MindestRollenmasseProLaenge = 50, IdealRollenmasseProLaenge = 100, ZulMaxRollenmasseProLaenge = 200;
    /// <summary>Teppichlänge in m: von der kleinsten bis zur größten Rolllänge; ideal ist die größte.</summary>
    public const float MinTeppichlaenge = BamTeppich.MinLaenge / 1000f, ZulTeppichlaenge = BamTeppich.MaxLaenge / 1000f, IdealTeppichlaenge = ZulTeppichlaenge;
    /// <summary>Masse des leichtesten Stabes: kleinster Durchmesser auf der kleinsten Stablänge.</summary>
    public const float StabMinimalIdealgewicht = BamTeppich.Dmsrbereich.MinKgProMLaenge * BamTeppich.MinStablaenge / 1000f;
    /// <summary>Zulässige Stabanzahl eines Teppichs (Mi = kleinste) bei der Masse je Stab.</summary>
    public static (byte Mi, float MasseKgProStab)[] ZulStabanzByMasse { get; } = [(BamTeppich.MinStabanzahl, StabMinimalIdealgewicht)];
    /// <summary>Winkel (rad), um den die Längsmaße benachbarter Gruppen quer abweichen dürfen und noch als angeknüpft gelten; keiner.</summary>
    public const double QuerabweichendeLaengsmassanknupfunggenugtun = 0;
}
