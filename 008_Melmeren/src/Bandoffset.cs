using System.Numerics;

namespace Melmeren;

/// <summary>
/// Abstand der ersten Bandachse vom Teppichrand (in mm). Die Bänder folgen im <see cref="BamTeppich.Bandabstand"/> von 1550 mm.
/// Gemessen wird vom TEC-Ursprung oder, mit <see cref="UrsprungsptAmPxmlTepOrt"/>, von der Gegenseite (PXML-Ursprung).
/// </summary>
public struct Bandoffset
{
    public float Offset;
    public readonly bool UrsprungsptAmPxmlTepOrt;
    /// <summary>False nur beim Standardwert (kein Konstruktor gelaufen).</summary>
    public readonly bool Instanziiert;

    public Bandoffset(float offset, bool ursprungsptAmPxmlTepOrt = false)
    {
        Offset = offset;
        UrsprungsptAmPxmlTepOrt = ursprungsptAmPxmlTepOrt;
        Instanziiert = true;
    }

    /// <summary>Erstes Bandoffset: Mindestabstand vom Stabende, Maschinenbandlage 525 mm, ein Bandabstand.</summary>
    public static IdealGrenzwerte<float> Erstes { get; } = new(BamMaschinendaten.BandoffsetVomStabende.Ideal, BamMaschinendaten.Bandlage0, BamTeppich.Bandabstand);
    public static IdealGrenzwerte<float> _ErstesZoll { get; } = new(Erstes.Min * Einheiten.FLT_FactorMmToIn, Erstes.Ideal * Einheiten.FLT_FactorMmToIn, Erstes.Max * Einheiten.FLT_FactorMmToIn);
    /// <summary>Bereich, in den jedes erste Bandoffset durch Verschieben um ganze Bandabstände gebracht werden kann.</summary>
    public static Grenzwerte<float> ErstesExtreme { get; } = new(BamMaschinendaten.MinBandoffsetVomStabende, BamMaschinendaten.MinBandoffsetVomStabende + BamTeppich.Bandabstand);
    public static Grenzwerte<float> _ErstesExtremeZoll { get; } = new(ErstesExtreme.Min * Einheiten.FLT_FactorMmToIn, ErstesExtreme.Max * Einheiten.FLT_FactorMmToIn);
    /// <summary>Zulässiger Bereich des ersten Bandoffsets.</summary>
    public static Grenzwerte<float> ErstesInnenextreme { get; } = new(Erstes.Min, Erstes.Max);
    public static string ErstesInnenextreme_Semikolongetrennt { get; } = $"{ErstesInnenextreme.Min.ToStringEN()};{ErstesInnenextreme.Max.ToStringEN()}";
    private const byte Nachkommastellen = 1;

    public static float Runden(float offset, MidpointRounding modus = MidpointRounding.AwayFromZero) => MathF.Round(offset, Nachkommastellen, modus);
    public static T Runden<T>(T offset) where T : IFloatingPoint<T> => T.Round(offset, Nachkommastellen, MidpointRounding.AwayFromZero);
    public readonly Bandoffset Gerundet() => new(Runden(Offset), UrsprungsptAmPxmlTepOrt);
    public static float AllermindestAchsoffset() => BamMaschinendaten.MinBandoffsetVomStabende;

    public static Bandoffset AngepassteFuerPxmlOrt(float offset) => new(Runden(offset), true);
    public static Bandoffset AngepassteFuerTecOrt_(float offset) => new(Runden(offset), false);
    /// <summary>Die erste Bandlage der Maschine.</summary>
    public static Bandoffset MaschinenRealesErste(bool ursprungsptAmPxmlTepOrt) => new(BamMaschinendaten.Bandlage0, ursprungsptAmPxmlTepOrt);

    public Bandoffset NeuesMit(float offset) => new(offset, UrsprungsptAmPxmlTepOrt);
    /// <summary>Um ganze Bandabstände in <see cref="ErstesExtreme"/> gebracht.</summary>
    public Bandoffset MaschinenNormalisiertsErste() => new(BamTeppich.BandoffsetKontrolliert(Offset), UrsprungsptAmPxmlTepOrt);
    /// <summary>Dasselbe erste Band, vom anderen Teppichrand gemessen: Breite − (Offset + (n − 1) · Bandabstand).</summary>
    public Bandoffset AmGewechseltenUrsprungsort(double teppichbreite, int bandanzahl)
        => new((float)(teppichbreite - (Offset + (Math.Max(bandanzahl, 1) - 1) * (double)BamTeppich.Bandabstand)), !UrsprungsptAmPxmlTepOrt);
    public Bandoffset AmGewechseltenUrsprungsort(double teppichbreite, double bandanzahl) => AmGewechseltenUrsprungsort(teppichbreite, (int)bandanzahl);
    /// <summary>Vom gewünschten Ursprung gemessen (PXML- bzw. TEC-Ort); liegt der Ursprung schon dort, bleibt alles.</summary>
    public Bandoffset AmGewechseltenUrsprungsort(double teppichbreite, bool zumPxmlOrt)
        => zumPxmlOrt == UrsprungsptAmPxmlTepOrt ? this : AmGewechseltenUrsprungsort(teppichbreite, BamTeppich.Bandanzahl(Offset, teppichbreite));

    public static implicit operator float(Bandoffset b) => b.Offset;
    public static Bandoffset operator +(Bandoffset b, float delta) => b.NeuesMit(b.Offset + delta);
    public static Bandoffset operator *(Bandoffset b, float faktor) => b.NeuesMit(b.Offset * faktor);
    public override string ToString() => Offset.ToStringEN();
}
