namespace Melmeren;

public readonly partial struct Linie
{
	/// <summary>From <paramref name="p0"/> the given length along the unit vector <paramref name="richtungEV"/>.</summary>
	public Linie(in Punkt p0, in Vektor richtungEV, double laenge, int id = -1) : this(in p0, p0.NaechsterInEinheitsrichtung(in richtungEV, laenge), id) { }
}
