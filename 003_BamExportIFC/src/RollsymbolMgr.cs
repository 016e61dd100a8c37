/*
 * Builds the plan-view roll symbol annotation for a carpet element in an IFC export and attaches
 * it to the element's assembly. Rollsymbol is the entry point: RollsymbolPfeilknoten and
 * CreateFoldArea/CreateRectangle lay out an arrow, a fold area and a start bar along the symbol
 * axis, and RadsymbolEinfuegenIn with CreateWheelCircle and CreateWheelRingSurfaces adds a wheel.
 * The wheel step also produces the plane that the name and dimension texts are placed on.
 * GetTextContours turns a string into glyph outlines with Times New Roman, falling back to another
 * installed font, and GetValueBounds measures those outlines. All geometry is collected into one
 * set of surface models that becomes a single IfcAnnotation.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Melmeren;
using GeometryGym.Ifc;
using GeometryGym.STEP;
using System.Drawing;
using SP = System.Drawing.PointF;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using Gruppe = System.Collections.Generic.List<System.Collections.Generic.List<System.Drawing.PointF>>;
using System;

namespace BamExportIFC;
internal static partial class RollsymbolMgr {
    /// <summary>
    /// Collects every surface of the symbol into one set and wraps it in a plan-view "Annotation"
    /// subcontext, so the symbol shows as 2D annotation and not as model geometry.
    /// </summary>
    internal static void Rollsymbol(IfcElementAssembly assembly, BuildingdatenIFC bd, Teppichdaten elem, in Linie3D rollsymbolAchse, IfcDirection stabverteilungsrichtRef, IfcDirection stabrichtDerived) {
        var building = bd.Gebaeude;
        var database = building.Database;
        var layerItems = bd.LayeredItems;
        var hauptstabverlegerichtung = new Vektor3D(stabverteilungsrichtRef.DirectionRatioX, stabverteilungsrichtRef.DirectionRatioY, stabverteilungsrichtRef.DirectionRatioZ);
        var hauptstabverlegerichtungUmgekehrt = hauptstabverlegerichtung.Umgekehrt();
        var stabrichtungAusgerechnet = new Vektor3D(stabrichtDerived.DirectionRatioX, stabrichtDerived.DirectionRatioY, stabrichtDerived.DirectionRatioZ);

        var rollindicator = new SET<IfcGeometricRepresentationItem>();
        var teppichlaenge = elem.Laenge;
        // Thirteen slots leave room for the seven arrow points that RollsymbolPfeilknoten writes
        // from index 5; the returned span points into this stack buffer and is only used inside
        // this method.
        Span<Punkt3D> pfeil = stackalloc Punkt3D[13];
        var pfeil2 = RollsymbolPfeilknoten(teppichlaenge, in rollsymbolAchse, in hauptstabverlegerichtung, in stabrichtungAusgerechnet, out var masze, out var aufzuklappender, out var ausrollstartstab, pfeil);
        rollindicator.Add(Modellersteller.ShellBasedSurfaceModelRepresentation(aufzuklappender.AsSpan(), bd.Rollsymboloberflaeche, database, ref layerItems));
        rollindicator.Add(Modellersteller.ShellBasedSurfaceModelRepresentation(pfeil2, bd.Rollsymboloberflaeche, database, ref layerItems));
        var teppichschleife = (Span<Punkt3D>)OrientRechteck.Wechselbreitenprofil(ausrollstartstab, ref stabrichtungAusgerechnet, 7, new Faktor<double>(0.7), new RechtsoffenIntervall01stelle<double>(0.3));
        rollindicator.Add(Modellersteller.ShellBasedSurfaceModelRepresentation(teppichschleife, bd.Rollsymboloberflaeche, database, ref layerItems));

        // Must run before the texts are added, because it yields the plane (ebene) that both text
        // calls below are placed on.
        RadsymbolEinfuegenIn(rollindicator, building, bd.Rollsymboloberflaeche, stabrichtungAusgerechnet, hauptstabverlegerichtungUmgekehrt, in aufzuklappender[0], masze, layerItems, out var ebene);
        // For proxy carpets all geometry gathered so far is dropped, so only the two texts below
        // remain in the annotation.
        if ((bool)elem.IsProxyteppich)
            rollindicator.Clear();
        // Name text goes on the positive side of the axis at full size, and the dimension text on
        // the negative side at a smaller factor.
        rollindicator.AddRange(TextRepresentationItems(((ATeppichdaten)elem).Bez, Vorzeichen.positiv, building, rollsymbolAchse, masze, layerItems, hauptstabverlegerichtungUmgekehrt, bd.Rollsymboloberflaeche, ebene, 1f));
        rollindicator.AddRange(TextRepresentationItems(elem.Maszentext(false), Vorzeichen.negativ, building, rollsymbolAchse, masze, layerItems, hauptstabverlegerichtungUmgekehrt, bd.Rollsymboloberflaeche, ebene, 0.43103448f));
        var context = new IfcGeometricRepresentationSubContext(bd.Database.Factory.GeometricRepresentationContext(IfcGeometricRepresentationContext.GeometricContextIdentifier.Model), IfcGeometricProjectionEnum.PLAN_VIEW);
        context.ContextIdentifier = "Annotation";
        assembly.AddElement(new IfcAnnotation(building, null, new IfcProductDefinitionShape(new IfcShapeRepresentation(context,
              rollindicator,
              ShapeRepresentationType.SurfaceModel))));
    }

    /// <summary>
    /// Returns how many points the path has after its curves have been flattened into PathPoints.
    /// </summary>
    public static int PlotpunktanzahlSelektor(GraphicsPath g) {
        return g.PathPoints.Length;
    }

    /// <summary>
    /// Fills seven arrow outline points in order: closing-edge centre, shaft end, one head flank,
    /// the tip at the axis start P0, the other head flank, lower shaft end and lower start. The
    /// fold area and start bar are returned through out parameters. A buffer shorter than 12 is
    /// replaced by a heap array, so the returned slice never reaches past the buffer.
    /// </summary>
    static internal Span<Punkt3D> RollsymbolPfeilknoten(double teppichlaenge, in Linie3D rollsymbolAchse, in Vektor3D stabverlegeRicht, in Vektor3D stabricht, out Rollsymbolmasze rollsymbolmasze, out InlineSammlung4<Punkt3D> aufzuklappenderBereich, out InlineSammlung4<Punkt3D> ausrollstartstab, Span<Punkt3D> puffer_Mindestens13 = default) {
        rollsymbolmasze = new Rollsymbolmasze(teppichlaenge, 44);
        var umgekehrteRolle = stabverlegeRicht.Umgekehrt();
        var umgekehrteStabricht = stabricht.Umgekehrt();
        if (puffer_Mindestens13.Length < 12)
            puffer_Mindestens13 = new Punkt3D[12];

        var pfeilbeschreibkurve = puffer_Mindestens13.Slice(5, 7);
        aufzuklappenderBereich = CreateFoldArea(in rollsymbolAchse, in umgekehrteRolle, in rollsymbolmasze, in stabricht, out var schliesskanteZentrum);
        pfeilbeschreibkurve[0] = schliesskanteZentrum;
        // The shaft runs back from the closing edge for the arrow length minus the head length,
        // and the head covers the rest up to P0.
        var schliesskanteSimvonPfeilstumpf = schliesskanteZentrum.NaechsterInEinheitsrichtung(umgekehrteRolle, rollsymbolmasze.Pfeillaenge - rollsymbolmasze.Kopflaenge);
        pfeilbeschreibkurve[1] = schliesskanteSimvonPfeilstumpf;
        var schliesskanteSimvonPfeilkopfMitte = schliesskanteSimvonPfeilstumpf;
        // Each head flank sticks out beyond the shaft by half of (head width minus shaft
        // thickness), so the full head is Kopfbreite wide.
        pfeilbeschreibkurve[2] = schliesskanteSimvonPfeilkopfMitte.NaechsterInEinheitsrichtung(umgekehrteStabricht, (rollsymbolmasze.Kopfbreite - rollsymbolmasze.Achsenstaerke) / 2f);
        pfeilbeschreibkurve[3] = rollsymbolAchse.P0;
        var achsenunterseitenMitteimPfeilstumpf = schliesskanteZentrum.NaechsterInEinheitsrichtung(stabricht, rollsymbolmasze.Achsenstaerke);
        pfeilbeschreibkurve[6] = achsenunterseitenMitteimPfeilstumpf;
        var achsenunterseitenMitteimPfeilkopf = achsenunterseitenMitteimPfeilstumpf.NaechsterInEinheitsrichtung(umgekehrteRolle, rollsymbolmasze.Pfeillaenge - rollsymbolmasze.Kopflaenge);
        pfeilbeschreibkurve[5] = achsenunterseitenMitteimPfeilkopf;
        pfeilbeschreibkurve[4] = achsenunterseitenMitteimPfeilkopf.NaechsterInEinheitsrichtung(stabricht, (rollsymbolmasze.Kopfbreite - rollsymbolmasze.Achsenstaerke) / 2f);
        var ausrollstartstablaenge = 1610d;
        // The bar's closing edge starts 805 units (half of 1610) back along the bar direction from
        // P1, so the bar spans P1 ± 805 across the axis.
        var ausrollstartstabMitte = rollsymbolAchse.P1.NaechsterInEinheitsrichtung(stabricht, -ausrollstartstablaenge * .5);
        ausrollstartstab = CreateRectangle(in ausrollstartstabMitte, rollsymbolmasze.AusrollstartstabStaerke, umgekehrteRolle, Vorzeichen.positiv, ausrollstartstablaenge, in stabricht);
        return pfeilbeschreibkurve;
    }

    /// <summary>
    /// Adds four wheel surfaces in order: the outer ring, the two mirrored wall pieces and a
    /// smaller loop. It hands on the wheel plane it receives from CreateWheelCircle.
    /// </summary>
    static void RadsymbolEinfuegenIn(SET<IfcGeometricRepresentationItem> rollindicator, IfcBuilding building, IfcSurfaceStyle oberflaeche, in Vektor3D stabricht, in Vektor3D rollRicht, in Punkt3D rollsymbolUntererAngang, in Rollsymbolmasze rsm, List<IfcLayeredItem> layerItems, out EbeneRef ebene) {
        var database = building.Database;
        rollindicator.Add(CreateWheelCircle(building, oberflaeche, in stabricht, in rollRicht, in rollsymbolUntererAngang, in rsm, ref layerItems, out ebene, out var kreis2D, out var reihenfolgeUmkehren));

        var (hinterspeichenwand, vorderspeichenwand) = CreateWheelRingSurfaces(building, oberflaeche, in rollRicht, in rsm, ref layerItems, in ebene, in kreis2D, reihenfolgeUmkehren);
        rollindicator.Add(hinterspeichenwand);
        rollindicator.Add(vorderspeichenwand);

        // A further loop five thicknesses inside the rim, built from only eight segments.
        var schleife2 = kreis2D.MitNeuemRadius(rsm.Radsymbolradius - rsm.Radsymbolstaerke * 5f).SegmenteImRaum(in ebene, in rollRicht, 8, database, reihenfolgeUmkehren);
        var loechertiefengradLod1 = Modellersteller.ShellBasedSurfaceModelRepresentation(schleife2, oberflaeche, layerItems);
        rollindicator.Add(loechertiefengradLod1);

    }

    /// <summary>
    /// Tries the requested family first, then Arial. If both constructors throw, it uses the first
    /// installed family, or null when none is installed.
    /// </summary>
    static FontFamily Schriftfamilie(string fontname) {
        try {
            return new FontFamily(fontname);
        }
        catch {
        }
        try {
            return new FontFamily("Arial");
        }
        catch {
        }
        FontFamily[] familie;
        {
            var installierteSchriftarten = new InstalledFontCollection();
            familie = installierteSchriftarten.Families;
        }
        return familie.FirstOrDefault();
    }
    /// <summary>
    /// Built once when the class is first used and shared by every text layout.
    /// </summary>
    static FontFamily SchriftartfamilieTimesNewRoman { get; } = Schriftfamilie("Times New Roman");

    /// <summary>
    /// The em size is 300 × scale × factor, so scale 1 and factor 0.5 give 150. A space only moves
    /// the pen by half an em (75) and takes no slot. Each glyph starts where the previous glyph's
    /// largest X ended, so no extra letter spacing is added.
    /// </summary>
    internal static Span<Gruppe> GetTextContours(string zeichen, float scale, out Grenzwerte<float> xBereich, out Grenzwerte<float> yBereich, float schriftgroesseFaktor = 1f) {
        var em = 300 * scale * schriftgroesseFaktor;
        var buchstabenanfang = 0f;
        var schriftdicke = 0;
        Span<Gruppe> text = new Gruppe[zeichen.Length];
        var text_guelt = 0;
        foreach (var einzelzeichen in zeichen) {
            if (einzelzeichen == ' ') {
                buchstabenanfang += em / 2;
                continue;
            }
            var buchstabe = Zeichengrafik.GetCharacterContours(einzelzeichen, SchriftartfamilieTimesNewRoman, schriftdicke, em, new SP(buchstabenanfang, 0f), StringFormat.GenericTypographic);
            buchstabenanfang = buchstabe.SelectMany(loop => loop).MaxBy(PointF_.XSelektor).X;
            text[text_guelt++] = buchstabe;
        }
        // The array was sized for one slot per character, so spaces leave unused slots at the end
        // that are cut off here.
        if (text_guelt < text.Length) {
            text = text.Slice(0, text_guelt);
        }
        xBereich = GetValueBounds(text, PointF_.XSelektor);
        yBereich = GetValueBounds(text, PointF_.YSelektor);
        return text;

    }

    /// <summary>
    /// Looks only at the first contour of each glyph. Glyphs whose first contour yields NaN are
    /// skipped, and the rest are merged into one range. If the input is empty or no glyph
    /// contributes, the result is default and not the MaxValue/MinValue start range.
    /// </summary>
    internal static Grenzwerte<float> GetValueBounds(Span<Gruppe> text, Func<SP, float> keyselektor) {
        if (text.Length == 0) {
            return default;
        }

        var grenzwerte = new Grenzwerte<float>(float.MaxValue, float.MinValue);
        var vereinigungsmenge = grenzwerte;
        foreach (var item1 in text) {
            var kontur = item1[0].AsSpan();
            Grenzwerte<float> grenzen = kontur.ExtremumValuesBy(keyselektor, float.NaN);
            if (float.IsNaN(grenzen.Min)) {
                continue;
            }
            vereinigungsmenge = Grenzwerte<float>.Vereinigungsmenge(vereinigungsmenge, grenzen);
        }
        // An unchanged start range means nothing was merged, which would otherwise leak
        // MaxValue/MinValue to callers.
        if (vereinigungsmenge != grenzwerte) {
            return vereinigungsmenge;
        }
        return default;
    }


    /// <summary>
    /// Lays a rectangle one shaft thick from the axis end P1 along rollRicht for the fold length.
    /// The arrow's lower origin is the rectangle's far corner moved on by
    /// AbstandPfeilursprung_Klappbereich in the same direction.
    /// </summary>
    static internal InlineSammlung4<Punkt3D> CreateFoldArea(in Linie3D rollsymbolAchse, in Vektor3D rollRicht, in Rollsymbolmasze masze, in Vektor3D stabricht, out Punkt3D untererPfeilursprung) {
        const Vorzeichen zuerstGeheNachRollenXRichtung = Vorzeichen.negativ;
        var pfeilursprung2Pkte = CreateRectangle(in rollsymbolAchse.P1, masze.Achsenstaerke, stabricht, zuerstGeheNachRollenXRichtung, masze.Klappbereichlaenge, in rollRicht);
        untererPfeilursprung = pfeilursprung2Pkte[1].NaechsterInEinheitsrichtung(rollRicht, (double)masze.AbstandPfeilursprung_Klappbereich);
        return pfeilursprung2Pkte;
    }
    /// <summary>
    /// Corners go: start offset by half the thickness times the sign's integer value, then along
    /// the length, then across the full thickness the other way, then back. With a value of 1,
    /// thickness 10, length 100, length along X and thickness along Y from the origin, this gives
    /// (0,5), (100,5), (100,-5), (0,-5).
    /// </summary>
    static internal InlineSammlung4<Punkt3D> CreateRectangle(in Punkt3D schliesskantenmitte, double staerke, in Vektor3D staerkenrichitungEV, Vorzeichen ersteStaerkenrichtung, double laenge, scoped in Vektor3D laengsrichtungEV) {
        var s = 0;
        InlineSammlung4<Punkt3D> geb_geb = default;
        var knoten1 = geb_geb[s++] = schliesskantenmitte.NaechsterInEinheitsrichtung(staerkenrichitungEV, (int)ersteStaerkenrichtung * staerke / 2);
        var knoten2 = geb_geb[s++] = knoten1.NaechsterInEinheitsrichtung(laengsrichtungEV, laenge);
        var knoten3 = geb_geb[s++] = knoten2.NaechsterInEinheitsrichtung(staerkenrichitungEV, -(int)ersteStaerkenrichtung * staerke);
        geb_geb[s++] = knoten3.NaechsterInEinheitsrichtung(laengsrichtungEV, -laenge);
        return geb_geb;
    }
    static internal IfcGeometricRepresentationItem CreateWheelCircle(IfcBuilding building, IfcSurfaceStyle oberflaeche, in Vektor3D _stabricht, in Vektor3D rollRicht, in Punkt3D rollsymbolUntererAngang, in Rollsymbolmasze rsm, ref List<IfcLayeredItem> layerItems, out EbeneRef ebene, out Kreisbogen kreis2D, out bool reihenfolgeUmkehren) {
        var database = building.Database;
        Vektor3D stabricht = _stabricht;

        float radsymbolWieVolllaenge = 0;
        // When the roll direction's angle needs flipping to stay readable, the across direction is
        // turned 180° about Z and the centre is pulled in by one shaft thickness.
        if (Textlayoutmgr.RadialzeigerichtungZurLesbarkeitUmgekehrt(rollRicht.InklinationRadAufEbeneXY(Winkel.VernuenftigeNullerweiterung)).HasValue) {
            stabricht = stabricht.GedrehtUm(Raumachse.Z, double.Pi, true);
            radsymbolWieVolllaenge = rsm.Achsenstaerke;
        }
        // Centre = lower start + fold length along the roll direction + (radius minus that offset)
        // across it.
        var untererAngangUndRadsymbolMitte = rollsymbolUntererAngang.NaechsterInEinheitsrichtung(rollRicht, rsm.Klappbereichlaenge).NaechsterInEinheitsrichtung(stabricht, rsm.Radsymbolradius - radsymbolWieVolllaenge);
        ebene = new EbeneRef(rollRicht, stabricht, untererAngangUndRadsymbolMitte.Z, true);
        kreis2D = new Kreisbogen(rsm.Radsymbolradius, untererAngangUndRadsymbolMitte.ToPunkt(), 0d, 2 * double.Pi);
        // The point order is always reversed here, and callers reuse the flag for every further
        // loop in the same plane.
        const bool reihenfolgeUmkehrenFest = true;
        reihenfolgeUmkehren = reihenfolgeUmkehrenFest;
        var schleife1 = kreis2D.SegmenteImRaum(in ebene, in rollRicht, rsm.Radsymbolsegmentanzahl, database, reihenfolgeUmkehren);
        // The outer circle with a hole one rim thickness smaller forms a ring.
        return Modellersteller.ShellBasedSurfaceModelRepresentation(schleife1, oberflaeche, layerItems,
            (kreis2D.MitNeuemRadius(rsm.Radsymbolradius - rsm.Radsymbolstaerke).SegmenteImRaum(in ebene, in rollRicht, rsm.Radsymbolsegmentanzahl, database, reihenfolgeUmkehren), TruePremise.True)
            );
    }
    /// <summary>
    /// Builds one wall outline from arcs at 2, 2.25, 2.75 and 3 rim thicknesses inside the radius,
    /// each cut to the second quarter of the segments. The second surface is that outline turned
    /// 180° in the wheel plane about the centre.
    /// </summary>
    static internal (IfcGeometricRepresentationItem, IfcGeometricRepresentationItem) CreateWheelRingSurfaces(IfcBuilding building, IfcSurfaceStyle oberflaeche, in Vektor3D rollRicht, in Rollsymbolmasze rsm, ref List<IfcLayeredItem> layerItems, in EbeneRef ebene, in Kreisbogen radkreis2D, bool reihenfolgeUmkehren) {
        var database = building.Database;
        var zentrum3D = radkreis2D.Zentrum.ToPunkt3D(ebene.Plane.Offset);
        // With 40 segments this is 10, so each arc below keeps the run that starts at index 10 and
        // is 10 long.
        var schleifentiefe3Gr = rsm.Radsymbolsegmentanzahl / 4;
        var hinterspeichenwand = radkreis2D.MitNeuemRadius(rsm.Radsymbolradius - rsm.Radsymbolstaerke * 2)
            .SegmenteImRaum(in ebene, rollRicht, rsm.Radsymbolsegmentanzahl, database, reihenfolgeUmkehren);
        var scheinwerferInnenwand = hinterspeichenwand.GetRange(schleifentiefe3Gr, schleifentiefe3Gr, true);
        var scheinwerferAussenwand = radkreis2D.MitNeuemRadius(rsm.Radsymbolradius - rsm.Radsymbolstaerke * 2.25)
            .SegmenteImRaum(in ebene, rollRicht, rsm.Radsymbolsegmentanzahl, database, reihenfolgeUmkehren)
            .GetRange(schleifentiefe3Gr, schleifentiefe3Gr, true);
        // Reversed so the outline runs out along one arc and back along the next without crossing
        // itself.
        scheinwerferAussenwand.Reverse();
        var vordereSpeichenwand = radkreis2D.MitNeuemRadius(rsm.Radsymbolradius - rsm.Radsymbolstaerke * 2.75)
            .SegmenteImRaum(in ebene, rollRicht, rsm.Radsymbolsegmentanzahl, database, reihenfolgeUmkehren)
            .GetRange(schleifentiefe3Gr, schleifentiefe3Gr, true);
        var vorderAussenwand = radkreis2D.MitNeuemRadius(rsm.Radsymbolradius - rsm.Radsymbolstaerke * 3)
            .SegmenteImRaum(in ebene, rollRicht, rsm.Radsymbolsegmentanzahl, database, reihenfolgeUmkehren)
            .GetRange(schleifentiefe3Gr, schleifentiefe3Gr, true);

        // Start point taken past the inner arc's run; with 40 segments and a 10-point run this is
        // index 23.
        var mittelpunkt = hinterspeichenwand[schleifentiefe3Gr + scheinwerferInnenwand.Count + 3];
        var innenwand = new List<IfcCartesianPoint> { mittelpunkt, scheinwerferInnenwand.Last() };
        innenwand.AddRange(scheinwerferAussenwand);
        innenwand.AddRange(vordereSpeichenwand);
        innenwand.Add(vorderAussenwand.Last());
        var umriss = innenwand.ToArray();

        var innenUndAussenwand = Modellersteller.ShellBasedSurfaceModelRepresentation(umriss, oberflaeche, layerItems);
        {
            var schleifenvordenScheinwerfern = new List<IfcCartesianPoint>(umriss.Length);
            // A half turn in the plane about the wheel centre gives the opposite wall,
            // point-symmetric to the first.
            var schleife2RadsymbolGedreht = ebene.Plane.DrehungDarauf(double.Pi, true);
            foreach (var schleifeSegment in umriss) {
                schleifenvordenScheinwerfern.Add(schleifeSegment.ToPunkt3D().GedrehtUm(schleife2RadsymbolGedreht, zentrum3D).ToIfcCartesianPt(database));
            }
            var vorderwandRadsymbol = Modellersteller.ShellBasedSurfaceModelRepresentation(schleifenvordenScheinwerfern, oberflaeche, layerItems);
            return (innenUndAussenwand, vorderwandRadsymbol);
        }
    }
}
