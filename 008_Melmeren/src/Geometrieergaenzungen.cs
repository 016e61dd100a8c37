using System.Runtime.Intrinsics;
namespace Melmeren;

// Kleine Grundrechnungen der Geometrietypen, die ihre Aufrufer voraussetzen.

readonly partial struct Vektor3D
{
    /// <summary>Skalarprodukt.</summary>
    public static double DotProdukt(in Vektor3D v1, in Vektor3D v2) => v1.X * v2.X + v1.Y * v2.Y + v1.Z * v2.Z;

    /// <summary>Der Einheitsvektor; <paramref name="betrag"/> ist die Länge vorher (der Nullvektor ergibt NaN).</summary>
    public Vektor3D Normiert(out double betrag) => this * (1d / (betrag = Betrag()));

    /// <summary>Die Projektion auf <paramref name="ziel"/> und deren vorzeichenbehaftete Länge (Skalarprodukt durch |ziel|).</summary>
    public (Vektor3D Projektion, double Laenge) ProjektionAuf(in Vektor3D ziel)
    {
        double zaehler = DotProdukt(this, ziel), basis = ziel.Betragsquadrat();
        return (ziel * (zaehler / basis), zaehler / Math.Sqrt(basis));
    }

    /// <summary>An der Ebene (durch den Ursprung, Normale <see cref="Ebene.Normal"/>) gespiegelt: v − 2 (v·n)/(n·n) n.</summary>
    public Vektor3D GespiegeltAn(in Ebene ebene) => this - ebene.Normal * (2d * DotProdukt(this, ebene.Normal) / ebene.Normal.Betragsquadrat());
}

readonly partial struct Vektor
{
    /// <summary>Skalarprodukt.</summary>
    public static double DotProdukt(in Vektor v1, in Vektor v2) => v1.X * v2.X + v1.Y * v2.Y;

    /// <summary>Der Einheitsvektor; <paramref name="betrag"/> ist die Länge vorher (der Nullvektor ergibt NaN).</summary>
    public Vektor Normiert(out double betrag) => this * (1d / (betrag = Betrag()));

    /// <summary>Die Projektion auf <paramref name="ziel"/> und deren vorzeichenbehaftete Länge (Skalarprodukt durch |ziel|).</summary>
    internal (Vektor Projektion, WertvorzeichenAngabe<double> NurInZaehlerOrdina) ProjektionAuf(in Vektor ziel)
    {
        var (zaehler, basis, parameter) = ProjektionsdatenAuf(in ziel);
        return (ziel * parameter.Wert, new(zaehler / Math.Sqrt(basis)));
    }
}

readonly partial struct Quaternion
{
    /// <summary>Dreht den Vektor: q · v · q⁻¹ (für nicht normierte Quaternionen geteilt durch |q|²).</summary>
    public Vektor3D Drehe(in Vektor3D v)
    {
        // v' = v + 2w (k × v) + 2 k × (k × v), mit k = Koord, geteilt durch |q|².
        double n = X * X + Y * Y + Z * Z + W * W;
        Vektor3D t = Vektor3D.KreuzProdukt(in Koord, in v) * (2d / n);
        return v + t * W + Vektor3D.KreuzProdukt(in Koord, in t);
    }

    /// <summary>Dreht den Punkt um den Ursprung.</summary>
    public Punkt3D Drehe(in Punkt3D p)
    {
        var v = Drehe(new Vektor3D(p.X, p.Y, p.Z));
        return new(v.X, v.Y, v.Z);
    }
}

readonly partial struct Kreisbogen
{
    /// <summary>Der Punkt des Kreises beim Winkel <paramref name="winkelRad"/> (gegen den Uhrzeigersinn ab +X).</summary>
    public Punkt Kreisumfangspunkt(double winkelRad)
    {
        var (s, c) = Math.SinCos(winkelRad);
        return new(Zentrum.X + Radius * c, Zentrum.Y + Radius * s);
    }

    /// <summary>Fläche des Kreisabschnitts zwischen Bogen und Sehne: r²/2 · (φ − sin φ).</summary>
    public static double Segmentflaecheninhalt(double radius, double zentriwinkelRad)
        => radius * radius * 0.5 * (zentriwinkelRad - Math.Sin(zentriwinkelRad));
}

readonly partial struct Punkt3D
{
    /// <summary>
    /// Der Fußpunkt des Lotes auf die Gerade durch <paramref name="linie"/>; mit <paramref name="aufStreckeBegrenzen"/> höchstens bis zu
    /// deren Endpunkten. Ist die Linie kürzer als die Wurzel von <paramref name="minLaengenquadrat"/>, ist es ihr Anfang.
    /// </summary>
    public Punkt3D ProjektionAufGleichungVon(in Linie3D linie, RechtsoffenIntervall01stelle<double> minLaengenquadrat, bool aufStreckeBegrenzen)
    {
        Vektor3D d = new(linie.P1.X - linie.P0.X, linie.P1.Y - linie.P0.Y, linie.P1.Z - linie.P0.Z);
        double l2 = d.Betragsquadrat();
        if (l2 <= minLaengenquadrat.Wert) return linie.P0;
        double t = ((X - linie.P0.X) * d.X + (Y - linie.P0.Y) * d.Y + (Z - linie.P0.Z) * d.Z) / l2;
        if (aufStreckeBegrenzen) t = Math.Clamp(t, 0d, 1d);
        return new(linie.P0.X + d.X * t, linie.P0.Y + d.Y * t, linie.P0.Z + d.Z * t);
    }

    /// <summary>Der Punkt um <paramref name="entfernung"/> in Richtung des Einheitsvektors <paramref name="richtungEV"/> verschoben.</summary>
    public Punkt3D NaechsterInEinheitsrichtung(in Vektor3D richtungEV, double entfernung)
        => new(X + richtungEV.X * entfernung, Y + richtungEV.Y * entfernung, Z + richtungEV.Z * entfernung);
}

readonly partial struct Punkt
{
    /// <summary>Um den Vektor verschoben.</summary>
    public Punkt VerschobenUm(in Vektor weg) => new(X + weg.X, Y + weg.Y);

    /// <summary>Der kleinste Betrag der Abstände zu den Geraden durch <paramref name="linien"/>; <paramref name="index"/> ist die nächste (−1 ohne Linien).</summary>
    internal double AbsAbstandZuGleichungenVon(in ReadOnlySpan<Linie> linien, out int index)
    {
        double min = double.PositiveInfinity;
        index = -1;
        for (int i = 0; i < linien.Length; i++)
        {
            double a = AbsAbstandZurGleichungVon(in linien[i]);
            if (a < min) (min, index) = (a, i);
        }
        return min;
    }

    /// <summary>
    /// Wie <see cref="IsImTrapez(in Linie, in Linie, bool, short, double, double)"/> für die vier Knoten eines Vierecks im Umlauf
    /// (Seiten 0–1, 1–2, 2–3, 3–0) mit dessen Fläche.
    /// </summary>
    internal bool IsImTrapez(ReadOnlySpan<Punkt> knoten, double flaeche, bool ptAnKanteGiltAlsDrinnen = true, short dezimal = 3, double positiveToleranz = 1e-2)
        => IsImTrapez(new Linie(knoten[0], knoten[3]), new Linie(knoten[1], knoten[2]), ptAnKanteGiltAlsDrinnen, dezimal, positiveToleranz, Math.Abs(flaeche));

    /// <summary>
    /// Ob der Punkt, um <paramref name="versuchWert"/> in X (<paramref name="versuchWertIsDx"/>) bzw. Y verschoben, im Polygon ankommt;
    /// erst in positiver, dann in negativer Richtung. <paramref name="verschiebungsRicht"/> ist die erfolgreiche Richtung (sonst Undef).
    /// </summary>
    internal bool KommtImPolyAnBeimVerschiebenUm(double versuchWert, bool versuchWertIsDx, Punkt[] poly, out Koordinatenbewegung verschiebungsRicht, bool checkPointOnPoly, in Rechteck rahmen)
    {
        foreach (double weg in (ReadOnlySpan<double>)[versuchWert, -versuchWert])
        {
            Punkt verschoben = versuchWertIsDx ? new(X + weg, Y) : new(X, Y + weg);
            if (verschoben.IstIm(poly, checkPointOnPoly, false, in rahmen))
            {
                verschiebungsRicht = weg >= 0 ? Koordinatenbewegung.Auf : Koordinatenbewegung.Ab;
                return true;
            }
        }
        verschiebungsRicht = Koordinatenbewegung.Undef;
        return false;
    }

    /// <summary>Der Punkt um <paramref name="entfernung"/> in Richtung des Einheitsvektors <paramref name="richtungEV"/> verschoben.</summary>
    public Punkt NaechsterInEinheitsrichtung(in Vektor richtungEV, double entfernung)
        => new(X + richtungEV.X * entfernung, Y + richtungEV.Y * entfernung);

    /// <summary>Strahlverfahren (<see cref="IstIm(Span{Punkt}, bool, bool)"/>); Punkte auf den Kanten zählen nach <paramref name="checkPointOnPoly"/> als innen.</summary>
    public bool IsInside(Span<Punkt> polygon, bool checkPointOnPoly = true) => IstIm(polygon, checkPointOnPoly);

    /// <summary>Strahlverfahren über die Kanten des Knotenzugs (<see cref="IstIm(Span{Linie}, in Rechteck, bool, bool, RayCastingTools, bool)"/>).</summary>
    internal bool IstIm(Span<Punkt> polygon, in Rechteck bBox, bool checkPointOnPoly = true, bool check4ClosePts = false)
    {
        Span<Linie> kanten = new Linie[polygon.Length];
        Polygon.Kanten(polygon, ref kanten);
        return IstIm(kanten, in bBox, false, checkPointOnPoly, null, check4ClosePts);
    }

    /// <summary>Wie <see cref="IstIm(Punkt[], bool, bool, in Rechteck)"/>; ein ungültiger (Standard-)Rahmen wird aus den Knoten bestimmt.</summary>
    internal bool IsIm(Punkt[] polygon, bool checkPointOnPoly, bool check4ClosePts, in Rechteck bBox)
        => IstIm(polygon, checkPointOnPoly, check4ClosePts, bBox.IsUngueltig() ? new Rechteck(polygon) : bBox);

    /// <summary>Quadrat des kürzesten Abstands zur Strecke <paramref name="linie"/> (nicht zur unendlichen Geraden).</summary>
    public double AbstandsquadratZur(in Linie linie)
    {
        double dx = linie.P1.X - linie.P0.X, dy = linie.P1.Y - linie.P0.Y, l2 = dx * dx + dy * dy;
        double t = l2 == 0d ? 0d : Math.Clamp(((X - linie.P0.X) * dx + (Y - linie.P0.Y) * dy) / l2, 0d, 1d);
        double ex = linie.P0.X + t * dx - X, ey = linie.P0.Y + t * dy - Y;
        return ex * ex + ey * ey;
    }
}

public partial class Polygonschneider
{
    /// <summary>
    /// Teilt das Polygon an der (unendlichen) Geraden durch <paramref name="schneider"/>. Berührt die Gerade das Polygon
    /// nicht, ist das Ergebnis leer; sonst sind es die Teilpolygone (ein einziges, wenn die Gerade nur anliegt).
    /// </summary>
    public unsafe List<Punkt[]> Teile(Span<Punkt> polygon, in Linie schneider)
    {
        if (polygon.Length < Polygonzug.MinKnotenanzahl) return [];
        KantenTeilen(polygon, in schneider);
        if (AufTrennlinieLiegenden.Length == 0) return [];
        AufTrennlinieLiegendenSortieren(in schneider);
        PolygonTeilen();
        return FragmenteSammeln();
    }
}

readonly partial struct Linie
{
    /// <summary>Vom gewählten Punkt der Linie <paramref name="anfang"/> (z.B. <see cref="P0Selektor"/>) zu seinem Lotfußpunkt auf der Geraden durch <paramref name="ziel"/>.</summary>
    public static Linie BaselineParallelerLinien(in Linie anfang, in Linie ziel, Func<Linie, Punkt> punktSelektor)
    {
        Punkt p = punktSelektor(anfang);
        return new(p, p.ProjektionAufGleichungVon(in ziel));
    }

    /// <summary>
    /// Überlappung zweier waagerechter (<paramref name="waagerecht"/> True) bzw. senkrechter (Contra) Linien: ihre Längsbereiche
    /// überschneiden oder berühren sich, gleich in welchem Abstand sie liegen. Mit <paramref name="getUeberlap"/> der gemeinsame Teil auf dieser Linie.
    /// </summary>
    internal (bool, Linie) Ortholinien_UebergreifenderTeilMit(in Linie linie2, Bool3states waagerecht, bool getUeberlap)
    {
        bool w = waagerecht == Bool3states.True;
        double quer = w ? P0.Y : P0.X;
        double a0 = w ? P0.X : P0.Y, a1 = w ? P1.X : P1.Y, b0 = w ? linie2.P0.X : linie2.P0.Y, b1 = w ? linie2.P1.X : linie2.P1.Y;
        double von = Math.Max(Math.Min(a0, a1), Math.Min(b0, b1)), bis = Math.Min(Math.Max(a0, a1), Math.Max(b0, b1));
        if (von > bis) return (false, default);
        if (!getUeberlap) return (true, default);
        return (true, w ? new Linie(new Punkt(von, quer), new Punkt(bis, quer), Id) : new Linie(new Punkt(quer, von), new Punkt(quer, bis), Id));
    }
}

public static partial class SIMD
{
    /// <summary>Die vier Werte auf <paramref name="nachkommastellen"/> Stellen gerundet (<see cref="Gerundet(in Vector256{double}, in Vector256{double}, bool, MidpointRounding, in Vector256{double})"/>).</summary>
    public static Vector256<double> Gerundet(this in Vector256<double> proben, byte nachkommastellen, bool nachkommastellenImExponentialbereichZumEinhalbfallKontrollieren = false)
        => Gerundet(in proben, Vector256.Create(Nkommastellenzehnerpotenzen[nachkommastellen]), nachkommastellenImExponentialbereichZumEinhalbfallKontrollieren);
}

internal readonly partial struct Vektorgleichung3D
{
    /// <summary>
    /// Ob sich die beiden (unendlichen) Geraden schneiden: nicht parallel und an ihren nächsten Punkten höchstens
    /// <paramref name="absToleranz"/> voneinander entfernt.
    /// </summary>
    internal bool Schneidet(in Vektorgleichung3D andere, float absToleranz)
    {
        Vektor3D w = new(P.X - andere.P.X, P.Y - andere.P.Y, P.Z - andere.P.Z);
        double a = V * V, b = V * andere.V, c = andere.V * andere.V, d = V * w, e = andere.V * w, nenner = a * c - b * b;
        if (Math.Abs(nenner) <= 1e-12 * a * c) return false;
        double s = (b * e - c * d) / nenner, t = (a * e - b * d) / nenner;
        Vektor3D abstand = w + V * s - andere.V * t;
        return abstand.Betrag() <= absToleranz;
    }
}

public readonly partial struct Rechteck
{
    /// <summary>Um <paramref name="zentrum"/> in X und Y skaliert.</summary>
    public Rechteck Skaliert(in Punkt zentrum, double scaleX, double scaleY)
    {
        double x0 = zentrum.X + (Xmin - zentrum.X) * scaleX, x1 = zentrum.X + (Xmax - zentrum.X) * scaleX;
        double y0 = zentrum.Y + (Ymin - zentrum.Y) * scaleY, y1 = zentrum.Y + (Ymax - zentrum.Y) * scaleY;
        return new(Math.Min(x0, x1), Math.Max(x0, x1), Math.Min(y0, y1), Math.Max(y0, y1));
    }
}

public partial class Polyhedron
{
    /// <summary>Dreht die Knoten mit <paramref name="drehmat"/> um <paramref name="bezugspkt"/>.</summary>
    public void Drehen(in Matrix4x4 drehmat, in Punkt3D bezugspkt)
    {
        for (int i = 0; i < Knoten.Length; i++)
        {
            Punkt3D p = drehmat.Transformiere(new Punkt3D(Knoten[i].X - bezugspkt.X, Knoten[i].Y - bezugspkt.Y, Knoten[i].Z - bezugspkt.Z));
            Knoten[i] = new(p.X + bezugspkt.X, p.Y + bezugspkt.Y, p.Z + bezugspkt.Z);
        }
    }
}

public readonly partial struct Parallelogramm
{
    /// <summary>Der vierte Knoten: Anfang der Anfangskante plus die angrenzende Kante.</summary>
    public Punkt LetzterKnoten() => Anfangskante.P0.VerschobenUm(AngrenzenderWeg());
}

public readonly partial struct Segmentierung<T>
{
    /// <summary>
    /// Anzahl der Teilungsstellen ab <paramref name="startoffset"/> im Abstand <paramref name="segmentlaenge"/> auf
    /// <paramref name="gesamtlaenge"/>: die Stelle am Anfang und jede ganze Segmentlänge, die noch passt (bis auf die Toleranz).
    /// </summary>
    public static int Teilungsstellenanzahl(double startoffset, double segmentlaenge, double gesamtlaenge, RechtsoffenIntervall01stelle<double> absWegVonNullAusrichtungFuerFachanzahl = default)
    {
        double rest = gesamtlaenge - startoffset;
        if (segmentlaenge <= 0 || rest < 0) return rest < 0 ? 0 : 1;
        return 1 + (int)Math.Floor(rest / segmentlaenge + absWegVonNullAusrichtungFuerFachanzahl.Wert);
    }

    /// <summary>Die Teilungsstelle (Raster ab <paramref name="offset"/>) an oder nach <paramref name="stand"/>; eine nur um die Toleranz frühere gilt noch.</summary>
    public static T StelleAmOrNach<TStelle>(T stand, T offset, T einheitlicheIntervallbreite, TStelle absMindestAnforderungFuerCeiling = default)
        where TStelle : struct, IEinheitsintervallstelle<TStelle, T>
        => Rasterstelle(stand, offset, einheitlicheIntervallbreite, Math.Ceiling(Rasterquotient(stand, offset, einheitlicheIntervallbreite) - double.CreateTruncating(absMindestAnforderungFuerCeiling.Wert)));

    /// <summary>Die Teilungsstelle (Raster ab <paramref name="offset"/>) an oder vor <paramref name="stand"/>; eine nur um die Toleranz spätere gilt noch.</summary>
    public static T StelleAmOrVor<TStelle>(T stand, T offset, T einheitlicheIntervallbreite, TStelle absMindestAnforderungFuerFloor = default)
        where TStelle : struct, IEinheitsintervallstelle<TStelle, T>
        => Rasterstelle(stand, offset, einheitlicheIntervallbreite, Math.Floor(Rasterquotient(stand, offset, einheitlicheIntervallbreite) + double.CreateTruncating(absMindestAnforderungFuerFloor.Wert)));

    static double Rasterquotient(T stand, T offset, T breite) => double.CreateTruncating(stand - offset) / double.CreateTruncating(breite);
    static T Rasterstelle(T stand, T offset, T breite, double index) => T.IsZero(breite) ? stand : offset + T.CreateTruncating(index) * breite;
}

internal partial class AusbeulPolygon
{
    /// <summary>
    /// Der Kreisbogen der ausgebeulten Kante von <paramref name="start"/> nach <paramref name="ende"/>: Zentriwinkel 4·atan(Ausbeulfaktor),
    /// bei positivem Faktor gegen, bei negativem im Uhrzeigersinn; <see cref="Kreisbogen.StartWinkel"/> gehört zu <paramref name="start"/>,
    /// <see cref="Kreisbogen.EndWinkel"/> zu <paramref name="ende"/>. Unter den Schwellen ist es ein Bogen mit Radius 0 am Start.
    /// </summary>
    internal static Kreisbogen Ausbeulbogen(in Punkt start, in Punkt ende, double ausbeulfaktor, double ausbeulschwelle, double minSehnenlaenge)
    {
        double dx = ende.X - start.X, dy = ende.Y - start.Y, sehne = Math.Sqrt(dx * dx + dy * dy);
        if (Math.Abs(ausbeulfaktor) <= ausbeulschwelle || sehne < minSehnenlaenge) return new Kreisbogen(0, in start, 0, 0);
        double zentriwinkel = 4 * Math.Atan(ausbeulfaktor), lotabstand = sehne / 2 / Math.Tan(zentriwinkel / 2);
        Punkt zentrum = new((start.X + ende.X) / 2 - dy / sehne * lotabstand, (start.Y + ende.Y) / 2 + dx / sehne * lotabstand);
        return new Kreisbogen(SegmentRadius(sehne, ausbeulfaktor), in zentrum,
            Math.Atan2(start.Y - zentrum.Y, start.X - zentrum.X), Math.Atan2(ende.Y - zentrum.Y, ende.X - zentrum.X));
    }
}

public static partial class Linien_
{
    /// <summary>
    /// Teilt die Linie an den Längskoordinaten der <paramref name="anPunkte"/>, die zwischen ihren Enden liegen, in Fragmente (Kopien mit
    /// neuen Längsgrenzen) in Längsrichtung aufsteigend; ohne solche Punkte ist das Ergebnis eine Kopie. Mit <paramref name="pufferLeeren"/>
    /// wird <paramref name="fragmentenpuffer"/> vorher geleert.
    /// </summary>
    public static List<T> Teilen<T>(this T instanz, Span<Punkt> anPunkte, List<T>? fragmentenpuffer = null, bool pufferLeeren = true) where T : OrthoLinie
    {
        fragmentenpuffer ??= [];
        if (pufferLeeren) fragmentenpuffer.Clear();
        var stellen = new List<double>();
        foreach (var p in anPunkte)
        {
            double laengs = instanz.IsVert ? p.Y : p.X;
            if (laengs > instanz.Laengsmin && laengs < instanz.Laengsmax && !stellen.Contains(laengs)) stellen.Add(laengs);
        }
        stellen.Sort();
        double von = instanz.Laengsmin;
        foreach (double bis in (double[])[.. stellen, instanz.Laengsmax])
        {
            var fragment = (T)instanz.Clone();
            (fragment.Laengsmin, fragment.Laengsmax) = (von, bis);
            fragmentenpuffer.Add(fragment);
            von = bis;
        }
        return fragmentenpuffer;
    }
}

public static partial class Linien_
{
    /// <summary>Das größte Längsmaximum (<see cref="Extremum.Max"/>) bzw. kleinste Längsminimum der Linien; leer: <paramref name="defaultreturn"/>.</summary>
    internal static double Laengsmaszegrenze<T>(this Span<T> linien, Extremum extremum, double defaultreturn) where T : OrthoLinie
    {
        if (linien.IsEmpty) return defaultreturn;
        double grenze = extremum == Extremum.Max ? double.NegativeInfinity : double.PositiveInfinity;
        foreach (var l in linien)
            grenze = extremum == Extremum.Max ? Math.Max(grenze, l.Laengsmax) : Math.Min(grenze, l.Laengsmin);
        return grenze;
    }
}

public partial class OrthoLinie
{
    /// <summary>Die achsparallele Linie auf der Strecke: senkrecht, wenn ihre Enden gleiches X haben, sonst waagerecht (wie <see cref="Linie.ToOrthoLinie"/>).</summary>
    public OrthoLinie(in Linie linie)
    {
        IsVert = linie.P0.X == linie.P1.X;
        Quer = IsVert ? linie.P0.X : linie.P0.Y;
        double a = IsVert ? linie.P0.Y : linie.P0.X, b = IsVert ? linie.P1.Y : linie.P1.X;
        (Laengsmin, Laengsmax) = (Math.Min(a, b), Math.Max(a, b));
        Id = linie.Id;
        if (!IsVert) QuerrichtungsInklination = Math.PI / 2;
    }
}

readonly partial struct Linie
{
    /// <summary>Ob die Linie eine der <paramref name="kanten"/> übergreift (<see cref="Uebergreift"/>).</summary>
    public bool UebergreiftIrgendeineVon(scoped ReadOnlySpan<LinienParallelitaet> kanten)
    {
        foreach (var k in kanten)
            if (Uebergreift(k.Linie)) return true;
        return false;
    }
}

public readonly partial struct Linie3D
{
    /// <summary>
    /// Ob sich die Strecken (mit <paramref name="alsGeraden"/> die Geraden) bis auf <paramref name="abstandstoleranz"/> treffen, und der Punkt
    /// mitten zwischen ihren nächsten Punkten. Fast parallele (Sinus² des Zwischenwinkels bis <paramref name="parallelitaetstoleranz"/>) schneiden nicht.
    /// </summary>
    public (bool, Punkt3D) Schneidet(in Linie3D andere, double parallelitaetstoleranz, bool alsGeraden, double abstandstoleranz)
    {
        Vektor3D u = ToVektor(), v = andere.ToVektor(), w = new(P0.X - andere.P0.X, P0.Y - andere.P0.Y, P0.Z - andere.P0.Z);
        double a = u * u, b = u * v, c = v * v, d = u * w, e = v * w, nenner = a * c - b * b;
        if (nenner <= parallelitaetstoleranz * a * c) return (false, default);
        double s = (b * e - c * d) / nenner, t = (a * e - b * d) / nenner;
        if (!alsGeraden && (s < 0 || s > 1 || t < 0 || t > 1)) return (false, default);
        Punkt3D p = new(P0.X + u.X * s, P0.Y + u.Y * s, P0.Z + u.Z * s), q = new(andere.P0.X + v.X * t, andere.P0.Y + v.Y * t, andere.P0.Z + v.Z * t);
        return (p.AbstandZum(q) <= abstandstoleranz, p.MitteZu(q));
    }
}

public static partial class Textlayoutmgr
{
    public partial struct AnsatzQuadranteingangsvorschubInIInIV
    {
        /// <summary>Wie <see cref="LesbarerWinkel(in Punkt, in Punkt)"/> für die Textrichtung als Vektor.</summary>
        public static double LesbarerWinkel(in Vektor textrichtung)
        {
            double inklination = textrichtung.InklinationRad();
            var umgekehrt = RadialzeigerichtungZurLesbarkeitUmgekehrt(inklination);
            return umgekehrt.HasValue ? umgekehrt.Value : inklination;
        }
    }
}
