/*
 * Builds a table out of drawing entities in a vdDocument: each cell becomes a closed polyline
 * frame and a vdText, placed at a write cursor that moves right by the cell width and down by the
 * row height on NeueZeile. Column widths are given in millimetres to SetzeSpaltenbreiten and kept
 * multiplied by Einheitenfaktor, with ExtraErsteSpaltenbreiteMM added to the first column. Every
 * entity drawn is collected in Entities so that RedefineBlock can turn them into a block under the
 * name set by EinfuegeptAusVorhandenemInsert0Uebernehmen. SchreibortMarkieren and RestorePt let a
 * caller jump back to a marked cell and frame the rows written since then. SetzeSpaltenbreiten
 * must run before any PutString that uses the default width, because Spaltenbreiten starts empty.
 */
using Melmeren;

using SharedVDraw;

using System;
using System.Collections.Generic;
using System.Linq;

using MiviTro.Geometry;
using MiviTro.Professional;
using MiviTro.Professional.Constants;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;

using static MiviTro.Professional.vdFigures.vdText;

namespace ZalbeVel;

/// <summary>
/// Owns cloned points, the two direction vectors and the selection; Dispose releases them, and
/// IsDisposed makes a second call do nothing.
/// </summary>
internal sealed class TableBuilder : IDisposable
{
    private bool IsDisposed;

    // Alle Längen, Abstände, Maße werden in Zeichnungseinheit abgespeichert. Der Maßstab plotanteil wird beim leichteren Nachvollziehen und nachträglichem Ändern im gesamten Programm nicht einberechnet.

    // die _ZEinh-Dimensionalen Variablen werden in Zeichnungseinheiten umgewandelt, bevor sie verwendet werden. aber Zeichnunsgeinheiten können je nach Papiergröße entweder Millimeter oder Zoll sein.
    private double HorizSpielabstandZEinh;
    private double VertSpielabstandZEinh; // lässt Text immer ein klein wenig nach rechts oder oben verrutschen.
    /// <summary>
    /// Read by PutString to place the text insertion point inside the cell; changed through
    /// SetHorAlign and SetVerAlign.
    /// </summary>
    private VdConstHorJust HorizAusricht = VdConstHorJust.vdTextHorCenter;
    private VdConstVerJust VertAusricht = VdConstVerJust.vdTextVerMid;

    private double Schriftgroesse;
    private double Zeilenhoehe;

    /// <summary>
    /// After SetzeSpaltenbreiten the entries are millimetres times Einheitenfaktor, while
    /// GesamtSpaltenbreiteMM keeps the unscaled sum.
    /// </summary>
    private readonly List<float> Spaltenbreiten;                            // erste Spalte ist der Rand von der Zeichnungslinke zur Zeichnungslinie dieser Unterabschnitt
    private readonly float ExtraErsteSpaltenbreiteMM;
    /// <summary>
    /// Index into Spaltenbreiten for the next default-width cell; NeueZeile sets it back to 0, so a
    /// row may hold at most Spaltenanzahl such cells.
    /// </summary>
    private int Spaltenindex = 0;
    /// <summary>
    /// Number of row breaks since the last SchreibortMarkieren, which RahmenzeichnungVorbereiten
    /// uses as the height of a multi-row frame.
    /// </summary>
    private int AnzGeschriebeneZeilen = 0;
    private readonly float Einheitenfaktor = 1;
    private readonly vdLayer Layer;


    /// <summary>
    /// Both vectors come from PlanlayoutMgr.KartesischeAchsengeraden for the scale; PutString
    /// multiplies widths and heights by them, so no further scale conversion is applied to cell
    /// sizes.
    /// </summary>
    private readonly Vector SchreibRichtX_Skaliert;
    private readonly Vector SchreibRichtY_Skaliert;
    private readonly float Maszstab;


    private readonly vdDocument Doc;
    private gPoint OriginObenLinks;
    private gPoint MarkierterPt;
    /// <summary>
    /// Top-left corner of the next cell; RestorePt and SetCursor can make it share the same gPoint
    /// object as MarkierterPt or a caller's point.
    /// </summary>
    private gPoint CurrWritePos;
    private vdTextstyle Textstil;
    private readonly vdLineType Linientyp;
    private readonly vdSelection Entities;

    /// <summary>
    /// A maxTabellenbreiteImModel of exactly 0 selects the default width,
    /// SchreibbareTabellenbreiteA4 times Einheitenfaktor passed through LayoutmaszToModellmasz. A
    /// NaN extra first column width is derived: 0 on metric paper, otherwise the model width
    /// converted back to millimetres at the scale minus 180.
    /// </summary>
    public TableBuilder(vdDocument doc, gPoint einfuegept_obenlinks, double zeilenhoeheMM, Papierformat papier,
        float planMaszstab, float maxTabellenbreiteImModel = 0, vdLayer lay = null, float extraErsteSpaltenbreiteMM = float.NaN)
    {
        Maszstab = planMaszstab;

        var istImperial = papier.IsImperial();
        Einheitenfaktor = istImperial ? Einheiten.FLT_FactorMmToIn : 1f;
        papierHPlusToleranz = papier.HoehePlusSpielraum(querformat: false);
        MaxTabellenbreiteImModell = maxTabellenbreiteImModel is 0 ?
            Planlayout.LayoutmaszToModellmasz(SchreibbareTabellenbreiteA4 * Einheitenfaktor
                , Maszstab)
            : maxTabellenbreiteImModel;

        ExtraErsteSpaltenbreiteMM = !float.IsNaN(extraErsteSpaltenbreiteMM) ? extraErsteSpaltenbreiteMM
            : istImperial ? MaxTabellenbreiteImModell * Einheiten.FLT_FactorInToMm / Maszstab - SchreibbareTabellenbreiteA4
            : 0;

        Spaltenbreiten = [];
        OriginObenLinks = einfuegept_obenlinks.CloneP();
        CurrWritePos = OriginObenLinks.CloneP();
        Doc = doc;
        Layer = lay;

        // The row height is only multiplied by Einheitenfaktor, whereas the font size below is
        // also passed through the scale conversion, starting from 4.
        Zeilenhoehe = zeilenhoeheMM * Einheitenfaktor;
        Schriftgroesse = Planlayout.LayoutmaszToModellmasz(4.0, Maszstab) * Einheitenfaktor;
        HorizSpielabstandZEinh = 1f * Einheitenfaktor;
        VertSpielabstandZEinh = 1f * Einheitenfaktor;

        // Item1 and Item2 of the returned tuple are the scaled writing directions for x and y.
        var achsen = PlanlayoutMgr.KartesischeAchsengeraden(Maszstab);
        SchreibRichtX_Skaliert = achsen.Item1;
        SchreibRichtY_Skaliert = achsen.Item2;
        Linientyp = Doc.LineTypes.FindName_("continuous");
        Textstil = Doc.TextStyles.Standard;
        Entities = [];
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
        if (IsDisposed) return;

        if (disposing)
        {
            Entities?.Dispose();
            SchreibRichtX_Skaliert?.Dispose();
            SchreibRichtY_Skaliert?.Dispose();

            OriginObenLinks?.Dispose();
            CurrWritePos?.Dispose();
        }
        IsDisposed = true;
    }

    /// <summary>
    /// The stored gap already includes Einheitenfaktor and is converted to model size at the scale
    /// here.
    /// </summary>
    public double HorizontalerSpielabstand() => Planlayout.LayoutmaszToModellmasz(HorizSpielabstandZEinh, Maszstab);

    public float GesamtSpaltenbreiteMM { get; private set; }
    /// <summary>
    /// Converts the millimetre sum at the scale first and then applies Einheitenfaktor.
    /// </summary>
    public float GesamtSpaltenbreite() => Planlayout.LayoutmaszToModellmasz(GesamtSpaltenbreiteMM, Maszstab)
        * Einheitenfaktor;

    [Ermittlung(nameof(_1Tabellenspalte130_MM))]
    internal static ReadOnlySpan<float> _6TabellenspaltenNBB_MM => [RandbeschnitteA4, 20f, RandbeschnitteA4, 20f, 30f, 30f];
    /// <summary>
    /// 180 - 50 = 130 millimetres in one column.
    /// </summary>
    internal static ReadOnlySpan<float> _1Tabellenspalte130_MM => [SchreibbareTabellenbreiteA4 - 50f];

    /// <summary>
    /// Set once in the constructor from the paper in portrait orientation.
    /// </summary>
    public double papierHPlusToleranz { get; private init; }
    public readonly float MaxTabellenbreiteImModell;
    internal const float RandbeschnitteA4 = 15;
    /// <summary>
    /// 210 - 2 * 15 = 180 millimetres.
    /// </summary>
    internal const float SchreibbareTabellenbreiteA4 = 210f - 2f * RandbeschnitteA4;

    /// <summary>
    /// Anzahl an Spalten in der Tabelle
    /// </summary>
    public int Spaltenanzahl => Spaltenbreiten?.Count ?? 0;

    /// <summary>
    /// Wo die nächste Zelle eingefügt werden soll.
    /// </summary>
    public gPoint AktuellerSchreibort() => CurrWritePos;

    /// <summary>
    /// die aktuelle Position im Code walk abspeichern, um später wieder darauf zurückzukommen.
    /// üblicherweise gemacht wenn dann die Zeile mit vielen Rahmen summiert wird.
    /// </summary>
	public void SchreibortMarkieren()
    {
        // Stores the reference to the current cursor and restarts the row count, so a later frame
        // covers exactly the rows written from here.
        MarkierterPt = CurrWritePos;
        AnzGeschriebeneZeilen = 0;
    }

    public bool HasEntity() => Entities.Count is not 0;

    /// <summary>
    /// auf Zelle zurückkehren, die zuvor mit SchreibortMarkieren gespeichert wurde.
    /// </summary>
    public void RestorePt() => CurrWritePos = MarkierterPt;

    /// <summary>
    /// Set even when the block is not found, so RedefineBlock can still create a block under this
    /// name.
    /// </summary>
    private string Blockname;

    /// <summary>
    /// When true, RedefineBlock only redefines the block and adds no new insert.
    /// </summary>
    private bool AlreadyExistsInModelAsBlock;

    /// <summary>
    /// Den Einfügepunkt vom ersten vorhandenen Insert des Blocks übernehmen.
    /// </summary>
    public bool EinfuegeptAusVorhandenemInsert0Uebernehmen(string blockname, out vdInsert insert0)
    {
        // Call this before writing cells, because on success it moves the origin and the cursor to
        // the insert's insertion point.
        vdBlock block = Doc.Blocks.FindName_(blockname);
        insert0 = null;
        Blockname = blockname;

        // With no such block, or a block with no insert, false is returned and the origin stays as
        // given in the constructor.
        if (block is null) return false;
        insert0 = block.Inserts().FirstOrDefault();
        if (insert0 is null) return false;

        OriginObenLinks = insert0.InsertionPoint.CloneP();
        CurrWritePos = OriginObenLinks.CloneP();
        AlreadyExistsInModelAsBlock = true;
        return true;
    }

    /// <summary>
    /// Die gezeichneten Elemente in den Block speichern. Falls noch kein Insert vorhanden ist, wird einer eingefügt, den der Benutzer verschiebt.
    /// </summary>
    public bool RedefineBlock(vdLayer inslayer = null)
    {
        if (Blockname is null) return false;

        // Uses OriginObenLinks as the base point, so the table's top-left corner becomes the block
        // origin.
        Doc.CommandAction.CmdMakeBlock(Blockname, OriginObenLinks, Entities);

        if (!AlreadyExistsInModelAsBlock)
        {
            // Inserts at scale 1 and rotation 0 at the origin; if the insert command fails,
            // nothing is moved and false is returned.
            if (!Doc.CommandAction.CmdInsert(Blockname, OriginObenLinks, 1d, 1d, 0d)) return false;

            // The new insert is taken to be the last entity of the document.
            var discordResultInsert = VdDocumentExts.LastEntity(Doc) as vdInsert;

            // The layer argument wins over the table layer; with neither, the insert keeps its
            // default layer.
            if (inslayer is not null) discordResultInsert.Layer = inslayer;
            else if (Layer is not null) discordResultInsert.Layer = Layer;

            Doc.Print(SprachenMgr.VerschiebenSieDieTabelle);

            var ortho = Gl.MdiParent.ortho;
            Tastenstatus Orthosetter = new(
                HinterlegteFunktionAktiv: Doc.OrthoMode,
                Betaetigbar: ortho.Enabled
            );
            // State wanted during the move: ortho switched off but the button still usable.
            Tastenstatus frombase = new(
                HinterlegteFunktionAktiv: false,
                Betaetigbar: true
            );
            // Ortho is switched only when the current state differs, and the same condition
            // restores the saved state once the move finishes.
            bool orthoUnterschiedlich = frombase != Orthosetter;
            if (orthoUnterschiedlich) CmdFuncsMgr.SetOrthoMode(frombase);

            // The move starts from OriginObenLinks, and "USER" is passed as the target argument.
            Doc.CommandAction.CmdMove(discordResultInsert, OriginObenLinks, "USER");

            if (orthoUnterschiedlich) CmdFuncsMgr.SetOrthoMode(Orthosetter);
        }

        return true;
    }

    /// <summary>
    /// When the widths come from earlier stored values, they already contain the extra first column
    /// width, so it is subtracted first; otherwise the overload below would add it twice. The
    /// caller's span is changed in place.
    /// </summary>
    public void SetzeSpaltenbreiten(bool paramsAusBisherigeWerte, params Span<float> breitenMM)
    {
        if (paramsAusBisherigeWerte) breitenMM[0] -= ExtraErsteSpaltenbreiteMM;

        SetzeSpaltenbreiten((ReadOnlySpan<float>)breitenMM);
    }

    public void SetzeSpaltenbreiten(params ReadOnlySpan<float> breitenMM)
    {
        // At least one width is needed, because the first entry is indexed right after filling.
        Spaltenbreiten.Clear();
        Spaltenbreiten.AddRange(breitenMM);
        Spaltenbreiten[0] += ExtraErsteSpaltenbreiteMM;

        // The sum is taken over the millimetre values before scaling; for example, metric widths
        // 15, 20, 15, 20, 30, 30 with no extra give 130 and are stored unchanged.
        GesamtSpaltenbreiteMM = 0;
        for (int i = 0; i < Spaltenbreiten.Count; i++)
        {
            var wert = Spaltenbreiten[i];
            GesamtSpaltenbreiteMM += wert;
            Spaltenbreiten[i] = wert * Einheitenfaktor;
        }
    }

    /// <summary>
    /// Textstil setzen
    /// </summary>
    /// <param name="stylename">Name des TextStyles</param>
    public void SetStyle(string stylename)
    {
        vdTextstyle stil = Doc.TextStyles.FindName_(stylename);
        // An unknown style name leaves the current style in place.
        if (stil is not null) Textstil = stil;
    }

    /// <summary>
    /// Auf die Gesamte Zeile schreiben
    /// </summary>
    public void AlleZellenVerbinden()
        => SetzeSpaltenbreiten(paramsAusBisherigeWerte: true, breitenMM: GesamtSpaltenbreiteMM);

    /// <summary>
    /// Adds up the stored scaled widths and divides by Einheitenfaktor to get millimetres back. The
    /// columns before iTrennungsSpalte become the left part. Metric example with widths 45, 60, 30
    /// and index 2 gives 105 and 30.
    /// </summary>
    public void AlleZellenVerbinden_DannInZweiTeilen(int iTrennungsSpalte)
    {
        float gesamtbreite = 0;
        float gesamtbreiteVorindex = 0;
        for (int i = 0; i < Spaltenbreiten.Count; i++)
        {
            if (i < iTrennungsSpalte) gesamtbreiteVorindex += Spaltenbreiten[i];
            gesamtbreite += Spaltenbreiten[i];
        }

        SetzeSpaltenbreiten(paramsAusBisherigeWerte: true, [
            gesamtbreiteVorindex / Einheitenfaktor,
            (gesamtbreite - gesamtbreiteVorindex) / Einheitenfaktor]);
    }

    /// <summary>
    /// Darauf achten daß Schreiborte in diesem Code nicht nur die Koordinate, sondern die ganze Zelle beinhalten, also Koordinate links top der Zelle
    /// </summary>
    public void RahmenZeichnen(double rahmenbreite, bool restorePreviousPt = true)
    {
        // The width is in millimetres, and the frame spans all rows written since the mark because
        // the row height is enlarged first.
        RahmenzeichnungVorbereiten(restorePreviousPt);
        PutString(str: null, doRahmen: true, rahmenbreite);
    }

    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private void RahmenzeichnungVorbereiten(bool restorePreviousPt)
    {
        if (restorePreviousPt) RestorePt();
        // Converts back to millimetres because SetZeilenhoehe multiplies again; rows of 8 mm times
        // 3 rows give 24 mm. The enlarged height stays in effect until it is set again, and it is
        // right only if every row had the current height.
        SetZeilenhoehe(Zeilenhoehe * AnzGeschriebeneZeilen / Einheitenfaktor);
    }

    /// <summary>
    /// Draws one frame per column at its stored width, each as tall as the rows since the mark,
    /// with no text.
    /// </summary>
    public void RahmenJederSpalteZeichnen(bool restorePreviousPt = true)
    {
        RahmenzeichnungVorbereiten(restorePreviousPt);
        for (int i = 0; i < Spaltenbreiten.Count; i++)
        {
            PutString(str: null, doRahmen: true, -1);
        }
    }

    /// <summary>
    /// Zeilenhöhe in mm setzen.
    /// </summary>
    public void SetZeilenhoehe(double zeilenhoeheMM) => Zeilenhoehe = zeilenhoeheMM * Einheitenfaktor;

    /// <summary>
    /// The row height is changed only after the move, so a new value applies to the row that
    /// follows. Only the y component of the y direction is used.
    /// </summary>
    public void NeueZeile(double neueZeilenhoeheMM = -1, int anzahlZeilenumbruch = 1)
    {
        CurrWritePos.x = OriginObenLinks.x;
        CurrWritePos.y -= SchreibRichtY_Skaliert.y * Zeilenhoehe * anzahlZeilenumbruch;

        Spaltenindex = 0;
        if (neueZeilenhoeheMM != -1) SetZeilenhoehe(neueZeilenhoeheMM);
        AnzGeschriebeneZeilen += anzahlZeilenumbruch;
    }

    /// <summary>
    /// Schriftgröße für Text-Funktion
    /// </summary>
    public void SetzeSchriftgroesse(double txtSizeMM = 4)
    {
        // Same calculation as in the constructor, where the default size is 4.
        Schriftgroesse = Planlayout.LayoutmaszToModellmasz(txtSizeMM, Maszstab) * Einheitenfaktor;
    }

    /// <summary>
    /// Horizontale Abstände und Ausrichtung von Text
    /// </summary>
    public void SetHorAlign(VdConstHorJust horizAlignment = VdConstHorJust.vdTextHorCenter, double horizontalGapMM = 1)
    {
        HorizAusricht = horizAlignment;
        // The gap is stored in drawing units, so callers that pass it on again divide by
        // Einheitenfaktor first.
        HorizSpielabstandZEinh = horizontalGapMM * Einheitenfaktor;
    }

    /// <summary>
    /// Vertikale Abstände und Ausrichtung von Text
    /// </summary>
    public void SetVerAlign(VdConstVerJust vera = VdConstVerJust.vdTextVerMid, double verticalGap = 1)
    {
        VertAusricht = vera;
        VertSpielabstandZEinh = verticalGap * Einheitenfaktor;
    }

    /// <summary>
    /// muss genauso wie PutString() mit dem Rahmen funktionieren
    /// </summary>
    public vdText ZellenverbundzeileFuellen_Umbrechen(string s, bool doframe = true)
    {
        // Uses the total width as an explicit width so the text spans the whole row whatever the
        // current column layout.
        vdText resultZellenText = PutString(s, doframe, GesamtSpaltenbreiteMM);
        NeueZeile();
        return resultZellenText;
    }

    /// <summary>
    /// The number is formatted with ToStringEN and placed like any other cell.
    /// </summary>
    public vdText PutDBL(double val, bool doframe = true, double spaltenbreiteMM = -1)
        => PutString(val.ToStringEN(), doframe, spaltenbreiteMM);

    public void ZeileFuellen_Umbrechen(bool doframe = true, params ReadOnlySpan<double> spaltenwerte)
    {
        // Each value goes into the next column at its stored width, and one row break follows the
        // last value.
        foreach (var val in spaltenwerte) PutDBL(val, doframe);
        NeueZeile();
    }

    public void PutString(string str, bool doRahmen, VdConstHorJust ausrichtVorSetzen, VdConstHorJust ausrichtNachSetzen)
    {
        // Divides by Einheitenfaktor because the stored gap is in drawing units and the overload
        // expects millimetres.
        PutString(str, doRahmen, ausrichtVorSetzen, ausrichtNachSetzen, HorizSpielabstandZEinh / Einheitenfaktor);
    }

    /// <summary>
    /// The gap applies to both alignments, so the gap in effect after the call is horizontalGapMM.
    /// </summary>
    public void PutString(string str, bool doRahmen, VdConstHorJust ausrichtVorSetzen, VdConstHorJust ausrichtNachSetzen, double horizontalGapMM)
    {
        SetHorAlign(ausrichtVorSetzen, horizontalGapMM);
        PutString(str, doRahmen);
        SetHorAlign(ausrichtNachSetzen, horizontalGapMM);
    }

    public void ZeileFuellen_Umbrechen(string spalte_i, string spalte_i1, string spalte_i2, bool doframe, VdConstHorJust ausrichtVorSetzen, VdConstHorJust ausrichtNachSetzen, double horizontalGapMM)
    {
        SetHorAlign(ausrichtVorSetzen, horizontalGapMM);
        ZeileFuellen_Umbrechen(spalte_i, spalte_i1, spalte_i2, doframe);
        SetHorAlign(ausrichtNachSetzen, horizontalGapMM);
    }

    public void ZeileFuellen_Umbrechen(string spalte_i, string spalte_i1, string spalte_i2, bool doframe, VdConstHorJust ausrichtVorSetzen, VdConstHorJust ausrichtNachSetzen)
        => ZeileFuellen_Umbrechen(spalte_i, spalte_i1, spalte_i2, doframe, ausrichtVorSetzen, ausrichtNachSetzen, HorizSpielabstandZEinh / Einheitenfaktor);

    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void ZeileFuellen_Umbrechen(string spalte_i, string spalte_i1, string spalte_i2, bool doframe = true, double spaltenbreite = -1)
    {
        PutString(spalte_i, doframe, spaltenbreite);
        PutString(spalte_i1, doframe, spaltenbreite);
        PutString(spalte_i2, doframe, spaltenbreite);
        NeueZeile();
    }

    /// <summary>
    /// Wenn Rahmen, muss es von der Plot-Textsize unabhängig sein, es soll auf jeder Graphik immer die volle Zellenbreite aufweisen.
    /// </summary>
    public vdText PutString(string str, bool doRahmen = true, double spaltenbreite = -1)
    {
        // -1 takes the stored column width, which is already in drawing units; any other value is
        // millimetres and is multiplied here. The column index advances in both cases.
        spaltenbreite = spaltenbreite == -1 ? Spaltenbreiten[Spaltenindex] : spaltenbreite * Einheitenfaktor;

        // Rahmen Zeichnen
        if (doRahmen)
        {
            // Corners run top-left, top-right, bottom-right, bottom-left, because the cursor marks
            // the top-left corner of the cell.
            Vertexes rectpoints = new(4)
            {
                CurrWritePos,
                CurrWritePos + SchreibRichtX_Skaliert * spaltenbreite,
                CurrWritePos + SchreibRichtX_Skaliert * spaltenbreite - SchreibRichtY_Skaliert * Zeilenhoehe,
                CurrWritePos - SchreibRichtY_Skaliert * Zeilenhoehe
            };
            vdPolyline rect = new(Doc, rectpoints);
            rect.Flag |= VdConstPlineFlag.pliFlagClosed;
            Doc.AddEntity(rect);
            rect.PenColor.ColorIndex = 6; // für ein einheitlicheres Bild
            Entities.Add(rect);

            if (Layer is not null) rect.Layer = Layer;

            rect.LineType = Linientyp;
        }

        // Einfügepunkt des Textes in der Zelle kalkulieren
        double x = CurrWritePos.x;
        // Left puts the text one gap in from the left edge, right puts it one gap short of the
        // right edge, and any other value centres it; only the x component of the x direction is
        // used.
        if (HorizAusricht == VdConstHorJust.vdTextHorLeft) x += SchreibRichtX_Skaliert.x * HorizSpielabstandZEinh;
        else if (HorizAusricht == VdConstHorJust.vdTextHorRight) x += SchreibRichtX_Skaliert.x * (spaltenbreite - HorizSpielabstandZEinh);
        else x += SchreibRichtX_Skaliert.x * spaltenbreite * 0.5;

        double y = CurrWritePos.y;
        // Baseline moves the text down by the gap, top moves it down by the row height minus the
        // gap, and any other value moves it to half the row height.
        if (VertAusricht == VdConstVerJust.vdTextVerBaseLine) y -= SchreibRichtY_Skaliert.y * VertSpielabstandZEinh;
        else if (VertAusricht == VdConstVerJust.vdTextVerTop) y -= SchreibRichtY_Skaliert.y * (Zeilenhoehe - VertSpielabstandZEinh);
        else y -= SchreibRichtY_Skaliert.y * Zeilenhoehe * 0.5;

        gPoint insPt = new(x, y);

        // A text object is built and returned even for a null string, but it is added to the
        // document and to Entities only when the string is not null.
        var resultText = new vdText(Doc, str, insPt, Schriftgroesse, HorizAusricht, VertAusricht, Textstil);
        if (str is not null)
        {
            Doc.AddEntity(resultText);
            resultText.HorJustify = HorizAusricht;
            resultText.VerJustify = VertAusricht;
            resultText.Style = Textstil;
            resultText.PenColor.ColorIndex = 6; // Für ein einheitlicheres Bild
            Entities.Add(resultText);

            if (Layer is not null) resultText.Layer = Layer;
        }

        // The cursor advances even when nothing was drawn, so a null string without a frame skips
        // a cell.
        CurrWritePos += SchreibRichtX_Skaliert * spaltenbreite;
        Spaltenindex++;
        return resultText;
    }

    /// <summary> Sinvolle Anwendungsfälle: Eine Spalte überspringen / geschriebenen Text in Zellenspalte zurückkopieren </summary>
    public void SetCursor(gPoint pt, bool nurX = false)
    {
        // With nurX only the x coordinate of the current point is changed; otherwise the cursor
        // shares the caller's gPoint object.
        if (nurX) CurrWritePos.x = pt.x;
        else CurrWritePos = pt;
    }
}
