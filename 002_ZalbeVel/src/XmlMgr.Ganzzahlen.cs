using System.Numerics;
using System.Xml;
using Melmeren;

namespace ZalbeVel;

public static partial class XmlMgr
{
    /// <summary>
    /// Integer counterpart of <see cref="ReadAttributezahl{T}"/>: a missing node or attribute, or a
    /// value that is not an integer, yields <paramref name="defaultreturn"/>.
    /// </summary>
    public static T ReadAttributenummer<T>(this XmlNode? nod, string attname, T defaultreturn = default)
    where T : IBinaryInteger<T>
        => Melmeren.Zahlen_.TryParseGanzzahl(nod?.GetAttributwert(attname), out T zahl) ? zahl : defaultreturn;

    /// <summary>Value of the indexed attribute prefix+index as a number; a missing or unparsable one gives NaN.</summary>
    public static T WertIndiziertesAttributs<T>(this XmlNode nod, [System.Diagnostics.CodeAnalysis.ConstantExpected] string attributnamenspraefix, int index)
    where T : IFloatingPoint<T>
        => Melmeren.Zahlen_.TryParse(nod.WertIndiziertesAttributs(attributnamenspraefix, (Melmeren.Index)index), out T wert) ? wert : T.CreateChecked(double.NaN);
}
