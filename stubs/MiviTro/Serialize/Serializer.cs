// Stands in for the outside CAD component MiviTro: field writer and reader of its drawing format, and the text dictionary.
using System.Globalization;
using System.Xml.Linq;
using MiviTro.Geometry;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;

namespace MiviTro.Serialize
{
    [Flags]
    public enum vdExportFlagsEnum
    {
        None = 0,
        exportIgnoreDblNull = 1,
    }

    /// <summary>Marks a figure class that writes and reads its own fields.</summary>
    public interface IvdProxySerializer { }

    /// <summary>Writes the fields of an object as <c>&lt;f n="name" t="kind"&gt;value&lt;/f&gt;</c> elements (see <see cref="VdclFormat"/>).</summary>
    public class Serializer
    {
        internal readonly XElement Target;
        /// <summary>In-memory copy: references are kept as objects, handles are not written.</summary>
        internal readonly List<object> CloneRefs;

        internal Serializer(XElement target, List<object> cloneRefs) { Target = target; CloneRefs = cloneRefs; }

        public vdExportFlagsEnum vdExportFlags { get; set; }

        public void Serialize(object value, string name) => Target.Add(VdclFormat.WriteValue(value, name, this));

        /// <summary>Writes a reference to a table entry (layer, line type, text or dimension style, block) by its name.</summary>
        public void SerializeReference(vdNamedPrimary entry, string name)
        {
            if (entry == null) return;
            var f = new XElement("f", new XAttribute("n", name));
            if (CloneRefs != null)
            {
                f.Add(new XAttribute("t", "oref"), new XAttribute("i", CloneRefs.Count));
                CloneRefs.Add(entry);
            }
            else f.Add(new XAttribute("t", "ref"), new XAttribute("k", VdclFormat.KindOf(entry)), entry.Name);
            Target.Add(f);
        }
    }

    /// <summary>Reads fields back; resolves table references in <see cref="Document"/>.</summary>
    public class DeSerializer
    {
        internal readonly List<object> CloneRefs;
        internal DeSerializer(vdDocument doc, List<object> cloneRefs) { Document = doc; CloneRefs = cloneRefs; }
        public vdDocument Document { get; }
    }

    /// <summary>Translated texts of the component; a key without translation is its own text.</summary>
    public class GlobalizedDictionary
    {
        static GlobalizedDictionary sDictionary = new GlobalizedDictionary("en");
        readonly Dictionary<string, string> mTexts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public GlobalizedDictionary(string language) { Language = language; }

        public string Language { get; }
        public static GlobalizedDictionary Dictionary { get => sDictionary; set => sDictionary = value ?? new GlobalizedDictionary("en"); }

        public string this[string key]
        {
            get => key != null && mTexts.TryGetValue(key, out var t) ? t : key;
            set { if (key != null) mTexts[key] = value; }
        }

        /// <summary>Translated name of an enum value (key "Type.Value"); the value's own name without translation.</summary>
        public string GetEnumValueName(Type enumType, string valueName) => mTexts.TryGetValue(enumType.Name + "." + valueName, out var t) ? t : valueName;
    }

    internal static class Inv
    {
        public static string S(double d) => d.ToString("R", CultureInfo.InvariantCulture);
        public static double D(string s) => double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
        public static string Pt(gPoint p) => S(p.x) + " " + S(p.y) + " " + S(p.z);
        public static double[] Nums(string s) => s.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(D).ToArray();
    }
}
