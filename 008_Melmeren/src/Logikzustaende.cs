namespace Melmeren;

// Logic and state values shared by all parts. Members with equal values are the aliases the
// callers use for one value (German, English, upper/lower case).

/// <summary>Two-valued logic. <see cref="No" /> is 0 (the default), <see cref="Yes" /> is 1.</summary>
public enum Bool : byte
{
	No = 0, False = No, _False = No, _false = No, FalseB = No, Nein = No, NEIN = No, Falsch = No, falsch = No, unwahr = No,
	Inkonsequent = No, Nichts = No, Standard = No, Undefiniert = No,
	Yes = 1, True = Yes, _True = Yes, _true = Yes, TrueB = Yes, Ja = Yes, JA = Yes, wahr = Yes, Gueltig = Yes, Ok = Yes,
}

/// <summary>Three-valued logic: <see cref="Contra" /> -1, <see cref="Undef" /> 0 (the default), <see cref="True" /> 1.</summary>
public enum Bool3states : sbyte
{
	Contra = -1, False = Contra, _False = Contra, Nein = Contra, Falsch = Contra, unwahr = Contra, Not = Contra, vorzeichenneg = Contra, Aus = Contra,
	Undef = 0, Undefiniert = Undef, Undefined = Undef, Null = Undef, Egal = Undef, keine = Undef, unentschieden = Undef, Unknown = Undef, unknown = Undef,
	Indeterminiert = Undef, nichtFestgelegt = Undef, Ungewaehlt = Undef, Ungueltig = Undef, Fehler = Undef, sonstiges = Undef, TrueFalse = Undef, UnknownTrueFalse = Undef,
	True = 1, _True = True, Yes = True, Ja = True, ja = True, wahr = True, Wahr = True, Richtig = True, Ok = True,
}

/// <summary>Switch state: <see cref="Aus" /> 0, <see cref="Ein" /> 1.</summary>
public enum Schaltzustand : byte
{
	Aus = 0, aus = Aus, Ausblenden = Aus,
	Ein = 1, ein = Ein, An = Ein, Eingeschaltet = Ein,
}

/// <summary>Whether a premise holds: <see cref="No" /> 0 (the default), <see cref="Yes" /> 1.</summary>
public enum TruePremise : byte
{
	No = 0,
	Yes = 1, True = Yes, @true = Yes, istWahr = Yes,
}

/// <summary>How a running procedure goes on.</summary>
public enum Vorgangssteuerung : byte
{
	Fortfahren = 0, Fortsetzen = Fortfahren, Weiter = Fortfahren, OK = Fortfahren, Normal = Fortfahren, Los_0 = Fortfahren, mVorgangFortführen = Fortfahren,
	Abbrechen = 1, Abbruch = Abbrechen, UserCancel = Abbrechen, Stop_1 = Abbrechen, TuEnde = Abbrechen, mVorgangSofortBeenden = Abbrechen,
	/// <summary>Carry out even where it would otherwise be skipped.</summary>
	erzwingen = 2,
}

/// <summary>
/// State of a matter, ranked: everything above <see cref="Keine" /> is a problem
/// (<see cref="Enum_.IsProblematisch" />), everything above <see cref="Gegeben" /> a fault
/// (<see cref="Enum_.IsFehlerhaft" />).
/// </summary>
public enum Angelegenheitstand : sbyte
{
	Keine = 0, Undefiniert = Keine, KeinAngelegenheitstand = Keine, ausgefuehrt = Keine,
	Gegeben = 1, nichtAusgefuehrt = Gegeben,
	Warnbar = 2, Warnung = Warnbar, Bemessung = Warnbar, InErsatzsangelegenheitGeraten = Warnbar,
	Fehler = 3, Fehlerhaft = Fehler, fehlerhaft = Fehler,
	Abbruchfehler = 4,
	Ausnahmefehler = 5,
}

/// <summary><see cref="Min" /> 0, <see cref="Max" /> 1.</summary>
public enum Extremum : byte
{
	Min = 0, MINIMUM = Min, MinimumErste = Min,
	Max = 1,
}

/// <summary>Start (0) and end (1) of a run.</summary>
public enum Ablaufgrenze : byte
{
	Anfang = 0, Start = Anfang, I = Anfang, Untergrenze = Anfang, Vorgaenger = Anfang,
	Ende = 1, Obergrenze = Ende, Nachfolger = Ende,
}

/// <summary>Sign as factor: -1, 0, +1.</summary>
public enum Vorzeichen : sbyte
{
	Negativ = -1, negativ = Negativ,
	Null = 0, AUS = Null, Unbestimmt = Null,
	Positiv = 1, positiv = Positiv, Plus = Positiv, PLUS = Positiv, I = Positiv,
}

/// <summary>Arithmetic operator as sign of the second operand: <see cref="Minus" /> -1, <see cref="Plus" /> +1.</summary>
public enum Rechenoperator : sbyte
{
	Minus = -1,
	Plus = 1,
}

/// <summary>How a value is rounded up to a number of decimals.</summary>
public enum Aufrundungsstrategie : byte
{
	/// <summary>Away from zero: 1.21 gives 1.3 and -1.21 gives -1.3.</summary>
	AwayFromZero = 0,
}

/// <summary>Direction of a step through an index range: <see cref="Inkrement" /> 0 (+1), <see cref="Dekrement" /> -1 (-1), see <see cref="Enum_.NonzeroSign(AnsonstenInkrement)" />.</summary>
public enum AnsonstenInkrement : sbyte
{
	Dekrement = -1,
	Inkrement = 0,
}
