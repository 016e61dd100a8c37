using Microsoft.CodeAnalysis;

namespace Melmeren
{
	using System.Runtime.CompilerServices;
	using System.Xml;

	/// <summary>
	/// Placement of a rolled mat: start point plus two directions; the slab thickness direction is
	/// their cross product, so it flips when either direction is reversed.
	/// </summary>
	public readonly struct Bewehrungsplatzierung
	{
		/// <summary>
		/// Anfang des Staureihenabschnitts
		/// </summary>
		public readonly Punkt3D Ort;

		/// <summary>
		/// Einheitsrichtung aus der Sicht des Bemaßungsbetrachters,<br/>
		/// in die die Bemaßungslinie der Staurichtungsabmessung zeigt
		/// </summary>
		public readonly Vektor3D StabrichtungEV;

		/// <summary>
		/// Einheitsrichtung aus der Sicht des Bemaßungsbetrachters,<br/>
		/// in die die Bemaßungslinie der Staurichtungsabmessung zeigt
		/// </summary>
		public readonly Vektor3D StabverteilungsrichtungEV;


		/// <param name="stabverteilungsrichtung">Einheitsrichtung(EV) aus der Sicht des Bemaßungsbetrachters, in die die Bemaßungslinie der Staurichtungsabmessung zeigt</param>
		/// <param name="stabricht">Einheitsrichtung(EV) aus der Sicht des Bemaßungsbetrachters, in die die Bemaßungslinie der Staurichtungsabmessung zeigt</param>
		public
			Bewehrungsplatzierung(in Punkt3D ort, in Vektor3D stabverteilungsrichtung, in Vektor3D stabricht)
		{
			Ort = ort;
			StabverteilungsrichtungEV = stabverteilungsrichtung;
			StabrichtungEV = stabricht;
		}


		/// <summary>
		/// <inheritdoc cref="Bewehrungsplatzierung(Punkt3D, Vektor3D, Vektor3D)"/>
		/// </summary>
		public
			Bewehrungsplatzierung(in Punkt3D ort, double stabverlegrichtX, double stabverlegrichtY, double stabverlegrichtZ, double stabrichtX, double stabrichtY, double stabrichtZ)
		{
			Ort = ort;
			StabverteilungsrichtungEV = new Vektor3D(stabverlegrichtX, stabverlegrichtY, stabverlegrichtZ);
			StabrichtungEV = new Vektor3D(stabrichtX, stabrichtY, stabrichtZ);
		}



		/// <summary>
		/// Plane spanned by both directions at a signed offset; unlike Bewehrungsfixebene it is not
		/// anchored at Ort.
		/// </summary>
		internal Ebene Bewehrungsebene(double offset = 0) => new(in StabverteilungsrichtungEV, in StabrichtungEV, offset);
		/// <summary>Ungültig, solange eine der beiden Richtungen ungültig ist (z. B. die leere Vorgabe).</summary>
		public bool IsUngueltig() => StabrichtungEV.IsUngueltig() || StabverteilungsrichtungEV.IsUngueltig();

		internal Ebene Bewehrungsfixebene() => new(in StabverteilungsrichtungEV, in StabrichtungEV, in Ort);

		/// <summary>
		/// in welcher Richtung plattendick zu sehen ist(Einheitsvektor)
		/// aus der Sicht der Bemaßungen
		/// </summary>
		public Vektor3D Plattedickenrichtung() => Vektor3D.KreuzProdukt(in StabverteilungsrichtungEV, in StabrichtungEV);

		/// <summary>
		/// in welcher Richtung bam-roll out,<br/>
		/// aus der Sicht der zugeordneten Einheitsangaben-net,<br/>
		/// kommt
		/// </summary>
		public Vektor3D BamRolloutrichtungEV() => StabverteilungsrichtungEV.Umgekehrt();

		public Bewehrungsplatzierung OrtErsetzt(in Punkt3D neuerOrt) => new(in neuerOrt, in StabverteilungsrichtungEV, in StabrichtungEV);

		public Bewehrungsplatzierung YZ_Getauscht()
		{
			Punkt3D orten = new(this.Ort.X, Ort.Z, Ort.Y);
			Vektor3D staurv = this.StabverteilungsrichtungEV.YZ_Getauscht();
			Vektor3D stabrv = this.StabrichtungEV.YZ_Getauscht();
			return new(in orten, in staurv, in stabrv);
		}



		/// <summary>
		/// Rotates the placement by the slab tilt, conjugated by the rotation about Z that aligns
		/// the tilt's X axis with the Cartesian X axis; the point and the directions both get the
		/// inverse Z rotation.
		/// </summary>
		internal Bewehrungsplatzierung XYebeneGedrehtNach(Ebenenneigung<float> plattenwinkel, in Abmessungen<double> aussenmasze)
		{
			Quaternion plattenebenedrehung = plattenwinkel.Gesamtdrehung();
			Quaternion xyebenedrehung;
			Quaternion xyebeneDrehger;

			// NaN marks "no Z rotation applied" and keeps the half-turn correction below from
			// running.
			double xyebenedrehnungswinkelimbogen = double.NaN;
			if(plattenwinkel.InklXachseAufKartesischXY == 0)
			{
				xyebenedrehung = xyebeneDrehger = Quaternion.Identitaet;
			}
			else
			{
				Vektor3D Zachse = Vektor3D.CartesianZ();
				xyebenedrehung = new(in Zachse, !plattenwinkel.InGrad, plattenwinkel.InklXachseAufKartesischXY);
				xyebeneDrehger = xyebenedrehung.DrehrichtungUmgekehrt();

				// Angle between the bar direction projected into XY and the tilt's X axis, in
				// radians; a value near pi means the mat would run backwards.
				Vektor source = StabrichtungEV.VektorXY();
				Vektor target = plattenwinkel.XachseAufKartesischXY().Identity(out Vektor xachse);
				var proj = source.ProjektionAuf(in target);
				xyebenedrehnungswinkelimbogen = proj.Item1.WinkelMit(in xachse);
			}


			// Order matters: into the aligned frame, tilt, then back out; quaternion rotations do
			// not commute.
			Punkt3D placement = Ort.GedrehtUm(in xyebenedrehung);
			placement = placement.GedrehtUm(in plattenebenedrehung);
			placement = placement.GedrehtUm(in xyebeneDrehger);

			Vektor3D staurichtung = this.StabverteilungsrichtungEV.GedrehtUm(in xyebenedrehung);
			staurichtung = staurichtung.GedrehtUm(in plattenebenedrehung);
			staurichtung = staurichtung.GedrehtUm(in xyebeneDrehger);
			// Renormalised so rounding from the rotations does not drift the unit length.
			staurichtung = staurichtung.Normiert();

			Vektor3D stabricht = this.StabrichtungEV.GedrehtUm(in xyebenedrehung);
			stabricht = stabricht.GedrehtUm(in plattenebenedrehung);
			stabricht = stabricht.GedrehtUm(in xyebeneDrehger);
			stabricht = stabricht.Normiert();


			Bewehrungsplatzierung result = new(in placement, in staurichtung, in stabricht);
			// Half-turn case (within 0.001 rad of pi): the opposite corner is rotated instead,
			// then mapped back with the reversed directions, so the start point lands on the
			// corner that matches the rotated directions.
			if(!double.IsNaN(xyebenedrehnungswinkelimbogen) && Zahlen_.EqualsApprox(xyebenedrehnungswinkelimbogen, Math.PI, 0.001))
			{
				Punkt3D ort;
				Bewehrungsplatzierung umgekehrt = this.Umgekehrt(aussenmasze.Breite, aussenmasze.Laenge);
				placement = umgekehrt.Ort.GedrehtUm(in xyebenedrehung);
				placement = placement.GedrehtUm(in plattenebenedrehung);
				ort = placement.GedrehtUm(in xyebeneDrehger);
				// Overwrites only Ort of the readonly local; the directions computed above stay
				// unchanged.
				Unsafe.AsRef(in result.Ort) = result.RichtungenUmgekehrt(ort).Umgekehrt(aussenmasze.Breite, aussenmasze.Laenge).Ort;
			}
			return result;
		}

		/// <summary>
		/// dreht die Richtungsvektoren und verschiebt den Ort auf den äußersten Punkt in der eigenen Richtung
		/// </summary>
		public static (Punkt ort, Vektor stabrichtung) OrtStabrichtungUmgekehrt((Punkt ort, Vektor stabrichtung) placement, double teppichBreite)
		{
			// Moves the point by teppichBreite along the bar direction, e.g. from (0,0) with
			// direction (1,0) and width 2 to (2,0), then reverses the direction.
			Punkt ort = placement.ort.NaechsterInEinheitsrichtung(in placement.stabrichtung, teppichBreite);
			Vektor stabUmgekehrt = placement.stabrichtung.Umgekehrt();
			return (ort, stabUmgekehrt);
		}
		/// <summary>
		/// nur bezüglich Breiten-/Längenskala dreht den Ort auf den äußersten Punkt in der eigenen Richtung
		/// </summary>
		public Bewehrungsplatzierung OrtStabrichtungUmgekehrt(double teppichBreite)
		{
			// Only the bar direction is reversed; the distribution direction stays, so the
			// thickness direction flips.
			Punkt3D ortPkt = this.Ort.NaechsterInEinheitsrichtung(in this.StabrichtungEV, teppichBreite);
			return new(in ortPkt, in this.StabverteilungsrichtungEV, this.StabrichtungEV.Umgekehrt());
		}
		/// <param name="teppichbreite">Breite des Teppichs</param>
		/// <param name="teppichlaenge">Länge des Teppichs</param>
		/// <returns>dreht die Richtungsvektoren und verschiebt den Ort auf den äußersten Punkt in der eigenen Richtung</returns>
		internal Bewehrungsplatzierung Umgekehrt(double teppichbreite, double teppichlaenge)
		{
			var ortBr = this.OrtStabrichtungUmgekehrt(teppichbreite).Ort;
			Punkt3D ort = ortBr.NaechsterInEinheitsrichtung(in this.StabverteilungsrichtungEV, teppichlaenge);
			Vektor3D staurichtung = StabverteilungsrichtungEV.Umgekehrt();
			Vektor3D stabrichtung = StabrichtungEV.Umgekehrt();
			return new(in ort, in staurichtung, in stabrichtung);
		}

		/// <summary>
		/// Reverses both directions; with no point given, Ort is kept.
		/// </summary>
		internal Bewehrungsplatzierung RichtungenUmgekehrt(in Optional<Punkt3D> neuerOrt = default)
		{
			Punkt3D ort = neuerOrt.HasValue ? neuerOrt.Value : this.Ort;
			Vektor3D staurichtung = StabverteilungsrichtungEV.Umgekehrt();
			Vektor3D stabrichtung = StabrichtungEV.Umgekehrt();
			return new(in ort, in staurichtung, in stabrichtung);
		}

		/// <summary>
		/// verschiebt die Einheitsrichtungen an Ort und Stelle
		/// </summary>
		public void UmsetzenAuf(Span<Stab3D> horizontalen_P0undLaengeVorhanden)
		{
			// The key orders bars by P0.Y, then P0.X, before the placement is applied.
			horizontalen_P0undLaengeVorhanden.SetzePlatzierung(e => (e.Axis.P0.Y, e.Axis.P0.X), this);
		}
		

		internal static Bewehrungsplatzierung FromPxmlProductNode(XmlNode product)
		{

			// Expects child nodes P1X..P3Z; P1 is the start point, P2 and P3 the two directions.
			var ort = new Punkt3D(product.GetTripleChildrenNodeValues("P1X", "P1Y", "P1Z"));
			var stabverteilungsrichtungEV = new Vektor3D(product.GetTripleChildrenNodeValues("P2X", "P2Y", "P2Z"));
			var stabrichtungEV = new Vektor3D(product.GetTripleChildrenNodeValues("P3X", "P3Y", "P3Z"));

			// A tolerance of 0.09 on the length accepts directions rounded in the file; anything
			// further off is read as a point rather than a direction.
			Vorzeichensoffenintervallstelle<double> enge = new(9e-2);
			if(!stabverteilungsrichtungEV.IsEinheitsVektor(enge) || !stabrichtungEV.IsEinheitsVektor(enge))
			{
				//richtungsvektoren im pxml sind fehlerhaft als punktläufe gefüllt.
				stabverteilungsrichtungEV = new Vektor3D(stabverteilungsrichtungEV.X - ort.X, stabverteilungsrichtungEV.Y - ort.Y, stabverteilungsrichtungEV.Z - ort.Z).Normiert();
				// A degenerate difference, such as the point equal to Ort, gives an invalid
				// vector, which becomes the zero default.
				if(stabverteilungsrichtungEV.IsUngueltig())
					stabverteilungsrichtungEV = default;


				stabrichtungEV = new Vektor3D(stabrichtungEV.X - ort.X, stabrichtungEV.Y - ort.Y, stabrichtungEV.Z - ort.Z).Normiert();
				if(stabrichtungEV.IsUngueltig())
					stabrichtungEV = default;
			}

			return new(in ort, in stabverteilungsrichtungEV, in stabrichtungEV);
		}

	}
}
