using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Melmeren;

/// <summary>
/// Eine Möglichkeit, die Instanzen im folgenden modernisierten Stil zu belassen:<br/>
/// <term>-<u> Man ist genötigt diesen Vorsatz unbedingt mitzubenutzen:</u> <emph> <see cref="SpanInstanz{T}"/>-Intanzname.Span</emph></term>
/// </summary>
[StructLayout(LayoutKind.Auto)]
public readonly ref struct SpanInstanz<T>
{
    /// <summary>
    /// Only the constructor sets this; a default instance holds an empty span.
    /// </summary>
    public readonly System.Span<T> Span;

    public bool Instanziiert { get; init; }

    #region Konstruktoren

    public SpanInstanz()
    {
        Span = null;
        // Every constructed instance reports true here, while default(SpanInstanz) reports false,
        // so the flag tells an explicitly built empty wrapper from an unset one.
        Instanziiert = true;
    }

    public SpanInstanz(System.Span<T> span) : this()
    {
        Span = span;
    }
    #endregion

    #region Indexer

    /// <summary>
    /// Bounds are checked by the span, so an out-of-range index throws IndexOutOfRangeException.
    /// </summary>
    public T this[int index]
    {
        get => Span[index];
        set => Span[index] = value;
    }

    #endregion

    #region Eigenschaften

    /// <inheritdoc cref="System.Span{T}.Length"/>
    /// <remarks>Gleich <see langword="0"/>, wenn <see cref="Span"/> auch <see langword="null"/> ist.</remarks>
    public int Length => Span.Length;

    #endregion

    #region Operatoren

    /// <summary>
    /// Übernimmt den <see cref="System.Span{T}"/> dieser Instanz als <see cref="ROSpanInstanz{T}"/>.
    /// </summary>
    public static implicit operator ROSpanInstanz<T>(SpanInstanz<T> instanz) => new(instanz.Span);
    #endregion
}
