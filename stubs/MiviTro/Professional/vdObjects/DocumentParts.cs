// Stands in for the outside CAD component MiviTro: small document objects (filters, hatch and print settings, undo, counters).
using System.Drawing;
using MiviTro.Geometry;
using MiviTro.Professional.Constants;
using MiviTro.Professional.Dialogs;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdPrimaries;
using MiviTro.Render;
using MiviTro.Serialize;

namespace MiviTro.Professional.vdObjects
{
    /// <summary>Which figures a selection takes: by layer, type (class name), block and deleted state (-1 any, 0 not deleted, 1 deleted).</summary>
    public class vdFilterObject : vdObject
    {
        /// <summary>
        /// These are small document objects: a figure filter tested field by field, a push-and-pop
        /// flag stack, hatch, margin and scale values, and print settings that size the paper from
        /// a fixed millimetre table. PrintScaleToFit uses the print window, or else the union of
        /// the boxes of the layout's undeleted figures, and sets a scale of paper millimetres per
        /// drawing unit. Margins count as hundredths of an inch, so 100 on each side takes 50.8 mm
        /// off an A4 width of 210.
        /// </summary>
        public StringArray Layers { get; } = new StringArray();
        public StringArray Types { get; } = new StringArray();
        public StringArray LayOuts { get; } = new StringArray();
        public StringArray Blocks { get; } = new StringArray();
        public int Deleted { get; set; } = -1;

        public bool Matches(vdFigure f)
        {
            if (f == null) return false;
            if (Deleted == 0 && f.Deleted) return false;
            if (Deleted == 1 && !f.Deleted) return false;
            if (Layers.Count > 0 && (f.Layer == null || Layers.FindName(f.Layer.Name) < 0)) return false;
            if (Types.Count > 0 && !TypeMatches(f.GetType())) return false;
            if (Blocks.Count > 0 && (f is not vdInsert ins || ins.Block == null || Blocks.FindName(ins.Block.Name) < 0)) return false;
            return true;
        }

        bool TypeMatches(Type t) => Types.FindName(t.Name) >= 0;
    }

    /// <summary>A nesting counter (Push/Pop).</summary>
    public class vdFreezeCounter
    {
        readonly Stack<bool> mStack = new Stack<bool>();
        public void Push(bool value) => mStack.Push(value);
        public void Pop() { if (mStack.Count > 0) mStack.Pop(); }
        public bool IsFrozen => mStack.Count > 0 && mStack.Peek();
    }

    public class vdHatchProperties
    {
        public vdHatchProperties() { }
        public vdHatchProperties(VdConstFill mode) { FillMode = mode; }
        public vdHatchProperties(vdHatchProperties src)
        {
            FillMode = src.FillMode;
            FillColor = src.FillColor != null ? new vdColor(src.FillColor) : null;
            HatchPatternName = src.HatchPatternName;
        }
        public VdConstFill FillMode { get; set; } = VdConstFill.VdFillModeNone;
        public vdColor FillColor { get; set; } = new vdColor();
        public string HatchPatternName { get; set; } = "";
    }

    /// <summary>An image file used by image figures.</summary>
    public class vdImageDef : vdPrimary
    {
        public string FileName { get; set; } = "";
    }

    public struct MARGINS
    {
        public int Left, Top, Right, Bottom;
        public MARGINS(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
    }

    /// <summary>Print scale: Numerator paper millimetres for Denumerator drawing units (1:50 is 1 / 50).</summary>
    public class PrinterScale
    {
        public PrinterScale() { }
        public PrinterScale(double numerator, double denumerator) { Numerator = numerator; Denumerator = denumerator; }
        public double Numerator { get; set; } = 1;
        public double Denumerator { get; set; } = 1;
    }

    /// <summary>Print settings of a layout; printing to a device is not done by the stand-in.</summary>
    public class vdPrint
    {
        readonly vdDocument mDocument;
        readonly vdLayout mLayout;
        string mPaper = "A4", mPaperKey = "A4";

        public vdPrint() { }
        public vdPrint(vdDocument doc, vdLayout layout) { mDocument = doc; mLayout = layout; }
        public vdPrint(vdPrint src)
        {
            if (src == null) return;
            mDocument = src.mDocument; mLayout = src.mLayout; mPaper = src.mPaper; mPaperKey = src.mPaperKey;
            PrinterName = src.PrinterName; PrintScale = src.PrintScale == null ? null : new PrinterScale(src.PrintScale.Numerator, src.PrintScale.Denumerator);
            AutoUpdate = src.AutoUpdate; Resolution = src.Resolution; LandScape = src.LandScape;
            PrintWindow = src.PrintWindow == null ? null : new Box(src.PrintWindow); margins = src.margins; ColorPalette = src.ColorPalette;
        }

        public vdDocument Document => mDocument;
        public vdLayout Layout => mLayout;
        public string PrinterName { get; set; }
        public PrinterScale PrintScale { get; set; } = new PrinterScale();
        public bool AutoUpdate { get; set; }
        public int Resolution { get; set; } = 300;
        public bool LandScape { get; set; }
        public Box PrintWindow { get; set; }
        public MARGINS margins { get; set; }
        public vdRender.ColorDisplay ColorPalette { get; set; } = vdRender.ColorDisplay.TrueColor;

        public string GetPaper() => mPaper;

        /// <summary>The selected paper in hundredths of an inch, as the printing system gives it.</summary>
        public Rectangle paperSize
        {
            get
            {
                var (w, h) = PaperSizeMM();
                return new Rectangle(0, 0, (int)Math.Round(w / 0.254), (int)Math.Round(h / 0.254));
            }
        }

        /// <summary>Paper sizes in millimetres (portrait).</summary>
        internal static readonly Dictionary<string, (double w, double h)> Papers = new(StringComparer.OrdinalIgnoreCase)
        {
            ["A0"] = (841, 1189), ["A1"] = (594, 841), ["A2"] = (420, 594), ["A3"] = (297, 420), ["A4"] = (210, 297), ["A5"] = (148, 210),
            ["Letter"] = (215.9, 279.4), ["Legal"] = (215.9, 355.6), ["Tabloid"] = (279.4, 431.8),
        };

        public bool SelectPaper(string name)
        {
            if (string.IsNullOrEmpty(name)) return false;
            foreach (var k in Papers.Keys)
                if (name.Contains(k, StringComparison.OrdinalIgnoreCase)) { mPaper = name; mPaperKey = k; return true; }
            return false;
        }

        internal (double w, double h) PaperSizeMM()
        {
            (double w, double h) = Papers[mPaperKey];
            return LandScape ? (h, w) : (w, h);
        }

        Box DrawingBox()
        {
            var b = new Box();
            if (mLayout != null) foreach (vdFigure f in mLayout.Entities) if (f != null && !f.Deleted) b.AddBox(f.BoundingBox);
            return b;
        }

        /// <summary>Sets the print window to the whole drawing and the scale so that it fits the paper inside the margins.</summary>
        public void PrintScaleToFit()
        {
            var b = PrintWindow ?? DrawingBox();
            if (b.IsEmpty) return;
            PrintWindow ??= b;
            var (w, h) = PaperSizeMM();
            double pw = w - (margins.Left + margins.Right) / 100.0 * 25.4, ph = h - (margins.Top + margins.Bottom) / 100.0 * 25.4;
            if (pw <= 0 || ph <= 0 || b.Width <= 0 || b.Height <= 0) return;
            double s = Math.Min(pw / b.Width, ph / b.Height);
            PrintScale = new PrinterScale(s, 1);
        }

        public void CenterDrawingToPaper() { PrintWindow ??= DrawingBox(); }
        /// <summary>
        /// In this stub preview and printing do nothing: no dialog opens, the preview always
        /// reports false, no page goes to a printer, and Register has an empty body.
        /// </summary>
        public bool DialogPreview(vdPrintDlg.vdPrintInitialFlags flags) => false;
        public void PrintOut() { }
        public void Register() { }
    }

    public class vdToolTipDispProps
    {
        public Font FontStyle { get; set; } = SystemFonts.DefaultFont;
    }

    public class vdFileProperties
    {
        [Flags]
        public enum PDFExportPropertiesFlags
        {
            None = 0,
            UseImageCompression = 1,
            IncludeTextAsPolygons = 2,
            IncludeLayers = 4,
        }
        public PDFExportPropertiesFlags PDFExportProperties { get; set; }
    }
}
