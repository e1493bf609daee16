/*
 * Implements an expression function node whose value comes from calling a compiled script method
 * by reflection. At evaluation time it finds the task's script object through the ScriptManager
 * held in the ROL context. It copies execution context values onto that object, evaluates and
 * converts each argument node, and invokes the method, wrapping the result back into expression
 * data. Field read and write UIDs and the execute identifier come from the ScriptBaseClass given
 * at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.ScriptBase;
using com.miletra.expression.functions;
using com.miletra.expression.token;
using com.miletra.expression.nodes;
using System.Reflection;
using com.miletra.expression.executors;
using System.CodeDom;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.Framework;

namespace CaltaFen.ROL.DataAccess.Impl.Script
{
    class ScriptFunctionNode:FunctionNode
    {
        private readonly string _methodName;
        private readonly string _classname;
        private readonly int _returntype;
        private readonly Assembly _assembly;
        private readonly ScriptBaseClass _obj;

        public ScriptFunctionNode(string methodName, string classname, Token token, Function function
            , int returntype, Assembly assembly, ScriptBaseClass baseClass)
            : base(token, function)
        {
            _methodName = methodName;
            _classname = classname;
            _returntype = returntype;
            _assembly = assembly;
            _obj = baseClass;
        }

        /// <summary>
        /// Converts an evaluated argument to the CLR value the script method expects. DATE and
        /// DATETIME both become DateTime, and any other type code throws ScriptException.
        /// </summary>
        private object ValueToObject(int datatype, com.miletra.expression.data.AbstractData v)
        {
            switch (datatype)
            {
                case com.miletra.expression.DataTypes.INTEGER: { return (int)v.AsInt; }
                case com.miletra.expression.DataTypes.FLOAT: { return v.AsFloat; }
                case com.miletra.expression.DataTypes.STRING: { return v.AsString; }
                case com.miletra.expression.DataTypes.DATETIME: { return v.AsDateTime; }
                case com.miletra.expression.DataTypes.DATE: { return v.AsDateTime; }
                case com.miletra.expression.DataTypes.BOOLEAN: { return v.AsBool; }
                default: { throw new Library.Script.ScriptException(string.Format("参数中的数据类型{0}不支持", com.miletra.expression.DataTypes.getRawType(datatype)), null); }
            }
        }

        public override int GetResultType()
        {
            return _returntype;
        }

        public override com.miletra.expression.data.AbstractData GetResult(ExprExecContext exprExecContext)
        {
            var execContext = (ROLExecContext)exprExecContext.GlobalContext;
            var m_rolContext = (CaltaFen.Nep.Context.GetRolContext(execContext.Context));
            var scriptmanager = (ScriptManager)m_rolContext.Instance.ScriptCache;
            ScriptBaseClass obj;
            var scriptmanager1 = (ScriptManager)m_rolContext.Instance.ScriptCache;
            // Passing false means no script is compiled on demand here. ScriptManager still falls
            // back to the task 0 script when the task's own script lacks the method.
            obj = (ScriptBaseClass)scriptmanager1.GetScriptInstance(execContext.Context, execContext.TaskId, false, _methodName);

            if (obj == null)
            {
                // With no script object, the call yields an empty string instead of failing.
                return com.miletra.expression.data.AbstractData.valueOf(string.Empty);
            }

            var method = obj.GetType().GetMethod(_methodName);

            //设置脚本参数
            obj.Context = execContext.Context;
            obj.DataAreaCode = execContext.DataAreaCode;
            obj.GlobalMasterKeys = new com.miletra.expression.common.NameValueSet(execContext.MasterKeys);
            obj.CurrentDimValues = exprExecContext.CurrentDimValues;

            // MasterKeys is a copy of the global master keys with each dimension replaced by the
            // current row's value. For example, {Period=P1, Unit=U} with a current Period of P2
            // gives {Period=P2, Unit=U}.
            com.miletra.expression.common.NameValueSet mastkeys = new com.miletra.expression.common.NameValueSet(execContext.MasterKeys);

            for (int n = 0; n < mastkeys.GetDimensions().Count; n++)
            {
                var dimmension = mastkeys.GetDimensions()[n];
                mastkeys[dimmension] = exprExecContext.CurrentDimValues[dimmension];
            }
            obj.MasterKeys = new com.miletra.expression.common.NameValueSet(mastkeys);
            //新设参数
            obj.Taskid = execContext.TaskId;

            //获取参数
            object[] para = new object[parameters.Count];
            // Arguments are evaluated in order, and each one is converted by its own runtime data
            // type, not by the method's declared parameter types.
            for (int i = 0; i < parameters.Count; i++)
            {
                var p = parameters[i];
                var v = p.GetResult(exprExecContext);
                para[i] = ValueToObject(v.dataType, v);
            }

            // Exceptions thrown by the script method arrive wrapped in TargetInvocationException.
            var result = method.Invoke(obj, para);
            if (result == null)
            {
                // A null result becomes an empty string, so valueOf always receives an object.
                result = string.Empty;
            }

            var resultdata = com.miletra.expression.data.AbstractData.valueOf(result);

            return resultdata;
        }

        public override bool ContainsDynamicData
        {
            // Always true, because the result depends on external script code and cannot be folded
            // as a constant.
            get { return true; }
        }
        public override string GetExecuteIdentifier()
        {
            return _obj.ExecuteIdentifier;
        }

        /// <summary>
        /// Adds the field UIDs declared by the construction-time script object into the caller's
        /// set.
        /// </summary>
        public override void GetReadFieldUIDs(HashSet<int> uids)
        {
            foreach (var id in (_obj.ReadFieldUids))
            {
                if (uids.Contains(id) == false)
                    uids.Add(id);
            }
        }

        public override void GetWriteFieldUIDs(HashSet<int> uids)
        {
            foreach (var id in _obj.WriteFieldUids)
            {
                if (uids.Contains(id) == false)
                    uids.Add(id);
            }
        }
    }
}
