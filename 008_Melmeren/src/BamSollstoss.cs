/*
 * Reads and writes the Sollstoss polylines of layers 1 to 4 in a binary stream, and flattens one
 * layer's polylines into line segments. Dateilesen is the entry point for reading. A marker value
 * of -999 sends it to DateiLiesVers10, which reads integer coordinates and no AutoGesetzt flag.
 * Every other value takes the layout that DateiSchreibe produces. Both readers replace each
 * layer's collection with a new Sollstoesse sized by the count read from the stream.
 */
using System.IO;
using static Melmeren.BamGlo;

namespace Melmeren;

/// <summary>
///     Entspricht <see cref="BamAchse" />, aber für die Stoßstreckenzüge.
/// </summary>
public sealed partial class BamSollstoss : Lagen<Sollstoesse>
{
    public BamSollstoss() : base(false)
    {
    }

    internal BamSollstoss(BinaryReader binReader, float kennerOrVersionAusDatei) : base(false)
    {
        Dateilesen(binReader, kennerOrVersionAusDatei);
    }

    /// <summary>
    /// Record order per layer, matching DateiSchreibe, is an Int32 count. Each Sollstoss then has
    /// two booleans (UebergreifungszeigerImGUZS, then AutoGesetzt), an Int16 node count, and its
    /// nodes via ReadYX_DBL. Any exception is logged and gives false, and layers already read keep
    /// their new content.
    /// </summary>
    internal bool Dateilesen(BinaryReader laufenderBr, float kennerOrVersionAusDatei)
    {
        try
        {
            if (kennerOrVersionAusDatei == -999)
            {
                return DateiLiesVers10(ref laufenderBr);
            }

            for (var i = 1; i < 5; ++i)
            {
                this[i] ??= new Sollstoesse();
                Sollstoesse sStoesse = this[i] = new Sollstoesse(laufenderBr.ReadInt32());
                for (int j = 0; j < sStoesse.Length; j++)
                {
                    sStoesse[j] = new Sollstoss
                    {
                        UebergreifungszeigerImGUZS = laufenderBr.ReadBoolean(),
                        AutoGesetzt = laufenderBr.ReadBoolean()
                    };
                    Sollstoss stoss = sStoesse[j];
                    // The Int16 count read here pairs with the short Knotenanzahl written by
                    // DateiSchreibe, and the array length then bounds the node loop.
                    stoss.Stossstreckenzug = new Punkt[laufenderBr.ReadInt16()];
                    for (int k = 0; k < stoss.Knotenanzahl; k++)
                    {
                        stoss.Stossstreckenzug[k] = BinaryWriterReader.ReadYX_DBL(laufenderBr);
                    }
                }
            }

            return true;
        }
        catch (System.Exception ex)
        {
            Einsatzmgr.SchreibeLog("F", nameof(BamSollstoss), nameof(Dateilesen), ex.Message);
            return false;
        }
    }

    /// <summary>
    /// Uses the same loop over layers 1 to 4, but each node is two Int32 values, and the first one
    /// read becomes the second Punkt constructor argument.
    /// </summary>
    public bool DateiLiesVers10(ref BinaryReader laufenderBinReader)
    {
        try
        {
            for (var i = 1; i < 5; ++i)
            {
                this[i] ??= new Sollstoesse();
                var anzahl = laufenderBinReader.ReadInt32();
                this[i] = new Sollstoesse(anzahl);
                for (var j = 0; j < anzahl; ++j)
                {
                    this[i][j] = new Sollstoss { UebergreifungszeigerImGUZS = laufenderBinReader.ReadBoolean() };
                    var capa = laufenderBinReader.ReadInt16();
                    this[i][j].Stossstreckenzug = new Punkt[capa];
                    for (var k = 0; k < this[i][j].Knotenanzahl; ++k)
                    {
                        var x = laufenderBinReader.ReadInt32();
                        this[i][j].Stossstreckenzug[k] = new Punkt(laufenderBinReader.ReadInt32(), x);
                    }
                }
            }

            return true;
        }
        catch (System.Exception ex)
        {
            Einsatzmgr.SchreibeLog("F", nameof(BamSollstoss), nameof(DateiLiesVers10), ex.Message);
            return false;
        }
    }

    /// <summary>
    /// A null layer is written as count 0, so reading it back yields an empty Sollstoesse rather
    /// than null. Knotenanzahl is a short, so Write emits the Int16 the reader expects.
    /// </summary>
    public bool DateiSchreibe(BinaryWriter laufenderBw)
    {
        try
        {
            for (var i = 1; i < 5; ++i)
            {
                Sollstoesse stoesse = this[i];

                if (stoesse is null)
                {
                    laufenderBw.Write(0);
                }
                else
                {
                    laufenderBw.Write(stoesse.Length);
                    for (int j = 0; j < stoesse.Length; j++)
                    {
                        Sollstoss stoss = stoesse[j];
                        laufenderBw.Write(stoss.UebergreifungszeigerImGUZS);
                        laufenderBw.Write(stoss.AutoGesetzt);
                        laufenderBw.Write(stoss.Knotenanzahl);
                        for (var k = 0; k < stoss.Stossstreckenzug.Length; ++k)
                        {
                            BinaryWriterReader.WriteYX_DBL(laufenderBw, stoss.Stossstreckenzug[k]);
                        }
                    }
                }
            }

            return true;
        }
        catch (System.Exception ex)
        {
            Einsatzmgr.SchreibeLog("F", nameof(BamSollstoss), nameof(DateiSchreibe), ex.Message);
            return false;
        }
    }

    /// <summary>
    /// Writes the segments of every Sollstoss of layer iLage back to back into streckenontainer and
    /// one Indexoffset per Sollstoss into positionenContainer. The line container needs at least
    /// Kantenanzahl(iLage) entries and the position container one per Sollstoss, otherwise Slice or
    /// the indexer throws.
    /// </summary>
    internal SpanKombi<Linie> Strecken(int iLage, System.Span<Linie> streckenontainer, System.Span<Indexoffset> positionenContainer)
    {
        Sollstoesse stosse = this[iLage];

        var abschnitte = 0;
        Index oporto = 0;
        foreach (Sollstoss stoss in stosse)
        {
            System.Span<Linie> normalstosszug = streckenontainer.Slice(oporto.Value, stoss.Kantenanzahl);
            // Each slice has exactly Kantenanzahl entries, so Sollstoss.Strecken fills it in place
            // instead of allocating, and the lines land in streckenontainer.
            stoss.Strecken(ref normalstosszug);
            // oporto is passed by ref to Indexoffset, the only place it can change, so the next
            // slice starts wherever that call leaves it.
            positionenContainer[abschnitte++] = new Indexoffset(ref oporto, stoss.Kantenanzahl);
        }

        return new SpanKombi<Linie>(streckenontainer, positionenContainer);
    }

    internal int Kantenanzahl(int iLage)
    {
        // This is the layer's total edge count, node count minus one summed over its Sollstoss.
        return this[iLage].Kantenanzahl();
    }

    public Index[] BFUmrissFamilien(int iLage)
    {
        return BFUmrissFamilien(iLage, this[iLage]);
    }
}
