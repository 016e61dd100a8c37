/*
 * Extension methods on the drawing library's selection, block and insert types. They reassign
 * layers and pen colour, flag figures deleted, filter or replace selection items, find frames and
 * inserts, walk nested block contents, move, copy or scale by translation matrices, and merge
 * loose lines and arcs into polylines. GeschlossenePolylinienExtrahieren builds on ToPolyline.
 * Both change the selection passed in by removing what they take. Figures they use up are flagged
 * Deleted rather than erased, so callers see a smaller selection and deleted figures still present
 * in the document.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MiviTro.Geometry;
using MiviTro.Professional.Constants;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdDialogs;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using MiviTro.Serialize;

using Melmeren;

using static Melmeren.BamSprache;
using static SharedVDraw.VDrawExtensions;
using static SharedVDraw.XProperties;

namespace ZalbeVel
{
    public static class SelectionExtensions
    {

        /// <summary>
        /// Returns true on every path, including when no selection is obtained. With
        /// nichtNurGrundfiguren true, every selected figure moves to the target layer and keeps its
        /// pen colour. With it false, only lines, arcs, polylines and circles move, and their pen
        /// colour is reset to ByLayer.
        /// </summary>
        internal static bool SetzeFigurenlayerBzwStiftfarbe(this vdDocument doc, string prompt, bool nichtNurGrundfiguren, vdSelection figuren = null, vdLayer ziellayer = null, bool stummmodusBzglMeldung = false, string thema = "")
        {

            // Passing figuren skips the user prompt. A null selection from the prompt ends the
            // method before any message or redraw.
            vdSelection auswahl = figuren ?? doc.GetBenutzerauswahlen(prompt);

            if (auswahl == null)
            { return true; }

            vdLayer zlayer;

            if (ziellayer != null)
            { zlayer = ziellayer; }
            else
            {
                // Without an explicit target layer, figures go to whatever layer is active in the
                // document at call time.
                zlayer = doc.ActiveLayer;
            }

            int anzKonvertierterObjekte = 0;

            // A single ByLayer colour instance is assigned to every converted basic figure.
            vdColor pColor = new vdColor() { ByLayer = true };

            foreach (vdFigure entity in auswahl)
            {
                // When nichtNurGrundfiguren is true the type test does not matter, so figures of
                // any type are counted and moved.
                if ((entity is vdLine || entity is vdArc || entity is vdPolyline || entity is vdCircle) | nichtNurGrundfiguren)
                {
                    entity.Layer = zlayer;
                    if (!nichtNurGrundfiguren)
                    {
                        entity.PenColor = pColor;
                    }
                    anzKonvertierterObjekte++;
                }
            }

            // The silent mode suppresses only the messages; the redraw below still runs.
            if (!stummmodusBzglMeldung)
            {
                if (anzKonvertierterObjekte == 0)
                {
                    MsgBox.Show(SprachenMgr.Uebersetzung(244, "Es wurden keine Objekte konvertiert!", false), thema);
                }
                else
                {
                    // The count goes into the fallback text and is also passed separately as a
                    // formatted string for the translated message.
                    MsgBox.Inform(BamSprache.Uebersetzung(246, $"Es wurde(n) {anzKonvertierterObjekte} Objekt(e) konvertiert!", true, anzKonvertierterObjekte.ToZeichenfolge()), thema);
                }

            }

            doc.Redraw(true);

            return true;
        }

        /// <summary>
        /// Sets the Deleted flag on each figure. The selection is disposed only when deleting and
        /// the flag is Bool.True, so un-deleting never disposes it.
        /// </summary>
        public static void SetDeleted(this vdSelection sel, bool deleted = true, Bool disposeCollectionIfDeleted = Bool.False)
        {
            foreach (vdFigure figure in sel)
            {
                figure.Deleted = deleted;
            }

            if (deleted && disposeCollectionIfDeleted == Bool.True)
            {
                if (sel != null)
                {
                    sel.Dispose();
                }
            }
        }

        /// <summary>
        /// Flags as deleted each polyline with more than 1000 vertices or with any vertex beyond
        /// plus or minus 1e10 in x or y. Returns whether any polyline was flagged. Flagged
        /// polylines stay in the selection.
        /// </summary>
        public static bool EraseFantom(this vdSelection sel)
        {
            bool grabGefunden = false;
            double fantomGrenze = 10000000000;

            foreach (vdPolyline pl3 in sel)
            {
                // A polyline with more than 1000 vertices is already marked here, so it is deleted
                // on its first vertex without any coordinate test.
                bool polyIstFantom = pl3.VertexList.Count > 1000;
                foreach (gPoint vtx in pl3.VertexList)
                {
                    if (vtx.x < (fantomGrenze * -1))
                    { polyIstFantom = true; }

                    if (vtx.y < (fantomGrenze * -1))
                    { polyIstFantom = true; }

                    if (vtx.x > fantomGrenze)
                    { polyIstFantom = true; }

                    if (vtx.y > fantomGrenze)
                    { polyIstFantom = true; }

                    if (polyIstFantom)
                    {
                        pl3.Deleted = true;
                        grabGefunden = true;
                        // Once a polyline is flagged, its remaining vertices are not checked.
                        break;
                    }
                }
            }

            return grabGefunden;
        }


        /// <summary>
        /// Removes matching items in place. The index advances only for kept items because RemoveAt
        /// shifts the next item into slot k. For example, with A, B, C where A and B match: A is
        /// removed at 0, B then sits at 0 and is removed, and C is kept.
        /// </summary>
        internal static void RemoveItems(this vdSelection nbbSgrpn, Func<vdFigure, bool> bedingungZumEntfernen)
        {
            for (int k = 0; k < nbbSgrpn.Count;)
            {
                if (bedingungZumEntfernen(nbbSgrpn[k]))
                {
                    nbbSgrpn.RemoveAt(k);
                }
                else
                {
                    k++;
                }
            }
        }

        /// <summary>
        /// The new figure takes the same position. The old figure leaves the selection but stays in
        /// the document unless deleteReplaced flags it.
        /// </summary>
        internal static void ReplaceAt(this vdSelection sel, int i, vdFigure neu, bool deleteReplaced = false)
        {
            vdFigure old = sel[i];
            sel.RemoveAt(i);
            sel.InsertAt(i, neu);
            if (deleteReplaced)
            {
                old.Deleted = true;
            }
        }

        /// <summary>
        /// Returns the first polyline whose "Ty" extended string property equals "Frame", or null.
        /// Non-polylines are skipped.
        /// </summary>
        public static vdPolyline OutherFrame(this vdSelection sel)
        {
            foreach (var item in sel)
            {
                vdPolyline pl = item as vdPolyline;
                if (pl != null)
                {
                    if (pl.GetXPropStr("Ty", "") == "Frame")
                        return pl;
                }
            }

            return null;
        }

        /// <summary>
        /// Looks only among the block's reference objects and returns the first insert that points
        /// back to this block. Returns null for a null block or when there are no references.
        /// </summary>
        public static vdInsert GetFirstInsert(this vdBlock btr)
        {
            if (btr == null) return null;

            var references = btr.GetReferenceObjects();
            if (references == null || references.Length == 0) return null;

            foreach (var obj in references)
            {
                if (obj is vdInsert ins && ins.Block == btr)
                    return ins;
            }

            return null;
        }

        /// <summary>
        /// Being an iterator, it does nothing until enumerated. Only the active layout's top-level
        /// entities are scanned, so inserts nested in other blocks are not returned.
        /// </summary>
        public static IEnumerable<vdInsert> Inserts(this vdBlock block, bool ignoreDeleted = true)
        {
            if (block == null) yield break;

            foreach (var obj in block.Document.ActiveLayOut.Entities)
            {
                if (obj is vdInsert ins)
                {
                    if (ins.Block != block) continue;
                    if (ignoreDeleted && ins.Deleted) continue;
                    yield return ins;
                }
            }

            yield break;
        }

        /// <summary>
        /// Depth-first, it yields every T in the block, descending into nested blocks and into the
        /// blocks that inserts reference. An insert that is itself a T is yielded and its block
        /// contents follow. A block reached through two inserts contributes its entities twice.
        /// </summary>
        public static IEnumerable<T> EnumerateAllEntities<T>(this vdBlock block) where T : IvdFigure
        {
            if (block == null) yield break; 

            foreach(var entity in block.Entities)
            {
                if (entity is T item)
                    yield return item;

                if (entity is vdBlock subBlock)
                {
                    foreach (var subItem in subBlock.EnumerateAllEntities<T>())
                        yield return subItem;
                }


                if (entity is vdInsert ins)
                {
                    foreach (var subItem in ins.Block.EnumerateAllEntities<T>())
                        yield return subItem;
                }

            }
        }

        public static void Move(this vdInsert blk, gPoint pickpoint, Vector weg)
        {
            // The translation combines the insertion-point-to-pickpoint vector with weg, so the
            // insert shifts by both.
            var bewegung = blk.InsertionPoint.VectorTo(pickpoint, false) + weg;
            using (Matrix trMat = new Matrix())
            {
                trMat.TranslateMatrix(bewegung);
                blk.Transformby(trMat);
            }
        }

        /// <summary>
        /// bewegt ein Insert von pickpoin nach destination
        /// </summary>
        internal static void Move(this vdInsert blk, gPoint pickpoint, gPoint destination)
        {
            // Unlike the other overload, the insertion point plays no part. Only the
            // pickpoint-to-destination vector is applied, and both it and the matrix are disposed
            // afterwards.
            using (var vectorToDestination = pickpoint.VectorTo(destination, false))
            using (Matrix trMat = new Matrix())
            {
                trMat.TranslateMatrix(vectorToDestination);
                blk.Transformby(trMat);
            }
        }

        /// <summary>
        /// Clones the insert, with copyOwner possibly null, and translates only the clone by weg;
        /// the original keeps its position. The clone is returned from inside the using, which
        /// disposes only the matrix.
        /// </summary>
        public static vdInsert Copy (this vdInsert ins, Vector weg, vdDocument copyOwner = null)
        {
            vdInsert copyIns = ins.Clone(copyOwner) as vdInsert;
            using (Matrix trMat = new Matrix())
            {
                trMat.TranslateMatrix(weg);
                copyIns.Transformby(trMat);

                return copyIns;
            }
        }

        /// <summary>
        /// Moves closed or nearly closed polylines that have vertices into a new collection and
        /// removes them from sel. The remaining figures are then joined by ToPolyline into at most
        /// one more polyline, which is appended to the result and need not be closed.
        /// </summary>
        public static vdEntities GeschlossenePolylinienExtrahieren(this vdSelection sel)
        {
            vdEntities geschlossenePoly = new vdEntities() { };
            // The whole selection size is an upper bound for the polylines collected.
            geschlossenePoly.EnsureCapacity(sel.Count);

            //geschlossene Pli werden extrahiert und geschlossene aus der Auswahl entfernt
            for (int i = 0; i < sel.Count;)
            {
                if (sel[i] is vdPolyline plTmp && plTmp.VertexList.Count > 0 && plTmp.IsVollOrFastGeschlossen())
                {
                    geschlossenePoly.Add(plTmp);
                    sel.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }

            // Joining is attempted only when something is left. ToPolyline returns null when no
            // polyline, line or arc remains.
            if (sel.Count > 0)
            {
                vdPolyline abschlussLinie;
                abschlussLinie = sel.ToPolyline();
                if (!abschlussLinie.IsNullOrEmpty())
                {
                    geschlossenePoly.AddItem(abschlussLinie);
                }
            }

            return geschlossenePoly;
        }

        /// <summary>
        /// Forwards to AddItem unchanged, with the default check mode when none is given.
        /// </summary>
        public static void AddEntity(this vdSelection sel, vdFigure fig, bool checkExisting = false, vdSelection.AddItemCheck checking = default(vdSelection.AddItemCheck))
        {
            sel.AddItem(fig, checkExisting, checking);
        }  

        /// <summary>
        /// Flattens a block into the selection, including the inserts themselves and the contents
        /// of the blocks they reference. blockRecursionContainer records each expanded block, so a
        /// block is expanded at most once per container. This stops self-referencing chains, and a
        /// block inserted twice adds its entities only once.
        /// </summary>
        internal static void AddBlockEntities(this vdSelection containerBlockentities, vdBlock block, vdPrimariesList blockRecursionContainer)
        {

            if (blockRecursionContainer.FindItem(block))
            {
                return;
            }

            blockRecursionContainer.AddItem(block);
            

            foreach (vdFigure item in block.Entities)
            {
                containerBlockentities.Add(item);

                vdInsert insert;
                insert = item as vdInsert;
                if (insert != null)
                {
                    containerBlockentities.AddBlockEntities(insert.Block, blockRecursionContainer);
                }
            }


        }

        /// <summary>
        /// Unlike AddBlockEntities, this follows only nested vdBlock entities, not inserts, and
        /// keeps no visited list.
        /// </summary>
        internal static void AddEntitiesFrom<T> ( this vdSelection container, vdBlock block) where T : vdFigure
        {
            if (block == null) return;

            foreach (var entity in block.Entities)
            {
                if (entity is T item)
                {
                    container.Add(item);
                }

                if (entity is vdBlock subBlock)
                {
                    container.AddEntitiesFrom<T>(subBlock);
                }

            }
        }


        /// <summary>
        /// Linear search by reference equality; returns -1 when the figure is absent.
        /// </summary>
        public static int GetObjectIndex(this vdSelection sel, vdFigure obj)
        {
            int ii = 0;

            foreach (var item in sel)
            {
                if (obj == item)
                { return ii; }
                ii++;
            }

            return -1;
        }

        /// <summary>
        /// Gibt die kleinste Polyline zurück, die den übergebene Polyline beinhaltet
        /// </summary>
        public static vdPolyline GetSmallestConatinerPli(this vdSelection sel, vdPolyline poly)
        {
            // Takes one point inside poly and, among the other polylines, keeps the one containing
            // that point with the smallest absolute area. The 1e40 start means no candidate yet,
            // and the result is null when none contains the point. Abs keeps the comparison
            // independent of any sign Area returns.
            double kleinsteFlaeche = 1e40d;
            vdPolyline smallestPl = null;

            var pt = poly.PunktDrinnen();
            foreach (vdPolyline candidate in sel)
            {
                if (candidate != poly)
                {
                    if (pt.IsInside(candidate))
                    {
                        double raumflaeche = Math.Abs(candidate.Area());
                        if (raumflaeche < kleinsteFlaeche)
                        {
                            smallestPl = candidate;
                            kleinsteFlaeche = raumflaeche;
                        }
                    }
                }
            }

            return smallestPl;
        }

        /// <summary>
        /// Returns the first insert whose block carries the name. Otherwise each insert is searched
        /// up to anzahlUntergeordneteSuche levels down, and 0 checks only top-level inserts. For
        /// example, at depth 2, pass one calls GetSubInsertion on the insert itself and pass two on
        /// every insert directly inside its block.
        /// </summary>
        internal static vdInsert GetInsertion(this vdSelection sel, string blockname, int anzahlUntergeordneteSuche= 0)
        {
            foreach (vdFigure obj in sel)
            {
                vdInsert insert = obj as vdInsert;
                if (insert != null)
                {
                    if (insert.Block.Name == blockname)
                        return insert;


                    // Each pass searches the children of the inserts one level further down.
                    List<vdInsert> ebene = [insert];
                    for (int i = anzahlUntergeordneteSuche; i > 0 && ebene.Count > 0; i--)
                    {
                        foreach (var ins in ebene)
                            if (ins.GetSubInsertion(blockname) is vdInsert sub)
                                return sub;

                        // The next level is made of the inserts found directly in the current
                        // level's blocks.
                        ebene = ebene.SelectMany(ins => ins.Block.Entities.OfType<vdInsert>()).ToList();
                    }

                }
                
            }

            return null;
        }

        /// <summary>
        /// Picks a seed in priority order: the first polyline as a temporary copy, else the first
        /// line as a two-vertex polyline, else the first arc copy. Without any of these it returns
        /// null and changes nothing. Figures joined to the seed within 0.01 are flagged deleted,
        /// updated and removed from sel, and the returned polyline is not added to any document
        /// here.
        /// </summary>
        public static vdPolyline ToPolyline(this vdSelection sel)
        {
            vdPolyline pl = null;
            vdFigure firstSingle = null;
            foreach (vdFigure item in sel)
            {
                vdPolyline plSingle;
                plSingle = item as vdPolyline;
                if (plSingle != null)
                {
                    pl = plSingle.GetTmpCopy();
                    firstSingle = item;
                    break;
                }
            }

            if (pl == null)
            {
                foreach (vdFigure item in sel)
                {
                    vdLine plSingle;
                    plSingle = item as vdLine;
                    if (plSingle != null)
                    {
                        pl = new vdPolyline();
                        pl.AppendVertex(plSingle.StartPoint);
                        pl.AppendVertex(plSingle.EndPoint);
                        firstSingle = item;
                        break;
                    }
                }
            }

            if (pl == null)
            {
                foreach (vdFigure item in sel)
                {
                    vdArc plSingle;
                    plSingle = item as vdArc;
                    if (plSingle != null)
                    {
                        pl = plSingle.GetTmpCopy();
                        firstSingle = item;
                        break;
                    }
                }
            }

            if (pl == null)
            {
                return null;
            }

            
            // The seed leaves the selection before joining so it is not joined with itself, and
            // its original is flagged deleted.
            sel.RemoveItem(firstSingle);
            firstSingle.Deleted = true;


            vdEntities joinee = pl.JoinEntities(sel, 0.01);
            foreach (vdFigure item in joinee)
            {
                item.Deleted = true;
                item.Update();
                sel.RemoveItem(item);
            }


            return pl;
        }

        internal static void Scale(this vdSelection sel, gPoint basePointPt_WCS, double faktorX, double factorY, double factorZ = 1)
        {
            //skalieren 
            Matrix scaleMatrix = new Matrix();
            // Translating to the base point, scaling, then translating back keeps the base point
            // fixed. With base (10,0) and factor 2, the point (12,0) goes to (2,0), then (4,0),
            // then (14,0).
            scaleMatrix.TranslateMatrix(-1d * basePointPt_WCS);
            scaleMatrix.ScaleMatrix(faktorX, factorY, factorZ);
            scaleMatrix.TranslateMatrix(basePointPt_WCS);

            sel.Transformby(scaleMatrix);
        }
    }
}
