/*
 * Models a trapezoid from two quer bounds and the laengs bounds of its two bases. On top of these
 * it offers corner points, edges, leg equations, areas and ranges, plus splitting, merging,
 * containment tests and the extraction of OrthoStab items. Nearly every query derives its result
 * from the six doubles on demand, so mutators such as QuerNeusetzen, Reset, Runden or
 * VereinigenLTKS change every later answer. IsVert decides whether quer lands on X or on Y when
 * points are produced, while the LSKS helpers always put quer on X. Rounding digits and absolute
 * tolerances come from the shared AppGlobals.Einstell.LaengenmaszGenakt settings.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Intrinsics;

namespace Melmeren; public partial class Trapez : ICloneable<Trapez> {

    // Quer= Stufen-tiefe; Laengs= Stufen-breite

    internal int Kenner0;
    /// <summary>
    /// The base at Quermin spans LaengsminQmin..LaengsmaxQmin and the base at Quermax spans
    /// LaengsminQmax..LaengsmaxQmax. Reset puts each pair in min ≤ max order, but setters such as
    /// ResetLaengsMinAm with andereWerteAnpassen false can leave a pair reversed.
    /// </summary>
    public double LaengsmaxQmin, LaengsminQmin, LaengsmaxQmax, LaengsminQmax;
    public int Id;

    [Deprecated_("Weitgehend seit Version 12 veraltet")]
    public bool IsVert;

    /// <summary>
    /// Angle in radians consumed by the Orientierungsmatrix methods and GrundseitenInklination; the
    /// coordinate constructors set π/2 when IsVert is false and leave it at 0 when IsVert is true.
    /// </summary>
    public double QuerrichtungsInklination;
    /// <summary>
    /// Offset des <i>Trapezes</i>, geht als Verschiebung in die <see cref="Orientierungsmatrix"/> ein.
    /// </summary>
    public Punkt Offset;

    /// <summary>
    /// Knotenanzahl sizes every node and edge buffer below; Kantenanzahl equals it because a closed
    /// quadrilateral has as many edges as nodes, and Schenkelanzahl sizes the two-slot
    /// Vereinigen_2Buffer.
    /// </summary>
    public const byte Schenkelanzahl = 2;
    public const byte Knotenanzahl = 4, Kantenanzahl = Knotenanzahl;


    /// <summary>
    /// Static comparison and key selectors, shaped so they can be passed as delegates when sorting
    /// or grouping trapezes by Quermin, Quermax, inclination or Id.
    /// </summary>
    public static int QuerminComparison<T>(T a, T b) where T : Trapez => a.Quermin.CompareTo(b.Quermin);
    public static double QuerminSelektor<T>(T instanz) where T : Trapez => instanz.Quermin;
    public static double QuermaxSelektor<T>(T instanz) where T : Trapez => instanz.Quermax;
    public static double LaengsminQminSelektor(BamStabgruppe instanz) => instanz.LaengsminQmin;
    public static double InklinationSelektor<T>(T instanz) where T : Trapez => instanz.QuerrichtungsInklination;
    public static int IdSelektor<T>(T instanz) where T : Trapez => instanz.Id;

    public Trapez() { }

    /// <summary>
    /// Takes the raw values directly. The argument order per base is max before min, and this order
    /// differs from the field declaration order, so callers must match parameter names rather than
    /// positions. Id and kenner0 default to -1.
    /// </summary>
    public Trapez(double querMin, double querMax,
                  double laengsQminMax, double laengsQminMin, double laengsQmaxMax, double laengsQmaxMin,
                  bool isVert, int id = -1, int kenner0 = -1) {
        Quermin = querMin;
        Quermax = querMax;
        LaengsmaxQmin = laengsQminMax;
        LaengsminQmin = laengsQminMin;
        LaengsmaxQmax = laengsQmaxMax;
        LaengsminQmax = laengsQmaxMin;
        Id = id;
        IsVert = isVert;
        Kenner0 = kenner0;
        if (!IsVert)
            QuerrichtungsInklination = Math.PI / 2;
    }
    /// <summary>
    /// Expects the corners in the order LaengsmaxQmin, LaengsminQmin, LaengsminQmax, LaengsmaxQmax,
    /// the same order KnotenLSKS writes. Quermin is read from the first point and Quermax from the
    /// third. With IsVert the X coordinate is quer and Y is laengs; otherwise the roles swap and
    /// the inclination is set to π/2.
    /// </summary>
    public Trapez(in Punkt laengsMaxQmin, in Punkt laengsMinQmin, in Punkt laengsMinQmax, in Punkt laengsMaxQmax,
        bool isVert, int id = -1, int kenner0 = -1) {
        IsVert = isVert;
        Id = id;
        Kenner0 = kenner0;
        if (isVert) {
            Quermin = laengsMaxQmin.X;
            Quermax = laengsMinQmax.X;
            LaengsmaxQmin = laengsMaxQmin.Y;
            LaengsminQmin = laengsMinQmin.Y;
            LaengsmaxQmax = laengsMaxQmax.Y;
            LaengsminQmax = laengsMinQmax.Y;
        } else {
            Quermin = laengsMaxQmin.Y;
            Quermax = laengsMinQmax.Y;
            LaengsmaxQmin = laengsMaxQmin.X;
            LaengsminQmin = laengsMinQmin.X;
            LaengsmaxQmax = laengsMaxQmax.X;
            LaengsminQmax = laengsMinQmax.X;
            QuerrichtungsInklination = Math.PI / 2;
        }
    }
    /// <summary>
    /// Forwards the first four span elements as corners in the order documented on the point
    /// constructor; a span shorter than four throws on indexing.
    /// </summary>
    protected Trapez(Span<Punkt> _4Knoten, bool isVert, int id = -1)
        : this(_4Knoten[0], _4Knoten[1], _4Knoten[2], _4Knoten[3], isVert, id, -1) { }
    /// <summary>
    /// Builds the trapezoid from the start and end edge of the parallel pair via Setze.
    /// </summary>
    public Trapez(in GleichorientierteParallelen randstaebeGKS, int id = -1)
        => Setze(randstaebeGKS.Startkante, randstaebeGKS.Endkante, id);

    /// <summary>
    /// Normalizes both edges before handing them to Setze. Each edge is first reversed if its P1
    /// lies closer to ursprungsseite than its P0, so every P0 becomes the end nearer that point.
    /// The pair is then swapped if the second edge's start is nearer, which puts the edge nearest
    /// ursprungsseite first.
    /// </summary>
    public Trapez(Linie randstabGKS, Linie randstabGKS_, in Punkt ursprungsseite, int id = -1) {
        if (ursprungsseite.AbstandsquadratZum(randstabGKS.P1) < ursprungsseite.AbstandsquadratZum(randstabGKS.P0))
            randstabGKS = randstabGKS.Umgekehrt();
        if (ursprungsseite.AbstandsquadratZum(randstabGKS_.P1) < ursprungsseite.AbstandsquadratZum(randstabGKS_.P0))
            randstabGKS_ = randstabGKS_.Umgekehrt();

        if (ursprungsseite.AbstandsquadratZum(randstabGKS_.P0) < ursprungsseite.AbstandsquadratZum(randstabGKS.P0))
            (randstabGKS, randstabGKS_) = (randstabGKS_, randstabGKS);

        Setze(randstabGKS, randstabGKS_, id);
    }
    /// <summary>
    /// Each OrthoLinie supplies its quer value and laengs extent. When no id is passed and both
    /// bases carry the same Id, that Id is inherited, so two bases taken from one source keep their
    /// identity.
    /// </summary>
    public Trapez(OrthoLinie grundseiteQuermin, OrthoLinie grundseiteQuermax, int id = -1, int kenner0 = -1)
        :this(grundseiteQuermin.Quer,grundseiteQuermax.Quer, grundseiteQuermin.Laengsmax, grundseiteQuermin.Laengsmin, grundseiteQuermax.Laengsmax, grundseiteQuermax.Laengsmin, grundseiteQuermin.IsVert,
             id, kenner0) {
        if (id == -1 && grundseiteQuermin.Id == grundseiteQuermax.Id)
            Id = grundseiteQuermin.Id;
    }

    /// <summary>
    /// Same as the span constructor but also stores grpId in Kenner0, which the span path would
    /// otherwise set to -1.
    /// </summary>
    private Trapez(Punkt[] knotenNach27_04_2023_13_20, bool isVert, int id = -1, int grpId = -1)
        : this(knotenNach27_04_2023_13_20.AsSpan(), isVert, id) => Kenner0 = grpId;

    /// <summary>
    /// Virtual so derived types can intercept quer changes; every split, shift and rounding method
    /// in this class goes through these properties.
    /// </summary>
    public virtual double Quermin { get; set; }
    public virtual double Quermax { get; set; }

    /// <summary>
    /// The bases run perpendicular to the quer direction, hence a quarter turn is added to
    /// QuerrichtungsInklination.
    /// </summary>
    public double GrundseitenInklination => QuerrichtungsInklination + Math.PI / 2;
    /// <summary>
    /// Always produces a BamStabgruppe unless a derived type overrides this, and it copies every
    /// stored field including Offset. TeilenBeimQuer builds both of its halves from this method, so
    /// any new field must be added here or split pieces lose it.
    /// </summary>
    public virtual Trapez Clone() => new BamStabgruppe() {
        Quermin = Quermin,
        Quermax = Quermax,
        LaengsmaxQmin = LaengsmaxQmin,
        LaengsminQmin = LaengsminQmin,
        LaengsmaxQmax = LaengsmaxQmax,
        LaengsminQmax = LaengsminQmax,
        IsVert = IsVert,
        Id = Id,
        Kenner0 = Kenner0,
        QuerrichtungsInklination = QuerrichtungsInklination,
        Offset = Offset        
    };

    /// <summary>
    /// Im lokalen Raumsystem.
    /// </summary>
    public static double InklinationRefBaselinieGKS(in Linie grundseiteImGKS) => grundseiteImGKS.InklinationRad() - Math.PI / 2;
    /// <summary>
    /// Im lokalen Raumsystem. Ist die <see cref="RefBasegeradeGKS"/> ohne Länge, gilt die Inklination der ersten Grundseite.
    /// </summary>
    public static double InklinationRefBaselinieGKS(in Linie ersteGrundseiteImGKS, in Linie letzteGrundseiteImGKS) {
        // RefBasegeradeGKS has zero length when the first base's start already lies on the line of
        // the last base, for example when both bases are collinear, and then no direction can be
        // taken from it.
        var refgerade = RefBasegeradeGKS(ersteGrundseiteImGKS, letzteGrundseiteImGKS);
        return refgerade.Laengenquadrat() == 0 ? ersteGrundseiteImGKS.InklinationRad() - Math.PI / 2 : refgerade.InklinationRad();
    }
    /// <summary>
    /// Vom Startpunkt der ersten Grundseite zu dessen Projektion auf die Gerade der letzten Grundseite.
    /// </summary>
    public static Linie RefBasegeradeGKS(in Linie ersteGrundseiteImGKS, in Linie letzteGrundseiteImGKS)
        => new(ersteGrundseiteImGKS.P0, ersteGrundseiteImGKS.P0.ProjektionAufGleichungVon(letzteGrundseiteImGKS));
    /// <summary>
    /// Delegates to Linie.BaselineParallelerLinien, keyed on each line's P0.
    /// </summary>
    public static Linie RefBaselineGKS(in Linie ersteGrundseiteImGKS, in Linie letzteGrundseiteImGKS)
        => Linie.BaselineParallelerLinien(ersteGrundseiteImGKS, letzteGrundseiteImGKS, Linie.P0Selektor);
    /// <summary>
    /// Im lokalen Raumsystem.
    /// </summary>
    internal Matrix4x4 Grundseitenorientierungsmat() => Matrix4x4.DrehmatrixUm(Raumachse.Z, GrundseitenInklination, true, default);
    /// <summary>
    /// Three-by-three counterpart of Grundseitenorientierungsmat, without the translation argument.
    /// </summary>
    internal Matrix3x3 Grundseitenorientierungsmatrix3() => Matrix3x3.DrehmatrixUm(Raumachse.Z, GrundseitenInklination, true);
    /// <summary>
    /// Im lokalen Raumsystem.<br/>
    /// Drehung um die Z-Achse ohne <see cref="Offset"/>.
    /// </summary>
    public Matrix4x4 OrientierungsmatOhneOffset() => Matrix4x4.DrehmatrixUm(Raumachse.Z, QuerrichtungsInklination, true, default);
    /// <summary>
    /// Wie <see cref="OrientierungsmatOhneOffset"/>, jedoch mit dem <see cref="Offset"/> als Verschiebung.
    /// </summary>
    public Matrix4x4 Orientierungsmatrix() => Matrix4x4.DrehmatrixUm(Raumachse.Z, QuerrichtungsInklination, true, Offset.ToPunkt3D());


    /// <summary>
    /// 2D rotation by QuerrichtungsInklination; the variant below adds Offset as translation.
    /// </summary>
    public Matrix3x3 Orientierungsmat3OhneOffset() => Matrix3x3.DrehmatrixUm(QuerrichtungsInklination, true, default);
    public Matrix3x3 Orientierungsmatrix3() => Matrix3x3.DrehmatrixUm(QuerrichtungsInklination, true, Offset);

    /// <summary>min(LaengsminQmin, LaengsminQmax)</summary>
    public Punkt BasisPunktLSKS() => new(Quermin, Math.Min(LaengsminQmin, LaengsminQmax));
    /// <summary>
    /// World-oriented corner accessors: with IsVert the point is (quer, laengs), otherwise (laengs,
    /// quer). Knoten, Kanten and Schenkel are built from these.
    /// </summary>
    public Punkt LaengsMaxQmin() => IsVert ? new(Quermin, LaengsmaxQmin) : new(LaengsmaxQmin, Quermin);
    public Punkt LaengsMaxQmax() => IsVert ? new(Quermax, LaengsmaxQmax) : new(LaengsmaxQmax, Quermax);
    public Punkt LaengsMinQmax() => IsVert ? new(Quermax, LaengsminQmax) : new(LaengsminQmax, Quermax);
    public Punkt LaengsMinQmin() => IsVert ? new(Quermin, LaengsminQmin) : new(LaengsminQmin, Quermin);

    /// <summary>
    /// Local-system corner accessors that always return (quer, laengs) and ignore IsVert;
    /// SchenkelLSKS and KnotenLSKS rely on this fixed layout.
    /// </summary>
    internal Punkt LaengsmaxQminLSKS() => new(Quermin, LaengsmaxQmin);
    internal Punkt LaengsmaxQmaxLSKS() => new(Quermax, LaengsmaxQmax);
    internal Punkt LaengsminQminLSKS() => new(Quermin, LaengsminQmin);
    internal Punkt LaengsminQmaxLSKS() => new(Quermax, LaengsminQmax);

    /// <summary>
    /// Both legs run from the Quermin side to the Quermax side and carry the trapezoid's Id, so the
    /// two lines are oriented alike.
    /// </summary>
    public Tupel<Linie> Schenkel_minmax() {
        Punkt p = LaengsMinQmin(), q = LaengsMinQmax();
        Linie linieMin = new(p, q, Id);


        p = LaengsMaxQmin(); q = LaengsMaxQmax();
        Linie linieMax = new(p, q, Id);
        return new Tupel<Linie>(linieMin, linieMax);
    }
    /// <summary>
    /// Single-leg form of Schenkel_minmax: laengsmax picks the leg through LaengsmaxQmin and
    /// LaengsmaxQmax, otherwise the min leg.
    /// </summary>
    public Linie Schenkel(bool laengsmax) {
        Punkt p, q;
        if (laengsmax) {
            p = LaengsMaxQmin();
            q = LaengsMaxQmax();
        } else {
            p = LaengsMinQmin();
            q = LaengsMinQmax();
        }

        return new Linie(p, q, Id);
    }


    /// <summary>
    /// Same as Schenkel but in (quer, laengs) layout, which is what GemeinsamerGegenSchenkelLSKSAm
    /// compares.
    /// </summary>
    internal Linie SchenkelLSKS(bool laengsmax) {
        Punkt p, q;
        if (laengsmax) {
            p = LaengsmaxQminLSKS();
            q = LaengsmaxQmaxLSKS();
        } else {
            p = LaengsminQminLSKS();
            q = LaengsminQmaxLSKS();
        }
        return new Linie(p, q, Id);
    }
    /// <summary>
    /// The first item holds the Qmin base's bounds and the second the Qmax base's, each as (min,
    /// max), whatever the tuple element names suggest.
    /// </summary>
    public (Grenzwerte<double> schenkelMaxLangsgrenze, Grenzwerte<double> schenkelMinLaengsgrenze) Grundseitenlaengs()
        => (new Grenzwerte<double>(LaengsminQmin, LaengsmaxQmin), new(LaengsminQmax, LaengsmaxQmax));

    /// <summary>
    /// Im lokalen Raumsystem.
    /// </summary>
    internal unsafe Linie GrundseiteLSKS_(bool quermax)
        => Grundseite(quermax, &Punkt.EingabeXY);

    /// <summary>
    /// <i>Einpunktform</i> = <c>OrthoLinie</c>
    /// </summary>
    public OrthoLinie Grundseite(bool quermax) {
        // OrthoLinie is built from the base's quer value and its laengs max and min, keeping
        // IsVert so it maps to world axes like the corner methods.
        if (!quermax)
            return new OrthoLinie(Quermin, LaengsmaxQmin, LaengsminQmin, IsVert);
        else
            return new OrthoLinie(Quermax, LaengsmaxQmax, LaengsminQmax, IsVert);
    }

    /// <summary>
    /// Pairs each base's quer value with its (min, max) laengs interval; the overload below returns
    /// one of them.
    /// </summary>
    internal (OrthoGeradenkoordinaten grundMin, OrthoGeradenkoordinaten grundMax) GrundseitenKoordinaten()
        => (new(Quermin, new(LaengsminQmin, LaengsmaxQmin)), new(Quermax, new(LaengsminQmax, LaengsmaxQmax)));
    internal OrthoGeradenkoordinaten GrundseitenKoordinaten(bool amQuermax) {
        if (!amQuermax)
            return new(Quermin, new(LaengsminQmin, LaengsmaxQmin));
        else
            return new(Quermax, new(LaengsminQmax, LaengsmaxQmax));
    }

    /// <summary>
    /// Picks the point constructor by orientation: EingabeXY when IsVert, EingabeYX otherwise,
    /// matching the axis swap in the corner accessors. GrundseiteLSKS_ always passes EingabeXY.
    /// </summary>
    internal unsafe Linie Grundseite_(bool quermax)
        => Grundseite(quermax, IsVert ? &Punkt.EingabeXY : &Punkt.EingabeYX);
    /// <summary>
    /// Like Grundseite but passes true for the orientation flag, so the line is always treated in
    /// the local layout.
    /// </summary>
    public OrthoLinie GrundseiteLSKS(bool quermax) {
        if (!quermax)
            return new OrthoLinie(Quermin, LaengsmaxQmin, LaengsminQmin, true);
        else
            return new OrthoLinie(Quermax, LaengsmaxQmax, LaengsminQmax, true);
    }
    /// <summary>
    /// Gemäß der Bezeichnung im lokalen Raumsystem
    /// </summary>
    internal GleichorientierteParallelen GrundseitenLSKS() {
        // The first line is the Quermin base and the second the Quermax base, both in local
        // layout.
        var toret = new GleichorientierteParallelen(GrundseiteLSKS_(false),GrundseiteLSKS_(true));
        return toret;
    }
    /// <summary>
    /// Homogeneous line through (Quermin, laengs at Qmin) and (Quermax, laengs at Qmax) of the
    /// chosen leg. Ordinate evaluates laengs at a given quer, and Abszisse evaluates quer at a
    /// given laengs. With Quermin == Quermax both points share an abscissa, which is why Laengs
    /// guards against that case before calling Ordinate.
    /// </summary>
    public Geradengleichung SchenkelGleichung(bool laengsmax) {
        if (laengsmax)
            return new Geradengleichung(Quermin, LaengsmaxQmin, Quermax, LaengsmaxQmax, Gleichungsform.Homogen);
        else
            return new Geradengleichung(Quermin, LaengsminQmin, Quermax, LaengsminQmax, Gleichungsform.Homogen);
    }
    /// <summary>
    /// Right triangle whose legs are the signed laengs change along the chosen trapezoid leg and
    /// the quer depth. Example: LaengsmaxQmin 20, LaengsmaxQmax 30 and quer 0..10 give (10, 10).
    /// </summary>
    public Rechtdreieck Schenkeldreieck(bool laengsmax) {
        if (laengsmax)
            return new(LaengsmaxQmax - LaengsmaxQmin, Quermax - Quermin);
        else
            return new(LaengsminQmax - LaengsminQmin, Quermax - Quermin);
    }
    /// <summary>
    /// ErweiterungenBCL.Identity both passes Quermax - Quermin and stores it in deltaQuer, so the
    /// quer depth is computed once and reused for the second triangle.
    /// </summary>
    internal (Rechtdreieck, Rechtdreieck) Schenkeldreiecke()
        => Rechtdreieck.NeueZweier(LaengsminQmax - LaengsminQmin, ErweiterungenBCL.Identity(Quermax - Quermin, out var deltaQuer), LaengsmaxQmax - LaengsmaxQmin, deltaQuer);

    /// <summary>
    /// Quer bounds always move; the early return only skips the four laengs additions when
    /// deltaLaengs is zero.
    /// </summary>
    public void VerschiebenUm(double deltaQuer, double deltaLaengs) {
        Quermin += deltaQuer;
        Quermax += deltaQuer;
        if (deltaLaengs == 0)
            return;
        LaengsmaxQmin += deltaLaengs;
        LaengsminQmin += deltaLaengs;
        LaengsmaxQmax += deltaLaengs;
        LaengsminQmax += deltaLaengs;

    }


    /// <summary>
    /// ToEven sends an exact midpoint to the even neighbour, so at zero decimals 2.5 becomes 2 and
    /// 3.5 becomes 4.
    /// </summary>
    const MidpointRounding def = MidpointRounding.ToEven;
    internal static double Runden(double masz, MidpointRounding modus = def)
        => Math.Round(masz, AppGlobals.Einstell.LaengenmaszGenakt.AnzNkommast, modus);
    /// <summary>
    /// Rounds quer first, then laengs, with the decimal count taken from the global settings;
    /// Offset is rounded only on request.
    /// </summary>
    public virtual void Runden(bool offsetRunden = false) {
        QuermaszeRunden();
        LaengsmaszeRunden(offsetRunden);

    }
    /// <summary>
    /// Packs the four laengs values into one vector in Laengsmasze order, rounds them together and
    /// unpacks them through SetzeLaengs. It relies on both methods using the same element order.
    /// </summary>
    public void LaengsmaszeRunden(bool offsetRunden = false) {
        var anzNkommast = AppGlobals.Einstell.LaengenmaszGenakt.AnzNkommast;
        var ls = Laengsmasze();
        var runded = SIMD.Gerundet(ls, anzNkommast);
        SetzeLaengs(runded);
        if (offsetRunden)
            Offset = Offset.Gerundet(anzNkommast);
    }
    public virtual void QuermaszeRunden() => QuermaszeRunden(AppGlobals.Einstell.LaengenmaszGenakt.AnzNkommast);
    /// <summary>
    /// Math.Round without a mode also rounds midpoints to even, matching Runden's default.
    /// </summary>
    public void QuermaszeRunden(byte anzNkommast) {
        Quermin = Math.Round(Quermin, anzNkommast);
        Quermax = Math.Round(Quermax, anzNkommast);
    }


    /// <summary>
    /// Total laengs extent across both bases. Lane-wise Min and Max first order each base's pair,
    /// so a reversed pair still counts correctly. Example: min values (2, 4) and max values (10, 8)
    /// give maxima (10, 8) and minima (2, 4), hence 10 - 2 = 8.
    /// </summary>
    public double DeltaLaengs()
    {
        var min = Vector128.Create(LaengsminQmin, LaengsminQmax);
        var max = Vector128.Create(LaengsmaxQmin, LaengsmaxQmax);
        var minima = Vector128.Min(min, max);
        var maxima = Vector128.Max(min, max);
        return Math.Max(maxima[0], maxima[1]) - Math.Min(minima[0], minima[1]);
    }

    /// <summary>
    /// Length of one base, signed: negative if that base's pair is stored reversed.
    /// </summary>
    public double DeltaLaengsAm(bool quermin)
        => quermin ? LaengsmaxQmin - LaengsminQmin : LaengsmaxQmax - LaengsminQmax;

    /// <summary>
    /// Gathers the Qmin base lengths of four trapezes into one 256-bit vector so callers can
    /// process them in a single SIMD step; the Qmax variant follows.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static Vector256<double> DeltaLaengsmaszenAnQmins(Trapez t0, Trapez t1, Trapez t2, Trapez t3)
        => Vector256.Create(t0.LaengsmaxQmin - t0.LaengsminQmin, t1.LaengsmaxQmin - t1.LaengsminQmin,
                            t2.LaengsmaxQmin - t2.LaengsminQmin, t3.LaengsmaxQmin - t3.LaengsminQmin);
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static Vector256<double> DeltaLaengsmaszenAnQmaxs(Trapez t0, Trapez t1, Trapez t2, Trapez t3)
        => Vector256.Create(t0.LaengsmaxQmax - t0.LaengsminQmax, t1.LaengsmaxQmax - t1.LaengsminQmax,
                            t2.LaengsmaxQmax - t2.LaengsminQmax, t3.LaengsmaxQmax - t3.LaengsminQmax);
    /// <summary>
    /// Signed laengs change along one leg from the Quermin side to the Quermax side, unlike
    /// DeltaLaengsAm, which measures a base.
    /// </summary>
    public double DeltaLaengs(bool max) => max ? LaengsmaxQmax - LaengsmaxQmin : LaengsminQmax - LaengsminQmin;
    public double DeltaQuer() => Quermax - Quermin;
    /// <summary>
    /// Midpoint of the quer range, for example 4 for Quermin 2 and Quermax 6.
    /// </summary>
    public double Quermitte() => (Quermax + Quermin) / 2;
    /// <summary>
    /// Absolute base length, so a reversed min/max pair still yields a positive value.
    /// </summary>
    public double Grundseitenlaenge(bool amQuermin)
    => amQuermin
        ? Math.Abs(LaengsmaxQmin - LaengsminQmin)
        : Math.Abs(LaengsmaxQmax - LaengsminQmax);

    /// <summary>
    /// Euclidean length of a leg between its two world corners; dezimal is passed through to
    /// AbstandZum, with 3 as the default.
    /// </summary>
    public double Schenkellaenge(bool amLaengsmin, byte dezimal = 3) {
        Punkt p, q;
        if (amLaengsmin) {
            p = LaengsMinQmax();
            q = LaengsMinQmin();
        } else {
            p = LaengsMaxQmax();
            q = LaengsMaxQmin();
        }
        return p.AbstandZum(q, dezimal);
    }
    /// <summary>
    /// Packs the signed spans of the Qmin base and the Qmax base into lanes 0 and 1.
    /// </summary>
    internal Vector128<double> Schenkellaengen()
    {
        var a = LaengsmaxQmin - LaengsminQmin;
        var b = LaengsmaxQmax - LaengsminQmax;
        return Vector128.Create(a, b);
    }

    #region Knotensortiererei
    /// <summary>
    /// Die Kante i verbindet den Knoten i-1 mit dem Knoten i (siehe <see cref="Knoten()"/>).
    /// </summary>
    public Linie[] Kanten() {
        // Wraps the span overload over a fresh array. Since that array already has Kantenanzahl
        // elements, the ref overload never needs to replace it.
        Linie[] toret = new Linie[Kantenanzahl];
        Span<Linie> kanten = toret.AsSpan( );
        Kanten(ref kanten);
        return toret;
    }

    /// <param name="_min4Speicherpool">Muss mind.<see cref="Kantenanzahl"/> lang sein, sonst wird sie auf Länge <see cref="Kantenanzahl"/>
    /// ausgedehnt.</param>
    public void Kanten(ref Span<Linie> _min4Speicherpool) {
        // Because the span is passed by ref, a too-short buffer is swapped for a new array and the
        // caller sees the replacement.
        if (_min4Speicherpool.Length < Kantenanzahl)
            _min4Speicherpool = new Linie[Kantenanzahl];
        Span<Punkt> _4Speicherpool = stackalloc Punkt[Knotenanzahl];
        Knoten(ref _4Speicherpool);

        // nachlauf trails laufzeiger by one and starts at the last node, so edge 0 closes the ring
        // from node 3 to node 0 and edge i joins node i-1 to node i.
        int nachlauf = _4Speicherpool.Length - 1;
        for (int laufzeiger = 0; laufzeiger < _4Speicherpool.Length; nachlauf = laufzeiger++)
            _min4Speicherpool[laufzeiger] = new Linie(_4Speicherpool[nachlauf], _4Speicherpool[laufzeiger], Id);

    }

    /// <summary>
    /// The corners go to the Rechteck constructor together with offset.
    /// </summary>
    public Rechteck Rahmen(int offset = 0) {
        Span<Punkt> knotenit = stackalloc Punkt[4];
        Knoten(ref knotenit);
        return new Rechteck(knotenit, offset);
    }
    /// <summary>
    /// Von MaxMin uhrzeigersinn
    /// </summary>
    public Punkt[] Knoten() {
        // Array-returning wrapper over the span overload of Knoten.
        Punkt[] toret = new Punkt[Knotenanzahl];
        Span<Punkt> _min4Speicherpool = toret.AsSpan( );
        Knoten(ref _min4Speicherpool);
        return toret;
    }
    internal Punkt[] KnotenLSKS() {
        Punkt[] toret = new Punkt[Knotenanzahl];
        Span<Punkt> _min4Speicherpool = toret.AsSpan( );
        KnotenLSKS(ref _min4Speicherpool);
        return toret;
    }
    /// <summary>
    /// Fills the corners in the same order the point constructor expects, so a trapezoid rebuilt
    /// from this array with IsVert true reproduces the local coordinates.
    /// </summary>
    internal void KnotenLSKS(ref Span<Punkt> _min4Speicherpool) {
        if (_min4Speicherpool.Length < Knotenanzahl)
            _min4Speicherpool = new Punkt[Knotenanzahl];
        _min4Speicherpool[0] = LaengsmaxQminLSKS();
        _min4Speicherpool[1] = LaengsminQminLSKS();
        _min4Speicherpool[2] = LaengsminQmaxLSKS();
        _min4Speicherpool[3] = LaengsmaxQmaxLSKS();
    }

    /// <summary>
    /// Array wrapper; zusatzOffset is passed on to the span overload of KnotenGKS.
    /// </summary>
    public Punkt[] KnotenGKS(in Punkt zusatzOffset = default) {
        Punkt[] reti = new Punkt[Knotenanzahl];
        Span<Punkt> _min4Speicherpool = reti.AsSpan( );
        KnotenGKS(ref _min4Speicherpool, zusatzOffset);
        return reti;

    }


    /// <summary>
    /// Von MaxMin uhrzeigersinn
    /// </summary>
    internal InlineSammlung4<Punkt3D> KnotenExtrudiertInEinheitsrichtung(in Vektor3D richtungEV, double hoehe, Raumsystem sys) {
        Span<Punkt> _4knoten = stackalloc Punkt[4];
        return KnotenExtrudiertInEinheitsrichtung(richtungEV, hoehe, ref _4knoten, sys);
    }
    /// <summary>
    /// Chooses the local nodes for Raumsystem.LSKS and the global nodes for any other system, then
    /// moves each of the four nodes hoehe along richtungEV. The node order is kept in the result.
    /// </summary>
    internal InlineSammlung4<Punkt3D> KnotenExtrudiertInEinheitsrichtung(in Vektor3D richtungEV, double hoehe, ref Span<Punkt> _4knoten, Raumsystem sys) {
        if (sys == Raumsystem.LSKS)
            Knoten(ref _4knoten);
        else
            KnotenGKS(ref _4knoten);
        return [
            _4knoten[0].NaechsterInEinheitsrichtung(richtungEV, hoehe), _4knoten[1].NaechsterInEinheitsrichtung(richtungEV, hoehe),
            _4knoten[2].NaechsterInEinheitsrichtung(richtungEV, hoehe), _4knoten[3].NaechsterInEinheitsrichtung(richtungEV, hoehe)];
    }

    #endregion Knotensortiererei
    #region Zeisungen

    /// <param name="_2Speicherpool">Ist <c>Length</c> <c>&lt; 2</c>, wird ein neues Array der Länge 2 verwendet und
    /// retourniert.</param>
    internal Span<double> Quers(Span<double> _2Speicherpool = default) {
        // Returns the span that was actually written, which is a new array when the passed buffer
        // held fewer than two elements.
        if (_2Speicherpool.Length < 2)
            _2Speicherpool = new double[2];
        _2Speicherpool[0] = Quermin;
        _2Speicherpool[1] = Quermax;
        return _2Speicherpool;
    }
    internal Grenzwerte<double> QuermaszeBeim(double laengsmasz, double defaultreteurn) {
        // Determines which leg's laengs range contains laengsmasz, within the absolute tolerance,
        // and checks the max leg first.
        bool amLaengsmax = Zahlen_.IsZwischenT(laengsmasz, LaengsmaxQmin, LaengsmaxQmax, AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz);
        // The value lies on neither leg's range. It then covers the full quer depth if it is
        // inside the inner laengs range, otherwise the result degenerates to (defaultreteurn,
        // defaultreteurn).
        if (!amLaengsmax && !Zahlen_.IsZwischenT(laengsmasz, LaengsminQmin, LaengsminQmax, AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz))
            return LaengsbereichInnen().Miteinschliesst(laengsmasz) ? new(Quermin, Quermax) : new(defaultreteurn, defaultreteurn);

        (double laengsen, double laengse) paarFuerMatch, anderesPaar;
        if (amLaengsmax) {
            paarFuerMatch = (LaengsmaxQmin, LaengsmaxQmax);
            anderesPaar = (LaengsminQmin, LaengsminQmax);
        } else {
            paarFuerMatch = (LaengsminQmin, LaengsminQmax);
            anderesPaar = (LaengsmaxQmin, LaengsmaxQmax);
        }


        // The matched leg is constant in laengs, so every quer position reaches laengsmasz and the
        // full quer range is returned.
        if (paarFuerMatch.laengsen == paarFuerMatch.laengse) return new(Quermin, Quermax);

        // If laengsmasz is also inside the other leg's range, both legs cross it, and the quer
        // interval lies between their two crossing points.
        if (Zahlen_.IstZwischen(laengsmasz, anderesPaar.laengsen, anderesPaar.laengse, AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz, false))
            return Grenzwerte<double>.New_Checked(SchenkelGleichung(true).Abszisse(laengsmasz), SchenkelGleichung(false).Abszisse(laengsmasz));

        // Only the matched leg crosses laengsmasz, so the side is chosen by the leg's direction.
        // Example: quer 0..10 with LaengsmaxQmin 30 and LaengsmaxQmax 20 gives a crossing at quer
        // 5 for laengsmasz 25; the max leg falls, so the result is (Quermin, 5).
        double quers = SchenkelGleichung(amLaengsmax).Abszisse(laengsmasz);
        if (amLaengsmax && paarFuerMatch.laengsen > paarFuerMatch.laengse || !amLaengsmax && paarFuerMatch.laengsen < paarFuerMatch.laengse)
            return new(Quermin, quers);
        else
            return new(quers, Quermax);
    }
    /// <summary>
    /// Moves one quer bound and, unless told not to, slides the laengs values of that side along
    /// the legs. Example: quer 0..10 and a max leg from 20 to 30; setting Quermin to -2
    /// extrapolates LaengsmaxQmin to 18, rounded to the global decimals.
    /// </summary>
    public virtual void QuerNeusetzen(double neuesQuermasz, bool querIsMin = true, bool andereWerteAnpassen = true) {
        if (querIsMin) {
            // No adjustment is possible when andereWerteAnpassen is false, when the width is zero
            // (the leg equations have no slope), or when both legs are constant. In those cases
            // only the bound is replaced.
            if (!andereWerteAnpassen || Quermin == Quermax || ((LaengsmaxQmin == LaengsmaxQmax) && (LaengsminQmin == LaengsminQmax))) {
                Quermin = neuesQuermasz;
                return;
            }
            if (Quermin != Quermax) {
                // A constant leg keeps its value, and only sloped legs are re-evaluated at the new
                // quer.
                if (LaengsminQmin != LaengsminQmax)
                    LaengsminQmin = Math.Round(SchenkelGleichung(false).Ordinate(neuesQuermasz), AppGlobals.Einstell.LaengenmaszGenakt.AnzNkommast);
                if (LaengsmaxQmin != LaengsmaxQmax)
                    LaengsmaxQmin = Math.Round(SchenkelGleichung(true).Ordinate(neuesQuermasz), AppGlobals.Einstell.LaengenmaszGenakt.AnzNkommast);
            }
            // Quermin is assigned only after the leg equations are evaluated, because
            // SchenkelGleichung reads the old Quermin; setting it first would build the line from
            // the new point.
            Quermin = neuesQuermasz;

        } else {
            // Mirror of the Quermin branch for the Quermax side, with the same degenerate-case
            // shortcut.
            if (!andereWerteAnpassen || Quermin == Quermax || ((LaengsmaxQmin == LaengsmaxQmax) && (LaengsminQmin == LaengsminQmax))) {
                Quermax = neuesQuermasz;
                return;
            }
            if (Quermin != Quermax) {
                if (LaengsminQmin != LaengsminQmax)
                    LaengsminQmax = Math.Round(SchenkelGleichung(false).Ordinate(neuesQuermasz), AppGlobals.Einstell.LaengenmaszGenakt.AnzNkommast);
                if (LaengsmaxQmin != LaengsmaxQmax)
                    LaengsmaxQmax = Math.Round(SchenkelGleichung(true).Ordinate(neuesQuermasz), AppGlobals.Einstell.LaengenmaszGenakt.AnzNkommast);
            }
            // As with Quermin, assigned last so the leg equations above used the old bounds.
            Quermax = neuesQuermasz;
        }
    }


    /// <summary>
    /// Liefert den Längswert des max- bzw. min-Schenkels beim gegebenen Quermasz.
    /// </summary>
    public virtual double Laengs(double quer, bool max) {
        // Falls back to the stored Qmin value when the width is zero or the leg is constant, where
        // the equation would either be undefined or return that same value anyway.
        if (max)
            if (Quermin != Quermax && LaengsmaxQmin != LaengsmaxQmax)
                return Math.Round(SchenkelGleichung(true).Ordinate(quer), AppGlobals.Einstell.LaengenmaszGenakt.AnzNkommast);
            else
                return LaengsmaxQmin;
        if (Quermin != Quermax && LaengsminQmin != LaengsminQmax)
            return Math.Round(SchenkelGleichung(false).Ordinate(quer), AppGlobals.Einstell.LaengenmaszGenakt.AnzNkommast);
        else
            return LaengsminQmin;
    }
    /// <summary>
    /// Same as Laengs(quer, true) but with a caller-supplied equation, so loops evaluating many
    /// quer positions avoid rebuilding the line each time.
    /// </summary>
    public virtual double Laengsmax(double quer, in Geradengleichung gleichungLaengsmax) {
        return Quermin != Quermax && LaengsmaxQmin != LaengsmaxQmax
            ? Math.Round(gleichungLaengsmax.Ordinate(quer), AppGlobals.Einstell.LaengenmaszGenakt.AnzNkommast)
            : LaengsmaxQmin;
    }
    public virtual double Laengsmin(double quer, in Geradengleichung gleichungLaengsmin) {
        return Quermin != Quermax && LaengsminQmin != LaengsminQmax
            ? Math.Round(gleichungLaengsmin.Ordinate(quer), AppGlobals.Einstell.LaengenmaszGenakt.AnzNkommast)
            : LaengsminQmin;
    }
    /// <summary>
    /// Vector order is max, min at Qmin, then min, max at Qmax; SetzeLaengs reads the vector back
    /// in exactly this order.
    /// </summary>
    internal Vector256<double> Laengsmasze() => Vector256.Create(LaengsmaxQmin, LaengsminQmin, LaengsminQmax, LaengsmaxQmax);
    internal void SetzeLaengs(in Vector256<double> masze) => (LaengsmaxQmin, LaengsminQmin, LaengsminQmax, LaengsmaxQmax) = SIMD.Tuple(masze);
    /// <summary>
    /// Writes the four laengs values in Laengsmasze order into container and advances ziel after
    /// each write, so consecutive calls pack several trapezes back to back.
    /// </summary>
    internal void SetzeLaengs(ref Span<double> container, ref Index ziel) {
        container[ziel++] = LaengsmaxQmin;
        container[ziel++] = LaengsminQmin;
        container[ziel++] = LaengsminQmax;
        container[ziel++] = LaengsmaxQmax;
    }

    /// <summary>
    /// Die Länge des Arrays ist 4.
    /// </summary>
    internal double[] Laengs(bool sortieren = false) {
        double[] toret;
        // The unsorted order is (min, max) at Qmin and then (min, max) at Qmax, which differs from
        // the Laengsmasze order.
        if (!sortieren) toret = [LaengsminQmin, LaengsmaxQmin, LaengsminQmax, LaengsmaxQmax];
        else {
            // The sorted path orders the two minima into slots 0..1 and the two maxima into slots
            // 2..3. A full sort follows only if the larger minimum exceeds the smaller maximum.
            // Example: mins 5 and 3, maxes 9 and 4 give [3, 5, 4, 9], and because 5 > 4 this
            // becomes [3, 4, 5, 9].
            toret = LaengsminQmin < LaengsminQmax ? 
                [LaengsminQmin, LaengsminQmax, LaengsmaxQmin, LaengsmaxQmax]:
                [LaengsminQmax, LaengsminQmin, LaengsmaxQmin, LaengsmaxQmax];
            if (LaengsmaxQmin > LaengsmaxQmax) {
                toret[2] = LaengsmaxQmax;
                toret[3] = LaengsmaxQmin;
            }
            if (toret[1] > toret[2]) Array.Sort(toret);
        }
        return toret;
    }

    /// <summary>
    /// Passes the two fields of the chosen leg by reference to Laengskoord.
    /// </summary>
    internal Laengskoord SchenkellaengsRef(bool laengsmax)
    => laengsmax ? new Laengskoord(ref LaengsmaxQmin, ref LaengsmaxQmax) : new Laengskoord(ref LaengsminQmin, ref LaengsminQmax);
    /// <summary>
    /// Immer in der definierten Reihenfolge.
    /// </summary>
    internal (double laengsen, double laengse) LaengsSchenkelpaar(bool laengsmax)
        => laengsmax ? (LaengsmaxQmin, LaengsmaxQmax) : (LaengsminQmin, LaengsminQmax);
    /// <summary>
    /// Immer in der definierten Reihenfolge.
    /// </summary>
    internal static (double laengsen, double laengse) LaengsminPaar(Trapez t) => (t.LaengsminQmin, t.LaengsminQmax);
    /// <summary>
    /// Immer in der definierten Reihenfolge.
    /// </summary>
    internal static (double laengsen, double laengse) LaengsmaxPaar(Trapez t) => (t.LaengsmaxQmin, t.LaengsmaxQmax);
    /// <param name="querIsMax">true, wenn der <paramref name="quer"/> gemäß [<see cref="Quermin"/>|<see cref="Quermax"/>]</param>
    /// <param name="gewuenschterLaengsBereich">Kann allerdings nur weiter beschnitten werden.</param>
    internal (double langsen, double laengse) LaengsmasseAnhandVon(double quer, Range gewuenschterLaengsBereich, bool querIsMax) {
        if (querIsMax) {
            return quer == Quermax
                ? (Math.Max(LaengsminQmax, gewuenschterLaengsBereich.Von), Math.Min(LaengsmaxQmax, gewuenschterLaengsBereich.Bis))
                    : (Math.Max(Laengs(quer, false), gewuenschterLaengsBereich.Von), Math.Min(Laengs(quer, true), gewuenschterLaengsBereich.Bis));
        } else {
            return quer == Quermin
                ? (Math.Max(LaengsminQmin, gewuenschterLaengsBereich.Von), Math.Min(LaengsmaxQmin, gewuenschterLaengsBereich.Bis))
                    : (Math.Max(Laengs(quer, false), gewuenschterLaengsBereich.Von), Math.Min(Laengs(quer, true), gewuenschterLaengsBereich.Bis));
        }
    }
    /// <summary>
    /// Wendet je nach <paramref name="innere"/> die <see cref="LaengsbereichInnen"/> oder <see cref="LaengsbereichAussen"/>-Methode an.
    /// </summary>
    internal Range Laengsbereich(bool innere)
        => innere ? LaengsbereichInnen() : LaengsbereichAussen();
    /// <summary>
    /// Von max(Laengsmin) bis min(Laengsmax).
    /// </summary>
    internal Range LaengsbereichInnen() {
        // The inner range is the laengs band covered at both bases. If it is empty the bounds are
        // swapped so the Range stays ascending. Example: mins 5 and 7, maxes 6 and 9 give von 7
        // and bis 6, and the result is Range(6, 7).
        var von=Math.Max(LaengsminQmin, LaengsminQmax);
        var bis=Math.Min(LaengsmaxQmin, LaengsmaxQmax);
        return bis > von ? new(von, bis, AppGlobals.Einstell.LaengenmaszGenakt.AnzNkommast) : new(bis, von, AppGlobals.Einstell.LaengenmaszGenakt.AnzNkommast);
    }
    /// <summary>
    /// Von min(Laengsmin) bis max(Laengsmax).
    /// </summary>
    internal Range LaengsbereichAussen() => new(Math.Min(LaengsminQmin, LaengsminQmax), Math.Max(LaengsmaxQmin, LaengsmaxQmax), AppGlobals.Einstell.LaengenmaszGenakt.AnzNkommast);
    /// <summary>
    /// Same bounds as LaengsbereichAussen but without the rounding digits argument.
    /// </summary>
    internal Range LaengsbereichAussen_Nichtgerundet() => new(Math.Min(LaengsminQmin, LaengsminQmax), Math.Max(LaengsmaxQmin, LaengsmaxQmax));

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal Range LaengsbereichQmin() => new(LaengsminQmin, LaengsmaxQmin);
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal Range LaengsbereichQmax() => new(LaengsminQmax, LaengsmaxQmax);
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal Grenzwerte<double> LaengsgrenzenQmin() => new(LaengsminQmin, LaengsmaxQmin);

    /// <summary>
    /// Intersection of the two base ranges; when they do not overlap, the value passed in is handed
    /// to Range.Schnittmenge.
    /// </summary>
    internal Range GemeinsamerLaengsbereich(double defaultreturnWennNichtBesteht = double.NaN)
        => Range.Schnittmenge(LaengsbereichQmin(), LaengsbereichQmax(), defaultreturnWennNichtBesteht);
    /// <summary>
    /// Compares the outer ranges. With returnTrueIfEqual it uses SchnittmengeBestehtMit, otherwise
    /// UeberlappungBestehtMit.
    /// </summary>
    internal static bool GemeinsamerLaengsbereichBesteht(Trapez t1, Trapez t2, bool returnTrueIfEqual = false) {
        var b1 = t1.LaengsbereichAussen();
        var b2 = t2.LaengsbereichAussen();
        return returnTrueIfEqual ? b1.SchnittmengeBestehtMit(b2) : b1.UeberlappungBestehtMit(b2);
    }

    internal Range GemeinsameLaengsregionMit(Trapez t2, Bool nurGemeinsamenZuBeidenGrundkanten = Bool.No, in Range defaultWennNichtBesteht = default) {
        // Up to eight candidate values: this trapezoid's four laengs values inside t2's outer
        // range plus t2's four inside this one's, gathered by CopyValuesInRange. The stack pool
        // has room for all eight.
        Span<double> maszestarkeLaengsPool = stackalloc double[8];
        Index z = 0;
        
        ReadOnlySpan<double> schnittSpce =
        [
            LaengsminQmin, LaengsmaxQmin, LaengsminQmax, LaengsmaxQmax,
            t2.LaengsminQmin, t2.LaengsmaxQmin, t2.LaengsminQmax, t2.LaengsmaxQmax
        ];

        CopyValuesInRange(maszestarkeLaengsPool, ref z, t2.LaengsbereichAussen(), schnittSpce[..4]);
        CopyValuesInRange(maszestarkeLaengsPool, ref z, LaengsbereichAussen(), schnittSpce[4..]);

        // No value of either trapezoid falls into the other's range, so no common laengs region
        // exists.
        if (z == 0) return defaultWennNichtBesteht;
        Span<double> maszestarkeLaengs = z == maszestarkeLaengsPool.Length ? maszestarkeLaengsPool : maszestarkeLaengsPool[..CollectionExts.Count_minTOmax(0, (int)z - 1)];
        maszestarkeLaengs.Sort();
        // In the default mode, or with fewer than three candidates, the whole span from the
        // smallest to the largest collected value is returned.
        if (!Logikstatus_.IsTrue(nurGemeinsamenZuBeidenGrundkanten) || maszestarkeLaengs.Length < 3)
            return new(maszestarkeLaengs[0], maszestarkeLaengs.Last( ), AppGlobals.Einstell.LaengenmaszGenakt.AnzNkommast);
        // In the restricted mode an even count yields the pair returned by Mitte.
        if (Zahlen_.IsGerade(maszestarkeLaengs.Length)) {
            var gerade = maszestarkeLaengs.Mitte( );
            return new(gerade[0], gerade[1], AppGlobals.Einstell.LaengenmaszGenakt.AnzNkommast);
        } else {
            // An odd count takes the element after the middle as the upper bound only if both
            // trapezoids' inner ranges contain it; otherwise the region ends at the middle
            // element.
            var mitt = maszestarkeLaengs.Length / 2;
            var mitt_ = mitt + 1;
            var typInnGrenze = LaengsbereichInnen();
            if (typInnGrenze.Miteinschliesst(maszestarkeLaengs[mitt_])) {
                typInnGrenze = t2.LaengsbereichInnen();
                if (typInnGrenze.Miteinschliesst(maszestarkeLaengs[mitt_]))
                    return new(maszestarkeLaengs[mitt], maszestarkeLaengs[mitt_], AppGlobals.Einstell.LaengenmaszGenakt.AnzNkommast);
            }
            return new(maszestarkeLaengs[mitt - 1], maszestarkeLaengs[mitt], AppGlobals.Einstell.LaengenmaszGenakt.AnzNkommast);
        }
    }
    internal bool ParalelKantenKontaktLaps(Trapez sg2) {
        // Two zero-width trapezoids at different quer positions can never share an edge, so they
        // are rejected before the range tests.
        if (Quermin == Quermax && sg2.Quermin == sg2.Quermax && Quermin != sg2.Quermin) return false;
        return !GemeinsamerQuerbereichMit(sg2).IsUngueltig() && !GemeinsameLaengsregionMit(sg2, Bool.No).IsUngueltig();
    }
    /// <summary>
    /// Touching ranges such as [0, 5] and [5, 8] count as not overlapping, because of the &gt;= and
    /// &lt;= tests, and return (defaultreturn, defaultreturn).
    /// </summary>
    internal Range GemeinsamerQuerbereichMit(Trapez t1, double defaultreturn = 0)
        => Quermin >= t1.Quermax || Quermax <= t1.Quermin
        ? new(defaultreturn, defaultreturn)
        : new(Math.Max(Quermin, t1.Quermin), Math.Min(Quermax, t1.Quermax), AppGlobals.Einstell.LaengenmaszGenakt.AnzNkommast);
    /// <param name="bereich">Gemeinsamer Bereich oder die Innenvereinigung beider Querbereiche.</param>
    internal Grenzzusammenhang QuerbereichszusammenhangMit(Trapez t1, out Range bereich) {
        const Grenzzusammenhang collakt = Grenzzusammenhang.Ueberlappung;
        // NaN is used as the no-overlap marker, so a real overlap can never be mistaken for it.
        bereich = GemeinsamerQuerbereichMit(t1, double.NaN);
        if (double.IsNaN(bereich.Von)) {
            // Without overlap, the inner union of both quer ranges decides the relation: a zero
            // magnitude gives Verlaengerung, anything else gives Adjazenz.
            bereich = Range.Innenvereinigungsmenge(QuerBereich(), t1.QuerBereich());
            return bereich.Betrag() == 0 ? Grenzzusammenhang.Verlaengerung : Grenzzusammenhang.Adjazenz;
        }
        return collakt;
    }

    internal (bool istGemeinsam, Linie gegenSchenkel) GemeinsamerGegenSchenkelLSKSAm(bool laengsmax, Trapez teilnehmer) {
        // Pairs this trapezoid's chosen leg with the partner's opposite leg, both in local layout,
        // and lets Linie.UebergreifenderTeilMit report whether and where they share a stretch.
        Linie s1 = SchenkelLSKS(laengsmax), s2 = teilnehmer.SchenkelLSKS(!laengsmax);
        return s1.UebergreifenderTeilMit(s2);
    }
    #endregion Zeisungen

    /// <summary>
    /// True when LaengsmaxQmin and LaengsminQmin both lie below LaengsminQmax. Example: Qmin base
    /// 0..4 and Qmax base 6..9.
    /// </summary>
    internal bool FormIsAussergewoehnlich() => LaengsmaxQmin < LaengsminQmax && LaengsminQmin < LaengsminQmax;
    internal Bool3states MaxSchenkelIsVorneJeVon(Trapez t2) {
        // Compares this trapezoid's highest laengs max with t2's lowest. True means t2's whole max
        // leg lies above, Contra means it reaches below, and Undef means the two values are
        // exactly equal.
        var deltaAnQmax1 = Math.Max(LaengsmaxQmin, LaengsmaxQmax);
        var deltaAnQmax2 = Math.Min(t2.LaengsmaxQmin, t2.LaengsmaxQmax);
        if (deltaAnQmax2 > deltaAnQmax1) return Bool3states.True;
        return deltaAnQmax2 < deltaAnQmax1 ? Bool3states.Contra : Bool3states.Undef;
    }

    #region Physik im darstellbaren Raume
    /// <summary>
    /// Standard trapezoid area as the mean base length times quer depth. Example: bases 4 and 6
    /// with depth 10 give 50. Reversed base pairs make the result negative.
    /// </summary>
    internal double Flaeche() => (DeltaLaengsAm(false) + DeltaLaengsAm(true)) / 2 * DeltaQuer();
    internal Grenzwerte<double> Quergrenzen()
        => new Grenzwerte<double>(Quermin, Quermax);
    #endregion Physik im darstellbaren Raume
    /// <summary>
    /// Overloads: the first rounds to the global decimals, the second passes offset as the third
    /// Range argument, and the third passes no extra argument.
    /// </summary>
    public Range QuerBereich() => new(Quermin, Quermax, AppGlobals.Einstell.LaengenmaszGenakt.AnzNkommast);
    public Range QuerBereich(double offset) => new(Quermin, Quermax, offset);
    internal Range QuerBereich_Nichtgerundet() => new(Quermin, Quermax);
    /// <summary>
    /// Takes the larger Quermin and the smaller Quermax without checking that an overlap exists.
    /// </summary>
    internal Range QuerBereichMit(Trapez t) => new(Math.Max(Quermin, t.Quermin), Math.Min(Quermax, t.Quermax), AppGlobals.Einstell.LaengenmaszGenakt.AnzNkommast);

    #region kleine Tools
    /// <summary>
    /// Sets the min value at one base. When adjusting is allowed and the new value exceeds that
    /// base's max, the two swap roles. Example: max 10 and a new min of 12 yield min 10 and max 12.
    /// </summary>
    internal void ResetLaengsMinAm(bool querMin, double laengsNeu, bool andereWerteAnpassen = true) {
        if (querMin) {
            LaengsminQmin = laengsNeu;
            if (andereWerteAnpassen && LaengsminQmin > LaengsmaxQmin) {
                LaengsminQmin = LaengsmaxQmin;
                LaengsmaxQmin = laengsNeu;
            }
        } else {
            LaengsminQmax = laengsNeu;
            if (andereWerteAnpassen && LaengsminQmax > LaengsmaxQmax) {
                LaengsminQmax = LaengsmaxQmax;
                LaengsmaxQmax = laengsNeu;
            }
        }
    }
    /// <summary>
    /// Mirror of ResetLaengsMinAm: a new max below the base's min swaps the two roles.
    /// </summary>
    internal void ResetLaengsMaxAm(bool querMin, double laengsNeu, bool andereWerteAnpassen = true) {
        if (querMin) {
            LaengsmaxQmin = laengsNeu;
            if (andereWerteAnpassen && LaengsmaxQmin < LaengsminQmin) {
                LaengsmaxQmin = LaengsminQmin;
                LaengsminQmin = laengsNeu;
            }
        } else {
            LaengsmaxQmax = laengsNeu;
            if (andereWerteAnpassen && LaengsmaxQmax < LaengsminQmax) {
                LaengsmaxQmax = LaengsminQmax;
                LaengsminQmax = laengsNeu;
            }
        }
    }
    /// <summary>
    /// Exchanges the Qmin and Qmax values within each leg, mirroring the laengs shape along quer
    /// while the quer bounds stay as they are.
    /// </summary>
    internal void GrundseitenLaengsTauschen() {
        var x = LaengsminQmin;
        var y = LaengsminQmax;
        LaengsminQmax = x;
        LaengsminQmin = y;

        y = LaengsmaxQmin;
        x = LaengsmaxQmax;
        LaengsmaxQmax = y;
        LaengsmaxQmin = x;
    }
    /// <summary>
    /// Sortiert <see cref="Quermin"/>/<see cref="Quermax"/> und die Längswerte je Grundseite in die definierte Reihenfolge.
    /// </summary>
    public virtual void Reset(bool laengsMitnehmenBeimQuerSwap = true) {
        double q;
        // Reversed quer bounds are swapped. If laengsMitnehmenBeimQuerSwap is set, each leg's two
        // values swap too, so each base stays attached to its quer position.
        if (Quermin > Quermax) {
            q = Quermin;
            var b = Quermax;
            Quermax = q;
            Quermin = b;
            if (laengsMitnehmenBeimQuerSwap) {
                q = LaengsminQmin;
                b = LaengsminQmax;
                LaengsminQmax = q;
                LaengsminQmin = b;
                b = LaengsmaxQmin;
                q = LaengsmaxQmax;
                LaengsmaxQmax = b;
                LaengsmaxQmin = q;
            }
        }
        // Afterwards each base is put in min ≤ max order; together these steps restore the
        // ordering the rest of the class assumes.
        if (LaengsminQmin > LaengsmaxQmin) {
            q = LaengsminQmin;
            var b = LaengsmaxQmin;
            LaengsmaxQmin = q;
            LaengsminQmin = b;
        }
        if (LaengsminQmax > LaengsmaxQmax) {
            q = LaengsminQmax;
            var b = LaengsmaxQmax;
            LaengsmaxQmax = q;
            LaengsminQmax = b;
        }
    }

    /// <summary>
    /// Lets Winkel.RadialzeigerichtungUmgekehrt derive the inclination that matches a switched
    /// origin side.
    /// </summary>
    internal double InklinationBeimUrsprungsseiteWechseln() => Winkel.RadialzeigerichtungUmgekehrt(QuerrichtungsInklination);
    [Deprecated_("")]
    internal void LaengsUrsprungsseiteWechseln_Alt(double deltaLaengs) {
        LaengsminQmin = deltaLaengs - LaengsminQmin;
        LaengsmaxQmin = deltaLaengs - LaengsmaxQmin;
        LaengsminQmax = deltaLaengs - LaengsminQmax;
        LaengsmaxQmax = deltaLaengs - LaengsmaxQmax;
        Reset();
    }
    /// <summary>
    /// Mirrors laengs about deltaLaengs and swaps roles in the same step: new min = deltaLaengs -
    /// old max, new max = deltaLaengs - old min. Example: deltaLaengs 100 with base 20..30 becomes
    /// 70..80. The temporary holds the old min because it is overwritten first.
    /// </summary>
    public virtual void LaengsUrsprungsseiteWechseln(double deltaLaengs) {
        var _ = LaengsminQmin;
        LaengsminQmin = deltaLaengs - LaengsmaxQmin;
        LaengsmaxQmin = deltaLaengs - _;
        _ = LaengsminQmax;
        LaengsminQmax = deltaLaengs - LaengsmaxQmax;
        LaengsmaxQmax = deltaLaengs - _;
    }
    /// <summary>
    /// Mirrors the quer range about deltaQuer. Example: 2..5 with deltaQuer 10 becomes 5..8. Only
    /// the quer bounds change, and the laengs values stay where they are stored.
    /// </summary>
    internal void QuerUrsprungsseiteWechseln(double deltaQuer) {
        var quermaxAlt = Quermax;
        Quermax = deltaQuer - Quermin;
        Quermin = deltaQuer - quermaxAlt;
    }

    /// <summary>
    /// Without adjusting, the chosen bound is just shifted. With adjusting, the shift goes through
    /// QuerNeusetzen so the legs' laengs values follow the new bound.
    /// </summary>
    public void QuerVerschiebenUm(double masz, bool querIsMin, bool andereWerteAnpassen = true)
    {
        if (querIsMin) {
            if (!andereWerteAnpassen) Quermin += masz;
            else QuerNeusetzen(Quermin + masz, querIsMin, true);
        } else {
            if (!andereWerteAnpassen) Quermax += masz;
            else QuerNeusetzen(Quermax + masz, querIsMin, true);
        }
    }
    internal void ParaKanteKontaktMitZweitemEntf(Trapez trapez2, double abstand, bool kontaktSicherExistiert = false) {
        // Unless contact is assured, it returns without moving anything when the two trapezes do
        // not touch at a parallel edge.
        if(!kontaktSicherExistiert&&!BeruhrtZweitesAnParaKante(trapez2, out Bool3states sg2MaxBeruhrt)) return;
        // When this trapezoid is a line it stays fixed and trapez2 is pushed away by abstand. If
        // trapez2 is a line too, both of its bounds move; moving Quermax first when shifting up
        // and Quermin first when shifting down keeps Quermin from passing Quermax in between.
        if (Quermin == Quermax) {
            if (Quermin <= trapez2.Quermin) {
                if (trapez2.Quermin == trapez2.Quermax)
                    trapez2.QuerVerschiebenUm(abstand, false);
                trapez2.QuerVerschiebenUm(abstand, true);
            } else {
                if (trapez2.Quermin == trapez2.Quermax)
                    trapez2.QuerVerschiebenUm(-abstand, true);
                trapez2.QuerVerschiebenUm(-abstand, false);
            }
        } else if (trapez2.Quermin == trapez2.Quermax) {
            if (trapez2.Quermin <= Quermin) {
                if (Quermin == Quermax)
                    QuerVerschiebenUm(abstand, false);
                QuerVerschiebenUm(abstand, true);

            } else {
                if (Quermin == Quermax)
                    QuerVerschiebenUm(-abstand, true);
                QuerVerschiebenUm(-abstand, false);
            }
        } else if (Quermin < trapez2.Quermin)
            trapez2.QuerVerschiebenUm(abstand, true);
        else
            QuerVerschiebenUm(abstand, true);
    }

    internal bool BeruhrtZweitesAnParaKante(Trapez trapez2, out Bool3states sg2MaxBeruhrt) {
        // Contact requires exact equality of the quer bounds. The laengs test then checks whether
        // either value of this trapezoid's base at that quer lies within trapez2's opposite base,
        // within tolerance. sg2MaxBeruhrt reports which of trapez2's sides was involved.
        if (Quermin == trapez2.Quermax) {
            sg2MaxBeruhrt = Bool3states.True;
            return Zahlen_.IsZwischenT(LaengsminQmin, trapez2.LaengsminQmax, trapez2.LaengsmaxQmax, AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz)
                || Zahlen_.IsZwischenT(LaengsmaxQmin, trapez2.LaengsminQmax, trapez2.LaengsmaxQmax, AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz);
        }
        if (Quermax == trapez2.Quermin) {
            sg2MaxBeruhrt = Bool3states.Contra;
            return Zahlen_.IsZwischenT(LaengsminQmax, trapez2.LaengsminQmin, trapez2.LaengsmaxQmin, AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz)
                || Zahlen_.IsZwischenT(LaengsmaxQmax, trapez2.LaengsminQmin, trapez2.LaengsmaxQmin, AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz);
        }
        sg2MaxBeruhrt = Bool3states.Undef;
        return false;
    }
    /// <summary>
    /// Stops at the first trapezoid that passes ParalelKantenKontaktLaps.
    /// </summary>
    internal bool ParalelKantenKontaktLapsEinesVon(Span<Trapez> trapeze) {
        for (int i = 0; i < trapeze.Length; i++)
            if (ParalelKantenKontaktLaps(trapeze[i])) return true;
        return false;
    }
    internal bool ParalelKantenKontaktLapsEinesVon(List<Trapez> trapeze)
        => ParalelKantenKontaktLapsEinesVon(trapeze.AsSpan());
    #endregion

    /// <summary>
    /// Ermittelt, ob mindestens 2 Knoten dieses Trapezes an den Kanten von <paramref name="trapez2"/> liegen.
    /// </summary>
    public unsafe bool HatMindestens2KnotenAm(Trapez trapez2) {
        // Tests this trapezoid's nodes against trapez2's edges. Matches collect in a two-slot
        // buffer preset to Punkt.DefaultUngueltig, so unfilled slots hold that value during the
        // Contains check. Contains stops a node lying on two edges at a shared corner from being
        // counted twice, and the method returns as soon as two distinct nodes are found.
        Span<Linie> trapezfng2_seiten = stackalloc Linie[4];
        trapez2.Kanten(ref trapezfng2_seiten);
        Span<Punkt> trapezfngknot1 = stackalloc Punkt[4];
        Knoten(ref trapezfngknot1);
        Punkt* gemeinsam = stackalloc Punkt[2];
        *gemeinsam = Punkt.DefaultUngueltig;
        *(gemeinsam + 1) = Punkt.DefaultUngueltig;
        var gemeinsamSpce = new Span<Punkt>(gemeinsam, 2);
        var isgeml = 0;
        for (int i = 0; i < trapezfngknot1.Length; i++)
            for (int j = 0; j < trapezfng2_seiten.Length; j++) {
                if (trapezfngknot1[i].IsAn(trapezfng2_seiten[j]) && !gemeinsamSpce.Contains(trapezfngknot1[i]))
                    gemeinsamSpce[isgeml++] = trapezfngknot1[i];
                if (isgeml == 2) return true;
            }

        return false;
    }
    /// <summary>
    /// Compares t1's max leg with t2's min leg, or t1's min leg with t2's max leg, in any value
    /// order within toleranz. Either match counts.
    /// </summary>
    internal static bool GegenLaengsSchenkelpaarLiegenAnGleicherEbene(Trapez t1, Trapez t2, double toleranz)
        => Itemsgruppen.EqualsAnyOrderOf(t1.LaengsSchenkelpaar(true), t2.LaengsSchenkelpaar(false), toleranz)
                    || Itemsgruppen.EqualsAnyOrderOf(t1.LaengsSchenkelpaar(false), t2.LaengsSchenkelpaar(true), toleranz);

    /// <summary>
    /// Reused static two-slot array, so VereinigenLTKS allocates nothing; between calls its slots
    /// keep references to the last merged pair.
    /// </summary>
    private static readonly Trapez[] Vereinigen_2Buffer = new Trapez[Trapez.Schenkelanzahl];
    /// <summary>
    /// Replaces this trapezoid with the envelope of itself and the other. Quer bounds come from
    /// Trapeze_.Quermaszegrenzen, and per base the extreme laengs values come from
    /// Trapeze_.Laengsgrenzen_ over both trapezes.
    /// </summary>
    public virtual void VereinigenLTKS(Trapez dasZuAkquirierende) {
        Vereinigen_2Buffer[0] = this;
        Vereinigen_2Buffer[1] = dasZuAkquirierende;
        Span<Trapez> spceq = Vereinigen_2Buffer.AsSpan( );
        var quergrenzen = Trapeze_.Quermaszegrenzen(spceq);
        var (laengsgrenzenQmin, laengsgrenzenQmax) = Trapeze_.Laengsgrenzen_(spceq);
        Quermin = quergrenzen.Min;
        Quermax = quergrenzen.Max;
        LaengsmaxQmin = laengsgrenzenQmin.Max;
        LaengsmaxQmax = laengsgrenzenQmax.Max;
        LaengsminQmin = laengsgrenzenQmin.Min;
        LaengsminQmax = laengsgrenzenQmax.Min;
}


    internal virtual void SchneidenDurch(Trapez schneider, out Trapez ausgeschnitten, out List<Trapez> rest)
    {
        rest = [];
        ausgeschnitten = new();
        // Lies fully inside the cutter's quer range, so the whole trapezoid is the cut-out and
        // nothing remains.
        if (Quermin >= schneider.Quermin && Quermax <= schneider.Quermax) {
            ausgeschnitten = this;
        } else if (Zahlen_.IsZwischenT(schneider.Quermin, Quermin, Quermax, AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz)
        || Zahlen_.IsZwischenT(schneider.Quermax, Quermin, Quermax, AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz)) {
            // Touching only at a quer bound keeps the whole trapezoid as the cut-out.
            if (Quermin == schneider.Quermax || Quermax == schneider.Quermin)
                ausgeschnitten = this;
            else if (Quermin >= schneider.Quermin && Quermax > schneider.Quermax) {
                var teilung = TeilenBeimQuer(schneider.Quermax);
                if (teilung.Length > 1) {
                    ausgeschnitten = teilung[BinaryNumSys.N0];
                    rest.Add(teilung[BinaryNumSys.N1]);
                }
                return;
            } else if (Quermin < schneider.Quermin && Quermax <= schneider.Quermax) {
                var teilung = TeilenBeimQuer(schneider.Quermin);
                if (teilung.Length > 1) {
                    ausgeschnitten = teilung[BinaryNumSys.N1];
                    rest.Add(teilung[BinaryNumSys.N0]);
                }
                return;
            } else {
                rest.Add(TeilenBeimQuer(schneider.Quermin)[BinaryNumSys.N0]);
                rest.Add(TeilenBeimQuer(schneider.Quermax)[BinaryNumSys.N1]);
                var rechtesFragment = rest[0];
                var link = rechtesFragment.LaengsMaxQmax();
                var e = rechtesFragment.LaengsMinQmax();
                var fragment = rest[1];
                var b = fragment.LaengsMinQmin();
                var f = fragment.LaengsMaxQmin();
                ausgeschnitten = new(link, e, b, f, IsVert, Id, Kenner0);

            }
        } else {
            // No quer overlap: by this convention the trapezoid itself is still returned as
            // ausgeschnitten, with an empty rest.
            ausgeschnitten = this;
        }
    }
    /// <summary>
    /// Returns default unless Zahlen_.IstZwischen accepts quermasz within the quer range. Both
    /// halves are clones that share the cut edge, and its laengs values come from the rounded leg
    /// equations. Example: quer 0..10 with a max leg from 20 to 30 cut at 4 gives a shared
    /// LaengsmaxQ of 24.
    /// </summary>
    internal virtual ListBis2<Trapez> TeilenBeimQuer(double quermasz) {
        if (!Zahlen_.IstZwischen(quermasz, Quermin, Quermax, AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz, false)) return default;
        ListBis2<Trapez> ret_ = new(Clone(), Clone());
        ret_[BinaryNumSys.N0].Quermax = quermasz;
        ret_[BinaryNumSys.N1].Quermin = quermasz;
        var z = Laengs(quermasz, true);
        var a = Laengs(quermasz, false);
        ret_[BinaryNumSys.N0].LaengsmaxQmax = z;
        ret_[BinaryNumSys.N1].LaengsmaxQmin = z;
        ret_[BinaryNumSys.N0].LaengsminQmax = a;
        ret_[BinaryNumSys.N1].LaengsminQmin = a;
        return ret_;
    }
    #region Start - laengssortierung staebe drinnen
    /// <returns><b>inventar</b> wird dabei von den Stäben entlastet.</returns>
    internal List<OrthoStab> StaebeDrinnenExtrahieren(List<OrthoStab> inventar, bool getPunktAmPoly = true) {
        var toleranz = AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz;
        // The trapezoid is grown by the tolerance, so bars on the boundary count as inside. Every
        // return path shrinks it back by the same amount, and any new exit must do the same.
        Trapeze_.QuerDehnen(this, toleranz, false);
        Trapeze_.LaengsDehnen(this, toleranz, false);
        List<OrthoStab> extrahiert = [];
        var r = Rahmen();
        var flaeche = Flaeche();
        Span<Punkt> drinnenRechteckig = stackalloc Punkt[4];
        Knoten(ref drinnenRechteckig);
        var qb = QuerBereich();


        // A bar counts when its quer value lies within the quer range and both of its end points
        // lie in the grown trapezoid.
        static bool stabDrinnen(
            OrthoStab stab, Span<Punkt> trapez,
            in Range qb, double flaeche,
            bool getPunktAmPoly, double toleranz
        ) {
            return qb.Miteinschliesst(stab.Quer) &&
                   stab.Pmax().IsImTrapez(trapez, flaeche, getPunktAmPoly, -1, toleranz) &&
                   stab.Pmin().IsImTrapez(trapez, flaeche, getPunktAmPoly, -1, toleranz);
        }

        Index ivStart = Index.DefaultUngueltig(), ivEnde = ivStart, iErg;

        // Finds the first matching bar; if none exists the size is restored and an empty list
        // returned.
        for (Index iStab = 0; iStab < inventar.Count; iStab++) {
            if (stabDrinnen(inventar[iStab], drinnenRechteckig, qb, flaeche, getPunktAmPoly, toleranz)) {
                ivEnde = ivStart = iStab;
                break;
            }
        }
        if (ivStart.Ungueltig()) {
            Trapeze_.QuerDehnen(this, -toleranz, false);
            Trapeze_.LaengsDehnen(this, -toleranz, false);
            return extrahiert;
        }

        iErg = ivStart + 1;
        // Matching bars that are adjacent in the list extend the current block. A gap flushes the
        // block with one RemoveRange, and StaebeExtrahieren shifts iErg to account for the removed
        // items before a new block starts.
        for (; iErg < inventar.Count; iErg++) {
            if (stabDrinnen(inventar[iErg], drinnenRechteckig, qb, flaeche, getPunktAmPoly, toleranz)) {
                if (iErg - ivEnde == 1)
                    ivEnde = iErg;
                else {// nächster Block
                    StaebeExtrahieren(inventar, new(ivStart, ivEnde), extrahiert, ref iErg);
                    ivEnde = ivStart = iErg;
                }
            }
        }
        // Flushes the last open block, which the loop never closes by itself.
        if (ivStart.IsValid()) StaebeExtrahieren(inventar, new(ivStart, ivEnde), extrahiert, ref iErg);
        Trapeze_.QuerDehnen(this, -toleranz, false);
        Trapeze_.LaengsDehnen(this, -toleranz, false);
        return extrahiert;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void StaebeExtrahieren(
        List<OrthoStab> quelle, Indexfolge bereich, List<OrthoStab> ziel, ref Index schleifenstand
    ) {
        // Copies the block, removes it from the source and corrects the caller's loop index, so
        // scanning continues on the item that followed the removed range.
        var bereichLength = bereich.Count();
        ziel.AddRange(quelle.AsSpan( ).Slice(bereich.Start, bereichLength));
        quelle.RemoveRange(bereich.Start, bereichLength);
        schleifenstand = schleifenstand.UpdatedUponRemoveItems(bereich.Start, bereichLength);
    }


    internal List<OrthoStab> StaebeDaranExtrahieren(List<OrthoStab> inventar) {
        List<OrthoStab> extrahiert = [];
        Linie kanteMax = Schenkel(true), kanteMin = Schenkel(false);
        var qb = QuerBereich(AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz);

        // A bar counts when its quer value lies within the tolerance-widened quer range and its
        // Pmax and Pmin lie within a squared distance of 6.25 (distance 2.5) of the max and min
        // leg lines.
        static bool stabDran(OrthoStab stab, in Linie kanteMax, in Linie kanteMin, in Range qb) {
            return qb.Miteinschliesst(stab.Quer) &&
                   stab.Pmax().AbstandsquadratZurGleichungVon(kanteMax) <= 6.25 &&
                   stab.Pmin().AbstandsquadratZurGleichungVon(kanteMin) <= 6.25;
        }

        Index ivStart = Index.DefaultUngueltig(), ivEnde = ivStart, iErg;

        // Uses the same first-match-then-blocks scan as StaebeDrinnenExtrahieren but without
        // growing the trapezoid.
        for (Index iStab = 0; iStab < inventar.Count; iStab++) {
            if (stabDran(inventar[iStab], kanteMax, kanteMin, qb)) {
                ivEnde = ivStart = iStab;
                break;
            }
        }

        if (ivStart.Ungueltig()) return extrahiert;

        iErg = ivStart + 1;
        for (; iErg < inventar.Count; iErg++) {
            if (stabDran(inventar[iErg], kanteMax, kanteMin, qb)) {
                if (iErg - ivEnde == 1)
                    ivEnde = iErg;
                else { 	// nächster Block
                    StaebeExtrahieren(inventar, new(ivStart, ivEnde), extrahiert, ref iErg);
                    ivEnde = ivStart = iErg;
                }
            }
        }
        if (ivStart.IsValid())
            StaebeExtrahieren(inventar, new(ivStart, ivEnde), extrahiert, ref iErg);

        return extrahiert;
    }
    /// <summary>
    /// Gruppiert die Stäbe nach dem Abstand ihrer Endpunkte zu den Schenkeln und extrahiert die Stäbe,
    /// die in beiden gröszten Gruppen liegen.
    /// <returns><paramref name="staebe"/> wird von diesen Stäben entlastet.</returns>
    /// </summary>
    [NichtGetestet("")]
internal unsafe List<OrthoStab> StaebeGruppenExtrahieren(List<OrthoStab> staebe) {
        Linie* kanten2Tmp = stackalloc Linie[2];
        *kanten2Tmp = Schenkel(true);
        *(kanten2Tmp + 1) = Schenkel(false);
        Span<Linie> kanten2 = new(kanten2Tmp, 2);

        // Each bar's Pmax and Pmin distance to the leg lines is rounded to three decimals, so
        // near-equal distances fall into the same group.
        List<(int laufIndex, double qhalten)> la = [], li = [];
        for (int i = 0; i < staebe.Count; i++) {
            var ps = staebe[i].Pmax();
            var qs = Math.Round(ps.AbsAbstandZuGleichungenVon(kanten2), 3);
            la.Add((i, qs));
            ps = staebe[i].Pmin();
            qs = Math.Round(ps.AbsAbstandZuGleichungenVon(kanten2), 3);
            li.Add((i, qs));
        }

        List<Gruppierung<double, (int laufIndex, double qhalten)>> sr = la.GroupBy_(e => e.qhalten);
        sr.SortBy(e => e.Mitglieder.Count);
        List<Gruppierung<double, (int laufIndex, double qhalten)>> rs = li.GroupBy_(e => e.qhalten);
        rs.SortBy(e => e.Mitglieder.Count);

        // Intersects the bar indices of the two groups taken with Last() after sorting by member
        // count. They are then ordered descending, so each RemoveAt only shifts elements after the
        // indices still waiting to be removed.
        var sc = sr.Last().Mitglieder.Select_(e => e.laufIndex).Intersect(rs.Last().Mitglieder.Select_(e => e.laufIndex)).OrderByDescending(e => e);
        List<OrthoStab> ergebnis = new(sc.Count( ));
        foreach (var i in sc) {
            ergebnis.Add(staebe[i]);
            staebe.RemoveAt(i);
        }
        return ergebnis;
    }
    #endregion Staebeermittlung

    #region Coordinates---laengssortierung staebe drinnen
    /// <summary>
    /// Every corner must pass Punkt.IsIm; one failing corner ends the check with false.
    /// </summary>
    internal bool IstVolligIm(in Rechteck rect, bool ptAmPolyGiltAlsDrinnen = false) {
        Span<Punkt> knoten = stackalloc Punkt[4];
        Knoten(ref knoten);
        foreach (Punkt item in knoten)
            if (!item.IsIm(rect, ptAmPolyGiltAlsDrinnen))
                return false;
        return true;
    }
    internal bool IstVolligIm(Trapez trapez2, Bool imGKS, bool ptAmPolyGiltAlsDrinnen = false, double positiveToleranz = 0.01) {
        // trapez2 is grown before its nodes and area are read and shrunk again before the loop.
        // The checks therefore run against the grown shape while trapez2 itself returns to its
        // original size.
        if (positiveToleranz != 0) Trapeze_.Dehnen(trapez2, positiveToleranz, false);
        Span<Punkt> knoten = stackalloc Punkt[4], knoten2 = stackalloc Punkt[4];
        if (imGKS.IsTrue()) {
            KnotenGKS(ref knoten);
            trapez2.KnotenGKS(ref knoten2);
        } else {
            Knoten(ref knoten);
            trapez2.Knoten(ref knoten2);
        }
        var flaeche2 = trapez2.Flaeche();
        if (positiveToleranz != 0) Trapeze_.Dehnen(trapez2, -positiveToleranz, false);
        foreach (Punkt item in knoten)
            if (!item.IsImTrapez(knoten2, flaeche2, ptAmPolyGiltAlsDrinnen, -1, positiveToleranz))
                return false;
        return true;
    }
    /// <summary>
    /// Both end points of the chosen leg must lie on the given line.
    /// </summary>
    internal bool SchenkelIsAn(OrthoLinie linie, bool amLaengsmax) {
        Linie schenkel = Schenkel(amLaengsmax);
        return schenkel.P0.IsAn(linie) && schenkel.P1.IsAn(linie);
    }

    /// <summary>
    /// Collects nodes of t1 lying in t0 with owner index 1 and nodes of t0 lying in t1 with owner
    /// index 0. The result rests on node containment alone, with fixed arguments 3 and 0.01 passed
    /// to IsImTrapez.
    /// </summary>
    internal static bool SchneidenSich(Trapez t0, Trapez t1, Bool imGKS, out List<Punkt_Index> knotenImAnderenRect_iInhaber, bool checkPunktAufPoly = true) {
        var wasInside = new List<Punkt_Index>();
        Span<Punkt> k1 = stackalloc Punkt[4], k2 = stackalloc Punkt[4];
        double t0flae, t1flae;
        if (imGKS.IsTrue()) {
            t0.KnotenGKS(ref k1);
            t1.KnotenGKS(ref k2);
        } else {
            t0.Knoten(ref k1);
            t1.Knoten(ref k2);
        }


        t0flae = t0.Flaeche();
        t1flae = t1.Flaeche();
        foreach (Punkt item in k2)
            if (item.IsImTrapez(k1, t0flae, checkPunktAufPoly, 3, 0.01))
                wasInside.Add(new(item, 1));

        foreach (Punkt item in k1)
            if (item.IsImTrapez(k2, t1flae, checkPunktAufPoly, 3, 0.01))
                wasInside.Add(new(item, 0));

        knotenImAnderenRect_iInhaber = wasInside; return wasInside.Count > 0;
    }
    #endregion ----laengssortierung staebe drinnen---Coordinates
    /// <summary>
    /// A leg counts as ortho when its two laengs values differ by no more than the tolerance, so it
    /// runs parallel to quer.
    /// </summary>
    internal bool SchenkelIsApproxOrtho(bool amLaengsmin) => amLaengsmin ? LaengsminEqualApprox() : LaengsmaxEqualApprox();
    internal bool SchenkelIsApproxOrtho(bool amLaengsmin, double absToleranz) => amLaengsmin ? LaengsminEqualApprox(absToleranz) : LaengsmaxEqualApprox(absToleranz);
    /// <summary>
    /// Exact counterpart of SchenkelIsApproxOrtho without tolerance.
    /// </summary>
    internal bool NichtParaKanteIsOrtho(bool minKante) => minKante ? LaengsminQmax == LaengsminQmin : LaengsmaxQmax == LaengsmaxQmin;
    /// <param name="laengsAbsToleranz">Toleranz des Abstandes zwischen den Gegenschenkeln.</param>
    internal bool GegenSchenkelBeruhrenAm(bool laengsmaxVonThis, Trapez teilnehmer, bool returnFalseIfKantenNichtOrthoSind,
        double laengsAbsToleranz, bool returnTrueIfKontaktNurAnParaKanteIst = true,
        bool returnTrueBeimKontaktAnParaKanteIstIfLinie = true)
    {
        // Contact at a parallel edge means this Quermin matches the partner's Quermax, or this
        // Quermax matches the partner's Quermin, within the global tolerance.
        var kontaktAnParaKanteMax = Zahlen_.EqualsApprox(Quermin, teilnehmer.Quermax, AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz);
        var kontaktAnParaKanteMin = Zahlen_.EqualsApprox(Quermax, teilnehmer.Quermin, AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz);
        // Without quer overlap, edge-only contact is either accepted directly or, when not wanted,
        // allowed only if one of the two is a line whose quer lies inside the other's quer range.
        if (GemeinsamerQuerbereichMit(teilnehmer).IsUngueltig(AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz)) {
            if (!returnTrueIfKontaktNurAnParaKanteIst) {
                if (IsLinie_Tolerant()) {
                    if (!teilnehmer.QuerBereich(AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz).Miteinschliesst(Quermin))
                        return false;
                } else if (teilnehmer.IsLinie_Tolerant()) {
                    if (!QuerBereich(AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz).Miteinschliesst(teilnehmer.Quermin))
                        return false;}

                else return false;
            } else if((!kontaktAnParaKanteMax) && (!kontaktAnParaKanteMin))
                return false;
        }
        // Both facing legs must be nearly constant. Edge-only contact may then still require both
        // trapezes to have zero width, and finally the facing laengs values at Qmin must match
        // within laengsAbsToleranz.
        if (returnFalseIfKantenNichtOrthoSind) {
            if ((!this.SchenkelIsApproxOrtho(!laengsmaxVonThis,laengsAbsToleranz))
                || (!teilnehmer.SchenkelIsApproxOrtho(laengsmaxVonThis, laengsAbsToleranz)))
                return false;
            if (!returnTrueIfKontaktNurAnParaKanteIst&&(kontaktAnParaKanteMax || kontaktAnParaKanteMin)) {
            if (!returnTrueBeimKontaktAnParaKanteIstIfLinie||!IsLinie_Tolerant()&&!teilnehmer.IsLinie_Tolerant())
                if(!Zahlen_.EqualsApprox(Quermin, Quermax, AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz) || !Zahlen_.EqualsApprox(teilnehmer.Quermin, teilnehmer.Quermax, AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz))
                    return false;}
            return Zahlen_.EqualsApprox(laengsmaxVonThis ? LaengsmaxQmin : LaengsminQmin, laengsmaxVonThis ? teilnehmer.LaengsminQmin : teilnehmer.LaengsmaxQmin, laengsAbsToleranz);
        }
        // Without the ortho requirement the method always reports no contact.
        return false;
    }
    /// <summary>
    /// Ready-made predicate for list filters such as RemoveAll.
    /// </summary>
    internal static Predicate<Trapez> AllesNullPraedikat => e => e.AllesNull();

    internal bool AllesNull() => Quermin == 0 && Quermax == 0 && LaengsmaxQmin == 0 && LaengsminQmin == 0 && LaengsmaxQmax == 0 && LaengsminQmax == 0;

    /// <summary>
    /// Invalid when the quer depth is zero or the outer laengs range is invalid;
    /// IsUngueltig_Tolerant applies the global tolerance to both tests.
    /// </summary>
    internal virtual bool IsUngueltig() => Quermin == Quermax || LaengsbereichAussen().IsUngueltig();
    internal bool IsUngueltig_Tolerant() {
        return QuermaszeEqualApprox() || LaengsbereichAussen().IsUngueltig(AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz);
    }


    internal static bool IsTrapezfoermigImGKS(in Span<Punkt> polygon, RechtsoffenIntervall01stelle<double> abstoleranz, out ListBis2<Indexfolge> erforderlicheKnotenaustausche ) {
        erforderlicheKnotenaustausche = default;
        // (1, 3) is the extra swap reported when TryPolygonImGKS signals that nodes must be
        // exchanged.
        Indexfolge aktuelleVierdersuche = new(1, 3);
        if(TryPolygonImGKS(polygon, out var kontrollsequenz, out var knotenpmusstausch,abstoleranz)){
            if(knotenpmusstausch)erforderlicheKnotenaustausche = new(aktuelleVierdersuche );
            return true;
        }
        if (polygon.Length != Knotenanzahl) return false;
        // Tries each cyclic neighbour swap (3,0), (0,1), (1,2), (2,3) in turn. Each swap is undone
        // right after the test, because it changes the caller's polygon memory.
        for (int bereichEnde = Knotenanzahl-1, sucher = 0; sucher < Knotenanzahl; bereichEnde = sucher++) {
            polygon.Swap(bereichEnde, sucher);
            var suchkorrekt = TryPolygonImGKS(polygon, out kontrollsequenz, out knotenpmusstausch,abstoleranz);
            polygon.Swap(bereichEnde, sucher);
            if (suchkorrekt) {
                // Reports the neighbour swap that worked, plus the (1, 3) swap when
                // TryPolygonImGKS also asks for it.
                erforderlicheKnotenaustausche = !knotenpmusstausch
                    ? new ListBis2<Indexfolge>(new(bereichEnde, sucher))
                    : new ListBis2<Indexfolge>(new Indexfolge(bereichEnde, sucher), aktuelleVierdersuche);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A line has zero quer depth but a valid laengs extent; the tolerant form allows the depth to
    /// be within the tolerance.
    /// </summary>
    internal bool IsLinie() => Quermin == Quermax && !LaengsbereichAussen().IsUngueltig();
    internal bool IsLinie_Tolerant() => Math.Abs(Quermax - Quermin) <= AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz && !LaengsbereichAussen().IsUngueltig(AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal bool QuermaszeEqualApprox() => Math.Abs(Quermax - Quermin) <= AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz;
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal bool LaengsminEqualApprox() => Math.Abs(LaengsminQmax - LaengsminQmin) <= AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz;
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal bool LaengsminEqualApprox(double absToleranz) => Math.Abs(LaengsminQmax - LaengsminQmin) <= absToleranz;
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal bool LaengsmaxEqualApprox() => Math.Abs(LaengsmaxQmax - LaengsmaxQmin) <= AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz;
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal bool LaengsmaxEqualApprox(double absToleranz) => Math.Abs(LaengsmaxQmax - LaengsmaxQmin) <= absToleranz;
    public bool IsPunkt()
        => Quermin == Quermax && LaengsminQmin == LaengsmaxQmin && LaengsminQmin == LaengsminQmax && LaengsminQmin == LaengsmaxQmax;
    [Ermittlung(nameof(IsPunkt))]
    public bool IsPunkt(double guenstigeToleranz) {
        // Checks four pairs at once: Quermin with Quermax, and LaengsminQmin with each of the
        // other three laengs values.
        var q = Vector256.Create(Quermin, LaengsminQmin, LaengsminQmin, LaengsminQmin);
        var w = Vector256.Create(Quermax, LaengsmaxQmin, LaengsminQmax, LaengsmaxQmax);
        return SIMD.EqualsApprox(q, w, guenstigeToleranz);
    }
    /// <summary>
    /// Exactly one base has zero length while the trapezoid has quer depth and is not all zero.
    /// </summary>
    internal bool IsDreieckig() => Quermin != Quermax && !AllesNull() && (LaengsmaxQmin == LaengsminQmin && LaengsmaxQmax != LaengsminQmax || LaengsmaxQmin != LaengsminQmin && LaengsmaxQmax == LaengsminQmax);

    /// <summary>
    /// Both legs are constant in laengs, and the trapezoid has depth and is not all zero.
    /// </summary>
    internal bool IsRechteckig() => Quermin != Quermax && !AllesNull() && LaengsmaxQmin == LaengsmaxQmax && LaengsminQmin == LaengsminQmax;

    /// <summary>
    /// Tolerances are whole numbers, compared with the absolute change of each leg.
    /// </summary>
    internal bool IsRechteckig(byte toleranzLmin, byte toleranzLmax, bool check4Null = true) {
        if (Quermin == Quermax) return false;
        if (check4Null && AllesNull()) return false;
        return Math.Abs(LaengsmaxQmax - LaengsmaxQmin) <= toleranzLmax && Math.Abs(LaengsminQmax - LaengsminQmin) <= toleranzLmin;
    }
    /// <summary>
    /// Quermin==Quermax und AllesNull() werden <b>bewusst</b> nicht abgefragt.</summary>
    public bool IsRechteckigOrStabOrPunkt(double guenstigeToleranz = 1)
        => IsRechteckigOrStabOrPunkt((LaengsminQmin, LaengsminQmax), (LaengsmaxQmin, LaengsmaxQmax), guenstigeToleranz);

    /// <summary>Quermin==Quermax und AllesNull() werden <b>bewusst</b> nicht abgefragt.</summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static public bool IsRechteckigOrStabOrPunkt((double, double) min, (double, double) max, double guenstigeToleranz = 1)
        => Zahlen_.EqualsApprox(max.Item1, max.Item2, guenstigeToleranz) && Zahlen_.EqualsApprox(min.Item1, min.Item2, guenstigeToleranz);

    /// Quermin==Quermax und AllesNull() werden <b>bewusst</b> nicht abgefragt.
    public bool IsParallelogrammOrStabOrPunkt(double guenstigeToleranz = 1) {
        var (grundseiteQmin, grundseiteQmax) = Grundseitenlaengs();
        return IsParallelogrammOrStabOrPunkt(grundseiteQmin, grundseiteQmax, guenstigeToleranz);
    }


    public static bool IsParallelogrammOrStabOrPunkt(in Grenzwerte<double> grundseiteQmin,
        in Grenzwerte<double> grundseiteQmax, double guenstigeToleranz = 1) {
        // Puts the base with the smaller max first. A parallelogram needs both ends shifted by the
        // same amount. Example: bases 0..10 and 3..13 shift by 3 at both ends, and 3 ≥ -1 gives
        // true; 0..10 against 0..12 gives shifts 0 and 2 and fails with tolerance 1.
        var (pmin, pmax) = (grundseiteQmin.Max > grundseiteQmax.Max)
            ? (grundseiteQmax, grundseiteQmin)
            : (grundseiteQmin, grundseiteQmax);
        if (!Zahlen_.EqualsApprox((pmax.Min - pmin.Min), (pmax.Max - pmin.Max), guenstigeToleranz))
            return false;
        return pmax.Min >= pmin.Min - guenstigeToleranz;
    }
    ///////////////////////////////////
    ///// wrapper für kleine Tools ///// 
    /////////////////////////////////// 
    public static bool EqualsByValue(Trapez t1, Trapez t2) => t1.Quermin == t2.Quermin
           && t1.Quermax == t2.Quermax
           && t1.LaengsmaxQmin == t2.LaengsmaxQmin
           && t1.LaengsminQmin == t2.LaengsminQmin
           && t1.LaengsminQmax == t2.LaengsminQmax
           && t1.LaengsmaxQmax == t2.LaengsmaxQmax;
    public static bool EqualsByValue(Trapez t1, Trapez t2, double absToleranz)
        => Zahlen_.EqualsApprox(t1.Quermin, t2.Quermin, absToleranz)
           && Zahlen_.EqualsApprox(t1.Quermax, t2.Quermax, absToleranz)
           && Zahlen_.EqualsApprox(t1.LaengsmaxQmin, t2.LaengsmaxQmin, absToleranz)
           && Zahlen_.EqualsApprox(t1.LaengsminQmin, t2.LaengsminQmin, absToleranz)
           && Zahlen_.EqualsApprox(t1.LaengsminQmax, t2.LaengsminQmax, absToleranz)
           && Zahlen_.EqualsApprox(t1.LaengsmaxQmax, t2.LaengsmaxQmax, absToleranz);

    ///////////////////////////////////
    ///// hilfs tools //////////////////
    /////////////////////////////////// 

    /// <summary>
    /// Spiegelt die 4 Trapezknoten durch Tausch je zweier Knotenpaare.
    /// </summary>
    /// <param name="parallelZurErstenKante">true: Tausch 0↔3 und 1↔2; false: Tausch 0↔1 und 3↔2.</param>
    internal static void AchsengeteiltesAnSymmetrieachseSpiegeln<T>(Span<T> trapezknoten, bool parallelZurErstenKante) where T : IPunkt  {
        // Throws for any other length; the swaps happen in place on the caller's span.
        if (trapezknoten.Length != Trapez.Knotenanzahl)
            throw new ArgumentException("AchsengeteiltesAnSymmetrieachseSpiegeln: Trapez muss genau 4 Knoten haben.", nameof(trapezknoten));

        Indexfolge kantep0, kantep1;
        if (parallelZurErstenKante) {
            kantep0 = new Indexfolge(0, trapezknoten.Length - 1);
            kantep1 = new Indexfolge(1, 2);
        } else {
            kantep0 = new Indexfolge(0, 1);
            kantep1 = new Indexfolge(trapezknoten.Length - 1, 2);
        }

        (trapezknoten[kantep0.Vorfolger], trapezknoten[kantep0.Leiter]) = (trapezknoten[kantep0.Leiter], trapezknoten[kantep0.Vorfolger]);
        (trapezknoten[kantep1.Vorfolger], trapezknoten[kantep1.Leiter]) = (trapezknoten[kantep1.Leiter], trapezknoten[kantep1.Vorfolger]);
    }



    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void CopyValuesInRange(
        Span<double> ziel, ref Index zielstart, in Range laengsgrenze, ReadOnlySpan<double> _4Quelle
    ) {
        // Appends each value inside laengsgrenze and advances zielstart. The caller must supply
        // room for every value that passes, which is eight at most in GemeinsameLaengsregionMit.
        foreach (var ziele in _4Quelle)
            if (laengsgrenze.Miteinschliesst(ziele))
                ziel[zielstart++] = ziele;
    }

    /// <returns>Gibt <paramref name="loch"/> zurück, wenn es im Fenster liegt, null, wenn das Clipping weniger als 3 Knoten ergibt,
    /// sonst ein neues Polygon aus dem Clipping-Ergebnis.</returns>
    internal static Polygon? ClipHolePolygon(Polygon loch, Span<Punkt> abschnittsfensterGKS, out Bool3states lochIsImFenster) {
        var diffex = Polygon.Polygonclipping(loch.Knoten, abschnittsfensterGKS, out lochIsImFenster);
        if (lochIsImFenster.IsTrue()) {
            return loch;
        }
        // Fewer than three clipped nodes cannot form an area, hence null.
        return diffex.Count <= 2 ? null : new Polygon([.. diffex], -1, Bool.No, false);
    }

    internal static void RemoveFragmentsInsidePolygon(List<Trapez> fragmente, Polygon trennpoly) {
        // Stepping back after RemoveAt keeps the element that slid into slot i from being skipped.
        for (int i = 0; i < fragmente.Count; i++)
            if (fragmente[i].PunktDrinnenGKS().IsInside(trennpoly.Knoten)) {
                fragmente.RemoveAt(i);
                i--;
            }
    }
}
