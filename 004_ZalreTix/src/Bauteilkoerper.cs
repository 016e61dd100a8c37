/*
 * Holds one component body: outline polygon, Dicke, HkoteOK, materials, plane, a layer structure
 * of bar inclinations, and its holes. LochHinzufuegen sorts each incoming hole polygon. If the
 * hole's Dicke matches the body's, it becomes a Durchbruch. Otherwise it becomes an Aussparung,
 * which records whether its Bezugsmasz matches HkoteOK.
 */
using System.Collections.Generic;
using Melmeren;

namespace ZalreTix
{
    public class Bauteilkoerper
    {
        public string Name;
        public string BetonMaterial;
        public string StahlMaterial;
        public float Dicke;
        public double HkoteOK;
        public Ebene Plane;
        public Polygon Aussenumriss;
        public Lagenstruktur<double> StabQuerrichtungsInklinationen;
        public List<Polygon> Durchbrueche;
        public List<Aussparung> Aussparungen;
        /// <summary>
        /// Both other constructors chain here, so the two hole lists and the layer structure always
        /// exist after construction.
        /// </summary>
        public Bauteilkoerper() 
        {
            Durchbrueche = new List<Polygon>();
            Aussparungen = new List<Aussparung>();
            StabQuerrichtungsInklinationen = new Lagenstruktur<double>(double.NaN);
        }
        public Bauteilkoerper(Punkt[] aussenumriss, float dicke, double hkoteOK) : this()
        {
            Set(aussenumriss, dicke, hkoteOK);
        }
        /// <summary>
        /// Replaces only outline, Dicke and HkoteOK; holes added earlier stay in their lists.
        /// </summary>
        public void Set(Punkt[] aussenumriss, float dicke, double hkote)
        {
            Dicke = dicke; HkoteOK = hkote;
            Aussenumriss = new Polygon(aussenumriss);
        }
        internal void LochHinzufuegen(Polygon poly, PlattenbezogenesMasz<float, double> hkoteOKbezug)
        {
            // Example: Dicke 0.25 and hole Dicke 0.255 count as equal within 0.01f, so the polygon
            // goes to Durchbrueche; a hole Dicke of 0.10 makes an Aussparung.
            if (Zahlen_.EqualsApprox(hkoteOKbezug.Dicke, Dicke, 0.01f))
                Durchbrueche.Add(poly);
            else Aussparungen.Add(new Aussparung(poly.Knoten, hkoteOKbezug.Dicke, Zahlen_.EqualsApprox(hkoteOKbezug.Bezugsmasz, HkoteOK, 0.009999999776482582), -1));
        }

        /// <summary>
        /// Static form of the Dicke getter, usable as a selector delegate.
        /// </summary>
        public static float DickeSelektor(Bauteilkoerper instanz)
        {
            return instanz.Dicke;
        }
    }

    public class Aussparung : Polygon
    {
        public float Dicke;
        public bool VonOK;
        public Aussparung(Punkt[] knoten, float dicke, bool vonDeckenOberkante, short id = -1) : base(knoten, id)
        {
            Dicke = dicke; VonOK = vonDeckenOberkante;
        }
    }
}
