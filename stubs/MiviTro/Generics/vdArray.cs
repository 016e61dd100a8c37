// Stands in for the outside CAD component MiviTro: its generic list vdArray<T>.
using System.Collections;
using MiviTro.Professional.vdCollections;

namespace MiviTro.Generics
{
    /// <summary>Storage of a vdArray; a wrapper collection (vdSelection.mList, ...) shares it with its inner list.</summary>
    public sealed class ArrayStore<T>
    {
        internal T[] items = new T[4];
        internal int count;
    }

    /// <summary>Growing array list whose raw array is reachable through <see cref="ArrayItems"/>.</summary>
    public class vdArray<T> : IvdObjectCollection, IvdObjectCollectionAddItem, IEnumerable<T>, IDisposable
    {
        internal ArrayStore<T> mStore = new ArrayStore<T>();

        public vdArray() { }
        public vdArray(int capacity) { EnsureCapacity(capacity); }

        /// <summary>Makes this list and <paramref name="other"/> use one storage.</summary>
        protected void ShareStoreWith(vdArray<T> other) => other.mStore = mStore;

        public T[] ArrayItems => mStore.items;
        public int Count => mStore.count;

        public virtual T this[int index]
        {
            get
            {
                if ((uint)index >= (uint)mStore.count) throw new ArgumentOutOfRangeException(nameof(index));
                return mStore.items[index];
            }
            set
            {
                if ((uint)index >= (uint)mStore.count) throw new ArgumentOutOfRangeException(nameof(index));
                T old = mStore.items[index];
                mStore.items[index] = value;
                OnRemoved(old);
                OnAdded(value);
            }
        }

        /// <summary>Called after an item came in (for the name and id dictionaries of derived lists).</summary>
        protected virtual void OnAdded(T item) { }
        /// <summary>Called after an item went out.</summary>
        protected virtual void OnRemoved(T item) { }
        protected virtual void OnCleared() { }

        public void EnsureCapacity(int capacity)
        {
            if (capacity <= mStore.items.Length) return;
            int n = Math.Max(capacity, mStore.items.Length * 2);
            Array.Resize(ref mStore.items, n);
        }

        public virtual void Add(T item)
        {
            EnsureCapacity(mStore.count + 1);
            mStore.items[mStore.count++] = item;
            OnAdded(item);
        }

        public virtual bool AddItem(T item)
        {
            Add(item);
            return true;
        }

        public void AddRange(IEnumerable<T> items)
        {
            foreach (T item in items.ToArray()) Add(item);
        }

        public virtual void InsertAt(int index, T item)
        {
            if (index < 0) index = 0;
            if (index > mStore.count) index = mStore.count;
            EnsureCapacity(mStore.count + 1);
            Array.Copy(mStore.items, index, mStore.items, index + 1, mStore.count - index);
            mStore.items[index] = item;
            mStore.count++;
            OnAdded(item);
        }

        public virtual void RemoveAt(int index)
        {
            if ((uint)index >= (uint)mStore.count) return;
            T old = mStore.items[index];
            Array.Copy(mStore.items, index + 1, mStore.items, index, mStore.count - index - 1);
            mStore.count--;
            mStore.items[mStore.count] = default;
            OnRemoved(old);
        }

        public void RemoveLast()
        {
            if (mStore.count > 0) RemoveAt(mStore.count - 1);
        }

        public virtual bool RemoveItem(T item)
        {
            int i = GetIndex(item);
            if (i < 0) return false;
            RemoveAt(i);
            return true;
        }

        public virtual void RemoveAll()
        {
            Array.Clear(mStore.items, 0, mStore.count);
            mStore.count = 0;
            OnCleared();
        }

        public int GetIndex(T item)
        {
            var cmp = EqualityComparer<T>.Default;
            for (int i = 0; i < mStore.count; i++)
                if (cmp.Equals(mStore.items[i], item)) return i;
            return -1;
        }

        public virtual bool FindItem(T item) => GetIndex(item) >= 0;

        public void Reverse() => Array.Reverse(mStore.items, 0, mStore.count);

        /// <summary>Sorts the items by the given keys (one key per item, ascending).</summary>
        public void SortByKeys(double[] keys)
        {
            int n = Math.Min(keys.Length, mStore.count);
            double[] k = new double[n];
            Array.Copy(keys, k, n);
            Array.Sort(k, mStore.items, 0, n);
        }

        public void swap(T a, T b)
        {
            int i = GetIndex(a), j = GetIndex(b);
            if (i < 0 || j < 0) return;
            (mStore.items[i], mStore.items[j]) = (mStore.items[j], mStore.items[i]);
        }

        public T[] ToArray()
        {
            T[] r = new T[mStore.count];
            Array.Copy(mStore.items, r, mStore.count);
            return r;
        }

        object IvdObjectCollection.Item(int index) => this[index];
        bool IvdObjectCollectionAddItem.AddItem(object item) => item is T t && AddItem(t);

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < mStore.count; i++) yield return mStore.items[i];
        }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public virtual void Dispose() { }
    }
}
