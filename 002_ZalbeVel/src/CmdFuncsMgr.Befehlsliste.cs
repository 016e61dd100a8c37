/*
 * Builds the command table for the partial class CmdFuncsMgr as one static, read-only array of
 * CommandFunc entries. Each entry joins a short command string to a handler method, an OsnapMode,
 * a Tastenstatus or default, a boolean flag and an optional description, which is null for several
 * commands. Some handlers belong to this class; others are static members of other classes, such
 * as StabgruppeMgr, Export, Import, PlotMgr and TeppichMgr.LfdNrn. The alias declared inside the
 * namespace makes every CommandFunc in this file mean the SharedVDraw type.
 */
using Melmeren;
using Microsoft.CodeAnalysis;
using SharedVDraw;
using MiviTro.Geometry;

namespace ZalbeVel
{
    using CommandFunc = SharedVDraw.CommandFunc;


    partial class CmdFuncsMgr
    {
        /// <summary>
        /// The array is built from a collection expression when the type's static fields are first
        /// initialised, and the field is readonly, so it can't be pointed at another array
        /// afterwards. To add a command, add one more entry here; its handler must fit the delegate
        /// or parameter type that the CommandFunc constructor takes. Only "pdfimageimport" uses
        /// OsnapMode.DISABLE; every other entry passes OsnapMode.NONE. Exactly six entries pass
        /// true as the fourth argument: doteppich, domono, pdfprint, imptec, basicreinfonoutline
        /// and xaxisonoutline. Descriptions can repeat: syncreinf and updreinflayers share one
        /// text, as do bver and dobandmove2, and stretchbar and stretchbgsbars. Most command names
        /// are lowercase, but tablesXcel, tablesXcelPerElem and mergeHole are not, so keep the
        /// exact spelling when anything refers to them.
        /// </summary>
        static readonly  ReadOnlyArray<CommandFunc> Commands = new ReadOnlyArray<CommandFunc>([
      //Kommandozeile Fokus setzen
      new CommandFunc("focuscmd", AufVDrawKommandozeileFokussieren, OsnapMode.NONE, default, false, "NP focus to cmdline wnd"),
      //Checkfunktionen
      new CommandFunc("check", DoCheckMain, OsnapMode.NONE, default, false, null),
      //abgleichen der Bewehrunsgdaten
      new CommandFunc("syncreinf", UpdateBewehrungsobjekte, OsnapMode.NONE, default, false, "Nachführen (Teppiche/Stabgruppen)"),
      //Bewehrungslagenobjekte abgleichen

      new CommandFunc("updreinflayers", UpdateBewehrungslagenobjekte, OsnapMode.NONE, default, false, "Nachführen (Teppiche/Stabgruppen)"),

      new CommandFunc("checkelem", HerstellbarkeitPruefen, OsnapMode.NONE, new Tastenstatus(true, false), false, "Herstellbarkeit prüfen"),

       //Teppiche generieren
      new CommandFunc("doteppich", GenTeppiche, OsnapMode.NONE, default, true, "Teppiche neu generieren"),

      //rechteckzeichnen
      new CommandFunc("rectp", RechteckAlsPolylinie, OsnapMode.NONE, default, false, "Rechteck zeichnen"),

      // Sollstoss
      new CommandFunc("dostoss", ErstelleSollstoss, OsnapMode.NONE, new Tastenstatus(true, false), false, "Stoßlinie zeichnen"),

      // Teppich Grenze (TGR)
      new CommandFunc("dotgr", ErstelleTGR, OsnapMode.NONE, new Tastenstatus(true, false), false, "Elementgrenze zeichnen"),
      // neue Stabfelfamilien
      new CommandFunc("domono", StabfelderUpdaten, OsnapMode.NONE, default, true, "Stabfeldfamilien erstellen"),

      //neuen Teppich erstellen
      new CommandFunc("neuerteppich", SgrpnZugehoerigkeitBearbeiten, OsnapMode.NONE, new Tastenstatus(true, false), false, "Neues Melmeren Element erstellen"),

      // Bewehrungsdaten setzen
      new CommandFunc("newreinfdata", StabgruppeMgr.BewehrungAendern, OsnapMode.NONE, new Tastenstatus(true, false), false, "Neue Stabdurchmesser und Stababstand zu Stabgruppen zuweissen"),

      new CommandFunc("setnbreinf", NGBDlg.StabdmsrAendern, OsnapMode.NONE, new Tastenstatus(true, false), false, "Setze Nichtgrundbewehrungsdaten"),

      // Verlegungsgtegorie ändern
      new CommandFunc("bgcat", StabgruppeMgr.VerlegungskategorienAendern, OsnapMode.NONE, new Tastenstatus(true, false), false, "Verlegungskategorien ändern"),

      // Teppichdialog erstellen
      new CommandFunc("dotepdlg", Teppichdialog, OsnapMode.NONE, new Tastenstatus(true, false), false, "Element Dialog"),

      // bandeverschieben
      new CommandFunc("bver", DoBandMove, OsnapMode.NONE, new Tastenstatus(false, false), false, "Bandreihe verschieben"),

      new CommandFunc("dobandmove2", DoBandMove_Interaktiv, OsnapMode.NONE, new Tastenstatus(true, false), false, "Bandreihe verschieben"),
        // Verschiebung

      new CommandFunc("domove", VerschiebenUmKoordinatendifferenzen, OsnapMode.NONE, default, false, "verschieben"),

      new CommandFunc("docopy", KopierplatzierungMitKoordinatendifferenzen, OsnapMode.NONE, default, false, "kopieren"),

      new CommandFunc("clipcopym", DoClipCopy, OsnapMode.NONE, default, false, null),
      new CommandFunc("clippastem", DoClipPaste, OsnapMode.NONE, new Tastenstatus(false, true), false, null),

      new CommandFunc("ll", NeueLinienlaenge, OsnapMode.NONE, default, false, "neue Linienlaenge"),

      new CommandFunc("doextend", DoExtend, OsnapMode.NONE, default, false, "dehnen"),

      new CommandFunc("dotrim", DoTrim, OsnapMode.NONE, default, false, "stutzen"),

      new CommandFunc("centerbandlyt", BandlayoutZentrieren, OsnapMode.NONE, new Tastenstatus(true, false), false, "Bandlayout zentrieren"),

      new CommandFunc("setrollsym", TeppichMgr.SetzeRollsymboldaten, OsnapMode.NONE, new Tastenstatus(true, false), false, "Setze Rollsymbol Daten"),

      new CommandFunc("dorollchange", DoRollChange, OsnapMode.NONE, new Tastenstatus(true, false), false, "Ausrollrichtung ändern"),
      
      new CommandFunc("bar", StabgruppeMgr.StabgruppeZeichnen, OsnapMode.NONE, new Tastenstatus(false, false), false, "Stabgruppe erstellen"),  
      
      new CommandFunc("cutdiv", DoCutDiv, OsnapMode.NONE, default, false, "Stabgruppe teilen"),   // Verteilung => Stabgruppe splitten
      new CommandFunc("breakdiv", StabgruppeMgr.StabverteilungUnterbrechen, OsnapMode.NONE, default, false, "Stabgruppe mehrfach unterbrechen"),
      new CommandFunc("cutbar", DoCutBar, OsnapMode.NONE, default, false, "Stäbe teilen"),// Stabgruppe => Teilstabgruppen zerlegen

      new CommandFunc("cutelembars", CutElemBars, OsnapMode.NONE, default, false, "Element Stäbe teilen & übergreifen"),

      new CommandFunc("bgto2distr", SgrpInZweiAbwechselndeVerteilungen, OsnapMode.NONE, default, false, "Stabgruppe in zwei Verteilungen umwandeln"),

      new CommandFunc("holeinbg", SgrpUnterteilenUmLoch, OsnapMode.NONE, default, false, "Stabgruppe um eines Loch aufteilen"),

      new CommandFunc("stretchbar", DoStretchBar, OsnapMode.NONE, default, false, "Stäbe strecken"), // Stabgruppe strecken

      new CommandFunc("stretchbgsbars", StabgruppeMgr.StaebeMehrererStabgruppenDehnen, OsnapMode.NONE, default, false, "Stäbe strecken"),

      new CommandFunc("stretchdiv", DoStretchDiv, OsnapMode.NONE, default, false, "Verteilung strecken"), // Verteilung

      new CommandFunc("bgmass", DoBargroupMass, OsnapMode.NONE, default, false, "Gesamtmasse von Stabgruppen"), //Masse der Stabgruppe

      new CommandFunc("bgas", DoBargroupAs, OsnapMode.NONE, default, false, "Bewehrungsmenge einer Stabgruppe"), //As der ausgewählten Stabgruppe(n)

      new CommandFunc("centralizebar", StablageZentrieren, OsnapMode.NONE, default, false, "1. Stablage in anderer zentrieren"), //zentrieren Stablage relativ zu einer Zweiten
      
      new CommandFunc("alignbg", StabgruppeAusrichten, OsnapMode.NONE, default, false, "Stabgruppe ausrichten"), //Stabgruppen ausrichten

      new CommandFunc("bgcombi", StabgruppeMgr.Kombinieren, OsnapMode.NONE, default, false, "Stabgruppen nach Querbereich kombinieren"),

      // Ungültige Stabgruppen löschen
      new CommandFunc ("delbadbg", StabgruppeMgr.LoescheUngueltigen, OsnapMode.NONE, default, false, "Ungültige Stabgruppen löschen"),

      //Ungültige Objekte löschen
      new CommandFunc ("delbadfig", LoescheUngueltigenFiguren, OsnapMode.NONE, default, false, "Ungültige Objekt löschen"),

      // Abstand zweier Punkte P1 und P2
      new CommandFunc("mydist", StreckeMessen, OsnapMode.NONE, default, false, "Entfernung messen"),

      // Flächeninhalt berechnen
      new CommandFunc("area2d", Flaecheninhalt, OsnapMode.NONE, default, false, "Flächeninhalt berechnen"),


      //Listenausgaben
      new CommandFunc("tables", MassenTabelle.DoMassentabelle, OsnapMode.NONE, default, false, null),
      new CommandFunc("tablesXcel", MassenTabelle.DoMassentabelleExcel, OsnapMode.NONE, default, false, null),

      new CommandFunc("btpxml", Export.BauteilPXML, OsnapMode.NONE, default, false, null),

      new CommandFunc("btpxmltosingles", Export.BauteilPXML_EinzeldateienSchreibe, OsnapMode.NONE, default, false, null),

      new CommandFunc("prodplan", Fertigungsausgabe.PlaeneGenerieren, OsnapMode.NONE, default, false, null),

      new CommandFunc("tablesXcelPerElem", Fertigungsausgabe.ExcelGenerieren, OsnapMode.NONE, default, false, null),

      //Ausgabefunktionen
      new CommandFunc("mytext", TextGgfMitVordefinierterHoehe, OsnapMode.NONE, new Tastenstatus(true, true), false, null),

      //   Hilfsobjekteffektmodus abfragen
      new CommandFunc("hobj", ToggleHelperMode, OsnapMode.NONE, new Tastenstatus(true, true), false, null),

      new CommandFunc("dimtofront", DimensionMgr.ZeichnungsreihenfolgeNachVorne, OsnapMode.NONE, default, false, "Bemaßungen in den Vordergrund bringen"),

      //dxf Ausgabe                         
      new CommandFunc("dxf", Export.DXF, OsnapMode.NONE, default, false, "Export dxf file"),

      // print full size ProdPlan Ausgabe
      new CommandFunc("mprint", PlotMgr.Plotten, OsnapMode.NONE, default, false, null),

      new CommandFunc("pdfprint", PlotMgr.DefaultPDF_Plotten, OsnapMode.NONE, default, true, null),

      new CommandFunc("twoinone", QuerrichtungBewehrungsobjekteUmschalten, OsnapMode.NONE, default, false, null),

      new CommandFunc("matpasmplan", Wandmattenvormontageplan.Generieren, OsnapMode.NONE, default, false, "Wandmattenvormontageplan erstellen"),

      new CommandFunc("matpasmplanprint", Wandmattenvormontageplan.Drucken, OsnapMode.NONE, default, false, "Wandmattenvormontageplan drucken"),

      new CommandFunc("localiselyttolayer", PlanlayoutMgr.LokalisiereXPropertiesFuerAktuellage, OsnapMode.NONE, default, false, null),

      new CommandFunc("groffset", BewFUmrGenerieren, OsnapMode.NONE, default, false, null),
      new CommandFunc("groffsete", DoUserOffset, OsnapMode.NONE, default, false, null), // Versetzen (Offset) einer Figur auf den aktiven Layer
      new CommandFunc("offsetedge", KanteVersetzen, OsnapMode.NONE, new Tastenstatus(false, true), false, null), //offset eines Kante einer Elementkontur      
      new CommandFunc("offsetttgrorstoss", UmrissteilerVerlegen, OsnapMode.NONE, new Tastenstatus(false, true), false, null), // offsetten trimmbarem Umriss eines Teppichs oder eines Sollstosses
      
      // Bewehrungsobjekte löschen
      new CommandFunc("erabars", LoescheBewehrungsobjekte, OsnapMode.NONE, default, false, null),

      // showelem
      new CommandFunc("showelem", TeppicheImAnsichtsfensterAnzeigen, OsnapMode.NONE, default, false, null),

      new CommandFunc("showregion", ShowRegion, OsnapMode.NONE, default, false, null),
      new CommandFunc("showregionplus", ShowRegionPlus, OsnapMode.NONE, default, false, null),

      new CommandFunc("showpoints", ShowPoints, OsnapMode.NONE, default, false, null),

      new CommandFunc("hidepoints", HidePoints, OsnapMode.NONE, default, false, null),


      new CommandFunc("bamunion", DoUnion, OsnapMode.NONE, default, false, "Teppiche einigen"),

      // Cad imports
      new CommandFunc("pdfimageimport", Import.BildPDF, OsnapMode.DISABLE, new Tastenstatus(true, true), false, null),

      new CommandFunc("cadimport", Import.LadeBenutzerCADdatei, OsnapMode.NONE, default, false, null),

      new CommandFunc("imptec", MelmerenEinstellungEweitert.MaschinendateienImportieren, OsnapMode.NONE, default, true, "Maschinendateien importieren"),
      
      new CommandFunc("dostamp", PlanlayoutMgr.FuegePlanlayoutEin, OsnapMode.NONE, new Tastenstatus(false, true), false, null),

      new CommandFunc("asreqpdf", Import.AsreqHoehenlinienBildPDF, OsnapMode.NONE, default, false, null),
      new CommandFunc("asreqcad", Import.AsreqHoehenlinienAutoCAD, OsnapMode.NONE, default, false, "Asreq DXF/DWG einfügen"),
      new CommandFunc("seltoasreq", AuswahlAufAsreqdarstellungKonvertieren, OsnapMode.NONE, default, false, "Gewählte Objekte zu As Linie konvertieren"),

      // Default DXF/DWG einfügen
      new CommandFunc("dodetimport", Import.AutoCAD, OsnapMode.NONE, default, false, "DXF/DWG importieren"),

      // dopicimport
      new CommandFunc("dopicimport", Import.Bilder, OsnapMode.NONE, default, false, "Bild (bmp) einfügen"),

      new CommandFunc("doconvert", DoConvert, OsnapMode.NONE, default, false, "Zeichnungsprimitve zu Objekt konvertieren"),

      new CommandFunc("extractbarifc", ParentMDI.GeradenAusIfcExtrahieren, OsnapMode.NONE, default, false, "Melmeren-geeigneten aus Eisen mit Endhaken extrahieren; EndhakenRandbügel entsprechend verlängern"),

      //zusätzliche mirror und rotate - Befehle
      new CommandFunc("mirrormy", DoMirror, OsnapMode.NONE, default, false, "Intelligentes Spiegeln (Stabgruppen gesondert)"),
      new CommandFunc("rotatemy", DoRotate, OsnapMode.NONE, default, false, "Intelligentes Drehen (Stabgruppen gesondert)"),

      new CommandFunc("mergeHole", LochZuAussenumrissIntegrieren, OsnapMode.NONE, default, false, "Loch und Umriss zusammenführen"),

      //polygon split
      new CommandFunc("splitpoly", PolygonzugAufteilen, OsnapMode.NONE, default, false, "Polygon aufteilen"),
      new CommandFunc("unionpoly", PolygonzuegeVereinigen, OsnapMode.NONE, default, false, "Polygonzüge vereinigen"),
      new CommandFunc("rectifypoly", KantenAchsparallelisieren, OsnapMode.NONE, default, false, "Polylinie achsparallelisieren"),

      //Layerdialog anzeigen
      new CommandFunc("layerdlg", LayerdialogAnzeigen, OsnapMode.NONE, default, false, "Layer Dlg starten"),

      new CommandFunc("doprops", EigenschaftenUmschalten, OsnapMode.NONE, default, false, "Eigenschaften anzeigen"),

      new CommandFunc("basicreinfonoutline", SetzeGrundbewehrungsdatenFuerBFU, OsnapMode.NONE, default, true, "Grundbewehrung für Bewehrungsfeld setzen"),
      new CommandFunc("xaxisonoutline", SetzeXachseFuerBFU, OsnapMode.NONE, default, true, "X-Achse zur auto. MELMEREN Generierung"),

      new CommandFunc("doptedit", KnotenkoordImEditorBearbeiten, OsnapMode.NONE, default, false, "Start Point Editor dlg"),

      new CommandFunc("explodeall", CmdMgr.ExplodeAllBlocks, OsnapMode.NONE, default, false, "Alle Blocke auflösen")
      ,new CommandFunc("explodeallmtffix", CmdMgr.ExplodeAllBlocks_MTextformatAufheben, OsnapMode.NONE, default, false, "Alle Blocke auflösen, dann MTextueberschreibungen aufheben")
      ,new CommandFunc("mtffix", MTextueberschreibungenAufheben, OsnapMode.NONE, default, false, "MTextueberschreibungen aufheben")

      //zipping Maschinedateien
      ,new CommandFunc("zipmachinefiles", Export.MaschinendateienInZIP, OsnapMode.NONE, default, false, null)

      //MELMEREN Elemente lagenübergreifend neu durchnummernieren.
      ,new CommandFunc("renumelemsacrlayers", TeppichMgr.LfdNrn.LagenDurchnummerieren, OsnapMode.NONE, default, false, "MELMEREN Elemente lagenübergreifend neu durchnummerieren")
     ]);
     
      }

}
