/*
 * Describes a division of a length into equal spacings: a start offset, the spacing, the number of
 * division points and a leftover end overhang. OptimalerVerlegeabstand computes such a division
 * for a double length within spacing limits from Grenzwerte. It either keeps the spacing as even
 * as possible or uses the maximum spacing and leaves a remainder. GrenzversetzeAusgetauscht swaps
 * offset and overhang. The Segmentierung_ extension hands a division's offset and spacing to
 * StelleAmOrNach.
 */
namespace Melmeren;

using System.Numerics;

public readonly partial struct Segmentierung<T> where T : INumber<T> {
    public readonly T Startoffset;
    public readonly T Verlegeabstand;
    public readonly T Endueberhang;
    /// <summary>
    /// Counts division points, not segments; the segments between them are one fewer.
    /// </summary>
    public readonly int AnzahlTeilungsstellen;


    public Segmentierung(T startoffset, T verlegeabstand, int anzahlTeilungspunkte, T endueberhanglaenge = default) {
        Startoffset = startoffset;
        Verlegeabstand = verlegeabstand;
        AnzahlTeilungsstellen = anzahlTeilungspunkte;
        Endueberhang = endueberhanglaenge;
    }

    /// <summary>
    /// Example: 4 points give 3 segments; 0 or 1 points give 0, never a negative count.
    /// </summary>
    internal static int Fachanzahl(int anzahlTeilungsstellen) => Math.Max(anzahlTeilungsstellen - 1, 0);

    public int Fachanzahl() => Fachanzahl(AnzahlTeilungsstellen);

    /// <summary>
    /// The spans between points plus the region before the first and after the last point: 4 points
    /// give 5.
    /// </summary>
    public int MaxBereichanzahl() => AnzahlTeilungsstellen + 1;


    public static Segmentierung<double> OptimalerVerlegeabstand(double gesamtbereichlaenge, Grenzwerte<double> verlegeabstandvorstellung, bool moeglichstMaxVerlegeabstand = false) {

        // Starts with the fewest segments whose spacing fits under Max, then reduces the count
        // only while the spacing stays under Max, until it falls within the limits. Example:
        // length 10 with limits 3 to 4 gives ceil(10/4)=3, spacing 3.33, overhang 0.
        Segmentierung<double> MoeglichstGleicherVerlegeabstand(double gesamtbereichlaenge, Grenzwerte<double> verlegeabstandvorstellung) {
            int gesamtsegmente = Segmentanzahl(gesamtbereichlaenge, verlegeabstandvorstellung.Max);
            double direktverlegeabstand = gesamtbereichlaenge / gesamtsegmente;

            // Each pass drops one segment only while the wider spacing would still be at most Max,
            // and never below one segment.
            while (!verlegeabstandvorstellung.Miteinschliesst(direktverlegeabstand) && gesamtsegmente > 1 && gesamtbereichlaenge / (gesamtsegmente - 1) <= verlegeabstandvorstellung.Max) {
                direktverlegeabstand = gesamtbereichlaenge / --gesamtsegmente;
            }

            // If the spacing is still under Min, it is pinned to Min and the count is rounded up.
            // Example: length 10 with limits 3 to 3.2 gives 4 segments of 3, so the overhang below
            // comes out as -2.
            if (direktverlegeabstand < verlegeabstandvorstellung.Min) {
                direktverlegeabstand = verlegeabstandvorstellung.Min;
                gesamtsegmente = Segmentanzahl(gesamtbereichlaenge, direktverlegeabstand);
            }

            // Overhang is what the segments leave uncovered; with an exact division it is 0.
            double gesamtbereichlvr = gesamtbereichlaenge - (0 + (gesamtsegmente * direktverlegeabstand));

            return new(startoffset: default, verlegeabstand: direktverlegeabstand, anzahlTeilungspunkte: gesamtsegmente + 1, endueberhanglaenge: gesamtbereichlvr);
        }

        Segmentierung<double> MoeglichstMaxVerlegeabstand(double gesamtbereichlaenge, Grenzwerte<double> verlegeabstandvorstellung) {

            // The whole length fits as one spacing, or is shorter than any allowed spacing: one
            // point, with the length as the start offset.
            if (verlegeabstandvorstellung.Miteinschliesst(gesamtbereichlaenge) || gesamtbereichlaenge < verlegeabstandvorstellung.Min)
                return new Segmentierung<double>(gesamtbereichlaenge, 0, 1, 0);

            // Truncates to whole Max spacings. Example: length 10 with limits 3 to 4 gives 2
            // segments and a remainder of 2.
            int gesamtsegmente = (int)(gesamtbereichlaenge / verlegeabstandvorstellung.Max);
            double gesamtbereichlvr = gesamtbereichlaenge - gesamtsegmente * verlegeabstandvorstellung.Max;


            if (gesamtbereichlvr < verlegeabstandvorstellung.Min) {
                // A remainder below Min is raised to Min and that much is taken off the length. In
                // the example, remainder 3 and length 7 give spacing 7/2 = 3.5.
                gesamtbereichlaenge -= gesamtbereichlvr = verlegeabstandvorstellung.Min;
            }


            //Finaler verlegeabstand muss mit der neu angepassten gesamtbereichlaenge neu berechnet werden
            double direktverlegeabstand = gesamtbereichlaenge / gesamtsegmente;

            // Reached when the remainder was already at least Min. Example: 11 with limits 3 to 4
            // gives 11/2 = 5.5, so spacing is reset to 4 with overhang 3.
            if (direktverlegeabstand > verlegeabstandvorstellung.Max) {
                double gesamtverlegelaenge = gesamtsegmente * verlegeabstandvorstellung.Max;
                gesamtbereichlvr = gesamtbereichlaenge - gesamtverlegelaenge;
                direktverlegeabstand = gesamtverlegelaenge / gesamtsegmente;
            }

            return new Segmentierung<double>(verlegeabstand: direktverlegeabstand, startoffset: default, anzahlTeilungspunkte: gesamtsegmente + 1, endueberhanglaenge: gesamtbereichlvr);
        }

        // Rounds up so the resulting spacing never exceeds segmentlaenge: 10/4 gives 3 segments.
        static int Segmentanzahl(double gesamtbereichlaenge, double segmentlaenge) => (int)Math.Ceiling(gesamtbereichlaenge / segmentlaenge);


        if (!moeglichstMaxVerlegeabstand) {
            return MoeglichstGleicherVerlegeabstand(gesamtbereichlaenge, verlegeabstandvorstellung);
        } else {
            return MoeglichstMaxVerlegeabstand(gesamtbereichlaenge, verlegeabstandvorstellung);
        }

    }

    /// <summary>
    /// Swaps the start offset and end overhang, so the same division is described from the other
    /// end.
    /// </summary>
    public Segmentierung<T> GrenzversetzeAusgetauscht() {
        return new(startoffset: Endueberhang, verlegeabstand: this.Verlegeabstand, anzahlTeilungspunkte: AnzahlTeilungsstellen, endueberhanglaenge: Startoffset);
    }
}


public static class Segmentierung_ {
    /// <summary>
    /// Restricted to IEEE floating-point types; passes the division's offset and spacing on to the
    /// static StelleAmOrNach.
    /// </summary>
    internal static Ty StelleAmOrNach<Ty>(this Segmentierung<Ty> seg, Ty stand, Vorzeichensoffenintervallstelle<Ty> absMindestAnforderungFuerCeiling = default) where Ty : System.Numerics.IFloatingPointIeee754<Ty>
        => Segmentierung<Ty>.StelleAmOrNach(stand, offset: seg.Startoffset, einheitlicheIntervallbreite: seg.Verlegeabstand, absMindestAnforderungFuerCeiling);
}
