namespace Melmeren;

public readonly partial struct Segmentierung<T>
{
    /// <summary>
    /// Teilungsstellen ab <paramref name="startoffset"/> im Abstand <paramref name="verlegeabstand"/>, solange sie in 0 … <paramref name="gesamtbereichlaenge"/>
    /// liegen; der Rest bis zum Bereichsende ist der Endüberhang. Beispiel: Start 2400, Abstand 1900, Länge 10000 gibt
    /// 5 Stellen (2400 … 10000) und Überhang 0; ein Start hinter dem Bereichsende gibt keine Stelle.
    /// </summary>
    public Segmentierung(T startoffset, T verlegeabstand, T gesamtbereichlaenge)
    {
        Startoffset = startoffset;
        Verlegeabstand = verlegeabstand;
        double rest = double.CreateChecked(gesamtbereichlaenge - startoffset), abstand = double.CreateChecked(verlegeabstand);
        // A tiny tolerance keeps an exact fit (7600 / 1900 = 4) from losing its last point to rounding.
        AnzahlTeilungsstellen = rest < 0 ? 0 : abstand <= 0 ? 1 : (int)Math.Floor(rest / abstand + 1e-9) + 1;
        Endueberhang = AnzahlTeilungsstellen == 0 ? T.Zero
            : gesamtbereichlaenge - startoffset - T.CreateChecked(AnzahlTeilungsstellen - 1) * verlegeabstand;
    }

    /// <summary>
    /// Alle Teilungsstellen im Abstand <paramref name="verlegeabstand"/> in 0 … <paramref name="gesamtbereichlaenge"/>, von denen eine bei
    /// <paramref name="teilungsstelle"/> liegt: z. B. Stelle 2500, Abstand 2000, Länge 6000 gibt 500, 2500, 4500.
    /// </summary>
    public static Segmentierung<T> MitVordefinierterTeilungsstelle(T teilungsstelle, T verlegeabstand, T gesamtbereichlaenge)
    {
        double stelle = double.CreateChecked(teilungsstelle), abstand = double.CreateChecked(verlegeabstand);
        double erste = abstand <= 0 ? stelle : stelle - Math.Floor(stelle / abstand + 1e-9) * abstand;
        return new(T.CreateChecked(erste), verlegeabstand, gesamtbereichlaenge);
    }

    /// <summary>
    /// Dieselben Stellen, ergänzt um alle, die im selben Abstand noch in Startversatz und Endüberhang passen
    /// (<see cref="MitVordefinierterTeilungsstelle"/> über die ganze Bereichslänge).
    /// </summary>
    public Segmentierung<T> TeilungsstellenAusgeweitet()
        => AnzahlTeilungsstellen == 0 ? this
        : MitVordefinierterTeilungsstelle(Startoffset, Verlegeabstand, Startoffset + T.CreateChecked(AnzahlTeilungsstellen - 1) * Verlegeabstand + Endueberhang);

    /// <summary>Die Lagen der Teilungsstellen (Startversatz + i · Abstand) in <paramref name="puffer"/>, der Platz für alle haben muss.</summary>
    public Span<T> Teilungsstellenoffsets(Span<T> puffer)
    {
        for (int i = 0; i < AnzahlTeilungsstellen; i++) puffer[i] = Startoffset + T.CreateChecked(i) * Verlegeabstand;
        return puffer[..AnzahlTeilungsstellen];
    }
}
