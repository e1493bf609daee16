/*
 * Page class for managing synchronization groups and schemes. It declares the toolbar item names
 * that the nested models compare against, and the page's controls. It also holds static parsers
 * for the "current-previous-next" id strings that the scheme list puts on its move buttons. On the
 * first request it resolves the script base URL.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Types;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System;
using System.Web;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using CaltaFen.ROL.MultiStageDeploy.Resource;
using Portal.API;
using CaltaFen.Nep;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.MultiStageDeploy.DataManage;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy
{
    [UsingModels(
        typeof(SynchronizationManagerModel),
        typeof(SynchronizationGroupToolbarModel),
        typeof(SynchronizationSchemeToolbarModel),
        typeof(SynchronizationGroupDSModel),
        typeof(SynchronizationGroupTreeModel),
        typeof(SynchronizationSchemeDSModel),
        typeof(SynchronizationSchemeModel))]
    public partial class SynchronizationManager : Module
    {
        #region 私有变量

        /// <summary>
        /// These names are also command names. The delete and remove names reappear as commandName
        /// values in client confirmations and row buttons, so renaming one means changing every
        /// place that compares against it.
        /// </summary>
        private const string ItemName_AddSynchronizationGroup = "AddSynchronizationGroup";				// 新建分组
        private const string ItemName_EditSynchronizationGroup = "EditSynchronizationGroup";				// 编辑分组
        private const string ItemName_DeleteSynchronizationGroup = "DeleteSynchronizationGroup";			// 删除分组
        private const string ItemName_MoveUpSynchronizationGroup = "MoveUpSynchronizationGroup";			// 上移分组
        private const string ItemName_MoveDownSynchronizationGroup = "MoveDownSynchronizationGroup";		// 下移分组
        private const string ItemName_ShareSynchronizationGroup = "ShareSynchronizationGroup";				// 授权分组
        private const string ItemName_ExecuteSynchronizationGroup = "ExecuteSynchronizationGroup";			// 执行分组
        private const string ItemName_EditSchemeToGroup = "EditSchemeToGroup";								// 管理方案

        private const string ItemName_AddSynchronizationScheme = "AddSynchronizationScheme";				// 新建方案
        private const string ItemName_DeleteSynchronizationScheme = "DeleteSynchronizationScheme";			// 删除方案
        private const string ItemName_RemoveSchemeFromGroup = "RemoveSchemeFromGroup";						// 移除方案
        private const string ItemName_ImportSynchronizationData = "ImportSynchronizationData";				// 导入同步数据
        private const string ItemName_ExportSynchronizationData = "ExportSynchronizationData";				// 导出同步数据
        private const string ItemName_ViewSynchronizationHistory = "ViewSynchronizationHistory";			// 查看同步历史信息
        private const string ItemName_UpdateLocalServer = "UpdateLocalServer";								// 更新服务器
        #endregion

        #region 页面初始化

        protected WebDataSetControl wdsSynchronizationGroupTree; //分组树
        protected WebDataSetControl wdsSynchronizationSchemeList;//方案列表
        protected WebNavigationControl wncGroup;			// 方案分组做面导航；
        protected WebNavigationControl wncEntity;			// 方案分组右面导航；
        protected TreeControl SynchronizationGroupTree;		// 分组树
        /// <summary>
        /// Resolved only on the first request. On post-backs it keeps its empty initial value.
        /// </summary>
        protected string BaseJsUrl = ""; //Js根目录

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BaseJsUrl = ResolveUrl("~/Modules/MultiStageDeploy/Script/");
            }
        }
        #endregion

        #region 静态方法：获取当前ID

        /// <summary>
        /// Returns the number before the first hyphen, e.g. 15 from "15-12-18". A string with no
        /// hyphen makes Substring throw ArgumentOutOfRangeException.
        /// </summary>
        private static int GetCurrentId(string ids)
        {
            return Convert.ToInt32(ids.Substring(0, ids.IndexOf('-')));
        }

        #endregion

        #region 静态方法：获取上一个ID

        /// <summary>
        /// Returns the text between the first and last hyphen, e.g. 12 from "15-12-18". Returns -1
        /// when that text is empty, as in "15--18", which the scheme list builds for the first
        /// scheme.
        /// </summary>
        private static int GetPreviousId(string ids)
        {
            string id = ids.Substring(ids.IndexOf('-') + 1, ids.LastIndexOf('-') - ids.IndexOf('-') - 1);
            if (!string.IsNullOrEmpty(id))
                return Convert.ToInt32(id);
            return -1;
        }

        #endregion

        #region 静态方法：获取下一个ID

        /// <summary>
        /// Returns the text after the last hyphen, e.g. 18 from "15-12-18". Returns -1 when the
        /// string ends with a hyphen, as in "18-15-", which the scheme list builds for the last
        /// scheme.
        /// </summary>
        private static int GetNextId(string ids)
        {
            string id = ids.Substring(ids.LastIndexOf('-') + 1, ids.Length - ids.LastIndexOf('-') - 1);
            if (!string.IsNullOrEmpty(id))
                return Convert.ToInt32(id);
            return -1;
        }
        #endregion
    }
}
