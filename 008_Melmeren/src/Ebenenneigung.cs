/*
 * Stores a plane's orientation as three angles: the turn of its x axis within the map's XY plane
 * plus the tilts of its x and y axes out of that plane, all in degrees or all in radians as InGrad
 * says. Ebene builds the plane by pointing an in-plane x direction along the turn, taking its
 * perpendicular as y and lifting each by its tilt. Gesamtdrehung turns that plane into the
 * rotation from the map's XY plane. The angles are stored as given, without range checks, and
 * equality compares them exactly.
 */
using OneOf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace Melmeren
{
	/// <summary>
	/// <para> <b> Beschreibt wie die x', y' und z' Achse einer
	/// verbundenen Ebene bzw. Parallelflächenpaar gedreht sind 
	/// <br/> relativ zur x, y, z Achse in der Karte. </b> </para>
	/// Die Drehoperationen um ein Objekt zu platzieren können (wie PXML Version 1.3 §3.7.2) in der Reihenfolge <see cref="DrehungenUmAchsenNachPXML"/> durchgeführt werden.
	/// <see cref="XachseZuKartesischXY"/> und <see cref="YachseZuKartesischXY"/> können nicht
	/// gleichzeitig 90° sein. Falls so ausgerechnet, wird XachseZuKartesischXY auf 0 gesetzt.
	/// Einschränkung vom YachseZuKartesischXY gemäß PXML auf [-90°,90°] wäre hier sinnvoll.
	/// </summary>
	/// <param name="XachseZuKartesischXY">  Wird auf 0 gesetzt falls |YachseZuKartesischXY| auch 90° ist.</param>
	/// <param name="YachseZuKartesischXY">  Einschränkung von [-90°,90°] wäre hier sinnvoll.</param>
	[Anwendungskontext("Schlussfolgerung 27.06.2025 06:43 : Die Drehoperationen um ein Objekt zu platzieren können (wie PXML Version 1.3 §3.7.2) in der Reihenfolge DrehungenUmAchsenNachPXML durchgeführt werden.")]
	[Ermittlung("Schlussfolgerung 27.06.2025 07:11 : |XachseZuKartesischXY| und |YachseZuKartesischXY| können nicht gleichzeitig 90° sein. Falls so ausgerechnet, wird XachseZuKartesischXY auf 0 gesetzt.")]
	[Ermittlung("Schlussfolgerung 27.06.2025 07:34 : Einschränkung vom YachseZuKartesischXY gemäß PXML auf [-90°,90°] wäre hier sinnvoll.")]
	public readonly partial struct Ebenenneigung<T> : IUngueltigerDefaultwert<Ebenenneigung<T>>,
		System.Numerics.IAdditionOperators<Ebenenneigung<T>, Ebenenneigung<T>, Ebenenneigung<T>>, IEquatable<Ebenenneigung<T>>
		where T : System.Numerics.IFloatingPointIeee754<T>
	{
		/// <summary>
		/// Backing fields let the init accessors and the constructor write the same storage, so
		/// with expressions can replace single angles.
		/// </summary>
		private readonly T _xachseZuKartesischXY;
		private readonly T _yachseZuKartesischXY;
		private readonly T _inklXachseAufKartesischXY;
		private readonly bool _inGrad;

		public Ebenenneigung(T XachseZuKartesischXY, T YachseZuKartesischXY, T InklXachseAufKartesischXY, bool InGrad)
		{
			_xachseZuKartesischXY = XachseZuKartesischXY;
			_yachseZuKartesischXY = YachseZuKartesischXY;
			_inklXachseAufKartesischXY = InklXachseAufKartesischXY;
			_inGrad = InGrad;
		}

		public T XachseZuKartesischXY { get => _xachseZuKartesischXY; init => _xachseZuKartesischXY = value; }
		public T YachseZuKartesischXY { get => _yachseZuKartesischXY; init => _yachseZuKartesischXY = value; }
		public T InklXachseAufKartesischXY { get => _inklXachseAufKartesischXY; init => _inklXachseAufKartesischXY = value; }
		public bool InGrad { get => _inGrad; init => _inGrad = value; }

		/// <summary>
		/// Takes the same order as Tupel, so new(n.Tupel, n.InGrad) rebuilds an equal value.
		/// </summary>
		public Ebenenneigung((T XachseZuKartesischXY, T YachseZuKartesischXY, T InklXachseAufKartesischXY) tupel, bool inGrad) :
			this(tupel.XachseZuKartesischXY, tupel.YachseZuKartesischXY, tupel.InklXachseAufKartesischXY, inGrad)
		{
		}

		/// <summary>
		/// Berechnet x Vektor von <see cref="InklXachseAufKartesischXY"/>.
		/// </summary>
		public readonly Vektor XachseAufKartesischXY() =>
			new(double.CreateTruncating(InklXachseAufKartesischXY), !InGrad);

		/// <summary>
		/// default has every angle 0 and InGrad false, the same as explicitly given zero angles in
		/// radians; IsUngueltig checks only for NaN and so accepts it.
		/// </summary>
		public readonly bool IsDefault() => this == default;
		public readonly bool IsDefaultOrHasNaN() => IsDefault() || HasNaN();
		public readonly bool IsUngueltig() => HasNaN();

		/// <summary>
		/// Each angle is compared with its counterpart through Winkel.AreParallelRadialPointers,
		/// and all three must agree; only this instance's InGrad is passed, so both values are read
		/// in the same unit.
		/// </summary>
		public readonly bool KomponentenSindParallelRadialzeigerZu(in Ebenenneigung<T> e)
		{
			var i0 = Winkel.AreParallelRadialPointers(XachseZuKartesischXY, e.XachseZuKartesischXY, InGrad);
			var i1 = Winkel.AreParallelRadialPointers(YachseZuKartesischXY, e.YachseZuKartesischXY, InGrad);
			var i2 = Winkel.AreParallelRadialPointers(InklXachseAufKartesischXY, e.InklXachseAufKartesischXY, InGrad);
			return i0 && i1 && i2;
		}

		public readonly (T XachseZuKartesischXY, T YachseZuKartesischXY, T InklXachseAufKartesischXY) Tupel =>
			(XachseZuKartesischXY, YachseZuKartesischXY, InklXachseAufKartesischXY);

		/// <summary>
		/// Same angles reordered into the sequence in which the rotations are applied: the in-plane
		/// turn first, then the x tilt, then the y tilt.
		/// </summary>
		public readonly (T InklXachseAufKartesischXY, T XachseZuKartesischXY, T YachseZuKartesischXY)
			DrehungenUmAchsenNachPXML() => (InklXachseAufKartesischXY, XachseZuKartesischXY, YachseZuKartesischXY);

		/// <summary>
		/// Die durch die Neigung beschriebene Ebene.
		/// </summary>
		/// <param name="offsetOrAufpunkt">Verwendbar als Offset oder als Aufpunkt.</param>
		public readonly Ebene Ebene(in OneOf<double, Punkt3D> offsetOrAufpunkt = default)
		{
			// Angles are narrowed to double with CreateTruncating before use; y is the in-plane
			// perpendicular of x, taken before either is tilted, so both start at right angles.
			Vektor x = new(double.CreateTruncating(
				InklXachseAufKartesischXY), !InGrad), y = x.Perpendikular(false);
			// x is tilted by XachseZuKartesischXY and y by YachseZuKartesischXY, with opposite
			// direction flags passed to GedrehtHerausDerEbene.
			Vektor3D xx = x.GedrehtHerausDerEbene(new Winkel<double>(double.CreateTruncating(
				XachseZuKartesischXY), InGrad), false),
				   yy = y.GedrehtHerausDerEbene(new Winkel<double>(double.CreateTruncating(
				YachseZuKartesischXY), InGrad), true);

			// A double argument is handed on as the plane's offset, a Punkt3D as its point; in
			// both cases the two tilted axes span the plane.
			return offsetOrAufpunkt.TryPickT0(out double offset, out Punkt3D aufpunkt)
				? new(xx, yy, offset)
				: new(xx, yy, aufpunkt);
		}

		/// <summary>
		/// Rotation that takes the map's XY plane onto the plane returned by Ebene called with its
		/// default argument.
		/// </summary>
		public readonly Quaternion Gesamtdrehung() =>
			Melmeren.Ebene.CartesianXY().RotationOnto(Ebene());

		#region PrintMembers, ==, Equals, GetHashCode

		/// <summary>
		/// Writes every property plus the Tupel text and always returns true, telling the caller
		/// that members were written.
		/// </summary>
		private readonly bool PrintMembers(StringBuilder builder)
		{
			builder.Append("XachseZuKartesischXY = ");
			builder.Append(XachseZuKartesischXY);
			builder.Append(", YachseZuKartesischXY = ");
			builder.Append(YachseZuKartesischXY);
			builder.Append(", InklXachseAufKartesischXY = ");
			builder.Append(InklXachseAufKartesischXY);
			builder.Append(", InGrad = ");
			builder.Append(InGrad.ToString());
			builder.Append(", Tupel = ");
			builder.Append(Tupel.ToString());

			return true;
		}

		public static bool operator !=(Ebenenneigung<T> left, Ebenenneigung<T> right) => !(left == right);
		public static bool operator ==(Ebenenneigung<T> left, Ebenenneigung<T> right) => left.Equals(right);

		public override readonly int GetHashCode() => ((((EqualityComparer<T>.Default.GetHashCode(_xachseZuKartesischXY) * -1521134295) +
			EqualityComparer<T>.Default.GetHashCode(_yachseZuKartesischXY)) * -1521134295) +
			EqualityComparer<T>.Default.GetHashCode(_inklXachseAufKartesischXY)) * -1521134295 +
			EqualityComparer<bool>.Default.GetHashCode(_inGrad);
		public override readonly bool Equals(object? obj) => obj is Ebenenneigung<T> && Equals((Ebenenneigung<T>)obj);

		/// <summary>
		/// Exact per field, so the same angle in degrees and in radians, or two angles a full turn
		/// apart, count as different values here.
		/// </summary>
		public readonly bool Equals(Ebenenneigung<T> other) => EqualityComparer<T>.Default.Equals(_xachseZuKartesischXY, other._xachseZuKartesischXY) &&
			EqualityComparer<T>.Default.Equals(_yachseZuKartesischXY, other._yachseZuKartesischXY) &&
			EqualityComparer<T>.Default.Equals(_inklXachseAufKartesischXY, other._inklXachseAufKartesischXY) &&
			EqualityComparer<bool>.Default.Equals(_inGrad, other._inGrad);

		#endregion

		/// <summary>
		/// Enables positional deconstruction in constructor order, e.g. var (x, y, inkl, inGrad) =
		/// neigung;
		/// </summary>
		public readonly void Deconstruct(out T XachseZuKartesischXY, out T YachseZuKartesischXY, out T InklXachseAufKartesischXY, out bool InGrad)
		{
			XachseZuKartesischXY = this.XachseZuKartesischXY;
			YachseZuKartesischXY = this.YachseZuKartesischXY;
			InklXachseAufKartesischXY = this.InklXachseAufKartesischXY;
			InGrad = this.InGrad;
		}
	}
}
