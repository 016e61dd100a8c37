/*
 * Brings external data into the CAD drawing and into the component's files. Raster images, PDFs,
 * DXF/DWG drawings, .poly outlines, .bgrp bar-group files and machine files are each chosen
 * through a file picker. PDF import either extracts the first embedded image into a JPEG beside
 * the component and calibrates it, or imports the PDF as vector content. DXF/DWG import first
 * reads the file into a throwaway document to learn its units and block names, settles block-name
 * clashes, then inserts it scaled to the drawing's units while keeping layer 0's XProperties.
 * Machine files become carpet files, and legacy BT10/BT11 data is upgraded on first read. Several
 * entry points save the drawing as CADFile.vdcl afterwards.
 */
using Melmeren;
using GemBox.Pdf;
using Microsoft.Win32;
using RebarGroup;
using SharedVDraw;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using MiviTro.Geometry;
using MiviTro.Professional.Components;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdPrimaries;
using MiviTro.Professional.vdObjects;


namespace ZalbeVel
{
    internal partial class Import
    {
        #region Methoden

        internal const string MaschinendateiOrdnername = "MachineFileImport";
        internal const string ThemaIFC = "IFC Import";

        /// <summary>
        /// Returns true in every case, including when the picker is cancelled, so callers cannot
        /// tell a cancel from an insertion.
        /// </summary>
        internal static bool Bilder(vdDocument doc)
        {
            string filename;

            filename = WinExplorer.BenutzerDateipfadauswahl("BMP (*.bmp)|*.bmp|PNG (*.png)|*.png|JPG (*.jpg)|*.jpg|JPEG (*.jpeg)|*.jpeg", SprachenMgr.Uebersetze("Wählen Sie das Bild"));
            if(filename == null) return true;
            
            // Placement of the image is left to the command layer through the "USER" argument.
            doc.CommandAction.CmdImage(filename, "USER");
            doc.Redraw(true);    //Ansicht zurückzeichnen
            return true;
        }
        /// <summary>
        /// Returns true only when the private overload produced an image; a cancel, a wrong
        /// extension, a PDF without an image or a failed calibration all give false.
        /// </summary>
        internal static bool BildPDF(vdDocument doc)
        {
            return null != BildPDF(doc, Melmeren.BamSprache.Uebersetzung(1087, "Wählen Sie die Hintergrunddatei:")); 
        }

        /// <summary>
        /// Prompts for a path only when none is passed in. The first image found in the PDF is
        /// written as a JPEG and inserted at the origin, then cropped and calibrated. The image is
        /// returned, or null on any failure after the user has been told why.
        /// </summary>
        private static vdImage BildPDF(vdDocument doc, string prompt, string dateipfad=null)
        {
            if(dateipfad==null)
            {
                dateipfad = WinExplorer.BenutzerDateipfadauswahl("PDF (*.pdf)|*.pdf", prompt);
            }
            // A cancelled picker gives a null path and reaches the same "File not PDF" message as
            // a wrong extension.
            if(dateipfad == null || !Dateiendungen.Equals(Path.GetExtension(dateipfad).AsSpan(), ".pdf".AsSpan(), false))
            {
                MessageBox.Show("File not PDF");
                return null;
            }
            // The JPEG lands in the current component's folder, so repeated imports of the same
            // PDF name overwrite the same file.
            FileInfo fileInfo = BildAusPDFExtrahieren(doc, dateipfad);
            if (fileInfo == null)
            {
                MessageBox.Show("Image not found in the PDF file.");
                return null;
            }
            doc.CommandAction.CmdImage(fileInfo.FullName, new gPoint(0, 0, 0));    //Höhenlinienzeichnung
            // Relies on CmdImage having appended the new image as the last entity.
            vdImage img = doc.LastEntity() as vdImage;
            // If calibration is refused or fails, the image just inserted is removed, so a failed
            // import leaves nothing in the drawing.
            if (!img.Ausschneiden_Kalibrieren(doc, true)) 
            { 
                doc.RemoveLastEntity(true); 
                return null; 
            }
            // Moves the new image ahead of the first non-image entity in the layout's entity list.
            ImgZuletztZeichnen(doc, img);
            doc.Redraw(true);
            return img;
        }

        /// <summary>
        /// Imports an As-req contour PDF either as a raster image or as a vector PDF insert. The
        /// result is put on the As-req contour layer of the active layer's position, and the
        /// drawing is saved. Returns true even when nothing was imported.
        /// </summary>
        internal static bool AsreqHoehenlinienBildPDF(vdDocument doc)
        {
            vdFigure fig;
            string prompt = Melmeren.BamSprache.Uebersetzung(1086, "Wählen Sie die As-pdf Datei") + ":";
            string dateipfad = WinExplorer.BenutzerDateipfadauswahl("PDF (*.pdf)|*.pdf", prompt);
            if (dateipfad == null) return true;

            // Button2 is the default, so pressing Enter chooses the vector import branch.
            if (Melmeren.MsgBox.Ask(Melmeren.BamSprache.Uebersetzung(1311, "PDF als Hintergrundbild importieren") + " ... Image PDF?", "PDF content",
                                  MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                fig = BildPDF(doc, prompt, dateipfad);
            }
            else
            {
                doc.CommandAction.CmdPDFImport(dateipfad);
                // If the last entity after the PDF import is not an insert, fig is null and
                // neither the layer change nor the save happens.
                fig = doc.LastEntity() as vdInsert;
            }
            if (fig == null) return true;
            // The two-character position code is taken from the active layer's name, so the target
            // layer depends on which layer was active when the import ran.
            fig.Layer = LayerMgr.Get(Bamlayerkenner.AsreqHoehenlinie, LagenMgr.Lage2CharsEN_AusLayernameSpan(doc.ActiveLayer.Name.AsSpan()), doc, true);

            // Saves only after a figure was obtained; a cancelled or failed import returns before
            // this.
            Sicherungsmgr.Dateispeichernunter((string?)null, "CADFile.vdcl");
            return true;
        }

        /// <summary>
        /// Inserts a DXF/DWG through InsertAutoCAD and moves both the insert and every entity of
        /// its block definition onto the As-req contour layer before saving.
        /// </summary>
        internal static bool AsreqHoehenlinienAutoCAD(vdDocument doc)
        {
            vdInsert ins;
            string prompt = Melmeren.BamSprache.Uebersetzung(1098, "Wählen Sie die As-Linien Datei");
            ins = InsertAutoCAD(doc, prompt);
            if(ins == null) return true;

            using (vdSelection inssel = new vdSelection())
            {
                inssel.Add(ins);
                // The block's own entities are added as well, so the content inside the block, not
                // just the insert reference, is converted to the target layer and pen colour.
                inssel.AddBlockEntities(ins.Block, new vdPrimariesList());
                SelectionExtensions.SetzeFigurenlayerBzwStiftfarbe(doc, null, true, inssel, LayerMgr.Get(Bamlayerkenner.AsreqHoehenlinie, LagenMgr.Lage2CharsEN_AusLayernameSpan(), doc, true), true, Melmeren.BamSprache.Uebersetzung(1312, "Zeichnungsvorlage zu As-Linien konvertieren"));
            }
            doc.Redraw(true);
            Sicherungsmgr.Dateispeichernunter((string?)null, "CADFile.vdcl");
            return true;
        }

        /// <summary>
        /// Replaces the container document's contents with the chosen DXF, DWG or vdcl file. It
        /// then zooms and redraws, and saves the result under the current component's CAD path, so
        /// the loaded drawing becomes the component's stored drawing.
        /// </summary>
        internal static bool LadeBenutzerCADdatei(vdDocument behaelter)
        {
            string prompt = Melmeren.BamSprache.Uebersetzung(1650, "Quelle auswählen") + ":";
            string dateipfad = WinExplorer.BenutzerDateipfadauswahl("DXF (*.dxf)|*.dxf|DWG (*.dwg)|*.dwg|ZalbeVel (*.vdcl)|*.vdcl", prompt);

            if (dateipfad == null) return true;

            behaelter.Open(dateipfad);
            behaelter.CommandAction.Zoom("a", null);
            behaelter.Redraw(true);
            // SaveAs writes to the component path, not to the chosen source path.
            behaelter.SaveAs(Gl.AktuellesBauteil.DateipfadCAD());
            return true;
        }

        ///<summary>Darf nur im aktuellen Layer gemacht werden. Sonst gehen die Daten verloren.</summary>
        internal static vdInsert InsertAutoCAD(vdDocument doc, string prompt)
        {
            // DXF and DWG share one filter entry, so the picker shows both together.
            string dateipfad = WinExplorer.BenutzerDateipfadauswahl("AutoCAD (*.dxf;*.dwg)|*.dxf;*.dwg", prompt);
            // A cancelled picker or an empty path returns null before anything is read.
            if (Melmeren.String_.IsNullOrEmpty(dateipfad)) return null;

            // Reads the file once into a separate document to get its insertion units and block
            // names. Only a .dxf or .dwg extension lets the import continue. A read error still
            // reports an AutoCAD file, with Unitless units and no block names, so the insert then
            // runs with factor 1.
            vdDocument.InsUnitsEnum dxfInsunit = GetAutocadInsUnits(dateipfad, out List<string> dxfBlockNames, out bool isAutocadFile);
            if(!isAutocadFile) return null;
            // The busy window spans the block-name check and the factor calculation; the block
            // check may still show a Yes/No question during that time.
            Gl.Besetztstatusfenster.Anzeigen();
            BlocknamenkonfliktBehandeln(doc, dxfBlockNames);

            // Example: a metric drawing and a file stored in metres give a factor of 1000, so 1
            // file unit becomes 1000 drawing units on both axes.
            double GlInsUnitToDXF = UmrechnungsfaktorZuZeichnungseinheit(dxfInsunit, VdDocumentExts.IsInImperialUnits(doc));
            Gl.Besetztstatusfenster.Verbergen();

            int entCountOrig;
            vdLayer l0;
            List<vdXProperty> l0Xprops;
            // The entity count before the insert is what proves later that the insert added
            // something.
            entCountOrig = doc.Entitaetenanzahl();

            // Layer 0's XProperties are copied into a list before inserting. After a successful
            // insert, any of them that are no longer present are added back, so properties that
            // existed before survive the import.
            l0 = VdDocumentExts.Layer_0(doc);
            if (null != l0)
                l0Xprops = ((vdPrimary)l0).XProperties.ToList(); //Backup Layer 0 XProperties
            else 
                l0Xprops = null;

            var l0XpropsArray = l0Xprops.AsSpan();
            // Success needs both a true return from CmdInsert and a grown entity count. The same
            // factor scales X and Y, and the rotation is 0.
            if (doc.CommandAction.CmdInsert("=" + dateipfad, "USER", GlInsUnitToDXF, GlInsUnitToDXF, 0)
                    && doc.Entitaetenanzahl() > entCountOrig)
            {
                // definieren wir mal, dass die Layer_0 - Entities NIE im Fachwerk- oder Verbandlayer liegen dürfen.
                XProperties.AddFallsnichtvorhanden(((vdPrimary)doc.Layer_0()).XProperties, l0XpropsArray);
            }
            else return null;
            // Null when the insert fails, is cancelled or adds nothing, or when the last entity
            // is not an insert.
            return doc.LastEntity() as vdInsert;
        }

        ///<summary>Darf nur im aktuellen Layer gemacht werden. Sonst gehen die Daten verloren.</summary>
        internal static bool AutoCAD(vdDocument doc)
        {
            // In the Prep phase the file is presented as a drawing template; in any other phase as
            // a detail file.
            string prompt = Gl.AktuelleBamlayerphase == Bamlayerkenner.Prep
                          ? Melmeren.BamSprache.Uebersetzung(1421, "Zeichnung als Vorlage importieren.")
                          : Melmeren.BamSprache.Uebersetzung(1096, "Wählen Sie die Detaildatei");
            
            // Unlike the other entry points, a cancelled or failed insert returns false here and
            // skips the redraw and save.
            if (null == InsertAutoCAD(doc, prompt)) return false;
            doc.Redraw(true);
            Sicherungsmgr.Dateispeichernunter((string?)null, "CADFile.vdcl");
            return true;
        }

        /// <summary>
        /// Loads the file into a temporary document owned by the using block and reports its
        /// InsUnits. It also lists the names of its blocks, except those containing "VDDIM_".
        /// Extensions other than dxf/dwg set isAutoCadFile to false and return Unitless. A read
        /// exception shows an error and returns Unitless with isAutoCadFile still true.
        /// </summary>
        private static vdDocument.InsUnitsEnum GetAutocadInsUnits(string filePath, out List<string> dxfBlockNames, out bool isAutoCadFile)
        {
            using (vdDocumentComponent dxfDocBakComponent = new vdDocumentComponent())
            {
                var dbDoc = dxfDocBakComponent.Document;
                // The temporary document is cleared and its blocks removed, so the later block
                // loop sees only blocks that came from the file.
                dbDoc.ClearAll();
                dbDoc.EnsureDefaults();
                // The early returns skip the reset below; this affects only the temporary
                // document, which is disposed when the using block ends.
                dbDoc.FreezeActions = true;

                isAutoCadFile = true;
                dxfBlockNames = new List<string>();
                dbDoc.Blocks.RemoveAll();
                try
                {
                    var ext = Dateiendungen.ParseAsSpan(filePath);

                    // das andere Open() bleibt bei fehlerhaften DXF-Dateien hängen.
                    if (Dateiendungen.Equals(ext, ".dxf".AsSpan(), false))
                    {
                        new vdDXF.vdDXFopen().LoadDXF(dbDoc, filePath);
                    }
                    else if (Dateiendungen.Equals(ext, ".dwg".AsSpan(), false))
                    {
                        dbDoc.Open(filePath);
                    }
                    else
                    {
                        isAutoCadFile = false;
                        return vdDocument.InsUnitsEnum.Unitless;
                    }
                }
                catch (System.Exception ex1)
                {
                    Melmeren.MsgBox.InformError($"Error ({ex1.Message}) opening DWG/DXF file {filePath}", "GetAutocadInsUnits");
                    return vdDocument.InsUnitsEnum.Unitless;
                }
                // Block names containing "VDDIM_" anywhere are left out, so such blocks never
                // count as a name clash in BlocknamenkonfliktBehandeln.
                foreach (vdBlock item in dbDoc.Blocks)
                {
                    if (item.Name.IndexOf("VDDIM_") < 0)
                    {
                        dxfBlockNames.Add(item.Name);
                    }
                }
                dbDoc.FreezeActions = false;
                return dbDoc.InsUnits;
            }
        }
        /// <summary>
        /// Lists only the folder's top level for *.pxml files and sorts them only when asked; the
        /// .tec variant below differs only in the pattern.
        /// </summary>
        public static List<string> GetPxmlDateien(string ordnerpfad, bool sortieren = false)
        {
            return Melmeren.BamProduktion.Maschinendateien(ordnerpfad, "*.pxml",
                                                         sortieren,
                                                         SearchOption.TopDirectoryOnly,
                                                         true);
        }

        public static List<string> GetTecDateien(string ordnerpfad, bool sortieren = false)
        {
            return Melmeren.BamProduktion.Maschinendateien(ordnerpfad, "*.tec",
                                                         sortieren,
                                                         SearchOption.TopDirectoryOnly,
                                                         true);
        }

        ///<summary>Wird auch von der IFC-Importroutine aufgerufen.</summary>
        internal static bool TeppichAusMaschinendateien(Span<string> maschinendateipfade, Melmeren.LageDE lageIndex, short startNr, string user, bool fitBandOffset, ref List<float> stabdmsrn)
        {
            // Running numbers already used by the carpet files of this position. Imported files
            // are checked against them, and a null result aborts before any file is read.
            var ausgewählteLfdNrn = TeppichMgr.LfdNrn.AusTeppichdateien<SortierteSammlung<int>>(lageIndex, false);
            if (ausgewählteLfdNrn == null) return false;

            // vorherigerMin and lastLgBr carry state from one file to the next and are used only
            // to lay out files that have no valid placement.
            double vorherigerMin = 0;
            (double laenge, double breite) lastLgBr = (0, 0);

            // Grundorientierung hängt von der Lage ab
            int AdjustFactor = (lageIndex == LageDE.O || lageIndex == LageDE.U) ? -1 : 1;

            // Any exception aborts the remaining files with a message and false; carpets written
            // in earlier iterations stay written.
            try
            {
                foreach (string machinenDateipfad in maschinendateipfade)
                {
                    // 1. Maschinendatei einlesen
                    List<Stab3D> stabdaten;
                    Teppichdaten _teppichdaten;
                    BauteilDaten bteildaten;

                    // PXML files are read by BamPXML and then switched to their placement. Every
                    // other extension goes through the MelmeRen reader. GgfMelden reports a reader
                    // message when there is one.
                    if (Dateiendungen.Equals(Path.GetExtension(machinenDateipfad.AsSpan()), ".pxml".AsSpan(), false))
                    {
                        Melmeren.MsgBox.GgfMelden(BamPXML.Dateilesen(machinenDateipfad, out stabdaten, out var nichtBenötigteStabstahlwellenplatzierungsdaten, out _teppichdaten, out bteildaten), null);
                        _teppichdaten.NachPlacementWechseln(ref stabdaten);     //erkennt automatisch, ob Revit oder TEC
                    }
                    else
                    {
                        Melmeren.MsgBox.GgfMelden(Melmeren.MelmeRen.Dateilesen(machinenDateipfad, out stabdaten, out _teppichdaten, out var _, out bteildaten), null);
                    }
                    // Distinct bar diameters of this file are appended to the caller's list, which
                    // therefore accumulates across all files of the call.
                    stabdmsrn.AddRange(stabdaten.SelectDistinct(IStabdurchmesser.DmsrSelektor), true);

                    // 2. LfdNr ggf. kontrollieren
                    _teppichdaten.LfdNr = Teppichbezeichnung.KontrollierteLfdNr(_teppichdaten.LfdNr, _teppichdaten.Bez, ausgewählteLfdNrn, startNr);

                    // Laden der Maschinenlage
                    _teppichdaten.LageSeitenBezDE = BamLage.ToChar(BamLage.Seite(lageIndex));
                    // The nominal bar direction comes from the position alone, not from the file.
                    _teppichdaten.NennstabrichtungGR = BamLage.Richtung(lageIndex);

                    // 3. Teppich mit allen Stäben und alle anderen Eigenschaften an Teppich übergeben.
                    BamTeppich teppich = new BamTeppich(_teppichdaten, bteildaten);

                    // 4. keine Angabe des Bandoffsets im PXML => Default-Katalogwert des Bands aus der Maschine.
                    if (teppich.Bandoffset0 == 0) teppich.Bandoffset0 = Bandoffset.MaschinenRealesErste(false);
                    // With fitBandOffset set, the first band offset is normalised. This applies
                    // both to a value from the file and to the machine default assigned when the
                    // file had none.
                    if (fitBandOffset) teppich.Bandoffset0 = new Bandoffset(BamTeppich.NormalisiertesErsteBandoffset((float)teppich.Bandoffset0), false);
                    // Every imported carpet starts with an empty revision index and Mark 1.
                    teppich.Revisionsindex = "";
                    teppich.Mark = 1;

                    if (teppich.BandstatusChSV == null) teppich.BandstatusChSV = string.Empty; // bei einer leeren Textbox wird Null geliefert, was den Speichervorgang unterbricht.
                    teppich.LfdNr = _teppichdaten.LfdNr;
                    teppich.Bearbeiter = user;
                    teppich.Herstellbar = true; 

                    // A sign character of 0 means the file gave none, and '+' is used.
                    if (_teppichdaten.PlusRichtungSign == 0) _teppichdaten.PlusRichtungSign = '+';
                    teppich.PlusRichtungSign = _teppichdaten.PlusRichtungSign;

                    // 5. Anordnung der Teppiche auf Zeichenfläche, 
                    if (!_teppichdaten.Placement.IsUngueltig())       // bei Zusammenlegen mehrerer Maschinendateien in eine ZALBEVEL-Datei
                    {
                        // The rollout direction is the reverse of the placement's bar distribution
                        // direction, reduced to an XY unit vector; the position is taken from the
                        // placement as well.
                        teppich.Rolloutrichtung = _teppichdaten.Placement.StabverteilungsrichtungEV.Umgekehrt().ToEinheitsvektorXY();
                        teppich.Ort = _teppichdaten.Placement.Ort.ToPunkt();
                    }
                    else                                                //FAB12 alt
                    {
                        // Without a placement, the direction follows the nominal bar axis, with
                        // its sign set by PlusRichtung. X is then stepped from the previous files.
                        // Example with factor 1 and an X nominal direction: the first file gets
                        // 0+0+300 = 300. A second file after one 5000 long gets 300+5000+300 =
                        // 5600. On O/U the same steps go negative. Y is kept.
                        if (teppich.NennstabrichtungGR == Hauptrichtung.X) teppich.Rolloutrichtung = teppich.PlusRichtung ? new Einheitsvektor(1, 0, true) : new Einheitsvektor(-1, 0, true);
                        else teppich.Rolloutrichtung = teppich.PlusRichtung ? new Einheitsvektor(0, 1, true) : new Einheitsvektor(0, -1, true);

                        // einfache Anordnung der Teppich-Zeichnungen: 0. Teppich rel. zu (0, 0); die nächsten in Vielfachen von +300;  ohne variable Namenslängen
                        teppich.Ort = new(vorherigerMin + AdjustFactor * (teppich.NennstabrichtungGR == Hauptrichtung.X ? lastLgBr.laenge : lastLgBr.breite) + AdjustFactor * 300, teppich.Ort.Y);
                    }
                    // Remembers this file's length and width so the next unplaced file is spaced
                    // past it.
                    lastLgBr = (_teppichdaten.Laenge, _teppichdaten.Breite);

                    // On layers O and U this keeps the smallest X seen so far, otherwise the
                    // largest. Positions taken from a file placement feed into it as well.
                    vorherigerMin = AdjustFactor < 0 ? Math.Min(vorherigerMin, teppich.Ort.X) : Math.Max(vorherigerMin, teppich.Ort.X);

                    // 6.Stäbe Stabgruppe zuweisen
                    teppich.Stabgruppen = BamProduktion.Stabgruppen(stabdaten, teppich.Rolloutrichtung);

                    // 7. Schreibtest1  // Einlesen und Schreiben bewirkt ggf. Korrektur der NennstabrichtungX wg RolloutX.
                    teppich.Dateischreiben(null, true);
                }
                // Reached only when every file was read and written.
                return true;
            }
            catch (System.Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message, "TeppichAusMaschinendateien");
                return false;
            }
        }

        /// <summary>
        /// Returns the carpet files of a folder, or an empty array when the folder does not exist.
        /// When no current-format files exist and legacy handling is allowed, BT11 files are
        /// rewritten in the current format. Failing that, BT10 files are upgraded and written. The
        /// folder is then listed again.
        /// </summary>
        internal static FileInfo[] GetTeppichDateien(string ordnerpfad, bool ggfDoAlteVersion = true)
        {
            if (!System.IO.Directory.Exists(ordnerpfad))
            {
                return Array.Empty<FileInfo>();
            }
            FileInfo[] fileInfos = new DirectoryInfo(ordnerpfad).GetFiles(BamTeppich.DateiSuchmuster);

            if (fileInfos.IsNullOrEmpty() & ggfDoAlteVersion)   //vom letzten Programmieren übrig gebliebene ZALBEVEL-Dateien: alt: 
            {
                bool erledigt = true;

                // BT11 is checked before BT10, so when BT11 files exist, BT10 files in the same
                // folder are left untouched in this call.
                if (!(fileInfos = (new DirectoryInfo(ordnerpfad).GetFiles("*.BT11"))).IsNullOrEmpty())
                {
                    foreach (FileInfo fInfo in fileInfos)
                    {
                        var tsd = new BamTeppich(fInfo.FullName);
                        // Writing into the same folder produces the current-format file that the
                        // final listing picks up.
                        tsd.Dateischreiben(ordnerpfad, true);
                    }
                }
                else if (!(fileInfos = (new DirectoryInfo(ordnerpfad).GetFiles("*.BT10"))).IsNullOrEmpty())
                {
                    for (int i = 0; i < fileInfos.Length; i++)   //alt:  *.BT10
                    {
                        BamTeppich tsd = new(fileInfos[i].FullName);

                        tsd.Version10To11();
                        tsd.Dateischreiben(ordnerpfad, true);         // Schreiben mit der aktuellen Version des BT11.
                    }
                }
                else erledigt = false;

                // When neither legacy format is found, the empty BT10 result is what gets
                // returned.
                if (erledigt) fileInfos = new DirectoryInfo(ordnerpfad).GetFiles(BamTeppich.DateiSuchmuster);
            }
            return fileInfos;
        }

        /// <summary>
        /// Loads the non-BAM reinforcement of one position from the current-version file. If it has
        /// no bar groups and legacy handling is allowed, a version 11 file is tried, then a version
        /// 10 file with an upgrade. A legacy hit is written back in the current version.
        /// </summary>
        internal static NichtBamBewEinerLage LiesNBBewDateien(LageDE lage, bool ggfDoAlteVersion = true)
        {
            int lageInt = (int)lage;
            NichtBamBewEinerLage nbb = new NichtBamBewEinerLage(lageInt, BamNBB.Dateipfad(lageInt, BamGlo.Bauteil.OrdnerPfad, Builddaten.LibraryVersion));
            if (nbb.Stabgruppen.IsNullOrEmpty() && ggfDoAlteVersion)
            {
                // nbb is replaced by each attempt, so when nothing is found the empty version 10
                // result is returned.
                if (!(nbb = new NichtBamBewEinerLage(lageInt, BamNBB.Dateipfad(lageInt, BamGlo.Bauteil.OrdnerPfad, new Versionszahl(11)))).Stabgruppen.IsNullOrEmpty())
                {
                    nbb.Dateischreiben(null);     // Schreiben mit der aktuellen Version des BT11.
                }
                else if (!(nbb = new NichtBamBewEinerLage(lageInt, BamNBB.Dateipfad(lageInt, BamGlo.Bauteil.OrdnerPfad, new Versionszahl(10)))).Stabgruppen.IsNullOrEmpty())
                {
                    // Version 10 data is upgraded in memory before being written.
                    nbb.Vers10ToVers11();
                    nbb.Dateischreiben(null);     // Schreiben mit der aktuellen Version des BT11.
                }
            }
            return nbb;
        }

        /// <summary>Stabgruppen können nur innerhalb der Lage konvertiert werden.</summary>
        internal static void Stabgruppen()
        {
            // Reads a .bgrp XML file and creates bar groups from its /XML/Sg nodes in the current
            // position. A direction mismatch with the current layer is only imported after the
            // user confirms it.
            string uebersetzungDurchsuchen = Melmeren.BamSprache.Uebersetzung(18, "durchsuchen");
            string pfad = WinExplorer.BenutzerDateipfadauswahl("BGRP (*.bgrp)|*.bgrp", uebersetzungDurchsuchen);
            // Covers both a cancelled picker and an empty path.
            if (String_.IsNullOrEmpty(pfad))
            {
                MessageBox.Show(".bgrp " + Melmeren.BamSprache.Uebersetzung(897, "Datei nicht gefunden."));
                return;
            }
            var xmldoc = new XmlDocument();
            xmldoc.Load(pfad);
            XmlNodeList nodeList;
            try
            {
                // A mismatch asks the user, and only Yes continues. A missing Dir node or a
                // too-short value throws, which ends in the error message below and aborts the
                // import.
                if (!ist_xmldoc_In_Layer(xmldoc) &&
                     Melmeren.MsgBox.Ask(Melmeren.BamSprache.Uebersetzung(1816, "Die Quelle stimmt nicht mit dem Ziel überein.")
                                                  + Environment.NewLine
                                                  + SprachenMgr.Weiter("?"),
                                       Melmeren.BamSprache.Uebersetzung(1817, "Nennstabrichtung einer Lage"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
                {
                    return;
                }
            }
            catch (Exception e)
            {
                Melmeren.MsgBox.InformError("Stabgruppen" + Environment.NewLine + e.Message);
                return;
            }

            nodeList = xmldoc.SelectNodes("/XML/Sg");
            if (nodeList == null)
            {
                System.Windows.Forms.MessageBox.Show("Keine Stabgruppe gefunden");
                return;
            }

            // Each Sg node becomes one bar group; nodes lacking the needed attributes are skipped
            // inside.
            XmldocIn_vdDoc_AlsBurnischeIinien(nodeList);
        }
        /// <summary>
        /// Poly-Dateien können auf Layern (nicht innerlagerlich) konvertiert werden.
        /// </summary>
        internal static void PolyLinien()
        {
            // Reads a .poly XML file and adds its polylines and circles to the drawing on the
            // layer of the current phase.
            string pfad = WinExplorer.BenutzerDateipfadauswahl("POLY (*.poly)|*.poly", Melmeren.BamSprache.Uebersetzung(18, "durchsuchen"));
            if (String_.IsNullOrEmpty(pfad))
            {
                System.Windows.Forms.MessageBox.Show(".poly " + Melmeren.BamSprache.Uebersetzung(897, "Datei nicht gefunden."));
                return;
            }
            var xmldoc = new XmlDocument();
            xmldoc.Load(pfad);
            XmlNodeList nodelist;
            // The /BAMPOLY root is tried first and /XML is the fallback; finding neither with Geom
            // children ends with a message.
            nodelist = xmldoc.SelectNodes("/BAMPOLY/Geom");
            if (nodelist == null || nodelist.Count == 0)
            {
                nodelist = xmldoc.SelectNodes("/XML/Geom");
                if (nodelist == null || nodelist.Count == 0)
                {
                    MessageBox.Show(Melmeren.BamSprache.Uebersetzung(1646, "Objekt nicht gefunden"));
                    return;
                }
            }
            // Capacity is only a guess, since circle nodes and failed polylines add nothing to
            // this list.
            var polys = new List<vdPolyline>(nodelist.Count);
            List<vdCircle> kreise = null;
            vdPolyline pol;

            // The layer is resolved once, from the current phase, before any geometry is built.
            vdLayer layer = LayerMgr.Get((Bamlayerkenner)LayerMgr.Bamtecphasename(), doc: null);

            foreach (XmlNode node in nodelist)
            {
                if (node == null) continue;

                XmlNode attr;
                // IsArc takes precedence over Typ; a node with neither attribute is skipped.
                if ((attr = node.Attributes.GetNamedItem("IsArc")) == null
                  && (attr = node.Attributes.GetNamedItem("Typ")) == null) continue;

                var geomtyp = attr.Value;                                                   // 0 = Poly; 1 = Circ; 2 = 3dPoly
                // A missing Closed attribute gives null; only the value "1" closes a polyline.
                var closedFlag = (attr = node.Attributes.GetNamedItem("Closed"))?.Value;    // 0 = offen; 1 = geschlossen; 2 = Tooltip

                switch (geomtyp)
                {
                    case "1"/*Kreis*/ or "Cir"          /*SollstossRund*/                                          :
                        foreach (XmlElement ptList in node.ChildNodes)
                        {
                            if (ptList.Name != "Pts") continue;
                            // Accepts "center" or the short form "c". If neither parses, break
                            // leaves this Geom node, so its later Pts children are not read
                            // either.
                            if (!VDrawExts.Parse_gPointString(ptList.GetAttribute("center"), out gPoint mp) &&
                                !VDrawExts.Parse_gPointString(ptList.GetAttribute("c"), out mp)) break;

                            // "radius" or "r" is parsed with Double.TryParse, which uses the
                            // current culture's number format.
                            if (!Double.TryParse(ptList.GetAttribute("radius"), out double naturalRadius) &&
                                !Double.TryParse(ptList.GetAttribute("r"), out naturalRadius)) break;
                            if (kreise == null) kreise = new List<vdCircle>();

                            if(mp != null)
                                kreise.Add(new vdCircle(Gl.Doc(), mp, naturalRadius));
                        }
                        // Moves on to the next Geom node; circles are added to the drawing only
                        // after all nodes are read.
                        continue;   // ende des Unterlaufs fuer Kreis

                    default /* 0 == Polyline  */        :
                        // Any type value other than "1" or "Cir" is read as a polyline. Every
                        // attribute of every Pts child is taken as a vertex, whatever its name,
                        // with ',' as separator.
                        pol = new vdPolyline();
                        foreach (XmlElement ptList in node.ChildNodes)
                        {
                            try
                            {
                                if (ptList.Name != "Pts") continue;
                                foreach (XmlAttribute item in ptList.Attributes)
                                {
                                    var punkt = ParseVertexstring(item.Value.AsSpan(), ',');
                                    // Vertex strings that parse to null are skipped; an exception
                                    // instead drops the whole polyline.
                                    if (punkt != null) pol.VertexList.Add(punkt);
                                }
                            }
                            catch
                            {
                                pol = null;
                                break;
                            }
                        }
                        if (pol != null)
                        {
                            // The closed flag is set only when the file asks for it and the
                            // polyline is not already closed.
                            if (closedFlag == "1" && !pol.HatGeschlosseneEndenflag())
                            {
                                pol.SetzeEndenflag(Streckenzugende.Geschlossen);
                                pol.Update();
                            }
                            polys.Add(pol);
                        }
                        continue;   // ende des Unterlaufs fuer strichlierte SollstossLinien
                }
            }
            //Ausgabe auf Zeichenbereich
            vdDocument doc = Gl.Doc();
            // Polylines are added before circles, so the newly created entities come in that
            // order.
            foreach (vdPolyline p in polys)
            {
                p.Layer = layer;
                doc.AddEntity(p);
            }
            if (kreise != null)
            {
                foreach (vdCircle p in kreise)
                {
                    p.Layer = layer;
                    doc.AddEntity(p);
                }
            }
            // A single redraw after all additions.
            doc.Redraw(true);
        }

        /// <summary>is used in Tasg.gui and TSD.gui</summary>
        internal static void SollstossOrTGR()
        {
            // Yes imports target joint lines and No imports TGR lines, both through PolyLinien;
            // Cancel does nothing. Each new figure is validated. A failed figure is marked
            // deleted, a valid one goes to the layer for its kind and the current position. The
            // final message tells whether any figure failed.
            var (jaButton, neinButton, abbrButton) = (new Beschreibungssatz<DialogResult>(DialogResult.Yes, SprachenMgr.Uebersetzung(176, "Ja"))
                                           , new Beschreibungssatz<DialogResult>(DialogResult.No, SprachenMgr.Uebersetzung(338, "Nein"))
                                           , new Beschreibungssatz<DialogResult>(DialogResult.Cancel, SprachenMgr.Uebersetzung(108, "Abbrechen")));
            DialogResult selection = Meldungsbox.Ask(null, SprachenMgr.Uebersetzung(1417, "Soll-Linien / TGR importieren"), jaButton, neinButton, abbrButton);

            if (selection == jaButton.Kenner || selection == neinButton.Kenner)
            {
                vdDocument doc = Gl.Doc();
                // The entity count tells whether PolyLinien added anything, since it can return
                // early on a cancel or an empty file.
                int entCountOrig = doc.ActiveLayOut.Entities.Count;
                // Marks the current entity count so GetNewlyCreated returns only what PolyLinien
                // adds afterwards.
                doc.MarkEntsCount();
                PolyLinien();
                if (doc.ActiveLayOut.Entities.Count > entCountOrig)
                {
                    vdSelection sel = doc.GetNewlyCreated();
                    int lageInt = (int)LagenMgr.Lage();

                    int fehlerzaehler = 0;
                    Bamlayerkenner bk = selection == jaButton.Kenner ? Bamlayerkenner.SollSt : Bamlayerkenner.TGR;
                    // The target layer depends on the chosen kind and the current position's
                    // two-character code.
                    var figurenLayer = LayerMgr.Get(bk, doc, LayerMgr.Layername(bk, BamLage.ToStr((Lage2CharsEN)lageInt).AsSpan()), true);
                    
                    for (int i = 0; i < sel.Count; i++)
                    {
                        vdFigure fig = sel[i];
                        // Snapshot of the counter, used after the branches to see whether this
                        // figure failed.
                        int fehlerzaehler0 = fehlerzaehler;
                        if (!(fig is vdPolyline pl))
                        {
                            ++fehlerzaehler;
                        }
                        else if (selection == jaButton.Kenner)
                        {
                            if (ObnoRio_.DefineGeom_Sollstoss(pl, lageInt, false) != null)
                            {
                                vdPolyExts.SollstossXprop_TooltipSetzen(pl);
                            }
                            else
                            {
                                ++fehlerzaehler;
                            }
                        }
                        else
                        {
                            vdLine _Tgr;
                            // A TGR needs a polyline that converts to a single line and a valid
                            // TGR geometry; otherwise the figure counts as an error.
                            if ((_Tgr = pl.AsLine()) == null || ObnoRio_.DefineGeom_TGR(_Tgr, lageInt, false) == null)
                                ++fehlerzaehler;
                            else
                            {
                                // The polyline is deleted and its line takes its place in the
                                // selection and the document, so the layer assignment below
                                // applies to the line.
                                pl.Deleted = true;
                                sel.ReplaceAt(i, _Tgr);             //<------ passiert nur auf der Bildschirmebene
                                fig = sel[i];
                                doc.AddEntity(fig);
                            }
                        }

                        // A failed figure is marked deleted instead of being left on the import
                        // layer.
                        if (fehlerzaehler > fehlerzaehler0)
                        { 
                            fig.Deleted = true; 
                        }
                        else
                        {
                            fig.Layer = figurenLayer;
                            fig.Update();
                        }
                    }
                    // The selection is disposed by hand after the loop; the figures stay in the
                    // document.
                    sel.Dispose();

                    doc.Redraw(true);
                    // "Completed" appears when any figure failed, "completed successfully" only
                    // when none did.
                    Melmeren.MsgBox.Inform(fehlerzaehler > 0 ? Melmeren.BamSprache.Uebersetzung(1629, "Vorgang abgeschlossen")
                                                           : Melmeren.BamSprache.Uebersetzung(1625, "Vorgang erfolgreich abgeschlossen")
                                       , SprachenMgr.Uebersetzung(1417)); //Soll-Linien / TGR importieren
                }
            }
        }
        #region interne Methoden

        #region Image
        /// <summary>
        /// Saves the first image content element found, scanning pages in order, as a JPEG. It is
        /// named after the PDF and placed in the component folder; for example, Plan.pdf gives
        /// Plan.jpeg. Returns null when the PDF has no image, or after showing the message of any
        /// exception.
        /// </summary>
        internal static FileInfo BildAusPDFExtrahieren(vdDocument doc, string eingangsdateipfadPDF)
        {
            string ordnerpfad = Gl.AktuellesBauteil.Ordnerpfad();

            string dateinameOhnePfadundEndung = Path.GetFileNameWithoutExtension(eingangsdateipfadPDF);
            string ausgangsdateipfad = SystempfadMgr.JoinToFilepath(ordnerpfad.AsSpan(),
                                                                    dateinameOhnePfadundEndung.AsSpan(),
                                                                    ".jpeg".AsSpan()
                                                                    );
            try
            {
                using (var pdfdocument = PdfDocument.Load(eingangsdateipfadPDF))
                {
                    foreach (var page in pdfdocument.Pages)
                    {
                        foreach (var element in page.Content.Elements.All())
                        {
                            if (element.ElementType == GemBox.Pdf.Content.PdfContentElementType.Image)
                            {
                                var saveOp = new ImageSaveOptions(ImageSaveFormat.Jpeg)
                                {
                                    PageCount = 1
                                };

                                var img = (GemBox.Pdf.Content.PdfImageContent)element;
                                // An existing JPEG of that name is deleted first. Before that, the
                                // first document image entry pointing at it is removed, so the
                                // image list does not refer to a file being replaced.
                                if(File.Exists(ausgangsdateipfad))
                                {
                                    for (int i = 0; i < doc.Images.Count; i++)
                                    {
                                        if (doc.Images[i].FileName == ausgangsdateipfad)
                                        {
                                            doc.Images.RemoveAt(i);
                                            break;
                                        }
                                    }

                                    File.Delete(ausgangsdateipfad);
                                }

                                // PageCount 1 saves a single frame; the loop returns right after,
                                // so later images are ignored.
                                img.Save(ausgangsdateipfad, saveOp);     //Entsprechende Dateien werden erzeugt !!!

                                return new FileInfo(ausgangsdateipfad);
                            }
                        }
                    }
                }
            }
            catch (Exception ex0)
            {
                Melmeren.MsgBox.Stop(ex0.Message, "PDF Import");
            }
            return null;
        }

        /// <summary>
        /// Swaps img with the first entity in the layout list that is not an image. Example:
        /// [imageA, line, circle, img] becomes [imageA, img, circle, line]. If every entity is an
        /// image, nothing changes.
        /// </summary>
        internal static void ImgZuletztZeichnen(vdDocument doc, vdFigure img)
        {
            foreach (vdFigure item in doc.ActiveLayOut.Entities)
            {
                if (item is vdImage) continue;
                doc.ActiveLayOut.Entities.swap(item, img);
                return;     //erster NichtImage-Listeneintrag mit dem Image-Listeneintrag im letzten Listenplatz getauscht
            }
        }
        #endregion

        #region Insert
        /// <summary>
        /// Compares the document's blocks with the file's block names. At the first clash the user
        /// is asked once; No returns without deleting anything. Yes deletes every clashing block,
        /// passing the running clash count. The dialog title shows the file's total block count,
        /// not the number of clashes.
        /// </summary>
        internal static void BlocknamenkonfliktBehandeln(vdDocument doc, List<string> dxfBlockNames)
        {
            int cnt = 0;
            foreach (vdBlock item in doc.Blocks)
            {
                if (dxfBlockNames.Contains(item.Name))
                {
                    ++cnt;
                    if (cnt == 1)
                    {
                        if (MessageBox.Show(Melmeren.BamSprache.Uebersetzung(1654, "Namen einiger Block-Objekte in der DXF-Datei existieren bereits in diesem Zeichnungsdokument. " +
                                                                                 "Bei identischen Namen werden die bereit vorhandenen Blöcke standardmäßig nicht ersetzt." +
                                                                                 "Wollen Sie die Ersetzung durchfuhren?"),
                            "DXF Import: " + dxfBlockNames.Count.ToString() + " Blocks", MessageBoxButtons.YesNo) != DialogResult.Yes)
                        {
                            return;
                        }
                    }
                    doc.ForceDeleteBlock(item, cnt);
                }
            }
        }

        /// <summary>
        /// Scale factor from the file's units to drawing units. Metric drawings are in millimetres:
        /// inches use FactorInToMm, centimetres 10 and metres 1000. Imperial drawings divide
        /// millimetres, centimetres and metres by FactorInToMm. Every other unit, including
        /// Unitless, gives 1.
        /// </summary>
        internal static double UmrechnungsfaktorZuZeichnungseinheit(vdDocument.InsUnitsEnum insUnit, bool imperial)
        {
            double GlInsUnitToDXF = 1;             
            if (imperial)
            {
                if (insUnit == vdDocument.InsUnitsEnum.Millimeters)       GlInsUnitToDXF =    1 / Einheiten.FactorInToMm;
                else if (insUnit == vdDocument.InsUnitsEnum.Centimeters)  GlInsUnitToDXF =   10 / Einheiten.FactorInToMm;  
                else if (insUnit == vdDocument.InsUnitsEnum.Meters)       GlInsUnitToDXF = 1000 / Einheiten.FactorInToMm;  
            } 
            else
            {
                if (insUnit == vdDocument.InsUnitsEnum.Inches)            GlInsUnitToDXF =   Einheiten.FactorInToMm;          
                else if (insUnit == vdDocument.InsUnitsEnum.Centimeters)  GlInsUnitToDXF =   10;   
                else if (insUnit == vdDocument.InsUnitsEnum.Meters)       GlInsUnitToDXF = 1000;   
            }

            return GlInsUnitToDXF;
        }
        #endregion

        #region Otsg
        internal static bool ist_xmldoc_In_Layer(XmlDocument xmldoc)
        {
            // Compares the second character of the first attribute of /XML/Dir with the second
            // character of the current layer's two-character code. For example, "AB" against "CB"
            // compares 'B' with 'B' and gives true.
            var attrNaAnfang = xmldoc.SelectSingleNode("/XML/Dir").Attributes[0].Value.AsSpan(1, 1);
            return attrNaAnfang.SequenceEqual(LagenMgr.Lage2CharsEN_AusLayernameSpan().Slice(1, 1));
        }

        ///<summary>Darf nur in der aktuellen Lage gemacht werden</summary>
        internal static void XmldocIn_vdDoc_AlsBurnischeIinien(XmlNodeList nodeList)
        {
            // Builds one bar group per Sg node from its attributes. These give the first and last
            // bar edges, count, diameter, S, inclination, offset, a random-shape flag, a running
            // number and a band offset. Groups with a valid running number go to BarGroups and the
            // others to BarGroupsA.
            vdDocument doc = Gl.Doc();
            Microsoft.CodeAnalysis.Optional<MiviTro.Professional.Constants.VdConstLineWeight> stabstaerke = Gl.AktuellesBauteil.Stablinienstaerke();

            var lage = LagenMgr.Lage();
            vdLayer barsLayer = LayerMgr.Get(Bamlayerkenner.BarGroups, lage, null);
            vdLayer barsALayer = LayerMgr.Get(Bamlayerkenner.BarGroupsA, lage, null);

            // One four-point buffer serves every group; the per-group method clears it before
            // filling.
            using (gPoints aussenknotenpuffer = new gPoints(4))
            {
                // The offset is not reset per node, so a node without an Offset attribute uses the
                // offset of the last node that had one.
                gPoint offsetVector = new gPoint();

                foreach (XmlNode nodeSg in nodeList)
                {
                    if (nodeSg == null) continue;

                    float durchm = 0;
                    float bandoffset0 = float.NaN;
                    int stabanzahl = 0;
                    int lfdnr = 0;
                    double laenge = 0;
                    using (vdLine aussenrand_Anf = new vdLine())        // Konstruktion für Stabgruppe und 2D-Zeichnung auf Bildschirm 
                    {
                        using (vdLine aussenrand_End = new vdLine())
                        {
                            double winkel_Gr = 0;
                            bool manZufallsform = false;
                            gPoint bufferPoint = null;
                            // Unknown attribute names are skipped. An exception while parsing
                            // breaks out of the attribute loop and leaves the remaining attributes
                            // of that node unread.
                            foreach (XmlAttribute attr in nodeSg.Attributes)
                            {
                                try
                                {
                                    switch (attr.Name)
                                    {
                                        case "Bar1Anf":
                                            if (!VDrawExts.Parse_gPointString(attr.Value, out bufferPoint)) break;
                                            aussenrand_Anf.StartPoint = bufferPoint;
                                            break;

                                        case "Bar1End":
                                            if (!VDrawExts.Parse_gPointString(attr.Value, out bufferPoint)) break;
                                            aussenrand_Anf.EndPoint = bufferPoint;
                                            break;

                                        case "nBarAnf":
                                            if (!VDrawExts.Parse_gPointString(attr.Value, out bufferPoint)) break;
                                            aussenrand_End.StartPoint = bufferPoint;
                                            break;

                                        case "nBarEnd":
                                            if (!VDrawExts.Parse_gPointString(attr.Value, out bufferPoint)) break;
                                            aussenrand_End.EndPoint = bufferPoint;
                                            break;

                                        case "Anz":
                                            Int32.TryParse(attr.Value, out stabanzahl);
                                            break;

                                        case "D":  //somit Durchmesser immer versuchen mit großem "D"
                                            Melmeren.Zahlen_.TryParse<float>(attr.Value, out durchm);
                                            break;

                                        case "S":
                                            Melmeren.Zahlen_.TryParse<double>(attr.Value, out laenge);
                                            break;

                                        case "Inkl":
                                            Melmeren.Zahlen_.TryParse<double>(attr.Value, out winkel_Gr);
                                            break;

                                        case "Offset":
                                            if (!VDrawExts.Parse_gPointString(attr.Value, out bufferPoint)) break;
                                            // The previous offset point is disposed before being
                                            // replaced by the newly parsed one.
                                            offsetVector.Dispose();
                                            offsetVector = bufferPoint;
                                            break;

                                        case "ManZuf":
                                            int manZ;
                                            manZufallsform = int.TryParse(attr.Value, out manZ)
                                              && Melmeren.Zahlen_.IntToBool(manZ);
                                            break;

                                        case "E":
                                            lfdnr = Melmeren.Zahlen_.ParseGanzzahl<int>(attr.Value, 0);
                                            break;

                                        case "tOffs":
                                            // A missing or unparseable tOffs stays NaN, and no
                                            // tOffs XProperty is written for that group.
                                            bandoffset0 = Melmeren.Zahlen_.Parse<float>(attr.Value, float.NaN);
                                            break;

                                        default: continue;
                                    }
                                }
                                catch { break; }
                            }
                            // bufferPoint holds the result of the latest point parse in this node.
                            // The group is therefore built only after a point attribute was read
                            // and with a nonzero count and diameter.
                            if (bufferPoint != null && stabanzahl != 0 && durchm != 0)
                            {
                                XmldocIn_vdDoc_AlsBurnischeIinien_Einzeln(doc, LaufendeNr<int>.IsValid(lfdnr) ? barsLayer : barsALayer, stabstaerke
                                    , bandoffset0, new FlaechenbewDaten(durchm, laenge), stabanzahl, aussenrand_Anf, aussenrand_End
                                    , aussenknotenpuffer, lfdnr, offsetVector, winkel_Gr, manZufallsform);
                            }
                        }
                    }
                }
                // Disposes the last offset in use, shared across all nodes.
                offsetVector?.Dispose();
            }
        }

        ///<summary>Darf nur in der aktuellen Lage gemacht werden</summary>
        /// <param name="doc">Dokument, in dem die Burnischen Linien angezeigt werden sollen.</param>
        /// <param name="layer">Bestimmt sowohl die Farbe der Burnischen Linien, als die Gruppe, in der die Stabgruppe liegen soll.</param>
        /// <param name="stabstaerke">für den Druck</param>
        /// <param name="bandoffset0">bei wiederholtem Einlesen einer vormaligen BCD-Datei</param>
        /// <param name="aussenknotenpuffer">Puffer in der Größe von 4 Punkten</param>
        internal static void XmldocIn_vdDoc_AlsBurnischeIinien_Einzeln(vdDocument doc, vdLayer layer, Microsoft.CodeAnalysis.Optional<MiviTro.Professional.Constants.VdConstLineWeight> stabstaerke,
                                                                       float bandoffset0, FlaechenbewDaten bew, int stabanzahl, vdLine aussenrandAnfang, vdLine aussenrandEnde,
                                                                       gPoints aussenknotenpuffer, int lfdnr, gPoint offset, double inklination, bool manZuf)
        {
            // Errors are reported per group, so one bad group does not stop the others in the
            // caller's loop.
            try
            {
                // The inclination is in degrees and rotates about the Z axis, with the offset
                // passed by reference to the matrix builder.
                double dreh = inklination;   //Grad
                Raumachse lageIndex = Raumachse.Z;

                #region Drehung auf liegende rechte Lage

                bool IstNormiert = true;
                Punkt3D offset3D = offset.ToPunkt3D();
                Matrix4x4 drehmatrix = Matrix4x4.DrehmatrixUm(lageIndex, dreh, IstNormiert, ref offset3D);
                MiviTro.Geometry.Matrix matrixlageZuPl3D = ObnoRioExts.ToMatrix(ref drehmatrix);
                #endregion

                // The buffer is refilled in a fixed order: first bar start, first bar end, last
                // bar start, last bar end.
                aussenknotenpuffer.RemoveAll();
                aussenknotenpuffer.Add(aussenrandAnfang.StartPoint);
                aussenknotenpuffer.Add(aussenrandAnfang.EndPoint);
                aussenknotenpuffer.Add(aussenrandEnde.StartPoint);
                aussenknotenpuffer.Add(aussenrandEnde.EndPoint);

                Stabgruppe stabgr = Stabgruppe.Create(doc, aussenknotenpuffer, layer, stabstaerke, bew.Dmsr, bew.Abstand, stabanzahl, manZuf, lfdnr, matrixlageZuPl3D);

                // NaN means the source gave no band offset, so the XProperty is written only for a
                // parsed value.
                if (!float.IsNaN(bandoffset0))
                {
                    SharedVDraw.XProperties.SetXPropFLT(stabgr, "tOffs", bandoffset0);
                }
                // The tooltip is set after the optional tOffs property, so it is built from the
                // group's final state.
                StabgruppeMgr.SetToolTip(stabgr);
            }
            catch (Exception e)
            {
                Melmeren.MsgBox.InformError(e, "Stabgruppen");
            }
        }


        #endregion
        #endregion
        #endregion
    }
}
