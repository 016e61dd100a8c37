/*
 * Models a rod placed by diameter, position number, flag and a Linienplazierung axis that carries
 * start point, length and rotations. The length lives only in the axis, so Laengenpuffer and
 * Laenge() always return the same value. Centre point, layout extent and export values are all
 * derived from P0 plus that length, or from P0 plus the rotations.
 */
using System;
using System.Runtime.CompilerServices;

using static System.Runtime.CompilerServices.MethodImplOptions;


namespace Melmeren
{
	public class Stabplatzierung : IStab, IStabdurchmesser, ICloneable<Stabplatzierung>, IEquatableByValue<Stabplatzierung>
	{
		public Linienplazierung Axis = default;

		public Stabplatzierung(float dmsr, in Linienplazierung axis
			, int positionNr = -1
			, bool markiert = false)
		{
			Dmsr = dmsr;
			Axis = axis;
			PositionNr = positionNr;
			Markiert = markiert;
		}

		public float Dmsr { get; set; }
		

		/// <summary>
		/// The setter replaces the whole axis with a copy that has the new length, keeping P0 and
		/// rotations.
		/// </summary>
		public double Laengenpuffer { get => Axis.Laenge; set => Axis = Axis with { Laenge = value }; }
		
		public int PositionNr { get; set; }

		/// <summary>
		/// Markiert flagt Stäbe als zufällig entstanden in der Berechnung des TEC-Files
		/// </summary>
		public bool Markiert { get; set; }



		#region Eigenschaften, die mehrere Interface-Definitionen beinhalten
		/// <summary>
		/// Combines IStab's shared value comparison with equality of the full axis placement.
		/// </summary>
		public bool EqualsByValue(Stabplatzierung andere) => (this as IStab).EqualsValues(andere) && Axis == andere.Axis;

		public Stabplatzierung Clone() => new Stabplatzierung(Dmsr, in Axis, PositionNr, Markiert);
		
		public double Laenge() => Axis.Laenge;

		public double Querschnittsflaeche() => IStabdurchmesser.Querschnittsflaeche(Dmsr);

		/// <summary>
		/// Gibt die X-Koordinate des Schwerpunkts des Stabs aus
		/// </summary>
		public double SchwerpunktKraftarm() => Math.FusedMultiplyAdd(Laengenpuffer, 0.5, Axis.P0.X);
		#endregion -------------------------------------------------------------

		public Punkt OrthoSchwerpunkt()
		{
			// Direction comes from the stored rotations rather than from two end points.
			if (Axis.Drehungen.UeberwiegendInYachse2D())
				return new Punkt(Axis.P0.X, Math.FusedMultiplyAdd(Laengenpuffer, 0.5, Axis.P0.Y));
			
			return new Punkt(Math.FusedMultiplyAdd(Laengenpuffer, 0.5, Axis.P0.X), Axis.P0.Y);
		}


		#region SLV und PXML
		[MethodImpl(AggressiveInlining)]
		public (double stabLaengs, double stabQuer) TEC_Masze() => (Axis.P0.X, Axis.P0.Y);

		[MethodImpl(AggressiveInlining)]
        public (double stabLaengs, double stabQuer, double biege, Ebenenneigung<float> verdreh) PXML_Masze() => (Axis.P0.X, Axis.P0.Y, Axis.P0.Z, Axis.Drehungen);
		

		[MethodImpl(AggressiveInlining)]
		public OrthoGeradenkoordinaten Horizontallayout() => new(Axis.P0.Y, new Grenzwerte<double>(Axis.P0.X, Axis.P0.X + Axis.Laenge));
		#endregion ---------------------------------------------------------------


		/// <summary>
		/// Rounds the scaled diameter via Rundstahlmasz, and rescales the axis lengths using
		/// faktor.Angabe.
		/// </summary>
		internal void EinheitenUmrechnen(MehrpraezisionsZahl<double, float> faktor)
		{
			Dmsr = Rundstahlmasz.Runden<float>(Dmsr * faktor);
			Axis = Axis.LaengeneinheitenUmgerechnet(faktor.Angabe);
		}
	}
}
