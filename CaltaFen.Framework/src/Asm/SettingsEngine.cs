using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace CaltaFen.Framework.Asm
{
    /// <summary>
    /// Loads the program's assemblies and the versioned assembly files of its library folder
    /// (Name.Version.dll), keeps them by short name, and joins their extensions: every
    /// ExtensionAttribute of an assembly in use is handed to every ExtensionPoint found in them.
    /// The engine made last is SettingsEngine.Current.
    /// </summary>
    public class SettingsEngine
    {
        private static SettingsEngine _current;

        private readonly string _rootPath;
        private readonly string _libPath;
        private readonly Dictionary<string, VersionAssembly> _versionAssemblys =
            new Dictionary<string, VersionAssembly>(StringComparer.OrdinalIgnoreCase);
        private readonly List<ExtensionPoint> _extensionPoints = new List<ExtensionPoint>();

        /// <param name="rootPath">the program's (or web site's) root folder</param>
        /// <param name="libPath">the folder of the assembly files</param>
        /// <param name="assemblys">assemblies to take in besides the library's, or null</param>
        /// <param name="entryType">a type of the program; its assembly is taken in first, or null</param>
        /// <param name="importLibFiles">whether the assembly files of libPath are loaded now</param>
        public SettingsEngine(string rootPath, string libPath, IEnumerable<Assembly> assemblys, Type entryType, bool importLibFiles)
        {
            _rootPath = rootPath;
            _libPath = libPath;
            _current = this;
            if (entryType != null)
            {
                Register(entryType.Assembly);
            }
            if (assemblys != null)
            {
                foreach (Assembly assembly in assemblys)
                {
                    Register(assembly);
                }
            }
            if (importLibFiles && !string.IsNullOrEmpty(libPath) && Directory.Exists(libPath))
            {
                foreach (string file in Directory.GetFiles(libPath, "*.dll"))
                {
                    Import(file);
                }
            }
        }

        public static SettingsEngine Current
        {
            get { return _current; }
        }

        public string RootPath
        {
            get { return _rootPath; }
        }

        public string LibPath
        {
            get { return _libPath; }
        }

        /// <summary>The versions of the assembly of this short name, or null.</summary>
        public VersionAssembly this[string name]
        {
            get
            {
                lock (_versionAssemblys)
                {
                    VersionAssembly versionAssembly;
                    return _versionAssemblys.TryGetValue(name, out versionAssembly) ? versionAssembly : null;
                }
            }
        }

        public VersionAssembly[] GetVersionAssemblys()
        {
            lock (_versionAssemblys)
            {
                return new List<VersionAssembly>(_versionAssemblys.Values).ToArray();
            }
        }

        /// <summary>
        /// Loads an assembly file and takes it in. An assembly of that identity that the program
        /// has loaded already is used as it is.
        /// </summary>
        public void Import(string file)
        {
            AssemblyName name = AssemblyName.GetAssemblyName(file);
            Assembly assembly = null;
            foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (loaded.FullName == name.FullName)
                {
                    assembly = loaded;
                    break;
                }
            }
            Register(assembly ?? Assembly.LoadFrom(file));
        }

        /// <summary>
        /// Puts this version of its assembly in use: the extensions of the version used so far
        /// are unregistered and those of this one registered.
        /// </summary>
        public void ApplyVersion(Assembly assembly)
        {
            VersionAssembly versionAssembly = GetOrAdd(assembly);
            lock (versionAssembly)
            {
                Assembly old = versionAssembly.CurrentVersionAssembly;
                if (old == assembly)
                {
                    return;
                }
                if (old != null)
                {
                    foreach (ExtensionAttribute attribute in GetExtensionAttributes(old))
                    {
                        foreach (ExtensionPoint point in GetExtensionPoints())
                        {
                            point.UnRegister(old, attribute);
                        }
                    }
                }
                versionAssembly.CurrentVersionAssembly = assembly;
                RegisterExtensions(assembly);
            }
        }

        private void Register(Assembly assembly)
        {
            VersionAssembly versionAssembly = GetOrAdd(assembly);
            if (versionAssembly.CurrentVersionAssembly != assembly)
            {
                // Another version is in use: this one waits for ApplyVersion.
                return;
            }
            // The assembly's own extension points learn the extensions taken in before it.
            // Types that refer to an assembly the runtime lacks (System.Web.DataVisualization under Mono)
            // are left out instead of failing the start.
            foreach (Type type in LateBindingManager.LoadableTypes(assembly))
            {
                if (IsExtensionPoint(type))
                {
                    ExtensionPoint point = (ExtensionPoint)Activator.CreateInstance(type, true);
                    foreach (VersionAssembly other in GetVersionAssemblys())
                    {
                        Assembly current = other.CurrentVersionAssembly;
                        if (current != null && current != assembly)
                        {
                            foreach (ExtensionAttribute attribute in GetExtensionAttributes(current))
                            {
                                Hand(point, current, attribute);
                            }
                        }
                    }
                    lock (_extensionPoints)
                    {
                        _extensionPoints.Add(point);
                    }
                }
            }
            RegisterExtensions(assembly);
        }

        private void RegisterExtensions(Assembly assembly)
        {
            foreach (ExtensionAttribute attribute in GetExtensionAttributes(assembly))
            {
                foreach (ExtensionPoint point in GetExtensionPoints())
                {
                    Hand(point, assembly, attribute);
                }
            }
        }

        private VersionAssembly GetOrAdd(Assembly assembly)
        {
            string name = assembly.GetName().Name;
            VersionAssembly versionAssembly;
            lock (_versionAssemblys)
            {
                if (!_versionAssemblys.TryGetValue(name, out versionAssembly))
                {
                    versionAssembly = new VersionAssembly();
                    _versionAssemblys.Add(name, versionAssembly);
                }
            }
            versionAssembly.Add(assembly);
            return versionAssembly;
        }

        private ExtensionPoint[] GetExtensionPoints()
        {
            lock (_extensionPoints)
            {
                return _extensionPoints.ToArray();
            }
        }

        /// <summary>
        /// Most extension points cast the attribute to their own kind (HomeBlockTypeManager,
        /// AccessManager...) or reject other kinds (MasterKeyChangedListenerExtensionPoint), so a
        /// point that throws on an attribute does not take that kind; the other points still get it.
        /// Points wrap their cast errors in errors of their own (ParticipantStrategyManager), so the
        /// kind cannot be told from the error: an error of a point on a kind it does take is dropped too.
        /// </summary>
        private static void Hand(ExtensionPoint point, Assembly assembly, ExtensionAttribute attribute)
        {
            try
            {
                point.Register(assembly, attribute);
            }
            catch (System.Exception)
            {
            }
        }

        private static bool IsExtensionPoint(Type type)
        {
            try
            {
                return typeof(ExtensionPoint).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
            }
            catch (TypeLoadException)
            {
                // A type whose base or fields refer to a missing assembly cannot be made.
                return false;
            }
        }

        private static ExtensionAttribute[] GetExtensionAttributes(Assembly assembly)
        {
            return (ExtensionAttribute[])assembly.GetCustomAttributes(typeof(ExtensionAttribute), false);
        }
    }
}
