namespace Melmeren;

/// <summary>
/// A pair of length units: values in <see cref="Zustand" /> times <see cref="Routenfaktor" />
/// give values in <see cref="Ziel" />.
/// </summary>
public readonly record struct Laengeneinheitenpaar(LaengeneinheitStufe Zustand, LaengeneinheitStufe Ziel)
{
	public double Routenfaktor => Zustand.FaktorTo(Ziel);

	/// <summary>"mm", or "mm (in)" when the units differ.</summary>
	public override string ToString() => Zustand == Ziel ? Zustand.Bezeichnung() : $"{Zustand.Bezeichnung()} ({Ziel.Bezeichnung()})";
}

/// <summary>
/// The units of mass, length and time of tables and drawings: lengths are held in mm (inches)
/// and shown in m (ft), masses in kg (lb).
/// </summary>
public readonly struct EinheitenMLT
{
	public readonly LaengeneinheitStufe Laengenbasis;
	public readonly LaengeneinheitStufe LaengeNaechsteStufe;
	public readonly MasseneinheitStufe Masse;

	public EinheitenMLT(bool imperial)
	{
		Laengenbasis = imperial ? LaengeneinheitStufe.inch : LaengeneinheitStufe.mm;
		LaengeNaechsteStufe = imperial ? LaengeneinheitStufe.ft : LaengeneinheitStufe.m;
		Masse = imperial ? MasseneinheitStufe.lb : MasseneinheitStufe.kg;
	}

	/// <summary>From the base length unit to the next larger one (mm to m, inch to ft).</summary>
	public Laengeneinheitenpaar Laenge => new(Laengenbasis, LaengeNaechsteStufe);
}
