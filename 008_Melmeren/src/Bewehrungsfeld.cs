using System;
using System.ComponentModel.DataAnnotations;

namespace Melmeren;

/// <summary>
/// Reinforcement field: a polygon that can override the component's x-axis angle and reinforcement;
/// NaN or the invalid marker means the component value applies.
/// </summary>
public sealed partial class Bewehrungsfeld : Polygon
{
	/// <summary>
	/// Die Bewehrung des Bewehrungsfelds. Da ca. 80% der Felder nicht von der Standardbewehrung des Bauteils abweichen, 
	/// wird dieses über einen <see cref="FlaechenbewDaten.Ungueltig">Mustergültigen Ausnahmewert</see> angezeigt. 
	/// Bewehrung = <see cref="FlaechenbewDaten.Ungueltig"/>
	/// </summary>
	public FlaechenbewDaten Bewehrung;

	/// <summary>
	/// Stösslänge des Felds. Wird über einen <see cref="FlaechenbewDaten.Ungueltig">Mustergültigen Ausnahmewert</see> angezeigt. 
	/// Die echte Stösslänge kann vom Programm bei Bedarf berechnet werden. Manellelänge = <see cref="FlaechenbewDaten.Ungueltig"/>
	/// </summary>
	public float ManuelleStosslaenge;

	/// <summary>
	/// Benutze adere Zahl als null sonst passt die Vergleichsfunktion nicht.
	/// </summary>
	public const float DefaultUngueltigeXAchseninklination = float.NaN;

	/// <summary>
	/// Valid range of XAchseninklination in degrees, enforced only through the Range attribute
	/// below.
	/// </summary>
	public const short MinXAchseninklination = -360;

	public const short MaxXAchseninklination = 360;

	public const byte UmrisskoordNachkommastellenanzahl = 3;

	internal const double UmrisskoordVernuenftigeToleranz = 0.001;

	/// <summary>
	/// NaN means "not overridden"; GetXAchseninklination then falls back to the component's angle,
	/// so do not use 0 as the marker.
	/// </summary>
	[Range(MinXAchseninklination, MaxXAchseninklination)]
	public float XAchseninklination = float.NaN;

	#region --Konstrukte---
	/// <summary>
	/// Initialisiert eine neue Instanz der <see cref="Bewehrungsfeld"/>-Klasse.
	/// </summary>
	public Bewehrungsfeld() : this(0, Bool.No, false)
	{
	}

	/// <summary>
	/// Initialisiert eine neue Instanz der <see cref="Bewehrungsfeld"/>-Klasse.
	/// </summary>
	/// <param name="knotenanzahl">Knotenanzahl des Polygons.</param>
	/// <param name="isKreisformig">Ist das Polygon kreisförmig?</param>
	/// <param name="marked">Ob das Polygon markiert ist.</param>
	public Bewehrungsfeld(int knotenanzahl = 0, Bool isKreisformig = Bool.No, bool marked = false) :
		base(knotenanzahl, isKreisformig, marked)
	{
	}

	/// <summary>
	/// Initialisiert eine neue Instanz der <see cref="Bewehrungsfeld"/>-Klasse.
	/// </summary>
	/// <param name="xachseInkl">Inklination der X-Achse des Polygons gegenüber vertikal.</param>
	/// <param name="bew">Die Bewehrung.</param>
	/// <param name="knotenanzahl">Knotenanzahl des Polygons.</param>
	/// <param name="isKreisformig">Ist das Polygon kreisförmig?</param>
	/// <param name="marked">Ob das Polygon markiert ist.</param>
	public Bewehrungsfeld(float xachseInkl, FlaechenbewDaten bew, int knotenanzahl = 0,
		Bool isKreisformig = Bool.No, bool marked = false) : base(knotenanzahl, isKreisformig, marked)
	{
		this.XAchseninklination = xachseInkl;
		this.Bewehrung = bew;
	}

	/// <summary>
	/// Initialisiert eine neue Instanz der <see cref="Bewehrungsfeld"/>-Klasse.
	/// </summary>
	/// <param name="xachseInkl">Inklination der X-Achse des Polygons gegenüber vertikal.</param>
	/// <param name="bew">Die Bewehrung.</param>
	/// <param name="manuelleStosslaenge">Die manuelle Stösslänge.</param>
	/// <param name="knoten">Knoten des Polygons.</param>
	/// <param name="id">Id des Polygons; liegt es in einem größeren Verbund so ist Id der Index im Verbund.</param>
	/// <param name="isKreisformig">Ist das Polygon kreisförmig?</param>
	/// <param name="marked">Ob das Polygon markiert ist.</param>
	public Bewehrungsfeld(float xachseInkl, FlaechenbewDaten bew, float manuelleStosslaenge,
		Punkt[] knoten, int id = -1, Bool isKreisformig = Bool.No, bool marked = false)
		: base(knoten, id, isKreisformig, marked)
	{
		this.XAchseninklination = xachseInkl;
		this.Bewehrung = bew;
		this.ManuelleStosslaenge = manuelleStosslaenge;
	}

	#endregion -konstrukte----

	#region -instanzing--
	/// <summary>
	/// Erstellt eine exakte Kopie des Objekts.
	/// </summary>
	/// <returns>Die Kopie.</returns>
	public Bewehrungsfeld Clone()
	{
		// Only the node array is copied; Bewehrung is assigned as it stands, so a reference type
		// inside it would be shared by both fields.
		return new Bewehrungsfeld(this.XAchseninklination, this.Bewehrung, this.ManuelleStosslaenge, Knoten.CloneValueTypesToArray(), this.Id, this.IsKreisformig, this.Markiert);
	}

	/// <summary>
	/// Erstellt eine Kopie des Objekts mit denselben Grundeigenschaften aber anderen Knoten.
	/// </summary>
	/// <param name="neueKnoten">The neue knoten.</param>
	/// <returns>Die Kopie.</returns>
	public Bewehrungsfeld Clone(Punkt[] neueKnoten)
	{
		// The new nodes are taken as they are, so the caller keeps ownership of the array and
		// later changes to it show up in the copy.
		return new Bewehrungsfeld(this.XAchseninklination, this.Bewehrung, this.ManuelleStosslaenge, neueKnoten, this.Id, this.IsKreisformig, this.Markiert);
	}
	#endregion -instancing-

	#region -utils-

	/// <summary>
	/// Ermittelt den Winkel der X-Achse gegnüber der GKS 
	/// (Mathematischer rechtsdrehender Winkel in Grad um die Z-Achse!).
	/// Die überschriebene X-Achse hat vorrang gegenüber der X-Achse des Bauteils.
	/// </summary>
	/// <returns>aktuelle herrschende X-Achseninklination (überschrieben oder vom Bauteil).</returns>
	/// <param name="iLage">Die Lage.</param>
	internal float AchsenWinkelGradGKSzuLSKS(int iLage)
	{
		return BamBauteil.XAchsenWinkelGradGKSzuLSKS(iLage, this.GetXAchseninklination());
	}

	/// <summary>
	/// Ermittelt die Rotationsmatrix zur Überführung von GKS in LSKS.
	/// Die überschriebene X-Achse hat vorrang gegenüber der X-Achse des Bauteils.
	/// </summary>
	/// <param name="iLage">Die Lage.</param>
	/// <returns>Rotationsmatrix.</returns>
	public Matrix4x4 AchsenMatrixGKSzuLSKS(int iLage)
	{
		return BamBauteil.AchsenMatrixGKSzuLSKS(iLage, this.GetXAchseninklination());
	}


	/// <summary>
	/// Ermittelt die X-Achseninklination des Feldes bzw des zugehörigen Bauteils.
	/// </summary>
	private float GetXAchseninklination()
	{
		// NaN cannot be detected with ==, so IsNaN is the only test that recognises a missing
		// override.
		if(!float.IsNaN(this.XAchseninklination))
			return XAchseninklination;
		else
			return BamGlo.Bauteil.XAchseninklination;
	}

	/// <summary>
	/// Ermittelt den Winkel in deg der Richtung der Bewehrungsstäbe.
	/// </summary>
	/// <returns>The stabrichtung.</returns>
	internal float StabrichtungGrad(int iLage)
	{
		var xachsinkl = this.GetXAchseninklination();
		// For ETA layers the bars run perpendicular to the x axis: 90° is added with the angle's
		// own sign and the result normalised, e.g. 30 -> 120, -30 -> -120.
		return BamLage.IsETA(iLage) ? Winkel.NormalisierterGrad(xachsinkl + (xachsinkl < 0f ? -90f : 90f)) : xachsinkl;
	}

	internal double StabOrientierungRad_QuadratI_IV(int iLage)
	{
		return Winkel.Orientierung_QuadrantI_IV(Winkel.GradInRad(StabrichtungGrad(iLage)));
	}

	/// <summary>
	/// Falls back to the component's base reinforcement of the given layer when the field carries
	/// no valid reinforcement of its own.
	/// </summary>
	internal FlaechenbewDaten GetBewehrung(int iLage)
	{
		if(!Bewehrung.IsUngueltigOrNaN())
			return Bewehrung;
		return BamGlo.Bauteil.Grundbew[iLage].Daten();
	}

	/// <summary>
	/// Like the layer variant, but the caller supplies the fallback, so no global component is
	/// needed.
	/// </summary>
	public FlaechenbewDaten GetBewehrung(FlaechenbewDaten defaultreturn)
	{
		if(!Bewehrung.IsUngueltigOrNaN())
			return Bewehrung;
		return defaultreturn;
	}

	#endregion

	static internal string KeinObjektGezeichnet() => BamSprache.Uebersetzung(922, "Bewehrungsfeldumriss") + ": " + BamSprache.Uebersetzung(200, "Kein Objekt gezeichnet!");

}
