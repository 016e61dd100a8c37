/*
 * Cuts a polygon along a line into pieces by turning its outline into rings of Kante fragments and
 * rewiring those rings, all held in one pinned array. KantenTeilen tags each vertex with its side
 * of the line, inserts crossing points, links all fragments into one doubly linked ring and
 * records the fragments that lie on the line. PolygonTeilen relies on the order and the distances
 * that AufTrennlinieLiegendenSortieren leaves on those fragments. It pairs start and end
 * fragments, and Verbinde splits the ring at each pair. FragmenteSammeln walks every resulting
 * ring into a point array. The generic Teile applies the cut to an outline and its holes and
 * regroups the pieces into families.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Melmeren;

public partial class Polygonschneider
{
    /// <summary>
    /// Fragment storage, allocated pinned: Kante pointers elsewhere point into this array, so the GC
    /// must not move it, and it must not be replaced while those pointers are in use, or they would dangle.
    /// </summary>
    Kante[] Kantenfragmente;
    /// <summary>
    /// Number of slots in Kantenfragmente in use; KantenTeilen resets it to zero and each Verbinde
    /// raises it by two, so entries past it are stale.
    /// </summary>
    int Kantenfragmentanzahl;
    /// <summary>
    /// Pointers into Kantenfragmente for fragments whose start point lies on the cut line; after
    /// sorting they run in order along the line.
    /// </summary>
    unsafe Kante*[] AufTrennlinieLiegenden;

    public unsafe Polygonschneider()
    {
        // Both start empty, so the first KantenTeilen call always allocates the pinned storage.
        Kantenfragmente = [];
        AufTrennlinieLiegenden = [];
    }

    /// <summary>
    /// Orders the on-line fragments by the value AufTrennlinieLiegenden gives through
    /// AusgerichteterAbstandZum for their start point. It then stores, for every fragment after the
    /// first, its distance from the first one's start; the first keeps the 0 set by its
    /// constructor. At least one entry is needed, because index 0 is read unconditionally.
    /// </summary>
    unsafe void AufTrennlinieLiegendenSortieren(in Linie splittline)
    {
        double[] entfernungen = new double[AufTrennlinieLiegenden.Length];
        int[] reihenfolge = new int[AufTrennlinieLiegenden.Length];
        for (int i = 0; i < entfernungen.Length; i++)
        {
            double entfernung = splittline.AusgerichteterAbstandZum(AufTrennlinieLiegenden[i]->Startpt, true).Rohwert;
            entfernungen[i] = entfernung;
            reihenfolge[i] = i;
        }
        // Sorts the keys and carries the original indices along with them: distances 3, -1, 2 give
        // reihenfolge 1, 2, 0.
        Array.Sort(entfernungen, reihenfolge);
        // Reads go to a copy, because writing in place would overwrite pointers that have not been
        // moved yet.
        Kante*[] tmp = (Kante*[])AufTrennlinieLiegenden.Clone();
        for (int i = 0; i < AufTrennlinieLiegenden.Length; i++)
            AufTrennlinieLiegenden[i] = tmp[reihenfolge[i]];
        Punkt Ursprung = AufTrennlinieLiegenden[0]->Startpt;
        for (int i = 1; i < AufTrennlinieLiegenden.Length; i++)
            AufTrennlinieLiegenden[i]->StartptEntfernungEntlangTrennlinie = AufTrennlinieLiegenden[i]->Startpt.AbstandZum(Ursprung);
    }

    /// <summary>
    /// Rebuilds the fragment ring for one polygon against splittline. Any pointers from an earlier
    /// call are stale once this runs, and the storage is replaced only when it is too small.
    /// </summary>
    internal unsafe void KantenTeilen(Span<Punkt> polygon, in Linie splittline)
    {
        // Counting restarts at zero, so the fragments of a previous polygon are overwritten; a
        // 5-vertex polygon reserves 20 slots.
        Kantenfragmentanzahl = 0;
        // Each vertex yields at most two fragments, and Verbinde adds two per joined pair.
        // Reserving four per vertex leaves room for those later adds in the same array.
        if (Kantenfragmente.Length < polygon.Length * 2 * 2) Kantenfragmente = GC.AllocateArray<Kante>(polygon.Length * 2 * 2, pinned: true);

        // Positions are collected first and turned into pointers only after the ring is linked.
        List<Index> auftrennlinieLiegendeFragmente = [];
        for (int i = 0; i < polygon.Length; i++)
        {
            // Edge from vertex i to the next vertex, with the last edge wrapping back to vertex 0.
            Linie l = new Linie(polygon[i], polygon[(i + 1) % polygon.Length]);
            // Side of each endpoint relative to splittline; Randgerade marks a point taken as
            // lying on the line.
            Halbebenenorientierung L0Seite = l.P0.StandortseiteVon(splittline, (RechtsoffenIntervall01stelle<double>)0.1);
            Halbebenenorientierung L1Seite = l.P1.StandortseiteVon(splittline, (RechtsoffenIntervall01stelle<double>)0.1);
            // Every vertex becomes a fragment carrying its own side, placed before any crossing on
            // its outgoing edge.
            Kantenfragmente[Kantenfragmentanzahl++] = new Kante(polygon[i], L0Seite);

            // A crossing is computed only when the edge changes side and does not end on the line;
            // an edge ending on the line is handled when its end vertex comes up as the next
            // start. A vertex on the line whose edge yields no crossing is still recorded as an
            // on-line fragment.
            if (L0Seite != L1Seite && L1Seite != Halbebenenorientierung.Randgerade &&
                l.Intercepts(splittline, out Punkt schnittpt) == Geradenreferenzbezug.Schnittstelle)
            {
                // When the start already lies on the line and the crossing is within 1e-3 of it,
                // the vertex itself serves as the crossing, so no duplicate point enters the ring.
                if (L0Seite != Halbebenenorientierung.Randgerade || !schnittpt.Equals(l.P0, 1e-3))
                    Kantenfragmente[Kantenfragmentanzahl++] = new Kante(schnittpt, Halbebenenorientierung.Randgerade);
                // Kantenfragmentanzahl - 1 is the crossing just added, or the vertex itself when none was added.
                auftrennlinieLiegendeFragmente.Add(Kantenfragmentanzahl - 1);
            }
            else if (L0Seite == Halbebenenorientierung.Randgerade)
                auftrennlinieLiegendeFragmente.Add(Kantenfragmentanzahl - 1);
        }

        Span<Kante> tmp = Kantenfragmente.AsSpan(0, Kantenfragmentanzahl);
        // Links neighbours into a doubly linked ring through raw pointers into the pinned storage.
        ref Kante nfragmenteRef = ref MemoryMarshal.GetReference<Kante>(tmp);
        // Each fragment's Next becomes the following slot, and that slot's Prev points back; these
        // pointers outlive the fixed block only because the array is pinned.
        for (int i = 0; i < tmp.Length - 1; i++)
        {
            fixed (Kante* fragment0 = &Unsafe.Add(ref nfragmenteRef, i), fragment1 = &Unsafe.Add(ref nfragmenteRef, i + 1))
            {
                fragment0->Next = fragment1;
                fragment1->Prev = fragment0;
            }
        }
        // Closes the ring so that last and first point to each other; a single fragment ends up
        // linked to itself.
        fixed (Kante* lastFragment = &Unsafe.Add(ref nfragmenteRef, tmp.Length - 1), firstFragment = &Unsafe.Add(ref nfragmenteRef, 0))
        {
            lastFragment->Next = firstFragment;
            firstFragment->Prev = lastFragment;
        }

        // Sized exactly to the recorded positions, replacing the previous call's list.
        AufTrennlinieLiegenden = new Kante*[auftrennlinieLiegendeFragmente.Count];
        int j = 0;
        foreach (var id in auftrennlinieLiegendeFragmente)
            fixed (Kante* auftrennkante = &tmp[id])
                AufTrennlinieLiegenden[j++] = auftrennkante;
    }

    /// <summary>Fügt die Kanten zu neuen Kantenfragmenten zusammen.</summary>
    unsafe void PolygonTeilen()
    {
        // Carries a start fragment chosen after one cut into the next round, where it skips the
        // search for a start.
        Kante* anfangskante = null;
        // One pass over the on-line fragments in their order along the line. The start and end
        // searches share i, so each cut's end is looked for only after its start.
        for (int i = 0; i < AufTrennlinieLiegenden.Length; i++)
        {
            Kante* anfang = anfangskante;
            anfangskante = null;
            // A start is a fragment whose neighbours go from the VonMinXNachMaxXDannGUZS side to
            // the VonMinXNachMaxXDannUZS side. That happens either directly or through a neighbour
            // on the line that lies before it along the line, and i always advances past it.
            while (anfang == null && i < AufTrennlinieLiegenden.Length)
            {
                Kante* k = AufTrennlinieLiegenden[i];
                Halbebenenorientierung vorher = k->Prev->StartptSeite;
                Halbebenenorientierung danach = k->Next->StartptSeite;
                if (vorher == Halbebenenorientierung.VonMinXNachMaxXDannGUZS &&
                    danach == Halbebenenorientierung.VonMinXNachMaxXDannUZS ||
                    (vorher == Halbebenenorientierung.VonMinXNachMaxXDannGUZS &&
                     danach == Halbebenenorientierung.Randgerade && // Abbiegen auf Randgerade
                     k->Next->StartptEntfernungEntlangTrennlinie < k->StartptEntfernungEntlangTrennlinie) ||
                    (vorher == Halbebenenorientierung.Randgerade &&
                     danach == Halbebenenorientierung.VonMinXNachMaxXDannUZS &&
                     k->Prev->StartptEntfernungEntlangTrennlinie < k->StartptEntfernungEntlangTrennlinie))
                {
                    anfang = k;
                    anfang->IsAnfangskante = true;
                }
                i++;
            }
            Kante* ende = null;
            // When the end is found, i is not advanced here, and the outer loop's increment steps
            // past it.
            while (ende == null && i < AufTrennlinieLiegenden.Length)
            {
                Kante* k = AufTrennlinieLiegenden[i];
                Halbebenenorientierung vORHER = k->Prev->StartptSeite;
                Halbebenenorientierung danACH = k->Next->StartptSeite;
                // End patterns: neighbours going from VonMinXNachMaxXDannUZS to
                // VonMinXNachMaxXDannGUZS, one neighbour on the line next to either side, or both
                // neighbours on the same side.
                if ((vORHER == Halbebenenorientierung.VonMinXNachMaxXDannUZS && danACH == Halbebenenorientierung.VonMinXNachMaxXDannGUZS) ||
                    (vORHER == Halbebenenorientierung.Randgerade && danACH == Halbebenenorientierung.VonMinXNachMaxXDannGUZS) ||
                    ((vORHER == Halbebenenorientierung.VonMinXNachMaxXDannUZS) && danACH == Halbebenenorientierung.Randgerade) ||
                    (vORHER == Halbebenenorientierung.VonMinXNachMaxXDannUZS && danACH == Halbebenenorientierung.VonMinXNachMaxXDannUZS) ||
                    (vORHER == Halbebenenorientierung.VonMinXNachMaxXDannGUZS && danACH == Halbebenenorientierung.VonMinXNachMaxXDannGUZS))
                {
                    ende = k;
                    ende->IsEndenkante = true;
                }
                else
                    i++;
            }
            // Only a complete pair is cut; a start found without a later end is left unjoined when
            // the list runs out.
            if (anfang != null && ende != null)
            {
                Verbinde(anfang, ende);
                VerifyCycles();
                // After Verbinde, anfang->Prev is the copy of ende. The first branch picks that
                // copy as the next start, the second branch picks ende itself, and the next end
                // search resumes at the following on-line fragment.
                if (anfang->Prev->Prev->StartptSeite == Halbebenenorientierung.VonMinXNachMaxXDannGUZS)
                {
                    anfangskante = anfang->Prev;
                    anfangskante->IsAnfangskante = true;
                }
                else if (ende->Next->StartptSeite == Halbebenenorientierung.VonMinXNachMaxXDannUZS)
                {
                    anfangskante = ende;
                    anfangskante->IsAnfangskante = true;
                }
            }
        }
    }

    /// <summary>
    /// Turns each ring into a point array. The lowest-index unvisited fragment starts a walk along
    /// Next that marks every fragment it passes, so each ring is emitted once, in ring order.
    /// </summary>
    unsafe List<Punkt[]> FragmenteSammeln()
    {
        List<Punkt[]> polygone = [];
        Span<Kante> tmp = Kantenfragmente.AsSpan(0, Kantenfragmentanzahl);
        ref Kante fragmenteRef = ref MemoryMarshal.GetReference<Kante>(tmp);
        for (int i = 0; i < tmp.Length; i++)
        {
            fixed (Kante* kante = &Unsafe.Add(ref fragmenteRef, i))
            {
                if (!kante->Visited)
                {
                    List<Punkt> polyBuilder = [];
                    // The walk stops when it reaches the start address again.
                    nint anfangAdresse = (nint)kante;
                    Kante* anpassungKante = kante;
                    do
                    {
                        anpassungKante->Visited = true;
                        polyBuilder.Add(anpassungKante->Startpt);
                        anpassungKante = anpassungKante->Next;
                    } while ((nint)anpassungKante != anfangAdresse);
                    Polygonzug.JedeKanteAlsLinieErzwingen(polyBuilder, Streckenzugende.Geschlossen, 1e-3);
                    polygone.Add(polyBuilder.ToArray());
                }
            }
        }
        return polygone;
    }

    /// <summary>
    /// Walks the ring from every fragment along Next and returns nothing, so returning at all means
    /// each Next chain led back to its start.
    /// </summary>
    unsafe void VerifyCycles()
    {
        Span<Kante> tmp = Kantenfragmente.AsSpan(0, Kantenfragmentanzahl);
        ref Kante fragmenteRef = ref MemoryMarshal.GetReference<Kante>(tmp);
        for (int i = 0; i < tmp.Length; i++)
        {
            fixed (Kante* kante = &Unsafe.Add(ref fragmenteRef, i))
            {
                nint anfangAdresse = (nint)kante;
                Kante* anpassungKante = kante;
                do
                {
                    anpassungKante = anpassungKante->Next;
                } while ((nint)anpassungKante != anfangAdresse);
            }
        }
    }

    /// <summary>
    /// Splits one ring into two between anfang and ende by adding copies of both in new slots,
    /// using the reserve made in KantenTeilen. Afterwards anfang's old predecessor leads to the
    /// anfang copy and on to ende, and ende's old predecessor leads to the ende copy and on to
    /// anfang, so each ring holds both cut points.
    /// </summary>
    unsafe void Verbinde(Kante* anfang, Kante* ende)
    {
        Kantenfragmente[Kantenfragmentanzahl++] = *anfang;
        Kantenfragmente[Kantenfragmentanzahl++] = *ende;
        Span<Kante> tmp = Kantenfragmente.AsSpan(0, Kantenfragmentanzahl);
        ref Kante fragmenteRef = ref MemoryMarshal.GetReference<Kante>(tmp);
        fixed (Kante* kopiaAnfang = &Unsafe.Add(ref fragmenteRef, tmp.Length - 2),
               kopiaEnde = &Unsafe.Add(ref fragmenteRef, tmp.Length - 1))
        {
            kopiaAnfang->Next = ende;
            // The old Prev links are read before the later assignments overwrite them; reordering
            // these lines would lose a neighbour.
            kopiaAnfang->Prev = anfang->Prev;
            kopiaEnde->Next = anfang;
            kopiaEnde->Prev = ende->Prev;
            anfang->Prev->Next = kopiaAnfang;
            anfang->Prev = kopiaEnde;
            ende->Prev->Next = kopiaEnde;
            ende->Prev = kopiaAnfang;
        }
    }

    /// <summary>
    /// Cuts the outline and makes one family per piece, each with an empty hole list, then
    /// distributes every hole's pieces among them. An outline that yields no piece gives no
    /// families.
    /// </summary>
    public Polyfamilie<T>[] Teile<T>(Polyfamilie<T> polyfamilie, in Linie schneider) where T : Polygon
    {
        var unterpolygone = this.Teile(polyfamilie.Aussenumriss.Knoten, schneider);
        if (unterpolygone.Count == 0)
            return [];
        Polyfamilie<T>[] teilfamilien = new Polyfamilie<T>[unterpolygone.Count];
        for (int i = 0; i < unterpolygone.Count; i++)
            teilfamilien[i] = new(polyfamilie.Aussenumriss.Clone(unterpolygone[i]) as T, new Polygone(0));

        foreach (Polygon normalloch in polyfamilie.Normalloecher)
        {
            List<Punkt[]> nlFragmente = this.Teile(normalloch.Knoten, schneider);
            // A hole the line does not split is kept whole.
            if (nlFragmente.Count == 0)
                nlFragmente.Add(normalloch.Knoten);
            foreach (Punkt[] nlFragment in nlFragmente)
            {
                foreach (var teilfamilie in teilfamilien)
                {
                    bool fragmentHinzugefuegt = false;
                    // A piece goes to the first family whose outline contains any of its points,
                    // checked point by point; a piece matching none is not added anywhere.
                    foreach (var nlfPt in nlFragment)
                    {
                        if (nlfPt.IsIm(teilfamilie.Aussenumriss, false))
                        {
                            teilfamilie.Normalloecher.Add(new(
                                            nlFragment,
                                            normalloch.Id,
                                            normalloch.IsKreisformig,
                                            normalloch.Markiert));
                            fragmentHinzugefuegt = true;
                            break;
                        }
                    }
                    if (fragmentHinzugefuegt)
                    {
                        break;
                    }
                }
            }
        }
        return teilfamilien;
    }

    /// <summary>Ein Polygon, dessen Knoten auf die Schneidegerade bezogen sind (mit Orientierung StartptSeite)</summary>
    [StructLayout(LayoutKind.Auto)]
    struct Kante
    {
        internal readonly Punkt Startpt;
        /// <summary>
        /// Distance along the line from the first on-line fragment's start; only
        /// AufTrennlinieLiegendenSortieren sets it, otherwise it stays 0.
        /// </summary>
        internal double StartptEntfernungEntlangTrennlinie;
        internal unsafe Kante* Next, Prev;
        internal readonly Halbebenenorientierung StartptSeite;
        /// <summary>
        /// PolygonTeilen sets IsAnfangskante and IsEndenkante, and FragmenteSammeln sets Visited.
        /// </summary>
        internal bool IsAnfangskante, IsEndenkante, Visited;

        /// <summary>
        /// The links start null until KantenTeilen ties the ring together.
        /// </summary>
        public unsafe Kante(in Punkt startPos, Halbebenenorientierung side)
        {
            StartptEntfernungEntlangTrennlinie = 0;
            Next = default;
            Prev = default;
            IsAnfangskante = false;
            IsEndenkante = false;
            Visited = false;
            Startpt = startPos;
            StartptSeite = side;
        }
    }
}
