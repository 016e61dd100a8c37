namespace Melmeren;

/// <summary>
/// Bewehrungslage als Nummer: 1 = X oben, 2 = Y oben, 3 = X unten, 4 = Y unten (bei Wänden oben = innen, unten = außen).
/// Gleiche Nummerierung wie <see cref="Lage2CharsEN"/>; 0 = keine, 5 = alle.
/// </summary>
public enum LageDE : short
{
    Keine = 0, Undefiniert = Keine, UNBESTIMMT = Keine, Undef = Keine, Nirgendwo = Keine, NichtBestimmt = Keine,
    BwbXObenliegendeBewehrung = 1, BwbXinnenliegendeBewehrung = 1, O = 1, Oben = 1, OLage = 1, An_sp_Obenaussen = 1, VO = 1,
    BwbYObenliegendeBewehrung = 2, BwbYinnenliegendeBewehrung = 2, ORichtung = 2, An_sp_Unterkante = 2,
    BwbXUntenliegendeBewehrung = 3, BwbXaussenliegendeBewehrung = 3, U = 3, Unten = 3, ULage = 3, An_sp_Untenaussen = 3,
    BwbYUntenliegendeBewehrung = 4, BwbYaussenliegendeBewehrung = 4, URichtung = 4, an_sp_Oberkante = 4,
    Alle = 5, GGF = Alle, Ansicht = Alle,
}

/// <summary>
/// Zweibuchstabige englische Lagenkennung; gleiche Nummern wie <see cref="LageDE"/>.
/// </summary>
public enum Lage2CharsEN : short
{
    KEINE = 0, Keine = KEINE, UNBESTIMMT = KEINE,
    XO = 1, OX = XO, TX = XO, Tx = XO, Mo = XO,
    YO = 2, OY = YO, TY = YO, Ty = YO,
    XU = 3, UX = XU, BX = XU, Bx = XU, Sm = XU,
    YU = 4, UY = YU, BY = YU, By = YU,
}

/// <summary>
/// Plattenseite einer Lage (bei Wänden: oben = innen, unten = außen).
/// </summary>
public enum Lagenseite : byte
{
    Keine = 0,
    O = 1, Oben = O, Ox = O,
    U = 2, Unten = U,
}
