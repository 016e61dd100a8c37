/*
 * Shows the machine files (TEC or PXML) found under a chosen folder, reads the selected file into
 * a carpet model and draws it as SVG in a picture box. Selecting a file reads either its source
 * path or, in combined mode, its converted path. RenderCarpet then clears the shared static
 * layers, draws bars, bands, roll symbols and labels, and Redraw rasterizes svgDoc into MemBitmap.
 * The Paint handler draws that bitmap at the offset set by SvgfeldZoomen. The combine button hands
 * processing to REDteppicheMgr and then switches to combined mode. RenderCarpet depends on the
 * static layers that SvgobjekteNeuInitialisieren creates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Numerics;
using System.Windows.Forms;

using Melmeren;
using Microsoft.CodeAnalysis;
using Microsoft.Win32;

using Svg;
using Svg.Document_Structure;
using Svg.Pathing;

using SvgSharedExtensions;

using static Melmeren.MsgBox;
using static Melmeren.WinExplorer;

namespace BamRED;

public partial class Redform : Form
{
    public bool SetzeDunkelmodus;

    /// <summary>
    /// Turns on the band number labels in BandstellenBeschriften; it is readonly and the
    /// constructor does not set it, so it keeps the default false.
    /// </summary>
    private readonly bool renderBandNr;

    private readonly bool renderBandX;

    private readonly bool renderOffset;

    /// <summary>
    /// AddXText returns at once when this is false, so no start or end coordinates are drawn.
    /// </summary>
    private readonly bool renderXvals = true;

    /// <summary>
    /// Holds the last rasterized SVG. It is set to null when rendering throws, and the Paint
    /// handler then draws nothing.
    /// </summary>
    private Image MemBitmap;

    /// <summary>
    /// Layer for bars, bands and the extra roll lines. It is static so that the static
    /// RenderRollSymb and RenderTeppichbaender can draw into it.
    /// </summary>
    public static SvgRenderRect WView;

    /// <summary>
    /// Layer for all text labels. It is added after WView, so its labels paint over the bars.
    /// </summary>
    public static SvgRenderRect TextMask;

    /// <summary>
    /// Layer for the roll symbols loaded from embedded XML. It is the last child of svgDoc, so it
    /// paints on top.
    /// </summary>
    public static SvgRenderRect RollMask;

    /// <summary>
    /// Document size taken when the SVG objects are built. It serves as the view box and as the
    /// base that SvgfeldZoomen scales from.
    /// </summary>
    public static (SvgUnit, SvgUnit) SvgfeldZoombasisabmessungen;

    public static SvgDocument svgDoc;

    /// <summary>
    /// Top-left point where the Paint handler draws MemBitmap, so that the zoomed image sits
    /// centred in the picture box.
    /// </summary>
    private Point AktuellesSvgBildoffset = new(0, 0);

    /// <summary>
    /// A single reused instance that ReadXMLorTEC fills each time a list entry is selected.
    /// </summary>
    public REDteppichenzug ActiveCarpet = new();

    /// <summary>
    /// The carpet last passed to RenderCarpet. The settings dialog and resizing render it again, so
    /// the view survives those actions.
    /// </summary>
    public REDteppichenzug RenderedCarpet = new();

    /// <summary>
    /// Flips on every DrawItem call to alternate the item background between white and yellow.
    /// </summary>
    private bool wh = true;

    readonly EinmaligerSetter<(Rectangle, Rectangle, Point, Point)> Anfangslayoutdaten;

    public Redform(bool isImDunkelmodus = false)
    {
        InitializeComponent();

        WinformSprachenmgr.Uebersetzen(this);

        WinformSteuerelementeMgr.GgfAutoSkaliereToolstrips(this, Tstrip);

        // Offers every machine file format and preselects Pxml, so Maschinendateityp always finds
        // a value to cast.
        tsComboMaschinendateityp.AddRange(Enum_.GetValues<Maschinendateiformat>());
        tsComboMaschinendateityp.SelectedItem = Maschinendateiformat.Pxml;

        // Stores the gap between the splitter's right edge and the nearer arrow box, which
        // ResizeEnd keeps. With the designer layout, the arrows sit at Left 710 and the splitter
        // ends at 9 + 696 = 705, giving 5.
        UrsprungshorizontalabstandZwischenSplitcontainerUndRollpfeile = Math.Min(pboxRolloutpfeil_vonObenNachUnten.Left, pboxRolluppfeil_vonUntenNachOben.Left) - splitcontainer.Right;
        // Stores the gap between the splitter bottom and the status strip. With the designer
        // layout this is 561 − (39 + 499) = 23.
        UrsprungsvertikalabstandZwischenSplitcontainerUndStatusstrip = statusStrip1.Top - splitcontainer.Bottom;

        Text = Program.EigenAssemblydaten.Stempel();

        // In dark mode, both mode button images get their pixels below the 0.3 threshold
        // recoloured to white.
        if (isImDunkelmodus)
        {
            RechtsoffenIntervall01stelle<float> darkModeMin = new(0.3f);
            Color ersatzfarbe = Color.White;

            RedMode.Image = GrafikMgr.UmgefaerbtUnterSchwellenwert(RedMode.Image, darkModeMin, ref ersatzfarbe);
            OrignalMode.Image = GrafikMgr.UmgefaerbtUnterSchwellenwert(OrignalMode.Image, darkModeMin, ref ersatzfarbe);
        }
    }

    /// <summary>
    /// Init-only, so these gaps stay fixed at their constructor values for the life of the form.
    /// </summary>
    private int UrsprungshorizontalabstandZwischenSplitcontainerUndRollpfeile
    {
        get;
        init;
    }

    private int UrsprungsvertikalabstandZwischenSplitcontainerUndStatusstrip
    {
        get;
        init;
    }

    private Maschinendateiformat Maschinendateityp()
    {
        return (Maschinendateiformat)tsComboMaschinendateityp.SelectedItem;
    }

    /// <summary>
    /// Builds the SVG objects on first use; later calls only empty WView, so the frame, text and
    /// roll layers keep their content. It then resets the view box to the base size and zooms to
    /// the picture box.
    /// </summary>
    public void InitSvg()
    {
        if (svgDoc == null)
        {
            SvgobjekteNeuInitialisieren();
        }
        else
        {
            WView.Children.Clear();
        }

        svgDoc.ViewBox = new SvgViewBox(0, 0, (float)SvgfeldZoombasisabmessungen.Item1, (float)SvgfeldZoombasisabmessungen.Item2);

        SvgfeldZoomen();
    }

    /// <summary>
    /// Returns a layer the size of the given document. The layer holds a group with ID "SKIP"
    /// containing a closed green rectangle path along its full width and height.
    /// </summary>
    public SvgRenderRect CreateFrameDoc(SvgDocument clthis)
    {
        SvgRenderRect retdoc = new();

        retdoc.CopySizes(clthis);
        retdoc.Activate();

        SvgGroup groupf = new()
        {
            ID = "SKIP"
        };
        retdoc.Children.Add(groupf);

        SvgPath path = new()
        {
            PathData = new SvgPathSegmentList()
        };
        // The four corners come from retdoc's size, which is why CopySizes must run first.
        path.Reset(0, new Vector2(0, 0), new Vector2((float)retdoc.Width, 0), new Vector2((float)retdoc.Width, (float)retdoc.Height),
            new Vector2(0, (float)retdoc.Height));

        _ = retdoc.SetColors(Color.Blue, listboxMaschinendateien.BackColor, width: -1);

        retdoc.strokewidth = 10;
        retdoc.InitandActivate(1, 1, 0, pboxSvgfeld.Height, "Arial", 3);

        path.Close();
        _ = path.Applyprops();
        path.Stroke = new SvgColourServer(Color.Green);
        path.StrokeWidth = 2;
        groupf.Children.Add(path);

        return retdoc;
    }

    /// <summary>
    /// Replaces all four static layers and the document, binding each layer to pboxSvgfeld. Every
    /// earlier drawing is discarded, so callers must render again afterwards.
    /// </summary>
    public void SvgobjekteNeuInitialisieren()
    {
        WView = new SvgRenderRect(pboxSvgfeld);
        TextMask = new SvgRenderRect(pboxSvgfeld);
        RollMask = new SvgRenderRect(pboxSvgfeld);
        svgDoc = new SvgDocument();

        SvgRenderRect frameSvg = CreateFrameDoc(WView);
        frameSvg.ShapeRendering = SvgShapeRendering.GeometricPrecision;
        WView.ShapeRendering = SvgShapeRendering.GeometricPrecision;
        RollMask.ShapeRendering = SvgShapeRendering.Auto;
        // Child order sets the painting order: frame, then bars, then text, then roll symbols on
        // top.
        svgDoc.Children.Add(frameSvg);
        svgDoc.Children.Add(WView);
        svgDoc.Children.Add(TextMask);
        svgDoc.Children.Add(RollMask);
        svgDoc.CopySizes(WView);

        // Captured after CopySizes, so the zoom base equals WView's initial size.
        SvgfeldZoombasisabmessungen = (svgDoc.Width, svgDoc.Height);
    }

    /// <summary>
    /// When Draw throws, the error is reported and Refresh is skipped. The next Paint then finds
    /// MemBitmap null and draws nothing.
    /// </summary>
    private void Redraw()
    {
        try
        {
            MemBitmap = svgDoc.Draw();
        }
        catch (Exception ex)
        {
            MemBitmap = null;
            MsgBox.GgfMelden(ex, Compilerdienste.StringOf(nameof(Redraw)));
            return;
        }

        pboxSvgfeld.Refresh();
    }

    /// <summary>
    /// Picks the smaller of the two axis ratios so the whole image fits while keeping its aspect
    /// ratio, then centres it. For a 463×499 box and a 400×200 base, the scale is min(1.1575,
    /// 2.495) = 1.1575 and the image is 463×231.5. The offset is (231 − 231.5 → 0, 249 − 115.75 →
    /// 133), and the document becomes 463×231.
    /// </summary>
    private void SvgfeldZoomen()
    {
        double maxScale = Math.Min(pboxSvgfeld.Width / (float)SvgfeldZoombasisabmessungen.Item1, pboxSvgfeld.Height / (float)SvgfeldZoombasisabmessungen.Item2);
        (double, double) zoombasisAbmessDoubles = SvgfeldZoombasisabmessungen.AsDouble();
        (double, double) skaliertMaxSvgbildMasse = Itemsgruppen.Faktorisiert(zoombasisAbmessDoubles, maxScale);
        AktuellesSvgBildoffset = new Point((int)(pboxSvgfeld.Width / 2 - skaliertMaxSvgbildMasse.Item1 / 2.0),
            (int)(pboxSvgfeld.Height / 2 - skaliertMaxSvgbildMasse.Item2 / 2.0));
        (int, int) neueWViewSize = skaliertMaxSvgbildMasse.OfType<double, int>();
        (svgDoc.Width, svgDoc.Height) = ((float, float))neueWViewSize;
    }

    /// <summary>
    /// Draws the top and bottom roll symbols at the centre of the given rectangle and fills in
    /// their texts. The children loaded from the resources get IDs built from '+' and Postx, which
    /// the FindChildById lookups below rely on.
    /// </summary>
    private static void RenderRollSymb(string Postx, string infostr, in Rechteck grenzrahmen,
        bool drawdiagonal)
    {
        // The child count before this symbol is added. The info box is later inserted at this
        // index, so it paints beneath the symbol's own children.
        int retainStart = RollMask.Children.Count;

        PointF neueTopMitte = new((float)grenzrahmen.MitteX(), (float)grenzrahmen.Ymax);
        PointF neueBottomMitte = new((float)grenzrahmen.MitteX(), (float)grenzrahmen.Ymin);

        RollMask.Xform(ref neueTopMitte);
        RollMask.Xform(ref neueBottomMitte);

        // The screen distance between the two points, divided by −203, sets the symbol scale,
        // capped at 1. A span of −101.5 gives 0.5; a span of −406 gives 2, which is capped to 1.
        // Symbols therefore shrink on short carpets and never grow.
        float skala = Math.Min(1, (neueTopMitte.Y - neueBottomMitte.Y) / -203);
        ReadOnlySpan<char> symb = @$"{'+'}{Postx}";

        RollMask.AddChildren(Program.Assembly.GetManifestResourceStream("BamRED.Resources.roll1.xml")!, neueTopMitte.Tuple(), ref skala, symb);
        RollMask.AddChildren(Program.Assembly.GetManifestResourceStream("BamRED.Resources.roll2.xml")!, neueBottomMitte.Tuple(), ref skala, symb);

        // Finds the bar that RenderTeppichstaebe tagged through LastbarKennung with the same
        // number, and marks it red and dashed.
        if (WView.FindChildById(['+'], Postx, "lastbar") is SvgLine lastbar)
        {
            lastbar.SetStroke(Color.FromArgb(255, 0, 63));
            lastbar.StrokeDashArray = [(SvgUnit)15.8f, (SvgUnit)7.9f];
        }

        // Hides the symbol's own segment and draws a replacement in WView with the same stroke.
        // The replacement runs from 84 scaled units below the top point down to the bottom point.
        if (RollMask.FindChildById(['+'], Postx, "segment2") is SvgLine lasts)
        {
            lasts.Visibility = "hidden";
            PointF lastsEnd = new(neueTopMitte.X, neueTopMitte.Y + (84f * skala));
            WView.Line(lastsEnd, neueBottomMitte, false).Stroke = lasts.Stroke;
        }

        if (RollMask.FindChildById(['+'], Postx, "POStxt") is SvgText postxt)
        {
            postxt.Text = Postx;
        }

        if (RollMask.FindChildById(['+'], Postx, "Itxt") is SvgText infoText)
        {
            infoText.Text = infostr;
            // The white box is created as the last child and then moved back to retainStart, so
            // the info text stays readable above it.
            SvgPath infoBox = RollMask.TextBox(infoText);
            infoBox.SetFill(Color.White);
            infoBox.SetStroke(Color.Empty);
            _ = RollMask.Children.Remove(infoBox);
            RollMask.Children.Insert(retainStart, infoBox);
        }
    }

    /// <summary>
    /// Labels a bar's start X and end X, which are X plus dx and X plus Laengenpuffer plus dx. In
    /// imperial mode the values are divided by 304.8, converting millimetres to feet. PXML places
    /// the start label left-aligned and the end label right-aligned; other formats mirror this.
    /// </summary>
    private void AddXText(float dx, Stab3D s, PointF sp, PointF ep, bool Ispxml, bool isimperial = false)
    {
        if (!renderXvals)
        {
            return;
        }

        float fscale = 0.6f;

        string startx = isimperial ? LaengeIn2Einheiten.ImperialLaengenwert(((s.Axis.P0.X + dx) / 304.8, true), 3).OhneBasisBruchzahl().ToImperialLaengenFormat() : (s.Axis.P0.X + dx).ToString();

        string endx = isimperial ? LaengeIn2Einheiten.ImperialLaengenwert(((s.Axis.P0.X + s.Laengenpuffer + dx) / 304.8, true), 3).OhneBasisBruchzahl().ToImperialLaengenFormat() : (s.Axis.P0.X + s.Laengenpuffer + dx).ToString();

        Color tcol = pboxSvgfeld.ForeColor;
        _ = TextMask.TextV2(startx, ref tcol, sp, Ispxml ? eHorAlign.Left : eHorAlign.Right, eVerAlign.Top, sizemul: fscale);
        // The colour is passed by reference, so it is reset to make the second label start from
        // the foreground colour again.
        tcol = pboxSvgfeld.ForeColor;
        _ = TextMask.TextV2(endx, ref tcol, ep, Ispxml ? eHorAlign.Right : eHorAlign.Left, eVerAlign.Top, sizemul: fscale);
    }

    private void RenderCarpet(REDteppichenzug acp)
    {

        #region Lokale Funktionen

        // Draws one roll symbol per component carpet. Each component's source file is read into a
        // throwaway carpet only to build the info text, and the symbol is placed in that
        // component's bounding rectangle.
        void ZeichneKomponentteppicheRollsymbol(REDteppichenzug bf, bool isimperial, Skalierfaktor<double> skala, float dx,
            bool drawdiagonal)
        {
            REDteppichenzug decoy = new();
            foreach (REDkomponentteppich sk in bf.Komponentteppiche)
            {

                REDteppichenzug Zcp = sk.QuellmaschinensdateiLesen(decoy);

                RenderRollSymb(sk.LfdNr.ToString(), Rolleninfotext(Zcp, isimperial),
                    sk.Grenzrahmen(dx, skala), drawdiagonal);
            }
        }

        // Labels every band position the machine supports. The X value starts at Bandlage0 and
        // grows by Bandabstand per position. For PXML, the roll support basket diameter is drawn
        // one font height higher, with band indices shifted by retainBandcount. With
        // retainBandcount 1 and three bands, positions 1 to 3 show bands 0 to 2 and position 0
        // shows none.
        void BandstellenBeschriften(REDteppichenzug bs, bool isimperial, float toptextgap, float xscale, BinaryNumSys anfangsbandstelle)
        {
            Color tcol = pboxSvgfeld.ForeColor;
            int xval = BamMaschinendaten.Bandlage0;
            int anzParkBaender = REDteppicheMgr.Maschinendatenreferenz.MaxBandanzahl;
            int retainBandcount = Enum_.Integralwert(anfangsbandstelle);
            for (int i = 0; i < anzParkBaender; i++)
            {
                float curx = bs.Bandstellenentfernung(new ZahlensinnLinksNachRechts<Melmeren.Index>((Melmeren.Index)i)) * xscale;
                float cury = (float)WView.Height - toptextgap;
                if (renderBandNr)
                {
                    _ = TextMask.TextV2((i + 1).ToString(), ref tcol, new PointF(curx, cury));
                }
                if (renderBandX)
                {
                    _ = TextMask.TextV2(xval.ToString(), ref tcol, new PointF(curx, cury));
                }
                xval += BamTeppich.Bandabstand;

                if (i < bs.Baender.Count + retainBandcount && bs.Ispxml && i >= retainBandcount)
                {
                    BandPXML band = bs.Baender[i - retainBandcount];
                    cury -= TextMask.FontSize() + 0;
                    string rekorb = isimperial
                        ? LaengeIn2Einheiten.ImperialLaengenwert((((Bandstelledaten)band).RollenstuetzkorbDmsr / 304.8, true), 3).OhneBasisBruchzahl().ToImperialLaengenFormat()
                        : ((Bandstelledaten)band).RollenstuetzkorbDmsr.ToString();
                    _ = TextMask.TextV2(rekorb, ref tcol,
                        new PointF(curx, cury), sizemul: 0.5f);
                }
            }
        }

        #endregion

        // A registry value of 1 selects imperial units; any other value selects metric.
        bool isimpMaschinendatenreferenz = Program.Registrynode.EintragswertParsen<int>("IsImperial", false) == 1;

        // The frame layer is not cleared, so it stays across renders.
        WView.Children.Clear();
        TextMask.Children.Clear();
        RollMask.Children.Clear();

        RenderedCarpet = acp;

        float actualzsihigsal = 2;
        // Reserves height for the text row: 2 + 1.5 × the font size.
        double fonth = actualzsihigsal + ((TextMask.FontSize() * 1.5f) + 0f);

        // Length never goes below 10000, so short carpets are not stretched. A carpet of length
        // 4000 is scaled as if it were 10000.
        double carpetLength = Math.Max(acp.Laenge + 0, 10000);
        // X maps the machine reference length to the view width. Y maps carpetLength to the height
        // left after the text reserve.
        Skalierfaktor<double> skalMaxMaschinendatenlnge = new(WView.Width.Value / REDteppicheMgr.Maschinendatenreferenz.Laenge, ((float)WView.Height - fonth) / carpetLength);

        // A negative Y scale means the view is shorter than the text reserve. The method returns
        // before Redraw, so the bitmap already painted stays.
        if (skalMaxMaschinendatenlnge.Y < 0)
        {
            return;
        }
        WView.Activate();
        if (acp.Staebe.Count == 0)
        {
            stlab.Text = "";
        }
        else
        {
            stlab.Text = Statuszeilentext(acp, isimpMaschinendatenreferenz);
        }

        float produktionsanfangskoord = acp.MaschinenProduktionslaengskoord();

        WView.SetStrokeClr(Color.Blue); WView.SetStrokeWidth(1);
        // Two points per bar, start and end. For a carpet without components, these are turned
        // into the bounding rectangle for its single roll symbol.
        Span<Punkt> stabknoten = stackalloc Punkt[acp.Staebe.Count * 2];
        RenderTeppichstaebe(acp, isimpMaschinendatenreferenz, skalMaxMaschinendatenlnge, produktionsanfangskoord, ref stabknoten);

        WView.SetStrokeClr(Color.LightGray); WView.SetStrokeWidth(2);
        // Bands are drawn after the bars, in light gray at width 2. The returned first band
        // position is used again for the labels.
        RenderTeppichbaender(acp, carpetLength, skalMaxMaschinendatenlnge, out var anfangsbandstelle);

        if (renderOffset)
        {
            // Draws a vertical green line at the production coordinate and writes the band offset
            // beside it, rotated −90°. Only the offset that matches the file format is shown.
            double csayint = acp.VonlinksgemesseneEntfernungNormalisiert(acp.MaschinenProduktionslaengskoord()) * skalMaxMaschinendatenlnge.X;
            SvgLine csay = WView.Line(csayint, 0 * skalMaxMaschinendatenlnge.Y, csayint, carpetLength * skalMaxMaschinendatenlnge.Y);
            csay.SetStroke(Color.Green);
            csay.StrokeWidth = 1;

            TextMask.Activate();
            float texts = 2;
            float bandoffset = acp.Ispxml ? acp.Bandoffset0PXML : acp.Bandoffset0TEC;
            Color offsetcol = pboxSvgfeld.ForeColor;
            _ = TextMask.TextV2(bandoffset.ToString(), ref offsetcol, new PointF((float)csayint, texts), eHorAlign.Left, eVerAlign.Top, sizemul: 0.6f, rotation_deg: -90);
            WView.Activate();
        }

        bool isLinearSkipInteger = false;

        _ = WView.SetColors(Color.Blue, Color.Wheat, width: 1);
        // A carpet without components but with bars gets a single roll symbol over all bar
        // endpoints. Composite carpets get one per component in the next call.
        if (acp.Komponentteppiche.Count == 0 && acp.Staebe.Count > 0)
        {
            RenderRollSymb(acp.LfdnrMitLagenbezeichnung, Rolleninfotext(acp, isimpMaschinendatenreferenz), new Rechteck(stabknoten), isLinearSkipInteger);
        }

        ZeichneKomponentteppicheRollsymbol(acp, isimpMaschinendatenreferenz, skalMaxMaschinendatenlnge, produktionsanfangskoord, isLinearSkipInteger);

        TextMask.Activate();
        // Labels go on TextMask, which is activated just before. Redraw comes last, so the bitmap
        // includes every layer.
        BandstellenBeschriften(acp, isimpMaschinendatenreferenz, actualzsihigsal, (float)skalMaxMaschinendatenlnge.X, anfangsbandstelle);
        Redraw();
    }


    /// <summary>
    /// The mode buttons also call this directly with null arguments to re-read the current
    /// selection.
    /// </summary>
    private void listboxMaschinendateien_SelectedIndexChanged(object? sender, EventArgs? e)
    {
        Maschinenateibezeichnung SelectedCarpFile()
        {
            int li = listboxMaschinendateien.SelectedIndex;
            return li == -1 ? null : (Maschinenateibezeichnung)listboxMaschinendateien.Items[li];
        }

        Maschinenateibezeichnung maschinenteppichdatei = SelectedCarpFile();
        if (maschinenteppichdatei == null)
        {
            return;
        }

        string datei = maschinenteppichdatei.Quellpfad;

        // Umgerechnete RED Dateipfade vorhanden?
        if (RedMode.Checked)
        {
            // The status output is discarded; only the converted path is used.
            datei = maschinenteppichdatei.IOstatuspfad(out _);
        }
        // If reading fails, nothing is drawn again and the previous picture stays.
        if (!ActiveCarpet.ReadXMLorTEC(datei))
        {
            return;
        }

        RenderCarpet(ActiveCarpet);
    }

    private void combine_Click(object? sender, EventArgs? e)
    {
        if (REDteppicheMgr.Teppichdateien == null)
        {
            return;
        }
        // Hinweis - REDpfad wurde in initialisieren auf den Pfad der Quellpfad und den Kennung "-RED" voreingestellt
        // Hier wird nun geprüft, ob dieser Pfad schon von einer RED-Datei gesetzt wurde
        // Daraus kann man schließen, ob schon mal eine RED-Datei erstellt worden sind
        foreach (Maschinenateibezeichnung maschinendatei in REDteppicheMgr.Teppichdateien)
        {
            // 2024-08-27 Wenn schon ein Dateiname gesetze ist, sind wir schon fertig
            if (!string.IsNullOrEmpty(maschinendatei.REDpfad))
            {
                return;
            }
        }

        // Wenn keine Maschinendateien-Liste befüllt, kann hier nichts ge-RED-et werden
        if (listboxMaschinendateien.Items.Count == 0)
        {
            Inform(BamSprache.Uebersetzung(1710, "Wählen Sie zuerst das Verzeichnis der Maschinendateien!"), BamSprache.Uebersetzung(999, "Ordner auswählen"));
            return;
        }

        // The wait cursor covers the whole run of ProzessFiles and is restored afterwards.
        Cursor.Current = Cursors.WaitCursor;

        // Schalter, ob die Bandlagen verschiebbar sind.
        REDteppicheMgr.SetBandIsMoveable(OffsetEnabled());

        // The maximum carpet dimensions from the settings dialog limit the processing.
        bool verarbeitet = REDteppicheMgr.ProzessFiles(Settingsdlg.ZulMaxTeppichmaszen());
        Cursor.Current = Cursors.Default;

        if (verarbeitet)
        {
            // After success, the list is rebuilt from the manager's files and combined mode is
            // switched on, which reads and draws the converted file of the selection.
            SyncLBItems();

            RedMode_Click(null, null);
        }
    }

    /// <summary>
    /// Keeps the previous selection if it is still in range. If the old index was 5 and there are
    /// now 3 items, index 2 is selected. Setting SelectedIndex raises SelectedIndexChanged, which
    /// renders the file.
    /// </summary>
    private void SyncLBItems()
    {
        int lastIndex = listboxMaschinendateien.SelectedIndex;
        listboxMaschinendateien.Items.Clear();
        // 2024-09-04 Abrollrichtung beachten Anstatt MaschinendateienPfade verwenden wir hier die REDmgr Teppichdateienpfade
        foreach (Maschinenateibezeichnung maschinendatei in REDteppicheMgr.Teppichdateien)
        {
            _ = listboxMaschinendateien.Items.Add(maschinendatei);
        }

        // Die Auswahl noch im Spektrum? Wenn nicht: den letzten Eintrag aktivieren
        listboxMaschinendateien.SelectedIndex = listboxMaschinendateien.Items.Count - 1 < lastIndex
            ? listboxMaschinendateien.Items.Count - 1
            : lastIndex;
    }

    /// <summary>
    /// Initializes REDteppicheMgr with the directory before filling the list from its file list.
    /// Selecting index 0 at the end raises SelectedIndexChanged and renders the first file.
    /// </summary>
    private void MaschinendateienlisteUpdaten(Verzeichnisstruktur<Maschinenateibezeichnung> neueMaschinendateipfade, bool vorhandeneEintraegeLoschen = true)
    {
        if (neueMaschinendateipfade == null || neueMaschinendateipfade.Verzeichnispfad.IsNullOrEmpty())
        {
            return;
        }

        REDteppicheMgr.Initialisieren(neueMaschinendateipfade);

        if (vorhandeneEintraegeLoschen)
        {
            listboxMaschinendateien.Items.Clear();
        }

        // With no files found, it reports the current type's search pattern and leaves the list
        // empty.
        if (neueMaschinendateipfade.Untergeordneten.Count == 0)
        {
            DateiNichtGefunden(Maschinendateityp().Dateisuchmuster(), BamSprache.Uebersetzung(30, "Maschinendatei"));
            return;
        }

        foreach (Maschinenateibezeichnung maschinendatei in REDteppicheMgr.Teppichdateien)
        {
            _ = listboxMaschinendateien.Items.Add(maschinendatei);
        }

        listboxMaschinendateien.SelectedIndex = 0;
    }

    private void Open_Click(object? sender, EventArgs? e)
    {
        MaschinendateienlisteUpdaten(DateipfadeImBenutzerOrdnerpfadauswahl());
    }

    private Verzeichnisstruktur<Maschinenateibezeichnung> DateipfadeImBenutzerOrdnerpfadauswahl()
    {
        string patternPostxml = Maschinendateityp().Dateisuchmuster();
        // Subfolder depth from the text box, or 0 if the text does not parse as a number.
        byte rekursionstiefe = tsBoxUnterordnertiefe.Text.ParseGanzzahl((byte)0);
        // The search skips the three named folders.
        Dateiensuchdaten dateiensuchdaten = new(patternPostxml, rekursionstiefe, ["BamBackup", "Red_TEC", "Red_PXML"]);
        // Starts from the last folder stored in the registry and passes the setter so the new
        // choice is saved.
        return WinExplorer.GetFiles<Maschinenateibezeichnung>(ref dateiensuchdaten, Program.Registrynode.ZuletztOrdnerpfadauswahl(), false, Program.Registrynode.SetzeOrdnerpfadauswahl);
    }

    /// <summary>
    ///     Einstellungsparameter wie Dezimalstellen scfgAnzKommastellen, Einheit, Filretyp...
    /// </summary>
    private void settings_Click(object? sender, EventArgs? e)
    {
        // The language index is read before and after the dialog. Translations are reloaded only
        // when it changed, and then the current carpet is drawn again with the new settings.
        int cultureIndex = Program.Registrynode.EintragswertParsen<int>("LangIndex", true);
        using Settingsdlg sdlg = new();
        _ = sdlg.ShowDialog();
        int newIndex = Program.Registrynode.EintragswertParsen<int>("LangIndex", true);
        if (newIndex != cultureIndex)
        {
            BamSprache.NeuLaden((Sprache)newIndex);
        }

        RenderCarpet(RenderedCarpet);
    }

    private void pboxSvgfeld_Paint(object? sender, PaintEventArgs e)
    {
        // Paints nothing while the form is narrower or lower than 300 pixels, or when no bitmap
        // exists.
        if (Width < 300 || Height < 300)
        {
            return;
        }

        if (MemBitmap == null)
        {
            return;
        }
        e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
        // Draws the bitmap unscaled at the centring offset, because SvgfeldZoomen already sized
        // the document to fit.
        e.Graphics.DrawImage(MemBitmap, AktuellesSvgBildoffset);
    }

    private void pboxSvgfeld_DoubleClick(object? sender, EventArgs? e)
    {
        // Double-clicking recomputes the fit and the offset from the current picture box size
        // before rasterizing again.
        SvgfeldZoomen();
        Redraw();
    }

    private void splitContainer1_SplitterMoved(object? sender, SplitterEventArgs? e)
    {
        // Only rasterizes again; the zoom and offset stay as they were.
        Redraw();
    }

    /// <summary>
    /// Resizes the splitter to keep the gaps stored in the constructor, then rebuilds the SVG
    /// objects at the new size and renders the current carpet again. While minimized, it does
    /// nothing.
    /// </summary>
    private void RedForm_ResizeEnd(object? sender, EventArgs? e)
    {
        if (WindowState == FormWindowState.Minimized)
        {
            return;
        }

        splitcontainer.Size = new Size(WinformSteuerelementeMgr.BreiteAusRechtrandKoordinate(splitcontainer, Math.Max(pboxRolloutpfeil_vonObenNachUnten.Left, pboxRolluppfeil_vonUntenNachOben.Left) - UrsprungshorizontalabstandZwischenSplitcontainerUndRollpfeile),
            WinformSteuerelementeMgr.HoeheAusUntenrandKoordinate(splitcontainer, statusStrip1.Top - UrsprungsvertikalabstandZwischenSplitcontainerUndStatusstrip));
        // Makes the splitter height follow the list box height whenever the two differ.
        if (listboxMaschinendateien.Height != splitcontainer.Height)
        {
            splitcontainer.Height = listboxMaschinendateien.Height;
        }

        SvgobjekteNeuInitialisieren();
        RenderCarpet(RenderedCarpet);
    }

    /// <summary>
    ///     Abwechselnd weiß und gelb unterlegen der Dateiliste.
    /// </summary>
    private void listboxMaschinendateien_DrawItem(object? sender, DrawItemEventArgs? e)
    {
        e.DrawBackground();
        Graphics g = e.Graphics;
        if (wh)
        {
            g.FillRectangle(new SolidBrush(Color.White), e.Bounds);
        }
        else
        {
            g.FillRectangle(new SolidBrush(Color.Yellow), e.Bounds);
        }
        wh = !wh;
        ListBox lb = (ListBox)sender;
        g.DrawString(lb.Items[e.Index].ToString(), e.Font, new SolidBrush(listboxMaschinendateien.ForeColor), new PointF(e.Bounds.X, e.Bounds.Y));
        e.DrawFocusRectangle();
    }

    /// <summary>
    /// Makes the two mode buttons mutually exclusive and re-reads the selected file in the new
    /// mode.
    /// </summary>
    private void RedMode_Click(object? sender, EventArgs? e)
    {
        RedMode.Checked = true;
        OrignalMode.Checked = false;
        listboxMaschinendateien_SelectedIndexChanged(null, null);
    }

    private void OrignalMode_Click(object? sender, EventArgs? e)
    {
        RedMode.Checked = false;
        OrignalMode.Checked = true;
        listboxMaschinendateien_SelectedIndexChanged(null, null);
    }

    private void Redform_Resize(object? sender, EventArgs? e)
    {
    }

    /// <summary>
    /// Compares the window state before and after base processing. Returning to Normal runs the
    /// Load handler again. Any other change goes through OnFormWindowStateChanged to ResizeEnd,
    /// which returns at once when minimized.
    /// </summary>
    protected override void WndProc(ref Message m)
    {
        FormWindowState fws = WindowState;

        base.WndProc(ref m);

        if (WindowState != fws)
        {
            if (WindowState == FormWindowState.Normal)
            {
                Redform_Load(this, EventArgs.Empty);
            }
            else
            {
                OnFormWindowStateChanged(EventArgs.Empty);
            }
        }
    }

    protected virtual void OnFormWindowStateChanged(EventArgs e)
    {
        // The window state is passed as the sender; the handler does not use it.
        RedForm_ResizeEnd(WindowState, e);
    }

    private bool OffsetEnabled()
    {
        // The designer sets Tag to the string "0", and clicks store the ints 0 or 1. ToString
        // gives "1" for both the string "1" and the int 1, so both forms are handled.
        return Bandoffset.Tag.ToString() == "1";
    }

    /// <summary>
    /// Toggles the band offset switch and its icon. combine_Click reads the state through
    /// OffsetEnabled when it starts processing.
    /// </summary>
    private void Bandoffset_Click(object? sender, EventArgs? e)
    {
        if (OffsetEnabled())
        {
            Bandoffset.Image = BamRED.Properties.Resources.bandinactive;
            Bandoffset.Tag = 0;
        }
        else
        {
            Bandoffset.Image = BamRED.Properties.Resources.bandactive;
            Bandoffset.Tag = 1;
        }
    }

    private void TsMItemChangeElemNr_Click(object? sender, EventArgs? e)
    {
        // neuer Dialog ermöglicht die Änderung der Teppichnummer in einer oder mehreren Maschinendateien
        ChangeElemNrDlg dlg = new();
        _ = dlg.ShowDialog();
    }

    private void Webbutton_Click(object? sender, EventArgs? e)
    {
        _ = WebLinkMgmt.LinkOeffnen("http://www.reinforcement-carpet.example");
    }

    /// <summary>
    /// Texteingabe in tsBoxUnterordnertiefe überwachen.
    /// </summary>
    private void tsBoxUnterordnertiefe_TextChanged(object? sender, EventArgs? e)
    {
        // Allows a subfolder depth from 0 to 3 and accepts an empty entry; the text is trimmed.
        Grenzwerte<byte> grenzen = new(0, 3);
        tsBoxUnterordnertiefe.EingabetextKontrollieren(eingabeTrimmen: true, leerzeichenfolgeZulaessig: Bool.Ja, sollbereich: in grenzen);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
            // The rasterized bitmap is released together with the designer components.
            MemBitmap?.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Creates and lays out the toolstrip, status strip, splitter with the file list and SVG
    /// picture box, and the two arrow boxes, and wires their event handlers. The arrow boxes are
    /// anchored to the right, which ResizeEnd relies on when it measures the gaps.
    /// </summary>
    private void InitializeComponent()
    {
        ComponentResourceManager resources = new(typeof(Redform));
        Tstrip = new ToolStrip();
        tsBtnDatei = new ToolStripDropDownButton();
        tsMItemChangeElemNr = new ToolStripMenuItem();
        tsComboMaschinendateityp = new ToolStripComboBox();
        tsLabelOrdnerbaum = new ToolStripLabel();
        tsBoxUnterordnertiefe = new ToolStripTextBox();
        Open = new ToolStripButton();
        combine = new ToolStripButton();
        settings = new ToolStripButton();
        OrignalMode = new ToolStripButton();
        RedMode = new ToolStripButton();
        Bandoffset = new ToolStripButton();
        webbutton = new ToolStripButton();
        statusStrip1 = new StatusStrip();
        toolStripStatusLabel1 = new ToolStripStatusLabel();
        stlab = new ToolStripStatusLabel();
        splitcontainer = new SplitContainer();
        listboxMaschinendateien = new ListBox();
        pboxSvgfeld = new PictureBox();
        pboxRolloutpfeil_vonObenNachUnten = new PictureBox();
        pboxRolluppfeil_vonUntenNachOben = new PictureBox();
        Tstrip.SuspendLayout();
        statusStrip1.SuspendLayout();
        ((ISupportInitialize)splitcontainer).BeginInit();
        splitcontainer.Panel1.SuspendLayout();
        splitcontainer.Panel2.SuspendLayout();
        splitcontainer.SuspendLayout();
        ((ISupportInitialize)pboxSvgfeld).BeginInit();
        ((ISupportInitialize)pboxRolloutpfeil_vonObenNachUnten).BeginInit();
        ((ISupportInitialize)pboxRolluppfeil_vonUntenNachOben).BeginInit();
        SuspendLayout();
        // 
        // Tstrip
        // 
        Tstrip.GripStyle = ToolStripGripStyle.Hidden;
        Tstrip.ImageScalingSize = new Size(36, 36);
        Tstrip.Items.AddRange(new ToolStripItem[] { tsBtnDatei, tsComboMaschinendateityp, tsLabelOrdnerbaum, tsBoxUnterordnertiefe, Open, combine, settings, OrignalMode, RedMode, Bandoffset, webbutton });
        Tstrip.Location = new Point(0, 0);
        Tstrip.Name = "Tstrip";
        Tstrip.Size = new Size(771, 43);
        Tstrip.TabIndex = 20;
        Tstrip.Text = "toolStrip1";
        // 
        // tsBtnDatei
        // 
        tsBtnDatei.DisplayStyle = ToolStripItemDisplayStyle.Image;
        tsBtnDatei.DropDownItems.AddRange(new ToolStripItem[] { tsMItemChangeElemNr });
        tsBtnDatei.Image = (Image)resources.GetObject("tsBtnDatei.Image");
        tsBtnDatei.ImageTransparentColor = Color.Magenta;
        tsBtnDatei.Name = "tsBtnDatei";
        tsBtnDatei.Size = new Size(49, 40);
        tsBtnDatei.TextImageRelation = TextImageRelation.TextAboveImage;
        // 
        // tsMItemChangeElemNr
        // 
        tsMItemChangeElemNr.Name = "tsMItemChangeElemNr";
        tsMItemChangeElemNr.Size = new Size(303, 22);
        tsMItemChangeElemNr.Text = "Elementnummer in Maschinendatei ändern";
        tsMItemChangeElemNr.Click += TsMItemChangeElemNr_Click;
        // 
        // tsComboMaschinendateityp
        // 
        tsComboMaschinendateityp.DropDownStyle = ComboBoxStyle.DropDownList;
        tsComboMaschinendateityp.Margin = new Padding(10, 1, 8, 2);
        tsComboMaschinendateityp.Name = "tsComboMaschinendateityp";
        tsComboMaschinendateityp.Size = new Size(75, 40);
        tsComboMaschinendateityp.ToolTipText = "Maschinendatei";
        // 
        // tsLabelOrdnerbaum
        // 
        tsLabelOrdnerbaum.Name = "tsLabelOrdnerbaum";
        tsLabelOrdnerbaum.Size = new Size(0, 40);
        // 
        // tsBoxUnterordnertiefe
        // 
        tsBoxUnterordnertiefe.AutoSize = false;
        tsBoxUnterordnertiefe.BorderStyle = BorderStyle.FixedSingle;
        tsBoxUnterordnertiefe.Name = "tsBoxUnterordnertiefe";
        tsBoxUnterordnertiefe.Size = new Size(18, 23);
        tsBoxUnterordnertiefe.ToolTipText = "Verzeichnistiefe";
        tsBoxUnterordnertiefe.TextChanged += tsBoxUnterordnertiefe_TextChanged;
        // 
        // Open
        // 
        Open.DisplayStyle = ToolStripItemDisplayStyle.Image;
        Open.Image = (Image)resources.GetObject("Open.Image");
        Open.ImageTransparentColor = Color.Magenta;
        Open.Margin = new Padding(10, 1, 0, 2);
        Open.Name = "Open";
        Open.Size = new Size(40, 40);
        Open.Text = "Neue Liste; *.tec,*.pxml Dateipfad auswählen";
        Open.ToolTipText = "Neue Liste; *.tec,*.pxml Dateipfad auswählen";
        Open.Click += Open_Click;
        // 
        // combine
        // 
        combine.DisplayStyle = ToolStripItemDisplayStyle.Image;
        combine.Image = (Image)resources.GetObject("combine.Image");
        combine.ImageTransparentColor = Color.Magenta;
        combine.Name = "combine";
        combine.Size = new Size(40, 40);
        combine.Text = "Elemente kombinieren";
        combine.ToolTipText = "Elemente kombinieren";
        combine.Click += combine_Click;
        // 
        // settings
        // 
        settings.DisplayStyle = ToolStripItemDisplayStyle.Image;
        settings.Image = (Image)resources.GetObject("settings.Image");
        settings.ImageTransparentColor = Color.Magenta;
        settings.Margin = new Padding(10, 1, 0, 2);
        settings.Name = "settings";
        settings.Size = new Size(40, 40);
        settings.Text = "Einstellungen";
        settings.Click += settings_Click;
        // 
        // OrignalMode
        // 
        OrignalMode.Checked = true;
        OrignalMode.CheckState = CheckState.Checked;
        OrignalMode.DisplayStyle = ToolStripItemDisplayStyle.Image;
        OrignalMode.Image = (Image)resources.GetObject("OrignalMode.Image");
        OrignalMode.ImageTransparentColor = Color.Magenta;
        OrignalMode.Margin = new Padding(20, 1, 0, 2);
        OrignalMode.Name = "OrignalMode";
        OrignalMode.Size = new Size(40, 40);
        OrignalMode.Text = "Originalzustand";
        OrignalMode.Click += OrignalMode_Click;
        // 
        // RedMode
        // 
        RedMode.DisplayStyle = ToolStripItemDisplayStyle.Image;
        RedMode.Image = (Image)resources.GetObject("RedMode.Image");
        RedMode.ImageTransparentColor = Color.Magenta;
        RedMode.Margin = new Padding(5, 1, 0, 2);
        RedMode.Name = "RedMode";
        RedMode.Size = new Size(40, 40);
        RedMode.Text = "Kombiniert";
        RedMode.Click += RedMode_Click;
        // 
        // Bandoffset
        // 
        Bandoffset.DisplayStyle = ToolStripItemDisplayStyle.Image;
        Bandoffset.Image = BamRED.Properties.Resources.bandinactive;
        Bandoffset.ImageTransparentColor = Color.Magenta;
        Bandoffset.Margin = new Padding(40, 1, 0, 2);
        Bandoffset.Name = "Bandoffset";
        Bandoffset.Size = new Size(40, 40);
        Bandoffset.Tag = "0";
        Bandoffset.Text = "Bandlagen sperren";
        Bandoffset.Click += Bandoffset_Click;
        // 
        // webbutton
        // 
        webbutton.DisplayStyle = ToolStripItemDisplayStyle.Image;
        webbutton.Image = (Image)resources.GetObject("webbutton.Image");
        webbutton.ImageScaling = ToolStripItemImageScaling.None;
        webbutton.ImageTransparentColor = Color.Magenta;
        webbutton.Margin = new Padding(250, 1, 0, 2);
        webbutton.Name = "webbutton";
        webbutton.Size = new Size(97, 40);
        webbutton.Text = "MELMEREN webseite";
        webbutton.Click += Webbutton_Click;
        // 
        // statusStrip1
        // 
        statusStrip1.Items.AddRange(new ToolStripItem[] { toolStripStatusLabel1, stlab });
        statusStrip1.Location = new Point(0, 561);
        statusStrip1.Name = "statusStrip1";
        statusStrip1.Padding = new Padding(1, 0, 12, 0);
        statusStrip1.Size = new Size(771, 22);
        statusStrip1.TabIndex = 25;
        statusStrip1.Text = "statusStrip1";
        // 
        // toolStripStatusLabel1
        // 
        toolStripStatusLabel1.DisplayStyle = ToolStripItemDisplayStyle.Text;
        toolStripStatusLabel1.Name = "toolStripStatusLabel1";
        toolStripStatusLabel1.Size = new Size(48, 17);
        toolStripStatusLabel1.Text = "Ready...";
        // 
        // stlab
        // 
        stlab.Name = "stlab";
        stlab.Size = new Size(13, 17);
        stlab.Text = "..";
        // 
        // splitcontainer
        // 
        splitcontainer.Location = new Point(9, 39);
        splitcontainer.Name = "splitcontainer";
        // 
        // splitcontainer.Panel1
        // 
        splitcontainer.Panel1.Controls.Add(listboxMaschinendateien);
        // 
        // splitcontainer.Panel2
        // 
        splitcontainer.Panel2.Controls.Add(pboxSvgfeld);
        splitcontainer.Size = new Size(696, 499);
        splitcontainer.SplitterDistance = 229;
        splitcontainer.TabIndex = 26;
        splitcontainer.SplitterMoved += splitContainer1_SplitterMoved;
        // 
        // listboxMaschinendateien
        // 
        listboxMaschinendateien.Dock = DockStyle.Fill;
        listboxMaschinendateien.FormattingEnabled = true;
        listboxMaschinendateien.Location = new Point(0, 0);
        listboxMaschinendateien.Name = "listboxMaschinendateien";
        listboxMaschinendateien.Size = new Size(229, 499);
        listboxMaschinendateien.TabIndex = 0;
        listboxMaschinendateien.DrawItem += listboxMaschinendateien_DrawItem;
        listboxMaschinendateien.SelectedIndexChanged += listboxMaschinendateien_SelectedIndexChanged;
        // 
        // pboxSvgfeld
        // 
        pboxSvgfeld.Dock = DockStyle.Fill;
        pboxSvgfeld.Location = new Point(0, 0);
        pboxSvgfeld.Name = "pboxSvgfeld";
        pboxSvgfeld.Size = new Size(463, 499);
        pboxSvgfeld.TabIndex = 0;
        pboxSvgfeld.TabStop = false;
        pboxSvgfeld.Paint += pboxSvgfeld_Paint;
        pboxSvgfeld.DoubleClick += pboxSvgfeld_DoubleClick;
        // 
        // pboxRolloutpfeil_vonObenNachUnten
        // 
        pboxRolloutpfeil_vonObenNachUnten.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        pboxRolloutpfeil_vonObenNachUnten.Image = (Image)resources.GetObject("pboxRolloutpfeilOben.Image");
        pboxRolloutpfeil_vonObenNachUnten.Location = new Point(710, 39);
        pboxRolloutpfeil_vonObenNachUnten.Name = "pboxRolloutpfeilOben";
        pboxRolloutpfeil_vonObenNachUnten.Size = new Size(60, 200);
        pboxRolloutpfeil_vonObenNachUnten.SizeMode = PictureBoxSizeMode.StretchImage;
        pboxRolloutpfeil_vonObenNachUnten.TabIndex = 30;
        pboxRolloutpfeil_vonObenNachUnten.TabStop = false;
        // 
        // pboxRolluppfeil_vonUntenNachOben
        // 
        pboxRolluppfeil_vonUntenNachOben.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        pboxRolluppfeil_vonUntenNachOben.Image = (Image)resources.GetObject("pboxRolluppfeilUnten.Image");
        pboxRolluppfeil_vonUntenNachOben.Location = new Point(710, 384);
        pboxRolluppfeil_vonUntenNachOben.Name = "pboxRolluppfeilUnten";
        pboxRolluppfeil_vonUntenNachOben.Size = new Size(60, 154);
        pboxRolluppfeil_vonUntenNachOben.SizeMode = PictureBoxSizeMode.StretchImage;
        pboxRolluppfeil_vonUntenNachOben.TabIndex = 29;
        pboxRolluppfeil_vonUntenNachOben.TabStop = false;
        // 
        // Redform
        // 
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        AutoSize = true;
        ClientSize = new Size(771, 583);
        Controls.Add(pboxRolloutpfeil_vonObenNachUnten);
        Controls.Add(pboxRolluppfeil_vonUntenNachOben);
        Controls.Add(splitcontainer);
        Controls.Add(statusStrip1);
        Controls.Add(Tstrip);
        Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        Icon = (Icon)resources.GetObject("$this.Icon");
        Margin = new Padding(4);
        MinimumSize = new Size(787, 622);
        Name = "Redform";
        Text = "BamRED";
        Load += Redform_Load;
        ResizeEnd += RedForm_ResizeEnd;
        Resize += Redform_Resize;
        Tstrip.ResumeLayout(false);
        Tstrip.PerformLayout();
        statusStrip1.ResumeLayout(false);
        statusStrip1.PerformLayout();
        splitcontainer.Panel1.ResumeLayout(false);
        splitcontainer.Panel2.ResumeLayout(false);
        ((ISupportInitialize)splitcontainer).EndInit();
        splitcontainer.ResumeLayout(false);
        ((ISupportInitialize)pboxSvgfeld).EndInit();
        ((ISupportInitialize)pboxRolloutpfeil_vonObenNachUnten).EndInit();
        ((ISupportInitialize)pboxRolluppfeil_vonUntenNachOben).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }

    private IContainer components;
    private ToolStrip Tstrip;
    private ToolStripButton Open;
    private ToolStripButton combine;
    private ToolStripButton settings;
    private StatusStrip statusStrip1;
    private ToolStripStatusLabel toolStripStatusLabel1;
    private SplitContainer splitcontainer;
    private ListBox listboxMaschinendateien;
    private PictureBox pboxSvgfeld;
    private PictureBox pboxRolluppfeil_vonUntenNachOben;
    /// <summary>
    /// Shows the carpet summary from Statuszeilentext, or is emptied when the carpet has no bars.
    /// </summary>
    private ToolStripStatusLabel stlab;
    private ToolStripButton OrignalMode;
    private ToolStripButton RedMode;
    private PictureBox pboxRolloutpfeil_vonObenNachUnten;
    /// <summary>
    /// Public so code outside the form can reach the band offset button.
    /// </summary>
    public ToolStripButton Bandoffset;
    private ToolStripButton webbutton;
    private ToolStripDropDownButton tsBtnDatei;
    private ToolStripMenuItem tsMItemChangeElemNr;
    private ToolStripComboBox tsComboMaschinendateityp;
    private ToolStripLabel tsLabelOrdnerbaum;
    private ToolStripTextBox tsBoxUnterordnertiefe;

    /// <summary>
    /// Draws each bar as a horizontal line at its scaled Y and records its endpoints in stabknoten.
    /// The last bar of each component is tagged with LastbarKennung and labelled. A component with
    /// exclusive end 7 tags bar 6. Without components, the overall last bar is tagged with the
    /// carpet's own number.
    /// </summary>
    private void RenderTeppichstaebe(REDteppichenzug acp, bool isimperial, Skalierfaktor<double> skala, float dx,
        ref Span<Punkt> stabknoten)
    {
        int pgraphindex = 0;

        int lastbarindex = acp.Staebe.LastIndex();

        bool kentfined = false;

        bool mustRenderKompTepps = acp.Komponentteppiche.Count != 0;

        for (int i = 0; i < acp.Staebe.Count; i++)
        {
            Stab3D teppichstab = acp.Staebe[i];

            float starty = (float)(teppichstab.Axis.P0.Y * skala.Y);
            // Both ends go through VonlinksgemesseneEntfernungNormalisiert after dx is added, so
            // bars and band lines share the same horizontal reference.
            PointF stabStart = new((float)(acp.VonlinksgemesseneEntfernungNormalisiert(teppichstab.Axis.P0.X + dx) * skala.X), starty);
            PointF stabEnd = new((float)(acp.VonlinksgemesseneEntfernungNormalisiert(teppichstab.Axis.P0.X + teppichstab.Laengenpuffer + dx) * skala.X), starty);

            stabknoten[pgraphindex++] = stabStart.ToPunkt();
            stabknoten[pgraphindex++] = stabEnd.ToPunkt();
            SvgLine wstab = WView.Line(stabStart, stabEnd);

            if (i == lastbarindex)
            {
                wstab.SetStroke(kentfined ? Color.Red : Color.Blue);

                if (!mustRenderKompTepps)
                {
                    AddXText(dx, teppichstab, stabStart, stabEnd, acp.Ispxml, isimperial);
                }
            }

            if (mustRenderKompTepps)
            {
                foreach (REDkomponentteppich kt in acp.Komponentteppiche)
                {
                    if (kt.StabbereichsExklusivendeImRED - 1 == (Melmeren.Index)i)
                    {
                        wstab.ID = LastbarKennung((LaufendeNr<int>)kt.LfdNr);
                        AddXText(dx, teppichstab, stabStart, stabEnd, acp.Ispxml, isimperial);
                    }
                }
            }
            else if (i == lastbarindex)
            {
                wstab.ID = LastbarKennung((LaufendeNr<int>)((ATeppichdaten)acp).LfdNr);
                AddXText(dx, teppichstab, stabStart, stabEnd, acp.Ispxml, isimperial);
            }
        }
    }

    /// <summary>
    /// Joins the component number range with "..." and adds offsets, width, length, masses and band
    /// length. In imperial mode, millimetres are divided by 304.8, metres by 0.3048, and kilograms
    /// are multiplied by 2.2046… to give pounds.
    /// </summary>
    internal static string Statuszeilentext(REDteppichenzug acp, bool isimperial = false)
        {
        string retVal = acp.RedkomponentenLaufenderNummernbereich("...");
        return isimperial
            ? $"NR: {retVal} Otc:{LaengeIn2Einheiten.ImperialLaengenwert((acp.Bandoffset0TEC / 304.8, true), 3).OhneBasisBruchzahl().ToImperialLaengenFormat()} Opx:{LaengeIn2Einheiten.ImperialLaengenwert((acp.Bandoffset0PXML / 304.8, true), 3).OhneBasisBruchzahl().ToImperialLaengenFormat()}  dXj(Wi): {LaengeIn2Einheiten.ImperialLaengenwert((acp.Breite / 304.8, true), 3).OhneBasisBruchzahl().ToImperialLaengenFormat()} dY(Le): {LaengeIn2Einheiten.ImperialLaengenwert((acp.Laenge / 304.8, true), 3).OhneBasisBruchzahl().ToImperialLaengenFormat()} Weight: {acp.Gesamtmasse * 2.204622745513916:0.00} lb (R:{acp.BewehrungsmassePuffer * 2.204622745513916:0.00}/S:{acp.Rollenstuetzteilmasse * 2.204622745513916:0.00} )  (B:{LaengeIn2Einheiten.ImperialLaengenwert((acp.GesamtbandlaengeM / 0.3048, true), 3).OhneBasisBruchzahl().ToImperialLaengenFormat()} {acp.Bandmasse * 2.204622745513916:0.00}lb)"
            : $"NR: {retVal} Otc:{acp.Bandoffset0TEC} Opx:{acp.Bandoffset0PXML}  dXj(Wi): {acp.Breite} dY(Le): {acp.Laenge} Weight: {acp.Gesamtmasse:0.00} kg (R:{acp.BewehrungsmassePuffer:0.00}/S:{acp.Rollenstuetzteilmasse:0.00} )  (B:{acp.GesamtbandlaengeM:0.00}m {acp.Bandmasse:0.00}kg)";
    }

    /// <summary>
    /// Builds the ID from '+', the number's text and the suffix, the same form that RenderRollSymb
    /// searches for in WView.
    /// </summary>
    internal static string LastbarKennung(LaufendeNr<int> teppich, string grenzkenner = "lastbar")
    {
        return $"{'+'}{teppich}{grenzkenner}";
    }

    /// <summary>
    /// Draws a full-height line at every machine band position with the current stroke. For PXML,
    /// the band's own Y1 to Y2 segment is drawn over it. When SkipFirstBand is true, position 0
    /// stays empty and band k is drawn at position k + 1.
    /// </summary>
    static void RenderTeppichbaender(REDteppichenzug acp, double maxy, Skalierfaktor<double> skala, out BinaryNumSys anfangsbandstelle)
    {
        anfangsbandstelle = acp.SkipFirstBand() ? BinaryNumSys.Eins : BinaryNumSys.Null;

        int retainBandcount = Enum_.Integralwert(anfangsbandstelle);

        int anzParkBaender = REDteppicheMgr.Maschinendatenreferenz.MaxBandanzahl;

        for (int i = 0; i < anzParkBaender; i++)
        {
            double curx = acp.Bandstellenentfernung(new ZahlensinnLinksNachRechts<Melmeren.Index>((Melmeren.Index)i)) * skala.X;
            _ = WView.Line(curx, 0 * skala.Y, curx, maxy * skala.Y);
            if (i < (acp.Baender.Count + retainBandcount) && i >= retainBandcount && acp.Ispxml)
            {
                BandPXML band = acp.Baender[i - retainBandcount];
                _ = WView.Line(curx, band.Y1 * skala.Y, curx, band.Y2 * skala.Y);
            }
        }
    }
}
