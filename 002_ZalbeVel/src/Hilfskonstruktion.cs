/*
 * Builds temporary helper geometry (lines, circles, arrows, centre crosses and circles with an X)
 * for a vdDocument, sized from a base marking length of 400. The Hinzufuegen methods register each
 * entity with the document, colour it and queue it in one static collection shared by all callers.
 * KonstrukteInsModellUebermitteln later draws everything queued onto a render and disposes the
 * collection. The Kreis_mit_ueberlagertemX overloads only build or register the shapes and do not
 * queue them.
 */
using Melmeren;



using System;
using System.Diagnostics.CodeAnalysis;
using SharedVDraw;
using MiviTro.Geometry;
using MiviTro.Professional.vdCollections;

using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using MiviTro.Render;

namespace ZalbeVel
{
    internal static class Hilfskonstruktion
    {
        /// <summary>
        /// Base size in drawing units for the markers; arrow heads, crosses and circles are derived
        /// from it.
        /// </summary>
        private const double MarkierungslaengeMM = 400;
        private const double MarkierungsradiusFaktror = 1d / 4;
        internal const short StdFarbeIndex = 5; 
        /// <summary>
        /// Created lazily on the first add, and shared by every add method until it is drawn and
        /// disposed.
        /// </summary>
        private static vdEntities Konstrukte = null;
        /// <summary>
        /// One colour object is reused: each add sets its index just before assigning it as the pen
        /// colour.
        /// </summary>
        private static readonly vdColor Farbe = new vdColor(vdColor.ColorType.ByACI);

        public static void LinieAnfertigen_Hinzufuegen(vdDocument doc, vdLine li, int colorindex = 0)
        {
            Konstrukte ??= new vdEntities();
            Farbe.ColorIndex = (short)colorindex;
            li.PenColor = Farbe;
            li.SetUnRegisterDocument(doc);
            Konstrukte.AddItem(li);
        }
        public static vdLine NeueLinieHinzufuegen(this vdDocument doc, gPoint p1, gPoint p2, int colorindex = 0)
        {
            var li = new vdLine(p1, p2);
            LinieAnfertigen_Hinzufuegen(doc, li, colorindex);
            return li;
        }


        /// <summary>
        /// With mul 1 the radius is 400 / 4 = 100.
        /// </summary>
        public static vdCircle NeuenKreisHinzufuegen(vdDocument doc, gPoint center, int colorindex = 0, double mul = 1)
        {
            var cir = new vdCircle() { Center = center, Radius = mul * MarkierungslaengeMM / 4 };
            KreisAnfertigen_Hinzufuegen(doc, cir, colorindex);
            return cir;
        }
        private static void KreisAnfertigen_Hinzufuegen(vdDocument doc, vdCircle cir, int colorindex)
        {
            Konstrukte ??= new vdEntities();
            Farbe.ColorIndex = (short)colorindex;
            cir.PenColor = Farbe;
            cir.SetUnRegisterDocument(doc);
            Konstrukte.AddItem(cir);
        }

        /// <summary>
        /// 30° - Winkel
        /// </summary>
        public static (vdLine, vdLine, vdLine) NeuenPfeilHinzufuegen(vdDocument doc, gPoint p1, gPoint p2, int colorindex = 0)
        {
            const double grad2rad_faktor = Math.PI / 180;
            // The direction p1→p2 is normalised and scaled, so both head strokes are 400 long
            // whatever the shaft length.
            var winkel = new Vector();
            winkel.CalculateFrom2Points(p1, p2);
            winkel.Normalize();
            winkel *= MarkierungslaengeMM;

            // 30° - Winkel

            var grad = 30;

            // A 150° turn points the first stroke back along the shaft, 30° off it; the next 60°
            // turn puts the second stroke 30° off on the other side. E.g. p1 (0,0), p2 (1000,0):
            // the strokes end near (653.6, 200) and (653.6, −200).
            winkel.RotateBy((180 - grad) * grad2rad_faktor);
            var li1 = NeueLinieHinzufuegen(doc, p2, p2 + winkel, colorindex);
            winkel.RotateBy(2 * grad * grad2rad_faktor);
            var li2 = NeueLinieHinzufuegen(doc, p2, p2 + winkel, colorindex);

            // The shaft is added last; the tuple returns the two head strokes first and the shaft
            // third.
            var li3 = NeueLinieHinzufuegen(doc, p1, p2, colorindex);
            return (li1, li2, li3);
        }

        public static (vdLine, vdLine) ZentrierkreuzHinzufuegen(this vdDocument doc, gPoint mitte,int colorindex = 0, double mul = 1)
        {
            // Each arm reaches l to both sides, so with mul 1 the cross is 800 wide and 800 high.
            var l = MarkierungslaengeMM * mul;
            using Vector moveFix1 = new Vector(l, 0, 0), moveFix2 = new Vector(0, l, 0);
            var li1 = new vdLine(mitte + moveFix1, mitte - moveFix1);
            LinieAnfertigen_Hinzufuegen(doc, li1, colorindex);
            var li2 = new vdLine(mitte + moveFix2, mitte - moveFix2);
            LinieAnfertigen_Hinzufuegen(doc, li2, colorindex);
            return (li1, li2);
        }

        public static ( vdCircle cr, (vdLine li1, vdLine li2) ) HinzufuegeKreis_mit_ueberlagertemX(vdDocument doc, gPoint mitte, int colorindex = 0, double mul = 1)
        {
            // With mul 1 this gives 560, passed as the diameter: the X strokes reach 280 from the
            // centre and the circle radius is 280 × 0.2142857… ≈ 60.
            var radius = 2 * MarkierungslaengeMM * mul * 0.7;

            var (cir, (li1, li2)) = Kreis_mit_ueberlagertemX(mitte, radius, new Faktor<double>(0.2142857142857143), (1d/4) * Math.PI);


            KreisAnfertigen_Hinzufuegen(doc, cir, colorindex);
            LinieAnfertigen_Hinzufuegen(doc, li1, colorindex);
            LinieAnfertigen_Hinzufuegen(doc, li2, colorindex);

            return (cir, (li1, li2));
        }

        /// <summary>
        /// Line2, [0] = kreis, [1] ist x-Strich
        /// </summary>
        public static (vdCircle cr, (vdLine li1, vdLine li2)) Kreis_mit_ueberlagertemX(gPoint mitte, double durchmesser, Faktor<double> kreisskala = null, double xSchraegstrichswinkel =(1d/4) * Math.PI)
        {
            // A null scale falls back to 1, so the circle then touches the ends of the X strokes.
            kreisskala ??= 1;

            var radius = durchmesser / 2;

            var cir = new vdCircle() { Center = mitte, Radius = radius * kreisskala };

            // Half-stroke vector of length radius at the given angle (45° by default); its XY
            // perpendicular gives the second stroke.
            using var vec = ObnoRio_.ToVector(new Vektor(winkel: xSchraegstrichswinkel, winkelInRad: true, laenge: radius));

            using var vec2 = vec.PerpendikularXY();

            // Each stroke runs from +vec to −vec through the centre, so its full length equals the
            // diameter.
            var li1 = new vdLine(mitte + vec, mitte - vec);
            var li2 = new vdLine(mitte + vec2, mitte - vec2);

            return (cir, (li1, li2));
        }
        /// <summary>
        /// Line2, [0] = kreis, [1] ist x-Strich
        /// </summary>
        public static (vdCircle cr, (vdLine li1, vdLine li2)) Kreis_mit_ueberlagertemX(vdDocument doc, gPoint mitte, double durchmesser, Faktor<double> kreisskala = null, vdLayer layer = null, double xSchraegstrichswinkel =(1d/4) * Math.PI)
        {
            // The shapes are registered with the document and optionally given a layer, but not
            // added to the shared collection, so KonstrukteInsModellUebermitteln does not draw
            // them.
            var (cir, (li1, li2)) = Kreis_mit_ueberlagertemX(mitte, durchmesser, kreisskala, xSchraegstrichswinkel);
            cir.SetUnRegisterDocument(doc);
            li1.SetUnRegisterDocument(doc);
            li2.SetUnRegisterDocument(doc);

            if (layer != null)
            {
                cir.Layer = layer;
                li1.Layer = layer;
                li2.Layer = layer;
            }
            return (cir,(li1, li2));
        }

        /// <summary>
        /// Kreuze bei <paramref name="kreuzmitten"/>
        /// </summary>
        public static void KreuzeHinzufuegen(vdDocument doc, gPoints kreuzmitten, short colorindex = 0)
        {
            // Draws a centre cross at each point with the default size (mul 1).
            foreach (var mitte in kreuzmitten)
                ZentrierkreuzHinzufuegen(doc, mitte, colorindex);
        }

        public static bool KonstrukteInsModellUebermitteln(vdRender render)
        {
            // False means nothing has been queued since the collection was first created.
            if (Konstrukte == null) return false;
            foreach (vdFigure item in Konstrukte)
                item.Draw(render);
            // The collection is disposed after drawing; the static field is not reset here.
            Konstrukte.Dispose();
            return true;
        }

    }
}
