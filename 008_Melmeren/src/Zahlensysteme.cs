namespace Melmeren;

// Digits of small number systems, used as typed indexes, counts and small settings. Members with
// equal values are the aliases the callers use for one digit.

/// <summary>Binary digit: index 0 or 1 (e.g. X/Y, Aus/An).</summary>
public enum BinaryNumSys : byte
{
	N0 = 0, Null = N0, Aus = N0, X = N0, dez = N0, Dez = N0, A0 = N0, Kartesisch = N0, Default_1 = N0,
	N1 = 1, Eins = N1, An = N1, Y = N1, Hex = N1, Primaer_2 = N1,
}

/// <summary>Ternary digit 0 to 2; <see cref="N3" /> is the count of its digits.</summary>
public enum TernaryNumSys : byte
{
	N0 = 0, Null = N0, zero = N0, Zero = N0, ZeroOnly = N0, KeineAngabe = N0,
	N1 = 1, Eins = N1, one = N1, Plus = N1, T = N1,
	N2 = 2, Zwei = N2,
	N3 = 3, Drei = N3,
}

/// <summary>Quaternary digit 0 to 3 (also the axes X, Y, Z of a 4×4 matrix); <see cref="Count" /> is the count of its digits.</summary>
public enum QuaternaryNumSys : byte
{
	N0 = 0, X = N0,
	N1 = 1, Y = N1,
	N2 = 2, Z = N2, Erz12 = N2, Dezimal = N2, basic = N2,
	N3 = 3,
	Count = 4,
}

/// <summary>Quinary digit 0 to 4.</summary>
public enum QuinaryNumSys : byte
{
	N0 = 0,
	N1 = 1, Eins = N1, Anfang = N1,
	N2 = 2, Zwei = N2, Ende = N2,
	N3 = 3, Drei = N3,
	N4 = 4, Vier = N4,
}

/// <summary>Hexadecimal digit 0 to 15, mostly a number of decimals.</summary>
public enum HexadezNumSys : byte
{
	N0 = 0, NumSys_0 = N0, felsenfest = N0,
	N1 = 1, konvent = N1,
	N2 = 2, hex2 = N2, HexadezMasz = N2,
	N3 = 3, N4 = 4, N5 = 5, N6 = 6, N7 = 7, N8 = 8, N9 = 9,
	N10 = 10, N11 = 11, N12 = 12, N13 = 13, N14 = 14, N15 = 15,
}

/// <summary>Small int constants.</summary>
public enum INT
{
	Zero = 0, One = 1, Two = 2,
}

/// <summary>Small byte constants.</summary>
public enum BYTE : byte
{
	Two = 2,
}
