using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace CaltaFen.Framework.Asm
{
    /// <summary>
    /// Binds a contract (an interface or a base class) to its implementation at run time, so that
    /// the assembly that uses a service needs no reference to the one that implements it. The
    /// implementations are the non-abstract classes (internal ones too) of the loaded assemblies that can
    /// be made without arguments and are assignable to the contract; one that another
    /// implementation derives from gives way to it. A concrete contract class with no
    /// implementation binds to itself. The setting "LateBinding.Skip" names namespaces (comma-separated
    /// prefixes) whose classes bind to nothing (on the server: the client's parts, which share its library).
    /// </summary>
    public static class LateBindingManager
    {
        private static readonly Dictionary<Type, Type[]> Bindings = new Dictionary<Type, Type[]>();

        /// <summary>
        /// A new instance of the contract's implementation; when several stand, the one outside
        /// the contract's own assembly, then the first by name.
        /// </summary>
        /// <exception cref="InvalidOperationException">no implementation of T is loaded</exception>
        public static T NewBindingInstance<T>()
        {
            Type[] types = GetBindings(typeof(T));
            if (types.Length == 0)
            {
                throw new InvalidOperationException("没有找到" + typeof(T).FullName + "的实现。");
            }
            Type chosen = types.FirstOrDefault(t => t.Assembly != typeof(T).Assembly) ?? types[0];
            return (T)Activator.CreateInstance(chosen, true);
        }

        /// <summary>A new instance of each implementation of the contract (none when there is none).</summary>
        public static IEnumerable<T> BindingInstances<T>()
        {
            return GetBindings(typeof(T)).Select(t => (T)Activator.CreateInstance(t, true)).ToList();
        }

        private static Type[] GetBindings(Type contract)
        {
            lock (Bindings)
            {
                Type[] types;
                if (!Bindings.TryGetValue(contract, out types))
                {
                    types = FindImplementations(contract);
                    // Nothing found is not kept: an assembly loaded later may bring one.
                    if (types.Length > 0)
                    {
                        Bindings.Add(contract, types);
                    }
                }
                return types;
            }
        }

        private static Type[] FindImplementations(Type contract)
        {
            var found = new List<Type>();
            string[] skip = (ConfigurationManager.AppSettings["LateBinding.Skip"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic)
                {
                    continue;
                }
                foreach (Type type in LoadableTypes(assembly))
                {
                    if (type != contract && type.IsClass && !type.IsAbstract
                        && !type.IsDefined(typeof(CompilerGeneratedAttribute), false)
                        && !type.ContainsGenericParameters && IsAssignable(contract, type)
                        && !skip.Any(prefix => type.FullName.StartsWith(prefix.Trim(), StringComparison.Ordinal))
                        && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    {
                        found.Add(type);
                    }
                }
            }
            List<Type> leaves = found.Where(t => !found.Any(other => other != t && t.IsAssignableFrom(other)))
                .OrderBy(t => t.FullName, StringComparer.Ordinal).ToList();
            if (leaves.Count == 0 && contract.IsClass && !contract.IsAbstract)
            {
                leaves.Add(contract);
            }
            return leaves.ToArray();
        }

        /// <summary>
        /// A type whose base cannot be loaded (its library absent where the program runs) is no
        /// implementation, as LoadableTypes leaves out the types GetTypes cannot load.
        /// </summary>
        private static bool IsAssignable(Type contract, Type type)
        {
            try
            {
                return contract.IsAssignableFrom(type);
            }
            catch (TypeLoadException)
            {
                return false;
            }
        }

        internal static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
