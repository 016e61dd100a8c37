/*
 * An axis-aligned rectangle as an immutable value holding its four bounds. It can be built from
 * explicit bounds, from bound pairs, or from the extremes of points or lines, with an optional
 * margin that moves every side outward. Corners and edges are produced counterclockwise, starting
 * at the top-left corner. This puts the bottom-left corner at index 1. Overlap handling classifies
 * two rectangles by which corners lie inside or on the other (Schnittart), and UeberlappungMit
 * builds the overlap rectangle from those collected corners. Rounding, resizing and shifting
 * return new instances.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Intrinsics;

namespace Melmeren;

/// <summary>
/// Rechteck, dessen Liniensegmente auf den x,y-Achsen liegen.
/// </summary>
public readonly partial struct Rechteck : IEquatable<Rechteck>, IComparable<Rechteck>
{
   /// <summary>
   /// Declared as Xmin, Ymax, Xmax, Ymin, but every constructor takes its bounds in the order
   /// x-min, x-max, y-min, y-max.
   /// </summary>
   public readonly double Xmin, Ymax, Xmax, Ymin;

   /// <summary>
   /// Es wird immer der Gegenuhrzeigersinn-Primärindex der Knoten in ihrem Polygonzug verwendet.
   /// </summary>
   public const byte KnotenindexUntenlinks = 1, Knotenanzahl = 4, Kantenanzahl = 4;

   /// <summary>
   /// Set to true only by the private constructor, which every other constructor chains to. A
   /// default(Rechteck) therefore reads false, which separates it from a constructed zero-sized
   /// rectangle.
   /// </summary>
   public bool Instanziiert { get; init; }

   /// <summary>
   /// Only sets the flag. The chaining constructor overwrites the zeroed bounds afterwards.
   /// </summary>
   private Rechteck(bool _) { Xmin = 0; Ymax = 0; Xmax = 0; Ymin = 0; Instanziiert = true; }
   /// <summary>
   /// A nonzero margin moves each side outward by that amount. For example, xMin 0, xMax 10 and
   /// offset 2 give -2..12, so the width grows by twice the offset. A negative offset shrinks the
   /// rectangle, and nothing checks that min stays below max.
   /// </summary>
   public Rechteck(double xMin, double xMax, double yMin, double yMax, double offsetmasz = 0.0) : this(true)
   {
      if (offsetmasz == 0) (Xmin, Xmax, Ymin, Ymax) = (xMin, xMax, yMin, yMax);
      else (Xmin, Xmax, Ymin, Ymax) = (xMin - offsetmasz, xMax + offsetmasz, yMin - offsetmasz, yMax + offsetmasz);
   }
   /// <summary>
   /// Same margin rule as the scalar constructor, applied after copying the two bound pairs.
   /// </summary>
   public Rechteck(in Grenzwerte<double> x, in Grenzwerte<double> y, double offsetmasz = 0.0) : this(true)
   {
      Xmin = x.Min; Xmax = x.Max; Ymin = y.Min; Ymax = y.Max;
      if (offsetmasz != 0)
         (Xmin, Xmax, Ymin, Ymax) = (Xmin - offsetmasz, Xmax + offsetmasz, Ymin - offsetmasz, Ymax + offsetmasz);
   }
   /// <summary>
   /// Lanes are read as [Xmin, Xmax, Ymin, Ymax], the layout GrenzenX_Y and Koordinatenachsfolge
   /// produce, so Gerundet can round-trip through a vector.
   /// </summary>
   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   Rechteck(in Vector256<double> xminmax_yminmax) : this(xminmax_yminmax[0], xminmax_yminmax[1], xminmax_yminmax[2], xminmax_yminmax[3])
   { }
   public Rechteck(Punkt[] knoten) : this(true)
   {
      Initialize(knoten.AsSpan(), out Xmin, out Xmax, out Ymin, out Ymax);
   }
   public Rechteck(List<Punkt> knoten) : this(true)
   {
      // CollectionsMarshal.AsSpan reads the list's backing storage directly, so the list must not
      // change size while the bounds are computed.
      Initialize(CollectionsMarshal.AsSpan(knoten), out Xmin, out Xmax, out Ymin, out Ymax);
   }

   /// <summary>
   /// Returns the bounds through out parameters so the constructors can assign their readonly
   /// fields straight from the extremes of the points.
   /// </summary>
   static void Initialize(Span<Punkt> punkte, out double Xmin, out double Xmax, out double Ymin, out double Ymax)
   {
      (Grenzwerte<double> xvalMinMax, var yvalMinMax) = Punkte_.Koordinatengrenze(punkte, Punkt.XKoordSelektor, Punkt.YKoordSelektor);
      Xmin = xvalMinMax.Min; Xmax = xvalMinMax.Max; Ymin = yvalMinMax.Min; Ymax = yvalMinMax.Max;
   }
   public Rechteck(Span<Punkt> punkte, double offsetmasz = 0) : this(true)
   {
      Initialize(punkte, out Xmin, out Xmax, out Ymin, out Ymax);

      if (offsetmasz != 0)
      {
         // Widens all four sides by the margin after the extremes are known, exactly like the
         // scalar constructor.
         double o = offsetmasz;
         Xmin -= o; Xmax += o; Ymin -= o; Ymax += o;
      }
   }
   public Rechteck(Punkt3D[] knoten_wirdNichtGeandert) : this(true)
   {
      //ACHTUNG: Sortieren array der Punkte geändert, selbst wenn übergeben, CloneValueType
      Span<Punkt3D> s = stackalloc Punkt3D[knoten_wirdNichtGeandert.Length];
      // Sorting works on a stack copy so that the caller's array keeps its order. The stack buffer
      // is as long as the input array.
      knoten_wirdNichtGeandert.CloneValueTypes(ref s);

      // First and last element after each sort are taken as the extremes on that axis. Z is
      // ignored.
      s.SortBy(IKoord<Punkt3D>.XKoordSelektor, false);
      Xmin = s.First().X;
      Xmax = s.Last().X;

      s.SortBy(IKoord<Punkt3D>.YKoordSelektor, false);
      Ymin = s.First().Y;
      Ymax = s.Last().Y;
   }
   /// <summary>
   /// Only each line's start point is read. For a closed chain of lines, every vertex is the start
   /// of some line, so these bounds cover all vertices.
   /// </summary>
   public Rechteck(Span<Linie> linien) : this(true)
   {
      (Grenzwerte<double> xvalMinMax, var yvalMinMax) = Punkte_.Koordinatengrenze(linien,
         Linie.SelektorP0X, Linie.SelektorP0Y);
      Xmin = xvalMinMax.Min; Xmax = xvalMinMax.Max; Ymin = yvalMinMax.Min; Ymax = yvalMinMax.Max;
   }

   /// <summary>
   /// Writes the edges counterclockwise, each ending where the next begins. The span needs at least
   /// four slots, and every edge carries the same id.
   /// </summary>
   public void Kanten(ref Span<Linie> _4Kanten, int id = -1)
   {
      _4Kanten[0] = new Linie(new Punkt(Xmin, Ymax), new Punkt(Xmin, Ymin), id);   // Linke Kante
      _4Kanten[1] = new Linie(new Punkt(Xmin, Ymin), new Punkt(Xmax, Ymin), id); // Untere Kante
      _4Kanten[2] = new Linie(new Punkt(Xmax, Ymin), new Punkt(Xmax, Ymax), id);  // Rechte Kante
      _4Kanten[3] = new Linie(new Punkt(Xmax, Ymax), new Punkt(Xmin, Ymax), id); // Obere Kante
   }
   /// <summary>
   /// Compares the bounds exactly and ignores Instanziiert, so default equals new Rechteck(0, 0, 0,
   /// 0).
   /// </summary>
   public static bool operator ==(in Rechteck r0, in Rechteck r2) => r0.Xmin == r2.Xmin && r0.Xmax == r2.Xmax && r0.Ymin == r2.Ymin && r0.Ymax == r2.Ymax;

   public static bool operator !=(in Rechteck r0, in Rechteck r2) => r0.Xmin != r2.Xmin || r0.Xmax != r2.Xmax || r0.Ymin != r2.Ymin || r0.Ymax != r2.Ymax;

   #region override equals/gethashcode; CompareTo

   public override bool Equals(object? obj) => obj is Rechteck r && Equals(in r);
   /// <summary>
   /// Hashes the same four bounds that == compares, without the flag.
   /// </summary>
   public override int GetHashCode() => HashCode.Combine(Xmin, Xmax, Ymin, Ymax);

   /// <summary>
   /// Orders by area alone. A 2x3 and a 1x6 rectangle compare as 0 although != is true for them.
   /// </summary>
   public int CompareTo(Rechteck r2) => Flaeche().CompareTo(r2.Flaeche());
   #endregion override equals/gethashcode

   /// <summary>
   /// Same lane layout as GrenzenX_Y.
   /// </summary>
   internal Vector256<double> Koordinatenachsfolge() => Vector256.Create(Xmin, Xmax, Ymin, Ymax);

   /// <summary>
   /// Same counterclockwise edges as Kanten(ref Span), returned by value in a four-slot inline
   /// array.
   /// </summary>
   public InlineArray4<Linie> Kanten_( int id = -1) => _Inlinesammlungsausdruecke.Create4(
      new Linie(new Punkt(Xmin, Ymax), new Punkt(Xmin, Ymin), id),   // Linke Kante
      new Linie(new Punkt(Xmin, Ymin), new Punkt(Xmax, Ymin), id), // Untere Kante
    new Linie(new Punkt(Xmax, Ymin), new Punkt(Xmax, Ymax), id),  // Rechte Kante
      new Linie(new Punkt(Xmax, Ymax), new Punkt(Xmin, Ymax), id)); // Obere Kante

   /// <summary>
   /// Each edge is paired with the inclination of its axis, not of its direction of travel. The
   /// left edge runs downward and the top edge leftward, yet they get π/2 and 0.
   /// </summary>
   public InlineArray4<LinienParallelitaet> Edges_InklinationQI_II(int id = -1) =>
      _Inlinesammlungsausdruecke.Create4(
         new LinienParallelitaet(new Linie(new Punkt(Xmin, Ymax), new Punkt(Xmin, Ymin), id), Mathe_.HalberPi),   // Linke Kante
         new LinienParallelitaet(new Linie(new Punkt(Xmin, Ymin), new Punkt(Xmax, Ymin), id), Mathe_.Radianten0),
         // Untere Kante
         new LinienParallelitaet(new Linie(new Punkt(Xmax, Ymin), new Punkt(Xmax, Ymax), id), Mathe_.HalberPi),    // Rechte Kante
         new LinienParallelitaet(new Linie(new Punkt(Xmax, Ymax), new Punkt(Xmin, Ymax), id), Mathe_.Radianten0));
   // Obere Kante
   /// <summary>
   /// Gegenuhrzeigersinnig.
   /// </summary>
   public IEnumerable<OrthoLinie> Kanten()
   {
      // Lazily yields the edges left, bottom, right, top. Each enumeration rebuilds them from the
      // current bounds.
      yield return LinkeKante();
      yield return UntereKante();
      yield return RechteKante();
      yield return ObereKante();
   }
   public InlineArray4<Punkt> Knoten()
   {
      // The inline array has exactly four slots, so the span overload writes into it without
      // replacing the buffer.
      InlineArray4<Punkt> res = default;
      Span<Punkt> speicher = res.AsSpan();
      Knoten(ref speicher);
      return res;
   }
   /// <summary>
   /// Gegenuhrzeigersinnig.
   /// </summary>
   public void Knoten(ref Span<Punkt> _4Speicherpool)
   {
      // A buffer shorter than four is replaced by a new heap array visible to the caller through
      // ref. A longer buffer keeps its slots beyond index 3 unchanged.
      if (_4Speicherpool.Length < 4) _4Speicherpool = new Punkt[4];
      _4Speicherpool[0] = new Punkt(Xmin, Ymax);
      _4Speicherpool[1] = new Punkt(Xmin, Ymin);
      _4Speicherpool[2] = new Punkt(Xmax, Ymin);
      _4Speicherpool[3] = new Punkt(Xmax, Ymax);
   }
   /// <summary>
   /// Masks the quadrant number to its low two bits, so it maps onto corner indices 0–3. For
   /// example, a quadrant value of 5 yields index 1 and 4 yields 0.
   /// </summary>
   [Ermittlung("Gemäß KnotenindexUntenlinks")]
   public static Index Radialzeigerursprungsknoten(Winkel<double> orientierung) =>
      (Index)((int)orientierung.Quadrant() & 3);
   /// <summary>
   /// Rect darf keine außer der abgeleiteten Eigenschaften hinaus aufspeichern, solang<br/>
   /// die Eigenschaften vom aktuellen Rect sich nicht ändern.
   /// </summary>
   public OrientRechteck Orientierbares() => new(UntenLinks(), Breite, Hoehe);
   /// <summary>
   /// Vertices are passed counterclockwise from the top-left corner, copied into a new array.
   /// </summary>
   public Polygon ToPolygon(int id = -1) => new Polygon(Knoten().ToArray(), id);
   /// <summary>
   /// Both parallel sides get the same bounds, so the resulting trapezoid has the rectangle's
   /// shape. For horizontal parallel sides the x and y roles are swapped and the flag is false.
   /// </summary>
   internal Trapez ToTrapez(bool paraKanteIsVert)
   {
      if (paraKanteIsVert) return new Trapez(Xmin, Xmax, Ymax, Ymin, Ymax, Ymin, true);
      return new Trapez(Ymin, Ymax, Xmax, Xmin, Xmax, Xmin, false);
   }
   /// <summary>
   /// Radius is half the diagonal around the center. For example, a 6x8 rectangle has diagonal 10,
   /// giving radius 5.
   /// </summary>
   public Kreisbogen Umkreis() => new(0.5 * Diagonallaenge(), Mitte());
   /// <summary>
   /// Returns the bounding box of both rectangles, not their area union. A spanning 0..1 and B
   /// spanning 5..6 on x give 0..6, which includes the gap.
   /// </summary>
   public static Rechteck Vereinigung(in Rechteck A, in Rechteck B) =>
      new(Math.Min(A.Xmin, B.Xmin), Math.Max(A.Xmax, B.Xmax), Math.Min(A.Ymin, B.Ymin), Math.Max(A.Ymax, B.Ymax));
   #region Relative Lage/Koordinaten
   /// <summary>
   /// Midpoint of each axis range.
   /// </summary>
   public Punkt Mitte() => new((Xmax + Xmin) * 0.5, (Ymax + Ymin) * 0.5);
   public double MitteX() => (Xmax + Xmin) * 0.5;
   public double MitteY() => (Ymax + Ymin) * 0.5;
   public Punkt ObenLinks() => new Punkt(Xmin, Ymax);
   public Punkt UntenLinks() => new Punkt(Xmin, Ymin);
   public Punkt UntenRecht() => new Punkt(Xmax, Ymin);
   public Punkt ObenRecht() => new Punkt(Xmax, Ymax);
   /// <summary>
   /// Runs left to right, while the counterclockwise edge lists run the top edge right to left.
   /// </summary>
   public Linie TopEdge() => new Linie(Xmin, Ymax, Xmax, Ymax);
   /// <summary>
   /// The OrthoLinie forms pass the fixed coordinate first, then the other axis from max to min.
   /// The flag is true only for the two vertical edges.
   /// </summary>
   public OrthoLinie ObereKante() => new OrthoLinie(Ymax, Xmax, Xmin, false);
   public Linie BtmEdge() => new Linie(Xmin, Ymin, Xmax, Ymin);
   public OrthoLinie UntereKante() => new OrthoLinie(Ymin, Xmax, Xmin, false);
   public Linie RightEdge() => new Linie(Xmax, Ymax, Xmax, Ymin);
   public OrthoLinie RechteKante() => new OrthoLinie(Xmax, Ymax, Ymin, true);
   public Linie LeftEdge() => new Linie(Xmin, Ymax, Xmin, Ymin);
   public OrthoLinie LinkeKante() => new OrthoLinie(Xmin, Ymax, Ymin, true);
   /// <summary>
   /// With xAxis true, the result is the horizontal line at mid-height spanning the full width.
   /// Otherwise it is the vertical line at mid-width.
   /// </summary>
   public Linie Symmetrieachse(bool xAxis)
   {
      if (xAxis) return new Linie(Xmin, MitteY(), Xmax, MitteY());
      return new Linie(MitteX(), Ymin, MitteX(), Ymax);
   }
   /// <summary>
   /// Ends of the rising diagonal, bottom-left and top-right.
   /// </summary>
   public (Punkt Deg0, Punkt Deg180) Diagonalknoten() => (UntenLinks(), ObenRecht());
   #endregion relLage/Koordinaten
   #region Inhalt
   /// <summary>
   /// Negative when min exceeds max, which a large negative margin can produce, since no
   /// constructor checks ordering.
   /// </summary>
   public double Hoehe => Ymax - Ymin;
   public double Breite => Xmax - Xmin;
   public Abmessungen<double> Abmessungen() => new(Breite, Hoehe);
   public double Diagonallaenge() => Math.Sqrt(Diagonallaengenquadrat());
   /// <summary>
   /// Sum of squared width and height. A 3x4 rectangle gives 25.
   /// </summary>
   public double Diagonallaengenquadrat() => Math.Pow(Breite, 2) + Math.Pow(Hoehe, 2);
   /// <summary>
   /// Also the sole key for CompareTo.
   /// </summary>
   public double Flaeche() => Breite * Hoehe;
   internal double AbsMinDiagonalwinkel() => Rechteck.AbsMinDiagonalwinkel(Breite, Hoehe);

   /// <summary>
   /// Takes the arctangent of the ratio VerhaeltisMinMax gives for the two side lengths. If that is
   /// shorter over longer, sides 3 and 4 give atan(0.75) ≈ 0.6435, and the result never exceeds
   /// π/4.
   /// </summary>
   internal static double AbsMinDiagonalwinkel(double seitenlaenge, double andereSeitenlaenge)
   {
      Grenzwerte<double> ggrenz = Grenzwerte<double>.New_Checked(seitenlaenge, andereSeitenlaenge);
      return Math.Atan(Bereichsgrenzen_.VerhaeltisMinMax(ggrenz));
   }

   /// <summary>
   /// The factor is 1 ± 2·shift/dimension, with the sign coming from the axis flag. A width of 10
   /// pushed out by 1 on each side becomes 12, giving a factor of 1.2.
   /// </summary>
   public static Faktor<double> SkalierungZumEckenrueckschieben(double urspruenglicheAbmessung,
      double angewendeteVerschiebung, bool achsePositivNachKartesisch = true)
         => 1 + achsePositivNachKartesisch.NonzeroSign() * 2 * angewendeteVerschiebung / urspruenglicheAbmessung;
   /// <summary>
   /// Keeps the bottom-left corner fixed and scales width and height by the fractions. A 10x4
   /// rectangle with 0.5 and 0.25 becomes 5x1.
   /// </summary>
   public Rechteck Lerp(Intervall01stelle<double> anteilBreite, Intervall01stelle<double> anteilHoehe) =>
      new(Xmin, Xmin + Breite * anteilBreite, Ymin, Ymin + Hoehe * anteilHoehe);
   public Range Bereich(bool xsi) => xsi ? new Range(Xmin, Xmax) : new Range(Ymin, Ymax);
   #endregion
   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   public Grenzwerte<double> Grenze(bool xsi) => xsi ? new(Xmin, Xmax) : new(Ymin, Ymax);
   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   Vector256<double> GrenzenX_Y() => Vector256.Create(Xmin, Xmax, Ymin, Ymax);
   internal double Max(bool xsi) => xsi ? Xmax : Ymax;
   internal double Min(bool xsi) => xsi ? Xmin : Ymin;
   /// <summary>
   /// Ungültig, wenn die Rechteckfläche = 0.
   /// </summary>
   public bool IsUngueltig() => Xmax == Xmin || Ymax == Ymin;
}

/// <summary>
/// Funktionalitäten
/// </summary>
readonly partial struct Rechteck
{
   /// <summary>
   /// Only the lines' start points are tested, as vertices.
   /// </summary>
   public static bool IsRechteck(Span<Linie> polygon) => IsRechteck(polygon, Linie.SelektorP0X, Linie.SelektorP0Y);
   public static bool IsRechteck(Span<Punkt> polygon) => IsRechteck(polygon, Punkt.XKoordSelektor, Punkt.YKoordSelektor);
   /// <summary>
   /// Exact test for an axis-aligned rectangle. Vertex 0's x and y must each occur on exactly two
   /// vertices, and so must those of the opposite vertex 2. For (0,1),(0,0),(1,0),(1,1), each count
   /// is 2. A degenerate set with all x equal fails, because its count is 4.
   /// </summary>
   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   public static bool IsRechteck<TPunkt>(Span<TPunkt> polygon, Func<TPunkt, double> xKoordSelektor, Func<TPunkt, double> yKoordSelektor)
      => polygon.Length == 4
      && polygon.Count(xKoordSelektor, xKoordSelektor(polygon[0])) == 2 //Seite 1, Seite 3.
      && polygon.Count(yKoordSelektor, yKoordSelektor(polygon[0])) == 2 //Seite 1, Seite 3.
      && polygon.Count(xKoordSelektor, xKoordSelektor(polygon[2])) == 2 //Seite 2, Seite 4.
      && polygon.Count(yKoordSelektor, yKoordSelektor(polygon[2])) == 2; //Seite 2, Seite 4.
   public static bool IsRechteckig(Span<Linie> polygon, double abstoleranz)
   {
      if (polygon.Length != 4) return false;
      // Diagonals join vertices 0–2 and 1–3 of each line's start point.
      Linie diagonaleA = new Linie(polygon[0].P0, polygon[2].P0),
         diagonaleB = new Linie(polygon[1].P0, polygon[3].P0);
      return IsRechteckig(diagonaleA, diagonaleB, abstoleranz);
   }
   public static bool IsRechteckig(Span<Punkt> polygon, double abstoleranz)
   {
      if (polygon.Length != 4) return false;
      // Diagonals join vertices 0–2 and 1–3.
      Linie diagonaleA = new Linie(polygon[0], polygon[2]),
         diagonaleB = new Linie(polygon[1], polygon[3]);
      return IsRechteckig(diagonaleA, diagonaleB, abstoleranz);
   }
   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   static bool IsRechteckig(in Linie diagonaleA, in Linie diagonaleB, double abstoleranz)
   {
      // First requires vertices 0 and 1 (the diagonal starts) to share x or y within the
      // tolerance, so the first edge is axis-parallel.
      if (Zahlen_.EqualsApprox(diagonaleA.P0.X, diagonaleB.P0.X, abstoleranz)
         || Zahlen_.EqualsApprox(diagonaleA.P0.Y, diagonaleB.P0.Y, abstoleranz))
      {
         // Diagonals that share a midpoint and have equal length make the quadrilateral a
         // rectangle. For (0,1),(0,0),(1,0),(1,1), both midpoints are (0.5,0.5) and both lengths
         // are √2.
         Punkt diagAMitte = diagonaleA.Mitte(), diagBMitte = diagonaleB.Mitte();
         if (diagAMitte.Equals(diagBMitte, abstoleranz)) return Linie.LaengenGleich(diagonaleA, diagonaleB, abstoleranz);
      }
      return false;
   }
   /// <summary>
   /// Nur wenn nicht bereits das Polygon zu einem achsenausgerichteten Rachteck gehört.<br/>
   /// Irregulären, konvexen Vierknoter finden, der die Eigenschaften eines Achsenausgerichteten Rechtecks haben könnte.<br/>
   /// Eigentlich ein Optimierungsversuch, aber undemnächst. Mit ermittelten "Nachbarknotenindizes" für richtige Anwendung der Werte.
   /// </summary>
   /// <param name="ausgetauschteNachbarknoten">Default ist ungültig für Indices und einzig mit passend vertauschten Werten sinnvoll erneuert.</param>
   internal static bool IsRechteckig(Span<Punkt> polygon, double abstoleranz,
      out Indexfolge ausgetauschteNachbarknoten)
   {
      // Stays invalid when the polygon passes without a swap or never passes.
      ausgetauschteNachbarknoten = Indexfolge.DefaultUngueltig();
      if (IsRechteckig(polygon, abstoleranz)) return true;
      // Guards the swap loop, which indexes four vertices.
      if (polygon.Length != 4) return false;

      //Danach passend tauschen, damit alle 4 Optionen, eine davon erfüllt erfasst werden.
      int knoten2Tr = 0, knoten3Tr = Knotenanzahl - 1;
      while (knoten2Tr < Knotenanzahl)
      {
         // The swap modifies the caller's span. It is undone only on failure, so after a match the
         // caller holds the reordered vertices, and the swapped pair is reported.
         polygon.Swap(knoten3Tr, knoten2Tr);
         if (IsRechteckig(polygon, abstoleranz))
         {
            ausgetauschteNachbarknoten = new Indexfolge((Index)knoten3Tr, (Index)knoten2Tr);
            return true;
         }
         polygon.Swap(knoten3Tr, knoten2Tr);

         knoten3Tr = knoten2Tr++;
      }
      return false;
   }
   /// <summary>
   /// Vertex indices 0 and 2, the same pair that forms the first diagonal in IsRechteckig.
   /// </summary>
   internal static (QuaternaryNumSys, QuaternaryNumSys) Anfangsdiagonalindexe => (QuaternaryNumSys.N0, QuaternaryNumSys.N2);
   #region Schnitt-Operationen
   #region SchnittBezogen
   #region EinRectIm/Am
   /// <summary>
   /// Fills the buffer with the source rectangle's corners. Every slot of the buffer is then
   /// tested, so callers pass exactly four slots. Each hit is tagged with quellindex.
   /// </summary>
   internal static void EckenImRechteck(in Rechteck container, Span<Punkt> quellknotenpuffer, in Rechteck quellknoten, int quellindex,
      List<Punkt_Index> befundsammlung, bool checkPunktAufPoly)
   {
      // quellknotenpuffer is a by-value copy here, so a replacement array from Knoten stays local.
      quellknoten.Knoten(ref quellknotenpuffer);
      foreach (ref Punkt punkt in quellknotenpuffer)
            if (punkt.IsIm(container, checkPunktAufPoly)) befundsammlung.Add(new Punkt_Index(punkt, quellindex));
   }
   internal static void EckenAmRechteck(in Rechteck referenzgrenze, Span<Punkt> quellknotenpuffer, in Rechteck quellknoten, int quellindex,
      List<Punkt_Index> befundsammlung)
   {
      // Same pattern as EckenImRechteck, but collects corners lying on the reference rectangle.
      quellknoten.Knoten(ref quellknotenpuffer);
      foreach (ref Punkt punkt in quellknotenpuffer)
         if (punkt.IsAm(referenzgrenze))
         {
            befundsammlung.Add(new Punkt_Index(punkt, quellindex));
         }
   }

   #endregion EinRectIm/Am
   /// <summary>
   /// Edges are tried left, bottom, right, top, and the first crossing with any edge of rect1 wins.
   /// erfolg stays false and the default point is returned when none is found.
   /// </summary>
   internal Punkt SchnittPtAm(in Rechteck rect1, out bool erfolg)
   {
      Span<Linie> theEdges = stackalloc Linie[Kantenanzahl],
         otherEdges = stackalloc Linie[Kantenanzahl];
      Kanten(ref theEdges); rect1.Kanten(ref otherEdges);
      erfolg = false;
      foreach (Linie thisEdge in theEdges)
         if (thisEdge.SchneidetEineVon(otherEdges, out var daSchnittpt)) { erfolg = true; return daSchnittpt; }
      return default;
   }
   /// <summary>
   /// Liefert die Überlappung aus 1 oder 2 im aktuellen enthaltenen Knoten - bzw.<br/>
   /// Wenn eines das andere nicht schneidet, ist das Ergebnisrechteck IsUngueltig.
   /// </summary>
   internal Rechteck UeberlappungMit(in Rechteck rect)
   {
      Ueberschneidung2Rechtecke schnittart = Schnittart(this, rect, out var knotenImAnderenRect, out var knotenAmAnderenRect);
      if(schnittart is Ueberschneidung2Rechtecke.BuendigAn1Kante_1KnotenImAnderen or Ueberschneidung2Rechtecke.BuendigAn2Kanten)
      {
         if (schnittart is Ueberschneidung2Rechtecke.BuendigAn2Kanten) 
         {
            // The buffer is sized by the number of boundary corners that Schnittart accepted for
            // this case.
            Span<Punkt> knotenAm = stackalloc Punkt[knotenAmAnderenRect.Count];
            knotenAmAnderenRect.Select(Punkt_Index.PSelektor, ref knotenAm);
            return new Rechteck(knotenAm);
         }
         Punkt[] knoten = [knotenImAnderenRect[0].P,
            knotenAmAnderenRect[0].P, knotenAmAnderenRect[1].P];
         return new Rechteck(knoten);
      }
      if (schnittart is Ueberschneidung2Rechtecke.JedesHat1KnotenImAnderen)
      {
         Punkt[] knoten = [knotenImAnderenRect[0].P, knotenImAnderenRect[1].P];
         return new Rechteck(knoten);
      }
      if (schnittart is Ueberschneidung2Rechtecke.EinesHat2KnotenImAnderen)
      {
         //Schnittpt einer Kante vom rect, das den anderen schneidet=neuer Punkt. Kein seitenhalber Überstand, dann 2Pt.
         Punkt[] knoten = [knotenImAnderenRect[0].P, knotenImAnderenRect[1].P, SchnittPtAm(rect, out _)];
         return new Rechteck(knoten);
      }
      return default;
   }
   /// <summary>
   /// unsafe is needed for the function-pointer selectors passed to DistinctCountBy. A corner's tag
   /// names its owner: 1 for rect1, 0 for rect0.
   /// </summary>
   internal static unsafe Ueberschneidung2Rechtecke Schnittart(in Rechteck rect0, in Rechteck rect1,
      out List<Punkt_Index> knotenImAnderen, out List<Punkt_Index> knotenAmAnderen)
   {
      // Both outputs must be assigned before the early return.
      knotenImAnderen = [];
      knotenAmAnderen = [];
      if (rect0.IsUngueltig() || rect1.IsUngueltig()) return Ueberschneidung2Rechtecke.Keine;
      // Counts only corners strictly handled by IsIm with the boundary flag false. Boundary
      // contacts are collected separately by SchneidenSichAnKanten.
      if (SchneidenSich(rect0, rect1, out knotenImAnderen, false))
      {
         if (knotenImAnderen.Count == 1)
         {
            // One inside corner plus exactly two boundary corners, from different owners and at
            // different positions, means the rectangles are flush along one edge.
            if (SchneidenSichAnKanten(rect0, rect1, out knotenAmAnderen)
               && knotenAmAnderen.Count == 2
               && knotenAmAnderen.DistinctCountBy(&Punkt_Index.IndexSelektor) == 2
               && knotenAmAnderen.DistinctCountBy(&Punkt_Index.PSelektor) == 2)
               return Ueberschneidung2Rechtecke.BuendigAn1Kante_1KnotenImAnderen;
         } else if (knotenImAnderen.Count == 2)
         {
            // Two inside corners from both owners means each has one in the other. Two from the
            // same owner means one rectangle pokes in with a whole side.
            if (knotenImAnderen.DistinctCountBy(&Punkt_Index.IndexSelektor) == 2)
               return Ueberschneidung2Rechtecke.JedesHat1KnotenImAnderen;
            return Ueberschneidung2Rechtecke.EinesHat2KnotenImAnderen;
         } else if(knotenImAnderen.Count == 4
            && knotenImAnderen.DistinctCountBy(&Punkt_Index.IndexSelektor) == 1)
               return Ueberschneidung2Rechtecke.EinesIsVoelligImAnderen;
      }
      else if (SchneidenSichAnKanten(rect0, rect1, out knotenAmAnderen)
         && knotenAmAnderen.Count == 4
         && knotenAmAnderen.DistinctCountBy(&Punkt_Index.IndexSelektor) == 2
         && knotenAmAnderen.DistinctCountBy(&Punkt_Index.PSelektor) != 4)
         return Ueberschneidung2Rechtecke.BuendigAn2Kanten;
      return Ueberschneidung2Rechtecke.Keine;
   }
   internal static bool SchneidenSich(in Rechteck rect0, in Rechteck rect1, out List<Punkt_Index> knotenImAnderenRect_iInhaber,
      bool checkPunktAufPoly = true)
   {
      knotenImAnderenRect_iInhaber = [];
      Span<Punkt>knotenpuffer = stackalloc Punkt[4];
      // The buffer is shared by both calls, since Knoten overwrites all four slots each time.
      EckenImRechteck(rect0, knotenpuffer, rect1, 1, knotenImAnderenRect_iInhaber, checkPunktAufPoly);
      //Falls knotenImAnderenRect[0].IndexWert==1 bzw. immer falls elem.Index==1, dann doppelt.
      EckenImRechteck(rect1, knotenpuffer, rect0, 0, knotenImAnderenRect_iInhaber, checkPunktAufPoly);
      return knotenImAnderenRect_iInhaber.Count > 0;
   }
   internal static bool SchneidenSichAnKanten(in Rechteck rect0, in Rechteck rect1, out List<Punkt_Index> knotenAmAnderenRect_iInhaber)
   {
      knotenAmAnderenRect_iInhaber = [];
      Span<Punkt>knotenpuffer = stackalloc Punkt[4];
      // Same tagging as SchneidenSich: 1 marks corners of rect1 found on rect0, 0 marks corners of
      // rect0 found on rect1.
      EckenAmRechteck(rect0, knotenpuffer, rect1, 1, knotenAmAnderenRect_iInhaber);
      //Falls knotenAmAnderenRect[0].IndexWert==1 bzw. immer falls elem.Index==1, dann doppelt.
      EckenAmRechteck(rect1, knotenpuffer, rect0, 0, knotenAmAnderenRect_iInhaber);
      return knotenAmAnderenRect_iInhaber.Count > 0;
   }
   #endregion SchnittBezogen
   #endregion Schnitt-Operationen
   #region Verändern
   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   public Rechteck Gerundet(byte anzahlNkommast)
   {
      // Rounds all four bounds at once. The lanes return in the order the private vector
      // constructor expects.
      Vector256<double> vec = GrenzenX_Y();
      Vector256<double> rgebVec = SIMD.Gerundet(vec, anzahlNkommast);
      return new Rechteck(rgebVec);
   }
   /// <summary>
   /// Keeps the center and applies the new size symmetrically. Center (5,5) with 4x2 gives x 3..7
   /// and y 4..6.
   /// </summary>
   public Rechteck ZentriertAngepasstes(in Abmessungen<double> neueAbmessungen)
   {
      Punkt mitte = Mitte();
      double deltaB = neueAbmessungen.Breite * 0.5, deltaH = neueAbmessungen.AliasHoehe * 0.5;
      return new Rechteck(mitte.X - deltaB, mitte.X + deltaB, mitte.Y - deltaH, mitte.Y + deltaH);
   }

   /// <summary>
   /// Uses the center as the fixed point for the scaling overload.
   /// </summary>
   public Rechteck Skaliert(double scaleX, double scaleY) => Skaliert(Mitte(), scaleX, scaleY);

   /// <summary>
   /// Shifts both bounds of each axis by the same amount, keeping the size unchanged.
   /// </summary>
   public Rechteck VerschobenUm(double dx, double dy) => new(Xmin + dx, Xmax + dx, Ymin + dy, Ymax + dy);

   #endregion
   #region Spiegelung

   /// <summary>
   /// Forwards the corner span unchanged to the trapezoid routine, which reflects it in place.
   /// </summary>
   internal static void AnSymmetrieachseSpiegeln<T>(Span<T> rechteckknoten, bool parallelZurErstenKante) where T : IPunkt
   {
      Trapez.AchsengeteiltesAnSymmetrieachseSpiegeln(rechteckknoten, parallelZurErstenKante);
   }

   #endregion Spiegelung
}
