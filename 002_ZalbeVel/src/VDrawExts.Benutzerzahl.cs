using System.Numerics;
using Melmeren;
using MiviTro.Actions;
using MiviTro.Professional.vdObjects;

namespace ZalbeVel;

/// <summary>Zahleneingabe des Benutzers in der Kommandozeile.</summary>
internal static partial class VDrawExtsBenutzerzahl
{
    /// <summary>Fragt eine Zahl ab; bei Abbruch oder ungültiger Eingabe NaN.</summary>
    internal static T GetBenutzerZahl<T>(this vdDocument doc, string hinweis = "", string prompt = null) where T : IFloatingPointIeee754<T>
    {
        var zahl = doc.GetBenutzerZahl(hinweis, prompt, double.NaN);
        return T.CreateTruncating(zahl);
    }

    /// <summary>Fragt eine Zahl ab; bei Abbruch oder ungültiger Eingabe <paramref name="defaultreturn"/>.</summary>
    internal static double GetBenutzerZahl(this vdDocument doc, string hinweis, string prompt, double defaultreturn)
    {
        doc.Prompt((prompt ?? BamSprache.Uebersetzung(1358, "Wert")) + $" {hinweis}:");
        StatusCode returnCode = doc.ActionUtility.getUserDouble(out double wert);
        doc.Prompt(null);
        return returnCode == StatusCode.Success ? wert : defaultreturn;
    }
}
