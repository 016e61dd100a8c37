using System.Security.Principal;

namespace Melmeren;

/// <summary> Facts about the Windows session the program runs in. </summary>
public static class Windowsmgr
{
	/// <summary> Does the process run with administrator rights (elevated)? </summary>
	public static bool AlsAdministratorAusgefuehrt()
	{
		using var identitaet = WindowsIdentity.GetCurrent();
		return new WindowsPrincipal(identitaet).IsInRole(WindowsBuiltInRole.Administrator);
	}

	/// <summary> Name of the logged-on Windows user. </summary>
	public static string Benutzername => Environment.UserName;
}
