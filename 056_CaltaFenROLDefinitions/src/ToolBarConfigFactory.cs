/*
 * Decides a toolbar button's mode for a module and task by looking it up in configurations read
 * once from the bound IToolBarConfigRuntimeController. The lookup goes module name, then task
 * sign, then button name, and any missing level yields 0. The overload taking a task ID first
 * resolves the task sign through the runtime view controller.
 */
using System.Collections.Generic;
using CaltaFen.Framework.Asm;
using System;

namespace CaltaFen.ROL.Definitions
{
    public class ToolBarConfigFactory
    {
        private static readonly object InitLock = new object();

        private static IToolBarConfigRuntimeController DefaultInstance = null;

        /// <summary>
        /// Maps module name to task sign to button list; it is loaded on the first GetButtonMode
        /// call and never reloaded in this class, except that a null from GetAllConfigs is retried
        /// on the next call.
        /// </summary>
        private static IDictionary<string, IDictionary<string, IList<ToolBarConfig>>>  ToolBarConfigs { get; set; }
        /// <summary>
        /// 创建工具条配置运行控制器新实例
        /// </summary>
        /// <returns>工具条配置运行控制器</returns>
        public static IToolBarConfigRuntimeController NewInstance()
        {
            if (DefaultInstance == null)
                lock (InitLock)
                {
                    if (DefaultInstance == null)
                    {
                        DefaultInstance = LateBindingManager.NewBindingInstance<IToolBarConfigRuntimeController>();
                    }
                }

            return DefaultInstance;
        }

        //静态方式
        public static int GetButtonMode(string moduleName, string taskSign, string buttonTitle)
        {
            // Called for its side effect of binding DefaultInstance before it is read below.
            NewInstance();

            //通过动态装配调用源代码来判断该按钮是否需要限制操作, 
            //如果运行期工具条操作被限制, 需要传入模块编码及任务Code来逐级确定按钮的状态, 屏蔽按钮等.
            if (DefaultInstance == null)
            {
                return 0; //兼容处理          
            }

            if (ToolBarConfigs == null)
            {
                ToolBarConfigs = DefaultInstance.GetAllConfigs();
            }

            if (ToolBarConfigs == null)
            {
                return 0; //兼容处理
            }

            if (!ToolBarConfigs.ContainsKey(moduleName))
            {
                return 0;//兼容处理
            }

            if (!ToolBarConfigs[moduleName].ContainsKey(taskSign))
            {
                return 0;//兼容处理
            }

            if (ToolBarConfigs[moduleName][taskSign].Count <= 0)
            {
                return 0;//兼容处理
            }


            foreach (ToolBarConfig config in ToolBarConfigs[moduleName][taskSign])
            {
                // String equality is ordinal and case-sensitive; if a button is listed twice, the
                // first matching entry wins.
                if (config.ButtonName == buttonTitle)
                {
                    return (int)config.Status;
                }
            }

            return 0;//兼容处理
        }
        //静态方式
        public static int GetButtonMode(string moduleName, int taskId, string buttonTitle)
        {
            IRunTimeViewController runtimeView = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

            TaskDefine taskDefine = runtimeView.QueryTaskDefine(taskId);

            // An unknown task ID gives 0, as the other missing cases do.
            if (taskDefine == null)
            {
                return 0;
            }

            return GetButtonMode(moduleName, taskDefine.TaskSign, buttonTitle);
        }



      

    }
}
