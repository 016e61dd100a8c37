/*
 * Small extension helpers for the drawing and Melmeren types in the ObnoRio_ partial class: gPoint
 * operators and in-place coordinate edits and rounding, vdLine rounding through 256-bit vectors,
 * conversions between vector and point types, bar group diagonals, bar size checks and IFC import
 * messages. GrundbewehrungFuellen, EingabenPruefen and LochumrisseBilden serve the sync and
 * reinforcement field steps in ObnoRio_: SyncDataOk calls GrundbewehrungFuellen, and GenerateBewFU
 * calls LochumrisseBilden for each hole list.
 */
using Melmeren;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics;
using MiviTro.Geometry;
using MiviTro.Professional.CommandLineObjects;
using MiviTro.Professional.Constants;
using MiviTro.Professional.ConstObjects;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using MiviTro.Professional.vdSettings;
using MiviTro.Professional.vdUtilities;
using MiviTro.Render;
using MiviTro.Serialize;
using static System.Math;
namespace ZalbeVel;
using ZalreTix;
using SharedVDraw;

public static partial class ObnoRio_
{
    #region gPoint
    /// <summary>
    /// Both operators add only x and y and keep the left point's z.
    /// </summary>
    extension(gPoint)
    {
        public static gPoint operator +(gPoint left, Punkt right)
            => new(left.x + right.X, left.y + right.Y, left.z);
        public static gPoint operator +(gPoint p, Vektor delta)
            => new(p.x + delta.X, p.y + delta.Y, p.z);
    }

    /// <summary>
    /// Sets x and y and leaves z unchanged.
    /// </summary>
    public static void Neusetzen(this gPoint pt, in Punkt koord)
    {
        (pt.x, pt.y) = koord.Tuple();
    }
    public static void Neusetzen(this gPoint pt, BinaryNumSys index, double koord)
    {
        // The default index selects x; any other index selects y. Koordinate uses the same
        // mapping.
        if (index == default)
        {
            pt.x = koord;
            return;
        }
        pt.y = koord;
    }
    internal static double Koordinate(this gPoint p, BinaryNumSys index)
        => index != default ? p.y : p.x;
    public static void Versetzen(this gPoint pt, double dx, double dy, double dz = 0)
    {
        pt.x += dx;
        pt.y += dy;
        pt.z += dz;
    }
    public static void Runden(this gPoint pt, byte dezimal)
    {
        // Math.Round with digits uses banker's rounding, so 0.125 at 2 decimals gives 0.12. For 0
        // decimals, all three coordinates are rounded to integers together in one Vector256
        // operation.
        if (dezimal != 0)
        {
            pt.x = Round(pt.x, dezimal);
            pt.y = Round(pt.y, dezimal);
            pt.z = Round(pt.z, dezimal);
            return;
        }
        Vector256<double> gerundet = Vector256.Round(pt.Vektor256(0));
        (pt.x, pt.y, pt.z) = SIMD.Tuple3(ref gerundet);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void Runden(this gPoint pt, (byte x, byte y) dezimal)
    {
        // Each axis gets its own decimal count, and z is not touched.
        pt.x = Round(pt.x, dezimal.x);
        pt.y = Round(pt.y, dezimal.y);
    }
    public static void Ceiling(this gPoint pt)
    {
        // All three coordinates go up to the next integer in one vector operation; Floor below
        // does the same downward.
        Vector256<double> gerundet = Vector256.Ceiling(pt.Vektor256(0));
        pt.x = gerundet[0];
        pt.y = gerundet[1];
        pt.z = gerundet[2];
    }
    public static void Floor(this gPoint pt)
    {
        Vector256<double> gerundet = Vector256.Floor(pt.Vektor256(0));
        pt.x = gerundet[0];
        pt.y = gerundet[1];
        pt.z = gerundet[2];
    }
    #endregion gPoint
    #region line
    internal static void Runden(this vdLine l, byte dezimal)
    {
        // Rounds both end points in place, z included.
        l.StartPoint.Runden(dezimal);
        l.EndPoint.Runden(dezimal);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void RundenXY(this vdLine l)
    {
        // The start x, start y, end x and end y are packed into one vector and rounded to
        // integers; z stays as it is.
        l.NeusetzeKnotenXY(Vector256.Round(l.Knotenxyxy()));
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void RundenXY(this vdLine l, byte dezimal)
    {
        Vector256<double> xyxy = l.Knotenxyxy();
        l.NeusetzeKnotenXY(SIMD.Gerundet(ref xyxy, dezimal, false));
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void RundenXY(this vdLine l, in Vector256<double> nkommastellenzehnerpotenz256)
    {
        // The precomputed power-of-ten vector saves building it per call. Midpoints round to even,
        // and the remainder output is discarded.
        Vector256<double> xyxy = l.Knotenxyxy();
        Vector256<double> rest = default;
        l.NeusetzeKnotenXY(SIMD.Gerundet(ref xyxy, in nkommastellenzehnerpotenz256, false, MidpointRounding.ToEven, ref rest));
    }
    internal static void Runden(this vdLine li1, (byte x, byte y) dezimal)
    {
        li1.StartPoint.Runden(dezimal);
        li1.EndPoint.Runden(dezimal);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void NeusetzeKnotenXY(this vdLine l, in Vector256<double> xyxy)
    {
        // Lane order matches the packing: 0 and 1 are the start point, 2 and 3 the end point.
        l.StartPoint.x = xyxy[0];
        l.StartPoint.y = xyxy[1];
        l.EndPoint.x = xyxy[2];
        l.EndPoint.y = xyxy[3];
    }
    #endregion line
    #region vectors
    /// <summary>
    /// The 2D vector conversions set z to 0.
    /// </summary>
    public static Vector ToVector(this Vektor v)
        => new(v.X, v.Y, 0);
    public static Vector ToVector(this Einheitsvektor d)
        => new((double)d.Xratio, (double)d.Yratio, 0);
    public static Vektor ToVektorXY(this Vector v)
        => new(v.x, v.y);
    public static Vektor3D ToVektor3D(this Vector v)
        => new(v.x, v.y, v.z);
    public static Vector ToVector(this Vektor3D v)
        => new(v.X, v.Y, v.Z);
    public static PointF[] ToPointF(this Punkt[] punkte)
    {
        PointF[] punkteF = new PointF[punkte.Length];
        // Each coordinate is narrowed from double to float.
        for (int i = 0; i < punkte.Length; i++)
            punkteF[i] = punkte[i].ToPointF();
        return punkteF;
    }
    public static PointF ToPointF(this in Punkt p)
        => new((float)p.X, (float)p.Y);
    public static bool IsInside(this gPoint pt, Box box)
        => box.PointInBox(pt);
    public static bool IsInside(this gPoint pt, MiviTro.Render.Region region)
        => region.IsPointInside(pt);
    #endregion vectors
    #region line
    internal static vdLine TOvdLine(this Melmeren.Linie linie)
        => new vdLine(linie.P0.TOgPoint(), linie.P1.TOgPoint());
    internal static vdLine TOvdLine(this Melmeren.Linie linie, vdDocument doc)
        => new vdLine(doc, linie.P0.TOgPoint(), linie.P1.TOgPoint());
    internal static vdLine TOvdLine(this Melmeren.OrthoLinie linie)
    {
        // A horizontal line runs from Laengsmin to Laengsmax in x at y = Quer. The vertical case
        // swaps the axes.
        if (linie.IsVert == false)
            return new vdLine(new gPoint(linie.Laengsmin, linie.Quer), new gPoint(linie.Laengsmax, linie.Quer));
        return new vdLine(new gPoint(linie.Quer, linie.Laengsmin), new gPoint(linie.Quer, linie.Laengsmax));
    }
    /// <summary>
    /// Liefert die Diagonale einer Stabgruppe im Teppich vom Anfang des ersten bis zum Ende des letzten Stabs.
    /// </summary>
    /// <param name="iStabgruppe">Die Nummer der Stabgruppe im Teppich.</param>
    /// <param name="scale">Der Maßstab für die Koordinaten.</param>
    /// <param name="transMat">Die Transformationsmatrix, die angewendet werden soll.</param>
    /// <returns>Eine MiviTro-Linie.</returns>
    public static vdLine Diagonale(this Melmeren.BamTeppich t, int iStabgruppe, double scale, MiviTro.Geometry.Matrix? transMat = null)
    {
        // The diagonal runs from the start of the first bar (at Quermin) to the end of the last
        // bar (at Quermax), scaled, and then transformed if a matrix is given.
        double left_x = t.Stabgruppen[iStabgruppe].Quermin * scale;
        vdLine leftvert = new(
            new gPoint(left_x, t.StabLaengsMin(iStabgruppe, 0) * scale),
            new gPoint(left_x, t.StabLaengsMax(iStabgruppe, 0) * scale));
        double right_x = t.Stabgruppen[iStabgruppe].Quermax * scale;
        vdLine rightvert = new(
            new gPoint(right_x, t.StabLaengsMin(iStabgruppe, t.Stabgruppen[iStabgruppe].Stabanzahl - 1) * scale),
            new gPoint(right_x, t.StabLaengsMax(iStabgruppe, t.Stabgruppen[iStabgruppe].Stabanzahl - 1) * scale));
        vdLine diag = new(leftvert.StartPoint, rightvert.EndPoint);
        if (transMat != null)
            diag.Transformby(transMat);
        return diag;
    }
    #endregion line
    #region vdPolyline
    public static double AbsArea(this vdPolyline vdPoly)
        => Abs(vdPoly.Area());

    public static Melmeren.Rundstahlmasz AufVorhandenseinKontrollierte(this Melmeren.Rundstahlmasz stabgroesse, Span<Melmeren.Rundstahlmasz> inventar, bool ausfallmeldungFuerProjekt
        = true)
    {
        // If the size is not in the inventory, the size in the reversed standard format is tried.
        // If that one exists, it is returned instead. If neither exists, the original is returned
        // unchanged, optionally after a message.
        if (!inventar.Contains(stabgroesse))
        {
            Rundstahlmasz umgekehrtesFormat = stabgroesse.StandardformatUmgekehrt();
            if (!inventar.Contains(umgekehrtesFormat))
            {
                if (ausfallmeldungFuerProjekt)
                {
                    // A 40-character stack buffer holds the size designation for the message.
                    Span<char> sp1 = stackalloc char[40];
                    Span<char> kombin_inkNullen = Rundstahlmasz.Bezeichnung(stabgroesse.Dmsr, sp1);
                    Span<Indexoffset> offsets = stackalloc Indexoffset[1];
                    MsgBox.Inform(BamSprache.Uebersetzung(1191, kombin_inkNullen.AsSpanKombi<char>(offsets)),
                        BamSprache.Stabgroesse);
                }
                
            }
            else
                stabgroesse = umgekehrtesFormat;
        }
        return stabgroesse;
    }
    #endregion vdPolyline
    #region ifc
    public static string Meldung(this FehlercodeIfcImport code, string vorsatz = "")
    {
        // Appends the text for the code to the given prefix; unlisted codes return the prefix
        // unchanged.
        switch (code)
        {
            case FehlercodeIfcImport.IFC_Import_kein_Geometry_Body:
                vorsatz += BamSprache.UebersetzungOrDE(1818, new Zeichenfolge(BamSprache.Uebersetzung(74)));
                break;
            case FehlercodeIfcImport.PolygonOverlap:
                vorsatz += BamSprache.UebersetzungOrDE(1818, new Zeichenfolge(BamSprache.Uebersetzung(740)));
                break;
            case FehlercodeIfcImport.IFC_Import_Datei_fehlt:
                vorsatz += $"{SprachenMgr.Uebersetzung(61, "Datei")}: " + SprachenMgr.Uebersetzung(1180);
                break;
            case FehlercodeIfcImport.IFC_Import_kein_Bauteil_Grundriss:
                vorsatz += SprachenMgr.Uebersetzung(897);
                break;
            case FehlercodeIfcImport.IFC_Import_kein_Projekt:
                vorsatz += $"{SprachenMgr.Projekt()}: " + SprachenMgr.Uebersetzung(1180);
                break;
            case FehlercodeIfcImport.IFC_Import_Version_nicht_supported:
                vorsatz += "IFC version not supported.";
                break;
            case FehlercodeIfcImport.IFC_Import_kein_Stabtyp_in_Stahlsorte:
                vorsatz += SprachenMgr.Uebersetzung(1819);
                break;
            case FehlercodeIfcImport.IFC_Import_kein_IfcProduct:
                vorsatz += BamSprache.UebersetzungOrDE(1820, new Zeichenfolge(SprachenMgr.Bauteil(true)));
                break;
            default:
                break;
        }

        return vorsatz;
    }

    public static string Meldung(this WarnungscodeIfcImport warnCode)
    {
        // Unlisted warning codes give an empty string.
        return warnCode switch
        {
            WarnungscodeIfcImport.InvalidProjektName => "IFC " + BamSprache.Uebersetzung(1765, "Projektname ist ungültig."),
            WarnungscodeIfcImport.MinStabachsabstandUnterschritten => BamSprache.Uebersetzung(887, "Stabachsabstand zu klein!"),
            WarnungscodeIfcImport.StraightProfileEliminated => BamSprache.Uebersetzung(1766, "Gerade Stäbe nicht importiert."),
            WarnungscodeIfcImport.SlabCountGreaterThanOne => BamSprache.Uebersetzung(1767, "Mehrere Platte im IFC Model."),
            WarnungscodeIfcImport.NoStraightProfileGirde => BamSprache.Uebersetzung(1764, "Nicht-gerade Stäbe") + ".",
            WarnungscodeIfcImport.SomeGroups_NotIn_Slabobb => BamSprache.Uebersetzung(1768, "Stabgruppen liegen außerhalb der Platte."),
            WarnungscodeIfcImport.AngeledProfiles => BamSprache.Uebersetzung(1769, "Schräge Stäbe") + ".",
            WarnungscodeIfcImport.Bauteil_nicht_im_Model => BamSprache.Uebersetzung(1413, "Kein Bauteil") + ".",
            _ => "",
        };
    }
    public static bool IsNullOrEmptyBisStabfamilien(this ZalreTix.Bewehrungcontainer bc)
    => bc == null || bc.Eisen.Stabfamilien.IsNullOrEmpty();

    internal static void GrundbewehrungFuellen(BamBauteil bpb, bool imperial, Bauteil? bt_AusIfcFallsNull, bool fallIFC = false)
    {

        // IFC mode without a component fills layers 1 to 4 from the IFC data and skips layers
        // without IFC reinforcement. No imperial conversion happens here; SyncDataOk converts
        // afterwards.
        if (fallIFC && bt_AusIfcFallsNull == null)
        {
            for (int i = 1; i < 5; i++) if (Gl.IfcDaten.Bewehrungen[i] != null)
                {
                    var l = bpb.Grundbew[i] = Gl.IfcDaten.Bewehrungen[i].Grundbew.Clone();
                    string paramwert = ((Lage2CharsEN)i).Attributwert("overlap", "600");
                    string isauto = ((Lage2CharsEN)i).Attributwert("isauto", "1");
                    // Defaults are overlap "600" and isauto "1". For example, isauto "0" with
                    // overlap "750" gives a fixed lap length of 750, while isauto "1" gives an
                    // automatic length with 0.
                    if ((String_.IsNullOrEmpty(isauto) || isauto == "0") && Zahlen_.TryParse<float>(paramwert, out float zahl))
                        l.Stosslaenge = new Zahlwertangabe<float>(zahl, false);
                    else l.Stosslaenge = new Zahlwertangabe<float>(true, 0);
                }
        }
        else if (bt_AusIfcFallsNull != null)
        {
            // With a component, only its valid layers are cloned, and in the IFC case the height
            // is taken from the IFC reinforcement. The whole component is then converted from
            // imperial units once. With neither a component nor IFC, nothing is filled.
            for (int ilage = 1; ilage < 5; ++ilage)
                if (!bt_AusIfcFallsNull.Grundbew[ilage].IsUngueltig())
                {
                    var l = bpb.Grundbew[ilage] = bt_AusIfcFallsNull.Grundbew[ilage].Clone();
                    if (fallIFC && Gl.IfcDaten.Bewehrungen[ilage] != null) l.Hoehe = Gl.IfcDaten.Bewehrungen[ilage].Grundbew.Hoehe;
                }
            if (imperial)
                bpb.ImperialInSIUmrechnen();
        }
    }
    #endregion ifc
    /// <summary>
    /// Same rules as the local validation in SyncDataOk: warnings give Nein, and the first error
    /// stops with Fehler.
    /// </summary>
    internal static Melmeren.Bool3states EingabenPruefen(BamBauteil bpb)
    {
            Melmeren.LageDE akt_lage = LagenMgr.Lage();
            Melmeren.Bool3states ok = Melmeren.Bool3states.Ja;
            List<Melmeren.Aufgabenbericht> ber = Melmeren.BamLage.IsKeineOrAlle(akt_lage) ? bpb.ValidateEingaben(Melmeren.Hauptrichtung.foo_Quer)
                                              : bpb.ValidateEingaben((int)akt_lage, Melmeren.Hauptrichtung.foo_Quer, true);
            if (ber != null && ber.Count > 0)
            {
                foreach (Melmeren.Aufgabenbericht be in ber)
                {
                    string txt = be.Text + System.Environment.NewLine + Melmeren.BamGlo.Projekt.Baunorm.Vollname();
                    if (be.Fall.Status == Angelegenheitstand.Warnung)
                    {
                        Melmeren.MsgBox.Warn(txt, Melmeren.BamSprache.Warnung_ + " " + be.Titel);
                        ok = Melmeren.Bool3states.Nein;
                    }
                    else
                    {
                        Melmeren.MsgBox.InformError(txt, Melmeren.BamSprache.Fehler_ + " " + be.Titel);
                        return Melmeren.Bool3states.Fehler;
                    }
                }
            }
            return ok;
    }
    /// <summary>
    /// Holes are offset with the flag offset &lt; 0, the opposite of the outer outline's offset
    /// &gt;= 0. An empty hole or one whose offset throws is counted in fehleranzahl and skipped, so
    /// the result can hold fewer holes than vdLoecher.
    /// </summary>
    internal static Polygone LochumrisseBilden(List<vdPolyline> vdLoecher, bool sindUeberrollbar, double offset, vdDocument doc, ref int fehleranzahl, ref vdSelection vdBFUs)
    {
        Polygone loecher = new(vdLoecher.Count);
        for (int i = 0; i < vdLoecher.Count; i++)
        {
            try
            {
                vdPolyline loch = vdLoecher[i];
                if (loch.VertexList.Count != 0)
                {
                    vdPolyline bfu = loch.BfuOffset(offset, offset < 0, doc);
                    if (sindUeberrollbar)
                        XProperties2.SetUeberrollbaresLoch(bfu, true);
                    loecher.Add(bfu.ToBewehrungsfeldumriss());
                    // The offset polyline is also collected for the caller's return selection.
                    vdBFUs.Add(bfu);
                }
                else
                    ++fehleranzahl;
            }
            catch
            {
                ++fehleranzahl;
            }
        }
        return loecher;
    }
}
