using System.Collections.Generic;
using Melmeren;

namespace SollaVik
{
    public partial class Teppich
    {
        /// <summary>
        /// Takes bundle <paramref name="buendelindex" /> of a product read from a machine file, with
        /// its component. With <paramref name="nurProduktesDaten" /> the bundle's bars are left out.
        /// </summary>
        internal void UebernehmeDatenAus(ProductPXML produkt, int buendelindex, bool nurProduktesDaten, BauteilDaten bauteilDaten)
            => UebernehmeDatenAus(nurProduktesDaten ? new List<Stab3D>() : produkt.StabBuendeln[buendelindex], produkt.Buenddaten[buendelindex], bauteilDaten);
    }
}
