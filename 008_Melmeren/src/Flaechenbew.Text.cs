using System.Globalization;

namespace Melmeren;

public partial class Flaechenbew
{
    /// <summary>
    /// "<paramref name="praefix"/>Durchmesser<paramref name="trenner"/>Abstand" mit Zahlen in englischer Schreibweise, z. B. "12/150".
    /// </summary>
    public string ToStringEN(string praefix, char trenner = VernuenftigesDmsr_AbstandTrennzeichen)
        => praefix + ToSpanEN(Dmsr.ToString(CultureInfo.InvariantCulture), trenner, new char[55]).ToString();
}
