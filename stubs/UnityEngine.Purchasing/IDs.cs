// Stand-in for Unity IAP's IDs (not available here): a product's identifier in each store.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

        /// <summary>
        /// This stub takes one store per call; Unity IAP's Add takes several.
        /// </summary>
        public void Add(string id, string store) { byStore[store] = id; }

        internal string For(string store, string fallback)
        {
            string id;
            return byStore.TryGetValue(store, out id) ? id : fallback;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return byStore.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
