using System.Drawing;
using CymeZo;
using Microsoft.Win32;

namespace Melmeren;

// The answers of the licence server that Datenankunft hands on, and the requests and mail texts
// built from the registered contact data.
internal partial class BamLizenzclient
{
	/// <summary> Answer to <see cref="BamwareNutzungsantragthema.Nutzungsgenehmigung"/>: only a granting
	/// answer releases the software; a refusal shows its explanation and asks for an activation code,
	/// or closes the dialog with the explanation when the server says the customer is blocked. </summary>
	private void wa(LicenseResponse antwort)
	{
		if (antwort.Assertionantwort.HasValueAndEquals_(Bool.Yes))
		{
			if (antwort.KundennummerupdateBeiFreigabe.HasValue)
				KundennummerSetzen(antwort.KundennummerupdateBeiFreigabe.Value.Wert);
			var update = antwort.Update;
			if (update != null)
			{
				update.NeueSoftwareversion = update.UpdateAngeboten(Programdata.Version);
				ReaktionNachServerAntwort = new ReaktionAufServerantwort { Update = update };
			}
			Softwarefrei = true;
			return;
		}

		var erlaeuterung = antwort.Antworterlaeuterung.ToString();
		StatusAnzeigen(erlaeuterung, Color.Red);
		ReaktionNachServerAntwort = antwort.Antworterlaeuterungsfazit.HasValueAndEquals_(Nutzungsverneinungsgrund.Gesperrt)
			? new ReaktionAufServerantwort { FormSchliesen = true, MitteilungAnBenutzer = erlaeuterung }
			: new ReaktionAufServerantwort { Anzuzeigender = tabpageAktivierungscodefeld };
	}

	/// <summary> Answer to <see cref="BamwareNutzungsantragthema.Registrierung"/>: a granting answer
	/// brings the customer number, which is stored; a refusal is shown in red. </summary>
	private void wb(LicenseResponse antwort)
	{
		var angenommen = antwort.Assertionantwort.HasValueAndEquals_(Bool.Yes) && antwort.Kundennummerantwort.HasValue;
		if (angenommen)
			KundennummerSetzen(antwort.Kundennummerantwort.Value);
		StatusAnzeigen(antwort.Antworterlaeuterung.ToString(), angenommen ? null : Color.Red);
	}

	/// <summary> Answers arrive on a socket thread while the dialog's thread waits for them
	/// (WaitForServerData), so the status line is set on the dialog's thread once it runs again. </summary>
	private void StatusAnzeigen(string text, Color? farbe) => BeginInvoke(() =>
	{
		if (farbe is { } f) statuszeile.BackColor = f;
		tsStatusanzeige.Text = text;
	});

	private static void KundennummerSetzen(int kundennummer)
	{
		using var schluessel = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\BAMBEE\CON", true);
		schluessel?.SetValue("Knr", kundennummer.ToString());
	}

	/// <summary> Sends the checked contact data to the server, components separated as in every request. </summary>
	private void RegistrierungsdatenSenden(Kontaktdaten kontaktinfo)
	{
		var nachricht = string.Join(Adressekomponententrenner, kontaktinfo.Name1, kontaktinfo.Name2, kontaktinfo.Strasse, kontaktinfo.PLZ,
			kontaktinfo.Ort, kontaktinfo.Land, kontaktinfo.Telefon, kontaktinfo.Fax, kontaktinfo.Email);
		AnfrageGesendet = NachrichtSenden(BamwareNutzungsantragthema.Registrierung, nachricht).Gesendet;
	}

	/// <summary> Text of a mail to the support: program, version, customer number, MAC address and the
	/// registered contact data, one per line, then <paramref name="zusatztext"/>. </summary>
	private string Mailnachrichtentext(string zusatztext)
	{
		var kontakt = KontaktdatenLesen();
		var knr = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\BAMBEE\CON")?.GetValue("Knr");
		Span<char> puffer = stackalloc char[kontakt.ZeichenlaengeVollbesetzteDSV(Environment.NewLine, Kontaktdateneinleitungen)];
		return $"{Enum_.ToStr(Programdata.Name)} {Programdata.Version.Zahl}{Environment.NewLine}Knr: {knr}{Environment.NewLine}" +
		       $"MAC: {DieserPC.MACadresse(true)}{Environment.NewLine}{Environment.NewLine}" +
		       $"{kontakt.VollbesetzteDSV(puffer, Environment.NewLine, Kontaktdateneinleitungen)}{zusatztext}";
	}
}
