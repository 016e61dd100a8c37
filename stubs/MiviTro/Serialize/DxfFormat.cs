// Stands in for the outside CAD component MiviTro: DXF reading and writing of the figure kinds the program uses
// (LINE, ARC, CIRCLE, POLYLINE/LWPOLYLINE with bulges, TEXT, MTEXT, INSERT with blocks; other figures are written exploded).
using System.Globalization;
using System.Text;
using MiviTro.Geometry;
using MiviTro.Professional.Constants;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;

namespace MiviTro.Serialize
{
    public static class DxfFormat
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        #region write (AutoCAD R12 text DXF)
        sealed class W
        {
            readonly StringBuilder sb = new StringBuilder();
            public void G(int code, string v) => sb.Append(code.ToString(Inv).PadLeft(3)).Append("\r\n").Append(v).Append("\r\n");
            public void G(int code, double v) => G(code, v.ToString("0.0###############", Inv));
            public void G(int code, int v) => G(code, v.ToString(Inv));
            public void P(int code, gPoint p) { G(code, p.x); G(code + 10, p.y); G(code + 20, p.z); }
            public override string ToString() => sb.ToString();
        }

        /// <summary>Writes the figures (with the layers, line types, text styles and blocks they use) as a DXF file with base point <paramref name="basePoint"/>.</summary>
        public static void Write(vdDocument doc, IEnumerable<vdFigure> figures, gPoint basePoint, string path)
        {
            var figs = figures.Where(f => f != null && !f.Deleted).ToList();
            var blocks = new List<vdBlock>();
            void collect(IEnumerable<vdFigure> fs)
            {
                foreach (var f in fs)
                    if (f is vdInsert ins && ins.Block != null && !blocks.Contains(ins.Block))
                    {
                        collect(ins.Block.Entities.Cast<vdFigure>());
                        blocks.Add(ins.Block);
                    }
            }
            collect(figs);
            var w = new W();
            w.G(0, "SECTION"); w.G(2, "HEADER");
            w.G(9, "$ACADVER"); w.G(1, "AC1009");
            w.G(9, "$INSBASE"); w.P(10, basePoint ?? new gPoint());
            w.G(9, "$INSUNITS"); w.G(70, (int)doc.InsUnits);
            w.G(0, "ENDSEC");

            w.G(0, "SECTION"); w.G(2, "TABLES");
            w.G(0, "TABLE"); w.G(2, "LTYPE"); w.G(70, doc.LineTypes.Count);
            foreach (vdLineType lt in doc.LineTypes)
            {
                w.G(0, "LTYPE"); w.G(2, lt.Name); w.G(70, 0); w.G(3, lt.Description ?? ""); w.G(72, 65);
                w.G(73, lt.Segments.Length); w.G(40, lt.Segments.Sum(Math.Abs));
                foreach (var d in lt.Segments) w.G(49, d);
            }
            w.G(0, "ENDTAB");
            w.G(0, "TABLE"); w.G(2, "LAYER"); w.G(70, doc.Layers.Count);
            foreach (vdLayer l in doc.Layers)
            {
                w.G(0, "LAYER"); w.G(2, l.Name); w.G(70, (l.Frozen ? 1 : 0) | (l.Lock ? 4 : 0));
                int c = l.PenColor?.ColorFlag == vdColor.ColorType.ByACI ? l.PenColor.ColorIndex : (short)(l.PenColor == null ? 7 : l.PenColor.ColorIndex);
                if (c <= 0 || c > 255) c = 7;
                w.G(62, l.On ? c : -c); w.G(6, l.LineType?.Name ?? "Continuous");
            }
            w.G(0, "ENDTAB");
            w.G(0, "TABLE"); w.G(2, "STYLE"); w.G(70, doc.TextStyles.Count);
            foreach (vdTextstyle t in doc.TextStyles)
            {
                w.G(0, "STYLE"); w.G(2, t.Name); w.G(70, 0); w.G(40, t.Height); w.G(41, t.WidthFactor); w.G(50, 0.0); w.G(71, 0); w.G(42, 2.5); w.G(3, t.FontFile ?? ""); w.G(4, "");
            }
            w.G(0, "ENDTAB");
            w.G(0, "ENDSEC");

            w.G(0, "SECTION"); w.G(2, "BLOCKS");
            foreach (var b in blocks)
            {
                w.G(0, "BLOCK"); w.G(8, "0"); w.G(2, b.Name); w.G(70, 0); w.P(10, b.Origin); w.G(3, b.Name);
                foreach (vdFigure f in b.Entities) if (f != null && !f.Deleted) WriteFigure(w, f);
                w.G(0, "ENDBLK"); w.G(8, "0");
            }
            w.G(0, "ENDSEC");

            w.G(0, "SECTION"); w.G(2, "ENTITIES");
            foreach (var f in figs) WriteFigure(w, f);
            w.G(0, "ENDSEC");
            w.G(0, "EOF");
            File.WriteAllText(path, w.ToString(), Encoding.Latin1);
        }

        static void Common(W w, string kind, vdFigure f)
        {
            w.G(0, kind);
            w.G(8, f.Layer?.Name ?? "0");
            if (f.LineType != null && !f.LineType.Name.Equals("ByLayer", StringComparison.OrdinalIgnoreCase)) w.G(6, f.LineType.Name);
            var c = f.PenColor;
            if (c != null && !c.ByLayer) w.G(62, c.ColorIndex == 256 ? 7 : c.ColorIndex);
        }

        static void WriteFigure(W w, vdFigure f)
        {
            switch (f)
            {
                case vdLine l:
                    Common(w, "LINE", l); w.P(10, l.StartPoint); w.P(11, l.EndPoint); break;
                case vdArc a:
                    Common(w, "ARC", a); w.P(10, a.Center); w.G(40, a.Radius); w.G(50, a.StartAngle * 180 / Math.PI); w.G(51, a.EndAngle * 180 / Math.PI); break;
                case vdCircle c:
                    Common(w, "CIRCLE", c); w.P(10, c.Center); w.G(40, c.Radius); break;
                case vdPolyline p:
                    Common(w, "POLYLINE", p); w.G(66, 1); w.P(10, new gPoint()); w.G(70, p.IsClosed ? 1 : 0);
                    foreach (Vertex v in p.VertexList)
                    {
                        w.G(0, "VERTEX"); w.G(8, p.Layer?.Name ?? "0"); w.P(10, v);
                        if (v.Bulge != 0) w.G(42, v.Bulge);
                    }
                    w.G(0, "SEQEND"); w.G(8, p.Layer?.Name ?? "0");
                    break;
                case vdRect r:
                    WriteFigure(w, r.AsPolyline()); break;
                case vdText t:
                    {
                        Common(w, "TEXT", t); w.P(10, t.InsertionPoint); w.G(40, t.Height); w.G(1, t.TextString ?? "");
                        if (t.Rotation != 0) w.G(50, t.Rotation * 180 / Math.PI);
                        if (t.Style != null) w.G(7, t.Style.Name);
                        int hj = t.HorJustify switch { VdConstHorJust.vdAlignCenter => 1, VdConstHorJust.vdAlignRight => 2, VdConstHorJust.vdAlignMiddle => 4, _ => 0 };
                        int vj = (int)t.VerJustify;
                        if (hj != 0 || vj != 0) { w.G(72, hj); w.P(11, t.InsertionPoint); w.G(73, vj); }
                        break;
                    }
                case vdMText mt:
                    {
                        // R12 has no MTEXT: one TEXT per line
                        var lines = (mt.TextString ?? "").Replace("\\P", "\n").Split('\n');
                        for (int i = 0; i < lines.Length; i++)
                        {
                            var pos = mt.InsertionPoint.Polar(mt.Rotation - Math.PI / 2, mt.Height * (1 + i * mt.LineSpacing));
                            Common(w, "TEXT", mt); w.P(10, pos); w.G(40, mt.Height); w.G(1, lines[i]);
                            if (mt.Rotation != 0) w.G(50, mt.Rotation * 180 / Math.PI);
                            if (mt.Style != null) w.G(7, mt.Style.Name);
                        }
                        break;
                    }
                case vdInsert ins when ins.Block != null:
                    Common(w, "INSERT", ins); w.G(2, ins.Block.Name); w.P(10, ins.InsertionPoint);
                    w.G(41, ins.Xscale); w.G(42, ins.Yscale); w.G(43, ins.Zscale); w.G(50, ins.Rotation * 180 / Math.PI);
                    break;
                default:
                    {
                        var parts = f.Explode();
                        if (parts != null) foreach (vdFigure e in parts) if (e != null && e.GetType() != f.GetType()) WriteFigure(w, e);
                        break;
                    }
            }
        }
        #endregion

        #region read
        sealed class R
        {
            readonly List<(int code, string value)> pairs = new List<(int, string)>();
            public int Pos;
            public R(string path)
            {
                var lines = File.ReadAllLines(path, Encoding.Latin1);
                for (int i = 0; i + 1 < lines.Length; i += 2)
                    pairs.Add((int.Parse(lines[i].Trim(), Inv), lines[i + 1].TrimEnd()));
            }
            public bool More => Pos < pairs.Count;
            public int Count => pairs.Count;
            public (int code, string value) Peek => pairs[Pos + 1];
            public (int code, string value) Cur => pairs[Pos];
            public bool Is(int code, string value) => More && pairs[Pos].code == code && pairs[Pos].value.Trim().Equals(value, StringComparison.OrdinalIgnoreCase);
            /// <summary>The group codes up to the next 0 code.</summary>
            public List<(int code, string value)> Record()
            {
                var r = new List<(int, string)>();
                Pos++;
                while (More && pairs[Pos].code != 0) r.Add(pairs[Pos++]);
                return r;
            }
        }

        static double D(List<(int code, string value)> g, int code, double def = 0)
        {
            foreach (var (c, v) in g) if (c == code) return double.Parse(v.Trim(), NumberStyles.Float, Inv);
            return def;
        }
        static string S(List<(int code, string value)> g, int code, string def = null)
        {
            foreach (var (c, v) in g) if (c == code) return v.Trim();
            return def;
        }
        static int I(List<(int code, string value)> g, int code, int def = 0)
        {
            foreach (var (c, v) in g) if (c == code) return int.Parse(v.Trim(), Inv);
            return def;
        }
        static gPoint P(List<(int code, string value)> g, int code) => new gPoint(D(g, code), D(g, code + 10), D(g, code + 20));

        /// <summary>Reads the DXF file's tables, blocks and figures into the document (figures into the model).</summary>
        public static void Read(vdDocument doc, string path)
        {
            var r = new R(path);
            while (r.More)
            {
                if (r.Is(0, "SECTION"))
                {
                    r.Pos++;
                    string name = r.Cur.value.Trim().ToUpperInvariant();
                    r.Pos++;
                    switch (name)
                    {
                        case "HEADER": ReadHeader(r, doc); break;
                        case "TABLES": ReadTables(r, doc); break;
                        case "BLOCKS": ReadBlocks(r, doc); break;
                        case "ENTITIES": ReadEntities(r, doc, doc.Model.Entities, "ENDSEC"); break;
                        default: while (r.More && !r.Is(0, "ENDSEC")) r.Pos++; break;
                    }
                    if (r.Is(0, "ENDSEC")) r.Pos++;
                }
                else r.Pos++;
            }
        }

        /// <summary>The drawing units ($INSUNITS) from the header.</summary>
        static void ReadHeader(R r, vdDocument doc)
        {
            while (r.More && !r.Is(0, "ENDSEC"))
            {
                if (r.Is(9, "$INSUNITS") && r.Pos + 1 < r.Count) doc.InsUnits = (vdDocument.InsUnitsEnum)int.Parse(r.Peek.value.Trim(), Inv);
                r.Pos++;
            }
        }

        static void ReadTables(R r, vdDocument doc)
        {
            while (r.More && !r.Is(0, "ENDSEC"))
            {
                if (r.Cur.code != 0) { r.Pos++; continue; }
                string kind = r.Cur.value.Trim().ToUpperInvariant();
                if (kind == "LTYPE" || kind == "LAYER" || kind == "STYLE")
                {
                    var g = r.Record();
                    string n = S(g, 2, "");
                    if (n == "") continue;
                    if (kind == "LTYPE")
                    {
                        var lt = doc.LineTypes.FindName(n) ?? doc.LineTypes.Add(n);
                        lt.Description = S(g, 3, "");
                        lt.Segments = g.Where(x => x.code == 49).Select(x => double.Parse(x.value.Trim(), NumberStyles.Float, Inv)).ToArray();
                    }
                    else if (kind == "LAYER")
                    {
                        var l = doc.Layers.FindName(n) ?? doc.Layers.Add(n);
                        int flags = I(g, 70);
                        int c = I(g, 62, 7);
                        l.Frozen = (flags & 1) != 0; l.Lock = (flags & 4) != 0; l.On = c >= 0;
                        l.PenColor = new vdColor { ColorIndex = (short)Math.Max(1, Math.Abs(c)) };
                        string lt = S(g, 6);
                        if (lt != null) l.LineType = doc.LineTypes.FindName(lt) ?? doc.LineTypes.Add(lt);
                    }
                    else
                    {
                        var t = doc.TextStyles.FindName(n) ?? doc.TextStyles.Add(n);
                        t.Height = D(g, 40); t.WidthFactor = D(g, 41, 1); t.FontFile = S(g, 3, t.FontFile);
                    }
                }
                else r.Pos++;
            }
        }

        static void ReadBlocks(R r, vdDocument doc)
        {
            while (r.More && !r.Is(0, "ENDSEC"))
            {
                if (!r.Is(0, "BLOCK")) { r.Pos++; continue; }
                var g = r.Record();
                string n = S(g, 2, "");
                if (n.StartsWith("*")) { while (r.More && !r.Is(0, "ENDBLK")) r.Pos++; r.Record(); continue; }
                var b = doc.Blocks.FindName(n) ?? doc.Blocks.Add(n);
                b.Origin = P(g, 10);
                ReadEntities(r, doc, b.Entities, "ENDBLK");
                if (r.Is(0, "ENDBLK")) r.Record();
            }
        }

        static void ReadEntities(R r, vdDocument doc, vdEntities target, string end)
        {
            while (r.More && !r.Is(0, end) && !r.Is(0, "ENDSEC"))
            {
                if (r.Cur.code != 0) { r.Pos++; continue; }
                string kind = r.Cur.value.Trim().ToUpperInvariant();
                var g = r.Record();
                vdFigure f = null;
                switch (kind)
                {
                    case "LINE": f = new vdLine(doc, P(g, 10), P(g, 11)); break;
                    case "ARC": f = new vdArc(doc, P(g, 10), D(g, 40), D(g, 50) * Math.PI / 180, D(g, 51) * Math.PI / 180); break;
                    case "CIRCLE": f = new vdCircle(doc, P(g, 10), D(g, 40)); break;
                    case "LWPOLYLINE":
                        {
                            var p = new vdPolyline(doc);
                            double elev = D(g, 38);
                            Vertex cur = null;
                            foreach (var (c, v) in g)
                            {
                                double val = c is 10 or 20 or 42 ? double.Parse(v.Trim(), NumberStyles.Float, Inv) : 0;
                                if (c == 10) { cur = new Vertex(val, 0, elev); p.VertexList.Add(cur); }
                                else if (c == 20 && cur != null) cur.y = val;
                                else if (c == 42 && cur != null) cur.Bulge = val;
                            }
                            if ((I(g, 70) & 1) != 0) p.Flag = VdConstPlineFlag.PlFlagCLOSE;
                            f = p;
                            break;
                        }
                    case "POLYLINE":
                        {
                            var p = new vdPolyline(doc);
                            if ((I(g, 70) & 1) != 0) p.Flag = VdConstPlineFlag.PlFlagCLOSE;
                            while (r.Is(0, "VERTEX"))
                            {
                                var vg = r.Record();
                                p.VertexList.Add(new Vertex(P(vg, 10), D(vg, 42)));
                            }
                            if (r.Is(0, "SEQEND")) r.Record();
                            f = p;
                            break;
                        }
                    case "TEXT":
                        {
                            var t = new vdText(doc) { TextString = S(g, 1, ""), Height = D(g, 40, 1), Rotation = D(g, 50) * Math.PI / 180 };
                            int hj = I(g, 72), vj = I(g, 73);
                            t.InsertionPoint = (hj != 0 || vj != 0) && g.Any(x => x.code == 11) ? P(g, 11) : P(g, 10);
                            t.HorJustify = hj switch { 1 => VdConstHorJust.vdAlignCenter, 2 => VdConstHorJust.vdAlignRight, 4 => VdConstHorJust.vdAlignMiddle, _ => VdConstHorJust.vdAlignLeft };
                            t.VerJustify = (VdConstVerJust)Math.Clamp(vj, 0, 3);
                            string st = S(g, 7);
                            if (st != null) t.Style = doc.TextStyles.FindName(st) ?? doc.TextStyles.Add(st);
                            f = t;
                            break;
                        }
                    case "MTEXT":
                        {
                            string txt = string.Concat(g.Where(x => x.code == 3).Select(x => x.value)) + S(g, 1, "");
                            var t = new vdMText(doc) { TextString = txt, Height = D(g, 40, 1), InsertionPoint = P(g, 10), BoxWidth = (int)D(g, 41) };
                            double rot = D(g, 50) * Math.PI / 180;
                            if (g.Any(x => x.code == 11)) rot = Math.Atan2(D(g, 21), D(g, 11));
                            t.Rotation = rot;
                            f = t;
                            break;
                        }
                    case "INSERT":
                        {
                            var b = doc.Blocks.FindName(S(g, 2, ""));
                            if (b == null) break;
                            f = new vdInsert(doc, b, P(g, 10), D(g, 50) * Math.PI / 180, D(g, 41, 1), D(g, 42, 1), D(g, 43, 1));
                            while (r.Is(0, "ATTRIB")) r.Record();
                            if (r.Is(0, "SEQEND")) r.Record();
                            break;
                        }
                }
                if (f == null) continue;
                string layer = S(g, 8, "0");
                f.Layer = doc.Layers.FindName(layer) ?? doc.Layers.Add(layer);
                int color = I(g, 62, 256);
                f.PenColor = color == 256 ? new vdColor() : new vdColor { ColorIndex = (short)color };
                string ltn = S(g, 6);
                if (ltn != null) f.LineType = doc.LineTypes.FindName(ltn) ?? doc.LineTypes.Add(ltn);
                if (g.Any(x => x.code == 370)) f.LineWeight = (VdConstLineWeight)I(g, 370);
                target.AddItem(f);
            }
        }
        #endregion
    }
}
