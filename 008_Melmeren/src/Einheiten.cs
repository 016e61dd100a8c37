/*
 * Holds unit constants and static helpers that convert lengths between millimetres, centimetres,
 * inches, feet, typographic points, screen pixels and character cells. Pixel conversions take the
 * resolution either as a number or from a form's Graphics.DpiX. Length levels
 * (LaengeneinheitStufe) are split by the sign of their value: positive is metric, negative is
 * imperial. FaktorToBasis, FaktorTo, IsMetrisch and IsImperial all rely on that sign. Beschriftung
 * writes a rounded length into a caller buffer, using LaengeIn2Einheiten for feet and inches.
 * FootInchFractionSys parses foot-inch text such as 5'-3" into inches or feet, and formats inch
 * values back into such text.
 */
using System;
using System.Linq;
using System.Numerics;
using static System.Numerics.IFloatingPointIeee754<double>;
using static System.Numerics.IFloatingPointIeee754<float>;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Runtime.Intrinsics;
using System.Buffers;
using System.Collections.Frozen;
namespace Melmeren
{
    public static partial class Einheiten
    {
        /// <summary>
        /// wie in <see cref="Symbole.Monospaced_Breite_CharHoehe_Ratio"/>
        /// </summary>
        internal const float VernuenftigeDefaultwindowsfontBreite_HoeheVerhaeltnis = 0.8f;
        /// <summary>
        /// 1 cm = 10 mm
        /// </summary>
        public const float FactorCmToMm = 10;
        /// <summary>
        /// inch: <br>1 Inch to mm (1 inch = 2.54 cm) = 25.4 mm</br><br>
        ///  <para><see langword="25.4"/> mm</para>
        /// </br>
        /// </summary>
        public const string FactorInToMmStr = "25.4";

    
        
        /// <summary>
        /// Ft to m<br> = <see langword="0.3048"/> m</br>
        /// </summary>
        public const string FactorFtToMStr = "0.3048";


        /// <summary>
        /// inch: <br>1 Inch to mm (1 inch = 2.54 cm) = 25.4 mm</br><br>
        ///  <para><see langword="25.4"/> mm</para>
        /// </br>
        /// </summary>
        public const float FLT_FactorInToMm = 25.4f;

        /// <summary>
        /// Ft to m<br> =  <para><see langword="0.3048"/> m</para></br>
        /// </summary>
        public const float FLT_FactorFtToM = 0.3048f;
        /// <summary>
        /// inch in mm
        /// </summary>
        public const double FactorInToMm = 25.4; // 1 Inch to mm(1 inch = 2.54 cm) = 25.4 mm

        /// <summary>
        /// 1 Ft to M(0.3048 m)
        /// </summary>
        public const double FactorFtToM = 0.3048;

        /// <summary>
        /// 1 Ft to mm
        /// </summary>
        public const double FactorFtToMm = 304.8;

        /// <summary>
        /// Ft to inch, 1 Ft = 12 Inch
        /// </summary>
        public const double FactorFtToIn = 12;
        /// <summary>
        /// Reciprocal of FactorFtToIn (1/12) written out to double precision. TryParseTotalFoot
        /// multiplies parsed inches by it, so 30 inches give 2.5 feet.
        /// </summary>
        public const double FactorInToFt = 0.08333333333333333d;
        

        /// <summary>
        /// 1 lb = 0.45359236 kg
        /// </summary>
        public const float FactorLbToKg = 0.45359236f;
        /// <summary>
        /// 1 lb/ft = 1.4882 kg/m
        /// </summary>
        public const float FactorLbPerFtToKgPerM = 1.4882f;
        /// <summary>
        /// mm in inch
        /// </summary>
        public const float FLT_FactorMmToIn = 0.03937008f;
        /// <summary>
        /// mm in inch
        /// </summary>
        public const double FactorMmToIn = 0.03937007874015748;

        /// <summary>
        /// 1 mm to Foot (1 Foot = 304.8 mm)
        /// </summary>
        public const double FactorMmToFt = 1.0 / 304.8;
        /// <summary>
        /// cm in inch
        /// </summary>
        public const double FactorCmToIn = 1.0 / 2.54;

        /// <summary>
        /// 1 m to ft (1 m = 3.28084 ft)
        /// </summary>
        public const float FLT_FactorM_ToFt = 3.28084f;

        /// <summary>
        /// 1 m to ft (1 m = 3.28084 ft)
        /// </summary>
        public const double FactorM_ToFt = 3.280839895013123;
        /// <summary>
        /// 1 kg = 2.2046 lb
        /// </summary>
        public const float FactorKgToLb = 2.2046227f;
        /// <summary>
        /// 1mm²/m = 1in²/ft
        /// </summary>
        public const float FactorMm2PerMToIn2PerFt = 4.72441e-4f;
        /// <summary>
        /// 1cm²/m = 1in²/ft
        /// </summary>
        public const float FactorCm2PerMToIn2PerFt = 4.72441e-2f;

        /// <summary>
        /// 1in²/ft = <see cref="FactorIn2PerFtToMm2PerM"/>mm²/m
        /// </summary>
        public const float FactorIn2PerFtToMm2PerM = 2116.6665f;
        /// <summary>
        /// 1 MPa is about 145.04 psi. The factor two lines down is its reciprocal: 145.03773 ×
        /// 0.0068947575 ≈ 1.
        /// </summary>
        [Obsolete("AnwendungskontextAttribute of Aci318m: use MPaToPsi")]
        internal const float MPaToPSI = 145.03773f;
        [Obsolete("AnwendungskontextAttribute of Aci318m: use MPaToPsi")]
        internal const float _PSItoMPa = 0.0068947575f;
        /// <summary>
        /// One point is 1/72 inch. The literal matches 1/72 to about eight significant digits.
        /// </summary>
        public const double Definition_PointToInch = 0.013888888992369175;
        /// <summary>
        /// Millimetres per point, 25.4 / 72. MmToPoint divides by it, so 25.4 mm give about 72 pt.
        /// </summary>
        public const double PointToMM = 0.352777780406177;
        public const string AreaReinforcement_SI = "mm²/m";
        public const string AreaReinforcement_Imperial = "in²/ft";
        public const string LiniearDensity_SI = "kg/m";
        public const string LiniearDensity_Imperial = "lb/ft";
        /// <summary>
        /// Alias of FactorMmToIn used as the SI-to-imperial length factor.
        /// </summary>
        internal const double LaengeneinheitBasisSItoImperial = FactorMmToIn;
        public const double MmInMeter = 0.001;
        public const double KubikMmInKubikmeter = 1e-09;
        public const byte MaxZeichenanzahlFuerLaenge = 13;
        public const byte MaxZeichenanzahlFuerMasse = 13;
        // Einzelstückerstellung. Fürs Rechnen. Für die Messregeln gibt es dann das obere Maß separat.
        public static System.ValueTuple<byte, float> OneInchTo => ((byte)72, 2.54f);
        /// <summary>
        /// Item1 is 864 = 72 × 12 points per foot and Item2 is 12 inches per foot.
        /// LaengeIn2Einheiten multiplies the foot fraction by Item2 to get inches.
        /// </summary>
        public static System.ValueTuple< short, byte> OneFootTo => ((short)864, (byte)12);

        /// <summary>
        /// Casts the level and its negation to LaengeneinheitStufe, so with the default 1 the pair
        /// is (value 1, value -1). Under the sign rule that is a metric and an imperial level of
        /// the same rank.
        /// </summary>
        internal static System.ValueTuple<LaengeneinheitStufe, LaengeneinheitStufe> LaengeneinheitStufePaar(ushort iStufe = 1) => ((LaengeneinheitStufe)iStufe, (LaengeneinheitStufe)(-iStufe));

        /// <summary>
        /// Computed once when the type initialises. mm falls through to ToString, and both inch
        /// members map to "in".
        /// </summary>
        internal static System.ValueTuple<string, string> LaengeneinheitStufe1 { get; } = (LaengeneinheitStufe.mm.Bezeichnung(), LaengeneinheitStufe.inch.Bezeichnung());
        public const byte EmpfDezimalstellen = 4;

        #region Berechnung
        /// <summary>
        /// Returns a pixel count, cm × DPI / 2.54. For example, 2.54 cm at 96 DPI gives 96.
        /// </summary>
        public static double CmToPixelPerInch(double cm, double DPI) => cm * DPI / OneInchTo.Item2;
        /// <summary>
        /// Reads the horizontal resolution from a Graphics created for the form and disposes it
        /// before returning. The cast truncates toward zero: 1 cm at 96 DPI is 37.795…, returned as
        /// 37.
        /// </summary>
        public static int CmToPixelPerInch(double cm, Form frm)
        {
            Int32 pixel;
            using (var graphics = frm.CreateGraphics())
            {
                var DPI = (double)graphics.DpiX;
                pixel = (int)(cm * DPI / OneInchTo.Item2);
            }
            return pixel;
        }

        /// <summary>
        /// You need the reslution in PPI with which the input Millimeters should be calculated.<br>This value can be retransfered from
        /// <see cref=" Graphics.DpiX"/> with
        /// <see cref=" Form.CreateGraphics"/>()</br>
        /// </summary>
        /// <param name="mm"></param>
        /// <param name="frm"></param>
        /// <returns></returns>
        public static int MmToPixelPerInch(double mm, Form frm) => CmToPixelPerInch(mm / 10, frm);
        /// <summary>
        /// mm × DPI / 25.4, truncated. For example, 10 mm at 96 DPI gives 37.79…, returned as 37.
        /// </summary>
        public static int MmToPixelPerInch(double mm, int resolutionInDPI) => (int)(mm * resolutionInDPI / FactorInToMm);
        /// <summary>
        /// Scales centimetres to millimetres, so it truncates the same way as the millimetre
        /// overload.
        /// </summary>
        public static int CmToPixelPerInch(double cm, int resolutionInDPI)=> MmToPixelPerInch(cm*10,resolutionInDPI);



        
        /// <param name="point"></param>
        /// <param name="resolutionInDPI">In Word überprüfbar. Ist typisch 96dpi</param>
        /// <returns></returns>
        public static double PointToPixelPerInch(this double point, int resolutionInDPI = 96) => point * resolutionInDPI / OneInchTo.Item1;

        /// <summary>
        /// <para>
        /// Für einen 10pt monospaced Font liegt das Höhen-Zeichenbreitenverhältnis bei 0,817630. 
        ///F369 at 10pt => <see langword="0,817630"/>
        /// <seealso cref="Symbole.ContentHeightToCharHeight(float, bool, float)"/>
        /// </para>
        /// </summary>
        /// <param name="charcterSize">Zeichen Höhe, Textgrösse...</param>
        /// <param name="hoehe"></param>
        /// <param name="h_B_ratio"></param>
        /// <returns></returns>
        public static double CharToPixel(this double charcterSize, bool hoehe,double h_B_ratio = 1d)
        {
            // One character unit is 8 pixels. Height is charcterSize × 8; width divides by the
            // height-to-width ratio. With ratio 0.8, 2 units give 16 pixels high and 20 pixels
            // wide.
            return hoehe ? charcterSize * 8 : charcterSize * 8 / h_B_ratio;
        }

        /// <summary>
        /// Legt die PixelPerInch fest abhängig des DotPerInch parameters.
        /// </summary>
        /// <param name="DPI"></param>
        /// <returns></returns>
        public static double DotPerInchToPixelPerInch(double DPI) => DPI;

        /// <summary>
        /// Anzahl Pixel abhängig von der aktuellen grafischen Auflösung auf die Maszeinheit.
        /// </summary>
        /// <param name="ppi">Pixel Per Inch</param>
        /// <param name="laengenmaszInZoll">Die Länge die mit der Pixelmenge dargestellt werden soll.</param>
        /// <returns></returns>
        public static double PixelPerInchToPixel(double ppi, double laengenmaszInZoll) => ppi * laengenmaszInZoll;


        /// <summary>
        /// Multiplies the centimetre result by 10. 96 pixels at 96 DPI give 2.54 cm, so 25.4 mm.
        /// </summary>
        public static double PixelPerInchToMm(double pixel, float DPI) => PixelPerInchToCm(pixel, DPI) * 10;

        /// <summary>
        /// Same as the DPI overload, but the resolution comes from the form's Graphics.
        /// </summary>
        public static double PixelPerInchToMm(double pixel, Form frm) => PixelPerInchToCm(pixel,frm) * 10;

        /// <summary>
        /// </summary>
        /// <param name="pixel">The length in 1/96-inch units to convert</param>
        /// <param name="DPI"></param>
        /// <returns>mm</returns>
        public static double PixelToMm(double pixel, double DPI) => PixelToInch(pixel,DPI)*FactorInToMm;
        /// <summary>
        /// The factor is 8 pixels at 96 DPI in millimetres: 8 × 25.4 / 96 ≈ 2.1167 mm per character
        /// unit, matching CharToPixel's 8 pixels. Width divides by h_B_ratio first.
        /// </summary>
        [NichtGetestet("")]
        public static double CharToMm(double charcterSize, bool hoehe, double h_B_ratio = 1d)
        {
            //  2.1166666666666663 < a < 2.1166666666666693
            return  hoehe ? charcterSize * 2.116666666666688 : charcterSize / h_B_ratio * 2.116666666666688; // >= 2.1166666666666663 * 8
        }
        /// <summary>
        /// 72 pt give about 25.4 mm.
        /// </summary>
        public static double PointToMm(double point) => point * PointToMM;
        /// <summary>
        /// The factor 0.47244… is 96 / (8 × 25.4), the inverse of CharToMm's. Width multiplies by
        /// h_B_ratio, undoing the division in CharToMm.
        /// </summary>
        public static double MmToChar(double mm, bool hoehe, double h_B_ratio = 1d)
        {
            return hoehe ? mm * 0.472440944881885 : mm * h_B_ratio * 0.472440944881885; // > 0.472440944881885F * 8F
        }

        /// <summary>
        /// Inverse of CharToPixel: 16 pixels give 2 units high. The 8d keeps the height branch out
        /// of integer division. In the width branch the product with h_B_ratio is already double.
        /// </summary>
        public static double PixelToChar(int pixel, bool hoehe, double h_B_ratio = 1d) => hoehe ? pixel / 8d : pixel * h_B_ratio / 8;

        /// <summary>
        /// 25.4 mm give about 72 pt.
        /// </summary>
        public static double MmToPoint(double mm) => mm / PointToMM;

        /// <summary>
        /// Divides both lanes by the same constant in one vector operation.
        /// </summary>
        public static Vector128<double> MmToPoint(in Vector128<double> mm) => mm / PointToMM;
        /// <summary>
        /// Lane 0 and lane 1 go back as the first and second constructor arguments, in whatever
        /// order ToVector128 placed them.
        /// </summary>
        public static Abmessungen<double> MmToPoint(in Abmessungen<double> mm)
        {
            var punkte = MmToPoint(mm.ToVector128());
            return new Abmessungen<double>(punkte[0], punkte[1]);
        }

        /// <summary>
        /// Divides by 72, so 36 pt give 0.5 inch.
        /// </summary>
        public static double PointToInch(double point) => point / OneInchTo.Item1;
        /// <summary>
        /// The centimetre result is ppi × 2.54 / DpiX. Dividing again by 2.54 leaves ppi / DpiX.
        /// </summary>
        public static double PixelPerInchToInch(double ppi, Form frm) => PixelPerInchToCm(ppi, frm) / OneInchTo.Item2;
        /// <summary>
        /// </summary>
        /// <param name="pixel"></param>
        /// <param name="DPI"></param>
        public static double PixelToInch(double pixel, double DPI) => pixel / DPI;

        /// <summary>
        /// Dividing by 1/25.4 multiplies by 25.4, so 4 dots per mm give about 101.6 dots per inch.
        /// </summary>
        public static double DotPerMmToDotPerInch(double dotPerMm) => dotPerMm / FactorMmToIn;


        /// <summary>
        ///  default resultat in DPI
        /// </summary>
        /// <param name="ppi"></param>
        /// <param name="frm"></param>
        public static double PixelPerInchToCm(double ppi, Form frm)
        {
            // The using declaration disposes the Graphics when the method returns.
            using var graphics = frm.CreateGraphics();
            // The variable first holds the resolution and is then overwritten with the result.
            double cm = (double)graphics.DpiX;
            // ppi × 2.54 / DPI. For example, 96 at 96 DPI gives 2.54.
            cm = ppi * OneInchTo.Item2 / cm;
            return cm;
        }

        /// <summary>
        ///  default resultat in DPI
        /// </summary>
        /// <param name="ppi"></param>
        /// <param name="DPI"></param>
        public static double PixelPerInchToCm(double ppi, float DPI) => ppi * OneInchTo.Item2 / DPI;
        /// <summary>
        /// Height divided by the height-to-width ratio: 10 with ratio 0.8 gives 12.5.
        /// </summary>
        public static double CharBreite(double charHoehe, double h_B_ratio = 1) => charHoehe / h_B_ratio;






        #endregion

        #region Kleinstes Längenmaszresultat für die Messnase = 15
        /// <summary>
        /// Despite their names, metrisch receives the base level (inch when basisIsmperial is set,
        /// else mm), and imperial receives the level recognised from the unit name, whichever
        /// system it belongs to.
        /// </summary>
        public static Laengeneinheitenpaar BeziehungMitLaengenbasis(string zusatandEinheitenvollname, bool basisIsmperial)
        {
            var metrisch = basisIsmperial ? LaengeneinheitStufe.inch : LaengeneinheitStufe.mm;
            var imperial = LaengeneinheitStufe.None;

            // Lower-casing lets "Millimetre" or "KILOMETER" match. A null name throws here.
            zusatandEinheitenvollname = zusatandEinheitenvollname.ToLower();

            // Both the British and American spellings of the metric base name are accepted.
            if (zusatandEinheitenvollname.Contains("metre") || zusatandEinheitenvollname.Contains("meter"))
            {
                // Drops the last five characters to leave the prefix: "millimetre" gives "milli",
                // "metre" gives "" and "kilometer" gives "kilo". Names with a suffix such as
                // "metres" leave a prefix no case matches, so the level stays None.
                switch (zusatandEinheitenvollname[..^5])
                {
                    case "milli":
                        imperial = LaengeneinheitStufe.mm;
                        break;
                    case "centi":
                        imperial = LaengeneinheitStufe.cm;
                        break;
                    case "":
                        imperial = LaengeneinheitStufe.m;
                        break;
                    case "kilo":
                        imperial = LaengeneinheitStufe.km;
                        break;
                }
            }

            // Only exact lower-case names match here, so "inches" or "feet" end as None.
            if (imperial == LaengeneinheitStufe.None)
            {
                imperial = zusatandEinheitenvollname switch
                {
                    "inch" => LaengeneinheitStufe.inch,
                    "foot" => LaengeneinheitStufe.ft,
                    "mile" => LaengeneinheitStufe.mi,
                    _=> LaengeneinheitStufe.None
                };
            }
            // The recognised level goes first and the base level second.
            return new Laengeneinheitenpaar(imperial, metrisch);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="zehnerpotenz"></param>
        /// <param name="einheitenname">Optional zur genauen Bestimmung</param>
        /// <returns>Null wenn unbekannt</returns>
        public static double UmrechnungsfaktorZuMM(Potenz<int> zehnerpotenz, string einheitenname = "")
        {
            // For base 10 the power's WertDBL is scaled by 1000, so a value of 0.001 gives 1 mm.
            var metrischerWert = zehnerpotenz.WertDBL;
            if (zehnerpotenz.Basis == 10) return metrischerWert * 1000;
            einheitenname = einheitenname.ToLower();
            // Rounding to four decimals lets the metres-per-unit values 0.0254, 0.3048, 0.9144 and
            // 1609.344 match exactly. Either the value or the unit name is enough to choose a
            // factor. Anything unrecognised returns 0.
            var imperialwert = System.Math.Round(metrischerWert, 4);
            if (imperialwert == 0.0254 || einheitenname == "inch") return Einheiten.FactorInToMm;
            if (imperialwert == Einheiten.FactorFtToM || einheitenname == "foot") return Einheiten.FactorFtToMm;
            if (imperialwert == 0.9144 || einheitenname == "yard") return 914.4;
            if (imperialwert == 1609.344 || einheitenname == "mile") return 1609344.0;
            return 0;
        }
        #endregion
        /// <summary>
        /// Gives the level's size in its system's base unit: millimetres for metric, inches for
        /// imperial. A mile is 5280 × 12 = 63360 inches. None maps to 0, and any other value
        /// throws.
        /// </summary>
        public static float FaktorToBasis(this LaengeneinheitStufe stufe)
        {
            return stufe switch
            {
                LaengeneinheitStufe.mm => 1,
                LaengeneinheitStufe.cm => 10,
                LaengeneinheitStufe.m => 1000,
                LaengeneinheitStufe.km => 1000000,
                LaengeneinheitStufe.Inch => 1,
                LaengeneinheitStufe.inch => 1,
                LaengeneinheitStufe.ft => 12,
                LaengeneinheitStufe.mi => 5280*12,
                LaengeneinheitStufe.None => 0,
                _ => throw new ArgumentOutOfRangeException(nameof(stufe), "Invalid enum item"),
            };
        }

        /// <summary>
        /// Laenge in m wird zurückgeliefert.
        /// </summary>
        /// <param name="from"></param>
        /// <param name="destination"></param>
        /// <returns></returns>
        public static double FaktorTo(this LaengeneinheitStufe from, LaengeneinheitStufe destination)
        {
            // A target of None has base factor 0; returning 0 avoids dividing by it.
            float zielbasis = destination.FaktorToBasis();
            if (zielbasis == 0) return 0;

            // The sign of the value cast to sbyte decides the system: 1 metric, -1 imperial, 0
            // None.
            int xmetrischImperial = Math.Sign((sbyte)from);

            int targetmetrischImperial = Math.Sign((sbyte)destination);
            double differentFactor;
            // Within one system only the base factors differ. Across systems the millimetre/inch
            // factor bridges the two bases.
            if (xmetrischImperial == targetmetrischImperial) differentFactor = 1;
            else if (xmetrischImperial == 1)
            {
                differentFactor = FactorMmToIn;
            }
            else
            {
                differentFactor = FactorInToMm;
            }
            // For example, ft to cm is 25.4 × 12 / 10 = 30.48, and m to ft is 0.03937 × 1000 / 12
            // ≈ 3.2808. A source of None yields 0 because its base factor is 0.
            return differentFactor * from.FaktorToBasis() / zielbasis;
        }
        
        /// <summary>
        /// Expresses metric levels as powers of ten relative to the metre. Every other level gives
        /// DefaultUngueltig.
        /// </summary>
        internal static Potenz<int> MetrischPotenz(this LaengeneinheitStufe stufe) => stufe switch
        {
            LaengeneinheitStufe.mm => new Potenz<int>(10, -3),
            LaengeneinheitStufe.cm => new Potenz<int>(10, -2),
            LaengeneinheitStufe.m => Potenz<int>.Identitaet,
            LaengeneinheitStufe.km => new Potenz<int>(10, 3),
            _ => Potenz<int>.DefaultUngueltig()
        };
        /// <summary>
        /// Inverse of MetrischPotenz for exponents -3, -2, 0 and 3. Any other exponent, such as -1,
        /// gives None.
        /// </summary>
        internal static LaengeneinheitStufe MetrischMitPotenzHochzahl(int metrischPotenzHochzahl)
        {
            return metrischPotenzHochzahl switch
            {
                -3 => LaengeneinheitStufe.mm,
                -2 => LaengeneinheitStufe.cm,
                00 => LaengeneinheitStufe.m,
                03 => LaengeneinheitStufe.km,
                _ => LaengeneinheitStufe.None
            };
        }
        /// <summary>
        /// Rücksprung ist großgeschrieben.
        /// </summary>
        /// <param name="stufe"></param>
        /// <returns>
        /// <br><see langword="'sh. ton'"/></br><see cref="MasseneinheitStufe.ShortTon"/>
        /// </returns>
        public static string Bezeichnung(this MasseneinheitStufe stufe) => stufe switch
        {
            MasseneinheitStufe.ShortTon => "sh. ton",
            _ => stufe.ToString(),
        };


        /// <summary>
        /// Rücksprung ist großgeschrieben.
        /// </summary>
        /// <param name="stufe"></param>
        /// <returns><br>==============================</br>
        /// <para>Rücksprung      | <see langword="long"/>Bezeichnung | </para>
        ///          |  <see cref="LaengeneinheitStufe.Inch"/> | <see langword="'in'"/>
        /// <br>==============================</br><br> | <see cref="LaengeneinheitStufe.inch"/> | <see langword="'in'"/></br>
        /// <br> |        |      <b><see cref="LaengeneinheitStufe.mm"/></b> | <see langword="'mm'"/></br>
        /// <br> |        |      <b><see cref="LaengeneinheitStufe.cm"/></b> | <see langword="'cm'"/></br>
        /// <br> |        |      <b><see cref="LaengeneinheitStufe.m"/></b> | <see langword="'m'"/></br>
        /// <br> |        |      <b><see cref="LaengeneinheitStufe.km"/></b> | <see langword="'km'"/></br>
        /// <br> | <see cref="LaengeneinheitStufe.ft"/> | <see langword="'ft'"/></br>
        ///<br> |        |      <see cref="LaengeneinheitStufe.mi"/> | <see langword="'mi'"/></br>
        /// </returns>
        public static string Bezeichnung(this LaengeneinheitStufe stufe) => stufe switch
        {
             LaengeneinheitStufe.Inch or LaengeneinheitStufe.inch => "in",
            _ => stufe==default? string.Empty : stufe.ToString(),
        };

        /// <summary>
        /// A level with value 0 is neither metric nor imperial.
        /// </summary>
        public static bool IsMetrisch(this LaengeneinheitStufe stufe) => stufe > 0;
        public static bool IsImperial(this LaengeneinheitStufe stufe) => stufe < 0;
        /// <summary>
        /// Mass levels follow the same sign rule as length levels.
        /// </summary>
        public static bool IsImperial(this MasseneinheitStufe stufe) => stufe < 0;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="einheit"></param>
        /// <param name="laengenwert"></param>
        /// <param name="puffer"></param>
        /// <param name="nachkommastellenanzahl"></param>
        /// <param name="FIF">
        /// <br><see langword="FIF_Messregelung"/>: Länge komponentenweise in Fuß und Zoll zerlegen.</br>
        ///<br><see langword="BezItrennung"/>: Bruchteil der Zollangabe weglassen.</br>
        /// </param>
        /// <returns></returns>
        public static Span<char> Beschriftung(this LaengeneinheitStufe einheit
            , double laengenwert
            , [Ermittlung("VernuenftigeMaxZeichenanzahlDBLBezeichnung oder MaxZeichenlaenge")]Span<char> puffer
            , byte nachkommastellenanzahl
            ,(bool FIF_Messregelung,bool BezItrennung) FIF= default)
        {
            

            // Counts the characters written so far. The returned slice ends at it.
            int i = 0;
            // Rounds away from zero to the requested decimals before either branch, so both
            // formats see the same value.
            var umgerechneterWert = Zahlen_.Aufgerundet(laengenwert, nachkommastellenanzahl, Aufrundungsstrategie.AwayFromZero);

            if (einheit.IsImperial())
            {
                // Only ft marks the value as feet; every other imperial level is read as inches.
                // FIF_Messregelung selects the component-wise split into feet and inches.
                var like = LaengeIn2Einheiten.ImperialLaengenwert((umgerechneterWert, einheit == LaengeneinheitStufe.ft),FIF.FIF_Messregelung);

                // With zero decimals requested, or when BezItrennung is set, the inch fraction is
                // replaced by 0, keeping only whole feet and inches.
                var NurZoll =nachkommastellenanzahl == default || FIF.BezItrennung;

                if(NurZoll)
                {
                    like = like.MitNeuemBasisBruchzahl(new Bruchzahl(0));
                }
                // Writes into the rest of the buffer and advances i by the written length.
                i += like.ToImperialLaengenFormat(puffer[i..]).Length;
            }
            else {
               
                     // Metric form is number, space, unit label, e.g. 12.5 with m gives "12.5 m".
                     // A buffer too short for this throws IndexOutOfRangeException.
                     i += umgerechneterWert.ToSpanEN(puffer[i..]).Length;
                    puffer[i++] = ' ';
                    // Advances i by the number of label characters copied.
                    i += einheit.Bezeichnung().AsSpan().CopyTo(puffer, i).Count;

            }
            // Returns only the written prefix, not the whole buffer.
            return puffer[..i];
        }
        }
        public static partial class FootInchFractionSys
    {
        public const byte VernuenftigeAnzNkommast = 2;
        /// <summary>
        /// Separates feet from inches, as in 5'-3". The parser also looks for it in the foot part
        /// to detect a negative value.
        /// </summary>
        public const char Foot_Inch_ValuesSeparator = '-';
        /// <summary>
        /// Typischer Wert
        /// <br><c>18' 5⅘"</c></br>
        /// </summary>
        public const byte MaxZeichenlaenge = 48;
        #region Parsen
        

        /// <summary>
        /// Succeeds only when parsing succeeds and the inches are a whole number of feet: 36 gives
        /// 3 and true; 30 gives 2 but false.
        /// </summary>
        public static bool IntTryParseTotalFoot(string imperialDist, out int foot)
         {
            var IntSucceeded = IntTryParseTotalInch(imperialDist, out var inch);
            var dblfoot = inch / 12.0;
            foot = (int)dblfoot;
            return IntSucceeded && Zahlen_.IsGanzzahl(dblfoot);
        }


        /// <summary>
        /// The string is copied into a writable stack buffer because RemoveUnitSymbols works on
        /// Span&lt;char&gt;.
        /// </summary>
        public static bool IntTryParseTotalInch(this string imperialDist, out int inch)
        {

            Span<char> akt_imperialDist = stackalloc char[imperialDist.Length];
            imperialDist.AsSpan().CopyTo(akt_imperialDist);


            RemoveUnitSymbols(akt_imperialDist, out var zollStr, out var footStr);
            // Both parts must parse as int: "5'-3\"" yields feet 5 and inches 3, so 63.
            if (int.TryParse(zollStr, out var zoll) && int.TryParse(footStr, out var fuss))
            {
                // A minus in the foot part subtracts the inches too: "-2'-6\"" gives -24 - 6 =
                // -30.
                inch = fuss * 12 + (footStr.IndexOf('-') > -1 ? -zoll : zoll);
                return true;
            }
            // inch is 0 whenever parsing fails.
            inch = 0;
            return false;


           
        }
        #region Confusings

        /// <summary>
        /// Forwards to the three-argument overload with false as the last argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool TryParseTotalInch<T>(string imperialDist, out T inch) where T : IFloatingPoint<T>
         => TryParseTotalInch<T>(imperialDist, out inch, false);
        /// <summary>
        /// 
        /// </summary>
        /// <param name="imperialDist"></param>
        /// <returns>bool: Erfolgreich? <br>double: Zollwert</br></returns>
        public static (bool, double) TryParseTotalInch(this string imperialDist)
        {
            // Packs the success flag and the inch value into one tuple.
            var Succeeded = TryParseTotalInch<double>(imperialDist, out var inch);
            return (Succeeded, inch);
        }

        /// <param name="imperialDist"></param>
        /// <param name="defaultVal"></param>
        /// <returns></returns>
        public static int IntParseTotalInch(string imperialDist, int defaultVal) => IntTryParseTotalInch(imperialDist, out var inchVal)? inchVal: defaultVal;
        /// <param name="imperialDist"></param>
        /// <param name="defaultVal"></param>
        /// <returns></returns>
        public static int IntParseTotalFoot(string imperialDist, int defaultVal) => IntTryParseTotalFoot(imperialDist, out var footVal)? footVal: defaultVal;



        /// <summary>
        /// Falls back to defaultVal whenever parsing fails.
        /// </summary>
        public static T ParseTotalInch<T>(string imperialDist,  T defaultVal) where T :IFloatingPoint<T> => TryParseTotalInch(imperialDist, out T erg) ? erg : defaultVal;



        



        #endregion
        /// <summary>
        /// 
        /// </summary>
        /// <param name="imperialDist"></param>
        /// <param name="foot"></param>
        /// <returns></returns>
        public static bool TryParseTotalFoot(string imperialDist, out double foot)
        {
            // Feet are computed even when parsing fails, from whatever inch holds. 30 inches give
            // 2.5 feet.
            var erfolgreich = TryParseTotalInch<double>(imperialDist, out var inch);
            foot = inch * Einheiten.FactorInToFt;
            return erfolgreich;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="imperialDist"></param>
        /// <returns>bool: Erfolgreich? <br>double: Fusswert</br></returns>
        public static (bool, double) TryParseTotalFoot(this string imperialDist)
       {
            // Same conversion as the out overload, returned as a tuple.
            var erfolgreich = TryParseTotalInch<double>(imperialDist, out var inch);
            var foot = inch * Einheiten.FactorInToFt;
            return (erfolgreich, foot);
        }

        #endregion
        #region ausgabe
        public static string StringFormat(GemischteZahl zoll, int fuss = 0)
        {


            // A non-zero foot count adds a prefix such as 5'-. Character 34 is the double quote
            // written after the inch value.
            var zollstr = fuss == 0 ? string.Empty : $"{fuss}'{Foot_Inch_ValuesSeparator}";
            // With no fraction only the whole inches are written, so 5 feet and 3 inches give
            // 5'-3".
            if (zoll.Bruchteil == 0)
            {
                return $"{zollstr}{zoll.Ganzteil}{(char)34}";
            }

            // A whole part and a fraction are separated by one space.
            if (zoll.Ganzteil != 0)
            {
                return $"{zollstr}{zoll.Ganzteil} {zoll.Bruchteil}{(char)34}";
            }
            // A pure fraction is written without a leading 0.
            return $"{zollstr}{zoll.Bruchteil}{(char)34}";



        }
        #endregion
        /// <summary>
        /// The non-digit characters a foot-inch string may contain: apostrophe (39), the separator,
        /// slash, space and double quote (34). Frozen for fast lookups.
        /// </summary>
        public static readonly FrozenSet<char> ExtraLaengenmaszzeichen = new char[] { (char)39, FootInchFractionSys.Foot_Inch_ValuesSeparator, '/', ' ', (char)34 }.ToFrozenSet();
        #region Hilfsmethoden
        /// <summary>
        /// Trims first so that a trailing quote followed by blanks is still found: " 7\" " gives
        /// "7".
        /// </summary>
        public static string FormatInchForXml(string zollwert) => RemoveInchSymbol(zollwert.Trim());
        /// <summary>
        /// 
        /// </summary>
        /// <param name="fusswert"></param>
        /// <returns>verändert</returns>
        public static string FormatFootForXml(string fusswert)
        {
            // Text that already has a foot mark or a separator is returned unchanged. Otherwise
            // the end is trimmed and an apostrophe appended: "12 " gives "12'".
            if (fusswert.IndexOf((char)39) > -1 || fusswert.IndexOf('-') > -1) return fusswert;
            else return fusswert.TrimEnd() + "'";
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static string RemoveInchSymbol(string laengenwert_Getrimmt)
        {
            // Removes at most one trailing double quote. Empty input comes back unchanged.
            return laengenwert_Getrimmt.Length == 0 || laengenwert_Getrimmt[^1] != 34 ? laengenwert_Getrimmt : laengenwert_Getrimmt[..^1];
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static Span<char> RemoveInchSymbol(Span<char> laengenwert_Getrimmt)
        {
            // Returns a slice of the same buffer without copying.
            return laengenwert_Getrimmt.Length == 0 || laengenwert_Getrimmt[^1] != 34 ? laengenwert_Getrimmt : laengenwert_Getrimmt[..^1];
        }



        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static string RemoveFootSymbol(string laengenwert_Getrimmt)
        {
            // Removes the first apostrophe wherever it stands, not only a trailing one.
            int foot = laengenwert_Getrimmt.IndexOf((char)39);
            return foot >= 0 ? laengenwert_Getrimmt.Remove(foot, 1) : laengenwert_Getrimmt;
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static Span<char> RemoveFootSymbol(Span<char> laengenwert_Getrimmt)
        {
            int foot = laengenwert_Getrimmt.IndexOf((char)39);
            return foot >= 0 ? laengenwert_Getrimmt.RemoveAt_(foot) : laengenwert_Getrimmt;
        }
        /// <summary>
        /// One-character "0" used as the missing foot or inch part, so int.TryParse yields 0 for
        /// it.
        /// </summary>
        private static readonly char[] Nullzeichen = ['0'];
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static int IndexOfFootSeparator(ReadOnlySpan<char> imperialDist)
        {
            // A separator found at an index of 1 or more is checked against the character just
            // before it.
            int separatorIndex = imperialDist.IndexOf(FootInchFractionSys.Foot_Inch_ValuesSeparator, 1);
            int ffPosition = separatorIndex - 1;
            // A '-' directly after a space or a slash is not taken as the foot-inch separator, and
            // -1 is returned.
            if (ffPosition > -1 && (imperialDist[ffPosition] == ' ' || imperialDist[ffPosition] == '/')) return -1;
            else return separatorIndex;
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void RemoveUnitSymbols(Span<char> imperialDist, out Span<char> zollStr, out Span<char> footStr)
        {
           
            // There are three shapes. With a separator, "5'-3\"" gives feet "5" and inches "3".
            // With only an apostrophe, "5'" gives feet "5" and inches "0", and anything after the
            // apostrophe is ignored. With neither, "7\"" gives feet "0" and inches "7".
            int separatorIndex = IndexOfFootSeparator(imperialDist);

            if (separatorIndex > -1)
            {
                 footStr = RemoveFootSymbol(  imperialDist[..separatorIndex]);
                 zollStr = RemoveInchSymbol( imperialDist[(separatorIndex + 1)..]);
            }
            else
            {
                int erstesSonderzeichen = imperialDist.IndexOf((char)39);
                if (erstesSonderzeichen > -1)//' vorhanden
                {
                    footStr = imperialDist[..erstesSonderzeichen];
                    zollStr = Nullzeichen;
                    
                }
                else
                {
                    footStr = (Nullzeichen);
                    zollStr = (RemoveInchSymbol(imperialDist));

                }
                
            }

        }
        #endregion


    }


}
