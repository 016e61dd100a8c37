namespace ZalbeVel;

/// <summary>Ob eine Auswahl an den neuen Ort verschoben oder kopiert wird.</summary>
internal enum AuswahlPlatziervorgang { MOVE, COPY }
