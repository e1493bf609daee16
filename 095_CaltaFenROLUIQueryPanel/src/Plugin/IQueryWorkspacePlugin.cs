using System.Collections.Generic;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.QueryPanel.Common;
using CaltaFen.ROL.UI.QueryPanel.Block;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.QueryPanel.Workspace;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model.CM;

namespace CaltaFen.ROL.UI.QueryPanel.Plugin
{
    /// <summary>
    /// 查询工作区插件
    /// </summary>
    public interface IQueryWorkspacePlugin : IPluginModel
    {
        /// <summary>
        /// Shows a message in the workspace.
        /// </summary>
        void ShowInfo(string info);

        /// <summary>
        /// ReadOnly is exposed here for use by other query modules.
        /// </summary>
        bool ReadOnly { get; set; }//外面查询模块也用，需要暴露接口
        IPanelBtnsProvider PanelBtnsProvider { get; set; }

        /// <summary>
        /// 添加
        /// </summary>
        /// <returns></returns>
        void AddQueryBlock(QueryBlockItem blockItem);

        /// <summary>
        /// Overload that also sets title visibility and full-screen display for the block.
        /// </summary>
        void AddQueryBlock(QueryBlockItem blockItem, bool isTitleVisiable, bool isFullScreen);
        /// <summary>
        /// 添加多个查询块
        /// </summary>
        /// <param name="blockItems"></param>
        void AddQueryBlocks(QueryBlockItem[] blockItems);

        /// <summary>
        /// The two UpdateQueryBlock overloads mirror the AddQueryBlock overloads.
        /// </summary>
        void UpdateQueryBlock(QueryBlockItem blockItem);

        void UpdateQueryBlock(QueryBlockItem blockItem, bool isTitleVisiable, bool isFullScreen);
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="blockName"></param>
        void DeleteQueryBlock(string blockName);
        /// <summary>
        /// 清空工作区
        /// </summary>
        void ClearAll();

        /// <summary>
        /// 清空工作区缓存信息
        /// </summary>
        void ClearQueryBlockCache();
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="blockId"></param>
        /// <returns></returns>
        QueryBlockItem FindQueryBlock(int blockId);
        /// <summary>
        /// 获取视图块
        /// </summary>
        /// <returns></returns>
        QueryBlockItem[] GetAllQueryBlocks();
        /// <summary>
        /// 刷新所有视图
        /// </summary>
        /// <param name="isUpdate">是否重新获取数据</param>
        void RefreshAllBlocks(bool isUpdate);
        /// <summary>
        /// 选中的视图
        /// </summary>
        /// <returns></returns>
        string SelectedName { get; }

        /// <summary>
        /// 定制面板名称
        /// </summary>
        /// <returns></returns>
        string CommandPanelName { get; }

        /// <summary>
        /// 更新指定维度项目
        /// </summary>
        /// <param name="dragId"></param>
        /// <param name="selectItems"></param>
        void UpdateSelectItems(int blockId, int dragId, QuerySelectItem[] selectItems);

        /// <summary>
        /// Adds items to a dimension without replacing the existing ones, unlike UpdateSelectItems.
        /// </summary>
        void AppandSelectItems(int blockId, int dragId, QuerySelectItem[] selectItems);
        /// <summary>
        /// 更新维度项目标题
        /// </summary>
        /// <param name="blockId"></param>
        /// <param name="dragId"></param>
        /// <param name="selectItemCode"></param>
        /// <param name="selectItemTitle"></param>
        void UpdateSelectItemTitle(int blockId, int dragId, string selectItemCode, string selectItemTitle);

        /// <summary>
        /// 删除全部指定维度项目
        /// </summary>
        /// <param name="blockId"></param>
        /// <param name="dragId"></param>
        void DeleteAllSelectItems(int blockId, int dragId);

        /// <summary>
        /// Removes only the listed ids; DeleteAllSelectItems clears the whole dimension.
        /// </summary>
        void DeleteSelectItems(int blockId, int dragId, string[] selectItemIds);

        /// <summary>
        /// Returns a bool so callers can tell whether the move took place.
        /// </summary>
        bool MoveUpOrDownSelectItems(int blockId, int dragId, int index, bool isUp);

        /// <summary>
        /// Model lookups by block id, kept apart from the QueryBlockItem lookups above.
        /// </summary>
        IQueryBlockModel GetBlockModel(int blockId);
        List<IQueryBlockModel> QueryAllBlockModels();
    }
}
