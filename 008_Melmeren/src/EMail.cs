/*
 * Static helpers for e-mail addresses: they take the domain part of an address, check an address
 * against two regular expressions, and send one message over SMTP. A send failure comes back as a
 * returned exception rather than being thrown.
 */
using System.Net;
using System.Net.Mail;
using System.Text.RegularExpressions;

namespace Melmeren;

public partial struct EMail
{
	public const bool NamensvergleichCaseSensitiv = false;
	public const StringComparison Namensvergleichstyp = StringComparison.OrdinalIgnoreCase;
	public const string MelmerenServerDNS = "mail.muster.example";

	public static MailAddress MelmerenSupport { get; } = new("support@muster.example");

	[Obsolete("Konstruktor von static struct ist ungültig", true)]
	public EMail() { }


	public static ReadOnlySpan<char> Domainname(ReadOnlySpan<char> emailadresse)
	{
		var index = emailadresse.IndexOf('@');
		return index >= 0 && index != emailadresse.LastIndex() ? emailadresse[(index + 1)..] : [];
	}


	/// <summary>
	/// Both patterns must match: Zeichen_ fixes the shape (lowercase letters and digits only,
	/// single '-', '.', '_' separators, a 2–4 letter top-level part), and Zeichen bounds the
	/// lengths (1–64 characters before '@', 4–64 after, 6–100 in total).
	/// </summary>
	public static bool IsGueltig(string email) => Zeichen_().IsMatch(email) && Zeichen().IsMatch(email);

	[GeneratedRegex(@"^(?=.{1,64}@.{4,64}$)(?=.{6,100}$).*")]
	private static partial Regex Zeichen();

	[GeneratedRegex(@"\A[a-z0-9]+([-._][a-z0-9]+)*@([a-z0-9]+(-[a-z0-9]+)*\.)+[a-z]{2,4}\z")]
	private static partial Regex Zeichen_();

	public static Exception? Senden((MailAddress empfaenger, MailAddress? cC, MailAddress? bCc) empfaenger, string betreff, Zeichenfolge nachricht, Attachment? anhaenger, (MailAddress senderAddress, (string, ICredentialsByHost) dAO) sender)
	{
		try
		{
			using var emailNachricht = new MailMessage(sender.senderAddress, empfaenger.empfaenger) { Subject = betreff, Sender = sender.senderAddress };
			if (empfaenger.cC is not null)
				emailNachricht.CC.Add(empfaenger.cC);
			if (empfaenger.bCc is not null)
				emailNachricht.Bcc.Add(empfaenger.bCc);
			emailNachricht.ReplyToList.Add(emailNachricht.Sender.Address);
			emailNachricht.Body = nachricht.Zeichen;
			if (anhaenger is not null)
				emailNachricht.Attachments.Add(anhaenger);
			using var smtp = new SmtpClient(sender.dAO.Item1) { Credentials = sender.dAO.Item2 };
			smtp.Send(emailNachricht);
		}
		catch (Exception ex)
		{
			// Any failure while building or sending the message is returned here; a null result
			// means Send completed.
			return ex;
		}
		return null;
	}
}
