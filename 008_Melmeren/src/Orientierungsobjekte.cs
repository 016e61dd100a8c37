/*
 * Extension members that test a half-plane orientation for its two named cases and cast an
 * Orientierung numerically to a half-plane orientation.
 */
namespace Melmeren
{

	public static class Orientierungsobjekte
	{
		extension(Halbebenenorientierung orient)
		{
			public bool LinksBzwOben => orient == Halbebenenorientierung.VonMinXNachMaxXDannGUZS;
			public bool RechtBzwUnten => orient == Halbebenenorientierung.VonMinXNachMaxXDannUZS;
		}

		extension(Orientierung orient)
		{
			public Halbebenenorientierung Halbebenenorient => (Halbebenenorientierung)orient;
		}
	}
}
