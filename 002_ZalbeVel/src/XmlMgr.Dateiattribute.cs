using System.IO;
using System.Xml;

namespace ZalbeVel;

public static partial class XmlMgr
{
    /// <summary>
    /// Sets attribute <paramref name="attrName"/> of the node at <paramref name="xpfad"/> in the
    /// XML file <paramref name="xmlDateipfad"/>, creating the attribute if missing, and saves the
    /// file when <paramref name="save"/> is set. False when the file or the node does not exist.
    /// </summary>
    public static bool UpdateAttributeValue(this string xmlDateipfad, string xpfad, string attrName, string attrWert, bool save = true)
    {
        if (!File.Exists(xmlDateipfad))
            return false;
        var doc = new XmlDocument();
        doc.Load(xmlDateipfad);
        if (doc.SelectSingleNode(xpfad) is not XmlElement knoten)
            return false;
        knoten.SetAttribute(attrName, attrWert);
        if (save)
            doc.Save(xmlDateipfad);
        return true;
    }
}
