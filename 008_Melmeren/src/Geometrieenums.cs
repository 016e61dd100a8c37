namespace Melmeren;

/// <summary>
/// Bewegung einer Koordinate entlang eines Streckenzugs; Flags, damit sich mehrere Kanten zu einer Gesamtbewegung summieren
/// (<see cref="Enum_.Plus"/>, <see cref="Enum_.Entferne"/>).
/// </summary>
[Flags]
public enum Koordinatenbewegung
{
    Undef = 0,
    Konstante = 1,
    Unveraendert = Konstante,
    Auf = 2,
    Ab = 4,
}

/// <summary>
/// Haupt- bzw. Stabrichtung: XSI = X-Richtung, ETA = Y-Richtung (<see cref="Enum_.Flipped(Hauptrichtung)"/> wechselt sie über das ETA-Bit).
/// </summary>
public enum Hauptrichtung : byte
{
    XSI = 0,
    X = XSI,
    ETA = 1,
    Y = ETA,
    /// <summary>Weder X noch Y (z.B. keine Plattenzerlegungsrichtung festgelegt).</summary>
    Ausserhalb = 2,
    foo_Quer = Ausserhalb,
}

/// <summary>Koordinatenachse im Raum; der Wert ist der Koordinatenindex (X = 0, Y = 1, Z = 2).</summary>
public enum Raumachse : byte
{
    X = 0,
    Y = 1,
    Z = 2,
    z = Z,
    /// <summary>Drehung um die Y-Achse.</summary>
    RY = Y,
}

/// <summary>Die kartesischen Koordinatenebenen.</summary>
public enum Raumaebene : byte
{
    XY = 0,
    XZ = 1,
    YZ = 2,
}

/// <summary>Koordinatensystem, in dem Knoten angegeben sind: GKS (global, Standard) oder LSKS (lokal, Stabgruppe).</summary>
public enum Raumsystem : byte
{
    GKS = 0,
    LSKS = 1,
}

/// <summary>
/// Offen: die letzte Kante endet am letzten Knoten; Geschlossen: eine Kante führt vom letzten zum ersten Knoten zurück.
/// Der Wert von <c>Flipped()</c> ist die Anzahl Knoten mehr als Kanten.
/// </summary>
public enum Streckenzugende : byte
{
    Offen = 0,
    Geschlossen = 1,
}

/// <summary>
/// Lage zweier Geraden bzw. Strecken zueinander. Die Reihenfolge zählt: ab <see cref="Darauf"/> gilt ein Bezug als ebenenbezugsgültig.
/// </summary>
public enum Geradenreferenzbezug : byte
{
    Undef = 0,
    /// <summary>Kein gemeinsamer Bezug feststellbar.</summary>
    Uneins = 1,
    Darauf = 2,
    Geradengleich = Darauf,
    GleicheGeradenrichtung = 3,
    EntgegenGeradenrichtung = 4,
    Schnittstelle = 5,
    DrawinnenDamit = 6,
    DrueberSchneidetEs = 7,
    DurchApfel = 8,
}

/// <summary>
/// Seite eines Punktes bezogen auf eine gerichtete Gerade: links (positive Determinante, GUZS), rechts (UZS) oder darauf.
/// Gleiche Werte wie <see cref="Orientierung"/>.
/// </summary>
public enum Halbebenenorientierung : sbyte
{
    VonMinXNachMaxXDannUZS = -1,
    Randgerade = 0,
    VonMinXNachMaxXDannGUZS = 1,
}

/// <summary>
/// Umlaufsinn dreier Punkte bzw. eines Polygons in mathematischen Koordinaten:
/// UZS = im Uhrzeigersinn (negative Fläche), GUZS = gegen den Uhrzeigersinn (positive Fläche).
/// </summary>
public enum Orientierung : sbyte
{
    UZS = -1,
    Negativ = UZS,
    Kollinear = 0,
    Kolliniar = Kollinear,
    GUZS = 1,
    Positiv = GUZS,
}

/// <summary>Quadranten der Ebene, gegen den Uhrzeigersinn ab der positiven X-Achse.</summary>
public enum Quadrant : byte
{
    I = 0,
    II = 1,
    III = 2,
    IV = 3,
}

/// <summary>Quadrantenwinkel in Grad; der Zahlenwert ist der Winkel.</summary>
public enum QuadrantenwinkelGrad : short
{
    W0 = 0,
    W90 = 90,
    W180 = 180,
    W270 = 270,
    W360 = 360,
}

/// <summary>
/// Form einer Geraden- bzw. Ebenengleichung: Homogen (= GleichtNull) Ax+By+C = 0; Inhomogen Ax+By = C.
/// </summary>
public enum Gleichungsform : byte
{
    Homogen = 0,
    GleichtNull = Homogen,
    Inhomogen = 1,
}

/// <summary>Gemeinsamer Bereich zweier Umrisse (z.B. Loch zu Löchern).</summary>
[Flags]
public enum Gemeinbereiche : byte
{
    Keine = 0,
    Nie = Keine,
    /// <summary>Kein gültiger Bereich (liegt außerhalb).</summary>
    Wertlos = Keine,
    /// <summary>Der eine liegt im anderen.</summary>
    Gemeinbereich = 1,
    Anliegen = Gemeinbereich,
    /// <summary>Der andere liegt im einen.</summary>
    BeideVollstaendig = 2,
    Anliegen_Variante = BeideVollstaendig,
    /// <summary>Die Umrisse schneiden sich.</summary>
    Schnittmenge = 4,
    Schneiden_sich = Schnittmenge,
    Schneidend = Schnittmenge,
}

/// <summary>Achse in der Ebene.</summary>
public enum Ebenenachse : byte
{
    X = 0,
    XSI = X,
    Abszisse = X,
    Y = 1,
    ETA = Y,
    Ordinate = Y,
}

/// <summary>Zusammenhang zweier Bereiche an ihren Grenzen.</summary>
public enum Grenzzusammenhang : byte
{
    Zwischenraum = 0,
    Beruehrung = 1,
    Adjazenz = 2,
    Verlaengerung = 3,
    Ueberlappung = 4,
}

/// <summary>Art der Überschneidung zweier Rechtecke.</summary>
public enum Ueberschneidung2Rechtecke : byte
{
    Keine = 0,
    EinesIsVoelligImAnderen = 1,
    JedesHat1KnotenImAnderen = 2,
    EinesHat2KnotenImAnderen = 3,
    BuendigAn1Kante_1KnotenImAnderen = 4,
    BuendigAn2Kanten = 5,
}

/// <summary>Handregel des Kreuzprodukts bzw. der Achsenfolge.</summary>
public enum Handregel : byte
{
    Rechte = 0,
    Linke = 1,
}

/// <summary>Welche Schenkel eines Trapezes geneigt sind (nicht parallel zur Querrichtung).</summary>
[Flags]
public enum Trapezschenkelneigung : byte
{
    Keine = 0,
    Laengsmax = 1,
    Laengsmin = 2,
    Beide = Laengsmax | Laengsmin,
}
