using System;
using System.Reflection;

namespace CaltaFen.Library.Script
{
    /// <summary>
    /// Loads a compiled script assembly and makes an object of its script class. The assembly is
    /// loaded from the file's bytes, so the file stays free to be deleted or rebuilt.
    /// </summary>
    public class ScriptExecuter : IDisposable
    {
        /// <param name="scriptNamespace">the namespace of the script class, or empty when it has none</param>
        /// <param name="assemblyFileName">the assembly file's name</param>
        /// <param name="path">the folder of the file, ending with a separator</param>
        /// <param name="className">the script class's name</param>
        public ScriptExecuter(string scriptNamespace, string assemblyFileName, string path, string className)
        {
            ScriptAssembly = Assembly.Load(System.IO.File.ReadAllBytes(path + assemblyFileName));
            Type type = null;
            if (!string.IsNullOrEmpty(scriptNamespace))
            {
                type = ScriptAssembly.GetType(scriptNamespace + "." + className);
            }
            if (type == null)
            {
                type = ScriptAssembly.GetType(className);
            }
            if (type != null)
            {
                ExeObject = Activator.CreateInstance(type);
            }
        }

        public Assembly ScriptAssembly { get; set; }

        /// <summary>The object of the script class, or null when the assembly has no such class.</summary>
        public object ExeObject { get; private set; }

        public void Dispose()
        {
            ExeObject = null;
            ScriptAssembly = null;
        }
    }
}
