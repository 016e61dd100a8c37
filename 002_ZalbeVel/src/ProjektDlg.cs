using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Melmeren;
using SuperControls;
using MiviTro.Professional.vdObjects;

namespace ZalbeVel;

/// <summary>
/// Dialog des Projektknotens: Projektnummer und -bezeichnung (globs.Nr, globs.desc) der Project.prj,
/// aus denen auch der Projektordnername entsteht, und der Dateipfad. Die übrigen Projektdaten
/// schreibt <see cref="Project.SaveFields"/>.
/// </summary>
public sealed class ProjektDlg : GenericForm
{
    private readonly SuperCombo projektnr;
    private readonly SuperCombo projektbez;

    /// <summary>Zeigt den Dateipfad der Projektdatei; wird beim Umbenennen des Projektordners nachgeführt.</summary>
    internal readonly TextBox filename;

    public ProjektDlg()
    {
        Name = nameof(ProjektDlg);
        // Kennung dieses Dialogs für das Schreiben der Kontaktdaten in die Projektdatei (GenericForm.KontaktdatenUndVersionSchreiben).
        Tag = "Project";
        FormBorderStyle = FormBorderStyle.None;
        ControlBox = false;
        Dock = DockStyle.Fill;
        ClientSize = new Size(560, 160);

        var raster = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2, Padding = new Padding(12) };
        raster.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 160));
        raster.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));

        projektnr = NeuesFeld(SuperCombo.KurzbezeichnungXmlAdresse, 120);
        projektbez = NeuesFeld(SuperCombo.VollnameXmlAdresse, 360);
        filename = new TextBox { ReadOnly = true, BorderStyle = BorderStyle.None, Width = 380 };

        Zeile((796, "Nr."), projektnr);
        Zeile((379, "Name"), projektbez);
        Zeile((741, "Dateiname mit Pfad"), filename);
        Controls.Add(raster);

        // Verlässt die Maus ein geändertes Namensfeld, wird der Projektordner nach Rückfrage umbenannt.
        projektnr.ComboBoxxMouseLeave((s, e) => Ordnernamen_Nachfuehren((projektnr, BinaryNumSys.Dez), projektbez), Schaltzustand.Ein);
        projektbez.ComboBoxxMouseLeave((s, e) => Ordnernamen_Nachfuehren((projektbez, BinaryNumSys.A0), projektnr), Schaltzustand.Ein);

        void Zeile((int satznr, string deutsch) beschriftung, Control feld)
        {
            raster.Controls.Add(new Label { Text = beschriftung.deutsch, Tag = beschriftung.satznr, AutoSize = true, Anchor = AnchorStyles.Left });
            raster.Controls.Add(feld);
        }
    }

    /// <summary>
    /// Übersetzt erst beim Laden: der Dialog entsteht in <see cref="Gl.Initialize"/> vor dem Bibliotheksstart, der die Sprachdatei liest.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        Text = BamSprache.Uebersetzung(1402, "Projektdatei");
        foreach (var beschriftung in Controls.OfType<TableLayoutPanel>().SelectMany(r => r.Controls.OfType<Label>()))
            if (beschriftung.Tag is int satznr)
                beschriftung.Text = BamSprache.Uebersetzung(satznr, beschriftung.Text);
        base.OnLoad(e);
    }

    private static SuperCombo NeuesFeld(string xmlAdresse, int breite) => new()
    {
        XmlAdresse = xmlAdresse,
        Input = InputTyp.BamFolderName,
        EmptyInputOK = Melmeren.Bool.Falsch,
        DropDownStyle = ComboBoxStyle.Simple,
        Width = breite,
    };

    public override void AfterInitFields(XmlDocument doc, vdPrimary ent)
    {
        if (DateipfadXML is string dateipfad)
            filename.Text = dateipfad;
    }

    private void Ordnernamen_Nachfuehren((SuperCombo feld, BinaryNumSys anordnung) geaendert, SuperCombo andererNamensteil)
    {
        if (XmlFormGeneric.Bauaufsichtsebenenbez_MouseLeave_Ordnernameupdate(geaendert, Bauaufsichtsebene.Projekt, andererNamensteil.ComboboxText(),
                Gl.AktuellesProjekt, filename, out var pfade) != FileMgmtErrorCode.None || pfade.altordnerpfad.Length == 0 || pfade.neuordnerpfad.Length == 0)
            return;

        Gl.AkvivesDocumentPfadAnpassen(pfade.altordnerpfad, pfade.neuordnerpfad);
        BaumansichtMgr.Projektknoten()?.Text = Gl.AktuellesProjekt.Nodename();
    }

    /// <summary>
    /// Füllt die Adressfelder eines Kontaktpanels aus einer Vorlagendatei (*.prj, gespeichert über
    /// "Daten als Vorlage speichern"), die die Adresse am Platz <paramref name="index"/> enthält.
    /// </summary>
    internal static void SetzeKontaktdaten(Control panel, Melmeren.Index index)
    {
        var adrstr = BamSprache.Uebersetzung(1120, "Adresse");
        var titel = adrstr + ": " + BamSprache.Uebersetzung(1650, "Quelle auswählen");
        if (index.Ungueltig(4))
        {
            MsgBox.Stop(BamSprache.Uebersetzung(1816, "Die Quelle stimmt nicht mit dem Ziel überein."), titel);
            return;
        }

        var dateipfad = WinExplorer.BenutzerDateipfadauswahl("PRJ (*.prj)|*.prj", titel);
        if (dateipfad is null)
            return;

        var vorlage = new Project { GelesenePlannerkontaktdatenBehalten = true };
        if (vorlage.ReadFile(dateipfad).Item1 != FileMgmtErrorCode.None)
        {
            MsgBox.InformError(BamSprache.Uebersetzung(785, dateipfad.ToZeichenfolge()), titel);
            return;
        }

        var kontakt = vorlage.Addresses[(int)index];
        var xmlAdressenArray = KontaktdatenXmlAttributnamen.XmlAdressen((QuaternaryNumSys)index.Wert).ToArray9();
        ReadOnlySpan<string> xmlAdressen = xmlAdressenArray;
        foreach (var feld in panel.Controls.OfType<SuperCombo>())
        {
            var komponente = (Melmeren.Index)xmlAdressen.IndexOf(feld.XmlAdresse);
            if (!komponente.Ungueltig(9))
                feld.Text = kontakt[komponente];
        }
    }
}
