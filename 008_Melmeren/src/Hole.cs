/*
 * Links a polygon to its hole kind, stored in LochArt.
 */
namespace Melmeren;

public class Hole : Polygon
{
	public Uberrollbarkeit LochArt;

	public Hole(Uberrollbarkeit lochArt)
	{
		LochArt = lochArt;
	}

	public Hole(Uberrollbarkeit lochArt, int anzKnoten)
	{
		LochArt = lochArt;
		Knoten = new Punkt[anzKnoten];
	}
}
