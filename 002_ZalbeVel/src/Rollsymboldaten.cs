/*
 * Computes the geometry of a roll-direction arrow for a carpet inside a layout frame and draws it
 * into a Blockersteller as lines, blocks and texts. The first constructor derives the direction
 * vectors, the start and tip points and the scale factor Grafikfaktor. Because the arrow's inner
 * points depend on Grafikfaktor, they are recomputed whenever GrafikfaktorAnpassen changes it.
 * EinfuegenIn then reads that stored geometry to draw the crossbar, the ellipse with the name and
 * dimension texts, and the arrow lines and blocks. BlockenbestandSicherstellen copies any of the
 * named blocks that are missing into the document from a template, and Dispose releases the points
 * and vectors the record holds.
 */
namespace ZalbeVel;

using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using Melmeren;
using Microsoft.CodeAnalysis;
using SharedVDraw;

using MiviTro.Geometry;
using MiviTro.Professional.Constants;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using Index = Melmeren.Index;

internal partial record Rollsymboldaten : IDisposable
{
    /// <summary>
    /// Full roll-out vector from Anfang to Kopfspitze; its length is the carpet length that the
    /// derived distances below are measured against.
    /// </summary>
    public readonly MiviTro.Geometry.Vector Rolloutgerade;
    public readonly MiviTro.Geometry.Vector RollrichtungEV;
    public readonly MiviTro.Geometry.Vector QuerrollrichtEV;
    public readonly MiviTro.Geometry.Vector BeschriftungshoehenrichtEV;
    /// <summary>
    /// Direction the label text runs in, chosen so the text reads upright; it may point opposite to
    /// the roll direction.
    /// </summary>
    public readonly MiviTro.Geometry.Vector Beschriftungsgerade;
    public readonly double Rolloutgeradenwinkel;
    public readonly double Beschriftungswinkel;
    /// <summary>
    /// Backing field for LaengeVomAnfangBisPfeilursprung; only the Grafikfaktor setter writes it.
    /// </summary>
    private double lf;
    /// <summary>
    /// Backing field for Grafikfaktor.
    /// </summary>
    private double lg;

    public readonly gPoint Kopfspitze;
    public readonly gPoint PfeilkopfGrundseitenmitte;
    public readonly gPoint Pfeilschwanzmitte;
    public readonly gPoint Pfeilursprung;
    public readonly gPoint RadsTangentenpt;

    /// <summary>
    /// Point where the symbol axis crosses the carpet and where the arrow starts; every other point
    /// is placed relative to it.
    /// </summary>
    public readonly gPoint Anfang;
    /// <summary>
    /// True when the readable label direction is reversed against the roll direction; it chooses
    /// the label side block in EinfuegenIn.
    /// </summary>
    public readonly bool BeschriftungshoehenrichtUmgekehrt;

    /// <summary>
    /// Set only by the first constructor; when true, the scale factor is fitted to the free length
    /// and the ellipse moves toward the arrow head.
    /// </summary>
    internal readonly bool BeschriftungNachPlankopftVerschieben;

    /// <summary>
    /// Relation des Mittenabweichungsmaßes der Achse zur Teppichdicke.
    /// <para>Von 0,5 bis -0,5: Achse zur flachen Oberseite (im Transportlayout) bis zur tiefen Unterseite (im Transportlayout) hin.</para>
    /// </summary>
    [Range(GrenzAchsenMittenabweichungsanteilMin, GrenzAchsenMittenabweichungsanteilMax)]
    internal VorzeichensintervallStelle<float> AchsenMittenabweichungsanteil;

    #region ERMITTLUNG_KONSTANTEN
    [Ermittlung("Siehe VerschiebungsmaszZurGrenzfreiraumerstellung")]
    public const float FreiraumMaszentext_Rollsymbolachse = 0.75f;

    [Ermittlung("Siehe VerschiebungsmaszZurGrenzfreiraumerstellung")]
    public const float MaszentextmitteBisRollsymbolachse = 1.849138f;

    [Ermittlung("Siehe VerschiebungsmaszZurGrenzfreiraumerstellung")]
    public const float BlockSkalierfaktor = 2f;

    /// <summary>
    /// BlockenbestandSicherstellen reads these names as an ITuple in this order, and EinfuegenIn
    /// and ErstVerschPkt insert blocks by them.
    /// </summary>
    [Ermittlung("Quelle: BamVorlagedateiname")]
    public static readonly (string? Rollsymbol, string? RollsymbolBesch, string? RollsymbolGegenBesch, string? Ellipse, string? Origin, string? ZielIndikator) Blocknamen = ("X_MELMEREN_ARROW1", "X_MELMEREN_ROLL1", "X_MELMEREN_ROLL2", "X_MELMEREN_POS", "X_MELMEREN_ORIGIN", "XDIMGL");

    [Ermittlung("Quelle: RadsymbolGUZS")]
    internal const float Radsymbolmodellradius = 137.5f;
    [Ermittlung("Quelle: RadsymbolGUZS")]
    internal const float Radsymbollayoutradius = Rollsymboldaten.Radsymbolmodellradius / 50;
    [Ermittlung("Quelle: RadsymbolGUZS")]
    internal const float Radsymbollayoutdmsr = Rollsymboldaten.Radsymbollayoutradius * 2;

    public const float GrenzAchsenMittenabweichungsanteilMin = -0.5f;
    /// <summary>
    /// Negating the minimum makes the allowed range symmetric, -0.5 to 0.5.
    /// </summary>
    public const float GrenzAchsenMittenabweichungsanteilMax = GrenzAchsenMittenabweichungsanteilMin * -1;
    #endregion

    static Rollsymboldaten()
    {
        _ = '_'.Laenge;
        _ = '.'.Laenge;
    }

    public static class Ellipse
    {
        internal const float EllipsenblockSkalierfaktor = 3.5f;
        [Ermittlung("Quelle: Ellipse")]
        public const float Hauptachsenlaenge = EllipsenblockSkalierfaktor * /* ""XDIMGL"" Konstruktionskomponente */13.2f;
        [Ermittlung("Quelle: Ellipse")]
        public const float Nebenachsenlaenge = EllipsenblockSkalierfaktor * /* ""XDIMGL"" Konstruktionskomponente */2f;

        public const float FreiraumAnRollsymbolachse = 1;
        public const float NebenachsenBisRollsymbolachse = 8f;

        /// <summary>
        /// 3.5 * 6.6 = 23.1; ErstVerschPkt moves the ellipse back by this much along the roll
        /// direction.
        /// </summary>
        public const float HalbHauptachsenlaenge = EllipsenblockSkalierfaktor * /* ""XDIMGL"" Konstruktionskomponente */6.6f;
        /// <summary>
        /// 7 / 2 = 3.5.
        /// </summary>
        public const float HalbNebenachsenlaenge = Rollsymboldaten.Ellipse.Nebenachsenlaenge / 2;
        public const float FreiraumAlsTeppichlaengenanteil = 0.02f;

        internal const byte IdealeMaxTeppichbezZeichenanzahl = 9;
        /// <summary>
        /// Shrinks the name text once the name exceeds nine characters, so a long name still fits
        /// inside the ellipse.
        /// </summary>
        internal static float TeppichbezSkalierfaktor(string teppichbez)
        {
            string? teppichbezStr = teppichbez;

            int length = teppichbezStr.Length;
            // Names of up to nine characters keep full size (factor 1). Longer names scale by 9
            // divided by the name's CharLength at 0.65, and the result is capped at 1 so text
            // never grows.
            return length <= IdealeMaxTeppichbezZeichenanzahl ? 1 : Math.Min(IdealeMaxTeppichbezZeichenanzahl / teppichbezStr.CharLength(0.65f), /* Begrenzung nach oben */1);
        }
    }

    public static class Schriftgroesse
    {
        private const float MinRandabstand = 0.5f;

        /// <summary>
        /// Anteil an der Textzeichenhöhe, um welche die Unterstrichposition dem Grundlinienort nachfolgt.
        /// </summary>
        [Anwendungskontext("Komponententrenner")]
        internal const float AnteilGrundlinieZurUnterstrichposition = 0.15f;

        /// <summary>
        /// Text heights in layout units; callers multiply them by Grafikfaktor before converting to
        /// model units.
        /// </summary>
        public const float Bezeichnung = 5.1000004f;
        public const float Masze = 2.198276f;
        public const float Fehler = 10;
        public const float ProdplanBezeichnung = 2f;
    }

    /// <summary>
    /// Distance along the roll direction from Anfang to Pfeilursprung; it changes only as a side
    /// effect of setting Grafikfaktor.
    /// </summary>
    public double LaengeVomAnfangBisPfeilursprung
    {
        get => lf;
        private set => lf = value;
    }

    public double Grafikfaktor
    {
        get => lg;
        // Setting the factor also rescales the arrow-origin distance to 23 layout units times the
        // factor, so points built from it must be computed after any change.
        set
        {
            lg = value;
            LaengeVomAnfangBisPfeilursprung = Planlayout.LayoutmaszToModellmasz<double>(23.0 * Grafikfaktor, 50.0);
        }
    }

    /// <summary>
    /// Read fresh from Grafikfaktor on every access, so it always matches the current factor.
    /// </summary>
    public double Pfeilkopflaenge => Planlayout.LayoutmaszToModellmasz<double>(10.0 * Grafikfaktor, 50.0);

    /// <summary>
    /// Builds the full symbol for carpet t in the scaled frame. Kopfspitze does not depend on the
    /// scale factor, but the head base and arrow origin do, so those two are recomputed if
    /// GrafikfaktorAnpassen changes the factor.
    /// </summary>
    internal Rollsymboldaten(BamTeppich t, in OrientRechteck rahmenSkaliertZEinh, in Grafikfaktor<double> rahmensgrafik, double symbolMaxSkalierfaktor = 1, Faktor<double> grafikfaktorModifikationsbeiwert = default, bool beschriftungWirdNachPlankopftVerschoben = false)
    {
        // Imperial units are detected by the frame's unit factor and passed to the base-length
        // reduction below.
        bool isImperial = rahmensgrafik.Einheiten == Einheiten.FactorMmToIn;

        Rolloutgerade = ObnoRio_.Rolloutgerade(t, in rahmenSkaliertZEinh);
        
        RollrichtungEV = Rolloutgerade.Normalized();

        // -Vektoren für weitere Berechnungen
        QuerrollrichtEV = RollrichtungEV.PerpendikularXY(false);
        // The two perpendiculars point to opposite sides of the roll direction; one offsets the
        // axis, the other places the labels.
        BeschriftungshoehenrichtEV = RollrichtungEV.PerpendikularXY(true);

        Rolloutgeradenwinkel = Rolloutgerade.Angle2DDirection();

        // die Beschriftung wird immer lesbar von unten aus erstellt
        Vektor rolloutvektor = ObnoRio_.ToVektorXY(Rolloutgerade);
        // Returns a readable text direction and reports through the out flag whether it had to be
        // reversed.
        Beschriftungsgerade = ObnoRio_.ToVector(Textlayoutmgr.AnsatzQuadranteingangsvorschubInIInIV.LesbareRichtungEV(in rolloutvektor, out BeschriftungshoehenrichtUmgekehrt));
        // When the text is flipped, the label height direction is turned half a turn so labels
        // stay on the same side of the text baseline.
        if (BeschriftungshoehenrichtUmgekehrt)
            BeschriftungshoehenrichtEV.RotateBy(Math.PI);
        
        Beschriftungswinkel = Beschriftungsgerade.Angle2DDirection();

        // The start point moves across the roll direction by frame height times the negated axis
        // offset share. For example, a share of 0.5 and a height of 200 move it 100 units against
        // QuerrollrichtEV.
        Anfang = ObnoRio_.InsertionPt(t, in rahmenSkaliertZEinh, QuerrollrichtEV * Math.Abs(rahmenSkaliertZEinh.Hoehe) * (double)(-t.RollsymbolachsenMittenabweichungsanteil.Wert));
        Kopfspitze = Anfang + (gPoint)Rolloutgerade;
        // Setting the factor here also sets LaengeVomAnfangBisPfeilursprung, which the next two
        // lines need.
        Grafikfaktor = Rollsymbolmasze.Basislaengenreduktion(Rolloutgerade.Length, isImperial, symbolMaxSkalierfaktor).Produktwert;
        PfeilkopfGrundseitenmitte = Kopfspitze - RollrichtungEV * Pfeilkopflaenge;
        Pfeilursprung = Anfang + RollrichtungEV * LaengeVomAnfangBisPfeilursprung;

        BeschriftungNachPlankopftVerschieben = beschriftungWirdNachPlankopftVerschoben;
        // Returns true only when the factor actually changed; the dependent points are then
        // rebuilt with the new head length and origin distance.
        if (GrafikfaktorAnpassen(in rahmensgrafik, symbolMaxSkalierfaktor, grafikfaktorModifikationsbeiwert))
        {
            PfeilkopfGrundseitenmitte = Kopfspitze - RollrichtungEV * Pfeilkopflaenge;
            Pfeilursprung = Anfang + RollrichtungEV * LaengeVomAnfangBisPfeilursprung;
        }

        // Placed after the factor adjustment so the wheel-tangent point uses the final factor: 15
        // layout units times the factor from Anfang.
        RadsTangentenpt = Anfang + RollrichtungEV * Planlayout.LayoutmaszToModellmasz<double>(15.0 * Grafikfaktor, 50.0);

        // Pfeilschwanzmitte depends on both adjusted points, so it is computed last.
        Pfeilschwanzmitte = PfeilkopfGrundseitenmitte.MidpointTo(Pfeilursprung);

        // Kept for ApplyStabTextSymbol, which splits the crossbar by this share.
        AchsenMittenabweichungsanteil = t.RollsymbolachsenMittenabweichungsanteil;
    }

    /// <summary>
    /// Lighter variant for a carpet drawn along the negative X axis with the label along positive
    /// X. It sets only the directions, angles, factor, Anfang and RadsTangentenpt; QuerrollrichtEV,
    /// the arrow points and the axis share keep their default values.
    /// </summary>
    internal Rollsymboldaten(in Abmessungen<double> teppich, gPoint teppichUntenrecht, double untereTeppichkante_UntereMaszlinie, bool isImperial, double ersteAchsenstreckeAbEnde, double referenzskala = 1)
    {
        RollrichtungEV = ObnoRio_.ToVector(Vektor3D.CartesianX().Umgekehrt());
        Rolloutgerade = RollrichtungEV * teppich.Laenge;

        // -Vektoren für weitere Berechnungen
        // die Beschriftung wird immer lesbar von unten aus erstellt
        BeschriftungshoehenrichtEV = RollrichtungEV.PerpendikularXY(true);
        Rolloutgeradenwinkel = Rolloutgerade.Angle2DDirection();
        Beschriftungsgerade = ObnoRio_.ToVector(Vektor3D.CartesianX());
        Beschriftungswinkel = Beschriftungsgerade.Angle2DDirection();
        // Setting the factor also sets LaengeVomAnfangBisPfeilursprung through the property
        // setter.
        Grafikfaktor = Rollsymbolmasze.Basislaengenreduktion(Rolloutgerade.Length, isImperial, referenzskala).Produktwert;
        // Anfang lies half the distance between the lower carpet edge and the lower dimension
        // line, measured against the label height direction from the bottom-right corner.
        Anfang = teppichUntenrecht - BeschriftungshoehenrichtEV * untereTeppichkante_UntereMaszlinie * 0.5;
        // RadsTangentenpt is placed at the first axis distance from Anfang along the roll
        // direction.
        RadsTangentenpt = Anfang + RollrichtungEV * ersteAchsenstreckeAbEnde;
    }

    /// <summary>
    /// All arrow points lie on one line from Anfang along RollrichtungEV, so this equals the
    /// rollout length minus the head length minus the origin distance.
    /// </summary>
    public double Pfeilschwanzlaenge() => PfeilkopfGrundseitenmitte.Distance2D(Pfeilursprung);
    /// <summary>
    /// Example: with length 1000, origin distance 100 and head length 40, the tail is 860, so the
    /// ellipse centre is at 100 + 430 = 530.
    /// </summary>
    public double GesamtstreckeBisEllipsenmitte() => LaengeVomAnfangBisPfeilursprung + /* Ellipsen auf Höhe der Pfeilschwanzmitte */Pfeilschwanzlaenge() * 0.5;
    /// <summary>
    /// Continuing the example: 1000 - 530 - 40 = 430, which is exactly half the tail. A
    /// non-positive result makes GrafikfaktorAnpassen skip its fitting.
    /// </summary>
    public double AbstandZwischenEllipsenmitteUndPfeilkopfgrundseite() => Rolloutgerade.Length - GesamtstreckeBisEllipsenmitte() - Pfeilkopflaenge;

    #region IDisposable
    bool IsDisposed;

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // Guards against repeated calls; a second Dispose does nothing.
        if (IsDisposed)
            return;

        if (disposing)
        {
            // Dispose managed objects
            ((gPoint)Rolloutgerade)?.Dispose();
            ((gPoint)RollrichtungEV)?.Dispose();
            ((gPoint)QuerrollrichtEV)?.Dispose();
            ((gPoint)BeschriftungshoehenrichtEV)?.Dispose();
            ((gPoint)Beschriftungsgerade)?.Dispose();
            
            Anfang?.Dispose();
            Kopfspitze?.Dispose();
            PfeilkopfGrundseitenmitte?.Dispose();
            RadsTangentenpt?.Dispose();
            Pfeilursprung?.Dispose();
            Pfeilschwanzmitte?.Dispose();
        }

        IsDisposed = true;
    }
    #endregion

    #region Symbol_hier_einfuegen_()
    /// <summary>
    /// Draws the complete symbol in a fixed order: the crossbar, then the ellipse and texts, then
    /// the arrow lines and blocks. Only the index of the imported name text is returned, and the
    /// error part is always default.
    /// </summary>
    public (Nichts Fehler, Index importierterIndex) EinfuegenIn(Blockersteller bb, vdDocument doc, BamTeppich t, Teppichgrafikkonturstile styles, Teppichgrafiklayer layers, in EinheitenMLT units, in Grafikfaktor<double> faktor, in Matrix4x4 matrix4x4, in OrientRechteck rahmen, (Abmessungen<double> LaenudBeiFuerFaktor, double Grafikfaktor) teppichmaszenZEinh, bool teppichmaszenSchreiben = true)
    {
        // The out length from this call becomes the crossbar length that ApplyStabTextSymbol
        // scales and splits.
        ErstellungGrafikstabgruppensymbol_aus_Blocksetzkoords(doc, t, layers, faktor.Produktwert, bb, in matrix4x4, in rahmen, in teppichmaszenZEinh.LaenudBeiFuerFaktor, out double gesPfeilursprzGelSymbWertModelldiml);
        ApplyStabTextSymbol(styles, layers, in faktor, bb, this, gesPfeilursprzGelSymbWertModelldiml);
        // Returns the label angle for the side block and the collection index of the name text.
        var (temppWinkel, importierterIndex) = symboltest(t, styles, layers, in units, bb, this, teppichmaszenZEinh, teppichmaszenSchreiben);

        #region BLOECKE
        // Roll line from the start to the wheel-tangent point; the arrow line below runs from the
        // arrow origin to the tip, leaving the gap in which the ellipse sits.
        var rolllinie = bb.AddLine_NoBoundingBoxUpdate(layers.Rolloutplan, Anfang, RadsTangentenpt, VdConstLineWeight.LW_50);
        var pfeillinie = bb.AddLine_NoBoundingBoxUpdate(layers.Rolloutplan, Pfeilursprung, Kopfspitze, VdConstLineWeight.LW_50);
        rolllinie.PenColor = pfeillinie.PenColor = Bamlayerkenner.FarbeRollsymbol;

        // The arrow block sits at the tip, turned a quarter turn back from the roll direction and
        // scaled by twice the factor.
        bb.AddBlock(layers.Rolloutplan, Blocknamen.Rollsymbol, Kopfspitze, 2 * Grafikfaktor, Rolloutgeradenwinkel - Math.PI / 2);
        // The reversed flag chooses which of the two label-side blocks is used; it is turned by
        // the label angle plus a quarter turn.
        bb.AddBlock(layers.Rolloutplan, BeschriftungshoehenrichtUmgekehrt ? Blocknamen.RollsymbolBesch : Blocknamen.RollsymbolGegenBesch, RadsTangentenpt, 2 * Grafikfaktor, temppWinkel.Wert + Math.PI / 2);
        #endregion
        return (default, importierterIndex);
    }

    /// <summary>
    /// Fits the symbol between the ellipse and the arrow head when labels move toward the plan
    /// head, then applies the optional modifier. Because it sets Grafikfaktor, the origin distance
    /// changes as a side effect.
    /// </summary>
    private bool GrafikfaktorAnpassen(in Grafikfaktor<double> rahmensgrafik, double symbolMaxSkalierfaktor = 1, Faktor<double> grafikfaktorModifikationsbeiwert = default)
    {
        double prevGrafikfaktor = Grafikfaktor;
        if (BeschriftungNachPlankopftVerschieben)
        {
            // Free space is 2 percent of the rollout length times the ellipse block scale.
            double symbolhiTextPunkte = Ellipse.FreiraumAlsTeppichlaengenanteil * Rolloutgerade.Length * Ellipse.EllipsenblockSkalierfaktor;
            double ellipsenbreite = Planlayout.LayoutmaszToModellmasz<double>(Ellipse.Hauptachsenlaenge, 50.0) * rahmensgrafik;
            double tempfaktorsitE = Planlayout.LayoutmaszToModellmasz<double>(8, 50.0) * rahmensgrafik;
            // wenn mit der verringerten Länge das Symbol sonst zu groß wird, wird es skaliert
            double abstandEllipsePfeilkopf = AbstandZwischenEllipsenmitteUndPfeilkopfgrundseite();
            // Available distance divided by free space plus ellipse width plus the 8-unit offset,
            // capped at the current factor so fitting only shrinks. Example: 430 / 500 gives 0.86
            // when the factor is 1. A non-positive distance keeps the current factor.
            double tempgrafikfaktor = abstandEllipsePfeilkopf > 0 ? Math.Min(abstandEllipsePfeilkopf / (symbolhiTextPunkte + ellipsenbreite + tempfaktorsitE), Grafikfaktor) : Grafikfaktor;
            Grafikfaktor = tempgrafikfaktor * symbolMaxSkalierfaktor;
        }

        // The modifier is applied only when it is a valid multiplier, so a default value leaves
        // the factor unchanged.
        if (!Multiplikativ_.Ungueltig<double>((double)grafikfaktorModifikationsbeiwert))
            Grafikfaktor *= grafikfaktorModifikationsbeiwert;

        // ermittelt, ob eine Änderung stattgefunden hat.
        return Grafikfaktor != prevGrafikfaktor;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static vdLine ApplyStabTextSymbol(Teppichgrafikkonturstile styles, Teppichgrafiklayer layers, in Grafikfaktor<double> faktor, Blockersteller bb, Rollsymboldaten rollsymbol, double symbollaenge)
    {
        // The crossbar length is scaled by the frame scale before it is split.
        symbollaenge *= faktor.Skalierung;
        // The absolute offset of the axis from the bar centre comes from interpolating along the
        // bar with the signed axis share.
        var abstandskaufuernatur = /* erstellt die Montageachse */Zahlen_.Abs(Zahlen_.Lerp(0d, symbollaenge, new VorzeichensintervallStelle<double>(rollsymbol.AchsenMittenabweichungsanteil.Wert)));
        var beh = symbollaenge * .5;
        // Left and right always add up to the full length. Example: length 100 and offset 20 give
        // 70 and 30.
        var left = beh + abstandskaufuernatur;
        var right = beh - abstandskaufuernatur;
        double var1stMuck, var2ndMuck;
        // A negative share swaps the two parts, so the longer part lies on the other side of
        // Anfang.
        if (rollsymbol.AchsenMittenabweichungsanteil.Wert < 0)
        {
            var1stMuck = right;
            var2ndMuck = left;
        }
        else
        {
            var1stMuck = left;
            var2ndMuck = right;
        }
        // The bar crosses Anfang perpendicular to the roll direction, running from the first part
        // on the QuerrollrichtEV side to the second part on the opposite side.
        var nlinie = bb.AddLine_NoBoundingBoxUpdate(layers.Rolloutplan, rollsymbol.Anfang + rollsymbol.QuerrollrichtEV * var1stMuck, rollsymbol.Anfang - rollsymbol.QuerrollrichtEV * var2ndMuck, VdConstLineWeight.LW_100);

        nlinie.LineType = styles.LinientypErstesAuszurollendenStabs;
        // The line type is scaled to half the graphic factor.
        nlinie.LineTypeScale = .5 * faktor;
        nlinie.PenColor = Bamlayerkenner.FarbeRollsymbol;
        return nlinie;
    }

    /// <summary>
    /// Places the ellipse first because both texts use its anchor point; the dimension text is
    /// written only when requested.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static (Winkel<double> temppWinkel, Index importierterIndex) symboltest(BamTeppich t, Teppichgrafikkonturstile styles, Teppichgrafiklayer layers, in EinheitenMLT units, Blockersteller bb, Rollsymboldaten rollsymbol, (Abmessungen<double> LaenudBeiFuerFaktor, double Grafikfaktor) teppichmaszenZEinh, bool teppichmaszenSchreiben = true)
    {
        var Positionsblocktitelpergitter = ErstVerschPkt(layers, bb, rollsymbol);
        ErsteBeschriftung(t, styles, layers, bb, rollsymbol, Positionsblocktitelpergitter, out var importierterIndex);
        if (teppichmaszenSchreiben)
            SchreibeMaszteppich(styles, layers, in units, bb, rollsymbol, teppichmaszenZEinh, Positionsblocktitelpergitter);

        return (new Winkel<double>(rollsymbol.Beschriftungswinkel, false), importierterIndex);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static gPoint ErstVerschPkt(Teppichgrafiklayer layers, Blockersteller bb, Rollsymboldaten rollsymbol)
    {
        gPoint natursymboltextzeichnenbezvd;
        using Vector hVethor = rollsymbol.BeschriftungshoehenrichtEV * Planlayout.LayoutmaszToModellmasz<double>(8.0 * rollsymbol.Grafikfaktor, 50.0);
        if (rollsymbol.BeschriftungNachPlankopftVerschieben)
        {
            using Vector verschiebungRollrichtung = rollsymbol.RollrichtungEV * (Planlayout.LayoutmaszToModellmasz<double>(Ellipse.HalbHauptachsenlaenge * rollsymbol.Grafikfaktor, 50.0) + Ellipse.FreiraumAlsTeppichlaengenanteil * rollsymbol.Rolloutgerade.Length);
            using Vector verschiebung = hVethor + verschiebungRollrichtung;
            natursymboltextzeichnenbezvd = rollsymbol.PfeilkopfGrundseitenmitte - verschiebung;
        }
        else
        {
            // Otherwise the ellipse sits at the middle of the arrow tail.
            natursymboltextzeichnenbezvd = rollsymbol.Pfeilschwanzmitte - hVethor;
        }

        // The ellipse block is scaled by 3.5 times the factor and aligned with the label angle
        // plus a quarter turn; the returned point anchors both texts.
        bb.AddBlock(layers.Rolloutplan, Blocknamen.Ellipse, natursymboltextzeichnenbezvd, Ellipse.EllipsenblockSkalierfaktor * rollsymbol.Grafikfaktor, rollsymbol.Beschriftungswinkel + Math.PI / 2);
        return natursymboltextzeichnenbezvd;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static vdText ErsteBeschriftung(BamTeppich t, Teppichgrafikkonturstile styles, Teppichgrafiklayer layers, Blockersteller bb, Rollsymboldaten rollsymbol, gPoint ellipsenfeldEinfuegept_MitereOben, out Index index)
    {
        // The name height combines the base size, the factor and the long-name shrink from
        // TeppichbezSkalierfaktor.
        double texthoehe = Planlayout.LayoutmaszToModellmasz<double>(Schriftgroesse.Bezeichnung * rollsymbol.Grafikfaktor * Ellipse.TeppichbezSkalierfaktor(((ATeppichdaten)t).Bez), 50.0);
        // Raised 3.5 layout units times the factor from the anchor, then lowered by 0.15 of the
        // text height so the underline position, not the baseline, sits at that height.
        gPoint einfuegept = ellipsenfeldEinfuegept_MitereOben + rollsymbol.BeschriftungshoehenrichtEV * (Planlayout.LayoutmaszToModellmasz<double>(3.5 * rollsymbol.Grafikfaktor, 50.0) - Schriftgroesse.AnteilGrundlinieZurUnterstrichposition * texthoehe);
        // The collection size is counted before adding so the new text's index can be found.
        int anzahlVorher = bb.Sammlung.Count;
        vdText text = bb.AddText(layers.Rolloutplan, ((ATeppichdaten)t).Bez, einfuegept, texthoehe, rollsymbol.Beschriftungswinkel, styles.Textstil, VdConstHorJust.Middle, VdConstVerJust.Below);

        // nur wenn genau ein Element hinzugekommen ist, verweist der Index auf den Text
        index = bb.Sammlung.Count - anzahlVorher == 1 ? (Index)anzahlVorher : Index.DefaultUngueltig();
        text.PenColor = Bamlayerkenner.FarbeRollsymbol;

        // A carpet that cannot be produced gets an additional, larger error text at the same
        // insertion point.
        if (!t.Herstellbar)
            bb.AddText(layers.Rolloutplan, $"{((ATeppichdaten)t).Bez} {SprachenMgr.FEHLER}!",
                einfuegept, Planlayout.LayoutmaszToModellmasz<double>(Schriftgroesse.Fehler * rollsymbol.Grafikfaktor, 50.0), rollsymbol.Beschriftungswinkel, styles.Textstil, VdConstHorJust.Middle,
                VdConstVerJust.Below);

        return text;
    }

    /// <summary>
    /// Writes the carpet dimensions (8 + 1.849138) layout units times the factor from the ellipse
    /// anchor along the label height direction, in the smaller dimension font size.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static vdText SchreibeMaszteppich(Teppichgrafikkonturstile styles, Teppichgrafiklayer layers, in EinheitenMLT units, Blockersteller bb, Rollsymboldaten rollsymbol, (Abmessungen<double> teppich, double Grafikfaktor) teppichmaszenZEinh,
        gPoint ellipsenfeldEinfuegept_MitereOben) =>
        bb.AddText(layers.Rolloutplan,
            Teppichdaten.Maszentext("", teppichmaszenZEinh.teppich, " ~", teppichmaszenZEinh.Grafikfaktor, units),
            ellipsenfeldEinfuegept_MitereOben + rollsymbol.BeschriftungshoehenrichtEV * Planlayout.LayoutmaszToModellmasz<double>((Rollsymboldaten.MaszentextmitteBisRollsymbolachse + Ellipse.NebenachsenBisRollsymbolachse) * rollsymbol.Grafikfaktor, 50.0),
            Planlayout.LayoutmaszToModellmasz<double>(Rollsymboldaten.Schriftgroesse.Masze * rollsymbol.Grafikfaktor, 50.0), rollsymbol.Beschriftungswinkel, styles.Textstil, VdConstHorJust.Middle, VdConstVerJust.Below);
    #endregion

    /// <summary>
    /// Makes sure every block named in Blocknamen exists in doc by cloning any missing ones from
    /// the template file. Problems are reported in a message box instead of being thrown.
    /// </summary>
    public static void BlockenbestandSicherstellen(vdDocument doc)
    {
        try
        {
            ITuple blocknamen = Blocknamen;
            // Loaded lazily at most once; after the assignment HasValue is true even if the read
            // returned null, so a failed read is not retried.
            Optional<vdDocument> vorlage = default;
            for (int i = 0; i < blocknamen.Length; i++)
            {
                string? blockname = blocknamen[i] as string;
                if (UnsafeAccess.FindName_(doc.Blocks, blockname) is not null)
                    continue;

                if (!vorlage.HasValue)
                    vorlage = VdDocumentExts.Dateilesen(VdDocumentExts.BamVorlagedateipfad, Compilerdienste.StringOf(nameof(BlockenbestandSicherstellen)), true);

                // Without a template, the remaining missing blocks are skipped silently.
                if (vorlage.Value is null)
                    continue;

                vdBlock? block = UnsafeAccess.FindName_(vorlage.Value.Blocks, blockname);
                if (block is not null)
                    doc.Blocks.Add(block.Clone(doc));
                else
                    MsgBox.InformError(SprachenMgr.FehlenderBlock(blockname, "..."), Compilerdienste.StringOf(nameof(BlockenbestandSicherstellen)));
            }
        }
        catch (Exception ex)
        {
            // An exception ends the loop, so any later names are not checked.
            MsgBox.InformError(ex, Compilerdienste.StringOf(nameof(BlockenbestandSicherstellen)));
        }
    }

    /// <summary>
    /// Bounds are -0.5 and 0.5, matching the Range attribute on AchsenMittenabweichungsanteil.
    /// </summary>
    public static Grenzwerte<float> GrenzAchsenMittenabweichungsanteil => new(GrenzAchsenMittenabweichungsanteilMin, GrenzAchsenMittenabweichungsanteilMax);
}
