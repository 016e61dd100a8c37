using System.Windows.Forms;

namespace ZalbeVel;

/// <summary>Shows the wait cursor for the life of a using block and puts the former cursor back when disposed.</summary>
internal sealed class WaitCursor : IDisposable
{
    private readonly Cursor vorher = Cursor.Current;

    public WaitCursor() => Cursor.Current = Cursors.WaitCursor;

    public void Dispose() => Cursor.Current = vorher;
}
