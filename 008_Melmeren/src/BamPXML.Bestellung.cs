using System.Xml;

namespace Melmeren;

public static partial class BamPXML
{
    /// <summary>
    /// Adds the loose bars of a layer (not part of any mat) to <paramref name="order"/>: one
    /// <c>Product</c> per bar group, without bands, with a stand-in mat carrying the group's running
    /// number, name and steel mass. The number is the group's own from <paramref name="lfdNrn"/>
    /// when that holds one (greater than 0), else <paramref name="startLfdNr"/> counted on.
    /// </summary>
    public static void AddProductInOrder(XmlElement order, Stabplatzierung[][] stabgruppen, IProjekt prj, BauteilDaten bt, Hauptrichtung stabricht,
        byte iEinbaulage, byte offsetAuf_iEinbaulage, bool noAutoProd, string[] bezeichnungen, int startLfdNr, ReadOnlySpan<int> lfdNrn)
    {
        var doc = order.OwnerDocument!;
        for (int i = 0; i < stabgruppen.Length; i++)
        {
            var staebe = stabgruppen[i];
            double masse = 0;
            foreach (var stab in staebe) masse += Rundstahlmasz.MasseKg(stab.Dmsr, stab.Laenge());
            int lfdNr = i < lfdNrn.Length && lfdNrn[i] > 0 ? lfdNrn[i] : startLfdNr + i;
            var tep = NBB_ProxyTeppich(bt, stabricht, iEinbaulage, offsetAuf_iEinbaulage, noAutoProd, lfdNr, masse);
            SetzeTeppichBezeichnungkomponenten(tep, iEinbaulage, offsetAuf_iEinbaulage, bezeichnungen, i, bt, lfdNr);
            var product = CreateProductNode(doc, tep, prj, bt, default, masse, default, 0, 0, out _, default, null, 0, noAutoProd);
            var slab = CreateSlabNode(doc);
            slab.AppendChild(CreateSteelNode_AddBars(doc, tep, staebe, prj.Stahlbez, noAutoProd));
            product.AppendChild(slab);
            order.AppendChild(product);
        }
    }
}
