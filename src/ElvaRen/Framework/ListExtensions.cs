using System;
using System.Collections.Generic;

namespace ElvaRen.Framework
{
    public static class ListExtensions
    {
        /// <summary>
        /// Removes the entry at index by moving the last entry into its place, so the order is not
        /// kept.
        /// </summary>
        public static void RemoveSwapLastAt<T>(this List<T> list, int index)
        {
            int last = list.Count - 1;
            list[index] = list[last];
            list.RemoveAt(last);
        }

        /// <summary>
        /// Removes the first entry equal to item the same way; does nothing when it is not listed.
        /// </summary>
        public static void RemoveSwapLast<T>(this List<T> list, T item)
        {
            int index = list.IndexOf(item);
            if (index >= 0) list.RemoveSwapLastAt(index);
        }

        /// <summary>
        /// Picks an entry at random, each as likely as its weight; default when the list is empty.
        /// </summary>
        public static T SelectRandomWithWeighedIndex<T>(this IList<T> list, Func<T, float> weight)
        {
            float total = 0f;
            foreach (T item in list) total += weight(item);
            float pick = UnityEngine.Random.Range(0f, total);
            for (int i = 0; i < list.Count; i++)
            {
                pick -= weight(list[i]);
                if (pick < 0f || i == list.Count - 1) return list[i];
            }
            return default(T);
        }
    }
}
