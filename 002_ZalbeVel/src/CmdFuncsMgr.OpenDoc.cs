/*
 * Opens or reuses the active CAD document for a phase and location and prepares it for editing.
 * When no document exists or the requested path differs from the last one applied, the file is
 * ensured and loaded or reopened, and render, layer-lock, unit and text-style settings are
 * applied. Otherwise only the modified flag is captured. Both paths then update the ready phase,
 * layer selectability and visibility, layout layer protection and the input controls, redraw, and
 * restore the modified flag so that this setup alone does not mark the document as changed.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ZalbeVel;
using Melmeren;
using Microsoft.CodeAnalysis;
using MiviTro.Geometry;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using MiviTro.Render;
using static SharedVDraw.UnsafeAccess;
using LUnitType = MiviTro.Geometry.LUnits.LUnitType;

namespace ZalbeVel;

partial class CmdFuncsMgr
{
    /// <summary>
    /// Returns false only when the CAD file cannot be ensured or read. Every other path returns
    /// true.
    /// </summary>
    public static bool OpenDoc(Bamlayerkenner phase, Melmeren.Lage2CharsEN lage, string cadDateipfad)
    {
        vdDocument? neudoc = Gl.Doc();

        // This one label names the location for both layer toggles further down.
        string lageBezeichnung = lage.ToStr(new Optional<(string, string)>(("", "")));

        Bool3states docIsModified;
        // Full setup runs only on the first load or a path change, so calling again with the same
        // path just re-applies the phase-dependent layer state.
        if (neudoc == null || cadDateipfad != Gl.ZuletztgesetzterDateipfadCAD)
        {
            if (!CADDateiSicherstellen(cadDateipfad, out bool docIsNeuErstellt))
                return false;

            // Dokument neu erstellen
            if (neudoc == null)
            {
                // A null result from reading means there is no document to activate, so the method
                // returns false before touching any control.
                neudoc = VdDocumentExts.Dateilesen(cadDateipfad, "OpenDoc", true);
                if (neudoc == null) return false;
                Gl.VD.VDctrl.SetActiveDocument(neudoc);
            }
            else neudoc.Open(cadDateipfad);

            // The flag is captured before any setting below is changed, because those changes can
            // set it. The check before the return uses this captured value.
            docIsModified = neudoc.IsModified.ToBool3states();
            Optional<Color> hintergrundfarbe = default;
            ParentMDI.TastenhintergrundfarbenKontrollieren(hintergrundfarbe, (Gl.MdiParent.ortho, Tastenstatus.Betaetigbarer(neudoc.OrthoMode)),
                                                                              (Gl.MdiParent.Fill , Tastenstatus.Betaetigbarer(neudoc.GlobalRenderProperties.ShowHatches)));
            Rollsymboldaten.BlockenbestandSicherstellen(neudoc);

            neudoc.Redraw(false);

            neudoc.GlobalRenderProperties.EnableMiddleGripForPolylines = true;
            PreSettings.AnwendenIm(neudoc);
            SetzeEinheitsbezogenen(neudoc, docIsNeuErstellt);

            neudoc.ActiveLayOut   .SelectionPreview = PreSettings.SelPreview ? vdRenderGlobalProperties.SelectionPreviewFlags.SHOW
                                                                             : vdRenderGlobalProperties.SelectionPreviewFlags.NOTHING;
            neudoc.LockLayerMethod ^= vdDocument.LockLayerMethodEnum.FEATURE_LINES;
            neudoc.LockLayerMethod ^= vdDocument.LockLayerMethodEnum.FEATURE_PAPERSPACE;
            neudoc.LockLayerMethod  = vdDocument.LockLayerMethodEnum.FEATURE_PAPERSPACE
                                    | vdDocument.LockLayerMethodEnum.KEEP_NONWORKING
                                    | vdDocument.LockLayerMethodEnum.SHOW_PAPER_BORDER;      // Papierrand 

            SetzeAktiverSchriftart(neudoc);

            Bamlayerkenner.StandardfarbenNeusetzen();

            // The path is recorded only after setup has finished, so a later call with the same
            // path skips the reload.
            Gl.ZuletztgesetzterDateipfadCAD = cadDateipfad;

            BaumansichtMgr.UpdateKnotenordnungheitsfarbgebung(Melmeren.EnumflagAll._0);
        }
        else docIsModified = neudoc.IsModified.ToBool3states();

        // The ready phase comes from the last error-free stage of this location.
        Gl.CurrReadyphase = Gl.ZuletztFehlerfreieStufe(lage.ToLageDE());

        LayerMgr.WaehlbarkeitsumschaltungZugunstenVon        (lageBezeichnung, phase);
        LayerMgr.SichtbarkeitsumschaltungZugunstenVon        ((new Beschreibungssatz<Lage2CharsEN>(lage, lageBezeichnung), phase));
        PlanlayoutMgr.LayerschutzstatusVerwalten(phase, false, Bool.True);

        neudoc.OsnapDialogKey = Keys.Tab;
        neudoc.ActionControl   = Gl.VD.BaseControl();

        SetzeSichtbarkeitFuerUeberrollbareLoecherBei(phase, lage);

        neudoc.Redraw(true);
        // If the document was unmodified before this call, the flag is cleared again so the
        // configuration steps do not count as user edits.
        if (!docIsModified.IsTrue()) neudoc.IsModified = false;

        return true;

        // Imperial projects get ARCHITECTURAL for document, dimension-style and active-dimension
        // units, and all other projects get DECIMAL. The three values are written together, and
        // only when at least one differs.
        void SetzeEinheitsbezogenen(vdDocument doc, bool docIsNeuErstellt)
        {
            (LUnitType lunitsAnsollT, LUnitType zweigeinheitenAnsollT, LUnitType masseinheitenAnsollT) = Gl.AktuellesProjekt.Imperialeinheiten
                                                                       ? (LUnitType.ARCHITECTURAL, LUnitType.ARCHITECTURAL, LUnitType.ARCHITECTURAL)
                                                                       : (LUnitType.DECIMAL      , LUnitType.DECIMAL      , LUnitType.DECIMAL      );
            LUnitType lunitsActUT            = doc.lunits.UType;
            LUnitType zweigeinheitenActUT = doc.DimStyles.lunits.UType;
            LUnitType      masseinheitenActUT = doc.ActiveDimStyle.DimLunit;

            if (lunitsActUT != lunitsAnsollT || zweigeinheitenActUT != zweigeinheitenAnsollT || masseinheitenActUT != masseinheitenAnsollT)
            {
                (doc                 .lunits.UType,
                 doc.DimStyles    .lunits.UType,
                 doc.ActiveDimStyle.DimLunit)
                 =                   (lunitsAnsollT, zweigeinheitenAnsollT, masseinheitenAnsollT);
            }

            // Only a newly created file named CADFile.vdcl gets dimension defaults. Metric gets
            // text height 0.25 with scale 1000, and imperial gets 0.875 with scale 12, judged
            // after the units above were set.
            if (docIsNeuErstellt && Path.GetFileName(doc.FileName).SequenceEqual("CADFile.vdcl"))
            {
                if (!doc.IsInImperialUnits()) (doc.ActiveDimStyle.TextHeight, doc.ActiveDimStyle.ScaleFactor) = (0.25f , 1000f);
                else                          (doc.ActiveDimStyle.TextHeight, doc.ActiveDimStyle.ScaleFactor) = (0.875f,   12f);
            }
        }

        void SetzeAktiverSchriftart(vdDocument doc)
        {
            // The assignment inside the condition sets the active style to the lookup result. When
            // that result is null, a one-unit-high ARIAL style is created and made active.
            if ((doc.ActiveTextStyle = doc.TextStyles.FindName_("ARIAL_bold")) != null) return;

            vdTextstyle sta = doc.TextStyles.Add("ARIAL_bold");
            sta.FontFile = "ARIAL";
            sta.Height = 1.0;
            doc.ActiveTextStyle = sta;
        }
    }
}
