using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics;


namespace Melmeren;

/// <summary>
/// Ein 2D-Punkt mit <see cref="P"/> und einem zugeordneten <see cref="Index"/>.
/// </summary>
[DebuggerDisplay("{P}, {Index}")]
public readonly struct Punkt_Index: IPunkt
{
    /// <summary>
    /// Der Punkt in der Kartesischen Ebene.
    /// </summary>
    public readonly Punkt P;

    /// <summary>
    /// Der Index des Punktes.
    /// </summary>
    public readonly int Index;

    /// <summary>
    /// C'tor.
    /// </summary>
    /// <param name="p"></param>
    /// <param name="index"></param>
    public Punkt_Index(in Punkt p, int index)
    {
        // Index is stored as given, but PunktEquals ignores it, so two instances with the same
        // point and different indices compare as equal there.
        this.P = p;
        this.Index = index;
    }

    /// <summary>
    /// Diese Instanz mit neuem Index.
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public Punkt_Index WithNew(int index) => new Punkt_Index(this.P, index);

    /// <summary>
    /// Der Punkt.
    /// </summary>
    public Punkt Point => this.P;

    /// <summary>
    /// Vergleicht Punkt auf Gleichheit auf Basis <paramref name="absToleranz"/> (abs).
    /// Hinweis: Es wird nicht der Index verglichen.
    /// </summary>
    /// <param name="pi0"></param>
    /// <param name="pi1"></param>
    /// <param name="absToleranz"></param>
    /// <returns></returns>
    public static bool PunktEquals(Punkt_Index pi0, Punkt_Index pi1, double absToleranz)
        => pi0.P.Equals(pi1.P, absToleranz);


    /// <summary>
    /// Selektor basierend auf <paramref name="koordLHS"/>
    /// </summary>
    /// <param name="koordLHS"></param>
    /// <returns></returns>
    public static (Func<Punkt_Index, double> Nachrangig, Func<Punkt_Index, double> Vorrangig)
        KoordSelektor(Ebenenachse koordLHS) =>
            koordLHS == Ebenenachse.X
            ? (XKoordSelektor, YKoordSelektor)
            : (YKoordSelektor, XKoordSelektor);


    /// <summary>
    /// Selektor.
    /// </summary>
    /// <param name="instanz"></param>
    /// <returns></returns>
    public static int IndexSelektor(Punkt_Index instanz) => instanz.Index;



    /// <summary>
    /// Selektor.
    /// </summary>
    /// <param name="instanz"></param>
    /// <returns></returns>
    public static Punkt PSelektor(Punkt_Index instanz) => instanz.P;



    /// <summary>
    /// Selektor.
    /// </summary>
    /// <param name="instanz"></param>
    /// <returns></returns>
    public static double XKoordSelektor(Punkt_Index instanz) => instanz.P.X;



    /// <summary>
    /// Selektor.
    /// </summary>
    /// <param name="instanz"></param>
    /// <returns></returns>
    public static double YKoordSelektor(Punkt_Index instanz) => instanz.P.Y;


    /// <summary>
    /// Vergleich von <paramref name="a"/> und <paramref name="b"/> nach größtem X-Koord.
    /// </summary>
    /// <param name="a">a</param>
    /// <param name="b">b</param>
    /// <returns></returns>
    public static int XComparison(Punkt_Index a, Punkt_Index b) => a.P.X.CompareTo(b.P.X);


    /// <summary>
    /// Vergleicht <paramref name="a"/> und <paramref name="b"/> nach kleinstem X-Koord.
    /// </summary>
    /// <param name="a">a</param>
    /// <param name="b">b</param>
    /// <returns></returns>
    public static int XAbsteigendeComparison(Punkt_Index a, Punkt_Index b) => b.P.X.CompareTo(a.P.X);


    /// <summary>
    /// Vergelich nach größtem Y-Koordinate.
    /// </summary>
    /// <param name="a">a</param>
    /// <param name="b">b</param>
    /// <returns></returns>
    public static int YComparison(Punkt_Index a, Punkt_Index b) => a.P.Y.CompareTo(b.P.Y);


    /// <summary>
    /// Vergleich nach kleinstem Y-Koord.
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static int YAbsteigendeComparison(Punkt_Index a, Punkt_Index b) => b.P.Y.CompareTo(a.P.Y);

    /// <summary>
    /// Vergleich nach Y oder X-Koord. (abhängig von <paramref name="koord"/>).
    /// </summary>
    /// <param name="koord"></param>
    /// <returns></returns>
    public static Comparison<Punkt_Index> Comparision(Ebenenachse koord)
        => (koord == Ebenenachse.Y)
            ? YComparison
            : XComparison;

}





/// <summary>
/// Punkt + bool
/// </summary>
[DebuggerDisplay("{P}, {Markiert}")]
public class Punkt_Bool: IPunkt
{
    /// <summary>
    /// Der Punkt.
    /// </summary>
    public Punkt P;
    /// <summary>
    /// Markiert-Status.
    /// </summary>
    public bool Markiert;


    /// <summary>
    /// C'tor.
    /// </summary>
    /// <param name="p"></param>
    public Punkt_Bool(in Punkt p)
    {
        // Markiert keeps its default value false.
        this.P = p;
    }

    /// <summary>
    /// C'tor.
    /// </summary>
    /// <param name="p"></param>
    /// <param name="status"></param>
    public Punkt_Bool(in Punkt p, bool status)
    {
        this.P = p;
        this.Markiert = status;
    }


    /// <summary>
    /// Punkt
    /// </summary>
    public Punkt Point => this.P;


    /// <summary>
    /// Selektor.
    /// </summary>
    /// <param name="instanz"></param>
    /// <returns></returns>
    public static Punkt PtSelektor(Punkt_Bool instanz) => instanz.P;
}







/// <summary>
/// 3D-Punkt.
/// </summary>
[DebuggerDisplay("{X}, {Y}, {Z}")]
public readonly partial struct Punkt3D: IEquatable<Punkt3D>, IKoord3D<Punkt3D>, IKoord<Punkt3D>
{
    /// <summary>
    /// X-Koord.
    /// </summary>
    public readonly double X;

    /// <summary>
    /// Y-Koord.
    /// </summary>
    public readonly double Y;

    /// <summary>
    /// Z-Koord.
    /// </summary>
    public readonly double Z;

    /// <summary>
    /// C'tor.
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="z"></param>
    public Punkt3D(double x, double y, double z)
    {
        this.X = x;
        this.Y = y;
        this.Z = z;
    }

    /// <summary>
    /// C'tor.
    /// </summary>
    /// <param name="koord"></param>
    public Punkt3D((double X, double Y, double Z) koord)
    {
        // The elements are taken by position, not matched by their names, so a tuple written as
        // (y, x, z) is not reordered.
        this.X = koord.X;
        this.Y = koord.Y;
        this.Z = koord.Z;
    }


    /// <summary>
    /// C'tor.
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="z"></param>
    public static Punkt3D New(double x, double y, double z) => new Punkt3D(x, y, z);


    /// <summary>
    /// Akzess.
    /// </summary>
    /// <param name="koord"></param>
    /// <returns></returns>
    public double this[Raumachse koord]
        => (koord == Raumachse.Y) ? this.Y :
           (koord == Raumachse.X) ? this.X :
           this.Z;

    /// <summary>
    /// X.
    /// </summary>
    /// <returns></returns>
    public double XKoord() => this.X;



    /// <summary>
    /// Y.
    /// </summary>
    /// <returns></returns>
    public double YKoord() => this.Y;



    /// <summary>
    /// Z.
    /// </summary>
    /// <returns></returns>
    public double ZKoord() => this.Z;


    /// <summary>
    /// (x, y, z)
    /// </summary>
    /// <returns></returns>
    internal (double x, double y, double z) Tripel() => (this.X, this.Y, this.Z);

    /// <summary>
    /// Kopie mit neuem X.
    /// </summary>
    /// <param name="xNeu"></param>
    /// <returns></returns>
    public Punkt3D WithNewX(double xNeu) => new Punkt3D(xNeu, this.Y, this.Z);



    /// <summary>
    /// Kopie mit neuem Y.
    /// </summary>
    /// <param name="yNeu"></param>
    /// <returns></returns>
    public Punkt3D WithNewY(double yNeu) => new Punkt3D(this.X, yNeu, this.Z);


    /// <summary>
    /// Addition.
    /// </summary>
    /// <param name="p1"></param>
    /// <param name="p2"></param>
    /// <returns></returns>
    public static Punkt3D operator +(in Punkt3D p1, in Punkt3D p2)
        => new(p1.X + p2.X, p1.Y + p2.Y, p1.Z + p2.Z);

    /// <summary>
    /// Addition.
    /// </summary>
    /// <param name="p"></param>
    /// <param name="v"></param>
    /// <returns></returns>
    public static Punkt3D operator +(Punkt3D p, Vektor3D v)
        => new(p.X + v.X, p.Y + v.Y, p.Z + v.Z);

    /// <summary>
    /// Addition.
    /// </summary>
    /// <param name="p"></param>
    /// <param name="v"></param>
    /// <returns></returns>
    public static Punkt3D operator +(Punkt3D p, Vektor v)
        => new(p.X + v.X, p.Y + v.Y, p.Z);


    /// <summary>
    /// Subtrahiert bilden.
    /// </summary>
    /// <param name="p1"></param>
    /// <param name="p2"></param>
    /// <returns></returns>
    public static Punkt3D operator -(in Punkt3D p1, in Punkt3D p2)
        => new(p1.X - p2.X, p1.Y - p2.Y, p1.Z - p2.Z);

    /// <summary>
    /// Verschiebt den Punkt <paramref name="p"/> um den Vektor <paramref name="v"/>.
    /// </summary>
    /// <param name="p"></param>
    /// <param name="v"></param>
    /// <returns></returns>
    public static Punkt3D operator -(in Punkt3D p, in Vektor3D v)
        => new(p.X - v.X, p.Y - v.Y, p.Z - v.Z);

    /// <summary>
    /// Verschiebt den Punkt <paramref name="p"/> um den Vektor <paramref name="v"/>.
    /// </summary>
    /// <param name="p"></param>
    /// <param name="v"></param>
    /// <returns></returns>
    public static Punkt3D operator +(in Punkt3D p, in Vektor3D v)
        => new(p.X + v.X, p.Y + v.Y, p.Z + v.Z);


    /// <summary>
    /// Bildet <see langword="this"/> abzüglich <paramref name="p"/>; als <see cref="Punkt3D"/>.
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    public Punkt3D Abzueglich(in Punkt3D p) => new(this.X - p.X, this.Y - p.Y, this.Z - p.Z);


    /// <summary>
    /// Multiplikation.
    /// </summary>
    /// <param name="p1"></param>
    /// <param name="faktor"></param>
    /// <returns></returns>
    public static Punkt3D operator *(in Punkt3D p1, double faktor)
        => new(p1.X * faktor, p1.Y * faktor, p1.Z * faktor);



    /// <summary>
    /// Multiplikation.
    /// </summary>
    /// <param name="faktor"></param>
    /// <param name="p1"></param>
    /// <returns></returns>
    public static Punkt3D operator *(double faktor, in Punkt3D p1)
        => new(p1.X * faktor, p1.Y * faktor, p1.Z * faktor);


    /// <summary>
    /// Negation.
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    public static Punkt3D operator -(in Punkt3D p)
        => new(-p.X, -p.Y, -p.Z);

    /// <summary>
    /// Gleichheitsvergleich.
    /// </summary>
    /// <param name="p1"></param>
    /// <param name="p2"></param>
    /// <returns></returns>
    public static bool operator ==(in Punkt3D p1, in Punkt3D p2) =>
        p1.X == p2.X && p1.Y == p2.Y && p1.Z == p2.Z;


    /// <summary>
    /// Ungleichheitsvergleich.
    /// </summary>
    /// <param name="p1"></param>
    /// <param name="p2"></param>
    /// <returns></returns>
    public static bool operator !=(in Punkt3D p1, in Punkt3D p2) =>
        p1.X != p2.X || p1.Y != p2.Y || p1.Z != p2.Z;


    /// <summary>
    /// Gleichheitsvergleich.
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public override bool Equals(object obj) => (obj is Punkt3D p1) ? Equals(p1) : false;


    /// <summary>
    /// HashCode.
    /// </summary>
    /// <returns></returns>
    public override int GetHashCode() => HashCode.Combine(this.X, this.Y, this.Z);


    /// <summary>
    /// Gleichheitsvergleich je Koordinate mit der Toleranz <paramref name="absToleranz"/> (abs).
    /// </summary>
    /// <param name="p"></param>
    /// <param name="absToleranz"></param>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Equals(in Punkt3D p, double absToleranz)
        => Vector256.LessThanOrEqualAll(Vector256.Abs(DeltaKoordinaten256(p, absToleranz)), Vector256.Create(absToleranz));


    /// <summary>
    /// Differenzen <paramref name="p1"/> minus <see langword="this"/> je Koordinate (X/Y/Z);
    /// an Index 3 steht <paramref name="wert_Index3"/>.
    /// </summary>
    /// <param name="p1"></param>
    /// <param name="wert_Index3"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Vector256<double> DeltaKoordinaten256(in Punkt3D p1, double wert_Index3)
        => Vector256.Create(p1.X - this.X, p1.Y - this.Y, p1.Z - this.Z, wert_Index3);


    /// <summary>
    /// Runden von X, Y und Z.
    /// </summary>
    /// <param name="dezimal"></param>
    /// <returns></returns>
    public Punkt3D Gerundet(byte dezimal)
        => new Punkt3D(Math.Round(this.X, dezimal), Math.Round(this.Y, dezimal), Math.Round(this.Z, dezimal));


    /// <summary>
    /// Runden von X, Y und Z.
    /// </summary>
    /// <param name="dezimal"></param>
    /// <param name="mpr"></param>
    /// <returns></returns>
    public Punkt3D Gerundet(byte dezimal, MidpointRounding mpr)
        => new(Math.Round(this.X, dezimal, mpr), Math.Round(this.Y, dezimal, mpr), Math.Round(this.Z, dezimal, mpr));


    /// <summary>
    /// Mittelpunkt.
    /// </summary>
    /// <param name="p1"></param>
    /// <returns></returns>
    public Punkt3D MitteZu(in Punkt3D p1)
        => new((this.X + p1.X) * 0.5, (this.Y + p1.Y) * 0.5, (this.Z + p1.Z) * 0.5);



    /// <summary>
    /// In XY-Ebenen-Punkt wandeln.
    /// </summary>
    /// <returns></returns>
    public Punkt ToPunkt() => new(this.X, this.Y);


    /// <summary>
    /// In XY-Ebenen-Punkt wandeln; gerundet auf <paramref name="dezimal"/>
    /// </summary>
    /// <returns></returns>
    public Punkt ToPunkt(byte dezimal) => new Punkt(Math.Round(this.X, dezimal), Math.Round(this.Y, dezimal));


    /// <summary>
    /// In XY-Ebenen-Projezierten Punkt wandeln.
    /// </summary>
    /// <param name="xQuelle"></param>
    /// <param name="yQuelle"></param>
    /// <returns></returns>
    public Punkt ToPunkt(Raumachse xQuelle, Raumachse yQuelle)
        => new Punkt(this[xQuelle], this[yQuelle]);


    /// <summary>
    /// Ortsvektor bzw Koordinaten des Punktes/Vektors mit Index 3 <paramref name="beiIndex3"/>.
    /// </summary>
    /// <param name="beiIndex3"></param>
    /// <returns></returns>
    internal Vector256<double> Koordinaten(double beiIndex3) => Vector256.Create(this.X, this.Y, this.Z, beiIndex3);


    /// <summary>
    /// Homogene Koordinaten.
    /// </summary>
    /// <returns></returns>
    internal Koord4D HomogeneKoord() => new Koord4D(this.X, this.Y, this.Z, 1.0);


    /// <summary>
    /// <see cref="Quaternion"/>
    /// </summary>
    /// <returns></returns>
    internal Quaternion ToQuaternion() => new Quaternion(this.X, this.Y, this.Z, 1.0);




    /// <summary>
    /// Dreht den Punkt um <paramref name="zentrum"/> um <paramref name="winkelDeg"/>.
    /// </summary>
    /// <param name="winkelDeg"></param>
    /// <param name="achse"></param>
    /// <param name="zentrum"></param>
    /// <returns></returns>
    public Punkt3D GedrehtGrad(double winkelDeg, Raumachse achse, in Punkt3D zentrum)
    {
        // Shifting by zentrum first makes the rotation act about zentrum instead of the origin.
        // The same offset is added back afterwards, so the distance to zentrum is kept.
        var v = new Vektor3D(this.X - zentrum.X, this.Y - zentrum.Y, this.Z - zentrum.Z);
        v = v.GedrehtRad(Winkel.GradInRad(winkelDeg), achse);
        return new Punkt3D(v.X + zentrum.X, v.Y + zentrum.Y, v.Z + zentrum.Z);
    }


    /// <summary>
    /// Dreht den Punkt um <paramref name="zentrum"/> um <paramref name="winkelRad"/>.
    /// </summary>
    /// <param name="winkelRad"></param>
    /// <param name="achse"></param>
    /// <param name="zentrum"></param>
    /// <returns></returns>
    public Punkt3D GedrehtRad(double winkelRad, Raumachse achse, in Punkt3D zentrum)
    {
        // This works like GedrehtGrad, but the angle is already in radians and is passed on
        // unchanged.
        var v = new Vektor3D(this.X - zentrum.X, this.Y - zentrum.Y, this.Z - zentrum.Z);
        v = v.GedrehtRad(winkelRad, achse);
        return new Punkt3D(v.X + zentrum.X, v.Y + zentrum.Y, v.Z + zentrum.Z);
    }


    /// <summary>
    /// Dreht den Punkt um <paramref name="zentrum"/> und 
    /// <paramref name="winkel"/> in Grad bzw Radiant.
    /// </summary>
    /// <param name="winkel"></param>
    /// <param name="achse"></param>
    /// <param name="zentrum"></param>
    /// <param name="winkelInRad"></param>
    /// <returns></returns>
    public Punkt3D Gedreht(double winkel, Raumachse achse, in Punkt3D zentrum, bool winkelInRad)
    {
        var v = new Vektor3D(this.X - zentrum.X, this.Y - zentrum.Y, this.Z - zentrum.Z);
        // Degrees are converted only when winkelInRad is false. winkel is a by-value copy, so the
        // caller's value is not changed.
        if (winkelInRad == false)
            winkel = Winkel.GradInRad(winkel);
        v = v.GedrehtRad(winkel, achse);
        return new Punkt3D(v.X + zentrum.X, v.Y + zentrum.Y, v.Z + zentrum.Z);
    }


    /// <summary>
    /// Dreht den Punkt auf einer Ebene.
    /// </summary>
    /// <param name="q"></param>
    /// <returns></returns>
    public Punkt3D GedrehtUm(in Quaternion q) => q.Drehe(this);


    /// <summary>
    /// Dreht den Punkt auf einer Ebene.
    /// </summary>
    /// <param name="plane"></param>
    /// <param name="drehWinkel"></param>
    /// <param name="winkelInRad"></param>
    /// <returns></returns>
    public Punkt3D GedrehtAuf(in Ebene plane, double drehWinkel, bool winkelInRad)
        => plane.Normal.Normiert().ToQuaternion(drehWinkel, winkelInRad).Drehe(this);



    /// <summary>
    /// Verschiebt um <paramref name="dx"/> (X-Achse), <paramref name="dy"/> (Y-Achse).
    /// </summary>
    /// <param name="dx"></param>
    /// <param name="dy"></param>
    /// <param name="dz"></param>
    /// <returns></returns>
    public Punkt3D VerschobenUm(double dx, double dy, double dz)
        => new(this.X + dx, this.Y + dy, this.Z + dz);


    /// <summary>
    /// Quadrat des Abstands zu <paramref name="p1"/>
    /// </summary>
    /// <param name="p1"></param>
    /// <returns></returns>
    public double AbstandsquadratZum(in Punkt3D p1)
        => Math.Pow(this.X - p1.X, 2) + Math.Pow(this.Y - p1.Y, 2) + Math.Pow(this.Z - p1.Z, 2);


    /// <summary>
    /// Distanz zu <paramref name="p1"/>.
    /// </summary>
    /// <param name="p1"></param>
    /// <returns></returns>
    public double AbstandZum(in Punkt3D p1)
        => Math.Sqrt
        (
            Math.Pow(this.X - p1.X, 2) +
            Math.Pow(this.Y - p1.Y, 2) +
            Math.Pow(this.Z - p1.Z, 2)
        );


    /// <summary>
    /// Distanz zu <paramref name="p1"/>.
    /// </summary>
    /// <param name="p1"></param>
    /// <param name="dezimal"></param>
    /// <returns></returns>
    public double AbstandZum(in Punkt3D p1, byte dezimal)
        => Math.Round(this.AbstandZum(p1), dezimal);


    /// <summary>
    /// Unnormierter Abstand zu <paramref name="ebene"/>.
    /// </summary>
    /// <param name="ebene"></param>
    /// <returns></returns>
    internal WertvorzeichenAngabe<double> UnnormierterAbstandZur(in Ebenengleichung ebene)
        => new(ebene.A * this.X + ebene.B * this.Y + ebene.C * this.Z + ebene.D_RHSeiteIst0, Vorzeichen.PLUS);


    /// <summary>
    /// Abstand zu <paramref name="ebene"/>.
    /// </summary>
    /// <param name="ebene"></param>
    /// <returns></returns>
    public WertvorzeichenAngabe<double> AbstandZur(in Ebenengleichung ebene)
        => this.UnnormierterAbstandZur(ebene) / ebene.Vektorbetrag();


    /// <summary>
    /// Liegt der Punkt im Dreieck <paramref name="bereich"/> (baryzentrische Koordinaten).
    /// </summary>
    /// <param name="bereich"></param>
    /// <param name="nullerweiterung_negativAlsAufgabenguenstig"></param>
    /// <returns></returns>
    internal bool IsIm(
        in Dreieck3D bereich,
        Vorzeichensoffenintervallstelle<double> nullerweiterung_negativAlsAufgabenguenstig = default)
    {
        // All three vectors start at P0. Only dot products are used, so a point off the triangle's
        // plane is judged by its perpendicular foot, and a point straight above the triangle
        // counts as inside.
        var p0P1 = bereich.P0.VektorZu(bereich.P1);
        var p0P2 = bereich.P0.VektorZu(bereich.P2);
        var p0P = bereich.P0.VektorZu(this);

        var dotP0P1_P0P1 = Vektor3D.DotProdukt(p0P1, p0P1);
        var dotP0P1_P0P2 = Vektor3D.DotProdukt(p0P1, p0P2);
        var dotP0P2_P0P2 = Vektor3D.DotProdukt(p0P2, p0P2);
        var dotP0P_P0P1 = Vektor3D.DotProdukt(p0P, p0P1);
        var dotP0P_P0P2 = Vektor3D.DotProdukt(p0P, p0P2);

        var ToleranzGrenze = nullerweiterung_negativAlsAufgabenguenstig.Wert;

        // This is the Gram determinant |P0P1|² · |P0P2|² - (P0P1 · P0P2)², the squared length of
        // the cross product. It is zero when the three corners are collinear or coincide, and the
        // two divisions below need it to be nonzero.
        var durchP0P2_Hoehe = dotP0P1_P0P1 * dotP0P2_P0P2 - dotP0P1_P0P2 * dotP0P1_P0P2;
        if (durchP0P2_Hoehe == 0.0)
            return false;

        // The determinant is never negative, so this check only acts for a positive bound, where
        // it also rejects very thin triangles.
        if (durchP0P2_Hoehe < ToleranzGrenze)
            return false;

        // u is the weight of P1 and v the weight of P2, and 1 - u - v is the weight of P0.
        // Example: P0 (0,0,0), P1 (1,0,0), P2 (0,1,0) and the point (0.25,0.25,0) give the dot
        // products 1, 0, 1, 0.25 and 0.25. The determinant is 1, u = v = 0.25 and 1 - u - v = 0.5,
        // so the point lies inside.
        var u = (dotP0P2_P0P2 * dotP0P_P0P1 - dotP0P1_P0P2 * dotP0P_P0P2) / durchP0P2_Hoehe;
        var v = (dotP0P1_P0P1 * dotP0P_P0P2 - dotP0P1_P0P2 * dotP0P_P0P1) / durchP0P2_Hoehe;

        // The same bound applies to all three weights. With 0, points on an edge or a corner count
        // as inside. A negative bound also accepts points slightly outside, and a positive one
        // demands a margin inside.
        return ((1.0 - u - v >= ToleranzGrenze) && (u >= ToleranzGrenze) && (v >= ToleranzGrenze));
    }


    /// <summary>
    /// <see cref="AbstandZur(Ebenengleichung)"/> == 0
    /// </summary>
    /// <param name="ebene"></param>
    /// <param name="dezimal"></param>
    /// <returns></returns>
    public bool IsAuf(in Ebenengleichung ebene, HexadezNumSys dezimal)
    {
        // AbstandZur divides the plane equation's value by ebene.Vektorbetrag(), so the rounding
        // below acts on that scaled value, not on the raw equation result.
        var dist = this.AbstandZur(ebene);
        // The numeric value of dezimal is used as the number of decimal places. The point counts
        // as on the plane when the rounded distance is 0; with 3 places, a distance of 0.0004
        // passes and 0.0006 does not.
        return Zahlen_.Gerundet(dist.Abs(), (byte)dezimal) == 0;
    }


    /// <summary>
    /// Liegt auf <paramref name="ebene"/>, wenn der Abstand höchstens
    /// <paramref name="zulAbstandZurEbene"/> beträgt.
    /// </summary>
    /// <param name="ebene"></param>
    /// <param name="zulAbstandZurEbene"></param>
    /// <returns></returns>
    public bool IsAuf(in Ebenengleichung ebene, TasksguenstigeToleranz<double> zulAbstandZurEbene)
        => this.AbstandZur(ebene).Abs() <= zulAbstandZurEbene.Tolerance;

    /// <summary>
    /// Punkt auf <paramref name="linie"/>.
    /// </summary>
    /// <param name="linie"></param>
    /// <param name="absToleranz"></param>
    /// <returns></returns>
    public bool IsAn(in Linie3D linie, double absToleranz = 0.01)
    {
        // The per-axis range checks come first, so points outside the segment's box, widened by
        // absToleranz, return before any square root is taken.
        bool isXZw = Zahlen_.IsZwischenT(this.X, linie.P0.X, linie.P1.X, absToleranz);
        bool isYZw = Zahlen_.IsZwischenT(this.Y, linie.P0.Y, linie.P1.Y, absToleranz);
        bool isZZw = Zahlen_.IsZwischenT(this.Z, linie.P0.Z, linie.P1.Z, absToleranz);

        if (isXZw == false || isYZw == false || isZZw == false)
            return false;

        // The lanes hold the segment length, a filler 0, and the distances to P0 and P1. One
        // vector square root computes all of them, and only the upper half, lanes 2 and 3, is
        // summed next.
        Vector256<double> vektorVergleich =
            Vector256.Sqrt
            (
                Vector256.Create(linie.Laengenquadrat(), 0.0, this.AbstandsquadratZum(linie.P0), linie.P1.AbstandsquadratZum(this))
            );

        // Punkt liegt dann "in der Mitte", wenn addieren_D_AbständeZumPunkt - Länge nahe 0
        double differenz = Math.Abs(vektorVergleich[0] - SIMD.Sum(vektorVergleich.GetUpper()));

        // By the triangle inequality the two distances add up to at least the length, and to
        // exactly the length only on the segment. The tolerance bounds this detour, not the
        // perpendicular distance. Segment (0,0,0)-(4,0,0) and point (2,0.1,0) give distances of
        // about 2.0025 each and a difference of 0.005, so the point passes at 0.01 although it is
        // 0.1 off the line.
        return (differenz <= absToleranz);
    }


    /// <summary>
    /// Absolutierter <see cref="AbstandZurGleichungVon(Linie3D)"/>.
    /// </summary>
    /// <param name="linie"></param>
    /// <returns></returns>
    public double AbsAbstandZurGleichungVon(in Linie3D linie)
        => Math.Abs(this.AbstandZurGleichungVon(linie));


    /// <summary>
    /// Abstand zur Geraden als Gleichung. 
    /// </summary>
    /// <param name="l"></param>
    /// <returns></returns>
    internal double AbstandZurGleichungVon(in Linie3D l)
    {
        // Both vectors run from this point to the line's end points. Their cross product is as
        // long as twice the triangle's area, and dividing that by the base gives the height, which
        // is the distance to the unbounded line.
        var vO_P0 = this.VektorZu(l.P0);
        var vO_P1 = this.VektorZu(l.P1);
        // The squares are divided first, so only one root is needed. Example: line (0,0,0)-(4,0,0)
        // and point (2,3,0) give the cross product (0,0,12), then 144 / 16 = 9 and a distance of
        // 3. With P0 equal to P1 this becomes 0/0 and yields NaN.
        return Math.Sqrt
        (
            Vektor3D.KreuzProdukt(vO_P0, vO_P1).Betragsquadrat() / l.Laengenquadrat()
        );
    }


    /// <summary>
    /// Nullpunkt.
    /// </summary>
    /// <returns></returns>
    public static Punkt3D Nullpt() => default(Punkt3D);


    /// <summary>
    /// Ortsvektor bzw OP.
    /// </summary>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Vektor3D Ortsvektor() => new(this.X, this.Y, this.Z);



    /// <summary>
    /// Ortsvektor in XY-Ebene.
    /// </summary>
    /// <returns></returns>
    public Vektor OrtsvektorXY() => new Vektor(this.X, this.Y);



    /// <summary>
    /// Vektor zum Punkt.
    /// </summary>
    /// <param name="p1"></param>
    /// <returns></returns>
    public Vektor3D VektorZu(in Punkt3D p1)
        => new(p1.X - this.X, p1.Y - this.Y, p1.Z - this.Z);




    /// <summary>
    /// +
    /// </summary>
    /// <param name="einheitsrichtungMalEntfernung"></param>
    /// <returns></returns>
    private Punkt3D NaechsterInRichtung(in Vektor3D einheitsrichtungMalEntfernung)
        => (this + einheitsrichtungMalEntfernung);



    /// <summary>
    /// Projektion des Punktes auf <paramref name="plane"/>; bestimmt über
    /// einen Punkt auf der Ebene und die <see cref="Ebene.Normal"/>.
    /// </summary>
    /// <param name="plane"></param>
    /// <returns></returns>
    [NichtVoelligGetestet(null)]
    public Punkt3D ProjektionAufGleichungVon(in Ebene plane)
    {
        ref readonly var thisObj = ref this;
        ref readonly var aufpunkt = ref this;

        var punktAufEbene = plane.PunktDarauf();
        // ov points from this point to a point of the plane. Only its part along the normal
        // reaches the plane; the rest runs within it.
        var ov = aufpunkt.VektorZu(punktAufEbene);
        var (naechsterEntfernt, wert) = ov.ProjektionAuf(plane.Normal);
        // Adding that part to this point gives the perpendicular foot. Example: plane z = 2, point
        // (1,1,5) and plane point (0,0,2) give ov (-1,-1,-3), the normal part (0,0,-3) and the
        // result (1,1,2).
        return thisObj.NaechsterInRichtung(naechsterEntfernt);
    }


    /// <summary>
    /// Projektion des Punktes auf die Ebene.
    /// </summary>
    /// <param name="plane">Ebene</param>
    /// <param name="aufpunkt">Punkt auf der Ebene</param>
    /// <returns></returns>
    public Punkt3D ProjektionAufGleichungVon(in Ebene plane, in Punkt3D aufpunkt)
    {
        ref readonly var thisObj = ref this;
        // aufpunkt must lie on plane. Otherwise the result lands on the parallel plane through
        // aufpunkt, not on plane itself.
        var ov = this.VektorZu(aufpunkt);
        var (naechsterEntfernt, wert) = ov.ProjektionAuf(plane.Normal);
        return thisObj.NaechsterInRichtung(naechsterEntfernt);
    }



    /// <summary>
    /// Lot von <see langword="this"/>-Punkt auf <paramref name="ziel"/>.
    /// </summary>
    /// <param name="ziel"></param>
    /// <returns></returns>
    internal Linie3D LotZur(in Linie3D ziel)
    {
        ref readonly var p0 = ref this;
        // The perpendicular starts at this point itself and ends at the point obtained by
        // projecting it onto ziel with the tolerance 1E-6.
        var p1 = this.ProjektionAufGleichungVon(ziel, (RechtsoffenIntervall01stelle<double>)1E-6, false);
        return new(p0, p1, -1);
    }

} 
