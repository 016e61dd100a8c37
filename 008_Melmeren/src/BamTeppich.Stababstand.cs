namespace Melmeren;

public partial class BamTeppich
{
    /// <summary>
    /// Geht vom Eckstab <c>eck.iTaperEck.Platz</c> in Richtung <c>eck.iTaperEck.Platzinhaber</c> (Inkrement aufwärts, Dekrement abwärts)
    /// über höchstens <paramref name="bisStabtiefeImReferenzlaengsbereich"/> Stäbe und misst die Querabstände aufeinanderfolgender Stäbe,
    /// die den Anfang bzw. das Ende des Referenzlängsbereichs <c>eck.ecken</c> (Längsgrenzen des Eckstabs) erreichen.
    /// </summary>
    /// <returns>(größter der beiden Abstände, größter Abstand am Anfang, größter Abstand am Ende); <paramref name="defaultreturn"/> wo keiner zu messen ist.</returns>
    public static (Verlegeabstand innerhalbReferenz, double maxAbstand, double gp)
        MaxStababstandInnerhalbReferenzlaengsbereichs(ReadOnlySpan<OrthoLinie> staebe,
            (Grenzwerte<double> ecken, Index<AnsonstenInkrement> iTaperEck) eck, Anzahl<int> bisStabtiefeImReferenzlaengsbereich,
            out int anzahlAllerStaebeBisAbbruch, double defaultreturn = double.NaN)
    {
        int schritt = eck.iTaperEck.Platzinhaber == AnsonstenInkrement.Dekrement ? -1 : 1;
        double anfang = defaultreturn, ende = defaultreturn;
        double? letzterAmAnfang = null, letzterAmEnde = null;
        anzahlAllerStaebeBisAbbruch = 0;
        for (int i = (int)eck.iTaperEck.Platz; i >= 0 && i < staebe.Length && anzahlAllerStaebeBisAbbruch < bisStabtiefeImReferenzlaengsbereich.Wert; i += schritt)
        {
            var stab = staebe[i];
            anzahlAllerStaebeBisAbbruch++;
            if (stab.Laengsmin <= eck.ecken.Min)
            {
                if (letzterAmAnfang is double q) anfang = MaxOhneNaN(anfang, Math.Abs(stab.Quer - q));
                letzterAmAnfang = stab.Quer;
            }
            if (stab.Laengsmax >= eck.ecken.Max)
            {
                if (letzterAmEnde is double q) ende = MaxOhneNaN(ende, Math.Abs(stab.Quer - q));
                letzterAmEnde = stab.Quer;
            }
        }
        return ((Verlegeabstand)MaxOhneNaN(anfang, ende), anfang, ende);

        static double MaxOhneNaN(double a, double b) => double.IsNaN(a) ? b : double.IsNaN(b) ? a : Math.Max(a, b);
    }
}
