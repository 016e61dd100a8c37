namespace Melmeren;
/// <summary>Enthält 5 <see cref="Stabfeldfamilien"/>: Am ersten Arrayfeld ist nie etwas; danach 4 Stabfeldfamilien</summary>
public sealed class BamStabfelder : Lagen<Stabfeldfamilien>
{
    #region Contructors        (2)
    /// <summary>Initialisiert Bamtecbauteil.Stabfelder</summary>
    public BamStabfelder() : base(false)
    {
        // Index 0 stays null so that the layer numbers 1–4 can be used directly as indices.
        Container5 = new Stabfeldfamilien[] { null!, new(1, (string?)null), new(2, (string?)null), new(3, (string?)null), new(4, (string?)null) };
    }
    /// <summary>Initialisiert die <see cref="Stabfeldfamilien"/> der Lage <paramref name="iLage"/>.</summary>
    public BamStabfelder(int iLage, string ordnerpfad) : base(false) => Container5[iLage] = new((short)iLage, ordnerpfad);
    #endregion Contructors
    #region Fields
    public static (byte StababstandAnzNkmast, byte LaengeAnzNkmast) StabkoordsAnzNkommast => (BamGlo.Einstell.StababstandGenakt.AnzNkommast, BamGlo.Einstell.LaengenmaszGenakt.AnzNkommast);
    #endregion Fields
}
