using com.miletra.grid;

namespace CaltaFen.ROL.Query.DataAccess.Common
{
    /// <summary>
    /// 可编辑查询加载数据时，对每个可写回的单元格调用，由界面设定该单元格的样式与可输入状态。
    /// </summary>
    public delegate void DelegateSetCell(CellDefine cellDefine, GridCell cell);
}
