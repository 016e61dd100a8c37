/*
 * Lets the user pick machine files (tec or pxml) by a folder search, shows producer and project
 * texts taken from the selected file, and turns the files into PDF labels. Open and Append feed
 * the search result into the list box. Selecting an entry reads that file into Pufferteppich and,
 * while unlocked, refills the text boxes. The label buttons build a LabelMaker, push the box texts
 * into it through DoOverride, add one or all files and write the PDF. Behaviour is steered by the
 * string in lockmode.Tag and by the registry values FixedPr, LayoutIndex, Jpgfolder and LangIndex.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Melmeren;

namespace SollaVik;

public partial class Etikettform : Form
{
    /// <summary>
    /// Gap between form width and splitter distance, taken once at load; ResizeEnd subtracts it
    /// from the new width so the right panel keeps its width. For example, width 734 with splitter
    /// 437 gives 297, and widening to 834 puts the splitter at 537.
    /// </summary>
    public static int disti;

    public bool SetzeDunkelmodus;

    /// <summary>
    /// Holds the file read last by ReadXMLorTEC; its Adressen and Bauteil fill the text boxes, and
    /// its Ispxml flag decides in DoOverride whether Tx9 is pushed to the label.
    /// </summary>
    public Teppich Pufferteppich = new Teppich();

    private IContainer components;

    private TextBox produzenteninfofeld_Tx1;

    private Label label1;

    private TextBox produzenteninfofeld_Tx2;

    private TextBox produzenteninfofeld_Tx3;

    private TextBox produzenteninfofeld_Tx4;

    private TextBox produzenteninfofeld_Tx5;

    private Label label2;

    private TextBox bauvorhabeninfofeld_Tx6;

    private TextBox bauvorhabeninfofeld_Tx7;

    private Label label3;

    private TextBox bauvorhabeninfofeld_Tx8;

    private Label label4;

    private ToolStrip Tstrip;

    private ToolStripButton Open;

    private ToolStripButton onelabel;

    private ToolStripButton alllabel;

    private ToolStripButton lockmode;

    private ToolStripButton settings;

    private StatusStrip statusStrip1;

    private ToolStripStatusLabel toolStripStatusLabel1;

    private SplitContainer sContainer;

    private ListBox lBoxMaschinendateien;

    private ToolStripButton append;

    private Label label5;

    private TextBox bauvorhabeninfofeld_Tx9;

    private TextBox bauvorhabeninfofeld_Tx10;

    private Label label6;

    private ToolStripComboBox tsComboMaschinendateityp;

    private ToolStripLabel tsLabelOrdnerbaum;

    private ToolStripTextBox tsBoxUnterordnertiefe;

    /// <summary>
    /// Computed once per form and handed to every LabelMaker this form creates.
    /// </summary>
    private readonly (string, string) LogodateinamenImAnwendungsordner = LabelMaker.Logodateinamen(BamGlo.Anwendungsordnerpfad);

    public Etikettform()
    {
        // Must run first so the controls exist before translation, toolstrip scaling and filling
        // the type combo.
        InitializeComponent();
        WinformSprachenmgr.Uebersetzen(this, null);
        WinformSteuerelementeMgr.GgfAutoSkaliereToolstrips(this, Tstrip);
        WinformSteuerelementeMgr.AddRange<Maschinendateiformat>(tsComboMaschinendateityp, Enum_.GetValues<Maschinendateiformat>(), false);
        tsComboMaschinendateityp.SelectedItem = Maschinendateiformat._tec;
    }

    private Maschinendateiformat Maschinendateityp()
    {
        // Relies on the constructor having selected an item; a null SelectedItem would make this
        // unboxing cast throw.
        return (Maschinendateiformat)tsComboMaschinendateityp.SelectedItem;
    }

    private void Etikettform_Load(object sender, EventArgs e)
    {
        Text = Text + " " + Program.EigenAssemblydaten.Hauptnebenversion;
        // Applies the FixedPr state before first display, loading registry texts into the producer
        // boxes when fixed.
        ChangeGraying();
        disti = base.Width - sContainer.SplitterDistance;
    }

    private void Tecfiles_SelectedIndexChanged(object sender, EventArgs e)
    {
        // -1 means no entry is selected, so there is nothing to read.
        int selectedIndex = lBoxMaschinendateien.SelectedIndex;
        if (selectedIndex == -1)
        {
            return;
        }

        // If the file can't be read, the boxes keep whatever they showed before.
        if (!Pufferteppich.ReadXMLorTEC((lBoxMaschinendateien.Items[selectedIndex] as IOPfadortsnamenkennung).Quellpfad))
        {
            return;
        }

        // "0" means unlocked; only then are the boxes refilled from the file, so locked mode keeps
        // the user's own texts.
        if (lockmode.Tag.ToString() == "0")
        {
            Kontaktdaten produzent = Pufferteppich.Adressen.Produzent;
            // With FixedPr set to 1 the producer boxes hold registry values (see GrayOut) and are
            // left untouched.
            if (Program.Registrynode.Eintragswert("FixedPr", false, 0) != 1)
            {
                produzenteninfofeld_Tx1.Text = produzent.Vollnamen();
                produzenteninfofeld_Tx2.Text = produzent.Strasse;
                produzenteninfofeld_Tx3.Text = produzent.PLZ_Ort(' ');
                produzenteninfofeld_Tx4.Text = produzent.Telefon;
                produzenteninfofeld_Tx5.Text = produzent.Fax;
            }

            bauvorhabeninfofeld_Tx6.Text = Pufferteppich.Bauteil.Projektbez;
            bauvorhabeninfofeld_Tx7.Text = Pufferteppich.Adressen.Baustelle.Vollnamen();
            // Tx9 is filled only from pxml files; for tec files the user's text stays and
            // DoOverride sends it to the label.
            if (Pufferteppich.Ispxml)
            {
                bauvorhabeninfofeld_Tx9.Text = Pufferteppich.Bauteil.Vollname;
            }

            bauvorhabeninfofeld_Tx10.Text = Pufferteppich.Bauteil.Projektvollname;
        }
    }

    private bool IsTxtValid()
    {
        // Only the producer name is checked; an empty name blocks locking.
        return produzenteninfofeld_Tx1.Text != "";
    }

    private bool IsTecValid()
    {
        // An empty list can't produce a label, so the user is told and the caller stops.
        if (lBoxMaschinendateien.Items.Count == 0)
        {
            MsgBox.Inform(BamSprache.Uebersetzung(1666, "Keine Datei ausgewählt!"), BamSprache.Uebersetzung(1480, "Maschinendateien"));
            return false;
        }

        if (lBoxMaschinendateien.SelectedIndex == -1)
        {
            // Selecting the first entry raises SelectedIndexChanged, which loads that file into
            // Pufferteppich before the label is built.
            lBoxMaschinendateien.SelectedIndex = 0;
        }

        return true;
    }

    private void DoOverride(LabelMaker lm)
    {
        // The calls run in a fixed order: Tx8 always, then all ten boxes when locked, then the
        // five producer boxes when FixedPr is 1, then Tx9 for non-pxml files, then the logo
        // folder. Positions a call doesn't set are passed as null.
        lm.OverrideTexts(null, null, null, null, null, null, null, bauvorhabeninfofeld_Tx8.Text);
        if (lockmode.Tag.ToString() == "1")
        {
            lm.OverrideTexts(produzenteninfofeld_Tx1.Text, produzenteninfofeld_Tx2.Text, produzenteninfofeld_Tx3.Text, produzenteninfofeld_Tx4.Text, produzenteninfofeld_Tx5.Text, bauvorhabeninfofeld_Tx6.Text, bauvorhabeninfofeld_Tx7.Text, bauvorhabeninfofeld_Tx8.Text, bauvorhabeninfofeld_Tx9.Text, bauvorhabeninfofeld_Tx10.Text);
        }

        if (Program.Registrynode.Eintragswert("FixedPr", false, 0) == 1)
        {
            lm.OverrideTexts(produzenteninfofeld_Tx1.Text, produzenteninfofeld_Tx2.Text, produzenteninfofeld_Tx3.Text, produzenteninfofeld_Tx4.Text, produzenteninfofeld_Tx5.Text);
        }

        if (!Pufferteppich.Ispxml)
        {
            // For tec files Tx9 is never filled from the file, so the label takes this text from
            // the box.
            lm.OverrideTexts(null, null, null, null, null, null, null, null, bauvorhabeninfofeld_Tx9.Text);
        }

        // The logo path is set only when the registry holds a non-empty folder.
        string text = Program.Registrynode.Eintragswert<string>("Jpgfolder", false, "");
        if (text != "")
        {
            lm.SetLogoPath(text);
        }
    }

    private void Onelabel_Click(object sender, EventArgs e)
    {
        if (IsTecValid())
        {
            // LayoutIndex is stored as an int and cast to the enum; a layout that is neither
            // Standard nor A4-quarter-height makes no label.
            Etikettenlayout etikettenlayout = (Etikettenlayout)Program.Registrynode.Eintragswert("LayoutIndex", false, 0);
            if (etikettenlayout == Etikettenlayout.Standard)
            {
                IOPfadortsnamenkennung obj = lBoxMaschinendateien.Items[lBoxMaschinendateien.SelectedIndex] as IOPfadortsnamenkennung;
                // createDirs is false for a single label, unlike the all-labels path.
                LabelMaker lm = new LabelMaker(Etikettendateipfad(obj, createDirs: false), Program.Registrynode, Program.VersionStr, LogodateinamenImAnwendungsordner);
                if (lm.IsFileError())
                {
                    return;
                }

                DoOverride(lm);
                lm.AddLabel(obj.Quellpfad);
                lm.CreatePdf(true);
            }

            if (etikettenlayout.HoeheIsA4viertel())
            {
                IOPfadortsnamenkennung obj2 = lBoxMaschinendateien.Items[lBoxMaschinendateien.SelectedIndex] as IOPfadortsnamenkennung;
                LabelMaker labelMaker = new LabelMaker(Etikettendateipfad(obj2, createDirs: false), Program.Registrynode, Program.VersionStr, LogodateinamenImAnwendungsordner);
                if (labelMaker.IsFileError())
                {
                    return;
                }

                DoOverride(labelMaker);
                // A new sequence from 0 to 3 over a four-int stack buffer is built for this single
                // label.
                labelMaker.AddLabelA4Hoehenviertel(obj2.Quellpfad, new FiniteArithFolge<int>(0, 3, stackalloc int[4]));
                labelMaker.CreatePdf(true);
            }
        }
    }

    private void Alllabel_Click(object sender, EventArgs e)
    {
        if (!IsTecValid())
        {
            return;
        }

        Etikettenlayout etikettenlayout = (Etikettenlayout)Program.Registrynode.Eintragswert("LayoutIndex", false, 0);
        if (etikettenlayout == Etikettenlayout.Standard)
        {
            // One LabelMaker gets all files; its target path comes from the first list entry, with
            // directories created.
            LabelMaker lm2 = new LabelMaker(Etikettendateipfad(lBoxMaschinendateien.Items[0] as IOPfadortsnamenkennung, createDirs: true), Program.Registrynode, Program.VersionStr, LogodateinamenImAnwendungsordner);
            if (lm2.IsFileError())
            {
                return;
            }

            // Runs once before the loop, so the overrides come from the box texts as they were
            // before the loop changes the selection.
            DoOverride(lm2);
            for (int num = 0; num < lBoxMaschinendateien.Items.Count; num++)
            {
                // Changing the selection raises SelectedIndexChanged, which reloads Pufferteppich
                // and, when unlocked, rewrites the boxes for each file.
                lBoxMaschinendateien.SelectedIndex = num;
                IOPfadortsnamenkennung iOPfadortsnamenkennung = lBoxMaschinendateien.Items[num] as IOPfadortsnamenkennung;
                lm2.AddLabel(iOPfadortsnamenkennung.Quellpfad);
            }

            lm2.CreatePdf(true);
        }

        if (etikettenlayout.HoeheIsA4viertel())
        {
            LabelMaker lm = new LabelMaker(Etikettendateipfad(lBoxMaschinendateien.Items[0] as IOPfadortsnamenkennung, createDirs: true), Program.Registrynode, Program.VersionStr, LogodateinamenImAnwendungsordner);
            if (lm.IsFileError())
            {
                return;
            }

            DoOverride(lm);
            // One sequence instance is passed to every call in the loop, not a new one per file.
            FiniteArithFolge<int> posindex = new(0, 3, stackalloc int[4]);
            for (int num2 = 0; num2 < lBoxMaschinendateien.Items.Count; num2++)
            {
                lBoxMaschinendateien.SelectedIndex = num2;
                IOPfadortsnamenkennung iOPfadortsnamenkennung = lBoxMaschinendateien.Items[num2] as IOPfadortsnamenkennung;
                lm.AddLabelA4Hoehenviertel(iOPfadortsnamenkennung.Quellpfad, posindex);
            }

            lm.CreatePdf(true);
        }
    }

    [Obsolete]
    private void RefreshItems(List<string> files, bool clearlist = true, string benutzerausgewaehlterOrdnerpfad = null)
    {
        // A null list leaves the list box as it is.
        if (files == null)
        {
            return;
        }

        if (clearlist)
        {
            lBoxMaschinendateien.Items.Clear();
        }

        for (int i = 0; i < files.Count; i++)
        {
            lBoxMaschinendateien.Items.Add(new IOPfadortsnamenkennung(files[i]));
        }

        if (lBoxMaschinendateien.Items.Count == 0)
        {
            MsgBox.Inform(BamSprache.DateiNichtGefunden(""), BamSprache.Uebersetzung(30, "Maschinendatei"));
        }
        else
        {
            lBoxMaschinendateien.SelectedIndex = 0;
        }
    }

    private void MaschinendateienlisteUpdaten(Verzeichnisstruktur<IOPfadortsnamenkennung> neueMaschinendateipfade, bool vorhandeneEintraegeLoschen = true)
    {
        // A null structure leaves the list unchanged.
        if (neueMaschinendateipfade == null)
        {
            return;
        }

        // Append passes false, so new entries are added after the old ones without removing
        // duplicates.
        if (vorhandeneEintraegeLoschen)
        {
            lBoxMaschinendateien.Items.Clear();
        }

        foreach (IOPfadortsnamenkennung item in neueMaschinendateipfade.Untergeordneten)
        {
            lBoxMaschinendateien.Items.Add(item);
        }

        if (lBoxMaschinendateien.Items.Count == 0)
        {
            // The message names the search pattern of the file type chosen in the combo.
            MsgBox.DateiNichtGefunden(Maschinendateityp().Dateisuchmuster(), BamSprache.Uebersetzung(30, "Maschinendatei"), MessageBoxIcon.Error);
        }
        else
        {
            // Selecting the first entry loads its file through SelectedIndexChanged.
            lBoxMaschinendateien.SelectedIndex = 0;
        }
    }

    private void Open_Click(object sender, EventArgs e)
    {
        MaschinendateienlisteUpdaten(DateipfadeImBenutzerOrdnerpfadauswahl());
    }

    private void Append_Click(object sender, EventArgs e)
    {
        MaschinendateienlisteUpdaten(DateipfadeImBenutzerOrdnerpfadauswahl(), vorhandeneEintraegeLoschen: false);
    }

    private Verzeichnisstruktur<IOPfadortsnamenkennung> DateipfadeImBenutzerOrdnerpfadauswahl()
    {
        string musterZielDateiname = Maschinendateityp().Dateisuchmuster();
        // The depth falls back to 0 when the box text is null or the parse gives no value;
        // TextChanged limits the input to 0 through 3.
        byte b = ((tsBoxUnterordnertiefe.Text?.ParseGanzzahl<byte>()) ?? 0);
        Dateiensuchdaten dateiensuchdaten = new(musterZielDateiname, b, [BamGlo.Backupverzeichnis]);
        // The search starts at the folder last stored in the registry, and SetzeOrdnerpfadauswahl
        // is passed as a delegate along with it.
        return WinExplorer.GetFiles<IOPfadortsnamenkennung>(in dateiensuchdaten, Program.Registrynode.ZuletztOrdnerpfadauswahl(), false, Program.Registrynode.SetzeOrdnerpfadauswahl);
    }

    private void Lockmode_Click(object sender, EventArgs e)
    {
        // The lock state lives in Tag as "0" or "1"; the image only mirrors it.
        if (lockmode.Tag.ToString() == "0")
        {
            // Locking needs a producer name, so an empty Tx1 keeps the form unlocked.
            if (!IsTxtValid())
            {
                MsgBox.Inform(BamSprache.Uebersetzung(375, "Produzent") + ": " + BamSprache.Uebersetzung(1146, "Fehlende Eingabe!"), BamSprache.Uebersetzung(224, "Eingabefehler"));
                return;
            }

            lockmode.Image = Properties.Resources._lock;
            lockmode.Tag = "1";
        }
        else
        {
            lockmode.Image = Properties.Resources.lockgray;
            lockmode.Tag = "0";
        }
    }

    private static void GrayOut(TextBox tb, bool fixedv)
    {
        tb.Enabled = !fixedv;
        if (fixedv)
        {
            // The registry key is the box's Name ("Tx1" to "Tx5" from InitializeComponent), not
            // its field name. When not fixed, the box is enabled and keeps its text.
            tb.Text = Program.Registrynode.Eintragswert<string>(tb.Name, false, "");
        }
    }

    private void ChangeGraying()
    {
        bool fixedv = Program.Registrynode.Eintragswert("FixedPr", false, 0) == 1;
        GrayOut(produzenteninfofeld_Tx1, fixedv);
        GrayOut(produzenteninfofeld_Tx2, fixedv);
        GrayOut(produzenteninfofeld_Tx3, fixedv);
        GrayOut(produzenteninfofeld_Tx4, fixedv);
        GrayOut(produzenteninfofeld_Tx5, fixedv);
    }

    private void Settings_Click(object sender, EventArgs e)
    {
        // The language index is read before and after the modal dialog, so translations reload
        // only when it actually changed.
        int num = Program.Registrynode.Eintragswert<int>("LangIndex", false, 0);
        SettingsDlg settingsDlg = new SettingsDlg();
        WinformSprachenmgr.Uebersetzen(settingsDlg, null);
        settingsDlg.ShowDialog();
        // FixedPr may have changed in the dialog, so the producer boxes are reapplied.
        ChangeGraying();
        int num2 = Program.Registrynode.Eintragswert<int>("LangIndex", false, 0);
        if (num != num2)
        {
            BamSprache.NeuLaden((Sprache)num2);
        }
    }

    private void Etikettform_ResizeEnd(object sender, EventArgs e)
    {
        // Width and height follow the form with fixed margins of 30 and 110 pixels; the splitter
        // uses disti so the right panel keeps its width.
        sContainer.Width = base.Width - 30;
        sContainer.SplitterDistance = base.Width - disti;
        sContainer.Height = base.Height - 110;
    }

    private void tsBoxUnterordnertiefe_TextChanged(object sender, EventArgs e)
    {
        // Trims the input and keeps it a byte between 0 and 3, the subfolder depth read by the
        // search.
        tsBoxUnterordnertiefe.EingabetextKontrollieren<byte>(eingabeTrimmen: true, Bool.True, new Grenzwerte<byte>(0, 3));
    }

    protected override void Dispose(bool disposing)
    {
        // components is created only by designer code that needs it, so it may be null.
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout. The producer and project boxes are named "Tx1" to "Tx10", names that
    /// GrayOut uses as registry keys; lockmode starts with Tag "0" (unlocked); Tx7, Tx8 and their
    /// labels are hidden but still read by DoOverride.
    /// </summary>
    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(Etikettform));
        produzenteninfofeld_Tx1 = new TextBox();
        label1 = new Label();
        produzenteninfofeld_Tx2 = new TextBox();
        produzenteninfofeld_Tx3 = new TextBox();
        produzenteninfofeld_Tx4 = new TextBox();
        produzenteninfofeld_Tx5 = new TextBox();
        label2 = new Label();
        bauvorhabeninfofeld_Tx6 = new TextBox();
        bauvorhabeninfofeld_Tx7 = new TextBox();
        label3 = new Label();
        bauvorhabeninfofeld_Tx8 = new TextBox();
        label4 = new Label();
        Tstrip = new ToolStrip();
        tsComboMaschinendateityp = new ToolStripComboBox();
        tsLabelOrdnerbaum = new ToolStripLabel();
        tsBoxUnterordnertiefe = new ToolStripTextBox();
        Open = new ToolStripButton();
        append = new ToolStripButton();
        onelabel = new ToolStripButton();
        alllabel = new ToolStripButton();
        settings = new ToolStripButton();
        lockmode = new ToolStripButton();
        statusStrip1 = new StatusStrip();
        toolStripStatusLabel1 = new ToolStripStatusLabel();
        sContainer = new SplitContainer();
        lBoxMaschinendateien = new ListBox();
        bauvorhabeninfofeld_Tx10 = new TextBox();
        label6 = new Label();
        label5 = new Label();
        bauvorhabeninfofeld_Tx9 = new TextBox();
        Tstrip.SuspendLayout();
        statusStrip1.SuspendLayout();
        ((ISupportInitialize)sContainer).BeginInit();
        sContainer.Panel1.SuspendLayout();
        sContainer.Panel2.SuspendLayout();
        sContainer.SuspendLayout();
        SuspendLayout();
        // 
        // produzenteninfofeld_Tx1
        // 
        produzenteninfofeld_Tx1.Location = new Point(12, 26);
        produzenteninfofeld_Tx1.Margin = new Padding(4);
        produzenteninfofeld_Tx1.Name = "Tx1";
        produzenteninfofeld_Tx1.Size = new Size(225, 23);
        produzenteninfofeld_Tx1.TabIndex = 6;
        // 
        // label1
        // 
        label1.AutoSize = true;
        label1.Location = new Point(10, 8);
        label1.Name = "label1";
        label1.Size = new Size(61, 15);
        label1.TabIndex = 7;
        label1.Text = "Produzent";
        // 
        // produzenteninfofeld_Tx2
        // 
        produzenteninfofeld_Tx2.Location = new Point(12, 50);
        produzenteninfofeld_Tx2.Margin = new Padding(4);
        produzenteninfofeld_Tx2.Name = "Tx2";
        produzenteninfofeld_Tx2.Size = new Size(225, 23);
        produzenteninfofeld_Tx2.TabIndex = 8;
        // 
        // produzenteninfofeld_Tx3
        // 
        produzenteninfofeld_Tx3.Location = new Point(12, 74);
        produzenteninfofeld_Tx3.Margin = new Padding(4);
        produzenteninfofeld_Tx3.Name = "Tx3";
        produzenteninfofeld_Tx3.Size = new Size(225, 23);
        produzenteninfofeld_Tx3.TabIndex = 9;
        // 
        // produzenteninfofeld_Tx4
        // 
        produzenteninfofeld_Tx4.Location = new Point(12, 98);
        produzenteninfofeld_Tx4.Margin = new Padding(4);
        produzenteninfofeld_Tx4.Name = "Tx4";
        produzenteninfofeld_Tx4.Size = new Size(225, 23);
        produzenteninfofeld_Tx4.TabIndex = 10;
        // 
        // produzenteninfofeld_Tx5
        // 
        produzenteninfofeld_Tx5.Location = new Point(12, 122);
        produzenteninfofeld_Tx5.Margin = new Padding(4);
        produzenteninfofeld_Tx5.Name = "Tx5";
        produzenteninfofeld_Tx5.Size = new Size(225, 23);
        produzenteninfofeld_Tx5.TabIndex = 11;
        // 
        // label2
        // 
        label2.AutoSize = true;
        label2.Location = new Point(10, 156);
        label2.Name = "label2";
        label2.Size = new Size(65, 15);
        label2.TabIndex = 13;
        label2.Text = "Projekt-Nr.";
        // 
        // bauvorhabeninfofeld_Tx6
        // 
        bauvorhabeninfofeld_Tx6.Location = new Point(12, 174);
        bauvorhabeninfofeld_Tx6.Margin = new Padding(4);
        bauvorhabeninfofeld_Tx6.Name = "Tx6";
        bauvorhabeninfofeld_Tx6.Size = new Size(225, 23);
        bauvorhabeninfofeld_Tx6.TabIndex = 12;
        // 
        // bauvorhabeninfofeld_Tx7
        // 
        bauvorhabeninfofeld_Tx7.Location = new Point(12, 358);
        bauvorhabeninfofeld_Tx7.Margin = new Padding(4);
        bauvorhabeninfofeld_Tx7.Name = "Tx7";
        bauvorhabeninfofeld_Tx7.Size = new Size(225, 23);
        bauvorhabeninfofeld_Tx7.TabIndex = 14;
        bauvorhabeninfofeld_Tx7.Visible = false;
        // 
        // label3
        // 
        label3.AutoSize = true;
        label3.Location = new Point(10, 340);
        label3.Name = "label3";
        label3.Size = new Size(54, 15);
        label3.TabIndex = 15;
        label3.Text = "Baustelle";
        label3.Visible = false;
        // 
        // bauvorhabeninfofeld_Tx8
        // 
        bauvorhabeninfofeld_Tx8.Location = new Point(12, 410);
        bauvorhabeninfofeld_Tx8.Margin = new Padding(4);
        bauvorhabeninfofeld_Tx8.Name = "Tx8";
        bauvorhabeninfofeld_Tx8.Size = new Size(225, 23);
        bauvorhabeninfofeld_Tx8.TabIndex = 16;
        bauvorhabeninfofeld_Tx8.Visible = false;
        // 
        // label4
        // 
        label4.AutoSize = true;
        label4.Location = new Point(10, 392);
        label4.Name = "label4";
        label4.Size = new Size(111, 15);
        label4.TabIndex = 17;
        label4.Text = "Bauteilbezeichnung";
        label4.Visible = false;
        // 
        // Tstrip
        // 
        Tstrip.GripStyle = ToolStripGripStyle.Hidden;
        Tstrip.ImageScalingSize = new Size(36, 36);
        Tstrip.Items.AddRange(new ToolStripItem[] { tsComboMaschinendateityp, tsLabelOrdnerbaum, tsBoxUnterordnertiefe, Open, append, onelabel, alllabel, settings, lockmode });
        Tstrip.Location = new Point(0, 0);
        Tstrip.Name = "Tstrip";
        Tstrip.Padding = new Padding(0);
        Tstrip.Size = new Size(718, 43);
        Tstrip.TabIndex = 20;
        Tstrip.Text = "toolStrip1";
        // 
        // tsComboMaschinendateityp
        // 
        tsComboMaschinendateityp.AutoSize = false;
        tsComboMaschinendateityp.DropDownStyle = ComboBoxStyle.DropDownList;
        tsComboMaschinendateityp.Margin = new Padding(10, 1, 8, 2);
        tsComboMaschinendateityp.Name = "tsComboMaschinendateityp";
        tsComboMaschinendateityp.Size = new Size(55, 23);
        tsComboMaschinendateityp.ToolTipText = "Maschinendatei";
        // 
        // tsLabelOrdnerbaum
        // 
        tsLabelOrdnerbaum.Image = (Image)resources.GetObject("tsLabelOrdnerbaum.Image");
        tsLabelOrdnerbaum.Name = "tsLabelOrdnerbaum";
        tsLabelOrdnerbaum.Size = new Size(36, 40);
        // 
        // tsBoxUnterordnertiefe
        // 
        tsBoxUnterordnertiefe.AutoSize = false;
        tsBoxUnterordnertiefe.BorderStyle = BorderStyle.FixedSingle;
        tsBoxUnterordnertiefe.Name = "tsBoxUnterordnertiefe";
        tsBoxUnterordnertiefe.Size = new Size(20, 23);
        tsBoxUnterordnertiefe.ToolTipText = "Verzeichnistiefe";
        tsBoxUnterordnertiefe.TextChanged += tsBoxUnterordnertiefe_TextChanged;
        // 
        // Open
        // 
        Open.DisplayStyle = ToolStripItemDisplayStyle.Image;
        Open.Image = (Image)resources.GetObject("Open.Image");
        Open.ImageTransparentColor = Color.Magenta;
        Open.Margin = new Padding(20, 1, 0, 2);
        Open.Name = "Open";
        Open.Size = new Size(40, 40);
        Open.Text = "Neue Liste; *.tec,*.pxml Dateipfad auswählen";
        Open.ToolTipText = "Neue Liste; *.tec,*.pxml Dateipfad auswählen";
        Open.Click += Open_Click;
        // 
        // append
        // 
        append.DisplayStyle = ToolStripItemDisplayStyle.Image;
        append.Image = Properties.Resources.openplus;
        append.ImageTransparentColor = Color.Magenta;
        append.Name = "append";
        append.Size = new Size(40, 40);
        append.Text = "Verzeichnis";
        append.ToolTipText = "Verzeichnis";
        append.Click += Append_Click;
        // 
        // onelabel
        // 
        onelabel.DisplayStyle = ToolStripItemDisplayStyle.Image;
        onelabel.Image = (Image)resources.GetObject("onelabel.Image");
        onelabel.ImageTransparentColor = Color.Magenta;
        onelabel.Margin = new Padding(20, 1, 0, 2);
        onelabel.Name = "onelabel";
        onelabel.Size = new Size(40, 40);
        onelabel.Text = "Etikett für das ausgewählte Element erstellen.";
        onelabel.ToolTipText = "Etikett für das ausgewählte Element erstellen.";
        onelabel.Click += Onelabel_Click;
        // 
        // alllabel
        // 
        alllabel.DisplayStyle = ToolStripItemDisplayStyle.Image;
        alllabel.Image = (Image)resources.GetObject("alllabel.Image");
        alllabel.ImageTransparentColor = Color.Magenta;
        alllabel.Name = "alllabel";
        alllabel.Size = new Size(40, 40);
        alllabel.Text = "Etiketten für alle Elemente erstellen.";
        alllabel.ToolTipText = "Etiketten für alle Elemente erstellen.";
        alllabel.Click += Alllabel_Click;
        // 
        // settings
        // 
        settings.DisplayStyle = ToolStripItemDisplayStyle.Image;
        settings.Image = (Image)resources.GetObject("settings.Image");
        settings.ImageTransparentColor = Color.Magenta;
        settings.Name = "settings";
        settings.Size = new Size(40, 40);
        settings.Text = "Einstellungen";
        settings.Click += Settings_Click;
        // 
        // lockmode
        // 
        lockmode.CheckOnClick = true;
        lockmode.DisplayStyle = ToolStripItemDisplayStyle.Image;
        lockmode.Image = (Image)resources.GetObject("lockmode.Image");
        lockmode.ImageTransparentColor = Color.Magenta;
        lockmode.Margin = new Padding(40, 1, 0, 2);
        lockmode.Name = "lockmode";
        lockmode.Size = new Size(40, 40);
        lockmode.Tag = "0";
        lockmode.Text = "Textsprerre ein/ausschalten (bei Sperre kein Update aus der TEC/PXML Datei)";
        lockmode.Click += Lockmode_Click;
        // 
        // statusStrip1
        // 
        statusStrip1.ImageScalingSize = new Size(28, 28);
        statusStrip1.Items.AddRange(new ToolStripItem[] { toolStripStatusLabel1 });
        statusStrip1.Location = new Point(0, 516);
        statusStrip1.Name = "statusStrip1";
        statusStrip1.Padding = new Padding(1, 0, 12, 0);
        statusStrip1.Size = new Size(718, 22);
        statusStrip1.TabIndex = 25;
        statusStrip1.Text = "statusStrip1";
        // 
        // toolStripStatusLabel1
        // 
        toolStripStatusLabel1.DisplayStyle = ToolStripItemDisplayStyle.Text;
        toolStripStatusLabel1.Name = "toolStripStatusLabel1";
        toolStripStatusLabel1.Size = new Size(48, 17);
        toolStripStatusLabel1.Text = "Ready...";
        // 
        // sContainer
        // 
        sContainer.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        sContainer.IsSplitterFixed = true;
        sContainer.Location = new Point(9, 40);
        sContainer.Name = "sContainer";
        // 
        // sContainer.Panel1
        // 
        sContainer.Panel1.Controls.Add(lBoxMaschinendateien);
        // 
        // sContainer.Panel2
        // 
        sContainer.Panel2.Controls.Add(bauvorhabeninfofeld_Tx10);
        sContainer.Panel2.Controls.Add(label6);
        sContainer.Panel2.Controls.Add(label5);
        sContainer.Panel2.Controls.Add(bauvorhabeninfofeld_Tx9);
        sContainer.Panel2.Controls.Add(label1);
        sContainer.Panel2.Controls.Add(produzenteninfofeld_Tx1);
        sContainer.Panel2.Controls.Add(produzenteninfofeld_Tx2);
        sContainer.Panel2.Controls.Add(label4);
        sContainer.Panel2.Controls.Add(produzenteninfofeld_Tx3);
        sContainer.Panel2.Controls.Add(bauvorhabeninfofeld_Tx8);
        sContainer.Panel2.Controls.Add(produzenteninfofeld_Tx4);
        sContainer.Panel2.Controls.Add(label3);
        sContainer.Panel2.Controls.Add(produzenteninfofeld_Tx5);
        sContainer.Panel2.Controls.Add(bauvorhabeninfofeld_Tx7);
        sContainer.Panel2.Controls.Add(bauvorhabeninfofeld_Tx6);
        sContainer.Panel2.Controls.Add(label2);
        sContainer.Size = new Size(698, 469);
        sContainer.SplitterDistance = 437;
        sContainer.TabIndex = 26;
        // 
        // lBoxMaschinendateien
        // 
        lBoxMaschinendateien.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        lBoxMaschinendateien.FormattingEnabled = true;
        lBoxMaschinendateien.Location = new Point(0, 0);
        lBoxMaschinendateien.Name = "lBoxMaschinendateien";
        lBoxMaschinendateien.Size = new Size(433, 469);
        lBoxMaschinendateien.TabIndex = 0;
        lBoxMaschinendateien.SelectedIndexChanged += Tecfiles_SelectedIndexChanged;
        // 
        // bauvorhabeninfofeld_Tx10
        // 
        bauvorhabeninfofeld_Tx10.Location = new Point(12, 226);
        bauvorhabeninfofeld_Tx10.Margin = new Padding(4);
        bauvorhabeninfofeld_Tx10.Name = "Tx10";
        bauvorhabeninfofeld_Tx10.Size = new Size(225, 23);
        bauvorhabeninfofeld_Tx10.TabIndex = 20;
        // 
        // label6
        // 
        label6.AutoSize = true;
        label6.Location = new Point(10, 208);
        label6.Name = "label6";
        label6.Size = new Size(112, 15);
        label6.TabIndex = 21;
        label6.Text = "Projektbezeichnung";
        // 
        // label5
        // 
        label5.AutoSize = true;
        label5.Location = new Point(10, 260);
        label5.Name = "label5";
        label5.Size = new Size(111, 15);
        label5.TabIndex = 19;
        label5.Text = "Bauteilbezeichnung";
        // 
        // bauvorhabeninfofeld_Tx9
        // 
        bauvorhabeninfofeld_Tx9.Location = new Point(12, 278);
        bauvorhabeninfofeld_Tx9.Margin = new Padding(4);
        bauvorhabeninfofeld_Tx9.Name = "Tx9";
        bauvorhabeninfofeld_Tx9.Size = new Size(225, 23);
        bauvorhabeninfofeld_Tx9.TabIndex = 18;
        // 
        // Etikettform
        // 
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(718, 538);
        Controls.Add(sContainer);
        Controls.Add(statusStrip1);
        Controls.Add(Tstrip);
        Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        Icon = (Icon)resources.GetObject("$this.Icon");
        Margin = new Padding(4);
        Name = "Etikettform";
        Text = "SollaVik";
        Load += Etikettform_Load;
        ResizeEnd += Etikettform_ResizeEnd;
        Tstrip.ResumeLayout(false);
        Tstrip.PerformLayout();
        statusStrip1.ResumeLayout(false);
        statusStrip1.PerformLayout();
        sContainer.Panel1.ResumeLayout(false);
        sContainer.Panel2.ResumeLayout(false);
        sContainer.Panel2.PerformLayout();
        ((ISupportInitialize)sContainer).EndInit();
        sContainer.ResumeLayout(false);
        ResumeLayout(false);
        PerformLayout();
    }
}
