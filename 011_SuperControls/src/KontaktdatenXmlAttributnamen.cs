/*
 * Names the XML attributes of a contact and the node keys of the four building participants, and
 * puts them together into addresses. Reihenfolge fixes the order of the contact fields, with fax
 * and email nested as a pair. XmlAdressen hands that tuple to Vorhaengen along with a prefix built
 * from one participant's node key. The static constructor copies the participant keys once into
 * Reihenfolge4 so they can be picked by index.
 */
using Melmeren;

using System;
using System.Runtime.CompilerServices;

namespace SuperControls
{
    [Ermittlung("Komponentenanzahl")]
    public readonly struct KontaktdatenXmlAttributnamen
    {
        public const string Name1 = "name1";
        public const string Name2 = "name2";
        public const string Strasse = "street";
        public const string Plz = "postcode";
        public const string Ort = "city";
        public const string Land = "country";
        public const string Telefon = "phone";
        public const string Fax = "fax";
        public const string Email = "email";

        /// <summary>
        /// Marked obsolete as an error so that writing new KontaktdatenXmlAttributnamen() does not
        /// compile; the struct only carries static members.
        /// </summary>
        [Obsolete("Konstruktor von static struct ist ungültig", true)]
        public KontaktdatenXmlAttributnamen()
        {
        }

        public static readonly (string Name1, string Name2, string Strasse, string Plz, string Ort, string Land, string Telefon, (string, string) FaxEmail) Reihenfolge
            = (Name1, Name2, Strasse, Plz, Ort, Land, Telefon, (Fax, Email));

        /// <summary>
        /// The key is picked by casting iBeteiligter to int: a value of 1 gives Reihenfolge4[1],
        /// "customer", so the prefix is "addr.customer.".
        /// </summary>
        public static (string Name1, string Name2, string Strasse, string Plz, string Ort, string Land, string Telefon, (string Fax, string Email) FaxEmail) XmlAdressen([Ermittlung(nameof(QuaternaryNumSys.Count))] QuaternaryNumSys iBeteiligter) => Reihenfolge.Vorhaengen("addr." + BaubeteiligtenkontaktXmlKnotenkenner.Reihenfolge4[(int)iBeteiligter] + ".");
    }

    public readonly struct BaubeteiligtenkontaktXmlKnotenkenner
    {
        public const string Produzent = "producer";
        public const string Besteller = "customer";
        public const string Baustelle = "construction";
        public const string Planner = "engineer";

        public static readonly (string Produzent, string Besteller, string Baustelle, string Planner) Reihenfolge = (Produzent, Besteller, Baustelle, Planner);

        /// <summary>
        /// Blocks construction at compile time, as in KontaktdatenXmlAttributnamen.
        /// </summary>
        [Obsolete("Konstruktor von static struct ist ungültig", true)]
        public BaubeteiligtenkontaktXmlKnotenkenner()
        {
        }

        public static InlineArray4<string> Reihenfolge4 { get; }

        static BaubeteiligtenkontaktXmlKnotenkenner()
        {
            // Create4 takes its arguments by ref, and constants cannot be passed that way, so each
            // key is first copied into a local; the order of the arguments fixes each key's index.
            string produzent = Produzent;
            string besteller = Besteller;
            string baustelle = Baustelle;
            string planner = Planner;
            Reihenfolge4 = _Inlinesammlungsausdruecke.Create4(ref produzent, ref besteller, ref baustelle, ref planner);
        }
    }
}
