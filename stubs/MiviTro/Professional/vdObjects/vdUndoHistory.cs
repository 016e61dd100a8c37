// Stands in for the outside CAD component MiviTro: the undo history of a document.
using System.Reflection;
using System.Xml.Linq;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdPrimaries;
using MiviTro.Serialize;

namespace MiviTro.Professional.vdObjects
{
    /// <summary>
    /// Undo history. A step keeps the drawing as it was before a change: the figure lists of the model, the layouts
    /// and the blocks, and the fields of their figures. A group (StoreUndoGroup(true) ... (false), the command
    /// action's Undo("begin") ... Undo("end"), every command of the document) makes one step; changes made outside
    /// any group since the last step make a step of their own. Undo and redo put the figures back in place (the
    /// same objects keep their identity and handle).
    /// </summary>
    public class vdUndoHistory
    {
        readonly vdDocument mDoc;
        readonly Stack<bool> mEnable = new Stack<bool>();
        readonly Stack<Zustand> mUndo = new Stack<Zustand>(), mRedo = new Stack<Zustand>();
        Zustand mStand, mGruppenstart;
        int mTiefe;

        public vdUndoHistory() { }
        internal vdUndoHistory(vdDocument doc) { mDoc = doc; }

        public bool Enabled => mEnable.Count == 0 || mEnable.Peek();
        public void PushEnable(bool enable) => mEnable.Push(enable);
        public void PopEnable() { if (mEnable.Count > 0) mEnable.Pop(); }

        public void Clear()
        {
            mUndo.Clear(); mRedo.Clear();
            mStand = mGruppenstart = null;
            mTiefe = 0;
        }

        /// <summary>Begins (true) or ends (false) an undo group; groups nest, the outermost one makes the step.</summary>
        public void StoreUndoGroup(bool begin)
        {
            if (mDoc == null) return;
            if (begin)
            {
                if (mTiefe++ > 0) return;
                mGruppenstart = Zustand.Von(mDoc);
                Nachtragen(mGruppenstart);
                return;
            }
            if (mTiefe == 0 || --mTiefe > 0) return;
            var start = mGruppenstart;
            mGruppenstart = null;
            var jetzt = Zustand.Von(mDoc);
            if (start != null && Enabled && !start.Gleich(jetzt)) { mUndo.Push(start); mRedo.Clear(); }
            mStand = jetzt;
        }

        /// <summary>Changes made outside a group since the last step become a step of their own.</summary>
        void Nachtragen(Zustand jetzt)
        {
            if (mStand != null && Enabled && !mStand.Gleich(jetzt)) { mUndo.Push(mStand); mRedo.Clear(); }
            mStand = jetzt;
        }

        internal bool Undo() => Schritt(mUndo, mRedo);
        internal bool Redo() => Schritt(mRedo, mUndo);

        bool Schritt(Stack<Zustand> von, Stack<Zustand> nach)
        {
            if (mDoc == null) return false;
            // A group still open here was left by a command that broke off: it ends now.
            if (mTiefe > 0) { mTiefe = 1; StoreUndoGroup(false); }
            var jetzt = Zustand.Von(mDoc);
            Nachtragen(jetzt);
            if (von.Count == 0) return false;
            var ziel = von.Pop();
            nach.Push(jetzt);
            ziel.Herstellen(mDoc);
            mStand = ziel;
            mDoc.IsModified = true;
            return true;
        }

        /// <summary>The figure lists and the fields of every figure at one moment.</summary>
        sealed class Zustand
        {
            readonly List<(vdEntities liste, vdFigure[] figuren)> mListen = new();
            readonly List<(vdFigure figur, XElement felder)> mFiguren = new();
            readonly List<object> mRefs = new();

            internal static Zustand Von(vdDocument doc)
            {
                var z = new Zustand();
                var s = new Serializer(new XElement("undo"), z.mRefs);
                var gesehen = new HashSet<vdFigure>(ReferenceEqualityComparer.Instance);
                foreach (var liste in doc.AllEntityLists())
                {
                    var figuren = liste.ToArray();
                    z.mListen.Add((liste, figuren));
                    foreach (var f in figuren)
                        if (f != null && gesehen.Add(f)) z.mFiguren.Add((f, VdclFormat.WriteObject(f, s)));
                }
                return z;
            }

            internal bool Gleich(Zustand z)
            {
                if (mListen.Count != z.mListen.Count || mFiguren.Count != z.mFiguren.Count || mRefs.Count != z.mRefs.Count) return false;
                for (int i = 0; i < mListen.Count; i++)
                    if (mListen[i].liste != z.mListen[i].liste || !mListen[i].figuren.SequenceEqual(z.mListen[i].figuren, ReferenceEqualityComparer.Instance)) return false;
                for (int i = 0; i < mFiguren.Count; i++)
                    if (mFiguren[i].figur != z.mFiguren[i].figur || !XNode.DeepEquals(mFiguren[i].felder, z.mFiguren[i].felder)) return false;
                for (int i = 0; i < mRefs.Count; i++)
                    if (!ReferenceEquals(mRefs[i], z.mRefs[i])) return false;
                return true;
            }

            internal void Herstellen(vdDocument doc)
            {
                foreach (var (liste, figuren) in mListen)
                {
                    liste.RemoveAll();
                    foreach (var f in figuren) liste.Add(f);
                }
                var ds = new DeSerializer(doc, mRefs);
                foreach (var (figur, felder) in mFiguren)
                    FelderUebernehmen(figur, VdclFormat.ReadObject(felder, ds, null));
            }

            /// <summary>Copies the fields of <paramref name="quelle"/> (read from the step) into the figure, all but its handle, document and event handlers.</summary>
            static void FelderUebernehmen(vdPrimary ziel, vdPrimary quelle)
            {
                for (var t = ziel.GetType(); t != null && t != typeof(vdObject); t = t.BaseType)
                    foreach (var feld in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (typeof(Delegate).IsAssignableFrom(feld.FieldType) || (t == typeof(vdPrimary) && feld.FieldType == typeof(vdDocument))) continue;
                        feld.SetValue(ziel, feld.GetValue(quelle));
                    }
                ziel.Update();
            }
        }
    }
}
