using System.Numerics;
using Melmeren;

namespace SollaVik;

/// <summary>Sizes of the images placed on a label.</summary>
internal static class AbmessungenErweiterungen
{
	extension<T>(Abmessungen<T>) where T : INumber<T>
	{
		/// <summary>The size of the given length whose width is <paramref name="seitenverhaeltnis" /> (width/length) times the length.</summary>
		public static Abmessungen<T> AusLaenge(Faktor<T> seitenverhaeltnis, T laenge) => new(seitenverhaeltnis * laenge, laenge);
	}

	extension<T>(Abmessungen<T> abmessungen) where T : INumber<T>
	{
		/// <summary>The left edge that centres this width in a width of <paramref name="gesamtbreite" />.</summary>
		public T LinkskoordBeimZentriertIm(T gesamtbreite) => (gesamtbreite - abmessungen.Breite) / T.CreateChecked(2);
	}
}
