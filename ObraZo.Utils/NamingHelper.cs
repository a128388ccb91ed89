using System;
using System.Collections.Generic;
using System.Linq;

namespace ObraZo.Utils
{
    public static class NamingHelper
    {
        /// <summary>
        /// The first name made from the filter ("Node{0}" gives Node1, Node2, ...) that none of the
        /// objects (of the given type, when one is given) has.
        /// </summary>
        public static string GetUniqueName<T>(string filter, IEnumerable<T> namedObjects, Type parentType = null) where T : INameable
        {
            var names = new HashSet<string>(namedObjects.Where(o => o != null && (parentType == null || parentType.IsInstanceOfType(o))).Select(o => o.Name));
            var index = 1;
            string name;
            while (names.Contains(name = string.Format(filter, index)))
            {
                index++;
            }
            return name;
        }
    }
}
