using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Tools.CollectionsT
{
    /// <summary>
    /// Nur lesbares Wörterbuch, absteigend nach Schlüssel sortiert; null ist als Schlüssel erlaubt,
    /// kommt als kleinster Schlüssel zuletzt und gilt als "alle übrigen": der Indexer liefert für
    /// einen fehlenden Schlüssel den Wert zu null, fehlt auch der, default.
    /// </summary>
    public class NullableReverseSortedDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        private readonly List<KeyValuePair<TKey, TValue>> eintraege;

        public NullableReverseSortedDictionary(IEnumerable<KeyValuePair<TKey, TValue>> eintraege)
        {
            this.eintraege = eintraege.OrderByDescending(x => x.Key, Comparer<TKey>.Default).ToList();
        }

        public TValue this[TKey schluessel]
        {
            get
            {
                var cmp = EqualityComparer<TKey>.Default;
                foreach (var e in eintraege)
                    if (cmp.Equals(e.Key, schluessel)) return e.Value;
                foreach (var e in eintraege)
                    if (e.Key == null) return e.Value;
                return default(TValue);
            }
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => eintraege.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
