using JQGridViewControl;

namespace CaltaFen.ROL.Client.CFS.Common
{
    /// <summary>
    /// 合并抵销表格选择列复选框的状态
    /// </summary>
    public static class CEnumAreaOps
    {
        /// <summary>
        /// 选中（与 UcManualCttNew 规则分组表选中的格同为 cctsSelected）
        /// </summary>
        public const TControlCellStatus caSelected = TControlCellStatus.cctsSelected;
    }
}
