/*
 * Provides planar geometry for pairs of equally oriented parallel edges and for parallelograms.
 * GleichorientierteParallelen holds a start and an end edge, exposes its four corners by index or
 * by reference, and derives legs, gap and cross lines from them. Parallelogramm stores one edge
 * plus the third corner and derives the remaining corner, the diagonals and the area.
 * Parallelenpaar measures collinearity as the shortest distance between two lines.
 */
namespace Melmeren
{
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using static Zahlen_;
	using static System.Math;

	[StructLayout(LayoutKind.Auto)]
    public readonly partial struct GleichorientierteParallelen
	{
		public readonly Linie Startkante;
		public readonly Linie Endkante;
        public const int Knotenanzahl = 4;

		/// <summary>
		/// Shifts both endpoints by absOffset along the normalised perpendicular of the start
		/// direction, so the end edge keeps the same direction and length.
		/// </summary>
		public GleichorientierteParallelen(in Linie startkante, [Absolutwert]double absOffset)
		{
			this.Startkante = startkante;

			Vektor xy = this.Startkante.ToVektor();
			xy = xy.Perpendikular();
			Vektor perp = xy.Normiert();

			this.Endkante = new(
				startkante.P0.NaechsterInEinheitsrichtung(in perp, absOffset),
				startkante.P1.NaechsterInEinheitsrichtung(in perp, absOffset));
		}

		/// <summary>
		/// The end edge starts at the given point and runs absAbstand along the normalised start
		/// direction, so its length may differ from the start edge.
		/// </summary>
		public GleichorientierteParallelen(in Linie startkante,
			(Punkt verschobenerPunkt, double absAbstand) endkante)
		{
			this.Startkante = startkante;
			this.Endkante = new(
				in endkante.verschobenerPunkt,
				endkante.verschobenerPunkt.NaechsterInEinheitsrichtung(this.Startkante.ToVektor().Normiert(), endkante.absAbstand));
		}

		public GleichorientierteParallelen(in Linie startkante, in Linie endkante)
		{
			this.Startkante = startkante;
			this.Endkante = endkante;
		}

        /// <summary>
        /// Index 0 yields the start edge and any other value the end edge, returned as a reference
        /// to the field rather than a copy.
        /// </summary>
        public ref Linie this[BinaryNumSys index] =>
			ref 0 == index ? ref Unsafe.AsRef(in Startkante) : ref Unsafe.AsRef(in Endkante);

		public Linie Schenkel(bool p1)
		{
			return p1 ? new(Startkante.P1, Endkante.P1) : new(Startkante.P0, Endkante.P0);
		}

		/// <summary>
		/// Uses the same corner order as Knoten(); any index outside 0 to 3 throws
		/// ArgumentException.
		/// </summary>
		public ref Punkt KnotenByRef(int index)
		{
            switch(index)
            {
				case 0:return ref Unsafe.AsRef(in Startkante.P0);
				case 1:return ref Unsafe.AsRef(in Startkante.P1);
				case 2:return ref Unsafe.AsRef(in Endkante.P0);
				case 3:return ref Unsafe.AsRef(in Endkante.P1);
                default : throw new ArgumentException("Index is out of range", nameof(index));
            }
        }
		public Punkt[] Knoten() => [Startkante.P0, Startkante.P1, Endkante.P0, Endkante.P1];

		/// <summary>
		/// Measures from the start edge's P0 to the line through the end edge, which equals the gap
		/// only when both edges are parallel.
		/// </summary>
		public double Abstand() => Startkante.P0.AbsAbstandZurGleichungVon(Endkante);

		/// <summary>
		/// Cuts each leg, P0 to P0 and P1 to P1, at the given X for the abscissa or else at the
		/// given Y, and joins the two cut points.
		/// </summary>
		internal Linie Parallele(double koordinate, Ebenenachse koordinatenachse)
		{
			if(koordinatenachse == Ebenenachse.Abszisse)
			{
				Vektorgleichung abzisse1 = new(this.Startkante.P0, this.Endkante.P0);
				var p0 = abzisse1.PunktBeiX(koordinate);

				var abzisse2 = new Vektorgleichung(this.Startkante.P1, this.Endkante.P1);
				var p1 = abzisse2.PunktBeiX(koordinate);

				return new(in p0, in p1);
			}
			else
			{
				var ordinate1 = new Vektorgleichung(this.Startkante.P0, this.Endkante.P0);
				var p0 = ordinate1.PunktBeiY(koordinate);

				var ordinate2 = new Vektorgleichung(this.Startkante.P1, this.Endkante.P1);
				var p1 = ordinate2.PunktBeiY(koordinate);

				return new(in p0, in p1);
			}
		}
	}

	public readonly partial struct Parallelogramm
	{
		public readonly Linie Anfangskante;
		public readonly Punkt VorletzterKnoten;


		/// <summary>
		/// Corners run Anfangskante.P0, Anfangskante.P1, VorletzterKnoten, then LetzterKnoten(), so
		/// the third corner lies next to Anfangskante.P1.
		/// </summary>
		public Parallelogramm(in Linie anfangskante, in Punkt vorletzterKnoten)
		{
			this.Anfangskante = anfangskante;
			this.VorletzterKnoten = vorletzterKnoten;
		}

		public Linie AngrenzendeKante() => this.Anfangskante.P1.LinieZu(VorletzterKnoten);
		public Vektor AngrenzenderEV(out double laenge) => this.AngrenzenderWeg().Normiert(out laenge);

		private Vektor AngrenzenderWeg() => this.Anfangskante.P1.VektorZu(VorletzterKnoten);

		/// <summary>
		/// One diagonal joins the first corner to the third, the other joins the second corner to
		/// the last.
		/// </summary>
		public InlineArray2<Linie> Diagonalen()
		{
			Punkt punkt = LetzterKnoten();
			Linie linie1 = this.Anfangskante.P0.LinieZu(VorletzterKnoten);
			Linie linie2 = this.Anfangskante.P1.LinieZu(punkt);
			return _Inlinesammlungsausdruecke.Create2(in linie1, in linie2); 
		}

		public InlineArray4<Punkt> Knoten()
		{
			return _Inlinesammlungsausdruecke.Create4(in Anfangskante.P0, in Anfangskante.P1, in VorletzterKnoten, LetzterKnoten());
		}

		/// <summary>
		/// The value is signed and its sign follows the corner order; AbsFlaeche drops the sign.
		/// </summary>
		public double Flaeche()
		{
			return Linie.Determinante(in Anfangskante.P0, in Anfangskante.P1, in VorletzterKnoten);
		}
		public double AbsFlaeche()
		{
			return Abs(this.Flaeche());
		}

		/// <summary>
		/// Compares the angle Winkel.Messen gives for Anfangskante.P1, Anfangskante.P0 and the
		/// third corner with PI / 2 within winkeltoleranz.
		/// </summary>
		[NichtGetestet("")]
		internal bool IsRechteckig(double winkeltoleranz = 0.001) =>
			Winkel.AreEquivalent(Winkel.Messen(in this.Anfangskante.P1, in this.Anfangskante.P0, in this.VorletzterKnoten), PI / 2, false, winkeltoleranz);
	}



	static class Parallelenpaar
	{
		internal static double Kollinearitaetsabweichungsmasz(in Linie l1, in Linie l2) =>
			l1.KurzesterAbsAbstandZur(in l2);
		/// <summary>
		/// Succeeds when the shortest distance is at most absToleranz; the default of 0 requires
		/// the lines to touch, while a distance of 0.002 passes with a tolerance of 0.01.
		/// </summary>
		internal static bool KollinearitaetBesteht(in Linie l1, in Linie l2, out double abweichungsmasz, double absToleranz = 0)
		{
			abweichungsmasz = l1.KurzesterAbsAbstandZur(in l2);
			return abweichungsmasz <= absToleranz;
		}

	}
}
