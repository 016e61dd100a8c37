using System.Diagnostics;
using System.Reflection;

namespace Melmeren;

public partial record BamBuildinfo<TAnwendung>
{
	/// <summary>
	/// Build data of a program from its own assembly: the version from its file version attribute
	/// (major.minor), file version and time from the running program file and the GUID from its
	/// GuidAttribute (empty without one). The assembly's Location is not used, see <see cref="Builddaten"/>.
	/// </summary>
	public BamBuildinfo(TAnwendung anwendung, Assembly assembly)
		: this(anwendung,
			FileVersionInfo.GetVersionInfo(Environment.ProcessPath!),
			new Versionszahl((assembly.GetCustomAttribute<AssemblyFileVersionAttribute>()?.Version).AsSpan(), Versionszahl.DefaultUngueltigerNr),
			File.GetLastWriteTime(Environment.ProcessPath!),
			assembly.AnyGUID(Guid.Empty))
	{
	}
}
