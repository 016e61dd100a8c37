// Stand-in for Xbim.Common (Xbim.Essentials): entities, models, instance collections and item sets.
// An entity keeps its STEP attribute values in schema order; typed properties read and write them by
// attribute name (see Xbim.Ifc4.SchemaLayouts for the order of each entity).
using System.Collections;
using System.Runtime.CompilerServices;
using Xbim.Common.Step21;

namespace Xbim.Common
{
    public interface IPersistEntity
    {
        int EntityLabel { get; }
        IModel Model { get; }
    }

    public interface IModel
    {
        IEntityCollection Instances { get; }
        XbimSchemaVersion SchemaVersion { get; }
    }

    public interface IEntityCollection : IEnumerable<IPersistEntity>
    {
        T FirstOrDefault<T>() where T : IPersistEntity;
        IEnumerable<T> OfType<T>();
        T New<T>() where T : IPersistEntity;
        T New<T>(Action<T> init) where T : IPersistEntity;
        int Count { get; }
    }

    public interface ITransaction : IDisposable
    {
        void Commit();
    }

    /// <summary>Marker of the aggregate values (lists and sets) of an entity.</summary>
    public interface IExpressEnumerable : IEnumerable { }

    /// <summary>A defined value type (measure, label, index ...): Value is the underlying value.</summary>
    public interface IExpressValueType
    {
        object Value { get; }
    }

    public interface IItemSet<T> : IList<T>, IExpressEnumerable
    {
        IPersistEntity OwningEntity { get; }
        void AddRange(IEnumerable<T> values);
    }

    /// <summary>A list attribute of an entity; OwningEntity is the entity that holds it.</summary>
    public class ItemSet<T>(IPersistEntity owner) : List<T>, IItemSet<T>
    {
        public IPersistEntity OwningEntity { get; } = owner;
        void IItemSet<T>.AddRange(IEnumerable<T> values) => AddRange(values);
    }

    /// <summary>Base of every entity. Values holds the attributes in the order of Layout.</summary>
    public abstract class PersistEntity : IPersistEntity
    {
        protected PersistEntity() { }

        protected PersistEntity(IModel model, int label, bool activated)
        {
            Model = model;
            EntityLabel = label;
        }

        public IModel Model { get; internal set; } = null!;
        public int EntityLabel { get; internal set; }
        internal EntityLayout Layout = EntityLayout.Empty;
        internal object?[] Values = [];

        /// <summary>Sets what a new entity (not one read from a file) starts with.</summary>
        internal virtual void Initialize() { }

        /// <summary>The STEP name of the entity, e.g. IFCWALL.</summary>
        public string ExpressType => Layout.Name;

        protected T Get<T>([CallerMemberName] string attribute = "")
        {
            int i = Layout.IndexOf(attribute);
            object? raw = i >= 0 && i < Values.Length ? Values[i] : null;
            var (value, keep) = ValueConversion.To(raw, typeof(T), this);
            if (keep && i >= 0 && i < Values.Length) Values[i] = value;
            return value is null ? default! : (T)value;
        }

        protected void Set(object? value, [CallerMemberName] string attribute = "")
        {
            int i = Layout.IndexOf(attribute);
            // An attribute the entity's schema does not have is not stored.
            if (i < 0) return;
            if (Values.Length < Layout.Count) Array.Resize(ref Values, Layout.Count);
            Values[i] = value;
        }

        /// <summary>Instances of T that refer to this entity (an inverse relation).</summary>
        protected IEnumerable<T> Referencing<T>(Func<T, object?> attribute) where T : IPersistEntity
            => Model.Instances.OfType<T>().Where(r => References(attribute(r)));

        private bool References(object? value) => value switch
        {
            null => false,
            IPersistEntity e => ReferenceEquals(e, this),
            IEnumerable list and not string => list.Cast<object?>().Any(x => ReferenceEquals(x, this)),
            _ => false
        };

        public override string ToString() => $"#{EntityLabel}={ExpressType}";
    }

    /// <summary>Any entity the stand-in has no class for; read and written back as it is.</summary>
    internal sealed class GenericEntity : PersistEntity { }

    internal sealed class Transaction : ITransaction
    {
        public void Commit() { }
        public void Dispose() { }
    }

    /// <summary>Maps entities of one model to their copies in another (by source label).</summary>
    public class XbimInstanceHandleMap(IModel fromModel, IModel toModel)
    {
        public IModel FromModel { get; } = fromModel;
        public IModel ToModel { get; } = toModel;
        internal readonly Dictionary<int, IPersistEntity> Copies = [];
    }
}

namespace Xbim.Common.Step21
{
    public enum XbimSchemaVersion
    {
        Ifc4,
        Ifc4x1,
        Ifc2X3,
        Ifc4x3,
        Cobie2X4,
        Unsupported,
        Undefined,
    }
}
