/*
 * Plain message classes that carry a user's choices between data-input plugins. A model builds one
 * and passes it to SendMessage, and receivers tell the messages apart by their type. The import
 * dialog sends DataInuptRefreshMSG after an upload, and the tab picker sends MsgTabSelect when the
 * user confirms. Most classes have an empty constructor and one that fills every property, so
 * either way of creating them works. The three namespaces only decide which using directive a
 * sender needs.
 */
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.DataInput.Plugin.MSG
{
    #region DataInputFilterMSG
    /// <summary>
    /// DataInputFilterMSG
    /// </summary>
    public class DataInputFilterMSG
    {
        /// <summary>
        /// 标示
        /// </summary>
        public string IdentifyFlag { get; set; }
        /// <summary>
        /// 过滤条件
        /// </summary>
        public string FilterCondition { get; set; }
        /// <summary>
        /// 是否显示全部
        /// </summary>
        public bool IsShowAll { get; set; }

        /// <summary>
        /// The empty constructor leaves both strings null and IsShowAll false until the properties
        /// are set.
        /// </summary>
        public DataInputFilterMSG() { }
        /// <summary>
        /// Fills all three properties in one step; no value is checked, trimmed or defaulted.
        /// </summary>
        public DataInputFilterMSG(string identifyFlag, string filterCondition, bool isShowAll)
        {
            IdentifyFlag = identifyFlag;
            FilterCondition = filterCondition;
            IsShowAll = isShowAll;
        }
    }
    #endregion

    #region FilterSelectMSG
    /// <summary>
    /// FilterSelectMSG
    /// </summary>
    public class FilterSelectMSG
    {
        /// <summary>
        /// 过滤条件
        /// </summary>
        public string FilterCondition { get; set; }
        /// <summary>
        /// 是否显示统计行
        /// </summary>
        public bool IsOnlyTotal { get; set; }
        /// <summary>
        /// 是否显示全部
        /// </summary>
        public bool IsShowAll { get; set; }

        public FilterSelectMSG() { }
        /// <summary>
        /// Same pattern as DataInputFilterMSG, but with IsOnlyTotal in place of the identifying
        /// flag string.
        /// </summary>
        public FilterSelectMSG(string filterCondition, bool isOnlyTotal, bool isShowAll)
        {
            FilterCondition = filterCondition;
            IsOnlyTotal = isOnlyTotal;
            IsShowAll = isShowAll;
        }
    }
    #endregion

    #region DataInuptPagingMSG
    /// <summary>
    /// DataInuptPagingMSG
    /// </summary>
    public class DataInuptPagingMSG
    {
        /// <summary>
        /// 每页显示的行数
        /// </summary>
        public string PageSize { get; set; }

        /// <summary>
        /// PageSize is kept as text, so a receiver must parse it before using it as a number.
        /// </summary>
        public DataInuptPagingMSG() { }
        public DataInuptPagingMSG(string pageSize)
        {
            PageSize = pageSize;
        }
    }
    #endregion
}

namespace CaltaFen.ROL.Portal.Modules.RoleManage.MSG
{
    #region MSGDeleteChecked
    public class MSGDeleteChecked
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="messageId"></param>
        public MSGDeleteChecked(string messageId)
        {
            // Only MessageId is set here; DelectObjectId stays 0 and DelectObjectIds stays null
            // until a sender assigns them.
            this.MessageId = messageId;
        }
        /// <summary>
        /// MessageId
        /// </summary>
        public string MessageId { get; set; }
        /// <summary>
        /// DelectObjectId
        /// </summary>
        public int DelectObjectId { get; set; }
        /// <summary>
        /// DelectObjectIds
        /// </summary>
        public List<int> DelectObjectIds { get; set; }
    }
    #endregion
}

namespace CaltaFen.ROL.UI.DataInput.Plugin.MSG
{
    #region DataInuptGoPageMSG
    /// <summary>
    /// DataInuptGoPageMSG
    /// </summary>
    public class DataInuptGoPageMSG
    {
        /// <summary>
        /// The target page and the page count travel as strings, with no range or format checks.
        /// </summary>
        public string GoPage { get; set; }
        public string PageCount { get; set; }

        public DataInuptGoPageMSG() { }
        public DataInuptGoPageMSG(string goPage, string pageCount)
        {
            GoPage = goPage;
            PageCount = pageCount;
        }
    }
    #endregion

    #region DataInuptRefreshMSG
    /// <summary>
    /// DataInuptRefreshMSG
    /// </summary>
    public class DataInuptRefreshMSG { }
    #endregion

    #region DataInuptExportMSG
    /// <summary>
    /// DataInuptExportMSG
    /// </summary>
    public class DataInuptExportMSG
    {
        public string FileType { get; set; }
        /// <summary>
        /// The two flags default to false when the empty constructor is used, and are passed on
        /// unchanged otherwise.
        /// </summary>
        public bool IsExpBackColor { get; set; }
        public bool IsExpPrintLabel { get; set; }
        public DataInuptExportMSG() { }
        public DataInuptExportMSG(string fileType, bool isExpBackColor, bool isExpPrintLabel)
        {
            FileType = fileType;
            IsExpBackColor = isExpBackColor;
            IsExpPrintLabel = isExpPrintLabel;
        }
    }
    #endregion

    #region DataInuptChartMSG
    /// <summary>
    /// DataInuptChartMSG
    /// </summary>
    public class DataInuptChartMSG
    {
        public bool RowDirDataIsAxis { get; set; }
        public DataInuptChartMSG() { }
        public DataInuptChartMSG(bool rowDirDataIsAxis)
        {
            RowDirDataIsAxis = rowDirDataIsAxis;
        }
    }
    #endregion
}

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin.MSG
{
    /// <summary>
    /// TAB选中信息模型
    /// </summary>
    public class MsgTabSelect
    {
        /// <summary>
        /// Tab title
        /// </summary>
        public string TabTitle { get; set; }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="tabTitle"></param>
        public MsgTabSelect(string tabTitle)
        {
            // Holds the title chosen in the TabSelect dialog, which sends this message when its
            // Confirm command runs.
            TabTitle = tabTitle;
        }
    }
}

namespace CaltaFen.ROL.UI.DataInput.Plugin.MSG
{
    /// <summary>
    /// 向导选择信息消息
    /// </summary>
    public class WizardReturnInfoMSg {

        /// <summary>
        /// 选择的实体
        /// </summary>
        public string[] EntityKeys { get; private set; }

        /// <summary>
        /// 选择的表单
        /// </summary>
        public string[] FormIds { get; private set; }

        /// <summary>
        /// 是否选择
        /// </summary>
        public bool IsChoose { get; private set; }
        public WizardReturnInfoMSg(string[]entityKeys,string[]formIds,bool isChoose)
        {
            // The setters are private, so these values are fixed once the message is built. The
            // arrays are stored as the same references, so later changes the caller makes to them
            // remain visible here.
            EntityKeys = entityKeys;
            FormIds = formIds;
            IsChoose = isChoose;
        }
    }
}
