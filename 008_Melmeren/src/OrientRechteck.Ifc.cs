namespace Melmeren;

public readonly partial struct OrientRechteck
{
    /// <summary>
    /// Umriss eines Rechtecks (Knoten 0→1 in <paramref name="laengsrichtung"/>, 1→2 quer), dessen Breite abschnittsweise wechselt:
    /// die Länge wird in <paramref name="abschnittsanzahl"/> gleiche Abschnitte geteilt; der Anteil <paramref name="vollbreitenanteil"/>
    /// am Anfang jedes Abschnitts hat die volle Breite, der Rest die mit <paramref name="schmalfaktor"/> verkleinerte, mittig zur Längsachse.
    /// Die Knoten laufen an der einen Seite vor und an der anderen zurück (4 je Abschnitt und Seite).
    /// </summary>
    public static Punkt3D[] Wechselbreitenprofil(in InlineSammlung4<Punkt3D> rechteck, ref Vektor3D laengsrichtung, int abschnittsanzahl,
        Faktor<double> schmalfaktor, RechtsoffenIntervall01stelle<double> vollbreitenanteil)
    {
        Vektor3D laengsEV = laengsrichtung.Normiert();
        var p0 = rechteck[0];
        double laenge = p0.VektorZu(rechteck[1]) * laengsEV;
        Vektor3D quer = rechteck[1].VektorZu(rechteck[2]);
        double halbeBreite = quer.Betrag() / 2;
        Vektor3D querEV = quer.Normiert();
        Punkt3D achsenanfang = p0.NaechsterInEinheitsrichtung(querEV, halbeBreite);
        double abschnitt = laenge / abschnittsanzahl;
        double schmal = halbeBreite * schmalfaktor.Wert;

        var profil = new Punkt3D[8 * abschnittsanzahl];
        int n = profil.Length;
        for (int k = 0; k < abschnittsanzahl; k++)
        {
            double s0 = k * abschnitt, s1 = s0 + vollbreitenanteil.Wert * abschnitt, s2 = s0 + abschnitt;
            ReadOnlySpan<(double s, double b)> seite = [(s0, halbeBreite), (s1, halbeBreite), (s1, schmal), (s2, schmal)];
            for (int i = 0; i < 4; i++)
            {
                var aufAchse = achsenanfang.NaechsterInEinheitsrichtung(laengsEV, seite[i].s);
                profil[4 * k + i] = aufAchse.NaechsterInEinheitsrichtung(querEV, -seite[i].b);
                profil[n - 1 - (4 * k + i)] = aufAchse.NaechsterInEinheitsrichtung(querEV, seite[i].b);
            }
        }
        return profil;
    }
}
