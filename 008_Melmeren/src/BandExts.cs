/*
 * Extension methods over spans and lists of band records. They sum active lengths, derive steel
 * masses, and compute, store and serialize roller-support-cage diameters and rod lengths. Most
 * aggregates count only bands whose Schaltstatus is Ein, and they return the number of such bands
 * through an out parameter alongside the sum. Several loops take four bands at a time into a 128-
 * or 256-bit vector when the hardware accelerates it, then finish the remaining bands with a
 * scalar loop. SetzeRollenstuetzteilFormdmsr sets every band's cage diameter first, then raises
 * the diameters to the spacing minimum, and only then derives rod lengths from the final
 * diameters.
 */
using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics;
using System. Text;
using Microsoft.CodeAnalysis;
using LinkDotNet.StringBuilder;
namespace Melmeren;
/// <summary>
/// Rollenstuetzkoerper
/// </summary>
public static partial class BandExts
{
#region Stablaengen
    /// <summary>
    /// Adds the byte value of every band's Schaltstatus, so the result is a count of active bands
    /// only as long as Ein converts to 1 and every other state to 0; the vectorized branch of
    /// RollenstuetzteilGesamtStablaenge relies on the same conversion.
    /// </summary>
    public static int Aktivenanzahl<T>(this Span<T> bands) where T : Bandstelledaten
    {
        int aktivenanzahl = 0;
        foreach (T band in bands)
            aktivenanzahl += (byte)band.Schaltstatus;
        return aktivenanzahl;
    }
    /// <summary>
    /// Unlike Aktivenanzahl, compares explicitly against Ein, so any other state adds neither
    /// length nor count; an empty span yields 0 and a count of 0.
    /// </summary>
    public static double Gesamtlaenge<T>(this Span<T> bands, out int anzahlAktiverBaender) where T : ABand
    {
            double gesamtlaenge = 0;
        anzahlAktiverBaender = 0;
        foreach (T band in bands)
            if (band.Schaltstatus == Schaltzustand.Ein)
            {
                gesamtlaenge+=band. Laenge();
                ++anzahlAktiverBaender;
            }
            return gesamtlaenge;
    }
    /// <summary>
    /// Example: a band whose Laenge() is 1000 mm gives 15.2 * 1000 * 7850 * 1e-9 = 0.11932 kg.
    /// </summary>
    public static double MasseKg<T>(this T band) where T : ABand
    {
        // Dichte   7850 kg/m3 = 7.85e-6 kg/mm3
        //? Querschnitt gleich 15.2 mm2
        //? Also Masse in kg wie folgt: m = A * l * 7850 * 1e-9
        return 15.2f * band. Laenge() * 7850d * 1e-9;
    }
    /// <summary>
    ///  Masse in kg bezogen auf die Querschnittsfläche 15.2 mm2
    /// </summary>
    public static double MasseKg(int laengeMM, float stahldichteKgm3) => 15.2f * laengeMM * stahldichteKgm3 * 1e-9;
    /// <summary>
    /// Assigns the total length to the out parameter inside the expression, then multiplies it by
    /// the density and by 0.8 * 19 = 15.2 mm², the same cross-section as the single-band overload;
    /// e.g. 5000 mm of active band gives 7850 * 5000 * 15.2e-9 ≈ 0.5966 kg.
    /// </summary>
    public static double MasseKg<T>(this Span<T> bands, out double gesamtlaenge, out int anzahlAktiverBaender) where T:ABand
        =>                                                   7850d * (gesamtlaenge = Gesamtlaenge(bands, out anzahlAktiverBaender)) * 0.8f * 19 * 1e-9;
        //  Dichte 7850 kg/m³                                 Länge in mm                                        Querschnitt 0.8 mm x 19 mm
    public static double MasseKg<T>(this Span<T> bands, out double gesamtlaenge, out int anzahlAktiverBaender, byte nkommastellen) where T : ABand
    {
        // The mass is computed from the unrounded total length, so rounding the length afterwards
        // does not feed back into the mass; both results are rounded to the same number of
        // decimals.
        var masseKg                                         = MasseKg(bands, out gesamtlaenge, out anzahlAktiverBaender);
        gesamtlaenge                                        = Math.Round(gesamtlaenge, nkommastellen);
        return Math.Round(masseKg                          , nkommastellen);
    }
#endregion Stablaengen
#region Rollenstützkorb
    /// <summary>
    /// Uses the rod lengths already stored on each active band, not lengths recomputed from
    /// diameters, and passes their sum to Rundstahlmasz.MasseKg together with the rod diameter.
    /// </summary>
    internal static double RollenstuetzkorbMasseKg(this Span<BandPXML> baender, float stabdmsr, out int anzahlAktiverBaender)
        => Rundstahlmasz.MasseKg(stabdmsr, baender.GesamtRollenstuetzkorbStablaenge(out anzahlAktiverBaender));
    /// <summary>
    /// Takes the rod diameter from the project's Rollenstuetzkorb and otherwise behaves like the
    /// overload below, summing the stored rod lengths of active bands.
    /// </summary>
    public static double RollenstuetzteilMasseKg<T>(this Span<T> baender, IProjekt prj, out int anzahlAktiverBaender) where T : Bandstelledaten
        =>  RollenstuetzteilMasseKg(baender, prj.Rollenstuetzkorb.Stabdmsr.Dmsr, out anzahlAktiverBaender);
    public static double RollenstuetzteilMasseKg<T>(this Span<T> baender, float stabdmsr, out int anzahlAktiverBaender) where T : Bandstelledaten
        =>  Rundstahlmasz.MasseKg(stabdmsr, baender.GesamtRollenstuetzkorbStablaenge(out anzahlAktiverBaender));
    /// <summary>
    /// Rounds only the mass; the active count passes through unchanged.
    /// </summary>
    public static double RollenstuetzteilMasseKg<T>(this Span<T> baender, float stabdmsr, out int anzahlAktiverBaender, byte nachkommastellen) where T : Bandstelledaten
        => Math.Round(baender.RollenstuetzteilMasseKg(stabdmsr, out anzahlAktiverBaender), nachkommastellen);
    /// <summary>
    /// Summiert über den Span mit Bandstelledaten die Gesamtlänge aller Rollenstützteil-Stabstücke. Windungszahl und Stablängenangabe werden aus dem Rollenstützkorb des Projekts genommen.
    /// </summary>
    /// <returns>Stablänge in mm</returns>
    public static double RollenstuetzteilGesamtStablaenge<T>(this Span<T> baender, BamProjekt prj, out int anzahlAktiverBaender) where T : Bandstelledaten
        =>  baender.RollenstuetzteilGesamtStablaenge(prj.Rollenstuetzkorb.Windungszahl, prj.Rollenstuetzkorb.Stablaengenangabe, out anzahlAktiverBaender);
    /// <summary>
    /// When the per-part length applies, every active band gets that same length, so the result is
    /// that value times Aktivenanzahl; otherwise each active band's length comes from its cage
    /// diameter and the winding count.
    /// </summary>
    public static float RollenstuetzteilGesamtStablaenge<T>(this Span<T> baender, float windungszahl, Zahlwertangabe<float> stablaengeProTeil, out int anzahlAktiverBaender) where T : Bandstelledaten
        {
        if (stablaengeProTeil.IsAnwendbar(0))
            return stablaengeProTeil.Wert * (anzahlAktiverBaender = baender.Aktivenanzahl());
        //? LaengeSumme über alle aktiven Bandstelledaten.
        anzahlAktiverBaender = 0;
        int laengeSumme = 0;
        int i = 0;
        // Processes four bands per iteration while at least four remain: with 10 bands the loop
        // covers indices 0 to 7 and the scalar loop below handles 8 and 9; spans of three or fewer
        // bands go straight to the scalar loop.
        if (Vector128.IsHardwareAccelerated && baender.Length > 3)
        {
            var acc = Vector128<int>.Zero;
            var acc2 = Vector128<int>.Zero;
            while (i + 3 < baender.Length)
            {
                var band0 = baender[i++];
                var band1 = baender[i++];
                var band2 = baender[i++];
                var band3 = baender[i++];
                var enumswerterwerte = Vector128.Create((int)(byte)band0.Schaltstatus, (int)(byte)band1.Schaltstatus, (int)(byte)band2.Schaltstatus, (int)(byte)band3.Schaltstatus);
                var stababundlaenge = Vector128.Create((float)band0.RollenstuetzkorbDmsr, band1.RollenstuetzkorbDmsr, band2.RollenstuetzkorbDmsr, band3.RollenstuetzkorbDmsr);
                // Multiplying each lane's length by its status byte zeroes the lengths of bands
                // whose status converts to 0, which takes the place of the scalar loop's Ein
                // check; acc2 counts actives the same way.
                acc += enumswerterwerte * BamRollenstuetzteil.StablaengenI(in stababundlaenge, windungszahl);
                acc2+= enumswerterwerte;
            }
            // The four lanes of each accumulator are summed and added to the running totals, and
            // the tail loop then continues from the same i.
            laengeSumme         += SIMD.Sum(in acc);
            anzahlAktiverBaender+= SIMD.Sum(in acc2);
        }
        for (; i < baender.Length ;++i)
        {
            Bandstelledaten band= baender[i];
            if (band.Schaltstatus == Schaltzustand.Ein)
            {
                laengeSumme        += BamRollenstuetzteil.Stablaenge(band.RollenstuetzkorbDmsr, windungszahl);
                ++anzahlAktiverBaender;
            }
        }
        // The sum is accumulated as int and converted to float on return.
        return laengeSumme;
    }
    /// <summary>
    /// Liefert die Gesamtlänge aller Rollenstützteil-Stabstücke der aktiven Bänder
    /// </summary>
    public static int GesamtRollenstuetzkorbStablaenge<T>(this Span<T> baender, out int anzahlAktiverBaender) where T : Bandstelledaten
    {   
        int gesamtlaenge = 0;
        anzahlAktiverBaender = 0;
        foreach (T band in baender)
        {   
            // Bands not Ein add neither length nor count; the stored RollenstuetzkorbStablaenge is
            // summed as is, with no recomputation from diameters.
            if (band.Schaltstatus != Schaltzustand.Ein)
                continue;
            gesamtlaenge        += band.RollenstuetzkorbStablaenge;
            ++anzahlAktiverBaender;
        }
        return gesamtlaenge;
    }
    /// <summary>
    /// Returns one rod length per band in band order, for active and inactive bands alike; the
    /// caller's buffer is used when it is large enough, otherwise a new array is allocated.
    /// </summary>
    public static Span<int> RollenstuetzteilStablaengen<T>(this Span<T> baender, float windungszahl, Zahlwertangabe<float> stablaengeJedesRollenstuetzteils, Span<int> puffer = default) where T : Bandstelledaten
    {
        // A longer buffer is sliced to exactly the band count so the returned span has no trailing
        // entries; a default buffer has length 0 and so leads to allocation unless the band span
        // is empty.
        if (puffer.Length < baender.Length)
            puffer  = new int[baender.Length];
        else if(puffer.Length > baender.Length)
            puffer  = puffer[..baender.Length];
            if(stablaengeJedesRollenstuetzteils.IsAnwendbar(0))
        {
            // The applicable per-part length is truncated to int and written to every entry.
            puffer.Fill((int)stablaengeJedesRollenstuetzteils.Wert);
            return puffer;
        }
        int i = 0;
        if (Vector128.IsHardwareAccelerated && baender.Length > 3)
            while (i + 3 < baender.Length)
            {
                // offset holds the start index before the four post-increments inside Create
                // advance i, so CopyTo writes the four computed lengths into positions offset to
                // offset + 3.
                var offset = i;
                var rollenDmsr4 = Vector128.Create((float)baender[i++].RollenstuetzkorbDmsr, baender[i++].RollenstuetzkorbDmsr, baender[i++].RollenstuetzkorbDmsr, baender[i++].RollenstuetzkorbDmsr);
                BamRollenstuetzteil.StablaengenI(in rollenDmsr4, windungszahl).CopyTo(puffer[offset..]);
            }
        // Remaining bands use the per-band RollenstuetzteilStablaenge, the scalar counterpart of
        // StablaengenI.
        for (; i < baender.Length; ++i)
            puffer[i] = baender[i].RollenstuetzteilStablaenge(windungszahl);
        return puffer;
    }
#endregion Rollenstützkorb
#region Bandstelledaten-Utils
    /// <summary>
    /// Parses the ChSV text as short values and hands each one to RollenstuetzkorbDmsrSetzer for
    /// its band; the Bool3states result comes from SetzeWerteAusChSV.
    /// </summary>
    internal static Bool3states SetzeRollenstuetzteilFormdmsr<T>(this Span<T> Baender, string rollenstuetzkorbdmsrnChSV) where T : Bandstelledaten
        => Baender.SetzeWerteAusChSV<T, short>(rollenstuetzkorbdmsrnChSV.AsSpan(), Bandstelledaten.RollenstuetzkorbDmsrSetzer<T>);
    public static void SetzeRollenstuetzteilFormdmsr<TBand, TStab>(this List<TBand> baender, Optional<BamRollenstuetzteil> stablaengenBerechnungsgrundlage, Span<TStab> staebe_QuerSortiert = default)
        where TBand : Bandstelledaten
        where TStab : IStab
        => SetzeRollenstuetzteilFormdmsr(baender.AsSpan(), stablaengenBerechnungsgrundlage, staebe_QuerSortiert);
    /// <summary>
    /// Derives each band's cage diameter from its cross-section relative to the largest one and
    /// records the smallest diameter. It then lifts all diameters via RollenDSHorizVerzug and
    /// recomputes rod lengths only when a calculation basis is given.
    /// </summary>
    public static void SetzeRollenstuetzteilFormdmsr<TBand, TStab>(this Span<TBand> baender, Optional<BamRollenstuetzteil> stablaengenBerechnungsgrundlage, Span<TStab> staebe_QuerSortiert = default)
        where TBand : Bandstelledaten
        where TStab : IStab
    {
        // rollenDmsr is the diameter of a circle whose area is the largest BewQuerschnitteAmBand,
        // widened by adding 40000 under the root; an empty span gives sqrt(40000) = 200. Example:
        // a largest area of π/4 * 400² gives sqrt(160000 + 40000) ≈ 447.2.
        var rollenDmsr      = Math.Sqrt((baender.Any()?baender.MaxBy(Bandstelledaten.BewQuerschnitteAmBandSelektor).BewQuerschnitteAmBand:0)/(/*π/4=*/Math.PI/4) + /*Abstand innere Gitterunterkante zu innerer Rollenmantelfläche [mm²]*/40000);
        const           short Mindestkorbdmesser = 750;
        // The minimum starts at 750, so the value passed to RollenDSHorizVerzug never exceeds 750,
        // even if every selected diameter is larger.
        short   minstkorbdmsr                    = Mindestkorbdmesser;
        int                 i                    = 0;
        if (Vector256.IsHardwareAccelerated && baender.Length > 3)
        {
            // Every lane of accMin starts at 750 and keeps the lane-wise minimum of the selected
            // diameters; SIMD.Min below reduces the four lanes to one value.
            var accMin = Vector64.Create(minstkorbdmsr);  
            while (i + 3 < baender.Length)
            {
                var band0                 = baender[i++];  
                var band1                 = baender[i++];  
                var band2                 = baender[i++];  
                var band3                 = baender[i++];
                // Builds four doubles, one Nc result per band, so the Vector256 holds exactly four
                // 64-bit lanes.
                var korbdmsr              = Vector256.Create(Nc<TBand, TStab>(rollenDmsr, band0), Nc<TBand, TStab>(rollenDmsr, band1), Nc<TBand, TStab>(rollenDmsr, band2), Nc<TBand, TStab>(rollenDmsr, band3));
                korbdmsr                  = Vector256.Sqrt(korbdmsr);
                (band0.RollenstuetzkorbDmsr, band1.RollenstuetzkorbDmsr, band2.RollenstuetzkorbDmsr, band3.RollenstuetzkorbDmsr)
                                          = (BamRollenstuetzteil.SelectKorbdmsr(korbdmsr[0]), BamRollenstuetzteil.SelectKorbdmsr(korbdmsr[1]), BamRollenstuetzteil.SelectKorbdmsr(korbdmsr[2]), BamRollenstuetzteil.SelectKorbdmsr(korbdmsr[3]));
                accMin                    = Vector64.Min(Vector64.Create(band0.RollenstuetzkorbDmsr, band1.RollenstuetzkorbDmsr, band2.RollenstuetzkorbDmsr, band3.RollenstuetzkorbDmsr), accMin);
            }
            minstkorbdmsr                 = SIMD.Min(in accMin);
        }
        for (; i < baender.Length; ++i)
        {   var band                      = baender[i];
            // sqrt(Nc) is the diameter left after a band's own cross-section is removed from
            // rollenDmsr's circle: with rollenDmsr ≈ 447.2 and an area of π/4 * 300², sqrt(200000
            // − 90000) ≈ 331.7, while the band with the largest area gets 200 before
            // SelectKorbdmsr.
            var korbdmsr                  = Math.Sqrt(Nc<TBand, TStab>(rollenDmsr, band));
                band.RollenstuetzkorbDmsr = BamRollenstuetzteil.SelectKorbdmsr(korbdmsr);
            if (band.RollenstuetzkorbDmsr < minstkorbdmsr)
                minstkorbdmsr             = band.RollenstuetzkorbDmsr;
        }
        // Runs once all diameters and their minimum are known, and before the rod lengths, which
        // are derived from the final raised diameters.
        RollenDSHorizVerzug(baender, staebe_QuerSortiert, minstkorbdmsr);
        if(stablaengenBerechnungsgrundlage.HasValue)
            SetzeRollenstuetzteilStablaengen(baender, stablaengenBerechnungsgrundlage.Value);
    }
        /// <summary>
        /// Returns rollenDsMax² minus the band's cross-section divided by π/4, the squared diameter
        /// whose root the callers take.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] internal static double Nc<TBand,TStab>(double rollenDsMax, TBand band)    where TBand : Bandstelledaten where TStab : IStab =>  rollenDsMax * rollenDsMax -  band.BewQuerschnitteAmBand / (/*π/4=*/Math.PI/4);

           [MethodImpl(MethodImplOptions.AggressiveInlining)]internal static void RollenDSHorizVerzug<TBand, TStab>(Span<TBand> baender, Span<TStab> staebe_QuerSortiert, short mindestkorbdmsr)
        where TBand : Bandstelledaten
        where TStab : IStab
    {
    //! RollenDSHorizVerzug                =                                WENN(maszgebnd<maxkorbdurchmesser;  AUFRUNDEN(maszgebnd/50;0)*50;  maxkorbdurchmesser)                                                                

        var                      MindestM                   = BamRollenstuetzteil.MaszgebenderTeppichStababstand(staebe_QuerSortiert);
        // Bands are raised only when the governing rod spacing exceeds the smallest cage diameter,
        // and every band then rises by the same amount, derived from the difference with step 50.
        if(MindestM>mindestkorbdmsr)
        {   int                  erhohung                   = Zahlen_.GerundetAufNxtArithmFolger(MindestM - mindestkorbdmsr, 50);
            // The clamp caps each raised diameter at 750 and sets no effective lower bound; e.g. a
            // rise of 100 turns 700 into 800, which becomes 750.
            foreach (TBand band in baender) band.RollenstuetzkorbDmsr = (short)Math.Clamp(band.RollenstuetzkorbDmsr + erhohung,int.MinValue,750);
        }
    }

    internal static void SetDefaultRollenstuetzteilFormdmsr<T>(this List<T> baender) where T : Bandstelledaten
        => SetDefaultRollenstuetzteilFormdmsr(baender.AsSpan());
    internal static void SetDefaultRollenstuetzteilFormdmsr<T>(this T[] baender) where T : Bandstelledaten
        => SetDefaultRollenstuetzteilFormdmsr(baender.AsSpan());
    /// <summary>
    /// Sets every band to 200, whatever its status.
    /// </summary>
    internal static void SetDefaultRollenstuetzteilFormdmsr<T>(this Span<T> baender) where T : Bandstelledaten
    {
        foreach (T band in baender)
            band.RollenstuetzkorbDmsr = 200;
    }

    /// <summary>
    /// Returns the cage diameters and, through bandstatusChSV, the status characters, both joined
    /// by ';' in band order; an empty span yields two empty strings.
    /// </summary>
    public static string RollenstuetzteilFormdmsrnChSV<T>(this Span<T> bands, out string bandstatusChSV) where T : Bandstelledaten
    {
        string              rollenstuetzteilFormdmsr       = string.Empty;
                     bandstatusChSV                        = string.Empty;
        if (bands.Length>0)
        {
            // The status text holds one character per band plus separators, so its size comes from
            // Laenge_ZeichengetrennteWerte with width 1. The first value is written before the
            // loop so that each later value can be preceded by ';'.
            Span<char>          puffer                     = stackalloc char[String_.Laenge_ZeichengetrennteWerte(new Mengenkomponente<int, int>(1, bands.Anzahl()), 1)];
            Index                ix                        = 0;
            puffer[ix++]                                   = bands [0].Schaltstatus.Indexzeichen();
            // Reserves three characters per diameter plus 3 spare characters, and each diameter is
            // appended with a 3-character buffer.
            using var            builder                   = new ValueStringBuilder(stackalloc char[String_.Laenge_ZeichengetrennteWerte(new Mengenkomponente<int, int>(3, bands.Anzahl()), 1) +3]);
                                 builder.Append(            bands [0].RollenstuetzkorbDmsr, bufferSize: 3);       
                for (int i = 1; i < bands.Length; i++)
            {   var band                                   = bands [i];
                puffer[ix++]                               = ';';
                puffer[ix++]                               = band.Schaltstatus.Indexzeichen();
                builder.Append(';'                                                               );
                builder.Append(            band.RollenstuetzkorbDmsr, bufferSize: 3);
            }
            // Span<char>.ToString copies the characters into a new string, so both results outlive
            // the stack buffers.
            bandstatusChSV                                 = puffer               .ToString();
            rollenstuetzteilFormdmsr                       = builder         .ToString();
        }
        return rollenstuetzteilFormdmsr;
    }
#region //? DEPRECATED
    /// <summary>
    /// Produces only the status half of RollenstuetzteilFormdmsrnChSV, with the same buffer sizing
    /// and separator rule.
    /// </summary>
    private static string BandstatusChSV<T>(this Span<T> bands) where T : Bandstelledaten
    {
        string                      schaltstatus    = string.Empty;
        if (bands.Length>0)
        {
            Span<char>                              sb = stackalloc char[String_.Laenge_ZeichengetrennteWerte(new Mengenkomponente<int, int>(1, bands.Anzahl()), 1)];
            Index                                   ix = 0;
                                                    sb[ix++] = bands[0].Schaltstatus.Indexzeichen();
            for (int i = 1; i < bands.Length; i++)
            {   var band                            = bands[i];
                                                    sb[ix++] = ';';
                                                    sb[ix++] = band.Schaltstatus.Indexzeichen();
            }         
            schaltstatus = sb.ToString();                                                               
        }
            return schaltstatus;
    }
#endregion
    /// <summary>
    /// Copies cage diameters and rod lengths from quelle to ziel index by index, and returns
    /// without changes when quelle fails the length check against ziel.
    /// </summary>
    public static void RollenstuetzkorbdatenGgfUebertragenAn(this ReadOnlySpan<Bandstelledaten> quelle, Span<BandPXML> ziel, BamRollenstuetzteil rueckgriffDatenquelle)
    {
    if(quelle.IsNullOrWrongLength(ziel.Anzahl()))                                                                                       return;
        bool ankommendeRollenstuetzteilstaebeHabenInBandstelledatenEinenWert                    = false;
        // Diameters are copied only when Any with the diameter selector and 0 reports no match;
        // the flag is set once after the loop, not per element.
        if (!quelle.Any(Bandstelledaten.RollenstuetzkorbDmsrSelektor, (short)0))
        {
            for (int i = 0; i < ziel.Length;++i)
                ziel[i].RollenstuetzkorbDmsr                                                    = quelle[i].RollenstuetzkorbDmsr;
                ankommendeRollenstuetzteilstaebeHabenInBandstelledatenEinenWert                 = true;
        }
        // When rod lengths are copied too, the flag is cleared. SetzeRollenstuetzteilStablaengen
        // therefore runs only when diameters arrived without lengths, rebuilding the lengths from
        // rueckgriffDatenquelle.
        if (!quelle.Any(Bandstelledaten.RollenstuetzkorbStablaengeSelektor, 0))
        {
            for (int i = 0; i < ziel.Length;++i)
                ziel[i].RollenstuetzkorbStablaenge                                              = quelle[i].RollenstuetzkorbStablaenge;
                ankommendeRollenstuetzteilstaebeHabenInBandstelledatenEinenWert                 = false;
        }
        if (ankommendeRollenstuetzteilstaebeHabenInBandstelledatenEinenWert)
            ziel.SetzeRollenstuetzteilStablaengen(rueckgriffDatenquelle);

    }
    /// <summary>
    /// Rebuilds a BamRollenstuetzteil from stored band data: a shared rod length when all bands
    /// agree on one nonzero value, and a winding count averaged over every band without a status
    /// check.
    /// </summary>
    internal static BamRollenstuetzteil RollenstuetzteilErmitteln<T>(this ReadOnlySpan<T> baender, float stabdmsr) where T : Bandstelledaten
        {
        if (baender.Length==0)
            return BamRollenstuetzteil.Mindestanforderung(stabdmsr);
        var                                     ist_istGleich    = true;
        int                                     stablaenge       = baender[0].RollenstuetzkorbStablaenge;
        Span<float>                             windungsanzahlen = stackalloc float[baender.Length];
        for (int i = 0; i < baender.Length; ++i)
        {
            T                                   band             = baender[i];
            ist_istGleich                                       &= band.RollenstuetzkorbStablaenge==stablaenge; //? Alle aus <stablaengen> gleich interpretieren? 2.11.25 ja.
            windungsanzahlen[i]                                  = BamRollenstuetzteil.Windungsanzahl(band.RollenstuetzkorbDmsr, band.RollenstuetzkorbStablaenge);
        }
        // The average is rounded to three decimals toward zero and then clamped to 2..4, e.g.
        // 2.4567 becomes 2.456 and 1.8 becomes 2.
        var                                     gemWindungszahl  = windungsanzahlen.Average().Gerundet(3, MidpointRounding.ToZero);
        // If the lengths differ or are 0, the second argument is (true, 0) instead of (false,
        // stablaenge).
        return new (    new Rundstahlmasz(stabdmsr),
                                                ist_istGleich&& stablaenge!=0?new (false,stablaenge):new (true,  0),
                                                Math.Clamp(gemWindungszahl,2,4));
    }
#endregion Bandstelledaten-Utils
    #region BamProjektdaten-Utils
    /// <summary>
    /// Walks backward from bandindex and stops at the first index whose status in bandstatusKombi
    /// is not stillgelegt; the list itself is not read, and -1 comes back when no earlier band
    /// qualifies.
    /// </summary>
    internal static Index NxtAktivesBandVor(this IList<Bandstelledaten> allBands, Index bandindex, string bandstatusKombi)
    {
        int i = (int)bandindex;
        for (;     --i   >  -1      &&        Bandstelledaten.Schaltungszustand.IsStillgelegt(i, bandstatusKombi);) ;
        return new Index(i);
    }
    /// <summary>
    /// Walks forward the same way, bounded by allBands.Count, and returns Index.DefaultUngueltig
    /// when it reaches the end without finding an active band.
    /// </summary>
    internal static Index NxtAktivesBandNach(this IList<Bandstelledaten> allBands, Index bandindex, string bandstatusKombi)
    {
        int i = (int)bandindex;
        for (; ++i < allBands.Count && Bandstelledaten.Schaltungszustand.IsStillgelegt(i, bandstatusKombi);) ;
        return allBands.Count <= i ? Index.DefaultUngueltig() : new Index(i);
    }
    /// <summary>
    /// True only when the index exists in the span and the status string does not mark that band as
    /// stillgelegt.
    /// </summary>
    internal static bool AufOffsetVomStabendePruefenBeim<T>(this Span<T> bands, Index band, string bandsstatusKombi) where T : Bandstelledaten => bands.IndexBesteht(band) && !Bandstelledaten.Schaltungszustand.IsStillgelegt(band, bandsstatusKombi);
    #endregion BamProjektdaten-Utils
#region Statusiodaw
#region Erledigt
        public static void SetzeDefaultAktivstatus<T>(this Span<T> bands) where T : Bandstelledaten
        {
            for (int i = 0; i < bands.Length; i++)
                bands[i].Schaltstatus = Schaltzustand.Ein;
        }
        /// <summary>
        /// Only the character '0' at a band's position yields Aus; any other character that Status
        /// returns gives Ein.
        /// </summary>
        public static void SetzeBandstatus<T>(this Span<T> bands, string bandstatusChSV) where T : Bandstelledaten
        {
            for (int i = 0; i < bands.Length; i++)
                bands[i].Schaltstatus = Bandstelledaten.Schaltungszustand.Status(i, bandstatusChSV) == '0' ? Schaltzustand.Aus : Schaltzustand.Ein;
        }
#endregion Erledigt
#endregion Statusiodaw
}
