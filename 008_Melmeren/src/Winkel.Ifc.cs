namespace Melmeren;

public static partial class Winkel
{
    /// <summary>
    /// Drehwinkel (rad), der <paramref name="w"/> auf die nächste Seite der waagrechten Bezugsachse (0 oder π) dreht.
    /// Liegt er zwischen <c>nullbereich.untereToleranz</c> und <c>nullbereich.obereToleranz</c>, gilt <c>nullbereich.nullwert</c>.
    /// </summary>
    public static double DrehwinkelZurNaechstenRefhorizontalachsenseite(this Winkel<double> w, (double obereToleranz, double nullwert, double untereToleranz) nullbereich)
    {
        double rad = w.InGrad ? GradInRad(w.Wert) : w.Wert;
        rad = Math.IEEERemainder(rad, Math.PI); // in [−π/2, π/2]: Abstand zur nächsten Achsenseite
        double drehung = -rad;
        return drehung > nullbereich.untereToleranz && drehung < nullbereich.obereToleranz ? nullbereich.nullwert : drehung;
    }
}
