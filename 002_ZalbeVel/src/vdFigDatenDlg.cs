/*
 * Dialog form that shows a figure's extended properties in its SuperCombos and can pass the edited
 * values back to the figure. SubLoad does the following in order: restores the saved layout, sets
 * the title and translates the form. It then calls BeforeInitFields, collects the SuperCombos and
 * fills each one from Figure through SupercomboAusFigureFuellen, then calls AfterInitFields.
 * Finally it installs EingabefehlerMgr as the global SuperCombo error handler. The handler that
 * was active before is kept and put back when the form closes. Each combo's property key comes
 * from GetKey, using the directory given to the constructor.
 */
using Melmeren;
using SharedVDraw;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SuperControls;
using MiviTro.Professional.vdObjects;
using vdFigur = MiviTro.Professional.vdObjects.vdPrimary;

namespace ZalbeVel;

public partial class vdFigDatenDlg : Form
{
    public vdFigDatenDlg()
    {
    }

    private readonly string m_dir;
    private readonly string Titel;
    /// <summary>
    /// Previous error handler returned by FehlerhandlerAustauschen in SubLoad; XDataForm_FormClosed
    /// reinstalls it.
    /// </summary>
    private SuperCombo.Eingabehandler? ZuletztveralteterHandler;
    /// <summary>
    /// Registry key for layout restore and save, also used as the caption of the warning box.
    /// </summary>
    protected readonly string FormText;
    public static bool FuellenVonAuflistungImVorgang;
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// posregkey becomes FormText; a non-null caption replaces the form text only when SubLoad
    /// runs.
    /// </summary>
    public vdFigDatenDlg(vdFigur fig, string posregkey = null, string dir = null, string caption = null)
    {
        m_dir = dir;
        Figure = fig;
        FormText = posregkey;
        Titel = caption;

        InitializeComponent();
    }

    public vdPrimary Figure { get; protected set; }
    public List<SuperCombo> SuperCombos { get; private set; }

    public virtual void AfterInitFields(vdPrimary fig)
    {
    }

    public virtual void BeforeInitFields()
    {
    }

    public static string FormCaption(string vorhang, ReadOnlySpan<char> lagebez_2CharsEN)
    {
        // The value "LSKIP" returns the prefix unchanged; any other code appends the side text for
        // the current component type.
        if (lagebez_2CharsEN.SequenceEqual("LSKIP"))
            return vorhang;

        return vorhang +
               LagenMgr.Seite_leer_RichtStr(BamLage.GetLage2CharsEN(lagebez_2CharsEN),
                   Gl.AktuellesBauteil.Typ);
    }

    public static string? GetKey(SuperCombo sc, string dir = null, string plantype = null)
    {
        // A combo that reports Skip gets no key, so callers treat it as having no property.
        return sc.Skip(out _) ? null : Gl.Layer0XPropKey(sc.XmlAdresse, dir, plantype);
    }

    /// <summary>
    /// setzen des Werts an der SuperCombo aus der XProperty der Figur
    /// Rückgabe true, wenn ein Schlüssel ermittelt und der Eingabetyp behandelt wurde,
    /// sonst false. 
    /// </summary>
    public static bool SupercomboAusFigureFuellen(SuperCombo sc, vdFigur figure, string? dir = null)
    {
        var key = GetKey(sc, dir);

        if (key == null)
            return false;

        // The combo's current text is the fallback when the figure lacks the property; numeric
        // cases parse it, defaulting to 0.
        var stext = sc.SText ?? string.Empty;
        switch (sc.Input)
        {
            case InputTyp.Checkbox:
                // The box is checked only when the stored integer is exactly 1, so a stored 2 or 0
                // leaves it unchecked.
                sc.SetCheckState(XProperties.GetXPropInt(figure, key, Zahlen_.ParseGanzzahl<int>(@stext, 0)) == 1);
                break;
            case InputTyp.Double:
            {
                var laengenXpropDbl = XProperties.GetXPropDBL(figure, key, Zahlen_.Parse<double>(@stext, 0d));
                // Imperial length fields are set as formatted text, while other fields get the
                // plain number.
                if (sc.IsImperialLaengenfeld(out bool istimperialAndNegativYAllow))
                {
                    sc.ComboBoxErneutSetzen(
                        LaengeIn2Einheiten.ImperialLaengenwert<double>((laengenXpropDbl,
                            istimperialAndNegativYAllow), 3).ToImperialLaengenFormat());
                }
                else
                {
                    sc.SetzeZahl(laengenXpropDbl);
                }

                break;
            }
            case InputTyp.Int:
            {
                var laengenXpropInt = XProperties.GetXPropInt(figure, key, Zahlen_.ParseGanzzahl<int>(@stext, 0));
                if (sc.IsImperialLaengenfeld(out bool istimperialAndNegativYAllow))
                {
                    sc.ComboBoxErneutSetzen(LaengeIn2Einheiten.ImperialLaengenwert((laengenXpropInt,
                            istimperialAndNegativYAllow), default(Bruchzahl))
                        .ToImperialLaengenFormat());
                }
                else
                {
                    sc.SetzeGanzzahl(laengenXpropInt);
                }

                break;
            }
            case InputTyp.Auflistung:
                sc.SetzeComboboxIndex(XProperties.GetXPropInt(figure, key, Zahlen_.ParseGanzzahl<int>(@stext, 0)));
                break;

            case InputTyp.Text:
            case InputTyp.ListGeschlossen:
            case InputTyp.ListOffen:
                sc.ComboBoxErneutSetzen(XProperties.GetXPropStr(figure, key, stext));
                break;

            case InputTyp.DateinameLaden:
                sc.SetFilePath(XProperties.GetXPropStr(figure, key, stext));
                break;
            case InputTyp.Pfad:
                sc.SetFolder(XProperties.GetXPropStr(figure, key, stext));
                break;
            case InputTyp.Color:
            {
                // The stored string is read as an HTML colour such as "#FF0000" or a named colour
                // and applied to the button look.
                var farbe = ColorTranslator.FromHtml(XProperties.GetXPropStr(figure, key, stext));
                sc.SetzeTastenaussehen(ref farbe, FlatStyle.Flat);
                break;
            }
            default:
                // Unhandled input types return false, the same as a missing key.
                return false;
        }

        return true;
    }

    public bool UebertrageAlleSupercombodatenAnFigur(
        (TruePremise ZufigurUebertragen, TruePremise dialogOffenLassen) beimErfolg_Dialogfenster = default
    )
    {
        if (SuperCombos is not null)
        {
            // Transfer stops at the first combo that fails; earlier combos stay transferred, no
            // layout is saved and the form stays open.
            foreach (var sc in SuperCombos)
            {
                var check = UebertrageDatenAnFigur(sc, Figure, m_dir);
                if (!check)
                    return false;
            }
        }
        else
        {
            // A null list only warns, and the method still goes on to save, close and return true.
            MsgBox.Warn("UebertrageAlleSupercombodatenAnFigur: SuperCombos == null.", FormText);
        }

        // Layout is saved only when ZufigurUebertragen equals @true; the form closes unless
        // dialogOffenLassen equals @true.
        if (beimErfolg_Dialogfenster.ZufigurUebertragen == TruePremise.@true)
            RegMgr.LayoutSpeichern(this, FormText);

        if (beimErfolg_Dialogfenster.dialogOffenLassen != TruePremise.@true) 
            Close();
        
        return true;
    }

    /// <summary>
    /// Always returns false. When an error occurred, it brings the combo's tab page to the front
    /// and marks the combo red, and it reports the range only if the combo was not already marked.
    /// </summary>
    public static bool EingabefehlerMgr(SuperCombo sc, double minval, double maxval, bool @fehlerTratAuf)
    {
        if (!fehlerTratAuf)
            return false;

        //bei mehreren Fenstern hinter Register muß das Register sichtbar gemacht werden wenn es im Hintergrund liegt
        TabPage registerseite = sc.GetParentTabPage();
        if (registerseite is not null)
        {
            if (registerseite.Parent is TabControl register)
            {
                if (register.SelectedTab != registerseite)
                    register.SelectedTab = registerseite;
            }
        }

        //Markierung setzen
        if (!sc.IsRedMarked())
        {
            sc.MitRotfarbeMarkieren();
            Control_.EingabefehlerMelden(sc, minval, maxval);
        }

        return false;
    }

    public void SubLoad()
    {
        RegMgr.LayoutWiederherstellen(this, FormText);
        if (Titel is not null)
            Text = Titel;
        SprachenMgr.TranslateForm(this);
        BeforeInitFields();
        // ??= keeps a list that was already assigned, for example by an override of
        // BeforeInitFields.
        SuperCombos ??= Control_.GetAllSuperCombos(this, out _, false, true);
        for (var i = 0; i < SuperCombos.Count; i++)
            SupercomboAusFigureFuellen(SuperCombos[i], Figure, m_dir);
        AfterInitFields(Figure);

        // The swap returns the handler that was active before, which is stored so it can be
        // restored on close.
        ZuletztveralteterHandler =
            SuperCombo.FehlerhandlerAustauschen(EingabefehlerMgr);
    }

    private void XDataForm_FormClosed(object sender, FormClosedEventArgs e)
    {
        SuperCombo.FehlerhandlerAustauschen(ZuletztveralteterHandler);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer setup; subscribing FormClosed here is what makes the error handler get restored.
    /// </summary>
    private void InitializeComponent()
    {
        SuspendLayout();
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        AutoSize = true;
        AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ClientSize = new Size(576, 379);
        Name = "XDataForm";
        Text = "XDataForm";
        FormClosed += XDataForm_FormClosed;
        ResumeLayout(false);
    }
}
