/*
 * Defines the contract for a project, adds a default method that converts all stored measures by
 * one factor, and adds an extension that flattens the contacts into PXML address fields.
 */
using System;
using static System.BitConverter;

namespace Melmeren;

public interface IProjekt
{

	/// <summary>
	/// A static interface property holds its own value, separate from BamProjekt.Stahldichte.
	/// </summary>
	public static float Stahldichte { get; set; }

	Baubeteiligtenkontaktinfo Addresses { get; set; }

	ReadOnlyArray<float> Stabdmsrn { get; set; }

	Norm NormIndex { get; set; }

	ABaunorm Baunorm { get; }

	BamRollenstuetzteil Rollenstuetzkorb { get; set; }

	string? Stahlbez { get; set; }

	string? Bez { get; set; }

	string? Vollname { get; set; }

	bool Imperialeinheiten { get; set; }

	/// <summary>absolut in mm</summary>
	double StabpositionLaengentoleranz { get; set; }
	bool BenutzerEinbaubezeichnungIsPraefix { get; set; }
	Lagen<Zeichenfolge> BenutzerEinbaubezeichnungen { get; set; }

	/// <summary>
	/// As a default interface method, it is reachable only through an IProjekt reference, e.g.
	/// ((IProjekt)projekt).EinheitenUmrechnen(faktor).
	/// </summary>
	public void EinheitenUmrechnen(MehrpraezisionsZahl<double, float> faktor, Rundstahlmasz rollenstuetzkorbStabdmsrUmgerechnet = default,
		bool stabdmsrnFaktorisieren = true)
	{
		if (stabdmsrnFaktorisieren && !Stabdmsrn.IsNullOrEmpty())
		{
			float[] newVal = new float[Stabdmsrn.Count];
			for (int i = 0; i < Stabdmsrn.Count; i++)
			{
				float dmsr = Stabdmsrn[i];
				// Entries equal to 99 are copied unchanged; all other entries are scaled and then
				// rounded by Rundstahlmasz.Runden.
				newVal[i] = dmsr == 99 ? dmsr : Rundstahlmasz.Runden<float>(dmsr * faktor);
			}
			Stabdmsrn = new ReadOnlyArray<float>(newVal);
		}
		// A default diameter means none was passed, so the current diameter is scaled by
		// faktor.Konversum; the length is scaled in every case.
		Rollenstuetzkorb = new(rollenstuetzkorbStabdmsrUmgerechnet == default ? Rollenstuetzkorb.Stabdmsr * faktor.Konversum : rollenstuetzkorbStabdmsrUmgerechnet, Rollenstuetzkorb.Stablaengenangabe * faktor.Konversum, Rollenstuetzkorb.Windungszahl);
		StabpositionLaengentoleranz *= faktor;
	}
}

public static class Projekte_
{
	/// <summary>
	/// Returns 16 strings, four per party in the order Baustelle, Besteller, Produzent, Planner,
	/// each given as Name1, Strasse, PLZ, Ort.
	/// </summary>
	public static string[] AdresseDaten4PXML(this IProjekt projekt)
	{
		Baubeteiligtenkontaktinfo addresse = projekt.Addresses;
		return
		[
			addresse.Baustelle.Name1, addresse.Baustelle.Strasse, addresse.Baustelle.PLZ,
			addresse.Baustelle.Ort, addresse.Besteller.Name1, addresse.Besteller.Strasse, addresse.Besteller.PLZ,
			addresse.Besteller.Ort, addresse.Produzent.Name1, addresse.Produzent.Strasse, addresse.Produzent.PLZ,
			addresse.Produzent.Ort, addresse.Planner.Name1, addresse.Planner.Strasse, addresse.Planner.PLZ,
			addresse.Planner.Ort
		];
	}
}
