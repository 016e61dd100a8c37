/*
 * Provides shared drawing colours and solid fills: fixed colour indices, white, black, gray, a
 * colour set by the foreground index, the four logo colours with matching fills, and a spruce wood
 * colour with its fill. The fill properties are built from the colour properties, so they rely on
 * static initialization running in declaration order.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using Melmeren;

using MiviTro.Professional.Constants;
using MiviTro.Professional.vdObjects;

using static Melmeren.ErweiterungenBCL;

using SharedVDraw;

namespace ZalbeVel
{
    public static class vdColorMgr
    {
        /// <summary>
        /// Index values for vdColor.ColorIndex; IndexForeground is the one used by
        /// Schwarzweissproxy below.
        /// </summary>
        [Ermittlung("Siehe ByColorIndex")]
        public const byte IndexRed = 0;
        [Ermittlung("Siehe ByColorIndex")]
        public const byte IndexYellow = 1;
        [Ermittlung("Siehe ByColorIndex")]
        public const byte IndexGreen = 2;
        [Ermittlung("Siehe ByColorIndex")]
        public const byte IndexCyan = 3;
        [Ermittlung("Siehe ByColorIndex")]
        public const byte IndexBlue = 4;
        [Ermittlung("Siehe ByColorIndex")]
        public const byte IndexMagenta = 5;
        [Ermittlung("Siehe ByColorIndex")]
        public const byte IndexForeground = 6;


        /// <summary>
        /// Static instances, so every caller receives the same object.
        /// </summary>
        public static vdColor Weiss { get; } = new vdColor(Color.White);
        public static vdColor Schwarz { get; } = new vdColor(Color.Black);
        public static vdColor Grau { get; } = new vdColor(Color.Gray);
        /// <summary>
        /// Defined by colour index instead of an RGB value, so the shown colour follows whatever
        /// that index stands for.
        /// </summary>
        public static vdColor Schwarzweissproxy { get; } = new vdColor { ColorIndex = IndexForeground };
        /// <summary>
        /// Item1 = weiss
        /// Item2=cyan
        /// Item3 = purpur
        /// Item4=schwarz
        /// </summary>
        internal static (vdColor, vdColor, vdColor, vdColor) bLogo_UntenNachOben { get; } = new(
            ((Color)ErweiterungenBCL.Identity<ITuple>(Melmeren.BamFarben.bLogo_UntenNachOben, out var logofarben)[0]).TOvdColor(),
            ((Color)logofarben[1]).TOvdColor(),
            ((Color)logofarben[2]).TOvdColor(),
            ((Color)logofarben[3]).TOvdColor()
            );

        /// <summary>
        /// Item1 = weiss
        /// Item2=cyan
        /// Item3 = purpur
        /// Item4=schwarz
        /// </summary>
        public static (vdHatchProperties, vdHatchProperties, vdHatchProperties, vdHatchProperties) bLogo_UntenNachOben_Fuellung { get; } = new(
            new(VdConstFill.VdFillSolid) { FillColor = bLogo_UntenNachOben.Item1 },
            new(VdConstFill.VdFillSolid) { FillColor = bLogo_UntenNachOben.Item2 },
            new(VdConstFill.VdFillSolid) { FillColor = bLogo_UntenNachOben.Item3 },
            new(VdConstFill.VdFillSolid) { FillColor = bLogo_UntenNachOben.Item4 }
            );

        /// <summary>
        /// The fill field below reads this property during static initialization, so it must stay
        /// declared above that field.
        /// </summary>
        internal static vdColor KonstruktionsholzFichte { get; } = new vdColor(Color.FromArgb(0xE3, 0xB5, 0x81)); // ASBP = 227 181 129
        /// <summary>
        /// If this field were declared before KonstruktionsholzFichte, static initialization would
        /// read that property before it is set, and the fill would get no colour.
        /// </summary>
        internal static vdHatchProperties KonstruktionsholzFichteFuellung = new vdHatchProperties(VdConstFill.VdFillSolid) { FillColor = KonstruktionsholzFichte };
    }
}
