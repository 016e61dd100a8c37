namespace Melmeren;

// Der Lauf einer Schleife über einen Indexbereich, vorwärts oder rückwärts, bis vor eine Stoppgrenze.

public readonly partial struct Schleifendaten
{
    /// <summary>Ab <paramref name="bereich"/>.Start in Schritten von <paramref name="inkrement"/>; vorwärts bis vor Anzahl, rückwärts bis vor −1.</summary>
    public unsafe Schleifendaten((System.Index Start, int Anzahl) bereich, int inkrement)
    {
        Start = bereich.Start;
        Inkrement = inkrement;
        ExklusiveStopflage = inkrement >= 0 ? bereich.Anzahl : -1;
        FortfahrenDelegat = inkrement >= 0 ? &Kleiner : &Groesser;
    }

    /// <summary>Über alle <paramref name="anzahl"/> Einträge: vorwärts ab dem ersten, sonst rückwärts ab dem letzten.</summary>
    public Schleifendaten(Anzahl<int> anzahl, bool vorwaerts)
        : this((new System.Index(vorwaerts ? 0 : Math.Max(anzahl.Wert - 1, 0)), anzahl.Wert), vorwaerts ? 1 : -1) { }

    /// <summary>Ob der Index <paramref name="stand"/> noch vor der Stoppgrenze liegt.</summary>
    public unsafe bool Fortfahren(Index stand) => FortfahrenDelegat(stand.Wert, ExklusiveStopflage);

    static bool Kleiner(double a, double b) => a < b;
    static bool Groesser(double a, double b) => a > b;
}
