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
        grenzwerte = imperial ? new Grenzwerte<float>(mm.Min / 25.4f, mm.Max / 25.4f) : mm;
        return BetondeckungOK(imperial ? betondeckung * 25.4f : betondeckung);
    }
}
