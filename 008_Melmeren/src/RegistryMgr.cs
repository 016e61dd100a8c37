using System.Globalization;
using System.Net;
using System.Numerics;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;
using Microsoft.Win32;

namespace Melmeren;

/// <summary>
/// Registry access of the programs: where each program keeps its data, reading and writing values with
/// defaults, and the access rights (everyone may change) the licence keys get.
/// </summary>
public static class RegistryMgr
{
	private const string Stammpfad = @"SOFTWARE\BAMBEE";
	private const string Kontaktpfad = Stammpfad + @"\CON";
	private const string EintragsnameProgrammstarts = "Starts";

	/// <summary> The program's key below HKLM (removed with the whole <c>BAMBEE\BAMBEE</c> tree). </summary>
	public static string PfadLocalMachine(int programmnummer) => $@"{Stammpfad}\BAMBEE\{programmnummer}";
	/// <summary> The program's key below HKCU (e.g. the log level "Debug"). </summary>
	public static string PfadCurrentUser(BamAnwendung programm) => $@"{Stammpfad}\{programm}";
	/// <summary> Start and end of the emergency quota. </summary>
	public static string PfadNotfall(int programmnummer) => PfadLocalMachine(programmnummer) + @"\Notfall";
	/// <summary> The mirror of the emergency quota, below the key the licence client prepares at its first start. </summary>
	public static string PfadNotfallSpiegel(int programmnummer) => $@"SOFTWARE\Samba\{programmnummer}";

	/// <summary> Full control for everyone, passed on to subkeys. </summary>
	public static RegistryRights RegistryRechte(out InheritanceFlags vererbung)
	{
		vererbung = InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit;
		return RegistryRights.FullControl;
	}
	/// <summary> As <see cref="RegistryRechte(out InheritanceFlags)"/>, with a security that grants these rights, for creating keys. </summary>
	public static RegistryRights RegistryRechte(out InheritanceFlags vererbung, out RegistrySecurity sicherheit)
	{
		var rechte = RegistryRechte(out vererbung);
		sicherheit = new RegistrySecurity();
		sicherheit.AddAccessRule(Jedermannsregel(rechte, vererbung));
		return rechte;
	}
	private static RegistryAccessRule Jedermannsregel(RegistryRights rechte, InheritanceFlags vererbung) =>
		new(new SecurityIdentifier(WellKnownSidType.WorldSid, null), rechte, vererbung, PropagationFlags.None, AccessControlType.Allow);

	/// <summary> Grants everyone <paramref name="rechte"/> on <paramref name="schluessel"/>. </summary>
	public static void SetSecurity(RegistryKey schluessel, RegistryRights rechte, InheritanceFlags vererbung)
	{
		var sicherheit = schluessel.GetAccessControl(AccessControlSections.Access);
		sicherheit.AddAccessRule(Jedermannsregel(rechte, vererbung));
		schluessel.SetAccessControl(sicherheit);
	}

	/// <summary>
	/// Opens <paramref name="pfad"/> below <paramref name="basis"/>, creating it when missing and
	/// <paramref name="anlegenFallsNichtVorhanden"/> is set. If writing is refused, the key is opened for reading
	/// and <paramref name="adminrechteErforderlich"/> is true.
	/// </summary>
	public static RegistryKey? OpenSubKey(RegistryKey basis, string pfad, bool writable, Bool anlegenFallsNichtVorhanden, out bool adminrechteErforderlich)
	{
		adminrechteErforderlich = false;
		try
		{
			var schluessel = basis.OpenSubKey(pfad, writable);
			if (schluessel is null && anlegenFallsNichtVorhanden == Bool.Yes)
				schluessel = basis.CreateSubKey(pfad, writable);
			return schluessel;
		}
		catch (Exception e) when (e is SecurityException or UnauthorizedAccessException)
		{
			adminrechteErforderlich = true;
			return basis.OpenSubKey(pfad, false);
		}
	}

	/// <summary>
	/// The value <paramref name="eintragsname"/> as <typeparamref name="T"/>, or <paramref name="defaultwert"/> when the key or
	/// value is missing or doesn't convert; a missing value is written with the default when
	/// <paramref name="anlegenFallsNichtVorhanden"/> is set.
	/// </summary>
	public static T Eintragswert<T>(RegistryKey? schluessel, string eintragsname, bool anlegenFallsNichtVorhanden, T defaultwert = default!)
	{
		var wert = schluessel?.GetValue(eintragsname);
		if (wert is null)
		{
			if (anlegenFallsNichtVorhanden && schluessel is not null && defaultwert is not null)
				schluessel.SetValue(eintragsname, defaultwert);
			return defaultwert;
		}
		if (wert is T t)
			return t;
		try
		{
			return (T)Convert.ChangeType(wert, typeof(T), CultureInfo.InvariantCulture);
		}
		catch (Exception e) when (e is InvalidCastException or FormatException or OverflowException)
		{
			return defaultwert;
		}
	}

	/// <summary> As <see cref="Eintragswert{T}"/> for a number kept as text (e.g. "RemotePort"). </summary>
	public static T EintragswertParsen<T>(RegistryKey? schluessel, string eintragsname, bool anlegenFallsNichtVorhanden, T defaultwert = default!)
		where T : INumber<T>
	{
		var wert = schluessel?.GetValue(eintragsname);
		if (wert is null)
		{
			if (anlegenFallsNichtVorhanden && schluessel is not null)
				schluessel.SetValue(eintragsname, defaultwert.ToString(null, CultureInfo.InvariantCulture));
			return defaultwert;
		}
		return T.TryParse(Convert.ToString(wert, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, out var zahl) ? zahl : defaultwert;
	}

	/// <summary>
	/// Writes the entry; a null value deletes an existing entry when <paramref name="loescheEintragBeimNullwert"/> is set,
	/// otherwise it leaves the entry as it is.
	/// </summary>
	public static void SetzeEintrag<T>(RegistryKey schluessel, KeyValuePair<string, T?> eintrag, bool loescheEintragBeimNullwert = false)
	{
		if (eintrag.Value is not null)
			schluessel.SetValue(eintrag.Key, eintrag.Value);
		else if (loescheEintragBeimNullwert)
			schluessel.DeleteValue(eintrag.Key, false);
	}

	/// <summary> Writes <paramref name="werte"/>[i] under <paramref name="eintragsnamen"/>[i]. </summary>
	public static void SetzeEintraege<T>(RegistryKey schluessel, ReadOnlySpan<string> eintragsnamen, params ReadOnlySpan<T> werte) where T : notnull
	{
		for (int i = 0; i < werte.Length; i++)
			schluessel.SetValue(eintragsnamen[i], werte[i]);
	}

	/// <summary> The number of program starts kept below HKLM\<paramref name="pfad"/>; false when none is kept. </summary>
	public static (bool Gefunden, int Anzahl) GetAnzahlProgramStarts(string pfad)
	{
		using var schluessel = Registry.LocalMachine.OpenSubKey(pfad);
		var wert = schluessel?.GetValue(EintragsnameProgrammstarts);
		return wert is not null && int.TryParse(wert.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var anzahl)
			? (true, anzahl) : (false, 0);
	}
	public static void SetzeAnzahlProgramStarts(int anzahl, string pfad)
	{
		using var schluessel = Registry.LocalMachine.CreateSubKey(pfad, true);
		schluessel.SetValue(EintragsnameProgrammstarts, anzahl.ToString(CultureInfo.InvariantCulture), RegistryValueKind.String);
	}

	/// <summary> Keeps the registered contact data where <c>BamLizenzclient.KontaktdatenLesen</c> reads them. </summary>
	public static void SetzeRegistrierungsdaten(string name, string firma, string strasse, string plz, string ort, string land,
		string telefon, string fax, string email)
	{
		using var schluessel = Registry.LocalMachine.CreateSubKey(Kontaktpfad, true);
		schluessel.SetValue("Name", name);
		schluessel.SetValue("Firma", firma);
		schluessel.SetValue("Strasse", strasse);
		schluessel.SetValue("PLZ", plz);
		schluessel.SetValue("Ort", ort);
		schluessel.SetValue("Land", land);
		schluessel.SetValue("Telefon", telefon);
		schluessel.SetValue("Fax", fax);
		schluessel.SetValue("Email", email);
	}

	/// <summary> Keeps the mail account and login the licence server sent, and the mail server (empty: the default one). </summary>
	public static void SetzeSTMPdaten((string Mailkonto, NetworkCredential Kennung) smtpAuth, string server)
	{
		using var schluessel = Registry.LocalMachine.CreateSubKey(Kontaktpfad, true);
		schluessel.SetValue("SmtpKonto", smtpAuth.Mailkonto ?? "");
		schluessel.SetValue("SmtpBenutzer", smtpAuth.Kennung.UserName);
		schluessel.SetValue("SmtpServer", server);
	}
}
