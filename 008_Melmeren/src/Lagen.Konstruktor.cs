namespace Melmeren;

public partial class Lagen<T>
{
    /// <summary>Five empty (default) places.</summary>
    public Lagen() : this(false) { }
}
