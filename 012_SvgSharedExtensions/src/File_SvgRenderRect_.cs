/*
 * Builds an SVG document from drawing calls given in a user coordinate system whose Y axis points
 * up: Xform maps each point through LeftX/TopY and HScale/VScale before lines, four-corner paths
 * and text are created. Shapes take the current stroke, fill and width fields; SetColors and the
 * other setters change these, and the new values stay in effect for later calls. Text placement
 * and text frames are measured with GDI+ on a small off-screen Graphics using dummyFont, so
 * SetFont must run before TextV2 or TextBox. InitandActivate stores the instance as
 * SvgSharedExtensions.RI. AddChildren merges the elements of another SVG stream with an offset, a
 * scale and an ID prefix.
 */
using Melmeren;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Svg;
using Svg.Pathing;
using Svg.Transforms;

namespace SvgSharedExtensions
{
    public class SvgRenderRect : SvgDocument
    {
        /// <summary>
        /// Cached face and size of the last SetFont call; the size starts at -1 so the first
        /// SetFont call is never skipped as a repeat.
        /// </summary>
        private string fontfaceC = "";
        private float fontsizeC = -1f;
        /// <summary>
        /// Multipliers applied by Xform; SetScales warns on a zero HScale but still stores it.
        /// </summary>
        public float HScale;
        public float VScale;
        /// <summary>
        /// Origin used by Xform: LeftX is added to X, and Y is subtracted from TopY.
        /// </summary>
        public float LeftX;
        public float TopY;
        public MProgUtils.FontInfo finfo;
        /// <summary>
        /// Stays null until SetFont runs; TextBox and TextV2 then return early with a message box.
        /// </summary>
        public Font dummyFont; //zur Ausmessung
        public Image dummyImg;
        /// <summary>
        /// Off-screen Graphics with PageUnit Point, used only for MeasureString.
        /// </summary>
        public Graphics dummyG;
        //Das sind lediglich temporär gesetzte Standardwerte, die durch StartUp_GDIGraphicsbox oder die Property Liste gesetzt werden.
        //mit den entsprechenden Property Set Methoden werden diese auf das Enum SvgPaintServer umgesetzt
        public SvgPaintServer strokeclr;
        public SvgPaintServer fillclr;
        /// <summary>
        /// Applied to lines and to elements added with setprops; TextV2 overwrites it with 0.01.
        /// </summary>
        public float strokewidth;
        /// <summary>
        /// Returns -1 until SetFont has run.
        /// </summary>
        public float FontSize() => fontsizeC;
        public void Activate()
        {
            SvgSharedExtensions.RI = this;
        }

        /// <summary>
        /// When false, Add, Line and TextV2 still build and return the element but do not attach
        /// it; AddChildren ignores this flag.
        /// </summary>
        public bool AddToChilds = true;
        /// <summary>
        /// Sizes the document like the PictureBox and sets TopY to its height, so user Y = 0 lands
        /// on the bottom edge.
        /// </summary>
        public SvgRenderRect(PictureBox pb) //SvgRenderRect
        {
            Constru();
            Width = pb.Width;
            Height = pb.Height;
            InitandActivate(1, 1, 0, Height, "Arial", 15);
        }
        public SvgRenderRect(bool isnull = false)
        {
            Constru(isnull);
        }
        /// <summary>
        /// Creates the 10x10 measuring bitmap and its Graphics, sets default black stroke, white
        /// fill, width 0.02 and scales of 1. A font is set here only when isnull is true; otherwise
        /// SetFont or InitandActivate must follow.
        /// </summary>
        public void Constru(bool isnull = false)
        {
            dummyImg = new Bitmap(10, 10);
            dummyG = Graphics.FromImage(dummyImg);
            dummyG.PageUnit = GraphicsUnit.Point;
            strokeclr = new SvgColourServer(System.Drawing.Color.Black);
            fillclr = new SvgColourServer(System.Drawing.Color.White);
            strokewidth = 0.02f;
            HScale = 1f;
            VScale = 1f;
            if (isnull) /// im Editor wird die Klasse über den Designer initialisiert, aber strg nicht gesetzt.
            {  /// .Net bietet keine Möglichkeit einen voreingestellten Parameter im Konstruktor zu definieren, der im Designer wieder verwendet wird.
                SetFont("Arial", 2.82f);
            }
        }

        /// <summary>
        /// With setprops the element receives the current stroke, fill and width; otherwise its own
        /// paint values are kept.
        /// </summary>
        public SvgElement Add(SvgElement ele, bool setprops = false)
        {
            if (setprops)
            {
                ele.Stroke = strokeclr;
                ele.Fill = fillclr;
                ele.StrokeWidth = strokewidth;
            }
            if (AddToChilds)
                Children.Add(ele);
            return ele;
        }
        public SvgLine Line(double spX, double spY, double epX, double epY, bool xform = true)
        {
            PointF sp = new PointF((float)spX, (float)spY);
            PointF ep = new PointF((float)epX, (float)epY);
            return Line(sp, ep, xform);
        }
        /// <summary>
        /// sp and ep are value copies, so Xform changes only these locals and not the caller's
        /// points. The line gets stroke and width but no fill.
        /// </summary>
        public SvgLine Line(PointF sp, PointF ep, bool xform = true)
        {
            var g = new SvgLine();
            if (xform)
            {
                Xform(ref sp);
                Xform(ref ep);
            }
            g.StartX = sp.X;
            g.StartY = sp.Y;
            g.EndX = ep.X;
            g.EndY = ep.Y;
            g.Stroke = strokeclr;
            g.StrokeWidth = strokewidth;
            if (AddToChilds)
                Children.Add(g);
            return g;
        }
        /// <summary>
        /// warc selects the shape: 0 gives a closed quadrilateral sp-p2-p3-p4; a value above 0
        /// replaces the p2-to-p3 edge with an arc; 2 also replaces the closing p4-to-sp edge with
        /// an arc, so no close segment is added.
        /// </summary>
        public SvgPath Path(PointF sp, PointF p2, PointF p3, PointF p4, int warc, bool xform = true)
        {
            if (xform)
            {
                Xform(ref sp);
                Xform(ref p2);
                Xform(ref p3);
                Xform(ref p4);
            }
            SvgPath pa = new SvgPath() { PathData = new SvgPathSegmentList() };
            var p1seg = new SvgMoveToSegment(false, sp);
            pa.PathData.Add(p1seg);
            var p2seg = new SvgLineSegment(false, p2);
            pa.PathData.Add(p2seg);
            // Radius is half the p2-p3 span, taken after Xform, so it is in document units; the
            // same radius is used for both arcs.
            float ra = ((p3.AbstandZum(p2) / 2));
            if (warc > 0)
            {
                var p3arc = new SvgArcSegment(ra, ra, (float)Math.PI, SvgArcSize.Small, SvgArcSweep.Positive, false, p3);
                pa.PathData.Add(p3arc);
            }
            else
                pa.PathData.Add(new SvgLineSegment(false, p3));
            var p4seg = new SvgLineSegment(false, p4);
            pa.PathData.Add(p4seg);
            if (warc == 2)
            {
                var p1arc = new SvgArcSegment(ra, ra, (float)Math.PI, SvgArcSize.Small, SvgArcSweep.Positive, false, sp);
                pa.PathData.Add(p1arc);
            }
            else
                pa.PathData.Add(new SvgClosePathSegment(true));
            // Path outlines take the current stroke, fill and width through setprops.
            Add(pa, true);
            return pa;
        }
        /// <summary>
        /// Builds a frame path around an existing text element from its measured size, its rotation
        /// and its transforms, without applying Xform again.
        /// </summary>
        public SvgPath TextBox(SvgText tx)
        {
            string txt = tx.Text;
            if (dummyFont == null)
            {
                MessageBox.Show("dummyfont is null!");
                return null;
            }
            float deg = tx.Rotation();
            float HScaleFactor = tx.ScaleFact();
            // Scales the dummyFont measurement to the text's own size; e.g. FontSize 6 with
            // dummyFont.Size 3 and ScaleFact 1 gives sf = 2.
            float sf = ((float)tx.FontSize / dummyFont.Size) * HScaleFactor;
            SizeF size = dummyG.MeasureString(txt, dummyFont, 1000, StringFormat.GenericTypographic);
            size.Width *= sf;
            // Box height is the font size minus the FontInfo descent, scaled by sf.
            float DesCorr = (dummyFont.Size - finfo.DescentPixels) * sf;
            System.Numerics.Vector2 txpt = new System.Numerics.Vector2((float)(tx.X[0]), (float)(tx.Y[0]));
            //set all corners of textbox, start with char pos
            for (int i = tx.Transforms.Count - 1; i >= 0; i--)
            {
                var item = tx.Transforms[i];
                txpt = PathBuilder.GetTransformed(txpt, item);
            }
            var v_std = new System.Numerics.Vector2(1, 0);
            v_std = VektorenExts.RotateBy(v_std, Winkel.GradInRad((float)deg));
            var v_right = VektorenExts.RotateBy(v_std, -(float)Math.PI / 2f);
            float margin = 3;
            // A 3-unit margin is added on both sides; e.g. a measured width of 40 with sf 1 gives
            // ww = 46.
            float ww = size.Width + margin + margin;
            float hh = DesCorr + margin + margin;

            // p1 is the anchor moved back by the margin along both box directions; the other
            // corners follow along v_std and v_right.
            var p1 = PointF_.Add(PointF_.Add(txpt.Koordinatenpunkt(), v_std * (-margin)), v_right * (-margin));
            var p2 = PointF_.Add(p1, v_std * ww);
            var p3 = PointF_.Add(p2, v_right * (hh));
            var p4 = PointF_.Add(p1, v_right * (hh));
            return Path(p1, p2, p3, p4, 0, false);  //Loop is counter clockwise with this
        }

        /// <summary>
        /// Places text at a user point after Xform, shifted for alignment and an optional rotation.
        /// The text is filled with farbe and gets no stroke.
        /// </summary>
        public SvgText TextV2(string content, in Color farbe, PointF pt, eHorAlign horalign = eHorAlign.Left, eVerAlign veraling = eVerAlign.Bottom, float rotation_deg = 0, float vergap = 0, float sizemul = 1)
        {
            if (dummyFont == null)
            {
                MessageBox.Show("dummyfont is null!");
                return new SvgText();
            }
            SizeF size = dummyG.MeasureString(content, dummyFont, 1000, StringFormat.GenericTypographic);
            size.Width *= sizemul;
            float DesCorr = (dummyFont.Size - finfo.DescentPixels) * sizemul;
            // Changes the shared strokewidth as well, so later shapes keep using 0.01.
            SetStrokeWidth(0.01f);
            SvgText txt = new SvgText() { FontFamily = dummyFont.FontFamily.GetName(0), FontSize = dummyFont.Size * sizemul };
            Xform(ref pt);
            txt.Text = content;
            System.Numerics.Vector2 pt2 = new(pt.X, pt.Y);
            // vergap moves the text in negative Y; the alignment offsets are added to this.
            System.Numerics.Vector2 ofs = new(0, -vergap);
            // E.g. a measured width of 20 shifts Mid text by -10 and Right text by -20 in X.
            if (horalign == eHorAlign.Mid)
                ofs.X -= (size.Width / 2);
            else if (horalign == eHorAlign.Right)
                ofs.X -= size.Width;
            // Bottom adds nothing, Cen adds half of DesCorr and Top adds all of it to Y.
            if (veraling == eVerAlign.Cen)
                ofs.Y += (DesCorr / 2);
            else if (veraling == eVerAlign.Top)
                ofs.Y += (DesCorr);
            txt.X = new SvgUnitCollection { new SvgUnit(pt2.X + ofs.X) };
            txt.Y = new SvgUnitCollection { new SvgUnit(pt2.Y + ofs.Y) };
            // The alignment offset is rotated and added to the anchor, and the text is then
            // rotated around that shifted point, so the offset turns together with the text.
            if (rotation_deg != 0)
            {
                ofs = ofs.RotateBy(Winkel.GradInRad((float)rotation_deg));
                pt2 += ofs;
                txt.X = new SvgUnitCollection { new SvgUnit(pt2.X) };
                txt.Y = new SvgUnitCollection { new SvgUnit(pt2.Y) };
                SvgTransform r = new SvgRotate((float)rotation_deg, pt2.X, pt2.Y);
                txt.Transforms.Add(r);
            }
            txt.Fill = new SvgColourServer(farbe);
            if (AddToChilds)
                Children.Add(txt);
            return txt;
        }
        public void SetScales(float hscale, float vscale)
        {
            HScale = hscale;
            VScale = vscale;
            if (HScale == 0)
                MessageBox.Show("Err. setscales");
        }
        /// <summary>
        /// A width of -1 keeps the current stroke width; the return value is true in every case.
        /// </summary>
        public bool SetColors(Color stroke, Color fill, float width = -1)
        {
            SetStrokeClr(stroke);
            SetFillClr(fill);
            if (width != -1)
                strokewidth = width;
            return true;
        }
        /// <summary>
        /// Does nothing if face and size match the cached values; otherwise it builds dummyFont in
        /// points and derives FontInfo from it on dummyG.
        /// </summary>
        public void SetFont(String fontface, float fontsize)
        {//sets complete font
            if (fontfaceC == fontface && fontsizeC == fontsize)
                return;
            dummyFont = new Font(fontface, fontsize, GraphicsUnit.Point);
            finfo = new MProgUtils.FontInfo(dummyG, dummyFont);
            fontfaceC = fontface;
            fontsizeC = fontsize;
        }

        /// <summary>
        /// Sets scale, origin and font, then makes this instance the shared RI and sets the shared
        /// addele flag.
        /// </summary>
        public void InitandActivate(float hscale, float vscale, float leftx, float topy, String fontface, float fontsize = 3)
        {
            SetScales(hscale, vscale);
            LeftX = leftx;
            TopY = topy;
            SetFont(fontface, fontsize);
            Activate();
            SvgSharedExtensions.addele = true;
        }

        public void SetStrokeClr(Color clr)
        {
            // This exact colour is mapped to SvgPaintServer.None instead of a colour server.
            if (clr == System.Drawing.Color.FromArgb(255, 255, 254)) //NoFill
            {
                strokeclr = SvgPaintServer.None;
                return;
            }
            strokeclr = new SvgColourServer(clr);
        }
        public void SetFillClr(Color clr)
        {
            if (clr == System.Drawing.Color.FromArgb(255, 255, 254))
            {
                fillclr = SvgPaintServer.None;
                return;
            }
            fillclr = new SvgColourServer(clr);
        }
        public void SetStrokeWidth(float width)
        {
            strokewidth = width;
        }
        /// <summary>
        /// Maps a user point in place and also returns it; e.g. with TopY 200, LeftX 0 and scales
        /// of 1, (10, 30) becomes (10, 170).
        /// </summary>
        public PointF Xform(ref PointF ptorig)
        {
            ptorig.Y = TopY - ptorig.Y * VScale;
            ptorig.X = LeftX + ptorig.X * HScale;
            return ptorig;
        }
        [Obsolete("17.02.2025 Ersatz: FindChildById. Auf Parameter Reihenfolge achten!!!", true)]
        internal SvgElement FindById(string id, string idprefix, char komponententrennzeichen)
        {
            string idF = "_" + idprefix + id;
            foreach (var child in Children)
            {
                if (child.ID == idF)
                    return child;
                var gg = child as SvgGroup;
                if (gg != null)
                {
                    foreach (var childgg in gg.Children)
                    {
                        if (childgg.ID == idF)
                            return childgg;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Joins the three parts into one ID and returns the first top-level child, or direct child
        /// of a top-level group, that matches it; deeper nesting is not searched.
        /// </summary>
        public SvgElement FindChildById(scoped ReadOnlySpan<char> idKomponent0, scoped ReadOnlySpan<char> idKomponent1, scoped ReadOnlySpan<char> idKomponent2)
        {
            ReadOnlySpan<char> idF0 = [.. idKomponent0, .. idKomponent1, .. idKomponent2];
            foreach (var child in Children)
            {
                if (child.ID.AsSpan().SequenceEqual(idF0))
                    return child;
                if (child is SvgGroup gg)
                {
                    foreach (var childgg in gg.Children)
                        if (childgg.ID.AsSpan().SequenceEqual(idF0))
                            return childgg;
                }
            }
            return null;
        }
        [Obsolete("17.02.2025 Ersatz: AddChildren. Auf idprefix Unterschied achten!!!", true)]
        internal void AddBlock(Stream stre, float dx, float dy, float sc, string idprefix)
        {
            void AddBlock(SvgDocument docs, float dx, float dy, float sc, string idprefix)
            {
                if (sc == 1)
                    docs.Move(dx, dy);
                foreach (SvgElement item in docs.Children)
                {
                    var txt = item as SvgText;
                    if (sc != 1)
                    {
                        float deg = 0;
                        if (txt != null)
                        {
                            deg = txt.Rotation();
                        }
                        item.Transforms = new SvgTransformCollection();
                        item.Transforms.Clear();
                        SvgScale scale = new SvgScale(sc);
                        float invsc = 1 / sc;
                        SvgTranslate transl = new SvgTranslate(dx * invsc, dy * invsc);
                        item.Transforms.Add(scale);
                        item.Transforms.Add(transl);
                        if (deg != 0 && txt != null)
                        {
                            SvgRotate rot = new SvgRotate(deg, (float)txt.X[0], (float)txt.Y[0]);
                            item.Transforms.Add(rot);
                        }
                    }
                    if (item is SvgGroup)
                    {
                        foreach (var child in (item as SvgGroup).Children)
                            if (child.ID != null)
                                child.ID = "_" + idprefix + child.ID;
                    }
                    else
                    {
                        if (item.ID != null)
                            item.ID = "_" + idprefix + item.ID;
                    }
                    Children.Add(item);
                }
            }
            if (stre == null)
                return;
            var docs = Open<SvgDocument>(stre);
            AddBlock(docs, dx, dy, sc, idprefix);
        }

        /// <summary>
        /// Loads an SVG stream and appends its top-level elements to this document; a null stream
        /// adds nothing.
        /// </summary>
        public void AddChildren(Stream quelle, (float X, float Y) verschiebung, scoped in float skalierfaktor, scoped ReadOnlySpan<char> _idprefix)
        {
            if (quelle == null)
                return;
            SvgDocument docs = Open<SvgDocument>(quelle);
            // At a scale of 1 the whole loaded document is moved and no transforms are touched.
            if (skalierfaktor == 1)
                docs.Move(verschiebung.X, verschiebung.Y);
            // Offset combined with 1/skalierfaktor, because the translate comes after the scale in
            // the transform list and therefore acts in scaled units.
            var idverschiebung = Itemsgruppen.ToVector2(Itemsgruppen.Faktorisiert(verschiebung, 1 / skalierfaktor));
            foreach (SvgElement item in docs.Children)
            {
                // Existing transforms are dropped and replaced by scale and translate; for text,
                // the value from Rotation() is re-added as a rotate around the text's first
                // position.
                if (skalierfaktor != 1)
                {
                    float deg = 0;
                    if (item is SvgText txt)
                    {
                        deg = txt.Rotation();
                    }
                    if (item.Transforms is null)
                        item.Transforms = new SvgTransformCollection();
                    else
                        item.Transforms.Clear();
                    var scale = new SvgScale(skalierfaktor);
                    var transl = new SvgTranslate(idverschiebung.X, idverschiebung.Y);
                    item.Transforms.Add(scale);
                    item.Transforms.Add(transl);
                    if (deg != 0 && item is SvgText txt1)
                    {
                        var rot = new SvgRotate(deg, (float)txt1.X[0], (float)txt1.Y[0]);
                        item.Transforms.Add(rot);
                    }
                }
                // For groups only the direct children get the prefix, not the group itself;
                // elements without an ID stay unnamed.
                if (item is SvgGroup gr)
                {
                    foreach (var child in gr.Children)
                        if (child.ID is not null)
                            child.ID = $"{_idprefix}{child.ID}";
                }
                else
                {
                    if (item.ID is not null)
                        item.ID = $"{_idprefix}{item.ID}";
                }
                // Added regardless of AddToChilds.
                Children.Add(item);
            }
        }
    }
    /// <summary>
    /// Horizontal anchor for TextV2: Left keeps X, Mid and Right shift it by half or all of the
    /// measured width.
    /// </summary>
    public enum eHorAlign { Left, Mid, Right }
    /// <summary>
    /// Vertical anchor for TextV2: Bottom keeps Y, Cen and Top add half or all of the text height.
    /// </summary>
    public enum eVerAlign { Bottom, Cen, Top }
}
