namespace Melmeren;

public static partial class Validierung
{
    /// <summary>
    /// Ob die Betondeckung (bei <paramref name="imperial"/> in Zoll) in den zulässigen Grenzen liegt; <paramref name="grenzwerte"/>
    /// sind diese Grenzen in derselben Einheit.
    /// </summary>
    public static bool BetondeckungOK(float betondeckung, bool imperial, out Grenzwerte<float> grenzwerte)
    {
        var mm = ABaunorm.AllerBetondeckungsgrenze;
        grenzwerte = imperial ? new Grenzwerte<float>(mm.Min / Einheiten.FLT_FactorInToMm, mm.Max / Einheiten.FLT_FactorInToMm) : mm;
        return BetondeckungOK(imperial ? betondeckung * Einheiten.FLT_FactorInToMm : betondeckung);
    }
}
