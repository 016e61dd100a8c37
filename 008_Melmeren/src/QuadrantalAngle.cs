/*
 * Holds a quadrant angle as an enum member plus a sign, and returns exact integer sine and cosine
 * from a lookup instead of floating-point trigonometry.
 */
namespace Melmeren;

/// <summary>
/// Geradengerichtetheit und Granularität.
/// </summary>
/// <see cref="QuadrantenwinkelGrad"/>
public readonly struct QuadrantalAngle
{
	public readonly QuadrantenwinkelGrad Grad;
	public readonly short Vorzeichen;

	public QuadrantalAngle(QuadrantenwinkelGrad winkel, short sign = 1)
	{
		this.Grad = winkel;
		this.Vorzeichen = sign;
	}

	public int Wert()
	{
		return (int)Grad * Vorzeichen;
	}

	/// <summary>
	/// Only W90 and W270 depend on the sign, because sine is odd; Math.Sign makes a sign of 0, as
	/// in a default instance, give 0.
	/// </summary>
	public int Sin()
	{
		return
			Grad switch
			{
				QuadrantenwinkelGrad.W0 or QuadrantenwinkelGrad.W180 or QuadrantenwinkelGrad.W360 => 0,
				QuadrantenwinkelGrad.W90 => Math.Sign(this.Vorzeichen),
				QuadrantenwinkelGrad.W270 => Math.Sign(this.Vorzeichen) * -1,
				_ => 0,
			};
	}

	/// <summary>
	/// Cosine is even, so the sign is ignored.
	/// </summary>
	public int Cos()
	{
		return
			Grad switch
			{
				QuadrantenwinkelGrad.W0 => 1,
				QuadrantenwinkelGrad.W90 or QuadrantenwinkelGrad.W270 => 0,
				QuadrantenwinkelGrad.W180 => -1,
				QuadrantenwinkelGrad.W360 => 1,
				_ => 0,
			};
	}
}
