/*
 * Keeps static state for combining carpets: the machine file descriptions, the carpets read from
 * them and whether the band may be shifted. Initialisieren must run first, because both lists are
 * null until then. BuildElementList then reads one carpet per file. CombineError checks a pair
 * against the layer, weight, length, count and width limits. CombineCarpets merges a pair, using
 * AnfangsteppichLaengsverschiebung to place the inner carpet within one band-layer spacing of the
 * outer carpet's start region. TeppicheNachLagenGruppieren rejects duplicate positions and groups
 * the carpets by layer. The logging helpers write the limits and derive the report paths.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Melmeren;

namespace BamRED;

    public static partial class REDteppicheMgr
    {
                    /// <summary>
                    /// Tolerance used in two places: negative offsets above -10 are snapped to
                    /// zero, and a component may exceed the available start-region length by up to
                    /// 10.
                    /// </summary>
                    const double ProduktionslaengsminToleranz=10;
                    /// <summary>
                    /// Step by which offsets are moved, because the carpet layout repeats along the
                    /// band at this spacing.
                    /// </summary>
                    const double Bandlagenfadenabstand=BamTeppich.Bandabstand;
        internal static     BamMaschinendaten Maschinendatenreferenz
                            =>BamGlo.Einstell.BamMaschine;

        public static List<Maschinenateibezeichnung> Teppichdateien{get;set;}=null;
        static List<REDteppichenzug>                Teppiche=null;

        internal static string        Ausgabeordnerpfad{get;set;}="";

        /// <summary>
        /// False by default; when true, AnfangsteppichLaengsverschiebung recentres the shift and
        /// ProduktionslayoutEinschliessbar tries shifted target ranges.
        /// </summary>
        static bool BandIsMoveable=false;
        public static void SetBandIsMoveable(bool ismoveable)
        => BandIsMoveable=ismoveable;

        /// <summary>
        /// Clears each description's component suffix and output path, so that nothing from an
        /// earlier pass is reused.
        /// </summary>
        static void NewIteration()
        {
            foreach(var element in Teppichdateien)
            {
                element.SetzeREDkomponentstatuskenner_Suffix("");
                element.REDpfad="";
            }
        }
        /// <summary>
        /// Übergibt den Wert dem privaten Dateineigenschaft
        /// </summary>
        public static void Initialisieren(Verzeichnisstruktur<Maschinenateibezeichnung> neueMaschinendateipfade)
        {
            // On the first call both lists are created; on later calls they are cleared, so the
            // carpets read earlier are dropped together with the old descriptions.
            if(Teppiche==null){ 
                Teppiche=new List<REDteppichenzug>();
                Teppichdateien=new List<Maschinenateibezeichnung>();
                }
            else
                {Teppiche.Clear();
                Teppichdateien.Clear(); }
            
            Teppichdateien.AddRange(neueMaschinendateipfade.Untergeordneten);
        }


        /// <summary>
        /// Linear search that returns the first carpet matching the identifier, or null.
        /// </summary>
        static REDteppichenzug GetTeppich(Teppicheinbaurangkenner zuSuchenderTeppich)
        {
            foreach(var teppich in Teppiche)
                if(teppich.Entspricht(zuSuchenderTeppich))
                    return teppich;
            return null;
        }

        /// <summary>
        /// Prüft die Eingabeanforderungen
        /// </summary>
        static string CombineError(REDteppichenzug inner_Bot, REDteppichenzug outher_Top,
                                   double maxlen,float maxkgm, int maxpc, int maxelepc)
        {
            // The checks run in order and the first failing one supplies the message; null means
            // the pair may be combined.
            if(((ATeppichdaten)inner_Bot).LageEinbaurangstelle!=((ATeppichdaten)outher_Top).LageEinbaurangstelle)
                return $"Different reinforcement layers";
            
            var comb_gewicht=inner_Bot.Gesamtmasse+outher_Top.Gesamtmasse;
            // Example: lengths 5000 and 4700 give (5000+4700+300)/1000 = 10.0, which is compared
            // with maxlen.
            var comb_leng=(inner_Bot.Laenge+outher_Top.Laenge+300)/1000.0;
            var comb_bcnt=inner_Bot.Staebe.Count+outher_Top.Staebe.Count;

            // Counts only the outer carpet's existing components, so an outer carpet already at
            // maxelepc is rejected.
            if(outher_Top.Komponentteppiche.Count==maxelepc)
                return $"maximal {maxelepc} carpets in multicarpet  ";

            // Example: masses 300 and 200 on a width of 2500 give 500*1000/2500 = 200, which is
            // compared with maxkgm.
            var comb_gewichtpm=comb_gewicht*1000/outher_Top.Breite;
            if(comb_gewichtpm>maxkgm)
                return $"combined weight would be {comb_gewichtpm:0} kg/m (max is {maxkgm} kg/m)";

            if(comb_leng>maxlen)
                return $"combined length would be {comb_leng}";

            if(comb_bcnt>maxpc)
                return $"combined bar count would be {comb_bcnt}";


            var produktionslayoutAnfang=outher_Top.ProduktionslaengskoordLaengstesStabsImAnfangsbereich();
            inner_Bot.ProduktionslaengskoordLaengstesStabsImAnfangsbereich();
            
            // Offset of the inner carpet's machine coordinate from the start of the outer carpet's
            // longest-bar start region, snapped into range by
            // ProduktionslaengskoordAufNegativwertKontrolliert with up to ten steps.
            var deltaProduktionslaengsmin=inner_Bot.MaschinenProduktionslaengskoord()-produktionslayoutAnfang.Min;
            deltaProduktionslaengsmin=ProduktionslaengskoordAufNegativwertKontrolliert(deltaProduktionslaengsmin,out var gesamtBandlagenuebersprung);

            // Same test as KomponentteppichZuBreit. The first branch includes the offset; the
            // second tests the bare width against the region length.
            if(inner_Bot.Breite+deltaProduktionslaengsmin-ProduktionslaengsminToleranz>produktionslayoutAnfang.Laenge())
                return $"Relevant range for carpet {outher_Top.KomponentteppicheLfdnrChSV('+')} from: X={produktionslayoutAnfang.Min}..{produktionslayoutAnfang.Max} len = {produktionslayoutAnfang.Laenge()} inner width: {inner_Bot.Breite} + ({deltaProduktionslaengsmin}) Inner carpet must be smaller than outher!";
            
            else if(inner_Bot.Breite-ProduktionslaengsminToleranz>produktionslayoutAnfang.Laenge())
                return $"Relevant range for carpet {outher_Top.KomponentteppicheLfdnrChSV('+')} from: X={produktionslayoutAnfang.Min}..{produktionslayoutAnfang.Max} len = {produktionslayoutAnfang.Laenge()} inner width: {inner_Bot.Breite}";
                
            return null;
        }
        
        /// <summary>
        /// Returns false at the first file that cannot be read; Teppiche then holds only the
        /// carpets read before it. Each carpet records its list position in indexToList.
        /// </summary>
        static bool BuildElementList(bool deldir)
        {
            Teppiche.Clear();
            var buildexpt=deldir?BamSprache.Uebersetzung(1715,"Ordner lässt sich nicht löschen!"):"";
            for(int i = 0 ; i< Teppichdateien.Count ; i++)
            {
                var dateibez=Teppichdateien[i];
                var teppichzug =new REDteppichenzug();
                // A failed delete of the output folder is only reported and the build continues.
                if(deldir && !SystempfadMgr.DeleteDirectory(dateibez.REDausgabeordnerpfad() ,out var exp,true) )
                    MsgBox.GgfMelden(exp,buildexpt);

                // The description is linked to the carpet before it is read, so it keeps the
                // carpet even when reading fails.
                dateibez.Teppich=teppichzug;
              
                teppichzug.indexToList=i;
                if(!teppichzug.ReadXMLorTEC(dateibez.Quellpfad)) 
                    return false;
                Teppiche.Add(teppichzug);
            }

            return true;
        }



        /// <summary>
        /// <para><paramref name="deltaProduktionslaengsmin"/> wird, falls notwendig um ein ganzzahliges
        /// Vielfaches der Fadenabstände ... erhöht, da sich der Teppich ja entlang de gesamten Bandes
        /// wiederholt.</para>
        /// </summary>
        private static double ProduktionslaengskoordAufNegativwertKontrolliert(double deltaProduktionslaengsmin, 
                                                                                out double gesamtBandlagenuebersprung,
                                     [ErmittlungAttribute("maxBandlageuebersprungsanzahl = gemäß AllerMaxBandanzahl")]
                                             int maxBandlageuebersprungsanzahl = 10)
        {
            // Raises a negative offset by one spacing per step, up to
            // maxBandlageuebersprungsanzahl steps. Once the offset is above -10 it is set to zero,
            // and the out value counts the spacings added. Example with spacing s above 5: -s-5
            // adds s once and then snaps from -5 to 0, returning 0 with an out value of s. If the
            // step limit is reached first, the value can stay negative.
            gesamtBandlagenuebersprung=0;
            for( int bl_n=0;
                     deltaProduktionslaengsmin<0 && bl_n<maxBandlageuebersprungsanzahl;
                     deltaProduktionslaengsmin+=Bandlagenfadenabstand,
                     bl_n++ )
                   {
                    if( deltaProduktionslaengsmin>-ProduktionslaengsminToleranz)
                    {
                        deltaProduktionslaengsmin=0;
                        break;
                    }
                    gesamtBandlagenuebersprung+=Bandlagenfadenabstand;
                }
            
            return deltaProduktionslaengsmin;
        }



        /// <summary>
        /// Kombiniert zwei Teppiche
        /// </summary>
        /// <param name="inner">Der niedriger liegende teppich</param>
        /// <param name="outher">Der höher liegende teppich</param>
        private static REDteppichenzug CombineCarpets(REDteppichenzug inner, REDteppichenzug outher, string filerpath)
        {
            // The difference between the two machine coordinates becomes the X part of the offset
            // for the cloned outer bars.
            var id          =   inner.MaschinenProduktionslaengskoord();
            var od          =   outher.MaschinenProduktionslaengskoord();
            var deltaProduktionslaengsmin   =   od-id;

            var result      =   new REDteppichenzug( inner, outher ,filerpath);


            // The cloned outer bars are placed 300 above the Y of the inner carpet's last bar.
            var yoffset=new Punkt3D(deltaProduktionslaengsmin,
                inner.Staebe.Last().Axis.P0.Y + 300,0);

            var offset= new Punkt3D(AnfangsteppichLaengsverschiebung(inner,outher,result.MaxBarShiftFromCenter()),
                                    0,0);

            // This shift runs before the outer bars are cloned in, so the clones get only yoffset
            // and not this longitudinal shift.
            foreach(var item in result.Staebe)
                item.Axis= item.Axis.VerschobenUm( ref offset );

            // Shows one error per inner bar whose start X is negative.
            void NegativeLaengsmaszeMelden(Span<Stab3D> staebe)
            {
                var Negative_folders_found=BamSprache.Uebersetzung(258);
                var namenof_ofthisfunctionname=nameof(REDteppicheMgr.CombineCarpets);

                foreach(var stab in staebe)
                    if(stab.Axis.P0.X<0 )
                        MsgBox.InformError(Negative_folders_found,namenof_ofthisfunctionname);
            }
            NegativeLaengsmaszeMelden(inner.Staebe.AsSpan());
            result.HinzufuegeStabknonen(outher.Staebe.AsSpan(), yoffset);
        
            // When the constructor produced no components, the inner carpet becomes the first one
            // and starts at bar 0.
            if(result.Komponentteppiche.Count==0)
                {   result.Komponentteppiche.Add(new REDkomponentteppich(result, inner));
                    result.Komponentteppiche.Last().SezeStartstabImRED(0);
                }    
            
            // The outer carpet's components get their start indices raised by the inner bar count.
            // The end indices, dimensions, band data and designation are then updated, in that
            // order.
            result.HinzufuegeREDkomponentteppiche(komponentenquelle:outher,startstabindexverschiebung:inner.Staebe.Count);
            result.AktualisiereREDteppichkomponentenExtremstabindexe();
            result.Recalc_Wi_Le();
            result.BandstelledatenAktualisieren(shiftpossible:false,Bool._true);
            result.RedTeppichbezeichnung(true);

            return result;
        }

        private static double AnfangsteppichLaengsverschiebung( REDteppichenzug anfang, 
                                                                REDteppichenzug ende, 
                                                                in double maxshift)
        {
            // Start region of the longest bars in the end carpet; its Min and length decide where
            // the start carpet can sit.
            var produktionslayoutEnde=ende.ProduktionslaengskoordLaengstesStabsImAnfangsbereich();
            var deltaProduktionslaengsmin=anfang.MaschinenProduktionslaengskoord()-produktionslayoutEnde.Min;//x value to begin

            // Allows at most one spacing step here; a step that is taken is already counted in the
            // returned shift.
            deltaProduktionslaengsmin =   ProduktionslaengskoordAufNegativwertKontrolliert(deltaProduktionslaengsmin,
                                                                                            out var komponentverschiebung,
                                                                                            1);

            // Slack left after the start carpet's width and the current offset. The loop moves one
            // spacing from the slack to the offset until the two are within one spacing of each
            // other. Example: length 1000, width 400, offset 0 and spacing 100 give three steps,
            // ending at an offset of 300, slack 300 and shift 300.
            var restlaengsverschiebung=  produktionslayoutEnde.Laenge()
                                          -anfang.Breite-deltaProduktionslaengsmin;
            for( ;
                     restlaengsverschiebung-Bandlagenfadenabstand>deltaProduktionslaengsmin;
                     restlaengsverschiebung-=Bandlagenfadenabstand,
                     deltaProduktionslaengsmin+=Bandlagenfadenabstand )
             komponentverschiebung+=Bandlagenfadenabstand;
           var temp=deltaProduktionslaengsmin-restlaengsverschiebung;
            // When the band can move, the shift is reduced by half of the remaining imbalance, but
            // by no more than maxshift.
            if(BandIsMoveable)
               komponentverschiebung-=global::System.Math.Min(maxshift, temp /2);

            return komponentverschiebung;
        }

        internal static bool ProduktionslayoutEinschliessbar(Grenzwerte<double> produktionslayoutAnfang,
                                                             Grenzwerte<double> zielproduktionslayout)
        {
            // Without band movement only direct containment counts. Otherwise the target is moved
            // one spacing per step while its Max stays at or below the start region's Max, and the
            // first containing position returns true.
            if(!BandIsMoveable)
                return produktionslayoutAnfang.Miteinschliesst(ref zielproduktionslayout);

            for( ;
                 zielproduktionslayout.Max<=produktionslayoutAnfang.Max;
                 zielproduktionslayout=zielproduktionslayout.VerschobenUm(Bandlagenfadenabstand) )
                if(produktionslayoutAnfang.Miteinschliesst(ref zielproduktionslayout))
                    return true;

            return false;
        }

        /// <summary>
        /// Example: width 1000, region length 995 and offset 0 give 990 &gt; 995, which is false,
        /// so the component is not too wide; the tolerance allows up to 10 of overhang.
        /// </summary>
        internal static bool KomponentteppichZuBreit(REDteppichenzug inner_Bot,
                                                     Grenzwerte<double> produktionslayoutAnfangsbereichDesVorkomponentteps,
                                                     double deltaProduktionslaengsmin)
            =>  inner_Bot.Breite+deltaProduktionslaengsmin-ProduktionslaengsminToleranz>produktionslayoutAnfangsbereichDesVorkomponentteps.Laenge()
             || inner_Bot.Breite-ProduktionslaengsminToleranz>produktionslayoutAnfangsbereichDesVorkomponentteps.Laenge();

        internal static Span<Gruppierung<byte,Teppicheinbaurangkenner>> TeppicheNachLagenGruppieren()
        {
            // One identifier per carpet on the stack; each new one is compared with those before
            // it.
            Span<Teppicheinbaurangkenner> rangkenner=stackalloc Teppicheinbaurangkenner[Teppiche.Count];
            for(int i=0; i<Teppiche.Count; i++)
            {
                var kenner=Teppiche[i].Installationsrangstelle();
                // A duplicate position shows an error and returns an empty span, so nothing is
                // grouped.
                if(rangkenner[..i].Contains(kenner))
                {
                    // An invalid carpet number is shown in parentheses after BAMTECRED; otherwise
                    // it is shown as Nr: followed by the number.
                    string bezeichnung=kenner.Teppich.Ungueltig()
                                       ?$"BAMTECRED ({kenner.Teppich})"
                                       :$"Nr: {kenner.Teppich}";
                    MsgBox.InformError(BamSprache.Uebersetzung(1713,"Elementposition in der Liste doppelt vergeben!")
                                       +Environment.NewLine+Environment.NewLine+bezeichnung,
                                       BamSprache.Uebersetzung(404,"Bezeichnung"));
                    return default;
                }
                rangkenner[i]=kenner;
            }
            // Sorts the identifiers before grouping them by their layer.
            rangkenner.Sort();
            return CollectionExts.GroupBy_(rangkenner,Teppicheinbaurangkenner.LageSelektor).AsSpan();
        }

        internal static void MaximalmaszeProtokollieren(StreamWriter protokollant, in Teppichmaszen zulMaxTeppichmaszen)
        {
            Span<char> zahlpuffer=stackalloc char[36];
            protokollant.WriteLine("Maximal weigth/m: "
                                   +Zahlen_.ToSpan_Invariant(zulMaxTeppichmaszen.RollenmasseProLaenge,zahlpuffer,default).ToString()
                                   +" kg/m");
            // Second line: the mass per length multiplied by 15, the total for a 15 m width.
            protokollant.WriteLine("Maximal weigth (for 15m width): "
                                   +Zahlen_.ToSpan_Invariant(zulMaxTeppichmaszen.RollenmasseProLaenge*15f,zahlpuffer,default).ToString()
                                   +" kg");
            protokollant.WriteLine("Maximal length: "
                                   +Zahlen_.ToSpan_Invariant(zulMaxTeppichmaszen.Laenge,zahlpuffer,default).ToString()
                                   +" m");
        }

        internal static string ProtokollpfadErmitteln(string bezugsmaschinendateipfad, out string filerpath)
        {
            // Both files go into the folder of the reference machine file: the temporary filer
            // file as the out value and the combination report as the return value.
            ReadOnlySpan<char> ordner=Path.GetDirectoryName(bezugsmaschinendateipfad.AsSpan());
            filerpath=SystempfadMgr.Combine(ordner,"filer.tmp");
            return SystempfadMgr.Combine(ordner,"Combination_report.txt");
        }
    }
