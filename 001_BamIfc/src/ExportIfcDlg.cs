/*
 * Provides the dialog for exporting machine files (TEC or PXML) to IFC. It has an options
 * drop-down for IFC schema version, model view, file type, project name and colours, plus a
 * progress bar and a picture box where progress text is drawn. The schema index chosen in
 * SchemaVersion decides which model views are listed, and Modellsicht reads the view back with a
 * schema-based fallback. FormIFC_Load must run before FortschrittUpdaten, because Load builds the
 * shared Fortschrittsdarstellung tuple that FortschrittUpdaten draws through. Language and
 * file-type choices go into Einstellungen, which is written to disk when the form closes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Melmeren;
using Ifc = GeometryGym.Ifc;

namespace BamIfc {

public partial class ExportIfcDlg : Form {

    /// <summary>
    /// Set only by casting the file-type combo index, and shown as the plural suffix in the
    /// progress text, e.g. "3/5 TECs".
    /// </summary>
    internal Melmeren.Maschinendateiformat Dateityp;

    public bool button1AlreadyClicked;
    /// <summary>
    /// Read by the context-menu handler, which opens this folder in Explorer only if it exists on
    /// disk.
    /// </summary>
    string ZuletztgewaehlterMaschdateienOrdnerpfad;
    /// <summary>
    /// Total file count: the denominator of the progress text, and the value at which the progress
    /// bar is hidden.
    /// </summary>
    int MaschinendateiAnzahl;
    /// <summary>
    /// Wired to the model-view combo, where Enter moves focus on by sending a simulated Tab.
    /// </summary>
    void HkoteComboBox_KeyDown(Object sender, KeyEventArgs e)
    {
        if (e.KeyValue == 13) { SendKeys.Send("{Tab}"); } // 13 is Enter
    }
    ( ProgressBar Progressbar
    , PictureBox PictBox
    , Bitmap Bitmap
    , Graphics Graphics
    , Font Font
    , PointF Position
    ) Fortschrittsdarstellung;

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button maschdateienOrdnerpfadwahl;
    private System.Windows.Forms.OpenFileDialog openFileDialog1;
    internal System.Windows.Forms.ProgressBar progressBar1;
    internal System.Windows.Forms.Timer timer1;
    private System.Windows.Forms.CheckBox bauteilIfcBox;
    private System.Windows.Forms.PictureBox pBoxBamteclogo;
    private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
    private System.Windows.Forms.ToolStripMenuItem tsmiMaschdateienOrdnerpfadwahlOeffner;
    private System.Windows.Forms.ToolStrip toolStrip1;
    private System.Windows.Forms.ToolStripDropDownButton tsOptionenmenue;
    private System.Windows.Forms.ToolStripComboBox toolStripIfcVersion;
    public System.Windows.Forms.ToolStripComboBox tsComboModellsichten;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemSch;
    public System.Windows.Forms.ToolStripTextBox tSTBoxBewPreis;
    public System.Windows.Forms.ToolStripTextBox tSTBoxCurr;
    private System.Windows.Forms.ToolStripTextBox tSTBoxVzeit;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemWP;
    private System.Windows.Forms.ToolStripTextBox tSTBoxPos;
    private System.Windows.Forms.ToolTip toolTip1;
    private System.Windows.Forms.ToolStripMenuItem toolStripDrehen;
    private System.Windows.Forms.ToolStripTextBox tSTBoxDreh;
    private System.Windows.Forms.ComboBox comboSprachen;
    private System.Windows.Forms.ToolStripMenuItem toolStripColor;
    private System.Windows.Forms.Button btnInfo;
    internal System.Windows.Forms.ToolStripComboBox tsComboMaschinendateien;
    internal System.Windows.Forms.ToolStripTextBox tsTbAllProjName;
    internal System.Windows.Forms.PictureBox pBoxFortschrittstext;
    private System.Windows.Forms.NumericUpDown numUpDownUnterordnertiefe;
    internal System.Windows.Forms.PictureBox pBoxOrdnerbaum;

    /// <summary>
    /// Only the index is stored here; it reaches disk when FormIFC_FormClosing calls
    /// Einstellungen.DateiSchreibe.
    /// </summary>
    void cBoxSprache_SelectedValueChanged(object sender, EventArgs e) {
        Einstellungen.Sprachindex = comboSprachen.SelectedIndex;
    }

    private void toolStripTextBoxCurr_KeyDown(Object sender, KeyEventArgs e)
    {
        if (e.KeyValue == (int)Keys.Enter) { SendKeys.Send("{Tab}"); } // 13 is Enter
    }
    /// <summary>
    /// Enter sends Esc, which closes the open drop-down instead of tabbing to the next field.
    /// </summary>
    private void tSTBoxVersatz_KeyDown(object sender, KeyEventArgs e)
    {       
        if (e.KeyValue == (int)Keys.Enter) { SendKeys.Send("{Esc}"); } // 13 is Enter
    } 
    private void toolStripColor_Click(object sender, EventArgs e)
    {
       var durchmesserFarben = new DurchmesserFarben();
       // Shown modally; its dialog result is discarded.
       _ = durchmesserFarben.ShowDialog(); 
    }

    /// <summary>
    /// Moving the pointer onto the form body closes the options drop-down.
    /// </summary>
    private void FormIFC_MouseEnter(object sender, EventArgs e)
    {
            tsOptionenmenue.DropDown.Close();          
    }

    private void FormIFC_FormClosing(object sender, FormClosingEventArgs e)
    {
        Einstellungen.DateiSchreibe();
    }

    private void bauteilIfcBox_CheckStateChanged(object sender, EventArgs e)
    {
    }


    /// <summary>
    /// Closes all three submenus together so none stays open over another.
    /// </summary>
    private void ToolStripDropDownButton1DropDown_MouseEnter(object sender, EventArgs e)
    {
        toolStripMenuItemSch.DropDown.Close();
        toolStripMenuItemWP.DropDown.Close();
        toolStripDrehen.DropDown.Close();
    }

    private void btnInfo_Click(object sender, EventArgs e) { new Info().ShowDialog(); }

    private void toolStripTextBoxVzeit_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyValue == (int)Keys.Enter) SendKeys.Send("{Esc}");
    }

    private void toolstripBoxBewPreis_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyValue == (int)Keys.Enter) SendKeys.Send("{Tab}");
    }


    private void toolStripTextBoxWandZ_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyValue == (int)Keys.Enter) SendKeys.Send("{Esc}");
    }

    private void toolStripIfcVersion_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyValue == (int)Keys.Enter) SendKeys.Send("{Tab}");
    }


    private void toolStripMenuItem1_DropDownClosed(object sender, EventArgs e)
    {
    }

    private void CBoxNaechstesBauteil_CheckedChanged(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// One-way: the options menu is enabled again when the folder button becomes enabled, but this
    /// handler never disables it.
    /// </summary>
    private void button1_EnabledChanged(object sender, EventArgs e)
    {
        if (maschdateienOrdnerpfadwahl.Enabled)
        {
            tsOptionenmenue.Enabled = true;
        }
    }

    /// <summary>
    /// The selected index is cast straight to the enum, so the item order "TEC", "PXML" decides the
    /// value. With no selection, -1 is cast.
    /// </summary>
    private void tsComboMaschinendateien_SelectedIndexChanged(object sender, EventArgs e)
    {
            Einstellungen.Maschinendateiindex = tsComboMaschinendateien.SelectedIndex;
        Dateityp = (Melmeren.Maschinendateiformat)tsComboMaschinendateien.SelectedIndex;
    }

    /// <summary>
    /// Without an existing folder, a translated stop message is shown instead of opening Explorer.
    /// </summary>
    private void tsmiMaschdateienOrdnerpfadwahlOeffner_Click(object sender, EventArgs e)
    {
        if (!Directory.Exists(ZuletztgewaehlterMaschdateienOrdnerpfad))
        {
            MsgBox.Stop(BamSprache.Uebersetzung(1710, "Wählen Sie zuerst das Verzeichnis der Maschinendateien!"), BamSprache.Uebersetzung(1414, "Verzeichnis öffnen"));
            return;
        }
        WinExplorer.OrdnerOeffnenTask(ZuletztgewaehlterMaschdateienOrdnerpfad);
    }

    /// <summary>
    /// Index order follows the items "IFC4", "IFC2x3", "IFC4x2": 1 gives IFC2x3, 2 gives IFC4X2,
    /// and 0 or -1 (no selection) give IFC4.
    /// </summary>
    GeometryGym.Ifc.ReleaseVersion SchemaVersion()
    {
        GeometryGym.Ifc.ReleaseVersion release;
        if (toolStripIfcVersion.SelectedIndex == 1) release = Ifc.ReleaseVersion.IFC2x3;
        else if (toolStripIfcVersion.SelectedIndex == 2) release = Ifc.ReleaseVersion.IFC4X2;
        else /*default*/ release = Ifc.ReleaseVersion.IFC4;
        return release;
    }

    /// <summary>
    /// Relies on the enum order: IFC4 and IFC4X2 compare at or above IFC4 and get Ifc4NotAssigned,
    /// while IFC2x3 gets Ifc2x3NotAssigned.
    /// </summary>
    [Melmeren.Ermittlung("newDatabaseIfc")]
    GeometryGym.Ifc.ModelView Standardmodellsicht() => (SchemaVersion() >= Ifc.ReleaseVersion.IFC4) ? Ifc.ModelView.Ifc4NotAssigned
        : Ifc.ModelView.Ifc2x3NotAssigned;

    /// <summary>
    /// With nurFallsBreiter the combo only grows. At width 121, an optimum of 150 sets 150, while
    /// an optimum of 100 keeps 121.
    /// </summary>
    void BreiteAnInhaltAnpassen(ToolStripComboBox opfer, bool nurFallsBreiter, bool zzglPfeilbreite = true)
    {
        var optimaleBreite = WinformSteuerelementeMgr.AnInhaltAngepassteSteuerelementbreite(opfer.Items, opfer.Control, zzglPfeilbreite, DeviceDpi);
        if (!nurFallsBreiter || (optimaleBreite > opfer.Width))
        {    // Wirkung der Dpi auf normale (immer identische) Desktops verhindern
            opfer.Width = optimaleBreite;
        }
    }
    /// <summary>
    /// The list is refilled only when the first allowed view differs from the first listed one. An
    /// unchanged list keeps the user's current selection.
    /// </summary>
    void toolStripIfcVersion_SelectedIndexChanged(object sender, EventArgs e)
    {
        var zulässigeModellsichten = ModellsichtMgr.Modellsichtenauswahl(SchemaVersion());
        if (zulässigeModellsichten.Length > 0)
        {
            var nötig = zulässigeModellsichten[0];
            // An empty combo yields null, which never equals a view, so the first call always
            // fills the list.
            var aktuell = (tsComboModellsichten.Items.Count > 0) ? (Ifc.ModelView?)tsComboModellsichten.Items[0] : null;
            if (aktuell != nötig)
            {
                tsComboModellsichten.Items.Clear();
                WinformSteuerelementeMgr.AddRange(tsComboModellsichten.Items, zulässigeModellsichten.AsReadOnlySpan(), false);
                // After a refill the last allowed view is preselected.
                tsComboModellsichten.SelectedIndex = tsComboModellsichten.Items.Count - 1;
                BreiteAnInhaltAnpassen(tsComboModellsichten, true);
            }
        }
    }

    /// <summary>
    /// Turns the item text back into the enum. A null selection or unparsable text falls back to
    /// the schema default.
    /// </summary>
    Ifc.ModelView Modellsicht() => Enum.TryParse(tsComboModellsichten.SelectedItem?.ToString(), out GeometryGym.Ifc.ModelView sichtErsatz) ? sichtErsatz : Standardmodellsicht();

    /// <summary>
    /// Designer sets Maximum to int.MaxValue. Example with 5 files and 5 done: Value goes to 6, the
    /// bar is hidden, Value is set back to 5, and "5/5 TECs" is drawn.
    /// </summary>
    public void FortschrittUpdaten(int anzahlErledigterTeppiche)
    {
       if (anzahlErledigterTeppiche != Fortschrittsdarstellung.Progressbar.Maximum) Fortschrittsdarstellung.Progressbar.Value = anzahlErledigterTeppiche + 1;
       if (anzahlErledigterTeppiche == MaschinendateiAnzahl) Fortschrittsdarstellung.Progressbar.Visible = false; // verhindert Fehlanzeige kurz nach Ende
       Fortschrittsdarstellung.Progressbar.Value = anzahlErledigterTeppiche;
       var ausgabe = Fortschrittsdarstellung.Progressbar.Value;
       // Clearing first stops new digits from overprinting the previous text on the reused bitmap.
       Fortschrittsdarstellung.Graphics.Clear(SystemColors.Control);
       Fortschrittsdarstellung.Graphics.DrawString($"{ausgabe}/{MaschinendateiAnzahl} {Dateityp}s", Fortschrittsdarstellung.Font, Brushes.Black, Fortschrittsdarstellung.Position);
       Fortschrittsdarstellung.PictBox.Image = Fortschrittsdarstellung.Bitmap;
       Fortschrittsdarstellung.PictBox.Refresh();
    }

    /// <summary>
    /// Returns false only when creating the "All IFC BIM" subfolder throws, after showing the
    /// error. With the checkbox unchecked, the outputs stay "" and null.
    /// </summary>
    private bool ZielordnerVorbereiten(string zielordnerpfadEinzelneIFC, out string? zielordnerpfadGesamtIFC, out string stamdateinameGesamtIFC)
    {
        // Exceptions from creating this folder are not caught here.
        if (!Directory.Exists(zielordnerpfadEinzelneIFC)) Directory.CreateDirectory(zielordnerpfadEinzelneIFC);  // als immer existent geglaubt
        stamdateinameGesamtIFC = "";
        zielordnerpfadGesamtIFC = null;
        if (bauteilIfcBox.Checked)
        {
            var ungültTestender = tsTbAllProjName.Text.Trim();
            // Invalid path characters in the trimmed project name are replaced, with "MELMEREN
            // Project" as the fallback name.
            stamdateinameGesamtIFC = SystempfadMgr.UngueltigeZeichen.ImOrtsnameErsetzen(ungültTestender, "", "MELMEREN Project"); 
            zielordnerpfadGesamtIFC = Path.Combine(zielordnerpfadEinzelneIFC, "All IFC BIM");
            if (!Directory.Exists(zielordnerpfadGesamtIFC)) try { Directory.CreateDirectory(zielordnerpfadGesamtIFC); } catch (Exception ex) { MsgBox.InformError(ex, Compilerdienste.StringOf(nameof(maschdateienOrdnerpfadwahl_Click))); return false; }
        }
        return true;
    }

    /// <summary>
    /// Sizes the text from the picture box. For a height of 33, integer division gives a 16-pixel
    /// font drawn 3 pixels down.
    /// </summary>
    void FormIFC_Load(object sender, EventArgs e)
    {
        var bildTxProgressBar = new Bitmap(pBoxFortschrittstext.Width, pBoxFortschrittstext.Height);
        Fortschrittsdarstellung = ( Progressbar: progressBar1
                                  , PictBox: pBoxFortschrittstext
                                  , Bitmap: bildTxProgressBar
                                  , Graphics: Graphics.FromImage(bildTxProgressBar)
                                  , Font: new Font(Font.FontFamily, pBoxFortschrittstext.Height / 2, GraphicsUnit.Pixel)
                                  , Position: new PointF(0, pBoxFortschrittstext.Height / 10)
                                  );
    }

    void FortschrittsdarstellungUmschalten(Melmeren.Schaltzustand sichtbarkeit)
    {
        // The bar and its text box are always shown or hidden together.
        progressBar1.Visible = pBoxFortschrittstext.Visible = sichtbarkeit == Melmeren.Schaltzustand.Ein;
    }
    public void SetzeSchaltflaechenBeruehrbarkeit(Melmeren.Schaltzustand beruehrbarkeit)
    {
        Button bttDateienWahl = maschdateienOrdnerpfadwahl;
        bool beruehrbar;
        // The checkbox, depth spinner and folder button share one state. Enabling the button
        // raises button1_EnabledChanged, which re-enables the options menu.
        bauteilIfcBox.Enabled = beruehrbar = numUpDownUnterordnertiefe.Enabled = (beruehrbarkeit == Melmeren.Schaltzustand.Ein);
        bttDateienWahl.Enabled = beruehrbar;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null)) components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// The model-view combo starts empty and is filled by toolStripIfcVersion_SelectedIndexChanged.
    /// The progress bar's Click is wired to the same handler as the folder button.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportIfcDlg));
        maschdateienOrdnerpfadwahl = new System.Windows.Forms.Button();
        openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
        progressBar1 = new System.Windows.Forms.ProgressBar();
        timer1 = new System.Windows.Forms.Timer(components);
        bauteilIfcBox = new System.Windows.Forms.CheckBox();
        pBoxBamteclogo = new System.Windows.Forms.PictureBox();
        contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(components);
        tsmiMaschdateienOrdnerpfadwahlOeffner = new System.Windows.Forms.ToolStripMenuItem();
        toolStrip1 = new System.Windows.Forms.ToolStrip();
        tsOptionenmenue = new System.Windows.Forms.ToolStripDropDownButton();
        toolStripIfcVersion = new System.Windows.Forms.ToolStripComboBox();
        tsComboModellsichten = new ToolStripComboBox();
        toolStripMenuItemSch = new System.Windows.Forms.ToolStripMenuItem();
        tSTBoxBewPreis = new System.Windows.Forms.ToolStripTextBox();
        tSTBoxCurr = new System.Windows.Forms.ToolStripTextBox();
        tSTBoxVzeit = new System.Windows.Forms.ToolStripTextBox();
        toolStripMenuItemWP = new System.Windows.Forms.ToolStripMenuItem();
        tSTBoxPos = new System.Windows.Forms.ToolStripTextBox();
        toolStripDrehen = new System.Windows.Forms.ToolStripMenuItem();
        tSTBoxDreh = new System.Windows.Forms.ToolStripTextBox();
        toolStripColor = new System.Windows.Forms.ToolStripMenuItem();
        tsComboMaschinendateien = new System.Windows.Forms.ToolStripComboBox();
        tsTbAllProjName = new System.Windows.Forms.ToolStripTextBox();
        toolTip1 = new System.Windows.Forms.ToolTip(components);
        pBoxFortschrittstext = new System.Windows.Forms.PictureBox();
        comboSprachen = new System.Windows.Forms.ComboBox();
        btnInfo = new System.Windows.Forms.Button();
        numUpDownUnterordnertiefe = new System.Windows.Forms.NumericUpDown();
        pBoxOrdnerbaum = new System.Windows.Forms.PictureBox();
        ((System.ComponentModel.ISupportInitialize)(pBoxBamteclogo)).BeginInit();
        contextMenuStrip1.SuspendLayout();
        toolStrip1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(pBoxFortschrittstext)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(numUpDownUnterordnertiefe)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(pBoxOrdnerbaum)).BeginInit();
        SuspendLayout();
        //// 
        //// button1
        //// 
        maschdateienOrdnerpfadwahl.ContextMenuStrip = contextMenuStrip1;
        maschdateienOrdnerpfadwahl.Location = new System.Drawing.Point(14, 144);
        maschdateienOrdnerpfadwahl.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        maschdateienOrdnerpfadwahl.Name = "button1";
        maschdateienOrdnerpfadwahl.Size = new System.Drawing.Size(486, 27);
        maschdateienOrdnerpfadwahl.TabIndex = 0;
        maschdateienOrdnerpfadwahl.Text = "1487";
        toolTip1.SetToolTip(maschdateienOrdnerpfadwahl, "1488");
        maschdateienOrdnerpfadwahl.UseVisualStyleBackColor = true;
        maschdateienOrdnerpfadwahl.EnabledChanged += button1_EnabledChanged;
        maschdateienOrdnerpfadwahl.Click += maschdateienOrdnerpfadwahl_Click;
        //// 
        //// openFileDialog1
        //// 
        openFileDialog1.FileName = "openFileDialog1";
        //// 
        //// progressBar1
        //// 
        progressBar1.Location = new System.Drawing.Point(14, 226);
        progressBar1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        progressBar1.Maximum = int.MaxValue;
        progressBar1.Name = "progressBar1";
        progressBar1.Size = new System.Drawing.Size(486, 27);
        progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
        progressBar1.TabIndex = 2;
        progressBar1.Visible = false;
        progressBar1.Click += maschdateienOrdnerpfadwahl_Click;
        //// 
        //// bauteilIfcBox
        //// 
        bauteilIfcBox.AutoSize = true;
        bauteilIfcBox.Location = new System.Drawing.Point(14, 51);
        bauteilIfcBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        bauteilIfcBox.Name = "bauteilIfcBox";
        bauteilIfcBox.Size = new System.Drawing.Size(50, 19);
        bauteilIfcBox.TabIndex = 5;
        bauteilIfcBox.Text = "1491";
        toolTip1.SetToolTip(bauteilIfcBox, "1492");
        bauteilIfcBox.UseVisualStyleBackColor = true;
        bauteilIfcBox.CheckStateChanged += bauteilIfcBox_CheckStateChanged;
        //// 
        //// pBoxBamteclogo
        //// 
        pBoxBamteclogo.Image = (System.Drawing.Image)resources.GetObject("pictureBox1.Image");
        pBoxBamteclogo.Location = new System.Drawing.Point(0, 290);
        pBoxBamteclogo.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        pBoxBamteclogo.Name = "pBoxBamteclogo";
        pBoxBamteclogo.Size = new System.Drawing.Size(514, 202);
        pBoxBamteclogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
        pBoxBamteclogo.TabIndex = 6;
        pBoxBamteclogo.TabStop = false;
        //// 
        //// contextMenuStrip1
        //// 
        contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { tsmiMaschdateienOrdnerpfadwahlOeffner });
        contextMenuStrip1.Name = "contextMenuStrip1";
        contextMenuStrip1.Size = new System.Drawing.Size(83, 26);
        //// 
        //// tsmiMaschdateienOrdnerpfadwahlOeffner
        //// 
        tsmiMaschdateienOrdnerpfadwahlOeffner.Name = "tsmiMaschdateienOrdnerpfadwahlOeffner";
        tsmiMaschdateienOrdnerpfadwahlOeffner.Size = new System.Drawing.Size(82, 22);
        tsmiMaschdateienOrdnerpfadwahlOeffner.Text = "1414";
        tsmiMaschdateienOrdnerpfadwahlOeffner.Click += tsmiMaschdateienOrdnerpfadwahlOeffner_Click;
        //// 
        //// toolStrip1
        //// 
        toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { tsOptionenmenue });
        toolStrip1.Location = new System.Drawing.Point(0, 0);
        toolStrip1.Name = "toolStrip1";
        toolStrip1.Size = new System.Drawing.Size(514, 25);
        toolStrip1.TabIndex = 11;
        toolStrip1.Text = "toolStrip1";
        //// 
        //// tsOptionenmenue
        //// 
        tsOptionenmenue.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        tsOptionenmenue.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { toolStripIfcVersion, tsComboModellsichten, toolStripMenuItemSch, toolStripMenuItemWP, toolStripDrehen, toolStripColor, tsComboMaschinendateien, tsTbAllProjName });
        tsOptionenmenue.ImageTransparentColor = System.Drawing.Color.Magenta;
        tsOptionenmenue.Image = (System.Drawing.Image)resources.GetObject("Menu_Datei.Image");
        tsOptionenmenue.Name = "tsOptionenmenue";
        tsOptionenmenue.Size = new System.Drawing.Size(13, 22);
        tsOptionenmenue.Text = "tsOptionenmenue";
        tsOptionenmenue.ToolTipText = "Options";
        //// 
        //// toolStripIfcVersion
        //// 
        toolStripIfcVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        toolStripIfcVersion.Items.AddRange(new object[] { "IFC4", "IFC2x3", "IFC4x2" });
        toolStripIfcVersion.Name = "toolStripIfcVersion";
        toolStripIfcVersion.Size = new System.Drawing.Size(121, 23);
        toolStripIfcVersion.ToolTipText = "IFC Version";
        toolStripIfcVersion.Visible = false;
        toolStripIfcVersion.KeyDown += toolStripIfcVersion_KeyDown;
        toolStripIfcVersion.SelectedIndexChanged += toolStripIfcVersion_SelectedIndexChanged;
        //// 
        //// tsComboModellsichten
        //// 
        tsComboModellsichten.AutoSize = false;
        tsComboModellsichten.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        tsComboModellsichten.Items.AddRange(new object[] { });
        tsComboModellsichten.Name = "tsComboModellsichten";
        tsComboModellsichten.Size = new System.Drawing.Size(121, 23);
        tsComboModellsichten.Visible = true;
        tsComboModellsichten.KeyDown += HkoteComboBox_KeyDown;
        //// 
        //// toolStripMenuItemSch
        //// 
        toolStripMenuItemSch.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { tSTBoxBewPreis, tSTBoxCurr, tSTBoxVzeit });
        toolStripMenuItemSch.Name = "toolStripMenuItemSch";
        toolStripMenuItemSch.Size = new System.Drawing.Size(181, 22);
        toolStripMenuItemSch.Text = "1495";
        toolStripMenuItemSch.ToolTipText = "1496";
        toolStripMenuItemSch.Visible = false;
        toolStripMenuItemSch.DropDownClosed += toolStripMenuItem1_DropDownClosed;
        //// 
        //// tSTBoxBewPreis
        //// 
        tSTBoxBewPreis.MergeAction = System.Windows.Forms.MergeAction.Replace;
        tSTBoxBewPreis.Name = "tSTBoxBewPreis";
        tSTBoxBewPreis.Size = new System.Drawing.Size(100, 23);
        tSTBoxBewPreis.Text = "0.0";
        tSTBoxBewPreis.ToolTipText = "1497";
        tSTBoxBewPreis.KeyDown += toolstripBoxBewPreis_KeyDown;
        //// 
        //// tSTBoxCurr
        //// 
        tSTBoxCurr.MaxLength = 4;
        tSTBoxCurr.MergeAction = System.Windows.Forms.MergeAction.Replace;
        tSTBoxCurr.Name = "tSTBoxCurr";
        tSTBoxCurr.Size = new System.Drawing.Size(100, 23);
        tSTBoxCurr.Text = "Euro";
        tSTBoxCurr.ToolTipText = "1506";
        tSTBoxCurr.KeyDown += toolStripTextBoxCurr_KeyDown;
        //// 
        //// tSTBoxVzeit
        //// 
        tSTBoxVzeit.Name = "tSTBoxVzeit";
        tSTBoxVzeit.Size = new System.Drawing.Size(100, 23);
        tSTBoxVzeit.Tag = "";
        tSTBoxVzeit.Text = "0.5";
        tSTBoxVzeit.ToolTipText = "1498";
        tSTBoxVzeit.KeyDown += toolStripTextBoxVzeit_KeyDown;
        //// 
        //// toolStripMenuItemWP
        //// 
        toolStripMenuItemWP.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { tSTBoxPos });
        toolStripMenuItemWP.Name = "toolStripMenuItemWP";
        toolStripMenuItemWP.Size = new System.Drawing.Size(181, 22);
        toolStripMenuItemWP.Visible = false;
        //// 
        //// tSTBoxPos
        //// 
        tSTBoxPos.MergeAction = System.Windows.Forms.MergeAction.Replace;
        tSTBoxPos.Name = "tSTBoxPos";
        tSTBoxPos.Size = new System.Drawing.Size(100, 23);
        tSTBoxPos.Text = "0.0,0.0";
        tSTBoxPos.KeyDown += toolStripTextBoxWandZ_KeyDown;
        //// 
        //// toolStripDrehen
        //// 
        toolStripDrehen.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { tSTBoxDreh });
        toolStripDrehen.Name = "toolStripDrehen";
        toolStripDrehen.Size = new System.Drawing.Size(181, 22);
        toolStripDrehen.Visible = false;
        //// 
        //// tSTBoxDreh
        //// 
        tSTBoxDreh.Name = "tSTBoxDreh";
        tSTBoxDreh.Size = new System.Drawing.Size(100, 23);
        tSTBoxDreh.Text = "0.0,0.0";
        tSTBoxDreh.KeyDown += tSTBoxVersatz_KeyDown;
        //// 
        //// toolStripColor
        //// 
        toolStripColor.Name = "toolStripColor";
        toolStripColor.Size = new System.Drawing.Size(181, 22);
        toolStripColor.Text = "1676";
        toolStripColor.Click += toolStripColor_Click;
        //// 
        //// tsComboMaschinendateien
        //// 
        tsComboMaschinendateien.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        tsComboMaschinendateien.Items.AddRange(new object[] { "TEC", "PXML" });
        tsComboMaschinendateien.Name = "tsComboMaschinendateien";
        tsComboMaschinendateien.Size = new System.Drawing.Size(121, 23);
        tsComboMaschinendateien.SelectedIndexChanged += tsComboMaschinendateien_SelectedIndexChanged;
        //// 
        //// tsTbAllProjName
        //// 
        tsTbAllProjName.Name = "tsTbAllProjName";
        tsTbAllProjName.Size = new System.Drawing.Size(100, 23);
        tsTbAllProjName.Text = "MELMEREN Project";
        tsTbAllProjName.ToolTipText = "1694";
        //// 
        //// pBoxFortschrittstext
        //// 
        pBoxFortschrittstext.Location = new System.Drawing.Point(14, 189);
        pBoxFortschrittstext.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        pBoxFortschrittstext.Name = "pBoxFortschrittstext";
        pBoxFortschrittstext.Size = new System.Drawing.Size(486, 33);
        pBoxFortschrittstext.TabIndex = 13;
        pBoxFortschrittstext.TabStop = false;
        //// 
        //// cBoxSprache
        //// 
        comboSprachen.FormattingEnabled = true;
        comboSprachen.Location = new System.Drawing.Point(396, 5);
        comboSprachen.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        comboSprachen.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        comboSprachen.Name = "cBoxSprache";
        comboSprachen.Size = new System.Drawing.Size(60, 23);
        comboSprachen.TabIndex = 14;
        comboSprachen.SelectedValueChanged += cBoxSprache_SelectedValueChanged;
        //// 
        //// btnInfo
        //// 
        btnInfo.Location = new System.Drawing.Point(463, 2);
        btnInfo.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        btnInfo.Name = "btnInfo";
        btnInfo.Size = new System.Drawing.Size(51, 27);
        btnInfo.TabIndex = 17;
        btnInfo.Text = "Info";
        btnInfo.UseVisualStyleBackColor = true;
        btnInfo.Click += btnInfo_Click;
        //// 
        //// numUpDownUnterordnertiefe
        //// 
        numUpDownUnterordnertiefe.Location = new System.Drawing.Point(66, 82);
        numUpDownUnterordnertiefe.Maximum = new decimal(new int[] { 3, 0, 0, 0 });
        numUpDownUnterordnertiefe.Name = "numUpDownUnterordnertiefe";
        numUpDownUnterordnertiefe.ReadOnly = true;
        numUpDownUnterordnertiefe.Size = new System.Drawing.Size(38, 23);
        numUpDownUnterordnertiefe.TabIndex = 18;
        toolTip1.SetToolTip(numUpDownUnterordnertiefe, "1234");
        //// 
        //// pBoxOrdnerbaum
        //// 
        pBoxOrdnerbaum.Image = (System.Drawing.Image)resources.GetObject("Folder-tree.Image");
        pBoxOrdnerbaum.Location = new System.Drawing.Point(14, 82);
        pBoxOrdnerbaum.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        pBoxOrdnerbaum.Name = "pBoxOrdnerbaum";
        pBoxOrdnerbaum.Size = new System.Drawing.Size(51, 46);
        pBoxOrdnerbaum.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
        pBoxOrdnerbaum.TabIndex = 19;
        pBoxOrdnerbaum.TabStop = false;
        //// 
        //// FormIFC
        //// 
        AutoSize = true;
        AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        BackColor = System.Drawing.SystemColors.Control;
        ClientSize = new System.Drawing.Size(514, 492);
        Controls.Add(pBoxOrdnerbaum);
        Controls.Add(numUpDownUnterordnertiefe);
        Controls.Add(btnInfo);
        Controls.Add(comboSprachen);
        Controls.Add(pBoxFortschrittstext);
        Controls.Add(toolStrip1);
        Controls.Add(pBoxBamteclogo);
        Controls.Add(bauteilIfcBox);
        Controls.Add(progressBar1);
        Controls.Add(maschdateienOrdnerpfadwahl);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
        Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        Name = "FormIFC";
        Text = "BamBIM ";
        FormClosing += FormIFC_FormClosing;
        Load += FormIFC_Load;
        MouseEnter += FormIFC_MouseEnter;
        ((System.ComponentModel.ISupportInitialize)(pBoxBamteclogo)).EndInit();
        contextMenuStrip1.ResumeLayout(false);
        toolStrip1.ResumeLayout(false);
        toolStrip1.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(pBoxFortschrittstext)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(numUpDownUnterordnertiefe)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(pBoxOrdnerbaum)).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }


    } // partial class

} // namespace
