/*
 * Holds a precision setting as a decimal-place count plus an absolute tolerance, built from a
 * standard tolerance times a factor or from an explicit value. The comparison operators round a
 * value to that place count before testing it against the tolerance, and the two fields can be
 * written to a binary stream. Static helpers derive tolerances from place counts.
 */
using System.Numerics;

namespace Melmeren
{
	/// <summary>
	/// Legt die Genauigkeit fest: <see cref="AbsToleranz"/> bestimmt, ab welchem Wert ungleich null betrachtet wird.
	/// </summary>
	public readonly partial record struct Genauigkeitsdaten : IEquatable<Genauigkeitsdaten>
	{
		public readonly double AbsToleranz;
		public readonly byte AnzNkommast;

		public Genauigkeitsdaten(HexadezNumSys dezimalstellen, byte toleranzFaktor_1bis9 = 5)
		{
			AnzNkommast = (byte)dezimalstellen;
			// The standard tolerance for the place count is scaled by the factor, which defaults
			// to 5.
			AbsToleranz = Genauigkeitssteuerung_.StandardToleranz(dezimalstellen) * toleranzFaktor_1bis9;
		}

		internal static Genauigkeitsdaten AusMaxKomplementNachNachkommastelle(
			HexadezNumSys dezimalstellen
		)
		{
			return new Genauigkeitsdaten(
				dezimalstellen,
				Genauigkeitssteuerung_.AufrundungsMaxKomplementNachNachkommastelle<double>(dezimalstellen)
			);
		}

		public Genauigkeitsdaten(HexadezNumSys dezimalstellen, double absToleranz)
		{
			AnzNkommast = (byte)dezimalstellen;
			// A negative argument is stored as its magnitude.
			AbsToleranz = Math.Abs(absToleranz);
		}

		public static bool operator <=(double wert, Genauigkeitsdaten gd)
			=> Math.Round(wert, gd.AnzNkommast) <= gd.AbsToleranz;
		public static bool operator >=(double wert, Genauigkeitsdaten gd)
			=> Math.Round(wert, gd.AnzNkommast) >= gd.AbsToleranz;

		internal void DateiSchreiben(BinaryWriter binWriter)
		{
			// The byte is written before the double, and any reader has to follow the same order.
			binWriter.Write(AnzNkommast);
			binWriter.Write(AbsToleranz);
		}

		public static RechtsoffenIntervall01stelle<T> RundungsWegVonNullAusrichtung<T>(byte dezimalstellen)
			where T : IFloatingPointIeee754<T>
		{
			// This is one place finer than requested, so 2 places gives the unit of the third
			// place.
			var tol = Zahlen_.DezimalstelleEinheit<T>((byte)(dezimalstellen + 1));

			return new(tol);
		}
		internal static double VernuenftigeAbsToleranzFuerMasse { get; } = Zahlen_.DezimalstelleEinheit<double>(VernuenftigeAnzNkommastFuerMasse);
		/// <summary>
		/// For example, 3 places gives 0.5 / 1000 = 0.0005.
		/// </summary>
		public static float MaxEinmaligeRundungsdifferenzMitNachkommastellen(byte nachkommastellenanzahl)
			=> MaxEinmaligeRundungsdifferenz
					/ MathF.Pow(10, nachkommastellenanzahl);
	}
}
