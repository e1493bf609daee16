/*
 * Groups string constants into nested classes so that callers write keys such as
 * ProviderConst.GlobalProviderConst.StatusText instead of bare literals. Every value is spelled
 * exactly like its field name. Because each one is a const, its value is copied into calling code
 * at compile time, so a changed value only takes effect where callers are rebuilt. None of these
 * classes holds state or methods.
 */
namespace CaltaFen.ROL.UI.DataInput
{
    /// <summary>
    /// ProviderConst has no members of its own and only scopes the nested classes. Those classes
    /// are public and not static, so they can be instantiated, though an instance carries nothing.
    /// </summary>
    public class ProviderConst
    {
        #region Nested type: AttachmentsFormEditorProviderConst

        public class AttachmentsFormEditorProviderConst
        {
            public const string FileIndex = "FileIndex";
        }

        #endregion

        #region Nested type: DataInputChartProviderConst

        public class DataInputChartProviderConst
        {
            public const string ChartSetting = "ChartSetting";
            public const string ChartData = "ChartData";
        }

        #endregion

        #region Nested type: EntitySelectorProviderConst

        public class EntitySelectorProviderConst
        {
            /// <summary>
            /// EntityKeys here has the same string value as FormSelectorProviderConst.EntityKeys,
            /// so code that looks a key up only by its text cannot tell the two apart.
            /// </summary>
            public const string EntityKeys = "EntityKeys";
            public const string EntityTitle = "EntityTitle";
            public const string Disabled = "Disabled";

            public const string EntityTableId = "EntityTableId";
            public const string NewEntityId = "NewEntityId";
        }

        #endregion

        #region Nested type: FormEditorProviderConst

        /// <summary>
        /// With thirteen keys this is the largest group; like the others it fixes only names and
        /// values, with no types or defaults attached.
        /// </summary>
        public class FormEditorProviderConst
        {
            public const string AlertMessage = "AlertMessage";

            /// <summary>
            /// FocusDataLink and FocusDataLinks differ only by the trailing s, so a lookup by text
            /// must match it exactly to get the right one.
            /// </summary>
            public const string FocusDataLink = "FocusDataLink";
            public const string FocusDataLinks = "FocusDataLinks";
            public const string DataLinkFontColor = "DataLinkFontColor";
            public const string DataLinkBackgroundColor = "DataLinkBackgroundColor";
            public const string DataLinkEditable = "DataLinkEditable";
            public const string DataWritable = "DataWritable";
            public const string DataModified = "DataModified";
            public const string IsDeleteForm = "IsDeleteForm"; //是否删除表
            public const string IsAlert = "IsAlert"; //是否弹出完整报错消息框
            /// <summary>
            /// The value keeps the spelling MesureShiftInfo; a key built from any other spelling is
            /// a different string and will not match.
            /// </summary>
            public const string MesureShiftInfo = "MesureShiftInfo";
            public const string PrintTask = "PrintTask";
            public const string FormType = "FormType";
        }

        #endregion

        #region Nested type: FormSelectorProviderConst

        public class FormSelectorProviderConst
        {
            public const string Code = "Code";
            public const string OldCode = "OldCode";
            public const string EntityKeys = "EntityKeys";
            public const string TitlePrefix = "TitlePrefix";
            public const string TitleSuffix = "TitleSuffix";
            public const string FontColor = "FontColor";
            public const string BackgroundColor = "BackgroundColor";
        }

        #endregion

        #region Nested type: GlobalProviderConst

        public class GlobalProviderConst
        {
            public const string StatusText = "StatusText";
            public const string UserData = "UserData";
            public const string WorkingTaskId = "WorkingTaskId";
            public const string WorkPeriod = "WorkPeriod";
            public const string DataAreaCode = "DataAreaCode";
            public const string AllowPeriodSwitch = "AllowPeriodSwitch";
            public const string AllowEntityManage = "AllowEntityManage";
            public const string IsReadOnlyMode = "IsReadOnlyMode";
            public const string ModuleTabRef = "ModuleTabRef";
            public const string ModuleRef = "ModuleRef";
        }

        #endregion

        #region Nested type: GridFormEditorProviderConst

        public class GridFormEditorProviderConst
        {
            /// <summary>
            /// RowCount, ColumnCount and Cells are only names; nothing here fixes the type or range
            /// of the values stored under them.
            /// </summary>
            public const string RowCount = "RowCount";
            public const string ColumnCount = "ColumnCount";
            public const string Cells = "Cells";
        }

        #endregion

        #region Nested type: InformationViewerProviderConst

        public class InformationViewerProviderConst
        {
            public const string Informations = "Informations";

            /// <summary>
            /// OpenView is singular and CloseViews is plural; as with every key here, the text must
            /// match exactly.
            /// </summary>
            public const string OpenView = "OpenView";
            public const string CloseViews = "CloseViews";
        }

        #endregion

        #region Nested type: StudioProviderConst

        public class StudioProviderConst
        {
            public const string PluginInited = "PluginInited";
        }

        #endregion

        #region Nested type: WorkspaceProviderConst

        public class WorkspaceProviderConst
        {
            public const string TypeCode = "TypeCode";
            public const string Url = "Url";
        }

        #endregion
    }
}
