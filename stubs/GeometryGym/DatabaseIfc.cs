// Stand-in for GeometryGym.Ifc.DatabaseIfc, FactoryIfc, BaseClassIfc, ReleaseVersion and ModelView
// (GeometryGymIFC): a database that holds the entities created in it, in creation order, and writes
// them as an IFC exchange file (ISO 10303-21) through the shared STEP code in stubs/IfcStep.
using System.Numerics;
using System.Text;
using IfcStep;

namespace GeometryGym.STEP
{
    /// <summary>An unordered collection of entities (EXPRESS SET).</summary>
    public class SET<T> : List<T>
    {
    }
}

namespace GeometryGym.Ifc
{
    /// <summary>The IFC schema a database is written in; IFC2x3 sorts before IFC4.</summary>
    public enum ReleaseVersion
    {
        IFC2x3,
        IFC4,
        IFC4X2,
    }

    /// <summary>The model view definition named in the file header.</summary>
    public enum ModelView
    {
        Ifc2x3NotAssigned,
        Ifc4NotAssigned,
    }

    public class DatabaseIfc
    {
        private readonly List<BaseClassIfc> entities = [];

        public DatabaseIfc(ReleaseVersion release, ModelView view)
        {
            Release = release;
            ModelView = view;
            Factory = new FactoryIfc(this);
        }

        public ReleaseVersion Release { get; }
        public ModelView ModelView { get; }
        public FactoryIfc Factory { get; }
        /// <summary>Set by the IfcProject constructor.</summary>
        public IfcProject Project { get; internal set; }
        /// <summary>The organisation named as author in the file header.</summary>
        public string Organization { get; set; } = "";

        internal bool Ifc2x3 => Release == ReleaseVersion.IFC2x3;

        internal void Add(BaseClassIfc entity) => entities.Add(entity);

        /// <summary>Writes every entity of the database (relationships left empty are skipped).</summary>
        public void WriteFile(string path)
        {
            var file = new StepFile();
            var h = file.Header;
            h.Name = Path.GetFileName(path);
            h.Description = [$"ViewDefinition [{(ModelView is ModelView.Ifc2x3NotAssigned or ModelView.Ifc4NotAssigned ? "NotAssigned" : ModelView)}]"];
            h.Organization = [Organization ?? ""];
            h.OriginatingSystem = "ZalbeVel";
            h.Schemas = [Release switch { ReleaseVersion.IFC2x3 => "IFC2X3", ReleaseVersion.IFC4X2 => "IFC4X2", _ => "IFC4" }];
            var written = entities.Where(e => e.Written).ToList();
            for (int i = 0; i < written.Count; i++) written[i].StepId = i + 1;
            foreach (var e in written)
            {
                var args = new List<object?>();
                e.StepArgs(args);
                file.Instances.Add(new StepInstance(e.StepId, e.StepName, args));
            }
            var text = new StringWriter();
            file.Write(text);
            var comments = written.Where(e => e.Comments != null).ToDictionary(e => "#" + e.StepId + "=", e => e.Comments!);
            var output = new StringBuilder();
            foreach (var line in text.ToString().Split('\n'))
            {
                int eq = line.IndexOf('=');
                // A comment is written on its own line just before the instance it belongs to.
                if (eq > 0 && line[0] == '#' && comments.TryGetValue(line[..(eq + 1)], out var c))
                    foreach (var comment in c) output.Append("/* ").Append(comment.Replace("*/", "* /")).Append(" */\n");
                output.Append(line).Append('\n');
            }
            File.WriteAllText(path, output.ToString().TrimEnd('\n') + "\n", new UTF8Encoding(false));
        }
    }

    /// <summary>Creates the representation contexts of a database, each once.</summary>
    public class FactoryIfc
    {
        private readonly DatabaseIfc db;
        private IfcGeometricRepresentationContext model;
        private readonly Dictionary<IfcGeometricRepresentationSubContext.SubContextIdentifier, IfcGeometricRepresentationSubContext> subContexts = [];

        internal FactoryIfc(DatabaseIfc db) => this.db = db;

        public IfcGeometricRepresentationContext GeometricRepresentationContext(IfcGeometricRepresentationContext.GeometricContextIdentifier identifier = IfcGeometricRepresentationContext.GeometricContextIdentifier.Model)
            => model ??= new IfcGeometricRepresentationContext(db, identifier.ToString(), new IfcAxis2Placement3D(new IfcCartesianPoint(db, 0, 0, 0)));

        public IfcGeometricRepresentationSubContext SubContext(IfcGeometricRepresentationSubContext.SubContextIdentifier identifier)
        {
            if (!subContexts.TryGetValue(identifier, out var sub))
            {
                var view = identifier == IfcGeometricRepresentationSubContext.SubContextIdentifier.Axis ? IfcGeometricProjectionEnum.GRAPH_VIEW : IfcGeometricProjectionEnum.MODEL_VIEW;
                subContexts[identifier] = sub = new IfcGeometricRepresentationSubContext(GeometricRepresentationContext(), view) { ContextIdentifier = identifier.ToString() };
            }
            return sub;
        }
    }

    /// <summary>An entity instance of a database; it appends its attribute values in schema order.</summary>
    public abstract class BaseClassIfc
    {
        protected BaseClassIfc(DatabaseIfc db)
        {
            Database = db;
            db.Add(this);
        }

        public DatabaseIfc Database { get; }
        internal int StepId;
        internal List<string>? Comments;

        public void AddComment(string comment) => (Comments ??= []).Add(comment);

        internal virtual string StepName => GetType().Name.ToUpperInvariant();
        internal virtual bool Written => true;
        internal abstract void StepArgs(List<object?> a);

        internal bool Ifc2x3 => Database.Ifc2x3;
        internal static object? Ref(BaseClassIfc? e) => e == null ? null : new StepRef(e.StepId);
        internal static List<object?> Refs(IEnumerable<object> es) => es.Select(e => (object?)new StepRef(((BaseClassIfc)e).StepId)).ToList();
        internal static object? Real(double d) => double.IsNaN(d) ? null : d;
        internal static object? Enum<T>(T? e) where T : struct, System.Enum => e.HasValue ? new StepEnum(e.Value.ToString()) : null;

        /// <summary>The 22-character IFC form of a GUID (128 bits in base 64, first character 2 bits).</summary>
        internal static string GlobalId(Guid guid)
        {
            const string zeichen = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_$";
            var n = BigInteger.Parse("0" + guid.ToString("N"), System.Globalization.NumberStyles.HexNumber);
            var c = new char[22];
            for (int i = 21; i >= 0; i--, n >>= 6) c[i] = zeichen[(int)(n & 63)];
            return new string(c);
        }
    }
}
