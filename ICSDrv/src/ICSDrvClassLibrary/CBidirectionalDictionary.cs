/*
 * Keeps a forward and a reverse dictionary holding the same pairs, so an entry can be found from
 * its key or from its value; Add is the only method that changes them, which keeps both maps the
 * same size.
 */
using System.Collections;
using System.Collections.Generic;

namespace ICSDrvClassLibrary
{
  /// <summary>
  /// Dictionary that is looked up in both directions: by key (TryGetValue) and by value (TryGetKey).
  /// Each key and each value must appear once.
  /// </summary>
  public class CBidirectionalDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
  {
    private readonly Dictionary<TKey, TValue> forward = new Dictionary<TKey, TValue>();
    private readonly Dictionary<TValue, TKey> reverse = new Dictionary<TValue, TKey>();

    public void Add(TKey key, TValue value)
    {
      // A duplicate key throws here, before the reverse map is touched.
      forward.Add(key, value);
      reverse.Add(value, key);
    }

    public bool TryGetValue(TKey key, out TValue value) { return forward.TryGetValue(key, out value); }

    public bool TryGetKey(TValue value, out TKey key) { return reverse.TryGetValue(value, out key); }

    /// <summary>
    /// Throws KeyNotFoundException for a missing key; there is no setter, so a pair cannot be
    /// replaced.
    /// </summary>
    public TValue this[TKey key] { get { return forward[key]; } }

    public bool ContainsKey(TKey key) { return forward.ContainsKey(key); }

    /// <summary>
    /// Uses the reverse map, so this is a hash lookup and not a scan of the values.
    /// </summary>
    public bool ContainsValue(TValue value) { return reverse.ContainsKey(value); }

    public int Count { get { return forward.Count; } }

    public IEnumerable<TKey> Keys { get { return forward.Keys; } }

    public IEnumerable<TValue> Values { get { return forward.Values; } }

    /// <summary>
    /// Enumerates the forward map, so foreach sees key-value pairs.
    /// </summary>
    public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() { return forward.GetEnumerator(); }

    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
  }
}
