using System.CodeDom.Compiler;

namespace CaltaFen.Library.Script
{
    /// <summary>
    /// Called by ScriptCompiler just before it compiles, to add references and options.
    /// </summary>
    public delegate void BeforeCompile(CompilerParameters parameters);
}
