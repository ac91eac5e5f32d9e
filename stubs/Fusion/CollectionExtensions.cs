// Stand-in for the Fusion framework's collection helpers: add many items to a collection.
using System.Collections.Generic;

namespace Fusion
{
    public static class CollectionExtensions
    {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                collection.Add(item);
            }
        }
    }
}
