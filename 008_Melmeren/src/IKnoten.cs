/*
 * Exposes a settable Punkt array, with static helpers returning the array or its length.
 */
namespace Melmeren;

public interface IKnoten
{
    Punkt[] Knoten { get; set; }
    #region LinqModule
    public static int KnotenanzahlFunc<T>(T e) where T : IKnoten => e.Knoten.Length;
    public static Punkt[] KnotenSelektor(IKnoten e) => e.Knoten;
    #endregion

}
