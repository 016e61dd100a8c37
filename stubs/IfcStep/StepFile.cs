// Stand-in code shared by the IFC replacements (for Xbim's and GeometryGym's STEP file reading and
// writing): parses and writes an ISO 10303-21 exchange file (header and DATA section).
using System.Globalization;
using System.Text;

namespace IfcStep;

public sealed class StepFile
{
    public StepHeader Header { get; set; } = new();
    public List<StepInstance> Instances { get; } = [];

    public static StepFile Load(string path) => Parse(File.ReadAllText(path));

    public static StepFile Read(TextReader reader) => Parse(reader.ReadToEnd());

    /// <summary>Reads only the HEADER section (stops before DATA).</summary>
    public static StepHeader ReadHeader(string path)
    {
        using var reader = new StreamReader(path);
        var text = new StringBuilder();
        string? line;
        // The header is short; reading stops at the DATA section so large files are not parsed.
        while ((line = reader.ReadLine()) != null)
        {
            text.AppendLine(line);
            if (line.Contains("DATA;", StringComparison.OrdinalIgnoreCase) || line.Contains("ENDSEC;", StringComparison.OrdinalIgnoreCase))
                break;
        }
        var p = new Parser(text.ToString());
        var file = new StepFile();
        p.ReadHeader(file);
        return file.Header;
    }

    public static StepFile Parse(string text)
    {
        var p = new Parser(text);
        var file = new StepFile();
        p.ReadHeader(file);
        p.ReadData(file);
        return file;
    }

    public void Save(string path)
    {
        using var w = new StreamWriter(path, false, new UTF8Encoding(false));
        Write(w);
    }

    public void Write(TextWriter w)
    {
        var h = Header;
        var sb = new StringBuilder();
        w.Write("ISO-10303-21;\nHEADER;\n");
        w.Write($"FILE_DESCRIPTION({Format(h.Description.Cast<object?>().ToList())},{Format(h.ImplementationLevel)});\n");
        w.Write($"FILE_NAME({Format(h.Name)},{Format(h.TimeStamp)},{Format(h.Author.Cast<object?>().ToList())},{Format(h.Organization.Cast<object?>().ToList())},{Format(h.PreprocessorVersion)},{Format(h.OriginatingSystem)},{Format(h.Authorization)});\n");
        w.Write($"FILE_SCHEMA({Format(h.Schemas.Cast<object?>().ToList())});\nENDSEC;\nDATA;\n");
        foreach (var inst in Instances)
        {
            sb.Clear();
            sb.Append('#').Append(inst.Id).Append('=');
            if (inst.Type.Length == 0)
            {
                // Complex instance: the parts are written one after another inside brackets.
                sb.Append('(');
                foreach (var part in inst.Args.OfType<StepTyped>())
                {
                    sb.Append(part.Type);
                    WriteValue(sb, part.Value);
                }
                sb.Append(')');
            }
            else
            {
                sb.Append(inst.Type);
                WriteValue(sb, inst.Args);
            }
            sb.Append(";\n");
            w.Write(sb.ToString());
        }
        w.Write("ENDSEC;\nEND-ISO-10303-21;\n");
    }

    public static string Format(object? value)
    {
        var sb = new StringBuilder();
        WriteValue(sb, value);
        return sb.ToString();
    }

    /// <summary>Appends one value in exchange-file syntax.</summary>
    public static void WriteValue(StringBuilder sb, object? value)
    {
        switch (value)
        {
            case null: sb.Append('$'); break;
            case StepDerived: sb.Append('*'); break;
            // Only .T. and .F. are written; the Part 21 logical value .U. has no bool form here.
            case bool b: sb.Append(b ? ".T." : ".F."); break;
            case StepEnum e: sb.Append('.').Append(e.Name).Append('.'); break;
            case StepRef r: sb.Append('#').Append(r.Id); break;
            case string s: AppendString(sb, s); break;
            case double d: sb.Append(FormatReal(d)); break;
            case float f: sb.Append(FormatReal(f)); break;
            case long or int or short or byte or uint or ulong or ushort or sbyte:
                sb.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)); break;
            case StepTyped t: sb.Append(t.Type).Append('('); WriteValue(sb, t.Value); sb.Append(')'); break;
            case StepBinary bin: sb.Append('"').Append(bin.Hex).Append('"'); break;
            case System.Collections.IEnumerable list:
                sb.Append('(');
                bool first = true;
                foreach (var item in list)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    WriteValue(sb, item);
                }
                sb.Append(')');
                break;
            default: throw new ArgumentException($"No STEP form for {value.GetType().Name}");
        }
    }

    /// <summary>A real always carries a decimal point: 1. 0.5 -2.5E-05</summary>
    public static string FormatReal(double d)
    {
        // Part 21 reals have no token for NaN or infinity, so such a value is written as $, the
        // unset value, and is read back as null.
        if (double.IsNaN(d) || double.IsInfinity(d)) return "$";
        var s = d.ToString("R", CultureInfo.InvariantCulture);
        int e = s.IndexOfAny(['E', 'e']);
        string mantisse = e < 0 ? s : s[..e], exponent = e < 0 ? "" : "E" + s[(e + 1)..];
        if (!mantisse.Contains('.')) mantisse += ".";
        return mantisse + exponent;
    }

    private static void AppendString(StringBuilder sb, string s)
    {
        sb.Append('\'');
        for (int i = 0; i < s.Length; i++)
        {
            char c = s[i];
            if (c == '\'') sb.Append("''");
            else if (c == '\\') sb.Append("\\\\");
            else if (c >= 32 && c < 127) sb.Append(c);
            else
            {
                // Characters outside printable ASCII are written as one \X2\ group of UTF-16 units.
                sb.Append("\\X2\\");
                while (i < s.Length && !(s[i] >= 32 && s[i] < 127))
                    sb.Append(((int)s[i++]).ToString("X4"));
                i--;
                sb.Append("\\X0\\");
            }
        }
        sb.Append('\'');
    }

    /// <summary>Decodes the escapes of an exchange-file string (without its quotes).</summary>
    public static string DecodeString(string raw)
    {
        if (raw.IndexOf('\\') < 0) return raw;
        var sb = new StringBuilder(raw.Length);
        for (int i = 0; i < raw.Length; i++)
        {
            char c = raw[i];
            if (c != '\\') { sb.Append(c); continue; }
            if (Starts(raw, i, "\\\\")) { sb.Append('\\'); i++; }
            else if (Starts(raw, i, "\\X2\\") || Starts(raw, i, "\\X4\\"))
            {
                int width = raw[i + 2] == '2' ? 4 : 8;
                int end = raw.IndexOf("\\X0\\", i + 4, StringComparison.Ordinal);
                if (end < 0) end = raw.Length;
                for (int k = i + 4; k + width <= end; k += width)
                    sb.Append(char.ConvertFromUtf32(int.Parse(raw.AsSpan(k, width), NumberStyles.HexNumber)));
                i = end + 3;
            }
            else if (Starts(raw, i, "\\X\\") && i + 4 < raw.Length)
            {
                sb.Append((char)int.Parse(raw.AsSpan(i + 3, 2), NumberStyles.HexNumber));
                i += 4;
            }
            else if (Starts(raw, i, "\\S\\") && i + 3 < raw.Length)
            {
                sb.Append((char)(raw[i + 3] + 128));
                i += 3;
            }
            else if (i + 2 < raw.Length && raw[i + 1] == 'P' && raw[i + 3] == '\\')
            {
                // Code page switch \PA\ .. \PI\: ignored, the \S\ escapes are read as Latin-1.
                i += 3;
            }
            else sb.Append(c);
        }
        return sb.ToString();
    }

    private static bool Starts(string s, int i, string what) => string.CompareOrdinal(s, i, what, 0, what.Length) == 0;

    /// <summary>Reads the token stream of an exchange file.</summary>
    private sealed class Parser(string text)
    {
        private int pos;

        public void ReadHeader(StepFile file)
        {
            Expect("ISO-10303-21");
            Expect(";");
            Expect("HEADER");
            Expect(";");
            while (true)
            {
                var key = Keyword();
                if (key == "ENDSEC") { Expect(";"); break; }
                var args = (List<object?>)Value()!;
                Expect(";");
                var h = file.Header;
                switch (key)
                {
                    case "FILE_DESCRIPTION":
                        h.Description = Strings(args.ElementAtOrDefault(0));
                        h.ImplementationLevel = args.ElementAtOrDefault(1) as string ?? "";
                        break;
                    case "FILE_NAME":
                        h.Name = args.ElementAtOrDefault(0) as string ?? "";
                        h.TimeStamp = args.ElementAtOrDefault(1) as string ?? "";
                        h.Author = Strings(args.ElementAtOrDefault(2));
                        h.Organization = Strings(args.ElementAtOrDefault(3));
                        h.PreprocessorVersion = args.ElementAtOrDefault(4) as string ?? "";
                        h.OriginatingSystem = args.ElementAtOrDefault(5) as string ?? "";
                        h.Authorization = args.ElementAtOrDefault(6) as string ?? "";
                        break;
                    case "FILE_SCHEMA":
                        h.Schemas = Strings(args.ElementAtOrDefault(0));
                        break;
                }
            }
        }

        private static List<string> Strings(object? v) => v is List<object?> l ? l.OfType<string>().ToList() : [];

        public void ReadData(StepFile file)
        {
            Expect("DATA");
            Expect(";");
            while (true)
            {
                SkipBlanks();
                // Reaching the end of the text also ends the section, so text that stops before
                // ENDSEC raises no error. Reading stops at the first ENDSEC, so only the first
                // DATA section of a Part 21 file with several DATA sections is read.
                if (pos >= text.Length) break;
                if (text[pos] != '#')
                {
                    var key = Keyword();
                    if (key == "ENDSEC") { Expect(";"); break; }
                    throw Error("instance expected");
                }
                pos++;
                int id = int.Parse(Digits(), CultureInfo.InvariantCulture);
                Expect("=");
                SkipBlanks();
                StepInstance inst;
                if (text[pos] == '(')
                {
                    pos++;
                    var parts = new List<object?>();
                    SkipBlanks();
                    while (text[pos] != ')')
                    {
                        var type = Keyword();
                        parts.Add(new StepTyped(type, Value()));
                        SkipBlanks();
                    }
                    pos++;
                    inst = new StepInstance(id, "", parts);
                }
                else
                {
                    var type = Keyword();
                    inst = new StepInstance(id, type, (List<object?>)Value()!);
                }
                Expect(";");
                file.Instances.Add(inst);
            }
        }

        private object? Value()
        {
            SkipBlanks();
            char c = text[pos];
            switch (c)
            {
                case '(':
                    pos++;
                    var list = new List<object?>();
                    SkipBlanks();
                    if (text[pos] == ')') { pos++; return list; }
                    while (true)
                    {
                        list.Add(Value());
                        SkipBlanks();
                        if (text[pos] == ',') { pos++; continue; }
                        if (text[pos] == ')') { pos++; return list; }
                        throw Error("',' or ')' expected");
                    }
                case '$': pos++; return null;
                case '*': pos++; return StepDerived.Instance;
                case '#': pos++; return new StepRef(int.Parse(Digits(), CultureInfo.InvariantCulture));
                case '\'':
                    {
                        pos++;
                        var sb = new StringBuilder();
                        while (true)
                        {
                            if (pos >= text.Length) throw Error("unterminated string");
                            char s = text[pos++];
                            if (s == '\'')
                            {
                                if (pos < text.Length && text[pos] == '\'') { sb.Append('\''); pos++; continue; }
                                break;
                            }
                            if (s is '\r' or '\n') continue;
                            sb.Append(s);
                        }
                        return DecodeString(sb.ToString());
                    }
                case '"':
                    {
                        int end = text.IndexOf('"', pos + 1);
                        var hex = text[(pos + 1)..end];
                        pos = end + 1;
                        return new StepBinary(hex);
                    }
                case '.':
                    {
                        int end = text.IndexOf('.', pos + 1);
                        var name = text[(pos + 1)..end].Trim().ToUpperInvariant();
                        pos = end + 1;
                        // Only T and F become bool; the logical .U. comes back as StepEnum U, so
                        // callers reading a logical attribute must check for both forms.
                        return name switch { "T" => true, "F" => false, _ => new StepEnum(name) };
                    }
                default:
                    if (c == '-' || c == '+' || char.IsDigit(c)) return Number();
                    if (char.IsLetter(c) || c == '_')
                    {
                        var type = Keyword();
                        var inner = (List<object?>)Value()!;
                        // A typed parameter holds exactly one value, e.g. IFCLABEL('a').
                        return new StepTyped(type, inner.Count == 1 ? inner[0] : inner);
                    }
                    throw Error($"unexpected '{c}'");
            }
        }

        private object Number()
        {
            int start = pos;
            if (text[pos] is '-' or '+') pos++;
            bool real = false;
            while (pos < text.Length)
            {
                char c = text[pos];
                if (char.IsDigit(c)) pos++;
                else if (c is '.' or 'E' or 'e') { real = true; pos++; if (pos < text.Length && c is 'E' or 'e' && text[pos] is '-' or '+') pos++; }
                else break;
            }
            var s = text[start..pos];
            if (!real) return long.Parse(s, CultureInfo.InvariantCulture);
            // "1." and "1.E3" are valid STEP reals.
            return double.Parse(s.Replace(".E", ".0E").Replace(".e", ".0e"), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private string Digits()
        {
            int start = pos;
            while (pos < text.Length && char.IsDigit(text[pos])) pos++;
            return text[start..pos];
        }

        private string Keyword()
        {
            SkipBlanks();
            int start = pos;
            while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] is '_' or '-')) pos++;
            if (start == pos) throw Error("keyword expected");
            return text[start..pos].ToUpperInvariant();
        }

        private void Expect(string token)
        {
            SkipBlanks();
            if (string.CompareOrdinal(text, pos, token, 0, token.Length) != 0) throw Error($"'{token}' expected");
            pos += token.Length;
        }

        private void SkipBlanks()
        {
            while (pos < text.Length)
            {
                if (char.IsWhiteSpace(text[pos])) pos++;
                else if (pos + 1 < text.Length && text[pos] == '/' && text[pos + 1] == '*')
                {
                    int end = text.IndexOf("*/", pos + 2, StringComparison.Ordinal);
                    pos = end < 0 ? text.Length : end + 2;
                }
                else break;
            }
        }

        private FormatException Error(string what)
        {
            int line = 1;
            for (int i = 0; i < Math.Min(pos, text.Length); i++) if (text[i] == '\n') line++;
            return new FormatException($"STEP file, line {line}: {what}");
        }
    }
}
