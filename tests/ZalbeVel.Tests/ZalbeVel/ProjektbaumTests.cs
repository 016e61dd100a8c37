using Melmeren;
using Xunit;
using ZalbeVel.Tests.Melmeren;

namespace ZalbeVel.Tests.ZalbeVel;

/// <summary>The project tree: selecting a node opens its dialog; reloading rebuilds the tree from the files.</summary>
[Collection(nameof(Programmzustand))]
public class ProjektbaumTests
{
    [Fact]
    public void Knoten_oeffnen_ihre_Dialoge_und_Neuladen_baut_den_Baum_aus_den_Dateien() => BefehlTests.ImProgramm(fenster =>
    {
        var baum = fenster.Navigationsbaum;
        baum.SelectedNode = baum.Nodes[0];
        Assert.Same(Gl.ProjectDlg, GenericForm.Aktiv);

        fenster.SyncBaumstruktur.PerformClick();
        var bauteil = Assert.Single(Assert.Single(baum.Nodes.Cast<TreeNode>()).Nodes.Cast<TreeNode>());
        Assert.EndsWith(Bauteil.DateinameXML, bauteil.Tag.ToString());

        baum.SelectedNode = bauteil;
        Assert.Same(Gl.BauteilDlg, GenericForm.Aktiv);
        // The next node of a new component is its first phase.
        fenster.TB_next.PerformClick();
        Assert.Equal((string)Bamlayerkenner.Prep, baum.SelectedNode.Tag.ToString());
    });

    [Fact]
    public void Erweiterte_Einstellungen_des_Bauteils_zeigen_die_Texte_ihrer_Satznummern() => BefehlTests.ImProgramm(fenster =>
    {
        // The component node's dialog: its "extended" button opens the extended settings, whose designer texts and
        // tooltips are sentence numbers of bamteclang.ran; the user reads them and closes the dialog.
        (string IfcPlanung, string UnsicherTooltip) gelesen = default;
        using var leser = new System.Windows.Forms.Timer { Interval = 100 };
        leser.Tick += (_, _) =>
        {
            if (Application.OpenForms.OfType<MelmerenEinstellungEweitert>().FirstOrDefault() is not { Visible: true } dlg) return;
            leser.Stop();
            var tooltip = (ToolTip)typeof(MelmerenEinstellungEweitert).GetField("toolTipEw", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!.GetValue(dlg)!;
            gelesen = (dlg.Controls.Find("cbIfc", true)[0].Text, tooltip.GetToolTip(dlg.Controls.Find("unsicherModus", true)[0]));
            dlg.Close();
        };
        leser.Start();
        fenster.Navigationsbaum.SelectedNode = fenster.Navigationsbaum.Nodes[0].Nodes[0];
        ZeichnenTests.Klicken(Gl.BauteilDlg.Controls.Find("eweitert", true)[0]);

        // In the language the program runs in: the records' texts, neither their numbers nor empty records.
        Assert.Equal((BamSprache.Uebersetzung(1573), BamSprache.Uebersetzung(1576)), gelesen);
        Assert.All([gelesen.IfcPlanung, gelesen.UnsicherTooltip], Assert.NotEmpty);
    });

    [Fact]
    public void Voreinstellungen_mit_OK_schreiben_die_Settings_xml() => BefehlTests.ImProgramm(fenster =>
    {
        // The user changes the planner's town and the grip size in the settings dialog and confirms.
        ImEinstellungsdialog(fenster, "OK", ("plannerOrt", "Bonn"), ("auswahlgriffgroesse", "7"));

        var einstellungen = System.Xml.Linq.XDocument.Load(PreSettings.Dateipfad).Root!;
        Assert.Equal("Bonn", einstellungen.Elements("addr").Single(a => (string)a.Attribute("id") == "engineer").Attribute("city")!.Value);
        Assert.Equal("7", einstellungen.Element("CAD")!.Attribute("gripsize")!.Value);
        // OK reads the file back into the settings in memory.
        Assert.Equal(7, PreSettings.Auswahlgriffgroesse);
    });

    [Fact]
    public void Voreinstellungen_zuruecksetzen_gibt_die_Werkseinstellungen_zurueck() => BefehlTests.ImProgramm(fenster =>
    {
        ImEinstellungsdialog(fenster, "OK", ("plannerOrt", "Bonn"), ("auswahlgriffgroesse", "7"), ("cBoxStababstandVorzeichen", "@"));
        var stammordner = PreSettings.Stammordnerpfad;

        // The user resets (answering the question Yes) and confirms.
        ImEinstellungsdialog(fenster, "reset");

        var einstellungen = System.Xml.Linq.XDocument.Load(PreSettings.Dateipfad).Root!;
        Assert.Equal("Muster-town", einstellungen.Elements("addr").Single(a => (string)a.Attribute("id") == "engineer").Attribute("city")!.Value);
        Assert.Equal(("10", "-"), (einstellungen.Element("CAD")!.Attribute("gripsize")!.Value, einstellungen.Element("Rf")!.Attribute("spcPrefix")!.Value));
        Assert.Equal(stammordner, einstellungen.Element("globs")!.Attribute("root")!.Value);
    });

    /// <summary>Opens the settings from the tool bar; the user types <paramref name="eingaben"/>, then presses
    /// <paramref name="taste"/> (after reset answering its question Yes) and OK.</summary>
    private static void ImEinstellungsdialog(ParentMDI fenster, string taste, params (string Feld, string Text)[] eingaben)
    {
        using var nutzer = new System.Windows.Forms.Timer { Interval = 100 };
        nutzer.Tick += (_, _) =>
        {
            if (Application.OpenForms.OfType<VoreinstellungenDlg>().FirstOrDefault() is not { Visible: true } dlg) return;
            nutzer.Stop();
            foreach (var (feld, text) in eingaben) ((SuperControls.SuperCombo)dlg.Controls.Find(feld, true)[0]).SText = text;
            ImportTests.MitDialogantworten(((Button)dlg.Controls.Find(taste, true)[0]).PerformClick);
            if (dlg.Visible) ((Button)dlg.Controls.Find("OK", true)[0]).PerformClick();
        };
        nutzer.Start();
        fenster.TB_settings.PerformClick();
    }
}
