/*
 * Represents one component carpet inside a combined carpet (the owner). It keeps the component's
 * sequence number, designation and first bar index in a separate data object, the exclusive end
 * bar index and the width, length and mass in its own fields, and a reference to the owning
 * carpet. Grenzrahmen turns the owner's bars in the range start..end-1 into scaled point pairs for
 * a bounding rectangle. QuellmaschinensdateiLesen searches machine files two directory levels
 * above the owner's source file for the carpet that matches the owner's layer position and this
 * sequence number.
 */
using System;
using System.IO;

using Melmeren;
using Index = Melmeren.Index;

namespace BamRED;

/// <summary>
/// <para>Enthält kurzgefasste Daten der enthaltenen <see cref="ATeppichdaten"/>,
/// die individuell im Verkettungsteppich angepasst
/// werden. Eine dieser Daten ist beispielsweise die <see cref="Index"/> 
/// zum ersten stab im Zielteppich.</para>
/// <para>Die in <see cref="Quellverfolgungsdaten"/> enthaltenen Daten sollten
/// nur schlesend per Setter geändert werden.
/// Welche Daten angepasst werden, wird in den Details der jeweiligen
/// Eigenschaften angegeben.</para>
/// </summary>
public class REDkomponentteppich
{
    /// <summary>
    /// Owning combined carpet: Grenzrahmen reads its bar list and normalisation,
    /// QuellmaschinensdateiLesen its source path and layer position.
    /// </summary>
    private readonly REDteppichenzug Besitzer;

    /// <summary>
    /// Stores the data object by reference rather than copying it, so the private setters write
    /// into the caller's instance; omitted dimensions stay zero.
    /// </summary>
    public REDkomponentteppich(REDteppichenzug zielREDteppichzug, REDkomponentteppichdaten komponentteppich, 
      (double Breite, double Laenge, double Masse) komponenteppichmasze = default )
    {
        Quellverfolgungsdaten       =  komponentteppich;
        StabbereichsExklusivendeImRED = 0;
        Breite  =  komponenteppichmasze.Breite;
        Laenge  =  komponenteppichmasze.Laenge;
        Masse   =  komponenteppichmasze.Masse;
        Besitzer=  zielREDteppichzug;
    }

    public int LfdNr {get=> Quellverfolgungsdaten.LfdNr; private set=> Quellverfolgungsdaten.LfdNr = value;}

    public string Bez{get => Quellverfolgungsdaten.Bez; private set=> Quellverfolgungsdaten.Bez = value;}
    /// <summary>
    /// LfdNr, Bez and StartstabImRED read and write this object, so every holder of the same
    /// instance sees their changes.
    /// </summary>
    public Melmeren.REDkomponentteppichdaten Quellverfolgungsdaten;

    public     Index                            StartstabImRED {get=> Quellverfolgungsdaten.StartstabImRED; private set=> Quellverfolgungsdaten.StartstabImRED = value;}
    /// <summary>
    /// Kept outside the data object; it is zero after every constructor except the copy
    /// constructor, so the range stays empty until it is set.
    /// </summary>
    public     Index                            StabbereichsExklusivendeImRED;
    public     double                                     Breite,Laenge,
                                                          Masse;
    /// <summary>
    /// Builds a component from a whole carpet: the start index is default, the end index is zero
    /// and the mass is taken from Gesamtmasse.
    /// </summary>
    public REDkomponentteppich(REDteppichenzug zielREDteppichzug, REDteppichenzug komponentdatenquelle)
    :this (zielREDteppichzug,
           new REDkomponentteppichdaten(komponentdatenquelle.LfdNr,
                                     default, 
                                     komponentdatenquelle.Bez),
           (komponentdatenquelle.Breite,
            komponentdatenquelle.Laenge, 
            komponentdatenquelle.Gesamtmasse)
           )
    {
        StabbereichsExklusivendeImRED=0;
    }

    /// <summary>
    /// Copies another component into a new data object, so later start-index changes on the copy
    /// leave the source untouched; the end index is copied as well.
    /// </summary>
    public REDkomponentteppich(REDteppichenzug zielREDteppichzug, REDkomponentteppich komponentdatenquelle)
    :this (   zielREDteppichzug,
              new Melmeren.REDkomponentteppichdaten(komponentdatenquelle.LfdNr,
                                                  komponentdatenquelle.StartstabImRED,
                                                  komponentdatenquelle.Bez),
              (komponentdatenquelle.Breite,
               komponentdatenquelle.Laenge,
               komponentdatenquelle.Masse)
          )
            {
                StabbereichsExklusivendeImRED  =  komponentdatenquelle.StabbereichsExklusivendeImRED;
            }
    private System.Range StabbereichImRED()
                  =>  new System.Range((int)StartstabImRED, 
                                 (int)StabbereichsExklusivendeImRED);

    /// <summary>
    /// Produces two points per bar, its start and its start plus Laengenpuffer, both shifted by dx,
    /// normalised by the owner and scaled. For the range 3..6 it allocates six points.
    /// </summary>
    public Rechteck Grenzrahmen(double dx, Skalierfaktor<double> skalierfaktor)
      {
        Punkt[] Stat_bereich= new Punkt [StabbereichImRED().ToIndexoffset().Count*2] ; 
        Index   Statbereichindex= 0;
     
        for(Index stabnr  =StartstabImRED; stabnr<StabbereichsExklusivendeImRED; stabnr++)
            {
                // If the range runs past the owner's bar list, only the points filled so far are
                // used. With five bars, bar 5 stops the loop after four points.
                if(stabnr==Besitzer.Staebe.Count)
                    return new Rechteck(Stat_bereich[..Statbereichindex.Wert]);

                var stab=Besitzer.Staebe[stabnr];

                Punkt start  =   new(    Besitzer.VonlinksgemesseneEntfernungNormalisiert(stab.Axis.P0.X+dx) *skalierfaktor.X,
                                                stab.Axis.P0.Y                                  *skalierfaktor.Y);
                Punkt ende   =   new(    Besitzer.VonlinksgemesseneEntfernungNormalisiert(stab.Axis.P0.X+stab.Laengenpuffer+dx)   *skalierfaktor.X,
                                                stab.Axis.P0.Y                                  *skalierfaktor.Y    );

                Stat_bereich[Statbereichindex++]=start;
                Stat_bereich[Statbereichindex++]=ende;
            }

        return new Rechteck(Stat_bereich);
    }


    /// <summary>
    /// Returns a newly read carpet for the first matching machine file, or defaultreturn when no
    /// file matches or no list is found.
    /// </summary>
    public REDteppichenzug QuellmaschinensdateiLesen(REDteppichenzug defaultreturn=null)
    {
        // Uses the parent of the folder that holds the owner's source file.
        string trgDir=Directory.GetParent(Besitzer.Quellmaschinendateipfad)!.Parent!.FullName;
        var rangliste=Melmeren.BamProduktion.EinformatigeMaschinendateien(trgDir,new(Maschinendateiformat.TEC,Maschinendateiformat.PXML),dateiNichtvorhandenseinMelden:false);
        
        var quelle=new REDteppichenzug();
        if(rangliste!=null)
        foreach(var bezugsmaschinendateipfad in rangliste)
        {
            var dateiformat=  Melmeren.BamProduktion.DateipfadIsTEC(bezugsmaschinendateipfad)
                              ?Maschinendateiformat.TEC
                              :Maschinendateiformat.PXML;

            // Each candidate is first read into the single probe object; only a successful read
            // leads to the identity check.
            if( (dateiformat==Maschinendateiformat.TEC)
                        ?quelle.ReadTec(bezugsmaschinendateipfad)
                        :quelle.ReadPXML(bezugsmaschinendateipfad) )
            if(quelle.Entspricht(new Melmeren.Teppicheinbaurangkenner(Besitzer.LageEinbaurangstelle,LfdNr)) 
                && Melmeren.LaufendeNr<int>.IsValid(quelle.LfdNr) )
            {
                // The match is read again into a fresh object, and that object is the one
                // returned, not the probe.
                REDteppichenzug zug=new REDteppichenzug();
                if(dateiformat!=Maschinendateiformat.TEC)
                    zug.ReadPXML(bezugsmaschinendateipfad);
                else
                zug.ReadTec(bezugsmaschinendateipfad);

                return zug;
            }
        }
        return defaultreturn;
    }

    public void SezeStartstabImRED(Index i) => Quellverfolgungsdaten.StartstabImRED=i;
    /// <summary>
    /// Moves the start index in the shared data object; the exclusive end index is not moved.
    /// </summary>
    public void StartstabImREDVerschiebenUm(int count) => Quellverfolgungsdaten.StartstabImRED+=count;
}
