using System;
using System.Collections.Generic;
using System.Reflection;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.ScriptBase;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.token;

namespace CaltaFen.ROL.DataAccess.Impl.Script
{
    public class ScriptFunction : Function, FunctionNodeCreator
    {
        private readonly MethodInfo _methodInfo;

        private readonly ScriptBaseClass _obj;

        private readonly string _scriptclassName;

        private readonly int _returntype;

        private readonly Assembly _assembly;

        public ScriptFunction(string name,string title, MethodInfo methodInfo, ScriptBaseClass obj,Assembly assembly, Dictionary<string, string> scriptparas)
            : base(name, title, "脚本函数")
        {
            _methodInfo = methodInfo;
            _obj = obj;
            _scriptclassName = obj.GetType().Name;
            // Each method parameter becomes a function parameter in order; the title comes from
            // scriptparas, otherwise the parameter name.
            ParameterInfo[] ps = _methodInfo.GetParameters();
            foreach (ParameterInfo param in ps)
            {
                string title1;
                if(!scriptparas.TryGetValue(param.Name,out title1))
                    title1 = param.Name;
               int type = CommonConst.TypeToDataType(param.ParameterType);
                appendParameter(param.Name, title1, type);
            }
            Type t = _methodInfo.ReturnType;
            // The result type comes from the method's return type and is fixed at construction.
            _returntype = CommonConst.TypeToDataType(t);
            _assembly = assembly;
        }

        #region Implementation of Function

        /// <summary>
        /// 这里抛出异常是因为该函数不支持使用原始的数据格式。
        /// <para/>
        /// 要扩展支持原始数据格式，需要相应的修改Impl层中数据处理类中的FuncHandler类。
        /// <para/>
        /// The exception is thrown out here because the function doesn't support original data format currently.
        /// <para/>
        /// If you want to add the these support, you need modify the <code>FuncHanlder</code> class in Impl data handler classes.
        /// </summary>
        /// <param name="parameters">函数参数列表<para/>Function parameters list</param>
        /// <returns>结果数据类型<para/>Result Data Type</returns>
        public override int judgeResultType(NodeList parameters)
        {
            // Script functions run only through ScriptFunctionNode; direct engine evaluation is
            // refused.
            throw new InvalidOperationException("函数不被支持，或者使用方式不正确");
        }

        /// <summary>
        ///  这里抛出异常是因为该函数不支持使用原始的数据格式。
        ///  <para/>
        ///  要扩展支持原始数据格式，需要相应的修改Impl层中数据处理类中的FuncHandler类。
        ///  <para/>
        ///  The exception is thrown out here because the function doesn't support original data format currently.
        ///  <para/>
        ///  If you want to add the these support, you need modify the <code>FuncHanlder</code> class in Impl data handler classes.
        /// </summary>
        /// <param name="context">表达式执行环境<para/> Execute context of the expression</param>
        /// <param name="parameters">函数参数列表<para/>Function parameters list</param>
        /// <returns>函数计算结果<para/>The result of function's calculation</returns>
        public override AbstractData callFunction(ExprExecContext context, NodeList parameters)
        {
            throw new InvalidOperationException("函数不被支持，或者使用方式不正确");
        }

        #endregion


        public FunctionNode createFunctionNode(Token token, Function function, NodeList parameters)
        {
            // Each node is given the same script object instance, so state on it is shared by
            // every use of the function.
            var node = new ScriptFunctionNode(_methodInfo.Name,_scriptclassName,token,function, _returntype,_assembly,_obj)
                {
                    Parameters = parameters,
                };
            return node;
        }
    }
}
