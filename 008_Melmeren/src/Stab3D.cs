/*
 * Models a straight rod by diameter, a 3D axis line, an assembly position number, a flag and a
 * separately held length. Some results come from the axis end points: Laenge, SchwerpunktXY and
 * Horizontallayout. Others come from P0 plus the stored Laengenpuffer: SchwerpunktKraftarm and
 * OrthoSchwerpunkt. The two sources agree only if Laengenpuffer matches the axis length.
 */
using System;
using System.Runtime.CompilerServices;

namespace Melmeren
{
	public class Stab3D : IStab, IStabdurchmesser, ICloneable<Stab3D>, IEquatableByValue<Stab3D>
	{
		public Linie3D Axis = default;

		#region Kostruktoren und Eigenschaften
		public Stab3D() { }
		
		/// <summary>
		/// Leaves the axis end point at its default and keeps the length only in Laengenpuffer, so
		/// Laenge() measures the axis, not the given length.
		/// </summary>
		internal Stab3D(float dmsr, in Punkt3D p0, double laenge, bool manZuf = false, int id = -1)
		{
			Dmsr = dmsr;
			Laengenpuffer = laenge;
			Markiert = manZuf;
			Axis = new Linie3D(p0, default, id);
		}

		/// <param name="positionNr">-1 gibt an, dass die Komponente nicht Bestandteil einer Baugruppe ist.</param>
		public Stab3D(float dmsr, in Linie3D axis, int positionNr = -1, bool markiert = false, double laenge_Buffer = 0d)  
		{
			Dmsr = dmsr;
			Axis = axis;
			PositionNr = positionNr;
			Markiert = markiert;
			Laengenpuffer = laenge_Buffer;
		}
		#endregion -------------------------------------------------------------


		public float Dmsr { get; set; }

		public double Laengenpuffer { get; set; } = 0;

		public int PositionNr { get; set; }

		/// <summary>
		/// Markiert flagt Stäbe als zufällig entstanden in der Berechnung des TEC-Files
		/// </summary>
		public bool Markiert { get; set; }



		#region Eigenschaften, die mehrere Interface-Definitionen beinhalten


		/// <summary>
		/// Passes Laengenpuffer along explicitly because the copied axis does not carry it.
		/// </summary>
		public Stab3D Clone() => new Stab3D(Dmsr, Axis, PositionNr, Markiert, Laengenpuffer);

		/// <summary>
		/// Measures the axis between P0 and P1, not Laengenpuffer.
		/// </summary>
		public double Laenge() => Axis.Laenge();

		public double Querschnittsflaeche() => IStabdurchmesser.Querschnittsflaeche(Dmsr);

		/// <summary>
		/// Gibt die X-Koordinate des Schwerpunkts des Stabs aus
		/// </summary>
		public double SchwerpunktKraftarm() => (Laengenpuffer / 2) + Axis.P0.X;

		/// <summary>
		/// Gibt die X- und Y-Koordinate des Schwerpunkts des Stabs im die X-Y-Ebene als Punkt aus
		/// </summary>
		internal Punkt SchwerpunktXY()
		{
			(double X, double Y) koordinaten = (Axis.P0.X + Axis.P1.X, Axis.P0.Y + Axis.P1.Y);
			// Halves the summed end points to give the midpoint, e.g. P0 (0,0) and P1 (4,2) give
			// (2,1).
			koordinaten = (koordinaten.X / 2, koordinaten.Y / 2);
			Punkt schwerpunkt = new Punkt(koordinaten.X, koordinaten.Y);
			return schwerpunkt;
		}

		#endregion -------------------------------------------------------------



		#region Nur für Visualisierung
		#region SLV und PXML

		/// <summary>
		/// Shifts P0 by half of Laengenpuffer along whichever of X or Y the axis mainly follows;
		/// the other coordinate stays at P0's.
		/// </summary>
		public Punkt OrthoSchwerpunkt()
		{
			if (Linie.UeberwiegendInYachse2D(Axis.P0, Axis.P1))
				return new Punkt(Axis.P0.X, Math.FusedMultiplyAdd(Laengenpuffer, 0.5, Axis.P0.Y));

			return new Punkt(Math.FusedMultiplyAdd(Laengenpuffer, 0.5, Axis.P0.X), Axis.P0.Y);
		}

		/// <returns>P0X, P0Y: Nur TEC</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (double stabLaengs, double stabQuer) TEC_Masze() => (Axis.P0.X, Axis.P0.Y);

        /// <returns>P0X, P0Y, P0Z, Drehung: Nur PXML</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (double stabLaengs, double stabQuer, double biege, Ebenenneigung<float> verdreh) PXML_Masze() => (Axis.P0.X, Axis.P0.Y, Axis.P0.Z, default(Ebenenneigung<float>));

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
		public OrthoGeradenkoordinaten Horizontallayout() => new(Axis.P0.Y, new Grenzwerte<double>(Axis.P0.X, Axis.P1.X));
		#endregion ---------------------------------------------------------------
		#endregion ---------------------------------------------------------------



		public double InklinationRadXY() => Axis.InklinationRadXY();
		public double InklinationRadXY(byte dezimal) => Axis.InklinationRadXY(dezimal);


		/// <summary>
		/// These are static and take the rod as an argument, so they can be passed as method groups
		/// that read one end-point coordinate.
		/// </summary>
		public static double P0XSelektor(Stab3D s) => s.Axis.P0.X;
		public static double P0YSelektor(Stab3D s) => s.Axis.P0.Y;
		public static double P1XSelektor(Stab3D s) => s.Axis.P1.X;
		public static double P1YSelektor(Stab3D s) => s.Axis.P1.Y;
	}
}
