/*
 * Wraps a user script in a generated C# class and prepares the compiler to build it. The header
 * returned by GetScriptHeader holds a fixed set of using directives and opens a class named by the
 * caller that derives from ScriptBaseClass; the script text follows, and the tailer closes the
 * class. Each constructor assembles that source into ScriptText and registers BeforeCompile on the
 * wrapped ScriptCompiler. BeforeCompile adds framework assemblies by name and the CaltaFen
 * assemblies as paths under the output directory.
 */
using System;
using System.Text;
using CaltaFen.Library.Script;
using System.CodeDom.Compiler;

namespace CaltaFen.ROL.ScriptProvider
{
    public class ScriptCompilerProvide
    {
        // Fields
        private readonly string _className;
        /// <summary>
        /// Generated prefix of the source, filled by GetScriptHeader and read back by HeadCount.
        /// </summary>
        private readonly StringBuilder _header = new StringBuilder();
        /// <summary>
        /// Directory that the assembly file names are appended to with plain concatenation, so it
        /// must end in a path separator.
        /// </summary>
        private readonly string _outputPath;
        private readonly ScriptCompiler _scriptCompiler = new ScriptCompiler();
        /// <summary>
        /// Holds the closing brace of the generated class. GetScriptHeader fills it, not
        /// GetScriptTailer.
        /// </summary>
        private readonly StringBuilder _tailer = new StringBuilder();

        // Properties
        public int HeadCount
        {
            // After one header build, the text holds 43 '\r' characters: 40 using lines, a blank
            // line, the class line and the opening brace. The split therefore returns 44.
            get
            {
                // Counts lines by splitting on '\r', so the result is one more than the number of
                // CRLF breaks. The "using CaltaFen.Nep;" line has no break of its own, so it shares
                // a line with the next using and is not counted separately.
                return this._header.ToString().Split(new char[] { '\r' }).Length;
            }
        }

        /// <summary>
        /// Full compilable source: header, script, tailer. The public setter can replace it after
        /// construction.
        /// </summary>
        public string ScriptText
        {
            get;
            set;
        }
        
        // Methods
        public ScriptCompilerProvide(string scripttext, string classname, string outputPath)
        {
            this._className = classname;
            // C# evaluates the operands left to right, so GetScriptHeader appends the closing
            // brace to _tailer before GetScriptTailer reads it. If the order were reversed, the
            // class would be left unclosed.
            this.ScriptText = this.GetScriptHeader() + scripttext + this.GetScriptTailer();
            // Gives the compiler a callback that receives its CompilerParameters, so the reference
            // list below is added to them.
            this._scriptCompiler.OnBeforCompile = new BeforeCompile(this.BeforeCompile);
            this._outputPath = outputPath;
        }

        /// <summary>
        /// Takes the class name first and the script second, the reverse of the other constructor's
        /// order.
        /// </summary>
        public ScriptCompilerProvide(string classname, string scripttext)
        {
            this._className = classname;
            this.ScriptText = this.GetScriptHeader() + scripttext + this.GetScriptTailer();
            this._scriptCompiler.OnBeforCompile = new BeforeCompile(this.BeforeCompile);
            // The output path is built by concatenation, so a base directory of C:\App\ gives
            // C:\App\bin\ as the folder for the CaltaFen assemblies.
            this._outputPath = AppDomain.CurrentDomain.BaseDirectory + "bin\\";
        }

        /// <summary>
        /// Framework assemblies are given by file name only. The CaltaFen assemblies are given as
        /// full paths under _outputPath. These references must cover the namespaces imported by the
        /// header, or the generated source will not compile.
        /// </summary>
        public void BeforeCompile(CompilerParameters parameters)
        {
            parameters.ReferencedAssemblies.Add("System.dll");
            parameters.ReferencedAssemblies.Add("System.Data.dll");
            parameters.ReferencedAssemblies.Add("System.Xml.dll");
            parameters.ReferencedAssemblies.Add("System.Core.dll");
            parameters.ReferencedAssemblies.Add("System.Web.dll");
            parameters.ReferencedAssemblies.Add(this._outputPath + "CaltaFen.ROL.CFS.Service.dll");
            parameters.ReferencedAssemblies.Add(this._outputPath + "CaltaFen.ROL.Definitions.dll");
            parameters.ReferencedAssemblies.Add(this._outputPath + "CaltaFen.ROL.DefinitionImpl.dll");
            parameters.ReferencedAssemblies.Add(this._outputPath + "CaltaFen.ROL.DataAccess.dll");
            parameters.ReferencedAssemblies.Add(this._outputPath + "CaltaFen.ROL.DataAccess.Impl.dll");
            parameters.ReferencedAssemblies.Add(this._outputPath + "CaltaFen.JavaLib.dll");
            parameters.ReferencedAssemblies.Add(this._outputPath + "CaltaFen.Framework.dll");
            parameters.ReferencedAssemblies.Add(this._outputPath + "CaltaFen.ROL.ScriptBase.dll");
            parameters.ReferencedAssemblies.Add(this._outputPath + "CaltaFen.ROL.UI.DataInput.dll");
            parameters.ReferencedAssemblies.Add(this._outputPath + "CaltaFen.ROL.UI.Plugin.dll");
            parameters.ReferencedAssemblies.Add(this._outputPath + "CaltaFen.ROL.UI.Model.dll");
            parameters.ReferencedAssemblies.Add(this._outputPath + "CaltaFen.ROL.Query.DataAccess.dll");
            parameters.ReferencedAssemblies.Add(this._outputPath + "CaltaFen.ROL.Authority.dll");
            parameters.ReferencedAssemblies.Add(this._outputPath + "CaltaFen.ROL.DataState.dll");
            parameters.ReferencedAssemblies.Add(this._outputPath + "CaltaFen.ROL.Workflow.Report.dll");
            parameters.ReferencedAssemblies.Add(this._outputPath + "CaltaFen.ROL.BLL.dll");
            parameters.ReferencedAssemblies.Add(this._outputPath + "CaltaFen.ROL.Query.dll");
            parameters.ReferencedAssemblies.Add(this._outputPath + "CaltaFen.ROL.PortalIndexModules.dll");
            parameters.ReferencedAssemblies.Add(this._outputPath + "CaltaFen.Workflow.dll");
            parameters.ReferencedAssemblies.Add(this._outputPath + "CaltaFen.ROL.Workflow.dll");
            parameters.ReferencedAssemblies.Add(this._outputPath + "CaltaFen.Nep.dll");
            parameters.ReferencedAssemblies.Add(this._outputPath + "CaltaFen.Nep.Extensions.dll");
            parameters.ReferencedAssemblies.Add(this._outputPath + "CaltaFen.ROL.StaticNames.dll");
            parameters.ReferencedAssemblies.Add(this._outputPath + "CaltaFen.ROL.UI.EntityTree.dll");
            parameters.ReferencedAssemblies.Add(this._outputPath + "CaltaFen.ROL.UI.Controls.dll");
            parameters.ReferencedAssemblies.Add(this._outputPath + "CaltaFen.ROL.SystemOption.dll");
        }

        /// <summary>
        /// Appends to the shared builders instead of replacing them. Each call adds the using
        /// block, the class opening and another closing brace to _tailer, and returns all the text
        /// gathered so far.
        /// </summary>
        public string GetScriptHeader()
        {
            this._header.Append("using System;\r\n")
                .Append("using System.IO;\r\n")
                .Append("using System.Web;\r\n")
                .Append("using System.Xml;\r\n")
                .Append("using System.Reflection;\r\n")
                .Append("using System.Text;\r\n")
                .Append("using System.Linq;\r\n")
                .Append("using System.Collections;\r\n")
                .Append("using CaltaFen.ROL.DataAccess;\r\n")
                .Append("using CaltaFen.ROL.DataAccess.Impl.Definitions;\r\n")
                .Append("using CaltaFen.ROL.Definitions;\r\n")
                .Append("using CaltaFen.Framework;\r\n")
                .Append("using com.miletra.expression.common;\r\n")
                .Append("using com.miletra.period;\r\n")
                .Append("using CaltaFen.ROL.DataAccess.Impl;\r\n")
                .Append("using CaltaFen.ROL.ScriptBase;\r\n")
                .Append("using System.Collections.Generic;\r\n")
                .Append("using CaltaFen.ROL.UI.DataInput;\r\n")
                .Append("using CaltaFen.ROL.UI.DataInput.Analysis.EmbeddedAnal;\r\n")
                .Append("using CaltaFen.ROL.UI.DataInput.MSG;\r\n")
                .Append("using CaltaFen.ROL.UI.DataInput.Plugin;\r\n")
                .Append("using CaltaFen.ROL.UI.Model;\r\n")
                .Append("using CaltaFen.ROL.UI.Plugin;\r\n")
                .Append("using CaltaFen.ROL.Query.DataAccess;\r\n")
                .Append("using com.miletra.grid;\r\n")
                .Append("using CaltaFen.ROL.BLL;\r\n")
                .Append("using com.miletra.authority;\r\n")
                .Append("using com.miletra.dna.workflow.engine;\r\n")
                .Append("using CaltaFen.ROL.Authority.Actors;\r\n")
                .Append("using com.miletra.authority.actors;\r\n")
                .Append("using CaltaFen.ROL.Workflow.Report.Workflow;\r\n")
                .Append("using CaltaFen.ROL.Workflow.Report.ToDo;\r\n")
                .Append("using CaltaFen.ROL.DataState;\r\n")
                .Append("using Action = CaltaFen.ROL.Workflow.Report.Action.Action;\r\n")
                .Append("using CaltaFen.ROL.BLL.FinalAccountsAudit;\r\n")
                .Append("using CaltaFen.ROL.Workflow.Report.Common;\r\n")
			.Append("using CaltaFen.Nep;")
			.Append("using CaltaFen.ROL.PortalIndexModules;\r\n")
			.Append("using CaltaFen.ROL.StaticNames;\r\n")
			.Append("using CaltaFen.ROL.SystemOption;\r\n")
			.Append("using CaltaFen.ROL.UI.EntityTree;\r\n");

            // The user script is placed inside this class body, so it may only contain members
            // such as methods and fields, not namespaces or top-level types. The class derives
            // from ScriptBaseClass, which needs the CaltaFen.ROL.ScriptBase reference added in
            // BeforeCompile.
            this._header.Append("\r\n")
                .Append("public class ")
                .Append(this._className)
                .Append(":ScriptBaseClass\r\n")
                .Append("{\r\n");
            // The brace that closes the class is stored here, so the tailer is empty until the
            // header has been built.
            this._tailer.Append("}");
            // Returns the complete accumulated header, including the class declaration, which the
            // constructors place directly before the script text.
            return this._header.ToString();
        }

        /// <summary>
        /// Returns only what GetScriptHeader has already put into _tailer.
        /// </summary>
        public string GetScriptTailer()
        {
            return this._tailer.ToString();
        }

        /// <summary>
        /// Returns the same compiler instance that the constructors registered BeforeCompile on, so
        /// compiling through it uses the reference list above.
        /// </summary>
        public ScriptCompiler GetScriptComiler()
        {
            return this._scriptCompiler;
        }
    }
} 
