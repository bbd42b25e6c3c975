using System.Collections.Generic;

namespace Shared.Generics
{
    /// <summary>
    /// A dictionary whose indexer returns the default value for a key it does not hold.
    /// </summary>
    public class SafeDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public new TValue this[TKey key]
        {
            get
            {
                TValue value;
                return TryGetValue(key, out value) ? value : default(TValue);
            }
            set { base[key] = value; }
        }
    }
}
