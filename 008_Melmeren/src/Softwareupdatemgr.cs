/*
 * Describes one software update offer: name, version, download link and local folder. It decides
 * whether the offer is newer than an installed version.
 */
namespace Melmeren;

public class Softwareupdatemgr
{
	public string Softwarename;
	public bool NeueSoftwareversion;
	public Versionszahl Version;
	public string Downloadlink,
		HeruntergeladenerUpdateordnerpfad;
	/// <summary>
	/// The float version is wrapped in a Versionszahl; if omitted,
	/// Versionszahl.DefaultUngueltigerNr is used.
	/// </summary>
	public Softwareupdatemgr(string name, bool neueSoftwareVersion, float version = Versionszahl.DefaultUngueltigerNr,
		string downloadlink = null, string heruntergeladenerUpdateordnerpfad = null)
	{
		Softwarename = name;
		NeueSoftwareversion = neueSoftwareVersion;
		Version = new Versionszahl(version);
		Downloadlink = downloadlink;
		HeruntergeladenerUpdateordnerpfad = heruntergeladenerUpdateordnerpfad;
	}

	/// <summary>
	/// Leaves NeueSoftwareversion false and HeruntergeladenerUpdateordnerpfad null.
	/// </summary>
	public Softwareupdatemgr(string name, Versionszahl version, string downloadlink)
	{
		Softwarename = name;
		Version = version;
		Downloadlink = downloadlink;
	}

	/// <summary>
	/// Both conditions must hold. An equal version, or a newer version with an empty link, is not
	/// offered.
	/// </summary>
	public bool UpdateAngeboten(Versionszahl bisherige) => Version > bisherige && !String_.IsNullOrEmpty(Downloadlink);
}
