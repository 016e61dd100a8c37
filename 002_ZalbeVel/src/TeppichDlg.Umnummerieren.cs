using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Melmeren;
using RebarGroup;
using SharedVDraw;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;

namespace ZalbeVel
{
public partial class TeppichDlg
{
	/// <summary>
	/// Gives every element whose number <c>alleUrsprungLfdNrn[i]</c> passes <paramref name="filter"/> the number
	/// <c>neueLfdNrn[i]</c>: its file, bar groups, block and the layer-0 numbering. Refused when a new number would clash
	/// with a number that stays.
	/// </summary>
	internal static void Umnummerieren(vdDocument doc, LageDE lage, vdSelection sgrpn, UniqueList<int> alleUrsprungLfdNrn, Span<BamTeppich> teppiche,
		Func<int, bool>? filter, ReadOnlySpan<int> neueLfdNrn, bool meldung)
	{
		var thema = BamSprache.Uebersetzung(633, " Elemente umnummerieren");
		if (filter is null) return;
		var aenderungen = new List<(BamTeppich Teppich, int Alt, int Neu)>();
		for (int i = 0; i < alleUrsprungLfdNrn.Count && i < neueLfdNrn.Length; i++)
		{
			int alt = alleUrsprungLfdNrn[i], neu = neueLfdNrn[i];
			if (alt == neu || !filter(alt)) continue;
			var teppich = CollectionExts.FirstBy(teppiche, ATeppichdaten.LfdNrSelektor<BamTeppich>, alt, null);
			if (teppich is not null) aenderungen.Add((teppich, alt, neu));
		}
		if (aenderungen.Count == 0) return;

		// The numbers after renumbering: the changed ones and all others of the layer must stay unique.
		var bleibende = alleUrsprungLfdNrn.Where(nr => !aenderungen.Any(a => a.Alt == nr));
		var endgueltig = bleibende.Concat(aenderungen.Select(a => a.Neu)).ToList();
		if (endgueltig.Count != endgueltig.Distinct().Count())
		{
			MsgBox.Inform(BamSprache.Uebersetzung(1198, "Die Positon ist schon vergeben!"), thema);
			return;
		}

		// Groups and blocks are collected by their old numbers before any number changes.
		var gruppen = new vdSelection[aenderungen.Count];
		var bloecke = new vdInsert[aenderungen.Count];
		for (int a = 0; a < aenderungen.Count; a++)
		{
			gruppen[a] = new vdSelection();
			foreach (vdFigure sg in sgrpn)
				if (sg.GetXPropInt("E") == aenderungen[a].Alt) gruppen[a].Add(sg);
			bloecke[a] = TeppichMgr.FindBlock(lage, aenderungen[a].Alt);
		}

		using (doc.Rueckgaengigverlauf())
		{
			// All old files go first, so that a new name can never hit a file still to be renamed.
			foreach (var (teppich, _, _) in aenderungen) teppich.DateiLoeschen(true);
			for (int a = 0; a < aenderungen.Count; a++)
			{
				var (teppich, alt, neu) = aenderungen[a];
				Update(teppich, alt, neu, doc, lage, gruppen[a], (Bool.True, TruePremise.No));
				if (bloecke[a] is not null) bloecke[a].Deleted = true;
				gruppen[a].Dispose();
			}
			TeppichMgr.LfdNrn.UndBezeichnungenAnLayer0XpropsSpeichern(lage, teppiche);
		}
		doc.Redraw(true);
		if (meldung) MsgBox.Inform(SprachenMgr.VorgangErfolgreichAbgeschlossen, thema);
	}

	/// <summary>
	/// The selected elements, in the order they were picked, get the numbers from <c>regel.anfangsnummer</c> on. Numbers
	/// held by other elements are skipped, or with <c>regel.vorhandeneErsetzen</c> taken over, and those elements then get
	/// numbers after the highest one in use.
	/// </summary>
	private static void LfdNrnUmnummerieren(ref int[] neueLfdNrn, UniqueList<int> ausgewaehlteLfdNrn, (int anfangsnummer, bool vorhandeneErsetzen) regel)
	{
		var alte = (int[])neueLfdNrn.Clone();
		var andere = new HashSet<int>(alte.Where(nr => !ausgewaehlteLfdNrn.Contains(nr)));
		var vergeben = new HashSet<int>();
		int nr = regel.anfangsnummer;
		foreach (var ausgewaehlt in ausgewaehlteLfdNrn)
		{
			int stelle = Array.IndexOf(alte, ausgewaehlt);
			if (stelle < 0) continue;
			if (!regel.vorhandeneErsetzen)
				while (andere.Contains(nr)) nr++;
			neueLfdNrn[stelle] = nr;
			vergeben.Add(nr++);
		}
		if (!regel.vorhandeneErsetzen) return;
		int naechste = Math.Max(alte.DefaultIfEmpty(0).Max(), vergeben.DefaultIfEmpty(0).Max()) + 1;
		for (int i = 0; i < alte.Length; i++)
			if (andere.Contains(alte[i]) && vergeben.Contains(alte[i]))
				neueLfdNrn[i] = naechste++;
	}

	/// <summary>The band status from the band check boxes: per band of the element '1' (active) or '0', ';'-separated.</summary>
	private string BandstatusAusKontrollkaestchen()
	{
		int bandanzahl = AktTep?.BandAnzahl() ?? 0;
		var aktiv = Enumerable.Repeat(true, bandanzahl).ToArray();
		foreach (var cb in gbBands.Controls.OfType<CheckBox>())
		{
			int index = int.Parse((string)cb.Tag) - 1;
			if (index < bandanzahl) aktiv[index] = cb.Checked;
		}
		return string.Join(Bandstelledaten.Schaltungszustand.Trenner, aktiv.Select(a => a ? '1' : '0'));
	}
}
}
