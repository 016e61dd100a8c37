/*
 * Short XML attribute names for a bar diameter and a rebar size.
 */
namespace SuperControls
{
    public static class BamXmlAttributnamen
    {
        public const string Diameter = "diam";
        public const string Rebarsize = "rdiam";
    }
}
