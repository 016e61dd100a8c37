namespace Melmeren;

public readonly partial record struct Rundstahlmasz
{
	/// <summary>The ASTM diameters in inches of <see cref="Standardzuordnungen" />.</summary>
	public static ReadOnlyArray<float> DmsrnAstm { get; } = new(Array.ConvertAll(Standardzuordnungen, RebarMapAstmToISO.AstmDmsrSelektor));

	/// <summary>Smallest and largest diameter in mm the programs accept at all.</summary>
	public static Grenzwerte<byte> DmsrGrenze { get; } = new(4, 57);

	/// <summary>A read-only copy of a diameter list.</summary>
	public static ReadOnlyArray<float> GetDmsrnAus(IReadOnlyList<float> quelle) => new(DmsrnKopierenAus(quelle));
}
