// Stands in for the outside CAD component MiviTro: the document's own typed commands (what its command line
// runs for a name the program does not handle) and the commands that cut, extend and divide curves.
using MiviTro.Actions;
using MiviTro.Geometry;
using MiviTro.Professional.Constants;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdPrimaries;

namespace MiviTro.Professional.ActionUtilities
{
    public partial class vdCommandAction
    {
        /// <summary>The area the last zoom showed (the stand-in draws nothing, the area is only kept).</summary>
        public Box ZoomBox { get; private set; }

        /// <summary>Zooms to the extents ("e", "a") or to the window of two points ("w"; "USER" asks for the corners).</summary>
        public void Zoom(string how, object p1, object p2)
        {
            var b = new Box();
            switch (how?.ToLowerInvariant())
            {
                case "e":
                case "a":
                    foreach (vdFigure f in Layout.Entities) if (f != null && !f.Deleted && !f.BoundingBox.IsEmpty) b.AddBox(f.BoundingBox);
                    break;
                case "w":
                    var a = Point(p1 ?? "USER");
                    var c = a == null ? null : Point(p2 ?? "USER");
                    if (c == null) return;
                    b = new Box(a, c);
                    break;
                default: return;
            }
            ZoomBox = b;
            Log.Add("Zoom " + how);
        }
        public void Zoom(string how, object p1) => Zoom(how, p1, null);

        /// <summary>Runs a typed command of the document; the user's input comes from <see cref="UserAnswers"/>.</summary>
        internal void ExecuteCommandString(string command)
        {
            if (string.IsNullOrWhiteSpace(command)) return;
            switch (command.Trim().ToLowerInvariant())
            {
                case "line": case "l": CmdLine("USER"); break;
                case "polyline": case "pl": CmdPolyLine("USER"); break;
                case "circle": case "c": CmdCircle(); break;
                case "rect": CmdRect("USER", "USER"); break;
                case "arc": case "3parc": CmdArc("3p", "USER", "USER", "USER"); break;
                case "text": CmdText("USER", "USER", null, null); break;
                case "erase": case "e": CmdErase("USER"); break;
                case "explode": CmdExplode("USER"); break;
                case "move": CmdMove("USER", null, "USER"); break;
                case "copy": CmdCopy("USER", null, "USER"); break;
                case "rotate": CmdRotate(Selection("USER"), "USER", "USER", null); break;
                case "mirror": CmdMirror(Selection("USER"), null, null, "N"); break;
                case "scale": CmdScaleUser(); break;
                case "join": CmdJoin("USER"); break;
                case "divide": CmdDivide("USER", "USER"); break;
                case "dim": CmdDim(VdConstDimType.dim_Aligned, "USER", "USER", null); break;
                case "dimhor": CmdDim(VdConstDimType.dim_Rotated, "USER", "USER", 0.0); break;
                case "dimver": CmdDim(VdConstDimType.dim_Rotated, "USER", "USER", Math.PI / 2); break;
                case "zoome": Zoom("e", null, null); break;
                case "zooma": Zoom("a", null, null); break;
                case "zoomw": Zoom("w", "USER", "USER"); break;
                case "u": case "undo": Undo("u"); break;
                case "redo": Undo("redo"); break;
                case "pdfimport": CmdPDFImport("USER"); break;
                default: Log.Add(command + " (unknown)"); break;
            }
        }

        /// <summary>A circle from a picked centre and a radius (typed or the distance to a picked point).</summary>
        public bool CmdCircle() => Run("Circle", () =>
        {
            var m = Point("USER");
            if (m == null || Number("USER", m) is not double r || r <= 0) return false;
            AddNew(new vdCircle(mDoc, m, r));
            return true;
        });

        /// <summary>Scales the user's selection about a picked base point by a typed factor.</summary>
        bool CmdScaleUser()
        {
            var sel = Selection("USER");
            var c = sel == null ? null : Point("USER");
            if (c == null || mDoc.ActionUtility.getUserDouble(out double f) != StatusCode.Success || f <= 0) return false;
            CmdScale(sel, c, f);
            return true;
        }

        /// <summary>
        /// Extends each picked line or open curve (until the user cancels) at the end nearer the pick point to the
        /// nearest boundary it meets when prolonged straight on.
        /// </summary>
        public bool CmdExtend(object boundaries, string what) => Run("Extend", () =>
        {
            var grenzen = Segmente(Selection(boundaries));
            if (grenzen == null) return false;
            bool any = false;
            while (mDoc.ActionUtility.getUserEntity(out var f, out var pick) == StatusCode.Success)
            {
                if (f is not vdCurve c || c is vdCircle || (c is vdPolyline pl && pl.IsClosed)) continue;
                var segs = c.GetSegments();
                if (segs.Count == 0) continue;
                bool amEnde = pick.Distance2D(segs[^1].P2) <= pick.Distance2D(segs[0].P1);
                var end = amEnde ? segs[^1] : segs[0];
                if (end.IsArc) continue;
                gPoint von = amEnde ? end.P1 : end.P2, bis = amEnde ? end.P2 : end.P1;
                double len = von.Distance2D(bis);
                if (len <= 0) continue;
                double weit = 1e9;
                var strahl = CurveSegment.Line(bis, new gPoint(bis.x + (bis.x - von.x) / len * weit, bis.y + (bis.y - von.y) / len * weit, bis.z));
                var treffer = new gPoints();
                CurveMath.IntersectAll(new List<CurveSegment> { strahl }, grenzen, treffer);
                var ziel = treffer.Cast<gPoint>().Where(p => p.Distance2D(bis) > Globals.DefaultLinearEquality).OrderBy(p => p.Distance2D(bis)).FirstOrDefault();
                if (ziel == null) continue;
                switch (c)
                {
                    case vdLine l: if (amEnde) l.EndPoint = ziel; else l.StartPoint = ziel; break;
                    case vdPolyline p: p.VertexList[amEnde ? p.VertexList.Count - 1 : 0] = new Vertex(ziel, amEnde ? 0 : p.VertexList[0].Bulge); break;
                    default: continue;
                }
                c.Update();
                any = true;
            }
            return any;
        });

        /// <summary>
        /// Cuts each picked curve (until the user cancels) at the cutting edges and removes the piece between the
        /// two cuts round the pick point (or from the pick point to the curve's end when no cut lies on that side).
        /// </summary>
        public bool CmdTrim(object boundaries, string what) => Run("Trim", () =>
        {
            var kanten = Segmente(Selection(boundaries));
            if (kanten == null) return false;
            bool any = false;
            while (mDoc.ActionUtility.getUserEntity(out var f, out var pick) == StatusCode.Success)
            {
                if (f is not vdCurve c || c is vdCircle || (c is vdPolyline pl && pl.IsClosed)) continue;
                var segs = c.GetSegments();
                var schnitte = new gPoints();
                CurveMath.IntersectAll(segs, kanten, schnitte);
                double gesamt = CurveMath.Length(segs), dp = CurveMath.DistAtPoint(segs, pick);
                var d = schnitte.Cast<gPoint>().Select(p => CurveMath.DistAtPoint(segs, p)).Where(x => x > 1e-9 && x < gesamt - 1e-9).ToList();
                if (d.Count == 0) continue;
                double a = d.Where(x => x < dp).DefaultIfEmpty(0).Max(), b = d.Where(x => x > dp).DefaultIfEmpty(gesamt).Min();
                if (a > 0) AddNew(AusStueck(c, Stueck(segs, 0, a)));
                if (b < gesamt) AddNew(AusStueck(c, Stueck(segs, b, gesamt)));
                c.Deleted = true;
                any = true;
            }
            return any;
        });

        /// <summary>Divides a picked line, arc or open curve into the given number of equal pieces that replace it.</summary>
        public void CmdDivide(string what, string count) => Run("Divide", () =>
        {
            vdFigure f = null;
            if (what == "USER") { if (mDoc.ActionUtility.getUserEntity(out f, out _) != StatusCode.Success) return false; }
            if (f is not vdCurve c || c is vdCircle || (c is vdPolyline pl && pl.IsClosed)) return false;
            int n;
            if (count == "USER") { if (mDoc.ActionUtility.getUserInt(out n) != StatusCode.Success) return false; }
            else if (!int.TryParse(count, out n)) return false;
            if (n < 2) return false;
            var segs = c.GetSegments();
            double len = CurveMath.Length(segs);
            if (len <= 0) return false;
            for (int i = 0; i < n; i++) AddNew(AusStueck(c, Stueck(segs, len * i / n, len * (i + 1) / n)));
            c.Deleted = true;
            return true;
        });

        /// <summary>
        /// Imports the line work of a PDF file ("USER": the path the user types): the paths of every page (curves
        /// as short straight pieces, PDF points as millimetres) become polylines of a block named after the file,
        /// inserted at the origin.
        /// </summary>
        public void CmdPDFImport(string file) => Run("PDFImport", () =>
        {
            if (file == "USER") file = mDoc.ActionUtility.getUserString();
            if (string.IsNullOrEmpty(file) || !File.Exists(file)) return false;
            const double mm = 25.4 / 72;
            string name = Path.GetFileNameWithoutExtension(file);
            for (int i = 1; mDoc.Blocks.FindName(name) != null; i++) name = Path.GetFileNameWithoutExtension(file) + "_" + i;
            var block = new vdBlock();
            try
            {
                using var pdf = UglyToad.PdfPig.PdfDocument.Open(file);
                double yVersatz = 0;
                foreach (var seite in pdf.GetPages())
                {
                    foreach (var pfad in seite.ExperimentalAccess.Paths)
                        foreach (var teil in pfad)
                        {
                            var v = new Vertexes();
                            void punkt(UglyToad.PdfPig.Core.PdfPoint p) => v.Add(new Vertex(new gPoint(p.X * mm, p.Y * mm - yVersatz), 0));
                            foreach (var befehl in teil.Commands)
                                switch (befehl)
                                {
                                    case UglyToad.PdfPig.Core.PdfSubpath.Move m: punkt(m.Location); break;
                                    case UglyToad.PdfPig.Core.PdfSubpath.Line l: punkt(l.To); break;
                                    case UglyToad.PdfPig.Core.PdfSubpath.BezierCurve bz: foreach (var stueck in bz.ToLines(8)) punkt(stueck.To); break;
                                }
                            if (v.Count < 2) continue;
                            var pl = new vdPolyline(mDoc, v);
                            if (teil.IsClosed()) pl.Flag = VdConstPlineFlag.PlFlagCLOSE;
                            block.Entities.AddItem(pl);
                        }
                    yVersatz += seite.Height * mm;
                }
            }
            catch (Exception e) when (e is IOException or UglyToad.PdfPig.Core.PdfDocumentFormatException or InvalidOperationException)
            {
                return false;
            }
            if (block.Entities.Count == 0) return false;
            var b = mDoc.Blocks.Add(name);
            foreach (vdFigure f in block.Entities) b.Entities.AddItem(f);
            AddNew(new vdInsert(mDoc, b, new gPoint(), 0, 1, 1, 1));
            return true;
        });

        /// <summary>The insert dialog: the user chooses one of the document's blocks, then the insertion point.</summary>
        public bool CmdInsertBlockDialog()
        {
            using var dlg = new System.Windows.Forms.Form { Text = "Insert" };
            var bloecke = new System.Windows.Forms.ComboBox { Name = "Bloecke", Dock = System.Windows.Forms.DockStyle.Top, DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList };
            foreach (vdBlock b in mDoc.Blocks) bloecke.Items.Add(b.Name);
            if (bloecke.Items.Count > 0) bloecke.SelectedIndex = 0;
            var ok = new System.Windows.Forms.Button { Name = "OK", Text = "OK", DialogResult = System.Windows.Forms.DialogResult.OK, Dock = System.Windows.Forms.DockStyle.Bottom };
            dlg.Controls.Add(bloecke); dlg.Controls.Add(ok);
            dlg.AcceptButton = ok;
            if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK || bloecke.SelectedItem is not string name) return false;
            return CmdInsert(name, "USER", 1, 1, 0.0);
        }

        /// <summary>The pieces of the undeleted figures of a selection; null without a selection.</summary>
        static List<CurveSegment> Segmente(vdSelection sel)
        {
            if (sel == null) return null;
            var r = new List<CurveSegment>();
            foreach (vdFigure f in sel) if (f != null && !f.Deleted) r.AddRange(f.GetSegments());
            return r;
        }

        /// <summary>The part of a chain of pieces from distance <paramref name="d0"/> to <paramref name="d1"/> along it.</summary>
        static List<CurveSegment> Stueck(List<CurveSegment> segs, double d0, double d1)
        {
            var r = new List<CurveSegment>();
            double s = 0;
            foreach (var g in segs)
            {
                double l = g.Length, a = Math.Max(d0, s), b = Math.Min(d1, s + l);
                if (l > 0 && b - a > 1e-9)
                {
                    double t0 = (a - s) / l, t1 = (b - s) / l;
                    gPoint p = g.PointAt(t0), q = g.PointAt(t1);
                    r.Add(g.IsArc ? CurveSegment.FromBulge(p, q, Math.Tan(g.Sweep * (t1 - t0) / 4)) : CurveSegment.Line(p, q));
                }
                s += l;
            }
            return r;
        }

        /// <summary>A figure of the pieces, with the settings of <paramref name="vorlage"/>: a line, an arc, or a polyline.</summary>
        static vdFigure AusStueck(vdCurve vorlage, List<CurveSegment> stueck)
        {
            if (stueck.Count == 1 && !stueck[0].IsArc) return vorlage.Derived(new vdLine(stueck[0].P1, stueck[0].P2));
            if (stueck.Count == 1 && vorlage is vdArc)
            {
                var s = stueck[0];
                double sa = Math.Atan2(s.P1.y - s.Center.y, s.P1.x - s.Center.x), ea = Math.Atan2(s.P2.y - s.Center.y, s.P2.x - s.Center.x);
                if (s.Sweep < 0) (sa, ea) = (ea, sa);
                var arc = vorlage.Derived(new vdArc());
                arc.Center = s.Center; arc.Radius = s.Radius; arc.StartAngle = Globals.FixAngle(sa); arc.EndAngle = Globals.FixAngle(ea);
                return arc;
            }
            return vorlage.Derived(new vdPolyline { VertexList = CurveMath.ToVertexes(stueck, false) });
        }
    }
}
