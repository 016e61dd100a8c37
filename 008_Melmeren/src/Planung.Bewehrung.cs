/*
 * Places bands across 3D bars. Baender steps the offset by Bandabstand once per band and asks
 * bwtStabRwtLinie for each band's segment. bwtStabRwtLinie builds a line along the distribution
 * direction at that offset and intersects it with every bar axis. A band runs from the first bar
 * hit to the last, and the cross-sections of all hit bars are summed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melmeren
{
    public static class Teppich3D
    {
        /// <summary>
        /// Platziert die Bänder an den übergebenen Stäben
        /// </summary>
        /// <param name="bandanzahl">max. enthaltene Bandanzahl (kommt vor, da das querlegende Magazin ein Band mehr bereitstellt)</param>
        /// <param name="staebe">Die zu bewehrenden Stäbe</param>
        /// <param name="elemLen">Die Bandlänge</param>
        /// <param name="bandOffsetAktuell">Der aktuelle Abstand zum Startpunkt (0. Band)</param>
        /// <param name="ortRicht">Ort/Richtungsdaten</param>
        public static List<Linie3D> Baender(int bandanzahl, Span<Stab3D> staebe, double elemLen, Bandoffset bandOffsetAktuell, in Bewehrungsplatzierung ortRicht)
        {
            List<Linie3D> banner = new((int)BamMaschinendaten.AllerMaxBandanzahl);

            // A negative current offset allows one band more than bandanzahl.
            var offsetTrafik = bandOffsetAktuell < 0 ? 1 : 0;
            // The count is further capped by ZulBandanzahl for the starting offset. Example:
            // bandanzahl 3 and offset -5 allow up to 4, if ZulBandanzahl permits.
            var anzBaender = Math.Min(BamMaschinendaten.ZulBandanzahl((float)bandOffsetAktuell), bandanzahl + offsetTrafik);
            for (int i = 0; i < anzBaender; i++)
            {
                // A band is kept only when at least two bars were hit and its segment is at least
                // 50 long. The offset still advances for skipped bands.
                if (bwtStabRwtLinie(staebe, elemLen, (float)bandOffsetAktuell, in ortRicht) is (true, Linie3D lang, double)
                               && lang.Laenge() >= 50)
                    banner.Add(lang);

                bandOffsetAktuell += BamTeppich.Bandabstand; // Abstand alle 1540 mm aber +10 mm extra (Messleiste etc.)
            }

            return banner;
        }

        /// <summary>
        /// Returns whether two distinct bars were intersected, the segment between the first and
        /// last hit, and the summed cross-section of all hit bars.
        /// </summary>
        internal static (bool machbar, Linie3D stabuebergreifend, double gesamtQsStabLinienschnitt)
            bwtStabRwtLinie(Span<Stab3D> staebe, double elemLen, double offsetAktuell, in Bewehrungsplatzierung placement)
        {
            double gesamtQsStabLinienschnitt = 0;
            Punkt3D erster = default;
            Punkt3D zweiter = default;
            int stabBandKnotenSchnittIndESt1 = -1, stabBandKnotenSchnittIndESt2 = -1;

            // Reference point: placement.Ort moved offsetAktuell along the bar direction.
            var bwtRefPunkt = placement.Ort.NaechsterInEinheitsrichtung(placement.StabrichtungEV, offsetAktuell);
            // Bandoffset vom Stahlstabende einplanen, dann Länge des Bandes
            Punkt3D abglSchnttPkt = bwtRefPunkt.NaechsterInEinheitsrichtung(placement.StabverteilungsrichtungEV, -BamMaschinendaten.BandoffsetVomStabende.Min);
            Punkt3D bandStartpunkt = abglSchnttPkt; 
            // The end lies elemLen + Min past the start, so the line spans from Min before the
            // reference point to elemLen beyond it. Example: Min 20 and elemLen 1000 give -20 to
            // +1000.
            abglSchnttPkt = abglSchnttPkt.NaechsterInEinheitsrichtung(placement.StabverteilungsrichtungEV, elemLen + BamMaschinendaten.BandoffsetVomStabende.Min);
            Punkt3D bandEndpunkt = abglSchnttPkt;
            Linie3D linieAbgleichSchnitt = new Linie3D(bandStartpunkt, bandEndpunkt);

            for (int q = 0; q < staebe.Length; q++)
            {
                // Intersects with the small tolerances passed here.
                var (schnittpunktExistiert, schnittPktAbglStab) = linieAbgleichSchnitt.Schneidet(staebe[q].Axis, 0.000001, false, 0.1);
                if (schnittpunktExistiert)
                {
                    // Every intersected bar adds its cross-section, not only the two end bars.
                    gesamtQsStabLinienschnitt += staebe[q].Querschnittsflaeche();

                    if (stabBandKnotenSchnittIndESt1 < 0)
                    {       // bisher kein Schnittpunkt
                        erster = schnittPktAbglStab;  // Index 1 = Start des Bandes
                        stabBandKnotenSchnittIndESt1 = q;
                    }
                    else
                    {
                        // Each later hit overwrites zweiter, so the end point is the last hit bar
                        // in array order.
                        zweiter = schnittPktAbglStab;   // Index 2 = Ende des BAndes
                        stabBandKnotenSchnittIndESt2 = q;
                    }
                }
            }

            // With fewer than two hits, machbar is false and the line is built from default
            // points.
            return (stabBandKnotenSchnittIndESt1 > -1 && stabBandKnotenSchnittIndESt2 > -1, new Linie3D(erster, zweiter), gesamtQsStabLinienschnitt);
        }
    }
}
