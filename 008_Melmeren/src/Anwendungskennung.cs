namespace Melmeren;

/// <summary>
/// Language of the user interface; the value is the column of the language in the translation
/// file. <see cref="Keine" /> means no translation.
/// </summary>
public enum Sprache : sbyte
{
	Keine = -1,
	DEU = 0, Deutsch = DEU, German = DEU,
	ENG = 1, FRA = 2, ITA = 3, NLD = 4, ESP = 5, POR = 6, FIN = 7, RUS = 8, TUR = 9, POL = 10,
}

/// <summary>The programs of the suite (older names as aliases).</summary>
public enum BamAnwendung
{
	ZalbeVel = 0, ZalbeVel_7_0 = ZalbeVel,
	BamBIM = 1,
	SollaVik = 2, BAMLabel = SollaVik,
	BamRED = 3,
	BEE = 4, BEEPLATE = BEE,
	BamAPP = 5,
	EditorCAD = 6,
	AlreLix = 7,
	BAMTECEASY9 = 8,
}
