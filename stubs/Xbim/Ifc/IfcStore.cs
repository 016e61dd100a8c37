// Stand-in for Xbim.Ifc.IfcStore, Xbim.IO and Xbim.IO.Memory.MemoryModel (Xbim.Essentials): a model held
// in memory, opened from and saved to an IFC exchange file (.ifc, STEP text) through IfcStep.
using IfcStep;
using Xbim.Common;
using Xbim.Common.Step21;
using Xbim.IO;

namespace Xbim.IO
{
    public interface IGeometryStore
    {
        bool IsEmpty { get; }
    }

    public enum StorageType
    {
        Ifc,
        IfcXml,
        IfcZip,
        Xbim,
    }

    public enum XbimStoreType
    {
        InMemoryModel,
        EsentDatabase,
    }

    /// <summary>No geometry is ever computed and stored, so the store is always empty.</summary>
    internal sealed class EmptyGeometryStore : IGeometryStore
    {
        public bool IsEmpty => true;
    }
}

namespace Xbim.IO.Memory
{
    public static class MemoryModel
    {
        /// <summary>The schema named in the file's FILE_SCHEMA header; Unsupported for any other.</summary>
        public static XbimSchemaVersion GetSchemaVersion(string path)
        {
            try
            {
                return Schema.Version(StepFile.ReadHeader(path).Schemas);
            }
            catch (FormatException)
            {
                return XbimSchemaVersion.Unsupported;
            }
        }
    }
}

namespace Xbim.Ifc
{
    public class IfcStore : IModel, IDisposable
    {
        private readonly EntityCollection instances;

        private IfcStore(XbimSchemaVersion schema, string fileName)
        {
            SchemaVersion = schema;
            FileName = fileName;
            instances = new EntityCollection(this);
        }

        public IEntityCollection Instances => instances;
        public XbimSchemaVersion SchemaVersion { get; }
        public string FileName { get; private set; }
        public IGeometryStore GeometryStore { get; } = new EmptyGeometryStore();

        public static IfcStore Open(string path)
        {
            var file = StepFile.Load(path);
            var schema = Schema.Version(file.Header.Schemas);
            if (schema == XbimSchemaVersion.Unsupported)
                throw new FileLoadException($"Unsupported IFC schema {string.Join(",", file.Header.Schemas)}", path);
            var store = new IfcStore(schema, path);
            ModelFile.Read(file, store.instances, schema == XbimSchemaVersion.Ifc2X3);
            return store;
        }

        /// <summary>A new empty model; the credentials are not used.</summary>
        public static IfcStore Create(object? editorCredentials, XbimSchemaVersion schema, XbimStoreType storeType)
            => new(schema, "");

        public ITransaction BeginTransaction(string? name = null) => new Transaction();

        public void SaveAs(string path, StorageType? storageType = null)
        {
            if (storageType is not (null or StorageType.Ifc))
                throw new NotSupportedException($"Only .ifc files are written, not {storageType}.");
            ModelFile.Write(instances, SchemaVersion, Path.GetFileName(path)).Save(path);
            FileName = path;
        }

        /// <summary>Removes the entity and every reference to it from the other entities.</summary>
        public void Delete(IPersistEntity entity)
        {
            instances.Remove(entity);
            foreach (var e in instances.OfType<PersistEntity>())
            {
                for (int i = 0; i < e.Values.Length; i++)
                {
                    if (ReferenceEquals(e.Values[i], entity)) e.Values[i] = null;
                    else if (e.Values[i] is System.Collections.IList list && !list.IsFixedSize)
                        while (list.Contains(entity)) list.Remove(entity);
                }
            }
        }

        /// <summary>
        /// Copies the entities, and everything they refer to, into this model. With includeInverses
        /// the relationships that refer to a copied entity are copied too. The map keeps each source
        /// entity's copy, so an entity reached twice is copied once.
        /// </summary>
        public IEnumerable<T> InsertCopy<T>(IEnumerable<T> toCopy, bool includeInverses, bool keepLabels = false, XbimInstanceHandleMap? map = null) where T : IPersistEntity
        {
            map ??= new XbimInstanceHandleMap(toCopy.FirstOrDefault()?.Model ?? this, this);
            var copies = toCopy.Select(e => (T)Copy(e, map, keepLabels)).ToList();
            if (includeInverses)
            {
                foreach (var source in toCopy.ToList())
                    foreach (var rel in source.Model.Instances.OfType<Xbim.Ifc4.Interfaces.IIfcRelationship>().OfType<PersistEntity>())
                        if (!map.Copies.ContainsKey(rel.EntityLabel) && rel.Values.Any(v => ReferenceEquals(v, source) || v is System.Collections.IList l && l.Contains(source)))
                            Copy(rel, map, keepLabels);
            }
            return copies;
        }

        private IPersistEntity Copy(IPersistEntity source, XbimInstanceHandleMap map, bool keepLabels)
        {
            if (map.Copies.TryGetValue(source.EntityLabel, out var done)) return done;
            var s = (PersistEntity)source;
            var copy = (PersistEntity)Activator.CreateInstance(s.GetType(), true)!;
            copy.Layout = s.Layout;
            instances.Add(copy, keepLabels ? s.EntityLabel : 0);
            map.Copies[source.EntityLabel] = copy;
            copy.Values = s.Values.Select(v => ValueConversion.Copy(v, e => Copy(e, map, keepLabels), copy)).ToArray();
            return copy;
        }

        public void Dispose() { }
    }
}
