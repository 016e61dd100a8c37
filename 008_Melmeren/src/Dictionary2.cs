/*
 * Stores values under a primary key and lets them also be found through a second key that maps to
 * that primary key, so a lookup by second key costs two dictionary lookups. Add fills both maps,
 * and Clear empties both together. Count and enumeration see only the primary map. The file also
 * holds a debugger view that copies any collection into an array for display.
 */
#nullable disable

namespace Melmeren;

using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

public class Dictionary2<TKey1, TKey2, TValue> {

    readonly Dictionary<TKey1, TValue> ValueDictionary;

    /// <summary>
    /// Maps each second key to the primary key under which its value is stored in ValueDictionary.
    /// </summary>
    readonly Dictionary<TKey2, TKey1> KeysMap;

    /// Da ein internes Dictionary verwendet wird, sind die
    /// Zugriffs und Aenderungskosten dessen gleich dieses mit einem Faktor 2.
    public Dictionary2(int capacity = 0) {
        ValueDictionary = new(capacity);
        KeysMap = new(capacity);
    }
    /// Hat einen Defaultfallback und ist auf Schnelligkeit optimiert: kommt
    /// im Defaultrückgabefall nie bei herkoemmlicher Verwendung vor.
    public TValue this[TKey1 key, TValue defaultreturn = default] {
        get {
            try {
                // A missing key makes the inner dictionary throw; the empty catch turns that into
                // defaultreturn.
                return ValueDictionary[key];
            } catch {

            }
            return defaultreturn;
        }
    }
    public TValue this[TKey2 key, TValue defaultreturn = default] {
        get => TryGetValue(key, out var val) ? val : defaultreturn;
    }

    /// Hat einen Defaultfallback und ist auf Schnelligkeit optimiert: kommt
    /// im Defaultrückgabefall nie bei herkoemmlicher Verwendung vor.
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool TryGetValue([NotNull] TKey2 subKey, out TValue val) {
        // Needed because && short-circuits: if the second key is unknown, the second TryGetValue
        // never runs and val would otherwise stay unassigned.
        val = default;
        return KeysMap.TryGetValue(subKey, out TKey1 primaryKey) 
            && ValueDictionary.TryGetValue(primaryKey, out val);
    }

    public bool ContainsKey(TKey1 key) {
        return ValueDictionary.ContainsKey(key);
    }
    public bool ContainsKey(TKey2 key) {
        // Checks only the second-key map, not whether a value is stored for the mapped primary
        // key.
        return KeysMap.ContainsKey(key);
    }

    public void Add(TKey1 primaryKey, TKey2 subKey, TValue val) {
        try {
            // A duplicate primary key throws here before KeysMap is touched, and the call is
            // dropped silently; a duplicate second key throws only after the value was stored,
            // leaving that value reachable by primary key alone.
            ValueDictionary.Add(primaryKey, val);
            KeysMap.Add(subKey, primaryKey);
        } catch {
            return;
        }
    }
    /// Performance ist gut. Mit TryCatch abgesichert.
    public TValue[] CloneValues() {
        try {
            TValue[] arr;
            // Sized to the current value count so CopyTo fills it exactly; any exception yields an
            // empty array instead.
            arr = new TValue[ValueDictionary.Values.Count];
            ValueDictionary.Values.CopyTo(arr, 0);
            return arr;
        } catch {
            return [];
        }
    }
    public void Clear() {
        ValueDictionary.Clear();
        KeysMap.Clear();
    }
    public int Count => (ValueDictionary.Count);

    public IEnumerator<KeyValuePair<TKey1, TValue>> GetEnumerator() {
        return ((IEnumerable<KeyValuePair<TKey1, TValue>>)ValueDictionary).GetEnumerator();
    }
}

internal sealed class ICollectionDebugView<T> {
    private readonly System.Collections.Generic.ICollection<T> _collection;

    public ICollectionDebugView(System.Collections.Generic.ICollection<T> collection) {
        System.ArgumentNullException.ThrowIfNull(collection);
        _collection = collection;
    }

    [System.Diagnostics.DebuggerBrowsable(
        System.Diagnostics.DebuggerBrowsableState.RootHidden)]
    public T[] Items {
        // Copies the collection on every read; RootHidden makes the debugger list the elements
        // directly rather than under an Items node.
        get {
            var array = new T[_collection.Count];
            _collection.CopyTo(array, 0);
            return array;
        }
    }
}
