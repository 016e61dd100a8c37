using System.Runtime.InteropServices;

namespace Melmeren;

/// <summary>
/// Eine Möglichkeit, die Instanzen im folgenden modernisierten Stil zu belassen:<br/>
/// <term>-<u> Man ist genötigt diesen Vorsatz unbedingt mitzubenutzen:</u> <em> <see cref="ROSpanInstanz{T}"/>-Intanzname.Span</em></term>
/// </summary>
[StructLayout(LayoutKind.Auto)]
public readonly ref struct ROSpanInstanz<T>
{
    public readonly System.ReadOnlySpan<T> Span;

    public bool Instanziiert  { get; init; }

    #region Konstruktoren

    public ROSpanInstanz()
    {
        // Assigning null gives an empty span with Length 0.
        Span = null;
        // Only default(ROSpanInstanz) leaves this false; every constructor sets it through this().
        Instanziiert = true;
    }

    public ROSpanInstanz(System.ReadOnlySpan<T> span) : this()
    {
        Span = span;
    }
    #endregion

    #region Indexer

    /// <summary>
    /// Read-only access; range checks come from the underlying span.
    /// </summary>
    public T this[int index] => Span[index];

    #endregion

    #region Eigenschaften

    /// <inheritdoc cref="System.Span{T}.Length"/>
    /// <remarks>Gleich <see langword="0"/>, wenn <see cref="Span"/> auch <see langword="null"/> ist.</remarks>
    public int Length => Span.Length;
    #endregion
}
