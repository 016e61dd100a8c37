namespace Melmeren;

public partial class Trapez
{
    /// <summary>
    /// Kehrt die Querachse um (Quer → −Quer, Min und Max getauscht); mit <paramref name="inklinationMitwechseln"/> zeigt auch
    /// <see cref="QuerrichtungsInklination"/> danach in die Gegenrichtung (<see cref="InklinationBeimUrsprungsseiteWechseln"/>),
    /// so dass die Stäbe im GKS an ihrem Ort bleiben.
    /// </summary>
    internal void QuerUrsprungsseiteWechseln(bool inklinationMitwechseln)
    {
        QuerUrsprungsseiteWechseln(0d);
        if (inklinationMitwechseln) QuerrichtungsInklination = InklinationBeimUrsprungsseiteWechseln();
    }
}
