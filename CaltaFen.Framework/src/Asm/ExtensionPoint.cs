using System.Reflection;

namespace CaltaFen.Framework.Asm
{
    /// <summary>
    /// A place where assemblies plug in. SettingsEngine makes one instance of each non-abstract
    /// ExtensionPoint type it finds in the loaded assemblies, and calls Register for every
    /// ExtensionAttribute of every assembly it loads; when another version of an assembly is
    /// applied, the old version's attributes are handed to UnRegister first.
    /// </summary>
    public abstract class ExtensionPoint
    {
        public abstract void Register(Assembly assembly, ExtensionAttribute attribute);

        public abstract void UnRegister(Assembly assembly, ExtensionAttribute attribute);
    }
}
