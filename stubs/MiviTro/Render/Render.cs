// Stands in for the outside CAD component MiviTro: the render (draws nothing; its matrices are identities), pen styles,
// render settings and the point-in-region test.
using System.Drawing;
using MiviTro.Geometry;
using MiviTro.Professional.vdObjects;
using MiviTro.WinMessages;

namespace MiviTro.Render
{
    public enum LineType
    {
        DPI_Solid = 0,
        DPI_Hidden = 1,
        DPI_Dot = 2,
    }

    public interface IHasDocument
    {
        vdDocumentProperties DocProperties { get; }
    }

    public class vdDocumentProperties
    {
        public OsnapTrackFlag OsnapTrack { get; set; }
        public double PolarTrackAngle { get; set; } = Math.PI / 2;
    }

    public class vdGdiPenStyle
    {
        public vdGdiPenStyle() { }
        public vdGdiPenStyle(Color color, int alpha, bool solid, int width) { Color = color; Alpha = alpha; Width = width; }
        public vdGdiPenStyle(Color color, LineType lineType, double width) { Color = color; LineType = lineType; Width = width; }
        public vdGdiPenStyle(vdRender render) { }

        public Color Color { get; set; }
        public int Alpha { get; set; } = 255;
        public LineType LineType { get; set; }
        public double Width { get; set; }

        public void SetLwWidth(int lineWeight, vdRender render) => Width = lineWeight;
    }

    public class vdRenderGlobalProperties
    {
        [Flags]
        public enum SelectionPreviewFlags
        {
            NOTHING = 0,
            SHOW = 1,
            ByAll = 2,
            ByCrossWindow = 4,
        }

        public bool ShowHatches { get; set; } = true;
        public bool EnableMiddleGripForPolylines { get; set; }
        public Color CursorAxisColor { get; set; } = Color.White;
        public Color CursorPickColor { get; set; } = Color.White;
        public Color GripColor { get; set; } = Color.Blue;
        public byte GripSize { get; set; } = 8;
        public int PickSize { get; set; } = 4;
        public SelectionPreviewFlags SelectionPreview { get; set; }
        public int CrossSize { get; set; } = 5;
        public bool IgnoreHatchOsnaps { get; set; }
        public Color RubberBandColor { get; set; } = Color.Gray;
        public Color OsnapColor { get; set; } = Color.Yellow;
        public double OsnapSizeScaled => 10;
        public double PickSizeScaled => PickSize;
    }

    /// <summary>The drawing target. Drawing calls do nothing; matrices are identities and a pixel is one drawing unit.</summary>
    public class vdRender
    {
        public enum ColorDisplay
        {
            TrueColor = 0,
            BlackAndWhite = 1,
            GrayScale = 2,
        }
        public enum DisplayMode
        {
            Screen = 0,
            Bitmap = 1,
            Print = 2,
        }
        public enum DrawStatus
        {
            Successed = 0,
            Failed = 1,
            Break = 2,
        }

        readonly Stack<Matrix> mMatrices = new Stack<Matrix>();
        readonly Stack<vdGdiPenStyle> mPens = new Stack<vdGdiPenStyle>();

        public vdRender() { }
        public vdRender(vdDocument doc) { GlobalProperties = doc?.GlobalRenderProperties ?? new vdRenderGlobalProperties(); }

        public vdRenderGlobalProperties GlobalProperties { get; set; } = new vdRenderGlobalProperties();
        public DisplayMode Display { get; set; }
        public MessageManager.BreakMessageMethod BreakOnMessage { get; set; }
        public DrawStatus StatusDraw { get; set; }
        public double PixelSize { get; set; } = 1.0;
        public Matrix CurrentMatrix => mMatrices.Count > 0 ? mMatrices.Peek() : new Matrix();
        public Matrix World2Pixelmatrix => new Matrix();
        public Matrix View2Worldmatrix => new Matrix();
        public Matrix View2PixelMatrix => new Matrix();

        public void Clear(Color c) { }
        public bool IsMessageQueEmpty() => true;
        public Color GetVisibleColor(Color c) => c;

        public void PushMatrix(Matrix m) => mMatrices.Push(m * CurrentMatrix);
        public void PushToViewMatrix() => mMatrices.Push(new Matrix());
        public void PopMatrix() { if (mMatrices.Count > 0) mMatrices.Pop(); }
        public void PushPenstyle(vdGdiPenStyle pen) => mPens.Push(pen);
        public void PopPenstyle() { if (mPens.Count > 0) mPens.Pop(); }

        public void DrawLine(object figure, gPoint p1, gPoint p2) { }
        public void DrawLine(object figure, gPoint p1, gPoint p2, int segmentIndex) { }
        public void DrawArc(object figure, gPoint center, double startAngle, double endAngle, double radius) { }
        public void DrawBoundBox(object figure, Box box) { }
        public void DrawInfinityLine(object figure, gPoint p, Vector dir, bool bothWays) { }
    }

    /// <summary>A closed region given by its outline points.</summary>
    public class Region : IDisposable
    {
        readonly gPoint[] mPoints;
        public Region(gPoints outline) { mPoints = outline?.ToArray() ?? Array.Empty<gPoint>(); }
        public bool IsPointInside(gPoint p) => mPoints.Length > 2 && CurveMath.PointInPolygon(mPoints, p);
        public void Dispose() { }
    }
}

namespace MiviTro.WinMessages
{
    public class MessageManager
    {
        public enum BreakMessageMethod
        {
            None = 0,
            Mouse = 1,
            Keyboard = 2,
            All = 3,
        }

        public struct MSG
        {
            public IntPtr hwnd;
            public int message;
            public int wParam;
            public nint lParam;
        }

        public static void TranslateMessage(ref MSG msg) { }
        public static void DispatchMessage(ref MSG msg) { }
    }
}

namespace RenderFormats
{
    public class PdfRender : IDisposable
    {
        public PdfRender() { }
        public PdfRender(bool embedFonts, bool compress) { }
        public void Dispose() { }
    }
}
