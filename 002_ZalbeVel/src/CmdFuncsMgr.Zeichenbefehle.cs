/*
 * Drawing-command handlers that each take the active vdDocument, prompt for entities or points,
 * run a document command (polyline, line, move, copy, extend, trim) and then adjust layers,
 * extended properties or the linked element data before redrawing. Several handlers switch the
 * active layer to a target layer before an interactive command and restore the previous layer
 * right after, so the new entity lands on the target layer. State shared between calls lives in
 * globals such as Gl.MdiParent, Gl.VD, BamGlo and LayerMgr.AktuellerBamlayer. Synchronisieren and
 * RedrawOutputReinf chain several steps in a fixed order.
 */
using Melmeren;
using Microsoft.VisualBasic;
using OneOf;
using RebarGroup;
using SharedVDraw;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Xml.Linq;
using MiviTro.Actions;
using MiviTro.Geometry;
using MiviTro.Professional.Actions;
using MiviTro.Professional.ActionUtilities;
using MiviTro.Professional.CommandLine;
using MiviTro.Professional.Constants;
using MiviTro.Professional.Dialogs;
using MiviTro.Professional.PlotUtilities;
using MiviTro.Professional.vdBuilderTools;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using MiviTro.Render;
using MiviTro.Serialize;
using MiviTro.SourceControl;
using MiviTro.TextEditor;

namespace ZalbeVel;

  partial class CmdFuncsMgr {
    /// <summary>
    /// The toggle button's TextDirection doubles as the mode flag: Horizontal means the helper mode
    /// is off, so this branch turns it on, and any other direction calls HelperModeOff. It always
    /// returns true.
    /// </summary>
    static bool ToggleHelperMode(vdDocument doc) {
      if(Gl.MdiParent.Hilfsobjektschalter.TextDirection == ToolStripTextDirection.Horizontal) {
        Gl.MdiParent.Hilfsobjektschalter.TextDirection = ToolStripTextDirection.Vertical270;
        Gl.MdiParent.Hilfsobjektschalter.Image = Properties.Resources.HilfsobjektschalterModusEin;
        Gl.MdiParent.Hilfsobjektschalter.ToolTipText = SprachenMgr.Uebersetze("Hilfsobjekt-Modus AUS");

        var layer = LayerMgr.LayerexistenzSicherstellen(doc,
          "MELMEREN_Helper",
          ((short)5,
          new ListBis2<Verarbeitungsart>(default(Verarbeitungsart))));

        // The current layer is stored before the helper layer is activated, so the stored value is
        // the layer that was active before helper mode began.
        LayerMgr.AktuellerBamlayer = doc.ActiveLayer;
        LayerMgr.Activate(layer);
      } else {
        HelperModeOff();
      }
      return true;
    }
    /// <summary>
    /// Reads the keyboard state at the moment of the call, not the state from any earlier input
    /// event.
    /// </summary>
    public static bool IsDownAlt() {
      return System.Windows.Forms.Control.ModifierKeys.HasFlag(Keys.Alt);
    }
    /// <summary>
    /// Sets VisibleOnForms on every layer before the layers dialog opens, so the dialog lists only
    /// layers that fit the selected phase and tree node. Every layer gets a value on each call, so
    /// flags left by an earlier call are overwritten.
    /// </summary>
    static bool LayerdialogAnzeigen(vdDocument doc) {
      // tu alle bekannten Melmeren Layer aufs unsichtbar setzen - ausser dem aktuellen
      var tn = BaumansichtMgr.SelectedNode();
      // An empty span here means no phase is selected.
      var selectedphaseLANGEN = LagenMgr.Lage2CharsEN_AusLayernameSpan();
      var isBauteilUntergeordneter = BaumansichtMgr.IsBauteilUntergeordneteKnoten(tn);


      var mitphaseEN = true;
      foreach(vdLayer lay in doc.Layers) {
        var isMelmerenLayer = LayerMgr.IsMelmerenLayer(lay);
        if(mitphaseEN) {
          var layerphaseLANGEN_isVisibleOnForm = true;
          // Only Melmeren layers are filtered, so other layers stay listed. With a phase selected,
          // a Melmeren layer is listed when it has no phase code or the same one. With no phase
          // selected under a component node, layers carrying a phase code are hidden.
          if(isMelmerenLayer) {
            // Example: with phase "XY" selected, a Melmeren layer coded "XY" is listed, one coded
            // "AB" is hidden, and one with no code is listed.
            var layerphaseLANGEN = LagenMgr.Lage2CharsEN_AusLayernameSpan(lay.Name.AsSpan());
            if(!selectedphaseLANGEN.IsEmpty) {
              layerphaseLANGEN_isVisibleOnForm = layerphaseLANGEN.IsEmpty || selectedphaseLANGEN.SequenceEqual(layerphaseLANGEN);
            } else if(isBauteilUntergeordneter && !layerphaseLANGEN.IsEmpty) {
              layerphaseLANGEN_isVisibleOnForm = false;
            }
          }
          lay.VisibleOnForms = layerphaseLANGEN_isVisibleOnForm;
        } else if(isMelmerenLayer) {
          lay.VisibleOnForms = false;
        }
      }

      LayersDialog.Show(doc);
      return true;
    }
    /// <summary>
    /// Returns the vector from vertex 1 to vertex 0 of the polyline and reports that edge as (0, 1)
    /// through zeigerkante. The polyline needs at least two vertices.
    /// </summary>
    internal static Vector SollstossUebergreifungsrichtung(vdPolyline gesamtstosszug, out Indexfolge zeigerkante, bool normalize = false) {
      zeigerkante = new Indexfolge(0, 1);
      return gesamtstosszug.VertexList[zeigerkante.End]
        .VectorTo(gesamtstosszug.VertexList[zeigerkante.Start], normalize);
    }
    /// <summary>
    /// Flips the overlap direction by moving both end vertices along the reversed unit direction by
    /// twice the length of the first edge. Example: vertices (0,0) and (10,0) give direction
    /// (-1,0), reversed to (1,0), and an extension of 20, so vertex 0 becomes (20,0) and the last
    /// vertex becomes (30,0).
    /// </summary>
    internal static void SollstossUebergreifungsrichtungUmkehren(vdPolyline gesamtstosszug, bool xprop_tooltipUpdaten = true) {
      var vektor = SollstossUebergreifungsrichtung(gesamtstosszug, out var zeigerkante, normalize: true);
      try {
        vektor.Reverse();
        using var startpunkt = gesamtstosszug.VertexList[zeigerkante.Start];
        // Vertex 1 stays in the polyline when it has more than two vertices, so it is not disposed.
        var endpunkt = gesamtstosszug.VertexList[zeigerkante.End];
        // The distance is taken before any vertex is replaced, so both ends move by the same
        // amount.
        var verlaengerung = endpunkt.AbstandXYzum(startpunkt)*2;

        gesamtstosszug.VertexList[0] = new Vertex(startpunkt.NaechsterInEinheitsrichtung(vektor, verlaengerung));
        // For a two-vertex polyline the last vertex is vertex 1, so it is read here before being
        // replaced.
        gesamtstosszug.VertexList[gesamtstosszug.VertexList.Count - 1] = new Vertex(
          gesamtstosszug.VertexList[gesamtstosszug.VertexList.Count - 1].NaechsterInEinheitsrichtung(vektor, verlaengerung));
        // Update runs before the tooltip is set, so the tooltip reads the moved coordinates.
        gesamtstosszug.Update();
        // hier die X Eigenschaft mit neu berechneten Koordinaten neu setzen,
        // da der TextEditor von VDraw diese Änderung nicht mitkriegt.
        if(xprop_tooltipUpdaten) {
          vdPolyExts.SollstossXprop_TooltipSetzen(gesamtstosszug);
        }
      } finally {
        // The direction vector is disposed even if moving a vertex throws.
        vektor?.Dispose();
      }
    }
    /// <summary>
    /// Draws the target polyline on the phase's SollSt layer. The earlier active layer is restored
    /// before the success check, so it comes back even when the user cancels the polyline.
    /// </summary>
    static bool ErstelleSollstoss(vdDocument doc) {
      var aktlayer = doc.ActiveLayer;

      LayerMgr.Activate(LayerMgr.Get(Bamlayerkenner.SollSt, LagenMgr.Lage2CharsEN_AusLayernameSpan(), doc, true));
      var erfolg = doc.CommandAction.CmdPolyLine(null);

      LayerMgr.Activate(aktlayer);

      if(!erfolg)
        return true;


      var p = doc.LastEntity() as vdPolyline;
      SollstossUebergreifungenAnfuegen(p);

      // When the geometry cannot be defined, the drawn polyline is marked deleted, yet the handler
      // still returns true.
      if(ObnoRio_.DefineGeom_Sollstoss(p, (int)LagenMgr.Lage(), false, default(Bool)) == null) {
        p.Deleted = true;
      }
      return true;
    }
    /// <summary>
    /// Same layer swap as ErstelleSollstoss with a single line on the TGR layer. Here a failed
    /// definition deletes the line and returns false.
    /// </summary>
    static bool ErstelleTGR(vdDocument doc) {
      var aktlayer = doc.ActiveLayer;

      LayerMgr.Activate(LayerMgr.Get(Bamlayerkenner.TGR, LagenMgr.Lage2CharsEN_AusLayernameSpan(), doc, true));
      var erfolg = doc.CommandAction.CmdLine(null);

      LayerMgr.Activate(aktlayer);

      if(!erfolg)
        return true;


      var l = doc.LastEntity() as vdLine;

      var tgrEigenschaft = ObnoRio_.DefineGeom_TGR(l, (int)LagenMgr.Lage(), false);
      if(tgrEigenschaft == null) {
        l.Deleted = true;
        return false;
      }


      return true;
    }
    static bool DoBandMove(vdDocument doc) {

      // Builds maxBandanzahl temporary lines of length teppichlaenge along the distribution
      // direction, each shifted by bandabstandweg from the one before. Example: 3 bands, start
      // (0,0), direction (0,1), length 5, step (2,0) give (0,0)-(0,5), (2,0)-(2,5) and
      // (4,0)-(4,5). The first line gets colour index 7 and the rest 2.
      vdSelection Baender(vdDocument @do, gPoint ersteBandlageGKS, Vector stabverteilungsrichtEV, double teppichlaenge, Vector bandabstandweg) {
        var bandDim = ersteBandlageGKS.CloneP();
        using(var bandLaenge_EV = stabverteilungsrichtEV * teppichlaenge) {
          var maxBandanzahl = BamGlo.Einstell.BamMaschine.MaxBandanzahl;
          var auswahl = new vdSelection();
          // The selection's backing array is sized for all bands up front, before the loop adds
          // them.
          UnsafeAccess.vdSelectionArray(auswahl).EnsureCapacity(maxBandanzahl);
          for(var i = 0; i < maxBandanzahl; i++) {
            var bin = new vdLine(bandDim, bandDim + (gPoint)bandLaenge_EV);
            @do.AddEntity(bin);
            bin.PenColor.ColorIndex = (short)(i == 0 ? 7 : 2);
            bin.LineWeight = VdConstLineWeight.LW_50;
            auswahl.Add(bin);

            bandDim += (gPoint)bandabstandweg;
          }
          bandDim.Dispose();
          return auswahl;
        }
      }

      // Band rows can be moved only in the manual phase. Any other phase shows a message and
      // returns true.
      if(Gl.AktuelleBamlayerphase != Bamlayerkenner.Manual) {
        MsgBox.Inform(SprachenMgr.InDieserPhaseIsDasObjektNichtAenderbar, BamSprache.Uebersetzung(1322, "Bandreihe verschieben"));
        return true;
      }
      var teppichblock = TeppichMgr.BenutzerTeppichblockauswahl();
      if(teppichblock == null) {
        MessageBox.Show(BamSprache.Uebersetzung(1349, "Das war kein Element!"));
        return true;
      }
      var lage = LagenMgr.Lage(teppichblock);
      var teppich = TeppichMgr.GetBamTeppich(teppichblock.GetXPropInt("E"), lage, null, true);
      if(teppich == null) {
        TeppichMgr.MeldeBamTeppichNichtGefunden();
        return true;
      }

      // The element block's extended properties give the row length (Le) and the band width (Band)
      // used to build the preview.
      var queraufbau_Le = teppichblock.GetXPropDBL("Le");
      var bandbreite_Band = teppichblock.GetXPropDBL("Band");

      var insertPos = teppichblock.InsertionPoint;

      var usingImperialSystem = Gl.AktuellesProjekt.UsingImperialSystem();

      using(var abstandbandverteilungsrichtung_EV = ObnoRio_.ToVector(teppich.StabverteilungsrichtungAusSgrp_EV()))
      using(var stabrichtung_EV = ObnoRio_.ToVector(teppich.StabrichtungAusSgrp_EV())) {
        // The band spacing is divided by the inch-to-mm factor in imperial projects, so the
        // preview uses drawing units.
        var bandabstandweg_EV = usingImperialSystem ? BamTeppich.Bandabstand / Einheiten.FactorInToMm : BamTeppich.Bandabstand;

        using(var bandabstandweg = stabrichtung_EV * bandabstandweg_EV) {
          using(var stabgrpweg = stabrichtung_EV * bandbreite_Band) {
            // The preview starts at the insertion point shifted by the band width along the bar
            // direction. The same point is the move base point and the reference for the offset.
            using(var bandStartpunkt = new gPoint(insertPos + (gPoint)stabgrpweg)) {
              using(var auswahl = Baender(doc, bandStartpunkt, abstandbandverteilungsrichtung_EV, queraufbau_Le, bandabstandweg)) {
                Gl.print(BamSprache.Uebersetzung(1094, "Verschieben Sie die Bandreihe wie gewünscht."));
                // The user drags the preview lines. The destination is then read from
                // doc.LastPoint.
                var erfolg = doc.CmdMove(auswahl, bandStartpunkt, "USER", stabrichtung_EV.Angle2DDirection());

                var lastPoint = doc.LastPoint;

                // die zuvor erzeugten Bänder löschen
                auswahl.SetDeleted();

                if(erfolg) {
                  var plaziertDimOb1 = bandStartpunkt.ToPunkt();
                  var plaziertDimUn1 = lastPoint.ToPunkt();
                  plaziertDimOb1.VektorZu(ref plaziertDimUn1);
                  var bandrichtungXY = ObnoRio_.ToVektorXY(bandabstandweg);
                  // The move is measured along the band direction, so sideways movement does not
                  // change the offset. Example: band width 100 and a move of 25 along the band
                  // direction give 125 before BandoffsetKontrolliert checks it.
                  var bandzwischenraum = plaziertDimOb1.VerschiebungNach(ref plaziertDimUn1, ref bandrichtungXY);
                  var bandoffset = BamTeppich.BandoffsetKontrolliert((float)(bandbreite_Band + bandzwischenraum.Rohwert));

                  TeppichMgr.ModifyBand(teppichblock, bandoffset, teppich);
                }
                doc.Redraw(true);
                return true;
              }
            }
          }
        }
      }
    }
    /// <summary>
    /// Lets the user pick an element block and hands it, with the picked point, to the interactive
    /// figure modification. Returns false when nothing is picked.
    /// </summary>
    static bool DoBandMove_Interaktiv(vdDocument doc) {
      gPoint pufferpunkt;
      var teppichblock = TeppichMgr.BenutzerTeppichblockauswahl(out pufferpunkt, BamSprache.Uebersetzung(1195, "Wählen Sie den Teppich:"), false);
      if(teppichblock == null)
        return false;
      vdFigurenmodifikation.Modify(teppichblock, pufferpunkt, true);
      return true;
    }
    /// <summary>
    /// Rechecks one element: resets its bar groups, runs the check, replaces the element block with
    /// a new one drawn from the check results, records the problems and shows a summary. Returns
    /// false when the pick is not an element block.
    /// </summary>
    public static bool HerstellbarkeitPruefen(vdDocument doc) {
      var element = SharedVDraw.VDrawExtensions.Benutzerauswahl(doc, SprachenMgr.WaehlenSieDasElement_);
      if(element == null) {
        return false;
      }
      var teppichblock = element as vdInsert;
      if(teppichblock == null || !TeppichMgr.IsBamElement(teppichblock)) {
        return false;
      }
      var lage = LagenMgr.Lage(teppichblock);
      var lfdNr = teppichblock.GetXPropInt("E");
      var teppich = TeppichMgr.GetBamTeppich(teppichblock, lfdNr, lage);

      ObnoRio_.ResetStabgruppen(teppich, lfdNr, doc, lage, null);

      // Check also returns the bar and band arrays and band offsets that the block redraw below
      // needs.
      var problemberichte = CollectionExts.AsSpan(teppich.Check(out var orthStabArr, out var orthBandArr, out var hoffsetBaender, true));
      // The old block is deleted before the new one is drawn, so only the checked version stays in
      // the drawing.
      teppichblock.Deleted = true;

      var tgrl = new Teppichgrafikkonturstile(doc);
      TeppichMgr.Teppichbewehrungsblock(doc, teppich, tgrl, null, 1, false, orthStabArr, orthBandArr, hoffsetBaender);
      doc.Redraw(true);

      var herstellbarkeitsdialog = teppich.Herstellbar ? TeppicheProbleme.ElementHerstellbarStr : TeppicheProbleme.ElementNixHerstellbarStr;
      var fehlernachricht = string.Empty;
      // Every error report adds its text to the message and sets the title suffix to the error
      // label.
      foreach(var bericht in problemberichte) {
        if(bericht.IsFehler()) {
          fehlernachricht = BamSprache.Fehler_;
          herstellbarkeitsdialog += " " + bericht.Text;
        }
      }

      // A warning title is used only when no error was found and some report matches the selector.
      // Only the first report's text is appended then.
      if(fehlernachricht == string.Empty && !CollectionExts.IsNullOrEmpty(problemberichte) && CollectionExts.Any(problemberichte, Aufgabenbericht.FallindexSelektor<BamTepPruefungsbericht>, 1)) {
        fehlernachricht = BamSprache.Warnung_;
        herstellbarkeitsdialog += " " + problemberichte[0].Text;
      }

      // die Probleme im Fehlerlayer eintragen.
      if(!problemberichte.IsEmpty) {
        var flayer = LayerMgr.Get(Bamlayerkenner.Error, LagenMgr.BewehrungsLagen2CharENStr(lage, null).AsSpan(), doc, true);
        var problemmgr = new TeppicheProbleme(doc.IsInImperialUnits());
        problemmgr.TeppichVerwalten(teppich, problemberichte, doc, flayer);
      }
      // The file is saved before the message box opens.
      Sicherungsmgr.Dateispeichernunter();
      MessageBox.Show(herstellbarkeitsdialog, $"{SprachenMgr.Element_Nr} {teppich.LfdNr} {fehlernachricht}");
      return true;
    }
    /// <summary>
    /// While the move runs, Gl.VD.AuswaehlenVorTastengesteuerteEingabeumleitung holds the selection
    /// and base point. It is reset afterwards, also when nothing was selected.
    /// </summary>
    static bool VerschiebenUmKoordinatendifferenzen(vdDocument doc) {
      doc.Prompt(SprachenMgr.WaehlenSieDieObjekte);
      using(var sel = doc.ActionUtility.getUserSelection()) {
        doc.Prompt(null);
        // die Entity - einen Punkt holen
        if(sel != null) {
          var pufferpunkt = doc.GetPoint(BamSprache.Uebersetzung(1732, "Von Punkt"));
          Gl.VD.AuswaehlenVorTastengesteuerteEingabeumleitung = (sel, pufferpunkt);

          doc.CommandAction.CmdMove(sel, pufferpunkt, "USER");
          doc.Redraw(true);
        }
        Gl.VD.AuswaehlenVorTastengesteuerteEingabeumleitung = default;
        return true;
      }
    }
    /// <summary>
    /// Copies like VerschiebenUmKoordinatendifferenzen moves. The entity count before the copy
    /// marks where the new entities start in the document, so only copies are touched.
    /// </summary>
    static bool KopierplatzierungMitKoordinatendifferenzen(vdDocument doc) {
      doc.Prompt(SprachenMgr.WaehlenSieDieObjekte);
      using(var sel = doc.ActionUtility.getUserSelection()) {
        doc.Prompt(null);
        // die Entity - einen Punkt holen
        if(sel != null) {
          var U = doc.GetPoint(BamSprache.Uebersetzung(1732, "Von Punkt"));
          Gl.VD.AuswaehlenVorTastengesteuerteEingabeumleitung = (sel, U);
          var erstenkopierenundverschoben_obj_index = doc.Entitaetenanzahl();
          doc.CommandAction.CmdCopy(sel, U, "USER");

          // nach dem Kopieren selektieren geht noch nicht, da die Kopierten beim Einfügen Anonym sind,
          // darum liste ich die neu hinzugefügten Elemente auf und selektiere diese dann
          if(doc.Entitaetenanzahl() > erstenkopierenundverschoben_obj_index) {
            using (var seln = doc.NeuhinzugefuegteEntitaeten(erstenkopierenundverschoben_obj_index)) {
              // Every copied Stabgruppe gets the continuous line type. Other copied entities keep
              // theirs.
              var linetypecont = UnsafeAccess.FindName_(doc.LineTypes, "continuous");
              foreach(var item in seln) {
                if(item is Stabgruppe sgrp) {
                  sgrp.LineType = linetypecont;
                }
              }
            }
          }

          doc.Redraw(true);
        }
        Gl.VD.AuswaehlenVorTastengesteuerteEingabeumleitung = default;
        return true;
      }
    }
    /// <summary>
    /// Keeps the line's start point and angle and places the end point at the typed length.
    /// Example: start (0,0), end (3,4) and length 10 give end (6,8). A failed pick returns true,
    /// but a non-line pick or a failed length entry returns false.
    /// </summary>
    static bool NeueLinienlaenge(vdDocument doc) {
      var prompt = BamSprache.Uebersetzung(1793, "Linie auswählen") + ":";
      doc.Prompt(prompt);
      StatusCode stat = doc.ActionUtility.getUserEntity(out vdFigure fig, out gPoint point);
      // die Entity - einen Punkt holen
      doc.Prompt(null);
      if((stat == StatusCode.Success) && (fig != null)) {
        if(!(fig is vdLine l)) {
          MsgBox.Inform(SprachenMgr.KeinObjektAusgewaehlt(), prompt);
          return false;
        }
        doc.Prompt(SprachenMgr.Laenge + ":");
        stat = doc.ActionUtility.getUserDouble(out double zahl);
        doc.Prompt(null);
        if(stat == StatusCode.Success) {
          var ang = l.StartPoint.GetAngle(l.EndPoint);
          l.EndPoint = l.StartPoint.Polar(ang, zahl);
          l.Update();
        } else {
          MsgBox.InformError(SprachenMgr.Eingabefehler, nameof(NeueLinienlaenge));
          return false;
        }
      }
      return true;
    }
    /// <summary>
    /// The first selection is the boundary. CmdExtend then asks for the objects to extend, and its
    /// result is returned. The selection is disposed only when one was made.
    /// </summary>
    static bool DoExtend(vdDocument doc) {
      var retVal = false;
      doc.Prompt(BamSprache.Uebersetzung(1367, "Grenze auswählen:"));
      var dim_upperextend_Sel = doc.ActionUtility.getUserSelection();
      doc.Prompt(null);
      if(dim_upperextend_Sel != null) {
        doc.Prompt(BamSprache.Uebersetzung(344, "Das zu dehnende Objekt auswählen:"));
        retVal = doc.CommandAction.CmdExtend(dim_upperextend_Sel, "USER");
        doc.Redraw(true);
        dim_upperextend_Sel.Dispose();
      }
      doc.Prompt(null);
      return retVal;
    }
    /// <summary>
    /// Same order as DoExtend: the first selection is the cutting edge, and CmdTrim then asks for
    /// the objects to trim.
    /// </summary>
    static bool DoTrim(vdDocument doc) {
      var retVal = false;
      doc.Prompt(BamSprache.Uebersetzung(1745, "Schnittkante auswählen:"));
      var dim_trim_Sel = doc.ActionUtility.getUserSelection();
      doc.Prompt(null);
      if(dim_trim_Sel != null) {
        doc.Prompt(BamSprache.Uebersetzung(1746, "Zu stutzendes Objekt auswählen:"));
        retVal = doc.CommandAction.CmdTrim(dim_trim_Sel, "USER");
        doc.Redraw(true);
        dim_trim_Sel.Dispose();
      }
      doc.Prompt(null);
      return retVal;
    }


    static bool BandlayoutZentrieren(vdDocument doc) {
      TeppichMgr.BandlayoutZentrieren(doc);
      return true;
    }
    static bool DoRollChange(vdDocument doc) {
      // The command-line buffer is cleared before the pick, so only input typed during this pick
      // is compared with "1" below.
      Gl.MdiParent.BefehlszeileneingabePuffer = string.Empty;
      var teppich = TeppichMgr.BenutzerTeppichblockauswahl(SprachenMgr.OptionBandlayoutbeibehalten_WaehlenSieDasElement_, false);
      if(teppich == null) {
        return true;
      }

      // A buffer of exactly "1" sends true as the second argument.
      TeppichMgr.RollrichtungUmkehren(teppich, Gl.MdiParent.BefehlszeileneingabePuffer == "1");
      Sicherungsmgr.Dateispeichernunter();
      return true;
    }
    /// <summary>
    /// Passes the phase's AsreqHoehenlinie layer as the target for the figures the user selects.
    /// </summary>
    static bool AuswahlAufAsreqdarstellungKonvertieren(vdDocument doc) {
      var figur = SprachenMgr.Uebersetzung(1097, "Wählen Sie die 'As' Objekte");
      SelectionExtensions.SetzeFigurenlayerBzwStiftfarbe(doc, figur, true, null, LayerMgr.Get(Bamlayerkenner.AsreqHoehenlinie, LagenMgr.Lage2CharsEN_AusLayernameSpan(), doc, true),
                              false, BamSprache.Uebersetzung(1382, "Zeichnungsformen zu As Linien konvertieren")
                              );
      return true;
    }
    /// <summary>
    /// Runs the synchronisation steps in a fixed order and stops at the first failure: bar
    /// diameters must be set, then geometry sync, data sync, NGBs, TGR and target overlaps, then
    /// the component file is reloaded and checked.
    /// </summary>
    static bool Synchronisieren(vdDocument doc) {
      var proj = new Project(Control_.Null);

      var akteb = LagenMgr.Lage();
      if(proj.Stabdmsrn == null) {
        MsgBox.Show(BamSprache.Uebersetzung(74, "Stabdurchmesser") + ": " + BamSprache.Uebersetzung(1617, "Stellen Sie die Projekteigeschaften ein") + "!");
        return false;
      }
      if(!ObnoRio_.SyncGeom(BamGlo.Bauteil, doc, true, true, true, out var nichtIdentischeTeppiche, akteb)) {
        MsgBox.InformError(BamSprache.Fehler_ + "." + Environment.NewLine + BamSprache.Uebersetzung(1343, "Check geometry!"), nameof(Synchronisieren));
        return false;
      }
      ObnoRio_.SyncData(BamGlo.Projekt, proj);

      ObnoRio_.SetzeNGBs(BamGlo.Bauteil, akteb);

      if(!ObnoRio_.SetzeTGR(BamGlo.Bauteil, doc, akteb)) {
        return false;
      }

      if(!ObnoRio_.SetzeSollstoss(BamGlo.Bauteil, doc, akteb)) {
        return false;
      }

      // hier ggf die Zeichnung gleich wieder zurückladen based on akteb
      Gl.AktuellesBauteil_DateilesenFallPfadAbweichendVomBaumstruktur();
      var kA = Gl.AktuellesBauteil;

      // Kongruenz ex oder in prüfen, damit die eben reingeschriebene Datei nicht überschrieben wird
      if(ObnoRio_.SyncDataOk(BamGlo.Bauteil, kA, proj, Bool.True, true) == Bool3states.False) {
        // Only Bool3states.False stops here. Any other result counts as success.
        return false;
      }
      return true;
    }
    /// <summary>
    /// Rebuilds the output for one layer phase: deletes the old element blocks if asked, writes
    /// machine files first if asked, then draws one block per element and updates the labels and
    /// the table.
    /// </summary>
    static void RedrawOutputReinf(vdDocument doc, LageDE lage, Span<BamTeppich> teps, bool machineDateiNeuSchreiben = false, bool bamBlockLoeschen = true) {
      if(bamBlockLoeschen)
        LayerMgr.LoescheObjekte(Bamlayerkenner.BAMBlock, lage, "vdInsert", null);


      doc.Print("{0} elements created...", teps.Length);

      if(machineDateiNeuSchreiben) { // erst schreiben, dann ggf zeichnen
        var pfad = Gl.AktuellesBauteil.Lagenordnerpfad(lage);
        var tmpPfadAlteDateien = pfad;
        var formatXlsx = Maschinendateiformat.XLSX;
        var formatXml = Maschinendateiformat.XML;
        // The folder is prepared for the XLSX and XML formats in its top level only, and any
        // outcome is reported under the machine-file label.
        MsgBox.GgfMelden(BamProduktion.MaschinendateiordnerZumNeuschreibenBereiten(tmpPfadAlteDateien, new ListBis2<Maschinendateiformat>(ref formatXlsx, ref formatXml), false, SearchOption.TopDirectoryOnly, true), SprachenMgr.Maschinendatei);
        // The address data is fetched once and reused for every element's machine files.
        var nachname_email_adresse = Projekte_.AdresseDaten4PXML(BamGlo.Projekt);
        for(var i = 0; i < teps.Length; i++) {
          var item = teps[i];
          item.SchreibeMaschinendateien(pfad, true, nachname_email_adresse);
        }
      }
      var tgrl = new Teppichgrafiklayer(doc, lage);
      var tgrk = new Teppichgrafikkonturstile(doc);
      for(var i = 0; i < teps.Length; i++) {
        TeppichMgr.Teppichbewehrungsblock(doc, teps[i], tgrk, tgrl);
      }

      AktualisiereBeschriftungNBB(doc, lage);
      AktualisiereTabelleNBB(doc, lage);
      // With the blocks, labels and table updated, the phase is recorded as last problem-free at
      // the production stage.
      Gl.SetzeZuletztProblemfreieStufe(lage, VDrawModellbereich.Baumknotenfolge.Production, VDrawModellbereich.Baumknotenfolge.Production);

      doc.Redraw(true);
    }
  }
