/*
 * Extension methods that write model values with a BinaryWriter and read them back with a
 * BinaryReader in the same field order. Composite writers call smaller ones: a polygon family
 * writes its outline, then Normalloecher, then Ueberrollloecher. A polygon writes its node list
 * and a round flag, and a node list writes a count and then each point Y before X. The readers
 * mirror this chain, and every count goes through ReadAnzahl, which rejects negative or impossible
 * counts before any array is allocated. Some readers take a library version or carry a version
 * suffix for older layouts.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Melmeren
{
    internal static class BinaryWriterReader
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void Write(this BinaryWriter bw, Zeichenfolge zf) => bw.Write(zf.Zeichen);
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void Write(this BinaryWriter bw, Versionszahl vers) => bw.Write(vers.Zahl);
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void Write(this BinaryWriter bw, MelmerenArten typ) => bw.Write((short)typ);
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void Write(this BinaryWriter bw, Norm norm) => bw.Write((byte)norm);
        /// <summary>
        /// Only one byte is written, so enum values must fit a byte; ReadByte&lt;TEnum&gt; reads it
        /// back.
        /// </summary>
        public static void WriteByte<TEnum>(this BinaryWriter bw, TEnum @enum)
          where TEnum : struct, Enum, IConvertible => bw.Write((byte)Enum_.Integralwert(@enum));
        internal static void Write(this BinaryWriter bw, Rollenstuetzteil ra) => bw.Write((byte)ra);
        /// <summary>
        /// Writes X then Y, which is the order ReadXY_DBL reads; Linie uses this layout.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void WriteXY_DBL(this BinaryWriter bw, in Punkt p)
        { bw.Write(p.X); bw.Write(p.Y); }
        /// <summary>
        /// Writes Y before X, which is the layout for node lists; ReadYX_DBL reads it back.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void WriteYX_DBL(this BinaryWriter bw, in Punkt p)
        { bw.Write(p.Y); bw.Write(p.X); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void Write(this BinaryWriter bw, in Linie l)
        { WriteXY_DBL(bw, l.P0); WriteXY_DBL(bw, l.P1); }
        /// <summary>
        /// Writes four fields in a fixed order; the reader Ebenenneigung reads them as three
        /// singles followed by a boolean.
        /// </summary>
        internal static void Write(this BinaryWriter bw, Ebenenneigung<float> ebene)
        {
            bw.Write(ebene.XachseZuKartesischXY);
            bw.Write(ebene.YachseZuKartesischXY);
            bw.Write(ebene.InklXachseAufKartesischXY);
            bw.Write(ebene.InGrad);
        }
        /// <summary>
        /// Abstand is widened to double; ReadFlaechenbewDaten reads a single and then a double.
        /// </summary>
        internal static void Write(this BinaryWriter bw, FlaechenbewDaten bew)
        {
            bw.Write(bew.Dmsr);
            bw.Write((double)bew.Abstand);
        }
        internal static void Write(this BinaryWriter bw, Einheitsvektor3D ev)
        {
            bw.Write(ev.Xratio);
            bw.Write(ev.Yratio);
            bw.Write(ev.Zratio);
        }

        /// <summary>
        /// The string passes through String_.MinLaengeSicherstellen with a minimum of 10 before it
        /// is written length-prefixed.
        /// </summary>
        internal static void SchreibDatum(BinaryWriter bw, string datum)
           => bw.Write(String_.MinLaengeSicherstellen(datum, 10));
        internal static void Write<TAussenumr>(this BinaryWriter bw, BamPolyfamilien<TAussenumr>? polygamien)
            where TAussenumr : Polygon, new()
        {
            // A null collection is written as count 0, so Polygamien reads it back as an empty
            // collection rather than null.
            if (polygamien is null)
            { bw.Write(0); return; }
            bw.Write(polygamien.Count);
            foreach (var polygamie in polygamien)
                bw.Write(polygamie);
        }
        public static void Write<TAussenumr>(this BinaryWriter bw, BamPolyfamilie<TAussenumr>? polygamie)
            where TAussenumr : Polygon, new()
        {
            if (polygamie is null)
            {
                // A null family still gets a placeholder outline of the right shape, so the reader
                // stays in step. For Bewehrungsfeld, the zero node count, false flag, NaN
                // inclination, zero Dmsr, zero Abstand and zero ManuelleStosslaenge match what
                // BewF reads at library version 12.1 or later. Otherwise an empty polygon is
                // written.
                if (typeof(TAussenumr) == typeof(Bewehrungsfeld))
                { bw.Write(0); bw.Write(false); bw.Write(float.NaN); bw.Write(0f); bw.Write(0d); bw.Write(0f); }
                else
                    Write(bw, (Polygon?)null);
                // Two zero counts stand for empty Normalloecher and Ueberrollloecher lists.
                bw.Write(0); bw.Write(0); return;
            }
            // A Bewehrungsfeld outline goes to the longer writer with its extra fields; any other
            // outline, null included, is written as a plain polygon.
            if (polygamie.Aussenumriss is Bewehrungsfeld bf)
                Write(bw, bf);
            else
                Write(bw, (Polygon)polygamie.Aussenumriss);
            Write(bw, polygamie.Normalloecher);
            Write(bw, polygamie.Ueberrollloecher);
        }
        internal static void Write(this BinaryWriter bw, Polygone polygone)
        {
            bw.Write(polygone.Count);
            for (int i = 0; i < polygone.Count; i++)
                Write(bw, polygone[i]);
        }
        internal static void Write(this BinaryWriter bw, Polygon? poly)
        {
            // A null polygon is written as a zero count followed by a false flag, which
            // Polygon() reads back as an empty polygon.
            if (poly is null)
            { bw.Write(0); bw.Write(false); return; }
            Write(bw, poly.Knoten);
            bw.Write(Logikstatus_.IsTrue(poly.IsKreisformig));
        }
        internal static void Write(this BinaryWriter bw, Bewehrungsfeld? bewF)
        {
            if (bewF is null)
            { bw.Write(0); return; }
            // The polygon part comes first so BewF can read it with Polygon() before the
            // field-specific values.
            Write(bw, (Polygon)bewF);
            bw.Write(bewF.XAchseninklination);
            Write(bw, bewF.Bewehrung);
            bw.Write(bewF.ManuelleStosslaenge);
        }
        internal static void Write(this BinaryWriter bw, Punkt[]? knoten)
        {
            if (knoten is null)
            { bw.Write(0); return; }
            bw.Write(knoten.Length);
            for (int i = 0; i < knoten.Length; i++)
                WriteYX_DBL(bw, knoten[i]);
        }
        internal static void Write(this BinaryWriter binWriter, Kontaktdaten kd)
        {
            // The nine strings are written in this fixed order, and that order is the stream
            // layout for contact data.
            binWriter.Write(kd.Name1);
            binWriter.Write(kd.Name2);
            binWriter.Write(kd.Strasse);
            binWriter.Write(kd.PLZ);
            binWriter.Write(kd.Ort);
            binWriter.Write(kd.Land);
            binWriter.Write(kd.Telefon);
            binWriter.Write(kd.Fax);
            binWriter.Write(kd.Email);
        }
        //---------------------------------------------
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static Zeichenfolge ReadZeichenfolge(this BinaryReader br) => (Zeichenfolge)br.ReadString();
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static MelmerenArten ReadMelmerenTyp(this BinaryReader br) => (MelmerenArten)br.ReadInt16();
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static Norm ReadNorm(this BinaryReader br) => (Norm)br.ReadByte();
        internal static Rollenstuetzteil ReadRollenaussteifung(this BinaryReader br)
            => (Rollenstuetzteil)br.ReadByte();
        /// <summary>
        /// The byte is turned into text in a three-character stack buffer, which is enough for 0 to
        /// 255, and parsed with Enum.TryParse. A numeric string parses even when no member has that
        /// value, so defaultreturn applies only when parsing fails.
        /// </summary>
        public static TEnum ReadByte<TEnum>(this BinaryReader br, TEnum defaultreturn = default)
            where TEnum : struct, Enum
        => Enum.TryParse(Zahlen_.ToZeichenfolge(br.ReadByte(), stackalloc char[3]), out TEnum result)
            ? result : defaultreturn;
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static Punkt ReadXY_DBL(this BinaryReader br)
            => new (br.ReadDouble(), br.ReadDouble());
        /// <summary>
        /// Y is read into a local first because constructor arguments are evaluated left to right
        /// and the constructor takes X first.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static Punkt ReadYX_DBL(this BinaryReader br) { double y = br.ReadDouble(); return new (br.ReadDouble(), y); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static Linie ReadLinie(this BinaryReader br)
            => new (br.ReadXY_DBL(), br.ReadXY_DBL());
        internal static Ebenenneigung<float> Ebenenneigung(this BinaryReader br)
            => new (br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadBoolean());
        /// <summary>
        /// Reads the older layout: the third value is stored as a Half and widened to float, and a
        /// trailing boolean is read and dropped to move past it.
        /// </summary>
        internal static Ebenenneigung<float> EbenenneigungVers11(this BinaryReader br)
        {
            var eb = new Ebenenneigung<float>(br.ReadSingle(), br.ReadSingle(), (float)br.ReadHalf(), br.ReadBoolean());
            br.ReadBoolean();
            return eb;
        }
        internal static FlaechenbewDaten ReadFlaechenbewDaten(this BinaryReader br)
            => new (br.ReadSingle(), br.ReadDouble());
        public static BamPolyfamilien<TAussen> Polygamien<TAussen>(this BinaryReader br, float libVersion)
            where TAussen : Polygon, new()
        {
            // Each family begins with at least a four-byte count, so sizeof(int) is the minimum
            // size per entry.
            int werteFamilien = ReadAnzahl(br, sizeof(int));
            var polygamien = new BamPolyfamilien<TAussen>(werteFamilien);
            for (int i = 0; i < werteFamilien; i++)
                polygamien.Add(br.ReadPolygamie<TAussen>(libVersion));
            return polygamien;
        }
        public static BamPolyfamilie<TAussen> ReadPolygamie<TAussen>(this BinaryReader br, float libVersion)
            where TAussen : Polygon, new()
            => new ()
            { 
                // The outline reader depends on TAussen: Bewehrungsfeld reads the extra field
                // data, and other types read a plain polygon.
                Aussenumriss = (typeof(TAussen) == typeof(Bewehrungsfeld)
                   ? br.BewF(libVersion) : br.Polygon()) as TAussen,
                Normalloecher = br.Polygons(),
                Ueberrollloecher = br.Polygons()
            };
        internal static Polygone Polygons(this BinaryReader br)
        {
            int anzahl = ReadAnzahl(br, sizeof(int));
            var polygone = new Polygone(anzahl);
            for (int i = 0; i < anzahl; i++)
                polygone.Add(br.Polygon());
            return polygone;
        }
        /// <summary>
        /// Reads node lists only, with no round flag after each one, and sets the flag to
        /// Bool.False.
        /// </summary>
        internal static Polygone Polygons11(this BinaryReader br)
        {
            int anzahl = ReadAnzahl(br, sizeof(int));
            var polygone = new Polygone(anzahl);
            for (int i = 0; i < anzahl; i++)
                polygone.Add(new(br.Knoten(), -1, Bool.False, false));
            return polygone;
        }
        internal static Polygon Polygon(this BinaryReader br)
            => new(br.Knoten(), -1, Logikstatus_.ToBool(br.ReadBoolean()), false);
        internal static Bewehrungsfeld BewF(this BinaryReader br, float libVersion)
        {
            // The polygon part is read first, and its nodes and round flag are passed into the
            // Bewehrungsfeld. ManuelleStosslaenge is present from library version 12.1 on and is 0
            // before that.
            var poly = br.Polygon();
            return new Bewehrungsfeld
              (br.ReadSingle(), br.ReadFlaechenbewDaten(),
               libVersion >= 12.1f ? br.ReadSingle() : 0,
                poly.Knoten, -1, poly.IsKreisformig, false);
        }
        internal static Punkt[] Knoten(this BinaryReader reader)
        {
            // Each point takes two doubles, so 16 bytes per entry is the minimum used for the
            // count check.
            var werte = new Punkt[ReadAnzahl(reader, 2 * sizeof(double))];
            for (int i = 0; i < werte.Length; i++)
                werte[i] = reader.ReadYX_DBL();
            return werte;
        }
        /// <summary>
        /// Checks every count before allocation. A negative count throws InvalidDataException. On a
        /// seekable stream, a count that needs more than the remaining bytes throws
        /// EndOfStreamException, and the long cast keeps the product from overflowing. For example,
        /// 1000 nodes at 16 bytes need 16000 bytes, so with 100 bytes left it throws before
        /// allocating. Non-seekable streams skip the size check.
        /// </summary>
        private static int ReadAnzahl(BinaryReader br, int minBytesProEintrag)
        {
            int anzahl = br.ReadInt32();
            if (anzahl < 0)
                throw new InvalidDataException();
            var stream = br.BaseStream;
            if (stream.CanSeek && (long)anzahl * minBytesProEintrag > stream.Length - stream.Position)
                throw new EndOfStreamException();
            return anzahl;
        }
    }
}
