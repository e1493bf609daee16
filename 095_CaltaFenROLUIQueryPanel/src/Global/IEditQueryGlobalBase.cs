/*
 * Adds editing operations to the query global model, covering page select items, custom fields,
 * row and column titles and caliber trees. It also declares a provider interface that holds the
 * state these operations share with the client. Provider properties tagged with script attributes
 * are relayed through client functions instead of plain fields.
 */
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.Query;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.QueryPanel.Global
{
    public interface IEditQueryGlobalBase : IQueryGlobalBase, IStudio
    {
        /// <summary>
        /// 选择所有项目
        /// </summary>
        /// <param name="memoryDragId"></param>
        void GetSelectItems(int memoryDragId);
       
        /// <summary>
        /// 更新所有项目
        /// </summary>
        /// <param name="type"></param>
        void UpdatePageSelectItems(string type);
      
        /// <summary>
        /// 删除页面项目
        /// </summary>
        void DeleteAll();
        /// <summary>
        /// 获取页面项目
        /// </summary>
        void SetSelectItems();
        /// <summary>
        /// 选择自定义度量
        /// </summary>
        void UpdateCustomFields();
        /// <summary>
        /// 列标题选择
        /// </summary>
        void OnFieldTitleSet();
        /// <summary>
        /// 行标题选择
        /// </summary>
        void OnDragTitleSet();
        /// <summary>
        /// 重载口径树
        /// </summary>
        void ReloadCaliberList();
        /// <summary>
        /// 根据口径分组加载口径树
        /// </summary>
        void ReloadCaliberGroupTree();
    }

    public interface IEditQueryGlobalBaseProvider : IQueryGlobalBaseProvider, IStudioProvider
    {
        /// <summary>
        /// AllItems and AllCalibers feed one client function, and the trailing boolean, false here
        /// and true for calibers, tells the two loads apart.
        /// </summary>
        [ModelScriptSetter("this.__setAllItems(value,false)")]
        string AllItems { set; }

        [ModelScriptSetter("this.__setAllItems(value,true)")]
        string AllCalibers { set; }

        QueryDragDefine CurrentDragDefine { get; }

        /// <summary>
        /// Select items go out through SetPageSelectItems and come back through the separate
        /// GetPageSelectItems getter, both as jagged string arrays.
        /// </summary>
        [ModelScriptSetter("this.__setSetPageSelectItems(value)")]
        string[][] SetPageSelectItems { set; }

        [ModelScriptGetter("return this.__getGetPageSelectItems()")]
        string[][] GetPageSelectItems { get; }

        [ModelScriptGetter("return this.__getPageBarData()")]
        [ModelScriptSetter("this.__setPageBarData(value)")]
        string PageBarData { get; set; }

        int CaliberGroupId { set; get; }

        bool IsFirstSelect { get; set; }
    }

}
