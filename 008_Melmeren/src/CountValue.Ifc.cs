namespace Melmeren;

public readonly partial record struct CountValue<T> where T : System.Numerics.IBinaryInteger<T>
{
    /// <summary>Eine Anzahl als Zählwert.</summary>
    public static implicit operator CountValue<T>(Anzahl<T> anzahl) => new(anzahl.Wert, default(Nichts));
}
