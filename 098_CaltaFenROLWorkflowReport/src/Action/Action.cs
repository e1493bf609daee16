/*
 * Keeps one process-wide registry of workflow actions. Each Action pairs a numeric Id with a name,
 * a display title and CSS classes. Its flags say whether it is a workflow step, whether it moves
 * the item forward, and whether it changes the form's data state. ActionManager starts with five
 * built-in data-input actions. Every read goes through PostProcessingActions first, which hands
 * the live list to a cached script so the script can edit it in place. Register and UnRegister
 * change the same static list, both directly and through the extension-point overrides, so an
 * action added by an extension is seen by every later caller.
 */
using System;

using System.Collections.Generic;

using CaltaFen.Framework.Asm;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.UserService;

using CaltaFen.ROL.BLL;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataState;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.JavaLib;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;

namespace CaltaFen.ROL.Workflow.Report.Action
{
    /// <summary>
    /// Deriving from ExtensionAttribute lets an Action be passed to ActionManager's extension-point
    /// Register and UnRegister overrides, which cast it back to Action.
    /// </summary>
    [Serializable]
    public class Action : ExtensionAttribute
    {
        public int Id { get; set; }

        public string Name { get; set; }
        public string Title { get; set; }
        public string CssClass { get; set; }

        public bool IsWfAction { get; set; }
        /// <summary>
        /// IsForward and UpdateFormState keep their default false and NextState its default value,
        /// so an action built this way neither forwards the item nor changes form state.
        /// </summary>
        public Action(int id, string name, string title, string cssClass)
        {
            this.Id = id;
            this.Name = name;
            this.Title = title;
            this.CssClass = cssClass;
            this.IsWfAction = false;
        }
        /// <summary>
        /// UpdateFormState is forced to false and NextState is left at its default; the built-in
        /// entries 101 and 104 use this form.
        /// </summary>
        public Action(int id, string name, string title, string cssClass, bool isWfAction, bool isforward)
        {
            this.Id = id;
            this.Name = name;
            this.Title = title;
            this.CssClass = cssClass;
            this.IsWfAction = isWfAction;
            this.IsForward = isforward;
            this.UpdateFormState = false;
        }
        /// <summary>
        /// NextState only carries meaning together with updateFormState; entries 102, 103 and 105
        /// use this form to name the state the data moves to: Uploaded, Rejected or Confirmed.
        /// </summary>
        public Action(int id, string name, string title, string cssClass, bool isWfAction, bool isforward, bool updateFormState, RolDataState nextState)
        {
            this.Id = id;
            this.Name = name;
            this.Title = title;
            this.CssClass = cssClass;
            this.IsWfAction = isWfAction;
            this.IsForward = isforward;
            this.UpdateFormState = updateFormState;
            this.NextState = nextState;
        }

        /// <summary>
        /// 是否提交事件
        /// </summary>
        public bool IsForward { get; set; }

        public bool UpdateFormState { get; set; }

        public RolDataState NextState { get; set; }

    }
    /// <summary>
    /// 数据采集报表相关操作管理器。
    /// </summary>
    public class ActionManager : ExtensionPoint
    {
        /// <summary>
        /// 系统定义的所有动作。
        /// </summary>
        static List<Action> _actions = new List<Action>(){
                #region 填报流程工作项
        new Action(101,"wfDataInput_Upload_Submit","提交","datainput datainput-submit",true,true),
        new Action(102,"wfDataInput_Upload_DataUpload",StaticName.Upload ,"datainput datainput-upload",true,true,true,RolDataState.Uploaded),
        new Action(103,"wfDataInput_Upload_DataReject",StaticName.Return,"datainput datainput-reject",true,false,true,RolDataState.Rejected),
        new Action(104,"wfDataInput_Upload_Back","驳回","datainput datainput-return",true,false),
        new Action(105,"wfDataInput_Upload_DataConfirm",StaticName.Confirm,"datainput datainput-confirm",true,true,true,RolDataState.Confirmed),
               
        #endregion
                };

        /// <summary>
        /// Returns the live list, not a copy, so a caller that changes it changes the registry.
        /// </summary>
        public static List<Action> GetAllActions()
        {
            PostProcessingActions();
            return _actions;
        }

        /// <summary>
        /// Runs the script hook twice per call, once here and once inside FindById.
        /// </summary>
        public static bool Exist(int id)
        {
            PostProcessingActions();
            return (FindById(id) != null);
        }
        /// <summary>
        /// Linear scan that returns the first action with a matching Id, or null when none exists.
        /// </summary>
        public static Action FindById(int id)
        {
            PostProcessingActions();
            foreach (Action action in _actions)
            {
                if (action.Id == id)
                {
                    return action;
                }
            }
            return null;
        }
        /// <summary>
        /// Uses string equality, so the match is case-sensitive; returns the first match or null.
        /// </summary>
        public static Action FindByName(string name)
        {
            PostProcessingActions();
            foreach (Action action in _actions)
            {
                if (action.Name == name)
                {
                    return action;
                }
            }
            return null;
        }
        /// <summary>
        /// Adds only when no action with the same Id exists, so registering another action with Id
        /// 101 leaves the built-in entry in place.
        /// </summary>
        public static void Register(Action action)
        {
            if (!Exist(action.Id))
                _actions.Add(action);
        }
        public static void UnRegister(Action action)
        {
            // Stepping i back after RemoveAt stops the element that shifts into slot i from being
            // skipped, so duplicates with the same Id are all removed.
            for (int i = 0; i < _actions.Count; i++)
            {
                if (_actions[i].Id == action.Id)
                {
                    _actions.RemoveAt(i);
                    i--;
                }
            }
        }
        /// <summary>
        /// Looks up a script instance named PostProcessingInitActions in the current context's
        /// script cache. If that instance exposes a public method of the same name, it is invoked
        /// with the shared list as its only argument. When either is missing, the list is left as
        /// it is.
        /// </summary>
        private static void PostProcessingActions()
        {
            IScriptManager scriptEngine = (IScriptManager)(object)Context.GetRolContext(AppUtils.CurrentContext).Instance.ScriptCache;
            object instance = scriptEngine.GetScriptInstance(AppUtils.CurrentContext,0, "PostProcessingInitActions");
            if (instance != null)
            {
                MethodInfo method = instance.GetType().GetMethod("PostProcessingInitActions");
                if (method != null)
                {
                    object[] args = new object[1];
                    args[0] = _actions;
                    method.Invoke(instance, args);
                }
            }
        }

        #region 对扩展标准注册的索引的更新
        /// <summary>
        /// 注册扩展的动作
        /// </summary>
        /// <param name="assembly">扩展所在的程序集</param>
        /// <param name="attribute">当前注册的扩展动作</param>
        public override void Register(Assembly assembly, ExtensionAttribute attribute)
        {
            // The cast throws InvalidCastException when the attribute is not an Action.
            Register((Action)attribute);
        }
        /// <summary>
        /// 注销扩展的动作
        /// </summary>
        /// <param name="assembly">扩展所在的程序集</param>
        /// <param name="attribute">当前注销的扩展动作</param>
        public override void UnRegister(Assembly assembly, ExtensionAttribute attribute)
        {
            UnRegister((Action)attribute);
        }
        #endregion
    }
}
