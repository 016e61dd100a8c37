/*
 * Holds program metadata and a float-based version number with parsing, comparison and stamp text,
 * plus a build-info record and a day-name attribute. Versionszahl keeps major and minor in one
 * float: the integer part is the major number and the fraction is the minor number. Its
 * constructors parse through TryParse and fall back to a default (NaN unless given) when input is
 * missing or unparsable. BamBuildinfo passes its application, version and time on to
 * Builddaten.Stempel.
 */
using System.Diagnostics;
using System.Collections.Immutable;

#pragma warning disable IDE1006 // Benennungsstile
namespace Melmeren;

public sealed record Programdaten(BamAnwendung Name, Versionszahl Version, in Guid GUID, string Debugpfad = "")
{
	/// <summary>
	/// Computed once from the GUID constructor parameter at initialisation, so a `with` copy that
	/// changes GUID keeps the old string unless GUIDstr is also set.
	/// </summary>
	public string GUIDstr { get; init; } = GUID.ToString();

	public static ReadOnlyArray<ushort> Ports = new ReadOnlyArray<ushort>(new ushort[] { 80, 443 });
}


public readonly struct Versionszahl
{
	public readonly float Zahl;

	public const float DefaultUngueltigerNr = float.NaN;


	public Versionszahl(float versionZahl) => this.Zahl = versionZahl;
	/// <summary>
	/// A null FileVersionInfo yields the default instead of throwing; otherwise the trimmed
	/// FileVersion text is parsed with '.' as separator.
	/// </summary>
	public Versionszahl(FileVersionInfo version, float defaultreturn = DefaultUngueltigerNr)
	{
		if (version is null) {
			Zahl = defaultreturn;
			return;
		}

		ReadOnlySpan<char> version_trimmed = version.FileVersion.AsSpan().Trim();
		this.Zahl = TryParse(version_trimmed, out var zahl) ? zahl : defaultreturn;
	}
	public Versionszahl(ReadOnlySpan<char> versionInfo, float defaultreturn)
	{
		if (versionInfo.IsNullOrEmpty()) {
			Zahl = defaultreturn;
			return;
		}

		this.Zahl = TryParse(versionInfo, out var zahl, '.') ? zahl : defaultreturn;
	}
	

	public static bool TryParse(ReadOnlySpan<char> haupt_neben_revision_build, out float zahl, char _versionsnummerkomponententrenner = '.')
	{
		// One Range is reserved per input character, the most segments a split can yield, so stack
		// use grows with input length.
		Span<System.Range> versionsnummer_komponenten = stackalloc System.Range[haupt_neben_revision_build.Length];
		// Empty segments are dropped, so doubled separators do not create extra components.
		var nummern = versionsnummer_komponenten[..haupt_neben_revision_build.Split(versionsnummer_komponenten, _versionsnummerkomponententrenner, StringSplitOptions.RemoveEmptyEntries)];
		// Only the first two components are used, and a missing one becomes a default range; the
		// float is parsed from the text between them.
		return Zahlen_.TryParse(haupt_neben_revision_build.SliceAmongst(Indexoffset.Vereinigungsmenge(((ReadOnlySpan<System.Range>)nummern).ElementAtOr(0, default).ToIndexoffset(), ((ReadOnlySpan<System.Range>)nummern).ElementAtOr(1, default).ToIndexoffset())), out zahl);
	}


	/// <summary>
	/// Truncates toward zero, so 2.5 gives 2.
	/// </summary>
	public int HauptZiffer => (int)Zahl;
	public string HauptBez => HauptZiffer.ToString();

	public int Neben() => Zahlen_.FraktionsteilAs<float, int>(this.Zahl);


	// Wenn eine Versionszahl 0, NaN, -1, kleiner als 0 oder ähnliches lieferte, so sollte der Default Ungültig-Wert geliefert werden.
	// Dann steht fest, dass der Wert nicht ermittelt werden konnte.
	// Siehe Kurzform auch unter: 'IsUngueltig()'
	public static Versionszahl DefaultUngueltig() => new(DefaultUngueltigerNr);


	/// <summary>
	/// The NaN check is needed because NaN &lt; 1 is false; any value below 1, such as 0.9, also
	/// counts as invalid.
	/// </summary>
	public bool IsUngueltig() => this.Zahl < 1 || float.IsNaN(this.Zahl);



	/// <summary>
	/// Plain float comparison, so two DefaultUngueltig values (NaN) are never equal and != returns
	/// true for them.
	/// </summary>
	public static bool operator ==(Versionszahl v1, Versionszahl v2) => v1.Zahl == v2.Zahl;
	public static bool operator ==(Versionszahl v1, float v2) => v1.Zahl == v2;
	public static bool operator ==(float v2, Versionszahl v1) => v1.Zahl == v2;

	public static bool operator !=(Versionszahl v1, Versionszahl v2) => !(v1.Zahl == v2.Zahl);
	public static bool operator !=(Versionszahl v1, float v2) => !(v1.Zahl == v2);
	public static bool operator !=(float v1, Versionszahl v2) => !(v2.Zahl == v1);

	public bool Equals(Versionszahl v2) => this == v2;
	public bool Equals(float v2) => this == v2;
	/// <summary>
	/// Rounds both sides first, so 1.24 and 1.2 are equal at one decimal.
	/// </summary>
	public bool Equals(Versionszahl v2, byte dezimal) => Math.Round(Zahl, dezimal) == Math.Round(v2.Zahl, dezimal);

	public override bool Equals(object? obj) {
		if (obj is Versionszahl v && v == this)
			return true;

		// Lets a boxed number compare directly with the version value.
		if (ErweiterungenBCL.IsNumeric<float>(obj, out var zahl))
			return zahl == this;

		return false;
	}

	public override int GetHashCode() => Zahl.GetHashCode();

	public static bool operator <(Versionszahl v1, Versionszahl v2) => v1.Zahl < v2.Zahl;
	public static bool operator <(Versionszahl v1, float v2) => v1.Zahl < v2;
	public static bool operator >(Versionszahl v1, Versionszahl v2) => v1.Zahl > v2.Zahl;
	public static bool operator >(Versionszahl v1, float v2) => v1.Zahl > v2;
	public static explicit operator short(Versionszahl v) => (short)v.Zahl;


	public override string ToString() => Zahlen_.ToStringEN<float>(this.Zahl);
	public Span<char> ToSpan(Span<char> puffer) => Zahlen_.ToSpanEN<float>(this.Zahl, puffer);


	public string Stempel(BamAnwendung anwendung, in DateTime erstellzeit) => Stempel(anwendung.ToStr(), erstellzeit);
	/// <summary>
	/// Produces "name V version (time)", with the time in DateTime's default string form.
	/// </summary>
	public string Stempel(string anwendungsname, in DateTime erstellzeit) => $"{anwendungsname} V {this} ({erstellzeit})";
}

public partial record BamBuildinfo<TAnwendung>(TAnwendung Anwendung, FileVersionInfo Dateiversion, Versionszahl Hauptnebenversion, in DateTime Zeit, in Guid GUID)
{
	public string NummerStr => Hauptnebenversion.ToString();

	public string Stempel() => Builddaten.Stempel(this.Anwendung, this.Hauptnebenversion, this.Zeit);
}


[AttributeUsage(AttributeTargets.All)]
internal class DaysAttribute : Attribute
{
	public string Name { get; private set; }
	public DaysAttribute(string name) => Name = name;


#pragma warning disable CA1069 // Enums sollten eindeutige Werte aufweisen
	internal enum Days
	{
		/// <summary>
		/// Numbering starts at Saturday = 0, and each member carries its full English day name
		/// through the attribute.
		/// </summary>
		[Days("Saturday")] Sat = 0,
		[Days("Sunday")] Sun = 1,
		[Days("Monday")] Mon = 2,
		[Days("Tuesday")] Tue = 3,
		[Days("Wednesday")] Wed = 4,
		[Days("Thursday")] Thu = 5,
		[Days("Friday")] Fri = 6
	}
#pragma warning restore CA1069 // Enums sollten eindeutige Werte aufweisen
}
