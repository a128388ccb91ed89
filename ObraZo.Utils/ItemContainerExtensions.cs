using System.Collections.Generic;

namespace ObraZo.Utils
{
    public static class ItemContainerExtensions
    {
        /// <summary>
        /// The container itself and everything below it, depth-first; null children are skipped and
        /// an object met twice (a cycle) is walked once.
        /// </summary>
        public static IEnumerable<object> GetAllItemsRecursive(this IItemContainer container)
        {
            var visited = new HashSet<object>();
            return GetAllItemsRecursive(container, visited);
        }

        private static IEnumerable<object> GetAllItemsRecursive(object item, HashSet<object> visited)
        {
            if (item == null || !visited.Add(item))
            {
                yield break;
            }

            yield return item;

            var container = item as IItemContainer;
            if (container == null)
            {
                yield break;
            }

            foreach (var child in container.GetDirectChildren())
            {
                foreach (var descendant in GetAllItemsRecursive(child, visited))
                {
                    yield return descendant;
                }
            }
        }
    }
}
