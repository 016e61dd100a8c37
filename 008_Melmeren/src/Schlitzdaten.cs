/*
 * Bundles one hole's slit access point with the owner outline's index; the access point is stored
 * as a point plus its position in the owner outline's point order. ManageLochloesungspuffer fills
 * these entries and sorts them with XComparison or YComparison, which compare only the access
 * point's X or Y coordinate.
 */
namespace Melmeren;

/// <summary> <para>Index ist der Index des Schlitzpunkts am Besitzerumriss.<b>Index</b>: Position in der Punkt-Reihenfolge des Besitzerumrisses.<b>Besitzerumriss</b>: Außenumriss oder Loch:</para> </summary>
[Anwendungskontext("Index ist der Index des Schlitzpunkts am Besitzerumriss. Index: Position in der Punkt-Reihenfolge des Besitzerumrisses. Besitzerumriss: Außenumriss oder Loch:")]
internal readonly record struct Schlitzdaten
{
    public readonly Punkt_Index Zugang;
    public readonly Index Besitzerumriss;


    public Schlitzdaten(int besitzerumrissIndex, in Punkt punkt, Index punktindex)
    {
        Zugang = new(in punkt, (int)punktindex);
        Besitzerumriss = (Index)besitzerumrissIndex;
    }
    public Schlitzdaten(in Punkt_Index zugangsstelle, int besitzerumrissIndex)
    {
        Zugang = zugangsstelle;
        Besitzerumriss = (Index)besitzerumrissIndex;
    }



    /// <summary>
    /// Returns the position stored with the access point, not the owner outline index.
    /// </summary>
    public int IndexAmBesitzerumriss() => Zugang.Index;

    public static int XComparison(Schlitzdaten a, Schlitzdaten b) => a.Zugang.P.X.CompareTo(b.Zugang.P.X);
    public static int YComparison(Schlitzdaten a, Schlitzdaten b) => a.Zugang.P.Y.CompareTo(b.Zugang.P.Y);
}
