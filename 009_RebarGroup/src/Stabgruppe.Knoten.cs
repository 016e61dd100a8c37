using Melmeren;
using MiviTro.Geometry;
using MiviTro.Professional.vdObjects;
using SharedVDraw;
using Index = Melmeren.Index;

namespace RebarGroup;

public sealed partial class Stabgruppe
{
	/// <summary>
	/// Je Stab zwei Punkte (längsmin, längsmax) der <paramref name="sg"/> im LSKS: quer auf X, längs auf Y.
	/// Mit <paramref name="sgInGlobalOrthoKoord"/> liegt die Gruppe in orthogonalen Gesamtkoordinaten
	/// (quer auf X bei <see cref="Trapez.IsVert"/>, sonst auf Y).
	/// </summary>
	public static gPoints KnotenAusrechnen(BamStabgruppe sg, bool sgInGlobalOrthoKoord)
	{
		bool querAufY = sgInGlobalOrthoKoord && !sg.IsVert;
		gPoints knoten = new(2 * sg.Stabanzahl);
		for (int i = 0; i < sg.Stabanzahl; i++)
		{
			double q = sg.Quer((Index)i);
			double lmin = sg.Laengs(q, false), lmax = sg.Laengs(q, true);
			knoten.Add(querAufY ? new gPoint(lmin, q) : new gPoint(q, lmin));
			knoten.Add(querAufY ? new gPoint(lmax, q) : new gPoint(q, lmax));
		}
		return knoten;
	}

	/// <summary>Achse des Stabes <paramref name="barIndex"/> im LSKS.</summary>
	public Linie Stabachse(int barIndex) => Linie(barIndex);

	/// <summary>Achse des Stabes <paramref name="barIndex"/>, mit <paramref name="ecs"/> transformiert.</summary>
	public Linie Stabachse(int barIndex, in Matrix4x4 ecs)
	{
		Span<Punkt> knoten = [points[2 * barIndex].ToPunkt(), points[2 * barIndex + 1].ToPunkt()];
		ecs.Transformiere2D(knoten);
		return new Linie(in knoten[0], in knoten[1]);
	}

	/// <summary>
	/// "E:Teppichbezeichnung" (falls gegeben) und nach dem Zeilenumbruch Stabanzahl, Stabgröße, Abstand,
	/// Länge des ersten Stabes und Zusatzbeschriftung.
	/// </summary>
	public string TooltipText(float dmsr, int stabanzahl, double stababstand, string eTeppichBezeichnung)
	{
		Span<char> puffer = stackalloc char[16];
		string laenge = Stabanzahl > 0
			? Laengenpraefix + System.Math.Round(Stablaenge(0), LaengenbeschriftungNkommastellen).ToStringEN()
			: string.Empty;
		string zeile = BamStabgruppe.Beschriftung(Rundstahlmasz.Bezeichnung(dmsr, puffer), -1, stabanzahl, '/',
			System.Math.Round(stababstand, AbstandNkommastellen), laenge, Zusatzbeschriftung());
		return eTeppichBezeichnung is null ? zeile : TeppichLfdNrKennerImTooltip + eTeppichBezeichnung + ZeilenumbruchzeichenImTooltip + zeile;
	}

	/// <summary>Farbe des ISO-Durchmessers (mm) aus <see cref="DmsrFarben"/>; nicht enthaltene wie <see cref="BamFarben.Stab_ISO"/>.</summary>
	public static vdColor GetDmsrFarbeISO(float dmsr)
	{
		foreach (var f in DmsrFarben)
			if (f.StandardPair.IsoMM == dmsr) return new vdColor(f.Farbe);
		return BamFarben.Stab_ISO(dmsr).TOvdColor();
	}

	/// <summary>Farbe des ASTM-Durchmessers (Zoll) aus <see cref="DmsrFarben"/>; nicht enthaltene wie <see cref="BamFarben.Stab_ASTM"/>.</summary>
	public static vdColor GetDmsrFarbeASTM(float dmsr)
	{
		foreach (var f in DmsrFarben)
			if (StabdmsrStandardEquivPaar.EqualsASTM(dmsr, f.StandardPair)) return new vdColor(f.Farbe);
		return BamFarben.Stab_ASTM(dmsr).TOvdColor();
	}
}
