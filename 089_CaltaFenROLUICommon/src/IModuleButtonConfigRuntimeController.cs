using System.Collections.Generic;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;

namespace CaltaFen.ROL.UI.Common
{
    /// <summary>
    /// 按钮配置运行时控制接口
    /// </summary>
    public interface IModuleButtonConfigRuntimeController
    {
        #region 更改
        /// <summary>
        /// 设置该模块所有的按钮配置到数据库
        /// </summary>
        /// <param name="module">当前模块</param>
        /// <param name="buttons">按钮名称列表</param>
        /// <returns></returns>
        bool Insert(ModuleConfigration module, List<string> buttons);

        /// <summary>
        /// 当新增任务是的按钮配置
        /// </summary>
        /// <param name="module">当前模块</param>
        /// <param name="buttons">按钮列表</param>
        /// <returns>是否成功</returns>
        bool Upldate(ModuleConfigration module, List<ToolBarButton> buttons, IContext context);

        /// <summary>
        /// 当新增任务是的按钮配置
        /// </summary>
        /// <param name="module">当前模块</param>
        /// <param name="buttons">按钮列表</param>
        /// <returns>是否成功</returns>
        bool Upldate(ModuleConfigration module, List<ToolBarButton> buttons, int taskId, IContext context);

        /// <summary>
        /// 隐藏特定按钮
        /// </summary>
        /// <param name="module">当前模块</param>
        /// <param name="buttons">按钮列表</param>
        /// <returns>是否成功</returns>
        bool Hide(ModuleConfigration module, List<ToolBarButton> buttons, IContext context);
        #endregion

        #region 查询
        /// <summary>
        /// 获取按钮列表
        /// </summary>
        /// <param name="module">模块</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="pluginCode">插件编码</param>
        /// <returns></returns>
        List<ToolItem> QueryButtonItems(ModuleConfigration module, int taskId, string pluginCode, IContext context);

        /// <summary>
        /// 查询所有按钮配置
        /// </summary>
        /// <param name="module">当前模块</param>
        /// <param name="context">上下文</param>
        /// <param name="taskId">数据方案ID</param>
        /// <returns>按钮配置字典集合</returns>
        Dictionary<string, ToolBarButton> QueryAllButtons(ModuleConfigration module, IContext context, int taskId);

        /// <summary>
        /// 查询按钮配置
        /// 先查询用户配置表，如果看到是公共按钮，则查询公共按钮表
        /// 如果查询到公共按钮表有公共按钮，则更新用户配置表，使得该用户获取到按钮配置
        /// 如果查询到公共按钮表也没有该按钮，则证明是插件配置的按钮，也将插件配置按钮保存到用户配置表
        /// </summary>
        /// <param name="module">当前模块</param>
        /// <param name="taskId">数据方案ID</param>
        /// <param name="userKey">用户ID</param>
        /// <returns>按钮配置字典集合</returns>
        Dictionary<string, ToolBarButton> QueryButtonConfigs(ModuleConfigration module, int taskId, int userKey);

        /// <summary>
        /// 当用户修改了按钮配置后，把用户配置按钮表中的按钮配置弄到cache中，以后模块按钮打开，是从cache中取数据
        /// 而不必通过模块按钮配置获取器多次到用户配置按钮表获取按钮配置
        /// </summary>
        /// <param name="module"></param>
        /// <param name="taskId"></param>
        /// <param name="userKey"></param>
        void RefreshButtons(ModuleConfigration module, int taskId, int userKey);

        /// <summary>
        /// 返回缓存中的按钮配置
        /// </summary>
        /// <param name="module"></param>
        /// <param name="taskId"></param>
        /// <param name="userKey"></param>
        /// <returns></returns>
        Dictionary<string, ToolBarButton> QueryButtonsInCache(ModuleConfigration module, int taskId, int userKey);


        /// <summary>
        /// 从用户按钮配置表中取出按钮配置信息
        /// </summary>
        /// <param name="module"></param>
        /// <param name="taskId"></param>
        /// <param name="userKey"></param>
        /// <returns></returns>
        Dictionary<string, ToolBarButton> QueryUserConfigs(ModuleConfigration module, int taskId, int userKey);

        /// <summary>
        /// 删除用户对该界面的某个任务配置的按钮
        /// </summary>
        /// <param name="module">视图界面定义信息</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="userKey">用户ID</param>
        /// <returns>成功为TRUE</returns>
        bool Delete(ModuleConfigration module, int taskId, int userKey);

        #endregion
    }
}
