using Melmeren;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdPrimaries;
using MiviTro.Professional.vdCollections;
using MiviTro.Geometry;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.Constants;
using MiviTro.Render;


namespace SharedVDraw
{
    /// <summary>
    /// Extension-Methods  zur Konvertierung von ObnoRio-Datentypen in VDraw-Datentypen.<br></br>
    /// </summary>
    public static class ObnoRioExts
    {
        /// <summary>
        /// Eine neue, separte Instanz vom Typ <b>Melmeren.Punkt</b> wird angelegt.
        /// </summary>
        public static Punkt ToPunkt(this gPoint pt)
        {
            // Z is dropped: a gPoint at (1, 2, 5) becomes Punkt (1, 2).
            return new Punkt(pt.x, pt.y);
        }
        /// <summary>
        /// Eine neue, separte Instanz vom Typ <b>Melmeren.Punkt3D</b> wird angelegt.
        /// </summary>
        public static Punkt3D ToPunkt3D(this gPoint pt)
        {
            return new Punkt3D(pt.x, pt.y, pt.z);
        }
        /// <summary>
        /// Eine neue, separte Instanz vom Typ <b>MiviTro.Geometry.gPoint</b> wird angelegt.<br></br>
        /// Z=0 wird immer interpretiert.
        /// </summary>
        public static gPoint TOgPoint(in this Punkt p)
        {
            return new gPoint(p.X, p.Y);
        }
        /// <summary>
        /// Eine Transformierte, neue, separte Instanz vom Typ <b>MiviTro.Geometry.gPoint</b> wird angelegt.<br></br>
        /// Z=0 wird immer interpretiert.
        /// </summary>
        public static gPoint TOgPoint(in this Punkt p, Matrix transform)
        {
            gPoint _pt1 = new gPoint(p.X, p.Y);
            transform.TransformRefPt(ref _pt1);
            return _pt1;
        }
        /// <summary>
        /// Eine transformierte und skalierte, neue, separte Instanz vom Typ <b>MiviTro.Geometry.gPoint</b> wird angelegt.<br></br>
        /// Die Matrix wird nicht modifiziert. <br></br>
        /// Z=0 wird immer interpretiert.
        /// </summary>
        public static gPoint TOgPoint(in this Punkt p, Matrix transform, double faktor)
        {
            // Scaling happens after the transform, so the translation is scaled too. For example,
            // (1, 2) moved by (10, 0) and scaled by 2 gives (22, 4), not (12, 4).
            gPoint _pt1 = p.TOgPoint(transform);
            _pt1.x *= faktor;
            _pt1.y *= faktor;
            // Z is scaled as well, because the transform may have given the point a non-zero
            // height.
            _pt1.z *= faktor;
            return _pt1;
        }
        /// <summary>
        /// Eine skalierte, neue, separte Instanz vom Typ <b>MiviTro.Geometry.gPoint</b> wird angelegt.<br></br>
        /// Das bestehende <b>Punkt</b> wird nicht modifiziert. <br></br>
        /// Ein Skalierfaktor von 1 wird nicht berechnet. <br></br>
        /// Z=0 wird immer interpretiert.
        /// </summary>
        public static gPoint TOgPoint(in this Punkt p, double faktor)
        {
            gPoint _pt1 = p.TOgPoint();
            _pt1.Mal(faktor);
            return _pt1;
        }
        /// <summary>
        /// Gibt z=0 auf das Ergebnis aus.</br>
        /// InLine-Optimierung für den JIT-Compiler.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vertex ToVertex(in this Punkt p)
        {
            return new Vertex(p.X, p.Y, 0d);
        }
        /// <summary>
        /// Eine neue, separte Instanz vom Typ <b>MiviTro.Geometry.gPoint</b> wird angelegt.
        /// </summary>
        public static gPoint TOgPoint(in this Punkt3D p)
        {
            return new gPoint(p.X, p.Y, p.Z);
        }
        public static Vertex ToVertex(in this Punkt3D p)
        {
            return new Vertex(p.X, p.Y, p.Z);
        }
        /// <summary>
        /// Inklinationswinkel des Vektors<br></br>
        /// [0° bis 360°].<br></br>
        /// <para></para>
        /// Der <b>Gitterazimuth</b> (Peilung) <b>=</b> 90° - <b>Vektor2D.InklinationDeg</b>.
        /// </summary>
        [Anwendungskontext("Entspricht Angle2DDirection")]
        public static double Angle2DDirection(this Vektor v)
        {
            // The value comes back in radians from InklinationRad.
            return v.InklinationRad();
        }

        #region Spezifisch VDraw


        /// <summary>
        /// Liefert eine <b>AutoCAD-Linie</b>. 
        /// </summary>
        internal static vdLine TOvdLine(in this Linie linie)
        {
            return new vdLine(linie.P0.TOgPoint(), linie.P1.TOgPoint());
        }
        /// <summary>
        /// Orthogonale Xachse = Längsachse
        /// </summary>
        internal static vdLine TOvdLine(this OrthoLinie linie)
        {
            // With IsVert false the long axis runs along X, so Laengsmin 0, Laengsmax 5, Quer 2
            // gives (0,2)-(5,2). With IsVert true the axes swap and the line is (2,0)-(2,5).
            if (linie.IsVert == false)
            {
                return new vdLine(new gPoint(linie.Laengsmin, linie.Quer), new gPoint(linie.Laengsmax, linie.Quer));
            }
            else
            {
                return new vdLine(new gPoint(linie.Quer, linie.Laengsmin), new gPoint(linie.Quer, linie.Laengsmax));
            }
        }
        /// <summary>
        /// Erstellt eine Linie ohne Spezifizierung des Attributs <b>ReferenceIndex</b>.
        /// </summary>
        public static Linie ToLinie(this vdLine linie)
        {

            // ToPunkt keeps only x and y, so the Z of both end points is discarded.
            var _p0 = linie.StartPoint.ToPunkt();
            var _p1 = linie.EndPoint.ToPunkt();
            return new Linie(in _p0, in _p1);
        }
        /// <summary>
        /// Liefert einen neu angelegten Array vom Typ <b>MiviTro.Geometry.gPoints</b><br></br>
        /// Die Properties <b>index-* werden nicht erstellt.</b></br>
        /// </summary>
        public static gPoints TogPoints(this IList<Punkt> punkte)
        {
            // Capacity is preset from Count; an empty list yields an empty gPoints.
            gPoints _pts = new gPoints(punkte.Count);
            foreach (var _pkt in punkte)
            {
                _pts.Add(_pkt.TOgPoint());
            }
            return _pts;
        }
        /// <summary>
        /// Liefert einen neu angelegten Array vom Typ <b>MiviTro.Geometry.Vertexes</b>.<br></br>
        /// </summary>
        public static Vertexes ToVertexes(this IList<Punkt> punkte)
        {
            // Every vertex gets Z = 0 through ToVertex(Punkt).
            Vertexes _pts = new Vertexes(punkte.Count);
            foreach (var _pkt in punkte)
            {
                _pts.Add(_pkt.ToVertex());
            }
            return _pts;
        }
        /// <summary>
        /// Liefert einen neu angelegten Array vom Typ <b>MiviTro.Geometry.Vertexes</b>.<br></br>
        /// </summary>
        public static Vertexes ToVertexes(this ReadOnlySpan<Punkt> punkte)
        {
            Vertexes _pts = new Vertexes(punkte.Length);
            foreach (var _pkt in punkte)
            {
                _pts.Add(_pkt.ToVertex());
            }
            return _pts;
        }
        /// <summary>
        /// Erstellen eines AutoCAD-Polyline mit Eigenschaft vdPolyline.Vertexes.
        /// </summary>
        public static vdPolyline ToPolyline(this IList<Punkt> poly, vdDocument doc, VdConstPlineFlag flag = VdConstPlineFlag.PlineClose)
        {
            // The flag defaults to PlineClose, so callers who want an open polyline must pass
            // another flag explicitly.
            vdPolyline _vdpl = new vdPolyline(doc, poly.ToVertexes()) { Flag = flag };
            return _vdpl;
        }
        /// <summary>
        /// Erstellen eines AutoCAD-Polyline mit Eigenschaft vdPolyline.Vertexes.
        /// </summary>
        public static vdPolyline ToPolyline(this ReadOnlySpan<Punkt> poly, vdDocument doc, VdConstPlineFlag flag = VdConstPlineFlag.PlineClose)
        {
            vdPolyline _vdpl = new vdPolyline(doc, poly.ToVertexes()) { Flag = flag };
            return _vdpl;
        }
        /// <summary>
        /// Erstellen eines AutoCAD-Polyline mit Eigenschaft vdPolyline.Vertexes.
        /// </summary>
        public static vdPolyline ToPolyline(this Polygon poly, vdDocument doc, VdConstPlineFlag flag = VdConstPlineFlag.PlineClose)
        {
            // This goes through the span overload, so polygons and point lists build their
            // vertices the same way.
            return ToPolyline((ReadOnlySpan<Punkt>)poly.Knoten, doc, flag);
        }

        #endregion

        #region Matrix-Extension :  Statt AutoCAD-Matrix3d die MiviTro.Geometry.Matrix

        /// <summary>
        /// Die erweiterten Matrizen werden verwendet für die Transformationen im Terminalkontext.<br></br>
        /// In den Teilbereichen<br></br>
        /// - A00 - A23 <br></br>
        /// finden affine Transformationen statt. Der Teilbereich<br></br>
        /// - A30 - A33 <br></br>
        /// wird im allgemeinen nicht benutzt, spätestens einmünden in den VDraw-Terminalkontext dann werden die Eigenschaften ignoriert.<br></br>
        /// </summary>
        public static Matrix ToMatrix(in this Matrix4x4 m)
        {//Properties nur gelesen ohne Property-Overhead
            // All sixteen entries are copied, including the bottom row. ToMatrix4x4 copies them
            // back element for element, so a round trip keeps every value.
            return new Matrix()
            {
                A00 = m.M00, A01 = m.M01, A02 = m.M02, A03 = m.M03,
                A10 = m.M10, A11 = m.M11, A12 = m.M12, A13 = m.M13,
                A20 = m.M20, A21 = m.M21, A22 = m.M22, A23 = m.M23,
                A30 = m.M30, A31 = m.M31, A32 = m.M32, A33 = m.M33
            };
        }
        public static Matrix4x4 ToMatrix4x4(this Matrix m)
        {//Properties nur gelesen ohne Property-Overhead
            return new Matrix4x4(
                m.A00, m.A01, m.A02, m.A03,
                m.A10, m.A11, m.A12, m.A13,
                m.A20, m.A21, m.A22, m.A23,
                m.A30, m.A31, m.A32, m.A33);
        }
        /// <summary>
        /// Liefert die eigentliche - das Verhalten beschreibende - Transformationsmatrix, ohne den Translationsanteil einzubeziehen.
        /// </summary>
        [Ermittlung("Linearabbildung")]
        public static Matrix3x3 Linearabbildung(this Matrix m)
        {
            // Only the upper-left 3x3 block is taken; the translation column A03, A13, A23 and the
            // bottom row are left out.
            return new Matrix3x3(m.A00, m.A01, m.A02,
                           m.A10, m.A11, m.A12,
                           m.A20, m.A21, m.A22);
        }
        /// <summary>
        /// Zerlegt die Transformations-Matrix in Linearabbildung und Translationsanteil.
        /// </summary>
        public static Matrix3x3 ToMatrix3x3(this Matrix m, out Punkt3D offset)
        {
            offset = m.Offset();
            return Linearabbildung(m);

        }
        /// <summary>
        /// [X-Translationsanteil,Y-Translationsanteil,Z-Translationsanteil].
        /// </summary>
        public static Punkt3D Offset(this Matrix m)
        {
            // The translation sits in column 3, the same entries that Verschiebungsmatrix writes.
            return new Punkt3D(m.A03, m.A13, m.A23);
        }
        /// <summary>
        /// Transformation aller Punkte eines Arrays.
        /// </summary>
        public static void TransformRefPt(this Matrix referenz, gPoints points)
        {
            for (int i = 0; i < points.Count; i++)
            {
                var _pt = points[i];
                referenz.TransformRefPt(ref _pt);
            }
        }

        #endregion
        #region Matrizen im engeren Kontext von MELMEREN

        /// <summary>
        /// Addition der Vektoren (d, . , .) zur Translationsmatrix (Col3-Row0)
        /// </summary>
        [Anwendungskontext("Verschiebungsmatrix")]
        [Ermittlung("TranslateMatrix")]
        public static Matrix Verschiebungsmatrix(double dx, double dy, double dz = 0)
        {
            // The offsets are added to the translation column of a freshly constructed Matrix.
            // With dx = 3, dy = 4 and dz left at its default, a point is moved by (3, 4, 0).
            Matrix disp = new Matrix();
            disp.A03 += dx;
            disp.A13 += dy;
            disp.A23 += dz;
            return disp;
        }
        /// <summary>
        /// Example: (2, 0, 3) gives the diagonal 2, 1, 3. Values within Default3DMatrixEquality of
        /// zero count as zero. Negative factors pass unchanged and mirror that axis.
        /// </summary>
        [Anwendungskontext("Skaliermatrix")]
        [Ermittlung("ScaleMatrix")]
        public static Matrix Skaliermatrix(double a, double b, double c)
        {
            //Zunächst eine invertierbare Matrix: ein Faktor 0 wird durch 1 ersetzt.
            if (Globals.AreEqual(a, 0, Globals.Default3DMatrixEquality)) a = 1;
            if (Globals.AreEqual(b, 0, Globals.Default3DMatrixEquality)) b = 1;
            if (Globals.AreEqual(c, 0, Globals.Default3DMatrixEquality)) c = 1;
            return new Matrix() { A00 = a, A11 = b, A22 = c };
        }
        public static Matrix Skaliermatrix(double faktorXYZ)
        {
            // One factor is used for all three axes, with the same zero-to-one replacement.
            return Skaliermatrix(faktorXYZ, faktorXYZ, faktorXYZ);
        }

        /// <summary>
        /// Einen skalierte, neue, separate Instanz vom Typ <b>MiviTro.Geometry.Matrix</b> wird angelegt.<br></br>
        /// Die bestehende Matrix wird nicht modifiziert. <br></br>
        /// Ein Skalierfaktor von 1 wird nicht berechnet. <br></br>
        /// </summary>
        public static Matrix ScaledMatrix(this Matrix m, double faktorXYZ) 
        {
            return m.ScaledMatrix(faktorXYZ, faktorXYZ, faktorXYZ);
        }

        /// <summary>
        /// Einen skalierte, neue, separate Instanz vom Typ <b>MiviTro.Geometry.Matrix</b> wird angelegt.<br></br>
        /// Die bestehende Matrix wird nicht modifiziert. <br></br>
        /// Ein Skalierfaktor von 1 wird nicht berechnet. <br></br>
        /// </summary>
        public static Matrix ScaledMatrix(this Matrix m, double faktorX, double faktorY, double faktorZ =1)
        {         
            // Cloning first keeps the caller's matrix unchanged; ScaleMatrix then works on the
            // copy only.
            var _mnue = m.CloneMat();           
            _mnue.ScaleMatrix(faktorX, faktorY, faktorZ);
            return _mnue;
        }

        #endregion
        #region PrintScale
        /// <summary>
        /// Liefert den Printmaßstab aus der vdPrint eines Zeichnungs-Layout als PrinterScale.<br></br>
        /// Bei Erfolg funktioniert diese Methode wie der vdPrint.PrintScale-Getter.<br></br>
        /// Löst der Getter eine Ausnahme aus, wird <b>null</b> geliefert und <b>false</b> zurückgegeben.
        /// </summary>
        public static bool TryGetPrintScale(this vdPrint print, out PrinterScale scale)
        {
            try
            {
                // Any exception from the getter is swallowed here, whatever its type.
                scale = print.PrintScale;
            }
            catch (Exception)
            {
                scale = null;
            }
            // The result is also false when the getter returns null without throwing.
            return scale != null;
        }
        #endregion
    }
}
