/*
 * Value struct holding LfdNr, StartstabImRED and Bez, with record-style members written by hand.
 * Text output, equality and hashing all use the same three members, so two instances are equal
 * exactly when all three match.
 */
using System.Text;

namespace Melmeren
{
    public struct REDkomponentteppichdaten : IEquatable<REDkomponentteppichdaten>
    {
        /// <summary>
        /// Vom ausgehenden GesamtteppichMgr an die ausgelagerten teppichabhängigen Teile übergeben
        /// </summary>
        public int LfdNr { readonly get; set; }
        public Index StartstabImRED { readonly get; set; }
        public string Bez { readonly get; set; }

        public REDkomponentteppichdaten(int LfdNr, Index StartstabImRED, string Bez)
        {
            this.LfdNr = LfdNr;
            this.StartstabImRED = StartstabImRED;
            this.Bez = Bez;
        }


        #region record "Merkblatt": PrintMembers, ToString, operator !=, ==, GetHashCode, Equals, record-Deconstruct
        /// <summary>
        /// Produces text such as "REDkomponentteppichdaten { LfdNr = 4, StartstabImRED = ^1, Bez =
        /// A }". PrintMembers always returns true, so the space before the closing brace is always
        /// written.
        /// </summary>
        public override readonly string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("REDkomponentteppichdaten");
            stringBuilder.Append(" { ");
            if (PrintMembers(stringBuilder))
            {
                stringBuilder.Append(' ');
            }
            stringBuilder.Append('}');
            return stringBuilder.ToString();
        }

        readonly bool PrintMembers(StringBuilder builder)
        {
            builder.Append("LfdNr = ");
            builder.Append(LfdNr.ToString());
            builder.Append(", StartstabImRED = ");
            builder.Append(StartstabImRED.ToString());
            builder.Append(", Bez = ");
            // Appending Bez as object writes nothing for a null Bez.
            builder.Append((object)Bez);
            return true;
        }

        public static bool operator !=(REDkomponentteppichdaten left, REDkomponentteppichdaten right)
        {
            return !(left == right);
        }

        public static bool operator ==(REDkomponentteppichdaten left, REDkomponentteppichdaten right)
        {
            return left.Equals(right);
        }

        public override readonly int GetHashCode()
        {
            // Combines the three member hashes by multiply-and-add with a fixed factor; a null Bez
            // hashes as 0 through the default comparer instead of throwing.
            return (EqualityComparer<int>.Default.GetHashCode(LfdNr) * -1521134295 + EqualityComparer<Index>.Default.GetHashCode(StartstabImRED)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Bez);
        }

        public override readonly bool Equals(object? obj)
        {
            return obj is REDkomponentteppichdaten other && Equals(other);
        }

        public readonly bool Equals(REDkomponentteppichdaten other)
        {
            var p = EqualityComparer<int>.Default.Equals(LfdNr, other.LfdNr);
            var r = EqualityComparer<Index>.Default.Equals(StartstabImRED, other.StartstabImRED);
            // The default string comparer is ordinal and treats two null Bez values as equal.
            var q = EqualityComparer<string>.Default.Equals(Bez, other.Bez);
            return p && r && q;
        }

        /// <summary>
        /// Lets callers write var (nr, start, bez) = daten.
        /// </summary>
        public readonly void Deconstruct(out int LfdNr, out Index StartstabImRED, out string Bez)
        {
            LfdNr = this.LfdNr;
            StartstabImRED = this.StartstabImRED;
            Bez = this.Bez;
        }
        #endregion
    }
}
