using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics;

namespace Melmeren
{
    /// <summary>
    /// Definiert eine Linie mit unendlich vieren Nachkommastellen im euklidischen, dreidimensionalen Raum
    /// </summary>
    public readonly partial struct Linie3D
    {
        public readonly Punkt3D P0;
        public readonly Punkt3D P1;
        public readonly int Id;

        #region Konstruktoren
        /// <summary>
        /// Definiert eine Linie aus zwei Punkten als eigenständige Kopie
        /// </summary>
        /// <param name="p0">Start</param>
        /// <param name="p1">Ende</param>
        /// <param name="id">Ergänzende Identifikationsnummer</param>
        public Linie3D(in Punkt3D p0, in Punkt3D p1, int id = -1)
        {
            P0 = p0;
            P1 = p1;
            Id = id;
        }

        /// <summary>
        /// Definiert eine Linie mit Dezimaltrennzeichen
        /// </summary>
        /// <param name="p0x">X-Koordinate Punkt 0</param>
        /// <param name="p0y">Y-Koordinate Punkt 0</param>
        /// <param name="p0z">Z-Koordinate Punkt 0</param>
        /// <param name="p1x">X-Koordinate Punkt 1</param>
        /// <param name="p1y">Y-Koordinate Punkt 1</param>
        /// <param name="p1z">Z-Koordinate Punkt 1</param>
        /// <param name="id">Ergänzende Identifikationsnummer</param>
        public Linie3D(double p0x, double p0y, double p0z, double p1x, double p1y, double p1z, int id = -1)
        {
            P0 = new Punkt3D(p0x, p0y, p0z);
            P1 = new Punkt3D(p1x, p1y, p1z);
            Id = id;
        }
        #endregion

        #region Methoden
        /// <summary>
        /// Prüft, ob eine Koordinade NaN (Not a Number) ist.
        /// </summary>
        public bool HasNaN() => P0.HasNaN() || P1.HasNaN();

        /// <summary>
        /// Die Mitte
        /// </summary>
        public Punkt3D Mitte() => P0.MitteZu(P1);
        #region 3D-Gleichung
        /// <summary>
        /// Erzeugt eine neue 3D-Gleichung
        /// </summary>
        internal Vektorgleichung3D Gleichung() => new(P0, ToVektor());
        #endregion
        #region Orientierung
        /// <summary>
        /// Rechnerischer Richtungswinkel zur x-Achse aus dieser Perspektive: rechte Handregel zur y-Achse, im BSPP-/WinForms-Koordinatensystem ist dies rechtsdrehend bzw. im Drehsinn des Uhrzeigers
        /// </summary>
        /// <returns>Grad</returns>
        public double InklinationRadXY() => Winkel.Inklination(DeltaX(), DeltaY());
        /// <summary>
        /// Rechnerischer Richtungswinkel zur x-Achse aus dieser Perspektive: rechte Handregel zur y-Achse, im BSPP-/WinForms-Koordinatensystem ist dies rechtsdrehend bzw. im Drehsinn des Uhrzeigers
        /// </summary>
        /// <param name="dezimal">Anzahl der Ergebnis-Nachkommastellen</param>
        /// <returns>Grad</returns>
        public double InklinationRadXY(byte dezimal) => Winkel.Inklination(DeltaX(), DeltaY()).Gerundet(dezimal);

        /// <summary>
        /// Rechnerischer Richtungswinkel zur x-Achse aus dieser Perspektive: rechte Handregel zur y-Achse, im BSPP-/WinForms-Koordinatensystem ist dies rechtsdrehend bzw. im Drehsinn des Uhrzeigers
        /// </summary>
        /// <returns>Bogenmaß</returns>
        public double OrientierungRadXY() => Math.Atan2(DeltaY(), DeltaX());
        /// <summary>
        /// Rechnerischer Richtungswinkel zur x-Achse aus dieser Perspektive: rechte Handregel zur y-Achse, im BSPP-/WinForms-Koordinatensystem ist dies rechtsdrehend bzw. im Drehsinn des Uhrzeigers
        /// </summary>
        /// <param name="dezimal">Anzahl der Ergebnis-Nachkommastellen</param>
        /// <returns>Grad</returns>
        public double OrientierungGradXY(byte dezimal = 15) => Math.Round(Winkel.RadInGrad(OrientierungRadXY()), dezimal);
        #region Erweiterungen für 2D und 3D-Drehungen
        /// <summary>
        /// Richtungswinkel gegenüber einer Ebene - dabei wird nur der horizontale Kathedenteil genutzt. 0° = parallel zur Ebene, 90° = normal auf die Ebene
        /// </summary>
        /// <returns>Grad 0-90°</returns>
        public double WinkelMit(in Ebene e)
        {
            // The angle is taken between the plane equation and the normalised direction vector. A
            // zero-length line gives no usable direction, so its result is not meaningful.
            Ebenengleichung gleichung = e.Gleichung(Gleichungsform.Homogen);
            Vektor3D vektor = ToVektor();
            vektor = vektor.Normiert();
            return gleichung.WinkelMit(vektor);
        }
        #endregion
        #endregion
        #region Vergleiche und Prüfungen
        /// <summary>
        /// Prüft auf Schnitt mit einer anderen Linie unter Zuhilfenahme von Vektorgleichungen. Dabei können jedoch Spitzen (Winkelscheitel) nicht erkannt werden.
        /// </summary>
        internal bool SchneidetGleichungVon(in Linie3D linie2) => Gleichung().Schneidet(linie2.Gleichung(), 0.01f);

        #region Equals-Überschreibungen
        /// <summary>
        /// Prüft auf Gleichheit zweier Linien mit absoluter Abweichung je Punkt
        /// </summary>
        /// <param name="l">Vergleichspartner</param>
        /// <param name="absToleranz">Absolute Abweichung pro Koordinate je Punkt</param>
        public bool Equals(in Linie3D l, double absToleranz)
        {
            return P0.Equals(l.P0, absToleranz) && P1.Equals(l.P1, absToleranz);
        }
        public override bool Equals(object? obj)
        {
            // Boxed values that are not a Linie3D are never equal. Equality otherwise uses the
            // `in` overload, and GetHashCode only combines P0 and P1, so Id is not part of the
            // hash.
            if (obj is not Linie3D) { return false; }
            Linie3D l = (Linie3D)obj;
            return this.Equals(in l);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(P0, P1);
        }
        #endregion
        #endregion
        #region Manipulation
        /// <summary>
        /// Gibt den senkrechten Vektor des Kreuzproduktes der Richtungsvektoren zurück
        /// </summary>
        /// <returns>Normalvektor</returns>
        public static Vektor3D NormalZu(in Linie3D l1, in Linie3D l2)
        {
            Vektor3D l1Richt = l1.ToVektor();
            Vektor3D l2Richt = l2.ToVektor();
            // The result depends on the order of l1 and l2. Swapping them reverses the normal.
            // Parallel lines give the zero vector.
            return Vektor3D.KreuzProdukt(l1Richt, l2Richt);
        }
        #region Verschiebung
        internal Linie3D Offset(in Vektor3D weg)
        {
            // Offset does not pass Id, so the shifted line gets the default Id of -1. GedrehtUm
            // with a quaternion keeps Id.
            return new Linie3D(P0 + weg, P1 + weg);
        }
        #endregion
        #region Drehung
        public Linie3D GedrehtUm(in Quaternion transform)
        {
            Punkt3D p0 = P0.GedrehtUm(transform);
            Punkt3D p1 = P1.GedrehtUm(transform);
            return new Linie3D(p0, p1, Id);
        }
        #region 3D
        /// <summary>
        /// Fügt eine neue, rotierte Linie hinzu.
        /// </summary>
        /// <param name="winkelRad">Drehwinkel (Standard - rechtsdrehend positiv) im Bogenmaß, bei WinForms- und BSPP-Koordinatensystemen ist eine Drehung im Uhrzeigersinn demnach positiv.</param>
        /// <param name="achse"></param>
        /// <returns></returns>
        public Linie3D GedrehtUmP0(double winkelRad, Raumachse achse) => new(P0, P1.GedrehtRad(winkelRad, achse, P0));

        /// <summary>
        /// Fügt eine neue, rotierte Linie hinzu.
        /// </summary>
        /// <param name="winkel">Winkel mit Maß</param>
        /// <param name="achse"></param>
        /// <param name="zentrum"></param>
        /// <returns></returns>
        public Linie3D GedrehtUm(Winkel<double> winkel, Raumachse achse, in Punkt3D zentrum = default) => new(P0.Gedreht(winkel.Wert, achse, zentrum, !winkel.InGrad), P1.Gedreht(winkel.Wert, achse, zentrum, !winkel.InGrad));
        /// <summary>
        /// Drehung im R3 um die z-Achse
        /// </summary>
        public Linie3D GedrehtUm(Winkel<double> winkel, in Punkt zentrum = default) => GedrehtUm(winkel, Raumachse.Z, zentrum.ToPunkt3D(0));
        #endregion
        #endregion Drehung
        #endregion Manipulation
        #region Datenkonversion
        /// <summary>
        /// Als Verktoranteile
        /// </summary>
        public Vektor3D ToVektor() => new(P1.X - P0.X, P1.Y - P0.Y, P1.Z - P0.Z);

        /// <summary>
        /// Variable X auf Punkt 0
        /// </summary>
        public double DeltaX() => P1.X - P0.X;
        /// <summary>
        /// Variable Y auf Punkt 0
        /// </summary>
        public double DeltaY() => P1.Y - P0.Y;
        /// <summary>
        /// Variable Z auf Punkt 0
        /// </summary>
        public double DeltaZ() => P1.Z - P0.Z;

        /// <summary>
        /// Erzeugt eine neue Linie mit den X-/Y-Komponenten
        /// </summary>
        public Linie ToLinieXY() => new(P0.ToPunkt(), P1.ToPunkt());
        #endregion
        #endregion Methoden
        #region SIMD
        /// <summary>
        /// Die Längen der Linien in einem 4er-Pack für SIMD-Berechnungen
        /// </summary>
        internal static Vector256<double> Laengen(in Linie3D l0, in Linie3D l1, in Linie3D l2, in Linie3D l3)
        {
            // Four lines are packed into one 256-bit vector, one lane per line, so the coordinate
            // differences are squared, summed and square-rooted for all four lines at once. Lane k
            // holds the length of line lk, for example a line from (0,0,0) to (3,4,0) gives 5 in
            // its lane.
            return Vector256.Sqrt(
                SIMD.Quadrat(Vector256.Create(l0.P1.X, l1.P1.X, l2.P1.X, l3.P1.X) - Vector256.Create(l0.P0.X, l1.P0.X, l2.P0.X, l3.P0.X))
                + SIMD.Quadrat(Vector256.Create(l0.P1.Y, l1.P1.Y, l2.P1.Y, l3.P1.Y) - Vector256.Create(l0.P0.Y, l1.P0.Y, l2.P0.Y, l3.P0.Y))
                    + SIMD.Quadrat(Vector256.Create(l0.P1.Z, l1.P1.Z, l2.P1.Z, l3.P1.Z) - Vector256.Create(l0.P0.Z, l1.P0.Z, l2.P0.Z, l3.P0.Z)));
        }
        #endregion
        #region Berechnung

        /// <summary>
        /// Länge im Quadrat
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public double Laengenquadrat() => Math.Pow(DeltaX(), 2) + Math.Pow(DeltaY(), 2) + Math.Pow(DeltaZ(), 2);

        /// <summary>
        /// Länge der Strecke im R3
        /// </summary>
        /// <returns></returns>
        public double Laenge() => Math.Sqrt(Laengenquadrat());

        #endregion Berechnung
    }
}
