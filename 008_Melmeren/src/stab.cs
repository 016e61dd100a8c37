/*
 * Keeps a layer's bars of constant cross coordinate, grouped into families. It cuts bars out of a
 * list along a polygon outline, fills reinforcement fields with bars, and writes or reads them as
 * a text file. It also aligns and rounds bar coordinates and checks the minimum spacing, using a
 * four-lane vector pre-scan on long sorted spans. Every instance method works on the shared Lage
 * and Stabfamilien fields. Several methods also reach the global BamGlo.Bauteil for layer folders,
 * parameters and bar fields.
 */
using System.Numerics;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics;
using System.Windows.Forms;
using static System.Runtime.InteropServices.MemoryMarshal;
using static System.Runtime.InteropServices.CollectionsMarshal;
using LinkDotNet.StringBuilder;

namespace Melmeren
{
	public sealed partial class Stabfeldfamilien : ICloneable<Stabfeldfamilien>
	{
		/// <summary>
		/// Each inner list is one family. Sort, StabkoordinatenRunden, MinStababstandOk and
		/// Dateischreiben handle each family on its own, in list order.
		/// </summary>
		public List<List<OrthoStab>> Stabfamilien;
		/// <summary>
		/// The layer index. ValidateAbstand builds its message and its vibrating-lane check from
		/// it, so the static overload sets it temporarily.
		/// </summary>
		internal int Lage;
		public List<Index> BFUmrFamilientrefferBeimGenerieren;
		// -------------------------------------------------
		public const string Dateiendung = ".mnt";
		/// <summary>
		/// Yields "*.mnt" as the search pattern, "MNT (*.mnt)|*.mnt" as the file-dialog filter and
		/// "Mono.mnt" as the file name inside a layer folder.
		/// </summary>
		public const string Dateisuchmuster = "*" + Dateiendung;
		public const string Dateiauswahlfilter = "MNT (*" + Dateiendung + ")|*" + Dateiendung;
		public const string Dateiname = "Mono" + Dateiendung;
		/// <summary>
		/// Header lines start with "C  ", family lines with "A  " and bar lines with "S   ". When
		/// reading, only the first character 'S' marks a bar line.
		/// </summary>
		private const string CommentPrefix = "C  ";
		private const string StabPraefix = "S   ";
		private const string FamilieStabanzahlPraefix = "A  ";
		/// <summary>
		/// Used both when writing coordinates to the file and in StabkoordinatenRunden, so rounded
		/// values and written values agree.
		/// </summary>
		public const MidpointRounding Stabkoordrundungsstrategie = MidpointRounding.AwayFromZero;
		// -------------------------------------------------
		#region CTOR's

		public Stabfeldfamilien()
		{
			this.Stabfamilien = this.Stabfamilien = new List<List<OrthoStab>>();
		}

		/// <summary>
		/// The given list becomes the single family as the same reference, so later changes to
		/// either are seen by both.
		/// </summary>
		public Stabfeldfamilien(int iLage, List<OrthoStab> staebe)
		{
			this.Lage = iLage;
			this.Stabfamilien = new List<List<OrthoStab>>(1)
			{
				staebe
			};
		}

		/// <summary>
		/// Stores the outer list as given. Clone relies on this to hand over its cloned list.
		/// </summary>
		public Stabfeldfamilien(int iLage, List<List<OrthoStab>> stabfamilien)
		{
			this.Lage = iLage;
			this.Stabfamilien = stabfamilien;
		}

		/// <summary>
		/// Without a folder path the instance stays empty. With one, Dateilesen fills it at once.
		/// </summary>
		public Stabfeldfamilien(int iLage, string? lageordnerpfad = null)
		{
			Lage = iLage;
			this.Stabfamilien = new List<List<OrthoStab>>();
			if (lageordnerpfad != null) Dateilesen(lageordnerpfad, iLage);
		}

		/// <summary>
		/// The enum value cast to int is the layer index. Bars are generated during construction.
		/// </summary>
		public Stabfeldfamilien(LageDE lage)
		{
			int iLage = (int)lage;
			this.Lage = iLage;
			this.Generieren(iLage, true, Bool.Yes, true);
		}
		#endregion CTOR's
		// -------------------------------------------------

		public int Stabfamilienanzahl => Stabfamilien?.Count ?? 0;

		/// <summary>
		/// Used by Dateischreiben to estimate the size of the text buffer.
		/// </summary>
		public int GesamtStabanzahl()
		{
			int staebeInMonoanzahl = 0;
			foreach (List<OrthoStab> stabfamilie in Stabfamilien!) staebeInMonoanzahl += stabfamilie.Count;
			return staebeInMonoanzahl;

		}

		/// <summary>
		/// Passes Lage and the result of the list's Clone extension to the list-taking constructor.
		/// </summary>
		public Stabfeldfamilien Clone()
			=> new(Lage, Stabfamilien.Clone());

		/// <summary>
		/// If ort lies within the current count, the existing family is returned. Otherwise
		/// EnsureIndex grows the outer list and a new empty family is stored at ort.
		/// </summary>
		public List<OrthoStab> StabfamilieOrNeue(Index ort)
		{
			if (ort < Stabfamilien.Count) return Stabfamilien[ort];
			Stabfamilien.EnsureIndex(ort);
			return Stabfamilien[ort] = [];
		}

		/// <summary>Die gesamte Stabfamilie eines Bewehrungsfeldpolygons.</summary>
		public List<OrthoStab>? Stabfamilie(Polygon container)
		{
			// Only the midpoint of each family's middle bar is tested. Empty families are skipped,
			// the first match wins, and null means no family lies in the polygon.
			foreach (List<OrthoStab> fam in this.Stabfamilien)
				if (fam.Count > 0)
					if (fam[fam.Mittelindex()].Mitte().IsInside(container.Knoten))
						return fam;
			return null;
		}
		// -------------------------------------------------

		private static class Vergleiche
		{
			public static Comparison<OrthoStab>? NachX, NachY;
		}
		/// <param name="quelle">Achtung: ausgeschnittene Staebe werden aus quelle entfernt!</param>
		/// <param name="stabrichtXSI">True für X-Richtung.</param>
		internal static unsafe List<OrthoStab> StaebeAusschneiden(Polygon poly, List<OrthoStab> quelle, bool stabrichtXSI)
		{
			// The bounding rectangle and its range along the bar direction are computed once for
			// all bars.
			Rechteck rahmBF = poly.Rahmen(0);
			Range bereichBF = rahmBF.Bereich(stabrichtXSI);
			bool polyIstRechteck = poly.IsRechteck();
			// The ray-casting helper is built once and reused for the quick inside test of every
			// bar.
			RayCastingTools rayCastPrüfer = new(poly.Knoten[0], poly, rahmBF);
			// One edge per polygon node, computed once on the stack for all bars.
			Span<Linie> kanten = stackalloc Linie[poly.Knoten.Length]; poly.Kanten(ref kanten, poly.Id);
			List<OrthoStab> ausgeschnitten = [];
			List<OrthoStab> schnittbildpuffer = [];
			// A two-slot buffer that StabRayingSpan refills for every bar, so at most two
			// intersection points are handled per bar.
			Span<Punkt> schnittPtSpeicher = stackalloc Punkt[2];
			// Picks the X or the Y coordinate of intersection points, matching the bar direction,
			// for TeilstaebeEinordnen.
			delegate*<Punkt, double> schnittPtKoordSelektor = stabrichtXSI ? &Punkt.XKoordSelektor : &Punkt.YKoordSelektor;

			// iStab only advances when a bar stays. After RemoveAt, the next bar moves into slot
			// iStab, and TeilstaebeEinordnen may also move iStab through its ref argument.
			for (int iStab = 0; iStab < quelle.Count; )
			{
				OrthoStab stab = quelle[iStab];

				#region Daten des durchzuschneidenden Stabes ermitteln
				bool wegschneidbarerStab = false;
				// A bar that the quick test finds wholly inside the polygon is cut out in one
				// piece.
				if (stab.IsLautEinfachemCheckIm(poly, polyIstRechteck, rahmBF, kanten, rayCastPrüfer)) wegschneidbarerStab = true;
				else
				{
					Span<Punkt> schnittPunkte = StabRayingSpan(kanten, stab, schnittPtSpeicher);
					if (schnittPunkte.Length > 0)
					{
						//Ecken zwingend an Stabstartendknoten übernehmen:
						Punkt stabstart = stab.Pmax();
						// Hits within 1 of a bar end count as that end, so a bar ending on an edge
						// is not split into a stub.
						Punkt stabziel = stab.Pmin();
						int iSchStart = Punkte_.IndexOf(schnittPunkte, in stabstart, 1d);
						int iSchZiel = Punkte_.IndexOf(schnittPunkte, in stabziel, 1d);

						// Exactly two hits that are both bar ends means the bar spans the field
						// from edge to edge, so it is cut out whole.
						if (schnittPunkte.Length == 2 && iSchStart > -1 && iSchZiel > -1)
							wegschneidbarerStab = true;
						else
						{
							// Snapping near-end hits to the exact end points makes the pieces end
							// at the true bar ends.
							if (iSchStart > -1) schnittPunkte[iSchStart] = stabstart;
							if (iSchZiel > -1) schnittPunkte[iSchZiel] = stabziel;

							// The pieces go into the reused schnittbildpuffer list.
							var einzelteileAusgeschnitten = stab.AufTeilenAn(schnittPunkte, schnittbildpuffer, true);
							// True when the first piece lies within the field's range along the
							// bar, with a tolerance of 2.
							bool stabAnStabanfangsiegelStarten = einzelteileAusgeschnitten.Count > 0 && einzelteileAusgeschnitten[0].LaengsSindZwischen(in bereichBF, 2d);
							// The bar is left untouched in one case only: a single hit, a single
							// piece and a first piece outside the field range. Otherwise a single
							// piece removes the whole bar, and several pieces are sorted by
							// TeilstaebeEinordnen.
							if (schnittPunkte.Length != 1 || einzelteileAusgeschnitten.Count != 1 || stabAnStabanfangsiegelStarten)
							{
								//kann man gänzlich rausschneiden
								if (einzelteileAusgeschnitten.Count == 1) wegschneidbarerStab = true;
								else TeilstaebeEinordnen(einzelteileAusgeschnitten, schnittPunkte, stabAnStabanfangsiegelStarten,
									quelle, ref iStab, schnittPtKoordSelektor, ausgeschnitten);
							}
						}
					}
				}
				#endregion Daten des durchzuschneidenden Stabes ermittelt

				#region Stab weg oder auf iStab weitermachen:
				if (wegschneidbarerStab)
				{
					ausgeschnitten.Add(stab);
					quelle.RemoveAt(iStab);
				}
				else iStab++;
				#endregion Stab weg oder auf iStab weitermachen:
			}

			// The source list has lost every bar returned here.
			return ausgeschnitten;
		}
		// -------------------------------------------------
		public List<Stab> GenerierenAusgerichtet(int iLage, Winkel<double> inklination, bool schreibDatei = true)
		{
			// -------------------------------------------------
			Lage = iLage;
			// -------------------------------------------------
			BamPolyfamilien<Bewehrungsfeld> bfams = BamGlo.Bauteil.Bewehrungsumrisse[iLage];
			// Spacing and diameter come from the layer's base reinforcement parameters and are the
			// same for every field family.
			BamLageGrundbewParams grundbewPar = BamGlo.Bauteil.Grundbew[iLage];
			double anderer_ds_widerRewrite_abstand = Flaechenbew.AbstandRunden(grundbewPar.Stababstand.Wert);
			float dmsr = grundbewPar.Dmsr;
			List<Stab> stabbes = new();
			foreach (BamPolyfamilie<Bewehrungsfeld> bewfam in bfams)
			{
				// Records the original hole count, so the rollover holes appended next can be
				// removed again once the fill has treated them as holes.
				Index bfaendernoetig = bewfam.Normalloecher.Count;
				bewfam.Normalloecher.AddRange(bewfam.Ueberrollloecher);
				var bewFlaechenpolys = bewfam.Normalloecher;
				Bewehrungsfeld umrisspoly = bewfam.Aussenumriss;
				// The spacing is rounded by Flaechenbew.AbstandRunden. The second fill argument is
				// passed as 0.
				double dsDiagsich = anderer_ds_widerRewrite_abstand, swirdIgnoriert = 0;
				Winkel<double> inklinat = inklination;
				Polygone loecher = bewFlaechenpolys; bool prüfeÜberstand = true; Rechteck rahmZurSchneidung = default;
				// The span views the returned list's backing array directly, without copying.
				Span<Linie> erzeugteStaebe = CollectionsMarshal.AsSpan(umrisspoly.FillLinesAusgerichtet(dsDiagsich, swirdIgnoriert, inklinat, loecher, prüfeÜberstand, in rahmZurSchneidung));
				if (!erzeugteStaebe.IsEmpty)
				{
					// Capacity is reserved once per family so the adds below do not regrow the
					// list.
					stabbes.EnsureCapacity(stabbes.Count + erzeugteStaebe.Length);
					ref Linie ptrInLinien = ref GetReference(erzeugteStaebe);
					// Each line becomes a Stab with the layer diameter, -1, false and the line's
					// length.
					for (int i = 0; i < erzeugteStaebe.Length; i++)
						stabbes.Add(new(dmsr, in Unsafe.Add(ref ptrInLinien, i), -1, false, Unsafe.Add(ref ptrInLinien, i).Laenge()));
				}
				//Überrolllöcher entfernen:
				bewFlaechenpolys.RemoveRange(bfaendernoetig, bewfam.Ueberrollloecher.Count);
			}
			// The file receives this instance's Stabfamilien. The Stab list returned below is not
			// part of it.
			if (schreibDatei) Dateischreiben(BamGlo.Bauteil.Lagenordnerpfad(iLage), iLage, BamGlo.Bauteil.Hauptbewehrung);
			return stabbes;
		}
		public void AddNGB(short iLage, Index ziel,
			Winkel<float> stabrichtungGrad, NichtGrundBewehrungEinerLage ngbew, BamLageGrundbewParams grundBew)
		{
			// The IsETA flag of the layer is passed on to every new bar.
			Lage = iLage; bool inkl_is_aetaOderSonst_isOhneVorzeichen = BamLage.IsETA(iLage);
			// The target family lives in the global bar fields of that layer, and is created empty
			// if ziel lies past the end.
			var fam = BamGlo.Bauteil.Stabfelder[iLage].StabfamilieOrNeue(ziel);
			foreach (NichtGrundBewehrung ngb in ngbew)
			{
				Polygon umriss = ngb.Umriss;
				Rechteck pruefstreifen = default;
				// Fills each outline at the rounded base spacing in the given direction, with no
				// holes.
				Span<Linie> stabpositionen = umriss.FillOrthoLines(
				Flaechenbew.AbstandRunden(grundBew.Stababstand.Wert),
				0d,
				stabrichtungGrad,
				null, null,
				false, in pruefstreifen, true, Bool.Yes).AsSpan();
				for (int i = 0; i < stabpositionen.Length; i++)
				{
					ref Linie stabpos = ref stabpositionen[i];
					// P0.X becomes the cross coordinate. P1.Y and P0.Y fill the next two
					// arguments, the same order DateiLies11 uses for the file's Laengsmax and
					// Laengsmin columns.
					fam.Add(new OrthoStab(
						ngb.Dmsr,
						stabpos.P0.X, stabpos.P1.Y, stabpos.P0.Y,
						inkl_is_aetaOderSonst_isOhneVorzeichen,
						gruppenId: -1, position: -1, stabIndexInGrp: default, markiert: false));
				}
			}
		}
		// -------------------------------------------------
		private bool DateiLies11(string? pfadLage, int iLage)
		{
			// An empty path falls back to the layer's own folder.
			if (String_.IsNullOrEmpty(pfadLage)) pfadLage = BamGlo.Bauteil.Lagenordnerpfad(iLage);
			// A missing folder or file returns false before any field is changed.
			if (!Directory.Exists(pfadLage)) return false;
			string pfadMnt = Path.Combine(pfadLage!, Dateiname);
			if (!File.Exists(pfadMnt)) return false;
			bool inkl_is_aeta = BamLage.IsETA(iLage);
			Lage = iLage; StreamReader leser = new(File.OpenRead(pfadMnt));
			// All families are replaced by one. Every bar read goes into it, whatever "A  " lines
			// the file holds.
			Stabfamilien = new(1) { new(0) };
			List<OrthoStab> os = Stabfamilien[0];
			try
			{
				//Version:
				String_.ReplaceFirst(leser.ReadLine(), CommentPrefix, String.Empty);
				//Lage:
				String_.ReplaceFirst(leser.ReadLine(), CommentPrefix, String.Empty);
				//Bewehrungsquelle:
				String_.ReplaceFirst(leser.ReadLine(), CommentPrefix, String.Empty);
				//Anzahl:
				int stabanz = String_.ReplaceFirst(leser.ReadLine(), CommentPrefix, String.Empty).Trim().ParseGanzzahl(0);
				// Of the four header lines only the fourth value is used, and only to reserve
				// capacity.
				if (stabanz > 0) os.EnsureCapacity(stabanz);
				// Lines that do not start with 'S', such as family lines, are read and skipped.
				char iStabPraefix = StabPraefix[0];
				while (!leser.EndOfStream)
				{
					string regel = leser.ReadLine();
					// Splitting on single spaces and dropping empty entries gives "S", cross, min,
					// max and diameter at indices 0 to 4. Unparsable values become 0.
					string[] einzelWerte = regel.Split(BamGlo.EinLeerzeichenArr, StringSplitOptions.RemoveEmptyEntries);
					//Stab-Zeile:
					if (regel[0] == iStabPraefix) os.Add(new(
						Zahlen_.Parse<float>(einzelWerte[4], 0f),
						Zahlen_.Parse<double>(einzelWerte[1], 0d), Zahlen_.Parse<double>(einzelWerte[3], 0d), Zahlen_.Parse<double>(einzelWerte[2], 0d),
						inkl_is_aeta, gruppenId: -1, position: -1, default, false));
				}
				leser.Close(); return true;
			}
			catch (Exception exc)
			{
				// Errors are shown in a message box and reported as false. Bars read before the
				// error stay in the single family.
				MessageBox.Show(exc.Message, "Stabfeldfamilien Dateilesen");
				return false;
			}
		}
		public bool Dateischreiben(string? lagenOrdnerpfad, int iLage, Bewehrungsquellen genArt)
		{
			try
			{
				// lagenordnerpfadDefault und Fehlerprüfung:
				if (String_.IsNullOrEmpty(lagenOrdnerpfad))
					lagenOrdnerpfad = BamGlo.Bauteil.Lagenordnerpfad(iLage);
				// The preparation reports failure by returning an exception, which is rethrown so
				// the catch below handles it.
				if (SystempfadMgr.VorbereitungNeuesDateischreibens(lagenOrdnerpfad,
						Stabfeldfamilien.Dateiname, out string filepath) is Exception exc) throw exc;
				//Puffer ab 100000 Zeichen auf dem Heap:
				int geschaetzterBedarf = 59 + 82 * GesamtStabanzahl();
				var sb = new ValueStringBuilder(geschaetzterBedarf > 100000 ? new char[geschaetzterBedarf] : stackalloc char[geschaetzterBedarf]);
				int _ = sb.Capacity;
				{//Header schreiben:
					(int iLage, Bewehrungsquellen genArt, Stabfeldfamilien familien) kopf = (iLage, genArt, this);
					AppendHeader(in kopf, ref sb);
				}
				// One 36-character buffer is shared by every number formatted for the bar lines.
				Span<char> pufferzeile = stackalloc char[36];
				foreach (var stabfamilie in this.Stabfamilien)
					AppendStabfamilie(stabfamilie.AsSpan(), ref sb, pufferzeile);
				// The text is written as ASCII in a single call.
				File.AppendAllText(filepath, sb.AsSpan(), System.Text.Encoding.ASCII);
				sb.Dispose(); return true;
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.Message, "Stabfeldfamilien Dateischreiben");
				return false;
			}
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static ValueStringBuilder AppendStabfamilie(ReadOnlySpan<OrthoStab> span, ref ValueStringBuilder sb, Span<char> zahlzeichenpuffer)
		{
			// Each family starts with an "A  " line giving its bar count, followed by one line per
			// bar.
			sb.AppendLine(FamilieStabanzahlPraefix + span.Length);
			ref OrthoStab pichtnaxStab = ref GetReference(span);
			for (int i = 0; i < span.Length; i++)
				AppendStabzeile(Unsafe.Add(ref pichtnaxStab, i), ref sb, zahlzeichenpuffer);
			return sb;
		}
		#region statisch

		[Ermittlung("auszurichtendeQuerentfernung sollte bereits durch StabquerAusrichtungstoleranzOK geprüft sein.")]
		public static void Ausrichten(Span<OrthoStab> staebe, [Absolutwert] double auszurichtendeQuerentfernung,
			bool bereitsInQuerSortiert = false, Bool _sortiereTrefferNachLaengsmin = Bool.No)
		{
			// A non-positive tolerance leaves the span untouched.
			if (auszurichtendeQuerentfernung <= 0) return;
			if (!bereitsInQuerSortiert) staebe.Sort(OrthoLinie.QuerComparison);
			var sortiereTrefferNachLaengsmin = Logikstatus_.IsTrue(_sortiereTrefferNachLaengsmin);
			// Each outer step starts a group at bar i. The inner loop takes later bars while their
			// Quer is at most the tolerance above the group start, not above the previous bar.
			// With a tolerance of 5, Quer values 100, 103 and 106 give the groups {100, 103} and
			// {106}.
			for (int i = 0; i < staebe.Length; i++)
			{
				OrthoStab zuAnzupassenderStab = staebe[i];
				Index selektierteListenstelle = i++;
				for (; i < staebe.Length; i++)
				{
					OrthoStab staebeLoop = staebe[i];
					if (!(staebeLoop.Quer - zuAnzupassenderStab.Quer <= auszurichtendeQuerentfernung)) break;
					staebeLoop.Quer = zuAnzupassenderStab.Quer;
				}
				// Steps back so the outer i++ lands on the first bar outside the group, which
				// starts the next group.
				i--;
				// Optionally sorts each group by Laengsmin, but only when CountTo yields a valid
				// count.
				if (sortiereTrefferNachLaengsmin && (selektierteListenstelle.CountTo((Index)i) is { Wert: var ausrVerschnittAnz } && Anzahl<int>.IsValid(ausrVerschnittAnz)))
					staebe.Slice(selektierteListenstelle, ausrVerschnittAnz).Sort(OrthoLinie.LaengsminComparison);
			}
		}
// -------------------------------------------------
		public void Sort(Comparison<OrthoStab> comparison)
		{
			foreach (List<OrthoStab> fam in this.Stabfamilien)
				fam.Sort(comparison);
		}
// -------------------------------------------------
		public void StabkoordinatenRunden()
		{
			foreach (List<OrthoStab> fam in this.Stabfamilien)
				Linien_.Runden(fam.AsReadOnlySpan(), BamStabfelder.StabkoordsAnzNkommast, Stabkoordrundungsstrategie);
		}
// -------------------------------------------------
		public bool MinStababstandOk(out AngabewertOrNaN<double> fehlerabstand, bool staebeBereitsInQuerSortiert = false)
		{
			// Sorting by Quer puts spacing neighbours next to each other. The first family that
			// fails ends the check, and its offset is reported.
			if (!staebeBereitsInQuerSortiert) this.Sort(OrthoLinie.QuerComparison);
			fehlerabstand = AngabewertOrNaN<double>.Defaultinstanz;
			for (int i = 0; i < this.Stabfamilien.Count; i++)
				if (!MinStababstandOk(this.Stabfamilien[i].AsSpan(), out fehlerabstand, out _))
					return false;
			return true;
		}

		public static bool MinStababstandOk([Ermittlung("Sortiert analog zu QuerZweustufigeSelektoren")] ReadOnlySpan<OrthoStab> quer_laengsminSortierten,
			out AngabewertOrNaN<double> fehlerhafterAbstand, out Indexfolge fehlerquelle)
		{
			fehlerhafterAbstand = AngabewertOrNaN<double>.Defaultinstanz;
			// Empty spans and single bars cannot violate the spacing.
			if (quer_laengsminSortierten.Length <= 1) { fehlerquelle = Indexfolge.DefaultUngueltig(); return true; }
			ref OrthoStab hostab = ref GetReference(quer_laengsminSortierten);
			Toleranzschwelle<double> minAbstand = BamTeppich.Stababstandpruefungsdaten();
			Index pruefstart = 0;
			// Only long spans with 256-bit hardware support use the pre-scan. It compares four
			// Quer values at a time and runs the exact pairwise check only for windows where some
			// lane falls below the threshold.
			if (Vector256.IsHardwareAccelerated && quer_laengsminSortierten.Length > 100)
			{
				OrthoStab stab0 = Unsafe.Add(ref hostab, 0);
				OrthoStab stab1 = Unsafe.Add(ref hostab, 1);
				OrthoStab stab2 = Unsafe.Add(ref hostab, 2);
				OrthoStab stab3 = Unsafe.Add(ref hostab, 3);
				Vector256<double> querwerte = Vector256.Create(stab0.Quer, stab1.Quer, stab2.Quer, stab3.Quer);
				// The three ++i below plus the loop's i++ move one window of four per step. The i
				// + 3 bound keeps those reads inside the span.
				for (int i = 4; i + 3 < quer_laengsminSortierten.Length; i++)
				{
					OrthoStab neuerStab = Unsafe.Add(ref hostab, i);
					if (Vector256.LessThanAny(SIMD.Linksgerueckt(in querwerte, neuerStab.Quer) - querwerte, Vector256.Create(minAbstand.Schwelle)))
					{
						// The exact check covers bars i - 4 through i, the previous window and the
						// new bar. A non-NaN offset is a violation.
						if (!double.IsNaN((double)(fehlerhafterAbstand = MinAbstand_StabfaehrgNachZweitstufigerSortierungPruefen(ref hostab, i - 4, in minAbstand, i + 1,
							out fehlerquelle)))) return false;
					}
					// Remembers where the last window began, so the scalar pass below checks from
					// there to the end.
					pruefstart = i;
					stab0 = neuerStab;
					stab1 = Unsafe.Add(ref hostab, ++i);
					stab2 = Unsafe.Add(ref hostab, ++i);
					stab3 = Unsafe.Add(ref hostab, ++i);
					querwerte = Vector256.Create(stab0.Quer, stab1.Quer, stab2.Quer, stab3.Quer);
				}
			}

			fehlerhafterAbstand = MinAbstand_StabfaehrgNachZweitstufigerSortierungPruefen(ref hostab, pruefstart, in minAbstand, quer_laengsminSortierten.Length,
				out fehlerquelle);
			// NaN means no neighbouring pair was too close.
			return double.IsNaN((double)fehlerhafterAbstand);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		static AngabewertOrNaN<double> MinAbstand_StabfaehrgNachZweitstufigerSortierungPruefen(ref OrthoStab memMarshRef, Index letzterMinuend, in Toleranzschwelle<double> minAbstand, int suchMaxflag, out Indexfolge fehlerquelle)
		{
			// Walks consecutive pairs from letzterMinuend up to suchMaxflag, exclusive. The first
			// failing pair returns its offset and the index pair (i - 1, i).
			OrthoStab stab0 = Unsafe.Add(ref memMarshRef, letzterMinuend);
			for (int i = letzterMinuend + 1; i < suchMaxflag; i++)
			{
				OrthoStab stab1 = Unsafe.Add(ref memMarshRef, i);
				if (stab0.VersatzZumNachfolgerIsUnzureichend(stab1, in minAbstand, out double fehlerhVersatz))
				{
					fehlerquelle = new(i - 1, i); return new(fehlerhVersatz);
				}
				stab0 = stab1;
			}
			fehlerquelle = Indexfolge.DefaultUngueltig(); return AngabewertOrNaN<double>.Defaultinstanz;
		}

		public Aufgabenbericht? ValidateAbstand(Hauptrichtung plattenzerlegungsstabricht, bool staebeBereitsInQuerSortiert = false)
		{
			Aufgabenbericht? bericht = null;
			// A spacing error takes precedence over the vibrating-lane check. Both failures
			// produce a report with code 4.
			if (!this.MinStababstandOk(out var leiterberstand, staebeBereitsInQuerSortiert))
				bericht = new(4, $"{BamLage.Seite_Bew_InRichtTxt(this.Lage, true)}{leiterberstand.ToStringEN()} mm: {BamSprache.Uebersetzung(887)}", BamSprache.Uebersetzung(224), false);
			else if (BamGlo.Bauteil.RuettelgassePruefen(this.Lage) && !BamGlo.Bauteil.NGB[this.Lage].RuettelgasseOk(this.Lage, plattenzerlegungsstabricht,
					BamGlo.Bauteil.Grundbew.RuettelgasseOben, true))
			{
				var (ausbrstring, mbFehlerUrsache) = BamSprache.RuettelgasseNichtAusreichend(this.Lage);
				bericht = new(4, ausbrstring, mbFehlerUrsache, true);
			}
			if (bericht == null) return Aufgabenbericht.Vollerfolgsbericht;
			// Only failures are logged, with the "D" tag.
			BamGlo.Einsatzmgr.SchreibeLog("D", nameof(Stabfeldfamilien), nameof(ValidateAbstand), bericht.Text);
			return bericht;
		}
		public static Aufgabenbericht? ValidateAbstand(int iLage, Hauptrichtung plattenzerlegungsstabricht, bool staebeBereitsInQuerSortiert = false)
		{
			Stabfeldfamilien stfam = BamGlo.Bauteil.Stabfelder[iLage];
			int ilageVormals = stfam.Lage;
			// The layer's bar field gets iLage for the call and its previous Lage back afterwards.
			stfam.Lage = iLage;
			var bericht = stfam.ValidateAbstand(plattenzerlegungsstabricht, staebeBereitsInQuerSortiert);
			stfam.Lage = ilageVormals;
			return bericht;
		}
		#endregion
// -------------------------------------------------
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		static Span<Punkt> StabRayingSpan(Span<Linie> kanten, OrthoStab stab, Span<Punkt> speicherpool)
		{
			// Returns at most two distinct intersection points. Repeated hits at a shared corner
			// are counted once; only the hits found so far are searched, so neither old points from
			// the previous bar nor the cleared (0, 0) slots can match in Contains.
			speicherpool.Clear(); int treffer = 0;
			for (int k = 0; k < kanten.Length && treffer < 2; k++)
				if (stab.Schneidet(in kanten[k], out Punkt o) && !speicherpool[..treffer].Contains(o))
					speicherpool[treffer++] = o;
			return speicherpool[..treffer];
		}
// -------------------------------------------------
		private static int GanzzahlLesen(StreamReader leser, string prefix = CommentPrefix)
		{
			// Skips the prefix characters and parses the rest, falling back to 0. The line must be
			// at least as long as the prefix.
			ReadOnlySpan<char> line = leser.ReadLine().AsSpan();
			return Zahlen_.ParseGanzzahl<int>(line.Slice(prefix.Length), 0);
		}
		private static T WertLesen<T>(StreamReader leser, string prefix = CommentPrefix) where T : IFloatingPoint<T>
		{
			// Same as GanzzahlLesen but for floating-point types, falling back to default(T).
			ReadOnlySpan<char> line = leser.ReadLine().AsSpan();
			return Zahlen_.Parse<T>(line.Slice(prefix.Length), default(T));
		}
// -------------------------------------------------
		private void AppendHeader(in (int iLage, Bewehrungsquellen genArt, Stabfeldfamilien familien) a, ref ValueStringBuilder sb)
		{
			// Writes four "C  " lines in order: library version, layer, source kind and family
			// count.
			Span<char> puffer = stackalloc char[18];
			sb.Append(CommentPrefix);
			sb.AppendLine(Zahlen_.ToSpanEN(Builddaten.LibraryVersion.Zahl, puffer));
			sb.Append(CommentPrefix);
			sb.AppendLine(Zahlen_.ToSpan_Invariant(a.iLage, puffer));
			sb.Append(CommentPrefix);
			sb.AppendLine(Zahlen_.ToSpan_Invariant(a.genArt.Integralwert(), puffer));
			sb.Append(CommentPrefix);
			sb.AppendLine(Zahlen_.ToSpan_Invariant(a.familien.Stabfamilien.Count, puffer));
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static void AppendStabzeile(OrthoStab stab, ref ValueStringBuilder sb, Span<char> zahlpuffer)
		{
			// Fields are separated by single spaces, which DateiLies11 splits on. The coordinates
			// use the configured number of decimals, and the diameter uses three decimals with
			// banker's rounding, padded to 10 characters.
			sb.Append(StabPraefix);
			sb.Append(stab.Quer.ToSpanEN(BamGlo.Einstell.LaengenmaszGenakt.AnzNkommast, zahlpuffer, Stabkoordrundungsstrategie));
			sb.Append(' ');
			sb.Append(stab.Laengsmin.ToSpanEN(BamGlo.Einstell.LaengenmaszGenakt.AnzNkommast, zahlpuffer, Stabkoordrundungsstrategie));
			sb.Append(' ');
			sb.Append(stab.Laengsmax.ToSpanEN(BamGlo.Einstell.LaengenmaszGenakt.AnzNkommast, zahlpuffer, Stabkoordrundungsstrategie));
			sb.Append(' ');
			sb.Append_PadRight(stab.Dmsr.ToSpanEN(3, zahlpuffer, MidpointRounding.ToEven), 10);
			sb.AppendLine();
		}
		// -------------------------------------------------
	}
	// =================================================

	public class BamBewehrungsfeldfamilie
	{
		public Bewehrungsfeld Umriss; //Aussenpolygon
		/// <summary>
		/// The bars of this field family.
		/// </summary>
		internal List<OrthoStab> Staebe;
		/// <summary>
		/// Regular holes and rollover holes of the outer polygon, kept as separate lists.
		/// </summary>
		public List<Polygon> Normalloecher, Uberrollloecher;

		/// <summary>
		/// Starts with empty lists for bars and both hole kinds.
		/// </summary>
		public BamBewehrungsfeldfamilie(Bewehrungsfeld p)
		{
			this.Umriss = p;
			this.Staebe = [];
			this.Normalloecher = new(0);
			this.Uberrollloecher = new(0);
		}

		/// <summary>
		/// Keeps the given bar list by reference and starts both hole lists empty.
		/// </summary>
		public BamBewehrungsfeldfamilie(Bewehrungsfeld p, List<OrthoStab> staebe)
		{
			this.Umriss = p;
			this.Staebe = staebe;
			this.Normalloecher = new(0);
			this.Uberrollloecher = new(0);
		}

		/// <summary>
		/// Stores all three lists by reference, without copying.
		/// </summary>
		public BamBewehrungsfeldfamilie(Bewehrungsfeld p, List<OrthoStab> staebe,
			List<Polygon> loecher, List<Polygon> uberoll)
		{
			this.Umriss = p;
			this.Staebe = staebe;
			this.Normalloecher = loecher;
			this.Uberrollloecher = uberoll;
		}
	}
}
