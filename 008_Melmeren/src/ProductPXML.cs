/*
 * Groups produced bundles as three parallel lists, in which index i of Buenddaten, StabBuendeln
 * and DrehgradUmAchsen belongs to the same bundle.
 */
using System.Collections.Generic;

namespace Melmeren;

public class ProductPXML : ICloneable<ProductPXML>
{
	public List<List<Stab3D>> StabBuendeln;
	public List<List<(float angleX, float angleY, float angleZ)>> DrehgradUmAchsen;
	public List<Teppichdaten> Buenddaten;

	public ProductPXML()
	{
		Buenddaten = [];
		StabBuendeln = [];
		DrehgradUmAchsen = [];
	}

	/// <summary>
	/// Takes the given lists as they are, without copying, so later changes to them show through.
	/// </summary>
	public ProductPXML(List<Teppichdaten> daten, List<List<Stab3D>> staebe, List<List<(float angleX, float angleY, float angleZ)>> rotationen)
	{
		Buenddaten = daten;
		StabBuendeln = staebe;
		DrehgradUmAchsen = rotationen;
	}

	/// <summary>
	/// Appends to all three lists together so that their indices stay aligned.
	/// </summary>
	public void Add(Teppichdaten daten, List<Stab3D> staebe, List<(float angleX, float angleY, float angleZ)> rotZ)
	{
		Buenddaten.Add(daten);
		StabBuendeln.Add(staebe);
		DrehgradUmAchsen.Add(rotZ);
	}

	/// <summary>
	/// Builds new outer lists and fills them with each inner list's Clone or CloneValueTypes
	/// result, keeping the bundle order.
	/// </summary>
	public ProductPXML Clone()
	{
		List<List<Stab3D>> staebe = new(StabBuendeln.Count);
		foreach (List<Stab3D> buendel in StabBuendeln) staebe.Add(buendel.Clone());
		List<List<(float angleX, float angleY, float angleZ)>> rotationen = new(DrehgradUmAchsen.Count);
		foreach (List<(float angleX, float angleY, float angleZ)> buendel in DrehgradUmAchsen) rotationen.Add(buendel.CloneValueTypes());
		return new ProductPXML(Buenddaten.Clone(), staebe, rotationen);
	}
}
