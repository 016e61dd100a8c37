// Stands in for the outside CAD component MiviTro: the collections of the document (entities, tables by name, XProperties, palette, prints).
using System.Collections;
using MiviTro.Generics;
using MiviTro.Geometry;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;

namespace MiviTro.Professional.vdCollections
{
    public interface IvdObjectCollection : IEnumerable
    {
        int Count { get; }
        object Item(int index);
        void RemoveAll();
    }

    public interface IvdObjectCollectionAddItem
    {
        bool AddItem(object item);
    }

    /// <summary>The figures of a layout or block (or a free list of figures).</summary>
    public class vdEntities : vdArray<vdFigure>
    {
        vdDocument mDocument;
        vdPrimary mOwner;

        public vdEntities() { }

        internal void SetOwner(vdPrimary owner) => mOwner = owner;
        internal vdPrimary Owner => mOwner;

        public vdDocument Document => mDocument ?? mOwner?.Document;
        public void SetUnRegisterDocument(vdDocument doc) => mDocument = doc;

        /// <summary>The last figure, or null.</summary>
        public vdFigure Last => Count > 0 ? this[Count - 1] : null;

        protected override void OnAdded(vdFigure item)
        {
            if (item == null) return;
            var d = Document;
            if (d == null) return;
            if (mOwner != null) item.RegisterIn(d);
            else if (item.Document == null) item.SetUnRegisterDocument(d);
        }

        public bool AddItem(vdPrimary item) => item is vdFigure f && base.AddItem(f);

        public int GetObjectRealPosition(vdFigure f) => GetIndex(f);

        /// <summary>Puts <paramref name="f"/> in place of the item at <paramref name="index"/>; false for an index outside.</summary>
        public bool ReplaceItem(int index, vdFigure f)
        {
            if (index < 0 || index >= Count) return false;
            this[index] = f;
            return true;
        }

        /// <summary>Moves the figure to the start (drawn first, behind the others) or to the end.</summary>
        public void ChangeOrder(vdFigure f, bool toBack)
        {
            int i = GetIndex(f);
            if (i < 0) return;
            RemoveAt(i);
            if (toBack) InsertAt(0, f); else Add(f);
        }

        /// <summary>The polyline with the largest area.</summary>
        public vdPolyline BiggestPolyline() => this.OfType<vdPolyline>().Where(p => !p.Deleted).OrderByDescending(p => p.Area()).FirstOrDefault();

        /// <summary>Takes over the items of a list read from a file.</summary>
        internal void TakeFrom(vdEntities other)
        {
            if (other == null || other == this) return;
            foreach (vdFigure f in other.ToArray()) Add(f);
        }

        /// <summary>Lets go of the figures (the list is empty afterwards).</summary>
        public override void Dispose() => RemoveAll();

        /// <summary>Untyped enumeration (items are vdFigure).</summary>
        public new IEnumerator GetEnumerator()
        {
            for (int i = 0; i < Count; i++) yield return this[i];
        }
    }

    public class vdCurves : vdArray<vdCurve>
    {
        public vdCurves() { }
    }

    /// <summary>A named set of figures.</summary>
    public class vdSelection : vdArray<vdFigure>
    {
        [Flags]
        public enum AddItemCheck
        {
            Nochecking = 0,
            RemoveDeleted = 1,
            RemoveLocked = 2,
            RemoveInVisible = 4,
            All = 7,
        }

        private Dictionary<int, object> mdictionary = new Dictionary<int, object>();
        private vdArray<vdFigure> mList = new vdArray<vdFigure>();
        vdDocument mDocument;

        public vdSelection() { mList = new vdArray<vdFigure>(); ShareStoreWith(mList); }
        public vdSelection(string name) : this() { Name = name; }

        public string Name { get; set; } = "";
        public vdDocument Document => mDocument;
        public void SetUnRegisterDocument(vdDocument doc) => mDocument = doc;

        static int Key(vdFigure f) => f.Handle != null ? (int)f.Handle.Value : System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(f);

        protected override void OnAdded(vdFigure item)
        {
            if (item != null) mdictionary.TryAdd(Key(item), item);
        }
        protected override void OnRemoved(vdFigure item)
        {
            if (item != null && mdictionary.TryGetValue(Key(item), out var o) && o == item && GetIndex(item) < 0) mdictionary.Remove(Key(item));
        }
        protected override void OnCleared() => mdictionary.Clear();

        public override bool FindItem(vdFigure f) => f != null && mdictionary.TryGetValue(Key(f), out var o) ? o == f || GetIndex(f) >= 0 : GetIndex(f) >= 0;

        /// <summary>Adds the figure unless a check excludes it (already there, deleted, on a locked layer, invisible).</summary>
        public bool AddItem(vdFigure f, bool checkExisting, AddItemCheck check)
        {
            if (f == null) return false;
            if (checkExisting && FindItem(f)) return false;
            if ((check & AddItemCheck.RemoveDeleted) != 0 && f.Deleted) return false;
            if ((check & AddItemCheck.RemoveLocked) != 0 && f.Layer != null && f.Layer.Lock) return false;
            if ((check & AddItemCheck.RemoveInVisible) != 0 && (f.visibility != vdFigure.VisibilityEnum.Visible || (f.Layer != null && (!f.Layer.On || f.Layer.Frozen)))) return false;
            Add(f);
            return true;
        }

        public void AddRange(vdSelection other) => AddRange(other, AddItemCheck.Nochecking);
        public void AddRange(vdSelection other, AddItemCheck check)
        {
            if (other == null) return;
            foreach (vdFigure f in other.ToArray()) AddItem(f, false, check);
        }

        public Box GetBoundingBox()
        {
            var b = new Box();
            foreach (vdFigure f in this) if (f != null && !f.Deleted) b.AddBox(f.BoundingBox);
            return b;
        }

        public vdPolyline BiggestPolyline() => this.OfType<vdPolyline>().Where(p => !p.Deleted).OrderByDescending(p => p.Area()).FirstOrDefault();

        public void Transformby(Matrix m)
        {
            foreach (vdFigure f in ToArray()) f?.Transformby(m);
        }

        public void ChangeOrder(vdFigure f, bool toBack)
        {
            int i = GetIndex(f);
            if (i < 0) return;
            RemoveAt(i);
            if (toBack) InsertAt(0, f); else Add(f);
        }

        /// <summary>Fills the selection (emptied first) with the figures of the document that pass the filter.</summary>
        public void FilterSelect(vdFilterObject filter)
        {
            RemoveAll();
            var d = Document;
            if (d == null || filter == null) return;
            IEnumerable<vdLayout> layouts = filter.LayOuts.Count == 0 ? new[] { d.ActiveLayOut }
                : d.LayOuts.Cast<vdLayout>().Append(d.Model).Distinct().Where(l => filter.LayOuts.FindName(l.Name) >= 0);
            foreach (var lay in layouts)
                foreach (vdFigure f in lay.Entities)
                    if (f != null && (f.Layer == null || !f.Layer.Lock) && filter.Matches(f)) Add(f);
        }

        /// <summary>Keeps only the figures that pass the filter.</summary>
        public bool ApplyFilter(vdFilterObject filter)
        {
            if (filter == null) return false;
            foreach (vdFigure f in ToArray())
                if (f == null || !filter.Matches(f)) RemoveItem(f);
            return true;
        }

        /// <summary>Ends the set: it is empty afterwards (a named set stays in the document's list).</summary>
        public override void Dispose() => RemoveAll();
    }

    public class vdSelections : vdArray<vdSelection>
    {
        public vdSelections() { }

        public vdSelection FindName(string name)
        {
            foreach (vdSelection s in this) if (string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase)) return s;
            return null;
        }

        public vdSelection Last => Count > 0 ? this[Count - 1] : null;

        /// <summary>The selection of that name, made when missing.</summary>
        public vdSelection Add(string name, vdDocument doc)
        {
            var s = FindName(name);
            if (s != null) return s;
            s = new vdSelection(name);
            s.SetUnRegisterDocument(doc);
            Add(s);
            return s;
        }
    }

    /// <summary>Base of the collections whose entries are found by name through <c>mdictionary</c> (case-insensitive).</summary>
    public abstract class vdNamedCollection<T> : vdArray<T>, INameIndex where T : vdNamedPrimary
    {
        internal vdDocument mDocument;

        protected abstract Dictionary<string, object> Names { get; }

        public vdDocument Document => mDocument;

        protected override void OnAdded(T item)
        {
            if (item == null) return;
            item.mOwner = this;
            Names[item.Name] = item;
            if (mDocument != null) item.RegisterIn(mDocument);
        }
        protected override void OnRemoved(T item)
        {
            if (item != null && Names.TryGetValue(item.Name, out var o) && o == item) Names.Remove(item.Name);
        }
        protected override void OnCleared() => Names.Clear();

        void INameIndex.Rename(object entry, string oldName, string newName)
        {
            if (Names.TryGetValue(oldName, out var o) && o == entry) Names.Remove(oldName);
            Names[newName] = entry;
        }

        public T FindName(string name) => name != null && Names.TryGetValue(name, out var o) ? o as T : null;

        protected T AddNew(string name, Func<T> make)
        {
            var e = FindName(name);
            if (e != null) return e;
            e = make();
            e.SetUnRegisterDocument(mDocument);
            e.Name = name;
            Add(e);
            return e;
        }

        /// <summary>Copy of the entry of that name from another document, added here (the existing one when the name is taken).</summary>
        public T AddFromDocument(string name, vdDocument source)
        {
            var e = FindName(name);
            if (e != null) return e;
            var src = source == null ? null : FindInDocument(source, name);
            if (src == null) return null;
            var c = (T)Serialize.VdclFormat.CloneObject(src, mDocument);
            Add(c);
            return c;
        }

        protected abstract T FindInDocument(vdDocument d, string name);
    }

    public class vdLayers : vdNamedCollection<vdLayer>
    {
        private Dictionary<string, object> mdictionary = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        protected override Dictionary<string, object> Names => mdictionary;
        public vdLayers() { }
        public vdLayer Add(string name) => AddNew(name, () => new vdLayer());
        protected override vdLayer FindInDocument(vdDocument d, string name) => d.Layers.FindName(name);
    }

    public class vdLineTypes : vdNamedCollection<vdLineType>
    {
        private Dictionary<string, object> mdictionary = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        protected override Dictionary<string, object> Names => mdictionary;
        public vdLineTypes() { }
        public vdLineType Add(string name) => AddNew(name, () => new vdLineType());
        protected override vdLineType FindInDocument(vdDocument d, string name) => d.LineTypes.FindName(name);
    }

    public class vdBlocks : vdNamedCollection<vdBlock>
    {
        private Dictionary<string, object> mdictionary = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        protected override Dictionary<string, object> Names => mdictionary;
        public vdBlocks() { }
        public vdBlock Add(string name) => AddNew(name, () => new vdBlock());
        /// <summary>Adds a block (a clone comes typed as vdPrimary).</summary>
        public void Add(vdPrimary block) => base.Add((vdBlock)block);
        /// <summary>The block of that name in the document; when it has none, a block of the figures in the document's model.</summary>
        protected override vdBlock FindInDocument(vdDocument d, string name)
        {
            var b = d.Blocks.FindName(name);
            if (b != null) return b;
            b = new vdBlock(d, name);
            foreach (vdFigure f in d.Model.Entities) b.Entities.AddItem(f);
            return b;
        }
    }

    public class vdTextstyles : vdNamedCollection<vdTextstyle>
    {
        private Dictionary<string, object> mdictionary = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        protected override Dictionary<string, object> Names => mdictionary;
        public vdTextstyles() { }
        public vdTextstyle Add(string name) => AddNew(name, () => new vdTextstyle());
        public vdTextstyle Standard => FindName("Standard") ?? Add("Standard");
        protected override vdTextstyle FindInDocument(vdDocument d, string name) => d.TextStyles.FindName(name);
    }

    public class vdDimstyles : vdNamedCollection<vdDimstyle>
    {
        readonly Dictionary<string, object> mNames = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        protected override Dictionary<string, object> Names => mNames;
        public vdDimstyles() { }
        public vdDimstyle Add(string name) => AddNew(name, () => new vdDimstyle());
        /// <summary>Units of the dimension texts.</summary>
        public LUnits lunits { get; } = new LUnits();
        protected override vdDimstyle FindInDocument(vdDocument d, string name) => d.DimStyles.FindName(name);
    }

    public class vdLayouts : vdNamedCollection<vdLayout>
    {
        readonly Dictionary<string, object> mNames = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        protected override Dictionary<string, object> Names => mNames;
        public vdLayouts() { }
        public vdLayout Add(string name) => AddNew(name, () => new vdLayout());
        protected override vdLayout FindInDocument(vdDocument d, string name) => d.LayOuts.FindName(name);
    }

    public class vdImages : vdArray<vdImageDef>
    {
        public vdImages() { }
        public vdImageDef FindName(string fileName) => this.FirstOrDefault(i => string.Equals(i.FileName, fileName, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>The XProperties of an object; <c>mdictionary</c> maps a name to its property, or to a vdArray of them when several share it.</summary>
    public class vdXProperties : vdArray<vdXProperty>
    {
        private Dictionary<string, object> mdictionary = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public vdXProperties() { }

        void Index(vdXProperty p)
        {
            if (p?.Name == null) return;
            if (!mdictionary.TryGetValue(p.Name, out var o)) mdictionary[p.Name] = p;
            else if (o is vdXProperty single && single != p) mdictionary[p.Name] = new vdArray<vdXProperty> { single, p };
            else if (o is vdArray<vdXProperty> many && !many.FindItem(p)) many.Add(p);
        }

        void Unindex(vdXProperty p, string name)
        {
            if (name == null || !mdictionary.TryGetValue(name, out var o)) return;
            if (o == p) mdictionary.Remove(name);
            else if (o is vdArray<vdXProperty> many)
            {
                many.RemoveItem(p);
                if (many.Count == 1) mdictionary[name] = many[0];
                else if (many.Count == 0) mdictionary.Remove(name);
            }
        }

        protected override void OnAdded(vdXProperty item)
        {
            if (item == null) return;
            item.mOwner = this;
            Index(item);
        }
        protected override void OnRemoved(vdXProperty item)
        {
            if (item != null && GetIndex(item) < 0) Unindex(item, item.Name);
        }
        protected override void OnCleared() => mdictionary.Clear();

        internal void Rekey(vdXProperty p, string oldName)
        {
            Unindex(p, oldName);
            Index(p);
        }

        public vdXProperty FindName(string name)
        {
            if (name == null || !mdictionary.TryGetValue(name, out var o)) return null;
            return o as vdXProperty ?? ((vdArray<vdXProperty>)o)[0];
        }

        /// <summary>A new property of that name (the existing one when the name is taken).</summary>
        public vdXProperty Add(string name)
        {
            var p = FindName(name);
            if (p != null) return p;
            p = new vdXProperty { Name = name };
            Add(p);
            return p;
        }

        /// <summary>Value of the property of that name (null when missing); setting makes the property when missing.</summary>
        public object this[string name]
        {
            get => FindName(name)?.PropValue;
            set => Add(name).PropValue = value;
        }
    }

    public class vdPalette : vdArray<vdColor>
    {
        private vdArray<vdColor> m_items = new vdArray<vdColor>();

        public vdPalette()
        {
            ShareStoreWith(m_items);
            for (short i = 0; i < 256; i++) Add(new vdColor { ColorIndex = i == 0 ? (short)7 : i });
        }
    }

    public class vdPrimariesList : vdArray<vdPrimary>
    {
        public vdPrimariesList() { }
        public bool FindItem(vdBlock b) => GetIndex(b) >= 0;
    }

    public class vdPrintArray : vdArray<vdPrint>
    {
        private vdArray<vdPrint> mList = new vdArray<vdPrint>();
        public vdPrintArray() { ShareStoreWith(mList); }
    }

    public class SelectedObjectEntity
    {
        public SelectedObjectEntity(vdFigure entity, Matrix objectToWorld) { Entity = entity; ObjectToWorldMatrix = objectToWorld; }
        public vdFigure Entity { get; }
        public Matrix ObjectToWorldMatrix { get; }
    }

    public class SelectedObject
    {
        public SelectedObject(SelectedObjectEntity entity, IEnumerable<SelectedObjectEntity> owners)
        {
            SelectedEntity = entity;
            foreach (var o in owners) Owners.Add(o);
        }
        /// <summary>The inserts that hold the figure, outermost first.</summary>
        public vdArray<SelectedObjectEntity> Owners { get; } = new vdArray<SelectedObjectEntity>();
        public SelectedObjectEntity SelectedEntity { get; }
    }

    public class SelectedObjectArray : vdArray<SelectedObject>
    {
        public SelectedObjectArray() { }
    }

    /// <summary>Picking and window selection of figures.</summary>
    internal static class SelectionMath
    {
        public static bool Hits(vdFigure f, gPoint p, double tol)
        {
            var segs = f.GetSegments();
            if (segs.Count > 0) return segs.Any(s => s.DistanceTo(p) <= tol);
            var b = f.BoundingBox;
            return !b.IsEmpty && p.x >= b.Left - tol && p.x <= b.Right + tol && p.y >= b.Bottom - tol && p.y <= b.Top + tol;
        }

        static bool InWindow(vdFigure f, Matrix m, gPoints window, bool crossing)
        {
            var segs = f.GetSegments().Select(s => s.Transformed(m)).ToList();
            var poly = window.ToArray();
            if (segs.Count == 0)
            {
                var b = new Box(f.BoundingBox);
                if (b.IsEmpty) return false;
                b.TransformBy(m);
                var corners = new[] { b.Min, b.LowerRight, b.Max, b.UpperLeft };
                return crossing ? corners.Any(c => CurveMath.PointInPolygon(poly, c)) : corners.All(c => CurveMath.PointInPolygon(poly, c));
            }
            var pts = CurveMath.Sample(segs, 16);
            bool allIn = pts.All(p => CurveMath.PointInPolygon(poly, p) || OnPolygon(poly, p));
            if (allIn) return true;
            if (!crossing) return false;
            if (pts.Any(p => CurveMath.PointInPolygon(poly, p))) return true;
            var wsegs = new List<CurveSegment>();
            for (int i = 0; i < poly.Length; i++) wsegs.Add(CurveSegment.Line(poly[i], poly[(i + 1) % poly.Length]));
            return segs.Any(s => wsegs.Any(w => CurveMath.Intersect(s, w).Count > 0));
        }

        static bool OnPolygon(gPoint[] poly, gPoint p)
        {
            for (int i = 0; i < poly.Length; i++)
                if (CurveSegment.Line(poly[i], poly[(i + 1) % poly.Length]).DistanceTo(p) < 1e-9) return true;
            return false;
        }

        public static void Collect(vdFigure f, Matrix m, List<SelectedObjectEntity> owners, gPoints window, bool crossing, SelectedObjectArray r)
        {
            if (f is vdInsert ins && ins.Block != null)
            {
                Matrix im = ins.InsertMatrix() * m;
                var path = new List<SelectedObjectEntity>(owners) { new SelectedObjectEntity(ins, m) };
                foreach (vdFigure inner in ins.Block.Entities)
                    if (inner != null && !inner.Deleted) Collect(inner, im, path, window, crossing, r);
                return;
            }
            if (InWindow(f, m, window, crossing)) r.Add(new SelectedObject(new SelectedObjectEntity(f, m), owners));
        }
    }
}
