/*
 * Accumulates steel lengths and masses per rounded bar diameter, keeping one entry per diameter
 * and running totals split into reinforcement, band and spiral mass. Bands and spirals go into the
 * same list as pseudo-diameters 2000 and 1000, so one grouping path handles them. AddTeppichdaten
 * feeds per-position data through Add, and ZsfgJeNachDurchmesser later merges two instances into
 * labelled rows per diameter.
 */
namespace Melmeren;

using System;
using System.Collections.Generic;
using System.Linq;

public sealed record Auswertung
{
    /// <summary>
    /// Pseudo-diameters that tag spiral and band entries; Add routes masses under these keys to
    /// GesamtSpiralmassen and GesamtBandmassen instead of GesamtBewehrungsmassen.
    /// </summary>
    public const short SpiralstabdmsrKenner = 1000;    
    public const short BandgroesseKenner = 2000;
    
    /// <summary>
    /// One entry per diameter: Add looks up an existing entry and replaces it with summed length
    /// and mass rather than appending a duplicate.
    /// </summary>
    private readonly List<Stabmaszen> Staebemaszen;
    
    public Auswertung()
    {
        Staebemaszen = new List<Stabmaszen>();
        Reset();
    }

    public double GesamtBewehrungsmassen
    {
        get => zb;
        private set => zb = value;
    }

    public double GesamtBandmassen
    {
        get => zc;
        private set => zc = value;
    }

    public double GesamtSpiralmassen
    {
        get => zd;
        private set => zd = value;
    }

    public double GesamtStahlmassen
    {
        get => ze;
        private set => ze = value;
    }
    
    public double GesamtStahllaengen
    {
        get => zg;
        private set => zg = value;
    }

    /// <summary>
    /// Clears the entries and all five totals together, so the totals stay equal to the sum of what
    /// Add has recorded.
    /// </summary>
    public void Reset()
    {
        Staebemaszen.Clear();
        GesamtBewehrungsmassen = 0.0;
        GesamtSpiralmassen = 0.0;
        GesamtBandmassen = 0.0;
        GesamtStahlmassen = 0.0;
        GesamtStahllaengen = 0.0;
    }
    
    /// <summary>
    /// Re-adds each entry of sub through Add, so totals here are rebuilt from sub's entries; totals
    /// set in sub with GesamtmassenErsetzen do not carry over.
    /// </summary>
    public void Add(Auswertung sub)
    {
        foreach (Stabmaszen maszen in sub.Staebemaszen)
        {
            Add(maszen.Dmsr, maszen.Laenge, maszen.Masse);
        }
    }

    /// <summary>
    ///     Die übergebene Zeichenkettenwerte und gruppengeordneten Massenbezüge je nach Durchmesser zusammengefasst.
    /// </summary>
    /// <param name="bamBew">Massenbezüge zu den Bamtecbewehrungsstäben</param>
    /// <param name="nbb">Massenbezüge zu den Beuleiseneinlegeteilen</param>
    /// <param name="bandbezeichnung">Zeichenkettenwert zu den Bändern</param>
    /// <param name="gesamtspiralanzahl">Ganzzahl je nachdem wie viele Spiralen vorhanden sind</param>
    /// <param name="spiralbezeichnung">Zeichenkettenwert zu den Spiralen</param>
    /// <returns>Zeichenkettenwert, Bewehungsmasse und Beuleisenmasse je Durchmesser zusammengefasst</returns>
    public static unsafe (string Durchmesserbezeichnung, Massenbezug<double> Bewehrungsmassenbezug,
        Massenbezug<double> Beuleisenmassen)[]
        ZsfgJeNachDurchmesser(Auswertung bamBew, Auswertung nbb, string bandbezeichnung,
            int gesamtspiralanzahl, string spiralbezeichnung)
    {
        Stabmaszen FirstOrDefaultMaszen(Gruppierung<float, Stabmaszen> instanz) => instanz.FirstOrDefault();
        
        // Diameters are gathered from both inputs, then rounded, deduplicated and sorted, so each
        // diameter yields exactly one row even if only one input has it.
        List<Gruppierung<float, Stabmaszen>> lng = bamBew.NachStabdmsrn();
        List<float> docks = lng.Select_(Gruppierung<float, Stabmaszen>.KeySelektor);
        List<Gruppierung<float, Stabmaszen>> lngNbb = nbb.Staebemaszen.GroupBy_(DmsrSelektor);
        docks.AddRange(lngNbb.Select_(Gruppierung<float, Stabmaszen>.KeySelektor));
        docks.Runden(RebarDiameter.Runden);
        docks.Distinct_();
        docks.Sort();

        (string Durchmesserbezeichnung, Massenbezug<double> Bewehrungsmassenbezug, Massenbezug<double> Beuleisenmassen)[] zsfg =
            new (string, Massenbezug<double>, Massenbezug<double>)[docks.Count];
        for (int i = 0; i < docks.Count; ++i)
        {
            float itemDmsr = docks[i];
            // For the current diameter, collects the entries of the matching groups and sums their
            // lengths and masses; with no match the sums stay 0.
            List<Stabmaszen> lstm = lng.AsSpan().Where(Gruppierung<float, Stabmaszen>.KeySelektor, itemDmsr, FirstOrDefaultMaszen);
            double lenBewehrungZahl = lstm.Select(LaengeSelektor).Sum();
            double massenBewehrungZahl = lstm.Select(Stabmaszen.MasseSelektor).Sum();
            
            List<Stabmaszen> lstmNbb =
                lngNbb.AsSpan().Where(Gruppierung<float, Stabmaszen>.KeySelektor, itemDmsr, FirstOrDefaultMaszen);
            double lenNbbZahl = lstmNbb.Select(LaengeSelektor).Sum();
            double massenNbbZahl = lstmNbb.Select(Stabmaszen.MasseSelektor).Sum();

            string dmsrOutput;
            // Pseudo-diameters get text labels, e.g. spiral label "Spirale" with 3 spirals gives
            // "Spirale (x3)"; any other value is formatted as a RebarDiameter.
            if (itemDmsr is BandgroesseKenner)
            {
                dmsrOutput = bandbezeichnung;
            }
            else if (itemDmsr is SpiralstabdmsrKenner)
            {
                dmsrOutput = $"{spiralbezeichnung} (x{gesamtspiralanzahl})";
            }
            else
            {
                dmsrOutput = new RebarDiameter(itemDmsr).ToString();
            }

            zsfg[i] = (dmsrOutput, new Massenbezug<double>(massenBewehrungZahl, lenBewehrungZahl),
                new Massenbezug<double>(massenNbbZahl, lenNbbZahl));
        }
        return zsfg;
    }

    public unsafe List<Gruppierung<float, Stabmaszen>> NachStabdmsrn() => Staebemaszen.GroupBy_(DmsrSelektor);

    /// <summary>
    /// Per position the diameter is scaled by laengeneinheitfaktor and rounded, and the length is
    /// Anzahl × Laenge × factor, e.g. 4 × 2.5 m × 1 = 10; mass comes from massenrechner with the
    /// rounded diameter and scaled length.
    /// </summary>
    public void AddTeppichdaten(in Span<Stabposition> positionen,
        Func<double, double, double> massenrechner, double gesMasseBaender, double gesLaengeBaender,
        double gesMasseSpirale, double gesLaengeSpirale,
        [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(1d)] MehrpraezisionsZahl<double, float> laengeneinheitfaktor)
    {
        foreach (ref Stabposition position in positionen)
        {
            float dmsrgerundetn = RebarDiameter.Runden(position.Dmsr * laengeneinheitfaktor);
            double lne = position.Anzahl * position.Laenge * laengeneinheitfaktor;
            Add(dmsrgerundetn, lne, massenrechner(dmsrgerundetn, lne));
        }
        // Spiral and band lengths are scaled by the factor but their masses are taken as given.
        Add(SpiralstabdmsrKenner, gesLaengeSpirale * laengeneinheitfaktor, gesMasseSpirale);
        Add(BandgroesseKenner, gesLaengeBaender * laengeneinheitfaktor, gesMasseBaender);
    }
    
    public void Add(float diam, double length, Func<double, double, double> massenrechner) => Add(diam, length,
        massenrechner(diam, length));

    public void Add(float diam, double length, double masse)
    {
        // A result of -1 is treated as no entry yet for this diameter.
        int i = Staebe_.ErsterPositionVom(Staebemaszen, diam);
        if (i == -1)
        {
            Staebemaszen.Add(new Stabmaszen(diam, length, masse));
        }
        else
        {
            Stabmaszen e = Staebemaszen[i];
            Staebemaszen[i] = new Stabmaszen(e.Dmsr, e.Laenge + length, e.Masse + masse);
        }

        // The diameter key decides which partial total receives the mass; GesamtStahlmassen and
        // GesamtStahllaengen always grow regardless.
        switch (diam)
        {
            case BandgroesseKenner:
                GesamtBandmassen += masse;
                break;
            case SpiralstabdmsrKenner:
                GesamtSpiralmassen += masse;
                break;
            default:
                GesamtBewehrungsmassen += masse;
                break;
        }

        GesamtStahlmassen += masse;
        GesamtStahllaengen += length;
    }

    /// <summary>
    /// Overwrites four mass totals only; GesamtStahllaengen and the per-diameter entries keep their
    /// accumulated values.
    /// </summary>
    public void GesamtmassenErsetzen(double bewehrungsmassen, double bandmassen, double spiralmassen, double stahlmassen)
    {
        GesamtBewehrungsmassen = bewehrungsmassen;
        GesamtBandmassen = bandmassen;
        GesamtSpiralmassen = spiralmassen;
        GesamtStahlmassen = stahlmassen;
    }

    public Span<Stabmaszen> StaebemaszenSpan() => Staebemaszen.AsSpan();
    
    private static float DmsrSelektor(Stabmaszen instanz) => instanz.Dmsr;
    
    private static double LaengeSelektor(Stabmaszen instanz) => instanz.Laenge;

    private double zb;
    private double zc;
    private double zd;
    private double ze;
    private double zg;
    
}
