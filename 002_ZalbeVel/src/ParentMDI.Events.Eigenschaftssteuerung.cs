/*
 * Event handlers of the main MDI form that keep the object-snap menu, the polar-tracking button
 * and several toolbar, tree-view and context-menu controls in step with drawing-document state
 * reached through Gl.Doc(). A snap click flips the enabled flag of the matching OSnapMgr.SnapModes
 * entry and copies it to the menu item's check mark. The "all" and "none" entries act as overrides
 * that block single toggles while either is checked. The polar-tracking handlers all lead into
 * otrack_Click, which reads an angle from toolStripTextBox1, writes PolarTrackAngle, SnapAngle and
 * PolarTrack onto the document and stores an undo group. Button colouring goes through
 * Tastenhintergrundauswahl, which serves both SetzeTastenstatus and the batch method
 * TastenhintergrundfarbenKontrollieren.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Melmeren;

using SharedVDraw;

#pragma warning disable CA1416
namespace ZalbeVel;

public sealed partial class ParentMDI : GenericForm
{
    /// <summary>
    /// Each of these handlers passes the clicked item and its snap mode to
    /// SetzeObjektfangshakenstatus, which toggles that mode; the null-forgiving cast relies on the
    /// sender being a ToolStripMenuItem.
    /// </summary>
    private void OsnapGeomCen_Click(object sender, EventArgs e) => SetzeObjektfangshakenstatus((sender as ToolStripMenuItem)!, MiviTro.Geometry.OsnapMode.GeomCen);
    private void OsnapNode_Click(object sender, EventArgs e) => SetzeObjektfangshakenstatus((sender as ToolStripMenuItem)!, MiviTro.Geometry.OsnapMode.Node);
    private void OsnapTan_Click(object sender, EventArgs e) => SetzeObjektfangshakenstatus((sender as ToolStripMenuItem)!, MiviTro.Geometry.OsnapMode.Tan);
    private void OsnapQuad_Click(object sender, EventArgs e) => SetzeObjektfangshakenstatus((sender as ToolStripMenuItem)!, MiviTro.Geometry.OsnapMode.Qua);
    private void OsnapIns_Click(object sender, EventArgs e) => SetzeObjektfangshakenstatus((sender as ToolStripMenuItem)!, MiviTro.Geometry.OsnapMode.Ins);
    private void OsnapNea_Click(object sender, EventArgs e) => SetzeObjektfangshakenstatus((sender as ToolStripMenuItem)!, MiviTro.Geometry.OsnapMode.Nea);
    private void OsnapExt_Click(object sender, EventArgs e) => SetzeObjektfangshakenstatus((sender as ToolStripMenuItem)!, MiviTro.Geometry.OsnapMode.Ext);
    private void OsnapAppInter_Click(object sender, EventArgs e) => SetzeObjektfangshakenstatus((sender as ToolStripMenuItem)!, MiviTro.Geometry.OsnapMode.AppInt);
    /// <summary>
    /// Enables the "all" entry and disables the "none" entry in OSnapMgr, then checks every item in
    /// the snap drop-down.
    /// </summary>
    void OsnapAll_Click(object sender, EventArgs e)
    {
        var iAll = OSnapMgr.IndexAll;
        OSnapMgr.SnapModes[iAll].mode = OSnapMgr.SnapModes[iAll].mode;
        OSnapMgr.SnapModes[iAll].enabled = true;
        var iNone = OSnapMgr.IndexNone;
        OSnapMgr.SnapModes[iNone].mode = OSnapMgr.SnapModes[iNone].mode;
        OSnapMgr.SnapModes[iNone].enabled = false;
        foreach (ToolStripMenuItem objektfangauswahl in EinstellungOsnap.DropDownItems)
            objektfangauswahl.Checked = true;
        // These four items are unchecked after the loop, so they end up cleared whatever the loop
        // set on them.
        OsnapNone.Checked = false;
        OsnapDeactivate.Checked = false;
        Schliessen.Checked = false;
        EinstellungOtrack.Checked = false;
    }
    private void EinstellungOsnap_DropDownOpening(object sender, EventArgs e) { }

    /// <summary>
    /// Counterpart of OsnapAll_Click: it enables "none", disables "all", unchecks every drop-down
    /// item and then checks only OsnapNone. While OsnapNone stays checked, single mode clicks are
    /// ignored by SetzeObjektfangshakenstatus.
    /// </summary>
    private void OsnapNone_Click(object sender, EventArgs e)
    {
        var iAll = OSnapMgr.IndexAll;
        OSnapMgr.SnapModes[iAll].mode = OSnapMgr.SnapModes[iAll].mode;
        OSnapMgr.SnapModes[iAll].enabled = false;
        var iNone = OSnapMgr.IndexNone;
        OSnapMgr.SnapModes[iNone].mode = OSnapMgr.SnapModes[iNone].mode;
        OSnapMgr.SnapModes[iNone].enabled = true;
        foreach (ToolStripMenuItem objektfangauswahl in EinstellungOsnap.DropDownItems)
            objektfangauswahl.Checked = false;
        OsnapAll.Checked = false;
        OsnapNone.Checked = true;
    }
    /// <summary>
    /// Snapping is first switched off in the global state, and then OSnapMgr is reset and the check
    /// marks are cleared.
    /// </summary>
    private void OsnapDeactivate_Click(object sender, EventArgs e)
    {
        Gl.SetOSnap(MiviTro.Geometry.OsnapMode.Off);
        SetzeObjektfangshakenstatusAus();
    }
    /// <summary>
    /// Resets the snap modes with OSnapMgr.SetDefault and unchecks each drop-down item. Any
    /// exception from either step is swallowed, so callers see no failure, and the check marks may
    /// be left only partly cleared.
    /// </summary>
    internal void SetzeObjektfangshakenstatusAus()
    {
        try
        {
            OSnapMgr.SetDefault();
            foreach (ToolStripMenuItem objektfangauswahl in EinstellungOsnap.DropDownItems)
                objektfangauswahl.Checked = false;
        }
        catch
        { }
    }

    /// <summary>
    /// Finds the first SnapModes entry whose mode equals the requested one, inverts its enabled
    /// flag and copies the new value onto the menu item's check mark. Nothing happens while the all
    /// or none override is checked, or when no entry matches. Example: if End is enabled, a click
    /// sets enabled to false and unchecks the item.
    /// </summary>
    private void SetzeObjektfangshakenstatus(ToolStripMenuItem sender, MiviTro.Geometry.OsnapMode mode)
    {
        if (OsnapNone.Checked || OsnapAll.Checked) return;
        for (int i = 0; i < OSnapMgr.SnapModes.Length; i++)
        {
            if (OSnapMgr.SnapModes[i].mode == mode)
            {
                var current = OSnapMgr.SnapModes[i].enabled;
                var newEnable = !current;
                sender.Checked = newEnable;
                OSnapMgr.SnapModes[i].mode = OSnapMgr.SnapModes[i].mode;
                OSnapMgr.SnapModes[i].enabled = newEnable;
                return;
            }
        }
    }

    /// <summary>
    /// SetzeObjektfangshakenstatus toggles rather than sets, so each of End, Mid and Per ends up on
    /// only if it was off before. A second call turns them off again, and nothing changes while all
    /// or none is checked.
    /// </summary>
    internal void SchalteDefaultObjektfaengeEin()
    {
        SetzeObjektfangshakenstatus(OsnapEnd, MiviTro.Geometry.OsnapMode.End);
        SetzeObjektfangshakenstatus(OsnapMid, MiviTro.Geometry.OsnapMode.Mid);
        SetzeObjektfangshakenstatus(OsnapPep, MiviTro.Geometry.OsnapMode.Per);
    }
    /// <summary>
    /// The check mark records whether ".par" was sent. A second click cancels the document's
    /// current command action, whatever command that is, and clears the mark.
    /// </summary>
    private void OsnapParallel_Click(object sender, EventArgs e)
    {
        if (!OsnapParallel.Checked)
        {
            Gl.Doc().SendCommandActionString(".par");
            OsnapParallel.Checked = true;
        }
        else
        {
            Gl.Doc().CommandAction.Cancel();
            OsnapParallel.Checked = false;
        }
    }

    private void Schliessen_Click(object sender, EventArgs e) => EinstellungOsnap.DropDown.Close();

    /// <summary>
    /// When the snap drop-down closes, CmdFuncsMgr learns whether an all or none override is
    /// active; null is passed as the first argument.
    /// </summary>
    private void EinstellungOsnap_DropDownClosed(object sender, EventArgs e) => CmdFuncsMgr.OsnapClicked(null, OsnapNone.Checked || OsnapAll.Checked);

    #region Polare Spurverfolgung
    /// <summary>
    /// CmdFuncsMgr handles ortho first, so otrack_Click then sees the updated OrthoMode. The
    /// PolarTrack toggle there runs only if this item's text differs from the three tracking
    /// entries.
    /// </summary>
    private void ortho_Click(object sender, EventArgs e)
    {
        CmdFuncsMgr.OrthoClicked();
        otrack_Click(sender, e);
    }

    /// <summary>
    /// Shared path for every polar-tracking control. It validates the angle text, sets the track
    /// and snap angles, toggles PolarTrack only for senders that are not angle controls, and stores
    /// an undo group.
    /// </summary>
    private void otrack_Click(object sender, EventArgs e)
    {
        var doc = Gl.Doc();
        // PolarTrackAngle is reset to 0 before the parse, so unparseable text returns early with
        // the angle left at 0 and nothing else changed.
        doc.PolarTrackAngle = 0;
        var parseSucc = Zahlen_.TryParse<double>(toolStripTextBox1.Text, out double hilfswertWinkel);
        // An empty text box is accepted just like a successful parse.
        if (toolStripTextBox1.Text == "" || parseSucc == true)
        {
            doc.PolarTrackAngle = Math.PI / 2;
            // Only the value coming from the line-selection button is used as it stands; typed
            // values pass through GradInRad.
            doc.SnapAngle = sender == tsmiBtnSelectOtrackLine ? hilfswertWinkel : hilfswertWinkel.GradInRad();
        }
        else
            return;
        doc.PolarTrackLock = false;

        // For a ToolStripItem, ToString returns its Text, so the sender is identified by comparing
        // texts.
        var senderText = sender.ToString();
        // Calls from the angle box, the "0" item or the line-selection item only update angles;
        // any other sender, such as the otrack button, also flips PolarTrack.
        if (senderText != toolStripTextBox1.Text && senderText != toolStripMenuItem1.Text && senderText != tsmiBtnSelectOtrackLine.Text)
        {
            // PolarTrack turns on only if it was off and ortho mode is off. With ortho on, it is
            // forced off and the history line explains why.
            doc.PolarTrack = !doc.PolarTrack && !doc.OrthoMode; // Umschalter
            if (!doc.PolarTrack && doc.OrthoMode)
                Befehlszeile.History.Text = "Orthomodus ein, Polare Spurverfolgung aus.";
            SetzeTastenstatus(Gl.MdiParent.otrack, doc.PolarTrack);
        }
        // The undo group is stored on every path that passed the angle check, including calls that
        // only changed angles.
        doc.UndoHistory.StoreUndoGroup(false);
    }
    private void toolStripMenuItem1_Click(object sender, EventArgs e) // `Festlegung bei '0'
    {
        // The check mark is flipped here; otrack_Click then only re-applies the angles, because
        // this sender's text matches toolStripMenuItem1.Text.
        var neuerStatusVorher = !toolStripMenuItem1.Checked;
        toolStripMenuItem1.Checked = neuerStatusVorher;
        otrack_Click(sender, e);
    }
    /// <summary>
    /// Asks the user to pick a line and writes its start-to-end angle into the text box through
    /// ToStringEN. It then reruns otrack_Click with this item as sender, so the angle skips
    /// GradInRad and PolarTrack is not toggled. A null result leaves everything unchanged.
    /// </summary>
    private void tsmiBtnSelectOtrackLine_Click(object sender, EventArgs e)
    {
        var doc = Gl.Doc();
        var line = doc.ExtractLineSegmentFromUserSelection(Melmeren.BamSprache.Uebersetzung(1793, "Linie auswählen"));
        if (line != null)
        {
            toolStripTextBox1.Text = line.StartPoint.GetAngle(line.EndPoint).ToStringEN();
            otrack_Click(tsmiBtnSelectOtrackLine, e);
            // The extracted segment is disposed only after its angle has been read and applied.
            line.Dispose();
        }
    }

    /// <summary>
    /// Colours and enables one toolbar button; the button is enabled only when tastenberuehrbarkeit
    /// equals Schaltzustand.Ein.
    /// </summary>
    public static void SetzeTastenstatus(ToolStripDropDownButton taste, bool tastenfunktionIsAktuellEingeschaltet, Schaltzustand tastenberuehrbarkeit = Schaltzustand.Ein, in Microsoft.CodeAnalysis.Optional<Color> hintergrundFuerAusgeschaltetenModus = default)
    {
        taste.BackColor = Tastenhintergrundauswahl(tastenfunktionIsAktuellEingeschaltet, in hintergrundFuerAusgeschaltetenModus);
        taste.Enabled = tastenberuehrbarkeit == Schaltzustand.Ein;
    }

    /// <summary>
    /// Active buttons always get TastenfunktionAktivstatusFarbe. Inactive ones get the supplied
    /// colour if it HasValue, else the main form's BackColor, else SystemColors.Control when
    /// Gl.MdiParent is null.
    /// </summary>
    private static Color Tastenhintergrundauswahl(bool tastenfunktionIsAktuellEingeschaltet, in Microsoft.CodeAnalysis.Optional<Color> hintergrundFuerAusgeschaltetenModus)
        => tastenfunktionIsAktuellEingeschaltet
            ? TastenfunktionAktivstatusFarbe
            : hintergrundFuerAusgeschaltetenModus.HasValue ? hintergrundFuerAusgeschaltetenModus.Value : Gl.MdiParent?.BackColor ?? SystemColors.Control;

    /// <summary>
    /// Both colours are worked out once before the loop. Each button's BackColor and Enabled are
    /// then written only when they differ, so unchanged buttons are left untouched; an empty span
    /// does nothing.
    /// </summary>
    internal static void TastenhintergrundfarbenKontrollieren(in Microsoft.CodeAnalysis.Optional<Color> hintergrundFuerAusgeschaltetenModus = default, params ReadOnlySpan<(ToolStripDropDownButton taste, Tastenstatus status)> ziele)
    {
        var hintergrundfarbeAktiv = Tastenhintergrundauswahl(true, in hintergrundFuerAusgeschaltetenModus);
        var hintergrundfarbeInaktiv = Tastenhintergrundauswahl(false, in hintergrundFuerAusgeschaltetenModus);
        foreach (var (taste, status) in ziele)
        {
            var farbe = status.HinterlegteFunktionAktiv ? hintergrundfarbeAktiv : hintergrundfarbeInaktiv;
            if (taste.BackColor != farbe)
            {
                taste.BackColor = farbe;
            }

            if (taste.Enabled != status.Betaetigbar)
            {
                taste.Enabled = status.Betaetigbar;
            }
        }
    }

    /// <summary>
    /// Only End and Int are mirrored into menu check marks; every other mode falls through the
    /// switch unchanged.
    /// </summary>
    public void SetOsmodeCheck(MiviTro.Geometry.OsnapMode osm, bool isosmodeon)
    {
        switch (osm)
        {
            case MiviTro.Geometry.OsnapMode.End:
                OsnapEnd.Checked = isosmodeon; break;
            case MiviTro.Geometry.OsnapMode.Int:
                OsnapInter.Checked = isosmodeon; break;
        }
    }
    #endregion

    #region Treeview-Einstellungen

    /// <summary>
    /// When the tree has no focus, the selected node is still painted as selected: a grey fill, a
    /// focus rectangle, and highlight-coloured text in the node's own font or else the tree's font.
    /// All other nodes use default drawing.
    /// </summary>
    private void Navigationsbaum_DrawNode(object sender, DrawTreeNodeEventArgs e)
    {
        if (!e.Node.TreeView.Focused && e.Node == e.Node.TreeView.SelectedNode)
        {
            var font = e.Node.NodeFont ?? e.Node.TreeView.Font;
            e.Graphics.FillRectangle(Brushes.Gray, e.Bounds);
            ControlPaint.DrawFocusRectangle(e.Graphics, e.Bounds, SystemColors.HighlightText, SystemColors.Highlight);
            TextRenderer.DrawText(e.Graphics, e.Node.Text, font, e.Bounds, SystemColors.HighlightText);
        }
        else
        {
            e.DrawDefault = true;
        }
    }

    #endregion

    #region Ribbon-Befehle

    /// <summary>
    /// These menu entries forward to the existing toolbar handlers, so both paths share one
    /// implementation.
    /// </summary>
    private void voreinstellungenToolStripMenuItem1_Click(object sender, EventArgs e) => TB_settings_Click(sender, e);

    private void neuesProjektToolStripMenuItem_Click(object sender, EventArgs e) => TB_newProj_Click(sender, e);
    private void neuesBauteilToolStripMenuItem_Click(object sender, EventArgs e) => TB_newBt_Click(sender, e);
    private void externesProjektÖffnenToolStripMenuItem_Click(object sender, EventArgs e) => TB_openProj_Click(sender, e);
    private void projekteNeuladenToolStripMenuItem_Click(object sender, EventArgs e) => SyncBaumstruktur_Click(sender, e);
    private void programmVerlassenToolStripMenuItem_Click(object sender, EventArgs e) => TB_exit_Click(sender, e);

    private void infoToolStripMenuItem1_Click(object sender, EventArgs e) => TB_info_Click(sender, e);
    private void webseiteToolStripMenuItem_Click(object sender, EventArgs e) => TB_web_Click(sender, e);
    #endregion

    #region Verschieben / Andocken der Toolbars
    /// <summary>
    /// Opens the system-path dialog modally, at Bauteil or Projekt level respectively.
    /// </summary>
    private void tsItemBauteilKopieren_Click(object sender, EventArgs e) => new Dialogs.SystempfadDlg(Bauaufsichtsebene.Bauteil, true).ShowDialog();
    private void tsItemProjektKopieren_Click(object sender, EventArgs e) => new Dialogs.SystempfadDlg(Bauaufsichtsebene.Projekt, true).ShowDialog();

    /// <summary>
    /// Remembers in Gl.tsparent the panel a toolbar is dragged from; TB_EndDrag relies on this
    /// having run first.
    /// </summary>
    private void TB_BeginDrag(object sender, EventArgs e)
    {
        if (sender is ToolStrip ts)
            if (ts.Parent is ToolStripPanel parent)
                Gl.tsparent = parent;
    }
    /// <summary>
    /// If the toolbar ends up anywhere but its starting panel, including with no panel parent, it
    /// is joined back to the remembered panel.
    /// </summary>
    private void TB_EndDrag(object sender, EventArgs e)
    {
        if (sender is ToolStrip ts)
            if (ts.Parent as ToolStripPanel != Gl.tsparent)
                Gl.tsparent.Join(ts);
    }
    #endregion

    #region Toolstrip-Ausklapptasten
    private void Fill_Click(object sender, EventArgs e) => CmdFuncsMgr.SchraffursichtbarkeitUmschalten();
    private void Carpets_Click(object sender, EventArgs e) => CmdFuncsMgr.TeppichbewehrungsblockSichtbarkeitsschalter_Clicked();
    #endregion

    #region Tastertur

    /// <summary>
    /// Up and Down return unhandled so the tree navigates normally. Backspace shows the Tag of the
    /// node from Bauteilknoten(null) and consumes the key.
    /// </summary>
    private void Navigationsbaum_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Up) return;
        if (e.KeyCode == Keys.Down) return;
        if (e.KeyCode == Keys.Back)
        {
            MsgBox.Show(BaumansichtMgr.Bauteilknoten(null).Tag.ToString());
            e.Handled = true;
            return;
        }

        // All other keys go to CmdFuncsMgr.HandleKeyDown, and e.Handled becomes the inverse of the
        // flag it returns.
        var kontrolliert = false;
        CmdFuncsMgr.HandleKeyDown(e, ref kontrolliert, true);
        e.Handled = !kontrolliert;
    }
    #endregion

    private void Navigationsbaum_Click(object sender, EventArgs e)
    {
    }

    #region Bauteilkontext-Kontextmenü
    ///<summary>Setzt die bislang gültige Aktivitätseinstellung des Bauteilverzeichnis-Öffnen-Knopfes im
    /// Kontextmenü für das letzte Ereignis zurück und überlässt es einer Abzweigung der Ereignisbehandlung, diese bei Bedarf neu zu setzen.</summary>
    private void nodeContext_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        => kontextmenuBauteilverzeichnisOeffnen.Enabled = true;

    ///<summary>Steuert das Aktivitätsverhalten des Bauteilverzeichnis-Öffnen-Knopfes im Kontextmenü.
    /// Da dort die Navigationsbaumknoten auf der zweiten und dritten Ebene als nichtig gelten, wird der Knopf deaktiviert
    /// visualisiert, sofern gerade ein Knoten von einer dieser Ebenen ausgewählt ist.</summary>
    private void nodeContext_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        => kontextmenuBauteilverzeichnisOeffnen.Enabled = !Navigationsbaum!.SelectedNode!.Level.EqualsAny(0, 1); // Wenn knotenebene 2/3 Button auf nicht klickbar

    #endregion

    private void MdiFrame_MouseDown(object sender, MouseEventArgs e)
    {
    }

    #region Laden des VDraw-MDI-Child-Fensters
    /// <summary>
    /// Only with Ctrl alone held does opening this menu show the property grid. Its left edge is
    /// next to the navigation tree or 15 px in from the form's right edge; in both cases it sits 15
    /// px below ModellbereichToolset2 and reaches the top of the command line.
    /// </summary>
    public void mdiFrameContext_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
        if (ModifierKeys == Keys.Control)
        {
            var doc = Gl.Doc();

            // The selection name is "VDGRIPSET_" followed by the layout handle and, when present,
            // the active viewport handle.
            var str = "VDGRIPSET_" + doc.ActiveLayOut.Handle.ToStringValue();
            if (doc.ActiveLayOut.ActiveViewPort != null)
                str += doc.ActiveLayOut.ActiveViewPort.Handle.ToStringValue();

            if (VdDocumentExts.KeyLDownFuerEigenschaftenDLG)
            {
                vdPropertyGrid1.Left = Navigationsbaum.Left + Navigationsbaum.Width;
                vdPropertyGrid1.Top = ModellbereichToolset2.Bottom + 15;
                vdPropertyGrid1.Height = Befehlszeile.Top - ModellbereichToolset2.Bottom - 15;
                vdPropertyGrid1.Visible = true;
            }
            else
            {
                vdPropertyGrid1.Left = Right - vdPropertyGrid1.Width - 15;
                vdPropertyGrid1.Top = ModellbereichToolset2.Bottom + 15;
                vdPropertyGrid1.Height = Befehlszeile.Top - ModellbereichToolset2.Bottom - 15;
                vdPropertyGrid1.Visible = true;
            }

            var auswahl = doc.ActiveLayOut.Document.Selections.FindName(str);
            // A missing or empty selection set shows the document itself in the grid.
            vdPropertyGrid1.SelectedObject = auswahl.IsNullOrEmpty() ? doc : (object)auswahl;
        }
        // The flag is cleared on every opening, with or without Ctrl, so it affects one opening
        // only.
        VdDocumentExts.KeyLDownFuerEigenschaftenDLG = false;
    }

    #endregion

    private void toolStripTextBox1_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter or Tab closes the tracking drop-down and applies the typed angle; since the sender
        // is the text box, otrack_Click does not flip PolarTrack.
        if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Tab)
        {
            EinstellungOtrack.DropDown.Close();
            otrack_Click(sender, e);
        }
    }

    private void Bemassungsstil_Click(object sender, EventArgs e) => OpenBemassungsstilsDialog();

    public static void OpenBemassungsstilsDialog()
    {
        var doc = Gl.Doc();
        _ = MiviTro.Professional.Dialogs.frmDimStyle.Show(doc);
    }

    private void EinstellungFarbe_Click(object sender, EventArgs e) => ChangeActiveLayersColor();

    /// <summary>
    /// Opens the colour dialog seeded with the active layer's pen colour and redraws the document
    /// on OK; the using declaration disposes the dialog.
    /// </summary>
    void ChangeActiveLayersColor()
    {
        var doc = Gl.Doc();
        using MiviTro.Professional.Dialogs.frmColor dlgFarbe = new(doc.ActiveLayer.PenColor, false);
        if (dlgFarbe.ShowDialog(this) == DialogResult.OK)
            doc.Redraw(true);
    }

    /// <summary>
    /// Shows the line-type dialog with "Solid" preselected. On OK it reports the choice and makes
    /// the matching entry in doc.LineTypes active; otherwise it reports the cancellation.
    /// </summary>
    static void OpenLinetypesDialog()
    {
        var doc = Gl.Doc();
        var dialog = MiviTro.Professional.Dialogs.GetLineTypeDialog.Show(doc, new VDDlg().ActiveControl, "Solid", true);
        if (dialog.DialogResult == DialogResult.OK)
        {
            _ = MessageBox.Show(dialog.finalSelected + " " + SprachenMgr.Uebersetzung(1544, "Linientyp ausgewählt"));
            doc.ActiveLineType = UnsafeAccess.FindName_(doc.LineTypes, dialog.finalSelected);
        }
        else
        {
            _ = MessageBox.Show(SprachenMgr.Uebersetzung(1545, "Abbruch-Taste geklickt"));
        }
    }
    /// <summary>
    /// Same flow as OpenLinetypesDialog, starting from the default line weight and assigning the
    /// chosen value to ActiveLineWeight.
    /// </summary>
    static void OpenLineWeightsDialog()
    {
        var doc = Gl.Doc();
        var dialog = MiviTro.Professional.Dialogs.GetLineWeightDialog.Show(doc, new VDDlg().ActiveControl, MiviTro.Professional.Constants.VdConstLineWeight.Default, true);
        if (dialog.DialogResult == DialogResult.OK)
        {
            _ = MessageBox.Show($"{dialog.finalSelected} {SprachenMgr.Uebersetzung(1544, "Linientyp ausgewählt")}");
            doc.ActiveLineWeight = dialog.finalSelected;
        }
        else
        {
            _ = MessageBox.Show(SprachenMgr.Uebersetzung(1545, "Abbruch-Taste geklickt"));
        }
    }
    private static void OpenTextStyleDialog()
    {
        var doc = Gl.Doc();
        MiviTro.Professional.ActionUtilities.vdCommandAction.CmdTextStyleDialogEx(doc);
    }

    /// <summary>
    /// A Ctrl right-click opens line weights, and any other right-click opens line types.
    /// ModifierKeys must equal Keys.Control exactly, so Ctrl+Shift with a right-click opens line
    /// types.
    /// </summary>
    private void Linie2P_MouseDown(object sender, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Right && ModifierKeys == Keys.Control)
            OpenLineWeightsDialog(); // Dicke setzen
        else if (e.Button == MouseButtons.Right)
            OpenLinetypesDialog(); // Linientyp setzen
    }

    /// <summary>
    /// Same right-click mapping as Linie2P_MouseDown; the arc, polyline and circle handlers below
    /// repeat it.
    /// </summary>
    private void Rechteck2P_MouseDown(object sender, MouseEventArgs e)  // Rechteck
    {
        if (e.Button == MouseButtons.Right && ModifierKeys == Keys.Control)
            OpenLineWeightsDialog(); // Dicke setzen
        else if (e.Button == MouseButtons.Right)
            OpenLinetypesDialog(); // Linientyp setzen
    }

    private void Bogen3P_MouseDown(object sender, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Right && ModifierKeys == Keys.Control)
            OpenLineWeightsDialog(); // Dicke setzen
        else if (e.Button == MouseButtons.Right)
            OpenLinetypesDialog(); // Linientyp setzen
    }

    private void PolyliniePte_MouseDown(object sender, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Right && ModifierKeys == Keys.Control)
            OpenLineWeightsDialog(); // Dicke setzen
        else if (e.Button == MouseButtons.Right)
            OpenLinetypesDialog(); // Linientyp setzen
    }

    private void Kreismitte_MouseDown(object sender, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Right && ModifierKeys == Keys.Control)
            OpenLineWeightsDialog(); // Dicke setzen
        else if (e.Button == MouseButtons.Right)
            OpenLinetypesDialog(); // Linientyp setzen
    }

    /// <summary>
    /// Only Ctrl with a right-click opens the text-style dialog; a plain right-click does nothing
    /// here.
    /// </summary>
    private void Einzelzeilentext_MouseDown(object sender, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Right && ModifierKeys == Keys.Control)
            OpenTextStyleDialog();
    }

    /// <summary>
    /// Runs Uebersetze over the texts of the grid's child controls two levels deep. For
    /// PropertyGrid instances it also translates each item of their ToolStrip children.
    /// </summary>
    private void vdPropertyGrid1_Load_1(object sender, EventArgs e)
    {
        var alleEigenschaftsknoepfe = vdPropertyGrid1.GetAllControls_NoForm();
        foreach (var item in alleEigenschaftsknoepfe)
        {
            foreach (Control item2 in item.Controls)
            {
                item2.Text = item2.Text.Uebersetze();
                foreach (Control item3 in item2.Controls)
                {
                    item3.Text = item3.Text.Uebersetze();
                }
            }

            if (item.GetType() == typeof(PropertyGrid))
            {
                foreach (Control item2 in item.Controls)
                {
                    item2.Text = item2.Text.Uebersetze();
                    if (item2.GetType() == typeof(ToolStrip))
                        foreach (ToolStripItem subitem in (item2 as ToolStrip)!.Items)
                            subitem.Text = subitem.Text.Uebersetze();
                }
            }
        }

    }
    #region Form Tools
    internal static void ToolstripDropdownRegionsabrunder(object? sender, EventArgs e)
    {
        // Senders that are not controls are ignored; otherwise the region is rounded with radius
        // 20 and the corner flags from Create4.
        if (sender is not Control control) return;
        Melmeren.Abrundrechteck.UpdateRegion(control, 20, _Inlinesammlungsausdruecke.Create4(false, true, true, false));
    }

    /// <summary>Rundet die Kante eines Kontextmenüs in Abhängigkeit seiner
    /// Koordinaten im Bildschirmkoordinatensystem (mit <paramref name="inset"/>) ab. Aktiviert nicht die Antialias-Funktion,
    /// während die übrigen optionalen Argumente den Standardwert aufweisen, um die Kanten abzurunden.</summary>
    private static void ToolstripDropdownRandabrunder(ToolStripDropDown dropdown, Graphics g, int inset = 1)
    {
        // High-quality smoothing is set on the supplied Graphics, so it stays in effect for later
        // drawing with the same object.
        g.SmoothingMode = SmoothingMode.HighQuality;

        // The bounds are offset by inset, and the corner radius is derived from the resulting
        // size, the nominal 20 and the dropdown's DPI.
        var zusammengesetzterNegativosmosBereich = GeomGrundformenExts.OffsetImLKS(dropdown.Bounds, inset);
        var effektiverAbrundeckenradius = GrafikMgr.EffektivesAbrundeckenradius(zusammengesetzterNegativosmosBereich.Size, 20, dropdown.DeviceDpi);
        using var abgerundeterOsmosPfad = Melmeren.Abrundrechteck.Pfad(ref zusammengesetzterNegativosmosBereich, effektiverAbrundeckenradius,
            _Inlinesammlungsausdruecke.Create4(false, true, true, false));
        // The nominal 2-pixel border is scaled to the dropdown's DPI and drawn in its own
        // BackColor over the rounded outline.
        const int kontextmenurandstaerke = 2;
        using var kontextmenuRandpinsel = new Pen(dropdown.BackColor, (float)GrafikMgr.SkalierenDPI(kontextmenurandstaerke, dropdown.DeviceDpi));

        g.DrawPath(kontextmenuRandpinsel, abgerundeterOsmosPfad);
    }
    #endregion
}
#pragma warning restore CA1416
