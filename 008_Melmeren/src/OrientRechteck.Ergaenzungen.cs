namespace Melmeren;

// Konstruktoren, Knoten und Drehungen, die OrientRechteck.cs voraussetzt.

public readonly partial struct OrientRechteck
{
    /// <summary>
    /// Aus Einfügepunkt, Breite (entlang <paramref name="neigungDerBreiteInRad"/>) und Höhe (senkrecht dazu, gegen den Uhrzeigersinn);
    /// mit <paramref name="einfuegePtIsZentrum"/> ist <paramref name="einfuegept"/> die Mitte.
    /// </summary>
    public OrientRechteck(in Punkt einfuegept, double breite, double hoehe, double neigungDerBreiteInRad = 0, bool einfuegePtIsZentrum = false)
    {
        Breite = breite;
        Hoehe = hoehe;
        NeigungDerBreiteInRad = neigungDerBreiteInRad;
        Einfuegept = einfuegept;
        if (einfuegePtIsZentrum)
        {
            var (b, h) = Richtungsvektoren_EV();
            Einfuegept = einfuegept.NaechsterInEinheitsrichtung(in b, -breite / 2).NaechsterInEinheitsrichtung(in h, -hoehe / 2);
        }
    }

    /// <summary>Die Breite entlang der Linie ab P0, die Höhe bis <paramref name="hoehenpunkt"/> (negativ, wenn er rechts der Linie liegt).</summary>
    public OrientRechteck(in Linie breitenLinie, in Punkt hoehenpunkt)
        : this(in breitenLinie.P0, breitenLinie.Laenge(),
               Vektor.Determinante(breitenLinie.ToVektor(), breitenLinie.P0.VektorZu(in hoehenpunkt)) / breitenLinie.Laenge(),
               Math.Atan2(breitenLinie.DeltaY(), breitenLinie.DeltaX()), false) { }

    /// <summary>Mit dem Anfang der Linie als Einfügepunkt (<see cref="BinaryNumSys.N0"/>).</summary>
    public OrientRechteck(in Linie breitenentlang, double hoehe) : this(in breitenentlang, BinaryNumSys.N0, hoehe) { }

    /// <summary>Knoten 0 bis 3: Einfügepunkt, Ende der Breite, dazu gegenüber um die Höhe versetzt, Einfügepunkt um die Höhe versetzt.</summary>
    public void Knoten(ref Span<Punkt> knoten)
    {
        if (knoten.Length < Knotenanzahl) knoten = new Punkt[Knotenanzahl];
        var (b, h) = Richtungsvektoren_EV();
        knoten[0] = Einfuegept;
        knoten[1] = Einfuegept.NaechsterInEinheitsrichtung(in b, Breite);
        knoten[2] = knoten[1].NaechsterInEinheitsrichtung(in h, Hoehe);
        knoten[3] = Einfuegept.NaechsterInEinheitsrichtung(in h, Hoehe);
    }

    /// <summary>Um <paramref name="zentrum"/> gedreht: der Einfügepunkt wandert mit, die Neigung wächst um den Winkel.</summary>
    internal OrientRechteck EinfuegeptGedrehtUm(in Punkt zentrum, double winkel, bool winkelInRad)
    {
        double rad = winkelInRad ? winkel : Winkel.GradInRad(winkel);
        return new(Einfuegept.GedrehtUmRad(rad, in zentrum), Breite, Hoehe, NeigungDerBreiteInRad + rad, false);
    }

    /// <summary>Um <paramref name="zentrum"/> mit dem Drehteil (obere 2×2) von <paramref name="drehmat"/> gedreht.</summary>
    internal OrientRechteck EinfuegeptGedrehtUm(in Punkt zentrum, in Matrix3x3 drehmat)
        => EinfuegeptGedrehtUm(in zentrum, Math.Atan2(drehmat.M10, drehmat.M00), true);

    /// <summary>
    /// Die Schnittpunkte der Kanten <paramref name="kanten0"/> ab Index <paramref name="ab"/> mit den Kanten <paramref name="kanten1"/>
    /// (Beteiligte: die Kantenindexe); in <paramref name="puffer"/> gesammelt, wenn gegeben. Ohne <paramref name="alle"/> nur der erste.
    /// </summary>
    internal static Span<Schnittstellenbericht> SchnittpunkteVon(Span<Linie> kanten0, Span<Linie> kanten1, int ab, List<Schnittstellenbericht> puffer, bool alle)
    {
        puffer ??= [];
        for (int i = ab; i < kanten0.Length; i++)
            for (int j = 0; j < kanten1.Length; j++)
                if (kanten0[i].Schneidet(in kanten1[j], out Punkt stelle))
                {
                    puffer.Add(new(in stelle, (Index)i, (Index)j));
                    if (!alle) return puffer.ToArray();
                }
        return puffer.ToArray();
    }
}

public readonly partial struct OrientRechteck
{
    /// <summary>Ob sich eine Kante dieses Rechtecks mit einer Kante eines der <paramref name="andere"/> schneidet.</summary>
    internal bool KreuztEineVon(ReadOnlySpan<OrientRechteck> andere)
    {
        foreach (ref readonly OrientRechteck r in andere)
            if (Schneidet(in r)) return true;
        return false;
    }
}
