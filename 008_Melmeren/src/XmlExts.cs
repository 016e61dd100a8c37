using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;

using static Melmeren.ErweiterungenBCL;
using static Melmeren.Logikstatus_;
using static Melmeren.Zahlen_;

#nullable enable
namespace Melmeren;

/// <summary>Hilfsfunktionen beim Lesen und Schreiben aus einer XML-Datei in ein <see cref="XmlDocument"/> bzw. <see cref="XmlElement"/>.</summary>
public static class XmlExts
{
    /// <remarks>Trennzeichen in Strings beim XML erstellen (XmlExts-Klasse).
    /// Der Punkt '.' ist kein gültiges Trennzeichen der Pfade in einem String.
    /// Es wird unabhängig vom Betriebssystem immer der '/' verwendet.</remarks>
    public const char Pfadkomponententrenner = '/';

    /// <summary>
    /// Depth limit used for descendant searches; it stays at 128 so that the limit fits in a byte.
    /// </summary>
    internal const byte MaxUnterknotentiefeSQL = 128;

    #region XmlDocument Funktionen

    /// <summary>
    /// Passes the encoding's BodyName as the declaration's encoding string and discards the root
    /// element that the other overload returns.
    /// </summary>
    public static XmlDocument CreateDocument(string stammelementname, Encoding encoding, string namespaceURI = "", Microsoft.CodeAnalysis.Optional<Bool> standaloneDoc_yes_no = default, string xmlVersion = "1.0")
    { return CreateDocument(stammelementname, out _, encoding.BodyName, namespaceURI, standaloneDoc_yes_no, xmlVersion); }

    public static XmlDocument CreateDocument(string stammelementname, out XmlElement? stammelement, string encoding = "UTF-8", string namespaceURI = "", Microsoft.CodeAnalysis.Optional<Bool> standaloneDoc_yes_no = default, string xmlVersion = "1.0")
    {
        XmlDocument doc = new();
        // The declaration and the root element are both added here, so the returned document is
        // never empty.
        stammelement = DeclarationUndStammelementEinfuegen(doc, stammelementname, encoding, namespaceURI, standaloneDoc_yes_no, xmlVersion);
        return doc;
    }

    public static XmlElement DeclarationUndStammelementEinfuegen(XmlDocument doc, string stammelementname, string encoding = "UTF-8", string? namespaceURI = "", Microsoft.CodeAnalysis.Optional<Bool> standaloneDoc_yes_no = default, string xmlVersion = "1.0")
    {
        // The standalone attribute is written only when a value was given; null leaves it out of
        // the declaration entirely.
        XmlDeclaration xmldecl = doc.CreateXmlDeclaration(xmlVersion, encoding, standaloneDoc_yes_no.HasValue ? standaloneDoc_yes_no.Value.ToStringLower() : null);
        // On a new document DocumentElement is still null, so InsertBefore adds the declaration as
        // the first child.
        _ = doc.InsertBefore(xmldecl, doc.DocumentElement);

        // The root element gets an empty prefix, so namespaceURI becomes its default namespace.
        XmlElement stammelement = doc.CreateElement(string.Empty, stammelementname, namespaceURI);
        _ = doc.AppendChild(stammelement);
        return stammelement;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static XmlElement CreateElement(this XmlDocument doc, string prefix, string localName, string namespaceURI, string innertext)
    {
        XmlElement ergebnis = doc.CreateElement(prefix, localName, namespaceURI);
        ergebnis.InnerText = innertext;
        return ergebnis;
    }
    /// <summary>Root.AppendChild; ergänzt ebendiese Funktion um ein <see cref="XmlDocument"/> als Übergabeparameter.</summary>
    /// <param name="parent">Elternknoten, an den das neue Element angehängt wird; bei einem <see cref="XmlDocument"/> dessen Stammelement.</param>
    /// <param name="localName">XML-Knotengruppenname, z.B. "Person"</param>
    public static XmlElement CreateAppendElement(this XmlNode parent, string localName)
    {
        // The same helper serves both documents and nodes, because a document's OwnerDocument is
        // null.
        XmlDocument doc = Inhaberdocument(parent);
        XmlElement element = doc.CreateElement(string.Empty, localName, doc.DocumentElement?.NamespaceURI ?? string.Empty);
        // When the document itself is passed, the element goes under the root element, because a
        // document accepts only one element child. A document without a root element gets the new
        // element as its root instead.
        if (doc == parent && doc.DocumentElement != null) doc.DocumentElement.AppendChild(element);
        else parent.AppendChild(element);
        return element;
    }
    /// <summary>Fügt irgendeinen neuen Knotenattribut hinzu.</summary>
    /// <param name="attributeName">Knotenattribut-Name.</param>
    /// <param name="attributeValue">Knotenattribut-Wert.</param>
    public static XmlAttribute SetOrCreateAppendAttribute(this XmlNode node, string attributeName, string attributeValue)
    {
        // Uses the string indexer for an exact name lookup; the span overload below scans the
        // attributes instead.
        XmlAttribute? att = node.Attributes[attributeName];
        if (att != null) att.Value = attributeValue;
        else att = CreateAppendAttribute(node, new KeyValuePair<string, string>(attributeName, attributeValue));
        return att;
    }
    /// <inheritdoc cref="SetOrCreateAppendAttribute(XmlNode, string, string)"/>
    public static XmlAttribute SetOrCreateAppendAttribute(this XmlNode node, scoped ReadOnlySpan<char> attributeName, string attributeValue)
    {
        XmlAttribute? att = Attributsuche(node.Attributes, attributeName);
        if (att != null) att.Value = attributeValue;
        else att = CreateAppendAttribute(node, new KeyValuePair<string, string>(attributeName.ToString(), attributeValue));
        return att;
    }
    /// <summary>Fügt einen Attributknoten ein.</summary>
    /// <param name="attname">Attributname</param>
    /// <param name="attvalue">Attributwert</param>
    public static XmlAttribute CreateAppendAttribute(this XmlDocument doc, XmlNode node, string attname, string attvalue)
    {
        XmlAttribute attribute = doc.CreateAttribute(attname);
        attribute.Value = attvalue;
        _ = node.Attributes.Append(attribute);
        return attribute;
    }
    /// <inheritdoc cref="CreateAppendAttribute(XmlDocument, XmlNode, string, string)"/>
    public static XmlAttribute CreateAppendAttribute(this XmlNode node, KeyValuePair<string, string> attribut)
    {
        XmlAttribute attribute = Inhaberdocument(node).CreateAttribute(attribut.Key);
        attribute.Value = attribut.Value;
        _ = node.Attributes.Append(attribute);
        return attribute;
    }
    /// <summary>Fügt dem Knoten <paramref name="nodename"/> (wird erstellt, falls nicht vorhanden) ein Attribut hinzu.</summary>
    public static XmlAttribute CreateAppendAttribute(this XmlDocument doc, string nodename, string attname, string attvalue)
    {
        // The element is found by name only, because the attribute search is switched off; a
        // missing element is created before the attribute is added. If the element already has an
        // attribute of the same name, a second one is appended instead of the value being
        // replaced.
        XmlNode parent = Nachkommensuche(doc, nodename, 128, (attname, null, true), true);
        return CreateAppendAttribute(doc, parent, attname, attvalue);
    }
    /// <summary>Hat den Knoten <paramref name="nodeName"/> in XmlNodeList gefunden, wird sich der <see cref="XmlNode.InnerText"/> gemerkt und zurückgegeben.</summary>
    internal static string? FindInnerTxt(this XmlNodeList nodes, string nodeName)
    {
        foreach (XmlNode node in nodes) if (node.Name == nodeName) return node.InnerText;
        return null;
    }
    /// <summary><see cref="XmlNode.InnerText"/> <c>?? ""</c>, dessen Typ <see cref="string"/>.</summary>
    /// <param name="node">Knoten, dessen Text gelesen wird.</param>
    public static string InnerTxt([AllowNull] this XmlNode node, string defaultwert = "") => node is null ? defaultwert : node.InnerText;

    /// <param name="nodes">Durchsuchen dieser untergeordneten Knoten ...</param>
    /// <param name="knotennameame">... nach diesem untergeordneten Knoten.</param>
    internal static XmlNode? Knotensuche(this XmlNodeList nodes, string knotennameame)
    {
        // Stops at the first direct child with this name and does not look at deeper descendants.
        foreach (XmlNode item in nodes) if (item.Name == knotennameame) return item; return null;
    }
    public static XmlNode? Knotensuche(this XmlNodeList nodes, string knotenname, KeyValuePair<string, string> kennerXmlAttribute, XmlDocument? bausteineFallsnichtvorhanden = null)
    {
        // A node matches only when it carries the key attribute with exactly this value; a missing
        // attribute never matches.
        if (!IsNullOrEmpty(nodes)) foreach (XmlNode item in nodes)
                if (item.Name == knotenname)
                    if (item.Attributes[kennerXmlAttribute.Key].Identity(out var attribute) is not null)
                        if (attribute.Value == kennerXmlAttribute.Value)
                            return item;
        // Without a document to build with, a failed search simply returns null.
        if (bausteineFallsnichtvorhanden is null) return null;
        XmlDocument doc = bausteineFallsnichtvorhanden;
        XmlElement? knoten = doc.CreateElement(knotenname);
        // The key attribute is added only when its value is not null, so a null value creates an
        // element without it.
        if (kennerXmlAttribute.Value != null) knoten.CreateAppendAttribute(kennerXmlAttribute);
        // The new node is always appended under the root element, whatever list was searched, and
        // this needs the document to have a root element.
        doc.DocumentElement!.AppendChild(knoten);
        return knoten;
    }
    public static XmlNode? Root(this XmlDocument doc) => doc.DocumentElement;
    /// <summary>Das Dokument das den <paramref name="parent"/> enthält.</summary>
    static XmlDocument Inhaberdocument(this XmlNode parent) => (parent as XmlDocument) ?? parent.OwnerDocument;
    /// <summary>Sucht von der Wurzel aus nach dem Knoten <paramref name="nameOrXpath"/>.</summary>
    /// <param name="nameOrXpath">Name oder XPath-Ausdruck, ausgewertet relativ zum Stammelement.
    /// <para>Wird ein Element sucht ist es sinnvoller die Überladung <see cref="Nachkommensuche(XmlNode, string, byte, (string, string))"/> zu verwenden.</para>
    /// </param>
    public static XmlNode? FindSingleNode(this XmlDocument doc, string nameOrXpath)
    {
        // The expression is evaluated relative to the root element, so relative paths should not
        // repeat the root's name.
        return doc.DocumentElement!.SelectSingleNode(nameOrXpath);
    }

    public static XmlNode? FindSingleNode(this XmlDocument doc, string nameOrXpath, bool erstellenFallsnichtvorhanden = false)
    {
        var ergebnis = doc.DocumentElement!.SelectSingleNode(nameOrXpath);
        if (ergebnis != null || !erstellenFallsnichtvorhanden) return ergebnis;
        // Creates only what is missing, one path step at a time; each step must be a plain element
        // name, because predicates or axes would be used as element names.
        return CreateNode(doc.DocumentElement, nameOrXpath);
        static XmlNode CreateNode(XmlNode parent, string xpath)
        {
            // Leading and trailing separators are trimmed so that the split yields no empty first
            // or last component. For example, "/A/B/" becomes "A/B".
            xpath = xpath.Trim(Pfadkomponententrenner);
            var preElement = parent;
            foreach (System.Range pathComp in xpath.AsSpan().Split(Pfadkomponententrenner))
            {
                var pathCompSpan = xpath[pathComp];
                // Each component reuses an existing child with that name, or a new element is
                // appended, so "A/B" under the root creates at most A and B.
                preElement = GetChildNode(preElement, pathCompSpan, (true, XmlNodeType.Element))!;
            }
            return preElement;
        }
    }
    public static XmlNode? FindNode(this XmlDocument doc, string childNodename, (bool fallsnichtvorhanden, XmlNodeType nodeType) fallsnichtvorhanden = default) => GetChildNode(doc, childNodename, fallsnichtvorhanden);
    /// <summary>Sucht nach einem direkten Unterknoten.</summary>
    /// <returns>Der gefundene <see cref="XmlNode"/>, sonst <c>null</c> oder, wenn gewünscht, ein neu erstellter <see cref="XmlNode"/>.</returns>
    /// <param name="childNodename">Elementname des gesuchten Knoten innerhalb des Knotens <em>parent</em>.</param>
    /// <param name="parent">Dieses Knotenelement ist nach dem Knoten <paramref name="childNodename"/> zu durchsuchen.</param>
    public static XmlNode? GetChildNode(this XmlNode parent, string childNodename, (bool fallsnichtvorhanden, XmlNodeType nodeType) fallsnichtvorhanden = default)
    {
        var unterknoten = First(parent.ChildNodes, childNodename);
        if (unterknoten is not null) return unterknoten;
        if (!fallsnichtvorhanden.fallsnichtvorhanden) return null;
        // A document is its own owner; for any other node the owner document is used to create the
        // child.
        var doc = parent.NodeType == XmlNodeType.Document ? parent as XmlDocument : parent.OwnerDocument;
        // The new child inherits the parent's namespace URI.
        unterknoten = doc!.CreateNode(fallsnichtvorhanden.nodeType, childNodename, parent.NamespaceURI);
        _ = parent.AppendChild(unterknoten);
        return unterknoten;
    }
    /// <summary>Erstellt eine <see cref="List{T}"/> von <see cref="XmlNode"/>s der Kinder.</summary>
    public static List<XmlNode> GetChildNodes(this XmlNode parent, string childNodename, (bool fallsnichtvorhanden, XmlNodeType nodeType) fallsnichtvorhanden = default)
    {
        XmlNodeList children = parent.ChildNodes;
        List<XmlNode> child = new();
        for (int i = 0; i < children.Count; i++)
            if (children[i].Name == childNodename)
                child.Add(children[i]);

        // A new child is created only when no match was found, so the list then holds exactly that
        // one new node.
        if (child.Count == 0 && fallsnichtvorhanden.fallsnichtvorhanden)
        {
            var doc = parent.NodeType == XmlNodeType.Document ? parent as XmlDocument : parent.OwnerDocument;
            XmlNode newChild = doc!.CreateNode(fallsnichtvorhanden.nodeType, childNodename, parent.NamespaceURI);
            _ = parent.AppendChild(newChild);
            child.Add(newChild);
        }

        return child;
    }

    /// <summary>
    /// Deferred enumeration: the children are read while iterating, so changing the parent during
    /// the loop affects the results.
    /// </summary>
    public static IEnumerable<XmlNode> EnumerateChildNodes(this XmlNode parent, string childNodename)
    {
        XmlNodeList nodes = parent.ChildNodes;
        for (int i = 0; i < nodes.Count; i++)
            if (nodes[i].Name == childNodename)
                yield return (nodes[i]);
    }

    /// <param name="childNodename">"Datei" bei &lt;Datei Attribut-Name="Attribut-Wert"&gt;</param>
    public static XmlNode? GetChildNode(this XmlNode parent, string childNodename, (string attributname, string attributwert) childNodeAttribut) => Nachkommensuche(parent, childNodename, 0, childNodeAttribut);
    [Ermittlung("Ähnlich/Analog zu GetElementsByTagName")]
    public static XmlNode? Nachkommensuche(this XmlNode knoten, string unterknotename, [Optional, DefaultParameterValue((byte)128)] byte nachkommentiefe, (string attributname, string? attributwert) unterknotenKennerXmlAttribute) => Nachkommensuche(knoten, unterknotename, nachkommentiefe, (unterknotenKennerXmlAttribute.attributname, unterknotenKennerXmlAttribute.attributwert, false));
    [Ermittlung("Ähnlich/Analog zu GetElementsByTagName")]
    public static XmlNode? Nachkommensuche(this XmlNode knoten, string unterknotename, [Optional, DefaultParameterValue((byte)128)] byte nachkommentiefe, (string attributname, string? attributwert, bool sucheAttributIgnorieren) unterknotenKennerXmlAttribute) => Nachkommensuche(knoten, new XmlElementknotenkenner(unterknotename, unterknotenKennerXmlAttribute.attributname, unterknotenKennerXmlAttribute.attributwert, unterknotenKennerXmlAttribute.sucheAttributIgnorieren), nachkommentiefe);
    [Ermittlung("Ähnlich/Analog zu GetElementsByTagName")]
    public static XmlNode? Nachkommensuche(this XmlNode knoten, XmlElementknotenkenner suchdaten, byte nachkommentiefe = 128)
    {
        if (knoten is null) return null;
        foreach (XmlNode? unterknoten in knoten.ChildNodes)
        {
            // A name match counts only when the attribute check is ignored or the exact name and
            // value pair is present. A non-matching node still has its own subtree searched.
            if (unterknoten.Name.AsSpan().SequenceEqual(suchdaten.Name))
                if (suchdaten.AttributsucheIgnorieren())
                    return unterknoten;
                else if (GetAttribut(unterknoten.Attributes, suchdaten.NamesvetterDifferenzierAttributname, suchdaten.NamesvetterDifferenzierAttributwert) != null)
                    return unterknoten;
            // Depth-first search that counts the limit down by one per level; at depth 0 only
            // direct children are checked.
            if (unterknoten.HasChildNodes && nachkommentiefe > 0)
            {
                // Cannot underflow, because this branch runs only when nachkommentiefe > 0.
                var cr = Nachkommensuche(unterknoten, suchdaten, (byte)(nachkommentiefe - 1));
                if (cr != null) return cr;
            }
        }
        return null;
    }
    public static XmlNode Nachkommensuche(this XmlNode knoten, string nachkommename, [Optional, DefaultParameterValue((byte)128)] byte nachkommentiefe, (string attributwert, string? attributname) unterknotenKennerXmlAttribute, bool erstellenFallsnichtvorhanden) => Nachkommensuche(knoten, nachkommename, nachkommentiefe, (unterknotenKennerXmlAttribute.attributwert, unterknotenKennerXmlAttribute.attributname, false), erstellenFallsnichtvorhanden);
    public static XmlNode Nachkommensuche(this XmlNode knoten, string nachkommename, [Optional, DefaultParameterValue((byte)128)] byte nachkommentiefe, (string attributwert, string? attributname, bool sucheAttributIgnorieren) unterknotenKennerXmlAttribute, bool erstellenFallsnichtvorhanden)
    {
        var nachkomme = Nachkommensuche(knoten, new XmlElementknotenkenner(nachkommename, unterknotenKennerXmlAttribute.attributwert, unterknotenKennerXmlAttribute.attributname, unterknotenKennerXmlAttribute.sucheAttributIgnorieren), nachkommentiefe);
        // With creation turned off, null is still returned despite the non-nullable return type.
        if (nachkomme is not null || !erstellenFallsnichtvorhanden) return nachkomme!;
        // The new element goes directly under knoten, not at the depth where it was searched for.
        var newN = knoten.CreateAppendElement(nachkommename);
        // The tuple fields are named the other way round: Item1 is used as the attribute name and
        // Item2 as the value.
        if (unterknotenKennerXmlAttribute.attributname != null || !unterknotenKennerXmlAttribute.sucheAttributIgnorieren) _ = newN.CreateAppendAttribute(new KeyValuePair<string, string>(unterknotenKennerXmlAttribute.attributwert, unterknotenKennerXmlAttribute.attributname!));
        return newN;
    }
    /// <summary>Findet rekursiv den ersten Nachkommen dieses <paramref name="knoten"/>, wenn er diesen Namen trägt.</summary>
    public static XmlNode? Nachkommensuche(this XmlNode knoten, XmlElementknotenkenner nachkommedaten, [Optional, DefaultParameterValue((byte)128)] byte nachkommentiefe, bool erstellenFallsnichtvorhanden)
    {
        var nachkomme = Nachkommensuche(knoten, nachkommedaten, nachkommentiefe);
        if (nachkomme is not null || !erstellenFallsnichtvorhanden) return nachkomme;
        var newN = knoten.CreateAppendElement(nachkommedaten.Name.ToString());
        // The identifying attribute is added unless its value is empty and the search was told to
        // ignore the attribute in that case.
        if (!nachkommedaten.NamesvetterDifferenzierAttributwert.IsEmpty || !nachkommedaten.AttributsucheBeimLeererNamesvetterDifferenzierAttributwertIgnorieren) newN.CreateAppendAttribute(nachkommedaten.Attributkenner());
        return newN;
    }
    public static XmlNode? Nachkommensuche(this XmlNode knoten, string unterknotename, byte nachkommentiefe = 128)
    {
        if (knoten is null) return null;
        foreach (XmlNode? unterknoten in knoten.ChildNodes)
        {
            // The name is compared before descending, so a matching node wins over matching nodes
            // in its own subtree.
            if (unterknoten.Name == unterknotename) return unterknoten;
            if (unterknoten.HasChildNodes && nachkommentiefe > 0)
            {
                var cr = Nachkommensuche(unterknoten, unterknotename, (byte)(nachkommentiefe - 1));
                if (cr != null) return cr;
            }
        }
        return null;
    }
    /// <param name="childNodename">"Person" bei &lt;Person</param>
    /// <param name="childNodeAttribut">Attributname und Attributwert, die den gesuchten Knoten kennzeichnen.</param>
    public static List<XmlNode> Unterknotensammlung(this XmlNode parent, string childNodename, (string, string) childNodeAttribut)
    {
        var ergebnis = new List<XmlNode>();
        foreach (XmlNode child in parent.ChildNodes)
            if (child.Name == childNodename)
                if (GetAttribut(child.Attributes, childNodeAttribut.Item1.AsSpan(), childNodeAttribut.Item2.AsSpan()) is not null)
                    ergebnis.Add(child);
        return ergebnis;
    }
    public static XmlNode? Unterknotensuche(this XmlNode knoten, string unterknotename, bool erstellenFallsnichtvorhanden)
    {
        if (knoten is null) return null;
        foreach (XmlNode? unterknoten in knoten.ChildNodes) if (unterknoten.Name == unterknotename) return unterknoten;
        if (!erstellenFallsnichtvorhanden) return null;
        return knoten.CreateAppendElement(unterknotename);
    }

    #endregion

    #region GetNode Funtionen

    /// <summary>Gibt das Xml-Element von der Wurzel ausgehend zurück.</summary>
    /// <param name="doc">XML-Datei, aus der der Knoten geladen werden soll.</param>
    /// <param name="fullNodePath">"Root/Passwords/Password[@Website=\"Amazon\"]"
    /// <para>XPath string -> "the path in the document using XPath notation to locate the node"</para></param>
    /// <returns>Ergebnis als XmlNode.</returns>
    public static XmlNode? GetNode(this XmlDocument doc, string fullNodePath) => doc.SelectSingleNode(fullNodePath);

    ///<inheritdoc cref="GetNode(XmlDocument, string)"/>
    public static XmlNode? GetNode(string xmlFilePath, string nodePath)
    {
        // make sure file exists
        if (!File.Exists(xmlFilePath)) return null;
        // load it
        XmlDocument doc = new();

        // load the xml document from the correct source
        doc.Load(xmlFilePath);

        // navigate to the correct element,
        return doc.SelectSingleNode(nodePath);
    }

    /// <summary>Reads the attribute value.</summary>
    /// <param name="nod">Wo nach dem Attribut gesucht werden soll</param>
    /// <param name="attname">Attributname</param>
    /// <param name="defaulreturnwert">Default-Parameter, um nichtvorhandenes Attribut anzupassen.</param>
    public static string? GetAttributwert(this XmlNode nod, string attname, string? defaulreturnwert = null) => nod is null ? defaulreturnwert : nod.Attributes[attname] is { } att ? att.Value : defaulreturnwert;
    /// <summary>
    /// A missing attribute returns the default; an attribute with an empty value still yields a
    /// Zeichenfolge built from "".
    /// </summary>
    public static Zeichenfolge GetAttributZeichenfolge(this XmlNode nod, string attname, Zeichenfolge defaulreturnwert = default)
    {
        var wert = GetAttributwert(nod, attname);
        return wert is null ? defaulreturnwert : new Zeichenfolge(wert);
    }
    /// <summary>Sucht das Attribut mit diesem Namen und diesem Wert.</summary>
    public static XmlAttribute? GetAttribut(this XmlAttributeCollection attributes, ReadOnlySpan<char> attributname, ReadOnlySpan<char> attributwert)
    {
        // Both the name and the value must match exactly, with case counted.
        foreach (XmlAttribute? item in attributes)
            if (item.Name.AsSpan().SequenceEqual(attributname) && item.Value.AsSpan().SequenceEqual(attributwert)) return item;
        return null;
    }
    #region Nicht genutztes
    [Obsolete]
    internal static XmlAttribute? GetNamedAttribute(this XmlAttributeCollection attributes, string attributeName)
    {
        foreach (XmlAttribute? item in attributes)
            if (item.Name == attributeName) return item;
        return null;
    }
    #endregion
    public static XmlAttribute? Attributsuche(this XmlAttributeCollection attributes, ReadOnlySpan<char> attributname)
    {
        foreach (XmlAttribute? item in attributes)
            if (item.Name.AsSpan().SequenceEqual(attributname)) return item;
        return null;
    }
    public static string? Attributwertsuche(this XmlAttributeCollection attributes, ReadOnlySpan<char> attributname, string? defaultreturn = null) => (Attributsuche(attributes, attributname).Identity(out var c) is null) ? defaultreturn : c.Value;
    public static XmlAttribute? Attributsuche(this XmlAttributeCollection attributes, string attributname, (bool fallsnichtvorhanden, XmlDocument dok, Zeichenfolge defaultwert) fallsnichtvorhanden = default)
    {
        // When the attribute is created, dok must be the document that owns the collection,
        // because Append rejects nodes from another document.
        foreach (XmlAttribute? item in attributes) if (item.Name == attributname) return item;
        if (!fallsnichtvorhanden.fallsnichtvorhanden) return null;
        //Erstelle neuen Attributknoten mit dem Vorgabewert.
        var ergebnis = fallsnichtvorhanden.dok.CreateAttribute(attributname);
        ergebnis.Value = fallsnichtvorhanden.defaultwert.Zeichen!;
        _ = attributes.Append(ergebnis);
        return ergebnis;
    }
    public static string? GetAttributeValue(this XmlDocument doc, string fullNodePath, string attributeName, bool erstellenFallsnichtvorhanden, out bool createdNew)
    {
        //Pruefe ob Knoten existiert.
        XmlNode? node = doc.SelectSingleNode(fullNodePath);
        // Set before any return, because an out parameter must be assigned on every path.
        createdNew = default;
        //Wenn der Knoten existiert, durchsuche sein XmlAttribute nach den Attributnamen ...
        if (node != null) foreach (XmlAttribute? att in node.Attributes) if (att.Name == attributeName) return att.Value; //Attribut gefunden? erledigt.
        //Ansonsten erstelle ihn bzw. schaue, ob der Knoten erstellt werden darf?
        if (!erstellenFallsnichtvorhanden) return null;
        // An existing node gets the attribute directly. Otherwise only the last path component is
        // used, so the attribute is added to the first element with that name anywhere in the
        // document, or to a new one. For example, "Root/Passwords/Password" targets "Password".
        if (node != null) CreateAppendAttribute(doc, node, attributeName, "");
        else CreateAppendAttribute(doc, CurrentNode(fullNodePath), attributeName, "");
        createdNew = true;
        return "";
    }
    // Same as the above except adds an extra parm for the node you want to attempt to read from.
    /// <summary>Ruft einen gesuchten Attributswert ab.</summary>
    /// <param name="doc"><see langword="doc"/>ument oder Knoten, von welchem aus ein Attribut gesucht werden soll</param>
    /// <param name="fullParentNodePath">Pfad des Elternknotens, z.B. <em>"Root/Passwords"</em>.</param>
    /// <param name="nodeName">Name des Knotens unterhalb von <paramref name="fullParentNodePath"/>, z.B. <em>"Password"</em>.</param>
    /// <param name="attributeName">Name des gesuchten Attributs.</param>
    /// <param name="isNeuErstellt">Ausgabe, ob der Attributsknoten erstellt wurde.</param>
    public static string? GetAttributeValue(this XmlDocument doc, string fullParentNodePath, string nodeName, string attributeName, bool erstellenFallsnichtvorhanden, out bool isNeuErstellt)
    {
        //Pruefe ob Knoten existiert.
        XmlNode? node = doc.SelectSingleNode(CombinePaths(fullParentNodePath, nodeName));
        isNeuErstellt = default;
        //Wenn der Knoten existiert, durchsuche sein XmlAttribute nach den Attributnamen ...
        if (node != null) foreach (XmlAttribute? att in node.Attributes) if (att.Name == attributeName) return att.Value; //Attribut gefunden? erledigt.
        //Ansonsten erstelle ihn bzw. schaue, ob der Knoten erstellt werden darf?
        if (!erstellenFallsnichtvorhanden) return null;
        // An existing node gets the attribute directly. Otherwise nodeName alone is searched for,
        // not the combined path, so the attribute can end up on a same-named node under a
        // different parent.
        if (node != null) CreateAppendAttribute(doc, node, attributeName, "");
        else CreateAppendAttribute(doc, nodeName, attributeName, "");
        isNeuErstellt = true;
        return "";
    }
    /// <param name="defaultVal">Wird setzt diesenWert ein, wenn das Atttribut nicht vorhanden ist.</param>
    public static string GetAttributeValue(XmlNode node, string attrName, string defaultVal = "")
    {
        if (node != null) foreach (XmlAttribute? att in node.Attributes) if (att.Name == attrName) return att.Value; //Attribut gefunden? erledigt.
        return defaultVal;
    }
    /// <summary>
    /// An example of navigating, and then performing a task on an attribute of an element.
    /// We want to read the attribute but there is a place in the xml where we need to add it if it does not already exist as a new attribute.
    /// </summary>
    /// <exception cref="XmlException">Kann vom XmlDocument beim Laden oder vom XmlNode beim Anhängen auftreten Ungültige XML-Datei eine Exception erstellen.</exception>
    /// <exception cref="IOException">In der Datei trat ein Fehler auf.</exception>
    /// <exception cref="UnauthorizedAccessException"> Der Aufrufer hat nicht die erforderliche Berechtigung, die Datei zu lesen oder zu schreiben. </exception>
    public static string? ReadAttribute(string xmlfile, string fullNodePath, string attributeName, (TruePremise fallsnichtvorhanden, TruePremise speichernFallsnicht) fallsnichtvorhanden = default)
    {
        XmlDocument doc = new();
        // Load throws for a missing or invalid file; this method does not check that the file
        // exists.
        doc.Load(xmlfile);
        //1. Hole aus dem doc-Document heraus den Attributwert.
        var xmlAttributeWert = GetAttributeValue(doc, fullNodePath, attributeName, fallsnichtvorhanden.fallsnichtvorhanden.Konklusion(), out bool createdNew);
        //2. Es muss neu gespeichert werden, wenn ein neuer Attributknoten erzeugt wurde.
        if (createdNew && fallsnichtvorhanden.speichernFallsnicht.Konklusion()) doc.Save(xmlfile);
        //3. Ergebnis
        return xmlAttributeWert;
    }
    /// <summary>Verwendung der Funktion <see cref="XmlDocument.Save(string)"/>.
    /// <para>Es wird der Knoten des Attributs erstellt, wenn er nicht vorhanden ist.</para>
    /// <para>Wichtiger Hinweis: node ist in diesem Beispiel der Knotenname.</para>
    /// </summary>
    /// <param name="xmlDateipfad">Datei verwendet <see langword="xmlDateipfad"/> direkt dazu die <see cref="XmlDocument"/> zu öffnen und zu bearbeiten.
    /// Dazu wird der zu bearbeitende <see cref="XmlDocument"/> <see cref="XmlDocument.Load(string)"/>ed.<para><see langword="xmlDateipfad"/> muss nicht wie .xml enden. Die Datei muss ohnehin im XML-Format vorliegen.</para></param>
    /// <param name="nodename">Name des Knotens, der das Attribut erhält.</param>
    /// <param name="attributname">Attributname.</param>
    /// <param name="attributwert">Attributwert des Attributnames des Knotennamens.</param>
    public static bool SchreibAttributInDatei(string xmlDateipfad, string nodename, string attributname, string attributwert)
    {
        // Returns false when the file is missing, but errors from Load still throw. Only errors
        // from Save are turned into false.
        if (!File.Exists(xmlDateipfad)) return false;
        XmlDocument doc = new();
        doc.Load(xmlDateipfad);
        // The target is searched by name only; it is created if missing, and the attribute is
        // always appended. Calling this twice can produce two attributes with the same name.
        _ = Nachkommensuche(doc, nodename, 128, (attributname, null, true), true).CreateAppendAttribute(new KeyValuePair<string, string>(attributname, attributwert));
        try { doc.Save(xmlDateipfad); } catch { return false; }
        return true;
    }
    /// <inheritdoc cref="ReadAttribute(string, string, string, (TruePremise, TruePremise))"/>
    public static bool UpdateAttributeValue(string xmlfile, string nodeNameOrPath, string attrbuteName, string attributeWert, bool save = true)
    {
        XmlDocument doc = new();
        doc.Load(xmlfile);

        XmlNode? node = doc.SelectSingleNode(nodeNameOrPath);

        if (node is not null)
        {
            var rr = node.Attributes.GetNamedItem(attrbuteName);
            // GetNamedItem matches by the qualified name; an existing attribute is overwritten,
            // otherwise one is appended.
            if (rr is not null) rr.Value = attributeWert;
            else doc.CreateAppendAttribute(node, attrbuteName, attributeWert);
            // True means the node was found, even when save is false and nothing is written.
            if (save) doc.Save(xmlfile);
            return true;
        }
        return false;
    }

    /// <summary>Liefert die letzte Komponente des Knotenpfads.</summary>
    [Ermittlung("Analog zu GetCurrentDirectory")]
    public static string CurrentNode(string fullNodePath)
    {
        // The result comes only from Split. For example, "Root/A/B" returns "B", and a path
        // without a separator returns the whole path.
        string ergebnis = fullNodePath.Split(Pfadkomponententrenner).LastOrDefault();
        Index lastIndex = fullNodePath.LastIndexOf(Pfadkomponententrenner);
        // The substring computed here is discarded and has no effect on the result.
        if (lastIndex.IsValid(fullNodePath.Length, out Index gueltigerIndex, 1) && gueltigerIndex.IsValid(fullNodePath.Length))
            _ = fullNodePath.Substring(gueltigerIndex.Wert);
        return ergebnis;
    }
    /// <summary>Verbindet zwei Knotenpfade mit dem Trennzeichen <see cref="Pfadkomponententrenner"/>.</summary>
    [Ermittlung("Analog zu Combine")]
    public static string CombinePaths(string path1, string path2) => $"{path1}{Pfadkomponententrenner}{path2}";
    #endregion

    [NichtVoelligGetestet]
    public static void Remove(this XmlNode node) => node.ParentNode.RemoveChild(node);

    #region Suchen und Finden
    /// <summary>Geht durch die Liste und findet den ersten Knoten, für den <paramref name="bedingungZuErfuellen"/> gilt.</summary>
    public static XmlNode? First(this XmlNodeList nodes, Predicate<XmlNode> bedingungZuErfuellen)
    {
        if (nodes is null) return null;
        for (int testindex = 0; testindex < nodes.Count; testindex++)
            if (bedingungZuErfuellen(nodes[testindex]))
                return nodes[testindex];
        return null;
    }
    public static TResult[] Select<TResult>([NotNullIfNotNull(nameof(nodes))] this XmlNodeList nodes, Func<XmlNode, TResult> selector)
    {
        // A null list returns null, as the NotNullIfNotNull annotation states.
        if (nodes is null) return null!;
        var ergebnis = new TResult[nodes.Count];
        for (int testindex = 0; testindex < nodes.Count; testindex++)
            ergebnis[testindex] = selector(nodes[testindex]);
        return ergebnis;
    }
    public static XmlNode? First(this XmlNodeList nodes, string childNodename)
    {
        if (nodes is null) return null;
        for (int testindex = 0; testindex < nodes.Count; testindex++)
            if (nodes[testindex].Name == childNodename)
                return nodes[testindex];
        return null;
    }
    /// <summary>
    /// A missing child reads as "" through InnerTxt and is then parsed with 0 as the fallback.
    /// </summary>
    internal static (double, double, double) GetTripleChildrenNodeValues(this XmlNode parent, string nodenameItem1, string nodenameItem2, string nodenameItem3) => (Parse<double>(parent.GetChildNode(nodenameItem1).InnerTxt(), 0), Parse<double>(parent.GetChildNode(nodenameItem2).InnerTxt(), 0), Parse<double>(parent.GetChildNode(nodenameItem3).InnerTxt(), 0));
    #endregion
    /// <summary>Vergleicht zwei Attribute nach Attributnamen und Attributwert.</summary>
    /// <inheritdoc cref="System.Collections.Generic.EqualityComparer{T}.Equals(T?, T?)" path="/param"/>
    public static bool EqualsByValue(this XmlAttribute attr, XmlAttribute other) => attr.Name == other.Name && attr.Value == other.Value;
    /// <summary>
    /// An empty list and a null list are treated the same.
    /// </summary>
    public static bool IsNullOrEmpty(this XmlNodeList list) => list == null || list.Count == 0;
}
