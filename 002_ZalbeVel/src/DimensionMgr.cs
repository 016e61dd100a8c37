/*
 * Creates aligned vdDimension entities from point pairs and regenerates the automatic dimensions
 * of one LageDE. Generieren first erases every dimension on that position's five dimension layers
 * through AutomatischeBemaszungenLoeschen, which resolves those layers through Layers. It then has
 * BamMaszlinien compute groups of segments and passes each group to AddDimensions, which calls
 * Hinzufuegen and Erstellen for every segment. When a minimum carpet width is given, Erstellen
 * replaces the measured text with a value derived from that step. The remaining helpers move,
 * colour and measure single dimensions, and derive text, fraction and arrow clearance heights,
 * where REL values are multiplied by ScaleFactor to give drawing units.
 */
using Melmeren;

using Microsoft.CodeAnalysis;

using SharedVDraw;

using System;
using System.Linq;
using System.Runtime.CompilerServices;

using MiviTro.Geometry;
using MiviTro.Professional.Components.RenderOptions;
using MiviTro.Professional.Constants;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using MiviTro.Professional.vdUtilities;

using static ZalbeVel.DimensionMgr;

namespace ZalbeVel
{
	internal static class DimensionMgr
	{
		/// <summary>
		/// C# runs static field initializers before this body, so the constants used here already
		/// hold their values.
		/// </summary>
		static DimensionMgr()
		{
			// Each factor is the imperial size divided by the matching metric size converted with
			// FLT_FactorMmToIn: minimum sizes here, CAD standard sizes in the next line.
			LesbarkeitsfaktorISOzuImperial = MinSchriftgrößeImperial / (MinSchriftgrößeISO * Einheiten.FLT_FactorMmToIn);
			LesbarkeitsfaktorISOzuImperialCAD = StdSchriftgrößeACADImperial / (StdSchriftgrößeACAD * Einheiten.FLT_FactorMmToIn);

			// Bruchzahlentrennraum(5, w) = 0.3·5 + w + 0.3·5 = 3 + w, so the property becomes 8
			// plus the millimetre width of lnWt025.
			StdLayoutSkalierteBruchszusatzzeilenhoehe = StdLayoutSkalierteSchriftgroesse + (float)Bruchzahlentrennraum(StdLayoutSkalierteSchriftgroesse, VDrawExts.Millimeter(VdConstLineWeight.lnWt025));
		}

		internal static float MinSchriftgrößeISO = 1.8f;
		internal static float MinSchriftgrößeImperial = 0.12f;
		internal static float MinSchriftgrößeImperialCAD = 0.125f;
		internal static float LesbarkeitsfaktorISOzuImperial;

		internal static float StdSchriftgrößeACAD = 2.5f;
		internal static float StdSchriftgrößeACADImperial = 0.18f;
		internal static float LesbarkeitsfaktorISOzuImperialCAD;
		/// <summary>
		/// Share of the text height left free above and below a fraction bar, as used by
		/// Bruchzahlentrennraum.
		/// </summary>
		internal const float StrdBruchspaltTexthoehenanteilACAD = 0.3f;

		/// <summary>
		/// REL values are dimstyle units before ScaleFactor: 0.25 × 1000 equals
		/// StdSkalierteSchriftgroesseMM (250), and 0.875 × 12 equals StdSkalierteSchriftgroesseZoll
		/// (10.5).
		/// </summary>
		[Melmeren.Anwendungskontext(nameof(vdDimstyle.TextHeight))] internal const float StdSchriftgroesseREL = 0.25f;
		[Melmeren.Anwendungskontext(nameof(vdDimstyle.TextHeight))] internal const float StdSchriftgroesseZollREL = 0.875f;
		[Melmeren.Anwendungskontext(nameof(vdDimstyle.ScaleFactor))] internal const float StdBemaszungsstilSkalierfaktor = 1000f;
		[Melmeren.Anwendungskontext(nameof(vdDimstyle.ScaleFactor))] internal const float StdBemaszungsstilSkalierfaktorZoll = 12f;
		internal const float StdSkalierteSchriftgroesseMM = 250f;
		internal const float StdLayoutSkalierteSchriftgroesse = 5f;
		internal const float StdSkalierteSchriftgroesseZoll = 10.5f;
		/// <summary>
		/// Likewise 0.05 × 1000 equals the scaled distance of 50, and the layout text height 5 plus
		/// layout distance 1 equals StdLayoutSkalierteSchriftgroesseMitAbstandVonLinie (6).
		/// </summary>
		[Melmeren.Anwendungskontext(nameof(vdDimstyle.TextDist))] internal const float StdTextabstandVonBemaszungslinie = 0.05f;
		internal const float StdSkalierteTextabstandVonBemaszungslinieMM = 50f;
		internal const float StdLayoutSkalierteTextabstandVonBemaszungslinie = 1f;
		internal const float StdLayoutSkalierteSchriftgroesseMitAbstandVonLinie = 6f;
		/// <summary>
		/// Getter-only, so its value is set once, in the static constructor.
		/// </summary>
		internal static float StdLayoutSkalierteBruchszusatzzeilenhoehe { get; }

		/// <summary>
		/// The modification factor multiplies whatever ScaleFactor the dimension holds after
		/// AddEntity, so it acts relative to that value; the default 1 leaves it unchanged.
		/// </summary>
		[Melmeren.Ermittlung("30.06.2026 08:48 zum ScaleFactor: Nur nach AddEntity wird ActiveDimStyle an Style übertragen!")]
		public static vdDimension Hinzufuegen(gPoint defpt1, gPoint defpt2, vdDocument doc, double bemaszungsstilModifikationsbeiwert = 1, (double mindestTeppichBreite, bool imperialDarstellung) darstellungsvielfaches = default)
		{
			vdDimension dim = Erstellen(defpt1, defpt2, darstellungsvielfaches);
			doc.AddEntity(dim);
			dim.ScaleFactor *= bemaszungsstilModifikationsbeiwert;
			return dim;
		}
		/// <summary>
		/// Builds a dimension that is not yet in any document; LinePosition gets its own copy of
		/// defpt1, so the dimension line starts on the measured line with zero offset.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static vdDimension Erstellen(gPoint defpt1, gPoint defpt2, (double mindestTeppichBreite, bool imperialDarstellung) darstellungsvielfaches = default)
		{
			var dim = new vdDimension()
			{
				dimType = VdConstDimType.dim_Aligned,
				DefPoint1 = defpt1,
				DefPoint2 = defpt2,
				LinearScaleFactor = 1.0d,
				LinePosition = new gPoint(defpt1),
			};

			// The text is overridden only for a positive step when DimLength is not an exact
			// multiple of it; with step 100, a length of 1200 keeps its measured text and 1230 is
			// overridden. The default tuple has step 0, so no override.
			if (darstellungsvielfaches.mindestTeppichBreite > 0 && dim.DimLength % darstellungsvielfaches.mindestTeppichBreite != 0)
			{
				// The value passed on is DimLength minus half a step, e.g. 1230 − 50 = 1180 for
				// step 100, handed to GerundetAufNxtArithmFolger with that step.
				var dimAbschliesendAufgerundet = (dim.DimLength - darstellungsvielfaches.mindestTeppichBreite / 2).GerundetAufNxtArithmFolger(darstellungsvielfaches.mindestTeppichBreite, false); //Nicht mehr rundungsexakt abzufangen.
				// Imperial mode formats through ImperialLaengenwert and ToImperialLaengenFormat;
				// otherwise the double's plain ToString is used, with no unit or precision
				// applied.
				dim.dimText = darstellungsvielfaches.imperialDarstellung
					? LaengeIn2Einheiten.ImperialLaengenwert((dimAbschliesendAufgerundet, false), true, 4).ToImperialLaengenFormat()
					: dimAbschliesendAufgerundet.ToString();
			}
			return dim;
		}
		/// <summary>
		/// Old automatic dimensions are erased before anything else, so an empty carpet list or a
		/// failed generation leaves the position without automatic dimensions.
		/// </summary>
		internal static void Generieren(LageDE lage, ReadOnlySpan<BamTeppich> teppiche = default)
		{
			vdDocument doc = Gl.Doc();
			AutomatischeBemaszungenLoeschen(lage, doc, out var layerAutoDim, out var layerElemToElem, out var layerQuerrichtungsteppiche, out var layerRollout);

			// An empty span argument means the carpets of this position are loaded from
			// TeppichMgr.
			if (teppiche.IsEmpty) teppiche = TeppichMgr.GetTeppiche(lage);
			if (teppiche.IsNullOrEmpty()) return;

			bool imperialUnits = doc.IsInImperialUnits();
			int l = (int)lage;
			// LageKopieren is indexed by the numeric position; a set entry requests basket copies
			// instead of only product carpets.
			Beschaffungsoption beschaffungsoption = Gl.AktuellesBauteil.LageKopieren[l] ? Beschaffungsoption.WarenkorbKopien : Beschaffungsoption.NurErzeugnisteppiche;
			var masse = new BamMaszlinien(BamMaszlinien.Nachkommastellenanzahl(), ((byte)l, beschaffungsoption));

			try
			{
				// Components flagged Doppel also pass the carpets of the cross direction; all
				// others pass an empty span.
				masse.Generieren(teppiche, l, beschaffungsoption,
					Gl.AktuellesBauteil.Typ.HasFlag_(MelmerenArten.Doppel)
					? TeppichMgr.GetTeppiche(BamLage.QuerRichtung(lage))
					: ReadOnlySpan<BamTeppich>.Empty);
			}
			catch (Exception ex)
			{
				// After the message no dimension is added for this position.
				MsgBox.InformError(ex, BamSprache.Uebersetzung(1115, "Maßliniengenerierung fehlgeschlagen!"));
				return;
			}
			// Skalierfaktor des Dimstils: Faktor = Bürofaktor
			double masslin_ScaleFactor = 1d;
			// Imperial documents scale every segment point by FactorMmToIn through AddDimensions'
			// skalierung argument; the extra dimstyle factor passed stays 1.
			if (imperialUnits)
			{
				masslin_ScaleFactor = Einheiten.FactorMmToIn;
			}
			// Pairs the component's display multiple with the unit flag; Erstellen receives it for
			// every dimension.
			var darstellungsvielfaches = (Gl.AktuellesBauteil.Maszliniendarstellungsvielfaches.Wert, imperialUnits);
			// Overlaps and plan distances share the AutoDim layer, each other group gets its own
			// layer, and the extra layer receives nothing here.
			AddDimensions(masse.Ueberlappungen.AsSpan(), doc, layerAutoDim, masslin_ScaleFactor, 1d, darstellungsvielfaches);
			AddDimensions(masse.Grundrissentfernungen.AsSpan(), doc, layerAutoDim, masslin_ScaleFactor, 1d, darstellungsvielfaches);
			AddDimensions(masse.Zwischenraeume.AsSpan(), doc, layerElemToElem, masslin_ScaleFactor, 1d, darstellungsvielfaches);
			AddDimensions(masse.TeppicheZuQuerrichtungsteppiche.AsSpan(), doc, layerQuerrichtungsteppiche, masslin_ScaleFactor, 1d, darstellungsvielfaches);
			AddDimensions(masse.ErsteRolloutkanteZuGrundriss.AsSpan(), doc, layerRollout, masslin_ScaleFactor, 1d, darstellungsvielfaches);
		}

		/// <summary>
		/// Four layers come from LayerMgr.Get keyed by Bamlayerkenner and the position's
		/// two-character string, the cross-direction layer from PlattenseiteDIM. Selectability
		/// changes only when a value is passed, then on all five at once without undo history.
		/// </summary>
		internal static void Layers(LageDE lage, vdDocument doc, Optional<Schaltzustand> zuSetzendeWaehlbarkeit, out vdLayer layerAutoDim, out vdLayer layerElemToElem, out vdLayer layerTeppicheZuQuerrichtungsteppiche, out vdLayer layerRollout, out vdLayer layerExtra)
		{
			string lbe = LagenMgr.BewehrungsLagen2CharENStr(lage);
			layerAutoDim = LayerMgr.Get(Bamlayerkenner.AutoDIM, lbe, doc, true); //"AutoDim_AO"
			layerExtra = LayerMgr.Get(Bamlayerkenner.AutoDIMextra, lbe, doc, true);
			layerElemToElem = LayerMgr.Get(Bamlayerkenner.AutoDIMElemToElem, lbe, doc, true);
			layerTeppicheZuQuerrichtungsteppiche = LayerMgr.PlattenseiteDIM(lage, doc); //"AutoDim_AO_Teppiche"
			layerRollout = LayerMgr.Get(Bamlayerkenner.RollOut, lbe, doc, true);//"AutoDim_AO_Rollout"
			if (zuSetzendeWaehlbarkeit.HasValue)
				LayerMgr.SetzeWaehlbarkeit_OhneUndoHistorySchaltung(zuSetzendeWaehlbarkeit.Value,
					layerAutoDim,
					layerElemToElem,
					layerTeppicheZuQuerrichtungsteppiche,
					layerRollout,
					layerExtra);
		}

		/// <summary>
		/// Each segment becomes one dimension through Hinzufuegen, so it is already in the document
		/// when layer and precision are set; an empty span adds nothing. A null layer keeps the
		/// layer the document assigned, and a precision of −1 (the default) keeps the style's
		/// DecimalPrecision.
		/// </summary>
		internal static void AddDimensions(this Span<Linie> strecken, vdDocument doc
			, vdLayer layer = null
			, double skalierung = 1
			, double extraDimStyleScaleFactor = 1
			, (double mindestTeppichBreite, bool imperialDarstellung) darstellungsvielfaches = default
			, short darstellungskommastellenanzahl = -1)
		{
			for (int i = 0; i < strecken.Length; i++)
			{
				ref var masslin = ref strecken[i];
				var md = Hinzufuegen(masslin.P0.TOgPoint(skalierung), masslin.P1.TOgPoint(skalierung), doc, extraDimStyleScaleFactor, darstellungsvielfaches);
				if (layer != null) md.Layer = layer;
				if (darstellungskommastellenanzahl > -1) md.DecimalPrecision = darstellungskommastellenanzahl;
			}
		}
		/// <summary>
		/// Returns before touching any layer when the span is empty; otherwise it unlocks the
		/// rollout layer and leaves it unlocked. It then erases every dimension on that layer and
		/// adds the new ones there. Generieren reaches the same layer, since both resolve RollOut
		/// with the position string.
		/// </summary>
		private static void AddRolloutMasslinien(Span<Linie> masslinien, LageDE lage, vdDocument doc, double scale = 1, double stileSkalierfaktor = 1, (double mindestTeppichBreite, bool imperialDarstellung) darstellungsvielfaches = default)
		{
			if (masslinien.IsEmpty) return;
			vdLayer l = LayerMgr.Get(Bamlayerkenner.RollOut, LagenMgr.BewehrungsLagen2CharENStr(lage), doc, true);
			l.Lock = false;
			using (vdSelection sel = doc.GetObjects(l.Name.ToZeichenfolge(), "vdDimension"))
			{
				doc.CommandAction.CmdErase(sel);
				AddDimensions(masslinien, doc, l, scale, stileSkalierfaktor, darstellungsvielfaches);
			}
		}

		/// <summary>
		/// Gathers dimensions of the active layout whose layer is visible and moves them in draw
		/// order; the user gets a message either way, and the result is true on both paths.
		/// </summary>
		internal static bool ZeichnungsreihenfolgeNachVorne(vdDocument doc)
		{
			using (vdSelection auswahl = new vdSelection())
			{
				foreach (vdFigure fig in doc.ActiveLayOut.Entities)
				{
					if (fig.Layer.IsSichtbar && fig is vdDimension) auswahl.AddItem(fig);
				}
				string titel = BamSprache.Uebersetzung(1556, "Zeichnungsreihenfolge Oben");
				if (auswahl.Count == 0)
				{
					MsgBox.Inform(SprachenMgr.ObjektNichtGefunden(BamSprache.Uebersetzung(1786, "Maßlinie"), ": "), titel);
					return true;
				}
				CmdMgr.ZeichnungsreihenfolgeBewegen(doc, auswahl, false);
				MsgBox.Inform(SprachenMgr.VorgangErfolgreichAbgeschlossen_($"{Environment_.NewLine2}{BamSprache.Uebersetzung(401, "Anzahl")}: {auswahl.Count}"), titel);
				return true;
			}
		}

		/// <summary>
		/// One colour for dimension line, pen and text.
		/// </summary>
		public static void SetzeFarbe(this vdDimension dim, vdColor farbe)
		{
			dim.DimLineColor = farbe;
			dim.PenColor = farbe;
			dim.TextColor = farbe;
		}
		/// <summary>
		/// Line width in drawing units as lineweight in mm × mmZurZEinh × ScaleFactor, e.g. 0.25 ×
		/// 1 × 1000 = 250.
		/// </summary>
		public static double Stift_OrLinienstaerke(this vdDimstyle style, double mmZurZEinh)
		{
			return style.DimLineLineWeight.Millimeter() * mmZurZEinh * style.ScaleFactor;
		}
		/// <summary>
		/// A PenWidth of 0 falls back to the lineweight formula with the dimension's own
		/// ScaleFactor; a nonzero PenWidth is returned as it is, unscaled.
		/// </summary>
		public static double Stift_OrLinienstaerke(this vdDimension dim, double mmZurZEinh)
		{
			if (dim.PenWidth == 0) return dim.LineWeight.Millimeter() * mmZurZEinh * dim.ScaleFactor;
			return dim.PenWidth;
		}
		static Vector Linienweg(this vdDimension dim)
			=> new Vector(dim.DefPoint1.VectorTo(dim.DefPoint2));
		static Linie LinieXY(this vdDimension dim) => new(dim.DefPoint1.ToPunkt(), dim.DefPoint2.ToPunkt());
		public static Punkt LinienmitteXY(this vdDimension dim) => dim.DefPoint1.MitteZu_(dim.DefPoint2);
		/// <summary>
		/// Translates all points by dx and dy with z unchanged; Update right after Transformby
		/// refreshes the dimension, and using disposes the matrix.
		/// </summary>
		[Melmeren.Ermittlung("TranslateMatrix")]
		public static void Verschieben(this vdDimension dim, double dx, double dy)
		{
			using (var matrix = ObnoRioExts.Verschiebungsmatrix(dx, dy, 0d))
			{
				dim.Transformby(matrix);
				dim.Update(); // Wichtig bei vielen gleichzeitigen Massen!
			}
		}

		/// <summary>
		/// DefPoint1 lands on the target XY, and every other point moves by the same offset.
		/// </summary>
		public static void VerschiebenNach(this vdDimension dim, Punkt zielDefPoint1) => Verschieben(dim, zielDefPoint1.X - dim.DefPoint1.x, zielDefPoint1.Y - dim.DefPoint1.y);


		/// <summary>
		/// Gap = 0.3·h above the bar, the bar thickness, 0.3·h below, all times scaleFactor; h
		/// 0.25, thickness 0 and scale 1000 give (0.075 + 0.075) × 1000 = 150.
		/// </summary>
		public static double Bruchzahlentrennraum(double textHeightREL, double trennlinienstaerkeREL = 0, double scaleFactor = 1)
		{
			var minSpaceOverFrac = StrdBruchspaltTexthoehenanteilACAD * textHeightREL;
			return (minSpaceOverFrac + trennlinienstaerkeREL + minSpaceOverFrac) * scaleFactor;
		}
		/// <summary>
		/// Text height and ScaleFactor come from the style or dimension, so trennlinienstaerkeREL
		/// must be unscaled.
		/// </summary>
		internal static double Bruchzahlentrennraum(this vdDimstyle style, double trennlinienstaerkeREL = 0) => Bruchzahlentrennraum(style.TextHeight, trennlinienstaerkeREL, style.ScaleFactor);
		public static double Bruchzahlentrennraum(this vdDimension dim, double trennlinienstaerkeREL = 0) => Bruchzahlentrennraum(dim.TextHeight, trennlinienstaerkeREL, dim.ScaleFactor);

		/// <summary>
		/// Text height with TextDist on both sides, unscaled; the standard 0.05 and 0.25 give 0.35,
		/// which Textumfeldhoehe turns into 350 at ScaleFactor 1000.
		/// </summary>
		static double TextumfeldhoeheREL(this vdDimstyle style) => (style.TextDist + style.TextHeight + style.TextDist);
		public static double TextumfeldhoeheREL(this vdDimension dim) => (dim.TextDist + dim.TextHeight + dim.TextDist);
		internal static double Textumfeldhoehe(this vdDimstyle style) => TextumfeldhoeheREL(style) * style.ScaleFactor;
		public static double Textumfeldhoehe(this vdDimension dim) => TextumfeldhoeheREL(dim) * dim.ScaleFactor;
		/// <summary>
		/// Extra height of a fraction: scaled text surround plus the scaled fraction gap, with the
		/// dim line's lineweight converted by mmZurZEinh as bar thickness; out returns the gap
		/// alone.
		/// </summary>
		internal static double ZusatzhoeheFuerBruchschreibweise(this vdDimstyle dim, out double bruchzwischenraum, double mmZurZEinh = Einheiten.FactorMmToIn)
		{
			bruchzwischenraum = Bruchzahlentrennraum(dim, dim.DimLineLineWeight.Millimeter() * mmZurZEinh);
			return Textumfeldhoehe(dim) + bruchzwischenraum;
		}
		/// <summary>
		/// Same for a dimension, taking a nonzero PenWidth as bar thickness without conversion.
		/// </summary>
		internal static double ZusatzhoeheFuerBruchschreibweise(this vdDimension dim, out double bruchzwischenraum, double mmZurZEinh = Einheiten.FactorMmToIn)
		{
			bruchzwischenraum = Bruchzahlentrennraum(dim, dim.PenWidth == 0 ? dim.LineWeight.Millimeter() * mmZurZEinh : dim.PenWidth);
			return Textumfeldhoehe(dim) + bruchzwischenraum;
		}
		/// <summary>
		/// Rough height around a dimension: text surround plus arrow-size clearance, plus the
		/// fraction extra only when the factor is not exactly 1; that extra itself holds a text
		/// surround and the gap.
		/// </summary>
		internal static double CircaUmfeldhoehe(this vdDimstyle dim, float faktorMmZurZEinh)
		{
			double bruchzusatzhoehe = faktorMmZurZEinh == 1 ? 0 : ZusatzhoeheFuerBruchschreibweise(dim, out double bruchzwischenraum, faktorMmZurZEinh);//ScaleFactor bereits einbezogen.
			double linienbegrenzungsumfeldhoehe = Linienbegrenzungsumfeldhoehe(dim, dim.ArrowSize);//ScaleFactor bereits einbezogen.
			return Textumfeldhoehe(dim) + linienbegrenzungsumfeldhoehe + bruchzusatzhoehe;
		}
		/// <summary>
		/// Takes ArrowSize from the style but the ScaleFactor from the dimension.
		/// </summary>
		public static double Linienbegrenzungslaenge(this vdDimension dim) => dim.Style.ArrowSize * dim.ScaleFactor;
		/// <summary>
		/// Arrowhead height with TextDist on both sides, unscaled; the non-REL overloads multiply
		/// this by ScaleFactor.
		/// </summary>
		static double LinienbegrenzungsumfeldhoeheREL(this vdDimstyle style, double linienbegrenzungshoeheREL) => (style.TextDist + linienbegrenzungshoeheREL + style.TextDist);
		public static double LinienbegrenzungsumfeldhoeheREL(this vdDimension dim, double linienbegrenzungshoeheREL) => dim.TextDist + linienbegrenzungshoeheREL + dim.TextDist;
		static double Linienbegrenzungsumfeldhoehe(this vdDimstyle style, double linienbegrenzungshoeheREL) => LinienbegrenzungsumfeldhoeheREL(style, linienbegrenzungshoeheREL) * style.ScaleFactor;
		public static double Linienbegrenzungsumfeldhoehe(this vdDimension dim, double linienbegrenzungshoeheREL) => LinienbegrenzungsumfeldhoeheREL(dim, linienbegrenzungshoeheREL) * dim.ScaleFactor;

		/// <summary>
		/// Radius is half of the arrow block's longest line, found by squared length, or of
		/// Linienbegrenzungslaenge when none is found, times cmZurZEinh and dimstylesSkalierfaktor:
		/// length 2 with factors 10 and 1 gives 10. The circle takes the dimension's layer and line
		/// colour and joins the layout only when umschlingungHinzufuegen is set. The arrow block is
		/// inserted at the same point, scaled by cmZurZEinh, rotation 0.
		/// </summary>
		internal static (vdCircle, vdInsert) UmgeschlosseneLinienbegrenzung(this vdDimension dim, double dimstylesSkalierfaktor,
			double cmZurZEinh = 10, bool umschlingungHinzufuegen = false, QuinaryNumSys defPointLdnr = QuinaryNumSys.Eins)
		{
			vdColor columnColor = dim.DimLineColor;
			vdLayer layer1 = (dim.Layer);
			(vdLayer lay, vdColor col) layAndColor = (layer1, columnColor);
			vdDocument doc = dim.Document;
			vdLine? dimArrowBlockLineWithMaxLength = dim.ArrowBlock.Entities.Select<vdLine>()?.MaxBy(l => l.Laengenquadrat());
			double verschiebung = (dimArrowBlockLineWithMaxLength?.Length() ?? dim.Linienbegrenzungslaenge())
				* cmZurZEinh * dimstylesSkalierfaktor * 0.5;
			gPoint mittelpunktXY = dim.DefPoint(defPointLdnr);
			var c = new vdCircle(doc, mittelpunktXY, verschiebung);
			c.Layer = layer1;
			c.PenColor = columnColor;

			if (umschlingungHinzufuegen) doc.ActiveLayOut.Entities.Add(c);
			var i = doc.CommandActionCmdInsert(dim.ArrowBlock.Name, mittelpunktXY, cmZurZEinh, 0, layAndColor);
			return (c, i);
		}
		#region Messgeradengleichung

		/// <summary>
		/// Eins to Vier map onto DefPoint1 to DefPoint4; any other value yields null.
		/// </summary>
		internal static gPoint DefPoint(this vdDimension dim, QuinaryNumSys defPointLfdnr = QuinaryNumSys.Eins)
		{
			switch (defPointLfdnr)
			{
				case QuinaryNumSys.Eins: return dim.DefPoint1;
				case QuinaryNumSys.Zwei: return dim.DefPoint2;
				case QuinaryNumSys.Drei: return dim.DefPoint3;
				case QuinaryNumSys.Vier: return dim.DefPoint4;
				default:
					break;
			}
			return null;
		}
		/// <summary>
		/// Abstand der <paramref name="linePosition"/> von der Messgeraden durch <paramref name="defPoint1"/> und <paramref name="defPoint2"/>.
		/// </summary>
		internal static double AbstandLinienpositionZurMessgeradengleichung(gPoint defPoint1, gPoint defPoint2, gPoint linePosition)
		{
			using var pointDirection = defPoint1.VectorTo(defPoint2);//Richtung der Geraden
			using var startToPoint = new Vector(linePosition.x - defPoint1.x, linePosition.y - defPoint1.y, linePosition.z - defPoint1.z);
			//startToPoint = defPoint1→linePosition, Vektor von Startpunkt zum gegebenen Punkt
			double len2 = pointDirection.SquaredLenght();
			// projection scalar
			const double eps = 1e-9; //Toleranz für die Null.
			// eps is compared with the squared length, so segments shorter than about 3.2e-5 count
			// as degenerate.
			if (len2 < eps)
				// degenerate line; just measure point distance
				return startToPoint.Length;

			// t is not clamped, so the distance is to the infinite line, also beyond either end.
			// Example: A(0,0,0), B(10,0,0), P(3,4,0) gives t = 30/100 = 0.3, nearest point
			// (3,0,0), result 4.
			double t = (startToPoint.x * pointDirection.x
				+ startToPoint.y * pointDirection.y
				+ startToPoint.z * pointDirection.z) / len2;
			// nearest point on the line
			using gPoint pointOnLine = new gPoint(
			defPoint1.x + t * pointDirection.x,
			defPoint1.y + t * pointDirection.y,
			defPoint1.z + t * pointDirection.z);
			// nearest->given
			return pointOnLine.Distance3D(linePosition);
		}
		/// <summary>
		/// The offset of the dimension line from its measured points; a dimension from Erstellen
		/// starts at 0.
		/// </summary>
		internal static double AbstandLinienpositionZurMessgeradengleichung(this vdDimension dim) => AbstandLinienpositionZurMessgeradengleichung(dim.DefPoint1, dim.DefPoint2, dim.LinePosition);

		#endregion

		/// <summary>
		/// Resolves the five layers with selectability switched off, then erases every vdDimension
		/// on them, including the extra layer that is not returned; other entity types stay.
		/// </summary>
		internal static void AutomatischeBemaszungenLoeschen(LageDE lage, vdDocument doc, out vdLayer layerAutoDim, out vdLayer layerElemToElem, out vdLayer layerTeppicheZuQuerrichtungsteppiche, out vdLayer layerRollout)
		{
			Layers(lage, doc, Schaltzustand.Aus, out layerAutoDim, out layerElemToElem, out layerTeppicheZuQuerrichtungsteppiche, out layerRollout, out var layerextra);
			using (vdSelection otherDims = doc.GetObjects(new string[] { layerAutoDim.Name, layerextra.Name, layerElemToElem.Name,
				layerTeppicheZuQuerrichtungsteppiche.Name, layerRollout.Name },
				"vdDimension"))
			{
				doc.CommandAction.CmdErase(otherDims);
			}

		}
	}
}
