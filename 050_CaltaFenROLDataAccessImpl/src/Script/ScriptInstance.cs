/*
 * Compiles one task's script text into a DLL under the application's bin folder, loads it, and
 * creates the script class instance. Compile fixes the assembly, namespace and class names from
 * the task id and a timestamp taken at construction. In design mode, Compile only checks that a
 * prebuilt DLL exists. Execute loads the assembly through a ScriptExecuter, GetScriptInstance
 * lazily creates and initializes the class object, and UnExecute releases the executer and,
 * outside design mode, deletes the DLL.
 */
using System;
using CaltaFen.Library.Script;
using System.IO;
using System.Reflection;
using com.miletra.expression.common;
using com.miletra.expression.parsing;
using System.CodeDom.Compiler;
using com.miletra.expression.functions;
using com.miletra.expression.token;
using com.miletra.expression.nodes;
using CaltaFen.ROL.ScriptBase;
using com.miletra.expression.expression;
using com.miletra.expression.data;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.Nep;
using CaltaFen.ROL.ScriptProvider;
using CaltaFen.ROL.DataAccess.Impl.Cache;

namespace CaltaFen.ROL.DataAccess.Impl.Script
{
    [Serializable]
    public class ScriptInstance
    {
        /// <summary>
        /// Compiled DLLs are written to and read from this folder.
        /// </summary>
        readonly string _outpath = AppDomain.CurrentDomain.BaseDirectory + @"bin\";

        private ScriptExecuter _scriptExecuter;

        private string ver;
        private object scriptObject;

        //新设脚本代码输出程序集
        public System.Reflection.Assembly ScriptAssembly
        {
            // Throws NullReferenceException until Execute has created an executer.
            get { return _scriptExecuter.ScriptAssembly; }
        }

        //获取输出类的对象实例
        public object GetScriptInstance()
        {
            if (_scriptExecuter != null)
            {
                if (scriptObject != null)
                {
                    return scriptObject;
                }

                scriptObject = _scriptExecuter.ScriptAssembly.CreateInstance(ScriptClassName);

                if(scriptObject!=null)
                {
                    var method = scriptObject.GetType().GetMethod("Initialize");
                    if (method != null)
                    {
                        method.Invoke(scriptObject, null);
                    }
            }

                return scriptObject;
            }
            return null;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public ScriptInstance()
        {
            // Timestamp used as the version suffix, so each ScriptInstance in release mode gets
            // its own assembly and class name.
            ver = DateTime.Now.ToString("yyMMddhhmmss");
        }

        /// <summary>
        /// 脚本原始文本
        /// </summary>
        public string ScriptText
        {
            get;
            set;
        }

        /// <summary>
        /// 任务ID
        /// </summary>
        public int TaskId
        {
            get;
            set;
        }

        /// <summary>
        /// 输出程序集名称
        /// </summary>
        public string OutName
        {
            get;
            set;
        }

        /// <summary>
        /// 输出程序集名称
        /// </summary>
        public string NameSpace
        {
            get;
            set;
        }

        /// <summary>
        /// 输出类名称
        /// </summary>
        public string ScriptClassName
        {
            get;
            set;
        }

        public bool DesignMode
        {
            get;
            set;
        }

        private string _CompileErrorInfo;
        /// <summary>
        /// 得到编译错误提示信息
        /// </summary>
        public string CompileErrorInfo
        {
            get { return _CompileErrorInfo; }
        }

        /// <summary>
        /// 编译脚本
        /// </summary>
        /// <returns></returns>
        public bool Compile(int taskid, string scripttext)
        {
            this.ScriptText = scripttext;
            this.TaskId = taskid;
            NameSpace = CommonConst.GetOutPutName(TaskId, ver, DesignMode);
            this.OutName = NameSpace + ".DLL";
            this.ScriptClassName = "Script_" + taskid.ToString();

            if (DesignMode)
            {
                // Design mode compiles nothing; success only means a DLL with the fixed name
                // already exists.
                return File.Exists(_outpath + OutName);                
            }

            if (string.IsNullOrEmpty(scripttext) == true)
            {
                // In release mode, an empty or null script fails without a compile error message.
                return false;
            }

            ScriptClassName = ScriptClassName + "_V" + ver;

            //清理原始程序集
            if (File.Exists(_outpath + OutName))
            {
                File.Delete(_outpath + OutName);
            }

            //编译脚本
            ScriptCompilerProvide provide=new ScriptCompilerProvide(scripttext,ScriptClassName,_outpath);
            ScriptCompiler compiler = provide.GetScriptComiler();
            string newtext = provide.ScriptText;
            this.ScriptText = newtext;

            string outPutPath = _outpath + OutName;

            try
            {
                _CompileErrorInfo = "";                
                compiler.BuildScript(outPutPath, newtext, DesignMode, false);
            }
            catch (Exception ex)
            {
                // Compile errors are reported as false plus the message in CompileErrorInfo, not
                // as exceptions.
                _CompileErrorInfo = ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// 输出对象
        /// </summary>
        public object Instance 
        {
            get { return _instance;}
        }
        private object _instance;
        //脚本名称
        public string ScriptName { get;set; }
        /// <summary>
        /// 执行脚本
        /// </summary>
        public void Execute(string scriptnamespace,string scriptname)
        {
            this.ScriptName = scriptname;
            // Any previously loaded executer is released first, which outside design mode also
            // deletes this instance's DLL before the new executer loads it.
            UnExecute();
            _scriptExecuter = new ScriptExecuter(scriptnamespace, this.ScriptName, this._outpath, ScriptClassName);
            if (_scriptExecuter.ExeObject == null)
            {
                return;
            }
            this._instance = _scriptExecuter.ExeObject;
        }

        /// <summary>
        /// 移除已经执行的脚本
        /// </summary>
        public void UnExecute()
        {
            if (_scriptExecuter != null)
            {
                _scriptExecuter.ScriptAssembly = null;
                _scriptExecuter.Dispose();
                _scriptExecuter = null;

                // A release-mode DLL is deleted when its script is unloaded, while a design-mode
                // DLL stays on disk.
                if (!DesignMode)
                {
                    if (File.Exists(_outpath + OutName))
                    {
                        File.Delete(_outpath + OutName);
                    }
            }
        }
        }
    }
}
