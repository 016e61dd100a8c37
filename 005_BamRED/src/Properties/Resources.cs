/*
 * Reads BamRED's window images by name from the resource set embedded in this library and casts
 * each found object to Bitmap anew on every access.
 */
using System.Drawing;
using System.Resources;

namespace BamRED.Properties
{
    /// <summary>
    /// Images of BamRED's windows, from Resources.resx.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The base name must match the embedded resource set's name; otherwise every GetObject
        /// call throws MissingManifestResourceException.
        /// </summary>
        private static readonly ResourceManager Ressourcen = new("BamRED.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// A key missing from the resource set gives null, so the property returns null rather than
        /// throwing.
        /// </summary>
        internal static Bitmap bandactive => (Bitmap)Ressourcen.GetObject("bandactive");
        internal static Bitmap bandinactive => (Bitmap)Ressourcen.GetObject("bandinactive");
        internal static Bitmap MELMEREN_RED => (Bitmap)Ressourcen.GetObject("MELMEREN_RED");
    }
}
