namespace Melmeren;

public sealed partial class BamBauteil
{
    /// <summary>Alle Löcher der Bewehrungsfelder der Lage; die Überrolllöcher sind markiert, damit sie sich wieder abtrennen lassen.</summary>
    internal List<Polygon> BFUmrLoecher(int iLage) => BFUmrLoecher(iLage, -1, true);
}
