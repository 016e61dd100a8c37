/*
 * Static extension helpers for Windows Forms: they derive sizes and centre points from control
 * edges, recolour tab pages, scale toolstrip images on high-DPI screens, fill combo boxes and
 * measure their contents, fit label fonts and text to the label's size, check typed numbers and
 * contact fields, and add grid rows. The combo-box overloads on controls wrap their edits in
 * BeginUpdate/EndUpdate and pass the work to the ObjectCollection overloads, which report the
 * selected position back through an out value. The class keeps no state beyond one constant.
 * Callers must keep all toolstrips of one scaling call on the same form and call ToSpan on the UI
 * thread.
 */
using System;
using System.Buffers;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Numerics;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using OneOf;
using Microsoft.CodeAnalysis;

#pragma warning disable CA2211, CA1044, CA1069, CA1815 // !! static fields, Enums, ValueTuple
namespace Melmeren
{
	public static class WinformSteuerelementeMgr
	{
		/// <summary>
		/// Carriage-return character, the KeyChar that KeyPress reports for the Enter key.
		/// </summary>
		public const char Enter = (char)13;

		public static int BreiteAusRechtrandKoordinate(this Control ctrl, int right)
		{
			// Width is the distance from the control's own left edge, e.g. X = 20 and right = 120
			// give 100; a right value left of X gives a negative width.
			int x = ctrl.Location.X;
			return right - x;
		}

		public static int HoeheAusUntenrandKoordinate(this Control ctrl, int bottom)
		{
			// Same rule vertically: bottom = 300 with Y = 50 gives 250.
			int y = ctrl.Location.Y;
			return bottom - y;
		}

		/// <summary>
		/// ctrl.Rechts = right;
		/// </summary>
		public static void SetzeRechtrandKoordinate(this Control ctrl, int right)
		{
			// Keeps the left edge fixed and moves only the right edge by changing Width.
			ctrl.Width = WinformSteuerelementeMgr.BreiteAusRechtrandKoordinate(ctrl, right);
		}

		// frm.Location, hier die Mitte des Forms
		public static Point Mitte(this Form frm) => new((frm.Left + frm.Right) / 2, (frm.Top + frm.Bottom) / 2);
		// frm.Location, hier die Mitte des Forms, (xOffset, yOffset) = für visuell zentrierte Mitte, etwa bei FormBorderStyle = FixedDialog
		public static Point Mitte(this Form frm, (int xOffset, int yOffset) xtraOffset) => new(xtraOffset.xOffset + (frm.Left + frm.Right) / 2, xtraOffset.yOffset + (frm.Top + frm.Bottom) / 2);

		/// <summary>
		/// FormBorderStyle.FixedDialog, StartPosition.Manual, Location ist a priori gesetzt!
		/// </summary>
		public static void ZentrierenAufBildschirmVon(this Form frm, Form frm2, (int xOffset, int yOffset) xtraOffset = default) => frm.Location = GeomGrundformenExts.Mitte(Screen.FromControl(frm2).WorkingArea, xtraOffset);

		/// <summary>
		/// The colours are passed by reference only to avoid copying; each TabPage gets the same
		/// pair.
		/// </summary>
		public static void SetzeTabPageFarbthema(this TabControl tc, in Color hintergrund, in Color vordergrund, bool kartenkopfErscheinungFuerDunkelmodusAnpassen = true)
		{
			// Only forces Normal when the flag is set and the header uses another appearance, so a
			// Normal control is not reassigned.
			if (kartenkopfErscheinungFuerDunkelmodusAnpassen && tc.Appearance is not TabAppearance.Normal)   // hier && statt ||!!
				tc.Appearance = TabAppearance.Normal;

			foreach (object tp in tc.TabPages)
				(tp as Control)!.BackColor = hintergrund;
			foreach (object tp in tc.TabPages)
				(tp as Control)!.ForeColor = vordergrund;
		}


		#region AutoSkaliereToolstrips

		/// <summary>
		/// Treats the app as DPI-aware unless its mode is one of the two DPI-unaware modes.
		/// </summary>
		public static bool BamApplicationHighDpiModeIsSet() => !Application.HighDpiMode.EqualsAnyE(HighDpiMode.DpiUnaware, HighDpiMode.DpiUnawareGdiScaled);

		/// <summary> toolStrips.ForEach(AutoSkaliereToolstrip); alle Toolstrips müssen gleiches Form besitzen ! </summary>
		public static void GgfAutoSkaliereToolstrips(Form? form = null, params ReadOnlySpan<ToolStrip> toolStrips)
		{
			// AutoSize is switched off around the change and back on after it, so the strip sizes
			// itself again against the enlarged images.
			static void AutoSkaliereBilder(ToolStrip ts, int faktor)
			{
				ts.AutoSize = false;
				ts.ImageScalingSize *= faktor;
				ts.AutoSize = true;
			}
			// No strips, or a DPI-unaware app, means no scaling at all.
			if (toolStrips.IsEmpty || !BamApplicationHighDpiModeIsSet())
				return;

			ToolStrip toolStrip0 = toolStrips[0];   // alle Toolstrips müssen gleiches Form besitzen !
			// The form of the first strip stands in for all of them, which is why every strip must
			// sit on the same form.
			form ??= toolStrip0.FindForm();
			// Falls back to the first strip's own Graphics when no form is found; the using block
			// disposes either one.
			using (Graphics gO = form?.CreateGraphics() ?? toolStrip0.CreateGraphics())
			{
				// Integer division truncates: 144 DPI gives 1 (no scaling), 192 DPI gives 2, and
				// 288 DPI gives 3, so only whole multiples of 96 enlarge the images.
				int faktor = (int)MathF.Min(gO.DpiX, gO.DpiY) / 96;
				if (faktor > 1)
					foreach (ToolStrip toolStrip in toolStrips)
						AutoSkaliereBilder(toolStrip, faktor);
			}
		}
		#endregion    // AutoSkaliereToolstrips

		#region AddRange

		/// <summary>
		/// An empty span leaves the box unchanged, including its selection.
		/// </summary>
		public static void AddRange<T>(this ComboBox cbox, ReadOnlySpan<T> newComboBoxItems, T newSelectedValue, bool vorhandeneEintraegeLoeschen = false)
			where T : IEquatable<T>
		{
			if (newComboBoxItems.Length < 1)
				return;

			cbox.BeginUpdate();
			cbox.Items.AddRange(newComboBoxItems, newSelectedValue, out Index selectedIndex, vorhandeneEintraegeLoeschen);
			// The selection is changed only when the wanted value was actually among the new
			// items.
			if (selectedIndex.IsValid())
				cbox.SelectedIndex = selectedIndex;
			cbox.EndUpdate();
		}
		public static void AddRange<T>(this ToolStripComboBox cbox, ReadOnlySpan<T> newComboBoxItems, T newSelectedValue, bool vorhandeneEintraegeLoeschen = false)
			where T : IEquatable<T>
		{
			if (newComboBoxItems.Length < 1)
				return;

			cbox.BeginUpdate();
			cbox.Items.AddRange(newComboBoxItems, newSelectedValue, out Index selectedIndex, vorhandeneEintraegeLoeschen);
			if (selectedIndex.IsValid())
				cbox.SelectedIndex = selectedIndex;
			cbox.EndUpdate();
		}
		/// <summary>
		/// Overload without a selection, so T needs no equality constraint.
		/// </summary>
		public static void AddRange<T>(this ToolStripComboBox cbox, ReadOnlySpan<T> newComboBoxItems, bool vorhandeneEintraegeLoeschen = false)
		{
			if (newComboBoxItems.Length < 1)
				return;

			cbox.BeginUpdate();
			cbox.Items.AddRange(newComboBoxItems, vorhandeneEintraegeLoeschen);
			cbox.EndUpdate();
		}

		public static void AddRange<T>(this ComboBox.ObjectCollection coll, ReadOnlySpan<T> newComboBoxItems, T newSelectedValue, out Index selectedIndex, bool vorhandeneEintraegeLoeschen = false)
			where T : IEquatable<T>
		{
			// Starts invalid so the caller sees no selection on every early return.
			selectedIndex = Index.DefaultUngueltig();

			if (newComboBoxItems.Length < 1)
				return;

			if (vorhandeneEintraegeLoeschen)
				coll.Clear();

			Index newSelectedIndex = Index.DefaultUngueltig();
			// Read after any Clear, so it is 0 when old entries were removed.
			int alteItemAnzahl = coll.Count;
			for (int index = 0; index < newComboBoxItems.Length; ++index)
			{
				T newEntry = newComboBoxItems[index];
				coll.Add(newEntry);
				// Only the first equal entry is taken; later duplicates do not move the selection.
				if (newSelectedIndex == -1 && newEntry.Equals(newSelectedValue))
					newSelectedIndex = index;
			}

			// Converts the span position into a list position: with 3 old items and a match at
			// span index 1, the selected index is 4.
			if (newSelectedIndex.IsValid())
				selectedIndex = newSelectedIndex + alteItemAnzahl;
		}
		public static void AddRange<T>(this ComboBox.ObjectCollection coll, ReadOnlySpan<T> newComboBoxItems, bool vorhandeneEintraegeLoeschen = false)
		{
			if (newComboBoxItems.Length < 1)
				return;

			if (vorhandeneEintraegeLoeschen)
				coll.Clear();

			foreach (T newEntry in newComboBoxItems)
				coll.Add(newEntry);
		}

		// ist der Puffer zu klein, wird ein neues Array angelegt; mit Invoke im UI-Thread aufrufen!
		public static Span<T> ToSpan<T>(this ComboBox.ObjectCollection coll, Span<T> puffer) where T : class
		{
			// A buffer shorter than the collection is replaced, so the result may not live in the
			// caller's memory.
			if (puffer.Length < coll.Count)
				puffer = new T[coll.Count];

			Index eingetragen = 0;
			for (int i = 0; i < coll.Count; ++i)
				puffer[eingetragen++] = (coll[i] as T)!;

			// A larger buffer is cut to the filled length: a 10-slot buffer and 4 items return 4
			// elements.
			if (eingetragen != puffer.Length)
				return puffer[..(int)eingetragen];

			return puffer;
		}

		/// <summary>
		/// int maxWidth =  coll.AnInhaltAngepassteSteuerelementbreite(cmbBeispiel);<br />
		/// if (maxWidth > SystemInformation.MinimumWindowSize.Width)<br />
		/// cmbBeispiel.DropDownWidth = maxWidth;
		/// </summary>
		public static int AnInhaltAngepassteSteuerelementbreite(this System.Windows.Forms.ComboBox.ObjectCollection sammlung, Control sammlungsbesitzer, bool zzglPfeilbreite, int DeviceDpi)
		{
			// Measures with the owner's Graphics and Font, so the result matches what that control
			// would draw.
			using (Graphics graphics = sammlungsbesitzer.CreateGraphics())
			{
				int maxWidth = 0;
				foreach (object o in sammlung)
					maxWidth = Math.Max((int)graphics.MeasureString(o.ToString()!, sammlungsbesitzer.Font).Width, maxWidth);
				int pfeilBreite = 0;
				if (zzglPfeilbreite)
				{
					// Scales the system scrollbar width by the given DPI, e.g. 17 px at 144 DPI
					// gives (int)25.5 = 25.
					float faktor = DeviceDpi / 96f;
					pfeilBreite = (int)(SystemInformation.VerticalScrollBarWidth * faktor);
				}
				return maxWidth + pfeilBreite;
			}
		}

		#endregion    // AddRange

		#region Label-Erweiterungsmethoden

		// Schriftgröße an Label-Größe anpassen: im Designmodus AutoSize = false
		internal static void SchriftgroesseAnInhaltAnpassen(this System.Windows.Forms.Label lbl, Bool basierenNurAufSchriftbreite, Bool basisfontVomParent = Bool.No, bool verkleinernNur = false)
		{
			// Uses the parent's font only when asked and when a parent with a font exists;
			// otherwise the label's own.
			Font font = basisfontVomParent is Bool.Yes && lbl.Parent is not null && lbl.Parent.Font is not null ? lbl.Parent.Font : lbl.Font!;
			SizeF schriftgroesse = TextRenderer.MeasureText(lbl.Text, font);
			// Stops on a zero measurement, which also avoids dividing by zero below.
			if (schriftgroesse.Width <= 0 || schriftgroesse.Height <= 0)
				return;
			float xFaktor = lbl.Width / schriftgroesse.Width;
			float yFaktor = lbl.Height / schriftgroesse.Height;
			// Width-only mode ignores height; otherwise the tighter axis wins, e.g. factors 2.0
			// and 0.8 give 0.8, turning 12 pt into 9.6 pt.
			float skalierungsfaktor = basierenNurAufSchriftbreite is Bool.Yes ? xFaktor : Math.Min(xFaktor, yFaktor);
			// In shrink-only mode a text that already fits keeps its font.
			if (verkleinernNur && skalierungsfaktor >= 1)
				return;

			float neueFontgroesse = font.Size * skalierungsfaktor;
			// Sizes of 1 or less are skipped, so the label keeps its previous font.
			if (neueFontgroesse > 1)
				lbl.Font = new(font.FontFamily, neueFontgroesse, font.Style);
		}

		/// <summary>Maximale Zeichenanzahl aus Text eines Labels, die im Moment unter Berücksichtigung der Labelbreite angezeigt werden.</summary>
		public static int AnBreitePassendeZeichenanzahl(this System.Windows.Forms.Label lbl, [Optional, DefaultParameterValue(-1)] Index mitZeichenindexBestimmen)
		{
			ReadOnlySpan<char> text = lbl.Text.AsSpan();
			// A valid index selects the quick estimate; the default of -1 falls through to exact
			// measuring.
			if (mitZeichenindexBestimmen.IsValid(text.Length))
			{
				char zeichen = text[mitZeichenindexBestimmen];
				float breite = TextRenderer.MeasureText(new ReadOnlySpan<char>(in zeichen), lbl.Font).Width;
				// Assumes every character is as wide as the chosen one, e.g. a 200 px label and a
				// 9 px character give 22.
				return (int)(lbl.Width / breite);
			}
			else
			{
				int letztesMoeglicheBreite = 0;
				// Grows the prefix one character at a time and stops at the first that overflows;
				// empty text returns 0.
				for (int zeichenAnzahl = 1; zeichenAnzahl <= text.Length; ++zeichenAnzahl)
				{
					float breite = TextRenderer.MeasureText(text[..zeichenAnzahl], lbl.Font).Width;
					if (breite > lbl.Width)
						break;
					letztesMoeglicheBreite = zeichenAnzahl;
				}
				return letztesMoeglicheBreite;
			}
		}

		#endregion    // Label-Erweiterungsmethoden

		#region Eingabe kontrollieren auf falsches Format oder Grenzverletzung, ggfs. best. Werte zurücksetzen

		/// <summary>
		/// Toolstrip-Textfeld wird verschattet in eine 'Control'-Referenz umgesetzt
		/// </summary>
		public static void EingabetextKontrollieren<T>(this ToolStripControlHost ctrl, bool eingabeTrimmen, Bool leerzeichenfolgeZulaessig, in Grenzwerte<T> sollbereich, (TruePremise AusnahmeNachricht, string? rueckwertsNachZeichenfolge) beimVerzug = default)
			where T : INumber<T>, IMinMaxValue<T>
		{
			// Checks the hosted control's text, so both overloads share one rule set.
			EingabetextKontrollieren<T>(ctrl.Control, eingabeTrimmen, leerzeichenfolgeZulaessig, in sollbereich, beimVerzug);
		}

		public static void EingabetextKontrollieren<T>(this Control ctrl, bool eingabeTrimmen, Bool leerzeichenfolgeZulaessig, in Grenzwerte<T> sollbereich, (TruePremise AusnahmeNachricht, string? rueckwertsNachZeichenfolge) beimVerzug = default)
			where T : INumber<T>, IMinMaxValue<T>
		{
			ReadOnlySpan<char> eingabe = ctrl.Text.AsSpan();
			if (eingabeTrimmen)
				eingabe = eingabe.Trim();

			// An empty (or, with trimming, all-blank) input passes only when allowed.
			if (eingabe.IsEmpty && leerzeichenfolgeZulaessig.IsTrue())
				return;

			// Valid only when the text parses as T and lies within the bounds.
			if (eingabe.TryParse(out T wert) && sollbereich.Miteinschliesst(wert))
				return;

			// Resetting the text and showing the message are independent; either, both or neither
			// can happen.
			if (beimVerzug.rueckwertsNachZeichenfolge is not null)
				ctrl.Text = beimVerzug.rueckwertsNachZeichenfolge;
			if (beimVerzug.AusnahmeNachricht.Verifiziert())
				MsgBox.InformError(BamSprache.EingabewertMussZwischenMinUndMaxliegen(sollbereich.Min, sollbereich.Max, new Zahlzeichenformatierdaten(ReadOnlySpan<char>.Empty, BamGlo.InvariantCulture, 0)), BamSprache.Eingabefehler);
		}
		#endregion // Eingabe kontrollieren auf falsches Format oder Grenzverletzung


		/// <returns> gültig? </returns>
		public static bool KontaktdatenOK(in System.Runtime.CompilerServices.InlineArray9<TextBox> Kontaktdatenfelder, Optional<OneOf<string, BamAnwendung>> themaOrRegistrierungsgegestand_zurFehlermeldung, out Kontaktdaten kontaktinfo, [ConstantExpected] char adressekomponententrenner = '\0')
		{
			#region Local Functions
			// The output is filled before any check, so the caller gets the trimmed data even when
			// false is returned.
			kontaktinfo = new Kontaktdaten(Kontaktdatenfelder[0].Text, Kontaktdatenfelder[1].Text, Kontaktdatenfelder[2].Text, Kontaktdatenfelder[3].Text.ToZeichenfolge(), Kontaktdatenfelder[4].Text, Kontaktdatenfelder[5].Text, Kontaktdatenfelder[6].Text, Kontaktdatenfelder[7].Text, Kontaktdatenfelder[8].Text);

			kontaktinfo.Trim();
			// Looks for a component equal to the empty string after trimming, i.e. the first blank
			// field.
			if (kontaktinfo.IndexOf("".AsSpan()) is var _feldOhneEintragimmer0
				&& _feldOhneEintragimmer0.IsValid())
			{
				// Without a topic the check stays silent and only returns false.
				if (themaOrRegistrierungsgegestand_zurFehlermeldung.HasValue)
				{
					ReadOnlySpan<TextBox> textfelder = Kontaktdatenfelder;
					// The found position is used to focus the matching text box, so the nine boxes
					// must be in component order.
					textfelder[_feldOhneEintragimmer0].Focus();
					MsgBox.Stop(
						BamSprache.Uebersetzung(162, "Eingabe erforderlich"),
						Thema(themaOrRegistrierungsgegestand_zurFehlermeldung.Value));
				}
				return false;
			}

			string? fehlerhaftesFeldThema = null;
			Index fehlerhaftesFeld = Index.DefaultUngueltig();
			// The checks run in this order and only the first failure is reported: separator
			// character, postcode (box 3), phone (box 6), then email (box 8).
			if (kontaktinfo.KomponentMitIrgendeinemVon(new ReadOnlySpan<char>(in adressekomponententrenner)) is var _trennerInElement
				&& _trennerInElement.IsValid())
			{
				fehlerhaftesFeld = _trennerInElement;
				fehlerhaftesFeldThema = $"{adressekomponententrenner}";
			}
			else if (!Kontaktdaten.IsGueltigePostleitnummer(kontaktinfo.PLZ, false))
			{
				fehlerhaftesFeld = 3;
				fehlerhaftesFeldThema = BamSprache.Uebersetzung(107, "PLZ");
			}
			else if (!Kontaktdaten.IsGueltigeTelefonnummer(kontaktinfo.Telefon, false))
			{
				fehlerhaftesFeld = 6;
				fehlerhaftesFeldThema = BamSprache.Uebersetzung(384, "Telefon");
			}
			else if (!EMail.IsGueltig(kontaktinfo.Email))
			{
				fehlerhaftesFeld = 8;
				fehlerhaftesFeldThema = "Email";
			}
			if (fehlerhaftesFeld.IsValid())
			{
				if (themaOrRegistrierungsgegestand_zurFehlermeldung.HasValue)
				{
					ReadOnlySpan<TextBox> textfelder = Kontaktdatenfelder;
					textfelder[fehlerhaftesFeld].Focus();
					MsgBox.Stop(
						BamSprache.Uebersetzung(1180, "Ungültiger Wert!") + ": " + fehlerhaftesFeldThema,
						Thema(themaOrRegistrierungsgegestand_zurFehlermeldung.Value));
				}
				return false;
			}
			return true;

			// A plain topic is shown as is; an application is shown as its name followed by an
			// arrow and the translated word for registering.
			string Thema(OneOf<string, BamAnwendung> themaOrRegistrierungsobj)
				=> themaOrRegistrierungsobj.Match(thema => thema, registrAnwendung => $"{registrAnwendung} → {BamSprache.Uebersetzung(1286, "Registrieren")}");
			#endregion
		}

		// Zeilen der DataGridView (dgv) hinzufügen
		public static void ZeileHinzufuegen(this DataGridView dgv, string[] spalteneintraege, params (Color backColor, Index columnIndex)[] hintergrundfarben)
		{
			#region Local Functions
			// Off the UI thread the call re-enters itself through Invoke with the same arguments
			// and does nothing more here.
			if (dgv.InvokeRequired)
			{
				dgv.Invoke(ZeileHinzufuegen, dgv, spalteneintraege, hintergrundfarben);
				return;
			}

			// The first existing row serves as a template; an empty grid starts from a bare row.
			DataGridViewRow neueZeile = dgv.Rows.Count > 0 ? (DataGridViewRow)dgv.Rows[0].Clone() : new();
			// Adds text cells only when the template has fewer cells than entries.
			for (int i = neueZeile.Cells.Count; i < spalteneintraege.Length; i++)
				neueZeile.Cells.Add(new DataGridViewTextBoxCell());
			for (int i = 0; i < spalteneintraege.Length; ++i)
				neueZeile.Cells[i].Value = spalteneintraege[i];
			// Each pair colours one column's cell, so a column index beyond the cell count fails
			// here.
			foreach ((Color hintergrund, Index spaltenIndex) in hintergrundfarben)
				neueZeile.Cells[(int)spaltenIndex].Style.BackColor = hintergrund;

			dgv.Rows.Add(neueZeile);
			#endregion
		}


		/// <summary>
		/// Returns the results in button order, as one value, a pair or a triple depending on the
		/// button count.
		/// </summary>
		public static OneOf<DialogResult, (DialogResult, DialogResult), (DialogResult, DialogResult, DialogResult)> Dialogergebnisse(this MessageBoxButtons mb) => mb switch
		{
			MessageBoxButtons.OK                => DialogResult.OK,
			MessageBoxButtons.OKCancel          => (DialogResult.OK, DialogResult.Cancel),
			MessageBoxButtons.YesNoCancel       => (DialogResult.Yes, DialogResult.No, DialogResult.Cancel),
			MessageBoxButtons.AbortRetryIgnore  => (DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore),
			MessageBoxButtons.YesNo             => (DialogResult.Yes, DialogResult.No),
			MessageBoxButtons.RetryCancel       => (DialogResult.Retry, DialogResult.Cancel),
			MessageBoxButtons.CancelTryContinue => (DialogResult.Cancel, DialogResult.TryAgain, DialogResult.Continue),
			_/* ungueltigeIndexe... */ => default,
		};

		/// <summary>
		/// Shows the form modally only when it exists and is not disposed; a null form also yields
		/// the default result.
		/// </summary>
		public static DialogResult ShowDialog(this Form? frm, DialogResult defaultreturn) => frm?.IsDisposed == false ? frm.ShowDialog() : defaultreturn;
	}
}
#pragma warning restore CA2211, CA1044, CA1069
