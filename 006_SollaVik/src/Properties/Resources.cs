/*
 * Reads SollaVik's window images by name from the resource set embedded in this assembly and casts
 * each found object to Bitmap on every access.
 */
using System.Drawing;
using System.Resources;

namespace SollaVik.Properties
{
    /// <summary>
    /// Images of SollaVik's windows, from Resources.resx.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The base name must match the embedded resource set's name, or each lookup throws
        /// MissingManifestResourceException.
        /// </summary>
        private static readonly ResourceManager Ressourcen = new("SollaVik.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// The leading underscore is there because lock is a C# keyword; the resource key is still
        /// "lock".
        /// </summary>
        internal static Bitmap _lock => (Bitmap)Ressourcen.GetObject("lock");
        internal static Bitmap lockgray => (Bitmap)Ressourcen.GetObject("lockgray");
        internal static Bitmap openplus => (Bitmap)Ressourcen.GetObject("openplus");
        internal static Bitmap MELMEREN_INT2 => (Bitmap)Ressourcen.GetObject("MELMEREN_INT2");
    }
}
