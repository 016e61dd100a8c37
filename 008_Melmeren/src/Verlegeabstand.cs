using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace Melmeren;


/// <summary>
/// Spezieller Positionsabstand, der ein "Verlegemaß" konkretisiert, das sich entweder nur <b>horizontal</b> oder nur <b>vertikal</b> auswirkt.
/// <para/> Die Verlegung kann sowohl im Positiven (mit dem Vorzeichen '<c>+</c>') als auch im Negativen (mit dem Vorzeichen '<c>-</c>') verlaufen.
/// </summary>
/// <param name="Wert">
/// Wert bzw. Betrag, um den versetzt positioniert werden soll 
/// <para/>(1 Wert = 1 Maß-Einheit im zugrunde liegenden "Raum/Glied-Zusammenhang"). 
/// <para/> Sollte dieser Wert <c>0</c> sein, so wird angenommen, dass man keine gewünschte Änderung vornehmen wollte.
/// </param>
public readonly record struct Verlegeabstand(double Wert) : IComparer<Verlegeabstand>, IComparable<Verlegeabstand> {

	/// <returns>
	/// <c>True</c> spiegelt wider, dass die Angabe des Verlegeabstandes <b>bei
	/// nicht zugelassenem Nichtverändern der Information ungültig ist</b>;
	/// <c>False</c> spiegelt die Gültigkeit des momentanen Objektzustands wider.
	/// </returns>
	public bool IsUngueltigOrNaN() {
		// Both zero signs and NaN count as invalid.
		return Wert==0f || double.IsNaN(Wert);
	}



	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal double VerlegeortAmOrVor(double masz, double ursprungsort, Vorzeichensoffenintervallstelle<double> danachliegendeStellenindextoleranz_AnzuwendenFallsVorhandenUndNaeher = default) {
		return Segmentierung<double>.StelleAmOrVor(masz, ursprungsort, Wert, danachliegendeStellenindextoleranz_AnzuwendenFallsVorhandenUndNaeher);
	}
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal double VerlegeortAmOrNach(double masz, double ursprungsort, Vorzeichensoffenintervallstelle<double> davorliegendeStellenindextoleranz_AnzuwendenFallsVorhandenUndNaeher = default) {
		return Segmentierung<double>.StelleAmOrNach(masz, ursprungsort, Wert, davorliegendeStellenindextoleranz_AnzuwendenFallsVorhandenUndNaeher);
	}



	/// <param name="grenzsprungzielumkehrNaeheschwelle">
	/// Wahl des Grenzsprungziels <b>beeinflusst</b> das <c>out <paramref name="verlegegrenze"/></c>
	/// und somit auch die Ermittlung der Anzahl.
	/// </param>
	public int VerlegestellenanzahlIm(in Grenzwerte<double> suchbereich, double suchbereichsursprungskoord, out Grenzwerte<double> verlegegrenze, Vorzeichensoffenintervallstelle<double> grenzsprungzielumkehrNaeheschwelle = default) {
		// The lower bound is snapped to the position at or before Min and the upper one at or
		// after Max, so the bounds enclose the whole search range.
		verlegegrenze = new(VerlegeortAmOrVor(suchbereich.Min, suchbereichsursprungskoord, grenzsprungzielumkehrNaeheschwelle), VerlegeortAmOrNach(suchbereich.Max, suchbereichsursprungskoord, grenzsprungzielumkehrNaeheschwelle));
		return GetDivisionCount(Zahlen_.Abs(verlegegrenze.Laenge()),BinaryNumSys.N1);
	}



	/// <summary>
	/// Each slot gets the previous position plus Wert. An empty span writes nothing.
	/// </summary>
	public void VerlegestellenAb(double stelle, Span<double> container) {
		for(int a = 0; a<container.Length; a++) {
			container[a] = stelle;
			stelle += Wert;
		}
	}
	[Ermittlung("Ähnlichkeit: Teilungsstellenanzahl")]
	internal int GetDivisionCount(double gesamtbereichlaenge, BinaryNumSys defaultreturn = BinaryNumSys.N1) {
		// A zero spacing has no positions to count, so the default is returned instead of dividing
		// by zero.
		if(Wert==0d) {
			return (int)defaultreturn;
		}
		// One position at the start plus one per whole spacing that fits, truncated toward zero:
		// length 10 with spacing 2.5 gives 1 + 4 = 5, and with spacing 3 gives 1 + 3 = 4.
		return 1 + (int)(gesamtbereichlaenge / Wert);
	}



	internal double Gesamtbereichlaenge(int abgrenzungsanzahl, double defaultreturn = 0d) {
		if(abgrenzungsanzahl<=0) {
			return defaultreturn;
		}
		// Inverse of GetDivisionCount: 5 positions at spacing 2.5 span 2.5 × 4 = 10.
		return Wert * (abgrenzungsanzahl - 1);
	}



	public static implicit operator Verlegeabstand(double abstand)
		=> new(abstand);

	public static implicit operator double(Verlegeabstand abstand)
		=> abstand.Wert;

	public override string ToString()
		=> Wert.ToString();

	public string ToStringEN() {
		return Zahlen_.ToStringEN(Wert);
	}
	public string ToStringEN(byte anzahlNachkommastellen) {
		return Zahlen_.ToStringEN(Wert, anzahlNachkommastellen);
	}

	/// <summary>
	/// double.CompareTo sorts NaN below every number and treats NaN as equal to NaN.
	/// </summary>
	public int Compare(Verlegeabstand x, Verlegeabstand y)
		=> x.Wert.CompareTo(y.Wert);

	public int CompareTo(Verlegeabstand other)
		=> Wert.CompareTo(other.Wert);
}
