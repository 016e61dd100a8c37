/*
 * Provides small fixed-capacity lists as value types: ListBis2 keeps up to two items in two
 * fields, and ListBis4 keeps up to four in an inline array with a separate count. Operations such
 * as Reversed, RemovedAt, RemoveAllWhere and TryAdd return a new value and leave the source
 * unchanged. Indexers check against the stored length rather than the storage size. Enumeration
 * stops at that length, so slots past it stay hidden.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Melmeren
{
    /// <summary>
    /// The default value is the empty list, since Length is then 0; Item2 only counts when Length
    /// is 2.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    public readonly struct ListBis2<T> : System.Collections.Generic.IEnumerable<T>
    {
        private readonly T Item1, Item2;
        public readonly byte Length;

        #region Konstruktoren
        public ListBis2(T item1)
        {
            Item2 = default;
            this.Item1 = item1;
            this.Length = 1;
        }
        public ListBis2(in T item1, in T item2)
        {
            this.Item1 = item1;
            this.Item2 = item2;
            this.Length = 2;
        }
        #endregion

        #region Erzeugung

        /// <summary>
        /// Takes at most the first two items. A five-item list gives Item1 = items[0], Item2 =
        /// items[1] and Length 2, and the rest is dropped. Input for which IsNullOrEmpty holds
        /// yields the empty default.
        /// </summary>
        public static ListBis2<T> Selekt(System.Collections.Generic.IList<T> items)
        {
            if (items.IsNullOrEmpty())
                return default;

            if (items.Count == 1)
                return new(items[0]);

            T a = items[0];
            T b = items[1];
            return new(in a, in b);
        }
        public static ListBis2<T> Create(T item1, T item2) => new(in item1, in item2);
        #endregion
        #region Indexer

        /// <summary>
        /// Checks the index against Length before choosing a field. With Length 1, N0 gives Item1,
        /// while any index whose int value is 1 or more throws.
        /// </summary>
        public T this[BinaryNumSys index] => (int)index < Length ? index is BinaryNumSys.N0 ? Item1 : Item2 : throw new System.ArgumentOutOfRangeException(index.ToString());
        /// <summary>
        /// Returns a writable reference into the readonly fields via Unsafe.AsRef. Index 0 maps to
        /// Item1, and any other index below Length maps to Item2.
        /// </summary>
        public ref T AsRef(int index)
        {
            if (index >= Length) throw new System.ArgumentOutOfRangeException(index.ToString());

            return ref index is 0 ? ref Unsafe.AsRef(in Item1)
            : ref Unsafe.AsRef(in Item2);
        }
        #endregion
        #region Eigenschaften

        public bool IsEmpty => Length == 0;
        #endregion
        #region Wiederverwendungsumformgedöns

        public T[] ToArray()
        {
            T[] result = new T[Length];
            if (Length > 0) result[0] = Item1;
            if (Length > 1) result[1] = Item2;
            return result;
        }

        public System.Collections.Generic.List<T> ToList()
        {
            System.Collections.Generic.List<T> list = new((int)Length);

            for (BinaryNumSys i = BinaryNumSys.N0; (int)i < Length; i++)
            {
                list.Add(this[i]);
            }

            return list;
        }

        /// <summary>
        /// <see langword="default"/>, falls <see cref="IsEmpty"/> wahr.
        /// </summary>
        public System.Span<T> AsSpan() => Length >= 1 ? MemoryMarshal.CreateSpan(ref AsRef(0), Length) : default;

        #endregion

        /// <summary>
        /// Like any iterator in a struct, it reads from a copy of the struct taken when the method
        /// is called, and it stops at Length.
        /// </summary>
        public System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            BinaryNumSys i = BinaryNumSys.N0;
            while ((int)i < Length)
            {
                yield return this[i];
                i++;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            BinaryNumSys i = BinaryNumSys.N0;
            while ((int)i < Length)
            {
                yield return this[i];
                i++;
            }
        }

        public ListBis2<T> Reversed()
            => Length >= 2 ? new(in this.Item2, in this.Item1) : this;

        public ListBis2<T> RemovedAt(BinaryNumSys index)
            => Length is 1 && index is 0 ? default : new(this[Enum_.Flipped(index)]);

        internal ListBis2<T> RemoveAllWhere(System.Func<T, bool> predicate)
        {
            if (Length is 0)
                return default;

            if (Length is 1)
                return predicate(this.Item1) ? default : this;

            // Each item is tested once before choosing. A predicate true only for Item1 gives a
            // one-item list holding Item2, and true for both gives the empty default.
            bool yes1 = predicate(this.Item1), yes2 = predicate(this.Item2);

            return (yes1 && yes2) ? default : yes1 ? new(Item2) : yes2 ? new(this.Item1) : this;
        }
        /// <summary>
        /// Appends by building a new value: an empty list gives one item, and a one-item list gives
        /// two items with item second.
        /// </summary>
        public bool TryAdd(T item, out ListBis2<T> all)
        {
            if (Length is 0)
            {
                all = new(item);
                return true;
            }
            else if (Length is 1)
            {
                all = new(in this.Item1, in item);
                return true;
            }

            // A full list returns false and leaves all uninitialized, so callers must not read it
            // in that case.
            Unsafe.SkipInit(out all);
            return false;
        }
    }



    /// <summary>
    /// Liste mit höchstens vier Elementen; <see cref="ListBis4{T}.Count"/> kann von 0 bis 4 variieren.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public readonly struct ListBis4<T>:System.Collections.Generic.IEnumerable<T>
    {
        /// <summary>
        /// Four slots of storage, of which only the first Count belong to the list; the per-item
        /// constructors leave the remaining slots at default.
        /// </summary>
        private readonly InlineArray4<T> _items;
        public readonly int Count;
        const int MaxCount = 4;

        #region Konstruktoren

        /// <summary>
        /// Count is the count argument cast to int, so slots of items beyond it are hidden from the
        /// indexer and the enumerator.
        /// </summary>
        public ListBis4(InlineArray4<T> items, QuinaryNumSys count = QuinaryNumSys.N4)
        {
            this._items = items;
            Count = (int)count;
        }

        public ListBis4(in T platz0)
        {
            _items = default;
            _items[0] = platz0;
            Count = 1;
        }

        public ListBis4(in T platz0, in T platz1)
        {
            _items = default;
            _items[0] = platz0;
            _items[1] = platz1;

            Count = 2;
        }

        public ListBis4(in T platz0, in T platz1, in T platz2)
        {
            _items = default;
            _items[0] = platz0;
            _items[1] = platz1;
            _items[2] = platz2;
            Count = 3;
        }

        public ListBis4(in T platz0, in T platz1, in T platz2, in T platz3)
        {
            _items = default;
            _items[0] = platz0;
            _items[1] = platz1;
            _items[2] = platz2;
            _items[3] = platz3;
            Count = 4;
        }
        #endregion

        #region Indexer


        public T this[int index]
        {
            get
            {
                // Rejects negative indexes and any at or above Count, even though the storage has
                // four slots; with Count 2, index 2 throws.
                if (index < 0 || index >= Count)
                    throw new System.ArgumentOutOfRangeException(nameof(index));

                return _items[index];
            }
        }

        public System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return _items[i];
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        #endregion

    }
}
