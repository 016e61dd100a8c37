using System.Linq;
using Melmeren;
using MiviTro.Geometry;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using SharedVDraw;

namespace ZalbeVel;

public static partial class ObnoRio_
{
    /// <summary>Writes the library's component file.</summary>
    public static bool WriteFile(BamBauteil bauteil) => bauteil.WriteFile();


    /// <summary>
    /// Takes the joint lines of the layer (SollSt polylines) into the library's component, in mm, with the lap direction
    /// from their "S" property. A polyline that is no valid joint line is reported and gives false.
    /// </summary>
    internal static bool SetzeSollstoss(this BamBauteil bpb, vdDocument doc, LageDE lage)
    {
        int ilage = (int)lage;
        var faktor = doc.IsInImperialUnits() ? Einheiten.FactorInToMm : 1;
        using var stosszuege = doc.GetContours(Bamlayerkenner.SollSt, lage, false, "vdPolyline");
        var stoesse = new Sollstoss[stosszuege.Count];
        for (int i = 0; i < stoesse.Length; i++)
        {
            var zug = (vdPolyline)stosszuege[i];
            var knoten = DefineGeom_Sollstoss(zug, ilage, false);
            if (knoten is null) return false;
            stoesse[i] = new Sollstoss(knoten.Select(k => new Punkt(k.x * faktor, k.y * faktor)).ToArray(), zug.GetXPropInt("S", 0) == 1);
        }
        bpb.Stoesse ??= new BamSollstoss();
        bpb.Stoesse[ilage] = new Sollstoesse(stoesse);
        return true;
    }

    /// <summary>
    /// The nodes of a joint line polyline (the lap pointer, the joint line, the lap pointer back), or null when it is no valid
    /// joint line: fewer than <see cref="Sollstoss.MinKnotenanzahlEinesGesamtstosszugs"/> nodes, or a pointer in line with the
    /// joint. With <paramref name="zeigerErgaenzen"/> a bare joint line (two or more nodes) first gets pointers of the ideal
    /// length on its left side. <paramref name="stumm"/> suppresses the message.
    /// </summary>
    public static gPoint[]? DefineGeom_Sollstoss(vdPolyline stosszug, int iLage, bool zeigerErgaenzen, Bool stumm = default)
    {
        var knoten = stosszug.VertexList.Select(v => new gPoint(v.x, v.y, v.z)).ToList();
        if (zeigerErgaenzen && knoten.Count >= 2 && knoten.Count < Sollstoss.MinKnotenanzahlEinesGesamtstosszugs)
        {
            var laenge = Sollstoss.IdealeUebergreifungszeigerlaengeMM * (stosszug.Document.IsInImperialUnits() ? Einheiten.FactorMmToIn : 1);
            gPoint a = knoten[0], b = knoten[^1];
            var richtung = new Vector(b.x - a.x, b.y - a.y, 0);
            var links = new Vector(-richtung.y, richtung.x, 0);
            links.Normalize();
            knoten.Insert(0, a + (gPoint)(links * laenge));
            knoten.Add(b + (gPoint)(links * laenge));
            stosszug.VertexList.RemoveAll();
            foreach (var k in knoten) stosszug.VertexList.Add(new Vertex(k));
            stosszug.Update();
        }
        if (knoten.Count < Sollstoss.MinKnotenanzahlEinesGesamtstosszugs)
        {
            if (stumm != Bool.True) MsgBox.Stop(BamSprache.Uebersetzung(1893), BamSprache.Uebersetzung(176, "SollStoß"));
            return null;
        }
        UeberGreifungszeiger eingang = default, ausgang = default;
        for (int i = 0; i < 3; i++)
        {
            eingang[i] = knoten[i].ToPunkt();
            ausgang[i] = knoten[knoten.Count - 1 - i].ToPunkt();
        }
        var bericht = Sollstoss.ValidiereUebergreifungszeiger(eingang, ausgang);
        if (bericht.IsFehler())
        {
            if (stumm != Bool.True) MsgBox.Stop(bericht.Text, bericht.Titel);
            return null;
        }
        return knoten.ToArray();
    }
}
