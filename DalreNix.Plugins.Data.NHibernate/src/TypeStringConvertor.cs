using System;
using System.Linq;

namespace DalreNix.Plugins.Data.NHibernate
{
    /// <summary>
    /// Writes a type as its full name with the simple name of its assembly (no version), and finds
    /// the type of such a name among the loaded assemblies.
    /// </summary>
    public static class TypeStringConvertor
    {
        public static string ToNameWithAssemblyName(Type type)
        {
            return type.FullName + ", " + type.Assembly.GetName().Name;
        }

        /// <summary>
        /// The type of the name, or null when no loaded assembly holds it.
        /// </summary>
        public static Type ToType(string name)
        {
            return Type.GetType(name, assemblyName => AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName.Name), null, false);
        }
    }
}
