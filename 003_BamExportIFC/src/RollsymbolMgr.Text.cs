using System.Collections.Generic;
using GeometryGym.Ifc;
using Melmeren;

namespace BamExportIFC;

internal static partial class RollsymbolMgr {
    /// <summary>
    /// The letters of <paramref name="text"/> as red surfaces, one per letter, centred on the middle
    /// of the roll symbol axis and read along the roll direction (turned where it would read upside
    /// down). A positive <paramref name="seite"/> puts the text beside the axis on the left as read, a
    /// negative one on the right, SchreibfreiraumAnAchse away from it.
    /// </summary>
    static internal List<IfcGeometricRepresentationItem> TextRepresentationItems(string text, Vorzeichen seite, IfcBuilding building, in Linie3D rollsymbolAchse, in Rollsymbolmasze masze, List<IfcLayeredItem> layerItems, in Vektor3D rollRicht, IfcSurfaceStyle oberflaeche, in EbeneRef ebene, float schriftgroesseFaktor) {
        var items = new List<IfcGeometricRepresentationItem>();
        if (String_.IsNullOrEmpty(text))
            return items;
        var database = building.Database;
        var buchstaben = GetTextContours(text, masze.LaengenrelativSkalierfaktor, out var xBereich, out var yBereich, schriftgroesseFaktor);
        var leserichtung = rollRicht.Normiert();
        if (Textlayoutmgr.RadialzeigerichtungZurLesbarkeitUmgekehrt(leserichtung.InklinationRadAufEbeneXY(Winkel.VernuenftigeNullerweiterung)).HasValue)
            leserichtung = leserichtung.Umgekehrt();
        // The plane is seen from the side its normal points to; a normal pointing up keeps the
        // letters unmirrored when seen from above.
        var normale = ebene.Plane.Normal.Z < 0 ? ebene.Plane.Normal.Umgekehrt() : ebene.Plane.Normal;
        var quer = Vektor3D.KreuzProdukt(in normale, in leserichtung).Normiert();
        var mitte = rollsymbolAchse.Mitte();
        double xMitte = (xBereich.Min + xBereich.Max) / 2d, hoehe = yBereich.Max - yBereich.Min;
        // GDI+ counts y downward, so the height above the text's bottom is yBereich.Max - y.
        double querAbstand = seite == Vorzeichen.negativ ? -(masze.SchreibfreiraumAnAchse + hoehe) : masze.SchreibfreiraumAnAchse;
        foreach (var buchstabe in buchstaben) {
            var schleifen = new List<List<IfcCartesianPoint>>(buchstabe.Count);
            foreach (var kontur in buchstabe) {
                if (kontur.Count < 3)
                    continue;
                var schleife = new List<IfcCartesianPoint>(kontur.Count);
                foreach (var p in kontur)
                    schleife.Add(mitte.NaechsterInEinheitsrichtung(in leserichtung, p.X - xMitte)
                        .NaechsterInEinheitsrichtung(in quer, querAbstand + yBereich.Max - p.Y).ToIfcCartesianPt(database));
                schleifen.Add(schleife);
            }
            if (schleifen.Count > 0)
                items.Add(Modellersteller.ShellBasedSurfaceModelRepresentation(schleifen, oberflaeche, layerItems));
        }
        return items;
    }
}
