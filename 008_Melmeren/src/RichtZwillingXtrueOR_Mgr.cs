namespace Melmeren;

/// <summary>
/// Kapselt einen Richtungszwilling bool für die Seiten Oben und Unten einer Richtung.
/// Es kann höchstens eine Seite true sein: wird eine Seite auf true gesetzt, wird die andere false.
/// </summary>
public class RichtZwillingXtrueOR_Mgr
{
    private bool _unten;
    private bool _oben;
    public readonly Hauptrichtung Richtung;

    public RichtZwillingXtrueOR_Mgr(Hauptrichtung seitenbezeichnung)
    {
        Richtung = seitenbezeichnung;
    }

    public RichtZwillingXtrueOR_Mgr(bool wert, Hauptrichtung seitenbezeichnung, bool lageIsUnten)
    {
        // Only the chosen side is set and the other keeps its default false, so both sides start
        // false when wert is false.
        switch (lageIsUnten)
        {
            case true:
                Unten = wert;
                break;
            default:
                Oben = wert;
                break;
        }
        Richtung = seitenbezeichnung;
    }

    /// <summary>
    /// bool
    /// Default auf false.
    /// Wird auf false gesetzt, sobald Oben true wird.
    /// </summary>
    public bool Unten
    {
        get => _unten;
        set
        {
            _unten = value;
            // The field is written before the partner is cleared. Clearing passes false, so the
            // partner's setter does not call back, and the recursion stops after one step. Setting
            // false leaves the partner unchanged.
            if (value)
                Oben = !value;
        }
    }

    /// <summary>
    /// bool
    /// Default auf false.
    /// Wird auf false gesetzt, sobald Unten true wird.
    /// </summary>
    public bool Oben
    {
        get => _oben;
        set
        {
            // Same as Unten, mirrored: writing true clears Unten through its setter, while writing
            // false touches only this side.
            _oben = value;
            if (value)
                Unten = !value;
        }
    }

    public bool this[Lagenseite seite]
    {
        get => seite switch
        {
            Lagenseite.O => Oben,
            Lagenseite.U => Unten,
            _ => throw new ArgumentException(@"Index is out of range in RichtZwillingXtrueOR_Mgr", nameof(seite))
        };
        // Unknown sides are silently ignored on set but throw on get.
        set
        {
            switch (seite)
            {
                case Lagenseite.O:
                    Oben = value;
                    break;
                case Lagenseite.U:
                    Unten = value;
                    break;
            }
        }
    }
}
