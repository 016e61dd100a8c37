/*
 * Holds a plane as A x + B y + C z + D together with a form flag, and derives from it the normal,
 * z intercepts, the angle to another plane and the line where two planes meet. All geometry reads
 * the constant through D_RHSeiteIst0, so Form must match how D was written. Equality is exact per
 * field, so scaled copies of one plane differ.
 */
using System.Runtime.InteropServices;
using Microsoft.CodeAnalysis;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Melmeren
{
	/// <summary>
	/// <para> <b> Kann Bsw. nützlich sein, um einen Schnittpunkt von Ebenen zu erhalten. </b> </para>
	/// </summary>
	public readonly partial struct Ebenengleichung : IEquatable<Ebenengleichung>
	{
		public readonly double A, B, C, D;
		public readonly Gleichungsform Form;

		public Ebenengleichung(double a, double b, double c, double d, Gleichungsform form)
		{
			A = a;
			B = b;
			C = c;
			D = d;
			Form = form;
		}

		public Ebenengleichung(in Ebene plane, in Punkt3D aufpunkt, Gleichungsform form = Gleichungsform.Homogen)
			: this(plane.Normal, aufpunkt, form)
		{
		}

		internal Vektor3D Normal() => new(A, B, C);

		internal double Vektorlaengenquadrat() => A * A + B * B + C * C;

		internal double Vektorbetrag() => Math.Sqrt(Vektorlaengenquadrat());

		/// <summary>
		/// Constant d of A x + B y + C z + d = 0: D unchanged when Form has its default value,
		/// otherwise negated.
		/// </summary>
		internal double D_RHSeiteIst0 => Form == default ? D : -D;

		/// <summary>
		/// Sets x = y = 0, so z = -d / C; returns 0 when C is 0, which cannot be told apart from an
		/// intercept at the origin.
		/// </summary>
		internal double AchsenabschnittZ() => C != default
			? D_RHSeiteIst0 / -C
			: default;

		/// <summary>
		/// Solves for z above the given x and y, z = -(A x + B y + d) / C; also 0 when C is 0.
		/// </summary>
		internal double AchsenabschnittZ(in Punkt aufpunkt = default) => C != default
			? (A * aufpunkt.X + B * aufpunkt.Y + D_RHSeiteIst0) / -C
			: default;

		/// <summary>
		/// Cross product of both normals, the direction of the common line; it is the zero vector
		/// when the planes are parallel.
		/// </summary>
		public Vektor3D SchnittstelleMit(in Ebenengleichung e2)
		{
			var n1 = Normal();
			var n2 = e2.Normal();

			return Vektor3D.KreuzProdukt(n1, n2);
		}

		/// <summary>
		/// Kann der Rückgabewert nicht als Vektor verwendet werden, kann einfach noch die Darstellung mit undefiniertem
		/// Ursprungspunkt überprüft werden.
		/// <br/>
		/// Fall das gesamte Ergebnis erwünscht ist, ist (optional) auf Ungültigkeit natürlich nichts mehr zu prüfen.
		/// </summary>
		internal Optional<Vektorgleichung3D> SchnittgeradeMit(in Ebenengleichung andere, [Optional, DefaultParameterValue(1e-6)] RechtsoffenIntervall01stelle<double>
			minSchnittgeradeLaengenquadrat)
		{
			// The sum of the squared components is the squared length of the direction; below the
			// threshold (1e-6 by default) the planes count as parallel and no line is returned.
			Vektor3D schnittstelleMit = SchnittstelleMit(andere);
			Vektor3D vektorquadrat = Vektor3D.Komponentenprodukt(schnittstelleMit, schnittstelleMit);
			if (vektorquadrat.Komponentensumme() < minSchnittgeradeLaengenquadrat.Wert)
				return default;
			double dsoll = D_RHSeiteIst0,
				dist = andere.D_RHSeiteIst0;

			// The point is found by setting one coordinate to 0 and solving both plane equations
			// for the other two with Cramer's rule. The determinant of that 2x2 system equals the
			// direction component of the zeroed coordinate, so the largest one is chosen to keep
			// the divisor away from zero, with ties going to Z, then Y. Example with default
			// forms: planes (0,0,1,0) and (1,0,0,-1) give direction (0,1,0), the Y branch, nenner
			// -1 and point (1,0,0).
			Punkt3D aufpunkt;
			if (vektorquadrat.Z >= vektorquadrat.X && vektorquadrat.Z >= vektorquadrat.Y)
			{
				double nenner = schnittstelleMit.Z;
				double x = (B * dist - andere.B * dsoll) / nenner;
				double y = (andere.A * dsoll - A * dist) / nenner;
				aufpunkt = new(x, y, 0);
			}
			else if (vektorquadrat.Y >= vektorquadrat.X)
			{
				double nenner = -schnittstelleMit.Y;
				double x = (C * dist - andere.C * dsoll) / nenner;
				double z = (andere.A * dsoll - A * dist) / nenner;
				aufpunkt = new(x, 0, z);
			}
			else
			{
				double nenner = schnittstelleMit.X;
				double y = (C * dist - andere.C * dsoll) / nenner;
				double z = (andere.B * dsoll - B * dist) / nenner;
				aufpunkt = new(0, y, z);
			}

			return new Vektorgleichung3D(aufpunkt, schnittstelleMit);
		}

		public double WinkelMit(in Ebenengleichung e2)
		{
			var n1 = Normal();
			var n2 = e2.Normal();
			return n1.WinkelMit(n2);
		}

		public override string ToString()
		{
			StringBuilder builder = new();
			builder.Append(nameof(Ebenengleichung));
			builder.Append(" { ");
			if (PrintMembers(builder))
				builder.Append(' ');
			builder.Append('}');
			return builder.ToString();
		}

		public static bool operator !=(Ebenengleichung left, Ebenengleichung right) => !(left == right);
		public static bool operator ==(Ebenengleichung left, Ebenengleichung right) => left.Equals(right);

		public override int GetHashCode() => (((((EqualityComparer<double>.Default.GetHashCode(A) * -1521134295) +
			EqualityComparer<double>.Default.GetHashCode(B)) * -1521134295) +
			EqualityComparer<double>.Default.GetHashCode(C)) * -1521134295 +
			EqualityComparer<double>.Default.GetHashCode(D)) * -1521134295 +
			EqualityComparer<Gleichungsform>.Default.GetHashCode(Form);

		public override bool Equals(object? obj) => obj is Ebenengleichung && Equals((Ebenengleichung)obj);

		/// <summary>
		/// Exact comparison without tolerance; EqualityComparer&lt;double&gt; treats NaN as equal
		/// to NaN, so == stays reflexive even for NaN coefficients.
		/// </summary>
		public bool Equals(Ebenengleichung other) => EqualityComparer<double>.Default.Equals(A, other.A) &&
			EqualityComparer<double>.Default.Equals(B, other.B) && EqualityComparer<double>.Default.Equals(C, other.C) &&
			EqualityComparer<double>.Default.Equals(D, other.D) &&
			EqualityComparer<Gleichungsform>.Default.Equals(Form, other.Form);
	}
}
