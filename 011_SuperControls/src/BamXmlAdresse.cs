/*
 * String constants for building dotted XML addresses: the component separator as char and string,
 * node keys, and one composed attribute path.
 */
using System;

namespace SuperControls
{
    public static class BamXmlAdresse
    {
        public const char Komponententrenner = '.';
        public const string KomponententrennerStr = ".";

        public static class Nodes
        {
            public const string Reinf = "Rf";
            public const string Adresse = "addr";
        }

        public static class Attribute
        {
            /// <summary>
            /// Made of Nodes.Reinf, the separator and BamXmlAttributnamen.Diameter: "Rf" + "." +
            /// "diam".
            /// </summary>
            public const string Diameter = "Rf.diam";
        }
    }
}
