using System.Globalization;
using System.Numerics;

namespace Melmeren;

/// <summary>
/// A fraction <see cref="Zaehler" />/<see cref="Nenner" />, e.g. an inch fraction or a drawing
/// scale. A denominator of 0 (the default value) marks an invalid fraction. Fractions compare by
/// value, so 1/2 equals 2/4.
/// </summary>
public readonly partial struct Bruchzahl : IEquatable<Bruchzahl>
{
	public readonly int Zaehler;
	public readonly int Nenner;

	public Bruchzahl(int zaehler, int nenner)
	{
		Zaehler = zaehler;
		Nenner = nenner;
	}

	public Bruchzahl(int ganzzahl) : this(ganzzahl, 1) { }

	public Bruchzahl((int Zaehler, int Nenner) bruch) : this(bruch.Zaehler, bruch.Nenner) { }

	/// <summary>Usual smallest steps of inch dimensions, smallest first: ((numerator, denominator), value).</summary>
	public static readonly ((byte, byte), float)[] Ueblichen = [((1, 16), 0.0625f), ((1, 8), 0.125f), ((1, 4), 0.25f), ((1, 2), 0.5f)];

	public static Bruchzahl Nullwert() => new(0, 1);

	public bool IsUngueltig() => Nenner == 0;

	public double Wert => (double)Zaehler / Nenner;

	/// <summary>Reduced to lowest terms with a positive denominator, e.g. 4/-8 gives -1/2.</summary>
	public Bruchzahl Reduziert()
	{
		if (Nenner == 0) return this;
		int ggt = (int)BigInteger.GreatestCommonDivisor(Zaehler, Nenner);
		int vorzeichen = Nenner < 0 ? -1 : 1;
		return new(vorzeichen * Zaehler / ggt, vorzeichen * Nenner / ggt);
	}

	/// <summary>
	/// Splits off the whole part, truncated towards zero, and returns the rest: 11/4 gives 2 and
	/// 3/4, -11/4 gives -2 and -3/4.
	/// </summary>
	public Bruchzahl GanzzahlExtrahieren(out int ganzzahl)
	{
		ganzzahl = Nenner == 0 ? 0 : Zaehler / Nenner;
		return new(Zaehler - ganzzahl * Nenner, Nenner);
	}

	/// <summary>As mixed number, e.g. 11/4 gives 2 3/4.</summary>
	public GemischteZahl BruchZuEchtemBruch() => new(this);

	/// <summary>
	/// The fraction nearest to a value, with a denominator up to 10^6 (continued fractions): 0.75
	/// gives 3/4, 0.333333 gives 1/3 only as far as the value allows.
	/// </summary>
	public static Bruchzahl AusDBL(double wert)
	{
		if (!double.IsFinite(wert)) return default;
		const long maxNenner = 1_000_000;
		long h0 = 0, h1 = 1, k0 = 1, k1 = 0;
		double x = wert;
		for (int schritt = 0; schritt < 64; schritt++)
		{
			long a = (long)Math.Floor(x);
			long h2 = a * h1 + h0, k2 = a * k1 + k0;
			if (k2 > maxNenner) break;
			(h0, h1, k0, k1) = (h1, h2, k1, k2);
			double rest = x - a;
			if (rest < 1e-12 || Math.Abs((double)h1 / k1 - wert) < 1e-12) break;
			x = 1 / rest;
		}
		return new Bruchzahl((int)h1, (int)k1).Reduziert();
	}

	/// <summary>
	/// Reads "a/b", "n a/b", a whole number or a decimal number (point or comma); the result is
	/// reduced. A denominator of 0 or other text gives false.
	/// </summary>
	public static bool TryParse(string text, out Bruchzahl bruchzahl)
	{
		bruchzahl = default;
		if (string.IsNullOrWhiteSpace(text)) return false;
		var zeichen = text.AsSpan().Trim();
		int strich = zeichen.IndexOf('/');
		if (strich < 0)
		{
			Span<char> puffer = stackalloc char[zeichen.Length];
			zeichen.CopyTo(puffer);
			puffer.Replace(',', '.');
			if (int.TryParse(puffer, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out int ganz)) { bruchzahl = new(ganz); return true; }
			if (!double.TryParse(puffer, NumberStyles.Float, CultureInfo.InvariantCulture, out double wert) || !double.IsFinite(wert)) return false;
			bruchzahl = AusDBL(wert);
			return true;
		}
		var zaehlerteil = zeichen[..strich].Trim();
		int ganzteil = 0;
		int leer = zaehlerteil.LastIndexOf(' ');
		if (leer >= 0)
		{
			if (!int.TryParse(zaehlerteil[..leer], NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out ganzteil)) return false;
			zaehlerteil = zaehlerteil[(leer + 1)..];
		}
		if (!int.TryParse(zaehlerteil, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out int zaehler)
			|| !int.TryParse(zeichen[(strich + 1)..].Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out int nenner)
			|| nenner == 0) return false;
		int vorzeichen = ganzteil < 0 || zaehlerteil.StartsWith("-") && leer < 0 ? -1 : 1;
		bruchzahl = new Bruchzahl(vorzeichen * (Math.Abs(ganzteil) * nenner + Math.Abs(zaehler)), nenner).Reduziert();
		return true;
	}

	/// <summary>
	/// <paramref name="anzahl" /> fractions from <paramref name="start" />, each the one before
	/// times <paramref name="quotient" /> (e.g. 1/16, 1/8, 1/4 ...), with a leading 0 if asked.
	/// </summary>
	public static Bruchzahl[] Range(Bruchzahl start, int anzahl, Faktor<int> quotient, bool _0Voranstellen = false)
	{
		int beginn = _0Voranstellen ? 1 : 0;
		var zahlen = new Bruchzahl[Math.Max(0, anzahl) + beginn];
		if (_0Voranstellen) zahlen[0] = Nullwert();
		var aktuell = start;
		for (int i = beginn; i < zahlen.Length; i++)
		{
			zahlen[i] = aktuell;
			aktuell = (aktuell * quotient.Wert).Reduziert();
		}
		return zahlen;
	}

	public static implicit operator Bruchzahl(int ganzzahl) => new(ganzzahl);
	public static Bruchzahl operator *(Bruchzahl bruch, int faktor) => new(bruch.Zaehler * faktor, bruch.Nenner);
	public static Bruchzahl operator *(Bruchzahl a, Bruchzahl b) => new(a.Zaehler * b.Zaehler, a.Nenner * b.Nenner);
	public static Bruchzahl operator /(Bruchzahl a, Bruchzahl b) => new(a.Zaehler * b.Nenner, a.Nenner * b.Zaehler);
	public static Bruchzahl operator +(Bruchzahl a, Bruchzahl b) => new(a.Zaehler * b.Nenner + b.Zaehler * a.Nenner, a.Nenner * b.Nenner);
	public static bool operator ==(Bruchzahl a, Bruchzahl b) => a.Equals(b);
	public static bool operator !=(Bruchzahl a, Bruchzahl b) => !a.Equals(b);

	public bool Equals(Bruchzahl other)
		=> IsUngueltig() || other.IsUngueltig() ? Nenner == other.Nenner && Zaehler == other.Zaehler : (long)Zaehler * other.Nenner == (long)other.Zaehler * Nenner;
	public override bool Equals(object obj) => obj is Bruchzahl other && Equals(other);
	public override int GetHashCode() { var r = Reduziert(); return HashCode.Combine(r.Zaehler, r.Nenner); }

	/// <summary>"3/4"; a whole number without denominator ("2").</summary>
	public override string ToString()
		=> Nenner == 1 ? Zaehler.ToString(CultureInfo.InvariantCulture) : $"{Zaehler.ToString(CultureInfo.InvariantCulture)}/{Nenner.ToString(CultureInfo.InvariantCulture)}";
}

/// <summary>
/// A mixed number: a whole part and a proper fraction with the same sign, e.g. 3 1/2 (inch
/// dimensions). Written as "3 1/2", "3" or "1/2".
/// </summary>
public readonly struct GemischteZahl : IEquatable<GemischteZahl>
{
	public readonly int Ganzteil;
	public readonly Bruchzahl Bruchteil;

	public GemischteZahl(Bruchzahl bruchteil, int ganzteil)
	{
		Ganzteil = ganzteil;
		Bruchteil = bruchteil;
	}

	public GemischteZahl(int ganzzahl) : this(Bruchzahl.Nullwert(), ganzzahl) { }

	/// <summary>Splits an improper fraction, e.g. 7/2 gives 3 1/2.</summary>
	public GemischteZahl(Bruchzahl bruch)
	{
		Bruchteil = bruch.Reduziert().GanzzahlExtrahieren(out Ganzteil);
	}

	/// <summary>
	/// A value with its fractional part rounded to <paramref name="bruchteilDezimal" /> decimals,
	/// as reduced fraction: 3.5 gives 3 1/2, 2.375 gives 2 3/8; with 1 decimal 2.375 gives 2 2/5.
	/// </summary>
	public GemischteZahl(double wert, byte bruchteilDezimal = 3)
	{
		var zehnerpotenz = (int)Math.Pow(10, Math.Min(bruchteilDezimal, (byte)9));
		long gesamt = (long)Math.Round(wert * zehnerpotenz, MidpointRounding.AwayFromZero);
		Ganzteil = (int)(gesamt / zehnerpotenz);
		Bruchteil = new Bruchzahl((int)(gesamt % zehnerpotenz), zehnerpotenz).Reduziert();
	}

	/// <inheritdoc cref="GemischteZahl(double, byte)" />
	public static GemischteZahl New<T>(T wert, byte bruchteilDezimal = 3) where T : INumberBase<T> => new(double.CreateChecked(wert), bruchteilDezimal);

	public static GemischteZahl Nullwert() => new(Bruchzahl.Nullwert(), 0);

	public bool IsNullwert() => Ganzteil == 0 && (Bruchteil.IsUngueltig() || Bruchteil.Zaehler == 0);

	public GemischteZahl OhneBruchzahl() => new(Bruchzahl.Nullwert(), Ganzteil);

	/// <summary>The value, rounded to <paramref name="nachkommastellen" /> decimals.</summary>
	public double Gesamtwert(byte nachkommastellen = 15)
		=> Math.Round(Ganzteil + (Bruchteil.IsUngueltig() ? 0 : Bruchteil.Wert), Math.Min(nachkommastellen, (byte)15));

	/// <summary>As improper fraction, e.g. 3 1/2 gives 7/2.</summary>
	public Bruchzahl UmgewandeltImBruch()
	{
		var bruch = Bruchteil.IsUngueltig() ? Bruchzahl.Nullwert() : Bruchteil;
		return new Bruchzahl(Ganzteil * bruch.Nenner + bruch.Zaehler, bruch.Nenner);
	}

	/// <summary>
	/// Splits a length into whole feet and the inches left, with the inches as mixed number:
	/// 41.5" gives 3' and 5 1/2"; a length in feet (flag true) is turned into inches first.
	/// </summary>
	public static (int Feet, GemischteZahl Zoll) ImperialLaengenwertkomponenten<T>((T Laenge, bool IstLaengenwertInFeet) laenge, byte bruchteilDezimal = 3) where T : INumberBase<T>
	{
		double zoll = double.CreateChecked(laenge.Laenge) * (laenge.IstLaengenwertInFeet ? ZollProFuss : 1);
		int feet = (int)(zoll / ZollProFuss);
		var rest = new GemischteZahl(zoll - feet * ZollProFuss, bruchteilDezimal);
		if (Math.Abs(rest.Ganzteil) >= ZollProFuss)
		{
			// Rounding the fraction up can give a whole foot of inches.
			feet += Math.Sign(rest.Ganzteil);
			rest = new GemischteZahl(rest.Bruchteil, rest.Ganzteil - Math.Sign(rest.Ganzteil) * ZollProFuss);
		}
		return (feet, rest);
	}

	private const int ZollProFuss = 12;

	public static Bruchzahl operator *(int faktor, GemischteZahl zahl) => zahl.UmgewandeltImBruch() * faktor;
	public static bool operator ==(GemischteZahl a, GemischteZahl b) => a.Equals(b);
	public static bool operator !=(GemischteZahl a, GemischteZahl b) => !a.Equals(b);

	public bool Equals(GemischteZahl other) => Ganzteil == other.Ganzteil && Bruchteil == other.Bruchteil;
	public override bool Equals(object obj) => obj is GemischteZahl other && Equals(other);
	public override int GetHashCode() => HashCode.Combine(Ganzteil, Bruchteil);

	/// <summary>Writes the number as <see cref="ToString" /> does into the buffer.</summary>
	public Span<char> ToSpan(Span<char> puffer)
	{
		var text = ToString().AsSpan();
		text.CopyTo(puffer);
		return puffer[..text.Length];
	}

	/// <summary>"3 1/2", "3" without fraction, "1/2" without whole part, "-3 1/2" for negative numbers.</summary>
	public override string ToString()
	{
		bool ohneBruch = Bruchteil.IsUngueltig() || Bruchteil.Zaehler == 0;
		if (ohneBruch) return Ganzteil.ToString(CultureInfo.InvariantCulture);
		var bruch = Bruchteil.Reduziert();
		if (Ganzteil == 0) return bruch.ToString();
		return $"{Ganzteil.ToString(CultureInfo.InvariantCulture)} {Math.Abs(bruch.Zaehler).ToString(CultureInfo.InvariantCulture)}/{bruch.Nenner.ToString(CultureInfo.InvariantCulture)}";
	}
}
