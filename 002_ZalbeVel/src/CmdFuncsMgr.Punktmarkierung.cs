using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;

namespace ZalbeVel;

internal partial class CmdFuncsMgr
{
    /// <summary>
    /// Markiert die Knoten der gewählten Polylinien mit Kreis und Kreuz. Die Markierungen sind
    /// Hilfskonstruktionen: sie werden beim nächsten Zeichnen ausgegeben und gehören nicht zur Zeichnung.
    /// </summary>
    private static bool ShowPoints(vdDocument doc)
    {
        foreach (vdFigure figur in doc.EntitysSelection())
        {
            if (figur is vdPolyline polylinie)
                polylinie.ShowPoints();
        }
        doc.Redraw(true);
        return true;
    }

    /// <summary>Nimmt die Knotenmarkierungen weg: Hilfskonstruktionen überstehen nur einen Zeichenvorgang.</summary>
    private static bool HidePoints(vdDocument doc)
    {
        doc.Redraw(true);
        return true;
    }
}
