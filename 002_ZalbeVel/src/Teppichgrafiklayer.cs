/*
 * Groups the drawing layers used for one reinforcement position of a document. The main
 * constructor fetches each layer through LayerMgr by layer kind and a two-character position code,
 * then switches five of them on and makes them unselectable. Production-plan mode and the second
 * constructor instead point every field at one layer. Dispose releases the fields once, guarded by
 * a flag.
 */
using Melmeren;
using System;
using System.Runtime.CompilerServices;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using MiviTro.Serialize;


namespace ZalbeVel
{
    class Teppichgrafiklayer : IDisposable
    {
        internal vdLayer MelmerenBlock
            , Overviewplan
            , Rolloutplan
            , MelmerenStab
            , Produktionsplan
            , Band
            , Bewehrungsbeschriftung;

        internal Teppichgrafiklayer(vdDocument doc,LageDE lage,bool prodplan = false)
        {
            string l = LagenMgr.BewehrungsLagen2CharENStr(lage);

            // In production mode every field holds the same layer, and the early return skips the
            // visibility and selectability steps.
            if(prodplan)
            { Produktionsplan = LayerMgr.Get(Bamlayerkenner.Production, l, doc); Overviewplan = Rolloutplan = MelmerenBlock = MelmerenStab = Band = Bewehrungsbeschriftung = Produktionsplan;  return; }

            MelmerenBlock = LayerMgr.Get(Bamlayerkenner.BAMBlock, l, doc);
             Overviewplan = LayerMgr.Get(Bamlayerkenner.Overview, l, doc);
              Rolloutplan = LayerMgr.Get(Bamlayerkenner.RollOut, l, doc);
                MelmerenStab = LayerMgr.Get(Bamlayerkenner.ElementStab, l, doc);
                      Band = LayerMgr.Get(Bamlayerkenner.Band, l, doc);                
                        Bewehrungsbeschriftung = LayerMgr.Get(Bamlayerkenner.Bewehrungsbeschriftung, l, doc);

            Schaltzustand s= Schaltzustand.An;
            // MelmerenBlock is not passed here or below, so its visibility and selectability stay as
            // LayerMgr.Get left them.
            LayerMgr.SichtbarkeitUmschalten(s, Overviewplan, Rolloutplan, MelmerenStab, Band, Bewehrungsbeschriftung);

            bool erlaubt = false;
            LayerMgr.SetzeWaehlbarkeit(erlaubt, Overviewplan, Rolloutplan, MelmerenStab, Band, Bewehrungsbeschriftung);
        }
        /// <summary>
        /// Every field, Produktionsplan included, references the given layer; nothing is fetched or
        /// switched here.
        /// </summary>
        internal Teppichgrafiklayer(vdLayer einheitlich)
        {
            MelmerenBlock = Overviewplan = Rolloutplan = MelmerenStab = Produktionsplan = Band = Bewehrungsbeschriftung = einheitlich;            
        }

        
        /// <summary>
        /// Set at the end of Dispose(bool), so later Dispose calls return early.
        /// </summary>
        bool IsDisposed;
        public void Dispose()
        {
            // Do not change this code. Put clean-up code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (IsDisposed)
                return;
            if (disposing)
            {
                // Produktionsplan stays null after the non-production constructor, hence the
                // null-conditional; the other fields are assigned by every constructor.
                Produktionsplan?.Dispose(); Overviewplan.Dispose(); Rolloutplan.Dispose(); MelmerenBlock.Dispose();  MelmerenStab.Dispose(); Band.Dispose();  Bewehrungsbeschriftung.Dispose();
            }

            IsDisposed = true;            
        }
    }
}
