/*
 * Expands bar groups into individual bars, either Stab3D or OrthoStab with longitudinal bounds,
 * position numbers and steel mass, and offers counting, geometry and editing helpers over lists
 * and spans of groups. Bars are produced either for every bar of a group or, as edge bars, for a
 * group's first and last bar only; array sizes come from AnzahlAllerStaebe, AnzahlRandstaebe or
 * the rectangularity counts, and these must match what the fill loops write. Several helpers read
 * global settings from BamGlo, such as rounding decimals and the position length tolerance.
 * TeppichGruppen runs the carpet steps of the companion part in a fixed order.
 */
using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics;

using static System.Math;

namespace Melmeren;


public static partial class BamStabgruppe_
{
    /// <summary>
    /// Parses one group per string of space-separated fields: field 0 is the bar count, 1 the
    /// diameter, 3 and 4 the transverse bounds, and 5 to 8 the longitudinal corner values; field 2
    /// is not read. Numbers are parsed in the current culture's format.
    /// </summary>
    internal static Stab3D[] ProdBars(List<string> listStabgruppeFormatBT, out Teppichdaten elem, bool pxml = true)
    {
        // A null list yields null bars and a null elem.
        if (listStabgruppeFormatBT == null) { elem = null; return null; }

        List<BamStabgruppe> listStabgruppe = new List<BamStabgruppe>(listStabgruppeFormatBT.Count);
        // RemoveEmptyEntries keeps the field positions stable when values are separated by several
        // spaces.
        foreach (var split in listStabgruppeFormatBT.Select(m => m.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
        {
            BamStabgruppe koor = new BamStabgruppe
            {
                Stabanzahl = ushort.Parse(split[0]),
                Dmsr = float.Parse(split[1]),
                Quermin = double.Parse(split[3]),
                Quermax = double.Parse(split[4]),
                LaengsmaxQmin = double.Parse(split[5]),
                LaengsminQmin = double.Parse(split[6]),
                LaengsminQmax = double.Parse(split[7]),
                LaengsmaxQmax = double.Parse(split[8])
            };
            // Leg forms are derived only after the transverse measures are reset and rounding is
            // applied, so they reflect the adjusted coordinates.
            koor.ResetQuermasze();
            koor.Runden(false);
            koor.SchenkelformLmax = koor.Schenkelform(true);
            koor.SchenkelformLmin = koor.Schenkelform(false);

            listStabgruppe.Add(koor);
        }
       // Delegates to the list overload and discards the mass.
       return listStabgruppe.ProdBars(out elem, out _, pxml);
    }

    /// <summary>
    /// Erstellt <see cref="Stab3D"/>e mit Längen- und Positionsinformation der Stabgruppen.
    /// </summary>
    /// <param name="pxml">Wenn true, wird die Längsursprungsseite der Stäbe gewechselt.</param>
    public static Stab3D[] ProdBars(this List<BamStabgruppe> stabgrpn, out Teppichdaten elem, out double bewMasse, bool pxml = true, int startpositionsnr = 1, in CircaGleichheit<double, double> _laengenGR = default)
    {
        // Set first, so the early return reports zero mass.
        bewMasse = 0;
        // Creates one Stab3D per bar, starting at the bar's longitudinal minimum.
        Stab3D[] bars = Staebe3D_OhneP2(stabgrpn);
        // Null or empty bars yield a null elem, and the bars are returned as they are.
        if (bars.IsNullOrEmpty()) { elem = null; return bars; }

        // Longitudinal bounds over all groups; their absolute extent becomes the element width.
        Grenzwerte<double> laengsmaszgrenzen = Trapeze_.Laengsmaszegrenzen(stabgrpn.AsSpan(), 0d);
        double laengsmin = laengsmaszgrenzen.Min;
        elem = new Teppichdaten { Breite = Abs(laengsmaszgrenzen.Laenge()) };

        // Längenpuffer in Feldlängsmasz skalieren wenn X-Mindest-Pos-Wert größer als skalierten minimal X-Wert
        for (int i = 0; i < bars.Length; i++)
        {
            Punkt3D von = bars[i].Axis.P0;
            double laengsPct = von.X;

            // A start below laengsmin is raised in steps of 1, each step shortening the buffer by
            // 1, for at most 6 steps. Example: a start 2.5 below the minimum needs 3 steps and
            // ends 0.5 above it with a buffer 3 shorter.
            int exitcountdown = 0;
            while ((laengsPct - laengsmin < 0) && exitcountdown <= 5)
            {
                exitcountdown++;
                laengsPct++;
                bars[i].Laengenpuffer -= 1;
            }

            if (laengsPct != von.X)
            {
                von = new(laengsPct, von.Y, von.Z);
            }

            // The axis is rebuilt from the possibly raised start with the buffer as its length; Y
            // comes from the start, and the end's Z comes from the old axis.
            bars[i].Axis = new Linie3D(in von, new(von.X + bars[i].Laengenpuffer, von.Y, bars[i].Axis.P1.Z));
        }
        // With pxml the longitudinal origin side is switched across the element width.
        if (pxml)
            bars.AsSpan().HorizLaengsUrsprungsseiteWechseln(elem.Breite);

        // Positions are numbered from startpositionsnr.
        Span<Stabposition> positionen = Stabposition.Generieren(bars.AsSpan(), out _, startpositionsnr).AsSpan();
        // Bewehrungsmasse-Dbvr + Stabpositionen
        var positionsreferenz = _laengenGR.RechnerIsNull ? BamGlo.Projekt.StabpositionLaengentoleranzGR() : _laengenGR;
        // Without a comparer in _laengenGR, the project's position length tolerance is used; each
        // bar then takes its position number and adds Staebe_.MasseKg_Buffer to bewMasse.
        for (int i = 0; i < bars.Length; i++)
        {
            Stab3D bar = bars[i];
            ((IStab)bar).SetzePositionsnummer(positionen, in positionsreferenz);

            bewMasse += Staebe_.MasseKg_Buffer(bar);
        }

        // SortBy ansteigend Y (reihenfolge der zeilenweisen Montage)
        bars.SortBy(i => i.Axis.P0.Y);
        // After the sort by start Y ascending, the last bar's start Y becomes the element length,
        // so this step must follow the sort.
        elem.Laenge = bars.Last().Axis.P0.Y;

        return bars;
    }

    public static OrthoStab[] ProdStaebe(this List<BamStabgruppe> stabgrpn, out List<Stabposition> barPos, out Stabmaszen[] zusammenstellungNachDmsr, out double elemBreite, out double bewMasse, bool pxml = true, bool stabOrientWieAufMasch = true)
    {
        // Null groups yield null bars and positions, zero width and zero mass.
        if (stabgrpn == null) { elemBreite = 0; barPos = null; zusammenstellungNachDmsr = null; bewMasse = 0; return null; }

        // Staebe
        OrthoStab[] bars = OrthoStaebe(stabgrpn);

        bewMasse = stabgrpn.GesamtmasseKg(); // einmal iterieren und nicht für jeden Stab die Methode DS() aufrufen

        // Adjusts the minima, optionally mirrors, numbers and sorts the bars in place.
        Staebe4ProdVorbereiten(bars, stabgrpn, out barPos, out zusammenstellungNachDmsr, out elemBreite, pxml,stabOrientWieAufMasch);

        return bars;
    }

    public static OrthoStab[] ProdStaebe(this List<BamStabgruppe> stabgrpn, out Stabmaszen[] zusammenstellungNachDmsr, out double elemBreite, out double bewMasse, bool pxml, bool stabOrientWieAufMasch = true)
        => ProdStaebe(stabgrpn, out _, out zusammenstellungNachDmsr, out elemBreite, out bewMasse, pxml, stabOrientWieAufMasch);

    /// <summary>
    /// <p>Linien KOORDINATEN-TYP-XZ!!</p>
    /// Wandelt die per Konstruktor jeweils linksseitig erzeugte Stabkoordinate auf die erforderliche rechstseitige um.
    /// </summary>
    /// <returns>True, wenn die Auswahl nicht Null oder leer war.</returns>
    public static bool Staebe4ProdVorbereiten(OrthoStab[] bars, List<BamStabgruppe> stabgrpnImLTKS, out List<Stabposition> positionen, out Stabmaszen[] zusammenstellungNachDmsr, out double elemBreite,bool pxml = true, bool stabOrientWieAufMasch = true, in CircaGleichheit<double, double> _laengenGR = default)
    {
        // Null or empty groups leave the bars untouched: width 0, an empty position list, no
        // summary and a false result.
        if(stabgrpnImLTKS.IsNullOrEmpty()){ elemBreite = 0; positionen = new(0); zusammenstellungNachDmsr = null; return false;}

        Span<OrthoStab> staebe = bars.AsSpan();

        // The longitudinal bounds and the width come from the groups, not from the bars.
        var laengenbereich = Trapeze_.Laengsmaszegrenzen(stabgrpnImLTKS.AsSpan(), 0d);
        elemBreite = Abs( laengenbereich.Laenge());

        // Minima are adjusted before the origin switch, which mirrors across the width computed
        // above; position numbering and the transverse sort come last.
        LaengsminAnGrenzeAnpassen(staebe, in laengenbereich, stabOrientWieAufMasch);
        if (pxml) 
        {
            Staebe_.LaengsUrsprungsseiteWechseln(staebe, elemBreite);
        }

        // Bewehrungsmasse-Dbvr + Stabpositionen
        var positionsreferenz = _laengenGR.RechnerIsNull ? BamGlo.Projekt.StabpositionLaengentoleranzGR() : _laengenGR;
        // Positions are built without sorting by bar length and are assigned from number 1 on.
        positionen = Stabposition.Generieren(staebe.AsReadOnly(), in positionsreferenz, out zusammenstellungNachDmsr, 1, false);
        Staebe_.SetPositionen(staebe, in positionsreferenz, positionen.AsSpan(), 1);

        // The span views bars, so the caller's array ends up sorted by transverse coordinate.
        staebe.Sort(OrthoLinie.QuerComparison);

        return true;
    }
    #region Randstäbe

    /// <summary>
    /// Nutzbar, wenn die größten und kleinsten <br></br>
    /// Längsmaße/Längsmaßverläufe für einen Stab vorhanden sind, etwa die aufgestockte 
    /// von einem <see cref="BamStk"/>, ein aufgestockter <see cref="BamTeppich_Segmentiert"/> u.a.
    /// </summary>
    internal static Span<OrthoStab> Staebe_NurRaenderBeiRechteckigem(this List<BamStabgruppe> stabgrpn, in CircaGleichheit<double, double> laengenvergleichZurPositionierung, out double masseAllerBew, out List<Stabposition> positionen, out Span<OrthoStab> randstaebe, int startpositionsnr = 1)
    {
        // Builds first and last bars for rectangular groups and all bars otherwise, then numbers
        // them; the position list starts at startpositionsnr, while SetPositionen is passed 1.
        Span<OrthoStab> keeper = stabgrpn.Staebe_NurRaenderBeiRechteckigem(out masseAllerBew, out randstaebe, startpositionsnr);

        // Bewehrungsmasze-Dbvr + Stabpositionen
        positionen = Stabposition.Generieren(keeper.AsReadOnly(), in laengenvergleichZurPositionierung, out _, startpositionsnr, false);
        Staebe_.SetPositionen(keeper, in laengenvergleichZurPositionierung, positionen.AsSpan(), 1);

        return keeper;
    }

    /// <summary>
    /// Generiert Stäbe einer (neuen) <see cref="OrthRandstk"/>.
    /// </summary>
    /// <param name="randstaebe">Die Repräsentanten in der Gesamtstabmenge.</param>
    internal static Span<OrthoStab> Staebe_NurRaenderBeiRechteckigem(this List<BamStabgruppe> stabgrpn, out double masseAllerBew, out Span<OrthoStab> randstaebe, int startpositionsnr = 1, Span<OrthoStab> pufferStaebe = default, Span<OrthoStab> pufferRandstaebe = default, double rechteckigkeitstoleranz = 0d)
    {
        // One rectangularity flag per group; the count below sets it for rectangular multi-bar
        // groups.
        Span<bool> rechteckigkeitsbestaende = stackalloc bool[stabgrpn.Count];
        var tagGesamtStkAnzahl = stabgrpn.RechteckigkeitsbedingteGesamtstabanzahl(ref rechteckigkeitsbestaende, out var anzahlRandstaebe, rechteckigkeitstoleranz);

        // A caller buffer is reused when it is long enough and is sliced to the exact count;
        // otherwise a new array is allocated, and the returned span then no longer refers to the
        // caller's buffer.
        if (pufferStaebe.Length< tagGesamtStkAnzahl)
            pufferStaebe = new OrthoStab[tagGesamtStkAnzahl];
        else
            pufferStaebe = pufferStaebe[..tagGesamtStkAnzahl];

        // Edge bars get the same treatment, using pufferRandstaebe.
        if(pufferRandstaebe.Length < anzahlRandstaebe)
            randstaebe = new OrthoStab[anzahlRandstaebe];
        else
            randstaebe = pufferRandstaebe[..anzahlRandstaebe];
      

        // Accumulates diameter squared times bar length over all groups; this is turned into mass
        // at the end.
        double quadratdmsrEpsilonsumme = 0;
        Index stepBuffer = 0, rsBuffer = 0;
        for (int i = 0; i < stabgrpn.Count; i++)
        {
            var sg = stabgrpn[i];
            // Leg forms are computed and stored on the group when they are still Null.
            if (sg.SchenkelformLmax == Schenkelform.Null)
                sg.SchenkelformLmax = sg.Schenkelform(true);
            if (sg.SchenkelformLmin == Schenkelform.Null)
                sg.SchenkelformLmin = sg.Schenkelform(false);

            var (lminDreieck, lmaxDreieck) = sg.Schenkeldreiecke();
            double stababstand = sg.Stababstand;
            double epsilon = 0;


            if (rechteckigkeitsbestaende[i])
            {

                // For a rectangular group only its first bar, at transverse offset 0, and its last
                // bar are created, each stored in both the bar buffer and the edge buffer.
                pufferStaebe[stepBuffer++] = randstaebe[rsBuffer++] =
                new(
                  sg.Dmsr,
                  sg.Quermin,
                  sg.Laengsmax(lmaxDreieck, 0),
                  sg.Laengsmin(lminDreieck, 0),
                  sg.IsVert,
                  i,
                  markiert:sg.ManZuf
                );
                    
                // Transverse offset of the last bar is (count − 1) × spacing; 5 bars at 150 give
                // 600.
                var diffAnzahlPlus1 = (sg.Stabanzahl - 1) * sg.Stababstand;
                pufferStaebe[stepBuffer++]= randstaebe[rsBuffer++] =
                new(
                      sg.Dmsr,
                      sg.Quermin + diffAnzahlPlus1,
                      sg.Laengsmax(lmaxDreieck, diffAnzahlPlus1),
                      sg.Laengsmin(lminDreieck, diffAnzahlPlus1),
                      sg.IsVert,
                      i,
                      stabIndexInGrp: (Index)(ushort)(sg.Stabanzahl - 1),//Konversion nicht-negativer int zu Ushort.
                      markiert: sg.ManZuf
                );
                // All bars of a rectangular group are treated as equal, so the last bar's
                // Laengenpuffer times the bar count stands for the group's total length.
                epsilon =
                    randstaebe[rsBuffer - 1].Laengenpuffer * sg.Stabanzahl;

            }
            else
            {
                // For other groups every bar is created at offset s × spacing, and its buffer is
                // added to epsilon; stkStep marks the group's first bar.
                int stkStep = stepBuffer;
                for (int s = 0; s < sg.Stabanzahl; s++)
                {
                    double quermin = s * stababstand;
                    var stabZuRand = pufferStaebe[stepBuffer++] =
                        new OrthoStab(
                            sg.Dmsr,
                            sg.Quermin + quermin,
                            sg.Laengsmax(lmaxDreieck, quermin),
                            sg.Laengsmin(lminDreieck, quermin),
                            sg.IsVert,
                            i,
                            stabIndexInGrp:(Index)s,
                            markiert:sg.ManZuf
                        );
                        epsilon+= stabZuRand.Laengenpuffer;
                }
                // The first created bar becomes an edge bar, and so does the last when more than
                // one was created; a group with no bars adds none.
                if (stepBuffer> stkStep)
                {
                    randstaebe[rsBuffer++] = pufferStaebe[stkStep];
                    if(stepBuffer-stkStep> 1)
                        randstaebe[rsBuffer++] = pufferStaebe[stepBuffer - 1];
                }

            }
            // Weighted by diameter squared, so π/4 times the sum is cross-section area times
            // length.
            quadratdmsrEpsilonsumme += Zahlen_.Quadrat(sg.Dmsr) * epsilon;
          
        }
        masseAllerBew = Rundstahlmasz.MasseKg(Math.PI / 4 * quadratdmsrEpsilonsumme);
        // Returns the slice of the buffer that holds exactly the counted bars.
        return pufferStaebe;
    }

    public static OrthoStab[] OrthoStaebe(this List<BamStabgruppe> stabgrpn, in CircaGleichheit<double, double> laengenvergleichZurPositionierung, out List<Stabposition> barPos, int startpositionsnr = 1, bool sortiereStablaengeZurPositionsnrvergabe = false)
        => OrthoStaebe(stabgrpn.AsSpan(), in laengenvergleichZurPositionierung, out barPos, startpositionsnr, sortiereStablaengeZurPositionsnrvergabe);
    public static OrthoStab[] OrthoStaebe(this ReadOnlySpan<BamStabgruppe> stabgrpn, in CircaGleichheit<double, double> laengenvergleichZurPositionierung, out List<Stabposition> barPos, int startpositionsnr = 1, bool sortiereStablaengeZurPositionsnrvergabe = false)
    {
        // Builds all bars, then generates positions from startpositionsnr and assigns them to the
        // bars.
        OrthoStab[] bars = stabgrpn.OrthoStaebe();
        // Bewehrungsmasze-Dbvr + Stabpositionen
        barPos = Stabposition.Generieren(bars, in laengenvergleichZurPositionierung, out _, startpositionsnr, sortiereStablaengeZurPositionsnrvergabe);
        Staebe_.SetPositionen<OrthoStab>(bars, in laengenvergleichZurPositionierung, barPos.AsSpan());
        return bars;
    }
    internal static OrthoStab[] OrthoStaebe(this List<BamStabgruppe> stabgrpn)
        => OrthoStaebe(stabgrpn.AsSpan());
    /// <summary>
    /// One bar per bar of each group: the transverse position Quermin + j × spacing is rounded to
    /// the decimals of the length settings, and the longitudinal bounds come from the leg triangles
    /// at that offset.
    /// </summary>
    internal static OrthoStab[] OrthoStaebe(this ReadOnlySpan<BamStabgruppe> stabgrpn)
    {
        // Sized by the total bar count, which is exactly what the nested loops write.
        OrthoStab[] staebe = new OrthoStab[stabgrpn.AnzahlAllerStaebe()];
        int s = 0;
        for (int i = 0; i < stabgrpn.Length; i++)
        {
            var sg = stabgrpn[i];
            if (sg.SchenkelformLmax == Schenkelform.Null)
                sg.SchenkelformLmax = sg.Schenkelform(true);
            if (sg.SchenkelformLmin == Schenkelform.Null)
                sg.SchenkelformLmin = sg.Schenkelform(false);

            var (lminDreieck, lmaxDreieck) = sg.Schenkeldreiecke();
            double stababstand = sg.Stababstand;
            for (int j = 0; j < sg.Stabanzahl; j++)
            {
                double quermin = j * stababstand;
                staebe[s++] =
                new(
                    sg.Dmsr,
                      Round(sg.Quermin + quermin, (int)BamGlo.Einstell.LaengenmaszGenakt.AnzNkommast),
                      sg.Laengsmax(lmaxDreieck, quermin),
                      sg.Laengsmin(lminDreieck, quermin),
                      sg.IsVert,
                      i,
                      stabIndexInGrp: (Index) j,
                      markiert: sg.ManZuf
                );
            }
        }
        return staebe;
    }

    #endregion Randstäbe
    /// <summary>
    /// Generiert für jeden Stab der Stabgruppen einen <see cref="Stab3D"/> mit Startpunkt beim Längsminimum.
    /// </summary>
    private static Stab3D[] Staebe3D_OhneP2(this List<BamStabgruppe> stabgrpn)
    {
        // Null groups yield null.
        if (stabgrpn == null) return null;

        Stab3D[] stabe = new Stab3D[stabgrpn.AnzahlAllerStaebe()];
        int s = 0;//steping
        for (int i = 0; i < stabgrpn.Count; i++)
        {
            double stababstand = stabgrpn[i].Stababstand;
            for (int j = 0; j < stabgrpn[i].Stabanzahl; j++)
            {
                // Laengs(false, j) is the bar's start and Laengs(true, j) its end; the difference
                // becomes the length, at Y = Quermin + j × spacing and Z = 0.
                double laengsP0 = stabgrpn[i].Laengs(false, j);
                stabe[s] = new Stab3D(stabgrpn[i].Dmsr, new Punkt3D(laengsP0, stabgrpn[i].Quermin + (stababstand * j), 0d), stabgrpn[i].Laengs(true, j) - laengsP0, stabgrpn[i].ManZuf, i);
                s++;
            }
        }
        return stabe;
    }
    #region StabgruppeKonsole

    /// <inheritdoc/>
    public static double StabLaengs(bool max, int iStab, int iGruppe, List<BamStabgruppe> stab) => stab[iGruppe].Laengs(max, iStab);

    /// <inheritdoc cref="StabLaengs(bool, int, int, List{BamStabgruppe})"/>
    public static double StabLaengs(bool max, int iStab, int iGruppe, BamTeppich t) => StabLaengs(max,iStab, iGruppe,t.Stabgruppen);

    #endregion StabgruppeKonsole

    #region Large Large Object Heap Elements (LOH)

    internal static BamStabgruppe[] RemovedAt(this BamStabgruppe[] sgn, int index)
    {
        // An index at or past the end returns the same array; otherwise a new array without that
        // element is built through a list.
        if(index>= sgn.Length) return sgn;

        var l=sgn.ToList();
        l.RemoveAt(index);
        
        return l.ToArray();
    }

    /// <summary>
    /// Reihung wie bei <see cref="Laengsmasze(List{BamStabgruppe}, ref Span{double})"/>, 4 Werte je Stabgruppe.
    /// </summary>
    internal static double[] SelectLaengs(this List<BamStabgruppe> sgn)
    {
        // Four values per group, filled by Laengsmasze in its order.
        double[] ls = new double[sgn.Count * 4];
        var cont=ls.AsSpan();

        sgn.Laengsmasze(ref cont);

        return ls;
    }

    /// <summary>
    /// Reihung pro Element:<br></br>
    /// Quer Min<br></br>
    /// Quer Max
    /// </summary>
    internal static void Quermasze(this List<BamStabgruppe> sgn, ref Span<double> container)
    {
        // container must hold two values per group; the groups are written one after another.
        int i = 0;
        for (int j = 0; j < sgn.Count; j++)
        {
            var stkgrp = sgn[j];
            container[i++] = stkgrp.Quermin;//0
            container[i++] = stkgrp.Quermax;//1
        }
    }
    /// <summary>
    /// Reihung pro Element:<br></br>
    /// <br>0 Längsmax bei Querkoordinatenursprungsseite</br>
    /// <br>1 Längsmin bei QKU.siete</br>
    /// <br>2 Längsmin beim Stabende</br>
    /// <br>3 Längsmax beim Stabende</br>
    /// </summary>
    internal static void Laengsmasze(this List<BamStabgruppe> sgn, ref Span<double> container)
    {
        // container must hold four values per group.
        int i = 0;
        for (int j = 0; j < sgn.Count; j++)
        {
            var stkgrp = sgn[j];
            container[i++] = stkgrp.LaengsmaxQmin;//0
            container[i++] = stkgrp.LaengsminQmin;//1
            container[i++] = stkgrp.LaengsminQmax;//2
            container[i++] = stkgrp.LaengsmaxQmax;//3
        }
    }

    #endregion Large Large Object Heap Elements (LOH)


    public static Stabausmasze[] Ausmasze(this List<BamStabgruppe> sgrpn, double guenstigeLaengengleichheitstoleranz = 1.0, bool nurEineBeiGleicherStablaenge = false)
    {
        // One count per group is kept on the stack: 1 for a multi-bar parallelogram when the flag
        // is set, otherwise the bar count.
        Span<int> stabanzahlencontainer = stackalloc int[sgrpn.Count];
        // Sizes the result from the per-group counts and fills stabanzahlencontainer along the
        // way.
        Stabausmasze[] ausmasze = new Stabausmasze[RechteckigkeitsbedingteGesamtstabanzahl(sgrpn, guenstigeLaengengleichheitstoleranz, nurEineBeiGleicherStablaenge, ref stabanzahlencontainer)];

        var index = (Index)0;

        for (int i = 0; i < stabanzahlencontainer.Length; i++)
        {
            // Stablängen
            var sg = sgrpn[i];
            var anzahl = stabanzahlencontainer[i];
            var lDreieckSeite_0 = sg.Schenkeldreieck(false);
            var lDreieckSeite_1 = sg.Schenkeldreieck(true);

            // For a group counted once, only the length of bar 0 is taken; otherwise each bar j
            // gets its own length from both leg triangles.
            for (int j = 0; j < anzahl; j++)
            {
                ausmasze[(Index)index++] = new(
                    sg.Dmsr,
                    sg.Stablaenge((Index)j, lDreieckSeite_0, lDreieckSeite_1));
            }
        }

        return ausmasze;
    }

    #region Stabgruppenäquivalenz

    /// <summary>
    /// Setzt überall neue Idnummern.
    /// </summary>
    public static void SetzeIds(this List<BamStabgruppe> sgn)
        => sgn.AsSpan().SetzeIds();
    /// <inheritdoc cref="SetzeIds(List{BamStabgruppe})"/>
    public static void SetzeIds(this Span<BamStabgruppe> sgn)
    {
        for (int i = 0; i < sgn.Length; i++)
        {
            // Ids follow the current span order, from 0 to Length − 1.
            sgn[i].Id = i;
        }
    }

    #endregion Stabgruppenäquivalenz

    #region Stabanzahlen

    /// <returns>True, wenn die Stabgruppen zusammen mindestens <paramref name="minStabanzahl"/> Stäbe enthalten.</returns>
    internal static bool MinTeppichstabanzahlErreicht(this List<BamStabgruppe> sgrpn, int minStabanzahl = 4)
    {
        int anzahl = 0;
        // Summing stops once the minimum is reached: counts 3, 2, 7 with a minimum of 4 stop after
        // the second group, and 5 ≥ 4 gives true.
        for (int i = 0; i < sgrpn.Count && anzahl < minStabanzahl; i++)
        {
            anzahl += sgrpn[i].Stabanzahl;
        }
        return anzahl >= minStabanzahl;
    }

    public static int AnzahlAllerStaebe(this List<BamStabgruppe> sgrpn)
        => AnzahlAllerStaebe(sgrpn.AsSpan());
    public static int AnzahlAllerStaebe(this ReadOnlySpan<BamStabgruppe> sgrpn)
    {
        int anzahl = 0;
        for (int i = 0; i < sgrpn.Length; i++)
        {
            anzahl += sgrpn[i].Stabanzahl;
        }
        return anzahl;
    }

    #endregion Stabanzahlen

    #region CheckMethoden

    /// <returns>True, wenn der <see cref="BamStabgruppe.Stababstand"/> die Anforderung aus <see cref="BamTeppich.Stababstandpruefungsdaten"/> erfüllt.</returns>
    public static bool TeppichMinStababstandanforderungBestanden(this BamStabgruppe sg)
        => TeppichMinStababstandanforderungBestanden(sg, BamTeppich.Stababstandpruefungsdaten());

    /// <returns>
    /// True, wenn der <see cref="BamStabgruppe.Stababstand"/> in Ordnung ist oder die Stabgruppe aus einem einzigen Stab ohne Abstand besteht.
    /// </returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool TeppichMinStababstandanforderungBestanden(this BamStabgruppe sg, Toleranzschwelle<double> abstandsreferenz) 
        => sg.Stababstand >= abstandsreferenz.Schwelle || (sg.Stabanzahl == 1 && sg.Stababstand == 0);


    #endregion CheckMethoden

    /// <summary>
    /// Kombiniert die <paramref name="sgrpn"/> entlang ihrer Quergrenzen zu neuen Stabgruppen mit den äußersten Schenkelverläufen.
    /// </summary>
    public static List<BamStabgruppe> KombinierenLSKS(IList<BamStabgruppe> sgrpn, FlaechenbewDaten bew, in Punkt offset, double inklination, string zusatzbeschriftung="", TernaryNumSys verlegungskategorie = TernaryNumSys.N0)
    {
        // No groups gives an empty list; a single group is returned as the same instance, without
        // combining.
        if (sgrpn.Count == 0) return new(0);
        if (sgrpn.Count == 1) return new(1) { sgrpn[0] };

        // Per group: its index, its transverse range and the leg line equations of its minimum and
        // maximum sides.
        Span<(Index index, Range querbereich, Geradengleichung schenkelGleichung_Min, Geradengleichung schenkelGleichung_Max)> referenzenBuffer 
            = stackalloc (Index index, Range querbereich, Geradengleichung schenkelGleichung_Min, Geradengleichung schenkelGleichung_Max)[sgrpn.Count];
        // Both transverse bounds of every group; these are later sorted and merged into strip
        // boundaries.
        Span<double> grundlinienpunkte= stackalloc double[sgrpn.Count*2];

        Index ii = 0;
        for(int i=0;i<sgrpn.Count;i++)
        {
            var sg = sgrpn[i];
            grundlinienpunkte[ii++] = sg.Quermin;
            grundlinienpunkte[ii++] = sg.Quermax;
            referenzenBuffer[i] = new((Index)i, new(sg.Quermin, sg.Quermax), sg.SchenkelGleichung(false), sg.SchenkelGleichung(true));
        }
        grundlinienpunkte.Sort();
        var vorgaenger = grundlinienpunkte[0];

        // The snapping tolerance comes from the absolute tolerance of the length settings through
        // ErsatzFallsGleich.
        var rundgen = ErweiterungenBCL.ErsatzFallsGleich(BamGlo.Einstell.LaengenmaszGenakt.AbsToleranz, 0d, 0.1);
        for (int i = 1; i < grundlinienpunkte.Length; i++)
        {
            var wert = grundlinienpunkte[i];

            // Values within rundgen of the last kept value are set equal to it. With a tolerance
            // of 0.1, the values 100, 100.05 and 100.09 all become 100, because each is compared
            // with 100 and not with its neighbour.
            if (wert - vorgaenger <= rundgen)
            {
                wert=grundlinienpunkte[i]=vorgaenger;
            }
            else
                vorgaenger = wert;
        }

        // distincts is the prefix of unique boundary values after merging.
        grundlinienpunkte.MoveDistinctsForward(out var distincts);

        List<BamStabgruppe> ergebnisrahmenstäbe = new(distincts.Length - 1);

        int nudl = 0;
        // Each pair of neighbouring boundaries forms a strip; nudl follows nudr, so strips are
        // visited in ascending order.
        for (int nudr = 1; nudr < distincts.Length; nudr++)
        {
            var michFindetEtwas = new Range(distincts[nudl], distincts[nudr], -rundgen);
            double wertMin = double.NaN, wertMax = double.NaN,wertStabMin=double.NaN,wertStabMax=double.NaN; bool michNichtFindetNix = false;
            for (int i = 0; i < referenzenBuffer.Length; i++)
            {
                ref var referenzpunkt = ref referenzenBuffer[i];
                // Every group whose transverse range contains the strip contributes: the
                // minimum-side leg values at both strip ends keep their minimum, and the
                // maximum-side ones keep their maximum, which gives the outermost contour.
                if (referenzpunkt.querbereich.Miteinschliesst(in michFindetEtwas))
                {
                    if (!michNichtFindetNix)
                    {
                        wertMin = referenzpunkt.schenkelGleichung_Min.Ordinate(michFindetEtwas.Von);
                        wertMax = referenzpunkt.schenkelGleichung_Min.Ordinate(michFindetEtwas.Bis);
                        wertStabMin = referenzpunkt.schenkelGleichung_Max.Ordinate(michFindetEtwas.Von);
                        wertStabMax = referenzpunkt.schenkelGleichung_Max.Ordinate(michFindetEtwas.Bis);
                        michNichtFindetNix = true;
                    }
                    else
                    {
                        wertMin = Min(wertMin, referenzpunkt.schenkelGleichung_Min.Ordinate(michFindetEtwas.Von));
                        wertMax = Min(wertMax, referenzpunkt.schenkelGleichung_Min.Ordinate(michFindetEtwas.Bis));
                        wertStabMin = Max(wertStabMin, referenzpunkt.schenkelGleichung_Max.Ordinate(michFindetEtwas.Von));
                        wertStabMax = Max(wertStabMax, referenzpunkt.schenkelGleichung_Max.Ordinate(michFindetEtwas.Bis));
                    }
                }
            }

            // A strip covered by no group adds nothing.
            if(michNichtFindetNix)
            {
                // The new group takes its diameter and spacing from bew, plus the strip bounds and
                // the outer leg values; offset and inclination come from the arguments.
                ergebnisrahmenstäbe.Add(new(
                    bew.Dmsr,
                    michFindetEtwas.Von,
                    michFindetEtwas.Bis,
                    wertStabMin,
                    wertMin,
                    wertStabMax,
                    wertMax,
                    bew.Abstand,
                    true,
                    -1,
                    false,
                    false,
                    default,
                    double.NaN,
                    zusatzbeschriftung,
                    verlegungskategorie)
                {
                    Offset = offset,
                    QuerrichtungsInklination = inklination
                });

                // After a strip yields a group, its upper boundary is raised by one spacing, so
                // the next strip starts one spacing later: boundaries 0, 1000, 2000 with spacing
                // 150 give strips 0–1000 and 1150–2000.
                distincts[nudr] += bew.Abstand;
            }
            nudl=nudr;
        }

        return ergebnisrahmenstäbe;
    }
    #region Gruppenerkennung

    /// <summary>
    /// Teilt jede der <paramref name="sgpn"/>, deren innerer Längsbereich länger als <paramref name="zulMaxGemeinGrundseitenlaenge"/> ist,
    /// in Segmente. Die neu entstandenen und die übrigen Elemente werden in eine <see cref="List{BamStabgruppe}"/> geschrieben und zurückgegeben.
    /// </summary>
    internal static List<BamStabgruppe> TeileGrundseiteInSegmente(this Span<BamStabgruppe> sgpn, double zulMaxGemeinGrundseitenlaenge, double minSegmentlaenge = 0, bool moeglichstMaxStablaenge = false)
    {
        // Holds the segments and the groups left whole, in input order.
        List<BamStabgruppe> ausgeschnitten = new(sgpn.Length);

        var annaeherung = new Grenzwerte<double>(minSegmentlaenge, zulMaxGemeinGrundseitenlaenge);

        foreach (var stg in sgpn)
        {
            var innerer = stg.LaengsbereichInnen();
            // Only groups with a valid, non-empty inner longitudinal range longer than the limit
            // are split; all others are added unchanged.
            if (innerer.IsValidAndNotEmpty())
            {
                if (innerer.Betrag() > zulMaxGemeinGrundseitenlaenge)
                {
                    // The spacing and the number of division points are chosen for the inner
                    // length within the range from minSegmentlaenge to the limit.
                    var optSegmentierung = Segmentierung<double>.OptimalerVerlegeabstand(innerer.Betrag(), annaeherung, moeglichstMaxStablaenge);

                    ausgeschnitten.EnsureCapacityToAdd(optSegmentierung.AnzahlTeilungsstellen);

                    // Segment ends are measured from the start of the outer longitudinal range.
                    var wert0 = stg.LaengsbereichAussen().Von;
                    double laengsmax = double.NaN;
                    // Clone i ends at wert0 + i × spacing and starts where the previous clone
                    // ended, while the first clone keeps the original minima. With wert0 0,
                    // spacing 3000 and 3 division points, the clones end at 3000 and 6000, and the
                    // second starts at 3000.
                    for (int i = 1; i < optSegmentierung.AnzahlTeilungsstellen; i++)
                    {
                        var wert1 = wert0 + i * optSegmentierung.Verlegeabstand;
                        var clone = stg.Clone();
                        clone.LaengsmaxQmin = clone.LaengsmaxQmax = wert1;
                        if (!double.IsNaN(laengsmax))
                        {
                            clone.LaengsminQmin = clone.LaengsminQmax = laengsmax;
                        }

                        ausgeschnitten.Add(clone);
                        laengsmax = wert1;
                    }

                    // A positive end overhang adds a last clone running from the final boundary to
                    // the original maxima.
                    if (optSegmentierung.Endueberhang > 0)
                    {
                        var cloneAblaufstelle = stg.Clone();
                        cloneAblaufstelle.LaengsminQmin = cloneAblaufstelle.LaengsminQmax = laengsmax;
                        ausgeschnitten.Add(cloneAblaufstelle);
                    }
                    // The original group is replaced by its segments and is not added itself.
                    continue;
                }
            }
            ausgeschnitten.Add(stg);
        }
        return ausgeschnitten;
    }

    /// <summary>
    /// Verschiebt das Längsminimum der <paramref name="staebe"/> anhand von <paramref name="laengsgrenze"/> und setzt das Längsmaximum neu.
    /// </summary>
    internal static void LaengsminAnGrenzeAnpassen(Span<OrthoStab> staebe, in Grenzwerte<double> laengsgrenze, bool stabOrientWieAufMasch)
    {
        // Chosen once: either set IsVert to false on each bar, or do nothing.
        Action<OrthoStab> isVertSetzen = stabOrientWieAufMasch ? (Action<OrthoStab>)OrthoLinie.SetzeIsVertFalse<OrthoStab> : Delegaten.TuNichts<OrthoStab>;
        int start = 0;
        double grenzeMin = laengsgrenze.Min;
        // Vector path for more than 15 bars when 256-bit vectors are hardware-accelerated; the
        // rest goes through the scalar loop.
        if (staebe.Length > 15 && Vector256.IsHardwareAccelerated)
        {
            var grenzeVec = Vector256.Create(grenzeMin);
            Vector256<double> nullVec = default;
            int s = -1;
            // s starts at −1 and is pre-incremented, so each pass takes bars s+1 to s+4 while all
            // four exist.
            while (s + 4 < staebe.Length)
            {
                var stab0 = staebe[++s];
                var stab1 = staebe[++s];
                var stab2 = staebe[++s];
                var stab3 = staebe[++s];
                var laengsmins = Vector256.Create(stab0.Laengsmin, stab1.Laengsmin, stab2.Laengsmin, stab3.Laengsmin);
                var deltas = laengsmins - grenzeVec;
                // The four bars are passed on only if any of them lies below the bound;
                // LaengsminVerschieben itself ignores non-negative deltas.
                if (Vector256.LessThanAny(deltas, nullVec))
                {
                    LaengsminVerschieben(stab0, deltas[0]);
                    LaengsminVerschieben(stab1, deltas[1]);
                    LaengsminVerschieben(stab2, deltas[2]);
                    LaengsminVerschieben(stab3, deltas[3]);
                }
                // The maximum is reset for all four bars, whether or not they moved.
                LaengsmaxSetzen(stab0);
                LaengsmaxSetzen(stab1);
                LaengsmaxSetzen(stab2);
                LaengsmaxSetzen(stab3);
            }
            // The scalar loop starts at the remainder that SIMD.GesamtCountAnteil reports for
            // blocks of four.
            SIMD.GesamtCountAnteil<OrthoStab>(staebe, 4, 0, out Indexoffset rest);
            start = (int)rest.Start;
        }
        // Handles the remainder, or all bars when the vector path is skipped.
        for (int i = start; i < staebe.Length; i++)
        {
            var stab = staebe[i];
            LaengsminVerschieben(stab, stab.Laengsmin - grenzeMin);
            LaengsmaxSetzen(stab);
        }

        void LaengsmaxSetzen(OrthoStab stab)
        {
            // The maximum is rebuilt as minimum plus buffer, and then the orientation delegate
            // runs.
            stab.Laengsmax = stab.Laengsmin + stab.Laengenpuffer;
            isVertSetzen(stab);
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void LaengsminVerschieben(OrthoStab stab, double deltaLaengsmin)
    {
        // Only a start below the bound moves: delta −3 raises the minimum by 3 and shortens the
        // buffer by 3, while delta −8 moves it by only 5.
        if (deltaLaengsmin < 0)
        {
            // The shift towards the bound is capped at 5, so a start far below the bound is only
            // partly moved up.
            deltaLaengsmin = Min(-deltaLaengsmin, 5);
            stab.Laengsmin += deltaLaengsmin;
            // The buffer shrinks by the amount the minimum moved forward, so the maximum stays
            // fixed.
            stab.Laengenpuffer -= deltaLaengsmin;
        }
    }

    /// <summary>
    /// Writes one count per group into stabanzahlencontainer and returns their sum; the container's
    /// length decides how many groups are read. With the flag set, a parallelogram group of 5 bars
    /// and a non-parallelogram group of 3 bars give 1 and 3, for a sum of 4.
    /// </summary>
    internal static int RechteckigkeitsbedingteGesamtstabanzahl(List<BamStabgruppe> sgrpn, double guenstigeLaengengleichheitstoleranz, bool nurEinStabBeiRechteckigkeit, ref Span<int> stabanzahlencontainer)
    {
        int gesamtStkAnzahl = 0;
        for (int i = 0; i < stabanzahlencontainer.Length; i++)
        {
            var sg = sgrpn[i];
            // When the flag is set, a multi-bar group that is a parallelogram within the tolerance
            // counts as one bar length.
            int percont = nurEinStabBeiRechteckigkeit && sg.Stabanzahl > 1 && sg.IsParallelogrammOrStabOrPunkt(guenstigeLaengengleichheitstoleranz)
                ? 1 : sg.Stabanzahl;
            gesamtStkAnzahl += percont;
            stabanzahlencontainer[i] = percont;
        }

        return gesamtStkAnzahl;
    }

    /// <summary>
    /// Inclination rounded to 3 decimals.
    /// </summary>
    internal static double InklinationGerundet(BamStabgruppe e) => Winkel.Runden(e.QuerrichtungsInklination, 3);

    /// <summary>
    /// Longitudinal length at the transverse minimum side.
    /// </summary>
    internal static double LaengeBeiQmin(BamStabgruppe e) => e.LaengsmaxQmin - e.LaengsminQmin;

    #endregion Gruppenerkennung

    /// <returns>
    /// Mänge an Randstäben, die <see cref="Randstaebe(List{BamStabgruppe})"/> für die <paramref name="sgrpn"/> erzeugt.
    /// </returns>
    internal static int AnzahlRandstaebe(this List<BamStabgruppe> sgrpn)
      => sgrpn.AsSpan().AnzahlRandstaebe();
    /// <inheritdoc cref="AnzahlRandstaebe(List{BamStabgruppe})"/>
    internal static int AnzahlRandstaebe(this Span<BamStabgruppe> sgrpn)
    {
        // Each group counts 2 if it has more than one bar, otherwise 1; counts 1, 4, 0, 2 give 1 +
        // 2 + 1 + 2 = 6.
        int a = 0, i = 0;
        // Vector path for more than 23 groups when 256-bit vectors are hardware-accelerated.
        if (Vector256.IsHardwareAccelerated && sgrpn.Length > 23)
        {
            Vector256<int> vec = default;
            var constOne = Vector256.Create(1);
            var constTwo = Vector256.Create(2);
            while (i + 7 < sgrpn.Length)
            {
                // Arguments are evaluated left to right, so the lanes hold groups i to i+7 in
                // order; each lane compares its count with 1.
                var vecCache = Vector256.GreaterThan(
                    Vector256.Create
                    (
                        (int)sgrpn[i++].Stabanzahl,
                        (int)sgrpn[i++].Stabanzahl,
                        (int)sgrpn[i++].Stabanzahl,
                        (int)sgrpn[i++].Stabanzahl,
                        (int)sgrpn[i++].Stabanzahl,
                        (int)sgrpn[i++].Stabanzahl,
                        (int)sgrpn[i++].Stabanzahl,
                        (int)sgrpn[i++].Stabanzahl),
                    constOne
                );

                // Adds 2 in lanes with more than one bar and 1 otherwise; the lanes are summed
                // once after the loop.
                vec += Vector256.ConditionalSelect(vecCache, constTwo, constOne);
            }
            a += SIMD.Sum(vec);
        }
        // Scalar remainder, or all groups on the non-vector path.
        for (; i < sgrpn.Length; i++)
        {
            a += sgrpn[i].Stabanzahl > 1 ? 2 : 1;
        }
        return a;
    }

    #region Stabsummierbarkeit

    /// <summary>
    /// Counts the bars to create when rectangular multi-bar groups are reduced to their two edge
    /// bars, and also counts the edge bars. Groups of 6 bars (rectangular), 4 bars (not
    /// rectangular) and 1 bar give 2 + 4 + 1 = 7 bars and 2 + 2 + 1 = 5 edge bars.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static int RechteckigkeitsbedingteGesamtstabanzahl(this List<BamStabgruppe> stabgrpn, ref Span<bool> rechteckigkeitsbestaende, out int anzahlRandstaebe, double rechteckigkeitstoleranz = 0d)
    {
        int stkCount = 0;
        anzahlRandstaebe = 0;
        // The flag span's length decides how many groups are read.
        for (int i = 0; i < rechteckigkeitsbestaende.Length; i++)
        {
            // Stablängen
            var sg = stabgrpn[i];
            if(sg.Stabanzahl>1)
            {
                anzahlRandstaebe += 2;
                if (sg.IsRechteckigOrStabOrPunkt(rechteckigkeitstoleranz))
                {
                    rechteckigkeitsbestaende[i] = true;
                    stkCount += 2;
                }
                else stkCount += sg.Stabanzahl;
            }
            else
            {
                stkCount += sg.Stabanzahl;
                anzahlRandstaebe++;
            }
        }

        return stkCount;
    }

    #endregion Stabsummierbarkeit

    /// <returns>Die erste Stabgruppe mit mindestens einem Stab oder null.</returns>
    internal static BamStabgruppe IrgendeineMitStab(this List<BamStabgruppe> sgn)
    {
        foreach (var sg in sgn)
        {
            // Returns the first group in list order with a positive bar count.
            if (sg.Stabanzahl > 0)
                return sg;
        }
        return null;
    }

    #region StäbeImLTKS

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void StaebeZuLTKS(Span<OrthoStab> staebe)
    {
        var seite = staebe;
        for (int j = 0; j < seite.Length; j++)
        {
            // Sets IsVert to true on every bar.
            seite[j].IsVert = true;
        }
    }
    internal static OrthoStab[] RandStaebeLSKS(this List<BamStabgruppe> sgn)
        => sgn.AsSpan().RandStaebeLSKS();
    internal static OrthoStab[] RandStaebeLSKS(this Span<BamStabgruppe> sgn)
    {
        OrthoStab[] randstaebe=sgn.Randstaebe();
        StaebeZuLTKS(randstaebe);
        return randstaebe;
    }
    internal static List<OrthoStab> RandStaebeLSKSListe(this List<BamStabgruppe> sgn)
    {
        List<OrthoStab> randstaebe = sgn.RandStaebeListe();
        StaebeZuLTKS(randstaebe.AsSpan());
        return randstaebe;
    }
    /// <returns>Bis zu 2 Stäbe/Stabgruppe</returns>
    public static OrthoStab[] Randstaebe(this List<BamStabgruppe> sgn)
        => sgn.AsSpan().Randstaebe();
    /// <inheritdoc cref="Randstaebe(List{BamStabgruppe})"/>
    public static OrthoStab[] Randstaebe(this Span<BamStabgruppe> sgn)
    {              
        // Sized by AnzahlRandstaebe: one slot for a group with at most one bar, two otherwise.
        OrthoStab[] randstaebe = new OrthoStab[sgn.AnzahlRandstaebe()];
        Randstaebe(sgn, randstaebe);
        return randstaebe;
    }

    private static void Randstaebe(this Span<BamStabgruppe> sgrpn, Span<OrthoStab> container)
    {
        var r = (Index)0;
        for (int i = 0; i < sgrpn.Length; i++)
        {
            var sg = sgrpn[i];
            var lDreieckSeite_0 = sg.Schenkeldreieck(true);
            var lDreieckSeite_1 = sg.Schenkeldreieck(false);
            double stababstand = sg.Stababstand;

            // A step of count − 1 makes the loop visit only the first and last bar: 5 bars give j
            // = 0 and 4, 2 bars give 0 and 1, and a single bar gives only 0.
            int stepping = Max(1, sg.Stabanzahl - 1);

            for (int j = 0; j < sg.Stabanzahl; j += stepping)
            {
                double quermin = j * stababstand;
                // The transverse position is rounded to the length settings' decimals; the maximum
                // uses the leg triangle from Schenkeldreieck(true), and the minimum uses the one
                // from Schenkeldreieck(false).
                container[r++] =
                    new(
                          sg.Dmsr,
                          Round(sg.Quermin + quermin, (int)BamGlo.Einstell.LaengenmaszGenakt.AnzNkommast),
                          sg.Laengsmax(lDreieckSeite_0, quermin),
                          sg.Laengsmin(lDreieckSeite_1, quermin),
                          sg.IsVert,
                          i,
                          stabIndexInGrp:(Index) j,
                          markiert: sg.ManZuf
                      );
            }
        }
    }

    public static List<OrthoStab> RandStaebeListe(this List<BamStabgruppe> sgrpn)
    {
        List<OrthoStab> staebe = new(sgrpn.AnzahlRandstaebe());
        // EnsureCount fills the list up to its capacity, so the span handed to the filler has one
        // slot per edge bar.
        staebe.EnsureCount(staebe.Capacity);

        sgrpn.AsSpan().Randstaebe(staebe.AsSpan());

        return staebe;
    }
        #endregion StäbeImLTKS

    #region Knoten

        internal static void Knoten(this List<BamStabgruppe> sgn, ref Span<Punkt> container)
    {
        int index = 0;

        int j = sgn.Count * 4;
        // Four corners per group; a container that is too short is replaced by a new array, which
        // is why it is passed by ref.
        if (container.Length < j) container = new Punkt[j];

        for (int i = 0; i < sgn.Count; i++)
        {
            // Each group writes its corners into its own slice of four, in list order.
            var containerslice = container.Slice(index, 4);
            sgn[i].Knoten(ref containerslice);
            index += 4;
        }
    }

    internal static Punkt[] RandKnotenInGKS(this List<BamStabgruppe> sgn, in Punkt zusatzOffset = default)
    {
        // Two nodes per edge bar: always for the first bar, plus the last bar when a group has
        // more than one.
        Punkt[] erg = new Punkt[sgn.AnzahlRandstaebe() * 2];
        int cursor = 0;
        foreach (var sg in sgn)
        {
            // The orientation matrix, including zusatzOffset, is built once per group and used for
            // both of its edge bars.
            var orient = sg.Orientierungsmatrix(in zusatzOffset);
            var (k0, k1) = sg.StabKnoten_GKS((Index)0, in orient);

            erg[cursor++] = k0;
            erg[cursor++] = k1;
            if (sg.Stabanzahl > 1)
            {
                (k0, k1) = sg.StabKnoten_GKS((Index)(sg.Stabanzahl - 1), in orient);
                erg[cursor++] = k0;
                erg[cursor++] = k1;
            }

        }
        return erg;
    }

    internal static Linie[] RandlinienInGKS(this List<BamStabgruppe> sgn, in Punkt zusatzOffset = default, byte dezimal = 15)
    {
        // One axis line per edge bar, rounded to dezimal places.
        Linie[] erg = new Linie[sgn.AnzahlRandstaebe()];
        int step = 0;
        foreach (var sg in sgn)
        {
            var orient = sg.Orientierungsmatrix(in zusatzOffset);
            erg[step++] = sg.Stabachse((Index)0, in orient, dezimal);
            if (sg.Stabanzahl > 1)
                erg[step++] = sg.Stabachse((Index)(sg.Stabanzahl - 1), in orient, dezimal);
        }

        return erg;
    }

    #endregion Knoten

    /// <summary>
    /// Trennt die Stabgruppen in solche, die vollständig bis <paramref name="quermass"/> liegen, und die übrigen.
    /// </summary>
    internal static ListBis2<List<BamStabgruppe>> SeparierenNach(this List<BamStabgruppe> sgn, double quermass)
    {
        List<BamStabgruppe> oberhalb = new();
        List<BamStabgruppe> unterhalb = new();
        foreach (var sg in sgn)
        {
            // A group counts as lying up to quermass only when both transverse bounds are at most
            // quermass; a group from 100 to 300 with quermass 250 goes to oberhalb.
            if (sg.Quermin <= quermass && sg.Quermax <= quermass)
                unterhalb.Add(sg);
            else
                oberhalb.Add(sg);
        }
        // When one side is empty, only the other list is returned; an empty input returns two
        // empty lists, oberhalb first.
        if (oberhalb.Count > 0 && unterhalb.Count == 0)
            return new ListBis2<List<BamStabgruppe>>(oberhalb);
        if (oberhalb.Count == 0 && unterhalb.Count > 0)
            return new ListBis2<List<BamStabgruppe>>(unterhalb);
        return new ListBis2<List<BamStabgruppe>>(in oberhalb, in unterhalb);
    }

    #region Transformation

    internal static void TransformImLKSysVom<T>(this ReadOnlySpan<T> sgrpn, T zielLKSys, Index start=default) where T:Trapez
    {
        // The target's inverse orientation matrix is computed once; groups before start are
        // skipped, so start 1 leaves a target at index 0 untouched.
        var orientationsInverseMatrix = zielLKSys.Orientierungsmatrix().Kehrmatrix();
        for (int i = start; i < sgrpn.Length; i++)
        {
            var sg = sgrpn[i];
            sg.TransformImLKSysVom(zielLKSys, in orientationsInverseMatrix);
        }
    }
    internal static void TransformationFromGKSToBasisStabOrient(this List<BamStabgruppe> sgn)
    {
        for (int i = 0; i < sgn.Count; i++)
        {
            sgn[i].TransformAusOrthoGKSImLSKSys();
        }
    }

    #endregion Transformation

    #region Längsmaßkoordinaten

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void LueckeInLTKoordEntf(List<BamStabgruppe> sgn, double mindestQuer, double mindestLaengs)
    {
        foreach (var j in sgn)
        {
            j.VerschiebenUm(-mindestQuer, -mindestLaengs);
        }
    }

    /// <summary>
    /// <inheritdoc cref="LueckeInLTKoordEntf(List{BamStabgruppe}, out ValueTuple{double, double})"/>
    /// </summary>
    public static void LueckeInLTKoordEntf(this List<BamStabgruppe> sgn) => sgn.LueckeInLTKoordEntf(out _);

    /// <summary>
    /// Verschiebt die Stabgruppen um ihre minimalen Quer- und Längsmaße, sodass keine Lücke zum Koordinatenursprung bleibt.
    /// </summary>
    internal static void LueckeInLTKoordEntf(this List<BamStabgruppe> sgn, out (double quer, double laengs) delta)
    {
        // For an empty list, delta stays (0, 0) and nothing moves.
        if (sgn.Count == 0)
        {
            delta = default;
            return;
        }

        // Each group is shifted by the negative minima, so the smallest transverse and
        // longitudinal values become 0: minima of 300 and −50 give shifts of −300 and +50.
        delta = Trapeze_.MinMaszegrenzen(sgn.AsSpan(), double.NaN);
        LueckeInLTKoordEntf(sgn, delta.quer, delta.laengs);
    }

    #endregion Längsmaßkoordinaten

    #region Querkoordinaten

    /// <summary>
    /// Schreibt die Fläche jeder <see cref="BamStabgruppe"/> in den <paramref name="container"/>.
    /// </summary>
    public static void Flaechen(this List<BamStabgruppe> stabgrpn, ref Span<double> container)
    {
        // container must hold one value per group.
        for (int i = 0; i < stabgrpn.Count; i++)
        {
            container[i] = stabgrpn[i].Flaeche();
        }
    }

    public static Rechteck Rahmen(this List<BamStabgruppe> stabgrpn)
    {
        // Four corners per group on the stack; the rectangle is built from all of them.
        Span<Punkt> knoten = stackalloc Punkt[stabgrpn.Count * 4];
        stabgrpn.Knoten(ref knoten);
        return new Rechteck(knoten, 0d);
    }

    public static Rechteck RahmenLSKS(this List<BamStabgruppe> stabgrpn)
    {
        // Rectangle from the transverse and longitudinal bounds of all groups, without corner
        // points.
        Grenzwerte<double> quer = Trapeze_.Quermaszegrenzen(stabgrpn, double.NaN);
        Grenzwerte<double> laengs = Trapeze_.Laengsgrenzen(stabgrpn, double.NaN);
        return new Rechteck(in quer, in laengs, 0d);
    }

    internal static Polygon[] PolygoneLSKS(this Span<BamStabgruppe> sgrpn, Span<Index> auswahlpositionen)
        => sgrpn.AsReadOnly().PolygoneLSKS(auswahlpositionen);
    internal static Polygon[] PolygoneLSKS(this ReadOnlySpan<BamStabgruppe> sgrpn, Span<Index> auswahlpositionen)
    {
        int p = 0;
        Polygon[] polygone = new Polygon[auswahlpositionen.Length];
        foreach (var position in auswahlpositionen)
        {
            int i = (int)position;
            // Each polygon is tagged with its group's index from auswahlpositionen.
            polygone[p++] = new Polygon(sgrpn[i].KnotenLSKS(), i, Bool.False, false);
        }
        return polygone;
    }

    internal static Range Querbereich(this List<BamStabgruppe> stabgrpn)
    {
        // Transverse bounds of all groups as a range.
        Grenzwerte<double> grenzen = Trapeze_.Quermaszegrenzen(stabgrpn, 0d);
        return new Range(in grenzen);
    }
    #endregion Querkoordinaten

    #region Massen

    public static double GesamtmasseKg(this List<BamStabgruppe> stabgrpn)
        => GesamtmasseKg(stabgrpn.AsSpan());
    public static double GesamtmasseKg(this BamStabgruppe[] stabgrpn)
        => GesamtmasseKg(stabgrpn.AsSpan());
    public static double GesamtmasseKg(this Span<BamStabgruppe> stabgrpn)
    {
        double summe = 0;
        foreach (var sg in stabgrpn)
        {
            // Sum of diameter squared times total bar length; multiplied by π/4 this is
            // cross-section area times length, which is then converted to mass.
            summe += sg.QuadratdmsrMalGesamtStabLaenge();
        }
        return Rundstahlmasz.MasseKg(summe * (Math.PI / 4));
    }

    public static Auswertung Mengen(this ReadOnlySpan<BamStabgruppe> stabgruppen, Func<double, double, double> massenrechner)
    {
        Auswertung auswertung = new Auswertung();
        foreach (var sg in stabgruppen)
        {
            // Each group adds its diameter and total bar length; massenrechner computes the mass.
            auswertung.Add(sg.Dmsr, sg.GesamtStablaenge(), massenrechner);
        }
        return auswertung;
    }
    public static Auswertung Mengen(this IEnumerable<BamStabgruppe> stabgruppen, Func<double, double, double> massenrechner)
    {
        Auswertung auswertung = new Auswertung();
        foreach (var sg in stabgruppen)
        {
            auswertung.Add(sg.Dmsr, sg.GesamtStablaenge(), massenrechner);
        }
        return auswertung;
    }

    #endregion Massen

    #region Bewehrungshoehengruppeninformation

    internal static void NachKriteriumAufteilen<T>(ReadOnlySpan<T> mitglieder, ReadOnlySpan<double> kriteriumswerte, in CircaGleichheit<double, double> kriteriengleichheitsfunc, (double kriterium, List<T> liste) treffer, List<T> nichttreffer) where T : IStabdurchmesser, IBamStabbasierteAnordnung
    {
        // Runs over kriteriumswerte, so mitglieder must be at least as long; a member goes to
        // treffer when its value matches treffer.kriterium under the comparer, and to nichttreffer
        // otherwise.
        for (int i = 0; i < kriteriumswerte.Length; i++)
        {
            if (kriteriengleichheitsfunc.Equals(kriteriumswerte[i], treffer.kriterium))
                treffer.liste.Add(mitglieder[i]);
            else
                nichttreffer.Add(mitglieder[i]);
        }
    }

    /// <summary>
    /// Ermittelt den größten Höhenabstand zwischen den <paramref name="stabgruppen"/> als Trenngrenze.
    /// </summary>
    /// <returns><paramref name="defaultreturn"/> als Grenzen, wenn weniger als 2 Stabgruppen vorhanden sind oder der größte Abstand nicht über 50 liegt.</returns>
    internal static Grenzwerte<double> Hoehentrenngrenze<T, Ty>(Span<Bewehrungshoehe<Ty>> stabgruppen, double defaultreturn = double.NaN) where T : IStabdurchmesser, IBamStabbasierteAnordnung where Ty : IStabdurchmesser
    {
        // Fewer than two groups give defaultreturn as both bounds.
        if (stabgruppen.Length < 2)
            return new Grenzwerte<double>(defaultreturn, defaultreturn);

        Span<(double lage, double hoehe)> region = stackalloc (double lage, double hoehe)[stabgruppen.Length];
        stabgruppen.Select(
            static (e) => (0d, e.Hoehe),
            ref region);
        // Heights are sorted ascending and then reduced to distinct values.
        region.SortBy(i => i.hoehe);

        region.Sort_MoveDistinctsForward(out var distincts, true);
        if (distincts.Length < 2)
            return new Grenzwerte<double>(defaultreturn, defaultreturn);

        // Starts with the gap between the first two distinct heights; a later gap replaces it only
        // when it is strictly larger.
        var upper = distincts[1].hoehe;
        var uhvorher = upper;
        var max_abstand = upper - distincts[0].hoehe;
        for (int i = 2; i < distincts.Length; i++)
        {
            var uhd = distincts[i].hoehe;
            var abst = uhd - uhvorher;
            if (abst > max_abstand)
            {
                max_abstand = abst;
                upper = uhd;
            }
            uhvorher = uhd;
        }

        // If the largest gap exceeds 50, the bounds are the two heights around it: heights 20, 30,
        // 120, 130 give gaps of 10, 90 and 10, and bounds 30 to 120.
        if (max_abstand > 50)
        {
            return new Grenzwerte<double>(upper - max_abstand, upper);
        }
        else
            return new Grenzwerte<double>(defaultreturn, defaultreturn);
    }

    /// <summary>
    /// Teilt die <paramref name="stabgruppen"/> an der leicht eingeengten Höhentrenngrenze in zwei Seiten.
    /// </summary>
    /// <returns>Null, wenn keine Trenngrenze besteht oder nicht genau zwei Seiten entstehen.</returns>
    internal static unsafe List<Gruppierung<int, Bewehrungshoehe<T>>> NachHoeheSeparieren<T>(Span<Bewehrungshoehe<T>> stabgruppen) where T : IStabdurchmesser, IBamStabbasierteAnordnung
    {
        var trenngrenze = Hoehentrenngrenze<T, T>(stabgruppen);
        // No separating gap gives null.
        if (trenngrenze.HasNaN())       return null;

        // Called with −2.999999 to narrow the bounds, so groups at the gap's lower height compare
        // below Min and those at its upper height compare above Max.
        trenngrenze = trenngrenze.AusgedehntUm(-2.999999);

        // Key 1 for heights below the narrowed bounds, 0 for heights above them, and −1234567890
        // for heights between them.
        var separiert = stabgruppen.GroupBy_(e => e.Hoehe < trenngrenze.Min ? 1 : e.Hoehe > trenngrenze.Max ? 0 : -1234567890);

        // Exactly two keys must occur; otherwise the result is null.
        return separiert.Count != 2
            ? null 
            : separiert;
    }

    /// <summary>
    /// Separation height is the given height plus a third of the most frequent diameter, e.g. 100 +
    /// 12 / 3 = 104.
    /// </summary>
    internal static double LagenTrennhoehe<T>(double kennerGrpKleinerOrGleichGrenze, double meistvorkommenderStabdmsr) where T : IStabdurchmesser, IBamStabbasierteAnordnung
        => kennerGrpKleinerOrGleichGrenze + meistvorkommenderStabdmsr / 3;
    #endregion Bewehrungshoehengruppeninformation

    internal static void QuermaszkonfliktBehandeln(List<BamStabgruppe> teppichSgrpn, Quermaszkonfliktstellen? buffer = null, Predicate<BamStabgruppe> voraussetzung = null, double quermaszToleranz = double.NaN, bool querEinschraenkungAnBeideGrenzenVersuchen = false)
    {
        // Without a buffer, one is created with quermaszToleranz; without a predicate, every group
        // is checked.
        buffer ??= new Quermaszkonfliktstellen(quermaszToleranz);

        voraussetzung ??= Delegaten.TruePredikat<BamStabgruppe>();

        for (int i = 0; i < teppichSgrpn.Count; i++)
        {
            var sgrp = teppichSgrpn[i];
            if (voraussetzung(sgrp))
            {
                // Collects the conflicts of group i with the other groups of the carpet.
                buffer.ResetFuerKonflikteMit(i, teppichSgrpn.AsSpan());
                if (!buffer.IsEmpty())
                {
                    // Stays true for single-bar groups and for conflicts that no branch handles,
                    // so such a group is removed below.
                    bool sgrpImTeppich = true;
                    // Quermaszkonflikt bei Plattenstäben
                    if (sgrp.Stabanzahl > 1)
                    {
                        
                        // When exactly one of the two conflict lists is empty, the transverse
                        // measure is reset: to Quermin + spacing (flag true) when there are
                        // conflicts at Quermax measures, otherwise to Quermax − spacing (flag
                        // false). The result is then rechecked.
                        if (Zahlen_.EqualsOnlyOneOf(0, buffer.AnIhrenQuerminmasze.Count, buffer.AnIhrenQuermaxmasze.Count))
                        {
                            var (quermasz, renduod) = 
                                buffer.AnIhrenQuermaxmasze.Count>0 ?
                                        (sgrp.Quermin + sgrp.Stababstand, true) 
                                      : (sgrp.Quermax - sgrp.Stababstand, false);
                            ((Trapez)sgrp).QuerNeusetzen(quermasz, renduod, true);

                            buffer.ResetFuerKonflikteMit(i, teppichSgrpn.AsSpan());
                            // The group is kept only when the recheck finds no conflict.
                            sgrpImTeppich = !buffer.IsEmpty();
                        }
                        else if(querEinschraenkungAnBeideGrenzenVersuchen && sgrp.Stabanzahl>2 && 
                            buffer.AnIhrenQuerminmasze.Count==1 && buffer.AnIhrenQuermaxmasze.Count == 1)
                        {
                            // Applies when each side has exactly one conflict, the group has at
                            // least 3 bars, and trimming at both bounds was requested.
                            double referenzQuer = buffer.AnIhrenQuerminmasze[0].Quermasz;
                            // When both conflicts lie at the same measure within tolerance, the
                            // entry for the group bound nearer to it is dropped, and the one-side
                            // reset applies.
                            if (Zahlen_.EqualsApprox(referenzQuer, buffer.AnIhrenQuermaxmasze[0].Quermasz, buffer.QuerToleranz))
                            {
                                if(Abs(sgrp.Quermin - referenzQuer)<= Abs(sgrp.Quermax - referenzQuer))
                                {
                                    // Quermin zu dicht
                                    buffer.AnIhrenQuerminmasze.RemoveAt(0);
                                }                                
                                else
                                {
                                    // Quermax zu dicht
                                    buffer.AnIhrenQuermaxmasze.RemoveAt(0);
                                }
                                var (quermasz, renduod) =
                                buffer.AnIhrenQuermaxmasze.Count > 0 ?
                                        (sgrp.Quermin + sgrp.Stababstand, true)
                                      : (sgrp.Quermax - sgrp.Stababstand, false);
                                ((Trapez)sgrp).QuerNeusetzen(quermasz, renduod, true);
                            }
                            else
                            {
                                //Da erst beide Grenzen an denen sich die
                                //jeweils ersten/letzten Stäbe befinden müssen zu dicht sind,
                                //um einen Abbruch der Prozedur hervorzurufen,
                                //wird gleichzeitig an beiden Stellen versucht, alle erforderlichen
                                //Korrekturen durchzuführen:
                                sgrp.QuerNeusetzen(new Grenzwerte<double>(sgrp.Quermin+sgrp.Stababstand, sgrp.Quermax - sgrp.Stababstand), double.NaN, true);
                            }

                            // The trims are rechecked together; any remaining conflict removes the
                            // group.
                            buffer.ResetFuerKonflikteMit(i, teppichSgrpn.AsSpan());
                            sgrpImTeppich = !buffer.IsEmpty();
                        }                        
                    }
                    // Removing with i-- keeps the index on the group that moved into the freed
                    // slot.
                    if (sgrpImTeppich)
                        teppichSgrpn.RemoveAt(i--);
                }
            }
        }
    }

    /// <summary>
    /// Schneidet die Stabgruppen durch <paramref name="schneider"/>.
    /// </summary>
    /// <returns>True, wenn sich die Stabgruppen dabei geändert haben.</returns>
    internal static bool SchneidenDurch(this List<BamStabgruppe> sgn, in Rechteck schneider, bool nurBeimUberLappung, out List<BamStabgruppe> ausgeschnitten, bool sgDurchResteErsetzen)
    {
        // Empty input changes nothing and returns false with an empty cut list.
        ausgeschnitten = new();
        if (sgn.Count < 1)
            return false;

        // The cutter group takes its diameter and orientation from the first group; its first
        // constructor argument is the rectangle's X extent for a vertical first group and its Y
        // extent otherwise.
        var platte = sgn[0];
        var schneidendeStabgruppe = new BamStabgruppe(
            platte.IsVert ?
                                                schneider.Xmax - schneider.Xmin :
                                                schneider.Ymax - schneider.Ymin,
                                                schneider,
                                                platte.Dmsr, platte.IsVert);

        int i = 0;
        bool isänderung = false;

        while (i < sgn.Count)
        {
            var stg = sgn[i];

            // With nurBeimUberLappung, groups that share no transverse region or no longitudinal
            // region with the cutter are skipped without cutting.
            if (nurBeimUberLappung)
            {
                var ueberlappendeQbereich = stg.GemeinsamerQuerbereichMit(schneidendeStabgruppe, 0);
                if (ueberlappendeQbereich.IsUngueltig() ||
                    stg.GemeinsameLaengsregionMit(schneidendeStabgruppe, Bool.False).IsUngueltig())
                {
                    // Wenn kein Schnitt mit Ausgeschnittenem möglich, Arbeit rasch beenden.
                    i++;
                    continue;
                }
            }

            stg.SchneidenDurch(schneidendeStabgruppe, out var r, out var ausgeschn_Teil, out var uebrige);
            // Each cut group adds its cut part to ausgeschnitten.
            ausgeschnitten.Add(ausgeschn_Teil);

            // With sgDurchResteErsetzen the group is replaced by its remainders, and the index
            // jumps past them so they are not cut again.
            if (sgDurchResteErsetzen && uebrige.Count > 0)
            {
                sgn.RemoveAt(i); // Der Geschnittene wird durch die Reste ersetzt.
                sgn.InsertRange(i, uebrige);

                isänderung = true;
                i += uebrige.Count;
                continue;
            }
            else
            {
                // Otherwise the group is removed when the cut reports r as true; isänderung is set
                // here only when remainders exist.
                if (r.IsTrue())
                    sgn.RemoveAt(i--);

                isänderung = isänderung || (uebrige.Count > 0);
            }
            i++;
        }

        return isänderung;
    }

    #region Trapezartikulierung

    internal static Trapezschenkelneigung[] SchenkelTypen(this List<BamStabgruppe> sgn)
    {
        Trapezschenkelneigung[] typen = new Trapezschenkelneigung[sgn.Count];
        for (int i = 0; i < sgn.Count; i++)
        {
            typen[i] = sgn[i].SchenkelTyp();
        }
        return typen;
    }

    /// <summary>
    /// Verschiebt nicht fixierte, an parallelen Kanten anliegende Stabgruppen, um Abstand zu den gestoßenen zu schaffen.
    /// </summary>
    internal static void AbstandZwDenGestossenenSchaffen(this List<BamStabgruppe> sgrpn)
    {
        // Per group: whether it is fixed, and its shift direction, which is Null when there is
        // none.
        Span<(bool fixiert, Bool3states maxSchiebung)> status = stackalloc (bool fixiert, Bool3states maxSchiebung)[sgrpn.Count];
        for (int i = 0; i < sgrpn.Count; i++)
        {
            status[i] = (false, Bool3states.Null);
        }
        // Status is worked out for each group that is still unfixed and has no direction, in list
        // order, so earlier results feed later checks.
        for (int i = 0; i < status.Length; i++)
        {
            if (!status[i].fixiert && status[i].maxSchiebung is Bool3states.Null)
                SetzeStatusFuer(i, sgrpn, status);
        }
        for (int i = 0; i < sgrpn.Count; i++)
        {
            if (!status[i].fixiert && status[i].maxSchiebung is not Bool3states.Null)
            {
                var sg = sgrpn[i];
                // SetzeStatusFuer only ever assigns True or leaves Null, so every group that moves
                // shifts by +26: vertical groups along the first argument of VerschiebenUm, which
                // LueckeInLTKoordEntf uses for transverse shifts, and the others along the second.
                int schiebung = status[i].maxSchiebung == Bool3states.True ? 26 : -26;
                if (sg.IsVert)
                    sg.VerschiebenUm(schiebung, 0);
                else
                    sg.VerschiebenUm(0, schiebung);
            }
        }

        // Checks the probe group against every other group that has a parallel-edge contact with
        // it. Depending on their states, a fixed partner gives the probe a shift direction, a
        // partner that already has a direction fixes the probe, and otherwise the probe gets a
        // direction while the partner becomes fixed.
        void SetzeStatusFuer(int iProbeSg, List<BamStabgruppe> g, Span<(bool fixiert, Bool3states maxSchiebung)> sgFixiertMaxSchiebericht)
        {
            for (int i = 0; i < sgFixiertMaxSchiebericht.Length; i++)
            {
                if (iProbeSg != i)
                {
                    if (sgFixiertMaxSchiebericht[i].fixiert &&
                        (!sgFixiertMaxSchiebericht[iProbeSg].fixiert || sgFixiertMaxSchiebericht[iProbeSg].maxSchiebung is Bool3states.Null))
                    {
                        if (g[iProbeSg].ParalelKantenKontaktLaps(g[i]))
                        {
                            sgFixiertMaxSchiebericht[iProbeSg] = (
                                sgFixiertMaxSchiebericht[iProbeSg].fixiert, Bool3states.True);
                        }
                    }
                    else if (sgFixiertMaxSchiebericht[i].maxSchiebung != Bool3states.Null && !sgFixiertMaxSchiebericht[iProbeSg].fixiert &&
                            sgFixiertMaxSchiebericht[iProbeSg].maxSchiebung is Bool3states.Null)
                    {
                        if (g[iProbeSg].ParalelKantenKontaktLaps(g[i]))
                        {
                            sgFixiertMaxSchiebericht[iProbeSg] = (
                                true, sgFixiertMaxSchiebericht[iProbeSg].maxSchiebung);
                        }
                    }
                    else if (g[iProbeSg].ParalelKantenKontaktLaps(g[i]))
                    {
                        sgFixiertMaxSchiebericht[iProbeSg] = (
                            sgFixiertMaxSchiebericht[iProbeSg].fixiert,
                            Bool3states.True);
                        sgFixiertMaxSchiebericht[i] = (
                            true, sgFixiertMaxSchiebericht[i].maxSchiebung);
                    }
                }
            }
        }
    }

    #endregion Trapezartikulierung

    #region Zeichnungsprozeduren
    public static void ResetQuermasse(this List<BamStabgruppe> stabgrpn)
    {
        for (int i = 0; i < stabgrpn.Count; i++)
        {
            stabgrpn[i].ResetQuermasze();
        }
    }
    public static void Skalieren(this List<BamStabgruppe> stabgrpn, MehrpraezisionsZahl<double, float> faktor)
    {
        for (int i = 0; i < stabgrpn.Count; i++)
        {
            stabgrpn[i].Skalieren(faktor);
        }
    }



        #endregion Zeichnungsprozeduren

        #region Realitätsbildung
    public static Vektor[] InklinationsvektorenEV(this List<BamStabgruppe> stabgrpn)
    {
        Vektor[] vrn = new Vektor[stabgrpn.Count];
        for (int i = 0; i < stabgrpn.Count; i++)
        {
            // One vector per group, built from its inclination in radians.
            vrn[i] = new Vektor(stabgrpn[i].QuerrichtungsInklination, winkelInRad:true);
        }
        return vrn;
    }

    #endregion Realitätsbildung
    #region Längsursprungsseite

    [Deprecated_("")]
    internal static void LaengsUrsprungsseiteWechseln_Alt(this List<BamStabgruppe> sgrpn)
    => sgrpn.LaengsUrsprungsseiteWechseln_Alt(Trapeze_.DeltaLaengs(sgrpn, 0d, true));
    /// <seealso cref="OrthoLinie.LaengsUrsprungsseiteWechseln(double)"/>
    [Deprecated_("")]
    internal static void LaengsUrsprungsseiteWechseln_Alt(this List<BamStabgruppe> sgrpn, double deltaLaengs)
    {
        foreach (var bf in sgrpn)
            bf.LaengsUrsprungsseiteWechseln_Alt(deltaLaengs);
    }

    public static void LaengsUrsprungsseiteWechseln(this List<BamStabgruppe> sgrpn, double deltaLaengs)
    {
        foreach (var bf in sgrpn)
            bf.LaengsUrsprungsseiteWechseln(deltaLaengs);
    }
    /// <summary>
    /// The shift comes from Trapeze_.DeltaLaengs over all groups.
    /// </summary>
    public static void LaengsUrsprungsseiteWechseln(this List<BamStabgruppe> sgrpn)
        => sgrpn.LaengsUrsprungsseiteWechseln(Trapeze_.DeltaLaengs(sgrpn, 0d, true));

    #endregion Längsursprungsseite

    /// <seealso cref="OrthoStab.QuerUrsprungsseiteWechseln(double)"/>
    public static void QuerUrsprungsseiteWechseln(this List<BamStabgruppe> sgrpn, double deltaLaengs)
    {
        // Each group switches its transverse origin side using the given value.
        foreach (var bf in sgrpn)
            bf.QuerUrsprungsseiteWechseln(deltaLaengs);
    }
    /// <inheritdoc cref="QuerUrsprungsseiteWechseln(List{BamStabgruppe}, double)"/>
    /// <param name="sgrpn"><inheritdoc cref="Querumfang{T}(List{T})"/></param>
    public static void QuerUrsprungsseiteWechseln(this List<BamStabgruppe> sgrpn) => sgrpn.QuerUrsprungsseiteWechseln(Trapeze_.Querumfang(sgrpn));



    public static List<List<BamStabgruppe>> TeppichGruppen(this Span<BamStabgruppe> stabgruppen,
      Bool eingabeSpanreihenfolgeBehalten=Bool.Yes,
      bool zuerstNachAussenkonturenZuordnen = true,
      Bool stabgruppenoffsetsBereitsEntfernt = Bool.No)
    {
        // When the order is kept, the work runs on a copy so the caller's span keeps its order;
        // otherwise the caller's span itself is sorted.
        Span<BamStabgruppe> s;
        if(eingabeSpanreihenfolgeBehalten==Bool.Yes)
        {
            s = new BamStabgruppe[stabgruppen.Length];
            stabgruppen.CopyTo(s);
            stabgruppen.CopyTo(s);
        }
        else 
            s=stabgruppen;

        // Sortierung sorgt dafür das anfangs von der Fläche her abnehmende Elemente in deren Nachbarschaft aufgenommen werden
        NachFlaecheSortieren(s);

        // One selector, rounding inclinations to 3 decimals, is used both for aligning and for
        // grouping, so both steps see the same values.
        var inklinationErmittler = new Rundzahlselektor<BamStabgruppe, double>(Trapez.InklinationSelektor<BamStabgruppe>, anzahlNkommastellen: 3);
        InklinationenAngleichen(s, in inklinationErmittler);

        // Groups of equal rounded inclination, each a member list that the following steps modify.
        var stabGruppenNachInklinationund2sfachLangerbereich = CollectionExts.GroupBy<BamStabgruppe, double, Rundzahlselektor<BamStabgruppe, double>>(s, in inklinationErmittler)
            .Select_(Gruppierung<double, BamStabgruppe>.MitgliederSelektor);
        // Offsets are removed only when stabgruppenoffsetsBereitsEntfernt equals Bool.False.
        if (stabgruppenoffsetsBereitsEntfernt == Bool.False)
            OffsetsEntfernen(stabGruppenNachInklinationund2sfachLangerbereich.AsSpan());

        // The optional outer-contour pass takes members out of the lists; skipping it starts with
        // no carpets.
        var stabTeppiche = zuerstNachAussenkonturenZuordnen ? NachAussenkonturenZuordnen(stabGruppenNachInklinationund2sfachLangerbereich.AsSpan()) : new();

        // TeppicheAusInklinationsgruppenBilden fills the carpets from the inclination groups.
        TeppicheAusInklinationsgruppenBilden(stabGruppenNachInklinationund2sfachLangerbereich.AsSpan(), stabTeppiche);

        // Spacing conflicts are split off only after all carpets have been formed.
        AbstandskonflikteAbtrennen(stabTeppiche);

        // Whatever is left in the inclination lists becomes one-member carpets.
        UebrigeEinzelnZuordnen(stabGruppenNachInklinationund2sfachLangerbereich, stabTeppiche);

        return stabTeppiche;
    }
}
