/*
 * Supplies build metadata for the library. It reads the library's file version from assembly
 * attributes and defines float constants for individual library versions. It builds stamp strings
 * that join an application's version and build time with that library version, and reads a GUID
 * from an assembly. Everything is static; LibraryVersion is computed once when the type is first
 * used.
 */
using System.Reflection;

namespace Melmeren;

[Anwendungskontext("Jonas 06.06.2025 12:30 : GetVersionInfo(Location unbedingt vermeiden, weil sie mit Einzeldateibereitstellung nicht kompatibel ist. https://github.com/dotnet/runtime/issues/13531 , https://learn.microsoft.com/en-us/dotnet/core/deploying/single-file/warnings/il3000")]
public static class Builddaten
{
	/// <summary>
	/// The version text comes from the executing assembly's AssemblyFileVersionAttribute metadata,
	/// with float.NaN as the second Versionszahl argument.
	/// </summary>
	public static Versionszahl LibraryVersion { get; } = new(System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttribute<System.Reflection.AssemblyFileVersionAttribute>().Version.AsSpan(), float.NaN);
	/// <summary>
	/// These are floats, so only the numeric value counts. LibraryVersion12dot20 holds 12.2, which
	/// sorts below 12.201. LibraryVersion12dot210 holds 12.21, which sorts above 12.207.
	/// </summary>
	internal const float LibraryVersion11 = 11,
		LibraryVersion11dot1 = 11.1f,
		LibraryVersion11dot2 = 11.2f,
		LibraryVersion12 = 12,
		LibraryVersion12dot1 = 12.1f,
		LibraryVersion12dot11 = 12.11f,
		LibraryVersion12dot12 = 12.12f,
		LibraryVersion12dot13 = 12.13f,
		LibraryVersion12dot14 = 12.14f,
		LibraryVersion12dot15 = 12.15f,
		LibraryVersion12dot16 = 12.16f,
		LibraryVersion12dot17 = 12.17f,
		LibraryVersion12dot18 = 12.18f,
		LibraryVersion12dot19 = 12.19f,
		LibraryVersion12dot20 = 12.2f,
		LibraryVersion12dot201 = 12.201f,
		LibraryVersion12dot202 = 12.202f,
		LibraryVersion12dot203 = 12.203f,
		LibraryVersion12dot204 = 12.204f,
		LibraryVersion12dot205 = 12.205f,
		LibraryVersion12dot206 = 12.206f,
		LibraryVersion12dot207 = 12.207f,
		LibraryVersion12dot210 = 12.21f;
	/// <summary>
	/// Appends ", ObnoRio V" and the library version to the stamp that Versionszahl builds from the
	/// application and build time.
	/// </summary>
	public static string Stempel(BamAnwendung anwendung, Versionszahl anwendungsversion, in DateTime erstellzeit) => $"{anwendungsversion.Stempel(anwendung, in erstellzeit)}, ObnoRio V {LibraryVersion}";
	/// <summary>
	/// Same as the overload above, but the application name is taken from anwendung.ToString(), so
	/// any type can be passed.
	/// </summary>
	public static string Stempel<T>(T anwendung, Versionszahl anwendungsversion, in DateTime erstellzeit) => $"{anwendungsversion.Stempel(anwendung.ToString(), in erstellzeit)}, ObnoRio V {LibraryVersion}";
	/// <summary>
	/// Searches the assembly's GuidAttribute instances, inherited ones included, and picks the
	/// first whose Value parses as a Guid. The pick goes through
	/// ErweiterungenBCL.ErsatzFallsGleich_Operator together with null and a fresh GuidAttribute.
	/// The resulting Value is then parsed by ErweiterungenBCL.Parse with defaultreturn as the
	/// fallback.
	/// </summary>
	public static Guid AnyGUID(this System.Reflection.Assembly ass, in Guid defaultreturn) => ErweiterungenBCL.Parse<Guid>(
					ErweiterungenBCL.ErsatzFallsGleich_Operator<System.Runtime.InteropServices.GuidAttribute>(
						ass.GetCustomAttributes(typeof(System.Runtime.InteropServices.GuidAttribute), true)
							.FirstOrDefault(obj => obj is System.Runtime.InteropServices.GuidAttribute guidAttribute && Guid.TryParse(guidAttribute.Value, out _)) as System.Runtime.InteropServices.GuidAttribute,
						null,
						new System.Runtime.InteropServices.GuidAttribute(""))
					.Value.AsSpan(), null, defaultreturn);
}
