/*
 * Holds one contact as nine string components and converts it between a binary reader, XML
 * attributes, delimiter-separated text and a positional indexer. Indexer positions 0–8 run Name1,
 * Name2, Strasse, PLZ, Ort, Land, Telefon, Fax, Email. NeueAttributeAnhaengen, VollbesetzteDSV,
 * IndexOf and KomponentMitIrgendeinemVon iterate over that indexer, and the tuples of attribute
 * names and prefixes they take must list their items in the same order.
 * MindestAnforderungenVerbrecher validates the components and reports the first failing one by
 * that index, and the MindestAnforderungenOK overloads wrap it as a boolean. Adresseknotensuche
 * scans XML contact nodes for an address that shares a name, place or mail domain with this one.
 */
using System;
using System.Collections.Frozen;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using Microsoft.CodeAnalysis;

namespace Melmeren;

public partial class Kontaktdaten : ICloneable<Kontaktdaten>, IEquatableByValue<Kontaktdaten>
{
	/// <summary>
	/// Equals the number of fields below and the number of indexer cases; loops over components
	/// rely on it.
	/// </summary>
	public const byte Komponentenanzahl = 9;
	public string Name1, Name2, Strasse, PLZ, Ort, Land, Telefon, Fax, Email;

	public static string DefaultUngueltigeFaxnummer { get; } = new('0', 4);

	public Kontaktdaten(string allgemeinInitStr = "")
	{
		Neusetzen(allgemeinInitStr);
	}

	/// <summary>
	/// Reads the nine components in fixed field order, so the writer must use the same order.
	/// </summary>
	internal Kontaktdaten(BinaryReader reader, float dateiversion)
	{
		Name1 = reader.ReadString();
		Name2 = reader.ReadString();
		Strasse = reader.ReadString();
		// Files from version 12.201 on store PLZ and Ort as two strings. Older files, and a NaN
		// version, store one combined string that SplitPlzOrt divides.
		var abdateiversion122 = !float.IsNaN(dateiversion) && dateiversion >= 12.201f;
		if (abdateiversion122)
		{
			var plz = reader.ReadString();
			var ort = reader.ReadString();
			PLZ = plz;
			Ort = ort;
		}
		else
		{
			(PLZ, Ort) = SplitPlzOrt(reader.ReadString().Trim());
		}
		Land = reader.ReadString();
		Telefon = reader.ReadString();
		Fax = reader.ReadString();
		Email = reader.ReadString();
		// Only versions below 12.202 are trimmed; a NaN version is not trimmed, because any
		// comparison with NaN is false.
		if (dateiversion < 12.202f)
		{
			Trim();
		}
	}

	/// <summary>
	/// MindestAnforderungenVerbrecher uses the literals 3 and 2 for the street and country lengths,
	/// so changing these constants does not change that check.
	/// </summary>
	private const byte Mindestnamenslaenge = 1;
	private const byte MindestHofbezeichnerLaenge = 3;
	private const byte MinLandesnamenlaenge = 2;


	public Kontaktdaten(string name1, string name2, string strasse, Zeichenfolge plz, string ort, string land, string telefon, string fax, string email)
	{
		Neusetzen(name1, name2, strasse, plz, ort, land, telefon, fax, email);
	}

	public Kontaktdaten Clone()
	{
		// The constructor takes PLZ as a Zeichenfolge, hence the conversion; the other strings are
		// shared, which is harmless because strings are immutable.
		return new Kontaktdaten(Name1, Name2, Strasse, PLZ.ToZeichenfolge(), Ort, Land, Telefon, Fax, Email);
	}

	public void Neusetzen(string _default = "")
	{
		// Gives all nine components the same value; with the default "" the contact becomes empty
		// and IsEmpty returns true.
		Name1 = Name2 = Strasse = PLZ = Ort = Land = Telefon = Fax = Email = _default;
	}

	public void Neusetzen(string name1, string name2, string strasse, Zeichenfolge plz, string ort, string land, string telefon, string fax, string email)
	{
		Name1 = name1;
		Name2 = name2;
		Strasse = strasse;
		PLZ = plz.Zeichen;
		Ort = ort;
		Land = land;
		Telefon = telefon;
		Fax = fax;
		Email = email;
	}

	public void Neusetzen(XmlAttributeCollection quelle, [ConstantExpected] string attributnameName1, [ConstantExpected] string attributnameName2, [ConstantExpected] string attributnameStrasse, string attributnamePLZ, [ConstantExpected] string attributnameOrt, [ConstantExpected] string attributnameLand, [ConstantExpected] string attributnameTelefon, [ConstantExpected] string attributnameFax, [ConstantExpected] string attributnameEmail)
	{
		// Each attribute is tested against the names in field order, and the first matching name
		// wins. Unknown attributes are ignored, and a field with no matching attribute keeps its
		// current value.
		foreach (XmlAttribute xmlAttribut in quelle)
		{
			if (xmlAttribut.Name.SequenceEqual(attributnameName1))
			{
				Name1 = xmlAttribut.Value;
			}
			else if (xmlAttribut.Name.SequenceEqual(attributnameName2))
			{
				Name2 = xmlAttribut.Value;
			}
			else if (xmlAttribut.Name.SequenceEqual(attributnameStrasse))
			{
				Strasse = xmlAttribut.Value;
			}
			else if (xmlAttribut.Name.SequenceEqual(attributnamePLZ))
			{
				PLZ = xmlAttribut.Value;
			}
			else if (xmlAttribut.Name.SequenceEqual(attributnameOrt))
			{
				Ort = xmlAttribut.Value;
			}
			else if (xmlAttribut.Name.SequenceEqual(attributnameLand))
			{
				Land = xmlAttribut.Value;
			}
			else if (xmlAttribut.Name.SequenceEqual(attributnameTelefon))
			{
				Telefon = xmlAttribut.Value;
			}
			else if (xmlAttribut.Name.SequenceEqual(attributnameFax))
			{
				Fax = xmlAttribut.Value;
			}
			else if (xmlAttribut.Name.SequenceEqual(attributnameEmail))
			{
				Email = xmlAttribut.Value;
			}
		}
	}

	public void SetzeAttributwerte(XmlAttributeCollection ziel, [ConstantExpected] string attributnameName1, [ConstantExpected] string attributnameName2, [ConstantExpected] string attributnameStrasse, string attributnamePLZ, [ConstantExpected] string attributnameOrt, [ConstantExpected] string attributnameLand, [ConstantExpected] string attributnameTelefon, [ConstantExpected] string attributnameFax, [ConstantExpected] string attributnameEmail)
	{
		// Writes only into attributes that already exist in ziel; it never adds a missing one
		// (NeueAttributeAnhaengen does that).
		foreach (XmlAttribute xmlAttribut in ziel)
		{
			if (xmlAttribut.Name.SequenceEqual(attributnameName1))
			{
				xmlAttribut.Value = Name1;
			}
			else if (xmlAttribut.Name.SequenceEqual(attributnameName2))
			{
				xmlAttribut.Value = Name2;
			}
			else if (xmlAttribut.Name.SequenceEqual(attributnameStrasse))
			{
				xmlAttribut.Value = Strasse;
			}
			else if (xmlAttribut.Name.SequenceEqual(attributnamePLZ))
			{
				xmlAttribut.Value = PLZ;
			}
			else if (xmlAttribut.Name.SequenceEqual(attributnameOrt))
			{
				xmlAttribut.Value = Ort;
			}
			else if (xmlAttribut.Name.SequenceEqual(attributnameLand))
			{
				xmlAttribut.Value = Land;
			}
			else if (xmlAttribut.Name.SequenceEqual(attributnameTelefon))
			{
				xmlAttribut.Value = Telefon;
			}
			else if (xmlAttribut.Name.SequenceEqual(attributnameFax))
			{
				xmlAttribut.Value = Fax;
			}
			else if (xmlAttribut.Name.SequenceEqual(attributnameEmail))
			{
				xmlAttribut.Value = Email;
			}
		}
	}


	public const char NieWiederkehrendesZeichen = ' ';
	public const char DefaultungueltigerKomponentenwert = '\0';
	public const byte MinTelefonnummerzeichenlaenge = 4;
	/// <summary>
	/// The phone and postcode checks below use the literals 4 and 3 directly rather than these
	/// constants.
	/// </summary>
	public const byte VernuenftigeMinPostleitnummerzeichenlaenge = 3;

	public void NeueAttributeAnhaengen(XmlNode zielknoten, (string name1, string name2, string nameStrasse, string namePLZ, string nameOrt, string nameLand, string nameTelefon, string nameFax, string nameEmail) attributname)
	{
		var doc = zielknoten.OwnerDocument;
		// Viewing the named tuple as ITuple allows access by position, so attribute name i pairs
		// with indexer component i.
		ITuple attributnamen = attributname;
		for (byte i = 0; i < 9; i++)
		{
			doc.CreateAppendAttribute(zielknoten, attributnamen[i] as string, this[i]);
		}
	}

	public void Trim()
	{
		Name1 = Name1.Trim();
		Name2 = Name2.Trim();
		Strasse = Strasse.Trim();
		PLZ = PLZ.Trim();
		Ort = Ort.Trim();
		Land = Land.Trim();
		Telefon = Telefon.Trim();
		Fax = Fax.Trim();
		Email = Email.Trim();
	}


	/// <summary>
	/// Maps 0–8 to the fields in the same order as the binary reader; any other value throws
	/// ArgumentException in both get and set.
	/// </summary>
	public string this[Index index]
	{
		get => index.Wert switch
		{
			0 => Name1,
			1 => Name2,
			2 => Strasse,
			3 => PLZ,
			4 => Ort,
			5 => Land,
			6 => Telefon,
			7 => Fax,
			8 => Email,
			_ => throw new ArgumentException("Index is out of range in Kontaktdaten", nameof(index)),
		};
		set
		{

			switch (index.Wert)
			{
				case 0:
					Name1 = value;
					break;
				case 1:
					Name2 = value;
					break;
				case 2:
					Strasse = value;
					break;
				case 3:
					PLZ = value;
					break;
				case 4:
					Ort = value;
					break;
				case 5:
					Land = value;
					break;
				case 6:
					Telefon = value;
					break;
				case 7:
					Fax = value;
					break;
				case 8:
					Email = value;
					break;
				default:
					throw new ArgumentException("Index is out of range in Kontaktdaten", nameof(index));
			}

		}
	}

	public (string Name1, string Name2) Namen() => (Name1, Name2);

	public string Vollnamen(ReadOnlySpan<char> trenner = default) => $"{Name1}{trenner}{Name2}";

	public Span<char> PLZ_Ort(Span<char> puffer, char _trenner = ' ') => puffer.ChSV(_trenner, PLZ, Ort);

	/// <summary>
	/// Puts the separator in only when both parts are non-empty, e.g. ("A","B") gives "A, B",
	/// ("A","") gives "A" and ("","B") gives "B".
	/// </summary>
	public static string Join(string komponent0, string komponent1, ReadOnlySpan<char> trenner = ", ")
	{
		if (komponent0.Length != 0)
		{
			if (komponent1.Length != 0)
				return $"{komponent0}{trenner}{komponent1}";
			return komponent0;
		}
		return komponent1;
	}

	public int Zeichenlaenge() => Name1.Length + Name2.Length + Strasse.Length + PLZ.Length + Ort.Length + Land.Length + Telefon.Length + Fax.Length + Email.Length;

	public int ZeichenlaengeDSV(ReadOnlySpan<char> trenner) => String_.ZeichenlaengeDSV(trenner, [Name1, Name2, Strasse, PLZ, Ort, Land, Telefon, Fax, Email]);

	public int ZeichenlaengeVollbesetzteDSV(ReadOnlySpan<char> trenner, (string name1, string name2, string nameStrasse, string namePLZ, string nameOrt, string nameLand, string nameTelefon, string nameFax, string nameEmail) prefixe)
	{
		// Sums the lengths of all prefixes and all component values, with the last two prefixes
		// passed as a nested pair; the separators for nine items are then added.
		var gesamtzeichenlaenge = Itemsgruppen.Gesamtzeichenlaenge((prefixe.name1, prefixe.name2, prefixe.nameStrasse, prefixe.namePLZ, prefixe.nameOrt, prefixe.nameLand, prefixe.nameTelefon, (prefixe.nameFax, prefixe.nameEmail))) + Zeichenlaenge();
		return (gesamtzeichenlaenge + String_.TrennzeichenanzahlDSV(9, trenner));
	}

	public ReadOnlySpan<char> VollbesetzteDSV([Ermittlung("ZeichenlaengeVollbesetzteDSV")] Span<char> puffer, ReadOnlySpan<char> trenner, (string name1, string name2, string nameStrasse, string namePLZ, string nameOrt, string nameLand, string nameTelefon, string nameFax, string nameEmail) prefixe)
	{
		// Writes prefix+value for each component with trenner between them, e.g. prefixes
		// "N1=","N2=",… and ";" give "N1=Anna;N2=…". Size puffer with
		// ZeichenlaengeVollbesetzteDSV.
		using var b = new LinkDotNet.StringBuilder.ValueStringBuilder(puffer);
		ITuple prefixwerte = prefixe;
		for (byte i = 0; i < 9; i++)
		{
			if (i > 0)
				b.Append(trenner);
			b.Append((prefixwerte[i] as string).AsSpan());
			b.Append(this[i].AsSpan());
		}
		return b.AsSpan();
	}

	public Index IndexOf(ReadOnlySpan<char> komponentenwert)
	{
		// Returns the position of the first component whose value equals komponentenwert exactly
		// (ordinal); if none does, it returns Index.DefaultUngueltig().
		for (byte i = 0; i < Komponentenanzahl; i++)
		{
			if (this[i].AsSpan().SequenceEqual(komponentenwert))
				return i;
		}
		return Index.DefaultUngueltig();
	}

	public Index KomponentMitIrgendeinemVon(params ReadOnlySpan<char> zeichen)
	{
		for (byte i = 0; i < Komponentenanzahl; i++)
		{
			// Returns the position of the first component that contains any of the given
			// characters, not the position of the character within it.
			Index index_ = CollectionExts.IndexOfAny(this[i].AsSpan(), zeichen);
			if (index_.IsValid())
				return i;
		}
		return Index.DefaultUngueltig();
	}

	public bool IsEmpty() => Zeichenlaenge() == 0;

	/// <summary>
	/// Compares all nine components character by character, so case and surrounding whitespace both
	/// count.
	/// </summary>
	public bool EqualsByValue(Kontaktdaten andere) =>
		Name1.SequenceEqual(andere.Name1) && Name2.SequenceEqual(andere.Name2) && Strasse.SequenceEqual(andere.Strasse) &&
		PLZ.SequenceEqual(andere.PLZ) &&
		Ort.SequenceEqual(andere.Ort) && Land.SequenceEqual(andere.Land) && Telefon.SequenceEqual(andere.Telefon) &&
		Fax.SequenceEqual(andere.Fax) && Email.SequenceEqual(andere.Email);

	[Ermittlung("Relevante Attribute gemäß MindestAnforderungenOK")]
	public XmlNode? Adresseknotensuche(XmlNodeList kontakte, [ConstantExpected] string knotenname, Nichts a, [ConstantExpected] string attributnamenName2, [ConstantExpected] string attributnamenStrasse, [ConstantExpected] string attributnameOrt, [ConstantExpected] string attributnamePlz, [ConstantExpected] string attributnameEmail)
	{
		// The domain is computed once and then compared with the domain of each node's e-mail
		// attribute.
		var domainName = EMail.Domainname(Email);
		foreach (XmlNode xkontaktknoten in kontakte)
		{
			var xadresse = xkontaktknoten.SelectSingleNode(knotenname)!;
			var istGleich = false;
			var zeigtGleiches = false;
			// Attributes are visited in document order and the node is returned as soon as a
			// comparison succeeds. Ort and PLZ count only if a matching Strasse attribute came
			// earlier; a matching Name2 or mail domain alone is enough.
			foreach (XmlAttribute xparameter in xadresse.Attributes!)
			{
				if (xparameter.Name.SequenceEqual(attributnamenName2))
					istGleich = xparameter.Value == Name2;
				else if (xparameter.Name.SequenceEqual(attributnamenStrasse))
					zeigtGleiches = xparameter.Value == Strasse;
				else if (zeigtGleiches && xparameter.Name.SequenceEqual(attributnameOrt))
					istGleich = xparameter.Value == Ort;
				else if (zeigtGleiches && xparameter.Name.SequenceEqual(attributnamePlz))
					istGleich = xparameter.Value == PLZ;
				else if (xparameter.Name.SequenceEqual(attributnameEmail))
				{
					istGleich = String_.SequenceEqual(EMail.Domainname(xparameter.Value), domainName, false);
				}
				if (istGleich)
					return xadresse;
			}
		}
		return null;
	}

	/// <summary>
	/// Success means the validator found no failing component, i.e. it returned an invalid index.
	/// </summary>
	public bool MindestAnforderungenOK(Optional<BinaryNumSys> zielnamensindexOrDefaultFuerIrgendeinen, bool fuerLeererPLZ = false, Bool pruefeLandTelefonFax = Bool.Yes) => MindestAnforderungenVerbrecher(zielnamensindexOrDefaultFuerIrgendeinen, fuerLeererPLZ, pruefeLandTelefonFax).Ungueltig();

	public bool MindestAnforderungenOK(out Index verbrecher, Optional<BinaryNumSys> zielnamensindexOrDefaultFuerIrgendeinen, bool fuerLeererPLZ = false, Bool pruefeLandTelefonFax = Bool.Yes) => (verbrecher = MindestAnforderungenVerbrecher(zielnamensindexOrDefaultFuerIrgendeinen, fuerLeererPLZ, pruefeLandTelefonFax)).Ungueltig();

	/// <returns>Ungültiger Index wenn ok, sonst der Index der ersten fehlerhaften Komponente</returns>
	public Index MindestAnforderungenVerbrecher(Optional<BinaryNumSys> zielnamensindexOrDefaultFuerIrgendeinen, bool fuerLeererPLZ = false, Bool pruefeLandTelefonFax = Bool.Yes)
	{
		ListBis2<string>
			prüllwerte = new(in Name1, in Name2);
		for (var j = BinaryNumSys.N0; (int)j < prüllwerte.Length; j++)
		{
			// With no value, both names are checked; with a value, only Name1 (N0) or only Name2
			// is checked.
			if (!zielnamensindexOrDefaultFuerIrgendeinen.HasValue || j == zielnamensindexOrDefaultFuerIrgendeinen.Value)
				if (NameIsUngueltig(prüllwerte[j]))
					return (int)j;
		}
		// The checks run in the order street 2, town 4, postcode 3, so a contact with both town
		// and postcode bad reports 4.
		if (string.IsNullOrWhiteSpace(Strasse) || Strasse.Length < 3) return 2;
		if (string.IsNullOrWhiteSpace(Ort)) return 4;
		if (!IsGueltigePostleitnummer(PLZ, fuerLeererPLZ)) return 3;
		if (pruefeLandTelefonFax == Bool.Yes)
		{
			if (string.IsNullOrWhiteSpace(Land) || Land.Length < 2) return 5;
			// Telefon must be present (empty fails), while an empty Fax passes; both checks are
			// skipped unless pruefeLandTelefonFax is Bool.Yes.
			if (!IsGueltigeTelefonnummer(Telefon, false)) return 6;
			if (!IsGueltigeTelefonnummer(Fax, true)) return 7;
		}
		if (!EMail.IsGueltig(Email)) return 8;
		return Index.DefaultUngueltig();
	}

	public static bool NameIsUngueltig(string? name) => string.IsNullOrWhiteSpace(name);

	/// <summary>
	/// Null or empty returns the caller's flag; otherwise the value needs at least 3 characters and
	/// one digit, so "CH-0000" passes and "AB" fails.
	/// </summary>
	public static bool IsGueltigePostleitnummer(string? postcode, bool defaultreturnBeiNullOrEmpty) => String_.IsNullOrEmpty(postcode) ? defaultreturnBeiNullOrEmpty : postcode!.Length >= 3 && postcode.Any(char.IsDigit);

	public static bool IsGueltigeTelefonnummer(string? telefonNr, bool defaultreturnBeiNullOrEmpty)
	{
		if (String_.IsNullOrEmpty(telefonNr)) return defaultreturnBeiNullOrEmpty;
		if (telefonNr.Length < 4) return false;
		// Checks that the number has at least 4 characters, does not start with '-', '/' or space,
		// uses only Telefonnummernzeichen, and has '+' only at the start. For example "+41 (0)44"
		// passes while "12+34" fails.
		if (telefonNr[0].EqualsAny('-', '/', ' '))
			return false;
		for (var i = 0; i < telefonNr.Length; i++)
		{
			var item = telefonNr[i];
			if (!Telefonnummernzeichen.Contains(item))
				return false;
			else if (item == '+' && i != 0)
				return false;
		}
		return true;
	}

	public static readonly FrozenSet<char>
		Telefonnummernzeichen = FrozenSet.ToFrozenSet<char>(['0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '-', '+', '/', '(', ')', ' ']);

	/// <summary>
	/// A single shared instance with public mutable fields, so changing a field changes it for
	/// every user; use Clone before editing.
	/// </summary>
	public static readonly Kontaktdaten GalsaLor = new("Erika Beispiel", "Muster AG", "Beispielgasse 1", "CH-0000".ToZeichenfolge(), "Musterstadt", "Switzerland", "+41000000001", "+41000000002", "info@muster.example");
}
