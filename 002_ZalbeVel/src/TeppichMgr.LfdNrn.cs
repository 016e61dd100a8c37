/*
 * Keeps track of the running numbers of the mats on each layer side. The numbers are read from and
 * written to extended properties on layer 0 of the current document, taken from the "E" property
 * of bar groups, or read out of the mat files in a side's folder. On layer 0, the side key from
 * LagenMgr.BewehrungsLagen2CharENStr holds the entry count. At index i, that same key holds the
 * mat's name and the key with "I" appended holds its number. AusLayer0Xprop and Aendern read this
 * layout, and UndBezeichnungenAnLayer0XpropsSpeichern rewrites it. LagenDurchnummerieren renumbers
 * every layer in installation order, with each layer continuing from the previous one's last
 * number.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Melmeren;
using SharedVDraw;
using ValueCollections;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;

namespace ZalbeVel
{
	static partial class TeppichMgr
	{
		/// <summary> ##### <b>MelmeRen LfdNrn</b> ##### </summary>
		public static class LfdNrn
		{
			public static int[] AusLayer0Xprop(LageDE lage)
			{
				// The count call must run first, because it hands out the key and the layer-0
				// object that the fill step needs; a stored count of zero gives an empty array.
				var r = new int[AnzahlAusLayer0Xprop(lage, out var lagKey, out var layer0)];
				FuellenAusLayerXproperties(lagKey, layer0, r);
				return r;
			}

			/// <summary>
			/// <para><paramref name="lagen2CharEN"/> (Out): Lage im Format (Two Chars).</para>
			/// <para><paramref name="layer0"/> (Out): Das Layer-0-Objekt im aktuellen Dokument.</para>
			/// </summary>
			public static int AnzahlAusLayer0Xprop(LageDE lage, out string lagen2CharEN, out vdLayer layer0)
			{
				// The same key names the count property and, with "I" appended, the indexed number
				// entries. For a key "AB", the count sits under "AB" and the numbers sit under
				// "ABI" at index 0 … count-1.
				var laysLayer = (layer0 = Gl.Doc().Layer_0()); lagen2CharEN = LagenMgr.BewehrungsLagen2CharENStr(lage);
				return laysLayer.GetXPropInt(lagen2CharEN);
			}

			public static void FuellenAusLayerXproperties(string lagen2CharEN, vdLayer quelle, Span<int> lfdNrnContainer)
			{
				// The indexed number key is built on the stack. A key "AB" becomes "ABI", which is
				// what UndBezeichnungenAnLayer0XpropsSpeichern writes through keyLfdNr.
				ReadOnlySpan<char> anzahl = [.. lagen2CharEN.AsSpan(), .. "I"];
				// The span's length decides how many indices are read, so the caller must size it
				// from the stored count, as AusLayer0Xprop does.
				for (int i = 0;i < lfdNrnContainer.Length;i++)
					lfdNrnContainer[i] = quelle.GetXPropInt(i, anzahl);
			}

			/// <summary> Sucht von aussen übergebenen <paramref name="targetNr"/>. </summary>
			/// <param name="lage">Die Teppichseite.</param>
			/// <param name="neueNr">Die von aussen übergebene Ersatznummer.</param>
			/// <returns>Ob der Operation erfolgreich war.</returns>
			public static bool Aendern(int targetNr, LageDE lage, int neueNr)
			{
				// This is a linear search over the stored entries. Only the first entry equal to
				// targetNr is replaced, so later duplicates keep the old value. The name stored
				// under the plain key is left unchanged. The method returns false when the count
				// is zero or nothing matches.
				var lfdNrnCount = AnzahlAusLayer0Xprop(lage, out var lage2CharEN, out var quelle);
				ReadOnlySpan<char> anzahl = [.. lage2CharEN.AsSpan(), .. "I"];
				for (int i = 0;i < lfdNrnCount;i++)
					if (quelle.GetXPropInt(i, anzahl) == targetNr)
					{
						quelle.SetXPropInt(i, anzahl, neueNr);
						return true;
					}
				return false;
			}

			public static UniqueList<int> AusXprops(vdSelection quellen, bool sortieren = true)
			{
				// A null selection yields an empty list rather than an exception.
				if (quellen == null) return [];
				// Capacity is sized to the selection count, the most entries that can be added.
				var ll = new UniqueList<int>(quellen.Count);
				foreach (vdFigure vdFigi in quellen)
				{
					var qLay__XPropLaufendeNr = vdFigi.GetXPropInt("E");
					// Bar groups whose "E" value fails LaufendeNr<int>.IsValid, for example
					// because the property is absent, are skipped and contribute no number.
					if (LaufendeNr<int>.IsValid(qLay__XPropLaufendeNr)) ll.Add(qLay__XPropLaufendeNr);
				}
				if (sortieren) ll.Sort();
				return ll;
			}

			/// <summary>
			/// <para>Liefert die laufenden Nummern der Stabgruppen von <paramref name="lage"/>, wenn
			/// <paramref name="stabgruppen"/> null ist.</para>
			/// </summary>
			public static UniqueList<int> AusStabgruppenXProps(LageDE lage, vdSelection stabgruppen = null, bool sortieren = true)
			{
				// When the method loads the selection itself, it disposes of it after reading. A
				// selection passed in by the caller is left for the caller to dispose of.
				bool intern = false;
				if (stabgruppen == null)
				{
					stabgruppen = StabgruppeMgr.GetStabgruppenNachLayer(lage, true);
					intern = true;
				}
				var r = AusXprops(stabgruppen, sortieren);
				if (intern) stabgruppen.Dispose();
				return r;
			}

			/// <summary>
			/// Without startNr the search for a free number begins at 1. The numbers in use are
			/// returned through besetzteLfdNrn and passed as a span to NxtFreieLfdNr along with the
			/// sorting flag.
			/// </summary>
			public static int NaechsteFreieNrBzglStabgruppenXProps(LageDE lage, [Optional] LaufendeNr<int>? startNr, out UniqueList<int> besetzteLfdNrn, bool sortieren = true)
				=> Teppichbezeichnung.NxtFreieLfdNr((besetzteLfdNrn = AusStabgruppenXProps(lage, null, sortieren)).AsSpan(), startNr ?? (LaufendeNr<int>)1, sortieren);

			internal static TColl AusTeppichdateien<TColl>(LageDE lage, bool justOne = false, string[] btFiles = null)
				 where TColl : ICollection<int>, new()
			{
				var lagOrdnPfad = Gl.AktuellesBauteil.Lagenordnerpfad(lage);
				var lfdNrn = new TColl();

				// A missing side folder yields an empty collection without touching the file list.
				if (!Directory.Exists(lagOrdnPfad)) return lfdNrn;

				try
				{
					// The folder is listed only when no file list is passed in.
					if (btFiles.IsNullOrEmpty()) btFiles = Directory.GetFiles(lagOrdnPfad, BamTeppich.DateiSuchmuster);

					int zuSchauende;
					// With justOne, at most the first file is read, or none when the folder is
					// empty.
					if (justOne) zuSchauende = Math.Min(1, btFiles.Length);
					else zuSchauende = btFiles.Length;
					lfdNrn.TryEnsureCapacityToAdd(zuSchauende);

					for (int i = 0;i < zuSchauende;i++)
					{
						var lfdnr = Teppichbezeichnung.LeseLfdNrAusDatei(btFiles[i]);
						if (LaufendeNr<int>.IsValid(lfdnr)) lfdNrn.Add(lfdnr);
					}
				}
				catch (Exception ex) { MessageBox.Show(ex.Message, "AusTeppichdateien"); }
				return lfdNrn;
			}

			/// <summary> Erneuert das Layer-0-xProperty für <paramref name="lage"/>. </summary>
			/// <param name="lage">Die Planseite, für die die Teppichlaufendenummern ermittelt werden.</param>
			/// <param name="btFiles">Optional: Die Teppichdateien von der Arbeitsstelle.</param>
			public static void UndBezeichnungenAnLayer0XpropsSpeichern(LageDE lage, FileInfo[] btFiles)
				=> UndBezeichnungenAnLayer0XpropsSpeichern(lage, TeppichMgr.GetTeppiche(lage, btFiles));

			/// <summary> Erneuert das Layer-0-xProperty für <paramref name="lage"/>. </summary>
			/// <param name="lage">Die Seite, für die die Teppiche gesetzt werden.</param>
			/// <param name="teps">Optional: Die Teppichliste.</param>
			public static void UndBezeichnungenAnLayer0XpropsSpeichern(LageDE lage, ReadOnlySpan<BamTeppich> teps = default)
			{
				// When no mats are passed in, they are loaded from the side folder. If there are
				// still none, the method returns and layer 0 is left unchanged.
				if (teps.IsNullOrEmpty() && ((teps = TeppichMgr.GetTeppiche(lage, null)).IsNullOrEmpty())) return;

				var lay0 = Gl.Doc().Layer_0();
				var keyBez = LagenMgr.BewehrungsLagen2CharENStr(lage);
				var keyLfdNr = keyBez + "I";

				// The count is written before the entries. Each mat then stores its name under
				// keyBez and its number under keyLfdNr at the same index i, so readers can pair
				// them by index up to the count.
				lay0.SetXPropInt(keyBez, teps.Length);
				for (int i = 0;i < teps.Length;i++)
					teps[i].LfdNrnUndBezeichnungenAnLayer0XpropsSpeichern(i, keyBez.AsSpan(), lay0, keyLfdNr);
			}

			/// <summary> Nummeriert die Elemente aller Lagen in Einbaureihenfolge durch. </summary>
			/// <param name="doc">Das aktuelle Dokument.</param>
			internal static bool LagenDurchnummerieren(vdDocument doc)
			{
				var thema = BamSprache.Uebersetzung(633, " Elemente umnummerieren");
				// Renumbering is allowed only in the Manual phase. Every other phase shows a
				// message and returns true.
				if (Gl.AktuelleBamlayerphase != Bamlayerkenner.Manual)
				{
					Meldungsbox.BaumansichtsknotenUngleich(SprachenMgr.ManuelleNachbearbeitung, thema);
					return true;
				}
				// Layer tree nodes are returned in installation order, and lagn holds the matching
				// side for each node at the same index.
				ReadOnlySpan<TreeNode> lagKnoss = BaumansichtMgr.LagenknotenInEinbaureihenfolge(out var tnWurzel, out var lagn);
				if (lagKnoss.IsNullOrEmpty()) return true;

				var neuerStarterlfdNr = (LaufendeNr<int>)1;
				// The offset buffer lives on the stack, with one slot per layer. It is disposed of
				// in the finally block even when renumbering throws.
				var lageflfdnrenOffset = ValueList<LaufendeNr<byte>>.FromBuffer(stackalloc LaufendeNr<byte>[lagKnoss.Length]);
				try
				{
					for (var i = 0;i < lagKnoss.Length;i++)
					{
						var knoGsEig = lagKnoss[i];
						var lag = lagn[i];

						// Child node 3 of the layer node is selected and the selection is forced
						// before the bar groups of that layer are prepared.
						Gl.MdiParent.Navigationsbaum.SelectedNode = knoGsEig.Nodes[3];
						BaumansichtMgr.KnotenauswaehlenErzwingen = true;

						var sgrpn = TeppichDlg.TeppichstabgruppenvorbereitungZurUmnummerierung(lag, out var lagKnocheSgrpNr, out var btFiles);
						// A null result stops renumbering for all remaining layers. An empty
						// result skips this layer without using up any numbers.
						if (sgrpn == null) break;
						if (sgrpn.Count == 0) continue;

						// Numbers are consecutive from the current start. Starting at 1, a layer
						// with 3 groups gets 1, 2, 3 and the next layer starts at 4; if that layer
						// has 2 groups it gets 4, 5, and the final start value becomes 6.
						ReadOnlySpan<int> neueLfdNrn = Zahlen_.Range(neuerStarterlfdNr.Wert, lagKnocheSgrpNr.Count, 1);
						TeppichDlg.Umnummerieren(
							doc, lag, sgrpn, lagKnocheSgrpNr, btFiles,
							Delegaten.TruePredikat_<int>, neueLfdNrn, false);
						// The value recorded for the report is the part's installation offset plus
						// the running number of layer index i, cast down to a byte.
						lageflfdnrenOffset.Add((LaufendeNr<byte>)(byte)(Gl.AktuellesBauteil.OffsetAufLageneinbaureihenfolge + ((Melmeren.Index)i).LaufendeNr));
						neuerStarterlfdNr = (LaufendeNr<int>)(neueLfdNrn.Last() + 1);
					}
					Gl.MdiParent.Navigationsbaum.SelectedNode = tnWurzel.Nodes[3];

					// The report appears only when at least one number was assigned. In the
					// example above the start value is 6, so the range shown is 1 ... 5.
					if ((int)neuerStarterlfdNr > 1)
					{
						Meldungsbox.ErfolgreicheVorgangsobjekteInformieren(thema,
							SprachenMgr.Bewehrungslagen, CollectionExts.AsSpanT<byte>(lageflfdnrenOffset.AsSpan()),
							("", $"{Environment.NewLine}{SprachenMgr.Elementnummer} {new Grenzwerte<int>(1, (int)neuerStarterlfdNr - 1).Bereichsatz("", " ... ")}.")
							);
					}
					return true;
				}
				finally
				{
					lageflfdnrenOffset.Dispose();
				}
			}
		}
	}
}
