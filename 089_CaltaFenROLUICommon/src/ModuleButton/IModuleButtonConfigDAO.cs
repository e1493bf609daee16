/*
 * Data access contract for a module's toolbar buttons, and every method is scoped by a
 * ModuleConfigration and a task id. Queries come in two shapes: ToolItem lists filtered by plugin
 * code, and ToolBarButton dictionaries keyed by string. Those dictionaries are either built with
 * an IContext or read from the cache by user key. RefreshButtons takes the same module, task and
 * user-key triple as QueryButtonsInCache.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.Common.ModuleButton
{
    public interface IModuleButtonConfigDAO
    {
        #region 方法

        List<ToolItem> QueryButtonItems(ModuleConfigration module, int taskId, string pluginCode, IContext context);

        Dictionary<string, ToolBarButton> QueryAllButtons(ModuleConfigration module, IContext context, int taskId);

        void RefreshButtons(ModuleConfigration module, int taskId, int userKey);

        /// <summary>
        /// 根据模块和用户的key,查询按钮
        /// </summary>
        /// <param name="module">模块</param>
        /// <param name="taskId">任务id</param>
        /// <param name="userKey">用户的key</param>
        /// <returns></returns>
        Dictionary<string, ToolBarButton> QueryButtonsInCache(ModuleConfigration module, int taskId, int userKey);
        #endregion 方法
    }
}
