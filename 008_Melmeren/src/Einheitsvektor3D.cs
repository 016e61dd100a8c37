using System.Numerics;

namespace Melmeren;

/// <summary>
/// Definiert einen Vector in 3D mit Ausmaßen 1. Der Richtungsvektor ist invariant.
/// </summary>
public readonly struct Einheitsvektor3D : IKoord3D<Einheitsvektor3D>
{
    public readonly float Xratio;
    public readonly float Yratio;
	public readonly float Zratio;

    /// <summary>
    /// Sets 1 on the chosen axis and 0 on the others; a value matching none of X, Y or Z gives the
    /// zero vector.
    /// </summary>
    public Einheitsvektor3D(Raumachse richtung)
        : this(richtung == Raumachse.X ? 1 : 0, 
               richtung == Raumachse.Y ? 1 : 0, 
               richtung == Raumachse.Z ? 1 : 0) { }

    /// <summary>
    /// Initialisiert eine neue Instanz.
    /// </summary>
    /// <param name="dirRatioX">Die Ausmaße für die Richtung entlang der X-Achse</param>
    /// <param name="dirRatioY">Die Ausmaße für die Richtung entlang der Y-Achse</param>
    /// <param name="dirRatioZ">Die Ausmaße für die Richtung entlang der Z-Achse</param>
    /// <param name="sicherEinheitsvektor">Ob nach bereits geprüft wurde ob es sich bei den Ausmaßen um einen Einheitsvektor handelt.</param>
    public Einheitsvektor3D(float dirRatioX, float dirRatioY, float dirRatioZ, bool sicherEinheitsvektor = true)
    {
        Xratio = dirRatioX;
        Yratio = dirRatioY;
        Zratio = dirRatioZ;

		// Rescaling happens only when the caller does not vouch for unit length and the length
		// differs from 1 by more than 0.1.
		if (!sicherEinheitsvektor && !IsEinheitsVektor(new Vorzeichensoffenintervallstelle<float>(0.1f)))
		{
			var nomrmiert = Normiert();
			Xratio = nomrmiert.Xratio;
			Yratio = nomrmiert.Yratio;
			Zratio = nomrmiert.Zratio;
		}
	}


    public static Einheitsvektor3D New(double x, double y, double z)
        => new((float)x, (float)y, (float)z);

	public double XKoord() => Xratio;
	public double YKoord() => Yratio;
	public double ZKoord() => Zratio;

	/// <summary>
	/// Component sums are rescaled to unit length; opposite vectors sum to zero and the rescale
	/// produces NaN.
	/// </summary>
	public static Einheitsvektor3D operator +(Einheitsvektor3D p1, Einheitsvektor3D p2)
        => new Einheitsvektor3D(p1.Xratio + p2.Xratio,
               p1.Yratio + p2.Yratio,
               p1.Zratio + p2.Zratio).Normiert();

    /// <summary>
    /// Drops Z and keeps X and Y unscaled, so a tilted vector yields a 2D value shorter than 1.
    /// </summary>
    public Einheitsvektor XY2D()
        => new Einheitsvektor(Xratio, Yratio);
	/// <summary>
	/// Ermittelt die Länge der Richtung. <br/>
	/// Diese Richtung muss immer 1 sein. <see cref="IsEinheitsVektor"/>
	/// </summary>
	private float Betrag() => MathF.Sqrt(Xratio * Xratio + Yratio * Yratio + Zratio * Zratio);


	/// <summary>
	/// Ermittelt die Orientierung / Grundlage. <br/>
	/// Die Orientierung entspricht dem Winkel des Polar-Koordinaten System in Arc-Tan. <br/>
	/// Als Grundlage fungiert die Führung der Richtungs-Vektoren 
	/// von <see cref="Xratio"/> und <see cref="Yratio"/> 
	/// aus einem Punkt des Koordinatenursprung nach außen. <br/>
	/// Der Wertebereich beläuft sich Mathematisch von -PI bis +PI. <br/>
	/// </summary>
	/// <returns>Eine <see cref="float"/> Zahl in Rad-Winkel</returns>
	internal float OrientierungRadInXY()
		=> MathF.Atan2(Yratio, Xratio);
	/// <summary>
	/// Ermittelt die Inklination des Einheitsvektor. <br/>
	/// Die Inklination entspricht dem Winkel vom +Xratio in Richtung +Yratio.
	/// Die Winkel ist stets 'größer gleich 0'.
	/// </summary>
	public float InklinationRadInXY()
	{
		// Atan2 returns -PI to +PI; negative results are shifted by Tau into 0 to 2*PI, e.g. -PI/2
		// becomes 3*PI/2.
		var gerichtet = OrientierungRadInXY();
		return gerichtet < 0 ? MathF.Tau + gerichtet : gerichtet;
	}
	/// <summary>
	/// Ermittelt ob der Vektor ein Einheitsvektor ist. <br/>
	/// Dies ist der Fall wenn der Betrag der vektoriellen Ausmaße entlang der x, y und z Achse innerhalb der Toleranz 1 beträgt. <br/>
	/// </summary>
	internal bool IsEinheitsVektor(Vorzeichensoffenintervallstelle<float> absToleranz)
		=> Betrag().EqualsApprox(1, absToleranz.Wert);

	/// <summary>
	/// A zero-length vector divides by zero here and gives NaN components.
	/// </summary>
	private Einheitsvektor3D Normiert()
	{
		var betrag = Betrag();
		var zahl = new Vector3(Xratio, Yratio, Zratio) / betrag;
		return zahl.ToEinheitsvektor(true);
	}



	/// <summary>
	/// Erzeugt ein Senkrechter <see cref="Einheitsvektor3D"/> in der XY-Ebene. <br/>
	/// Es gibt zwei senkrechte für jeden Vektor. <br/>
	/// die seltene UZS Richtung macht diesbzgl.eine Angabe notwendig.
	/// </summary>
	/// <param name="perpendikularImUZS">Flag für Senkrecht, UZS ändert ob x oder y den orthogonalen wert bekommt</param>
	public Einheitsvektor3D PerpendikularInPlaneXY(bool perpendikularImUZS = false) => !perpendikularImUZS
		? new(-Yratio, Xratio, Zratio, true)
		: new(+Yratio, -Xratio, Zratio);

	/// <summary>
	/// The order of the two axes sets the sign of the normal; swapping them reverses it, and
	/// parallel axes give a zero cross product whose rescale yields NaN.
	/// </summary>
	public static Einheitsvektor3D OrthoZurEbeneAus(Einheitsvektor3D ebenenachse1, Einheitsvektor3D ebenenachse2)
		=> KreuzProdukt(ebenenachse1, ebenenachse2);

	/// <summary>
	/// Ermittelt ob der Richtungsvektor 0 ist. <br/>
	/// Dies ist der Fall wenn alle Ausmaße entlang ihrer Achsen gleich 0 sind.
	/// </summary>
	public bool AllZeros()
		=> Yratio == 0 && Xratio == 0 && Zratio == 0;
	public Vektor3D ToVektor3D() => new Vektor3D(Xratio, Yratio, Zratio);
	public Vector3 ToVector3() => new Vector3(Xratio, Yratio, Zratio);

	/// <summary>
	/// Kehrt die Richtung in der Form um. <br/>
	/// Ein Linienzug wird somit auf beiden Seiten vektoriell a und b umgekehrt. <br/>
	/// Ziel Liegt von der Mitte gesehen, nach unten, dann ist vom Ziel die Mitte nach oben
	/// </summary>
	/// <returns>einen neuen <see cref="Einheitsvektor3D"/> der Umgekehrten Richtung.</returns>
	internal Einheitsvektor3D Reversed() => new(-Xratio, -Yratio, -Zratio);

	/// <summary>
	/// Berechnung des Kreuzproduktes in Rechtshandsystem
	/// </summary>
	public static Einheitsvektor3D KreuzProdukt(Einheitsvektor3D d1, Einheitsvektor3D d2)
        => new Einheitsvektor3D(
			 d1.Yratio * d2.Zratio - d2.Yratio * d1.Zratio,
			(d1.Xratio * d2.Zratio - d2.Xratio * d1.Zratio) * -1,
			 d1.Xratio * d2.Yratio - d2.Xratio * d1.Yratio).Normiert();

	internal static Einheitsvektor3D XrichtRechteHandR() => new Einheitsvektor3D(1, 0, 0); 
	internal static Einheitsvektor3D YrichtRechteHandR() => new Einheitsvektor3D(0, 1, 0); 
	internal static Einheitsvektor3D ZrichtRechteHandR() => new Einheitsvektor3D(0, 0, 1);
}
