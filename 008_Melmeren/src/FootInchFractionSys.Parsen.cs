using System.Globalization;
using System.Numerics;

namespace Melmeren;

public static partial class FootInchFractionSys
{
	/// <summary>
	/// Reads a length in feet and inches as total inches: "5'-3 1/2\"" gives 63.5, "3 1/2" and
	/// "3.5\"" give 3.5, "2'" gives 24, a leading '-' makes it negative. A number without any unit
	/// sign counts as inches, or as feet when <paramref name="ohneEinheitAlsFuss" /> is set.
	/// </summary>
	public static bool TryParseTotalInch<T>(string imperialDist, out T inch, bool ohneEinheitAlsFuss) where T : IFloatingPoint<T>
	{
		inch = T.Zero;
		if (string.IsNullOrWhiteSpace(imperialDist)) return false;
		string text = imperialDist.Trim();
		bool negativ = text[0] == '-';
		if (negativ) text = text[1..].TrimStart();
		string fussteil, zollteil;
		int trenner = IndexOfFootSeparator(text);
		int fusszeichen = text.IndexOf('\'');
		if (trenner > 0) (fussteil, zollteil) = (text[..trenner], text[(trenner + 1)..]);
		else if (fusszeichen > -1) (fussteil, zollteil) = (text[..fusszeichen], text[(fusszeichen + 1)..]);
		else if (ohneEinheitAlsFuss && !text.Contains('"')) (fussteil, zollteil) = (text, string.Empty);
		else (fussteil, zollteil) = (string.Empty, text);
		fussteil = fussteil.Replace("'", string.Empty).Trim();
		zollteil = zollteil.Replace("\"", string.Empty).Trim();
		if (fussteil.Length == 0 && zollteil.Length == 0) return false;
		double fuss = 0, zoll = 0;
		if (fussteil.Length > 0 && !double.TryParse(fussteil, NumberStyles.Float, CultureInfo.InvariantCulture, out fuss)) return false;
		if (zollteil.Length > 0)
		{
			if (!Bruchzahl.TryParse(zollteil, out var bruch) || bruch.IsUngueltig()) return false;
			zoll = bruch.Wert;
		}
		double gesamt = fuss * 12 + zoll;
		inch = T.CreateChecked(negativ ? -gesamt : gesamt);
		return true;
	}

	/// <summary>
	/// A length in feet and inches ("5'-3 1/2\"", a bare number counts as feet) as total feet;
	/// <paramref name="defaultreturn"/> when the text can't be read.
	/// </summary>
	public static T ParseTotalFoot<T>(string imperialDist, T defaultreturn) where T : IFloatingPoint<T>
		=> TryParseTotalInch(imperialDist, out T zoll, true)
		   ? zoll / T.CreateChecked(Einheiten.FactorFtToIn)
		   : defaultreturn;
}
