/*
 * Supports compiled task scripts with naming and type-mapping helpers and with registration of
 * script methods as expression functions. CommonConst builds the output assembly name used by
 * ScriptInstance and maps CLR types to expression data type codes. ScriptParser reflects over a
 * compiled ScriptBaseClass instance and registers each public, attribute-marked method with the
 * expression syntax. It remembers the names so UnRegisterFunction can remove them again.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Library.Script;
using com.miletra.expression.common;
using com.miletra.expression.parsing;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.ScriptBase;
using CaltaFen.Nep;

namespace CaltaFen.ROL.DataAccess.Impl.Script
{
    [Serializable]
    public class CommonConst
    {
        public static readonly string OutPutConst = "CaltaFen.ROL.Script";

        /// <summary>
        /// Design mode uses a fixed name per task, for example task 12 gives
        /// "CaltaFen.ROL.Script_12". Release mode adds the version, for example
        /// "CaltaFen.ROL.Script_12_V&lt;ver&gt;", so each compilation gets its own file.
        /// </summary>
        public static string GetOutPutName(int taskid, string ver, bool designmode)
        {
            if (designmode)
            {
                return OutPutConst + "_" + taskid.ToString();
            }
            else
            {
                return OutPutConst + "_" + taskid.ToString() + "_V" + ver;
            }
        }

        /// <summary>
        /// Only Int32, Double, String, DateTime and Boolean map to a code. Any other type, such as
        /// Int64, Decimal or a nullable type, throws ScriptException.
        /// </summary>
        public static int TypeToDataType(Type t)
        {
            if (t == typeof(System.Int32))
            {
                return com.miletra.expression.DataTypes.INTEGER;
            }
            else if (t == typeof(System.Double))
            {
                return com.miletra.expression.DataTypes.FLOAT;
            }
            else if (t == typeof(System.String))
            {
                return com.miletra.expression.DataTypes.STRING;
            }
            else if (t == typeof(System.DateTime))
            {
                return com.miletra.expression.DataTypes.DATETIME;
            }
            else if (t == typeof(System.Boolean))
            {
                return com.miletra.expression.DataTypes.BOOLEAN;
            }
            else
            {
                throw new Library.Script.ScriptException(string.Format("数据类型{0}不支持",t.ToString()),null);
            }
        }
    }

    public class ScriptParser
    {
        ScriptInstance _scriptinstance;
        ExpressionSyntax _syntax;
        private List<string> _functions;

        public ScriptParser(ScriptInstance instance, ExpressionSyntax syntax)
        {
            _scriptinstance = instance;
            _syntax = syntax;
            _functions = new List<string>();
        }

        /// <summary>
        /// Does nothing without a syntax or when the script instance is not a ScriptBaseClass.
        /// </summary>
        public void RegisterFunction()
        {
            if (_syntax == null) return;
            if (!(_scriptinstance.Instance is ScriptBaseClass)) return;

            var classtype = _scriptinstance.Instance.GetType();
            var methods = classtype.GetMethods();

            foreach (var m in methods)
            {
                if (m.ReturnType == null) continue;
                // Keeps only methods declared in the script's own module, which excludes public
                // members inherited from the base class assembly.
                if (m.Module.Name != _scriptinstance.ScriptName) continue;
                // IsFamily excludes protected methods; generic and abstract methods are skipped as
                // well.
                if (m.IsConstructor || m.IsAbstract || m.IsPrivate || m.IsFamily || m.IsGenericMethod) continue;

                try
                {
                    var attrs = Attribute.GetCustomAttributes(m);
                    Dictionary<string,string> paratitle = new Dictionary<string,string>();
                    string methodname = m.Name;
                    bool contain = false;
                    foreach (var attr in attrs)
                    {
                        // An exact type match is used, so attributes derived from ScriptAttr are
                        // ignored.
                        if (attr.GetType() == typeof(ScriptAttr))
                        {
                            contain = true;

                            var attr1 = (ScriptAttr)attr;

                            // A ScriptAttr without Name sets the function's display title, and one
                            // with Name gives the title of that parameter. Two attributes naming
                            // the same parameter make Dictionary.Add throw, and the method is then
                            // skipped.
                            if (attr1.Name == null)
                            {
                                methodname = attr1.Title;
                            }
                            else
                            {
                                paratitle.Add(attr1.Name, attr1.Title);
                            }
                        }
                    }

                    // Only methods carrying at least one ScriptAttr become functions.
                    if (contain)
                    {
                        // Any function already registered under the method name is removed first,
                        // so re-registering a recompiled script replaces the old entry.
                        _syntax.UnregisterFunction(m.Name);
                        var function = new ScriptFunction(m.Name, methodname, m, (ScriptBaseClass)_scriptinstance.Instance, _scriptinstance.ScriptAssembly,paratitle);                        
                        _syntax.registerFunction(function);
                        // Recorded so that UnRegisterFunction can undo exactly these
                        // registrations.
                        _functions.Add(m.Name);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        public void UnRegisterFunction()
        {
            foreach (var f in _functions)
            {
                _syntax.UnregisterFunction(f);
            }
        }
    }
}
