/*
 * Dialog for creating a reinforcement-field outline, where the user either enters an offset
 * (optionally used as edge concrete cover) or picks one layer to copy from. The four copy
 * checkboxes behave as a mutually exclusive group through KopierquelloptionCheckChanged, which
 * records the chosen index and locks the offset inputs. Load reads the offset and centering flag
 * from the document and, for IFC sources or layers marked for copying, clicks OK at once. OK
 * writes both values back, and callers then read Kopierquelle and Eingabeoffset. Every offset
 * parse goes through TryParseOffset, which reports failures itself.
 */
using Melmeren;
using Microsoft.CodeAnalysis;
using SharedVDraw;
using System;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using System.Xml.XPath;
using MiviTro.Geometry;
using MiviTro.Professional.Constants;
using MiviTro.Professional.ConstantsOBJECTS;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;

namespace ZalbeVel;

public partial class BewFUDlg : GenericForm
{
    #region Felder, Eigenschaften, Konstruktor

    /// <summary>
    /// Copy checkboxes indexed by layer number, filled in the constructor and read by the check
    /// handler and by Load.
    /// </summary>
    private readonly Lagencontainer<CheckBox> Kopierquelloptionen;
    /// <summary>
    /// Index of the checked copy source, or 0 when none is checked; Kopierquelle converts it to
    /// LageDE.
    /// </summary>
    private byte KopierquelleILage;
    /// <summary>
    /// Set while the other boxes are being unchecked, so the CheckedChanged events this raises
    /// return early instead of resetting KopierquelleILage.
    /// </summary>
    private bool KopierquelloptionCheckChangedIgnorieren;
    /// <summary>
    /// Fixed at construction; it selects inch parsing, the unit label and the cover limits.
    /// </summary>
    private readonly bool Imperial;

    #region Übersetzungen

    /// <summary>
    /// Translated once and used as the caption of every offset-related message box.
    /// </summary>
    private static readonly string BewehrungsfeldoffsetSatz = BamSprache.Uebersetzung(1280, "Bewehrungsfeld-Offset");
    private static readonly string AlsRandbetondeckungVerwendenSatz = BamSprache.Uebersetzung(584, "Als Rand-Betondeckung verwenden");

    #endregion

    public BewFUDlg( Lagenstruktur<bool> kopierquelloptionenBetätigbarkeiten)
    {
        InitializeComponent();

        Imperial = Gl.Doc().IsInImperialUnits();

        Kopierquelloptionen = new Lagencontainer<CheckBox>( copy_oxsi, copy_oeta, copy_uxsi, copy_ueta );

        // Index 0 is skipped; only indices from 1 take their enabled state from the caller's
        // structure.
        for( int iLage = 1; iLage < Kopierquelloptionen.Length; iLage++ )
        {
            Kopierquelloptionen[iLage].Enabled = kopierquelloptionenBetätigbarkeiten[iLage];
        }
    }

    #endregion

    #region Properties

    public LageDE Kopierquelle()
    {
        // Values above 4 fall back to the default LageDE, and 0 (no source) casts to LageDE's zero
        // value.
        if( KopierquelleILage <= 4 )
        {
            return (LageDE)KopierquelleILage;
        }
        else
        {
            return default;
        }
    }

    internal Optional<(float Offset, bool AlsRandbetondeckungVerwenden)> Eingabeoffset()
    {
        float offsetWert;

        // A failed parse has already shown its error message, so callers only see an empty
        // Optional.
        if( !this.TryParseOffset( offset.Text, out offsetWert ) )
        {
            return default;
        }

        return (offsetWert, cboxOffsetIsBetondeckungZumRand.Checked);
    }

    private void KopierquelloptionCheckChanged( object sender )
    {
        if( KopierquelloptionCheckChangedIgnorieren || sender is not CheckBox auswahl )
        {
            return;
        }

        KopierquelloptionCheckChangedIgnorieren = true;

        // Example: checking copy_oeta stores its index, clears the other three boxes, shows OK
        // instead of the generation text and locks centering.
        if( auswahl.Checked )
        {
            foreach( var (iLage, kopierquelloption) in Kopierquelloptionen.EnumeratFromLage1() )
            {
                if( kopierquelloption == auswahl )
                {
                    KopierquelleILage = iLage;
                    continue;
                }

                kopierquelloption.Checked = false;
            }

            OK_button.Text = "OK";
            cboxStabverteilungImBFUmrZentrieren.Enabled = false;
        }
        else
        {
            // With no copy source the outline is generated, so centering becomes adjustable again.
            KopierquelleILage = 0;
            OK_button.Text = SprachenMgr.Generierung;
            cboxStabverteilungImBFUmrZentrieren.Enabled = true;
        }

        // Both offset controls are enabled exactly when no copy source is checked.
        cboxOffsetIsBetondeckungZumRand.Enabled = offset.Enabled = !auswahl.Checked;

        KopierquelloptionCheckChangedIgnorieren = false;
    }

    #endregion

    #region Ereignisbehandlung

    private void copy_ueta_CheckedChanged( object sender, EventArgs e )
    {
        this.KopierquelloptionCheckChanged( sender );
    }

    private void copy_uxsi_CheckedChanged( object sender, EventArgs e )
    {
        this.KopierquelloptionCheckChanged( sender );
    }

    private void copy_oeta_CheckedChanged( object sender, EventArgs e )
    {
        this.KopierquelloptionCheckChanged( sender );
    }

    private void copy_oxsi_CheckedChanged( object sender, EventArgs e )
    {
        this.KopierquelloptionCheckChanged( sender );
    }

    private void cboxOffsetIsBetondeckungZumRand_CheckedChanged( object sender, EventArgs e )
    {
        // Unchecking needs no validation; this also ends the second call raised when the box is
        // cleared below.
        if( !cboxOffsetIsBetondeckungZumRand.Checked )
        {
            return;
        }

        bool offsetIsNOK;
        float offsetWert;

        // The assignment records a parse failure; TryParseOffset has already shown its message, so
        // that branch is empty.
        if( offsetIsNOK = !this.TryParseOffset( offset.Text, out offsetWert ) )
        {
        }
        else if( !Validierung.BetondeckungOK( offsetWert, this.Imperial, out var grenzwerte ) )
        {
            MsgBox.Stop( SprachenMgr.EingabewertMussZwischenMinUndMaxliegen_( grenzwerte.Min, grenzwerte.Max, 3, 36 ), BewehrungsfeldoffsetSatz );

            offsetIsNOK = true;
        }

        if( offsetIsNOK )
        {
            cboxOffsetIsBetondeckungZumRand.Checked = false;
        }
    }

    private void BewFUDlg_Load( object sender, EventArgs e )
    {
        Gl.AktuellesBauteil_DateilesenFallPfadAbweichendVomBaumstruktur();

        Bauteil bt = Gl.AktuellesBauteil;

        LageDE lage = LagenMgr.Lage( (string)null );

        // Lower layers take the stored offset from Cu, upper ones from Co.
        float offset = Bauteil.Layer0XPropBewFeldOffset( BamLage.IsUnten( lage ) ? bt.Cu : bt.Co );

        // IFC-sourced components use a fixed offset of 0 that cannot be edited.
        if( bt.BewQuelle.IsIFC() )
        {
            this.offset.Enabled = false;
            offset = 0;
        }

        this.offset.Text = offset.ToStringEN();

        // Setting Checked raises the CheckedChanged handler, which re-validates the same value;
        // this condition keeps an out-of-range stored value from checking the box.
        if( BamGlo.Bauteil.BewFUmrRandabstandIsBetondeckungZumRand && Validierung.BetondeckungOK( offset, this.Imperial, out var grenzwerte ) )
        {
            cboxOffsetIsBetondeckungZumRand.Checked = true;
        }

        if( this.Imperial )
        {
            labelOffsetUnit.Text = "in";
        }

        SprachenMgr.TranslateForm( this, false );

        FensterlayoutWiederherstellen();

        #region Texte für UI-Elemente abhängig von Lage befüllen

        foreach( var i in LagenMgr.EinzelBewehrungslagenDE )
        {
            int i_Int = (int)i;
            var richtStr = new Zeichenfolge( LagenMgr.LageRichtString( i ) );
            var kopierQuell = this.Kopierquelloptionen[i_Int];

            // Runs after TranslateForm, so the direction string is appended to the already
            // translated base text.
            kopierQuell.Text = BamSprache.Uebersetzung( 1339, $"{kopierQuell.Text} {richtStr}", true, richtStr );
        }

        #endregion

        this.OK_button.Text = SprachenMgr.Generierung;

        this.cboxStabverteilungImBFUmrZentrieren.Checked = Gl.Doc().Layer_0().GetXPropBool( "stabfeldzentrieren", true );

        // IFC-Import-Konstruktion und Einzelübernahme werden direkt ausgeführt

        if( bt.BewQuelle.IsIFC() )
        {
            // PerformClick runs OK_button_Click, which saves the 0 offset and closes the dialog
            // without user input.
            this.OK_button.PerformClick();
        }
        else if( bt.LageKopieren[lage] )
        {
            // Checking the matching box runs KopierquelloptionCheckChanged, which records the copy
            // source before the automatic OK click.
            switch( lage )
            {
                case LageDE.ULage:
                    this.copy_uxsi.Checked = true;
                    break;

                case LageDE.URichtung:
                    this.copy_ueta.Checked = true;
                    break;

                case LageDE.OLage:
                    this.copy_oxsi.Checked = true;
                    break;

                case LageDE.ORichtung:
                    this.copy_oeta.Checked = true;
                    break;
            }

            this.OK_button.PerformClick();
        }
    }

    private void OK_button_Click( object sender, EventArgs e )
    {
        // On an invalid offset the dialog stays open, and the message has already been shown.
        if( !this.TryParseOffset( offset.Text, out float offsetWert ) )
        {
            return;
        }

        // The offset is stored even when a copy source is selected and the field is disabled.
        Bauteil.SetzeLayer0XPropZahl( "offset", offsetWert );

        Gl.Doc().Layer_0().SetXPropBool( "stabfeldzentrieren", cboxStabverteilungImBFUmrZentrieren.Checked );

        this.DialogResult = DialogResult.OK;
        this.Close();
    }

    /// <summary>einmalig beim Schließen des Formulars</summary>
    private void BewFUDlg_FormClosed( object sender, FormClosedEventArgs e )
    {
        this.FensterlayoutSpeichern();
    }

    private void offset_Validating( object sender, CancelEventArgs e )
    {
        // The parse runs only for its error message on invalid input; the result is discarded and
        // e is not cancelled.
        this.TryParseOffset( offset.Text, out var offsetWert );
    }

    private void offset_MouseLeave( object sender, EventArgs e )
    {
        float offsetWert;

        // Invalid text keeps focus in the field, while valid text re-runs the cover check so an
        // out-of-range value clears the checkbox.
        if( !this.TryParseOffset( offset.Text, out offsetWert ) )
        {
            offset.Focus();

            return;
        }

        cboxOffsetIsBetondeckungZumRand_CheckedChanged( sender, e );
    }

    private void BewFUDlg_FormClosing( object sender, FormClosingEventArgs e )
    {
        // An unparsable offset blocks closing by any route, including the OK button.
        if( !this.TryParseOffset( offset.Text, out var offsetWert ) )
        {
            e.Cancel = true;
        }

        // Only a user close without OK, while the component still uses the offset as edge cover
        // but the box is unchecked, asks whether to turn that setting off; Yes clears it and
        // writes the component file.
        if( e.CloseReason == CloseReason.UserClosing && DialogResult != DialogResult.OK
            && BamGlo.Bauteil.BewFUmrRandabstandIsBetondeckungZumRand
            && !cboxOffsetIsBetondeckungZumRand.Checked )
        {
            if( MsgBox.Ask( SprachenMgr.AktuellerStand + ": " + AlsRandbetondeckungVerwendenSatz + "."
                            + Environment.NewLine + BamSprache.Uebersetzung( 286, "Frage" ) + ": "
                            + BamSprache.Uebersetzung( 1552, "Deaktivieren" ) + "?", BewehrungsfeldoffsetSatz ) == DialogResult.Yes )
            {
                BamGlo.Bauteil.BewFUmrRandabstandIsBetondeckungZumRand = false;
                BamGlo.Bauteil.WriteFile();
            }
        }
    }

    #endregion

    #region private Methoden

    private bool TryParseOffset( string offsetText, out float offsetWert )
    {
        // Imperial text is read as a foot-inch-fraction total in inches and metric text as a plain
        // number; either failure shows the input-error message here, so callers need not report
        // it.
        if( !(this.Imperial ? FootInchFractionSys.TryParseTotalInch<float>( offsetText, out offsetWert ) : offsetText.TryParse( out offsetWert )) )
        {
            MsgBox.InformError( SprachenMgr.Eingabefehler + ": " + SprachenMgr.UngueltigerWertAusrufzeichen, BewehrungsfeldoffsetSatz );

            return false;
        }

        return true;
    }

    #endregion
}
