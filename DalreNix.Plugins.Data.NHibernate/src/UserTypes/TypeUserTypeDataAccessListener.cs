/*
 * Runs before an entity's loaded values are set on it. Each stored type-name string of a
 * Type-valued property is turned into a Type, after any name found in the alias table has been
 * replaced. Values that are not strings, or whose property is not of type Type, are left as they
 * are.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ObraZo.Shell.Core.Dao;

namespace DalreNix.Plugins.Data.NHibernate.UserTypes
{
    /// <summary>
    /// Resolves the type names that <see cref="TypeUserType"/> could not (classes renamed since the
    /// file was written) through the old class names of the mappings, before they are set on the
    /// loaded object.
    /// </summary>
    public class TypeUserTypeDataAccessListener : DataAccessListenerBase
    {
        private readonly IDictionary<string, string> aliases;

        public TypeUserTypeDataAccessListener(IDictionary<string, string> aliases)
        {
            this.aliases = aliases;
        }

        public override void OnPreLoad(object entity, object[] loadedState, string[] propertyNames)
        {
            for (var i = 0; i < loadedState.Length; i++)
            {
                var typeName = loadedState[i] as string;
                if (typeName == null || !IsTypeProperty(entity, propertyNames[i]))
                {
                    continue;
                }

                var name = typeName;
                string newName;
                // The class part before the first comma is tried first, then the whole string; for
                // example "Old.Ns.Pump, OldAsm" is first looked up as "Old.Ns.Pump".
                if (aliases.TryGetValue(typeName.Split(',')[0].Trim(), out newName) || aliases.TryGetValue(typeName, out newName))
                {
                    name = newName;
                }
                loadedState[i] = TypeStringConvertor.ToType(name);
            }
        }

        public override object Clone()
        {
            return new TypeUserTypeDataAccessListener(aliases) { ProjectRepository = ProjectRepository };
        }

        /// <summary>
        /// Non-public instance properties count too, and a missing property gives false.
        /// </summary>
        private static bool IsTypeProperty(object entity, string propertyName)
        {
            var property = entity.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return property != null && property.PropertyType == typeof(Type);
        }
    }
}
