using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Intrinsics;
using Microsoft.CodeAnalysis;

namespace Melmeren;

/// <summary>
/// Tipp:<br/>
/// - Um die <see cref="Flaeche"/> mit <see cref="Punkt.UZS"/> zu ermitteln kann folgendes Tool eingesetzt werden, um die Knoten entsprechend zu permutieren: <see cref="Punkte_.OptionsRotationSystemMitSitz(ReadOnlySpan{Punkt}, Soll{EckigeWindungsrichtung}, Zaehlwert)"/>
/// </summary>
public readonly struct Dreieck
{
	public readonly Punkt P0;
	public readonly Punkt P1;
	public readonly Punkt P2;

	public const byte Knotenanzahl=3;

	/// <summary>
	/// deckt Dreiecke (und implizit auch Linien) ab
	/// </summary>
	public const byte Kantenanzahl=3;

	public Dreieck(in Punkt p0,in Punkt p1,in Punkt p2)
	{
		P0=p0;
		P1=p1;
		P2=p2;
	}

	// --------

	public Punkt this[TernaryNumSys index]
		=>index
			switch
			{
				TernaryNumSys.N1 => P1,
				TernaryNumSys.N0 => P0,
				_ => P2,
			};

	public InlineArray3<Punkt> Knoten()
		=>_Inlinesammlungsausdruecke.Create3<Punkt>(in P0,in P1,in P2);

	public unsafe Punkt Mitte()
	{
		// Copying into a contiguous buffer is needed because Punkte_.Mitte takes a span, not three
		// separate points.
		Punkt* pStackalloc=stackalloc Punkt[3];
		pStackalloc[0]=P0;
		pStackalloc[1]=P1;
		pStackalloc[2]=P2;

		return Punkte_.Mitte(new Span<Punkt>(pStackalloc,3));
	}

	/// <summary>
	/// <see cref="ZweimalFlaecheDeterminantenformel(out double)"/>
	///
	/// Fläche pos. <br/>
	/// => UZS
	/// <br/>
	/// Einheit: <see cref="Bruch{T}.Nenner"/> =2
	/// </summary>
	public WertvorzeichenAngabe<double> Flaeche()
		=>Flaeche(in P0,in P1,in P2);

	public double AbsFlaeche()
		=>Flaeche().Abs();

	public bool IsImUZS()
		=>Punkt.SindImUZS(in P0,in P1,in P2);

	// ----

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	[Ermittlung("Alternativ: 2xFlaeche")]
	internal static double GesamtAbfolge_DeltaXmalSummeY(in Punkt p0,in Punkt p1,in Punkt p2)
	{
		// Shoelace sum over the edges p0→p1→p2→p0; the result is twice the signed area, so halve
		// it to get the area.
		return (p1.X-p0.X)*(p1.Y+p0.Y)
		+(p2.X-p1.X)*(p2.Y+p1.Y)
		+(p0.X-p2.X)*(p0.Y+p2.Y);
	}

	internal (double a,double b,double y) Baryzentrisch(in Punkt p,[Optional, DefaultParameterValue(0.000001)] RechtsoffenIntervall01stelle<double> nullerweiterungZurDegeneriertheit)
	{
		// Flaeche is half the determinant, while the cross products below are full determinants,
		// so they are divided by twice this value.
		double flaeche=Flaeche().Rohwert;
		//-
		if(Zahlen_.Abs(flaeche)<nullerweiterungZurDegeneriertheit.Wert)
		{
			// With nearly zero area the division would blow up, so all the weight goes to P0; the
			// tolerance compares an absolute area.
			return (1,0,0);//-fast wie nxtKnoten()
		}
		var (vecP0P1,vecP0P2,vecP0P)=VektorenAusgehendVomP0(in p);
		//-
		double mix_b=(Vektor.ProxyKreuzprodukt(vecP0P1,vecP0P))/(2*flaeche);
		double mix_a=(Vektor.ProxyKreuzprodukt(vecP0P,vecP0P2))/(2*flaeche);

		// The three weights always sum to 1, because the first is derived from the other two.
		return (1-mix_a-mix_b,mix_a,mix_b);
	}

	private (Vektor ausgehendVomP0zuP1,Vektor ausgehendVomP0zuP2,Vektor ausgehendVomP0zuP) VektorenAusgehendVomP0(in Punkt p)
	{
		return (P0.VektorZu(P1),P0.VektorZu(P2),P0.VektorZu(p));
	}

	/// <summary>
	/// Kofaktorenentwicklung
	/// </summary>
	internal Matrix3x3 ZweimalFlaecheDeterminantenformel()
		=>new Matrix3x3(
			P0.X,P0.Y,1,
			P1.X,P1.Y,1,
			P2.X,P2.Y,1);

	/// <param name="flaeche">einfach pos. => Schlaufenrichtung dem UZS entsprechend</param>
	internal Matrix3x3 ZweimalFlaecheDeterminantenformel(out double flaeche)
	{
		var det3x3=ZweimalFlaecheDeterminantenformel();
		flaeche=det3x3.Determinante()*0.5;
		return det3x3;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static WertvorzeichenAngabe<double> Flaeche(in Punkt p0,in Punkt p1,in Punkt p2)
	{
		//folgt: https://de.wikipedia.org/wiki/Determinante_(Mathematik)#Eigenschaften
		return new WertvorzeichenAngabe<double>((p0.X*(p1.Y-p2.Y)+p1.X*(p2.Y-p0.Y)+p2.X*(p0.Y-p1.Y))*0.5,Vorzeichen.Positiv);//[1/2 erst am Ende. => hoehere Präzision]
	}

	/// <summary>
	/// <see cref="Flaeche(in Punkt,in Punkt,in Punkt)"/>
	/// </summary>
	public static double AbsFlaeche(in Punkt p0,in Punkt p1,in Punkt p2)
		=>Flaeche(in p0,in p1,in p2).Abs();

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static WertvorzeichenAngabe<double> Flaeche(in Linie seite,in Punkt restKnoten)
		=>Flaeche(in seite.P0,in restKnoten,in seite.P1);

	public static double Flaeche(double laengeKanteA,double laengeKanteB,double laengeKanteC)
	{
		//read: https://de.wikipedia.org/wiki/Steinerformel#Die_Herons-Formel

		double halberUmfang=(laengeKanteA+laengeKanteB+laengeKanteC)*0.5;
		// For lengths that violate the triangle inequality the product turns negative, and Sqrt
		// returns NaN.
		return Math.Sqrt(
			halberUmfang
			*(halberUmfang-laengeKanteA)
			*(halberUmfang-laengeKanteB)
			*(halberUmfang-laengeKanteC));
	}

	/// <summary>
	/// Area of a triangle over the base whose height equals the tolerance, e.g. base 10 and
	/// tolerance 0.01 gives 0.05.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static double Flaechentoleranz(double grundseitenlaenge,double absToleranz_AbstandZurGrundseite)
		=>0.5*grundseitenlaenge*absToleranz_AbstandZurGrundseite;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	[Ermittlung(nameof(Flaechentoleranz))]
	private static Vector128<double> Flaechentoleranzen(in Vector128<double> grundseitenlaengen,double absToleranz_AbstandZurGrundseite)
		=>0.5*grundseitenlaengen*absToleranz_AbstandZurGrundseite;

	internal static double Flaechentoleranz(
		in Linie seite,
		double absToleranz_AbstandZurGrundseite) =>
			Flaechentoleranz(
				seite.Laenge(),
				absToleranz_AbstandZurGrundseite);


	internal static double Flaechentoleranz(
		in Punkt p0,
		in Punkt p1,
		in Punkt p2,
		double absToleranz_AbstandZurGrundseite) =>
			Flaechentoleranz(
				MaxKantenlaenge(p0,p1,p2),
				absToleranz_AbstandZurGrundseite);

	/// <summary>
	/// reihenfolge der longvector2-eingabe wird 1:1 übernommen, ergibt flaeche in jeweiliger reihnfolge zurueck
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static Vector128<double> Flaechentoleranzen(
		in Linie seite0,
		in Linie seite1,
		double absToleranz_AbstandZurGrundseite)
	{
		var lenghts=Linie.Laengen(
				seite0,
				seite1);

		var tol=Flaechentoleranzen(
				in lenghts,
				absToleranz_AbstandZurGrundseite);

		return tol;
	}

	public Optional<Linie> KanteParalellZur(in Vektor richtung)
	{
		unsafe
		{
			Span<Punkt> k=stackalloc Punkt[3]{P0,P1,P2};
			// Start with the last corner so that the first edge is P2→P0; each step then forms the
			// edge from the previous corner to the current one.
			ref Punkt ptRef=ref k[^1];

			for(int i = 0;i<k.Length;i++)
			{
				ref var refet=ref k[i];
				Linie r=new Linie(in ptRef,in refet);

				if(richtung.IsParallelTo_(r.ToVektor(),(0.001)).IsParallelEbeneArgument)
				{
					return r;
				}
				//-
				ptRef=ref refet;
			}
			// If no edge is parallel, an empty Optional is returned.
			return default;
		}
	}

	internal Punkt NxtPunktVom(in Punkt anfangPunkt,in Vektor parallelDir,out bool erfolgreich)
	{
		erfolgreich=false;
		unsafe
		{
			Span<Punkt> refKnoten=stackalloc Punkt[3]{P0,P1,P2};
			//-
			foreach(Punkt knoten in refKnoten)
			{
				//andere->aktueller Punkt
				if(!knoten.Equals(anfangPunkt))
				{
					if(parallelDir.IsParallelTo_(knoten.VektorZu(anfangPunkt),(0.001)).IsParallelEbeneArgument)
					{
						erfolgreich=true;
						return knoten;
					}
				}
			}
			//-
			return default;
		}
	}

	internal Punkt NxtPunktInBestimmteRichtVom(in Punkt anfangPunkt,in Vektor richtung,out bool erfolgreich)
	{
		erfolgreich=false;
		unsafe
		{
			Span<Punkt> refKnoten=stackalloc Punkt[3]{P0,P1,P2};
			//-
			foreach(Punkt knoten in refKnoten)
			{
				//aktueller Punkt->andere
				if(!knoten.Equals(anfangPunkt))
				{
					// Unlike NxtPunktVom, this requires the same direction, not merely parallel;
					// the vector points from anfangPunkt toward the corner.
					if(richtung.IsInGleicherRichtungWie(anfangPunkt.VektorZu(knoten),0.001))
					{
						erfolgreich=true;
						return knoten;
					}
				}
			}
			//-
			return default;
		}
	}

	/// <summary>
	/// <see cref="Linie.Laenge(in Punkt, in Punkt)"/>
	/// </summary>
	public static double MaxKantenlaenge(in Punkt p0,in Punkt p1,in Punkt p2)
	{
		// Squared lengths are compared and only the maximum has its root taken, which saves two
		// Sqrt calls.
		Vector256<double> squareLengths=Laengenquadrate(in p0,in p1,in p2,0);

		// Find maximum length
		double maxLength;
		maxLength=squareLengths[0];//p0-p1-Kante

		double temp;

		if((temp=squareLengths[1])>maxLength)//Alt[0]->Neu[1]
		{
			maxLength=temp;
		}

		if((temp=squareLengths[2])>maxLength)//Alt[1]->Neu[2]
		{
			maxLength=temp;
		}

		return Math.Sqrt(maxLength);
	}

	/// <param name="wert_Index3">derselbe Wert wird überall an den Index3 angehängt</param>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static Vector256<double> Laengenquadrate(in Punkt p0,in Punkt p1,in Punkt p2,double wert_Index3)
		=>Vector256.Create(
			p0.AbstandsquadratZum(in p1),
			p1.AbstandsquadratZum(in p2),
			p2.AbstandsquadratZum(in p0),
			wert_Index3);

	/// <summary>
	/// <see cref="Laengenquadrate(in Punkt, in Punkt, in Punkt, double)"/>
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static Vector256<double> Laengen(in Punkt p0,in Punkt p1,in Punkt p2,double wertquadrat_Index3)
		=>Vector256.Sqrt(Laengenquadrate(in p0,in p1,in p2,wertquadrat_Index3));

	/// <summary>
	/// Definiert als: <see cref="_Aspekte.GegenueberliegendeKante(Dreieck, Punkt)"/>
	/// </summary>
	/// <inheritdoc cref="Laengen(in Punkt, in Punkt, in Punkt, double)"/>
	internal static (double abP0,double bcP1,double caP2) LaengenGegenueberliegenderSeitenVon(in Punkt p0,in Punkt p1,in Punkt p2)
	{
		//conversion into: (ab,bc,ca) | exposed
		Vector256<double> lv256=Laengen(p0,p1,p2,0);
		// Laengen yields (p0p1, p1p2, p2p0); rotating by one pairs each corner with the edge
		// opposite it, e.g. p1p2 lies opposite P0.
		return (lv256[1],lv256[2],lv256[0]);
	}

	/// <param name="kantenlaengen">
	/// ist <see langword="true"/>, wenn <see langword="params"/> <see cref="Tuple{bool,double}"/> mitgegeben werden
	/// </param>
	[NichtGetestet("")]
	internal static (double abP0,double bcP1,double caP2) GegenueberliegendeWinkelVon(
			double laengeKanteA,
			double laengeKanteB,
			double laengeKanteC,
			(bool,double) kantenlaengen=default)
	{
		//see: https://en.wikipedia.org/wiki/Law_of_cosines#Proofs

		bool KantenlaengenUngueltig(double e,double f,double g)
		{
			return e+f<=g||
			e+g<=f||f+g<=e;
		}

		// Validity is only checked when the caller sets Item1; if the triangle inequality fails,
		// Item2 is returned for all three angles instead of computing Acos of out-of-range values.
		if(kantenlaengen.Item1&&KantenlaengenUngueltig(laengeKanteA,laengeKanteB,laengeKanteC))
		{
			return (kantenlaengen.Item2,kantenlaengen.Item2,kantenlaengen.Item2);
		}

		//-
		//https://en.wikipedia.org/wiki/Law_of_cosines

		double x00=laengeKanteA*laengeKanteA;
		double x11=laengeKanteB*laengeKanteB;
		double x22=laengeKanteC*laengeKanteC;

		// Lane 3 is unused; numerator 0 over denominator 1 keeps that lane at 0 instead of
		// producing 0/0.
		Vector256<double> zaehehler=Vector256.Create(
			x11+x22-x00,//P0
			x00+x22-x11,//P1
			x00+x11-x22,//P2
			(0));//nU

		Vector256<double> nenner=Vector256.Create(
			2*laengeKanteB*laengeKanteC,//P0
			2*laengeKanteA*laengeKanteC,//P1
			2*laengeKanteA*laengeKanteB,//P2
			(1));// nU

		Vector256<double> rad=zaehehler/nenner;

		// Rounding can push the cosine slightly past ±1, and Acos would then give NaN; clamping
		// keeps near-degenerate triangles at 0 or π.
		rad=Vector256.Clamp(rad,-Vector256.Create(1d),Vector256.Create(1d));

		return (Math.Acos(rad[0]),Math.Acos(rad[1]),Math.Acos(rad[2]));
	}

	internal (double abP0,double bcP1,double caP2) Innenwinkel()
	{
		var seiten=Laengen(P0,P1,P2,0);
		// The angles are computed for edges ordered (p0p1, p1p2, p2p0), and EndsSwapped reorders
		// the result to the per-corner layout named in the tuple.
		return GegenueberliegendeWinkelVon(seiten[0],seiten[1],seiten[2]).EndsSwapped();
	}
}
