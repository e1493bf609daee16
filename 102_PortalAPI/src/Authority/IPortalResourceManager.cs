/*
 * Declares the contract for managing portal tabs and modules: reading, inserting, updating,
 * deleting, reordering and copying tabs by reference string, finding modules by tab and module
 * reference or by code, and loading layouts, containers and module groups. Tab and module data use
 * PortalDefinition types, while loaded data and code lookups use the ROL authority types; ShowMode
 * sets free-window display.
 */
using System.Collections;
using System.Collections.Generic;

using static Portal.PortalDefinition;
using CaltaFen.ROL.Authority;
namespace Portal.API.Authority
{
    /// <summary>
    /// 资源管理器
    /// </summary>
    public interface IPortalResourceManager
    {
        #region 属性

        int TabCount { get; }

        Tab CurrentTab { get; }

        #endregion

        #region 方法

        #region 选项卡方法

        Tab GetTab(string reference);

        ArrayList GetRootTabs();

        ArrayList GetChildTabs(string reference);

        /// <summary>
        /// withSubtab states whether the tab's child tabs are deleted along with it.
        /// </summary>
        bool DeleteTab(string reference, bool withSubtab);

        bool UpdateTab(string reference, PortalDefinition.Tab tab);

        bool InsertTab(string parentRef, PortalDefinition.Tab tab);

        /// <summary>
        /// 将指定的选项卡上移（排序号-1）
        /// </summary>
        /// <param name="tabRef"></param>
        /// <returns></returns>
        bool MoveTabUp(string tabRef);

        /// <summary>
        /// 将指定的选项卡下移（排序号+1）
        /// </summary>
        /// <param name="tabRef"></param>
        /// <returns></returns>
        bool MoveTabDown(string tabRef);

        #endregion

        #region 模块的操作

        /// <summary>
        /// 所有模块
        /// </summary>
        /// <returns></returns>
        ArrayList GetAllModules();

        /// <summary>
        /// 根据选项卡reference编号和模块reference编号获取模块
        /// </summary>
        /// <param name="tabRef">选项卡reference编号</param>
        /// <param name="modRef">模块reference编号</param>
        /// <returns>模块</returns>
        PortalDefinition.Module GetModule(string tabRef, string modRef);

        bool DeleteModule(string modRef);

        bool UpdateModule(string tabRef, string modRef, PortalDefinition.Module module);

        bool InsertModule(string tabRef, PortalDefinition.Module module);

        #endregion

        bool ReNamedTabTitle(string title);

        bool ReNamedModuleTitle(string title);

        void LoadLayouts(List<RolLayout> layouts);
        void LoadContainor(List<RolContainer> containers);
        /// <summary>
        /// This overload takes an operator key with the module groups; the next one takes the
        /// groups alone.
        /// </summary>
        void LoadModules(int operatorKey, List<RolModuleGroup> moduleGroups);
        void LoadModules(List<RolModuleGroup> moduleGroups);

        Tab GetTabByModule(string modRef);
        /// <summary>
        /// Copies the tab named by resourceTabRef into a new tab with the given reference, title
        /// and parent reference.
        /// </summary>
        bool CopyTab(string resourceTabRef, string newTabRef, string newTabTitle, string newParent);

        /// <summary>
        /// 根据传入模块编码获取模块。
        /// </summary>
        /// <param name="code">模块编码</param>
        /// <returns>模块</returns>
        RolModule GetModuleByCode(string code);

        /// <summary>
        /// ParamToList and ParamToStr convert in opposite directions between a parameter string and
        /// an ArrayList of parameters.
        /// </summary>
        ArrayList ParamToList(string paramlink);

        string ParamToStr(ArrayList paramlist);

        #endregion
    }

    /// <summary>
    /// 定义自由窗口显示模式
    /// </summary>
    public enum ShowMode
    {
        /// <summary>
        /// Values are given explicitly as 0 and 1, so stored or compared numbers stay fixed.
        /// </summary>
        Standard = 0,

        Maximize = 1,
    }
}
