/*
 * Provides one shared, always-empty, read-only IItemSet<T>. Reads return empty, -1, false or
 * default results; adding, inserting or replacing throws NotSupportedException, while Clear and
 * Remove quietly do nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
using Xbim.Common;


namespace ZalreTix
{
    // Внутренний класс: безопасная пустая коллекция
    internal sealed class EmptyItemSet<T>
        : IItemSet<T>,
            IExpressEnumerable{

        /// <summary>
        /// The constructor is private, so every use of EmptyItemSet&lt;T&gt; for a given T shares
        /// this one object.
        /// </summary>
        public static readonly EmptyItemSet<T> Instance = new EmptyItemSet<T>();

        private EmptyItemSet() { }

        // --- ICollection<T> ---
        public int Count => 0;

        public bool IsReadOnly => true;

        // --- INotifyCollectionChanged ---
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Neither event is ever raised, because the contents never change.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        // --- IItemSet ---
        public IPersistEntity OwningEntity => null;

        // --- IList ---
        public T this[int index]
        {
            // Every index is out of range for an empty set, so any read throws.
            get => throw new IndexOutOfRangeException();
            set => throw new NotSupportedException("Collection is read-only.");
        }

        public void Add(T item) =>
            throw new NotSupportedException("Collection is empty and read-only.");

        /// <summary>
        /// Clearing an empty set already gives the requested result, so it succeeds without
        /// throwing.
        /// </summary>
        public void Clear() { }

        public bool Contains(T item) => false;

        public void CopyTo(T[] array, int arrayIndex) { }

        public IEnumerator<T> GetEnumerator()
        {
            // The enumerator ends on its first MoveNext.
            yield break;
        }

        public int IndexOf(T item) => -1;

        public void Insert(int index, T item) =>
            throw new NotSupportedException("Collection is empty and read-only.");

        public bool Remove(T item) => false;

        public void RemoveAt(int index) =>
            throw new NotSupportedException("Collection is empty and read-only.");

        System.Collections.IEnumerator
          System.Collections.IEnumerable.GetEnumerator() =>
          GetEnumerator();

        public T GetAt(int index)
        {
            throw new IndexOutOfRangeException();
        }

        public void AddRange(IEnumerable<T> values)
        {
            throw new NotSupportedException("Collection is empty and read-only.");
        }

        public T FirstOrDefault(Func<T, bool> predicate)
        {
            // No element can match, so the predicate is never called and default(T) is returned,
            // e.g. null for reference types or 0 for int.
            return default(T);
        }

        public TF FirstOrDefault<TF>(Func<TF, bool> predicate) where TF : T
        {
            return default(TF);
        }

        public IEnumerable<TW> Where<TW>(Func<TW, bool> predicate) where TW : T
        {
            // Returns an empty collection without calling the predicate.
            return [];
        }
    }
}
