using JQGridViewControl;

namespace CaltaFen.ROL.Client.CFS.Common
{
    /// <summary>
    /// 合并抵销表格里单元格的显示类型
    /// </summary>
    public static class CShowGridViewCellDefine
    {
        /// <summary>
        /// 选择列的复选框单元格（与 UcManualCttNew 规则分组表的选择格同为 cdtControlCell）
        /// </summary>
        public const TxCellDataType CF_ControlCheckBoxColumn = TxCellDataType.cdtControlCell;
    }
}
