using Melmeren;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using SharedVDraw;

namespace ZalbeVel;

public static partial class ObnoRio_
{
    /// <summary>
    /// Adds the drawing's outline family (outline, normal and overrollable holes) to the library's component: as concrete outline
    /// (<see cref="BamBauteil.Betonumrisse"/>) for <see cref="Polygon"/>, as reinforcement field outline
    /// (<see cref="BamBauteil.Bewehrungsumrisse"/>) for <see cref="Bewehrungsfeld"/>, in the slot of <paramref name="lage"/>.
    /// Imperial drawings are converted to mm (three decimals), as in <see cref="GenerateBewFU"/>.
    /// </summary>
    internal static void AddUmrissfamilie<T>(this BamBauteil bpb, vdBamPolyfamilie polyfamilie, LageDE lage) where T : Polygon, new()
    {
        bool istBfu = typeof(T) == typeof(Bewehrungsfeld);
        Polygone Loecher(List<vdPolyline> umrisse)
        {
            Polygone loecher = new(umrisse.Count);
            foreach (var umriss in umrisse) loecher.Add(istBfu ? umriss.ToBewehrungsfeldumriss() : umriss.ToPolygon());
            return loecher;
        }
        T aussen = (T)(istBfu ? polyfamilie.Aussenumriss.ToBewehrungsfeld() : polyfamilie.Aussenumriss.ToPolygon());
        BamPolyfamilie<T> familie = new(aussen, Loecher(polyfamilie.Normalloecher), Loecher(polyfamilie.Ueberrollloecher));
        if (polyfamilie.Aussenumriss.Document.IsInImperialUnits())
            familie.EinheitenUmrechnen(new MehrpraezisionsZahl<double, float>(Einheiten.FactorInToMm), 3);
        var ziel = istBfu ? bpb.Bewehrungsumrisse[(int)lage] as BamPolyfamilien<T> : bpb.Betonumrisse[(int)lage] as BamPolyfamilien<T>;
        ziel.Add(familie);
    }

    /// <summary>The outline nodes of the polyline in drawing units; a last node repeating the first is left out.</summary>
    internal static Punkt[] Umrissknoten(vdPolyline vdPoly) => vdPoly.VertexList.ToPolygon().Knoten;

    /// <summary>
    /// A rectangle of <paramref name="breite"/> × <paramref name="hoehe"/>, the width inclined by <paramref name="breitenneigungRad"/>;
    /// <paramref name="einfuegept"/> is its lower left corner, or its centre with <paramref name="einfugePtIsZentrum"/>.
    /// </summary>
    public static vdRect? New(vdDocument doc, Punkt einfuegept, double breite, double hoehe, double breitenneigungRad, bool einfugePtIsZentrum)
    {
        if (einfugePtIsZentrum)
        {
            Vektor xaxis = new(breitenneigungRad, true);
            Vektor yaxis = xaxis.Perpendikular(false);
            einfuegept = einfuegept.NaechsterInEinheitsrichtung(in xaxis, -breite * 0.5).NaechsterInEinheitsrichtung(in yaxis, -hoehe * 0.5);
        }
        return new(doc, einfuegept.TOgPoint(), breite, hoehe, breitenneigungRad);
    }
}
