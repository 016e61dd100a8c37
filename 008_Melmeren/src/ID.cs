namespace Melmeren;

/// <summary>Nummern von Sätzen der Sprachdatei (<see cref="BamSprache.Uebersetzung(int)"/>), mit ihrem Inhalt im Namen.</summary>
public static class ID
{
    public const int _849_Grundbewehrung = 849;
}
