/*
 * Maps coordinate intervals onto a grid of laying positions and holds a few small interval
 * helpers. Both Verlegung methods hand each bound to Verlegeabstand, which places it relative to
 * the origin coordinate. AngepasstAnVerlegung narrows the interval inward, and
 * AuswaertsAngepasstAnVerlegung widens it outward. The other helpers find the coordinate range of
 * a set of points, round ideal bounds, and turn a System.Range into an Indexoffset.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;

namespace Melmeren
{
    public static partial class Bereichsgrenzen_
    {
        /// <summary>
        /// Min moves to the first laying position at or after it and Max to the last one at or
        /// before it, so the result lies inside the input; the optional tolerance is passed to both
        /// calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static Grenzwerte<double> AngepasstAnVerlegung(this in Grenzwerte<double> circaBereich,
           Verlegeabstand verlegungsabstand, double verlegungsursprungskoord,
           Vorzeichensoffenintervallstelle<double> danebenliegendeStellenindextoleranz_AnzuwendenFallsVorhandenUndNaeher = default)
           => new (verlegungsabstand.VerlegeortAmOrNach(circaBereich.Min, verlegungsursprungskoord, danebenliegendeStellenindextoleranz_AnzuwendenFallsVorhandenUndNaeher),
                   verlegungsabstand.VerlegeortAmOrVor(circaBereich.Max, verlegungsursprungskoord, danebenliegendeStellenindextoleranz_AnzuwendenFallsVorhandenUndNaeher));
        /// <summary>
        /// Min moves to a position at or before it and Max to one at or after it, so the result
        /// covers the input; no tolerance is applied.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static Grenzwerte<double> AuswaertsAngepasstAnVerlegung(this in Grenzwerte<double> circaBereich,
            Verlegeabstand verlegungsabstand, double verlegungsursprungskoord)
            => new (verlegungsabstand.VerlegeortAmOrVor(circaBereich.Min, verlegungsursprungskoord),
                     verlegungsabstand.VerlegeortAmOrNach (circaBereich.Max, verlegungsursprungskoord));
        /// <summary>
        /// A static function pointer to the X or Y selector is passed instead of a delegate, so no
        /// delegate object is created for each call.
        /// </summary>
        internal static unsafe Grenzwerte<double> Koordinatengrenze(ReadOnlySpan<Punkt> punkte, bool xVerwenden) 
            => Punkte_.Koordinatengrenze(punkte, xVerwenden
                ? (delegate*<Punkt, double>)&Punkt.XKoordSelektor
                : (delegate*<Punkt, double>)&Punkt.YKoordSelektor);
        public static IdealGrenzwerte<T> Gerundet<T>
            (this in IdealGrenzwerte<T> werte, byte dezimal, MidpointRounding modeIdeal = MidpointRounding.ToEven)
                where T : System.Numerics.IFloatingPointIeee754<T>
            => new(werte.Min.Aufgerundet(dezimal), werte.Ideal.Gerundet(dezimal, modeIdeal),
                werte.Max.Abgerundet(dezimal));
        /// <summary>
        /// System.Range is named in full because Melmeren.Range shadows it in this namespace. Its
        /// end is exclusive, so 2..5 becomes start 2 and inclusive end index 4. An end of 0 has no
        /// index before it and takes the other constructor with 0.
        /// </summary>
        public static Indexoffset ToIndexoffset(this System.Range r)
           => r.End.Value == 0 ? new (new (r.Start.Value), 0) : new ((Index)r.Start.Value, new System.Index(r.End.Value - 1));
    }
}
