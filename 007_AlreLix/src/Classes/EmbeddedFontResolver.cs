/*
 * Supplies fonts to PDFsharp from resources embedded in this assembly. ResolveTypeface maps the
 * LiberationSans family and the bold flag to a face name, and PDFsharp then calls GetFont with
 * that name to get the font bytes. Italic requests receive the upright face, and any other family
 * throws.
 */
using PdfSharp.Fonts;
using System.Reflection;

namespace AlreLix.Classes;
public class EmbeddedFontResolver : IFontResolver
{
    public byte[] GetFont(string faceName)
    {
        var asm = Assembly.GetExecutingAssembly();

        string resourceName = faceName switch
        {
            "LiberationSans" => "AlreLix.Fonts.LiberationSans-Regular.ttf",
            "LiberationSansBold" => "AlreLix.Fonts.LiberationSans-Bold.ttf",
            _ => throw new Exception("Font not found")
        };

        using var stream = asm.GetManifestResourceStream(resourceName)
                           ?? throw new Exception("Font resource not found: " + resourceName);

        // The buffer is sized from the stream length, and ReadExactly throws if fewer bytes
        // arrive.
        byte[] data = new byte[stream.Length];
        stream.ReadExactly(data);
        return data;
    }

    public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
    {
        if (familyName == "LiberationSans")
        {
            return !isBold
                ? new FontResolverInfo("LiberationSans")
                : new FontResolverInfo("LiberationSansBold");
        }

        throw new Exception("Unknown font family: " + familyName);
    }
}
