using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ZalbeVel {
    public sealed partial class ParentMDI : GenericForm {

        /// <summary>
        /// Keep the Controls.Add order, because the last control added docks outermost.
        /// </summary>
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParentMDI));
            fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            voreinstellungenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            druckereinrichtungToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            PrintSetupF = new System.Windows.Forms.ToolStripMenuItem();
            PrintSetupR = new System.Windows.Forms.ToolStripMenuItem();
            tbContext = new System.Windows.Forms.ContextMenuStrip(components);
            topToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            bottomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            leftToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            rightToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            InfoTxt = new System.Windows.Forms.ToolStripStatusLabel();
            nodeContext = new System.Windows.Forms.ContextMenuStrip(components);
            knotenverzeichnisOeffnen = new System.Windows.Forms.ToolStripMenuItem();
            kontextmenuBauteilverzeichnisOeffnen = new System.Windows.Forms.ToolStripMenuItem();
            NodeImages = new System.Windows.Forms.ImageList(components);
            vdColorCombo1 = new vdColorComboBox.vdColorCombo();
            ModellbereichToolset2 = new System.Windows.Forms.ToolStrip();
            Cad_stamp = new System.Windows.Forms.ToolStripButton();
            interactivPdfImport = new System.Windows.Forms.ToolStripButton();
            pdfbildImport = new System.Windows.Forms.ToolStripButton();
            Cad_Aspdf = new System.Windows.Forms.ToolStripButton();
            Cad_Asdxf = new System.Windows.Forms.ToolStripButton();
            bewFUmrErstellen = new System.Windows.Forms.ToolStripButton();
            Cad_CADImport = new System.Windows.Forms.ToolStripButton();
            Cad_AsDxfImport = new System.Windows.Forms.ToolStripButton();
            Cad_PicImport = new System.Windows.Forms.ToolStripButton();
            StabgruppeZeichnen = new System.Windows.Forms.ToolStripButton();
            StabgruppeTeilen = new System.Windows.Forms.ToolStripButton();
            StabgruppeUnterbrechen = new System.Windows.Forms.ToolStripButton();
            StabgruppenstaebeTeilen = new System.Windows.Forms.ToolStripButton();
            tsBtnSgIn2Distr = new System.Windows.Forms.ToolStripButton();
            tsBtnLochInSgrp = new System.Windows.Forms.ToolStripButton();
            StabgruppenStrecken = new System.Windows.Forms.ToolStripButton();
            StabgruppestaebeStrecken = new System.Windows.Forms.ToolStripButton();
            StabgruppenrandknotenStrecken = new System.Windows.Forms.ToolStripButton();
            tsBtnSgrpnKombinieren = new System.Windows.Forms.ToolStripButton();
            tsBtnSgrpInRefZentrieren = new System.Windows.Forms.ToolStripButton();
            tsBtnAlignBargroup = new System.Windows.Forms.ToolStripButton();
            CAD_addTeppich = new System.Windows.Forms.ToolStripButton();
            CAD_MasseKg = new System.Windows.Forms.ToolStripButton();
            CAD_AsValue = new System.Windows.Forms.ToolStripButton();
            CAD_tepDlg = new System.Windows.Forms.ToolStripButton();
            tsBtnRenumberElems = new System.Windows.Forms.ToolStripButton();
            tsbTepBreiteTeilen = new System.Windows.Forms.ToolStripButton();
            CAD_Union = new System.Windows.Forms.ToolStripButton();
            CAD_bandMove = new System.Windows.Forms.ToolStripButton();
            BandlytZentrieren = new System.Windows.Forms.ToolStripButton();
            CAD_bandMove2 = new System.Windows.Forms.ToolStripButton();
            CAD_changeRoll = new System.Windows.Forms.ToolStripButton();
            CAD_ViewTeppichRegion = new System.Windows.Forms.ToolStripButton();
            CAD_checkTep = new System.Windows.Forms.ToolStripButton();
            syncBewehrung = new System.Windows.Forms.ToolStripButton();
            CAD_erabars = new System.Windows.Forms.ToolStripButton();
            Cad_sync_mono = new System.Windows.Forms.ToolStripButton();
            tsBtnSetzeBewFUmrGrundbew = new System.Windows.Forms.ToolStripButton();
            tsBtnSetzeBewFUmrXachse = new System.Windows.Forms.ToolStripButton();
            Cad_stoss = new System.Windows.Forms.ToolStripButton();
            Cad_trg = new System.Windows.Forms.ToolStripButton();
            tsBtnImportTGRorStoss = new System.Windows.Forms.ToolStripButton();
            tsBtnTGRorStossVersetzen = new System.Windows.Forms.ToolStripButton();
            CAD_ViewRegionPlus = new System.Windows.Forms.ToolStripButton();
            Cad_sync = new System.Windows.Forms.ToolStripButton();
            Cad_Prodplan = new System.Windows.Forms.ToolStripButton();
            tsBtnPlanlytFuerLageLokalisieren = new System.Windows.Forms.ToolStripButton();
            ZweiOrthoBewehrungslagen = new System.Windows.Forms.ToolStripButton();
            Wandmattenvormontageplan = new System.Windows.Forms.ToolStripButton();
            WandmattenvormontageplanDrucken = new System.Windows.Forms.ToolStripButton();
            cad_ExcelDataPerElem = new System.Windows.Forms.ToolStripButton();
            Cad_tables = new System.Windows.Forms.ToolStripButton();
            Cad_tablesExcel = new System.Windows.Forms.ToolStripButton();
            BauteilPXML = new System.Windows.Forms.ToolStripButton();
            tsBtnZipMachineFiles = new System.Windows.Forms.ToolStripButton();
            EinstellungFarbe = new System.Windows.Forms.ToolStripButton();
            Cad_extend = new System.Windows.Forms.ToolStripButton();
            Cad_trim = new System.Windows.Forms.ToolStripButton();
            Cad_join = new System.Windows.Forms.ToolStripButton();
            Aufteilen = new System.Windows.Forms.ToolStripButton();
            tsBtnPolyIntegrieren = new System.Windows.Forms.ToolStripButton();
            ModellbereichTools = new System.Windows.Forms.ToolStrip();
            Cad_undo = new System.Windows.Forms.ToolStripButton();
            Cad_redo = new System.Windows.Forms.ToolStripButton();
            Back = new System.Windows.Forms.ToolStripButton();
            Next = new System.Windows.Forms.ToolStripButton();
            Speichern = new System.Windows.Forms.ToolStripButton();
            KopierenInZwischenablage = new System.Windows.Forms.ToolStripButton();
            ZwischenablageinhaltEinfuegen = new System.Windows.Forms.ToolStripButton();
            Rechteck2P = new System.Windows.Forms.ToolStripButton();
            Linie2P = new System.Windows.Forms.ToolStripButton();
            Bogen3P = new System.Windows.Forms.ToolStripButton();
            PolyliniePte = new System.Windows.Forms.ToolStripButton();
            Kreismitte = new System.Windows.Forms.ToolStripButton();
            Hilfsobjektschalter = new System.Windows.Forms.ToolStripButton();
            Einzelzeilentext = new System.Windows.Forms.ToolStripButton();
            Cad_convert = new System.Windows.Forms.ToolStripButton();
            KoordEdit = new System.Windows.Forms.ToolStripButton();
            Explodieren = new System.Windows.Forms.ToolStripButton();
            OffsetEdge = new System.Windows.Forms.ToolStripButton();
            Kopieren = new System.Windows.Forms.ToolStripButton();
            Verschieben = new System.Windows.Forms.ToolStripButton();
            Drehen = new System.Windows.Forms.ToolStripButton();
            Spiegeln = new System.Windows.Forms.ToolStripButton();
            Cad_scale = new System.Windows.Forms.ToolStripButton();
            Loeschen = new System.Windows.Forms.ToolStripButton();
            ZoomW = new System.Windows.Forms.ToolStripButton();
            ZoomA = new System.Windows.Forms.ToolStripButton();
            Entfernung = new System.Windows.Forms.ToolStripButton();
            PDFdrucker = new System.Windows.Forms.ToolStripButton();
            Papierdrucker = new System.Windows.Forms.ToolStripButton();
            CAD_ExportDXF = new System.Windows.Forms.ToolStripButton();
            MasslinieH = new System.Windows.Forms.ToolStripButton();
            MasslinieV = new System.Windows.Forms.ToolStripButton();
            Masslinie = new System.Windows.Forms.ToolStripButton();
            Layerdialog = new System.Windows.Forms.ToolStripButton();
            Checken = new System.Windows.Forms.ToolStripButton();
            Cad_props = new System.Windows.Forms.ToolStripButton();
            Bemassungsstil = new System.Windows.Forms.ToolStripButton();
            DimOption = new System.Windows.Forms.ToolStripDropDownButton();
            DimAngle = new System.Windows.Forms.ToolStripMenuItem();
            DimArc = new System.Windows.Forms.ToolStripMenuItem();
            DimDiameter = new System.Windows.Forms.ToolStripMenuItem();
            DimRadius = new System.Windows.Forms.ToolStripMenuItem();
            DimAuto = new System.Windows.Forms.ToolStripMenuItem();
            tsBtnFilter = new System.Windows.Forms.ToolStripButton();
            Extra = new System.Windows.Forms.ToolStripDropDownButton();
            BlockErstellen = new System.Windows.Forms.ToolStripMenuItem();
            InsertBlock = new System.Windows.Forms.ToolStripMenuItem();
            ClearBlock = new System.Windows.Forms.ToolStripMenuItem();
            SendToFront = new System.Windows.Forms.ToolStripMenuItem();
            SentToBack = new System.Windows.Forms.ToolStripMenuItem();
            exportShapes = new System.Windows.Forms.ToolStripMenuItem();
            importShapes = new System.Windows.Forms.ToolStripMenuItem();
            poly2Circle = new System.Windows.Forms.ToolStripMenuItem();
            ignoreEinbau = new System.Windows.Forms.ToolStripMenuItem();
            switchEinbau = new System.Windows.Forms.ToolStripMenuItem();
            loadBTs = new System.Windows.Forms.ToolStripMenuItem();
            noDimUpdate = new System.Windows.Forms.ToolStripMenuItem();
            exportBargrp = new System.Windows.Forms.ToolStripMenuItem();
            importBargrp = new System.Windows.Forms.ToolStripMenuItem();
            sgrpnZuTepGruppen = new System.Windows.Forms.ToolStripMenuItem();
            NBBtoPXML = new System.Windows.Forms.ToolStripMenuItem();
            loadIFC = new System.Windows.Forms.ToolStripMenuItem();
            BewPdfZusammenstellen = new System.Windows.Forms.ToolStripMenuItem();
            nbbTabellePDFexport = new System.Windows.Forms.ToolStripMenuItem();
            vdPropertyGrid1 = new vdPropertyGrid.vdPropertyGrid();
            splitter2 = new System.Windows.Forms.Splitter();
            splitter1 = new System.Windows.Forms.Splitter();
            Befehlszeile = new MiviTro.Professional.vdCommandLine.vdCommandLine();
            Navigationsbaum = new System.Windows.Forms.TreeView();
            status = new System.Windows.Forms.StatusStrip();
            CoordDisplay = new System.Windows.Forms.ToolStripStatusLabel();
            ortho = new System.Windows.Forms.ToolStripDropDownButton();
            otrack = new System.Windows.Forms.ToolStripDropDownButton();
            EinstellungOsnap = new System.Windows.Forms.ToolStripDropDownButton();
            OsnapEnd = new System.Windows.Forms.ToolStripMenuItem();
            OsnapInter = new System.Windows.Forms.ToolStripMenuItem();
            OsnapPep = new System.Windows.Forms.ToolStripMenuItem();
            OsnapMid = new System.Windows.Forms.ToolStripMenuItem();
            OsnapCen = new System.Windows.Forms.ToolStripMenuItem();
            OsnapGeomCen = new System.Windows.Forms.ToolStripMenuItem();
            OsnapNode = new System.Windows.Forms.ToolStripMenuItem();
            OsnapTan = new System.Windows.Forms.ToolStripMenuItem();
            OsnapQuad = new System.Windows.Forms.ToolStripMenuItem();
            OsnapIns = new System.Windows.Forms.ToolStripMenuItem();
            OsnapNea = new System.Windows.Forms.ToolStripMenuItem();
            OsnapExt = new System.Windows.Forms.ToolStripMenuItem();
            OsnapAppInter = new System.Windows.Forms.ToolStripMenuItem();
            OsnapAll = new System.Windows.Forms.ToolStripMenuItem();
            OsnapNone = new System.Windows.Forms.ToolStripMenuItem();
            OsnapDeactivate = new System.Windows.Forms.ToolStripMenuItem();
            EinstellungOtrack = new System.Windows.Forms.ToolStripMenuItem();
            toolStripTextBox1 = new System.Windows.Forms.ToolStripTextBox();
            toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            tsmiBtnSelectOtrackLine = new System.Windows.Forms.ToolStripMenuItem();
            OsnapParallel = new System.Windows.Forms.ToolStripMenuItem();
            Schliessen = new System.Windows.Forms.ToolStripMenuItem();
            Fill = new System.Windows.Forms.ToolStripDropDownButton();
            TeppichbewehrungsblockSichtbarkeitsschalter = new System.Windows.Forms.ToolStripDropDownButton();
            BameInf = new System.Windows.Forms.ToolStripStatusLabel();
            DialogbereichTools = new System.Windows.Forms.ToolStrip();
            TB_newProj = new System.Windows.Forms.ToolStripButton();
            TB_openProj = new System.Windows.Forms.ToolStripButton();
            TB_newBt = new System.Windows.Forms.ToolStripButton();
            SyncBaumstruktur = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            TB_settings = new System.Windows.Forms.ToolStripButton();
            TB_Teamviewer = new System.Windows.Forms.ToolStripButton();
            toolStripButton4 = new System.Windows.Forms.ToolStripButton();
            TB_exit = new System.Windows.Forms.ToolStripButton();
            TB_back = new System.Windows.Forms.ToolStripButton();
            TB_next = new System.Windows.Forms.ToolStripButton();
            menuStrip = new System.Windows.Forms.MenuStrip();
            tsOptionenmenue = new System.Windows.Forms.ToolStripMenuItem();
            neuesProjektToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            neuesBauteilToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            externesProjektÖffnenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            tsmiSyncBaumstruktur = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            tsItemBauteilKopieren = new System.Windows.Forms.ToolStripMenuItem();
            tsItemProjektKopieren = new System.Windows.Forms.ToolStripMenuItem();
            tsBtnTec2Pxml = new System.Windows.Forms.ToolStripMenuItem();
            tsBtnZipBauteilMitPrj = new System.Windows.Forms.ToolStripMenuItem();
            tsBtnBamRED = new System.Windows.Forms.ToolStripMenuItem();
            tsBtnEtikettendruck = new System.Windows.Forms.ToolStripMenuItem();
            tsBtnLieferschein = new System.Windows.Forms.ToolStripMenuItem();
            tsBtnGeradenAusIfcExtrahieren = new System.Windows.Forms.ToolStripMenuItem();
            tsBtnExportIFC = new System.Windows.Forms.ToolStripMenuItem();
            tsBtnHochladenAufBamAPP = new System.Windows.Forms.ToolStripMenuItem();
            programmVerlassenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            voreinstellungenToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            infoToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            webseiteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            btnHilfe = new System.Windows.Forms.ToolStripMenuItem();
            mdiFrameContext = new System.Windows.Forms.ContextMenuStrip(components);
            dimRect = new System.Windows.Forms.ToolStripMenuItem();
            butnTestPDF = new System.Windows.Forms.Button();
            button1 = new System.Windows.Forms.Button();
            button2 = new System.Windows.Forms.Button();
            button3 = new System.Windows.Forms.Button();
            button4 = new System.Windows.Forms.Button();
            xsiEinWeg = new System.Windows.Forms.Button();
            tbContext.SuspendLayout();
            nodeContext.SuspendLayout();
            ModellbereichToolset2.SuspendLayout();
            ModellbereichTools.SuspendLayout();
            status.SuspendLayout();
            DialogbereichTools.SuspendLayout();
            menuStrip.SuspendLayout();
            mdiFrameContext.SuspendLayout();
            this.SuspendLayout();
            // fileToolStripMenuItem
            fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { newToolStripMenuItem, openToolStripMenuItem });
            fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            fileToolStripMenuItem.Size = new System.Drawing.Size(35, 20);
            fileToolStripMenuItem.Text = "File";
            // newToolStripMenuItem
            newToolStripMenuItem.Image = (System.Drawing.Image)resources.GetObject("newToolStripMenuItem.Image");
            newToolStripMenuItem.Name = "newToolStripMenuItem";
            newToolStripMenuItem.ShortcutKeys = Keys.N | Keys.Alt;
            newToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            newToolStripMenuItem.Text = "New";
            newToolStripMenuItem.ToolTipText = "Begin new document";
            // openToolStripMenuItem
            openToolStripMenuItem.Name = "openToolStripMenuItem";
            openToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            openToolStripMenuItem.Text = "Open";
            // voreinstellungenToolStripMenuItem
            voreinstellungenToolStripMenuItem.Name = "voreinstellungenToolStripMenuItem";
            voreinstellungenToolStripMenuItem.Size = new System.Drawing.Size(98, 20);
            voreinstellungenToolStripMenuItem.Text = "Voreinstellungen";
            voreinstellungenToolStripMenuItem.Click += new System.EventHandler(this.voreinstellungenToolStripMenuItem_Click);
            // druckereinrichtungToolStripMenuItem
            druckereinrichtungToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { PrintSetupF, PrintSetupR });
            druckereinrichtungToolStripMenuItem.Name = "druckereinrichtungToolStripMenuItem";
            druckereinrichtungToolStripMenuItem.Size = new System.Drawing.Size(109, 20);
            druckereinrichtungToolStripMenuItem.Text = "Druckereinrichtung";
            // PrintSetupF
            PrintSetupF.Name = "PrintSetupF";
            PrintSetupF.Size = new System.Drawing.Size(352, 22);
            PrintSetupF.Text = "Druckereinrichtung für Fertigugnspläne";
            PrintSetupF.Click += new System.EventHandler(this.PrintSetupF_Click);
            // PrintSetupR
            PrintSetupR.Name = "PrintSetupR";
            PrintSetupR.Size = new System.Drawing.Size(352, 22);
            PrintSetupR.Text = "Drukereinrichtung für Rollount- und Übersichtspläne";
            PrintSetupR.Click += new System.EventHandler(this.PrintSetupR_Click);
            // tbContext
            tbContext.ImageScalingSize = new System.Drawing.Size(32, 32);
            tbContext.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { topToolStripMenuItem, bottomToolStripMenuItem, leftToolStripMenuItem, rightToolStripMenuItem });
            tbContext.Name = "tbContext";
            tbContext.Size = new System.Drawing.Size(115, 92);
            // topToolStripMenuItem
            topToolStripMenuItem.Name = "topToolStripMenuItem";
            topToolStripMenuItem.Size = new System.Drawing.Size(114, 22);
            topToolStripMenuItem.Text = "Top";
            topToolStripMenuItem.Click += new System.EventHandler(this.topToolStripMenuItem_Click);
            // bottomToolStripMenuItem
            bottomToolStripMenuItem.Name = "bottomToolStripMenuItem";
            bottomToolStripMenuItem.Size = new System.Drawing.Size(114, 22);
            bottomToolStripMenuItem.Text = "Bottom";
            bottomToolStripMenuItem.Click += new System.EventHandler(this.bottomToolStripMenuItem_Click);
            // leftToolStripMenuItem
            leftToolStripMenuItem.Name = "leftToolStripMenuItem";
            leftToolStripMenuItem.Size = new System.Drawing.Size(114, 22);
            leftToolStripMenuItem.Text = "Left";
            leftToolStripMenuItem.Click += new System.EventHandler(this.leftToolStripMenuItem_Click);
            // rightToolStripMenuItem
            rightToolStripMenuItem.Name = "rightToolStripMenuItem";
            rightToolStripMenuItem.Size = new System.Drawing.Size(114, 22);
            rightToolStripMenuItem.Text = "Right";
            rightToolStripMenuItem.Click += new System.EventHandler(this.rightToolStripMenuItem_Click);
            // InfoTxt
            InfoTxt.AutoSize = false;
            InfoTxt.MergeAction = System.Windows.Forms.MergeAction.Replace;
            InfoTxt.Name = "InfoTxt";
            InfoTxt.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            InfoTxt.Size = new System.Drawing.Size(143, 17);
            InfoTxt.Text = "InfoTxt";
            InfoTxt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // nodeContext
            nodeContext.ImageScalingSize = new System.Drawing.Size(32, 32);
            nodeContext.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { knotenverzeichnisOeffnen, kontextmenuBauteilverzeichnisOeffnen });
            nodeContext.Name = "nodeContext";
            nodeContext.Size = new System.Drawing.Size(146, 48);
            nodeContext.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.nodeContext_Closed);
            nodeContext.Opening += new System.ComponentModel.CancelEventHandler(this.nodeContext_Opening);
            // knotenverzeichnisOeffnen
            knotenverzeichnisOeffnen.Name = "knotenverzeichnisOeffnen";
            knotenverzeichnisOeffnen.Size = new System.Drawing.Size(145, 22);
            knotenverzeichnisOeffnen.Text = "Verzeichnis";
            knotenverzeichnisOeffnen.Click += new System.EventHandler(this.knotenverzeichnisOeffnen_Click);
            // kontextmenuBauteilverzeichnisOeffnen
            kontextmenuBauteilverzeichnisOeffnen.Name = "kontextmenuBauteilverzeichnisOeffnen";
            kontextmenuBauteilverzeichnisOeffnen.Size = new System.Drawing.Size(145, 22);
            kontextmenuBauteilverzeichnisOeffnen.Text = "Bauteilordner";
            kontextmenuBauteilverzeichnisOeffnen.Click += new System.EventHandler(this.knotenverzeichnisOeffnen_Click);
            // NodeImages
            NodeImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            NodeImages.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("NodeImages.ImageStream");
            NodeImages.TransparentColor = System.Drawing.Color.Transparent;
            NodeImages.Images.SetKeyName(0, "projekt.png");
            NodeImages.Images.SetKeyName(1, "bauteil.png");
            NodeImages.Images.SetKeyName(2, "vorbe.PNG");
            NodeImages.Images.SetKeyName(3, "grundriss.PNG");
            NodeImages.Images.SetKeyName(4, "DDB.PNG");
            NodeImages.Images.SetKeyName(5, "DASPo.PNG");
            NodeImages.Images.SetKeyName(6, "DASPu.PNG");
            NodeImages.Images.SetKeyName(7, "obenxsi.PNG");
            NodeImages.Images.SetKeyName(8, "obeneta.PNG");
            NodeImages.Images.SetKeyName(9, "untenxsi.PNG");
            NodeImages.Images.SetKeyName(10, "unteneta.PNG");
            NodeImages.Images.SetKeyName(11, "bewumriss.PNG");
            NodeImages.Images.SetKeyName(12, "hindernis.PNG");
            NodeImages.Images.SetKeyName(13, "ngb.PNG");
            NodeImages.Images.SetKeyName(14, "zerlegung.PNG");
            NodeImages.Images.SetKeyName(15, "printer.png");
            NodeImages.Images.SetKeyName(16, "");
            NodeImages.Images.SetKeyName(17, "");
            NodeImages.Images.SetKeyName(18, "hand.png");
            // vdColorCombo1
            vdColorCombo1.ApplicationsMainForm = null;
            vdColorCombo1.BackColor = System.Drawing.Color.Transparent;
            vdColorCombo1.BackgroundColor = System.Drawing.Color.White;
            vdColorCombo1.ColorDocument = null;
            vdColorCombo1.ColorFont = new System.Drawing.Font("Segoe UI Variable Display", 8.25F);
            vdColorCombo1.Location = new System.Drawing.Point(0, 0);
            vdColorCombo1.Margin = new Padding(6);
            vdColorCombo1.MaximumSize = new System.Drawing.Size(300, 21);
            vdColorCombo1.MinimumSize = new System.Drawing.Size(160, 21);
            vdColorCombo1.Name = "vdColorCombo1";
            vdColorCombo1.ShowIconImage = true;
            vdColorCombo1.Size = new System.Drawing.Size(183, 21);
            vdColorCombo1.TabIndex = 0;
            vdColorCombo1.TextColor = System.Drawing.Color.Black;
            vdColorCombo1.UserColor = null;
            // ModellbereichToolset2
            ModellbereichToolset2.ImageScalingSize = new System.Drawing.Size(24, 24);
            ModellbereichToolset2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { Cad_stamp, interactivPdfImport, pdfbildImport, Cad_Aspdf, Cad_Asdxf, bewFUmrErstellen, Cad_CADImport, Cad_AsDxfImport, Cad_PicImport, StabgruppeZeichnen, StabgruppeTeilen, StabgruppeUnterbrechen, StabgruppenstaebeTeilen, tsBtnSgIn2Distr, tsBtnLochInSgrp, StabgruppenStrecken, StabgruppestaebeStrecken, StabgruppenrandknotenStrecken, tsBtnSgrpnKombinieren, tsBtnSgrpInRefZentrieren, tsBtnAlignBargroup, CAD_addTeppich, CAD_MasseKg, CAD_AsValue, CAD_tepDlg, tsBtnRenumberElems, tsbTepBreiteTeilen, CAD_Union, CAD_bandMove, BandlytZentrieren, CAD_bandMove2, CAD_changeRoll, CAD_ViewTeppichRegion, CAD_checkTep, syncBewehrung, CAD_erabars, Cad_sync_mono, tsBtnSetzeBewFUmrGrundbew, tsBtnSetzeBewFUmrXachse, Cad_stoss, Cad_trg, tsBtnImportTGRorStoss, tsBtnTGRorStossVersetzen, CAD_ViewRegionPlus, Cad_sync, Cad_Prodplan, tsBtnPlanlytFuerLageLokalisieren, ZweiOrthoBewehrungslagen, Wandmattenvormontageplan, WandmattenvormontageplanDrucken, cad_ExcelDataPerElem, Cad_tables, Cad_tablesExcel, BauteilPXML, tsBtnZipMachineFiles, EinstellungFarbe, Cad_extend, Cad_trim, Cad_join, Aufteilen, tsBtnPolyIntegrieren });
            ModellbereichToolset2.Location = new System.Drawing.Point(282, 102);
            ModellbereichToolset2.Name = "ModellbereichToolset2";
            ModellbereichToolset2.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            ModellbereichToolset2.Size = new System.Drawing.Size(1322, 31);
            ModellbereichToolset2.TabIndex = 22;
            ModellbereichToolset2.TabStop = true;
            ModellbereichToolset2.Tag = "1 2 3 4 5 6 7 8 9 10";
            ModellbereichToolset2.Text = "ToolStrip für Modellbereich";
            // Cad_stamp
            Cad_stamp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Cad_stamp.Image = (System.Drawing.Image)resources.GetObject("Cad_stamp.Image");
            Cad_stamp.ImageTransparentColor = System.Drawing.Color.Magenta;
            Cad_stamp.Name = "Cad_stamp";
            Cad_stamp.Size = new System.Drawing.Size(28, 28);
            Cad_stamp.Tag = "1";
            Cad_stamp.Text = "Planlayout einfügen";
            Cad_stamp.ToolTipText = "Planlayout einfügen";
            Cad_stamp.Click += new System.EventHandler(this.Cad_stamp_Click);
            // interactivPdfImport
            interactivPdfImport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            interactivPdfImport.Image = (System.Drawing.Image)resources.GetObject("interactivPdfImport.Image");
            interactivPdfImport.ImageTransparentColor = System.Drawing.Color.Magenta;
            interactivPdfImport.Name = "interactivPdfImport";
            interactivPdfImport.Size = new System.Drawing.Size(28, 28);
            interactivPdfImport.Tag = "1";
            interactivPdfImport.Text = "PDF Import";
            interactivPdfImport.ToolTipText = "CAD-PDF Import";
            interactivPdfImport.Click += new System.EventHandler(this.interactivePdfImport_Click);
            // pdfbildImport
            pdfbildImport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            pdfbildImport.Image = (System.Drawing.Image)resources.GetObject("pdfbildImport.Image");
            pdfbildImport.ImageTransparentColor = System.Drawing.Color.Magenta;
            pdfbildImport.Name = "pdfbildImport";
            pdfbildImport.Size = new System.Drawing.Size(28, 28);
            pdfbildImport.Tag = "1";
            pdfbildImport.Text = "Image-PDF Import";
            pdfbildImport.ToolTipText = "Image-PDF Import";
            pdfbildImport.Click += new System.EventHandler(this.pdfbildImport_Click);
            // Cad_Aspdf
            Cad_Aspdf.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Cad_Aspdf.Image = (System.Drawing.Image)resources.GetObject("Cad_Aspdf.Image");
            Cad_Aspdf.ImageTransparentColor = System.Drawing.Color.Magenta;
            Cad_Aspdf.Name = "Cad_Aspdf";
            Cad_Aspdf.Size = new System.Drawing.Size(28, 28);
            Cad_Aspdf.Tag = "5";
            Cad_Aspdf.Text = "As. Hintergrundbild als PDF importieren";
            Cad_Aspdf.Click += new System.EventHandler(this.Cad_Aspdf_Click);
            // Cad_Asdxf
            Cad_Asdxf.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Cad_Asdxf.Image = (System.Drawing.Image)resources.GetObject("Cad_Asdxf.Image");
            Cad_Asdxf.ImageTransparentColor = System.Drawing.Color.Magenta;
            Cad_Asdxf.Margin = new System.Windows.Forms.Padding(10, 1, 0, 2);
            Cad_Asdxf.Name = "Cad_Asdxf";
            Cad_Asdxf.Size = new System.Drawing.Size(28, 28);
            Cad_Asdxf.Tag = "5";
            Cad_Asdxf.Text = "Zeichnungsformen zu As Linien konvertieren";
            Cad_Asdxf.Click += new System.EventHandler(this.Cad_Asdxf_Click);
            // bewFUmrErstellen
            bewFUmrErstellen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            bewFUmrErstellen.Image = (System.Drawing.Image)resources.GetObject("bewFUmrErstellen.Image");
            bewFUmrErstellen.ImageTransparentColor = System.Drawing.Color.Magenta;
            bewFUmrErstellen.Name = "bewFUmrErstellen";
            bewFUmrErstellen.Size = new System.Drawing.Size(28, 28);
            bewFUmrErstellen.Tag = "4";
            bewFUmrErstellen.Text = "Bewehrungsfeldumriss erstellen";
            bewFUmrErstellen.ToolTipText = "Bewehrungsfeldumriss erstellen";
            bewFUmrErstellen.Click += new System.EventHandler(this.bewFUmrErstellen_Click);
            // Cad_CADImport
            Cad_CADImport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Cad_CADImport.Image = (System.Drawing.Image)resources.GetObject("Cad_CADImport.Image");
            Cad_CADImport.ImageTransparentColor = System.Drawing.Color.Magenta;
            Cad_CADImport.Name = "Cad_CADImport";
            Cad_CADImport.Size = new System.Drawing.Size(28, 28);
            Cad_CADImport.Tag = "1 8 9";
            Cad_CADImport.Text = "DXF/DWG Import";
            Cad_CADImport.ToolTipText = "DXF/DWG Import";
            Cad_CADImport.Click += new System.EventHandler(this.Cad_DetImport_Click);
            // Cad_AsDxfImport
            Cad_AsDxfImport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Cad_AsDxfImport.Image = (System.Drawing.Image)resources.GetObject("Cad_AsDxfImport.Image");
            Cad_AsDxfImport.ImageTransparentColor = System.Drawing.Color.Magenta;
            Cad_AsDxfImport.Name = "Cad_AsDxfImport";
            Cad_AsDxfImport.Size = new System.Drawing.Size(28, 28);
            Cad_AsDxfImport.Tag = "5";
            Cad_AsDxfImport.Text = "Höhenline (As.) DXF importieren";
            Cad_AsDxfImport.ToolTipText = "As. Hintergrundbild als DXF importieren";
            Cad_AsDxfImport.Click += new System.EventHandler(this.Cad_AsDxfImport_Click);
            // Cad_PicImport
            Cad_PicImport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Cad_PicImport.Image = (System.Drawing.Image)resources.GetObject("Cad_PicImport.Image");
            Cad_PicImport.ImageTransparentColor = System.Drawing.Color.Magenta;
            Cad_PicImport.Name = "Cad_PicImport";
            Cad_PicImport.Size = new System.Drawing.Size(28, 28);
            Cad_PicImport.Tag = "99";
            Cad_PicImport.Text = "Bitmap importieren";
            Cad_PicImport.Click += new System.EventHandler(this.Cad_PicImport_Click);
            // StabgruppeZeichnen
            StabgruppeZeichnen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            StabgruppeZeichnen.Image = (System.Drawing.Image)resources.GetObject("StabgruppeZeichnen.Image");
            StabgruppeZeichnen.ImageTransparentColor = System.Drawing.Color.Magenta;
            StabgruppeZeichnen.Name = "StabgruppeZeichnen";
            StabgruppeZeichnen.Size = new System.Drawing.Size(28, 28);
            StabgruppeZeichnen.Tag = "7";
            StabgruppeZeichnen.Text = "Stabgruppe erstellen";
            StabgruppeZeichnen.ToolTipText = "Neue Stabgruppe";
            StabgruppeZeichnen.Click += new System.EventHandler(this.StabgruppeZeichnen_Click);
            // StabgruppeTeilen
            StabgruppeTeilen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            StabgruppeTeilen.Image = (System.Drawing.Image)resources.GetObject("StabgruppeTeilen.Image");
            StabgruppeTeilen.ImageTransparentColor = System.Drawing.Color.Magenta;
            StabgruppeTeilen.Margin = new System.Windows.Forms.Padding(5, 1, 0, 2);
            StabgruppeTeilen.Name = "StabgruppeTeilen";
            StabgruppeTeilen.Size = new System.Drawing.Size(28, 28);
            StabgruppeTeilen.Tag = "7";
            StabgruppeTeilen.Text = "Stabgruppe teilen";
            StabgruppeTeilen.ToolTipText = "Stabgruppe teilen";
            StabgruppeTeilen.Click += new System.EventHandler(this.StabgruppeTeilen_Click);
            // StabgruppeUnterbrechen
            StabgruppeUnterbrechen.Font = new System.Drawing.Font("Segoe UI Variable Display", 12F, System.Drawing.FontStyle.Bold);
            StabgruppeUnterbrechen.Image = (System.Drawing.Image)resources.GetObject("StabgruppeUnterbrechen.Image");
            StabgruppeUnterbrechen.ImageTransparentColor = System.Drawing.Color.Magenta;
            StabgruppeUnterbrechen.Margin = new System.Windows.Forms.Padding(5, 1, 0, 2);
            StabgruppeUnterbrechen.Name = "StabgruppeUnterbrechen";
            StabgruppeUnterbrechen.RightToLeft = System.Windows.Forms.RightToLeft.No;
            StabgruppeUnterbrechen.Size = new System.Drawing.Size(47, 28);
            StabgruppeUnterbrechen.Tag = "7";
            StabgruppeUnterbrechen.Text = "x";
            StabgruppeUnterbrechen.ToolTipText = "Stabgruppe mehrfach unterbrechen";
            StabgruppeUnterbrechen.Click += new System.EventHandler(this.StabgruppeUnterbrechen_Click);
            // StabgruppenstaebeTeilen
            StabgruppenstaebeTeilen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            StabgruppenstaebeTeilen.Image = (System.Drawing.Image)resources.GetObject("StabgruppenstaebeTeilen.Image");
            StabgruppenstaebeTeilen.ImageTransparentColor = System.Drawing.Color.Magenta;
            StabgruppenstaebeTeilen.Name = "StabgruppenstaebeTeilen";
            StabgruppenstaebeTeilen.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            StabgruppenstaebeTeilen.Size = new System.Drawing.Size(33, 28);
            StabgruppenstaebeTeilen.Tag = "7";
            StabgruppenstaebeTeilen.Text = "Stäbe teilen";
            StabgruppenstaebeTeilen.Click += new System.EventHandler(this.StabgruppenstaebeTeilen_Click);
            // tsBtnSgIn2Distr
            tsBtnSgIn2Distr.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            tsBtnSgIn2Distr.Image = (System.Drawing.Image)resources.GetObject("tsBtnSgIn2Distr.Image");
            tsBtnSgIn2Distr.ImageTransparentColor = System.Drawing.Color.Magenta;
            tsBtnSgIn2Distr.Name = "tsBtnSgIn2Distr";
            tsBtnSgIn2Distr.Size = new System.Drawing.Size(32, 28);
            tsBtnSgIn2Distr.Tag = "7";
            tsBtnSgIn2Distr.Text = "▎|▎|▎|▎";
            tsBtnSgIn2Distr.ToolTipText = "Stabgruppe in zwei Verteilungen umwandeln";
            tsBtnSgIn2Distr.Click += new System.EventHandler(this.tsBtnSgIn2Distr_Click);
            // tsBtnLochInSgrp
            tsBtnLochInSgrp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            tsBtnLochInSgrp.Image = global::ZalbeVel.Properties.Resources.Loch;
            tsBtnLochInSgrp.ImageTransparentColor = System.Drawing.Color.Magenta;
            tsBtnLochInSgrp.Name = "tsBtnLochInSgrp";
            tsBtnLochInSgrp.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            tsBtnLochInSgrp.Size = new System.Drawing.Size(33, 28);
            tsBtnLochInSgrp.Tag = "7";
            tsBtnLochInSgrp.Text = "Loch";
            tsBtnLochInSgrp.Click += new System.EventHandler(this.tsBtnLochInSgrp_Click);
            // StabgruppenStrecken
            StabgruppenStrecken.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            StabgruppenStrecken.Image = (System.Drawing.Image)resources.GetObject("StabgruppenStrecken.Image");
            StabgruppenStrecken.ImageTransparentColor = System.Drawing.Color.Magenta;
            StabgruppenStrecken.Margin = new System.Windows.Forms.Padding(10, 1, 0, 2);
            StabgruppenStrecken.Name = "StabgruppenStrecken";
            StabgruppenStrecken.Size = new System.Drawing.Size(28, 33);
            StabgruppenStrecken.Tag = "";
            StabgruppenStrecken.Text = "Verlegung strecken";
            StabgruppenStrecken.ToolTipText = "Verlegung strecken";
            StabgruppenStrecken.Visible = false;
            StabgruppenStrecken.Click += new System.EventHandler(this.StabgruppenStrecken_Click);
            // StabgruppestaebeStrecken
            StabgruppestaebeStrecken.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            StabgruppestaebeStrecken.Image = (System.Drawing.Image)resources.GetObject("StabgruppestaebeStrecken.Image");
            StabgruppestaebeStrecken.ImageTransparentColor = System.Drawing.Color.Magenta;
            StabgruppestaebeStrecken.Margin = new System.Windows.Forms.Padding(5, 1, 0, 2);
            StabgruppestaebeStrecken.Name = "StabgruppestaebeStrecken";
            StabgruppestaebeStrecken.Size = new System.Drawing.Size(28, 28);
            StabgruppestaebeStrecken.Tag = "7";
            StabgruppestaebeStrecken.Text = "Stäbe strecken";
            StabgruppestaebeStrecken.ToolTipText = "Stäbe strecken";
            StabgruppestaebeStrecken.Click += new System.EventHandler(this.StabgruppestaebeStrecken_Click);
            // StabgruppenrandknotenStrecken
            StabgruppenrandknotenStrecken.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            StabgruppenrandknotenStrecken.Image = (System.Drawing.Image)resources.GetObject("StabgruppenrandknotenStrecken.Image");
            StabgruppenrandknotenStrecken.ImageTransparentColor = System.Drawing.Color.Magenta;
            StabgruppenrandknotenStrecken.Margin = new System.Windows.Forms.Padding(5, 1, 0, 2);
            StabgruppenrandknotenStrecken.Name = "StabgruppenrandknotenStrecken";
            StabgruppenrandknotenStrecken.Size = new System.Drawing.Size(28, 28);
            StabgruppenrandknotenStrecken.Tag = "7";
            StabgruppenrandknotenStrecken.Text = "Stäbe strecken";
            StabgruppenrandknotenStrecken.ToolTipText = "Stäbe strecken";
            StabgruppenrandknotenStrecken.Click += new System.EventHandler(this.StabgruppenstaebeStrecken_Click);
            // tsBtnSgrpnKombinieren
            tsBtnSgrpnKombinieren.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            tsBtnSgrpnKombinieren.Font = new System.Drawing.Font("Segoe UI Variable Display", 9F);
            tsBtnSgrpnKombinieren.Image = (System.Drawing.Image)resources.GetObject("tsBtnSgrpnKombinieren.Image");
            tsBtnSgrpnKombinieren.ImageTransparentColor = System.Drawing.Color.Magenta;
            tsBtnSgrpnKombinieren.Margin = new System.Windows.Forms.Padding(5, 1, 0, 2);
            tsBtnSgrpnKombinieren.Name = "tsBtnSgrpnKombinieren";
            tsBtnSgrpnKombinieren.Size = new System.Drawing.Size(28, 28);
            tsBtnSgrpnKombinieren.Tag = "7";
            tsBtnSgrpnKombinieren.Text = "≡+≡";
            tsBtnSgrpnKombinieren.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            tsBtnSgrpnKombinieren.ToolTipText = "Stabgruppen nach Querbereich kombinieren";
            tsBtnSgrpnKombinieren.Click += new System.EventHandler(this.tsBtnSgrpnKombinieren_Click);
            // tsBtnSgrpInRefZentrieren
            tsBtnSgrpInRefZentrieren.Font = new System.Drawing.Font("Segoe UI Variable Display", 12F);
            tsBtnSgrpInRefZentrieren.ImageTransparentColor = System.Drawing.Color.Magenta;
            tsBtnSgrpInRefZentrieren.Name = "tsBtnSgrpInRefZentrieren";
            tsBtnSgrpInRefZentrieren.Size = new System.Drawing.Size(38, 28);
            tsBtnSgrpInRefZentrieren.Tag = "7";
            tsBtnSgrpInRefZentrieren.Text = "||ll||";
            tsBtnSgrpInRefZentrieren.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            tsBtnSgrpInRefZentrieren.ToolTipText = "1. Stablage in anderer Stabgruppe zentrieren.";
            tsBtnSgrpInRefZentrieren.Click += new System.EventHandler(this.tsBtnSgrpInRefZentrieren_Click);
            // tsBtnAlignBargroup
            tsBtnAlignBargroup.Font = new System.Drawing.Font("Segoe UI Variable Display", 12F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
            tsBtnAlignBargroup.ImageTransparentColor = System.Drawing.Color.Magenta;
            tsBtnAlignBargroup.Name = "tsBtnAlignBargroup";
            tsBtnAlignBargroup.Size = new System.Drawing.Size(40, 28);
            tsBtnAlignBargroup.Tag = "7";
            tsBtnAlignBargroup.Text = "↗↗";
            tsBtnAlignBargroup.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            tsBtnAlignBargroup.ToolTipText = "Stabgruppe ausrichten";
            tsBtnAlignBargroup.Click += new System.EventHandler(this.tsBtnAlignBargroup_Click);
            // CAD_addTeppich
            CAD_addTeppich.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            CAD_addTeppich.Image = global::ZalbeVel.Properties.Resources.bargroup2bam;
            CAD_addTeppich.ImageTransparentColor = System.Drawing.Color.Magenta;
            CAD_addTeppich.Margin = new System.Windows.Forms.Padding(5, 1, 0, 2);
            CAD_addTeppich.Name = "CAD_addTeppich";
            CAD_addTeppich.Size = new System.Drawing.Size(28, 28);
            CAD_addTeppich.Tag = "7";
            CAD_addTeppich.Text = "Elementzugehörigkeit ändern";
            CAD_addTeppich.ToolTipText = "Elementzugehörigkeit ändern";
            CAD_addTeppich.Click += new System.EventHandler(this.CAD_addTeppich_Click);
            // CAD_MasseKg
            CAD_MasseKg.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            CAD_MasseKg.Font = new System.Drawing.Font("Segoe UI Variable Display", 12F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
            CAD_MasseKg.Image = global::ZalbeVel.Properties.Resources.MassIcon;
            CAD_MasseKg.ImageTransparentColor = System.Drawing.Color.Magenta;
            CAD_MasseKg.Name = "CAD_MasseKg";
            CAD_MasseKg.Size = new System.Drawing.Size(34, 28);
            CAD_MasseKg.Tag = "7";
            CAD_MasseKg.Text = "G↡";
            CAD_MasseKg.ToolTipText = "Bewehrungsmassen";
            CAD_MasseKg.Click += new System.EventHandler(this.CAD_MasseKg_Click);
            // CAD_AsValue
            CAD_AsValue.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            CAD_AsValue.Font = new System.Drawing.Font("Segoe UI Variable Display", 12F);
            CAD_AsValue.Image = global::ZalbeVel.Properties.Resources.AsIcon;
            CAD_AsValue.ImageTransparentColor = System.Drawing.Color.Magenta;
            CAD_AsValue.Name = "CAD_AsValue";
            CAD_AsValue.Size = new System.Drawing.Size(54, 33);
            CAD_AsValue.Tag = "7";
            CAD_AsValue.Text = "❴◍◍❵";
            CAD_AsValue.ToolTipText = "Bewehrungsmenge";
            CAD_AsValue.Visible = false;
            CAD_AsValue.Click += new System.EventHandler(this.CAD_AsValue_Click);
            // CAD_tepDlg
            CAD_tepDlg.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            CAD_tepDlg.Image = (System.Drawing.Image)resources.GetObject("CAD_tepDlg.Image");
            CAD_tepDlg.ImageTransparentColor = System.Drawing.Color.Magenta;
            CAD_tepDlg.Margin = new System.Windows.Forms.Padding(25, 1, 0, 2);
            CAD_tepDlg.Name = "CAD_tepDlg";
            CAD_tepDlg.Size = new System.Drawing.Size(28, 28);
            CAD_tepDlg.Tag = "7";
            CAD_tepDlg.Text = "✎E";
            CAD_tepDlg.ToolTipText = "Element öffnen";
            CAD_tepDlg.Click += new System.EventHandler(this.CAD_tepDlg_Click);
            // tsBtnRenumberElems
            tsBtnRenumberElems.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            tsBtnRenumberElems.Image = global::ZalbeVel.Properties.Resources.renumber_bar;
            tsBtnRenumberElems.ImageTransparentColor = System.Drawing.Color.Magenta;
            tsBtnRenumberElems.Name = "tsBtnRenumberElems";
            tsBtnRenumberElems.Size = new System.Drawing.Size(28, 28);
            tsBtnRenumberElems.Tag = "7";
            tsBtnRenumberElems.Text = "Elemente umnummerieren";
            tsBtnRenumberElems.Click += new System.EventHandler(this.tsBtnRenumberElems_Click);
            // tsbTepBreiteTeilen
            tsbTepBreiteTeilen.Image = (System.Drawing.Image)resources.GetObject("tsbTepBreiteTeilen.Image");
            tsbTepBreiteTeilen.ImageTransparentColor = System.Drawing.Color.Magenta;
            tsbTepBreiteTeilen.Name = "tsbTepBreiteTeilen";
            tsbTepBreiteTeilen.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            tsbTepBreiteTeilen.Size = new System.Drawing.Size(46, 28);
            tsbTepBreiteTeilen.Tag = "7";
            tsbTepBreiteTeilen.Text = "↓";
            tsbTepBreiteTeilen.ToolTipText = "Stäbe teilen";
            tsbTepBreiteTeilen.Click += new System.EventHandler(this.tsbTepBreiteTeilen_Click);
            // CAD_Union
            CAD_Union.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            CAD_Union.Image = (System.Drawing.Image)resources.GetObject("CAD_Union.Image");
            CAD_Union.ImageTransparentColor = System.Drawing.Color.Magenta;
            CAD_Union.Margin = new System.Windows.Forms.Padding(5, 1, 0, 2);
            CAD_Union.Name = "CAD_Union";
            CAD_Union.Size = new System.Drawing.Size(28, 28);
            CAD_Union.Tag = "7";
            CAD_Union.Text = "MELMEREN-Elemente zusammenlegen";
            CAD_Union.Click += new System.EventHandler(this.CAD_Union_Click);
            // CAD_bandMove
            CAD_bandMove.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            CAD_bandMove.Image = (System.Drawing.Image)resources.GetObject("CAD_bandMove.Image");
            CAD_bandMove.ImageTransparentColor = System.Drawing.Color.Magenta;
            CAD_bandMove.Margin = new System.Windows.Forms.Padding(5, 1, 0, 2);
            CAD_bandMove.Name = "CAD_bandMove";
            CAD_bandMove.Size = new System.Drawing.Size(28, 33);
            CAD_bandMove.Tag = "";
            CAD_bandMove.Text = "Bandreihe verschieben";
            CAD_bandMove.ToolTipText = "Bandreihe verschieben";
            CAD_bandMove.Visible = false;
            CAD_bandMove.Click += new System.EventHandler(this.CAD_bandMove_Click);
            CAD_bandMove.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CAD_bandMove_MouseDown);
            // BandlytZentrieren
            BandlytZentrieren.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            BandlytZentrieren.Image = global::ZalbeVel.Properties.Resources.Bandlayout;
            BandlytZentrieren.ImageTransparentColor = System.Drawing.Color.Magenta;
            BandlytZentrieren.Margin = new System.Windows.Forms.Padding(5, 1, 0, 2);
            BandlytZentrieren.Name = "BandlytZentrieren";
            BandlytZentrieren.Size = new System.Drawing.Size(28, 28);
            BandlytZentrieren.Tag = "7";
            BandlytZentrieren.Text = "Bandlayout zentrieren";
            BandlytZentrieren.Click += new System.EventHandler(this.BandlytZentrieren_Click);
            // CAD_bandMove2
            CAD_bandMove2.Image = (System.Drawing.Image)resources.GetObject("CAD_bandMove2.Image");
            CAD_bandMove2.ImageTransparentColor = System.Drawing.Color.Magenta;
            CAD_bandMove2.Margin = new System.Windows.Forms.Padding(5, 1, 0, 2);
            CAD_bandMove2.Name = "CAD_bandMove2";
            CAD_bandMove2.Size = new System.Drawing.Size(43, 33);
            CAD_bandMove2.Tag = "";
            CAD_bandMove2.Text = "Ofst";
            CAD_bandMove2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            CAD_bandMove2.TextDirection = System.Windows.Forms.ToolStripTextDirection.Vertical270;
            CAD_bandMove2.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            CAD_bandMove2.Visible = false;
            CAD_bandMove2.Click += new System.EventHandler(this.CAD_bandMove2_Click);
            // CAD_changeRoll
            CAD_changeRoll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            CAD_changeRoll.Image = (System.Drawing.Image)resources.GetObject("CAD_changeRoll.Image");
            CAD_changeRoll.ImageTransparentColor = System.Drawing.Color.Magenta;
            CAD_changeRoll.Margin = new System.Windows.Forms.Padding(5, 1, 0, 2);
            CAD_changeRoll.Name = "CAD_changeRoll";
            CAD_changeRoll.Size = new System.Drawing.Size(28, 28);
            CAD_changeRoll.Tag = "7";
            CAD_changeRoll.Text = "Ausrollrichtung ändern";
            CAD_changeRoll.Click += new System.EventHandler(this.CAD_changeRoll_Click);
            // CAD_ViewTeppichRegion
            CAD_ViewTeppichRegion.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            CAD_ViewTeppichRegion.Font = new System.Drawing.Font("Segoe UI Variable Display", 9F, System.Drawing.FontStyle.Bold);
            CAD_ViewTeppichRegion.Image = (System.Drawing.Image)resources.GetObject("CAD_ViewTeppichRegion.Image");
            CAD_ViewTeppichRegion.ImageTransparentColor = System.Drawing.Color.Magenta;
            CAD_ViewTeppichRegion.Margin = new System.Windows.Forms.Padding(5, 1, 0, 2);
            CAD_ViewTeppichRegion.Name = "CAD_ViewTeppichRegion";
            CAD_ViewTeppichRegion.Size = new System.Drawing.Size(28, 28);
            CAD_ViewTeppichRegion.Tag = "7";
            CAD_ViewTeppichRegion.Text = "MELMEREN 👁";
            CAD_ViewTeppichRegion.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            CAD_ViewTeppichRegion.ToolTipText = "MELMEREN 🗔";
            CAD_ViewTeppichRegion.Click += new System.EventHandler(this.CAD_ViewTeppichRegion_Click);
            // CAD_checkTep
            CAD_checkTep.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            CAD_checkTep.Font = new System.Drawing.Font("Segoe UI Variable Display", 9F, System.Drawing.FontStyle.Bold);
            CAD_checkTep.Image = (System.Drawing.Image)resources.GetObject("Checken.Image");
            CAD_checkTep.ImageTransparentColor = System.Drawing.Color.Magenta;
            CAD_checkTep.Margin = new System.Windows.Forms.Padding(25, 1, 0, 2);
            CAD_checkTep.Name = "CAD_checkTep";
            CAD_checkTep.Size = new System.Drawing.Size(28, 28);
            CAD_checkTep.Tag = "7";
            CAD_checkTep.Text = "Check";
            CAD_checkTep.ToolTipText = "Check Element";
            CAD_checkTep.Click += new System.EventHandler(this.CAD_checkTep_Click);
            // syncBewehrung
            syncBewehrung.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            syncBewehrung.Image = (System.Drawing.Image)resources.GetObject("syncBewehrung.Image");
            syncBewehrung.ImageTransparentColor = System.Drawing.Color.Magenta;
            syncBewehrung.Margin = new System.Windows.Forms.Padding(5, 1, 0, 2);
            syncBewehrung.Name = "syncBewehrung";
            syncBewehrung.Size = new System.Drawing.Size(28, 28);
            syncBewehrung.Tag = "7";
            syncBewehrung.Text = "Teppiche synchronisieren";
            syncBewehrung.ToolTipText = "Aktualisieren";
            syncBewehrung.Click += new System.EventHandler(this.Cad_baraddC_Click);
            // CAD_erabars
            CAD_erabars.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            CAD_erabars.Image = (System.Drawing.Image)resources.GetObject("CAD_erabars.Image");
            CAD_erabars.ImageTransparentColor = System.Drawing.Color.Magenta;
            CAD_erabars.Name = "CAD_erabars";
            CAD_erabars.Size = new System.Drawing.Size(28, 28);
            CAD_erabars.Tag = "4 5 6";
            CAD_erabars.Text = "Bewehrung komplett löschen";
            CAD_erabars.Click += new System.EventHandler(this.CAD_erabars_Click);
            // Cad_sync_mono
            Cad_sync_mono.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Cad_sync_mono.Image = (System.Drawing.Image)resources.GetObject("Cad_sync_mono.Image");
            Cad_sync_mono.ImageTransparentColor = System.Drawing.Color.Indigo;
            Cad_sync_mono.Name = "Cad_sync_mono";
            Cad_sync_mono.Size = new System.Drawing.Size(28, 28);
            Cad_sync_mono.Tag = "4 5 6";
            Cad_sync_mono.Text = "Stäbefeld aktualisieren";
            Cad_sync_mono.Click += new System.EventHandler(this.Cad_sync_mono_Click);
            // tsBtnSetzeBewFUmrGrundbew
            tsBtnSetzeBewFUmrGrundbew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            tsBtnSetzeBewFUmrGrundbew.Image = (System.Drawing.Image)resources.GetObject("tsBtnSetzeBewFUmrGrundbew.Image");
            tsBtnSetzeBewFUmrGrundbew.ImageTransparentColor = System.Drawing.Color.Magenta;
            tsBtnSetzeBewFUmrGrundbew.Name = "tsBtnSetzeBewFUmrGrundbew";
            tsBtnSetzeBewFUmrGrundbew.Size = new System.Drawing.Size(37, 28);
            tsBtnSetzeBewFUmrGrundbew.Tag = "4";
            tsBtnSetzeBewFUmrGrundbew.Text = "Ø|@|";
            tsBtnSetzeBewFUmrGrundbew.ToolTipText = "Grundbewehrung";
            tsBtnSetzeBewFUmrGrundbew.Click += new System.EventHandler(this.tsBtnSetzeBewFUmrGrundbew_Click);
            // tsBtnSetzeBewFUmrXachse
            tsBtnSetzeBewFUmrXachse.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            tsBtnSetzeBewFUmrXachse.Image = (System.Drawing.Image)resources.GetObject("tsBtnSetzeBewFUmrXachse.Image");
            tsBtnSetzeBewFUmrXachse.ImageTransparentColor = System.Drawing.Color.Magenta;
            tsBtnSetzeBewFUmrXachse.Name = "tsBtnSetzeBewFUmrXachse";
            tsBtnSetzeBewFUmrXachse.Size = new System.Drawing.Size(33, 28);
            tsBtnSetzeBewFUmrXachse.Tag = "4";
            tsBtnSetzeBewFUmrXachse.Text = "⭢ X";
            tsBtnSetzeBewFUmrXachse.ToolTipText = "X-Achse zur auto. MELMEREN Generierung";
            tsBtnSetzeBewFUmrXachse.Click += new System.EventHandler(this.tsBtnSetzeBewFUmrXachse_Click);
            // Cad_stoss
            Cad_stoss.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Cad_stoss.Image = (System.Drawing.Image)resources.GetObject("Cad_stoss.Image");
            Cad_stoss.ImageTransparentColor = System.Drawing.Color.Magenta;
            Cad_stoss.Name = "Cad_stoss";
            Cad_stoss.Size = new System.Drawing.Size(28, 28);
            Cad_stoss.Tag = "6";
            Cad_stoss.Text = "Neuer Stoß";
            Cad_stoss.ToolTipText = "Neuer Stoß";
            Cad_stoss.Click += new System.EventHandler(this.CAD_stoss_Click);
            // Cad_trg
            Cad_trg.BackColor = System.Drawing.SystemColors.ScrollBar;
            Cad_trg.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            Cad_trg.Font = new System.Drawing.Font("Segoe UI Variable Display", 9F, System.Drawing.FontStyle.Bold);
            Cad_trg.ForeColor = System.Drawing.SystemColors.ControlText;
            Cad_trg.ImageTransparentColor = System.Drawing.Color.Magenta;
            Cad_trg.Name = "Cad_trg";
            Cad_trg.Size = new System.Drawing.Size(23, 28);
            Cad_trg.Tag = "6";
            Cad_trg.Text = "]|[";
            Cad_trg.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            Cad_trg.ToolTipText = "Elementgrenze";
            Cad_trg.Click += new System.EventHandler(this.Cad_trg_Click);
            // tsBtnImportTGRorStoss
            tsBtnImportTGRorStoss.BackColor = System.Drawing.SystemColors.ActiveBorder;
            tsBtnImportTGRorStoss.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            tsBtnImportTGRorStoss.Font = new System.Drawing.Font("Segoe UI Variable Display", 12F, System.Drawing.FontStyle.Underline);
            tsBtnImportTGRorStoss.Image = (System.Drawing.Image)resources.GetObject("tsBtnImportTGRorStoss.Image");
            tsBtnImportTGRorStoss.ImageTransparentColor = System.Drawing.Color.Magenta;
            tsBtnImportTGRorStoss.Name = "tsBtnImportTGRorStoss";
            tsBtnImportTGRorStoss.Size = new System.Drawing.Size(23, 28);
            tsBtnImportTGRorStoss.Tag = "6";
            tsBtnImportTGRorStoss.Text = "⭳";
            tsBtnImportTGRorStoss.ToolTipText = "Import";
            tsBtnImportTGRorStoss.Click += new System.EventHandler(this.tsBtnImportTGRorStoss_Click);
            // tsBtnTGRorStossVersetzen
            tsBtnTGRorStossVersetzen.BackColor = System.Drawing.SystemColors.ScrollBar;
            tsBtnTGRorStossVersetzen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            tsBtnTGRorStossVersetzen.Font = new System.Drawing.Font("Segoe UI Variable Display", 9F, System.Drawing.FontStyle.Bold);
            tsBtnTGRorStossVersetzen.ForeColor = System.Drawing.SystemColors.ControlText;
            tsBtnTGRorStossVersetzen.ImageTransparentColor = System.Drawing.Color.Magenta;
            tsBtnTGRorStossVersetzen.Name = "tsBtnTGRorStossVersetzen";
            tsBtnTGRorStossVersetzen.Size = new System.Drawing.Size(33, 19);
            tsBtnTGRorStossVersetzen.Tag = "6";
            tsBtnTGRorStossVersetzen.Text = "|→+";
            tsBtnTGRorStossVersetzen.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            tsBtnTGRorStossVersetzen.ToolTipText = "Versetzen";
            tsBtnTGRorStossVersetzen.Click += new System.EventHandler(this.tsBtnTGRorStossVersetzen_Click);
            // CAD_ViewRegionPlus
            CAD_ViewRegionPlus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            CAD_ViewRegionPlus.Font = new System.Drawing.Font("Segoe UI Variable Display", 9F, System.Drawing.FontStyle.Bold);
            CAD_ViewRegionPlus.ImageTransparentColor = System.Drawing.Color.Magenta;
            CAD_ViewRegionPlus.Margin = new System.Windows.Forms.Padding(10, 1, 0, 2);
            CAD_ViewRegionPlus.Name = "CAD_ViewRegionPlus";
            CAD_ViewRegionPlus.Size = new System.Drawing.Size(47, 19);
            CAD_ViewRegionPlus.Tag = "";
            CAD_ViewRegionPlus.Text = "View+";
            CAD_ViewRegionPlus.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            CAD_ViewRegionPlus.ToolTipText = "Anzeigen";
            CAD_ViewRegionPlus.Click += new System.EventHandler(this.CAD_ViewRegionPlus_Click);
            // Cad_sync
            Cad_sync.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Cad_sync.Image = (System.Drawing.Image)resources.GetObject("Cad_sync.Image");
            Cad_sync.ImageTransparentColor = System.Drawing.Color.Magenta;
            Cad_sync.Margin = new System.Windows.Forms.Padding(20, 1, 0, 2);
            Cad_sync.Name = "Cad_sync";
            Cad_sync.Size = new System.Drawing.Size(28, 28);
            Cad_sync.Tag = "6";
            Cad_sync.Text = "Teppiche neu generieren";
            Cad_sync.ToolTipText = "MELMEREN-Elemente generieren";
            Cad_sync.Click += new System.EventHandler(this.Cad_sync_Click);
            // Cad_Prodplan
            Cad_Prodplan.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Cad_Prodplan.Image = (System.Drawing.Image)resources.GetObject("Cad_Prodplan.Image");
            Cad_Prodplan.ImageTransparentColor = System.Drawing.Color.Magenta;
            Cad_Prodplan.Name = "Cad_Prodplan";
            Cad_Prodplan.Size = new System.Drawing.Size(28, 28);
            Cad_Prodplan.Tag = "10";
            Cad_Prodplan.Text = "Produktionspläne erstellen";
            Cad_Prodplan.Click += new System.EventHandler(this.Cad_Prodplan_Click);
            // tsBtnPlanlytFuerLageLokalisieren
            tsBtnPlanlytFuerLageLokalisieren.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            tsBtnPlanlytFuerLageLokalisieren.Image = (System.Drawing.Image)resources.GetObject("tsBtnPlanlytFuerLageLokalisieren.Image");
            tsBtnPlanlytFuerLageLokalisieren.ImageTransparentColor = System.Drawing.Color.Magenta;
            tsBtnPlanlytFuerLageLokalisieren.Name = "tsBtnPlanlytFuerLageLokalisieren";
            tsBtnPlanlytFuerLageLokalisieren.RightToLeft = System.Windows.Forms.RightToLeft.No;
            tsBtnPlanlytFuerLageLokalisieren.Size = new System.Drawing.Size(28, 28);
            tsBtnPlanlytFuerLageLokalisieren.Tag = "8";
            tsBtnPlanlytFuerLageLokalisieren.Text = "Planlayout für Bewehrungslage lokalisieren";
            tsBtnPlanlytFuerLageLokalisieren.Click += new System.EventHandler(this.tsBtnPlanlytFuerLageLokalisieren_Click);
            // ZweiOrthoBewehrungslagen
            ZweiOrthoBewehrungslagen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            ZweiOrthoBewehrungslagen.Image = (System.Drawing.Image)resources.GetObject("ZweiOrthoBewehrungslagen.Image");
            ZweiOrthoBewehrungslagen.ImageTransparentColor = System.Drawing.Color.Magenta;
            ZweiOrthoBewehrungslagen.Name = "ZweiOrthoBewehrungslagen";
            ZweiOrthoBewehrungslagen.Size = new System.Drawing.Size(28, 28);
            ZweiOrthoBewehrungslagen.Tag = "8 9";
            ZweiOrthoBewehrungslagen.Text = "Querrichtung ein/aus";
            ZweiOrthoBewehrungslagen.ToolTipText = "Querrichtung ein/aus";
            ZweiOrthoBewehrungslagen.Click += new System.EventHandler(this.ZweiOrthoBewehrungslagen_Click);
            // Wandmattenvormontageplan
            Wandmattenvormontageplan.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Wandmattenvormontageplan.Image = (System.Drawing.Image)resources.GetObject("Mattenanschlagsmodell.Image");
            Wandmattenvormontageplan.ImageTransparentColor = System.Drawing.Color.Magenta;
            Wandmattenvormontageplan.Margin = new System.Windows.Forms.Padding(20, 1, 0, 2);
            Wandmattenvormontageplan.Name = "Wandmattenvormontageplan";
            Wandmattenvormontageplan.Size = new System.Drawing.Size(28, 28);
            Wandmattenvormontageplan.Tag = "9";
            Wandmattenvormontageplan.Text = "Vormontageplan";
            Wandmattenvormontageplan.ToolTipText = "Vormontageplan erstellen";
            Wandmattenvormontageplan.Click += new System.EventHandler(this.WandmattenVormontageplan_Click);
            // WandmattenvormontageplanDrucken
            WandmattenvormontageplanDrucken.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            WandmattenvormontageplanDrucken.Image = (System.Drawing.Image)resources.GetObject("PDFdrucker.Image");
            WandmattenvormontageplanDrucken.ImageTransparentColor = System.Drawing.Color.Magenta;
            WandmattenvormontageplanDrucken.Margin = new System.Windows.Forms.Padding(0, 1, 10, 2);
            WandmattenvormontageplanDrucken.Name = "WandmattenvormontageplanDrucken";
            WandmattenvormontageplanDrucken.Size = new System.Drawing.Size(28, 28);
            WandmattenvormontageplanDrucken.Tag = "9";
            WandmattenvormontageplanDrucken.Text = "Vormontageplan";
            WandmattenvormontageplanDrucken.ToolTipText = "Vormontageplan";
            WandmattenvormontageplanDrucken.Click += new System.EventHandler(this.WandmattenvormontageplanDrucken_Click);
            // cad_ExcelDataPerElem
            cad_ExcelDataPerElem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            cad_ExcelDataPerElem.Image = (System.Drawing.Image)resources.GetObject("cad_ExcelDataPerElem.Image");
            cad_ExcelDataPerElem.ImageTransparentColor = System.Drawing.Color.Magenta;
            cad_ExcelDataPerElem.Name = "cad_ExcelDataPerElem";
            cad_ExcelDataPerElem.Size = new System.Drawing.Size(28, 28);
            cad_ExcelDataPerElem.Tag = "10";
            cad_ExcelDataPerElem.Text = "Daten Pro Element";
            cad_ExcelDataPerElem.Click += new System.EventHandler(this.cad_ExcelDataPerElem_Click);
            // Cad_tables
            Cad_tables.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Cad_tables.Image = (System.Drawing.Image)resources.GetObject("Cad_tables.Image");
            Cad_tables.ImageTransparentColor = System.Drawing.Color.Magenta;
            Cad_tables.Name = "Cad_tables";
            Cad_tables.Size = new System.Drawing.Size(28, 28);
            Cad_tables.Tag = "";
            Cad_tables.Text = "Statistik/Tabellen";
            Cad_tables.Click += new System.EventHandler(this.Cad_tables_Click);
            // Cad_tablesExcel
            Cad_tablesExcel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Cad_tablesExcel.Image = (System.Drawing.Image)resources.GetObject("Cad_tablesExcel.Image");
            Cad_tablesExcel.ImageTransparentColor = System.Drawing.Color.Magenta;
            Cad_tablesExcel.Name = "Cad_tablesExcel";
            Cad_tablesExcel.Size = new System.Drawing.Size(28, 28);
            Cad_tablesExcel.Tag = "10";
            Cad_tablesExcel.Text = "Statistik/Tabellen";
            Cad_tablesExcel.Click += new System.EventHandler(this.Cad_tablesExcel_Click);
            // BauteilPXML
            BauteilPXML.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            BauteilPXML.Font = new System.Drawing.Font("Segoe UI Variable Display", 9F, System.Drawing.FontStyle.Bold);
            BauteilPXML.ImageTransparentColor = System.Drawing.Color.Magenta;
            BauteilPXML.Name = "BauteilPXML";
            BauteilPXML.Size = new System.Drawing.Size(54, 19);
            BauteilPXML.Tag = "10";
            BauteilPXML.Text = "∑ PXML";
            BauteilPXML.Click += new System.EventHandler(this.BauteilPXML_Click);
            // tsBtnZipMachineFiles
            tsBtnZipMachineFiles.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            tsBtnZipMachineFiles.Image = global::ZalbeVel.Properties.Resources.ZIP_Folder;
            tsBtnZipMachineFiles.ImageTransparentColor = System.Drawing.Color.Magenta;
            tsBtnZipMachineFiles.Name = "tsBtnZipMachineFiles";
            tsBtnZipMachineFiles.Size = new System.Drawing.Size(28, 28);
            tsBtnZipMachineFiles.Tag = "10";
            tsBtnZipMachineFiles.Text = "ZIP PXML/TEC";
            tsBtnZipMachineFiles.ToolTipText = "Maschinendateien";
            tsBtnZipMachineFiles.Click += new System.EventHandler(this.tsBtnZipMachineFiles_Click);
            // EinstellungFarbe
            EinstellungFarbe.BackColor = System.Drawing.SystemColors.ButtonFace;
            EinstellungFarbe.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            EinstellungFarbe.Font = new System.Drawing.Font("Segoe UI Variable Display", 9F, System.Drawing.FontStyle.Bold);
            EinstellungFarbe.Image = global::ZalbeVel.Properties.Resources.Farbe;
            EinstellungFarbe.ImageTransparentColor = System.Drawing.Color.Magenta;
            EinstellungFarbe.Margin = new System.Windows.Forms.Padding(10, 1, 0, 2);
            EinstellungFarbe.Name = "EinstellungFarbe";
            EinstellungFarbe.Size = new System.Drawing.Size(28, 28);
            EinstellungFarbe.Tag = "1 2 3 4 5 8 9";
            EinstellungFarbe.Text = "Farbe auswählen";
            EinstellungFarbe.ToolTipText = "Farbe auswählen";
            EinstellungFarbe.Click += new System.EventHandler(this.EinstellungFarbe_Click);
            // Cad_extend
            Cad_extend.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Cad_extend.Image = global::ZalbeVel.Properties.Resources.extend;
            Cad_extend.ImageTransparentColor = System.Drawing.Color.Magenta;
            Cad_extend.Name = "Cad_extend";
            Cad_extend.Size = new System.Drawing.Size(28, 28);
            Cad_extend.Tag = "1 2 4 5 8 9";
            Cad_extend.Text = "Dehnen";
            Cad_extend.ToolTipText = "Dehnen";
            Cad_extend.Click += new System.EventHandler(this.Cad_extend_Click);
            // Cad_trim
            Cad_trim.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Cad_trim.Image = (System.Drawing.Image)resources.GetObject("Cad_trim.Image");
            Cad_trim.ImageTransparentColor = System.Drawing.Color.Magenta;
            Cad_trim.Name = "Cad_trim";
            Cad_trim.Size = new System.Drawing.Size(28, 28);
            Cad_trim.Tag = "1 2 4 5 8 9";
            Cad_trim.Text = "Stutzen";
            Cad_trim.ToolTipText = "Stutzen";
            Cad_trim.Click += new System.EventHandler(this.Cad_trim_Click);
            // Cad_join
            Cad_join.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Cad_join.Image = (System.Drawing.Image)resources.GetObject("Cad_join.Image");
            Cad_join.ImageTransparentColor = System.Drawing.Color.Magenta;
            Cad_join.Name = "Cad_join";
            Cad_join.Size = new System.Drawing.Size(28, 28);
            Cad_join.Tag = "1 2 4 5 8 9";
            Cad_join.Text = "Verbinden";
            Cad_join.ToolTipText = "Verbinden";
            Cad_join.Click += new System.EventHandler(this.Cad_join_Click);
            // Aufteilen
            Aufteilen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Aufteilen.Image = (System.Drawing.Image)resources.GetObject("Aufteilen.Image");
            Aufteilen.ImageTransparentColor = System.Drawing.Color.Magenta;
            Aufteilen.Name = "Aufteilen";
            Aufteilen.Size = new System.Drawing.Size(28, 28);
            Aufteilen.Tag = "1 2 4 5 8 9";
            Aufteilen.Text = "Teilen";
            Aufteilen.ToolTipText = "Teilen";
            Aufteilen.Click += new System.EventHandler(this.Aufteilen_Click);
            // tsBtnPolyIntegrieren
            tsBtnPolyIntegrieren.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            tsBtnPolyIntegrieren.Image = global::ZalbeVel.Properties.Resources.HoleOutlineMerge;
            tsBtnPolyIntegrieren.ImageTransparentColor = System.Drawing.Color.Magenta;
            tsBtnPolyIntegrieren.Name = "tsBtnPolyIntegrieren";
            tsBtnPolyIntegrieren.Size = new System.Drawing.Size(28, 28);
            tsBtnPolyIntegrieren.Tag = "2 4";
            tsBtnPolyIntegrieren.Text = "Loch und Umriss zusammenführen";
            tsBtnPolyIntegrieren.Click += new System.EventHandler(this.tsBtnPolyIntegrieren_Click);
            // ModellbereichTools
            ModellbereichTools.ImageScalingSize = new System.Drawing.Size(24, 24);
            ModellbereichTools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { Cad_undo, Cad_redo, Back, Next, Speichern, KopierenInZwischenablage, ZwischenablageinhaltEinfuegen, Rechteck2P, Linie2P, Bogen3P, PolyliniePte, Kreismitte, Hilfsobjektschalter, Einzelzeilentext, Cad_convert, KoordEdit, Explodieren, OffsetEdge, Kopieren, Verschieben, Drehen, Spiegeln, Cad_scale, Loeschen, ZoomW, ZoomA, Entfernung, PDFdrucker, Papierdrucker, CAD_ExportDXF, MasslinieH, MasslinieV, Masslinie, Layerdialog, Checken, Cad_props, Bemassungsstil, DimOption, tsBtnFilter, Extra });
            ModellbereichTools.Location = new System.Drawing.Point(282, 71);
            ModellbereichTools.Name = "ModellbereichTools";
            ModellbereichTools.Padding = new System.Windows.Forms.Padding(0, 0, 12, 0);
            ModellbereichTools.Size = new System.Drawing.Size(1322, 31);
            ModellbereichTools.TabIndex = 14;
            ModellbereichTools.Tag = "1 2 3 4 5 6 7 8 9 10";
            ModellbereichTools.Text = "ToolStrip für Modellbereich";
            ModellbereichTools.UseWaitCursor = true;
            // Cad_undo
            Cad_undo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Cad_undo.Image = (System.Drawing.Image)resources.GetObject("Cad_undo.Image");
            Cad_undo.ImageTransparentColor = System.Drawing.Color.Magenta;
            Cad_undo.Name = "Cad_undo";
            Cad_undo.Size = new System.Drawing.Size(28, 28);
            Cad_undo.Text = "Rückgängig";
            Cad_undo.ToolTipText = "Rückgängig";
            Cad_undo.Click += new System.EventHandler(this.Cad_undo_Click);
            // Cad_redo
            Cad_redo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Cad_redo.Image = (System.Drawing.Image)resources.GetObject("Cad_redo.Image");
            Cad_redo.ImageTransparentColor = System.Drawing.Color.Magenta;
            Cad_redo.Name = "Cad_redo";
            Cad_redo.Size = new System.Drawing.Size(28, 28);
            Cad_redo.Text = "Wiederholen";
            Cad_redo.ToolTipText = "Wiederholen";
            Cad_redo.Click += new System.EventHandler(this.Cad_redo_Click);
            // Back
            Back.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Back.Image = (System.Drawing.Image)resources.GetObject("Back.Image");
            Back.ImageTransparentColor = System.Drawing.Color.Magenta;
            Back.Margin = new System.Windows.Forms.Padding(20, 1, 0, 2);
            Back.Name = "Back";
            Back.Size = new System.Drawing.Size(28, 28);
            Back.Text = "Zurück";
            Back.ToolTipText = "Zurück";
            Back.Click += new System.EventHandler(this.Cad_back_Click);
            // Next
            Next.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Next.Image = (System.Drawing.Image)resources.GetObject("Next.Image");
            Next.ImageTransparentColor = System.Drawing.Color.Magenta;
            Next.Name = "Next";
            Next.Size = new System.Drawing.Size(28, 28);
            Next.Text = "Weiter";
            Next.ToolTipText = "Weiter";
            Next.Click += new System.EventHandler(this.Next_Click);
            // Speichern
            Speichern.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Speichern.Image = (System.Drawing.Image)resources.GetObject("Speichern.Image");
            Speichern.ImageTransparentColor = System.Drawing.Color.Magenta;
            Speichern.Margin = new System.Windows.Forms.Padding(15, 1, 0, 2);
            Speichern.Name = "Speichern";
            Speichern.Size = new System.Drawing.Size(28, 28);
            Speichern.Text = "Änderungen speichern";
            Speichern.Click += new System.EventHandler(this.Speichern_Click);
            // KopierenInZwischenablage
            KopierenInZwischenablage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            KopierenInZwischenablage.Image = (System.Drawing.Image)resources.GetObject("KopierenInZwischenablage.Image");
            KopierenInZwischenablage.ImageTransparentColor = System.Drawing.Color.Magenta;
            KopierenInZwischenablage.Margin = new System.Windows.Forms.Padding(5, 1, 0, 2);
            KopierenInZwischenablage.Name = "KopierenInZwischenablage";
            KopierenInZwischenablage.Size = new System.Drawing.Size(28, 28);
            KopierenInZwischenablage.Tag = "1 8 9";
            KopierenInZwischenablage.Text = "Auswahl in Zwischenablage kopieren";
            KopierenInZwischenablage.ToolTipText = "Auswahl in Zwischenablage kopieren";
            KopierenInZwischenablage.Click += new System.EventHandler(this.KopierenInZwischenablage_Click);
            // ZwischenablageinhaltEinfuegen
            ZwischenablageinhaltEinfuegen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            ZwischenablageinhaltEinfuegen.Image = (System.Drawing.Image)resources.GetObject("ZwischenablageinhaltEinfuegen.Image");
            ZwischenablageinhaltEinfuegen.ImageTransparentColor = System.Drawing.Color.Magenta;
            ZwischenablageinhaltEinfuegen.Name = "ZwischenablageinhaltEinfuegen";
            ZwischenablageinhaltEinfuegen.Size = new System.Drawing.Size(28, 28);
            ZwischenablageinhaltEinfuegen.Tag = "1 8 9";
            ZwischenablageinhaltEinfuegen.Text = "Inhalt aus Zwischenablage einfügen";
            ZwischenablageinhaltEinfuegen.ToolTipText = "Inhalt aus Zwischenablage einfügen";
            ZwischenablageinhaltEinfuegen.Click += new System.EventHandler(this.ZwischenablageinhaltEinfuegen_Click);
            // Rechteck2P
            Rechteck2P.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Rechteck2P.Image = (System.Drawing.Image)resources.GetObject("Rechteck2P.Image");
            Rechteck2P.ImageTransparentColor = System.Drawing.Color.Magenta;
            Rechteck2P.Margin = new System.Windows.Forms.Padding(30, 1, 0, 2);
            Rechteck2P.MergeIndex = 5;
            Rechteck2P.Name = "Rechteck2P";
            Rechteck2P.Size = new System.Drawing.Size(28, 28);
            Rechteck2P.Tag = "1 2 3 4 5 8 9";
            Rechteck2P.Text = "Neues Rechteck";
            Rechteck2P.ToolTipText = "Neues Rechteck";
            Rechteck2P.Click += new System.EventHandler(this.Rechteck2P_Click);
            Rechteck2P.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Rechteck2P_MouseDown);
            // Linie2P
            Linie2P.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Linie2P.Image = (System.Drawing.Image)resources.GetObject("Linie2P.Image");
            Linie2P.ImageTransparentColor = System.Drawing.Color.Magenta;
            Linie2P.Name = "Linie2P";
            Linie2P.Size = new System.Drawing.Size(28, 28);
            Linie2P.Tag = "1 2 4 5 8 9";
            Linie2P.Text = "Neue Linie";
            Linie2P.ToolTipText = "Neue Linie";
            Linie2P.Click += new System.EventHandler(this.Linie2P_Click);
            Linie2P.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Linie2P_MouseDown);
            // Bogen3P
            Bogen3P.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Bogen3P.Image = (System.Drawing.Image)resources.GetObject("Bogen3P.Image");
            Bogen3P.ImageTransparentColor = System.Drawing.Color.Magenta;
            Bogen3P.Name = "Bogen3P";
            Bogen3P.Size = new System.Drawing.Size(28, 28);
            Bogen3P.Tag = "1 2 4 5 8 9";
            Bogen3P.Text = "Bogen";
            Bogen3P.ToolTipText = "Neuer Bogen";
            Bogen3P.Click += new System.EventHandler(this.Bogen3P_Click);
            Bogen3P.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Bogen3P_MouseDown);
            // PolyliniePte
            PolyliniePte.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            PolyliniePte.Image = (System.Drawing.Image)resources.GetObject("PolyliniePte.Image");
            PolyliniePte.ImageTransparentColor = System.Drawing.Color.Magenta;
            PolyliniePte.Name = "PolyliniePte";
            PolyliniePte.Size = new System.Drawing.Size(28, 28);
            PolyliniePte.Tag = "1 2 3 4 5 8 9";
            PolyliniePte.Text = "Neues Polygon";
            PolyliniePte.ToolTipText = "Neues Polygon";
            PolyliniePte.Click += new System.EventHandler(this.PolyliniePte_Click);
            PolyliniePte.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PolyliniePte_MouseDown);
            // Kreismitte
            Kreismitte.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Kreismitte.Image = (System.Drawing.Image)resources.GetObject("Kreismitte.Image");
            Kreismitte.ImageTransparentColor = System.Drawing.Color.Magenta;
            Kreismitte.Name = "Kreismitte";
            Kreismitte.Size = new System.Drawing.Size(28, 28);
            Kreismitte.Tag = "1 2 3 4 5 8 9";
            Kreismitte.Text = "Neuer Kreis";
            Kreismitte.ToolTipText = "Neuer Kreis";
            Kreismitte.Click += new System.EventHandler(this.Kreismitte_Click);
            Kreismitte.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Kreismitte_MouseDown);
            // Hilfsobjektschalter
            Hilfsobjektschalter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Hilfsobjektschalter.Image = (System.Drawing.Image)global::ZalbeVel.Properties.Resources.HilfsobjektschalterModusAus;
            Hilfsobjektschalter.ImageTransparentColor = System.Drawing.Color.Magenta;
            Hilfsobjektschalter.Margin = new System.Windows.Forms.Padding(0, 1, 10, 2);
            Hilfsobjektschalter.Name = "Hilfsobjektschalter";
            Hilfsobjektschalter.Size = new System.Drawing.Size(28, 28);
            Hilfsobjektschalter.Tag = "1 2 4 5 8 9";
            Hilfsobjektschalter.Text = "Hilfsobjekt-Modus EIN";
            Hilfsobjektschalter.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            Hilfsobjektschalter.Click += new System.EventHandler(this.Hilfsobjektschalter_Click);
            // Einzelzeilentext
            Einzelzeilentext.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Einzelzeilentext.Image = (System.Drawing.Image)resources.GetObject("Einzelzeilentext.Image");
            Einzelzeilentext.ImageTransparentColor = System.Drawing.Color.Magenta;
            Einzelzeilentext.Name = "Einzelzeilentext";
            Einzelzeilentext.Size = new System.Drawing.Size(28, 28);
            Einzelzeilentext.Tag = "1 8 9";
            Einzelzeilentext.Text = "Neuer Text";
            Einzelzeilentext.ToolTipText = "Neuer Text";
            Einzelzeilentext.Click += new System.EventHandler(this.Einzelzeilentext_Click);
            Einzelzeilentext.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Einzelzeilentext_MouseDown);
            // Cad_convert
            Cad_convert.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Cad_convert.Image = (System.Drawing.Image)resources.GetObject("Cad_convert.Image");
            Cad_convert.ImageTransparentColor = System.Drawing.Color.Magenta;
            Cad_convert.Name = "Cad_convert";
            Cad_convert.Size = new System.Drawing.Size(28, 28);
            Cad_convert.Tag = "2 5";
            Cad_convert.Text = "Zeichnungsprimitive zum Objekt konvertieren";
            Cad_convert.ToolTipText = "Zeichnungsprimitive zum Objekt konvertieren";
            Cad_convert.Click += new System.EventHandler(this.Cad_convert_Click);
            // KoordEdit
            KoordEdit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            KoordEdit.Image = (System.Drawing.Image)resources.GetObject("KoordEdit.Image");
            KoordEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
            KoordEdit.Name = "KoordEdit";
            KoordEdit.Size = new System.Drawing.Size(28, 28);
            KoordEdit.Tag = "1 2 3 4 5 6 7";
            KoordEdit.Text = "Koordinaten ändern";
            KoordEdit.ToolTipText = "Koordinaten ändern";
            KoordEdit.Click += new System.EventHandler(this.KoordEdit_Click);
            // Explodieren
            Explodieren.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Explodieren.Image = (System.Drawing.Image)resources.GetObject("Explodieren.Image");
            Explodieren.ImageTransparentColor = System.Drawing.Color.Magenta;
            Explodieren.Name = "Explodieren";
            Explodieren.Size = new System.Drawing.Size(28, 28);
            Explodieren.Tag = "1 2 4 5 8 9";
            Explodieren.Text = "Ursprung (Block in einzelne bearbeitbare Elemente auflösen)";
            Explodieren.ToolTipText = "Ursprung (Block in einzelne bearbeitbare Elemente auflösen)";
            Explodieren.Click += new System.EventHandler(this.Explodieren_Click);
            // OffsetEdge
            OffsetEdge.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            OffsetEdge.Image = (System.Drawing.Image)resources.GetObject("OffsetEdge.Image");
            OffsetEdge.ImageTransparentColor = System.Drawing.Color.Magenta;
            OffsetEdge.Name = "OffsetEdge";
            OffsetEdge.Size = new System.Drawing.Size(28, 28);
            OffsetEdge.Tag = "1 2 4 5 7";
            OffsetEdge.Text = "Paralleles Hilfsobjekt zu vorhandenem Objekt erstellen";
            OffsetEdge.Click += new System.EventHandler(this.kanteVersetzen_Click);
            // Kopieren
            Kopieren.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Kopieren.Image = (System.Drawing.Image)resources.GetObject("Kopieren.Image");
            Kopieren.ImageTransparentColor = System.Drawing.Color.Magenta;
            Kopieren.Margin = new System.Windows.Forms.Padding(30, 1, 0, 2);
            Kopieren.Name = "Kopieren";
            Kopieren.Size = new System.Drawing.Size(28, 28);
            Kopieren.Tag = "1 2 3 5 d6 7 8 9 ";
            Kopieren.Text = "Kopieren";
            Kopieren.ToolTipText = "Kopieren";
            Kopieren.Click += new System.EventHandler(this.Kopieren_Click);
            // Verschieben
            Verschieben.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Verschieben.Image = (System.Drawing.Image)resources.GetObject("Verschieben.Image");
            Verschieben.ImageTransparentColor = System.Drawing.Color.Magenta;
            Verschieben.Name = "Verschieben";
            Verschieben.Size = new System.Drawing.Size(28, 28);
            Verschieben.Tag = "1 2 3 5 d6 7 8 9 10";
            Verschieben.Text = "Verschieben";
            Verschieben.ToolTipText = "Verschieben";
            Verschieben.Click += new System.EventHandler(this.Verschieben_Click);
            // Drehen
            Drehen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Drehen.Image = (System.Drawing.Image)resources.GetObject("Drehen.Image");
            Drehen.ImageTransparentColor = System.Drawing.Color.Magenta;
            Drehen.Name = "Drehen";
            Drehen.Size = new System.Drawing.Size(28, 28);
            Drehen.Tag = "1 2 d5 7 8 9";
            Drehen.Text = "Drehen";
            Drehen.ToolTipText = "Drehen";
            Drehen.Click += new System.EventHandler(this.Drehen_Click);
            // Spiegeln
            Spiegeln.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Spiegeln.Image = (System.Drawing.Image)resources.GetObject("Spiegeln.Image");
            Spiegeln.ImageTransparentColor = System.Drawing.Color.Magenta;
            Spiegeln.Name = "Spiegeln";
            Spiegeln.Size = new System.Drawing.Size(28, 28);
            Spiegeln.Tag = "1 2 3 5 7 8 9";
            Spiegeln.Text = "Spiegeln";
            Spiegeln.ToolTipText = "Spiegeln";
            Spiegeln.Click += new System.EventHandler(this.Spiegeln_Click);
            // Cad_scale
            Cad_scale.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Cad_scale.Image = (System.Drawing.Image)resources.GetObject("Cad_scale.Image");
            Cad_scale.ImageTransparentColor = System.Drawing.Color.Magenta;
            Cad_scale.Name = "Cad_scale";
            Cad_scale.Size = new System.Drawing.Size(28, 28);
            Cad_scale.Tag = "1 5 8 9";
            Cad_scale.Text = "Skalieren";
            Cad_scale.ToolTipText = "Skalieren";
            Cad_scale.Click += new System.EventHandler(this.Cad_scale_Click);
            // Loeschen
            Loeschen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Loeschen.Image = (System.Drawing.Image)resources.GetObject("Loeschen.Image");
            Loeschen.ImageTransparentColor = System.Drawing.Color.Magenta;
            Loeschen.Name = "Loeschen";
            Loeschen.Size = new System.Drawing.Size(28, 28);
            Loeschen.Tag = "1 2 3 4 5 6 7 8 9 10";
            Loeschen.Text = "Löschen";
            Loeschen.ToolTipText = "Löschen";
            Loeschen.Click += new System.EventHandler(this.Loeschen_Click);
            // ZoomW
            ZoomW.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            ZoomW.Image = (System.Drawing.Image)resources.GetObject("ZoomW.Image");
            ZoomW.ImageTransparentColor = System.Drawing.Color.Magenta;
            ZoomW.Margin = new System.Windows.Forms.Padding(20, 1, 0, 2);
            ZoomW.Name = "ZoomW";
            ZoomW.Size = new System.Drawing.Size(28, 28);
            ZoomW.Tag = "1 2 3 4 5 6 7 8 9 10";
            ZoomW.Text = "Zoombereich wählen";
            ZoomW.ToolTipText = "Zoombereich wählen";
            ZoomW.Click += new System.EventHandler(this.ZoomW_Click);
            // ZoomA
            ZoomA.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            ZoomA.Image = (System.Drawing.Image)resources.GetObject("ZoomA.Image");
            ZoomA.ImageTransparentColor = System.Drawing.Color.Magenta;
            ZoomA.Name = "ZoomA";
            ZoomA.Size = new System.Drawing.Size(28, 28);
            ZoomA.Tag = "1 2 3 4 5 6 7 8 9 10";
            ZoomA.Text = "Alles zeigen";
            ZoomA.ToolTipText = "Alles zeigen";
            ZoomA.Click += new System.EventHandler(this.ZoomA_Click);
            // Entfernung
            Entfernung.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Entfernung.Image = (System.Drawing.Image)resources.GetObject("Entfernung.Image");
            Entfernung.ImageTransparentColor = System.Drawing.Color.Magenta;
            Entfernung.Name = "Entfernung";
            Entfernung.Size = new System.Drawing.Size(28, 28);
            Entfernung.Tag = "1 2 3 4 5 6 7";
            Entfernung.Text = "Messen";
            Entfernung.Click += new System.EventHandler(this.Entfernung_Click);
            // PDFdrucker
            PDFdrucker.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            PDFdrucker.Image = (System.Drawing.Image)resources.GetObject("PDFdrucker.Image");
            PDFdrucker.ImageTransparentColor = System.Drawing.Color.Magenta;
            PDFdrucker.Margin = new System.Windows.Forms.Padding(10, 1, 0, 2);
            PDFdrucker.Name = "PDFdrucker";
            PDFdrucker.Size = new System.Drawing.Size(28, 28);
            PDFdrucker.Tag = "1 2 3 8 9 10";
            PDFdrucker.Text = "PDF Datei exportieren";
            PDFdrucker.ToolTipText = "PDF Datei exportieren";
            PDFdrucker.Click += new System.EventHandler(this.PDFdrucker_Click);
            // Papierdrucker
            Papierdrucker.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Papierdrucker.Image = (System.Drawing.Image)resources.GetObject("Papierdrucker.Image");
            Papierdrucker.ImageTransparentColor = System.Drawing.Color.Magenta;
            Papierdrucker.Name = "Papierdrucker";
            Papierdrucker.Size = new System.Drawing.Size(28, 28);
            Papierdrucker.Tag = "1 2 3 8 9";
            Papierdrucker.Text = "Drucken";
            Papierdrucker.ToolTipText = "Drucken";
            Papierdrucker.Click += new System.EventHandler(this.Papierdrucker_Click);
            // CAD_ExportDXF
            CAD_ExportDXF.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            CAD_ExportDXF.Image = (System.Drawing.Image)resources.GetObject("CAD_ExportDXF.Image");
            CAD_ExportDXF.ImageTransparentColor = System.Drawing.Color.Magenta;
            CAD_ExportDXF.Name = "CAD_ExportDXF";
            CAD_ExportDXF.Size = new System.Drawing.Size(28, 28);
            CAD_ExportDXF.Tag = "1 2 3 8 9";
            CAD_ExportDXF.Text = "DXF Export";
            CAD_ExportDXF.Click += new System.EventHandler(this.CAD_ExportDXF_Click);
            // MasslinieH
            MasslinieH.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            MasslinieH.Image = (System.Drawing.Image)resources.GetObject("MasslinieH.Image");
            MasslinieH.ImageTransparentColor = System.Drawing.Color.Magenta;
            MasslinieH.Margin = new System.Windows.Forms.Padding(10, 1, 0, 2);
            MasslinieH.Name = "MasslinieH";
            MasslinieH.Size = new System.Drawing.Size(28, 28);
            MasslinieH.Tag = "1 7 8 9";
            MasslinieH.Text = "Neue horizontale Maßlinie";
            MasslinieH.ToolTipText = "Neue horizontale Maßlinie";
            MasslinieH.Click += new System.EventHandler(this.MasslinieH_Click);
            // MasslinieV
            MasslinieV.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            MasslinieV.Image = (System.Drawing.Image)resources.GetObject("MasslinieV.Image");
            MasslinieV.ImageTransparentColor = System.Drawing.Color.Magenta;
            MasslinieV.Name = "MasslinieV";
            MasslinieV.Size = new System.Drawing.Size(28, 28);
            MasslinieV.Tag = "1 7 8 9";
            MasslinieV.Text = "Neue vertikale Maßlinie";
            MasslinieV.ToolTipText = "Neue vertikale Maßlinie";
            MasslinieV.Click += new System.EventHandler(this.MasslinieV_Click);
            // Masslinie
            Masslinie.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Masslinie.Image = (System.Drawing.Image)resources.GetObject("Masslinie.Image");
            Masslinie.ImageTransparentColor = System.Drawing.Color.Magenta;
            Masslinie.Name = "Masslinie";
            Masslinie.Size = new System.Drawing.Size(28, 28);
            Masslinie.Tag = "1 7 8 9";
            Masslinie.Text = "Neue Maßlinie in beliebigem Winkel";
            Masslinie.ToolTipText = "Neue Maßlinie in beliebigem Winkel";
            Masslinie.Click += new System.EventHandler(this.Masslinie_Click);
            // Layerdialog
            Layerdialog.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Layerdialog.Image = (System.Drawing.Image)resources.GetObject("Layerdialog.Image");
            Layerdialog.ImageTransparentColor = System.Drawing.Color.Magenta;
            Layerdialog.Margin = new System.Windows.Forms.Padding(10, 1, 0, 2);
            Layerdialog.Name = "Layerdialog";
            Layerdialog.Size = new System.Drawing.Size(28, 28);
            Layerdialog.Text = "Layer ein/ausblenden";
            Layerdialog.ToolTipText = "Layer ein/ausblenden";
            Layerdialog.Click += new System.EventHandler(this.Layerdialog_Click);
            // Checken
            Checken.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Checken.Image = (System.Drawing.Image)resources.GetObject("Checken.Image");
            Checken.ImageTransparentColor = System.Drawing.Color.Magenta;
            Checken.Margin = new System.Windows.Forms.Padding(10, 1, 0, 2);
            Checken.Name = "Checken";
            Checken.Size = new System.Drawing.Size(28, 28);
            Checken.Tag = "2 3 4 5";
            Checken.Text = "Kontrolle";
            Checken.ToolTipText = "Kontrolle";
            Checken.Click += new System.EventHandler(this.Checken_Click);
            // Cad_props
            Cad_props.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Cad_props.Image = (System.Drawing.Image)resources.GetObject("Cad_props.Image");
            Cad_props.ImageTransparentColor = System.Drawing.Color.Magenta;
            Cad_props.Name = "Cad_props";
            Cad_props.Size = new System.Drawing.Size(28, 28);
            Cad_props.Tag = "99";
            Cad_props.Text = "toolStripButton1";
            Cad_props.ToolTipText = "Farbe ändern";
            Cad_props.Visible = false;
            Cad_props.Click += new System.EventHandler(this.Cad_props_Click);
            // Bemassungsstil
            Bemassungsstil.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            Bemassungsstil.Image = (System.Drawing.Image)resources.GetObject("Bemassungsstil.Image");
            Bemassungsstil.ImageTransparentColor = System.Drawing.Color.Magenta;
            Bemassungsstil.Margin = new System.Windows.Forms.Padding(10, 1, 0, 2);
            Bemassungsstil.Name = "Bemassungsstil";
            Bemassungsstil.Size = new System.Drawing.Size(28, 28);
            Bemassungsstil.Tag = "1 8 9";
            Bemassungsstil.Text = "Bemaßungsstilen";
            Bemassungsstil.ToolTipText = "Bemaßungsstilen";
            Bemassungsstil.Click += new System.EventHandler(this.Bemassungsstil_Click);
            // DimOption
            DimOption.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            DimOption.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { DimAngle, DimArc, DimDiameter, DimRadius, DimAuto });
            DimOption.Image = global::ZalbeVel.Properties.Resources.DimOption;
            DimOption.ImageTransparentColor = System.Drawing.Color.Magenta;
            DimOption.Name = "DimOption";
            DimOption.Size = new System.Drawing.Size(37, 28);
            DimOption.Tag = "1 7 8 9";
            DimOption.Text = "Bemaßungsoptionen";
            // DimAngle
            DimAngle.Image = global::ZalbeVel.Properties.Resources.DimRot;
            DimAngle.Name = "DimAngle";
            DimAngle.Size = new System.Drawing.Size(143, 22);
            DimAngle.Text = "Winkel";
            DimAngle.Click += new System.EventHandler(this.DimAngle_Click);
            // DimArc
            DimArc.Image = (System.Drawing.Image)resources.GetObject("DimArc.Image");
            DimArc.Name = "DimArc";
            DimArc.Size = new System.Drawing.Size(143, 22);
            DimArc.Text = "Bogen";
            DimArc.Click += new System.EventHandler(this.DimArc_Click);
            // DimDiameter
            DimDiameter.Image = (System.Drawing.Image)resources.GetObject("DimDiameter.Image");
            DimDiameter.Name = "DimDiameter";
            DimDiameter.Size = new System.Drawing.Size(143, 22);
            DimDiameter.Text = "Durchmesser";
            DimDiameter.Click += new System.EventHandler(this.DimDiameter_Click);
            // DimRadius
            DimRadius.Image = (System.Drawing.Image)resources.GetObject("DimRadius.Image");
            DimRadius.Name = "DimRadius";
            DimRadius.Size = new System.Drawing.Size(143, 22);
            DimRadius.Text = "Radius";
            DimRadius.Click += new System.EventHandler(this.DimRadius_Click);
            // DimAuto
            DimAuto.Image = (System.Drawing.Image)resources.GetObject("DimAuto.Image");
            DimAuto.Name = "DimAuto";
            DimAuto.Size = new System.Drawing.Size(143, 22);
            DimAuto.Text = "Automatisch";
            DimAuto.Click += new System.EventHandler(this.DimAuto_Click);
            // tsBtnFilter
            tsBtnFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            tsBtnFilter.Image = (System.Drawing.Image)resources.GetObject("tsBtnFilter.Image");
            tsBtnFilter.ImageTransparentColor = System.Drawing.Color.Magenta;
            tsBtnFilter.Margin = new System.Windows.Forms.Padding(10, 1, 0, 2);
            tsBtnFilter.Name = "tsBtnFilter";
            tsBtnFilter.Size = new System.Drawing.Size(28, 28);
            tsBtnFilter.Tag = "7";
            tsBtnFilter.Text = "Objektauswahlfilter";
            tsBtnFilter.ToolTipText = "Objektauswahlfilter";
            tsBtnFilter.Click += new System.EventHandler(this.tsBtnFilter_Click);
            // Extra
            Extra.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            Extra.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { BlockErstellen, InsertBlock, ClearBlock, SendToFront, SentToBack, exportShapes, importShapes, poly2Circle, ignoreEinbau, switchEinbau, loadBTs, noDimUpdate, exportBargrp, importBargrp, sgrpnZuTepGruppen, NBBtoPXML, loadIFC, BewPdfZusammenstellen, nbbTabellePDFexport });
            Extra.Font = new System.Drawing.Font("Segoe UI Variable Display", 9F, System.Drawing.FontStyle.Bold);
            Extra.ImageTransparentColor = System.Drawing.Color.Magenta;
            Extra.Name = "Extra";
            Extra.Size = new System.Drawing.Size(49, 19);
            Extra.Tag = "1 2 3 4 5 6 7 8 9 10";
            Extra.Text = "Extra";
            Extra.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            Extra.ToolTipText = "Extra Tools";
            Extra.DropDownOpening += new System.EventHandler(this.Extra_DropDownOpening);
            // BlockErstellen
            BlockErstellen.Name = "BlockErstellen";
            BlockErstellen.Size = new System.Drawing.Size(337, 22);
            BlockErstellen.Tag = "1";
            BlockErstellen.Text = "Block erstellen";
            BlockErstellen.ToolTipText = "Make Block";
            BlockErstellen.Click += new System.EventHandler(this.BlockErstellen_Click);
            // InsertBlock
            InsertBlock.Name = "InsertBlock";
            InsertBlock.Size = new System.Drawing.Size(337, 22);
            InsertBlock.Tag = "1 10";
            InsertBlock.Text = "Block einfügen";
            InsertBlock.ToolTipText = "Insert Block";
            InsertBlock.Click += new System.EventHandler(this.InsertBlock_Click);
            // ClearBlock
            ClearBlock.Image = (System.Drawing.Image)resources.GetObject("ClearBlock.Image");
            ClearBlock.Name = "ClearBlock";
            ClearBlock.Size = new System.Drawing.Size(337, 22);
            ClearBlock.Tag = "1 7 9 10";
            ClearBlock.Text = "Block löschen";
            ClearBlock.ToolTipText = "Delete Block";
            ClearBlock.Click += new System.EventHandler(this.ClearBlock_Click);
            // SendToFront
            SendToFront.Name = "SendToFront";
            SendToFront.Size = new System.Drawing.Size(337, 22);
            SendToFront.Tag = "1 2 3 4 5 6 7 8 9";
            SendToFront.Text = "Zeichnungsreihenfolge Oben";
            SendToFront.ToolTipText = "Object ↑";
            SendToFront.Click += new System.EventHandler(this.SendToFront_Click);
            // SentToBack
            SentToBack.Name = "SentToBack";
            SentToBack.Size = new System.Drawing.Size(337, 22);
            SentToBack.Tag = "1 2 3 4 5 6 7 8 9";
            SentToBack.Text = "Zeichnungsreihenfolge Unten";
            SentToBack.ToolTipText = "Object ↓";
            SentToBack.Click += new System.EventHandler(this.SentToBack_Click);
            // exportShapes
            exportShapes.Name = "exportShapes";
            exportShapes.Size = new System.Drawing.Size(337, 22);
            exportShapes.Tag = "1 2 3 4 5 6 7 8";
            exportShapes.Text = "Polygon exportieren";
            exportShapes.Click += new System.EventHandler(this.exportShapes_Click);
            // importShapes
            importShapes.Name = "importShapes";
            importShapes.Size = new System.Drawing.Size(337, 22);
            importShapes.Tag = "1 2 4 5 7 8";
            importShapes.Text = "Polygon importieren";
            importShapes.Click += new System.EventHandler(this.importShapes_Click);
            // poly2Circle
            poly2Circle.Name = "poly2Circle";
            poly2Circle.Size = new System.Drawing.Size(337, 22);
            poly2Circle.Tag = "1 2 4";
            poly2Circle.Text = "Polygon in Kreis umwandeln";
            poly2Circle.Click += new System.EventHandler(this.poly2Circle_Click);
            // ignoreEinbau
            ignoreEinbau.Name = "ignoreEinbau";
            ignoreEinbau.Size = new System.Drawing.Size(337, 22);
            ignoreEinbau.Tag = "6";
            ignoreEinbau.Text = "Einbaureihenfolge anderer Richtung ignorieren";
            ignoreEinbau.Visible = false;
            ignoreEinbau.Click += new System.EventHandler(this.ignoreEinbau_Click);
            // switchEinbau
            switchEinbau.Name = "switchEinbau";
            switchEinbau.Size = new System.Drawing.Size(337, 22);
            switchEinbau.Tag = "7";
            switchEinbau.Text = "Einbaureihenfolge wechseln";
            switchEinbau.Click += new System.EventHandler(this.switchEinbau_Click);
            // loadBTs
            loadBTs.Name = "loadBTs";
            loadBTs.Size = new System.Drawing.Size(337, 22);
            loadBTs.Tag = "6";
            loadBTs.Text = "Elemente aus vorhandenen Dateien laden";
            loadBTs.Click += new System.EventHandler(this.loadBTs_Click);
            // noDimUpdate
            noDimUpdate.Name = "noDimUpdate";
            noDimUpdate.Size = new System.Drawing.Size(337, 22);
            noDimUpdate.Tag = "7";
            noDimUpdate.Text = "Maßlinien nicht aktualisieren";
            noDimUpdate.Click += new System.EventHandler(this.noDimUpdate_Click);
            // exportBargrp
            exportBargrp.Name = "exportBargrp";
            exportBargrp.Size = new System.Drawing.Size(337, 22);
            exportBargrp.Tag = "7";
            exportBargrp.Text = "Stabgruppen exportieren";
            exportBargrp.Click += new System.EventHandler(this.exportBargrp_Click);
            // importBargrp
            importBargrp.Name = "importBargrp";
            importBargrp.Size = new System.Drawing.Size(337, 22);
            importBargrp.Tag = "7";
            importBargrp.Text = "Stabgruppen importieren";
            importBargrp.Click += new System.EventHandler(this.importBargrp_Click);
            // sgrpnZuTepGruppen
            sgrpnZuTepGruppen.Name = "sgrpnZuTepGruppen";
            sgrpnZuTepGruppen.Size = new System.Drawing.Size(337, 22);
            sgrpnZuTepGruppen.Tag = "7";
            sgrpnZuTepGruppen.Text = "Stabgruppen in MELMEREN Elementen gruppieren";
            sgrpnZuTepGruppen.Click += new System.EventHandler(this.sgrpnZuTepGruppen_Click);
            // NBBtoPXML
            NBBtoPXML.Name = "NBBtoPXML";
            NBBtoPXML.Size = new System.Drawing.Size(337, 22);
            NBBtoPXML.Tag = "7";
            NBBtoPXML.Text = "Zusatzbewehrung in PXML exportieren";
            NBBtoPXML.Click += new System.EventHandler(this.NBBtoPXML_Click);
            // loadIFC
            loadIFC.Name = "loadIFC";
            loadIFC.Size = new System.Drawing.Size(337, 22);
            loadIFC.Tag = "1 2 4 7";
            loadIFC.Text = "IFC laden";
            loadIFC.Click += new System.EventHandler(this.loadIFC_Click);
            // BewPdfZusammenstellen
            BewPdfZusammenstellen.Name = "BewPdfZusammenstellen";
            BewPdfZusammenstellen.Size = new System.Drawing.Size(337, 22);
            BewPdfZusammenstellen.Tag = "8 9 10";
            BewPdfZusammenstellen.Text = "Alle Pläne drucken";
            BewPdfZusammenstellen.ToolTipText = "Alle Bewehrungslagen generieren";
            BewPdfZusammenstellen.Click += new System.EventHandler(this.BewPdfZusammenstellen_Click);
            // nbbTabellePDFexport
            nbbTabellePDFexport.Name = "nbbTabellePDFexport";
            nbbTabellePDFexport.Size = new System.Drawing.Size(337, 22);
            nbbTabellePDFexport.Tag = "8";
            nbbTabellePDFexport.Text = "Stahlliste der Zusatzbewehrung drucken";
            nbbTabellePDFexport.Click += new System.EventHandler(this.NBBtabellePDFexport_Click);
            // vdPropertyGrid1
            vdPropertyGrid1.Location = new System.Drawing.Point(1026, 116);
            vdPropertyGrid1.Margin = new Padding(6);
            vdPropertyGrid1.MaxSelectedObjectDisplay = 0;
            vdPropertyGrid1.Name = "vdPropertyGrid1";
            vdPropertyGrid1.ReadOnly = false;
            vdPropertyGrid1.ShowSelectedItemComboBox = true;
            vdPropertyGrid1.ShowSingleFiguresinComboBox = true;
            vdPropertyGrid1.Size = new System.Drawing.Size(304, 360);
            vdPropertyGrid1.TabIndex = 23;
            vdPropertyGrid1.UseGroupItems = true;
            vdPropertyGrid1.Visible = false;
            vdPropertyGrid1.Load += new System.EventHandler(this.vdPropertyGrid1_Load_1);
            // splitter2
            splitter2.Dock = System.Windows.Forms.DockStyle.Bottom;
            splitter2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            splitter2.Location = new System.Drawing.Point(282, 430);
            splitter2.Name = "splitter2";
            splitter2.Size = new System.Drawing.Size(1322, 2);
            splitter2.TabIndex = 18;
            splitter2.TabStop = false;
            // splitter1
            splitter1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            splitter1.Location = new System.Drawing.Point(280, 71);
            splitter1.Name = "splitter1";
            splitter1.Size = new System.Drawing.Size(2, 361);
            splitter1.TabIndex = 17;
            splitter1.TabStop = false;
            // Befehlszeile
            Befehlszeile.AccessibleRole = System.Windows.Forms.AccessibleRole.Text;
            Befehlszeile.Dock = System.Windows.Forms.DockStyle.Bottom;
            Befehlszeile.EnablePopupForm = true;
            Befehlszeile.Location = new System.Drawing.Point(280, 432);
            Befehlszeile.Margin = new Padding(6);
            Befehlszeile.MaxNumberOfCommandsShown = 10;
            Befehlszeile.Name = "CmdLine";
            Befehlszeile.PopupBackColor = System.Drawing.Color.White;
            Befehlszeile.PopupFormCenterText = false;
            Befehlszeile.PopupFormFont = new System.Drawing.Font("Segoe UI Variable Display", 12F);
            Befehlszeile.PopupFormIconSize = 24;
            Befehlszeile.PopupFormShowBelow = false;
            Befehlszeile.PopupFormShowIcons = true;
            Befehlszeile.PopupFormWidth = 250;
            Befehlszeile.PopuphighlightColor = System.Drawing.SystemColors.Highlight;
            Befehlszeile.ProcessKeyMessages = true;
            Befehlszeile.ShowPopupFormPerigram = true;
            Befehlszeile.Size = new System.Drawing.Size(1324, 77);
            Befehlszeile.TabIndex = 15;
            Befehlszeile.UserTextString = "";
            // Navigationsbaum
            Navigationsbaum.BackColor = System.Drawing.SystemColors.Window;
            Navigationsbaum.ContextMenuStrip = nodeContext;
            Navigationsbaum.Dock = System.Windows.Forms.DockStyle.Left;
            Navigationsbaum.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            Navigationsbaum.FullRowSelect = true;
            Navigationsbaum.HideSelection = false;
            Navigationsbaum.BorderStyle = System.Windows.Forms.BorderStyle.None;
            Navigationsbaum.ShowLines = false;
            Navigationsbaum.ShowRootLines = true;
            Navigationsbaum.ImageIndex = 1;
            Navigationsbaum.ImageList = NodeImages;
            Navigationsbaum.Location = new System.Drawing.Point(0, 71);
            Navigationsbaum.Name = "Navigationsbaum";
            Navigationsbaum.SelectedImageIndex = 0;
            Navigationsbaum.Size = new System.Drawing.Size(280, 438);
            Navigationsbaum.TabIndex = 11;
            Navigationsbaum.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.Navigationsbaum_DrawNode);
            Navigationsbaum.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.Navigationsbaum_BeforeSelect);
            Navigationsbaum.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.Navigationsbaum_AfterSelect);
            Navigationsbaum.Click += new System.EventHandler(this.Navigationsbaum_Click);
            Navigationsbaum.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Navigationsbaum_KeyDown);
            // status
            status.ImageScalingSize = new System.Drawing.Size(32, 32);
            status.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { CoordDisplay, ortho, otrack, EinstellungOsnap, Fill, TeppichbewehrungsblockSichtbarkeitsschalter, BameInf });
            status.Location = new System.Drawing.Point(0, 509);
            status.Name = "status";
            status.Size = new System.Drawing.Size(1604, 22);
            status.TabIndex = 9;
            status.Text = "statusStrip1";
            // CoordDisplay
            CoordDisplay.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
            CoordDisplay.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            CoordDisplay.Name = "CoordDisplay";
            CoordDisplay.Size = new System.Drawing.Size(78, 17);
            CoordDisplay.Text = "CoordDisplay";
            // ortho
            ortho.BackColor = System.Drawing.SystemColors.Control;
            ortho.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            ortho.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            ortho.ImageTransparentColor = System.Drawing.Color.Magenta;
            ortho.Margin = new System.Windows.Forms.Padding(20, 2, 0, 0);
            ortho.Name = "ortho";
            ortho.ShowDropDownArrow = false;
            ortho.Size = new System.Drawing.Size(51, 20);
            ortho.Text = "ORTHO";
            ortho.ToolTipText = "Ortho Modus ein/ausschalten";
            ortho.Click += new System.EventHandler(this.ortho_Click);
            // otrack
            otrack.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            otrack.Image = (System.Drawing.Image)resources.GetObject("otrack.Image");
            otrack.ImageTransparentColor = System.Drawing.Color.Magenta;
            otrack.Name = "otrack";
            otrack.ShowDropDownArrow = false;
            otrack.Size = new System.Drawing.Size(48, 20);
            otrack.Tag = "";
            otrack.Text = "OSPUR";
            otrack.ToolTipText = "Objekt Spurverfolgung ein/ausschalten";
            otrack.Click += new System.EventHandler(this.otrack_Click);
            // EinstellungOsnap
            EinstellungOsnap.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            EinstellungOsnap.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { OsnapEnd, OsnapInter, OsnapPep, OsnapMid, OsnapCen, OsnapGeomCen, OsnapNode, OsnapTan, OsnapQuad, OsnapIns, OsnapNea, OsnapExt, OsnapAppInter, OsnapAll, OsnapNone, OsnapDeactivate, EinstellungOtrack, OsnapParallel, Schliessen });
            EinstellungOsnap.ImageTransparentColor = System.Drawing.Color.Magenta;
            EinstellungOsnap.Name = "EinstellungOsnap";
            EinstellungOsnap.ShowDropDownArrow = false;
            EinstellungOsnap.Size = new System.Drawing.Size(128, 20);
            EinstellungOsnap.Tag = "";
            EinstellungOsnap.Text = "OBJEKTFANG OPTION";
            EinstellungOsnap.ToolTipText = "Objektfang ein/ausschalten";
            EinstellungOsnap.DropDownClosed += new System.EventHandler(this.EinstellungOsnap_DropDownClosed);
            EinstellungOsnap.DropDownOpening += new System.EventHandler(this.EinstellungOsnap_DropDownOpening);
            EinstellungOsnap.MouseEnter += new System.EventHandler(this.EinstellungOsnap_MouseEnter);
            EinstellungOsnap.MouseLeave += new System.EventHandler(this.EinstellungOsnap_MouseLeave);
            EinstellungOsnap.MouseUp += new System.Windows.Forms.MouseEventHandler(this.EinstellungOsnap_MouseUp);
            // OsnapEnd
            OsnapEnd.Name = "OsnapEnd";
            OsnapEnd.Size = new System.Drawing.Size(232, 22);
            OsnapEnd.Text = "Endpunkt";
            OsnapEnd.Click += new System.EventHandler(this.OsnapEnd_Click);
            // OsnapInter
            OsnapInter.Name = "OsnapInter";
            OsnapInter.Size = new System.Drawing.Size(232, 22);
            OsnapInter.Text = "Schnittpunkt";
            OsnapInter.Click += new System.EventHandler(this.OsnapInter_Click);
            // OsnapPep
            OsnapPep.Name = "OsnapPep";
            OsnapPep.Size = new System.Drawing.Size(232, 22);
            OsnapPep.Text = "Lotrecht";
            OsnapPep.Click += new System.EventHandler(this.OsnapPep_Click);
            // OsnapMid
            OsnapMid.Name = "OsnapMid";
            OsnapMid.Size = new System.Drawing.Size(232, 22);
            OsnapMid.Text = "Mittelpunkt";
            OsnapMid.Click += new System.EventHandler(this.OsnapMid_Click);
            // OsnapCen
            OsnapCen.Name = "OsnapCen";
            OsnapCen.Size = new System.Drawing.Size(232, 22);
            OsnapCen.Text = "Zentrum";
            OsnapCen.Click += new System.EventHandler(this.OsnapCen_Click);
            // OsnapGeomCen
            OsnapGeomCen.Name = "OsnapGeomCen";
            OsnapGeomCen.Size = new System.Drawing.Size(232, 22);
            OsnapGeomCen.Text = "Geometrisches Zentrum";
            OsnapGeomCen.Click += new System.EventHandler(this.OsnapGeomCen_Click);
            // OsnapNode
            OsnapNode.Name = "OsnapNode";
            OsnapNode.Size = new System.Drawing.Size(232, 22);
            OsnapNode.Text = "Knoten";
            OsnapNode.Click += new System.EventHandler(this.OsnapNode_Click);
            // OsnapTan
            OsnapTan.Name = "OsnapTan";
            OsnapTan.Size = new System.Drawing.Size(232, 22);
            OsnapTan.Text = "Tangente";
            OsnapTan.Click += new System.EventHandler(this.OsnapTan_Click);
            // OsnapQuad
            OsnapQuad.Name = "OsnapQuad";
            OsnapQuad.Size = new System.Drawing.Size(232, 22);
            OsnapQuad.Text = "Quadrant";
            OsnapQuad.Click += new System.EventHandler(this.OsnapQuad_Click);
            // OsnapIns
            OsnapIns.Name = "OsnapIns";
            OsnapIns.Size = new System.Drawing.Size(232, 22);
            OsnapIns.Text = "Einfügung";
            OsnapIns.Click += new System.EventHandler(this.OsnapIns_Click);
            // OsnapNea
            OsnapNea.Name = "OsnapNea";
            OsnapNea.Size = new System.Drawing.Size(232, 22);
            OsnapNea.Text = "Nächster";
            OsnapNea.Click += new System.EventHandler(this.OsnapNea_Click);
            // OsnapExt
            OsnapExt.Name = "OsnapExt";
            OsnapExt.Size = new System.Drawing.Size(232, 22);
            OsnapExt.Text = "Hilfslinie";
            OsnapExt.Click += new System.EventHandler(this.OsnapExt_Click);
            // OsnapAppInter
            OsnapAppInter.Name = "OsnapAppInter";
            OsnapAppInter.Size = new System.Drawing.Size(232, 22);
            OsnapAppInter.Text = "Angenommener Schnittpunkt";
            OsnapAppInter.Click += new System.EventHandler(this.OsnapAppInter_Click);
            // OsnapAll
            OsnapAll.Name = "OsnapAll";
            OsnapAll.Size = new System.Drawing.Size(232, 22);
            OsnapAll.Text = "Alle";
            OsnapAll.Click += new System.EventHandler(this.OsnapAll_Click);
            // OsnapNone
            OsnapNone.Name = "OsnapNone";
            OsnapNone.Size = new System.Drawing.Size(232, 22);
            OsnapNone.Text = "Keine";
            OsnapNone.Click += new System.EventHandler(this.OsnapNone_Click);
            // OsnapDeactivate
            OsnapDeactivate.Name = "OsnapDeactivate";
            OsnapDeactivate.Size = new System.Drawing.Size(232, 22);
            OsnapDeactivate.Text = "Deaktivieren";
            OsnapDeactivate.Click += new System.EventHandler(this.OsnapDeactivate_Click);
            // EinstellungOtrack
            EinstellungOtrack.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { toolStripTextBox1, toolStripMenuItem1, tsmiBtnSelectOtrackLine });
            EinstellungOtrack.Name = "EinstellungOtrack";
            EinstellungOtrack.Size = new System.Drawing.Size(232, 22);
            EinstellungOtrack.Text = "Polare Winkeleinstellung";
            // toolStripTextBox1
            toolStripTextBox1.Name = "toolStripTextBox1";
            toolStripTextBox1.Size = new System.Drawing.Size(100, 23);
            // toolStripMenuItem1
            toolStripMenuItem1.Name = "toolStripMenuItem1";
            toolStripMenuItem1.Size = new System.Drawing.Size(180, 22);
            toolStripMenuItem1.Text = "toolStripMenuItem1";
            toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            // tsmiBtnSelectOtrackLine
            tsmiBtnSelectOtrackLine.Name = "tsmiBtnSelectOtrackLine";
            tsmiBtnSelectOtrackLine.Size = new System.Drawing.Size(180, 22);
            tsmiBtnSelectOtrackLine.Text = "Linie auswählen";
            tsmiBtnSelectOtrackLine.Click += new System.EventHandler(this.tsmiBtnSelectOtrackLine_Click);
            // OsnapParallel
            OsnapParallel.Name = "OsnapParallel";
            OsnapParallel.Size = new System.Drawing.Size(232, 22);
            OsnapParallel.Text = "Parallel";
            OsnapParallel.Visible = false;
            OsnapParallel.Click += new System.EventHandler(this.OsnapParallel_Click);
            // Schliessen
            Schliessen.Name = "Schliessen";
            Schliessen.Size = new System.Drawing.Size(232, 22);
            Schliessen.Text = "Dialog Schließen";
            Schliessen.Click += new System.EventHandler(this.Schliessen_Click);
            // Fill
            Fill.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            Fill.Image = (System.Drawing.Image)resources.GetObject("Fill.Image");
            Fill.ImageTransparentColor = System.Drawing.Color.Magenta;
            Fill.Name = "Fill";
            Fill.ShowDropDownArrow = false;
            Fill.Size = new System.Drawing.Size(62, 20);
            Fill.Text = "FÜLLUNG";
            Fill.ToolTipText = "Füllung ein/ausblenden";
            Fill.Click += new System.EventHandler(this.Fill_Click);
            // TeppichbewehrungsblockSichtbarkeitsschalter
            TeppichbewehrungsblockSichtbarkeitsschalter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            TeppichbewehrungsblockSichtbarkeitsschalter.Image = (System.Drawing.Image)resources.GetObject("TeppichbewehrungsblockSichtbarkeitsschalter.Image");
            TeppichbewehrungsblockSichtbarkeitsschalter.ImageTransparentColor = System.Drawing.Color.Magenta;
            TeppichbewehrungsblockSichtbarkeitsschalter.Name = "TeppichbewehrungsblockSichtbarkeitsschalter";
            TeppichbewehrungsblockSichtbarkeitsschalter.ShowDropDownArrow = false;
            TeppichbewehrungsblockSichtbarkeitsschalter.Size = new System.Drawing.Size(68, 20);
            TeppichbewehrungsblockSichtbarkeitsschalter.Text = "ELEMENTE";
            TeppichbewehrungsblockSichtbarkeitsschalter.ToolTipText = "Teppiche";
            TeppichbewehrungsblockSichtbarkeitsschalter.Click += new System.EventHandler(this.Carpets_Click);
            // BameInf
            BameInf.Name = "BameInf";
            BameInf.Size = new System.Drawing.Size(43, 17);
            BameInf.Text = "InfoTxt";
            BameInf.Visible = false;
            // DialogbereichTools
            DialogbereichTools.AutoSize = false;
            DialogbereichTools.ContextMenuStrip = tbContext;
            DialogbereichTools.ImageScalingSize = new System.Drawing.Size(24, 24);
            DialogbereichTools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { TB_newProj, TB_newBt, TB_openProj, SyncBaumstruktur, toolStripSeparator1, TB_settings, TB_Teamviewer, toolStripButton4, TB_exit, TB_back, TB_next });
            DialogbereichTools.Location = new System.Drawing.Point(0, 40);
            DialogbereichTools.Name = "DialogbereichTools";
            DialogbereichTools.Padding = new System.Windows.Forms.Padding(0, 0, 12, 0);
            DialogbereichTools.Size = new System.Drawing.Size(1604, 31);
            DialogbereichTools.TabIndex = 3;
            DialogbereichTools.Tag = "21 22 23";
            DialogbereichTools.Text = "Datenfelder Bereich ToolStrip";
            // TB_newProj
            TB_newProj.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            TB_newProj.Image = (System.Drawing.Image)resources.GetObject("neuesProjektToolStripMenuItem.Image");
            TB_newProj.ImageTransparentColor = System.Drawing.Color.Magenta;
            TB_newProj.Name = "TB_newProj";
            TB_newProj.Size = new System.Drawing.Size(28, 28);
            TB_newProj.Tag = "21 22";
            TB_newProj.Text = "Neues Projekt";
            TB_newProj.Click += new System.EventHandler(this.TB_newProj_Click);
            // TB_newBt
            TB_newBt.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            TB_newBt.Image = (System.Drawing.Image)resources.GetObject("neuesBauteilToolStripMenuItem.Image");
            TB_newBt.ImageTransparentColor = System.Drawing.Color.Magenta;
            TB_newBt.Name = "TB_newBt";
            TB_newBt.Size = new System.Drawing.Size(28, 28);
            TB_newBt.Tag = "21 22";
            TB_newBt.Text = "Neues Bauteil";
            TB_newBt.Click += new System.EventHandler(this.TB_newBt_Click);
            // TB_openProj
            TB_openProj.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            TB_openProj.Image = (System.Drawing.Image)resources.GetObject("externesProjektÖffnenToolStripMenuItem.Image");
            TB_openProj.ImageTransparentColor = System.Drawing.Color.Magenta;
            TB_openProj.Name = "TB_openProj";
            TB_openProj.Size = new System.Drawing.Size(28, 28);
            TB_openProj.Tag = "21 22";
            TB_openProj.Text = "Externes Projekt öffnen";
            TB_openProj.ToolTipText = "Externes Projekt öffnen";
            TB_openProj.Click += new System.EventHandler(this.TB_openProj_Click);
            // SyncBaumstruktur
            SyncBaumstruktur.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            SyncBaumstruktur.Image = (System.Drawing.Image)resources.GetObject("SyncBaumstruktur.Image");
            SyncBaumstruktur.ImageTransparentColor = System.Drawing.Color.Magenta;
            SyncBaumstruktur.Name = "SyncBaumstruktur";
            SyncBaumstruktur.Size = new System.Drawing.Size(28, 28);
            SyncBaumstruktur.Tag = "21 22";
            SyncBaumstruktur.Text = "Projekte aus Root-Verzeichnis neu laden";
            SyncBaumstruktur.Click += new System.EventHandler(this.SyncBaumstruktur_Click);
            // toolStripSeparator1
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(6, 31);
            toolStripSeparator1.Tag = "21 22";
            // TB_settings
            TB_settings.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            TB_settings.Image = (System.Drawing.Image)resources.GetObject("TB_settings.Image");
            TB_settings.ImageTransparentColor = System.Drawing.Color.Magenta;
            TB_settings.Margin = new System.Windows.Forms.Padding(10, 1, 0, 2);
            TB_settings.Name = "TB_settings";
            TB_settings.Size = new System.Drawing.Size(28, 28);
            TB_settings.Tag = "21 22";
            TB_settings.Text = "Voreinstellungen";
            TB_settings.Click += new System.EventHandler(this.TB_settings_Click);
            // TB_Teamviewer
            TB_Teamviewer.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            TB_Teamviewer.Image = (System.Drawing.Image)resources.GetObject("TB_Teamviewer.Image");
            TB_Teamviewer.ImageTransparentColor = System.Drawing.Color.Magenta;
            TB_Teamviewer.Name = "TB_Teamviewer";
            TB_Teamviewer.Size = new System.Drawing.Size(28, 28);
            TB_Teamviewer.Tag = "21 22";
            TB_Teamviewer.Text = "S04";
            TB_Teamviewer.ToolTipText = "Teamviewer";
            TB_Teamviewer.Click += new System.EventHandler(this.TB_Teamviewer_Click_1);
            // toolStripButton4
            toolStripButton4.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButton4.Name = "toolStripButton4";
            toolStripButton4.Size = new System.Drawing.Size(23, 28);
            // TB_exit
            TB_exit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            TB_exit.Image = (System.Drawing.Image)resources.GetObject("TB_exit.Image");
            TB_exit.ImageTransparentColor = System.Drawing.Color.Magenta;
            TB_exit.Name = "TB_exit";
            TB_exit.Size = new System.Drawing.Size(28, 28);
            TB_exit.Tag = "99";
            TB_exit.Text = "Programm verlassen";
            TB_exit.Visible = false;
            TB_exit.Click += new System.EventHandler(this.TB_exit_Click);
            // TB_back
            TB_back.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            TB_back.Image = (System.Drawing.Image)resources.GetObject("TB_back.Image");
            TB_back.ImageTransparentColor = System.Drawing.Color.Magenta;
            TB_back.Margin = new System.Windows.Forms.Padding(40, 1, 0, 2);
            TB_back.Name = "TB_back";
            TB_back.Size = new System.Drawing.Size(28, 28);
            TB_back.Tag = "21 22 23";
            TB_back.Text = "toolStripButton1";
            TB_back.ToolTipText = "Zurück";
            TB_back.Click += new System.EventHandler(this.TB_back_Click);
            // TB_next
            TB_next.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            TB_next.Image = (System.Drawing.Image)resources.GetObject("TB_next.Image");
            TB_next.ImageTransparentColor = System.Drawing.Color.Magenta;
            TB_next.Name = "TB_next";
            TB_next.Size = new System.Drawing.Size(28, 28);
            TB_next.Tag = "21 22 23";
            TB_next.Text = "toolStripButton2";
            TB_next.ToolTipText = "Weiter";
            TB_next.Click += new System.EventHandler(this.TB_next_Click);
            // menuStrip
            menuStrip.ImageScalingSize = new System.Drawing.Size(32, 32);
            menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { tsOptionenmenue, voreinstellungenToolStripMenuItem1, infoToolStripMenuItem1, webseiteToolStripMenuItem, btnHilfe });
            menuStrip.Location = new System.Drawing.Point(0, 0);
            menuStrip.Name = "menuStrip";
            menuStrip.Size = new System.Drawing.Size(1604, 40);
            menuStrip.TabIndex = 12;
            menuStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.menuStrip1_ItemClicked);
            // tsOptionenmenue
            tsOptionenmenue.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            tsOptionenmenue.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { neuesProjektToolStripMenuItem, neuesBauteilToolStripMenuItem, toolStripSeparator3, externesProjektÖffnenToolStripMenuItem, tsmiSyncBaumstruktur, toolStripSeparator4, tsItemBauteilKopieren, tsItemProjektKopieren, tsBtnTec2Pxml, tsBtnZipBauteilMitPrj, tsBtnBamRED, tsBtnEtikettendruck, tsBtnLieferschein, tsBtnGeradenAusIfcExtrahieren, tsBtnExportIFC, tsBtnHochladenAufBamAPP, programmVerlassenToolStripMenuItem });
            tsOptionenmenue.Image = (System.Drawing.Image)resources.GetObject("Menu_Datei.Image");
            tsOptionenmenue.Name = "tsOptionenmenue";
            tsOptionenmenue.Size = new System.Drawing.Size(44, 36);
            tsOptionenmenue.Text = "Optionen";
            // neuesProjektToolStripMenuItem
            neuesProjektToolStripMenuItem.Image = (System.Drawing.Image)resources.GetObject("neuesProjektToolStripMenuItem.Image");
            neuesProjektToolStripMenuItem.Name = "neuesProjektToolStripMenuItem";
            neuesProjektToolStripMenuItem.Size = new System.Drawing.Size(300, 38);
            neuesProjektToolStripMenuItem.Text = "Neues Projekt";
            neuesProjektToolStripMenuItem.Click += new System.EventHandler(this.neuesProjektToolStripMenuItem_Click);
            // neuesBauteilToolStripMenuItem
            neuesBauteilToolStripMenuItem.Image = (System.Drawing.Image)resources.GetObject("neuesBauteilToolStripMenuItem.Image");
            neuesBauteilToolStripMenuItem.Name = "neuesBauteilToolStripMenuItem";
            neuesBauteilToolStripMenuItem.Size = new System.Drawing.Size(300, 38);
            neuesBauteilToolStripMenuItem.Text = "Neues Bauteil";
            neuesBauteilToolStripMenuItem.Click += new System.EventHandler(this.neuesBauteilToolStripMenuItem_Click);
            // toolStripSeparator3
            toolStripSeparator3.Name = "toolStripSeparator3";
            toolStripSeparator3.Size = new System.Drawing.Size(297, 6);
            // externesProjektÖffnenToolStripMenuItem
            externesProjektÖffnenToolStripMenuItem.Image = (System.Drawing.Image)resources.GetObject("externesProjektÖffnenToolStripMenuItem.Image");
            externesProjektÖffnenToolStripMenuItem.Name = "externesProjektÖffnenToolStripMenuItem";
            externesProjektÖffnenToolStripMenuItem.Size = new System.Drawing.Size(300, 38);
            externesProjektÖffnenToolStripMenuItem.Text = "Externes Projekt öffnen";
            externesProjektÖffnenToolStripMenuItem.Click += new System.EventHandler(this.externesProjektÖffnenToolStripMenuItem_Click);
            // tsmiSyncBaumstruktur
            tsmiSyncBaumstruktur.Image = (System.Drawing.Image)resources.GetObject("SyncBaumstruktur.Image");
            tsmiSyncBaumstruktur.Name = "tsmiSyncBaumstruktur";
            tsmiSyncBaumstruktur.Size = new System.Drawing.Size(300, 38);
            tsmiSyncBaumstruktur.Text = "Projekte aus Root-Verzeichnis neu laden";
            tsmiSyncBaumstruktur.Click += new System.EventHandler(this.projekteNeuladenToolStripMenuItem_Click);
            // toolStripSeparator4
            toolStripSeparator4.Name = "toolStripSeparator4";
            toolStripSeparator4.Size = new System.Drawing.Size(297, 6);
            // tsItemBauteilKopieren
            tsItemBauteilKopieren.Name = "tsItemBauteilKopieren";
            tsItemBauteilKopieren.Size = new System.Drawing.Size(300, 38);
            tsItemBauteilKopieren.Text = "Bauteil kopieren";
            tsItemBauteilKopieren.Click += new System.EventHandler(this.tsItemBauteilKopieren_Click);
            // tsItemProjektKopieren
            tsItemProjektKopieren.Name = "tsItemProjektKopieren";
            tsItemProjektKopieren.Size = new System.Drawing.Size(300, 38);
            tsItemProjektKopieren.Text = "Projekt kopieren";
            tsItemProjektKopieren.Click += new System.EventHandler(this.tsItemProjektKopieren_Click);
            // tsBtnTec2Pxml
            tsBtnTec2Pxml.Image = (System.Drawing.Image)resources.GetObject("Evolution.Image");
            tsBtnTec2Pxml.Name = "tsBtnTec2Pxml";
            tsBtnTec2Pxml.Size = new System.Drawing.Size(300, 38);
            tsBtnTec2Pxml.Text = "TEC ➡\uFE0F PXML";
            tsBtnTec2Pxml.Click += new System.EventHandler(this.tsBtnTec2Pxml_Click);
            // tsBtnZipBauteilMitPrj
            tsBtnZipBauteilMitPrj.Image = (System.Drawing.Image)global::ZalbeVel.Properties.Resources.ZIP_Folder;
            tsBtnZipBauteilMitPrj.Name = "tsBtnZipBauteilMitPrj";
            tsBtnZipBauteilMitPrj.Size = new System.Drawing.Size(300, 38);
            tsBtnZipBauteilMitPrj.Text = "Bauteildateien einpacken";
            tsBtnZipBauteilMitPrj.Click += new System.EventHandler(this.tsBtnZipBauteilMitPrj_Click);
            // tsBtnBamRED
            tsBtnBamRED.Image = (System.Drawing.Image)resources.GetObject("BamREDLogo.Image");
            tsBtnBamRED.Name = "tsBtnBamRED";
            tsBtnBamRED.Size = new System.Drawing.Size(300, 38);
            tsBtnBamRED.Text = "REDuction";
            tsBtnBamRED.Click += new System.EventHandler(this.tsBtnBamRED_Click);
            // tsBtnEtikettendruck
            tsBtnEtikettendruck.Image = (System.Drawing.Image)resources.GetObject("SollaVikLogo.Image");
            tsBtnEtikettendruck.Name = "tsBtnEtikettendruck";
            tsBtnEtikettendruck.Size = new System.Drawing.Size(300, 38);
            tsBtnEtikettendruck.Text = "Etikettendruck";
            tsBtnEtikettendruck.Click += new System.EventHandler(this.tsBtnEtikettendruck_Click);
            // tsBtnLieferschein
            tsBtnLieferschein.Image = (System.Drawing.Image)resources.GetObject("Cad_tablesExcel.Image");
            tsBtnLieferschein.Name = "tsBtnLieferschein";
            tsBtnLieferschein.Size = new System.Drawing.Size(300, 38);
            tsBtnLieferschein.Text = "Lieferschein";
            tsBtnLieferschein.Click += new System.EventHandler(this.tsBtnLieferschein_Click);
            // tsBtnGeradenAusIfcExtrahieren
            tsBtnGeradenAusIfcExtrahieren.Name = "tsBtnGeradenAusIfcExtrahieren";
            tsBtnGeradenAusIfcExtrahieren.Size = new System.Drawing.Size(300, 38);
            tsBtnGeradenAusIfcExtrahieren.Text = "IFC ↪ →";
            tsBtnGeradenAusIfcExtrahieren.Visible = false;
            tsBtnGeradenAusIfcExtrahieren.Click += new System.EventHandler(this.tsBtnGeradenAusIfcExtrahieren_Click);
            // tsBtnExportIFC
            tsBtnExportIFC.Image = (System.Drawing.Image)resources.GetObject("BamBIMLogo.Image");
            tsBtnExportIFC.Name = "tsBtnExportIFC";
            tsBtnExportIFC.Size = new System.Drawing.Size(300, 38);
            tsBtnExportIFC.Text = "IFC Export";
            tsBtnExportIFC.Click += new System.EventHandler(this.tsBtnExportIFC_Click);
            // tsBtnHochladenAufBamAPP
            tsBtnHochladenAufBamAPP.Image = (System.Drawing.Image)global::ZalbeVel.Properties.Resources.BamAPPicon;
            tsBtnHochladenAufBamAPP.Name = "tsBtnHochladenAufBamAPP";
            tsBtnHochladenAufBamAPP.Size = new System.Drawing.Size(300, 38);
            tsBtnHochladenAufBamAPP.Text = "⭲ BamAPP";
            tsBtnHochladenAufBamAPP.Click += new System.EventHandler(this.tsBtnHochladenAufBamAPP_Click);
            // programmVerlassenToolStripMenuItem
            programmVerlassenToolStripMenuItem.Image = (System.Drawing.Image)resources.GetObject("programmVerlassenToolStripMenuItem.Image");
            programmVerlassenToolStripMenuItem.Name = "programmVerlassenToolStripMenuItem";
            programmVerlassenToolStripMenuItem.Size = new System.Drawing.Size(300, 38);
            programmVerlassenToolStripMenuItem.Text = "Programm verlassen";
            programmVerlassenToolStripMenuItem.Click += new System.EventHandler(this.programmVerlassenToolStripMenuItem_Click);
            // voreinstellungenToolStripMenuItem1
            voreinstellungenToolStripMenuItem1.Name = "voreinstellungenToolStripMenuItem1";
            voreinstellungenToolStripMenuItem1.Size = new System.Drawing.Size(107, 36);
            voreinstellungenToolStripMenuItem1.Text = "Voreinstellungen";
            voreinstellungenToolStripMenuItem1.Click += new System.EventHandler(this.voreinstellungenToolStripMenuItem1_Click);
            // infoToolStripMenuItem1
            infoToolStripMenuItem1.Name = "infoToolStripMenuItem1";
            infoToolStripMenuItem1.Size = new System.Drawing.Size(40, 36);
            infoToolStripMenuItem1.Text = "Info";
            infoToolStripMenuItem1.Click += new System.EventHandler(this.infoToolStripMenuItem1_Click);
            // webseiteToolStripMenuItem
            webseiteToolStripMenuItem.Name = "webseiteToolStripMenuItem";
            webseiteToolStripMenuItem.Size = new System.Drawing.Size(67, 36);
            webseiteToolStripMenuItem.Text = "Webseite";
            webseiteToolStripMenuItem.Click += new System.EventHandler(this.webseiteToolStripMenuItem_Click);
            // btnHilfe
            btnHilfe.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            btnHilfe.Image = (System.Drawing.Image)resources.GetObject("Buch.Image");
            btnHilfe.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            btnHilfe.Font = new System.Drawing.Font("Segoe UI Variable Display", 16F, System.Drawing.FontStyle.Bold);
            btnHilfe.Name = "btnHilfe";
            btnHilfe.Size = new System.Drawing.Size(35, 36);
            btnHilfe.Text = "📖";
            btnHilfe.Click += new System.EventHandler(this.btnHilfe_Click);
            // mdiFrameContext
            mdiFrameContext.ImageScalingSize = new System.Drawing.Size(32, 32);
            mdiFrameContext.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { dimRect });
            mdiFrameContext.Name = "mdiFrameContext";
            mdiFrameContext.Size = new System.Drawing.Size(151, 26);
            mdiFrameContext.Opening += new System.ComponentModel.CancelEventHandler(this.mdiFrameContext_Opening);
            // dimRect
            dimRect.Name = "dimRect";
            dimRect.Size = new System.Drawing.Size(150, 22);
            dimRect.Text = "Abmessungen";
            dimRect.Visible = false;
            // butnTestPDF
            butnTestPDF.Location = new System.Drawing.Point(774, 136);
            butnTestPDF.Name = "butnTestPDF";
            butnTestPDF.Size = new System.Drawing.Size(75, 22);
            butnTestPDF.TabIndex = 25;
            butnTestPDF.Text = "button1";
            butnTestPDF.UseVisualStyleBackColor = true;
            butnTestPDF.Visible = false;
            butnTestPDF.Click += new System.EventHandler(this.butnTestPDF_Click);
            // button1
            button1.Location = new System.Drawing.Point(877, 136);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(75, 22);
            button1.TabIndex = 27;
            button1.Text = "gesamtbfu";
            button1.UseVisualStyleBackColor = true;
            button1.Visible = false;
            button1.Click += new System.EventHandler(this.button1_Click);
            // button2
            button2.Location = new System.Drawing.Point(765, 254);
            button2.Name = "button2";
            button2.Size = new System.Drawing.Size(75, 22);
            button2.TabIndex = 29;
            button2.Text = "button2";
            button2.UseVisualStyleBackColor = true;
            button2.Visible = false;
            button2.Click += new System.EventHandler(this.button2_Click);
            // button3
            button3.Location = new System.Drawing.Point(671, 208);
            button3.Name = "button3";
            button3.Size = new System.Drawing.Size(75, 22);
            button3.TabIndex = 31;
            button3.Text = "stoss";
            button3.UseVisualStyleBackColor = true;
            button3.Visible = false;
            button3.Click += new System.EventHandler(this.button3_Click);
            // button4
            button4.Location = new System.Drawing.Point(573, 290);
            button4.Name = "button4";
            button4.Size = new System.Drawing.Size(75, 22);
            button4.TabIndex = 33;
            button4.Text = "planvorber";
            button4.UseVisualStyleBackColor = true;
            button4.Visible = false;
            button4.Click += new System.EventHandler(this.button4_Click);
            // xsiEinWeg
            xsiEinWeg.Location = new System.Drawing.Point(497, 208);
            xsiEinWeg.Name = "xsiEinWeg";
            xsiEinWeg.Size = new System.Drawing.Size(75, 22);
            xsiEinWeg.TabIndex = 35;
            xsiEinWeg.Text = "xsiEinWeg";
            xsiEinWeg.UseVisualStyleBackColor = true;
            xsiEinWeg.Visible = false;
            xsiEinWeg.Click += new System.EventHandler(this.xsiEinWeg_Click);
            // ParentMDI
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            AutoSize = true;
            BackColor = System.Drawing.SystemColors.Control;
            ClientSize = new System.Drawing.Size(1604, 531);
            ContextMenuStrip = mdiFrameContext;
            Controls.Add(xsiEinWeg);
            Controls.Add(button4);
            Controls.Add(button3);
            Controls.Add(button2);
            Controls.Add(button1);
            Controls.Add(butnTestPDF);
            Controls.Add(ModellbereichToolset2);
            Controls.Add(ModellbereichTools);
            Controls.Add(vdPropertyGrid1);
            Controls.Add(splitter2);
            Controls.Add(splitter1);
            Controls.Add(Befehlszeile);
            Controls.Add(Navigationsbaum);
            Controls.Add(status);
            Controls.Add(DialogbereichTools);
            Controls.Add(menuStrip);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            IsMdiContainer = true;
            MainMenuStrip = menuStrip;
            Name = "ParentMDI";
            Tag = "1 2 3 4 5 6 7 8";
            Text = "ZalbeVel";
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MdiFrame_FormClosing);
            FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MdiFrame_FormClosed);
            Load += new System.EventHandler(this.ParentMDI_Load);
            MouseDown += new System.Windows.Forms.MouseEventHandler(this.MdiFrame_MouseDown);
            tbContext.ResumeLayout(false);
            nodeContext.ResumeLayout(false);
            ModellbereichToolset2.ResumeLayout(false);
            ModellbereichToolset2.PerformLayout();
            ModellbereichTools.ResumeLayout(false);
            ModellbereichTools.PerformLayout();
            status.ResumeLayout(false);
            status.PerformLayout();
            DialogbereichTools.ResumeLayout(false);
            DialogbereichTools.PerformLayout();
            menuStrip.ResumeLayout(false);
            menuStrip.PerformLayout();
            mdiFrameContext.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
