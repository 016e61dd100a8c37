using MiviTro.Professional.vdPrimaries;

namespace ZalbeVel;

public partial class VDDlg
{
    /// <summary>
    /// Leaves the duplicate block copies on the MELMEREN_ layers (see <see cref="IsDuplicateLayerEntity"/>) out of picking and
    /// selection: they are drawn only to show the hatches of their original.
    /// </summary>
    private void doc_OnFilterFigure(object sender, vdFigure figure, ref bool cancel)
    {
        if (figure != null && IsDuplicateLayerEntity(figure))
            cancel = true;
    }
}
