/*
 * Lends out reusable List<T> instances from one static pool per element type: callers borrow a
 * list with Get and must hand it back with Release.
 */
using System.Collections.Generic;
using UnityEngine.Events;

namespace Solleren.UI
{
    internal static class ListPool<T>
    {
        // Object pool to avoid allocations.
        private static readonly ObjectPool<List<T>> s_ListPool = new ObjectPool<List<T>>(null, l => l.Clear());

        public static List<T> Get()
        {
            return s_ListPool.Get();
        }

        public static void Release(List<T> toRelease)
        {
            s_ListPool.Release(toRelease);
        }
    }
}
