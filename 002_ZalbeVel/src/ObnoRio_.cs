/*
 * Connects the drawing document with the Melmeren library's settings, project and component
 * models. InitializeMelmerenLIB fills the BamGlo globals, and later steps rely on them: SyncData
 * reads BamGlo.Einsatzmgr, and SyncDataOk reads BamGlo.Projekt and BamGlo.Bauteil. The Sync,
 * SyncData and SyncDataOk methods copy values from PreSettings, Project and Bauteil into their Bam
 * counterparts. When the input is imperial, lengths are converted to millimetres. Geometry helpers
 * read outlines, TGR lines, NGB outlines and bar groups from the per-layer drawing layers, convert
 * them, and store them in the BamBauteil slot for each layer index. GenerateBewFU chains these
 * steps: ReadFile, SyncDataOk, SyncGeom, offsetting the outlines, then WriteFile.
 */
using Melmeren;
using Microsoft.VisualBasic;
using RebarGroup;
using SharedVDraw;
using SuperControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using System.Xml;
using MiviTro.Geometry;
using MiviTro.Professional.CommandLineObjects;
using MiviTro.Professional.Constants;
using MiviTro.Professional.ConstObjects;
using MiviTro.Professional.dSettings;
using MiviTro.Professional.PtrTools;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdDialogs;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using MiviTro.Professional.vdUtilities;
using MiviTro.Render;
using MiviTro.Serialize;
using MiviTro.Threads;
using static System.Math;
using Index = Melmeren.Index;

namespace ZalbeVel;

public static partial class ObnoRio_
{


    /// <summary>
    /// Sets up the library globals in a fixed order: usage manager, then settings from file, then
    /// project and component. Any exception is caught and reported, and false is returned.
    /// </summary>
    public static bool InitializeMelmerenLIB()
    {
        try
        {
            // The program data and the language come from Build.Info and PreSettings.Language. The
            // log path is only known through the static EinsatzmgrObnoRio.Loggenpfad.
            BamGlo.Einsatzmgr = new EinsatzmgrObnoRio(new Programdaten(Build.Info.Anwendung, Build.Info.Hauptnebenversion, Build.Info.GUID, EinsatzmgrObnoRio.Loggenpfad), sprache: new((PreSettings.Language, default(BinaryNumSys))));
            if (System.IO.File.Exists(EinsatzmgrObnoRio.Loggenpfad))
                System.IO.File.Delete(EinsatzmgrObnoRio.Loggenpfad); //hier wird es nicht benutzt, in Enterprise schon

            // The settings are read from the settings file. If the read reports an error, the
            // method returns false before BamGlo.Projekt and BamGlo.Bauteil are assigned, so
            // neither is set by this call.
            BamGlo.Einstell = new BamVoreinstellungen();
            Aufgabenbericht ei = BamGlo.Einstell.Dateilesen(BamVoreinstellungen.GetDateipfad());
            if (ei.IsFehler())
            {
                MsgBox.GgfMelden(ei);
                return false;
            }

            // Project and component are created only after the settings loaded without error.
            BamGlo.Projekt = new BamProjekt(Bool3states.Nein);
            BamGlo.Bauteil = new();
            return true;
        }
        catch (Exception ex)
        {
            // Construction and file errors end up here. The message box shows only the exception
            // message, under the method name as title.
            System.Windows.Forms.MessageBox.Show(ex.Message, "InitializeMelmerenLIB");
            return false;
        }
    }


    /// <summary>
    /// Writes one contact as attributes on the "addr" node whose id equals idAttributwert. The last
    /// argument is true here, while the reading counterpart AusAttributeNeusetzen omits it and
    /// checks the result for null. The attribute names come from
    /// KontaktdatenXmlAttributnamen.Reihenfolge, and fax and email come from its nested FaxEmail
    /// pair.
    /// </summary>
    public static void ToXmlAttributes(this Kontaktdaten addr, XmlDocument doc, string idAttributwert)
    {
        XmlNode addrKnoten = doc.Nachkommensuche("addr", Sonderknoten.Alle_, ("id", idAttributwert), true);
        var r = KontaktdatenXmlAttributnamen.Reihenfolge;
        addr.NeueAttributeAnhaengen(addrKnoten, (r.Name1, r.Name2, r.Strasse, r.Plz, r.Ort, r.Land, r.Telefon, r.FaxEmail.Item1, r.FaxEmail.Item2));
    }
    /// <summary>
    /// Writes all four participants. Participant i uses the i-th element of the Reihenfolge tuple
    /// as its id value. The loop is fixed at 4, so the tuple needs at least four elements. An
    /// element that is not a string becomes null through the as cast.
    /// </summary>
    public static void ToXmlAttributes(this Baubeteiligtenkontaktinfo addresen, XmlDocument doc)
    {
        ITuple reihenfolge = (ITuple)BaubeteiligtenkontaktXmlKnotenkenner.Reihenfolge;
        for (int i = 0; i < 4; ++i)
            addresen[i].ToXmlAttributes(doc, reihenfolge[i] as string);
    }

    /// <summary>
    /// Reads one contact back from the "addr" node with the given id. If no such node exists, addr
    /// keeps its current values. For a round trip with ToXmlAttributes, the literal attribute names
    /// here must match the names in KontaktdatenXmlAttributnamen.Reihenfolge.
    /// </summary>
    public static void AusAttributeNeusetzen(this Kontaktdaten addr, XmlDocument doc, string idAttributwert)
    {
        XmlNode addrKnoten = doc.Nachkommensuche("addr", Sonderknoten.Alle_, ("id", idAttributwert));
        if (addrKnoten == null) return;
        addr.Neusetzen(addrKnoten.Attributes, "name1", "name2", "street",
           "postcode", "city", "country", "phone",
           "fax", "email");
    }


    /// <summary>
    /// Maps a Kontaktdaten component index to its translated label. Name2 reuses text 379 with " 2"
    /// appended. Any value outside the nine listed components throws ArgumentException.
    /// </summary>
    public static string UebersetzerName([ErmittlungAttribute((byte)9)] Index komponent)
    {
        return komponent.Wert switch
        {
            (byte)Kontaktdaten.Komponenten.Name1 => BamSprache.Uebersetzung(379, "Name"),
            (byte)Kontaktdaten.Komponenten.Name2 => BamSprache.Uebersetzung(379, "Name") + " 2",
            (byte)Kontaktdaten.Komponenten.Strasse => BamSprache.Uebersetzung(381, "Straße"),
            (byte)Kontaktdaten.Komponenten.PLZ => BamSprache.Uebersetzung(107, "PLZ"),
            (byte)Kontaktdaten.Komponenten.Ort => BamSprache.Uebersetzung(138, "Ort"),
            (byte)Kontaktdaten.Komponenten.Land => BamSprache.Uebersetzung(383, "Land"),
            (byte)Kontaktdaten.Komponenten.Telefon => BamSprache.Uebersetzung(384, "Telefon"),
            (byte)Kontaktdaten.Komponenten.Fax => BamSprache.Uebersetzung(385, "Fax"),
            (byte)Kontaktdaten.Komponenten.Email => BamSprache.Uebersetzung(386, "E-Mail"),
            _ => throw new ArgumentException("Index is out of range in Kontaktdaten", nameof(komponent)),
        };
    }

    /// <summary>
    /// Maps a participant index to its translated role label. Any value other than the four listed
    /// participants throws ArgumentException.
    /// </summary>
    public static string UebersetzerName([ErmittlungAttribute(4)] QuaternaryNumSys iBeteiligter)
    {
        return iBeteiligter switch
        {
            (QuaternaryNumSys)Baubeteiligtenkontaktinfo.Beteiligter.Produzent => BamSprache.Uebersetzung(375, "Produzent"),
            (QuaternaryNumSys)Baubeteiligtenkontaktinfo.Beteiligter.Besteller => BamSprache.Uebersetzung(377, "Besteller"),
            (QuaternaryNumSys)Baubeteiligtenkontaktinfo.Beteiligter.Baustelle => BamSprache.Uebersetzung(376, "Baustelle"),
            (QuaternaryNumSys)Baubeteiligtenkontaktinfo.Beteiligter.Ingenieurbuero => BamSprache.Uebersetzung(378, "Ingenieurbüro"),
            _ => throw new ArgumentException("Index is out of range in Baubeteiligtenkontaktinfo", nameof(iBeteiligter)),
        };
    }




    /// <summary>
    /// Builds a one-line title from the project number label, the translated "Name" label, Bez and
    /// Vollname, ending with a period.
    /// </summary>
    internal static string TitelBeschreibung(this IProjekt AktuellesProjekt)
    {
        return $"{SprachenMgr.ProjektNr} / {BamSprache.Uebersetzung(379, "Name")}:  {AktuellesProjekt.Bez}  {AktuellesProjekt.Vollname}.";
    }


    public static Baubeteiligtenkontaktinfo BaubeteiligtenkontaktdatenLesen(XmlDocument doc)
    {
        // Starts from a container built with an empty string. A participant whose node is missing
        // in doc keeps the values from this constructor.
        Baubeteiligtenkontaktinfo beteiligtenInfo = new("");
        ITuple reihenfolge = (ITuple)BaubeteiligtenkontaktXmlKnotenkenner.Reihenfolge;
        for (int i = 0; i < 4; ++i)
            beteiligtenInfo[i].AusAttributeNeusetzen(doc, reihenfolge[i] as string);
        
        return beteiligtenInfo;
    }

    /// <summary>
    /// Übernimmt die mit PreSettings aktualisierten Werte auch zur Melmeren.LIB.
    /// </summary>
    /// <param name="bamsettings"></param>
    public static void SyncAddresses(this BamVoreinstellungen bamsettings, int addrIndex)
    {
        // Copies the nine contact fields in place from the PreSettings address at the same index.
        // addrIndex must be valid in both arrays.
        Kontaktdaten k = bamsettings.Addresses[addrIndex];
        Kontaktdaten kOld = PreSettings.Adresses[addrIndex];
        k.Name1 = kOld.Name1;
        k.Name2 = kOld.Name2;
        k.Strasse = kOld.Strasse;
        k.PLZ = kOld.PLZ;
        k.Ort = kOld.Ort;
        k.Land = kOld.Land;
        k.Telefon = kOld.Telefon;
        k.Email = kOld.Email;
        k.Fax = kOld.Fax;
    }


    /// <summary>
    /// Übernimmt die mit PreSettings aktualisierten Werte auch zur Melmeren.LIB.
    /// </summary>
    /// <param name="bamsettings"></param>
    public static void Sync(this BamVoreinstellungen bamsettings)
    {
        // The loop runs over bamsettings.Addresses, so PreSettings.Adresses needs at least as many
        // entries, or SyncAddresses fails on indexing.
        for (int i = 0; i < bamsettings.Addresses.Length; i++)
            ObnoRio_.SyncAddresses(bamsettings, i);
        
        bamsettings.Firma1 = PreSettings.Firmenname1;
        bamsettings.Firma2 = PreSettings.Firmenname2;
        bamsettings.Logopfad = PreSettings.FirmenlogoPfad;
        // The spiral bar diameter is always stored as its metric equivalent. Spiral length and
        // language number are narrowed with a cast to short.
        bamsettings.SpiralStabdmsr = PreSettings.SpiralStabdmsr.MetrischEquiv().Dmsr;
        bamsettings.Spirallaenge = (short)PreSettings.Spirallaenge.Wert;
        bamsettings.SprachNr = (short)PreSettings.Language;
        bamsettings.Stahlguetebez = PreSettings.Stahlbez;
        bamsettings.Norm = PreSettings.NormIndex;
        bamsettings.StababstandVorsilbe = PreSettings.StababstandVorsilbe;
        // Item1 of AnzahlNachkommastellen sets the bar spacing precision and Item2 the length
        // dimension precision. Both get 5 as the second argument.
        bamsettings.StababstandGenakt = new Genauigkeitsdaten((HexadezNumSys)PreSettings.AnzahlNachkommastellen.Item1, 5);
        bamsettings.LaengenmaszGenakt = new Genauigkeitsdaten((HexadezNumSys)PreSettings.AnzahlNachkommastellen.Item2, 5);
        // The machine is built from the length value (Item2) of the Laengen row selected by
        // MaschinenIndex.
        bamsettings.BamMaschine = new BamMaschinendaten(BamMaschinendaten.Laengen[(int)PreSettings.MaschinenIndex].Item2);
        bamsettings.BenutzerEinbaubezeichnungen = PreSettings.BenutzerEinbaubezeichnungen;
        bamsettings.BenutzerTeppichEinbaubezIsPraefix = PreSettings.BenutzerTeppichEinbaubezIsPraefix;
    }
    /// <summary>
    /// Übernimmt die mit PreSettings aktualisierten Werte auch zur Melmeren.LIB.
    /// </summary>
    /// <param name="set"></param>
    public static void Sync(this BamVoreinstellungen set, bool manStabzuf, bool schreibTEC, bool save = true)
    {
        // The two flags are set before Sync, and the file is written only after Sync, so the saved
        // file holds both the flags and the PreSettings values. With save false the changes stay
        // in memory only.
        set.ManuelleStabzuf = manStabzuf;
        set.SchreibTEC = schreibTEC;
        set.Sync();
        if (save) set.Dateischreiben();
    }

    /// <summary>
    /// Keeps only the fractional part of each coordinate. The C# % operator keeps the sign, so 3.25
    /// gives 0.25 and -3.25 gives -0.25.
    /// </summary>
    public static MiviTro.Geometry.Vertexes GetPointsFraction(MiviTro.Geometry.Vertexes vertices)
    {
        MiviTro.Geometry.Vertexes points_frac = new MiviTro.Geometry.Vertexes();
        foreach (MiviTro.Geometry.gPoint point in vertices)
        {
            Double dec_x = point.x % 1;
            Double dec_y = point.y % 1;
            Double dec_z = point.z % 1;
            points_frac.Add(new MiviTro.Geometry.gPoint(dec_x, dec_y, dec_z));
        }
        return points_frac;
    }

    /// <summary>
    /// Setzt eine NGB in ihre Lage.
    /// </summary>
    /// <param name="bpb"></param>
    /// <param name="ngb"></param>
    /// <param name="lage"></param>
    /// <param name="iDirekteinhuellendeNGB"></param>
    /// <returns></returns>
    public static bool SetNGB(this BamBauteil bpb,
        (vdPolyline NGBumriss, Index LfdNrInLage) ngb,
        LageDE lage, short iDirekteinhuellendeNGB)
    {
        // Builds one non-base reinforcement from the outline's XProperties, with these defaults:
        // "pc" 1, "D" the default diameter for the document units, "Typ" 0, "offsBrb" NaN. It
        // stores the result at LfdNrInLage in the layer's collection and always returns true.
        bool doconversion = Gl.Doc().IsInImperialUnits();
        NichtGrundBewehrung ngb_ = new NichtGrundBewehrung
        {
            AnzahlNGBstaebeInGB = (short)SharedVDraw.XProperties.GetXPropInt(ngb.NGBumriss, "pc", 1),
            Dmsr = SharedVDraw.XProperties.GetXPropFLT(ngb.NGBumriss, "D", IStabdurchmesser.Default(doconversion)),
            AnzGBFaecherVorRgasse = (byte)SharedVDraw.XProperties.GetXPropInt(ngb.NGBumriss, "Typ", 0),
            IndexNgbDrunter = iDirekteinhuellendeNGB,
            AbstandZumGrundbewstab = ngb.NGBumriss.XPropZahl<double>("offsBrb", double.NaN),
            Umriss = ngb.NGBumriss.BulgenUmgewandelt().ToPolygon()
        };
        // In imperial documents, the values read above in inches are converted to millimetres in
        // one step after the object is filled.
        if (doconversion) ngb_.EinheitenUmrechnen(new MehrpraezisionsZahl<double, float>(Einheiten.FactorInToMm));
        // SetAt needs the layer's collection to exist with room for this index; SetzeNGBs creates
        // it with the full count before calling.
        bpb.NGB[(int)lage].SetAt((int)ngb.LfdNrInLage, ngb_);
        return true;
    }



    /// <summary>
    /// Setzt die NGBs einer Lage.
    /// </summary>
    /// <param name="bpb"></param>
    /// <param name="lage"></param>
    /// <param name="alleNGBumrisse"></param>
    /// <returns></returns>
    public static bool SetzeNGBs(this BamBauteil bpb, LageDE lage, vdSelection? alleNGBumrisse = null)
    {
        // Without a given selection, the NGB contours of this layer are fetched. If none come
        // back, the method returns false and the layer's previous NGB collection is left in place.
        if (alleNGBumrisse == null) alleNGBumrisse = Gl.Doc().GetContours(Bamlayerkenner.NGB, lage);
        if (alleNGBumrisse == null) return false;
        // Replaces the layer's collection, so entries from an earlier run are dropped. The new
        // collection is sized to the selection count.
        bpb.NGB[(int)lage] = new NichtGrundBewehrungEinerLage(alleNGBumrisse.Count);
        for (Index i = 0; i < alleNGBumrisse.Count; ++i) //for alle NGBs in aktueller Lage
        {
            vdPolyline iNGBumriss = alleNGBumrisse[i] as vdPolyline;
            // The smallest polyline in the same selection that contains this outline counts as the
            // NGB directly below it. Its "Nr" XProperty is stored, or -1 when there is no
            // container or no "Nr". For example, an outline inside a container with Nr 2 gets 2.
            vdPolyline? bottomUmriss = alleNGBumrisse.GetSmallestConatinerPli(iNGBumriss);
            short iNGBunter = bottomUmriss != null ? (short)SharedVDraw.XProperties.GetXPropInt(bottomUmriss, "Nr", -1) : (short)-1;
            // The selection position i is passed as LfdNrInLage, so each NGB's index in the layer
            // equals its position in the selection.
            bpb.SetNGB((iNGBumriss, i), lage, iNGBunter);
        }
        return true;
    }

    #region BamStuff
    /// <summary>
    /// Reads the TGR lines of one layer and converts them to millimetres when the document is
    /// imperial. Each line is validated on its own: an error shows a message and returns false
    /// before anything is stored, while a warning is shown and the loop continues. The whole layer
    /// is then validated once more.
    /// </summary>
    internal static bool SetzeTGR(this BamBauteil bpb, vdDocument doc, LageDE lage)
    {
        vdSelection? TGRlines = doc.GetTgrLines(lage);
        int ilage = (int)lage;
        // j counts the boundaries actually stored, and only the first j array entries are used at
        // the end.
        Teppichgrenze[] tgrs = new Teppichgrenze[TGRlines.Count]; int j = 0;
        bool doconversion = Gl.Doc().IsInImperialUnits();
        foreach (vdLine TGRline in TGRlines)
        {
            Teppichgrenze tgr = new Teppichgrenze(TGRline.ToLinie());
            // The conversion rounds to 3 decimals.
            if (doconversion) tgr.EinheitenUmrechnen(Einheiten.FactorInToMm, 3);
            Aufgabenbericht tgrTest = tgr.Validate(ilage);
            if (tgrTest.Fall.Status > 0)
            {
                if (tgrTest.IsFehler()) { MsgBox.InformError(tgrTest.Text, tgrTest.Titel); return false; }
                else MsgBox.Warn(tgrTest.Text, tgrTest.Titel);
            }
            tgrs[j++] = tgr;
        }
        // The layer's boundaries are replaced before the combined validation, so they stay
        // replaced even when that validation then returns false.
        bpb.TGR[ilage] = new TGReinerLage(j == tgrs.Length ? tgrs : tgrs[..j]);
        Aufgabenbericht liniennoch = bpb.TGR[ilage].Validate();
        if (liniennoch.Fall.Status > 0)
        {
            if (liniennoch.IsFehler()) { System.Windows.Forms.MessageBox.Show(liniennoch.Text, liniennoch.Titel, MessageBoxButtons.OK, MessageBoxIcon.Error); return false; }
            else System.Windows.Forms.MessageBox.Show(liniennoch.Text, liniennoch.Titel, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        TGRlines.Dispose();
        return true;
    }

    /// <summary>
    /// Rounds the input line's XY to 3 decimals in place, then builds and validates a boundary. In
    /// imperial documents with fallsImperialUmrechnen true, the returned boundary itself is
    /// converted to millimetres. Otherwise only a clone is converted for validation, and the
    /// returned boundary keeps document units. Returns null on a validation error; after a warning
    /// the boundary is still returned.
    /// </summary>
    internal static Teppichgrenze DefineGeom_TGR(vdLine tgrLinie, int iLage, bool fallsImperialUmrechnen = false)
    {
        tgrLinie.RundenXY(3);
        Teppichgrenze tgr = new(tgrLinie.ToLinie()), tgr_;
        if( tgrLinie.Document.IsInImperialUnits()) 
        {
            tgr_ = fallsImperialUmrechnen ? tgr : tgr.Clone();
            tgr_.EinheitenUmrechnen(Einheiten.FactorInToMm, 3);
        }
        else tgr_ = tgr;
        Aufgabenbericht ok = tgr_.Validate(iLage);
        if (ok.Fall.Status > 0)
        {
            if (ok.IsFehler()) { MsgBox.InformError(ok.Text, ok.Titel); return null; }
            MsgBox.Warn(ok.Text, ok.Titel);
        }
        return tgr;
    }
    /// <summary>
    /// Die ObnoRio-Verantwortung für die Koordinaten bleibt im SI-System.
    /// </summary>
    /// <param name="prj"></param>
    /// <returns></returns>
    public static bool SyncData(this BamProjekt bamPrj, Project prj)
    {
        // Version comes from BamGlo.Einsatzmgr, so InitializeMelmerenLIB must have run first.
        // Always returns true.
        bamPrj.Addresses = prj.Addresses;
        bamPrj.Stabdmsrn = Rundstahlmasz.GetDmsrnAus(prj.Stabdmsrn);
        bamPrj.Version = BamGlo.Einsatzmgr.EingabeObnoRioVersion.Zahl;
        bamPrj.Bez = prj.Bez;
        bamPrj.Vollname = prj.Vollname;
        bamPrj.Stahlbez = prj.Stahlbez;
        bamPrj.Rollenstuetzkorb = prj.Rollenstuetzkorb;
        bamPrj.NormIndex = prj.NormIndex;
        bamPrj.Imperialeinheiten = prj.Imperialeinheiten;
        bamPrj.StabpositionLaengentoleranz = prj.StabpositionLaengentoleranz;
        // The target list is created only if missing. Span.CopyTo throws if the target is shorter
        // than the source.
        bamPrj.BenutzerEinbaubezeichnungen ??= new();
        prj.BenutzerEinbaubezeichnungen.AsSpan().CopyTo(bamPrj.BenutzerEinbaubezeichnungen.AsSpan());
        bamPrj.BenutzerEinbaubezeichnungIsPraefix = prj.BenutzerEinbaubezeichnungIsPraefix;
        // Conversion runs once, after all fields are copied, so every copied length is scaled
        // exactly once. The support basket diameter is passed as its metric equivalent.
        if (prj.Imperialeinheiten)
            ((IProjekt)bamPrj).EinheitenUmrechnen(new MehrpraezisionsZahl<double, float>(Einheiten.FactorInToMm), prj.Rollenstuetzkorb.Stabdmsr.MetrischEquiv());
        return true;
    }
    /// <summary>
    /// Die ObnoRio-Verantwortung für die Koordinaten bleibt im SI-System.
    /// </summary>
    /// <param name="bamBt"></param>
    /// <param name="bt"></param>
    /// <param name="prj"></param>
    /// <returns></returns>
    public static Bool3states SyncDataOk(this BamBauteil bamBt, Bauteil bt, Project prj, Bool eingabenValidieren = Bool.Ja, bool zurPlattenzerlegung = true)
    {
        // If the current layer is none or all, every layer is validated; otherwise only the
        // current one. Each warning is shown and turns the result into Nein. The first error is
        // shown and returns Fehler at once, so the later reports are not displayed.
        Bool3states EingabenValidiert(BamBauteil bpb)
        {
            LageDE akt_lage = LagenMgr.Lage();
            Bool3states ok = Bool3states.Ja;
            List<Aufgabenbericht> ber = BamLage.IsKeineOrAlle(akt_lage) ? bpb.ValidateEingaben(Hauptrichtung.foo_Quer)
                                              : bpb.ValidateEingaben((int)akt_lage, Hauptrichtung.foo_Quer, true);
            if (ber != null && ber.Count > 0)
            {
                foreach (Aufgabenbericht be in ber)
                {
                    string txt = be.Text + Environment.NewLine + BamGlo.Projekt.Baunorm.Vollname();
                    if (be.Fall.Status == Angelegenheitstand.Warnung)
                    {
                        MsgBox.Warn(txt, BamSprache.Warnung_ + " " + be.Titel);
                        ok = Bool3states.Nein;
                    }
                    else
                    {
                        MsgBox.InformError(txt, BamSprache.Fehler_ + " " + be.Titel);
                        return Bool3states.Fehler;
                    }
                }
            }
            return ok;
        }

        Bool3states Ok = Bool3states.Ja;
        bool imperial = prj.UsingImperialSystem();
        try
        {
            bamBt.OrdnerPfad = bt.Ordnerpfad();
            bamBt.NGB.UebererforderlichHinausverlaengern = bt.NGB_UebererforderlichHinausverlaengern;
            bamBt.Co = bt.Co;
            bamBt.Cu = bt.Cu;
            bt.Revisionsstand.AsSpan().CopyTo((bamBt.Revisionsstand ??= new()).AsSpan());
            bt.BenutzerEinbaubezeichnungen.AsSpan().CopyTo((bamBt.BenutzerEinbaubezeichnungen ??= new()).AsSpan());
            bamBt.BenutzerEinbaubezeichnungIsPraefix = bt.BenutzerEinbaubezeichnungIsPraefix;
            bamBt.OffsetAufLageneinbaureihenfolge = bt.OffsetAufLageneinbaureihenfolge;
           
            BamLageGrundbewParams ausSeite = null;
            // SetGanzaussen is called on the input component's layers 1 and 3, using the negated
            // Ganzaussen of layers 2 and 4 and sharing ausSeite by ref. This changes bt, not
            // bamBt.
            bt.Grundbew[1].SetGanzaussen(!bt.Grundbew[2].Ganzaussen, ref ausSeite); bt.Grundbew[3].SetGanzaussen(!bt.Grundbew[4].Ganzaussen, ref ausSeite);

            bamBt.NBB[1].Positionierung = bt.PositionierungNBB[1];
            bamBt.NBB[2].Positionierung = bt.PositionierungNBB[2];
            //Schräglagerung 'OLoinks' und 'ULunrechts' (Regeln isErsteSchicht==isOben) werden schon bei der Import-Funktion berücksichtigt:
            bamBt.NBB[3].Positionierung = bt.PositionierungNBB[3];
            bamBt.NBB[4].Positionierung = bt.PositionierungNBB[4];

            bamBt.Projektbez = prj.Bez;
            bamBt.Projektvollname = prj.Vollname;
            bamBt.Stockwerk = bt.Bez;
            bamBt.Vollname = bamBt.NGB.Bauteilvollname = bt.Vollname;
            bamBt.Dicke = bt.Dicke;//in m in LIB
            // The source height is in metres or feet. For example, 2.5 m becomes 2500 mm, while 10
            // ft becomes 120 inches. ImperialInSIUmrechnen later multiplies the inch value by
            // FactorInToMm.
            bamBt.HkoteOK = bt.HkoteOK_MeterBzwFt * (imperial ? 12 : 1000);//bei hPeg immer in mm
            bamBt.UebergreifungsstoesseVersetzen = bt.StossVersetzen;
            bamBt.Stabstosslaengsversatzfaktor = bt.Stabstosslaengsversatzfaktor;
            // Any type carrying the Ebene flag is reduced to exactly Ebene, dropping its other
            // flags.
            bamBt.Typ = bt.Typ.HasFlag(MelmerenArten.Ebene) ? MelmerenArten.Ebene : bt.Typ;
            // An empty or null editor name is replaced by "un".
            bamBt.Bearbeiter = bt.Bearbeiter.IsNullOrEmpty() ? "un" : bt.Bearbeiter;
            bamBt.ZulStabendeBandoffset = prj.Stabendebandoffset;
            bamBt.FuehrendeNullenFuerTeppichLfdnr = bt.FuehrendeNullenFuerTeppichLfdnr;
            bamBt.Betonbez = bamBt.NGB.Betonbez = bt.BetonBezeichnung();
            bamBt.NGB.BetonIndex = bt.BetonIndex;
            bamBt.Fyk = BamGlo.Projekt.Baunorm.Fyk(prj.Stahlbez);
            bamBt.ZulTeppichmasse = bt.MaxTeppichmasse;
            bamBt.ZulTeppichbreite = bt.MaxTeppichbreite;
            bamBt.ZulRollenmasseProMlen = bt.TepRollLineareDichte;
            bamBt.MoeglichstMaxTeppichbreite = bt.MoeglichstMaxTeppichbreite;
            bamBt.Plattenwinkel_Grad = bt.EbenenaufstellungGrad.Austattung.Wert;
            bamBt.XAchseninklination = bt.XAchseninklination;
            bamBt.WandquerstaebeInLaengsstossbereicheNBB = bt.WandquerstaebeInLaengsstossbereicheNBB;
            // The IFC path is taken only when the component's source is IFC and IFC data is
            // actually loaded.
            bool isIfc = bt.BewQuelle.IsIFC() && Gl.IfcDaten != null;
            // For the slab split, base reinforcement comes from IFC or a clone of the component,
            // and conversion and validation follow here. Otherwise GrundbewehrungFuellen copies the valid layers from
            // the component and does the conversion itself.
            if (zurPlattenzerlegung)
            {
                // This sets the main reinforcement source on the global BamGlo.Bauteil, not on
                // bamBt.
                BamGlo.Bauteil.Hauptbewehrung = bt.BewQuelle;
                if (isIfc)
                    GrundbewehrungFuellen(bamBt, imperial, null, isIfc);
                else
                    bamBt.Grundbew = bt.Grundbew.Clone();

                // The vibration gaps are set after the base reinforcement is filled, so they
                // override whatever the fill brought along.
                bamBt.Grundbew.RuettelgasseOben = bt.m_topgap;
                bamBt.Grundbew.RuettelgasseUnten = bt.m_bottomgap;
                // In this branch, imperial values are converted here; in the other branch,
                // GrundbewehrungFuellen converts them itself because bt is passed.
                if (imperial) bamBt.ImperialInSIUmrechnen(); //auch noch die Normeinstellungen...?! nee, denn das ist das Eingabebauteil in der Theorie
                // Validation runs only in this branch and only when requested. The other branch
                // neither sets the gaps nor validates, and returns Ja.
                Ok = eingabenValidieren == Bool.Ja ? EingabenValidiert(bamBt) : Ok;
                if (Ok == Bool3states.Fehler) return Bool3states.Fehler;
            }
            else
                GrundbewehrungFuellen(bamBt, imperial, bt, isIfc);
            return Ok;
        }
        catch (Exception ex)
        {
            // Any exception is shown and mapped to Fehler. Assignments to bamBt made before the
            // exception remain.
            System.Windows.Forms.MessageBox.Show(ex.Message, "SyncDataOk");
            return Bool3states.Fehler;
        }
    }

    /// <summary>
    /// Rechnet die imperialen Eingabewerte ins SI-System um.
    /// </summary>
    public static void ImperialInSIUmrechnen(this BamBauteil bpb)
    {
        // Each call multiplies again, so it must run once per sync. Lengths use the inch-to-mm
        // factor. Mass uses the pound-to-kilogram factor (100 lb gives about 45.36 kg), and mass
        // per metre uses 1.4882 for lb/ft to kg/m.
        MehrpraezisionsZahl<double, float> zinchZuMm = new(Einheiten.FactorInToMm);
        bpb.Co *= zinchZuMm;
        bpb.Cu *= zinchZuMm;
        bpb.BewFUmrRandabstand *= zinchZuMm;
        bpb.Dicke *= zinchZuMm;
        bpb.Grundbew.EinheitenUmrechnen(zinchZuMm);
        // HkoteOK already holds inches at this point (see SyncDataOk), so the same inch factor
        // applies.
        bpb.HkoteOK *= Einheiten.FactorInToMm;
        bpb.ZulStabendeBandoffset *= zinchZuMm;
        bpb.ZulTeppichmasse *= 0.45359236001968384D; //lb->kg
        bpb.ZulTeppichbreite *= zinchZuMm;
        bpb.ZulRollenmasseProMlen *= 1.4882f; //lb/ft->kg/m ~https://www.metric-conversions.org/de/masse/pfund-pro-fu%C3%9F-in-kilogramm-pro-meter.htm
    }

    /// <summary>
    /// Creates the reinforcement field outlines for one layer. It reloads the current component and
    /// its file, syncs data with validation, and reads the outline families including rollable
    /// holes. It offsets each outer and hole outline, stores the converted fields in
    /// Bewehrungsumrisse for that layer, and writes the file. It returns the created drawing
    /// polylines, or null if a sync step fails.
    /// </summary>
    public static vdSelection GenerateBewFU(this BamBauteil bpb, LageDE lage, vdDocument doc, (float offset, bool einwaerts) eingabe)
    {
        Gl.AktuellesBauteil_DateilesenFallPfadAbweichendVomBaumstruktur();
        Bauteil bt = Gl.AktuellesBauteil;

        int ilage = (int)lage;
        bool doconversion = doc.IsInImperialUnits();
        bpb.ReadFile(Bool3states.Ja);
        if (bpb.SyncDataOk(bt, new(Control_.Null), Bool.Ja) == Bool3states.Fehler) return null;
        // Only the plan outline and the rollable holes are synced here; the families returned
        // drive the loop below.
        if (!bpb.SyncGeom(doc, true, false, true, out List<vdBamPolyfamilie> polyfamilien, lage)) return null;

        var bc = Gl.IfcDaten?.Bewehrungen[ilage];
        float offset; Bewehrungsquellen zurBFUundBewehrung;
        // IFC is used only when the component's source is IFC and the layer's container has bar
        // families. In that case the offset is 0 and the field outline follows the concrete
        // outline directly. A null container is covered by IsNullOrEmptyBisStabfamilien.
        if (!bt.BewQuelle.IsIFC() || bc.IsNullOrEmptyBisStabfamilien())
        {
            offset = eingabe.offset;
            zurBFUundBewehrung = Bewehrungsquellen.ggfWnNormNormal;
        }
        else
        {
            offset = 0;
            zurBFUundBewehrung = Bewehrungsquellen.IFC;
        }
        bpb.BewFUmrRandabstand = offset;
        double offsetDbl = offset;
        bpb.BewFUmrRandabstandIsBetondeckungZumRand = eingabe.einwaerts;
        bpb.Hauptbewehrung = zurBFUundBewehrung;//ansonsten landet hier unbeabsichtigt immer Ifc 

        vdSelection BFUvertexlists = new();
        // Replaces the layer's reinforcement fields with a new empty collection before filling.
        BamPolyfamilien<Bewehrungsfeld> bamBfus = bpb.Bewehrungsumrisse[ilage] = new();
        int fehleranzahl = 0;
        // The factor is 1 for metric documents, and the IsEinsDBL check then skips conversion.
        MehrpraezisionsZahl<double, float> imperialeToMetrische = new(doconversion ? Einheiten.FactorInToMm : 1);
        for (int i = 0; i < polyfamilien.Count; ++i)
        {
            vdBamPolyfamilie polyfamilie = polyfamilien[i];

            // The outer outline gets the flag offset >= 0, while LochumrisseBilden passes offset < 0 for holes,
            // so the same offset has opposite direction flags for outer and inner outlines.
            vdPolyline outerPolyCL = polyfamilie.Aussenumriss.BfuOffset(offsetDbl, offsetDbl >= 0, doc);
            BFUvertexlists.Add(outerPolyCL);
            // In the IFC case, the "xaxis" XProperty is set before ToBewehrungsfeld reads it.
            // Without this step the field would get NaN as its axis inclination. The index is
            // guarded against the IFC component count.
            if (zurBFUundBewehrung == Bewehrungsquellen.IFC && i < Gl.IfcDaten.Bauteile.Count) SharedVDraw.XProperties.SetXPropZahl<double>(outerPolyCL, "xaxis", Gl.IfcDaten.Bauteile[i].StabQuerrichtungsInklinationen[ilage]);
            BamPolyfamilie<Bewehrungsfeld> apply = new(
                outerPolyCL.ToBewehrungsfeld(),
                LochumrisseBilden(polyfamilie.Normalloecher, false, offsetDbl, doc, ref fehleranzahl, ref BFUvertexlists),
                LochumrisseBilden(polyfamilie.Ueberrollloecher, true, offsetDbl, doc, ref fehleranzahl, ref BFUvertexlists));
            // Only the stored fields are converted. The polylines returned in BFUvertexlists stay
            // in document units.
            if (!imperialeToMetrische.IsEinsDBL)
                apply.EinheitenUmrechnen(imperialeToMetrische, 3);
            bamBfus.Add(apply);
        }
        // Empty holes and holes whose outline failed are only counted in LochumrisseBilden. One message after the
        // loop reports them, and the file is still written.
        if (fehleranzahl != 0)
            System.Windows.Forms.MessageBox.Show(
                BamSprache.Uebersetzung(1235,"Für die Löcher konnte kein Bewehrungsfeldumriss generiert werden!") + Environment.NewLine
                + BamSprache.Uebersetzung(1234,"Zu jedem Loch muss es genau einen Bewehrungsfeldumriss geben!") + Environment.NewLine
                + BamSprache.Uebersetzung(1237,"Wenn die Löcher zu eng aneinander liegen, müssen Sie diese zusammenfassen!"));
        // The file is written even when some hole outlines failed.
        bpb.WriteFile();
        return BFUvertexlists;
    }
    /// <summary>
    /// Ändert die Reihenfolge der Vertices. Die Vertices werden "umgeschmissen". Zwischen den
    /// Positionen von Vertices vor dem Start-Vertex und denen nach dem Start-Vertex, 
    /// werden die Positionen vertauscht. Die Reihenfolge der Vertices, die vor der Stelle liegen das Start-Vertex bleibt
    /// erhalten und die Reihenfolge der Vertices, die nach der Start-Vertex-Stelle bleibt ebenso erhalten. Der Anfang 
    /// und das Ende des Polygons liegen jetzt nach der Ausführung bei der Start-Vertex-Stelle. 
    /// </summary>
    /// <param name="poly"></param>
    /// <param name="startIndex"></param>
    /// <returns></returns>
    public static Vertexes PolyCyclicReverse(Vertexes poly, int startIndex)
    {
        List<gPoint> LL = new();

        foreach (gPoint p in poly) LL.Add(p);
        Vertexes newpoly = new();

        if (LL.Count == 0)
            return null;
        if (LL.Count == 1 || startIndex == 0)
        {
            LL.Reverse();
            foreach (gPoint p in LL) newpoly.Add(p);
            return newpoly;
        }
        int beforestart = startIndex - 1;
        List<gPoint> tmp = new();

        for (int i = beforestart; i >= 0; i--)
            tmp.Add(LL.ElementAt(i));

        LL.RemoveRange(0, beforestart+1);
        LL.Reverse();

        foreach (gPoint p in LL) tmp.Add(p);

        foreach (gPoint p in tmp) newpoly.Add(p);

        return newpoly;
    }
    /// <summary>
    /// Same algorithm on integers. For example, [0,1,2,3] with startIndex 1 gives [0,3,2,1].
    /// </summary>
    public static List<int> IntListCyclicReverse(List<int> poly, int startIndex)
    {
        List<int> LL = new();

        foreach (int p in poly) LL.Add(p);
        List<int> newpoly = new();

        if (LL.Count == 0)
            return null;
        if (LL.Count == 1 || startIndex == 0)
        {
            LL.Reverse();
            foreach (int p in LL) newpoly.Add(p);
            return newpoly;
        }
        int beforestart = startIndex - 1;
        List<int> tmp = new();

        for (int i = beforestart; i >= 0; i--)
            tmp.Add(LL.ElementAt(i));

        LL.RemoveRange(0, beforestart+1);
        LL.Reverse();

        foreach (int p in LL) tmp.Add(p);

        foreach (int p in tmp) newpoly.Add(p);

        return newpoly;
    }


    /// <summary>
    /// Rebuilds the carpet's bar groups from the drawing's Stabgruppe objects whose element number
    /// equals absTepNr. Without a given selection, the bar group layer of this layer is searched,
    /// and that layer object is disposed at the end. Groups are scaled to millimetres when the
    /// document is imperial, and gaps in the longitudinal/transverse coordinates are removed over
    /// the whole list afterwards.
    /// </summary>
    public static void ResetStabgruppen(this BamTeppich t, int absTepNr, vdDocument doc, LageDE lage, vdSelection? selStabgruppen = null)
    {
        //https://mivitro.com/doc/pro/8.14/html/T_MiviTro_Professional_vdPrimaries_vdLayer.htm
        //https://mivitro.com/doc/pro/8.14/html/M_MiviTro_Professional_vdCollections_vdSelection_Select.htm
        vdLayer layer = null;
        if (selStabgruppen == null)
        {
            layer = LayerMgr.Get(Bamlayerkenner.BarGroups, lage, doc);
            selStabgruppen = doc.GetObjects(layer.Name.ToZeichenfolge(), "Stabgruppe"); //nicht: perflayer.GetObjects()!, denn für ifc ist das hier auf StabgruppenLayern, 
        }
        bool doconvert = (lage == LageDE.Oben || lage == LageDE.Unten); //Q-Stäbe Transponieren denn Achtung! Stabzufuehrung VertikalTranspose ist orig. Eigenschaft
        bool doconversion = doc.IsInImperialUnits();
        t.Stabgruppen.Clear();
        // Capacity is set for the whole selection, although only groups of this carpet are kept.
        t.Stabgruppen.Capacity = selStabgruppen.Count;
        MehrpraezisionsZahl<double, float> imperialeToMetrische = new(doconversion ? Einheiten.FactorInToMm : 1);
        using (gPoints piple = new())
        {
            Matrix transformation = null, transformation0 = null;
            foreach (Stabgruppe oldbgr in selStabgruppen) //selBarGroups
            {
                if (oldbgr.ElemLfdNr() != absTepNr) continue;
                
                // Both matrices are passed by ref and kept across iterations, so each call sees
                // the values left by the previous group. piple is reused as the shared point
                // buffer.
                oldbgr.AussenknotenImBezugAufSchleifentreffer0wcs(ref transformation, piple!, ref transformation0);
                BamStabgruppe bgr = Stabgruppe.BamStabgrp(piple!, Stabgruppe.IsVert(), oldbgr.Dmsr(), oldbgr.Manzuf(), oldbgr.Stababstand(), true, oldbgr.Zusatzbeschriftung(), oldbgr.Verlegungskategorie()); //hier mal ohne manzuf-Vorjustieren zu versuchen
                
                bgr.QuerrichtungsInklination = oldbgr.InklinationRefBaselineWCS();
                // IsVert is overwritten from the layer (true for Oben and Unten), replacing the
                // value given to BamStabgrp.
                bgr.IsVert = doconvert;
                if (!imperialeToMetrische.IsEinsDBL)
                {
                    bgr.Skalieren(imperialeToMetrische);
                    // After scaling, transverse measures are reset and longitudinal measures
                    // rounded, so they match the scaled coordinates.
                    bgr.ResetQuermasze(true);
                    bgr.LaengsmaszeRunden(false);
                }
                
                t.Stabgruppen.Add(bgr);
            }
        }
        BamStabgruppe_.LueckeInLTKoordEntf(t.Stabgruppen);
        layer?.Dispose();
    }
    /// <summary>
    /// Same layer lookup as ResetStabgruppen, but returns the matching drawing objects unconverted.
    /// </summary>
    public static List<Stabgruppe> GetBargroups(int tepLfdNr, vdDocument doc, LageDE lage, vdSelection? selStabgruppen = null)
    {
        vdLayer layer = null;
        if (selStabgruppen == null)
        {
            layer = LayerMgr.Get(Bamlayerkenner.BarGroups, lage, doc);
            selStabgruppen = doc.GetObjects(layer.Name.ToZeichenfolge(), "Stabgruppe"); //nicht: perflayer.GetObjects()!, denn für ifc ist das hier auf StabgruppenLayern, 
        }
        List<Stabgruppe> BarGrps = new();
        foreach (Stabgruppe oldbgr in selStabgruppen)
            if (oldbgr.ElemLfdNr() == tepLfdNr) BarGrps.Add(oldbgr);
        BarGrps.TrimExcess();
        layer?.Dispose();
        return BarGrps;
    }
    public static Vector Rolloutgerade(this BamTeppich t) => t.Rolloutgerade(t.Rahmen());
    /// <summary>
    /// The roll direction unit vector times the absolute frame width, so a negative width gives the
    /// same length.
    /// </summary>
    public static Vector Rolloutgerade(this BamTeppich t, in OrientRechteck rahmen)
    {
        return t.RollrichtungEV().Normalized() * Abs(rahmen.Breite);
    }
    /// <summary>
    /// Rollrichtung des Teppichs als Einheitsvektor.
    /// </summary>
    public static Vector RollrichtungEV(this BamTeppich t)
    {
        // Only the first bar group's inclination is used, so Stabgruppen must not be empty. The
        // vector is reversed and then normalised.
        Vektor inkl = new Vektor(((Trapez)t.Stabgruppen[0]).QuerrichtungsInklination, true); //Neigung nimmt immer die erste
        inkl = inkl.Umgekehrt();

        return inkl.Normiert().ToVector();
    }
    /// <summary>
    /// Moves the frame centre back by half the width against the roll direction. For example,
    /// centre (10,5), width 4 and direction (1,0) give (8,5). The extra offset, if any, is added
    /// afterwards.
    /// </summary>
    public static gPoint InsertionPt(this BamTeppich t, in OrientRechteck rahmen, Vector extraOffset = null)
    {
        Vector rollrichtung = t.RollrichtungEV();
        Punkt mitte = rahmen.Mitte();
        gPoint basis = (mitte.TOgPoint() - (gPoint)(rollrichtung * Abs(rahmen.Breite) * 0.5f));
        if ((gPoint)extraOffset != null) basis += (gPoint)extraOffset;
        return basis;
    }
    /// <param name="bpb"></param>
    /// <param name="doc"></param>
    /// <param name="syncGrundriss"></param>
    /// <param name="syncBewFU"></param>
    /// <param name="syncUeberrollGrundriss"></param>
    /// <param name="polyfamilien"></param>
    /// <param name="lage">
    /// Ohne Lage wird nur der Grundriss aktualisiert. Mit einer Lage werden auch die Bewehrungsfeldumrisse
    /// dieser Lage aktualisiert.
    /// </param>
    /// <returns></returns>
    internal static bool SyncGeom(this BamBauteil bpb, vdDocument doc, bool syncGrundriss, bool syncBewFU, bool syncUeberrollGrundriss,
        out List<vdBamPolyfamilie> polyfamilien, LageDE lage = LageDE.Undefiniert)
    {
        // The out list starts empty and holds the families fetched last: the plan families, or the
        // BewF families when syncBewFU is set.
        int ilage = (int)lage;
        polyfamilien = new List<vdBamPolyfamilie>();
        if (syncGrundriss)
        {
            polyfamilien = doc.GetPolyfamilien(Bamlayerkenner.Grundriss, default, false);
            if (syncUeberrollGrundriss)
                vdPolyExts.InnenumrisseZuordnen(polyfamilien, doc.GetUeberrollbareloecher(lage), out _, false);

            // Concrete outlines are replaced in the slot at ilage; for ilage 0 the method stops
            // right after this block.
            bpb.Betonumrisse[ilage].Clear();
            foreach (vdBamPolyfamilie gru in polyfamilien)
                bpb.AddUmrissfamilie<Polygon>(gru, lage);
        }
        if (ilage == 0) return true; //reine Grundriss-Aktualisierung
        vdSelection? BFUvertexlists = null;
        vdSelection normalloecher = new();//nach Default-Konstruktion ist das Vergleichs-Objekt nicht null
        if (syncBewFU)
        {
            polyfamilien = doc.GetPolyfamilien(Bamlayerkenner.BewF, lage, false, Bool.Ja);

            // Rollable holes are assigned to the reinforcement field families in the same way as
            // for the plan, before the fields are replaced.
            vdPolyExts.InnenumrisseZuordnen(polyfamilien, doc.GetUeberrollbareloecher(lage), out _, false);
            bpb.Bewehrungsumrisse[ilage].Clear();
            foreach (vdBamPolyfamilie bfu in polyfamilien)
                bpb.AddUmrissfamilie<Bewehrungsfeld>(bfu, lage);
        }

        BFUvertexlists?.Dispose();
        normalloecher.Dispose();
        return true;
    }
    /// <summary>
    /// Rounds every vertex in place.
    /// </summary>
    internal static void Runden(this Vertexes vertices, byte dezimal)
    {
        for (int i = 0; i < vertices.Count; i++)
            ((gPoint)vertices[i]).Runden(dezimal);
    }
    internal static List<Punkt> ToPunkteL(this Vertexes vertices)
    {
        List<Punkt> punkte = new(vertices.Count);
        for (int i = 0; i < vertices.Count; i++)
            punkte.Add(((gPoint)vertices[i]).ToPunkt());
        return punkte;
    }
    /// <summary>
    /// An invalid end index means up to the last vertex. The caller's buffer is reused, sliced to
    /// the exact count, when long enough; otherwise a new array is allocated. Vertices are copied
    /// upward from start.
    /// </summary>
    internal static Span<Punkt> ToPunkte(this Vertexes vertices, Index start, [Optional, DefaultParameterValue(-1)] Index ende, Span<Punkt> puffer = default)
    {
        if (ende.Ungueltig(vertices.Count)) ende = vertices.LastIndex();
        int i = CollectionExts.Count_minTOmax(start, ende);
        if (puffer.Length < i) puffer = new Punkt[i];
        else puffer = puffer.Slice(0, i);
        int k = start;
        for (int j = 0; j < puffer.Length; j++)
            puffer[j] = ((gPoint)vertices[k++]).ToPunkt();
        return puffer;
    }
    /// <summary>
    /// Same copy as the span overload, but always into a new array and without end-index
    /// validation.
    /// </summary>
    internal static Punkt[] ToPunkte(this Vertexes vertices, Index start, Index ende)
    {
        Punkt[] puffer = new Punkt[CollectionExts.Count_minTOmax(start, ende)];
        int k = start;
        for (int j = 0; j < puffer.Length; j++)
            puffer[j] = ((gPoint)vertices[k++]).ToPunkt();
        return puffer;
    }
    /// <summary>
    /// Wandelt die Vertices in ein Polygon um; ein überflüssiger letzter Knoten wird bei gültiger Toleranz weggelassen.
    /// </summary>
    /// <param name="vertices"></param>
    /// <param name="zumEntfernenUeberfluessigesLetzters_ansonstenNaN"></param>
    public static Polygon ToPolygon(this Vertexes vertices, [Optional, DefaultParameterValue(0.001)] TasksguenstigeToleranz<double> zumEntfernenUeberfluessigesLetzters_ansonstenNaN)
    {
        // With a NaN tolerance all vertices are kept. Otherwise the count is reduced by the
        // AsBinaryNum value of the check on whether the last vertex is superfluous. The default
        // tolerance is 0.001.
        Polygon polygon = new(double.IsNaN(zumEntfernenUeberfluessigesLetzters_ansonstenNaN.Tolerance) ? vertices.Count : vertices.Count - vertices.LetzterKnotenIsFuerPolygonUeberflüssig(zumEntfernenUeberfluessigesLetzters_ansonstenNaN.Tolerance).AsBinaryNum());
        for (int j = 0; j < polygon.Knoten.Length; j++)
        {
            polygon.Knoten[j] = ((gPoint)vertices[j]).ToPunkt();
        }
        return polygon;
    }
    public static Polygon ToPolygon(this vdPolyline poly) => poly.VertexList.ToPolygon();
    public static Punkt[] ToBewFU(this vdPolyline vdPoly)
    {
        return Umrissknoten(vdPoly);
    }
    /// <summary>
    /// fl: Bezeichnung wurde der Konvention aus ObnoRio_Base.prg bewußt übernommen.
    /// </summary>
    /// <returns></returns>
    public static Polygon ToBewehrungsfeldumriss(this vdPolyline vdPoly) => new(vdPoly.ToBewFU());
    /// <summary>
    /// cH(): Bezeichnung wurde der Konvention aus ObnoRio_Base.prg bewußt übernommen.
    /// </summary>
    /// <returns></returns>
    public static Bewehrungsfeld ToBewehrungsfeld(this vdPolyline vdPoly)
    {
        return new(
            SharedVDraw.XProperties.XPropZahl<float>(vdPoly, "xaxis", float.NaN), 
            SharedVDraw.XProperties.GetXPropBewehrung(vdPoly),
            SharedVDraw.XProperties.XPropZahl<float>(vdPoly, "overlap", 0f), 
            vdPoly.ToBewFU());
    }
    /// <summary>
    /// Rechteck takes left, right, bottom, top, in that order.
    /// </summary>
    public static Rechteck ToRechteck(this Box box)
        => new(box.Left, box.Right, box.Bottom, box.Top);
    public static Rechteck ToRechteck(this Box box, byte anzahlNkommast)
        => box.ToRechteck().Gerundet(anzahlNkommast);
    public static vdRect ToRect(this OrientRechteck rechteck, vdDocument doc)
        => new(doc, rechteck.Einfuegept.TOgPoint(), rechteck.Breite, rechteck.Hoehe, rechteck.NeigungDerBreiteInRad);
    /// <summary>
    /// An axis-parallel rectangle: lower left corner as insertion point, rotation 0.
    /// </summary>
    public static vdRect ToRect(this Rechteck rechteck, vdDocument doc)
    {
        Punkt untenLinks = rechteck.UntenLinks();
        return new(doc, untenLinks.TOgPoint(), rechteck.Breite, rechteck.Hoehe, 0);
    }
    /// <summary>
    /// The x axis follows the rectangle's Rotation, and the y axis is its perpendicular.
    /// </summary>
    public static (Vektor xaxis, Vektor yaxis) Richtungsvektoren_EV(this vdRect rect)
    {
        Vektor xaxis = new(rect.Rotation, true);
        return (xaxis, xaxis.Perpendikular(false));
    }
    /// <summary>
    /// Starts at the insertion point and moves half the width along the x axis, then half the
    /// height along the y axis, so rotated rectangles are handled.
    /// </summary>
    public static Punkt Mitte(this vdRect rect)
    {
        (Vektor xaxis, Vektor yaxis) = rect.Richtungsvektoren_EV();
        Punkt mitte = rect.InsertionPoint.ToPunkt();
        return mitte.NaechsterInEinheitsrichtung(ref xaxis, rect.Width * 0.5)
            .NaechsterInEinheitsrichtung(ref yaxis, rect.Height * 0.5);
    }
    /// <summary>
    /// Length of the dimensions becomes the rectangle's height.
    /// </summary>
    public static vdRect? New(vdDocument doc, Punkt einfuegept, in Abmessungen<double> abm, double breitenneigungRad = 0, bool einfugePtIsZentrum = false)
       => New(doc, einfuegept, abm.Breite, abm.Laenge, breitenneigungRad, einfugePtIsZentrum);

    public static vdArc ToArc(this Kreisbogen bogen, vdDocument doc)
    {
        return new(doc, bogen.Zentrum.TOgPoint(), bogen.Radius, bogen.StartWinkel, bogen.EndWinkel);
    }
    [Ermittlung("Überladung von BoxInBox, weil IsEmpty manchmal nicht stimmt.")]
    public static bool IsIn(this Box container, Box box, bool checkIsEmptyProperty)
    {
        if (checkIsEmptyProperty == false) //ev gehts ohnehin nur um Max
        {
            return container.Min.x >= box.Min.x && container.Min.x <= box.Max.x
                && container.Max.x >= box.Min.x && container.Max.x <= box.Max.x
                && container.Min.y >= box.Min.y && container.Min.y <= box.Max.y
                && container.Max.y >= box.Min.y && container.Max.y <= box.Max.y;
        }
        return container.BoxInBox(box);
    }
    public static gPoint UpperRight(this Box box)
        => new(box.Right, box.Top);
    public static gPoint LowerLeft(this Box box)
        => new(box.Left, box.Bottom);
    public static Punkt Untenlinks(this Box box)
        => new(box.Left, box.Bottom);
    /// <summary>
    /// Both coordinates are shifted by the same delta.
    /// </summary>
    public static gPoint LowerLeft(this Box box, double deltaKoordinaten)
        => new(box.Left + deltaKoordinaten, box.Bottom + deltaKoordinaten);

    /// <summary>
    /// Liefert für eine offene Polylinie mit genau zwei Knoten die entsprechende Linie, sonst null.
    /// </summary>
    /// <param name="poly"></param>
    /// <returns></returns>
    public static vdLine? AsLine(this vdPolyline poly)
        => poly.VertexList.Count == 2 && poly.Flag != VdConstPlineFlag.PlFlagCLOSE ? new vdLine(poly.Document, poly.VertexList[0], poly.VertexList[1]) : null;

    #endregion BamStuff
}
