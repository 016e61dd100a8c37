/*
 * Fits a main content area into a drawing region, with insets and a choice of scale denominators.
 * The constructor sets the unit factor, the base scale and the allowed denominators, and callers
 * may add more. SetzeHauptinhaltsmasze stores the content size, and GerechneterMaszstabUpdaten
 * then picks a denominator. The scaled sizes, the centring margin and the offset vector used by
 * MoveBlock all depend on that chosen scale, so they are only meaningful after a nonzero result.
 */
using Melmeren;
using MiviTro.Geometry;
using MiviTro.Professional.vdFigures;


namespace ZalbeVel
{
    /// <summary>
    /// Layout für einen Zeichnungsbereich
    /// </summary>
    sealed partial class Bereichslayout
    {
        const float FaktorMillimeterZuInch = Einheiten.FLT_FactorMmToIn;

        readonly float Einheitenfaktor;

        Abmessungen<double> Layout;
        Punkt Layoutvollbreitenanfang;

        [Anwendungskontext("Innenabstände zum Haupinhalt")]
        internal readonly Randabstaende HauptinhaltsinnenabstandZEinh;

        Abmessungen<double> Haupinhalt;
        Abmessungen<double> MinHaupinhaltsmasz;

        internal readonly ushort BasisMaszstab;

        readonly List<short> NormalisierteMaszstabNenner;

        internal short GerechneterMaszstab { get; private set; }

        public Bereichslayout(double width, double height, in Randabstaende innenabstaendeZumGrafikobjektZEinh, bool imperial)
        {
            // Millimetre inputs are multiplied by this factor: 1 in metric mode, the mm-to-inch
            // constant in imperial mode.
            Einheitenfaktor = imperial ? FaktorMillimeterZuInch : 1;
            HauptinhaltsinnenabstandZEinh = innenabstaendeZumGrafikobjektZEinh;
            BasisMaszstab = Gl.AktuellesBauteil.Maszstabnenner(getBasisMaszstabnenner: true);
            SetzeLayoutmasze(width, height, default(Vektor), true);

            // The collection expression builds a new list for each instance, so added denominators
            // never change the shared Planlayout table.
            NormalisierteMaszstabNenner = imperial
                ? [.. Planlayout.NormalisierteMaszstabnenner.SelectToArray(e => (short)e.Imperial)]
                : [.. Planlayout.NormalisierteMaszstabnenner.SelectToArray(e => (short)e.Metrisch)];
        }

        double Hauptinhaltsnettobreite => Layout.Breite - HauptinhaltsinnenabstandZEinh.Links - HauptinhaltsinnenabstandZEinh.Rechts;

        double Hauptinhaltsnettohoehe => Layout.AliasHoehe - HauptinhaltsinnenabstandZEinh.Unten - HauptinhaltsinnenabstandZEinh.Oben;

        /// <summary>
        /// Erlaubt einen Maszstab in metrischen Einheiten. Darf nicht genormt sein.
        /// </summary>
        public void HinzufuegeMetrischeMaszstabnenner(ReadOnlySpan<short> maszstabNenner)
        {
            Span<short> nenner = stackalloc short[maszstabNenner.Length];
            maszstabNenner.CopyTo(nenner);
            // The caller's values are copied to a stack buffer first, because the Span overload
            // converts its entries in place when imperial.
            HinzufuegeMetrischeMaszstabnenner(nenner);
        }

        /// <summary>
        /// Erlaubt einen Maszstab in metrischen Einheiten. Darf nicht genormt sein.
        /// </summary>
        public void HinzufuegeMetrischeMaszstabnenner(params Span<short> maszstabNenner)
        {
            // The exact float comparison works because Einheitenfaktor was assigned from this same
            // constant.
            if (Einheitenfaktor == FaktorMillimeterZuInch)
                for (int i = 0; i < maszstabNenner.Length; i++)
                    maszstabNenner[i] = (short)Maszstab.ImperialAusMetrischemNenner(maszstabNenner[i]).NormalisierterNenner();
            NormalisierteMaszstabNenner.EnsureCapacityToAdd(maszstabNenner.Length);
            // Added denominators go after the normalized ones, so GerechneterMaszstabUpdaten tries
            // them only when no earlier entry fits.
            for (int i = 0; i < maszstabNenner.Length; i++)
                NormalisierteMaszstabNenner.Add(maszstabNenner[i]);
        }

        /// <summary>
        /// Example: base 100 and computed 200 give 0.5, so content is drawn at half size. A
        /// computed scale of 0 gives a division by zero.
        /// </summary>
        public double RelativMaszstabSkalierfaktor() => (double)BasisMaszstab / GerechneterMaszstab;

        public void MoveBlock(gPoint lowerleftFramePt, vdInsert blk)
            => blk.Move(lowerleftFramePt, RichtungswegZuHaupinhaltsminkoordkanten());

        /// <summary>
        /// The stored minimum wins whenever the scaled height would be smaller.
        /// </summary>
        public double Haupinhaltshoehe_Skaliert() => Math.Max(MinHaupinhaltsmasz.AliasHoehe, Haupinhalt.AliasHoehe * RelativMaszstabSkalierfaktor());

        public double Haupinhaltsbreite_Skaliert() => Math.Max(MinHaupinhaltsmasz.Breite, Haupinhalt.Breite * RelativMaszstabSkalierfaktor());

        public double Inhaltsgesamtbreite() => HauptinhaltsinnenabstandZEinh.Links + Haupinhaltsbreite_Skaliert() + HauptinhaltsinnenabstandZEinh.Rechts;

        /// <summary>
        /// Centres the content horizontally. Example: layout width 300 and total content width 200
        /// leave 50 on each side. The result is negative when the content is wider.
        /// </summary>
        public double UebrigerLayoutrandraum() => (Layout.Breite - Inhaltsgesamtbreite()) / 2;

        public double UebrigeHoehe_OhneExtraBeschnitt(double extraAbzuziehenderWertMM)
            => Layout.AliasHoehe - HauptinhaltsinnenabstandZEinh.Unten - HauptinhaltsinnenabstandZEinh.Oben - extraAbzuziehenderWertMM * Einheitenfaktor - Haupinhaltshoehe_Skaliert();

        /// <summary>
        /// X adds the centring margin and the left inset, while Y adds only the bottom inset, so
        /// content is centred horizontally and not vertically.
        /// </summary>
        public Vector RichtungswegZuHaupinhaltsminkoordkanten()
            => new Vector(
                    Layoutvollbreitenanfang.X + UebrigerLayoutrandraum() + HauptinhaltsinnenabstandZEinh.Links,
                    Layoutvollbreitenanfang.Y + HauptinhaltsinnenabstandZEinh.Unten,
                    0
                );

        public void SetzeHauptinhaltsmasze(double breiteMM, double hoeheMM, double minBreiteMM = 0, double minHoeheMM = 0)
        {
            // Sizes arrive in millimetres and are stored in drawing units. The minimums are kept
            // only as lower bounds for the scaled sizes.
            Haupinhalt = new Abmessungen<double>(breiteMM * Einheitenfaktor, hoeheMM * Einheitenfaktor);
            MinHaupinhaltsmasz = new Abmessungen<double>(minBreiteMM * Einheitenfaktor, minHoeheMM * Einheitenfaktor);
        }

        /// <summary>
        /// Ermittelt den Maszstabnenner über das Seitenverhältnis zu den Hauptinhaltsnettomaßen
        /// </summary>
        /// <returns>
        /// - GerechneterMaszstab und Rückgabewert Maszstab, an dem Hauptinhalt basierend auf Seitenverhältnis in das Layout mit Rändern passen kann.
        /// - Bei Rückgabewert 0 trifft kein normierter Maszstabnenner zu
        /// </returns>
        public short GerechneterMaszstabUpdaten()
        {
            // The smaller ratio is used so that both width and height fit. Example: net width 200
            // over content 400 gives 0.5, and net height 100 over content 100 gives 1, so the
            // ratio is 0.5.
            double verhaeltnisfaktor = Math.Min(
                Hauptinhaltsnettobreite / Haupinhalt.Breite,
                Hauptinhaltsnettohoehe / Haupinhalt.AliasHoehe
            );

            // The first match in list order wins. With a ratio of 0.5 and base 100, denominator
            // 100 gives 50 and fails, while 200 gives 100 and is returned.
            foreach (short mogj in NormalisierteMaszstabNenner)
                if (verhaeltnisfaktor * mogj >= BasisMaszstab)
                    return GerechneterMaszstab = mogj;

            return GerechneterMaszstab = 0;
        }
    }
}
