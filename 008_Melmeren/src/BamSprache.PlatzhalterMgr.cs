/*
 * PlatzhalterMgr replaces '#' placeholders by copying text segments into a caller-supplied char
 * buffer. It is used only through static members. One step copies the text before the next '#'
 * plus its replacement, and a closing step appends what is left and builds the result string.
 */
namespace Melmeren;

partial class BamSprache
{
    private partial struct PlatzhalterMgr
    {
        /// <summary>
        /// The obsolete attribute is set to error, so any use of this constructor fails to compile.
        /// </summary>
        [Obsolete("Konstruktor von static struct ist ungültig", true)]
        public PlatzhalterMgr()
        {
        }
        /// <summary>
        /// The method finds the first '#' and copies the preceding text and then the replacement
        /// into puffer, starting at pufferziel. It returns the range last written and hands back
        /// the remaining search area for the next call.
        /// </summary>
        private static Indexoffset NaechsterPlatzhalterErsetzt(in Span<char> suchbereich, ReadOnlySpan<char> platzhalterersatzAsSpan, Span<char> puffer, Index pufferziel, out Span<char> uebrigerSuchbereich)
        {
            Index platzhalterPos = suchbereich.IndexOf(Platzhalter);
            // When no '#' is left, the rest is copied only if something was already written.
            // Otherwise an invalid offset tells the caller nothing was replaced.
            if (platzhalterPos.Ungueltig())
            {
                uebrigerSuchbereich = default;
                return pufferziel > 0
                    ? CollectionExts.CopyTo<char>(suchbereich, puffer, pufferziel)
                    : Indexoffset.DefaultUngueltig(BinaryNumSys.N0);
            }
            var vorPlatzhalter = CollectionExts.SplitAt<char>(suchbereich, platzhalterPos, out Span<char> rest, default(Microsoft.CodeAnalysis.Optional<Ablaufgrenze>));
            Indexoffset kopiert = CollectionExts.CopyTo<char>(vorPlatzhalter, puffer, pufferziel);
            kopiert = CollectionExts.CopyTo<char>(platzhalterersatzAsSpan, puffer, kopiert.Danach);
            uebrigerSuchbereich = rest;
            return kopiert;
        }
        private static string Platzhaltersetzungsabschluss(string quellsatz, Span<char> ersetzungspuffer, Indexoffset zuletztbesetzterPufferbereich, Span<char> uebrigerSuchbereich)
        {
            if (!uebrigerSuchbereich.IsEmpty)
                zuletztbesetzterPufferbereich = CollectionExts.CopyTo<char>(uebrigerSuchbereich, ersetzungspuffer, zuletztbesetzterPufferbereich.Danach);
            // If nothing was written past the buffer start, the untouched source sentence is
            // returned instead of a buffer copy.
            return zuletztbesetzterPufferbereich.Start > 0
                ? ersetzungspuffer[..zuletztbesetzterPufferbereich.Danach.Wert].ToString()
                : quellsatz;
        }
    }
}
