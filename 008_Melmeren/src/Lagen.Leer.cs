namespace Melmeren;

public partial class Lagen<T>
{
    /// <summary>Legt die fünf Stellen an: mit <paramref name="mitInstanzen"/> je eine neue Instanz, sonst leer (default).</summary>
    public Lagen(bool mitInstanzen) => Container5 = mitInstanzen ? [new T(), new T(), new T(), new T(), new T()] : new T[5];
}
