using System.Globalization;
using System.Net;
using System.Text;
using CymeZo;
using Microsoft.CodeAnalysis;

namespace Melmeren;

internal ref partial struct LicenseResponse
{
	/// <summary> Separator between the components of an answer, as in the request. </summary>
	internal const char Komponententrenner = BamLizenzclient.Adressekomponententrenner;

	/// <summary> Fewest components an answer has: Quellkenner, Thema, Rohantwort, Antworterlaeuterung. </summary>
	internal const int MindestKomponentenlaenge = 4;

	private const int MaxKomponentenlaenge = 11;

	/// <summary>
	/// Reads an answer of the licence server: UTF-8 text, components separated by ';':
	/// <code>
	/// 0 Quellkenner            program name the answer is for (as the request named it)
	/// 1 Thema                  number of the BamwareNutzungsantragthema
	/// 2 Rohantwort             1 = granted, 0 = refused
	/// 3 Antworterlaeuterung    text for the user (without ';')
	/// the rest may be left off or empty:
	/// 4 Nutzungsverneinungsgrund (number)   5 Kundennummer
	/// 6 newest version   7 download link    8 mail account   9 SMTP user   10 SMTP password
	/// </code>
	/// A packet with fewer components or an unknown topic is not evaluable; one for another
	/// program has the wrong source. Failures are handed out in <paramref name="anordnungsfehler"/>.
	/// </summary>
	internal LicenseResponse(byte[] puffer, int byteanzahl, BamAnwendung anwendung, out Exception anordnungsfehler)
	{
		anordnungsfehler = null;
		try
		{
			Eingangspaketinhalt = Encoding.UTF8.GetString(puffer, 0, byteanzahl);
			ReadOnlySpan<char> inhalt = Eingangspaketinhalt.AsSpan().Trim();
			Span<System.Range> teile = stackalloc System.Range[MaxKomponentenlaenge];
			Komponentenlaenge = inhalt.Split(teile, Komponententrenner);
			if (Komponentenlaenge < MindestKomponentenlaenge
			    || !int.TryParse(inhalt[teile[1]], NumberStyles.Integer, CultureInfo.InvariantCulture, out var thema)
			    || !Enum.IsDefined((BamwareNutzungsantragthema)thema))
			{
				EingangspaketNichtauswertbar = true;
				return;
			}

			Quellkenner = inhalt[teile[0]];
			QuellkennerStimmtNicht = !Quellkenner.SequenceEqual(anwendung.ToStr().AsSpan());
			Thema = (BamwareNutzungsantragthema)thema;
			Rohantwort = inhalt[teile[2]];
			Antworterlaeuterung = inhalt[teile[3]];
			if (byte.TryParse(Rohantwort, out var zusage) && zusage <= (byte)Bool.Yes)
				Assertionantwort = (Bool)zusage;

			static ReadOnlySpan<char> Komponente(ReadOnlySpan<char> quelle, ReadOnlySpan<System.Range> bereiche, int i, int anzahl) =>
				i < anzahl ? quelle[bereiche[i]].Trim() : default;

			if (int.TryParse(Komponente(inhalt, teile, 4, Komponentenlaenge), out var grund))
				Antworterlaeuterungsfazit = (Nutzungsverneinungsgrund)grund;
			if (int.TryParse(Komponente(inhalt, teile, 5, Komponentenlaenge), out var kundennummer))
			{
				Kundennummerantwort = kundennummer;
				if (Assertionantwort.HasValueAndEquals_(Bool.Yes))
					KundennummerupdateBeiFreigabe = new LaufendeNr<int>(kundennummer);
			}

			var version = Komponente(inhalt, teile, 6, Komponentenlaenge);
			if (!version.IsEmpty)
				Update = new Softwareupdatemgr(anwendung.ToStr(), new Versionszahl(version, Versionszahl.DefaultUngueltigerNr),
					Komponente(inhalt, teile, 7, Komponentenlaenge).ToString());
			var mailkonto = Komponente(inhalt, teile, 8, Komponentenlaenge);
			if (!mailkonto.IsEmpty)
				SmtpAuth = (mailkonto.ToString(), new NetworkCredential(Komponente(inhalt, teile, 9, Komponentenlaenge).ToString(),
					Komponente(inhalt, teile, 10, Komponentenlaenge).ToString()));
		}
		catch (Exception e)
		{
			EingangspaketNichtauswertbar = true;
			anordnungsfehler = e;
		}
	}
}
