// Stands in for the outside CAD component MiviTro: its native drawing file (.vdcl), here a plain XML format of the stand-in's own.
//
// <vdcl version="1" nexthandle="hex">
//   <settings> <f .../>* </settings>                       document settings (active layer, units, ...)
//   <linetypes|layers|textstyles|dimstyles|blocks|layouts> <o .../>* </...>
//   <model> <o t="MiviTro.Professional.vdPrimaries.vdLayout, MiviTro" h="1"> ... </o> </model>
// </vdcl>
// An object: <o t="Full.Type.Name, Assembly" h="handle hex" name="table entry name"> <f .../>* </o>, its fields as written
// by its Serialize override and read back through DeSerialize. A field: <f n="name" t="kind">value</f>; kinds:
// null, b (bool 1/0), i (int), h (short), y (byte), l (long), u (uint), d (double), fl (float), s (string),
// e (enum: et="type", value as number), p (gPoint "x y z"), v (Vector), vx (Vertex "x y z bulge"),
// pts (gPoints "x y z;..."), vxs (Vertexes "x y z b;..."), m (Matrix, 16 numbers by rows), box ("x y z x y z"),
// c (vdColor), hd (vdHandle hex), xps (XProperties: child f elements, one per property), ents (child o elements),
// hatch (child f elements), ref (k="Layer|LineType|TextStyle|DimStyle|Block", table entry name), obj (one child o).
using System.Xml.Linq;
using MiviTro.Geometry;
using MiviTro.Professional.Constants;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;

namespace MiviTro.Serialize
{
    public static class VdclFormat
    {
        static readonly Dictionary<string, Type> sTypes = new Dictionary<string, Type>();

        internal static string TypeName(Type t) => t.FullName + ", " + t.Assembly.GetName().Name;

        internal static Type ResolveType(string name)
        {
            lock (sTypes)
            {
                if (sTypes.TryGetValue(name, out var t)) return t;
                t = Type.GetType(name, false);
                if (t == null)
                {
                    string full = name.Split(',')[0].Trim();
                    foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                        if ((t = a.GetType(full, false)) != null) break;
                }
                if (t == null) throw new InvalidDataException("unknown type " + name);
                sTypes[name] = t;
                return t;
            }
        }

        internal static string KindOf(vdNamedPrimary e) => e switch
        {
            vdLayer => "Layer",
            vdLineType => "LineType",
            vdTextstyle => "TextStyle",
            vdDimstyle => "DimStyle",
            vdBlock => "Block",
            vdLayout => "Layout",
            _ => "?",
        };

        static vdNamedPrimary Resolve(vdDocument d, string kind, string name) => kind switch
        {
            "Layer" => d.Layers.FindName(name) ?? d.Layers.Add(name),
            "LineType" => d.LineTypes.FindName(name) ?? d.LineTypes.Add(name),
            "TextStyle" => d.TextStyles.FindName(name) ?? d.TextStyles.Add(name),
            "DimStyle" => d.DimStyles.FindName(name) ?? d.DimStyles.Add(name),
            "Block" => d.Blocks.FindName(name) ?? d.Blocks.Add(name),
            "Layout" => d.LayOuts.FindName(name),
            _ => null,
        };

        #region values
        internal static XElement WriteValue(object v, string name, Serializer s)
        {
            var f = new XElement("f", new XAttribute("n", name));
            void T(string t, object content) { f.Add(new XAttribute("t", t)); if (content != null) f.Add(content); }
            switch (v)
            {
                case null: T("null", null); break;
                case bool b: T("b", b ? "1" : "0"); break;
                case int i: T("i", i.ToString(System.Globalization.CultureInfo.InvariantCulture)); break;
                case short h: T("h", h.ToString(System.Globalization.CultureInfo.InvariantCulture)); break;
                case byte y: T("y", y.ToString(System.Globalization.CultureInfo.InvariantCulture)); break;
                case long l: T("l", l.ToString(System.Globalization.CultureInfo.InvariantCulture)); break;
                case uint u: T("u", u.ToString(System.Globalization.CultureInfo.InvariantCulture)); break;
                case double d: T("d", Inv.S(d)); break;
                case float fl: T("fl", fl.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); break;
                case string str: T("s", str); break;
                case Enum en: T("e", Convert.ToInt64(en).ToString(System.Globalization.CultureInfo.InvariantCulture)); f.Add(new XAttribute("et", TypeName(en.GetType()))); break;
                case Vertex vx: T("vx", Inv.Pt(vx) + " " + Inv.S(vx.Bulge)); break;
                case Vector vec: T("v", Inv.Pt(vec)); break;
                case OsnapPoint op: T("p", Inv.Pt(op)); break;
                case gPoint p: T("p", Inv.Pt(p)); break;
                case Vertexes vxs: T("vxs", string.Join(";", vxs.Select(x => Inv.Pt(x) + " " + Inv.S(x.Bulge)))); break;
                case gPoints pts: T("pts", string.Join(";", pts.Select(Inv.Pt))); break;
                case Matrix m: T("m", string.Join(" ", m.m.Select(Inv.S))); break;
                case Box bx: T("box", bx.IsEmpty ? "" : Inv.Pt(bx.Min) + " " + Inv.Pt(bx.Max)); break;
                case vdColor c: T("c", c.Encode()); break;
                case vdHandle hd: T("hd", hd.ToStringValue()); break;
                case vdXProperties xps:
                    T("xps", null);
                    foreach (vdXProperty xp in xps) f.Add(WriteValue(xp.PropValue, xp.Name ?? "", s));
                    break;
                case vdEntities ents:
                    T("ents", null);
                    foreach (vdFigure fig in ents) if (fig != null) f.Add(WriteObject(fig, s));
                    break;
                case vdHatchProperties hp:
                    T("hatch", null);
                    f.Add(WriteValue(hp.FillMode, "FillMode", s), WriteValue(hp.FillColor, "FillColor", s), WriteValue(hp.HatchPatternName, "HatchPatternName", s));
                    break;
                case vdPrimary prim: T("obj", null); f.Add(WriteObject(prim, s)); break;
                default: T("s", v.ToString()); break;
            }
            return f;
        }

        internal static object ReadValue(XElement f, DeSerializer ds)
        {
            string t = (string)f.Attribute("t");
            string v = f.Value;
            var inv = System.Globalization.CultureInfo.InvariantCulture;
            switch (t)
            {
                case "null": return null;
                case "b": return v == "1";
                case "i": return int.Parse(v, inv);
                case "h": return short.Parse(v, inv);
                case "y": return byte.Parse(v, inv);
                case "l": return long.Parse(v, inv);
                case "u": return uint.Parse(v, inv);
                case "d": return Inv.D(v);
                case "fl": return float.Parse(v, System.Globalization.NumberStyles.Float, inv);
                case "s": return v;
                case "e": return Enum.ToObject(ResolveType((string)f.Attribute("et")), long.Parse(v, inv));
                case "p": { var n = Inv.Nums(v); return new gPoint(n[0], n[1], n[2]); }
                case "v": { var n = Inv.Nums(v); return new Vector(n[0], n[1], n[2]); }
                case "vx": { var n = Inv.Nums(v); return new Vertex(n[0], n[1], n[2], n[3]); }
                case "pts":
                    {
                        var r = new gPoints();
                        foreach (var part in v.Split(';', StringSplitOptions.RemoveEmptyEntries)) { var n = Inv.Nums(part); r.Add(new gPoint(n[0], n[1], n[2])); }
                        return r;
                    }
                case "vxs":
                    {
                        var r = new Vertexes();
                        foreach (var part in v.Split(';', StringSplitOptions.RemoveEmptyEntries)) { var n = Inv.Nums(part); r.Add(new Vertex(n[0], n[1], n[2], n[3])); }
                        return r;
                    }
                case "m": { var n = Inv.Nums(v); var m = new Matrix(); Array.Copy(n, m.m, 16); return m; }
                case "box": { var b = new Box(); var n = Inv.Nums(v); if (n.Length == 6) { b.AddPoint(n[0], n[1], n[2]); b.AddPoint(n[3], n[4], n[5]); } return b; }
                case "c": return vdColor.Decode(v);
                case "hd": return new vdHandle(v);
                case "xps":
                    {
                        var xps = new vdXProperties();
                        foreach (var x in f.Elements("f")) xps.Add(new vdXProperty { Name = (string)x.Attribute("n"), PropValue = ReadValue(x, ds) });
                        return xps;
                    }
                case "ents":
                    {
                        var ents = new vdEntities();
                        foreach (var o in f.Elements("o")) if (ReadObject(o, ds, null) is vdFigure fig) ents.Add(fig);
                        return ents;
                    }
                case "hatch":
                    {
                        var hp = new vdHatchProperties();
                        foreach (var x in f.Elements("f"))
                        {
                            object val = ReadValue(x, ds);
                            switch ((string)x.Attribute("n"))
                            {
                                case "FillMode": hp.FillMode = (VdConstFill)val; break;
                                case "FillColor": hp.FillColor = (vdColor)val; break;
                                case "HatchPatternName": hp.HatchPatternName = (string)val; break;
                            }
                        }
                        return hp;
                    }
                case "ref": return ds.Document == null ? null : Resolve(ds.Document, (string)f.Attribute("k"), v);
                case "oref": return ds.CloneRefs[(int)f.Attribute("i")];
                case "obj": return ReadObject(f.Element("o"), ds, null);
            }
            throw new InvalidDataException("unknown field kind " + t);
        }

        /// <summary>A copy of a value stored in an XProperty.</summary>
        public static object CopyValue(object v) => v switch
        {
            Vertex vx => new Vertex(vx),
            Vector vec => new Vector(vec),
            gPoint p => new gPoint(p),
            gPoints pts => pts.Clone(),
            Vertexes vxs => new Vertexes(vxs),
            Matrix m => new Matrix(m),
            vdColor c => new vdColor(c),
            _ => v,
        };
        #endregion

        #region objects
        internal static XElement WriteObject(vdPrimary o, Serializer s)
        {
            var e = new XElement("o", new XAttribute("t", TypeName(o.GetType())));
            if (s.CloneRefs == null && o.Handle != null) e.Add(new XAttribute("h", o.Handle.ToStringValue()));
            if (o is vdNamedPrimary np) e.Add(new XAttribute("name", np.Name));
            var inner = new Serializer(e, s.CloneRefs) { vdExportFlags = s.vdExportFlags };
            o.Serialize(inner);
            return e;
        }

        /// <summary>Reads an object; <paramref name="into"/> (a table entry found by name) is filled instead of a new one.</summary>
        internal static vdPrimary ReadObject(XElement e, DeSerializer ds, vdPrimary into)
        {
            vdPrimary o = into ?? (vdPrimary)Activator.CreateInstance(ResolveType((string)e.Attribute("t")), true);
            if (into == null) o.SetUnRegisterDocument(ds.Document);
            string h = (string)e.Attribute("h");
            if (h != null && o.Handle == null) o.Handle = new vdHandle(h);
            foreach (var f in e.Elements("f"))
            {
                string n = (string)f.Attribute("n");
                object v = ReadValue(f, ds);
                o.DeSerialize(ds, n, v);
            }
            if (o is MiviTro.Professional.vdPrimaries.vdFigure fig) fig.Update();
            return o;
        }

        /// <summary>A copy of the object (its fields written and read back); table entries stay shared.</summary>
        public static vdPrimary CloneObject(vdPrimary o, vdDocument doc)
        {
            if (o == null) return null;
            var refs = new List<object>();
            var s = new Serializer(new XElement("clone"), refs);
            var e = WriteObject(o, s);
            var copy = ReadObject(e, new DeSerializer(doc ?? o.Document, refs), null);
            if (copy is vdNamedPrimary np && o is vdNamedPrimary op) np.Name = op.Name;
            return copy;
        }
        #endregion

        #region file
        public static bool IsVdcl(string path)
        {
            using var r = new StreamReader(path);
            char[] buf = new char[512];
            int n = r.Read(buf, 0, buf.Length);
            return new string(buf, 0, n).Contains("<vdcl", StringComparison.Ordinal);
        }

        public static void Write(vdDocument doc, string path)
        {
            var s = new Serializer(new XElement("x"), null);
            var root = new XElement("vdcl", new XAttribute("version", "1"), new XAttribute("nexthandle", doc.NextHandle.ToString("X")));
            var set = new XElement("settings");
            var ss = new Serializer(set, null);
            ss.SerializeReference(doc.ActiveLayer, "ActiveLayer");
            ss.SerializeReference(doc.ActiveTextStyle, "ActiveTextStyle");
            ss.SerializeReference(doc.ActiveDimStyle, "ActiveDimStyle");
            ss.SerializeReference(doc.ActiveLineType, "ActiveLineType");
            ss.Serialize(doc.ActivePenColor, "ActivePenColor");
            ss.Serialize(doc.ActiveLineWeight, "ActiveLineWeight");
            ss.Serialize(doc.lunits.UType, "LUnits");
            ss.Serialize(doc.lunits.Precision, "LUnitsPrecision");
            ss.Serialize(doc.aunits.Precision, "AUnitsPrecision");
            ss.Serialize(doc.DimStyles.lunits.UType, "DimLUnits");
            ss.Serialize(doc.InsUnits, "InsUnits");
            ss.Serialize(doc.LineTypeScale, "LineTypeScale");
            ss.Serialize(doc.LockLayerMethod, "LockLayerMethod");
            root.Add(set);
            XElement table<T>(string tag, IEnumerable<T> items) where T : vdPrimary
            {
                var t = new XElement(tag);
                foreach (var i in items) t.Add(WriteObject(i, s));
                return t;
            }
            root.Add(table("linetypes", doc.LineTypes), table("layers", doc.Layers), table("textstyles", doc.TextStyles),
                     table("dimstyles", doc.DimStyles), table("blocks", doc.Blocks), table("layouts", doc.LayOuts));
            root.Add(new XElement("model", WriteObject(doc.Model, s)));
            var images = new XElement("images");
            foreach (vdImageDef img in doc.Images) images.Add(new XElement("image", img.FileName));
            root.Add(images);
            new XDocument(root).Save(path);
        }

        public static void Read(vdDocument doc, string path)
        {
            var root = XDocument.Load(path).Root;
            if (root == null || root.Name != "vdcl") throw new InvalidDataException("not a vdcl drawing");
            doc.ResetHandles(Convert.ToUInt64((string)root.Attribute("nexthandle") ?? "1", 16));
            var ds = new DeSerializer(doc, null);
            void table<T>(string tag, vdNamedCollection<T> coll, Func<string, T> add) where T : vdNamedPrimary
            {
                var t = root.Element(tag);
                if (t == null) return;
                // all names first, so references between entries (inserts of later blocks) find them
                foreach (var o in t.Elements("o")) { string n = (string)o.Attribute("name") ?? ""; if (coll.FindName(n) == null) add(n); }
                foreach (var o in t.Elements("o"))
                {
                    var entry = coll.FindName((string)o.Attribute("name") ?? "");
                    string h = (string)o.Attribute("h");
                    if (h != null) doc.ReassignHandle(entry, new vdHandle(h));
                    ReadObject(o, ds, entry);
                }
            }
            table("linetypes", doc.LineTypes, doc.LineTypes.Add);
            table("layers", doc.Layers, doc.Layers.Add);
            table("textstyles", doc.TextStyles, doc.TextStyles.Add);
            table("dimstyles", doc.DimStyles, doc.DimStyles.Add);
            table("blocks", doc.Blocks, doc.Blocks.Add);
            table("layouts", doc.LayOuts, doc.LayOuts.Add);
            var mo = root.Element("model")?.Element("o");
            if (mo != null)
            {
                string h = (string)mo.Attribute("h");
                if (h != null) doc.ReassignHandle(doc.Model, new vdHandle(h));
                ReadObject(mo, ds, doc.Model);
            }
            doc.RegisterTables();
            foreach (var img in root.Element("images")?.Elements("image") ?? Enumerable.Empty<XElement>())
                doc.Images.Add(new vdImageDef { FileName = img.Value });
            foreach (var f in root.Element("settings")?.Elements("f") ?? Enumerable.Empty<XElement>())
            {
                object v = ReadValue(f, ds);
                switch ((string)f.Attribute("n"))
                {
                    case "ActiveLayer": doc.ActiveLayer = (vdLayer)v; break;
                    case "ActiveTextStyle": doc.ActiveTextStyle = (vdTextstyle)v; break;
                    case "ActiveDimStyle": doc.ActiveDimStyle = (vdDimstyle)v; break;
                    case "ActiveLineType": doc.ActiveLineType = (vdLineType)v; break;
                    case "ActivePenColor": doc.ActivePenColor = (vdColor)v; break;
                    case "ActiveLineWeight": doc.ActiveLineWeight = (VdConstLineWeight)v; break;
                    case "LUnits": doc.lunits.UType = (LUnits.LUnitType)v; break;
                    case "LUnitsPrecision": doc.lunits.Precision = (int)v; break;
                    case "AUnitsPrecision": doc.aunits.Precision = (int)v; break;
                    case "DimLUnits": doc.DimStyles.lunits.UType = (LUnits.LUnitType)v; break;
                    case "InsUnits": doc.InsUnits = (vdDocument.InsUnitsEnum)v; break;
                    case "LineTypeScale": doc.LineTypeScale = (double)v; break;
                    case "LockLayerMethod": doc.LockLayerMethod = (vdDocument.LockLayerMethodEnum)v; break;
                }
            }
        }
        #endregion
    }
}
