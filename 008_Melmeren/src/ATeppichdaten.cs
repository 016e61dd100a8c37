/*
 * Abstract base class for a mat's record data: direction, labels, status string, sequence number
 * and sign character. It also computes an absolute installation position and a status string that
 * derived classes then rely on. Subclasses supply the band count and the machine-file band offset.
 * ResetBandStatus is the only member that rebuilds BandstatusChSV from a list of per-gap states.
 */
#pragma warning disable CS8618 // Nicht NULL-fähiges Feld muss beim Beenden des Konstruktors einen Wert enthalten.
using LinkDotNet.StringBuilder;
using Microsoft.Extensions.Logging;
using System.Buffers;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using static Melmeren.BamTeppich;
using static Melmeren.BamTeppich_;
using JsonNames = System.Text.Json.Serialization.JsonPropertyNameAttribute;
namespace Melmeren
{
    public abstract class ATeppichdaten
    {
        public Hauptrichtung NennstabrichtungGR;
        public string Bez;
        public string BandstatusChSV;
        public string Bearbeiter;
        public char LageSeitenBezDE;
        public int LfdNr;
        public char PlusRichtungSign;
        public MelmerenArten MelmerenType;
        public byte OffsetLageEinbaurangstelle;
        public virtual Bandoffset Bandoffset0 { get; set; }
        public virtual LaufendeNr<byte> LageEinbaurangstelle { get; set; }
        /// <summary>
        /// Both operands widen to int, so the sum lies in 0..510 and never wraps. For example,
        /// offset 3 plus position 5 gives 8.
        /// </summary>
        public int AbsLageEinbaurangstelle { get => unchecked(OffsetLageEinbaurangstelle + (byte)LageEinbaurangstelle); }
        public LageDE LageDEU() => BamLage.LageDEU(BamLage.Seite(LageSeitenBezDE), NennstabrichtungGR);
        public abstract int BandAnzahl();
        public Teppicheinbaurangkenner Installationsrangstelle() => new Teppicheinbaurangkenner(LageEinbaurangstelle, LfdNr);
        public abstract float MaschinendateiBandoffset(bool pxml);
        public abstract float MaschinendateiBandoffset(bool pxml, double elemBreite = 0);
        /// <summary>
        /// Only '+' counts as positive; any other character, including the default '\0', reads as
        /// negative, and PlusRichtungUmkehren then sets '+'.
        /// </summary>
        public bool PlusRichtung => PlusRichtungSign == '+';
        public void PlusRichtungUmkehren() => PlusRichtungSign = PlusRichtung ? '-' : '+';
        public int ZulAnzBand => BamMaschinendaten.ZulBandanzahl((float)Bandoffset0);
        public static int LfdNrSelektor<T>(T instanz) where T : ATeppichdaten => instanz.LfdNr;
        /// <summary>
        /// Comparison delegate for sorting by LfdNr ascending; equal numbers compare as 0, so their
        /// relative order depends on the sort used.
        /// </summary>
        public static int LfdNrComparison<T>(T a, T b) where T : ATeppichdaten => a.LfdNr.CompareTo(b.LfdNr);
        /// <summary>
        /// Legt den binären Bandaktivierungszustand hinter jedem Bandstellenzwischenraum in mehreren von einander durch Semikolon getrennten BINÄR-ZAHLEN
        /// anhand von <paramref name="bandActiveStates"/> im Textfeld einer <see cref="BamTeppich"/> ab.</summary>
        public void ResetBandStatus(Span<bool> bandActiveStates)
        {
            // An empty span returns early and leaves the previous BandstatusChSV untouched.
            if (bandActiveStates.Length == 0) return;
            // Stack capacity comes from LaengeChSV for the given count; the using declaration
            // disposes the builder.
            using var strB = new ValueStringBuilder(stackalloc char[Bandstelledaten.Schaltungszustand.LaengeChSV(bandActiveStates.Length)]);
            strB.Append(bandActiveStates[0].ToBinaryNumStr());
            // The first state is written before the loop, so n states give n strings joined by n−1
            // semicolons, with none leading or trailing.
            for (int element = 1; element < bandActiveStates.Length; element++)
            { strB.Append(';'); strB.Append(bandActiveStates[element].ToBinaryNumStr()); }
            BandstatusChSV = strB.ToString();
        }
    }
}
