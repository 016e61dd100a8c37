/*
 * Finds, loads, edits and draws the reinforcement mats of a part. Mats are loaded as BamTeppich
 * objects from the files in each side's folder, either by running number or filtered by a number
 * list. They are changed by the roll symbol, rolling direction and band offset routines, then
 * checked and written back. Teppichbewehrungsblock builds a mat's graphics through a
 * Blockersteller in a fixed order: position, bars, bands, mass, then roll symbol or production
 * symbol, diagonals and labels. BlockErstellen then inserts a block reference whose extended
 * properties ("E", "plus", "Band", "Le", "BandStatus", "rollsymEccentric") are read back by
 * FindBlock, GetBamTeppich, IsBamElement and the selection helpers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows.Forms;
using Melmeren;
using RebarGroup;
using SharedVDraw;
using MiviTro.Geometry;
using MiviTro.Professional.Constants;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;

using M = System.Runtime.CompilerServices.MethodImplAttribute;
using O = System.Runtime.CompilerServices.MethodImplOptions;

namespace ZalbeVel
{
	static partial class TeppichMgr
	{
		/// <summary>
		/// The name is the running numbers joined by the delimiter through the formatting buffer,
		/// followed by "_" and the side's string.
		/// </summary>
		internal static string Blockname(Lagenseite s,
																	  in Zahlzeichenformatierpuffer zzp,
																	  [Ermittlung("&")] ReadOnlySpan<char> trenner,
																	  params ReadOnlySpan<int> lfdnrn)
			=> $"{zzp.DSV(trenner, lfdnrn)}_{s.ToStr()}";

		/// <summary>
		/// The number is zero-padded to three digits, so 7 becomes "007_" followed by the side
		/// folder name. Numbers from 1000 upward print in full. BlockErstellen adds "_PR" for
		/// production plans, so FindBlock does not find those blocks.
		/// </summary>
		public static string BlockName(LageDE lage, int lfdNr)
			=> $"{lfdNr:000}_{LagenMgr.Ordnername(lage)}";

		public static vdInsert FindBlock(LageDE lage, int lfdNr)
		{
			var blockname = BlockName(lage, lfdNr);
			var doc = Gl.Doc();
			using (var auswahl = new vdSelection())
			{
				// The selection is tied to the current document so that FilterSelect searches its
				// entities.
				auswahl.SetUnRegisterDocument(doc);
				using (var filter = new vdFilterObject())
				{
					filter.Blocks.AddItem(blockname);
					// Deleted inserts are filtered out. Only the first live insert of the named
					// block is returned, and null is returned when there is none or the first
					// match is not a vdInsert.
					filter.Deleted = 0;
					auswahl.FilterSelect(filter);
					return auswahl.Count > 0 ? auswahl[0] as vdInsert : null;
				}
			}
		}

		internal static int GetTeppichIndexFromXPropLayer0(vdDocument doc, string xpropertyName)
		{
			string lagKey = LagenMgr.Lage2CharsEN_AusLayername(null);
			ReadOnlySpan<char> anzahl = [.. lagKey.AsSpan(), .. "I"];
			var laysLayer = doc.Layer_0();
			// The count stored under the side key limits the search. A count of zero, or no stored
			// name equal to xpropertyName, returns -1.
			var anz = SharedVDraw.XProperties.GetXPropInt(laysLayer, lagKey);
			for (int i = 0;i < anz;i++)
			{
				// Names are stored under the plain key at each index, and a missing name reads as
				// the empty default. The matching index then supplies the number stored under the
				// key with "I" appended.
				if (SharedVDraw.XProperties.GetXPropStr(laysLayer, i, lagKey.AsSpan(), "") == xpropertyName)
				{
					return SharedVDraw.XProperties.GetXPropInt(laysLayer, i, anzahl);
				}
			}
			return -1;
		}

		internal static BamTeppich[] GetTeppiche(FileInfo[] btFiles)
		{
			// A null or empty list yields an empty array, so callers never receive null.
			if (btFiles.IsNullOrEmpty()) return Array.Empty<BamTeppich>();
			var ts = new BamTeppich[btFiles.Length];
			// One mat is created per file, in the order of the file list.
			for (int i = 0;i < btFiles.Length;i++) ts[i] = new BamTeppich(btFiles[i].FullName);
			return ts;
		}

		/// <summary>
		/// Files are read from the side folder only when none are passed in and the folder exists.
		/// Otherwise the passed list is used, and a null or empty one gives an empty array.
		/// </summary>
		[return: NotNull]
		internal static BamTeppich[] GetTeppiche(LageDE lage, FileInfo[] btFiles = null)
			=> btFiles.IsNullOrEmpty()
			&& new DirectoryInfo(Gl.AktuellesBauteil.Lagenordnerpfad(lage)).Identity(out var lagenOrdner).Exists
			? GetTeppiche(lagenOrdner.GetFiles(BamTeppich.DateiSuchmuster))
			: GetTeppiche(btFiles);

		internal static Span<BamTeppich> GetTeppiche(UniqueList<int> lfdNrn_filtrate, LageDE lage, FileInfo[] btFiles = null)
		{
			var ts = GetTeppiche(lage, btFiles).AsSpan();
			// An empty number filter returns every mat of the side unfiltered.
			if (ts.Length == 0 || lfdNrn_filtrate.Count == 0) return ts;
			var filter = lfdNrn_filtrate.AsSpan();
			var tsFiltered = new RemoveCollItemWrapper<BamTeppich>(ts, stackalloc int[1]);
			var tsDepth = tsFiltered.Depth;

			// The loop advances i only when it keeps a mat. WegschiebenAn moves the current mat
			// out and lowers Depth, so the next candidate lands at the same index.
			for (int i = 0;i < tsFiltered.Depth;)
			{
				var t = tsFiltered[i];
				if (!filter.Contains(t.LfdNr)) tsFiltered.WegschiebenAn(i);
				else i++;
			}
			// If nothing was moved out, the full span is returned. Otherwise the slice from
			// Standbereich is returned, which covers the mats whose number is in the filter.
			return tsDepth <= tsFiltered.Depth ? ts : ts[tsFiltered.Standbereich()];
		}

		internal static BamTeppich GetBamTeppich(int tepLfdNr, LageDE lage, FileInfo[] btFiles = null, bool ggfMelden = true)
		{
			// Without a file list, the side folder is searched with the mat search pattern.
			if (btFiles == null) btFiles = SystempfadMgr.SearchDirectory(Gl.AktuellesBauteil.Lagenordnerpfad(lage), BamTeppich.DateiSuchmuster, true);

			BamTeppich geladenesTeppich = null;
			if (!btFiles.IsNullOrEmpty())
				foreach (var fi in btFiles)
					if (Teppichbezeichnung.LeseLfdNrAusDatei(fi.FullName) == tepLfdNr)
					{
						geladenesTeppich = new BamTeppich(fi.FullName);
						break;
					}

			// The warning is shown only when no file matched and ggfMelden is set; the method
			// returns null in that case either way.
			if (geladenesTeppich == null && ggfMelden)
				MsgBox.Warn($"{SprachenMgr.Element_Nr} {tepLfdNr} => null. {Environment.NewLine}{BamSprache.Uebersetzung(1324, "Aktualisieren")}!", "GetBamTeppich");

			return geladenesTeppich;
		}

		public static BamTeppich GetBamTeppich(vdInsert ins, int lfdNr = -1, LageDE lage = 0)
		{
			// A number of -1 means the number is read from the insert's "E" property.
			if (lfdNr == -1) lfdNr = SharedVDraw.XProperties.GetXPropInt(ins, "E");
			// A side that is none or all gives null without searching. Otherwise, every file in
			// the side folder is handed on as the candidate list.
			return lage.IsKeineOrAlle() ? null
				: GetBamTeppich(lfdNr, lage, new DirectoryInfo(Gl.AktuellesBauteil.Lagenordnerpfad(lage)).GetFiles(BamTeppich.DateiSuchmuster));
		}

		public static void ModifyBand(vdInsert ins, float newBandoffsetInDrawingUnit, BamTeppich t = null, string tepDateipfad = null)
		{
			// The new offset is stored on the insert first, so it stays there even if the mat
			// cannot be loaded below.
			SharedVDraw.XProperties.SetXPropDBL(ins, "Band", newBandoffsetInDrawingUnit);
			var lage = LagenMgr.Lage(ins);
			if (t == null) t = GetBamTeppich(ins, -1, lage);
			if (t == null)
			{
				MsgBox.Warn($"Invalid Element. {Environment.NewLine}{BamSprache.Uebersetzung(1324, "Aktualisieren")}!", "ModifyBand");
				return;
			}
			// In imperial drawings the value in drawing units is converted to millimetres and
			// rounded before being stored on the mat; in metric it is used unchanged.
			var newOff = Gl.AktuellesProjekt.UsingImperialSystem()
				? Bandoffset.Runden(newBandoffsetInDrawingUnit * Einheiten.FLT_FactorInToMm)
				: newBandoffsetInDrawingUnit;
			t.Bandoffset0 = t.Bandoffset0.NeuesMit(newOff);

			if (tepDateipfad == null) t.SchreibeAlleDateien();
			else BamTeppich.UpdateDateizeile(tepDateipfad, newOff.ToString(), 3);

			// The check returns the bars, bands and bar mass, which are passed on so the redraw
			// does not compute them again.
			t.Check(out var bars, out var bands, out var stMass);

			var styles = new Teppichgrafikkonturstile(Gl.Doc());
			Teppichbewehrungsblock(ins.Document, t, styles, null, 1, false, bars, bands, stMass);
			// The new block is built before the old insert is marked deleted.
			ins.Deleted = true;
		}

		internal static bool SetzeRollsymboldaten(vdDocument doc)
		{
			// Editing is limited to the Manual phase; the method still returns true, so the caller
			// sees no failure.
			if (Gl.AktuelleBamlayerphase != Bamlayerkenner.Manual)
			{
				MsgBox.Inform(SprachenMgr.InDieserPhaseIsDasObjektNichtAenderbar, SprachenMgr.MELMEREN_Element);
				return true;
			}
			var lage = LagenMgr.Lage((string)null);
			var verschiebung = BamSprache.Uebersetzung(862, "Rollsymbol Verschiebung");
			var ausrollrichtungAendern = BamSprache.Uebersetzung(1323, "Ausrollrichtung ändern");
			var thema = $"{verschiebung} | {ausrollrichtungAendern}";
			var lfdNrn = LfdNrnAbfragen(doc, lage, thema, out var elmtGrps);
			elmtGrps ??= new vdSelection();
			using (elmtGrps)
			{
				if (lfdNrn.Count == 0) return true;

				// NaN stands for "no offset entered". A value outside
				// GrenzAchsenMittenabweichungsanteil is also reset to NaN, so it counts as not
				// entered.
				var rmAntPt = doc.GetBenutzerZahl<float>(Rollsymboldaten.GrenzAchsenMittenabweichungsanteil.Bereichsatz("", " ... "), verschiebung + " → " + SprachenMgr.Uebersetzung(260, "Offset Abstand") + ":", float.NaN);
				if (!float.IsNaN(rmAntPt))
					if (!Rollsymboldaten.GrenzAchsenMittenabweichungsanteil.Miteinschliesst(rmAntPt)) rmAntPt = float.NaN;
				var ausRollRi = doc.GetBenutzerBool(SprachenMgr._0Nein_1Ja, $"{ausrollrichtungAendern}?").Identity(out var ausRollRiUserinput).ValueOr();
				// At least one change is required: a valid offset share or a change of rolling
				// direction.
				if (float.IsNaN(rmAntPt) && !ausRollRi)
				{
					MsgBox.Inform(SprachenMgr.Eingabefehler, thema);
					return true;
				}
				bool bandlayBeibehalten;
				// Keeping the band layout is asked about only when the rolling direction is
				// changed.
				if (ausRollRi) bandlayBeibehalten = doc.GetBenutzerBool(SprachenMgr._0Nein_1Ja, $"{ausrollrichtungAendern} → {BamSprache.Uebersetzung(1875, "Bandlayout beibehalten; Anpassung nur bei Bedarf.")}?").ValueOr();
				else bandlayBeibehalten = false;
				var teppiche = GetTeppiche(lfdNrn, lage);
				if (teppiche.Length == 0)
				{
					MsgBox.Inform(SprachenMgr.EsGibtKeineElementeAusrufzeichen(), thema);
					return true;
				}
				// When the user picked bar groups, LfdNrnAbfragen returns no selection, so the
				// groups of this layer are loaded and narrowed to the chosen numbers before being
				// used as replacements.
				if (elmtGrps.Count == 0) using (var stgn = StabgruppeMgr.GetStabgruppenNachLayer(lage, false)) { stgn.RemoveItems(sg => !lfdNrn.Contains(sg.GetXPropInt("E"))); elmtGrps.AddRange(stgn); }
				// The interval value is built even from NaN; it is only put on mats when an offset
				// was entered.
				var msp = new VorzeichensintervallStelle<float>(rmAntPt);
				var chPosGrps = new List<BamStabgruppe>();
				var xFactor = doc.IsInImperialUnits() ? Einheiten.FLT_FactorMmToIn : 1f;
				foreach (var t in teppiche)
				{
					if (!float.IsNaN(rmAntPt)) t.RollsymbolachsenMittenabweichungsanteil = msp;
					if (ausRollRi)
					{
						// bandlayBeibehalten is passed both as the band-offset flag and as the
						// feasibility-check flag. That makes Herstellbar current only when the
						// layout is kept, which is the only case where it is read.
						RollrichtungUmkehren(t, doc, lage, bandlayBeibehalten, elmtGrps, bandlayBeibehalten);
						if (bandlayBeibehalten && !t.Herstellbar)
						{
							var altesBandoffset = t.Bandoffset0;
							NichtBamBewEinerLage nichtBamBew = null;
							// If the fix to two bands succeeds, the new offset is rounded,
							// converted to inches in imperial drawings, and pushed to the mat's
							// bar groups. If it fails, the previous offset is restored.
							if (t.FixBandOffsetZur2Baender(ref nichtBamBew, chPosGrps))
							{
								vdSelection tSgrpn = null;
								TeppichDlg.SetzeNeuesOffsetAnSgrpn((float)Bandoffset.Runden(t.Bandoffset0.Offset * xFactor), lage, ref tSgrpn, t.LfdNr);
							}
							else t.Bandoffset0 = altesBandoffset;
						}
					}
					// Each mat's file is written whether or not its rolling direction changed.
					t.Dateischreiben();
				}
				// The offset value is written to the bar groups only when the direction was not
				// changed.
				if (!ausRollRi)
					foreach (Stabgruppe sg in elmtGrps)
						sg.SetXPropZahl("rollsymEccentric", msp.Wert);
				CmdFuncsMgr.UpdateBewehrungsobjekte(doc);
				MsgBox.Inform(SprachenMgr.VorgangErfolgreichAbgeschlossen, thema);
				return true;
			}
		}

		/// <summary>
		/// Name and number go to the same index, which keeps the pairing that
		/// GetTeppichIndexFromXPropLayer0 relies on.
		/// </summary>
		internal static void LfdNrnUndBezeichnungenAnLayer0XpropsSpeichern(this BamTeppich t, int teppichIndexInCollection, ReadOnlySpan<char> keyBez, vdLayer layer, string keyLfdNr)
		{
			layer.SetXPropStr(teppichIndexInCollection, keyBez, t.Bez);
			layer.SetXPropInt(teppichIndexInCollection, keyLfdNr.AsSpan(), t.LfdNr);
		}

		[return: NotNull]
		internal static FileInfo[] GetTeppichDateien(LageDE lage, bool nachLfdNrSortieren = false)
		{
			try
			{
				var lagenordnerpfad = Gl.AktuellesBauteil.Lagenordnerpfad(lage);
				if (System.IO.Directory.Exists(lagenordnerpfad))
				{
					var fs = new DirectoryInfo(lagenordnerpfad).GetFiles(BamTeppich.DateiSuchmuster);
					if (fs != null)
					{
						if (nachLfdNrSortieren && fs.Length > 1)
							Array.Sort(Teppichbezeichnung.LfdNrnAusDateipfadExtrahieren(fs), fs);
						return fs;
					}
				}
			}
			catch { }
			return Array.Empty<FileInfo>();
		}

		internal static byte GetLageIndexInDateipfad(string teppichdateipfad, LageDE lage)
		{
			try
			{
				var fileName = Path.GetFileNameWithoutExtension(teppichdateipfad);
				var ix = fileName.LastIndexOf('_');
				if (ix < 0) return Gl.AktuellesBauteil.EinbauLageIndex(lage);
				// Only the single character after the last underscore is parsed. A name ending in
				// "_3" gives 3. A name without an underscore gives the part's installation index
				// for the side.
				return byte.Parse(fileName.AsSpan(ix + 1, 1));
			}
			catch (Exception ex) { MsgBox.InformError(ex, "GetLageIndexInDateipfad"); }
			return 0;
		}

		public static vdInsert BenutzerTeppichblockauswahl(string prompt = null, bool falscheAuswahlMelden = false)
			=> BenutzerTeppichblockauswahl(out gPoint _, prompt, falscheAuswahlMelden);

		public static vdInsert BenutzerTeppichblockauswahl(out gPoint geklickterPt, string prompt = null, bool falscheAuswahlMelden = false)
		{
			var fg = Gl.Doc().Benutzerauswahl(out geklickterPt, prompt ?? SprachenMgr.WaehlenSieDasElement_);
			var ins = fg as vdInsert;
			// If the picked object is a bar group, its block is looked up by side and number, so
			// picking a group also selects its mat.
			if (ins == null && fg is Stabgruppe sg)
			{
				var sgLfdNr = sg.ElemLfdNr();
				if (LaufendeNr<int>.IsValid(sgLfdNr)) ins = FindBlock(LagenMgr.Lage(sg.Layer.Name), sgLfdNr);
			}
			// Anything that is not an insert with a "plus" property counts as a wrong pick. It
			// prints a message, optionally shows a dialog, and returns null.
			if (ins == null || !IsBamElement(ins))
			{
				var txt = BamSprache.Uebersetzung(1349, "Das war kein Element!");
				Gl.print(txt);
				if (falscheAuswahlMelden) MsgBox.InformError(txt, SprachenMgr.MELMEREN_Element);
				return null;
			}
			return ins;
		}

		public static vdInsert BenutzerTeppichblockauswahl(out int lfdNr, string prompt, bool falscheAuswahlMelden = false)
		{
			var i = BenutzerTeppichblockauswahl(prompt, falscheAuswahlMelden);
			// With no pick, or with no "E" property, the number is -1.
			lfdNr = i?.GetXPropInt("E", -1) ?? -1;
			return i;
		}

		public static gPoint Teppichort(vdSelection stabgruppen, float stabQuerrichtungsInklination = float.NaN)
		{
			var matDieText_InMiviTroDrawingKoord = Matrix.Identity;
			// Four corner slots are reserved on the stack for each bar group.
			Span<Punkt> eckpunkte = stackalloc Punkt[stabgruppen.Count * 4];

			using (var enkk = new gPoints(4))
			{
				Matrix matDieRe_InMiviTroDrawingKoord = null;

				var numI = 0;
				foreach (Stabgruppe sg in stabgruppen)
				{
					// Each call refills the four outer corners and updates the text matrix. The
					// last value left in that matrix transforms the final point.
					sg.AussenknotenImBezugAufSchleifentreffer0wcs(ref matDieRe_InMiviTroDrawingKoord, enkk, ref matDieText_InMiviTroDrawingKoord);
					var ziel = eckpunkte.Slice(numI, 4);
					enkk.ToPunkte(ref ziel);
					numI += 4;
					enkk.RemoveAll();
				}
			}

			// The rectangle bounds all corners without rotation, and its lower-left corner is the
			// default position.
			var rechtOhneRotation = new Rechteck(eckpunkte, 0d);
			var ort = rechtOhneRotation.UntenLinks();

			if (!float.IsNaN(stabQuerrichtungsInklination))
			{
				var ObenR = rechtOhneRotation.ObenRecht();
				var teppEckenVek = ort.VektorZu(ref ObenR);
				var stabquerrich = new Vektor(stabQuerrichtungsInklination, true);
				// If the diagonal from lower left to upper right, projected on the bar cross
				// direction and normalised, differs from that direction by more than 0.001, the
				// upper-right corner is used instead.
				if (!teppEckenVek.ProjektionAuf(ref stabquerrich).Item1.Normiert().Equals(ref stabquerrich, 0.001))
					ort = ObenR;
			}

			return matDieText_InMiviTroDrawingKoord.Transform(ort.TOgPoint());
		}

		public static bool RollrichtungUmkehren(vdInsert ins, bool bandlayoutbeibehalten = false)
		{
			var lage = LagenMgr.Lage(ins);
			var lfdnr = ins.GetXPropInt("E");
			var t = GetBamTeppich(lfdnr, lage, null);
			if (t == null)
			{
				MsgBox.Warn($"Element {lfdnr} = null", BamSprache.Uebersetzung(1323, "Ausrollrichtung ändern"));
				return false;
			}
			var doc = ins.Document;
			// Bar groups are reset before the reversal, and the method returns false without any
			// change when the mat cannot be loaded.
			ObnoRio_.ResetStabgruppen(t, lfdnr, doc, lage);

			// Transformation
			Microsoft.CodeAnalysis.Optional<Punkt> neuerOrt = default;
			t.RollrichtungUmkehren(ref neuerOrt, bandlayoutbeibehalten);

			// Neu erstellen
			var lay = LayerMgr.Get(Bamlayerkenner.BarGroups, lage, doc);
			using var elmtGrps = doc.GetObjects(lay.Name.ToZeichenfolge(), ["Stabgruppe"]);
			// The old bar groups of this mat on the bar-group layer are marked deleted before the
			// reversed groups are created.
			foreach (Stabgruppe sg in elmtGrps) if (sg.GetXPropInt("E") == lfdnr) sg.Deleted = true;

			StabgruppenErstellen(t, doc.IsInImperialUnits());
			t.Check(out var bars, out var bands, out var stMass);
			Teppichbewehrungsblock(doc, t, new Teppichgrafikkonturstile(doc), skalierfaktorGrafik: 1, bars: bars, bands: bands, gesamtstabmasse: stMass);

			// The new block is drawn before the files are written and before the old insert is
			// marked deleted.
			t.SchreibeAlleDateien();
			ins.Deleted = true;
			doc.Redraw(true);
			return true;
		}

		internal static bool RollrichtungUmkehren(this BamTeppich teppich, vdDocument doc, LageDE lage,
			bool bandoffset0stelleUmkehren,
			vdSelection zuErsetzendeTeppichstabgruppe = null,
			bool zurHerstellbarkeitPruefen = false)
		{
			if (teppich == null)
			{
				MsgBox.Warn($"{SprachenMgr.Element} = null", BamSprache.Uebersetzung(1323, "Ausrollrichtung ändern"));
				return false;
			}

			ObnoRio_.ResetStabgruppen(teppich, teppich.LfdNr, doc, lage);
			Microsoft.CodeAnalysis.Optional<Punkt> neuerOrt = default;
			teppich.RollrichtungUmkehren(ref neuerOrt, bandoffset0stelleUmkehren);
			// Bar groups are replaced only when a selection is passed. Without one, only the mat
			// object is reversed.
			if (zuErsetzendeTeppichstabgruppe != null)
			{
				foreach (Stabgruppe sg in zuErsetzendeTeppichstabgruppe)
				{
					var (xp, lfdNr) = sg.XPropGanzzahl<int>("E", false, 0);
					if (lfdNr == teppich.LfdNr)
					{
						sg.Deleted = true;
						// Clearing the "E" value on a deleted group stops it from matching this
						// mat's number in later searches.
						if (xp != null) xp.PropValue = (byte)0;
					}
				}
				StabgruppenErstellen(teppich, doc.IsInImperialUnits());
			}
			// The feasibility check updates the mat's state; its results are discarded here.
			if (zurHerstellbarkeitPruefen) teppich.Check(out _, out _, out _);
			return true;
		}

		internal static bool RollrichtungUmkehren(this BamTeppich t, vdDocument doc, LageDE lage) => RollrichtungUmkehren(t, doc, lage, false);

		public static void MeldeBamTeppichNichtGefunden(int lfdNr = 0, string anhang = "")
		{
			scoped ReadOnlySpan<char> nr = default, extra = default;
			if (LaufendeNr<int>.IsValid(lfdNr))
			{
				// The buffer holds "(", up to 11 characters for an int (enough for -2147483648)
				// and ")". For the number 42, nr becomes "(42)".
				Span<char> puffer = stackalloc char[1 + 11 + 1];
				var i = 0;
				puffer[i++] = '(';
				var zahl = Zahlen_.ToSpan_Invariant(lfdNr, puffer.Slice(i));
				i += zahl.Length;
				puffer[i++] = ')';
				nr = puffer.Slice(0, i);
			}
			// A non-empty appendix is followed by a line break in the message; a null or empty one
			// adds nothing.
			if (!anhang.IsNullOrEmpty())
			{
				var zeilenumbruch = Environment.NewLine.AsSpan();
				Span<char> ee = stackalloc char[anhang.Length + zeilenumbruch.Length];
				anhang.CopyTo(ee);
				zeilenumbruch.CopyTo(ee.Slice(anhang.Length));
				extra = ee;
			}
			MsgBox.Inform($"{SprachenMgr.MELMEREN_Element}{nr} → {SprachenMgr.ObjektNichtGefunden()}{extra}", SprachenMgr.MELMEREN_Element);
		}

		public static Bool3states ModifyTeppich(vdInsert ins)
		{
			// Outside the Manual phase, or with no insert, the method returns Undefined without
			// opening the dialog.
			if (Gl.AktuelleBamlayerphase != Bamlayerkenner.Manual || ins == null)
				return Bool3states.Undefined;
			var f1 = new TeppichDlg(ins);
			SharedVDraw.XProperties.SetXPropBool(ins, "Rnow", false);
			var lage = LagenMgr.Lage(ins);
			// The dialog receives the numbers registered on layer 0 for the insert's side as
			// occupied numbers.
			f1.BesetzteLfdNr = TeppichMgr.LfdNrn.AusLayer0Xprop(lage);
			f1.TopMost = true;
			f1.ShowDialog();
			// The method returns True once the dialog closes, whatever the user did in it.
			return Bool3states.True;
		}

		public static bool IsBamElement(vdInsert ins) => ins.HasXProp("plus");

		public static bool IsBamElement(vdInsert ins, out int lfdNr)
		{
			if (IsBamElement(ins))
			{
				lfdNr = ins.GetXPropInt("E", -1);
				return true;
			}
			lfdNr = -1;
			return false;
		}

		public static vdInsert Teppichbewehrungsblock(vdDocument doc, BamTeppich t, Teppichgrafikkonturstile styles,
																Teppichgrafiklayer layers = null,
																double skalierfaktorGrafik = 1,
																bool prodplan = false,
																OrthoStab[] bars = null,
																OrthoBand[] bands = null,
																double gesamtstabmasse = -1)
		{
			var zeiEinheitfa = skalierfaktorGrafik;
			// For imperial drawings the graphics factor is multiplied by the millimetre-to-inch
			// factor, and the block's "Band" value is scaled with it.
			if (doc.IsInImperialUnits()) zeiEinheitfa *= Einheiten.FactorMmToIn;

			// [0] Initialisierung
			var lageEnum = (LageDE)t.ILage;
			var layersInternesObjekt = false;
			// Layers created here are disposed of after the insert. Layers passed in by the caller
			// are left to the caller.
			if (layers == null)
			{
				layers = new Teppichgrafiklayer(doc, lageEnum, prodplan);
				layersInternesObjekt = true;
			}
			var bb = new Blockersteller(layers.MelmerenBlock, ObnoRio_.RollrichtungEV(t));

			// [1] Ort
			var (ort, bandsStatus, teppichAbmMM, _) = Teppichbewehrungsblock(bb, t, styles, layers,
				skalierfaktorGrafik, Faktor<double>.Zero, prodplan, bars, bands, gesamtstabmasse, true);

			// [2] Blockinsert
			var ins = BlockErstellen(t, layers, prodplan, zeiEinheitfa, lageEnum,
				bb, ort, bandsStatus, in teppichAbmMM);
			// In the Manual phase the bar layer is hidden after the block is built.
			if (Gl.AktuelleBamlayerphase == Bamlayerkenner.Manual)
				LayerMgr.SichtbarkeitUmschalten(Schaltzustand.Ausblenden,
					layers.MelmerenStab);

			// [3] Aufräumen
			if (layersInternesObjekt) layers?.Dispose();
			return ins;
		}

		public static unsafe (gPoint ort_KoorEVOben, string bandsStatus, Abmessungen<double> abMM, Melmeren.Index netzlinienbeschriftungenBlockIndex) Teppichbewehrungsblock(
			Blockersteller bb,
			BamTeppich t, Teppichgrafikkonturstile styles,
			Teppichgrafiklayer layers = null,
			double skalierfaktorGrafik = 1,
			Faktor<double> rollsymbolGrafikfaktorModifikationsbeiwert = default,
			bool prodplan = false,
			OrthoStab[] bars = null,
			OrthoBand[] bands = null,
			double gesamtstabmasse = -1,
			bool nebenBeschriftungen = true)
		{
			var doc = bb.Doc;
			// [0] Initialisierung
			bool istImperial = default;
			// The graphics factor is kept together with a unit factor, which becomes
			// millimetre-to-inch in imperial drawings. Its product scales the frame, the
			// dimensions and the diagonals.
			var sKTepBin_InEinheit = new Grafikfaktor<double>(skalierfaktorGrafik, 1);
			if (doc.IsInImperialUnits())
			{
				istImperial = true;
				sKTepBin_InEinheit = new Grafikfaktor<double>(sKTepBin_InEinheit.Skalierung, Einheiten.FactorMmToIn);
			}
			var zeichnungsintervall = new EinheitenMLT(doc.IsInImperialUnits());

			var layIstInternesObj = false;
			var lageEnum = (LageDE)t.ILage;
			if (layers == null)
			{
				layers = new Teppichgrafiklayer(doc, lageEnum, prodplan);
				layIstInternesObj = true;
			}

			// [1] Einfügestelle
			var ort_KoorEVOben = Positionierungsdaten(t, prodplan, sKTepBin_InEinheit.Produktwert,
				out var offsetSymbolStandardanfangpunkt__koorSys2Evo,
				out var symbolstandardeingpktUrsprng__kooSys2_2_Evo);
			// Only non-production imperial positions are scaled by the unit factor here.
			if (istImperial && !prodplan) ort_KoorEVOben.Mal(sKTepBin_InEinheit.Einheiten);

			// [2] Stäbe
			if (bars == null) bars = t.GetStaebeImLTKS(out var _, out var _);
			// Bar drawing produces per-group data and a diagonal flag, which band drawing, the
			// diagonals and the group labels use later, so this step must come first.
			StaebeZeichnen_(t, layers, prodplan, bars, symbolstandardeingpktUrsprng__kooSys2_2_Evo,
				sKTepBin_InEinheit, bb,
				out var stabgruppendaten, out var diagonaleHinzufuegen);

			// [3] Bänder
			bands ??= t.GetBandsImLTKS(bars);
			// Mass uses the passed bar mass when it is positive; otherwise it is computed.
			var masseTeppich = BandProd(t, bars, bands, gesamtstabmasse, istImperial);
			var maszstabnenner = Gl.AktuellesBauteil.Maszstabnenner(prodplan);
			BaenderZeichnen(t, styles, layers, prodplan, bands, sKTepBin_InEinheit, symbolstandardeingpktUrsprng__kooSys2_2_Evo,
				bb, diagonaleHinzufuegen, maszstabnenner, out var bandsStatus);

			var rahmen = t.Rahmen().KoordinatenMal(sKTepBin_InEinheit.Produktwert);
			var rollsymbol = prodplan
				? null
				: new Rollsymboldaten(t, rahmen, sKTepBin_InEinheit, Gl.AktuellesBauteil.BenutzerRollsymbolfaktor1_3,
					rollsymbolGrafikfaktorModifikationsbeiwert,
					Gl.AktuellesBauteil.Typ.HasFlag(MelmerenArten.Naturfaserbewehrung));
			// This returns the mat size in drawing units and, through the out value, in
			// millimetres; the production symbol uses the millimetre values.
			var teppichAbmInEinheit = TeppichAbmessungen(t, sKTepBin_InEinheit.Einheiten, out var teppichAbmMM);
			// Diagonals, and the StabgruppenBeschriften step that needs them, are only drawn when side labels are
			// requested.
			var diagonalen = nebenBeschriftungen
				? StabgruppendiagonalenZeichnen(t, layers, sKTepBin_InEinheit.Produktwert, bb, symbolstandardeingpktUrsprng__kooSys2_2_Evo, stabgruppendaten)
				: null;
			// The index stays at its invalid default for production plans, where no symbol
			// attribute layout is inserted.
			var symbolAttrBlkLayoutsgeom_index = Melmeren.Index.DefaultUngueltig();
			if (prodplan)
				rollsymbol = Produktionsrollsymbol(styles, istImperial, sKTepBin_InEinheit.Produktwert, bb, ort_KoorEVOben, maszstabnenner, in teppichAbmMM);
			else
				symbolAttrBlkLayoutsgeom_index = rollsymbol.EinfuegenIn(bb, doc, t, styles, layers,
					zeichnungsintervall, sKTepBin_InEinheit,
					offsetSymbolStandardanfangpunkt__koorSys2Evo, rahmen,
					(teppichAbmInEinheit, masseTeppich), nebenBeschriftungen).Item2;
			// Group labels are drawn only when diagonals were drawn, that is, when side labels are
			// requested.
			if (diagonalen != null)
				StabgruppenBeschriften(t, styles, prodplan, layers, istImperial, sKTepBin_InEinheit, diagonalen, bb, stabgruppendaten);
			rollsymbol.Dispose();
			if (layIstInternesObj) layers.Dispose();
			return (ort_KoorEVOben, bandsStatus, teppichAbmInEinheit, symbolAttrBlkLayoutsgeom_index);
		}

		[Deprecated_("Nutzt NeuerTeppich")]
		public static BamTeppich NeuerTeppich_Alt(LageDE lage, int lfdNr, float erstesBandoffset,
			VorzeichensintervallStelle<float> rollsymbolachsenMittenabweichung = default,
			vdSelection sgrpn = null, string lageordnerpfad = null)
		{
			var bauteil = Gl.AktuellesBauteil;
			// The mat gets the side, the part type and a first band offset. Running number, side
			// letter, installation rank and part and project names are then set on it.
			var t = new BamTeppich((int)lage, 0, bauteil.Typ, "", "")
			{
				Bandoffset0 = new Bandoffset(erstesBandoffset)
			};
			t.PlusRichtungSign = '-';
			t.LfdNr = lfdNr;
			ReadOnlySpan<char> lageBz = LagenMgr.Ordnername(lage);
			t.LageSeitenBezDE = lageBz[0..1].ToChar();
			t.ILage = (byte)lage;
			t.LageEinbaurangstelle = bauteil.EinbauLageIndex(lage, out var offsetLageEinbaurangstelle);
			t.OffsetLageEinbaurangstelle = offsetLageEinbaurangstelle;
			t.Bearbeiter = bauteil.Bearbeiter;
			t.Bauteilbez = bauteil.Vollname;
			t.Projektbez = Gl.AktuellesProjekt.Vollname;
			t.RollsymbolachsenMittenabweichungsanteil = rollsymbolachsenMittenabweichung;
			t.Bezeichnung();
			// The bar groups are copied one by one. Any exception shows an error and returns null,
			// leaving behind a mat without a file.
			if (!sgrpn.IsNullOrEmpty())
			{
				t.Ort = Teppichort(sgrpn).ToPunkt();
				CollectionExts.EnsureCapacityToAdd(t.Stabgruppen, sgrpn.Count);
				using var pnts = new gPoints(4);
				foreach (Stabgruppe sgr in sgrpn)
				{
					try
					{
						sgr.Aussenknoten(pnts);
						t.StabgruppeAppend(Stabgruppe.BamStabgrp(pnts, Stabgruppe.IsVert(), sgr.Dmsr(),
							sgr.Manzuf(), sgr.Stababstand(150), true, sgr.Zusatzbeschriftung(),
							sgr.Verlegungskategorie()));
						pnts.DisposeItems();
					}
					catch (Exception ex)
					{
						MsgBox.Stop("StabgruppeAppend", ex, BamSprache.Fehler_);
						return null;
					}
				}
				// The copied groups are converted into the mat's coordinate system after all of
				// them have been appended.
				BamStabgruppe_.TransformToLTKoord(t.Stabgruppen, t);
			}
			// A write failure only shows a message; the mat is still returned.
			if (!t.Dateischreiben(lageordnerpfad ?? (lageordnerpfad = bauteil.Lagenordnerpfad(lage))))
				MsgBox.Show($"Error writting {{0}} element", lfdNr);
			return t;
		}

		public static BamTeppich NeuerTeppich(LageDE lage, int lfdNr, float erstesBandoffset,
			VorzeichensintervallStelle<float> rollsymbolachsenMittenabweichung = default,
			vdSelection sgrpn = null, string lageordnerpfad = null, bool schreibeTeppichdatei = true)
		{
			var bauteil = Gl.AktuellesBauteil;
			var lageNr = (int)lage;
			var t = new BamTeppich(lageNr, 0, bauteil.Typ, "", "")
			{
				Bandoffset0 = new Bandoffset(erstesBandoffset)
			};

			t.PlusRichtungSign = '-';
			t.LfdNr = lfdNr;
			t.LageSeitenBezDE = LagenMgr.Ordnername(lage).AsSpan().Slice(0, 1).ToChar();
			t.ILage = lageNr;
			t.LageEinbaurangstelle = bauteil.EinbauLageIndex(lage, out var offsetLageEinbaurangstelle);
			t.OffsetLageEinbaurangstelle = offsetLageEinbaurangstelle;
			t.Bearbeiter = bauteil.Bearbeiter;
			t.Bauteilbez = bauteil.Vollname;
			t.Projektbez = Gl.AktuellesProjekt.Vollname;
			t.RollsymbolachsenMittenabweichungsanteil = rollsymbolachsenMittenabweichung;
			t.Bezeichnung();
			// Bar groups are taken over through Redefine with the inch-to-millimetre factor, and
			// only when a selection is given.
			if (!sgrpn.IsNullOrEmpty()) Redefine(t, sgrpn, lage, Einheiten.FactorInToMm, false);
			// Writing the file is optional, so a mat can be built in memory only.
			if (schreibeTeppichdatei)
				if (!t.Dateischreiben(lageordnerpfad ?? bauteil.Lagenordnerpfad(lage)))
					MsgBox.Show($"Error writting {{0}} element", lfdNr);
			return t;
		}

		internal static bool BandoffsetAnpassen(BamTeppich teppich, BamTeppich[] teppiche, LageDE lage, bool imperial, string lagenordner,
			out bool offsetAusAktuellenUeberstaendeBereitsVersucht,
			float vorschlagMindestbandoffset0 = float.NaN,
			Indexfolge grenze = default)
		{
			var xBreite = teppich.Breite();
			// The middle offset is the average of the first offset and the overhang at the far
			// end, rounded. An offset of 40 with a far-end overhang of 60 gives 50.
			var bandoffsetMitte = ((teppich.Bandoffset0 + teppich.UeberstandAmAnderenEnde(xBreite)) * 0.5f).Gerundet();
			offsetAusAktuellenUeberstaendeBereitsVersucht = false;
			var offset_minus1versuchMachen = true;
			Bandoffset bskk;
			// A proposed minimum larger than the middle value takes priority. Otherwise the middle
			// value is tried, and the out flag records that the current overhangs were used.
			if (!float.IsNaN(vorschlagMindestbandoffset0) && vorschlagMindestbandoffset0 > (float)bandoffsetMitte)
			{
				bskk = teppich.Bandoffset0.NeuesMit(vorschlagMindestbandoffset0);
				var ndUst0 = BamTeppich.UeberstandAmAnderenEnde(bskk.Offset, BamTeppich.Bandanzahl((float)bskk, xBreite), xBreite);
				// Der Überstand ist zu kurz?
				if (bskk - 1e-06f > ndUst0 && BamTeppich.TryPopOneBand(bskk, xBreite, out var einEinzelbandGespart))
				{
					bskk = einEinzelbandGespart; offset_minus1versuchMachen = false;
					ndUst0 = BamTeppich.UeberstandAmAnderenEnde(bskk.Offset, BamTeppich.Bandanzahl((float)bskk, xBreite), xBreite);
				}
				// When the new offset and the far-end overhang are about equal within the length
				// tolerance, the offset is only rounded; otherwise it is averaged with the
				// overhang.
				bskk = Zahlen_.EqualsApprox(ndUst0, (float)bskk, (float)BamGlo.Einstell.LaengenmaszGenakt.AbsToleranz) ? bskk.Gerundet() : ((bskk + ndUst0) * 0.5f).Gerundet();
			}
			else { bskk = bandoffsetMitte; offsetAusAktuellenUeberstaendeBereitsVersucht = true; }
			var erfolgte = BandoffsetVersuchen(teppich, lage, imperial, lagenordner, (float)bskk);
			// A second attempt with one band fewer is made only when the first attempt failed and
			// no band was removed earlier.
			if (!erfolgte && offset_minus1versuchMachen && BamTeppich.TryPopOneBand(bskk, xBreite, out Bandoffset ausgespart))
				erfolgte = BandoffsetVersuchen(teppich, lage, imperial, lagenordner, (float)ausgespart);
			return erfolgte;
		}

		internal static bool BandoffsetVersuchen(BamTeppich teppich, LageDE lage, bool imperial, string lagenordner, float versuchsoffset)
		{
			// The offset is applied only when it passes the first-offset check and the mat check
			// reports no error. Otherwise the previous offset is restored and false is returned.
			if (!BamTeppich.ErstesBandoffsetOK(versuchsoffset)) return false;
			var bandoffsetGespeicherteZwischensicherung = teppich.Bandoffset0;
			teppich.Bandoffset0 = teppich.Bandoffset0.NeuesMit(versuchsoffset);
			if (!teppich.Check(out _, out _, out _).Any(Aufgabenbericht.IsFehler))
			{
				// The offset put on the bar groups is converted to inches and rounded in imperial
				// drawings; the mat file keeps millimetres.
				var symboleinf = imperial ? (teppich.Bandoffset0 * Einheiten.FLT_FactorMmToIn).Gerundet() : teppich.Bandoffset0;
				vdSelection sgrpn = null;
				TeppichDlg.SetzeNeuesOffsetAnSgrpn((float)symboleinf, lage, ref sgrpn, teppich.LfdNr);
				teppich.Dateischreiben(lagenordner, false);
				return true;
			}
			teppich.Bandoffset0 = bandoffsetGespeicherteZwischensicherung;
			return false;
		}

		internal static UniqueList<int> LfdNrnAbfragen(vdDocument doc, LageDE lage, string thema, out vdSelection sgrpn)
		{
			var abfrage = SprachenMgr.Objektname_Pfeil_WaehlenSieDieObjekte(SprachenMgr.MELMEREN_Elemente);
			sgrpn = null;
			// Cancel yields an empty list. Any answer other than No takes all groups of the layer
			// and returns them through sgrpn. No asks the user to pick groups.
			var ja = MsgBox.AlleJaOrAuswaehlenNeinFragen(Gl.MdiParent, abfrage, thema);
			if (ja == DialogResult.Cancel) return [];
			vdSelection sgrpn_2 = ja != DialogResult.No
				? sgrpn = StabgruppeMgr.GetStabgruppenNachLayer(lage, false)
				: doc.GetBenutzerauswahlen(abfrage);

			var lfdNrn = LfdNrn.AusXprops(sgrpn_2, true);
			if (lfdNrn.Count == 0) MsgBox.Inform(BamSprache.Uebersetzung(1646, "Objekt nicht gefunden"), thema);
			// A user selection is disposed of here. A layer selection is returned through sgrpn
			// for the caller to dispose of.
			if (sgrpn == null && sgrpn_2 != null) sgrpn_2.Dispose();
			return lfdNrn;
		}

		[M(O.AggressiveInlining)]
		internal static vdInsert BlockErstellen(BamTeppich t, Teppichgrafiklayer layers, bool prodplan, double grafikMalEinheitsfaktor, LageDE lage,
				Blockersteller bb,
				gPoint ort, string bandsStatus, in Abmessungen<double> zeiEinheitTeppichAbm)
		{
			// Production blocks get "_PR" appended, so they do not collide with the plan block of
			// the same mat.
			var blockName = BlockName(lage, t.LfdNr); if (prodplan) blockName += "_PR";
			var b = bb.Blockreferenz(layers.MelmerenBlock, blockName, ort);
			b.SetXPropStr("Ty", "BAMEL");
			// "E" carries the running number that GetBamTeppich, the selection helpers and the
			// bar-group lookups read back.
			b.SetXPropInt("E", t.LfdNr);
			b.SetXPropBool("plus", t.PlusRichtung && !prodplan);
			// The band offset is stored scaled by the graphics and unit factor and rounded,
			// matching the value ModifyBand writes.
			b.SetXPropFLT("Band", Bandoffset.Runden(t.Bandoffset0.Offset * (float)grafikMalEinheitsfaktor));
			b.SetXPropDBL("Le", zeiEinheitTeppichAbm.Laenge);
			b.SetXPropStr("BandStatus", bandsStatus);
			b.SetXPropZahl("rollsymEccentric", t.RollsymbolachsenMittenabweichungsanteil.Wert);
			return b;
		}

		[M(O.AggressiveInlining)] internal static double BandProd(BamTeppich t, OrthoStab[] bars, OrthoBand[] bands, double masseStaebe, bool isImperial)
		{
			// A bar mass of zero or less means "not known", so it is computed from the bars.
			if (masseStaebe <= 0) masseStaebe = t.Bewehrungsmasse(bars.AsSpan());
			var gesamtstabmasse = BamTeppich.GesamtMasse<OrthoBand>(masseStaebe, bands, out _, 2);
			// In imperial drawings the total is multiplied by a fixed factor.
			if (isImperial) gesamtstabmasse *= 2.204622745513916;
			return gesamtstabmasse;
		}

		[M(O.AggressiveInlining)] internal static Abmessungen<double> TeppichAbmessungen(BamTeppich t, double einheitsfaktor, out Abmessungen<double> abmMM)
		{
			var netzeinhmostlindifer = BamMaszlinien.Nachkommastellenanzahl();
			var aussenmasse = t.Aussenmasze();
			// Width and length in millimetres and in units are packed into one vector, so all four
			// are rounded in a single call.
			var abmessungen = System.Runtime.Intrinsics.Vector256.Create(
					aussenmasse.Breite, aussenmasse.Laenge,
					aussenmasse.Breite * einheitsfaktor, aussenmasse.Laenge * einheitsfaktor);
			// Rounding uses the decimal count from BamMaszlinien. With 1 decimal the scale is 10,
			// so 1234.56 becomes 1234.6.
			var aMbcdsBCD = SIMD.GerundetOhneExponentialbereichsnachkommastellenEinhalbfallkontrolle(in abmessungen, System.Runtime.Intrinsics.Vector256.Create(Math.Pow(10, netzeinhmostlindifer)));
			abmMM = new Abmessungen<double>(aMbcdsBCD[0], aMbcdsBCD[1]);
			return new Abmessungen<double>(aMbcdsBCD[2], aMbcdsBCD[3]);
		}

		[M(O.AggressiveInlining)]
		internal static vdLine[] StabgruppendiagonalenZeichnen(BamTeppich t, Teppichgrafiklayer layers, double grafikMalEinheitsfaktor, Blockersteller bb, Matrix transMat,
			(string stabedangabe, byte stababstandgerundetOhneEinheiten, vdColor farbe)[] stabgruppendaten)
		{
			// There is one line per bar group, in group order, so index i matches
			// stabgruppendaten[i].
			var stabEckPtn = new vdLine[t.AnzahlStabgruppen];
			for (int i = 0;i < stabEckPtn.Length;i++)
			{
				var dgl = stabEckPtn[i] = ObnoRio_.Diagonale(t, i, grafikMalEinheitsfaktor, transMat);
				bb.AddEnt(layers.MelmerenStab, dgl, false);
				var tsg = t.Stabgruppen[i];
				dgl.PenColor = stabgruppendaten[i].farbe;
				// Single-bar groups are marked deleted but stay in the array, which keeps the
				// indices aligned for the labels.
				if (tsg.Stabanzahl == 1) dgl.Deleted = true;
			}
			return stabEckPtn;
		}

		internal static double StababstandInZollRunden(double stababstand) => Flaechenbew.AbstandRunden(stababstand * Einheiten.FactorMmToIn);

		internal static Rollsymboldaten Produktionsrollsymbol(Teppichgrafikkonturstile styles, bool isImperial,
								   double grafikMalEinheitsfaktor, Blockersteller bb, gPoint ort, double layoutMassstab,
								   in Abmessungen<double> teppichAbmMM)
		{
			// All layout lengths are converted to model units by the layout scale and multiplied
			// by the inch factor in imperial drawings.
			var cal = isImperial ? Einheiten.FactorMmToIn : 1;
			// The lower-right corner of the geometry drawn so far anchors the production roll
			// symbol.
			var teppichEckPtn = bb.Begrenzungsgeom.LowerRight();

			bb.AddBlock(null, Rollsymboldaten.Blocknamen.Item5, ort, 1 * cal, 0d);
			// The 15-unit layout offset places the lower dimension line and also sets up the roll
			// symbol; the 8-unit offset places the right dimension line.
			var kanOffLyLayoutMas2ModellMas = Planlayout.LayoutmaszToModellmasz(15f, layoutMassstab) * cal;
			var kanOffLyLayoutMa002ModellMa = Planlayout.LayoutmaszToModellmasz(8f, layoutMassstab) * cal;
			var langLayoutMa2ModellMa = Planlayout.LayoutmaszToModellmasz(10f, layoutMassstab) * cal;
			var offRadlinnNubsLay2Modeloffc = new Punkt(Planlayout.LayoutmaszToModellmasz(3f, layoutMassstab) * cal, Planlayout.LayoutmaszToModellmasz(2f, layoutMassstab) * cal);

			var rAnfngPlsTtel = Planlayout.LayoutmaszToModellmasz(10d, layoutMassstab) * cal;
			var rollsymbol = new Rollsymboldaten(teppichAbmMM, teppichEckPtn, kanOffLyLayoutMas2ModellMas, isImperial, rAnfngPlsTtel, 1);

			Maszlinien(grafikMalEinheitsfaktor, bb, rollsymbol, kanOffLyLayoutMas2ModellMas, teppichAbmMM, kanOffLyLayoutMa002ModellMa);

			bb.AddLine(null, rollsymbol.Anfang, rollsymbol.RadsTangentenpt).PenColor = Bamlayerkenner.FarbeRollsymbol;
			// The symbol block at the tangent point is rotated a quarter turn past the label
			// angle.
			bb.AddBlock(null, Rollsymboldaten.Blocknamen.Item2, rollsymbol.RadsTangentenpt, 1 * cal, rollsymbol.Beschriftungswinkel + Math.PI / 2);

			// Start- und Endstabhinweise
			Stabhinweise(styles, bb, ort, langLayoutMa2ModellMa, in offRadlinnNubsLay2Modeloffc, rollsymbol, layoutMassstab, cal);

			return rollsymbol;
		}

		internal static void Maszlinien(double grafikMalEinheitsfaktor, Blockersteller bb, Rollsymboldaten r, double untereTeppichkante_UntereMaszlinie, in Abmessungen<double> teppichAbmMM, double rechteTeppichkante_RechteMaszlinie)
		{
			var teppichEcken = bb.Begrenzungsgeom;

			var untMaszk = teppichEcken.LowerLeft();
			// The length dimension runs from the lower-left to the upper-right corner. It is
			// offset along the label-height direction and its text is the length in millimetres.
			bb.AddDim(null, untMaszk, teppichEcken.UpperRight(), untMaszk - (gPoint)(r.BeschriftungshoehenrichtEV * untereTeppichkante_UntereMaszlinie), 0, grafikMalEinheitsfaktor).dimText = teppichAbmMM.Laenge.ToStringEN();

			var kOffMazG2EndeEnduuEVU = teppichEcken.UpperRight();
			// The width dimension is rotated a quarter turn and offset along the rolling
			// direction; its text is the width in millimetres.
			bb.AddDim(null, teppichEcken.LowerLeft(), kOffMazG2EndeEnduuEVU, kOffMazG2EndeEnduuEVU - (gPoint)(r.RollrichtungEV * rechteTeppichkante_RechteMaszlinie), Math.PI / 2, grafikMalEinheitsfaktor).dimText = teppichAbmMM.Breite.ToStringEN();
		}

		internal static void Stabhinweise(Teppichgrafikkonturstile styles, Blockersteller bb, gPoint ort, double offsetAeussersterStabtext, in Punkt offsetInnersterStabtext, Rollsymboldaten rollsymbol, double layoutMassstab, double einheitsfaktor)
		{
			#region Rollenbezeichnungen

			// The text height is 2 layout units times the unit factor, converted to model units;
			// half of it also offsets the rolling-direction label.
			var rbzL_atlkiddUnten = Planlayout.LayoutmaszToModellmasz(2d * einheitsfaktor, layoutMassstab);
			var t00 = bb.AddText(null, SprachenMgr.Ausrollrichtung, rollsymbol.Anfang - (gPoint)(rollsymbol.BeschriftungshoehenrichtEV * rbzL_atlkiddUnten * 0.5), rbzL_atlkiddUnten, 0d, styles.Textstil);
			t00.SetColor(6);
			t00.HorJustify = VdConstHorJust.vdAlignRight;
			t00.VerJustify = VdConstVerJust.vdAlignBaseLine;

			// The outer-bar note is placed at the lower-right x, shifted against the rolling
			// direction, and at the insertion point's y. It is rotated a quarter turn.
			var a0IH = new gPoint((bb.Begrenzungsgeom.LowerRight() - (gPoint)(rollsymbol.RollrichtungEV * offsetAeussersterStabtext)).x, ort.y);
			var t01 = bb.AddText(null, BamSprache.Uebersetzung(357, "Äußerster Stab (Ende der Rollenherstellung)"), a0IH, rbzL_atlkiddUnten, Math.PI / 2, styles.Textstil);
			t01.HorJustify = VdConstHorJust.vdAlignLeft;

			// The inner-bar note is placed at the lower-left x shifted along the rolling
			// direction, and at the insertion point's y shifted along the label-height direction.
			var b0Bewehrticke = new gPoint((bb.Begrenzungsgeom.LowerLeft() + (gPoint)(rollsymbol.RollrichtungEV * offsetInnersterStabtext.X)).x, (ort + (gPoint)(rollsymbol.BeschriftungshoehenrichtEV * offsetInnersterStabtext.Y)).y);
			t01.SetColor(6);
			var t02 = bb.AddText(null, BamSprache.Uebersetzung(358, "Innerster Stab (Beginn der Rollenherstellung)"), b0Bewehrticke, rbzL_atlkiddUnten, Math.PI / 2, styles.Textstil);
			t02.HorJustify = VdConstHorJust.vdAlignLeft;
			t02.SetColor(6);
			#endregion
		}
	}
}
