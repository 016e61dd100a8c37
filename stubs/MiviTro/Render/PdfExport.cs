// Stands in for the outside CAD component MiviTro: PDF export of print windows (vector output through PDFsharp).
using MiviTro.Geometry;
using MiviTro.Professional.Constants;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace RenderFormats
{
    public static class PrinterRender
    {
        /// <summary>One PDF page per print window: paper size, orientation, window and scale as set on the vdPrint.</summary>
        public static bool ExportMultiPagePDF(PdfRender render, vdDocument doc, vdPrint[] pages, string path)
        {
            if (doc == null || pages == null || pages.Length == 0 || string.IsNullOrEmpty(path)) return false;
            FileFonts.Install();
            using var pdf = new PdfDocument();
            foreach (var pr in pages)
            {
                if (pr == null) continue;
                var page = pdf.AddPage();
                var (w, h) = pr.PaperSizeMM();
                page.Width = XUnit.FromMillimeter(w);
                page.Height = XUnit.FromMillimeter(h);
                using var gfx = XGraphics.FromPdfPage(page);
                new PageWriter(doc, pr, gfx, w, h).Write(pr.Layout ?? doc.ActiveLayOut);
            }
            if (pdf.PageCount == 0) return false;
            try { pdf.Save(path); }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException) { return false; }
            return true;
        }

        sealed class PageWriter
        {
            const double PtPerMM = 72 / 25.4;
            readonly vdDocument mDoc;
            readonly XGraphics mGfx;
            readonly double mScale, mOffX, mOffY, mMidX, mMidY, mPageH;

            public PageWriter(vdDocument doc, vdPrint pr, XGraphics gfx, double pageW, double pageH)
            {
                mDoc = doc; mGfx = gfx; mPageH = pageH;
                var layout = pr.Layout ?? doc.ActiveLayOut;
                Box win = pr.PrintWindow;
                if (win == null || win.IsEmpty)
                {
                    win = new Box();
                    foreach (vdFigure f in layout.Entities) if (f != null && !f.Deleted) win.AddBox(f.BoundingBox);
                }
                var mg = pr.margins;
                double l = mg.Left * 0.254, r = mg.Right * 0.254, t = mg.Top * 0.254, b = mg.Bottom * 0.254;
                double pw = pageW - l - r, ph = pageH - t - b;
                double s = pr.PrintScale != null && pr.PrintScale.Denumerator != 0 ? pr.PrintScale.Numerator / pr.PrintScale.Denumerator : 0;
                if (s <= 0 && win.Width > 0 && win.Height > 0) s = Math.Min(pw / win.Width, ph / win.Height);
                mScale = s > 0 ? s : 1;
                mMidX = win.IsEmpty ? 0 : (win.Left + win.Right) / 2;
                mMidY = win.IsEmpty ? 0 : (win.Bottom + win.Top) / 2;
                mOffX = l + pw / 2;
                mOffY = b + ph / 2;
            }

            XPoint P(gPoint p) => new XPoint(((p.x - mMidX) * mScale + mOffX) * PtPerMM, (mPageH - ((p.y - mMidY) * mScale + mOffY)) * PtPerMM);

            public void Write(vdLayout layout)
            {
                foreach (vdFigure f in layout.Entities) Draw(f, new Matrix(), null);
            }

            XColor Color(vdFigure f, vdFigure owner)
            {
                vdColor c = f.PenColor;
                if (c == null || c.ByLayer) c = f.Layer?.PenColor;
                else if (c.ByBlock && owner != null) return Color(owner, null);
                if (c == null) return XColors.Black;
                var sc = c.SystemColor;
                if (sc.R > 240 && sc.G > 240 && sc.B > 240) return XColors.Black;
                return XColor.FromArgb(sc.R, sc.G, sc.B);
            }

            double Width(vdFigure f)
            {
                var lw = f.LineWeight;
                if (lw == VdConstLineWeight.LW_BYLAYER && f.Layer != null) lw = f.Layer.LineWeight;
                double mm = (int)lw >= 0 ? (int)lw / 100.0 : 0.25;
                return Math.Max(mm * PtPerMM, 0.1);
            }

            void Draw(vdFigure f, Matrix m, vdFigure owner)
            {
                if (f == null || f.Deleted || f.visibility != vdFigure.VisibilityEnum.Visible) return;
                if (f.Layer != null && (!f.Layer.On || f.Layer.Frozen)) return;
                switch (f)
                {
                    case vdInsert ins:
                        if (ins.Block == null) return;
                        var im = ins.InsertMatrix() * m;
                        foreach (vdFigure e in ins.Block.Entities) Draw(e, im, ins);
                        return;
                    case vdText t:
                        Text(t.TextString, t.InsertionPoint, t.Height, t.Rotation, t.HorJustify, t.VerJustify, m, Color(f, owner));
                        return;
                    case vdMText mt:
                        {
                            var lines = (mt.TextString ?? "").Replace("\\P", "\n").Split('\n');
                            for (int i = 0; i < lines.Length; i++)
                                Text(lines[i], mt.InsertionPoint.Polar(mt.Rotation - Math.PI / 2, mt.Height * (1 + i * mt.LineSpacing)), mt.Height, mt.Rotation,
                                     mt.HorJustify, VdConstVerJust.vdAlignBaseLine, m, Color(f, owner));
                            return;
                        }
                }
                var segs = f.GetSegments();
                if (segs.Count == 0)
                {
                    var parts = f.Explode();
                    if (parts != null) foreach (vdFigure e in parts) if (e != null && e.GetType() != f.GetType()) Draw(e, m, owner);
                    return;
                }
                var pts = CurveMath.Sample(segs, 64).Select(p => P(m.Transform(p))).ToArray();
                if (pts.Length < 2) return;
                var hp = f.HatchProperties;
                if (hp != null && f.IsClosedOutline && mDoc.GlobalRenderProperties.ShowHatches
                    && (hp.FillMode == VdConstFill.VdFillModeSolid))
                {
                    var fc = hp.FillColor == null || hp.FillColor.ByLayer ? Color(f, owner) : XColor.FromArgb(hp.FillColor.Red, hp.FillColor.Green, hp.FillColor.Blue);
                    mGfx.DrawPolygon(new XSolidBrush(fc), pts, XFillMode.Winding);
                }
                var pen = new XPen(Color(f, owner), Width(f)) { LineCap = XLineCap.Round, LineJoin = XLineJoin.Round };
                mGfx.DrawLines(pen, pts);
            }

            void Text(string s, gPoint ins, double height, double rotation, VdConstHorJust hj, VdConstVerJust vj, Matrix m, XColor color)
            {
                if (string.IsNullOrEmpty(s) || FileFonts.Schnitt == null) return;
                gPoint p = m.Transform(ins);
                gPoint dir = m.Transform(ins.Polar(rotation, 1));
                double hh = height * m.ScaleXY() * mScale * PtPerMM;
                if (hh <= 0.5) return;
                var font = new XFont(FileFonts.Schnitt, hh / 0.72, new XPdfFontOptions(PdfFontEncoding.Unicode));
                var xp = P(p);
                var xd = P(dir);
                double ang = Math.Atan2(xd.Y - xp.Y, xd.X - xp.X) * 180 / Math.PI;
                var fmt = new XStringFormat
                {
                    Alignment = hj switch { VdConstHorJust.vdAlignCenter or VdConstHorJust.vdAlignMiddle => XStringAlignment.Center, VdConstHorJust.vdAlignRight => XStringAlignment.Far, _ => XStringAlignment.Near },
                    LineAlignment = vj switch { VdConstVerJust.vdAlignTop => XLineAlignment.Near, VdConstVerJust.vdAlignMiddle => XLineAlignment.Center, VdConstVerJust.vdAlignBottom => XLineAlignment.Far, _ => XLineAlignment.BaseLine },
                };
                var state = mGfx.Save();
                mGfx.RotateAtTransform(ang, xp);
                mGfx.DrawString(s, font, new XSolidBrush(color), xp, fmt);
                mGfx.Restore(state);
            }
        }
    }

    /// <summary>
    /// A sans-serif font file (from the Windows fonts folder or, under Wine, the host's fonts), read once and
    /// handed straight to PDFsharp, which embeds it; PDFsharp's process-wide font resolver is left to the
    /// other parts that set one.
    /// </summary>
    internal static class FileFonts
    {
        static bool sInstalled;
        internal static XGlyphTypeface Schnitt { get; private set; }

        internal static void Install()
        {
            if (sInstalled) return;
            sInstalled = true;
            var dirs = new[] { Environment.GetFolderPath(Environment.SpecialFolder.Fonts), @"Z:\usr\share\fonts\truetype", "/usr/share/fonts/truetype" };
            string[] names = { "arial.ttf", "LiberationSans-Regular.ttf", "DejaVuSans.ttf", "tahoma.ttf", "segoeui.ttf" };
            foreach (var d in dirs.Where(Directory.Exists))
            {
                foreach (var n in names)
                {
                    var f = Directory.EnumerateFiles(d, n, SearchOption.AllDirectories).FirstOrDefault();
                    if (f != null) { Schnitt = new XGlyphTypeface(XFontSource.GetOrCreateFrom(File.ReadAllBytes(f))); return; }
                }
            }
        }
    }
}
