// Stand-in for the Xbim.Common storage layer (Xbim.Essentials): attribute layouts of the entities, the
// entity classes per schema, the conversion between stored STEP values and typed properties, the
// instance collection, and reading/writing a model from/to an exchange file through IfcStep.
using System.Collections;
using IfcStep;
using Xbim.Common.Step21;

namespace Xbim.Common
{
    internal sealed class EntityLayout
    {
        public static readonly EntityLayout Empty = new("", []);
        private readonly string[] attributes;
        private readonly bool[] select;
        private readonly Dictionary<string, int> index = [];

        public EntityLayout(string name, IEnumerable<string> attributeNames)
        {
            Name = name;
            // A leading @ marks a select attribute: its defined values are written with their type.
            var names = attributeNames.ToArray();
            attributes = names.Select(a => a.TrimStart('@')).ToArray();
            select = names.Select(a => a.StartsWith('@')).ToArray();
            for (int i = 0; i < attributes.Length; i++) index.TryAdd(attributes[i], i);
        }

        public string Name { get; }
        public int Count => attributes.Length;
        public int IndexOf(string attribute) => index.TryGetValue(attribute, out var i) ? i : -1;
        public bool IsSelect(int i) => i < select.Length && select[i];
        public string AttributeAt(int i) => (select[i] ? "@" : "") + attributes[i];
        public EntityLayout Renamed(string name) => new(name, Enumerable.Range(0, Count).Select(AttributeAt));
    }

    /// <summary>Entity classes and layouts of IFC4 and IFC2X3, by STEP name.</summary>
    internal static class Schema
    {
        private static readonly Dictionary<string, Type> classes4 = [], classes2x3 = [];
        private static readonly Dictionary<string, EntityLayout> layouts4, layouts2x3;
        private static readonly Dictionary<string, Type> valueTypes = [];

        /// <summary>Elements the stand-in has no own class for; they are read as plain elements.</summary>
        private static readonly HashSet<string> otherElements =
        [
            "IFCBEAM", "IFCBEAMSTANDARDCASE", "IFCCOLUMN", "IFCCOLUMNSTANDARDCASE", "IFCMEMBER", "IFCMEMBERSTANDARDCASE", "IFCPLATE",
            "IFCPLATESTANDARDCASE", "IFCFOOTING", "IFCPILE", "IFCDOOR", "IFCDOORSTANDARDCASE", "IFCWINDOW", "IFCWINDOWSTANDARDCASE",
            "IFCSTAIR", "IFCSTAIRFLIGHT", "IFCRAMP", "IFCRAMPFLIGHT", "IFCROOF", "IFCCOVERING", "IFCRAILING", "IFCCURTAINWALL",
            "IFCCHIMNEY", "IFCSHADINGDEVICE", "IFCFURNISHINGELEMENT", "IFCDISCRETEACCESSORY", "IFCMECHANICALFASTENER", "IFCFASTENER",
            "IFCTENDON", "IFCTENDONANCHOR", "IFCFLOWSEGMENT", "IFCFLOWFITTING", "IFCFLOWTERMINAL", "IFCDISTRIBUTIONELEMENT",
        ];

        static Schema()
        {
            foreach (var t in typeof(Schema).Assembly.GetTypes())
            {
                if (t.IsSubclassOf(typeof(PersistEntity)) && !t.IsAbstract && t.Namespace is { } ns)
                {
                    if (ns.StartsWith("Xbim.Ifc2x3.")) classes2x3[t.Name.ToUpperInvariant()] = t;
                    else if (ns.StartsWith("Xbim.Ifc4.")) classes4[t.Name.ToUpperInvariant()] = t;
                }
                if (t.IsValueType && typeof(IExpressValueType).IsAssignableFrom(t) && t.Namespace!.StartsWith("Xbim.Ifc4."))
                    valueTypes[t.Name.ToUpperInvariant()] = t;
            }
            layouts4 = Build(Xbim.Ifc4.SchemaLayouts.Ifc4, null);
            layouts2x3 = Build(Xbim.Ifc4.SchemaLayouts.Ifc2x3, layouts4);
        }

        /// <summary>Lines "NAME:PARENT:Attr,Attr"; a layout is the parent's attributes followed by its own.</summary>
        private static Dictionary<string, EntityLayout> Build(string[] lines, Dictionary<string, EntityLayout>? fallback)
        {
            var defs = lines.Select(l => l.Split(':')).ToDictionary(p => p[0], p => (parent: p[1], own: p[2]));
            var result = new Dictionary<string, EntityLayout>();
            List<string> Attributes(string name)
            {
                if (!defs.TryGetValue(name, out var d))
                    return fallback != null && fallback.TryGetValue(name, out var f) ? Enumerable.Range(0, f.Count).Select(f.AttributeAt).ToList() : [];
                var list = d.parent.Length == 0 ? [] : Attributes(d.parent);
                if (d.own.Length > 0) list.AddRange(d.own.Split(','));
                return list;
            }
            foreach (var name in defs.Keys) result[name] = new EntityLayout(name, Attributes(name));
            if (fallback != null)
                foreach (var (name, layout) in fallback) result.TryAdd(name, layout);
            return result;
        }

        public static bool IsIfc2x3(Type entityClass) => entityClass.Namespace?.StartsWith("Xbim.Ifc2x3.") == true;

        public static EntityLayout? Layout(string name, bool ifc2x3)
            => (ifc2x3 ? layouts2x3 : layouts4).TryGetValue(name, out var l) ? l : null;

        /// <summary>Creates the entity for a STEP name read from a file of the given schema.</summary>
        public static PersistEntity CreateForRead(string name, bool ifc2x3, int argumentCount)
        {
            Type? cls = null;
            if (ifc2x3) classes2x3.TryGetValue(name, out cls);
            if (cls == null) classes4.TryGetValue(name, out cls);
            var layout = Layout(name, ifc2x3);
            // Each name in this set is read as IfcElementOther, with the proxy's attributes under
            // its own STEP name. Xbim.Ifc4 instead has a class of its own for each of them, such
            // as IfcBeam or IfcDoor.
            if (cls == null && otherElements.Contains(name))
            {
                cls = typeof(Xbim.Ifc4.SharedBldgElements.IfcElementOther);
                layout = Layout("IFCBUILDINGELEMENTPROXY", ifc2x3)!.Renamed(name);
            }
            var entity = cls == null ? new GenericEntity() : (PersistEntity)Activator.CreateInstance(cls, true)!;
            entity.Layout = layout ?? new EntityLayout(name, Enumerable.Repeat("", argumentCount));
            return entity;
        }

        /// <summary>Creates a new entity of a stand-in class (its schema follows the class's namespace).</summary>
        public static PersistEntity Create(Type cls)
        {
            var entity = (PersistEntity)Activator.CreateInstance(cls, true)!;
            entity.Layout = Layout(cls.Name.ToUpperInvariant(), IsIfc2x3(cls)) ?? new EntityLayout(cls.Name.ToUpperInvariant(), []);
            entity.Values = new object?[entity.Layout.Count];
            entity.Initialize();
            return entity;
        }

        public static Type? ValueType(string name) => valueTypes.TryGetValue(name, out var t) ? t : null;

        public static string SchemaName(XbimSchemaVersion v) => v switch
        {
            XbimSchemaVersion.Ifc2X3 => "IFC2X3",
            XbimSchemaVersion.Ifc4x1 => "IFC4X1",
            XbimSchemaVersion.Ifc4x3 => "IFC4X3",
            _ => "IFC4",
        };

        public static XbimSchemaVersion Version(IEnumerable<string> schemas)
        {
            var s = schemas.FirstOrDefault()?.Trim().ToUpperInvariant() ?? "";
            return s switch
            {
                "IFC2X3" => XbimSchemaVersion.Ifc2X3,
                "IFC4" => XbimSchemaVersion.Ifc4,
                "IFC4X1" => XbimSchemaVersion.Ifc4x1,
                "IFC4X3" or "IFC4X3_ADD2" or "IFC4X3_ADD1" or "IFC4X3_TC1" => XbimSchemaVersion.Ifc4x3,
                _ when s.StartsWith("IFC4X2") || s.StartsWith("IFC4X3") => XbimSchemaVersion.Ifc4x3,
                _ when s.StartsWith("IFC4") => XbimSchemaVersion.Ifc4,
                _ => XbimSchemaVersion.Unsupported,
            };
        }
    }

    /// <summary>Between stored values (as read, or as set) and the types of the properties.</summary>
    internal static class ValueConversion
    {
        /// <summary>Converts a stored value to type t. keep is true when the result should replace the stored value (lists).</summary>
        public static (object? value, bool keep) To(object? raw, Type t, PersistEntity owner)
        {
            var u = Nullable.GetUnderlyingType(t) ?? t;
            if (raw is null)
                return IsItemSet(u, out var e0) ? (NewItemSet(e0, owner), true) : (null, false);
            if (u.IsInstanceOfType(raw)) return (raw, false);
            if (IsItemSet(u, out var e) && raw is IList items)
            {
                var set = NewItemSet(e, owner);
                bool complete = true;
                foreach (var item in items)
                {
                    var v = To(item, e, owner).value;
                    if (v is null && item is not null) { complete = false; continue; }
                    set.Add(v);
                }
                // A list with members the stand-in cannot type is not replaced, so it is written back whole.
                return (set, complete);
            }
            if (u.IsGenericType && u.GetGenericTypeDefinition() == typeof(List<>) && raw is IList plain)
            {
                var list = (IList)Activator.CreateInstance(u)!;
                foreach (var item in plain) list.Add(To(item, u.GetGenericArguments()[0], owner).value);
                return (list, false);
            }
            if (raw is IExpressValueType m && !typeof(IExpressValueType).IsAssignableFrom(u)) return To(m.Value, t, owner);
            if (u.IsEnum)
                return (raw is StepEnum en && Enum.TryParse(u, en.Name, true, out var ev) ? ev : null, false);
            if (u == typeof(double)) return (raw is long or double or int ? Convert.ToDouble(raw) : null, false);
            if (u == typeof(long)) return (raw is long or double or int ? Convert.ToInt64(raw) : null, false);
            if (u == typeof(int)) return (raw is long or double or int ? Convert.ToInt32(raw) : null, false);
            if (u == typeof(bool)) return (raw is bool ? raw : null, false);
            if (u == typeof(string)) return (raw as string, false);
            if (raw is StepTyped typed)
            {
                var vt = Schema.ValueType(typed.Type);
                if (vt != null && u.IsAssignableFrom(vt)) return To(typed.Value, vt, owner);
                if (u.IsAssignableFrom(typeof(StepTypedValue))) return (new StepTypedValue(typed), false);
                return To(typed.Value, t, owner);
            }
            if (u.IsValueType && typeof(IExpressValueType).IsAssignableFrom(u))
            {
                // A defined type is built from its underlying value through its one-argument constructor.
                var ctor = u.GetConstructors().First(c => c.GetParameters().Length == 1);
                var inner = To(raw, ctor.GetParameters()[0].ParameterType, owner).value;
                return inner is null ? (null, false) : (ctor.Invoke([inner]), false);
            }
            return (null, false);
        }

        private static bool IsItemSet(Type t, out Type element)
        {
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(IItemSet<>) || t.GetGenericTypeDefinition() == typeof(ItemSet<>)))
            {
                element = t.GetGenericArguments()[0];
                return true;
            }
            element = null!;
            return false;
        }

        private static IList NewItemSet(Type element, IPersistEntity owner)
            => (IList)Activator.CreateInstance(typeof(ItemSet<>).MakeGenericType(element), owner)!;

        /// <summary>The STEP value of a stored value; entities become references.</summary>
        public static object? ToStep(object? v, bool select) => v switch
        {
            null => null,
            IPersistEntity e => new StepRef(e.EntityLabel),
            StepTypedValue s => s.Typed,
            IExpressValueType m => select ? new StepTyped(m.GetType().Name.ToUpperInvariant(), ToStep(m.Value, false)) : ToStep(m.Value, false),
            Enum en => new StepEnum(en.ToString().ToUpperInvariant()),
            StepTyped t => new StepTyped(t.Type, ToStep(t.Value, false)),
            string or bool or long or double or int or StepEnum or StepBinary or StepDerived => v,
            IEnumerable list => list.Cast<object?>().Select(x => ToStep(x, select)).ToList(),
            _ => v,
        };

        /// <summary>A copy of a stored value for another model; entities are copied through copyEntity.</summary>
        public static object? Copy(object? v, Func<IPersistEntity, IPersistEntity> copyEntity, IPersistEntity newOwner) => v switch
        {
            IPersistEntity e => copyEntity(e),
            string => v,
            IList list when list.GetType().IsGenericType && list.GetType().GetGenericTypeDefinition() == typeof(ItemSet<>)
                => Fill((IList)Activator.CreateInstance(list.GetType(), newOwner)!, list, copyEntity, newOwner),
            List<object?> raw => raw.Select(x => Copy(x, copyEntity, newOwner)).ToList(),
            _ => v,
        };

        private static IList Fill(IList target, IList source, Func<IPersistEntity, IPersistEntity> copyEntity, IPersistEntity newOwner)
        {
            foreach (var x in source) target.Add(Copy(x, copyEntity, newOwner));
            return target;
        }
    }

    /// <summary>A typed value of a select that the stand-in has no type for; kept as read.</summary>
    internal readonly struct StepTypedValue(StepTyped typed) : IExpressValueType, Xbim.Ifc4.Interfaces.IIfcValue
    {
        public StepTyped Typed { get; } = typed;
        public object Value => Typed.Value ?? "";
        public override string ToString() => Typed.Value switch
        {
            double d => d.ToString(),
            null => "",
            var o => o.ToString() ?? "",
        };
    }

    /// <summary>The instances of one model, in label order of creation.</summary>
    internal sealed class EntityCollection(IModel model) : IEntityCollection
    {
        private readonly List<IPersistEntity> items = [];
        private int nextLabel = 1;

        public int Count => items.Count;
        public IEnumerator<IPersistEntity> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public T FirstOrDefault<T>() where T : IPersistEntity => items.OfType<T>().FirstOrDefault()!;
        /// <summary>A snapshot, so entities may be added or deleted while it is walked.</summary>
        public IEnumerable<T> OfType<T>() => items.OfType<T>().ToList();

        /// <summary>
        /// Nothing here checks for an open transaction, whereas the models of Xbim.Essentials throw
        /// when an entity is created outside one.
        /// </summary>
        public T New<T>() where T : IPersistEntity => (T)(object)Add(Schema.Create(typeof(T)));

        public T New<T>(Action<T> init) where T : IPersistEntity
        {
            var e = New<T>();
            init(e);
            return e;
        }

        public PersistEntity Add(PersistEntity e, int label = 0)
        {
            e.Model = model;
            e.EntityLabel = label > 0 ? label : nextLabel;
            nextLabel = Math.Max(nextLabel, e.EntityLabel + 1);
            items.Add(e);
            return e;
        }

        public void Remove(IPersistEntity e) => items.Remove(e);
    }

    /// <summary>Fills a model from an exchange file and turns a model into one.</summary>
    internal static class ModelFile
    {
        public static void Read(StepFile file, EntityCollection instances, bool ifc2x3)
        {
            var byLabel = new Dictionary<int, PersistEntity>(file.Instances.Count);
            foreach (var inst in file.Instances)
            {
                var e = Schema.CreateForRead(inst.Type, ifc2x3, inst.Args.Count);
                e.Values = new object?[Math.Max(inst.Args.Count, e.Layout.Count)];
                for (int i = 0; i < inst.Args.Count; i++) e.Values[i] = inst.Args[i];
                byLabel[inst.Id] = e;
                instances.Add(e, inst.Id);
            }
            // References become the entities themselves once all instances exist.
            foreach (var e in byLabel.Values)
                for (int i = 0; i < e.Values.Length; i++) e.Values[i] = Resolve(e.Values[i], byLabel);
        }

        private static object? Resolve(object? v, Dictionary<int, PersistEntity> byLabel) => v switch
        {
            StepRef r => byLabel.TryGetValue(r.Id, out var e) ? e : null,
            List<object?> list => list.Select(x => Resolve(x, byLabel)).ToList(),
            StepTyped t when t.Value is List<object?> or StepRef => new StepTyped(t.Type, Resolve(t.Value, byLabel)),
            _ => v,
        };

        public static StepFile Write(IEntityCollection instances, XbimSchemaVersion schema, string name)
        {
            var file = new StepFile();
            file.Header.Name = name;
            file.Header.OriginatingSystem = "ZalbeVel";
            file.Header.Schemas = [Schema.SchemaName(schema)];
            foreach (var e in instances.OfType<PersistEntity>().OrderBy(e => e.EntityLabel))
            {
                var args = new List<object?>(e.Values.Length);
                for (int i = 0; i < e.Values.Length; i++) args.Add(ValueConversion.ToStep(e.Values[i], e.Layout.IsSelect(i)));
                file.Instances.Add(new StepInstance(e.EntityLabel, e.ExpressType, args));
            }
            return file;
        }
    }
}
