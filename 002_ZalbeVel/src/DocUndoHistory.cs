/*
 * Builds an Aktionenrufdienst around a document's undo history from two cached delegates, one
 * pushing a disabled state and one popping it. When ersteSchaltung is An, disabling comes first.
 */
using System;
using Melmeren;
using MiviTro.Professional.vdAction;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using static Melmeren.Schaltzustand;

namespace ZalbeVel
{
    internal static class DocUndoHistory
    {
        /// <summary>
        /// Static cached delegates, so each call reuses them instead of allocating new lambdas.
        /// </summary>
        static readonly Action<vdDocument> CachedOnlyPushAus = (doc) => doc.UndoHistory.PushEnable(false);
        static readonly Action<vdDocument> CachedOnlyPop = (doc) => doc.UndoHistory.PopEnable();

        #region LISP UNTERSTÜTZUNG: NormalModUndoSicherung / Rückgängig
        public static Aktionenrufdienst<vdDocument> Rueckgaengigverlauf(this vdDocument doc, Schaltzustand ersteSchaltung = An)
        {
            return (ersteSchaltung != An) ? new Aktionenrufdienst<vdDocument>(doc, CachedOnlyPop, CachedOnlyPushAus) :
                                            new Aktionenrufdienst<vdDocument>(doc, CachedOnlyPushAus, CachedOnlyPop);
        }
        #endregion
    }
}
