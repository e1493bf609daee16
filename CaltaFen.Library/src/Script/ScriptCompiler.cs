using System;
using System.CodeDom.Compiler;
using System.Text;
using Microsoft.CSharp;

namespace CaltaFen.Library.Script
{
    /// <summary>
    /// Compiles C# script text into an assembly file.
    /// </summary>
    public class ScriptCompiler
    {
        /// <summary>Called with the compiler parameters before each compilation.</summary>
        public BeforeCompile OnBeforCompile { get; set; }

        /// <summary>
        /// Compiles scriptText into the assembly file outputAssembly; throws an exception whose
        /// message lists the compiler's errors when it fails.
        /// </summary>
        public void BuildScript(string outputAssembly, string scriptText, bool includeDebugInformation, bool generateInMemory)
        {
            var parameters = new CompilerParameters
            {
                OutputAssembly = outputAssembly,
                GenerateExecutable = false,
                GenerateInMemory = generateInMemory,
                IncludeDebugInformation = includeDebugInformation
            };
            if (OnBeforCompile != null)
            {
                OnBeforCompile(parameters);
            }
            using (var provider = new CSharpCodeProvider())
            {
                CompilerResults results = provider.CompileAssemblyFromSource(parameters, scriptText);
                if (results.Errors.HasErrors)
                {
                    var message = new StringBuilder();
                    foreach (CompilerError error in results.Errors)
                    {
                        if (!error.IsWarning)
                        {
                            message.AppendFormat("({0},{1}) {2}: {3}", error.Line, error.Column, error.ErrorNumber, error.ErrorText).AppendLine();
                        }
                    }
                    throw new InvalidOperationException(message.ToString());
                }
            }
        }
    }
}
