using Melmeren;

namespace ZalbeVel;

internal static class PapierformatVdraw
{
    /// <summary>
    /// The CAD component's paper name of the format for PDF output: ISO names as they are, ANSI A
    /// and B as Letter and Tabloid, the others by their written name.
    /// </summary>
    internal static string VdrawPrintPdfPaperFormat(this Papierformat format) => format switch
    {
        <= Papierformat.A4 => format.ToString(),
        Papierformat.ANSIA => "Letter",
        Papierformat.ANSIB => "Tabloid",
        _ => format.NormalSchreibname(),
    };
}
