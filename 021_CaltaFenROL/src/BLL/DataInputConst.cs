/*
 * Collects shared constants for data input forms: filter key names, messages shown to users when a
 * form cannot be edited, and background-color style snippets for total rows in the on-screen and
 * export views. FormReadOnlyKind holds short string codes for read-only reasons, and most of them
 * match one of the messages. The two style dictionaries are readonly references, but their
 * contents can still be changed at run time.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.BLL
{
  public class DataInputConst
    {
        #region 数据过滤
        public const string DataInputFilter_CurrentKey = "CurrentKey";
        public const string DataInputFilter_IsTotal = "IsTotal";
        public const string DataInputFilter_FormId = "FormId";
        public const string DataInputFilter_RegId = "RegId";
        #endregion
        #region 不可编辑原因
        public const string FormReadOnly_InWorkFlow = "在流程内数据只读。";
        public const string FormReadOnly_FormUnwritable = "没有表单编辑权限。";
        public const string FormReadOnly_EntityUnwritable = "没有单位编辑权限。";
        public const string FormReadOnly_DataAreaUnwritable = "没有数据分区编辑权限。";
        public const string FormReadOnly_CurPeriodExpired = "已过了填报时期。";
        /// <summary>
        /// This is static rather than const. Its text is built once, when the type is initialized,
        /// from a StaticNames value, so later changes to that value do not show up here.
        /// </summary>
        public static string FormReadOnly_FormUploaded = "当前表单已" + StaticNames.StaticName.Upload + "。";
        public const string FormReadOnly_FormApprovaled = "当前表单已批复完成。";
        public const string FormReadOnly_FormApprovalConfirmed = "当前表单已批复确认。";

        public static string FormReadOnly_FormConfirmed = "当前表单已" + StaticNames.StaticName.Confirm + "。";
        public const string FormReadOnly_GatherEntity = "汇总单位不允许修改数据。";
        public const string FormReadOnly_IsViewHistoryDataVer = "历史版本数据不允许修改。"; //如果当前用户正在浏览历史版本，不允许修改数据
        public const string FormReadOnly_AmountConverted = "金额转换后不允许修改数据。"; //如果开启了金额转换，不允许修改数据
        #endregion

        #region
        /// <summary>
        /// The keys are sparse (0, 1, 3, 7, 15, 31), so using the indexer with any other key, such
        /// as 2, throws KeyNotFoundException. Keys 15 and 31 map to the same color.
        /// </summary>
        public static readonly Dictionary<int, string> NormalStyle_TotalRow = new Dictionary<int, string>()
        {
            {0, "{'background-color' : '#e6e5e5'}"},
            {1, "{'background-color' : '#dcdada'}"},
            {3, "{'background-color' : '#cecdce'}"},
            {7, "{'background-color' : '#c0c0c1'}"},
            {15, "{'background-color' : '#b5b5b6'}"},
            {31, "{'background-color' : '#b5b5b6'}"},
        };
        #endregion

        #region
        /// <summary>
        /// This map uses the same keys as NormalStyle_TotalRow, but keys 0, 1 and 3 all get one
        /// shade here, so exports show fewer distinct levels than the on-screen view.
        /// </summary>
        public static readonly Dictionary<int, string> ExportStyle_TotalRow = new Dictionary<int, string>()
        {
            {0, "{'background-color' : '#cecdce'}"},
            {1, "{'background-color' : '#cecdce'}"},
            {3, "{'background-color' : '#cecdce'}"},
            {7, "{'background-color' : '#c0c0c1'}"},
            {15, "{'background-color' : '#b5b5b6'}"},
            {31, "{'background-color' : '#b5b5b6'}"},
        };
        #endregion

        public static readonly string Style_CodeNotExistRow = "{'background-color' : '#dab2ee'}";
        public static readonly int Style_color_white = 16581375;
    }

    /// <summary>
    /// The class is sealed and its constructor is private, so it can never be instantiated or
    /// derived from. Some codes differ from their member names; for example, frk_FormUnwritable
    /// holds "FormAuthority".
    /// </summary>
    public sealed class FormReadOnlyKind
    {
        public const string frk_Unknown = "Unknown";
        public const string frk_InWorkFlow = "InWorkFlow";

        /// <summary>
        /// 没有表单编辑权限
        /// </summary>
        public const string frk_FormUnwritable = "FormAuthority";

        /// <summary>
        /// 没有单位编辑权限
        /// </summary>
        public const string frk_EntityUnwritable = "EntityAuthority";

        /// <summary>
        /// 没有数据分区编辑权限
        /// </summary>
        public const string frk_DataAreaUnwritable = "DataAreaAuthority";

        /// <summary>
        /// 已过了填报时期
        /// </summary>
        public const string frk_CurPeriodExpired = "CurPeriodExpired";
        public const string frk_DataState = "DataState";
        public const string frk_GatherEntity = "GatherEntity";
        public const string frk_IsViewHistoryDataVer = "IsViewHistoryDataVer";
        public const string frk_AmountConverted = "AmountConverted";

        private FormReadOnlyKind()
        {
        }
    }
}
