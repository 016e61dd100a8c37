using System.Drawing;

namespace Melmeren;

public static partial class BamFarben
{
    /// <summary>Die Farbe des ISO-Durchmessers <paramref name="dmsr_mm"/> aus der Tabelle; Oliv, wenn er darin fehlt (wie bei <see cref="Stab_ISO"/>).</summary>
    public static Color StabdmsrISO(ReadOnlySpan<Stabdmsrfarbe<Color>> farben, int dmsr_mm)
    {
        foreach (var f in farben)
            if (f.StandardPair.IsoMM == dmsr_mm) return f.Farbe;
        return Oliv;
    }

    /// <summary>Die Farbe des ersten Eintrags, dessen Durchmesserpaar laut <paramref name="gleich"/> zu <paramref name="dmsr"/> passt; sonst Oliv.</summary>
    public unsafe static Color Farbe<T>(ReadOnlySpan<Stabdmsrfarbe<Color>> farben, T dmsr, delegate*<T, StabdmsrStandardEquivPaar, bool> gleich)
    {
        foreach (var f in farben)
            if (gleich(dmsr, f.StandardPair)) return f.Farbe;
        return Oliv;
    }
}
