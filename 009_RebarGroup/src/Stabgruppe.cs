/*
 * Defines a CAD figure that stores a group of parallel rebars as point pairs, two per bar, in its
 * own coordinate system, with ECSMatrix mapping them to world coordinates. The Create factories
 * turn a BamStabgruppe or raw edge points into bar points, write the group's parameters (count,
 * spacing, diameter, labels) as extended properties and add the figure to the model. Drawing,
 * snapping, grips, exploding and bounding boxes all pass the object-space points through
 * ECSMatrix. Grip edits and NeusetzenAus rebuild the bars from the four outer nodes through a
 * BamStabgruppe. Static helpers total bar lengths, with a 256-bit vector path for groups of more
 * than 15 bars.
 */
using Melmeren;
using Microsoft.CodeAnalysis;
using SharedVDraw;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics;
using MiviTro.Geometry;
using MiviTro.Professional.Constants;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using MiviTro.Render;
using MiviTro.Serialize;
using MiviTro.WinMessages;
using Index = Melmeren.Index;
using sdmath = System.Math;

namespace RebarGroup;
/// <summary>
/// Ipotesi: parallel-orthogonal geschnittene Stäbe, von denen alle gleich viel 
/// gegen den Uhrzeigersinn gedreht sind.
/// <para/>Standard-XPropertys siehe <see cref="BamSchroffung"/>.
/// </summary>
public sealed partial class Stabgruppe : vdFigure, IvdProxyFigure, IvdProxySerializer
{
	#region Konstanten & statische Eigenschaften

	public const string Name = "Stabgruppe";

	/// <summary>
	/// Looked up by name in the document's line types when a group is created.
	/// </summary>
	public const string Linientypname = "continuous";

	public const VdConstLineWeight Linienstaerke = VdConstLineWeight.LW_35;

	public const VdConstLineWeight Fehlerstabstaerke = VdConstLineWeight.LW_50;

	/// <summary>
	/// Marker that UpdateToolTip searches for in the current tooltip to recover the designation
	/// that follows it.
	/// </summary>
	public const string TeppichLfdNrKennerImTooltip = "E:";

	/// <summary>
	/// A space followed by a newline; UpdateToolTip treats its first occurrence after the marker as
	/// the end of the designation.
	/// </summary>
	public const string ZeilenumbruchzeichenImTooltip = " " + "\n";

	public const string Laengenpraefix = "L:";

	public const byte LaengenbeschriftungNkommastellen = 2;

	public const byte AbstandNkommastellen = 2;
	#endregion

	/// <summary>
	/// Bar end points in object space, two consecutive entries per bar: bar i occupies entries 2i
	/// (start) and 2i+1 (end).
	/// </summary>
	private gPoints mPoints = new gPoints();

	/// <summary>
	/// Maps the object-space points to world coordinates; every world-space result in this class
	/// goes through it.
	/// </summary>
	private Matrix mMatrix = new Matrix();

	/// <summary>
	/// Property name reported to the modify events and the undo history when ECSMatrix changes.
	/// </summary>
	private string NameOfECSMatrix { get; } = "ECSMatrix";

	#region Konstruktoren & Factory

	public Stabgruppe() { }

	/// <summary>
	/// Binds the document and applies its defaults without adding the figure to the model;
	/// ErstellenFertigen does that.
	/// </summary>
	public Stabgruppe(vdDocument doc) : this()
	{
		SetUnRegisterDocument(doc);
		setDocumentDefaults();
	}

	/// <summary>
	/// The point collection is stored as given, and the ECS is replaced only when a matrix is
	/// supplied, so null keeps the fresh Matrix created for the field.
	/// </summary>
	public Stabgruppe(vdDocument doc, gPoints barPts, Matrix ecsMat = null) : this(doc)
	{
		points = barPts;
		if (ecsMat != null) ECSMatrix = ecsMat;
	}
	#endregion
	/// <summary>
	/// Builds the bar points from the BamStabgruppe in its local form (KnotenAusrechnen with
	/// false), places them with the optional ECS matrix, then finishes through ErstellenFertigen.
	/// </summary>
	public static Stabgruppe Create(vdDocument doc, BamStabgruppe sg, vdLayer lay,
		Optional<VdConstLineWeight> stabstaerke, int teppichLfdNr = 0, Matrix ecsMat = null, string zusatzbeschriftung = "", TernaryNumSys verlegungskat = default) =>
	ErstellenFertigen(new Stabgruppe(doc, KnotenAusrechnen(sg, false), ecsMat) { Layer = lay }, doc, lay, stabstaerke, sg.Dmsr, sg.Stababstand, sg.IsVert, 
		sg.Stabanzahl, sg.ManZuf, teppichLfdNr, zusatzbeschriftung, verlegungskat);

	/// <summary>
	/// Like the other BamStabgruppe overload, except the caller chooses through
	/// sgInGlobalOrthoKoord how KnotenAusrechnen reads the group, and no ECS matrix is applied.
	/// </summary>
	public static Stabgruppe Create(BamStabgruppe sg, vdDocument doc, vdLayer lay, Optional<VdConstLineWeight> stabstaerke, 
		int teppichLfdNr = 0, bool sgInGlobalOrthoKoord = false, string zusatzbeschriftung = "", TernaryNumSys verlegungskat = default) =>
	ErstellenFertigen(new Stabgruppe(doc, KnotenAusrechnen(sg, sgInGlobalOrthoKoord), ecsMat: null) { Layer = lay }, doc, lay, stabstaerke, sg.Dmsr, sg.Stababstand, sg.IsVert,
		sg.Stabanzahl, sg.ManZuf, teppichLfdNr, zusatzbeschriftung, verlegungskat);

	/// <summary>
	/// Builds the bars from four outer nodes (first bar start and end, last bar start and end)
	/// through NeusetzenAus with the given spacing; when manZuf is not supplied it is derived from
	/// the diameter by ManuelleStabzufuehrung.
	/// </summary>
	public static Stabgruppe Create(vdDocument doc, gPoints ptsRandStaebe, vdLayer lay, Optional<VdConstLineWeight> stabstaerke, float dmsr, double stababst, int stabanzahl, Optional<bool> manZuf = default, int teppichLfdNr = 0, Matrix ecsMat = null)
	{
		Stabgruppe sg = new(doc);
		sg.NeusetzenAus(ptsRandStaebe, true, stababst, true);
		if (ecsMat != null) sg.ECSMatrix = ecsMat;
		return ErstellenFertigen(sg, doc, lay, stabstaerke, dmsr, stababst, true, stabanzahl, manZuf.HasValue ? manZuf.Value : IStabdurchmesser.ManuelleStabzufuehrung(dmsr), teppichLfdNr);
	}

	/// <summary>
	/// Final step shared by every factory: writes the group parameters as extended properties,
	/// picks the color, the line type and the optional line weight, adds the figure to the model
	/// entities and redraws. The keys written here are the ones read back by Stababstand, Dmsr,
	/// Manzuf, ElemLfdNr, Zusatzbeschriftung and Verlegungskategorie.
	/// </summary>
	private static Stabgruppe ErstellenFertigen(Stabgruppe sg, vdDocument doc, vdLayer lay, Optional<VdConstLineWeight> stabstaerke, float dmsr, double stababst,
		bool isVert, int stabanzahl, bool manZuf = false, int teppichLfdNr = 0, string zusatzbeschriftung = "", TernaryNumSys verlegungskat = default)
	{
		sg.Layer = lay;
		sg.SetXPropInt("pc", stabanzahl);
		sg.SetXPropDBL("dist", stababst);
		sg.SetXPropFLT("D", dmsr);
		sg.SetXPropBool("ManZuf", manZuf);
		sg.SetXPropBool("IsVert", isVert);
		sg.PenColor = DmsrFarbe(dmsr);
		sg.LineType = doc.LineTypes.FindName_(Linientypname);
		if (stabstaerke.HasValue) sg.LineWeight = stabstaerke.Value;
		sg.SetXPropInt("E", teppichLfdNr);
		sg.SetXPropStr("desc", zusatzbeschriftung);
		sg.SetXPropStr("dcat", Enum_.IntegralwertString(verlegungskat));
		// A tooltip is generated here only for groups without a running element number; otherwise
		// the tooltip is left as it is.
		if (teppichLfdNr == 0)
			sg.ToolTip = sg.TooltipText(dmsr, stabanzahl, stababst, null);

		doc.Model.Entities.AddItem(sg);

		doc.Redraw(true);
		return sg;
	}

	public Matrix ECSMatrix
	{
		get
		{
			if (mMatrix == null) mMatrix = new Matrix();
			return mMatrix;
		}

		set
		{
			// A handler can veto the change, and then nothing is recorded, not even undo history.
			if (!RaiseOnBeforeModify(NameOfECSMatrix, value)) return;
			AddHistory(NameOfECSMatrix, value);
			// Null resets the field to a new Matrix; otherwise the field keeps its own instance
			// and CopyFrom is applied to it, so the caller's reference is never stored.
			if (value == null) mMatrix = new Matrix();
			else mMatrix.CopyFrom(value);
			RaiseOnAfterModify(NameOfECSMatrix);
		}
	}

	#region Matrix structure access

	/// <summary>
	/// Je Stab 2 Punkte, die Stabanfang und -ende beschreiben.
	/// </summary>
	[Browsable(false)]
	public gPoints points
	{
		get
		{
			if (mPoints == null) mPoints = new gPoints();
			return mPoints;
		}
		set
		{
			// Records undo history but, unlike ECSMatrix, raises no modify events; the collection
			// is stored by reference.
			AddHistory("points", value);
			mPoints = value;
		}
	}

	public int Stabanzahl
	{
		get
		{
			if (mPoints == null) return 0;

			// Two points per bar; integer division drops an odd leftover point, e.g. 7 points give
			// 3 bars.
			return (mPoints.Count) / 2;
		}
	}

	public override string ToString() => $"{base.ToString()} ({points.Count} points)";

	#endregion

	#region Eigenschaften von vdFigure überschrieben

	/// <summary>
	/// The box is cached in the base field mBoundBox. When it is empty, it is rebuilt under a lock
	/// from all object-space points and then transformed to world coordinates by ECSMatrix.
	/// </summary>
	public override Box BoundingBox
	{
		get
		{
			if (mBoundBox.IsEmpty)
			{
				lock (this)
				{
					// Checked again inside the lock so that a thread that waited does not refill a
					// box another thread has just built.
					if (mBoundBox.IsEmpty)
					{
						int isum = points.Count, i;
						for (i = 0; i < isum; i++)
						{
							gPoint p4 = points[i];
							mBoundBox.AddPoint(p4.x, p4.y, p4.z);
						}
					}

					mBoundBox.TransformBy(ECSMatrix);
					return mBoundBox;
				}
			}
			else
			{
				return mBoundBox;
			}
		}
	}

	public override void MatchProperties(vdPrimary _from, vdDocument thisdocument)
	{
		if (this == _from) return;
		base.MatchProperties(_from, thisdocument);

		if (_from is not Stabgruppe e) return;

		// Points are cloned so the two figures do not share one collection; the ECS is assigned
		// through the ECSMatrix setter and so goes through its modify events and history.
		if (e.points != null)
			points = e.points.Clone() as gPoints;
		else
			points = null;

		ECSMatrix = e.ECSMatrix;
	}
	public override void Transformby(Matrix mat)
	{
		// Points stay in object space and a transformation changes only the ECS; identity matrices
		// are skipped.
		if (mat.IsUnitMatrix()) return;
		ECSMatrix *= mat;
		base.Transformby(mat);
	}
	#endregion

	public override bool getOsnapPoints(Matrix object2viewcs, OsnapMode mode, gPoint pickPoi, gPoint LastPoi, int SegCount, OsnapPoints osnaps)
	{
		// SegCount is the bar index that Draw passes to DrawLine; -1 or an out-of-range value
		// yields no snaps. The chosen bar becomes a temporary world-space line, and snapping is
		// delegated to it as segment 0.
		if (SegCount == -1 || SegCount >= points.Count / 2) return false;

		gPoint p1 = ECSMatrix.Transform(points[SegCount * 2]);
		gPoint p2 = ECSMatrix.Transform(points[SegCount * 2 + 1]);

		return new vdLine(Document, p1, p2).getOsnapPoints(object2viewcs, mode, pickPoi, LastPoi, 0, osnaps);
	}

	/// <summary>
	/// Draws each bar as one segment under the ECS matrix pushed on the render stack. For two or
	/// more bars it then draws a heavier diagonal from the first bar's start to the last bar's end,
	/// colored by the element number.
	/// </summary>
	public override vdRender.DrawStatus Draw(vdRender render)
	{
		lock (this)
		{
			int i, isum;
			if (base.Draw(render) == vdRender.DrawStatus.Successed)
			{
				render.PushMatrix(ECSMatrix);

				isum = points.Count;
				for (i = 0; i < isum; i += 2)
				{
					// Checked whenever i is a multiple of 1000, i.e. every 500 bars, so a pending
					// message can interrupt drawing of a large group; the remaining bars are then
					// skipped.
					if (render.BreakOnMessage != MessageManager.BreakMessageMethod.None && i % 1000 == 0 && !render.IsMessageQueEmpty())
						break;

					// The segment index i/2 is the bar index, which matches SegCount in
					// getOsnapPoints.
					render.DrawLine(this, points[i], points[i + 1], i / 2);
				}

				if (Stabanzahl > 1)
				{
					// Built in object space, so it is drawn through the ECS matrix that is still
					// pushed and must be drawn before PopMatrix.
					vdFigure diag = new vdLine(Document, points[0], points.Last())
					{
						LineWeight = VdConstLineWeight.LW_80,
						PenColor = this.DiagonalFarbe(ElemLfdNr())
					};
					diag.Draw(render);
				}

				render.PopMatrix();
			}

			// Runs whether or not the base draw succeeded.
			base.AfterDraw(render);

			return render.StatusDraw;
		}
	}
	/// <summary>
	/// Produces one world-space vdLine per bar carrying this figure's properties. While the lines
	/// are built, undo recording is off and new objects are matched to the current layer; both
	/// settings are restored afterwards.
	/// </summary>
	public override vdEntities Explode()
	{
		vdEntities ents = new();
		ents.SetUnRegisterDocument(Document);

		if (Document != null)
		{
			Document.PushMatchXproperties(vdDocument.MatchXpropertiesFlag.NewToCurrentLayer);
			Document.UndoHistory.PushEnable(false);
		}

		vdLine seg;
		int isum = points.Count;
		for (int i = 0; i < isum; i += 2)
		{
			// Each line is created in object space, takes this figure's properties, and is then
			// moved into world space by the ECS.
			seg = new vdLine(Document, points[i], points[i + 1]);
			seg.MatchProperties(this, Document);
			seg.Transformby(ECSMatrix);
			ents.AddItem(seg);
		}
		if (Document != null)
		{
			Document.PopMatchXproperties();
			Document.UndoHistory.PopEnable();
		}

		return ents;
	}

	/// <summary>
	/// Returns eight grips in world space: corners 0 first bar start, 1 first bar end, 2 last bar
	/// end, 3 last bar start, then midpoints 4 of the first bar, 5 of the side 1-2, 6 of the last
	/// bar and 7 of the side 3-0. MoveGripPointsAt and ResolveGripIndex rely on this numbering.
	/// </summary>
	public override gPoints GetGripPoints()
	{
		gPoints ptsMaster;
		if (mPoints.Count > 1)
		{
			ptsMaster = new gPoints() {
				mPoints[0].Clone(),
				mPoints[1].Clone(),
				mPoints[mPoints.Count - 1].Clone(),
				mPoints[mPoints.Count - 2].Clone()
			};
		}
		else
		{
			// With a single point, all four corners are that point, so every grip coincides.
			ptsMaster = new gPoints();
			ptsMaster.Add(mPoints[0]);
			ptsMaster.Add(mPoints[0]);
			ptsMaster.Add(mPoints[0]);
			ptsMaster.Add(mPoints[0]);
		}

		ptsMaster.Add(ptsMaster[0].Mitte(ptsMaster[1]));
		ptsMaster.Add(ptsMaster[1].Mitte(ptsMaster[2]));
		ptsMaster.Add(ptsMaster[2].Mitte(ptsMaster[3]));
		ptsMaster.Add(ptsMaster[3].Mitte(ptsMaster[0]));

		ECSMatrix.Transform(ptsMaster);
		return ptsMaster;
	}

	/// <summary>
	/// Turns a grip drag into new outer nodes and rebuilds the group. Corner grips 0-3 move one
	/// node along the bars, side grips 5 and 7 move both nodes of that end along the bars, and bar
	/// grips 4 and 6 shift the whole first or last bar across the bars.
	/// </summary>
	public override void MoveGripPointsAt(Int32Array Indexes, double dx, double dy, double dz)
	{
		Linie lin = Linie(0, true);
		double horiAbw = lin.InklinationRad();
		double pimodul = sdmath.Abs(sdmath.Round(horiAbw, 3));
		// The first bar's world inclination is rounded to three decimals, made absolute and
		// compared exactly with 0, Winkel.VernuenftigesPI and Winkel.Vernuenftiges2PI; only these
		// values set senkrecht, which decides whether dx or dy drives the move.
		bool senkrecht = pimodul == Winkel.VernuenftigesPI || pimodul == 0 || pimodul == Winkel.Vernuenftiges2PI;
		bool stabIsHori = !senkrecht;

		// Multi-grip selections are reduced to one grip; stabIsHori is passed as the stabIsVert
		// argument of ResolveGripIndex.
		Index is1 = ResolveGripIndex(Indexes.AsSpan(), dx, dy, stabIsHori);
		if (is1.Ungueltig()) return;

		// The static buffer is shared by all instances. It is cleared and refilled with the
		// world-space outer nodes in Aussenknoten order: first bar start, first bar end, last bar
		// start, last bar end.
		RandPunkteInMoveGrip.RemoveAll();
		Aussenknoten(RandPunkteInMoveGrip, true);
		double neueAbweichungAbsmodul;
		Vektor querrichtung;
		if ((int)is1 == 4 || (int)is1 == 6)
		{
			// For senkrecht, the offset is dy divided by the cosine of the inclination, applied
			// along y: inclination 0 and dy 30 move the bar 30 units in +y. Otherwise it is dx
			// divided by the sine, applied perpendicular to the bar on the side given by its sign.
			if (senkrecht)
			{
				neueAbweichungAbsmodul = dy / sdmath.Cos(horiAbw);
				querrichtung = new Vektor(0d, dy);
				querrichtung = querrichtung.Normiert();
			}
			else
			{
				neueAbweichungAbsmodul = dx / sdmath.Sin(horiAbw);
				querrichtung = lin.ToVektor();
				querrichtung = querrichtung.Perpendikular(neueAbweichungAbsmodul > 0d);
				querrichtung = querrichtung.Normiert();
			}
			// The side is already held in the direction, so only the magnitude is kept.
			neueAbweichungAbsmodul = sdmath.Abs(neueAbweichungAbsmodul);

			// Grip 4 moves both nodes of the first bar; grip 6 moves both nodes of the last bar,
			// which are the last two buffer entries.
			if ((int)is1 == 4)
			{
				EckeVerschieben(0, ref querrichtung, neueAbweichungAbsmodul);
				EckeVerschieben(1, ref querrichtung, neueAbweichungAbsmodul);
			}
			else
			{
				EckeVerschieben(RandPunkteInMoveGrip.Count - 2, ref querrichtung, neueAbweichungAbsmodul);
				EckeVerschieben(RandPunkteInMoveGrip.Count - 1, ref querrichtung, neueAbweichungAbsmodul);
			}
		}
		//Zeile?
		else
		{
			// Here the move runs along the bar vector and keeps its sign, so a negative value
			// moves against the bar direction.
			if (senkrecht)
				neueAbweichungAbsmodul = dx / sdmath.Cos(horiAbw);
			else
				neueAbweichungAbsmodul = dy / sdmath.Sin(horiAbw);
			Vektor vk = lin.ToVektor(); //Zeilenvektor
			querrichtung = vk.Normiert();

			// Grip 5 moves both bar ends (buffer entries 1 and 3); grip 7 moves both bar starts
			// (entries 0 and 2).
			if ((int)is1 == 5 || (int)is1 == 7)
			{
				if ((int)is1 == 5)
				{
					EckeVerschieben(1, ref querrichtung, neueAbweichungAbsmodul);
					EckeVerschieben(RandPunkteInMoveGrip.Count - 1, ref querrichtung, neueAbweichungAbsmodul);
				}
				else
				{
					EckeVerschieben(0, ref querrichtung, neueAbweichungAbsmodul);
					EckeVerschieben(RandPunkteInMoveGrip.Count - 2, ref querrichtung, neueAbweichungAbsmodul);
				}
			}
			else
			{
				// Maps a corner grip to its buffer entry: grips 0 and 1 are entries 0 and 1, grip
				// 2 gives 4 - 1 = 3 (last bar end), and grip 3 gives 4 - 2 = 2 (last bar start).
				int verzerrdiemen = (int)is1 < 2 ? (int)is1 : RandPunkteInMoveGrip.Count - ((int)is1 - 1);
				EckeVerschieben(verzerrdiemen, ref querrichtung, neueAbweichungAbsmodul);
			}
		}

		// The buffer holds world coordinates, so Update is called with the default state, which
		// converts them back through the inverse ECS; the rounding flag is false only for grip 4.
		Update(RandPunkteInMoveGrip, default, stabIsHori, (int)is1 != 4);

		// Static, so it can reach only the shared buffer; it replaces the entry with the node
		// moved abstand along richtung.
		static void EckeVerschieben(int index, ref Vektor richtung, double abstand)
		{
			Punkt nachverschobeneEcke = RandPunkteInMoveGrip[index].ToPunkt();
			nachverschobeneEcke = nachverschobeneEcke.NaechsterInEinheitsrichtung(ref richtung, abstand);
			RandPunkteInMoveGrip[index] = nachverschobeneEcke.ToVertex();
		}
	}

	/// <summary>
	/// ECSMatrix is written first, then the points with exportIgnoreDblNull set; the previous flags
	/// are restored so later serialization is unaffected.
	/// </summary>
	public override void Serialize(Serializer serializer)
	{
		base.Serialize(serializer);
		serializer.Serialize(mMatrix, "ECSMatrix");

		vdExportFlagsEnum oldEf = serializer.vdExportFlags;
		serializer.vdExportFlags |= vdExportFlagsEnum.exportIgnoreDblNull;
		serializer.Serialize(mPoints, "points");
		serializer.vdExportFlags = oldEf;
	}

	public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
	{
		// Base fields are tried first. Only the two fields written by Serialize are taken here,
		// and they are assigned directly without history; any other name returns false.
		if (base.DeSerialize(deserializer, fieldname, value)) return true;

		if (fieldname == "ECSMatrix") mMatrix = (Matrix)value;
		else if (fieldname == "points") mPoints = (gPoints)value;
		else return false;

		return true;
	}

	#region hullspezifische Methoden

	/// <summary>
	/// Im Toleranzzusammenhang orientiert an <see cref="BamGlo.Einstell"/>.<see cref="BamGlo.Einstellung.LaengenmaszGenakt"/>
	/// </summary>
	public static BamStabgruppe BamStabgrp(gPoints aussenknoten, bool vert, float ds, bool manzuf, double stababstand, bool querAnhandQuerminAnpassen = true,
		string zusatztext = "", TernaryNumSys verlegungskat = default)
	{
		// Expects the four outer nodes in Aussenknoten order, so the first two and the last two
		// each form one bar; the local names follow that order: index 0 qmin, 1 lmin, before-last
		// qmax, last lmax.
		BamStabgruppe sgr;
		gPoint qmin = aussenknoten[0];
		gPoint lmin = aussenknoten[1];
		gPoint qmax = aussenknoten.B4Last();
		gPoint lmax = aussenknoten.Last();

		// When vert is false and both bars are level within the absolute tolerance (each bar's two
		// y values differ by at most AbsToleranz), y values fill the first two constructor
		// arguments and x values the four after them; in every other case x and y swap these
		// roles.
		if (vert == false && sdmath.Abs(lmin.y - qmin.y) <= BamGlo.Einstell.LaengenmaszGenakt.AbsToleranz && sdmath.Abs(lmax.y - qmax.y) <= BamGlo.Einstell.LaengenmaszGenakt.AbsToleranz)
		{
			sgr = new(ds, qmin.y, lmax.y, lmin.x, qmin.x, lmax.x, qmax.x, stababstand, vert, manZuf: manzuf);
		}
		else
		{
			sgr = new(ds, qmin.x, lmax.x, lmin.y, qmin.y, lmax.y, qmax.y, stababstand, vert, manZuf: manzuf);
		}

		//Minimum
		if (sgr.LaengsminQmin > sgr.LaengsmaxQmin) (sgr.LaengsmaxQmin, sgr.LaengsminQmin) = (sgr.LaengsminQmin, sgr.LaengsmaxQmin);
		// Like the line before for the Qmin pair, the Qmax pair is swapped so that min does not
		// exceed max, e.g. 500 and 200 become 200 and 500.
		if (sgr.LaengsminQmax > sgr.LaengsmaxQmax) (sgr.LaengsmaxQmax, sgr.LaengsminQmax) = (sgr.LaengsminQmax, sgr.LaengsmaxQmax);

		// The bar count is derived from the spacing and the transverse extent before
		// ResetQuermasze adjusts the transverse measures; the result is cast to ushort.
		sgr.Stabanzahl = (ushort)BamStabgruppe.AnzahlStaebe(stababstand, sgr.Quermin, sgr.Quermax);
		sgr.ResetQuermasze(querAnhandQuerminAnpassen, stababstand);
		sgr.LaengsmaszeRunden();
		sgr.SchenkelformLmax = sgr.Schenkelform(true);
		sgr.SchenkelformLmin = sgr.Schenkelform(false);
		sgr.Zusatzbeschriftung = zusatztext;
		sgr.Verlegungskategorie = verlegungskat;
		return sgr;
	}

	public BamStabgruppe BamStabgrp(bool querAnhandQuerminAnpassen = true, Bool setGlobalParams = Bool.True)
	{
		// Describes this group from its object-space outer nodes and stored properties. IsVert()
		// is always true, so the level-bars branch above is never taken from this overload.
		BamStabgruppe bg = BamStabgrp(Aussenknoten(), IsVert(), Dmsr(), Manzuf(), Stababstand(), querAnhandQuerminAnpassen);
		if (setGlobalParams == Bool.True)
		{
			// Adds the world placement, the inclination across the bars and the ECS offset, so the
			// local description can be placed again.
			bg.QuerrichtungsInklination = InklinationRefBaselineWCS();
			bg.Offset = ECSMatrix.Offset.ToPunkt();
		}
		return bg;
	}

	public void Update(gPoints aussenknoten, Raumsystem zustandAussenknoten = default, bool vert = true, bool anhandQuerminBeiAufrunden = true)
	{
		// With the default state, the nodes are taken as world coordinates and converted in place,
		// through an inverted clone of the ECS, to object space, so the caller's collection
		// changes; other states skip the conversion.
		if (zustandAussenknoten == default)
			using (Matrix inv = ECSMatrix.CloneMat())
			{
				inv.Invert();
				inv.Transform(aussenknoten);
			}

		NeusetzenAus(aussenknoten, vert, anhandQuerminBeiAufrunden: anhandQuerminBeiAufrunden);

		Update();
	}

	/// <summary>
	/// Replaces the bars from a BamStabgruppe in local form and refreshes spacing, diameter, count
	/// and tooltip; ManZuf, IsVert and the labels are left untouched.
	/// </summary>
	public void NeusetzenAus(BamStabgruppe bamsg)
	{
		points = KnotenAusrechnen(bamsg, false);

		this.SetXPropDBL("dist", bamsg.Stababstand);
		this.SetXPropFLT("D", bamsg.Dmsr);
		this.SetXPropInt("pc", Stabanzahl);
		UpdateToolTip();
	}

	/// <summary>
	/// Diameter and ManZuf come from the stored properties; a NaN spacing falls back to the stored
	/// one, with 150 as Stababstand's default.
	/// </summary>
	public void NeusetzenAus(gPoints aussenknoten, bool vert, double stababstand = double.NaN, bool anhandQuerminBeiAufrunden = true)
		=> NeusetzenAus(BamStabgrp(aussenknoten, vert, Dmsr(), Manzuf(),
			double.IsNaN(stababstand) ? Stababstand(150) : stababstand, anhandQuerminBeiAufrunden));

	public void NeusetzenAus(gPoint stab0Laengsmin, gPoint stab0Laengsmax, gPoint letztstabLaengsmin, gPoint letztstabLaengsmax, bool vert)
	{
		// Packs the four nodes in the order BamStabgrp expects and rebuilds with the stored
		// spacing.
		gPoints puffer = new(4);
		puffer.Add(stab0Laengsmin);
		puffer.Add(stab0Laengsmax);
		puffer.Add(letztstabLaengsmin);
		puffer.Add(letztstabLaengsmax);
		NeusetzenAus(puffer, vert);
	}

	/// <summary>
	/// ECS dieses Obj ist bereits in aussenknotenInBasisSgrpDar eingeflossen!
	/// </summary>
	internal static void KoordinatenRunden(System.Collections.Generic.List<gPoint> aussenknotenInBasisSgrpDar, float stababstand, bool anhandQuermin = true)
	{
		// Snaps the outer nodes in place. x values are rounded to the length precision, and the
		// far side is placed a whole number of spacings from the anchored side, so both nodes of
		// each bar share one x. Fewer than two nodes are left unchanged.
		if (aussenknotenInBasisSgrpDar.Count < 2) return;

		if (anhandQuermin)
		{
			// Anchored on entry 1: with entry 1 at 100, the last at 551 and spacing 150, the
			// quotient is about 3.007; if CastToInt32 turns it into 3, the last x becomes 100 + 3
			// * 150 = 550.
			aussenknotenInBasisSgrpDar[1].x = sdmath.Round(aussenknotenInBasisSgrpDar[1].x, (int)BamGlo.Einstell.LaengenmaszGenakt.AnzNkommast);
			aussenknotenInBasisSgrpDar[0].x = aussenknotenInBasisSgrpDar[1].x;

			aussenknotenInBasisSgrpDar[aussenknotenInBasisSgrpDar.LastIndex()].x = sdmath.Round(aussenknotenInBasisSgrpDar[aussenknotenInBasisSgrpDar.LastIndex()].x, (int)BamGlo.Einstell.LaengenmaszGenakt.AnzNkommast);
			aussenknotenInBasisSgrpDar[aussenknotenInBasisSgrpDar.LastIndex()].x =
				aussenknotenInBasisSgrpDar[1].x + stababstand * Zahlen_.CastToInt32((aussenknotenInBasisSgrpDar[aussenknotenInBasisSgrpDar.LastIndex()].x - aussenknotenInBasisSgrpDar[1].x) / stababstand, 0.1);

			aussenknotenInBasisSgrpDar[aussenknotenInBasisSgrpDar.B4LastInd()].x = aussenknotenInBasisSgrpDar.Last().x;
		}
		else
		{
			// Mirror case anchored on the last node: entry 1 is placed a whole number of spacings
			// back from it.
			aussenknotenInBasisSgrpDar.Last().x = sdmath.Round(aussenknotenInBasisSgrpDar.Last().x, (int)BamGlo.Einstell.LaengenmaszGenakt.AnzNkommast);
			aussenknotenInBasisSgrpDar[aussenknotenInBasisSgrpDar.B4LastInd()].x = aussenknotenInBasisSgrpDar.Last().x;

			aussenknotenInBasisSgrpDar[1].x = sdmath.Round(aussenknotenInBasisSgrpDar[1].x, (int)BamGlo.Einstell.LaengenmaszGenakt.AnzNkommast);
			aussenknotenInBasisSgrpDar[1].x = aussenknotenInBasisSgrpDar.Last().x
				- stababstand * Zahlen_.CastToInt32((aussenknotenInBasisSgrpDar.Last().x - aussenknotenInBasisSgrpDar[1].x) / stababstand, 0.1);
			aussenknotenInBasisSgrpDar[0].x = aussenknotenInBasisSgrpDar[1].x;
		}

		// All four y values are rounded the same way, whichever side is the anchor.
		aussenknotenInBasisSgrpDar[0].y = sdmath.Round(aussenknotenInBasisSgrpDar[0].y, (int)BamGlo.Einstell.LaengenmaszGenakt.AnzNkommast);
		aussenknotenInBasisSgrpDar[1].y = sdmath.Round(aussenknotenInBasisSgrpDar[1].y, (int)BamGlo.Einstell.LaengenmaszGenakt.AnzNkommast);
		aussenknotenInBasisSgrpDar[aussenknotenInBasisSgrpDar.B4LastInd()].y = sdmath.Round(aussenknotenInBasisSgrpDar[aussenknotenInBasisSgrpDar.B4LastInd()].y, (int)BamGlo.Einstell.LaengenmaszGenakt.AnzNkommast);
		aussenknotenInBasisSgrpDar.Last().y = sdmath.Round(aussenknotenInBasisSgrpDar.Last().y, (int)BamGlo.Einstell.LaengenmaszGenakt.AnzNkommast);
	}

	/// <summary>
	/// Scratch buffer of four nodes for MoveGripPointsAt, shared by all instances.
	/// </summary>
	private static readonly gPoints RandPunkteInMoveGrip = new(4);

	/// <summary>
	/// Built once from a new vdPalette.
	/// </summary>
	private static ReadOnlyArray<vdColor> NichtroetlichePalettenfarben_gemischt { get; } = new(new vdPalette().NichtroetlichePalettenfarbenliste(true).ToArray());

	public vdColor DiagonalFarbe(int tepLfdNr)
	{
		// Positive element numbers pick a color from the non-reddish palette list through
		// Clamp_StepwiseDelta; zero or negative numbers use entry 250 of the document palette.
		if (tepLfdNr > 0)
		{
			int i = tepLfdNr.Clamp_StepwiseDelta(0, NichtroetlichePalettenfarben_gemischt.Count - 1, default(Partitionierung));
			return NichtroetlichePalettenfarben_gemischt[i];
		}
		else return Document.Palette[250];
	}

	private void UpdateToolTip()
	{
		// Keeps the designation that follows the marker in the current tooltip and rebuilds the
		// tooltip with the current diameter, count and spacing; a figure without points is left
		// unchanged.
		if (points.Count < 1) return;
		string eTeppichBezeichnung = null;
		ReadOnlySpan<char> innertxt = base.ToolTip.AsSpan();
		int lfdNrKennPos = innertxt.IndexOf(TeppichLfdNrKennerImTooltip.AsSpan());
		if (lfdNrKennPos > -1)
		{
			ReadOnlySpan<char> postLfdNrTxt = innertxt.Slice(lfdNrKennPos);
			int umbruch = postLfdNrTxt.IndexOf(ZeilenumbruchzeichenImTooltip.AsSpan());
			// When a line break follows the marker, the slice starts just after the marker and its
			// length comes from the break position; without one, everything after the marker is
			// taken.
			eTeppichBezeichnung = (umbruch > 0 ? postLfdNrTxt.Slice(TeppichLfdNrKennerImTooltip.Length, TeppichLfdNrKennerImTooltip.Length.Count_minTOmax(umbruch - 1)) : postLfdNrTxt.Slice(TeppichLfdNrKennerImTooltip.Length)).ToString();
		}

		base.ToolTip = TooltipText(Dmsr(), Stabanzahl, Stababstand(), eTeppichBezeichnung);
	}

	public string TooltipText((byte lage, byte teppichnr, byte ElemB_erstZ, bool valid) lageDaten = default)
	{
		// Without valid layer data no designation is shown; otherwise one is built only when the
		// element number is valid and the layer is non-zero.
		if (!lageDaten.valid)
			return TooltipText(Dmsr(), Stabanzahl, Stababstand(), null);
		int eLfdNr = ElemLfdNr();
		string eTeppichBezeichnung = !LaufendeNr<int>.IsValid(eLfdNr) || lageDaten.lage == 0 ? null :
			Teppichbezeichnung.LaufendeNrMitLagebez(eLfdNr, lageDaten.lage, lageDaten.ElemB_erstZ);
		return TooltipText(Dmsr(), Stabanzahl, Stababstand(), eTeppichBezeichnung);
	}

	public int IndexLastPt() => points.Count - 1;

	public int IndexB4LastPt() => points.Count - 2;

	public int IndexLetzterStab => Stabanzahl - 1;

	/// <summary>
	/// Indexes raw points, not bars.
	/// </summary>
	public gPoint PointWCS(int index) => ECSMatrix.Transform(points[index]);

	public gPoint B4LastPt()
	{
		return points[points.Count - 2];
	}

	/// <summary>
	/// true selects the first bar's start and false the last bar's start; Laengsmax picks the ends
	/// the same way.
	/// </summary>
	public gPoint Laengsmin(bool querMin) => querMin ? points[0] : points[IndexB4LastPt()];

	public gPoint Laengsmax(bool querMin) => querMin ? points[1] : points[IndexLastPt()];

	/// <summary>
	/// Bar i spans points 2i and 2i+1; the length is measured in the XY plane.
	/// </summary>
	public double Stablaenge(int barIndex) => points[barIndex + barIndex].Distance2D(points[barIndex + barIndex + 1]);

	/// <summary>
	/// <inheritdoc cref="Stablaenge(int)"/>
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public double Stablaengenquadrat(int barIndex) => points[barIndex + barIndex].AbstandsquadratXYzum(points[barIndex + barIndex + 1]);

	/// <summary>
	/// <inheritdoc cref="Stablaengenquadrat(int)"/>
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private Vector256<double> Stablaengen(Index stabA, Index stabB, Index stabC, Index stabD) =>
		Vector256.Sqrt(Vector256.Create(Stablaengenquadrat((int)stabA), Stablaengenquadrat((int)stabB), Stablaengenquadrat((int)stabC), Stablaengenquadrat((int)stabD)));

	/// <summary>
	/// für eine Gruppe
	/// </summary>
	public double MinStablaenge() => sdmath.Min(Stablaenge(0), Stablaenge(IndexLetzterStab));

	/// <summary>
	/// Sums all bar lengths. With hardware support and more than 15 bars, complete blocks of four
	/// are summed as vectors and the rest one by one: 18 bars give 4 blocks covering bars 0-15 and
	/// a scalar tail of bars 16 and 17.
	/// </summary>
	public double GesamtStablaenge()
	{
		double laengensumme = 0;
		int stabanzahl = Stabanzahl;
		int globalEinspanngeZurSafekeit = 0, globalOffenStaebeIndexOb = stabanzahl;
		if (Vector256.IsHardwareAccelerated && stabanzahl > 15)
		{
			globalEinspanngeZurSafekeit = stabanzahl / 4;
			globalOffenStaebeIndexOb = stabanzahl - (globalEinspanngeZurSafekeit * 4);
			// The counter marks the last bar of the current block, so the loop condition admits
			// only complete blocks.
			int imiStabindex = 0 + 3;
			var laengensumch = Stablaengen((Index)(imiStabindex - 3), (Index)(imiStabindex - 2), (Index)(imiStabindex - 1), (Index)imiStabindex);
			imiStabindex += 4;
			for (; imiStabindex < stabanzahl; imiStabindex += 4)
			{
				laengensumch += Stablaengen((Index)(imiStabindex - 3), (Index)(imiStabindex - 2), (Index)(imiStabindex - 1), (Index)imiStabindex);
			}

			laengensumme += SIMD.Sum(ref laengensumch);
		}

		// Without the vector path this equals the whole count and the loop starts at 0; with it, a
		// remainder of 0 skips the loop.
		if (globalOffenStaebeIndexOb > 0)
		{
			for (int imiStabindex = globalEinspanngeZurSafekeit * 4; imiStabindex < stabanzahl; imiStabindex++)
			{
				laengensumme += Stablaenge(imiStabindex);
			}
		}

		return laengensumme;
	}
	/// <summary>
	/// Returns one diameter-and-length entry per bar across the selection, or one per group for
	/// groups that CountBarsInSelection collapses. Every selected item must be a Stabgruppe, and
	/// the stack buffer holds one entry count per item.
	/// </summary>
	public static Stabausmasze[] Ausmasze(vdSelection sgrpn, double guenstigeLaengengleichheitstoleranz = 1, bool nurEineBeiGleicherStablaenge = false)
	{	
		Span<int> stabanzahlencontainer = stackalloc int[sgrpn.Count];
		Stabausmasze[] ausmaszen = new Stabausmasze[CountBarsInSelection(sgrpn, guenstigeLaengengleichheitstoleranz, nurEineBeiGleicherStablaenge, ref stabanzahlencontainer)];
		Index nxtziel = default;
		for (int i = 0; i < stabanzahlencontainer.Length; i++)
		{
			// A count of 1 writes only the first bar's length, whether the group was collapsed or
			// has a single bar.
			bool ignoriereAnzahl = stabanzahlencontainer[i] == 1;
			int addlength = ignoriereAnzahl ? 1 : ((Stabgruppe)sgrpn[i]).Stabanzahl;
			// nxtziel carries over from group to group, so the entries are written back to back.
			FillBarDimensions((Stabgruppe)sgrpn[i], addlength, ausmaszen, ref nxtziel);
		}

		return ausmaszen;
	}

	public vdLine FirstBar(bool inWCS = false)
	{
		var p = points;
		vdLine ret = new(p[0], p[1]);
		if (inWCS) ret.Transformby(ECSMatrix);
		return ret;
	}

	public vdLine Bar(int barIndex, bool inWCS = false)
	{
		// barIndex is a bar number; doubling it addresses the bar's start point.
		barIndex *= 2;
		var p = points;
		vdLine ret = new(p[barIndex], p[barIndex + 1]);
		if (inWCS) ret.Transformby(ECSMatrix);
		return ret;
	}

	/// <summary>
	/// True when the signed angle from the first bar to the reference line is zero or negative.
	/// </summary>
	public bool OrientationErsterStabZuRefBaselineOK()
	{
		Linie refbg = RefBasegeradeWCS(out var erster, out var letzter);
		double winkelVorzro = erster.Vorzeichenbehafteter_0bisPI_WinkelZu(ref refbg);
		return sdmath.Sign(winkelVorzro) < 1;
	}

	public double OrientierungRefBaselineECS() => ECSMatrix.DrehwinkelRadXYEbene();

	/// <summary>
	/// Turns the first bar's world inclination back by a quarter turn, giving the direction across
	/// the bars.
	/// </summary>
	public double InklinationRefBaselineWCS() =>
		Winkel.OrientierungZuInklination(Linie(0, true).InklinationRad() - sdmath.PI / 2);

	/// <summary>
	/// Line from the first bar's start to its projection onto the last bar's line, i.e. across the
	/// group between the two outer bars.
	/// </summary>
	public Linie RefBasegeradeWCS(out Linie firstBarWCS, out Linie lastBarWCS)
	{
		firstBarWCS = Linie(0, true);
		lastBarWCS = LetzterStab(true);
		var verschb2letzter = firstBarWCS.P0.ProjektionAufGleichungVon(ref lastBarWCS);
		return new Linie(in firstBarWCS.P0, ref verschb2letzter);
	}

	/// <summary>
	/// Delegates to BaselineParallelerLinien, using each bar's start point.
	/// </summary>
	public Linie RefBaselineWCS(out Linie firstBarWCS, out Linie lastBarWCS)
	{
		firstBarWCS = Linie(0, true);
		lastBarWCS = LetzterStab(true);
		return Melmeren.Linie.BaselineParallelerLinien(ref firstBarWCS, ref lastBarWCS, l => l.P0);
	}

	/// <summary>
	/// Uses the same doubling as Bar; inWCS transforms both end points by the ECS.
	/// </summary>
	public Linie Linie(int barIndex, bool inWCS = false)
	{
		barIndex *= 2;
		Punkt lagemin, lagemax;
		if (!inWCS)
		{
			lagemin = points[barIndex].ToPunkt();
			lagemax = points[barIndex + 1].ToPunkt();
			return new Linie(ref lagemin, ref lagemax);
		}
		else
		{
			lagemin = ECSMatrix.Transform(points[barIndex]).ToPunkt();
			lagemax = ECSMatrix.Transform(points[barIndex + 1]).ToPunkt();
			return new Linie(ref lagemin, ref lagemax);
		}
	}

	public vdLine LastBar(bool inWCS = false)
	{
		var p = points;
		vdLine ret = new(p[IndexB4LastPt()], p[IndexLastPt()]);
		if (inWCS) ret.Transformby(ECSMatrix);
		return ret;
	}

	public Linie LetzterStab(bool inWCS = false) => LastBar(inWCS).ToLinie();

	public Vertexes AussenVertexe(bool inWCS = false) => Aussenknoten(inWCS).ToVertexes();

	public gPoints Aussenknoten(bool inWCS = false)
	{
		gPoints knots = new(4);
		Aussenknoten(knots, inWCS);
		return knots;
	}

	/// <summary>
	/// Appends without clearing: first bar start and end, then last bar start and end. Callers that
	/// reuse a buffer must clear it first, and a single-bar group yields that bar twice.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void Aussenknoten(gPoints container, bool inWCS = false)
	{
		var p = points;
		container.Add(p[0]);
		container.Add(p[1]);
		container.Add(p[p.Count - 2]);
		container.Add(p[p.Count - 1]);

		if (inWCS)
		{
			container[0] = ECSMatrix.Transform(container[0]);
			container[1] = ECSMatrix.Transform(container[1]);
			container[2] = ECSMatrix.Transform(container[2]);
			container[3] = ECSMatrix.Transform(container[3]);
		}
	}
	
	/// <summary>
	/// Expresses this group's outer nodes in the system of the first group of a loop. On the first
	/// call (inverse still null), it stores this ECS and its inverse and fills the buffer in object
	/// space, which is already that system. Later calls call DisposeItems on the buffer, refill it
	/// in world space and apply the stored inverse.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void AussenknotenImBezugAufSchleifentreffer0wcs(ref Matrix treffer0InvertierteKopie, gPoints _4puffer, ref Matrix treffer0)
	{
		if (treffer0InvertierteKopie != null)
		{
			_4puffer.DisposeItems();
			Aussenknoten(_4puffer, true);
			treffer0InvertierteKopie.TransformRefPt(_4puffer);
		}
		else
		{
			_4puffer.RemoveAll();
			treffer0 = ECSMatrix;
			treffer0InvertierteKopie = (Matrix)treffer0.Clone();
			treffer0InvertierteKopie.Invert();

			Aussenknoten(_4puffer, false);
		}
	}

	public vdPolyline Rahmen(bool inWCS = false)
	{
		// Polyline through the four outer nodes in Aussenknoten order; empty when no point
		// collection exists.
		if (mPoints != null) return new vdPolyline() { VertexList = AussenVertexe(inWCS) };
		return new();
	}

	public double QuerMax_Min()
	{
		var p = points;
		// IsVert() is always true, so this is the x distance from the first point to the last,
		// e.g. 0 to 900 gives 900.
		return IsVert() ? p.Last().x - p[0].x : (p.Last().y - p[0].y);
	}
	public bool IsParallelogrammOrStabOrPunkt(double toleranz = 1)
	{
		// Fewer than two bars count as true; otherwise the world-space axes of the first and last
		// bar are tested as a parallelogram within the tolerance.
		if (Stabanzahl < 2) return true;

		Matrix4x4 m4 = ECSMatrix.ToMatrix4x4();
		var stab0 = Stabachse(0, in m4);

		var stabn = Stabachse(IndexLetzterStab, in m4);

		return GleichorientierteParallelen.IsParallelogramm(ref stab0, ref stabn, (TasksguenstigeToleranz<double>)toleranz);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool StablaengenEqualApprox(double guenstigeLaengentoleranz) => IsParallelogrammOrStabOrPunkt(guenstigeLaengentoleranz);

	/// <summary>
	/// This method always returns true.
	/// </summary>
	public static bool IsVert() => true;
	/// <summary>
	/// Read back from the ManZuf property written at creation.
	/// </summary>
	public bool Manzuf() => this.GetXPropBool("ManZuf");

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public double Stababstand(double defaultreturn = 150) => this.GetXPropDBL("dist", defaultreturn);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public float Dmsr() => this.GetXPropFLT("D", 10);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public int ElemLfdNr() => this.GetXPropInt("E");

	/// <summary>
	/// => Dmsr() + Stababstand()
	/// </summary>
	public FlaechenbewDaten Flaechenbewehrung() => new(Dmsr(), Stababstand());

	/// <summary> Default-empty-string </summary>
	public string Zusatzbeschriftung() => this.GetXPropStr("desc");

	/// <summary>
	/// Parses the integral text written at creation, with the category's default as the fallback
	/// argument.
	/// </summary>
	public TernaryNumSys Verlegungskategorie() => Enum_.Parse(this.GetXPropStr("dcat").AsSpan(), default(TernaryNumSys));
	#endregion

	public bool IsUngueltig()
	{
		var p = points;
		// Invalid when the first or last bar axis contains NaN or has zero length, or when any
		// point has NaN in x or y.
		var tIdea = Stabachse(0);
		if (tIdea.HasNaN() || tIdea.Laenge() == 0) return true;

		tIdea = Stabachse(IndexLetzterStab);
		if (tIdea.HasNaN() || tIdea.Laenge() == 0) return true;

		foreach (var par in p)
		{
			if (double.IsNaN(par.x) || double.IsNaN(par.y))
				return true;
		}

		return false;
	}

	#region Statische Methoden

	public static byte LaengenNkommastellen => BamGlo.Einstell.LaengenmaszGenakt.AnzNkommast;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static vdColor DmsrFarbe(float dmsr_standard) =>
		Rundstahlmasz.BarDiameterIsInInch(dmsr_standard) ? GetDmsrFarbeASTM(dmsr_standard) : GetDmsrFarbeISO(dmsr_standard);

	/// <summary>
	/// One entry per diameter group, pairing its ISO color with its ASTM and ISO sizes.
	/// </summary>
	internal static ReadOnlyCollection<Stabdmsrfarbe<vdColor>> DmsrFarben = Array.AsReadOnly(
	BamFarben.StabdmsrFarbengruppe.SelectToArray(e => new Stabdmsrfarbe<vdColor>(BamFarben.Stab_ISO(e.IsoMM).TOvdColor(),
	new StabdmsrStandardEquivPaar(e.AstmZoll, e.IsoMM))));

	#endregion

	#region hillsebezogene code, die ähnl. teppicheinzelstabmanipfkt sind

	/// <summary>
	/// Reduces the grip indexes of a multi-grip selection to one grip. A single index is returned
	/// unchanged, and two or more than three indexes are rejected. For three, a side midpoint with
	/// both its corners (5 with 1 and 2, 7 with 0 and 3) becomes that side, and a bar midpoint with
	/// its corners becomes the corner picked by the drag sign: {4, 0, 1} with stabIsVert true and
	/// dy 5 gives 1. Other triples keep the first index.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static Index ResolveGripIndex(Span<int> knotenindexe, double dx, double dy, bool stabIsVert)
	{
		if (knotenindexe.Length == 0) return Index.DefaultUngueltig();

		Index is1 = (Index)(knotenindexe[0]);
		if (knotenindexe.Length > 1)
		{
			switch (knotenindexe.Length)
			{
				case 3:
					if (knotenindexe.Contains(5) && knotenindexe.Contains(1) && knotenindexe.Contains(2))
						is1 = (Index)5;
					else if (knotenindexe.Contains(7) && knotenindexe.Contains(0) && knotenindexe.Contains(3))
						is1 = (Index)7;
					else if (knotenindexe.Contains(4) && knotenindexe.Contains(0) && knotenindexe.Contains(1))
						is1 = (stabIsVert ? dy : dx) > 0 ? (Index)1 : (Index)0;
					else if (knotenindexe.Contains(6) && knotenindexe.Contains(2) && knotenindexe.Contains(3))
						is1 = (stabIsVert ? dy : dx) > 0 ? (Index)2 : (Index)3;

					break;

				default:
					return Index.DefaultUngueltig();
			}
		}
		return is1;
	}

	#endregion

	#region Stabanzahl-, indzies-, im aussenmaeßegeaenderten Bereich etc...

	internal static int CountBarsInSelection(vdSelection sgrpn, double guenstigeLaengengleichheitstoleranz, bool nurEinStabBeiRechteckigkeit, ref Span<int> stabanzahlencontainer)
	{
		int endanzahlInkl1ZurKlammerung = 0;
		for (int i2 = 0; i2 < stabanzahlencontainer.Length; i2++)
		{
			Stabgruppe sgs = (Stabgruppe)sgrpn[i2];
			// When the flag is set, a multi-bar group that forms a parallelogram within tolerance
			// contributes one entry, since its bars share one length; otherwise it contributes one
			// entry per bar. Every selected item must be a Stabgruppe.
			int desAktuellenSgrpneigeneStabsachsen = nurEinStabBeiRechteckigkeit && sgs.Stabanzahl > 1 && sgs.IsParallelogrammOrStabOrPunkt(guenstigeLaengengleichheitstoleranz) ? 1 : (sgs.Stabanzahl);
			endanzahlInkl1ZurKlammerung += desAktuellenSgrpneigeneStabsachsen;
			stabanzahlencontainer[i2] = desAktuellenSgrpneigeneStabsachsen;
		}
		return endanzahlInkl1ZurKlammerung;
	}

	/// <summary>
	/// Writes stabanzahl entries of diameter and bar length starting at nxtziel and leaves nxtziel
	/// after the last one. With hardware support and more than 15 bars, blocks of four lengths are
	/// computed as vectors, and the scalar loop resumes at the Start given by GesamtCountAnteil,
	/// which must be the first bar the vector loop left out.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void FillBarDimensions(Stabgruppe sg, int stabanzahl, Stabausmasze[] ausmaszen, ref Index nxtziel)
	{
		float dms = sg.Dmsr();
		Index silentbefehlssetris = default;

		if (Vector256.IsHardwareAccelerated && stabanzahl > 15)
		{
			SIMD.GesamtCountAnteil(Anzahl<int>.NewUnchecked(stabanzahl), 4, 0, out Indexoffset parallelite_limit);
			silentbefehlssetris = parallelite_limit.Start;
			for (int imiStabindex = 0 + 3; imiStabindex < stabanzahl; imiStabindex += 4)
			{
				var simdStab_diamvw = dms;
				var simdStab_laenge2rim = sg.Stablaengen((Index)(imiStabindex - 3), (Index)(imiStabindex - 2), (Index)(imiStabindex - 1), (Index)imiStabindex);

				Index prvnxt = nxtziel;
				nxtziel = (Index)((int)prvnxt + 1);
				ausmaszen[(int)prvnxt] = new(simdStab_diamvw, simdStab_laenge2rim[0]);
				prvnxt = nxtziel;
				nxtziel = (Index)((int)prvnxt + 1);
				ausmaszen[(int)prvnxt] = new(simdStab_diamvw, simdStab_laenge2rim[1]);
				prvnxt = nxtziel;
				nxtziel = (Index)((int)prvnxt + 1);
				ausmaszen[(int)prvnxt] = new(simdStab_diamvw, simdStab_laenge2rim[2]);
				prvnxt = nxtziel;
				nxtziel = (Index)((int)prvnxt + 1);
				ausmaszen[(int)prvnxt] = new(simdStab_diamvw, simdStab_laenge2rim[3]);
			}
		}

		// Covers the whole range when the vector path is not taken, because the start then stays
		// at 0.
		for (int prvstabindex = (int)silentbefehlssetris; prvstabindex < stabanzahl; prvstabindex++)
		{
			Index prvnxt = nxtziel;
			nxtziel = (Index)((int)prvnxt + 1);
			ausmaszen[(int)prvnxt] = new(dms, sg.Stablaenge(prvstabindex));
		}
	}
	#endregion
}
