using System.Numerics;
using MiviTro.Professional.vdObjects;

namespace ZalbeVel;

internal static partial class VDrawExtsBenutzerzahl
{
    /// <summary>Fragt eine Zahl ab; bei Abbruch oder ungültiger Eingabe <paramref name="defaultreturn"/>.</summary>
    internal static T GetBenutzerZahl<T>(this vdDocument doc, string hinweis, string prompt, T defaultreturn) where T : IFloatingPointIeee754<T>
        => T.CreateTruncating(doc.GetBenutzerZahl(hinweis, prompt, double.CreateTruncating(defaultreturn)));
}
