// Stand-in for Mono.Addins.CecilReflector (outside code): the assembly reflector that Mono.Addins
// takes from Mono.Addins.CecilReflector.dll beside Mono.Addins.dll. The real one reads plugin
// assemblies with Mono.Cecil and so never loads their types; this one hands every call on to
// Mono.Addins' own reflection-based reflector, except that the types of an assembly that can not
// be loaded (e.g. WPF controls under Mono, which has no WPF) are left out instead of failing the
// scan of the whole assembly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Mono.Addins.Database;

namespace Mono.Addins.CecilReflector
{
    public class Reflector : IAssemblyReflector
    {
        private readonly IAssemblyReflector reflector;

        public Reflector()
        {
            var defaultReflectorType = typeof(IAssemblyReflector).Assembly.GetType("Mono.Addins.Database.DefaultAssemblyReflector", true);
            reflector = (IAssemblyReflector) Activator.CreateInstance(defaultReflectorType, true);
        }

        public void Initialize(IAssemblyLocator locator)
        {
            reflector.Initialize(locator);
        }

        /// <summary>
        /// The types of the assembly that can be loaded.
        /// </summary>
        public IEnumerable GetAssemblyTypes(object asm)
        {
            try
            {
                return ((Assembly) asm).GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }

        public object[] GetCustomAttributes(object obj, Type type, bool inherit)
        {
            return reflector.GetCustomAttributes(obj, type, inherit);
        }

        public List<CustomAttribute> GetRawCustomAttributes(object obj, Type type, bool inherit)
        {
            return reflector.GetRawCustomAttributes(obj, type, inherit);
        }

        public object LoadAssembly(string file)
        {
            return reflector.LoadAssembly(file);
        }

        public void UnloadAssembly(object assembly)
        {
            reflector.UnloadAssembly(assembly);
        }

        public object LoadAssemblyFromReference(object asmReference)
        {
            return reflector.LoadAssemblyFromReference(asmReference);
        }

        public string[] GetResourceNames(object asm)
        {
            return reflector.GetResourceNames(asm);
        }

        public Stream GetResourceStream(object asm, string resourceName)
        {
            return reflector.GetResourceStream(asm, resourceName);
        }

        public string GetAssemblyName(object asm)
        {
            return reflector.GetAssemblyName(asm);
        }

        public IEnumerable GetAssemblyReferences(object asm)
        {
            return reflector.GetAssemblyReferences(asm);
        }

        public object GetType(object asm, string typeName)
        {
            return reflector.GetType(asm, typeName);
        }

        public object GetCustomAttribute(object obj, Type type, bool inherit)
        {
            return reflector.GetCustomAttribute(obj, type, inherit);
        }

        public string GetTypeName(object type)
        {
            return reflector.GetTypeName(type);
        }

        public string GetTypeFullName(object type)
        {
            return reflector.GetTypeFullName(type);
        }

        public string GetTypeAssemblyQualifiedName(object type)
        {
            return reflector.GetTypeAssemblyQualifiedName(type);
        }

        public IEnumerable GetBaseTypeFullNameList(object type)
        {
            return reflector.GetBaseTypeFullNameList(type);
        }

        public bool TypeIsAssignableFrom(object baseType, object type)
        {
            return reflector.TypeIsAssignableFrom(baseType, type);
        }

        public IEnumerable GetFields(object type)
        {
            return reflector.GetFields(type);
        }

        public string GetFieldName(object field)
        {
            return reflector.GetFieldName(field);
        }

        public string GetFieldTypeFullName(object field)
        {
            return reflector.GetFieldTypeFullName(field);
        }
    }
}
