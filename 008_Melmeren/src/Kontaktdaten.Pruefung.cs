using Microsoft.CodeAnalysis;

namespace Melmeren;

public partial class Kontaktdaten
{
	/// <summary>Prüfung für irgendeinen Namensindex; <paramref name="verbrecher"/> ist die erste fehlerhafte Komponente (ungültig, wenn ok).</summary>
	public bool MindestAnforderungenOK(out Index verbrecher) => MindestAnforderungenOK(out verbrecher, default(Optional<BinaryNumSys>));
}
