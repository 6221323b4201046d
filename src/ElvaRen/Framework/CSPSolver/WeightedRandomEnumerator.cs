using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ElvaRen.Framework.CSPSolver
{
    /// <summary>
    /// Walks the items from the highest weight down; each item's weight is computed once, so a
    /// random weight gives a random order.
    /// </summary>
    public class WeightedRandomEnumerator<T> : IEnumerable<T>
    {
        private readonly List<KeyValuePair<T, float>> weighted;

        public WeightedRandomEnumerator(IEnumerable<T> items, Func<T, float> weight)
        {
            weighted = items.Select(i => new KeyValuePair<T, float>(i, weight(i))).OrderByDescending(p => p.Value).ToList();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return weighted.Select(p => p.Key).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
