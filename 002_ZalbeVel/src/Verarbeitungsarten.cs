namespace Melmeren;

/// <summary>Wie eine Layer-Sicherstellung mit einem Layer umgeht (siehe LayerMgr.LayerexistenzSicherstellen).</summary>
public enum Verarbeitungsart
{
    /// <summary>Ein neu angelegter Layer bekommt die angegebene Farbe.</summary>
    Ersterstellung = 0,
    /// <summary>Auch ein vorhandener Layer bekommt die angegebene Farbe.</summary>
    Tiefenstatuserstellung,
    NurAnzeigen,
    GleichzeitigVerarbeitenAlle,
}

/// <summary>Bereich, in dem gesucht oder aus dem aufgerufen wird.</summary>
public enum Bereichssatz
{
    Keiner = 0,
    Innen,
    Aussen,
    /// <summary>Höhenlage (von Maßtexten).</summary>
    H,
    /// <summary>Aufruf aus einem Modul (Einstellungsdialog).</summary>
    Modul,
}
