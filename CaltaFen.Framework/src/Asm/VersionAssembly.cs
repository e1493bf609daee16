using System;
using System.Collections.Generic;
using System.Reflection;

namespace CaltaFen.Framework.Asm
{
    /// <summary>
    /// The loaded versions of one assembly (by short name), and the one that is in use.
    /// </summary>
    public class VersionAssembly
    {
        private readonly List<Assembly> _assemblys = new List<Assembly>();
        private Assembly _currentVersionAssembly;

        /// <summary>The version in use: the one applied last, or else the first loaded.</summary>
        public Assembly CurrentVersionAssembly
        {
            get { return _currentVersionAssembly; }
            internal set { _currentVersionAssembly = value; }
        }

        /// <summary>The loaded assembly of this version, or null.</summary>
        public Assembly this[Version version]
        {
            get
            {
                lock (_assemblys)
                {
                    foreach (Assembly assembly in _assemblys)
                    {
                        if (assembly.GetName().Version == version)
                        {
                            return assembly;
                        }
                    }
                }
                return null;
            }
        }

        public Assembly[] GetAssemblys()
        {
            lock (_assemblys)
            {
                return _assemblys.ToArray();
            }
        }

        /// <summary>Adds a version; false when that version is loaded already.</summary>
        internal bool Add(Assembly assembly)
        {
            lock (_assemblys)
            {
                if (this[assembly.GetName().Version] != null)
                {
                    return false;
                }
                _assemblys.Add(assembly);
                if (_currentVersionAssembly == null)
                {
                    _currentVersionAssembly = assembly;
                }
                return true;
            }
        }
    }
}
