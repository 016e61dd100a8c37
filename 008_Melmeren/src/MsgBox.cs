/*
 * Wraps WinForms MessageBox and TaskDialog into helpers for error, warning, information and
 * question dialogs, and falls back to BamSprache texts when no caption or question is given. Timed
 * variants pass seconds times 1000 as milliseconds to AutoClosingMessageBox. Extension methods on
 * Aufgabenbericht and Exception decide from the report or exception whether to show anything, and
 * return a Vorgangssteuerung or bool so the caller can stop or go on. The TaskDialog Ask stores
 * each button's DialogResult in its Tag and reads the clicked one back. It can also add a
 * verification checkbox that toggles buttons, and an info text whose link opens an RTF viewer or a
 * web link, using the link format written by FormatiereUriAlsTaskDialogLink and parsed by
 * ExtrahiereUriAusTaskDialogLinkformat.
 */
using System.Windows.Forms;
using System.Drawing;
using Microsoft.CodeAnalysis;

namespace Melmeren;

public static class MsgBox
{
	/// <summary>
	/// A null format shows nothing; otherwise placeholders are filled from argsRest, and a
	/// placeholder index beyond the arguments makes string.Format throw a FormatException.
	/// </summary>
	public static void Show(string format, params object[] argsRest) {
		if (format == null) return;
		MessageBox.Show(string.Format(format, argsRest));
	}

	public static void Stop(string message, string caption) {
		MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
	}
	/// <summary>
	/// Builds "Exception @ (funcname)", a line break and "Reason: " plus the exception message,
	/// then appends additional after a blank line when it is given.
	/// </summary>
	public static void Stop(string funcname, Exception ex, string caption, string additional = null) {
		string msg = string.Format("Exception @ ({0}) \nReason: {1}", funcname, ex.Message);
		if (additional != null) msg += "\n\n" + additional;
		MessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
	}

	public static void Ausrufen(string message, string caption) {
		MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
	}

	public static void Inform(string message, string caption) {
		MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
	}
	/// <summary>
	/// The timeout is a byte, so it spans 0 to 255 seconds; for example 5 becomes 5000 ms, and 255
	/// becomes 255000, which fits an int.
	/// </summary>
	public static void Inform(string message, string caption, byte timeoutSeconds, IWin32Window owner = null /*Owner only to have the focus in app*/) {
		AutoClosingMessageBox.Show(owner, message, caption, timeoutSeconds * 1000, MessageBoxButtons.OK, DialogResult.None, true, MessageBoxIcon.Information);
	}
	/// <summary>
	/// Extension on the message string; a null caption becomes BamSprache.Fehler_.
	/// </summary>
	public static void InformError(this string message, string caption = null) {
		MessageBox.Show(message, caption ?? BamSprache.Fehler_, MessageBoxButtons.OK, MessageBoxIcon.Error);
	}
	/// <summary>
	/// The caption becomes Fehler_, a space and the method name.
	/// </summary>
	public static void InformError(Exception e, string nameofMethod) {
		InformError(e.Message, BamSprache.Fehler_ + " " + nameofMethod);
	}
	/// <summary>
	/// Passes caption.Zeichen on, and the string overload replaces it with Fehler_ when it is null.
	/// </summary>
	public static void InformError(Exception e, Zeichenfolge caption = default) {
		InformError(e.Message, caption.Zeichen);
	}

	public static DialogResult Bestaetigen(string aussage, string thema, MessageBoxButtons buttons = MessageBoxButtons.YesNo, MessageBoxIcon icon = MessageBoxIcon.Information, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1) {
		return MessageBox.Show(aussage, thema, buttons, icon, defaultButton);
	}

	public static void Warn(this string message, string caption = null) {
		MessageBox.Show(message, caption ?? BamSprache.Warnung(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
	}
	public static DialogResult Ask(this string frage, string caption, MessageBoxButtons buttons = MessageBoxButtons.YesNo, MessageBoxIcon icon = MessageBoxIcon.Question, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1) {
		return MessageBox.Show(frage, caption, buttons, icon, defaultButton);
	}

	/// <summary>
	/// Differs from the next overload only in the fifth argument: this one hands
	/// AutoClosingMessageBox a DialogResult, the next a MessageBoxDefaultButton.
	/// </summary>
	public static DialogResult Ask(string frage, string caption, byte timeoutSeconds, MessageBoxButtons buttons = MessageBoxButtons.YesNo, DialogResult defaultreturn = DialogResult.None, MessageBoxIcon icon = MessageBoxIcon.Question, IWin32Window owner = null /*Owner only to have the focus in app*/) {
		return AutoClosingMessageBox.Show(owner, frage, caption, timeoutSeconds * 1000, buttons, defaultreturn, true, icon);
	}

	public static DialogResult Ask(string frage, string caption, byte timeoutSeconds, MessageBoxButtons buttons = MessageBoxButtons.YesNo, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1, MessageBoxIcon icon = MessageBoxIcon.Question, IWin32Window owner = null /*Owner only to have the focus in app*/) {
		return AutoClosingMessageBox.Show(owner, frage, caption, timeoutSeconds * 1000, buttons, defaultButton, true, icon);
	}

	/// <summary>
	/// A report whose Fall.Item1 is 0 counts as problem-free and shows an information box only when
	/// meldungBeiProblemlosigkeit is given. Any other report shows an error and returns Abbrechen
	/// if IsFehler holds, otherwise it shows a warning. Every path except the error one returns
	/// Fortfahren.
	/// </summary>
	public static Vorgangssteuerung GgfMelden(this Aufgabenbericht bericht, string meldungBeiProblemlosigkeit = null) {
		if (bericht.Fall.Item1 == 0) {
			if (meldungBeiProblemlosigkeit != null)
				MsgBox.Inform(meldungBeiProblemlosigkeit, bericht.Titel);
		}
		else {
			if (bericht.IsFehler()) {
				MsgBox.InformError(bericht.Text, bericht.Titel);
				return Vorgangssteuerung.Abbrechen;
			}
			MsgBox.Warn(bericht.Text, bericht.Titel);
		}
		return Vorgangssteuerung.Fortfahren;
	}
	public static void FehlerfallMelden(this Aufgabenbericht bericht) {
		if(bericht.IsFehler())
			MsgBox.InformError(bericht.Text, bericht.Titel);
	}
	/// <summary>
	/// A null exception shows nothing; a missing title falls back to the exception's Source.
	/// </summary>
	public static void GgfMelden(this Exception bericht, string titel = null) {
		if (bericht != null) MsgBox.InformError(bericht, titel ?? bericht.Source);
	}
	/// <summary>
	/// Returns rueckgabeWennGemeldet when an error was shown and its negation when there was no
	/// exception. For example, true gives true after a report and false for null.
	/// </summary>
	public static bool GgfMelden(this Exception bericht, bool rueckgabeWennGemeldet, string titel = null) {
		if (bericht == null) return !rueckgabeWennGemeldet;
		MsgBox.InformError(bericht, titel ?? bericht.Source);
		return rueckgabeWennGemeldet;
	}

	public static void DateivorgangErfolgreichAbgeschlossen(string dateipfad, string aufruferOrTitel) => Inform(DateivorgangErfolgreichAbgeschlossenSatz(dateipfad), aufruferOrTitel);
	/// <summary>
	/// Joins the success text, a line break, the translated "Datei", a colon and the path, then
	/// appends anhang directly with no separator.
	/// </summary>
	public static string DateivorgangErfolgreichAbgeschlossenSatz(string dateipfad, string anhang = "") => $"{BamSprache.VorgangErfolgreichAbgeschlossen}{Environment.NewLine}{BamSprache.Uebersetzung(61, "Datei")}: {dateipfad}{anhang}";
	public static void DateiNichtGefunden(string pfad, string aufruferOrTitel, MessageBoxIcon icon = MessageBoxIcon.Error) {
		MessageBox.Show($"{BamSprache.Uebersetzung(897, "Datei nicht gefunden.")}{String_.NewLine_x2}{BamSprache.Uebersetzung(61, "Datei")}{Environment.NewLine}{pfad}", aufruferOrTitel, MessageBoxButtons.OK, icon);
	}

	/// <summary>
	/// Labels each DialogResult by its ToString(sprache), forwards the call, and maps the
	/// CheckState back to a bool. Only Checked yields true, so a missing checkbox (Indeterminate)
	/// gives false.
	/// </summary>
	public static DialogResult Ask(IWin32Window owner, string frage, string caption, string checkBoxText, out bool checkBoxState, DialogResult button0 = DialogResult.Yes, DialogResult button1 = DialogResult.No, Optional<DialogResult> button2 = default, TernaryNumSys defaultButton = TernaryNumSys.N0) {
		var sprache = BamGlo.Einsatzmgr.Sprach;
		// The third button is forwarded only when button2 has a value; otherwise a default
		// Optional means two buttons.
		var result = Ask(owner, frage, caption, checkBoxText, out var cbState, new Beschreibungssatz<DialogResult>(button0, button0.ToString(sprache)), new Beschreibungssatz<DialogResult>(button1, button1.ToString(sprache)), (button2.HasValue ? new Optional<Beschreibungssatz<DialogResult>>(new Beschreibungssatz<DialogResult>(button2.Value, button2.Value.ToString(sprache))) : default), defaultButton);
		checkBoxState = cbState == CheckState.Checked;
		return result;
	}

	public static DialogResult Ask(IWin32Window owner, string frage, string caption, Beschreibungssatz<DialogResult> button0, Beschreibungssatz<DialogResult> button1, Optional<Beschreibungssatz<DialogResult>> button2 = default, TernaryNumSys defaultButton = TernaryNumSys.N0) {
		// A null checkbox text means no verification checkbox is built, and the state that comes
		// back is discarded.
		return Ask(owner, frage, caption, null, out _, button0, button1, button2, defaultButton);
	}

	public static DialogResult Ask(IWin32Window owner, string frage, string caption, string checkBoxText, out CheckState checkBoxState, Beschreibungssatz<DialogResult> button0, Beschreibungssatz<DialogResult> button1, Optional<Beschreibungssatz<DialogResult>> button2 = default, TernaryNumSys defaultButton = TernaryNumSys.N0,
																						ListBis2<BinaryNumSys> checkbox_gesteuerteButtonsbetaetigbarkeiten = default, (string uriOderInformationstext, bool enableLinks) info = default)
	{
		// A null question is replaced by a translated prompt to make a selection.
		if (frage == null) frage = BamSprache.Uebersetzung(225, "Bitte Auswahl treffen!") /*"Please Select!"*/;
		// Each button's Tag holds its Kenner, which is cast back to DialogResult as the return
		// value, so the Kenner values must be DialogResults.
		TaskDialogButtonCollection buttons = new() {
			new TaskDialogButton(button0.Beschreibung) { Tag = button0.Kenner },
			new TaskDialogButton(button1.Beschreibung) { Tag = button1.Kenner },
		};
		if (button2.HasValue) {
			buttons.Add(new TaskDialogButton(button2.Value.Beschreibung) { Tag = button2.Value.Kenner });
		}
		//Es ist mit den verfügbaren Dateneigenschaften nicht möglich eine Checkbox mit zusätzlich hinlänglichem Text darzustellen,
		//sondern checkBoxText wird einfach als Checkboxdefinition genommen.
		TaskDialogVerificationCheckBox? taskDialogCheckBox = checkBoxText != null ? new() { Text = checkBoxText } : null;
		// defaultButton is used as an index in insertion order: N0 picks button0, and so on.
		TaskDialogPage page = new() {
			Caption = caption,
			SizeToContent = true,/* W7: For SizeToContent to work when displaying a verification checkbox in a TaskDialog, the Caption must also be provided.*/
			Heading = frage,
			Icon = new TaskDialogIcon(SystemIcons.Question.Handle),
			Buttons = buttons,
			Verification = taskDialogCheckBox,
			DefaultButton = buttons[(int)defaultButton],
		};
		// Blank or whitespace info is left out entirely; link handling is wired only when
		// enableLinks is true.
		if (!string.IsNullOrWhiteSpace(info.uriOderInformationstext)) {
			page.Text = info.uriOderInformationstext;
			page.EnableLinks = info.enableLinks;
			if (page.EnableLinks) {
				var uri = ExtrahiereUriAusTaskDialogLinkformat(info.uriOderInformationstext, out _);
				// The extension check uses the URI parsed from the link format, but the handler
				// opens e.LinkHref as it arrives at click time. An existing .rtf file goes to the
				// RTF viewer; anything else goes to WebLinkMgmt.
				if (Dateiendungen.Equals(Path.GetExtension(uri), ".rtf", false) && File.Exists(uri.ToString())) {
					page.LinkClicked += (object? sender, TaskDialogLinkClickedEventArgs e) => ZeigeRTFDateiAnzeige(e.LinkHref);
				} else {
					page.LinkClicked += (object? sender, TaskDialogLinkClickedEventArgs e) => WebLinkMgmt.LinkOeffnen(e.LinkHref);
				}
			}
		}
		// The listed buttons start disabled and are enabled only while the checkbox is checked.
		// This relies on checkBoxText being non-null, since the handler is attached to that
		// checkbox.
		if (checkbox_gesteuerteButtonsbetaetigbarkeiten.Length > 0) {
			CheckboxfunktionYesNo_ChangeEnableOfButton(buttons, checkbox_gesteuerteButtonsbetaetigbarkeiten, false);
			taskDialogCheckBox.CheckedChanged += (object? sender, EventArgs e) => CheckboxfunktionYesNo_ChangeEnableOfButton(buttons, checkbox_gesteuerteButtonsbetaetigbarkeiten, (sender as TaskDialogVerificationCheckBox).Checked);
		}
		var rueckgabe = TaskDialog.ShowDialog(owner, page, TaskDialogStartupLocation.CenterOwner);
		// With no checkbox, State returns Indeterminate.
		checkBoxState = taskDialogCheckBox.State();
		return (DialogResult)rueckgabe.Tag;
	}

	/// <summary>
	/// Yes is labelled "Alle", No is labelled "Auswählen", and button3 (Cancel by default) gets the
	/// translated cancel label. The first button is the default.
	/// </summary>
	public static DialogResult AlleJaOrAuswaehlenNeinFragen(IWin32Window owner, string frage, string thema, DialogResultExit button3 = DialogResultExit.Cancel) {
		if (frage == null) frage = BamSprache.WaehlenSieDieObjekte;
		(var alle, var auswaehlen, var nein) = (new Beschreibungssatz<DialogResult>(DialogResult.Yes, BamSprache.Uebersetzung(1535, "Alle") /*"All"*/), new Beschreibungssatz<DialogResult>(DialogResult.No, BamSprache.Uebersetzung(1660, "Auswählen") /*"Select"*/), new Beschreibungssatz<DialogResult>(button3, BamSprache.Uebersetzung(108) /*"Cancel"*/));
		return MsgBox.Ask(owner, frage, thema, alle, auswaehlen, nein);
	}

	/// <summary>
	/// A null checkbox gives defaultreturn; otherwise Checked or Unchecked, never Indeterminate.
	/// </summary>
	public static CheckState State(this TaskDialogVerificationCheckBox? cBox, CheckState defaultreturn = CheckState.Indeterminate)
	=> cBox == null ? defaultreturn : (cBox.Checked ? CheckState.Checked : CheckState.Unchecked);

	/// <summary>
	/// The prefix is matched ignoring case when parsing, the separator with exact case, and the
	/// suffix ignoring case.
	/// </summary>
	private const string TaskDialogLinkformatPrefix = "<A HREF=\"";
	private const string TaskDialogLinkformat_Uri_TextTrenner = "\">";
	private const string TaskDialogLinkformatSuffix = "</A>";
	/// <summary> Writes a link as &lt;A HREF="URI"&gt;TEXT&lt;/A&gt;, the format a TaskDialog page with EnableLinks shows
	/// and <see cref="ExtrahiereUriAusTaskDialogLinkformat"/> reads back. </summary>
	public static string FormatiereUriAlsTaskDialogLink(string uri, string linkText) =>
		$"{TaskDialogLinkformatPrefix}{uri}{TaskDialogLinkformat_Uri_TextTrenner}{linkText}{TaskDialogLinkformatSuffix}";
	/// <summary>
	/// Example: &lt;A HREF="C:\h.rtf"&gt;Hilfe&lt;/A&gt; returns C:\h.rtf with linkText Hilfe.
	/// Without a closing &lt;/A&gt;, the URI is still returned and linkText stays empty.
	/// </summary>
	private static ReadOnlySpan<char> ExtrahiereUriAusTaskDialogLinkformat([Ermittlung("FormatiereUriAlsTaskDialogLink")] ReadOnlySpan<char> formattedLink,
																															 out ReadOnlySpan<char> linkText,
																															 ReadOnlySpan<char> defaultreturnLink = default)
	{
		// Erwarte genau dieses Format:
		//	<A HREF="URI">TEXT</A>

		linkText = default; // kein Text angegeben -> leer

		// Prefix prüfen (case-insensitive)
		if (!formattedLink.StartsWith(TaskDialogLinkformatPrefix, StringComparison.OrdinalIgnoreCase)) {
			return defaultreturnLink;
		}

		ReadOnlySpan<char> afterPrefix = formattedLink.Slice(TaskDialogLinkformatPrefix.Length);

		// passendes schließendes ' " ' finden
		int quoteIdx = afterPrefix.IndexOf('"');
		// Without a quote after the prefix there is no URI boundary, so the default is returned.
		if (quoteIdx < 0) {
			return defaultreturnLink;
		}

		// URI ist alles bis zum schließenden '"'
		ReadOnlySpan<char> uri = afterPrefix.Slice(0, quoteIdx);

		// Nachspann bestehend aus Trenner, Text und Suffix
		ReadOnlySpan<char> afterUri = afterPrefix.Slice(quoteIdx);

		// The quote must be directly followed by "> or the input is rejected; for example, a URI
		// followed by a space and then "> fails.
		if (!afterUri.StartsWith(TaskDialogLinkformat_Uri_TextTrenner.AsSpan())) {
			return defaultreturnLink;
		}

		// Text beginnt nach Trenner, bis zum Suffix
		ReadOnlySpan<char> afterSep = afterUri.Slice(TaskDialogLinkformat_Uri_TextTrenner.Length);

		// Suffix suchen (case-insensitive))
		int closeIdx = afterSep.IndexOf(TaskDialogLinkformatSuffix, StringComparison.OrdinalIgnoreCase);
		if (closeIdx >= 0) {
			// erfolgreich: übernimm, was zwischen "> und </A> steht
			linkText = afterSep.Slice(0, closeIdx);
		}

		return uri;
	}


	/// <summary>
	/// Indices at or beyond the button count are skipped, so with two buttons an index of 2 changes
	/// nothing.
	/// </summary>
	internal static void CheckboxfunktionYesNo_ChangeEnableOfButton(TaskDialogButtonCollection buttons, ListBis2<BinaryNumSys> buttonindexe, bool betaetigbar) {
		foreach (int idx in buttonindexe) {
			if (idx < buttons.Count) buttons[idx].Enabled = betaetigbar;
		}
	}
	/// <summary>
	/// The using disposes the form once the modal ShowDialog returns. The title is the file name
	/// unless text is given.
	/// </summary>
	internal static void ZeigeRTFDateiAnzeige(string dateipfadRTF, string text = default) {
		using Form form = new Form();
		form.Text = text ?? Path.GetFileName(dateipfadRTF);
		RichTextBox rtb = new(){
			Dock = DockStyle.Fill,
			ReadOnly = true,
		};
		form.Controls.Add(rtb);
		rtb.LoadFile(dateipfadRTF, RichTextBoxStreamType.RichText);
		// The window is half of the primary screen's working area; for example, 1920×1040 gives
		// 960×520.
		var workingRectangle = Screen.PrimaryScreen.WorkingArea;
		form.Size = new(workingRectangle.Width / 2, workingRectangle.Height / 2);
		form.ShowDialog();
	}
}
