/*
 * Helpers for XML files copy them, write attributes onto elements below the root, save with an
 * error code, and read attribute values with fallback defaults. Indexed attribute sequences named
 * prefix0, prefix1 and so on are a shared convention. The count walks the indices until a name is
 * missing, the reader allocates an array of that size and fills it index by index, and the writer
 * clears the target element before writing prefix plus index. Names are assembled in a stack
 * buffer by NameIndiziertesAttributs.
 */
using System.Xml;
using Melmeren;

namespace ZalbeVel;

public static partial class XmlMgr
{
    public static FileMgmtErrorCode CopyXML(string xmlQuelle, string xmlZiel)
    {
        // Overwrites an existing target file; any exception becomes FileCopyError.
        try { File.Copy(xmlQuelle, xmlZiel, overwrite: true); }
        catch { return FileMgmtErrorCode.FileCopyError; }
        return FileMgmtErrorCode.None;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void SchreibAttribut(this XmlDocument doc, string nodename, string attributname, string attributwert)
    {
        doc.StammelementCreateAppendAttribute(nodename, attributname, attributwert, out XmlNode _);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void StammelementCreateAppendAttribute(this XmlDocument doc, string nodename, 
        string attributname, string attributwert, out XmlNode node)
    {
        // Looks up the named child of the root, passing true to Unterknotensuche.
        node = doc.Root().Unterknotensuche(nodename, true);
        Melmeren.XmlExts.CreateAppendAttribute(doc, node, attributname, attributwert);
    }
    public static FileMgmtErrorCode SchreibAttributInDatei((string xmlDatei, string xmlStammelement) zielXml, 
        string zielnodename, string attributname, string attributwert)
    {
        XmlDocument doc = new XmlDocument();
        XmlElement stamm = XmlFormGeneric.Stammelement(ref doc, zielXml.xmlDatei, zielXml.xmlStammelement);
        // Searches all descendants; a missing element is created without a namespace.
        XmlNode nod = doc.Nachkommensuche(zielnodename)
            ?? doc.CreateElement(string.Empty, zielnodename, string.Empty);
        // AppendChild moves an element that is already in the document, so an existing element
        // ends up as the root's last child.
        stamm.AppendChild(nod);
        Melmeren.XmlExts.CreateAppendAttribute(doc, nod, attributname, attributwert);
        // Exceptions from loading or saving are not caught here, so None is returned only after a
        // successful save.
        doc.Save(zielXml.xmlDatei);
        return FileMgmtErrorCode.None;
    }
    internal static FileMgmtErrorCode Dateispeichern(this XmlDocument doc, string dateipfad)
    {
        bool istFehler = false;
        try
        {
            doc.Save(dateipfad);
        }
        catch (Exception e)
        {
            istFehler = true;
            // The exception message is logged with severity "F" before the error code is returned.
            Melmeren.BamGlo.Einsatzmgr.SchreibeLog("F", "GenericForm", "Dateispeichern", e.Message);
        }
        if (istFehler)
        {
            return FileMgmtErrorCode.FileSaveError;
        }
        return FileMgmtErrorCode.None;
    }
    public static TAttributwert[] WerteIndizierterAttributreihenfolge<TAttributwert>(this XmlDocument doc, string nachkommenknotenname, 
        [System.Diagnostics.CodeAnalysis.ConstantExpected] string attributnamenspraefix)
    where TAttributwert : System.Numerics.IFloatingPoint<TAttributwert>
    { 
        var nodrückkehr = doc.Nachkommensuche(nachkommenknotenname);
        // The array size is the count of consecutive indexed attributes starting at index 0; a
        // missing node gives an empty array.
        TAttributwert[] @return = new TAttributwert[nodrückkehr.AnzahlIndizierterAttributreihenfolge(attributnamenspraefix)];
        for ( int i=0; i < @return.Length; i++ )
        {
            @return[i] = nodrückkehr.WertIndiziertesAttributs<TAttributwert>(attributnamenspraefix, i);
        }
        return @return;
    }
    public static string? ReadStr(this XmlDocument doc, string key, Melmeren.Lage2CharsEN id, string attname)
    {
        // Finds a root child named key whose "id" attribute equals the position's string form;
        // null when no such child exists.
        var node = doc.Root().ChildNodes.Knotensuche(key, new KeyValuePair<string, string>("id", Melmeren.BamLage.ToStr(id)));
        return node?.GetAttributwert(attname);
    }
    public static char ReadChar(this XmlNode nod, string attname, char defaultval = ' ')
    {
        XmlAttribute? attval = nod?.Attributes[attname];
        // A null node or a missing attribute yields the default, and otherwise the conversion also
        // falls back to it.
        return attval is null ? defaultval : Melmeren.String_.ToChar(attval.Value, defaultval);
    }
    public static System.Drawing.Color ReadColor(this XmlNode node, string attname, System.Drawing.KnownColor defaultreturn = System.Drawing.KnownColor.White)
    {
        var val = node?.GetAttributwert(attname);
        // Parses HTML notation such as "#FF0000"; a missing attribute gives the known default
        // color, white unless specified.
        return val != null ? System.Drawing.ColorTranslator.FromHtml(val) : System.Drawing.Color.FromKnownColor(defaultreturn);
    }
    public static bool ReadBool(this XmlNode nod, string attname, bool defaultreturn = false)
    {
        // Only the integer 1 means true, so "0" or "2" give false, while non-integer text such as
        // "true" gives the default.
        if (!int.TryParse(nod.GetAttributwert(attname), out int i))
        {
            return defaultreturn;
        }
        return i == 1;
    }
    public static T? ReadAttributezahl<T>(this XmlNode? nod, string attname, T? defultreturnwert = default) 
    where T : System.Numerics.IFloatingPoint<T>
        => !Melmeren.Zahlen_.TryParse(nod?.GetAttributwert(attname), out T? rückkehr) ? defultreturnwert : rückkehr;
    public static Melmeren.Rundstahlmasz ReadRebar(this XmlNode? nod, string attname, Melmeren.Rundstahlmasz defaultwert = default)
    => !Melmeren.Rundstahlmasz.TryParse(nod?.GetAttributwert(attname), out Melmeren.Rundstahlmasz rückkehr) ? defaultwert : rückkehr;
    public static int AnzahlIndizierterAttributreihenfolge(this XmlNode? node, 
        [System.Diagnostics.CodeAnalysis.ConstantExpected] string attributnamenspraefix,
        ReadOnlySpan<char> zahlformat = default, System.Index startindex = default)
    {
        if ( node is null )
        {
            return 0;
        }
        // Eleven extra characters fit any int, since "-2147483648" has 11 characters.
        Span<char> attributnamenpuffer = stackalloc char[attributnamenspraefix.Length + 11];
        int indiz = startindex.Value;
        // Counts upward until the first missing name and returns that index; with p0, p1 and p2
        // present and start 0 the result is 3.
        while ( null != node.Attributes.Attributsuche(NameIndiziertesAttributs(attributnamenpuffer, attributnamenspraefix, (Melmeren.Index)indiz, zahlformat)))
        {
            indiz += 1;
        }
        return indiz;
    }
    /// <summary>
    /// Writes prefix and formatted index into the shared buffer and returns a slice, e.g. prefix
    /// "x" and index 12 give "x12"; the slice is overwritten by the next call.
    /// </summary>
    private static ReadOnlySpan<char> NameIndiziertesAttributs([Melmeren.Ermittlung("Length + MaxZeichenlaengeInt")] Span<char> attributnamenpuffer, 
        [System.Diagnostics.CodeAnalysis.ConstantExpected] string attributnamenspraefix,
        Melmeren.Index index, ReadOnlySpan<char> zahlformat = default)
    {
        attributnamenspraefix.CopyTo(attributnamenpuffer);
        Span<char> span2 = attributnamenpuffer[attributnamenspraefix.Length..];
        return attributnamenpuffer[..(attributnamenspraefix.Length + index.Wert.ToSpan_Invariant(span2, zahlformat).Length)];
    }
    /// <param name="attributnamenspraefix">Präfix des gesuchten Attributs</param>
    /// <param name="defaultreturn"> Falls der Attributwert nicht gefunden wird, wird dieser
    /// Rückgabewert verwendet!</param>
    public static string WertIndiziertesAttributs(this XmlNode nod, [System.Diagnostics.CodeAnalysis.ConstantExpected] string attributnamenspraefix,
        Melmeren.Index index, ReadOnlySpan<char> zahlformat = default, string defaultreturn = "")
    {
        Span<char> attributnamenpuffer = stackalloc char[attributnamenspraefix.Length + 11];
        // Returns the attribute value when present, otherwise defaultreturn, an empty string
        // unless given.
        return nod.Attributes.Attributsuche(NameIndiziertesAttributs(attributnamenpuffer, attributnamenspraefix, index, zahlformat)).Identity(out XmlAttribute? att) is not null
            ? att.Value
            : defaultreturn;
    }

    public static void AttributreihenfolgeNeusetzen<T>(this XmlDocument doc, string zielknotenname,
    [System.Diagnostics.CodeAnalysis.ConstantExpected] string attributnamenspraefix,
        ReadOnlySpan<T> attributwerte,
        Microsoft.CodeAnalysis.Optional<byte> rundungsnachkommast = default)
    where T : System.Numerics.IFloatingPoint<T>
    {
        var noz = doc.Root().Unterknotensuche(zielknotenname, true);
        if ( noz is null )
        {
            return;
        }
        // All attributes of the target element are removed first, including ones not belonging to
        // the sequence, so no stale higher indices remain.
        noz.Attributes.RemoveAll();
        for (int i = 0; i < attributwerte.Length; i++)
        {
            T attwert = attributwerte[i];
            // Names use prefix plus plain index; values are written in English number format,
            // rounded with midpoint-to-even when a digit count is given.
            noz.CreateAppendAttribute(new KeyValuePair<string, string>(attributnamenspraefix + i, rundungsnachkommast.HasValue
                ? Melmeren.Zahlen_.ToStringEN(attwert, rundungsnachkommast.Value, MidpointRounding.ToEven)
                : Melmeren.Zahlen_.ToStringEN(attwert)));
        }
    }
}
