/*
 * Groups an outer outline polyline with two lists of hole polylines, normal holes and "Ueberroll"
 * holes. It counts and enumerates them with the outline first, then normal holes, then the others.
 * Dispose releases the outline and every hole, including polylines in lists supplied by the
 * caller. The static selectors expose the counts as method groups.
 */
using System.Collections.Generic;
using MiviTro.Professional.vdFigures;

namespace ZalbeVel
{
    internal sealed class vdBamPolyfamilie
    {
        internal vdPolyline Aussenumriss;
        internal List<vdPolyline> Normalloecher;
        internal List<vdPolyline> Ueberrollloecher;

        /// <summary>
        /// Both lists start empty, so every count and enumeration works on a freshly built family.
        /// </summary>
        public vdBamPolyfamilie(vdPolyline aussenumriss)
        {
            this.Aussenumriss = aussenumriss;

            this.Normalloecher = new List<vdPolyline>();
            this.Ueberrollloecher = new List<vdPolyline>();
        }
        /// <summary>
        /// The lists are stored by reference and may be null. Lochanzahl and the static selectors
        /// need both lists non-null, while the other members skip a null list.
        /// </summary>
        public vdBamPolyfamilie(vdPolyline aussenumriss, List <vdPolyline> loecher, List<vdPolyline> ueberolLoecher)
        {
            this.Aussenumriss = aussenumriss;
            this.Normalloecher = loecher;
            this.Ueberrollloecher = ueberolLoecher;
        }
        public void Dispose()
        {
            this.Aussenumriss?.Dispose();

            if (Normalloecher != null)
            {
                foreach (var item in Normalloecher)
                {
                    item.Dispose();
                }
            }
            if (Ueberrollloecher != null)
            {
                foreach (var item in Ueberrollloecher)
                {
                    item.Dispose();
                }
            }
        }


        /// <summary>
        /// Sums both hole lists.
        /// </summary>
        public int Lochanzahl()
        {
            return Normalloecher.Count + Ueberrollloecher.Count;
        }
        public int NormaleLochanzahl()
        {
            if (Normalloecher != null)
            {
                return Normalloecher.Count;
            }

            return 0;
        }
        public int UeberrolLochanzahl()
        {
            if (Ueberrollloecher != null)
            {
                return Ueberrollloecher.Count;
            }

            return 0;
        }


        /// <summary>
        /// Lazily yields the outline, then normal holes, then the remaining holes.
        /// </summary>
        public IEnumerable<vdPolyline> GetEnumerator()
        {
            yield return Aussenumriss;

            foreach (var loch in GetLochEnumerator())
            {
                yield return loch;
            }

            yield break; ;
        }

        public IEnumerable<vdPolyline> GetLochEnumerator()
        {
            if (Normalloecher != null)
            {
                foreach (var item in Normalloecher)
                {
                    yield return item;
                }
            }
            if (Ueberrollloecher != null)
            {
                foreach (var item in Ueberrollloecher)
                {
                    yield return item;
                }
            }

            yield break; ;
        }



        /// <summary>
        /// These read Count directly, so they suit ordering or grouping families whose lists are
        /// set.
        /// </summary>
        public static int NormallochanzahlSelektor(vdBamPolyfamilie fam)
        {
            return fam.Normalloecher.Count;
        }
        public static int UeberolllochanzahlSelektor(vdBamPolyfamilie fam)
        {
            return fam.Ueberrollloecher.Count;
        }

        public static int LochanzahlSelektor(vdBamPolyfamilie fam)
        {
            return fam.Normalloecher.Count + fam.Ueberrollloecher.Count;
        }

    }
}
