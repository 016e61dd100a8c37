/*
 * Keeps bar data in three lists: single OrthoStab bars, Stabfamilien as lists of bars, and
 * BamStabgruppe groups. Clear empties each list but keeps the list objects.
 */
using System.Collections.Generic;
using Melmeren;

namespace ZalreTix
{
    public class Stabeisendaten
    {
        internal List<OrthoStab> Staebe;
        public List<List<OrthoStab>> Stabfamilien;
        public List<BamStabgruppe> Stabgruppen;
        public Stabeisendaten()
        {
            Staebe = new List<OrthoStab>();
            Stabfamilien = new List<List<OrthoStab>>();
            Stabgruppen = new List<BamStabgruppe>();
        }
        public void Clear()
        {
            Staebe?.Clear();
            Stabfamilien?.Clear();
            Stabgruppen?.Clear();
        }
    }
}
