/*
 * Extends the shared query provider with state used only while a template is being edited. This
 * covers item and caliber strings, the current drag definition, page selection arrays and page-bar
 * data. Every member is a plain get/set property.
 */
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.Query;
using CaltaFen.JavaLib.Components;

namespace CaltaFen.ROL.UI.QueryPanel.Global
{
    /// <summary>
    /// 查询模板编辑状态下共用状态数据提供器
    /// </summary>
    public class EditQueryGlobalBaseProvider : QueryGlobalBaseProvider, IEditQueryGlobalBaseProvider
    {
        #region 属性显式实现
        public string AllItems { get; set; }

        public string AllCalibers { get; set; }

        public QueryDragDefine CurrentDragDefine { get; set; }

        public string[][] SetPageSelectItems { get; set; }

        public string[][] GetPageSelectItems { get; set; }

        public string PageBarData { get; set; }

        public int CaliberGroupId { get; set; }

        public bool IsFirstSelect { get; set; }
        #endregion
    }


}
