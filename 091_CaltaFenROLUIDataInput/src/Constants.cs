using System;

namespace CaltaFen.ROL.UI.DataInput
{
    /// <summary>
    /// 数据录入模块相关常量定义
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// 系统开发调试开关
        /// </summary>
        public const Boolean Sys_Debug = true;

        #region Domains Define

        /// <summary>
        /// 数据录入Domain
        /// </summary>
        public const String Domain = "DataInput";
        /// <summary>
        /// 报表选择模型Domain
        /// </summary>
        public const String Domain_FormSelector_DataSet = Domain + "_FS_DS";

        #endregion

        #region Models Define

        /// <summary>
        /// 数据录入地址
        /// </summary>
        public const String Model_Global = "Global";

        /// <summary>
        /// Model names below identify the data-entry sub-models and must match the names they are
        /// registered under.
        /// </summary>
        public const String Model_Toolbar = "Toolbar";

        public const String Model_FormSelector = "FormSelector";

        public const String Model_FormEditor = "FormEditor";

        public const String Model_EntitySelector = "EntitySelector";

        public const String Model_InformationViewer = "InformationViewer";
        #endregion

        #region Defines

        /// <summary>
        /// 录入工具栏默认的target
        /// </summary>
        public const string Toolbar_Target_Default = "default";
        /// <summary>
        /// 录入工具栏表区域
        /// </summary>
        public const string Toolbar_Target_Form = "form";
        /// <summary>
        /// 录入工具栏数据选择分类区域
        /// </summary>
        public const string Toolbar_Target_Data = "data";
        /// <summary>
        /// 录入工具栏左上组件区域
        /// </summary>
        public const string Toolbar_Target_Title = "title";
        /// <summary>
        /// 录入工具栏右上信息显示组件区域
        /// </summary>
        public const string Toolbar_Target_Title_Right = "titleright";

        #endregion

        #region UserData Define

        /// <summary>
        /// 记录录入列表的实体信息
        /// </summary>
        public const String UserData_EntityKeys = "EntityKeys";

        #endregion

        #region FormEditor Define

        /// <summary>
        /// 列表录入形式
        /// </summary>
        public const string FormEditor_Grid = "grid";
        /// <summary>
        /// 窗口录入形式
        /// </summary>
        public const string FormEditor_Document = "document";
        /// <summary>
        /// 在线附件
        /// </summary>
        public const string FormEditor_Attachments = "attachments";
        /// <summary>
        /// 数据分析录入
        /// </summary>
        public const string FormEditor_Analysis = "analysis";
        /// <summary>
        /// 刷票打印
        /// </summary>
        public const string FormEditor_Print = "Print";
        /// <summary>
        /// 数据预览
        /// </summary>
        public const string FormEditor_PrintView = "PrintView";
        /// <summary>
        /// 审批历史
        /// </summary>
        public const string FormEditor_Survey = "survey";

        #endregion

        /// <summary>
        /// Application-relative root for the data-entry pages; the "~" prefix is resolved by
        /// ASP.NET.
        /// </summary>
        public const String BaseUrl = "~/Modules/DataInput/DataInput/";

        /// <summary>
        /// 日志中的功能名称
        /// </summary>
        public const String Log_DataInput = "数据录入";
    }
}
