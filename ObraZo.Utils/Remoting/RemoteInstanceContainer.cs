using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using log4net;

namespace ObraZo.Utils.Remoting
{
    /// <summary>
    /// Makes the objects that run the native engines (grid geometry, interpolation) for use
    /// through their interface, as if in a worker process of their own. That worker host is not
    /// part of this build: the objects live in this process, and where the program folder holds the
    /// managed stand-ins of the native engines (<see cref="StandInAssemblyName"/>), the stand-in
    /// implementation of the interface is made instead of the native one.
    /// </summary>
    public static class RemoteInstanceContainer
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(RemoteInstanceContainer));

        /// <summary>
        /// The assembly with the managed stand-ins of the native engines.
        /// </summary>
        public const string StandInAssemblyName = "NativeEngines";

        private static readonly List<object> instances = new List<object>();
        private static readonly Dictionary<Type, Type> standIns = new Dictionary<Type, Type>();

        public static TInterface CreateInstance<TInterface, TImpl>() where TImpl : TInterface, new()
        {
            var standIn = FindStandIn(typeof(TInterface), typeof(TImpl));
            var instance = standIn != null ? (TInterface) Activator.CreateInstance(standIn) : new TImpl();
            lock (instances)
            {
                instances.Add(instance);
            }
            return instance;
        }

        /// <summary>
        /// Ends the life of an instance made here.
        /// </summary>
        public static void RemoveInstance(object instance)
        {
            lock (instances)
            {
                if (!instances.Remove(instance))
                {
                    return;
                }
            }
            var disposable = instance as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        private static Type FindStandIn(Type interfaceType, Type implementationType)
        {
            lock (standIns)
            {
                Type standIn;
                if (standIns.TryGetValue(interfaceType, out standIn))
                {
                    return standIn;
                }

                var assembly = LoadStandInAssembly(implementationType);
                standIn = assembly == null
                              ? null
                              : assembly.GetTypes().FirstOrDefault(t => t.IsClass && !t.IsAbstract && interfaceType.IsAssignableFrom(t) &&
                                                                        t.GetConstructor(Type.EmptyTypes) != null);
                if (standIn != null)
                {
                    log.DebugFormat("{0} runs through its stand-in {1}", implementationType.Name, standIn.FullName);
                }
                standIns[interfaceType] = standIn;
                return standIn;
            }
        }

        private static Assembly LoadStandInAssembly(Type implementationType)
        {
            var loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == StandInAssemblyName);
            if (loaded != null)
            {
                return loaded;
            }
            var folders = new[] { Path.GetDirectoryName(implementationType.Assembly.Location), AppDomain.CurrentDomain.BaseDirectory };
            var path = folders.Where(f => !string.IsNullOrEmpty(f))
                              .Select(f => Path.Combine(f, StandInAssemblyName + ".dll"))
                              .FirstOrDefault(File.Exists);
            return path != null ? Assembly.LoadFrom(path) : null;
        }
    }
}
