// Stand-in for the Fusion framework's Fusion.Extensions: run an action for each item of a sequence.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fusion.Extensions
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items.ToList())
            {
                action(item);
            }
        }
    }
}
