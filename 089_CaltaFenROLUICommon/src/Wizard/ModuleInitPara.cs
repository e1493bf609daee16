/*
 * Reads a module's bound parameters for the wizard. SetModuleTabInfo stores the module and tab
 * references in the domain's user state. The TryGet methods later read them back, fetch the module
 * parameter list and look for the task id, the formula scheme id or the task group.
 * SetModuleTabInfo must therefore run first, typically in the module's init; otherwise every
 * TryGet returns false. The shared InitParam instance reads the same ModuleRef and TabRef keys
 * that SetModuleTabInfo writes.
 */
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.Common;
using Portal;
using Portal.API;

namespace CaltaFen.ROL.UI.Common.Wizard
{
    public class ModuleInitPara
    {
        private readonly string ModuleRefStr;

        private readonly string TabRefStr; 

        /// <summary>
        /// The constructor is protected, so callers normally go through InitParam; the two strings
        /// are the user-state keys the lookups read.
        /// </summary>
        protected  ModuleInitPara(string moduleRefStr, string tabRefStr)
        {
            this.ModuleRefStr = moduleRefStr;

            this.TabRefStr = tabRefStr;
        }

        public static readonly ModuleInitPara InitParam = new ModuleInitPara("ModuleRef", "TabRef");

        /// <summary>
        /// 向UserState赋值（需要写到模块init方法中）
        /// 例如UIClientTaskSelectForWizard模块需要此信息
        /// </summary>
        public static void SetModuleTabInfo(CaltaFen.ROL.UI.Model.Common.Model model)
        {
            // Casts the provider to IModulePara, so a provider that does not implement it makes
            // this throw.
            model.Domain.UserState["ModuleRef"] = ((IModulePara)model.Provider).ModuleRef;
            model.Domain.UserState["TabRef"] = ((IModulePara)model.Provider).TabRef;
        }

        /// <summary>
        /// 从模块绑定的参数
        /// 查找任务Id
        /// </summary>
        public bool TryGetDefaultTaskId(CaltaFen.ROL.UI.Model.Common.Model model, out int taskId)
        {
            taskId = 0;

            //UserState中必须有属性ModuleRef和TabRef
            object moduleObj;
            object tabObj;
            // Both keys must exist, be non-null and give non-empty strings; any miss returns false
            // with taskId still 0.
            if (!model.Domain.UserState.TryGetValue(this.ModuleRefStr, out moduleObj) ||
                !model.Domain.UserState.TryGetValue(this.TabRefStr, out tabObj))
            {
                return false;
            }

            if (moduleObj == null || tabObj == null)
            {
                return false;
            }
            string moduleRef = moduleObj.ToString();
            string tabRef = tabObj.ToString();

            if (string.IsNullOrEmpty(moduleRef) || string.IsNullOrEmpty(tabRef))
            {
                return false;
            }

            // The tab reference comes first in this call and the module reference second.
            List<ModulePara> modulePara = Module.GetModuleParas(tabRef, moduleRef);

            foreach (ModulePara para in modulePara)
            {
                // Only the first TaskId parameter counts. "12" gives true and 12; "0" or "abc"
                // give false and 0; "-3" gives false but leaves taskId at -3.
                if (para.name == "TaskId")
                {
                    if (int.TryParse(para.value, out taskId) && taskId > 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            
            //没有配置
            return false;
        }

        /// <summary>
        /// 从模块绑定的参数
        /// 查找公示方案
        /// </summary>
        public bool TryGetDefaultFmlId(CaltaFen.ROL.UI.Model.Common.Model model, out int fmlId)
        {
            fmlId = 0;

            //UserState中必须有属性ModuleRef和TabRef
            object moduleObj;
            object tabObj;
            // Same user-state checks as TryGetDefaultTaskId, with fmlId left at 0 on any miss.
            if (!model.Domain.UserState.TryGetValue(this.ModuleRefStr, out moduleObj) ||
                !model.Domain.UserState.TryGetValue(this.TabRefStr, out tabObj))
            {
                return false;
            }

            if (moduleObj == null || tabObj == null)
            {
                return false;
            }

            string moduleRef = moduleObj.ToString();
            string tabRef = tabObj.ToString();

            if (string.IsNullOrEmpty(moduleRef) || string.IsNullOrEmpty(tabRef))
            {
                return false;
            }

            List<ModulePara> modulePara = Module.GetModuleParas(tabRef, moduleRef);

            foreach (ModulePara para in modulePara)
            {
                // Same rules as for TaskId: the first FormulaScheme entry decides, and only a
                // positive integer returns true.
                if (para.name == "FormulaScheme")
                {
                    if (int.TryParse(para.value, out fmlId) && fmlId > 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 从模块带的参数里获取 TaskGroup 的标识方案Id
        /// </summary>
        public bool TryGetDefaultTaskGroup(CaltaFen.ROL.UI.Model.Common.Model model, out string taskGroup)
        { 
            taskGroup = string.Empty;
            //UserState中必须有属性ModuleRef和TabRef
            object moduleObj;
            object tabObj;
            // Same user-state checks as the other lookups, with taskGroup left empty on any miss.
            if (!model.Domain.UserState.TryGetValue(this.ModuleRefStr, out moduleObj) ||
                !model.Domain.UserState.TryGetValue(this.TabRefStr, out tabObj))
            {
                return false;
            }

            if (moduleObj == null || tabObj == null)
            {
                return false;
            }

            string moduleRef = moduleObj.ToString();
            string tabRef = tabObj.ToString();

            if (string.IsNullOrEmpty(moduleRef) || string.IsNullOrEmpty(tabRef))
            {
                return false;
            }

            List<ModulePara> modulePara = Module.GetModuleParas(tabRef, moduleRef);

            foreach (ModulePara para in modulePara)
            {
                // The first TaskGroup entry decides, and taskGroup keeps the raw value even when
                // the method returns false. For example, "default" returns false with taskGroup
                // set to "default", while "A;B" returns true and callers split it on semicolons.
                if (para.name == "TaskGroup")
                {
                    taskGroup = para.value;
                    if (string.IsNullOrEmpty(taskGroup) || taskGroup == "default")
                    {
                        return false;
                    }

                    return true;
                }
            }

            return false;
        }

        
    }
}
