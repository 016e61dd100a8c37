namespace Melmeren;

/// <summary>
/// Kapselt je einen Richtungszwilling (Oben/Unten) für die Richtungen X (Xsi) und Y (Eta).
/// Ist als indizierte property (write+read) nutzbar, über den Lage-Index (0 = keine, 1 = XO, 2 = YO, 3 = XU, 4 = YU)
/// oder über die Hauptrichtung.
/// Innerhalb einer Richtung schließen sich Oben und Unten aus: wird eine Seite auf true gesetzt, wird die andere false.
/// </summary>
public class BamLagenRichtZwillingXtrueOR_Mgr
{
    public RichtZwillingXtrueOR_Mgr X;
    public RichtZwillingXtrueOR_Mgr Y;

    public BamLagenRichtZwillingXtrueOR_Mgr()
    {
        X = new(Hauptrichtung.XSI);
        Y = new(Hauptrichtung.ETA);
    }

    /// <summary>
    /// Only the bottom sides are set and the top sides stay false. Passing false leaves both sides
    /// of that direction false.
    /// </summary>
    public BamLagenRichtZwillingXtrueOR_Mgr(bool wertUntenX, bool wertUntenY)
    {
        X = new(wertUntenX, Hauptrichtung.XSI, lageIsUnten: true);
        Y = new(wertUntenY, Hauptrichtung.ETA, lageIsUnten: true);
    }

    /// <summary>
    /// Index 0 (KEINE) always reads false and cannot be written.
    /// </summary>
    private static bool Keine => false;
    /// <summary>
    /// Five slots, indices 0..4, including the KEINE slot.
    /// </summary>
    public static int Length => 5;

    /// <summary>
    /// indizierte Property, wenn nur die Lage wichtig ist.
    /// Der Set schreibt bei Idx 1,2 auf oben bzw bei 3,4 auf unten; andere Indizes werden ignoriert.
    /// </summary>
    public bool this[int iLage]
    {
        // Get throws outside 0..4, whereas set silently ignores such indices and index 0.
        get => iLage switch
        {
            (int)Lage2CharsEN.KEINE => Keine,
            (int)Lage2CharsEN.XO => X.Oben,
            (int)Lage2CharsEN.YO => Y.Oben,
            (int)Lage2CharsEN.XU => X.Unten,
            (int)Lage2CharsEN.YU => Y.Unten,
            _ => throw new ArgumentException(@"Index is out of range in BamLagenRichtZwillingXtrueOR_Mgr", nameof(iLage))
        };
        // Writing true clears the other side of the same direction, e.g. this[1] = true sets
        // X.Unten to false.
        set
        {
            switch (iLage)
            {
                case (int)Lage2CharsEN.XO:
                    X.Oben = value;
                    break;
                case (int)Lage2CharsEN.YO:
                    Y.Oben = value;
                    break;
                case (int)Lage2CharsEN.XU:
                    X.Unten = value;
                    break;
                case (int)Lage2CharsEN.YU:
                    Y.Unten = value;
                    break;
            }
        }
    }

    /// <summary>
    /// Relies on LageDE using the same numbering as Lage2CharsEN.
    /// </summary>
    public bool this[LageDE lage] => this[(int)lage];

    public bool this[Lage2CharsEN lage] => this[(int)lage];

    /// <summary>
    /// indizierte Property, wenns um den Zugriff auf eine Richtung geht.
    /// </summary>
    public RichtZwillingXtrueOR_Mgr this[Hauptrichtung richt]
    {
        get => richt switch
        {
            Hauptrichtung.XSI => X,
            Hauptrichtung.ETA => Y,
            _ => throw new ArgumentException(@"Index is out of range in BamLagenRichtZwillingXtrueOR_Mgr", nameof(richt))
        };
        // Replaces the whole twin without checking its Richtung against richt. Unknown directions
        // are ignored.
        set
        {
            switch (richt)
            {
                case Hauptrichtung.XSI:
                    X = value;
                    break;
                case Hauptrichtung.ETA:
                    Y = value;
                    break;
            }
        }
    }
}
