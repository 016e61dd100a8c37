/*
 * Code-behind for a WinForms page that edits the general settings of the current component:
 * project and file info, concrete slab values, anchoring and lap rules, maximum element values,
 * layer numbering offsets, paper and scale, and template saving. BeforeInitFields fills the lists
 * from the current project before the generic form loads field values, and AfterInitFields then
 * adjusts unit labels and the paper standard to the project's unit system. The Load handler
 * translates the form and attaches the SuperCombo event handlers. These handlers check input on
 * focus loss and keep dependent controls in step. The callbackSuspenden flag is the only state
 * shared between calls.
 */
using Melmeren;
using static Melmeren.BamGlo;
using static Melmeren.BamLage;
using static Melmeren.BamTeppich;
using Microsoft.Win32;
using SuperControls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml;
using MiviTro.Professional.ActionCollection;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdObjects;
using static Melmeren.Papiergroesse;
using Index = Melmeren.Index;

namespace ZalbeVel
{
  public sealed partial class BT_AllgemDlg : GenericForm
  {
    /// <summary>
    /// Set while PapierstandardChanged resets the paper standard itself, so the selection change
    /// that this reset raises returns at once instead of running the handler again.
    /// </summary>
    private bool callbackSuspenden;
    private System.ComponentModel.IContainer components;
    private Kartenpanel gbBauteil;
    private Label label2;
    private Label label1;
    private SuperCombo bearbeiter;
    private Label label5;
    private Label label3;
    private SuperCombo bauteilbez;
    private Label label4;
    private SuperCombo planungsart;
    private Label label33;
    private Kartenpanel gbBetonplatte;
    private SuperCombo superCombo8;
    private Label label12;
    private SuperCombo superCombo7;
    private Label label10;
    private Label labelPlateParamsUnit;
    private SuperCombo plattendicke;
    private Label label7;
    private Label label6;
    private SuperCombo plattenhoehenkoteOK;
    private Label label17;
    private SuperCombo ruettelgasseUnten;
    private Label label14;
    private SuperCombo ruettelgasseOben;
    private Label label16;
    private SuperCombo cboxAddanchor;
    private SuperCombo cboxStossVersetzen;
    private Kartenpanel gbBamElem;
    private SuperCombo cbWall;
    private SuperCombo cbDyn;
    private Label label19;
    private PictureBox pictureBox1;
    private PictureBox pictureBox2;
    private FarblosgrundAbrundbareBox pfilename;
    private Label label20;
    private FarblosgrundAbrundbareBox projectnr;
    private FarblosgrundAbrundbareBox projectdesc;
    private Label labelPlateOkUnit;
    public SuperCombo bauteilvollname;
    private AbrundbareTaste renamebtfolder;
    public FarblosgrundAbrundbareBox filename;
    public SuperCombo concrete;
    private PictureBox anchorpicture;
    private PictureBox stosspicture;
    private Label label22;
    private SuperCombo tbTeppichmasse;
    private Label labelElemMassUnit;
    private Kartenpanel gbTyp;
    private Kartenpanel groupBox4;
    public SuperCombo scale;
    private Label scalelabel;
    public SuperCombo comboPapierstandards;
    public SuperCombo papersize;
    private Label label23;
    private Label label24;
    private Label label65;
    private SuperCombo tbTepBreite;
    private SuperCombo tbRollenlineardichte;
    private Label labelElemBreiteUnit;
    private Label labelElemLiniendichteUnit;
    private Label label69;
    private Kartenpanel Maximalwerte;
    private AbrundbareTaste eweitert;
    private Label label8;
    private Label labelConcreteUnit;
    private Kartenpanel gbGeometrie;
    private SuperCombo superCombo5;
    private Label label31;
    private Label label32;
    private SuperCombo elembreiteMaximieren;
    private SuperCombo tbVersatzstossLaengsabstandsfaktor;
    private Label labelVersatzstossLaengsabstandsfaktor;
    public SuperCombo comboEinbaureihenfolgeoffset;
    private Label label21;
    private Kartenpanel gboxNummerierung;
    private Label labelTepNumOffsetLay1;
    private SuperCombo tboxTepNumOffsetLay1;
    private Label label35;
    private Label label34;
    private Label labelTepNumOffsetLay2;
    private SuperCombo tboxTepNumOffsetLay2;
    private Label labelTepNumOffsetLay3;
    private SuperCombo tboxTepNumOffsetLay3;
    private Label labelTepNumOffsetLay4;
    private SuperCombo tboxTepNumOffsetLay4;
    private Label label30;
    private SuperCombo cbNbbWandquerbewImStoss;
    private PictureBox pboxTeppichmodell;
    private Label labelTeppichmodellbreite;
    private Label label9;
    private Kartenpanel gbErweitert;
    private Label label11;
    private Label label13;
    private Label label15;
    private Kartenpanel gbVoreinstellungen;
    private Label label28;
    private AbrundbareTaste vorlageSpeichern;

    /// <summary>
    /// Builds the range error text with the given unit appended to each number; for the linear
    /// density units "kg/m" and "lb/ft" only the ideal limit goes into the text, and for any other
    /// unit both the entered value and the ideal limit do.
    /// </summary>
    internal static string Fehlermeldung_BereichWertNichtGueltig(double eingegeben, in IdealGrenzwerte<double> grenze, string einheit)
    {
      if (einheit.EqualsAny("kg/m", "lb/ft"))
      {
        return BamSprache.Uebersetzung(1833, Melmeren.ErweiterungenBCL.ToZeichenfolge($"{grenze.Ideal} {einheit}"));
      }
      return BamSprache.Uebersetzung(289, Melmeren.ErweiterungenBCL.ToZeichenfolge($"{eingegeben} {einheit}"), Melmeren.ErweiterungenBCL.ToZeichenfolge($"{grenze.Ideal} {einheit}"));
    }

    /// <summary>
    /// Shows a warning naming two layers whose element number offsets clash; each layer number is
    /// its running number plus lagenoffset, followed by the two values and the operator between
    /// them.
    /// </summary>
    internal static void NummernoffsetlagenWarnung(ValueTuple<int, Index> vergleichsstueckLHS, char vergleichsoperator, ValueTuple<int, Index> vergleichsstueckRHS, byte lagenoffset)
      => MsgBox.Warn($"{SprachenMgr.Lage} {vergleichsstueckLHS.Item2.LaufendeNr + lagenoffset} vs {SprachenMgr.Lage} {vergleichsstueckRHS.Item2.LaufendeNr + lagenoffset}: {vergleichsstueckLHS.Item1} {vergleichsoperator} {vergleichsstueckRHS.Item1}!", BamSprache.Uebersetzung(1643, "Nummerierung") + " → " + SprachenMgr.Elementnummer + " Offset");


    /// <summary>
    /// Adds the composited extended style to the window so the form and its child controls are
    /// painted double-buffered.
    /// </summary>
    protected override CreateParams CreateParams
    {
      get
      {
        CreateParams cp = base.CreateParams;
        cp.ExStyle |= 0x02000000; // WS_EX_COMPOSITED
        return cp;
      }
    }

    public BT_AllgemDlg()
    {
      InitializeComponent();
    }

    private void OK_Click(object sender, EventArgs e)
    {
      HasDlgChanged();
    }

    /// <summary>
    /// Runs before field values are loaded. It shows project data, fills the concrete grade list
    /// for the project's norm and units, and fills the paper and scale lists. It then opens the
    /// component's CAD plan document and passes its layer 0 to SetzeFolgendes.
    /// </summary>
    public override void BeforeInitFields()
    {
      var p = Gl.AktuellesProjekt;
      var fn = p.DateipfadXML();

      projectnr.Text = p.Bez;
      projectdesc.Text = p.Vollname;
      pfilename.Text = fn;

      NormMgr.FillNormCombos(p.NormIndex, null, concrete, p.Imperialeinheiten);

      // Keeps the component's stored paper only if it fits the project's unit system; otherwise
      // the default paper for that system is used, and its standard index selects both the
      // standard and its formats.
      var selectedindex = (int)(Gl.AktuellesBauteil.Papier.Stimmt(p.UsingImperialSystem())
       ? Gl.AktuellesBauteil.Papier.Item1
       : DefaultPaper(p.UsingImperialSystem()).Item1);
      Papierstandardfuellen(selectedindex);
      Papierformatefuellen(selectedindex);

      Control_.FillCombo(scale, p.Imperialeinheiten
        ? Melmeren.Planlayout.MaszstaebeStrImperial
        : Melmeren.Planlayout.MaszstaebeStrMetrisch, 0);

      // Starts the installation order offset list at 0, chosen from BamLage.Einbau.Indexoffsets.
      comboEinbaureihenfolgeoffset.ComboBoxErneutSetzen((byte)0, BamLage.Einbau.Indexoffsets);

      CmdFuncsMgr.OpenDoc(Bamlayerkenner.Grundriss, default, Bauteil.KnotenDateipfadCAD());
      SetzeFolgendes(null, null, VdDocumentExts.Layer_0(Gl.Doc()));
    }

    /// <summary>
    /// Runs after field values are loaded. It shows the component file path if there is one, fills
    /// an empty editor name, sets the unit labels and fixes the paper standard. The wall-dependent
    /// checkbox is then enabled or disabled to match cbWall.
    /// </summary>
    public override void AfterInitFields(XmlDocument? doc, vdPrimary? ent)
    {
      if (DateipfadXML is string s)
      {
        filename.Text = s;
      }
      // Switches all unit labels between imperial and metric and decides whether the loaded paper
      // standard has to be replaced. A negative index (nothing selected) always forces the
      // default. Metric projects accept only index 0, and imperial projects only indices of 1 or
      // more. For example, an imperial project loaded with index 0 falls back to its default
      // standard, and the format list is refilled to match.
      void SetzeEinheitsbezogenen()
      {
        int selnr = (int)comboPapierstandards.ComboBoxSelectedIndex();
        bool zurPapierstandardBasisaenderung = selnr < 0;


        if (Gl.AktuellesProjekt.Imperialeinheiten)
        {
          labelElemMassUnit.Text = Einheiten.Bezeichnung(MasseneinheitStufe.lb);
          labelElemLiniendichteUnit.Text = "lb/ft";
          labelPlateOkUnit.Text = Einheiten.Bezeichnung(LaengeneinheitStufe.ft);
          labelElemBreiteUnit.Text = labelPlateParamsUnit.Text = Einheiten.Bezeichnung(LaengeneinheitStufe.inch);
          labelConcreteUnit.Text = "PSI";

          zurPapierstandardBasisaenderung = zurPapierstandardBasisaenderung || selnr < 1;
        }
        else
        {
          labelElemMassUnit.Text = Einheiten.Bezeichnung(MasseneinheitStufe.kg);
          labelElemLiniendichteUnit.Text = "kg/m";
          labelPlateOkUnit.Text = Einheiten.Bezeichnung(LaengeneinheitStufe.m);
          labelElemBreiteUnit.Text = labelPlateParamsUnit.Text = Einheiten.Bezeichnung(LaengeneinheitStufe.mm);
          labelConcreteUnit.Text = "MPa";

          zurPapierstandardBasisaenderung = zurPapierstandardBasisaenderung || selnr > 0;
        }

        if (zurPapierstandardBasisaenderung)
        {
          selnr = (int)DefaultPaper(Gl.AktuellesProjekt.Imperialeinheiten).Item1;
          comboPapierstandards.SetzeComboboxIndex(selnr);
          Papierformatefuellen(selnr);
        }
      }

      // If no editor name was loaded, the field gets the value from Bauteil.BearbeiterKontrolliert
      // with a limit of 10, the same length the Validating handler checks.
      if (Melmeren.String_.IsNullOrEmpty(bearbeiter.StringBzwComboboxText()))
      {
        bearbeiter.SText = bearbeiter.SText = Bauteil.BearbeiterKontrolliert(bearbeiter.StringBzwComboboxText(), 10);
      }

      SetzeEinheitsbezogenen();

      // Identity captures whether the wall box is checked; the dependent checkbox is only touched
      // when its Enabled state differs from that.
      if ((cbWall.CheckState() == CheckState.Checked).Identity(out var wandgenommen) != cbNbbWandquerbewImStoss.Enabled)
      {
        cbNbbWandquerbewImStoss.BetaetigbarkeitNachHaken(wandgenommen);
      }
    }

    /// <summary>
    /// Moves the tree view to the next node; prevbutt_Click does the reverse.
    /// </summary>
    public override void nextbutt_Click(object sender, EventArgs e)
    {
      BaumansichtMgr.AufNaechstenKnoten();
    }
    public override void prevbutt_Click(object sender, EventArgs e)
    {
      BaumansichtMgr.AufVorherigenKnoten();
    }

    /// <summary>
    /// Attaches handlers here instead of in InitializeComponent, so they only start firing once the
    /// form is loaded. The offset check is attached to all four layer boxes, and the lap offset
    /// factor is shown or hidden to match the loaded checkbox state.
    /// </summary>
    private void BT_AllgemDlg_Load(object sender, EventArgs e)
    {
      SprachenMgr.TranslateForm(this);

      bauteilbez.ComboBoxxMouseLeave(Bauteilbez_MouseLeave);

      planungsart.AddComboBoxItem(SprachenMgr.NeuplanungDerBewehrung);
      planungsart.AddComboBoxItem(SprachenMgr.UmplanungDerBewehrung);

      cboxAddanchor.CheckBoxxCheckedChange(AddAnchorCheckedChanged);
      cboxStossVersetzen.CheckBoxxCheckedChange(StossVersetzenCheckedChanged);
      SetzeStossversatzAbhaengigeSichbarkeiten(cboxStossVersetzen.CheckBoxxChecked());

      tbTepBreite.ComboBoxxFocusLeave(TeppichbreiteFokusVerlassen);
      tbRollenlineardichte.ComboBoxxFocusLeave(RollenmasseOr_lineardichteFokusVerlassen);
      tbTeppichmasse.ComboBoxxFocusLeave(RollenmasseOr_lineardichteFokusVerlassen);

      comboPapierstandards.ComboBoxxSelectedIndexChanged(PapierstandardChanged);
      cbWall.CheckBoxxClick(cbWall_Click);
      comboEinbaureihenfolgeoffset.ComboBoxxSelectedIndexChanged(EinbaureihenfolgeoffsetChanged);

      tboxTepNumOffsetLay1.ComboBoxxFocusLeave(TeppichnummeroffsetFokusVerlassen);
      tboxTepNumOffsetLay2.ComboBoxxFocusLeave(TeppichnummeroffsetFokusVerlassen);
      tboxTepNumOffsetLay3.ComboBoxxFocusLeave(TeppichnummeroffsetFokusVerlassen);
      tboxTepNumOffsetLay4.ComboBoxxFocusLeave(TeppichnummeroffsetFokusVerlassen);
    }
    /// <summary>
    /// Renames the component folder using the current values bound to globs.Nr (component number)
    /// and globs.desc (full name).
    /// </summary>
    private void renamebtfolder_Click(object sender, EventArgs e)
    {
      Bauteil.BauteilordnerUmbenennen(FieldStr("globs.Nr"), FieldStr("globs.desc"));
    }
    /// <summary>
    /// On focus loss, a width above the machine length (converted to inches in imperial projects)
    /// is reported with the control's range and the box is marked red. In imperial projects the
    /// range is divided by FactorImperialToSI, for example 5000 mm / 25.4 rounded to 3 places gives
    /// 196.85 in.
    /// </summary>
    public void TeppichbreiteFokusVerlassen(object sender, EventArgs e)
    {
      short max = Gl.AktuellesProjekt.Imperialeinheiten ? Einstell.BamMaschine.LaengeInZollUmgerechnet() : Einstell.BamMaschine.Laenge;
      if (tbTepBreite.GetInt() > max && tbTepBreite.RangeExists(out double min, out double idal))
      {
        if (Gl.AktuellesProjekt.Imperialeinheiten && double.TryParse(tbTepBreite.FactorImperialToSI, System.Globalization.NumberStyles.Any, InvariantCulture.NumberFormat, out var faktor))
        {
          min = Melmeren.Zahlen_.Gerundet(min / faktor, 3);
          idal = Melmeren.Zahlen_.Gerundet(idal / faktor, 3);
        }
        Control_.EingabefehlerMelden(tbTepBreite, min, idal);
        tbTepBreite.MitRotfarbeMarkieren();
      }
    }

    [Obsolete($"30.01.2026, Funktioniert ganz gut")]
    internal void RollenlineardichteFokusVerlassen(object sender, EventArgs e)
    {
      double min = BamTeppich.RollenmasseProMlenBereich.Ideal;
      double max = BamTeppich.RollenmasseProMlenBereich.Max;
      string einheit = "kg/m";
      if (Gl.AktuellesProjekt.Imperialeinheiten && double.TryParse(tbRollenlineardichte.FactorImperialToSI, System.Globalization.NumberStyles.Any, InvariantCulture.NumberFormat, out var faktor))
      {
        min = Math.Round(min / faktor, 2);
        max = Math.Round(max / faktor, 2);
        einheit = "lb/ft";
      }
      var kartentext_roll = tbRollenlineardichte.GetDBL(-32400d);
      if (max >= kartentext_roll && kartentext_roll > min)
      {
        var message = Melmeren.BamSprache.Uebersetzung(1833, Melmeren.ErweiterungenBCL.ToZeichenfolge($"{min} {einheit}")) + Environment.NewLine + Environment.NewLine + SprachenMgr.Weiter("?");
        var hyperlink = BamSprache.Uebersetzung(1397, "Rollengewicht");
        if (MsgBox.Ask(message, hyperlink, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
        {
          tbRollenlineardichte.SText = min.ToStringEN();
        }
      }
    }

    /// <summary>
    /// Requires the four layer offsets to rise strictly from layer 1 to layer 4; only the box that
    /// lost focus is compared with the others. It reports the first clash and stops.
    /// </summary>
    private void TeppichnummeroffsetFokusVerlassen(object sender, EventArgs e)
    {
      if (SuperCombo.EreignisaufruferAlsSuperCombo(sender) is not SuperCombo cbox)
      {
        return;
      }

      ReadOnlySpan<SuperCombo> comboboxen = [tboxTepNumOffsetLay1, tboxTepNumOffsetLay2, tboxTepNumOffsetLay3, tboxTepNumOffsetLay4];
      var index = (Melmeren.Index)comboboxen.IndexOf(cbox);
      if (index.Ungueltig())
      {
        return;
      }

      var nr1 = cbox.GetInt();
      var offset = comboEinbaureihenfolgeoffset.SelectedItem<byte>();

      // Every later layer must hold a larger number; for example 150 in layer 2 against 100 in
      // layer 3 warns "150 ≥ 100".
      for (int j = (int)(index + 1); j < comboboxen.Length; j++)
      {
        var name2 = comboboxen[j];
        var nr2 = name2.GetInt();
        if (nr1 >= nr2)
        {
          NummernoffsetlagenWarnung((nr1, index), '≥', (nr2, (Index)j), offset);
          return;
        }
      }

      // Every earlier layer must hold a smaller number, checked from the nearest layer backwards.
      for (int j = (int)(index - 1); j > -1; j--)
      {
        var name2 = comboboxen[j];
        var nr2 = name2.GetInt();
        if (nr1 <= nr2)
        {
          NummernoffsetlagenWarnung((nr1, index), '≤', (nr2, (Index)j), offset);
          return;
        }
      }
    }

    private void AddAnchorCheckedChanged(object cbox, EventArgs e)
    {
      anchorpicture.Image = cboxAddanchor.CheckBoxxChecked() ? Properties.Resources.anchor1 : Properties.Resources.anchor2;
    }
    /// <summary>
    /// Swaps the lap illustration and shows or hides the staggered-lap distance factor together
    /// with its label.
    /// </summary>
    private void StossVersetzenCheckedChanged(object cbox, EventArgs e)
    {
      var sichtbar = cboxStossVersetzen.CheckBoxxChecked();
      stosspicture.Image = sichtbar ? Properties.Resources.stoss1 : Properties.Resources.stoss2;

      SetzeStossversatzAbhaengigeSichbarkeiten(sichtbar);
    }
    private void SetzeStossversatzAbhaengigeSichbarkeiten(bool sichtbar)
    {
      labelVersatzstossLaengsabstandsfaktor.Visible = tbVersatzstossLaengsabstandsfaktor.Visible = sichtbar;
    }
    /// <summary>
    /// Metric projects may only use paper standard 0. Any other choice is set back to 0 while
    /// callbackSuspenden blocks the change event raised by that reset. Otherwise the format list is
    /// refilled, with a negative index treated as 0.
    /// </summary>
    private void PapierstandardChanged(object o, EventArgs e)
    {
      if (callbackSuspenden)
      {
        return;
      }
      var selnr = (int)comboPapierstandards.ComboBoxSelectedIndex();
      if (!Gl.AktuellesProjekt.UsingImperialSystem() && selnr > 0)
      {
        callbackSuspenden = true;
        comboPapierstandards.SetzeComboboxIndex(0);
        callbackSuspenden = false;
        return;
      }
      Papierformatefuellen(Math.Max(selnr, 0));
    }

    /// <summary>
    /// Renumbers the four layer labels by the chosen offset; an offset of 2 gives "3:", "4:", "5:",
    /// "6:".
    /// </summary>
    private void EinbaureihenfolgeoffsetChanged(object sender, EventArgs e)
    {
      if (comboEinbaureihenfolgeoffset.SelectedItem() is not object offsetObj)
      {
        return;
      }

      var offset = Convert.ToByte(offsetObj);
      labelTepNumOffsetLay1.Text = $"{1 + offset}:";
      labelTepNumOffsetLay2.Text = $"{2 + offset}:";
      labelTepNumOffsetLay3.Text = $"{3 + offset}:";
      labelTepNumOffsetLay4.Text = $"{4 + offset}:";
    }

    /// <summary>
    /// Enables the dependent checkbox only when wall is checked. On checking, an invalid slope
    /// setting is replaced by the standard wall slope and stored back into the component.
    /// Transverse reinforcement objects of every single layer are then switched on in the roll-out
    /// and overview layers.
    /// </summary>
    private void cbWall_Click(object sender, EventArgs e)
    {
      var cs = cbWall.CheckState();
      cbNbbWandquerbewImStoss.BetaetigbarkeitNachHaken(cs == CheckState.Checked);

      if (cs != CheckState.Checked)
        return;

      var austattung = Gl.AktuellesBauteil.EbenenaufstellungGrad.Austattung.Wert;
      if (austattung.IsUngueltig())
      {
        austattung = Melmeren.Ebenenneigung<float>.Standardwand(true);
        Gl.AktuellesBauteil.EbenenaufstellungGrad =
          Gl.AktuellesBauteil.EbenenaufstellungGrad.NeuMit(ref austattung);
      }

      foreach (var lagex in LagenMgr.EinzelBewehrungslagenDE)
      {
        LagenMgr.SetzeQuerrichtungsBewehrungsobjekteSichtbarkeit(Schaltzustand.An, lagex, Bamlayerkenner.RollOut);
        LagenMgr.SetzeQuerrichtungsBewehrungsobjekteSichtbarkeit(Schaltzustand.An, lagex, Bamlayerkenner.Overview);
      }
    }
    /// <summary>
    /// Opens the extended settings modally; the dialog returns values through the SetzeWerte
    /// callback.
    /// </summary>
    private void eweitert_Click(object sender, EventArgs e)
    {
      var dlg = new MelmerenEinstellungEweitert();
      dlg.SetParaValCallback = new MelmerenEinstellungEweitert.SetParaValDelegate(SetzeWerte);
      dlg.ShowDialog();
    }
    /// <summary>
    /// Writes values back from the extended dialog: thickness with 1 decimal and level with 3
    /// decimals, both rounded half to even. The concrete grade is the first common strength whose
    /// text occurs in BetonMaterial, and its index is held to at most the last item in the concrete
    /// list. An empty material leaves the selection unchanged.
    /// </summary>
    public void SetzeWerte(float Plattendicke, double HoehenkoteOK, string BetonMaterial)
    {
      plattendicke.SText = Plattendicke.ToStringEN(1, MidpointRounding.ToEven);
      plattenhoehenkoteOK.SText = HoehenkoteOK.ToStringEN(3, MidpointRounding.ToEven);
      if (!string.IsNullOrEmpty(BetonMaterial))
      {
        for (var i = 0; i < Melmeren.ABaunorm.UeblicheBetonFck.Count; i++)
        {
          if (BetonMaterial.Contains(Melmeren.ABaunorm.UeblicheBetonFck[i]))
          {
            concrete.SetzeComboboxIndex(Math.Min(i, new Index(concrete.ComboboxItemsCount() - 1).Kontrolliert()));
            break;
          }
        }
      }
    }

    public void Papierstandardfuellen(int selectedindex = 0)
    {
      Control_.FillCombo(comboPapierstandards, Papiergroesse.PapierstandardsStr, selectedindex);
    }
    /// <summary>
    /// Refills the paper format list for the given standard and selects its first format.
    /// </summary>
    public void Papierformatefuellen(int iStandard)
    {
      Control_.FillCombo(papersize, PapierExts.PapierformateStr((Papierstandard)(int)(byte)iStandard), 0);
    }

    /// <summary>
    /// Checks the component number against a length of 6; bearbeiter_Validating does the same with
    /// 10.
    /// </summary>
    private void bauteilbez_Validating(object sender, System.ComponentModel.CancelEventArgs e)
    {
      bauteilbez.CheckTextfeldZeichenlaenge(6, SprachenMgr.BauteilNr, false, Melmeren.Bool.Falsch);
    }
    private void bearbeiter_Validating(object sender, System.ComponentModel.CancelEventArgs e)
    {
      bearbeiter.CheckTextfeldZeichenlaenge(10, Melmeren.BamSprache.Uebersetzung(34, "Bearbeiter"), false, Melmeren.Bool.Falsch);
    }
    /// <summary>
    /// After the mouse leaves the number field, folder and file names are updated from the number
    /// and full name. The active document path is only changed when that update reports no error
    /// and neither path part is null or empty, and only if it matched the previous path.
    /// </summary>
    private void Bauteilbez_MouseLeave(object sender, EventArgs e)
    {
      if (XmlFormGeneric.Bauaufsichtsebenenbez_MouseLeave_Ordnernameupdate(
        (bauteilbez, Melmeren.BinaryNumSys.Dez), Melmeren.Bauaufsichtsebene.An, bauteilvollname.ComboboxText(), Gl.AktuellesBauteil, filename, out var dateiname_pfad) == FileMgmtErrorCode.None && !dateiname_pfad.ContainsAny(null, ""))
      {
        Gl.AkvivesDocumentPfadAnpassen(dateiname_pfad.Item1, dateiname_pfad.Item2, nurBeiUebereinstimmungMitBisherigemPfad: true);
      }
    }

    /// <summary>
    /// Saves the current component as a template for new components. The user picks an .xbt path,
    /// and no path is reported as an error. The component XML is saved first so the copy holds the
    /// current values. The file is then copied over any existing file, and its path is stored in
    /// the presettings under globs/bauteilvorlage. A failed save or copy ends with an error message
    /// and changes no setting.
    /// </summary>
    private void vorlageSpeichern_Click(object sender, EventArgs e)
    {
      string caption = BamSprache.Uebersetzung(473, "Bauteilvorlage");
      string titel = BamSprache.Uebersetzung(1595, "Daten als Vorlage speichern");
      string dateinameMitPfad = BamSprache.Uebersetzung(741, "Dateiname mit Pfad");
      var pfad = WinExplorer.BenutzerDateispeicherpfadauswahl("XBT (*.xbt)|*.xbt",
        caption + ": " + BamSprache.Uebersetzung(1669, new Zeichenfolge($"({dateinameMitPfad})")),
        "");
      if (pfad is null)
      {
        MsgBox.InformError($"{dateinameMitPfad}: {SprachenMgr.UngueltigerWertAusrufzeichen}", titel);
        return;
      }

      var vorlage = Gl.AktuellesBauteil.DateipfadXML();
      var fmec = Datenspeichern((vorlage, "XML"), null);
      if (fmec is not FileMgmtErrorCode.None)
      {
        MsgBox.InformError($"{fmec}: {BamSprache.Uebersetzung(785, Melmeren.ErweiterungenBCL.ToZeichenfolge(vorlage))}", titel);
        return;
      }

      try
      {
        System.IO.File.Copy(vorlage, pfad, overwrite: true);
        PreSettings.BauteilXmlVorlagepfad = pfad;
        PreSettings.UpdateOneNode("globs", "bauteilvorlage", PreSettings.BauteilXmlVorlagepfad);
      }
      catch (Exception ex)
      {
        MsgBox.GgfMelden(ex, titel);
        return;
      }

      MsgBox.Inform(SprachenMgr.VorgangErfolgreichAbgeschlossen, titel);
    }

    /// <summary>
    /// Disposes the designer component container before the base form.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the layout. Each SuperCombo gets an input type, an XmlAdresse naming the data node it
    /// is bound to, and optionally a NumericRange "min;max", a Tag and a FactorImperialToSI.
    /// TeppichbreiteFokusVerlassen reads the range and the factor when it reports an error, and
    /// RollenlineardichteFokusVerlassen reads the factor. Only the buttons, both Validating events
    /// and Load are attached here; the other handlers are attached in the Load handler.
    /// </summary>
    private void InitializeComponent()
    {
      var resources = new System.ComponentModel.ComponentResourceManager(typeof(BT_AllgemDlg));
      gbTyp = new Kartenpanel();
      cbNbbWandquerbewImStoss = new SuperCombo();
      cbWall = new SuperCombo();
      cbDyn = new SuperCombo();
      groupBox4 = new Kartenpanel();
      label8 = new Label();
      scale = new SuperCombo();
      scalelabel = new Label();
      comboPapierstandards = new SuperCombo();
      papersize = new SuperCombo();
      label23 = new Label();
      label24 = new Label();
      projectdesc = new FarblosgrundAbrundbareBox();
      pictureBox1 = new PictureBox();
      projectnr = new FarblosgrundAbrundbareBox();
      pfilename = new FarblosgrundAbrundbareBox();
      label20 = new Label();
      pictureBox2 = new PictureBox();
      gbBamElem = new Kartenpanel();
      tbVersatzstossLaengsabstandsfaktor = new SuperCombo();
      labelVersatzstossLaengsabstandsfaktor = new Label();
      stosspicture = new PictureBox();
      anchorpicture = new PictureBox();
      cboxAddanchor = new SuperCombo();
      cboxStossVersetzen = new SuperCombo();
      Maximalwerte = new Kartenpanel();
      label9 = new Label();
      labelTeppichmodellbreite = new Label();
      pboxTeppichmodell = new PictureBox();
      elembreiteMaximieren = new SuperCombo();
      labelElemLiniendichteUnit = new Label();
      tbRollenlineardichte = new SuperCombo();
      tbTepBreite = new SuperCombo();
      labelElemBreiteUnit = new Label();
      label69 = new Label();
      label65 = new Label();
      tbTeppichmasse = new SuperCombo();
      labelElemMassUnit = new Label();
      label22 = new Label();
      gboxNummerierung = new Kartenpanel();
      label30 = new Label();
      labelTepNumOffsetLay4 = new Label();
      tboxTepNumOffsetLay4 = new SuperCombo();
      labelTepNumOffsetLay3 = new Label();
      tboxTepNumOffsetLay3 = new SuperCombo();
      labelTepNumOffsetLay2 = new Label();
      tboxTepNumOffsetLay2 = new SuperCombo();
      label34 = new Label();
      labelTepNumOffsetLay1 = new Label();
      comboEinbaureihenfolgeoffset = new SuperCombo();
      label21 = new Label();
      tboxTepNumOffsetLay1 = new SuperCombo();
      label35 = new Label();
      eweitert = new AbrundbareTaste();
      gbBetonplatte = new Kartenpanel();
      labelConcreteUnit = new Label();
      labelPlateOkUnit = new Label();
      plattenhoehenkoteOK = new SuperCombo();
      concrete = new SuperCombo();
      label17 = new Label();
      label6 = new Label();
      ruettelgasseUnten = new SuperCombo();
      label14 = new Label();
      ruettelgasseOben = new SuperCombo();
      label16 = new Label();
      superCombo8 = new SuperCombo();
      label12 = new Label();
      superCombo7 = new SuperCombo();
      label10 = new Label();
      labelPlateParamsUnit = new Label();
      plattendicke = new SuperCombo();
      label7 = new Label();
      gbBauteil = new Kartenpanel();
      renamebtfolder = new AbrundbareTaste();
      filename = new FarblosgrundAbrundbareBox();
      label19 = new Label();
      planungsart = new SuperCombo();
      label33 = new Label();
      bearbeiter = new SuperCombo();
      label5 = new Label();
      bauteilvollname = new SuperCombo();
      label3 = new Label();
      bauteilbez = new SuperCombo();
      label4 = new Label();
      label2 = new Label();
      label1 = new Label();
      gbGeometrie = new Kartenpanel();
      superCombo5 = new SuperCombo();
      label31 = new Label();
      label32 = new Label();
      gbErweitert = new Kartenpanel();
      label15 = new Label();
      label13 = new Label();
      label11 = new Label();
      gbVoreinstellungen = new Kartenpanel();
      label28 = new Label();
      vorlageSpeichern = new AbrundbareTaste();
      gbTyp.SuspendLayout();
      groupBox4.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
      ((System.ComponentModel.ISupportInitialize)pictureBox2).BeginInit();
      gbBamElem.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)stosspicture).BeginInit();
      ((System.ComponentModel.ISupportInitialize)anchorpicture).BeginInit();
      Maximalwerte.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)pboxTeppichmodell).BeginInit();
      gboxNummerierung.SuspendLayout();
      gbBetonplatte.SuspendLayout();
      gbBauteil.SuspendLayout();
      gbGeometrie.SuspendLayout();
      gbErweitert.SuspendLayout();
      gbVoreinstellungen.SuspendLayout();
      SuspendLayout();
      // 
      // gbTyp
      // 
      gbTyp.Controls.Add(cbNbbWandquerbewImStoss);
      gbTyp.Controls.Add(cbWall);
      gbTyp.Controls.Add(cbDyn);
      gbTyp.Eckenradius = 20;
      gbTyp.KopfzeileInnenabstand = 16;
      gbTyp.Kopfzeilenhoehe = 25;
      gbTyp.Location = new Point(23, 740);
      gbTyp.Margin = new Padding(4, 3, 4, 3);
      gbTyp.Name = "gbTyp";
      gbTyp.Padding = new Padding(4, 3, 4, 3);
      gbTyp.Rahmendicke = 1;
      gbTyp.Size = new Size(338, 120);
      gbTyp.TabIndex = 81;
      gbTyp.Text = "MELMEREN Typ";
      // 
      // cbNbbWandquerbewImStoss
      // 
      cbNbbWandquerbewImStoss.DropDownStyle = ComboBoxStyle.DropDown;
      cbNbbWandquerbewImStoss.EingabefehlerVerbergen = false;
      cbNbbWandquerbewImStoss.EmptyInputOK = Melmeren.Bool.Falsch;
      cbNbbWandquerbewImStoss.Enabled = false;
      cbNbbWandquerbewImStoss.FactorImperialToSI = null;
      cbNbbWandquerbewImStoss.FehlerAufgetreten = false;
      cbNbbWandquerbewImStoss.HatSuchtaste = false;
      cbNbbWandquerbewImStoss.Input = InputTyp.CheckBox;
      cbNbbWandquerbewImStoss.Location = new Point(7, 62);
      cbNbbWandquerbewImStoss.Margin = new Padding(7, 6, 7, 6);
      cbNbbWandquerbewImStoss.Name = "cbNbbWandquerbewImStoss";
      cbNbbWandquerbewImStoss.NumericRange = null;
      cbNbbWandquerbewImStoss.RightToLeft = RightToLeft.No;
      cbNbbWandquerbewImStoss.Size = new Size(323, 23);
      cbNbbWandquerbewImStoss.SText = "Einzelquerstäbe in Längsbewehrungsstoßzonen";
      cbNbbWandquerbewImStoss.TabIndex = 84;
      cbNbbWandquerbewImStoss.XmlAdresse = "Slab.nbbWandquerbewImStoss";
      // 
      // cbWall
      // 
      cbWall.DropDownStyle = ComboBoxStyle.DropDown;
      cbWall.EingabefehlerVerbergen = false;
      cbWall.EmptyInputOK = Melmeren.Bool.Falsch;
      cbWall.FactorImperialToSI = null;
      cbWall.FehlerAufgetreten = false;
      cbWall.HatSuchtaste = false;
      cbWall.Input = InputTyp.CheckBox;
      cbWall.Location = new Point(7, 41);
      cbWall.Margin = new Padding(7, 6, 7, 6);
      cbWall.Name = "cbWall";
      cbWall.NumericRange = null;
      cbWall.RightToLeft = RightToLeft.No;
      cbWall.Size = new Size(65, 23);
      cbWall.SText = "Wand";
      cbWall.TabIndex = 82;
      cbWall.XmlAdresse = "Slab.wall";
      // 
      // cbDyn
      // 
      cbDyn.DropDownStyle = ComboBoxStyle.DropDown;
      cbDyn.EingabefehlerVerbergen = false;
      cbDyn.EmptyInputOK = Melmeren.Bool.Falsch;
      cbDyn.FactorImperialToSI = null;
      cbDyn.FehlerAufgetreten = false;
      cbDyn.HatSuchtaste = false;
      cbDyn.Input = InputTyp.CheckBox;
      cbDyn.Location = new Point(7, 92);
      cbDyn.Margin = new Padding(7, 6, 7, 6);
      cbDyn.Name = "cbDyn";
      cbDyn.NumericRange = null;
      cbDyn.RightToLeft = RightToLeft.No;
      cbDyn.Size = new Size(164, 23);
      cbDyn.SText = "DYN";
      cbDyn.TabIndex = 83;
      cbDyn.XmlAdresse = "Slab.dyn";
      // 
      // groupBox4
      // 
      groupBox4.Controls.Add(label8);
      groupBox4.Controls.Add(scale);
      groupBox4.Controls.Add(scalelabel);
      groupBox4.Controls.Add(comboPapierstandards);
      groupBox4.Controls.Add(papersize);
      groupBox4.Controls.Add(label23);
      groupBox4.Controls.Add(label24);
      groupBox4.Eckenradius = 20;
      groupBox4.KopfzeileInnenabstand = 16;
      groupBox4.Kopfzeilenhoehe = 25;
      groupBox4.Location = new Point(393, 740);
      groupBox4.Margin = new Padding(4, 3, 4, 3);
      groupBox4.Name = "groupBox4";
      groupBox4.Padding = new Padding(4, 3, 4, 3);
      groupBox4.Rahmendicke = 1;
      groupBox4.Size = new Size(516, 120);
      groupBox4.TabIndex = 57;
      groupBox4.Text = "Plan";
      // 
      // label8
      // 
      label8.AutoSize = true;
      label8.Location = new Point(10, 83);
      label8.Margin = new Padding(4, 0, 4, 0);
      label8.Name = "label8";
      label8.Size = new Size(138, 16);
      label8.TabIndex = 78;
      label8.Text = "ANSI && ARCH → Imperial";
      // 
      // scale
      // 
      scale.DropDownStyle = ComboBoxStyle.DropDownList;
      scale.EingabefehlerVerbergen = false;
      scale.EmptyInputOK = Melmeren.Bool.Falsch;
      scale.FactorImperialToSI = null;
      scale.FehlerAufgetreten = false;
      scale.HatSuchtaste = false;
      scale.Input = InputTyp.List;
      scale.Location = new Point(377, 53);
      scale.Margin = new Padding(7, 6, 7, 6);
      scale.Name = "scale";
      scale.NumericRange = "";
      scale.Size = new Size(127, 23);
      scale.SText = "1 : 50";
      scale.TabIndex = 62;
      scale.Tag = "";
      scale.XmlAdresse = "Dwg.scale";
      // 
      // scalelabel
      // 
      scalelabel.AutoSize = true;
      scalelabel.Location = new Point(375, 31);
      scalelabel.Margin = new Padding(4, 0, 4, 0);
      scalelabel.Name = "scalelabel";
      scalelabel.Size = new Size(52, 16);
      scalelabel.TabIndex = 63;
      scalelabel.Text = "Maßstab";
      // 
      // comboPapierstandards
      // 
      comboPapierstandards.DropDownStyle = ComboBoxStyle.DropDownList;
      comboPapierstandards.EingabefehlerVerbergen = false;
      comboPapierstandards.EmptyInputOK = Melmeren.Bool.Falsch;
      comboPapierstandards.FactorImperialToSI = null;
      comboPapierstandards.FehlerAufgetreten = false;
      comboPapierstandards.HatSuchtaste = false;
      comboPapierstandards.Input = InputTyp.List;
      comboPapierstandards.Location = new Point(10, 53);
      comboPapierstandards.Margin = new Padding(7, 6, 7, 6);
      comboPapierstandards.Name = "comboPapierstandards";
      comboPapierstandards.NumericRange = "";
      comboPapierstandards.Size = new Size(127, 23);
      comboPapierstandards.SText = "ISO";
      comboPapierstandards.TabIndex = 38;
      comboPapierstandards.Tag = "";
      comboPapierstandards.XmlAdresse = "Dwg.paperstd";
      // 
      // papersize
      // 
      papersize.DropDownStyle = ComboBoxStyle.DropDownList;
      papersize.EingabefehlerVerbergen = false;
      papersize.EmptyInputOK = Melmeren.Bool.Falsch;
      papersize.FactorImperialToSI = null;
      papersize.FehlerAufgetreten = false;
      papersize.HatSuchtaste = false;
      papersize.Input = InputTyp.List;
      papersize.Location = new Point(181, 53);
      papersize.Margin = new Padding(7, 6, 7, 6);
      papersize.Name = "papersize";
      papersize.NumericRange = "";
      papersize.Size = new Size(127, 23);
      papersize.SText = "A0";
      papersize.TabIndex = 46;
      papersize.Tag = "";
      papersize.XmlAdresse = "Dwg.paper";
      // 
      // label23
      // 
      label23.AutoSize = true;
      label23.Location = new Point(10, 31);
      label23.Margin = new Padding(4, 0, 4, 0);
      label23.Name = "label23";
      label23.Size = new Size(91, 16);
      label23.TabIndex = 61;
      label23.Text = "Papier Standard";
      // 
      // label24
      // 
      label24.AutoSize = true;
      label24.Location = new Point(180, 31);
      label24.Margin = new Padding(4, 0, 4, 0);
      label24.Name = "label24";
      label24.Size = new Size(75, 16);
      label24.TabIndex = 61;
      label24.Text = "Papierformat";
      // 
      // projectdesc
      // 
      projectdesc.BackColor = Color.Transparent;
      projectdesc.Eckenradius = 15;
      projectdesc.Enabled = false;
      projectdesc.Location = new Point(554, 60);
      projectdesc.Margin = new Padding(4, 3, 4, 3);
      projectdesc.Name = "projectdesc";
      projectdesc.Size = new Size(727, 23);
      projectdesc.TabIndex = 56;
      // 
      // pictureBox1
      // 
      pictureBox1.Image = Properties.Resources.bauteil;
      pictureBox1.InitialImage = null;
      pictureBox1.Location = new Point(30, 89);
      pictureBox1.Margin = new Padding(4, 3, 4, 3);
      pictureBox1.Name = "pictureBox1";
      pictureBox1.Size = new Size(41, 32);
      pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
      pictureBox1.TabIndex = 49;
      pictureBox1.TabStop = false;
      // 
      // projectnr
      // 
      projectnr.BackColor = Color.Transparent;
      projectnr.Eckenradius = 15;
      projectnr.Enabled = false;
      projectnr.Location = new Point(197, 60);
      projectnr.Margin = new Padding(4, 3, 4, 3);
      projectnr.Name = "projectnr";
      projectnr.Size = new Size(144, 23);
      projectnr.TabIndex = 55;
      // 
      // pfilename
      // 
      pfilename.BackColor = Color.Transparent;
      pfilename.Eckenradius = 15;
      pfilename.Enabled = false;
      pfilename.Location = new Point(197, 23);
      pfilename.Margin = new Padding(4, 3, 4, 3);
      pfilename.Name = "pfilename";
      pfilename.Size = new Size(1084, 23);
      pfilename.TabIndex = 54;
      // 
      // label20
      // 
      label20.AutoSize = true;
      label20.Location = new Point(79, 28);
      label20.Margin = new Padding(4, 0, 4, 0);
      label20.Name = "label20";
      label20.Size = new Size(70, 16);
      label20.TabIndex = 53;
      label20.Text = "Projektdatei";
      // 
      // pictureBox2
      // 
      pictureBox2.Image = Properties.Resources.projekt;
      pictureBox2.InitialImage = null;
      pictureBox2.Location = new Point(30, 25);
      pictureBox2.Margin = new Padding(4, 3, 4, 3);
      pictureBox2.Name = "pictureBox2";
      pictureBox2.Size = new Size(41, 32);
      pictureBox2.SizeMode = PictureBoxSizeMode.StretchImage;
      pictureBox2.TabIndex = 52;
      pictureBox2.TabStop = false;
      // 
      // gbBamElem
      // 
      gbBamElem.Controls.Add(tbVersatzstossLaengsabstandsfaktor);
      gbBamElem.Controls.Add(labelVersatzstossLaengsabstandsfaktor);
      gbBamElem.Controls.Add(stosspicture);
      gbBamElem.Controls.Add(anchorpicture);
      gbBamElem.Controls.Add(cboxAddanchor);
      gbBamElem.Controls.Add(cboxStossVersetzen);
      gbBamElem.Eckenradius = 20;
      gbBamElem.KopfzeileInnenabstand = 16;
      gbBamElem.Kopfzeilenhoehe = 25;
      gbBamElem.Location = new Point(393, 269);
      gbBamElem.Margin = new Padding(4, 3, 4, 3);
      gbBamElem.Name = "gbBamElem";
      gbBamElem.Padding = new Padding(4, 3, 4, 3);
      gbBamElem.Rahmendicke = 1;
      gbBamElem.Size = new Size(516, 342);
      gbBamElem.TabIndex = 43;
      gbBamElem.Text = "Verankerungsregeln";
      // 
      // tbVersatzstossLaengsabstandsfaktor
      // 
      tbVersatzstossLaengsabstandsfaktor.DropDownStyle = ComboBoxStyle.Simple;
      tbVersatzstossLaengsabstandsfaktor.EingabefehlerVerbergen = false;
      tbVersatzstossLaengsabstandsfaktor.EmptyInputOK = Melmeren.Bool.Falsch;
      tbVersatzstossLaengsabstandsfaktor.FactorImperialToSI = "";
      tbVersatzstossLaengsabstandsfaktor.FehlerAufgetreten = false;
      tbVersatzstossLaengsabstandsfaktor.HatSuchtaste = false;
      tbVersatzstossLaengsabstandsfaktor.Input = InputTyp.Double;
      tbVersatzstossLaengsabstandsfaktor.Location = new Point(10, 77);
      tbVersatzstossLaengsabstandsfaktor.Margin = new Padding(7, 6, 7, 6);
      tbVersatzstossLaengsabstandsfaktor.Name = "tbVersatzstossLaengsabstandsfaktor";
      tbVersatzstossLaengsabstandsfaktor.NumericRange = "0.3;1.5";
      tbVersatzstossLaengsabstandsfaktor.Size = new Size(44, 24);
      tbVersatzstossLaengsabstandsfaktor.SText = "";
      tbVersatzstossLaengsabstandsfaktor.TabIndex = 66;
      tbVersatzstossLaengsabstandsfaktor.Tag = "0.3";
      tbVersatzstossLaengsabstandsfaktor.XmlAdresse = "MELMEREN.staggerDistFactor";
      // 
      // labelVersatzstossLaengsabstandsfaktor
      // 
      labelVersatzstossLaengsabstandsfaktor.AutoSize = true;
      labelVersatzstossLaengsabstandsfaktor.Location = new Point(57, 80);
      labelVersatzstossLaengsabstandsfaktor.Margin = new Padding(4, 0, 4, 0);
      labelVersatzstossLaengsabstandsfaktor.Name = "labelVersatzstossLaengsabstandsfaktor";
      labelVersatzstossLaengsabstandsfaktor.Size = new Size(13, 16);
      labelVersatzstossLaengsabstandsfaktor.TabIndex = 65;
      labelVersatzstossLaengsabstandsfaktor.Text = "F";
      // 
      // stosspicture
      // 
      stosspicture.ErrorImage = Properties.Resources.open_projekt;
      stosspicture.Image = Properties.Resources.stoss2;
      stosspicture.InitialImage = null;
      stosspicture.Location = new Point(84, 77);
      stosspicture.Margin = new Padding(4, 3, 4, 3);
      stosspicture.Name = "stosspicture";
      stosspicture.Size = new Size(196, 95);
      stosspicture.SizeMode = PictureBoxSizeMode.StretchImage;
      stosspicture.TabIndex = 58;
      stosspicture.TabStop = false;
      // 
      // anchorpicture
      // 
      anchorpicture.Image = Properties.Resources.anchor2;
      anchorpicture.InitialImage = null;
      anchorpicture.Location = new Point(84, 238);
      anchorpicture.Margin = new Padding(4, 3, 4, 3);
      anchorpicture.Name = "anchorpicture";
      anchorpicture.Size = new Size(192, 76);
      anchorpicture.SizeMode = PictureBoxSizeMode.StretchImage;
      anchorpicture.TabIndex = 57;
      anchorpicture.TabStop = false;
      // 
      // cboxAddanchor
      // 
      cboxAddanchor.DropDownStyle = ComboBoxStyle.DropDown;
      cboxAddanchor.EingabefehlerVerbergen = false;
      cboxAddanchor.EmptyInputOK = Melmeren.Bool.Falsch;
      cboxAddanchor.FactorImperialToSI = null;
      cboxAddanchor.FehlerAufgetreten = false;
      cboxAddanchor.HatSuchtaste = false;
      cboxAddanchor.Input = InputTyp.CheckBox;
      cboxAddanchor.Location = new Point(10, 201);
      cboxAddanchor.Margin = new Padding(7, 6, 7, 6);
      cboxAddanchor.Name = "cboxAddanchor";
      cboxAddanchor.NumericRange = null;
      cboxAddanchor.RightToLeft = RightToLeft.No;
      cboxAddanchor.Size = new Size(500, 23);
      cboxAddanchor.SText = "Nichtgrundbewehrung um die statische Höhe + die Verankerungslänge verlängern";
      cboxAddanchor.TabIndex = 42;
      cboxAddanchor.XmlAdresse = "MELMEREN.anchor";
      // 
      // cboxStossVersetzen
      // 
      cboxStossVersetzen.DropDownStyle = ComboBoxStyle.DropDown;
      cboxStossVersetzen.EingabefehlerVerbergen = false;
      cboxStossVersetzen.EmptyInputOK = Melmeren.Bool.Falsch;
      cboxStossVersetzen.FactorImperialToSI = null;
      cboxStossVersetzen.FehlerAufgetreten = false;
      cboxStossVersetzen.HatSuchtaste = false;
      cboxStossVersetzen.Input = InputTyp.CheckBox;
      cboxStossVersetzen.Location = new Point(10, 41);
      cboxStossVersetzen.Margin = new Padding(7, 6, 7, 6);
      cboxStossVersetzen.Name = "cboxStossVersetzen";
      cboxStossVersetzen.NumericRange = null;
      cboxStossVersetzen.RightToLeft = RightToLeft.No;
      cboxStossVersetzen.Size = new Size(341, 23);
      cboxStossVersetzen.SText = "Stöße benachbarter Stäbe 50% längsversetzt";
      cboxStossVersetzen.TabIndex = 41;
      cboxStossVersetzen.XmlAdresse = "MELMEREN.shift";
      // 
      // Maximalwerte
      // 
      Maximalwerte.Controls.Add(label9);
      Maximalwerte.Controls.Add(labelTeppichmodellbreite);
      Maximalwerte.Controls.Add(pboxTeppichmodell);
      Maximalwerte.Controls.Add(elembreiteMaximieren);
      Maximalwerte.Controls.Add(labelElemLiniendichteUnit);
      Maximalwerte.Controls.Add(tbRollenlineardichte);
      Maximalwerte.Controls.Add(tbTepBreite);
      Maximalwerte.Controls.Add(labelElemBreiteUnit);
      Maximalwerte.Controls.Add(label69);
      Maximalwerte.Controls.Add(label65);
      Maximalwerte.Controls.Add(tbTeppichmasse);
      Maximalwerte.Controls.Add(labelElemMassUnit);
      Maximalwerte.Controls.Add(label22);
      Maximalwerte.Eckenradius = 20;
      Maximalwerte.KopfzeileInnenabstand = 16;
      Maximalwerte.Kopfzeilenhoehe = 25;
      Maximalwerte.Location = new Point(943, 269);
      Maximalwerte.Margin = new Padding(4, 3, 4, 3);
      Maximalwerte.Name = "Maximalwerte";
      Maximalwerte.Padding = new Padding(4, 3, 4, 3);
      Maximalwerte.Rahmendicke = 1;
      Maximalwerte.Size = new Size(338, 342);
      Maximalwerte.TabIndex = 61;
      Maximalwerte.Text = "Maximalwerte";
      // 
      // label9
      // 
      label9.AutoSize = true;
      label9.Location = new Point(6, 203);
      label9.Margin = new Padding(4, 0, 4, 0);
      label9.Name = "label9";
      label9.Size = new Size(79, 16);
      label9.TabIndex = 86;
      label9.Text = "Elementbreite";
      // 
      // labelTeppichmodellbreite
      // 
      labelTeppichmodellbreite.AutoSize = true;
      labelTeppichmodellbreite.Location = new Point(120, 225);
      labelTeppichmodellbreite.Margin = new Padding(4, 0, 4, 0);
      labelTeppichmodellbreite.Name = "labelTeppichmodellbreite";
      labelTeppichmodellbreite.Size = new Size(79, 16);
      labelTeppichmodellbreite.TabIndex = 85;
      labelTeppichmodellbreite.Text = "Elementbreite";
      labelTeppichmodellbreite.TextAlign = ContentAlignment.BottomCenter;
      // 
      // pboxTeppichmodell
      // 
      pboxTeppichmodell.Anchor = AnchorStyles.Top;
      pboxTeppichmodell.ErrorImage = Properties.Resources.open_projekt;
      pboxTeppichmodell.Image = (Image)resources.GetObject("pboxTeppichmodell.Image");
      pboxTeppichmodell.InitialImage = null;
      pboxTeppichmodell.Location = new Point(6, 227);
      pboxTeppichmodell.Margin = new Padding(4, 3, 4, 3);
      pboxTeppichmodell.Name = "pboxTeppichmodell";
      pboxTeppichmodell.Size = new Size(318, 112);
      pboxTeppichmodell.SizeMode = PictureBoxSizeMode.Zoom;
      pboxTeppichmodell.TabIndex = 84;
      pboxTeppichmodell.TabStop = false;
      // 
      // elembreiteMaximieren
      // 
      elembreiteMaximieren.DropDownStyle = ComboBoxStyle.DropDown;
      elembreiteMaximieren.EingabefehlerVerbergen = false;
      elembreiteMaximieren.EmptyInputOK = Melmeren.Bool.Falsch;
      elembreiteMaximieren.FactorImperialToSI = null;
      elembreiteMaximieren.FehlerAufgetreten = false;
      elembreiteMaximieren.HatSuchtaste = false;
      elembreiteMaximieren.Input = InputTyp.CheckBox;
      elembreiteMaximieren.Location = new Point(174, 201);
      elembreiteMaximieren.Margin = new Padding(7, 6, 7, 6);
      elembreiteMaximieren.Name = "elembreiteMaximieren";
      elembreiteMaximieren.NumericRange = null;
      elembreiteMaximieren.RightToLeft = RightToLeft.No;
      elembreiteMaximieren.Size = new Size(138, 23);
      elembreiteMaximieren.SText = "Maximieren";
      elembreiteMaximieren.TabIndex = 83;
      elembreiteMaximieren.XmlAdresse = "MELMEREN.maximizewidth";
      // 
      // labelElemLiniendichteUnit
      // 
      labelElemLiniendichteUnit.AutoSize = true;
      labelElemLiniendichteUnit.Location = new Point(273, 80);
      labelElemLiniendichteUnit.Margin = new Padding(4, 0, 4, 0);
      labelElemLiniendichteUnit.Name = "labelElemLiniendichteUnit";
      labelElemLiniendichteUnit.Size = new Size(67, 16);
      labelElemLiniendichteUnit.TabIndex = 66;
      labelElemLiniendichteUnit.Text = "kg/m | lb/ft";
      // 
      // tbRollenlineardichte
      // 
      tbRollenlineardichte.DropDownStyle = ComboBoxStyle.Simple;
      tbRollenlineardichte.EingabefehlerVerbergen = false;
      tbRollenlineardichte.EmptyInputOK = Melmeren.Bool.Falsch;
      tbRollenlineardichte.FactorImperialToSI = "1.4882";
      tbRollenlineardichte.FehlerAufgetreten = false;
      tbRollenlineardichte.HatSuchtaste = false;
      tbRollenlineardichte.Input = InputTyp.Integer;
      tbRollenlineardichte.Location = new Point(174, 77);
      tbRollenlineardichte.Margin = new Padding(7, 6, 7, 6);
      tbRollenlineardichte.Name = "tbRollenlineardichte";
      tbRollenlineardichte.NumericRange = "50;200";
      tbRollenlineardichte.Size = new Size(92, 24);
      tbRollenlineardichte.SText = "";
      tbRollenlineardichte.TabIndex = 65;
      tbRollenlineardichte.Tag = "100";
      tbRollenlineardichte.XmlAdresse = "MELMEREN.maxlfkg";
      // 
      // tbTepBreite
      // 
      tbTepBreite.DropDownStyle = ComboBoxStyle.Simple;
      tbTepBreite.EingabefehlerVerbergen = false;
      tbTepBreite.EmptyInputOK = Melmeren.Bool.Falsch;
      tbTepBreite.FactorImperialToSI = "25.4";
      tbTepBreite.FehlerAufgetreten = false;
      tbTepBreite.HatSuchtaste = false;
      tbTepBreite.Input = InputTyp.Double;
      tbTepBreite.Location = new Point(174, 162);
      tbTepBreite.Margin = new Padding(7, 6, 7, 6);
      tbTepBreite.Name = "tbTepBreite";
      tbTepBreite.NumericRange = "5000;18300";
      tbTepBreite.Size = new Size(92, 24);
      tbTepBreite.SText = "";
      tbTepBreite.TabIndex = 59;
      tbTepBreite.Tag = "15000";
      tbTepBreite.XmlAdresse = "MELMEREN.maxl";
      // 
      // labelElemBreiteUnit
      // 
      labelElemBreiteUnit.AutoSize = true;
      labelElemBreiteUnit.Location = new Point(273, 165);
      labelElemBreiteUnit.Margin = new Padding(4, 0, 4, 0);
      labelElemBreiteUnit.Name = "labelElemBreiteUnit";
      labelElemBreiteUnit.Size = new Size(46, 16);
      labelElemBreiteUnit.TabIndex = 60;
      labelElemBreiteUnit.Text = "mm | in";
      // 
      // label69
      // 
      label69.AutoSize = true;
      label69.Location = new Point(6, 80);
      label69.Margin = new Padding(4, 0, 4, 0);
      label69.Name = "label69";
      label69.Size = new Size(82, 16);
      label69.TabIndex = 64;
      label69.Text = "Rollengewicht";
      // 
      // label65
      // 
      label65.AutoSize = true;
      label65.Location = new Point(6, 165);
      label65.Margin = new Padding(4, 0, 4, 0);
      label65.Name = "label65";
      label65.Size = new Size(79, 16);
      label65.TabIndex = 58;
      label65.Text = "Elementbreite";
      // 
      // tbTeppichmasse
      // 
      tbTeppichmasse.DropDownStyle = ComboBoxStyle.Simple;
      tbTeppichmasse.EingabefehlerVerbergen = false;
      tbTeppichmasse.EmptyInputOK = Melmeren.Bool.Falsch;
      tbTeppichmasse.FactorImperialToSI = "0.4536";
      tbTeppichmasse.FehlerAufgetreten = false;
      tbTeppichmasse.HatSuchtaste = false;
      tbTeppichmasse.Input = InputTyp.Integer;
      tbTeppichmasse.Location = new Point(174, 41);
      tbTeppichmasse.Margin = new Padding(7, 6, 7, 6);
      tbTeppichmasse.Name = "tbTeppichmasse";
      tbTeppichmasse.NumericRange = "100;2500";
      tbTeppichmasse.Size = new Size(92, 24);
      tbTeppichmasse.SText = null;
      tbTeppichmasse.TabIndex = 46;
      tbTeppichmasse.Tag = "1500";
      tbTeppichmasse.XmlAdresse = "MELMEREN.maxkg";
      // 
      // labelElemMassUnit
      // 
      labelElemMassUnit.AutoSize = true;
      labelElemMassUnit.Location = new Point(273, 43);
      labelElemMassUnit.Margin = new Padding(4, 0, 4, 0);
      labelElemMassUnit.Name = "labelElemMassUnit";
      labelElemMassUnit.Size = new Size(39, 16);
      labelElemMassUnit.TabIndex = 60;
      labelElemMassUnit.Text = "kg | lb";
      // 
      // label22
      // 
      label22.AutoSize = true;
      label22.Location = new Point(6, 43);
      label22.Margin = new Padding(4, 0, 4, 0);
      label22.Name = "label22";
      label22.Size = new Size(40, 16);
      label22.TabIndex = 46;
      label22.Text = "Masse";
      // 
      // gboxNummerierung
      // 
      gboxNummerierung.Controls.Add(label30);
      gboxNummerierung.Controls.Add(labelTepNumOffsetLay4);
      gboxNummerierung.Controls.Add(tboxTepNumOffsetLay4);
      gboxNummerierung.Controls.Add(labelTepNumOffsetLay3);
      gboxNummerierung.Controls.Add(tboxTepNumOffsetLay3);
      gboxNummerierung.Controls.Add(labelTepNumOffsetLay2);
      gboxNummerierung.Controls.Add(tboxTepNumOffsetLay2);
      gboxNummerierung.Controls.Add(label34);
      gboxNummerierung.Controls.Add(labelTepNumOffsetLay1);
      gboxNummerierung.Controls.Add(comboEinbaureihenfolgeoffset);
      gboxNummerierung.Controls.Add(label21);
      gboxNummerierung.Controls.Add(tboxTepNumOffsetLay1);
      gboxNummerierung.Controls.Add(label35);
      gboxNummerierung.Eckenradius = 20;
      gboxNummerierung.KopfzeileInnenabstand = 16;
      gboxNummerierung.Kopfzeilenhoehe = 25;
      gboxNummerierung.Location = new Point(393, 627);
      gboxNummerierung.Margin = new Padding(4, 3, 4, 3);
      gboxNummerierung.Name = "gboxNummerierung";
      gboxNummerierung.Padding = new Padding(4, 3, 4, 3);
      gboxNummerierung.Rahmendicke = 1;
      gboxNummerierung.Size = new Size(516, 97);
      gboxNummerierung.TabIndex = 67;
      gboxNummerierung.Text = "Verschiebung der Nummerierungen";
      // 
      // label30
      // 
      label30.AutoSize = true;
      label30.Font = new Font("Segoe UI Variable Display", 3F, FontStyle.Regular, GraphicsUnit.Point, 0);
      label30.Location = new Point(203, 44);
      label30.Margin = new Padding(4, 0, 4, 0);
      label30.Name = "label30";
      label30.Size = new Size(303, 5);
      label30.TabIndex = 93;
      label30.Text = "______________________________________________________________________________________________________________________________________________________";
      label30.TextAlign = ContentAlignment.BottomLeft;
      // 
      // labelTepNumOffsetLay4
      // 
      labelTepNumOffsetLay4.AutoSize = true;
      labelTepNumOffsetLay4.Location = new Point(437, 57);
      labelTepNumOffsetLay4.Margin = new Padding(4, 0, 4, 0);
      labelTepNumOffsetLay4.Name = "labelTepNumOffsetLay4";
      labelTepNumOffsetLay4.Size = new Size(15, 16);
      labelTepNumOffsetLay4.TabIndex = 91;
      labelTepNumOffsetLay4.Text = "4:";
      // 
      // tboxTepNumOffsetLay4
      // 
      tboxTepNumOffsetLay4.DropDownStyle = ComboBoxStyle.Simple;
      tboxTepNumOffsetLay4.EingabefehlerVerbergen = false;
      tboxTepNumOffsetLay4.EmptyInputOK = Melmeren.Bool.Falsch;
      tboxTepNumOffsetLay4.FactorImperialToSI = "";
      tboxTepNumOffsetLay4.FehlerAufgetreten = false;
      tboxTepNumOffsetLay4.HatSuchtaste = false;
      tboxTepNumOffsetLay4.Input = InputTyp.Integer;
      tboxTepNumOffsetLay4.Location = new Point(462, 54);
      tboxTepNumOffsetLay4.Margin = new Padding(7, 6, 7, 6);
      tboxTepNumOffsetLay4.Name = "tboxTepNumOffsetLay4";
      tboxTepNumOffsetLay4.NumericRange = "0;10000";
      tboxTepNumOffsetLay4.Size = new Size(44, 24);
      tboxTepNumOffsetLay4.SText = "";
      tboxTepNumOffsetLay4.TabIndex = 92;
      tboxTepNumOffsetLay4.Tag = "300";
      tboxTepNumOffsetLay4.XmlAdresse = "Slab.numOffsetLay4";
      // 
      // labelTepNumOffsetLay3
      // 
      labelTepNumOffsetLay3.AutoSize = true;
      labelTepNumOffsetLay3.Location = new Point(352, 57);
      labelTepNumOffsetLay3.Margin = new Padding(4, 0, 4, 0);
      labelTepNumOffsetLay3.Name = "labelTepNumOffsetLay3";
      labelTepNumOffsetLay3.Size = new Size(15, 16);
      labelTepNumOffsetLay3.TabIndex = 89;
      labelTepNumOffsetLay3.Text = "3:";
      // 
      // tboxTepNumOffsetLay3
      // 
      tboxTepNumOffsetLay3.DropDownStyle = ComboBoxStyle.Simple;
      tboxTepNumOffsetLay3.EingabefehlerVerbergen = false;
      tboxTepNumOffsetLay3.EmptyInputOK = Melmeren.Bool.Falsch;
      tboxTepNumOffsetLay3.FactorImperialToSI = "";
      tboxTepNumOffsetLay3.FehlerAufgetreten = false;
      tboxTepNumOffsetLay3.HatSuchtaste = false;
      tboxTepNumOffsetLay3.Input = InputTyp.Integer;
      tboxTepNumOffsetLay3.Location = new Point(377, 54);
      tboxTepNumOffsetLay3.Margin = new Padding(7, 6, 7, 6);
      tboxTepNumOffsetLay3.Name = "tboxTepNumOffsetLay3";
      tboxTepNumOffsetLay3.NumericRange = "0;10000";
      tboxTepNumOffsetLay3.Size = new Size(44, 24);
      tboxTepNumOffsetLay3.SText = "";
      tboxTepNumOffsetLay3.TabIndex = 90;
      tboxTepNumOffsetLay3.Tag = "200";
      tboxTepNumOffsetLay3.XmlAdresse = "Slab.numOffsetLay3";
      // 
      // labelTepNumOffsetLay2
      // 
      labelTepNumOffsetLay2.AutoSize = true;
      labelTepNumOffsetLay2.Location = new Point(265, 57);
      labelTepNumOffsetLay2.Margin = new Padding(4, 0, 4, 0);
      labelTepNumOffsetLay2.Name = "labelTepNumOffsetLay2";
      labelTepNumOffsetLay2.Size = new Size(15, 16);
      labelTepNumOffsetLay2.TabIndex = 87;
      labelTepNumOffsetLay2.Text = "2:";
      // 
      // tboxTepNumOffsetLay2
      // 
      tboxTepNumOffsetLay2.DropDownStyle = ComboBoxStyle.Simple;
      tboxTepNumOffsetLay2.EingabefehlerVerbergen = false;
      tboxTepNumOffsetLay2.EmptyInputOK = Melmeren.Bool.Falsch;
      tboxTepNumOffsetLay2.FactorImperialToSI = "";
      tboxTepNumOffsetLay2.FehlerAufgetreten = false;
      tboxTepNumOffsetLay2.HatSuchtaste = false;
      tboxTepNumOffsetLay2.Input = InputTyp.Integer;
      tboxTepNumOffsetLay2.Location = new Point(290, 54);
      tboxTepNumOffsetLay2.Margin = new Padding(7, 6, 7, 6);
      tboxTepNumOffsetLay2.Name = "tboxTepNumOffsetLay2";
      tboxTepNumOffsetLay2.NumericRange = "0;10000";
      tboxTepNumOffsetLay2.Size = new Size(44, 24);
      tboxTepNumOffsetLay2.SText = "";
      tboxTepNumOffsetLay2.TabIndex = 88;
      tboxTepNumOffsetLay2.Tag = "100";
      tboxTepNumOffsetLay2.XmlAdresse = "Slab.numOffsetLay2";
      // 
      // label34
      // 
      label34.AutoSize = true;
      label34.Location = new Point(11, 31);
      label34.Margin = new Padding(4, 0, 4, 0);
      label34.Name = "label34";
      label34.Size = new Size(101, 16);
      label34.TabIndex = 86;
      label34.Text = "Bewehrungslagen";
      // 
      // labelTepNumOffsetLay1
      // 
      labelTepNumOffsetLay1.AutoSize = true;
      labelTepNumOffsetLay1.Location = new Point(180, 57);
      labelTepNumOffsetLay1.Margin = new Padding(4, 0, 4, 0);
      labelTepNumOffsetLay1.Name = "labelTepNumOffsetLay1";
      labelTepNumOffsetLay1.Size = new Size(13, 16);
      labelTepNumOffsetLay1.TabIndex = 66;
      labelTepNumOffsetLay1.Text = "1:";
      // 
      // comboEinbaureihenfolgeoffset
      // 
      comboEinbaureihenfolgeoffset.DropDownStyle = ComboBoxStyle.DropDownList;
      comboEinbaureihenfolgeoffset.EingabefehlerVerbergen = false;
      comboEinbaureihenfolgeoffset.EmptyInputOK = Melmeren.Bool.Falsch;
      comboEinbaureihenfolgeoffset.FactorImperialToSI = null;
      comboEinbaureihenfolgeoffset.FehlerAufgetreten = false;
      comboEinbaureihenfolgeoffset.HatSuchtaste = false;
      comboEinbaureihenfolgeoffset.Input = InputTyp.Integer;
      comboEinbaureihenfolgeoffset.Location = new Point(10, 54);
      comboEinbaureihenfolgeoffset.Margin = new Padding(7, 6, 7, 6);
      comboEinbaureihenfolgeoffset.Name = "comboEinbaureihenfolgeoffset";
      comboEinbaureihenfolgeoffset.NumericRange = "";
      comboEinbaureihenfolgeoffset.Size = new Size(79, 23);
      comboEinbaureihenfolgeoffset.SText = "";
      comboEinbaureihenfolgeoffset.TabIndex = 84;
      comboEinbaureihenfolgeoffset.Tag = "";
      comboEinbaureihenfolgeoffset.XmlAdresse = "Slab.layerOffset";
      // 
      // label21
      // 
      label21.AutoSize = true;
      label21.Location = new Point(96, 57);
      label21.Margin = new Padding(4, 0, 4, 0);
      label21.Name = "label21";
      label21.Size = new Size(49, 16);
      label21.TabIndex = 83;
      label21.Text = "+ 1|2|3|4";
      // 
      // tboxTepNumOffsetLay1
      // 
      tboxTepNumOffsetLay1.DropDownStyle = ComboBoxStyle.Simple;
      tboxTepNumOffsetLay1.EingabefehlerVerbergen = false;
      tboxTepNumOffsetLay1.EmptyInputOK = Melmeren.Bool.Falsch;
      tboxTepNumOffsetLay1.FactorImperialToSI = "";
      tboxTepNumOffsetLay1.FehlerAufgetreten = false;
      tboxTepNumOffsetLay1.HatSuchtaste = false;
      tboxTepNumOffsetLay1.Input = InputTyp.Integer;
      tboxTepNumOffsetLay1.Location = new Point(205, 54);
      tboxTepNumOffsetLay1.Margin = new Padding(7, 6, 7, 6);
      tboxTepNumOffsetLay1.Name = "tboxTepNumOffsetLay1";
      tboxTepNumOffsetLay1.NumericRange = "0;10000";
      tboxTepNumOffsetLay1.Size = new Size(44, 24);
      tboxTepNumOffsetLay1.SText = "";
      tboxTepNumOffsetLay1.TabIndex = 85;
      tboxTepNumOffsetLay1.Tag = "0";
      tboxTepNumOffsetLay1.XmlAdresse = "Slab.numOffsetLay1";
      // 
      // label35
      // 
      label35.AutoSize = true;
      label35.Font = new Font("Segoe UI Variable Display", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
      label35.Location = new Point(203, 31);
      label35.Margin = new Padding(4, 0, 4, 0);
      label35.Name = "label35";
      label35.Size = new Size(93, 16);
      label35.TabIndex = 64;
      label35.Text = "Elementnummer";
      // 
      // eweitert
      // 
      eweitert.Eckenradius = 15;
      eweitert.Font = new Font("Segoe UI Variable Display", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
      eweitert.Location = new Point(174, 54);
      eweitert.Margin = new Padding(4, 3, 4, 3);
      eweitert.Name = "eweitert";
      eweitert.Rahmendicke = 1;
      eweitert.Size = new Size(150, 23);
      eweitert.TabIndex = 64;
      eweitert.Text = "Öffnen";
      eweitert.UseVisualStyleBackColor = true;
      eweitert.Click += eweitert_Click;
      // 
      // gbBetonplatte
      // 
      gbBetonplatte.Controls.Add(labelConcreteUnit);
      gbBetonplatte.Controls.Add(labelPlateOkUnit);
      gbBetonplatte.Controls.Add(plattenhoehenkoteOK);
      gbBetonplatte.Controls.Add(concrete);
      gbBetonplatte.Controls.Add(label17);
      gbBetonplatte.Controls.Add(label6);
      gbBetonplatte.Controls.Add(ruettelgasseUnten);
      gbBetonplatte.Controls.Add(label14);
      gbBetonplatte.Controls.Add(ruettelgasseOben);
      gbBetonplatte.Controls.Add(label16);
      gbBetonplatte.Controls.Add(superCombo8);
      gbBetonplatte.Controls.Add(label12);
      gbBetonplatte.Controls.Add(superCombo7);
      gbBetonplatte.Controls.Add(label10);
      gbBetonplatte.Controls.Add(labelPlateParamsUnit);
      gbBetonplatte.Controls.Add(plattendicke);
      gbBetonplatte.Controls.Add(label7);
      gbBetonplatte.Eckenradius = 20;
      gbBetonplatte.KopfzeileInnenabstand = 16;
      gbBetonplatte.Kopfzeilenhoehe = 25;
      gbBetonplatte.Location = new Point(23, 269);
      gbBetonplatte.Margin = new Padding(4, 3, 4, 3);
      gbBetonplatte.Name = "gbBetonplatte";
      gbBetonplatte.Padding = new Padding(4, 3, 4, 3);
      gbBetonplatte.Rahmendicke = 1;
      gbBetonplatte.Size = new Size(338, 342);
      gbBetonplatte.TabIndex = 1;
      gbBetonplatte.Text = "Betonplatte";
      // 
      // labelConcreteUnit
      // 
      labelConcreteUnit.AutoSize = true;
      labelConcreteUnit.Location = new Point(275, 43);
      labelConcreteUnit.Margin = new Padding(4, 0, 4, 0);
      labelConcreteUnit.Name = "labelConcreteUnit";
      labelConcreteUnit.Size = new Size(57, 16);
      labelConcreteUnit.TabIndex = 46;
      labelConcreteUnit.Text = "MPa | PSI";
      // 
      // labelPlateOkUnit
      // 
      labelPlateOkUnit.AutoSize = true;
      labelPlateOkUnit.Location = new Point(276, 80);
      labelPlateOkUnit.Margin = new Padding(4, 0, 4, 0);
      labelPlateOkUnit.Name = "labelPlateOkUnit";
      labelPlateOkUnit.Size = new Size(34, 16);
      labelPlateOkUnit.TabIndex = 45;
      labelPlateOkUnit.Text = "m | ft";
      // 
      // plattenhoehenkoteOK
      // 
      plattenhoehenkoteOK.DropDownStyle = ComboBoxStyle.Simple;
      plattenhoehenkoteOK.EingabefehlerVerbergen = false;
      plattenhoehenkoteOK.EmptyInputOK = Melmeren.Bool.Falsch;
      plattenhoehenkoteOK.FactorImperialToSI = "0.3048";
      plattenhoehenkoteOK.FehlerAufgetreten = false;
      plattenhoehenkoteOK.HatSuchtaste = false;
      plattenhoehenkoteOK.Input = InputTyp.Double;
      plattenhoehenkoteOK.Location = new Point(174, 77);
      plattenhoehenkoteOK.Margin = new Padding(7, 6, 7, 6);
      plattenhoehenkoteOK.Name = "plattenhoehenkoteOK";
      plattenhoehenkoteOK.NumericRange = null;
      plattenhoehenkoteOK.Size = new Size(92, 24);
      plattenhoehenkoteOK.SText = null;
      plattenhoehenkoteOK.TabIndex = 43;
      plattenhoehenkoteOK.Tag = "0";
      plattenhoehenkoteOK.XmlAdresse = "Slab.level";
      // 
      // concrete
      // 
      concrete.DropDownStyle = ComboBoxStyle.DropDownList;
      concrete.EingabefehlerVerbergen = false;
      concrete.EmptyInputOK = Melmeren.Bool.Falsch;
      concrete.FactorImperialToSI = null;
      concrete.FehlerAufgetreten = false;
      concrete.HatSuchtaste = false;
      concrete.Input = InputTyp.List;
      concrete.Location = new Point(174, 41);
      concrete.Margin = new Padding(7, 6, 7, 6);
      concrete.Name = "concrete";
      concrete.NumericRange = "";
      concrete.Size = new Size(92, 23);
      concrete.SText = null;
      concrete.TabIndex = 26;
      concrete.Tag = "";
      concrete.XmlAdresse = "Slab.concrete";
      // 
      // label17
      // 
      label17.AutoSize = true;
      label17.Location = new Point(6, 80);
      label17.Margin = new Padding(4, 0, 4, 0);
      label17.Name = "label17";
      label17.Size = new Size(56, 16);
      label17.TabIndex = 42;
      label17.Text = "OK Platte";
      // 
      // label6
      // 
      label6.AutoSize = true;
      label6.Location = new Point(6, 43);
      label6.Margin = new Padding(4, 0, 4, 0);
      label6.Name = "label6";
      label6.Size = new Size(62, 16);
      label6.TabIndex = 25;
      label6.Text = "Betongüte";
      // 
      // ruettelgasseUnten
      // 
      ruettelgasseUnten.DropDownStyle = ComboBoxStyle.Simple;
      ruettelgasseUnten.EingabefehlerVerbergen = false;
      ruettelgasseUnten.EmptyInputOK = Melmeren.Bool.Falsch;
      ruettelgasseUnten.FactorImperialToSI = "25.4";
      ruettelgasseUnten.FehlerAufgetreten = false;
      ruettelgasseUnten.HatSuchtaste = false;
      ruettelgasseUnten.Input = InputTyp.Double;
      ruettelgasseUnten.Location = new Point(174, 309);
      ruettelgasseUnten.Margin = new Padding(7, 6, 7, 6);
      ruettelgasseUnten.Name = "ruettelgasseUnten";
      ruettelgasseUnten.NumericRange = "0;999";
      ruettelgasseUnten.Size = new Size(92, 24);
      ruettelgasseUnten.SText = null;
      ruettelgasseUnten.TabIndex = 40;
      ruettelgasseUnten.Tag = "0";
      ruettelgasseUnten.Visible = false;
      ruettelgasseUnten.XmlAdresse = "Slab.bgap";
      // 
      // label14
      // 
      label14.AutoSize = true;
      label14.Location = new Point(7, 312);
      label14.Margin = new Padding(4, 0, 4, 0);
      label14.Name = "label14";
      label14.Size = new Size(108, 16);
      label14.TabIndex = 39;
      label14.Text = "Rüttelgassen unten";
      label14.Visible = false;
      // 
      // ruettelgasseOben
      // 
      ruettelgasseOben.DropDownStyle = ComboBoxStyle.Simple;
      ruettelgasseOben.EingabefehlerVerbergen = false;
      ruettelgasseOben.EmptyInputOK = Melmeren.Bool.Falsch;
      ruettelgasseOben.FactorImperialToSI = "25.4";
      ruettelgasseOben.FehlerAufgetreten = false;
      ruettelgasseOben.HatSuchtaste = false;
      ruettelgasseOben.Input = InputTyp.Double;
      ruettelgasseOben.Location = new Point(174, 273);
      ruettelgasseOben.Margin = new Padding(7, 6, 7, 6);
      ruettelgasseOben.Name = "ruettelgasseOben";
      ruettelgasseOben.NumericRange = "25;150";
      ruettelgasseOben.Size = new Size(92, 24);
      ruettelgasseOben.SText = null;
      ruettelgasseOben.TabIndex = 37;
      ruettelgasseOben.Tag = "45";
      ruettelgasseOben.XmlAdresse = "Slab.tgap";
      // 
      // label16
      // 
      label16.AutoSize = true;
      label16.Location = new Point(6, 276);
      label16.Margin = new Padding(4, 0, 4, 0);
      label16.Name = "label16";
      label16.Size = new Size(104, 16);
      label16.TabIndex = 36;
      label16.Text = "Rüttelgassen oben";
      // 
      // superCombo8
      // 
      superCombo8.DropDownStyle = ComboBoxStyle.Simple;
      superCombo8.EingabefehlerVerbergen = false;
      superCombo8.EmptyInputOK = Melmeren.Bool.Falsch;
      superCombo8.FactorImperialToSI = "25.4";
      superCombo8.FehlerAufgetreten = false;
      superCombo8.HatSuchtaste = false;
      superCombo8.Input = InputTyp.Double;
      superCombo8.Location = new Point(174, 237);
      superCombo8.Margin = new Padding(7, 6, 7, 6);
      superCombo8.Name = "superCombo8";
      superCombo8.NumericRange = "20;100";
      superCombo8.Size = new Size(92, 24);
      superCombo8.SText = null;
      superCombo8.TabIndex = 34;
      superCombo8.Tag = "35";
      superCombo8.XmlAdresse = "Slab.bcover";
      // 
      // label12
      // 
      label12.AutoSize = true;
      label12.Font = new Font("Segoe UI Variable Display", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
      label12.Location = new Point(6, 240);
      label12.Margin = new Padding(4, 0, 4, 0);
      label12.Name = "label12";
      label12.Size = new Size(118, 16);
      label12.TabIndex = 33;
      label12.Text = "Betondeckung unten";
      // 
      // superCombo7
      // 
      superCombo7.DropDownStyle = ComboBoxStyle.Simple;
      superCombo7.EingabefehlerVerbergen = false;
      superCombo7.EmptyInputOK = Melmeren.Bool.Falsch;
      superCombo7.FactorImperialToSI = "25.4";
      superCombo7.FehlerAufgetreten = false;
      superCombo7.HatSuchtaste = false;
      superCombo7.Input = InputTyp.Double;
      superCombo7.Location = new Point(174, 201);
      superCombo7.Margin = new Padding(7, 6, 7, 6);
      superCombo7.Name = "superCombo7";
      superCombo7.NumericRange = "20;100";
      superCombo7.Size = new Size(92, 24);
      superCombo7.SText = null;
      superCombo7.TabIndex = 31;
      superCombo7.Tag = "35";
      superCombo7.XmlAdresse = "Slab.tcover";
      // 
      // label10
      // 
      label10.AutoSize = true;
      label10.Location = new Point(6, 203);
      label10.Margin = new Padding(4, 0, 4, 0);
      label10.Name = "label10";
      label10.Size = new Size(114, 16);
      label10.TabIndex = 30;
      label10.Text = "Betondeckung oben";
      // 
      // labelPlateParamsUnit
      // 
      labelPlateParamsUnit.AutoSize = true;
      labelPlateParamsUnit.Location = new Point(173, 140);
      labelPlateParamsUnit.Margin = new Padding(4, 0, 4, 0);
      labelPlateParamsUnit.Name = "labelPlateParamsUnit";
      labelPlateParamsUnit.Size = new Size(46, 16);
      labelPlateParamsUnit.TabIndex = 29;
      labelPlateParamsUnit.Text = "mm | in";
      // 
      // plattendicke
      // 
      plattendicke.DropDownStyle = ComboBoxStyle.Simple;
      plattendicke.EingabefehlerVerbergen = false;
      plattendicke.EmptyInputOK = Melmeren.Bool.Falsch;
      plattendicke.FactorImperialToSI = "25.4";
      plattendicke.FehlerAufgetreten = false;
      plattendicke.HatSuchtaste = false;
      plattendicke.Input = InputTyp.Double;
      plattendicke.Location = new Point(174, 162);
      plattendicke.Margin = new Padding(7, 6, 7, 6);
      plattendicke.Name = "plattendicke";
      plattendicke.NumericRange = "50;9999";
      plattendicke.Size = new Size(92, 24);
      plattendicke.SText = null;
      plattendicke.TabIndex = 28;
      plattendicke.Tag = "200";
      plattendicke.XmlAdresse = "Slab.thick";
      // 
      // label7
      // 
      label7.AutoSize = true;
      label7.Location = new Point(6, 165);
      label7.Margin = new Padding(4, 0, 4, 0);
      label7.Name = "label7";
      label7.Size = new Size(72, 16);
      label7.TabIndex = 27;
      label7.Text = "Plattendicke";
      // 
      // gbBauteil
      // 
      gbBauteil.Controls.Add(renamebtfolder);
      gbBauteil.Controls.Add(filename);
      gbBauteil.Controls.Add(label19);
      gbBauteil.Controls.Add(planungsart);
      gbBauteil.Controls.Add(label33);
      gbBauteil.Controls.Add(bearbeiter);
      gbBauteil.Controls.Add(label5);
      gbBauteil.Controls.Add(bauteilvollname);
      gbBauteil.Controls.Add(label3);
      gbBauteil.Controls.Add(bauteilbez);
      gbBauteil.Controls.Add(label4);
      gbBauteil.Eckenradius = 20;
      gbBauteil.KopfzeileInnenabstand = 16;
      gbBauteil.Kopfzeilenhoehe = 25;
      gbBauteil.Location = new Point(23, 104);
      gbBauteil.Margin = new Padding(4, 3, 4, 3);
      gbBauteil.Name = "gbBauteil";
      gbBauteil.Padding = new Padding(4, 3, 4, 3);
      gbBauteil.Rahmendicke = 1;
      gbBauteil.Size = new Size(1260, 149);
      gbBauteil.TabIndex = 0;
      gbBauteil.Text = "Bauteil";
      // 
      // renamebtfolder
      // 
      renamebtfolder.Font = new Font("Segoe UI Variable Display", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
      renamebtfolder.Location = new Point(991, 40);
      renamebtfolder.Margin = new Padding(4, 3, 4, 3);
      renamebtfolder.Name = "renamebtfolder";
      renamebtfolder.Size = new Size(253, 23);
      renamebtfolder.TabIndex = 63;
      renamebtfolder.Text = "Speichern";
      renamebtfolder.UseVisualStyleBackColor = true;
      renamebtfolder.Click += renamebtfolder_Click;
      // 
      // filename
      // 
      filename.BackColor = Color.Transparent;
      filename.Eckenradius = 15;
      filename.Enabled = false;
      filename.Location = new Point(174, 40);
      filename.Margin = new Padding(4, 3, 4, 3);
      filename.Name = "filename";
      filename.Size = new Size(712, 23);
      filename.TabIndex = 51;
      // 
      // label19
      // 
      label19.AutoSize = true;
      label19.Font = new Font("Segoe UI Variable Display", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
      label19.Location = new Point(6, 43);
      label19.Margin = new Padding(4, 0, 4, 0);
      label19.Name = "label19";
      label19.Size = new Size(69, 16);
      label19.TabIndex = 50;
      label19.Text = "Bauteildatei";
      // 
      // planungsart
      // 
      planungsart.DropDownStyle = ComboBoxStyle.DropDownList;
      planungsart.EingabefehlerVerbergen = false;
      planungsart.EmptyInputOK = Melmeren.Bool.Falsch;
      planungsart.FactorImperialToSI = null;
      planungsart.FehlerAufgetreten = false;
      planungsart.HatSuchtaste = false;
      planungsart.Input = InputTyp.List;
      planungsart.Location = new Point(530, 114);
      planungsart.Margin = new Padding(7, 6, 7, 6);
      planungsart.Name = "planungsart";
      planungsart.NumericRange = null;
      planungsart.Size = new Size(356, 23);
      planungsart.SText = null;
      planungsart.TabIndex = 24;
      planungsart.XmlAdresse = "Dwg.method";
      // 
      // label33
      // 
      label33.AutoSize = true;
      label33.Location = new Point(352, 117);
      label33.Margin = new Padding(4, 0, 4, 0);
      label33.Name = "label33";
      label33.Size = new Size(70, 16);
      label33.TabIndex = 23;
      label33.Text = "Planungsart";
      // 
      // bearbeiter
      // 
      bearbeiter.DropDownStyle = ComboBoxStyle.Simple;
      bearbeiter.EingabefehlerVerbergen = false;
      bearbeiter.EmptyInputOK = Melmeren.Bool.Falsch;
      bearbeiter.FactorImperialToSI = null;
      bearbeiter.FehlerAufgetreten = false;
      bearbeiter.HatSuchtaste = false;
      bearbeiter.Input = InputTyp.Text;
      bearbeiter.Location = new Point(174, 114);
      bearbeiter.Margin = new Padding(7, 6, 7, 6);
      bearbeiter.Name = "bearbeiter";
      bearbeiter.NumericRange = null;
      bearbeiter.Size = new Size(92, 24);
      bearbeiter.SText = null;
      bearbeiter.TabIndex = 22;
      bearbeiter.XmlAdresse = "Dwg.author";
      bearbeiter.Validating += bearbeiter_Validating;
      // 
      // label5
      // 
      label5.AutoSize = true;
      label5.Location = new Point(6, 117);
      label5.Margin = new Padding(4, 0, 4, 0);
      label5.Name = "label5";
      label5.Size = new Size(60, 16);
      label5.TabIndex = 21;
      label5.Text = "Bearbeiter";
      // 
      // bauteilvollname
      // 
      bauteilvollname.DropDownStyle = ComboBoxStyle.Simple;
      bauteilvollname.EingabefehlerVerbergen = false;
      bauteilvollname.EmptyInputOK = Melmeren.Bool.Falsch;
      bauteilvollname.FactorImperialToSI = null;
      bauteilvollname.FehlerAufgetreten = false;
      bauteilvollname.HatSuchtaste = false;
      bauteilvollname.Input = InputTyp.Text;
      bauteilvollname.Location = new Point(530, 77);
      bauteilvollname.Margin = new Padding(7, 6, 7, 6);
      bauteilvollname.Name = "bauteilvollname";
      bauteilvollname.NumericRange = null;
      bauteilvollname.Size = new Size(714, 24);
      bauteilvollname.SText = null;
      bauteilvollname.TabIndex = 20;
      bauteilvollname.XmlAdresse = "globs.desc";
      // 
      // label3
      // 
      label3.AutoSize = true;
      label3.Location = new Point(352, 80);
      label3.Margin = new Padding(4, 0, 4, 0);
      label3.Name = "label3";
      label3.Size = new Size(111, 16);
      label3.TabIndex = 19;
      label3.Text = "Bauteilbezeichnung";
      // 
      // bauteilbez
      // 
      bauteilbez.DropDownStyle = ComboBoxStyle.Simple;
      bauteilbez.EingabefehlerVerbergen = false;
      bauteilbez.EmptyInputOK = Melmeren.Bool.Falsch;
      bauteilbez.FactorImperialToSI = null;
      bauteilbez.FehlerAufgetreten = false;
      bauteilbez.Font = new Font("Segoe UI Variable Display", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
      bauteilbez.HatSuchtaste = false;
      bauteilbez.Input = InputTyp.FileName;
      bauteilbez.Location = new Point(174, 77);
      bauteilbez.Margin = new Padding(7, 6, 7, 6);
      bauteilbez.Name = "bauteilbez";
      bauteilbez.NumericRange = null;
      bauteilbez.Size = new Size(92, 24);
      bauteilbez.SText = null;
      bauteilbez.TabIndex = 18;
      bauteilbez.XmlAdresse = "globs.Nr";
      bauteilbez.Validating += bauteilbez_Validating;
      // 
      // label4
      // 
      label4.AutoSize = true;
      label4.Location = new Point(6, 80);
      label4.Margin = new Padding(4, 0, 4, 0);
      label4.Name = "label4";
      label4.Size = new Size(43, 16);
      label4.TabIndex = 17;
      label4.Text = "Bauteil";
      // 
      // label2
      // 
      label2.AutoSize = true;
      label2.Location = new Point(376, 63);
      label2.Margin = new Padding(4, 0, 4, 0);
      label2.Name = "label2";
      label2.Size = new Size(112, 16);
      label2.TabIndex = 15;
      label2.Text = "Projektbezeichnung";
      // 
      // label1
      // 
      label1.AutoSize = true;
      label1.Font = new Font("Segoe UI Variable Display", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
      label1.Location = new Point(79, 63);
      label1.Margin = new Padding(4, 0, 4, 0);
      label1.Name = "label1";
      label1.Size = new Size(65, 16);
      label1.TabIndex = 13;
      label1.Text = "Projekt-Nr.";
      // 
      // gbGeometrie
      // 
      gbGeometrie.Controls.Add(superCombo5);
      gbGeometrie.Controls.Add(label31);
      gbGeometrie.Controls.Add(label32);
      gbGeometrie.Eckenradius = 20;
      gbGeometrie.KopfzeileInnenabstand = 16;
      gbGeometrie.Kopfzeilenhoehe = 25;
      gbGeometrie.Location = new Point(23, 627);
      gbGeometrie.Margin = new Padding(4, 3, 4, 3);
      gbGeometrie.Name = "gbGeometrie";
      gbGeometrie.Padding = new Padding(4, 3, 4, 3);
      gbGeometrie.Rahmendicke = 1;
      gbGeometrie.Size = new Size(338, 97);
      gbGeometrie.TabIndex = 82;
      gbGeometrie.Text = "Geometrie";
      // 
      // superCombo5
      // 
      superCombo5.DropDownStyle = ComboBoxStyle.Simple;
      superCombo5.EingabefehlerVerbergen = false;
      superCombo5.EmptyInputOK = Melmeren.Bool.Falsch;
      superCombo5.FactorImperialToSI = "";
      superCombo5.FehlerAufgetreten = false;
      superCombo5.HatSuchtaste = false;
      superCombo5.Input = InputTyp.Double;
      superCombo5.Location = new Point(10, 54);
      superCombo5.Margin = new Padding(7, 6, 7, 6);
      superCombo5.Name = "superCombo5";
      superCombo5.NumericRange = "-360;360";
      superCombo5.Size = new Size(79, 24);
      superCombo5.SText = null;
      superCombo5.TabIndex = 46;
      superCombo5.Tag = "0";
      superCombo5.XmlAdresse = "Slab.xaxis";
      // 
      // label31
      // 
      label31.AutoSize = true;
      label31.Location = new Point(97, 57);
      label31.Margin = new Padding(4, 0, 4, 0);
      label31.Name = "label31";
      label31.Size = new Size(83, 16);
      label31.TabIndex = 60;
      label31.Text = "∡ -360° ↔ 360°";
      // 
      // label32
      // 
      label32.AutoSize = true;
      label32.Location = new Point(6, 31);
      label32.Margin = new Padding(4, 0, 4, 0);
      label32.Name = "label32";
      label32.Size = new Size(217, 16);
      label32.TabIndex = 46;
      label32.Text = "X-Achse zur auto. MELMEREN Generierung";
      // 
      // gbErweitert
      // 
      gbErweitert.Controls.Add(label15);
      gbErweitert.Controls.Add(label13);
      gbErweitert.Controls.Add(label11);
      gbErweitert.Controls.Add(eweitert);
      gbErweitert.Eckenradius = 20;
      gbErweitert.KopfzeileInnenabstand = 16;
      gbErweitert.Kopfzeilenhoehe = 25;
      gbErweitert.Location = new Point(943, 627);
      gbErweitert.Margin = new Padding(4, 3, 4, 3);
      gbErweitert.Name = "gbErweitert";
      gbErweitert.Padding = new Padding(4, 3, 4, 3);
      gbErweitert.Rahmendicke = 1;
      gbErweitert.Size = new Size(338, 97);
      gbErweitert.TabIndex = 83;
      gbErweitert.Text = "Erweitert";
      // 
      // label15
      // 
      label15.AutoSize = true;
      label15.Location = new Point(6, 69);
      label15.Margin = new Padding(4, 0, 4, 0);
      label15.Name = "label15";
      label15.Size = new Size(63, 16);
      label15.TabIndex = 65;
      label15.Text = "Formats, ...";
      // 
      // label13
      // 
      label13.AutoSize = true;
      label13.Location = new Point(6, 50);
      label13.Margin = new Padding(4, 0, 4, 0);
      label13.Name = "label13";
      label13.Size = new Size(82, 16);
      label13.TabIndex = 63;
      label13.Text = "Ausrollsymbol";
      // 
      // label11
      // 
      label11.AutoSize = true;
      label11.Location = new Point(6, 31);
      label11.Margin = new Padding(4, 0, 4, 0);
      label11.Name = "label11";
      label11.Size = new Size(123, 16);
      label11.TabIndex = 62;
      label11.Text = "Import TEC, PXML, IFC";
      // 
      // gbVoreinstellungen
      // 
      gbVoreinstellungen.Controls.Add(label28);
      gbVoreinstellungen.Controls.Add(vorlageSpeichern);
      gbVoreinstellungen.Eckenradius = 20;
      gbVoreinstellungen.KopfzeileInnenabstand = 16;
      gbVoreinstellungen.Kopfzeilenhoehe = 25;
      gbVoreinstellungen.Location = new Point(943, 740);
      gbVoreinstellungen.Margin = new Padding(4, 3, 4, 3);
      gbVoreinstellungen.Name = "gbVoreinstellungen";
      gbVoreinstellungen.Padding = new Padding(4, 3, 4, 3);
      gbVoreinstellungen.Rahmendicke = 1;
      gbVoreinstellungen.Size = new Size(338, 120);
      gbVoreinstellungen.TabIndex = 84;
      gbVoreinstellungen.Text = "Voreinstellungen";
      // 
      // label28
      // 
      label28.AutoSize = true;
      label28.Location = new Point(6, 31);
      label28.Margin = new Padding(4, 0, 4, 0);
      label28.Name = "label28";
      label28.Size = new Size(138, 16);
      label28.TabIndex = 62;
      label28.Text = "Vorlage für neue Bauteile";
      // 
      // vorlageSpeichern
      // 
      vorlageSpeichern.Eckenradius = 15;
      vorlageSpeichern.FlatStyle = FlatStyle.Flat;
      vorlageSpeichern.Font = new Font("Segoe UI Variable Display", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
      vorlageSpeichern.Location = new Point(71, 53);
      vorlageSpeichern.Margin = new Padding(4, 3, 4, 3);
      vorlageSpeichern.Name = "vorlageSpeichern";
      vorlageSpeichern.Rahmendicke = 1;
      vorlageSpeichern.Size = new Size(253, 23);
      vorlageSpeichern.TabIndex = 64;
      vorlageSpeichern.Text = "Daten als Vorlage speichern";
      vorlageSpeichern.UseVisualStyleBackColor = true;
      vorlageSpeichern.Click += vorlageSpeichern_Click;
      // 
      // BT_AllgemDlg
      // 
      AutoScaleDimensions = new SizeF(7F, 15F);
      AutoScaleMode = AutoScaleMode.Font;
      AutoScroll = true;
      AutoSize = true;
      ClientSize = new Size(1356, 882);
      ControlBox = false;
      Controls.Add(gbVoreinstellungen);
      Controls.Add(gbErweitert);
      Controls.Add(gboxNummerierung);
      Controls.Add(gbGeometrie);
      Controls.Add(Maximalwerte);
      Controls.Add(groupBox4);
      Controls.Add(projectdesc);
      Controls.Add(pictureBox1);
      Controls.Add(projectnr);
      Controls.Add(pfilename);
      Controls.Add(label20);
      Controls.Add(pictureBox2);
      Controls.Add(gbBamElem);
      Controls.Add(gbBetonplatte);
      Controls.Add(gbTyp);
      Controls.Add(gbBauteil);
      Controls.Add(label2);
      Controls.Add(label1);
      Font = new Font("Segoe UI Variable Display", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
      Margin = new Padding(4, 3, 4, 3);
      Name = "BT_AllgemDlg";
      Tag = "Slab";
      Text = "Bauteil";
      Load += BT_AllgemDlg_Load;
      gbTyp.ResumeLayout(false);
      groupBox4.ResumeLayout(false);
      groupBox4.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
      ((System.ComponentModel.ISupportInitialize)pictureBox2).EndInit();
      gbBamElem.ResumeLayout(false);
      gbBamElem.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)stosspicture).EndInit();
      ((System.ComponentModel.ISupportInitialize)anchorpicture).EndInit();
      Maximalwerte.ResumeLayout(false);
      Maximalwerte.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)pboxTeppichmodell).EndInit();
      gboxNummerierung.ResumeLayout(false);
      gboxNummerierung.PerformLayout();
      gbBetonplatte.ResumeLayout(false);
      gbBetonplatte.PerformLayout();
      gbBauteil.ResumeLayout(false);
      gbBauteil.PerformLayout();
      gbGeometrie.ResumeLayout(false);
      gbGeometrie.PerformLayout();
      gbErweitert.ResumeLayout(false);
      gbErweitert.PerformLayout();
      gbVoreinstellungen.ResumeLayout(false);
      gbVoreinstellungen.PerformLayout();
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
