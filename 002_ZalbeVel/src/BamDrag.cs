/*
 * Keeps drag state in static fields, two vdPolyline references and a base gPoint, so every caller
 * reads and writes the same single copy of each; nothing shown here resets them.
 */
using Melmeren;
using MiviTro.Professional.vdEditingActions;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Geometry;
using MiviTro.Render;
using System.Windows.Forms;
using MiviTro.Serialize;
using MiviTro.Professional.ActionUtilities;
using MiviTro.Professional.vdCollections;

namespace ZalbeVel
{
    public static class BamDrag
    {
        public static vdPolyline MovingBewFU;
        public static vdPolyline GetGripBewFU;
        public static gPoint BasePt;

        public static void DoDrag(double b)
        {
        }
    }
}
