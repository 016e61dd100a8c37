namespace Melmeren;

public static partial class PfeiferHaken
{
    /// <summary>
    /// Hook positions across a mat of width <paramref name="teppichbreite"/> for lifting it: at
    /// least <see cref="MindestHakenanzahl"/> hooks and enough for the mass (kg) at
    /// <paramref name="tragfaehigkeitTonnen"/> each, at most <paramref name="maxAbstand"/> apart and
    /// <paramref name="randabstand"/> from the edges, placed symmetric to the centre of mass
    /// (<c>Linealmasz</c>) when <paramref name="amSchwerpunkt"/>. With
    /// <paramref name="gleichgewichtPruefen"/> a hook is added while the moments about the centre of
    /// mass do not balance (within 1 %).
    /// </summary>
    public static ReadOnlySpan<double> Auflageroffsets(double teppichbreite, ref Massenbezug<double> schwerpunkt, Verlegeabstand maxAbstand, bool amSchwerpunkt,
        double randabstand, double tragfaehigkeitTonnen, bool gleichgewichtPruefen)
    {
        double nutzbreite = Math.Max(teppichbreite - 2 * randabstand, 0);
        int anzahl = Math.Max(MindestHakenanzahl(teppichbreite), (int)Math.Ceiling(schwerpunkt.Masse / 1000 / tragfaehigkeitTonnen));
        anzahl = Math.Max(anzahl, (int)Math.Ceiling(nutzbreite / maxAbstand.Wert) + 1);
        for (int versuch = 0; versuch < 8; versuch++, anzahl++)
        {
            var abstand = new Verlegeabstand(Math.Min(maxAbstand.Wert, nutzbreite / (anzahl - 1)));
            var stellen = Auflagerstellen(anzahl, abstand, schwerpunkt.Linealmasz, amSchwerpunkt, teppichbreite);
            if (stellen.IsEmpty)
            {
                stellen = new double[anzahl];
                for (int i = 0; i < anzahl; i++) stellen[i] = randabstand + i * nutzbreite / (anzahl - 1);
            }
            if (!gleichgewichtPruefen) return stellen;
            Span<Massenbezug<double>> kraefte = new Massenbezug<double>[stellen.Length];
            for (int i = 0; i < stellen.Length; i++) kraefte[i] = new(schwerpunkt.Masse / stellen.Length, stellen[i]);
            if (MomentengleichgewichtUmSchwerpunktOK(schwerpunkt.Linealmasz, new(0.01 * schwerpunkt.Masse * teppichbreite), kraefte)) return stellen;
        }
        return default;
    }
}
