/*
 * Recognises concrete materials in IFC models read through the Xbim interfaces and extracts a
 * concrete strength class designation from them. Product, wall and slab entry points resolve a
 * material select, falling back for walls and slabs to the material of their first relating type
 * object. A single material is checked directly, and a layer set yields its first layer that gives
 * a result. Grades come from two independent searches: a standard lookup on name and description,
 * and a match against Eurocode 2 designations with the slash stripped. A separate routine copies
 * one reinforcement steel grade onto every component of a read container.
 */
using Melmeren;
using Index = Melmeren.Index;
using Xbim.Ifc4.Interfaces;
namespace ZalreTix;

internal static partial class IfcMaterialMgmt
{
	/// <summary>
	/// Every marker and grade search in this class uses this comparison, so matching ignores case.
	/// </summary>
	const StringComparison Materialguetebezeichnungsvergleichstyp= StringComparison.OrdinalIgnoreCase;

	static readonly ReadOnlyArray<string> Betonkennzeichen= new ReadOnlyArray<string>(new string[] { "Concrete", "Beton" });

	/// <summary>
	/// Name, then Category, then Description are scanned for either marker, and the first hit
	/// returns true. Otherwise the material still counts as concrete if either grade search
	/// recognises a grade. A null material is not concrete.
	/// </summary>
	internal static bool MitBetonGekennzeichnet(this IIfcMaterial mat)
	{
		if (mat is null)
		{
			return false;
		}
		ReadOnlySpan<string> Zeichen= Betonkennzeichen.AsSpan();
		if (mat.Name is { Value: string MaterialName})
		{
			if (String_.IndexOfAny(MaterialName.AsSpan(), Zeichen, Materialguetebezeichnungsvergleichstyp) is { } I
					&& I.Gruppe.IsValid())
			{
				return true;
			}
		}
		if (mat.Category.HasValue)
		{
			if (String_.IndexOfAny(mat.Category.Value.ToString().AsSpan(), Zeichen, Materialguetebezeichnungsvergleichstyp) is { } I
					&& I.Gruppe.IsValid())
			{
				return true;
			}
		}
		if (mat.Description.HasValue)
		{
			if (String_.IndexOfAny(mat.Description.Value.ToString().AsSpan(), Zeichen, Materialguetebezeichnungsvergleichstyp) is { } I
					&& I.Gruppe.IsValid())
			{
				return true;
			}
		}
		// A null default is passed so that "no grade found" shows up as null rather than an empty
		// string.
		return Betonguete(mat, false, null) is not null
				|| SucheBetonguete_SonderzeichenIgnorieren(mat, null) is not null;
	}

	/// <summary>
	/// Only the wall's own material is checked here; unlike the wall grade lookups, there is no
	/// fallback to the wall type's material.
	/// </summary>
	internal static bool IsMitBetonGekennzeichnet(this IIfcWall wall)
		=> IsMitBetonGekennzeichnet(wall.Material);

	/// <summary>
	/// Single materials, layer sets and layer set usages (through their layer set) are handled. Any
	/// other kind of material select gives false.
	/// </summary>
	internal static bool IsMitBetonGekennzeichnet(IIfcMaterialSelect? ms)
	{
		if (ms is null)
		{
			return false;
		}
		if (ms is IIfcMaterial material)
		{
			return MitBetonGekennzeichnet(material);
		}
		if (ms is IIfcMaterialLayerSet mls)
		{
			return MitBetonGekennzeichnet(mls);
		}
		return ms is IIfcMaterialLayerSetUsage mlsu && MitBetonGekennzeichnet(mlsu.ForLayerSet);
	}

	/// <summary>
	/// True as soon as any layer's material is marked. An empty layer set gives false.
	/// </summary>
	internal static bool MitBetonGekennzeichnet(IIfcMaterialLayerSet? mls)
	{
		if (mls is null)
		{
			return false;
		}
		foreach (IIfcMaterialLayer item in mls.MaterialLayers)
		{
			if (MitBetonGekennzeichnet(item.Material))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The standard lookup runs on the name and, only if that fails, on the description. Returns
	/// defaultreturn when the material is null or neither text yields a grade.
	/// </summary>
	internal static string? Betonguete(IIfcMaterial? mat, bool ggfImperialbezeichnung, string? defaultreturn = "")
	{
		if (mat is null)
		{
			return defaultreturn;
		}
		if ((ABaunorm.StandardBetonguete(mat.Name, Materialguetebezeichnungsvergleichstyp)
				?? ABaunorm.StandardBetonguete(mat.Description.HasValue ? (string)mat.Description.Value : null, Materialguetebezeichnungsvergleichstyp)) is { } B)
		{
			// The position of the metric designation in the ACI 318M grade list is used directly
			// as an index into BetonbezeichnungenPSI. Both lists must therefore stay in the same
			// order. If the designation is not in that list, the metric designation is returned.
			if (ggfImperialbezeichnung && ACI_318m.Betonguete.IndexVonBezeichnung(B.Bezeichnung, StringComparison.Ordinal) is { } I
					&& I.IsValid())
			{
				return ACI_318m.BetonbezeichnungenPSI[(int)I];
			}
			return B.Bezeichnung;
		}
		return defaultreturn;
	}

	/// <summary>
	/// Built once, when the type is initialised, from the Eurocode 2 designations with "/" removed.
	/// Its positions are later used as indexes back into Eurocode2.Betonguete.
	/// </summary>
	static readonly ReadOnlyArray<string> BetonguetebezeichnungenOhneSonderzeichenEC2
			= Eurocode2.Betonguete.BezeichnungenOhne(new EinzelneZeichen("/")).AsReadOnlyArray();
	internal static string? SucheBetonguete_SonderzeichenIgnorieren(IIfcMaterial? m, string? defaultreturn = "")
	{
		if (m is null)
		{
			return defaultreturn;
		}
		ReadOnlySpan<string> Bezeichnungen= BetonguetebezeichnungenOhneSonderzeichenEC2.AsSpan();
		// The name is searched first; the description is searched only when the name gives no
		// valid index.
		Index I = String_.IndexContaining(Bezeichnungen, m.Name.ToString().AsSpan(), Materialguetebezeichnungsvergleichstyp);
		if (I.Ungueltig())
		{
			I = String_.IndexContaining(Bezeichnungen, m.Description.ToString().AsSpan(), Materialguetebezeichnungsvergleichstyp);
		}
		if (I.IsValid())
		{
			return Eurocode2.Betonguete[(int)I].Bezeichnung;
		}
		return defaultreturn;
	}

	/// <summary>
	/// Uses the wall's own material if it has one, otherwise the material of the first relating
	/// IIfcWallType. If neither exists, the null select leads to defaultreturn.
	/// </summary>
	internal static string? Betonguete(this IIfcWall wall, bool ggfImperialbezeichnung, string? defaultreturn = "")
	{
		IIfcMaterialSelect? Material= wall.Material;
		Material??= wall.IsTypedBy.OfRelatingType<IIfcWallType>().FirstOrDefault()?.Material;
		return Betonguete(Material, ggfImperialbezeichnung, defaultreturn);
	}
	internal static string? SucheBetonguete_SonderzeichenIgnorieren(IIfcWall wall, string? defaultreturn = "")
	{
		IIfcMaterialSelect? Material= wall.Material;
		Material??= wall.IsTypedBy.OfRelatingType<IIfcWallType>().FirstOrDefault()?.Material;
		return SucheBetonguete_SonderzeichenIgnorieren(Material, defaultreturn);
	}

	internal static string? Betonguete(this IIfcSlab slab, bool ggfImperialbezeichnung, string? defaultreturn = "")
	{
		IIfcMaterialSelect? Material= slab.Material;
		Material??= slab.IsTypedBy.OfRelatingType<IIfcSlabType>().FirstOrDefault()?.Material;
		return Betonguete(Material, ggfImperialbezeichnung, defaultreturn);
	}
	internal static string? SucheBetonguete_SonderzeichenIgnorieren(IIfcSlab slab, string? defaultreturn = "")
	{
		IIfcMaterialSelect? Material= slab.Material;
		Material??= slab.IsTypedBy.OfRelatingType<IIfcSlabType>().FirstOrDefault()?.Material;
		return SucheBetonguete_SonderzeichenIgnorieren(Material, defaultreturn);
	}

	/// <summary>
	/// Dispatches the same way as IsMitBetonGekennzeichnet. Any other kind of select returns
	/// defaultreturn.
	/// </summary>
	internal static string? Betonguete(IIfcMaterialSelect? ms, bool ggfImperialbezeichnung, string? defaultreturn = "")
	{
		if (ms is null)
		{
			return defaultreturn;
		}
		if (ms is IIfcMaterial material)
		{
			return Betonguete(material, ggfImperialbezeichnung, defaultreturn);
		}
		if (ms is IIfcMaterialLayerSet mls)
		{
			return Betonguete(mls, ggfImperialbezeichnung, defaultreturn);
		}
		if (ms is IIfcMaterialLayerSetUsage mlsu)
		{
			return Betonguete(mlsu.ForLayerSet, ggfImperialbezeichnung, defaultreturn);
		}
		return defaultreturn;
	}
	internal static string? SucheBetonguete_SonderzeichenIgnorieren(IIfcMaterialSelect? ms, string? defaultreturn = "")
	{
		if (ms is null)
		{
			return defaultreturn;
		}
		if (ms is IIfcMaterial material)
		{
			return SucheBetonguete_SonderzeichenIgnorieren(material, defaultreturn);
		}
		if (ms is IIfcMaterialLayerSet mls)
		{
			return SucheBetonguete_SonderzeichenIgnorieren(mls, defaultreturn);
		}
		if (ms is IIfcMaterialLayerSetUsage mlsu)
		{
			return SucheBetonguete_SonderzeichenIgnorieren(mlsu.ForLayerSet, defaultreturn);
		}
		return defaultreturn;
	}

	/// <summary>
	/// Layers are searched in order with a null default, so a layer without a grade (null or empty)
	/// is skipped. The caller's defaultreturn applies only after every layer has failed.
	/// </summary>
	internal static string? Betonguete(IIfcMaterialLayerSet? mls, bool ggfImperialbezeichnung, string? defaultreturn = "")
	{
		if (mls is null)
		{
			return defaultreturn;
		}
		foreach (IIfcMaterialLayer l in mls.MaterialLayers)
		{
			if (Betonguete(l.Material, ggfImperialbezeichnung, null) is string Bg
					&& !Bg.IsNullOrEmpty())
			{
				return Bg;
			}
		}
		return defaultreturn;
	}
	internal static string? SucheBetonguete_SonderzeichenIgnorieren(IIfcMaterialLayerSet? mls, string? defaultreturn = "")
	{
		if (mls is null)
		{
			return defaultreturn;
		}
		foreach (IIfcMaterialLayer l in mls.MaterialLayers)
		{
			if (SucheBetonguete_SonderzeichenIgnorieren(l.Material, null) is string Bg
					&& !Bg.IsNullOrEmpty())
			{
				return Bg;
			}
		}
		return defaultreturn;
	}

	/// <summary>
	/// Only slabs get the type-object fallback here. Walls and all other products use their own
	/// material, and a null product leads to defaultreturn.
	/// </summary>
	internal static string? Betonguete(IIfcProduct? p, bool ggfImperialbezeichnung, string? defaultreturn = "")
	{
		if (p is IIfcSlab slab)
		{
			return Betonguete(slab, ggfImperialbezeichnung, defaultreturn);
		}
		return Betonguete(p?.Material, ggfImperialbezeichnung, defaultreturn);
	}
	internal static string? SucheBetonguete_SonderzeichenIgnorieren(IIfcProduct? p, string? defaultreturn = "")
	{
		if (p is IIfcSlab slab)
		{
			return SucheBetonguete_SonderzeichenIgnorieren(slab, defaultreturn);
		}
		return SucheBetonguete_SonderzeichenIgnorieren(p?.Material, defaultreturn);
	}

	/// <summary>
	/// Lazily yields only those relating types that are of type T; all other relations are skipped.
	/// </summary>
	internal static IEnumerable<T> OfRelatingType<T>(this IEnumerable<IIfcRelDefinesByType> relDefinesByTypes)
	{
		foreach (IIfcRelDefinesByType RelDefinesByType in relDefinesByTypes)
		{
			if (RelDefinesByType.RelatingType is T TypeObject)
			{
				yield return TypeObject;
			}
		}
	}

	/// <summary>
	/// Takes the first reinforcing element that yields a non-empty grade. Its SteelGrade is used,
	/// or else the name of its material when that material is a single IIfcMaterial. This grade is
	/// written to StahlMaterial of every component in bamDaten and returned. If no element yields
	/// one, nothing is written and "" is returned.
	/// </summary>
	internal static string SetzeStahlguete(this IfcDateiliescontainer bamDaten, IEnumerable<IIfcReinforcingElement> quelle)
	{
		if (!quelle.Any())
		{
			return "";
		}
		foreach (IIfcReinforcingElement RebarQuelle in quelle)
		{
			String? Stahl= null;
			if (!RebarQuelle.SteelGrade.IsEmpty())
			{
				Stahl= RebarQuelle.SteelGrade.ToString();
			}
			else if (RebarQuelle.Material is IIfcMaterial material)
			{
				Stahl= material.Name;
			}
			if (!Stahl.IsNullOrEmpty())
			{
				foreach (Bauteilkoerper Bauteil in bamDaten.Bauteile)
				{
					Bauteil.StahlMaterial= Stahl;
				}
				return Stahl;
			}
		}
		return "";
	}
}
