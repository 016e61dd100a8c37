namespace Melmeren;

public readonly partial record struct Rundstahlmasz
{
	/// <summary>The ISO bar used for an ASTM diameter in inches; a metric diameter is kept as it is.</summary>
	public Rundstahlmasz MetrischEquiv() => BarDiameterIsInInch(Dmsr) ? new(FindMetricEquivOf(Dmsr)) : this;
}
