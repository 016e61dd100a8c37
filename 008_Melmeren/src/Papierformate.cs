namespace Melmeren;

/// <summary>Paper standard; its value times five is the first <see cref="Papierformat" /> of the standard.</summary>
public enum Papierstandard : byte
{
	ISO = 0,
	ANSI = 1,
	ARCH = 2,
}

/// <summary>
/// Paper format, five per standard from the largest down (ISO 0-4, ANSI 5-9, ARCH 10-14), then
/// ARCH E1 which does not follow the halving rule (see <see cref="PapierExts" />).
/// </summary>
public enum Papierformat : byte
{
	A0 = 0, A1 = 1, A2 = 2, A3 = 3, A4 = 4, fDIN_A4 = A4,
	ANSIE = 5, ANSID = 6, ANSIC = 7, ANSIB = 8, ANSIA = 9,
	ARCHE = 10, ARCHD = 11, ARCHC = 12, ARCHB = 13, ARCHA = 14,
	ArchE1 = 15,
}
