using System.Drawing;
using Melmeren;
using SharedVDraw;
using SuperControls;
using vdFigur = MiviTro.Professional.vdObjects.vdPrimary;

namespace ZalbeVel;

public partial class vdFigDatenDlg
{
    /// <summary>
    /// Writes the field's value into the figure's XProperty under its key, the reverse of
    /// <see cref="SupercomboAusFigureFuellen"/>. A skipped field passes; a faulty input is marked and gives false.
    /// </summary>
    public static bool UebertrageDatenAnFigur(SuperCombo sc, vdFigur figure, string? dir = null)
    {
        var key = GetKey(sc, dir);
        if (key == null)
            return true;
        if (sc.EingabeIsFehlerhaft(out var minval, out var maxval))
            return EingabefehlerMgr(sc, minval, maxval, true);

        switch (sc.Input)
        {
            case InputTyp.Checkbox:
                figure.SetXPropInt(key, sc.CheckBoxxChecked() ? 1 : 0);
                break;
            case InputTyp.Double:
                figure.SetXPropDBL(key, sc.GetDBL(0d));
                break;
            case InputTyp.Int:
                figure.SetXPropInt(key, sc.GetInt());
                break;
            case InputTyp.Auflistung:
                figure.SetXPropInt(key, (int)sc.ComboBoxSelectedIndex());
                break;
            case InputTyp.Text:
            case InputTyp.ListGeschlossen:
            case InputTyp.ListOffen:
            case InputTyp.DateinameLaden:
            case InputTyp.Pfad:
            case InputTyp.Color:
                // The colour comes back as an HTML colour string from StringBzwComboboxText.
                figure.SetXPropStr(key, sc.StringBzwComboboxText());
                break;
        }
        return true;
    }
}
