// Stands in for the outside CAD component MiviTro: interactive actions, the user input utility (answers queued by tests)
// and the command actions of a document.
using System.Drawing;
using MiviTro.Generics;
using MiviTro.Geometry;
using MiviTro.Professional.ActionUtilities;
using MiviTro.Professional.Constants;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using MiviTro.Render;
using MiviTro.Serialize;

namespace MiviTro.Actions
{
    public enum StatusCode
    {
        Success = 0,
        Cancel = 1,
        Error = 2,
        Normal = 3,
    }

    [Flags]
    public enum ValueTypeEnum
    {
        None = 0,
        TypeAngle = 1,
        TypeDistance = 2,
        TypePoint = 4,
        REFPOINT = 8,
    }

    /// <summary>The render an action draws its rubber band with (draws nothing in the stand-in).</summary>
    public class ActionWrapperRender : vdRender
    {
        public ActionWrapperRender() { }
        public ActionWrapperRender(vdDocument doc) : base(doc) { }
    }

    /// <summary>A running user action (point, distance, selection input) with its snap and tracking state.</summary>
    public class BaseAction
    {
        public static class valueType
        {
            public const ValueTypeEnum REFPOINT = ValueTypeEnum.REFPOINT;
        }

        public BaseAction() { Render = new ActionWrapperRender(); }
        public BaseAction(object owner, vdDocument doc) { Owner = owner; Document = doc; Render = new ActionWrapperRender(doc); }

        public vdDocument Document { get; }
        public object Owner { get; set; }
        public ActionWrapperRender Render { get; set; }
        public bool SendKeyEvents { get; set; }
        public bool WaitingPoint { get; set; }
        public gPoint ReferencePoint { get; set; }
        public ValueTypeEnum ValueTypeProp { get; set; }
        public gPoint MouseLocation { get; set; } = new gPoint();
        public gPoint OrthoPoint { get; set; } = new gPoint();
        public bool IsOrthoPointFixed { get; set; }
        public bool IsPolarTrackOn { get; set; }
        public OsnapPoint LockOsnapExtension { get; set; }
        public OsnapPoint CurrentOsnap { get; set; }
        public OsnapPoints osnapPoints { get; set; }

        /// <summary>Pixel rectangle of the pick box round the mouse.</summary>
        public Rectangle GetMousePickRectangle()
        {
            int s = Render.GlobalProperties.PickSize;
            var p = Render.World2Pixelmatrix.Transform2GDIPoint(MouseLocation);
            return new Rectangle(p.X - s, p.Y - s, 2 * s, 2 * s);
        }

        public void GetUnits(out LUnits lunits, out AUnits aunits)
        {
            lunits = Document?.lunits ?? new LUnits();
            aunits = Document?.aunits ?? new AUnits();
        }

        public void PureDrawOsnaps(OsnapPoint osnap, vdRender render) { }

        /// <summary>Orders the start and end angle of an arc extension so that the arc runs counter-clockwise from the snap point to <paramref name="point"/>.</summary>
        public static void FixArcOsnapExtension(OsnapPoint osnap, gPoint point, ref double startAngle, ref double endAngle)
        {
            if (osnap?.ObjectSnap is not IArcSegment arc) return;
            gPoint c = (arc.ECSMatrix.GetInvertion() * osnap.Object2World).Transform(arc.Center);
            double a = Globals.GetAngle(c, point);
            double s = Globals.GetAngle(c, osnap.GetPosition(OsnapPoint.PointCoordSystem.World));
            if (Globals.FixAngle(a - s) <= Math.PI) { startAngle = s; endAngle = a; }
            else { startAngle = a; endAngle = s; }
        }
    }

    public class BaseActionList : vdArray<BaseAction>
    {
        public BaseActionList() { }
    }
}

namespace MiviTro.Professional.ActionUtilities
{
    using MiviTro.Actions;

    /// <summary>
    /// The user's answers to the pick functions of <see cref="ActionUtility"/>, queued by a test.
    /// With an empty queue every pick answers Cancel. Queue: a gPoint (point, corner, reference point),
    /// a double (distance or number), an int, a string, a vdSelection, a vdFigure (entity; a following gPoint is its pick point),
    /// or null / StatusCode.Cancel for a cancel. A queued point is caught by the document's object snap and ortho like a mouse pick.
    /// </summary>
    public static class UserAnswers
    {
        static readonly Queue<object> sQueue = new Queue<object>();
        public static void Enqueue(params object[] answers) { lock (sQueue) foreach (var a in answers) sQueue.Enqueue(a); }
        public static void Clear() { lock (sQueue) sQueue.Clear(); }
        public static int Count { get { lock (sQueue) return sQueue.Count; } }
        internal static bool Next(out object answer)
        {
            lock (sQueue)
            {
                if (sQueue.Count == 0) { answer = null; return false; }
                answer = sQueue.Dequeue();
                return !(answer is null || answer is StatusCode.Cancel);
            }
        }
        internal static bool NextIs<T>(out T value)
        {
            lock (sQueue)
            {
                if (sQueue.Count > 0 && sQueue.Peek() is T t) { sQueue.Dequeue(); value = t; return true; }
            }
            value = default;
            return false;
        }
    }

    /// <summary>The user input functions of a document.</summary>
    public class ActionUtility
    {
        readonly vdDocument mDoc;
        object mAcceptedStrings;

        public ActionUtility() { }
        public ActionUtility(vdDocument doc) { mDoc = doc; }

        public void SetAcceptedStringValues(object values, object defaultValue) => mAcceptedStrings = values;

        public StatusCode getUserPoint(out gPoint point) => getUserPoint(out point, null);

        /// <summary>A picked point: caught by the object snap, else (with <paramref name="reference"/> and ortho on) put square to the reference.</summary>
        internal StatusCode getUserPoint(out gPoint point, gPoint reference)
        {
            point = null;
            if (!UserAnswers.Next(out var a) || a is not gPoint p) return StatusCode.Cancel;
            point = Gefangen(p, reference);
            if (mDoc != null) mDoc.LastPoint = new gPoint(point);
            return StatusCode.Success;
        }

        gPoint Gefangen(gPoint p, gPoint reference)
        {
            if (mDoc == null) return new gPoint(p);
            var modi = mDoc.osnapMode & ~(OsnapMode.DISABLE | OsnapMode.TRACK | OsnapMode.TRACKS);
            if (modi != OsnapMode.NONE && (mDoc.osnapMode & OsnapMode.DISABLE) == 0)
            {
                // The nearest snap point within the pick box; a point merely on a figure (Nea) only when no other is there.
                double fang = mDoc.GlobalRenderProperties.PickSize * mDoc.ActiveLayOut.Render.PixelSize;
                var punkte = new OsnapPoints();
                foreach (vdFigure f in mDoc.ActiveLayOut.Entities)
                    if (f != null && !f.Deleted && (f.Layer == null || !f.Layer.Frozen)) f.getOsnapPoints(new Matrix(), modi, p, reference ?? mDoc.LastPoint, -1, punkte);
                var bester = punkte.Where(o => o.Distance2D(p) <= fang).OrderBy(o => o.Mode == OsnapMode.Nea).ThenBy(o => o.Distance2D(p)).FirstOrDefault();
                if (bester != null) return new gPoint(bester.GetPosition(OsnapPoint.PointCoordSystem.World));
            }
            if (mDoc.OrthoMode && reference != null)
                return Math.Abs(p.x - reference.x) >= Math.Abs(p.y - reference.y) ? new gPoint(p.x, reference.y, p.z) : new gPoint(reference.x, p.y, p.z);
            return new gPoint(p);
        }

        public object getUserPoint() => getUserPoint(out gPoint p) == StatusCode.Success ? p : null;

        /// <summary>A point picked relative to <paramref name="reference"/>, or a typed string; null on cancel.</summary>
        public object getUserRefPoint(gPoint reference)
        {
            if (!UserAnswers.Next(out var a)) return null;
            if (a is gPoint p) { var g = Gefangen(p, reference); if (mDoc != null) mDoc.LastPoint = new gPoint(g); return g; }
            return a as string;
        }

        /// <summary>The diagonal (as a Vector) from <paramref name="corner"/> to the picked opposite corner; null on cancel.</summary>
        public object getUserRect(gPoint corner)
        {
            if (!UserAnswers.Next(out var a)) return null;
            if (a is Vector v) return new Vector(v);
            if (a is gPoint p) return new Vector(corner, p);
            return null;
        }

        /// <summary>A distance: a typed number, or the distance from <paramref name="from"/> to a picked point; null on cancel.</summary>
        public object getUserDist(gPoint from)
        {
            if (!UserAnswers.Next(out var a)) return null;
            if (a is double d) return d;
            if (a is int i) return (double)i;
            if (a is gPoint p && from != null) return from.Distance3D(p);
            return a as string;
        }

        public StatusCode getUserDouble(out double value)
        {
            value = 0;
            if (!UserAnswers.Next(out var a)) return StatusCode.Cancel;
            switch (a)
            {
                case double d: value = d; return StatusCode.Success;
                case int i: value = i; return StatusCode.Success;
                case string s when double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var d2): value = d2; return StatusCode.Success;
            }
            return StatusCode.Error;
        }

        public StatusCode getUserInt(out int value)
        {
            value = 0;
            if (!UserAnswers.Next(out var a)) return StatusCode.Cancel;
            switch (a)
            {
                // A typed whole number answers Normal (GetBenutzerGanzzahl takes the value only then).
                case int i: value = i; return StatusCode.Normal;
                case double d when d == Math.Floor(d): value = (int)d; return StatusCode.Normal;
                case string s when int.TryParse(s, out var i2): value = i2; return StatusCode.Normal;
            }
            return StatusCode.Error;
        }

        public string getUserString() => UserAnswers.Next(out var a) ? a as string ?? Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture) : null;

        /// <summary>A picked figure and the pick point (a queued gPoint right after the figure; else the figure's first grip).</summary>
        public StatusCode getUserEntity(out vdFigure entity, out gPoint pickPoint)
        {
            entity = null; pickPoint = null;
            if (!UserAnswers.Next(out var a)) return StatusCode.Cancel;
            if (a is gPoint gp && mDoc != null)
            {
                entity = mDoc.ActiveLayOut.PickAt(gp, mDoc.GlobalRenderProperties.PickSize * mDoc.ActiveLayOut.Render.PixelSize);
                pickPoint = new gPoint(gp);
                return entity != null ? StatusCode.Success : StatusCode.Error;
            }
            if (a is not vdFigure f) return StatusCode.Error;
            entity = f;
            pickPoint = UserAnswers.NextIs(out gPoint p) ? new gPoint(p) : f.GetGripPoints() is { Count: > 0 } g ? g[0] : new gPoint();
            return StatusCode.Success;
        }

        /// <summary>The user's selection (also kept as "VDRAW_PREVIOUS_SELSET"); null on cancel.</summary>
        public vdSelection getUserSelection()
        {
            if (!UserAnswers.Next(out var a)) return null;
            vdSelection sel = a switch
            {
                vdSelection s => s,
                vdFigure f => new vdSelection { f },
                _ => null,
            };
            if (sel == null) return null;
            if (mDoc != null)
            {
                sel.SetUnRegisterDocument(mDoc);
                var prev = mDoc.Selections.Add("VDRAW_PREVIOUS_SELSET", mDoc);
                if (prev != sel) { prev.RemoveAll(); prev.AddRange(sel); }
            }
            return sel;
        }

        /// <summary>Window selection from <paramref name="firstCorner"/> to a queued second corner; figures inside (or crossing) it.</summary>
        public StatusCode getUserStartWindowSelection(bool crossing, gPoint firstCorner, out vdSelection selection, out Box window)
        {
            selection = null; window = null;
            if (!UserAnswers.Next(out var a) || a is not gPoint p) return StatusCode.Cancel;
            window = new Box(firstCorner, p);
            selection = new vdSelection();
            selection.SetUnRegisterDocument(mDoc);
            if (mDoc != null)
            {
                var poly = new gPoints { window.Min, window.LowerRight, window.Max, window.UpperLeft };
                foreach (SelectedObject so in mDoc.ActiveLayOut.GetTransformedSelectedObjects(poly, crossing))
                {
                    var top = so.Owners.Count > 0 ? so.Owners[0].Entity : so.SelectedEntity.Entity;
                    if (!selection.FindItem(top) && (top.Layer == null || !top.Layer.Lock)) selection.Add(top);
                }
            }
            return StatusCode.Success;
        }
    }

    /// <summary>The commands of a document. Commands that need the user (a "USER" argument) take their input from <see cref="UserAnswers"/>.</summary>
    public partial class vdCommandAction
    {
        readonly vdDocument mDoc;

        public vdCommandAction() { }
        public vdCommandAction(vdDocument doc) { mDoc = doc; }

        vdLayout Layout => mDoc.ActiveLayOut;
        /// <summary>The commands run so far and their result (the stand-in's command log).</summary>
        public List<string> Log { get; } = new List<string>();

        bool Run(string name, Func<bool> body)
        {
            if (mDoc != null && !mDoc.RaiseActionStart(name)) return false;
            mDoc?.UndoHistory.StoreUndoGroup(true);
            bool ok;
            try { ok = body(); }
            finally { mDoc?.UndoHistory.StoreUndoGroup(false); }
            Log.Add(name + (ok ? "" : " (cancelled)"));
            mDoc?.RaiseActionEnd(name);
            if (ok && mDoc != null) mDoc.IsModified = true;
            return ok;
        }

        gPoint Point(object arg, gPoint reference = null)
        {
            if (arg is gPoint p) return p;
            if (arg is string s && s == "USER" && mDoc.ActionUtility.getUserPoint(out var up, reference) == StatusCode.Success) return up;
            return null;
        }

        vdSelection Selection(object arg)
        {
            switch (arg)
            {
                case vdSelection s: return s;
                case vdFigure f: return new vdSelection { f };
                case string s when s == "USER": return mDoc.ActionUtility.getUserSelection();
            }
            return null;
        }

        double? Number(object arg, gPoint from)
        {
            switch (arg)
            {
                case double d: return d;
                case int i: return i;
                case string s when s == "USER":
                    return mDoc.ActionUtility.getUserDist(from) is double dd ? dd : null;
                case string s when double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var d2): return d2;
            }
            return null;
        }

        void AddNew(vdFigure f)
        {
            if (f.Document == null) f.SetUnRegisterDocument(mDoc);
            Layout.Entities.AddItem(f);
        }

        public void Prompt(string text) => mDoc?.Prompt(text);
        public void Cancel() { }
        public void RegenAll() { }
        /// <summary>"begin"/"end" bracket one undo group; "u"/"undo" takes the last step back, "r"/"redo" does it again.</summary>
        public void Undo(string what)
        {
            if (mDoc == null || what == null) return;
            switch (what.ToLowerInvariant())
            {
                case "begin": mDoc.UndoHistory.StoreUndoGroup(true); break;
                case "end": mDoc.UndoHistory.StoreUndoGroup(false); break;
                case "u": case "undo": Log.Add("Undo" + (mDoc.UndoHistory.Undo() ? "" : " (nothing)")); break;
                case "r": case "redo": Log.Add("Redo" + (mDoc.UndoHistory.Redo() ? "" : " (nothing)")); break;
            }
        }

        public bool CmdLine(object points) => Run("Line", () =>
        {
            var p1 = Point(points is gPoints g && g.Count > 0 ? g[0] : "USER");
            if (p1 == null) return false;
            bool any = false;
            if (points is gPoints pts)
                for (int i = 1; i < pts.Count; i++) { AddNew(new vdLine(mDoc, pts[i - 1], pts[i])); any = true; }
            else
                for (var p2 = Point("USER", p1); p2 != null; p1 = p2, p2 = Point("USER", p1)) { AddNew(new vdLine(mDoc, p1, p2)); any = true; }
            return any;
        });

        public bool CmdPolyLine(object points) => Run("Polyline", () =>
        {
            var v = new Vertexes();
            if (points is gPoints pts) v.AddRange(pts);
            else for (var p = Point("USER"); p != null; p = Point("USER", p)) v.Add(p);
            if (v.Count < 2) return false;
            AddNew(new vdPolyline(mDoc, v));
            return true;
        });

        public bool CmdRect(object corner1, object corner2) => Run("Rect", () =>
        {
            var p1 = Point(corner1);
            if (p1 == null) return false;
            var p2 = Point(corner2);
            if (p2 == null) return false;
            var r = new vdRect(mDoc, new gPoint(Math.Min(p1.x, p2.x), Math.Min(p1.y, p2.y), p1.z), Math.Abs(p2.x - p1.x), Math.Abs(p2.y - p1.y), 0);
            AddNew(r);
            return true;
        });

        public void CmdArc(string how, object p1, object p2, object p3) => Run("Arc", () =>
        {
            var a = Point(p1 ?? "USER"); var b = a == null ? null : Point(p2 ?? "USER"); var c = b == null ? null : Point(p3 ?? "USER");
            if (a == null || b == null || c == null) return false;
            // arc through three points
            double d = 2 * (a.x * (b.y - c.y) + b.x * (c.y - a.y) + c.x * (a.y - b.y));
            if (Math.Abs(d) < 1e-12) return false;
            double a2 = a.x * a.x + a.y * a.y, b2 = b.x * b.x + b.y * b.y, c2 = c.x * c.x + c.y * c.y;
            var m = new gPoint((a2 * (b.y - c.y) + b2 * (c.y - a.y) + c2 * (a.y - b.y)) / d, (a2 * (c.x - b.x) + b2 * (a.x - c.x) + c2 * (b.x - a.x)) / d, a.z);
            double sa = Globals.GetAngle(m, a), ea = Globals.GetAngle(m, c);
            if (d < 0) (sa, ea) = (ea, sa);
            AddNew(new vdArc(mDoc, m, m.Distance2D(a), sa, ea));
            return true;
        });

        public bool CmdText(object text, object insertion, object height, object rotation) => Run("Text", () =>
        {
            var p = Point(insertion ?? "USER");
            if (p == null) return false;
            string s = text as string;
            if (s == null || s == "USER") s = mDoc.ActionUtility.getUserString();
            if (s == null) return false;
            var t = new vdText(mDoc) { TextString = s, InsertionPoint = p };
            if (Number(height, p) is double h) t.Height = h;
            if (rotation is double r) t.Rotation = r;
            AddNew(t);
            return true;
        });

        public bool CmdCopy(object what, gPoint from, object to) => Run("Copy", () =>
        {
            var sel = Selection(what);
            var a = Point(from ?? (object)"USER");
            var b = a == null ? null : Point(to, a);
            if (sel == null || a == null || b == null) return false;
            var m = new Matrix();
            m.TranslateMatrix(b - a);
            foreach (vdFigure f in sel.ToArray())
            {
                var c = (vdFigure)f.Clone(mDoc);
                c.Transformby(m);
                AddNew(c);
            }
            return true;
        });

        public bool CmdMove(object what, gPoint from, object to) => Run("Move", () =>
        {
            var sel = Selection(what);
            var a = Point(from ?? (object)"USER");
            var b = a == null ? null : Point(to, a);
            if (sel == null || a == null || b == null) return false;
            var m = new Matrix();
            m.TranslateMatrix(b - a);
            sel.Transformby(m);
            return true;
        });

        public void CmdRotate(vdSelection sel, object basePoint, object angle, object unused) => Run("Rotate", () =>
        {
            var s = Selection(sel);
            var c = Point(basePoint);
            if (s == null || c == null) return false;
            double? a = angle is double d ? d : angle is string str && str == "USER" && mDoc.ActionUtility.getUserDouble(out var ud) == StatusCode.Success ? ud * Math.PI / 180 : null;
            if (a == null) return false;
            var m = new Matrix();
            m.TranslateMatrix(-c);
            m.RotateZMatrix(a.Value);
            m.TranslateMatrix(c);
            s.Transformby(m);
            return true;
        });

        public void CmdScale(vdSelection sel, gPoint basePoint, double factor) => Run("Scale", () =>
        {
            var s = Selection(sel);
            var c = Point(basePoint ?? (object)"USER");
            if (s == null || c == null) return false;
            var m = new Matrix();
            m.TranslateMatrix(-c);
            m.ScaleMatrix(factor, factor, factor);
            m.TranslateMatrix(c);
            s.Transformby(m);
            return true;
        });

        public void CmdMirror(vdSelection sel, gPoint p1, gPoint p2, string keepSource) => Run("Mirror", () =>
        {
            var s = Selection(sel);
            var a = Point(p1 ?? (object)"USER");
            var b = a == null ? null : Point(p2 ?? (object)"USER", a);
            if (s == null || a == null || b == null) return false;
            double ang = Globals.GetAngle(a, b);
            var m = new Matrix();
            m.TranslateMatrix(-a);
            m.RotateZMatrix(-ang);
            m.ScaleMatrix(1, -1, 1);
            m.RotateZMatrix(ang);
            m.TranslateMatrix(a);
            if (keepSource == "USER") keepSource = mDoc.ActionUtility.getUserString();
            bool erase = keepSource != null && keepSource.StartsWith("Y", StringComparison.OrdinalIgnoreCase);
            foreach (vdFigure f in s.ToArray())
            {
                var c = (vdFigure)f.Clone(mDoc);
                c.Transformby(m);
                AddNew(c);
                if (erase) f.Deleted = true;
            }
            return true;
        });

        public void CmdErase(object what) => Run("Erase", () =>
        {
            var sel = Selection(what);
            if (sel == null) return false;
            foreach (vdFigure f in sel) if (f != null) f.Deleted = true;
            return true;
        });

        /// <summary>Replaces each figure by its parts (an insert by its block's figures).</summary>
        public void CmdExplode(object what) => Run("Explode", () =>
        {
            var sel = Selection(what);
            if (sel == null) return false;
            foreach (vdFigure f in sel.ToArray())
            {
                var parts = f?.Explode();
                if (parts == null) continue;
                foreach (vdFigure p in parts) AddNew(p);
                f.Deleted = true;
            }
            return true;
        });

        /// <summary>Offset of a curve by <paramref name="dist"/> to the side of <paramref name="side"/>; the result is added to the layout.</summary>
        public bool CmdOffset(object what, double dist, object side) => Run("Offset", () =>
        {
            vdFigure f = what as vdFigure;
            if (f == null && what is string s && s == "USER" && mDoc.ActionUtility.getUserEntity(out var e, out _) == StatusCode.Success) f = e;
            var sp = Point(side);
            if (f == null || sp == null) return false;
            vdFigure res = OffsetTowards(f, Math.Abs(dist), sp);
            if (res == null) return false;
            AddNew(res);
            return true;
        });

        static vdFigure OffsetTowards(vdFigure f, double d, gPoint side)
        {
            switch (f)
            {
                case vdCircle c:
                    {
                        double r = c.Center.Distance2D(side) < c.Radius ? c.Radius - d : c.Radius + d;
                        if (r <= 0) return null;
                        var n = c.Derived(new vdCircle()); n.Center = c.Center; n.Radius = r; return n;
                    }
                case vdRect rc:
                    return OffsetTowards(rc.AsPolyline(), d, side);
                case vdCurve cv:
                    {
                        var pl = cv as vdPolyline ?? new vdPolyline { VertexList = CurveMath.ToVertexes(cv.GetSegments(), false) };
                        if (pl != cv) pl = cv.Derived(pl);
                        var segs = pl.GetSegments();
                        if (segs.Count == 0) return null;
                        bool right;
                        if (pl.IsClosed)
                        {
                            bool inside = CurveMath.PointInside(segs, side);
                            bool ccw = !pl.IsClockwise();
                            right = inside ? !ccw : ccw;
                        }
                        else
                        {
                            var (i, t, _) = CurveMath.Nearest(segs, side);
                            var tan = segs[i].TangentAt(t);
                            var q = segs[i].PointAt(t);
                            right = tan.x * (side.y - q.y) - tan.y * (side.x - q.x) < 0;
                        }
                        var off = pl.getOffsetCurve(right ? d : -d);
                        return off.Count > 0 ? off[0] : null;
                    }
            }
            return null;
        }

        public void CmdJoin(string what) => Run("Join", () =>
        {
            var sel = Selection(what);
            if (sel == null || sel.Count == 0) return false;
            var pl = new vdPolyline();
            var taken = pl.JoinEntities(sel, Globals.DefaultLinearEquality * 1e6);
            if (taken.Count == 0) return false;
            foreach (vdFigure f in taken) f.Deleted = true;
            AddNew(pl);
            return true;
        });
        public void CmdDim(VdConstDimType type, object p1, object p2, object p3) => Run("Dim", () =>
        {
            gPoint a, b, pos;
            if (p1 is gPoints pts && pts.Count >= 2) { a = pts[0]; b = pts[1]; pos = p2 as gPoint; }
            else { a = Point(p1); b = a == null ? null : Point(p2); pos = null; }
            pos ??= Point("USER");
            if (a == null || b == null || pos == null) return false;
            var dim = new vdDimension(mDoc) { dimType = type, DefPoint1 = a, DefPoint2 = b, LinePosition = pos };
            if (p3 is double rot && type == VdConstDimType.dim_Rotated) dim.Rotation = rot;
            AddNew(dim);
            return true;
        });
        public void CmdDimArc(string a, string b, string c) => Run("DimArc", () => false);
        public void CmdDimPolyline(string a, string b) => Run("DimPolyline", () => false);
        public void CmdImage(string file, object position) => Run("Image", () =>
        {
            var p = Point(position);
            if (p == null || string.IsNullOrEmpty(file) || file == "USER") return false;
            var def = mDoc.Images.FindName(file) ?? new vdImageDef { FileName = file };
            if (!mDoc.Images.FindItem(def)) mDoc.Images.Add(def);
            int w = 0, h = 0;
            try { using var img = Image.FromFile(file); w = img.Width; h = img.Height; } catch (Exception e) when (e is IOException or OutOfMemoryException or ArgumentException) { }
            AddNew(new vdImage(mDoc) { ImageDefinition = def, InsertionPoint = p, Width = w, Height = h });
            return true;
        });

        /// <summary>Inserts the named block (made from a drawing file when <paramref name="block"/> is a path and no block has that name).</summary>
        public bool CmdInsert(object block, object position, double xscale, double yscale, object rotation) => Run("Insert", () =>
        {
            string name = block as string;
            // "=path" inserts the drawing file as a block named after the file.
            bool ausDatei = name != null && name.StartsWith('=');
            if (ausDatei) name = name[1..];
            vdBlock b = block as vdBlock ?? (name == null || ausDatei ? null : mDoc.Blocks.FindName(name));
            if (b == null && name != null && File.Exists(name))
            {
                var src = new vdDocument();
                if (!src.Open(name)) return false;
                b = mDoc.Blocks.Add(Path.GetFileNameWithoutExtension(name));
                foreach (vdFigure f in src.Model.Entities) b.Entities.AddItem((vdFigure)f.Clone(mDoc));
            }
            if (b == null) return false;
            var p = Point(position);
            if (p == null) return false;
            double rot = rotation switch { double d => d, int i => i, _ => 0 };
            AddNew(new vdInsert(mDoc, b, p, rot, xscale, yscale, 1));
            return true;
        });


        /// <summary>A block of the selected figures (copies) with the given base point.</summary>
        public void CmdMakeBlock(string name, object basePoint, object what) => Run("MakeBlock", () =>
        {
            if (string.IsNullOrEmpty(name) || name == "USER") name = mDoc.ActionUtility.getUserString();
            var bp = Point(basePoint);
            var sel = Selection(what);
            if (string.IsNullOrEmpty(name) || bp == null || sel == null) return false;
            // A block of that name is redefined; the figures go into the block and leave the drawing.
            var b = mDoc.Blocks.FindName(name) ?? mDoc.Blocks.Add(name);
            b.Entities.RemoveAll();
            b.Origin = new gPoint(bp);
            foreach (vdFigure f in sel)
                if (f != null && !f.Deleted) { b.Entities.AddItem((vdFigure)f.Clone(mDoc)); f.Deleted = true; }
            return true;
        });

        /// <summary>Writes the selection as a DXF file with the given base point.</summary>
        public bool CmdWriteBlock(vdSelection sel, gPoint basePoint, string path) => Run("WriteBlock", () =>
        {
            if (sel == null || string.IsNullOrEmpty(path)) return false;
            try { DxfFormat.Write(mDoc, sel.Cast<vdFigure>(), basePoint ?? new gPoint(), path); }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException) { return false; }
            return true;
        });

        /// <summary>Selects: "USER" asks the user; the selection becomes "VDRAW_PREVIOUS_SELSET".</summary>
        public bool CmdSelect(string what) => Run("Select", () =>
        {
            var prev = mDoc.Selections.Add("VDRAW_PREVIOUS_SELSET", mDoc);
            if (what != null && what.Equals("ALL", StringComparison.OrdinalIgnoreCase))
            {
                prev.RemoveAll();
                foreach (vdFigure f in Layout.Entities) if (f != null && !f.Deleted) prev.Add(f);
                return true;
            }
            return mDoc.ActionUtility.getUserSelection() != null;
        });

        public bool CmdClipCut(vdSelection sel) => Run("ClipCut", () =>
        {
            if (sel == null) return false;
            Clipboard.RemoveAll();
            foreach (vdFigure f in sel) if (f != null) { Clipboard.Add((vdFigure)f.Clone(mDoc)); f.Deleted = true; }
            return true;
        });

        public bool CmdClipPaste(gPoint at) => Run("ClipPaste", () =>
        {
            if (Clipboard.Count == 0 || at == null) return false;
            var b = new Box();
            foreach (vdFigure f in Clipboard) b.AddBox(f.BoundingBox);
            var m = new Matrix();
            m.TranslateMatrix(at - b.Min);
            foreach (vdFigure f in Clipboard)
            {
                var c = (vdFigure)f.Clone(mDoc);
                c.Transformby(m);
                AddNew(c);
            }
            return true;
        });

        static readonly vdEntities Clipboard = new vdEntities();

        public static void CmdTextStyleDialogEx(vdDocument doc) { }
    }
}
