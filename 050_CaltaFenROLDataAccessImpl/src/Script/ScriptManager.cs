/*
 * Caches one ScriptInstance per task id and compiles, loads and unloads task scripts on demand.
 * Scripts are compiled from given text or from the formula script definition of a task, and task
 * id 0 acts as the common script used as a fallback. All dictionary access is done under a lock on
 * TaskScripts, but compilation runs outside it, so two callers may compile the same task and the
 * instance registered first wins. DesignMode starts true and is switched to false by
 * ModifyTaskScript and by the definition-based RegisterTaskScript; each new ScriptInstance copies
 * it.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.ScriptBase;

namespace CaltaFen.ROL.DataAccess.Impl.Script
{
    [Serializable]
    public class ScriptManager:IScriptManager
    {
        private Dictionary<int, ScriptInstance> TaskScripts;//任务脚本实例

        private static readonly object InitLock = new object();

        /// <summary>
        /// 发布状态
        /// </summary>
        public bool DesignMode { get; set; }

        //注册统一脚本
        private void Registerscript(string scriptnamespace,string scriptName, ScriptInstance parser)
      {
          parser.Execute(scriptnamespace,scriptName);
       }       

        /// <summary>
        /// 构造函数
        /// </summary>
        public ScriptManager()
        {
            DesignMode = true;

            if (TaskScripts == null)
            {
                lock (InitLock)
                {
                    // A new dictionary is created for every manager, so different managers do not
                    // share cached scripts.
                    TaskScripts = new Dictionary<int, ScriptInstance>();
                }
            }
        }

        public void RegisterCommonScript()
        {
        }
        /// <summary>
        /// 修改任务脚本
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="script"></param>
        public void ModifyTaskScript(int taskId, string script)
        {
            DesignMode = false;
            UnRegisterTaskScript(taskId);
            RegisterTaskScript(taskId, script);
        }

        /// <summary>
        /// 重新注册脚本
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="script"></param>
        public void ReRegisterTaskScript(int taskId, string script)
        {
            if (HasRegister(taskId))
            {
                UnRegisterTaskScript(taskId);
            }
            RegisterTaskScript(taskId, script);
        }

        /// <summary>
        /// 是否已经注册任务公式脚本
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public bool HasRegister(int taskId)
        {
            lock (TaskScripts)
            {
                return TaskScripts.ContainsKey(taskId);
            }
        }

        /// <summary>
        /// 注册任务公式脚本
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="script"></param>
        public ScriptInstance RegisterTaskScript(int taskId, string script)
        {
            ScriptInstance scripinstance;
            lock (TaskScripts)
            {
                if (TaskScripts.TryGetValue(taskId, out scripinstance))
                {
                    return scripinstance;
                }
            }

            ScriptInstance instance = new ScriptInstance();
            instance.DesignMode = this.DesignMode;
            if (instance.Compile(taskId, script) == false)
            {
                return null;
            }

            //注册脚本
            lock (TaskScripts)
            {
                // The second check covers another caller that registered the task while this one
                // was compiling; the freshly compiled instance is then discarded.
                if (TaskScripts.TryGetValue(taskId, out scripinstance))
                {
                    return scripinstance;
                }
                // The assembly is loaded and registered in the same locked block, so no caller
                // sees a cached instance that is not yet loaded.
                Registerscript(instance.NameSpace, instance.OutName, instance);
                TaskScripts.Add(taskId, instance);
            }
            return instance;
        }

        /// <summary>
        /// Returns null when neither the task script nor the common script has an object, or when
        /// the found object has no public method with that name.
        /// </summary>
        public Object InvokeMethod(IContext rolContext, int taskid, string methodName, object[] parameters)
        {
            object obj = GetScriptInstance(rolContext, taskid, true, methodName);
            if (obj != null)
            {
                var method = obj.GetType().GetMethod(methodName);
                if (method == null)
                {
                    return null;
                }
                return method.Invoke(obj, parameters);
            }
            return null;
        }

        /// <summary>
        /// 获得任务公式脚本
        /// </summary>
        /// <param name="taskid"></param>
        /// <param name="rolContext"></param>
        /// <returns></returns>
        public Object GetScriptInstance(IContext context, int taskid, bool register,string methodName)
        {
            object obj = GetScriptObject(context, taskid, register);
            if (obj != null && taskid != 0)
            {

                var method = obj.GetType().GetMethod(methodName);

                if (method != null)
                {
                    return obj;
                }
                else
                {
                    obj = GetScriptObject(context, 0, false);

                    if (obj == null)
                    {
                        return null;
                    }

                    method = obj.GetType().GetMethod(methodName);

                    if (method != null)
                    {
                        return obj;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            else
            {
                return obj;
            }
        }

        public Object GetScriptInstance(IContext context, int taskid,string methodName)
        {
            return GetScriptInstance(context, taskid, true, methodName);
        }

        /// <summary>
        /// 获得任务公式脚本
        /// </summary>
        /// <returns></returns>
        private Object GetScriptObject(IContext context, int taskid,bool register)
        {
            ScriptInstance instance = null;
            lock (TaskScripts)
                TaskScripts.TryGetValue(taskid, out instance);
            // Compiles from the stored definition only when the caller allows registration.
            if (instance == null && register)
            {
                instance = RegisterTaskScript(taskid);
            }

            object obj = null;
            if (instance == null)
            {
                //加载公共脚本
                lock (TaskScripts)
                    TaskScripts.TryGetValue(0, out instance);
            }

            if (instance != null)
            {
                obj = instance.GetScriptInstance(); 
            }

            return obj;
        }

        /// <summary>
        /// Builds the script from the task's stored formula script bytes, decoded with the system
        /// default code page. Compile errors in non-empty text throw ScriptException with the
        /// compiler message. Empty or missing text returns null, because Compile rejects empty text
        /// in release mode.
        /// </summary>
        public ScriptInstance RegisterTaskScript(int taskId)
        {
          ScriptInstance scripinstance;
            lock (TaskScripts)
            {
                if (TaskScripts.TryGetValue(taskId, out scripinstance))
                {
                    return scripinstance;
                }
            }

            FormulaScriptDefine define = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController().GetFormulaScriptDefineByTaskId(taskId);
            string text = "";
            if (define != null && define.Script != null)
            {
                text = Encoding.Default.GetString(define.Script);
            }

            // Switches the whole manager to release mode, not just this instance.
            DesignMode = false;

            ScriptInstance instance = new ScriptInstance();
            instance.DesignMode = this.DesignMode;
            if (instance.Compile(taskId, text) == false)
            {
                if (string.IsNullOrEmpty(text) == false)
                {
                    throw new Library.Script.ScriptException(string.Format("脚本编译错误：{0}", instance.CompileErrorInfo), null);
                }
                return null;
            }

            //注册脚本
            lock (TaskScripts)
            {
                if (TaskScripts.ContainsKey(taskId) == false)
                {
                    Registerscript(instance.NameSpace,instance.OutName, instance);
                    TaskScripts.Add(taskId, instance);
                }
                else
                {
                    // Another caller registered this task first, so its instance is returned and
                    // the new one is not loaded.
                    instance = TaskScripts[taskId];
                }
            }
            return instance;
        }

        /// <summary>
        /// 验证脚本
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="script"></param>
        /// <param name="errorinfo"></param>
        /// <returns></returns>
        public bool CheckScript(int taskId, string script, out string errorinfo)
        {
            errorinfo = "";

            ScriptInstance instance = new ScriptInstance();
            instance.DesignMode = false;
            if (instance.Compile(taskId, script) == false)
            {
                errorinfo = instance.CompileErrorInfo;
                return false;
            }
            return true;
        }

        //移除脚本
        public void UnRegisterTaskScript(int taskId)
        {
            lock (TaskScripts)
            {
                if (TaskScripts.ContainsKey(taskId))
                {
                    var instance = TaskScripts[taskId];
                    // Unloading first also deletes a release-mode DLL before the entry is dropped.
                    instance.UnExecute();
                    TaskScripts.Remove(taskId);
                }
            }
        }        
    }
}
