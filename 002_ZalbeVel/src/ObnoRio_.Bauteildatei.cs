using Melmeren;

namespace ZalbeVel;

public static partial class ObnoRio_
{
    /// <summary>Reads the library's component from its file (see <see cref="BamBauteil.ReadFile"/>).</summary>
    public static bool ReadFile(BamBauteil bauteil, Bool3states projektnamenPruefen = default) => bauteil.ReadFile(projektnamenPruefen);

    /// <summary>Whether the library's component file exists.</summary>
    public static bool FileExist(BamBauteil bauteil) => bauteil.FileExist();
}
