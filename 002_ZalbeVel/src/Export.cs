/*
 * Writes parts of the current drawing and the current structural member's files to external
 * formats. Selected polylines, circles and lines go to a POLY XML file, selected bar groups to a
 * BGRP XML file, and the visible layout to DXF; the member folder or its machine files are packed
 * into ZIP archives. Most entry points read input from the current document through Gl, ask for a
 * target through a dialog, write the output, then report through message boxes.
 * ZieldateipfadImBauteil and its helpers build target file names from the member name, the phase
 * and the layer. ZieldateipfadImBauteil_ExportiereStäbe appends one layer's bar placements to a
 * PXML order element and shares a caller-owned number buffer across calls.
 */
using System;
using System.Drawing.Drawing2D;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using Melmeren;
using OneOf;
using SharedVDraw;
using MiviTro.Geometry;
using MiviTro.Professional.ConstantCollection;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using MiviTro.Serialize;

namespace ZalbeVel;

internal partial class Export {

    /// <summary>
    /// When user is true, the passed entities are ignored and replaced by the document's current
    /// selection, which this method then disposes. When false, the caller supplies the entities and
    /// the filename, and a null filename means nothing is saved.
    /// </summary>
    internal static void PolyLinien(vdEntities entities = null, bool user = true, string filename = null) {
        var doc = Gl.Doc();
        var benutzerauswahl=false;
        if (user) {
            entities = doc.EntitysSelection();
            benutzerauswahl=true;
        }
        // A null selection ends the export, and an empty collection also writes nothing.
        if (entities == null) return;
        if (entities.Count > 0) {
            short i;
            var XmlDoc = new XmlDocument();
            XmlElement XmlRoot;

            // DocumentElement is still null here, and InsertBefore with a null reference node
            // appends, so the declaration becomes the first child, ahead of the root added next.
            var Xdeclaration = XmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            XmlElement rootNode = XmlDoc.DocumentElement;
            XmlDoc.InsertBefore(Xdeclaration, rootNode as XmlNode);

            XmlRoot = XmlDoc.CreateElement("", "BAMPOLY", string.Empty);
            XmlDoc.AppendChild(XmlRoot as XmlNode);

            // Three Info elements come before the geometry: software, project and structural
            // member. Each has the same ID/Name/Nr/Comment attribute set.
            var XInfo = XmlDoc.CreateElement("", "Info", string.Empty);
            XmlRoot.AppendChild(XInfo as XmlNode);
            XmlDoc.CreateAppendAttribute(XInfo, "ID", "Software");
            XmlDoc.CreateAppendAttribute(XInfo, "Name", "ZalbeVel");
            XmlDoc.CreateAppendAttribute(XInfo, "Nr", "2");
            XmlDoc.CreateAppendAttribute(XInfo, "Comment", "Version " + Build.Info.Hauptnebenversion);

            XInfo = XmlDoc.CreateElement("", "Info", string.Empty);
            XmlRoot.AppendChild(XInfo as XmlNode);
            XmlDoc.CreateAppendAttribute(XInfo, "ID", "Project");
            XmlDoc.CreateAppendAttribute(XInfo, "Name", Gl.AktuellesProjekt.Vollname);
            XmlDoc.CreateAppendAttribute(XInfo, "Nr", Gl.AktuellesProjekt.Bez);
            XmlDoc.CreateAppendAttribute(XInfo, "Comment", "");

            XInfo = XmlDoc.CreateElement("", "Info", string.Empty);
            XmlRoot.AppendChild(XInfo as XmlNode);
            XmlDoc.CreateAppendAttribute(XInfo, "ID", "StructuralMember");
            XmlDoc.CreateAppendAttribute(XInfo, "Name", Gl.AktuellesBauteil.Vollname);
            XmlDoc.CreateAppendAttribute(XInfo, "Nr", Gl.AktuellesBauteil.Bez);
            XmlDoc.CreateAppendAttribute(XInfo, "Comment", $"Phase {LayerMgr.Bamtecphasename()}");

	        // One two-point buffer is reused for every vdLine. It is cleared and refilled per
	        // line, and its points become attribute strings before the next entity overwrites
	        // them.
	        var verts=new Vertexes(2);
            foreach (vdFigure f in entities) {
                vdCircle c = null;
                vdPolyline p;
                vdLine l;
                Vertexes Vertices = null;
                string type = "Poly", bagenschliessung;
                // Polylines supply their own vertex list and closed flag. Circles are written by
                // center and radius with Closed left empty. Lines become an open two-point list,
                // and any other figure type is skipped.
                if ((p = f as vdPolyline) != null) {
                    bagenschliessung = p.HatGeschlosseneEndenflag() ? "1" : "0";
                    Vertices = p.VertexList;
                }else if ((c=f as vdCircle)!=null) {
                        type = "Cir";
                        bagenschliessung = null; 
                    } else if((l=f as vdLine)!=null) {
                    verts.RemoveAll();
                    verts.Add(l.StartPoint);
					verts.Add(l.EndPoint);
					Vertices=verts;
                    bagenschliessung = "0";
                } else continue;
                
                XInfo = XmlDoc.CreateElement("", "Geom", string.Empty);
                // Typ is written as Poly for every entity, so only IsArc tells circles (1) from
                // polylines and lines (0).
                XmlDoc.CreateAppendAttribute(XInfo, "Typ", "Poly");
                XmlDoc.CreateAppendAttribute(XInfo, "Closed", bagenschliessung ?? "");
                XmlDoc.CreateAppendAttribute(XInfo, "IsArc", type=="Cir" ? "1" : "0");
                XmlDoc.CreateAppendAttribute(XInfo, "PolyArc", "");
                if (type == "Cir") {
                    XmlElement XPts = XmlDoc.CreateElement("", "Pts", string.Empty);
                    XmlDoc.CreateAppendAttribute(XPts, "center", c.Center.ToString());
                    XmlDoc.CreateAppendAttribute(XPts, "radius", (c.Radius).ToString());
                    XInfo.AppendChild(XPts as XmlNode);
                } else {
                    XmlElement XPts = XmlDoc.CreateElement("", "Pts", string.Empty);
                    // Point attributes are numbered from 1. For example, a line yields n1 = start
                    // point and n2 = end point, each in gPoint's ToString form.
                    i = 1;
                    foreach (gPoint v in Vertices) {
                        XmlDoc.CreateAppendAttribute(XPts, "n" + i.ToString(), v.ToString());
                        i++;
                    }

                    XInfo.AppendChild(XPts as XmlNode);
                }
                XmlRoot.AppendChild(XInfo as XmlNode);
            }
            // Only an interactive export asks for the target; a non-interactive call keeps the
            // filename it was given.
            if (user)
                filename =
                WinExplorer.BenutzerDateispeicherpfadauswahl("POLY (*.poly)|*.poly",
                   Melmeren.BamSprache.Uebersetzung(1647, "Ziel auswählen"), "");
            if (filename != null)
            {
                if (!user && File.Exists(filename)) {
                    // auch wichtig bei Aufruf ausserhalb von InsertPolyline, beim Speichern eines schon vorhandenen Polylinienfiles
                    // wird das alte zuerst gelöscht
                    File.Delete(filename);
                }
                XmlDoc.Save(filename);
            }

	        verts.Dispose();
            // The entities are disposed only when they came from the selection taken here, never
            // when the caller passed them in.
            if (benutzerauswahl) 
                entities.Dispose();
        }
    }

    /// <summary>
    /// Lets the user pick objects, then writes one Sg element per selected bar group to a BGRP XML
    /// file. The pick is read back from the selection set that the select command leaves under
    /// VDRAW_PREVIOUS_SELSET, and the using block disposes it.
    /// </summary>
    internal static void Stabgruppen() {
        var doc = Gl.Doc();
        doc.Prompt(Melmeren.BamSprache.Uebersetzung(261, "Wählen Sie die Stabgruppen:"));
        doc.CommandAction.CmdSelect("USER");
        doc.Prompt(null);
        using (var selset = doc.Selections.FindName("VDRAW_PREVIOUS_SELSET")) {
            var title = Melmeren.BamSprache.Uebersetzung(1594, "Stabgruppen exportieren");
            if (selset.IsNullOrEmpty()) {
                MsgBox.Stop(SprachenMgr.KeinObjektAusgewaehlt(), title);
                return;
            }
            
            // The export stops only if the pick contains no bar group at all. Mixed picks go on,
            // and non-group items are skipped in the loop below.
            if (!selset.AnyIs<RebarGroup.Stabgruppe>()) {
                MsgBox.Stop(SprachenMgr.DasWarKeineStabgruppe_, title);
                return;
            }
            XmlDocument xmlDoc = Melmeren.XmlExts.CreateDocument("XML", out XmlElement xmlRoot);
            var id1 = xmlDoc.CreateElement("", "Dir", string.Empty);
            xmlRoot.AppendChild(id1);
            // A single Dir element, placed before the groups, records the layer position derived
            // from the current layer name.
            xmlDoc.CreateAppendAttribute(id1, "Lage", LagenMgr.Lage2CharsEN_AusLayername());
            foreach (var item in selset) {
                if (item is RebarGroup.Stabgruppe sg) {
                    XmlNode sn1 = xmlDoc.CreateElement("", "Sg", string.Empty);
                    xmlRoot.AppendChild(sn1);
                    // Each group is described by its first and last bars' end points, the count
                    // from property pc (read with 0 as default), diameter, spacing from
                    // Stababstand(150), and the XY-plane rotation and offset of its coordinate
                    // system. Further values follow, and decimals use the EN string form.
                    var l1 = sg.FirstBar();
                    var l2 = sg.LastBar();
                    xmlDoc.CreateAppendAttribute(sn1, "Bar1Anf", l1.StartPoint.ToString());
                    xmlDoc.CreateAppendAttribute(sn1, "Bar1End", l1.EndPoint.ToString());
                    xmlDoc.CreateAppendAttribute(sn1, "nBarAnf", l2.StartPoint.ToString());
                    xmlDoc.CreateAppendAttribute(sn1, "nBarEnd", l2.EndPoint.ToString());
                    xmlDoc.CreateAppendAttribute(sn1, "Anz", sg.GetXPropInt("pc",0).ToString());
                    xmlDoc.CreateAppendAttribute(sn1, "D", sg.Dmsr().ToStringEN());
                    xmlDoc.CreateAppendAttribute(sn1, "S", sg.Stababstand(150).ToStringEN());
                    xmlDoc.CreateAppendAttribute(sn1, "Inkl", sg.ECSMatrix.DrehwinkelRadXYEbene().ToStringEN());
                    xmlDoc.CreateAppendAttribute(sn1, "Offset", sg.ECSMatrix.Offset.ToString());
                    xmlDoc.CreateAppendAttribute(sn1, "ManZuf", sg.Manzuf().ToBinaryNumStr());
                    xmlDoc.CreateAppendAttribute(sn1, "E", sg.ElemLfdNr().ToString());
                    xmlDoc.CreateAppendAttribute(sn1, "tOffs", StabgruppeMgr.Bandoffset0(sg).ToStringEN());
                }
            }
            var fp = WinExplorer.BenutzerDateispeicherpfadauswahl("BGRP (*.bgrp)|*.bgrp",
                Melmeren.BamSprache.Uebersetzung(1647, "Ziel auswählen"), "");
            // A cancelled dialog returns a null path, and nothing is written.
            if (fp != null) xmlDoc.Save(fp);
        }
    }

    /// <summary>
    /// Returns the first running number (default 1) and whether bar positions are preferred. When
    /// eingebenLassenErstFragen is false, the user is prompted directly; otherwise only Yes leads
    /// to the prompt, and No or Cancel keep the defaults. An entry of 0 turns on bar positions and
    /// keeps the start at 1. For example, entering 5 gives (5, false) if LaufendeNr accepts 5, and
    /// an invalid entry keeps 1.
    /// </summary>
    private static (int, bool) StartLfdNrNBB(vdDocument doc, bool eingebenLassenErstFragen = true) {
        int startLfdNr = 1;
        bool stabpositionenBevorzugen = false;
        if (!eingebenLassenErstFragen
            || Melmeren.MsgBox.Ask(Melmeren.BamSprache.Uebersetzung(1837, "Erste laufende Nummer eingeben lassen."), SprachenMgr.Zusatzbewehrung() + " ➞ PXML", (byte)4,
                System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxDefaultButton.Button2,
                System.Windows.Forms.MessageBoxIcon.Question, null) == System.Windows.Forms.DialogResult.Yes) {
            var nr = Melmeren.BamSprache.Uebersetzung(796, "Nr.");
            Gl.print(Melmeren.BamSprache.Uebersetzung(1840, "Stabposition") + ": " + nr + " = 0");
            var eingabe = doc.GetBenutzerGanzzahl(nr + " > 0", null, -1);
            stabpositionenBevorzugen = eingabe == 0;
            if (LaufendeNr<int>.IsValid(eingabe)) startLfdNr = eingabe;
        }
        return (startLfdNr, stabpositionenBevorzugen);
    }

    /// <summary>
    /// Splits a PXML file the user picks into single files, written into the folder that holds it.
    /// Returns true on cancel and after a reported read error; otherwise returns true only if
    /// writing reported no error.
    /// </summary>
    internal static bool BauteilPXML_EinzeldateienSchreibe(vdDocument b) {
            using var dialog = new
                System.Windows.Forms.OpenFileDialog {
                    AddExtension = true,
                    Filter = "PXML (*.pxml)|*.pxml",
                    Title = Melmeren.BamSprache.Uebersetzung(1650, "Quelle auswählen"),
                };
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK || dialog.FileName.IsNullOrEmpty()) {
                return true;
            }

            var aufgabenbericht1 = Melmeren.BamPXML.Dateilesen(dialog.FileName, out var pxmllist, out var bauteildaten);

            if (aufgabenbericht1.IsFehler()) {
                Melmeren.MsgBox.GgfMelden(aufgabenbericht1);
                return true;
            }
            var dir = Directory.GetParent(dialog.FileName).FullName;

            aufgabenbericht1 = Melmeren.BamPXML.EinzeldateienSchreibe(pxmllist, bauteildaten, dir);
            Melmeren.MsgBox.GgfMelden(aufgabenbericht1, SprachenMgr.VorgangErfolgreichAbgeschlossen);
            return !aufgabenbericht1.IsFehler();
        }

    /// <summary>
    /// Writes the visible, unfrozen entities of the active layout to a .dxf in the member folder
    /// for the current layer. Returns true on every path, including a locked target and a failed
    /// write, both of which are reported by message box.
    /// </summary>
    internal static bool DXF(vdDocument doc) {
            vdSelection sel = new vdSelection();

            string destination0 = ZieldateipfadImBauteil(".dxf", LagenMgr.Lage(), true);
            // An existing target locked by another program stops the export before anything in the
            // document changes.
            if (File.Exists(destination0) && Melmeren.SystempfadMgr.IsGesperrtFuer(new FileInfo(destination0), FileAccess.Write, FileShare.None)) {
                Melmeren.MsgBox.Stop(Melmeren.BamSprache.Uebersetzung(249, "Datei " + "(" + destination0 + ")" + " ist mit einem anderen Programm geöffnet! Schliessen Sie die Datei!",
                        true, [new Melmeren.Zeichenfolge("(" + destination0 + ")")]), Melmeren.BamSprache.Fehler_ + " DXF");
                return true;
            }

            Gl.print("{0} ...", destination0);

            // Layers stay unlocked until ReLockTemp at the end. The document is saved under
            // CADFile.vdcl before the loop below flags entities as deleted.
            LayerMgr.UnLockTemp(doc);
            Sicherungsmgr.Dateispeichernunter((string?)null, "CADFile.vdcl");

            foreach (vdFigure item in doc.ActiveLayOut.Entities) {
                // Entities without a layer are flagged deleted, both at the top level and inside
                // every insert's block.
                if (item.Layer == null) item.Deleted = true;
                else if (!item.Deleted && !item.Layer.Frozen && item.Layer.On) {
                    bool status = true;
                    if (item is vdInsert ins) {
                        vdFigure vdf;
                        foreach (vdFigure item1 in ins.Block.Entities) {
                            if (item1.Layer == null) item1.Deleted = true;
                        }
                        // Inserts of the MELMEREN_Stamp block, and inserts whose Ty property is
                        // BAMEL, are exploded. Only their parts on layers that are on and not
                        // frozen are written, in place of the insert; other inserts are written
                        // whole.
                        if (ins.Block.Name == "MELMEREN_Stamp") {
                            foreach (vdFigure vdFig in ins.Explode()) {
                                if (vdFig.Layer.On && !vdFig.Layer.Frozen) {
                                    sel.Add(vdFig);
                                }
                            }
                            status = false;
                        } else if ((vdf = ins).GetXPropStr("Ty", "") == "BAMEL") {
                            foreach (vdFigure vdFig in vdf.Explode()) {
                                if (vdFig.Layer.On && !vdFig.Layer.Frozen) {
                                    sel.Add(vdFig);
                                }
                            }
                            status = false;
                        }
                    }
                    if (status) sel.Add(item);
                }
            }
            // The collected selection is written as a block with its base point at the origin, and
            // the result decides which message follows.
            if (doc.CommandAction.CmdWriteBlock(sel, new gPoint(0, 0), destination0)) {
                MsgBox.Inform(string.Format(SprachenMgr.Uebersetze("Die Datei\n{0}\nwurde erstellt!"), destination0), SprachenMgr.Uebersetze("DXF Export"));
            }
            else {
                MsgBox.InformError(string.Format(SprachenMgr.Uebersetze("Fehler: die Datei \n{0}\nwurde nicht erstellt!"), destination0));
            }
            LayerMgr.ReLockTemp();
            return true;
        }

    /// <summary>
    /// Packs the current member's folder and the project file of its parent folder into a ZIP the
    /// user names. Returns true after a reported precondition failure and after success, and false
    /// when the user cancels the dialog or packing throws.
    /// </summary>
    public static bool BauteilordnerUndProjektdateiInZIP() {
        string dialogTitle = $"{Melmeren.BamSprache.Uebersetzung(1168, "Bauteildateien einpacken")} (+ {Melmeren.BamSprache.Uebersetzung(1402, "Projektdatei")}) → .zip";
        var dialogTitle1 = SprachenMgr.Bauteil(false);

        var filepathBaurteildateiExtAsXML = BaumansichtMgr.BauteilknotenDateipfadXML(out var knoten_);
        if (knoten_==null || filepathBaurteildateiExtAsXML==null) {
            Meldungsbox.BaumansichtsknotenUngleich(dialogTitle1, dialogTitle);
            return true;
        }

        if (!File.Exists(filepathBaurteildateiExtAsXML)) {
            Melmeren.MsgBox.InformError(Melmeren.BamSprache.Uebersetzung(897, "Datei nicht gefunden."), Melmeren.BamSprache.Uebersetzung(1403, "Bauteildatei"));
            return true;
        }

        // The member folder must sit directly inside a valid project folder, whose Project.prj is
        // then loaded.
        var bauteilDir=Directory.GetParent(filepathBaurteildateiExtAsXML);
        var projDir=bauteilDir.Parent;
        if(!Project.IsGueltigerProjektordner(projDir.FullName, false)) {
            Melmeren.MsgBox.InformError(Melmeren.BamSprache.Uebersetzung(897, "Datei nicht gefunden."), Melmeren.BamSprache.Uebersetzung(1402, "Projektdatei"));
            return true;
        }

        // The busy window is hidden on every path out of the try: on cancel, after success, and
        // after a caught exception.
        Gl.Besetztstatusfenster.Anzeigen();
        var returnValue = false;

        try {
            var projdatei = new Project(new Melmeren.Zeichenfolge(Path.Combine(projDir.FullName, "Project.prj")), false);

            // The suggested archive name is the project folder name, " + ", and the member folder
            // name.
            var outfilepath = WinExplorer.BenutzerDateispeicherpfadauswahl("ZIP (*.zip)|*.zip"
                , Melmeren.BamSprache.Uebersetzung(1647, "Ziel auswählen"),
                projdatei.Ordnername + " + " + bauteilDir.Name);
            if (outfilepath == null) {
                Gl.Besetztstatusfenster.Verbergen();
                return false;
            }

            // FileMode.Create overwrites an existing archive. The stream stays open across both
            // packing steps until this using ends.
            using (var stream = new FileStream(outfilepath, FileMode.Create)) {
                OrdnerUndProjektdateiInZIP(stream, bauteilDir.FullName, projdatei.DateipfadXML());
            }

            Melmeren.MsgBox.DateivorgangErfolgreichAbgeschlossen(outfilepath, dialogTitle);
            returnValue = true;

        } catch (Exception ex) {
            Melmeren.MsgBox.InformError(ex, dialogTitle.ToZeichenfolge());
        }
        Gl.Besetztstatusfenster.Verbergen();
        return returnValue;
    }

    /// <summary>
    /// Packs the folder <paramref name="ordnerpfad"/> into <paramref name="stream"/> and, if given, the project file.
    /// </summary>
    internal static void OrdnerUndProjektdateiInZIP(Stream stream, string ordnerpfad, string projektdateipfad) {
        // CreateFromDirectory leaves the stream open, so the ZipArchive below can reopen
        // the same stream in update mode and append the project file. Update mode needs a
        // readable, seekable stream (a FileStream opened with FileMode.Create, a MemoryStream).
        // With includeBaseDirectory true, the folder's files sit under the folder's name, and
        // the project file lands at the archive root.
        ZipFile.CreateFromDirectory(ordnerpfad, stream, CompressionLevel.Optimal, true);
        // A null project path packs the folder alone.
        if (projektdateipfad == null) return;
        using (var archive = new ZipArchive(stream, ZipArchiveMode.Update)) {
            archive.CreateEntryFromFile(projektdateipfad, Path.GetFileName(projektdateipfad));
        }
    }

    /// <summary>
    /// Collects the machine files of every single reinforcement layer of the current member into
    /// one ZIP, stored under file names only. If TEC output is enabled, the user picks PXML (Yes)
    /// or TEC (No); otherwise PXML is used, and Cancel aborts. Returns true on every path that does
    /// not throw.
    /// </summary>
    public static bool MaschinendateienInZIP(vdDocument b) {

        string dialogTitle = Melmeren.BamSprache.Uebersetzung(1480, "Maschinendateien");

        var dr = Melmeren.BamGlo.Einstell.SchreibTEC ?
            Melmeren.MsgBox.Ask("PXML ?", dialogTitle, System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button1)
            : System.Windows.Forms.DialogResult.Yes;
        
        if (dr == System.Windows.Forms.DialogResult.Cancel) return true;

        var ext = dr == System.Windows.Forms.DialogResult.Yes ? "*.pxml" : "*.tec";
        // Substring(2) strips the "*." prefix, so "*.pxml" gives "pxml". That names a subfolder of
        // each layer folder and is appended to the ZIP name.
        var endeMaschinendatei=ext.Substring(2);
        var destination0 = ZieldateipfadFuerBauteilMaschinendatei(".zip", true, " " + endeMaschinendatei);

        var filec = 0;
        var einbaulagen = LagenMgr.EinzelBewehrungslagenDE;
        // The layer list lives in a stack buffer with one slot per layer, enough for one entry
        // each, and is disposed in finally.
        var einbaulagefolge=ValueCollections.ValueList<LaufendeNr<byte>>.FromBuffer(stackalloc LaufendeNr<byte>[einbaulagen.Length]);
        try {

            var bauteil = Gl.AktuellesBauteil;
            
            using (var stream = new FileStream(destination0, FileMode.Create)) {
                using var archive = new ZipArchive(stream, ZipArchiveMode.Update);
                foreach (var lage in einbaulagen) {

                    var path=bauteil.Lagenordnerpfad(lage);
                    
                    // Files are gathered from the extension subfolder of each layer folder and
                    // then from the layer folder itself.
                    var list = Melmeren.BamProduktion.Maschinendateien(Path.Combine(path, endeMaschinendatei), ext, false, SearchOption.TopDirectoryOnly, true);
                    
                    foreach (var item in Melmeren.SystempfadMgr.EnumerateFilesChSV(path,ext)) {
                        list.Add(item);
                    }
                    
                    filec += list.Count;

                    foreach (var item in list) {
                        archive.CreateEntryFromFile(item, Path.GetFileName(item));
                    }

                    // Only layers that contributed files are listed, by absolute installation
                    // position, in the success message.
                    if (list.Count>0)
                        einbaulagefolge.Add(bauteil.Einbaulage(lage).Absolut());
                }
            }

            var name = "ZIP Export: " + dialogTitle;
            // When no file is found, the empty archive is deleted and a warning is shown instead
            // of the success message.
            if (filec == 0) {
                if (File.Exists(destination0)) File.Delete(destination0);
                Melmeren.MsgBox.DateiNichtGefunden(ext, name, System.Windows.Forms.MessageBoxIcon.Warning);
            } else {
                Meldungsbox.ErfolgreicheVorgangsobjekteInformieren(name, SprachenMgr.Bewehrungslagen,
                    einbaulagefolge.AsSpan().AsSpanT<byte>(), (Melmeren.MsgBox.DateivorgangErfolgreichAbgeschlossenSatz(destination0, Melmeren.Environment_.NewLine2), ""));
            }

            return true;
        } finally {
            einbaulagefolge.Dispose();
        }
    }

    /// <summary>
    /// For phases that belong to a subordinate tree node, the selected node's text without "(Ph1)"
    /// is used; otherwise the member's notation for the layer's installation position.
    /// </summary>
    internal static string Ausgabeortsbezeichnung(Bamlayerkenner phase, LageDE lage)
        => LayerMgr.IsFuerBauteilUntergeordnetKnoten(phase) ? Gl.MdiParent.Navigationsbaum.SelectedNode.Text.Replace("(Ph1)", "")
            : Gl.AktuellesBauteil.EinbaulageNotation(lage, true);

    /// <summary>
    /// Builds an export's target path: the member's full name with invalid characters replaced by
    /// '-', then "_", the plan kind, a location part, a node-type part and the extension. For
    /// example, member M, phase string P, location L, no node-type part and ".dxf" give M_P_L.dxf
    /// inside the target folder.
    /// </summary>
    internal static string ZieldateipfadImBauteil(string dateiendung, OneOf<LageDE, EnumflagAll> _lage,
        bool erstelleZielordnerFallsNichtVorhanden = true,
        AbgeleiteterPlan plan = AbgeleiteterPlan.Nicht,string zielordnerpfad=null) {

        LageDE lage;
        // When _lage holds the all-flag instead of a layer, lage falls back to default, and
        // BamLage.IsEinzellage decides whether that counts as a single layer.
        if (!_lage.TryPickT0(out lage, out var _)) lage = default;
        var einbaulageDE = BamLage.IsEinzellage(lage);

        BamBauplantyp typ;

        Bamlayerkenner phase = (Bamlayerkenner)LayerMgr.Bamtecphasename();
        // Quantity mode means the production phase with quantity tables in focus or a
        // quantity-table plan requested. It drops the location part and names the plan
        // MassTable_All.
        var mengentFfokusImMassenAbrechnungsNeueHöhenverlegung = phase == Bamlayerkenner.Production && (Gl.MassentabellenImFokusCAD || plan == AbgeleiteterPlan.Mengentabelle);

        var auslassungKnotentyp =string.Empty;
        // A folder given by the caller skips the folder lookup and leaves the node-type part
        // empty.
        if (zielordnerpfad == null) zielordnerpfad = ZieldateipfadImBauteil_Zielordnerpfad(lage, erstelleZielordnerFallsNichtVorhanden, mengentFfokusImMassenAbrechnungsNeueHöhenverlegung, out auslassungKnotentyp);

        // For a single layer, no derived plan, a plan-compilation phase and a user plan number,
        // the file is named by that plan number instead.
        if (einbaulageDE 
            && plan==AbgeleiteterPlan.Nicht 
            && LayerMgr.IsFuerBauplanzusammenstellung(phase, out typ) 
            && Gl.AktuellesBauteil.BenutzerPlannummerVorhanden((int)lage, typ, out var plannummerdesBenutzer)) {

            return BauplansZieldateipfadImBauteil(typ, dateiendung, lage, zielordnerpfad);

        }

        string insert;
        // The node-type part is only added for single layers.
        if (!einbaulageDE || string.IsNullOrEmpty(auslassungKnotentyp)) insert = string.Empty;
        else insert = "_" + auslassungKnotentyp;
        var auslassungStattLageBezeichnung = (mengentFfokusImMassenAbrechnungsNeueHöhenverlegung || !einbaulageDE) ? string.Empty : ("_" + Ausgabeortsbezeichnung(phase, lage));

        string plangattungsbezeichnung = mengentFfokusImMassenAbrechnungsNeueHöhenverlegung ? "MassTable_All"
            : plan == AbgeleiteterPlan.Wandmattenvormontageplan ? "WallPre-assembly" : (string)phase;

        var destination0 = Path.Combine(zielordnerpfad,
            String_.Concat_Max100kChars(SystempfadMgr.UngueltigeZeichen.ImOrtsnameErsetzen(Gl.AktuellesBauteil.Vollname, '-'), "_", plangattungsbezeichnung,
                auslassungStattLageBezeichnung, insert, dateiendung));
        return destination0;
    }

    /// <summary>
    /// Joins the folder, the plan number with invalid characters replaced by '-', and the
    /// extension.
    /// </summary>
    internal static string BauplansZieldateipfadImBauteil(BamBauplantyp typ, string dateiendung, LageDE lage, string zielordnerpfad)
        => SystempfadMgr.JoinToFilepath(zielordnerpfad, SystempfadMgr.UngueltigeZeichen.ImOrtsnameErsetzen(Gl.AktuellesBauteil.Plannr(lage, typ), '-'), dateiendung);

    /// <summary>
    /// Asks whether to pick bar groups by hand; setzeStartLfdNr returns the answer to the option of
    /// entering the first running number. Cancel returns null and leaves alleLagestrabgruppe empty.
    /// Otherwise alleLagestrabgruppe holds every bar group on the layer's BarGroupsA layer, and No
    /// returns that same set.
    /// </summary>
    internal static vdSelection Stabgruppenauswahl(vdDocument doc, LageDE lage,
        string thema,out bool setzeStartLfdNr,out vdSelection alleLagestrabgruppe) {
        alleLagestrabgruppe = new vdSelection();
        var m=Meldungsbox.Ask(Melmeren.BamSprache.Uebersetzung(261, "Wählen Sie die Stabgruppen") + "?", thema, Melmeren.BamSprache.Uebersetzung(1837, "Erste laufende Nummer eingeben lassen."),
            out setzeStartLfdNr, 
            System.Windows.Forms.DialogResult.Yes, System.Windows.Forms.DialogResult.No, System.Windows.Forms.DialogResult.Cancel,
            TernaryNumSys.Plus);
        
        if (m == System.Windows.Forms.DialogResult.Cancel) return null;
        
        var lagekomponentenLayerEinesMelmerenLieferant = LayerMgr.Get(Bamlayerkenner.BarGroupsA, lage, doc);
        Melmeren.Zeichenfolge filterLayerName = lagekomponentenLayerEinesMelmerenLieferant.Name.ToZeichenfolge();
        vdSelection sel = alleLagestrabgruppe = doc.GetObjects(filterLayerName, "Stabgruppe");
        if (m == System.Windows.Forms.DialogResult.Yes) {
            sel = StabgruppeMgr.Benutzerauswahlen();
            if (sel != null)
                sel.RemoveItems(e => e is not RebarGroup.Stabgruppe s || LaufendeNr<int>.IsValid(s.GetXPropInt("E", 0)));
        }

        return sel;
    }

    /// <summary>
    /// Appends one layer's bar placements, read through Import.LiesNBBewDateien, to orderNBB and
    /// raises the occupied-layer count. A layer without bar groups returns with nothing changed.
    /// pufferLfdNr is reused across calls: it is sliced when large enough and otherwise replaced by
    /// a new array, which the caller then keeps.
    /// </summary>
    internal static void ZieldateipfadImBauteil_ExportiereStäbe(System.Xml.XmlElement orderNBB, ref int anzahlBesetzteLagenNBB, int startLfdNr, bool stabpositionenBevorzugen, scoped ref Span<int> pufferLfdNr, LageDE lage, byte einbaulagefolge) {
        var stabgruppen = Import.LiesNBBewDateien(lage).Stabgruppen;
        if (stabgruppen.Count == 0) return;

        // The first group's diameter decides imperial units for the whole layer. Then lengths are
        // converted by the inch-to-mm factor; otherwise the factor is 1 and no conversion happens.
        var istImperial_ = Melmeren.Rundstahlmasz.IsImperialBarDiameter(stabgruppen[0].Dmsr);

        var pmmperInch = new Melmeren.MehrpraezisionsZahl<double, float>(istImperial_ ? Einheiten.FactorInToMm : 1);
        string[] _zusatzbeschriftung = stabgruppen.SelectToArray(BamStabgruppe.ZusatzbeschriftungSelektor);
        Melmeren.Stabplatzierung[][] stabplatzierungen_ = new Melmeren.Stabplatzierung[stabgruppen.Count][];

        ObnoRio_.SyncData(Melmeren.BamGlo.Projekt, Gl.AktuellesProjekt);
        ObnoRio_.SyncDataOk(Melmeren.BamGlo.Bauteil, Gl.AktuellesBauteil, Gl.AktuellesProjekt);
        var lagenr = (int)lage;

        anzahlBesetzteLagenNBB += 1;

        bool bezugAufSchwerpunktlinieTragstablage=true;

        // The tolerance is the project's bar length tolerance. If that is 0, a bound derived from
        // the machine's maximum bar length divided by the unit factor is used.
        var analysetoleranz= Melmeren.CircaGleichheit<double, double>.Zahlrechner<double>(Gl.AktuellesProjekt.StabpositionLaengentoleranz
            .ErsatzFallsGleich(0d, Melmeren.Matrix4x4.VernuenfigeAbsMaxMaschinengenauigkeitsbedingteAbweichungAusTransformationEinesKnotenpaarsVonLKSzuGKS((double)((float)Melmeren.BamGlo.Einstell.BamMaschine.MaxStablaenge /pmmperInch))));

        // Item1 and Item3 of this layer's positioning tuple feed position generation, and Item2 is
        // used when the positions are applied.
        var tuple = Gl.AktuellesBauteil.PositionierungNBB[lagenr];

        Span<Melmeren.Stabausmasze> ausmasze = Melmeren.BamStabgruppe_.Ausmasze(stabgruppen, analysetoleranz.Toleranz, true).AsSpan();
        Melmeren.Stabmaszen[] stabmaszen = default;
        var vordefiniertestabpositionen_ = Melmeren.Stabposition.Generieren(in ausmasze, in analysetoleranz, out stabmaszen, tuple.Item1, tuple.Item3).AsSpan();

        Melmeren.NichtBamBewEinerLage.VordefiniertePositionenAnwenden(vordefiniertestabpositionen_, analysetoleranz, tuple.Item2, istImperial_);

        Span<int> lfdNr;
        // Running numbers per group are computed only when bar positions are preferred; otherwise
        // lfdNr stays an empty span.
        if (stabpositionenBevorzugen) {
            if (pufferLfdNr.Length >= stabgruppen.Count)
                lfdNr = pufferLfdNr.Slice(0, stabgruppen.Count);
            else
                lfdNr = pufferLfdNr = new int[stabgruppen.Count];
        } else {
            lfdNr = default;
        }

        for (int i = 0; i < stabgruppen.Count; i++) {
            var stabgruppe = stabgruppen[i];
            Melmeren.CircaGleichheit<double, double> erkannteStabposition=default;
            var stabplatzierungen = stabplatzierungen_[i] = stabgruppe.Stabplatzierungen(lagenr, ref erkannteStabposition, bezugAufSchwerpunktlinieTragstablage);

            Melmeren.Staebe_.SetPositionen(stabplatzierungen, in analysetoleranz, vordefiniertestabpositionen_);

            if (stabpositionenBevorzugen) {
                // A group gets the position number of its first placement only if all its bar
                // lengths are equal within the tolerance; otherwise it gets 0.
                lfdNr[i] =
                    stabgruppe.StablaengenEqualApprox(analysetoleranz.Toleranz) ?
                        Melmeren.Staebe_.PositionNrVom(vordefiniertestabpositionen_, stabplatzierungen[0], in analysetoleranz) : 0;
            }

            // Conversion comes after position matching, so the matching above works on unconverted
            // values.
            if (!pmmperInch.IsEinsDBL) {
                Melmeren.Staebe_.EinheitenUmrechnen(stabplatzierungen, pmmperInch);
            }
        }

        // The order receives every group's placements together with the start number and the
        // per-group numbers computed above.
        Melmeren.BamPXML.AddProductInOrder(orderNBB, stabplatzierungen_, Melmeren.BamGlo.Projekt,
            Melmeren.BamGlo.Bauteil, Melmeren.BamLage.Richtung(lage), einbaulagefolge,
            Melmeren.BamGlo.Bauteil.OffsetAufLageneinbaureihenfolge, true, _zusatzbeschriftung, startLfdNr, lfdNr);
    }
}
